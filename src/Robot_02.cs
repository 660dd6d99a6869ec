/*
 * Moves a robot from startPosY to endPosY along an animation curve once the base class starts it
 * moving. It plays a ground-hit effect once, at 84 percent of the move time, then goes idle.
 */
using UnityEngine;

public class Robot_02 : RobotsBehaviour
{
    public AnimationCurve animationCurve;
    private bool groundHitEffect;

    protected override void OnEnable()
    {
        base.OnEnable();
        groundHitEffect = false;
    }
    protected override void Moving()
    {
        base.Moving();
        // With a timeToReachPosition of 0.5, acumTime reaches 0.84 after 0.42 s and 1 after 0.5 s.
        acumTime += Time.deltaTime / timeToReachPosition;
        transform.localPosition = Vector3.Lerp(startPosition, endPosition, animationCurve.Evaluate(acumTime));

        if (!groundHitEffect && acumTime >= 0.84f)
        {
            groundHitEffect = true;
            PoolableParticles particles;
            particles = EffectsFactory.Instance.GetEffect("RobotGroundRockHit");
            particles.transform.position = transform.position;
        }

        if (acumTime >= 1)
        {
            currentState = State.idle;
        }
    }
}
