/*
 * Protobuf serialization for the packets NetSession exchanges: a _TPACK_HEAD header followed by a
 * protobuf body. Serialize<T> writes a zeroed placeholder header into a shared MemoryStream,
 * serializes the body after it, then overwrites the placeholder with the command bytes and the
 * total length. Serialize(byte, byte) builds a header-only packet, and Deserialize<T> reads a body
 * back. ProtoObjects is created on first use and shared. The stream and STBMemory are static
 * buffers reused by every call, so a returned result shares memory with the next call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using ProtoBuf;

/// 序列化结果结构
public struct SerializeResult
{
    public byte[] Buffer;
    public int Length;

    public SerializeResult(byte[] Buff, int Len)
    {
        Buffer = Buff;
        Length = Len;
    }

    public bool IsValid()
    {
        // Valid means a non-null buffer with a nonzero length; NetEntity sends only valid results.
        return Buffer != null && Length != 0;
    }


    public static SerializeResult NULLSerializeResult = new SerializeResult(null, 0);
}

public class SerializeUtil
{
    protected static ProtoObjects sProtoObjects = null;
    /// <summary>
    /// Reset to length 0 at the start of each Serialize&lt;T&gt;; its capacity is kept.
    /// </summary>
    protected static System.IO.MemoryStream sSerializeMemory = new System.IO.MemoryStream(512);
    protected static byte[] sEmptyPackHeadBytes = null;
    /// <summary>
    /// TPACK_HEADToBytes returns this shared array, so every call overwrites the bytes returned by
    /// the previous one.
    /// </summary>
    protected static byte[] STBMemory = new byte[GameNetPackDefine._TPACK_HEAD_Length]; 
    

    public static ProtoObjects GetProtoObject()
    {
        if (sProtoObjects == null)
        {
            sProtoObjects = new ProtoObjects();
        }

        return sProtoObjects;
    }


    public static T Deserialize<T>(PackRecord pack, out bool validDeserialized) where T : ProtoBuf.IExtensible
    {
        validDeserialized = false;
        object result = null;
        // A header-only packet has no body, so this returns default with validDeserialized false.
        if (pack.pPackData == null)
        {
            return default(T);
        }
        try
        {
            using (System.IO.MemoryStream _stream = new System.IO.MemoryStream(pack.pPackData))
            {
#region 
                System.Type _type = typeof(T);

                ProtoObjects _proto = GetProtoObject();

                // Only types registered with ProtoObjects are read; others are logged and give
                // default.
                if (_proto.IsDefined(_type))
                {
                    result = _proto.Deserialize(_stream, result, _type);
                }
                else
                {
                    LogManager.LogError("[{0}] Is NOT Defined Deserialize", _type.AssemblyQualifiedName);
                    return default(T);
                }

#endregion
            }
        }
        catch (System.Exception e)
        {
            validDeserialized = false;
            LogManager.LogError("[PROTO ERROR] SerializeUtil.Deserialize<T> Failed --- {0} \n{1}\n{2}", typeof(T).ToString(), e.Message,e.StackTrace);
            return default(T);
        }

        // validDeserialized is true only when the body was read without an exception.
        validDeserialized = true;
        return (T)result;

    }


    protected static void CheckIsMainThread()
    {
    }

    /// <summary>
    /// 只有Body序列化（有空体序列化）
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_btCmdType"></param>
    /// <param name="_btCmd"></param>
    /// <param name="_pBuffer"></param>
    /// <returns></returns>
    public static SerializeResult Serialize<T>(byte _btCmdType, byte _btCmd, T _pBuffer) where T : class, ProtoBuf.IExtensible
    {
        CheckIsMainThread();

        // A null object gives an empty result, which NetEntity.SendNetMessage does not send.
        if (_pBuffer == null)
        {
            return new SerializeResult(null, 0);
        }
        // 只有Body序列化
        ProtoObjects _proto = GetProtoObject();

        byte[] _bytes = null;
        int _length = 0;

        if (_proto.IsDefined(typeof(T)))
        {
            sSerializeMemory.SetLength(0);
            sSerializeMemory.Write(GetEmptyPackHeadBytes(), 0, (int)GameNetPackDefine._TPACK_HEAD_Length);
            _proto.Serialize(sSerializeMemory, _pBuffer);

            // GetBuffer returns the stream's own array, which can be longer than Length. Only the
            // first _length bytes count, and the next Serialize<T> overwrites them, so the result
            // must be sent first.
            _bytes = sSerializeMemory.GetBuffer();
            _length = (int)sSerializeMemory.Length;
            

        }

        // An unregistered type, or a body that adds no bytes after the placeholder header, gives
        // the empty result.
        if (_bytes == null || _length <= GameNetPackDefine._TPACK_HEAD_Length)
        {
            return SerializeResult.NULLSerializeResult;
        }

        _TPACK_HEAD _tpackHeadObj = new _TPACK_HEAD();
        _tpackHeadObj.btCmdType = _btCmdType;
        _tpackHeadObj.btCommand = _btCmd;
        // usLen holds the total length including the header. The cast keeps only the low 16 bits,
        // so a packet must stay under 65536 bytes to carry its true length.
        _tpackHeadObj.usLen = (ushort)_length;

        byte[] tpackHeadObjBytes = TPACK_HEADToBytes(_tpackHeadObj);

        // Copies the real header over the zeroed placeholder at the front of the stream buffer.
        System.Array.Copy(tpackHeadObjBytes, 0, _bytes, 0, (int)GameNetPackDefine._TPACK_HEAD_Length);

        return new SerializeResult(_bytes, _length);
    }


    /// <summary>
    /// 只有Head序列化
    /// </summary>
    /// <param name="_btCmdType"></param>
    /// <param name="_btCmd"></param>
    public static SerializeResult Serialize(byte _btCmdType, byte _btCmd)
    {
        CheckIsMainThread();

        ulong _size = GameNetPackDefine._TPACK_HEAD_Length;
        _TPACK_HEAD _tpackHeadObj = new _TPACK_HEAD();
        _tpackHeadObj.btCmdType = _btCmdType;
        _tpackHeadObj.btCommand = _btCmd;
        // usLen equals the header length, so NetSession on the receiving side reads a body length
        // of 0.
        _tpackHeadObj.usLen = (ushort)_size;
        // _bytes is the shared STBMemory array, so this result is overwritten by the next header
        // conversion.
        byte[] _bytes = TPACK_HEADToBytes(_tpackHeadObj);

        return new SerializeResult(_bytes, _bytes.Length);
    }

    protected static byte[] GetEmptyPackHeadBytes()
    {
        // The zeroed placeholder header is built once and reused.
        if (sEmptyPackHeadBytes == null)
        {
            _TPACK_HEAD _tpackHeadObj = new _TPACK_HEAD();
            _tpackHeadObj.btCmdType = (byte)0;
            _tpackHeadObj.btCommand = (byte)0;
            _tpackHeadObj.usLen = (ushort)0;
            sEmptyPackHeadBytes = ByteUtil.StructToBytes(_tpackHeadObj, GameNetPackDefine._TPACK_HEAD_Length);
            
        }
        return sEmptyPackHeadBytes;
    }

    public static byte[] TPACK_HEADToBytes(object structObj)
    {
        // The struct is marshalled through unmanaged memory, which is freed before returning.
        IntPtr structPtr = Marshal.AllocHGlobal((Int32)GameNetPackDefine._TPACK_HEAD_Length);
        Marshal.StructureToPtr(structObj, structPtr, false);
        Marshal.Copy(structPtr, STBMemory, 0, (int)GameNetPackDefine._TPACK_HEAD_Length);
        Marshal.FreeHGlobal(structPtr);
        return STBMemory;
    }
}
