// Stand-in for Behavior Designer (behaviour-tree plug-in): the decorator tasks Inverter, ReturnSuccess and
// UntilSuccess. A decorator runs its first child; a repeat starts on the next tick.
namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Turns the child's Success into Failure and Failure into Success.
    /// </summary>
    [TaskCategory("Decorators")]
    public class Inverter : Decorator
    {
        public override TaskStatus OnUpdate()
        {
            TaskStatus status = RunChild(0);
            if (status == TaskStatus.Success)
            {
                return TaskStatus.Failure;
            }
            if (status == TaskStatus.Failure)
            {
                return TaskStatus.Success;
            }
            return status;
        }
    }

    /// <summary>
    /// Succeeds whenever the child is done, whatever its result.
    /// </summary>
    [TaskCategory("Decorators")]
    public class ReturnSuccess : Decorator
    {
        public override TaskStatus OnUpdate()
        {
            TaskStatus status = RunChild(0);
            return status == TaskStatus.Running ? TaskStatus.Running : TaskStatus.Success;
        }
    }

    /// <summary>
    /// Runs the child again (next tick) until it succeeds, then succeeds.
    /// </summary>
    [TaskCategory("Decorators")]
    public class UntilSuccess : Decorator
    {
        public override TaskStatus OnUpdate()
        {
            TaskStatus status = RunChild(0);
            return status == TaskStatus.Success ? TaskStatus.Success : TaskStatus.Running;
        }
    }
}
