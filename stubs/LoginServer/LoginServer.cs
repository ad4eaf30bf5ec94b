// Stand-in for the game's login server: on 127.0.0.1 it serves clients one after another with the client's own
// protocol classes: the CGMessage handshake, the login (accepts a non-empty account), the gateway's RC4 crypto start
// and keep-alive. One line per frame read or sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class LoginServer
{
    const byte GateType = 0;
    static readonly byte MainType = (byte)PROTO_CMD_TYPE.CMD_TYPE.CHAT_TYPE_CLIENT_2_MAIN;

    readonly List<string> mLines = new List<string>();
    readonly ProtoObjects mProto = new ProtoObjects();
    readonly Random mRandom = new Random();
    bool mEcho;
    TcpListener mListener;
    Thread mThread;
    Socket mClient;
    RC4 mRc4;
    uint mDecode;
    uint mEncode;
    uint mGateTime;

    public static LoginServer Start(int port, bool echo = false)
    {
        LoginServer server = new LoginServer();
        server.mEcho = echo;
        server.mListener = new TcpListener(IPAddress.Loopback, port);
        server.mListener.Start();
        server.Print("listening on 127.0.0.1:" + port);
        server.mThread = new Thread(server.Serve);
        server.mThread.IsBackground = true;
        server.mThread.Start();
        return server;
    }

    public void Stop()
    {
        mListener.Stop();
        Socket client = mClient;
        if (client != null)
        {
            client.Close();
        }
        mThread.Join(1000);
    }

    /// <summary>
    /// The lines printed so far.
    /// </summary>
    public string[] Lines
    {
        get
        {
            lock (mLines)
            {
                return mLines.ToArray();
            }
        }
    }

    void Serve()
    {
        while (true)
        {
            try
            {
                mClient = mListener.AcceptSocket();
            }
            catch (Exception)
            {
                return;
            }
            Print("client " + mClient.RemoteEndPoint);
            try
            {
                Session();
            }
            catch (Exception e)
            {
                Print("client gone: " + e.Message);
            }
            mClient.Close();
        }
    }

    void Session()
    {
        mRc4 = new RC4();

        // The client's first frame is a CGMessage: Int16 big-endian length (with itself), command, account.
        byte[] size = Read(2);
        byte[] rest = Read(IPAddress.NetworkToHostOrder(BitConverter.ToInt16(size, 0)) - 2);
        DataStream stream = new DataStream(rest, 0, rest.Length);
        short cmd = stream.ReadInt16();
        Print("read  CG handshake " + cmd + " account \"" + stream.ReadString() + "\"");
        Send(MainType, (byte)PROTO_LOGIN.SVR_CMD.CMD_SM_HANDSHAKE, new byte[0], "CMD_SM_HANDSHAKE");

        _TPACK_HEAD head;
        byte[] body = ReadFrame(out head);
        PROTO_LOGIN.TCM_LOGIN login = (PROTO_LOGIN.TCM_LOGIN)mProto.Deserialize(new MemoryStream(body), null, typeof(PROTO_LOGIN.TCM_LOGIN));
        Print("read  " + (PROTO_LOGIN.CLT_CMD)head.btCommand + " account \"" + login.account + "\"");
        PROTO_LOGIN.TSM_LOGIN_RESULT result = new PROTO_LOGIN.TSM_LOGIN_RESULT();
        result.result = !string.IsNullOrEmpty(login.account);
        MemoryStream resultBody = new MemoryStream();
        mProto.Serialize(resultBody, result);
        Send(MainType, (byte)PROTO_LOGIN.SVR_CMD.CMD_SM_LOGIN_RESULT, resultBody.ToArray(), "CMD_SM_LOGIN_RESULT " + result.result);

        if (result.result)
        {
            // Sent in the clear; the client decrypts with unDecode and encrypts with unEncode from its next read on.
            PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO init = new PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO();
            init.unDecode = mDecode = (uint)mRandom.Next(1, int.MaxValue);
            init.unEncode = mEncode = (uint)mRandom.Next(1, int.MaxValue);
            Send(GateType, (byte)PROTO_GATEWAY.SM_GATE.SM_GATE_INIT_CRYPTO, ByteUtil.StructToBytes(init, GameNetPackDefine.TSM_GATE_INIT_CRYPTO_Length),
                "SM_GATE_INIT_CRYPTO decode " + mDecode + " encode " + mEncode);
            mRc4.Init(BitConverter.GetBytes(mEncode), 4, RC4WorkType.Rcv);
            mRc4.Init(BitConverter.GetBytes(mDecode), 4, RC4WorkType.Snd);
        }

        while (true)
        {
            body = ReadFrame(out head);
            if (head.btCmdType != GateType)
            {
                Print("read  type " + head.btCmdType + " command " + head.btCommand + " (" + body.Length + " bytes)");
                continue;
            }
            PROTO_GATEWAY.CM_GATE gate = (PROTO_GATEWAY.CM_GATE)head.btCommand;
            if (gate == PROTO_GATEWAY.CM_GATE.CM_GATE_KEEPACTIVE)
            {
                PROTO_GATEWAY.TCM_GATE_KEEPACTIVE keep = (PROTO_GATEWAY.TCM_GATE_KEEPACTIVE)ByteUtil.BytesToStuct(body, typeof(PROTO_GATEWAY.TCM_GATE_KEEPACTIVE), body.Length);
                Print("read  " + gate + " time " + keep.unClientTime);
                PROTO_GATEWAY.TSM_GATE_KEEPACTIVE answer = new PROTO_GATEWAY.TSM_GATE_KEEPACTIVE();
                answer.unGateTime = keep.unClientTime;
                Send(GateType, (byte)PROTO_GATEWAY.SM_GATE.SM_GATE_KEEPACTIVE_RESULT, ByteUtil.StructToBytes(answer, GameNetPackDefine.TSM_GATE_KEEPACTIVE_Length),
                    "SM_GATE_KEEPACTIVE_RESULT time " + answer.unGateTime);
            }
            else if (gate == PROTO_GATEWAY.CM_GATE.CM_GATE_INIT_CRYPTO_RESULT)
            {
                PROTO_GATEWAY.TCM_GATE_INIT_CRYPTO_RESULT got = (PROTO_GATEWAY.TCM_GATE_INIT_CRYPTO_RESULT)ByteUtil.BytesToStuct(body, typeof(PROTO_GATEWAY.TCM_GATE_INIT_CRYPTO_RESULT), body.Length);
                Print("read  " + gate + (got.unDecode == mDecode && got.unEncode == mEncode ? " keys match" : " keys differ"));
                PROTO_GATEWAY.TSM_GATE_KEEPACTIVE keep = new PROTO_GATEWAY.TSM_GATE_KEEPACTIVE();
                keep.unGateTime = mGateTime = (uint)mRandom.Next(1, int.MaxValue);
                Send(GateType, (byte)PROTO_GATEWAY.SM_GATE.SM_GATE_KEEPACTIVE, ByteUtil.StructToBytes(keep, GameNetPackDefine.TSM_GATE_KEEPACTIVE_Length),
                    "SM_GATE_KEEPACTIVE time " + mGateTime);
            }
            else if (gate == PROTO_GATEWAY.CM_GATE.CM_GATE_KEEPACTIVE_RESULT)
            {
                PROTO_GATEWAY.TCM_GATE_KEEPACTIVE_RESULT got = (PROTO_GATEWAY.TCM_GATE_KEEPACTIVE_RESULT)ByteUtil.BytesToStuct(body, typeof(PROTO_GATEWAY.TCM_GATE_KEEPACTIVE_RESULT), body.Length);
                Print("read  " + gate + " time " + got.unGateTime + (got.unGateTime == mGateTime ? " as sent" : " differs"));
            }
            else
            {
                Print("read  gateway command " + head.btCommand + " (" + body.Length + " bytes)");
            }
        }
    }

    byte[] ReadFrame(out _TPACK_HEAD head)
    {
        int headLength = GameNetPackDefine._TPACK_HEAD_Length;
        head = (_TPACK_HEAD)ByteUtil.BytesToStuct(Read(headLength), typeof(_TPACK_HEAD), headLength);
        return Read(head.usLen - headLength);
    }

    /// <summary>
    /// Exactly n bytes, decrypted once the crypto has started (RC4 leaves them as they are before).
    /// </summary>
    byte[] Read(int n)
    {
        byte[] data = new byte[n];
        for (int got = 0; got < n; )
        {
            int k = mClient.Receive(data, got, n - got, SocketFlags.None);
            if (k == 0)
            {
                throw new IOException("closed by the client");
            }
            got += k;
        }
        mRc4.Works(data, n, RC4WorkType.Rcv);
        return data;
    }

    void Send(byte type, byte command, byte[] body, string text)
    {
        _TPACK_HEAD head = new _TPACK_HEAD(type, command);
        head.usLen = (ushort)(head.usLen + body.Length);
        byte[] frame = new byte[head.usLen];
        Array.Copy(ByteUtil.StructToBytes(head, GameNetPackDefine._TPACK_HEAD_Length), frame, GameNetPackDefine._TPACK_HEAD_Length);
        Array.Copy(body, 0, frame, GameNetPackDefine._TPACK_HEAD_Length, body.Length);
        mRc4.Works(frame, frame.Length, RC4WorkType.Snd);
        mClient.Send(frame);
        Print("sent  " + text);
    }

    void Print(string line)
    {
        lock (mLines)
        {
            mLines.Add(line);
        }
        if (mEcho)
        {
            Console.WriteLine(line);
        }
    }
}
