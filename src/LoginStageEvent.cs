/*
 * Drives the login exchange on the client-to-main channel. RegisterNetMessage binds the handshake
 * reply and the login-result reply to handlers through EventManager. OnSendHandShake sends a
 * handshake carrying the device identifier through CommandHandler. When the handshake reply
 * arrives, OnReceiveHandShake sends the login message with the same identifier on the login
 * socket, and OnReceiveLoginResult logs success or failure from the result flag.
 */
using UnityEngine;

public class LoginStageEvent
{
    static ObjectFunctionCallback fp;
    static ObjectFunctionCallback fq;
    static ObjectFunctionCallback fr;
    static ObjectFunctionCallback fs;

    public static void RegisterNetMessage()
    {
        // The casts through int line the expanded command numbers up with the PROTO_LOGIN enums.
        // Unregister must use the same keys and handlers.
        // NetManager.Init runs again with each battle scene: the handlers of the last one go first, so each message
        // is handled once.
        UnRegisterNetMessage();
        EventManager.RegisterEventFunc(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.SVR_CMD)(int)eExpand.CMD_SM_HANDSHAKE, OnReceiveHandShake);
        EventManager.RegisterEventFunc(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.SVR_CMD)(int)eExpand.CMD_SM_LOGIN_RESULT, OnReceiveLoginResult);
    }

    public static void UnRegisterNetMessage()
    {
        EventManager.UnRegisterEventFunc(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.SVR_CMD)(int)eExpand.CMD_SM_HANDSHAKE, OnReceiveHandShake);
        EventManager.UnRegisterEventFunc(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.SVR_CMD)(int)eExpand.CMD_SM_LOGIN_RESULT, OnReceiveLoginResult);
    }

    public static void OnSendHandShake()
    {
        CGHandShake handshake = new CGHandShake();
        PROTO_LOGIN.TCM_LOGIN message = new PROTO_LOGIN.TCM_LOGIN();

        message.account = SystemInfo.deviceUniqueIdentifier;
        handshake.account = message.account;

        CommandHandler.SendMessage(handshake);
    }

    public static void OnSendLogin()
    {
        PROTO_LOGIN.TCM_LOGIN message = new PROTO_LOGIN.TCM_LOGIN();

        // The account is the device identifier, so repeated logins from one device present the
        // same account.
        message.account = SystemInfo.deviceUniqueIdentifier;


        MessageObject msg_send_login = MessageObject.New(PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN, (PROTO_LOGIN.CLT_CMD)(int)eExpand.CMD_CM_LOGIN, message);
        // This goes through GameMaster's Net on Socket_Login, while the handshake goes through
        // CommandHandler.
        GameMaster.Master.Net.Send(SocketType.Socket_Login, msg_send_login);
    }

    protected static void OnReceiveHandShake(object Msg)
    {
        MessageObject msg = (MessageObject)Msg;
        // The reply's content is not read, so any handshake reply triggers the login send.
        OnSendLogin();
    }

    protected static void OnReceiveLoginResult(object Msg)
    {
        MessageObject msg = (MessageObject)Msg;
        // The cast assumes the body arrives as TSM_LOGIN_RESULT, matching its registration in
        // GameNetProtocolDefine; any other body type throws InvalidCastException here.
        PROTO_LOGIN.TSM_LOGIN_RESULT mbody = (PROTO_LOGIN.TSM_LOGIN_RESULT)msg.Obj;

        if (mbody.result)
        {
            LogManager.Log("Login Success");
        }
        else
        {
            LogManager.LogError("Login Failed");
        }
    }
}
