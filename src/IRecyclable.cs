/// <summary>
/// An object that RecyclableManager can keep in a pool and hand out again.
/// </summary>
public interface IRecyclable
{
    /// <summary>Resets the object when it goes back into the pool.</summary>
    void Recycle();

    /// <summary>Releases the object when its pool is cleared.</summary>
    void Dispose();
}
