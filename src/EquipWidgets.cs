/*
 * Shows three equipment slots and a treatment counter for the local player, and turns clicks on
 * them into actions. The constructor caches each slot's background, icon and empty-marker images
 * and wires the click handlers. Init reads bag slots 2, 3 and 4 and the treatment count and paints
 * them. A slot click looks up that equipment again and opens a tips view with its description and
 * icon, while a click on the treatment button uses one treatment.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

public class EquipWidgets
{
    private GameObject Root;
    private Image _bg2;
    private Image _bg3;
    private Image _bg4;
    private Image _icon2;
    private Image _icon3;
    private Image _icon4;

    private Image _empty2;
    private Image _empty3;
    private Image _empty4;

    private Text _treatment;

    public EquipWidgets(GameObject root)
    {
        Root = root;
        var equip1 = root.FindGameObject("item01_back");
        var equip2 = root.FindGameObject("item02_back");
        var equip3 = root.FindGameObject("item03_back");
        // Each background Image is looked up by the slot object's own name, and the icon and empty
        // images by fixed child names. The fields numbered 2 to 4 hold slots item01 to item03,
        // matching the bag indices Init queries.
        _bg2 = equip1.FindComponent<Image>(equip1.name);
        _bg3 = equip2.FindComponent<Image>(equip2.name);
        _bg4 = equip3.FindComponent<Image>(equip3.name);
        _icon2 = equip1.FindComponent<Image>("icon");
        _icon3 = equip2.FindComponent<Image>("icon");
        _icon4 = equip3.FindComponent<Image>("icon");
        _empty2 = equip1.FindComponent<Image>("empty");
        _empty3 = equip2.FindComponent<Image>("empty");
        _empty4 = equip3.FindComponent<Image>("empty");
        EventTriggerListener.Get(equip1).onClick = OnClick2;
        EventTriggerListener.Get(equip2).onClick = OnClick3;
        EventTriggerListener.Get(equip3).onClick = OnClick4;

        // The count text named num is searched from the panel root, not from the treatment object
        // that receives the click.
        var tret = Root.transform.Find("treatment");
        _treatment = Root.FindComponent<Text>("num");
        EventTriggerListener.Get(tret.gameObject).onClick = OnClickTreat;
    }

    public void Init()
    {
        // The local player is used without a null check, so Battle.Me has to be set before Init
        // runs.
        var me = GameMaster.Master.Battle.Me;

        var equip1 = me.BagCmp.GetEquipData(2);
        var equip2 = me.BagCmp.GetEquipData(3);
        var equip3 = me.BagCmp.GetEquipData(4);
        // An empty slot shows its empty marker again, over the old icon.
        _empty2.ActiveRoot(equip1 == null);
        if (equip1 != null)
        {
            _bg2.UpdateImage(equip1.Entity.QualityBg);
            _icon2.UpdateImage(equip1.Entity.Meta.icon);
        }
        _empty3.ActiveRoot(equip2 == null);
        if (equip2 != null)
        {
            _icon3.UpdateImage(equip2.Entity.Meta.icon);
            _bg3.UpdateImage(equip2.Entity.QualityBg);
        }
        _empty4.ActiveRoot(equip3 == null);
        if (equip3 != null)
        {
            _icon4.UpdateImage(equip3.Entity.Meta.icon);
            _bg4.UpdateImage(equip3.Entity.QualityBg);
        }

        // The count text changes only when Init runs; OnClickTreat does not repaint it.
        _treatment.UpdateText(me.BagCmp.GetTreatment().ToString());
    }

    private void OnClick2(GameObject obj)
    {
        var me = GameMaster.Master.Battle.Me;
        // The bag is read at click time, so the tip shows whatever is equipped now, and a click on
        // an empty slot is ignored.
        var equip1 = me.BagCmp.GetEquipData(2);
        if (equip1 == null)
        {
            return;
        }
        var data = new TipsUILogicData();
        data.Desc = equip1.Entity.Meta.information;
        data.IconName = equip1.Entity.Meta.icon;
        GameMaster.Master.UI.PushUI<TipsUILogic>(data);
    }

    private void OnClick3(GameObject go)
    {
        var me = GameMaster.Master.Battle.Me;
        var equip2 = me.BagCmp.GetEquipData(3);
        if (equip2 == null)
        {
            return;
        }
        var data = new TipsUILogicData();
        data.Desc = equip2.Entity.Meta.information;
        data.IconName = equip2.Entity.Meta.icon;
        GameMaster.Master.UI.PushUI<TipsUILogic>(data);
    }

    private void OnClick4(GameObject go)
    {
        var me = GameMaster.Master.Battle.Me;
        var equip3 = me.BagCmp.GetEquipData(4);
        if (equip3 == null)
        {
            return;
        }
        var data = new TipsUILogicData();
        data.Desc = equip3.Entity.Meta.information;
        data.IconName = equip3.Entity.Meta.icon;
        GameMaster.Master.UI.PushUI<TipsUILogic>(data);
    }

    private void OnClickTreat(GameObject obj)
    {
        var me = GameMaster.Master.Battle.Me;
        me.BagCmp.UseTreatment(1);
    }
}
