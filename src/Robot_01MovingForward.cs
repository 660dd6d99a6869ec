/*
 * Slides a robot by a fixed velocity each frame until a raycast in world -z finds something, then
 * freezes it. A robot left more than five units behind the player is switched off together with
 * its parent.
 */
using UnityEngine;

public class Robot_01MovingForward : RobotsBehaviour
{
    public BoxCollider boxCollider;
    public Rigidbody rb;
    public Vector3 speed;

    //TWEAK VARIABLE
    private float rayDistance = 4;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Clears leftover velocity and turns physics and the collider back on, since a previous
        // stop or deactivation may have switched them off.
        rb.angularVelocity = rb.velocity = Vector3.zero;
        rb.isKinematic = false;
        boxCollider.enabled = true;
    }

    protected override void Moving()
    {
        base.Moving();
        // Zeroes physics velocity each frame so that only the scripted speed moves the robot.
        rb.angularVelocity = rb.velocity = Vector3.zero;
        transform.position += speed * Time.deltaTime;
        // Each height is cast only while the robot is still moving, so the first hit skips the
        // later casts.
        if (currentState == State.moving)
            CheckRaycast(.5f);
        if (currentState == State.moving)
            CheckRaycast(.2f);
        if (currentState == State.moving)
            CheckRaycast(.8f);

        CheckDistanceToPlayer();
    }

    private void CheckDistanceToPlayer()
    {
        if (transform.position.z + 5f < CharHelper.GetPlayerTransform().position.z)
        {
            transform.parent.gameObject.SetActive(false);
            boxCollider.enabled = false;
        }
    }

    private void CheckRaycast(float amount)
    {
        // The ray reaches half the collider depth plus rayDistance, starting from the given
        // fraction of the collider height.
        if (Physics.Raycast(transform.position + Vector3.up * boxCollider.size.y * amount,
            Vector3.back, boxCollider.size.z / 2 + rayDistance, 7168))
        {
            rb.isKinematic = true;
            currentState = State.idle;
        }
    }
}
