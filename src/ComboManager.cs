/*
 * OnPickup is called once per pickup. Update runs only in InGame frames: it advances the time
 * since the last pickup and counts down an active combo. Each frame it samples ScoreManager's
 * XpPlaying, and only the increase since the last frame counts as combo experience. When the timer
 * runs out the combo ends and the streak starts again.
 */
using UnityEngine;

/// <summary>
/// A streak of pickups, each within StreakTime of the last, starts a combo that lasts
/// ComboDuration; the run's experience gained meanwhile counts comboMultiplier times.
/// </summary>
public class ComboManager : MonoBehaviorSingleton<ComboManager> {

	public int PickupsForCombo = 10;
	public float StreakTime = 1f;
	public float ComboDuration = 5f;
	public float comboMultiplier = 2f;

	private bool onCombo;
	private float xpGainedWhileCombo;
	private int streak;
	private float sinceLastPickup;
	private float comboTimer;
	private float lastXp;

	public bool isOnCombo {
		get { return onCombo; }
	}

	public float XpGainedWhileCombo {
		get { return xpGainedWhileCombo; }
	}

	public void Reset() {
		onCombo = false;
		xpGainedWhileCombo = 0;
		streak = 0;
		lastXp = 0;
	}

	public void OnPickup() {
		// A pickup within StreakTime of the last one extends the streak; otherwise the streak
		// restarts at 1. For example, ten pickups 0.5 s apart start a combo.
		streak = sinceLastPickup <= StreakTime ? streak + 1 : 1;
		sinceLastPickup = 0;
		if(!onCombo && streak >= PickupsForCombo) {
			onCombo = true;
			comboTimer = ComboDuration;
			if(AchievementsManager.IsAvailable()) {
				AchievementsManager.Instance.CheckAchievementsDone(AchievementsType.Combo);
			}
		}
	}

	void Update() {
		if(MonoBehaviorSingleton<GameLogic>.Instance.CurrentState != GameLogic.GameState.InGame) {
			return;
		}
		sinceLastPickup += Time.deltaTime;
		float xp = ScoreManager.Instance.XpPlaying();
		if(onCombo) {
			// The combo's extra is the frame's gain times one less than the multiplier. Gaining 10
			// XP at 2x adds 10.
			xpGainedWhileCombo += (xp - lastXp) * (comboMultiplier - 1);
			comboTimer -= Time.deltaTime;
			if(comboTimer <= 0) {
				onCombo = false;
				streak = 0;
			}
		}
		lastXp = xp;
	}
}
