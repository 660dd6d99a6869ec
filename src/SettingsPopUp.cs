/*
 * Handles promo code redemption from the settings popup, and hides the cheats button on start.
 * OnRedeemBtn subscribes to the PromoCodes result event, sends the upper-cased code and shows a
 * processing popup. OnPromoCodeRedeemed unsubscribes and closes that popup. It then either reports
 * an error or credits gems and ballions to the wallet, saves, and shows a summary.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class SettingsPopUp : MonoBehaviour
{
    public Button cheatsBtn;
    public InputField promoCodeTxt;

    private GUI3DPopup processing;

    void Start()
    {
        cheatsBtn.gameObject.SetActive(false);
    }

    private void OnCheatsBtn()
    {
        GUI3DPopupManager.Instance.ShowPopup("Cheats");
    }

    public void OnRedeemBtn()
    {
        string code = promoCodeTxt.text.ToUpper();

        // The handler is attached before the request and removes itself on the first result, so
        // repeated redemptions don't stack handlers.
        PromoCodes.Instance.OnPromoCodeRedeemed += OnPromoCodeRedeemed;
        PromoCodes.Instance.RedeemCode(code);

		processing = GUI3DPopupManager.Instance.ShowPopup("Processing");
    }

    public void OnPromoCodeRedeemed(string response, string error)
    {
        PromoCodes.Instance.OnPromoCodeRedeemed -= OnPromoCodeRedeemed;

        if (!string.IsNullOrEmpty(error))
        {
			CloseProcessingPopup();
            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", error, GUI3DLocalization.Instance.GetText("Promocode", "ServerError"));
            return;
        }

        CloseProcessingPopup();

        // The response is decoded into a Hashtable with MiniJSON. Failure is detected by the
        // string "false" under success, and missing gems or ballions keys count as 0.
        Hashtable hash = (Hashtable)MiniJSON.jsonDecode(response);

        if ((string)hash["success"] == "false")
        {
            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", (string)hash["error"], GUI3DLocalization.Instance.GetText("Promocode", "Error"));
        }
        else
        {
            int gemsGot = 0;
            int ballionsGot = 0;

            if (hash.ContainsKey("gems"))
            {
                gemsGot = Convert.ToInt32(hash["gems"]);
            }

            if (hash.ContainsKey("ballions"))
            {
                ballionsGot = Convert.ToInt32(hash["ballions"]);
            }


            MonoBehaviorSingleton<PlayerAccount>.Instance.GetWallet().HardCash += gemsGot;
            MonoBehaviorSingleton<PlayerAccount>.Instance.GetWallet().SoftCash += ballionsGot;
            MonoBehaviorSingleton<PlayerAccount>.Instance.Save();

            string message = GUI3DLocalization.Instance.GetText("Promocode", "YouGot") + " ";

            // For example, 50 gems alone gives YouGot 50 Gems. When neither amount is positive,
            // the ballions branch runs and reports 0 Ballions.
            if (gemsGot > 0 && ballionsGot > 0)
            {
                message += gemsGot + " " + GUI3DLocalization.Instance.GetText("Promocode", "Gems") + " " + GUI3DLocalization.Instance.GetText("Promocode", "And") + " " + ballionsGot + " " + GUI3DLocalization.Instance.GetText("Promocode", "Ballions");
            }

            else if (gemsGot > 0)
            {
                message += gemsGot + " " + GUI3DLocalization.Instance.GetText("Promocode", "Gems");
            }

            else
            {
                message += ballionsGot + " " + GUI3DLocalization.Instance.GetText("Promocode", "Ballions");
            }

            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", message, GUI3DLocalization.Instance.GetText("Promocode", "Congratulations"));
        }
    }

	/// <summary>
	/// Clearing the field after closing lets both result paths call this without closing the same
	/// popup twice.
	/// </summary>
	private void CloseProcessingPopup()
	{
		if (processing != null) 
		{
			processing.Close (PopupResult.Cancel);
			processing = null;
		}
	}
}
