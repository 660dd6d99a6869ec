/*
 * Checks the character album, the character details screen and rank-up through UI commands. Hold
 * gives the player a character, Capped makes the current one ready to rank up, and Details opens a
 * card from the album. Cards live in two rows: types from Volley onward sit in Row1, the rest in
 * Row0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CharactersTests {

	const string Row0 = "Gui/Album/Scroll/Content/Row0/";
	const string Row1 = "Gui/Album/Scroll/Content/Row1/";

	static PlayerAccount Account { get { return PlayerAccount.Instance; } }

	static CharacterProgress Hold(JalbetiaTypes type) {
		// The numeric value of the type is used as the character's id.
		Account.CreateCharacter((int)type, type, false);
		return Account.GetCharacterByType(type);
	}

	static Card CardOf(string slot) {
		GameObject card = Engine.Find(slot + "/Slot/Card(Clone)");
		// An empty slot has no card clone and gives null.
		return card ? card.GetComponent<Card>() : null;
	}

	static string Text(string path) {
		return Engine.Find(path).GetComponent<GUI3DText>().text;
	}

	static void Details(JalbetiaTypes type) {
		Program.Run("transition ToAlbum");
		Program.Run("click " + (type >= JalbetiaTypes.Volley ? Row1 : Row0) + type + "/Slot/Card(Clone)");
	}

	/// <summary>
	/// Level 20 and capped is the state in which rank-up is offered; cards sets how many cards the
	/// character already holds.
	/// </summary>
	static CharacterProgress Capped(int cards) {
		CharacterProgress c = Account.GetActualCharacter();
		c.IsCapped = true;
		c.Level = 20;
		c.CardsCount = cards;
		return c;
	}

	[Fact]
	public void AlbumShowsHeldCardsAndTheTutorialHighlights() {
		TestScene.New();
		Hold(JalbetiaTypes.Volley);
		Program.Run("transition ToAlbum");
		Assert.NotNull(CardOf(Row0 + "FlyingKick"));
		Assert.Null(CardOf(Row0 + "BicycleKick"));
		Assert.Equal("Flying Kick", Text(Row0 + "FlyingKick/Slot/Card(Clone)/nameTxt"));
		// During the tutorial the current character's card is disabled, and the newly held Volley
		// card pulses to draw attention.
		Assert.Equal("Disabled", CardOf(Row0 + "FlyingKick").layout.CurrentLayout);
		Assert.True(CardOf(Row1 + "Volley").GetComponent<OscillateScale>().enabled);
		Program.Run("transition back");
		Program.Run("transition ToAlbum");
		// Leaving the album and opening it again must not add a second card to the slot.
		Assert.Single(Engine.Find(Row0 + "FlyingKick/Slot").GetComponentsInChildren<Card>());

		TestScene.New();
		Account.playerGameState.MarkTutorialAsCompleted();
		Account.playerGameState.rankUpPowerDone = false;
		Account.playerGameState.rankUpPowerFullAndCap = true;
		Hold(JalbetiaTypes.Volley);
		Account.playerGameState.jalbetiaToRankUp = Account.GetCharacterByType(JalbetiaTypes.Volley).jalbetiaDefinition;
		Program.Run("transition ToAlbum");
		// With a rank-up pending after the tutorial, other cards cannot be clicked, and the album
		// scrolls within 3 seconds so that Row1 sits 300 units below the scroll top, within 1
		// unit.
		Assert.False(CardOf(Row0 + "FlyingKick").button.interactable);
		Assert.True(CardOf(Row1 + "Volley").GetComponent<OscillateRotation>().enabled);
		Program.Run("wait 3");
		Assert.Equal(Engine.Find("Gui/Album/Scroll").transform.position.y - 300, Engine.Find(Row1.TrimEnd('/')).transform.position.y, 1);
	}

	[Fact]
	public void DetailsShowTheCharacterAndRankFourHasTheMaxLayout() {
		TestScene.New();
		Account.playerGameState.MarkTutorialAsCompleted();
		CharacterProgress c = Hold(JalbetiaTypes.BicycleKick);
		c.Rank = 3;
		c.XP = 50;
		Details(JalbetiaTypes.BicycleKick);
		Assert.NotNull(Engine.Find("Managers/Background3DEnabler/Model/BicycleKick"));
		Assert.Equal("Bicycle Kick", Text("Gui/CharacterDetails/characterNameTxt"));
		Assert.Equal("1 8", Text("Gui/CharacterDetails/rankUpPowerTxt"));
		// Stars follow the rank: at rank 3, Star2 shows and Star3 does not.
		Assert.True(Engine.Find("Gui/CharacterDetails/Star2").activeSelf);
		Assert.False(Engine.Find("Gui/CharacterDetails/Star3").activeSelf);
		Assert.Equal("RankUp", Engine.Find("Gui/CharacterDetails/Layout").GetComponent<GUI3DLayout>().CurrentLayout);
		Program.Run("click Gui/CharacterDetails/Layout/RankUp/RankUp");
		// An uncapped character cannot rank up yet, so the button opens an error popup.
		Assert.Equal("ErrorPopup", GUI3DPopupManager.Instance.CurrentPopup.name);

		TestScene.New();
		Account.playerGameState.MarkTutorialAsCompleted();
		Account.GetActualCharacter().Rank = 4;
		Details(JalbetiaTypes.FlyingKick);
		Assert.Equal("MaxRank", Engine.Find("Gui/CharacterDetails/Layout").GetComponent<GUI3DLayout>().CurrentLayout);
		// At rank 4 the details show MaxRank, and the rank-up button cannot be clicked, so the
		// command throws.
		Assert.Throws<Exception>(() => Program.Run("click Gui/CharacterDetails/Layout/RankUp/RankUp"));
	}

	[Fact]
	public void SelectMakesTheShownCharacterCurrentAndTheMenuModelFollows() {
		TestScene.New();
		Account.playerGameState.MarkTutorialAsCompleted();
		Hold(JalbetiaTypes.BicycleKick);
		Details(JalbetiaTypes.BicycleKick);
		Program.Run("click Gui/CharacterDetails/Select");
		Program.Run("transition MainMenu");
		Assert.NotNull(Engine.Find("Managers/Background3DEnabler/Model/BicycleKick"));
		// The selection is saved, and after a restart the menu model is again the selected
		// character.
		TestScene.Restart();
		Assert.Equal(JalbetiaTypes.BicycleKick, Account.GetActualCharacter().jalbetiaDefinition.jalbetiaType);
		Assert.NotNull(Engine.Find("Managers/Background3DEnabler/Model/BicycleKick"));
	}

	[Fact]
	public void RankUpPaysCoinsOrGemsRaisesTheRankAndPlaysThePowerUp() {
		TestScene.New();
		Account.playerGameState.MarkTutorialAsCompleted();
		Account.playerGameState.rankUpPowerDone = true;
		CharacterProgress c = Capped(3);
		Details(JalbetiaTypes.FlyingKick);
		Details(JalbetiaTypes.FlyingKick);
		Program.Run("click Gui/CharacterDetails/Layout/RankUp/RankUp");
		Program.Run("click Popups/CharacterDetailPopup/Layout/RankUpCoins/Coins");
		// With no coins the coin option opens NotEnoughCoins.
		Assert.Equal("NotEnoughCoins", GUI3DPopupManager.Instance.CurrentPopup.name);
		Program.Run("close Cancel");
		Account.GetWallet().SoftCash = 1100;
		Program.Run("click Popups/CharacterDetailPopup/Layout/RankUpCoins/Coins");
		// With 1100 coins, rank-up costs 500 and spends 2 of the 3 cards. It raises the rank to 2
		// and the cap to 30, and sets the level back to 1.
		Assert.Equal(new[] { 2, 30, 1, 1, 100 }, new[] { c.Rank, c.LevelCap, c.Level, c.CardsCount, Account.GetWallet().SoftCash - 500 });
		Assert.True(Engine.Find("Gui/CharacterDetails/Star1").activeSelf);
		Assert.NotNull(Engine.Find("Managers/Background3DEnabler/Model/FlyingKick").GetComponent<JalbetiaPowerUp>());
		Assert.Equal("powerup", Engine.Find("Managers/Background3DEnabler/Model/FlyingKick").GetComponent<Animator>().lastTrigger);
		Assert.True(Engine.Find("Managers/EffectsFactory/LevelUpEffectNeo").activeSelf);
	}

	[Fact]
	public void MenuCharacterSalutesOnClickNeverTheSameTwiceInARow() {
		TestScene.New();
		Animator animator = Engine.Find("Managers/Background3DEnabler/Model/FlyingKick").GetComponent<Animator>();
		Assert.Null(animator.lastTrigger);
		Program.Run("click Managers/Background3DEnabler/Model");
		List<string> salutes = new List<string> { animator.lastTrigger };
		// Clearing lastTrigger after every read makes each new trigger count exactly once over the
		// 900 frames.
		animator.lastTrigger = null;
		for(int i = 0; i < 900; i++) {
			Program.Frames(1);
			if(animator.lastTrigger != null) {
				salutes.Add(animator.lastTrigger);
				animator.lastTrigger = null;
			}
		}
		Assert.True(salutes.Count > 3);
		for(int i = 0; i < salutes.Count; i++) {
			Assert.StartsWith("salute", salutes[i]);
			Assert.True(i == 0 || salutes[i] != salutes[i - 1]);
		}
	}

	[Fact]
	public void RankUpWithMissingCardsCostsGemsPerCardAndClearsThem() {
		TestScene.New();
		Account.playerGameState.MarkTutorialAsCompleted();
		CharacterProgress c = Capped(1);
		Account.GetWallet().HardCash = 10;
		Details(JalbetiaTypes.FlyingKick);
		Program.Run("click Gui/CharacterDetails/Layout/RankUp/RankUp");
		Assert.Equal("10", Text("Popups/CharacterDetailPopup/Layout/RankUpGems/Price"));
		Program.Run("click Popups/CharacterDetailPopup/Layout/RankUpGems/Gems");
		// With only 1 card, the price is 10 gems. Paying uses all 10 gems, clears the card count
		// and still raises the rank.
		Assert.Equal(new[] { 2, 0, 0 }, new[] { c.Rank, c.CardsCount, Account.GetWallet().HardCash });
	}

	[Fact]
	public void MenuCharacterShowsOnlyInTheListedStates() {
		TestScene.New();
		GameObject background = Engine.Find("Managers/Background3DEnabler");
		Assert.True(background.activeSelf);
		Assert.Equal(JalbetiaMenuCamera.State.MainMenu, Engine.Find("Managers/JalbetiaMenuCamera").GetComponent<JalbetiaMenuCamera>().state);
		foreach(string state in new[] { "ToShop", "ToAlbum" }) {
			Program.Run("transition " + state);
			// The 3D menu background is hidden in the shop and album, and shown again with the
			// camera in its CharacterDetails state.
			Assert.False(background.activeSelf);
		}
		Program.Run("transition ToCharacterDetails");
		Assert.True(background.activeSelf);
		Assert.Equal(JalbetiaMenuCamera.State.CharacterDetails, Engine.Find("Managers/JalbetiaMenuCamera").GetComponent<JalbetiaMenuCamera>().state);
	}
}
