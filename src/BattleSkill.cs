/*
 * A skill owned by a battle unit. Its cooldown is modeled as energy that fills from 0 toward a
 * maximum read from skill metadata. The constructor starts in CD, and Init binds the owner,
 * switches to Ready and builds the SkillNote aiming indicator, so Init must run before Update,
 * DoSkill or any targeting query, all of which dereference Unit. Firing turns the attacker, starts
 * the animation, shoots a bullet through the battle's bullet component, blocks the attacker's
 * skills for the action time, takes cost items and restarts the cooldown. DoHurt then resolves
 * damage, buffs and energy per target through UnitCalc.
 */
using System.Collections.Generic;
using UnityEngine;
using Extension;

public class BattleSkill
{
    /// <summary>
    /// Values are explicit because RpgMeta.GetSkillArmType casts the table's targetType straight to
    /// this enum. Any number outside 1 to 5 yields a type that CanBeTarget rejects and for which
    /// GetAlternativeTargets returns null.
    /// </summary>
    public enum SkillArmType
    {
        Self = 1,
        Pos = 2,
        Enemy = 3,
        Dir = 4,
        Friend = 5,
    }
    public enum SkillDamageEffect
    {
        EFFECT_NONE,	//无特效
        EFFECT_SPRIT,							//气绝
        EFFECT_HITBACK,							//击退
    }

    public enum SkillDamageType
    {
        DAMAGE_MAGIC = 0,						//魔法伤害
        DAMAGE_PHYSIC = 1,						//物理伤害
        DAMAGE_ADD_HP = 3,						//加生命
        DAMAGE_TRUE_PHYSIC = 4,					//真实物理伤害【无视防御】
        DAMAGE_TRUE_MAGIC = 5,					//真实魔法伤害【无视防御】
    }

    /// <summary>
    /// Starts at 1 and the rest follow as 2, 3 and 4, matching the raw skillrange value that
    /// RpgMeta casts.
    /// </summary>
    public enum SkillRangeType
    {
        Range_Single = 1,
        Range_Rect,
        Range_Circle,
        Range_Fan,
    }

    protected enum SkillStatus
    {
        Non,
        Lock,       //目标不符合
        CD,     //冷却中
        Ready,  //可以释放
        Fire,   //技能正在释放
    }
    /// <summary>
    /// Energy needed to leave CD, and energy gained per second; with a speed of 1, energy equals
    /// elapsed seconds.
    /// </summary>
    private float _maxCDTime;
    private float _cdSpeed;
    protected float energy;
    protected SkillStatus _status;

    /// <summary>
    /// Whole seconds left, rounded up; recomputed only while in CD and read by GetCDText.
    /// </summary>
    private int cdLeft;
    private skill _meta;
    public BattleSkill(int id,int level)
    {
        Id = id;
        Level = level;
        energy = 0;
        Pos = RpgMeta.GetSkillPos(id);
        _maxCDTime = RpgMeta.GetSkillEnergyMax(Id,Level);
        _cdSpeed = RpgMeta.GetSkillEnergySpeed(Id, Level);
        SetStatus(SkillStatus.CD);
    }

    public int Id { get; private set; }
    public int Level { get; set; }

    public BattleUnit Unit { get; private set; }

    public SkillPosEnum Pos { get; private set; }
    public SkillNote Note { get; private set; }

    /// <summary>
    /// Entering CD always zeroes energy, so every cooldown starts from empty whatever state came
    /// before.
    /// </summary>
    protected void SetStatus(SkillStatus status)
    {
        if (status == SkillStatus.CD)
        {
            energy = 0f;
        }
        _status = status;
    }

    /// <summary>
    /// For example, energy 3 of a max of 10 gives 0.3. Every state other than CD reports 1, meaning
    /// full.
    /// </summary>
    public float CDPercent()
    {
        if (_status == SkillStatus.CD)
        {
            return Mathf.Clamp01(energy / _maxCDTime);
        }
        return 1f;
    }
    public float BulletDelay { get; private set; }

    public void Init(BattleUnit unit)
    {
        Unit = unit;
        BulletDelay = RpgMeta.GetBulletDelay(Id);
        SetStatus(SkillStatus.Ready);
        Note = new SkillNote(this);
        Note.Init();
    }

    /// <summary>
    /// Trace with max 10 and speed 1: energy reaching 7.5 gives cdLeft = ceil(2.5) = 3. Once energy
    /// reaches 10, cdLeft is 0 and the skill turns Ready. Skills outside the Normal slot then flash
    /// their button.
    /// </summary>
    public void Update(float dt)
    {
        if (_status == SkillStatus.CD)
        {
            energy += _cdSpeed * dt;
            cdLeft = (int)Mathf.Ceil((_maxCDTime - energy)/ _cdSpeed);
            if (energy >= _maxCDTime)
            {
                SetStatus(SkillStatus.Ready);
                if (Pos != SkillPosEnum.Normal)
                {
                    Unit.UICmp.PlaySkillEffect(Pos, "ui_jinenganniu");
                }
            }
        }
        // The aiming indicator is only driven for the local player's unit.
        if (Note != null && Unit.IsMe())
        {
            Note.Update(dt);
        }
    }

    /// <summary>
    /// The item cost is checked first, so a skill whose cooldown has finished still reports not
    /// ready while the bag is short.
    /// </summary>
    public bool IsReady()
    {
        if(!HasEnoughItem())
        {
            return false;
        }
        return _status == SkillStatus.Ready;
    }

    /// <summary>
    /// The metadata row is fetched on first access and cached for the skill's lifetime.
    /// </summary>
    public skill Meta
    {
        get
        {
            if (_meta == null)
            {
                _meta = GameMaster.Master.Meta.Get<skill>(Id);
            }
            return _meta;
        }
    }

    /// <summary>
    /// A costItemID of 0 or less means the skill has no item cost.
    /// </summary>
    public bool HasEnoughItem()
    {
        if (Meta.costItemID > 0)
        {
            return Unit.BagCmp.GetCount(Meta.costItemID) >= Meta.costItemNum;
        }
        return true;
    }

    public SkillArmType GetArmType()
    {
        return RpgMeta.GetSkillArmType(Id);
    }

    public SkillRangeType GetRangeType()
    {
        return RpgMeta.GetSkillRangeType(Id);
    }

    /// <summary>
    /// Fires only when ready and the attacker's BlockTime has run out. targets[0] alone sets facing
    /// and bullet aim, so the list must be non-empty. Fire and then CD are both set within this
    /// call, so Fire is never seen from outside. The cost comes from the owning Unit's bag, not the
    /// attacker's.
    /// </summary>
    public bool DoSkill(BattleUnit attacker, List<BattleUnit> targets)
    {
        if ((IsReady())&&attacker.SkillCmp.BlockTime <= 0)
        {
            SetStatus(SkillStatus.Fire);
            var pos =  RpgMeta.GetSkillPos(Id);
            attacker.Trans.LookAt(targets[0].Trans.position);
            attacker.AnimSmCmp.SetSkill(pos, true);
            GameMaster.Master.Battle.BulletCmp.Shoot(attacker, this,targets[0].Visual.BodyTrans.position);
            attacker.SkillCmp.BlockTime = RpgMeta.GetSkillDuration(Id);

            Unit.BagCmp.AddItem(Meta.costItemID, -Meta.costItemNum);

            SetStatus(SkillStatus.CD);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same sequence as the list overload, but it aims at a world point and does not report whether
    /// it fired.
    /// </summary>
    public void DoSkill(BattleUnit attacker, Vector3 targetPos)
    {
        if ((IsReady()) && attacker.SkillCmp.BlockTime <= 0)
        {
            SetStatus(SkillStatus.Fire);
            var pos = RpgMeta.GetSkillPos(Id);
            attacker.Trans.LookAt(targetPos);
            attacker.AnimSmCmp.SetSkill(pos, true);
            GameMaster.Master.Battle.BulletCmp.Shoot(attacker, this, targetPos);
            attacker.SkillCmp.BlockTime = RpgMeta.GetSkillDuration(Id);

            Unit.BagCmp.AddItem(Meta.costItemID, -Meta.costItemNum);
            SetStatus(SkillStatus.CD);
        }
    }

    /// <summary>
    /// For each target, in order: damage, then buffs, then energy, then the hit effect. The damage
    /// and hp outputs are discarded.
    /// </summary>
    public void DoHurt(BattleUnit attacker,List<BattleUnit> targets)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            var target = targets[i];
            long damage;
            long hp;
            UnitCalc.DoHurt(attacker, target, this, out damage, out hp);
            UnitCalc.DoBuff(attacker, target, this);
            UnitCalc.DoEnergy(attacker, target, this);
            target.EffectCmp.PlayBeAttacked(this);
        }
    }

    /// <summary>
    /// Pos and Dir skills accept the same units as Enemy, meaning any other camp. Self matches by
    /// unit Id. Unknown types accept nothing.
    /// </summary>
    public bool CanBeTarget(BattleUnit unit)
    {
        var type = GetArmType();
        if (type == SkillArmType.Self)
        {
            return unit.Id == Unit.Id;
        }
        else if (type == SkillArmType.Enemy)
        {
            return unit.Camp != Unit.Camp;
        }
        else if (type == SkillArmType.Friend)
        {
            return unit.Camp == Unit.Camp;
        }
        else if (type == SkillArmType.Pos)
        {
            return unit.Camp != Unit.Camp;
        }
        else if (type == SkillArmType.Dir)
        {
            return unit.Camp != Unit.Camp;
        }
        return false;
    }

    /// <summary>
    /// Returns null for an arm type outside the enum, so callers must handle that. Self returns a
    /// new single-element list on each call.
    /// </summary>
    public List<BattleUnit> GetAlternativeTargets()
    {
        var type = GetArmType();
        if (type == SkillArmType.Pos)
        {
            return Unit.FindCmp.GetOppoUnits();
        }else if(type == SkillArmType.Dir)
        {
            return Unit.FindCmp.GetOppoUnits();
        }
        else if (type == SkillArmType.Enemy)
        {
            return Unit.FindCmp.GetOppoUnits();
        }
        else if(type == SkillArmType.Friend)
        {
            return Unit.FindCmp.GetFriendUnits();
        }else if(type == SkillArmType.Self)
        {
            var ret = new List<BattleUnit>();
            ret.Add(Unit);
            return ret;
        }
        return null;
    }

    /// <summary>
    /// Empty when not cooling down, or when the rounded-up remainder is 0.
    /// </summary>
    public string GetCDText()
    {
        if(_status == SkillStatus.CD && cdLeft != 0)
        {
            return cdLeft.ToString();
        }
        return string.Empty;
    }
}
