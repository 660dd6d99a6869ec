// Stand-in for the Unity engine: the Unity Analytics service (prints each event) and the placeholder
// namespaces UnityEngine.Audio and UnityEngine.SocialPlatforms that src only imports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {

	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Console.WriteLine("Analytics: " + customEventName + " {" + data + "}");
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) {
			Console.WriteLine("Analytics: transaction " + productId + " " + amount + " " + currency);
		}
	}
}

namespace UnityEngine.Audio {

	public class AudioMixer : Object {
	}
}

namespace UnityEngine.SocialPlatforms {

	public interface ILocalUser {
	}
}
