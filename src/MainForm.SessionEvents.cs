using System;
using System.Threading;
using System.Windows.Forms;

public sealed partial class MainForm : Form
{
	/// <summary>Target type of the end-of-session call that PostResult marshals to the UI thread.</summary>
	private delegate void SetBoolDelegate(bool forced);

	/// <summary>
	/// Ends the session on the user's request (buttonDisconnect, F11). The forced disconnect also acts
	/// in simulation; the session then reports its end through PostResult.
	/// </summary>
	private void OnDisconnectClick(object sender, EventArgs e)
	{
		this.buttonDisconnect.Enabled = false;
		this.session.Disconnect(false, true);
	}

	/// <summary>Raised by the session once it is connected; runs on the session's thread.</summary>
	private void OnSessionConnected(object sender, SessionArgs args)
	{
		this.Invoke(new UiAction(this.ApplyConnectedState));
	}

	/// <summary>
	/// Counterpart of ApplyFinishedState: closes the connect wait dialog, replaces the start page
	/// with the session pages, and starts the timers that refresh live values (refreshTimer), fault
	/// codes (pollTimer) and recordings and the trial clock (alertTimer).
	/// </summary>
	private void ApplyConnectedState()
	{
		if (this.connectDialog != null)
		{
			this.connectDialog.Close();
			this.connectDialog = null;
		}
		this.SuspendLayout();
		TabPage[] order = this.PageOrder();
		for (int i = 1; i < order.Length; i++)
			this.ShowTab(order[i]);
		// The tab control shows a page only when the selection moves to it, so the start page
		// goes once tabIdentification is selected.
		this.mainTabs.SelectedTab = this.tabIdentification;
		this.mainTabs.TabPages.Remove(this.startPage);
		this.ResumeLayout();
		this.gridIdentification.Refresh();
		this.buttonDisconnect.Enabled = true;
		this.checkSelectedFirst.Enabled = true;
		this.checkEnable.Enabled = true;
		this.refreshTimer.Enabled = true;
		this.pollTimer.Enabled = true;
		this.alertTimer.Enabled = true;
	}

	/// <summary>
	/// Raised by the session with a command result (CommandResult) or a progress text
	/// (StatusMessage); runs on the session's or the command's thread.
	/// </summary>
	private void OnSessionMessage(object sender, MessageArgs args)
	{
		string text = args.Details == string.Empty ? args.Status : args.Status + Environment.NewLine + args.Details;
		this.Invoke(new UiAction(delegate() { this.ShowSessionMessage(text); }));
	}

	/// <summary>
	/// Adds a session text below the running command's description, or puts it into the status
	/// bar when no command has run yet.
	/// </summary>
	private void ShowSessionMessage(string text)
	{
		if (this.commandOutput != null)
		{
			this.commandOutput.AppendText(Environment.NewLine + text);
		}
		else
		{
			this.statusLabel.Text = text;
		}
		this.gridSelectedValues.Invalidate();
	}

	/// <summary>
	/// Runs on the session's thread; Invoke blocks it until ApplyFinishedState has finished on the
	/// UI thread, so the session cannot be torn down mid-reset.
	/// </summary>
	private void PostResult(object sender, FrameArgs args)
	{
		this.Invoke(new SetBoolDelegate(this.ApplyFinishedState), new object[] { args.IsForced() });
	}

	private void ApplyFinishedState(bool forced)
	{
		this.SuspendLayout();
		this.buttonStartSession.Enabled = true;
		this.buttonScan.Enabled = true;
		this.buttonRun.Enabled = Logger.bvb;
		this.buttonDisconnect.Enabled = false;
		this.buttonSettings.Enabled = true;
		this.statusLabel.Text = Localizer.Translate(StringTable.Get(-1452980488));
		Logger.bva = Logger.but;
		// The start tab is put back at index 0 only when it is missing, so repeated calls never
		// add it twice.
		bool flag = !this.mainTabs.TabPages.Contains(this.startPage);
		if (flag)
		{
			this.loadingPanel.Visible = true;
			// Cleared first, so that the selection below moves and shows the page even when the
			// page at index 0 was selected.
			this.mainTabs.SelectedIndex = -1;
			this.mainTabs.TabPages.Insert(0, this.startPage);
			this.mainTabs.SelectedTab = this.startPage;
		}
		// Tabs are hidden and timers stopped unless Logger.SimulationMode is set and forced is false;
		// the same test is repeated below.
		if (!Logger.SimulationMode || forced)
		{
			this.HideTabs(true);
		}
		this.ShowTab(this.historyPage);
		this.ShowTab(this.outputPage);
		this.ResumeLayout();
		this.loadingPanel.Visible = false;
		if (!Logger.SimulationMode || forced)
		{
			this.pollTimer.Enabled = false;
			this.refreshTimer.Enabled = false;
		}
		// The value is read from the session here, before session is set to null further down.
		if (this.cachedValue == string.Empty && this.session != null)
		{
			this.cachedValue = this.session.GetLastError();
		}
		this.buttonUploadLog.Visible = (Logger.GetLineCount() > 20);
		Logger.Commit();
		flag = (Logger.bva != 0);
		if (flag)
		{
			new Thread(new ThreadStart(this.RunOnUiThread)).Start();
		}
		Logger.SimulationMode = false;
		this.session = null;
		// Helper windows are closed before their references are cleared, so a later call skips
		// them.
		if (this.waitDialog != null)
		{
			this.waitDialog.Close();
		}
		if (this.connectDialog != null)
		{
			this.connectDialog.Close();
		}
		this.waitDialog = null;
		this.connectDialog = null;
		if (Logger.LogFileIndex != -1)
		{
			base.Close();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
}
