/*
 * Static battle math shared by skills and movement. DoHurt applies a hit and reports kills, DoBuff
 * passes a skill's buffs to the target, IsInRange and SkillRange read a skill's reach from
 * RpgMeta, and Move steps a unit along its facing. GetUnitsInSkillRange turns a skill's range type
 * into a rectangle, circle or fan on the XZ plane and collects the matching units from
 * GameMaster.Master.Battle.Units. PointInRegion and GetRectRange do the polygon work for
 * rectangles.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UnitCalc
{
    public static void DoEnergy(BattleUnit attacker, BattleUnit target, BattleSkill useSkill)
    {

    }

    /// <summary>
    /// Returns false and leaves both outputs at zero if the target is already dead. Otherwise the
    /// hurt is the skill damage plus the attacker's base attack, negated; for example, skill 30 and
    /// attack 70.6 give hurt -100, because the cast drops the fraction.
    /// </summary>
    public static bool DoHurt(BattleUnit attacker, BattleUnit target, BattleSkill useSkill, out long hurt, out long suckHp)
    {
        hurt = 0;
        suckHp = 0;
        if (target.AttrCmp.IsDie())
        {
            return false;
        }

        double damage = RpgMeta.GetSkillDamage(useSkill.Id);
        damage += attacker.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Attack); // 与自身攻击力相关
        hurt = -(long)damage;
        suckHp = 0;

        target.AttrCmp.DoHurt(hurt);
        // suckHp is always 0 at this point, so the attacker's hp does not change.
        attacker.AttrCmp.AddBaseAttr(AttrTypeEnum.attr_Hp, suckHp);

        // Checked again after the hit, so Kill runs only for the blow that took the target from
        // alive to dead.
        if (target.AttrCmp.IsDie())
        {
            attacker.AttrCmp.Kill(target);
        }
        return true;
    }

    public static void DoBuff(BattleUnit attacker, BattleUnit target, BattleSkill useSkill)
    {
        List<int> buffIds = RpgMeta.GetBuffIds(useSkill.Id);
        foreach (int buffId in buffIds)
        {
            target.BuffCmp.addBuff(buffId, useSkill.Level, attacker);
        }
    }

    public static bool IsInRange(BattleUnit attacker, BattleUnit target, BattleSkill useSkill)
    {
        Vector3 dis = target.Position - attacker.Position;
        float range = RpgMeta.GetSkillDistance(useSkill.Id);
        // Compares squared lengths to avoid a square root. The test is strict and uses full 3D
        // positions, so with range 5 a target exactly 5 away, even if only in height, is out of
        // range.
        return dis.sqrMagnitude < range * range;
    }

    public static float SkillRange(BattleSkill useSkill)
    {
        return RpgMeta.GetSkillDistance(useSkill.Id);
    }

    public static void Move(BattleUnit unit, Quaternion rotation)
    {
        // Rotation is set first because Translate in Space.Self moves along the new forward. Each
        // call moves speed * fixedDeltaTime, for example speed 5 at 0.02 s gives 0.1 units, which
        // suits a FixedUpdate caller.
        unit.Trans.rotation = rotation;

        float speed = (float)unit.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_移动速度);
        Vector3 moveAdd = Vector3.forward * speed * Time.fixedDeltaTime;
        unit.Trans.Translate(moveAdd, Space.Self);
    }

    public static void DestroyUnit(BattleUnit unit)
    {
        BattleController.Instance.Units.Remove(unit);
        unit.Visual.gameObject.SetActive(false);
    }

    public static List<BattleUnit> FindRoundTargets(Vector3 center, float radius,
                                                    List<BattleUnit> all)
    {
        List<BattleUnit> units = new List<BattleUnit>();
        for (int i = 0; i < all.Count; i++)
        {
            var target = all[i];
            // Uses full 3D distance with a strict test, unlike GetUnitsInCircle, which checks only
            // the XZ plane.
            float dis = Vector3.Distance(center, target.Position);
            if (dis < radius)
            {
                units.Add(target);
            }
        }
        return units;
    }


    public static bool PointInRegion(Vector2 pt, List<Vector2> plist)
    {
        // Even-odd ray test: a ray from pt toward +x counts the edges it crosses, and an odd count
        // means inside; an empty list gives false.
        int iCount = 0;
        for (int i = 0; i < plist.Count; i++)
        {
            Vector2 pb = plist[i];
            Vector2 pe = plist[(i + 1) % plist.Count];
            // A horizontal edge cannot cross a horizontal ray, and skipping it also avoids a
            // division by zero below.
            if (pb.y == pe.y)
            {
                continue;
            }

            if (pt.y < Mathf.Min(pb.y, pe.y))
            {
                continue;
            }

            // The half-open y range [min, max) counts a vertex shared by two edges once, not
            // twice.
            if (pt.y >= Mathf.Max(pb.y, pe.y))
            {
                continue;
            }
            //求取交点的X坐标 
            double tempX = (double)(pt.y - pb.y) * (double)(pe.x - pb.x) / (pe.y -
                                                                            pb.y) + pb.x;

            //交点在射线起点的右侧 
            if (tempX > pt.x)
            {
                iCount++;
            }
        }

        // For example, with the square (0,0),(2,0),(2,2),(0,2) and pt (1,1), only the edge at x=2
        // lies to the right, so iCount is 1 and the point is inside.
        if (iCount % 2 == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static List<BattleUnit> GetUnitsInSkillRange(BattleSkill useSkill,
                                                        Vector3 explodePos, Vector3 forward)
    {
        // Returns null for a range type not handled below and an empty list for Range_Single, so
        // callers must allow both results.
        BattleSkill.SkillRangeType rangeType = useSkill.GetRangeType();
        if (rangeType == BattleSkill.SkillRangeType.Range_Rect)
        {
            float wide;
            float distance;
            RpgMeta.GetSkillRangeParameter(useSkill.Id, out wide, out distance);
            Vector2 explodePoint2d = new Vector2(explodePos.x, explodePos.z);
            Vector2 forward2d = new Vector2(forward.x, forward.z).normalized;
            // The centre is pushed half the length ahead so the rectangle starts at explodePos.
            // For example, explode (0,0), forward (0,1) and distance 10 give centre (0,5) and a
            // box from y 0 to 10.
            Vector2 center2d = explodePoint2d + forward2d * distance / 2f;
            return GetUnitsInRect(center2d, forward2d, wide, distance);
        }
        else if (rangeType == BattleSkill.SkillRangeType.Range_Circle)
        {
            float radius;
            float distance;
            RpgMeta.GetSkillRangeParameter(useSkill.Id, out radius, out distance);
            Vector2 center2d = new Vector2(explodePos.x, explodePos.z);
            return GetUnitsInCircle(center2d, radius);
        }
        else if (rangeType == BattleSkill.SkillRangeType.Range_Fan)
        {
            float radius;
            float angle;
            RpgMeta.GetSkillRangeParameter(useSkill.Id, out radius, out angle);
            Vector2 explodePoint2d = new Vector2(explodePos.x, explodePos.z);
            Vector2 forward2d = new Vector2(forward.x, forward.z).normalized;
            // angle is the full opening and is halved in GetUnitsInFan, so 90 keeps units within
            // 45 degrees either side of forward.
            return GetUnitsInFan(explodePoint2d, radius, forward2d, angle);
        }
        else if (rangeType == BattleSkill.SkillRangeType.Range_Single)
        {
            return new List<BattleUnit>();
        }
        return null;
    }

    public static List<BattleUnit> GetUnitsInRect(Vector2 center,
                                                  Vector2 forward, float wide, float distance)
    {
        List<BattleUnit> units = new List<BattleUnit>();
        List<Vector2> rect = GetRectRange(center, forward, wide, distance);

        // Every unit in the battle list is tested, with no filter by side or state, so the caster
        // can appear in the result.
        foreach (BattleUnit unit in GameMaster.Master.Battle.Units)
        {
            Vector2 unitPos = new Vector2(unit.Position.x, unit.Position.z);
            if (PointInRegion(unitPos, rect))
            {
                units.Add(unit);
            }
        }
        return units;
    }

    public static List<BattleUnit> GetUnitsInCircle(Vector2 center, float radius)
    {
        List<BattleUnit> units = new List<BattleUnit>();

        foreach (BattleUnit unit in GameMaster.Master.Battle.Units)
        {
            Vector2 unitPos = new Vector2(unit.Position.x, unit.Position.z);
            if (Vector2.Distance(unitPos, center) < radius)
            {
                units.Add(unit);
            }
        }
        return units;
    }

    public static List<BattleUnit> GetUnitsInFan(Vector2 center, float radius,
                                                 Vector2 forward, float angle)
    {
        List<BattleUnit> units = new List<BattleUnit>();
        foreach (BattleUnit unit in GameMaster.Master.Battle.Units)
        {
            Vector2 unitPos = new Vector2(unit.Position.x, unit.Position.z);
            if (Vector2.Distance(unitPos, center) < radius &&
                    Vector2.Angle(forward, unitPos - center) < angle / 2)
            {
                units.Add(unit);
            }
        }
        return units;
    }


    private static List<Vector2> GetRectRange(Vector2 center, Vector2 forward,
            float wide, float distance)
    {
        forward.Normalize();
        List<Vector2> points = new List<Vector2>();

        // right is forward turned 90 degrees clockwise. With centre (0,5), forward (0,1), wide 4
        // and distance 10, the corners are (-2,0), (2,0), (2,10) and (-2,10).
        Vector2 right = new Vector2(forward.y, -forward.x);
        Vector2 widePoint = right * wide;
        Vector2 distancePoint = forward * distance;

        Vector2 point1 = center - widePoint / 2 - distancePoint / 2;
        Vector2 point2 = point1 + widePoint;
        Vector2 point3 = point2 + distancePoint;
        Vector2 point4 = point1 + distancePoint;
        Vector2 point5 = point1;
        points.Add(point1);
        points.Add(point2);
        points.Add(point3);
        points.Add(point4);
        // point5 repeats point1; PointInRegion skips both the edge from point4 back to it and the
        // wrap from point5 to point1, because neither has any height.
        points.Add(point5);
        return points;
    }

}
