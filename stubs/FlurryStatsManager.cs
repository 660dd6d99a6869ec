// Stands in for the Flurry analytics service: prints each event with its parameters.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryStatsManager {

	public static void LogEvent(string eventName, IDictionary<string, object> parameters) {
		string s = "Flurry event: " + eventName;
		if(parameters != null) {
			foreach(KeyValuePair<string, object> p in parameters) {
				s += " " + p.Key + "=" + p.Value;
			}
		}
		Debug.Log(s);
	}
}
