/*
 * Builds the shop catalog and carries out every purchase the player makes. Initialize registers
 * the component with the game server, which later calls InitCatalogs. InitCatalogs turns each
 * ShopEntry into a typed ItemDef, stores it by id and by type, fixes the hard-to-soft exchange
 * rate and asks the in-app store for the prices of all HardCash items. BuyItem sends real-money
 * items through the store flow, whose callbacks close the shared processing popup and credit gems.
 * Everything else is paid from the wallet, with an exchange offer or a trip to the gems section
 * when funds are short. The price getters and lookups read the same dictionaries.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Singleton shop component that Initialize registers as the IInitCatalogs receiver for the catalog
/// callback.
/// </summary>
public class Shop : MonoBehaviorSingleton<Shop>, IInitCatalogs
{
    /// <summary>
    /// Every ItemDef, keyed by its ShopEntry id; InitCatalogs fills it, and its Add throws if two
    /// entries share an id.
    /// </summary>
    public Dictionary<string, ItemDef> itemIntIdDict = new Dictionary<string, ItemDef>();
    /// <summary>
    /// Holds the same ItemDef objects grouped by ShopItemType, so changes made through either
    /// dictionary, such as store prices, show in both.
    /// </summary>
    public Dictionary<ShopItemType, List<ItemDef>> itemTypeDict = new Dictionary<ShopItemType, List<ItemDef>>();

    private PlayerAccount playerAccount;
    /// <summary>
    /// Id of the HardCash item in the current store purchase; BuyInApp sets it and receipt
    /// validation reads it, so only one purchase is tracked at a time.
    /// </summary>
    private string processingInAppId;
    
    /// <summary>
    /// The Processing popup shown while a store purchase runs; ClosePopup closes it and resets this
    /// field to null.
    /// </summary>
    private GUI3DPopup processing;

    public delegate void ItemBought();
    /// <summary>
    /// Invoked at the end of every wallet purchase in BuyItem; it must have a subscriber, because
    /// invoking a null delegate throws.
    /// </summary>
    public ItemBought UpdateItems;

    /// <summary>
    /// Last item bought, for other screens to read; BuyItem clears it before each wallet purchase,
    /// and the bundle path leaves it null.
    /// </summary>
    public ItemDef itemJustPurchased;
    /// <summary>
    /// Character card won from the last bundle; it is null when the purchase was not a bundle or
    /// PurchaseBundle returned nothing.
    /// </summary>
    public CharacterProgress characterJustPurchased;

    /// <summary>
    /// Soft cash given per unit of hard cash, rounded up; InitCatalogs sets it.
    /// </summary>
    public int HardToSoftCash;

    /// <summary>
    /// Runs the singleton setup, caches the player account, starts the in-app store and registers
    /// for the catalog callback; both dictionaries stay empty until that callback runs.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
       
        playerAccount = PlayerAccount.Instance;

        SolnoLioInApp.Instance.Init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
        processing = null;

        ((EarthRushServer)GameServer.Instance).RegisterInitCatalogsCallback(this);
    }

    /// <summary>
    /// Fills both dictionaries from ShopMasterList and then requests store prices. Product info
    /// arrives later in OnProductInfo, so until then HardCash prices keep their catalog value.
    /// </summary>
    public void InitCatalogs()
    {
        List<string> keys = ShopMasterList.Instance.GetEntriesKeys();

        for (int i = 0; i < keys.Count; i++)
        {
            ShopEntry shopEntry = ShopMasterList.Instance.GetEntryById(keys[i]);

            // CreateItemDef returns null for a type it does not handle, and that null is stored as
            // is.
            ItemDef newItem = CreateItemDef(shopEntry);

            itemIntIdDict.Add(shopEntry.Id, newItem);

            // Creates the list the first time a type appears, so each type maps to one list kept
            // in catalog order.
            if (!itemTypeDict.ContainsKey(shopEntry.Type))
            {
                itemTypeDict[shopEntry.Type] = new List<ItemDef>();
            }
            itemTypeDict[shopEntry.Type].Add(newItem);
        }

        // Query The IAP
        string query = string.Empty;

        // Joins all store ids with commas, adding a separator only once the query is non-empty;
        // for example, ids a, b and c give "a,b,c". At least one HardCash entry is needed, because
        // the indexer throws when that type is missing.
        foreach (HardCashDef iae in itemTypeDict[ShopItemType.HardCash])
        {
            if (!string.IsNullOrEmpty(query))
            {
                query += ",";
            }
            query += iae.storeId;
        }

        CashConversionEntry conversionComponent = CashConversionMasterList.Instance.GetEntryById("HardToSoftCash");
        // Uses float division and then a ceiling; for example, SoftCash 1000 over HardCash 3 is
        // 333.33, which is stored as 334.
        HardToSoftCash = Mathf.CeilToInt((float)conversionComponent.SoftCash / (float)conversionComponent.HardCash);

        // Prices arrive later through OnProductInfo, and failures go to OnError.
        SolnoLioInApp.Instance.RequestProductData(query, OnProductInfo, OnError);
    }

    /// <summary>
    /// Dispatches on the entry type to the matching factory; each factory looks up the detailed
    /// master-list entry that has the same id.
    /// </summary>
    public ItemDef CreateItemDef(ShopEntry se)
    {
        ItemDef newItem = null;

        switch (se.Type)
        {
            case ShopItemType.BoostCoin:
                newItem = CreateBoostCoin(se);
                break;
            case ShopItemType.BoostXP:
                newItem = CreateBoostXP(se);
                break;
            case ShopItemType.Bundle:
                newItem = CreateBundle(se);
                break;
            case ShopItemType.PowerUp:
                newItem = CreatePowerUp(se);
                break;
            case ShopItemType.HardCash:
                newItem = CreateHardCash(se);
                break;
            case ShopItemType.SoftCash:
                newItem = CreateSoftCash(se);
                break;
        }

        return newItem;
    }

    public ItemDef CreateBoostCoin(ShopEntry se)
    {
        // The boost master list is keyed by the shop entry id, so both lists must share ids.
        // Prices and amount come from the shop entry, while multiplier and duration come from the
        // boost entry.
        BoostCoinEntry bc = BoostCoinMasterList.Instance.GetEntryById(se.Id);

        return new BoostDef(se.Type, bc.Id, bc.Multiplier, bc.Duration, se.Amount, se.PriceSoftCash, se.PriceHardCash, se.LocalizationId);
    }

    public ItemDef CreateBoostXP(ShopEntry se)
    {
        BoostXPEntry bx = BoostXPMasterList.Instance.GetEntryById(se.Id);

        return new BoostDef(se.Type, bx.Id, bx.Multiplier, bx.Duration, se.Amount, se.PriceSoftCash, se.PriceHardCash, se.LocalizationId);
    }

    public ItemDef CreateBundle(ShopEntry se)
    {
        BundleEntry b = BundleMasterList.Instance.GetEntryById(se.Id);

        // Rarity probabilities are passed in Normal, Rare, Epic, Legendary order, which is the
        // order of the array BundleDef builds.
        return new BundleDef(se.Type, b.Id, se.Amount, se.PriceSoftCash, se.PriceHardCash, se.LocalizationId,
                             b.NormalProbability, b.RareProbability, b.EpicProbability, b.LegendaryProbability);
    }

    public ItemDef CreatePowerUp(ShopEntry se)
    {
        PowerUpEntry pc = PowerUpMasterList.Instance.GetEntryById(se.Id);

        // Unlike the other factories, this one takes prices from the power-up entry as per-level
        // arrays rather than from the shop entry.
        return new PowerUpDef(se.Type, pc.Type, se.Id, se.Amount, se.LocalizationId, pc.PriceSoftCash, pc.PriceHardCash);
    }

    public ItemDef CreateHardCash(ShopEntry se)
    {
        VirtualCurrencyEntry vc = VirtualCurrencyMasterList.Instance.GetEntryById(se.Id);

        // PriceDollars becomes the initial display price, and BundleId becomes the store id sent
        // to the in-app store.
        return new HardCashDef(se.Type, se.Id, se.Amount, vc.PriceDollars, vc.BundleId, se.LocalizationId);
    }

    public ItemDef CreateSoftCash(ShopEntry se)
    {
        // Soft cash is sold only for hard cash, so only the hard price is passed.
        return new SoftCashDef(se.Type, se.Id, se.Amount, se.PriceHardCash, se.LocalizationId);
    }

    /// <summary>
    /// For each product returned, scans every catalog item and overwrites the price strings of
    /// HardCash items whose storeId matches. A null list, or a product with no match, changes
    /// nothing.
    /// </summary>
    private void OnProductInfo(List<SolnoLioProductInfo> productInfo)
    {
        if (productInfo != null)
        {
            foreach (SolnoLioProductInfo blProducts in productInfo)
            {
                foreach (string key in itemIntIdDict.Keys)
                {
                    // priceInApp joins symbol and amount, so "$" and "0.99" give "$0.99", while
                    // priceWithoutCurrency keeps "0.99" for parsing at validation.
                    if (itemIntIdDict[key].itemType == ShopItemType.HardCash && ((HardCashDef)itemIntIdDict[key]).storeId == blProducts.Id)
                    {
                        ((HardCashDef)itemIntIdDict[key]).priceInApp = blProducts.CurrencySymbol + blProducts.Price;
                        ((HardCashDef)itemIntIdDict[key]).priceWithoutCurrency = blProducts.Price;
                    }
                }
            }
        }
    }

    private void OnError(string error)
    {
    }

    /// <summary>
    /// Starts a store purchase of one unit of a HardCash item; id must be a HardCash key, or the
    /// lookup or the cast throws.
    /// </summary>
    public void BuyInApp(string id)
    {
        // Checks reachability first, so without a network only an error popup is shown, with no
        // store call and no processing popup.
        if (UnityEngine.Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Kept in processing so that any of the three store callbacks can close it.
            processing = GUI3DPopupManager.Instance.ShowPopup("Processing");

            HardCashDef hd = (HardCashDef)itemIntIdDict[id];

            // Stored for OnValidateReceipt, which receives no item id of its own.
            processingInAppId = id;

            SolnoLioInApp.Instance.Buy(hd.storeId, 1, OnPurchaseSuccess, OnPurchaseError, OnPurchaseCancel);
        }
        else
        {
            string title = string.Empty;
            string description = string.Empty;
            title = GUI3DLocalization.Instance.GetText("Error", "ErrorTitle", "!BAD_TEXT!");
            description = GUI3DLocalization.Instance.GetText("Error", "NoInternet", "!BAD_TEXT!");
            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", description, title, null, null);
            Debug.Log("InApp Error: No internet connection");
        }
    }

    /// <summary>
    /// Reports every successful store purchase to OnValidateReceipt as valid, with the message
    /// "ok".
    /// </summary>
    private void OnPurchaseSuccess(string id, string receipt, int quantity)
    {
        if (!UnityEngine.Application.isEditor)
        {
            OnValidateReceipt(true, "ok");
        }
        else
        {
            OnValidateReceipt(true, "ok");
        }
    }

    /// <summary>
    /// Closes the processing popup first. On success it logs the sale at the store price, marks the
    /// player as paying and credits the item's amount of hard cash; on failure it shows a
    /// validation error.
    /// </summary>
    private void OnValidateReceipt(bool res, string error)
    {
        ClosePopup();

        if (res)
        {
            string hd = GetVirtualCurrency(processingInAppId).priceWithoutCurrency;

            // Decimal.Parse throws on text that is not a number, so priceWithoutCurrency must hold
            // a bare number such as "0.99".
            AnalyticsManager.LogTransaction(processingInAppId, Decimal.Parse(hd), "USD", null, null);

            // The paying flag is set only once, on the first validated purchase.
            if (!playerAccount.playerSettings.IsAPayingUser)
            {
                playerAccount.playerSettings.SetAsPayingUser();
            }
            playerAccount.AddHardCash(GetVirtualCurrency(processingInAppId).amount);
            GUI3DPopupManager.Instance.ShowPopup("PurchasePopup");
        }
        else
        {
            string title = string.Empty;
            string description = string.Empty;
            title = GUI3DLocalization.Instance.GetText("Error", "InAppValidation_Error_Title", "!BAD_TEXT!");
            description = GUI3DLocalization.Instance.GetText("Error", "InAppValidation_Error_Desc", "!BAD_TEXT!");
            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", description, title, null, null);
            Debug.Log("InApp Error: " + error);
        }
    }

    /// <summary>
    /// On a store failure, closes the processing popup, shows a localized error and logs the
    /// store's message.
    /// </summary>
    private void OnPurchaseError(string error)
    {
        ClosePopup();

        string title = string.Empty;
        string description = string.Empty;
        title = GUI3DLocalization.Instance.GetText("Error", "InApp_Error_Title", "!BAD_TEXT!");
        description = GUI3DLocalization.Instance.GetText("Error", "InApp_Error_Desc", "!BAD_TEXT!");
        GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", description, title, null, null);
        Debug.Log("InApp Error: " + error);
    }

    /// <summary>
    /// A cancellation is handled like an error, but with its own localized title and text.
    /// </summary>
    private void OnPurchaseCancel(string error)
    {
        ClosePopup();

        string title = string.Empty;
        string description = string.Empty;
        title = GUI3DLocalization.Instance.GetText("Error", "InApp_Cancel_Title", "!BAD_TEXT!");
        description = GUI3DLocalization.Instance.GetText("Error", "InApp_Cancel_Desc", "!BAD_TEXT!");
        GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", description, title, null, null);
        Debug.Log("InApp Cancel: " + error);
    }

    /// <summary>
    /// Buys one catalog item. HardCash items go to the store flow. Everything else is paid from the
    /// wallet, in soft cash when the item has a soft price and in hard cash otherwise. The purchase
    /// is then applied by type and followed by UpdateItems and purchase analytics.
    /// </summary>
    public void BuyItem(ItemDef itemdef)
    {
        // Real-money items skip the wallet check, and itemJustPurchased is set before the store
        // answers.
        if (itemdef.itemType == ShopItemType.HardCash)
        {
            itemJustPurchased = itemdef;
            BuyInApp(itemdef.id);
            return;
        }

        else if (itemdef.itemType == ShopItemType.PowerUp)
        {
            // Tutorial flags: the first power-up purchase sets both flags. If buyPowerUp was
            // already set but boughtPowerUp was not, this purchase completes that step and sends
            // the tutorial an event.
            if (!PlayerAccount.Instance.playerGameState.buyPowerUp)
            {
                PlayerAccount.Instance.playerGameState.boughtPowerUp = true;
                PlayerAccount.Instance.playerGameState.buyPowerUp = true;
                PlayerAccount.Instance.Save();
            }
            else if (PlayerAccount.Instance.playerGameState.buyPowerUp && !PlayerAccount.Instance.playerGameState.boughtPowerUp)
            {
                PlayerAccount.Instance.playerGameState.boughtPowerUp = true;
                PlayerAccount.Instance.Save();
                FlowTutorialManager.Instance.SendEvent(FlowScreenEvns.None);
            }
            
            // Level 5 is treated as maxed, so the purchase stops with a popup before any money is
            // checked.
            int powerUpLevel = PlayerAccount.Instance.GetPowerUpLevel(itemdef.id);

            if (powerUpLevel == 5)
            {
                string title = string.Empty;
                string description = string.Empty;

                title = GUI3DLocalization.Instance.GetText("Shop", "PowerUpMaxLvlTitleTxt", "!BAD_TEXT!");
                description = GUI3DLocalization.Instance.GetText("Shop", "PowerUpMaxLvlTxt", "!BAD_TEXT!");

                GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", description, title, null, null);
                return;
            }
        }

        bool hasEnoughCash = false;
        int priceCashToPay = 0;
        PlayerAccount.CashTypes cashToPayType;

        // A nonzero soft price wins, so an item priced in both pays only in soft cash, and an item
        // with both prices zero is checked against a hard price of 0.
        if (itemdef.priceSoftCash != 0)
        {
            priceCashToPay = itemdef.priceSoftCash;

            hasEnoughCash = playerAccount.GetWallet().CanPurchaseSoft(priceCashToPay);
            cashToPayType = PlayerAccount.CashTypes.Soft;
        }
        else
        {
            priceCashToPay = itemdef.priceHardCash;

            hasEnoughCash = playerAccount.GetWallet().CanPurchaseHard(priceCashToPay);
            cashToPayType = PlayerAccount.CashTypes.Hard;
        }   

        if (!hasEnoughCash)
        {
            if (itemdef.priceSoftCash != 0)
            {
                // Soft-cash shortfall; for example, a price of 500 with 120 in the wallet misses
                // 380, and at a rate of 334 that floors to 1 gem.
                float missingSoftAmount = priceCashToPay - playerAccount.GetWallet().SoftCash;

                float exchangeValue = HardToSoftCash;

                int hardtoSoftExchange = Mathf.FloorToInt(missingSoftAmount / exchangeValue) ;

                // A shortfall smaller than one rate's worth floors to 0, so at least 1 gem is
                // always asked.
                if (hardtoSoftExchange == 0)
                {
                    hardtoSoftExchange = 1;
                }

                NotEnoughCoinsPopup.Type type = NotEnoughCoinsPopup.Type.PurchaseItemAfter;
                NotEnoughCoinsPopup.Parameters parameters = new NotEnoughCoinsPopup.Parameters(type, hardtoSoftExchange, (int)missingSoftAmount, itemdef);

                // The OK button shows the gem cost; OnNotEnoughCoinsClose makes the exchange and
                // retries the item.
                GUI3DPopupManager.Instance.ShowPopup("NotEnoughCoins", OnNotEnoughCoinsClose, parameters).SetOkText(hardtoSoftExchange.ToString());
            }
            else
            {
                // Hard-priced items have no exchange offer, so the player is pointed toward buying
                // gems instead.
                GUI3DPopupManager.Instance.ShowPopup("NotEnoughGems", null, null, null, OnNotEnoughGemsClose);
            }

            // Returning here means no money moves, UpdateItems is not called and no analytics are
            // logged.
            return;
        }

        // Both fields are cleared so that screens never see the previous purchase; each case sets
        // the one it fills.
        characterJustPurchased = null;
        itemJustPurchased = null;
        switch (itemdef.itemType)
        {
            case ShopItemType.Bundle:
                {
                    BundleDef bundleDef = (BundleDef)(itemdef);
                    // A null result shows the no-more-cards popup and returns before UpdateItems
                    // and analytics.
                    characterJustPurchased = playerAccount.PurchaseBundle(bundleDef, priceCashToPay, cashToPayType);

                    if (characterJustPurchased == null)
                    {
                        string title = string.Empty;
                        string description = string.Empty;
                        title = GUI3DLocalization.Instance.GetText("Shop", "NoMoreCardsBundleTitle", "!BAD_TEXT");
                        description = GUI3DLocalization.Instance.GetText("Shop", "NoMoreCardsBundleDescr", "!BAD_TEXT");
                        GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", description, title, null, null);
                        return;
                    }

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters["type"] = characterJustPurchased.Id;
                    parameters["count"] = characterJustPurchased.TotalCardsCount;
                    AnalyticsManager.LogEvent("CHARACTERS_COUNT_PER_TYPE", parameters);

                    parameters.Clear();
                    parameters["count"] = playerAccount.GetCharactersCount();
                    AnalyticsManager.LogEvent("UNIQUE_CHARACTERS_COUNT", parameters);

                    // Refreshes card count and rarity progress before CheckAchievementsDone
                    // evaluates them; the bundle-bought check runs only for gem-priced bundles.
                    AchievementsManager.Instance.SetAchievementsCurrentValues(true, AchievementsType.CardsCount,
                                                                              AchievementsType.CardRarity);
                    if (bundleDef.priceHardCash != 0)
                    {
                        AchievementsManager.Instance.CheckBundleBought();
                    }
                    AchievementsManager.Instance.CheckAchievementsDone(AchievementsType.CardsCount,
                                                                       AchievementsType.CardRarity);

                    GUI3DPopupManager.Instance.ShowPopup("PurchasePopup");
                    // Starts true. The first tutorial check that fires clears it, and the checks
                    // after it then return early. As a result, at most one of them fires per
                    // purchase, and the account is saved only when one did.
                    bool dontSave = true;

                    CheckPurchasedFirstBundle(ref dontSave);
                    CheckPurchasedRepeatedCard(ref dontSave);
                    CheckFirstRarityDifferentFromNormal(ref dontSave);
                    CheckRankUpPowerFullAndCapped(ref dontSave);

                    if (!dontSave)
                    {
                        playerAccount.Save();
                    }
                    break;
                }
            case ShopItemType.BoostCoin:
            case ShopItemType.BoostXP:
                {
                    BoostDef bdef = (BoostDef)(itemdef);
                    itemJustPurchased = itemdef;

                    // The first boost bought marks the boost tutorial done and records that the
                    // boost was bought on its own.
                    if (!playerAccount.playerGameState.tutorialBoostDone)
                    {
                        playerAccount.playerGameState.boostPurchasedAlone = true;
                        playerAccount.playerGameState.tutorialBoostDone = true;
                    }
                    // Boosts go through the PurchaseBundle overload keyed by the item type name,
                    // such as "BoostCoin", along with the boost duration.
                    playerAccount.PurchaseBundle(bdef.itemType.ToString(), priceCashToPay, cashToPayType, bdef.duration);
                    GUI3DPopupManager.Instance.ShowPopup("PurchasePopup");
                    FlowTutorialManager.Instance.SendEvent(FlowScreenEvns.BoostScreen);
                    break;
                }
            case ShopItemType.SoftCash:
                {
                    AudioManager.Instance.PlaySound("Purchase", false);
                    // A SoftCashDef has no soft price, so priceCashToPay here is the hard price
                    // chosen above, and it buys amount soft cash.
                    playerAccount.PurchaseSoftCash(priceCashToPay, itemdef.amount);
                    itemJustPurchased = itemdef;
                    GUI3DPopupManager.Instance.ShowPopup("PurchasePopup");
                    break;
                }
            default:
                {
                    AudioManager.Instance.PlaySound("Purchase", false);
                    playerAccount.PurchaseShopItems(itemdef.id, priceCashToPay, cashToPayType, itemdef.amount);
                    itemJustPurchased = itemdef;

                    // Power-ups show no purchase popup; instead they refresh and check the magnet
                    // and shield achievements.
                    if (itemdef.itemType != ShopItemType.PowerUp)
                    {
                        GUI3DPopupManager.Instance.ShowPopup("PurchasePopup");
                    }
                    else
                    {
                        AchievementsManager.Instance.SetAchievementsCurrentValues(true, AchievementsType.PowerUpMagnet,
                                                                                  AchievementsType.PowerUpShield);
                        AchievementsManager.Instance.CheckAchievementsDone(AchievementsType.PowerUpMagnet, AchievementsType.PowerUpShield);
                    }
                    break;
                }
        }

        // Runs for every wallet purchase that reached the switch, except a bundle that returned no
        // card.
        UpdateItems();

        // The price is passed both as an argument and as a string parameter, but TriggerStatsEvent
        // logs only the parameters.
        TriggerStatsEvent(itemdef.itemType.ToString(), priceCashToPay,
                new Dictionary<string, object> { { "Price", priceCashToPay.ToString() }, {"CashType", cashToPayType.ToString()} });
    }

    /// <summary>
    /// Fires on the first bundle ever bought and ignores check, since it runs first in the chain.
    /// </summary>
    private void CheckPurchasedFirstBundle(ref bool check)
    {
        if (!playerAccount.playerGameState.buyfreeCard)
        {
            FlowTutorialManager.Instance.SendEvent(FlowScreenEvns.ShopScreen);
            playerAccount.playerGameState.buyfreeCard = true;
            check = false;
        }
    }

    private void CheckPurchasedRepeatedCard(ref bool check)
    {
        if (!check)
            return;

        // A CardsCount of 2 or more means the card just won was a repeat; the flag makes this
        // tutorial step happen only once.
        if (!playerAccount.playerGameState.jalbetiaCardRepeated && characterJustPurchased.CardsCount >= 2)
        {
            playerAccount.playerGameState.jalbetiaCardRepeated = true;
            FlowTutorialManager.Instance.Check();
            check = false;
        }
    }

    private void CheckFirstRarityDifferentFromNormal(ref bool check)
    {
        if (!check)
            return;

        // Fires once, the first time a bundle yields a card rarer than Normal.
        if (!playerAccount.playerGameState.jalbetiaRarity && characterJustPurchased.jalbetiaDefinition.rarity != RarityTypes.Normal)
        {
            playerAccount.playerGameState.jalbetiaRarity = true;
            FlowTutorialManager.Instance.Check();
            check = false;
        }
    }

    private void CheckRankUpPowerFullAndCapped(ref bool check)
    {
        if (!check)
            return;

        // Needs the card to be capped and to hold at least the card count of entry Rank01; the
        // character is then stored for the rank-up tutorial.
        if (!playerAccount.playerGameState.rankUpPowerFullAndCap && characterJustPurchased.IsCapped
            && characterJustPurchased.CardsCount >= RankUpPowerMasterList.Instance.GetEntryById("Rank01").cards)
        {
            playerAccount.playerGameState.rankUpPowerFullAndCap = true;
            playerAccount.playerGameState.jalbetiaToRankUp = characterJustPurchased.jalbetiaDefinition;
            FlowTutorialManager.Instance.Check();
            check = false;
        }
    }

    /// <summary>
    /// On OK, either opens the gems section of an active shop screen or transitions to the shop in
    /// Cash mode.
    /// </summary>
    private void OnNotEnoughGemsClose(GUI3DPopup popup, PopupResult res)
    {
        if (res == PopupResult.Ok)
        {
            GUI3D shopScreen = GUI3DManager.Instance.GetActiveGUI("Shop");

            if (shopScreen != null)
            {
                ShopScreen shopController = shopScreen.GetComponent<ShopScreen>();
                shopController.UnfoldSection(ShopScreen.GemsSection);
            }
            else
            {
                GUI3DManager.Instance.ExecuteTransition("gotoshop",
                                                        new ScreenParameters(ScreenMode.Cash));
            }
        }
    }

    /// <summary>
    /// On OK, spends the popup's gem cost for its soft amount if the wallet allows it, then retries
    /// the stored item through BuyItem, which checks the wallet again; otherwise it offers gems.
    /// </summary>
    private void OnNotEnoughCoinsClose(GUI3DPopup popup, PopupResult res)
    {
        if (res == PopupResult.Ok)
        {
            NotEnoughCoinsPopup.Parameters parameters = ((NotEnoughCoinsPopup)popup).GetParams();
            if (playerAccount.GetWallet().CanPurchaseHard(parameters.HardCashCost))
            {
                playerAccount.PurchaseSoftCash(parameters.HardCashCost, parameters.SoftCashAmount);

                if (parameters.type == NotEnoughCoinsPopup.Type.PurchaseItemAfter)
                {
                    BuyItem(parameters.ItemToPurchase);
                }
            }
            else
            {
                GUI3DPopupManager.Instance.ShowPopup("NotEnoughGems", null, null, null, OnNotEnoughGemsClose);
            }
        }
    }

    /// <summary>
    /// Every wallet purchase logs PURCHASE_MADE, and players marked as paying also log a second
    /// event with the same parameters.
    /// </summary>
    private void TriggerStatsEvent(string transactionName, int price, Dictionary<string, object> parameters)
    {
        AnalyticsManager.LogEvent("PURCHASE_MADE", parameters);
        if (playerAccount.playerSettings.IsAPayingUser)
        {
            AnalyticsManager.LogEvent("PURCHASE_MADE_BY_PAYING_USER", parameters);
        }
    }

    /// <summary>
    /// Scans all items linearly in dictionary order; itemTypeDict holds the same grouping already
    /// built.
    /// </summary>
    public List<ItemDef> GetSpecificItems(ShopItemType itemType)
    {
        List<ItemDef> _specificItems = new List<ItemDef>();

        foreach (ItemDef _itemDefinition in itemIntIdDict.Values)
        {
            if (_itemDefinition.itemType == itemType)
            {
                _specificItems.Add(_itemDefinition);
            }
        }
        return _specificItems;
    }

    /// <summary>
    /// A missing id gives null and a warning, while an id of another item type throws
    /// InvalidCastException.
    /// </summary>
    public HardCashDef GetVirtualCurrency(string itemId)
    {
        if (itemIntIdDict.ContainsKey(itemId))
        {
            return (HardCashDef)itemIntIdDict[itemId];
        }
        else
        {
            Debug.LogWarning("virtual currency item not found on dictionary");
        }
        return null;
    }

    /// <summary>
    /// Same lookup for power-ups, except that a missing id is logged as an error.
    /// </summary>
    public PowerUpDef GetPowerUp(string itemId)
    {
        if (itemIntIdDict.ContainsKey(itemId))
        {
            return (PowerUpDef)itemIntIdDict[itemId];
        }

        Debug.LogError("power up not found on dictionary");
        return null;
    }

    /// <summary>
    /// Returns 0 for unknown ids and maxed power-ups. For a power-up, the price is the upgrade
    /// array entry at the player's current count; for example, count 2 of maxCount 5 reads
    /// pricesUpgradeHardCash[2].
    /// </summary>
    public int GetPriceHardCash(string id)
    {
        if (!itemIntIdDict.ContainsKey(id))
        {
            Debug.Log("id " + id + " no ingresado");
            return 0;
        }

        int price = itemIntIdDict[id].priceHardCash;
        if (itemIntIdDict[id].itemType == ShopItemType.PowerUp)
        {
            int powerUpLevel = playerAccount.GetShopItemAmount(id);
            PowerUpDef pud = (PowerUpDef)itemIntIdDict[id];
            if (powerUpLevel >= pud.maxCount)
                return 0;
            price = pud.pricesUpgradeHardCash[powerUpLevel];
        }

        return price;
    }

    /// <summary>
    /// Mirrors GetPriceHardCash using the soft-cash array, whose length also sets maxCount.
    /// </summary>
    public int GetPriceSoftCash(string id)
    {
        if (!itemIntIdDict.ContainsKey(id))
        {
            Debug.Log("id " + id + " no ingresado");
            return 0;
        }

        int price = itemIntIdDict[id].priceSoftCash;
        if (itemIntIdDict[id].itemType == ShopItemType.PowerUp)
        {
            int powerUpLevel = playerAccount.GetShopItemAmount(id);
            PowerUpDef pud = (PowerUpDef)itemIntIdDict[id];
            if (powerUpLevel >= pud.maxCount)
                return 0;
            price = pud.pricesUpgradeSoftCash[powerUpLevel];
        }

        return price;
    }

    /// <summary>
    /// Only HardCash items have a store price; other types and unknown ids give an empty string.
    /// </summary>
    public string GetPriceInApp(string id)
    {
        if (!itemIntIdDict.ContainsKey(id))
        {
            Debug.Log("id " + id + " no ingresado");
            return string.Empty;
        }

        switch (itemIntIdDict[id].itemType)
        {
            case ShopItemType.HardCash:
                {
                    return itemIntIdDict[id].priceInApp;
                }
        }

        return string.Empty;
    }

    /// <summary>
    /// Advances blValidateReceipt every frame from this component's Update.
    /// </summary>
    void Update()
    {
        blValidateReceipt.Update();
    }

    //Cierro popup si hay alguno
    private void ClosePopup()
    {
        // Closes with Cancel and drops the reference, so a second call does nothing.
        if (processing != null)
        {
            processing.Close(PopupResult.Cancel, false);
            processing = null;
        }
    }
}

/// <summary>
/// Common data for a shop item; subclasses pass zeros or empty strings for prices that do not apply
/// to them.
/// </summary>
public class ItemDef
{
    public ShopItemType itemType;
    public string id;
    public int priceSoftCash;
    public int priceHardCash;
    public string priceInApp;
    public string priceWithoutCurrency;
    public string idLocalization;
    public int amount;
    /// <summary>
    /// Only PowerUpDef sets this, to its number of upgrade levels; other items keep 0.
    /// </summary>
    public int maxCount;

    public ItemDef(ShopItemType itemType, string id, int amount, int priceSoftCash, int priceHardCash, string priceInApp, string idLocalization)
    {
        this.itemType = itemType;
        this.id = id;
        this.priceSoftCash = priceSoftCash;
        this.priceHardCash = priceHardCash;
        this.priceInApp = priceInApp;
        // Starts equal to the display price; for HardCash items it holds the catalog price until
        // OnProductInfo replaces both strings.
        this.priceWithoutCurrency = priceInApp;
        this.idLocalization = idLocalization;
        this.amount = amount;
    }
}

public class HardCashDef : ItemDef
{
    /// <summary>
    /// Product id known to the in-app store, matched against product info and sent in Buy.
    /// </summary>
    public string storeId;

    public HardCashDef(ShopItemType itemType, string id, int amount, string priceInApp, string storeId, string idLocalization)
        : base(itemType, id, amount, 0, 0, priceInApp, idLocalization)
    {
        this.storeId = storeId;
    }
}

public class SoftCashDef : ItemDef
{
    public SoftCashDef(ShopItemType itemType, string id, int amount, int priceHardCash, string idLocalization)
        : base(itemType, id, amount, 0, priceHardCash, string.Empty, idLocalization)
    {
       
    }
}

public class PowerUpDef : ItemDef
{
    public int[] pricesUpgradeSoftCash;
    public int[] pricesUpgradeHardCash;
    public PowerUpTypes type;

    /// <summary>
    /// priceSoftCash and priceHardCash are per-level arrays here, and the base class gets zero
    /// prices.
    /// </summary>
    public PowerUpDef(ShopItemType itemType, PowerUpTypes type, string id, int amount, string idLocalization, int[] priceSoftCash, int[] priceHardCash)
        : base(itemType, id, amount, 0, 0, string.Empty, idLocalization)
    {
        // The level count is taken from the soft array alone.
        maxCount = priceSoftCash.Length;
        this.type = type;

        pricesUpgradeSoftCash = new int[priceSoftCash.Length];
        pricesUpgradeHardCash = new int[priceHardCash.Length];

        // Copies element by element, so later changes to the master-list arrays do not reach this
        // definition.
        for (int i = 0; i < priceSoftCash.Length; i++)
        {
            pricesUpgradeSoftCash[i] = priceSoftCash[i];
        }

        for (int i = 0; i < priceHardCash.Length; i++)
        {
            pricesUpgradeHardCash[i] = priceHardCash[i];
        }
    }
}

public class BoostDef : ItemDef
{
    public float multiplier;
    /// <summary>
    /// Passed to PurchaseBundle when the boost is bought.
    /// </summary>
    public float duration;

    public BoostDef(ShopItemType itemType, string id, float multiplier, float duration, int amount, int priceSoftCash, int priceHardCash, string idLocalization)
        : base(itemType, id, amount, priceSoftCash, priceHardCash, string.Empty, idLocalization)
    {
        this.multiplier = multiplier;
        this.duration = duration;
    }
}

public class BundleDef : ItemDef
{
    public float[] ProbabilitiesPerRarity;

    public BundleDef(ShopItemType itemType, string id, int amount, int priceSoftCash, int priceHardCash, string idLocalization,
                     float normalProb, float rareProb, float epicProb, float legendaryProb)
        : base(itemType, id, amount, priceSoftCash, priceHardCash, string.Empty, idLocalization)
    {
        // Index 0 is Normal, 1 is Rare, 2 is Epic and 3 is Legendary.
        ProbabilitiesPerRarity = new float[] { normalProb, rareProb, epicProb, legendaryProb };
    }
}
