using ProtoBuf;

/// <summary>
/// Login protocol: command ids and the protobuf bodies of the login request and its result.
/// </summary>
public static class PROTO_LOGIN
{
    public enum CLT_CMD
    {
        CMD_CM_HANDSHAKE = 1,
        CMD_CM_LOGIN = 3,
    }

    public enum SVR_CMD
    {
        CMD_SM_HANDSHAKE = 2,
        CMD_SM_LOGIN_RESULT = 4,
    }

    [ProtoContract(Name = "TCM_LOGIN")]
    public class TCM_LOGIN : Extensible
    {
        [ProtoMember(1, Name = "account", IsRequired = true)]
        public string account { get; set; }
    }

    [ProtoContract(Name = "TSM_LOGIN_RESULT")]
    public class TSM_LOGIN_RESULT : Extensible
    {
        [ProtoMember(1, Name = "result", IsRequired = true)]
        public bool result { get; set; }
    }
}
