using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Read-only list of the ten live-value presets: each slot number with the names of the values it
/// marks.
/// </summary>
public sealed class ValueReportForm : Form
{
    private DataGridView grid;

    public ValueReportForm(List<SimpleValueData> items)
    {
        grid = new DataGridView();
        grid.AllowUserToAddRows = false;
        grid.AllowUserToDeleteRows = false;
        grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        grid.BackgroundColor = Color.White;
        grid.ColumnHeadersVisible = false;
        grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        grid.Dock = DockStyle.Fill;
        // Read-only, so the grid never sets Value here.
        grid.ReadOnly = true;
        grid.RowHeadersVisible = false;
        grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        // Columns are generated from SimpleValueData's public properties, Index and Value. A List
        // raises no change events, so later additions or removals do not show.
        grid.DataSource = items;

        ClientSize = new Size(600, 400);
        Controls.Add(grid);
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
    }
}
