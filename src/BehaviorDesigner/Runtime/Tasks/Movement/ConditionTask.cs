/*
 * Behavior tree tasks and per-unit battle components for a unit's AI, animation, attributes,
 * inventory and buffs. The AI tasks wrap themselves in an AIComp on start and reach the unit's
 * skill component through it to find targets or check skills. AnimComp drives legacy Animation
 * clips from a fixed table of clip names and wrap modes. AnimSmComp drives the local player's
 * Animator parameters and layers. AttrComp keeps numeric attributes, applies damage reduction and
 * starts AnimSmComp's death timer. BagComp routes picked-up equipment and medicine into equipment,
 * skills and items, and BuffComp ticks, replaces and looks up buffs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;
using Zalvevex.RPG.GameClient;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BehaviorDesigner.Runtime.Tasks.Movement {
	[TaskCategory("AI")]
	[TaskDescription("Tell the enemy how to pick and roll.")]
	public class AIStopToAtk : NavMeshMovement
	{
        public SharedUnits Targets;                     //发现的敌人
        
        SharedVector3 targetPosition;
        SharedVector3 TruetargetPos;
       AIComp _aiComp;

/// <summary>
/// _aiComp is built on every start; the first child is read only when the transform has one.
/// </summary>
public override void OnStart()
{ 
           
			base.OnStart();
            _aiComp = new AIComp(this);

            if (this.transform.childCount > 0) {
            var muzzleTransform = this.transform.GetChild(0);
        }
		}

		/// <summary>
		/// Fails while any enemy is within 15 or 30 units, emptying Targets. Succeeds only when
		/// nothing is that close, leaving Targets as the enemies within 50.
		/// </summary>
		public override TaskStatus OnUpdate()
		{
            // Each probe assigns FindTarget's result to the shared variable, so any later task
            // reads whichever list was assigned last.
            Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(15.0f);
            if (Targets.Value.Count > 0) {

                // Clearing makes Targets read as empty to any task that runs after this failure.
                Targets.Value.Clear();
                return TaskStatus.Failure;
               
            }
            Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(30.0f);
            if (Targets.Value.Count > 0)
            {

                Targets.Value.Clear();
                return TaskStatus.Failure;

            }
            // The result is returned as Success even when FindTarget(50) finds nothing, so Success
            // alone does not mean an enemy was found.
            Targets.Value = _aiComp.Unit.SkillCmp.FindTarget(50.0f);
            return TaskStatus.Success;
        }
	}
}

[TaskCategory("AI")]
public class AIIsSkillReady : BehaviorDesigner.Runtime.Tasks.Conditional {
    /// <summary>
    /// Slot whose skill is looked up through the unit's skill component on every update.
    /// </summary>
    public SharedSkillPos SkillPos;

    private AIComp _aiComp;

    public AIIsSkillReady() {
    }

    public override void OnStart() {
        // Built from this task on every start; OnUpdate reaches the unit through it.
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate() {
        // An empty slot (null skill) is not ready.
        BattleSkill skill = _aiComp.Unit.SkillCmp.GetSkill(SkillPos.Value);
        if (skill != null && skill.IsReady()) return TaskStatus.Success;
        return TaskStatus.Failure;
    }
}

[TaskCategory("AI")]
public class AISendEventToLevel : BehaviorDesigner.Runtime.Tasks.Action {
    public SharedString EventName;

    public AISendEventToLevel() {
    }

    public override void OnStart() {
        // The event goes out once when the task starts, not on each update.
        BattleController.Instance.Tree.SendEvent(EventName.Value);
    }
}

public class AnimComp
{

    #region Types

    /// <summary>
    /// anim_Max has no entry in _allConfigs and is the value FindType returns when no clip name
    /// matches.
    /// </summary>
    public enum AnimType
    {
        anim_Idle = 0,
        anim_Run,
        anim_Run_Fast,
        anim_Attack,
        anim_Skill1,
        anim_Skill2,
        anim_Skill3,
        anim_Big,
        anim_Die,
        anim_Idle_Wait,
        anim_SwimAndFrozen,
        anim_Sprint,
        anim_HitBack,
        anim_WaitBig,
        anim_WaitBigLoop,
        anim_BeAttacked,
        anim_GameWin,
        anim_Max
    }

    #endregion

    #region Vals

    /// <summary>
    /// Clip name and wrap mode for one AnimType entry of _allConfigs.
    /// </summary>
    private class AnimInfo
    {
        public WrapMode _wrap;
        public string _name;
        public AnimInfo(string name, WrapMode wrap)
        {
            _wrap = wrap;
            _name = name;

        }
    }

    /// <summary>
    /// Effect to play with one AnimType; Name, Delay and Duration are passed to PlayEffect at the
    /// foot.
    /// </summary>
    private class AnimEffect
    {
        public AnimType AmType;

        public string Name;

        public float Delay;

        public float Duration;

        public Vector3 OffsetPos = Vector3.zero;
    }
    /// <summary>
    /// Several types share a clip: Idle, Idle_Wait, Sprint and HitBack all name "stand", and Run
    /// and Run_Fast both name "run". A shared clip name therefore maps back to only one type in
    /// FindType.
    /// </summary>
    private static readonly Dictionary<AnimType, AnimInfo> _allConfigs = new Dictionary<AnimType, AnimInfo>
    {
        {AnimType.anim_Idle,new AnimInfo("stand",WrapMode.Loop)},
        {AnimType.anim_Run,new AnimInfo("run",WrapMode.Loop)},
        {AnimType.anim_Run_Fast,new AnimInfo("run",WrapMode.Loop)},
        {AnimType.anim_Attack,new AnimInfo("attack_01",WrapMode.Once)},
        {AnimType.anim_Skill1,new AnimInfo("attack_02",WrapMode.Once)},
        {AnimType.anim_Skill2,new AnimInfo("attack_03",WrapMode.Once)},
        {AnimType.anim_Skill3,new AnimInfo("attack_04",WrapMode.Once)},
        {AnimType.anim_Big,new AnimInfo("skill_01_03",WrapMode.Once)},
        {AnimType.anim_Die,new AnimInfo("die",WrapMode.ClampForever)},
        {AnimType.anim_Idle_Wait,new AnimInfo("stand",WrapMode.Once)},
        {AnimType.anim_SwimAndFrozen,new AnimInfo("xuanyun",WrapMode.Loop)},
        {AnimType.anim_Sprint,new AnimInfo("stand",WrapMode.Loop)},
        {AnimType.anim_HitBack,new AnimInfo("stand",WrapMode.Loop)},
        {AnimType.anim_WaitBig,new AnimInfo("skill_01_01",WrapMode.Once)},
        {AnimType.anim_WaitBigLoop,new AnimInfo("skill_01_02",WrapMode.Loop)},
        {AnimType.anim_BeAttacked,new AnimInfo("hit",WrapMode.Once)},
        {AnimType.anim_GameWin,new AnimInfo("shengli",WrapMode.Loop)}

    };

    #endregion

    public BattleUnit Unit;

    public AnimComp(BattleUnit unit)
    {
        Unit = unit;
    }

    /// <summary>
    /// Writes each configured wrap mode onto the matching clip and skips names the model lacks. The
    /// "stand" clip is written once per entry that names it, so it keeps the mode of whichever of
    /// those entries is applied last.
    /// </summary>
    public void Init()
    {
        if (null == Anim)
        {
            Debug.LogError("没有找到动画组件");
            return;
        }

        foreach (var pair in _allConfigs)
        {
            var clip = Anim.GetClip(pair.Value._name);
            if (null != clip)
            {
                clip.wrapMode = pair.Value._wrap;
            }
        }

        InitEffect();
    }

    #region Fields

    protected Animation _anim;
    #endregion

    /// <summary>
    /// Fetches the Animation from the unit's visual on first use and caches it; while the visual
    /// returns null, every read asks again.
    /// </summary>
    protected Animation Anim
    {
        get
        {
            if (null == _anim)
            {
                _anim = Unit.Visual.GetAnimation();
            }

            return _anim;
        }
    }

    /// <summary>
    /// Returns false without touching the animation when the clip is missing or already playing, so
    /// calling it every frame with the same type does not restart the clip. Example:
    /// Play(anim_Attack) crossfades to "attack_01" and, because its mode is Once, queues "stand" to
    /// crossfade in after it ends.
    /// </summary>
    public bool Play(AnimType type)
    {
        if (null == Anim)
        {
            return false;
        }

        var defs = _allConfigs[type];
        if (defs == null)
        {
            return false;
        }

        if (null == _anim.GetClip(defs._name))
        {
            return false;
        }

        // Types sharing a clip count as already playing: Play(anim_Run_Fast) while "run" plays
        // returns false.
        if (_anim.IsPlaying(defs._name))
            return false;

        Anim.CrossFade(defs._name);

        // An effect plays only for a type with an entry in _effects, and the first matching entry
        // is used.
        var effect = GetEffect(type);
        if (effect != null)
        {
            Unit.EffectCmp.PlayEffect(VisualPartEnum.Foot, effect.Name, effect.Delay, effect.Duration);
        }

        // Once clips return to idle through the queue; Loop and ClampForever clips keep going
        // until another Play.
        if (defs._wrap == WrapMode.Once)
        {
            Anim.CrossFadeQueued(_allConfigs[AnimType.anim_Idle]._name);
        }

        return true;
    }

    /// <summary>
    /// IsPlaying and IsAnimAvailable use _anim directly and need Play or Init to have filled it
    /// first.
    /// </summary>
    public bool IsPlaying(AnimType type)
    {
        return _anim.IsPlaying(_allConfigs[type]._name);
    }

    /// <summary>
    /// True when the model has a clip with this type's name; UnityEngine.Object's bool conversion
    /// treats a missing clip as false.
    /// </summary>
    public bool IsAnimAvailable(AnimType type)
    {
        var animName = _allConfigs[type]._name;
        var clip = _anim.GetClip(animName);
        if (clip)
            return true;

        return false;
    }


    #region Effects

    private List<AnimEffect> _effects = new List<AnimEffect>();

    private void InitEffect()
    {
    }

    private AnimEffect GetEffect(AnimType amType)
    {
        return _effects.Find(e => e.AmType == amType);
    }
    #endregion

    /// <summary>
    /// Reverse lookup from clip name to the first matching type, or anim_Max when none matches; the
    /// comparison is exact and case-sensitive.
    /// </summary>
    static AnimType FindType(string animName)
    {
        foreach (var pair in _allConfigs)
        {
            if (pair.Value._name.Equals(animName))
            {
                return pair.Key;
            }
        }

        return AnimType.anim_Max;
    }
}

/// <summary>
/// Animator counterpart for the local player: parameter and layer writes happen only when
/// Unit.IsMe(), while the death timer runs for every unit.
/// </summary>
public class AnimSmComp
{
    public BattleUnit Unit { get; set; }
    public Animator Anim { get; set; }

    public AnimSmComp(BattleUnit unit)
    {
        Unit = unit;
        // -1 means no death timer is running; SetDead sets it to 3 seconds.
        _dieAnimTime = -1f;
        DieAnimFinished = false;
    }
    public void Init()
    {
        // Must run before Update or the setters, which call Anim methods for the local player
        // without a null check.
        Anim = Unit.Visual.GetAnimator();

        SetSpeed(0);
    }

    private float _dieAnimTime;
    public bool DieAnimFinished { get; set; }

    /// <summary>
    /// For the local player, clears every skill flag when a non-looping state on layer 0 has
    /// reached its end (normalizedTime 1 or more) or when BlockTime is 0 or less. The clearing goes
    /// through SetSkill(pos, false), so it also switches back to the Skill_1 skill's layer on each
    /// frame it runs.
    /// </summary>
    public void Update(float dt)
    {
        if (Unit.IsMe())
        {
            var aniInfo = Anim.GetCurrentAnimatorStateInfo(0);
            if ((aniInfo.normalizedTime >= 1.0f && !aniInfo.loop)
                || Unit.SkillCmp.BlockTime <= 0)
            {

                foreach (SkillPosEnum skillPos in Enum.GetValues(typeof(SkillPosEnum)))
                {
                    SetSkill(skillPos, false);
                }
            }
        }

        // Example: after SetDead the timer counts 3 seconds of dt down, and the flag flips on the
        // frame the total passes 3. The timer then stays at or below 0, so it does not fire again
        // until SetDead resets it.
        if (_dieAnimTime > 0)
        {
            _dieAnimTime -= dt;
            if (_dieAnimTime <= 0)
            {
                DieAnimFinished = true;
            }
        }
    }

    public void SetSpeed(int speed)
    {
        if (Unit.IsMe())
        {
            Anim.SetInteger("sp", speed);
        }
    }

    /// <summary>
    /// Sets the skill's bool parameter, when RpgMeta names one, then picks the layer: the skill's
    /// own when activating, the Skill_1 slot skill's when deactivating. Activating also plays the
    /// skill's effect at its bind position with its configured delay and duration.
    /// </summary>
    public void SetSkill(SkillPosEnum pos, bool active)
    {
        if (Unit.IsMe())
        {

            var skill = Unit.SkillCmp.GetSkill(pos);
            // An empty slot does nothing, with no parameter or layer change.
            if (skill == null)
                return;

            var skillAnim = RpgMeta.GetSkillAnimName(skill.Id);

            if (!string.IsNullOrEmpty(skillAnim))
            {
                Anim.SetBool(skillAnim, active);
            }

            if (active)
            {
                ChangeAnimLayer(skill.Id);
            }
            else
            {
                // Deactivation requires a skill in the Skill_1 slot, since its Id is read
                // directly.
                ChangeAnimLayer(Unit.SkillCmp.GetSkill(SkillPosEnum.Skill_1).Id);
            }

            if (active)
            {
                var effectName = RpgMeta.GetSkillEffectName(skill.Id);
                var effectDelay = RpgMeta.GetSkillEffectDelay(skill.Id);
                var duration = RpgMeta.GetSkillDuration(skill.Id);

                if (!string.IsNullOrEmpty(effectName))
                {
                    Unit.EffectCmp.PlayEffect(RpgMeta.GetSkillBindPosition(skill.Id), effectName, effectDelay, duration);
                }
            }
        }
    }

    public void SetDead(bool active)//将用于角色播放死亡动画
    {
        if (Unit.IsMe())
        {
            Anim.SetBool("dead", active);
        }

        // Calling again restarts the full 3 seconds, whatever the unit.
        _dieAnimTime = 3f;
    }

    /// <summary>
    /// Gives full weight to the skill's named layer and zero to all others. If the name is not in
    /// the Animator, GetLayerIndex returns -1 and every layer, the base one included, is set to
    /// zero.
    /// </summary>
    public void ChangeAnimLayer(int skillId)
    {
        if (Unit.IsMe())
        {
            string skillLayer = RpgMeta.GetSkillAnimLayer(skillId);
            if (!string.IsNullOrEmpty(skillLayer))
            {
                int layer = Anim.GetLayerIndex(skillLayer);
                for (int i = 0; i < Anim.layerCount; i++)
                {

                    if (layer == i)
                    {
                        Anim.SetLayerWeight(i, 1f);
                    }
                    else
                    {
                        Anim.SetLayerWeight(i, 0f);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Keeps attribute values as six doubles indexed by the AttrTypeEnum value, so any type used must
/// convert to an index below 6.
/// </summary>
public class AttrComp
{
    public BattleUnit Unit { get; private set; }

    public static readonly int StdFactor = 10000;//用于缩放属性的系数

    private double[] _attrs;

    public int KillCount { get; set; }

    public AttrComp(BattleUnit unit)
    {
        Unit = unit;

        KillCount = 0;

        _attrs = new double[6];
        for (var i = 0; i < _attrs.Length; i++)
        {
            _attrs[i] = 0;
        }
    }

    /// <summary>
    /// Fills base attributes from meta data for the unit's StdId and Level, with Hp and MaxHp
    /// starting equal; the playerinit values are stored as given.
    /// </summary>
    public void Init()
    {
        float hp = RpgMeta.GetUnitMaxHp(Unit.StdId, Unit.Level);
        SetBaseAttr(AttrTypeEnum.attr_Hp, hp);
        SetBaseAttr(AttrTypeEnum.attr_MaxHp, hp);

        float spd = RpgMeta.GetUnitMoveSpeed(Unit.StdId, Unit.Level);
        SetBaseAttr(AttrTypeEnum.attr_移动速度, spd);
        playerinit playerInitMeta = GameMaster.Master.Meta.Get<playerinit>(Unit.StdId);
        SetBaseAttr(AttrTypeEnum.attr_视野, playerInitMeta.visonField);
        SetBaseAttr(AttrTypeEnum.attr_减伤, playerInitMeta.wulidef);
        SetBaseAttr(AttrTypeEnum.attr_Attack, playerInitMeta.wuliatk);
    }

    public double GetBaseAttr(AttrTypeEnum type)
    {
        return _attrs[(int)type];
    }

    public void SetBaseAttr(AttrTypeEnum type, double val)
    {
        _attrs[(int)type] = val;
    }

    /// <summary>
    /// Adds to one attribute and caps Hp at MaxHp, and changes nothing once the unit is dead.
    /// Example: Hp 80, MaxHp 100, AddBaseAttr(Hp, 50) gives 130, which is clamped to 100. Lowering
    /// MaxHp does not clamp Hp.
    /// </summary>
    public void AddBaseAttr(AttrTypeEnum type, double val)
    {
        if (IsDie())
            return;

        _attrs[(int)type] += val;

        if (type == AttrTypeEnum.attr_Hp && GetBaseAttr(AttrTypeEnum.attr_Hp) > GetBaseAttr(AttrTypeEnum.attr_MaxHp))
        {
            SetBaseAttr(AttrTypeEnum.attr_Hp, GetBaseAttr(AttrTypeEnum.attr_MaxHp));
        }
    }

    /// <summary>
    /// Negative values are damage and are scaled by 1 minus the 减伤 attribute; positive values heal
    /// unchanged. Example: val -100 with 减伤 0.25 gives -75, so Hp 200 becomes 125.
    /// </summary>
    public void DoHurt(double val)
    {
        if (IsDie())
            return;

        if (val < 0)
        {
            double dmgShare = GetBaseAttr(AttrTypeEnum.attr_减伤);
            val *= 1 - dmgShare;
        }

        AddBaseAttr(AttrTypeEnum.attr_Hp, val);

        // A dead unit returns above, so only the killing hit starts the 3 second timer.
        if (IsDie())
            Unit.AnimSmCmp.SetDead(true);
    }

    public void Update(float dt)
    {
    }

    /// <summary>
    /// Hp at or below 0 counts as dead; since the constructor zeroes every attribute, a unit is
    /// dead until Init sets Hp and ignores AddBaseAttr and DoHurt until then.
    /// </summary>
    public bool IsDie()
    {
        return GetBaseAttr(AttrTypeEnum.attr_Hp) <= 0;
    }

    /// <summary>
    /// Reverses OnEquip by adding the negated equip stats. Because AddBaseAttr ignores changes on a
    /// dead unit, equipping or unequipping it leaves its attributes as they are.
    /// </summary>
    public void OnUnequip(int equipId)
    {
        equip equip = GameMaster.Master.Meta.Get<equip>(equipId);

        AddBaseAttr(AttrTypeEnum.attr_MaxHp, -(equip.maxHp));
        AddBaseAttr(AttrTypeEnum.attr_Attack, -(equip.attack));
        AddBaseAttr(AttrTypeEnum.attr_减伤, -(equip.avoid));
        AddBaseAttr(AttrTypeEnum.attr_移动速度, -(equip.speed));
    }

    public void OnEquip(int equipId)
    {
        equip equip = GameMaster.Master.Meta.Get<equip>(equipId);

        AddBaseAttr(AttrTypeEnum.attr_MaxHp, equip.maxHp);
        AddBaseAttr(AttrTypeEnum.attr_Attack, equip.attack);
        AddBaseAttr(AttrTypeEnum.attr_减伤, equip.avoid);
        AddBaseAttr(AttrTypeEnum.attr_移动速度, equip.speed);
    }

    /// <summary>
    /// Counts the kill, notifies the target, then posts a kill tip when that UI exists; the last
    /// argument marks whether the killer is the local player.
    /// </summary>
    public void Kill(BattleUnit target)
    {
        KillCount++;

        target.AttrCmp.BeKilled(Unit);

        UIKillingTips _tips = Singleton<UIManager>.Instance.GetUI<UIKillingTips>();
        if (_tips != null)
            _tips.AddTip(Unit.GetVisualName(), target.GetVisualName(), Unit.IsMe());
    }

    public void BeKilled(BattleUnit attacker)
    {
    }
}

/// <summary>
/// Keeps consumables in a list and picked-up equipment in a map by equip part, holding at most one
/// GoodsData per part.
/// </summary>
public class BagComp
{
    public BattleUnit Unit { get; private set; }

    public BagComp(BattleUnit unit)
    {
        Unit = unit;

        _items = new List<ItemEntity>();
    }
    public void Init()
    {

    }

    private List<ItemEntity> _items;

    private Dictionary<int, GoodsComp.GoodsData> _equipDatas = new Dictionary<int, GoodsComp.GoodsData>();
    public GoodsComp.GoodsData GetEquipData(int part)
    {
        if (_equipDatas.ContainsKey(part))
        {
            return _equipDatas[part];
        }

        return null;
    }
    /// <summary>
    /// Equipment replaces whatever holds its part: the old item is dropped first, then the new one
    /// is stored, equipped and shown. Medicine goes into the item list with the entity's count.
    /// Every pickup, whatever its type, is then reported to the battle's goods manager.
    /// </summary>
    public void PickUpGoods(GoodsComp.GoodsData data)
    {
        if (data.Entity.Type == ItemTypeEnum.Equip)
        {
            int equipId = data.Entity.Meta.innerid;
            equip equipMeta = GameMaster.Master.Meta.Get<equip>(equipId);

            if (_equipDatas.ContainsKey(equipMeta.part))//如果当前要捡起的装备有已经装备上的装备 则先脱下
            {
                DropDownGoods(_equipDatas[equipMeta.part]);
            }

            _equipDatas[equipMeta.part] = data;

            Unit.EquipCmp.AddEquip(equipId);
            Unit.UICmp.RefreshEquipIcon();
        }
        else if (data.Entity.Type == ItemTypeEnum.Medicine)
        {
            AddItem(data.Entity.MetaId, data.Entity.Count);
        }

        GameMaster.Master.Battle.Goods.Pick(Unit, data);
    }

    public void DropDownGoods(GoodsComp.GoodsData data)
    {
        GameMaster.Master.Battle.Goods.Drop(Unit, data);
    }

    /// <summary>
    /// Ignores ids of 0 or less and a count of 0; a negative count passes and lowers an existing
    /// stack. A new Equip entry also calls AddSkill(skillId, 1) for its linked skill when the meta
    /// has that skill.
    /// </summary>
    public void AddItem(int itemId, int count)
    {
        if (itemId <= 0 || count == 0)
        {
            return;
        }

        var entity = _items.Find(i => i.MetaId == itemId);
        if (entity == null) //如果背包中没有则添加
        {
            entity = new ItemEntity(itemId, count);
            _items.Add(entity);

            if (entity.Type == ItemTypeEnum.Equip)
            {
                int skillId = EquipMeta.GetEquipSkillId(entity.Meta.innerid);
                if (GameMaster.Master.Meta.Contains<skill>(skillId))
                {
                    Unit.SkillCmp.AddSkill(skillId, 1);
                }
            }
        }
        else
        {
            // Existing stacks only change Count; the Equip skill grant happens only when the entry
            // is first created.
            entity.Count += count;
        }

        Unit.UICmp.RefreshEquipIcon();
    }

    public int GetCount(int itemId)
    {
        var entity = _items.Find(i => i.MetaId == itemId);
        if (entity == null)
        {
            return 0;
        }

        return entity.Count;
    }

    /// <summary>
    /// Only Medicine does anything: the item meta's skillHeap resolves to a skill id, which is cast
    /// when the meta has it. This method leaves entity.Count unchanged.
    /// </summary>
    public void UseItem(int itemId)
    {
        var entity = _items.Find(i => i.MetaId == itemId);
        if (entity == null)
        {
            return;
        }

        if (entity.Type == ItemTypeEnum.Medicine)
        {
            item itemMeta = GameMaster.Master.Meta.Get<item>(entity.Meta.innerid);
            int skillId = RpgMeta.GetSkillInHeap(itemMeta.skillHeap);
            if (GameMaster.Master.Meta.Contains<skill>(skillId))
            {
                Unit.SkillCmp.DoSkill(skillId);
            }
        }
    }

    //使用了疗伤药口服
    public void UseTreatment(int count)
    {
        UseItem(10049);
    }

    /// <summary>
    /// Reads the count of the same fixed item id that UseTreatment uses.
    /// </summary>
    public int GetTreatment()
    {
        return GetCount(10049);
    }
}

/// <summary>
/// Keeps active buffs with at most one per id; lookups by type return the first match in insertion
/// order.
/// </summary>
public class BuffComp
{
    public BuffComp(BattleUnit unit)
    {
        Unit = unit;
    }

    public BattleUnit Unit { get; private set; }


    public void Init()
    {
    }

    protected List<BattleBuff> buffs = new List<BattleBuff>();

    /// <summary>
    /// The loop runs backwards, so removing an expired buff skips none of the others.
    /// </summary>
    public void Update(float deltaTime)
    {
        for (int i = buffs.Count - 1; i >= 0; i--)
        {
            BattleBuff buf = buffs[i];
            buf.update(deltaTime);
            if (buf.isExpired())
                removeBuff(buf);
        }
    }

    private void removeBuff(BattleBuff buf)
    {
        buffs.Remove(buf);
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching buffs.
    /// </summary>
    public List<BattleBuff> getAllBuffsByType(int type)
    {
        List<BattleBuff> listBuffType = new List<BattleBuff>();

        foreach (BattleBuff b in buffs)
        {
            if (b.getBuffType() == type)
            {
                listBuffType.Add(b);
            }
        }

        return listBuffType;
    }

    public BattleBuff getBuffByType(int type)
    {

        foreach (BattleBuff b in buffs)
        {
            if (b.getBuffType() == type)
            {
                return b;
            }
        }

        return null;
    }

    public BattleBuff getBuffById(int id)
    {

        foreach (BattleBuff b in buffs)
        {
            if (b.getId() == id)
            {
                return b;
            }
        }

        return null;
    }

    /// <summary>
    /// Ids of 0 or less are ignored.
    /// </summary>
    public void addBuff(int buffId, int skillLv, BattleUnit src)
    {
        if (buffId > 0)
        {
            addBuff(new BattleBuff(buffId, skillLv, src));
        }
    }

    /// <summary>
    /// Buffs are unique by id. Re-adding one only resets its elapsed time to the new buff's.
    /// </summary>
    public void addBuff(BattleBuff buff)
    {
        BattleBuff ctrlBuff = getBuffById(buff.getId());

        if (ctrlBuff != null)
        {          
            ctrlBuff.setElapsedTime(buff.getElapsedTime());
        }
        else
        { 
            buffs.Add(buff);
        }             
    }
}
