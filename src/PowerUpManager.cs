using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps each activated power-up on for BaseDuration plus DurationPerLevel for every level the
/// player bought above the first.
/// </summary>
public class PowerUpManager : MonoBehaviorSingleton<PowerUpManager> {

	public float BaseDuration = 5f;
	public float DurationPerLevel = 2.5f;

	private Dictionary<PowerUpTypes, float> timers = new Dictionary<PowerUpTypes, float>();

	public void OnActivatePowerUp(PowerUpTypes type) {
		int level = PlayerAccount.Instance.GetPowerUpLevel(type.ToString());
		timers[type] = BaseDuration + DurationPerLevel * level;
	}

	public bool IsPowerUpActivated(PowerUpTypes type) {
		float timer;
		return timers.TryGetValue(type, out timer) && timer > 0;
	}

	public void Reset() {
		timers.Clear();
	}

	void Update() {
		foreach(PowerUpTypes type in new List<PowerUpTypes>(timers.Keys)) {
			timers[type] -= Time.deltaTime;
		}
	}
}
