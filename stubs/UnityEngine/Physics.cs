// Stand-in for the Unity engine's physics: colliders and bodies without a solver. Each fixed step
// a body moves by its velocity (frozen axes held); raycasts test BoxColliders as world-axis boxes.
// Contacts come from the host (Engine.Trigger, Engine.Collide).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    [Serializable]
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        Vector3 dir;
        public Vector3 origin;
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collider collider { get; }
        public ContactPoint[] contacts { get; }

        public Collision(GameObject other, Vector3 normal)
        {
            gameObject = other;
            collider = other.GetComponent<Collider>();
            // A collision here carries a single contact point, placed at the other object's
            // position rather than where the colliders meet, unlike Unity, which reports the
            // actual contact points of the two colliders.
            contacts = new[] { new ContactPoint { point = other.transform.position, normal = normal } };
        }
    }

    public static class Physics
    {
        internal static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                // Only velocity moves a body here: useGravity is never read, so no gravity is ever
                // added, unlike Unity, where a body with useGravity set also falls every physics
                // step.
                Vector3 move = body.velocity * Time.fixedDeltaTime;
                if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) move.x = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) move.y = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) move.z = 0;
                body.transform.position += move;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                Vector3 scale = box.transform.lossyScale;
                Vector3 half = Vector3.Scale(box.size, scale) * 0.5f;
                Vector3 center = box.transform.position + Vector3.Scale(box.center, scale);
                float near = 0, far = found ? hitInfo.distance : maxDistance;
                Vector3 normal = Vector3.zero;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(ray.origin, i), d = Axis(ray.direction, i);
                    float lo = Axis(center, i) - Math.Abs(Axis(half, i)), hi = Axis(center, i) + Math.Abs(Axis(half, i));
                    inside &= o > lo && o < hi;
                    if (Math.Abs(d) < 1e-7f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near)
                    {
                        near = t1;
                        normal = Vector3.zero;
                        if (i == 0) normal.x = -Math.Sign(d); else if (i == 1) normal.y = -Math.Sign(d); else normal.z = -Math.Sign(d);
                    }
                    far = Math.Min(far, t2);
                    miss = near > far;
                }
                // A box that holds the ray's origin is skipped.
                if (miss || inside || normal == Vector3.zero) continue;
                found = true;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, normal = normal, distance = near, collider = box };
            }
            return found;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }
}
