/// <summary>
/// Command codes written as the second 16-bit field of each outgoing message.
/// </summary>
public class CommandType
{
    public const short CG_HANDSHAKE = 1001;
    public const short GC_HANDSHAKE = 1002;
    public const short CG_PLAYER_LOGIN = 1003;
    public const short GC_LOGIN_RESULT = 1004;
}
