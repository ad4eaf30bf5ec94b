/// <summary>
/// Direction an RC4 key works on: received data or sent data.
/// </summary>
public enum RC4WorkType
{
    Rcv,
    Snd,
}
