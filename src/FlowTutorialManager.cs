/*
 * Runs the tutorial as a state machine held in actualState. Start fills a table of transitions,
 * keyed by current state and then by screen event, and an ordered list of evaluators. Check starts
 * a tutorial: the first evaluator that passes while actualState is None sets the state. SendEvent
 * then moves the state through the table. After each state change, every listener added by
 * AddListener is told the new state. The current popup's close event is also hooked, so that
 * closing it after the tutorial has ended hides the tutorial panel.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Screen events passed to SendEvent; each one picks the outgoing transition from the current
/// state's row of the table.
/// </summary>
public enum FlowScreenEvns {
	None,
	MissionSelectScreen,
	LocationSelectScreen,
	MissionDetailsScreen,
	ShopScreen,
	AlbumScreen,
	CharacterDetails,
	ResultsScreen,
	MainMenu,
	SurvivalScreen,
	BoostScreen
}

public class FlowTutorialManager : MonoBehaviorSingleton<FlowTutorialManager> {

	public const string freeCardBundleId = "Bundle1";
	public const string freeBoostBundleIdXP = "Rank01_01_XP";
	public const string freeBoostBundleIdCoin = "Rank01_01_Coins";

	public const int missionShowBoostTutorial = 2;
	public const int survivalShowBoostTutorial = 3;

	[HideInInspector]
	public FlowStates actualState;

	/// <summary>
	/// The outer key is the current state and the inner key is the screen event; the value is the
	/// next state. A missing state or event ends the tutorial (state None). A LastMsg value keeps
	/// the current state.
	/// </summary>
	Dictionary<FlowStates, Dictionary<FlowScreenEvns, FlowStates>> flowTutorialMatrix = new Dictionary<FlowStates, Dictionary<FlowScreenEvns, FlowStates>>();
	/// <summary>
	/// Order matters: Check stops at the first evaluator that passes.
	/// </summary>
	List<TutorialEvaluator> evals = new List<TutorialEvaluator>();
	/// <summary>
	/// Listeners are notified in the order they were added; nothing here removes them.
	/// </summary>
	List<ITutorialEvent> screens = new List<ITutorialEvent>();


	bool tutorialActive;
	bool debugs = false;
	string currentTutorial = string.Empty;

	// Use this for initialization
	void Start () {
		// Both tables are empty until Start has run. Before then, Check does nothing, and
		// SendEvent resets any running state to None.
		FillMatrix();
		FillEvaluatorsList();
	}
	
	void FillMatrix() {
		flowTutorialMatrix[FlowStates.SelectLocationUnlocked] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MainMenu, FlowStates.None }
		};

		flowTutorialMatrix[FlowStates.PlayMission] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.LocationSelectScreen, FlowStates.SelectLocationUnlocked }
		};

		flowTutorialMatrix[FlowStates.PlayFirstMission] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MissionSelectScreen, FlowStates.SelectMissionUnlocked }
		};

		flowTutorialMatrix[FlowStates.SelectMissionUnlocked] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MissionDetailsScreen, FlowStates.PlayFirstMission }
		};

		flowTutorialMatrix[FlowStates.LastMission] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MainMenu, FlowStates.MainMenuFreeCard }
		};

		flowTutorialMatrix[FlowStates.MainMenuFreeCard] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.ShopScreen, FlowStates.ShopFreeCard }
		};

		flowTutorialMatrix[FlowStates.SurvivalUnlocked] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MainMenu, FlowStates.MainMenuChangeCharacter }
		};

		flowTutorialMatrix[FlowStates.MainMenuChangeCharacter] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.SurvivalScreen, FlowStates.SurvivalChangeCharacter }
		};

		flowTutorialMatrix[FlowStates.SurvivalChangeCharacter] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.AlbumScreen, FlowStates.AlbumChangeCharacter }
		};

		flowTutorialMatrix[FlowStates.AlbumChangeCharacter] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.SurvivalScreen, FlowStates.ChangeCharacteDone }
		};

		// Self-loop: MainMenu keeps this state, but listeners are notified again and a FINISHED
		// step is logged for it.
		flowTutorialMatrix[FlowStates.MainMenuBuyPowerUp] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MainMenu, FlowStates.MainMenuBuyPowerUp },
		};

		flowTutorialMatrix[FlowStates.ShopBuyPowerUp] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.ShopScreen, FlowStates.ShopBuyPowerUp },
		};

		flowTutorialMatrix[FlowStates.RankUpPowerFullAndCap] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MainMenu , FlowStates.MainMenuRankUp }
		};

		// This is a second exit from the same state: ShopScreen leads to ShopRankUpPower, while
		// MainMenu leads to MainMenuRankUp.
		flowTutorialMatrix[FlowStates.RankUpPowerFullAndCap].Add(FlowScreenEvns.ShopScreen , FlowStates.ShopRankUpPower);
		
		flowTutorialMatrix[FlowStates.ShopRankUpPower] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MainMenu , FlowStates.MainMenuRankUp }
		};

		flowTutorialMatrix[FlowStates.AlbumRankUp] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.AlbumScreen , FlowStates.AlbumRankUp }
		};

		flowTutorialMatrix[FlowStates.CharacterDetailsRankUp] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.CharacterDetails , FlowStates.CharacterDetailsRankUp }
		};

		flowTutorialMatrix[FlowStates.RankUp] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.CharacterDetails , FlowStates.RankUpCharacter }
		};

		flowTutorialMatrix[FlowStates.RankUpCharacter] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.CharacterDetails , FlowStates.CharacterRankUpDone }
		};

		// Because SendEvent never assigns LastMsg, this event leaves the state at
		// PurchaseFreestuffDone and re-notifies listeners.
		flowTutorialMatrix[FlowStates.PurchaseFreestuffDone] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.MissionDetailsScreen , FlowStates.LastMsg }
		};

		// Reaching the boost screen from this state ends the tutorial.
		flowTutorialMatrix[FlowStates.BoostScreen] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.BoostScreen , FlowStates.None }
		};

		flowTutorialMatrix[FlowStates.BoostScreenGoToFreeBoostScreen] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.BoostScreen , FlowStates.FreeBoostScreen }
		};

		flowTutorialMatrix[FlowStates.FreeBoostScreen] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.BoostScreen , FlowStates.None }
		};
		
		flowTutorialMatrix[FlowStates.MainMenu] = new Dictionary<FlowScreenEvns, FlowStates> {
			{ FlowScreenEvns.ResultsScreen , FlowStates.LastMsg }
		};
	}	

	void FillEvaluatorsList() {
		evals.Add(new SurvivalFirstDeathEval(FlowStates.FirstDeathOnSurvival));
		evals.Add(new LocationUnlockedEval(FlowStates.LocationUnlocked));
		evals.Add(new RankUpPowerEval(FlowStates.RankUpPowerFullAndCap));
		evals.Add(new BoostTutorialEval(FlowStates.BoostTutorialStart));
	}

	public void Check() {

		if(debugs) {
			Debug.Log("checking");
		}

		foreach(TutorialEvaluator eval in evals) {
			// Evaluate is called before the state test, so evaluators run even while a tutorial is
			// in progress; only the choice is blocked.
			if(eval.Evaluate() && actualState == FlowStates.None) {

				if(debugs) {
					Debug.Log("evaluate true on: " + eval.state);
				}

				// START analytics records the state name as a string; LastMsg and None are not
				// logged.
				if(eval.state != FlowStates.LastMsg && eval.state != FlowStates.None) {
					Dictionary<string, object> dict = new Dictionary<string, object>();
					currentTutorial = eval.state.ToString();
					dict["STEP"] = currentTutorial;
					AnalyticsManager.LogEvent("START_TUTORIAL_STEP", dict);	
				}

				actualState = eval.state;

				// tutorialActive is set inside the loop, so with no listeners it keeps its old
				// value even though the state changed.
				foreach(ITutorialEvent screen in screens) {
					tutorialActive = true;
					screen.On(actualState);
				
					// This is checked after each listener call. Removing the handler before adding
					// it keeps it subscribed only once.
					if(GUI3DPopupManager.Instance.CurrentPopup != null) {
						GUI3DPopupManager.Instance.CurrentPopup.PopupCloseEvent -= OnPopUpClose;
						GUI3DPopupManager.Instance.CurrentPopup.PopupCloseEvent += OnPopUpClose;
					}
				}
				// Only one evaluator can start a tutorial per call.
				break;
			}
		}
	}

	public void AddListener(ITutorialEvent evn) {
		screens.Add(evn);
	}

	public void SendEvent(FlowScreenEvns evn) {

		// The flag is cleared first and set again only when a transition is found.
		tutorialActive = false;

		if(debugs) {
			Debug.Log("send event: " + evn);
		}

		// The panel is hidden on every event, even when no tutorial is running.
		MonoBehaviorSingleton<TutorialFlowScreen>.Instance.ShutDownMainPanel();	

		if(actualState == FlowStates.None) {
			return;
		}

		if(debugs) {
			Debug.Log("preivous state: " + actualState);
		}

		if(flowTutorialMatrix.ContainsKey(actualState)) {
			if(flowTutorialMatrix[actualState].ContainsKey(evn)) {
				// A LastMsg target leaves actualState unchanged; the tutorial still counts as
				// active.
				if(flowTutorialMatrix[actualState][evn] != FlowStates.LastMsg) {
					actualState = flowTutorialMatrix[actualState][evn];
				} 				

				tutorialActive = true;
			} else {

				if(debugs) {
					Debug.Log("estado: " + actualState + " no contiene evento: " + evn);
				}

				actualState = FlowStates.None;
			}
		} else {

			if(debugs) {
				Debug.Log("matrix no contiene estado: " + actualState);
			}

			actualState = FlowStates.None;
		}

		if(debugs) {
			Debug.Log("new actual state: " + actualState);
		}

		// Logs the state just entered. For example, LastMission plus MainMenu logs STEP =
		// MainMenuFreeCard. STEP here holds the enum value, not a string.
		if(actualState != FlowStates.LastMsg && actualState != FlowStates.None) {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["STEP"] = actualState;
			AnalyticsManager.LogEvent("FINISHED_TUTORIAL_STEP", dict);	
		}

		// Ending the tutorial skips the listeners, so screens are not told about None.
		if(actualState == FlowStates.None) {
			MonoBehaviorSingleton<TutorialFlowScreen>.Instance.ShutDownMainPanel();	
			tutorialActive = false;
			return;
		}

		foreach(ITutorialEvent screen in screens) {
			screen.On(actualState);

			if(GUI3DPopupManager.Instance.CurrentPopup != null) {
				GUI3DPopupManager.Instance.CurrentPopup.PopupCloseEvent -= OnPopUpClose;
				GUI3DPopupManager.Instance.CurrentPopup.PopupCloseEvent += OnPopUpClose;
			}
		}
	}

	/// <summary>
	/// Closing a popup only hides the panel once the tutorial has already ended; otherwise the
	/// current step continues.
	/// </summary>
	void OnPopUpClose(GUI3DPopup popUp, PopupResult result) {
		if(actualState == FlowStates.None) {
			tutorialActive = false;
			MonoBehaviorSingleton<TutorialFlowScreen>.Instance.ShutDownMainPanel();
		}
	}

	public bool IsTutorialActive() {
		return tutorialActive;
	}
}
