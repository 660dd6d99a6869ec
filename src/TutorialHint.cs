using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game screen's tutorial hint: TutorialManager shows it with its text and icon, and hides it
/// when the expected move is made.
/// </summary>
public class TutorialHint : MonoBehaviour {

	public GameObject hint;
	public GUI3DText text;
	public RawImage icon;

	void Awake() {
		TutorialManager tutorial = MonoBehaviorSingleton<TutorialManager>.Instance;
		tutorial.OnEnterTutorial = Show;
		tutorial.OnExitTutorial = Hide;
	}

	void Show(string message, Texture texture) {
		text.SetTags(message);
		icon.texture = texture;
		hint.SetActive(true);
		Debug.Log("hint: " + message + " [" + texture.name + "]");
	}

	void Hide() {
		hint.SetActive(false);
	}
}
