/// <summary>
/// Base of EcuIdentifyCommand, EcuSecurityCommand and SerialBlockWriter. The connect step has two
/// names; each subclass overrides one, and the other passes the call on to it.
/// </summary>
public abstract class EcuCommandBase : AdapterLinkBase
{
    protected string FirmwareVersion
    {
        get { return this.xv; }
        set { this.xv = value; }
    }

    protected string AdapterType
    {
        get { return this.xl; }
    }

    /// <summary>The unit address, for the first entry of SerialBlockWriter's table.</summary>
    protected byte[] HeaderBytes
    {
        get { return new byte[] { this.xg }; }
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

    protected void abu(string line)
    {
        this.SendLineText(line);
    }

    protected void SendRaw(string line)
    {
        this.SendLineText(line);
    }

    protected string ciz()
    {
        return this.ReadReplyText();
    }

    protected string ReadResponse()
    {
        return this.ReadReplyText();
    }

    protected string cjb(string command)
    {
        return this.QueryText(command);
    }

    protected string SendCommand(string command)
    {
        return this.QueryText(command);
    }
}
