using UnityEngine;

/// <summary>
/// A localized text: the translation of xml/textId formatted with the tags ({0}, {1}...), kept in
/// text and redone when the language changes. Without a textId the tags are shown as they are.
/// </summary>
public class GUI3DText : MonoBehaviour {

	public string xml;
	public string textId;
	public string text = string.Empty;
	public Color color;
	private object[] tags = new object[0];

	void OnEnable() {
		GUI3DLocalization.Instance.RefreshLanguageEvent += OnRefreshLanguage;
		Refresh();
	}

	void OnDisable() {
		if(GUI3DLocalization.IsAvailable()) {
			GUI3DLocalization.Instance.RefreshLanguageEvent -= OnRefreshLanguage;
		}
	}

	public void SetTags(params object[] tags) {
		this.tags = tags;
		Refresh();
	}

	public void SetText(string xml, string textId) {
		this.xml = xml;
		this.textId = textId;
		Refresh();
	}

	void OnRefreshLanguage(string language) {
		Refresh();
	}

	void Refresh() {
		if(string.IsNullOrEmpty(textId)) {
			if(tags.Length > 0) {
				text = string.Join(" ", tags);
			}
			return;
		}
		string format = GUI3DLocalization.Instance.GetText(xml, textId, xml + "." + textId);
		text = tags.Length > 0 ? string.Format(format, tags) : format;
	}
}
