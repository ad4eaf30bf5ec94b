using System;
using UnityEngine;

/// <summary>
/// Loads assets by their path under Resources. The callback runs at once, before Load returns, so
/// callers can use what it set up right after the call; a missing asset is handed over as null.
/// </summary>
public static class ResourceLoader
{
    public static void Load<T>(string path, Action<T> callback) where T : UnityEngine.Object
    {
        T asset = Resources.Load(path, typeof(T)) as T;
        callback(asset);
    }

    /// <summary>
    /// Every asset of type T in the folder; an empty array when there is none.
    /// </summary>
    public static void LoadAll<T>(string folder, Action<T[]> callback) where T : UnityEngine.Object
    {
        T[] assets = Resources.LoadAll<T>(folder);
        callback(assets);
    }
}
