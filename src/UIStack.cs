/*
 * LinkedList-backed stack where each panel appears at most once; Push moves an existing entry to
 * the top.
 */
using UnityEngine;

using System.Collections.Generic;

public class UIStack
{
    LinkedList<UIBase> _impl;
    public UIStack()
    {
        _impl = new LinkedList<UIBase>();
    }

    public LinkedList<UIBase> Impl
    {
        get
        {
            return _impl;
        }
    }

    public void Push(UIBase ui)
    {
        if (_impl.Contains(ui))
        {
            _impl.Remove(ui);
        }

        _impl.AddLast(ui);
    }

    public UIBase Pop()
    {
        // An empty list makes Last null, so callers must check Count first.
        UIBase ret = _impl.Last.Value;
        _impl.RemoveLast();
        return ret;
    }

    public void Clear()
    {
        _impl.Clear();
    }

    public int Count
    {
        get
        {
            return _impl.Count;
        }
    }
}
