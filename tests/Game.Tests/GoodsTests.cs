/*
 * Exercises goods: dropping them, listing them in the HUD, picking them up, equipping meta-table
 * rows with their attributes and skills, treatment counts, filling drop points, and the
 * GoodsManager path driven by Item components. StartBattle runs a fixed 120 frames and returns the
 * player's BattleUnit. Hud and Entries look up objects by path under the MainUILogic root. Entries
 * keeps only the active rows of the goods list, so inactive rows never count. Each test starts
 * from a fresh Scene.Start, but meta rows changed in place through Meta.Get are not restored.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GoodsTests
{
    /// <summary>
    /// This is a fixed frame count, not a wait on a condition. Callers assume Battle.Me exists
    /// after it.
    /// </summary>
    static BattleUnit StartBattle()
    {
        Scene.Start();
        Scene.Run(120);
        return GameMaster.Master.Battle.Me;
    }

    /// <summary>
    /// Paths are relative to the main UI root, for example "Goods/ScrollView/Viewport/Content" or
    /// "Equips/treatment/num".
    /// </summary>
    static Transform Hud(string path)
    {
        return Singleton<UIManager>.Instance.GetUI<MainUILogic>().Root.transform.Find(path);
    }

    static List<GameObject> Entries()
    {
        var list = new List<GameObject>();
        foreach (Transform t in Hud("Goods/ScrollView/Viewport/Content"))
        {
            if (t.gameObject.activeSelf)
            {
                list.Add(t.gameObject);
            }
        }
        return list;
    }

    [Fact]
    public void PlayerNextToGoodsSeesListsAndPicksThem()
    {
        // Item 60003 is dropped at the player. After 40 frames its object is active, it is
        // reachable, and exactly one active row shows its name.
        var me = StartBattle();
        var goods = GameMaster.Master.Battle.Goods;
        var helmet = new GoodsComp.GoodsData(60003, 1, Vector3.zero);
        goods.Drop(me, helmet);
        Scene.Run(40);

        GameObject obj = helmet.Obj;
        Assert.True(obj != null && obj.activeSelf);
        Assert.Contains(helmet, goods.GetReachables());
        var entries = Entries();
        Assert.Single(entries);
        Assert.Equal("头盔", entries[0].transform.Find("Name").GetComponent<Text>().text);

        // Clicking the row puts the good in equip slot 2. It also clears the good's Obj,
        // deactivates the old object, leaves nothing reachable and hides the goods panel.
        EventSystem.Click(entries[0]);
        Scene.Run(40);
        Assert.Same(helmet, me.BagCmp.GetEquipData(2));
        Assert.Null(helmet.Obj);
        Assert.False(obj.activeSelf);
        Assert.Empty(goods.GetReachables());
        Assert.False(Hud("Goods").gameObject.activeSelf);
    }

    [Fact]
    public void EquipAppliesItsRowAndASecondWeaponDropsTheFirst()
    {
        var me = StartBattle();
        // Base values are read before any pick-up, so later asserts check deltas. The knife plus
        // item 60004 give +5 attack and +100 max HP.
        double attack = me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Attack);
        double maxHp = me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_MaxHp);
        var knife = new GoodsComp.GoodsData(60001, 1, Vector3.zero);
        me.BagCmp.PickUpGoods(knife);
        me.BagCmp.PickUpGoods(new GoodsComp.GoodsData(60004, 1, Vector3.zero));
        Assert.Equal(attack + 5, me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Attack));
        Assert.Equal(maxHp + 100, me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_MaxHp));
        Assert.Equal(70023, me.SkillCmp.GetSkill(SkillPosEnum.Skill_3).Id);
        Assert.False(Hud("Equips/item02_back/empty").gameObject.activeSelf);

        // Clicking the filled slot opens the tips UI. Its Desc text must equal the information
        // field of equip row 60004.
        EventSystem.Click(Hud("Equips/item02_back").gameObject);
        var tips = Singleton<UIManager>.Instance.GetUI<TipsUILogic>().Root;
        Assert.Equal(GameMaster.Master.Meta.Get<equip>(60004).information, tips.transform.Find("Desc").GetComponent<Text>().text);

        var bow = new GoodsComp.GoodsData(60002, 1, Vector3.zero);
        // With the bow in slot 1 instead of the knife, attack becomes base + 10 rather than base +
        // 5, and Skill_1 holds 70021.
        me.BagCmp.PickUpGoods(bow);
        Assert.Equal(attack + 10, me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Attack));
        Assert.Equal(70021, me.SkillCmp.GetSkill(SkillPosEnum.Skill_1).Id);
        Assert.Same(bow, me.BagCmp.GetEquipData(1));
        // After 40 frames the knife that was swapped out has an object again, lying within 0.5 of
        // the point one unit in front of the player.
        Scene.Run(40);
        Assert.NotNull(knife.Obj);
        Assert.True(Vector3.Distance(me.Position + me.Trans.forward, knife.Position) < 0.5f);
    }

    [Fact]
    public void TreatmentCountIsShownAndItsButtonFiresTheMedicineSkill()
    {
        var me = StartBattle();
        // Adding two treatments sets the counter text to "2". Clicking the treatment button uses
        // one, leaving 1 in the bag and "1" on screen.
        me.EquipCmp.AddTreatment(2);
        Text num = Hud("Equips/treatment/num").GetComponent<Text>();
        Assert.Equal("2", num.text);

        EventSystem.Click(Hud("Equips/treatment").gameObject);
        Assert.Equal(1, me.BagCmp.GetTreatment());
        Assert.Equal("1", num.text);
    }

    [Fact]
    public void FillDataPutsTheDropRowsCountAtEveryPoint()
    {
        StartBattle();
        var row = GameMaster.Master.Meta.Get<drop>(1);
        // Every column of drop row 1 is zeroed except drop_3, which is set to 1. The fresh
        // GoodsComp then fills its list from that row.
        row.drop_0 = row.drop_1 = row.drop_2 = row.drop_4 = row.drop_5 = row.drop_6 = 0;
        row.drop_3 = 1;
        var goods = new GoodsComp();
        goods.Init();
        // On a device whose locale writes decimals with a comma, the table's "0.5" still reads as a half.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            goods.OnEnterLevel();
        }
        finally
        {
            // Restores the invariant culture that Scene's static constructor sets, even if
            // OnEnterLevel throws, so later tests do not parse under fr-FR.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        // The filled list is private, so it is read by reflection. If the field is renamed,
        // GetField returns null and this line throws.
        var all = (List<GoodsComp.GoodsData>)typeof(GoodsComp).GetField("_allDatas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(goods);
        Transform points = GameObject.Find("goodspointglobal").transform;
        Assert.Equal(points.childCount * 3, all.Count);
        for (int i = 0; i < all.Count; i++)
        {
            // i / 3 maps each run of three goods to one point: goods 0 to 2 to child 0, goods 3 to
            // 5 to child 1, and so on. Each good must lie within 1.5 of its point.
            Assert.True(Vector3.Distance(points.GetChild(i / 3).position, all[i].Position) < 1.5f);
            Assert.NotNull(all[i].Entity.Meta);
        }
    }

    [Fact]
    public void AnEquipAddedToTheBagGetsItsHeapSkill()
    {
        var me = StartBattle();
        // AddItem with an equip id puts skill 70024 in Skill_4 without any good being picked up.
        me.BagCmp.AddItem(60005, 1);
        Assert.Equal(70024, me.SkillCmp.GetSkill(SkillPosEnum.Skill_4).Id);
    }

    [Fact]
    public void AnEquipSwappedOutTakesItsSkillAlong()
    {
        var me = StartBattle();
        // A heavy armour whose skill sits in another slot than the armour's own.
        GameMaster.Master.Meta.Get<equip>(60006).skillHeapID = 2005;
        me.EquipCmp.AddEquip(60004);
        Assert.Equal(70023, me.SkillCmp.GetSkill(SkillPosEnum.Skill_3).Id);
        // Equipping 60006 after 60004 removes 60004's skill 70023 entirely, even though the new
        // skill lands in Skill_4 and not in Skill_3.
        me.EquipCmp.AddEquip(60006);
        Assert.Null(me.SkillCmp.GetSkill(70023));
        Assert.Equal(70024, me.SkillCmp.GetSkill(SkillPosEnum.Skill_4).Id);
    }

    [Fact]
    public void GoodsManagerListsADroppedGoodAndPicksItUp()
    {
        var me = StartBattle();
        Transform point = GameObject.Find("goodspointglobal").transform.GetChild(0);
        // Part 0 gives an Item of type 0 with count 2. Its list row is named after the point plus
        // "_good_0".
        GoodsManager.DropGood(Good("10049", "疗伤药", 0, 2), point, 0);
        Scene.Run(3);
        Assert.Empty(Scene.Errors());

        string key = point.name + "_good_0";
        var entry = GameObject.Find("UICanvas1/Goods/ScrollView/Viewport/Content/" + key);
        Assert.Equal("疗伤药    X2", entry.transform.Find("back/tips").GetComponent<Text>().text);
        // Invoking the row's button adds both units to the treatments, empties reachableGoods,
        // removes the good from the point and fades the goods panel below full alpha.
        entry.GetComponent<Button>().onClick.Invoke();
        Scene.Run(1);
        Assert.Equal(2, me.BagCmp.GetTreatment());
        Assert.Empty(GoodsManager.reachableGoods);
        Assert.Null(point.Find(key));
        Assert.True(GameObject.Find("UICanvas1/Goods").GetComponent<CanvasGroup>().alpha < 1f);

        // The treatment button here is the one under UICanvas1, and one click uses one of the two.
        GameObject.Find("UICanvas1/treatment").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, me.BagCmp.GetTreatment());
    }

    [Fact]
    public void GoodsManagerListsTheReplacedEquipAgain()
    {
        var me = StartBattle();
        Transform point = GameObject.Find("goodspointglobal").transform.GetChild(1);
        string content = "UICanvas1/Goods/ScrollView/Viewport/Content/" + point.name;
        // Armour 60006 is picked after 60004 at the same point. The replaced 60004 is listed again
        // under the second row's key, and max HP must read 500 + 200.
        GoodsManager.DropGood(Good("60004", "护甲", 3, 1), point, 0);
        GameObject.Find(content + "_good_0").GetComponent<Button>().onClick.Invoke();
        Scene.Run(1);
        GoodsManager.DropGood(Good("60006", "重甲", 3, 1), point, 1);
        GameObject.Find(content + "_good_1").GetComponent<Button>().onClick.Invoke();
        Scene.Run(1);

        Assert.Equal(500 + 200, me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_MaxHp));
        Assert.Equal("护甲", GameObject.Find(content + "_good_1").transform.Find("back/tips").GetComponent<Text>().text);
    }

    /// <summary>
    /// Builds an Item on a new GameObject named after the good. A part above 0 sets type 1, and
    /// heapid and modelname are the same for every good made here.
    /// </summary>
    static Item Good(string id, string name, int part, int count)
    {
        var item = new GameObject(name).AddComponent<Item>();
        item.id = id;
        item.name = name;
        item.type = part > 0 ? 1 : 0;
        item.part = part;
        item.heapid = 2004;
        item.count = count;
        item.modelname = "goodModel";
        return item;
    }
}
