/*
 * Singleton that pools objects by their exact runtime type. Recycle resets an object and files it
 * under its type's pool. Reuse<T> takes one from T's pool or creates a new T, and Clear<T> resets,
 * disposes and drops T's pool. Pools are created on first recycle.
 */
using System;
using System.Collections.Generic;

public class RecyclableManager : Singleton<RecyclableManager>
{
    /// <summary>
    /// 可回收物池
    /// </summary>
    private Dictionary<Type, RecyclablePool> _recyclables = new Dictionary<Type, RecyclablePool>();

    /// <summary>
    /// 向回收站里存迹
    /// </summary>
    public void Recycle(IRecyclable recyclable)
    {
        if (recyclable != null)
        {
            // Keyed by GetType(), so an object of a derived type comes back only from Reuse of
            // that derived type, not from its base type.
            Type type = recyclable.GetType();
            RecyclablePool pool = null;
            if (!_recyclables.TryGetValue(type, out pool))
            {
                pool = new RecyclablePool();
                _recyclables.Add(type, pool);
            }
            // A null argument is ignored, and stored objects have already been reset.
            recyclable.Recycle();
            pool.Recycle(recyclable);
        }
    }

    /// <summary>
    /// 从回收站里面再利用
    /// </summary>
    public T Reuse<T>() where T : class, new()
    {
        T instance = null;
        RecyclablePool pool = null;
        if (_recyclables.TryGetValue(typeof(T), out pool))
        {
            instance = pool.Reuse() as T;
        }

        if (instance == null)
        {
            instance = new T();
        }

        return instance;
    }

    /// <summary>
    /// 清空回收站T类型的数据
    /// </summary>
    public void Clear<T>()
    {
        Type type = typeof(T);
        RecyclablePool pool = null;
        if (_recyclables.TryGetValue(type, out pool))
        {
            pool.Clear();
            _recyclables.Remove(type);
        }
    }
}
