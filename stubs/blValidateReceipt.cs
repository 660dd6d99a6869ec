// Stands in for the billing plug-in's receipt validation: nothing is pending, so its per-frame
// pump does nothing.
public static class blValidateReceipt {

	public static void Update() {
	}
}
