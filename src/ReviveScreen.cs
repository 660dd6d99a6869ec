/*
 * Runs the revive prompt: a ten-second countdown that goes to the results screen unless the player
 * opens the purchase popup. OnEnable resets the timer and fills the objective and progress texts
 * according to mission or game mode. The onPopUpRevive flag pauses the countdown while the
 * PurchaseRevive popup is open. Yes from that popup revives the character, and any other result
 * resumes the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveScreen : MonoBehaviour
{
    private const float START_TIMER = 10f;

    public Button noBtn;
    public Button reviveBtn;

    public GUI3DText countDown;
    public GUI3DText objectiveTxt;
    public GUI3DText objectiveProgressTxt;

    private bool onPopUpRevive;

    private float timer;
    public GUI3DLayout layout;

    void Start()
    {
        AnalyticsManager.LogScreen("Revive");
    }

    void OnEnable()
    {
        onPopUpRevive = false;
        timer = START_TIMER;

        // The "#" format prints 10 here but an empty string for 0, which is why Update writes "0"
        // explicitly when time runs out.
        countDown.SetTags(timer.ToString("#"));

        noBtn.onClick.AddListener(ShowResultsScreen);
        reviveBtn.onClick.AddListener(OnRevive);

        string objectiveText = string.Empty;
        string progressText = string.Empty;

        // Boss missions, and runs where both objectives are done, use the Boss layout and return
        // early. The objective and progress labels are then left untouched.
        if ((MonoBehaviorSingleton<MissionManager>.IsAvailable() && MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission != null && MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission.isBossMission) || MonoBehaviorSingleton<MissionManager>.Instance.bothObjectivesDone)
        {
            layout.LoadFromLayout("Boss");
            return;
        }
        else
        {
            layout.LoadFromLayout("Normal");
            if (MonoBehaviorSingleton<GameLogic>.IsAvailable())
            {
                if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Survival || MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.SurvivalFromTutorial)
                {
                    objectiveText = GUI3DLocalization.Instance.GetText("RevivePopup", "ProgressSurvivalTxt", "!BAD_TEXT");
                    string numSecs = MonoBehaviorSingleton<ScoreManager>.Instance.GetTime().ToString("#");
                    string unitWord = GUI3DLocalization.Instance.GetText("ObjectiveUnit", "Seconds", "!BAD_TEXT");
                    progressText = numSecs + " " + unitWord;
                }
                else if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission)
                {
                    Mission currentMission = MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission;
                    // The secondary objective is shown once the primary is completed. Progress is
                    // cast to int, so 12.7 shows as 12.
                    Objective currentObjective = currentMission.PrimaryObjective.completed ? currentMission.SecondaryObjective : currentMission.PrimaryObjective;
                    objectiveText = currentObjective.Description;
                    string numUnit = ((int)currentObjective.currentProgress).ToString();
                    string unitWord = currentObjective.Unit;
                    progressText = numUnit + " " + unitWord;
                }
            }
        }

        objectiveTxt.SetTags(objectiveText);
        objectiveProgressTxt.SetTags(progressText);
    }

    void Update()
    {
        if (timer > 0 && !onPopUpRevive)
        {
            // Unscaled time keeps the countdown moving even when the game's time scale is zero or
            // slowed.
            timer -= Time.unscaledDeltaTime;
            countDown.SetTags(Mathf.Round(timer));

            if (timer <= 0)
            {
                timer = 0;
                countDown.SetTags("0");
                ShowResultsScreen();
            }
        }
    }

    private void OnRevive()
    {
        onPopUpRevive = true;

        GUI3DPopupManager.Instance.ShowPopup("PurchaseRevive", OnPopUpClose);
    }

    private void ShowResultsScreen()
    {
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("resultsscreen", null, false, null);
        MonoBehaviorSingleton<GameLogic>.Instance.ShowResultsScreen();
    }

    /// <summary>
    /// Yes keeps the countdown paused and revives. Any other result clears the flag, so Update
    /// resumes the countdown from where it stopped.
    /// </summary>
    private void OnPopUpClose(GUI3DPopup popup, PopupResult result)
    {
        if (result == PopupResult.Yes)
        {
            onPopUpRevive = true;

            MonoBehaviorSingleton<GameLogic>.Instance.ReviveCharacter();
        }
        else
        {
            onPopUpRevive = false;
        }
    }

    void OnDisable()
    {
        reviveBtn.onClick.RemoveListener(OnRevive);
        noBtn.onClick.RemoveListener(ShowResultsScreen);
    }
}
