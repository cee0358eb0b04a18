using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Small modal message, wait and confirm dialog. The caption line, the text and the confirm button
/// text come from the caller; an empty button text shows no button. When <c>closable</c> is false
/// the dialog has no close box and only the code that opened it closes it. A timeout above 0 closes
/// it after that many milliseconds. Closing it without confirming counts as a cancel, which the
/// sessions poll from their worker threads.
/// </summary>
public sealed class CancelToken : Form
{
    private Label captionLabel;
    private Label textLabel;
    private Button confirmButton;
    private Timer closeTimer;
    private volatile bool confirmed = false;
    private volatile bool cancelled = false;

    public CancelToken(string caption, string text, string buttonText, bool closable, int timeout)
    {
        captionLabel = new Label();
        textLabel = new Label();
        confirmButton = new Button();
        closeTimer = new Timer();

        captionLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
        captionLabel.Location = new Point(12, 12);
        captionLabel.Size = new Size(396, 48);
        textLabel.Location = new Point(12, 64);
        textLabel.Size = new Size(396, 64);
        confirmButton.Location = new Point(288, 136);
        confirmButton.Size = new Size(120, 32);
        confirmButton.Click += new EventHandler(ConfirmClick);
        closeTimer.Tick += new EventHandler(TimeoutTick);

        ClientSize = new Size(420, 180);
        Controls.Add(captionLabel);
        Controls.Add(textLabel);
        Controls.Add(confirmButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        TopMost = true;
        FormClosed += new FormClosedEventHandler(DialogClosed);

        SetStatus(caption, text, buttonText, closable, timeout);
    }

    /// <summary>
    /// Replaces the texts, the close box and the timeout of the open dialog; MainForm uses it to
    /// turn the upload wait into a failure notice.
    /// </summary>
    public void SetStatus(string caption, string text, string buttonText, bool closable, int timeout)
    {
        Text = caption;
        captionLabel.Text = caption;
        textLabel.Text = text;
        confirmButton.Text = buttonText;
        confirmButton.Visible = buttonText != string.Empty;
        ControlBox = closable;
        closeTimer.Enabled = false;
        if (timeout > 0)
        {
            closeTimer.Interval = timeout;
            closeTimer.Enabled = true;
        }
    }

    /// <summary>True once the user pressed the confirm button.</summary>
    public bool Confirmed()
    {
        return confirmed;
    }

    /// <summary>True once the dialog was closed without confirming.</summary>
    public bool IsCancelled()
    {
        return cancelled;
    }

    /// <summary>
    /// Also acknowledges the prompt for a worker that polls Logger.Acknowledged (ProgressLogForm).
    /// </summary>
    private void ConfirmClick(object sender, EventArgs e)
    {
        confirmed = true;
        Logger.Acknowledged = true;
        DialogResult = DialogResult.OK;
    }

    private void TimeoutTick(object sender, EventArgs e)
    {
        closeTimer.Enabled = false;
        Close();
    }

    private void DialogClosed(object sender, FormClosedEventArgs e)
    {
        closeTimer.Enabled = false;
        cancelled = !confirmed;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            closeTimer.Dispose();
        }
        base.Dispose(disposing);
    }
}
