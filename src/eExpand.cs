/// <summary>
/// Login command ids (the btCommand byte of _TPACK_HEAD), cast through int to PROTO_LOGIN's
/// CLT_CMD (client to server) and SVR_CMD (server to client).
/// </summary>
public enum eExpand
{
    CMD_CM_HANDSHAKE = 1,
    CMD_SM_HANDSHAKE = 2,
    CMD_CM_LOGIN = 3,
    CMD_SM_LOGIN_RESULT = 4,
}
