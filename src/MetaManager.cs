/*
 * Holds table rows keyed first by type name, then by row id. Load resets the store and asks
 * MetaLoader for every data asset. For each asset, LoadCallback creates a table under the asset's
 * name, and Parse fills it through reflection: it reads a row count, then creates and reads each
 * row in turn. Get and GetAll look tables up by typeof(T).ToString(), so an asset name must equal
 * that type name. Before Load they log an error and return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Reflection;

public class MetaManager 
{
    private Dictionary<string, Dictionary<int, MetaBase>> _datas;

	public MetaManager () {
    }
	
    public void Load()
    {
        _datas = new Dictionary<string, Dictionary<int, MetaBase>>();
        MetaLoader.LoadAll(LoadCallback);
    }

    public bool Contains<T>(int id) where T : MetaBase
    {
        // True only when a row with this id exists in T's table.
        return null != Get<T>(id);
    }
    public T Get<T>(int id) where T : MetaBase
    {
        if (null == _datas)
        {
            Debug.LogError("没有加载数据");
            return null;
        }

        // For a class outside any namespace, such as item, this gives the plain class name.
        string type = typeof(T).ToString();
        if (_datas.ContainsKey(type) && _datas[type].ContainsKey(id))
        {
            return _datas[type][id] as T;
        }
        return null;
    }

    public List<T> GetAll<T>() where T : MetaBase
    {
        if(null == _datas)
        {
            Debug.LogError("没有加载数据");
            return null;
        }

        string type = typeof(T).ToString();
        if(_datas.ContainsKey(type))
        {
            List<T> list = new List<T>();
            foreach(KeyValuePair<int, MetaBase> p in _datas[type])
            {
                list.Add((T)p.Value);
            }
            return list;
        }
        
        // An unknown type gives null, not an empty list.
        return null;
    }

    void LoadCallback(List<MetaLoader.MetaDef> defs)
    {
        foreach (var def in defs)
        {
            string name = def.Name;
            // Assets with the same name share one table, and a later row with an existing id
            // replaces the earlier one.
            if (!_datas.ContainsKey(name))
            {
                _datas.Add(name, new Dictionary<int, MetaBase>());
            }
            Parse(name, def.Datas);
        }
    }

    void Parse(string name, byte[] datas)
    {
        try
        {
            MemoryStream stream = new MemoryStream(datas);
            BinaryReader reader = new BinaryReader(stream);

            string assemblyName = name;
            // A bare type name like this resolves only against the calling assembly or mscorlib.
            Type type = Type.GetType(assemblyName);
            if (type == null)
            {
                Debug.LogErrorFormat("找不到表{0}对应的类{1}.cs，请导出代码", assemblyName, assemblyName);
                return;
            }
            // Data layout: an Int32 row count, then that many rows, each in the field order of the
            // class's FromBytes and ToBytes.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                // Passing true lets non-public parameterless constructors be used.
                object obj = Activator.CreateInstance(type, true);
                // FromBytes is found by name at run time. A missing method throws, and the catch
                // below logs that and rethrows.
                type.InvokeMember("FromBytes", BindingFlags.InvokeMethod, null, obj, new object[] { reader });
                MetaBase meta = obj as MetaBase;
                if (meta != null)
                {
                    // The id property must be an int; the cast unboxes the value and throws for
                    // any other type.
                    PropertyInfo property = type.GetProperty("id");
                    int id = (int)property.GetValue(meta, null);
                    _datas[name][id] = meta;
                }
            }

            reader.Close();
            stream.Close();
        }
        catch (Exception ex)
        {
            Debug.LogFormat("[LoadTableData] > GetData > {0}, error: {1}", name, ex);
            // The exception is rethrown after logging, so LoadCallback stops at the first table
            // that fails.
            throw;
        }
    }
}
