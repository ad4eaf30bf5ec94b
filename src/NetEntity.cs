/*
 * Keeps one NetSession per SocketType and drives the sessions from the main thread. ConnectTo
 * creates a session and records it both in the type-keyed map and in the update list. Update,
 * called once per frame, ticks live sessions, then collects closed ones, fires their disconnect
 * callbacks and drops them from both collections. Outgoing messages are serialized through
 * GameNetProtocolManager and written to the session mapped to their type, and incoming messages
 * reach EventManager through ProcessMessage.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;

public class NetEntity 
{
    #region Static Func
    protected static List<MessageObject> mReceivedRecords = new List<MessageObject>(128);
    #endregion

    /// <summary>
    /// 网络连接
    /// </summary>
    protected Dictionary<int, NetSession> mSocketMapping = new Dictionary<int, NetSession>();

    /// <summary>
    /// Every session created by ConnectTo. A session stays in this list until Update finds it not
    /// connected, even after ConnectTo has replaced its map entry.
    /// </summary>
    protected List<NetSession> mSockets = new List<NetSession>();
    /// <summary>
    /// Scratch list that Update fills during its scan and clears at the end, so sessions are not
    /// removed from mSockets while that list is being walked.
    /// </summary>
    protected List<NetSession> mDisconnectSession = new List<NetSession>();

    public static string ArenaIP = "192.168.1.107";
    public static int ArenaPort = 8000;

    public NetEntity()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {

    }

    

    /// <summary>
    /// 获取本机IPv4地址
    /// </summary>
    /// <returns></returns>
    public static string GetLocalIP()
    {
        string localip = string.Empty;
        IPAddress[] addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
        foreach (IPAddress connection in addresses)
        {
            // Compares the enum's name, so only IPv4 entries match. Each later match overwrites
            // the earlier one, so the result is the last IPv4 address in the host list, or an
            // empty string if there is none.
            if (connection.AddressFamily.ToString() == "InterNetwork")
            {
                localip = connection.ToString();
            }
        }
        return localip;
    }

    /// <summary>
    /// 连接指定服务器
    /// </summary>
    /// <param name="IP"></param>
    /// <param name="Port"></param>
    /// <returns></returns>
    public void ConnectTo(SocketType InSocketType, string IP, int Port, ObjectFunctionCallback FailedCallback, ObjectFunctionCallback SuccessCallback)
    {
        // A session for this type that is connected or still connecting turns the call into a
        // no-op. A disconnected one is only unmapped here; Update removes it from mSockets later.
        if (mSocketMapping.ContainsKey((int)InSocketType))
        {
            if (mSocketMapping[(int)InSocketType].IsConnected)
            {
                return;
            }
            else
            {
                mSocketMapping.Remove((int)InSocketType);
            }

        }

        Debug.LogWarningFormat("[Net Connet] Connect --- {0} : {1} - {2}", InSocketType.ToString(), IP,Port);

        // FailedCallback becomes the session's disconnect callback. Update fires it through
        // OnDisconnect once the session stops being connected.
        NetSession _netSession = new NetSession(IP, Port, InSocketType, SuccessCallback, FailedCallback);
        mSocketMapping.Add((int)InSocketType, _netSession);

        mSockets.Add(_netSession);
    }

    /// <summary>
    /// 断开连接
    /// </summary>
    /// <param name="InSocketType"></param>
    public void Disconnect(SocketType InSocketType)
    {
        if (mSocketMapping.ContainsKey((int)InSocketType))
        {
            NetSession mNetSession = mSocketMapping[(int)InSocketType];
            if (mNetSession.IsConnected)
            {
                Debug.LogWarningFormat("[Net Connet] Disconnect --- {0}", InSocketType.ToString());
                // This only closes the socket and marks the session Disconnected. The next Update
                // sees that, fires the disconnect callback and removes the session.
                mNetSession.Disconnect();
            }
        }
    }

    /// <summary>
    /// 发送信息
    /// </summary>
    /// <param name="InSocketType"></param>
    /// <param name="Msg"></param>
    public void SendNetMessage(SocketType InSocketType,MessageObject Msg)
    {
        if (mSocketMapping.ContainsKey((int)InSocketType))
        {
            // Msg is released in every case, including when no session is mapped or serialization
            // gives an empty result, so callers must not use it after this call.
            SerializeResult _result = GameNetProtocolManager.SerializeMessageObject(Msg);
            
            if (_result.IsValid())
            {
                mSocketMapping[(int)InSocketType].Send(_result.Buffer, _result.Length);
            }
        }
        
        Msg.ReleaseObject();
    }

    public string GetSocketInfo(SocketType InSocketType)
    {
        if (mSocketMapping.ContainsKey((int)InSocketType))
        {
            return mSocketMapping[(int)InSocketType].GetLocalPoint();
        }

        return "Socket NULL";
    }

    public bool IsSocketConnected(SocketType InSocketType)
    {
        if (mSocketMapping.ContainsKey((int)InSocketType))
        {
            return mSocketMapping[(int)InSocketType].IsConnected;
        }

        return false;
    }
    #region Util

    /// <summary>
    /// 自动分发消息
    /// </summary>
    /// <param name="Msg"></param>
    public static void ProcessMessage(MessageObject Msg)
    {
        EventManager.ProcessMessage(Msg);
    }
    #endregion

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
       // IsConnected is also true while a session is still connecting, so pending sessions are
       // ticked too. A session that is neither connected nor connecting gets its OnDisconnect run
       // here, on the main thread, and is queued for removal.
       for (int i = 0; i < mSockets.Count; ++i)
       {
            if (mSockets[i].IsConnected)
            {
                mSockets[i].Update();
            }
            else
            {
                mDisconnectSession.Add(mSockets[i]);
                mSockets[i].OnDisconnect();
            }
       }

        if (mDisconnectSession.Count > 0)
        {
            for (int i = 0; i < mDisconnectSession.Count; i++)
            {
                // ConnectTo may already have mapped a new session to this type: only this session's entry goes.
                NetSession _mapped;
                if (mSocketMapping.TryGetValue((int)mDisconnectSession[i].NetSocketType, out _mapped) && _mapped == mDisconnectSession[i])
                {
                    mSocketMapping.Remove((int)mDisconnectSession[i].NetSocketType);
                }
                mSockets.Remove(mDisconnectSession[i]);
            }

            mDisconnectSession.Clear();
        }
    }

    
    public void SendMessage(byte[] data)
    {
        // The indexer throws KeyNotFoundException if no Socket_Login session is mapped. Send
        // encrypts data in place, so the caller's array holds ciphertext afterwards.
        mSocketMapping[(int)SocketType.Socket_Login].Send(data, data.Length);
    }
}
