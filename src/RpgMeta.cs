/*
 * Static accessors that read skill, skill heap, quality and player-init rows from
 * GameMaster.Master.Meta and turn raw fields into enums, numbers, resource paths or id lists.
 * Semicolon-separated fields are split and parsed here. Several methods return fixed values
 * without reading any table. GetSkillInHeap is the only one that checks for a missing row; the
 * others read fields straight from the fetched row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RpgMeta
{
    public RpgMeta()
    {
    }

    /// <summary>
    /// A sequence of "12;15;20" yields 12, and a missing heap row yields 0. int.Parse throws if the
    /// first entry is not an integer.
    /// </summary>
    public static int GetSkillInHeap(int heapId)
    {
        var meta = GameMaster.Master.Meta.Get<skillHeap>(heapId);
        if (meta != null)
        {
            string[] arr = meta.skillSequence.Split(new char[] { ';' });
            return int.Parse(arr[0]);

        }
        return 0;
    }

    public static VisualPartEnum GetSkillBindPosition(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return (VisualPartEnum)meta.actEffectArchor;
    }

    public static float GetBulletSpeed(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.flyingSpeed;
    }

    public static int GetBulletPathType(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.flyingType;
    }

    public static float GetBulletGravity(int skillId)
    {
        return 400f;
    }
    public static string GetBulletModelName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.flyingEffect;
    }
    /// <summary>
    /// Takes the first entry of playTimeSequence; for example, "0.4;0.8" gives 0.4. float.Parse
    /// uses the current culture and throws on an empty first entry.
    /// </summary>
    public static float GetBulletDelay(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        string[] arr = meta.playTimeSequence.Split(new char[] { ';' });
        return float.Parse(arr[0]);
    }

    public static float GetSkillDuration(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.actionTime;
    }
    public static string GetSkillAnimLayer(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.animLayers;
    }
    public static int GetSkillMaxHitCount(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.effectNum;
    }
    public static string GetSkillDesc(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.skillDes;
    }
    public static float GetSkillDistance(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.dis;
    }
    /// <summary>
    /// "3;60" gives param1 = 3 and param2 = 60, returning true. "5" gives param1 = 5 and leaves
    /// param2 at 0. A null or empty field returns false with both at 0. Split always yields at
    /// least one element, so a non-empty field always sets param1.
    /// </summary>
    public static bool GetSkillRangeParameter(int skillId, out float param1, out float param2)
    {
        bool ret = false;
        param1 = 0;
        param2 = 0;
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        if (!string.IsNullOrEmpty(meta.rangeParameter))
        {
            string[] arr = meta.rangeParameter.Split(new char[] { ';' });
            if (arr.Length > 0)
            {
                param1 = float.Parse(arr[0]);
                ret = true;
            }
            if (arr.Length > 1)
            {
                param2 = float.Parse(arr[1]);
                ret = true;
            }
        }
        return ret;
    }

    public static SkillExplodeCenter GetSkillExplodeCenter(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return (SkillExplodeCenter)meta.centreType;
    }

    /// <summary>
    /// The table's skillPos is one-based; subtracting 1 maps table value 1 to enum value 0.
    /// </summary>
    public static SkillPosEnum GetSkillPos(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return (SkillPosEnum)(meta.skillPos-1);
    }

    public static int GetSkillDamage(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.damage;
    }

    /// <summary>
    /// A constant 1 means BattleSkill's energy counts seconds, so the cooldown column is
    /// effectively a duration in seconds.
    /// </summary>
    public static float GetSkillEnergySpeed(int skillId,int level)
    {
        return 1f;
    }

    public static float GetSkillEnergyMax(int skillId, int level)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.cooldown;
    }

    /// <summary>
    /// Cast without range checking; see BattleSkill.SkillArmType for what out-of-range values do.
    /// </summary>
    public static BattleSkill.SkillArmType GetSkillArmType(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return (BattleSkill.SkillArmType)(meta.targetType);
    }

    public static BattleSkill.SkillRangeType GetSkillRangeType(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return (BattleSkill.SkillRangeType)(meta.skillrange);
    }

    public static string GetSkillHitEffectName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.beHitEffect;
    }

    public static string GetSkillAnimName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.actionResource;
    }

    public static string GetSkillExplodeEffectName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.explodeEffect;
    }

    public static string GetSkillEffectName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.actionEffect;
    }

    public static float GetSkillEffectDelay(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return meta.actionEffectDelay;
    }

    public static VisualPartEnum GetSkillHitPos(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        return (VisualPartEnum)meta.beHitEffectArchor;
    }

    public static float GetSkillHitEffectDuration(int skillId)
    {
        return 5;
    }

    public static string GetSkillIconName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        // For example, skillIcon "fire" gives the path "Icon/fire".
        return "Icon/" + meta.skillIcon;
    }

    /// <summary>
    /// Two lookups: the skill's skillQuality id selects a quality row, whose skillquality field is
    /// returned.
    /// </summary>
    public static string GetSkillIconBgName(int skillId)
    {
        var meta = GameMaster.Master.Meta.Get<skill>(skillId);
        var quam = GameMaster.Master.Meta.Get<quality>(meta.skillQuality);
        return quam.skillquality;
    }

    public static int GetSkillIdFromEquip(int equipId)
    {
        return 1;
    }

    /// <summary>
    /// With 30, BattleBuff.isExpired becomes true once elapsed time exceeds 30.
    /// </summary>
    public static float GetBuffTotalTime(int buffId)
    {
        return 30;
    }

    public static int GetBuffType(int buffId)
    {
        return (int)BattleBuff.BuffType.BUFFER_NONE;
    }

    public static List<int> GetBuffIds(int skillId)
    {
        var ret = new List<int>();
        return ret;
    }

    /// <summary>
    /// Unit id 1008 gets the "player2" model; every other id gets "player".
    /// </summary>
    public static string GetModelName(int unitId)
    {
        if(unitId == 1008)
        {
            return "player2";
        }
        return "player";
    }

    public static float GetUnitMoveSpeed(int unitStdId, int level)
    {
        var meta = GameMaster.Master.Meta.Get<playerinit>(unitStdId);
        return meta.movSpeed;
    }

    public static float GetUnitMaxHp(int unitStdId, int level)
    {
        var meta = GameMaster.Master.Meta.Get<playerinit>(unitStdId);
        return meta.maxHp;
    }

    /// <summary>
    /// "101;102;;x" yields [101, 102]. Entries that fail int.TryParse are skipped without error,
    /// and order is preserved.
    /// </summary>
    public static List<int> GetUnitSkillIds(int unitStdId)
    {
        var meta = GameMaster.Master.Meta.Get<playerinit>(unitStdId);
        string[] arr = meta.initialskill.Split(new char[] { ';' });
        var ret = new List<int>();
        foreach(var ele in arr)
        {
            int id = 0;
            if(int.TryParse(ele,out id))
            {
                ret.Add(id);
            }
        }
        return ret;
        
    }
}
