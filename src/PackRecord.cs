/// <summary>
/// Body of one received pack: its length and bytes (null when the pack has no body).
/// </summary>
public struct PackRecord
{
    public ulong nPackLen;
    public byte[] pPackData;
}
