/// <summary>
/// Base of DeviceProgrammer and EcuHandshakeCommand. The connect step has two names; each subclass
/// overrides one, and the other passes the call on to it.
/// </summary>
public abstract class EcuTransportBase : AdapterLinkBase
{
    /// <summary>
    /// Session-start request {length, 0x10, 0x81}: EcuHandshakeCommand accepts the link only on the
    /// positive reply 0x50 0x81 to it.
    /// </summary>
    protected byte[] sessionRequest = new byte[] { 2, 0x10, 0x81 };

    /// <summary>
    /// Appended to one of EcuHandshakeCommand's setup commands. Nothing in the source sets it.
    /// </summary>
    protected string setupSuffix = string.Empty;

    /// <summary>The last setup command EcuHandshakeCommand sent.</summary>
    protected string lastSetupCommand;

    /// <summary>
    /// Put in front of every command of DeviceProgrammer's table. No header bytes survive in the
    /// source, so the commands go without one.
    /// </summary>
    protected byte[] HeaderCommand = new byte[0];

    /// <summary>
    /// The identification request of the table, the same one ProgressLogForm probes with.
    /// </summary>
    protected byte[] IdentCommand = new byte[] { 2, 0x1A, 0x97 };

    /// <summary>The unit address as hex text, for the first entry of the table.</summary>
    protected string DeviceName
    {
        get { return ByteFormatter.ToHex(this.unitAddress); }
    }

    protected override void OpenLink()
    {
        this.Connect();
    }

    protected virtual void Connect()
    {
        this.Execute();
    }

    protected new virtual void Execute()
    {
        this.Connect();
    }
}
