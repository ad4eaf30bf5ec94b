/*
 * Drives the whole game through Scene.Start and Scene.Run and checks the procedure chain, the
 * battle characters it creates as entities, enemy targeting, damage and death, and the hero's
 * character in the unit battle. Each test restarts the game first, and that restart clears
 * Scene.Logs, so procedure changes and errors are read back from that shared log afterwards.
 * Launch and Character are the shared helpers: Launch runs four frames and returns the static
 * CharacterInBattleList, and Character turns an entity id into its CharacterInBattle logic. All of
 * this reads static state, so the tests rely on Scene's assembly-wide switch that turns off
 * parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UltimateJoystickExample.ThirdPerson;
using UnityEngine;
using UnityGameFramework.Runtime;
using Xunit;
using Zalvevex.RPG.GameClient;

/// <summary>
/// The launch flow on GameFramework (GameEntry, the procedures, battle loading) and the CharacterInBattle entities.
/// </summary>
public class FlowTests
{
    /// <summary>
    /// Four frames after the start take the procedures into ProcedureLoadBattle. The returned list
    /// is the static list itself, not a copy, so later removals show up in the caller's variable.
    /// </summary>
    static List<int> Launch()
    {
        Scene.Start();
        Scene.Run(4);
        return ProcedureLoadBattle.CharacterInBattleList;
    }

    /// <summary>
    /// The cast is direct, so an entity whose logic is of another type throws InvalidCastException.
    /// </summary>
    static CharacterInBattle Character(int id)
    {
        return (CharacterInBattle)GameEntry.Entity.GetEntity(id).Logic;
    }

    /// <summary>
    /// One frame is enough for entity 1008 to be the camera target. Three more frames must log
    /// exactly two procedure changes, in this order, and leave six characters with the hero last.
    /// </summary>
    [Fact]
    public void ProceduresLoadTheBattleShowSixCharactersAndPointTheCameraAtTheHero()
    {
        // The characters are made once, as entities: theirs are the next ids.
        int next = EntityIdManager.GetPlayerEntityId() + 1;
        Scene.Start();
        Scene.Run(1);
        // The battle scene's load shows the entities at once: the hero entity has the camera before the scene runs.
        Assert.Same(GameEntry.Entity.GetEntity(1008).transform, GameObject.Find("FreeLookCamera").GetComponent<FreeLookCam>().Target);
        Scene.Run(3);
        List<int> ids = ProcedureLoadBattle.CharacterInBattleList;

        // The arrow prefix filters out every other log line, and the expected array pins both the
        // count and the order of the changes.
        List<string> changes = Scene.Logs.FindAll(l => l.StartsWith("Log: Procedure → "));
        Assert.Equal(new[] { "Log: Procedure → ProcedureLoading", "Log: Procedure → ProcedureLoadBattle" }, changes);
        Assert.NotNull(GameMaster.Master);
        Assert.NotNull(GameEntry.Loading);
        Assert.NotNull(GameEntry.Localization);
        Assert.NotNull(GameEntry.DataTable);
        Assert.Equal(6, ids.Count);
        Assert.Equal(1008, ids[5]);
        // The first character takes the id right after the player entity id, read before the
        // start.
        Assert.Equal(next, ids[0]);
        // Every listed character, hero included, starts at 100 HP with the "Enemy" tag.
        foreach (int id in ids)
        {
            Assert.Equal(100, Character(id).HP);
            Assert.Equal("Enemy", Character(id).gameObject.tag);
        }
        Assert.Empty(Scene.Errors());
    }

    /// <summary>
    /// The procedure fields are replaced after Scene.Start but before any frame runs, so the
    /// entrance becomes ProcedureLaunch. With EditorResourceMode on, two frames reach
    /// ProcedureLoadBattle and its six characters.
    /// </summary>
    [Fact]
    public void LaunchWithTheEditorsResourcesGoesOnToLoadTheBattle()
    {
        Scene.Start();
        GameEntry.Procedure.m_AvailableProcedureTypeNames = new[] { typeof(ProcedureLaunch).FullName, typeof(ProcedureLoadBattle).FullName };
        GameEntry.Procedure.m_EntranceProcedureTypeName = typeof(ProcedureLaunch).FullName;
        GameEntry.GameBase.EditorResourceMode = true;
        Scene.Run(2);

        List<string> changes = Scene.Logs.FindAll(l => l.StartsWith("Log: Procedure → "));
        Assert.Equal(new[] { "Log: Procedure → ProcedureLaunch", "Log: Procedure → ProcedureLoadBattle" }, changes);
        Assert.Equal(6, ProcedureLoadBattle.CharacterInBattleList.Count);
    }

    /// <summary>
    /// An offset of (5,0,5) has squared distance 25 + 25 = 50 and still counts as in sight. An
    /// offset of (5,0,5.1) gives 25 + 26.01 = 51.01, which drops the first enemy, so the aim moves
    /// to the second.
    /// </summary>
    [Fact]
    public void EnemiesWithinSquaredDistanceFiftyAreInSightAndTheFirstIsTheTarget()
    {
        List<int> ids = Launch();
        CharacterInBattle hero = Character(1008);
        ThirdPersonCharacter aim = hero.GetComponent<ThirdPersonCharacter>();
        Transform first = Character(ids[0]).transform;
        Transform second = Character(ids[1]).transform;
        Assert.Equal(first.position, aim.target);

        first.position = hero.transform.position + new Vector3(5f, 0f, 5f);
        Scene.Run(1);
        Assert.Equal(first.position, aim.target);

        first.position = hero.transform.position + new Vector3(5f, 0f, 5.1f);
        Scene.Run(1);
        Assert.Equal(second.position, aim.target);

        first.position = second.position;
        // The first enemy is put on the second's spot and enemies 1 to 4 are set to 0 HP. The aim
        // then returns to the first, so dead enemies are no longer targeted.
        for (int i = 1; i < 5; i++)
        {
            Character(ids[i]).RefreshHp(0);
        }
        Scene.Run(1);
        Assert.Equal(first.position, aim.target);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void AttackAndDamageHurtThenKillTheTargetWhichLeavesTheBattleList()
    {
        List<int> ids = Launch();
        int id = ids[0];
        CharacterInBattle enemy = Character(id);
        Animation model = enemy.transform.GetChild(0).GetComponent<Animation>();

        // The hero's attack takes 10 HP (100 to 90) and plays "hit" on the enemy's first child
        // model.
        Character(1008).AttackTarget();
        Assert.Equal(90, enemy.HP);
        Assert.True(model.IsPlaying("hit"));

        // Damage takes a negative amount. Here -50 leaves 40 HP and plays "hurt", and the enemy is
        // still listed.
        enemy.Damage(-50, false);
        Assert.True(enemy.IsPlaying("hurt"));
        Assert.Contains(id, ids);

        // A further -40 brings it to exactly 0. That sets isDying, plays "die" on both the
        // character and its model, and removes the id from the shared list.
        enemy.Damage(-40, true);
        Assert.Equal(0, enemy.HP);
        Assert.True(enemy.isDying);
        Assert.True(enemy.IsPlaying("die"));
        Assert.True(model.IsPlaying("die"));
        Assert.DoesNotContain(id, ids);

        // Damage meant to kill kills the next enemy whatever HP it has left.
        CharacterInBattle second = Character(ids[0]);
        // Since the dead enemy was removed from the same list, ids[0] now names the next enemy.
        second.isDamageToDead = true;
        second.Damage(-10, false);
        Assert.Equal(0, second.HP);
        Assert.DoesNotContain(second.EntityId, ids);

        Scene.Run(1);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void TheHerosCharacterTargetsTheBattleUnitInSight()
    {
        Scene.Start();
        // The null checks short-circuit, so the loop waits, for at most 100 frames, until the
        // master, its battle and 50 units all exist.
        for (int i = 0; i < 100 && (GameMaster.Master == null || GameMaster.Master.Battle == null || GameMaster.Master.Battle.Units.Count < 50); i++)
        {
            Scene.Run(1);
        }
        BattleUnit me = GameMaster.Master.Battle.Me;
        List<BattleUnit> others = GameMaster.Master.Battle.Units.Where(u => u != me).ToList();
        foreach (BattleUnit u in others)
        {
            // Every other unit is sent 300 away, and then one is brought back to (5,0,5), squared
            // distance 50, so it is the only unit in sight.
            u.Visual.transform.position = me.Position + new Vector3(300f, 0f, 0f);
        }
        others[3].Visual.transform.position = me.Position + new Vector3(5f, 0f, 5f);
        Scene.Run(1);

        Assert.Equal(others[3].Visual.transform.position, me.Trans.GetComponent<ThirdPersonCharacter>().target);

        // A character without a health bar still dies.
        Character dying = others[3].Trans.GetComponent<Character>();
        // Setting HP straight to 0, with no damage call, is enough for the next frame to mark the
        // character as dying.
        dying.HP = 0;
        Scene.Run(1);
        Assert.True(dying.isDying);
        Assert.Empty(Scene.Errors());
    }
}
