/*
 * Loads every TextAsset under "Datas/" through ResourceLoader and turns each one into a
 * name-and-bytes pair. The whole list is passed to the callback once the load completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MetaLoader
{
    /// <summary>
    /// MetaManager uses Name as the row class name, so an asset's name must match its class.
    /// </summary>
    public class MetaDef
    {
        public string Name;
        public byte[] Datas;
        public MetaDef(string name, byte[] datas)
        {
            Name = name;
            Datas = datas;
        }
    }

    public static void LoadAll(Action<List<MetaDef>> callBack)
    {
        LoadFromFile(callBack);
    }

    public static void LoadFromFile(Action<List<MetaDef>> callBack)
    {
        List<MetaDef> defs = new List<MetaDef>();
        // callBack runs only from inside ResourceLoader's completion handler, so when it runs is
        // up to ResourceLoader.
        ResourceLoader.LoadAll<TextAsset>("Datas/", (TextAsset[] assets) =>
        {
            foreach (var asset in assets)
            {
                defs.Add(new MetaDef(asset.name, asset.bytes));
            }
            callBack(defs);
        });
    }
}
