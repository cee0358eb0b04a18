/*
 * Runs a modal activation dialog that shows a hardware ID derived from Logger.bvw, takes a serial,
 * and lets the user activate or deactivate. When the form is shown, it builds the displayed ID and
 * calls UpdateState. UpdateState picks one of three states from Logger.buu and Logger.bvb and sets
 * the status text, the serial box and the two action buttons to match. Activation checks the typed
 * serial through ByteFormatter and Localizer, then sets DialogResult to OK to close the form or to
 * None to keep it open. Deactivation stores a code through PortSettings.amr, clears Logger.bvb and
 * calls UpdateState again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

public sealed class ActivationForm : Form
{
    private IContainer components;
    private Panel mainPanel;
    private Label hardwareIdLabel;
    private TextBox serialTextBox;
    private TextBox hardwareIdTextBox;
    private Label serialLabel;
    private Button activateButton;
    private TextBox infoTextBox;
    private Panel logoPanel;
    private TextBox statusTextBox;
    private Button cancelButton;
    private Button deactivateButton;
    private Label deactivationCodeLabel;
    private TextBox deactivationCodeTextBox;
    private Label websiteLabel;
    /// <summary>
    /// UpdateState picks entries by index: 0 when only Logger.bvb is set, 1 when Logger.bvb is
    /// clear, and 2 when Logger.buu and Logger.bvb are both set.
    /// </summary>
    private string[] statusMessages;
    private string deactivateConfirmText;
    private string releaseConfirmText;
    /// <summary>
    /// Set in ActivationForm_Shown to the grouped ID that is displayed; ActivateButton_Click puts
    /// it in front of the serial when checking against the ByteFormatter.cqf list.
    /// </summary>
    private string hardwareId;

    public ActivationForm()
    {
        InitializeComponent();
        // The order of these entries must match the indexes that UpdateState and
        // ActivationForm_Shown use.
        this.statusMessages = new string[] { ResourceStrings2.Get(6724), ResourceStrings2.Get(6725), ResourceStrings2.Get(6726) };
        this.deactivateConfirmText = ResourceStrings2.Get(6727);
        this.releaseConfirmText = ResourceStrings2.Get(6728);
    }

    protected override void Dispose(bool d)
    {
        if (d && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(d);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager d = new ComponentResourceManager(typeof(ActivationForm));
        this.mainPanel = new Panel();
        this.websiteLabel = new Label();
        this.deactivationCodeLabel = new Label();
        this.deactivationCodeTextBox = new TextBox();
        this.deactivateButton = new Button();
        this.cancelButton = new Button();
        this.statusTextBox = new TextBox();
        this.logoPanel = new Panel();
        this.infoTextBox = new TextBox();
        this.activateButton = new Button();
        this.serialLabel = new Label();
        this.hardwareIdLabel = new Label();
        this.serialTextBox = new TextBox();
        this.hardwareIdTextBox = new TextBox();
        this.mainPanel.SuspendLayout();
        base.SuspendLayout();
        this.mainPanel.Anchor = (AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
        this.mainPanel.BorderStyle = BorderStyle.FixedSingle;
        this.mainPanel.Controls.Add(this.websiteLabel);
        this.mainPanel.Controls.Add(this.deactivationCodeLabel);
        this.mainPanel.Controls.Add(this.deactivationCodeTextBox);
        this.mainPanel.Controls.Add(this.deactivateButton);
        this.mainPanel.Controls.Add(this.cancelButton);
        this.mainPanel.Controls.Add(this.statusTextBox);
        this.mainPanel.Controls.Add(this.logoPanel);
        this.mainPanel.Controls.Add(this.infoTextBox);
        this.mainPanel.Controls.Add(this.activateButton);
        this.mainPanel.Controls.Add(this.serialLabel);
        this.mainPanel.Controls.Add(this.hardwareIdLabel);
        this.mainPanel.Controls.Add(this.serialTextBox);
        this.mainPanel.Controls.Add(this.hardwareIdTextBox);
        this.mainPanel.Location = new Point(12, 12);
        this.mainPanel.Name = ResourceStrings2.Get(7123);
        this.mainPanel.Size = new Size(0x1a8, 0x17b);
        this.mainPanel.TabIndex = 0;
        this.websiteLabel.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left);
        this.websiteLabel.AutoSize = true;
        this.websiteLabel.Cursor = Cursors.Hand;
        this.websiteLabel.Font = new Font(ResourceStrings2.Get(7124), 9f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
        this.websiteLabel.ForeColor = Color.Navy;
        this.websiteLabel.Location = new Point(0x21, 0xf4);
        this.websiteLabel.Name = ResourceStrings2.Get(7125);
        this.websiteLabel.Size = new Size(0x17b, 0x13);
        this.websiteLabel.TabIndex = 0x1c;
        this.websiteLabel.Text = ResourceStrings2.Get(7126);
        this.websiteLabel.MouseClick += new MouseEventHandler(this.WebsiteLabel_MouseClick);
        this.deactivationCodeLabel.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left);
        this.deactivationCodeLabel.AutoSize = true;
        this.deactivationCodeLabel.Location = new Point(13, 0x12f);
        this.deactivationCodeLabel.Name = ResourceStrings2.Get(7127);
        this.deactivationCodeLabel.Size = new Size(0x59, 0x10);
        this.deactivationCodeLabel.TabIndex = 0x1b;
        this.deactivationCodeLabel.Text = ResourceStrings2.Get(7128);
        this.deactivationCodeTextBox.Anchor = (AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
        this.deactivationCodeTextBox.Location = new Point(0x74, 0x12c);
        this.deactivationCodeTextBox.Name = ResourceStrings2.Get(7129);
        this.deactivationCodeTextBox.Size = new Size(0x125, 0x16);
        this.deactivationCodeTextBox.TabIndex = 0x1a;
        this.deactivateButton.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left);
        this.deactivateButton.Location = new Point(0x10, 0x153);
        this.deactivateButton.Name = ResourceStrings2.Get(7130);
        this.deactivateButton.Size = new Size(0x69, 0x1b);
        this.deactivateButton.TabIndex = 0x19;
        this.deactivateButton.Text = ResourceStrings2.Get(7131);
        this.deactivateButton.UseVisualStyleBackColor = true;
        this.deactivateButton.Click += new EventHandler(this.DeactivateButton_Click);
        this.cancelButton.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Right);
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(0x142, 0x153);
        this.cancelButton.Name = ResourceStrings2.Get(7132);
        this.cancelButton.Size = new Size(0x57, 0x1b);
        this.cancelButton.TabIndex = 0x18;
        this.cancelButton.Text = ResourceStrings2.Get(7133);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
        this.statusTextBox.Anchor = (AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        this.statusTextBox.BackColor = Color.White;
        this.statusTextBox.BorderStyle = BorderStyle.None;
        this.statusTextBox.Enabled = false;
        this.statusTextBox.Font = new Font(ResourceStrings2.Get(7134), 12f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
        this.statusTextBox.ForeColor = Color.Red;
        this.statusTextBox.Location = new Point(3, 0x66);
        this.statusTextBox.Multiline = true;
        this.statusTextBox.Name = ResourceStrings2.Get(7135);
        this.statusTextBox.ReadOnly = true;
        this.statusTextBox.Size = new Size(0x1a0, 30);
        this.statusTextBox.TabIndex = 0x17;
        this.statusTextBox.Text = ResourceStrings2.Get(7136);
        this.statusTextBox.TextAlign = HorizontalAlignment.Center;
        this.logoPanel.Anchor = (AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        this.logoPanel.BackgroundImage = (Image) d.GetObject(ResourceStrings2.Get(7137));
        this.logoPanel.BackgroundImageLayout = ImageLayout.Center;
        this.logoPanel.Location = new Point(3, 3);
        this.logoPanel.Name = ResourceStrings2.Get(7138);
        this.logoPanel.Size = new Size(0x1a0, 0x5d);
        this.logoPanel.TabIndex = 0x15;
        this.infoTextBox.BackColor = Color.White;
        this.infoTextBox.BorderStyle = BorderStyle.None;
        this.infoTextBox.Enabled = false;
        this.infoTextBox.Location = new Point(0x10, 0xaf);
        this.infoTextBox.Multiline = true;
        this.infoTextBox.Name = ResourceStrings2.Get(7139);
        this.infoTextBox.ReadOnly = true;
        this.infoTextBox.Size = new Size(0x189, 0x51);
        this.infoTextBox.TabIndex = 6;
        this.infoTextBox.Text = ((ResourceStrings2.Get(7140) + ResourceStrings2.Get(7141)) + ResourceStrings2.Get(7142));
        this.infoTextBox.TextAlign = HorizontalAlignment.Center;
        this.activateButton.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left);
        this.activateButton.Location = new Point(0xa8, 0x153);
        this.activateButton.Name = ResourceStrings2.Get(7143);
        this.activateButton.Size = new Size(0x57, 0x1b);
        this.activateButton.TabIndex = 4;
        this.activateButton.Text = ResourceStrings2.Get(7144);
        this.activateButton.UseVisualStyleBackColor = true;
        this.activateButton.Click += new EventHandler(this.ActivateButton_Click);
        this.serialLabel.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left);
        this.serialLabel.AutoSize = true;
        this.serialLabel.Location = new Point(13, 0x113);
        this.serialLabel.Name = ResourceStrings2.Get(7145);
        this.serialLabel.Size = new Size(0x51, 0x10);
        this.serialLabel.TabIndex = 3;
        this.serialLabel.Text = ResourceStrings2.Get(7146);
        this.hardwareIdLabel.AutoSize = true;
        this.hardwareIdLabel.Location = new Point(13, 0x8e);
        this.hardwareIdLabel.Name = ResourceStrings2.Get(7147);
        this.hardwareIdLabel.Size = new Size(0x5d, 0x10);
        this.hardwareIdLabel.TabIndex = 2;
        this.hardwareIdLabel.Text = ResourceStrings2.Get(7148);
        this.serialTextBox.Anchor = (AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
        this.serialTextBox.Location = new Point(0x74, 0x110);
        this.serialTextBox.Name = ResourceStrings2.Get(7149);
        this.serialTextBox.Size = new Size(0x125, 0x16);
        this.serialTextBox.TabIndex = 1;
        this.hardwareIdTextBox.Location = new Point(0x74, 0x8b);
        this.hardwareIdTextBox.Name = ResourceStrings2.Get(7150);
        this.hardwareIdTextBox.ReadOnly = true;
        this.hardwareIdTextBox.Size = new Size(0x125, 0x16);
        this.hardwareIdTextBox.TabIndex = 0;
        base.AcceptButton = this.activateButton;
        base.AutoScaleDimensions = new SizeF(8f, 16f);
        base.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.White;
        base.CancelButton = this.cancelButton;
        base.ClientSize = new Size(448, 0x197);
        base.Controls.Add(this.mainPanel);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        this.Name = ResourceStrings2.Get(7151);
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = ResourceStrings2.Get(7152);
        base.Shown += new EventHandler(this.ActivationForm_Shown);
        this.mainPanel.ResumeLayout(false);
        this.mainPanel.PerformLayout();
        base.ResumeLayout(false);
    }

    private void UpdateState()
    {
        this.websiteLabel.Visible = false;
        // The deactivation code box and its label show only when PortSettings.amr() returns a
        // non-empty stored code.
        this.deactivationCodeTextBox.Text = PortSettings.amr();
        this.deactivationCodeTextBox.Visible = PortSettings.amr().Length > 0;
        if (Logger.buu && Logger.bvb)
        {
            this.statusTextBox.Text = this.statusMessages[2];
            this.statusTextBox.ForeColor = Color.Navy;
            this.serialTextBox.ReadOnly = true;
            this.serialTextBox.Text = PortSettings.cka();
            this.activateButton.Enabled = false;
        }
        else if (Logger.bvb)
        {
            this.statusTextBox.Text = this.statusMessages[0];
            this.statusTextBox.ForeColor = Color.Green;
            this.serialTextBox.ReadOnly = true;
            this.serialTextBox.Text = PortSettings.cka();
            this.activateButton.Enabled = false;
        }
        else
        {
            this.statusTextBox.Text = this.statusMessages[1];
            this.statusTextBox.ForeColor = Color.Red;
            this.serialTextBox.ReadOnly = false;
            this.serialTextBox.Text = string.Empty;
            this.activateButton.Enabled = true;
        }
        // Exactly one of Activate and Deactivate is enabled, so Deactivate is enabled whenever
        // Logger.bvb is true.
        this.deactivateButton.Enabled = !this.activateButton.Enabled;
        if (this.deactivateButton.Enabled && Logger.buu)
        {
            this.infoTextBox.Text = ResourceStrings2.Get(6721);
        }
        else if (this.deactivateButton.Enabled)
        {
            this.infoTextBox.Text = ResourceStrings2.Get(6722);
        }
        // The form is not activated but a deactivation code is still stored, so it shows that
        // code, the website link and the serial from PortSettings.cka.
        if (!this.deactivateButton.Enabled && this.deactivationCodeTextBox.Visible)
        {
            this.infoTextBox.Text = ResourceStrings2.Get(6723);
            this.websiteLabel.Visible = true;
            this.serialTextBox.Text = PortSettings.cka();
        }
        this.deactivationCodeLabel.Visible = this.deactivationCodeTextBox.Visible;
    }

    private void ActivateButton_Click(object d, EventArgs @as)
    {
        string str = ByteFormatter.cfk().Replace('5', '-');
        // This is the value the serial must produce, computed from Logger.bvw and the typed text.
        string str2 = ByteFormatter.cfj(Logger.bvw, this.serialTextBox.Text);
        string serial = this.serialTextBox.Text.ToUpper();
        // For serials with this prefix, ProgressForm runs first and PortSettings.amr(0) is called
        // whether it succeeds or not. On failure, DialogResult None keeps this dialog open.
        if (serial.StartsWith(StringTable.Get(-1452981948)))
        {
            ProgressForm form = new ProgressForm();
            form.ShowDialog();
            PortSettings.amr(0);
            if (!form.Succeeded)
            {
                MessageBox.Show(ResourceStrings2.Get(6730), ResourceStrings2.Get(6731), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                base.DialogResult = DialogResult.None;
                return;
            }
        }
        // A Localizer.cet result that begins with the expected value is accepted: the serial is
        // saved, the stored deactivation code is cleared and the language setting is copied over.
        string str4 = Localizer.cet(string.Empty, str2);
        if (str4.StartsWith(str2))
        {
            PortSettings.amq(this.serialTextBox.Text);
            PortSettings.amr(string.Empty);
            PortSettings.SetSecondaryLanguage(PortSettings.GetLanguage());
            base.DialogResult = DialogResult.OK;
        }
        else if (!Logger.bvg && !Logger.bvb)
        {
            serial = this.hardwareId + serial.Replace(StringTable.Get(-1452981233), string.Empty);
            serial = serial.Replace(StringTable.Get(-1452981966), string.Empty);
            List<string> list = ByteFormatter.cqf();
            for (int i = 0; i < list.Count; i++)
            {
                if (serial == list[i])
                {
                    str4 = str2;
                    PortSettings.amq(this.serialTextBox.Text);
                    break;
                }
            }
        }
        // The final decision needs exact equality. A mismatch shows an error and keeps the form
        // open, and a match clears the stored code and closes with OK.
        if (str4 != str2)
        {
            MessageBox.Show(ResourceStrings2.Get(6733), ResourceStrings2.Get(6734), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            base.DialogResult = DialogResult.None;
        }
        else
        {
            PortSettings.amr(string.Empty);
            base.DialogResult = DialogResult.OK;
        }
    }

    private void CancelButton_Click(object d, EventArgs @as)
    {
    }

    private void ActivationForm_Shown(object d, EventArgs @as)
    {
        string code = Logger.bvw;
        // Each decoded byte is XORed with a fixed constant and its hex is appended after the
        // original text. A separator follows bytes 5, 9 and 14, so 16 bytes form groups of 6, 4, 5
        // and 1 bytes.
        byte[] buffer = ByteFormatter.FromHex(code);
        this.UpdateState();
        for (int index = 0; index < buffer.Length; index++)
        {
            buffer[index] = (byte) (buffer[index] ^ 0x31);
            code = code + ByteFormatter.ToHex(buffer[index]);
            if (((index == 5) || (index == 9)) || (index == 14))
            {
                code = code + StringTable.Get(-1452981966);
            }
        }
        // This drops the first buffer.Length*2 characters, which is the original Logger.bvw text
        // when it holds two hex digits per byte.
        this.hardwareIdTextBox.Text = code.Substring(buffer.Length * 2);
        // This repeats the activated branches of UpdateState, but shows the combined state in
        // green instead of navy.
        if (Logger.buu && Logger.bvb)
        {
            this.statusTextBox.Text = this.statusMessages[2];
            this.statusTextBox.ForeColor = Color.Green;
            this.serialTextBox.ReadOnly = true;
            this.serialTextBox.Text = PortSettings.cka();
            this.activateButton.Enabled = false;
        }
        else if (Logger.bvb)
        {
            this.statusTextBox.Text = this.statusMessages[0];
            this.statusTextBox.ForeColor = Color.Green;
            this.serialTextBox.ReadOnly = true;
            this.serialTextBox.Text = PortSettings.cka();
            this.activateButton.Enabled = false;
        }
        this.hardwareId = code.Substring(buffer.Length * 2);
    }

    private void DeactivateButton_Click(object d, EventArgs @as)
    {
        string text = this.deactivateConfirmText;
        if (Logger.buu && Logger.bvb)
        {
            text = this.releaseConfirmText;
        }
        // If Logger.buu is clear, it stores and shows a deactivation code derived from Logger.bvw;
        // otherwise it clears the saved serial. Both paths then clear Logger.bvb, so UpdateState
        // moves to the non-activated state.
        if (MessageBox.Show(text, ResourceStrings2.Get(6735), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
        {
            if (!Logger.buu)
            {
                PortSettings.amr(ByteFormatter.cfl(Logger.bvw));
                this.deactivationCodeTextBox.Text = PortSettings.amr();
            }
            else
            {
                PortSettings.amq(string.Empty);
            }
            Logger.bvb = false;
            this.UpdateState();
        }
    }

    private void WebsiteLabel_MouseClick(object d, MouseEventArgs @as)
    {
        // The label can only be clicked after UpdateState has made it visible.
        Process.Start(ResourceStrings2.Get(6736));
    }
}
