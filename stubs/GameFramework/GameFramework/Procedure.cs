// Stand-in for GameFramework.Procedure (Game Framework library): IProcedureManager, ProcedureBase, ProcedureManager.
using System;
using GameFramework.Fsm;

namespace GameFramework.Procedure
{
    public interface IProcedureManager
    {
        ProcedureBase CurrentProcedure
        {
            get;
        }
    }

    public abstract class ProcedureBase : FsmState<IProcedureManager>
    {
    }

    /// <summary>
    /// Owns the procedure FSM (named "Procedure"): Initialize creates it and runs every OnInit,
    /// StartProcedure enters the entrance, Update drives OnUpdate.
    /// </summary>
    public sealed class ProcedureManager : IProcedureManager
    {
        private Fsm<IProcedureManager> m_ProcedureFsm;

        public ProcedureBase CurrentProcedure
        {
            get { return m_ProcedureFsm != null ? (ProcedureBase)m_ProcedureFsm.CurrentState : null; }
        }

        public IFsm<IProcedureManager> ProcedureFsm
        {
            get { return m_ProcedureFsm; }
        }

        public void Initialize(params ProcedureBase[] procedures)
        {
            m_ProcedureFsm = new Fsm<IProcedureManager>("Procedure", this, procedures);
        }

        public void StartProcedure(Type procedureType)
        {
            if (m_ProcedureFsm == null)
            {
                throw new InvalidOperationException("You must initialize procedure first.");
            }

            m_ProcedureFsm.Start(procedureType);
        }

        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (m_ProcedureFsm != null)
            {
                m_ProcedureFsm.Update(elapseSeconds, realElapseSeconds);
            }
        }

        public void Shutdown()
        {
            if (m_ProcedureFsm != null)
            {
                m_ProcedureFsm.Shutdown();
            }
        }
    }
}
