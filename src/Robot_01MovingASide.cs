/*
 * Moves a robot sideways between lane positions x -3.5, 0 and 3.5, turning round at each end,
 * until the player gets close. Start trims the lane list by raycasting for walls at the sides and
 * for floor under the outer lanes, then picks the first target. Moving then cycles through Move,
 * Waiting and Rotating via movementState. Move advances goToPos by direction and flips direction
 * at an end, while Rotate flips rotFactor, so these fields must stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Robot_01MovingASide : RobotsBehaviour
{
    private enum MovingState
    {
        Rotating, Waiting, Moving
    }

    public AnimationCurve animationCurve;
    public BoxCollider boxCollider;
    public Rigidbody rb;

    private float delayRotate;
    private float delayMiddle;
    private float delayTimer;
    private float rotateTimer;
    /// <summary>
    /// Starts in Moving, so the robot heads for its first target without turning first.
    /// </summary>
    private MovingState movementState = MovingState.Moving;

    //TWEAK VARS
    public float robotDistZStopMoving = 3.2f;
    public float rotateSpeed = 0.1f;
    public float startMovingAfterRotateDelayMin = 1f;
    public float startMovingAfterRotateDelayMax = 1f;
    public float waitOnMiddleDelayMin = .5f;
    public float waitOnMiddleDelayMax = .5f;

    private float rayDistance = 5f;
    /// <summary>
    /// Index into movePos of the current target; by default this is the lane at 3.5, reached moving
    /// in direction +1.
    /// </summary>
    private int goToPos = 2;
    private int direction = 1;
    /// <summary>
    /// When a start check removes an outer lane, two entries remain, and indices then run from 0 to
    /// 1.
    /// </summary>
    private List<float> movePos = new List<float> { -3.5f, 0, 3.5f };
    private float rotateNum = 180;
    /// <summary>
    /// Sign of the next turn: 1 while facing yaw 0 and turning toward 180, -1 while facing 180 and
    /// turning back to 0.
    /// </summary>
    private float rotFactor = 1f;

    void Start()
    {
        // The && chain stops at the first check that finds something, so at most one lane is
        // removed. Only when both sides are open and both outer lanes have floor does a coin flip
        // choose the starting direction.
        if (CheckCollisionLeft() == false && CheckCollisionRight() == false && CheckFloor() == false)
        {
            if (Random.Range(0, 2) == 0)
            {
                // Facing 180 degrees, heading to index 0 (x -3.5) with direction -1, mirrors the
                // default setup that heads right.
                transform.rotation = Quaternion.Euler(0, 180, 0);
                goToPos = 0;
                direction = -1;
                rotFactor = -1;
            }
        }

        endPosition.x = movePos[goToPos];
        // Random.Range with equal bounds, as in the defaults of 1 and 0.5, returns that value.
        delayRotate = Random.Range(startMovingAfterRotateDelayMin, startMovingAfterRotateDelayMax);
        delayMiddle = Random.Range(waitOnMiddleDelayMin, waitOnMiddleDelayMax);
        // The first Waiting after a rotation uses delayRotate; Move swaps in delayMiddle for
        // pauses at the centre lane.
        delayTimer = delayRotate;
    }

    protected override void Moving()
    {
        base.Moving();

        // Goes idle once the player is no more than robotDistZStopMoving behind the robot in z, or
        // already past it. For example, a robot at z 10 and a player at z 7 give -3, which is at
        // least -3.2, so the robot stops; idle has no path back to moving.
        if (CharHelper.GetPlayerTransform().position.z - transform.position.z >= -robotDistZStopMoving)
        {
            currentState = State.idle;
            return;
        }

        switch (movementState)
        {
            case MovingState.Rotating:
                Rotate();
                break;
            case MovingState.Waiting:
                Wait();
                break;
            case MovingState.Moving:
                Move();
                break;
        }
    }

    void Rotate()
    {
        // rotateTimer reaches 1 after 1/rotateSpeed seconds (10 s at 0.1). Each frame turns
        // rotateNum * rotateSpeed * deltaTime degrees, so the whole turn adds up to 180 degrees.
        rotateTimer += rotateSpeed * Time.deltaTime;
        transform.rotation *= Quaternion.AngleAxis(rotFactor * rotateNum * rotateSpeed * Time.deltaTime, Vector3.up);

        if (rotateTimer >= 1)
        {
            movementState = MovingState.Waiting;
            rotateTimer = 0;

            // Snaps to the exact target yaw to remove drift left by frame-sized steps, then flips
            // rotFactor so the next turn goes the other way.
            if (rotFactor.Equals(1))
            {
                transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
            }
            else
            {
                transform.rotation = Quaternion.AngleAxis(0, Vector3.up);
            }

            rotFactor *= -1;
        }
    }

    void Wait()
    {
        delayTimer -= Time.deltaTime;

        if (delayTimer <= 0)
        {
            movementState = MovingState.Moving;
            // Restores the rotation delay, because the next Waiting entered from Rotate does not
            // set delayTimer itself.
            delayTimer = delayRotate;
        }
    }

    void Move()
    {
        acumTime += Time.deltaTime / timeToReachPosition;
        // Lerps from the current position rather than a fixed start, so each frame closes a
        // further fraction of the remaining gap. The step ends at acumTime 0.5, not 1; for
        // example, that is after 0.25 s with a timeToReachPosition of 0.5.
        transform.localPosition = Vector3.Lerp(transform.localPosition, endPosition, animationCurve.Evaluate(acumTime));
        if (acumTime >= .5f)
        {
            acumTime = 0;
            // A middle index means a pause at the centre lane; index 0 or the last index means
            // turning round and reversing direction before the index advances. With three lanes,
            // starting at index 2, the robot turns, goes to 1, waits, goes to 0, turns and goes to
            // 1. With two lanes it turns at both ends.
            if (goToPos < movePos.Count - 1 && goToPos > 0)
            {
                movementState = MovingState.Waiting;
                delayTimer = delayMiddle;
            }
            else
            {
                movementState = MovingState.Rotating;
                direction *= -1;
            }

            goToPos += direction;
            endPosition.x = movePos[goToPos];
        }
    }

    private bool CheckCollisionLeft()
    {
        // Casts left at 20, 50 and 80 percent of the collider height against mask 7168; a hit
        // drops the -3.5 lane and targets 3.5, which is now at index 1.
        if (Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * 0.2f,
            Vector3.left, rayDistance, 7168) ||
            Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * 0.5f,
            Vector3.left, rayDistance, 7168) ||
            Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * 0.8f,
            Vector3.left, rayDistance, 7168))
        {
            movePos.RemoveAt(0);
            goToPos = 1;
            return true;
        }
        return false;
    }

    private bool CheckCollisionRight()
    {
        //CHECK Collision Right
        if (Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * 0.2f,
            Vector3.right, rayDistance, 7168) ||
            Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * 0.5f,
            Vector3.right, rayDistance, 7168) ||
            Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * 0.8f,
            Vector3.right, rayDistance, 7168))
        {
            // Drops the 3.5 lane and starts the robot facing 180 degrees, heading toward index 0
            // (-3.5).
            movePos.RemoveAt(2);
            transform.rotation = Quaternion.Euler(0, 180, 0);
            goToPos = 0;
            direction = -1;
            rotFactor = -1;
            return true;
        }
        return false;
    }

    private bool CheckFloor()
    {
        // Casts straight down from height 10 over each outer lane at this z against mask 256; no
        // hit drops that lane with the same setup as the matching wall check. The right lane is
        // tested first, so if both lack floor, only the right lane is removed.
        if (!Physics.Raycast(new Vector3(3.5f, 10f, transform.position.z), Vector3.down, Mathf.Infinity, 256))
        {
            movePos.RemoveAt(2);
            transform.rotation = Quaternion.Euler(0, 180, 0);
            goToPos = 0;
            direction = -1;
            rotFactor = -1;
            return true;
        }

        if (!Physics.Raycast(new Vector3(-3.5f, 10f, transform.position.z), Vector3.down, Mathf.Infinity, 256))
        {
            movePos.RemoveAt(0);
            goToPos = 1;
            return true;
        }
        return false;
    }
}
