/*
 * Checks the flow tutorial: FlowTutorialManager moves through FlowStates as saved PlayerGameState
 * flags are evaluated and screens send their events, and its panel and button locks follow that
 * state. Tests run scripted commands through Go, imported statically from TestScene, or set
 * actualState directly to start partway through the flow. Flags that decide a step must be set
 * before the screen that checks them opens, and changes that must survive TestScene.Restart are
 * saved first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

public class TutorialTests {

	static FlowTutorialManager Flow {
		get { return FlowTutorialManager.Instance; }
	}

	static PlayerGameState State {
		get { return PlayerAccount.Instance.playerGameState; }
	}

	/// <summary>
	/// Tells whether a step's message panel is on screen.
	/// </summary>
	static bool PanelShown {
		get { return Engine.Find("Popups/TutorialFlowScreen/mainPanel").activeSelf; }
	}

	/// <summary>
	/// A step leaves only the buttons it wants the player to press interactable, and this reads
	/// that lock.
	/// </summary>
	static bool Free(string path) {
		return Engine.Find(path).GetComponent<Button>().interactable;
	}

	[Fact]
	public void TheFirstSurvivalDeathStartsItsStepOnTheResultsAndTheNextScreenEndsIt() {
		TestScene.New();
		PlayerAccount.Instance.SetAppOpenedByFirstTime();
		// After the run ends and the revive is declined, the results screen starts the first-death
		// step.
		Go("transition ToSurvivalScreen", "transition ToGame", "wait 1.1", "move 0 0 395", "wait 1", "click Gui/Revive/noBtn", "wait 4");
		Assert.True(State.firstTimeSurvivalDeath);
		Assert.Equal(FlowStates.FirstDeathOnSurvival, Flow.actualState);
		Assert.True(PanelShown);
		Assert.Equal("Up", Engine.Find("Popups/TutorialFlowScreen/mainPanel/layout").GetComponent<GUI3DLayout>().CurrentLayout);
		Assert.Equal("Run as far as you can. Now try the missions!", Engine.Find("Popups/TutorialFlowScreen/mainPanel/message").GetComponent<GUI3DText>().text);
		// The main menu button stays clickable so that leaving the results screen can end the
		// step.
		Assert.True(Free("Gui/Results/MainMenuBtn"));

		Go("click Gui/Results/MainMenuBtn");
		Assert.True(Engine.Find("Gui/Survival").activeSelf);
		Assert.Equal(FlowStates.None, Flow.actualState);
		Assert.False(PanelShown);
	}

	[Fact]
	public void ACappedCharacterWithItsCardsStartsTheRankUpStepThatTheMatrixMovesOn() {
		TestScene.New();
		PlayerAccount.Instance.SetAppOpenedByFirstTime();
		// The first-death flag is set so that this step cannot be claimed. A capped level-20
		// character holding the Rank01 card count qualifies for the rank-up step.
		State.firstTimeSurvivalDeath = true;
		CharacterProgress c = PlayerAccount.Instance.GetActualCharacter();
		c.IsCapped = true;
		c.Level = 20;
		c.CardsCount = MasterList<RankUpPowerMasterList, RankUpPowerEntry>.Instance.GetEntryById("Rank01").cards;
		PlayerAccount.Instance.Save();
		// The account is saved before Restart so that the rebuilt scene reads these values.
		TestScene.Restart();
		Go("transition ToSurvivalScreen", "transition ToGame", "wait 1.1", "move 0 0 395", "wait 1", "click Gui/Revive/noBtn", "wait 4");
		Assert.Equal(FlowStates.RankUpPowerFullAndCap, Flow.actualState);
		Assert.True(PanelShown);
		Go("transition ToShop");
		Assert.Equal(FlowStates.ShopRankUpPower, Flow.actualState);
		Go("transition ToMainMenu");
		Assert.Equal(FlowStates.MainMenuRankUp, Flow.actualState);
		Assert.True(PanelShown);
	}

	[Fact]
	public void EachScreenOfTheMatrixSendsItsEventOnceWhenItOpens() {
		TestScene.New();
		Go("transition ToSurvivalScreen");
		// Setting the state directly starts the flow partway through, and each transition then
		// advances it by one state.
		Flow.actualState = FlowStates.SurvivalUnlocked;
		Go("transition ToMainMenu");
		Assert.Equal(FlowStates.MainMenuChangeCharacter, Flow.actualState);
		Assert.True(PanelShown);
		Go("transition ToSurvivalScreen");
		Assert.Equal(FlowStates.SurvivalChangeCharacter, Flow.actualState);
		// One frame passes after the transition before the state is read.
		Go("transition ToAlbum", "frames 1");
		Assert.Equal(FlowStates.AlbumChangeCharacter, Flow.actualState);
		Go("transition ToSurvivalScreen");
		Assert.Equal(FlowStates.ChangeCharacteDone, Flow.actualState);

		Flow.actualState = FlowStates.LastMission;
		Go("transition ToMainMenu");
		Assert.Equal(FlowStates.MainMenuFreeCard, Flow.actualState);
		Go("transition ToShop");
		Assert.Equal(FlowStates.ShopFreeCard, Flow.actualState);
		Flow.actualState = FlowStates.PlayMission;
		Go("transition ToLocationSelector");
		Assert.Equal(FlowStates.SelectLocationUnlocked, Flow.actualState);
		Flow.actualState = FlowStates.PlayFirstMission;
		Go("transition ToMissionSelector", "frames 1");
		Assert.Equal(FlowStates.SelectMissionUnlocked, Flow.actualState);
		Go("transition MissionSelected", "frames 1");
		Assert.Equal(FlowStates.PlayFirstMission, Flow.actualState);
		Flow.actualState = FlowStates.RankUp;
		PlayerAccount.Instance.CreateCharacter(1, JalbetiaTypes.BicycleKick);
		// This transition is executed directly because the screen needs the selected character id
		// as a parameter.
		GUI3DManager.Instance.ExecuteTransition("ToCharacterDetails", new CharacterScreenParameters { charIdSelected = 1 });
		Assert.Equal(FlowStates.RankUpCharacter, Flow.actualState);

		Go("click Gui/CharacterDetails/Select");
		Assert.True(State.changeCharacter);
	}

	[Fact]
	public void BeforeTheFirstWinOnlyPlayIsFreeAndMissionOneStartsTheBoostTutorial() {
		TestScene.New();
		// A fresh account has no win, so no step starts and only Play is clickable.
		Go("transition MissionSelected", "frames 1");
		Assert.True(Free("Gui/MissionDetails/PlayButton"));
		Assert.False(Free("Gui/MissionDetails/BoostXP"));
		Assert.False(Free("Gui/MissionDetails/BoostCoin"));
		Assert.False(PanelShown);

		TestScene.New();
		// After the first win, opening mission 1 starts the boost tutorial, which locks Play and
		// frees the boost buttons.
		State.firstMissionWon = true;
		PlayerAccount.Instance.SetActualMissionId(1);
		Go("transition MissionSelected", "frames 1");
		Assert.Equal(FlowStates.BoostTutorialStart, Flow.actualState);
		Assert.True(PanelShown);
		Assert.True(Free("Gui/MissionDetails/BoostXP"));
		Assert.True(Free("Gui/MissionDetails/BoostCoin"));
		Assert.False(Free("Gui/MissionDetails/PlayButton"));

		// The boost button opens the shop and ends the step. showBoostTutorial is still true after
		// Restart, which shows that it was saved.
		Go("click Gui/MissionDetails/BoostXP");
		Assert.True(Engine.Find("Gui/Shop").activeSelf);
		Assert.Equal(FlowStates.None, Flow.actualState);
		Assert.False(PanelShown);
		TestScene.Restart();
		Assert.True(State.showBoostTutorial);
	}

	[Fact]
	public void ALockedButtonOfAStepRefusesAClickAndTheFreeOneWorks() {
		TestScene.New();
		State.firstMissionWon = true;
		PlayerAccount.Instance.SetActualMissionId(1);
		Go("transition MissionSelected", "frames 1");
		// Go throws when a locked button is clicked, and the game screen stays closed.
		Assert.Throws<System.Exception>(() => Go("click Gui/MissionDetails/PlayButton"));
		Assert.False(Engine.Find("Gui/Game").activeSelf);
		Go("click Gui/MissionDetails/BoostXP");
		Assert.True(Engine.Find("Gui/Shop").activeSelf);
	}

	[Fact]
	public void OnlyTheFirstPassingEvaluatorStartsAStepAndLastMsgKeepsTheState() {
		TestScene.New();
		State.firstTimeSurvivalDeath = true;
		State.tutorialBoostStarted = true;
		// Both flags pass, but Check starts only the first passing evaluator, which is first
		// death. The MainMenu event ends that step, and the next Check picks the boost tutorial.
		Flow.Check();
		Assert.Equal(FlowStates.FirstDeathOnSurvival, Flow.actualState);
		Flow.SendEvent(FlowScreenEvns.MainMenu);
		Assert.Equal(FlowStates.None, Flow.actualState);
		Flow.Check();
		Assert.Equal(FlowStates.BoostTutorialStart, Flow.actualState);

		// In the MainMenu state a results event leaves the state unchanged, and the tutorial still
		// counts as active.
		Flow.actualState = FlowStates.MainMenu;
		Flow.SendEvent(FlowScreenEvns.ResultsScreen);
		Assert.Equal(FlowStates.MainMenu, Flow.actualState);
		Assert.True(Flow.IsTutorialActive());

		State.buyfreeCard = true;
		Assert.True(new BougthFirstJalbetiaEval(FlowStates.ShopBoughtFreeCard).Evaluate());
	}
}
