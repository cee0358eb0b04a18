/// <summary>
/// Sent when a session has ended.
/// </summary>
public class FrameArgs : System.EventArgs
{
    private readonly bool forced;

    public FrameArgs(bool forced)
    {
        this.forced = forced;
    }

    /// <summary>
    /// True when the session was really stopped (a forced or one-shot close); false when a live
    /// session closed itself, which in simulation leaves the session screens up.
    /// </summary>
    public bool IsForced()
    {
        return this.forced;
    }
}
