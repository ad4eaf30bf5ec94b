using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Movement")]
    [TaskDescription("Wander using the Unity NavMesh.")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}WanderIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=9")]

    public class Wander : NavMeshMovement
    {
        public SharedGameObject target;
        public SharedGameObject commonTarget;

        [Tooltip("Minimum distance ahead of the current position to look ahead for a destination")]
        public SharedFloat minWanderDistance = 20;
        [Tooltip("Maximum distance ahead of the current position to look ahead for a destination")]
        public SharedFloat maxWanderDistance = 20;
        [Tooltip("The amount that the agent rotates direction")]
        public SharedFloat wanderRate = 2.0f;

        private AIComp _aiComp;

        /// <summary>
        /// _aiComp is created here, and OnUpdate relies on it, so OnStart must run first.
        /// </summary>
        public override void OnStart()
        {
            target.Value = null;
            commonTarget.Value = null;

            var destination = TrySetTarget();
            _aiComp = new AIComp(this);
            base.OnStart();
            if (transform.childCount > 0)
            {
                var child = transform.GetChild(0);
            }
            SetDestination(destination);
        }

        // Wander around. Return success once the agent has reached the destination.
        // Return running if the agent hasn't reached the destination yet
        public override TaskStatus OnUpdate()
        {
            target.Value = null;
            commonTarget.Value = null;

            // A new random destination is drawn every tick, so the path keeps changing.
            var destination = TrySetTarget();
            if (_aiComp.Unit.AttrCmp.IsDie())
                return TaskStatus.Failure;
            if (HasArrived())
                return TaskStatus.Success;
            // While the agent has a safe-circle distance of zero or below, destinations above zero
            // are redrawn; after 100 draws a random point inside the circle is taken. When the
            // agent's own distance is above zero, any destination is accepted.
            int draws = 0;
            while (MiniMapManager.GetBRdistanceToSafeCircle(destination)>0&& MiniMapManager.GetBRdistanceToSafeCircle(gameObject.transform.position)<=0)
            {
                destination = ++draws < 100 ? TrySetTarget() : MiniMapManager.GetRandomPointInSafeCircle();
            }

            SetDestination(destination);
            return TaskStatus.Running;
        }

        // A random point in the sphere starting at transforms forward * wanderRate is chosen and then
        // projected up to ahead a random distance away from the current position.
        private Vector3 TrySetTarget()
        {
            // A random offset is added to the forward direction to find the new direction. The result is then projected
            // onto the XZ plane
            var direction = transform.forward;
            var destination = transform.position;
            direction += UnityEngine.Random.insideUnitSphere * wanderRate.Value;
            destination = transform.position +
                          direction.normalized *
                          UnityEngine.Random.Range(minWanderDistance.Value, maxWanderDistance.Value);
            destination.y = 0;

            return destination;

        }
         

        // Reset the public variables
        public override void OnReset()
        {
            minWanderDistance = 20;
            maxWanderDistance = 20;
            wanderRate = 2.0f;
        }
    }
}
