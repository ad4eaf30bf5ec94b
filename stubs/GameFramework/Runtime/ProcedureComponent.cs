// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): ProcedureComponent, which runs the procedure FSM.
using System;
using System.Reflection;
using GameFramework;
using GameFramework.Procedure;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The procedures as a scene sets them: full type names of the available procedures and of the entrance
    /// one. Start creates them, runs OnInit for all and enters the entrance; Update drives OnUpdate.
    /// </summary>
    public sealed class ProcedureComponent : GameFrameworkComponent
    {
        public string[] m_AvailableProcedureTypeNames = new string[0];

        public string m_EntranceProcedureTypeName = null;

        private ProcedureManager m_ProcedureManager = null;

        public ProcedureBase CurrentProcedure
        {
            get { return m_ProcedureManager != null ? m_ProcedureManager.CurrentProcedure : null; }
        }

        private void Start()
        {
            ProcedureBase[] procedures = new ProcedureBase[m_AvailableProcedureTypeNames.Length];
            Type entranceType = null;
            for (int i = 0; i < m_AvailableProcedureTypeNames.Length; i++)
            {
                Type procedureType = FindType(m_AvailableProcedureTypeNames[i]);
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

            m_ProcedureManager = new ProcedureManager();
            m_ProcedureManager.Initialize(procedures);
            m_ProcedureManager.StartProcedure(entranceType);
        }

        private void Update()
        {
            if (m_ProcedureManager != null)
            {
                m_ProcedureManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
            }
        }

        protected override void OnDestroy()
        {
            if (m_ProcedureManager != null)
            {
                m_ProcedureManager.Shutdown();
                m_ProcedureManager = null;
            }

            base.OnDestroy();
        }

        private static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            Type type = Type.GetType(typeName);
            if (type != null)
            {
                return type;
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
    }
}
