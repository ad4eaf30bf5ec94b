/*
 * Behaviour tree action that turns the owning unit toward the first unit in the shared target list
 * and casts the skill in the chosen slot at the whole list. It reports Running after each cast and
 * Failure when the list is empty or the slot has no skill, so it never reports Success.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("AI")]
public class AIAttack : Action
{
    public SharedUnits Targets;
    AIComp _aiComp;
    public SharedSkillPos SkillType;
    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        //攻击第一个目标
        if(Targets.Value.Count > 0)
        {
            // Only the first target sets the facing, although DoSkill receives the whole list.
            var dir = Targets.Value[0].Position - _aiComp.Unit.Position;
            // The signed yaw from +z: negative for a target to the left, positive to the right.
            _aiComp.Unit.Rotation = Quaternion.AngleAxis(Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, Vector3.up);

            BattleSkill skill = _aiComp.Unit.SkillCmp.GetSkill(SkillType.Value);
            if (skill == null)
            {
                return TaskStatus.Failure;
            }
            skill.DoSkill(_aiComp.Unit, Targets.Value);
            return TaskStatus.Running;
        }
        return TaskStatus.Failure;

        
    }
}
