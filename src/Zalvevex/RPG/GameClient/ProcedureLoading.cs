/*
 * Start-up procedure. OnInit subscribes to the resource-initialised event and starts resource
 * initialisation. When that event arrives, the FSM changes to ProcedureLoadBattle. OnEnter also
 * subscribes to scene-load success, which leads to the same change, and OnLeave removes that
 * subscription.
 */
using System;
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Zalvevex.RPG.GameClient
{
    public class ProcedureLoading : ProcedureBase
    {
        private float m_ConnectTimeOut;
        private IFsm<IProcedureManager> m_Owner;
        private float m_WaitingConnectTime = 1f;
        private bool isFirstTimeLoad = true;


        public ProcedureLoading()
        {
        }

        /// <summary>
        /// The FSM is stored because event handlers get no FSM argument, yet ChangeState needs one.
        /// </summary>
        protected override void OnInit(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnInit(procedureOwner); 

            m_Owner = procedureOwner;

            m_ConnectTimeOut = 10f;
           


            // The subscription comes before InitResources, so the completion event cannot arrive
            // unheard.
            GameEntry.Event.Subscribe(EventId.ResourceInitComplete, onLoadAssets);

            GameEntry.Resource.InitResources();
        }

        protected override void OnEnter(IFsm<IProcedureManager> owner)
        {
            base.OnEnter(owner);

            onLoadSystemData();

            GameEntry.Event.Subscribe(EventId.LoadSceneSuccess, onLoadSceneSuccess);
        }
        private void LoadMainScene()
        {
            ChangeState<ProcedureLoadBattle>(m_Owner);
        }
        protected override void OnUpdate(IFsm<IProcedureManager> owner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(owner, elapseSeconds, realElapseSeconds);
        }

        private void onLoadAssets(object sender, GameEventArgs e)
        {
            ChangeState<ProcedureLoadBattle>(m_Owner);           
        }

        protected override void OnLeave(IFsm<IProcedureManager> owner, bool isShutDown)
        {
            // Without this, the Battle scene loaded by ProcedureLoadBattle would raise this
            // handler and change the state again.
            GameEntry.Event.Unsubscribe(EventId.LoadSceneSuccess, onLoadSceneSuccess);           
            
            base.OnLeave(owner, isShutDown);
        }

        private void onLoadSystemData()
        {
            
        }

        private void onConnected(object sender, GameEventArgs e)
        {
            
        }

        private void onLoadSceneSuccess(object sender, GameEventArgs e)
        {
            ChangeState<ProcedureLoadBattle>(m_Owner);
        }

        private void onLoginSuccess(object sender, GameEventArgs e)
        {
            
        }



        private void onLoadingComplete(object sender, GameEventArgs e)
        {
            
        }



        private void onGetNecessaryDataResponse(object sender, GameEventArgs e)
        {
            
        }
        
    }
}
