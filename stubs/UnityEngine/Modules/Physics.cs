// Stand-in for Unity's Physics, Collider, BoxCollider, CharacterController, CollisionFlags and RaycastHit (UnityEngine): rays and spheres are tested against the live box colliders; a character controller moves and lands on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world-space box around the collider.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    Vector3 w = ToWorld(center + Vector3.Scale(c, size));
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale); }

        Vector3 ToLocal(Vector3 world, bool point)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (point ? world - transform.position : world);
            Vector3 s = transform.lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        // The distance along the (unit) ray to where it enters the box, if within maxDistance.
        internal bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Vector3 o = ToLocal(origin, true) - center, d = ToLocal(direction, false), half = size * 0.5f;
            float near = 0f, far = maxDistance;
            distance = 0f;
            for (int a = 0; a < 3; a++)
            {
                if (Mathf.Abs(d[a]) < 1e-8f)
                {
                    if (o[a] < -half[a] || o[a] > half[a]) return false;
                    continue;
                }
                float t1 = (-half[a] - o[a]) / d[a], t2 = (half[a] - o[a]) / d[a];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                near = Mathf.Max(near, t1);
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        internal bool Overlaps(Vector3 position, float radius)
        {
            Vector3 p = ToLocal(position, true) - center, half = size * 0.5f;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, -half.x, half.x), Mathf.Clamp(p.y, -half.y, half.y), Mathf.Clamp(p.z, -half.z, half.z));
            return (ToWorld(q + center) - position).sqrMagnitude <= radius * radius;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }

        // Moves by motion; a fall stops on the first box collider under the controller's foot.
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            isGrounded = false;
            if (motion.y < 0f)
            {
                Vector3 foot = transform.position + center - Vector3.up * (height * 0.5f);
                RaycastHit hit;
                if (Physics.Raycast(foot + Vector3.up * stepOffset, Vector3.down, out hit, stepOffset - motion.y, -1))
                {
                    motion.y = hit.point.y - foot.y;
                    flags |= CollisionFlags.Below;
                    isGrounded = true;
                }
            }
            transform.position += motion;
            return flags;
        }
    }

    public static class Physics
    {
        static IEnumerable<BoxCollider> Live(int layerMask)
        {
            return Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, -1);
        }

        static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 dir = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider c in Live(layerMask))
            {
                float d;
                if (c.Intersect(origin, dir, maxDistance, out d)) hits.Add(new RaycastHit { point = origin + dir * d, distance = d, collider = c });
            }
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return RaycastAll(origin, direction, maxDistance, layerMask).Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Live(-1).Where(c => c.Overlaps(position, radius)).ToArray<Collider>();
        }
    }
}
