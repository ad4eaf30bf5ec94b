/// <summary>
/// Handshake reply from the server. It has no body, so Read consumes nothing.
/// </summary>
public class GCHandShake : CGMessage
{
    override public bool Read()
    {
        return true;
    }

    override public bool Write()
    {
        return true;
    }

    override public short GetCmdType()
    {
        return CommandType.GC_HANDSHAKE;
    }
}
