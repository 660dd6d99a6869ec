/*
 * Shows the saved current mission with its objective, reward and a card of the current character,
 * and decides whether Play may start it. Start reads the location and mission ids from player
 * settings and sorts the mission into one of three quest phases. That phase picks which objective
 * and reward are shown, how the card is laid out, and which check OnPlayBtnClick runs before
 * spending a life and going to the story screen. Language changes re-fetch the mission name and
 * the shown objective's description.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionDetailsScreen : MonoBehaviour, IBoostButtons
{

    /// <summary>
    /// The mission's phase: primary objective open, only the side objective open, or both done.
    /// </summary>
    public enum MissionState
    {
        MainQuest,
        SideQuest,
        BothCompleted
    }

    private PlayerAccount playerAccount;
    private Mission actualMission;
    private CharacterProgress actualCharacter;
    private MissionState actualState;

    public Button PlayButton;

    public GUI3DText missionName;
    public GUI3DText missionObjectiveTitle;

    public GUI3DText ObjectiveDescriptionTxt;
    public GameObject ObjectiveDone;
    public RewardsPanel ObjectiveReward;

    public AddBoostBtn[] addBoostBtns;

    public GameObject cardParent;
    public GameObject cardPrefab;

    /// <summary>
    /// Set only by CheckIfCanPlayMission, which Start calls in the MainQuest phase.
    /// CheckIfCanPlayByLvlRank reads it.
    /// </summary>
    private bool canPlayMission;
    private int actualLocationId = -1, actualMissionId = -1;

    private void Start()
    {
        AnalyticsManager.LogScreen("MissionDetails");
        PlayButton.onClick.AddListener(OnPlayBtnClick);

        // Add callback to change language
        GUI3DLocalization.Instance.RefreshLanguageEvent += RefreshTexts;

        playerAccount = PlayerAccount.Instance;
        actualCharacter = PlayerAccount.Instance.GetActualCharacter();

        PlayerAccountSettings settings = playerAccount.playerSettings;
        actualLocationId = settings.ActualLocationID;
        actualMissionId = settings.ActualMissionID;

        // The saved ids index straight into the location and mission lists, so they must be in
        // range.
        actualMission = MissionManager.Instance.Locations[actualLocationId].Missions[actualMissionId];

        missionName.SetTags(actualMission.Name);

        for (int i = 0; i < addBoostBtns.Length; i++)
        {
            // Each boost button gets this screen as its IBoostButtons callback, and gets the
            // character's rank.
            addBoostBtns[i].InitBtn(this, actualCharacter.Rank);
        }

        //Check mission completed objective state
        if (!actualMission.PrimaryObjective.completed || actualMission.isBossMission)
        {
            //primary objective NOT completed
            actualState = MissionState.MainQuest;
        }
        else if (actualMission.PrimaryObjective.completed && !actualMission.SecondaryObjective.completed)
        {
            //Primary completed, Secondary Not
            actualState = MissionState.SideQuest;
        }
        else if (actualMission.PrimaryObjective.completed && actualMission.SecondaryObjective.completed)
        {
            //Both completed
            actualState = MissionState.BothCompleted;
        }

        // By here the phase is MainQuest when the primary objective is open or the mission is a
        // boss mission, SideQuest when only the primary is done, and BothCompleted when both are
        // done.
        Objective objective = null;

        // MainQuest shows the primary objective and its reward. SideQuest and BothCompleted share
        // one branch that shows the secondary objective.
        switch (actualState)
        {
            case MissionState.MainQuest:
                CheckIfCanPlayMission();

                objective = actualMission.PrimaryObjective;

                ObjectiveReward.SetRewards(actualMission.PrimaryObjectiveReward, objective.completed);
                missionObjectiveTitle.SetTags(GUI3DLocalization.Instance.GetText("MissionDetails", "ObjectivesTxt"));
                break;
            case MissionState.SideQuest:
                case MissionState.BothCompleted:
                {
                    objective = actualMission.SecondaryObjective;
                    ObjectiveReward.SetRewards(actualMission.SecondaryObjectiveReward, objective.completed);
                    missionObjectiveTitle.SetTags(GUI3DLocalization.Instance.GetText("MissionDetails", "TitleObjectiveTypeTxt"));

            }
            break;
        }
        //Check jalbetia needed to play side quest
        int jalbetiaType = (int)JalbetiaTypes.None;
        // A side quest can require a particular character. jalbetiaType stays None, and the card
        // shows no requirement, when any character is allowed or the current one already matches.
        if (actualState == MissionState.SideQuest && !actualMission.anyJalbetiaForSideQuest && actualCharacter.Id != (int)actualMission.jalbetiaTypeSideQuest)
        {
            jalbetiaType = (int)actualMission.jalbetiaTypeSideQuest;

            // The first time a side quest needs another character, the game-state flag is set, the
            // tutorial flow is rechecked and the account is saved, so this happens once per
            // account.
            if(!playerAccount.playerGameState.sideQuest)
            {
                playerAccount.playerGameState.sideQuest = true;
                FlowTutorialManager.Instance.Check();
                playerAccount.Save();
            }
        }

        


        // objective is set in every switch branch, so it is never null here.
        ObjectiveDescriptionTxt.SetTags(objective.Description);
        ObjectiveDone.SetActive(objective.completed);

        GameObject auxCard = Instantiate(cardPrefab);
        // SetParent keeps the world transform by default, so local position and scale are reset to
        // sit the card at the parent's origin at unit scale.
        auxCard.transform.SetParent(cardParent.transform);
        auxCard.transform.localPosition = Vector3.zero;
        auxCard.transform.localScale = Vector3.one;

        Card refCard = auxCard.GetComponent<Card>();
        refCard.SetData(actualCharacter, ScreenMode.MissionDetails, false);

        // The card layout follows the same phase. Only MainQuest passes the level and rank gate
        // and its requirements.
        switch (actualState)
        {
            case MissionState.MainQuest:
                refCard.MainQuest(canPlayMission, actualMission.MinLevelReq, actualMission.MinRankReq);
                break;
            case MissionState.SideQuest:
                refCard.SideQuest(jalbetiaType);
                break;
            case MissionState.BothCompleted:
                refCard.NormalLayout();
                break;
        }
    }

    /// <summary>
    /// IBoostButtons callback. It opens the boost purchase screen, passing this screen's mode and
    /// the boost id.
    /// </summary>
    public void OnPurchaseBoost(string id)
    {
        string goToScreen = "purchaseboostfrommission";

        GUI3DManager.Instance.ExecuteTransition(goToScreen, new ScreenParameters(ScreenMode.MissionDetails, id));
    }

    /// <summary>
    /// The phase checks run before the lives check, so no life is spent on a mission that is
    /// refused. Only after both pass is a life consumed and the story screen opened.
    /// </summary>
    private void OnPlayBtnClick()
    {
        switch (actualState)
        {
            case MissionState.MainQuest:
                if (!CheckIfCanPlayByLvlRank())
                    return;
                break;
            case MissionState.SideQuest:
                if (!CheckIfCanPlayByPlayer())
                    return;
                break;
            case MissionState.BothCompleted:
                break;
        }

        if (!LivesManager.Instance.canPlay)
        {
            AnalyticsManager.LogEvent("CANT_PLAY_MISSION_NOT_ENOUGH_LIFES");
            // If the life purchase popup closes with Ok, OnPopUpClose adds a life and reruns this
            // click, which then consumes it.
            GUI3DPopupManager.Instance.ShowPopup("PurchaseLife", OnPopUpClose);
            return;
        }

        LivesManager.Instance.LifeConsumed();

        AudioManager.Instance.StopMusic();
        AudioManager.Instance.PlaySound("Play");

        AnalyticsManager.LogEvent("TO_STORY_SCREEN", new Dictionary<string, object>{ { "Location", actualLocationId }, { "Mission", actualMissionId } });
        GUI3DManager.Instance.ExecuteTransition("toStoryScreen");
    }

    private bool CheckIfCanPlayByPlayer()
    {
        // Same requirement as in Start, and additionally only for non-boss missions with the
        // primary objective done. The popup names the needed character, falling back to the enum
        // name when no localized name exists.
        if (!actualMission.isBossMission && actualMission.PrimaryObjective.completed && !actualMission.anyJalbetiaForSideQuest && actualCharacter.Id != (int)actualMission.jalbetiaTypeSideQuest)
        {
            string jalbetiaName = GUI3DLocalization.Instance.GetText("CharacterNames", actualMission.jalbetiaTypeSideQuest.ToString(), actualMission.jalbetiaTypeSideQuest.ToString());
            string titleText = GUI3DLocalization.Instance.GetText("MissionDetails", "CardNeededToPlayTitleTxt");
            string actualText = GUI3DLocalization.Instance.GetText("MissionDetails", "CardNeededToPlayDescrTxt");
            actualText = string.Format(actualText, jalbetiaName);

            GUI3DPopupManager.Instance.ShowPopup("ErrorPopup", actualText, titleText);
            return false;
        }
        else
        {
            return true;
        }
    }

    void CheckIfCanPlayMission()
    {
        // Rank must be strictly above the minimum, or level at least the minimum; either alone is
        // enough. For example, with MinRankReq 2 and MinLevelReq 10, rank 3 at level 1 passes,
        // rank 2 at level 10 passes, and rank 2 at level 9 fails.
        bool checkRank = actualCharacter.Rank > actualMission.MinRankReq;
        bool checkLvl = actualCharacter.Level >= actualMission.MinLevelReq;

        if (checkRank)
        {
            canPlayMission = true;
        }
        else if (checkLvl)
        {
            canPlayMission = true;
        }
        else
        {
            canPlayMission = false;
        }
    }

    bool CheckIfCanPlayByLvlRank()
    {
        if (!canPlayMission)
        {
            string titleText = GUI3DLocalization.Instance.GetText("MissionDetails", "NotReachedTitleTxt");
            string actualText = GUI3DLocalization.Instance.GetText("MissionDetails", "MinReqNotReachedTxt");
            // The message text takes the minimum rank as {0} and the minimum level as {1}.
            actualText = string.Format(actualText, actualMission.MinRankReq, actualMission.MinLevelReq);
            GUI3DPopupManager.Instance.ShowPopup("TutoraMessageMissionDetails", actualText, titleText);
            return false;
        }
        else
            return true;
    }

    //Refrescar texts quan canvii l'idioma
    void RefreshTexts(string language)
    {
        // The name is written back into the Mission object itself, falling back to "!BAD_TEXT"
        // when the key is missing.
        actualMission.Name = GUI3DLocalization.Instance.GetText(actualMission.XML, actualMission.TextIdName, "!BAD_TEXT");
        missionName.SetTags(actualMission.Name);

        // The objective shown is the one Start chose for the state.
        Objective objective = actualState == MissionState.MainQuest ? actualMission.PrimaryObjective : actualMission.SecondaryObjective;
        objective.LoadDescription();
        ObjectiveDescriptionTxt.SetTags(objective.Description);
    }

    void OnPopUpClose(GUI3DPopup popup, PopupResult result)
    {
        // Any result other than Ok leaves the click abandoned.
        if (result == PopupResult.Ok)
        {
            LivesManager.Instance.AddLife(1);
            OnPlayBtnClick();
        }
    }

    void OnDisable()
    {
        // Removes the listeners that Start added.
        PlayButton.onClick.RemoveListener(OnPlayBtnClick);

        // stop listening to language change
        GUI3DLocalization.Instance.RefreshLanguageEvent -= RefreshTexts;
    }

}
