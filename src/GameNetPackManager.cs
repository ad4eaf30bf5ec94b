/*
 * Builds and answers gateway control packets. SerializeGate puts a 4-byte _TPACK_HEAD (total
 * length, command type, command) in front of a struct's bytes. The two deserializers read
 * fixed-size gateway structs from a received record, and they report failure through an out flag
 * instead of throwing. GatewayCommand switches on the head's command byte. On crypto init it hands
 * the keys to the session and echoes them back. On keep-active it echoes the gate time back. On
 * keep-active result it passes the gate time to the session's heartbeat callback. Each reply goes
 * through onSendByte and is skipped when that delegate is null.
 */
using UnityEngine;
using System;

public class GameNetPackDefine
{
	/// <summary>
	/// Byte size of _TPACK_HEAD: a 2-byte ushort plus two single bytes gives 4.
	/// </summary>
	public static readonly ushort _TPACK_HEAD_Length = 4;
	/// <summary>
	/// Payload length passed to SerializeGate when sending the crypto-init result reply.
	/// </summary>
	public static readonly ushort CRYPTO_Length = 12;
	public static readonly ushort TCM_GATE_KEEPACTIVE_Length = 4;
	/// <summary>
	/// Payload length of the keep-active reply built in GatewayCommand.
	/// </summary>
	public static readonly ushort TCM_GATE_KEEPACTIVE_RESULT_Length = 4;
	/// <summary>
	/// Number of bytes decoded into TSM_GATE_INIT_CRYPTO from a received record.
	/// </summary>
	public static readonly ushort TSM_GATE_INIT_CRYPTO_Length = 8;
	/// <summary>
	/// Number of bytes decoded by DeserializeGate, which handles both keep-active and
	/// keep-active-result packets.
	/// </summary>
	public static readonly ushort TSM_GATE_KEEPACTIVE_Length = 4;
}

public static class NetGatePack
{
    #region 序列化
    /// <summary>
    /// Returns null for a null buffer or a zero length, since _nLen is unsigned and &lt;= 0 can
    /// only mean 0. Otherwise it returns head plus payload in one array. For example, a 12-byte
    /// crypto reply becomes a 16-byte packet whose usLen is 16.
    /// </summary>
    internal static byte[] SerializeGate(byte _btCmdType, byte _btCmd, System.Object _pBuffer, ulong _nLen)
    {
        if (null == _pBuffer || _nLen <= 0)
        {
            return null;
        }
        
        ulong uLen = GameNetPackDefine._TPACK_HEAD_Length + _nLen;
		_TPACK_HEAD stInPackHead = new _TPACK_HEAD ();
		stInPackHead.btCmdType = _btCmdType;
		stInPackHead.btCommand = _btCmd;
		// usLen counts the header as well as the payload, as in the layout notes above
		// _TPACK_HEAD.
		stInPackHead.usLen = (ushort)uLen;

		byte[] pHead = ByteUtil.StructToBytes(stInPackHead, GameNetPackDefine._TPACK_HEAD_Length);
        byte[] pBuffer = ByteUtil.StructToBytes(_pBuffer, (int)_nLen);
        byte[] pHeadAndData = new byte[uLen];
        // The header fills bytes 0-3 and the payload is copied in right after it, at offset
        // _TPACK_HEAD_Length.
        System.Array.Copy(pHead, 0, pHeadAndData, 0, GameNetPackDefine._TPACK_HEAD_Length);
        System.Array.Copy(pBuffer, 0, pHeadAndData, GameNetPackDefine._TPACK_HEAD_Length, (int)_nLen);

        return pHeadAndData;
    }

    #endregion
    #region 反序列化

    /// <summary>
    /// Reads TSM_GATE_KEEPACTIVE from pPackData. Any exception from the byte conversion or the cast
    /// sets success to false and returns the default struct.
    /// </summary>
    public static PROTO_GATEWAY.TSM_GATE_KEEPACTIVE DeserializeGate(PackRecord _stOutPackRecord, out bool success)
    {
        success = true;
        PROTO_GATEWAY.TSM_GATE_KEEPACTIVE keepActive = default(PROTO_GATEWAY.TSM_GATE_KEEPACTIVE);
        try
        {
            System.Object obj = ByteUtil.BytesToStuct(_stOutPackRecord.pPackData, typeof(PROTO_GATEWAY.TSM_GATE_KEEPACTIVE), GameNetPackDefine.TSM_GATE_KEEPACTIVE_Length);
            keepActive = (PROTO_GATEWAY.TSM_GATE_KEEPACTIVE)obj;
        }
        catch
        {
            success = false;
        }
        return keepActive;
    }

    /// <summary>
    /// Same pattern as DeserializeGate, but for the crypto-init struct, with
    /// TSM_GATE_INIT_CRYPTO_Length bytes.
    /// </summary>
    public static PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO DeserializeSM_GATE_INIT_CRYPTO(PackRecord _stOutPackRecord, out bool success)
    {
        success = true;
        PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO initCrypto = default(PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO);
        try
        {
            System.Object obj = ByteUtil.BytesToStuct(_stOutPackRecord.pPackData, typeof(PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO), GameNetPackDefine.TSM_GATE_INIT_CRYPTO_Length);
            initCrypto = (PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO)obj;
        }
        catch
        {
            success = false;
        }
        return initCrypto;
    }

    #endregion

    /// <summary>
    /// When true, GatewayCommand logs the incoming head and the case it takes.
    /// </summary>
    public static bool debugVerbose = false;

    /// <summary>
    /// Returns the decode outcome of the handled command. success starts false, so an unrecognised
    /// command returns false.
    /// </summary>
    public static bool GatewayCommand(Action<byte[]> onSendByte, ref _TPACK_HEAD _stOutPackHead, ref PackRecord _stOutPackRecord, NetSession Session)
    {
		byte[] buffer;
        bool success = false;
		if (debugVerbose)
			LogManager.Log ("GatewayCommand: usLen {0}\ncmdType {1}\nbtCmd {2}", _stOutPackHead.usLen, _stOutPackHead.btCmdType, _stOutPackHead.btCommand);

        // The command byte is cast straight to the enum; a value with no matching member falls
        // through to the default case.
        PROTO_GATEWAY.SM_GATE cmd = (PROTO_GATEWAY.SM_GATE)_stOutPackHead.btCommand;
        switch (cmd)
        {
		case PROTO_GATEWAY.SM_GATE.SM_GATE_INIT_CRYPTO:
			{
				if (debugVerbose)
				LogManager.Log("SM_GATE_INIT_CRYPTO");
                PROTO_GATEWAY.TSM_GATE_INIT_CRYPTO got = DeserializeSM_GATE_INIT_CRYPTO(_stOutPackRecord, out success);
                if (success)
                {
                    PROTO_GATEWAY.TCM_GATE_INIT_CRYPTO_RESULT init = new PROTO_GATEWAY.TCM_GATE_INIT_CRYPTO_RESULT();
                    init.unDecode = got.unDecode;
                    init.unEncode = got.unEncode;
                    // The client version in the reply is always 0 here.
                    init.unClientVersion = 0;
                    // With a null Session the keys are not installed, but the reply is still built
                    // and sent.
                    if (Session != null)
                    {
						Session.InitRC4(got.unDecode, got.unEncode);
                    }
                    // Replies use command type 0. Session.InitRC4 has already run above before
                    // this reply is serialized and sent.
                    buffer = NetGatePack.SerializeGate(0, (byte)PROTO_GATEWAY.CM_GATE.CM_GATE_INIT_CRYPTO_RESULT, init, GameNetPackDefine.CRYPTO_Length);
					if (onSendByte != null)
                        onSendByte(buffer);
                }
                break;
            }
        case PROTO_GATEWAY.SM_GATE.SM_GATE_KEEPACTIVE:
            {
				if (debugVerbose)
				LogManager.Log("SM_GATE_KEEPACTIVE");
                PROTO_GATEWAY.TSM_GATE_KEEPACTIVE val = DeserializeGate(_stOutPackRecord, out success);
                if (success)
                {
                    PROTO_GATEWAY.TCM_GATE_KEEPACTIVE_RESULT stActive = new PROTO_GATEWAY.TCM_GATE_KEEPACTIVE_RESULT();
                    stActive.unGateTime = val.unGateTime;
					buffer = NetGatePack.SerializeGate(0, (byte)PROTO_GATEWAY.CM_GATE.CM_GATE_KEEPACTIVE_RESULT, stActive, GameNetPackDefine.TCM_GATE_KEEPACTIVE_RESULT_Length);
					if (onSendByte != null)
                        onSendByte(buffer);
                }
                break;
            }
		case PROTO_GATEWAY.SM_GATE.SM_GATE_KEEPACTIVE_RESULT:
			{
				// This true is overwritten by DeserializeGate's out parameter on the next call.
				// The heartbeat callback runs even when decoding failed, and then it gets the
				// default struct's unGateTime.
				success = true;
				if (debugVerbose)
				LogManager.Log("SM_GATE_KEEPACTIVE_RESULT");
                Session.GatewayHeartBeatCallback(DeserializeGate(_stOutPackRecord, out success).unGateTime);
				break;
			}
        // success is still false here, so the caller sees an unknown command as a failure.
        default:
			if (debugVerbose)
			LogManager.Log("UNKNOWN GATE CMD: {0}", cmd);
            break;
        }

        return success;
    }

}
