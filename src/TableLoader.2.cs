using System;
using System.Data;
using System.Windows.Forms;

public sealed partial class TableLoader 
{
    // Methods
    private void ParseAndAddRow(string d, int s)
    {
        string[] strArray;

        // Splits on every separator in this.separators. Fewer than eleven fields throws
        // IndexOutOfRangeException below; extra fields are ignored.
        strArray = d.Split(this.separators);
        // A line whose field count equals s is skipped and adds no row.
        if (s == strArray.Length)
        {
            return;
        }

        DataRowCollection local2 = this.Destination.Rows;
        object[] objArray1 = new object[11];
        objArray1[0] = ByteFormatter.cqa(strArray[0]);
        objArray1[1] = ByteFormatter.cqa(strArray[1]);
        objArray1[2] = ByteFormatter.cqa(strArray[2]);
        objArray1[3] = ByteFormatter.cfj(strArray[3]);
        objArray1[4] = ByteFormatter.cfj(strArray[4]);
        objArray1[5] = ByteFormatter.cfj(strArray[5]);
        objArray1[6] = ByteFormatter.cfj(strArray[6]);
        objArray1[7] = ByteFormatter.cfj(strArray[7]);
        objArray1[8] = ByteFormatter.cqa(strArray[8]);
        objArray1[9] = ByteFormatter.cqa(strArray[9]);
        objArray1[10] = ByteFormatter.cqa(strArray[10]);
        local2.Add(objArray1);
    }

    /// <summary>
    /// Passing 0 never skips, since Split always returns at least one element.
    /// </summary>
    private void ImportLine2(string d)
    {
           this.ParseAndAddRow(d, 0);
    }
}
