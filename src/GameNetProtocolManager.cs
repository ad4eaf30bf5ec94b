/*
 * Keeps two static tables that map a (command type, command id) pair to a handler: one decodes
 * incoming packets and one encodes outgoing messages. The Add methods register entries, and
 * registering the same pair again replaces the old entry. DeserializeMessageObject turns a
 * received head and record into a MessageObject with its decoded body, or with no body.
 * SerializeMessageObject turns a MessageObject into a SerializeResult. The tables start empty and
 * are shared process-wide, so protocols must be registered before traffic is handled. Unregistered
 * pairs give null or SerializeResult.NULLSerializeResult.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

public class GameNetProtocolManager
{
    /// <summary>
    /// When true, receive-protocol registrations are logged.
    /// </summary>
    protected static bool SHOW_DEBUG = false;
    /// <summary>
    /// A private constructor: every member is static and the class is only used through those.
    /// </summary>
    private GameNetProtocolManager() {
	}

	/// <summary>
	/// Packs the two bytes into one table key as typeId * 255 + cmdId. For example, type 2 and
	/// command 3 give 513.
	/// </summary>
	protected static int GetUniqueId(byte typeId, byte cmdId) { 
		return typeId * 255 + cmdId;
	}

	/// <summary>
	/// A null value marks a registered message that carries no body; DeserializeMessageObject then
	/// returns a body-less MessageObject.
	/// </summary>
	protected static Dictionary<int, Func<_TPACK_HEAD, PackRecord, MessageObject>> mRcvProtocolMapping = new Dictionary<int, Func<_TPACK_HEAD, PackRecord, MessageObject>>();
	protected static Dictionary<int, Func<MessageObject, byte, byte, SerializeResult>> mSndProtocolMapping = new Dictionary<int, Func<MessageObject, byte, byte, SerializeResult>>();

	/// <summary>
	/// cmdType and cmdId are usually enum values or ints. For an int or an int-backed enum,
	/// GetHashCode returns the numeric value, which is then cut to a byte to match the single-byte
	/// fields of _TPACK_HEAD.
	/// </summary>
	public static void AddRcvProtocol(object cmdType, object cmdId) {
        if (SHOW_DEBUG)
        {
            LogManager.Log("AddRcvProtocol {0} {1}", cmdType, cmdId);
        }
		int uniqueId = GetUniqueId((byte)cmdType.GetHashCode(), (byte)cmdId.GetHashCode());
		// Remove then Add lets a repeated registration replace the old entry instead of throwing
		// on a duplicate key.
		if (mRcvProtocolMapping.ContainsKey(uniqueId))
			mRcvProtocolMapping.Remove(uniqueId);
		mRcvProtocolMapping.Add(uniqueId, null);
	}

    public static void AddRcvProtocol<T>(object cmdType, object cmdId) where T : IExtensible
    {
        if (SHOW_DEBUG)
        {
            LogManager.Log("AddRcvProtocol {0} {1} {2}", cmdType, cmdId, typeof(T).AssemblyQualifiedName);
        }
		int uniqueId = GetUniqueId((byte)cmdType.GetHashCode(), (byte)cmdId.GetHashCode());
		if (mRcvProtocolMapping.ContainsKey(uniqueId))
			mRcvProtocolMapping.Remove(uniqueId);
		// Binds the generic decoder for T, so this pair's payload is decoded as T.
		mRcvProtocolMapping.Add(uniqueId, DeserializeMsg<T>);
	}

	public static void AddSndProtocol(object cmdType, object cmd) {
		int uniqueId = GetUniqueId((byte)cmdType.GetHashCode(), (byte)cmd.GetHashCode());
		if (mSndProtocolMapping.ContainsKey(uniqueId))
			mSndProtocolMapping.Remove(uniqueId);
		// The non-generic SerializeMsg calls the body-less SerializeUtil.Serialize overload, so
		// only the command pair is encoded.
		mSndProtocolMapping.Add(uniqueId, SerializeMsg);
	}

	public static void AddSndProtocol<T>(object cmdType, object cmd) where T : class,IExtensible{
		int uniqueId = GetUniqueId((byte)cmdType.GetHashCode(), (byte)cmd.GetHashCode());
		if (mSndProtocolMapping.ContainsKey(uniqueId))
			mSndProtocolMapping.Remove(uniqueId);
		mSndProtocolMapping.Add(uniqueId, SerializeMsg<T>);
	}

	/// <summary>
	/// A message object comes back even when decoding fails; it then has only the command pair and
	/// no body.
	/// </summary>
	protected static MessageObject DeserializeMsg<T>(_TPACK_HEAD _stOutPackHead, PackRecord _stOutPackRecord) where T : IExtensible{
        bool success = true;
        T deserialized = SerializeUtil.Deserialize<T>(_stOutPackRecord, out success);
        if (success) {
			return MessageObject.New(_stOutPackHead.btCmdType, _stOutPackHead.btCommand, deserialized);
		} else {
			return MessageObject.New(_stOutPackHead.btCmdType, _stOutPackHead.btCommand);
		}
	}

	/// <summary>
	/// Returns NULLSerializeResult when msg is null, when its body is not a T, or when
	/// serialization throws. The last two cases are logged as errors.
	/// </summary>
	protected static SerializeResult SerializeMsg<T>(MessageObject msg, byte cmdType, byte cmdId) where T : class,IExtensible{
		SerializeResult result = SerializeResult.NULLSerializeResult;
		if (msg != null) {
            try
            {
                object obj = msg.Obj;
                if (obj != null && obj is T)
                {
                    T body = (T)obj;
                    result = SerializeUtil.Serialize<T>(cmdType, cmdId, body);
                }
                else
                {
                    LogManager.LogError("Serialize Failed {0}[{1}]-[{2}]", typeof(T).AssemblyQualifiedName, cmdType, cmdId);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogError("[Exception] Serialize Failed {0}[{1}]-[{2}]\n{3}", typeof(T).AssemblyQualifiedName, cmdType, cmdId, ex.Message);
            }
        }
		return result;
	}

	protected static SerializeResult SerializeMsg(MessageObject msg, byte cmdType, byte cmd) {
		if (msg == null)
			return SerializeResult.NULLSerializeResult;
		return SerializeUtil.Serialize(cmdType, cmd);
	}

	public static MessageObject DeserializeMessageObject(_TPACK_HEAD _stOutPackHead, PackRecord _stOutPackRecord) {
		// The key is built from the raw head bytes with the same formula the Add methods use, so a
		// registered enum value matches its wire byte.
		int uniqueId = GetUniqueId(_stOutPackHead.btCmdType, _stOutPackHead.btCommand);
		// With an empty table or an unregistered pair the result is null. A pair registered
		// without a type still yields a body-less message.
		if (mRcvProtocolMapping == null || mRcvProtocolMapping.Count <= 0) {
			return null;
		}
		if (!mRcvProtocolMapping.ContainsKey(uniqueId)) {
			return null;
		}
		Func<_TPACK_HEAD, PackRecord, MessageObject> func = mRcvProtocolMapping[uniqueId];
		if (func != null) {
			return func(_stOutPackHead, _stOutPackRecord);
		}
		else {
			return MessageObject.New(_stOutPackHead.btCmdType, _stOutPackHead.btCommand);
		}	
	}

	public static SerializeResult SerializeMessageObject(MessageObject msg) {
		// CmdType and Cmd are cut back to bytes, which matches the byte conversion used at
		// registration.
		int uniqueId = GetUniqueId((byte)msg.CmdType, (byte)msg.Cmd);
		if (mSndProtocolMapping == null || mSndProtocolMapping.Count <= 0) {
            return SerializeResult.NULLSerializeResult;
		}
		if (!mSndProtocolMapping.ContainsKey(uniqueId)) { 
			return SerializeResult.NULLSerializeResult;
		}
		Func<MessageObject, byte, byte, SerializeResult> func = mSndProtocolMapping[uniqueId];
		if (func != null)
			return func(msg, (byte)msg.CmdType, (byte)msg.Cmd);
		else {
			return SerializeResult.NULLSerializeResult;
		}
	}

	protected static readonly object thisLock = new object();
}
