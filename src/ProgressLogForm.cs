/*
 * Shows a dialog that probes a fixed list of candidate devices on a worker thread and reports what
 * it finds as log text plus a progress bar. The constructor fills the candidate table and starts
 * the worker. The worker (RunScan) walks the rows, asks DeviceBase2 to read each one and appends
 * results to shared fields. It never touches controls. A UI timer copies those fields into the
 * text box and progress bar and shows a wait dialog when the worker asks for one. Closing the form
 * sets a stop flag that the worker polls between its 100 ms sleeps, then waits briefly for the
 * worker to report that it has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

public sealed class ProgressLogForm : Form
{
	private TextBox logTextBox;

	private System.Windows.Forms.Timer refreshTimer;

	private Button okButton;

	private ProgressBar progressBar;

	/// <summary>
	/// Log text built up by the worker thread; only the timer writes it to the text box.
	/// </summary>
	private String logText;

	/// <summary>
	/// False means the worker has changed logText since the timer last showed it.
	/// </summary>
	private bool logUpToDate;

	/// <summary>
	/// Candidate list with five columns, read back in RunScan as name, protocol, address (a Byte),
	/// variant and mode.
	/// </summary>
	private DataTable scanTable;

	/// <summary>
	/// Set by FormClosing and polled by the worker before and between waits, so a scan can be cut
	/// short.
	/// </summary>
	private bool stopRequested;

	/// <summary>
	/// Set by the worker on each of its return paths; FormClosing waits on it.
	/// </summary>
	private bool workerDone;

	/// <summary>
	/// Raised by the worker when the default port fails to open, so the UI thread can show the
	/// modal wait dialog.
	/// </summary>
	private bool waitDialogPending;

	/// <summary>
	/// Row index the worker is on; after the last row it is incremented once more to equal
	/// Rows.Count, the bar's Maximum.
	/// </summary>
	private Int32 progressPosition;

	/// <summary>
	/// Selects ReadExtendedInfo instead of ReadInfo and turns on the per-device label listing.
	/// </summary>
	private bool extended;

	private IContainer components;

	public ProgressLogForm(bool manufacturerExtended)
	{
		InitializeComponent();
		logText = String.Empty;
		logUpToDate = true;
		scanTable = new DataTable();
		stopRequested = false;
		workerDone = false;
		waitDialogPending = false;
		progressPosition = 0;
		extended = false;
		extended = manufacturerExtended;
		// Column order here must match the positional values in the Rows.Add calls below.
		scanTable.Columns.Add(StringTable.Get(-1453021479), typeof(String));
		scanTable.Columns.Add(StringTable.Get(-1452975292), typeof(String));
		scanTable.Columns.Add(StringTable.Get(-1453021420), typeof(Byte));
		scanTable.Columns.Add(StringTable.Get(-1453021429), typeof(String));
		scanTable.Columns.Add(StringTable.Get(-1452975307), typeof(String));
		// Row order matters: RunScan skips a row only when name, protocol and address all equal
		// the row just before it. Rows 63 and 64 differ only in mode, so the second is skipped
		// unless the interface type is 6. Rows 55 to 57 (addresses 16, 10, 16) are not adjacent
		// repeats, so all three reach the later checks.
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021490)), StringTable.Get(-1453022410), 16, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021490)), StringTable.Get(-1453022410), 10, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021490)), StringTable.Get(-1453022410), 16, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021490)), StringTable.Get(-1453022214), 16, String.Empty, StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021542)), StringTable.Get(-1453022410), 2, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021542)), StringTable.Get(-1453022214), 24, String.Empty, StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021509)), StringTable.Get(-1453022410), 32, String.Empty, StringTable.Get(-1452976469));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021509)), StringTable.Get(-1453022214), 40, String.Empty, StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021523)), StringTable.Get(-1453022410), 233, String.Empty, StringTable.Get(-1452976483));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021523)), StringTable.Get(-1453022410), 233, String.Empty, StringTable.Get(-1452976508));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021523)), StringTable.Get(-1453022462), 233, StringTable.Get(-1452975318), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021523)), StringTable.Get(-1453022462), 168, StringTable.Get(-1452975344), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021523)), StringTable.Get(-1453022214), 48, String.Empty, StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021536)), StringTable.Get(-1453022462), 1, StringTable.Get(-1452975330), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021536)), StringTable.Get(-1453022449), 192, String.Empty, StringTable.Get(-1452975356));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021556)), StringTable.Get(-1453022462), 4, StringTable.Get(-1452975117), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021556)), StringTable.Get(-1453022462), 174, StringTable.Get(-1452975111), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021556)), StringTable.Get(-1453022449), 64, String.Empty, StringTable.Get(-1452975356));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021561)), StringTable.Get(-1453022462), 133, StringTable.Get(-1452975129), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021561)), StringTable.Get(-1453022462), 157, StringTable.Get(-1452975123), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021561)), StringTable.Get(-1453022449), 96, String.Empty, StringTable.Get(-1452975356));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021561)), StringTable.Get(-1453022449), 97, String.Empty, StringTable.Get(-1452975356));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021338)), StringTable.Get(-1453022410), 8, String.Empty, StringTable.Get(-1452976483));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021338)), StringTable.Get(-1453022462), 8, StringTable.Get(-1452975141), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021338)), StringTable.Get(-1453022449), 152, String.Empty, StringTable.Get(-1452975356));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021352)), StringTable.Get(-1453022449), 160, String.Empty, StringTable.Get(-1452975356));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021357)), StringTable.Get(-1453022410), 25, String.Empty, StringTable.Get(-1452976508));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021357)), StringTable.Get(-1453022410), 41, String.Empty, StringTable.Get(-1452976508));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021357)), StringTable.Get(-1453022410), 59, String.Empty, StringTable.Get(-1452975167));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021357)), StringTable.Get(-1453022410), 155, String.Empty, StringTable.Get(-1452975167));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021357)), StringTable.Get(-1453022410), 176, String.Empty, StringTable.Get(-1452975167));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021352)), StringTable.Get(-1453022462), 14, StringTable.Get(-1452975160), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021352)), StringTable.Get(-1453022462), 13, StringTable.Get(-1452975178), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021352)), StringTable.Get(-1453022462), 138, StringTable.Get(-1452975172), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021352)), StringTable.Get(-1453022462), 134, StringTable.Get(-1452975190), StringTable.Get(-1452975325));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021352)), StringTable.Get(-1453022410), 157, String.Empty, StringTable.Get(-1452976483));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021561)), StringTable.Get(-1453022448), 133, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021338)), StringTable.Get(-1453022448), 8, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021536)), StringTable.Get(-1453022448), 0, String.Empty, StringTable.Get(-1452518982));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021536)), StringTable.Get(-1453022448), 0, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021536)), StringTable.Get(-1452975216), 0, String.Empty, StringTable.Get(-1452518982));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021536)), StringTable.Get(-1452975216), 0, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021490)), StringTable.Get(-1453022428), 16, String.Empty, StringTable.Get(-1452976452));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021509)), StringTable.Get(-1453022428), 32, String.Empty, StringTable.Get(-1452976469));
		scanTable.Rows.Add(Localizer.Translate(StringTable.Get(-1453021509)), StringTable.Get(-1453022428), 32, String.Empty, StringTable.Get(-1452976452));
		// The table must be complete before the thread starts, because RunScan reads it without
		// locking.
		progressBar.Maximum = scanTable.Rows.Count;
		progressBar.Value = 0;
		// A Thread created this way is a foreground thread, so it can keep the process alive until
		// RunScan returns.
		new Thread(RunScan).Start();
	}

	private void RunScan()
	{
		List<String> foundKeys = new List<String>();
		Logger.Write(Localizer.Translate(StringTable.Get(-1452975087)), 2);
		logText = logText + Localizer.Translate(StringTable.Get(-1452975087)) + Environment.NewLine + Environment.NewLine;
		logUpToDate = false;
		// The port is prepared before any interface-specific waiting. Each wait below sleeps in
		// 100 ms steps and checks stopRequested at every step.
		DeviceProbe2.ScanPorts(StringTable.Get(-1453022410));
		Int32 tick;
		// Interface type 6 waits 2 s (20 × 100 ms) before CheckPrimary. These setup waits are
		// skipped in offline mode.
		if (PortSettings.GetInterfaceType() == 6 && !Logger.OfflineMode)
		{
			for (tick = 0; tick < 20; tick++)
			{
				if (stopRequested)
				{
					workerDone = true;
					return;
				}
				Thread.Sleep(100);
			}
			DeviceProbe2.CheckPrimary();
		}
		if ((PortSettings.GetInterfaceType() == 4 || PortSettings.GetInterfaceType() == 5) && !Logger.OfflineMode)
		{
			if (PortSettings.GetInterfaceType() == 5)
			{
				for (tick = 0; tick < 30; tick++)
				{
					if (stopRequested)
					{
						workerDone = true;
						return;
					}
					Thread.Sleep(100);
				}
			}
			// If the default port will not open, the worker sets waitDialogPending and waits up to
			// 1200 × 100 ms = 120 s for Logger.Acknowledged to be set. That matches the 120000
			// passed to the dialog. A timeout or a stop request ends the scan with no rows probed.
			if (!DeviceProbe2.TryOpenDefault())
			{
				Logger.Acknowledged = false;
				waitDialogPending = true;
				tick = 1200;
				while (!Logger.Acknowledged && tick > 0 && !stopRequested)
				{
					tick--;
					Thread.Sleep(100);
				}
				if (tick == 0 || stopRequested)
				{
					workerDone = true;
					return;
				}
				Logger.Acknowledged = false;
				DeviceProbe2.OpenDefaultPort(true);
				// After reopening, the port gets 1 s to settle, or 4 s on interface type 5.
				Int32 delay = 10;
				if (PortSettings.GetInterfaceType() == 5)
				{
					delay = 40;
				}
				for (tick = 0; tick < delay; tick++)
				{
					if (stopRequested)
					{
						workerDone = true;
						return;
					}
					Thread.Sleep(100);
				}
			}
		}
		for (tick = 0; tick < 5; tick++)
		{
			if (stopRequested)
			{
				workerDone = true;
				return;
			}
			Thread.Sleep(100);
		}
		TableLoader tables = new TableLoader();
		// Kind of the first identified device: 0 none, 1 a protocol without either of the two
		// markers tested at 386 and 390, 2 or 3 for those markers. Later rows are filtered by it.
		Int32 foundKind = 0;
		Byte lastAddress = 0;
		String lastProtocol = String.Empty;
		String lastName = String.Empty;
		String scanKey = String.Empty;
		for (Int32 row = 0; row < scanTable.Rows.Count; row++)
		{
			if (stopRequested)
			{
				workerDone = true;
				return;
			}
			progressPosition = row;
			Byte address = (Byte)scanTable.Rows[row][StringTable.Get(-1453021420)];
			String protocol = (String)scanTable.Rows[row][StringTable.Get(-1452975292)];
			String variant = (String)scanTable.Rows[row][StringTable.Get(-1453021429)];
			String name = (String)scanTable.Rows[row][StringTable.Get(-1453021479)];
			String mode = (String)scanTable.Rows[row][StringTable.Get(-1452975307)];
			// Adjacent-duplicate skip, turned off for interface type 6.
			if (address == lastAddress && protocol == lastProtocol && name == lastName && PortSettings.GetInterfaceType() != 6)
			{
				continue;
			}
			lastAddress = address;
			lastProtocol = protocol;
			lastName = name;
			// Key of name, hex address and variant. foundKeys only holds keys of identified
			// devices, so a combination that already answered is never probed again.
			scanKey = name + StringTable.Get(-1453022093) + ByteFormatter.ToHex(address) + StringTable.Get(-1453022093) + variant;
			if (foundKeys.Contains(scanKey))
			{
				continue;
			}
			if (foundKind == 1 && protocol.Contains(StringTable.Get(-1452975203)))
			{
				continue;
			}
			if (PortSettings.GetInterfaceType() != 6)
			{
				if (foundKind == 2 && protocol.Contains(StringTable.Get(-1453022214)))
				{
					continue;
				}
				if (foundKind == 3 && protocol.Contains(StringTable.Get(-1453022449)))
				{
					continue;
				}
			}
			// Once kind 2 or 3 is found, only rows whose protocol has the marker tested at 213, or
			// rows at address 41 or 25, are still probed. Kind 1 instead skips exactly those
			// marker rows.
			if (foundKind > 1 && !protocol.Contains(StringTable.Get(-1452975203)) && address != 41 && address != 25)
			{
				continue;
			}
			// Cleared before every probe, so after the first probed row the offline checks above
			// no longer apply.
			Logger.OfflineMode = false;
			List<DeviceEntry> entries = new List<DeviceEntry>();
			List<DeviceEntry> extraEntries = new List<DeviceEntry>();
			// Each probe gets one request entry. Its packet is replaced at 247 when the protocol
			// carries the marker tested at 213.
			DeviceEntry entry = new DeviceEntry();
			entry.Packets = new Byte[][]
			{
				new Byte[]
				{
					2,
					26,
					151
				}
			};
			if (protocol.Contains(StringTable.Get(-1452975203)))
			{
				entry.Packets = new Byte[][]
				{
					new Byte[]
					{
						3,
						34,
						241,
						165
					}
				};
			}
			entry.Rank = 1;
			entry.Level = 5;
			entry.Label = StringTable.Get(-1452975223);
			entry.Key = StringTable.Get(-1452517238);
			entry.Description = String.Empty;
			entry.Memo = String.Empty;
			entry.Tags = new String[1];
			entry.Tags[0] = String.Empty;
			entry.Address = String.Empty;
			entry.Index = 1770;
			entries.Add(entry);
			// A null device means no probe for this row; the loop moves on.
			DeviceBase2 device = DeviceBase2.Create(protocol, variant, address, entries, extraEntries, mode);
			if (device == null)
			{
				continue;
			}
			if (stopRequested)
			{
				workerDone = true;
				return;
			}
			// A 2 s pause before reading for the four listed protocols or for interface type 6,
			// plus another 2 s at 291 on a slow link.
			if (protocol == StringTable.Get(-1453022410) || protocol == StringTable.Get(-1453022448) || protocol == StringTable.Get(-1453022428) || protocol == StringTable.Get(-1452975216) || PortSettings.GetInterfaceType() == 6)
			{
				for (Int32 i = 0; i < 20; i++)
				{
					Thread.Sleep(100);
					if (stopRequested)
					{
						workerDone = true;
						return;
					}
				}
			}
			if (PortSettings.IsSlowLink())
			{
				for (Int32 i = 0; i < 20; i++)
				{
					if (stopRequested)
					{
						workerDone = true;
						return;
					}
					Thread.Sleep(100);
				}
			}
			if (extended)
			{
				device.ReadExtendedInfo();
			}
			else
			{
				device.ReadInfo();
			}
			if (stopRequested)
			{
				workerDone = true;
				return;
			}
			// A non-empty identifier is the only sign of success; rows without one leave foundKind
			// and foundKeys unchanged.
			if (device.GetIdentifier() != String.Empty)
			{
				foundKeys.Add(scanKey);
				String title = StringTable.Get(-1452976006);
				String configName = String.Empty;
				// Single quotes are doubled so the identifier stays one string literal inside the
				// DataTable.Select filter. If either lookup finds nothing, title keeps its default
				// and configName stays empty.
				DataRow[] matches = tables.AliasTable.Select(StringTable.Get(-1452976048) + device.GetIdentifier().Replace("'", "''") + StringTable.Get(-1452976064));
				if (matches.Length > 0)
				{
					Int32 destinationId = (Int32)matches[0][StringTable.Get(-1453021220)];
					matches = tables.Destination.Select(StringTable.Get(-1452976056) + destinationId);
					if (matches.Length > 0)
					{
						title = (String)matches[0][StringTable.Get(-1453021386)];
						configName = (String)matches[0][StringTable.Get(-1452516450)];
					}
				}
				String previousText = logText;
				// Appends one block: the name, then the title, then a prefix and the identifier,
				// each on its own line.
				Object[] parts = new String[8];
				parts[0] = previousText;
				parts[1] = name;
				parts[2] = Environment.NewLine;
				parts[3] = title;
				parts[4] = Environment.NewLine;
				parts[5] = StringTable.Get(-1452976065);
				parts[6] = device.GetIdentifier();
				parts[7] = Environment.NewLine;
				logText = String.Concat(parts);
				logUpToDate = false;
				Logger.Write(name, 2);
				Logger.Write(title, 2);
				Logger.Write(StringTable.Get(-1452976065) + device.GetIdentifier(), 2);
				if (extended)
				{
					if (device.GetLabels() != null && device.GetLabels().Count > 0)
					{
						List<LabelInfo> knownLabels = new List<LabelInfo>();
						// Loads the known labels for this device's configuration. Each device
						// label takes the first known entry with the same Key. A separator goes in
						// first if the label already has text, then the translated known label is
						// appended.
						ConfigFile config = new ConfigFile(configName);
						LabelInfo info = new LabelInfo();
						DataView dataView = new DataView(config.Table);
						foreach (DataRowView dataRowView in dataView)
						{
							info = new LabelInfo();
							info.Key = ByteFormatter.ToText(dataRowView[StringTable.Get(-1452513208)]);
							info.Label = ByteFormatter.ToText(dataRowView[StringTable.Get(-1452513224)]);
							info.Priority = ByteFormatter.ToNumber(dataRowView[StringTable.Get(-1452517121)]);
							knownLabels.Add(info);
						}
						Logger.Write(StringTable.Get(-1452976082), 2);
						logText = logText + StringTable.Get(-1452976082) + Environment.NewLine;
						foreach (LabelInfo current in device.GetLabels())
						{
							foreach (LabelInfo known in knownLabels)
							{
								if (known.Key == current.Key)
								{
									if (current.Label != String.Empty)
									{
										current.Label += StringTable.Get(-1452976127);
									}
									current.Label += Localizer.Translate(known.Priority, known.Label);
									break;
								}
							}
							Logger.Write(current.Label, 2);
							logText = logText + current.Label + Environment.NewLine;
						}
					}
				}
				logText += Environment.NewLine;
				logUpToDate = false;
				// Worked case: a protocol with only the first marker gives 2. One with the second
				// marker gives 3 whatever came before. Any other protocol sets 1, but only while
				// nothing has been found yet.
				if (protocol.Contains(StringTable.Get(-1453022449)))
				{
					foundKind = 2;
				}
				if (protocol.Contains(StringTable.Get(-1453022214)))
				{
					foundKind = 3;
				}
				else if (foundKind == 0)
				{
					foundKind = 1;
				}
			}
		}
		// Reached only when no stop was requested. The final increment lets the bar reach its
		// Maximum.
		logText = logText + Localizer.Translate(StringTable.Get(-1452518826)) + Environment.NewLine;
		logUpToDate = false;
		progressPosition++;
		workerDone = true;
	}

	/// <summary>
	/// Runs on the UI thread every 800 ms and is the only place the worker's shared state reaches
	/// the controls.
	/// </summary>
	private void RefreshTimer_Tick(Object sender, EventArgs e)
	{
		if (waitDialogPending)
		{
			// The flag is cleared before ShowDialog because the modal dialog pumps messages. Ticks
			// that fire while it is open would otherwise open a second dialog.
			waitDialogPending = false;
			using (CancelToken waitDialog = new CancelToken(Localizer.Translate(StringTable.Get(-1452976113)), Localizer.Translate(StringTable.Get(-1452975884)), Localizer.Translate(StringTable.Get(-1452975903)), true, 120000))
			{
				waitDialog.ShowDialog();
			}
		}
		if (!logUpToDate)
		{
			// The flag is set before copying, so an update the worker makes during the copy is
			// picked up on the next tick.
			logUpToDate = true;
			logTextBox.Text = logText;
			logTextBox.SelectionStart = logTextBox.Text.Length;
			logTextBox.ScrollToCaret();
		}
		// The bar only moves forward, and never past Rows.Count.
		if (progressBar.Value < progressPosition)
		{
			progressBar.Value = progressPosition;
		}
	}

	/// <summary>
	/// Blocks the UI thread for at most 50 × 100 ms = 5 s while the worker reaches a stop check.
	/// The form closes whether or not the worker has finished.
	/// </summary>
	private void ProgressLogForm_FormClosing(Object sender, FormClosingEventArgs e)
	{
		stopRequested = true;
		Int32 remaining = 50;
		while (remaining > 0 && !workerDone)
		{
			Thread.Sleep(100);
			remaining--;
		}
	}

	/// <summary>
	/// Closing comes from the button's DialogResult of OK when the form is shown modally, and that
	/// raises FormClosing.
	/// </summary>
	private void OkButton_Click(Object sender, EventArgs e)
	{
	}

	protected override void Dispose(Boolean disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the controls; the timer is created enabled and added to components, so Dispose
	/// releases it and ticks start once the form's message loop runs.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		logTextBox = new TextBox();
		refreshTimer = new System.Windows.Forms.Timer(components);
		okButton = new Button();
		progressBar = new ProgressBar();
		SuspendLayout();
		logTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		logTextBox.BorderStyle = BorderStyle.FixedSingle;
		logTextBox.Font = new Font(StringTable.Get(-1453023068), 12f, FontStyle.Regular, GraphicsUnit.Point, 204);
		logTextBox.ForeColor = Color.Navy;
		logTextBox.Location = new Point(12, 12);
		logTextBox.Multiline = true;
		logTextBox.Name = StringTable.Get(-1452977699);
		logTextBox.ScrollBars = ScrollBars.Vertical;
		logTextBox.Size = new Size(557, 389);
		logTextBox.TabIndex = 0;
		refreshTimer.Enabled = true;
		refreshTimer.Interval = 800;
		refreshTimer.Tick += RefreshTimer_Tick;
		okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		okButton.AutoSize = true;
		okButton.DialogResult = DialogResult.OK;
		okButton.Font = new Font(StringTable.Get(-1453023068), 12f, FontStyle.Bold, GraphicsUnit.Point, 204);
		okButton.ForeColor = Color.Navy;
		okButton.ImageKey = StringTable.Get(-1452975890);
		okButton.Location = new Point(452, 407);
		okButton.Name = StringTable.Get(-1452975911);
		okButton.Size = new Size(117, 37);
		okButton.TabIndex = 10;
		okButton.Tag = StringTable.Get(-1452977967);
		okButton.Text = StringTable.Get(-1452517525);
		okButton.UseVisualStyleBackColor = true;
		okButton.Click += OkButton_Click;
		progressBar.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		progressBar.Location = new Point(12, 407);
		progressBar.Name = StringTable.Get(-1452977920);
		progressBar.Size = new Size(434, 37);
		progressBar.TabIndex = 11;
		base.AutoScaleDimensions = new SizeF(8f, 16f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(582, 456);
		base.ControlBox = false;
		base.Controls.Add(progressBar);
		base.Controls.Add(okButton);
		base.Controls.Add(logTextBox);
		base.Name = StringTable.Get(-1452975950);
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterScreen;
		Text = StringTable.Get(-1452975958);
		base.FormClosing += ProgressLogForm_FormClosing;
		ResumeLayout(false);
		PerformLayout();
	}
}
