/// <summary>
/// Base of DeviceProbe, SerialModemProbe and SerialSession. The connect step has three names; each
/// subclass overrides one, and the others pass the call round to it.
/// </summary>
public abstract class PortTaskBase : AdapterLinkBase
{
    /// <summary>
    /// Session-start request {length, 0x10, 0x03}: the subclasses accept the link only on the
    /// positive reply 0x50 0x03 to it.
    /// </summary>
    protected byte[] sessionRequest = new byte[] { 2, 0x10, 0x03 };

    protected override void OpenLink()
    {
        this.Probe();
    }

    protected virtual void Probe()
    {
        this.ExecuteProbe();
    }

    protected virtual void ExecuteProbe()
    {
        this.Execute();
    }

    protected new virtual void Execute()
    {
        this.Probe();
    }
}
