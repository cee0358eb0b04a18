using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Legend panel for one source of the current recording (Logger.CurrentRecording()): its name, description,
/// newest reading and the smallest and largest readings so far, written in the panel's ForeColor.
/// </summary>
public sealed class ItemPanel : Panel
{
    private readonly int index;

    public ItemPanel(int index)
    {
        this.index = index;
        DoubleBuffered = true;
        BorderStyle = BorderStyle.FixedSingle;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        MetricTracker tracker = Logger.CurrentRecording();
        if (tracker == null || index >= tracker.Sources.Count)
        {
            return;
        }
        string current = string.Empty;
        if (tracker.Snapshots.Count > 0)
        {
            current = tracker.Snapshots[tracker.Snapshots.Count - 1].Texts[index];
        }
        string[] lines = new string[]
        {
            tracker.ColumnNames[index],
            tracker.ColumnTitles[index],
            current,
            tracker.MinTexts[index] + " .. " + tracker.MaxTexts[index]
        };
        using (Brush brush = new SolidBrush(ForeColor))
        {
            for (int i = 0; i < lines.Length; i++)
            {
                e.Graphics.DrawString(lines[i], Font, brush, 2, 2 + i * Font.Height);
            }
        }
    }
}
