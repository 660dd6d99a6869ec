/*
 * Covers the mission flow of the first location: the mission list with its locking and unlock
 * animation, the details screen with objective, rewards and card layout, and the Play button's
 * checks for rank or level, lives and the side quest's character. The helpers write progress
 * straight into PlayerAccount, then open the list through a transition plus one frame, so rows
 * exist before Row or a click reads them. Open chains List with a click on a row's button2 and
 * returns the details screen. Each test starts from TestScene.New, so account progress, lives and
 * popups begin fresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The mission list, the mission details, playing a mission and the boost buttons, in the
// first location (missions "First steps", "Alien hunt" and "Stay alive", which needs a rank above 1
// or level 2 and whose side quest needs Bicycle Kick).
public class MissionsTests {

	/// <summary>
	/// Creates the progress entry for mission in location 0 and marks its primary objective done,
	/// and its secondary one too when asked; a done primary unlocks the next row of the list.
	/// </summary>
	static void PrimaryDone(int mission, bool secondary = false) {
		PlayerAccount.Instance.CreateMission(0, mission);
		MissionProgress progress = PlayerAccount.Instance.GetLocationProgress(0).Missions[mission];
		progress.PrimaryObjective = true;
		progress.SecondaryObjective = secondary;
	}

	// Lives are spent once the character tutorial step is done.
	static void LivesCount() {
		PlayerAccount.Instance.playerGameState.changeCharacter = true;
	}

	static MissionSelectBtn Row(int i) {
		return Engine.Find("Gui/MissionSelector/Items").transform.GetChild(i).GetComponent<MissionSelectBtn>();
	}

	static void List(UnlockNewItem parameters = null) {
		// The parameters, when given, reach the list screen through the transition; the frame
		// after it lets the rows be built before they are read.
		GUI3DManager.Instance.ExecuteTransition("ToMissionSelector", parameters);
		TestScene.Frames(1);
	}

	// Selects the mission in the list and opens its details.
	static MissionDetailsScreen Open(int mission) {
		List();
		// [n] picks the n-th row named MissionButton(Clone), counting from zero, the same row as
		// Row(n).
		Program.Run("click Gui/MissionSelector/Items/MissionButton(Clone)[" + mission + "]/button2");
		return Engine.Find("Gui/MissionDetails").GetComponent<MissionDetailsScreen>();
	}

	static void Play() {
		Program.Run("click Gui/MissionDetails/PlayButton");
	}

	static bool Shown(string screen) {
		return Engine.Find("Gui/" + screen).activeSelf;
	}

	static string CardLayout(MissionDetailsScreen details) {
		return details.cardParent.GetComponentInChildren<Card>().layout.CurrentLayout;
	}

	[Fact]
	public void ListUnlocksTheNextMissionPopsItAndOpensItsDetails() {
		TestScene.New();
		PrimaryDone(0);
		// With mission 0 done, UnlockNewItem(0) makes the list play the unlock of the next row and
		// records mission 1 as the last mission played.
		List(new UnlockNewItem(0));

		Assert.Equal(3, Engine.Find("Gui/MissionSelector/Items").transform.childCount);
		Assert.Equal("SideQuest", Row(0).layout.CurrentLayout);
		Assert.True(Row(0).ImPrimaryObjective.enabled);
		Assert.False(Row(0).ImSecondaryObjective.enabled);
		Assert.Equal("Alien hunt", Row(1).Name.text);
		Assert.Equal("Collect 1 aliens", Row(1).TPrimaryObjective.text);
		// Before the unlock animation runs, row 1 still shows locked.
		Assert.True(Row(1).Locked.activeSelf);
		Assert.Equal(1, PlayerAccount.Instance.GetLocationProgress(0).lastMissionIdPlayed);

		// Scrolled into view, the row unlocks with its transition and the side-quest icon comes.
		for(int i = 0; i < 300 && !Row(1).Active.activeSelf; i++) {
			TestScene.Frames(1);
		}
		Assert.True(Row(1).Active.activeSelf);
		Assert.False(Row(1).BackgroundGrayLocked.activeSelf);
		Assert.True(Row(1).button2.image.enabled);
		Assert.True(Row(0).sideQuestIcon.gameObject.activeSelf);

		// Intro ends after 0.5 s, then a pop every 2.5 s: ends at 0.5, 3, 5.5 and 8 s.
		int ends = 0;
		Row(1).btnTransition.TransitionEndEvent += evt => ends++;
		Program.Run("wait 9");
		Assert.Equal(4, ends);
		// After the pops, row 0's side-quest icon is disabled and its image fully faded.
		Assert.False(Row(0).sideQuestIcon.enabled);
		Assert.True(Row(0).sideQuestIcon.myImage.color.a <= 0f);

		Program.Run("click Gui/MissionSelector/Items/MissionButton(Clone)[1]/button2");
		Assert.True(Shown("MissionDetails"));
		// Opening the freshly unlocked row makes it the actual mission.
		Assert.Equal(1, PlayerAccount.Instance.playerSettings.ActualMissionID);
	}

	[Fact]
	public void TheLocationSelectorOpensTheMissionsOfAHeldLocationOnly() {
		TestScene.New();
		Program.Run("transition ToLocationSelector");
		// Location index 2 is not held, so clicking it makes Program.Run throw; index 1 opens its
		// own missions, the first being Long run.
		Assert.Throws<Exception>(() => Program.Run("click Gui/LocationSelector/Items/LocationButton(Clone)[2]/button"));
		Program.Run("click Gui/LocationSelector/Items/LocationButton(Clone)[1]/button");
		Assert.True(Shown("MissionSelector"));
		Assert.Equal(1, PlayerAccount.Instance.playerSettings.ActualLocationID);
		Assert.Equal("Long run", Row(0).Name.text);
	}

	[Fact]
	public void DetailsShowTheObjectiveOfTheCurrentQuestWithItsRewards() {
		TestScene.New();
		MissionDetailsScreen details = Open(0);
		Assert.Equal("First steps", details.missionName.text);
		Assert.Equal("Objectives", details.missionObjectiveTitle.text);
		Assert.Equal("Run 200 meters", details.ObjectiveDescriptionTxt.text);
		Assert.True(details.ObjectiveReward.money.activeSelf);
		Assert.Equal("100", details.ObjectiveReward.moneyText.text);
		Assert.False(details.ObjectiveReward.life.activeSelf);
		Assert.False(details.ObjectiveReward.moneyAlpha.activeSelf);
		Assert.False(details.ObjectiveDone.activeSelf);
		Assert.Equal("Normal", CardLayout(details));

		// A second fresh scene with both objectives of mission 0 done: the details move on to the
		// side quest, with the singular title, the done mark and a life reward of 2.
		TestScene.New();
		PrimaryDone(0, true);
		details = Open(0);
		Assert.Equal("Objective", details.missionObjectiveTitle.text);
		Assert.Equal("Collect 15 ballions", details.ObjectiveDescriptionTxt.text);
		Assert.True(details.ObjectiveDone.activeSelf);
		Assert.Equal("2", details.ObjectiveReward.lifeText.text);
		Assert.True(details.ObjectiveReward.lifeAlpha.activeSelf);
	}

	[Fact]
	public void PlaySpendsALifeAndStartsTheRun() {
		TestScene.New();
		LivesCount();
		Open(0);
		Play();
		// Five lives at start, one play leaves 4.
		Assert.Equal(4, LivesManager.Instance.ActualLives);
		Assert.True(Shown("Game"));
	}

	[Fact]
	public void PlayBelowTheRequirementShowsTheTrainingPopup() {
		TestScene.New();
		// Missions 0 and 1 done unlock mission 2, but the starting character is below its
		// requirement, so Play opens the two-message tutor popup, spends no life and starts no
		// run.
		PrimaryDone(0);
		PrimaryDone(1);
		MissionDetailsScreen details = Open(2);
		Assert.Equal("MainQuestLocked", CardLayout(details));
		Play();
		GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
		Assert.Equal("TutoraMessageMissionDetails", popup.name);
		Assert.Equal("You need a rank above 1 or level 2.", popup.text.text);
		Button next = popup.GetComponent<TutoraMissionDetails>().nextMessageBtn;
		Program.Run("click Popups/TutoraMessageMissionDetails/nextMessageBtn");
		Assert.Equal("Train a little more before this mission.", popup.text.text);
		// On the last message the next button hides.
		Assert.False(next.gameObject.activeSelf);
		Assert.Equal(5, LivesManager.Instance.ActualLives);
		Assert.False(Shown("Game"));
	}

	[Fact]
	public void PlayWithoutLivesOffersOneAndPlays() {
		TestScene.New();
		LivesCount();
		// Five LifeConsumed calls use up all five lives, so Play offers PurchaseLife first;
		// accepting it starts the run and the count ends at 0.
		for(int i = 0; i < 5; i++) {
			LivesManager.Instance.LifeConsumed();
		}
		Open(0);
		Play();
		Assert.Equal("PurchaseLife", GUI3DPopupManager.Instance.CurrentPopup.name);
		Assert.False(Shown("Game"));
		Program.Run("close Ok");
		Assert.Equal(0, LivesManager.Instance.ActualLives);
		Assert.True(Shown("Game"));
	}

	[Fact]
	public void PlayMissionBtnStartsTheRunWithoutChecks() {
		TestScene.New();
		PrimaryDone(0);
		PrimaryDone(1);
		Open(2);
		// PlayMissionBtn skips the checks: mission 2 starts below its requirement and the lives
		// stay at 5.
		Program.Run("click Gui/MissionDetails/PlayMissionBtn");
		Assert.True(Shown("Game"));
		Assert.Equal(5, LivesManager.Instance.ActualLives);
	}

	[Fact]
	public void BoostButtonsShowARunningBoostAndOpenTheShopBoosts() {
		TestScene.New();
		PlayerAccount.Instance.GetActualCharacter().jalbetiaBoosts.ActivateBoost("BoostXP", 30);
		// The boosts are locked by the flow tutorial until the first mission is won.
		PlayerAccount.Instance.playerGameState.firstMissionWon = true;
		Open(0);
		// Only the boost started above shows its running mark; clicking the idle BoostCoin opens
		// the shop on its boosts section.
		Assert.True(Engine.Find("Gui/MissionDetails/BoostXP/running").activeSelf);
		Assert.False(Engine.Find("Gui/MissionDetails/BoostCoin/running").activeSelf);
		Program.Run("click Gui/MissionDetails/BoostCoin");
		Assert.True(Shown("Shop"));
		Assert.True(Engine.Find("Gui/Shop").GetComponent<ShopScreen>().sections[ShopScreen.BoostsSection].activeSelf);
	}

	// Rank above MinRankReq (1) or level at least MinLevelReq (2).
	[Theory]
	[InlineData(1, 2, true)]
	[InlineData(2, 1, true)]
	public void RequirementIsLevelOrRank(int rank, int level, bool plays) {
		// Rank 1 with level 2 passes on level, rank 2 with level 1 on rank; both cases expect the
		// run, so the popup name read through ?. must be null.
		TestScene.New();
		PrimaryDone(0);
		PrimaryDone(1);
		CharacterProgress character = PlayerAccount.Instance.GetActualCharacter();
		character.Rank = rank;
		character.Level = level;
		Open(2);
		Play();
		Assert.Equal(plays, Shown("Game"));
		Assert.Equal(plays ? null : "TutoraMessageMissionDetails", GUI3DPopupManager.Instance.CurrentPopup?.name);
	}

	/// <summary>
	/// With only mission 0 done, row 2 is locked, grayed and its button image off, and clicking it
	/// leaves the list on screen with no details.
	/// </summary>
	[Fact]
	public void RowsAreLockedUntilThePreviousPrimaryObjectiveIsDone() {
		TestScene.New();
		PrimaryDone(0);
		List();
		Assert.False(Row(0).Locked.activeSelf);
		Assert.False(Row(1).Locked.activeSelf);
		Assert.True(Row(1).Active.activeSelf);
		Assert.True(Row(2).Locked.activeSelf);
		Assert.True(Row(2).BackgroundGrayLocked.activeSelf);
		Assert.False(Row(2).button2.image.enabled);
		Program.Run("click Gui/MissionSelector/Items/MissionButton(Clone)[2]/button2");
		Assert.True(Shown("MissionSelector"));
		Assert.False(Shown("MissionDetails"));
	}

	[Theory]
	[InlineData(JalbetiaTypes.FlyingKick, false)]
	[InlineData(JalbetiaTypes.BicycleKick, true)]
	public void SideQuestNeedsItsCharacter(JalbetiaTypes character, bool plays) {
		TestScene.New();
		LivesCount();
		PrimaryDone(0);
		PrimaryDone(1);
		PrimaryDone(2);
		// A second character with id 1 is created and made current; with mission 2's primary done
		// its side quest needs Bicycle Kick, so Flying Kick gets the SideQuest card, an error
		// popup and keeps its life.
		PlayerAccount.Instance.CreateCharacter(1, character);
		PlayerAccount.Instance.playerSettings.ActualCharId = 1;
		MissionDetailsScreen details = Open(2);
		Assert.Equal("Run 1000 meters", details.ObjectiveDescriptionTxt.text);
		Assert.Equal(plays ? "Normal" : "SideQuest", CardLayout(details));
		Play();
		Assert.Equal(plays, Shown("Game"));
		Assert.Equal(plays ? 4 : 5, LivesManager.Instance.ActualLives);
		if(!plays) {
			GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
			Assert.Equal("ErrorPopup", popup.name);
			Assert.Equal("Play this mission with Bicycle Kick.", popup.text.text);
		}
	}
}
