/*
 * Action that reads the owning unit's base value for AttrType, casts it to float into AttrVal on
 * each tick, and always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
/// <summary>
/// 获取属性
/// </summary>
[TaskCategory("AI")]
public class AIGetAttr : Action
{
    public AttrTypeEnum AttrType;
    public SharedFloat AttrVal;
    AIComp _aiComp;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        AttrVal.Value = (float)_aiComp.Unit.AttrCmp.GetBaseAttr(AttrType);
        return TaskStatus.Success;
    }
}
