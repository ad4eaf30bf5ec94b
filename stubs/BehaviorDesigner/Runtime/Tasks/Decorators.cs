// Stand-in for Behavior Designer (behaviour-tree plug-in): the decorator tasks Repeater, Inverter, ReturnSuccess,
// UntilSuccess and UntilFailure. A decorator runs its first child; a repeat starts on the next tick.
namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Runs the child count times (or for ever), one run per tick at most; with endOnFailure a failing child ends it.
    /// </summary>
    [TaskCategory("Decorators")]
    public class Repeater : Decorator
    {
        public SharedInt count = 1;
        public SharedBool repeatForever = false;
        public SharedBool endOnFailure = false;

        private int m_Done;

        public override void OnStart()
        {
            m_Done = 0;
        }

        public override TaskStatus OnUpdate()
        {
            TaskStatus status = RunChild(0);
            if (status == TaskStatus.Running)
            {
                return TaskStatus.Running;
            }
            if (endOnFailure.Value && status == TaskStatus.Failure)
            {
                return TaskStatus.Failure;
            }
            m_Done++;
            if (!repeatForever.Value && m_Done >= count.Value)
            {
                return status;
            }
            return TaskStatus.Running;
        }
    }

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

    /// <summary>
    /// Runs the child again (next tick) until it fails, then fails.
    /// </summary>
    [TaskCategory("Decorators")]
    public class UntilFailure : Decorator
    {
        public override TaskStatus OnUpdate()
        {
            TaskStatus status = RunChild(0);
            return status == TaskStatus.Failure ? TaskStatus.Failure : TaskStatus.Running;
        }
    }
}
