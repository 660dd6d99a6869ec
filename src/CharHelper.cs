using UnityEngine;

/// <summary>
/// Finds the player: the scene's object holding the CharStateMachine.
/// </summary>
public static class CharHelper {

	static CharStateMachine player;

	public static CharStateMachine GetCharStateMachine() {
		if(!player) {
			player = Object.FindObjectOfType<CharStateMachine>(true);
		}
		return player;
	}

	public static GameObject GetPlayer() {
		CharStateMachine sm = GetCharStateMachine();
		return sm ? sm.gameObject : null;
	}

	public static Transform GetPlayerTransform() {
		return GetCharStateMachine().transform;
	}
}
