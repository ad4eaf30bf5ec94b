/// <summary>
/// GameObject layers used by the code.
/// </summary>
public enum Layer
{
    /// <summary>Ground pickups.</summary>
    item = 8,
}
