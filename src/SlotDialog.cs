using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Test of one adapter slot, opened by the settings dialog's test buttons: tries the slot's
/// adapter the way DeviceProbe2.ScanPorts does and shows the result in colour (green: the
/// adapter answered, red: it did not).
/// </summary>
public sealed class SlotDialog : System.Windows.Forms.Form
{
    private IContainer components = null;
    private ProgressBar progressBar;
    private Label slotLabel;
    private Button okButton;
    private System.Windows.Forms.Timer testTimer;
    private string port;
    private int speed;
    private int interfaceType;
    private volatile bool finished = false;
    private bool succeeded = false;

    public SlotDialog(string port, int speed, int interfaceType)
    {
        InitializeComponent();
        this.port = port;
        this.speed = speed;
        this.interfaceType = interfaceType;
    }

    /// <summary>
    /// DeviceProbe2.ScanPorts tries the four stored slots in order and stops at the first adapter
    /// that answers. With only one slot in use it skips the adapter handshake, so a single
    /// configuration has to be given twice (the second try runs only if the first fails). The
    /// configurations are put into the slots for the call; the stored slots and the current
    /// connection are put back afterwards. On success foundKind is the type that answered.
    /// </summary>
    internal static bool TryAdapters(int[] kinds, string port, int[] bauds, out int foundKind)
    {
        int[] oldKinds = new int[4];
        string[] oldPorts = new string[4];
        int[] oldBauds = new int[4];
        int kind = PortSettings.GetInterfaceType();
        string current = PortSettings.GetPortName();
        int baud = PortSettings.GetBaudRate();
        for (int i = 0; i < 4; i++)
        {
            oldKinds[i] = PortSettings.GetSlotType(i);
            oldPorts[i] = PortSettings.GetSlotPort(i);
            oldBauds[i] = PortSettings.GetSlotBaudRate(i);
            PortSettings.SetSlotType(i, i < kinds.Length ? kinds[i] : 0);
            PortSettings.SetSlotPort(i, port);
            PortSettings.SetSlotBaudRate(i, i < kinds.Length ? bauds[i] : oldBauds[i]);
        }
        // The same protocol name ProgressLogForm passes for its adapter search.
        bool found = DeviceProbe2.ScanPorts(StringTable.Get(-1453022410));
        // After a success the current settings are those of the slot that answered.
        foundKind = PortSettings.GetInterfaceType();
        for (int i = 0; i < 4; i++)
        {
            PortSettings.SetSlotType(i, oldKinds[i]);
            PortSettings.SetSlotPort(i, oldPorts[i]);
            PortSettings.SetSlotBaudRate(i, oldBauds[i]);
        }
        PortSettings.SetInterfaceType(kind);
        PortSettings.SetPortName(current);
        PortSettings.SetBaudRate(baud);
        return found;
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
        slotLabel = new System.Windows.Forms.Label();
        okButton = new System.Windows.Forms.Button();
        testTimer = new System.Windows.Forms.Timer(components);
        SuspendLayout();
        slotLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        slotLabel.BackColor = System.Drawing.Color.White;
        slotLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        slotLabel.Location = new System.Drawing.Point(12, 12);
        slotLabel.Size = new System.Drawing.Size(298, 70);
        slotLabel.TabIndex = 0;
        slotLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        progressBar.Location = new System.Drawing.Point(12, 90);
        progressBar.Size = new System.Drawing.Size(298, 23);
        progressBar.TabIndex = 1;
        okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        okButton.Enabled = false;
        okButton.Location = new System.Drawing.Point(204, 121);
        okButton.Size = new System.Drawing.Size(106, 27);
        okButton.TabIndex = 2;
        okButton.Text = StringTable.Get(-1452517525);
        okButton.UseVisualStyleBackColor = true;
        testTimer.Interval = 300;
        testTimer.Tick += TestTimer_Tick;
        base.AcceptButton = okButton;
        base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.White;
        base.ClientSize = new System.Drawing.Size(322, 160);
        base.Controls.Add(okButton);
        base.Controls.Add(progressBar);
        base.Controls.Add(slotLabel);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        base.Text = StringTable.Get(-1452979527);
        base.Shown += SlotDialog_Shown;
        base.FormClosing += SlotDialog_FormClosing;
        ResumeLayout(false);
    }

    private void SlotDialog_Shown(object sender, EventArgs e)
    {
        // The same texts as the settings dialog's OK and test buttons; no translation keeps them.
        string text = Localizer.Translate(StringTable.Get(-1452979508));
        if (text != null)
        {
            Text = text;
        }
        text = Localizer.Translate(StringTable.Get(-1452977967));
        if (text != null)
        {
            okButton.Text = text;
        }
        slotLabel.Text = PortSettings.InterfaceTypeNames[interfaceType] + Environment.NewLine + port + Environment.NewLine + speed;
        progressBar.Maximum = 30;
        progressBar.Value = 0;
        testTimer.Enabled = true;
        new Thread(RunTest).Start();
    }

    private void RunTest()
    {
        int foundKind;
        succeeded = TryAdapters(new int[] { interfaceType, interfaceType }, port, new int[] { speed, speed }, out foundKind);
        finished = true;
    }

    private void TestTimer_Tick(object sender, EventArgs e)
    {
        if (!finished)
        {
            progressBar.Value = progressBar.Value >= progressBar.Maximum ? 0 : progressBar.Value + 1;
            return;
        }
        testTimer.Enabled = false;
        progressBar.Value = progressBar.Maximum;
        slotLabel.BackColor = succeeded ? System.Drawing.Color.LightGreen : System.Drawing.Color.LightCoral;
        okButton.Enabled = true;
    }

    private void SlotDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
        // The test borrows the stored slots, so the window stays open until they are put back.
        e.Cancel = !finished;
    }
}
