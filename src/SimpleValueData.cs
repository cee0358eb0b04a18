/// <summary>
/// One of the ten numbered user texts on the history page, bound to gridSimpleValues and shown
/// again in the preset report. The text is editable in the grid.
/// </summary>
public sealed class SimpleValueData
{
    private readonly int index;

    public SimpleValueData(int index, string value)
    {
        this.index = index;
        Value = value;
    }

    public int Index
    {
        get { return index; }
    }

    public string Value { get; set; }
}
