/*
 * Action that looks up the skill in the chosen slot, stores UnitCalc.SkillRange for that skill in
 * the shared SkillAttackDistance, and succeeds. When the slot is empty it fails and leaves the
 * float as it was.
 */
using System;

namespace BehaviorDesigner.Runtime.Tasks.Basic.UnityAnimator
{
    using BehaviorDesigner.Runtime;
    using BehaviorDesigner.Runtime.Tasks;

    [TaskCategory("AI")]
    [TaskDescription("Get the SkillRange by the SkillPos. Then Returns Success.")]
    public class AIGetSkillRange : Action
    {
        [Tooltip("The SkillPos which will use to attack")]
        public SharedSkillPos SkillPos;
        [Tooltip("The SkillPos's Skill's attack distance for return")]
        public SharedFloat SkillAttackDistance;


        AIComp _aiComp;

        public override void OnStart()
        {
            _aiComp = new AIComp(this);
        }

        public override TaskStatus OnUpdate()
        {
            //技能位置
            BattleSkill skill = _aiComp.Unit.SkillCmp.GetSkill(SkillPos.Value);
            if (skill == null)
            {
                return TaskStatus.Failure;
            }

            // Other tasks can read this shared value, such as the attack distance field of
            // AIBlocking.
            SkillAttackDistance.Value = UnitCalc.SkillRange(skill);

            return TaskStatus.Success;
        }
    }
}
