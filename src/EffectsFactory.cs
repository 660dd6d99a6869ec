using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out effects by name from a pool; a stopped (inactive) effect is reused. The art is not part
/// of this project, so an effect is a blank placeholder object named after it.
/// </summary>
public class EffectsFactory : MonoBehaviorSingleton<EffectsFactory> {

	private Dictionary<string, List<PoolableParticles>> pool = new Dictionary<string, List<PoolableParticles>>();

	public PoolableParticles GetEffect(string effectName) {
		if(!pool.ContainsKey(effectName)) {
			pool[effectName] = new List<PoolableParticles>();
		}
		foreach(PoolableParticles parts in pool[effectName]) {
			if(parts && !parts.gameObject.activeSelf) {
				parts.gameObject.SetActive(true);
				return parts;
			}
		}
		GameObject effect = new GameObject(effectName);
		effect.transform.SetParent(transform);
		PoolableParticles newParts = effect.AddComponent<PoolableParticles>();
		pool[effectName].Add(newParts);
		return newParts;
	}
}
