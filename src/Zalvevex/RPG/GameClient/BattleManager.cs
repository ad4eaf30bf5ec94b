/*
 * Runs the battle scene's per-frame upkeep: it ticks character behavior trees at a rate set by
 * distance to the local player, drives the loading screen until enough units are alive, and keeps
 * a projector object near the player. Start resets the static registries and creates the
 * projector. Update then starts one executeTreesAll coroutine per frame, passing a frame counter
 * that wraps after 1000. addPerson spawns character prefabs, registers each in
 * CharacterInBattleList by entity id, and points the camera and minimap at the unit with id 1008.
 * RemoveCharacter drops an id from that list, and Character calls it on death. Only trees whose
 * entity id is a key in BehaviorTrees are ticked.
 */
using System.Collections.Generic;
using UnityEngine;
using UltimateJoystickExample.ThirdPerson;
using BehaviorDesigner.Runtime;

namespace Zalvevex.RPG.GameClient
{
    public class BattleManager : MonoBehaviour
    {
        //存储所有的角色实体
        public static Dictionary<int, CharacterInBattle> enemys;
        /// <summary>
        /// Set by addPerson to the "player2" object with entity id 1008.
        /// </summary>
        public static GameObject player;
        /// <summary>
        /// Entity id to spawned object. Dictionary.Add throws on a repeated id, so every id
        /// registered here must be unique.
        /// </summary>
        public static Dictionary<int, GameObject> CharacterInBattleList = new Dictionary<int, GameObject>();
        /// <summary>
        /// Entity id to behavior tree; these keys decide which trees the scheduling coroutines
        /// tick.
        /// </summary>
        public static Dictionary<int, BehaviorTree> BehaviorTrees = new Dictionary<int, BehaviorTree>();

        /// <summary>
        /// Shared by Start and addPerson; whichever runs first creates it, and the null checks keep
        /// it to one instance.
        /// </summary>
        private GameObject projector;
        private Vector2 proPos;
        private Vector2 playerPos;

        private bool isTransProjector;
        private bool isResult;

        /// <summary>
        /// Cycles through 0 to 1000 and selects which distance tiers tick on a given frame.
        /// </summary>
        int frameCnt;

        /// <summary>
        /// Loading is complete once the number of alive units reaches this value.
        /// </summary>
        int maxHeroes;
        bool isloaded;

        void Start()
        {
            isloaded = false;

            // The loading UI is shown at once and hidden by Update once progress reaches 1.
            Singleton<UIManager>.Instance.ShowUI<UILoading>();

            maxHeroes = 50;

            isResult = false;
            isTransProjector = false;

            // enemys is replaced and the other registries are cleared because static fields keep
            // their contents between scenes.
            enemys = new Dictionary<int, CharacterInBattle>();

            CharacterInBattleList.Clear();
            BehaviorTrees.Clear();

            if (projector == null)
            {
                var oos = Resources.Load("projector", typeof(GameObject));

                projector = Instantiate(oos) as GameObject;
            }
        }

        //用于调度角色行为
        System.Collections.IEnumerator executeTree()
        {
            // Keys are copied first because trees can be removed from the dictionary during the
            // yields; the ContainsKey check skips those. One tree is ticked per frame.
            List<int> keyList = new List<int>(BehaviorTrees.Keys);
            int nkcnt = keyList.Count;

            for (int i = 0; i < nkcnt; i++)
            {
                if (BehaviorTrees.ContainsKey(keyList[i]))
                {
                    BehaviorTree bt = BehaviorTrees[keyList[i]];
                    BehaviorManager.instance.Tick(bt);
                    yield return 0;
                }
            }
        }

        System.Collections.IEnumerator executeTreesAll(int fcnt)
        {
            // The key snapshot guards against changes to BehaviorTrees while the coroutine is
            // suspended between yields.
            List<int> keyList = new List<int>(BehaviorTrees.Keys);
            int nkcnt = keyList.Count;

            int excnt = 0;

            if (nkcnt > 0)
            {
                for (int i = 0; i < nkcnt; i++)
                {
                    // Distance is measured between the TreeTrans objects of this unit and the
                    // local player. Units that GetUnit does not return are skipped.
                    if (GameMaster.Master.Battle.GetUnit(keyList[i]) != null)
                    {
                        GameObject tar = GameMaster.Master.Battle.GetUnit(keyList[i]).Visual.TreeTrans.gameObject;
                        if (tar != null)
                        {
                            float dis = (tar.transform.position - GameMaster.Master.Battle.Me.Visual.TreeTrans.transform.position).magnitude;

                            // Tiers: under 30 ticks when fcnt % 2 == 0, 30 to 60 on % 9, 60 to 150
                            // on % 11, 150 to 300 on % 31, and 300 or more on % 61. For example,
                            // fcnt 18 ticks the under-30 and 30-to-60 tiers, and fcnt 0 ticks
                            // every tier.
                            if (dis < 30)
                            {
                                if (fcnt % 2 == 0)
                                {
                                    if (BehaviorTrees.ContainsKey(keyList[i]))
                                    {
                                        BehaviorTree bt = BehaviorTrees[keyList[i]];
                                        // A yield before and after each tick spreads the chosen
                                        // trees over following frames, two frames per tree.
                                        // Because Update starts a new coroutine every frame,
                                        // several of them can be running at the same time.
                                        yield return 0;
                                        BehaviorManager.instance.Tick(bt);
                                        yield return 0;

                                        excnt++;
                                    }
                                }
                            }
                            else if (dis >= 30 && dis < 60)
                            {
                                if (fcnt % 9 == 0)
                                {
                                    if (BehaviorTrees.ContainsKey(keyList[i]))
                                    {
                                        BehaviorTree bt = BehaviorTrees[keyList[i]];
                                        yield return 0;
                                        BehaviorManager.instance.Tick(bt);
                                        yield return 0;

                                        excnt++;
                                    }
                                }
                            }
                            else if (dis >= 60 && dis < 150)
                            {
                                if (fcnt % 11 == 0)
                                {
                                    if (BehaviorTrees.ContainsKey(keyList[i]))
                                    {
                                        BehaviorTree bt = BehaviorTrees[keyList[i]];
                                        yield return 0;
                                        BehaviorManager.instance.Tick(bt);
                                        yield return 0;

                                        excnt++;
                                    }
                                }
                            }
                            else if (dis >= 150 && dis < 300)
                            {
                                if (fcnt % 31 == 0)
                                {
                                    if (BehaviorTrees.ContainsKey(keyList[i]))
                                    {
                                        BehaviorTree bt = BehaviorTrees[keyList[i]];
                                        yield return 0;
                                        BehaviorManager.instance.Tick(bt);
                                        yield return 0;

                                        excnt++;
                                    }
                                }
                            }
                            else if (dis >= 300)
                            {
                                if (fcnt % 61 == 0)
                                {
                                    if (BehaviorTrees.ContainsKey(keyList[i]))
                                    {
                                        BehaviorTree bt = BehaviorTrees[keyList[i]];
                                        yield return 0;
                                        BehaviorManager.instance.Tick(bt);
                                        yield return 0;

                                        excnt++;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        //50m以内的角色执行行为树
        void executeTreeNear(int fcnt)
        {
            // One tree is picked per call as fcnt % count, e.g. 4 trees and fcnt 6 pick index 2,
            // and it is ticked only if its unit is under 50 units from the player.
            List<int> keyList = new List<int>(BehaviorTrees.Keys);
            int nkcnt = keyList.Count;

            if (nkcnt > 0)
            {
                int tid = fcnt % nkcnt;
                if (BehaviorTrees.ContainsKey(keyList[tid]))
                {
                    BehaviorTree bt = BehaviorTrees[keyList[tid]];
                    // GetUnit must return a unit for every key here, because its Visual is read
                    // without a check.
                    GameObject tar = GameMaster.Master.Battle.GetUnit(keyList[tid]).Visual.gameObject;

                    if ((tar.transform.position - GameMaster.Master.Battle.Me.Visual.transform.position).magnitude < 50)
                    {
                        BehaviorManager.instance.Tick(bt);
                    }
                }
            }
        }

        //50m以上的角色执行行为树
        void executeTreeFar(int fcnt)
        {
            // Uses the same round-robin pick as executeTreeNear but ticks only units 50 or more
            // away, so together the two cover every distance.
            List<int> keyList = new List<int>(BehaviorTrees.Keys);
            int nkcnt = keyList.Count;

            if (nkcnt > 0)
            {
                int tid = fcnt % nkcnt;
                if (BehaviorTrees.ContainsKey(keyList[tid]))
                {
                    BehaviorTree bt = BehaviorTrees[keyList[tid]];
                    GameObject tar = GameMaster.Master.Battle.GetUnit(keyList[tid]).Visual.gameObject;
                    if ((tar.transform.position - GameMaster.Master.Battle.Me.Visual.transform.position).magnitude >= 50)
                    {
                        BehaviorManager.instance.Tick(bt);
                    }
                }
            }
        }

        void Update()
        {
            //根据距离调度需要执行的行为树
            StartCoroutine(executeTreesAll(frameCnt));
            // The counter goes 999, 1000, 0, 1. Both 1000 and 0 are even, so trees under 30 units
            // tick on two frames in a row at the wrap.
            if(frameCnt<1000)
            {
                frameCnt++;
            }
            else
            {
                frameCnt = 0;
            }
            if (!isloaded)
            {
                int aliveheroes = GameMaster.Master.Battle.GetAliveUnits().Count;
                // For example, 25 alive units out of 50 gives a progress of 0.5. Once progress
                // reaches 1, isloaded stops further checks and the loading UI is hidden.
                float progress = ((float)aliveheroes / (float)maxHeroes);
                UILoading uiLoading = Singleton<UIManager>.Instance.GetUI<UILoading>();
                if (uiLoading != null)
                {
                    uiLoading.SetProgress(progress);
                }

                if (progress >= 1)
                {
                    isloaded = true;
                    Debug.Log("              Hide Loading");
                    Singleton<UIManager>.Instance.HideUI<UILoading>();
                }

            }
            BattleUnit mechar = GameMaster.Master.Battle.Me;
            if (mechar != null && projector != null)
            {
                // Distance uses only x and z. The projector jumps to the player when more than 50
                // away and keeps its own y; from (0, 0), a player at (40, 30) is exactly 50 and
                // does not move it, while (40, 31) does.
                Vector2 pos = new Vector2(projector.transform.position.x, projector.transform.position.z);
                Vector2 mdpos = new Vector2(mechar.Position.x, mechar.Position.z);
                float dis = (pos - mdpos).magnitude;

                if (dis > 50)
                {
                    projector.transform.position = new Vector3(mdpos.x, projector.transform.position.y, mdpos.y);
                }
            }
        }

        public void addPerson()
        {
            // Creates the projector here too, in case addPerson runs before Start has made it.
            if (projector == null)
            {
                var oos = Resources.Load("projector", typeof(GameObject));

                projector = Instantiate(oos) as GameObject;

            }
            string path = "Assets/Main/Prefabs/Characters/";
            string path2 = path + "target.prefab";
            var cnt = 10;
            // First batch: ten "player" instances at (235, 150), named "0" to "9", each with a
            // fresh id from EntityIdManager.
            for (int i = 0; i < cnt; i++)
            {
                int camp = 1;
                string model = "player";
                path2 = path + model + ".prefab";
                ShowBattleCharacterData person = new ShowBattleCharacterData();

                int x = 235 ;
                int z = 150 ;
                person.Position = new Vector3(x, 0.2f, z);
                person.Camp = camp;
                person.IsAuto = false;

                var index = EntityIdManager.GetPlayerEntityId();
                person.Id = index;

                var use = Resources.Load("player", typeof(GameObject));

                var target1 =  Instantiate(use) as GameObject;
                target1.name = i.ToString();
                target1.transform.position = new Vector3(x,0.2f,z);

                var character = target1.GetComponent<Character>();
                character.EntityId = index;
                character.Position = new Vector3(x, 0.2f, z); ;

                BattleManager.CharacterInBattleList.Add(index, target1);
            }


            // Second batch: ten more at (551, 521), keeping the default instance name.
            for (int i = 0; i < cnt; i++)
            {
                int camp = 1;
                string model = "player";
                path2 = path + model + ".prefab";
                ShowBattleCharacterData person = new ShowBattleCharacterData();

                int x = 551 ;
                int z = 521 ;
                person.Position = new Vector3(x, 0.2f, z);
                person.Camp = camp;
                person.IsAuto = false;

                var index = EntityIdManager.GetPlayerEntityId();
                person.Id = index;


                var use = Resources.Load("player", typeof(GameObject));

                var target1 = Instantiate(use) as GameObject;
                target1.transform.position = new Vector3(x, 0.2f, z);

                var character = target1.GetComponent<Character>();
                character.EntityId = index;
                character.Position = new Vector3(x, 0.2f, z); ;

                BattleManager.CharacterInBattleList.Add(index, target1);
            }


            string model2 = "player2";

            path2 = path + model2 + ".prefab";

            ShowBattleCharacterData target = new ShowBattleCharacterData();

            // The controlled unit uses the fixed id 1008. A second addPerson call throws when 1008
            // is added again, since Dictionary.Add rejects an existing key.
            target.Id = 1008;
            int targetx = 235 ;
            int targetz = 150 ;
            target.Position = new Vector3(targetx, 0.3f, targetz);
            target.Camp = 1;
            target.IsAuto = false;
            var use2 = Resources.Load("player2", typeof(GameObject));

            var target2 = Instantiate(use2) as GameObject;
            target2.transform.position = new Vector3(targetx, 0.3f, targetz);

            var character2 = target2.GetComponent<Character>();
            character2.EntityId = 1008;
            character2.Position = target.Position;

            var camera = GameObject.Find("FreeLookCamera").GetComponent<FreeLookCam>();
            // The free-look camera follows this unit, and it is stored in player.
            camera.SetTarget(target2.transform);

            BattleManager.CharacterInBattleList.Add(1008, target2);

            player = target2;

            var UIcanvas = GameObject.Find("UICanvas1");
            var mm = UIcanvas.transform.Find("MiniMap").gameObject.GetComponent<MiniMapManager>();
            // The minimap is enabled only after all characters exist.
            mm.enabled = true;
        }

        public static void RemoveCharacter(int key)
        {
            // The ContainsKey guard makes an unknown id a no-op. Only the registry entry goes; the
            // GameObject stays in the scene.
            if (BattleManager.CharacterInBattleList.ContainsKey(key))
            {
                BattleManager.CharacterInBattleList.Remove(key);
            }
        }
    }
}
