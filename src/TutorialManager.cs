/*
 * Shows a tutorial prompt when the player enters a tutorial trigger and waits for input.
 * EnteredTrigger records the trigger, tells ActionHelper which action to expect, raises
 * OnEnterTutorial with localized text and an icon, and starts a slow-motion effect. Update closes
 * the prompt once any action is reported and advances the slow motion until it finishes.
 * CloseTutorial resets the time scale, raises OnExitTutorial and clears the expected action, and
 * the trigger then returns to Idle.
 */
using UnityEngine;
using System.Collections.Generic;


public class TutorialManager : MonoBehaviorSingleton<TutorialManager>
{
    public List<Texture> swipeIcons;
    public bool SkipTutorial = false;

    private TimeScaleSlowMotion slowMotion;
    private TutorialTriggerType actualTrigger = TutorialTriggerType.Idle;
    /// <summary>
    /// Both callbacks are invoked without a null check, so a listener must be attached before a
    /// trigger is entered or closed.
    /// </summary>
    public System.Action<string, Texture> OnEnterTutorial;
    public System.Action OnExitTutorial;


    /// <summary>
    /// ExperienceManager adds this to the level experience when the previous game mode was survival
    /// started from the tutorial.
    /// </summary>
    public int winTutorialXP = 1000;

    protected override void Initialize()
    {
        SkipTutorial = false;
    }
    public void EnteredTrigger(TutorialTriggerType triggerType)
    {
        actualTrigger = triggerType;
        ActionHelper.SetExpectedAction(ConvertFromTutorialToAction(triggerType));

        // The key is the trigger's enum name followed by "Txt", looked up under "Tutorial".
        string msg = GUI3DLocalization.Instance.GetText("Tutorial", triggerType.ToString() + "Txt", "!BAD_TEXT");
        OnEnterTutorial(msg, ConvertFromTutorialToTexture(actualTrigger));
        //Tutotial Triggers
        if (triggerType != TutorialTriggerType.DoubleJump)
            slowMotion = new TimeScaleSlowMotion(0.5f, 0, 1.5f);
        else
            slowMotion = new TimeScaleSlowMotion(0.5f, 0, 400 / 1000.0f);
    }
    void Update()
    {
        //Control the Action
        if (actualTrigger != TutorialTriggerType.Idle)
        {
            var currentAction = ActionHelper.GetCurrentAction();
            if (currentAction != ActionHelper.Action.None)
            {
                CloseTutorial();
            }
            //SlowMotion Logic
            if (slowMotion != null)
            {
                slowMotion.OnUpdate();
                if (slowMotion.Finished)
                {
                    slowMotion = null;
                }
            }
        }
    }

    public void CloseTutorial()
    {
        // Time is restored directly because the slow-motion object is discarded here rather than
        // left to finish.
        Time.timeScale = 1;
        slowMotion = null;
        OnExitTutorial();
        actualTrigger = TutorialTriggerType.Idle;
        ActionHelper.SetExpectedAction(ActionHelper.Action.None);
    }

    /// <summary>
    /// Tap and the shoot-type enemy triggers expect Shoot, jump-type triggers expect JumpDown and
    /// slide-type triggers expect Slide. Any trigger not listed expects None.
    /// </summary>
    private ActionHelper.Action ConvertFromTutorialToAction(TutorialTriggerType type)
    {
        var res = ActionHelper.Action.None;
        switch (type)
        {
            case TutorialTriggerType.SwipeLeft:
                res = ActionHelper.Action.MoveLeft;
                break;
            case TutorialTriggerType.SwipeRight:
                res = ActionHelper.Action.MoveRight;
                break;
            case TutorialTriggerType.Tap://Jump + Shoot Triggers
            case TutorialTriggerType.AirEnemy_2:
            case TutorialTriggerType.RobustoEnemy_3:
            case TutorialTriggerType.RobustoEnemy_4:
            case TutorialTriggerType.FlyingEnemy_1:
                res = ActionHelper.Action.Shoot;
                break;
            case TutorialTriggerType.Jump:
            case TutorialTriggerType.DoubleJump:
            case TutorialTriggerType.Goalkepper_1:
            case TutorialTriggerType.AirEnemy_1:
            case TutorialTriggerType.RobustoEnemy_1:
            case TutorialTriggerType.RobustoEnemy_2:
                res = ActionHelper.Action.JumpDown;
                break;
            case TutorialTriggerType.Slide:
            case TutorialTriggerType.Smash:
            case TutorialTriggerType.Goalkepper_2:
                res = ActionHelper.Action.Slide;
                break;
        }
        return res;
    }
    /// <summary>
    /// Icons follow the same grouping as ConvertFromTutorialToAction: index 0 left, 1 right, 2
    /// shoot, 3 jump and 4 slide. Any other trigger falls back to index 0, so swipeIcons needs at
    /// least five entries.
    /// </summary>
    private Texture ConvertFromTutorialToTexture(TutorialTriggerType type)
    {
        Texture res = null;
        switch (type)
        {
            case TutorialTriggerType.SwipeLeft:
                res = swipeIcons[0];
                break;
            case TutorialTriggerType.SwipeRight:
                res = swipeIcons[1];
                break;
            case TutorialTriggerType.Tap://Jump + Shoot Triggers
            case TutorialTriggerType.AirEnemy_2:
            case TutorialTriggerType.RobustoEnemy_3:
            case TutorialTriggerType.RobustoEnemy_4:
            case TutorialTriggerType.FlyingEnemy_1:
                res = swipeIcons[2];
                break;
            case TutorialTriggerType.Jump:
            case TutorialTriggerType.DoubleJump:
            case TutorialTriggerType.Goalkepper_1:
            case TutorialTriggerType.AirEnemy_1:
            case TutorialTriggerType.RobustoEnemy_1:
            case TutorialTriggerType.RobustoEnemy_2:
                res = swipeIcons[3];
                break;
            case TutorialTriggerType.Smash:
            case TutorialTriggerType.Slide:
            case TutorialTriggerType.Goalkepper_2:
                res = swipeIcons[4];
                break;
            default:
                res = swipeIcons[0];
                break;
        }

        return res;
    }
}
