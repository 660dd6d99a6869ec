using UnityEngine;

/// <summary>
/// A kicked ball: flies forward, knocks out the first alien it reaches (worth MonsterXP) and goes
/// back to BallManager once Reach ahead of the player.
/// </summary>
public class BallBehaviour : MonoBehaviour {

	public ShootType type;
	public float Speed = 40f;
	public float Reach = 40f;
	public float MonsterXP = 50f;

	void Update() {
		transform.position += Vector3.forward * Speed * Time.deltaTime;

		foreach(PickUpAlien alien in Object.FindObjectsOfType<PickUpAlien>()) {
			if((alien.transform.position - transform.position).sqrMagnitude <= 4) {
				alien.ItemPicked("Ball");
				MonoBehaviorSingleton<ExperienceManager>.Instance.SumMonsterExperience(MonsterXP, alien.transform.position);
				alien.gameObject.SetActive(false);
				BallManager.Instance.Recycle(this);
				return;
			}
		}

		if(transform.position.z - CharHelper.GetPlayerTransform().position.z > Reach) {
			BallManager.Instance.Recycle(this);
		}
	}
}
