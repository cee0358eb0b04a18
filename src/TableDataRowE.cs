/// <summary>
/// Grid row over one fault code read from the unit: its label, status text, state names and flags.
/// </summary>
public sealed class TableDataRowE
{
    private readonly LabelInfo info;

    public TableDataRowE(LabelInfo info)
    {
        this.info = info;
    }

    public string Label
    {
        get { return info.GetLabel(); }
    }

    public string Source
    {
        get { return info.GetSource(); }
    }

    public string Target
    {
        get { return info.GetTarget(); }
    }

    public string Owner
    {
        get { return info.GetOwner(); }
    }

    public LabelInfo getDataItem()
    {
        return info;
    }
}
