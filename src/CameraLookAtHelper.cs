/*
 * Turns this object to face Target every frame after Update has run, and does nothing while Target
 * is unassigned.
 */
using UnityEngine;

public class CameraLookAtHelper : MonoBehaviour
{
	public Transform Target;

	void LateUpdate()
	{
		if (Target != null)
		{
			transform.LookAt(Target);
		}
	}
}
