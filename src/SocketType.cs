/// <summary>
/// Kind of connection, the key of a session in NetEntity. The login socket is 0: NetEntity.SendMessage
/// sends on session 0.
/// </summary>
public enum SocketType
{
    Socket_Login = 0,
}
