/// <summary>
/// One catalog entry of a session: the request packets, where its value sits in the reply and how
/// it is shown. The session threads keep the current value text in the tooltip.
/// </summary>
public class DeviceEntry
{
    private string tooltip = string.Empty;

    public DeviceEntry()
    {
    }

    public DeviceEntry(byte[][] packets, int rank, int level, string label, string key, string description, string memo, string[] tags, string address)
    {
        this.Packets = packets;
        this.Rank = rank;
        this.Level = level;
        this.Label = label;
        this.Key = key;
        this.Description = description;
        this.Memo = memo;
        this.Tags = tags;
        this.Address = address;
        this.Extra = description.ToLower();
    }

    /// <summary>Request frames: packet 0 reads the value or starts the command, later ones follow it.</summary>
    public byte[][] Packets { get; set; }

    /// <summary>Offset of the value in the reply.</summary>
    public int Rank { get; set; }

    /// <summary>Length of the value in bytes.</summary>
    public int Level { get; set; }

    public string Label { get; set; } = string.Empty;

    /// <summary>Format key of the value, or the marker of a command type.</summary>
    public string Key { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public string Memo { get; set; } = string.Empty;

    /// <summary>Options; an enumerated value has tags "MMVVtext" (hex mask, hex value, text).</summary>
    public string[] Tags { get; set; } = new string[0];

    public string Address { get; set; } = string.Empty;

    public int Index { get; set; }

    /// <summary>The lower-case description, passed to the value formatter.</summary>
    public string Extra { get; set; } = string.Empty;

    /// <summary>Only selected entries are polled.</summary>
    public bool Selected { get; set; }

    /// <summary>The current value text.</summary>
    public string GetTooltip()
    {
        return this.tooltip;
    }

    public void SetTooltip(string text)
    {
        this.tooltip = text;
    }
}
