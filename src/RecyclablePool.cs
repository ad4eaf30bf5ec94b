/*
 * First-in, first-out store of recyclable objects. Recycle appends to the end, Reuse takes from
 * the front and returns null when the store is empty, and Clear resets and disposes every item.
 */
using System.Collections.Generic;

public class RecyclablePool
{
    private LinkedList<IRecyclable> _recyclables = new LinkedList<IRecyclable>();

    /// <summary>
    /// 回收站的数量
    /// </summary>
    public int Count
    {
        get
        {
            return _recyclables.Count;
        }
    }

    /// <summary>
    /// 向回收站存迹
    /// </summary>
    public void Recycle(IRecyclable recyclable)
    {
        _recyclables.AddLast(recyclable);
    }

    public IRecyclable Reuse()
    {
        IRecyclable recyclable = null;
        if (this.Count > 0)
        {
            // The oldest item leaves first: after recycling A and then B, Reuse gives A.
            recyclable = _recyclables.First.Value;
            _recyclables.RemoveFirst();
        }

        return recyclable;
    }

    public void Clear()
    {
        // Each item is reset and disposed, then the list is emptied.
        var enumerator = _recyclables.GetEnumerator();
        while (enumerator.MoveNext())
        {
            IRecyclable recyclable = enumerator.Current;
            recyclable.Recycle();
            recyclable.Dispose();
        }
        _recyclables.Clear();
    }
}
