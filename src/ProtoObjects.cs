using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// The protobuf model of the login messages. Only the types added here are defined; SerializeUtil
/// refuses any other.
/// </summary>
public class ProtoObjects
{
    private RuntimeTypeModel mModel = RuntimeTypeModel.Create();

    public ProtoObjects()
    {
        mModel.Add(typeof(PROTO_LOGIN.TCM_LOGIN), true);
        mModel.Add(typeof(PROTO_LOGIN.TSM_LOGIN_RESULT), true);
    }

    public bool IsDefined(Type type)
    {
        return mModel.IsDefined(type);
    }

    public void Serialize(Stream dest, object value)
    {
        mModel.Serialize(dest, value);
    }

    public object Deserialize(Stream source, object value, Type type)
    {
        return mModel.Deserialize(source, value, type);
    }
}
