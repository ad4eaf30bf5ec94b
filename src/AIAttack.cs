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
            var dir = Targets.Value[0].Position - _aiComp.Unit.Position;
            // Vector3.Angle is unsigned (0 to 180), so a target to the left and one to the right
            // at the same angle give the same rotation.
            _aiComp.Unit.Rotation = Quaternion.AngleAxis(Vector3.Angle(Vector3.forward, dir), Vector3.up);

            BattleSkill skill = _aiComp.Unit.SkillCmp.GetSkill(SkillType.Value);
            if (skill == null)
            {
                // Fails when no skill is in the slot, so the tree can choose another branch.
                return TaskStatus.Failure;
            }
            skill.DoSkill(_aiComp.Unit, Targets.Value);
            return TaskStatus.Running;
        }
        return TaskStatus.Failure;

        
    }
}
