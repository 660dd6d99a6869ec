/*
 * Swaps the tutor text to a second localized message on the first button press, then hides the
 * button, so the swap happens once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutoraMissionDetails : MonoBehaviour
{

    public Button nextMessageBtn;
    public GUI3DText text;

    void Awake()
    {
        nextMessageBtn.onClick.AddListener(OnNextMessage);
    }

    void OnNextMessage()
    {
        text.SetTags(GUI3DLocalization.Instance.GetText("MissionDetails", "MessageTutoraTrainingTxt"));

        nextMessageBtn.gameObject.SetActive(false);
    }

}
