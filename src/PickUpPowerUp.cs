/*
 * On collection, plays a sound, activates the power-up type set in the inspector and deactivates
 * the pickup object.
 */
using UnityEngine;

public class PickUpPowerUp : PickUpItem {

    [SerializeField]
    private PowerUpTypes powerUpType;

    protected override void OnCollected(string tag)
    {
        AudioManager.Instance.PlaySound("RecolectPowerUp");

        PowerUpManager.Instance.OnActivatePowerUp(powerUpType);

        gameObject.SetActive(false);
    }
}
