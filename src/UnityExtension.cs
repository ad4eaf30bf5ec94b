using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lookups and setters for UI and scene objects. The name searches cover the object itself and all
/// its descendants, inactive ones included, depth first.
/// </summary>
public static class UnityExtension
{
    /// <summary>
    /// The T on the first object with that name, or null when there is no such object or it has
    /// no T.
    /// </summary>
    public static T FindComponent<T>(this GameObject go, string name) where T : Component
    {
        GameObject found = FindGameObject(go, name);
        if (found == null)
        {
            return null;
        }
        return found.GetComponent<T>();
    }

    public static T FindComponent<T>(this Component c, string name) where T : Component
    {
        return FindComponent<T>(c.gameObject, name);
    }

    /// <summary>
    /// The first object with that name, or null.
    /// </summary>
    public static GameObject FindGameObject(this GameObject go, string name)
    {
        Transform found = UnitVisual.FindChildren(go.transform, name);
        if (found == null)
        {
            return null;
        }
        return found.gameObject;
    }

    public static GameObject FindGameObject(this Component c, string name)
    {
        return FindGameObject(c.gameObject, name);
    }

    /// <summary>
    /// Switches the object on or off; a null object (e.g. a marker a model does not have) is
    /// skipped.
    /// </summary>
    public static void ActiveRoot(this GameObject go, bool active)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(active);
    }

    public static void ActiveRoot(this Component c, bool active)
    {
        if (c == null)
        {
            return;
        }
        c.gameObject.SetActive(active);
    }

    /// <summary>
    /// Shows the sprite at that path under Resources (e.g. "Icon/xxx"); null when it is missing.
    /// </summary>
    public static void UpdateImage(this Image image, string spriteName)
    {
        ResourceLoader.Load<Sprite>(spriteName, sprite => { image.sprite = sprite; });
    }

    public static void UpdateText(this Text text, string content)
    {
        text.text = content;
    }

    public static void SetLocalPositionX(this Transform t, float x)
    {
        Vector3 pos = t.localPosition;
        pos.x = x;
        t.localPosition = pos;
    }

    public static void SetLocalPositionY(this Transform t, float y)
    {
        Vector3 pos = t.localPosition;
        pos.y = y;
        t.localPosition = pos;
    }
}
