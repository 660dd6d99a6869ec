using UnityEngine;

/// <summary>
/// Starts a run when the GUI reaches the Game screen, sends the player's death to the revive
/// screen, resumes after a revive and hands the finished run to ExperienceManager.
/// </summary>
public class GameLogic : MonoBehaviorSingleton<GameLogic> {

	public enum GameState {
		Menu,
		InGame,
		Dead,
		Resuming,
		Results
	}

	public enum GameMode {
		Mission,
		Survival,
		SurvivalFromTutorial
	}

	/// <summary>
	/// The run's track: switched off and on, all its parts, at each start, so its coins, pickups and robots start over.
	/// </summary>
	public GameObject Level;
	public ResumeCounterPopup ResumeCounter;
	public float ResumeTime = 4f;

	private GameState currentState = GameState.Menu;
	private GameMode currentMode;
	private GameMode prevGameMode;
	private float currentResumeTimer;
	private string lastScreen;

	public GameState CurrentState {
		get { return currentState; }
	}

	public GameMode CurrentMode {
		get { return currentMode; }
	}

	public GameMode PrevGameMode {
		get { return prevGameMode; }
	}

	public float CurrentResumeTimer {
		get { return currentResumeTimer; }
	}

	protected override void Initialize() {
		base.Initialize();
		MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.OnChangeState += OnChangeState;
	}

	/// <summary>
	/// The Game screen reached from the menus starts a run: survival from the Survival screen, a
	/// mission otherwise.
	/// </summary>
	void OnChangeState(string screen) {
		if(screen == "Game" && currentState == GameState.Menu) {
			StartGame(lastScreen == "Survival" ? GameMode.Survival : GameMode.Mission);
		}
		lastScreen = screen;
	}

	void StartGame(GameMode mode) {
		PlayerAccount account = MonoBehaviorSingleton<PlayerAccount>.Instance;
		currentMode = account.playerSettings.AppOpenedByFirstTime ? GameMode.SurvivalFromTutorial : mode;
		MissionManager missionManager = MonoBehaviorSingleton<MissionManager>.Instance;
		missionManager.CurrentMission = currentMode == GameMode.Mission ? missionManager.Locations[account.playerSettings.ActualLocationID].Missions[account.playerSettings.ActualMissionID] : null;

		StopLevel();
		Time.timeScale = 1;
		CharHelper.GetCharStateMachine().ResetPlayer();
		MonoBehaviorSingleton<ScoreManager>.Instance.Reset();
		MonoBehaviorSingleton<ComboManager>.Instance.Reset();
		MonoBehaviorSingleton<PowerUpManager>.Instance.Reset();
		MonoBehaviorSingleton<BoostManager>.Instance.StartGame();
		InputManager.Reset();
		foreach(Transform part in Level.GetComponentsInChildren<Transform>(true)) {
			part.gameObject.SetActive(true);
		}
		currentState = GameState.InGame;
		// The boss fight starts fresh each run. Reset shows the Game screen again, so it comes
		// once the run is on.
		MonoBehaviorSingleton<BossGameManager>.Instance.Reset();
		Debug.Log("run: " + currentMode);
	}

	void StopLevel() {
		Level.SetActive(false);
		MonoBehaviorSingleton<BallManager>.Instance.SetBallsOff();
		MonoBehaviorSingleton<CoinsManager>.Instance.Reset();
	}

	/// <summary>
	/// The player hit something: the run pauses on the revive screen.
	/// </summary>
	public void PlayerDied() {
		currentState = GameState.Dead;
		Time.timeScale = 0;
		Debug.Log("run: player died at " + MonoBehaviorSingleton<ScoreManager>.Instance.Score + " m");
		PlayerGameState gameState = MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState;
		if(currentMode != GameMode.Mission && !gameState.firstTimeSurvivalDeath) {
			gameState.firstTimeSurvivalDeath = true;
			MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
		}
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("ToRevive");
	}

	public void ReviveCharacter() {
		currentState = GameState.Resuming;
		currentResumeTimer = ResumeTime;
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("ToGame");
		ResumeCounter.gameObject.SetActive(true);
	}

	void Update() {
		if(currentState == GameState.Resuming) {
			currentResumeTimer -= Time.unscaledDeltaTime;
			if(currentResumeTimer <= 0) {
				currentResumeTimer = 0;
				ResumeCounter.gameObject.SetActive(false);
				CharHelper.GetCharStateMachine().Revive();
				Time.timeScale = 1;
				currentState = GameState.InGame;
			}
		}
	}

	/// <summary>
	/// Straight to the results, as after the boss fight.
	/// </summary>
	public void EndRun() {
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("resultsscreen", null, false, null);
		ShowResultsScreen();
	}

	public void ShowResultsScreen() {
		currentState = GameState.Results;
		prevGameMode = currentMode;
		Time.timeScale = 1;
		StopLevel();
		Debug.Log("run: ended at " + MonoBehaviorSingleton<ScoreManager>.Instance.Score + " m");
		AchievementsManager achievements = MonoBehaviorSingleton<AchievementsManager>.Instance;
		achievements.SetAcumulableAchievementsCurrentValues(true);
		achievements.CheckAchievementsDone(AchievementsType.MetersDirectly, AchievementsType.MonssisDirectly);
		if(currentMode == GameMode.Mission) {
			MonoBehaviorSingleton<ExperienceManager>.Instance.MissionFinished();
		} else {
			if(currentMode == GameMode.SurvivalFromTutorial) {
				MonoBehaviorSingleton<PlayerAccount>.Instance.SetAppOpenedByFirstTime();
			}
			MonoBehaviorSingleton<ExperienceManager>.Instance.EndSurvival();
		}
	}

	/// <summary>
	/// Plays the same run again.
	/// </summary>
	public void ResetGame() {
		StartGame(currentMode == GameMode.SurvivalFromTutorial ? GameMode.Survival : currentMode);
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("ToGame");
	}

	public void BackToMenu(string transition, GUI3DScreenParameters parameters = null) {
		currentState = GameState.Menu;
		Time.timeScale = 1;
		StopLevel();
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(transition, parameters);
	}
}
