using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the popups, children of this object, by name. Popups can stack: CurrentPopup is the last
/// one opened that is still open, or null.
/// </summary>
public class GUI3DPopupManager : MonoBehaviorSingleton<GUI3DPopupManager> {

	private List<GUI3DPopup> openPopups = new List<GUI3DPopup>();

	public GUI3DPopup CurrentPopup {
		get { return openPopups.Count > 0 ? openPopups[openPopups.Count - 1] : null; }
	}

	public GUI3DPopup ShowPopup(string popupName, GUI3DPopup.OnPopupCloseEvent onClose = null, GUI3DPopupParameters parameters = null) {
		return ShowPopup(popupName, null, null, null, onClose, parameters);
	}

	public GUI3DPopup ShowPopup(string popupName, string text, string title = null, string unknownArg = null, GUI3DPopup.OnPopupCloseEvent onClose = null, GUI3DPopupParameters parameters = null) {
		Transform child = transform.Find(popupName);
		if(child == null) {
			Debug.LogWarning("No popup " + popupName);
			return null;
		}
		// A popup script added beside the generic GUI3DPopup comes later and is the one shown.
		GUI3DPopup[] components = child.gameObject.GetComponents<GUI3DPopup>();
		GUI3DPopup popup = components[components.Length - 1];
		openPopups.Remove(popup);
		openPopups.Add(popup);
		popup.Open(text, title, onClose, parameters);
		return popup;
	}

	public void PopupClosed(GUI3DPopup popup) {
		openPopups.Remove(popup);
	}
}
