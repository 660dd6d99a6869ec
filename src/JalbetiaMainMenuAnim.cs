/*
 * Plays idle animations on the menu character using unscaled time, independent of Time.timeScale.
 * After a 3 second start delay, Update lets the current animation's time run out, then waits the
 * next-animation timer before choosing another. Salutes are drawn at random without repeating the
 * previous one. Clicks and the power-up reset or extend these timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class JalbetiaMainMenuAnim : MonoBehaviour
{
    /// <summary>
    /// Trigger names mapped to their play length in seconds. The last played salute is held out of
    /// this dictionary until the next pick.
    /// </summary>
    private Dictionary<string, float> saluteAnims = new Dictionary<string, float>
    {
        {"salute0", 3.15f},
        {"salute1", 3.4f},
        {"salute2", 5.0f}
    };
    private const float SALUTE_PROB = 1.0f;
    private float POWER_UP_ANIM_TIME = 3.0f;
    private const float MinNextAnimTime = 2.5f;
    private const float MaxNextAnimTime = 3.0f;

    private string lastSaluteAnim = string.Empty;
    private float lastTimerAnim;
    private Animator animator;
    private float timerAnimOn;
    private float timerNextAnim;

    float delay = 3.0f;

    void Start()
    {
        animator = GetComponent<Animator>();
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    void OnEnable()
    {
        timerAnimOn = 0f;
    }

    void Update()
    {
        // Frames of 0.3 seconds or more are skipped, so a single hitch does not use up the timers
        // at once.
        if (Time.unscaledDeltaTime >= 0.3f)
        {
            return;
        }

        delay -= Time.unscaledDeltaTime;
        if (delay >= 0)
            return;

        timerAnimOn -= Time.unscaledDeltaTime;

        if (timerAnimOn <= 0)
        {
            timerNextAnim -= Time.unscaledDeltaTime;

            if (timerNextAnim <= 0)
            {
                ChooseAnimation();
            }
        }
    }

    private void SelectSalute()
    {
        string animationSelected = string.Empty;
        var keyCollection = new List<string>(saluteAnims.Keys);
        animationSelected = keyCollection[Random.Range(0, saluteAnims.Count)];

        // The pick is made before the previous salute is put back, so it cannot repeat. After
        // salute1, for example, the next draw is between salute0 and salute2.
        if (lastSaluteAnim != string.Empty)
        {
            saluteAnims.Add(lastSaluteAnim, lastTimerAnim);
        }

        lastSaluteAnim = animationSelected;
        lastTimerAnim = saluteAnims[animationSelected];

        timerAnimOn = saluteAnims[animationSelected];
        timerNextAnim = Random.Range(MinNextAnimTime, MaxNextAnimTime);

        animator.SetTrigger(animationSelected);

        saluteAnims.Remove(animationSelected);
    }

    private void SelectPose()
    {
        timerNextAnim = Random.Range(MinNextAnimTime, MaxNextAnimTime);
        timerAnimOn = Random.Range(MinNextAnimTime, MaxNextAnimTime);

        animator.SetTrigger("pose2");
    }

    public void TriggerAnimation()
    {
        // A click clears the waits, but ChooseAnimation still ignores it while the current
        // animation's time has not run out.
        timerNextAnim = 0f;
        delay = 0f;
        ChooseAnimation();
    }

    private void ChooseAnimation()
    {
        // timerAnimOn must be below zero. Zero, as set by OnEnable, also blocks, and Update's
        // decrement is what carries it past zero.
        if (timerAnimOn >= 0)
            return;

        if (Random.value <= SALUTE_PROB)
        {
            SelectSalute();
        }
        else
        {
            SelectPose();
        }
    }

    public void PlayPowerUp()
    {
        animator.SetTrigger("powerup");
        // Holds off idle animations for the 3 seconds of the power-up.
        timerAnimOn = POWER_UP_ANIM_TIME;
    }
}
