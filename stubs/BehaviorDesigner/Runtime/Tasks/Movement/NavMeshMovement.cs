// Stand-in for Behavior Designer Movement Pack: NavMeshMovement, the base of the movement tasks, driving the tree
// owner's UnityEngine.AI.NavMeshAgent.
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public abstract class NavMeshMovement : Action
    {
        [Tooltip("The speed of the agent")]
        public SharedFloat speed = 10f;
        [Tooltip("Stop the agent when the task ends")]
        public SharedBool stopOnTaskEnd = true;

        // The agent has arrived when the remaining distance is at most this.
        private const float ArriveDistance = 0.2f;

        protected NavMeshAgent navMeshAgent;

        public override void OnAwake()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnStart()
        {
            navMeshAgent.speed = speed.Value;
            navMeshAgent.isStopped = false;
        }

        /// <summary>
        /// Switches the agent on (if off) and sends it to destination at the task's speed.
        /// </summary>
        protected bool SetDestination(Vector3 destination)
        {
            if (!navMeshAgent.enabled)
            {
                navMeshAgent.enabled = true;
            }
            navMeshAgent.speed = speed.Value;
            navMeshAgent.isStopped = false;
            return navMeshAgent.SetDestination(destination);
        }

        protected bool HasArrived()
        {
            return navMeshAgent.remainingDistance <= ArriveDistance;
        }

        protected bool SamplePosition(Vector3 position)
        {
            NavMeshHit hit;
            return NavMesh.SamplePosition(position, out hit, navMeshAgent.height * 2f, NavMesh.AllAreas);
        }

        protected void UpdateRotation(bool update)
        {
            navMeshAgent.updateRotation = update;
        }

        public override void OnEnd()
        {
            if (stopOnTaskEnd.Value)
            {
                navMeshAgent.isStopped = true;
            }
        }
    }
}
