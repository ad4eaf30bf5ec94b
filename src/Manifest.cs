/*
 * Copies an array of key/object pairs, filled in the inspector, into a dictionary on Awake and
 * hands the objects out by key, cast to the requested type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Manifest : MonoBehaviour
{
    [System.Serializable]
    public class Item
    {
        public string Key;
        public UnityEngine.Object Value;
    }

    public Item[] Items = new Item[0];
    private Dictionary<string, UnityEngine.Object> map = new Dictionary<string, UnityEngine.Object>();

    void Awake()
    {
        map.Clear();
        for (int i = 0; i < Items.Length; i++)
        {
            Item item = Items[i];
            // Dictionary.Add throws on a repeated or null key, so every Key in Items must be
            // distinct and set.
            map.Add(item.Key, item.Value);
        }
    }

    public T GetItem<T>(string key) where T : UnityEngine.Object
    {
        UnityEngine.Object obj = null;
        if (map.TryGetValue(key, out obj))
        {
            return obj as T;
        }
        return null;
    }
}
