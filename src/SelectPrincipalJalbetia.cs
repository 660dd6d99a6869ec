using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks and sets the character shown in the detail view as the player's active one.
/// </summary>
public class SelectPrincipalJalbetia : MonoBehaviour
{
    public Image selectedImage;
    public Button btn;
    private int idChar = -1;

    public void SetData(int idChar)
    {
        this.idChar = idChar;

        // Called on every screen init, so the listener of an earlier call is removed first.
        btn.onClick.RemoveListener(OnClick);
        btn.onClick.AddListener(OnClick);

        selectedImage.enabled = idChar == MonoBehaviorSingleton<PlayerAccount>.Instance.GetActualCharacter().Id;
    }

    private void OnClick()
    {
        MonoBehaviorSingleton<PlayerAccount>.Instance.SetActualCharId(idChar);
        // The mark is not cleared here; leaving the screen refreshes the background mesh.
        selectedImage.enabled = true;
    }
}
