/*
 * Fills up to nine drop-downs from one shared list of choices and reports which choice each holds.
 * The constructor fills the first count boxes, preselects them from the value string and hides the
 * rest. Picking an item moves focus to the next shown box, and the caller reads the picks through
 * GetSelectedDigits.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class DigitEntryDialog : Form
{
	private IContainer components = null;
	private Panel mainPanel;
	private Label titleLabel;
	private Button cancelButton;
	private Button okButton;
	private ComboBox digitBox1;
	private Panel digitsPanel;
	private ComboBox digitBox9;
	private ComboBox digitBox8;
	private ComboBox digitBox7;
	private ComboBox digitBox6;
	private ComboBox digitBox5;
	private ComboBox digitBox4;
	private ComboBox digitBox3;
	private ComboBox digitBox2;
	private TableLayoutPanel buttonsLayout;
	private string[] options = new string[0];
	private int digitCount = 0;
	private ComboBox[] digitBoxes = new ComboBox[0];
	public DigitEntryDialog(string title, string value, string[] choices, int count)
	{
		InitializeComponent();
		titleLabel.Text = title;
		options = choices;
		// There are nine boxes, so at most nine selections are returned.
		digitCount = Math.Min(count, 9);
		okButton.Enabled = true;
		digitBoxes = new ComboBox[9]
		{
			digitBox1,
			digitBox2,
			digitBox3,
			digitBox4,
			digitBox5,
			digitBox6,
			digitBox7,
			digitBox8,
			digitBox9
		};
		for (int i = 0; i < digitBoxes.Length; i++)
		{
			digitBoxes[i].Items.Clear();
			if (i < count)
			{
				for (int j = 0; j < choices.Length; j++)
				{
					digitBoxes[i].Items.Add(choices[j]);
				}
				// With one box the whole value is a single item; otherwise character i preselects
				// box i, so value "305" with count 4 selects "3", "0" and "5", and the fourth box
				// takes the first choice.
				if (count == 1)
				{
					digitBoxes[i].SelectedItem = value;
				}
				else if (value.Length > i)
				{
					digitBoxes[i].SelectedItem = value.Substring(i, 1);
				}
				else
				{
					digitBoxes[i].SelectedIndex = 0;
				}
			}
			else
			{
				digitBoxes[i].Visible = false;
			}
		}
		if (count == 1)
		{
			digitBoxes[0].Width = 520;
		}
		digitBoxes[0].Focus();
	}

	private void okButton_Click(object sender, System.EventArgs e)
	{
	}

	public int[] GetSelectedDigits()
	{
		int[] result = new int[digitCount];
		for (int i = 0; i < digitCount; i++)
		{
			// Each of the first digitCount boxes gives its index into choices, not the item text.
			result[i] = digitBoxes[i].SelectedIndex;
		}
		return result;
	}

	private void DigitBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (sender == null)
		{
			return;
		}
		ComboBox box = (ComboBox)sender;
		// Visible reads false for any box until the form is shown, so the constructor's
		// preselection moves no focus.
		if (!box.Visible)
		{
			return;
		}
		// Stopping one short keeps i + 1 in range, since the ninth box has no successor.
		for (int i = 0; i < digitBoxes.Length - 1; i++)
		{
			if (digitBoxes[i].Name == box.Name)
			{
				if (digitBoxes[i + 1].Visible)
				{
					digitBoxes[i + 1].Focus();
				}
				return;
			}
		}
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
		mainPanel = new System.Windows.Forms.Panel();
		buttonsLayout = new System.Windows.Forms.TableLayoutPanel();
		cancelButton = new System.Windows.Forms.Button();
		okButton = new System.Windows.Forms.Button();
		digitsPanel = new System.Windows.Forms.Panel();
		digitBox2 = new System.Windows.Forms.ComboBox();
		digitBox9 = new System.Windows.Forms.ComboBox();
		digitBox1 = new System.Windows.Forms.ComboBox();
		digitBox8 = new System.Windows.Forms.ComboBox();
		digitBox3 = new System.Windows.Forms.ComboBox();
		digitBox7 = new System.Windows.Forms.ComboBox();
		digitBox4 = new System.Windows.Forms.ComboBox();
		digitBox6 = new System.Windows.Forms.ComboBox();
		digitBox5 = new System.Windows.Forms.ComboBox();
		titleLabel = new System.Windows.Forms.Label();
		mainPanel.SuspendLayout();
		buttonsLayout.SuspendLayout();
		digitsPanel.SuspendLayout();
		SuspendLayout();
		mainPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		mainPanel.BackColor = System.Drawing.Color.Black;
		mainPanel.Controls.Add(buttonsLayout);
		mainPanel.Controls.Add(digitsPanel);
		mainPanel.Controls.Add(titleLabel);
		mainPanel.ForeColor = System.Drawing.Color.Red;
		mainPanel.Location = new System.Drawing.Point(12, 12);
		mainPanel.Name = StringTable.Get(-1452978098);
		mainPanel.Size = new System.Drawing.Size(626, 194);
		mainPanel.TabIndex = 1;
		buttonsLayout.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		buttonsLayout.ColumnCount = 2;
		buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
		buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
		buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		buttonsLayout.Controls.Add(cancelButton, 0, 0);
		buttonsLayout.Controls.Add(okButton, 1, 0);
		buttonsLayout.Location = new System.Drawing.Point(30, 128);
		buttonsLayout.Name = StringTable.Get(-1452978119);
		buttonsLayout.RowCount = 1;
		buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
		buttonsLayout.Size = new System.Drawing.Size(564, 48);
		buttonsLayout.TabIndex = 8;
		cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		cancelButton.AutoSize = true;
		cancelButton.BackColor = System.Drawing.Color.Silver;
		cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		cancelButton.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 13.8f, System.Drawing.FontStyle.Bold);
		cancelButton.ForeColor = System.Drawing.Color.Red;
		cancelButton.Location = new System.Drawing.Point(3, 3);
		cancelButton.Name = StringTable.Get(-1452978149);
		cancelButton.Size = new System.Drawing.Size(276, 42);
		cancelButton.TabIndex = 2;
		cancelButton.Tag = StringTable.Get(-1452978168);
		cancelButton.Text = StringTable.Get(-1452977931);
		cancelButton.UseVisualStyleBackColor = false;
		okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		okButton.AutoSize = true;
		okButton.BackColor = System.Drawing.Color.Silver;
		okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		okButton.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 13.8f, System.Drawing.FontStyle.Bold);
		okButton.ForeColor = System.Drawing.Color.Green;
		okButton.Location = new System.Drawing.Point(285, 3);
		okButton.Name = StringTable.Get(-1452977952);
		okButton.Size = new System.Drawing.Size(276, 42);
		okButton.TabIndex = 1;
		okButton.Tag = StringTable.Get(-1452977967);
		okButton.Text = StringTable.Get(-1452517525);
		okButton.UseVisualStyleBackColor = false;
		okButton.Click += okButton_Click;
		digitsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		digitsPanel.Controls.Add(digitBox2);
		digitsPanel.Controls.Add(digitBox9);
		digitsPanel.Controls.Add(digitBox1);
		digitsPanel.Controls.Add(digitBox8);
		digitsPanel.Controls.Add(digitBox3);
		digitsPanel.Controls.Add(digitBox7);
		digitsPanel.Controls.Add(digitBox4);
		digitsPanel.Controls.Add(digitBox6);
		digitsPanel.Controls.Add(digitBox5);
		digitsPanel.Location = new System.Drawing.Point(30, 55);
		digitsPanel.Name = StringTable.Get(-1452977954);
		digitsPanel.Size = new System.Drawing.Size(564, 50);
		digitsPanel.TabIndex = 0;
		digitBox2.BackColor = System.Drawing.Color.White;
		digitBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox2.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox2.ForeColor = System.Drawing.Color.Green;
		digitBox2.FormattingEnabled = true;
		digitBox2.Location = new System.Drawing.Point(68, 8);
		digitBox2.Name = StringTable.Get(-1452977975);
		digitBox2.Size = new System.Drawing.Size(55, 32);
		digitBox2.TabIndex = 1;
		digitBox2.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox9.BackColor = System.Drawing.Color.White;
		digitBox9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox9.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox9.ForeColor = System.Drawing.Color.Green;
		digitBox9.FormattingEnabled = true;
		digitBox9.Location = new System.Drawing.Point(495, 8);
		digitBox9.Name = StringTable.Get(-1452977989);
		digitBox9.Size = new System.Drawing.Size(55, 32);
		digitBox9.TabIndex = 8;
		digitBox9.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox1.BackColor = System.Drawing.Color.White;
		digitBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox1.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox1.ForeColor = System.Drawing.Color.Green;
		digitBox1.FormattingEnabled = true;
		digitBox1.Location = new System.Drawing.Point(7, 8);
		digitBox1.Name = StringTable.Get(-1452978011);
		digitBox1.Size = new System.Drawing.Size(55, 32);
		digitBox1.TabIndex = 0;
		digitBox1.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox8.BackColor = System.Drawing.Color.White;
		digitBox8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox8.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox8.ForeColor = System.Drawing.Color.Green;
		digitBox8.FormattingEnabled = true;
		digitBox8.Location = new System.Drawing.Point(434, 8);
		digitBox8.Name = StringTable.Get(-1452978025);
		digitBox8.Size = new System.Drawing.Size(55, 32);
		digitBox8.TabIndex = 7;
		digitBox8.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox3.BackColor = System.Drawing.Color.White;
		digitBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox3.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox3.ForeColor = System.Drawing.Color.Green;
		digitBox3.FormattingEnabled = true;
		digitBox3.Location = new System.Drawing.Point(129, 8);
		digitBox3.Name = StringTable.Get(-1452978047);
		digitBox3.Size = new System.Drawing.Size(55, 32);
		digitBox3.TabIndex = 2;
		digitBox3.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox7.BackColor = System.Drawing.Color.White;
		digitBox7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox7.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox7.ForeColor = System.Drawing.Color.Green;
		digitBox7.FormattingEnabled = true;
		digitBox7.Location = new System.Drawing.Point(373, 8);
		digitBox7.Name = StringTable.Get(-1452977805);
		digitBox7.Size = new System.Drawing.Size(55, 32);
		digitBox7.TabIndex = 6;
		digitBox7.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox4.BackColor = System.Drawing.Color.White;
		digitBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox4.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox4.ForeColor = System.Drawing.Color.Green;
		digitBox4.FormattingEnabled = true;
		digitBox4.Location = new System.Drawing.Point(190, 8);
		digitBox4.Name = StringTable.Get(-1452977795);
		digitBox4.Size = new System.Drawing.Size(55, 32);
		digitBox4.TabIndex = 3;
		digitBox4.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox6.BackColor = System.Drawing.Color.White;
		digitBox6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox6.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox6.ForeColor = System.Drawing.Color.Green;
		digitBox6.FormattingEnabled = true;
		digitBox6.Location = new System.Drawing.Point(312, 8);
		digitBox6.Name = StringTable.Get(-1452977809);
		digitBox6.Size = new System.Drawing.Size(55, 32);
		digitBox6.TabIndex = 5;
		digitBox6.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		digitBox5.BackColor = System.Drawing.Color.White;
		digitBox5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		digitBox5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		digitBox5.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		digitBox5.ForeColor = System.Drawing.Color.Green;
		digitBox5.FormattingEnabled = true;
		digitBox5.Location = new System.Drawing.Point(251, 8);
		digitBox5.Name = StringTable.Get(-1452977831);
		digitBox5.Size = new System.Drawing.Size(55, 32);
		digitBox5.TabIndex = 4;
		digitBox5.SelectedIndexChanged += DigitBox_SelectedIndexChanged;
		titleLabel.AutoSize = true;
		titleLabel.Font = new System.Drawing.Font(StringTable.Get(-1453023068), 16.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)204);
		titleLabel.Location = new System.Drawing.Point(27, 16);
		titleLabel.Name = StringTable.Get(-1452977845);
		titleLabel.Size = new System.Drawing.Size(229, 34);
		titleLabel.TabIndex = 0;
		titleLabel.Text = StringTable.Get(-1452977863);
		base.AcceptButton = okButton;
		base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		BackColor = System.Drawing.Color.Red;
		base.CancelButton = cancelButton;
		base.ClientSize = new System.Drawing.Size(650, 218);
		base.Controls.Add(mainPanel);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringTable.Get(-1452977876);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		base.Text = StringTable.Get(-1452977876);
		mainPanel.ResumeLayout(false);
		mainPanel.PerformLayout();
		buttonsLayout.ResumeLayout(false);
		buttonsLayout.PerformLayout();
		digitsPanel.ResumeLayout(false);
		ResumeLayout(false);
	}
}
