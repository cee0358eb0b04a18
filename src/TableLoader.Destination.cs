/*
 * Turns one separator-delimited text line into a row of the Destination table:
 * ImportDestinationLine forwards the line to AddDestinationRow, which splits it on the shared
 * separators and converts eleven fields, six as integers and five from hex.
 */
using System.Data;

public sealed partial class TableLoader 
{
    // Methods
    private void AddDestinationRow(string line, int skipFieldCount)
    {
        string[] fields;

        fields = line.Split(this.separators);
        // A line whose field count equals skipFieldCount is skipped and adds no row.
        if (skipFieldCount == fields.Length)
        {
            return;
        }

        DataRowCollection rows = this.Destination.Rows;
        // The array is filled by position, so field i lands in column i; a line with fewer than
        // eleven fields throws IndexOutOfRangeException before any row is added.
        object[] row = new object[11];
        row[0] = ByteFormatter.ToInt(fields[0]);
        row[1] = ByteFormatter.ToInt(fields[1]);
        row[2] = ByteFormatter.ToInt(fields[2]);
        row[3] = ByteFormatter.FromHex(fields[3]);
        row[4] = ByteFormatter.FromHex(fields[4]);
        row[5] = ByteFormatter.FromHex(fields[5]);
        row[6] = ByteFormatter.FromHex(fields[6]);
        row[7] = ByteFormatter.FromHex(fields[7]);
        row[8] = ByteFormatter.ToInt(fields[8]);
        row[9] = ByteFormatter.ToInt(fields[9]);
        row[10] = ByteFormatter.ToInt(fields[10]);
        rows.Add(row);
    }

    private void ImportDestinationLine(string line)
    {
           this.AddDestinationRow(line, 0);
    }
}
