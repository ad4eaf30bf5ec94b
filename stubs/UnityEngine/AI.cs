// Stand-in for UnityEngine.AI (Unity navigation): NavMeshAgent and NavMesh. There is no baked mesh: an agent
// moves its transform straight toward its destination at its speed each frame (turning toward it when
// updateRotation is set) and stops there; NavMesh.SamplePosition answers the point itself.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        private const float AngularSpeed = 120f;

        private Vector3 m_Destination;
        private bool m_HasPath;

        public float speed { get; set; } = 3.5f;

        public bool updateRotation { get; set; } = true;

        public float height { get; } = 2f;

        public bool isStopped { get; set; }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        internal override void EngineUpdate()
        {
            if (!m_HasPath || isStopped)
            {
                return;
            }
            float dt = Time.deltaTime;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= 1e-4f || dt <= 0f)
            {
                return;
            }
            Vector3 dir = to / dist;
            // The agent moves at full speed from its first frame and never slows before arriving.
            // Unity's agent speeds up and brakes according to its acceleration.
            transform.position = pos + dir * Math.Min(speed * dt, dist);
            if (updateRotation)
            {
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (flat.sqrMagnitude > 1e-8f)
                {
                    // The turn rate is fixed at 120 degrees per second, Unity's default
                    // angularSpeed, and this agent offers no way to change it.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), AngularSpeed * dt);
                }
            }
        }

        internal override void OnCloned()
        {
            m_HasPath = false;
        }
    }
}
