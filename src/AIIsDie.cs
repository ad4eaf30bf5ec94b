/*
 * Conditional task that succeeds while the owning unit's attribute component reports it dead, and
 * fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
/// <summary>
/// 是否死亡
/// </summary>
[TaskCategory("AI")]
public class AIIsDie : Conditional
{
    AIComp _aiComp;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        if (_aiComp.Unit.AttrCmp.IsDie())
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
        
    }
}
