/*
 * Runs the main window of a unit diagnostic program. On first show it loads settings, binds the
 * start-page unit tables and checks the licence and activation data, then waits for the user to
 * pick a unit. Starting a session builds a DeviceBase2 from the selected summary row and runs its
 * Start on a worker thread, while a modal dialog stays open to receive the session's events
 * through Invoke. Log upload follows the same pattern: the waitDialog field is shared by the click
 * handler, the worker and the callbacks that update or close the dialog. Localized texts, tooltips
 * and fonts are applied to controls found by walking the control tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public sealed partial class MainForm : Form
{
    /// <summary>
    /// The current session, set by OnStartClick and replaced on each start. It is null before the
    /// first start and after the factory returns none. HandleFormClosing disconnects it when set.
    /// </summary>
    private DeviceBase2 session;
    private TabControl mainTabs;
    private TabPage tabIdentification;
    private MenuStrip menuMain;
    private ToolStripMenuItem menuFile;
    private ToolStripMenuItem menuHelp;
    private StatusStrip statusBar;
    private DataGridView gridIdentification;
    private ToolStripStatusLabel statusLabel;
    private ToolStripStatusLabel statusDetail;
    private TabPage outputPage;
    private TabPage tabFaultCodes;
    private TabPage tabLiveValues;
    private TabPage historyPage;
    private DataGridView gridLiveValues;
    private System.Windows.Forms.Timer refreshTimer;
    private TextBox logBox;
    private Label labelSearch;
    private ComboBox comboScale;
    private Button buttonRecord;
    private Button buttonSaveRecording;
    private Label labelStatus;
    private TextBox detailBox;
    private TabPage tabCommands;
    private TabPage tabDiagnostics;
    private TextBox textCommandOutput;
    private DataGridView gridCommands;
    private Label labelFilter;
    private ComboBox comboRate;
    private Button buttonRunCommand;
    private Label labelConnection;
    private Button buttonClearCodes;
    private TextBox noteBox;
    private DataGridView gridFaultCodes;
    private System.Windows.Forms.Timer pollTimer;
    private SaveFileDialog saveDialog;
    private TabPage startPage;
    private Button buttonSettings;
    private Button buttonStartSession;
    private DataGridView gridSummary;
    private Button buttonDisconnect;
    private Label labelVersion;
    private Label labelHint;
    private Panel panelTop;
    private Button buttonSelectedFirst;
    private Label labelTitle;
    private DataGridView gridMaps;
    private DataGridView gridValues;
    private Label labelUnit;
    private Label labelRange;
    private DataGridViewTextBoxColumn columnCategory;
    private DataGridViewTextBoxColumn columnValue;
    private Label labelNote;
    private Button buttonSortAscending;
    private Button buttonSortDescending;
    private ToolStripStatusLabel blinkStatus;
    private Label labelCount;
    private ImageList iconList;
    private DataGridView gridHistory;
    private Label labelHistory;
    private SplitContainer splitMain;
    private DataGridViewTextBoxColumn columnAddress;
    private DataGridViewTextBoxColumn columnMapId;
    private DataGridViewTextBoxColumn columnDataType;
    private DataGridViewTextBoxColumn columnMinimum;
    private DataGridViewTextBoxColumn columnHistoryId;
    private DataGridViewTextBoxColumn columnStep;
    private Button buttonScan;
    private Panel panelLeft;
    private Panel panelRight;
    private Label labelCaption;
    private Panel panelBody;
    private Panel panelFooter;
    private Panel panelHeader;
    private SplitContainer splitLeft;
    private SplitContainer splitRight;
    private DataGridViewTextBoxColumn columnKey;
    private DataGridViewTextBoxColumn columnDescription;
    private DataGridViewTextBoxColumn columnUnit;
    private DataGridViewCheckBoxColumn columnSelected;
    private DataGridViewTextBoxColumn columnValueText;
    private DataGridViewTextBoxColumn columnComment;
    private GaugeControl initialGauge;
    private ControlPanel gaugeHost;
    private Label labelEditor;
    private ComboBox comboRows;
    private ControlPanel legendHost;
    private Panel panelFilters;
    private ComboBox comboRecordings;
    private Label labelSort;
    private Button buttonLoadRecording;
    private Panel panelContent;
    private Panel panelHeaderBar;
    private TextBox recordingNameBox;
    private SplitContainer splitEditor;
    private Panel panelSidebar;
    private Panel panelDetails;
    private SplitContainer splitDetails;
    private DataGridView gridDiagnostics;
    private DataGridViewCheckBoxColumn columnActive;
    private DataGridViewTextBoxColumn columnLabel;
    private DataGridViewTextBoxColumn columnDetail;
    private TextBox textDiagnosticOutput;
    private Button buttonRunDiagnostic;
    private CheckBox checkSelectedFirst;
    private DataGridView gridSelectedValues;
    private DataGridViewCheckBoxColumn columnChecked;
    private DataGridViewTextBoxColumn columnId;
    private DataGridViewTextBoxColumn columnTitle;
    private DataGridViewCheckBoxColumn columnFlag;
    private DataGridViewTextBoxColumn columnStart;
    private DataGridViewTextBoxColumn columnEnd;
    private FlowLayoutPanel flowButtons;
    private System.Windows.Forms.Timer alertTimer;
    private Label labelSplash;
    private DataGridViewTextBoxColumn columnOffset;
    private DataGridViewTextBoxColumn columnScale;
    private DataGridViewTextBoxColumn columnMinimumValue;
    private DataGridViewTextBoxColumn columnMaximumValue;
    private Button buttonUp;
    private Button buttonDown;
    private Button buttonLeft;
    private Button buttonPresetReport;
    private Button buttonCancel;
    private Label labelProgress;
    private DataGridView gridSimpleValues;
    private DataGridViewTextBoxColumn columnIndexValue;
    private DataGridViewTextBoxColumn columnValueCell;
    private OpenFileDialog openDialog;
    private Button buttonClose;
    private Button buttonUploadLog;
    private Label labelStatusText;
    private CheckBox checkEnable;
    private Label detailLabel;
    private ToolTip toolTips;
    private Panel loadingPanel;
    private Button buttonDeselectAll;
    private Button buttonSelectAll;
    private DataGridViewTextBoxColumn columnUnitId;
    private DataGridViewTextBoxColumn columnColumn;
    private DataGridViewTextBoxColumn columnUnitName;
    private DataGridViewTextBoxColumn columnRaw;
    private DataGridViewTextBoxColumn columnDisplay;
    private DataGridViewTextBoxColumn columnUnitAddress;
    private DataGridViewTextBoxColumn columnOffsetValue;
    private DataGridViewTextBoxColumn columnVariant;
    private DataGridViewTextBoxColumn columnMinValue;
    private DataGridViewTextBoxColumn columnMaxValue;
    private DataGridViewTextBoxColumn columnNote;
    private FlowLayoutPanel flowActions;
    private Button buttonRun;
    private TextBox codeBox;
    private static Comparison<TableDataRowP> ascendingComparison;
    private static Comparison<TableDataRowP> descendingComparison;

    /// <summary>
    /// This same list object is handed to Logger.ScanRows and to DeviceBase2.Create.
    /// </summary>
    private List<DeviceEntry> scanRows = new List<DeviceEntry>();
    private List<DeviceEntry> commandRows = new List<DeviceEntry>();
    private List<DeviceEntry> diagnosticRows = new List<DeviceEntry>();
    /// <summary>
    /// Passed to DeviceBase2.Create together with scanRows when a session starts.
    /// </summary>
    private List<DeviceEntry> identificationRows = new List<DeviceEntry>();
    private List<LabelInfo> mapList = new List<LabelInfo>();
    private List<DeviceEntry> filteredRows = new List<DeviceEntry>();
    private List<string> logLines = new List<string>();
    /// <summary>
    /// Holds exactly ten entries, indexes 0 to 9. LoadTableData fills them from
    /// PortSettings.ReadValue and binds them to gridSimpleValues. HandleFormClosing writes them
    /// back by the same indexes.
    /// </summary>
    private List<SimpleValueData> simpleValues = new List<SimpleValueData>();
    /// <summary>
    /// Set only by ConfirmExit. When true, HandleFormClosing starts a process from the startup path
    /// after everything has been saved.
    /// </summary>
    private bool exitRequested = false;
    /// <summary>
    /// Non-null only while OnUploadLogClick has a dialog open. That blocks a second upload and lets
    /// the worker's callbacks reach the open dialog.
    /// </summary>
    private CancelToken waitDialog = null;
    /// <summary>
    /// Set by OnStartClick to the dialog shown modally while the session starts.
    /// </summary>
    private TableDataDialog connectDialog = null;
    private string settingsFile = ResourceStrings2.Get(2500);
    private string logFile = ResourceStrings2.Get(2501);
    private string productName = StringTable.Get(-1452517394);
    private string currentPort = string.Empty;
    private string currentTable = string.Empty;
    private int idleTicks = 0;
    private string cachedValue = string.Empty;
    private bool noCodesLogged = false;
    private bool isConnected = false;
    private string lastFaultKeys = string.Empty;
    private List<LabelInfo> faultCodes = null;
    private string ecuType = StringTable.Get(-1452516518);
    private string ecuToken = StringTable.Get(-1452517520);
    private string footerText = string.Empty;
    private string detailPrefix = StringTable.Get(-1452975969);
    private bool closeWarned = false;
    private IContainer components = null;

    public MainForm()
    {
        this.InitializeComponent();
        // Stays visible over the form until ShowVersion hides it, at the end of HandleFormShown.
        loadingPanel.Visible = true;
    }

    /// <summary>
    /// Runs when the form is first shown. It covers the form with the loading panel, prepares the
    /// logger and paths, and loads settings, layout and fonts. After that it binds the views, runs
    /// the licence checks in LoadTableData and handles the command line. ShowVersion comes after
    /// LoadTableData, so the loading panel stays up through any countdown dialog shown there.
    /// </summary>
    private void HandleFormShown(object sender, EventArgs e)
    {
        loadingPanel.Size = new Size(this.Width, this.Height);

        // Centres the splash label. For example, a 1000 by 700 form with a 200 by 50 label places
        // it at (400, 325).
        labelSplash.Location = new Point((this.Width - labelSplash.Width) / 2, (this.Height - labelSplash.Height) / 2);

        // Logger gets the shared scan list and a running stopwatch before its first Write.
        // HandleFormClosing stops the stopwatch.
        Logger.ScanRows = scanRows;
        Logger.Stopwatch = Stopwatch.StartNew();
        Logger.Write(ResourceStrings2.Get(2456), 0);
        WindowState = FormWindowState.Maximized;

        statusLabel.Text = ResourceStrings2.Get(2457);
        statusDetail.Text = string.Empty;
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
        string version = assembly.GetName().Version.ToString();
        // The title is a fixed prefix plus the assembly version, with one fixed substring removed
        // from the version text. The same title is kept in Logger.Title.
        Logger.Title = StringTable.Get(-1452975996) + version.Replace(StringTable.Get(-1452975751), string.Empty);

        this.Text = Logger.Title;

        // Both paths are handed to PortSettings before any of its Load calls run.
        PortSettings.SetStartupPath(System.Windows.Forms.Application.StartupPath);
        PortSettings.SetExecutablePath(System.Windows.Forms.Application.ExecutablePath);

        Logger.Platform = ByteFormatter.GetArchitecture();
        PortSettings.LoadSettings();
        PortSettings.LoadLayout();
        PortSettings.LoadFonts();
        InitializeViews();

        // The hardware id has a fixed substring removed. LoadTableData derives it again the same
        // way for its keys.
        Logger.HardwareId = ByteFormatter.GetHardwareId().Replace(StringTable.Get(-1452517520), string.Empty);
        this.LoadTableData();

        Logger.Write(ResourceStrings2.Get(2458), 0);
        buttonStartSession.Enabled = true;
        buttonSettings.Enabled = true;
        buttonDisconnect.Enabled = false;

        ShowVersion(version);

        // Each argument that splits on '=' into exactly two parts, and whose lower-cased name
        // matches a fixed key, picks a stored value index. For example, "name=3" gives two parts,
        // while "name=3=4" gives three and is ignored. args[0], the program path, goes through the
        // same test.
        string[] args = System.Environment.GetCommandLineArgs();
        string arg = string.Empty;

        for (int i = 0; i < args.Length; i++)
        {
            arg = args[i];
            string[] parts = arg.Split('=');
            if (parts.Length == 2 && parts[0].ToLower() == StringTable.Get(-1452975776))
            {
                int fileNo = ByteFormatter.ToInt(parts[1]);
                // A non-empty stored value at that index records the index in Logger.LogFileIndex
                // and starts a session without a click. An empty one closes the form instead.
                if (PortSettings.ReadValue(fileNo) != string.Empty) {
                    Logger.LogFileIndex = fileNo;
                    // Blocks the UI thread for 200 ms, then calls the start handler with null
                    // sender and args.
                    System.Threading.Thread.Sleep(200);
                    OnStartClick(null, null);
                } else {
                    Close();
                }
            }
        }
    }

    /// <summary>
    /// Binds the four start-page grids to the unit tables, each through a DataView that the cascade
    /// filters narrow down, then restores the last unit. The values grid is bound last: binding it
    /// selects its first row, which runs the cascade over the three grids below, already bound. A
    /// cascade that fails is logged and the page opens with what loaded.
    /// </summary>
    private void InitializeViews()
    {
        TableLoader loader = new TableLoader();
        try
        {
            gridMaps.DataSource = new DataView(loader.RecordTable);
            gridHistory.DataSource = new DataView(loader.CodeTable);
            gridSummary.DataSource = new DataView(loader.Destination);
            gridValues.DataSource = new DataView(loader.FirstTable);
            SelectRowById();
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 0);
        }
    }

    /// <summary>
    /// Last step of loading: the program version goes into the status bar and the loading panel
    /// that covered the form since the constructor is hidden.
    /// </summary>
    private void ShowVersion(string version)
    {
        statusDetail.Text = version;
        loadingPanel.Visible = false;
    }

    /// <summary>
    /// Called when the licence or activation data cannot be loaded, or when the built-in check
    /// fails under an unexpected executable name. It logs that and sets Logger.bvg, which keeps
    /// ActivationForm from accepting the offline serial list, so only an online activation can
    /// make this copy activated.
    /// </summary>
    private void RequireActivation()
    {
        Logger.Write(ResourceStrings2.Get(2466), 0);
        Logger.bvg = true;
    }

    /// <summary>
    /// Runs after a session whose unit configuration did not match this installation's licence
    /// data (Logger.bva points). The activated features are withdrawn for the rest of the run and
    /// activation is required again.
    /// </summary>
    private void RefreshStatus()
    {
        RequireActivation();
        Logger.bvb = false;
        // Turns off the extended scan, which is only enabled for an activated copy.
        buttonRun.Enabled = false;
    }

    /// <summary>
    /// Puts new texts into the open wait dialog. The user may already have closed it.
    /// </summary>
    private void ShowUploadStatus(string caption, string text, string buttonText, bool closable, int timeout)
    {
        if (waitDialog != null)
        {
            waitDialog.SetStatus(caption, text, buttonText, closable, timeout);
        }
    }

    /// <summary>
    /// Closes the open wait dialog (log upload or clearing fault codes), which ends its
    /// ShowDialog. The user may already have closed it.
    /// </summary>
    private void CloseWaitDialog()
    {
        if (waitDialog != null)
        {
            waitDialog.Close();
        }
    }

    /// <summary>
    /// Starts a session with the unit selected in the summary grid. LoadSelectedItem fills the
    /// entry lists from the unit's catalog; the factory then builds the session from the row's
    /// protocol, variant and hexadecimal address, and the session connects on a worker thread while
    /// the wait dialog is open. Its events bring up the session tabs (ApplyConnectedState), report
    /// command results and progress texts (ShowSessionMessage) and put the start page back (PostResult). Logger.SimulationMode,
    /// set by Ctrl+F10, makes it a simulated session.
    /// </summary>
    private void OnStartClick(object sender, EventArgs e)
    {
        Logger.CancelRequested = false;
        // The buttons for other work stay disabled while the session runs. If the factory returns
        // no session, ApplyFinishedState(true) is called instead.
        buttonStartSession.Enabled = false;
        buttonSettings.Enabled = false;
        buttonScan.Enabled = false;
        buttonRun.Enabled = false;
        LoadSelectedItem();
        // A catalog that cannot be opened has closed the form.
        if (IsDisposed)
        {
            return;
        }
        // Requires a selected row in gridSummary. The unit, protocol, variant and address are read
        // from that row's named columns.
        DataGridViewRow row = gridSummary.SelectedRows[0];
        string unit = row.Cells[columnUnitName.Name].Value.ToString();
        string protocol = row.Cells[columnDisplay.Name].Value.ToString();
        string variant = row.Cells[columnVariant.Name].Value.ToString();
        // The address cell is parsed as hexadecimal without a prefix. For example, "1A" gives 26,
        // while "1FF" exceeds a byte and throws OverflowException.
        byte address = byte.Parse(row.Cells[columnUnitAddress.Name].Value.ToString(), NumberStyles.HexNumber);
        session = DeviceBase2.Create(protocol, variant, address, identificationRows, scanRows, string.Empty);
        // The factory has no session for this unit with the current interface settings.
        if (session == null)
        {
            ApplyFinishedState(true);
            return;
        }
        // All four handlers are attached before the worker thread starts, so events raised early
        // in Start have a receiver.
        session.Finished += new FrameEventHandler(PostResult);
        session.Connected += new SessionEventHandler(OnSessionConnected);
        session.CommandResult += new MessageEventHandler(OnSessionMessage);
        session.StatusMessage += new MessageStatusHandler(OnSessionMessage);
        statusLabel.Text = unit;
        TableDataDialog dialog = new TableDataDialog(unit);
        connectDialog = dialog;
        new Thread(new ThreadStart(session.Start)).Start();
        // The session's events reach the form through Invoke, so they run inside this modal loop,
        // once the dialog is shown.
        dialog.ShowDialog();
    }

    private void OnSettingsClick(object sender, EventArgs e)
    {
        new SettingsDialog().ShowDialog();
        // The dialog may have changed the language and the fonts.
        ApplyFontsAndTexts();
    }

    /// <summary>Scans for the units on the interface (buttonScan, F11).</summary>
    private void OnScanClick(object sender, EventArgs e)
    {
        new ProgressLogForm(false).ShowDialog();
    }

    /// <summary>
    /// The extended scan, which also reads each unit's labels (buttonRun, F12; enabled only for an
    /// activated copy).
    /// </summary>
    private void OnExtendedScanClick(object sender, EventArgs e)
    {
        new ProgressLogForm(true).ShowDialog();
    }

    /// <summary>
    /// Calls RefreshStatus on the UI thread, but only when ByteFormatter.IsUiReady returns true.
    /// Any exception from Invoke is discarded.
    /// </summary>
    private void RunOnUiThread()
    {
        if (ByteFormatter.IsUiReady())
        {
            try
            {
                this.Invoke(new UiAction(RefreshStatus), new object[0]);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Fills the ten simple values, derives the licence and activation keys from the hardware id
    /// and stored serial, and loads and verifies both data sets. It then sets Logger.LicenseValid,
    /// WasActivated and ActivationValid. The activation countdown dialog may be shown before
    /// control returns to HandleFormShown.
    /// </summary>
    private void LoadTableData()
    {
        string activationKey = string.Empty;
        string activation = string.Empty;
        string hardwareId = Logger.HardwareId;
        string licenseKey = string.Empty;
        string license = string.Empty;

        simpleValues.Clear();
        buttonStartSession.Enabled = true;
        buttonSettings.Enabled = true;
        buttonDisconnect.Enabled = false;

        // Reads indexes 0 to 9 from PortSettings. HandleFormClosing relies on these ten entries.
        for (int i = 0; i < 10; i++)
        {
            simpleValues.Add(new SimpleValueData(i, PortSettings.ReadValue(i)));
        }
        gridSimpleValues.DataSource = simpleValues;

        // Recomputes the hardware id the same way as HandleFormShown, replacing the Logger value
        // read at the top.
        hardwareId = ByteFormatter.GetHardwareId().Replace(StringTable.Get(-1452517520), string.Empty);
        string moduleName = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;

        // Compares the lower-cased module name with ExePrefix followed by ExeSuffix.
        // isAlternateExe below also puts ExeMiddle between them.
        bool isOriginalExe = moduleName.ToLower() == ByteFormatter.ExePrefix + ByteFormatter.ExeSuffix;

        // The session tabs are hidden and the history page is shown again before the licence
        // checks run.
        this.HideTabs(true);
        this.ShowTab(historyPage);
        Localizer.Initialize();
        ByteFormatter.Prepare();

        Logger.Write(ResourceStrings2.Get(2459), 0);
        // Both keys are derived from the same hardware id and stored serial. Each key is later
        // checked against its own data set.
        licenseKey = ByteFormatter.GetLicenseKey(hardwareId, PortSettings.GetSerial());
        activationKey = ByteFormatter.GetActivationKey(hardwareId, PortSettings.GetSerial());
        bool isAlternateExe = false;
        Logger.Write(ResourceStrings2.Get(2460), 0);

        // If either load throws, RequireActivation runs and Logger.Commit is skipped. The licence
        // and activation strings then stay empty when they reach Verify. If LoadLicense throws,
        // isAlternateExe also stays false.
        try
        {
            license = Localizer.LoadLicense(string.Empty, licenseKey);
            isAlternateExe = moduleName.ToLower() == ByteFormatter.ExePrefix + ByteFormatter.ExeMiddle + ByteFormatter.ExeSuffix;
            activation = Localizer.LoadActivation(string.Empty, activationKey);
            Logger.Write(ResourceStrings2.Get(2461), 0);
            Logger.Commit();
        }
        catch (Exception)
        {
            RequireActivation();
            Logger.Write(ResourceStrings2.Get(2462), 0);
        }

        Logger.Write(ResourceStrings2.Get(2463), 0);
        // The licence is verified with true as the third argument; the activation check below uses
        // false.
        Logger.LicenseValid = Localizer.Verify(license, licenseKey, true);
        Logger.Write(ResourceStrings2.Get(2464), 0);

        labelStatus.Text = string.Empty;
        labelConnection.Text = StringTable.Get(-1452518292);
        // Selects the last rate entry. If the list is empty this becomes -1, which clears the
        // selection.
        comboRate.SelectedIndex = comboRate.Items.Count - 1;
        // The scale and row items of the history page must parse as numbers; where they do not,
        // that is logged and the page keeps its designer layout.
        try
        {
            // comboScale needs at least three items and comboRows at least one. Only
            // FormatException is caught here.
            comboScale.SelectedIndex = 2;
            comboRows.SelectedIndex = 0;
            // Runs the layout handler once with null sender and args, so that handler must not
            // depend on them.
            LayoutChanged(null, null);
        }
        catch (FormatException ex)
        {
            Logger.Write(ex.Message, 0);
        }

        // The result of Localizer.Verify is copied into WasActivated. ActivationValid is then
        // replaced by the result of ByteFormatter.Validate, run after Reset. So WasActivated keeps
        // the first check's result.
        Logger.ActivationValid = Localizer.Verify(activation, activationKey, false);
        // Activation is required only when the built-in check fails and the module name matches
        // neither expected name. For example, a failed check under a renamed executable sets
        // Logger.bvg.
        if (!Localizer.Verify(ResourceStrings2.Get(2465), StringTable.Get(-1452975761), false) && !isOriginalExe && !isAlternateExe)
        {
            RequireActivation();
        }

        Logger.Write(ResourceStrings2.Get(2467), 0);
        Logger.WasActivated = Logger.ActivationValid;
        ByteFormatter.Reset();
        Logger.ActivationValid = ByteFormatter.Validate(activation, activationKey);

        // The countdown form appears only when the notice setting is on and the first activation
        // check failed.
        if (PortSettings.NoticeEnabled() && !Logger.WasActivated)
        {
            new FlashCountdownForm().ShowDialog();
            // Processes pending messages after the countdown closes, before HandleFormShown goes
            // on.
            System.Windows.Forms.Application.DoEvents();
        }
    }

    /// <summary>
    /// Asks for confirmation, then uploads the log on a worker thread while a second modal dialog
    /// stays open. waitDialog being non-null blocks re-entry.
    /// </summary>
    private void OnUploadLogClick(object sender, EventArgs e)
    {
        if (waitDialog == null)
        {
            // The first dialog asks for confirmation. It is closable and has its own button text.
            waitDialog = new CancelToken(Localizer.Translate(StringTable.Get(-1452975782)), Localizer.Translate(StringTable.Get(-1452975801)), Localizer.Translate(StringTable.Get(-1452975796)), true, 0);
            waitDialog.ShowDialog();
            if (waitDialog.Confirmed())
            {
                // The second dialog has no button text. It stays open while the worker runs, and
                // the worker closes it through CloseWaitDialog.
                waitDialog = new CancelToken(Localizer.Translate(StringTable.Get(-1452975815)), Localizer.Translate(StringTable.Get(-1452975834)), string.Empty, true, 0);
                // The worker starts before ShowDialog. Its Invoke calls wait until the modal loop
                // processes them.
                new Thread(new ThreadStart(UploadLogToFtp)).Start();
                waitDialog.ShowDialog();
                // After the dialog closes, the upload button is hidden if Logger reports fewer
                // than ten lines.
                if (Logger.GetLineCount() < 10)
                {
                    buttonUploadLog.Visible = false;
                }
            }
            // Cleared on both the confirmed and declined paths, so the next click can open a new
            // dialog.
            waitDialog = null;
        }
    }

    /// <summary>
    /// Uploads the log text over FTP to a target and account taken from resource strings. The file
    /// name is built from two fixed texts, the current time in a resource format, Logger.ClientId
    /// and a suffix, with two fixed substrings then removed. On any failure it logs the message and
    /// shows a non-closable status for two seconds. Either way it ends by closing the wait dialog
    /// through Invoke.
    /// </summary>
    private void UploadLogToFtp()
    {
        try
        {
            string[] parts = new string[5];
            parts[0] = StringTable.Get(-1452975853);
            parts[1] = DateTime.Now.ToString(ResourceStrings2.Get(2468));
            parts[2] = StringTable.Get(-1453022093);
            parts[3] = Logger.ClientId;
            parts[4] = ResourceStrings2.Get(2469);
            string fileName = string.Concat(parts);
            fileName = fileName.Replace(StringTable.Get(-1452515377), string.Empty).Replace(StringTable.Get(-1453020460), string.Empty);

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ResourceStrings2.Get(2470) + fileName);
            request.Method = StringTable.Get(-1452975847);
            request.Credentials = new NetworkCredential(ResourceStrings2.Get(2471), ResourceStrings2.Get(2472));
            // GetRequestStream opens the transfer. The method set just above decides the FTP
            // command.
            Stream stream = request.GetRequestStream();
            try
            {
                // The whole log is sent as UTF-16 little-endian bytes.
                byte[] data = Encoding.Unicode.GetBytes(Logger.GetText());
                stream.Write(data, 0, data.Length);
                // Logger.Clear runs once the bytes are written, before the stream is closed and
                // the server response is read.
                Logger.Clear();
            }
            finally
            {
                stream.Close();
            }
            // Reading the response completes the transfer. A failure here also lands in the catch.
            request.GetResponse().Close();
        }
        catch (Exception ex)
        {
            Logger.Write(ResourceStrings2.Get(2473) + ex.Message, 0);
            this.Invoke(new StatusCallback(ShowUploadStatus), new object[] { Localizer.Translate(StringTable.Get(-1452975866)), string.Empty, string.Empty, false, 0 });
            // Keeps the failure text visible for two seconds before the dialog is closed below.
            Thread.Sleep(2000);
        }
        this.Invoke(new ConnectDelegate(CloseWaitDialog));
    }

    private void EnableToolTips(object sender, EventArgs e)
    {
        toolTips.Active = true;
    }

    private void DisableToolTips(object sender, EventArgs e)
    {
        toolTips.Active = false;
    }

    /// <summary>
    /// Applies translated texts, tooltips and fonts to the form, to each of the seven session tab
    /// pages and to their descendants. It then renames all eight tab pages from position-based
    /// keys. Controls without a Tag keep their texts and tooltips but still receive fonts.
    /// </summary>
    private void ApplyFontsAndTexts()
    {
        string text;
        string tip;

        Cursor.Current = Cursors.WaitCursor;
        // The walk from the form and the walks from each tab page can overlap, so a control may be
        // handled more than once with the same result.
        List<Control> controls = CollectControlsToDepth(this, 1);
        controls.AddRange(CollectControls(tabIdentification));
        controls.AddRange(CollectControls(tabFaultCodes));
        controls.AddRange(CollectControls(tabLiveValues));
        controls.AddRange(CollectControls(historyPage));
        controls.AddRange(CollectControls(tabCommands));
        controls.AddRange(CollectControls(tabDiagnostics));
        controls.AddRange(CollectControls(outputPage));

        foreach (Control control in controls)
        {
            if (control.Tag == null)
            {
                continue;
            }

            text = Localizer.Translate(control.Tag.ToString());
            // The tooltip key is the control's Tag plus a fixed suffix. A fixed token in the
            // translation becomes a line break.
            tip = Localizer.Translate(control.Tag.ToString() + StringTable.Get(-1452975629));

            // Tooltips are set only on buttons, check boxes and combo boxes, and only when the
            // translation is not empty.
            if (tip != null && tip != string.Empty && (control is Button || control is CheckBox || control is ComboBox))
            {
                toolTips.SetToolTip(control, tip.Replace(StringTable.Get(-1452975621), Environment.NewLine));
            }

            // A null translation leaves the designer text unchanged. Only labels, buttons and
            // check boxes get new text.
            if (text == null)
            {
                continue;
            }

            if (control is Label)
            {
                ((Label)control).Text = text;
            }
            else if (control is Button)
            {
                ((Button)control).Text = text;
            }
            else if (control is CheckBox)
            {
                ((CheckBox)control).Text = text;
            }
        }

        foreach (Control control in controls)
        {
            if (control is Button)
            {
                Button button = (Button)control;
                // The close and upload-log buttons keep their own fonts.
                if (button.Name != buttonClose.Name && button.Name != buttonUploadLog.Name)
                {
                    button.Font = PortSettings.GetUiFont();
                }
            }
            else if (control is CheckBox)
            {
                ((CheckBox)control).Font = PortSettings.GetUiFont();
            }
            else if (control is DataGridView)
            {
                DataGridView grid = (DataGridView)control;
                // Grids tagged with a fixed value keep their fonts. Other grids update the row
                // template, for rows added later, and every current row.
                if (grid.Tag != null && grid.Tag.ToString() == StringTable.Get(-1452975646))
                {
                    continue;
                }
                grid.RowTemplate.DefaultCellStyle.Font = PortSettings.GetGridFont();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    row.DefaultCellStyle.Font = PortSettings.GetGridFont();
                }
            }
            else if (control is ComboBox)
            {
                ComboBox combo = (ComboBox)control;
                // Combo boxes with that same tag, or whose tag starts with a fixed prefix, keep
                // their fonts.
                if (combo.Tag != null && combo.Tag.ToString() == StringTable.Get(-1452975646))
                {
                    continue;
                }
                if (combo.Tag != null && combo.Tag.ToString().StartsWith(StringTable.Get(-1452975638)))
                {
                    continue;
                }
                combo.Font = PortSettings.GetUiFont();
            }
        }

        mainTabs.Font = PortSettings.GetUiFont();

        List<TabPage> pages = new List<TabPage>();
        pages.Add(startPage);
        pages.Add(tabIdentification);
        pages.Add(tabFaultCodes);
        pages.Add(tabLiveValues);
        pages.Add(historyPage);
        pages.Add(tabCommands);
        pages.Add(tabDiagnostics);
        pages.Add(outputPage);

        // Each page's key is its 1-based position plus a fixed suffix, so startPage uses "1" and
        // outputPage "8". Changing the list order changes which text a page receives.
        for (int i = 0; i < pages.Count; i++)
        {
            text = Localizer.Translate((i + 1) + StringTable.Get(-1452975663));
            if (text != null)
            {
                pages[i].Text = text;
            }
        }

        blinkStatus.Text = Localizer.Translate(StringTable.Get(-1452974791));
        Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Returns the descendants of parent down to nine levels, then parent itself as the last entry.
    /// </summary>
    public static List<Control> CollectControls(Control parent)
    {
        List<Control> controls = CollectControlsToDepth(parent, 1);
        controls.Add(parent);
        return controls;
    }

    /// <summary>
    /// Depth-first walk that adds each child's descendants before the child. Starting at depth 1,
    /// it reaches nine levels and leaves out deeper controls. For example, starting at depth 9
    /// returns only the direct children, and depth 10 or more returns an empty list.
    /// </summary>
    public static List<Control> CollectControlsToDepth(Control parent, int depth)
    {
        List<Control> controls = new List<Control>();
        if (depth < 10)
        {
            foreach (Control child in parent.Controls)
            {
                controls.AddRange(CollectControlsToDepth(child, depth + 1));
                controls.Add(child);
            }
        }
        return controls;
    }

    private void ConfirmExit(object sender, EventArgs e)
    {
        // The stored activation code is read before ActivationForm opens. The form then closes if
        // the dialog returns OK or if the code has changed, even after a cancel.
        string code = PortSettings.GetActivationCode();
        if (new ActivationForm().ShowDialog() == DialogResult.OK || code != PortSettings.GetActivationCode())
        {
            exitRequested = true;
            Close();
        }
    }

    /// <summary>
    /// Disconnects any session, writes the ten simple values back and saves settings, window and
    /// recent lists, then closes the logger. Closing is never cancelled here.
    /// </summary>
    private void HandleFormClosing(object sender, FormClosingEventArgs e)
    {
        if (session != null)
        {
            session.Disconnect(false, true);
        }

        // Indexes 0 to 9 of simpleValues, as filled by LoadTableData. The values are written
        // before SaveSettings is called.
        for (int i = 0; i < 10; i++)
        {
            PortSettings.WriteValue(i, simpleValues[i].Value);
        }

        PortSettings.SaveSettings();
        PortSettings.SaveWindow();
        PortSettings.SaveRecent();
        Logger.Close();

        if (Logger.Stopwatch != null && Logger.Stopwatch.IsRunning)
        {
            Logger.Stopwatch.Stop();
        }

        // After an exit requested by ConfirmExit, it waits 200 ms and starts a process from the
        // startup path plus a resource string.
        if (exitRequested)
        {
            Thread.Sleep(200);
            Process.Start(new ProcessStartInfo(PortSettings.GetStartupPath() + ResourceStrings2.Get(2474)));
        }
    }

    private void HandleKeyUp(object sender, KeyEventArgs e)
    {
    }

    private void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// Left and right arrows without Alt step every gauge in gaugeHost, but only while the history
    /// page is selected. Ctrl is passed through to the step call. Every child of gaugeHost must be
    /// a GaugeControl, or the cast throws.
    /// </summary>
    private void HandleArrowNavigation(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Right && !e.Alt && mainTabs.SelectedTab == historyPage)
        {
            e.Handled = true;
            for (int i = 0; i < gaugeHost.Controls.Count; i++)
            {
                ((GaugeControl)gaugeHost.Controls[i]).StepForward(e.Control);
            }
            // Repaints the host once, after every gauge has stepped, and moves focus there.
            gaugeHost.Invalidate();
            gaugeHost.Focus();
        }
        else if (e.KeyCode == Keys.Left && !e.Alt && mainTabs.SelectedTab == historyPage)
        {
            e.Handled = true;
            for (int i = 0; i < gaugeHost.Controls.Count; i++)
            {
                ((GaugeControl)gaugeHost.Controls[i]).StepBack(e.Control);
            }
            gaugeHost.Invalidate();
            gaugeHost.Focus();
        }
    }
}
