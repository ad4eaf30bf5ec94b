using UnityEngine;
using protomsg;
using ProtoMsg = EntityMessage.Message;
using ProtoCmd = EntityMessage.CMD;
using UnityGameFramework.Runtime;
using GameFramework;
using TableDR;
using GameFramework.Event;
using MyProtoMsg = PROTO_ROLELIST;
using GameProto;
using Send2client = EntityMessage.Send2Client;
using Old2new = EntityMessage.Old2New20170710;

/// <summary>
/// Register and unregister are empty, so this stage takes no network messages.
/// </summary>
public class DepotStageEvent
{
    public static void RegisteNetMessage()
    {
    }

    public static void UnRegisteNetMessage()
    {
    }
}
