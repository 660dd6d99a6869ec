// Stands in for the game's promo-code web service. A redeem is answered on a later frame from the
// codes data file that the host names in CodesFile (JSON: code -> {"gems": n, "ballions": n}),
// as the service's JSON; a missing or unreadable file is a server failure (error string).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class PromoCodes : MonoBehaviour {

	static PromoCodes instance;

	public static string CodesFile { get; set; }

	public event Action<string, string> OnPromoCodeRedeemed;

	string pending;
	int requestFrame;

	public static PromoCodes Instance {
		get {
			if(!instance) {
				instance = FindObjectOfType<PromoCodes>(true);
				if(!instance) {
					instance = new GameObject("PromoCodes").AddComponent<PromoCodes>();
				}
			}
			return instance;
		}
	}

	public void RedeemCode(string code) {
		pending = code;
		requestFrame = Time.frameCount;
	}

	void Update() {
		if(pending == null || Time.frameCount == requestFrame) {
			return;
		}
		string code = pending;
		pending = null;
		Hashtable codes = File.Exists(CodesFile) ? MiniJSON.jsonDecode(File.ReadAllText(CodesFile)) as Hashtable : null;
		if(codes == null) {
			Answer(null, "Promo code server unavailable");
			return;
		}
		Hashtable response = new Hashtable();
		if(codes[code] is Hashtable) {
			response = new Hashtable((Hashtable) codes[code]);
			response["success"] = "true";
		} else {
			response["success"] = "false";
			response["error"] = "Invalid promo code";
		}
		Answer(MiniJSON.jsonEncode(response), null);
	}

	void Answer(string response, string error) {
		Debug.Log("Promo code server: " + (error ?? response));
		if(OnPromoCodeRedeemed != null) {
			OnPromoCodeRedeemed(response, error);
		}
	}
}
