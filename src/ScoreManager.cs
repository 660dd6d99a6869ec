using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the score of the run: the distance run, the time played and the pickups collected.
/// </summary>
public class ScoreManager : MonoBehaviorSingleton<ScoreManager> {

	private float startZ;
	private float distance;
	private float time;
	private Dictionary<PickupType, int> collected = new Dictionary<PickupType, int>();

	public int Score {
		get { return (int)distance; }
	}

	public void Reset() {
		startZ = CharHelper.GetPlayerTransform().position.z;
		distance = 0;
		time = 0;
		collected.Clear();
	}

	void Update() {
		if(MonoBehaviorSingleton<GameLogic>.Instance.CurrentState == GameLogic.GameState.InGame) {
			time += Time.deltaTime;
			float run = CharHelper.GetPlayerTransform().position.z - startZ;
			if(run > distance) {
				distance = run;
			}
		}
	}

	public float GetTime() {
		return time;
	}

	public void AddCollectable(PickupType type) {
		collected[type] = GetCollectedCount(type) + 1;
		ComboManager.Instance.OnPickup();
	}

	public int GetCollectedCount(PickupType type) {
		int count;
		collected.TryGetValue(type, out count);
		return count;
	}

	public int GetCollectedCountMonssis() {
		int count = 0;
		foreach(KeyValuePair<PickupType, int> pair in collected) {
			if(pair.Key.ToString().Contains("Alien")) {
				count += pair.Value;
			}
		}
		return count;
	}

	/// <summary>
	/// One point of experience per metre run.
	/// </summary>
	public float XpPlaying() {
		return distance;
	}
}
