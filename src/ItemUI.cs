/*
 * Drives one item row. Init fills the background, icon, name, count and description from an entity
 * and shows the row; given null, it hides the row and drops the click callback. Clicks go to the
 * callback with the entity and the row itself, so the owner can read UserData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.RPG.GameClient;
using GameFramework;

public class ItemUI
{
    private GameObject _root;
    private Image _bg;
    private Image _icon;
    private Text _name;
    private Text _desc;
    private Text _count;

    private Action<ItemEntity, ItemUI> _onClick;

    public ItemUI(GameObject root)
    {
        _root = root;
        _bg = _root.FindComponent<Image>("Bg");
        _icon = _root.FindComponent<Image>("Icon");
        _name = _root.FindComponent<Text>("Name");
        _desc = _root.FindComponent<Text>("Desc");
        _count = _root.FindComponent<Text>("Count");
        // The clickable Button is found by the root object's own name.
        Button clickBtn = _root.FindComponent<Button>(root.name);
        EventTriggerListener.Get(clickBtn.gameObject).onClick = OnClick;
    }

    public ItemEntity Data { private set; get; }
    public object UserData { set; get; }

    public void Init(ItemEntity entity, Action<ItemEntity, ItemUI> clickCallback)
    {
        Data = entity;
        if (entity == null)
        {
            _onClick = null;
            _root.ActiveRoot(false);
            return;
        }
        _onClick = clickCallback;
        _root.ActiveRoot(true);
        _bg.UpdateImage(entity.QualityBg);
        _icon.UpdateImage(entity.Meta.icon);
        _name.UpdateText(entity.Meta.itemName);
        // A count of 1 or less shows no number; e.g. 1 shows blank and 3 shows "3".
        _count.UpdateText(entity.Count <= 1 ? string.Empty : entity.Count.ToString());
        _desc.UpdateText(entity.Meta.information);
    }

    public void OnClick(GameObject obj)
    {
        if (_onClick != null)
        {
            _onClick(Data, this);
        }
    }
}
