/*
 * Keeps the player's persistent progress in one singleton: wallet, settings, game state, the
 * facebookData block, and per-character and per-location progress. Everything is stored as one
 * JSON string, encoded with StringUtil.EncodeTo64, under the PlayerPrefs key "data". Startup waits
 * until the GameServer singleton exists and the server reports ready. Init then loads stored data
 * or seeds defaults, counts the session and saves. Most mutators change the in-memory state and
 * call Save, which rebuilds the whole snapshot; SetCanSave can hold writes back and replay one
 * pending save. Bundle purchases choose a character by weighted random pick over per-rarity
 * probabilities, skipping characters that are already maxed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class PlayerAccount : MonoBehaviorSingleton<PlayerAccount>
{
	/// <summary>
	/// Set when Save is called while canSave is false, so that SetCanSave(true) can run the skipped
	/// save.
	/// </summary>
	bool wantToSave = false;

	public enum CashTypes
	{
		Soft,
		Hard
	}
	
	/// <summary>
	/// Invoked by Load only after stored data has been decoded and deserialized; it is not invoked
	/// when FillData seeds a fresh account.
	/// </summary>
	public Action LoadDone;
	/// <summary>
	/// Becomes true at the end of Init; Update keeps polling until then and disables the component
	/// afterwards.
	/// </summary>
	private bool isReady = false;

	/// <summary>
	/// Keyed by location id; an entry's presence is what GetLocationsUnlocked counts as unlocked.
	/// </summary>
	private Dictionary<int, LocationProgress> locationProgress = new Dictionary<int, LocationProgress>();
	/// <summary>
	/// On load, entries are re-keyed by each deserialized entry's Id; CreateCharacter sets that Id
	/// to the type's int value.
	/// </summary>
	public Dictionary<int,CharacterProgress> characterProgress = new Dictionary<int, CharacterProgress>();
	
	/// <summary>
	/// Holds the last Hashtable built by SerializeData or decoded by Load.
	/// </summary>
	private Hashtable data = new Hashtable();
	
	private Wallet wallet = new Wallet();
	public PlayerAccountSettings playerSettings = new PlayerAccountSettings();
	public PlayerGameState playerGameState = new PlayerGameState();
	public FacebookData facebookData = new FacebookData();

	/// <summary>
	/// While false, Save only records a pending request in wantToSave.
	/// </summary>
	bool canSave = true;

	public Wallet GetWallet()
	{
		return wallet;
	}

	public void SetActualCharId(int id)
	{
		// The OR keeps changeCharacter true once any call switched to a different id, even if a
		// later call sets the same id again.
		playerGameState.changeCharacter |= id != playerSettings.ActualCharId;
		playerSettings.ActualCharId = id;
		Save ();
	}

	/// <summary>
	/// Passing save as false lets a caller batch several changes before one write.
	/// </summary>
	public void SetActualLocationId(int id, bool save = true)
	{
		playerSettings.ActualLocationID = id;
		if(save){	Save();	}
	}
	public void SetActualMissionId(int id, bool save = true)
	{
		playerSettings.ActualMissionID = id;
		if(save){	Save();	}
	}
	public void SetAppOpenedByFirstTime()
	{
		// No save here; the flag reaches storage with the next Save from any other call.
		playerSettings.AppOpenedByFirstTime = false;
	}

	public void SetMaxSurvivalScore(int score)
	{
		playerSettings.MaxScoreSurvival = score;
		Save ();
	}

	private void SetPlayerUniqueId(string id)
	{
		playerSettings.UniqueId = id;
		Save ();
	}

	public string GetPlayerUniqueId()
	{
		// The id is generated only when the stored value is exactly empty: the device id is hashed
		// with SHA-256, stored and saved, so later calls return the same value.
		if(playerSettings.UniqueId == string.Empty)
		{SetPlayerUniqueId(Hasher.HashBySHA256(JalbetiaGamesSDK.Utils.GetDeviceUniqueId()));}

		return playerSettings.UniqueId;
	}

	/// <summary>
	/// An unknown id is added with amount 1 and saved, so the first lookup of any item returns 1
	/// and never fails.
	/// </summary>
	public int GetShopItemAmount(string shopItemId)
	{
		if(playerSettings.shopItemsAmount.ContainsKey(shopItemId))
		{return playerSettings.shopItemsAmount[shopItemId];}

		playerSettings.shopItemsAmount.Add(shopItemId, 1);
		Save();

		return playerSettings.shopItemsAmount[shopItemId];
	}

	/// <summary>
	/// Reads the same shopItemsAmount table as GetShopItemAmount, with the same default of 1 for
	/// ids not yet seen.
	/// </summary>
	public int GetPowerUpLevel(string itemId)
	{
		if(playerSettings.shopItemsAmount.ContainsKey(itemId))
		{return playerSettings.shopItemsAmount[itemId];}
		
		playerSettings.shopItemsAmount.Add(itemId, 1);
		Save();
		
		return 1;
	}

	public CharacterProgress GetCharacterByType( JalbetiaTypes jalbetiaType)
	{
		if(characterProgress.ContainsKey((int) jalbetiaType))
		{
			return characterProgress[(int) jalbetiaType];
		}
		else
		{
			return null;
		}
	}

	public int GetCharactersCount()
	{
		return characterProgress.Count;
	}

	/// <summary>
	/// Sums TotalCardsCount over all characters; returns 0 when there are none.
	/// </summary>
	public int GetTotalCardsCount()
	{
		int total = 0;
		foreach(CharacterProgress p in characterProgress.Values)
		{
			total += p.TotalCardsCount;
		}
		return total;
	}
	
	/// <summary>
	/// Returns null and logs a warning when ActualCharId has no progress entry.
	/// </summary>
	public CharacterProgress GetActualCharacter()
	{
		if(characterProgress.ContainsKey(playerSettings.ActualCharId))
		{
			return characterProgress[playerSettings.ActualCharId];
		}
		else
		{
			Debug.LogWarning("actual char id not founded: " + playerSettings.ActualCharId);
			return null;
		}
	}

	public CharacterProgress GetCharacterById(int id)
	{
		if(characterProgress.ContainsKey(id))
			return characterProgress[id];
		else
		{
			Debug.LogWarning("actual char id not founded!");
			return null;
		}
	}
	
	
	
	
	
	public int GetLocationsUnlocked()
	{
		return locationProgress.Count;
	}
	
	public LocationProgress GetLocationProgress(int id)
	{
		if(locationProgress.ContainsKey(id))
			return locationProgress[id];
		else
			return null; 
	}
	
	/// <summary>
	/// An unknown location or mission reads as false, the same as an objective that is not
	/// completed.
	/// </summary>
	public bool GetMissionPrimaryObjectiveState(int locId, int misId)
	{
		if(locationProgress.ContainsKey(locId))
		{
			if(locationProgress[locId].Missions.ContainsKey(misId))
			{
				return locationProgress[locId].Missions[misId].PrimaryObjective;
			}
		}
		return false;
	}
	
	public bool GetMissionSecondaryObjectiveState(int locId, int misId)
	{
		if(locationProgress.ContainsKey(locId))
		{
			if(locationProgress[locId].Missions.ContainsKey(misId))
			{
				return locationProgress[locId].Missions[misId].SecondaryObjective;
			}
		}
		return false;
	}

	public bool IsReady
	{
		get{return isReady;}
	}

	protected override void Initialize()
	{
		base.Initialize ();
		// Init runs here only if the server is already ready; otherwise Update retries every
		// frame.
		if(MonoBehaviorSingleton<GameServer>.IsAvailable())
		{
			if(((EarthRushServer) EarthRushServer.Instance).IsReady)
			{Init();}
		}
	}

	private void Init()
	{
		// Load returns false when no data is stored or decoding gives an empty string; only then
		// are defaults seeded.
		if(!Load())
			FillData();
		// The session counter grows on every Init, and the following Save persists it together
		// with any seeded data.
		playerSettings.contSessions++;
		Save();
		
		isReady = true;
	}
	
	void Update()
	{
		if(!isReady && MonoBehaviorSingleton<GameServer>.IsAvailable())
		{
			if(((EarthRushServer) EarthRushServer.Instance).IsReady)
			{Init();}
		}
		else if(isReady)
		{enabled = false;}
	}
	
	/// <summary>
	/// Seeds a fresh account: zero cash, one character, location 0 with mission 0, and location 1.
	/// Each call passes save as false because Init saves right afterwards.
	/// </summary>
	void FillData()
	{
		playerSettings.FillData();
		wallet.SoftCash = 0;
		wallet.HardCash = 0;

		CreateCharacter(0,JalbetiaTypes.FlyingKick, false);
		
		CreateLocation(0, false);
		CreateMission(0,0, false);
		
		CreateLocation(1, false);
	}
	
	public void CreateCharacter(int charId, JalbetiaTypes jalbetiaType, bool save = true)
	{
		// Does nothing when the key already exists, so existing progress is never overwritten.
		if(!characterProgress.ContainsKey(charId))
		{
			characterProgress.Add(charId, new CharacterProgress());
			characterProgress[charId].Id = (int) jalbetiaType;
			characterProgress[charId].jalbetiaDefinition = MonoBehaviorSingleton<JalbetiaDefinitionsManager>.Instance.GetJalbetiaDefinition(jalbetiaType);
			if(save)
			{Save();}
		}
	}

	/// <summary>
	/// Removes without saving; the deletion is persisted only by a later Save.
	/// </summary>
	public void DeleteCharacter(int charId)
	{
		if(characterProgress.ContainsKey(charId))
		{
			characterProgress.Remove(charId);
		}
	}

	public void CreateLocation(int locId, bool save = true)
	{
		if(!locationProgress.ContainsKey(locId))
		{
			locationProgress.Add(locId, new LocationProgress());
			locationProgress[locId].Id = locId;
			if(save)
				Save();
		}
	}
	
	public void CreateMission(int locId, int missId, bool save = true)
	{
		// The location must already exist: the dictionary indexer throws KeyNotFoundException for
		// a missing locId.
		if(!locationProgress[locId].Missions.ContainsKey(missId))
		{
			locationProgress[locId].Missions.Add(missId, new MissionProgress());
			locationProgress[locId].Missions[missId].Id = missId;
			if(save)
				Save();
		}
	}
	
	public bool Load()
	{	
		// Returns false without touching any state when the key is missing or empty.
		string dataEncoded = PlayerPrefs.GetString("data", string.Empty);
		if(string.IsNullOrEmpty(dataEncoded))
			return false;
		
		string dataDecoded = StringUtil.DecodeFrom64(dataEncoded);
		if(string.IsNullOrEmpty(dataDecoded))
			return false;
		// The decoded JSON object is expected to be a Hashtable; DeserializeData replaces all
		// loaded sections from it.
		data = (Hashtable) MiniJSON.jsonDecode(dataDecoded);
		DeserializeData(data);
		
		if(LoadDone != null)
			LoadDone();

	   // Any successful load marks the tutorial completed, so an account with stored data is
	   // treated as past it.
	   MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.MarkTutorialAsCompleted();
		return true;
	}
	
	public void Save()
	{
		if(!canSave)
		{
			wantToSave = true;
			return;
		}
		else
		{wantToSave = false;}


		// The whole state is serialized on every call, not only the parts that changed.
		data = SerializeData();
		string dataJson = MiniJSON.jsonEncode(data);
		string dataEncoded = StringUtil.EncodeTo64(dataJson);
		PlayerPrefs.SetString("data", dataEncoded);
	}

	/// <summary>
	/// Passing false batches writes; passing true with a pending request writes once immediately.
	/// </summary>
	public void SetCanSave(bool b)
	{
		canSave = b;

		if(canSave && wantToSave)
		{Save();}
	}
	
	private Hashtable SerializeData()
	{
		Hashtable ht = new Hashtable ();
		ht["playerSettings"] = playerSettings.Serialize();
		ht["playerGameState"] = playerGameState.Serialize();
		ht["facebookData"] = facebookData.Serialize();
		ht["wallet"] = wallet.Serialize();
		
		// Progress dictionaries are stored as lists of entries under "locationProgress" and
		// "characterProgress"; the keys are rebuilt from each entry's Id on load.
		SerializeLocationProgress(ref ht);
		SerializeCharacterProgress(ref ht);
		return ht;
	}
	
	private void SerializeLocationProgress(ref Hashtable ht)
	{
		ArrayList _locationProgress = new ArrayList();
		
		foreach(int key in locationProgress.Keys)
		{
			_locationProgress.Add(locationProgress[key].Serialize());
		}
		
		ht["locationProgress"] = _locationProgress;
	}
	
	private void SerializeCharacterProgress(ref Hashtable ht)
	{
		ArrayList _characterProgress = new ArrayList();
		
		foreach(int key in characterProgress.Keys)
		{
			_characterProgress.Add(characterProgress[key].Serialize());
		}
		
		ht["characterProgress"] = _characterProgress;
	}
	
	
	private void DeserializeData(Hashtable ht)
	{
		// Each component receives the whole table rather than only its own key's value.
		playerSettings.Deserialize( ht );
		playerGameState.Deserialize( ht );
		wallet.Deserialize( ht );
		facebookData.Deserialize(ht);

		DeserializeLocationProgress(ht);
		DeserializeCharacterProgress(ht);
		
	}

	private void DeserializeCharacterProgress(Hashtable ht)
	{
		// Cleared first so entries from before the load do not survive; a missing key leaves the
		// dictionary empty, and a duplicate Id makes Add throw ArgumentException.
		characterProgress.Clear();
		if(ht.ContainsKey("characterProgress"))
		{
			ArrayList list = ht["characterProgress"] as ArrayList;
			foreach(Hashtable entry in list)
			{
				CharacterProgress character = new CharacterProgress();
				character.Deserialize(entry);
				characterProgress.Add(character.Id, character);
			}
		}
	}
	
	private void DeserializeLocationProgress(Hashtable ht)
	{
		// Same rules as character progress: clear, then add by each entry's Id.
		locationProgress.Clear();
		if(ht.ContainsKey("locationProgress"))
		{
			ArrayList list = ht["locationProgress"] as ArrayList;
			foreach(Hashtable entry in list)
			{
				LocationProgress location = new LocationProgress();
				location.Deserialize(entry);
				locationProgress.Add(location.Id, location);
			}
		}
	}

	/// <summary>
	/// Adds the run's rewards, raises the best score if it was beaten, and overwrites the current
	/// character's XP and level rather than adding to them.
	/// </summary>
	public void EndSurvival(float newXp, int level, int score, int softC, int hardC)
	{
		int actualCharId = playerSettings.ActualCharId;
		
		wallet.SoftCash += softC;
		wallet.HardCash += hardC;
		
		// SetMaxSurvivalScore saves by itself, so a new best score causes two writes in this call.
		if(score > playerSettings.MaxScoreSurvival)
		{SetMaxSurvivalScore(score);}
		
		if(!characterProgress.ContainsKey(actualCharId))
		{
			Debug.LogWarning("shouldnt enter here");
			characterProgress.Add(actualCharId, new CharacterProgress());
			characterProgress[actualCharId].Id = actualCharId;
		}
		
		// The cast truncates toward zero; for example, 12.9 XP is stored as 12.
		characterProgress[actualCharId].XP = (int)newXp;
		characterProgress[actualCharId].Level = level;

		Save ();
	}

	/// <summary>
	/// Rewards are added, and the location, mission and character entries are created on demand so
	/// that none of the indexers below can miss.
	/// </summary>
	public void MissionFinished(int idChar, int newXp, int level, int locationId, int missionId, bool primary, bool secondary, int softC, int hardC)
	{
		wallet.SoftCash += softC;
		wallet.HardCash += hardC;
		
		//asegurarse de que exista
		if(!locationProgress.ContainsKey(locationId))
		{
			locationProgress.Add(locationId, new LocationProgress());
			locationProgress[locationId].Id = locationId;
		}
		//asegurarse de que exista
		if(!locationProgress[locationId].Missions.ContainsKey(missionId))
		{
			locationProgress[locationId].Missions.Add(missionId, new MissionProgress());
			locationProgress[locationId].Missions[missionId].Id = missionId;
		}
	
		//si no estaba completado el primario y es primario se lo marca
		if(locationProgress[locationId].Missions[missionId].PrimaryObjective == false) 
		{
			locationProgress[locationId].Missions[missionId].PrimaryObjective = primary;
		}
		//si no estaba completado el secundario y es secundario  se lo marca
		if(locationProgress[locationId].Missions[missionId].SecondaryObjective == false) 
		{
			locationProgress[locationId].Missions[missionId].SecondaryObjective = secondary;
		}

		//asegurarse de que exista
		if(!characterProgress.ContainsKey(idChar))
		{
			Debug.Log ("should nt enter here");
			characterProgress.Add(idChar, new CharacterProgress());
			characterProgress[idChar].Id = idChar;
		}
		
		characterProgress[idChar].XP = newXp;
		characterProgress[idChar].Level = level;
		
		// The unlock check asks MissionManager's Mission object through CheckPrimaryObjective
		// rather than reading the flags stored above.
		CheckUnlockLocation(locationId, missionId);
		
		Save();
	}

	/// <summary>
	/// For example, with 5 locations, a qualifying mission in location 3 creates location 4 and
	/// checks location achievements. The same in location 4 sets allLocationsUnlocked once and runs
	/// the tutorial check.
	/// </summary>
	private void CheckUnlockLocation(int locationId, int missionId)
	{
		MissionManager missionManager = MonoBehaviorSingleton<MissionManager>.Instance;
		Mission mission = missionManager.Locations[locationId].Missions[missionId];
		if(mission.unlockNextLocation)
		{
			if(mission.CheckPrimaryObjective() == true)
			{
				if(locationId < missionManager.Locations.Count-1)
				{
					// CreateLocation does nothing if the next location already exists, but the
					// achievement check still runs each time.
					CreateLocation(locationId+1);
					MonoBehaviorSingleton<AchievementsManager>.Instance.CheckAchievementsDone(AchievementsType.Location);
				}
				else //which means when completing primary objectives for the last location
				{
					if(playerGameState.allLocationsUnlocked == false)
					{
						playerGameState.allLocationsUnlocked = true;
						MonoBehaviorSingleton<FlowTutorialManager>.Instance.Check();
						Save();
					}
				}
			}
		}
	}
	

	public void CharacterRankUp(CashTypes cashType, int amount, int idChar)
	{
		// Paying with hard cash wipes the card count. Paying with soft cash subtracts the cards
		// that the current rank needs, looked up as "Rank0" plus the rank, so rank 2 reads the
		// "Rank02" entry.
		if(cashType == CashTypes.Hard)
		{
			wallet.HardCash  -= amount;
			characterProgress[idChar].CardsCount = 0;
		}
		else if(cashType == CashTypes.Soft)
		{
			wallet.SoftCash -= amount;
			characterProgress[idChar].CardsCount -= MasterList<RankUpPowerMasterList,RankUpPowerEntry>.Instance.GetEntryById("Rank0"+ characterProgress[idChar].Rank).cards;
		}
		
		// Every rank-up raises the level cap by 10 and restarts the level at 1.
		characterProgress[idChar].Rank ++;
		characterProgress[idChar].LevelCap += 10;
		characterProgress[idChar].Level = 1;
		characterProgress[idChar].IsCapped = false;

		// At rank 4 the character is flagged so that CheckMessisOnMaxRank drops it from later
		// bundle picks.
		if(characterProgress[idChar].Rank == 4)
		{ characterProgress[idChar].MaxCardsNeeded = true;}

		AnalyticsManager.LogEvent("CHARACTER_RANK_UP", new Dictionary<string, object>()
		                          {
			{"Id", MonoBehaviorSingleton<JalbetiaDefinitionsManager>.Instance.GetJalbetiaDefinition(idChar).jalbetiaType.ToString()},
			{"Rank", characterProgress[idChar].Rank}
		});
		
		Save();
	}
	
	public void AddSoftCash(int softCash)
	{
		wallet.SoftCash += softCash;
		Save ();
	}
	
	public void AddHardCash(int hardCash)
	{
		wallet.HardCash += hardCash;
		Save ();
	}

	/// <summary>
	/// The character is chosen before any cash moves, so a None result charges nothing and returns
	/// null.
	/// </summary>
	public CharacterProgress PurchaseBundle (BundleDef bundleDef, int price, CashTypes cashType)
	{
		JalbetiaTypes jalbetiaType = GetJalbetiaTypeToWin(bundleDef);

		if(jalbetiaType == JalbetiaTypes.None)
		{
			return null;
		}

		if(cashType == CashTypes.Soft)
			wallet.SoftCash -= price;
		else
			wallet.HardCash -= price;

		int jalbetiaTypeId = (int)jalbetiaType;
		if(characterProgress.ContainsKey(jalbetiaTypeId))
		{
			characterProgress[jalbetiaTypeId].CardsCount += 1;
		}
		else
		{
			// A new character is created with its default card count, while an existing one gains
			// one card; TotalCardsCount grows by one in both cases.
			CreateCharacter(jalbetiaTypeId, jalbetiaType, false);
		}
		characterProgress[jalbetiaTypeId].TotalCardsCount++;

		CheckJalbetiaMaxCards(jalbetiaType);

		Save();

		return characterProgress[jalbetiaTypeId];
	}

	/// <summary>
	/// Sums the cards needed for every remaining rank from the current Rank up to 3. For example,
	/// at rank 2 it adds the "Rank02" and "Rank03" entries; a card count at or above that sum flags
	/// the character as maxed.
	/// </summary>
	void CheckJalbetiaMaxCards(JalbetiaTypes jalbetiaType)
	{
		int id = (int) jalbetiaType;
		if(characterProgress.ContainsKey(id))
		{
			int cardsNeeded = 0;
			for(int i = characterProgress[id].Rank; i < 4; i++)
			{
				cardsNeeded += MasterList<RankUpPowerMasterList,RankUpPowerEntry>.Instance.GetEntryById("Rank0" + i).cards;
			}

			if(characterProgress[id].CardsCount >= cardsNeeded)
			{
				characterProgress[id].MaxCardsNeeded = true;
			}
		}
	}

	/// <summary>
	/// There are two modes. While buyfreeCard is false, the bundle's probabilities are ignored and
	/// every Normal type except FlyingKick gets an equal weight, so 4 candidates get 0.25 each.
	/// Otherwise each rarity's probability is shared equally among its non-maxed types, so 0.6 over
	/// 3 types gives 0.2 each.
	/// </summary>
	JalbetiaTypes GetJalbetiaTypeToWin(BundleDef bundleDef)
	{
		//Aux is for the Messis for that prob and level, then we extend it to jalbetiaProbabilities 
		List<JalbetiaTypes> availableJalbetia = new List<JalbetiaTypes>();

		//The probabilities for each Jalbetia, to understand it, replace it to simple Probability[] with 1 number, and 1 list
		List<double> jalbetiaProbabilities = new List<double>();	

		//The rarity to start, its Normal every time
		RarityTypes rarity = RarityTypes.Normal;
		
		//Here we start checking the Jalbetia types, we begin giving Flyingkick as a posibility, later on we will remove it and add the others
		JalbetiaTypes jalbetiaTypeToUnlock = JalbetiaTypes.FlyingKick;
		// The random value is scaled by this total, so the weights do not have to sum to 1.
		double total = 0.0f;

		//First Time it will be false, but after buying, if still in the same limitedTime, it will change, and we will see players options only for that bundle
		if(!playerGameState.buyfreeCard)
		{
			// This value is what gets returned if the weighted loop ends without a pick.
			jalbetiaTypeToUnlock = JalbetiaTypes.BicycleKick;

			//Clean the probabilities, for the start fresh (list of only Normal rarity Jalbetia)
			jalbetiaProbabilities.Clear();  
			List<JalbetiaTypes> auxNormal = new List<JalbetiaTypes>(MonoBehaviorSingleton<JalbetiaDefinitionsManager>.Instance.jalbetiaPerRarity[RarityTypes.Normal]);
			auxNormal.Remove(JalbetiaTypes.FlyingKick);

			for(int i = 0; i < auxNormal.Count; i++)
			{
				jalbetiaProbabilities.Add(1.0/auxNormal.Count);
			}

			availableJalbetia = auxNormal;
		}
		else
		{		
			//Check the probabilities and creates two lists, with the jalbetia and percentage probabilities to attain
			for(int i = 0; i < bundleDef.ProbabilitiesPerRarity.Length; i++)
			{
				//if the probability is higher than 0 will create two list, if not it meanse that the bundle has no candidates of this rarity
				if(bundleDef.ProbabilitiesPerRarity[i] > 0)
				{
					// The index i selects the rarity Normal plus i, because rarity is advanced
					// once per iteration whether or not the probability is positive.
					List<JalbetiaTypes> auxTypes = new List<JalbetiaTypes>(MonoBehaviorSingleton<JalbetiaDefinitionsManager>.Instance.jalbetiaPerRarity[rarity]);
					// If every type of a rarity is maxed, auxTypes is empty and that rarity adds
					// no weight at all.
					CheckMessisOnMaxRank(ref auxTypes);
					foreach(JalbetiaTypes m in auxTypes)
					{
						jalbetiaProbabilities.Add((double)bundleDef.ProbabilitiesPerRarity[i]/(double)auxTypes.Count);
						availableJalbetia.Add(m);				
					}
				}
				
				//Increasing rarity
				rarity = (RarityTypes)((int)rarity + 1);
			}
		}
		
		//Then to creates the random numbers, go through all the proabilities added (Jalbetia 1% Jalbetia 2% etc)
		for(int i = 0; i < jalbetiaProbabilities.Count; i++)
		{
			total += jalbetiaProbabilities[i];
		}

		// With no candidates left, None is returned, and PurchaseBundle then charges nothing.
		if(availableJalbetia.Count == 0)
		{
			Debug.Log ("bundle max out");
			return JalbetiaTypes.None;
		}

		//Get a random value between 0 and our total, and we search our auxiliar list of candidates with this
		//Starting with the first one, adding the probabilities as we go, until our value is lowe than our
		//accumulative value from the probabilities
		double r = UnityEngine.Random.value * total;
		// Weighted pick. With weights 0.2, 0.3 and 0.5 (total 1.0) and r = 0.45: at i=0 the
		// running sum 0.2 is below r, so it grows to 0.5. At i=1, 0.5 is not below 0.45, so
		// availableJalbetia[1] wins.
		double accum = jalbetiaProbabilities[0];
		for(int i = 0; i < availableJalbetia.Count; i ++)
		{
			if(accum < r)
			{
				accum += jalbetiaProbabilities[i + 1];
			}
			else
			{
				//We reach out, the Jalbetia wins is the one selectedby index
				jalbetiaTypeToUnlock = availableJalbetia[i];
				break;
			}
		}

		return jalbetiaTypeToUnlock;
	}

	/// <summary>
	/// Removes types that are at rank 4 or flagged MaxCardsNeeded. It collects them first because
	/// removing from a List inside its own foreach throws InvalidOperationException.
	/// </summary>
	void CheckMessisOnMaxRank(ref List<JalbetiaTypes> jalbetiaTypes)
	{
		List<JalbetiaTypes> toRemove = new List<JalbetiaTypes>();

		foreach(JalbetiaTypes m in jalbetiaTypes)
		{
			if(characterProgress.ContainsKey((int)m))
			{
				if(characterProgress[(int)m].Rank == 4 || characterProgress[(int)m].MaxCardsNeeded)
				{
					toRemove.Add(m);
				}
			}
		}

		foreach(JalbetiaTypes m in toRemove)
		{
			jalbetiaTypes.Remove(m);
		}
	}

	/// <summary>
	/// This overload buys a timed boost for the current character instead of a character card.
	/// </summary>
	public void PurchaseBundle(string shopItemId,int price, CashTypes cashType, float duration)
	{
		if(cashType == CashTypes.Soft)
			wallet.SoftCash -= price;
		else
			wallet.HardCash -= price;

		GetActualCharacter().jalbetiaBoosts.BoostPruchased(shopItemId,duration);

		Save();
	}

	/// <summary>
	/// AddSoftCash already saves, so this call writes twice.
	/// </summary>
	public void PurchaseSoftCash(int price, int amount)
	{
		wallet.HardCash -= price;

		AddSoftCash(amount);

		Save();
	}
	
	
	public void PurchaseShopItems(string shopItemId, int price, CashTypes cashType, int amount)
	{
		if(cashType == CashTypes.Soft)
			wallet.SoftCash -= price;
		else
			wallet.HardCash -= price;
		
		playerSettings.AddShopItems(shopItemId,amount);
		Save();
	}
	
	/// <summary>
	/// Only deducts and saves when the balance covers the price; for example, HardCash 5 and price
	/// 5 returns true and leaves 0. A false result leaves the wallet unchanged.
	/// </summary>
	public bool CanPurchaseRevive(int price)
	{
		if(wallet.HardCash >= price)
		{
			wallet.HardCash -= price;
			Save();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only logs an analytics event; nothing is saved here.
	/// </summary>
	void OnApplicationQuit () 
	{
		AnalyticsManager.LogEvent ("QUIT_APPLICATION");
	}
}
