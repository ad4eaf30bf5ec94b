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
        [Tooltip("The angular speed of the agent")]
        public SharedFloat angularSpeed = 120f;
        [Tooltip("The agent has arrived when the remaining distance is at most this")]
        public SharedFloat arriveDistance = 0.2f;
        [Tooltip("Stop the agent when the task ends")]
        public SharedBool stopOnTaskEnd = true;
        [Tooltip("Let the agent turn the owner")]
        public SharedBool updateRotation = true;

        protected NavMeshAgent navMeshAgent;

        public override void OnAwake()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnStart()
        {
            navMeshAgent.speed = speed.Value;
            navMeshAgent.angularSpeed = angularSpeed.Value;
            navMeshAgent.isStopped = false;
            UpdateRotation(updateRotation.Value);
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
            return navMeshAgent.remainingDistance <= arriveDistance.Value;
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

        protected Vector3 Velocity()
        {
            return navMeshAgent.velocity;
        }

        protected void Stop()
        {
            navMeshAgent.isStopped = true;
        }

        public override void OnEnd()
        {
            if (stopOnTaskEnd.Value)
            {
                Stop();
            }
        }

        public override void OnReset()
        {
            speed = 10f;
            angularSpeed = 120f;
            arriveDistance = 0.2f;
            stopOnTaskEnd = true;
            updateRotation = true;
        }
    }
}
