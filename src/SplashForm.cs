/*
 * Builds a fixed window with two labels whose fonts and texts come from StringTable, and it has no
 * behaviour beyond that.
 */
using System.ComponentModel;
using System.Windows.Forms;

public sealed class SplashForm : Form
{
	private IContainer components = null;
	private Label titleLabel;
	private Label subtitleLabel;

	public SplashForm()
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
		titleLabel = new System.Windows.Forms.Label();
		subtitleLabel = new System.Windows.Forms.Label();
		SuspendLayout();
		titleLabel.AutoSize = true;
		titleLabel.Font = new System.Drawing.Font(StringTable.Get(-1452977525), 24.192f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)204);
		titleLabel.Location = new System.Drawing.Point(103, 36);
		titleLabel.Name = StringTable.Get(-1452977292);
		titleLabel.Size = new System.Drawing.Size(430, 57);
		titleLabel.TabIndex = 0;
		titleLabel.Text = StringTable.Get(-1452977305);
		subtitleLabel.AutoSize = true;
		subtitleLabel.Font = new System.Drawing.Font(StringTable.Get(-1452977525), 24.192f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)204);
		subtitleLabel.Location = new System.Drawing.Point(147, 131);
		subtitleLabel.Name = StringTable.Get(-1452977314);
		subtitleLabel.Size = new System.Drawing.Size(328, 57);
		subtitleLabel.TabIndex = 1;
		subtitleLabel.Text = StringTable.Get(-1452977335);
		base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(633, 244);
		base.Controls.Add(subtitleLabel);
		base.Controls.Add(titleLabel);
		base.Name = StringTable.Get(-1452977374);
		base.ShowInTaskbar = false;
		base.Text = StringTable.Get(-1452977391);
		ResumeLayout(false);
		PerformLayout();
	}
}
