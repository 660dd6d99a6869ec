/*
 * Component with one coinsIcons GameObject field and no behaviour of its own.
 */
using UnityEngine;

public class TopBarScreenEnabler : MonoBehaviour {
	public GameObject coinsIcons;
}
