/*
 * Lists the goods the battle reports as reachable, with one ItemUI row each, cloned from a hidden
 * template. Rows are kept between calls and only ever added. Clicking a row passes its stored
 * goods entry to the player's PickUpGoods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;

public class GoodsUI
{
    public GameObject Root;
    private ScrollRect _scroll;
    private GameObject _template;

    private List<ItemUI> uis = new List<ItemUI>();

    public GoodsUI(GameObject root)
    {
        Root = root;
        _scroll = root.FindComponent<ScrollRect>("ScrollView");
        _template = _scroll.FindGameObject("good");
        _template.ActiveRoot(false);
    }

    public void Init()
    {
        var goods = GameMaster.Master.Battle.Goods.GetReachables();
        if (goods.Count == 0)
        {
            Root.ActiveRoot(false);
            return;
        }
        Root.ActiveRoot(true);
        // The pool grows only as needed; with 3 rows and 2 goods none is added, and the third row
        // is hidden by the loop below.
        while (uis.Count < goods.Count)
        {
            var go = UnityEngine.Object.Instantiate(_template);
            // Assigning parent this way keeps the world placement, so local position, scale and
            // rotation are reset to match the template's.
            go.transform.parent = _template.transform.parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            uis.Add(new ItemUI(go));
        }
        for (int i = 0; i < uis.Count; i++)
        {
            if (i < goods.Count)
            {
                var cmp = goods[i];
                uis[i].Init(cmp.Entity, OnItemClick);
                uis[i].UserData = cmp;
            }
            else
            {
                uis[i].Init(null, null);
                uis[i].UserData = null;
            }
        }
    }

    private void OnItemClick(ItemEntity entity, ItemUI ui)
    {
        GameMaster.Master.Battle.Me.BagCmp.PickUpGoods(ui.UserData as GoodsComp.GoodsData);
    }
}
