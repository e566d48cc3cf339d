/*
 * Turns and walks an animal from a local input direction, keeping its vertical speed.
 */
using UnityEngine;

public class MoveAbility : PassiveAbility
{
    public Vector3 moveDirection;
    public float moveSpeed;
    public float rotateSpeed;
    public float speedMultiplyer = 1;
    public Vector3 totalVelocity;

    public override void Act()
    {
        Move();
    }

    // Local direction: x turns, z walks forward; the vertical velocity is kept for gravity.
    protected virtual void Move()
    {
        // Turning scales with refreshTime: x 1, rotateSpeed 90 and refreshTime 0.02 turn 1.8
        // degrees.
        animal.transform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);
        // Speed 2, multiplier 1 and z 1 give 2 units per second along forward.
        totalVelocity = animal.transform.forward * moveDirection.z * moveSpeed * speedMultiplyer;
        // Keeping the body's own y speed stops this from cancelling falls and jumps.
        totalVelocity.y = animal.rb.velocity.y;
        animal.rb.velocity = totalVelocity;
    }

    protected virtual void Update()
    {
        // Drives the animator's "moveForward" parameter each frame from the same z input.
        animal.animator.SetFloat("moveForward", moveDirection.z);
    }

    protected virtual void FixedUpdate()
    {
    }
}
