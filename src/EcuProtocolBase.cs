/// <summary>
/// Base of AdapterProtocol, EcuInitCommand and SerialLink. The connect step has three names; each
/// subclass overrides one, and the others pass the call round to it.
/// </summary>
public abstract class EcuProtocolBase : AdapterLinkBase
{
    /// <summary>Set to 70 by EcuInitCommand. What the original base did with it is lost.</summary>
    protected int aei;

    protected override void OpenLink()
    {
        this.SetUpAdapter();
    }

    protected virtual void SetUpAdapter()
    {
        this.Execute();
    }

    protected new virtual void Execute()
    {
        this.ExchangeWithDevice();
    }

    protected virtual void ExchangeWithDevice()
    {
        this.SetUpAdapter();
    }
}
