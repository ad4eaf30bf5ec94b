/*
 * NavMesh movement action that walks the unit part of the way toward a target GameObject. Target()
 * picks the next point, closing 20% of the gap when far and 50% when near. Each tick the task
 * either stops with Success after refreshing the shared target list, or moves on toward a newly
 * computed point and reports Running. Once the unit stops, every branch reports Success, whatever
 * units it finds.
 */
using System;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    using BehaviorDesigner.Runtime;
    using BehaviorDesigner.Runtime.Tasks;

    using UnityEngine;
    using UnityEngine.AI;

    
    [TaskCategory("AI")]
    [TaskDescription("Tell the enemy how to pick and roll.")]
    public class AIBlocking : NavMeshMovement
    {
        [BehaviorDesigner.Runtime.Tasks.Tooltip("The GameObject that the agent is seeking")]
        public SharedGameObject target;
        [BehaviorDesigner.Runtime.Tasks.Tooltip("The SkillPos's Skill's attack distance")]
        public SharedFloat SkillAttackDistance;
        /// <summary>
        /// Starts off, so the unit stays in place until the tree turns fight on.
        /// </summary>
        public SharedBool fight = false;
        public SharedUnits Targets;

        private SharedVector3 targetPosition;
        private SharedVector3 TruetargetPos;

        AIComp _aiComp;
        public override void OnStart()
        {
            base.OnStart();
            _aiComp = new AIComp(this);
            
            // The first destination is set at start, before any tick.
            SetDestination(Target());
        }

        public override TaskStatus OnUpdate()
        {
            // The arrival branch counts only when fight is on.
            if (HasArrived() && fight.Value == true)
            {

                // All three outcomes return Success. The searches only decide what is left in
                // Targets: the units within 10 if there are any, otherwise those within 15, which
                // may be none.
                Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(10f);
                if (Targets.Value.Count > 0)
                {
                    return TaskStatus.Success;//目标小于10，Success
                }
                
                Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(15f);
                if (Targets.Value.Count > 0)
                {
                    return TaskStatus.Success;//目标小于15，Success
                }
                else
                {
                    return TaskStatus.Success;//目标大于15
                }
                
            }
            else if (Target() == this.transform.position)
            {
                // This branch is reached when Target() gives back the current position, which
                // happens with fight off, a null target, or a target exactly at the unit; the task
                // then ends without moving.
                Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(10f);
                if (Targets.Value.Count > 0)
                {
                    return TaskStatus.Success;//目标小于10，Success
                }

                Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(15f);
                if (Targets.Value.Count > 0)
                {
                    return TaskStatus.Success;//目标小于15，Success
                }
                else
                { 
                    return TaskStatus.Success;//目标大于15
                }
            }
            else
            {
                // Target() is computed again on every tick, so the destination follows a moving
                // target, but each step covers only part of the gap.
                SetDestination(Target());
                SamplePosition(Target());
                UpdateRotation(true);

                // Targets is kept up to date within 15 while moving, but the task stays Running.
                Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(15f);


                return TaskStatus.Running;
            }
        }

        private Vector3 Target()
        {
            // This local shadows the targetPosition field, which holds the target's position as a
            // shared variable.
            Vector3 targetPosition = this.transform.position;

            // With no target the point is the current position, as in the fight-off branch below.
            this.targetPosition = target.Value != null ? target.Value.transform.position : targetPosition;

            Vector3 IntervalRange;//初始化间距

            IntervalRange.x = this.targetPosition.Value.x - this.transform.position.x;//无归一化前 间距x
            IntervalRange.y = this.transform.position.y; 
            IntervalRange.z = this.targetPosition.Value.z - this.transform.position.z;//无归一化前 间距y

            // This is the squared horizontal distance, compared with squared thresholds so no
            // square root is needed.
            float RangeSqr = System.Math.Abs(IntervalRange.x * IntervalRange.x + IntervalRange.z * IntervalRange.z);
            float AttackDistance = SkillAttackDistance.Value;
            
            // Worked example: with an attack distance of 10, the threshold is 8 squared, 64. A
            // target 12 away gives 144, which is greater, so the step is 20%, or 2.4. A target 6
            // away gives 36, so the step is 50%, or 3. The 20 limit decides only when the attack
            // distance is above 25.
            if (RangeSqr > (AttackDistance * 0.8f)* (AttackDistance * 0.8f) || RangeSqr > (20f * 20f))
            {//大于技能攻击距离的0.8倍 或 大于20的平方　

                IntervalRange.x = IntervalRange.x * 0.2f;
                IntervalRange.y = this.transform.position.y;
                IntervalRange.z = IntervalRange.z * 0.2f;
            }
            else
            {
                IntervalRange.x = IntervalRange.x * 0.5f;
                IntervalRange.y = this.transform.position.y;
                IntervalRange.z = IntervalRange.z * 0.5f;
            }

            // The result is the current position plus the scaled offset, kept at the unit's own
            // height.
            if (this.target.Value != null && fight.Value == true)
            {//fight == on

                //假设Targets在附近
                targetPosition.x = this.transform.position.x + IntervalRange.x;//目标位置x 为当前位置x加间距x相加
                targetPosition.y = this.transform.position.y;
                targetPosition.z = this.transform.position.z + IntervalRange.z;//目标位置y 为当前位置y加间距y相加




                return targetPosition;//返回AI目标位置
            }
            else
            {//fight == off
                return targetPosition;//this.transform.position;
            }

        }
    }
}
