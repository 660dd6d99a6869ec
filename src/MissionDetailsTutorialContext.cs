/*
 * Sets up the mission details tutorial according to saved tutorial progress. It hands buttons to
 * the base TutorialContext's ManageBtns and moves the flow tutorial into the boost tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDetailsTutorialContext : TutorialContext
{

    public Button playBtn;
    public Button boostXp;
    public Button boostCoin;
    public Button changeCharacter;

    public override void Start()
    {
        base.Start();

        PlayerAccount playerAccount = PlayerAccount.Instance;
        PlayerGameState state = PlayerAccount.Instance.playerGameState;

        // First mission not won yet
        if (!state.firstMissionWon)
        {
            // Before the first win, the boost and change-character buttons are passed with no
            // primary button.
            ManageBtns(null, boostXp, boostCoin, changeCharacter);
        }
        // Boost tutorial
        else if (!state.tutorialBoostDone)
        {
            // If is the next mission (the second one): show boost tutorial
            if (playerAccount.playerSettings.ActualMissionID == 1)
            {
                // Persisting showBoostTutorial lets later visits, when the mission id is no longer
                // 1, take the next branch and resume the boost tutorial.
                state.showBoostTutorial = true;
                playerAccount.Save();

                state.tutorialBoostStarted = true;
                FlowTutorialManager.Instance.Check();
            }
            // We are in the boost tutorial
            else if (state.showBoostTutorial)
            {
                state.tutorialBoostStarted = true;

                FlowTutorialManager.Instance.Check();
            }
        }
    }

    public override void DeactivateButtons(FlowStates state)
    {
        base.DeactivateButtons(state);

        // Each flow state passes its own button set. The boost tutorial handles the coin boost
        // button in a separate call.
        if (state == FlowStates.PlayFirstMission)
        {
            ManageBtns(playBtn, boostXp, boostCoin, changeCharacter);
        }
        else if (state == FlowStates.BoostTutorialStart)
        {
            ManageBtns(boostXp, playBtn, changeCharacter);
            ManageBtns(boostCoin);
        }
    }

}
