/*
 * Drives one shop entry: three buy buttons, price labels, name, description, item image and
 * tutorial highlighting, all taken from the BuyLogic in buyLogic. The owner assigns buyLogic, then
 * calls SetLayout and SetTextsByLogic to fill the entry, SetTutorialState to pass the refresh
 * target and lock or highlight buttons, and UpdateItem when prices change. All three buttons route
 * to Buy, which buys through BuyLogic and then refreshes the stored IBuyBtnRefresh. While the
 * entry is enabled, a language change re-runs RefreshTexts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItemBtn : MonoBehaviour
{
    /// <summary>
    /// Cached in OnEnable and read by both tutorial methods, so the component must be enabled
    /// before they run.
    /// </summary>
    private FlowTutorialManager flowTutorialManager;
    /// <summary>
    /// Assigned only in SetTutorialState, and Buy calls Refresh on it without a check, so
    /// SetTutorialState must run before any button is pressed.
    /// </summary>
    private IBuyBtnRefresh iBuyBtnRefesh;

    public GUI3DLayout buttonsLayout;
    public Button buyButton1;
    public Button buyButton2;
    public Button buyButton3;
    public GUI3DText priceText1;
    public GUI3DText priceText2;
    public GUI3DText priceText3;
    public GUI3DText nameText;
    public GUI3DText descText;
    public RawImage itemImage;
    public PowerUpUI powerUpUI;
    public GUI3DText boostDuration;
    private GUI3DLayout layout;

    [HideInInspector]
    public BuyLogic buyLogic;

    private void OnEnable()
    {
        flowTutorialManager = MonoBehaviorSingleton<FlowTutorialManager>.Instance;

        buyButton1.onClick.AddListener(Buy);
        buyButton2.onClick.AddListener(Buy);
        buyButton3.onClick.AddListener(Buy);

        GUI3DLocalization.Instance.RefreshLanguageEvent += RefreshTexts;

        // Texts are refreshed at once only when the owner assigned buyLogic before enabling. The
        // string argument is ignored by RefreshTexts.
        if (buyLogic != null )
            RefreshTexts(string.Empty);
    }

    void Buy()
    {
        if (buyLogic != null)
        {
            buyLogic.Buy();
            iBuyBtnRefesh.Refresh();
        }
    }

    public void SetLayout(string layoutName)
    {
        layout = gameObject.GetComponent<GUI3DLayout>();
        layout.LoadFromLayout(layoutName);

        // The buttons layout follows the first non-zero price. Hard cash wins over soft cash, and
        // an item with both prices at zero gets the Cash layout.
        if (buyLogic.itemDef.priceHardCash != 0)
            buttonsLayout.LoadFromLayout("HardCash");
        else if (buyLogic.itemDef.priceSoftCash != 0)
            buttonsLayout.LoadFromLayout("SoftCash");
        else
            buttonsLayout.LoadFromLayout("Cash");

        //Image
        if (buyLogic == null)
        {
            return;
        }

        string itemId = string.Empty;

        if (buyLogic.itemDef.itemType == ShopItemType.PowerUp)
        {
            powerUpUI.SetPowerUpData(buyLogic.itemDef);
        }
        else if (buyLogic.itemDef.itemType == ShopItemType.BoostXP)
        {
            BoostDef boostdef = (BoostDef)buyLogic.itemDef;
            // A boost id is cut at its first underscore and given a type suffix, so Boost1_Rank02
            // becomes the texture name Boost1-XP. The coin branch below adds -Coins instead.
            itemId = boostdef.id.Split('_')[0]+ "-XP";
            boostDuration.SetTags(boostdef.duration);
        }
        else if (buyLogic.itemDef.itemType == ShopItemType.BoostCoin)
        {
            BoostDef boostdef = (BoostDef)buyLogic.itemDef;
            itemId = boostdef.id.Split('_')[0]+ "-Coins";
            boostDuration.SetTags(boostdef.duration);
        }
        else
        {
            itemId = buyLogic.itemDef.id;
        }

        itemImage.texture = MonoBehaviorSingleton<TextureManager>.Instance.GetTextureByName(itemId, TextureType.Items);
    }

    /// <summary>
    /// Hard-cash items show their in-app price string instead of textPrice. For any other type,
    /// textPrice is first parsed as an integer, and a power-up at 0 shows MAX. Non-power-up items
    /// keep the text as given.
    /// </summary>
    public void SetTextsByLogic(string textPrice)
    {
        if (buyLogic.itemDef.itemType == ShopItemType.HardCash)
        {
            textPrice = buyLogic.itemDef.priceInApp;
        }
        else if (System.Convert.ToInt32(textPrice) == 0 && buyLogic.itemDef.itemType == ShopItemType.PowerUp)
        {
            textPrice = "MAX";
        }

        priceText1.SetTags(textPrice);
        priceText2.SetTags(textPrice);
        priceText3.SetTags(textPrice);

        string idLoc = MonoBehaviorSingleton<Shop>.Instance.itemIntIdDict[buyLogic.itemDef.id].idLocalization;

        // Cash packs share one template per type, such as SoftCashName, with the pack amount
        // passed to string.Format. Other items use the localization id found in the Shop's item
        // table.
        if (buyLogic.itemDef.itemType == ShopItemType.HardCash || buyLogic.itemDef.itemType == ShopItemType.SoftCash)
        {
            string name = string.Format(GUI3DLocalization.Instance.GetText("ShopItem", buyLogic.itemDef.itemType.ToString() + "Name"), buyLogic.itemDef.amount);
            string desc = string.Format(GUI3DLocalization.Instance.GetText("ShopItem", buyLogic.itemDef.itemType.ToString() + "Desc"), buyLogic.itemDef.amount);

            nameText.SetTags(name);
            descText.SetTags(desc);
        }
        else
        {
            nameText.SetTags(GUI3DLocalization.Instance.GetText("ShopItem", idLoc + "Name"));
            descText.SetTags(GUI3DLocalization.Instance.GetText("ShopItem", idLoc + "Desc"));
        }
    }

    /// <summary>
    /// While a tutorial is active, this passes SetBtnState the bundle id the tutorial expects. The
    /// free card bundle is used on the free-card step or while the free card is not yet bought. On
    /// either boost step it is the coin or XP free boost, chosen by whether boostId contains Coin.
    /// </summary>
    public void SetTutorialState(IBuyBtnRefresh iRefresh, string  boostId = "")
    {
        iBuyBtnRefesh = iRefresh;

        if (MonoBehaviorSingleton<FlowTutorialManager>.IsAvailable() && flowTutorialManager.IsTutorialActive())
        {
            if (flowTutorialManager.actualState == FlowStates.ShopFreeCard || !MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.buyfreeCard)
            {
                    SetBtnState(FlowTutorialManager.freeCardBundleId);
            }
            else if (MonoBehaviorSingleton<FlowTutorialManager>.Instance.actualState == FlowStates.BoostScreenFindAlone || 
                MonoBehaviorSingleton<FlowTutorialManager>.Instance.actualState == FlowStates.FreeBoostScreen)
            {
                string boostItemId;
                if (boostId.Contains("Coin"))
                    boostItemId = FlowTutorialManager.freeBoostBundleIdCoin;
                else
                    boostItemId = FlowTutorialManager.freeBoostBundleIdXP;
                // Free boost ids name Rank01, so rank 3 turns that part into Rank03. Ranks of 1 or
                // less keep the id unchanged.
                int rank = MonoBehaviorSingleton<PlayerAccount>.Instance.GetActualCharacter().Rank;
                if (rank > 1)
                    boostItemId = boostItemId.Replace("Rank01", "Rank0" + rank);
                SetBtnState(boostItemId);
            }
        }
    }

    /// <summary>
    /// The entry matching the tutorial item animates its third button. Every other entry makes
    /// buttons one and three non-interactive and leaves button two alone.
    /// </summary>
    private void SetBtnState(string id)
    {
        if ( buyLogic.itemDef.id == id)
        {
            buyButton3.gameObject.GetComponent<OscillateRotation>().enabled = true;
            buyButton3.gameObject.GetComponent<OscillateScale>().enabled = true;
        }      
        else
        {
            buyButton1.interactable = false;
            buyButton3.interactable = false;
        }    
    }

    /// <summary>
    /// With an active tutorial, ShopBoughtFreeCard locks and stills the free card entry, and
    /// ShopRankUpPower locks buttons one and three on every entry. Other tutorial states change
    /// nothing. With no tutorial, the animation stops and both buttons are re-enabled, undoing
    /// SetBtnState.
    /// </summary>
    public void UpdateTutorialState()
    {
        if (MonoBehaviorSingleton<FlowTutorialManager>.IsAvailable() && flowTutorialManager.IsTutorialActive())
        {
            if (buyLogic.itemDef.id == FlowTutorialManager.freeCardBundleId && flowTutorialManager.actualState == FlowStates.ShopBoughtFreeCard)
            {
                buyButton3.interactable = false;
                buyButton3.gameObject.GetComponent<OscillateRotation>().enabled = false;
                buyButton3.gameObject.GetComponent<OscillateScale>().enabled = false;
            }
            else if(flowTutorialManager.actualState == FlowStates.ShopRankUpPower)
            {
                buyButton1.interactable = false;
                buyButton3.interactable = false;
                buyButton3.gameObject.GetComponent<OscillateRotation>().enabled = false;
                buyButton3.gameObject.GetComponent<OscillateScale>().enabled = false;
            } 
        }
        else
        {
            buyButton3.gameObject.GetComponent<OscillateRotation>().enabled = false;
            buyButton3.gameObject.GetComponent<OscillateScale>().enabled = false;
            buyButton1.interactable = true;
            buyButton3.interactable = true;
        }
    }

    /// <summary>
    /// Unlike SetTextsByLogic, a zero price shows MAX for every non-hard-cash type. The substituted
    /// text, possibly MAX, is what RefreshData receives.
    /// </summary>
    public void UpdateItem(string textPrice, PlayerAccount.CashTypes cashType)
    {
        if (buyLogic.itemDef.itemType == ShopItemType.HardCash)
        {
            textPrice = buyLogic.itemDef.priceInApp;
        }
        else
        {
			int price = System.Convert.ToInt32(textPrice);

			if (price == 0)
				textPrice = "MAX";
        }

        priceText1.SetTags(textPrice);
        priceText2.SetTags(textPrice);
        priceText3.SetTags(textPrice);

        buyLogic.RefreshData(textPrice, cashType);

        if (buyLogic.itemDef.itemType == ShopItemType.PowerUp)
        {
            powerUpUI.RefreshPowerUpData();

            // Below PowerUpUI.MaxLevel, the layout is reset to match cashType. At max level the
            // layout stays as it was.
            if (MonoBehaviorSingleton<PlayerAccount>.Instance.GetPowerUpLevel(buyLogic.itemDef.id) < PowerUpUI.MaxLevel)
            {
                if (cashType == PlayerAccount.CashTypes.Soft)
                    buttonsLayout.LoadFromLayout("SoftCash");
                else
                    buttonsLayout.LoadFromLayout("HardCash");
            }
        }
    }

    /// <summary>
    /// Ignores its language argument and re-reads the texts in whatever language is current. It
    /// repeats the text part of SetTextsByLogic, so the two must change together.
    /// </summary>
    void RefreshTexts(string language)
    {
        string idLoc = MonoBehaviorSingleton<Shop>.Instance.itemIntIdDict[buyLogic.itemDef.id].idLocalization;

        if (buyLogic.itemDef.itemType == ShopItemType.HardCash || buyLogic.itemDef.itemType == ShopItemType.SoftCash)
        {
            string name = string.Format(GUI3DLocalization.Instance.GetText("ShopItem", buyLogic.itemDef.itemType.ToString() + "Name"), buyLogic.itemDef.amount);
            string desc = string.Format(GUI3DLocalization.Instance.GetText("ShopItem", buyLogic.itemDef.itemType.ToString() + "Desc"), buyLogic.itemDef.amount);

            nameText.SetTags(name);
            descText.SetTags(desc);
        }
        else
        {
            nameText.SetTags(GUI3DLocalization.Instance.GetText("ShopItem", idLoc + "Name"));
            descText.SetTags(GUI3DLocalization.Instance.GetText("ShopItem", idLoc + "Desc"));
        }
    }

    private void OnDisable()
    {
        buyButton1.onClick.RemoveListener(Buy);
        buyButton2.onClick.RemoveListener(Buy);
        buyButton3.onClick.RemoveListener(Buy);

        GUI3DLocalization.Instance.RefreshLanguageEvent -= RefreshTexts;
    }
}
