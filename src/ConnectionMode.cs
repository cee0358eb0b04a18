/// <summary>
/// What a session run does after it has connected. Normal is the live session.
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
