/// <summary>
/// Same layout as the handshake, one account string, tagged CG_PLAYER_LOGIN.
/// </summary>
public class CGPlayerLogin : CGMessage
{
    public string account;

    override public bool Write()
    {
        WriteString(account);
        return true;
    }

    override public short GetCmdType()
    {
        return CommandType.CG_PLAYER_LOGIN;
    }
}
