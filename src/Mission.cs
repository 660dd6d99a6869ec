/*
 * Describes one mission: level and rank requirements, a primary and a secondary objective each
 * with rewards and experience gain, and checks comparing objective progress with its target.
 */
using System.Collections.Generic;

public class Mission {
	public int Id;
	public string Name;
	public string XML = "Missions";
	public string TextIdName;
	public bool isBossMission;
	public bool unlockNextLocation;
	public bool anyJalbetiaForSideQuest = true;
	public JalbetiaTypes jalbetiaTypeSideQuest = JalbetiaTypes.None;
	public int MinLevelReq;
	public int MinRankReq;
	public Objective PrimaryObjective;
	public Objective SecondaryObjective;
	public List<Reward> PrimaryObjectiveReward = new List<Reward>();
	public List<Reward> SecondaryObjectiveReward = new List<Reward>();
	public int PrimaryExpGain;
	public int SecondaryExpGain;

	public bool CheckPrimaryObjective() {
		// Reaching the target is enough, e.g. currentProgress 10 against Target 10 passes.
		return PrimaryObjective.currentProgress >= PrimaryObjective.Target;
	}

	/// <summary>
	/// The side quest counts only when the primary objective was done before; boss missions have
	/// none.
	/// </summary>
	public bool CheckSecondaryObjective() {
		// PrimaryObjective.completed is a stored flag, separate from the progress test above, so
		// it must already be set for a side quest to pass.
		return !isBossMission && PrimaryObjective.completed && SecondaryObjective.currentProgress >= SecondaryObjective.Target;
	}
}
