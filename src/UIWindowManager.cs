/*
 * Singleton registry that keeps at most one UIBase window per type, creating it on the first
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

using Coroutine = System.Collections.IEnumerator;
public class UIWindowManager : Singleton<UIWindowManager>
{
    Dictionary<Type, UIBase> _windows = new Dictionary<Type,UIBase>();

    public void Init()
    {

    }

    public T CreateUIWindow<T>() where T : UIBase, new()
    {
        T ret = GetUIWindow<T>();
        if (ret == null)
        {
            ret = new T();
            // Windows are keyed by typeof(T), so a window registered under a subtype is not found
            // through its base type.
            _windows.Add(typeof(T), ret);
        }

        return ret;
    }

    public T GetUIWindow<T>() where T : UIBase
    {
        UIBase win = null;
        if (_windows.TryGetValue(typeof(T), out win))
        {
            return win as T;
        }
        return null;
    }
}
