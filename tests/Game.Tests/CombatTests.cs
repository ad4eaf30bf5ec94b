/*
 * Exercises combat on a spawned level: unit trees that shoot and kill, skill range shapes, bullet
 * timing, damage and buffs, distance-based tree ticking, the level tree and single AI tasks.
 * CombatTickCounter is a one-task tree that counts its ticks. Arena isolates the units a test
 * needs: it stops every AI, lets stray bullets land, then places the chosen units near the player
 * and sends the rest far off. Wake, Ready and Park turn a placed unit back on, ready one of its
 * skills, or stop it again. Tests drive time with Scene.Run and check Scene.Errors.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Zalvevex.RPG.GameClient;

/// <summary>
/// Counts the ticks its tree gets (the distance-band test's stand-in tree).
/// </summary>
public class CombatTickCounter : Action
{
    public int Ticks;

    public override TaskStatus OnUpdate()
    {
        Ticks++;
        // Returning Running keeps the tree from completing, so each update the tree gets adds
        // exactly one to Ticks.
        return TaskStatus.Running;
    }
}

public class CombatTests
{
    /// <summary>
    /// Spawns the level and stops every AI unit (tree and agent) until the bullets in flight have landed; then
    /// places living units at the given offsets from the player (stopped) and the rest far away with their trees
    /// unregistered.
    /// </summary>
    static BattleUnit[] Arena(params Vector3[] offsets)
    {
        BattleController battle = LevelTests.Spawn();
        BattleUnit me = battle.Me;
        // Parking every AI first stops new bullets; the 60 frames let those already flying land
        // before anyone is moved.
        battle.Units.Where(u => u != me).ToList().ForEach(Park);
        Scene.Run(60);
        // Only units still alive are placed, so a unit killed by a landing bullet takes no offset.
        List<BattleUnit> ais = battle.Units.Where(u => u != me && !u.AttrCmp.IsDie()).ToList();
        for (int i = 0; i < ais.Count; i++)
        {
            if (i >= offsets.Length)
            {
                // Units beyond the offsets lose their registered tree and go 2000 + 20 × i along
                // x; the fourth unit (i = 3), for example, goes to x + 2060, far from the test
                // units.
                BattleManager.BehaviorTrees.Remove(ais[i].Id);
            }
            ais[i].Position = me.Position + (i < offsets.Length ? offsets[i] : new Vector3(2000 + 20 * i, 0, 0));
        }
        // The returned units are still parked; tests call Wake or enable what they need.
        return ais.Take(offsets.Length).ToArray();
    }

    static void Park(BattleUnit unit)
    {
        unit.Bt.Tree.DisableBehavior();
        unit.Trans.GetComponent<NavMeshAgent>().enabled = false;
    }

    static void Wake(BattleUnit unit)
    {
        unit.Trans.GetComponent<NavMeshAgent>().enabled = true;
        unit.Bt.Tree.EnableBehavior();
    }

    static BattleSkill Ready(BattleUnit unit, int skillId)
    {
        BattleSkill skill = unit.SkillCmp.GetSkill(skillId);
        // Waits at most 120 frames for the cooldown, then clears BlockTime so that a block left by
        // an earlier cast does not stop this one.
        for (int i = 0; i < 120 && !skill.IsReady(); i++)
        {
            Scene.Run(1);
        }
        unit.SkillCmp.BlockTime = 0;
        return skill;
    }

    static double Hp(BattleUnit unit)
    {
        return unit.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Hp);
    }

    [Fact]
    public void AUnitTreeShootsAnEnemyUntilItIsKilledAndRemoved()
    {
        BattleUnit[] units = Arena(new Vector3(0, 0, 20), new Vector3(0, 0, 25));
        BattleUnit shooter = units[0], victim = units[1];
        Wake(shooter);
        int bars = LevelTests.Bars();
        double hp = Hp(victim);
        int kills = shooter.AttrCmp.KillCount;
        // One hit is (20 + attack) × (1 − reduction); with attack 10 and reduction 0.2, that is 30
        // × 0.8 = 24.
        double expected = (20 + shooter.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Attack)) * (1 - victim.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_减伤));

        // Up to 90 frames for the first hit to land; HP is then checked to 3 decimals against that
        // single hit.
        for (int i = 0; i < 90 && Hp(victim) == hp; i++)
        {
            Scene.Run(1);
        }
        Assert.Equal(hp - expected, Hp(victim), 3);
        // One more frame so the hit effect under the victim's body is active.
        Scene.Run(1);
        Assert.Contains(victim.Visual.BodyTrans.Cast<Transform>(), t => t.name.StartsWith("fx_hit") && t.gameObject.activeSelf);

        // Up to 900 frames, 30 s at 30 frames a second, for the victim to be killed and taken out
        // of the battle.
        for (int i = 0; i < 900 && GameMaster.Master.Battle.Units.Contains(victim); i++)
        {
            Scene.Run(1);
        }
        Assert.DoesNotContain(victim, GameMaster.Master.Battle.Units);
        Assert.False(victim.Visual.gameObject.activeSelf);
        Assert.False(BattleManager.BehaviorTrees.ContainsKey(victim.Id));
        // The removal also leaves one bar fewer than Bars counted before the fight.
        Assert.Equal(bars - 1, LevelTests.Bars());
        Assert.Equal(kills + 1, shooter.AttrCmp.KillCount);
        UIKillingTips tips = Singleton<UIManager>.Instance.GetUI<UIKillingTips>();
        // Row 0 of the kill tips holds this kill's killer and victim names.
        Assert.Equal(shooter.GetVisualName(), tips.GetItem<UnityEngine.UI.Text>("KillerName0").text);
        Assert.Equal(victim.GetVisualName(), tips.GetItem<UnityEngine.UI.Text>("KilledName0").text);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void RangeShapesPickTheUnitsInsideOnTheGround()
    {
        // Relative to the centre, which is 50 ahead of the player: u[0] is 4 ahead, u[1] is 2
        // ahead and 5 up, u[2] is 2 to the right, and u[3] is 2 behind.
        BattleUnit[] u = Arena(new Vector3(0, 0, 54), new Vector3(0, 5, 52), new Vector3(2, 0, 50), new Vector3(0, 0, 48));
        Vector3 centre = GameMaster.Master.Battle.Me.Position + new Vector3(0, 0, 50);

        // Rect 2 wide, 8 long ahead; circle radius 3; fan radius 3, 90 degrees; single: none.
        Assert.Equal(new[] { u[0], u[1] }, UnitCalc.GetUnitsInSkillRange(new BattleSkill(70011, 1), centre, Vector3.forward));
        // In the circle of 3, u[0] at 4 is out; the other three lie 2 away on the ground.
        Assert.Equal(new[] { u[1], u[2], u[3] }, UnitCalc.GetUnitsInSkillRange(new BattleSkill(70010, 1), centre, Vector3.forward));
        // The fan keeps u[1], straight ahead; u[2] lies 90 degrees off forward, outside a
        // 45-degree half-angle, and u[3] is behind.
        Assert.Equal(new[] { u[1] }, UnitCalc.GetUnitsInSkillRange(new BattleSkill(70020, 1), centre, Vector3.forward));
        Assert.Empty(UnitCalc.GetUnitsInSkillRange(new BattleSkill(70002, 1), centre, Vector3.forward));
    }

    [Fact]
    public void BulletsLandAfterTheirDelayAndFlight()
    {
        BattleUnit[] units = Arena(new Vector3(0, 0, 40), new Vector3(0, 0, 46));
        BattleUnit caster = units[0], target = units[1];
        // The line and parabola skills are added beside 70002, so all three delay kinds are timed
        // from one caster standing 6 from the target.
        caster.SkillCmp.AddSkill(70010, 1);
        caster.SkillCmp.AddSkill(70011, 1);

        var frames = new Dictionary<int, int>();
        foreach (int id in new[] { 70011, 70002, 70010 })
        {
            BattleSkill skill = Ready(caster, id);
            double hp = Hp(target);
            skill.DoSkill(caster, target.Position);
            int n = 0;
            // At most 60 frames per skill; a skill that never hits records 60, which lies outside
            // every range below.
            while (n < 60 && Hp(target) == hp)
            {
                Scene.Run(1);
                n++;
            }
            frames[id] = n;
        }

        // One more frame so the parabola's explosion effect exists.
        Scene.Run(1);
        Assert.NotNull(GameObject.Find("fx_explode(Clone)"));
        // None: the 0.2 s delay only; line: 0.1 s + 6 / 30; parabola: 0.3 s + 6 / 12 (30 frames a second).
        Assert.InRange(frames[70011], 6, 8);
        Assert.InRange(frames[70002], 8, 11);
        Assert.InRange(frames[70010], 22, 26);
    }

    [Fact]
    public void DamageIsTableDamagePlusAttackLessTheTargetsReduction()
    {
        BattleUnit[] units = Arena(new Vector3(0, 0, 40), new Vector3(0, 0, 46));
        BattleUnit attacker = units[0], target = units[1];
        attacker.AttrCmp.SetBaseAttr(AttrTypeEnum.attr_Attack, 10);
        target.AttrCmp.SetBaseAttr(AttrTypeEnum.attr_减伤, 0.2);
        target.AttrCmp.SetBaseAttr(AttrTypeEnum.attr_Hp, 40);
        BattleSkill skill = attacker.SkillCmp.GetSkill(70002);
        int kills = attacker.AttrCmp.KillCount;
        long hurt, suck;

        // On the first hit, hurt reports −30, that is −(20 + 10) before reduction, while HP falls
        // by 30 × (1 − 0.2) = 24, from 40 to 16.
        Assert.True(UnitCalc.DoHurt(attacker, target, skill, out hurt, out suck));
        Assert.Equal(-30, hurt);
        Assert.Equal(16, Hp(target), 3);
        // The second hit of 24 takes the HP below zero, kills the target and counts one kill.
        Assert.True(UnitCalc.DoHurt(attacker, target, skill, out hurt, out suck));
        Assert.True(target.AttrCmp.IsDie());
        Assert.Equal(kills + 1, attacker.AttrCmp.KillCount);
        // A dead target takes no further hit: DoHurt returns false and the kill count stays the
        // same.
        Assert.False(UnitCalc.DoHurt(attacker, target, skill, out hurt, out suck));
        Assert.Equal(kills + 1, attacker.AttrCmp.KillCount);

        // A buff (30 s) holds through its first updates and drops once its time has passed.
        attacker.BuffCmp.addBuff(1, 1, target);
        // 29 s is inside the 30 s; 2 s more makes 31, and the buff is dropped.
        attacker.BuffCmp.Update(29f);
        Assert.NotNull(attacker.BuffCmp.getBuffById(1));
        attacker.BuffCmp.Update(2f);
        Assert.Null(attacker.BuffCmp.getBuffById(1));
    }

    [Fact]
    public void TreesAreTickedLessOftenTheFartherTheyAreFromThePlayer()
    {
        BattleUnit[] units = Arena(new Vector3(0, 0, 10), new Vector3(0, 0, 45), new Vector3(0, 0, 100), new Vector3(0, 0, 200));
        var counters = new List<CombatTickCounter>();
        var tree = new ExternalBehaviorTree();
        // The one-task tree is shared, but each unit's FindTask yields a separate counter, as the
        // different counts below show.
        tree.LoadJson("{ \"root\": { \"type\": \"CombatTickCounter\" } }");
        foreach (BattleUnit unit in units)
        {
            unit.Bt.Tree.ExternalBehavior = tree;
            unit.Bt.Tree.EnableBehavior();
            counters.Add(unit.Bt.Tree.FindTask<CombatTickCounter>());
        }

        // Over 396 frames: 396 / 2 = 198, 396 / 9 = 44, 396 / 11 = 36 and 396 / 31 ≈ 12.8; each
        // range allows for the frame on which counting starts.
        Scene.Run(396);

        // Every 2nd, 9th, 11th and 31st frame.
        Assert.InRange(counters[0].Ticks, 196, 200);
        Assert.InRange(counters[1].Ticks, 42, 46);
        Assert.InRange(counters[2].Ticks, 34, 38);
        Assert.InRange(counters[3].Ticks, 11, 14);
    }

    [Fact]
    public void TheLevelTreeRunsAfterTheSpawnAndEndsOnTheFirstKill()
    {
        BattleController battle = LevelTests.Spawn(true);
        Assert.Equal(UpdateIntervalType.Manual, BehaviorManager.instance.UpdateInterval);
        // Up to 1800 frames, 60 s at 30 frames a second, for the level tree to finish; it must end
        // in Success with at least one unit dead.
        for (int i = 0; i < 1800 && battle.Tree.ExecutionStatus == TaskStatus.Running; i++)
        {
            Scene.Run(1);
        }

        Assert.Equal(TaskStatus.Success, battle.Tree.ExecutionStatus);
        Assert.Contains(battle.Units, u => u.AttrCmp.IsDie());
    }

    [Fact]
    public void AnAttackerWaitingOnItsSkillFacesATargetOnItsLeft()
    {
        BattleUnit[] units = Arena(new Vector3(0, 0, 40), new Vector3(-5, 0, 40));
        BattleUnit a = units[0];
        // A BlockTime of 10 holds the skill, so AIAttack cannot fire; one tick must still turn a
        // toward the target 5 to its −x side, within Range 10.
        a.SkillCmp.BlockTime = 10;
        var tree = new ExternalBehaviorTree();
        tree.LoadJson(@"{ ""variables"": [ { ""name"": ""Targets"", ""type"": ""SharedUnits"", ""value"": [] } ],
          ""root"": { ""type"": ""Sequence"", ""children"": [
            { ""type"": ""AIFindRangeTarget"", ""fields"": { ""Targets"": { ""var"": ""Targets"" }, ""Range"": 10 } },
            { ""type"": ""AIAttack"", ""fields"": { ""Targets"": { ""var"": ""Targets"" }, ""SkillType"": ""Skill_1"" } } ] } }");
        a.Bt.Tree.ExternalBehavior = tree;
        a.Bt.Tree.EnableBehavior();
        // A single manual tick runs the whole sequence once.
        BehaviorManager.instance.Tick(a.Bt.Tree);
        Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), a.Trans.forward) < 0.01f);
    }

    [Fact]
    public void WanderInsideASafeCircleNarrowerThanItsStepStillPicksAPointInside()
    {
        BattleUnit a = Arena(new Vector3(0, 0, 40))[0];
        // Sets the private static process field to 5 by reflection; the comment below takes that
        // as the stage whose safe circle has radius 10.
        typeof(MiniMapManager).GetField("process", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 5);
        // The unit starts at a random point inside that circle.
        a.Position = MiniMapManager.GetRandomPointInSafeCircle();
        NavMeshAgent agent = a.Trans.GetComponent<NavMeshAgent>();
        agent.enabled = true;
        var tree = new ExternalBehaviorTree();
        tree.LoadJson(@"{ ""variables"": [ { ""name"": ""Target"", ""type"": ""SharedGameObject"", ""value"": null } ],
          ""root"": { ""type"": ""Wander"", ""fields"": { ""target"": { ""var"": ""Target"" }, ""commonTarget"": { ""var"": ""Target"" }, ""wanderRate"": 0 } } }");
        a.Bt.Tree.ExternalBehavior = tree;
        a.Bt.Tree.EnableBehavior();

        // Radius 10 in the last stage; every point 20 straight ahead lies outside it.
        Assert.True(System.Threading.Tasks.Task.Run(() => BehaviorManager.instance.Tick(a.Bt.Tree)).Wait(5000));
        // A distance of zero or less to the safe circle counts as the destination being inside it.
        Assert.True(MiniMapManager.GetBRdistanceToSafeCircle(agent.destination) <= 0);
    }

    [Fact]
    public void AiTasksCopeWithNoTreeNoTargetNoSkillAndALockedTargetBeyondTheCap()
    {
        BattleUnit[] units = Arena(new Vector3(0, 0, 40), new Vector3(0, 0, 45));
        BattleUnit a = units[0], b = units[1];
        a.Trans.GetComponent<NavMeshAgent>().enabled = true;

        // The squared distance 25 is within the skill distance 10 (not its square root).
        Assert.Equal(new[] { b }, a.SkillCmp.FindTarget(70002, FindTypeEnum.FindType_Near));

        // SendEventToAIs reaches the player, who has no tree.
        new SendEventToAIs { EventName = "LevelOver" }.OnStart();

        // AIStopToAtk with an enemy near leaves an empty Targets for AIAttack; an empty slot is not ready;
        // AIBlocking without a target stays put.
        var tree = new ExternalBehaviorTree();
        tree.LoadJson(@"{ ""variables"": [ { ""name"": ""Targets"", ""type"": ""SharedUnits"", ""value"": [] },
            { ""name"": ""Target"", ""type"": ""SharedGameObject"", ""value"": null } ],
          ""root"": { ""type"": ""Sequence"", ""children"": [
            { ""type"": ""Inverter"", ""children"": [ { ""type"": ""AIStopToAtk"", ""fields"": { ""Targets"": { ""var"": ""Targets"" } } } ] },
            { ""type"": ""Inverter"", ""children"": [ { ""type"": ""AIAttack"", ""fields"": { ""Targets"": { ""var"": ""Targets"" }, ""SkillType"": ""Skill_1"" } } ] },
            { ""type"": ""Inverter"", ""children"": [ { ""type"": ""AIIsSkillReady"", ""fields"": { ""SkillPos"": ""Skill_4"" } } ] },
            { ""type"": ""AIBlocking"", ""fields"": { ""target"": { ""var"": ""Target"" }, ""Targets"": { ""var"": ""Targets"" } } } ] } }");
        // With RestartWhenComplete off, the tree stays at Success after its one tick. Each
        // Inverter turns its task's failure into success, so Success needs the first three tasks
        // to fail and AIBlocking to succeed.
        a.Bt.Tree.RestartWhenComplete = false;
        a.Bt.Tree.ExternalBehavior = tree;
        a.Bt.Tree.EnableBehavior();
        BehaviorManager.instance.Tick(a.Bt.Tree);
        Assert.Equal(TaskStatus.Success, a.Bt.Tree.ExecutionStatus);

        // A locked target is hit even when the skill may hit no unit (effectNum 0).
        Park(a);
        // effectNum is changed on the table row that DoSkill reads, so the finally block puts it
        // back for other tests.
        skill row = GameMaster.Master.Meta.Get<skill>(70002);
        int cap = row.effectNum;
        row.effectNum = 0;
        try
        {
            double hp = Hp(b);
            // With a parked, 70002 is cast at a list holding b; the 15 frames let the bullet land.
            Ready(a, 70002).DoSkill(a, new List<BattleUnit> { b });
            Scene.Run(15);
            Assert.True(Hp(b) < hp);
        }
        finally
        {
            row.effectNum = cap;
        }
        Assert.Empty(Scene.Errors());
    }
}
