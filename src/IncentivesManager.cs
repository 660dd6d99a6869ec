using UnityEngine;

/// <summary>
/// Offers the rate popup after a won objective, unless the player rated or asked not to be asked.
/// </summary>
public class IncentivesManager : MonoBehaviorSingleton<IncentivesManager> {

	public void ShowIncentive() {
		PlayerAccountSettings settings = PlayerAccount.Instance.playerSettings;
		if(settings.RatedApp || settings.RateAppDontAskAgain) {
			return;
		}
		GUI3DPopupManager.Instance.ShowPopup("RatePopUp", OnRateClose);
	}

	void OnRateClose(GUI3DPopup popup, PopupResult result) {
		if(result == PopupResult.Ok) {
			PlayerAccount.Instance.playerSettings.RatedApp = true;
			PlayerAccount.Instance.Save();
		}
	}
}
