using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The unit scan (ProgressLogForm, F11 / F12 on the start page) through the form's own worker.
/// </summary>
public class ProgressLogFormTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "t7-" + Guid.NewGuid().ToString("N"));

    public ProgressLogFormTests()
    {
        Directory.CreateDirectory(dir);
        PortSettings.SetStartupPath(dir);
        Logger.Close();
    }

    public void Dispose()
    {
        PortSettings.SetSlotType(0, 0);
        PortSettings.SetInterfaceType(0);
        Logger.Close();
        Directory.Delete(dir, true);
    }

    private static string Text(int key)
    {
        return Localizer.Translate(StringTable.Get(key));
    }

    /// <summary>
    /// A K-line cable in the first adapter slot (interface kind 1: no adapter wait). Under Mono the
    /// port cannot be set up, so each unit the cable reaches ends in its session's port-failure
    /// branch and none answers: the window shows only the start and end lines, the bar reaches its
    /// end, and the program log holds one port failure per unit tried. The 45 rows hold 25 such
    /// units once consecutive repeats collapse; the other rows need a text adapter.
    /// </summary>
    [Fact]
    public void PlainScanTriesEachUnitTheCableReachesAndRunsToItsEnd()
    {
        // The scan list names its rows through Localizer; a null name stops the worker with an
        // InvalidCastException, which would end the whole test run.
        Assert.NotNull(Text(-1453021490));
        for (int slot = 0; slot < 4; slot++)
        {
            PortSettings.SetSlotType(slot, slot == 0 ? 1 : 0);
        }
        int logStart = Logger.GetText().Length;
        string end = Text(-1452518826);

        ProgressLogForm form = new ProgressLogForm(false);
        TextBox log = form.Controls.OfType<TextBox>().Single();
        ProgressBar bar = form.Controls.OfType<ProgressBar>().Single();
        bool ended = false;
        try
        {
            Ui.CloseModals(() =>
            {
                form.Show();
                ended = Ui.WaitFor(() => bar.Value == bar.Maximum && log.Text.Contains(end), 90000);
            });
        }
        finally
        {
            form.Close();
        }

        Assert.True(ended);
        Assert.Equal(Text(-1452975087) + Environment.NewLine + Environment.NewLine + end + Environment.NewLine, log.Text);
        string programLog = Logger.GetText().Substring(logStart);
        string failure = new NotImplementedException().Message;
        Assert.Equal(25, programLog.Split(new[] { failure }, StringSplitOptions.None).Length - 1);
        Assert.True(form.IsDisposed);
    }

    /// <summary>
    /// An adapter of interface kind 4 in the first slot: the scan first opens the default port,
    /// and when that port does not open (under Mono it cannot be set up) it asks for the adapter
    /// with the wait dialog.
    /// </summary>
    [Fact]
    public void AdapterScanAsksForTheAdapterWhenItsPortDoesNotOpen()
    {
        for (int slot = 0; slot < 4; slot++)
        {
            PortSettings.SetSlotType(slot, slot == 0 ? 4 : 0);
        }
        ProgressLogForm form = new ProgressLogForm(false);
        bool asked = false;
        try
        {
            Ui.CloseModals(() =>
            {
                form.Show();
                Ui.WaitFor(() => asked, 15000);
            }, modal => asked |= modal is CancelToken);
        }
        finally
        {
            form.Close();
        }

        Assert.True(asked);
    }
}
