// Stand-in for GameFramework.Fsm (Game Framework library): IFsm<T>, FsmState<T> and the Fsm<T> that runs them.
using System;
using System.Collections.Generic;

namespace GameFramework.Fsm
{
    public interface IFsm<T> where T : class
    {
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
            ((Fsm<T>)fsm).ChangeState(typeof(TState));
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
    /// Holds one instance per state type and the named data; the constructor runs every OnInit. Every state
    /// change is logged as "Name → State".
    /// </summary>
    public sealed class Fsm<T> : IFsm<T> where T : class
    {
        private readonly string m_Name;
        private readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();
        private readonly Dictionary<string, Variable> m_Datas = new Dictionary<string, Variable>();
        private FsmState<T> m_CurrentState;

        public Fsm(string name, params FsmState<T>[] states)
        {
            m_Name = name;
            foreach (FsmState<T> state in states)
            {
                m_States.Add(state.GetType(), state);
            }

            foreach (FsmState<T> state in states)
            {
                state.DoInit(this);
            }
        }

        public void Start(Type stateType)
        {
            m_CurrentState = m_States[stateType];
            Log.Info(m_Name + " → " + stateType.Name);
            m_CurrentState.DoEnter(this);
        }

        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            m_CurrentState.DoUpdate(this, elapseSeconds, realElapseSeconds);
        }

        public void Shutdown()
        {
            FsmState<T> state = m_CurrentState;
            m_CurrentState = null;
            state.DoLeave(this, true);
        }

        internal void ChangeState(Type stateType)
        {
            m_CurrentState.DoLeave(this, false);
            Start(stateType);
        }

        public void SetData<TData>(string name, TData data) where TData : Variable
        {
            m_Datas[name] = data;
        }
    }
}
