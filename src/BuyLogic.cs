/// <summary>
/// Buys one shop item; RefreshData keeps its price in step with the price the button shows.
/// </summary>
public class BuyLogic {

	public ItemDef itemDef;

	public BuyLogic(ItemDef itemDef) {
		this.itemDef = itemDef;
	}

	public void Buy() {
		MonoBehaviorSingleton<Shop>.Instance.BuyItem(itemDef);
	}

	public void RefreshData(string textPrice, PlayerAccount.CashTypes cashType) {
		int price;
		if(!int.TryParse(textPrice, out price)) {
			return;
		}
		itemDef.priceSoftCash = cashType == PlayerAccount.CashTypes.Soft ? price : 0;
		itemDef.priceHardCash = cashType == PlayerAccount.CashTypes.Hard ? price : 0;
	}
}
