using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// What the player sees (FieldOfView with FogCoverable/LightCoverable, the light stick), the footprints running
/// leaves (UnitVisual, FootprintComp) and the minimap with the shrinking safe zone (MiniMapManager).
/// </summary>
public class VisionTests
{
    /// <summary>
    /// The first other unit, held still (tree and agent off) at the given world position.
    /// </summary>
    static BattleUnit Place(Vector3 position)
    {
        BattleUnit u = GameMaster.Master.Battle.Units.Find(x => !x.IsMe());
        u.Bt.Tree.DisableBehavior();
        u.Trans.GetComponent<NavMeshAgent>().enabled = false;
        u.Position = position;
        return u;
    }

    static bool Shown(BattleUnit u)
    {
        Transform model = u.Trans.GetChild(0);
        bool shown = model.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled;
        for (int i = 2; i <= 3; i++)
        {
            Assert.Equal(shown, model.GetChild(i).GetComponent<SkinnedMeshRenderer>().enabled);
        }
        return shown;
    }

    static void AssertMapPosition(Vector3 world, Transform icon)
    {
        Assert.Equal(world.x / 1000 * 200 - 100, icon.localPosition.x, 3);
        Assert.Equal(world.z / 1000 * 200 - 100, icon.localPosition.y, 3);
    }

    /// <summary>
    /// Ends the wait of the current stage, which reads the wall clock (120 s for the first), at once.
    /// </summary>
    static void EndWait(MiniMapManager map, int seconds)
    {
        FieldInfo f = typeof(MiniMapManager).GetField("currentTime", BindingFlags.NonPublic | BindingFlags.Instance);
        f.SetValue(map, (int)f.GetValue(map) - seconds);
    }

    [Fact]
    public void UnitsAndPickupsShowInTheViewOrTheLightAndHideOutside()
    {
        BattleUnit me = Scene.StartBattle();
        // 视野 15 all around; the light reaches 20 in a 60° cone.
        BattleUnit u = Place(me.Position + new Vector3(5, 0, 0));
        Scene.Run(2);
        Assert.True(Shown(u));

        u.Position = me.Position + new Vector3(0, 0, 18);
        Scene.Run(2);
        Assert.False(Shown(u));

        GameObject joy = GameMaster.Master.UI.GetUI<MainUILogic>().Root.transform.Find("dir/LightJoy").gameObject;
        Vector2 at = joy.transform.position;
        EventSystem.PointerDown(joy, at);
        EventSystem.PointerDrag(joy, at + new Vector2(0, 300));
        Scene.Run(2);
        Assert.True(Shown(u));
        EventSystem.PointerUp(joy, at);
        Scene.Run(2);
        Assert.False(Shown(u));

        // A pickup of the level's goods is shown from afar and reachable once the player stands by it.
        LightCoverable near = GameMaster.Master.Battle.Goods.Trans.GetComponentInChildren<LightCoverable>();
        Assert.DoesNotContain(near.data, GameMaster.Master.Battle.Goods.GetReachables());
        me.Position = near.transform.position + new Vector3(1, 0, 0);
        Scene.Run(2);
        Assert.True(near.GetComponent<MeshRenderer>().enabled);
        Assert.Contains(near.data, GameMaster.Master.Battle.Goods.GetReachables());

        // A pickup GoodsManager drops (it has no goods data) shows once the player is near.
        Transform point = new GameObject("spot").transform;
        point.position = me.Position + new Vector3(30, 0, 1);
        Item item = new GameObject("item").AddComponent<Item>();
        item.modelname = "goodModel";
        GoodsManager.DropGood(item, point, 4);
        MeshRenderer pickup = point.GetChild(0).GetComponent<MeshRenderer>();
        Scene.Run(2);
        Assert.False(pickup.enabled);
        me.Position = point.position;
        Scene.Run(2);
        Assert.True(pickup.enabled);
        Assert.Empty(Scene.Errors());
    }

    static List<MeshRenderer> Prints()
    {
        Transform root = GameMaster.Master.Battle.Footprint.FootprintTrans;
        var prints = new List<MeshRenderer>();
        for (int i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).gameObject.activeSelf)
            {
                prints.Add(root.GetChild(i).GetComponent<MeshRenderer>());
            }
        }
        // Oldest (faintest) first.
        prints.Sort((a, b) => Alpha(a).CompareTo(Alpha(b)));
        return prints;
    }

    static float Alpha(MeshRenderer print)
    {
        return print.material.GetFloat("_alpha");
    }

    [Fact]
    public void RunningLeavesFootprintsThatFadeHideOutOfViewAndGoAfterTenSeconds()
    {
        BattleUnit me = Scene.StartBattle();
        me.Visual.Move(new Vector2(1, 0), true);
        Scene.Run(40);
        me.Visual.Move(Vector2.zero, false);
        Scene.Run(1);

        // One every 0.5 s of running (2.5 units at speed 5), flat on the ground, fading 0.1 a second.
        List<MeshRenderer> prints = Prints();
        Assert.Equal(2, prints.Count);
        Assert.Equal(0.1f, prints[0].transform.position.y, 4);
        Assert.Equal(2.5f, prints[1].transform.position.x - prints[0].transform.position.x, 1);
        float alpha = Alpha(prints[0]);
        Assert.Equal(0.05f, Alpha(prints[1]) - alpha, 3);
        Scene.Run(30);
        Assert.Equal(alpha - 0.1f, Alpha(prints[0]), 3);

        // Out of view (Manhattan distance 视野 15 or more) they go back to the pool, and come back in view.
        Vector3 at = me.Position;
        me.Position = at + new Vector3(10, 0, 6);
        Scene.Run(1);
        Assert.Empty(Prints());
        me.Position = at;
        Scene.Run(1);
        Assert.Equal(2, Prints().Count);

        // Removed at 10 s (the clock in steps of 0.05 s).
        for (float t = 0; t < (alpha - 0.1f) * 10 + 0.05f; t += 0.05f)
        {
            PlayerLoop.Step(0.05f);
        }
        Assert.Single(Prints());
        PlayerLoop.Step(0.55f);
        Assert.Empty(Prints());
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void TheMinimapPlacesTheIconsAndTheZoneShrinksAndHurtsWhoIsOutside()
    {
        BattleUnit me = Scene.StartBattle();
        Transform map = GameObject.Find("UICanvas1/MiniMap").transform;
        MiniMapManager manager = map.GetComponent<MiniMapManager>();
        Transform dead = map.Find("deadCircle");
        Transform circle = map.Find("circle");
        BattleUnit u = Place(new Vector3(100, 0, 50));
        // The level spawns a unit a frame, after the minimap's update.
        int enemies = me.FindCmp.GetOppoUnits().Count;
        Scene.Run(1);

        AssertMapPosition(me.Position, map.GetChild(0));
        var icons = new List<Transform>();
        for (int i = 2; i < map.childCount; i++)
        {
            if (map.GetChild(i).name.StartsWith("enemy") && map.GetChild(i).gameObject.activeSelf)
            {
                icons.Add(map.GetChild(i));
            }
        }
        Assert.Equal(enemies, icons.Count);
        Assert.Contains(icons, i => Mathf.Abs(i.localPosition.x + 80) < 1e-3f && Mathf.Abs(i.localPosition.y + 90) < 1e-3f);

        // The first wait (120 s on the clock) ends; deadCircle shrinks from 1 toward circle's 0.64 in 90 s.
        Assert.Matches("^0(2:00|1:59)$", manager.leftTime.text);
        EndWait(manager, 120);
        Scene.Run(1);
        Assert.True(MiniMapManager.GetBRstate());
        Assert.False(manager.leftTime.gameObject.activeSelf);
        Assert.Equal(0.64f, circle.localScale.x, 4);
        Scene.Run(30);
        Assert.Equal(1f - 0.36f / 90f, dead.localScale.x, 4);

        // deadCircle reaches circle: the next stage waits 90 s for a circle half as wide.
        dead.localScale = circle.localScale;
        dead.localPosition = circle.localPosition;
        Scene.Run(1);
        Assert.False(MiniMapManager.GetBRstate());
        Assert.True(manager.leftTime.gameObject.activeSelf);
        Assert.Matches("^01:(30|29)$", manager.leftTime.text);
        Assert.Equal(0.32f, circle.localScale.x, 4);

        // Outside deadCircle (64 map units = 320 world units around its centre) a unit loses 2 HP a second, less
        // its 减伤 (the player's 0.1).
        me.Position = Vector3.zero;
        double hp = me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Hp);
        Scene.Run(30);
        Assert.Equal(hp - 2 * 0.9, me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Hp), 3);
        Assert.Empty(Scene.Errors());
    }

    [Fact]
    public void TheBigMapOpensAndClosesWithTheZoneGoingOnInMapUnits()
    {
        BattleUnit me = Scene.StartBattle();
        Transform map = GameObject.Find("UICanvas1/MiniMap").transform;
        MiniMapManager manager = map.GetComponent<MiniMapManager>();
        Transform dead = map.Find("deadCircle");
        Transform circle = map.Find("circle");
        Vector3 target = circle.localPosition;
        EndWait(manager, 120);
        Scene.Run(1);

        EventSystem.PointerDown(map.gameObject, Vector2.zero);
        EventSystem.PointerUp(map.gameObject, Vector2.zero);
        Assert.Equal(Screen.height / 200f, map.localScale.x, 4);
        Scene.Run(30);
        Assert.Equal(1f - 0.36f / 90f, dead.localScale.x, 4);
        Assert.Equal(target, circle.localPosition);
        AssertMapPosition(me.Position, map.GetChild(0));

        EventSystem.PointerDown(map.gameObject, Vector2.zero);
        EventSystem.PointerUp(map.gameObject, Vector2.zero);
        Assert.Equal(1f, map.localScale.x);
        Assert.Equal(1f - 0.36f / 90f, dead.localScale.x, 4);
        Assert.Empty(Scene.Errors());
    }
}
