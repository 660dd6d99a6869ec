using UnityEngine.UI;

/// <summary>
/// A popup shown by GUI3DPopupManager. Its OkButton closes it with Ok, its CloseButton with Cancel;
/// Close raises PopupCloseEvent and then the callback given to ShowPopup, and once no popup is left
/// the screen under it is refreshed. A message popup shows the text and title given to ShowPopup.
/// </summary>
public class GUI3DPopup : GUI3D {

	public delegate void OnPopupCloseEvent(GUI3DPopup popup, PopupResult result);

	public event OnPopupCloseEvent PopupCloseEvent;

	public Button CloseButton;
	public Button OkButton;
	public GUI3DText title;
	public GUI3DText text;
	public GUI3DText okText;
	private OnPopupCloseEvent onClose;
	private bool buttonsHooked;

	public void Open(string text, string title, OnPopupCloseEvent onClose, GUI3DPopupParameters parameters) {
		if(!buttonsHooked) {
			buttonsHooked = true;
			OkButton.onClick.AddListener(OnOkClick);
			CloseButton.onClick.AddListener(OnCloseClick);
		}
		this.onClose = onClose;
		gameObject.SetActive(true);
		if(text != null) {
			this.text.SetTags(text);
			this.title.SetTags(title ?? string.Empty);
		}
		OnPopupInit(parameters);
	}

	protected virtual void OnPopupInit(GUI3DPopupParameters parameters) {
	}

	public void Close(PopupResult result, bool transition = true) {
		gameObject.SetActive(false);
		GUI3DPopupManager.Instance.PopupClosed(this);
		OnPopupCloseEvent callback = onClose;
		onClose = null;
		if(PopupCloseEvent != null) {
			PopupCloseEvent(this, result);
		}
		if(callback != null) {
			callback(this, result);
		}
		if(GUI3DPopupManager.Instance.CurrentPopup == null) {
			MonoBehaviorSingleton<GUI3DManager>.Instance.RefreshCurrent();
		}
	}

	public void SetOkText(string text) {
		okText.SetTags(text);
	}

	void OnOkClick() {
		Close(PopupResult.Ok);
	}

	void OnCloseClick() {
		Close(PopupResult.Cancel);
	}
}
