using System;
using System.Data;
using System.IO;
using System.Text;

/// <summary>
/// Labels of one configuration, read from the file &lt;name&gt;.txt in the data folder
/// (PortSettings.GetDataFolder()) or, failing that, beside the program. Each non-empty line holds four
/// tab-separated fields: key, label, number, description. A configuration without a file has
/// no rows.
/// </summary>
public class ConfigFile
{
    public DataTable Table;

    public ConfigFile(string name)
    {
        Table = new DataTable();
        Table.Columns.Add(StringTable.Get(-1452513208), typeof(string));
        Table.Columns.Add(StringTable.Get(-1452513224), typeof(string));
        Table.Columns.Add(StringTable.Get(-1452517121), typeof(int));
        Table.Columns.Add(StringTable.Get(-1452517367), typeof(string));
        string path = Path.Combine(PortSettings.GetDataFolder(), name + ".txt");
        if (!File.Exists(path))
        {
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".txt");
        }
        if (!File.Exists(path))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            if (line.Length == 0)
            {
                continue;
            }
            // A line with fewer than four fields throws IndexOutOfRangeException, a number that
            // does not parse FormatException.
            string[] fields = line.Split('\t');
            Table.Rows.Add(fields[0], fields[1], ByteFormatter.ToInt(fields[2]), fields[3]);
        }
    }
}
