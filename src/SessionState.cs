/// <summary>
/// State of a NetSession. Connecting counts as valid, so a session is kept while its connect runs.
/// </summary>
public enum SessionState
{
    Disconnected,
    Connecting,
    Connected,
}
