/*
 * Plays whole runs through Program command strings, sent with Go from the statically imported
 * TestScene, and checks what follows the player's death. The tests cover the revive countdown,
 * paid and ad revives, the results screen with its XP and coin payouts, the buttons that come
 * after, the rate popup and achievement reports. Die prepares every test in the same way. Text,
 * Layout and Popup read the GUI3D state by scene path. A test that calls Die more than once gets a
 * fresh scene each time, because Die begins with TestScene.New.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

public class AfterRunTests {

	static string Text(string path) {
		return Engine.Find(path).GetComponent<GUI3DText>().text;
	}

	static string Layout(string path) {
		return Engine.Find(path).GetComponent<GUI3DLayout>().CurrentLayout;
	}

	static string Popup() {
		GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
		// A missing or destroyed popup converts to false, which gives "none".
		return popup ? popup.name : "none";
	}

	static CharacterProgress Character {
		get { return PlayerAccount.Instance.GetActualCharacter(); }
	}

	// A fresh scene past the tutorial run; the player runs for the given seconds (the robots wait
	// 1, the first ad loads after 5), then dies at about 400 m in the given mission of location 0,
	// or in survival (-1).
	static void Die(int mission, float run = 1.1f) {
		TestScene.New();
		PlayerAccount.Instance.SetAppOpenedByFirstTime();
		// A negative mission number means a survival run, which starts through the survival screen
		// instead of the mission details.
		if(mission < 0) {
			Go("transition ToSurvivalScreen", "transition ToGame");
		} else {
			PlayerAccount.Instance.SetActualMissionId(mission);
			Go("transition MissionSelected", "click Gui/MissionDetails/PlayMissionBtn");
		}
		Go("wait " + run, "move 0 0 395", "wait 1");
		// Every test begins from the Dead state with the revive screen showing.
		Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);
	}

	[Fact]
	public void ReviveCountsDownToTheResultsNoGoesAtOnceAndReviveOpensThePopup() {
		Die(-1);
		Assert.Equal("Normal", Layout("Gui/Revive/layout"));
		// Right after death the countdown reads 9 or 10. After 8 seconds it reads 1 or 2, and 2
		// more seconds end it in the results.
		Assert.InRange(int.Parse(Text("Gui/Revive/countDown")), 9, 10);
		Assert.Equal("You survived", Text("Gui/Revive/objectiveTxt"));
		Go("wait 8");
		Assert.InRange(int.Parse(Text("Gui/Revive/countDown")), 1, 2);
		Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);
		Go("wait 2");
		Assert.Equal(GameLogic.GameState.Results, GameLogic.Instance.CurrentState);
		Assert.True(Engine.Find("Gui/Results").activeSelf);

		Die(0);
		Assert.Equal("Run 200 meters", Text("Gui/Revive/objectiveTxt"));
		// While the PurchaseRevive popup is open the countdown does not move the game on: after 11
		// seconds the player is still Dead.
		Go("click Gui/Revive/reviveBtn", "wait 11");
		Assert.Equal("PurchaseRevive", Popup());
		Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);
		// The No button goes to the results at once, without waiting for the countdown.
		Go("close Cancel", "click Gui/Revive/noBtn");
		Assert.Equal(GameLogic.GameState.Results, GameLogic.Instance.CurrentState);
	}

	[Fact]
	public void ReviveWithTenGemsResumesTheRunTooFewOpenNotEnoughGems() {
		Die(0);
		PlayerAccount.Instance.AddHardCash(9);
		// A revive costs 10 gems. With 9, the NotEnoughGems popup opens; with 10, the wallet drops
		// to 0 and the run resumes, then is back in game 4.5 seconds later.
		Go("click Gui/Revive/reviveBtn", "click Popups/PurchaseRevive/hardCashBtn");
		Assert.Equal("NotEnoughGems", Popup());
		Go("close Cancel");
		PlayerAccount.Instance.AddHardCash(1);
		Go("click Popups/PurchaseRevive/hardCashBtn");
		Assert.Equal(0, PlayerAccount.Instance.GetWallet().HardCash);
		Assert.Equal(GameLogic.GameState.Resuming, GameLogic.Instance.CurrentState);
		Go("wait 4.5");
		Assert.Equal(GameLogic.GameState.InGame, GameLogic.Instance.CurrentState);
	}

	[Fact]
	public void ReviveByVideoResumesTheRunOfflineOrWithoutAdAnErrorPopup() {
		Die(0);
		// With the default 1.1-second run no ad has loaded yet, so watching a video opens the
		// error popup.
		Go("click Gui/Revive/reviveBtn", "click Popups/PurchaseRevive/watchVideoBtn");
		Assert.Equal("ErrorPopup", Popup());
		Assert.Equal("No video is available now. Try again later.", Text("Popups/ErrorPopup/text"));

		// A 5.5-second run lets the first ad load. Being offline shows a different message in the
		// same popup.
		Die(0, 5.5f);
		Application.internetReachability = NetworkReachability.NotReachable;
		Go("click Gui/Revive/reviveBtn", "click Popups/PurchaseRevive/watchVideoBtn");
		Assert.Equal("No internet connection.", Text("Popups/ErrorPopup/text"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// A video closed before its reward revives nothing; the next one, loaded 5 s later, does.
		Go("close Ok", "adfail reward", "click Popups/PurchaseRevive/watchVideoBtn");
		Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);
		Assert.Equal("PurchaseRevive", Popup());
		Go("wait 5", "click Popups/PurchaseRevive/watchVideoBtn");
		Assert.Equal(GameLogic.GameState.Resuming, GameLogic.Instance.CurrentState);
		// A successful ad revive is counted toward the cap.
		Assert.Equal(1, PlayerAccount.Instance.playerSettings.ReviveByWatchAdCount);
	}

	[Fact]
	public void AdRevivesAreCappedUntilThePenaltyHasPassed() {
		Die(0, 5.5f);
		// Three ad revives, the last one 12 minutes 24 seconds ago, disable the video button, so
		// clicking it throws, and the remaining wait is shown instead.
		PlayerAccount.Instance.playerSettings.ReviveByWatchAdCount = 3;
		PlayerAccount.Instance.playerSettings.LastReviveByWatchAdDate = DateTime.Now.AddSeconds(-(12 * 60 + 24));
		Go("click Gui/Revive/reviveBtn");
		Assert.Throws<Exception>(() => Go("click Popups/PurchaseRevive/watchVideoBtn"));
		// 12:24 of the 30 minutes have passed: 17:35 and a fraction are left.
		Assert.Equal("17 35", Text("Popups/PurchaseRevive/watchVideoWaitTxt"));
		Assert.Equal(GameLogic.GameState.Dead, GameLogic.Instance.CurrentState);

		Go("close Cancel");
		// Once 30 minutes have passed, opening the revive screen resets the count to 0 and the
		// video works again.
		PlayerAccount.Instance.playerSettings.LastReviveByWatchAdDate = DateTime.Now.AddMinutes(-30);
		Go("click Gui/Revive/reviveBtn");
		Assert.Equal(0, PlayerAccount.Instance.playerSettings.ReviveByWatchAdCount);
		Go("click Popups/PurchaseRevive/watchVideoBtn");
		Assert.Equal(GameLogic.GameState.Resuming, GameLogic.Instance.CurrentState);
	}

	[Fact]
	public void ExperienceCarriesOverLevelsAddsTheObjectiveBonusAndUpdatesTheAccountOnce() {
		Die(0, 3);
		Go("click Gui/Revive/noBtn");
		ExperienceManager xp = ExperienceManager.Instance;
		// Winning the mission's objective adds a bonus of 50 XP on top of the distance, monster
		// and boost parts.
		Assert.Equal(50, xp.xpBonusDetail);
		Assert.Equal(xp.xpLevelDetail + xp.xpMonsiDetail + xp.xpBoostDetail + 50, xp.Score);
		// Rank 1 needs 100 XP for level 2, then 200 for level 3, then 300.
		Assert.InRange(xp.Score, 300, 599);
		Assert.Equal(3, Character.Level);
		// Whatever XP is left after the 100 + 200 spent on levels stays on the character. For
		// example, a score of 420 leaves level 3 with 120 XP.
		Assert.Equal(xp.Score - 300, Character.XP);
	}

	[Fact]
	public void AWonMissionPaysTheCoinsCollectedAndItsCoinRewardOnce() {
		Die(0, 3);
		int coins = ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash);
		Go("click Gui/Revive/noBtn", "wait 4");
		Assert.True(coins > 0);
		// The wallet gets the coins picked up plus the mission's 100-coin reward, and waiting 4
		// more seconds must not pay either a second time.
		Assert.Equal(coins + 100, PlayerAccount.Instance.GetWallet().SoftCash);
	}

	[Fact]
	public void ExperienceStopsAtTheLevelCapAndRankFourFinishesTheCharacter() {
		Die(-1);
		Character.Rank = 4;
		Character.Level = 19;
		// At rank 4, level 19 with 4700 XP, the run lifts the character to level 20. The XP stops
		// there at 0, the character is capped and finished, and both achievements are marked.
		Character.XP = 4700;
		Go("click Gui/Revive/noBtn");
		Assert.Equal(20, Character.Level);
		Assert.Equal(0, Character.XP);
		Assert.True(Character.IsCapped);
		Assert.True(Character.CharacterFinished);
		Assert.True(PlayerAccount.Instance.playerGameState.GetAchievementState("JalbetiaCapped"));
		Assert.True(PlayerAccount.Instance.playerGameState.GetAchievementState("JalbetiaFinished"));
	}

	[Fact]
	public void ResultsShowTheBarsOneAfterAnotherTheCoinsAndTheXpBarThroughTheLevels() {
		Die(0, 3);
		Go("click Gui/Revive/noBtn");
		Assert.Equal("IdleMission", Layout("Gui/Results/screenLayout"));
		Assert.Equal("Distance", Text("Gui/Results/titleObjectiveText"));
		Assert.Equal("1", Text("Gui/Results/characterLvlText"));
		string order = "";
		bool coinFlew = false;
		ResultsAnimationsController animations = Engine.Find("Gui/Results").GetComponent<ResultsAnimationsController>();
		// Each bar's name is added when it is enabled and not already the last entry. The loop
		// ends when the animation controller turns itself off, or after 150 frames, so the string
		// records the order in which the bars first play.
		for(int i = 0; i < 150 && animations.enabled; i++) {
			foreach(TransitionBars bar in animations.GetComponentsInChildren<TransitionBars>()) {
				if(bar.enabled && !order.EndsWith(bar.name + " ")) {
					order += bar.name + " ";
				}
			}
			coinFlew |= Engine.Find("Gui/Results/coins/coin0").activeSelf;
			Go("frames 1");
		}
		Assert.Equal("xpDistance xpMonssi xpBoost xpBonus ", order);
		Assert.True(coinFlew);
		Assert.Equal("GoToMainMenuMission", Layout("Gui/Results/screenLayout"));
		Assert.True(PlayerAccount.Instance.playerGameState.firstMissionWon);
		Go("wait 3");
		Assert.Equal(ExperienceManager.Instance.SoftCash.ToString(), Text("Gui/Results/coins/softCashGainedTextSmall"));
		Assert.Equal("3", Text("Gui/Results/characterLvlText"));
		// The bar shows the XP toward the next level as a fraction of 300, to three decimal
		// places.
		Assert.Equal(Character.XP / 300f, Engine.Find("Gui/Results/xpBar").GetComponent<Image>().fillAmount, 3);
		// The popup open by then is closed first, so the main menu button can be reached.
		Go("close Cancel", "click Gui/Results/MainMenuBtn");
		Assert.True(Engine.Find("Gui/MainMenu").activeSelf);
	}

	[Fact]
	public void ResultsButtonsRetryWithALifeOrBuyOneAndGoToTheNextMissionOrLocation() {
		Die(0);
		PlayerAccount.Instance.playerGameState.changeCharacter = true;
		// With changeCharacter set, a retry costs a life, taking the count from 5 to 4, and starts
		// a run directly.
		Go("click Gui/Revive/noBtn", "click Gui/Results/RetryBtn");
		Assert.Equal(4, LivesManager.Instance.ActualLives);
		Assert.Equal(GameLogic.GameState.InGame, GameLogic.Instance.CurrentState);

		Die(0);
		PlayerAccount.Instance.playerGameState.changeCharacter = true;
		for(int i = 0; i < 5; i++) {
			LivesManager.Instance.LifeConsumed();
		}
		// With no lives left, a retry opens PurchaseLife. Accepting it starts the run while the
		// count stays at 0.
		Go("click Gui/Revive/noBtn", "click Gui/Results/RetryBtn");
		Assert.Equal("PurchaseLife", Popup());
		Go("close Yes");
		Assert.Equal(0, LivesManager.Instance.ActualLives);
		Assert.Equal(GameLogic.GameState.InGame, GameLogic.Instance.CurrentState);

		Die(0);
		// Only after a first mission win does the results screen offer the next mission.
		PlayerAccount.Instance.playerGameState.firstMissionWon = true;
		Go("click Gui/Revive/noBtn", "click Gui/Results/screenLayout/NextMission/NextMissionBtn");
		Assert.True(Engine.Find("Gui/MissionSelector").activeSelf);
		// Mission 2 (survive 20 s) opens the next location.
		Die(2, 21);
		PlayerAccount.Instance.playerGameState.changeCharacter = true;
		// boughtPowerUp is set so that the magnet hint does not take the place of the
		// next-location button.
		PlayerAccount.Instance.playerGameState.boughtPowerUp = true;
		Go("click Gui/Revive/noBtn", "click Gui/Results/screenLayout/NextLocation/NextLocationBtn");
		Assert.True(Engine.Find("Gui/LocationSelector").activeSelf);
	}

	[Fact]
	public void AWinThatOpensTheNextLocationShowsAPendingHintOrInTheLastLocationTheMainMenu() {
		// Past the guided tutorial the magnet hint comes first while the player can afford one.
		Die(2, 21);
		PlayerAccount.Instance.playerGameState.changeCharacter = true;
		Go("click Gui/Revive/noBtn");
		// The pending hint keeps the results on IdleMission instead of the next-location layout.
		Assert.Equal("IdleMission", Layout("Gui/Results/screenLayout"));

		TestScene.New();
		PlayerAccount.Instance.SetAppOpenedByFirstTime();
		Character.Level = 12;
		PlayerAccount.Instance.CreateLocation(3);
		PlayerAccount.Instance.SetActualLocationId(3);
		PlayerAccount.Instance.SetActualMissionId(1);
		Go("transition MissionSelected", "click Gui/MissionDetails/PlayMissionBtn", "move 0 0 2010");
		// The run is ended directly after the 2010 m move, and one frame lets the results screen
		// update.
		GameLogic.Instance.EndRun();
		Go("frames 1");
		Assert.True(MissionManager.Instance.primaryObjectCompleted);
		Assert.Equal("GoToMainMenuMission", Layout("Gui/Results/screenLayout"));
	}

	[Fact]
	public void AWonObjectiveOffersTheRatePopupUntilThePlayerSaysNoMore() {
		Die(0);
		Go("click Gui/Revive/noBtn", "wait 4");
		Assert.Equal("RatePopUp", Popup());
		// No thanks closes the popup and sets RateAppDontAskAgain. The flag is saved, so after a
		// restart ShowIncentive offers nothing.
		Go("click Popups/RatePopUp/noThanksButton");
		Assert.Equal("none", Popup());
		TestScene.Restart();
		Assert.True(PlayerAccount.Instance.playerSettings.RateAppDontAskAgain);
		IncentivesManager.Instance.ShowIncentive();
		Assert.Equal("none", Popup());

		Die(0);
		Go("click Gui/Revive/noBtn", "wait 4", "click Popups/RatePopUp/OkButton");
		// Rating through the OK button sets RatedApp, which also stops further offers.
		Assert.True(PlayerAccount.Instance.playerSettings.RatedApp);
		IncentivesManager.Instance.ShowIncentive();
		Assert.Equal("none", Popup());
	}

	[Fact]
	public void AchievementsReportRunProgressAndADoneOneIsSavedAndReportedOnce() {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Achievement reports are written to the console, so the console output is captured for
		// the whole flow and restored in the finally block even if a step fails.
		Console.SetOut(output);
		try {
			Die(-1);
			// The accumulated meters are set high enough that this run's distance completes
			// MetersAcum.
			PlayerAccount.Instance.playerGameState.metersAcum = 9800;
			Go("click Gui/Revive/noBtn");
			Assert.True(PlayerAccount.Instance.playerGameState.GetAchievementState("MetersAcum"));
			// A second run and a magnet purchase follow, so the log would show any repeated report
			// of MetersAcum.
			Go("click Gui/Results/RetryBtn", "move 0 0 395", "wait 1", "click Gui/Revive/noBtn");
			PlayerAccount.Instance.GetWallet().SoftCash = 1000;
			Go("transition ToShop", "click Gui/Shop/Tabs/PowerUps", "click Gui/Shop/PowerUps/PowerUpMagnet/Buttons/SoftCash");
		} finally {
			Console.SetOut(console);
		}
		string log = output.ToString();
		Assert.Contains("ReportAchievement android_BallionsAcum", log);
		Assert.Contains("ReportAchievement android_PowerUpMagnet 20%", log);
		// MetersAcum must appear in exactly one line, although two runs ended.
		Assert.Single(log.Split('\n'), l => l.Contains("ReportAchievement android_MetersAcum"));
	}
}
