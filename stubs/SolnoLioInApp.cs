// Stands in for the billing plug-in (the app store). It answers unpaid: every Buy ends in the
// error callback. Only a test's own call to AnswerPaidForTest(true) makes Buy succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SolnoLioInApp {

	static readonly string[] Prices = { "0.99", "4.99", "9.99", "19.99", "49.99", "99.99" };
	static bool paid;

	public static SolnoLioInApp Instance = new SolnoLioInApp();

	public static void AnswerPaidForTest(bool answerPaid) {
		paid = answerPaid;
	}

	public void Init(string googlePlayLicenseKey) {
	}

	public void RequestProductData(string commaSeparatedProductIds, Action<List<SolnoLioProductInfo>> onProductInfo, Action<string> onError) {
		List<SolnoLioProductInfo> infos = new List<SolnoLioProductInfo>();
		foreach(string id in commaSeparatedProductIds.Split(',')) {
			infos.Add(new SolnoLioProductInfo { Id = id, CurrencySymbol = "$", Price = Prices[Math.Min(infos.Count, Prices.Length - 1)] });
		}
		onProductInfo(infos);
	}

	public void Buy(string productId, int quantity, Action<string, string, int> onSuccess, Action<string> onError, Action<string> onCancel) {
		if(paid) {
			onSuccess(productId, "test-receipt-" + productId, quantity);
			return;
		}
		Debug.Log("Store: " + productId + " not paid");
		onError("payment declined");
	}
}
