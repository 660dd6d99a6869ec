/*
 * Holds the flags and counters that tutorial evaluators poll, plus a string-keyed achievement
 * table. Serialize flattens everything into a Hashtable of plain bools and ints, but returns only
 * the inner table, while Deserialize expects the enclosing table; so for a round trip the caller
 * must store the result under "playerGameState". Achievements must be registered with
 * CreateAchievement before GetAchievementState is asked, while SetAchievementDone and Deserialize
 * add keys on their own. The Jalbetia to rank up travels as its int type and is rebuilt through
 * JalbetiaDefinitionsManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Tutorial flags, run counters and achievement states of the player, saved under "playerGameState".
/// </summary>
public class PlayerGameState {
	public bool allLocationsUnlocked;
	public bool boostPurchasedAlone;
	public bool boughtPowerUp;
	public bool buyPowerUp;
	public bool buyfreeCard;
	public bool changeCharacter;
	public bool firstMissionWon;
	public bool firstTimeSurvivalDeath;
	public bool jalbetiaCardRepeated;
	public bool jalbetiaRarity;
	public bool playerCapped;
	public bool rankUpPowerDone;
	public bool rankUpPowerFullAndCap;
	public bool showBoostTutorial;
	public bool sideQuest;
	public bool tutorialBoostDone;
	public bool tutorialBoostStarted;
	/// <summary>
	/// Running totals, each saved as an int and restored through Convert.ToInt32.
	/// </summary>
	public int metersAcum;
	public int ballionsAcum;
	public int monssisAcum;
	public int sideQuestAcum;
	public JalbetiaDefinition jalbetiaToRankUp;
	/// <summary>
	/// Keys map to done flags; only Serialize and Deserialize see the whole table.
	/// </summary>
	private Dictionary<string, bool> achievements = new Dictionary<string, bool>();

	/// <summary>
	/// Registering twice keeps the existing state, so calling this at every start never resets a
	/// done achievement.
	/// </summary>
	public void CreateAchievement(string key) {
		if (!achievements.ContainsKey(key)) {
			achievements.Add(key, false);
		}
	}

	/// <summary>
	/// Indexer assignment also adds an unregistered key, so CreateAchievement is not needed first.
	/// </summary>
	public void SetAchievementDone(string key) {
		achievements[key] = true;
	}

	/// <summary>
	/// An unregistered key throws KeyNotFoundException, unlike the setter above.
	/// </summary>
	public bool GetAchievementState(string key) {
		return achievements[key];
	}

	/// <summary>
	/// The guided flow (first mission, free card, boost, change of character) counts as done.
	/// </summary>
	public void MarkTutorialAsCompleted() {
		// Only these four flags change; tutorialBoostStarted, buyPowerUp and the counters stay as
		// they were.
		firstMissionWon = true;
		buyfreeCard = true;
		tutorialBoostDone = true;
		changeCharacter = true;
	}

	public Hashtable Serialize() {
		Hashtable result = new Hashtable();
		result["allLocationsUnlocked"] = allLocationsUnlocked;
		result["boostPurchasedAlone"] = boostPurchasedAlone;
		result["boughtPowerUp"] = boughtPowerUp;
		result["buyPowerUp"] = buyPowerUp;
		result["buyfreeCard"] = buyfreeCard;
		result["changeCharacter"] = changeCharacter;
		result["firstMissionWon"] = firstMissionWon;
		result["firstTimeSurvivalDeath"] = firstTimeSurvivalDeath;
		result["jalbetiaCardRepeated"] = jalbetiaCardRepeated;
		result["jalbetiaRarity"] = jalbetiaRarity;
		result["playerCapped"] = playerCapped;
		result["rankUpPowerDone"] = rankUpPowerDone;
		result["rankUpPowerFullAndCap"] = rankUpPowerFullAndCap;
		result["showBoostTutorial"] = showBoostTutorial;
		result["sideQuest"] = sideQuest;
		result["tutorialBoostDone"] = tutorialBoostDone;
		result["tutorialBoostStarted"] = tutorialBoostStarted;
		result["metersAcum"] = metersAcum;
		result["ballionsAcum"] = ballionsAcum;
		result["monssisAcum"] = monssisAcum;
		result["sideQuestAcum"] = sideQuestAcum;
		// Only the type is stored; the definition is looked up again on load.
		result["jalbetiaToRankUp"] = (int)jalbetiaToRankUp.jalbetiaType;
		// Nesting keeps achievement keys apart from the field keys of result, so an achievement
		// named "metersAcum" cannot overwrite the counter.
		Hashtable achievementsHT = new Hashtable();
		foreach (string key in achievements.Keys) {
			achievementsHT[key] = achievements[key];
		}
		result["achievements"] = achievementsHT;
		return result;
	}

	/// <summary>
	/// Reads the nested "playerGameState" table; a missing key keeps the current value.
	/// </summary>
	public void Deserialize(Hashtable ht) {
		if (ht.ContainsKey("playerGameState")) {
			Hashtable state = (Hashtable)ht["playerGameState"];
			// Each value goes through Convert, so a number that comes back as a double, such as
			// 12.0, still becomes the int 12, and a bool may arrive boxed in any convertible type.
			if (state.ContainsKey("allLocationsUnlocked")) { allLocationsUnlocked = Convert.ToBoolean(state["allLocationsUnlocked"]); }
			if (state.ContainsKey("boostPurchasedAlone")) { boostPurchasedAlone = Convert.ToBoolean(state["boostPurchasedAlone"]); }
			if (state.ContainsKey("boughtPowerUp")) { boughtPowerUp = Convert.ToBoolean(state["boughtPowerUp"]); }
			if (state.ContainsKey("buyPowerUp")) { buyPowerUp = Convert.ToBoolean(state["buyPowerUp"]); }
			if (state.ContainsKey("buyfreeCard")) { buyfreeCard = Convert.ToBoolean(state["buyfreeCard"]); }
			if (state.ContainsKey("changeCharacter")) { changeCharacter = Convert.ToBoolean(state["changeCharacter"]); }
			if (state.ContainsKey("firstMissionWon")) { firstMissionWon = Convert.ToBoolean(state["firstMissionWon"]); }
			if (state.ContainsKey("firstTimeSurvivalDeath")) { firstTimeSurvivalDeath = Convert.ToBoolean(state["firstTimeSurvivalDeath"]); }
			if (state.ContainsKey("jalbetiaCardRepeated")) { jalbetiaCardRepeated = Convert.ToBoolean(state["jalbetiaCardRepeated"]); }
			if (state.ContainsKey("jalbetiaRarity")) { jalbetiaRarity = Convert.ToBoolean(state["jalbetiaRarity"]); }
			if (state.ContainsKey("playerCapped")) { playerCapped = Convert.ToBoolean(state["playerCapped"]); }
			if (state.ContainsKey("rankUpPowerDone")) { rankUpPowerDone = Convert.ToBoolean(state["rankUpPowerDone"]); }
			if (state.ContainsKey("rankUpPowerFullAndCap")) { rankUpPowerFullAndCap = Convert.ToBoolean(state["rankUpPowerFullAndCap"]); }
			if (state.ContainsKey("showBoostTutorial")) { showBoostTutorial = Convert.ToBoolean(state["showBoostTutorial"]); }
			if (state.ContainsKey("sideQuest")) { sideQuest = Convert.ToBoolean(state["sideQuest"]); }
			if (state.ContainsKey("tutorialBoostDone")) { tutorialBoostDone = Convert.ToBoolean(state["tutorialBoostDone"]); }
			if (state.ContainsKey("tutorialBoostStarted")) { tutorialBoostStarted = Convert.ToBoolean(state["tutorialBoostStarted"]); }
			if (state.ContainsKey("metersAcum")) { metersAcum = Convert.ToInt32(state["metersAcum"]); }
			if (state.ContainsKey("ballionsAcum")) { ballionsAcum = Convert.ToInt32(state["ballionsAcum"]); }
			if (state.ContainsKey("monssisAcum")) { monssisAcum = Convert.ToInt32(state["monssisAcum"]); }
			if (state.ContainsKey("sideQuestAcum")) { sideQuestAcum = Convert.ToInt32(state["sideQuestAcum"]); }
			// The field gets whatever definition JalbetiaDefinitionsManager holds for that int,
			// through its singleton.
			if (state.ContainsKey("jalbetiaToRankUp")) { jalbetiaToRankUp = MonoBehaviorSingleton<JalbetiaDefinitionsManager>.Instance.GetJalbetiaDefinition(Convert.ToInt32(state["jalbetiaToRankUp"])); }
			if (state.ContainsKey("achievements")) {
				Hashtable achievementsHT = (Hashtable)state["achievements"];
				// Saved entries merge into the table: keys known only in memory keep their state,
				// and saved keys overwrite or add.
				foreach (string key in achievementsHT.Keys) {
					achievements[key] = Convert.ToBoolean(achievementsHT[key]);
				}
			}
		}
	}
}
