using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Adapter scan behind the settings dialog's scan button. Every serial port of this machine is
/// tried with the adapter kinds the type lists offer, through DeviceProbe2.ScanPorts, until four
/// adapters are found. After OK the caller fills its slots from FoundKinds (InterfaceTypeNames indexes),
/// FoundPorts and FoundBauds (speed items of the settings dialog), read at the same positions.
/// </summary>
public sealed class PortScannerForm : System.Windows.Forms.Form
{
    // The speed items of the settings dialog's speed combos, in order.
    private static readonly int[] speedKeys = new int[] { -1452979213, -1452979208, -1452979228, -1452979248, -1452979236, -1452979249, -1452979270 };

    private IContainer components = null;
    private ProgressBar progressBar;
    private ListBox resultList;
    private Button okButton;
    private Button cancelButton;
    private System.Windows.Forms.Timer scanTimer;
    private string[] ports = new string[0];
    private int[] kinds;
    private int[] bauds;
    private volatile int portsTried = 0;
    private volatile bool stopRequested = false;
    private volatile bool finished = false;
    public List<int> FoundKinds = new List<int>();
    public List<string> FoundPorts = new List<string>();
    public List<string> FoundBauds = new List<string>();

    /// <summary>
    /// Types 2, 3 and 7 share one handshake, as do 4 and 5, so one of each is tried: 2, 4 and
    /// the echo test of 1 last, since any echoing line passes it. When Logger.buu is set the type
    /// lists hold only type 6, which is given twice so the handshake runs (SlotDialog.TryAdapters).
    /// Each is tried at the speed the settings dialog picks for it.
    /// </summary>
    public PortScannerForm()
    {
        InitializeComponent();
        kinds = Logger.buu ? new int[] { 6, 6 } : new int[] { 2, 4, 1 };
        bauds = new int[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            bauds[i] = ByteFormatter.ToInt(SpeedItem(kinds[i]));
        }
    }

    /// <summary>
    /// The speed item the settings dialog selects when a type above 1 is chosen: entry 2 for type
    /// 2, entry 0 for type 4, entry 4 for the others (and for type 1, which shows no speed).
    /// </summary>
    private static string SpeedItem(int kind)
    {
        return StringTable.Get(speedKeys[kind == 2 ? 2 : kind == 4 ? 0 : 4]);
    }

    protected override void Dispose(bool disposing)
    {
        bool skip = !disposing || components == null;
        if (!skip)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        progressBar = new System.Windows.Forms.ProgressBar();
        resultList = new System.Windows.Forms.ListBox();
        okButton = new System.Windows.Forms.Button();
        cancelButton = new System.Windows.Forms.Button();
        scanTimer = new System.Windows.Forms.Timer(components);
        SuspendLayout();
        resultList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        resultList.IntegralHeight = false;
        resultList.Location = new System.Drawing.Point(12, 12);
        resultList.Size = new System.Drawing.Size(418, 110);
        resultList.TabIndex = 0;
        progressBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        progressBar.Location = new System.Drawing.Point(12, 130);
        progressBar.Size = new System.Drawing.Size(418, 23);
        progressBar.TabIndex = 1;
        okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        okButton.Enabled = false;
        okButton.Location = new System.Drawing.Point(324, 161);
        okButton.Size = new System.Drawing.Size(106, 27);
        okButton.TabIndex = 2;
        okButton.Text = StringTable.Get(-1452517525);
        okButton.UseVisualStyleBackColor = true;
        cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(212, 161);
        cancelButton.Size = new System.Drawing.Size(106, 27);
        cancelButton.TabIndex = 3;
        cancelButton.Text = StringTable.Get(-1452977931);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += cancelButton_Click;
        scanTimer.Interval = 300;
        scanTimer.Tick += ScanTimer_Tick;
        base.AcceptButton = okButton;
        base.CancelButton = cancelButton;
        base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.White;
        base.ClientSize = new System.Drawing.Size(442, 200);
        base.Controls.Add(cancelButton);
        base.Controls.Add(okButton);
        base.Controls.Add(progressBar);
        base.Controls.Add(resultList);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        base.Text = StringTable.Get(-1452979685);
        base.Shown += PortScannerForm_Shown;
        base.FormClosing += PortScannerForm_FormClosing;
        ResumeLayout(false);
    }

    private void PortScannerForm_Shown(object sender, EventArgs e)
    {
        // The same texts as the settings dialog's scan, OK and Cancel buttons; no translation
        // keeps them.
        string text = Localizer.Translate(StringTable.Get(-1452975068));
        if (text != null)
        {
            Text = text;
        }
        text = Localizer.Translate(StringTable.Get(-1452977967));
        if (text != null)
        {
            okButton.Text = text;
        }
        text = Localizer.Translate(StringTable.Get(-1452978168));
        if (text != null)
        {
            cancelButton.Text = text;
        }
        ports = SerialPort.GetPortNames();
        progressBar.Maximum = ports.Length;
        progressBar.Value = 0;
        scanTimer.Enabled = true;
        new Thread(RunScan).Start();
    }

    /// <summary>One ScanPorts call per port.</summary>
    private void RunScan()
    {
        for (int i = 0; i < ports.Length && !stopRequested && FoundKinds.Count < 4; i++)
        {
            int kind;
            if (SlotDialog.TryAdapters(kinds, ports[i], bauds, out kind))
            {
                lock (FoundKinds)
                {
                    FoundKinds.Add(kind);
                    FoundPorts.Add(ports[i]);
                    FoundBauds.Add(SpeedItem(kind));
                }
            }
            portsTried = i + 1;
        }
        finished = true;
    }

    private void ScanTimer_Tick(object sender, EventArgs e)
    {
        progressBar.Value = portsTried;
        lock (FoundKinds)
        {
            for (int i = resultList.Items.Count; i < FoundKinds.Count; i++)
            {
                resultList.Items.Add(PortSettings.InterfaceTypeNames[FoundKinds[i]] + "    " + FoundPorts[i] + "    " + FoundBauds[i]);
            }
        }
        if (finished)
        {
            scanTimer.Enabled = false;
            progressBar.Value = progressBar.Maximum;
            okButton.Enabled = FoundKinds.Count > 0;
            if (stopRequested)
            {
                Close();
            }
        }
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
        stopRequested = true;
        cancelButton.Enabled = false;
    }

    private void PortScannerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // The scan borrows the stored slots, so the window stays open until the port being tried
        // is done and they are put back; the timer then closes it.
        if (!finished)
        {
            stopRequested = true;
            e.Cancel = true;
        }
    }
}
