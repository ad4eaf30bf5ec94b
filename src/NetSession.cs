/*
 * Wraps one asynchronous TCP connection to a game server. The constructor starts BeginConnect.
 * OnConnect and OnReceive run on socket threads: they decrypt the incoming bytes, add them to
 * mReceiveBuffer, cut them into packets using the length in a _TPACK_HEAD header, and queue the
 * deserialized MessageObjects under lock(this). Update, called by NetEntity on the main thread,
 * fires the one-time success callback, passes the queued messages to NetEntity.ProcessMessage and
 * drives the gateway heartbeat. Traffic in each direction goes through its own RC4 keystream,
 * which leaves bytes untouched until InitRC4 sets keys; once keys are set, each byte must pass
 * through exactly once and in wire order.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;


public class NetSession 
{
    #region Socket/Session 相关
    /// <summary>
    /// 该网络连接.
    /// </summary>
    private Socket mSocket = null;
    /// <summary>
    /// 接收消息缓冲区.
    /// </summary>
    private List<byte> mReceiveBuffer = new List<byte>(1024);

    /// <summary>
    /// 连接成功回调
    /// </summary>
    protected ObjectFunctionCallback SuccessCallback;

    #endregion

    
    #region 接受消息buffer相关成员变量
    /// <summary>
    /// Fixed 1024-byte target of every BeginReceive. Each completed read is copied out of it before
    /// the next read is posted.
    /// </summary>
    private byte[] mDataBuffer;
    /// <summary>
    /// Resized to the length of each read, so it holds exactly the bytes just received when they
    /// are decrypted and appended.
    /// </summary>
    private byte[] mPackBuffer;
    /// <summary>
    /// Reused for every header parsed in HandlePackage.
    /// </summary>
    protected byte[] HeadBuffer = new byte[GameNetPackDefine._TPACK_HEAD_Length];
    /// <summary>
    /// While this is true, OnDisconnect skips the disconnect callback. Reset clears it.
    /// </summary>
    private bool mIsTriggerDisconnectCallback = false;
    private ObjectFunctionCallback mDisconnectCallback;
    /// <summary>
    /// Filled on the receive thread and emptied in Update on the main thread; both sides take
    /// lock(this).
    /// </summary>
    protected Collections.FLinkedList<MessageObject> MessageQueue = new Collections.FLinkedList<MessageObject>();
    private Collections.FLinkedList<byte[]> mSendBuffer = new Collections.FLinkedList<byte[]>();
    public RC4 rc4 = new RC4();
    #endregion

    #region ping时间相关

    /// <summary>
    /// ConnectTime is the gap between BeginConnectTime and EndConnectTime. EndConnectTime is also
    /// the zero point of ConnectedTimeMilliseconds, the clock used for heartbeats.
    /// </summary>
    protected DateTime BeginConnectTime;
    protected DateTime EndConnectTime;
    /// <summary>
    /// Set by InitKeepActive once RC4 keys are in place; cleared on connect and on Disconnect.
    /// </summary>
    private bool mIsStartSendHeartBeat = false;
    private float mHeartBeatTimer = 0;
    public const int MAX_DELAY_TIME_COUNT = 3;
    /// <summary>
    /// Half the measured heartbeat round trip, in milliseconds.
    /// </summary>
    protected UInt32 DelayTime = 0;
    /// <summary>
    /// True from sending a heartbeat until GatewayHeartBeatCallback runs. Meanwhile no new
    /// heartbeat is sent, and Update keeps DelayTime growing with the wait.
    /// </summary>
    private bool mKeepIsSending = false;
    private UInt32 mKeepSendingTime = 0;
    #endregion

    /// <summary>
    /// Disconnect(false) clears this, and OnDisconnect then skips the callback.
    /// </summary>
    private bool mIsExecuteOnDisConnect = true;

    protected string mLocalPointDesc = string.Empty;

    /// <summary>
    /// Seconds between heartbeats, compared against the sum of Time.deltaTime.
    /// </summary>
    private float mKeepInterval = 1;

    private SessionState mSessionState = SessionState.Disconnected;

    public NetSession(string ip,int port,SocketType InType,ObjectFunctionCallback successCallback,ObjectFunctionCallback disconnectCallback )
    {
        // Reset nulls both callbacks, so it has to run before they are assigned.
        Reset();

        mDisconnectCallback = disconnectCallback;
        SuccessCallback = successCallback;
        // SocketHelper.GetKey uses IPAddress.Parse, which throws for a host name, so ip must be a
        // numeric address.
        ConnectKey = SocketHelper.GetKey(ip, port);
        NetSocketType = InType;
        InitSocket(ip, port);

        

    }

    #region Socket send/rec相关
    public SocketType NetSocketType { get; set; }


    public bool IsValid()
    {
        // Connecting counts as valid, so IsConnected is true while the connect is still pending.
        return (mSessionState == SessionState.Connected || mSessionState == SessionState.Connecting);
    }

    public ulong ConnectKey { get; set; }

    /// <summary>
    /// session是否已经连接
    /// </summary>
    public bool IsConnected
    {
        get
        {
            return IsValid();
        }
    }

    public SessionState CurrentState
    {
        get { return mSessionState; }
        set { mSessionState = value; }
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    private void Reset()
    {
        mDisconnectCallback = null;
        SuccessCallback = null;
        mIsTriggerDisconnectCallback = false;
        if (rc4 != null)
        {
            rc4.Reset();
        }
        
        mReceiveBuffer.Clear();
        mSendBuffer.Clear();
        this.CurrentState = SessionState.Disconnected;
        mDataBuffer = new byte[1024];
        mPackBuffer = new byte[1024];
        mIsExecuteOnDisConnect = true;
    }

    /// <summary>
    /// 创建Socket
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    /// <returns></returns>
    public void InitSocket(string ip,int port)
    {
        string newOnServerIp = string.Empty;
        System.Net.Sockets.AddressFamily mAddressFamily = AddressFamily.InterNetwork;


        // For an ordinary address, GetIPv6 tags the host ipv4, so the family stays InterNetwork.
        GetIPType(ip, out newOnServerIp, out mAddressFamily);

        mSocket = new Socket(mAddressFamily, System.Net.Sockets.SocketType.Stream, ProtocolType.Tcp);
        // Nagle's delay is off so small packets such as heartbeats leave at once; TCP keep-alive
        // is on.
        mSocket.NoDelay = true;
        mSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
        mSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);

        // Set before BeginConnect because OnConnect can run on another thread right away and set
        // Connected; writing Connecting afterwards could overwrite that.
        this.CurrentState = SessionState.Connecting;
        mSocket.BeginConnect(ip, port, OnConnect, mSocket);
        BeginConnectTime = DateTime.Now;

        
    }



    /// <summary>
    /// 尝试连接后的回调函数
    /// </summary>
    /// <param name="ar"></param>
    private void OnConnect(IAsyncResult ar)
    {
        // IsCompleted is checked before EndConnect; when it is false the callback does nothing.
        if (ar.IsCompleted)
        {
            try
            {
                mSocket.EndConnect(ar);
                EndConnectTime = System.DateTime.Now;
                mIsStartSendHeartBeat = false;
                
                this.CurrentState = SessionState.Connected;
                // The first read is posted only after the state is Connected. Each later read is
                // posted by OnReceive itself.
                mSocket.BeginReceive(mDataBuffer, 0, mDataBuffer.Length, SocketFlags.None, OnReceive, mSocket);
            }
            catch (SocketException e)
            {
                // These codes are only logged. Any other socket error closes the session through
                // Disconnect, and NetEntity removes it on its next Update.
                if (e.SocketErrorCode == SocketError.WouldBlock || e.SocketErrorCode == SocketError.IOPending || e.SocketErrorCode == SocketError.NoBufferSpaceAvailable)
                {
                    LogManager.LogError("[SocketException Error] 2. Receive Data Failed...\n{0}", e.Message);
                }
                else
                {
                    Disconnect();
                }
            }
            catch (Exception e)
            {
                // A failure other than a socket error marks the session Disconnected without
                // closing the socket.
                this.CurrentState = SessionState.Disconnected;
                LogManager.LogError("Error In NetSession OnConnect {0}", e.ToString());
            }
        }
    }


    /// <summary>
    /// 接收到网络数据后，先缓存在接收缓冲区中，等待分包解析。     
    /// </summary>
    /// <param name="ar"></param>
    private void OnReceive(IAsyncResult ar)
    {
        if (ar.IsCompleted)
        {
            try
            {
                int length = mSocket.EndReceive(ar);
                // A zero-byte read means the peer closed the connection.
                if (length == 0)
                {
                    Disconnect();
                    return;
                }

                // Array.Resize gives a new array of exactly this read's length, so AddRange
                // appends only the new bytes.
                Array.Resize(ref mPackBuffer, length);
                Array.Copy(mDataBuffer, 0, mPackBuffer, 0, length);

                // Bytes are decrypted in arrival order before they are split into packets. The RC4
                // position advances with every byte, so the keystream stays in step across packet
                // boundaries and partial reads.
                ApplyRc4Receive(mPackBuffer, length);
                mReceiveBuffer.AddRange(mPackBuffer);
                // Parses as many complete packets as the buffer now holds; an incomplete tail
                // waits for later reads.
                HandlePackage();
                // The next read is posted only after parsing, so reads are handled one at a time
                // and in order.
                mSocket.BeginReceive(mDataBuffer, 0, mDataBuffer.Length, SocketFlags.None, OnReceive, mSocket);
            }
            catch (SocketException e)
            {
                if (e.SocketErrorCode == SocketError.WouldBlock || e.SocketErrorCode == SocketError.IOPending || e.SocketErrorCode == SocketError.NoBufferSpaceAvailable)
                {
                    LogManager.LogError("[SocketException Error] 2. Receive Data Failed...\n{0}", e.Message);
                }
                else
                {
                    Disconnect();
                }
            }
            catch(Exception e)
            {
                LogManager.LogWarning(" Exception in NetSession OnReceive {0}", e.ToString());
                // The failed packet is dropped; the session goes on receiving unless its socket is shut.
                if (mSocket.Connected)
                {
                    mSocket.BeginReceive(mDataBuffer, 0, mDataBuffer.Length, SocketFlags.None, OnReceive, mSocket);
                }
            }
        }
    }


    /// <summary>
    /// 分包解析
    /// </summary>
    private void HandlePackage()
    {
        // With fewer bytes than a header, nothing is parsed until more data arrives.
        if (mReceiveBuffer.Count >= GameNetPackDefine._TPACK_HEAD_Length)
        {
            //bytes数组就是要转换为结构类型的字节数组
            HeadBuffer[0] = mReceiveBuffer[0];
            HeadBuffer[1] = mReceiveBuffer[1];
            HeadBuffer[2] = mReceiveBuffer[2];
            HeadBuffer[3] = mReceiveBuffer[3];

            // usLen counts header plus body. For example, with a 4-byte header, usLen 10 gives len
            // 6, and the packet is cut only once 10 bytes are buffered.
            _TPACK_HEAD obj = (_TPACK_HEAD)ByteUtil.BytesToStuct(HeadBuffer, typeof(_TPACK_HEAD), GameNetPackDefine._TPACK_HEAD_Length);
            UInt64 len = (UInt64)(obj.usLen - GameNetPackDefine._TPACK_HEAD_Length);
            
            // A header-only packet is passed on with a null body.
            if (len == 0)
            {
                mReceiveBuffer.RemoveRange(0, (int)GameNetPackDefine._TPACK_HEAD_Length);
                PackRecord pack = new PackRecord();
                pack.nPackLen = 0;
                pack.pPackData = null;

                this.HandlePackage(obj, pack);
                // Each complete packet recurses once to parse the next, so the recursion depth
                // grows with the number of packets buffered in one read.
                this.HandlePackage();
            }
            else if ((UInt64)mReceiveBuffer.Count >= obj.usLen)
            {
                byte[] byteArrayBuffer = new byte[len];
                // Copies the body that follows the header, then removes the whole packet, header
                // included, from the front.
                mReceiveBuffer.CopyTo((int)GameNetPackDefine._TPACK_HEAD_Length, byteArrayBuffer, 0, byteArrayBuffer.Length);
                mReceiveBuffer.RemoveRange(0, (int)obj.usLen);
                PackRecord pack = new PackRecord();
                pack.nPackLen = len;
                pack.pPackData = byteArrayBuffer;

                this.HandlePackage(obj, pack);

                this.HandlePackage();
            }
        }
        
    }

    /// <summary>
    /// 解析消息包
    /// </summary>
    /// <param name="headObj">包头部结构信息</param>
    /// <param name="packRecordObj">包体结合信息</param>
    private void HandlePackage(_TPACK_HEAD headObj, PackRecord packRecordObj)
    {
       
        // Packets that do not deserialize to a MessageObject fall through to the gateway branch or
        // are logged.
        MessageObject Msg = GameNetProtocolManager.DeserializeMessageObject(headObj, packRecordObj);
        if (Msg != null)
        {
            // Shares the lock with Update, which empties the queue on the main thread.
            lock (this)
            {
                MessageQueue.AddLast(Msg);
            }

            return;
        }

        // Command type 0 is handled as a gateway command. Its replies go out through Send on this
        // receive thread, which is why Send takes the lock.
        if (headObj.btCmdType == (byte)0)
        {
            NetGatePack.GatewayCommand((Action<byte[]>)((data) => { Send(data, data.Length); }), ref headObj, ref packRecordObj, this);
        }
        else
        {
            LogManager.LogError("Message Type is NOT Registed [CMD Type = {0} Commond = {1}]  {2}", (object)headObj.btCmdType, (object)headObj.btCommand, GetLocalPoint());
        }
    }


    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="sendBuffer"></param>
    /// <param name="bufferLength"></param>
    public bool Send(byte[] sendBuffer, int bufferLength)
    {
        // RC4 发送过滤

        // The main thread and the receive thread (gateway replies) both send: the send cipher and the socket are
        // taken by one at a time.
        lock (this)
        {
            // The cipher runs in place: the caller's array holds ciphertext afterwards and must
            // not be sent again. The method returns true unless mSocket.Send throws.
            ApplyRc4Send(sendBuffer, bufferLength);
            mSocket.Send(sendBuffer, bufferLength, SocketFlags.None);
        }
        return true;
    }

    /// <summary>
    /// 初始化AC加密RC4
    /// </summary>
    /// <param name="recKey"></param>
    /// <param name="sendKey"></param>
    public void InitRC4(UInt32 recKey, UInt32 sendKey)
    {
        // Two zero keys leave the cipher and heartbeat state unchanged.
        if (recKey == 0 && sendKey == 0)
            return;

        lock (this)
        {
            rc4.Reset();

            // BitConverter gives the 4 key bytes in the machine's byte order.
            byte[] _recBytes = BitConverter.GetBytes(recKey);
            byte[] _sendBytes = BitConverter.GetBytes(sendKey);

            rc4.Init(_recBytes, 4, RC4WorkType.Rcv);
            rc4.Init(_sendBytes, 4, RC4WorkType.Snd);

            // Heartbeats start only here, after keys are set, so every heartbeat goes out
            // encrypted.
            InitKeepActive();
        }
    }

    /// <summary>
    /// 对接收到的消息进行RC4加密
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="bufferLength"></param>
    public void ApplyRc4Receive(byte[] dataBuffer, int bufferLength)
    {
        // Does nothing and returns false while the receive key is not set.
        rc4.Works(dataBuffer, bufferLength, RC4WorkType.Rcv);
    }

    /// <summary>
    /// 对发送的消息进行RC4加密
    /// </summary>
    /// <param name="dataBuffer"></param>
    /// <param name="bufferLength"></param>
    public void ApplyRc4Send(byte[] dataBuffer, int bufferLength)
    {
        rc4.Works(dataBuffer, bufferLength, RC4WorkType.Snd);
    }

    

    /// <summary>
    /// 断开连接
    /// </summary>
    public void Disconnect(bool isExecuteOnDisConnect = true)
    {
        mIsStartSendHeartBeat = false;
        mIsExecuteOnDisConnect = isExecuteOnDisConnect;
        // Shutdown is attempted only on a connected socket; errors from it or from Close are
        // ignored.
        if (this.CurrentState == SessionState.Connected)
        {
            try
            {
                mSocket.Shutdown(SocketShutdown.Both);
                mSocket.Close();
            }
            catch
            {

            }
        }
        else
        {
            // Not connected (yet): nothing to shut down, but the socket is released.
            mSocket.Close();
        }

        // NetEntity.Update watches for this state: IsConnected becomes false, so OnDisconnect runs
        // and the session is removed.
        this.CurrentState = SessionState.Disconnected;
        // Both directions go back to passing bytes through unchanged.
        rc4.Reset();
    }

    public void OnDisconnect()
    {
        if (mIsExecuteOnDisConnect)
        {
            if (!mIsTriggerDisconnectCallback && mDisconnectCallback != null)
            {
                mDisconnectCallback(this);
            }
        }
            
        
    }

    #endregion

    public static string GetIPv6(string mHost)
    {
        // Adds an ipv4 tag to the host for GetIPType to split; no lookup is done.
        return mHost + "&&ipv4";
    }

    /// <summary>
    /// 获取网络地址类型
    /// </summary>
    /// <param name="serverIp">原始IP地址</param>
    /// <param name="newServerIp">新IP地址</param>
    /// <param name="mIPType">网络类型</param>
    private void GetIPType(String serverIp, out String newServerIp, out AddressFamily mIPType)
    {
        mIPType = System.Net.Sockets.AddressFamily.InterNetwork;
        newServerIp = serverIp;
        try
        {
            string mIPv6 = GetIPv6(serverIp);
            if (!String.IsNullOrEmpty(mIPv6))
            {
                // Regex.Split on the literal "&&" separates the host from its type tag.
                string[] mStrTemp = Regex.Split(mIPv6, "&&");
                if (mStrTemp != null && mStrTemp.Length >= 2)
                {
                    string type = mStrTemp[1];
                    if (type == "ipv6")
                    {
                        newServerIp = mStrTemp[0];
                        mIPType = System.Net.Sockets.AddressFamily.InterNetworkV6;
                    }
                }
            }
        }
        catch (Exception e)
        {
            LogManager.LogWarning(" GetIPType Exception : {0}", e.ToString());
        }
    }

    
    /// <summary>
    /// 刷新
    /// </summary>
    public void Update()
    {
        // Picks up a connection that the socket reports as dropped while the state still says
        // Connected.
        if (mSocket != null && this.CurrentState == SessionState.Connected && !mSocket.Connected)
        {
            this.CurrentState = SessionState.Disconnected;
        }


        if (this.CurrentState != SessionState.Connected)
        {
            return;
        }

        // The connect callback comes on a socket thread, possibly before NetEntity has put this session in its map:
        // the success callback runs here instead, on the main thread, once.
        if (SuccessCallback != null)
        {
            SuccessCallback(this);
            // Cleared after the first call, so the success callback fires only once.
            SuccessCallback = null;
        }

        lock (this)
        {

            // The whole queue is handled inside the lock, so the receive thread waits while the
            // messages are processed.
            while (MessageQueue.Count > 0)
            {
                MessageObject _MsgObj = MessageQueue.First.Value;
                NetEntity.ProcessMessage(_MsgObj);
                MessageQueue.RemoveFirst();
            }

        }

        if (mKeepIsSending)
        {
            // While a reply is outstanding, DelayTime grows with the wait. For example, a
            // heartbeat sent at 5000 ms read at 5400 ms gives 200.
            DelayTime = (ConnectedTimeMilliseconds - mKeepSendingTime) / 2;
        }

        if (mIsStartSendHeartBeat && !mKeepIsSending)
        {
            // With mKeepInterval at 1, at most one heartbeat goes out per second, and only after
            // the previous one was answered.
            mHeartBeatTimer += Time.deltaTime;
            if (mHeartBeatTimer >= this.mKeepInterval)
            {
                SendHeartBeatTime();
                mHeartBeatTimer = 0;
            }
        }

    }

    /// <summary>
    /// 返回本机地址
    /// </summary>
    /// <returns></returns>
    public string GetLocalPoint()
    {
        try
        {
            if (mSocket != null && mSocket.Connected)
            {
                // The local endpoint text is read once and cached for later calls.
                if (string.IsNullOrEmpty(mLocalPointDesc))
                {
                    if (mSocket.LocalEndPoint != null)
                    {
                        mLocalPointDesc = mSocket.LocalEndPoint.ToString();
                    }
                }

                return mLocalPointDesc;
            }

            // Returned when the socket is null or not connected.
            return "GameSocket Socket is null";
        }
        catch
        {

        }

        // Returned only when reading the endpoint throws.
        return string.Empty;

    }


    /// <summary>
    /// 连接服务器花费的时间（秒）
    /// </summary>
    public float ConnectTime
    {
        // For example, a 250 ms connect gives 0.25.
        get { return (float)EndConnectTime.Subtract(BeginConnectTime).TotalMilliseconds / 1000; }
    }

    private UInt32 ConnectedTimeMilliseconds
    {
        get
        {
            // Milliseconds since the connection completed; heartbeat timestamps and DelayTime use
            // this clock.
            return Convert.ToUInt32(System.DateTime.Now.Subtract(EndConnectTime).TotalMilliseconds);
        }
    }

    /// <summary>
    /// 初始化心跳发送
    /// </summary>
    private void InitKeepActive()
    {
        mIsStartSendHeartBeat = true;
        mHeartBeatTimer = 0;
        SendHeartBeatTime();
    }

    private void SendHeartBeatTime()
    {
        PROTO_GATEWAY.TCM_GATE_KEEPACTIVE _gateKeep = new PROTO_GATEWAY.TCM_GATE_KEEPACTIVE();
        // GatewayHeartBeatCallback subtracts the time it is given from this clock, so the reply is
        // expected to carry this value back.
        _gateKeep.unClientTime = ConnectedTimeMilliseconds;
        byte[] bytes = NetGatePack.SerializeGate(0, (byte)PROTO_GATEWAY.CM_GATE.CM_GATE_KEEPACTIVE, _gateKeep, GameNetPackDefine.TCM_GATE_KEEPACTIVE_Length);
        mKeepSendingTime = ConnectedTimeMilliseconds;
        mKeepIsSending = true;
        Send(bytes, bytes.Length);

    }

    public void GatewayHeartBeatCallback(UInt32 time)
    {
        // Half the round trip. For example, a stamp of 12000 answered at 12080 gives 40 ms.
        DelayTime = (ConnectedTimeMilliseconds - time) / 2;
  
        mKeepIsSending = false;

    }

}
