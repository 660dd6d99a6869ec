/*
 * Holds one player's saved account state: selected character, location and mission, rating and
 * payment flags, lives, volumes, session counters, ad-revive data and shop item amounts. FillData
 * sets the defaults for a new account. Serialize flattens the fields into a Hashtable keyed by
 * field name, with the inventory nested under "inventory". Deserialize reads the same keys, but
 * from a table nested under "playerSettings" in the table it is given. The Set methods change one
 * value and then call Save on the shared PlayerAccount instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

public class PlayerAccountSettings {
	private int actualCharId;
	private int actualLocationId;
	private int actualMissionId;
	public int lastLocationIDPlayed;
	private bool appOpenedByFirstTime;
	/// <summary>
	/// Amount owned per shop item, keyed by item id string. FillData seeds every PowerUpTypes name
	/// with 0, AddShopItems changes counts, and the whole map is written and read under
	/// "inventory".
	/// </summary>
	public Dictionary<string,int> shopItemsAmount = new Dictionary<string, int>();
	private bool ratedApp;
	private bool rateAppDontAskAgain;
	private int maxScoreSurvival;
	private bool isAPayingUser;
    private string uniqueId;
    private int lifes;
    private DateTime nextDateGainLive;
    private float soundVolume; //0 == off, and its 0 to 1.
    private float musicVolume; //0 == off, and its 0 to 1.
	public bool connectFBNeverShow;
	public int contSessions;
    /// <summary>
    /// Revive-by-ad counter and its date are only stored and restored here; FillData leaves them at
    /// 0 and DateTime.MinValue on a new object.
    /// </summary>
    private int reviveByWatchAdCount;
    private DateTime lastReviveByWatchAdDate;
	public int contMissionSessions;
	public int contSurvivalSessions;

    public int ActualCharId {
		get { return actualCharId; }
		set {  actualCharId = value; }
	}
	
    public int ActualLocationID {
		get { return actualLocationId; }
		set {  actualLocationId = value; }
	}

	public int ActualMissionID {
		get { return actualMissionId; }
		set { actualMissionId = value; }
	}
	
    public bool AppOpenedByFirstTime {
		get { return appOpenedByFirstTime;}
		set { appOpenedByFirstTime = value; }
	}

    public bool RatedApp {
		get { return ratedApp; }
		set { ratedApp = value; }
	}

    public bool RateAppDontAskAgain {
		get{ return rateAppDontAskAgain; }
		set { rateAppDontAskAgain = value; }
	}
	
    public int MaxScoreSurvival {
		get { return maxScoreSurvival; }
		set { maxScoreSurvival = value; }
	}

    public bool IsAPayingUser {
		get { return isAPayingUser; }
		set { isAPayingUser = value; }
	}

    public string UniqueId {
		get { return uniqueId; }
		set { uniqueId = value; }
	}

    public int Lifes {
		get { return lifes; }
		set { lifes = value; }
	}

    public DateTime NextDateGainLive {
		get { return nextDateGainLive; }
		set { nextDateGainLive = value; }
	}

    public float SoundVolume {
		get { return soundVolume; }
		set { soundVolume = value; }
	}

    public float MusicVolume {
		get { return musicVolume; }
		set { musicVolume = value; }
	}

    public int ReviveByWatchAdCount {
        get { return reviveByWatchAdCount; }
        set { reviveByWatchAdCount = value; }
    }

    public DateTime LastReviveByWatchAdDate {
        get { return lastReviveByWatchAdDate; }
        set { lastReviveByWatchAdDate = value; }
    }

	/// <summary>
	/// Sets defaults for a fresh account. Lives start at the "MaxLifes" setting from the settings
	/// master list, and contSessions starts at 1, not 0. ratedApp, rateAppDontAskAgain,
	/// maxScoreSurvival, isAPayingUser and both dates are not set here, so they keep whatever
	/// values they had before.
	/// </summary>
	public void FillData(){
		actualCharId = 0;
		actualLocationId = 0;
		actualMissionId = 0;
		lastLocationIDPlayed = 1;
		appOpenedByFirstTime = true;
        uniqueId = string.Empty;
        lifes = MasterList<SettingsMasterList,SettingEntry>.Instance.GetEntryById("MaxLifes").IntValue;
        soundVolume = 1;
        musicVolume = 1;
		connectFBNeverShow = false;
		contSessions = 1;
		contMissionSessions = 0;
		contSurvivalSessions = 0;
		// Each PowerUpTypes value is keyed by its enum name, and the assignment overwrites any
		// amount already held, so calling FillData after a load resets those items to 0.
		foreach (PowerUpTypes powerUp in Enum.GetValues(typeof(PowerUpTypes))) {
			shopItemsAmount[powerUp.ToString()] = 0;
		}
		
	}
	
	/// <summary>
	/// Each key matches the field name, and Deserialize reads back exactly these keys, so renaming
	/// one on only one side loses that value on load.
	/// </summary>
	public Hashtable Serialize(){
		Hashtable result = new Hashtable();
		result["actualCharId"] = actualCharId;
		result["actualLocationId"] = actualLocationId;
		result["actualMissionId"] = actualMissionId;
		result["appOpenedByFirstTime"] = appOpenedByFirstTime;
		result["ratedApp"] = ratedApp;
		result["rateAppDontAskAgain"] = rateAppDontAskAgain;
		result["isAPayingUser"] = isAPayingUser;
		result["maxScoreSurvival"] = maxScoreSurvival;
        result["uniqueId"] = uniqueId;
        result["lifes"] = lifes;
        // Dates are stored as culture-invariant text and read back the same way in Deserialize.
        result["nextDateGainLive"] = nextDateGainLive.ToString(CultureInfo.InvariantCulture);
        result["soundVolume"] = soundVolume;
        result["musicVolume"] = musicVolume;
		result["connectFBNeverShow"] = connectFBNeverShow;
		result["contSessions"] = contSessions;
        result["reviveByWatchAdCount"] = reviveByWatchAdCount;
        result["lastReviveByWatchAdDate"] = lastReviveByWatchAdDate.ToString(CultureInfo.InvariantCulture);
		result["contMissionSessions"] = contMissionSessions;
		result["contSurvivalSessions"] = contSurvivalSessions;
		result["lastLocationIDPlayed"] = lastLocationIDPlayed;

		// The inventory is copied entry by entry into a new Hashtable, so later changes to
		// shopItemsAmount do not alter a table that was already returned.
		Hashtable shopItemsHT = new Hashtable();
		foreach (string key in shopItemsAmount.Keys) {
			shopItemsHT[key] = shopItemsAmount[key];
		}
		result["inventory"]=shopItemsHT;
        return result;
	}
	
	/// <summary>
	/// Does nothing unless the given table holds "playerSettings". Each key is optional, and a
	/// missing key leaves the field at its current value, so defaults from FillData survive loading
	/// an older save. Convert accepts any convertible value, so a number that arrives as long or
	/// double still reads back into an int or float field.
	/// </summary>
	public void Deserialize(Hashtable ht){
		if (ht.ContainsKey("playerSettings")) {
			Hashtable playerSettings = (Hashtable)ht["playerSettings"];
			
            if (playerSettings.ContainsKey("actualCharId")) { actualCharId = Convert.ToInt32(playerSettings["actualCharId"]); }
            if (playerSettings.ContainsKey("actualLocationId")) { actualLocationId = Convert.ToInt32(playerSettings["actualLocationId"]); }
			if (playerSettings.ContainsKey("actualMissionId")) { actualMissionId = Convert.ToInt32(playerSettings["actualMissionId"]); }
			if (playerSettings.ContainsKey("appOpenedByFirstTime")) { appOpenedByFirstTime = Convert.ToBoolean(playerSettings["appOpenedByFirstTime"]); }
			if (playerSettings.ContainsKey("ratedApp")) { ratedApp = Convert.ToBoolean(playerSettings["ratedApp"]); }
			if (playerSettings.ContainsKey("rateAppDontAskAgain")) { rateAppDontAskAgain = Convert.ToBoolean(playerSettings["rateAppDontAskAgain"]); }
			if (playerSettings.ContainsKey("isAPayingUser")) { isAPayingUser = Convert.ToBoolean(playerSettings["isAPayingUser"]); }
			if (playerSettings.ContainsKey("maxScoreSurvival")) { maxScoreSurvival = Convert.ToInt32(playerSettings["maxScoreSurvival"]); }
            if (playerSettings.ContainsKey("uniqueId")) { uniqueId = Convert.ToString(playerSettings["uniqueId"]); }
            if (playerSettings.ContainsKey("lifes")) { lifes = Convert.ToInt32(playerSettings["lifes"]); }
            // The date was stored as invariant text, so it reads back whatever the device's
            // language or region is now.
            if (playerSettings.ContainsKey("nextDateGainLive")) { nextDateGainLive = DateTime.Parse((string)playerSettings["nextDateGainLive"], CultureInfo.InvariantCulture); }
            if (playerSettings.ContainsKey("soundVolume")) { soundVolume = Convert.ToSingle(playerSettings["soundVolume"]); }
            if (playerSettings.ContainsKey("musicVolume")) { musicVolume = Convert.ToSingle(playerSettings["musicVolume"]); }
			if (playerSettings.ContainsKey("connectFBNeverShow")) { connectFBNeverShow = Convert.ToBoolean(playerSettings["connectFBNeverShow"]); }
			if (playerSettings.ContainsKey("contSessions")) { contSessions = Convert.ToInt32(playerSettings["contSessions"]); }
            if (playerSettings.ContainsKey("reviveByWatchAdCount")) { reviveByWatchAdCount = Convert.ToInt32(playerSettings["reviveByWatchAdCount"]); }
            if (playerSettings.ContainsKey("lastReviveByWatchAdDate")) { lastReviveByWatchAdDate = DateTime.Parse((string)playerSettings["lastReviveByWatchAdDate"], CultureInfo.InvariantCulture); }
			if (playerSettings.ContainsKey("contMissionSessions")) { contMissionSessions = Convert.ToInt32(playerSettings["contMissionSessions"]); }
			if (playerSettings.ContainsKey("contSurvivalSessions")) { contSurvivalSessions = Convert.ToInt32(playerSettings["contSurvivalSessions"]); }
			if (playerSettings.ContainsKey("lastLocationIDPlayed")) { lastLocationIDPlayed = Convert.ToInt32(playerSettings["lastLocationIDPlayed"]); }
			// Merges rather than replaces the inventory: stored keys overwrite or add amounts, and
			// items not in the save keep their current counts, such as the zeros from FillData.
			if (playerSettings.Contains("inventory")) {
				Hashtable shopItemsHT = (Hashtable)playerSettings["inventory"];
				foreach (string key in shopItemsHT.Keys)
				{
					shopItemsAmount[key]=Convert.ToInt32(shopItemsHT[key]);
				}
			}
		}
	}

	/// <summary>
	/// Calls Save right after setting the flag, so the change persists without waiting for another
	/// save.
	/// </summary>
	public void SetAsPayingUser(){
		IsAPayingUser = true;
		MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
	}

	/// <summary>
	/// The stored range is 0 to 1, with 0 meaning off, but the value is not clamped here, so
	/// callers must pass a value in that range. Each call triggers a Save.
	/// </summary>
	public void SetSoundVolume(float vol){
		SoundVolume = vol;
		MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
	}

	/// <summary>
	/// Same as SetSoundVolume but for music: the value is not clamped, and each call triggers a
	/// Save.
	/// </summary>
	public void SetMusicVolume(float vol){
		MusicVolume = vol;
		MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
	}
	
	/// <summary>
	/// Adds to an existing count or creates the entry. For example, an item at 2 plus 3 gives 5,
	/// and an unknown item id with 3 is added at 3. A negative amount subtracts, and nothing stops
	/// the count going below zero.
	/// </summary>
	public void AddShopItems(string shopItemId, int amount) {
		if (shopItemsAmount.ContainsKey(shopItemId)) {
			shopItemsAmount[shopItemId] += amount;
		} else {
			shopItemsAmount.Add(shopItemId, amount);
		}
	}

}
