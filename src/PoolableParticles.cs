using UnityEngine;

/// <summary>
/// A pooled effect: active while it plays; ForceStop hands it back to the EffectsFactory pool.
/// </summary>
public class PoolableParticles : MonoBehaviour {

	public void ForceStop() {
		gameObject.SetActive(false);
	}
}
