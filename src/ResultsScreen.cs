/*
 * Builds and runs the end-of-run results screen. Start reads the player, mission and experience
 * singletons and picks a layout from the game mode and player state. While doing so it records
 * which follow-up flow applies in the flags firstMissionWon, buyPowerUp, canRankUp and isCapped.
 * SetData fills the score and objective texts and the XP bar's start and end fill. Update keeps
 * the bar still until DisableBar runs at the end of the breakdown animation; DisableBar applies
 * the flagged flow, saves the player state and lets Update fill the bar across level-ups.
 * Listeners are added in Start and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsScreen : MonoBehaviour
{
	private PlayerAccount playerAccount;
	private PlayerGameState playerGameState;
	private MissionManager missionManager;
	private CharacterProgress actualCharacter;
	private Mission currentMission;

	public GUI3DLayout screenLayout;
	public GUI3DLayout softCashLayout;

	public Button RetryBtn,
		MainMenuBtn, 
		NextMissionBtn, 
		NextLocationBtn;

	public GUI3DText titleObjectiveText;
	public GUI3DText amountObjectiveDoneText;
	public GUI3DText characterLvlText;
	public GUI3DText totalXPToSumText;
	public Image xpBar;
	public GameObject objective;
	public GUI3DText objectiveText;

	/// <summary>
	/// Level shown on the label; Update raises it by one each time the bar wraps, until it reaches
	/// the character's level.
	/// </summary>
	private int previousLevel =1;
	/// <summary>
	/// Bar fractions from 0 to 1 at the start and end of the fill animation, set in SetData.
	/// </summary>
	private float initialFillAmount; 
	private float finalFillAmount;
	/// <summary>
	/// Localization keys and raw amount chosen by SetObjetiveData, reused by RefreshTexts.
	/// </summary>
	private string title = string.Empty;
	private string description = string.Empty;
	private float amount;
	/// <summary>
	/// Flags set while choosing a layout. DisableBar checks them in a fixed order and acts only on
	/// the first one set, and OnMainMenuBtnClick uses the first three.
	/// </summary>
	private bool firstMissionWon;
	private bool buyPowerUp;
	private bool isCapped;
	private bool canRankUp;
	/// <summary>
	/// True until DisableBar runs, so the bar keeps its starting fill while the breakdown plays. It
	/// becomes true again once the bar is clamped to its final fill.
	/// </summary>
	private bool notUpdateBar=true;

	void Start()
	{
		AnalyticsManager.LogScreen ("Results");
		playerAccount = MonoBehaviorSingleton<PlayerAccount>.Instance;
		playerGameState = playerAccount.playerGameState;
		missionManager = MonoBehaviorSingleton<MissionManager>.Instance;
		currentMission = MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission;
		actualCharacter = MonoBehaviorSingleton<PlayerAccount>.Instance.GetActualCharacter ();
		// LoadLayout must come before SetData because both can load softCashLayout, and the choice
		// made in SetData, from objective completion, is the one left in place.
		LoadLayout ();
		RetryBtn.onClick.AddListener(OnRetryBtnClick);
		MainMenuBtn.onClick.AddListener(OnMainMenuBtnClick);
		NextMissionBtn.onClick.AddListener(OnNextMissionClick);
		NextLocationBtn.onClick.AddListener(OnNextLocationClick);
		GUI3DLocalization.Instance.RefreshLanguageEvent += RefreshTexts;
		SetData();
	}

	void OnDisable()
	{
		RetryBtn.onClick.RemoveListener(OnRetryBtnClick);
		MainMenuBtn.onClick.RemoveListener(OnMainMenuBtnClick);
		NextMissionBtn.onClick.RemoveListener(OnNextMissionClick);
		NextLocationBtn.onClick.RemoveListener(OnNextLocationClick);
		GUI3DLocalization.Instance.RefreshLanguageEvent -= RefreshTexts;
	}

	private void LoadLayout()
	{
		// A mode without a case here loads no layout.
		switch (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode) {

		case GameLogic.GameMode.SurvivalFromTutorial:
			screenLayout.LoadFromLayout("IdleSurvival");
			break;
		case GameLogic.GameMode.Survival:
			CheckSurvivalLayout ();
			break;

		case GameLogic.GameMode.Mission:
			CheckMissionLayout ();
			break;
		}
	}

	private void CheckSurvivalLayout()
	{
		// Only with changeCharacter set can a tutorial prompt replace the normal survival layout.
		// The prompt is either buying the magnet power-up, if it was never bought and the wallet
		// covers its first price, or ranking up a capped character.
		if (playerGameState.changeCharacter) 
		{
			if (!playerGameState.boughtPowerUp && playerAccount.GetWallet().SoftCash >= MasterList<PowerUpMasterList,PowerUpEntry>.Instance.GetEntryById("PowerUpMagnet").PriceSoftCash[0]) 
			{
				screenLayout.LoadFromLayout("IdleSurvival");
				buyPowerUp = true;
			}
			else if (actualCharacter.IsCapped && !playerGameState.playerCapped && !playerGameState.rankUpPowerFullAndCap) 
			{
				// The outer test already requires playerCapped to be false, so a card count below
				// the Rank01 requirement always sets isCapped. For example, with 10 cards needed,
				// 12 cards sets canRankUp and 7 sets isCapped.
				if (actualCharacter.CardsCount >= MasterList<RankUpPowerMasterList,RankUpPowerEntry>.Instance.GetEntryById("Rank01").cards) {
					canRankUp = true;
				}
				else if (!playerGameState.playerCapped) 
				{
					isCapped = true;
				}
				screenLayout.LoadFromLayout("IdleSurvival");
			}
			else 
			{
				BasicLayoutSurvival();
			}
		} else {
			BasicLayoutSurvival();
		}		
	}

	private void BasicLayoutSurvival()
	{
		screenLayout.LoadFromLayout("Survival");
		softCashLayout.LoadFromLayout("Big");
	}

	private void CheckMissionLayout()
	{
		// An objective newly reached this run is either the primary one, if it was not done
		// before, or the secondary one. Otherwise the plain Mission layout, or a tutorial prompt,
		// is used.
		if ((currentMission.CheckPrimaryObjective() && !missionManager.primaryAlreadyDone) || currentMission.CheckSecondaryObjective()) 
		{
			if (!missionManager.bothObjectivesDone) 
			{
				// A new primary completion that unlocks the next location offers that location, or
				// the main menu when the player is already in the last one.
				if (currentMission.unlockNextLocation && !missionManager.primaryAlreadyDone)
				{
					if (playerGameState.changeCharacter)
					{
						CheckIfShouldShowTutorial("NextLocation");
					} 
					else if (missionManager.Locations.Count - 1 == playerAccount.playerSettings.ActualLocationID)
					{
						// With three locations, ActualLocationID 2 is the last one, so there is no
						// next location to offer.
						screenLayout.LoadFromLayout("GoToMainMenuMission");
					}
					else 
					{
						screenLayout.LoadFromLayout("NextLocation");
					}
				} 
				else if (!playerGameState.firstMissionWon) 
				{
					// The first mission win takes priority over any tutorial prompt; DisableBar
					// later stores firstMissionWon in the player state and saves.
					screenLayout.LoadFromLayout("IdleMission");
					firstMissionWon = true;
				} 
				else if (playerGameState.changeCharacter)
				{
					CheckIfShouldShowTutorial("NextMission");
				} 
				else 
				{
					screenLayout.LoadFromLayout("NextMission");
				}
			} 
			else 
			{
				if (playerGameState.changeCharacter) 
				{
					CheckIfShouldShowTutorial ("Mission");
				} 
				else 
				{
					screenLayout.LoadFromLayout ("Mission");
				}
			}

		} 
		else 
		{
			if (playerGameState.changeCharacter) 
			{
				CheckIfShouldShowTutorial ("Mission");
			} 
			else 
			{
				screenLayout.LoadFromLayout ("Mission");
			}
		}
	}

	/// <summary>
	/// Makes the same choice as the tutorial branch of CheckSurvivalLayout, but shows prompts with
	/// the IdleMission layout and loads the given layout when no prompt applies.
	/// </summary>
	private void CheckIfShouldShowTutorial(string layout)
	{
		if (!playerGameState.boughtPowerUp && playerAccount.GetWallet().SoftCash >= MasterList<PowerUpMasterList,PowerUpEntry>.Instance.GetEntryById("PowerUpMagnet").PriceSoftCash[0])
		{
			screenLayout.LoadFromLayout("IdleMission");
			buyPowerUp = true;
		}
		else if (actualCharacter.IsCapped && !playerGameState.playerCapped && !playerGameState.rankUpPowerFullAndCap)
		{
			if (actualCharacter.CardsCount >= MasterList<RankUpPowerMasterList,RankUpPowerEntry>.Instance.GetEntryById("Rank01").cards)
			{
				canRankUp = true;
			}
			else if (!playerGameState.playerCapped)
			{
				isCapped = true;
			}
			screenLayout.LoadFromLayout("IdleMission");
		}
		else
		{
			screenLayout.LoadFromLayout(layout);
		}
	}

	private void SetData()
	{
		//Top data
		ExperienceManager experienceManager = MonoBehaviorSingleton<ExperienceManager>.Instance;
		previousLevel = experienceManager.PreviousLvl;
		// The level label starts at previousLevel; Update counts it up to the character's current
		// level.
		totalXPToSumText.SetTags("+ " + experienceManager.Score);
		characterLvlText.SetTags(previousLevel);

		//Left data
		SetObjetiveData ();

		//Data of Objectives
		if(currentMission == null || !currentMission.isBossMission)
		{
			// title and description were set by SetObjetiveData just above. amount is truncated to
			// an int, so 12.7 shows as 12 followed by the localized unit.
			titleObjectiveText.SetTags(GUI3DLocalization.Instance.GetText("Results",title, "!BAD_TEXT!"));
			string unitText = GUI3DLocalization.Instance.GetText("ObjectiveUnit",description, "!BAD_TEXT!");
			amountObjectiveDoneText.SetTags (((int)amount).ToString() + " " + unitText);
		}
		else if (currentMission.CheckPrimaryObjective())
		{
			// Boss missions show only whether the boss was defeated, with a blank amount line.
			titleObjectiveText.SetTags(GUI3DLocalization.Instance.GetText("Results","BossDefeatedTxt", "!BAD_TEXT!"));
			amountObjectiveDoneText.SetTags (" ");
		} 
		else 
		{
			titleObjectiveText.SetTags(GUI3DLocalization.Instance.GetText("Results","BossNotDefeatedTxt", "!BAD_TEXT!"));
			amountObjectiveDoneText.SetTags (" ");
		}

		//xp bar
		LevelExperienceMasterList levelExperienceMasterList = MasterList<LevelExperienceMasterList,LevelExperienceEntry>.Instance;
		// Fill is XP divided by the XP range of that level at the character's rank, indexed by
		// Rank - 1; multiplying by 100 and dividing back gives the same fraction. For example, 250
		// XP in a range of 1000 gives 0.25. The start uses the previous level and XP, the end the
		// current ones.
		initialFillAmount = (experienceManager.PreviousXp * 100f) / levelExperienceMasterList.GetEntryById(previousLevel.ToString()).experiencePerRange[actualCharacter.Rank - 1];
		initialFillAmount /= 100;
		finalFillAmount = (actualCharacter.XP * 100f) / levelExperienceMasterList.GetEntryById(actualCharacter.Level.ToString()).experiencePerRange[actualCharacter.Rank - 1];
		finalFillAmount /= 100;
		// The bar shows the old fill and moves only after DisableBar clears notUpdateBar.
		xpBar.fillAmount = initialFillAmount;
		LoadObjectivesData ();
	}

	private void SetObjetiveData()
	{
		// In Mission mode the keys follow the primary objective's type; a type without a case
		// keeps the empty defaults.
		if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission) 
		{
			switch (currentMission.PrimaryObjective.Type) {
			case ObjectiveType.CollectItem:

				PickupType pickupType = currentMission.PrimaryObjective.PickupType;
				amount = MonoBehaviorSingleton<ScoreManager>.Instance.GetCollectedCount(pickupType);
				description = pickupType.ToString();
				// Every pickup type whose name contains Alien shares one key; any other type X
				// uses MissionXCollectedTxt.
				if(pickupType.ToString().Contains("Alien"))
				{
					title = "MissionAlienCollectedTxt";
				}
				else
				{
					title = "Mission" + pickupType.ToString() + "CollectedTxt";
				}
				break;
			case ObjectiveType.Distance:
				title = "SurvivalDistanceTxt";
				description = "Meters";
				// The distance objective, like survival below, reports the score in meters.
				amount = MonoBehaviorSingleton<ScoreManager>.Instance.Score;
				break;

			case ObjectiveType.Time:
				title = "MissionTimeTxt";
				description = "Seconds";
				amount = MonoBehaviorSingleton<ScoreManager>.Instance.GetTime ();
				break;
			}
		} 
		else 
		{
			title = "SurvivalDistanceTxt";
			description = "Meters";
			amount = MonoBehaviorSingleton<ScoreManager>.Instance.Score;
		}
	}

	private void LoadObjectivesData()
	{
		// With no objective completed, the large soft cash layout is used and the reward panel is
		// hidden. Otherwise the small layout is used with the primary objective's rewards, or the
		// secondary's when only it was completed.
		if (!missionManager.primaryObjectCompleted && !missionManager.secondaryObjectCompleted) 
		{
			softCashLayout.LoadFromLayout ("Big");
			objective.SetActive (false);
		} 
		else 
		{
			softCashLayout.LoadFromLayout ("Small");
			RewardsPanel rP = objective.GetComponentInChildren<RewardsPanel> ();
			objective.SetActive(true);
			if(missionManager.primaryObjectCompleted)
			{
				rP.SetRewards(missionManager.CurrentMission.PrimaryObjectiveReward);
				objectiveText.SetTags (missionManager.CurrentMission.PrimaryObjective.Description);
			}
			else if(missionManager.secondaryObjectCompleted)
			{
				rP.SetRewards(missionManager.CurrentMission.SecondaryObjectiveReward);
				objectiveText.SetTags (missionManager.CurrentMission.SecondaryObjective.Description);
			}
		}
	}

	void Update()
	{
		// Idle until DisableBar runs, and again once the bar is clamped to its final fill.
		if (notUpdateBar)
			return;

		// Below the character's level the bar fills by 0.05 a frame and wraps; on the final level
		// it stops at finalFillAmount. For example, going from level 3 at 0.9 to level 4 at 0.1,
		// the bar fills to 1 and wraps to 0 with the label at 4, then fills to at least 0.1 and is
		// clamped there.
		if (previousLevel < actualCharacter.Level)
		{
			IncreaseBarXP();
		}
		else 
		{
			IncreaseBarXP ();
			if (xpBar.fillAmount >= finalFillAmount)
			{
				xpBar.fillAmount = finalFillAmount;
				notUpdateBar = true;
			}
		}

		// A full bar means a level-up: the label plays its intro transition with the next level,
		// and the bar restarts from empty.
		if (xpBar.fillAmount >= 1) 
		{
			previousLevel++;
			characterLvlText.gameObject.GetComponent<GUI3DGenericTransition>().StartIntroTransition();
			characterLvlText.SetTags(previousLevel);
			xpBar.fillAmount = 0;
		}
	}

	private void IncreaseBarXP()
	{
		// A fixed step per frame, so the fill speed follows the frame rate.
		xpBar.fillAmount += 0.05f;
	}
	
	private void OnRetryBtnClick()
	{
		// Without a life, the event is logged for survival and mission runs and the purchase popup
		// is shown; no life is consumed and the game is not reset.
		if(!MonoBehaviorSingleton<LivesManager>.Instance.canPlay)
		{
			if(MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Survival)
			{
				AnalyticsManager.LogEvent("CANT_PLAY_SURVIVAL_NOT_ENOUGH_LIFES");
			}
			else if(MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission)
			{
				AnalyticsManager.LogEvent("CANT_PLAY_MISSION_NOT_ENOUGH_LIFES");
			}

			GUI3DPopupManager.Instance.ShowPopup("PurchaseLife",OnPopUpClose);
			return;
		}

		MonoBehaviorSingleton<LivesManager>.Instance.LifeConsumed();
		MonoBehaviorSingleton<GameLogic>.Instance.ResetGame();
	}

	private void OnPopUpClose(GUI3DPopup popup, PopupResult result)
	{
		// Yes adds one life and retries through OnRetryBtnClick, which checks canPlay again.
		if (result == PopupResult.Yes) {
			MonoBehaviorSingleton<LivesManager>.Instance.AddLife(1);
			OnRetryBtnClick();
		}
	}

	public void OnMainMenuBtnClick()
	{
		// A flagged tutorial flow always returns to the main menu; otherwise the destination
		// follows the game mode.
		if (firstMissionWon || buyPowerUp || canRankUp) 
		{
			MonoBehaviorSingleton<GameLogic>.Instance.BackToMenu("ToMainMenu");
		} 
		else 
		{
			switch (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode)
			{
			case GameLogic.GameMode.SurvivalFromTutorial:
				MonoBehaviorSingleton<GameLogic>.Instance.BackToMenu("ToMainMenu");
				break;
			
			case GameLogic.GameMode.Survival:
				MonoBehaviorSingleton<GameLogic>.Instance.BackToMenu("ToSurvivalScreen");
				break;
				
			case GameLogic.GameMode.Mission:
				MonoBehaviorSingleton<GameLogic>.Instance.BackToMenu("ToMissionSelector");
				break;
			}
		}
	}

	public void DisableBar()
	{
		// Only the first matching case below applies. Each sets the layout for what follows the
		// run, and every case except the tutorial one stores its flag in the player state and
		// saves.
		if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.SurvivalFromTutorial)
		{
			screenLayout.LoadFromLayout("Tutorial");
		}
		else if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission && firstMissionWon)
		{
			screenLayout.LoadFromLayout("GoToMainMenuMission");
			playerGameState.firstMissionWon = true;
			playerAccount.Save();
		}
		else if (buyPowerUp)
		{
			LoadCurrentGameModeLayout();
			playerGameState.buyPowerUp = true;
			playerAccount.Save();
		}
		else if (canRankUp)
		{
			playerGameState.rankUpPowerFullAndCap = true;
			// The character to rank up is stored before the tutorial flow is checked and the state
			// saved.
			playerGameState.jalbetiaToRankUp = actualCharacter.jalbetiaDefinition;
			MonoBehaviorSingleton<FlowTutorialManager>.Instance.Check();
			playerAccount.Save();
			LoadCurrentGameModeLayout();
		}
		else if (isCapped)
		{
			// Rebuilds the mission or survival layout without the capped prompt. For missions, it
			// decides between next mission and next location from the boss flag and the mission
			// index instead of unlockNextLocation.
			playerGameState.playerCapped = true;
			playerAccount.Save();
			if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission)
			{
				if ((currentMission.CheckPrimaryObjective() && !missionManager.primaryAlreadyDone) || currentMission.CheckSecondaryObjective()) 
				{
					if (!missionManager.bothObjectivesDone) 
					{
						// A boss mission or the last mission index of the location leads on to the
						// next location, or to the main menu in the last location.
						if (currentMission.isBossMission || currentMission.Id >= missionManager.Locations[playerAccount.playerSettings.ActualLocationID].Missions.Count - 1) 
						{
							screenLayout.LoadFromLayout(missionManager.Locations.Count - 1 == playerAccount.playerSettings.ActualLocationID ? "GoToMainMenuMission" : "NextLocation");
						} 
						else 
						{
							screenLayout.LoadFromLayout("NextMission");
						}
					} 
					else 
					{
						screenLayout.LoadFromLayout("Mission");
					}
				}
				else
				{
					screenLayout.LoadFromLayout("Mission");
				}
			}
			else if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Survival)
			{
				screenLayout.LoadFromLayout("Survival");
			}
		}
		// These steps run whichever case applied above.
		MonoBehaviorSingleton<FlowTutorialManager>.Instance.Check ();
		if(currentMission != null && currentMission.CheckPrimaryObjective())
		{
			MonoBehaviorSingleton<IncentivesManager>.Instance.ShowIncentive();
		}
		// Starts the XP bar fill in Update.
		notUpdateBar=false;
	}

	private void LoadCurrentGameModeLayout()
	{
		if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission)
			screenLayout.LoadFromLayout("GoToMainMenuMission");
		else if (MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Survival)
			screenLayout.LoadFromLayout("GoToMainMenuSurvival");
	}

	private void OnNextMissionClick()
	{	
		// When both objectives are completed, -2 is passed instead of the current mission id.
		int idNextMission = currentMission.Id;
		if (currentMission.PrimaryObjective.completed && currentMission.SecondaryObjective.completed) 
		{
			idNextMission = -2;
		}
		MonoBehaviorSingleton<GameLogic>.Instance.BackToMenu("ToMissionSelector",new UnlockNewItem(idNextMission));
	}

	private void OnNextLocationClick()
	{		
		MonoBehaviorSingleton<GameLogic>.Instance.BackToMenu("ToLocationSelector",new UnlockNewItem(playerAccount.playerSettings.ActualLocationID));
		MonoBehaviorSingleton<FlowTutorialManager>.Instance.Check ();
	}	

	/// <summary>
	/// Runs on each language change from Start onwards. It redoes the texts set in SetData and
	/// LoadObjectivesData, reloading objective descriptions before showing them.
	/// </summary>
	void RefreshTexts(string language)
	{
		// The localized unit is looked up before the null check, because survival runs have no
		// mission to refresh but still show the title and amount.
		string unitText = GUI3DLocalization.Instance.GetText("ObjectiveUnit",description, "!BAD_TEXT!");
		if (currentMission == null)
		{
			titleObjectiveText.SetTags(GUI3DLocalization.Instance.GetText("Results",title, "!BAD_TEXT!"));
			amountObjectiveDoneText.SetTags (((int)amount).ToString() + " " + unitText);
			return;
		}
		
		// The primary description is shown first and replaced by the secondary one only in the
		// non-boss case below.
		currentMission.PrimaryObjective.LoadDescription ();
		objectiveText.SetTags (currentMission.PrimaryObjective.Description);

		if (!currentMission.isBossMission)
		{
			titleObjectiveText.SetTags(GUI3DLocalization.Instance.GetText("Results",title, "!BAD_TEXT!"));
			amountObjectiveDoneText.SetTags (((int)amount).ToString() + " " + unitText);
			currentMission.SecondaryObjective.LoadDescription ();
			// As in LoadObjectivesData, the secondary objective is shown when only it was completed.
			if (!missionManager.primaryObjectCompleted && missionManager.secondaryObjectCompleted)
				objectiveText.SetTags (currentMission.SecondaryObjective.Description);
		}
		else 
		{
			titleObjectiveText.SetTags(GUI3DLocalization.Instance.GetText("Results",currentMission.CheckPrimaryObjective() ? "BossDefeatedTxt" : "BossNotDefeatedTxt", "!BAD_TEXT!"));
			amountObjectiveDoneText.SetTags (" ");
		}
	}
}
