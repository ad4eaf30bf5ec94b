// Stand-in for Behavior Designer (behaviour-tree plug-in): Task and its kinds (Action, Conditional, ParentTask,
// Composite, Decorator), TaskStatus and the task attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }

    /// <summary>
    /// One node of a tree. The tree (Owner) starts it (OnStart), updates it each tick until it returns a status other
    /// than Running, then ends it (OnEnd). OnAwake runs once, when the tree is first enabled.
    /// </summary>
    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;

        private Behavior m_Owner;
        private bool m_Started;

        public Behavior Owner
        {
            get { return m_Owner; }
        }

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnReset()
        {
        }

        protected T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        protected Coroutine StartCoroutine(IEnumerator routine)
        {
            return m_Owner.StartCoroutine(routine);
        }

        internal void Bind(Behavior owner)
        {
            m_Owner = owner;
            gameObject = owner.gameObject;
            transform = owner.transform;
        }

        /// <summary>
        /// Runs the task for one tick: starts it if it is not running, updates it, ends it when it is done.
        /// </summary>
        internal TaskStatus Run()
        {
            if (!m_Started)
            {
                m_Started = true;
                OnStart();
            }
            TaskStatus status = OnUpdate();
            if (status != TaskStatus.Running)
            {
                m_Started = false;
                OnEnd();
            }
            return status;
        }

        /// <summary>
        /// Ends the task (and its running children first) without a result.
        /// </summary>
        internal virtual void Abort()
        {
            if (m_Started)
            {
                m_Started = false;
                OnEnd();
            }
        }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }

    public abstract class ParentTask : Task
    {
        protected internal List<Task> children = new List<Task>();

        /// <summary>
        /// Runs child i for one tick (starting, resuming or ending it).
        /// </summary>
        protected TaskStatus RunChild(int index)
        {
            return children[index].Run();
        }

        protected void AbortChild(int index)
        {
            children[index].Abort();
        }

        internal override void Abort()
        {
            for (int i = 0; i < children.Count; i++)
            {
                children[i].Abort();
            }
            base.Abort();
        }
    }

    public abstract class Composite : ParentTask
    {
    }

    /// <summary>
    /// A parent with one child (the first).
    /// </summary>
    public abstract class Decorator : ParentTask
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute
    {
        public TaskIconAttribute(string iconPath)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
