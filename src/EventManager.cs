using UnityEngine;
using System;
using System.Collections.Generic;

//Message Center
//1.The Sender doesn’t knowing about the Recipient at all
//2.The Recipient has no knowing about the sender

public class EventManager
{
    //===============================================================================================
    protected const int EVENT_BASE_NUM = 10000;

    //===============================================================================================
    //One callback function that has only one parameter
    static protected void NULLMessageProcessor(System.Object Msg)
    {
    }
    /// <summary>
    /// key = CmdType * 10000 + Cmd, so type 3 with cmd 25 gives 30025. Keys stay distinct only
    /// while Cmd is between 0 and 9999.
    /// </summary>
    protected static int Getkey(int CmdType, int Cmd)
    {
        return (CmdType * EVENT_BASE_NUM + Cmd);
    }

    //Register the Event Message calback function into Message Processor container
    public static void RegisterEventFunc(System.Object CmdType, System.Object Cmd, ObjectFunctionCallback Func)
    {
        // Uses GetHashCode here but (int) casts in ProcessMessage. These give the same number for
        // int and int-backed enum values.
        int key = Getkey(CmdType.GetHashCode(), Cmd.GetHashCode());
        if (!mEventProcessors.ContainsKey(key))
        {
            // Seeds the key with a no-op, so += always adds to a non-null delegate.
            mEventProcessors.Add(key, NULLMessageProcessor);
        }
        mEventProcessors[key] += Func;
    }

    // Deregister the Event message callback function from Message processor container
    public static void UnRegisterEventFunc(System.Object CmdType, System.Object Cmd, ObjectFunctionCallback Func)
    {
        int key = Getkey(CmdType.GetHashCode(), Cmd.GetHashCode());
        if (mEventProcessors.ContainsKey(key))
        {
            // The key remains afterwards, holding at least the no-op. A message for it then finds
            // a handler and logs nothing.
            mEventProcessors[key] -= Func;
        }
    }

    //cache callback Function
    static ObjectFunctionCallback gn;

    // this function will invoke the cached Call Back Functions wherever there is an message come out.
    public static void ProcessMessage(MessageObject Msg)
    {
        int key = Getkey((int)Msg.CmdType, (int)Msg.Cmd);

        if (mEventProcessors.ContainsKey(key))
        {
            // Every callback registered for the key runs in the order added.
            ObjectFunctionCallback Processor = mEventProcessors[key];
            Processor(Msg);
            // Msg is released right after the callbacks return. It is also released when no
            // handler exists.
            Msg.ReleaseObject();
        }
        else
        {
            Debug.LogWarningFormat("[EventDispatcherSubsystem] Message {0}-{1} Callback Func NOT found", Msg.CmdType, Msg.Cmd);
            Msg.ReleaseObject();
        }
    }

    public static void ProcessMessages(List<MessageObject> Msgs)
    {
        for (int i = 0; i < Msgs.Count; i++)
        {
            ProcessMessage(Msgs[i]);
        }
    }

    protected static Dictionary<int, ObjectFunctionCallback> mEventProcessors = new Dictionary<int, ObjectFunctionCallback>();
}
