using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class MainFormTests
{
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    private static IEnumerable<Control> Inside(Control parent)
    {
        return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Inside(c)));
    }

    /// <summary>
    /// Runs Program.Main on this thread. Once the main window has loaded (the start-up notice has
    /// closed itself and the loading panel is gone), whileShown runs on it and every window closes.
    /// The program's files (log, settings) go to the fresh folder returned, not beside the test host.
    /// </summary>
    private static string RunProgram(Action<MainForm> whileShown)
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        PortSettings.SetStartupPath(dir);
        Exception failure = null;
        DateTime end = DateTime.Now.AddSeconds(60);
        Timer timer = new Timer();
        timer.Interval = 200;
        timer.Tick += (s, e) =>
        {
            MainForm form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
            bool loaded = form != null && form.Visible && !Field<Panel>(form, "loadingPanel").Visible && Application.OpenForms.Count == 1;
            if (!loaded && DateTime.Now < end)
            {
                return;
            }
            timer.Stop();
            PortSettings.SetStartupPath(dir);
            try
            {
                Assert.True(loaded, "the main window did not load");
                whileShown(form);
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                open.Close();
            }
        };
        timer.Start();
        typeof(MainForm).Assembly.GetType("Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        timer.Dispose();
        if (failure != null)
        {
            throw failure;
        }
        return dir;
    }

    [Fact]
    public void ProgramMainOpensTheStartPageAndClosingSavesTheSettings()
    {
        Logger.ReadInterval = 0;
        string dir = RunProgram(form =>
        {
            // The history page's rate is set at start-up, whether or not its scale items parse.
            ComboBox rate = Field<ComboBox>(form, "comboRate");
            Assert.Equal(rate.Items.Count - 1, rate.SelectedIndex);
            Assert.Equal(Logger.ReadIntervals[rate.SelectedIndex], Logger.ReadInterval);
            TabControl tabs = Field<TabControl>(form, "mainTabs");
            Assert.Equal(new[] { Field<TabPage>(form, "startPage"), Field<TabPage>(form, "historyPage") }, tabs.TabPages.Cast<TabPage>());
            // Without the hidden unit rows the fixed tables still show: 4 levels, 11 categories.
            Assert.Equal(4, Field<DataGridView>(form, "gridValues").Rows.Count);
            Assert.Equal(11, Field<DataGridView>(form, "gridHistory").Rows.Count);
            ((List<SimpleValueData>)Field<DataGridView>(form, "gridSimpleValues").DataSource)[3].Value = "note";
        });
        Assert.Contains("Value3=note", File.ReadAllLines(Path.Combine(dir, ResourceStrings2.Get(2500))));
    }

    [Fact]
    public void FunctionKeysMoveBetweenTheSessionPagesWhereverTheFocusIsAndTheEndShowsTheStartPage()
    {
        RunProgram(form =>
        {
            // No unit can connect with placeholder strings, so the session's event is raised here.
            form.GetType().GetMethod("OnSessionConnected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new SessionArgs() });
            TabControl tabs = Field<TabControl>(form, "mainTabs");
            string[] pages = { "tabIdentification", "tabFaultCodes", "tabLiveValues", "historyPage", "tabCommands", "tabDiagnostics", "outputPage" };
            Assert.Equal(pages.Select(p => Field<TabPage>(form, p)), tabs.TabPages.Cast<TabPage>());
            Keys[] keys = { Keys.F3, Keys.F4, Keys.F5, Keys.F6, Keys.F7, Keys.F2 };
            int[] targets = { 1, 2, 3, 4, 5, 0 };
            for (int i = 0; i < keys.Length; i++)
            {
                // The focus is inside the page, as after a click in it; the key goes to the
                // focused control's window as the keyboard delivers it.
                Control focused = Inside(tabs.SelectedTab).First(c => c.CanSelect);
                Assert.True(focused.Focus());
                foreach (int message in new[] { 0x0100, 0x0101 })
                {
                    Message press = Message.Create(focused.Handle, message, (IntPtr)keys[i], IntPtr.Zero);
                    focused.WindowTarget.OnMessage(ref press);
                }
                Assert.Same(Field<TabPage>(form, pages[targets[i]]), tabs.SelectedTab);
            }
            // The session's end, here from tabIdentification at index 0, shows the start page again.
            form.GetType().GetMethod("PostResult", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, new FrameArgs(true) });
            Assert.True(Field<TabPage>(form, "startPage").Visible);
        });
    }

    /// <summary>
    /// Clearing the fault codes (buttonClearCodes's handler; the button shows on a session page) of a
    /// simulated session: the worker clears them and closes the one wait dialog itself.
    /// </summary>
    [Fact]
    public void ClearingTheFaultCodesClosesItsWaitDialogWhenDone()
    {
        RunProgram(form =>
        {
            Logger.SimulationMode = true;
            PortSettings.SetInterfaceType(2);
            DeviceBase2 session = DeviceBase2.Create(StringTable.Get(-1453022410), string.Empty, 0x10, new List<DeviceEntry>(), new List<DeviceEntry>(), string.Empty);
            form.GetType().GetField("session", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, session);
            List<Form> dialogs = new List<Form>();
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                Ui.CloseModals(() => form.GetType().GetMethod("OnClearCodesClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty }), dialog =>
                {
                    if (!dialogs.Contains(dialog))
                    {
                        dialogs.Add(dialog);
                    }
                    return watch.ElapsedMilliseconds > 10000;
                });
                Assert.InRange(watch.ElapsedMilliseconds, 1000, 10000);
                Assert.Single(dialogs);
                Assert.Empty(session.ReadFaults());
            }
            finally
            {
                Logger.SimulationMode = false;
                PortSettings.SetInterfaceType(0);
            }
        });
    }

    [Fact]
    public void AFailedLogUploadShowsItsStatusAndClosesItsDialog()
    {
        RunProgram(form =>
        {
            // The button shows after a session that logged more than 20 lines; none can run here.
            Button upload = Field<Button>(form, "buttonUploadLog");
            upload.Visible = true;
            bool failureShown = false;
            Stopwatch watch = Stopwatch.StartNew();
            Ui.CloseModals(upload.PerformClick, dialog =>
            {
                Button confirm = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Visible);
                if (confirm != null)
                {
                    confirm.PerformClick();
                }
                // The failure status takes the close box away.
                failureShown |= confirm == null && !dialog.ControlBox;
                return watch.ElapsedMilliseconds > 10000;
            });
            Assert.True(failureShown);
            Assert.InRange(watch.ElapsedMilliseconds, 2000, 10000);
            Assert.Null(Field<CancelToken>(form, "waitDialog"));
        });
    }
}
