/*
 * Checks the level start: fifty units with their behaviour trees, health bars and HUD, the loading
 * screen's progress and the projector that follows the player, spawning with fewer start points
 * than units, and loading a unit whose animator reports no states. Spawn is the shared wait. It
 * runs frames until BattleController.Instance holds 50 units or 600 frames have passed, then
 * returns the instance, which can still be null or short if spawning stalls. Bars counts the
 * sliders that are direct children of UICanvas1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UltimateJoystickExample.ThirdPerson;
using Xunit;
using Zalvevex.RPG.GameClient;

public class LevelTests
{
    /// <summary>
    /// Starts the game and runs until the level tree has spawned its 50 units (or 600 frames).
    /// </summary>
    internal static BattleController Spawn(bool test = false)
    {
        Scene.Start(test);
        for (int i = 0; i < 600 && (BattleController.Instance == null || BattleController.Instance.Units.Count < 50); i++)
        {
            Scene.Run(1);
        }
        return BattleController.Instance;
    }

    /// <summary>
    /// The health bars: the sliders placed straight under UICanvas1.
    /// </summary>
    internal static int Bars()
    {
        // Cast<Transform>() enumerates only direct children, so sliders nested deeper are not
        // counted.
        return GameObject.Find("UICanvas1").transform.Cast<Transform>().Count(t => t.GetComponent<UnityEngine.UI.Slider>() != null);
    }

    [Fact]
    public void TheLevelTreeSpawnsThePlayerAndFortyNineUnitsWithTreesBarsAndHud()
    {
        BattleController battle = Spawn();

        Assert.Equal(50, battle.Units.Count);
        BattleUnit me = battle.Me;
        Assert.Equal(1008, me.Id);
        Assert.Equal(1008, me.Camp);
        Assert.Equal(BattleController.BattleStatusEnum.Playing, battle.Status);
        // Only the player's unit has no behaviour tree. Every other unit's tree is the one
        // registered in BattleManager.BehaviorTrees under its id, and its Camp equals its id.
        Assert.Null(me.Bt.Tree);
        foreach (BattleUnit unit in battle.Units.Where(u => u != me))
        {
            Assert.Same(unit.Bt.Tree, BattleManager.BehaviorTrees[unit.Id]);
            Assert.Equal(unit.Id, unit.Camp);
            Assert.Equal("player", unit.Trans.name);
            Assert.Same(unit.Visual.transform, unit.Trans.parent);
            Assert.NotNull(unit.SkillCmp.GetSkill(70038));
        }
        // Fifty distinct InitPosition values mean no two units start at the same spot.
        Assert.Equal(50, battle.Units.Select(u => u.InitPosition).Distinct().Count());
        Assert.Equal(50, Bars());
        Assert.Same(me, me.Trans.GetComponent<ThirdPersonCharacter>().Unit);
        Assert.Same(me.Trans, GameObject.Find("FreeLookCamera").GetComponent<FreeLookCam>().Target);
        Assert.True(Singleton<UIManager>.Instance.GetUI<MainUILogic>().IsVisible());
        Assert.True(Singleton<UIManager>.Instance.GetUI<UIKillingTips>().IsVisible());
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void TheLoadingScreenShowsAliveOverFiftyAndHidesAtFifty()
    {
        Scene.Start();
        UILoading loading = null;
        // Waits for at least 20 units. Progress times 50 must then lie within two below the unit
        // count, so 20 units allow a Progress from 0.36 to 0.4.
        for (int i = 0; i < 600 && (BattleController.Instance == null || BattleController.Instance.Units.Count < 20); i++)
        {
            Scene.Run(1);
            // The loading UI is looked up each frame until it is first found, then kept.
            loading = loading ?? Singleton<UIManager>.Instance.GetUI<UILoading>();
        }
        Assert.True(loading.IsVisible());
        Assert.InRange(loading.Progress * 50, BattleController.Instance.Units.Count - 2, BattleController.Instance.Units.Count);

        // Spawn restarts the game, so the rest of the test runs on a fresh level.
        BattleUnit me = Spawn().Me;
        Scene.Run(2);
        Assert.False(Singleton<UIManager>.Instance.GetUI<UILoading>().IsVisible());

        // The ground projector follows the player once the player is more than 50 away.
        Transform projector = GameObject.Find("projector(Clone)").transform;
        me.Position = projector.position + new Vector3(40, 0, 0);
        Scene.Run(1);
        Assert.NotEqual(me.Position.x, projector.position.x);
        // An offset of 40 stays inside the range and leaves the projector's x unchanged. An offset
        // of 60 is beyond it, and the projector's x then matches the player's to three decimals.
        me.Position = projector.position + new Vector3(60, 0, 0);
        Scene.Run(1);
        Assert.Equal(me.Position.x, projector.position.x, 3);
    }

    [Fact]
    public void MoreUnitsThanStartPointsShareThePointsInsteadOfHanging()
    {
        Scene.Start();
        // After the normal build, the replacement builder keeps only the first 10 start points.
        // All 50 units must still spawn within 300 frames.
        SceneManager.SceneBuilder = name =>
        {
            Host.BuildScene(name);
            Transform group = GameObject.Find("PlayerStartPointGroup").transform;
            while (group.childCount > 10)
            {
                // Detaching from the last index keeps the earlier children's indices stable while
                // the loop shrinks the group.
                group.GetChild(group.childCount - 1).SetParent(null);
            }
        };
        for (int i = 0; i < 300 && (BattleController.Instance == null || BattleController.Instance.Units.Count < 50); i++)
        {
            Scene.Run(1);
        }

        Assert.Equal(50, BattleController.Instance.Units.Count);
    }

    [Fact]
    public void AModelWhoseAnimatorReportsNoClipYetStillLoads()
    {
        BattleController battle = Spawn();
        Animator animator = Resources.Load<GameObject>("player").GetComponent<Animator>();
        AnimatorStateData[] saved = animator.states;
        // The prefab's animator states are emptied only for this one load and restored in finally,
        // because the loaded asset is shared with every later load.
        animator.states = new AnimatorStateData[0];
        try
        {
            battle.LoadUnit(EntityIdManager.GetPlayerEntityId(), 1, 1, new Vector3(500, 0, 500), Quaternion.identity);
        }
        finally
        {
            animator.states = saved;
        }

        // The loaded unit is the last one in Units. It must have a transform, an enabled
        // NavMeshAgent and its tree registered.
        BattleUnit unit = battle.Units.Last();
        Assert.NotNull(unit.Trans);
        Assert.True(unit.Trans.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        Assert.Same(unit.Bt.Tree, BattleManager.BehaviorTrees[unit.Id]);
    }
}
