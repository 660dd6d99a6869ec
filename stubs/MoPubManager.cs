// Stands in for the MoPub ads SDK's event hub. Handlers of destroyed objects (a scene of an
// earlier run in the same process) are dropped instead of called.
using System;

public static class MoPubManager {

	public class RewardedVideoData {
		public string adUnitId;
		public string currencyType = "coins";
		public float amount = 1f;

		public override string ToString() {
			return adUnitId + " " + amount + " " + currencyType;
		}
	}

	public static event Action<string> onRewardedVideoLoadedEvent;
	public static event Action<string> onRewardedVideoFailedEvent;
	public static event Action<string> onRewardedVideoExpiredEvent;
	public static event Action<string> onRewardedVideoShownEvent;
	public static event Action<string> onRewardedVideoFailedToPlayEvent;
	public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
	public static event Action<string> onRewardedVideoClosedEvent;
	public static event Action<string> onRewardedVideoLeavingApplicationEvent;

	internal static void RaiseLoaded(string adUnitId) {
		Raise(ref onRewardedVideoLoadedEvent, adUnitId);
	}

	internal static void RaiseFailed(string adUnitId) {
		Raise(ref onRewardedVideoFailedEvent, adUnitId);
	}

	internal static void RaiseFailedToPlay(string adUnitId) {
		Raise(ref onRewardedVideoFailedToPlayEvent, adUnitId);
	}

	internal static void RaiseShownRewardClosed(string adUnitId, bool rewarded) {
		Raise(ref onRewardedVideoShownEvent, adUnitId);
		if(rewarded) {
			Raise(ref onRewardedVideoReceivedRewardEvent, new RewardedVideoData { adUnitId = adUnitId });
		}
		Raise(ref onRewardedVideoClosedEvent, adUnitId);
	}

	static void Raise<T>(ref Action<T> handlers, T arg) {
		if(handlers == null) {
			return;
		}
		foreach(Delegate d in handlers.GetInvocationList()) {
			UnityEngine.Object owner = d.Target as UnityEngine.Object;
			if(d.Target is UnityEngine.Object && !owner) {
				// The handler of a destroyed object is also removed from the event itself, so it
				// is not checked again on later raises.
				handlers -= (Action<T>) d;
				continue;
			}
			((Action<T>) d)(arg);
		}
	}
}
