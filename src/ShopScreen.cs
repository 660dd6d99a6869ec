using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: a BuyItemBtn for every item, grouped by sections of which one is unfolded at a time.
/// Opened for Cash it shows the gems; opened from a mission's boost button it shows the boosts.
/// </summary>
public class ShopScreen : GUI3DScreenWithParameters<ScreenParameters>, IBuyBtnRefresh {

	public const int BundlesSection = 0;
	public const int GemsSection = 1;
	public const int CoinsSection = 2;
	public const int PowerUpsSection = 3;
	public const int BoostsSection = 4;

	public GameObject buyItemBtnPrefab;
	public GameObject[] sections;

	private List<BuyItemBtn> buttons = new List<BuyItemBtn>();

	protected override void OnGui3DInit(ScreenParameters parameters) {
		base.OnGui3DInit(parameters);

		Shop shop = MonoBehaviorSingleton<Shop>.Instance;

		// Buttons are made once, with every section open so each button is enabled before its
		// tutorial state is set.
		if(buttons.Count == 0) {
			AddButtons(shop, ShopItemType.Bundle, BundlesSection);
			AddButtons(shop, ShopItemType.BoostCoin, BoostsSection);
			AddButtons(shop, ShopItemType.BoostXP, BoostsSection);
			AddButtons(shop, ShopItemType.PowerUp, PowerUpsSection);
			AddButtons(shop, ShopItemType.SoftCash, CoinsSection);
			AddButtons(shop, ShopItemType.HardCash, GemsSection);
			shop.UpdateItems += RefreshPrices;
		}

		MonoBehaviorSingleton<FlowTutorialManager>.Instance.SendEvent(FlowScreenEvns.ShopScreen);

		int section = BundlesSection;
		string boostId = string.Empty;
		if(parameters != null && parameters.mode == ScreenMode.Cash) {
			section = GemsSection;
		} else if(parameters != null && parameters.mode == ScreenMode.MissionDetails) {
			section = BoostsSection;
			boostId = parameters.id;
		}

		// Only the boosts of the current character's rank are sold: a boost is stored by its type,
		// and the run gives the bonus of that rank ("Rank02_01_" for rank 2).
		string rankBoosts = "Rank0" + MonoBehaviorSingleton<PlayerAccount>.Instance.GetActualCharacter().Rank + "_01_";
		foreach(BuyItemBtn btn in buttons) {
			ItemDef item = btn.buyLogic.itemDef;
			if(item.itemType == ShopItemType.BoostXP || item.itemType == ShopItemType.BoostCoin) {
				btn.gameObject.SetActive(item.id.StartsWith(rankBoosts));
			}
			btn.UpdateTutorialState();
			btn.SetTutorialState(this, boostId);
		}
		RefreshPrices();
		UnfoldSection(section);
	}

	private void AddButtons(Shop shop, ShopItemType type, int section) {
		if(!shop.itemTypeDict.ContainsKey(type)) {
			return;
		}
		sections[section].SetActive(true);
		foreach(ItemDef item in shop.itemTypeDict[type]) {
			GameObject go = Instantiate(buyItemBtnPrefab);
			go.name = item.id;
			go.transform.SetParent(sections[section].transform, false);
			go.SetActive(true);

			BuyItemBtn btn = go.GetComponent<BuyItemBtn>();
			btn.buyLogic = new BuyLogic(item);
			btn.SetLayout(type.ToString());
			int price = shop.GetPriceSoftCash(item.id);
			btn.SetTextsByLogic((price != 0 ? price : shop.GetPriceHardCash(item.id)).ToString());
			buttons.Add(btn);
		}
	}

	/// <summary>
	/// Only power-ups change price after a purchase: each level has its own price, MAX at the top.
	/// </summary>
	private void RefreshPrices() {
		Shop shop = MonoBehaviorSingleton<Shop>.Instance;
		foreach(BuyItemBtn btn in buttons) {
			ItemDef item = btn.buyLogic.itemDef;
			if(item.itemType == ShopItemType.PowerUp) {
				int softPrice = shop.GetPriceSoftCash(item.id);
				if(softPrice != 0) {
					btn.UpdateItem(softPrice.ToString(), PlayerAccount.CashTypes.Soft);
				} else {
					btn.UpdateItem(shop.GetPriceHardCash(item.id).ToString(), PlayerAccount.CashTypes.Hard);
				}
			}
		}
	}

	public void Refresh() {
		foreach(BuyItemBtn btn in buttons) {
			btn.UpdateTutorialState();
		}
	}

	public void UnfoldSection(int section) {
		for(int i = 0; i < sections.Length; i++) {
			sections[i].SetActive(i == section);
		}
	}
}
