// Stand-in for UnityEngine (Unity engine): Component, Behaviour, MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        // stand-in plumbing: a component was added to its GameObject (before Awake)
        internal virtual void OnAdded()
        {
        }

        // stand-in plumbing: this is a fresh copy made by Instantiate (references already re-pointed)
        internal virtual void OnCloned()
        {
        }

        internal virtual void ResetForCopy(GameObject owner)
        {
            m_GameObject = owner;
            m_Destroyed = false;
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;
        internal bool m_Registered;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.m_InScene)
                {
                    PlayerLoop.RefreshComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed; }
        }

        // stand-in plumbing: per-frame work of engine components (animation, agents, scroll views), after Update
        internal virtual void EngineUpdate()
        {
        }

        internal void SetEnabledSilently(bool value)
        {
            m_Enabled = value;
        }

        internal override void ResetForCopy(GameObject owner)
        {
            base.ResetForCopy(owner);
            m_Awoken = false;
            m_EnabledState = false;
            m_Started = false;
            m_Registered = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal float m_WaitUntilTime;
        internal bool m_Done;
        internal int m_LastFrame;
    }

    /// <summary>
    /// Unlike Unity, where WaitForSeconds derives from YieldInstruction, this class has no base
    /// type and only stores the seconds.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // The coroutine steps into it as into a nested routine until the predicate is true.
    public sealed class WaitUntil : IEnumerator
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !m_Predicate();
        }

        public void Reset()
        {
        }
    }
}
