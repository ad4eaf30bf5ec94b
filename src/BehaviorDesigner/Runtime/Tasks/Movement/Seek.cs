/*
 * Moves a NavMesh agent toward targetPosition, stepping a tenth of the horizontal gap at a time
 * while that gap is large and heading straight there once near. Start and each update pass the
 * point from Target to SetDestination and SamplePosition, turn the agent, then clear target and
 * commonTarget; while fight is set, either object overrides the far-range step.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Movement")]
    [TaskDescription("Seek the target specified using the Unity NavMesh.")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=3")]

    public class Seek : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is seeking")]
        public SharedGameObject target;
        public SharedGameObject commonTarget;
        [Tooltip("If target is null then use the target position")]
        public SharedVector3 targetPosition;
        public SharedGameObjectList commonTargets;
        public SharedBool fight=false;

        public override void OnStart()
        {
           
            SetDestination(Target());
            SamplePosition(Target());
            UpdateRotation(true);

            // Because both are cleared here, an object assigned afterwards steers only one step
            // unless it is set again.
            target.Value = null;
            commonTarget.Value = null;
        }

        // Seek the destination. Return success once the agent has reached the destination.
        // Return running if the agent hasn't reached the destination yet
        public override TaskStatus OnUpdate()
        {
            // Arrival ends the task only when the safe-circle distance at the agent is zero or
            // less, or, below, when fight is set.
            if(HasArrived()&& MiniMapManager.GetBRdistanceToSafeCircle(transform.position)<=0)
            {
                return TaskStatus.Success;
            }
            if(HasArrived()&&fight.Value)
            {
                return TaskStatus.Success;
            }
            SetDestination(Target());
            SamplePosition(Target());
            UpdateRotation(true);

            target.Value = null;
            commonTarget.Value = null;
            return TaskStatus.Running;
        }

        Vector3 Target()
        {
            Vector3 nextPosition = this.transform.position;
            Vector3 pos;
            pos.x = targetPosition.Value.x - this.transform.position.x;
            pos.y = this.transform.position.y;
            pos.z = targetPosition.Value.z - this.transform.position.z;
            // A squared horizontal gap over 5000 (about 70.7 units) counts as far: agent at
            // (0,0,0) and targetPosition (100,5,0) give 10000, so the result is (10,0,0), while
            // (50,0,0) gives 2500 and is returned unchanged.
            if(Mathf.Abs(pos.x * pos.x + pos.z * pos.z)>5000f)
            {
                pos.x = pos.x * 0.1f;
                pos.y = this.transform.position.y;
                pos.z = pos.z * 0.1f;
            }
            else
            {
                return targetPosition.Value;
            }
            // Near targets return above, so fight targets only replace far-range steps,
            // commonTarget before target.
            if (commonTarget.Value != null && fight.Value)
            {
                return commonTarget.Value.transform.position;
            }
            if (target.Value != null && fight.Value)
            {
                return target.Value.transform.position;
            }
            
            nextPosition.x = this.transform.position.x + pos.x;
            nextPosition.y = this.transform.position.y;
            nextPosition.z = this.transform.position.z +pos.z;
            return nextPosition;
        }
        // Reset the public variables
        public override void OnReset()
        {
            base.OnReset();

            target = null;
            targetPosition = Vector3.zero;
            fight = false;
           
        }
    }
}
