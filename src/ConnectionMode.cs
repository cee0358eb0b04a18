/// <summary>
/// What a session run does after it has connected. Normal, Continuous, Filter and None are one
/// value, the live session, under the names the session classes test it by.
/// </summary>
public enum ConnectionMode
{
    /// <summary>Live session: identification, then keep-alive and polling until disconnected.</summary>
    Normal = 0,

    /// <summary>One-shot: connect, read the identification entries, close.</summary>
    Identify = 1,

    /// <summary>One-shot like Identify; a session that can also reads the fault codes (GetLabels).</summary>
    ReadErrors = 2
}
