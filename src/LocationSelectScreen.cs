using UnityEngine;

/// <summary>
/// The location list: a button per location of MissionManager. The locations the player holds
/// (those with progress in the save) are open, the others locked.
/// </summary>
public class LocationSelectScreen : GUI3DScreenWithParameters<UnlockNewItem> {

	public GameObject locationButton;
	public Transform items;

	protected override void OnGui3DInit(UnlockNewItem parameters) {
		base.OnGui3DInit(parameters);
		for(int i = 0; i < MissionManager.Instance.Locations.Count; i++) {
			GameObject btn = Instantiate(locationButton);
			btn.GetComponent<LocationSelectBtn>().SetData(i, PlayerAccount.Instance.GetLocationProgress(i) != null);
			btn.transform.SetParent(items, false);
		}
	}
}
