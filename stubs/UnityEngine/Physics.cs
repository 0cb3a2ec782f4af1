// Stand-in for Unity (UnityEngine): plain physics. Bodies move by their velocity; colliders give axis-aligned bounds;
// overlapping colliders of two objects, one with a body, get collision or trigger messages. No collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each step moves every active body by its velocity, then tests every pair of active colliders
    /// by axis-aligned bounds and sends Enter, Stay or Exit by comparing this step's contacts with
    /// the last; gravity is stored but never applied, unlike Unity, where bodies that use gravity
    /// fall.
    /// </summary>
    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1;

        public Vector3 velocity { get; set; }
        public float mass { get => m_Mass; set => m_Mass = value; }
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }

        // The bounds of a local box, through the transform's position, rotation and scale.
        internal static Bounds Box(Transform transform, Vector3 center, Vector3 size)
        {
            Vector3 min = Vector3.one * float.MaxValue, max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1));
                var point = transform.TransformPoint(corner);
                min = Vector3.Min(min, point);
                max = Vector3.Max(max, point);
            }
            return Bounds.MinMax(min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds => Box(transform, center, Vector3.one * radius * 2);
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        private readonly ContactPoint contact;

        internal Collision(Collider collider, Vector3 point)
        {
            this.collider = collider;
            contact = new ContactPoint { point = point };
        }

        public Collider collider { get; }

        /// <summary>
        /// Any index gives the one contact at the middle of the bounds overlap, while a Unity
        /// collision can hold several contacts.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public static class Physics
    {
        internal static Dictionary<(Collider, Collider), Vector3> contacts = new Dictionary<(Collider, Collider), Vector3>();

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // Solid colliders whose bounds meet the capsule, taken as spheres along its segment; triggers are not hit.
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius)
        {
            var spheres = Enumerable.Range(0, 17).Select(i => new Bounds(Vector3.Lerp(point0, point1, i / 16f), Vector3.one * radius * 2)).ToList();
            return Engine.Active<Collider>().Where(c => !c.isTrigger).Where(c =>
            {
                var bounds = c.bounds;
                return spheres.Any(s => bounds.Intersects(s));
            }).ToArray();
        }

        internal static void Step()
        {
            foreach (var body in Engine.Active<Rigidbody>().ToList())
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            var colliders = Engine.Active<Collider>().Select(c => (collider: c, bounds: c.bounds, body: c.attachedRigidbody)).ToList();
            var now = new Dictionary<(Collider, Collider), Vector3>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (a.collider.gameObject != b.collider.gameObject && a.body != b.body && a.bounds.Intersects(b.bounds))
                    {
                        now[(a.collider, b.collider)] = (Vector3.Max(a.bounds.min, b.bounds.min) + Vector3.Min(a.bounds.max, b.bounds.max)) * 0.5f;
                    }
                }
            }
            foreach (var pair in now)
            {
                Touch(pair.Key, pair.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
            {
                Touch(pair.Key, pair.Value, "Exit");
            }
            contacts = now;
        }

        private static void Touch((Collider, Collider) pair, Vector3 point, string phase)
        {
            var (a, b) = pair;
            var trigger = a.isTrigger || b.isTrigger;
            // No OnTriggerStay is sent here, unlike Unity, which sends it each physics step while
            // triggers overlap.
            if (trigger && phase == "Stay")
            {
                return;
            }
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (self)
                {
                    foreach (var component in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        Engine.Send(component, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)other : new Collision(other, point));
                    }
                }
            }
        }
    }
}
