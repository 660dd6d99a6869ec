/*
 * Tutorial context for the character details screen. In the CharacterDetailsRankUp flow state, it
 * passes the rank-up and back buttons to ManageBtns after the base deactivation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailsTutorialContext : TutorialContext
{
    public Button rankUpBtn;
    public Button backBtn;  

    public override void Start()
    {
        base.Start();
    }
    
    public override void DeactivateButtons(FlowStates state)
    {
        base.DeactivateButtons(state);

        if (state == FlowStates.CharacterDetailsRankUp)
	    {
	        ManageBtns(rankUpBtn, backBtn);
	    }
	}
}
