// Stand-in for Behavior Designer (behaviour-tree plug-in): the composite tasks Sequence, Selector and Parallel.
namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Runs the children in order; fails at the first child that fails, succeeds when all have succeeded.
    /// </summary>
    [TaskCategory("Composites")]
    public class Sequence : Composite
    {
        private int m_Current;

        // The child result that ends the run with that result; Selector stops on Success instead.
        protected virtual TaskStatus StopOn
        {
            get { return TaskStatus.Failure; }
        }

        public override void OnStart()
        {
            m_Current = 0;
        }

        public override TaskStatus OnUpdate()
        {
            while (m_Current < children.Count)
            {
                TaskStatus status = RunChild(m_Current);
                if (status == TaskStatus.Running || status == StopOn)
                {
                    return status;
                }
                m_Current++;
            }
            return StopOn == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    /// <summary>
    /// Runs the children in order; succeeds at the first child that succeeds, fails when all have failed.
    /// </summary>
    [TaskCategory("Composites")]
    public class Selector : Sequence
    {
        protected override TaskStatus StopOn
        {
            get { return TaskStatus.Success; }
        }
    }

    /// <summary>
    /// Runs every child each tick; fails as soon as one fails (ending the others), succeeds when all have succeeded.
    /// </summary>
    [TaskCategory("Composites")]
    public class Parallel : Composite
    {
        private TaskStatus[] m_Results;

        public override void OnStart()
        {
            m_Results = new TaskStatus[children.Count];
        }

        public override TaskStatus OnUpdate()
        {
            bool running = false;
            for (int i = 0; i < children.Count; i++)
            {
                if (m_Results[i] == TaskStatus.Success)
                {
                    continue;
                }
                m_Results[i] = RunChild(i);
                if (m_Results[i] == TaskStatus.Failure)
                {
                    for (int j = 0; j < children.Count; j++)
                    {
                        AbortChild(j);
                    }
                    return TaskStatus.Failure;
                }
                if (m_Results[i] == TaskStatus.Running)
                {
                    running = true;
                }
            }
            return running ? TaskStatus.Running : TaskStatus.Success;
        }
    }
}
