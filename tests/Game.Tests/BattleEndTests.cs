using System.Linq;
using UltimateJoystickExample.ThirdPerson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleEndTests
{
    // Starts a battle, waits until every unit is in, and kills all enemies but `spared` by the player's own skill.
    static BattleController Fight(int spared)
    {
        WWW.Requests.Clear();
        Scene.Start();
        Scene.Run(60);
        BattleController battle = BattleController.Instance;
        BattleUnit me = battle.Me;
        BattleSkill skill = me.SkillCmp.GetSkill(SkillPosEnum.Skill_1);
        // Skip(spared) leaves the first spared enemies, in Units order, alive; ToList copies the
        // victims before any of them dies.
        foreach (BattleUnit u in battle.Units.Where(u => u != me).Skip(spared).ToList())
        {
            long hurt, suck;
            // DoHurt is called until it returns false, which in the damage test happens once the
            // target is dead, so each victim ends dead whatever its HP.
            while (UnitCalc.DoHurt(me, u, skill, out hurt, out suck)) { }
        }
        return battle;
    }

    static string Field(WWW post, string key)
    {
        return post.form.Fields.First(f => f.Key == key).Value;
    }

    static void AssertResult(BattleController battle, bool defeat, string rank, string kills)
    {
        Assert.Equal(BattleController.BattleStatusEnum.Over, battle.Status);
        Transform panel = GameObject.Find("UICanvas1/UIBattleResult").transform;
        Assert.Equal(defeat, panel.Find("Defeat").gameObject.activeSelf);
        Assert.Equal(!defeat, panel.Find("Result").gameObject.activeSelf);
        Assert.Equal(rank, panel.Find("RankTxt").GetComponent<Text>().text);
        Assert.Equal(kills, panel.Find("KillTxt").GetComponent<Text>().text);
        // Single also asserts that the exit was posted exactly once; ext must carry the same rank
        // and kill strings that the panel shows.
        WWW post = WWW.Requests.Single(r => Field(r, "step") == "BI_ExitBattle");
        Assert.Equal("{\"ActionType\":2,\"rank\":" + rank + ",\"kill\":" + kills + "}", Field(post, "ext"));
        Assert.Equal("15", Field(post, "prod"));
    }

    [Fact]
    public void WinWhenAloneShowsRankOneAndConfirmStartsASecondBattle()
    {
        BattleController battle = Fight(0);
        Scene.Run(100);

        // Alone at the end, the player ranks 1 with 49 kills, one for every other unit.
        AssertResult(battle, false, "1", "49");

        // Counted before the click, so the second battle may add only one more BI_EnterBattle
        // post.
        int entered = WWW.Requests.Count(r => Field(r, "step") == "BI_EnterBattle");
        GameObject.Find("UICanvas1/UIBattleResult/ConfirmBtn").GetComponent<Button>().onClick.Invoke();
        Scene.Run(60);
        BattleController second = BattleController.Instance;
        Assert.NotSame(battle, second);
        Assert.Equal(BattleController.BattleStatusEnum.Playing, second.Status);
        Assert.True(second.GetAliveUnits().Count > 40);
        Assert.DoesNotContain(Scene.Errors(), l => l.StartsWith("Exception"));
        Assert.Equal(entered + 1, WWW.Requests.Count(r => Field(r, "step") == "BI_EnterBattle"));
    }

    [Fact]
    public void LossWithOneEnemyLeftRanksThePlayerSecond()
    {
        BattleController battle = Fight(1);
        // Takes the player's HP down by a million, so the loss comes with one enemy alive: 48
        // kills, and rank 2 behind the one survivor.
        battle.Me.AttrCmp.DoHurt(-1e6);
        Scene.Run(100);

        AssertResult(battle, true, "2", "48");

        // The scene's restart canvas, as its buttons would call the hero's helpers.
        var control = battle.Me.ThirdPerson.gameObject.AddComponent<ThirdPersonUserControl>();
        // ShowRestartUI fills the close canvas with the same rank and kill values as the result
        // panel.
        control.ShowRestartUI();
        Assert.Equal("2", GameObject.Find("close/Panel/bg/rank").GetComponent<Text>().text);
        Assert.Equal("48", GameObject.Find("close/Panel/bg/kill").GetComponent<Text>().text);
        control.HideRestartUI();
        Assert.False(GameObject.Find("close").transform.Find("Panel").gameObject.activeSelf);
        // The restart is checked by the next frame holding a new BattleController.
        control.restart();
        Scene.Run(1);
        Assert.NotSame(battle, BattleController.Instance);
        Assert.DoesNotContain(Scene.Errors(), l => l.StartsWith("Exception"));
    }
}
