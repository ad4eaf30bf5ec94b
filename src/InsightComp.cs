/*
 * Wraps a BattleUnit; GetInsightEnemies gathers the opposing units from Unit.FindCmp that are
 * alive and whose Visual is within squared distance 50 of the owner's Visual, a radius of about
 * 7.07 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class InsightComp
{
    public BattleUnit Unit { get; set; }
    public InsightComp(BattleUnit unit)
    {
        Unit = unit;
    }

    public void init()
    {

    }

    public void GetInsightEnemies()
    {
        List<BattleUnit> oppoUnits = Unit.FindCmp.GetOppoUnits();
        List<BattleUnit> views = new List<BattleUnit>();
        foreach(var oppo in oppoUnits)
        {
            if (!oppo.AttrCmp.IsDie())
            {
                Transform t = oppo.Visual.transform;
                Vector3 off = t.position - Unit.Visual.transform.position;
                float distSqr = Vector3.SqrMagnitude(off);
                if (distSqr <= 50)
                {
                    views.Add(oppo);
                }
            }
        }
    }
        
}
