/*
 * A combat participant that holds identity, camp and level, owns one instance of each component,
 * and forwards every frame's update to them. The constructor only stores ids and the spawn pose.
 * Init creates the scene object and all components, so every component member is null before Init.
 * Position, Rotation and Trans go through Visual.TreeTrans and therefore need Init as well.
 * Destroy disables the behavior tree, drops the unit from BattleManager's tree registry and
 * removes the HP bar.
 */
using System.Collections.Generic;
using UnityEngine;

using UltimateJoystickExample.ThirdPerson;
using Zalvevex.RPG.GameClient;

public class BattleUnit
{
    public int Id { get; protected set; }
    public int StdId { get; protected set; }
    public int Camp { get; set; }
    public int Level { get; set; }

    public UnitVisual Visual { get; set; }
    public BattleBt Bt { get; set; }
    public SkillComp SkillCmp { get; set; }
    public BuffComp BuffCmp { get; set; }
    public AttrComp AttrCmp { get; set; }
    public EffectComp EffectCmp { get; set; }
    public EquipComp EquipCmp { get; set; }
    public UIComp UICmp { get; set; }
    public AnimSmComp AnimSmCmp { get; set; }
    public InsightComp InsightCmp { get; set; }
    public FindComp FindCmp { get; set; }
    public BagComp BagCmp { get; set; }
    public FlashlightComp Flashlight { get; set; }
    public Vector3 InitPosition { get; set; }
    public Quaternion InitRotation { get; set; }

    public Transform Trans
    {
        get
        {
            return Visual.TreeTrans;
        }
    }

    public Vector3 Position
    {
        get
        {
            return Trans.transform.position;
        }
        set
        {
            Trans.transform.position = value;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return Trans.transform.rotation;
        }
        set
        {
            Trans.transform.rotation = value;
        }
    }
    public BattleUnit(int id,int stdId,int camp,Vector3 position,Quaternion rotation)
    {
        Id = id;
        StdId = stdId;
        Camp = camp;

        InitPosition = position;
        InitRotation = rotation;
    }

    
    public void Init()
    {
        // Every component is constructed with a back reference before any Init runs, so each Init
        // can reach sibling components through the unit. Visual.Init runs first among the init
        // calls; later code, such as SkillNote.Init, reaches the unit's transform through Trans,
        // which reads Visual.
        AttrCmp = new AttrComp(this);
        var obj = new GameObject(GetName());
        Visual = obj.AddComponent<UnitVisual>();
        SkillCmp = new SkillComp(this);
        BagCmp = new BagComp(this);
        Bt = new BattleBt(this);
        UICmp = new UIComp(this);
        AnimSmCmp = new AnimSmComp(this);
        BuffCmp = new BuffComp(this);
        EffectCmp = new EffectComp(this);
        EquipCmp = new EquipComp(this);
        InsightCmp = new InsightComp(this);
        FindCmp = new FindComp(this);
        Flashlight = new FlashlightComp(this);
        
        Visual.Init(this);
        UICmp.Init();
        AnimSmCmp.Init();
        AttrCmp.Init();
        SkillCmp.Init();
        BagCmp.Init();
        Bt.Init();
        BuffCmp.Init();
        EffectCmp.Init();
        EquipCmp.Init();
        InsightCmp.init();
        FindCmp.Init();
        Flashlight.Init();

    }

    /// <summary>
    /// Compares against the battle's MeId. Skill notes, skill button effects and equip icon
    /// refreshes are limited to this unit through this check.
    /// </summary>
    public bool IsMe()
    {
        return Id == GameMaster.Master.Battle.MeId;
    }

   

    /// <summary>
    /// Names the GameObject created in Init; for example, Id 7 gives "BattleUnit7". Subclasses may
    /// override it.
    /// </summary>
    protected virtual string GetName()
    {
        return "BattleUnit"+Id;
    }

    public string GetVisualName()
    {
        return "guest" + Id;
    }

    /// <summary>
    /// Skill cooldowns advance first, then buffs, then attributes; UI and animation follow, and the
    /// visual is updated last.
    /// </summary>
    public void update(float deltaTime)
    {
        SkillCmp.Update(deltaTime);
        BuffCmp.Update(deltaTime);
        AttrCmp.Update(deltaTime);
        EffectCmp.Update(deltaTime);
        UICmp.Update(deltaTime);
        AnimSmCmp.Update(deltaTime);
        Visual.DoUpdate(deltaTime);
        OnUpdate(deltaTime);
    }

    /// <summary>
    /// Bt.Tree may be null, in which case only the registry removal and HP bar cleanup happen.
    /// </summary>
    public void Destroy()
    {
        if(null != Bt.Tree)
        {
            Bt.Tree.DisableBehavior();
        }
        BattleManager.BehaviorTrees.Remove(Id);
        UICmp.Destroy();
    }

    ThirdPersonCharacter _thirdPerson;

    /// <summary>
    /// The component is cached on first access. If the transform has none, the lookup repeats on
    /// every access.
    /// </summary>
    public ThirdPersonCharacter ThirdPerson
    {
        get
        {
            if(null == _thirdPerson)
            {
                _thirdPerson = Trans.GetComponent<ThirdPersonCharacter>();
            }
            return _thirdPerson;
        }
    }

    public bool IsActive()
    {
        return Visual.IsActive();
    }

    void OnUpdate(float deltaTime)
    {

    }
}
