/*
 * Registry of UI panels keyed by type, plus a stack of pushed panels that Update ticks. Panels
 * must be created before PushUI can use them, and Init creates three; ShowUI creates on demand but
 * shows without pushing, and HideUI hides without popping.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : Singleton<UIManager>
{
    Canvas _uiCanvas = null;

    Dictionary<System.Type, UIBase> _allUIs = new Dictionary<System.Type, UIBase>();
    UIStack _showUIs = new UIStack();

    public void PushUI<T>(System.Object param = null) where T : UIBase
    {
        UIBase ui = null;
        // A type not yet created is ignored silently; pushing a panel already on the stack moves
        // it to the top.
        if (_allUIs.TryGetValue(typeof(T), out ui))
        {
            _showUIs.Push(ui);
            ui.Show(param);
        }
    }

    public void PopUI()
    {
        // The Count check guards UIStack.Pop, which fails on an empty list.
        if (_showUIs.Count > 0)
        {
            UIBase ui = _showUIs.Pop();
            if (null != ui)
            {
                ui.Hide();
            }
        }
    }

    public T GetUI<T>() where T : UIBase
    {
        UIBase ui = null;
        if (_allUIs.TryGetValue(typeof(T), out ui))
        {
            return ui as T;
        }
        return null;
    }

    public T CreateUI<T>() where T : UIBase, new()
    {
        T ui = this.GetUI<T>();
        // Creation happens at most once per type, so later calls return the same instance.
        if (null == ui)
        {
            ui = new T();
            _allUIs.Add(typeof(T), ui);
        }

        return ui;
    }

    public void ShowUI<T>(System.Object param = null) where T : UIBase, new()
    {
        UIBase ui = null;
        if (false == _allUIs.TryGetValue(typeof(T), out ui))
        {
            ui = this.CreateUI<T>();
        }

        ui.Show(param);
    }

    public void HideUI<T>() where T : UIBase
    {
        UIBase ui = null;
        if (_allUIs.TryGetValue(typeof(T), out ui))
        {
            ui.Hide();
        }
    }

    public void HideUI(UIBase ui)
    {
        ui.Hide();
    }

    /// <summary>
    /// Only stacked UIs are ticked, bottom to top, over a copy of the stack, so a UI's Update may
    /// push or pop (a skill stick's long press pushes the tips panel).
    /// </summary>
    public void Update()
    {
        foreach (UIBase ui in new List<UIBase>(_showUIs.Impl))
        {
            ui.Update();
        }
    }

    public Canvas UICanvas
    {
        get
        {
            // Looked up by name on first access and cached afterwards.
            if (null == _uiCanvas)
            {
                _uiCanvas = GameObject.Find("UICanvas1").GetComponent<Canvas>();
            }

            return _uiCanvas;
        }
    }


    public void Init()
    {
        UIBase tipsUI = this.CreateUI<TipsUILogic>();
        UIBase mainUI = this.CreateUI<MainUILogic>();
        UIBase killTip = this.CreateUI<UIKillingTips>();
    }

    public void Release()
    {
        // The stack is emptied before disposing so no disposed panel is ticked by Update;
        // registrations are dropped afterwards, so CreateUI builds fresh instances.
        _showUIs.Clear();
        Dictionary<System.Type, UIBase>.Enumerator it = _allUIs.GetEnumerator();
        while (it.MoveNext())
        {
            UIBase ui = it.Current.Value;
            ui.Dispose();
        }
        _allUIs.Clear();
    }
}
