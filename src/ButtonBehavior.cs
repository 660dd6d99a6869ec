using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the button scripts: a click on the Button of the same GameObject calls OnClick.
/// </summary>
public class ButtonBehavior : MonoBehaviour {

	protected virtual void OnEnable() {
		Button button = GetComponent<Button>();
		if(button != null) {
			button.onClick.RemoveListener(OnClick);
			button.onClick.AddListener(OnClick);
		}
	}

	protected virtual void OnClick() {
	}
}
