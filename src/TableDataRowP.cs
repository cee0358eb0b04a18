/// <summary>
/// Grid row over one catalog entry (identification, live value or command). Selected is the
/// entry's own mark, so marking a row marks the entry that the session polls.
/// </summary>
public sealed class TableDataRowP
{
    private readonly DeviceEntry entry;

    public TableDataRowP(DeviceEntry entry)
    {
        this.entry = entry;
    }

    public bool Selected
    {
        get { return entry.Selected; }
        set { entry.Selected = value; }
    }

    public string Label
    {
        get { return entry.Label; }
    }

    /// <summary>The value last read from the unit.</summary>
    public string Value
    {
        get { return entry.GetTooltip(); }
    }

    public string Key
    {
        get { return entry.Key; }
    }

    public DeviceEntry getDataItem()
    {
        return entry;
    }
}
