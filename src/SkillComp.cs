/*
 * Holds a battle unit's skills and routes lookups, per-frame updates and casts to them. AddSkill
 * keeps at most one skill per slot, except Skill_5, where several can coexist, and GetSkill
 * returns the first match by id or by slot. Update counts BlockTime down and ticks every skill,
 * and DoSkill looks a skill up and casts it, doing nothing when no skill matches.
 */
using System.Collections.Generic;
using UnityEngine;


public class SkillComp
{
    public BattleUnit Unit { get; private set; }
    public float BlockTime { get; set; }
    private List<BattleSkill> _skills;
        
    public SkillComp(BattleUnit unit)
    {
        Unit = unit;
        _skills = new List<BattleSkill>();
    }

    public void Init()
    {        
        // Order matters because AddSkill replaces the skill already in a slot: a skill from the
        // unit's meta list replaces 70002 if it shares its slot, and 70038 replaces whatever holds
        // its slot unless that slot is Skill_5.
        AddSkill(70002,1);
        List<int> skillIds = RpgMeta.GetUnitSkillIds(Unit.StdId);
        foreach (var skillId in skillIds)
        {
            AddSkill(skillId, 1);
        }
        AddSkill(70038, 1);
    }

    public void AddSkill(int skillId, int level)
    {
        BattleSkill skill = new BattleSkill(skillId, level);
        if(skill.Pos != SkillPosEnum.Skill_5)
        {
            RemoveSkill(skill.Pos);
        }
        _skills.Add(skill);
        skill.Init(Unit);
        // For the player the equipped skill icons are redrawn, and a new Skill_1 also switches the
        // animation layer to match its id.
        if(Unit.IsMe())
        {
            Unit.UICmp.RefreshEquipIcon();
        }
        if(skill.Pos == SkillPosEnum.Skill_1)
        {
            Unit.AnimSmCmp.ChangeAnimLayer(skillId);
        }

    }

    public void RemoveSkill(SkillPosEnum pos)
    {
        _skills.RemoveAll((s) => {
            return s.Pos == pos;
        });
    }

    public BattleSkill GetSkill(int skillId)
    {
        return _skills.Find((s) =>
        {
            return s.Id == skillId;
        });
    }

    public BattleSkill GetSkill(SkillPosEnum pos)
    {        
        return _skills.Find((s) =>
        {
            return s.Pos == pos;
        });
    }

    public void Update(float deltaTime)
    {
        // BlockTime decreases only while positive, so it can end slightly below zero: 0.05 minus a
        // 0.1 s frame leaves -0.05.
        if(BlockTime>0)
        {
            BlockTime -= deltaTime;
        }

        for (int i = 0; i < _skills.Count; i++)
        {
            _skills[i].Update(deltaTime);
        }
    }

    public List<BattleUnit> FindTarget(float range)
    {
        float sqrDist;
        BattleUnit target = FindComp.FindNearestUnit(Unit.Position, Unit.FindCmp.GetOppoUnits(), out sqrDist);

        List<BattleUnit> ret = new List<BattleUnit>();
        // When no target is found, whether sqrDist passes this check depends on FindNearestUnit, so
        // callers should not assume the list is non-empty.
        if (sqrDist <= range*range)
        {
            ret.Add(target);
        }
        return ret;

    }

    public List<BattleUnit> FindTarget(int skillId, FindTypeEnum findType)
    {
        BattleSkill skill = GetSkill(skillId);
        BattleSkill.SkillArmType arm = skill.GetArmType();
        BattleSkill.SkillRangeType range = skill.GetRangeType();

        List<BattleUnit> ret = new List<BattleUnit>();

        // Self-armed skills, and find types other than FindType_Near, give an empty list.
        if (arm != BattleSkill.SkillArmType.Self)
        {
            if (FindTypeEnum.FindType_Near == findType)
            {
                float sqrDist;
                BattleUnit target = FindComp.FindNearestUnit(Unit.Position, Unit.FindCmp.GetOppoUnits(), out sqrDist);
                // FindNearestUnit gives a squared distance, so it is compared with the squared skill distance.
                if (target != null && sqrDist < Mathf.Pow(RpgMeta.GetSkillDistance(skillId), 2))
                {
                    ret.Add(target);
                }
            }
        }

        return ret;
    }

    public void DoSkill(SkillPosEnum pos, Vector3 targetPos)
    {        
        BattleSkill skill = GetSkill(pos);

        if (skill == null)
        {
            return;
        }

        skill.DoSkill(Unit, targetPos);
    }

    public void DoSkill(int skillId)
    {
        BattleSkill skill = GetSkill(skillId);
        if(skill == null)
        {
            return;
        }
        // Casting by id aims at the caster's own position.
        skill.DoSkill(Unit, Unit.Position);
    }
}
