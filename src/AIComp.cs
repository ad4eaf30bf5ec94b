/*
 * Finds a task's battle unit through the UnitVisual on the parent of the task owner's object.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

/// <summary>
/// Ai组件
/// </summary>
public class AIComp
{
    public AIComp(Task t)
    {
        Unit = t.Owner.transform.parent.GetComponent<UnitVisual>().Unit;
    }
    public BattleUnit Unit { get; private set; }
}
