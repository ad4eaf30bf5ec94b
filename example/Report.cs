// The short account the start prints after its frames.
using System;
using UnityEngine;

public static class Report
{
    /// <summary>
    /// Units seen in the current battle, kept after they leave battle.Units, so Print can count
    /// those removed.
    /// </summary>
    static readonly System.Collections.Generic.List<BattleUnit> s_Units = new System.Collections.Generic.List<BattleUnit>();
    static BattleController s_Battle;

    /// <summary>
    /// Called by the host after each frame: notes every unit the battle has had (a fresh battle starts a new list).
    /// </summary>
    public static void Track()
    {
        BattleController battle = BattleController.Instance;
        if (battle == null)
        {
            return;
        }
        // A different BattleController instance means a new battle, so the earlier battle's units
        // are dropped.
        if (battle != s_Battle)
        {
            s_Battle = battle;
            s_Units.Clear();
        }
        foreach (BattleUnit unit in battle.Units)
        {
            // Contains keeps each unit once, however many frames it stays in battle.Units.
            if (!s_Units.Contains(unit))
            {
                s_Units.Add(unit);
            }
        }
    }

    public static void Print()
    {
        Console.WriteLine("== after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s)");
        GameMaster master = GameMaster.Master;
        Console.WriteLine("GameMaster: " + (master != null ? "running" : "missing"));
        if (master != null && master.Battle != null)
        {
            Console.WriteLine("battle: " + master.Battle.Status + ", units " + master.Battle.Units.Count
                + ", alive " + master.Battle.GetAliveUnits().Count);
            // Killed counts tracked units whose AttrCmp reports death; removed counts tracked
            // units no longer in battle.Units. With 6 tracked, 4 still listed and 3 of all 6 dead,
            // it prints spawned 6, killed 3, removed 2.
            Console.WriteLine("units spawned " + s_Units.Count + ", killed " + s_Units.FindAll(u => u.AttrCmp.IsDie()).Count
                + ", removed " + s_Units.FindAll(u => !master.Battle.Units.Contains(u)).Count
                + (master.Battle.Me != null ? ", player kills " + master.Battle.Me.AttrCmp.KillCount : ""));
            Console.WriteLine("level tree: " + (master.Battle.Tree != null ? master.Battle.Tree.ExecutionStatus.ToString() : "none"));
        }
        UIBattleResult result = Singleton<UIManager>.Instance.GetUI<UIBattleResult>();
        if (result != null && result.IsVisible())
        {
            // An active "Defeat" item means a loss; any other visible result prints as a win.
            Console.WriteLine("result: " + (result.GetItem<GameObject>("Defeat").activeSelf ? "defeat" : "win")
                + ", rank " + result.GetItem<UnityEngine.UI.Text>("RankTxt").text
                + ", kills " + result.GetItem<UnityEngine.UI.Text>("KillTxt").text);
        }
        foreach (WWW post in WWW.Requests)
        {
            string step = "", ext = "";
            // The last "step" and "ext" fields of each recorded post are kept; a post lacking one
            // prints it as empty.
            foreach (var field in post.form.Fields)
            {
                step = field.Key == "step" ? field.Value : step;
                ext = field.Key == "ext" ? field.Value : ext;
            }
            Console.WriteLine("BI post " + step + " " + ext);
        }
    }
}
