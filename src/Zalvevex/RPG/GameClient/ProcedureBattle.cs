/*
 * Battle procedure in the game framework's procedure state machine. On entering, it loads the
 * battle scene by asset path and stores that path as a VarString under "CurrentScene" in the state
 * machine's data. It then subscribes to the scene-load and entity-show success events. Leaving
 * unsubscribes the same two handlers before the base leave runs. The scene-load handler does
 * nothing, and the entity-show handler only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using GameFramework.Resource;
using UnityGameFramework.Runtime;
using ProtoBuf;

namespace Zalvevex.RPG.GameClient
{
    public class ProcedureBattle : ProcedureBase
    {
        #region FiniteStateMachine
        private IFsm<IProcedureManager> m_Owner;
        private List<int> CharacterInBattleList = new List<int>();
       
        protected override void OnEnter(IFsm<IProcedureManager> Owner)
        {
            base.OnEnter(Owner);
            m_Owner = Owner;
            
            string sceneAssetName = string.Empty;

            sceneAssetName = "Assets/Main/Scenes/Battle.unity";
            GameEntry.Scene.LoadScene(sceneAssetName);

            VarString oriScene = new VarString();
            oriScene.SetValue(sceneAssetName);
            // "CurrentScene" is stored in the owner state machine's data, where other procedures
            // can read it with GetData.
            Owner.SetData<VarString>("CurrentScene", oriScene);
            GameEntry.Event.Subscribe(EventId.LoadSceneSuccess, onLoadSceneSuccess);
            GameEntry.Event.Subscribe(EventId.ShowEntitySuccess, onShowEntitySuccess);
        }
        protected override void OnUpdate(IFsm<IProcedureManager> Owner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(Owner, elapseSeconds, realElapseSeconds);
        }
        protected override void OnLeave(IFsm<IProcedureManager> Owner, bool isShutDown)
        {
            // Unsubscribing the same delegates stops these handlers from running after the
            // procedure has left; the next OnEnter subscribes them again.
            GameEntry.Event.Unsubscribe(EventId.LoadSceneSuccess, onLoadSceneSuccess);
            GameEntry.Event.Unsubscribe(EventId.ShowEntitySuccess, onShowEntitySuccess);
            base.OnLeave(Owner, isShutDown);
        }
        #endregion

        private void onLoadSceneSuccess(object sender, GameEventArgs e)
        {
        }

        private void onEnterBattleResponse(object sender, GameEventArgs e)
        {
        }

        private void onShowEntitySuccess(object sender, GameEventArgs e)
        {
          
            // The as cast yields null when e is a different event type.
            ShowEntitySuccessEventArgs resv = e as ShowEntitySuccessEventArgs;
            Log.Info("onShowEntitySuccess");

        }
        private void onCameraReady(object sender, GameEventArgs e)
        {
            GameEntry.Loading.AddMaxProgress(0.1f);
        }

        private void onLoadingComplete(object sender, GameEventArgs e)
        {
            GameEntry.Loading.CloseLoadingMask();
        }
    }
}
