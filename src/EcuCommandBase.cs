/// <summary>
/// Base of EcuIdentifyCommand, EcuSecurityCommand and SerialBlockWriter. The connect step has two
/// names; each subclass overrides one, and the other passes the call on to it.
/// </summary>
public abstract class EcuCommandBase : AdapterLinkBase
{
    /// <summary>The unit address, for the first entry of SerialBlockWriter's table.</summary>
    protected byte[] HeaderBytes
    {
        get { return new byte[] { this.unitAddress }; }
    }

    protected override void OpenLink()
    {
        this.Execute();
    }

    protected new virtual void Execute()
    {
        this.RunSerialSession();
    }

    protected virtual void RunSerialSession()
    {
        this.Execute();
    }
}
