using UnityEngine;

/// <summary>
/// While enabled, swings the transform's rotation around the z axis; disabling restores it.
/// </summary>
public class OscillateRotation : MonoBehaviour {

	public float angle = 10f;
	public float speed = 6f;
	private Quaternion baseRotation;
	private float time;

	void OnEnable() {
		baseRotation = transform.localRotation;
		time = 0f;
	}

	void Update() {
		time += Time.unscaledDeltaTime;
		transform.localRotation = baseRotation * Quaternion.Euler(0f, 0f, angle * Mathf.Sin(time * speed));
	}

	void OnDisable() {
		transform.localRotation = baseRotation;
	}
}
