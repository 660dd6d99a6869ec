/*
 * In Awake, subscribes to four events of BossGameManager. Start shows the content. Each spawned
 * arrow sets the text's tags to its type name and shows the text. Each destroyed arrow hides the
 * text again. The end of the game hides the content. Every arrow and the final outcome are logged.
 */
using UnityEngine;

/// <summary>
/// The Boss screen's arrow: the direction to swipe, shown while the fight is on.
/// </summary>
public class BossArrow : MonoBehaviour {

	public GameObject content;
	public GUI3DText arrow;

	void Awake() {
		BossGameManager boss = MonoBehaviorSingleton<BossGameManager>.Instance;
		boss.Start += OnStart;
		boss.SpawnArrow += OnSpawnArrow;
		boss.DestroyArrow += OnDestroyArrow;
		boss.EndOfGame += OnEndOfGame;
	}

	void OnStart() {
		content.SetActive(true);
	}

	void OnSpawnArrow(Arrow a) {
		arrow.SetTags(a.Type.ToString());
		arrow.gameObject.SetActive(true);
		Debug.Log("boss: arrow " + a.Type);
	}

	void OnDestroyArrow(Arrow a, bool hit) {
		arrow.gameObject.SetActive(false);
		Debug.Log("boss: arrow " + a.Type + (hit ? " hit" : " lost"));
	}

	void OnEndOfGame(bool win) {
		content.SetActive(false);
		Debug.Log("boss: " + (win ? "defeated" : "not defeated"));
	}
}
