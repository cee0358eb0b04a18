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

    protected void aeb(string line)
    {
        this.SendLineText(line);
    }

    protected string cjg()
    {
        return this.ReadReplyText();
    }

    protected string cjh(string command)
    {
        return this.QueryText(command);
    }
}
