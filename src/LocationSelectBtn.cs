using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the location list: locked unless the player holds the location; a click makes it
/// the current location and shows its missions.
/// </summary>
public class LocationSelectBtn : MonoBehaviour {

	public Button button;
	public GameObject Locked;

	private int locationId;

	void Start() {
		button.onClick.AddListener(OnClick);
	}

	public void SetData(int id, bool held) {
		locationId = id;
		button.interactable = held;
		Locked.SetActive(!held);
	}

	void OnClick() {
		PlayerAccount.Instance.SetActualLocationId(locationId);
		GUI3DManager.Instance.ExecuteTransition("ToMissionSelector");
	}
}
