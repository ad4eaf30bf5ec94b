/// <summary>
/// Pack types (the btCmdType byte of _TPACK_HEAD). 0 is the gateway's own type, so game types start at 1.
/// </summary>
public static class PROTO_CMD_TYPE
{
    public enum CMD_TYPE
    {
        CHAT_TYPE_CLIENT_2_MAIN = 1,
    }
}
