/*
 * Popup that ranks up a character for soft or hard currency, using the card counts, multipliers,
 * soft cash cost and character id that CharacterDetails puts in RankUpPopUpParameters. When cards
 * are missing, the gem layout prices each missing card by a setting. When there are enough cards,
 * the coin layout charges the soft cash cost. Buying goes through PlayerAccount, sets the
 * first-rank-up tutorial flags and plays the power-up in the background. Too little money opens a
 * popup whose Yes leads to the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUpPopUpParameters : GUI3DPopupParameters
{
    public int cardsAmount;
    public int cardsMax;
    public float currentMultiplier;
    public float nextMultiplier;
    public int softCash;
    public int idChar;
}

public class RankUpPopUp : GUI3DPopup
{
    private PlayerAccount playerAccount;
    private Wallet wallet;
    private RankUpPopUpParameters parameters;

    public GUI3DLayout layout;
    public GUI3DText cardsAmountTxt;
    public GUI3DText cardsNeededTxt;
    public Image barCardsAmount;
    public GUI3DText currentMultiplierTxt;
    public GUI3DText nextMultiplierTxt;
    public GUI3DText disabledSoftCashTxt;
    public GUI3DText softCashTxt;
    public GUI3DText hardCashTxt;
    public Button hardCashBtn;
    public Button softCashBtn;

    private int hardCashToPay;

    public Transform rankUpParticle1;
    public Transform rankUpParticle2;

    protected override void OnPopupInit(GUI3DPopupParameters popUpParams)
    {
        // During a tutorial, the popup cannot be closed with its close button.
        if (MonoBehaviorSingleton<FlowTutorialManager>.IsAvailable() && MonoBehaviorSingleton<FlowTutorialManager>.Instance.IsTutorialActive())
        {
            CloseButton.interactable = false;
        }

        playerAccount = MonoBehaviorSingleton<PlayerAccount>.Instance;
        wallet = playerAccount.GetWallet();

        base.OnPopupInit(popUpParams);

        // The cast requires the caller to pass RankUpPopUpParameters, as CharacterDetails does.
        parameters = (RankUpPopUpParameters) popUpParams;

        cardsAmountTxt.SetTags(parameters.cardsAmount, parameters.cardsMax);
        currentMultiplierTxt.SetTags(parameters.currentMultiplier);
        nextMultiplierTxt.SetTags(parameters.nextMultiplier);

        barCardsAmount.fillAmount = parameters.cardsAmount/(float) parameters.cardsMax;

        // A positive value means cards are still missing, so 4 of 10 gives 6. Zero or less means
        // there are enough cards.
        int cardsToGetToRankUp = parameters.cardsMax - parameters.cardsAmount;

        if (cardsToGetToRankUp > 0)
        {
            layout.LoadFromLayout("RankUpGems");

            cardsNeededTxt.SetTags(cardsToGetToRankUp);
            disabledSoftCashTxt.SetTags("0");

            SettingEntry setting = MasterList<SettingsMasterList, SettingEntry>.Instance.GetEntryById("RankUpGemsPerCardNeeded");

            // Each missing card costs the RankUpGemsPerCardNeeded setting in gems, so 6 missing at
            // 5 gems per card costs 30.
            hardCashToPay = cardsToGetToRankUp * setting.IntValue;

            hardCashTxt.SetTags(hardCashToPay);

            // Listeners added here are removed in OnDisable, so each showing has one handler per
            // button.
            hardCashBtn.onClick.AddListener(OnRankUpHardCash);
        }
        else
        {
            layout.LoadFromLayout("RankUpCoins");

            softCashTxt.SetTags(parameters.softCash);

            softCashBtn.onClick.AddListener(OnRankUpSoftCash);
        }
    }

    private void OnRankUpHardCash()
    {
        // With enough gems the rank-up happens at once. Otherwise the NotEnoughGems popup opens,
        // and its Yes leads to the shop.
        if (hardCashToPay <= wallet.HardCash)
        {
            RankUpCharacter(PlayerAccount.CashTypes.Hard, hardCashToPay);
        }
        else
        {
            GUI3DPopupManager.Instance.ShowPopup("NotEnoughGems", null, null, null, OnNotEnoughGemsClose, null);
        }
    }

    private void OnRankUpSoftCash()
    {
        if (parameters.softCash <= wallet.SoftCash)
        {
            RankUpCharacter(PlayerAccount.CashTypes.Soft, parameters.softCash);
        }
        else
        {
            // The NotEnoughCoins popup shares the gems close handler, so its Yes also opens the
            // shop in Cash mode.
            string okButtonText = GUI3DLocalization.Instance.GetText("NotEnoughGems", "OkBtn", "!BAD_TEXT");
            NotEnoughCoinsPopup.Parameters notEnoughCoinParams = new NotEnoughCoinsPopup.Parameters();
            GUI3DPopupManager.Instance.ShowPopup("NotEnoughCoins", OnNotEnoughGemsClose, notEnoughCoinParams).SetOkText(okButtonText);
        }
    }

    private void OnNotEnoughGemsClose(GUI3DPopup popup, PopupResult res)
    {
        if (res == PopupResult.Yes)
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("gotoshop", new ScreenParameters(ScreenMode.Cash));
        }
    }

    void RankUpCharacter(PlayerAccount.CashTypes cashType, int amount)
    {
        PlayerGameState playerGameState = playerAccount.playerGameState;
        // The first rank-up sets these flags once. With rankUpPowerDone true, AlbumScreen stops
        // highlighting the rank-up card.
        if (!playerGameState.rankUpPowerDone)
        {
            playerGameState.rankUpPowerDone = true;
            playerGameState.rankUpPowerFullAndCap = true;
            playerGameState.playerCapped = true;
        }
        // The power-up animation starts before the account is updated, and only when the
        // background singleton exists.
        if (MonoBehaviorSingleton<Background3DEnabler>.IsAvailable())
        {
            MonoBehaviorSingleton<Background3DEnabler>.Instance.JalbetiaPowerUp();
        }
        playerAccount.CharacterRankUp(cashType, amount, parameters.idChar);

        MonoBehaviorSingleton<AchievementsManager>.Instance.CheckAchievementsDone(AchievementsType.JalbetiaRange);

        // Closing with Yes reports the purchase to the callback of whoever opened the popup.
        Close(PopupResult.Yes, false);
    }

    private void OnDisable()
    {
        hardCashBtn.onClick.RemoveAllListeners();
        softCashBtn.onClick.RemoveAllListeners();
    }
}
