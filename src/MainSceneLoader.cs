/*
 * Sets Loading.MainSceneLoaded when this object's Start runs in the loaded scene.
 */
using UnityEngine;

public class MainSceneLoader : MonoBehaviour
{
    void Start()
    {
        Loading.MainSceneLoaded = true;
    }
}
