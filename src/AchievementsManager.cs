using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Keeps one Achievement per master-list key, and reports progress through the social service using
/// only the Android key.
/// </summary>
public class AchievementsManager : MonoBehaviorSingleton<AchievementsManager>
{

    /// <summary>
    /// Dictionary of achievements list
    /// </summary>
    Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
    /// <summary>
    /// Save achievements state
    /// </summary>
    PlayerGameState playerGameState = null;

    /// <summary>
    /// Fills achievemnts map arributes and user's achievements progress
    /// </summary>
    protected override void Initialize()
    {
        // Base initialization has to run first. The player state and master list are read only
        // after it.
        base.Initialize();

        //Saving a reference
        playerGameState = PlayerAccount.Instance.playerGameState;

        //Adds achievements in master list to manager map
        AchievementsMasterList items = MasterList<AchievementsMasterList, AchievementsEntry>.Instance;
        // Dictionary.Add throws on a duplicate key, so every master-list key must be unique.
        List<string> masterListKeys = items.GetEntriesKeys();
        foreach (string key in masterListKeys)
        {
            AchievementsEntry achievementEntry = items.GetEntryById(key);
            achievements.Add(key, new Achievement(achievementEntry.KeyAndroid, achievementEntry.KeyiTunes, achievementEntry.Type, achievementEntry.Value));
        }
        //Creates Playerstate persistence if doesn't exists
        foreach (string key in achievements.Keys)
        {
            // Every achievement key must exist in the player state before GetAchievementState or
            // SetAchievementDone runs on it.
            playerGameState.CreateAchievement(key);
        }
        //Updates its current value in case user has unlocked logros in previous diffebrente versions
        SetAcumulableAchievementsCurrentValues(false);
        //Updates its current value in case user has unlocked logros in previous diffebrente versions
        SetAchievementsCurrentValues(false, new AchievementsType[] { AchievementsType.CardsCount });
    }

    /// <summary>
    /// Checks a list of achievements types and completed logros
    /// </summary>
    /// <param name="types">Achievements types list to check</param>
    public void CheckAchievementsDone(params AchievementsType[] types)
    {
        // Each type is taken off this list once it matches, so one call checks at most one
        // achievement per type. If two achievements share a type, only the first one not yet done
        // is checked.
        List<AchievementsType> paramsList = new List<AchievementsType>(types);
        foreach (KeyValuePair<string, Achievement> pair in achievements)
        {
            // Achievements that are already done are skipped. They are never re-checked or
            // reported again.
            if (!IsAchievementDone(pair))
            {
                //Check if achievement type is almong the parameter achievement types
                AchievementsType auxType = AchievementsType.None;
                foreach (AchievementsType type in paramsList)
                {
                    if (type == pair.Value.type)
                    {
                        auxType = type;
                        paramsList.Remove(type);
                        break;
                    }
                }
                //Skip loop if achievement type not in list
                if (auxType == AchievementsType.None)
                {
                    continue;
                }
                switch (auxType)
                {
                    //Acumulable achievements
                    case AchievementsType.MetersAcum:
                    case AchievementsType.BallionsAcum:
                    case AchievementsType.MonssisAcum:
                        // For accumulated types, the value passed in is the running total that
                        // SetAcumulableAchievementsCurrentValues already stored.
                        pair.Value.CheckAchievement(pair.Value.current);
                        break;
                    //Non acumulable achievements
                    case AchievementsType.MetersDirectly:
                    case AchievementsType.BallionsDirectly:
                    case AchievementsType.MonssisDirectly:
                        // Direct types pass 0, so CheckAchievement has to work out the run value
                        // itself.
                        pair.Value.CheckAchievement(0f);
                        break;
                    //Special cases
                    case AchievementsType.Location:
                        pair.Value.CheckLocation();
                        break;
                    case AchievementsType.Combo:
                        pair.Value.CheckCombo();
                        break;
                    case AchievementsType.CardsCount:
                        pair.Value.CheckCardsCount();
                        break;
                    case AchievementsType.PowerUpShield:
                    case AchievementsType.PowerUpMagnet:
                        pair.Value.CheckPowerUp();
                        break;
					case AchievementsType.SideQuest:
						pair.Value.CheckSideQuest();
						break;
					case AchievementsType.CardRarity:
						pair.Value.CheckCardRarity();
						break;
                    case AchievementsType.JalbetiaFinished:
                        pair.Value.CheckCharacterFinished();
                        break;
					case AchievementsType.JalbetiaCapped:
						pair.Value.CheckJalbetiaCapped();
						break;
					case AchievementsType.JalbetiaRange:
						pair.Value.CheckJalbetiaRank();
						break;
                }

                // Once done, the achievement is saved and reported at 100 percent in the same
                // pass.
                if (pair.Value.done)
                {
                    playerGameState.SetAchievementDone(pair.Key);
                    ReportAchievement(pair.Value.keys, 100f);
                }
            }
        }
    }

    /// <summary>
    /// Checks achievement buy bundle
    /// </summary>
    public void CheckBundleBought()
    {
        // This marks every unfinished BuyBundles achievement done at once, with no threshold
        // check.
        foreach (KeyValuePair<string, Achievement> pair in achievements)
        {
            if (!IsAchievementDone(pair) && pair.Value.type == AchievementsType.BuyBundles)
            {
                pair.Value.done = true;
                playerGameState.SetAchievementDone(pair.Key);
                ReportAchievement(pair.Value.keys, 100f);
            }
        }
    }

    /// <summary>
    /// Sets the acumulable achievements current values.
    /// </summary>
    public void SetAcumulableAchievementsCurrentValues(bool report)
    {
        // This adds the current run's totals to the saved sums each time it is called. If it is
        // called twice for the same run, that run is counted twice.
        playerGameState.metersAcum += ScoreManager.Instance.Score;
        playerGameState.ballionsAcum += ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash);
		playerGameState.monssisAcum += ScoreManager.Instance.GetCollectedCountMonssis();

        foreach (var pair in achievements)
        {
            if (!IsAchievementDone(pair))
            {
                switch (pair.Value.type)
                {
                    //Acumulable achievements
                    case AchievementsType.MetersAcum:
                        pair.Value.current = playerGameState.metersAcum;
                        break;
                    case AchievementsType.BallionsAcum:
                        pair.Value.current = playerGameState.ballionsAcum;
                        break;
                    case AchievementsType.MonssisAcum:
                        pair.Value.current = playerGameState.monssisAcum;
                        break;
                    // Types that are not accumulated skip the report step completely.
                    default:
                        continue;
                }
                if (report)
                {
                    // Example: current 250 and total 1000 give 25 percent. If total is zero, the
                    // float division gives infinity or NaN.
                    var percentage = (float)pair.Value.current / (float)pair.Value.total * 100f;
                    ReportAchievement(pair.Value.keys, percentage);
                    // An achievement is marked done only when report is true. A call with report
                    // false only refreshes current.
                    if (percentage >= 100f)
                    {
                        pair.Value.done = true;
                        playerGameState.SetAchievementDone(pair.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the acumulable achievements current values.
    /// </summary>
    /// <param name='types'>
    /// Types.
    /// </param>
    public void SetAchievementsCurrentValues(bool report, params AchievementsType[] types)
    {
        // As in CheckAchievementsDone, each listed type updates only the first unfinished
        // achievement of that type.
        List<AchievementsType> paramsList = new List<AchievementsType>(types);
        foreach (var pair in achievements)
        {
            if (!IsAchievementDone(pair))
            {
                //Check if achievement type is among the parameter achievement types
                AchievementsType auxType = AchievementsType.None;
                foreach (AchievementsType type in paramsList)
                {
                    if (type == pair.Value.type)
                    {
                        auxType = type;
                        paramsList.Remove(type);
                        break;
                    }
                }
                //Skip loop if achievement type not in list
                if (auxType == AchievementsType.None)
                {
                    continue;
                }
                switch (auxType)
                {
                    //Acumulable achievements
                    case AchievementsType.CardsCount:
                        pair.Value.current = PlayerAccount.Instance.characterProgress.Count;
                        break;
                    case AchievementsType.PowerUpShield:
                    case AchievementsType.PowerUpMagnet:
                        // The enum name is used as the power-up key, so the enum names have to
                        // match the key names in the player account.
                        pair.Value.current = PlayerAccount.Instance.GetPowerUpLevel(auxType.ToString());
                        break;
					case AchievementsType.SideQuest:
						pair.Value.current = playerGameState.sideQuestAcum;
						break;
                    default:
                        // Types in the list that have no case here are skipped without reporting.
                        continue;
                }
                if (report)
                {
                    var percentage = (float)pair.Value.current / (float)pair.Value.total * 100f;
                    ReportAchievement(pair.Value.keys, percentage);
                    if (percentage >= 100f)
                    {
                        pair.Value.done = true;
                        playerGameState.SetAchievementDone(pair.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports the achievement to the remote server if it is connected.
    /// </summary>
    /// <param name='keys'>
    /// achievement keys.
    /// </param>
    /// <param name='percentage'>
    /// The completion percentage of the achievement.
    /// </param>
    private void ReportAchievement(SocialManagerKeys keys, float percentage)
    {
        SocialManager.Instance.ReportAchievement(keys.androidKey, percentage);
    }

    /// <summary>
    /// Determines whether the specified achievement is done.
    /// </summary>
    /// <returns>
    /// true if specified achievement done; otherwise, false.
    /// </returns>
    /// <param name='pair'>
    /// achievement entry.
    /// </param>
    private bool IsAchievementDone(KeyValuePair<string, Achievement> pair)
    {
        // An achievement counts as done if either the saved state or the in-memory flag says so.
        return (playerGameState.GetAchievementState(pair.Key) || pair.Value.done);
    }
}
