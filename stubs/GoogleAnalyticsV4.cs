// Stands in for the Google Analytics plug-in: prints each screen.
using UnityEngine;

public class GoogleAnalyticsV4 {

	public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

	public void LogScreen(string title) {
		Debug.Log("Google Analytics screen: " + title);
	}
}
