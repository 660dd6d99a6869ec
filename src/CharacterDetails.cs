/*
 * Shows one character's details and starts rank-ups. CharacterScreenParameters carries the
 * selected character id. Init looks the character up, shows its mesh behind the screen, and fills
 * texts, stars, XP bar, multipliers and rank-up costs from the master lists. The same pass fills a
 * RankUpPopUpParameters that the rank-up button hands to the CharacterDetailPopup, so the popup
 * shows values from the last text refresh. Disabling the screen puts the player's current
 * character back in the background.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterScreenParameters : GUI3DScreenParameters
{
    public int charIdSelected;
}

public class CharacterDetails : GUI3DScreenWithParameters<CharacterScreenParameters>
{
    /// <summary>
    /// Set in OnGui3DInit and read by every later refresh and button handler, so init must run
    /// first.
    /// </summary>
    private CharacterProgress actualChar;

    public SelectPrincipalJalbetia selectJalbetia;

    public Button rankUpBtn;

    public GUI3DText characterCardsAmountTxt;
    public GUI3DText characterNameTxt;
    public GUI3DText characterLevelTxt;
    public GUI3DText characterMultiplierTxt;

    public GUI3DText maxLvlTxt;

    public GUI3DText xpTxt;
    public Image barXp;

    public GameObject[] rangeStars;

    public GUI3DText rankUpPowerTxt;
    public Image barCardsAmount;

    public GUI3DText currentMultiplier;
    public GUI3DText nextMultiplier;

    public Button backBtn;

    public GUI3DLayout layout;

    /// <summary>
    /// Reused across refreshes and passed to the popup as is. Its fields are overwritten only while
    /// the rank is below 4.
    /// </summary>
    private RankUpPopUpParameters rankUpParameters = new RankUpPopUpParameters();
    /// <summary>
    /// Holds the button's normal sprite, captured the first time texts are set so it can be
    /// restored after the disabled sprite was shown.
    /// </summary>
    private Sprite rankUpSprite;

    protected override void OnGui3DInit(CharacterScreenParameters parameters)
    {
        base.OnGui3DInit(parameters);

        actualChar = MonoBehaviorSingleton<PlayerAccount>.Instance.GetCharacterById(parameters.charIdSelected);
        selectJalbetia.SetData(actualChar.Id);
        MonoBehaviorSingleton<Background3DEnabler>.Instance.RefreshMesh(actualChar.jalbetiaDefinition.MeshName);

        // Listeners from an earlier init are removed first, so repeated inits do not stack handlers.
        rankUpBtn.onClick.RemoveListener(OnRankUpBtn);
        backBtn.onClick.RemoveListener(OnBackBtn);
        rankUpBtn.onClick.AddListener(OnRankUpBtn);
        backBtn.onClick.AddListener(OnBackBtn);

        SetTextsData();
    }

    /// <summary>
    /// Leaving the screen calls RefreshMesh without a name, which switches the background back to
    /// the player's current character if the mesh differs.
    /// </summary>
    void OnDisable()
    {
        if (MonoBehaviorSingleton<Background3DEnabler>.IsAvailable())
        {
            MonoBehaviorSingleton<Background3DEnabler>.Instance.RefreshMesh();
        }
    }

    protected override void OnGui3DRefresh()
    {
        base.OnGui3DRefresh();

        // During a tutorial, each refresh reports this screen to the flow manager, re-enables the
        // back button and stops the rank-up button's oscillation.
        if (MonoBehaviorSingleton<FlowTutorialManager>.IsAvailable() && MonoBehaviorSingleton<FlowTutorialManager>.Instance.IsTutorialActive())
        {
            MonoBehaviorSingleton<FlowTutorialManager>.Instance.SendEvent(FlowScreenEvns.CharacterDetails);
            backBtn.interactable = true;
            rankUpBtn.GetComponent<OscillateRotation>().enabled = false;
            rankUpBtn.GetComponent<OscillateScale>().enabled = false;
        }

        SetTextsData();
    }

    private void SetTextsData()
    {
        int rank = actualChar.Rank;
        int level = actualChar.Level;
        string charNameId = actualChar.jalbetiaDefinition.jalbetiaType.ToString();

        characterNameTxt.SetTags(GUI3DLocalization.Instance.GetText("CharacterNames", charNameId, "Jalbetia"));
        characterLevelTxt.SetTags(level);

        // Rank 1 shows no stars; rank r lights stars 0 to r-2, for example rank 3 lights two, and
        // the others are off.
        for (int i = 1; i <= rangeStars.Length; ++i)
        {
            rangeStars[i-1].SetActive(i < rank);
        }

        // The button shows its disabled sprite when the character is not capped or is already at
        // rank 4, but it stays clickable; otherwise it shows its normal sprite.
        if (rankUpSprite == null)
            rankUpSprite = rankUpBtn.image.sprite;
        if (!actualChar.IsCapped || actualChar.Rank == 4)
        {
            rankUpBtn.image.sprite = rankUpBtn.spriteState.disabledSprite;
        }
        else
        {
            rankUpBtn.image.sprite = rankUpSprite;
        }

        // XP needed for the current rank comes from the level's entry, indexed by rank minus one.
        // For example, XP 50 with 200 needed fills the bar to 0.25.
        LevelExperienceEntry levelEntry = MasterList<LevelExperienceMasterList, LevelExperienceEntry>.Instance.GetEntryById(level.ToString());
        barXp.fillAmount = actualChar.XP / (float)levelEntry.experiencePerRange[rank - 1];

        int xpForRank = levelEntry.experiencePerRange[rank - 1];
        // A negative threshold is shown as 0 in the text.
        if (xpForRank < 0)
            xpForRank = 0;
        xpTxt.SetTags(actualChar.XP, xpForRank);

        maxLvlTxt.SetTags(actualChar.LevelCap);

        MultipliersPerRankMasterList multipliersMasterList = MasterList<MultipliersPerRankMasterList, MultipliersEntry>.Instance;
        // Keys are "Rank0" plus the rank, so rank 2 reads "Rank02" for both the multiplier and the
        // rank-up cost.
        string multiplierKey = "Rank0" + rank;
        float multiplier = multipliersMasterList.GetEntryById(multiplierKey).multiplier;

        characterMultiplierTxt.SetTags(multiplier);

        currentMultiplier.SetTags(multiplier);

        rankUpParameters.currentMultiplier = multiplier;

        // Below rank 4, the RankUp layout shows card progress and the next rank's multiplier. Rank
        // 4 loads MaxRank and leaves rankUpParameters as they were.
        if (rank < 4)
        {
            layout.LoadFromLayout("RankUp");
            RankUpPowerEntry rankUpEntry = MasterList<RankUpPowerMasterList, RankUpPowerEntry>.Instance.GetEntryById(multiplierKey);

            rankUpPowerTxt.SetTags(actualChar.CardsCount, rankUpEntry.cards);

            // For rank 2, the next multiplier comes from "Rank03".
            multiplierKey = actualChar.Rank >= 4 ? "Rank04" : "Rank0" + (rank + 1);
            multiplier = multipliersMasterList.GetEntryById(multiplierKey).multiplier;

            nextMultiplier.SetTags(multiplier);

            // Fill is owned cards over needed cards, so 6 of 10 gives 0.6.
            barCardsAmount.fillAmount = actualChar.CardsCount / (float) rankUpEntry.cards;

            rankUpParameters.idChar = actualChar.Id;
            rankUpParameters.nextMultiplier = multiplier;
            rankUpParameters.cardsAmount = actualChar.CardsCount;
            rankUpParameters.cardsMax = rankUpEntry.cards;
            rankUpParameters.softCash = rankUpEntry.softCash;
        }
        else
        {
            layout.LoadFromLayout("MaxRank");
        }
    }

    private void OnRankUpBtn()
    {
        // Only capped characters open the rank-up popup; others get an error popup with the level
        // cap filled into the localized text.
        if (actualChar.IsCapped)
        {
            GUI3DPopupManager.Instance.ShowPopup("CharacterDetailPopup", OnPopUpClose, rankUpParameters);
            // While rankUpPowerDone is false and the character holds at least Rank01's card count,
            // the tutorial is notified and the wallet is credited with Rank01's soft cash. At rank
            // 1, that is the amount the coin rank-up charges.
            RankUpPowerEntry rankUpEntry = MasterList<RankUpPowerMasterList, RankUpPowerEntry>.Instance.GetEntryById("Rank01");
            if (!MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.rankUpPowerDone && actualChar.CardsCount >= rankUpEntry.cards)
            {
                MonoBehaviorSingleton<FlowTutorialManager>.Instance.SendEvent(FlowScreenEvns.CharacterDetails);
                MonoBehaviorSingleton<PlayerAccount>.Instance.GetWallet().SoftCash += rankUpEntry.softCash;
            }
        }
        else
        {
            string text = string.Format(GUI3DLocalization.Instance.GetText("CharacterDetails", "CharacterNotCapped", "!BAD_TEXT"), actualChar.LevelCap);
            string title = GUI3DLocalization.Instance.GetText("CharacterDetails", "NotCappedWarningTitle", "!BAD_TEXT");
            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", text, title, null, null, null);
        }
    }

    private void OnBackBtn()
    {
        // Nothing happens while the back button is not interactable.
        if (backBtn.interactable)
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("back");
        }
    }

    private void OnPopUpClose(GUI3DPopup popUp, PopupResult result)
    {
        if (result == PopupResult.Yes)
        {
        }
    }
}
