/*
 * Tutorial context for the results screen: besides the base handling, it passes the menu button to
 * ManageBtns in three flow states and requests the Up layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsScreenTutorialContext : TutorialContext 
{
	public Button menuBtn;

	public override void Start()
	{
		base.Start();
	}

	public override void DeactivateButtons(FlowStates state)
	{
		base.DeactivateButtons(state);
		switch(state) 
		{
		case FlowStates.FirstDeathOnSurvival:
		case FlowStates.FirstMissionWon:
		case FlowStates.RankUpPowerFullAndCap:
			ManageBtns (menuBtn);
			break;
		}
	}
	
	public override string SpecificLayout()
	{
		return "Up";
	}
}
