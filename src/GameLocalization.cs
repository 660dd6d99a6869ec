using System;
using UnityEngine;

/// <summary>
/// The game's language choice, kept by GUI3DLocalization.
/// </summary>
public class GameLocalization : MonoBehaviorSingleton<GameLocalization> {

	public SystemLanguage GetCurrentLanguage() {
		return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), GUI3DLocalization.Instance.CurrentLanguage);
	}

	public void SetLanguage(SystemLanguage language) {
		GUI3DLocalization.Instance.SetLanguage(language.ToString());
	}
}
