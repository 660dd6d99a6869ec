using UnityEngine;
using UnityEngine.UI;

public class SideQuestIcon : MonoBehaviour
{
    public OscillatePosition animPos;
    public Image myImage;
    public Shadow shadow;
    public GUI3DText txt;

    float t;
    public float alphaDownDuration = 2;
    float alpha = 1;

    public float delayDuration = 2;

    /// <summary>
    /// Resets only the delay, not t or alpha, so a second call finds the fade already at its end.
    /// </summary>
    public void StartAnim()
    {
        delayDuration = 2;
        this.gameObject.SetActive(true);
        this.enabled = true;
        animPos.enabled = true;
    }

    void Update()
    {
        delayDuration -= Time.unscaledDeltaTime;

        if (delayDuration <= 0)
        {
            t += Time.unscaledDeltaTime / alphaDownDuration;
            alpha = Mathf.Lerp(1, 0, t);

            Color a = shadow.effectColor;
            // The shadow and text sit 0.04 below the image alpha, so they reach zero before it
            // does.
            a.a = alpha - 0.04f;

            shadow.effectColor = a;
            a = txt.color;
            a.a = alpha - 0.04f;
            txt.color = a;

            a = myImage.color;
            a.a = alpha;
            myImage.color = a;

            if (t >= 1)
            {
                this.enabled = false;
                animPos.enabled = false;
            }
        }
    }
}
