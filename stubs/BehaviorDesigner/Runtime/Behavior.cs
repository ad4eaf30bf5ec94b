// Stand-in for Behavior Designer (behaviour-tree plug-in): Behavior / BehaviorTree, the component that runs a tree
// asset on its GameObject (start, restart, events, variables).
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
        private ExternalBehavior m_ExternalBehavior;
        private Task m_Root;
        private Dictionary<string, SharedVariable> m_Variables = new Dictionary<string, SharedVariable>();
        private HashSet<string> m_ReceivedEvents = new HashSet<string>();
        private bool m_Awoken;
        private bool m_Running;
        private bool m_Completed;
        private TaskStatus m_ExecutionStatus = TaskStatus.Inactive;

        /// <summary>
        /// The tree asset. Setting it builds this component's own tasks and variables from it; a running tree starts
        /// again on the new one, and one that is enabled starts if StartWhenEnabled.
        /// </summary>
        public ExternalBehavior ExternalBehavior
        {
            get { return m_ExternalBehavior; }
            set
            {
                bool wasRunning = m_Running;
                if (wasRunning)
                {
                    DisableBehavior();
                }
                m_ExternalBehavior = value;
                m_Variables.Clear();
                m_ReceivedEvents.Clear();
                m_Awoken = false;
                m_Root = value == null ? null : value.Instantiate(this, m_Variables);
                if (wasRunning || (StartWhenEnabled && isActiveAndEnabled))
                {
                    EnableBehavior();
                }
            }
        }

        public bool StartWhenEnabled { get; set; } = true;

        public bool RestartWhenComplete { get; set; }

        /// <summary>
        /// Running while the tree runs, Success or Failure once it has completed, Inactive before it starts or after
        /// DisableBehavior.
        /// </summary>
        public TaskStatus ExecutionStatus
        {
            get { return m_ExecutionStatus; }
        }

        /// <summary>
        /// Starts the tree (from the root) unless it is running; the BehaviorManager ticks it from now on.
        /// </summary>
        public void EnableBehavior()
        {
            if (m_Root == null || m_Running)
            {
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                Awaken(m_Root);
            }
            m_Running = true;
            m_Completed = false;
            m_ExecutionStatus = TaskStatus.Running;
            BehaviorManager.Register(this);
        }

        /// <summary>
        /// Stops the tree: running tasks are ended and it is no longer ticked.
        /// </summary>
        public void DisableBehavior()
        {
            if (!m_Running)
            {
                return;
            }
            m_Running = false;
            m_ExecutionStatus = TaskStatus.Inactive;
            m_Root.Abort();
            BehaviorManager.Unregister(this);
        }

        public void SendEvent(string name)
        {
            m_ReceivedEvents.Add(name);
        }

        public SharedVariable GetVariable(string name)
        {
            SharedVariable variable;
            return m_Variables.TryGetValue(name, out variable) ? variable : null;
        }

        public T FindTask<T>() where T : Task
        {
            return Find<T>(m_Root);
        }

        internal bool HasReceivedEvent(string name)
        {
            return m_ReceivedEvents.Contains(name);
        }

        /// <summary>
        /// One tick: resumes the running tasks (or starts the root); a completed tree restarts on the next tick if
        /// RestartWhenComplete, else stops.
        /// </summary>
        internal void TickTree()
        {
            if (!m_Running)
            {
                return;
            }
            if (m_Completed)
            {
                m_Completed = false;
                m_ExecutionStatus = TaskStatus.Running;
            }
            TaskStatus status = m_Root.Run();
            if (status == TaskStatus.Running || !m_Running)
            {
                return;
            }
            m_ExecutionStatus = status;
            m_Completed = true;
            if (!RestartWhenComplete)
            {
                m_Running = false;
                BehaviorManager.Unregister(this);
            }
        }

        // Instantiate's copy gets its own tasks and variables, not yet started.
        internal override void OnCloned()
        {
            base.OnCloned();
            m_Variables = new Dictionary<string, SharedVariable>();
            m_ReceivedEvents = new HashSet<string>();
            m_Awoken = false;
            m_Running = false;
            m_Completed = false;
            m_ExecutionStatus = TaskStatus.Inactive;
            m_Root = m_ExternalBehavior == null ? null : m_ExternalBehavior.Instantiate(this, m_Variables);
        }

        protected void OnEnable()
        {
            if (StartWhenEnabled)
            {
                EnableBehavior();
            }
        }

        protected void OnDisable()
        {
            DisableBehavior();
        }

        protected void OnDestroy()
        {
            DisableBehavior();
        }

        private static void Awaken(Task task)
        {
            task.OnAwake();
            ParentTask parent = task as ParentTask;
            if (parent != null)
            {
                for (int i = 0; i < parent.children.Count; i++)
                {
                    Awaken(parent.children[i]);
                }
            }
        }

        private static T Find<T>(Task task) where T : Task
        {
            if (task == null)
            {
                return null;
            }
            if (task is T)
            {
                return (T)task;
            }
            ParentTask parent = task as ParentTask;
            if (parent != null)
            {
                for (int i = 0; i < parent.children.Count; i++)
                {
                    T found = Find<T>(parent.children[i]);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public class BehaviorTree : Behavior
    {
    }
}
