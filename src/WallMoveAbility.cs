/*
 * Movement mode that lets an animal crawl over surfaces. While it is active, gravity is off, and
 * raycasts forward and downward find a surface. The body's up then lerps toward that surface's
 * normal while velocity runs along forward, plus a constant push into the surface. Endurance
 * drains on every Move call. FallOff starts a coroutine that turns gravity on and levels the body,
 * and any collision-stay event ends the fall.
 */
using UnityEngine;

public class WallMoveAbility : MoveAbility
{
    public float raycastLength = 1;
    /// <summary>
    /// Four times this radius is how far each widening pass of SideRaycasts adds to the probe
    /// length.
    /// </summary>
    public float animalRadius = 0.01f;
    public LayerMask raycastMask;
    public float enduranceDecrease = 1;

    public GameObject buttonFall;
    /// <summary>
    /// Surface tilt from horizontal, in degrees, above which the fall button is shown.
    /// </summary>
    public float fallOffButtonShowAngle = 45;

    private bool falling;
    Coroutine fallCoroutine;

    Endurance endurance;

    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();
        // AnimalOnCollisionStay, which ends a fall, relies on this registration.
        animal.collisionCheckers.Add(this);

        var pathFindAbility = GetAbility<PathFindAbility>();
        if (pathFindAbility != null)
        {
            pathFindAbility.AddDeactivator(this);
        }
    }

    protected override void FixedUpdate()
    {
        
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        // With gravity off, the -up push in Move is what holds the body on walls and ceilings.
        animal.rb.useGravity = !active;
    }

    protected override void Update()
    {
        
    }

    protected override void Move()
    {
        // This is computed before the falling check, but while falling it is never applied, so
        // physics alone moves the body.
        totalVelocity = animal.transform.forward * moveDirection.z * moveSpeed * speedMultiplyer;

        if (falling)
        {
            return;
        }

        if (endurance != null)
        {
            // For example, enduranceDecrease 1 with refreshTime 0.02 drains 0.02 per call.
            endurance.Value -= enduranceDecrease * refreshTime;
        }

            Ray rayUnderneath = new Ray(transform.position, transform.up * -1);
        RaycastHit underneathHit;
        bool underneath = Physics.Raycast(rayUnderneath, out underneathHit, raycastLength, raycastMask, QueryTriggerInteraction.Ignore);
        // When moving in reverse, the probe points backward, toward the surface being approached.
        var direction = transform.forward * (moveDirection.z >= 0 ? 1 : -1);
        Ray forwardRay = new Ray(transform.position, direction);
        RaycastHit forwardHit;
        bool forward = Physics.Raycast(forwardRay, out forwardHit, raycastLength, raycastMask, QueryTriggerInteraction.Ignore);

        // Priority is a surface ahead (to climb onto), then one below, then an edge search.
        if (forward)
        {
            LerpRotate(forwardHit);
        }
        else if (underneath)
        {
            LerpRotate(underneathHit);
        }
        else
        {
            // A value of -1 when moving forward makes the tilted side probe lean forward and down,
            // past the edge.
            SideRaycasts(moveDirection.z >= 0 ? -1 : 1);
        }

        animal.transform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);

        // This adds a steady pull of 1 unit per second toward the current surface.
        totalVelocity -= animal.transform.up;

        animal.rb.velocity = totalVelocity;

        if (moveDirection.z == 0)
            animal.animator.SetFloat("moveForward", 0);
    }

    private void SideRaycasts(float direction)
    {
        RaycastHit hit = new RaycastHit();
        Ray rayUnderForward = new Ray(transform.position, transform.up * -1);
        float raycastLengthX = raycastLength;
        // Each pass casts along the current direction. On a miss it tilts to 0.7 down and 0.3
        // along travel and casts again, then grows the length by animalRadius*4. With
        // raycastLength 0.5 and radius 0.01, lengths go 0.5, 0.54 and up to just under 1. At the
        // default of 1, the loop never runs.
        while (raycastLengthX < 1 && hit.collider == null)
        {
            for (float i = 0.7f; !Physics.Raycast(rayUnderForward, out hit, raycastLengthX, raycastMask, QueryTriggerInteraction.Ignore) && i >= 0; i -= 1.5f)
            {
                Debug.DrawRay(rayUnderForward.origin, rayUnderForward.direction);
                rayUnderForward.direction = transform.up * -i + transform.forward * (-direction * (1 - i));
            }
            raycastLengthX += animalRadius * 4;
        }

        if (hit.collider != null)
        {
            LerpRotate(hit);
        }
        else
        {
            // Last resort: a 100-unit ray along the final probe direction.
            if (Physics.Raycast(rayUnderForward, out hit, 100, raycastMask, QueryTriggerInteraction.Ignore))
                LerpRotate(hit);
        }
    }

    private void LerpRotate(RaycastHit raycastHit)
    {
        // At 60 fps these factors move about 0.13 and 0.2 of the way per call. Cross(right,
        // normal) is the forward direction lying along the surface.
        Vector3 upOrient = Vector3.Lerp(animal.transform.up, raycastHit.normal, Time.deltaTime * 8);
        Vector3 forwardOrient = Vector3.Lerp(transform.forward, Vector3.Cross(transform.right, raycastHit.normal), Time.deltaTime * 12);
        animal.transform.LookAt(animal.transform.position + forwardOrient, upOrient);

        if (buttonFall != null)
        {
            // A vertical wall at 90° exceeds 45, so the button shows. A floor at 0° hides it.
            float angle = Vector3.Angle(raycastHit.normal, Vector3.up);
            if (angle > fallOffButtonShowAngle)
            {
                buttonFall.SetActive(true);
            }
            else
            {
                buttonFall.SetActive(false);
            }
        }
    }

    public void FallOff()
    {
        if (!falling)
        {
            fallCoroutine = StartCoroutine(FallCoroutine());
        }
    }

    public override void AnimalOnCollisionStay(Collision col)
    {
        // Any sustained contact ends the fall. Stopping the coroutine means its final line never
        // runs, so gravity is cleared here instead.
        falling = false;
        if (fallCoroutine != null)
        {
            StopCoroutine(fallCoroutine);
        }
        animal.rb.useGravity = false;
    }

    System.Collections.IEnumerator FallCoroutine()
    {
        buttonFall.SetActive(false);

        falling = true;

        animal.transform.Translate(Vector3.up * 0.1f);
        animal.transform.eulerAngles = animal.transform.eulerAngles.Y();

        animal.rb.useGravity = true;

        // The loop keeps going until AnimalOnCollisionStay clears falling, reapplying the adjusted
        // angles each frame.
        while (falling)
        {
            animal.transform.eulerAngles = animal.transform.eulerAngles.YZ();
            yield return 0;
        }

        animal.rb.useGravity = false;
    }
}
