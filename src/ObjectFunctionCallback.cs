/// <summary>
/// Callback with one argument: the connect callbacks get the NetSession, the message handlers the
/// MessageObject. Handlers of one message key are chained with +=.
/// </summary>
public delegate void ObjectFunctionCallback(object obj);
