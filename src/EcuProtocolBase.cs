using System.Collections.Generic;

/// <summary>
/// Base of AdapterProtocol, EcuInitCommand and SerialLink. The connect step has three names; each
/// subclass overrides one, and the others pass the call round to it.
/// </summary>
public abstract class EcuProtocolBase : AdapterLinkBase
{
    /// <summary>Set to 70 by EcuInitCommand. What the original base did with it is lost.</summary>
    protected int aei;

    protected byte DeviceId
    {
        get { return this.xg; }
    }

    protected List<DeviceEntry> MainEntries
    {
        get { return this.PrimaryEntries; }
    }

    protected List<DeviceEntry> ExtraEntries
    {
        get { return this.SecondaryEntries; }
    }

    protected override void OpenLink()
    {
        this.aep();
    }

    protected virtual void aep()
    {
        this.Execute();
    }

    protected new virtual void Execute()
    {
        this.ExchangeWithDevice();
    }

    protected virtual void ExchangeWithDevice()
    {
        this.aep();
    }

    protected void aeo(string line)
    {
        this.SendLineText(line);
    }

    protected void SendLine(string line)
    {
        this.SendLineText(line);
    }

    protected string cji()
    {
        return this.ReadReplyText();
    }

    protected string ReadReply()
    {
        return this.ReadReplyText();
    }

    protected string cjj(string command)
    {
        return this.QueryText(command);
    }

    protected string Query(string command)
    {
        return this.QueryText(command);
    }
}
