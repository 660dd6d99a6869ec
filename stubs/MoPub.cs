// Stands in for the MoPub ads SDK (rewarded video calls). A request answers loaded at once; a
// show plays at once (shown, reward received, closed). The host or a test can make the next
// request or the next show fail, or the next show be closed before its reward.
using System.Collections.Generic;

public static class MoPub {

	public static bool FailNextRequest;
	public static bool FailNextShow;
	public static bool CloseNextShowEarly;

	public static void initializeRewardedVideo() {
	}

	public static void requestRewardedVideo(string adUnitId, List<object> mediationSettings, string keywords, double latitude, double longitude) {
		if(FailNextRequest) {
			FailNextRequest = false;
			MoPubManager.RaiseFailed(adUnitId);
			return;
		}
		MoPubManager.RaiseLoaded(adUnitId);
	}

	public static void showRewardedVideo(string adUnitId) {
		if(FailNextShow) {
			FailNextShow = false;
			MoPubManager.RaiseFailedToPlay(adUnitId);
			return;
		}
		bool rewarded = !CloseNextShowEarly;
		CloseNextShowEarly = false;
		MoPubManager.RaiseShownRewardClosed(adUnitId, rewarded);
	}
}
