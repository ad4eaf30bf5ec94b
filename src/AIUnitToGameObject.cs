/*
 * Behavior tree action that copies each target unit's game object into OutObjects, with OutObject
 * ending on the last target's object. It fails, leaving both outputs untouched, when Targets is
 * empty.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


    [TaskCategory("AI")]

public class AIUnitToGameObject : Action
{
    public SharedUnits Targets;
    public SharedGameObjectList OutObjects;
    public SharedGameObject OutObject;
    
    public override void OnStart()
    {
        
    }

    public override TaskStatus OnUpdate()
    {
        if (Targets.Value.Count == 0) {
            return TaskStatus.Failure;
        }
        OutObjects.Value.Clear();
        foreach (var enemy in Targets.Value) {
            OutObjects.Value.Add(enemy.Trans.gameObject);
            OutObject.SetValue(enemy.Trans.gameObject);
        }

        return TaskStatus.Success;
    }

}
