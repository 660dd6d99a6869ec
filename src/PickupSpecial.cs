/*
 * On collection, plays the special-item sound and deactivates the pickup object.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PickupSpecial : PickUpItem
{
    protected override void OnCollected(string tag)
    {
        AudioManager.Instance.PlaySound("Recolect Special Item");
        gameObject.SetActive(false);
    }
}
