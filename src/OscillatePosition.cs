using UnityEngine;

/// <summary>
/// While enabled, bobs the transform up and down; disabling restores its position.
/// </summary>
public class OscillatePosition : MonoBehaviour {

	public float distance = 5f;
	public float speed = 6f;
	private Vector3 basePosition;
	private float time;

	void OnEnable() {
		basePosition = transform.localPosition;
		time = 0f;
	}

	void Update() {
		time += Time.unscaledDeltaTime;
		transform.localPosition = basePosition + Vector3.up * (distance * Mathf.Sin(time * speed));
	}

	void OnDisable() {
		transform.localPosition = basePosition;
	}
}
