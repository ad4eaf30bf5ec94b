/*
 * Action that puts the owning unit's animator GameObject and its transform's GameObject into two
 * shared variables so other tasks can read them, then always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
/// <summary>
/// 获取ae预制体
/// </summary>
[TaskCategory("AI")]
public class AIGetAnimator : Action
{
    public SharedGameObject AnimatorObj;
    public SharedGameObject SelfObj;
    AIComp _aiComp;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        AnimatorObj.Value = _aiComp.Unit.AnimSmCmp.Anim.gameObject;
        SelfObj.SetValue(_aiComp.Unit.Trans.gameObject);
        return TaskStatus.Success;
    }
}
