using System.Windows.Forms;

/// <summary>
/// Table layout host for the history page's graph rows and source panels. It is double buffered,
/// because its children are redrawn on every recording tick.
/// </summary>
public sealed class ControlPanel : TableLayoutPanel
{
    public ControlPanel()
    {
        DoubleBuffered = true;
    }
}
