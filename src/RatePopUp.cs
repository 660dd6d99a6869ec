/*
 * Saves the choice to never ask for a rating again, then closes the popup as cancelled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePopUp : MonoBehaviour
{
    public Button noThanksButton;

    public void DontAskAgain()
    {
        PlayerAccount.Instance.playerSettings.RateAppDontAskAgain = true;
        PlayerAccount.Instance.Save();

        gameObject.GetComponent<GUI3DPopup>().Close(PopupResult.Cancel);
    }
}
