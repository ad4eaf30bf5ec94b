// The short account the start prints after its frames.
using System;
using UnityEngine;

public static class Report
{
    public static void Print()
    {
        Console.WriteLine("== after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s)");
        GameMaster master = GameMaster.Master;
        Console.WriteLine("GameMaster: " + (master != null ? "running" : "missing"));
        if (master != null && master.Battle != null)
        {
            Console.WriteLine("battle: " + master.Battle.Status + ", units " + master.Battle.Units.Count
                + ", alive " + master.Battle.GetAliveUnits().Count);
        }
    }
}
