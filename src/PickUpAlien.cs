/*
 * When picked, only the base scoring and the particle stop run, because the collection hook here
 * has an empty body.
 */
using UnityEngine;

public class PickUpAlien : PickUpItem
{
	protected override void OnCollected(string tag)
	{
	}
}
