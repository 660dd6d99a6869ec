using UnityEngine;

/// <summary>
/// While enabled, pulses the transform's scale; disabling restores it.
/// </summary>
public class OscillateScale : MonoBehaviour {

	public float amount = 0.1f;
	public float speed = 6f;
	private Vector3 baseScale;
	private float time;

	void OnEnable() {
		baseScale = transform.localScale;
		time = 0f;
	}

	void Update() {
		time += Time.unscaledDeltaTime;
		transform.localScale = baseScale * (1f + amount * Mathf.Sin(time * speed));
	}

	void OnDisable() {
		transform.localScale = baseScale;
	}
}
