/*
 * Moves the robot in a straight line from its start to its end position over timeToReachPosition,
 * then leaves it idle.
 */
using UnityEngine;

public class Robot_03 : RobotsBehaviour
{

    protected override void Moving()
    {
        base.Moving();
        acumTime += Time.deltaTime / timeToReachPosition;
        transform.localPosition = Vector3.Lerp(startPosition, endPosition, acumTime);
        if (acumTime >= 1)
        {
            currentState = State.idle;
        }
    }
}
