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

        public override void OnStart()
        {
            m_Current = 0;
        }

        public override TaskStatus OnUpdate()
        {
            while (m_Current < children.Count)
            {
                TaskStatus status = RunChild(m_Current);
                if (status == TaskStatus.Running)
                {
                    return TaskStatus.Running;
                }
                if (status == TaskStatus.Failure)
                {
                    return TaskStatus.Failure;
                }
                m_Current++;
            }
            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// Runs the children in order; succeeds at the first child that succeeds, fails when all have failed.
    /// </summary>
    [TaskCategory("Composites")]
    public class Selector : Composite
    {
        private int m_Current;

        public override void OnStart()
        {
            m_Current = 0;
        }

        public override TaskStatus OnUpdate()
        {
            while (m_Current < children.Count)
            {
                TaskStatus status = RunChild(m_Current);
                if (status == TaskStatus.Running)
                {
                    return TaskStatus.Running;
                }
                if (status == TaskStatus.Success)
                {
                    return TaskStatus.Success;
                }
                m_Current++;
            }
            return TaskStatus.Failure;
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
