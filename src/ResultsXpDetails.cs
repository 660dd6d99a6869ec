/*
 * Writes the four XP breakdown values held by ExperienceManager into their texts once, when the
 * component starts.
 */
using UnityEngine;

public class ResultsXpDetails : MonoBehaviour {
	public GUI3DText xpDistance;
	public GUI3DText xpMonssi;
	public GUI3DText xpBoost;
	public GUI3DText xpBonus;

	void Start () {
		ExperienceManager experienceManager = MonoBehaviorSingleton<ExperienceManager>.Instance;
		xpDistance.SetTags (experienceManager.xpLevelDetail);
		xpMonssi.SetTags (experienceManager.xpMonsiDetail);
		xpBoost.SetTags (experienceManager.xpBoostDetail);
		xpBonus.SetTags (experienceManager.xpBonusDetail);

	}
}
