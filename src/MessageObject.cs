/*
 * Carries one message (command type, command id, optional body) together with the time it was
 * created, and pools instances in a static free list. New takes an instance from the list under a
 * lock, or allocates one and counts it, and then fills it. ReleaseObject clears the fields and
 * puts the instance back on the list. A caller must drop its reference after releasing, because
 * New can hand the same instance out again.
 */
using UnityEngine;
using Collections;
using System.Threading;
using System;

/// <summary>
/// 消息对象 
/// </summary>
public class MessageObject
{
    //协议数据
    protected uint mType;   //协议类型，只是里面是System.Enum
    protected uint mCmd;    //协议子项，真实类型应该是System.Enum
    /// <summary>
    /// The decoded message body, or null for messages that carry none.
    /// </summary>
    protected object mObj;
    //消息创建时刻
    protected DateTime mCreateTime;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="CmdType"></param>
    /// <param name="Cmd"></param>
    /// <param name="Obj"></param>
    protected MessageObject(uint CmdType, uint Cmd, object Obj = null)
    {
        this.mType = CmdType;
        this.mCmd = Cmd;
        this.mObj = Obj;
    }

    #region 字段方法

    public uint CmdType
    {
        get
        {
            return mType;
        }
    }

    public uint Cmd
    {
        get
        {
            return mCmd;
        }
    }

    public object Obj
    {
        get
        {
            return mObj;
        }
    }

    #endregion

    /// <summary>
    /// Seconds since New stamped the object; for example, 250 ms gives 0.25. The result is clamped
    /// at 0 in case the clock moved backwards.
    /// </summary>
    public float GetProcessDelayTime()
    {
        float dt =((float)DateTime.Now.Subtract(this.mCreateTime).TotalMilliseconds )/ 1000.0f;
        return Mathf.Max(0, dt);
    }

    /// <summary>
    /// mCreateTime is left as it is; the next New overwrites it.
    /// </summary>
    public void ReleaseObject()
    {
        this.mObj = null;
        this.mType = 0;
        this.mCmd = 0;
        MessageObject.RecycleMessageObject(this);
    }

    #region 静态接口

    /// <summary>
    /// Free list of released instances. New takes from the front and ReleaseObject appends at the
    /// back, both under mCachedMsgLock.
    /// </summary>
    protected static FLinkedList<MessageObject> mCachedMsgs = new FLinkedList<MessageObject>();
    protected static object mCachedMsgLock = new object();
    /// <summary>
    /// Counts allocations only. Recycling does not lower it, so the total minus the cached count is
    /// the number of instances currently handed out.
    /// </summary>
    protected static int mTotalMsgObjCount = 0;

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="CmdType"></param>
    /// <param name="Cmd"></param>
    /// <param name="Obj"></param>
    /// <returns></returns>
    public static MessageObject New(object CmdType, object Cmd, object Obj = null)
    {
        // Ids are stored through GetHashCode, which for ints and int-based enums is their numeric
        // value.
        MessageObject msgObj = GetCachedMessageObject();
        msgObj.mType = (uint)CmdType.GetHashCode();
        msgObj.mCmd = (uint)Cmd.GetHashCode();
        msgObj.mObj = Obj;
        msgObj.mCreateTime = System.DateTime.Now;
        return msgObj;
    }

    public static int TotalMessageObjectCount
    {
        get
        {
            return mTotalMsgObjCount;
        }
    }

    public static int CachedMessageObjectCount
    {
        get
        {
            return mCachedMsgs.Count;
        }
    }

    /// <summary>
    /// 获取cache的
    /// </summary>
    /// <returns></returns>
    protected static MessageObject GetCachedMessageObject()
    {
        MessageObject msg = null;

        // The lock is held only for the list operation; allocating a new instance happens outside
        // it.
        System.Threading.Monitor.Enter(mCachedMsgLock);
        if (mCachedMsgs.Count > 0)
        {
            msg = mCachedMsgs.First.Value;
            mCachedMsgs.RemoveFirst();
        }
        System.Threading.Monitor.Exit(mCachedMsgLock);
        
        if(msg == null)
        { 
            // Interlocked keeps the count right when several threads allocate at once.
            Interlocked.Increment(ref mTotalMsgObjCount);
            msg = new MessageObject(0, 0);
        }

        return msg;
    }

    protected static void RecycleMessageObject(MessageObject Msg)
    {
        // A null argument is ignored.
        if (Msg != null)
        {
            System.Threading.Monitor.Enter(mCachedMsgLock);
            mCachedMsgs.AddLast(Msg);
            System.Threading.Monitor.Exit(mCachedMsgLock);
        }
    }

    #endregion

}

//固定大小截取
//TCP：
//USHORT  0x01FF	数据包的大小，包括包头（数据包头-小端顺序）	0x01FF
//UCHAR			0 – 255	数据包分类
//UCHAR			0 – 255	消息ID
// data:消息体（按用户协议定义数据）
public struct _TPACK_HEAD
{
	public ushort usLen;//包长
	public byte btCmdType;//类型
	public byte btCommand;//命令

	/// <summary>
	/// A head built this way has usLen equal to the header length (4), which fits a packet with an
	/// empty body.
	/// </summary>
	public _TPACK_HEAD(byte _btCmdType, byte _btCommand)
	{
		btCmdType = _btCmdType;
		btCommand = _btCommand;
		usLen = GameNetPackDefine._TPACK_HEAD_Length;
	}
};
