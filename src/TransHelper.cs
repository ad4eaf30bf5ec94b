using UnityEngine;

/// <summary>
/// Static form of the name search in UnityExtension.
/// </summary>
public static class TransHelper
{
    public static T FindComponent<T>(GameObject root, string name) where T : Component
    {
        return UnityExtension.FindComponent<T>(root, name);
    }
}
