// Stands in for the billing plug-in (the app store). It knows no store catalogue: a product data
// request ends in the error callback. It answers unpaid: every Buy ends in the error callback.
// Only a test's own call to AnswerPaidForTest(true) makes Buy succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SolnoLioInApp {

	static bool paid;

	public static SolnoLioInApp Instance = new SolnoLioInApp();

	public static void AnswerPaidForTest(bool answerPaid) {
		paid = answerPaid;
	}

	public void Init(string googlePlayLicenseKey) {
	}

	public void RequestProductData(string commaSeparatedProductIds, Action<List<SolnoLioProductInfo>> onProductInfo, Action<string> onError) {
		onError("no product data");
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
