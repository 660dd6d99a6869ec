/*
 * A popup offering a revive in two ways: a rewarded video limited by a count and a cooldown read
 * from settings, or a fixed hard-cash price. Init loads those limits plus the player's stored ad
 * count and last ad time. It resets the count once the cooldown has passed. Update then refreshes
 * the video button, its countdown and the gem balance every frame. A completed ad or affordable
 * payment closes the popup with Yes, which ReviveScreen answers by reviving.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseRevive : GUI3DPopup
{
    private const int PRICE_REVIVE = 10;

    public Button watchVideoBtn;
    public Button hardCashBtn;

    public GUI3DText priceReviveTxt;
    public GUI3DText watchVideoTxt;
    public GUI3DText watchVideoWaitTxt;
    public GUI3DText currentHardCash;

    /// <summary>
    /// Both stay 0 when the setting entry is missing. A max of 0 removes the ad limit, and a
    /// penalty of 0 makes the cooldown count as already over.
    /// </summary>
    private int maxWatchVideos;
    private int watchVideoPenalty;
    private int reviveByWatchAdCount;
    private System.DateTime lastReviveByWatchAdDate;

    protected override void OnPopupInit(GUI3DPopupParameters parameters)
    {
        base.OnPopupInit(parameters);

        watchVideoWaitTxt.SetTags("00", "00");
        watchVideoBtn.onClick.AddListener(ContinueWatchVideo);
        hardCashBtn.onClick.AddListener(ContinueWithHardCash);
        SettingEntry maxWatchVideoSetting = MasterList<SettingsMasterList, SettingEntry>.Instance.GetEntryById("WatchVideoMaxCount");
        if (maxWatchVideoSetting != null)
        {
            maxWatchVideos = maxWatchVideoSetting.IntValue;
        }

        SettingEntry watchVideoPenaltySetting = MasterList<SettingsMasterList, SettingEntry>.Instance.GetEntryById("WatchVideoPenalty");
        if (watchVideoPenaltySetting != null)
        {
            watchVideoPenalty = watchVideoPenaltySetting.IntValue;
        }

        reviveByWatchAdCount = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ReviveByWatchAdCount;
        lastReviveByWatchAdDate = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.LastReviveByWatchAdDate;

        // The cooldown is measured in minutes. When it has passed, the counter is reset both
        // locally and in the settings, but only OnShowRewardedVideo saves the account.
        System.TimeSpan ts = System.DateTime.Now - lastReviveByWatchAdDate;
        if (ts.TotalMinutes >= watchVideoPenalty)
        {
            reviveByWatchAdCount = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ReviveByWatchAdCount = 0;
        }

        RefreshWatchAdButton(true);

        priceReviveTxt.SetTags(PRICE_REVIVE.ToString());
    }

    /// <summary>
    /// Take a cap of 3 and a 30 minute penalty. If the third ad was watched 10 minutes ago, this
    /// returns false until 20 more minutes pass.
    /// </summary>
    private bool IsWatchVideoAvailable()
    {
        return maxWatchVideos == 0 || reviveByWatchAdCount < maxWatchVideos || (System.DateTime.Now - lastReviveByWatchAdDate).TotalMinutes >= watchVideoPenalty;
    }

    /// <summary>
    /// The button and texts are swapped only when availability flips or forceUpdate is set, so
    /// per-frame calls don't keep toggling objects. While blocked, the countdown text is rewritten
    /// on every call.
    /// </summary>
    private void RefreshWatchAdButton(bool forceUpdate = false)
    {
        if (IsWatchVideoAvailable())
        {
            if (forceUpdate || !watchVideoBtn.interactable)
            {
                watchVideoBtn.interactable = true;
                watchVideoTxt.gameObject.SetActive(true);
                watchVideoWaitTxt.gameObject.SetActive(false);
            }
        }
        else
        {
            if (forceUpdate || watchVideoBtn.interactable)
            {
                watchVideoBtn.interactable = false;
                watchVideoTxt.gameObject.SetActive(false);
                watchVideoWaitTxt.gameObject.SetActive(true);
            }

            //Timer
            System.TimeSpan ts = System.DateTime.Now - lastReviveByWatchAdDate;
            // Example: with a 30 minute penalty and 12:24 elapsed, this gives 30 - 12 - 1 = 17.
            // Seconds come from ts.Seconds: at 24 s elapsed, 60 - 25 = 35.
            int timeLeftMinutes = watchVideoPenalty - (int)ts.TotalMinutes - 1;
            int timeLeftSeconds = 60 - (ts.Seconds % 60 + 1);

            string minutesStr = string.Empty;
            string secondsStr = string.Empty;

            // A leading "0" is added for values under 10.
            if (timeLeftMinutes < 10)
            {
                minutesStr += "0";
            }

            if (timeLeftSeconds < 10)
            {
                secondsStr += "0";
            }

            minutesStr += timeLeftMinutes;
            secondsStr += timeLeftSeconds;

            watchVideoWaitTxt.SetTags(minutesStr, secondsStr);
        }
    }

    void Update()
    {
        RefreshWatchAdButton();

        // The gem balance is redrawn every frame, so any wallet change shows while the popup is
        // open.
        currentHardCash.SetTags(MonoBehaviorSingleton<PlayerAccount>.Instance.GetWallet().HardCash);
    }

    /// <summary>
    /// Without network reachability, or without a rewarded ad ready, an ErrorPopup shows a
    /// localized reason. When the watch slot is unavailable, a click does nothing.
    /// </summary>
    private void ContinueWatchVideo()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (IsWatchVideoAvailable()) //this check avoid problems if button stay in the same position
            {
                if (MonoBehaviorSingleton<VideoAdManager>.Instance.IsIncentivizedAdAvailable())
                {
                    MonoBehaviorSingleton<VideoAdManager>.Instance.ShowRewarded(OnShowRewardedVideo);
                }
                else
                {
                    string title = GUI3DLocalization.Instance.GetText("Error", "ErrorTitle");
                    string text = GUI3DLocalization.Instance.GetText("Error", "NoAdAvailable");
                    GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", text, title);
                }
            }
        }
        else
        {
            string title = GUI3DLocalization.Instance.GetText("Error", "ErrorTitle");
            string text = GUI3DLocalization.Instance.GetText("Error", "NoInternet");
            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", text, title);
        }
    }

    /// <summary>
    /// When CanPurchaseRevive accepts PRICE_REVIVE, the popup closes with Yes. Otherwise the
    /// NotEnoughGems popup opens with OnNotEnoughGemsClose as its callback.
    /// </summary>
    private void ContinueWithHardCash()
    {
        if (MonoBehaviorSingleton<PlayerAccount>.Instance.CanPurchaseRevive(PRICE_REVIVE))
        {
            Close(PopupResult.Yes);
        }
        else
        {
            GUI3DPopupManager.Instance.ShowPopup("NotEnoughGems", null, null, null, OnNotEnoughGemsClose);
        }
    }

    /// <summary>
    /// A Yes sends the player toward gems. If the shop GUI is active, its gems section is unfolded.
    /// Otherwise this popup closes with No and the game moves to the shop in cash mode.
    /// </summary>
    private void OnNotEnoughGemsClose(GUI3DPopup popup, PopupResult res)
    {
        if (res == PopupResult.Yes)
        {
            GUI3D shopGUI = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("Shop");
            if (shopGUI != null)
            {
                Debug.Log("never");
                ShopScreen shopScreen = shopGUI.GetComponent<ShopScreen>();
                shopScreen.UnfoldSection(ShopScreen.GemsSection);
            }
            else
            {
                Close(PopupResult.No);
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("gotoshop", new ScreenParameters(ScreenMode.Cash));
            }
        }
    }

    /// <summary>
    /// Only a completed ad counts: the counter and timestamp are stored, the account is saved and
    /// the popup closes with Yes. An ad that wasn't shown leaves everything unchanged and the popup
    /// open.
    /// </summary>
    private void OnShowRewardedVideo(bool shown)
    {
        Debug.Log("Shown: " + shown);
        if (shown)
        {
            reviveByWatchAdCount++;
            MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ReviveByWatchAdCount = reviveByWatchAdCount;
            MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.LastReviveByWatchAdDate = System.DateTime.Now;
            MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
            Close(PopupResult.Yes);
        }
    }

    /// <summary>
    /// The listeners are added in OnPopupInit, so this removal keeps a re-initialised popup from
    /// firing each handler twice.
    /// </summary>
    private void OnDisable()
    {
        watchVideoBtn.onClick.RemoveListener(ContinueWatchVideo);
        hardCashBtn.onClick.RemoveListener(ContinueWithHardCash);
    }
}
