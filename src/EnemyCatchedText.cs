using UnityEngine;

/// <summary>
/// The Game screen's text for a knocked-out alien: the experience it gave.
/// </summary>
public class EnemyCatchedText : MonoBehaviour {

	void Awake() {
		MonoBehaviorSingleton<ExperienceManager>.Instance.enemyCatched += OnEnemyCatched;
	}

	void OnEnemyCatched(int xp, Vector3 position) {
		Debug.Log("alien: +" + xp + " XP");
	}
}
