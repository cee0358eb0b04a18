/// <summary>
/// Base of EcuReadCommand.
/// </summary>
public abstract class EcuSessionBase : AdapterLinkBase
{
    protected override void OpenLink()
    {
        this.Execute();
    }

    protected new abstract void Execute();
}
