/*
 * Plays runs in the test scene and checks game state, player position, pooled coins, pickups,
 * robots, hints, the revive countdown and the boss arrow fight. Go issues commands such as swipes,
 * taps, move with three coordinates, waits in seconds and frame steps. StartMission marks the app
 * as opened before, sets location and mission, and enters the run through the details screen's
 * PlayMissionBtn, so most tests begin in an ordinary mission run. Pooled tells how many coins wait
 * in the pool, and ResetGame is used between phases to check that coins, pickups, robots and balls
 * return to their start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestScene;

public class RunTests {

	static Vector3 PlayerAt {
		get { return CharHelper.GetPlayerTransform().position; }
	}

	// A fresh scene past the first (tutorial) run, playing the given mission.
	static void StartMission(int location, int mission) {
		TestScene.New();
		// Set before playing, so the run is a Mission and not the tutorial a brand-new account
		// gets.
		PlayerAccount.Instance.SetAppOpenedByFirstTime();
		PlayerAccount.Instance.SetActualLocationId(location);
		PlayerAccount.Instance.SetActualMissionId(mission);
		Go("transition MissionSelected", "click Gui/MissionDetails/PlayMissionBtn");
	}

	/// <summary>
	/// An inactive child of the coin manager is a coin back in the pool; only direct children are
	/// counted.
	/// </summary>
	static int Pooled() {
		Transform coins = CoinsManager.Instance.transform;
		int pooled = 0;
		for(int i = 0; i < coins.childCount; i++) {
			pooled += coins.GetChild(i).gameObject.activeSelf ? 0 : 1;
		}
		return pooled;
	}

	[Fact]
	public void RunsStartFromTheGuiAndTheFirstIsTheTutorial() {
		TestScene.New();
		// A brand-new account going through the survival screen into the game gets the tutorial
		// mode.
		Go("transition ToSurvivalScreen", "transition ToGame");
		Assert.Equal(GameLogic.GameState.InGame, GameLogic.Instance.CurrentState);
		Assert.Equal(GameLogic.GameMode.SurvivalFromTutorial, GameLogic.Instance.CurrentMode);

		GameLogic.Instance.BackToMenu("ToMissionSelector");
		Assert.Equal(GameLogic.GameState.Menu, GameLogic.Instance.CurrentState);
		Assert.False(Engine.Find("Level").activeSelf);
		PlayerAccount.Instance.SetAppOpenedByFirstTime();
		PlayerAccount.Instance.SetActualMissionId(1);
		// One second into mission 1 the score is at least 14; ResetGame then zeroes it and puts
		// the player back at z 0 while staying in Mission mode.
		Go("transition MissionSelected", "click Gui/MissionDetails/PlayMissionBtn", "wait 1");
		Assert.Equal(GameLogic.GameMode.Mission, GameLogic.Instance.CurrentMode);
		Assert.Same(MissionManager.Instance.Locations[0].Missions[1], MissionManager.Instance.CurrentMission);
		Assert.True(ScoreManager.Instance.Score >= 14);

		GameLogic.Instance.ResetGame();
		Assert.Equal(0, ScoreManager.Instance.Score);
		Assert.Equal(0, PlayerAt.z);
		Assert.Equal(GameLogic.GameMode.Mission, GameLogic.Instance.CurrentMode);

		// Leaving for the survival screen and playing again gives plain Survival with no current
		// mission.
		GameLogic.Instance.BackToMenu("ToSurvivalScreen");
		Go("transition ToGame");
		Assert.Equal(GameLogic.GameMode.Survival, GameLogic.Instance.CurrentMode);
		Assert.Null(MissionManager.Instance.CurrentMission);
	}

	[Fact]
	public void SwipesChangeLaneJumpAndATapKicksTheBallOfTheMove() {
		StartMission(0, 0);
		// A swipe moves one lane of 3.5 units; two swipes left from the right lane reach the left
		// lane at -3.5.
		Go("swipe right", "wait 0.5");
		Assert.Equal(3.5f, PlayerAt.x);
		Go("swipe left", "swipe left", "wait 0.5");
		Assert.Equal(-3.5f, PlayerAt.x);
		Go("swipe up");
		Assert.True(PlayerAt.y > 0);
		// A tap in the air kicks one Jump ball ahead of the player; after a swipe down brings the
		// player to the ground, a tap kicks a Ground ball.
		Go("tap", "frames 1");
		BallBehaviour[] balls = UnityEngine.Object.FindObjectsOfType<BallBehaviour>();
		Assert.Single(balls);
		Assert.Equal(ShootType.Jump, balls[0].type);
		Assert.True(balls[0].transform.position.z > PlayerAt.z);
		Go("wait 1", "swipe down", "tap", "frames 1");
		Assert.Equal(0, PlayerAt.y);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<BallBehaviour>(), b => b.type == ShootType.Ground);
	}

	[Fact]
	public void CoinsComeFromThePoolAndGoBack() {
		StartMission(0, 0);
		// Starting the mission takes 20 coins out of the pool; after 7 s only 9 are out, and the
		// right lane adds no coin in those 4 s.
		Assert.Equal(CoinsManager.Instance.PrecreateCount - 20, Pooled());
		Go("wait 3");
		Assert.Equal(4, ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash));
		Go("swipe right", "wait 4");
		int collected = ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash);
		Assert.Equal(4, collected);
		Assert.Equal(CoinsManager.Instance.PrecreateCount - 9, Pooled());

		// The right lane's coins start at 130: a ball reaches them, the player not yet.
		Go("tap", "frames 20");
		// The player is still short of z 125, so any coin added to the count here was reached by
		// the ball.
		Assert.True(PlayerAt.z < 125);
		Assert.True(ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash) > collected);

		// Coins stay put until the magnet pulls those within 35 units.
		PowerUpManager.Instance.OnActivatePowerUp(PowerUpTypes.PowerUpMagnet);
		// The z of every placed coin is kept before three frames; at least one must have moved
		// more than 3 units toward lower z.
		Dictionary<PickupSoftCurrency, float> coins = new Dictionary<PickupSoftCurrency, float>();
		foreach(PickupSoftCurrency coin in CoinsManager.Instance.GetComponentsInChildren<PickupSoftCurrency>()) {
			if(coin.gameObject.activeSelf) {
				coins[coin] = coin.transform.position.z;
			}
		}
		Go("frames 3");
		Assert.Contains(coins, c => c.Key.transform.position.z < c.Value - 3);

		// A splice end past the last point stops at the end of the path.
		Engine.Find("Level/Coins1").GetComponent<CoinPath>().SpliceTo = 99;
		GameLogic.Instance.ResetGame();
		Go("frames 1");
		// A splice end of 99 must not break the reset: the same 20 coins are placed again.
		Assert.Equal(CoinsManager.Instance.PrecreateCount - 20, Pooled());
	}

	[Fact]
	public void PickupsActivateCountAndShowAgain() {
		StartMission(0, 0);
		// Moving to z 108 takes the magnet, to 198 the special item, and a tap at 225 counts the
		// alien within 12 frames; the results then credit at least 50 XP for it.
		Go("move 0 0 108", "frames 3");
		Assert.True(PowerUpManager.Instance.IsPowerUpActivated(PowerUpTypes.PowerUpMagnet));
		Go("move 0 0 198", "frames 3");
		Assert.Equal(1, ScoreManager.Instance.GetCollectedCount(PickupType.SpecialItem1));
		Assert.False(Engine.Find("Level/PickUps/SpecialItem").activeSelf);
		Go("move 0 0 225", "tap", "frames 12");
		Assert.Equal(1, ScoreManager.Instance.GetCollectedCountMonssis());
		Assert.False(Engine.Find("Level/Alien").activeSelf);
		GameLogic.Instance.ShowResultsScreen();
		Assert.True(ExperienceManager.Instance.xpMonsiDetail >= 50);

		GameLogic.Instance.ResetGame();
		// ResetGame shows every taken pickup again.
		Assert.True(Engine.Find("Level/PickUps/SpecialItem").activeSelf);
		Assert.True(Engine.Find("Level/Magnet").activeSelf);
		Assert.True(Engine.Find("Level/Alien").activeSelf);
	}

	[Fact]
	public void RobotsWaitMoveStopLeaveAndEndTheRun() {
		StartMission(0, 0);
		Transform robot = Engine.Find("Level/RobotForward/Robot").transform;
		// The robot waits at z 300 while the player is at 260, moves toward lower z after the
		// player reaches 272, then stops above 290 within 2.5 s.
		Go("wait 1", "move 0 0 260", "frames 10");
		Assert.Equal(300, robot.position.z);
		Go("move 0 0 272", "wait 0.5");
		Assert.True(robot.position.z < 300);
		Go("wait 2");
		float stopped = robot.position.z;
		Go("wait 1");
		Assert.Equal(stopped, robot.position.z);
		Assert.True(stopped > 290);

		GameLogic.Instance.ResetGame();
		// Running on to 310 hides the whole robot group; reaching z 390 ends the run with state
		// Dead and the Revive screen.
		Go("wait 1", "move 0 0 272", "wait 0.5", "move 0 0 310", "frames 2");
		Assert.False(Engine.Find("Level/RobotForward").activeSelf);

		Go("move 0 0 390", "wait 1");
		Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);
		Assert.True(Engine.Find("Gui/Revive").activeSelf);
	}

	[Fact]
	public void AHintShowsSlowsTimeAndTheExpectedActionClosesIt() {
		TestScene.New();
		// One second into the tutorial run the Swipe left hint shows with time below half speed; a
		// wrong swipe leaves the hint and the player at x 0, the right one closes it and restores
		// full speed.
		Go("transition ToSurvivalScreen", "transition ToGame", "wait 1");
		GameObject hint = Engine.Find("Gui/Game/TutorialHint");
		Assert.True(hint.activeSelf);
		Assert.Equal("Swipe left", hint.GetComponentInChildren<GUI3DText>().text);
		Assert.Equal("SwipeLeft", hint.GetComponentInChildren<UnityEngine.UI.RawImage>().texture.name);
		Assert.True(Time.timeScale < 0.5f);
		Go("swipe right");
		Assert.True(hint.activeSelf);
		Assert.Equal(0, PlayerAt.x);
		Go("swipe left");
		Assert.False(hint.activeSelf);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AfterAReviveTheCountdownShowsSecondsThenGo() {
		StartMission(0, 0);
		Go("wait 1.5");
		// A second revive in the same run shows the countdown again.
		foreach(string hit in new[] { "move 0 0 390", "move 3.5 0 299" }) {
			Go(hit, "wait 1");
			Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);
			GameLogic.Instance.ReviveCharacter();
			GUI3DText text = Engine.Find("Gui/Game/ResumeCounter/Text").GetComponent<GUI3DText>();
			List<string> shown = new List<string>();
			// Steps up to 150 frames until InGame, adding the counter text whenever it changes and
			// GO once when its object shows, so the list must read 3, 2, 1, GO.
			for(int i = 0; i < 150 && GameLogic.Instance.CurrentState != GameLogic.GameState.InGame; i++) {
				Go("frames 1");
				if(text.enabled && (shown.Count == 0 || shown[shown.Count - 1] != text.text)) {
					shown.Add(text.text);
				}
				if(Engine.Find("Gui/Game/ResumeCounter/GoTxt").activeSelf && !shown.Contains("GO")) {
					shown.Add("GO");
				}
			}
			Assert.Equal(new[] { "3", "2", "1", "GO" }, shown);
			// Once the countdown ends the run resumes: the player moves more than 10 units in the
			// next second.
			float z = PlayerAt.z;
			Go("wait 1");
			Assert.Equal(GameLogic.GameState.InGame, GameLogic.Instance.CurrentState);
			Assert.True(PlayerAt.z > z + 10);
		}
	}

	[Fact]
	public void ABallMadeBeyondThePoolIsTrackedAndPutAway() {
		StartMission(0, 0);
		// Six taps before one frame make six balls; the nearest one, sorted by z, must still be
		// found by CheckCollision, and ResetGame removes them all.
		Go("move 0 0 60", "tap", "tap", "tap", "tap", "tap", "tap", "frames 1");
		List<BallBehaviour> balls = new List<BallBehaviour>(UnityEngine.Object.FindObjectsOfType<BallBehaviour>());
		Assert.Equal(6, balls.Count);
		balls.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
		Assert.True(BallManager.Instance.CheckCollision(balls[0].transform.position));
		GameLogic.Instance.ResetGame();
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<BallBehaviour>());
	}

	[Fact]
	public void CoinPoolKeepsEachCoinOnce() {
		StartMission(0, 0);
		int pooled = Pooled();
		// CreateCoin takes one coin from the pool; destroying it twice returns it only once, and
		// Reset returns every coin.
		GameObject coin = CoinsManager.Instance.CreateCoin(new Vector3(0, 1, 50));
		Assert.Equal(pooled - 1, Pooled());
		CoinsManager.Instance.DestroyCoin(coin);
		CoinsManager.Instance.DestroyCoin(coin);
		Assert.Equal(pooled, Pooled());
		CoinsManager.Instance.Reset();
		Assert.Equal(CoinsManager.Instance.PrecreateCount, Pooled());
	}

	[Fact]
	public void BallsReachTwoUnitsAndThePlayerTwoAndAHalf() {
		StartMission(0, 0);
		Go("move 0 0 60", "tap", "frames 1");
		Vector3 ball = UnityEngine.Object.FindObjectOfType<BallBehaviour>().transform.position;
		// Ball collision reaches 2 units from the ball's center: 1.9 hits, 2.1 misses.
		Assert.True(BallManager.Instance.CheckCollision(ball + new Vector3(1.9f, 0, 0)));
		Assert.False(BallManager.Instance.CheckCollision(ball + new Vector3(2.1f, 0, 0)));

		CoinsManager.Instance.Reset();
		// Coins 2.4 and 2.6 units to the sides at z 300: with radius 2.5 only the first is taken,
		// and a second check finds nothing, so the count rises by one.
		CoinsManager.Instance.CreateCoin(new Vector3(2.4f, 0, 300));
		CoinsManager.Instance.CreateCoin(new Vector3(-2.6f, 0, 300));
		Go("frames 5");
		int before = ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash);
		Assert.True(CoinsManager.Instance.CheckCollisionWithNearest(new Vector3(0, 0, 300), 2.5f));
		Assert.False(CoinsManager.Instance.CheckCollisionWithNearest(new Vector3(0, 0, 300), 2.5f));
		Assert.Equal(before + 1, ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash));
	}

	[Theory]
	[InlineData(TutorialTriggerType.SwipeRight, "swipe right")]
	[InlineData(TutorialTriggerType.Jump, "swipe up")]
	[InlineData(TutorialTriggerType.Goalkepper_2, "swipe down")]
	[InlineData(TutorialTriggerType.RobustoEnemy_3, "tap")]
	public void EachHintWaitsForItsAction(TutorialTriggerType trigger, string action) {
		// Each trigger opens its hint; every other action but swipe left must leave it open, and
		// only the listed action closes it.
		StartMission(0, 0);
		TutorialManager.Instance.EnteredTrigger(trigger);
		GameObject hint = Engine.Find("Gui/Game/TutorialHint");
		foreach(string other in new[] { "swipe left", "swipe right", "swipe up", "swipe down", "tap" }) {
			if(other != action && other != "swipe left") {
				Go(other, "frames 1");
				Assert.True(hint.activeSelf, other + " closed " + trigger);
			}
		}
		Go(action, "frames 1");
		Assert.False(hint.activeSelf);
	}

	// The boss mission (location 1, mission 2): the run stops at the boss area and the fight starts.
	static List<Arrow> StartBoss() {
		StartMission(1, 2);
		List<Arrow> arrows = new List<Arrow>();
		// Each spawned arrow is appended and never removed, so the count shows how many arrows the
		// fight has spawned.
		BossGameManager.Instance.SpawnArrow += arrows.Add;
		Go("move 0 0 599", "frames 2");
		Assert.Equal(BossGameManager.State.Playing, BossGameManager.Instance.CurrentState);
		Assert.True(Engine.Find("Gui/Boss/Content/Arrow").activeSelf);
		return arrows;
	}

	/// <summary>
	/// Maps the arrow type's value to a swipe: for a right answer the same index, otherwise the
	/// next one, wrapping with % 4. For example, value 3 gives down when right and, as (3 + 1) % 4
	/// is 0, left when wrong.
	/// </summary>
	static string SwipeFor(ArrowType type, bool right) {
		string[] dirs = { "left", "right", "up", "down" };
		return "swipe " + dirs[right ? (int) type : ((int) type + 1) % 4];
	}

	[Fact]
	public void ThreeRightSwipesDefeatTheBoss() {
		List<Arrow> arrows = StartBoss();
		for(int i = 0; i < 3; i++) {
			// The arrow text on screen must match the type of the arrow being answered.
			Assert.Equal(arrows[i].Type.ToString(), Engine.Find("Gui/Boss/Content/Arrow").GetComponent<GUI3DText>().text);
			Go(SwipeFor(arrows[i].Type, true), "wait 1.1");
		}
		// Three right answers spawn exactly three arrows; 2.5 s later the fight is won, the
		// results show, and the primary objective of location 1 mission 2 is saved.
		Assert.Equal(3, arrows.Count);
		Go("wait 2.5");
		Assert.Equal(BossGameManager.State.Win, BossGameManager.Instance.CurrentState);
		Assert.Equal(GameLogic.GameState.Results, GameLogic.Instance.CurrentState);
		Assert.True(Engine.Find("Gui/Results").activeSelf);
		Assert.Equal("Boss defeated!", Engine.Find("Gui/Results/titleObjectiveText").GetComponent<GUI3DText>().text);
		Assert.True(MissionManager.Instance.primaryObjectCompleted);
		Assert.True(PlayerAccount.Instance.GetMissionPrimaryObjectiveState(1, 2));
	}

	[Fact]
	public void AWonFightDoesNotCountForTheNextRun() {
		List<Arrow> arrows = StartBoss();
		for(int i = 0; i < 3; i++) {
			Go(SwipeFor(arrows[i].Type, true), "wait 1.1");
		}
		Go("wait 2.5");
		Assert.Equal(BossGameManager.State.Win, BossGameManager.Instance.CurrentState);
		// Retrying after a win and dying at 395 with the revive refused must show a loss, with
		// primary progress back at 0.
		Go("click Gui/Results/RetryBtn", "move 0 0 395", "wait 1", "click Gui/Revive/noBtn");
		Assert.Equal(0, MissionManager.Instance.CurrentMission.PrimaryObjective.currentProgress);
		Assert.Equal("The boss won", Engine.Find("Gui/Results/titleObjectiveText").GetComponent<GUI3DText>().text);
	}

	[Fact]
	public void WrongSwipesAndCrossingArrowsLoseTheBoss() {
		List<Arrow> arrows = StartBoss();
		// After a wrong first answer and 3.2 s, the second arrow reaches Percent 100 unanswered,
		// yet the fight goes on.
		Go(SwipeFor(arrows[0].Type, false), "wait 1.1", "wait 2.1");
		Assert.Equal(100, arrows[1].Percent);
		Assert.Equal(BossGameManager.State.Playing, BossGameManager.Instance.CurrentState);
		Go("wait 1.1");
		// With the third arrow also missed, no further arrow spawns and the fight ends in End with
		// results and no objective.
		Go(SwipeFor(arrows[2].Type, false), "wait 1.1");
		Assert.Equal(3, arrows.Count);
		Go("wait 2.5");
		Assert.Equal(BossGameManager.State.End, BossGameManager.Instance.CurrentState);
		Assert.Equal(GameLogic.GameState.Results, GameLogic.Instance.CurrentState);
		Assert.False(MissionManager.Instance.primaryObjectCompleted);
	}

	[Fact]
	public void ALostArrowIsRemovedAndCountedOnce() {
		List<Arrow> arrows = StartBoss();
		// A wrong swipe marks the arrow Lost at once; 1.1 s later a second arrow has spawned.
		Go(SwipeFor(arrows[0].Type, false));
		Assert.True(arrows[0].Lost);
		Go("wait 1.1");
		Assert.Equal(2, arrows.Count);
		Go(SwipeFor(arrows[1].Type, false), "wait 1.1");
		Go(SwipeFor(arrows[2].Type, true), "wait 1.1");
		Assert.Equal(BossGameManager.State.Playing, BossGameManager.Instance.CurrentState);
		// After one more wrong and one right answer four arrows have spawned and the fight goes
		// on; the next wrong answer starts the lose cinematic, which ends in results with no
		// further arrow.
		Assert.Equal(4, arrows.Count);
		Go(SwipeFor(arrows[3].Type, false), "frames 2");
		Assert.Equal(BossGameManager.State.WaitingLoseCinematic, BossGameManager.Instance.CurrentState);
		Go("wait 3");
		Assert.Equal(4, arrows.Count);
		Assert.Equal(GameLogic.GameState.Results, GameLogic.Instance.CurrentState);
	}
}
