/// <summary>
/// Sent when a session has connected and its identification entries are filled.
/// </summary>
public class SessionArgs : System.EventArgs
{
}
