/*
 * Routes keyboard shortcuts on the main form to tab switches and button handlers, keeps the tab
 * pages in a fixed order as they are hidden and shown, and chains four grids so that the selection
 * in each one filters the next. Changing the selected values row refilters the maps grid, the maps
 * selection refilters the history grid, and that refilters the summary grid. SelectRowById walks
 * down the same chain to restore a stored unit. LoadSelectedItem turns the chosen summary row's
 * catalogue into five shared entry lists, binds four of them to grids and starts a background
 * worker. PopulateLists decodes those same lists and builds logLines and mapList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public sealed partial class MainForm : Form
{
	/// <summary>
	/// Works as one long else-if chain, so only the first branch whose key, modifiers and tab all
	/// match can act. Alt always blocks a branch. Control blocks every branch except F10 on the
	/// start page and the Control-digit preset save.
	/// </summary>
	private void OnFormKeyUp(object sender, KeyEventArgs e)
	{
		// The tab-switch keys do nothing when their target tab is already selected. For F2 that
		// target is compared as startPage, while the switch goes to tabIdentification.
		bool skip = e.KeyCode != Keys.F2 || e.Alt || e.Control || mainTabs.SelectedTab == startPage;
		if (!skip)
		{
			// Handled is set before the page check, so the key is consumed even when the target
			// page has been removed by HideTabs.
			e.Handled = true;
			// Control.Contains is true only while the page is a child of the tab control, and
			// HideTabs takes it out of that collection.
			skip = !mainTabs.Contains(tabIdentification);
			if (!skip)
			{
				mainTabs.SelectedTab = tabIdentification;
			}
		}
		else
		{
			// Every later branch has the same shape: the key, modifiers and current tab decide
			// whether the branch claims the key, then a second test on a page or a control's
			// Enabled state decides whether the action runs.
			skip = (e.KeyCode != Keys.F3 || e.Alt || e.Control || mainTabs.SelectedTab == tabFaultCodes);
			if (!skip)
			{
				e.Handled = true;
				skip = !mainTabs.Contains(tabFaultCodes);
				if (!skip)
				{
					mainTabs.SelectedTab = tabFaultCodes;
				}
			}
			else
			{
				skip = (e.KeyCode != Keys.F4 || e.Alt || e.Control || mainTabs.SelectedTab == tabLiveValues);
				if (!skip)
				{
					e.Handled = true;
					skip = !mainTabs.Contains(tabLiveValues);
					if (!skip)
					{
						mainTabs.SelectedTab = tabLiveValues;
					}
				}
				else
				{
					skip = (e.KeyCode != Keys.F5 || e.Alt || e.Control || mainTabs.SelectedTab == historyPage);
					if (!skip)
					{
						e.Handled = true;
						skip = !mainTabs.Contains(historyPage);
						if (!skip)
						{
							mainTabs.SelectedTab = historyPage;
						}
					}
					else
					{
						skip = (e.KeyCode != Keys.F6 || e.Alt || e.Control || mainTabs.SelectedTab == tabCommands);
						if (!skip)
						{
							e.Handled = true;
							skip = !mainTabs.Contains(tabCommands);
							if (!skip)
							{
								mainTabs.SelectedTab = tabCommands;
							}
						}
						else
						{
							skip = (e.KeyCode != Keys.F7 || e.Alt || e.Control || mainTabs.SelectedTab == tabDiagnostics);
							if (!skip)
							{
								e.Handled = true;
								skip = !mainTabs.Contains(tabDiagnostics);
								if (!skip)
								{
									mainTabs.SelectedTab = tabDiagnostics;
								}
							}
							else
							{
								// F10 is reused on several tabs; the tab test decides which action
								// runs. On the start page Control is allowed here and is recorded
								// in Logger.SimulationMode before the enabled check.
								skip = (e.KeyCode != Keys.F10 || e.Alt || mainTabs.SelectedTab != startPage);
								if (!skip)
								{
									e.Handled = true;
									Logger.SimulationMode = e.Control;
									skip = !buttonStartSession.Enabled;
									if (!skip)
									{
										// The click handlers are called with null sender and
										// arguments, so they must not read either one.
										OnStartClick(null, null);
									}
								}
								else
								{
									skip = (e.KeyCode != Keys.F9 || e.Alt || e.Control || mainTabs.SelectedTab != startPage);
									if (!skip)
									{
										e.Handled = true;
										skip = !buttonSettings.Enabled;
										if (!skip)
										{
											OnSettingsClick(null, null);
										}
									}
									else
									{
										skip = (e.KeyCode != Keys.F11 || e.Alt || e.Control || mainTabs.SelectedTab != startPage);
										if (!skip)
										{
											e.Handled = true;
											skip = !buttonScan.Enabled;
											if (!skip)
											{
												OnScanClick(null, null);
											}
										}
										else
										{
											skip = (e.KeyCode != Keys.F12 || e.Alt || e.Control || mainTabs.SelectedTab != startPage);
											if (!skip)
											{
												e.Handled = true;
												skip = !buttonRun.Enabled;
												if (!skip)
												{
													OnExtendedScanClick(null, null);
												}
											}
											else
											{
												// F11 is tested twice. The earlier branch claims it
												// only on the start page, so this one applies only
												// on other tabs and only while a session exists and
												// reports true from IsConnected.
												skip = (e.KeyCode != Keys.F11 || e.Alt || e.Control || mainTabs.SelectedTab == startPage || session == null || !session.IsConnected());
												if (!skip)
												{
													e.Handled = true;
													skip = !buttonDisconnect.Enabled;
													if (!skip)
													{
														OnDisconnectClick(null, null);
													}
												}
												else
												{
													// F10 on the start page is claimed earlier, so these
													// three F10 branches differ only in the tab they
													// require: fault codes, commands or diagnostics.
													skip = (e.KeyCode != Keys.F10 || e.Alt || e.Control || mainTabs.SelectedTab != tabFaultCodes);
													if (!skip)
													{
														e.Handled = true;
														skip = !buttonClearCodes.Enabled;
														if (!skip)
														{
															OnClearCodesClick(null, null);
														}
													}
													else
													{
														skip = (e.KeyCode != Keys.F10 || e.Alt || e.Control || mainTabs.SelectedTab != tabCommands);
														if (!skip)
														{
															e.Handled = true;
															skip = !buttonRunCommand.Enabled;
															if (!skip)
															{
																OnRunCommandClick(null, null);
															}
														}
														else
														{
															skip = (e.KeyCode != Keys.F10 || e.Alt || e.Control || mainTabs.SelectedTab != tabDiagnostics);
															if (!skip)
															{
																e.Handled = true;
																skip = !buttonRunDiagnostic.Enabled;
																if (!skip)
																{
																	OnRunDiagnosticClick(null, null);
																}
															}
															else
															{
																// Letter shortcuts on the live-values tab, S, U, L,
																// T, R, E, A and N, each require the matching button
																// or check box to be enabled, just as the buttons do
																// for mouse clicks.
																skip = (e.KeyCode != Keys.S || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																if (!skip)
																{
																	e.Handled = true;
																	skip = !buttonSelectedFirst.Enabled;
																	if (!skip)
																	{
																		RebindScanGrid(null, null);
																	}
																}
																else
																{
																	skip = (e.KeyCode != Keys.U || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																	if (!skip)
																	{
																		e.Handled = true;
																		skip = !buttonSortDescending.Enabled;
																		if (!skip)
																		{
																			SortDescending(null, null);
																		}
																	}
																	else
																	{
																		skip = (e.KeyCode != Keys.L || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																		if (!skip)
																		{
																			e.Handled = true;
																			skip = !buttonSortAscending.Enabled;
																			if (!skip)
																			{
																				SortAscending(null, null);
																			}
																		}
																		else
																		{
																			skip = (e.KeyCode != Keys.T || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																			if (!skip)
																			{
																				e.Handled = true;
																				skip = !buttonPresetReport.Enabled;
																				if (!skip)
																				{
																					ShowValueReport(null, null);
																				}
																			}
																			else
																			{
																				skip = (e.KeyCode != Keys.R || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																				if (!skip)
																				{
																					e.Handled = true;
																					skip = !checkSelectedFirst.Enabled;
																					if (!skip)
																					{
																						// The check box is toggled directly, without going
																						// through a button handler.
																						checkSelectedFirst.Checked = !checkSelectedFirst.Checked;
																					}
																				}
																				else
																				{
																					skip = (e.KeyCode != Keys.E || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																					if (!skip)
																					{
																						e.Handled = true;
																						skip = !checkEnable.Enabled;
																						if (!skip)
																						{
																							checkEnable.Checked = !checkEnable.Checked;
																						}
																					}
																					else
																					{
																						skip = (e.KeyCode != Keys.A || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																						if (!skip)
																						{
																							e.Handled = true;
																							skip = !buttonSelectAll.Enabled;
																							if (!skip)
																							{
																								SelectAllRows(null, null);
																							}
																						}
																						else
																						{
																							skip = (e.KeyCode != Keys.N || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																							if (!skip)
																							{
																								e.Handled = true;
																								skip = !buttonDeselectAll.Enabled;
																								if (!skip)
																								{
																									DeselectAllRows(null, null);
																								}
																							}
																							else
																							{
																								// Digit keys 0 to 9 are Keys.D0 to Keys.D9, so subtracting
																								// Keys.D0 gives the digit itself.
																								skip = (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9 || e.Alt || e.Control || mainTabs.SelectedTab != tabLiveValues);
																								if (!skip)
																								{
																									e.Handled = true;
																									// For example, D7 minus D0 gives 7, so
																									// ApplySelectionPreset receives a value from 0 to 9.
																									ApplySelectionPreset(e.KeyCode - Keys.D0);
																								}
																								else
																								{
																									// This is the same digit range as the previous
																									// branch but requires Control. Control plus 3 on the
																									// live-values tab therefore stores preset 3 rather than
																									// applying it.
																									skip = (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9 || e.Alt || !e.Control || mainTabs.SelectedTab != tabLiveValues);
																									if (!skip)
																									{
																										e.Handled = true;
																										SaveSelectionPreset(e.KeyCode - Keys.D0);
																									}
																									else
																									{
																										// This F10 test comes before the focus guard below,
																										// so F10 still records while the name box or grid
																										// has focus.
																										skip = (e.KeyCode != Keys.F10 || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																										if (!skip)
																										{
																											e.Handled = true;
																											skip = !buttonRecord.Enabled;
																											if (!skip)
																											{
																												OnRecordClick(null, null);
																											}
																										}
																										else
																										{
																											// On the history tab, while the recording name box or
																											// the simple-values grid has focus or is editing a
																											// cell, the remaining letter and digit shortcuts are
																											// not handled, so those keys reach the control as
																											// typed input.
																											skip = (mainTabs.SelectedTab != historyPage || (!recordingNameBox.Focused && !gridSimpleValues.Focused && !gridSimpleValues.IsCurrentCellInEditMode));
																											if (!skip)
																											{
																												// Returning here leaves e.Handled false. Every
																												// earlier branch has already been tested, so this
																												// holds back only E, R, S, G, T and the plain
																												// digits.
																												return;
																											}
																											skip = (e.KeyCode != Keys.E || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																											if (!skip)
																											{
																												e.Handled = true;
																												skip = !buttonSaveRecording.Enabled;
																												if (!skip)
																												{
																													OnSaveRecordingClick(null, null);
																												}
																											}
																											else
																											{
																												skip = (e.KeyCode != Keys.R || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																												if (!skip)
																												{
																													e.Handled = true;
																													// The R, S and G branches each focus the combo box
																													// before setting DroppedDown, so the list opens on
																													// the box that now has keyboard focus.
																													skip = !comboRate.Enabled;
																													if (!skip)
																													{
																														comboRate.Focus();
																														comboRate.DroppedDown = true;
																													}
																												}
																												else
																												{
																													skip = (e.KeyCode != Keys.S || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																													if (!skip)
																													{
																														e.Handled = true;
																														skip = !comboScale.Enabled;
																														if (!skip)
																														{
																															comboScale.Focus();
																															comboScale.DroppedDown = true;
																														}
																													}
																													else
																													{
																														skip = (e.KeyCode != Keys.G || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																														if (!skip)
																														{
																															e.Handled = true;
																															skip = !comboRows.Enabled;
																															if (!skip)
																															{
																																comboRows.Focus();
																																comboRows.DroppedDown = true;
																															}
																														}
																														else
																														{
																															skip = (e.KeyCode != Keys.T || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																															if (!skip)
																															{
																																e.Handled = true;
																																// T is gated by the Logger.bvb flag rather than by a
																																// control's Enabled state.
																																skip = !Logger.bvb;
																																if (!skip)
																																{
																																	ToggleSimpleValuesGrid();
																																}
																															}
																															else
																															{
																																// Plain digits on the history tab pass 0 to 9 in the
																																// same way as on the live-values tab. This check is reached
																																// only after the focus guard above has let the key
																																// through.
																																skip = (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9 || e.Alt || e.Control || mainTabs.SelectedTab != historyPage);
																																if (!skip)
																																{
																																	e.Handled = true;
																																	SetCaptionFromSlot(e.KeyCode - Keys.D0);
																																}
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Digits 0 to 9 on the history page mark the current recording with user text d from the
	/// gridSimpleValues list, as a caption from its newest sample on.
	/// </summary>
	private void SetCaptionFromSlot(int slot)
	{
		// Slot runs from 0 to 9, so simpleValues needs at least ten entries for every digit to
		// work. A shorter list throws for the higher digits.
		SetCaption(simpleValues[slot].Value);
	}
	/// <summary>
	/// T on the history page (activated copies) shows or hides the list of the ten user texts for
	/// editing.
	/// </summary>
	private void ToggleSimpleValuesGrid()
	{
		// Once shown, the grid is focused, and that focus is what makes the guard in OnFormKeyUp
		// let typed letters and digits through to it.
		gridSimpleValues.Visible = !gridSimpleValues.Visible;
		if (gridSimpleValues.Visible)
		{
			gridSimpleValues.BringToFront();
			gridSimpleValues.Focus();
		}
	}
	/// <summary>
	/// The pages in the designer order: the start page, then the session pages.
	/// </summary>
	private TabPage[] PageOrder()
	{
		// ShowTab and HideTabs both rely on this order, and HideTabs treats index 0 as the start
		// page.
		return new TabPage[] { startPage, tabIdentification, tabFaultCodes, tabLiveValues, historyPage, tabCommands, tabDiagnostics, outputPage };
	}
	/// <summary>
	/// Puts a removed page back into the tab control at its place in the designer order.
	/// </summary>
	private void ShowTab(TabPage page)
	{
		// A page that is already present is left alone, so it is never inserted twice.
		if (mainTabs.TabPages.Contains(page))
		{
			return;
		}
		TabPage[] order = PageOrder();
		int index = 0;
		// The insertion index is the count of pages that come earlier in the order and are
		// currently shown. For example, with only startPage and tabFaultCodes present, showing
		// tabLiveValues counts 2 and inserts it at index 2. A page missing from the order counts
		// every shown page and is appended at the end.
		for (int i = 0; i < order.Length && order[i] != page; i++)
		{
			if (mainTabs.TabPages.Contains(order[i]))
			{
				index++;
			}
		}
		mainTabs.TabPages.Insert(index, page);
	}
	/// <summary>
	/// Removes every session page from the tab control; the start page stays when keepStartPage is
	/// set.
	/// </summary>
	private void HideTabs(bool keepStartPage)
	{
		TabPage[] order = PageOrder();
		// The loop starts at 1 so that the start page is handled only by keepStartPage below.
		for (int i = 1; i < order.Length; i++)
		{
			mainTabs.TabPages.Remove(order[i]);
		}
		if (!keepStartPage)
		{
			mainTabs.TabPages.Remove(startPage);
		}
	}
	/// <summary>
	/// The session's poll loop reads live values (Logger.ReadingEnabled) only while a page shows them or a
	/// recording runs. The commands page lists the marked live values beside the commands, and
	/// the output page shows the log.
	/// </summary>
	private void OnTabSelected(object sender, EventArgs e)
	{
		// Recomputed on every tab change, so leaving the last value page stops reading unless a
		// recording is active.
		Logger.ReadingEnabled = mainTabs.SelectedTab == tabLiveValues || mainTabs.SelectedTab == historyPage || mainTabs.SelectedTab == tabCommands || Logger.RecordingActive;
		if (mainTabs.SelectedTab == tabCommands)
		{
			// FindAll builds a new list of the entries marked Selected each time the page is
			// selected, so marks changed on the live-values tab show up on the next visit.
			gridSelectedValues.DataSource = ByteFormatter.ToRows(scanRows.FindAll(entry => entry.Selected));
		}
		else if (mainTabs.SelectedTab == outputPage)
		{
			// The log text is copied in when the page is selected.
			logBox.Text = Logger.GetText();
		}
	}
	/// <summary>
	/// Typing a character in the maps grid selects the next row, after the selected one and
	/// wrapping round, whose shown text starts with it.
	/// </summary>
	private void OnSearchKeyPress(object sender, KeyPressEventArgs e)
	{
		// Control characters such as backspace and enter are skipped, so the grid keeps its own
		// handling of them.
		if (char.IsControl(e.KeyChar))
		{
			return;
		}
		// The search starts after the selected row, or at row 0 when none is selected. For
		// example, with 5 rows and row 4 selected, start is 5 and step 0 gives index 0. Step 4
		// gives index 4, so the selected row itself is tested last. With no rows the loop does not
		// run.
		int start = gridMaps.SelectedRows.Count > 0 ? gridMaps.SelectedRows[0].Index + 1 : 0;
		for (int step = 0; step < gridMaps.Rows.Count; step++)
		{
			int index = (start + step) % gridMaps.Rows.Count;
			// Only the columnDataType cell is compared, ignoring case under the current culture. A
			// null cell never matches.
			object value = gridMaps.Rows[index].Cells[columnDataType.Name].Value;
			if (value != null && value.ToString().StartsWith(e.KeyChar.ToString(), StringComparison.CurrentCultureIgnoreCase))
			{
				gridMaps.CurrentCell = gridMaps.Rows[index].Cells[columnDataType.Name];
				gridMaps.Rows[index].Selected = true;
				// The match is scrolled to the top row of the grid view.
				gridMaps.FirstDisplayedScrollingRowIndex = index;
				e.Handled = true;
				break;
			}
		}
	}
	/// <summary>
	/// Units whose min-value cell holds the flag that LoadSelectedItem turns into Logger.bve are
	/// written in green, the others in navy.
	/// </summary>
	private void ShadeRowByStatus(object sender, DataGridViewRowPrePaintEventArgs e)
	{
		// Runs for every row each time it is painted, so the colour follows the current cell
		// value.
		DataGridViewRow row = gridSummary.Rows[e.RowIndex];
		object flag = row.Cells[columnMinValue.Name].Value;
		// The same string id is compared in LoadSelectedItem, so the green rows are the units for
		// which Logger.bve is set on load.
		Color color = flag != null && flag.ToString() == StringTable.Get(-1452517394) ? Color.DarkGreen : Color.Navy;
		row.DefaultCellStyle.ForeColor = color;
		// Setting the selection foreground too keeps the colour when the row is highlighted.
		row.DefaultCellStyle.SelectionForeColor = color;
	}
	private void OpenHelpLink(object sender, MouseEventArgs e)
	{
		// The resource string is passed to the shell to open, and focus then goes back to the
		// summary grid.
		Process.Start(ResourceStrings2.Get(2475));
		gridSummary.Focus();
	}
	/// <summary>
	/// Restores the unit whose id PortSettings.GetLastRowId returns. The summary row gives the
	/// history and map ids, and the map row gives the category. Each grid is then selected
	/// top-down, running the next filter after each step, because every filter reads the selection
	/// of the grid above it.
	/// </summary>
	private void SelectRowById()
	{
		int id = PortSettings.GetLastRowId();
		try
		{
			// Table.Select searches the underlying DataTable rather than the filtered view, so the
			// lookup works whatever RowFilter is set. An id with no row makes rows[0] throw, which
			// ends in the catch below.
			DataRow[] rows = ((DataView)gridSummary.DataSource).Table.Select(string.Concat(StringTable.Get(-1452975649), id), string.Empty);
			int historyId = (int)rows[0][StringTable.Get(-1453021462)];
			int mapId = (int)rows[0][StringTable.Get(-1453021666)];
			// Looks up the category in the full maps table, because the maps grid is still
			// filtered for the previous category at this point.
			rows = ((DataView)gridMaps.DataSource).Table.Select(string.Concat(StringTable.Get(-1452975665), mapId), string.Empty);
			int categoryId = (int)rows[0][StringTable.Get(-1453021612)];
			for (int index = 0; index < gridValues.Rows.Count; index++)
			{
				if ((int)gridValues.Rows[index].Cells[columnCategory.Name].Value == categoryId)
				{
					gridValues.CurrentCell = gridValues.Rows[index].Cells[1];
					gridValues.Rows[index].Selected = true;
					gridValues.FirstDisplayedScrollingRowIndex = index;
					break;
				}
			}
			// Filtering only after the category is selected is what puts the target map into the
			// maps grid for the next loop.
			ApplyCategoryFilter(null, null);
			for (int index = 0; index < gridMaps.Rows.Count; index++)
			{
				if ((int)gridMaps.Rows[index].Cells[columnMapId.Name].Value == mapId)
				{
					gridMaps.CurrentCell = gridMaps.Rows[index].Cells[2];
					gridMaps.Rows[index].Selected = true;
					gridMaps.FirstDisplayedScrollingRowIndex = index;
					break;
				}
			}
			ApplySecondaryFilter(null, null);
			for (int index = 0; index < gridHistory.Rows.Count; index++)
			{
				if ((int)gridHistory.Rows[index].Cells[columnHistoryId.Name].Value == historyId)
				{
					gridHistory.CurrentCell = gridHistory.Rows[index].Cells[1];
					gridHistory.Rows[index].Selected = true;
					gridHistory.FirstDisplayedScrollingRowIndex = index;
					break;
				}
			}
			ApplyTertiaryFilter(null, null);
			for (int index = 0; index < gridSummary.Rows.Count; index++)
			{
				if ((int)gridSummary.Rows[index].Cells[columnUnitId.Name].Value == id)
				{
					gridSummary.CurrentCell = gridSummary.Rows[index].Cells[2];
					gridSummary.Rows[index].Selected = true;
					gridSummary.FirstDisplayedScrollingRowIndex = index;
					break;
				}
			}
		}
		catch (Exception)
		{
			// Any failure along the chain lands here. Clearing and then setting Selected on the
			// first values row forces a selection change even when that row was already selected.
			if (gridValues.Rows.Count > 0)
			{
				gridValues.Rows[0].Selected = false;
				gridValues.Rows[0].Selected = true;
			}
		}
	}
	private void ApplyCategoryFilter(object sender, EventArgs e)
	{
		// With no values row selected, category stays -1 and goes into the filter unchanged.
		int category = -1;
		if (gridValues.SelectedRows.Count > 0)
		{
			category = (int)gridValues.SelectedRows[0].Cells[columnCategory.Name].Value;
		}
		DataView view = (DataView)gridMaps.DataSource;
		if (view == null)
		{
			return;
		}
		// Category 4 with a non-empty filter text filters by that text instead of by category
		// number.
		if (category == 4 && PortSettings.GetFilterText().Length > 0)
		{
			// DataView filter strings delimit text with single quotes, so each quote is doubled.
			// For example, a'b becomes a''b.
			view.RowFilter = ResourceStrings2.Get(2476) + PortSettings.GetFilterText().Replace("'", "''") + StringTable.Get(-1453022739);
		}
		else
		{
			view.RowFilter = string.Concat(ResourceStrings2.Get(2477), category);
		}
		// The same view is assigned back to the grid's DataSource after its filter changes.
		gridMaps.DataSource = view;
		HighlightSelectedRows(null, null);
	}
	/// <summary>
	/// Filters the history grid by the text in the selected map row's minimum column, then cascades
	/// to the summary filter. As in the category filter, single quotes are doubled.
	/// </summary>
	private void ApplySecondaryFilter(object sender, EventArgs e)
	{
		// This default is used when no map row is selected.
		string minimum = StringTable.Get(-1452975688);
		int mapId = -1;
		if (gridMaps.SelectedRows.Count > 0)
		{
			minimum = (string)gridMaps.SelectedRows[0].Cells[columnMinimum.Name].Value;
			mapId = (int)gridMaps.SelectedRows[0].Cells[columnMapId.Name].Value;
		}
		DataView view = (DataView)gridHistory.DataSource;
		if (view == null)
		{
			return;
		}
		// Filters the history grid on the minimum text, with quotes doubled as in
		// ApplyCategoryFilter.
		view.RowFilter = ResourceStrings2.Get(2478) + minimum.Replace("'", "''") + StringTable.Get(-1453022739);
		gridHistory.DataSource = view;
		// Refilters the summary grid, because its filter depends on the history selection that
		// this filter may have changed.
		ApplyTertiaryFilter(null, null);
	}
	private void ApplyTertiaryFilter(object sender, EventArgs e)
	{
		int mapId = -1;
		int historyId = -1;
		// Both grids need a selection. Otherwise both ids stay -1 and the summary grid is filtered
		// on -1 for both.
		if (gridMaps.SelectedRows.Count > 0 && gridHistory.SelectedRows.Count > 0)
		{
			mapId = (int)gridMaps.SelectedRows[0].Cells[columnMapId.Name].Value;
			historyId = (int)gridHistory.SelectedRows[0].Cells[columnHistoryId.Name].Value;
		}
		DataView view = (DataView)gridSummary.DataSource;
		if (view == null)
		{
			return;
		}
		view.RowFilter = string.Concat(ResourceStrings2.Get(2479), mapId, ResourceStrings2.Get(2480), historyId);
		// A sort is set along with the filter each time.
		view.Sort = ResourceStrings2.Get(2481);
		gridSummary.DataSource = view;
		HighlightSelectedRows(null, null);
	}
	private void HighlightSelectedRows(object sender, EventArgs e)
	{
		if (gridValues.SelectedRows.Count > 0)
		{
			// The grid that is splitMain's active control shows its selected row in light yellow
			// and the others in gray, so the user can see which of the four grids has focus. Only
			// the first selected row of each grid is styled.
			gridValues.SelectedRows[0].DefaultCellStyle.SelectionBackColor = splitMain.ActiveControl == gridValues ? Color.FromArgb(255, 255, 128) : Color.Gray;
		}
		if (gridMaps.SelectedRows.Count > 0)
		{
			gridMaps.SelectedRows[0].DefaultCellStyle.SelectionBackColor = splitMain.ActiveControl == gridMaps ? Color.FromArgb(255, 255, 128) : Color.Gray;
		}
		if (gridHistory.SelectedRows.Count > 0)
		{
			gridHistory.SelectedRows[0].DefaultCellStyle.SelectionBackColor = splitMain.ActiveControl == gridHistory ? Color.FromArgb(255, 255, 128) : Color.Gray;
		}
		if (gridSummary.SelectedRows.Count > 0)
		{
			gridSummary.SelectedRows[0].DefaultCellStyle.SelectionBackColor = splitMain.ActiveControl == gridSummary ? Color.FromArgb(255, 255, 128) : Color.Gray;
		}
	}
	/// <summary>
	/// Needs a selected summary row whose raw, display, address, variant and min-value cells are
	/// all non-null, because each one is read with ToString.
	/// </summary>
	private void LoadSelectedItem()
	{
		ItemLoadWorker worker = new ItemLoadWorker();
		worker.form = this;
		worker.brf = gridSummary.SelectedRows[0].Cells[columnRaw.Name].Value.ToString();
		string display = gridSummary.SelectedRows[0].Cells[columnDisplay.Name].Value.ToString();
		string addressText = gridSummary.SelectedRows[0].Cells[columnUnitAddress.Name].Value.ToString();
		string variant = gridSummary.SelectedRows[0].Cells[columnVariant.Name].Value.ToString();
		string minValue = gridSummary.SelectedRows[0].Cells[columnMinValue.Name].Value.ToString();
		// Logger.bve is taken from the min-value cell here and may be forced on at the end of this
		// method.
		Logger.bve = (minValue == StringTable.Get(-1452517394));
		// All five lists are cleared before refilling, so entries from a previously loaded unit do
		// not stay behind.
		identificationRows.Clear();
		scanRows.Clear();
		commandRows.Clear();
		diagnosticRows.Clear();
		filteredRows.Clear();
		ProductCatalog catalog = null;
		try
		{
			catalog = new ProductCatalog(worker.brf);
		}
		catch (Exception)
		{
			// A catalogue that cannot be opened shows an error and closes the whole form.
			MessageBox.Show(Localizer.CatalogueErrorMessage, Localizer.CatalogueErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			Close();
			return;
		}
		DataView view = new DataView(catalog.Records);
		// Each record goes into at most one list, chosen by its kind: 1 identification, 2 live
		// values, 3 commands, 4 diagnostics, 9 filtered. Any other kind is dropped.
		foreach (DataRowView row in view)
		{
			int kind = ByteFormatter.ToNumber(row[StringTable.Get(-1452516436)]);
			DeviceEntry entry = new DeviceEntry();
			entry.Packets = ByteFormatter.ToPackets(ByteFormatter.ToText(row[StringTable.Get(-1452516465)]));
			entry.Rank = ByteFormatter.ToNumber(row[StringTable.Get(-1452517256)]);
			entry.Level = ByteFormatter.ToNumber(row[StringTable.Get(-1452517272)]);
			// DecodeItemFields later reads the first six characters of Label as a number and the
			// rest as text, so this format and that split must stay in step.
			entry.Label = string.Format(StringTable.Get(-1452975705), ByteFormatter.ToNumber(row[StringTable.Get(-1452517121)])) + ByteFormatter.ToText(row[StringTable.Get(-1452517281)]);
			entry.Key = ByteFormatter.ToText(row[StringTable.Get(-1452517297)]);
			entry.Description = ByteFormatter.ToText(row[StringTable.Get(-1452517316)]);
			entry.Memo = ByteFormatter.ToText(row[StringTable.Get(-1452517336)]);
			// A one-element array holds the raw tag text until DecodeItemFields replaces it with
			// the split tags.
			string[] tags = new string[1];
			tags[0] = ByteFormatter.ToText(row[StringTable.Get(-1452517350)]);
			entry.Tags = tags;
			entry.Address = ByteFormatter.ToText(row[StringTable.Get(-1452517367)]);
			entry.Index = ByteFormatter.ToNumber(row[StringTable.Get(-1452517121)]);
			// Extra keeps the lowercased description, so the comparisons below ignore case.
			entry.Extra = entry.Description.ToLower();
			if (PortSettings.GetSecondOption())
			{
				// Only when the second option is on are the descriptions matching these two
				// lowercase values replaced.
				if (entry.Extra == ResourceStrings2.Get(2482))
				{
					entry.Description = StringTable.Get(-1452975722);
				}
				if (entry.Extra == StringTable.Get(-1452521970))
				{
					entry.Description = StringTable.Get(-1452975716);
				}
			}
			if (kind == 1)
			{
				identificationRows.Add(entry);
			}
			else
			{
				if (kind == 2)
				{
					scanRows.Add(entry);
				}
				else
				{
					if (kind == 3)
					{
						commandRows.Add(entry);
					}
					else
					{
						if (kind == 4)
						{
							diagnosticRows.Add(entry);
						}
						else
						{
							if (kind == 9)
							{
								filteredRows.Add(entry);
							}
						}
					}
				}
			}
		}
		// The address cell is parsed as a hexadecimal byte, so a value such as "1F" gives 31. Text
		// that is not hex, or is above FF, throws here.
		byte address = byte.Parse(addressText, NumberStyles.HexNumber);
		// The grids are bound while the entries are still undecoded. The filtered list gets no
		// grid.
		gridLiveValues.DataSource = ByteFormatter.ToRows(scanRows);
		gridIdentification.DataSource = ByteFormatter.ToRows(identificationRows);
		gridCommands.DataSource = ByteFormatter.ToRows(commandRows);
		gridDiagnostics.DataSource = ByteFormatter.ToRows(diagnosticRows);
		// When either Localizer.cer check passes, environment details and the relative paths of
		// matching files under the PortSettings.GetDataFolder directory are written to the log. A directory
		// error is logged instead of aborting the load.
		if (Localizer.cer(display, StringTable.Get(-1452975733) + worker.brf, false) || Localizer.cer(worker.brf, StringTable.Get(-1452975733) + display, true))
		{
			Logger.Write(ResourceStrings2.Get(2483), 0);
			Logger.Write(ResourceStrings2.Get(2484) + Logger.bvw, 0);
			Logger.Write(ResourceStrings2.Get(2485) + PortSettings.cka(), 0);
			Logger.Write(ResourceStrings2.Get(2486) + Logger.bvu, 0);
			Logger.Write(ResourceStrings2.Get(2487) + Environment.OSVersion.VersionString, 0);
			Logger.Write(ResourceStrings2.Get(2488) + Environment.UserName, 0);
			Logger.Write(ResourceStrings2.Get(2489) + Environment.UserDomainName, 0);
			Logger.Write(ResourceStrings2.Get(2490) + PortSettings.GetDataFolder(), 0);
			Logger.Write(ResourceStrings2.Get(2491), 0);
			try
			{
				DirectoryInfo directory = new DirectoryInfo(PortSettings.GetDataFolder());
				// Searches the folder and all its subfolders with the pattern from the string
				// table. Stripping the folder path from each full name logs paths relative to it.
				FileInfo[] files = directory.GetFiles(StringTable.Get(-1452980618), SearchOption.AllDirectories);
				for (int i = 0; i < files.Length; i++)
				{
					FileInfo fileInfo = files[i];
					string text = fileInfo.FullName.Replace(PortSettings.GetDataFolder(), string.Empty);
					Logger.Write(text, 0);
				}
			}
			catch (Exception ex)
			{
				Logger.Write(ex.Message, 0);
			}
			Logger.Write(ResourceStrings2.Get(2492), 0);
		}
		// The worker runs on its own thread, holding the form and the raw cell text. All five
		// lists are filled and bound before it starts.
		new Thread(new ThreadStart(worker.Run)).Start();
		// A Control-modified F10 start on the start page sets Logger.SimulationMode, which forces Logger.bve
		// on after the value derived from the min-value cell.
		if (Logger.SimulationMode)
		{
			Logger.bve = true;
		}
	}
	private void DecodeItemFields(DeviceEntry entry)
	{
		// Label must be at least six characters long, or Substring throws.
		entry.Label = Localizer.Translate(ByteFormatter.ToInt(entry.Label.Substring(0, 6)), entry.Label.Substring(6));
		entry.Description = Localizer.Translate(entry.Description, entry.Description);
		// Tags[0] is the raw text stored by LoadSelectedItem, and the whole array is replaced here
		// by the split result.
		entry.Tags = ByteFormatter.SplitTags(entry.Tags[0]);
	}
	/// <summary>
	/// Expects the entries in the raw form built by LoadSelectedItem, because DecodeItemFields
	/// splits Label and Tags[0] again on each call.
	/// </summary>
	private void PopulateLists(string name)
	{
		foreach (DeviceEntry entry in identificationRows)
		{
			this.DecodeItemFields(entry);
		}
		foreach (DeviceEntry entry in scanRows)
		{
			this.DecodeItemFields(entry);
		}
		foreach (DeviceEntry entry in commandRows)
		{
			this.DecodeItemFields(entry);
		}
		foreach (DeviceEntry entry in diagnosticRows)
		{
			this.DecodeItemFields(entry);
		}
		foreach (DeviceEntry entry in filteredRows)
		{
			this.DecodeItemFields(entry);
		}
		// logLines and mapList are replaced, not appended to, so each call starts from empty
		// lists.
		logLines = new List<string>();
		TableLoader loader = new TableLoader();
		// Quotes in the name are doubled for the filter expression, as in the grid filters.
		string filterName = name == null ? null : name.Replace("'", "''");
		DataRow[] aliasRows = loader.AliasTable.Select(ResourceStrings2.Get(2493) + filterName + StringTable.Get(-1452976064));
		for (int i = 0; i < aliasRows.Length; i++)
		{
			DataRow dataRow = aliasRows[i];
			logLines.Add(ByteFormatter.ToText(dataRow[StringTable.Get(-1453021236)]));
		}
		mapList = new List<LabelInfo>();
		// Names starting with any of the three prefixes skip the config file, which leaves mapList
		// empty.
		if (!name.StartsWith(ResourceStrings2.Get(2494)) && !name.StartsWith(ResourceStrings2.Get(2495)) && !name.StartsWith(ResourceStrings2.Get(2496)))
		{
			ConfigFile config = new ConfigFile(name);
			LabelInfo info = new LabelInfo();
			DataView dataView = new DataView(config.Table);
			bool found = false;
			foreach (DataRowView dataRowView in dataView)
			{
				// Rows whose key column equals the marker value are checked against PortSettings,
				// and every other row becomes a LabelInfo in mapList.
				if (ByteFormatter.ToText(dataRowView[StringTable.Get(-1452513208)]) == StringTable.Get(-1452980612))
				{
					// Logger.but grows by one for each of the two mismatch tests that applies, and
					// by 3 more when PortSettings.cla() is true. For example, both mismatches plus
					// cla() add 5 for one marker row.
					if (ByteFormatter.ToText(dataRowView[StringTable.Get(-1452513224)]) != PortSettings.anc() && PortSettings.anc() != ResourceStrings2.Get(2497))
					{
						Logger.but++;
					}
					if (ByteFormatter.ToNumber(dataRowView[StringTable.Get(-1452517121)]) != PortSettings.cjy() && PortSettings.anc() != ResourceStrings2.Get(2498))
					{
						Logger.but++;
					}
					found = true;
					if (PortSettings.cla())
					{
						Logger.but += 3;
					}
				}
				else
				{
					info = new LabelInfo();
					info.Key = ByteFormatter.ToText(dataRowView[StringTable.Get(-1452513208)]);
					info.Label = ByteFormatter.ToText(dataRowView[StringTable.Get(-1452513224)]);
					info.Priority = ByteFormatter.ToNumber(dataRowView[StringTable.Get(-1452517121)]);
					info.Description = ByteFormatter.ToText(dataRowView[StringTable.Get(-1452517367)]);
					mapList.Add(info);
				}
			}
			// Without any marker row a message is logged, and mapList still holds the label rows.
			if (!found)
			{
				Logger.Write(ResourceStrings2.Get(2499), 0);
			}
		}
	}
}
