using UnityEngine;

/// <summary>
/// Plays for duration seconds of unscaled time (so also while the game is paused), from each
/// enable or start, then raises TransitionEndEvent.
/// </summary>
public class GUI3DGenericTransition : GUI3DTransition {

	public float duration = 0.5f;
	private float elapsed;
	private bool playing;

	void OnEnable() {
		StartIntroTransition();
	}

	public void StartTransition() {
		elapsed = 0f;
		playing = true;
	}

	public void StartIntroTransition() {
		StartTransition();
	}

	public void Reset() {
		elapsed = 0f;
		playing = false;
	}

	void Update() {
		if(!playing) {
			return;
		}
		elapsed += Time.unscaledDeltaTime;
		if(elapsed >= duration) {
			playing = false;
			EndTransition();
		}
	}
}
