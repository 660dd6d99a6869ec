/*
 * Base for robots that hold still for one second after being enabled, then wait until the player
 * is within distanceStartMoving in z. After that, they call the overridable Moving each frame
 * until a subclass sets idle. OnEnable resets the shared timers and positions that subclasses
 * read, so each enable restarts the sequence.
 */
using UnityEngine;

public class RobotsBehaviour : MonoBehaviour
{
    protected enum State
    {
        start, waiting, moving, idle
    }

    private Transform playerTransform;

    protected State currentState;
    protected float timeToReachPosition;
    protected float acumTime;
    protected Vector3 startPosition;
    protected Vector3 endPosition;
    public float startPosY;
    public float endPosY;
    private float posTimer;

    //TWEAK VARIABLE
    public float distanceStartMoving = 30f;
    public float timeMinToReachPos = 0.5f;
    public float timeMaxToReachPos = 0.5f;

    // Use this for initialization
    void Awake()
    {
        // Keeps the placed x and z for both positions; OnEnable replaces only their y values.
        startPosition = endPosition = transform.localPosition;
    }

    protected virtual void OnEnable()
    {
        playerTransform = CharHelper.GetPlayerTransform();
        startPosition.y = startPosY;
        endPosition.y = endPosY;
        transform.localPosition = startPosition;
        acumTime = 0;
        posTimer = 0;
        transform.localPosition = startPosition;
        currentState = State.start;
        // Chooses the move duration once per enable; subclasses divide deltaTime by it, so a zero
        // duration makes the first step infinite and ends the move at once.
        timeToReachPosition = Random.Range(timeMinToReachPos, timeMaxToReachPos);
    }

    void Update()
    {
        switch (currentState)
        {
            case State.start:
                posTimer += Time.deltaTime;
                if (posTimer >= 1)
                {
                    posTimer = 0;
                    currentState = State.waiting;
                }
                break;
            case State.waiting:
                WaitingForPlayer();
                break;
            case State.moving:
                Moving();
                break;
            case State.idle:
                break;
        }
    }

    private void WaitingForPlayer()
    {
        // Uses the absolute z gap, so a player who is already past the robot, by less than the
        // distance, also starts it.
        if (Mathf.Abs(playerTransform.position.z - transform.position.z) < distanceStartMoving)
        {
            currentState = State.moving;
        }
    }

    protected virtual void Moving()
    {
    }
}
