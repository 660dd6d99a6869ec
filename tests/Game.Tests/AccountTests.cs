/*
 * Exercises the saved account and the lives system through the test scene. Each test builds a
 * fresh scene with TestScene.New, changes the PlayerAccount and LivesManager singletons, and calls
 * Save. It then either decodes the raw save with SavedData or rebuilds the scene with
 * TestScene.Restart to check what was loaded. Canon lets two decoded saves be compared whole,
 * since table key order is not fixed.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AccountTests {

	/// <summary>
	/// Both properties read Instance on every use instead of caching it, so they follow whatever
	/// singleton exists after a restart.
	/// </summary>
	static PlayerAccount Account { get { return PlayerAccount.Instance; } }
	static LivesManager Lives { get { return LivesManager.Instance; } }

	/// <summary>
	/// Undoes the save format in three steps: read the PlayerPrefs string under "data", decode the
	/// Base64 text to JSON, and parse that JSON into a Hashtable whose top-level keys are parts
	/// such as playerSettings and characterProgress.
	/// </summary>
	static Hashtable SavedData() {
		return (Hashtable) MiniJSON.jsonDecode(StringUtil.DecodeFrom64(PlayerPrefs.GetString("data")));
	}

	// A table as sorted text, so two saves compare whatever their key order.
	static string Canon(object o) {
		if(o is Hashtable) {
			Hashtable h = (Hashtable) o;
			// Keys are sorted ordinally and each value is rendered recursively, so
			// {b:1,a:{d:2,c:3}} and {a:{c:3,d:2},b:1} both give "{a:{c:3,d:2},b:1}".
			return "{" + string.Join(",", h.Keys.Cast<string>().OrderBy(k => k, StringComparer.Ordinal).Select(k => k + ":" + Canon(h[k]))) + "}";
		}
		if(o is ArrayList) {
			// List order is kept as it is, because entries such as characters are positional and a
			// reordering should count as a difference.
			return "[" + string.Join(",", ((ArrayList) o).Cast<object>().Select(Canon)) + "]";
		}
		// Leaves use the invariant culture, so 0.25 prints with a dot under any current culture; a
		// null leaf becomes an empty string.
		return Convert.ToString(o, CultureInfo.InvariantCulture);
	}

	[Fact]
	public void FirstStartGivesTheDefaultsSavedAsBase64Json() {
		// A first start is expected to give one FlyingKick character, locations 0 and 1 open with
		// mission 0 of location 0, an empty wallet and five lives.
		TestScene.New();
		Assert.True(Account.IsReady);
		CharacterProgress c = Account.GetActualCharacter();
		Assert.Equal(JalbetiaTypes.FlyingKick, c.jalbetiaDefinition.jalbetiaType);
		Assert.Equal(1, Account.GetCharactersCount());
		Assert.NotNull(Account.GetLocationProgress(0).GetMissionProgress(0));
		Assert.NotNull(Account.GetLocationProgress(1));
		Assert.Equal(2, Account.GetLocationsUnlocked());
		Assert.Equal(0, Account.GetWallet().SoftCash);
		Assert.Equal(0, Account.GetWallet().HardCash);
		Assert.Equal(5, Lives.ActualLives);
		Assert.True(Lives.canPlay);

		// The defaults must already be written to the save, with the same session count as in
		// memory and exactly one character entry, and not only held in memory.
		Hashtable saved = SavedData();
		Assert.Equal(Account.playerSettings.contSessions, Convert.ToInt32(((Hashtable) saved["playerSettings"])["contSessions"]));
		Assert.Single((ArrayList) saved["characterProgress"]);

		string id = Account.GetPlayerUniqueId();
		// The unique id is the SHA-256 hash of the device id.
		Assert.Equal(Hasher.HashBySHA256(JalbetiaGamesSDK.Utils.GetDeviceUniqueId()), id);
	}

	[Fact]
	public void RestartLoadsTheSaveAndCountsTheSession() {
		TestScene.New();
		// The character id passed here is the numeric value of its type, and SetActualCharId below
		// selects it by the same number.
		Account.CreateCharacter((int) JalbetiaTypes.BicycleKick, JalbetiaTypes.BicycleKick, false);
		Account.CreateMission(1, 0, false);
		Account.SetActualCharId((int) JalbetiaTypes.BicycleKick);
		Account.AddSoftCash(300);
		Account.AddHardCash(7);
		Account.playerGameState.firstTimeSurvivalDeath = true;
		Account.playerSettings.Lifes = 3;
		// The next life is due a minute from now, so the refill at reload adds nothing and the
		// saved count of 3 comes back unchanged.
		Account.playerSettings.NextDateGainLive = DateTime.Now.AddMinutes(1);
		Account.Save();
		string uniqueId = Account.GetPlayerUniqueId();
		int sessions = Account.playerSettings.contSessions;

		TestScene.Restart();
		Assert.True(Account.IsReady);
		// Each restart counts one more session.
		Assert.Equal(sessions + 1, Account.playerSettings.contSessions);
		Assert.Equal(uniqueId, Account.playerSettings.UniqueId);
		Assert.Equal(JalbetiaTypes.BicycleKick, Account.GetActualCharacter().jalbetiaDefinition.jalbetiaType);
		Assert.Equal(RarityTypes.Normal, Account.GetActualCharacter().jalbetiaDefinition.rarity);
		Assert.Equal(2, Account.GetCharactersCount());
		Assert.NotNull(Account.GetLocationProgress(1).GetMissionProgress(0));
		Assert.Equal(300, Account.GetWallet().SoftCash);
		Assert.Equal(7, Account.GetWallet().HardCash);
		Assert.True(Account.playerGameState.firstTimeSurvivalDeath);
		// LoadDone reached LivesManager and the tutorial evaluators: the saved count is used, and
		// a flag already saved starts no step.
		Assert.Equal(3, Lives.ActualLives);
		// A completed tutorial flag from the save must keep every flow step from starting.
		FlowTutorialManager.Instance.Check();
		Assert.Equal(FlowStates.None, FlowTutorialManager.Instance.actualState);
	}

	[Fact]
	public void TheAccountWaitsForAServerThatComesLater() {
		TestScene.New();
		// The account is created alone after Engine.Reset, and one frame passes with no server
		// present. Only then is the server added, and two further frames are allowed for the
		// account to find it and become ready.
		Engine.Reset();
		new GameObject("PlayerAccount").AddComponent<PlayerAccount>();
		Engine.Step(1f / 30f);
		new GameObject("EarthRushServer").AddComponent<EarthRushServer>();
		Engine.Step(1f / 30f);
		Engine.Step(1f / 30f);
		Assert.True(Account.IsReady);
	}

	[Fact]
	public void SavedDatesReadBackAfterTheRegionChanges() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		try {
			// The save is written under a month-first culture and read back under a day-first one.
			// Day and month are both 12 or less here, so parsing with the wrong culture would give
			// a different valid date instead of an error.
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			TestScene.New();
			DateTime revive = new DateTime(2026, 6, 7, 20, 9, 10);
			Account.playerSettings.LastReviveByWatchAdDate = revive;
			Account.GetActualCharacter().jalbetiaBoosts.ActivateBoost("BoostXP", 30f);
			string id;
			// The expiry text is parsed with the invariant culture on both sides, so the
			// comparison itself does not depend on the current culture.
			DateTime expiry = Convert.ToDateTime(Account.GetActualCharacter().jalbetiaBoosts.BoostExpireTime("BoostXP", out id), CultureInfo.InvariantCulture);
			Account.Save();

			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			TestScene.Restart();
			Assert.True(Account.IsReady);
			Assert.Equal(revive, Account.playerSettings.LastReviveByWatchAdDate);
			Assert.Equal(expiry, Convert.ToDateTime(Account.GetActualCharacter().jalbetiaBoosts.BoostExpireTime("BoostXP", out id), CultureInfo.InvariantCulture));
		} finally {
			// The caller's culture is restored even when an assertion fails, so other tests run
			// unaffected.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void EmptyOrBrokenSaveGivesFreshDefaults() {
		TestScene.New();
		Account.AddSoftCash(50);
		// A save that is not Base64 must not stop the start. Defaults replace it, which drops the
		// 50 coins.
		PlayerPrefs.SetString("data", "not base64!");
		TestScene.Restart();
		Assert.Equal(0, Account.GetWallet().SoftCash);
		Assert.Equal(JalbetiaTypes.FlyingKick, Account.GetActualCharacter().jalbetiaDefinition.jalbetiaType);

		Account.AddSoftCash(50);
		// An empty save is expected to fall back to the same defaults.
		PlayerPrefs.SetString("data", "");
		TestScene.Restart();
		Assert.Equal(0, Account.GetWallet().SoftCash);
		Assert.Equal(2, Account.GetLocationsUnlocked());
	}

	[Fact]
	public void PlaysConsumeLivesUntilNoneAreLeft() {
		TestScene.New();
		// While changeCharacter is false, a play costs no life; the count stays at 5.
		Lives.LifeConsumed();
		Assert.Equal(5, Lives.ActualLives);

		Account.playerGameState.changeCharacter = true;
		Lives.LifeConsumed();
		Assert.Equal(4, Lives.ActualLives);
		Assert.Equal(4, Account.playerSettings.Lifes);
		// Spending a life starts a wait of two minutes for the next one.
		Assert.InRange(Lives.timeNextLife, DateTime.Now.AddMinutes(1.9), DateTime.Now.AddMinutes(2));
		for(int i = 0; i < 4; i++) {
			Lives.LifeConsumed();
		}
		Assert.Equal(0, Lives.ActualLives);
		// At zero lives the player cannot play. One added life is enough to play again.
		Assert.False(Lives.canPlay);

		Lives.AddLife(1);
		Assert.True(Lives.canPlay);
		Assert.Equal(1, Lives.ActualLives);
		Lives.AddLife(10);
		// AddLife stops at five: 1 + 10 still gives 5.
		Assert.Equal(5, Lives.ActualLives);
		Lives.LifeConsumed();
		// ResetLives refills to five and writes the count through to the player settings as well.
		Lives.ResetLives();
		Assert.Equal(5, Lives.ActualLives);
		Assert.Equal(5, Account.playerSettings.Lifes);
	}

	[Fact]
	public void ALifeComesBackWhenItsTimeIsDue() {
		TestScene.New();
		Account.playerGameState.changeCharacter = true;
		Lives.LifeConsumed();
		Lives.LifeConsumed();
		// Moving the due time into the past lets the next frame's check hand back one life (3 → 4)
		// and start a new two-minute wait.
		Lives.timeNextLife = DateTime.Now.AddSeconds(-1);
		TestScene.Frames(1);
		Assert.Equal(4, Lives.ActualLives);
		Assert.Equal(4, Account.playerSettings.Lifes);
		Assert.InRange(Lives.timeNextLife, DateTime.Now.AddMinutes(1.9), DateTime.Now.AddMinutes(2));
	}

	[Fact]
	public void RefillCountsEveryIntervalPassedWhileClosed() {
		TestScene.New();
		DateTime due = DateTime.Now.AddMinutes(-5);
		// Sub-second ticks are cut off so the exact equality checked after the save round trip
		// does not depend on fractions of a second.
		due = due.AddTicks(-(due.Ticks % TimeSpan.TicksPerSecond));
		Account.playerSettings.Lifes = 1;
		Account.playerSettings.NextDateGainLive = due;
		Account.Save();

		// Due 5, 3 and 1 minutes ago; the next one comes in a minute.
		TestScene.Restart();
		Assert.Equal(4, Lives.ActualLives);
		// Starting from 1 life, three intervals are due, which gives 1 + 3 = 4 lives. The next
		// life is then due + 3 × 2 minutes.
		Assert.Equal(due.AddMinutes(6), Lives.timeNextLife);

		Account.playerSettings.Lifes = 3;
		// Twenty minutes cover ten intervals but only two lives are missing. The count stops at 5,
		// and a full count leaves no timer, shown as DateTime.MinValue.
		Account.playerSettings.NextDateGainLive = DateTime.Now.AddMinutes(-20);
		Account.Save();
		TestScene.Restart();
		Assert.Equal(5, Lives.ActualLives);
		Assert.Equal(DateTime.MinValue, Lives.timeNextLife);
		Assert.True(Lives.canPlay);
	}

	[Fact]
	public void ABoughtBoostIsStoredWithItsExpiryAndExtends() {
		TestScene.New();
		Account.AddSoftCash(100);
		// Buying the XP boost for 40 soft cash with 30 minutes takes the wallet from 100 to 60 and
		// adds one enabled boost that expires about 30 minutes from now.
		Account.PurchaseBundle(ShopItemType.BoostXP.ToString(), 40, PlayerAccount.CashTypes.Soft, 30f);
		Assert.Equal(60, Account.GetWallet().SoftCash);
		BoostView boost = Account.GetActualCharacter().jalbetiaBoosts.GetEnabledBoosts().Single();
		Assert.Equal("BoostXP", boost.id);
		DateTime expiry = Convert.ToDateTime(boost.timeExpire);
		Assert.InRange(expiry, DateTime.Now.AddMinutes(29.9), DateTime.Now.AddMinutes(30));

		// Buying the same boost again extends its current expiry by 30 minutes instead of counting
		// from now, and the longer expiry survives the restart.
		Account.PurchaseBundle(ShopItemType.BoostXP.ToString(), 0, PlayerAccount.CashTypes.Soft, 30f);
		TestScene.Restart();
		string id;
		string stored = Account.GetActualCharacter().jalbetiaBoosts.BoostExpireTime("BoostXP", out id);
		Assert.Equal("BoostXP", id);
		Assert.Equal(expiry.AddMinutes(30), Convert.ToDateTime(stored));
	}

	[Fact]
	public void StartGameSetsTheMultipliersFromTheRank() {
		TestScene.New();
		BoostManager.Instance.StartGame();
		// Without a boost the XP multiplier is 1. With an XP boost at rank 2, the test expects
		// 1.6.
		Assert.Equal(1f, BoostManager.Instance.MultiplierXP);

		Account.GetActualCharacter().jalbetiaBoosts.BoostPruchased("BoostXP", 30f);
		Account.GetActualCharacter().Rank = 2;
		BoostManager.Instance.StartGame();
		Assert.Equal(1.6f, BoostManager.Instance.MultiplierXP);
	}

	[Fact]
	public void AnExpiredBoostIsRemovedAndTheBoostFinishedPopupOpens() {
		TestScene.New();
		JalbetiaBoosts boosts = Account.GetActualCharacter().jalbetiaBoosts;
		// A duration of -1 minute makes the boost already expired when it is added.
		boosts.ActivateBoost("BoostCoin", -1f);
		Program.Run("transition ToGame");
		Assert.Equal(GameLogic.GameState.InGame, GameLogic.Instance.CurrentState);
		// During a run the boosts are checked once a second.
		TestScene.Frames(31);
		Assert.Empty(boosts.GetEnabledBoosts());
		Assert.Equal("BoostFinished", GUI3DPopupManager.Instance.CurrentPopup.name);
		// The character's saved boosts table is empty, so the removal was also written to the
		// save.
		Assert.Empty(((Hashtable) ((Hashtable) ((ArrayList) SavedData()["characterProgress"])[0])["jalbetiaBoosts"]).Keys);

		boosts.ActivateBoost("BoostXP", -1f);
		string id;
		// Outside a run, an expired boost gives an empty expiry and is not listed as enabled.
		Assert.Equal(string.Empty, boosts.BoostExpireTime("BoostXP", out id));
		Assert.Empty(boosts.GetEnabledBoosts());
	}

	[Fact]
	public void EverySavedPartSurvivesARestart() {
		TestScene.New();
		PlayerGameState g = Account.playerGameState;
		// Every public bool field of PlayerGameState is set alternately true and false, so a flag
		// that is lost or swapped on reload changes the saved text.
		FieldInfo[] flags = typeof(PlayerGameState).GetFields().Where(f => f.FieldType == typeof(bool)).ToArray();
		for(int i = 0; i < flags.Length; i++) {
			flags[i].SetValue(g, i % 2 == 0);
		}
		g.MarkTutorialAsCompleted();
		g.metersAcum = 11;
		g.ballionsAcum = 12;
		g.monssisAcum = 13;
		g.sideQuestAcum = 14;
		// The pending rank-up is stored as a character definition and must come back as the same
		// type.
		g.jalbetiaToRankUp = JalbetiaDefinitionsManager.Instance.GetJalbetiaDefinition(JalbetiaTypes.Volley);
		g.CreateAchievement("first");
		g.CreateAchievement("second");
		g.SetAchievementDone("second");

		Account.AddSoftCash(123);
		Account.AddHardCash(45);
		PlayerAccountSettings p = Account.playerSettings;
		p.ActualLocationID = 1;
		p.MaxScoreSurvival = 99;
		p.MusicVolume = 0.25f;
		p.RatedApp = true;
		p.AddShopItems("PowerUpMagnet", 3);
		p.NextDateGainLive = new DateTime(2030, 1, 2, 3, 4, 5);
		p.LastReviveByWatchAdDate = new DateTime(2020, 6, 7, 8, 9, 10);
		p.ReviveByWatchAdCount = 2;
		p.UniqueId = "someone";

		Account.CreateCharacter((int) JalbetiaTypes.ScorpionKick, JalbetiaTypes.ScorpionKick, false);
		CharacterProgress c = Account.GetCharacterByType(JalbetiaTypes.ScorpionKick);
		c.Level = 7;
		c.Rank = 2;
		c.XP = 40;
		c.LevelCap = 30;
		c.IsCapped = true;
		c.CardsCount = 3;
		c.TotalCardsCount = 4;
		c.jalbetiaBoosts.ActivateBoost("BoostCoin", 30f);
		Account.GetLocationProgress(0).GetMissionProgress(0).PrimaryObjective = true;
		Account.GetLocationProgress(0).lastMissionIdPlayed = 0;
		Account.facebookData.Name = "Ana";
		Account.facebookData.MinAge = 18;
		Account.Save();
		// This snapshot is taken before the restart and compared below with a save made after it.
		Hashtable before = SavedData();

		TestScene.Restart();
		// The definition, and with it the rarity, is rebuilt from the saved type on load.
		Assert.Equal(RarityTypes.Legendary, Account.GetCharacterByType(JalbetiaTypes.ScorpionKick).jalbetiaDefinition.rarity);
		Assert.Equal(JalbetiaTypes.Volley, Account.playerGameState.jalbetiaToRankUp.jalbetiaType);
		Assert.True(Account.playerGameState.GetAchievementState("second"));
		// The save written after the restart must equal the earlier one in every part except
		// contSessions, which the restart itself raised by one.
		Account.Save();
		Hashtable after = SavedData();
		((Hashtable) before["playerSettings"]).Remove("contSessions");
		((Hashtable) after["playerSettings"]).Remove("contSessions");
		Assert.Equal(Canon(before), Canon(after));
	}
}
