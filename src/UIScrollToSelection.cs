using System;
using UnityEngine;

/// <summary>
/// Scrolls content vertically until the target sits offset units below this viewport's top, easing
/// in at the given speed (per second; 50 is about instant), then raises Finished.
/// </summary>
public class UIScrollToSelection : MonoBehaviour {

	public event Action Finished;

	public Transform content;
	private Vector3 goal;
	private float speed;
	private bool scrolling;

	public void SelectGameObject(GameObject target, int offset, float speed) {
		float delta = transform.position.y - offset - target.transform.position.y;
		goal = content.localPosition + Vector3.up * delta;
		this.speed = speed;
		scrolling = true;
	}

	void Update() {
		if(!scrolling) {
			return;
		}
		content.localPosition = Vector3.Lerp(content.localPosition, goal, Mathf.Min(1f, speed * Time.unscaledDeltaTime));
		if(Vector3.Distance(content.localPosition, goal) < 0.5f) {
			content.localPosition = goal;
			scrolling = false;
			if(Finished != null) {
				Finished();
			}
		}
	}
}
