/*
 * Shows the side-quest icon, holds it fully visible for a delay, then fades the image, text and
 * shadow to transparent, and stops itself and its oscillation when done.
 */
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
    /// Resets the delay, the fade and the alphas, so a second call shows the icon again.
    /// </summary>
    public void StartAnim()
    {
        delayDuration = 2;
        t = 0;
        alpha = 1;
        // Text and shadow alpha stay 0.04 below the image alpha throughout the fade.
        shadow.effectColor = new Color(shadow.effectColor.r, shadow.effectColor.g, shadow.effectColor.b, alpha - 0.04f);
        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, alpha - 0.04f);
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, alpha);
        this.gameObject.SetActive(true);
        this.enabled = true;
        animPos.enabled = true;
    }

    void Update()
    {
        delayDuration -= Time.unscaledDeltaTime;

        if (delayDuration <= 0)
        {
            // Progress runs over alphaDownDuration seconds. With the default 2 s, alpha is 0.5 one
            // second after the delay ends.
            t += Time.unscaledDeltaTime / alphaDownDuration;
            alpha = Mathf.Lerp(1, 0, t);

            Color a = shadow.effectColor;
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
