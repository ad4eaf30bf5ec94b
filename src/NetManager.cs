/*
 * Wraps a NetEntity and forwards connect, disconnect, send and per-frame update calls to it. Init
 * sets up the entity, registers the client and server message protocols and the login, depot and
 * arena message handlers, then connects the login socket. A successful connection logs the local
 * endpoint and sends the handshake; a failed one only logs.
 */
using UnityEngine;

public class NetManager
{
    public NetEntity _netImpl;

    public NetManager()
    {
        _netImpl = new NetEntity();
    }
    /// <summary>
    /// Protocols and handlers are registered before ConnectLogin opens the socket, so they exist
    /// before any login traffic arrives.
    /// </summary>
    public void Init()
    {
        _netImpl.Init();

        //---注册消息协议
        GameNetProtocolDefine.InitializeGameNetProtocolCM();
        GameNetProtocolDefine.InitializeGameNetProtocolSM();

        //---全局消息
        LoginStageEvent.RegisterNetMessage();
        DepotStageEvent.RegisterNetMessage();
        ArenaStageEvent.RegisterNetMessage();

        //-----连接登陆
        ConnectLogin();
    }

    public static string LoginIp = "203.0.113.86";
    public static int LoginPort = 8084;

    public void Connect(SocketType InSocketType, string IP, int Port, ObjectFunctionCallback FailedCallback, ObjectFunctionCallback SuccessCallback)
    {
        _netImpl.ConnectTo(InSocketType, IP, Port, FailedCallback, SuccessCallback);
    }

    public void DisConnect(SocketType InSocketType)
    {
        _netImpl.Disconnect(InSocketType);
    }

    public void Send(SocketType InSocketType, MessageObject Msg)
    {
        _netImpl.SendNetMessage(InSocketType, Msg);
    }

    public void Update()
    {
        _netImpl.Update();
    }

    // 连接登陆服务器
    public void ConnectLogin()
    {
        Connect(SocketType.Socket_Login, LoginIp, LoginPort, OnConnectLoginServerFailed, OnConnectLoginServerSuccessed);
    }

    protected static void OnConnectLoginServerSuccessed(object Obj)
    {
        // Obj is cast directly to NetSession; any other type throws InvalidCastException.
        NetSession InNetSession = (NetSession)Obj;

        LogManager.LogWarning("[NetSession] Connect To {0} Successed...", InNetSession.GetLocalPoint());
        //手动发送握手消息
        LoginStageEvent.OnSendHandShake();
    }

    protected static void OnConnectLoginServerFailed(object Obj)
    {
        NetSession InNetSession = (NetSession)Obj;

        LogManager.LogWarning("[NetSession] Connect To {0} Failed...", InNetSession.GetLocalPoint());
    }

    public void SendMessage(byte[] data)
    {
        _netImpl.SendMessage(data);
    }
}
