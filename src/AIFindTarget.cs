/*
 * Action that looks up the skill in the chosen slot and replaces the shared target list with the
 * units the skill component finds for that skill's id under FindType.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
/// <summary>
/// 查找目标
/// </summary>
[TaskCategory("AI")]
public class AIFindTarget : Action
{
    public FindTypeEnum FindType;
    public SharedSkillPos SkillType;
    public SharedUnits Targets;
    AIComp _aiComp;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        //技能位置
        BattleSkill skill = _aiComp.Unit.SkillCmp.GetSkill(SkillType.Value );
        // A missing skill fails before Targets is written, so the list from an earlier tick is
        // kept.
        if(skill == null)
        {
            return TaskStatus.Failure;
        }

        //查找目标
        Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(skill.Id , FindType);
        
        if (Targets.Value.Count > 0)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
