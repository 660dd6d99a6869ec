/*
 * Copies CopyFrom's world rotation onto this object every frame, so CopyFrom must be assigned or
 * Update throws.
 */
using UnityEngine;

public class CopyRotation : MonoBehaviour
{
	public Transform CopyFrom;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.rotation = CopyFrom.rotation;
	}
}
