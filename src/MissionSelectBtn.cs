/*
 * Drives one entry in the mission list. SetData loads the mission's saved objective states into
 * the Mission, localizes its texts, picks its icon, and decides whether it is locked and which
 * layout it shows. A newly unlocked entry stays visually locked until UnlockMission plays the lock
 * animation. After that, its intro transition replays on a repeating timer. Clicks on either
 * button are ignored while locked; otherwise they record the mission as current and move to
 * mission details.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MissionSelectBtn : MonoBehaviour
{
    /// <summary>
    /// Seconds between replays of the button's intro pop after an unlock.
    /// </summary>
    private const float TIMER_TO_POP_LENGTH = 2.5f;

    Mission mission;
    PlayerAccount playerAccount;

    public GUI3DGenericTransition btnTransition;
    public GUI3DLayout layout;
    public SideQuestIcon sideQuestIcon;

    public GUI3DText Name;

    public GUI3DText TPrimaryObjective;
    public Image ImPrimaryObjective;
    public GUI3DText TSecondaryObjective;
    public Image ImSecondaryObjective;

    public RawImage Photo;

    public GameObject Locked;
    public GameObject Active;
    public GameObject BackgroundGrayLocked;
    public Button button1, button2;

    /// <summary>
    /// Null until the unlock animation ends, so Update does nothing before then.
    /// </summary>
    CounterTimer timer;
    /// <summary>
    /// Starts locked, so clicks before SetData are ignored.
    /// </summary>
    bool locked = true;

    /// <summary>
    /// Listeners are added on enable and removed in OnDisable, so each enable adds exactly one of
    /// each.
    /// </summary>
    void OnEnable()
    {
        button1.onClick.AddListener(OnPlayBtn);
        button2.onClick.AddListener(OnPlayBtn);

        // Delegate to update language
        GUI3DLocalization.Instance.RefreshLanguageEvent += RefreshTexts;
    }

    public void SetData(Mission m, int Id, bool newMissionUnlocked)
    {
        mission = m;
        // SetData writes the id, the completion flags and the localized name into the passed
        // Mission object.
        mission.Id = Id;

        CheckPhotoIcon();

        playerAccount = PlayerAccount.Instance;

        mission.Name = GUI3DLocalization.Instance.GetText(mission.XML, mission.TextIdName, "!BAD_TEXT");

        Name.SetTags(mission.Name);

        // Check progress
        bool primaryObjState = playerAccount.GetMissionPrimaryObjectiveState(playerAccount.playerSettings.ActualLocationID, m.Id);
        bool secondaryObjState = playerAccount.GetMissionSecondaryObjectiveState(playerAccount.playerSettings.ActualLocationID, m.Id);

        mission.PrimaryObjective.completed = primaryObjState;
        mission.SecondaryObjective.completed = secondaryObjState;

        ImPrimaryObjective.enabled = primaryObjState;
        ImSecondaryObjective.enabled = secondaryObjState;

        LoadObjectivesDescription();

        //Unlocked Mission
        if (mission.Id == 0)
        {
            LockBtn(false);
        }
        //Check if the previous mission is completed
        else if (playerAccount.GetMissionPrimaryObjectiveState(playerAccount.playerSettings.ActualLocationID, mission.Id - 1) == true && newMissionUnlocked != true)
        {
            LockBtn(false);
        }
        //Don't Unlock
        else
        {
            LockBtn(true);
        }

        // Newly unlocked mission: main quest layout
        if (newMissionUnlocked)
        {
            // Clicks work at once, although the lock visuals stay until UnlockMission runs.
            locked = false;
            MainQuestLayout();
        }
        // Primary objective not completed
        else if (primaryObjState == false && secondaryObjState == false)
        {
            MainQuestLayout();
        }
        // Primary objective completed: Secondary quest
        else if (primaryObjState == true && secondaryObjState == false)
        {
            if (mission.isBossMission)
            {
                layout.LoadFromLayout("BossMissionDone");
            }
            else
            {
                layout.LoadFromLayout("SideQuest");
            }
        }
        // Both completed
        else if (primaryObjState == true && secondaryObjState == true)
        {
            layout.LoadFromLayout("AllQuestsCompleted");
        }
    }

    void MainQuestLayout()
    {
        if (mission.isBossMission)
        {
            layout.LoadFromLayout("BossMission");
        }
        else
        {
            layout.LoadFromLayout("MainQuest");
        }
    }

    public void EnableSideQuest()
    {
        sideQuestIcon.StartAnim();
    }

    void Update()
    {
        if (timer != null)
        {
            timer.Update(Time.unscaledDeltaTime);
            if (timer.Finished)
            {
                // Reset before restarting lets the intro transition play again from its start
                // every 2.5 s.
                btnTransition.Reset();
                btnTransition.StartIntroTransition();
                timer.ResetToLength(TIMER_TO_POP_LENGTH);
            }
        }
    }

    void OnPlayBtn()
    {
        if (locked)
            return;

        AnalyticsManager.LogEvent("MISSION_SELECTED", new System.Collections.Generic.Dictionary<string, object> { { "Mission", mission.Id } });
        // The mission is saved as last played, which the list uses to scroll to it, and as the
        // current mission, which the details screen reads.
        playerAccount.GetLocationProgress(playerAccount.playerSettings.ActualLocationID).lastMissionIdPlayed = mission.Id;
        playerAccount.SetActualMissionId(mission.Id);
        GUI3DManager.Instance.ExecuteTransition("MissionSelected");
    }

    void LoadObjectivesDescription()
    {
        mission.PrimaryObjective.LoadDescription();
        TPrimaryObjective.SetTags(mission.PrimaryObjective.Description);

        // Check if boss mission
        if (!mission.isBossMission)
        {
            mission.SecondaryObjective.LoadDescription();
            TSecondaryObjective.SetTags(mission.SecondaryObjective.Description);
        }
        else
        {
            // Boss missions have no secondary objective, so a blank space is shown.
            TSecondaryObjective.SetTags(" ");
        }
    }

    public void UnlockMission()
    {
        BackgroundGrayLocked.SetActive(false);
        // The handler unsubscribes itself in OnTransitionEnd, so the unlock finishing runs once
        // per UnlockMission call.
        Locked.GetComponent<GUI3DGenericTransition>().TransitionEndEvent += OnTransitionEnd;
        Locked.GetComponent<GUI3DGenericTransition>().StartIntroTransition();
    }

    void OnTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        button2.image.enabled = true;
        Active.SetActive(true);
        timer = new CounterTimer(TIMER_TO_POP_LENGTH);
        btnTransition.StartIntroTransition();
        Locked.GetComponent<GUI3DGenericTransition>().TransitionEndEvent -= OnTransitionEnd;
    }

    /// <summary>
    /// Sets the click flag and all lock visuals together.
    /// </summary>
    void LockBtn(bool b)
    {
        locked = b;
        button2.image.enabled = !locked;
        Locked.SetActive(locked);
        Active.SetActive(!locked);
        BackgroundGrayLocked.SetActive(locked);
    }

    void CheckPhotoIcon()
    {
        // Collect-item missions use the pickup type's texture. Time, distance and boss missions
        // use the objective type's texture. Any other type keeps the current texture.
        switch (mission.PrimaryObjective.Type)
        {
            case ObjectiveType.CollectItem:
                Photo.texture = TextureManager.Instance.GetTextureByName(mission.PrimaryObjective.PickupType.ToString(), TextureType.MissionList);
                break;
            case ObjectiveType.Time:
            case ObjectiveType.Distance:
            case ObjectiveType.DefeatBoss:
                Photo.texture = TextureManager.Instance.GetTextureByName(mission.PrimaryObjective.Type.ToString(), TextureType.MissionList);
                break;
        }
    }


    // Refresh language
    void RefreshTexts(string language)
    {
        // Re-localizes the name and both objective texts, the same way SetData does.
        mission.Name = GUI3DLocalization.Instance.GetText(mission.XML, mission.TextIdName, "!BAD_TEXT");

        Name.SetTags(mission.Name);

        LoadObjectivesDescription();
    }

    void OnDisable()
    {
        button1.onClick.RemoveListener(OnPlayBtn);
        button2.onClick.RemoveListener(OnPlayBtn);

        // stop listening to language change
        GUI3DLocalization.Instance.RefreshLanguageEvent -= RefreshTexts;
    }

}
