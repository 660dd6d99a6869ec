/*
 * Forwards analytics calls: custom events go to both Unity Analytics and Flurry, screens to Google
 * Analytics, and transactions, after a debug log, only to Unity Analytics.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager
{
	public static void LogEvent(string statVar)
	{
		// Passes a null parameter set to the full overload.
		LogEvent(statVar, null);
	}

	public static void LogEvent(string statVar, IDictionary<string, object> parameters)
	{
		Analytics.CustomEvent(statVar, parameters);
		FlurryStatsManager.LogEvent(statVar, parameters);
	}

	public static void LogScreen(string title) 
	{
		GoogleAnalyticsV4.instance.LogScreen(title);
	}

	public static void LogTransaction(string productId, decimal price, string currency, string receipt, string signature)
	{
		Debug.Log(productId + " - " + price + " - " + currency);
		Analytics.Transaction(productId, price, currency, receipt, signature);
	}
}
