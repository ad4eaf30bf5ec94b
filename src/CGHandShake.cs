/// <summary>
/// Writes the account string as its sole payload, tagged with CG_HANDSHAKE.
/// </summary>
public class CGHandShake : CGMessage
{
    public string account;

    override public bool Write()
    {
        WriteString(account);
        return true;
    }

    override public short GetCmdType()
    {
        return CommandType.CG_HANDSHAKE;
    }
}
