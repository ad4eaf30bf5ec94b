// Stand-in for UnityEngine (Unity engine): Rigidbody, colliders and Physics. There is no physics world: rays and
// casts hit nothing and colliders only keep their shape values.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
        }
    }

    public class Collider : Component
    {
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;
    }

    public struct RaycastHit
    {
        public Vector3 normal { get; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        // No physics world: rays and casts never hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance)
        {
            return false;
        }
    }
}
