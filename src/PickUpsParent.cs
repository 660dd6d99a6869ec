/*
 * Turns the assigned child object back on each time this object is enabled.
 */
using UnityEngine;

public class PickUpsParent : MonoBehaviour
{
    public GameObject specialChildGO;

    void OnEnable()
    {
        specialChildGO.SetActive(true);
    }
}
