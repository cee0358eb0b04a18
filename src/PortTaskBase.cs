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
    protected byte[] aam = new byte[] { 2, 0x10, 0x03 };

    protected byte[] SessionRequest
    {
        get { return this.aam; }
    }

    protected byte[] ExpectedLength
    {
        get { return this.aam; }
    }

    protected byte EcuAddress
    {
        get { return this.xg; }
    }

    protected byte TargetAddress
    {
        get { return this.xg; }
    }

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

    protected void aar(string line)
    {
        this.SendLineText(line);
    }

    protected void SendRaw(string line)
    {
        this.SendLineText(line);
    }

    protected void WriteRaw(string line)
    {
        this.SendLineText(line);
    }

    protected string ciw()
    {
        return this.ReadReplyText();
    }

    protected string ReadLine()
    {
        return this.ReadReplyText();
    }

    protected string ReadResponse()
    {
        return this.ReadReplyText();
    }

    protected string cix(string command)
    {
        return this.QueryText(command);
    }

    protected string SendCommand(string command)
    {
        return this.QueryText(command);
    }

    protected byte[] aau(byte[] request)
    {
        return this.ExchangeFrame(request);
    }

    protected byte[] SendRequest(byte[] request)
    {
        return this.ExchangeFrame(request);
    }

    protected byte[] ReadBytes(byte[] request)
    {
        return this.ExchangeFrame(request);
    }
}
