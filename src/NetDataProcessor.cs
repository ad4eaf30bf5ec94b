/// <summary>
/// Abstract base with empty virtual hooks for registering and unregistering message handlers.
/// </summary>
public abstract class NetDataProcessor
{
    protected NetDataProcessor()
    {
    }

    public virtual void RegisterMsgFunc()
    {

    }

    public virtual void UnRegisterMsgFunc()
    {

    }

}
