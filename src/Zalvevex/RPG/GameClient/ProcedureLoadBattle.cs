/*
 * Procedure that sets up the battle. On entry it hides the loaded entities, clears the shared
 * character record, subscribes to scene-load and entity-shown events, records the scene path in
 * the FSM and starts loading the scene. When the scene has loaded, it requests six characters
 * through the entity system. When the hero's entity is shown, it aims the camera at that hero. The
 * static lists let other code look up or remove the characters.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Fsm;
using GameFramework.Procedure;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;
using Zalvevex.RPG.GameClient;

namespace Zalvevex.RPG.GameClient
{
    /// <summary>
    /// Loads the battle scene and puts its name into the FSM, spawns the player characters and
    /// points the free-look camera at the hero with entity id 1008.
    /// </summary>
    public class ProcedureLoadBattle : ProcedureBase
    {


        private IFsm<IProcedureManager> m_Owner;
        private int LoadEntityCount = 0;
        private VarBool isDemo;

        /// <summary>
        /// Static, so it outlives the procedure instance; it holds entity ids only, is cleared in
        /// OnEnter, and RemoveCharacter takes ids out of it.
        /// </summary>
        public static List<int> CharacterInBattleList = new List<int>();
        /// <summary>
        /// Replaced with an empty dictionary on each OnEnter.
        /// </summary>
        public static Dictionary<int, GameObject> characterlist;
        public static GameObject character;
        public GameObject uinumber;

        public ProcedureLoadBattle()
        {
        }

        protected override void OnEnter(IFsm<IProcedureManager> owner)
        {
            base.OnEnter(owner);
            m_Owner = owner;

            // Hides entities left from earlier states before the battle scene loads.
            GameEntry.Entity.HideAllLoadedEntities();
            CharacterInBattleList.Clear();
            characterlist = new Dictionary<int, GameObject>();
            string SceneAssetName = string.Empty;
            
            // The handlers are subscribed before LoadScene, so its success event cannot arrive
            // unheard.
            GameEntry.Event.Subscribe(EventId.LoadSceneSuccess, onLoadSceneSuccess);
            GameEntry.Event.Subscribe(EventId.ShowEntitySuccess, onShowEntitySuccess);

            SceneAssetName = "Assets/Main/Scenes/Battle.unity";
            VarString sceneVar = new VarString();
            sceneVar.SetValue(SceneAssetName);
            // Other procedures can read the scene path from the FSM under the key "CurrentScene".
            owner.SetData<VarString>("CurrentScene", sceneVar);
            GameEntry.Scene.LoadScene(SceneAssetName);
            LoadEntityCount = 0;
            
        }
        /// <summary>
        /// An id that is not in the list is ignored, and only its first occurrence is removed.
        /// </summary>
        public static void RemoveCharacter(int key)
        {
            if (CharacterInBattleList.Contains(key) == true)
            {
                CharacterInBattleList.Remove(key);
            }

        }

        protected override void OnUpdate(IFsm<IProcedureManager> owner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(owner, elapseSeconds, realElapseSeconds);
        }

        protected override void OnLeave(IFsm<IProcedureManager> owner, bool isShutDown)
        {
            // These remove the two subscriptions made in OnEnter, so neither handler runs after
            // this state is left.
            GameEntry.Event.Unsubscribe(EventId.LoadSceneSuccess, onLoadSceneSuccess);

            GameEntry.Event.Unsubscribe(EventId.ShowEntitySuccess, onShowEntitySuccess);

            base.OnLeave(owner, isShutDown);
        }

        /// <summary>
        /// Creates the same six characters as onLoadSceneSuccess, but by loading the "player"
        /// resource and instantiating it directly, without going through GameEntry.Entity; the id
        /// and position are set on each CharacterInBattle.
        /// </summary>
        public void addPerson() {
            int enemycount = 5;
           

            for (int i = 0; i < enemycount; i++)
            {
                int camp_type = 1;

                //创建数据
                ShowBattleCharacterData showBattleCharacterData = new ShowBattleCharacterData();
                int px = 101;
                int pz = 100;
                // All five enemies get the same point, one unit along x from the hero's (100, 0.1,
                // 100).
                showBattleCharacterData.Position = new Vector3(px, 0.1f, pz);
                showBattleCharacterData.Camp = camp_type;
                showBattleCharacterData.IsAuto = false;
                // Enemy ids come from EntityIdManager, while the hero's id is fixed at 1008.
                int id = EntityIdManager.GetPlayerEntityId();
                showBattleCharacterData.Id = id;
                var o1 = Resources.Load("player", typeof(GameObject));
                var go = (GameObject)UnityEngine.Object.Instantiate(o1);
                CharacterInBattle  CharacterInBattle1 = go.GetComponent<CharacterInBattle>();
                CharacterInBattle1.EntityId = id;
                CharacterInBattle1.Position = showBattleCharacterData.Position;
                CharacterInBattleList.Add(id);
                
            }

            ShowBattleCharacterData showBattleCharacterData2 = new ShowBattleCharacterData();

            //创建数据
            showBattleCharacterData2.Id = 1008;
            int px2 = 100;
            int pz2 = 100;
            showBattleCharacterData2.Position = new Vector3(px2, 0.1f, pz2);
            showBattleCharacterData2.Camp = 1;
            showBattleCharacterData2.IsAuto = false;
            var o2 = Resources.Load("player", typeof(GameObject));
            var go2 = (GameObject)UnityEngine.Object.Instantiate(o2);
            CharacterInBattle  CharacterInBattle2 = go2.GetComponent<CharacterInBattle>();
            CharacterInBattle2.EntityId = 1008;
            CharacterInBattle2.Position = showBattleCharacterData2.Position;
            CharacterInBattleList.Add(1008);
        }

        private void onLoadSceneSuccess(object sender, GameEventArgs e)
        {
            string CharacterAssetName = "Assets/Main/Prefabs/Characters/";
            string Enemy = CharacterAssetName + "target.prefab";
            int enemycount = 5;
           

            for (int i = 0; i < enemycount; i++)
            {
                int camp_type = 1;
                string Enemy_type = "player";
                // Each enemy uses Assets/Main/Prefabs/Characters/player.prefab, and the hero uses
                // player2.prefab.
                Enemy = CharacterAssetName + Enemy_type + ".prefab";

                //创建数据
                ShowBattleCharacterData showBattleCharacterData = new ShowBattleCharacterData();
                
                int px = 101;
                int pz = 100;
                showBattleCharacterData.Position = new Vector3(px, 0.1f, pz);
                showBattleCharacterData.Camp = camp_type;
                showBattleCharacterData.IsAuto = false;
                int id = EntityIdManager.GetPlayerEntityId();
                showBattleCharacterData.Id = id;

                // Requests the entity in the "Friend" group with its data. The id is recorded at
                // once, before the entity has been shown.
                GameEntry.Entity.ShowEntity<CharacterInBattle>(id, Enemy, "Friend", showBattleCharacterData);
                CharacterInBattleList.Add(id);
            }

            ShowBattleCharacterData showBattleCharacterData2 = new ShowBattleCharacterData();

            //创建数据
            string Enemy_type2 = "player2";
            Enemy = CharacterAssetName + Enemy_type2 + ".prefab";
            // The fixed id 1008 is what onShowEntitySuccess and BattleController.MeId look for.
            showBattleCharacterData2.Id = 1008;
            int px2 = 100;
            int pz2 = 100;
            showBattleCharacterData2.Position = new Vector3(px2, 0.1f, pz2);
            showBattleCharacterData2.Camp = 1;
            showBattleCharacterData2.IsAuto = false;

            GameEntry.Entity.ShowEntity<CharacterInBattle>(1008, Enemy, "Friend", showBattleCharacterData2);
            CharacterInBattleList.Add(1008);
        }

        private void onEnterBattleResponse(object sender, GameEventArgs e)
        {
        }




        private void onShowEntitySuccess(object sender, GameEventArgs e)
        {
            ShowEntitySuccessEventArgs ne = (ShowEntitySuccessEventArgs)e;
            // Only the hero's show event moves the camera; the other entities pass through.
            if (ne.Entity.Id == 1008)
            {
                // Looks up the camera by its object name, so the loaded scene must contain an
                // object named "FreeLookCamera" with a FreeLookCam component.
                GameObject.Find("FreeLookCamera").GetComponent<UltimateJoystickExample.ThirdPerson.FreeLookCam>().SetTarget(ne.Entity.gameObject.transform);
            }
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
