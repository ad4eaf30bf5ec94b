/*
 * Declares the login protocol to GameNetProtocolManager on the client-to-main channel. It adds two
 * outgoing commands, login and handshake, and two incoming ones, login result and handshake. Login
 * and login result are bound to the TCM_LOGIN and TSM_LOGIN_RESULT body types, while both
 * handshakes are registered without a body type.
 */
using UnityGameFramework.Runtime;
using GameFramework;

public static class GameNetProtocolDefine
{

    /// <summary> 初始化游戏收发消息体系 </summary>
    public static void InitializeGameNetProtocolCM()
    {
        //登录相关的消息发送
        GameNetProtocolManager.AddSndProtocol<PROTO_LOGIN.TCM_LOGIN>(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.CLT_CMD)(int)eExpand.CMD_CM_LOGIN);
        GameNetProtocolManager.AddSndProtocol(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.CLT_CMD)(int)eExpand.CMD_CM_HANDSHAKE);

    }

    /// <summary> 处理服务器返回的消息 </summary>
    public static void InitializeGameNetProtocolSM()
    {
        //登录相关的消息回应
        GameNetProtocolManager.AddRcvProtocol<PROTO_LOGIN.TSM_LOGIN_RESULT>(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.SVR_CMD)(int)eExpand.CMD_SM_LOGIN_RESULT);
        GameNetProtocolManager.AddRcvProtocol(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.SVR_CMD)(int)eExpand.CMD_SM_HANDSHAKE);

    }
}
