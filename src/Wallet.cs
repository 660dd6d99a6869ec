/*
 * Holds soft and hard cash balances, answers affordability checks and saves both as ints under
 * fixed keys; Deserialize expects the enclosing table, with them nested under "wallet".
 */
using System;
using System.Collections;


public class Wallet {
	private int softCash;
	private int hardCash;

	public int SoftCash {
		get { return softCash; }
		set { softCash = value; }
	}

	public int HardCash {
		get { return hardCash; }
		set { hardCash = value; }
	}

	public bool CanPurchaseSoft(int price) {
		// An equal balance is enough, e.g. 100 soft cash against price 100 passes; the check
		// spends nothing.
		return softCash >= price;
	}

	public bool CanPurchaseHard(int price) {
		return hardCash >= price;
	}

	public Hashtable Serialize() {
		Hashtable result = new Hashtable();
		result["softCash"] = softCash;
		result["hardCash"] = hardCash;
		return result;
	}

	/// <summary>
	/// Reads the nested "wallet" table; a missing key keeps the current value.
	/// </summary>
	public void Deserialize(Hashtable ht) {
		if (ht.ContainsKey("wallet")) {
			Hashtable wallet = (Hashtable)ht["wallet"];
			if (wallet.ContainsKey("softCash")) { softCash = Convert.ToInt32(wallet["softCash"]); }
			if (wallet.ContainsKey("hardCash")) { hardCash = Convert.ToInt32(wallet["hardCash"]); }
		}
	}
}
