using System;
using System.Collections.Generic;

/// <summary>
/// One recorded sample: every source's tooltip text plus its decimal reading, kept in the same
/// order as the sources list.
/// </summary>
public sealed class Snapshot
{
    public int Offset;
    public string Note = string.Empty;
    public string Caption = string.Empty;
    public List<string> Texts = new List<string>();
    public List<decimal> Numbers = new List<decimal>();
    public Snapshot(List<DeviceEntry> sources, int offset, string caption)
    {
        Offset = offset;
        Caption = caption;
        decimal value = 0;
        int index = 0;
        while (index < sources.Count)
        {
            Texts.Add(sources[index].GetTooltip());
            value = 0;
            try
            {
                // Text that does not convert to a decimal is stored as 0, so a non-numeric reading
                // counts as zero in the min/max tracking.
                value = Convert.ToDecimal(sources[index].GetTooltip());
            }
            catch (Exception) { }
            Numbers.Add(value);
            index++;
        }
    }
}
public sealed class MetricTracker
{
    public string Name;
    /// <summary>
    /// -1 means no sample has been recorded yet; the first Record call sets it to that call's time.
    /// </summary>
    public int Baseline = -1;
    public int Offset = 0;
    public bool IsEnabled = false;
    public int Step = 1;
    public List<string> ColumnNames = new List<string>();
    public List<string> ColumnTitles = new List<string>();
    public List<bool[]> ColumnFlags = new List<bool[]>();
    public List<decimal> Minimums = new List<decimal>();
    public List<decimal> Maximums = new List<decimal>();
    public List<string> MinTexts = new List<string>();
    public List<string> MaxTexts = new List<string>();
    /// <summary>
    /// Every per-column list shares one index with Sources, so all of them must grow and shrink
    /// together.
    /// </summary>
    public List<Snapshot> Snapshots;
    public List<DeviceEntry> Sources = new List<DeviceEntry>();
    public MetricTracker(string name, List<DeviceEntry> sources)
    {
        Name = name;
        int index = 0;
        while (index < sources.Count)
        {
            Sources.Add(sources[index]);
            ColumnNames.Add(sources[index].Label);
            ColumnTitles.Add(sources[index].Description);
            ColumnFlags.Add(new bool[] { true, true, true, true });
            Minimums.Add(0);
            Maximums.Add(0);
            MinTexts.Add(string.Empty);
            MaxTexts.Add(string.Empty);
            index++;
        }
        Snapshots = new List<Snapshot>();
        Baseline = -1;
    }
    public void SetNote(string note)
    {
        if (Snapshots.Count == 0)
        {
            return;
        }
        Snapshots[Snapshots.Count - 1].Note = note;
    }
    public void SetCaption(string caption)
    {
        if (Snapshots.Count == 0)
        {
            return;
        }
        Snapshots[Snapshots.Count - 1].Caption = caption;
    }
    public void Record(int time)
    {
        RecordWith(time, string.Empty);
    }
    public void RecordWith(int time, string caption)
    {
        if (Baseline == -1)
        {
            Baseline = time;
        }
        // Offsets are relative to the first sample, for example times 1500 then 1750 give offsets
        // 0 and 250.
        Offset = time - Baseline;
        Snapshots.Add(new Snapshot(Sources, time - Baseline, caption));
        decimal value = 0;
        string text = string.Empty;
        int index = 0;
        while (index < Sources.Count)
        {
            value = Snapshots[Snapshots.Count - 1].Numbers[index];
            text = Snapshots[Snapshots.Count - 1].Texts[index];
            // The first sample seeds both extremes, so the zero placeholders from the constructor
            // never win a comparison.
            if (Snapshots.Count == 1)
            {
                Minimums[index] = value;
                Maximums[index] = value;
                MinTexts[index] = text;
                MaxTexts[index] = text;
            }
            else
            {
                // Strict comparisons keep the earliest text when a later value only ties the
                // current extreme.
                if (Minimums[index] > value)
                {
                    Minimums[index] = value;
                    MinTexts[index] = text;
                }
                if (Maximums[index] < value)
                {
                    Maximums[index] = value;
                    MaxTexts[index] = text;
                }
            }
            index++;
        }
    }
}
