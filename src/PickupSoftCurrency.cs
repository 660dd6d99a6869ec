/*
 * A coin pickup that flies toward the player while the magnet power-up or a combo is active. It is
 * handed to CoinsManager either on collection, after a sound and achievement checks, or once it
 * falls more than five units behind the player.
 */
using UnityEngine;

public class PickupSoftCurrency : PickUpItem
{
    private bool pulledToPlayer;

    /// <summary>
    /// Clears the pull flag, which otherwise stays set once any pull has started.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        pulledToPlayer = false;
    }

    void Update()
    {
        if (PowerUpManager.Instance.IsPowerUpActivated(PowerUpTypes.PowerUpMagnet)
                || ComboManager.Instance.isOnCombo)
        {
            if (Vector3.Distance(transform.position, CharHelper.GetPlayerTransform().position) < 35)
            {
                // Only coins within 35 units and still ahead of the player start moving; once set,
                // pulledToPlayer stays true until Reset.
                if (transform.position.z > CharHelper.GetPlayerTransform().position.z)
                {
                    pulledToPlayer = true;
                }
            }
        }

        if (pulledToPlayer)
        {
            // Moves up to 50 units per second toward the player's current position; at 60 frames
            // per second that is about 0.83 units a frame.
            transform.position = Vector3.MoveTowards(transform.position,
                CharHelper.GetPlayerTransform().position, 50f * Time.deltaTime);
        }

        // For example, a player at z 20 and a coin at z 14 give -6, below -5, so the coin is
        // removed whether or not it was collected.
        if (transform.position.z - CharHelper.GetPlayerTransform().position.z < -5)
        {
            CoinsManager.Instance.DestroyCoin(gameObject);
        }
    }

    protected override void OnCollected(string tag)
    {
        AudioManager.Instance.PlaySound("Coin");

        // Achievement checks run only when the achievements manager reports that it is available.
        if (AchievementsManager.IsAvailable())
        {
            AchievementsManager.Instance.CheckAchievementsDone(
            AchievementsType.BallionsAcum,
            AchievementsType.BallionsDirectly
            );
        }

        CoinsManager.Instance.DestroyCoin(gameObject);
    }


}
