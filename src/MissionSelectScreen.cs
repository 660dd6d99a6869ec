/*
 * Builds the mission list for the current location. An UnlockNewItem parameter carries the id of
 * the mission just won. The screen creates one MissionSelectBtn per mission and marks the next
 * mission as newly unlocked and the won mission for a side-quest icon. It scrolls to the new
 * mission and, once the scroll finishes, plays the side-quest and unlock animations. Without an
 * unlock it scrolls to the last mission played.
 */
using UnityEngine;

public class UnlockNewItem : GUI3DScreenParameters
{
    /// <summary>
    /// With the default -2 no index matches id or id + 1, so no mission is flagged. With id 4,
    /// mission 5 is newly unlocked and mission 4 gets the side-quest icon.
    /// </summary>
    public int id = -2;

    public UnlockNewItem() { }
    public UnlockNewItem(int id) { this.id = id; }

}

public class MissionSelectScreen : GUI3DScreenWithParameters<UnlockNewItem>
{
    public UIScrollToSelection uiScrollToSelection;
    public GameObject missionButton;
    public Transform items;

    private MissionSelectBtn missionUnlocked;

    [HideInInspector]
    public bool newMissionUnlocked;

    private bool missionWasUnlocked;

    private MissionSelectBtn missionSideQuestUnlocked;

    void Start()
    {
        AnalyticsManager.LogScreen("Missions");
    }

    protected override void OnGui3DInit(UnlockNewItem parameters = null)
    {
        missionWasUnlocked = false;
        int locationId = PlayerAccount.Instance.playerSettings.ActualLocationID;
        Location currentLocation = MissionManager.Instance.Locations[locationId];

        GameObject lastMissionPlayed = null;

        LocationProgress locProg = PlayerAccount.Instance.GetLocationProgress(locationId);

        // Each location must have exactly one mission that unlocks the next location. Any other
        // count is logged as an error, but the list is still built.
        int totalUnlockLocation = 0;
        for (int i = 0; i < currentLocation.Missions.Count; i++)
        {
            if (currentLocation.Missions[i].unlockNextLocation)
            {
                totalUnlockLocation++;
            }

            //Nova missio desbloquejada
            bool newlyUnlocked = (parameters.id + 1 == i);
            bool sideQuestOfThisMission = (parameters.id == i);
            GameObject btn = Instantiate(missionButton);
            btn.GetComponent<MissionSelectBtn>().SetData(currentLocation.Missions[i], i, newlyUnlocked);

            if (sideQuestOfThisMission)
                missionSideQuestUnlocked = btn.GetComponent<MissionSelectBtn>();

            btn.transform.SetParent(items, false);

            if (newlyUnlocked)
            {
                // The new mission becomes the last played and is saved before the scroll starts
                // toward it.
                locProg.lastMissionIdPlayed = i;
                PlayerAccount.Instance.Save();
                missionUnlocked = btn.GetComponent<MissionSelectBtn>();
                uiScrollToSelection.SelectGameObject(missionUnlocked.gameObject, 100, 2);
                uiScrollToSelection.Finished += OnMissionScrollSelected;
                missionWasUnlocked = true;
            }

            if (!PlayerAccount.Instance.playerGameState.firstMissionWon && i == 0)
            {
                // Before the first win, the tutorial context gets the first mission's button to
                // manage.
                GetComponent<MissionSelectScreenTutorialContext>().playBtn = btn.GetComponent<MissionSelectBtn>().button2;
            }

            if (locProg.lastMissionIdPlayed == i)
            {
                lastMissionPlayed = btn;
            }

        }

        // Without a new unlock, the list scrolls to the last mission played.
        if (!missionWasUnlocked)
            uiScrollToSelection.SelectGameObject(lastMissionPlayed, 100, 50);

        if (totalUnlockLocation != 1)
            Debug.LogError("In this location there are " + totalUnlockLocation + " missions that unlocks next location. Check mission manager because all locations have to have 1 and only one.");
    }

    void OnMissionScrollSelected()
    {
        if (missionSideQuestUnlocked != null)
        {
            missionSideQuestUnlocked.EnableSideQuest();
        }
        // Clearing the reference and unsubscribing makes the unlock play once per screen build.
        missionUnlocked.UnlockMission();
        missionUnlocked = null;
        uiScrollToSelection.Finished -= OnMissionScrollSelected;
    }
}
