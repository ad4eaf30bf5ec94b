using UnityEngine;
using System.Collections.Generic;

public class EquipComp
{
    public BattleUnit Unit;
    
    private Dictionary<EquipTypeEnum, int> _equips;

    public EquipComp(BattleUnit unit)
    {
        Unit = unit;
        _equips = new Dictionary<EquipTypeEnum, int>();
    }

    public void Init()
    {
    }

    public void AddEquip(int id)
    {
        // The equipment's skill is added only when that skill id exists in the meta tables.
        int skillId = EquipMeta.GetEquipSkillId(id);
        if (GameMaster.MetaMgr.Contains<skill>(skillId))
        {
            Unit.SkillCmp.AddSkill(skillId, 1);
        }

        EquipTypeEnum type = EquipMeta.GetEquipType(id);        
        // Only one item is held per slot type. The old item's skill (unless the new item brought the
        // same one or already took its place) and attributes are removed before the new id takes
        // its place.
        if (_equips.ContainsKey(type))
        {
            int oldSkillId = EquipMeta.GetEquipSkillId(_equips[type]);
            BattleSkill oldSkill = Unit.SkillCmp.GetSkill(oldSkillId);
            if (oldSkillId != skillId && oldSkill != null)
            {
                Unit.SkillCmp.RemoveSkill(oldSkill.Pos);
            }
            Unit.AttrCmp.OnUnequip(_equips[type]);
            _equips[type] = id;
        }      
        else
        {
            _equips.Add(type, id);
        }

        Unit.Visual.OnEquip(id);
        Unit.AttrCmp.OnEquip(id);
    }

    public void AddTreatment(int count)
    {
        // Treatment is the bag's item 10049, the id BagComp counts and uses.
        Unit.BagCmp.AddItem(10049, count);
    }

    public void UseTreatment(int count, BattleUnit unit)
    {
        unit.BagCmp.UseItem(10049);
    }

    public int GetTreatment()
    {
        return Unit.BagCmp.GetCount(10049);
    }
}
