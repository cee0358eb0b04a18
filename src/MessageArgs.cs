/// <summary>
/// A command result or a progress text from a session.
/// </summary>
public class MessageArgs : System.EventArgs
{
    public MessageArgs(bool hasResult, string status, string details)
    {
        this.HasResult = hasResult;
        this.Status = status;
        this.Details = details;
    }

    /// <summary>True when Details carries a value read back from the unit (a routine result).</summary>
    public bool HasResult { get; }

    public string Status { get; }

    public string Details { get; }
}
