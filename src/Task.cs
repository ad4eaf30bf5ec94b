/*
 * Declares Behavior Designer shared-variable types for unit lists, skill slots and animation
 * types, plus level-tree actions. SendEventToAIs forwards one event to every unit's tree.
 * SpawnHeros loads units into the battle over several frames from a coroutine, choosing random
 * start points from two scene groups. TestSpawnHeros follows the same flow but puts every unit at
 * one fixed position. Both spawners switch the BehaviorManager to manual updates once their units
 * are loaded.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Zalvevex.RPG.GameClient;

//行为树的共享变量类型需要自己声明后才能在编辑器中使用，如果发射器没声明就会在行为树中的共享变量里看不到，需要手写一个类。
[System.Serializable]
public class SharedUnits : SharedVariable<List<BattleUnit>>{
	/// <summary>
	/// Each implicit conversion wraps a plain value in a new shared variable, so the value can be
	/// assigned where the shared type is expected.
	/// </summary>
	public static implicit operator SharedUnits(List<BattleUnit> value) { return new SharedUnits { mValue = value }; }
}

[System.Serializable]
public class SharedSkillPos : SharedVariable<SkillPosEnum> {
	public static implicit operator SharedSkillPos(SkillPosEnum value) { return new SharedSkillPos { mValue = value }; }
}

[System.Serializable]
public class SharedAnimType : SharedVariable<AnimComp.AnimType> {
	public static implicit operator SharedAnimType(AnimComp.AnimType value) { return new SharedAnimType { mValue = value }; }
}

#region Actions

/// <summary>
/// LevelFail and LevelSuccess override nothing, so their status comes from the Action base class.
/// </summary>
[TaskCategory("Level")]
public class LevelFail : Action
{
    public LevelFail()
    {

    }
}
[TaskCategory("Level")]
public class LevelSuccess : Action
{
    public LevelSuccess()
    {

    }
}

[TaskCategory("Common")]
public class JustSuccess : Action
{
    public JustSuccess()
    {

    }

    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Success;
    }
}

[TaskCategory("Level")]
public class SendEventToAIs : Action {
    public SharedString EventName;

    public SendEventToAIs() {

    }

    /// <summary>
    /// Each unit tree gets the event once on start; units without a tree (the local player) are
    /// skipped by BattleUnit.Bt.SendEvent.
    /// </summary>
    public override void OnStart() {
        List<BattleUnit> units = BattleController.Instance.Units;
        for (int i = 0; i < units.Count; i++) {
            units[i].Bt.SendEvent(EventName.Value);
        }
    }
}

[TaskCategory("Level")]
public class SpawnHeros : Action
{
    /// <summary>
    /// Self spawns the local player once from MainPlayerStartPointGroup; otherwise Count units are
    /// spawned at PlayerStartPointGroup points.
    /// </summary>
    public bool Self = false;
    public Vector3 Pos = new Vector3(235f, 0.3f, 150f);
    public Vector3 Euler = new Vector3(0f, 0.0f, 0f);
    public int Count = 1;
    public int StdId = 1;

    protected UnityEngine.AI.NavMeshAgent navMeshAgent;
    private Transform posRoot;
    private Transform posRootMain;
    /// <summary>
    /// Start-point indices taken during the current spawn run; OnStart clears it.
    /// </summary>
    private List<int> posOccupied = new List<int>();
   
    public override void OnAwake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
		// GameObject.Find returns null for a missing or inactive object, so both groups must be
		// active in the scene at awake or reading transform throws.
		posRoot = GameObject.Find("PlayerStartPointGroup").transform;
        posRootMain = GameObject.Find("MainPlayerStartPointGroup").transform;
	}

	// A found point on the NavMesh becomes Pos.
	protected bool SamplePosition(Vector3 position)
    {
        NavMeshHit hit;
        bool found = NavMesh.SamplePosition(position, out hit, System.Single.MaxValue, NavMesh.AllAreas);
        if (found) Pos = hit.position;
        return found;
    }

    /// <summary>
    /// Places Count units one per frame. Non-self units take a random child of
    /// PlayerStartPointGroup, not reused within one OnStart while a free one is left.
    /// </summary>
    IEnumerator CreateNpc(){
        int bornpointcnt = posRoot.childCount;
        int bornpointcnt2 = posRootMain.childCount;
        for (int i = 0; i < Count; i++){
            int id = GameMaster.Master.Battle.MeId;
			if (!Self)
            {
                if (GameMaster.Test)
                {
                    Pos.Set(235.0f, -5.3f, 150.0f);
                    id = EntityIdManager.GetPlayerEntityId();
                }
                else
                {
                    id = EntityIdManager.GetPlayerEntityId();
                    System.Random rd = new System.Random(System.DateTime.Now.Millisecond);
                    // Next(0, bornpointcnt) gives an index from 0 to bornpointcnt - 1.
                    int posindex = rd.Next(0, bornpointcnt);

                    // Retries until an unused start point comes up; with every point taken a used
                    // one is shared.
                    while (posOccupied.Contains(posindex) && posOccupied.Count < bornpointcnt)
                    {
                        rd = new System.Random(System.DateTime.Now.Millisecond + 1);
                        posindex = rd.Next(0, bornpointcnt);
                    }

                    // Added even when the index was already taken, so once every point is used the
                    // list grows with repeats and the retry loop stays skipped.
                    posOccupied.Add(posindex);


                    float posX = posRoot.GetChild(posindex).position.x;
                    float posZ = posRoot.GetChild(posindex).position.z;
                    // Only X and Z come from the start point; Y is set to 0 and then replaced by
                    // the NavMesh sample.
                    Pos.Set(posX, 0.0f, posZ);

                    // The sample radius is float.MaxValue, so this only fails when no NavMesh is
                    // loaded, and then it tries again next frame.
                    while (!SamplePosition(Pos))
                    {
                        Pos.Set(posX, 0f, posZ);
                        yield return 0;
                    }
                }	
            }
            else
            {
                // The local player takes a random MainPlayerStartPointGroup child at height -8,
                // with no NavMesh sampling and no occupancy check.
                System.Random rd = new System.Random(System.DateTime.Now.Millisecond);
                int posindex = rd.Next(0, bornpointcnt2);
                float posX = posRootMain.GetChild(posindex).position.x;
                float posZ = posRootMain.GetChild(posindex).position.z;
                Pos.Set(posX, -8.0f, posZ);
            }
            // Each unit's camp equals its entity id.
            int camp = id;
            GameMaster.Master.Battle.LoadUnit(id, StdId, camp, Pos, Quaternion.Euler(Euler));
            
			yield return 0;
        }
        // Runs one frame after the last unit is loaded.
        BehaviorManager.instance.UpdateInterval = UpdateIntervalType.Manual;
        yield return 0;
    }

    public override void OnStart(){
		// A Self spawn is skipped when the local player already exists; otherwise Count is forced
		// to 1 for it.
		if (Self && GameMaster.Master.Battle.Me != null){
            return;
        }
		if (Self) Count = 1;
        posOccupied.Clear();
        StartCoroutine(CreateNpc());
        // BattleStarted is set as soon as the coroutine starts, before any unit has finished
        // loading.
        if (!Self)GameMaster.Master.Battle.BattleStarted = true;
    }
}


[TaskCategory("Level")]
public class TestSpawnHeros : Action
{
    public bool Self = false;
    public Vector3 Pos = new Vector3(235f, 0.3f, 150f);
    public Vector3 Euler = new Vector3(0f, 0.0f, 0f);
    public int Count = 1;
    public int StdId = 1;

    protected UnityEngine.AI.NavMeshAgent navMeshAgent;
    private Transform posRoot;
    
    private List<int> posOccupied = new List<int>();


    public override void OnAwake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        posRoot = GameObject.Find("PlayerStartPointGroup").transform;
        
    }

    /// <summary>
    /// Unlike SpawnHeros, this only reports whether a point exists and does not move Pos.
    /// </summary>
    protected bool SamplePosition(Vector3 position)
    {
        NavMeshHit hit;
        return NavMesh.SamplePosition(position, out hit, System.Single.MaxValue, NavMesh.AllAreas);
    }

    IEnumerator CreateNpc()
    {
        int bornpointcnt = posRoot.childCount;
        for (int i = 0; i < Count; i++)
        {
            int id = GameMaster.Master.Battle.MeId;
            if (!Self){
                // Both branches use the same fixed position; only the id differs, with Self
                // keeping the battle's MeId.
                Pos.Set(235.0f, -5.3f, 150.0f);
                id = EntityIdManager.GetPlayerEntityId();
            }
            else
            {
                Pos.Set(235.0f, -5.3f, 150.0f);
            }

            GameMaster.Master.Battle.LoadUnit(id, StdId, id, Pos, Quaternion.Euler(Euler));

            yield return 0;
        }
        BehaviorManager.instance.UpdateInterval = UpdateIntervalType.Manual;
        yield return 0;
    }

    public override void OnStart()
    {
        if (Self && GameMaster.Master.Battle.Me != null)
        {
            return;
        }
        if (Self) Count = 1;
        posOccupied.Clear();
        StartCoroutine(CreateNpc());
        if (!Self) GameMaster.Master.Battle.BattleStarted = true;
    }
}
#endregion
