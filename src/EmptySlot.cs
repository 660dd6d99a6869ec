/*
 * Tags an album slot with the character type whose card AlbumScreen places there.
 */
using UnityEngine;

public class EmptySlot : MonoBehaviour 
{
	public JalbetiaTypes jalbetiaType;
}
