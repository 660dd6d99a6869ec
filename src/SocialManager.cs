using UnityEngine;

/// <summary>
/// Stand-in for the platform achievement service (Google Play Games / Game Center): prints the report.
/// </summary>
public class SocialManager : MonoBehaviorSingleton<SocialManager> {

	public void ReportAchievement(string achievementId, float percentage) {
		Debug.Log("SocialManager.ReportAchievement " + achievementId + " " + percentage + "%");
	}
}
