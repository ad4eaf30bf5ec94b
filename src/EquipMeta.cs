/*
 * Static lookups into the equip table by equip id. GetEquipSkillId chains equip to skill heap id
 * to the heap's first skill through RpgMeta.
 */
using UnityEngine;

public class EquipMeta
{
    public EquipMeta()
    {
    }

    public static EquipTypeEnum GetEquipType(int equipId)
    {
        var meta = GameMaster.Master.Meta.Get<equip>(equipId);
        // The raw part number is cast directly, so table values must match EquipTypeEnum's
        // numbering.
        return (EquipTypeEnum)meta.part;
    }

    public static int GetQuality(int equipId)
    {
        var meta = GameMaster.Master.Meta.Get<equip>(equipId);
        return meta.quality;
    }

    public static int GetHeapId(int equipId)
    {
        var meta = GameMaster.Master.Meta.Get<equip>(equipId);
        return meta.skillHeapID;
    }

    public static int GetEquipSkillId(int equipId)
    {
        int heapId = GetHeapId(equipId);
        return RpgMeta.GetSkillInHeap(heapId);
    }
}
