/*
 * Queries the battle's unit list on behalf of one unit: opponents, friends, the nearest unit,
 * units in range, and the unit closest to a facing. Distances are squared and measured on the XZ
 * plane only. The nearest, range and forward searches skip dead units.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindComp
{
    public FindComp(BattleUnit unit)
    {
        Unit = unit;
    }
    public BattleUnit Unit { get; set; }
 

	public void Init ()
    {
	
	}

    public static List<BattleUnit> GetOppoUnits(int camp)
    {
        // Units of any camp other than the given one count as opponents.
        return BattleController.Instance.Units.FindAll(u => u.Camp != camp);
    }

    public List<BattleUnit> GetOppoUnits()
    {
        return BattleController.Instance.Units.FindAll(u => u.Camp != Unit.Camp);
    }

    public List<BattleUnit> GetFriendUnits()
    {
        return BattleController.Instance.Units.FindAll(u => u.Camp == Unit.Camp);
    }

    public List<BattleUnit> GetAllUnit()
    {
        // Returns a new list, so callers can change it without touching the battle's own list.
        List<BattleUnit> alls = new List<BattleUnit>();
        alls.AddRange(BattleController.Instance.Units);
        return alls;
    }

    /// <summary>
    /// 在一群unit里面找到离center最近的那个人
    /// </summary>
    public static BattleUnit FindNearestUnit(Vector3 center, List<BattleUnit> units, out float actualDistance)
    {
        BattleUnit findOne = null;
        foreach (var u in units)
        {
            if (u.AttrCmp.IsDie()) continue;

            // The strict < keeps the first of several equally near units.
            if (findOne == null || PowerDistanceOfTwoUnit(u, center) < PowerDistanceOfTwoUnit(findOne, center))
            {
                findOne = u;
            }
        }
        // actualDistance is squared; with no living unit it stays float.MaxValue and null is
        // returned. Example: a unit 3 away along x and 4 along z gives 25.
        actualDistance = float.MaxValue;
        if (findOne != null)
            actualDistance = PowerDistanceOfTwoUnit(findOne, center);
        return findOne;
    }

    /// <summary>
    /// 在一群unit里面找到范围内的人
    /// </summary>
    public static List<BattleUnit> FindUnitsInRange(Vector3 center, List<BattleUnit> all, float range)
    {
        List<BattleUnit> finds = new List<BattleUnit>();

        float powerRange = range * range;
        foreach(var u in all)
        {
            if (u.AttrCmp.IsDie()) continue;

            // The test is strict, so a unit exactly at the range is left out. Example: range 3
            // gives 9, and an offset of (2, 2) gives 8, which is in range.
            if(PowerDistanceOfTwoUnit(u, center) < powerRange)
            {
                finds.Add(u);
            }
        }

        return finds;
    }

    /// <summary>
    /// find前进方向上最近的 并返回角度
    /// </summary>
    public static BattleUnit FindForwardUnit(BattleSkill useSkill, out float minAngle)
    {
        float distance = RpgMeta.GetSkillDistance(useSkill.Id);
        return FindForwardUnit(useSkill.Unit.Position, distance, useSkill.Unit.Trans.forward,
             useSkill.GetAlternativeTargets(), out minAngle);
    }

    /// <summary>
    /// Among living units in range, returns the one whose direction from center (on the XZ plane)
    /// is closest to forward. minAngle is 180 when none is found.
    /// </summary>
    public static BattleUnit FindForwardUnit(Vector3 center, float range, Vector3 forward, List<BattleUnit> all, out float minAngle)
    {
        List<BattleUnit> inRangeUnits = FindComp.FindUnitsInRange(center, all, range);
        minAngle = 180;
        if(inRangeUnits.Count == 0)
        {
            return null;
        }

        BattleUnit targetUnit = inRangeUnits[0];
        // Only the offset to the unit is flattened; forward is used as given.
        minAngle = Vector3.Angle(forward, Vector3.Scale(targetUnit.Position - center, new Vector3(1, 0, 1)));

        for (int i = 1; i < inRangeUnits.Count; i++)
        {            
            BattleUnit _unit = inRangeUnits[i];
            float _angle = Vector3.Angle(forward, Vector3.Scale(_unit.Position - center, new Vector3(1, 0, 1)));

            // Ties keep the earlier unit.
            if (_angle < minAngle)
            {
                minAngle = _angle;
                targetUnit = _unit;
            }
        }
        

        return targetUnit;
    }

    public static float PowerDistanceOfTwoUnit(BattleUnit unit, Vector3 position)
    {
        float dx = unit.Position.x - position.x;
        float dz = unit.Position.z - position.z;
        return dx * dx + dz * dz;
    }
    public static float PowerDistanceOfTwoUnit(BattleUnit unit1, BattleUnit unit2)
    {
        float dx = unit1.Position.x - unit2.Position.x;
        float dz = unit1.Position.z - unit2.Position.z;
        return dx * dx + dz * dz;
    }
}
