/*
 * Turns what was collected during a run into the experience, level and cash passed to the player
 * account at the end of a survival run or a mission. During play, SumMonsterExperience accumulates
 * weighted monster experience. At the end, CalculateResults clears the previous totals and
 * rebuilds cash and experience from the score, combo and boost singletons. CalculateExp then turns
 * that total into a new level and leftover experience. A mission ending also adds objective
 * rewards and bonus experience before the level step, and calculationsDone stays false between the
 * reset and the account update.
 */
using UnityEngine;
using System;

public class ExperienceManager : MonoBehaviorSingleton<ExperienceManager>
{
	#region references
	private MissionManager missionManager;
	private CharacterProgress actualCharacter;
	private PlayerAccount playerAccount;
	private ScoreManager scoreManager;
	#endregion
	
	#region events
	public event Action<int, Vector3 > enemyCatched; 
	#endregion
	
	#region variables
    private int hardCash;
    public int HardCash
    {
        get
        {
            return hardCash;
        }
    }
    private int softCash;
    public int SoftCash
    {
        get
        {
            return softCash;
        }
    }


    private int previousLvl = 1;
    public int PreviousLvl
    {
        get
        {
            return previousLvl;
        }
    }
    private int previousXp;
    public int PreviousXp
    {
        get
        {
            return previousXp;
        }
    }
    
    private int score;
    
    public int Score {
        get {
            return score;
        }
    }
    
    /// <summary>
    /// Monster experience for the run, already scaled by combo and boost. CalculateResults applies
    /// the rank multiplier and then zeroes it.
    /// </summary>
    private float monstersKilledXP;
    
    /// <summary>
    /// Breakdown of the last result: level (level clear, combo and tutorial), monster, boost and
    /// mission bonus experience. score is the sum of the first three plus any bonus added in
    /// MissionFinished.
    /// </summary>
    [HideInInspector] public int xpLevelDetail;
    [HideInInspector] public int xpMonsiDetail;
    [HideInInspector] public int xpBoostDetail;
    [HideInInspector] public int xpBonusDetail;
    [HideInInspector] public bool calculationsDone = true;
    #endregion
    
    protected override void Initialize()
    {
        base.Initialize();

		missionManager = MonoBehaviorSingleton<MissionManager>.Instance;
		playerAccount = MonoBehaviorSingleton<PlayerAccount>.Instance;
		scoreManager = MonoBehaviorSingleton<ScoreManager>.Instance;
    }
    
    #region end
    public void EndSurvival(){
		CalculateResults();
		int xp = 0;
		int lvl = 0;
		CalculateExp(score, out xp, out lvl);
		playerAccount.EndSurvival(xp, lvl, scoreManager.Score, softCash, hardCash);
		
		calculationsDone = true;
	}

	public void MissionFinished()
	{
		CalculateResults ();

		Mission currentMission = missionManager.CurrentMission;
		
		int locationID = playerAccount.playerSettings.ActualLocationID;
		int missionID = playerAccount.playerSettings.ActualMissionID;
		int charID = playerAccount.playerSettings.ActualCharId;

		bool prim = missionManager.CheckPrimaryObjectives ();
		// Secondary objectives are never counted on boss missions.
		bool sec = (currentMission.isBossMission == false ? missionManager.CheckSecondaryObjectives () : false);

		playerAccount.CreateMission(locationID, missionID, false);

		int xp = 0;
		int lvl = 0;

		// At most one reward branch runs. The primary rewards apply when the primary objective is
		// newly met; otherwise the secondary rewards apply when that objective is newly met.
		// Objectives already stored as complete give no rewards or bonus experience.
		if (playerAccount.GetMissionPrimaryObjectiveState (locationID, missionID) == false && prim == true) {
			PlaySound(prim);
			
			//rewards
			foreach (Reward r in currentMission.PrimaryObjectiveReward) {
				SumRewards(r);
			}
			
			score += currentMission.PrimaryExpGain;
			xpBonusDetail = currentMission.PrimaryExpGain;
		}else if(playerAccount.GetMissionSecondaryObjectiveState(locationID, missionID) == false && sec == true){
			PlaySound (sec);

			//rewards
			foreach (Reward r in currentMission.SecondaryObjectiveReward) {
				SumRewards(r);
			}

			score += currentMission.SecondaryExpGain;
			xpBonusDetail = currentMission.SecondaryExpGain;
			
			MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.sideQuestAcum++;

			// Location IDs outside 1 to 5 report no achievement.
			switch(MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ActualLocationID)
			{
			case 1:
				JalbetiaGamesManager.ReportAchievement("completeZoneLatinAmericaQuest", MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ActualMissionID);
				break;
			case 2:
				JalbetiaGamesManager.ReportAchievement("completeZoneEuropeQuest", MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ActualMissionID);
				break;
			case 3:
				JalbetiaGamesManager.ReportAchievement("completeZoneAfricaQuest", MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ActualMissionID);
				break;
			case 4:
				JalbetiaGamesManager.ReportAchievement("completeZoneNorthAmericaQuest", MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ActualMissionID);
				break;
			case 5:
				JalbetiaGamesManager.ReportAchievement("completeZoneAsiaQuest", MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings.ActualMissionID);
				break;
			}
			MonoBehaviorSingleton<AchievementsManager>.Instance.SetAchievementsCurrentValues(true, new AchievementsType[] {AchievementsType.SideQuest});
			MonoBehaviorSingleton<AchievementsManager>.Instance.CheckAchievementsDone(new AchievementsType[] {AchievementsType.SideQuest});
		}else{
			// With no newly met objective, the sound follows the mission's own primary check.
			PlaySound(currentMission.CheckPrimaryObjective());
		}

		CalculateExp (score, out xp, out lvl);
		// prim and sec are passed as measured this run, even when the objective had already been
		// completed earlier.
		playerAccount.MissionFinished (charID, xp, lvl, locationID, missionID, prim, sec, softCash, hardCash);
		
		calculationsDone = true;
	}

	private void CalculateResults()
	{
		Reset();
		
		hardCash = scoreManager.GetCollectedCount(PickupType.HardCash);
		softCash = scoreManager.GetCollectedCount(PickupType.SoftCash);
		
		actualCharacter = playerAccount.GetActualCharacter();
		previousXp = actualCharacter.XP;
		previousLvl = actualCharacter.Level;
		
		softCash += MonoBehaviorSingleton<BoostManager>.Instance.CoinsWhileBoost;
		
        // The multiplier entry id is "Rank0" followed by the rank, so rank 2 reads "Rank02".
        float xpMultiplier = MasterList<MultipliersPerRankMasterList, MultipliersEntry>.Instance.GetEntryById("Rank0" + actualCharacter.Rank).multiplier;
        
        int tutorialXP = 0;
        if (MonoBehaviorSingleton<GameLogic>.Instance.PrevGameMode == GameLogic.GameMode.SurvivalFromTutorial)
            tutorialXP = MonoBehaviorSingleton<TutorialManager>.Instance.winTutorialXP;

        // Math.Ceiling rounds each part up before the cast. For example, 10.2 play experience at
        // multiplier 1.5 gives 15.3, stored as 16. Boost experience is not scaled by rank.
        int levelClearXP = (int)Math.Ceiling(scoreManager.XpPlaying() * xpMultiplier);
        int comboXP = (int)Math.Ceiling(MonoBehaviorSingleton<ComboManager>.Instance.XpGainedWhileCombo * xpMultiplier);
        int boostXP = (int)Math.Ceiling(MonoBehaviorSingleton<BoostManager>.Instance.XpWhileBoost);
        int monstersXP = (int)Math.Ceiling(monstersKilledXP * xpMultiplier);
        
        // Cleared here so monster experience counts toward one result only.
        monstersKilledXP = 0;
        
        xpLevelDetail = levelClearXP + comboXP + tutorialXP;
        xpBoostDetail = boostXP;
        xpMonsiDetail = monstersXP;
        score = xpLevelDetail + xpMonsiDetail + xpBoostDetail;
	}

	/// <summary>
	/// Levels up while the running total reaches the threshold for the current level, taken from
	/// experiencePerRange at index rank - 1, and carries the excess into the next level. Example:
	/// at level 3 with 40 xp, threshold 100 and next threshold 150, gaining 200 gives 240 &gt;=
	/// 100. That leaves 140 at level 4 with xp 0, and since 140 &lt; 150 the result is level 4 with
	/// 140 xp.
	/// </summary>
	private void CalculateExp(int expGained, out int xp, out int lvl)
	{
		// Capped or finished characters gain nothing and report LevelCap.
		if (actualCharacter.IsCapped || actualCharacter.CharacterFinished) {
			//la suma de exp no se pueden seguir ganando, el player esta listo para rank up
			xp = 0;
			lvl = actualCharacter.LevelCap;
			return;
		}
			
		xp = actualCharacter.XP;
		lvl = actualCharacter.Level;
		
		int rank = actualCharacter.Rank;
		LevelExperienceMasterList LevelExperienceList = MasterList<LevelExperienceMasterList, LevelExperienceEntry>.Instance;
		// Ranks above 4, or a level already at the cap, return the character's current xp and
		// level unchanged.
		if (rank <= 4 && actualCharacter.Level < actualCharacter.LevelCap) {
			int levelThreshold = LevelExperienceList.GetEntryById (lvl.ToString ()).experiencePerRange [rank - 1];
			while (lvl < actualCharacter.LevelCap && xp + expGained >= levelThreshold) {
				expGained -= levelThreshold - xp;
				lvl++;
				levelThreshold = LevelExperienceList.GetEntryById (lvl.ToString ()).experiencePerRange [rank - 1];
				xp = 0;
			}
			xp += expGained;
			// Reaching the cap drops leftover experience and marks the character itself as capped.
			// At rank 4 it is also marked finished.
			if (lvl == actualCharacter.LevelCap) {
				//no sigo siendo el XP minimo para el lvl, este char ya esta capeado
				actualCharacter.IsCapped = true;
				xp = 0;
				MonoBehaviorSingleton<AchievementsManager>.Instance.CheckAchievementsDone(new AchievementsType[]{AchievementsType.JalbetiaCapped});
				if (rank == 4) {
					actualCharacter.CharacterFinished = true;
					MonoBehaviorSingleton<AchievementsManager>.Instance.CheckAchievementsDone(new AchievementsType[]{AchievementsType.JalbetiaFinished});
				}
			}
		}
	}

	/// <summary>
	/// SoftCash and HardCash rewards are added to the run's cash, Life rewards to the lives.
	/// </summary>
	private void SumRewards(Reward r)
	{
		switch (r.Type) {
			case RewardType.SoftCash:
				softCash += r.Count;
				break;
			case RewardType.HardCash:
				hardCash += r.Count;
				break;
			case RewardType.Life:
				MonoBehaviorSingleton<LivesManager>.Instance.AddLife(r.Count);
				break;
		}
	}
    #endregion
    
    #region EXP Calculation
    /// <summary>
    /// Listeners get the raw value cast to int. The stored amount is then multiplied by the combo
    /// multiplier during a combo and by the boost multiplier, so 10 with combo 2 and boost 1.5 adds
    /// 30.
    /// </summary>
    public void SumMonsterExperience(float exp, Vector3 position) {
		enemyCatched ((int)exp, position);

        if (MonoBehaviorSingleton<ComboManager>.Instance.isOnCombo)
            exp *= MonoBehaviorSingleton<ComboManager>.Instance.comboMultiplier;

        exp *= MonoBehaviorSingleton<BoostManager>.Instance.MultiplierXP;
        monstersKilledXP += exp;
    }
    #endregion
    
    #region sounds
    /// <summary>
    /// A completed objective plays "Win" when the current mission id equals the location's last
    /// index (Missions.Count - 1), otherwise "Mission Accomplished". An unmet objective plays
    /// "Lose".
    /// </summary>
    void PlaySound(bool done)
    {
        Location selectedLocation = missionManager.Locations[playerAccount.playerSettings.ActualLocationID];
		
		if (done)
		{
			if (selectedLocation.Missions.Count - 1  == missionManager.CurrentMission.Id){
				MonoBehaviorSingleton<AudioManager>.Instance.PlaySound("Win", false);
			}else{
				MonoBehaviorSingleton<AudioManager>.Instance.PlaySound("Mission Accomplished", false);
			}
		}else{
			MonoBehaviorSingleton<AudioManager>.Instance.PlaySound("Lose", false);
		}
    }
    #endregion
    
    
    /// <summary>
    /// Clears the previous result before a new calculation. xpBoostDetail and monstersKilledXP are
    /// left to CalculateResults, which overwrites the first and zeroes the second.
    /// </summary>
    private void Reset(){
    	hardCash = 0;
		softCash = 0;
	
		previousLvl = 1;
		previousXp = 0;
		
		score = 0;
		
		xpBonusDetail = 0;
        xpLevelDetail = 0;
        xpMonsiDetail = 0;

		calculationsDone = false;
    }
}
