/// <summary>
/// Timed effect applied by a source unit to a target; elapsedTime counts up from 0 until it passes
/// totalTime.
/// </summary>
public class BattleBuff
{
    /// <summary>
    /// Each member's numeric value comes from its position, and update casts the int from
    /// RpgMeta.GetBuffType to this enum, so inserting or reordering members changes which buff type
    /// a given number selects.
    /// </summary>
    public enum BuffType
    {
        BUFFER_NONE,              //空buffer
        BUFFER_FROZEN,            //冰冻
        BUFFER_DIZZY,		        //眩晕
        BUFFER_TAUNT,					//嘲讽
        BUFFER_ADD_HURT,          //增加伤害
        BUFFER_DEC_HP_SEC,         //扣血
        BUFFER_STOPSKILL,				//封印
        BUFFER_HUNLUAN,					//混乱
        BUFFER_AddHPUP,				//添加最大生命值
        BUFFER_AddATTACK,			//增加攻击力
        BUFFER_ADDCRIT,					//增加暴击率
        BUFFER_CANTDIE,					//保命
        BUFFER_REBOUND,					//反弹
        BUFFER_IMMUNE,					//免疫
        BUFFER_ADD_DEFENSE,     //增加防御  value 1-20   代表百分比
        BUFFER_SUCK_HP,  //吸血  value 1-20   代表百分比
        BUFFER_SHIELD,		//护盾  吸收一定的伤害后消失
		BUFFER_ADD_HP_SEC,         //回血
        BUFFER_PHYSICAL_ATK,                //+物理
        BUFFER_MAGIC_ATK,                //+魔法
        BUFFER_PHYSICAL_CRIT,                //+物理暴击
        BUFFER_MAGIC_CRIT,                //+魔法暴击
    }
    public enum BuffKind
    {
        NORMAL,
        SKILL,
        EQUIP
    }
    public enum HurtType
    {
        HURT_TYPE_Mofa,
        HURT_TYPE_Wuli,
        HURT_TYPE_Crit,
        HURT_TYPE_ADDHP,
        HURT_TYPE_TRUE,	 //无类型伤害
        HURT_TYPE_XIXUE,
        HURT_TYPE_FuHuo,
        HURT_TYPE_JingHua,
        HURT_TYPE_AddNuQi,
        HURT_TYPE_KILL,     //击杀
        HURT_TYPE_SHANBI,	//闪避

    }

    private int id;
    private int skillLv;
    /// <summary>
    /// Counts up from 0 and is compared against totalTime in isExpired; setElapsedTime can move it
    /// directly.
    /// </summary>
    private float elapsedTime;
    private float totalTime;
    /// <summary>
    /// Per-second tick accumulator, separate from the update parameter of the same name; it carries
    /// leftover time across frames and is reduced by 1 for each tick applied.
    /// </summary>
    private float deltaTime;
    private BattleUnit srcUnit;
    private BattleUnit targetUnit;
    private BuffKind kind;
    private float value;
    private int bufftype;

    /// <summary>
    /// Duration and type are looked up from the buff id once, here. The target starts unset, and
    /// update dereferences targetUnit for the per-second types, so setTargetUnit must come before
    /// the first update.
    /// </summary>
    public BattleBuff(int id, int skillLv, BattleUnit srcUnit)
    {
        this.id = id;
        this.skillLv = skillLv;
        this.totalTime = RpgMeta.GetBuffTotalTime(id);
        this.elapsedTime = 0;
        this.srcUnit = srcUnit;
        bufftype = RpgMeta.GetBuffType(id);
    }

    public int getId()
    {
        return this.id;
    }

    public BattleUnit getSrcUnit()
    {
        return srcUnit;
    }

    public BattleUnit getTargetUnit()
    {
        return this.targetUnit;
    }

    public void setTargetUnit(BattleUnit targetUnit)
    {
        this.targetUnit = targetUnit;
    }

    /// <summary>
    /// A totalTime of 0 or less never expires. The comparison is strict, so with totalTime 30 the
    /// buff is still live at exactly 30 and expires once elapsedTime exceeds 30.
    /// </summary>
    public bool isExpired()
    {
        return totalTime > 0 && elapsedTime > totalTime;
    }

    /// <summary>
    /// Sets the running counter, not the duration.
    /// </summary>
    public void setElapsedTime(float time)
    {
        this.elapsedTime = time;
    }

    public float getElapsedTime()
    {
        return elapsedTime;
    }

    public void setValue(float value)
    {
        this.value = value;
    }

    public long getValue()
    {
        return 0;
    }

    public BuffKind getKind()
    {
        return this.kind;
    }

    public void setKind(BuffKind kind)
    {
        this.kind = kind;
    }

    /// <summary>
    /// Reads RpgMeta again instead of returning the bufftype field cached in the constructor.
    /// </summary>
    public int getBuffType()
    {
        return RpgMeta.GetBuffType(id);
    }

    /// <summary>
    /// Both counters advance before the expiry check, so the frame on which the buff expires
    /// applies no effect.
    /// </summary>
    public void update(float deltaTime)
    {
        elapsedTime += deltaTime;
        this.deltaTime += deltaTime;
        if (isExpired())
        {
            return;
        }
        switch ((BuffType)bufftype)
        {
            case BuffType.BUFFER_DEC_HP_SEC:
                // Applies at most one tick per call. A 2.5 s frame raises the accumulator to 2.5,
                // applies one tick and leaves 1.5, so the next call ticks again.
                if(this.deltaTime >= 1)
                {
                    targetUnit.AttrCmp.AddBaseAttr(AttrTypeEnum.attr_Hp, -1* getValue());
                    // Subtracting 1 instead of resetting to 0 keeps the remainder (for example 1.2
                    // becomes 0.2), so ticks stay on a one-second cadence despite uneven frame
                    // times.
                    this.deltaTime--;
                }
                break;
            case BuffType.BUFFER_ADD_HP_SEC:
                if (this.deltaTime >= 1)
                {
                    targetUnit.AttrCmp.AddBaseAttr(AttrTypeEnum.attr_Hp, getValue());
                    this.deltaTime--;
                }
                break;
            default:
                break;
        }
    }
}
