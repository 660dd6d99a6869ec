/*
 * Tracks play lives that regenerate over time. Start reads the maximum from settings and
 * subscribes Load to the account's LoadDone. Load restores the saved count and next-gain time,
 * then adds any lives earned while away. Update keeps regenerating while below the maximum, and
 * LifeConsumed spends lives. Each change is written to playerSettings and saved through
 * PlayerAccount.
 */
using System;
using UnityEngine;


public class LivesManager : MonoBehaviorSingleton<LivesManager> {
	
	int maxLives = 5;
	int actualLives = 5;
	string timeToNextLife = string.Empty;
	/// <summary>
	/// Minutes between gains, read from the IntervalGainLives setting.
	/// </summary>
	float intervalGainLives = 2f;
	PlayerAccountSettings playerSettings;
	/// <summary>
	/// DateTime.MinValue means no regeneration timer is running.
	/// </summary>
	public DateTime timeNextLife;
	public TimeSpan durationNextLife;

	[HideInInspector]
	public bool canPlay = true;

	/// <summary>
	/// Property of actual lives.
	/// </summary>
	public int ActualLives { get {return actualLives;} }

	/// <summary>
	/// Property of time to next life.
	/// </summary>
	public string TimeToNextLife { get {return timeToNextLife;} }

	void Start () {

		playerSettings = MonoBehaviorSingleton<PlayerAccount>.Instance.playerSettings;

		maxLives = MasterList<SettingsMasterList, SettingEntry>.Instance.GetEntryById("MaxLifes").IntValue;

		MonoBehaviorSingleton<PlayerAccount>.Instance.LoadDone += Load;
	}

	void Load() {
		actualLives = playerSettings.Lifes;
		timeNextLife = playerSettings.NextDateGainLive;
		intervalGainLives = MasterList<SettingsMasterList, SettingEntry>.Instance.GetEntryById("IntervalGainLives").IntValue;

		// Catch-up example: max 5, 2 lives, next gain 7 minutes ago, interval 2. Three passes add
		// lives at -7, -5 and -3 minutes, reaching 5 and clearing the timer.
		while(actualLives < maxLives) {
			if(!CheckAddLife()) {
				break;
			}
		}

		if(actualLives == 0) {
			canPlay = false;
		}
	}

	void Update() {
		// Tests the saved count, which these methods keep equal to actualLives.
		if(timeNextLife != DateTime.MinValue) {
			if(playerSettings.Lifes < maxLives) {
				CheckAddLife();
			}
		}
	}

	bool CheckAddLife() {
		// A negative compare means the gain time has already passed. durationNextLife is the
		// absolute gap, recomputed on every call.
		int compare = DateTime.Compare(timeNextLife, DateTime.Now);
		durationNextLife = (DateTime.Now - timeNextLife).Duration();
		if(compare < 0) {
			AddLife(1);
			if(actualLives == maxLives) {
				timeNextLife = DateTime.MinValue;
			} else {
				// The next time steps from the scheduled time rather than from now, so missed
				// intervals are still counted.
				timeNextLife = timeNextLife.AddMinutes(intervalGainLives);
			}

			playerSettings.Lifes = actualLives;
			playerSettings.NextDateGainLive = timeNextLife;
			MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Consume one life.
	/// </summary>
	public void LifeConsumed() {
		if(!canPlay) {
			Debug.LogWarning("cant enter here. whatch who is calling this");
			return;
		}

		// No life is spent while changeCharacter is false.
		if(!MonoBehaviorSingleton<PlayerAccount>.Instance.playerGameState.changeCharacter) {
			return;
		}

		actualLives--;
		playerSettings.Lifes = actualLives;

		// The timer starts only when leaving the maximum; lower counts keep the running timer.
		if(actualLives == (maxLives - 1)) { //has consumed the first life
			timeNextLife = DateTime.Now.AddMinutes(intervalGainLives);
			playerSettings.NextDateGainLive = timeNextLife;
		} else if(actualLives <= 0) {
			canPlay = false;
		}
		MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
	}

	/// <summary>
	/// Adds lives, resetting to the maximum when it is exceeded.
	/// </summary>
	public void AddLife(int amount) {
		// Over the maximum, the count resets to it. For example, 4 + 3 with max 5 gives 5. Only
		// that path saves; CheckAddLife writes and saves the other cases.
		canPlay = true;
		actualLives += amount;

		if(actualLives > maxLives) {
			ResetLives();
		}
	}

	/// <summary>
	/// Resets the lives to the maximum.
	/// </summary>
	public void ResetLives() {
		// Also clears the saved next-gain time, so Load will not schedule further gains.
		canPlay = true;
		playerSettings.Lifes = maxLives;
		actualLives = maxLives;
		playerSettings.NextDateGainLive = DateTime.MinValue;
		
		MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
	}
}
