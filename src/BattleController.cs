/*
 * Drives one battle. EnterLevel sets the status to Entering and starts a coroutine that creates
 * the bullet, footprint and goods components and requests the level's behaviour tree. LoadUnit
 * adds each unit to Units, and the player's unit switches the status to Playing. Each frame,
 * Update ticks the level tree when it is in manual mode, updates every unit, destroys the dead
 * units, advances the components, and ends the battle when the player is gone or is the last unit
 * left.
 */
using BehaviorDesigner.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 战斗控制器
/// </summary>
public class BattleController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the controller wakes and after
    /// it is destroyed; a later controller's Awake replaces it.
    /// </summary>
    public static BattleController Instance;

    public enum BattleStatusEnum
    {
        Wait,         //未开始
        Entering,   //载入
        Playing,    //开打
        Pause,      //暂停
        Over,       //结束
    }


    bool _loaded;
    string _treeName;

    /// <summary>
    /// Removing from Units inside its foreach would throw, so dead units are collected here during
    /// the loop and handled afterwards; the list is emptied every frame.
    /// </summary>
    List<BattleUnit> _willDestroyUnits = new List<BattleUnit>(); 

    BattleUnit _me;
    Transform _bulletTrans;//子弹
    public Transform _effectTrans;//攻击特效

    void Awake()
    {
        Instance = this;
        this.Units = new List<BattleUnit>();
        // ProcedureLoadBattle gives the hero entity this same id, 1008.
        this.MeId = 1008;
    }


    /// <summary>
    /// 战斗状态
    /// </summary>
    public BattleStatusEnum Status { get; set; }

    public BehaviorTree Tree { get; private set; }
    /// <summary>
    /// 单位列表
    /// </summary>
    public List<BattleUnit> Units { get; private set; }

    /// <summary>
    /// 子弹组件
    /// </summary>
    public BulletComp BulletCmp { get; private set; }

    public int MeId { get; set; }

    /// <summary>
    /// 脚印组件
    /// </summary>
    public FootprintComp Footprint { get; set; }
    /// <summary>
    /// 道具组件
    /// </summary>
    public GoodsComp Goods { get; set; }

    /// <summary>
    /// 战斗开始标志
    /// </summary>
    public bool BattleStarted { get; set; }



    void Start()
    {
        Status = BattleStatusEnum.Wait;
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public void EnterLevel(string treeName)
    {
        Status = BattleStatusEnum.Entering;
        // For example, a treeName of "Level1" becomes the resource path "Levels/Level1".
        _treeName = string.Format("Levels/{0}", treeName);
        StartCoroutine(Enter());

        //行为日志
        BIManager.DoAction(EmBiAction.BI_EnterBattle);
    }


    //战斗场景
    private IEnumerator Enter()
    {
        // The flag is set just before the wait, so the WaitUntil below passes on its first check.
        _loaded = true;
        //wait for loading scene
        yield return new WaitUntil(() => { return _loaded; });

        // Update checks BulletCmp, Footprint and Goods for null, so frames before this coroutine
        // reaches them are safe; the tree arrives later through LoadTreeCallback.
        this.BulletCmp = new BulletComp();

        //LoadTree
        ResourceLoader.Load<ExternalBehaviorTree>(_treeName, LoadTreeCallback);

        //足迹
        this.Footprint = new FootprintComp();
        this.Footprint.Init();

        //道具
        this.Goods = new GoodsComp();
        this.Goods.Init();

        this.Goods.OnEnterLevel();
    }

    /// <summary>
    /// 获取战斗单位
    /// </summary>
    public BattleUnit GetUnit(int id)
    {
        // Returns the first unit with the id, or null when none has it.
        return Units.Find(u => u.Id == id);
    }

    /// <summary>
    /// 获取所有存活单位
    /// </summary>
    public List<BattleUnit> GetAliveUnits()
    {
        // Builds a new list on each call, so callers may change it without touching Units.
        return Units.FindAll(u => !u.AttrCmp.IsDie());
    }

    //行为树载入回调
    void LoadTreeCallback(ExternalBehaviorTree tree)
    {
        // Reuses a BehaviorTree already on this object, or adds one.
        BehaviorTree t = base.gameObject.GetComponent<BehaviorTree>();
        if (null == t)
        {
            t = base.gameObject.AddComponent<BehaviorTree>();
        }

        // With StartWhenEnabled off, the tree does not start by itself; it runs only from the
        // EnableBehavior call below, after ExternalBehavior has been assigned.
        t.StartWhenEnabled = false;

        t.ExternalBehavior = tree;
        this.Tree = t;
        Tree.EnableBehavior();
    }

    /// <summary>
    /// 加载单位
    /// </summary>
    /// <param name="Id">Identifier.</param>
    /// <param name="stdId">Standard identifier.</param>
    public void LoadUnit(int Id, int stdId, int camp, Vector3 position, Quaternion rotation )
    {
        // The unit is in Units before Init and StartTree run, so GetUnit can find it during its
        // own setup.
        BattleUnit unit = new BattleUnit(Id, stdId, camp, position , rotation);
        Units.Add(unit);
        //检查是否是玩家自己
        if(unit.IsMe()){
            _me = unit;
            // The win and loss checks in Update run only while the status is Playing, so they
            // start once the player's unit has loaded.
            Status = BattleStatusEnum.Playing;
        }
        //初始化
        unit.Init();
        //启动行为树
        unit.Bt.StartTree();

        if (unit.IsMe()){
            Singleton<UIManager>.Instance.PushUI<MainUILogic>();
            Singleton<UIManager>.Instance.PushUI<UIKillingTips>();
        }
        

    }

    public BattleUnit Me { get { return _me; } }


    void OnDestroy()
    {
        Instance = null;
        Singleton<UIManager>.Instance.Release();
    }


    void Update()
    {
        float elapseSeconds = Time.deltaTime;

        //关卡行为树: once SpawnHeros has set Manual, BattleManager ticks only the unit trees
        if (null != Tree && BehaviorManager.instance.UpdateInterval == UpdateIntervalType.Manual)
        {
            // In the other update-interval modes the BehaviorManager updates the tree itself.
            BehaviorManager.instance.Tick(Tree);
        }

        //更新单位行为树
        if (null != this.Units && this.Units.Count > 0)
        {
            foreach (var unit in Units)
            {
                unit.update(elapseSeconds);

                //检查死亡物体
                if (unit.AttrCmp.IsDie() && unit.AnimSmCmp.DieAnimFinished)
                {
                    // A dead unit is removed only after its death animation has finished, so the
                    // animation plays out first.
                    _willDestroyUnits.Add(unit);
                }
            }
        }

        foreach (var unit in _willDestroyUnits)
        {
            // Destroy runs before UnitCalc.DestroyUnit, where the death is counted.
            unit.Destroy();

            //销毁的这里计算死亡
            UnitCalc.DestroyUnit(unit);
        }

        _willDestroyUnits.Clear();
        



        //更新子弹
        if (null != BulletCmp)
        {
            BulletCmp.Update(elapseSeconds);
        }
        //更新脚印
        if (null != Footprint)
        {
            Footprint.Update();
        }
        //更新道具
        if (null != Goods)
        {
            Goods.Update();
        }

        if (this.Status == BattleStatusEnum.Playing)
        {
            // The battle is lost once the player's unit is no longer in Units, and won when the
            // player is the only unit left.
            if (!Units.Contains(Me))
            {
                Debug.LogError("战斗失败");
                this.Status = BattleStatusEnum.Over;
            }
            else if (Units.Count == 1)
            {
                this.Status = BattleStatusEnum.Over;
                Debug.LogError("战斗胜利");
            }

            // The status changes to Over inside this block, so the report and the result screen
            // happen once.
            if (this.Status == BattleStatusEnum.Over)
            {
                // The rank is the player's place: the units still alive, plus the player on a loss.
                int rank = GameMaster.Master.Battle.GetAliveUnits().Count + (Me.AttrCmp.IsDie() ? 1 : 0);
                // Worked example: with three units alive and the player dead, the rank is 3 + 1 =
                // 4; a win with only the player alive gives rank 1.
                BIManager.DoAction(BIAction_战斗结束.Create(rank, Me.AttrCmp.KillCount));
                Debug.Log("                       " + "Show Battle Result");
                _ShowBattleResult();
            }
        }
    }

    //显示战斗排行
    void _ShowBattleResult()
    {
        UIBattleResult ui = Singleton<UIManager>.Instance.CreateUI <UIBattleResult >();
        if (null != ui)
        {
            var result = new UIBattleResult.BattleResult();
            // Same formula as the reported rank, so the screen and the report agree.
            result.Rank = GetAliveUnits().Count + (this.Me.AttrCmp.IsDie() ? 1 : 0);
            result.KillNum = this.Me.AttrCmp.KillCount;
            result.amIdie = this.Me.AttrCmp.IsDie();

            ui.Show(result);
        }

    }

    public Transform BulletTrans
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a destroyed "bullets" root is
            // created again on the next access.
            if (null == _bulletTrans)
            {
                GameObject bullets = new GameObject("bullets");
                _bulletTrans = bullets.transform;
            }
            return _bulletTrans;
        }

    }

    public Transform EffectTrans
    {
        get
        {
            // The field is public, so a transform set in the Inspector is used; otherwise an
            // "effects" root is created on first access.
            if (null == _effectTrans)
            {
                GameObject effects = new GameObject("effects");
                _effectTrans = effects.transform;
            }
            return _effectTrans;
        }

    }


    JoyComp _joyCmp;
    /// <summary>
    /// 左侧摇杆控制组件
    /// </summary>
    public JoyComp JoyCmp
    {
        get {
            // Created and initialised on first access only.
            if (this._joyCmp == null)
            {
                this._joyCmp = new JoyComp();
                this._joyCmp.Init();
            }
            return this._joyCmp; 
        }
    }
}
