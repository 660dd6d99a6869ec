/*
 * Unity component holding one static flag shared by all instances and a per-component application
 * id.
 */
using UnityEngine;

public class GUI3DLocalizationDebug : MonoBehaviour
{
    #region Properties
    public static bool debugShowControls;
    public string applicationId = string.Empty;
    #endregion
}
