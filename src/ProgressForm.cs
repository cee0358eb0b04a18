/*
 * Shows a cycling progress bar while a worker thread polls DeviceProbe2.FindMatchingDevice until
 * it succeeds or the shared finished flag is set. Shown resets the bar to 0 of 30, starts a 300 ms
 * timer and launches the worker. The worker and the UI share finished and Succeeded. Cancel and
 * FormClosing set finished, which stops the worker's loop, and the timer closes the form once both
 * flags are true.
 */
using System.ComponentModel;
using System.Windows.Forms;

public sealed class ProgressForm : System.Windows.Forms.Form
{
	private IContainer components = null;
	private ProgressBar progressBar;
	private Button cancelButton;
	private Label statusLabel;
	private TextBox messageTextBox;
	private System.Windows.Forms.Timer progressTimer;
	private bool finished = false;
	public bool Succeeded = false;
	public ProgressForm()
	{
		InitializeComponent();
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
		cancelButton = new System.Windows.Forms.Button();
		statusLabel = new System.Windows.Forms.Label();
		messageTextBox = new System.Windows.Forms.TextBox();
		progressTimer = new System.Windows.Forms.Timer(components);
		SuspendLayout();
		progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		progressBar.Location = new System.Drawing.Point(12, 38);
		progressBar.Name = StringTable.Get(-1452977920);
		progressBar.Size = new System.Drawing.Size(418, 23);
		progressBar.TabIndex = 0;
		cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		cancelButton.Location = new System.Drawing.Point(315, 138);
		cancelButton.Name = StringTable.Get(-1452978149);
		cancelButton.Size = new System.Drawing.Size(115, 27);
		cancelButton.TabIndex = 25;
		cancelButton.Text = StringTable.Get(-1452977931);
		cancelButton.UseVisualStyleBackColor = true;
		cancelButton.Click += cancelButton_Click;
		statusLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		statusLabel.AutoSize = true;
		statusLabel.Location = new System.Drawing.Point(12, 16);
		statusLabel.Name = StringTable.Get(-1452977292);
		statusLabel.Size = new System.Drawing.Size(204, 16);
		statusLabel.TabIndex = 26;
		statusLabel.Text = StringTable.Get(-1452977675);
		messageTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		messageTextBox.BackColor = System.Drawing.Color.White;
		messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
		messageTextBox.Location = new System.Drawing.Point(12, 67);
		messageTextBox.Multiline = true;
		messageTextBox.Name = StringTable.Get(-1452977699);
		messageTextBox.ReadOnly = true;
		messageTextBox.Size = new System.Drawing.Size(418, 65);
		messageTextBox.TabIndex = 27;
		messageTextBox.Text = StringTable.Get(-1452977714);
		messageTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		progressTimer.Interval = 300;
		progressTimer.Tick += ProgressTimer_Tick;
		base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		BackColor = System.Drawing.Color.White;
		base.ClientSize = new System.Drawing.Size(442, 177);
		base.Controls.Add(messageTextBox);
		base.Controls.Add(statusLabel);
		base.Controls.Add(cancelButton);
		base.Controls.Add(progressBar);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		base.Name = StringTable.Get(-1452974503);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		base.Text = StringTable.Get(-1452974515);
		base.Shown += ProgressForm_Shown;
		base.FormClosing += ProgressForm_FormClosing;
		ResumeLayout(false);
		PerformLayout();
	}

	private void ProgressForm_Shown(object sender, System.EventArgs e)
	{
		progressBar.Maximum = 30;
		progressBar.Value = 0;
		progressTimer.Enabled = true;
		cancelButton.Text = Localizer.Translate(StringTable.Get(-1452978168));
		statusLabel.Text = Localizer.Translate(StringTable.Get(-1452974531));
		messageTextBox.Text = Localizer.Translate(StringTable.Get(-1452974550));
		finished = false;
		new System.Threading.Thread(SearchForDevice).Start();
	}

	private void cancelButton_Click(object sender, System.EventArgs e)
	{
		finished = true;
		System.Threading.Thread.Sleep(200);
		Close();
	}

	private void SearchForDevice()
	{
		while (!finished)
		{
			Succeeded = DeviceProbe2.FindMatchingDevice();
			// Checking finished again means a cancel that arrives during the probe skips loading
			// port settings.
			if (Succeeded && !finished)
			{
				System.Threading.Thread.Sleep(1800);
				DeviceProbe2.LoadPortSettings();
				finished = true;
			}
			// The 600 ms pause is split into ten 60 ms sleeps, so a cancel ends it after at most
			// one more step.
			for (int i = 0; i < 10; i++)
			{
				if (!finished)
				{
					System.Threading.Thread.Sleep(60);
				}
			}
		}
		finished = true;
	}

	private void ProgressTimer_Tick(object sender, System.EventArgs e)
	{
		if (progressBar.Value < progressBar.Maximum)
		{
			progressBar.Value++;
		}
		else
		{
			progressBar.Value = 0;
		}
		// Both flags are needed, because the worker sets finished only after the 1.8 s wait and
		// LoadPortSettings, so Succeeded alone would close too early.
		if (Succeeded && finished)
		{
			System.Threading.Thread.Sleep(200);
			Close();
		}
	}

	private void ProgressForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
	{
		progressTimer.Enabled = false;
		// Closing by any means, the title-bar close box included, ends the search thread.
		finished = true;
	}
}
