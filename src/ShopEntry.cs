/// <summary>
/// Shop catalog row: item kind, amount, both prices and a text id.
/// </summary>
public class ShopEntry {
	public string Id;
	public ShopItemType Type;
	public int Amount;
	public int PriceSoftCash;
	public int PriceHardCash;
	public string LocalizationId;
}
