using UnityEngine;

/// <summary>
/// A trigger volume of the tutorial level: the tutorial run passing it shows its hint. Hints fire
/// only in the tutorial run.
/// </summary>
public class TutorialTrigger : MonoBehaviour {

	public TutorialTriggerType Type;

	bool entered;

	void OnEnable() {
		entered = false;
	}

	void Update() {
		GameLogic logic = MonoBehaviorSingleton<GameLogic>.Instance;
		if(!entered && logic.CurrentMode == GameLogic.GameMode.SurvivalFromTutorial && logic.CurrentState == GameLogic.GameState.InGame
			&& CharHelper.GetPlayerTransform().position.z >= transform.position.z) {
			entered = true;
			MonoBehaviorSingleton<TutorialManager>.Instance.EnteredTrigger(Type);
		}
	}
}
