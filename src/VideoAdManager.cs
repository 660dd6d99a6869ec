/*
 * Keeps one rewarded video ad loaded through MoPub and shows it on request, reporting to a single
 * pending callback whether a reward was earned. Initialize subscribes to the SDK events and starts
 * the first load. FetchIncentivizedAd throttles requests to one per five unscaled seconds and sets
 * tryFetch so that Update retries after the wait. The event handlers update the loaded, fetching
 * and showing flags, resolve the callback, pause or resume music, and most of them start the next
 * load.
 */
using UnityEngine;

public class VideoAdManager : MonoBehaviorSingleton<VideoAdManager>
{
    public const int CoinsReward = 50;

    private const float FETCH_COOLDOWN = 5f;

    public delegate void AdDelegate(bool shown);

    /// <summary>
    /// Holds only one pending callback; ShowRewarded sets it, and it is cleared after being called
    /// with the result.
    /// </summary>
    private AdDelegate callback;
    /// <summary>
    /// Set when a show is requested before a video has loaded; the loaded event consumes it.
    /// </summary>
    private bool shouldShow;
    /// <summary>
    /// Blocks a second request while one is outstanding; it is cleared by the loaded and failed
    /// events or by a fetch attempted while offline.
    /// </summary>
    private bool fetchingIncentivizedAd;
    private bool isIncentivizedAdLoaded;
    /// <summary>
    /// Set when the cooldown blocks a fetch, so that Update retries once the cooldown expires.
    /// </summary>
    private bool tryFetch;
    /// <summary>
    /// Stores the unscaled time of the last request, so the cooldown keeps running even while
    /// timeScale is zero.
    /// </summary>
    private float lastTimeFetch;
    private bool showingAd;

    private string rewardedVideoAdUnit = "YOUR_MOPUB_AD_UNIT_ID";

    protected override void Initialize()
    {
        base.Initialize();
        // Keeps the manager and its event subscriptions alive across scene loads.
        Object.DontDestroyOnLoad(this);

        MoPub.initializeRewardedVideo();
        MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpiredEvent;
        MoPubManager.onRewardedVideoShownEvent += onRewardedVideoShownEvent;
        MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplicationEvent;

        FetchIncentivizedAd();
    }

    private void onRewardedVideoLoadedEvent(string evt)
    {
        AnalyticsManager.LogEvent("onRewardedVideoLoadedEvent");
        Debug.Log("onRewardedVideoLoadedEvent: " + evt);
        isIncentivizedAdLoaded = true;
        fetchingIncentivizedAd = false;
        tryFetch = false;
        // A show requested during loading happens here, without going through ShowRewarded again.
        if (shouldShow)
        {
            shouldShow = false;
            MoPub.showRewardedVideo(rewardedVideoAdUnit);
        }
    }

    private void onRewardedVideoFailedEvent(string evt)
    {
        AnalyticsManager.LogEvent("onRewardedVideoFailedEvent");
        Debug.Log("onRewardedVideoFailedEvent: " + evt);
        fetchingIncentivizedAd = false;
        isIncentivizedAdLoaded = false;
        // A failed load resolves any pending request with false, so a deferred show still gets an
        // answer.
        if (callback != null)
        {
            callback(false);
        }
        callback = null;
        // The refetch goes through the cooldown in FetchIncentivizedAd, so a failure soon after a
        // request becomes a scheduled retry.
        FetchIncentivizedAd();
    }

    private void onRewardedVideoExpiredEvent(string evt)
    {
        showingAd = false;
        AnalyticsManager.LogEvent("onRewardedVideoExpiredEvent");
        Debug.Log("onRewardedVideoExpiredEvent: " + evt);
        isIncentivizedAdLoaded = false;
        FetchIncentivizedAd();
    }

    private void onRewardedVideoShownEvent(string evt)
    {
        // The shown video no longer counts as loaded, and preloading of the next one starts while
        // this one plays.
        showingAd = true;
        AudioManager.Instance.PauseAllMusic();
        AnalyticsManager.LogEvent("onRewardedVideoShownEvent");
        Debug.Log("onRewardedVideoShownEvent: " + evt);
        isIncentivizedAdLoaded = false;
        FetchIncentivizedAd();
    }

    private void onRewardedVideoFailedToPlayEvent(string evt)
    {
        AudioManager.Instance.UnPauseAllMusic();
        showingAd = false;
        AnalyticsManager.LogEvent("onRewardedVideoFailedToPlayEvent");
        Debug.Log("onRewardedVideoFailedToPlayEvent: " + evt);
        isIncentivizedAdLoaded = false;

        if (callback != null)
        {
            callback(false);
        }
        callback = null;
        FetchIncentivizedAd();
    }

    /// <summary>
    /// The reward calls the callback with true and clears it, so the closed event that follows
    /// finds null; a video closed before its reward reports false there.
    /// </summary>
    private void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData evt)
    {
        AnalyticsManager.LogEvent("onRewardedVideoReceivedRewardEvent");

        Debug.Log("onRewardedVideoReceivedRewardEvent: " + evt);      
        isIncentivizedAdLoaded = false;

        if (callback != null)
        {
            callback(true);
        }
        callback = null;
        
        FetchIncentivizedAd();
    }

    private void onRewardedVideoClosedEvent(string evt)
    {
        showingAd = false;
        // Resumes the music paused by the shown event; a callback still pending here means no
        // reward arrived first, so it receives false.
        AudioManager.Instance.UnPauseAllMusic();
        AnalyticsManager.LogEvent("onRewardedVideoClosedEvent");
        Debug.Log("onRewardedVideoClosedEvent: " + evt);
        isIncentivizedAdLoaded = false;
        if (callback != null)
        {
            callback(false);
        }
        callback = null;
        FetchIncentivizedAd();
    }

    private void onRewardedVideoLeavingApplicationEvent(string evt)
    {
        // Clears the flags but resolves no callback and starts no load.
        showingAd = false;
        AnalyticsManager.LogEvent("onRewardedVideoLeavingApplicationEvent");
        Debug.Log("onRewardedVideoLeavingApplicationEvent: " + evt);
        isIncentivizedAdLoaded = false;
    }


    void Update()
    {
        if (tryFetch)
        {
            // For example, after a request at t 10, a fetch blocked at t 12 is retried on the
            // first frame at or after t 15.
            if (Time.unscaledTime - lastTimeFetch >= FETCH_COOLDOWN)
            {
                tryFetch = false;
                FetchIncentivizedAd();
            }
        }
    }

    public void FetchIncentivizedAd()
    {
        tryFetch = false;

        // Offline, nothing is requested and no retry is scheduled, because tryFetch was just
        // cleared; a later ShowRewarded or event has to call this again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            fetchingIncentivizedAd = false;
            return;
        }

        // Allows at most one load in flight, and none while a video is already loaded.
        if (fetchingIncentivizedAd || isIncentivizedAdLoaded)
        {
            return;
        }

        if (Time.unscaledTime - lastTimeFetch >= FETCH_COOLDOWN)
        {
            tryFetch = false;
            lastTimeFetch = Time.unscaledTime;
            isIncentivizedAdLoaded = false;
            fetchingIncentivizedAd = true;
            AnalyticsManager.LogEvent("requestRewardedVideo");
            // The loaded or failed event later clears fetchingIncentivizedAd.
            MoPub.requestRewardedVideo(rewardedVideoAdUnit, null, null, 99999d, 99999d);
        }
        else
        {
            tryFetch = true;
        }
    }

    /// <summary>
    /// Replaces any earlier pending callback. With no video loaded the video is shown once the load,
    /// or the one already in flight, finishes; the callback is resolved by the failure, reward or
    /// close events.
    /// </summary>
    public void ShowRewarded(AdDelegate cbk)
    {
        callback = cbk;
        Debug.Log("ShowRewarded");

        if (isIncentivizedAdLoaded)
        {
            shouldShow = false;
            isIncentivizedAdLoaded = false;
            AnalyticsManager.LogEvent("showRewardedVideo");
            Debug.Log("Showing Rewarded");
            MoPub.showRewardedVideo(rewardedVideoAdUnit);
        }
        else
        {
            Debug.Log("Should Show Later");
            shouldShow = true;
            FetchIncentivizedAd();
        }
    }

    public bool IsIncentivizedAdAvailable()
    {
        // Reports false while offline, even when a video is loaded.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return isIncentivizedAdLoaded;
    }

    public bool IsShowingAd()
    {
        return showingAd;
    }
}
