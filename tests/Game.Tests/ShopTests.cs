/*
 * Drives the shop screen end to end through scripted commands, then checks its labels, popups and
 * the player's wallet, cards and power-up levels. Each test starts from TestScene.New() and
 * usually opens the shop; the helpers read a label by scene path, overwrite both wallet balances,
 * and click an item's pay button after its tab. Tests share the PlayerAccount and Shop singletons,
 * so wallet values and flags must be set after the scene is rebuilt and before the click that
 * depends on them.
 */
using UnityEngine;
using Xunit;

public class ShopTests {

	static PlayerAccount Account { get { return PlayerAccount.Instance; } }

	/// <summary>
	/// Returns the GUI3DText of the object at the path. A wrong path fails the test at this call.
	/// </summary>
	static string Text(string path) {
		return Engine.Find(path).GetComponent<GUI3DText>().text;
	}

	/// <summary>
	/// Uses Unity's object-to-bool test and returns "none" when no popup is open, so assertions can
	/// compare names without a null check.
	/// </summary>
	static string Popup() {
		GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
		return popup ? popup.name : "none";
	}

	/// <summary>
	/// Clicks the tab first so that its panel is active before the item button under it is clicked.
	/// For example, Buy("Coins", "SoftCash1", "HardCash") clicks Gui/Shop/Tabs/Coins and then
	/// Gui/Shop/Coins/SoftCash1/Buttons/HardCash.
	/// </summary>
	static void Buy(string tab, string item, string pay) {
		Program.Run("click Gui/Shop/Tabs/" + tab);
		Program.Run("click Gui/Shop/" + tab + "/" + item + "/Buttons/" + pay);
	}

	/// <summary>
	/// Replaces both balances instead of adding to them, so every later wallet assertion starts
	/// from these exact amounts.
	/// </summary>
	static void Cash(int soft, int hard) {
		Account.GetWallet().SoftCash = soft;
		Account.GetWallet().HardCash = hard;
	}

	[Fact]
	public void BrowseListsEachItemWithNamePriceAndImage() {
		TestScene.New();
		Program.Run("transition ToShop");
		Assert.Equal("Card pack", Text("Gui/Shop/Bundles/Bundle2/Name"));
		Assert.Equal("One card for ballions", Text("Gui/Shop/Bundles/Bundle2/Desc"));
		Assert.Equal("500", Text("Gui/Shop/Bundles/Bundle2/Buttons/SoftCash/Price"));
		// The layout on Buttons names the pay button that is shown, which is SoftCash for a bundle
		// priced in ballions.
		Assert.Equal("SoftCash", Engine.Find("Gui/Shop/Bundles/Bundle2/Buttons").GetComponent<GUI3DLayout>().CurrentLayout);
		Assert.Equal("Bundle2", Engine.Find("Gui/Shop/Bundles/Bundle2/Image").GetComponent<UnityEngine.UI.RawImage>().texture.name);
		Assert.Equal("Rank02-XP", Engine.Find("Gui/Shop/Boosts/Rank02_01_XP/Image").GetComponent<UnityEngine.UI.RawImage>().texture.name);
		Assert.Equal("50 gems", Text("Gui/Shop/Gems/HardCash1/Name"));
		Assert.Equal("0.99", Text("Gui/Shop/Gems/HardCash1/Buttons/Cash/Price"));
		Assert.Equal("1000 ballions", Text("Gui/Shop/Coins/SoftCash1/Name"));
		Assert.True(Engine.Find("Gui/Shop/Bundles").activeSelf);
		Assert.False(Engine.Find("Gui/Shop/Gems").activeSelf);

		// Labels are built when the shop opens, so the screen is left and reopened before the
		// amount of 5 can show as MAX.
		Account.playerSettings.shopItemsAmount["PowerUpShield"] = 5;
		Program.Run("transition back");
		Program.Run("transition ToShop");
		Assert.Equal("MAX", Text("Gui/Shop/PowerUps/PowerUpShield/Buttons/Cash/Price"));
	}

	[Fact]
	public void BuyingBundlesDrawsCardsAndShowsThePurchase() {
		TestScene.New();
		Program.Run("transition ToShop");
		Buy("Bundles", "Bundle1", "Cash");
		Assert.Equal("PurchasePopup", Popup());
		Assert.Equal(JalbetiaTypes.BicycleKick, Shop.Instance.characterJustPurchased.jalbetiaDefinition.jalbetiaType);
		Assert.True(Account.playerGameState.buyfreeCard);
		Program.Run("close Ok");

		Cash(500, 0);
		// Marks FlyingKick as needing no more cards, so the draw must pick another type. The
		// bundle costs exactly the 500 set here, which leaves 0.
		Account.characterProgress[(int)JalbetiaTypes.FlyingKick].MaxCardsNeeded = true;
		Buy("Bundles", "Bundle2", "SoftCash");
		CharacterProgress drawn = Shop.Instance.characterJustPurchased;
		Assert.NotEqual(JalbetiaTypes.FlyingKick, drawn.jalbetiaDefinition.jalbetiaType);
		Assert.Equal(0, Account.GetWallet().SoftCash);
		// If BicycleKick is drawn again, it already holds the card from Bundle1 and now has 2; any
		// other type has 1.
		Assert.Equal(drawn.jalbetiaDefinition.jalbetiaType == JalbetiaTypes.BicycleKick ? 2 : 1, drawn.CardsCount);
	}

	[Fact]
	public void BuyBoostsCoinsAndPowerUps() {
		TestScene.New();
		// The rank is set before the shop opens so that the Rank02 boost is listed.
		Account.GetActualCharacter().Rank = 2;
		Program.Run("transition ToShop");
		Cash(200, 10);
		Buy("Boosts", "Rank02_01_XP", "SoftCash");
		Assert.True(Account.GetActualCharacter().jalbetiaBoosts.Serialize().ContainsKey("BoostXP"));
		Assert.Equal(0, Account.GetWallet().SoftCash);

		// The wallet is traced from 200 ballions and 10 gems. The boost costs 200, which leaves 0
		// ballions. SoftCash1 bought with gems gives 1000 ballions and leaves 0 gems. The magnet
		// costs 100, which leaves 900.
		Buy("Coins", "SoftCash1", "HardCash");
		Assert.Equal(1000, Account.GetWallet().SoftCash);
		Assert.Equal(0, Account.GetWallet().HardCash);

		Buy("PowerUps", "PowerUpMagnet", "SoftCash");
		Assert.Equal(1, Account.GetPowerUpLevel("PowerUpMagnet"));
		Assert.Equal(900, Account.GetWallet().SoftCash);
		// The level label shows the current level and then 5, the level at which the price becomes
		// MAX.
		Assert.Equal("1 5", Text("Gui/Shop/PowerUps/PowerUpMagnet/PowerUpLevel"));

		// At amount 5 the next purchase is refused with an error, and the wallet keeps its 900.
		Account.playerSettings.shopItemsAmount["PowerUpMagnet"] = 5;
		Buy("PowerUps", "PowerUpMagnet", "SoftCash");
		Assert.Equal("ErrorPopup", Popup());
		Assert.Equal("This power-up is at its top level.", GUI3DPopupManager.Instance.CurrentPopup.text.text);
		Assert.Equal(900, Account.GetWallet().SoftCash);
	}

	[Fact]
	public void TheShopSellsTheBoostsOfTheCharactersRank() {
		TestScene.New();
		Program.Run("transition ToShop");
		Assert.True(Engine.Find("Gui/Shop/Boosts/Rank01_01_XP").activeSelf);
		Assert.False(Engine.Find("Gui/Shop/Boosts/Rank02_01_Coins").activeSelf);
		Account.GetActualCharacter().Rank = 2;
		// Leaving to the main menu and coming back rebuilds the boost list for the new rank.
		Program.Run("transition ToMainMenu");
		Program.Run("transition ToShop");
		Assert.False(Engine.Find("Gui/Shop/Boosts/Rank01_01_XP").activeSelf);
		Assert.True(Engine.Find("Gui/Shop/Boosts/Rank02_01_Coins").activeSelf);
	}

	[Fact]
	public void ThePurchasePopupShowsTheCardDrawnOrTheItemBought() {
		TestScene.New();
		Cash(0, 10);
		Program.Run("transition ToShop");
		Buy("Bundles", "Bundle1", "Cash");
		CharacterProgress card = Shop.Instance.characterJustPurchased;
		// The title is the localized name of the character type that was drawn.
		Assert.Equal(new GUI3DLocalizationTextProxy("CharacterNames", card.jalbetiaDefinition.jalbetiaType.ToString()).ToString(), Text("Popups/PurchasePopup/title"));
		Assert.Equal("You got a card! You hold 1 of its cards.", Text("Popups/PurchasePopup/text"));
		Program.Run("close Ok");
		Buy("Coins", "SoftCash1", "HardCash");
		Assert.Equal("Purchase done!", Text("Popups/PurchasePopup/title"));
		Assert.Equal("You got 1000 ballions.", Text("Popups/PurchasePopup/text"));
	}

	[Fact]
	public void NotEnoughCoinsExchangesGemsAndBuysNotEnoughGemsOpensTheGems() {
		TestScene.New();
		Account.playerGameState.buyfreeCard = true;
		Program.Run("transition ToShop");
		Cash(0, 5);
		// With 0 ballions and 5 gems, the 500-ballion bundle opens NotEnoughCoins. Its OK spends
		// all 5 gems and completes the purchase, so both balances end at 0.
		Buy("Bundles", "Bundle2", "SoftCash");
		Assert.Equal("NotEnoughCoins", Popup());
		Program.Run("click Popups/NotEnoughCoins/OkButton");
		Assert.Equal("PurchasePopup", Popup());
		Assert.Equal(0, Account.GetWallet().HardCash);
		Assert.Equal(0, Account.GetWallet().SoftCash);
		Assert.NotNull(Shop.Instance.characterJustPurchased);
		Program.Run("close Ok");

		// With no gems left, the gem-priced bundle opens NotEnoughGems, and its OK switches to the
		// Gems tab.
		Buy("Bundles", "Bundle3", "HardCash");
		Assert.Equal("NotEnoughGems", Popup());
		Program.Run("click Popups/NotEnoughGems/OkButton");
		Assert.True(Engine.Find("Gui/Shop/Gems").activeSelf);
		Assert.False(Engine.Find("Gui/Shop/Bundles").activeSelf);
	}

	[Fact]
	public void GemsForMoneyNeedThePaidStoreAndTheInternet() {
		TestScene.New();
		Program.Run("transition ToShop");
		// With no paid answer from the store, a real-money purchase ends in an error popup and
		// adds no gems.
		Buy("Gems", "HardCash1", "Cash");
		Assert.Equal("ErrorPopup", Popup());
		Assert.Equal(0, Account.GetWallet().HardCash);
		Program.Run("close Ok");

		// An unreachable network shows the localized NoInternet error. Reachability is restored
		// afterwards so that the next purchase reaches the store.
		Application.internetReachability = NetworkReachability.NotReachable;
		Buy("Gems", "HardCash1", "Cash");
		Assert.Equal(GUI3DLocalization.Instance.GetText("Error", "NoInternet", "?"), GUI3DPopupManager.Instance.CurrentPopup.text.text);
		Program.Run("close Ok");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// The finally block resets the paid answer even if the purchase throws, so no paid state
		// carries into other tests.
		SolnoLioInApp.AnswerPaidForTest(true);
		try {
			Buy("Gems", "HardCash1", "Cash");
		} finally {
			SolnoLioInApp.AnswerPaidForTest(false);
		}
		Assert.Equal("PurchasePopup", Popup());
		// The 50 gems match the "50 gems" item name. The purchase also marks the player as paying.
		Assert.Equal(50, Account.GetWallet().HardCash);
		Assert.True(Account.playerSettings.IsAPayingUser);
	}

	[Fact]
	public void BundleDrawLeavesMaxedTypesOutAndSaysNoMoreCards() {
		TestScene.New();
		Program.Run("transition ToShop");
		Account.playerGameState.buyfreeCard = true;
		// BicycleKick at rank 4 is left out of the draw. Seeds 0 to 4 each reseed Random, which
		// shows that the FlyingKick result does not depend on luck.
		Account.CreateCharacter((int)JalbetiaTypes.BicycleKick, JalbetiaTypes.BicycleKick, false);
		Account.characterProgress[(int)JalbetiaTypes.BicycleKick].Rank = 4;
		for(int seed = 0; seed < 5; seed++) {
			Random.InitState(seed);
			Shop.Instance.BuyItem(Shop.Instance.itemIntIdDict["Bundle1"]);
			Assert.Equal(JalbetiaTypes.FlyingKick, Shop.Instance.characterJustPurchased.jalbetiaDefinition.jalbetiaType);
			Program.Run("close Ok");
		}
		// With both types left out, the draw shows an error and the total card count is unchanged.
		Account.characterProgress[(int)JalbetiaTypes.FlyingKick].MaxCardsNeeded = true;
		int cards = Account.GetTotalCardsCount();
		Shop.Instance.BuyItem(Shop.Instance.itemIntIdDict["Bundle1"]);
		Assert.Equal("ErrorPopup", Popup());
		Assert.Equal(cards, Account.GetTotalCardsCount());
	}

	[Fact]
	public void PowerUpPriceRisesPerLevelUpToMax() {
		TestScene.New();
		Program.Run("transition ToShop");
		Cash(100000, 0);
		// The price doubles from 100 each level. The 100000 balance covers all five purchases,
		// which total 3100.
		int[] prices = { 100, 200, 400, 800, 1600 };
		for(int level = 0; level < 5; level++) {
			Assert.Equal(prices[level].ToString(), Text("Gui/Shop/PowerUps/PowerUpMagnet/Buttons/SoftCash/Price"));
			int before = Account.GetWallet().SoftCash;
			Buy("PowerUps", "PowerUpMagnet", "SoftCash");
			Assert.Equal(prices[level], before - Account.GetWallet().SoftCash);
		}
		Assert.Equal("MAX", Text("Gui/Shop/PowerUps/PowerUpMagnet/Buttons/SoftCash/Price"));
	}

	[Fact]
	public void FewMissingCoinsCostAtLeastOneGem() {
		TestScene.New();
		Account.playerGameState.buyfreeCard = true;
		// With 450 of the 500 ballions, 50 are missing. The popup asks 1 gem for them, so even a
		// small shortfall costs at least one gem. BuyItem is called directly without opening the
		// shop.
		Cash(450, 0);
		Shop.Instance.BuyItem(Shop.Instance.itemIntIdDict["Bundle2"]);
		NotEnoughCoinsPopup.Parameters p = ((NotEnoughCoinsPopup)GUI3DPopupManager.Instance.CurrentPopup).GetParams();
		Assert.Equal(1, p.HardCashCost);
		Assert.Equal(50, p.SoftCashAmount);
	}
}
