/*
 * Gives a flat direction toward a target and zero when it is missing or near.
 */
using UnityEngine;

// Straight-line steering toward the target; no navigation.
public class PathFindAbility : PassiveAbility
{
    public Transform target;
    public float stoppingDistance = 1;
    public Vector3 moveDirection;

    public bool TargetReached
    {
        get
        {
            // Distance ignores height: a target at (3, 5, 4) from the origin is 5 away, not within
            // 1.
            return target != null
                && (target.position - animal.transform.position).XZ(Vector3.zero).magnitude <= stoppingDistance;
        }
    }

    public override void Act()
    {
        if (target == null || TargetReached)
        {
            moveDirection = Vector3.zero;
        }
        else
        {
            // A unit vector in the world's horizontal plane.
            moveDirection = (target.position - animal.transform.position).XZ(Vector3.zero).normalized;
        }
    }
}
