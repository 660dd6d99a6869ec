/*
 * Flattens every translation of one language file into a single dictionary keyed "xml/id" and
 * answers GetText from it, loading currentLanguage lazily when no file has been read yet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The texts of the current language, from Data/Language_&lt;language&gt;.xml (a GUI3DLanguage).
/// English until SetLanguage loads another; RefreshLanguageEvent tells the texts to redo.
/// </summary>
public class GUI3DLocalization : MonoBehaviorSingleton<GUI3DLocalization> {

	public event Action<string> RefreshLanguageEvent;
	private string currentLanguage = "English";
	private Dictionary<string, string> texts;

	public string CurrentLanguage {
		get { return currentLanguage; }
	}

	/// <summary>
	/// A missing file only logs a warning and returns, so the previous texts, currentLanguage and
	/// listeners stay as they were.
	/// </summary>
	public void SetLanguage(string language) {
		string path = Path.Combine(AppContext.BaseDirectory, "Data", "Language_" + language + ".xml");
		if(!File.Exists(path)) {
			Debug.LogWarning("No texts for language " + language);
			return;
		}
		GUI3DLanguage data;
		using(FileStream stream = File.OpenRead(path)) {
			data = (GUI3DLanguage)new XmlSerializer(typeof(GUI3DLanguage)).Deserialize(stream);
		}
		// A new dictionary replaces the old one, so no key of the previous language lingers; a
		// pair repeated in the file keeps its later text.
		texts = new Dictionary<string, string>();
		foreach(GUI3DTranslations file in data.Xmls) {
			foreach(GUI3DTranslation translation in file.Translations) {
				texts[file.Xml + "/" + translation.Id] = translation.Text;
			}
		}
		currentLanguage = language;
		if(RefreshLanguageEvent != null) {
			RefreshLanguageEvent(language);
		}
	}

	public string GetText(string xml, string textId) {
		// The fallback joins xml and textId with a dot, e.g. GetText("Missions", "M1") with no
		// such key gives "Missions.M1".
		return GetText(xml, textId, xml + "." + textId);
	}

	public string GetText(string xml, string textId, string defaultText) {
		if(texts == null) {
			SetLanguage(currentLanguage);
		}
		string text;
		return texts.TryGetValue(xml + "/" + textId, out text) ? text : defaultText;
	}
}
