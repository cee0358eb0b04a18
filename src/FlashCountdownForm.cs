/*
 * Fills the screen with a topmost, borderless window whose timer flips the background between
 * black and green, turns it red near the end and then closes the form.
 */
using System.ComponentModel;

public sealed class FlashCountdownForm : System.Windows.Forms.Form
{
	private IContainer components = null;
	private System.Windows.Forms.Label titleLabel;
	private System.Windows.Forms.Label hintLabel;
	private System.Windows.Forms.Timer blinkTimer;
	private System.Windows.Forms.Label warningLabel;
	private int remainingTicks = 20;
	public FlashCountdownForm()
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
		titleLabel = new System.Windows.Forms.Label();
		hintLabel = new System.Windows.Forms.Label();
		blinkTimer = new System.Windows.Forms.Timer(components);
		warningLabel = new System.Windows.Forms.Label();
		SuspendLayout();
		titleLabel.AutoSize = true;
		titleLabel.Font = new System.Drawing.Font(StringTable.Get(-1452977399), 24.192f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		titleLabel.ForeColor = System.Drawing.Color.Green;
		titleLabel.Location = new System.Drawing.Point(12, 9);
		titleLabel.Name = StringTable.Get(-1452977292);
		titleLabel.Size = new System.Drawing.Size(516, 48);
		titleLabel.TabIndex = 0;
		titleLabel.Text = StringTable.Get(-1452977178);
		titleLabel.UseWaitCursor = true;
		hintLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		hintLabel.AutoSize = true;
		hintLabel.Font = new System.Drawing.Font(StringTable.Get(-1452977399), 24.192f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		hintLabel.ForeColor = System.Drawing.Color.Black;
		hintLabel.Location = new System.Drawing.Point(285, 428);
		hintLabel.Name = StringTable.Get(-1452977314);
		hintLabel.Size = new System.Drawing.Size(540, 48);
		hintLabel.TabIndex = 1;
		hintLabel.Text = StringTable.Get(-1452977213);
		hintLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
		hintLabel.UseWaitCursor = true;
		blinkTimer.Enabled = true;
		blinkTimer.Tick += BlinkTimer_Tick;
		warningLabel.AutoSize = true;
		warningLabel.Font = new System.Drawing.Font(StringTable.Get(-1452977399), 8.064f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		warningLabel.ForeColor = System.Drawing.Color.Red;
		warningLabel.Location = new System.Drawing.Point(17, 57);
		warningLabel.Name = StringTable.Get(-1452977236);
		warningLabel.Size = new System.Drawing.Size(167, 18);
		warningLabel.TabIndex = 2;
		warningLabel.Text = StringTable.Get(-1452977249);
		warningLabel.UseWaitCursor = true;
		warningLabel.Visible = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		BackColor = System.Drawing.Color.Black;
		base.ClientSize = new System.Drawing.Size(837, 485);
		base.ControlBox = false;
		base.Controls.Add(warningLabel);
		base.Controls.Add(hintLabel);
		base.Controls.Add(titleLabel);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringTable.Get(-1452978066);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.Text = StringTable.Get(-1452978083);
		base.TopMost = true;
		base.UseWaitCursor = true;
		base.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		ResumeLayout(false);
		PerformLayout();
	}

	private void BlinkTimer_Tick(object sender, System.EventArgs e)
	{
		// From 20 down to 4 the color flips; at 3 to 0 it is red, and the warning shows below 8.
		bool blinking = remainingTicks >= 4;
		if (!blinking)
		{
			BackColor = System.Drawing.Color.Red;
		}
		else
		{
			BackColor = ((BackColor == System.Drawing.Color.Black) ? System.Drawing.Color.Green : System.Drawing.Color.Black);
		}
		remainingTicks--;
		warningLabel.Visible = remainingTicks < 8;
		blinking = remainingTicks >= 0;
		if (!blinking)
		{
			// The form closes on the twenty-first tick, once the count reaches -1.
			Close();
		}
	}
}
