/*
 * Conditional task that succeeds only when the first unit in the shared target list is within
 * range of the skill in the chosen slot, as UnitCalc.IsInRange decides.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 检查是否在技能范围内
/// </summary>
[TaskCategory("AI")]
public class AIIsInSkillRange : Conditional
{
    AIComp _aiComp;
    public SharedSkillPos SkillPos;
    public SharedUnits Targets;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        if(Targets.Value.Count == 0)
        {
            return TaskStatus.Failure;
        }

        //判断第一个target
        var target = Targets.Value[0];
        
        BattleSkill skill = _aiComp.Unit.SkillCmp.GetSkill(SkillPos.Value);
        // A missing skill counts as out of range and gives Failure, not an error.
        if (skill == null || !UnitCalc.IsInRange(_aiComp.Unit, target, skill))
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}
