using UnityEngine;

/// <summary>
/// Eases Time.timeScale from one value to another over a number of real seconds.
/// </summary>
public class TimeScaleSlowMotion {

	float from;
	float to;
	float duration;
	float elapsed;

	public bool Finished {
		get { return elapsed >= duration; }
	}

	public TimeScaleSlowMotion(float from, float to, float duration) {
		this.from = from;
		this.to = to;
		this.duration = duration;
		Time.timeScale = from;
	}

	public void OnUpdate() {
		elapsed += Time.unscaledDeltaTime;
		Time.timeScale = Finished ? to : Mathf.Lerp(from, to, elapsed / duration);
	}
}
