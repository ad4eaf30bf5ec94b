// Stand-in for GameFramework.Fsm (Game Framework library): IFsm<T>, FsmState<T> and the Fsm<T> that runs them.
using System;
using System.Collections.Generic;

namespace GameFramework.Fsm
{
    public interface IFsm<T> where T : class
    {
        string Name
        {
            get;
        }

        T Owner
        {
            get;
        }

        FsmState<T> CurrentState
        {
            get;
        }

        bool HasData(string name);

        TData GetData<TData>(string name) where TData : Variable;

        Variable GetData(string name);

        void SetData<TData>(string name, TData data) where TData : Variable;
    }

    /// <summary>
    /// A state. The hooks are plain protected virtual so that subclasses in this assembly override them
    /// with protected override; the Fsm reaches them through the internal Do* bridges.
    /// </summary>
    public abstract class FsmState<T> where T : class
    {
        protected virtual void OnInit(IFsm<T> fsm)
        {
        }

        protected virtual void OnEnter(IFsm<T> fsm)
        {
        }

        protected virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds)
        {
        }

        protected virtual void OnLeave(IFsm<T> fsm, bool isShutdown)
        {
        }

        protected void ChangeState<TState>(IFsm<T> fsm) where TState : FsmState<T>
        {
            Fsm<T> fsmImplement = fsm as Fsm<T>;
            if (fsmImplement == null)
            {
                throw new InvalidOperationException("FSM is invalid.");
            }

            fsmImplement.ChangeState(typeof(TState));
        }

        internal void DoInit(IFsm<T> fsm)
        {
            OnInit(fsm);
        }

        internal void DoEnter(IFsm<T> fsm)
        {
            OnEnter(fsm);
        }

        internal void DoUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds)
        {
            OnUpdate(fsm, elapseSeconds, realElapseSeconds);
        }

        internal void DoLeave(IFsm<T> fsm, bool isShutdown)
        {
            OnLeave(fsm, isShutdown);
        }
    }

    /// <summary>
    /// Holds one instance per state type and the named data. Every state change is logged as "Name → State".
    /// </summary>
    public sealed class Fsm<T> : IFsm<T> where T : class
    {
        private readonly string m_Name;
        private readonly T m_Owner;
        private readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();
        private readonly Dictionary<string, Variable> m_Datas = new Dictionary<string, Variable>();
        private FsmState<T> m_CurrentState;

        public Fsm(string name, T owner, params FsmState<T>[] states)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (states == null || states.Length < 1)
            {
                throw new ArgumentException("FSM states is invalid.");
            }

            m_Name = name ?? string.Empty;
            m_Owner = owner;
            foreach (FsmState<T> state in states)
            {
                if (state == null)
                {
                    throw new ArgumentException("FSM state is invalid.");
                }

                Type stateType = state.GetType();
                if (m_States.ContainsKey(stateType))
                {
                    throw new ArgumentException(string.Format("FSM '{0}' state '{1}' is already exist.", m_Name, stateType.FullName));
                }

                m_States.Add(stateType, state);
            }

            foreach (FsmState<T> state in states)
            {
                state.DoInit(this);
            }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public T Owner
        {
            get { return m_Owner; }
        }

        public FsmState<T> CurrentState
        {
            get { return m_CurrentState; }
        }

        public void Start(Type stateType)
        {
            if (m_CurrentState != null)
            {
                throw new InvalidOperationException("FSM is running, can not start again.");
            }

            FsmState<T> state = GetState(stateType);
            m_CurrentState = state;
            Log.Info("{0} → {1}", m_Name, stateType.Name);
            state.DoEnter(this);
        }

        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (m_CurrentState == null)
            {
                return;
            }

            m_CurrentState.DoUpdate(this, elapseSeconds, realElapseSeconds);
        }

        public void Shutdown()
        {
            if (m_CurrentState != null)
            {
                FsmState<T> state = m_CurrentState;
                m_CurrentState = null;
                state.DoLeave(this, true);
            }
        }

        internal void ChangeState(Type stateType)
        {
            if (m_CurrentState == null)
            {
                throw new InvalidOperationException("Current state is invalid.");
            }

            FsmState<T> state = GetState(stateType);
            m_CurrentState.DoLeave(this, false);
            m_CurrentState = state;
            Log.Info("{0} → {1}", m_Name, stateType.Name);
            state.DoEnter(this);
        }

        private FsmState<T> GetState(Type stateType)
        {
            FsmState<T> state;
            if (!m_States.TryGetValue(stateType, out state))
            {
                throw new InvalidOperationException(string.Format("FSM '{0}' can not find state '{1}'.", m_Name, stateType.FullName));
            }

            return state;
        }

        public bool HasData(string name)
        {
            return m_Datas.ContainsKey(name);
        }

        public TData GetData<TData>(string name) where TData : Variable
        {
            return GetData(name) as TData;
        }

        public Variable GetData(string name)
        {
            Variable data;
            return m_Datas.TryGetValue(name, out data) ? data : null;
        }

        public void SetData<TData>(string name, TData data) where TData : Variable
        {
            m_Datas[name] = data;
        }
    }
}
