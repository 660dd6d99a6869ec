/*
 * Passes the first mission's play button, assigned by MissionSelectScreen, to the base ManageBtns
 * in every flow state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectScreenTutorialContext : TutorialContext
{

	[HideInInspector]
	public Button playBtn;

	public override void Start()
	{
		base.Start();
	}

	public override void DeactivateButtons(FlowStates state)
	{
		base.DeactivateButtons(state);

		ManageBtns(playBtn);
	}

}
