/*
 * On click, logs the current location and mission ids, then opens the story screen.
 */
using UnityEngine;

public class PlayMissionBtn : ButtonBehavior
{
    protected override void OnClick()
    {
        base.OnClick();

        AnalyticsManager.LogEvent("TO_STORY_SCREEN", new System.Collections.Generic.Dictionary<string, object> { { "Location", PlayerAccount.Instance.playerSettings.ActualLocationID }, { "Mission", PlayerAccount.Instance.playerSettings.ActualMissionID } });
        GUI3DManager.Instance.ExecuteTransition("toStoryScreen");
    }
}
