using System.Collections.Generic;

internal static partial class ByteFormatter
{
    /// <summary>Wraps catalog entries as grid rows, in list order.</summary>
    public static List<TableDataRowP> ToRows(List<DeviceEntry> entries)
    {
        List<TableDataRowP> rows = new List<TableDataRowP>();
        foreach (DeviceEntry entry in entries)
        {
            rows.Add(new TableDataRowP(entry));
        }
        return rows;
    }

    /// <summary>Wraps fault codes as grid rows, in list order.</summary>
    public static List<TableDataRowE> ToRows(List<LabelInfo> entries)
    {
        List<TableDataRowE> rows = new List<TableDataRowE>();
        foreach (LabelInfo entry in entries)
        {
            rows.Add(new TableDataRowE(entry));
        }
        return rows;
    }
}
