/*
 * Starting procedure. In package resource mode outside the editor resource mode, it subscribes to
 * the resource-init-complete event, starts resource initialisation, and moves to
 * ProcedureLoadBattle when that event arrives. Otherwise it moves there at once.
 */
using System;
using UnityEngine;
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using GameFramework.Resource;
using UnityGameFramework.Runtime;
using ProtoBuf;
using System.Security.Cryptography;

namespace Zalvevex.RPG.GameClient
{
    public class ProcedureLaunch : ProcedureBase
    {
        private bool m_Connected = false;
        private IFsm<IProcedureManager> m_Owner;
        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);

            // Resources are initialised only in package mode outside the editor resource mode;
            // otherwise there is nothing to initialise and the battle loads at once.
            if (!GameEntry.GameBase.EditorResourceMode &&
                GameEntry.Resource.ResourceMode == ResourceMode.Package)
            {
                GameEntry.Event.Subscribe(EventId.ResourceInitComplete, onLoadAssets);
                GameEntry.Resource.InitResources();
            }
            else
            {
                ChangeState<ProcedureLoadBattle>(procedureOwner);
            }
           
            // m_Owner is kept for onLoadAssets, which later changes state on the same owner that
            // was passed to OnEnter.
            m_Owner = procedureOwner;
        }

        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);
        }
        private void onLoadAssets(object sender, GameEventArgs e)
        {
            ChangeState<ProcedureLoadBattle>(m_Owner);
        }
    }
}
