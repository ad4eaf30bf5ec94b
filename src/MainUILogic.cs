/*
 * Main battle screen. OnLoad builds its skill, direction, goods and equipment widgets once from
 * child objects, every show re-initializes all four, and each frame only the skill and direction
 * widgets are updated. The Refresh and PlaySkillEffect methods forward to the widgets only while
 * the screen is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using Zalvevex.RPG.GameClient;

public class MainUILogic : UIBase
{
    private SkillWidgets skills;

    protected override void OnShow(object param)
    {
        ActiveRoot(true);
        ReloadDatas();
    }

    protected override void OnHide()
    {
        ActiveRoot(false);
    }

    DirectionWidget _dir;
    GoodsUI _goods;
    EquipWidgets _equips;
    protected override void OnLoad()
    {
        // Each named child must exist, and ReloadDatas uses these fields, so OnLoad has to run
        // before any show.
        skills = new SkillWidgets(Root.transform.Find("skills").gameObject);
        _dir = new DirectionWidget(Root.transform.Find("dir").gameObject);
        _goods = new GoodsUI(Root.transform.Find("Goods").gameObject);
        _equips = new EquipWidgets(Root.transform.Find("Equips").gameObject);
    }

    public override void ReloadDatas()
    {
        skills.Init();
        _dir.Init();
        _goods.Init();
        _equips.Init();
    }

    protected override void OnUpdate()
    {
        skills.Update();
        _dir.Update();
    }


    public void RefreshSkillIcon()
    {
        if (IsVisible())
        {
            skills.Init();
            _equips.Init();
        }
    }

    public void RefreshGoods()
    {
        if (IsVisible())
        {
            _goods.Init();
        }
    }

    public void PlaySkillEffect(SkillPosEnum pos, string name)
    {
        if (IsVisible())
        {
            skills.PlaySkillEffect(pos, name);
        }
    }
}
