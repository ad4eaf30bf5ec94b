// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): ProcedureComponent, which runs the procedure FSM.
using System;
using GameFramework;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The procedures as a scene sets them: full type names of the available procedures and of the entrance
    /// one. Start creates them and the FSM named "Procedure" (which runs OnInit for all) and enters the
    /// entrance; Update drives OnUpdate.
    /// </summary>
    public sealed class ProcedureComponent : GameFrameworkComponent
    {
        public string[] m_AvailableProcedureTypeNames = new string[0];

        public string m_EntranceProcedureTypeName = null;

        private Fsm<IProcedureManager> m_ProcedureFsm = null;

        private void Start()
        {
            ProcedureBase[] procedures = new ProcedureBase[m_AvailableProcedureTypeNames.Length];
            Type entranceType = null;
            for (int i = 0; i < m_AvailableProcedureTypeNames.Length; i++)
            {
                Type procedureType = Type.GetType(m_AvailableProcedureTypeNames[i]);
                if (procedureType == null || !typeof(ProcedureBase).IsAssignableFrom(procedureType))
                {
                    Log.Error("Can not find procedure type '{0}'.", m_AvailableProcedureTypeNames[i]);
                    return;
                }

                procedures[i] = (ProcedureBase)Activator.CreateInstance(procedureType);
                if (m_AvailableProcedureTypeNames[i] == m_EntranceProcedureTypeName)
                {
                    entranceType = procedureType;
                }
            }

            if (entranceType == null)
            {
                Log.Error("Entrance procedure '{0}' is not an available procedure.", m_EntranceProcedureTypeName);
                return;
            }

            m_ProcedureFsm = new Fsm<IProcedureManager>("Procedure", procedures);
            m_ProcedureFsm.Start(entranceType);
        }

        private void Update()
        {
            if (m_ProcedureFsm != null)
            {
                m_ProcedureFsm.Update(Time.deltaTime, Time.unscaledDeltaTime);
            }
        }

        protected override void OnDestroy()
        {
            if (m_ProcedureFsm != null)
            {
                m_ProcedureFsm.Shutdown();
                m_ProcedureFsm = null;
            }

            base.OnDestroy();
        }
    }
}
