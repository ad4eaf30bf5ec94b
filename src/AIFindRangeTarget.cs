/*
 * Action that replaces the shared target list with the units found within Range on every tick, and
 * succeeds only when that list is not empty.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
/// <summary>
/// 寻找范围内的目标
/// </summary>
[TaskCategory("AI")]
public class AIFindRangeTarget : Action
{
    public SharedUnits Targets;
    AIComp _aiComp;
    public SharedFloat Range;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(Range.Value);
        if( Targets.Value.Count > 0)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
        
    }
}
