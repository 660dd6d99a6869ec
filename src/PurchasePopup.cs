/// <summary>
/// Shows what the shop just sold: for a pack the character drawn, by name, with its cards; for an
/// item its localized name with the amount.
/// </summary>
public class PurchasePopup : GUI3DPopup {

	protected override void OnPopupInit(GUI3DPopupParameters parameters) {
		base.OnPopupInit(parameters);
		Shop shop = MonoBehaviorSingleton<Shop>.Instance;
		if(shop.characterJustPurchased != null) {
			title.SetText("CharacterNames", shop.characterJustPurchased.jalbetiaDefinition.jalbetiaType.ToString());
			text.SetText("PurchasePopup", "CardTxt");
			text.SetTags(shop.characterJustPurchased.CardsCount);
		} else if(shop.itemJustPurchased != null) {
			ItemDef item = shop.itemJustPurchased;
			title.SetText("PurchasePopup", "TitleTxt");
			text.SetText("PurchasePopup", "ItemTxt");
			text.SetTags(string.Format(GUI3DLocalization.Instance.GetText("ShopItem", item.idLocalization + "Name"), item.amount));
		}
	}
}
