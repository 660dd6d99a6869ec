/// <summary>
/// Catalog row holding PriceDollars as text and a BundleId.
/// </summary>
public class VirtualCurrencyEntry {
	public string PriceDollars;
	public string BundleId;
}
