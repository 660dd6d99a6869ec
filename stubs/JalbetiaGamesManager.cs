// Stands in for the studio SDK's achievement report: prints it.
using UnityEngine;

public static class JalbetiaGamesManager {

	public static void ReportAchievement(string achievementId, int value) {
		Debug.Log("JalbetiaGames achievement: " + achievementId + " " + value);
	}
}
