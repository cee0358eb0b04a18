using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Modal wait dialog that MainForm keeps open (as connectDialog) while a session connects or a
/// command runs on the unit. MainForm closes it when the session reports back. Closing it by hand
/// sets Logger.CancelRequested, the cancel request that the sessions check before and after connecting.
/// </summary>
public sealed class TableDataDialog : Form
{
    private Label titleLabel;
    private ProgressBar progressBar;
    private bool closedByOwner = false;

    public TableDataDialog(string title)
    {
        titleLabel = new Label();
        progressBar = new ProgressBar();

        titleLabel.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
        titleLabel.Location = new Point(12, 12);
        titleLabel.Size = new Size(396, 48);
        titleLabel.Text = title;
        progressBar.Location = new Point(12, 72);
        progressBar.Size = new Size(396, 24);
        progressBar.Style = ProgressBarStyle.Marquee;

        ClientSize = new Size(420, 110);
        Controls.Add(titleLabel);
        Controls.Add(progressBar);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = title;
        FormClosed += new FormClosedEventHandler(DialogClosed);
    }

    /// <summary>Closes the dialog without asking the session to cancel.</summary>
    public new void Close()
    {
        closedByOwner = true;
        base.Close();
    }

    private void DialogClosed(object sender, FormClosedEventArgs e)
    {
        if (!closedByOwner)
        {
            Logger.CancelRequested = true;
        }
    }
}
