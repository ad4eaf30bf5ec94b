// Stand-in for Behavior Designer (behaviour-tree plug-in): the standard tasks Wait, Idle, HasReceivedEvent.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Running until waitTime seconds (Time.time) have passed since it started, then Success.
    /// </summary>
    [TaskCategory("Basic")]
    public class Wait : Action
    {
        public SharedFloat waitTime = 1f;

        private float m_StartTime;

        public override void OnStart()
        {
            m_StartTime = Time.time;
        }

        public override TaskStatus OnUpdate()
        {
            return Time.time - m_StartTime >= waitTime.Value ? TaskStatus.Success : TaskStatus.Running;
        }
    }

    /// <summary>
    /// Running for ever.
    /// </summary>
    [TaskCategory("Basic")]
    public class Idle : Action
    {
        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Running;
        }
    }

    /// <summary>
    /// Success once the tree has received the event (Behavior.SendEvent) since its tree asset was loaded, else Failure.
    /// </summary>
    [TaskCategory("Basic")]
    public class HasReceivedEvent : Conditional
    {
        public SharedString eventName;

        public override TaskStatus OnUpdate()
        {
            return Owner.HasReceivedEvent(eventName.Value) ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
