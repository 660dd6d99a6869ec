/*
 * Gives a pickup a ground-placed particle effect and collects it when the ball or the player comes
 * near. Each frame, Update fetches the effect once and then tests for a ball collision and for
 * player distance. Either test calls ItemPicked, which scores the type, stops the effect and then
 * runs the OnCollected hook that subclasses override. Update, ItemPicked and OnDisable share the
 * effect reference, and clearing it makes the next Update fetch a new one.
 */
using UnityEngine;


public class PickUpItem : MonoBehaviour
{
    public PickupType Type;

    protected PoolableParticles parts;

    void OnDisable()
    {
        if (parts)
            parts.ForceStop();
        parts = null;
    }

    void Update()
    {
        // Alien types get neither an effect nor automatic collection here.
        if (Type != PickupType.None && !IsAlien())
        {
            if (parts == null)
            {
                // This relies on the declaration order of PickupType: every value from
                // SpecialItem1 onward gets the special effect.
                if (Type >= PickupType.SpecialItem1)
                    parts = EffectsFactory.Instance.GetEffect("SpecialItemEffect");
                else
                    parts = EffectsFactory.Instance.GetEffect("PickableItemEffect");

                RaycastHit hit;
                // Casts down from one unit above the pickup against layer mask 256 and sinks the
                // effect 0.2 below the hit point; with no hit, the effect's position is not set
                // here.
                if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit,
                    100.0f, 256))
                {
                    parts.transform.position = hit.point - Vector3.up * 0.2f;
                }
            }

            if (BallManager.Instance.CheckCollision(transform.position))
            {
                ItemPicked("Player");
            }
            else if ((transform.position - CharHelper.GetPlayerTransform().position).sqrMagnitude <= (2.5f * 2.5f))
            {
                ItemPicked("Player");
            }
        }
    }

    public virtual void Reset()
    {
    }

    private bool IsAlien()
    {
        if (Type == PickupType.AlienRegular || Type == PickupType.AlienGoalkepper ||
            Type == PickupType.AlienFly || Type == PickupType.AlienAir || Type == PickupType.AlienRobusto)
        {
            return true;
        }
        return false;
    }

    public void ItemPicked(string tag)
    {
        if (ScoreManager.IsAvailable())
        {
            ScoreManager.Instance.AddCollectable(Type);
        }
        if (parts)
        {
            parts.ForceStop();
            parts = null;
        }
        // Runs after scoring and the effect stop, so an override that deactivates the object finds
        // the reference already cleared.
        OnCollected(tag);
    }

    protected virtual void OnCollected(string tag)
    {
    }
}
