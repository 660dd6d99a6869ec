using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	// The shop: its manager, the Shop screen with a tab and an item list per section, the item
	// button prefab, and the NotEnoughCoins and PurchasePopup popups' scripts.
	partial void BuildShop() {
		AddManager<Shop>();
		AddManager<TextureManager>();

		GameObject screen = Engine.Find("Gui/Shop") ?? AddScreen("Shop", typeof(GUI3D));
		ShopScreen shop = screen.AddComponent<ShopScreen>();
		string[] sections = { "Bundles", "Gems", "Coins", "PowerUps", "Boosts" };
		shop.sections = new GameObject[sections.Length];
		GameObject tabs = AddChild(screen, "Tabs");
		for(int i = 0; i < sections.Length; i++) {
			int section = i;
			shop.sections[i] = AddChild(screen, sections[i]);
			AddChild(tabs, sections[i], typeof(Button)).GetComponent<Button>().onClick.AddListener(() => shop.UnfoldSection(section));
		}
		shop.buyItemBtnPrefab = BuyItemButton();

		GameObject popup = Engine.Find("Popups/NotEnoughCoins") ?? AddPopup("NotEnoughCoins");
		UnityEngine.Object.Destroy(popup.GetComponent<GUI3DPopup>());
		popup.AddComponent<NotEnoughCoinsPopup>();

		GameObject purchase = Engine.Find("Popups/PurchasePopup");
		UnityEngine.Object.Destroy(purchase.GetComponent<GUI3DPopup>());
		purchase.AddComponent<PurchasePopup>();
	}

	// An item of the shop: name, description, image, power-up level, boost duration, and a buy
	// button with its price for each way to pay (layouts HardCash, SoftCash and Cash).
	GameObject BuyItemButton() {
		GameObject item = Prefab("BuyItemBtn", typeof(BuyItemBtn), typeof(GUI3DLayout));
		BuyItemBtn btn = item.GetComponent<BuyItemBtn>();
		btn.nameText = AddChild(item, "Name", typeof(GUI3DText)).GetComponent<GUI3DText>();
		btn.descText = AddChild(item, "Desc", typeof(GUI3DText)).GetComponent<GUI3DText>();
		btn.itemImage = AddChild(item, "Image", typeof(RawImage)).GetComponent<RawImage>();
		btn.powerUpUI = AddChild(item, "PowerUpLevel", typeof(PowerUpUI)).GetComponent<PowerUpUI>();
		btn.powerUpUI.levelTxt = btn.powerUpUI.gameObject.AddComponent<GUI3DText>();
		btn.boostDuration = AddChild(item, "BoostDuration", typeof(GUI3DText)).GetComponent<GUI3DText>();
		btn.buttonsLayout = AddChild(item, "Buttons", typeof(GUI3DLayout)).GetComponent<GUI3DLayout>();
		btn.buyButton1 = BuyButton(btn.buttonsLayout.gameObject, "HardCash", out btn.priceText1);
		btn.buyButton2 = BuyButton(btn.buttonsLayout.gameObject, "SoftCash", out btn.priceText2);
		btn.buyButton3 = BuyButton(btn.buttonsLayout.gameObject, "Cash", out btn.priceText3);
		btn.buyButton3.gameObject.AddComponent<OscillateRotation>().enabled = false;
		btn.buyButton3.gameObject.AddComponent<OscillateScale>().enabled = false;
		return item;
	}

	static Button BuyButton(GameObject parent, string name, out GUI3DText price) {
		GameObject go = AddChild(parent, name, typeof(Button));
		price = AddChild(go, "Price", typeof(GUI3DText)).GetComponent<GUI3DText>();
		return go.GetComponent<Button>();
	}
}
