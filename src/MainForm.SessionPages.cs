using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public sealed partial class MainForm : Form {
	private void ShowFaultCodes(object sender, EventArgs e){
		// The refresh runs only while the fault-code tab is shown and the session reports true from
		// IsConnected().
		if (this.mainTabs.SelectedTab == this.tabFaultCodes)
			if (this.session != null && this.session.IsConnected()){
				string summary = string.Empty;
				if (this.faultCodes != null) {
					foreach (LabelInfo entry in this.faultCodes)
						summary += entry.Key;
				}
				if (this.faultCodes == null)
					this.buttonClearCodes.Enabled = false;
				else if (summary != this.lastFaultKeys || this.lastFaultKeys == string.Empty) {
					foreach (LabelInfo entry in this.faultCodes) {
						foreach (LabelInfo map in this.mapList) {
							if (map.Key == entry.Key) {
								// A line break goes in only when a label already has text, so the
								// first map label is never preceded by an empty line.
								if (entry.Label != string.Empty)
									entry.Label += "\r\n";
								entry.Label += Localizer.Translate(map.Priority, map.Label);
								entry.Description = map.Description + Environment.NewLine + entry.Description;
								// Only the first map whose key matches is merged into an entry.
								break;
							}
						}
					}
					// With no entries, a single placeholder row is shown so the grid is never
					// empty.
					if (this.faultCodes.Count == 0) {
						this.faultCodes.Add(new LabelInfo("02", Localizer.Translate("No SKC-7 connected"), Localizer.Translate("Cannot add ECUs to internal database")));
						this.buttonClearCodes.Enabled = false;
						// noCodesLogged makes sure the "not connected" lines are logged once per
						// disconnected state, not on every tick. The non-empty branch clears it
						// again.
						if (!this.noCodesLogged) {
							Logger.Write(Localizer.Translate("Last Modified Date"), 2);
							Logger.Write(Localizer.Translate("No SKC-7 connected"), 2);
							Logger.Write(string.Empty, 2);
							this.noCodesLogged = true;
						}
					} else {
						this.buttonClearCodes.Enabled = true;
						Logger.Write(Localizer.Translate("Last Modified Date"), 2);
						for (int i = 0; i < this.faultCodes.Count; i++) {
							Logger.Write(i + 1 + ") " + this.faultCodes[i].GetLabel(), 2);
							if (this.faultCodes[i].Tag != string.Empty)
								Logger.Write(this.faultCodes[i].Tag, 2);
							Logger.Write(this.faultCodes[i].Description, 2);
						}
						Logger.Write(string.Empty, 2);
						this.noCodesLogged = false;
					}
					// The summary is stored only after the grid data is built, so a failure above
					// leaves the next tick to retry.
					this.lastFaultKeys = summary;
					this.gridFaultCodes.DataSource = ByteFormatter.ToRows(this.faultCodes);
					this.gridFaultCodes.Invalidate();
				}
				else {
					this.buttonClearCodes.Enabled = this.faultCodes.Count > 0;
				}
				// A new background thread is started on every qualifying call.
				new Thread(new ThreadStart(this.ReadFaultCodesInBackground)).Start();
			}
	}
	private void OnClearCodesClick(object sender, EventArgs e){
		this.buttonClearCodes.Enabled = false;
		this.waitDialog = new CancelToken(Localizer.Translate("Adding ECUs to internal database"), Localizer.Translate("Please wait while adding ECUs..."), string.Empty, false, 0);
		Logger.Write(Localizer.Translate("Adding ECUs to internal database") + " (SKC-7)", 2);
		Logger.Write(string.Empty, 2);
		this.noCodesLogged = false;
		new Thread(new ThreadStart(this.ClearCodesInBackground)).Start();
		// ShowDialog blocks until the dialog closes, so the form reference is cleared only
		// afterwards.
		this.waitDialog.ShowDialog();
		this.waitDialog.Dispose();
		this.waitDialog = null;
	}
	private void ClearCodesInBackground()
	{
		// The short delays give the session time to settle after ClearFaults() before the call is
		// marshalled back.
		Thread.Sleep(500);
		for (int attempt = 0; attempt < 2; attempt++) {
			this.session.ClearFaults();
			Thread.Sleep(900);
			for (int retry = 0; retry < 5; retry++) {
				for (int step = 0; step < 3; step++) {
					// Invoke runs CloseWaitDialog on the UI thread, because controls cannot be
					// touched from this worker thread; it closes the wait dialog.
					this.Invoke(new ConnectDelegate(this.CloseWaitDialog));
					return;
				}
			}
		}
	}
	/// <summary>Held while a fault-code read runs, so that ticks never start a second one.</summary>
	private readonly object faultReadLock = new object();
	/// <summary>
	/// Started by every qualifying poll tick: reads the unit's fault codes into faultCodes
	/// (null on a bad reply) for the next tick to show. A read still running from an earlier tick
	/// is left to finish.
	/// </summary>
	private void ReadFaultCodesInBackground(){
		if (!Monitor.TryEnter(this.faultReadLock))
			return;
		try {
			// The session may have ended since the tick that started this thread.
			DeviceBase2 current = this.session;
			if (current != null)
				this.faultCodes = current.ReadFaults();
		}
		finally {
			Monitor.Exit(this.faultReadLock);
		}
	}
	/// <summary>The text box that shows the result of the command running on the unit.</summary>
	private TextBox commandOutput = null;
	/// <summary>
	/// Runs the command or test selected on the commands page on the unit (buttonRunCommand, F10).
	/// </summary>
	private void OnRunCommandClick(object sender, EventArgs e){
		this.RunSelectedCommand(this.gridCommands, this.textCommandOutput, this.buttonRunCommand);
	}
	/// <summary>
	/// Runs the function selected on the diagnostics page on the unit (buttonRunDiagnostic, F10).
	/// </summary>
	private void OnRunDiagnosticClick(object sender, EventArgs e){
		this.RunSelectedCommand(this.gridDiagnostics, this.textDiagnosticOutput, this.buttonRunDiagnostic);
	}
	/// <summary>
	/// Sends the selected entry to the session on a worker thread. Its button stays disabled until
	/// the session has finished with it; the result texts arrive through the session's message
	/// event and go to the output box.
	/// </summary>
	private void RunSelectedCommand(DataGridView grid, TextBox output, Button button){
		DeviceEntry entry = ((TableDataRowP)grid.SelectedRows[0].DataBoundItem).getDataItem();
		DeviceBase2 current = this.session;
		button.Enabled = false;
		this.commandOutput = output;
		output.Text = entry.Address;
		new Thread(delegate() {
			current.RunCommand(entry);
			this.Invoke(new UiAction(delegate() { button.Enabled = true; }));
		}).Start();
	}
	/// <summary>
	/// Saves the recording shown on the history page through saveDialog, as tab-separated text:
	/// its name, the source names, the source descriptions, then one line per sample with its
	/// offset, caption and the text of every source.
	/// </summary>
	private void OnSaveRecordingClick(object sender, EventArgs e){
		MetricTracker tracker = Logger.CurrentRecording();
		if (this.saveDialog.ShowDialog() != DialogResult.OK)
			return;
		using (StreamWriter writer = new StreamWriter(this.saveDialog.FileName)) {
			writer.WriteLine(tracker.Name);
			writer.WriteLine(string.Join("\t", tracker.ColumnNames.ToArray()));
			writer.WriteLine(string.Join("\t", tracker.ColumnTitles.ToArray()));
			foreach (Snapshot snapshot in tracker.Snapshots)
				writer.WriteLine(snapshot.Offset + "\t" + snapshot.Caption + "\t" + string.Join("\t", snapshot.Texts.ToArray()));
		}
	}
	/// <summary>
	/// Loads a recording saved by OnSaveRecordingClick through openDialog and shows it as the newest
	/// recording. Without activation only the newest two recordings are kept, as in ApplyRecording.
	/// </summary>
	private void OnLoadRecordingClick(object sender, EventArgs e){
		if (this.openDialog.ShowDialog() != DialogResult.OK)
			return;
		string[] lines = File.ReadAllLines(this.openDialog.FileName);
		string[] names = lines[1].Split('\t');
		string[] titles = lines[2].Split('\t');
		List<DeviceEntry> sources = new List<DeviceEntry>();
		for (int i = 0; i < names.Length; i++) {
			DeviceEntry entry = new DeviceEntry();
			entry.Label = names[i];
			entry.Description = titles[i];
			sources.Add(entry);
		}
		MetricTracker tracker = new MetricTracker(lines[0], sources);
		// Each sample is replayed through the sources' values, so the minimum and maximum come out
		// as they did while recording.
		for (int i = 3; i < lines.Length; i++) {
			string[] fields = lines[i].Split('\t');
			for (int j = 0; j < sources.Count; j++)
				sources[j].SetTooltip(fields[j + 2]);
			tracker.RecordWith(int.Parse(fields[0]), fields[1]);
		}
		tracker.Step = ByteFormatter.ToNumber(this.comboRows.SelectedItem);
		if (!Logger.bvb && Logger.Recordings.Count > 1) {
			Logger.Recordings.RemoveAt(0);
			this.comboRecordings.Items.RemoveAt(0);
		}
		Logger.Recordings.Add(tracker);
		this.comboRecordings.Items.Add(tracker.Name);
		this.comboRecordings.SelectedIndex = this.comboRecordings.Items.Count - 1;
	}
	private void DiagnosticsSelectionChanged(object sender, EventArgs e){
		ShowSelectedAddress(this.gridDiagnostics, this.textDiagnosticOutput);
	}
	private void CommandsSelectionChanged(object sender, EventArgs e){
		ShowSelectedAddress(this.gridCommands, this.textCommandOutput);
	}
	private void ShadeIdentificationRow(object sender, DataGridViewRowPrePaintEventArgs e){
		// Identification rows the unit gave no value for are grey.
		Color color = string.IsNullOrEmpty(((TableDataRowP)this.gridIdentification.Rows[e.RowIndex].DataBoundItem).Value) ? Color.Gray : Color.Navy;
		this.gridIdentification.Rows[e.RowIndex].DefaultCellStyle.ForeColor = color;
		this.gridIdentification.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = color;
	}
	private void FaultCodesSelectionChanged(object sender, EventArgs e){
		if (this.gridFaultCodes.SelectedRows.Count > 0) {
			this.codeBox.Text = ((TableDataRowE)this.gridFaultCodes.SelectedRows[0].DataBoundItem).getDataItem().GetDescription();
			this.noteBox.Text = ((TableDataRowE)this.gridFaultCodes.SelectedRows[0].DataBoundItem).getDataItem().Tag;
		} else {
			this.codeBox.Text = string.Empty;
			this.noteBox.Text = string.Empty;
		}
	}
	private void ScanCellClick(object sender, DataGridViewCellEventArgs e){
		if (e.ColumnIndex == 0 && e.RowIndex >= 0) {
			TableDataRowP row = (TableDataRowP)this.gridLiveValues.Rows[e.RowIndex].DataBoundItem;
			// Unmarking is always allowed, and with Logger.bvb set marking has no limit.
			if (row.Selected || Logger.bvb) {
				row.Selected = !row.Selected;
			}
			else {
				// Without the override flag, at most 4 rows may be marked. Counting stops early
				// once more than 4 are found, so a new row is accepted only while fewer than 4 are
				// already marked.
				int selectedCount = 0;
				for (int i = 0; i < this.scanRows.Count; i++) {
					if (this.scanRows[i].Selected) {
						selectedCount++;
						if (selectedCount > 4)
							break;
					}
				}
				if (selectedCount < 4)
					row.Selected = !row.Selected;
				else {
					MessageBox.Show(Localizer.Translate("You cannot select more than 4 error codes"), Localizer.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			if (this.checkSelectedFirst.Enabled && this.checkSelectedFirst.Checked) {
				int firstRow = this.gridLiveValues.FirstDisplayedScrollingRowIndex;
				// Rebinding moves marked rows to the top. The previous scroll position and the
				// current cell are restored by index afterwards.
				this.RebindScanGrid(null, null);
				// The index may fall outside the rebound rows, so it is checked before use.
				if (this.gridLiveValues.Rows.Count > e.RowIndex) {
					this.gridLiveValues.Rows[e.RowIndex].Selected = true;
					this.gridLiveValues.FirstDisplayedScrollingRowIndex = firstRow;
					this.gridLiveValues.CurrentCell = this.gridLiveValues.Rows[e.RowIndex].Cells[0];
				}
			}
			else {
				this.gridLiveValues.UpdateCellValue(0, this.gridLiveValues.SelectedRows[0].Index);
			}
		}
	}
	private void ScanKeyUp(object sender, KeyEventArgs e){
		if (!e.Alt && !e.Control && e.KeyCode == Keys.Space && this.gridLiveValues.SelectedRows.Count > 0) {
			TableDataRowP row = (TableDataRowP)this.gridLiveValues.SelectedRows[0].DataBoundItem;
			if (row.Selected || Logger.bvb) {
				row.Selected = !row.Selected;
			}
			else {
				int selectedCount = 0;
				for (int i = 0; i < this.scanRows.Count; i++) {
					if (this.scanRows[i].Selected) {
						selectedCount++;
						if (selectedCount > 4)
							break;
					}
				}
				if (selectedCount < 4)
					row.Selected = !row.Selected;
				else {
					MessageBox.Show(Localizer.Translate("You cannot select more than 4 error codes"), Localizer.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			if (this.checkSelectedFirst.Enabled && this.checkSelectedFirst.Checked) {
				int firstRow = this.gridLiveValues.FirstDisplayedScrollingRowIndex;
				// The row index is read before rebinding, because rebinding replaces the grid
				// rows.
				int rowIndex = this.gridLiveValues.SelectedRows[0].Index;
				this.RebindScanGrid(null, null);
				if (this.gridLiveValues.Rows.Count > rowIndex) {
					this.gridLiveValues.Rows[rowIndex].Selected = true;
					this.gridLiveValues.FirstDisplayedScrollingRowIndex = firstRow;
					this.gridLiveValues.CurrentCell = this.gridLiveValues.Rows[rowIndex].Cells[0];
				}
			}
			else {
				this.gridLiveValues.UpdateCellValue(0, this.gridLiveValues.SelectedRows[0].Index);
			}
			// The Space key is marked handled so the grid does not apply its own Space behaviour
			// as well.
			e.Handled = true;
		}
	}
	private void OnMainTick(object sender, EventArgs e){
		// When the session is missing or disconnected, both timers stop and one message is logged.
		// The ticks then end until something re-enables the timers.
		if (this.session == null || !this.session.IsConnected()) {
			this.refreshTimer.Enabled = false;
			this.pollTimer.Enabled = false;
			Logger.Write(ResourceStrings2.Get(2549), 1);
		}
		else {
			if (this.session.GetSlowEchoBlinks() > 0) {
				if (!this.blinkStatus.Visible)
					this.blinkStatus.Visible = true;
				if (this.blinkStatus.ForeColor == Color.Red)
					this.blinkStatus.ForeColor = Color.White;
				else
					this.blinkStatus.ForeColor = Color.Red;
				// Each tick toggles the status colour and counts GetSlowEchoBlinks() down by one, so the
				// blinking stops when the count reaches 0.
				this.session.SetSlowEchoBlinks(this.session.GetSlowEchoBlinks() - 1);
			}
			else {
				if (this.blinkStatus.Visible)
					this.blinkStatus.Visible = false;
			}
			// The live-values view refreshes when the session flags new data, or when more than 2000
			// Logger.GetTime() units have passed since the last refresh.
			if (this.mainTabs.SelectedTab == this.tabLiveValues && (this.session.IsCycleCompleted() || Logger.LastMapRefresh + 2000 < Logger.GetTime())) {
				int wait;
				// This waits at most 100 iterations of Thread.Sleep(1) while the port settings and
				// IsPortBusy() indicate a transfer is in progress.
				for (wait = 100; PortSettings.GetRefreshRate() == 2 && PortSettings.GetInterfaceType() == 1 && this.session.IsPortBusy() && wait > 0; --wait)
					Thread.Sleep(1);
				// The update flag is read before it is cleared, so the log below runs only for
				// data that actually arrived.
				bool hadUpdate = this.session.IsCycleCompleted();
				this.session.SetCycleCompleted(false);
				Logger.LastMapRefresh = Logger.GetTime();
				bool anySelected = false;
				for (int i = 0; i < this.gridLiveValues.Rows.Count; i++) {
					if (((TableDataRowP)this.gridLiveValues.Rows[i].DataBoundItem).Selected) {
						this.gridLiveValues.UpdateCellValue(2, i);
						anySelected = true;
					}
				}
				// Values are logged only when a row is marked and new data came in, not on the
				// timed refresh alone.
				if (anySelected && hadUpdate) {
					Logger.Write(Localizer.Translate("SKC-7 Connection"), 2);
					for (int i = 0; i < this.scanRows.Count; i++) {
						if (this.scanRows[i].Selected)
							Logger.Write(this.scanRows[i].Label + this.ecuType + this.scanRows[i].GetTooltip() + this.ecuToken + this.scanRows[i].Description, 2);
					}
					Logger.Write(this.footerText, 2);
				}
				if (Logger.ReadErrorsEnabled && this.session.GetFaultLabels() != this.footerText) {
					this.detailLabel.Visible = true;
					this.detailLabel.Text = Localizer.Translate(this.detailPrefix) + Environment.NewLine + this.session.GetFaultLabels();
				}
				else {
					this.detailLabel.Visible = false;
				}
			}
			if (this.mainTabs.SelectedTab == this.tabCommands && this.session.IsCycleCompleted()) {
				this.session.SetCycleCompleted(false);
				this.gridSelectedValues.Invalidate();
			}
		}
	}
	private void NoOp(){
	}
	private void ScanSelectionChanged(object sender, EventArgs e){
		ShowSelectedAddress(this.gridLiveValues, this.detailBox);
	}
	/// <summary>Shows the address of the grid's selected entry in the box, or nothing.</summary>
	private static void ShowSelectedAddress(DataGridView grid, TextBox box){
		if (grid.SelectedRows.Count > 0)
			box.Text = ((TableDataRowP)grid.SelectedRows[0].DataBoundItem).getDataItem().Address;
		else
			box.Text = string.Empty;
	}
	private void ScanRowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e){
		// The colour follows the row's marked state, not grid selection: marked rows are red and
		// the rest are navy, including when highlighted.
		if (((TableDataRowP)this.gridLiveValues.Rows[e.RowIndex].DataBoundItem).Selected) {
			this.gridLiveValues.Rows[e.RowIndex].DefaultCellStyle.ForeColor = Color.Red;
			this.gridLiveValues.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = Color.Red;
		}
		else {
			this.gridLiveValues.Rows[e.RowIndex].DefaultCellStyle.ForeColor = Color.Navy;
			this.gridLiveValues.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = Color.Navy;
		}
	}
	private void RebindScanGrid(object sender, EventArgs e){
		List<TableDataRowP> rows = new List<TableDataRowP>();
		// The marked rows come first and the unmarked rows follow. Each group keeps its order in
		// scanRows.
		foreach (DeviceEntry entry in this.scanRows)
			if (entry.Selected) {
				rows.Add(new TableDataRowP(entry));
			}
		foreach (DeviceEntry entry in this.scanRows) {
			if (!entry.Selected)
				rows.Add(new TableDataRowP(entry));
		}
		// Row auto-sizing is turned off while the data source is swapped and restored afterwards,
		// so rows are not measured during rebinding.
		this.gridLiveValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
		this.gridLiveValues.DataSource = rows;
		this.gridLiveValues.Invalidate();
		this.gridLiveValues.Focus();
		this.gridLiveValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
	}
	private void SortAscending(object sender, EventArgs e){
		List<TableDataRowP> rows = ByteFormatter.ToRows(this.scanRows);
		if (MainForm.ascendingComparison == null)
			MainForm.ascendingComparison = new Comparison<TableDataRowP>(MainForm.CompareByLabel);
		// The comparison delegates are created on first use and cached in static fields.
		rows.Sort(MainForm.ascendingComparison);
		this.gridLiveValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
		this.gridLiveValues.DataSource = rows;
		this.gridLiveValues.Invalidate();
		this.gridLiveValues.Focus();
		this.gridLiveValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
	}
	private void SortDescending(object sender, EventArgs e){
		List<TableDataRowP> rows = ByteFormatter.ToRows(this.scanRows);
		if (MainForm.descendingComparison == null)
			MainForm.descendingComparison = new Comparison<TableDataRowP>(MainForm.CompareByLabelDescending);
		rows.Sort(MainForm.descendingComparison);
		this.gridLiveValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
		this.gridLiveValues.DataSource = rows;
		this.gridLiveValues.Invalidate();
		this.gridLiveValues.Focus();
		this.gridLiveValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
	}
	/// <summary>Orders live-value rows by label, A to Z.</summary>
	private static int CompareByLabel(TableDataRowP a, TableDataRowP b){
		return string.Compare(a.Label, b.Label, StringComparison.CurrentCulture);
	}
	/// <summary>Orders live-value rows by label, Z to A.</summary>
	private static int CompareByLabelDescending(TableDataRowP a, TableDataRowP b){
		return MainForm.CompareByLabel(b, a);
	}
	private void SelectAllRows(object sender, EventArgs e){
		if (Logger.bvb) {
			for (int i = 0; i < this.scanRows.Count; i++)
				this.scanRows[i].Selected = true;
			this.gridLiveValues.Refresh();
		}
	}
	private void DeselectAllRows(object sender, EventArgs e){
		if (Logger.bvb) {
			for (int i = 0; i < this.scanRows.Count; i++)
				this.scanRows[i].Selected = false;
			this.gridLiveValues.Refresh();
		}
	}
	private void ApplySelectionPreset(int slot){
		bool match = false;
		// Each row is marked exactly when its Index appears in the slot's code list; all other
		// rows are unmarked.
		int[] codes = PortSettings.GetCodeList(slot);
		if (Logger.bvb) {
			for (int i = 0; i < this.scanRows.Count; i++) {
				match = false;
				for (int j = 0; j < codes.Length; j++)
					if (codes[j] == this.scanRows[i].Index)
						match = true;
				this.scanRows[i].Selected = match;
			}
			this.RebindScanGrid(null, null);
		}
	}
	private void SaveSelectionPreset(int slot){
		List<int> codes = new List<int>();
		if (Logger.bvb) {
			for (int i = 0; i < this.scanRows.Count; i++)
				if (this.scanRows[i].Selected)
					codes.Add(this.scanRows[i].Index);
			PortSettings.SetCodeList(slot, codes.ToArray());
		}
	}
	private void ShowValueReport(object sender, EventArgs e){
		List<SimpleValueData> items = new List<SimpleValueData>();
		// The report always lists slots 0 to 9. A slot with no matching row shows "No ECU".
		for (int slot = 0; slot < 10; slot++) {
			int[] codes = PortSettings.GetCodeList(slot);
			string names = string.Empty;
			for (int i = 0; i < this.scanRows.Count; i++) {
				for (int j = 0; j < codes.Length; j++) {
					if (codes[j] == this.scanRows[i].Index) {
						if (names.Length > 0)
							names += ResourceStrings2.Get(2550);
						names += this.scanRows[i].Label;
						// The break stops a row from being added twice when its Index appears more
						// than once in a slot.
						break;
					}
				}
			}
			if (names == string.Empty)
				names = "No ECU";
			items.Add(new SimpleValueData(slot, names));
		}
		if (Logger.bvb) {
			ValueReportForm report = new ValueReportForm(items);
			report.ShowDialog();
			report.Dispose();
		}
	}
	private void VerifyCheckChanged(object sender, EventArgs e){
		Logger.ReadErrorsEnabled = this.checkEnable.Checked;
	}
	private void OnRecordClick(object sender, EventArgs e){
		if (Logger.RecordingActive) {
			this.StopRecording();
			this.UpdateButtonStates();
			// This selects the second-to-last recording entry, and only when there are at least two.
			if (this.comboRecordings.Items.Count > 1)
				this.comboRecordings.SelectedIndex = this.comboRecordings.Items.Count - 2;
		}
		else {
			Logger.ReadInterval = Logger.ReadIntervals[this.comboRate.SelectedIndex];
			this.ApplyRecording(true, false);
			Logger.CurrentRecording().Name = this.recordingNameBox.Text;
			this.comboRecordings.Items[this.comboRecordings.Items.Count - 1] = Logger.CurrentRecording().Name;
			this.comboRecordings.SelectedIndex = this.comboRecordings.Items.Count - 1;
			this.recordingNameBox.Text = string.Empty;
			this.gaugeHost.Invalidate();
			Logger.RecordingActive = true;
			Logger.ReadInterval = Logger.ReadIntervals[this.comboRate.SelectedIndex];
			this.UpdateButtonStates();
		}
	}
	private void UpdateButtonStates(){
		this.buttonRecord.Text = !Logger.RecordingActive ? Localizer.Translate("Set") : Localizer.Translate("Unset");
		this.buttonRecord.Enabled = (!Logger.RecordingActive && Logger.CurrentRecording().Sources.Count > 0 || Logger.RecordingActive) && this.session != null;
		this.comboRate.Enabled = !Logger.RecordingActive && this.session != null;
		this.labelStatus.Text = (Logger.RecordingActive && this.session != null) ? ResourceStrings2.Get(2551) : ResourceStrings2.Get(2552);
		this.labelStatus.ForeColor = (Logger.RecordingActive && this.session != null) ? Color.Green : Color.Red;
		this.buttonSaveRecording.Enabled = (Logger.CurrentRecording() != null && !Logger.RecordingActive && Logger.CurrentRecording().ColumnNames.Count > 0 && Logger.CurrentRecording().Snapshots.Count > 0);
		this.buttonLoadRecording.Enabled = !Logger.RecordingActive;
		if (!Logger.RecordingActive)
			if (Logger.CurrentRecording() != null) {
				// The integer division truncates, so an Offset of 2500 shows as 2.
				this.labelConnection.Text = string.Format("(every {0} seconds)", Logger.CurrentRecording().Offset / 1000);
			}
			else {
				this.labelConnection.Text = string.Empty;
			}
		this.recordingNameBox.Enabled = !Logger.RecordingActive;
		this.comboRecordings.Enabled = !Logger.RecordingActive;
	}
	private void ScaleChanged(object sender, EventArgs e){
		// The scale text is expected to be a number followed by " °C". Text that does not parse
		// makes Convert.ToSingle throw.
		float scale = Convert.ToSingle(this.comboScale.SelectedItem.ToString().Replace(" °C", string.Empty));
		for (int i = 0; i < this.gaugeHost.Controls.Count; i++)
			((GaugeControl)this.gaugeHost.Controls[i]).SetScale(scale);
		this.gaugeHost.Invalidate();
		this.gaugeHost.Focus();
	}
	private void RateChanged(object sender, EventArgs e){
		Logger.ReadInterval = Logger.ReadIntervals[this.comboRate.SelectedIndex];
		this.labelConnection.Text = string.Empty;
		this.buttonSaveRecording.Enabled = false;
		this.gaugeHost.Invalidate();
		this.gaugeHost.Focus();
	}
	private void RepaintCells(object sender, PaintEventArgs e){
		for (int i = 0; i < this.gaugeHost.Controls.Count; i++)
			this.gaugeHost.Controls[i].Invalidate();
	}
	private void LayoutChanged(object sender, EventArgs e){
		int rows = ByteFormatter.ToNumber(this.comboRows.SelectedItem);
		MetricTracker tracker = Logger.CurrentRecording();
		if (tracker != null)
			tracker.Step = rows;
		this.legendHost.Refresh();
		// Old gauges are disposed and removed before the new ones are added, so the host always
		// holds exactly one gauge per row.
		for (int old = this.gaugeHost.Controls.Count - 1; old >= 0; old--)
			this.gaugeHost.Controls[old].Dispose();
		this.gaugeHost.Controls.Clear();
		this.gaugeHost.RowStyles.Clear();
		this.gaugeHost.RowCount = rows;
		float scale = Convert.ToSingle(this.comboScale.SelectedItem.ToString().Replace(" °C", string.Empty));
		// The integer division truncates: 3 rows give 33 percent each, and the grid layout absorbs
		// the remaining 1 percent.
		float percent = 100 / rows;
		for (int i = 0; i < rows; i++) {
			GaugeControl gauge = new GaugeControl(i);
			gauge.Dock = DockStyle.Fill;
			gauge.SetScale(scale);
			this.gaugeHost.Controls.Add(gauge);
			this.gaugeHost.RowStyles.Add(new RowStyle(SizeType.Percent, percent));
		}
		this.gaugeHost.Focus();
	}
	private void HistoryChanged(object sender, EventArgs e){
		// The work runs only when the chosen index actually changes, which also stops re-entry
		// when ApplyRecording sets SelectedIndex.
		if (Logger.RecordingIndex != this.comboRecordings.SelectedIndex) {
			Logger.RecordingIndex = this.comboRecordings.SelectedIndex;
			this.ApplyRecording(false, true);
			this.comboRows.SelectedItem = string.Concat(Logger.CurrentRecording().Step);
			this.UpdateButtonStates();
			this.gaugeHost.Invalidate();
		}
	}
	private void OnClockTick(object sender, EventArgs e){
		// The status text is cleared once idleTicks has counted down to 0.
		if (this.idleTicks > 0)
			--this.idleTicks;
		else
			this.labelStatusText.Text = string.Empty;
		// Without Logger.bvb, the timers stop and the form closes once Logger.GetTime() passes this
		// threshold.
		if (!Logger.bvb && Logger.GetTime() > 1201035) {
			this.alertTimer.Enabled = false;
			this.refreshTimer.Enabled = false;
			MessageBox.Show(Localizer.Translate("Trial expired. Subscribe to the application to keep using it. Thank you."), Localizer.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			this.Close();
		}
		if (!Logger.bvb && Logger.GetTime() > 1135021 && !this.closeWarned) {
			this.alertTimer.Enabled = false;
			MessageBox.Show(Localizer.Translate("Please, update to the latest version of the application since there is a known bug with software updates. Pressing OK will close the application."), Localizer.Translate("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			this.closeWarned = true;
			this.Close();
			this.alertTimer.Enabled = true;
		}
		// Everything below applies only while the history page is shown.
		if (this.mainTabs.SelectedTab != this.historyPage)
			return;
		if (Logger.RecordingActive && this.session != null && this.session.IsCycleCompleted()) {
			this.labelConnection.Text = string.Format("(every {0} seconds)", Logger.CurrentRecording().Offset / 1000);
			this.gaugeHost.Invalidate();
			this.legendHost.Invalidate();
			Logger.RedrawRequested = false;
		}
		if (this.session != null && this.session.IsCycleCompleted()) {
			this.session.SetCycleCompleted(false);
			this.legendHost.Refresh();
		}
		// Logger.RedrawRequested is a one-shot request: it is cleared before the redraw and consumed by either
		// path.
		if (!Logger.RedrawRequested)
			return;
		Logger.RedrawRequested = false;
		this.gaugeHost.Invalidate();
	}
	private void ApplyRecording(bool rebuild, bool refillRates){
		List<DeviceEntry> selected;
		int i;
		DeviceEntry entry;
		bool changed;
		MetricTracker last;
		int step;
		ItemPanel panel;
		// A recording always starts stopped; OnRecordClick sets Logger.RecordingActive afterwards.
		Logger.RecordingActive = false;
		if (rebuild) {
			selected = new List<DeviceEntry>();
			for (i = 0; i < this.scanRows.Count; i++) {
				entry = this.scanRows[i];
				if (entry.Selected) {
					selected.Add(entry);
					// Collection stops once the list holds more than 4 rows (5) without the
					// override, or more than 10 (11) with it.
					if (!Logger.bvb && selected.Count > 4)
						break;
					if (selected.Count > 10)
						break;
				}
			}
			if (refillRates) {
				this.comboRate.Items.Clear();
				// Each rate entry is shown as 60000 divided by the stored value; a value of 12000
				// gives "5s". The entries stop at the first value not below Logger.CycleTime.
				this.comboRate.Items.Add((60000 / Logger.ReadIntervals[0]) + "s");
				for (i = 1; i < Logger.ReadIntervals.Length && Logger.ReadIntervals[i] < Logger.CycleTime; i++)
					this.comboRate.Items.Add((60000 / Logger.ReadIntervals[i]) + "s");
				// The last rate offered is preselected.
				this.comboRate.SelectedIndex = this.comboRate.Items.Count - 1;
			}
			// An empty list gives 0 rather than -1.
			Logger.RecordingIndex = Logger.Recordings.Count == 0 ? 0 : Logger.Recordings.Count - 1;
			// A new tracker is appended when there is none yet or when the last one already holds
			// snapshots. Otherwise the last tracker is reused.
			if (Logger.CurrentRecording() == null || Logger.CurrentRecording().Snapshots.Count > 0) {
				// Without the override, the oldest tracker is dropped once more than one exists.
				// The combo box entry is removed with it so the two lists stay index-aligned.
				if (!Logger.bvb && Logger.Recordings.Count > 1) {
					Logger.Recordings.RemoveAt(0);
					this.comboRecordings.Items.RemoveAt(0);
				}
				Logger.Recordings.Add(new MetricTracker(this.recordingNameBox.Text, selected));
				Logger.RecordingIndex = Logger.Recordings.Count - 1;
				this.comboRecordings.Items.Add(ResourceStrings2.Get(2553));
				this.comboRecordings.SelectedIndex = this.comboRecordings.Items.Count - 1;
				if (this.recordingNameBox.Text == string.Empty)
					this.recordingNameBox.Text = ResourceStrings2.Get(2554) + (Logger.RecordingIndex + 1);
			}
			else {
				changed = true;
				last = Logger.Recordings[Logger.Recordings.Count - 1];
				// The last tracker is replaced only when its sources differ from the new selection
				// in count, or in Label, Index or Address at any position.
				if (last != null && last.Sources != null && last.Sources.Count == selected.Count) {
					changed = false;
					for (i = 0; i < last.Sources.Count && i < selected.Count; i++)
						if (last.Sources[i].Label != selected[i].Label || last.Sources[i].Index != selected[i].Index || last.Sources[i].Address != selected[i].Address) {
							changed = true;
							break;
						}
				}
				if (changed)
					Logger.Recordings[Logger.Recordings.Count - 1] = new MetricTracker(this.recordingNameBox.Text, selected);
				Logger.RecordingIndex = Logger.Recordings.Count - 1;
				this.comboRecordings.SelectedIndex = this.comboRecordings.Items.Count - 1;
			}
			step = ByteFormatter.ToNumber(this.comboRows.SelectedItem);
			Logger.CurrentRecording().Step = step;
		}
		for (i = this.legendHost.Controls.Count - 1; i >= 0; i--)
			this.legendHost.Controls[i].Dispose();
		this.legendHost.Controls.Clear();
		this.legendHost.RowStyles.Clear();
		// There is one panel of fixed 80-pixel height per source, coloured by its index.
		this.legendHost.RowCount = Logger.CurrentRecording().Sources.Count;
		for (i = 0; i < Logger.CurrentRecording().Sources.Count; i++) {
			panel = new ItemPanel(i);
			panel.Dock = DockStyle.Fill;
			panel.ForeColor = PortSettings.GetColour(i);
			this.legendHost.Controls.Add(panel);
			this.legendHost.RowStyles.Add(new RowStyle(SizeType.Absolute, 80));
		}
		this.gaugeHost.Invalidate();
	}
	/// <summary>
	/// Marks the newest sample of the recording with a caption; the graphs write it where it
	/// starts. An empty text ends the captioned stretch, as when a recording stops.
	/// </summary>
	private void SetCaption(string caption){
		MetricTracker tracker = Logger.CurrentRecording();
		if (tracker != null)
			tracker.SetCaption(caption);
		this.gaugeHost.Invalidate();
	}
	private void StopRecording(){
		// Nothing happens unless a recording is running.
		if (!Logger.RecordingActive)
			return;
		Logger.RecordingActive = false;
		if (Logger.bvb)
			this.SetCaption(string.Empty);
		this.ApplyRecording(true, true);
	}
}
