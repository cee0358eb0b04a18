using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// One graph row of the history page. It draws, for the current recording (Logger.CurrentRecording()), every
/// source whose ColumnFlags allow this row, each scaled between its own minimum and maximum and in
/// its source colour. Samples are Scale pixels apart and the newest one sits at the right edge,
/// unless the arrow keys have moved the cursor back in time; the values at the cursor and the
/// captions marked on the recording are written on the graph.
/// </summary>
public sealed class GaugeControl : UserControl
{
    private int row;
    private float scale = 1f;
    /// <summary>Snapshot index under the cursor; -1 follows the newest sample.</summary>
    private int cursor = -1;

    public GaugeControl() : this(0)
    {
    }

    public GaugeControl(int row)
    {
        this.row = row;
        DoubleBuffered = true;
        BackColor = Color.White;
        BorderStyle = BorderStyle.FixedSingle;
    }

    /// <summary>Sets the graph row this control draws.</summary>
    public void SetRow(int row)
    {
        this.row = row;
        Invalidate();
    }

    /// <summary>Sets the horizontal distance between two samples, in pixels.</summary>
    public void SetScale(float scale)
    {
        this.scale = scale;
        Invalidate();
    }

    /// <summary>Moves the cursor one sample (ten with Ctrl) towards the newest; past it, follows again.</summary>
    public void StepForward(bool ctrl)
    {
        MetricTracker tracker = Logger.CurrentRecording();
        if (tracker == null || cursor == -1)
        {
            return;
        }
        cursor += ctrl ? 10 : 1;
        if (cursor >= tracker.Snapshots.Count - 1)
        {
            cursor = -1;
        }
        Invalidate();
    }

    /// <summary>Moves the cursor one sample (ten with Ctrl) back in time, stopping at the first.</summary>
    public void StepBack(bool ctrl)
    {
        MetricTracker tracker = Logger.CurrentRecording();
        if (tracker == null || tracker.Snapshots.Count == 0)
        {
            return;
        }
        if (cursor == -1)
        {
            cursor = tracker.Snapshots.Count - 1;
        }
        cursor -= ctrl ? 10 : 1;
        if (cursor < 0)
        {
            cursor = 0;
        }
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        MetricTracker tracker = Logger.CurrentRecording();
        if (tracker == null || tracker.Snapshots.Count == 0 || scale <= 0f)
        {
            return;
        }
        int count = tracker.Snapshots.Count;
        int last = cursor == -1 || cursor >= count ? count - 1 : cursor;
        int height = ClientSize.Height - 1;
        int right = ClientSize.Width - 1;
        int textLine = 0;

        // Captions: a grey line and its text where a caption starts.
        for (int i = last; i >= 0 && right - (last - i) * scale >= 0; i--)
        {
            string caption = tracker.Snapshots[i].Caption;
            if (caption != string.Empty && (i == 0 || tracker.Snapshots[i - 1].Caption != caption))
            {
                float x = right - (last - i) * scale;
                e.Graphics.DrawLine(Pens.Gray, x, 0, x, height);
                e.Graphics.DrawString(caption, Font, Brushes.Gray, x + 2, height - Font.Height);
            }
        }

        for (int source = 0; source < tracker.Sources.Count; source++)
        {
            if (row >= tracker.ColumnFlags[source].Length || !tracker.ColumnFlags[source][row])
            {
                continue;
            }
            decimal minimum = tracker.Minimums[source];
            decimal range = tracker.Maximums[source] - minimum;
            Color color = PortSettings.GetColour(source);
            using (Pen pen = new Pen(color))
            {
                PointF previous = PointF.Empty;
                for (int i = last; i >= 0; i--)
                {
                    float x = right - (last - i) * scale;
                    if (x < 0)
                    {
                        break;
                    }
                    // A source whose readings never changed is drawn along the middle.
                    float part = range == 0 ? 0.5f : (float)((tracker.Snapshots[i].Numbers[source] - minimum) / range);
                    PointF point = new PointF(x, height - part * height);
                    if (i != last)
                    {
                        e.Graphics.DrawLine(pen, previous, point);
                    }
                    previous = point;
                }
            }
            using (Brush brush = new SolidBrush(color))
            {
                e.Graphics.DrawString(tracker.ColumnNames[source] + ": " + tracker.Snapshots[last].Texts[source], Font, brush, 2, 2 + textLine * Font.Height);
            }
            textLine++;
        }

        if (cursor != -1)
        {
            e.Graphics.DrawLine(Pens.Black, right, 0, right, height);
        }
    }
}
