// Stand-in for UnityEngine (Unity engine): Rigidbody, colliders and Physics. There is no physics world: rays and
// casts hit nothing; trigger colliders send OnTriggerEnter/OnTriggerExit when their world boxes start or stop
// overlapping (checked after each fixed step, for pairs where one side is a trigger and one has a Rigidbody).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 p)
        {
            transform.position = p;
        }

        public void MoveRotation(Quaternion r)
        {
            transform.rotation = r;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        internal override void OnAdded()
        {
            Physics.Register(this);
        }

        internal override void OnCloned()
        {
            Physics.Register(this);
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size))); }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = BoxCollider.Abs(transform.lossyScale);
                float r = radius * Math.Max(s.x, Math.Max(s.y, s.z)) * 2f;
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r));
            }
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        // 0 = x, 1 = y, 2 = z
        public int direction { get; set; } = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                size[direction] = Math.Max(height, radius * 2f);
                return new Bounds(transform.TransformPoint(center), BoxCollider.Abs(Vector3.Scale(transform.lossyScale, size)));
            }
        }
    }

    public sealed class MeshCollider : Collider
    {
        public bool convex { get; set; }

        public Mesh sharedMesh { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        private static readonly List<Collider> s_Colliders = new List<Collider>();
        private static readonly HashSet<long> s_Touching = new HashSet<long>();
        private static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_Pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // No physics world: rays and casts never hit.
        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return new RaycastHit[0];
        }

        public static bool SphereCast(Ray ray, float radius)
        {
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance)
        {
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> list = new List<Collider>();
            Bounds probe = new Bounds(position, new Vector3(radius * 2f, radius * 2f, radius * 2f));
            foreach (Collider c in Live())
            {
                if (c.bounds.Intersects(probe))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        internal static void Register(Collider c)
        {
            s_Colliders.Add(c);
        }

        private static List<Collider> Live()
        {
            s_Colliders.RemoveAll(c => Object.IsNull(c) || c.gameObject == null || Object.IsNull(c.gameObject));
            List<Collider> live = new List<Collider>();
            foreach (Collider c in s_Colliders)
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    live.Add(c);
                }
            }
            return live;
        }

        private static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID();
            long y = b.GetInstanceID();
            return x < y ? (x << 32) ^ (uint)y : (y << 32) ^ (uint)x;
        }

        // Trigger enter/exit after a fixed step.
        internal static void UpdateTriggers()
        {
            List<Collider> live = Live();
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider a = live[i];
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject)
                    {
                        continue;
                    }
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null)
                    {
                        continue;
                    }
                    if (!a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    long k = Key(a, b);
                    now.Add(k);
                    if (!s_Touching.Contains(k))
                    {
                        s_Pairs[k] = new KeyValuePair<Collider, Collider>(a, b);
                        Notify(a, b, "OnTriggerEnter");
                    }
                }
            }
            foreach (long k in new List<long>(s_Touching))
            {
                if (!now.Contains(k))
                {
                    KeyValuePair<Collider, Collider> p;
                    if (s_Pairs.TryGetValue(k, out p))
                    {
                        s_Pairs.Remove(k);
                        if (!Object.IsNull(p.Key) && !Object.IsNull(p.Value))
                        {
                            Notify(p.Key, p.Value, "OnTriggerExit");
                        }
                    }
                }
            }
            s_Touching.Clear();
            foreach (long k in now)
            {
                s_Touching.Add(k);
            }
        }

        private static void Notify(Collider a, Collider b, string message)
        {
            Send(a.gameObject, b, message);
            Send(b.gameObject, a, message);
        }

        private static void Send(GameObject go, Collider other, string message)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour beh = c as Behaviour;
                if (beh != null && beh.isActiveAndEnabled && PlayerLoop.HasMessage(beh, message, 1))
                {
                    PlayerLoop.Send(beh, message, other);
                }
            }
        }

        internal static void ResetAll()
        {
            s_Colliders.Clear();
            s_Touching.Clear();
            s_Pairs.Clear();
        }
    }
}
