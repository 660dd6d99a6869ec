/*
 * Each evaluator watches one condition, mostly a PlayerGameState flag, and reports once when that
 * condition first turns true; the FlowStates value passed in is kept in state for the caller. On
 * each LoadDone from PlayerAccount, Load copies the saved flag into isDone, so a condition already
 * met in an earlier session never reports again. Callers poll Evaluate, which on the false-to-true
 * edge sets isDone and returns true, and returns false on every later call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fires only if the boost was bought while the boost tutorial is not showing.
/// </summary>
public class BoostPurchasedAloneEval : TutorialEvaluator {          
    public BoostPurchasedAloneEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
        // Seeds isDone from the flag Evaluate watches, so a purchase saved earlier does not report
        // again after a load.
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.boostPurchasedAlone;
	}
	public override bool Evaluate()
	{
        // While showBoostTutorial is true, isDone stays false, so the hint still fires on the
        // first call after that flag clears.
        if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.boostPurchasedAlone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.showBoostTutorial == false)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

/// <summary>
/// Watches tutorialBoostStarted, the start of the boost tutorial, not tutorialBoostDone.
/// </summary>
public class BoostTutorialEval : TutorialEvaluator {
    public BoostTutorialEval(FlowStates st) : base(st){
  	}

	public override void Load()
	{
		isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.tutorialBoostStarted;
	}

  	public override bool Evaluate(){
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.tutorialBoostStarted)
		{
			isDone = true;
			return isDone;
		}
		return false;		
	}

}

/// <summary>
/// Watches buyfreeCard, which MarkTutorialAsCompleted also sets; both ways of setting it look the
/// same here.
/// </summary>
public class BougthFirstJalbetiaEval : TutorialEvaluator {
    public BougthFirstJalbetiaEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
		isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.buyfreeCard;
	}
	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.buyfreeCard)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}

}

public class BuyPowerUpEval : TutorialEvaluator {
    public BuyPowerUpEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
		// isDone seeds from buyPowerUp alone, so once buyPowerUp is saved the hint stays off after
		// a load, whatever boughtPowerUp holds.
		isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.buyPowerUp;
	}
	public override bool Evaluate()
	{
        // Fires only while boughtPowerUp is still false.
        if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.buyPowerUp && !MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.boughtPowerUp)
		{
			// If boughtPowerUp is already true when buyPowerUp turns on, every call returns false
			// for as long as it stays true.
			isDone = true;
			return isDone;
		}
		return false;
	}
}

/// <summary>
/// Watches firstMissionWon, which MarkTutorialAsCompleted also sets.
/// </summary>
public class FirstMissionEval : TutorialEvaluator {
    public FirstMissionEval(FlowStates st) : base(st) {
    }
    
	public override void Load()
	{
		isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.firstMissionWon;
	}
	
    public override bool Evaluate(){
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.firstMissionWon)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}

}

/// <summary>
/// Not persisted: it is recalculated every session. It fires once when the current mission unlocks
/// the next location and its primary objective is not done yet, then resets once those conditions
/// stop holding.
/// </summary>
public class LocationUnlockedEval : TutorialEvaluator {
    public LocationUnlockedEval(FlowStates st) : base(st){
    }
    public override void Load()
	{
		isDone = false;
	}
	
	public override bool Evaluate()
	{
		// CurrentMission is tested for null first, so the && stops before unlockNextLocation is
		// read when no mission is set.
		if (!isDone && MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission != null &&
			MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission.unlockNextLocation == true &&
			MonoBehaviorSingleton<MissionManager>.Instance.primaryAlreadyDone == false)
		{
			isDone = true;
			return isDone;
		}
		// Example: polls see mission A with unlockNextLocation true and primaryAlreadyDone false,
		// so the first returns true and later ones false; only a poll that sees the conditions
		// fail clears isDone, so switching straight to another such mission between polls fires
		// nothing new.
		if(isDone)
		{
			if(MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission == null ||
				MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission.unlockNextLocation == false ||
				MonoBehaviorSingleton<MissionManager>.Instance.primaryAlreadyDone == true)
			{	
				// Going back to false here returns false, so the reset is never reported as a
				// trigger.
				isDone = false;
				return isDone;
			}
		}
		return false;
	}

}

public class LocationsFinishedEval : TutorialEvaluator {
    public LocationsFinishedEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.allLocationsUnlocked;
	}
	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.allLocationsUnlocked)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

public class JalbetiaCardRepeatedEval : TutorialEvaluator {
    public JalbetiaCardRepeatedEval(FlowStates st) : base(st){
    }

	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.jalbetiaCardRepeated;
	}

	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.jalbetiaCardRepeated)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

public class JalbetiaRarityEval : TutorialEvaluator {
    public JalbetiaRarityEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.jalbetiaRarity;
	}
	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.jalbetiaRarity)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

public class PlayerCappedEval : TutorialEvaluator {
    public PlayerCappedEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.playerCapped;
	}
	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.playerCapped)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

/// <summary>
/// Watches rankUpPowerFullAndCap; rankUpPowerDone plays no part here.
/// </summary>
public class RankUpPowerEval : TutorialEvaluator {
    public RankUpPowerEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.rankUpPowerFullAndCap;
	}
	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.rankUpPowerFullAndCap)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

/// <summary>
/// Reads only the sideQuest flag, not any mission's jalbetiaTypeSideQuest.
/// </summary>
public class SideQuestSpecificJalbetiaEval : TutorialEvaluator {
    public SideQuestSpecificJalbetiaEval(FlowStates st) : base(st) {
	}

	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.sideQuest;
	}

	public override bool Evaluate()
	{
		if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.sideQuest)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

public class SurvivalFirstDeathEval : TutorialEvaluator {
    public SurvivalFirstDeathEval(FlowStates st) : base(st) {
	}
	public override void Load()
	{
        isDone = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.firstTimeSurvivalDeath;
	}
	public override bool Evaluate()
	{
        if (!isDone && MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.firstTimeSurvivalDeath)
		{
			isDone = true;
			return isDone;
		}
		return false;
	}
}

/// <summary>
/// The base class for one tutorial check. Load sets isDone from a saved flag whenever PlayerAccount
/// fires LoadDone. Evaluate returns true only once, on the call where the flag first becomes set,
/// so each hint shows a single time.
/// </summary>
public class TutorialEvaluator {
	/// <summary>
	/// Kept for callers; the base class never reads it.
	/// </summary>
	public FlowStates state;
    /// <summary>
    /// Shared by Load and Evaluate; each LoadDone overwrites it with the saved flag, so a reload
    /// whose flag is false arms the hint again.
    /// </summary>
    protected bool isDone;

    public TutorialEvaluator (FlowStates st)
    {
        state = st;
        // The evaluator subscribes at construction, so PlayerAccount must already exist, and any
        // load that finished before this point is not replayed.
        MonoBehaviorSingleton<PlayerAccount>.Instance.LoadDone += OnLoad;
    }

	/// <summary>
	/// Forwards each LoadDone to the virtual Load, so the subclass override runs.
	/// </summary>
	private void OnLoad()
	{
		Load();
	}

    /// <summary>
    /// The base Load does nothing, leaving isDone false.
    /// </summary>
    public virtual void Load()
    {
    }

    /// <summary>
    /// The base Evaluate never fires, so a subclass without an override stays silent.
    /// </summary>
    public virtual bool Evaluate(){
        return false;
    }
}
