/// <summary>
/// RC4 state of one direction: the 256-byte permutation and the two indices, which wrap at 256.
/// </summary>
public struct RC4_Key
{
    public byte[] bySTab;
    public byte byIt;
    public byte byJt;
}
