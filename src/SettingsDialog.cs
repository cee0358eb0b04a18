/*
 * Loads every setting from PortSettings into a tabbed form in the constructor, lets the user edit
 * them, and writes them all back and saves them only when the OK button's handler runs. Until then
 * the controls hold the pending choices: font sample labels keep the chosen fonts, color panels
 * keep the chosen colors, and the four slot groups keep type, port and speed. The four interface
 * type combos share one handler that sets visibility and default speeds, so the load and scan code
 * set a slot's type before its port and speed. Language changes are previewed live through
 * Localizer and ApplyLanguage, and FormClosing switches Localizer back to the stored language.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;

/// <summary>
/// Keeps no copy of the settings apart from its controls, so closing without OK discards every
/// edit; the language preview is the one exception, and FormClosing resets it.
/// </summary>
public sealed class SettingsDialog : Form
{
    private Button okButton;
    private Button cancelButton;
    private Label languageLabel;
    private ComboBox languageCombo;
    private Label secondaryLanguageLabel;
    private ComboBox secondaryLanguageCombo;
    private TabControl tabControl;
    private TabPage generalTab;
    private TabPage displayTab;
    /// <summary>
    /// The eight palette panels map to PortSettings colour indexes 0 to 7 by the digit in their
    /// name, both when loading in the constructor and when saving in okButton_Click.
    /// </summary>
    private Panel colorPanel7;
    private Panel colorPanel6;
    private Panel colorPanel5;
    private Panel colorPanel4;
    private Panel colorPanel3;
    private Panel colorPanel2;
    private Panel colorPanel1;
    private Panel colorPanel0;
    private Label colorsLabel;
    private Label highlightColorLabel;
    private Panel highlightColorPanel;
    private Label backgroundColorLabel;
    /// <summary>
    /// Besides its own setting, this panel's colour is the back color of secondFontSample, and
    /// colorPanel_Click keeps the two in step.
    /// </summary>
    private Panel backgroundColorPanel;
    private Label firstFontLabel;
    private ComboBox displayModeCombo;
    private Label displayModeLabel;
    private Button thirdFontButton;
    private Label thirdFontSample;
    private Label thirdFontLabel;
    private Button secondFontButton;
    private Label secondFontSample;
    private Label secondFontLabel;
    private Button firstFontButton;
    /// <summary>
    /// Each font sample label keeps the pending font in its Font property, and okButton_Click saves
    /// that property, so a chosen font lives only here until OK.
    /// </summary>
    private Label firstFontSample;
    private Label firstIdentifierLabel;
    private Label identificationLabel;
    private TextBox firstIdentifierTextBox;
    /// <summary>
    /// One FontDialog serves all five font buttons, so each handler sets ShowColor itself rather
    /// than relying on what the previous handler left.
    /// </summary>
    private FontDialog fontDialog;
    /// <summary>
    /// One ColorDialog serves all ten color panels through colorPanel_Click.
    /// </summary>
    private ColorDialog colorDialog;
    private Label secondIdentifierLabel;
    private TextBox secondIdentifierTextBox;
    private ComboBox identificationCombo;
    private Button lowerFontButton;
    private Label lowerFontSample;
    private Label lowerFontLabel;
    private Button upperFontButton;
    private Label upperFontSample;
    private Label upperFontLabel;
    private TabPage interfacesTab;
    private Label monitorModeLabel;
    private ComboBox monitorModeCombo;
    private CheckBox listAvailablePortsCheckBox;
    private GroupBox interface1Group;
    private Button interface1TestButton;
    private Label interface1TypeLabel;
    private ComboBox interface1PortCombo;
    private Label interface1PortLabel;
    private ComboBox interface1TypeCombo;
    private Label interface1SpeedLabel;
    private ComboBox interface1SpeedCombo;
    private GroupBox interface4Group;
    private Button interface4TestButton;
    private Label interface4TypeLabel;
    private ComboBox interface4PortCombo;
    private Label interface4PortLabel;
    private ComboBox interface4TypeCombo;
    private Label interface4SpeedLabel;
    private ComboBox interface4SpeedCombo;
    private GroupBox interface3Group;
    private Button interface3TestButton;
    private Label interface3TypeLabel;
    private ComboBox interface3PortCombo;
    private Label interface3PortLabel;
    private ComboBox interface3TypeCombo;
    private Label interface3SpeedLabel;
    private ComboBox interface3SpeedCombo;
    private GroupBox interface2Group;
    private Button interface2TestButton;
    private Label interface2TypeLabel;
    private ComboBox interface2PortCombo;
    private Label interface2PortLabel;
    private ComboBox interface2TypeCombo;
    private Label interface2SpeedLabel;
    private ComboBox interface2SpeedCombo;
    private Button scanButton;
    private GroupBox generalGroup;
    private GroupBox identificationGroup;
    private GroupBox monitorGroup;
    /// <summary>
    /// Created with components in InitializeComponent, so Dispose releases it with the container;
    /// ApplyLanguage fills in its texts.
    /// </summary>
    private ToolTip toolTip;
    private CheckBox firstOptionCheckBox;
    private CheckBox secondOptionCheckBox;
    private ComboBox refreshRateCombo;
    private Label refreshRateLabel;
    private CheckBox monitorOptionCheckBox;
    private Button helpButton;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The order of steps matters here, because several of the assignments raise event handlers
    /// that InitializeComponent wired up.
    /// </summary>
    public SettingsDialog()
    {
        // This must run first: it creates every control and wires the handlers that the later
        // assignments trigger.
        InitializeComponent();

        string[] secondaryLanguages = Localizer.CatalogueLanguages();
        string[] languages = Localizer.UiLanguages();

        // Clearing drops the single entry that the designer adds to both language lists, before
        // the real language names are added.
        this.languageCombo.Items.Clear();
        for (int i = 0; i < languages.Length; i++)
        {
            this.languageCombo.Items.Add(languages[i]);
        }

        this.secondaryLanguageCombo.Items.Clear();
        for (int i = 0; i < secondaryLanguages.Length; i++)
        {
            this.secondaryLanguageCombo.Items.Add(secondaryLanguages[i]);
        }

        // Selections are matched against the newly added items by value. Setting languageCombo can
        // raise languageCombo_SelectedIndexChanged, which switches Localizer and runs
        // ApplyLanguage before the rest of the form is filled.
        this.secondaryLanguageCombo.SelectedItem = PortSettings.GetSecondaryLanguage();
        this.languageCombo.SelectedItem = PortSettings.GetLanguage();

        // When the stored value is true, setting Checked raises CheckedChanged, and that fills the
        // port lists. The direct call on the next line fills them when Checked stays false and no
        // event fires. The lists must exist before the stored ports are selected further down.
        this.listAvailablePortsCheckBox.Checked = PortSettings.GetListAvailablePorts();
        RefreshPortLists(null, null);
        this.monitorModeCombo.SelectedIndex = PortSettings.GetMonitorMode();
        this.firstOptionCheckBox.Checked = PortSettings.GetFirstOption();
        this.monitorOptionCheckBox.Checked = PortSettings.GetMonitorOption();
        this.refreshRateCombo.SelectedIndex = PortSettings.GetRefreshRate();

        this.secondOptionCheckBox.Checked = PortSettings.GetSecondOption();

        // Clearing drops the eight entries added in InitializeComponent before the filtered list
        // is built.
        this.interface1TypeCombo.Items.Clear();
        this.interface2TypeCombo.Items.Clear();
        this.interface3TypeCombo.Items.Clear();
        this.interface4TypeCombo.Items.Clear();

        // The type lists are rebuilt from PortSettings.InterfaceTypeNames, replacing the designer items. When
        // Logger.buu is set, only entries 0 and 6 are kept. Otherwise every entry except 6 is
        // kept. Because entries are skipped, a combo index is not an InterfaceTypeNames index, so types are
        // always mapped back through FindInterfaceIndex by their text.
        for (int i = 0; i < PortSettings.InterfaceTypeNames.Length; i++)
        {
            // Example: with Logger.buu set, each combo holds two entries, and combo index 1 is
            // InterfaceTypeNames[6]; without it, and with an eighth name present, combo index 6 is
            // InterfaceTypeNames[7].
            if (Logger.buu && i != 6 && i != 0)
            {
                continue;
            } // end if

            if (!Logger.buu && (i == 6))
            {
                continue;
            } // end if

            this.interface1TypeCombo.Items.Add(PortSettings.InterfaceTypeNames[i]);

            this.interface2TypeCombo.Items.Add(PortSettings.InterfaceTypeNames[i]);

            this.interface3TypeCombo.Items.Add(PortSettings.InterfaceTypeNames[i]);

            this.interface4TypeCombo.Items.Add(PortSettings.InterfaceTypeNames[i]);
        } // end for

        // Each slot first selects entry 0 and then the stored type. A stored type index at or past
        // the end of InterfaceTypeNames falls back to InterfaceTypeNames[0]. The type must be set before the speed: changing the
        // type raises interfaceTypeCombo_SelectedIndexChanged, which overwrites the speed with a
        // default for that type. Setting the speed afterwards keeps the stored value.
        this.interface1TypeCombo.SelectedIndex = 0;
        // Example: a stored type of 99 with a shorter InterfaceTypeNames selects the text
        // InterfaceTypeNames[0], while a stored type of 2 selects the text InterfaceTypeNames[2].
        this.interface1TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[PortSettings.GetSlotType(0) < PortSettings.InterfaceTypeNames.Length ? PortSettings.GetSlotType(0) : 0];
        this.interface1PortCombo.SelectedItem = PortSettings.GetSlotPort(0);
        // The stored baud rate is turned into text because the speed items are strings and are
        // matched by value.
        this.interface1SpeedCombo.SelectedItem = PortSettings.GetSlotBaudRate(0) + "";

        this.interface2TypeCombo.SelectedIndex = 0;
        this.interface2TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[PortSettings.GetSlotType(1) < PortSettings.InterfaceTypeNames.Length ? PortSettings.GetSlotType(1) : 0];
        this.interface2PortCombo.SelectedItem = PortSettings.GetSlotPort(1);
        this.interface2SpeedCombo.SelectedItem = PortSettings.GetSlotBaudRate(1) + "";

        this.interface3TypeCombo.SelectedIndex = 0;
        this.interface3TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[PortSettings.GetSlotType(2) < PortSettings.InterfaceTypeNames.Length ? PortSettings.GetSlotType(2) : 0];
        this.interface3PortCombo.SelectedItem = PortSettings.GetSlotPort(2);
        this.interface3SpeedCombo.SelectedItem = PortSettings.GetSlotBaudRate(2) + "";

        this.interface4TypeCombo.SelectedIndex = 0;
        this.interface4TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[PortSettings.GetSlotType(3) < PortSettings.InterfaceTypeNames.Length ? PortSettings.GetSlotType(3) : 0];
        this.interface4PortCombo.SelectedItem = PortSettings.GetSlotPort(3);
        this.interface4SpeedCombo.SelectedItem = PortSettings.GetSlotBaudRate(3) + "";

        // Identification, the identifiers and the fonts do not depend on the type handler, so they
        // can be loaded in any order.
        this.identificationCombo.SelectedItem = PortSettings.GetIdentification();
        this.firstIdentifierTextBox.Text = PortSettings.GetFirstIdentifier();
        this.secondIdentifierTextBox.Text = PortSettings.GetSecondIdentifier();

        // Each font sample shows both a text description of its font and the font itself; the font
        // button handlers refresh the same pair.
        this.upperFontSample.Text = ByteFormatter.DescribeFont(PortSettings.GetUiFont());
        this.upperFontSample.Font = PortSettings.GetUiFont();
        this.lowerFontSample.Text = ByteFormatter.DescribeFont(PortSettings.GetGridFont());
        this.lowerFontSample.Font = PortSettings.GetGridFont();

        // Colors
        this.colorPanel0.BackColor = PortSettings.GetColour(0);
        this.colorPanel1.BackColor = PortSettings.GetColour(1);
        this.colorPanel2.BackColor = PortSettings.GetColour(2);
        this.colorPanel3.BackColor = PortSettings.GetColour(3);
        this.colorPanel4.BackColor = PortSettings.GetColour(4);
        this.colorPanel5.BackColor = PortSettings.GetColour(5);
        this.colorPanel6.BackColor = PortSettings.GetColour(6);
        this.colorPanel7.BackColor = PortSettings.GetColour(7);

        // The second font sample reads the background colour again further down, so that its
        // preview matches this panel.
        this.backgroundColorPanel.BackColor = PortSettings.GetBackgroundColour();
        this.highlightColorPanel.BackColor = PortSettings.GetHighlightColour();

        // The display mode is turned into text and matched against the display mode items.
        this.displayModeCombo.SelectedItem = PortSettings.GetDisplayMode() + "";

        this.firstFontSample.Text = ByteFormatter.DescribeFont(PortSettings.GetFirstFont());
        this.firstFontSample.Font = PortSettings.GetFirstFont();

        this.secondFontSample.Text = ByteFormatter.DescribeFont(PortSettings.GetSecondFont());
        this.secondFontSample.Font = PortSettings.GetSecondFont();
        // Only the second font carries a colour. It is shown as the sample's ForeColor and saved
        // back from there.
        this.secondFontSample.ForeColor = PortSettings.GetSecondFontColour();

        this.thirdFontSample.Text = ByteFormatter.DescribeFont(PortSettings.GetThirdFont());
        this.thirdFontSample.Font = PortSettings.GetThirdFont();

        // The second font is previewed on the background colour, so the two can be judged
        // together.
        this.secondFontSample.BackColor = PortSettings.GetBackgroundColour();

        // Logger.bvb decides whether a secondary language can be chosen at all.
        this.secondaryLanguageCombo.Enabled = Logger.bvb;

        if (this.secondaryLanguageCombo.Enabled == false)
        {
            // When the combo is disabled, its selection is set to the same entry that the designer
            // placed in both language lists.
            this.secondaryLanguageCombo.SelectedItem = StringTable.Get(-1453023088);
        } // end if

        // The check box is only hidden: its value is still loaded above and saved in
        // okButton_Click.
        if (Logger.buu)
        {
            this.monitorOptionCheckBox.Visible = false;
        } // end if

        // This runs last, even if the language combo already triggered it, so that every
        // translated text reflects the final state of the form.
        this.ApplyLanguage();
    } // end method

    #region Combobox Search

    /// <summary>
    /// Index of an interface name in the interface list, 0 if not found
    /// </summary>
    /// <param name="typeName"></param>
    /// <returns></returns>
    private int FindInterfaceIndex(string typeName)
    {
        // The result is the index in InterfaceTypeNames, not in the filtered combo. It is 0 when the text is null
        // or not found, so an unknown name is treated like the first type.
        int index = 0;

        // A linear search using ordinal string equality; when a name appears twice, the first
        // index wins.
        for (int i = 0; i < PortSettings.InterfaceTypeNames.Length; i++)
        {
            if (PortSettings.InterfaceTypeNames[i] == typeName)
            {
                index = i;
                break;
            } // end if
        } // end for

        return index;
    } // end method

    #endregion Combobox Search

    /// <summary>
    /// Submit
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void okButton_Click(object sender, EventArgs e)
    {
        // The PortSettings setters share a few names and are told apart by the type of their
        // arguments: int index, string, Color, Font or bool. Check the overload before moving or
        // editing a line. Type names map back to InterfaceTypeNames indexes, and a name that is not found is
        // saved as type 0.
        PortSettings.SetSlotType(0, FindInterfaceIndex(ByteFormatter.ToText(interface1TypeCombo.SelectedItem)));
        // Runs before the form closes with DialogResult.OK. The cancel button and the close box
        // skip it, so PortSettings is changed only here.
        PortSettings.SetSlotType(1, FindInterfaceIndex(ByteFormatter.ToText(interface2TypeCombo.SelectedItem)));
        PortSettings.SetSlotType(2, FindInterfaceIndex(ByteFormatter.ToText(interface3TypeCombo.SelectedItem)));
        PortSettings.SetSlotType(3, FindInterfaceIndex(ByteFormatter.ToText(interface4TypeCombo.SelectedItem)));

        // When no port or speed is selected, the one already stored for that slot is kept.
        PortSettings.SetSlotPort(0, ByteFormatter.ToText(this.interface1PortCombo.SelectedItem, PortSettings.GetSlotPort(0)));
        PortSettings.SetSlotPort(1, ByteFormatter.ToText(this.interface2PortCombo.SelectedItem, PortSettings.GetSlotPort(1)));
        PortSettings.SetSlotPort(2, ByteFormatter.ToText(this.interface3PortCombo.SelectedItem, PortSettings.GetSlotPort(2)));
        PortSettings.SetSlotPort(3, ByteFormatter.ToText(this.interface4PortCombo.SelectedItem, PortSettings.GetSlotPort(3)));

        // Example: with no speed selected and a stored rate of 9600, the fallback text "9600" is
        // passed to ToInt, so the stored rate is written back.
        PortSettings.SetSlotBaudRate(0, ByteFormatter.ToInt(ByteFormatter.ToText(this.interface1SpeedCombo.SelectedItem, PortSettings.GetSlotBaudRate(0) + "")));
        PortSettings.SetSlotBaudRate(1, ByteFormatter.ToInt(ByteFormatter.ToText(this.interface2SpeedCombo.SelectedItem, PortSettings.GetSlotBaudRate(1) + "")));
        PortSettings.SetSlotBaudRate(2, ByteFormatter.ToInt(ByteFormatter.ToText(this.interface3SpeedCombo.SelectedItem, PortSettings.GetSlotBaudRate(2) + "")));
        PortSettings.SetSlotBaudRate(3, ByteFormatter.ToInt(ByteFormatter.ToText(this.interface4SpeedCombo.SelectedItem, PortSettings.GetSlotBaudRate(3) + "")));

        PortSettings.SetListAvailablePorts(this.listAvailablePortsCheckBox.Checked);
        // Monitor mode is written through PortSettings.amr as the combo index, the same form that
        // the constructor gives to SelectedIndex.
        PortSettings.amr(this.monitorModeCombo.SelectedIndex);

        PortSettings.SetMonitorOption(this.monitorOptionCheckBox.Checked);
        PortSettings.SetRefreshRate(this.refreshRateCombo.SelectedIndex);
        PortSettings.SetFirstOption(this.firstOptionCheckBox.Checked);
        PortSettings.SetSecondOption(this.secondOptionCheckBox.Checked);

        // The cast passes null when no identification is selected.
        PortSettings.SetIdentification((string)this.identificationCombo.SelectedItem);

        PortSettings.SetFirstIdentifier(this.firstIdentifierTextBox.Text);
        PortSettings.SetSecondIdentifier(this.secondIdentifierTextBox.Text);

        // Colors
        PortSettings.SetColour(0, this.colorPanel0.BackColor);
        PortSettings.SetColour(1, this.colorPanel1.BackColor);
        PortSettings.SetColour(2, this.colorPanel2.BackColor);
        PortSettings.SetColour(3, this.colorPanel3.BackColor);
        PortSettings.SetColour(4, this.colorPanel4.BackColor);
        PortSettings.SetColour(5, this.colorPanel5.BackColor);
        PortSettings.SetColour(6, this.colorPanel6.BackColor);
        PortSettings.SetColour(7, this.colorPanel7.BackColor);

        PortSettings.SetBackgroundColour(this.backgroundColorPanel.BackColor);
        PortSettings.SetHighlightColour(this.highlightColorPanel.BackColor);

        // The display mode is saved from SelectedItem, converted by ByteFormatter.ToNumber.
        PortSettings.SetDisplayMode(ByteFormatter.ToNumber(this.displayModeCombo.SelectedItem));

        // Fonts and the second font colour come from the sample labels, which hold whatever the
        // font dialogs last accepted.
        PortSettings.SetFirstFont(this.firstFontSample.Font);
        PortSettings.SetSecondFont(this.secondFontSample.Font);
        PortSettings.SetThirdFont(this.thirdFontSample.Font);

        PortSettings.SetSecondFontColour(this.secondFontSample.ForeColor);

        // Both language combos need a selection here, because ToString is called on SelectedItem.
        PortSettings.SetLanguage(this.languageCombo.SelectedItem.ToString());
        PortSettings.SetSecondaryLanguage(this.secondaryLanguageCombo.SelectedItem.ToString());

        PortSettings.SetUiFont(this.upperFontSample.Font);
        PortSettings.SetGridFont(this.lowerFontSample.Font);

        // Localizer is switched to the saved pair, and FormClosing then calls SetLanguage with the
        // same stored language.
        Localizer.SetLanguages(PortSettings.GetLanguage(), PortSettings.GetSecondaryLanguage());

        // Saving runs last, so it sees every value set above.
        PortSettings.SaveSettingsAndWindow();
    } // end method

    /// <summary>
    /// First font
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void firstFontButton_Click(object sender, EventArgs e)
    {
        // The dialog opens on the current sample font. On cancel the sample is left as it was.
        fontDialog.Font = firstFontSample.Font;
        // ShowColor is reset because secondFontButton_Click turns it on in the shared dialog.
        fontDialog.ShowColor = false;

        if (fontDialog.ShowDialog() == DialogResult.OK)
        {
            firstFontSample.Text = ByteFormatter.DescribeFont(fontDialog.Font);
            firstFontSample.Font = fontDialog.Font;
        } // end if
    } // end method

    /// <summary>
    /// Second font and its color
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void secondFontButton_Click(object sender, EventArgs e)
    {
        // Both font and colour are seeded. On OK all three sample properties change, so
        // okButton_Click saves the font and its colour together.
        fontDialog.Font = this.secondFontSample.Font;
        fontDialog.Color = this.secondFontSample.ForeColor;
        fontDialog.ShowColor = true;

        if (fontDialog.ShowDialog() == DialogResult.OK)
        {
            secondFontSample.Text = ByteFormatter.DescribeFont(fontDialog.Font);
            secondFontSample.Font = fontDialog.Font;
            secondFontSample.ForeColor = fontDialog.Color;
        } // end if
    } // end method

    /// <summary>
    /// Third font
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void thirdFontButton_Click(object sender, EventArgs e)
    {
        // Same steps as firstFontButton_Click, applied to the third font sample.
        fontDialog.Font = thirdFontSample.Font;
        fontDialog.ShowColor = false;

        if (fontDialog.ShowDialog() == DialogResult.OK)
        {
            thirdFontSample.Text = ByteFormatter.DescribeFont(fontDialog.Font);
            thirdFontSample.Font = fontDialog.Font;
        } // end if
    } // end method

    /// <summary>
    /// Choose a panel color
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void colorPanel_Click(object sender, EventArgs e)
    {
        // Shared by all ten color panels. Sender is the clicked Panel, and its BackColor is both
        // the dialog's starting colour and the pending value.
        colorDialog.Color = ((Panel)sender).BackColor;

        if (colorDialog.ShowDialog() == DialogResult.OK)
        {
            ((Panel)sender).BackColor = colorDialog.Color;
            // The background panel's colour is copied to the second font sample after any panel
            // changes, which only shows a difference when the background panel was the one
            // clicked.
            secondFontSample.BackColor = backgroundColorPanel.BackColor;
        } // end if
    } // end method

    /// <summary>
    /// Applies the localized texts and tool tips to the controls whose Tag holds a string id.
    /// </summary>
    private void ApplyLanguage()
    {
        // Starts at depth 1 from the form, so controls down to nine levels below it are visited.
        // Each control that has a Tag is looked up in Localizer by that Tag.
        foreach (Control control in CollectControls(this, 1))
        {
            if (control.Tag != null)
            {
                string text = Localizer.Translate(control.Tag.ToString());
                // The tooltip key is the Tag plus a fixed StringTable suffix. It is looked up
                // before the null check on text, so a control can get a tooltip even when its own
                // text has no translation.
                string tip = Localizer.Translate(control.Tag.ToString() + StringTable.Get(-1452975629));

                // Tooltips go only on buttons, check boxes, combos and text boxes. An empty or
                // missing translation sets none, which leaves any earlier tooltip in place.
                if (tip != null && tip != string.Empty && (control is Button || control is CheckBox || control is ComboBox || control is TextBox))
                {
                    // A fixed StringTable marker inside the translated tip becomes a line break.
                    this.toolTip.SetToolTip(control, tip.Replace(StringTable.Get(-1452975621), Environment.NewLine));
                } // end if

                // With no translation, the control keeps its current text.
                if (text == null)
                {
                    continue;
                } // end if

                // Combos and text boxes share Tags with their labels but get only tooltips, never
                // text.
                if (control is Label)
                {
                    ((Label)control).Text = text;
                } // end if

                if (control is Button)
                {
                    ((Button)control).Text = text;
                } // end if

                if (control is CheckBox)
                {
                    ((CheckBox)control).Text = text;
                } // end if

                // Group titles are wrapped in the same StringTable string on both sides.
                if (control is GroupBox)
                {
                    ((GroupBox)control).Text = StringTable.Get(-1452517520) + text + StringTable.Get(-1452517520);
                } // end if
            } // end if
        } // end foreach

        // Tab pages and the window have no Tag, so their texts come from fixed keys. They too keep
        // their current text when no translation exists.
        string generalTabText = Localizer.Translate(StringTable.Get(-1452981958));
        if (generalTabText != null)
        {
            generalTab.Text = generalTabText;
        } // end if

        string displayTabText = Localizer.Translate(StringTable.Get(-1452981977));
        if (displayTabText != null)
        {
            displayTab.Text = displayTabText;
        } // end if

        string interfacesTabText = Localizer.Translate(StringTable.Get(-1452981972));
        if (interfacesTabText != null)
        {
            interfacesTab.Text = interfacesTabText;
        } // end if

        string windowTitle = Localizer.Translate(StringTable.Get(-1452981991));
        if (windowTitle != null)
        {
            this.Text = windowTitle;
        } // end if
    }

    /// <summary>
    /// Recursively collects every control under the given root, down to a depth of 10.
    /// </summary>
    /// <param name="control">Root control</param>
    /// <param name="depth">Current depth</param>
    /// <returns>All controls found</returns>
    public static List<Control> CollectControls(Control control, int depth)
    {
        // Example: form, then tabControl, then a tab page, then a group, then a combo; called with
        // depth 1, the combo is at the fourth level and is collected. Children are added after
        // their own descendants, and the root itself is never in the list.
        List<Control> controls = new List<Control>();

        // At depth 10 the call returns an empty list, which ends the recursion however deep the
        // nesting goes.
        if (depth < 10)
        {
            foreach (Control child in control.Controls)
            {
                controls.AddRange(CollectControls(child, depth + 1));
                controls.Add(child);
            } // end foreach
        } // end if

        return controls;
    }

    /// <summary>
    /// Language change
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void languageCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Previews the chosen language at once; only okButton_Click stores it. This also runs when
        // the constructor sets the selection, and it needs a selected item.
        Localizer.SetLanguage(this.languageCombo.SelectedItem.ToString());
        ApplyLanguage();
    }

    private void SettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Runs on every close. After Cancel it undoes the preview from
        // languageCombo_SelectedIndexChanged, and after OK it applies the language that was just
        // saved.
        Localizer.SetLanguage(PortSettings.GetLanguage());
    }

    /// <summary>
    /// Interface type change
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void interfaceTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is a combo index here, but entry 0 is InterfaceTypeNames[0] in both filtered lists. So ">
        // 0" means any type other than the first one, and only then are the test button and the
        // port controls shown.
        this.interface1TestButton.Visible = (this.interface1TypeCombo.SelectedIndex > 0);

        this.interface2TestButton.Visible = (this.interface2TypeCombo.SelectedIndex > 0);

        this.interface3TestButton.Visible = (this.interface3TypeCombo.SelectedIndex > 0);

        this.interface4TestButton.Visible = (this.interface4TypeCombo.SelectedIndex > 0);

        // The speed is shown only for InterfaceTypeNames types above 1. A type name that is null or not found
        // maps to 0, which hides it.
        this.interface1SpeedCombo.Visible = (FindInterfaceIndex((string)this.interface1TypeCombo.SelectedItem) > 1);

        this.interface2SpeedCombo.Visible = (FindInterfaceIndex((string)this.interface2TypeCombo.SelectedItem) > 1);

        this.interface3SpeedCombo.Visible = (FindInterfaceIndex((string)this.interface3TypeCombo.SelectedItem) > 1);

        this.interface4SpeedCombo.Visible = (FindInterfaceIndex((string)interface4TypeCombo.SelectedItem) > 1);

        this.interface1SpeedLabel.Visible = (this.interface1SpeedCombo.Visible);

        this.interface2SpeedLabel.Visible = (this.interface2SpeedCombo.Visible);

        this.interface3SpeedLabel.Visible = (this.interface3SpeedCombo.Visible);

        this.interface4SpeedLabel.Visible = (this.interface4SpeedCombo.Visible);

        // Port combo and label use the same combo-index rule as the test button, so the first type
        // hides everything in the slot except its type.
        this.interface1PortCombo.Visible = (this.interface1TypeCombo.SelectedIndex > 0);

        this.interface2PortCombo.Visible = (this.interface2TypeCombo.SelectedIndex > 0);

        this.interface3PortCombo.Visible = (this.interface3TypeCombo.SelectedIndex > 0);

        this.interface4PortCombo.Visible = (this.interface4TypeCombo.SelectedIndex > 0);

        this.interface1PortLabel.Visible = (this.interface1TypeCombo.SelectedIndex > 0);

        this.interface2PortLabel.Visible = (this.interface2TypeCombo.SelectedIndex > 0);

        this.interface3PortLabel.Visible = (this.interface3TypeCombo.SelectedIndex > 0);

        this.interface4PortLabel.Visible = (this.interface4TypeCombo.SelectedIndex > 0);

        // The monitor mode controls are shown while at least one of the four slots holds InterfaceTypeNames type
        // 1 or type 6. All slots are checked, so changing one slot can hide the controls that
        // another slot needed.
        bool showMonitorMode = (FindInterfaceIndex(ByteFormatter.ToText(this.interface1TypeCombo.SelectedItem)) == 1) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface2TypeCombo.SelectedItem)) == 1) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface3TypeCombo.SelectedItem)) == 1) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface4TypeCombo.SelectedItem)) == 1) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface1TypeCombo.SelectedItem)) == 6) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface2TypeCombo.SelectedItem)) == 6) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface3TypeCombo.SelectedItem)) == 6) ||
            (FindInterfaceIndex(ByteFormatter.ToText(this.interface4TypeCombo.SelectedItem)) == 6);

        // Only these two controls depend on the flag; the monitor group and its check box stay
        // visible.
        this.monitorModeCombo.Visible = showMonitorMode;

        this.monitorModeLabel.Visible = showMonitorMode;

        // Only the combo that raised the event gets a default speed, found by comparing its Name
        // with the name given in InitializeComponent. The rule uses the InterfaceTypeNames index: type 2 picks
        // speed entry 2, type 4 picks entry 0, and any other type above 1 picks entry 4. Types 0
        // and 1 leave the speed untouched.
        if (((ComboBox)sender).Name == StringTable.Get(-1452982010) && FindInterfaceIndex(ByteFormatter.ToText(this.interface1TypeCombo.SelectedItem)) > 1)
        {
            if (FindInterfaceIndex(ByteFormatter.ToText(this.interface1TypeCombo.SelectedItem)) == 2)
            {
                this.interface1SpeedCombo.SelectedIndex = 2;
            }
            else if (FindInterfaceIndex(ByteFormatter.ToText(this.interface1TypeCombo.SelectedItem)) == 4)
            {
                this.interface1SpeedCombo.SelectedIndex = 0;
            }
            else
            {
                this.interface1SpeedCombo.SelectedIndex = 4;
            } // end if
        }
        else if (((ComboBox)sender).Name == StringTable.Get(-1452981768) && FindInterfaceIndex(ByteFormatter.ToText(this.interface2TypeCombo.SelectedItem)) > 1)
        {
            if (FindInterfaceIndex(ByteFormatter.ToText(this.interface2TypeCombo.SelectedItem)) == 2)
            {
                this.interface2SpeedCombo.SelectedIndex = 2;
            }
            else if (FindInterfaceIndex(ByteFormatter.ToText(this.interface2TypeCombo.SelectedItem)) == 4)
            {
                this.interface2SpeedCombo.SelectedIndex = 0;
            }
            else
            {
                this.interface2SpeedCombo.SelectedIndex = 4;
            } // end if
        }
        else if (((ComboBox)sender).Name == StringTable.Get(-1452981807) && FindInterfaceIndex(ByteFormatter.ToText(this.interface3TypeCombo.SelectedItem)) > 1)
        {
            if (FindInterfaceIndex(ByteFormatter.ToText(this.interface3TypeCombo.SelectedItem)) == 2)
            {
                this.interface3SpeedCombo.SelectedIndex = 2;
            }
            else if (FindInterfaceIndex(ByteFormatter.ToText(this.interface3TypeCombo.SelectedItem)) == 4)
            {
                this.interface3SpeedCombo.SelectedIndex = 0;
            }
            else
            {
                this.interface3SpeedCombo.SelectedIndex = 4;
            } // end if
        }
        else if (((ComboBox)sender).Name == StringTable.Get(-1452981814) && FindInterfaceIndex(ByteFormatter.ToText(this.interface4TypeCombo.SelectedItem)) > 1)
        {
            if (FindInterfaceIndex(ByteFormatter.ToText(this.interface4TypeCombo.SelectedItem)) == 2)
            {
                this.interface4SpeedCombo.SelectedIndex = 2;
            }
            else if (FindInterfaceIndex(ByteFormatter.ToText(this.interface4TypeCombo.SelectedItem)) == 4)
            {
                this.interface4SpeedCombo.SelectedIndex = 0;
            }
            else
            {
                this.interface4SpeedCombo.SelectedIndex = 4;
            } // end if
        } // end if
    } // end method

    /// <summary>
    /// Upper font
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void upperFontButton_Click(object sender, EventArgs e)
    {
        // Same steps as firstFontButton_Click; okButton_Click saves the result with
        // PortSettings.SetUiFont.
        fontDialog.Font = upperFontSample.Font;
        fontDialog.ShowColor = false;

        if (fontDialog.ShowDialog() == DialogResult.OK)
        {
            upperFontSample.Text = ByteFormatter.DescribeFont(fontDialog.Font);
            upperFontSample.Font = fontDialog.Font;
        } // end if
    } // end method

    /// <summary>
    /// Lower font
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void lowerFontButton_Click(object sender, EventArgs e)
    {
        // Same steps as firstFontButton_Click; okButton_Click saves the result with
        // PortSettings.SetGridFont.
        fontDialog.Font = lowerFontSample.Font;
        fontDialog.ShowColor = false;

        if (fontDialog.ShowDialog() == DialogResult.OK)
        {
            lowerFontSample.Text = ByteFormatter.DescribeFont(fontDialog.Font);
            lowerFontSample.Font = fontDialog.Font;
        } // end if
    } // end method

    /// <summary>
    /// Refresh com port
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RefreshPortLists(object sender, EventArgs e)
    {
        // The current selections are captured before the lists are cleared, using the stored port
        // when a combo has no selection, and are set again by value at the end.
        string oldPort1 = ByteFormatter.ToText(this.interface1PortCombo.SelectedItem, PortSettings.GetSlotPort(0));
        string oldPort2 = ByteFormatter.ToText(this.interface2PortCombo.SelectedItem, PortSettings.GetSlotPort(1));
        string oldPort3 = ByteFormatter.ToText(this.interface3PortCombo.SelectedItem, PortSettings.GetSlotPort(2));
        string oldPort4 = ByteFormatter.ToText(this.interface4PortCombo.SelectedItem, PortSettings.GetSlotPort(3));

        // When checked, only ports that SerialPort.GetPortNames reports are listed, numbered 1 to
        // 30 in numeric order. When unchecked, all 30 names are listed whatever exists.
        if (this.listAvailablePortsCheckBox.Checked)
        {
            this.interface1PortCombo.Items.Clear();

            this.interface2PortCombo.Items.Clear();

            this.interface3PortCombo.Items.Clear();

            this.interface4PortCombo.Items.Clear();

            string[] portNames = SerialPort.GetPortNames();

            for (int i = 1; i < 31; i++)
            {
                for (int j = 0; j < portNames.Length; j++)
                {
                    // Numbers 1 to 3 need an exact name match, while 4 and above accept any
                    // reported name that begins with the prefix and the number. A reported name of
                    // the prefix plus 12 therefore adds entry 12 but not entry 1.
                    if ((i < 4 && portNames[j] == String.Concat(StringTable.Get(-1452975074), i)) || (i > 3 && portNames[j].StartsWith(String.Concat(StringTable.Get(-1452975074), i))))
                    {
                        this.interface1PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                        this.interface2PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                        this.interface3PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                        this.interface4PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                        // The break stops at the first matching name, so each number is added at
                        // most once.
                        break;
                    } // end if
                } // end for
            } // end for
        }
        else
        {
            this.interface1PortCombo.Items.Clear();

            this.interface2PortCombo.Items.Clear();

            this.interface3PortCombo.Items.Clear();

            this.interface4PortCombo.Items.Clear();

            for (int i = 1; i < 31; i++)
            {
                this.interface1PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                this.interface2PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                this.interface3PortCombo.Items.Add(StringTable.Get(-1452975074) + i);

                this.interface4PortCombo.Items.Add(StringTable.Get(-1452975074) + i);
            } // end for
        } // end if

        // The captured ports are selected again by value among the new items.
        this.interface1PortCombo.SelectedItem = oldPort1;

        this.interface2PortCombo.SelectedItem = oldPort2;

        this.interface3PortCombo.SelectedItem = oldPort3;

        this.interface4PortCombo.SelectedItem = oldPort4;
    } // end method

    /// <summary>
    /// Search devices button click event
    /// </summary>
    /// <param name="sender">Object sender</param>
    /// <param name="e">Events</param>
    private void scanButton_Click(object sender, EventArgs e)
    {
        // The scanner's result lists are read only when it returns OK.
        PortScannerForm scanner = new PortScannerForm();

        // Scan results fill the slots in order, and slots beyond the number found are reset to the
        // first type. FoundKinds holds InterfaceTypeNames indexes, and FoundPorts and FoundBauds are read at the
        // same positions as it. The type is set before the port and speed because the type handler
        // resets the speed.
        if (scanner.ShowDialog() == DialogResult.OK)
        {
            if (scanner.FoundKinds.Count > 0)
            {
                // FoundKinds values index InterfaceTypeNames directly, so each must be below its
                // length, and FoundPorts and FoundBauds need at least as many entries.
                this.interface1TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[scanner.FoundKinds[0]];

                this.interface1PortCombo.SelectedItem = scanner.FoundPorts[0];

                this.interface1SpeedCombo.SelectedItem = scanner.FoundBauds[0];
            }
            else
            {
                // Index 0 makes the slot the first type; when this changes the selection, the type
                // handler hides the slot's port, speed and test button.
                this.interface1TypeCombo.SelectedIndex = 0;
            } // end if

            if (scanner.FoundKinds.Count > 1)
            {
                this.interface2TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[scanner.FoundKinds[1]];

                this.interface2PortCombo.SelectedItem = scanner.FoundPorts[1];

                this.interface2SpeedCombo.SelectedItem = scanner.FoundBauds[1];
            }
            else
            {
                this.interface2TypeCombo.SelectedIndex = 0;
            } // end if

            if (scanner.FoundKinds.Count > 2)
            {
                this.interface3TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[scanner.FoundKinds[2]];

                this.interface3PortCombo.SelectedItem = scanner.FoundPorts[2];

                this.interface3SpeedCombo.SelectedItem = scanner.FoundBauds[2];
            }
            else
            {
                this.interface3TypeCombo.SelectedIndex = 0;
            } // end if

            if (scanner.FoundKinds.Count > 3)
            {
                this.interface4TypeCombo.SelectedItem = PortSettings.InterfaceTypeNames[scanner.FoundKinds[3]];

                this.interface4PortCombo.SelectedItem = scanner.FoundPorts[3];

                this.interface4SpeedCombo.SelectedItem = scanner.FoundBauds[3];
            }
            else
            {
                this.interface4TypeCombo.SelectedIndex = 0;
            } // end if
        } // end if
    } // end method

    /// <summary>
    /// Test interface 1
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void interface1TestButton_Click(object sender, EventArgs e)
    {
        // The wait cursor is shown while the test window is built. The type is passed as an InterfaceTypeNames
        // index, not as the combo index.
        Cursor.Current = Cursors.WaitCursor;

        // Port and speed are read even while the speed combo is hidden, so both combos need a
        // selection.
        String port = interface1PortCombo.SelectedItem.ToString();

        int speed = ByteFormatter.ToInt(interface1SpeedCombo.SelectedItem.ToString());

        // SlotDialog runs modally and is disposed as soon as it closes; the cursor is restored
        // only after that.
        SlotDialog dialog = new SlotDialog(port, speed, FindInterfaceIndex(interface1TypeCombo.SelectedItem.ToString()));

        dialog.ShowDialog();
        dialog.Dispose();

        Cursor.Current = Cursors.Default;
    } // end method

    /// <summary>
    /// Test interface 2
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void interface2TestButton_Click(object sender, EventArgs e)
    {
        // Same steps as interface1TestButton_Click, for slot 2.
        Cursor.Current = Cursors.WaitCursor;

        String port = interface2PortCombo.SelectedItem.ToString();

        int speed = ByteFormatter.ToInt(interface2SpeedCombo.SelectedItem.ToString());

        SlotDialog dialog = new SlotDialog(port, speed, FindInterfaceIndex(interface2TypeCombo.SelectedItem.ToString()));

        dialog.ShowDialog();
        dialog.Dispose();

        Cursor.Current = Cursors.Default;
    } // end method

    /// <summary>
    /// Test interface 3
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void interface3TestButton_Click(object sender, EventArgs e)
    {
        // Same steps as interface1TestButton_Click, for slot 3.
        Cursor.Current = Cursors.WaitCursor;

        String port = interface3PortCombo.SelectedItem.ToString();

        int speed = ByteFormatter.ToInt(interface3SpeedCombo.SelectedItem.ToString());

        SlotDialog dialog = new SlotDialog(port, speed, FindInterfaceIndex(interface3TypeCombo.SelectedItem.ToString()));

        dialog.ShowDialog();
        dialog.Dispose();

        Cursor.Current = Cursors.Default;
    } // end method

    /// <summary>
    /// Test interface 4
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void interface4TestButton_Click(object sender, EventArgs e)
    {
        // Same steps as interface1TestButton_Click, for slot 4.
        Cursor.Current = Cursors.WaitCursor;

        String port = interface4PortCombo.SelectedItem.ToString();

        int speed = ByteFormatter.ToInt(interface4SpeedCombo.SelectedItem.ToString());

        SlotDialog dialog = new SlotDialog(port, speed, FindInterfaceIndex(interface4TypeCombo.SelectedItem.ToString()));

        dialog.ShowDialog();
        dialog.Dispose();

        Cursor.Current = Cursors.Default;
    } // end method

    /// <summary>
    /// Help
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void helpButton_Click(object sender, EventArgs e)
    {
        // Passes a fixed web address to PortSettings.OpenWebAddress; no setting is read or
        // changed.
        PortSettings.OpenWebAddress("https://support.example/contact");
    } // end method

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing">Disposing</param>
    protected override void Dispose(bool disposing)
    {
        // components owns toolTip, which was created with it in InitializeComponent, so the
        // tooltip is released here; base.Dispose then releases the form and its controls.
        if (disposing && (components != null))
        {
            components.Dispose();
        } // end if

        base.Dispose(disposing);
    } // end method

    /// <summary>
    /// Initialize component
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();

        okButton = new Button();

        cancelButton = new Button();

        secondaryLanguageLabel = new Label();
        secondaryLanguageCombo = new ComboBox();

        languageLabel = new Label();
        languageCombo = new ComboBox();
        tabControl = new TabControl();
        generalTab = new TabPage();
        identificationGroup = new GroupBox();
        identificationCombo = new ComboBox();
        firstIdentifierTextBox = new TextBox();
        identificationLabel = new Label();
        secondIdentifierLabel = new Label();
        firstIdentifierLabel = new Label();
        secondIdentifierTextBox = new TextBox();
        generalGroup = new GroupBox();
        helpButton = new Button();
        refreshRateCombo = new ComboBox();
        refreshRateLabel = new Label();
        secondOptionCheckBox = new CheckBox();
        firstOptionCheckBox = new CheckBox();
        lowerFontButton = new Button();
        lowerFontSample = new Label();
        lowerFontLabel = new Label();
        upperFontButton = new Button();
        upperFontLabel = new Label();
        upperFontSample = new Label();
        interfacesTab = new TabPage();
        monitorGroup = new GroupBox();
        monitorOptionCheckBox = new CheckBox();
        monitorModeCombo = new ComboBox();
        monitorModeLabel = new Label();
        scanButton = new Button();
        interface4Group = new GroupBox();
        interface4TestButton = new Button();
        interface4TypeLabel = new Label();
        interface4PortCombo = new ComboBox();
        interface4PortLabel = new Label();
        interface4TypeCombo = new ComboBox();
        interface4SpeedLabel = new Label();
        interface4SpeedCombo = new ComboBox();
        interface3Group = new GroupBox();
        interface3TestButton = new Button();
        interface3TypeLabel = new Label();
        interface3PortCombo = new ComboBox();
        interface3PortLabel = new Label();
        interface3TypeCombo = new ComboBox();
        interface3SpeedLabel = new Label();
        interface3SpeedCombo = new ComboBox();
        interface2Group = new GroupBox();
        interface2TestButton = new Button();
        interface2TypeLabel = new Label();
        interface2PortCombo = new ComboBox();
        interface2PortLabel = new Label();
        interface2TypeCombo = new ComboBox();
        interface2SpeedLabel = new Label();
        interface2SpeedCombo = new ComboBox();
        interface1Group = new GroupBox();
        interface1TestButton = new Button();
        interface1TypeLabel = new Label();
        interface1PortCombo = new ComboBox();
        interface1PortLabel = new Label();
        interface1TypeCombo = new ComboBox();
        interface1SpeedLabel = new Label();
        interface1SpeedCombo = new ComboBox();
        listAvailablePortsCheckBox = new CheckBox();
        displayTab = new TabPage();
        displayModeCombo = new ComboBox();
        displayModeLabel = new Label();
        thirdFontButton = new Button();
        thirdFontSample = new Label();
        thirdFontLabel = new Label();
        secondFontButton = new Button();
        secondFontSample = new Label();
        secondFontLabel = new Label();
        firstFontButton = new Button();
        firstFontSample = new Label();
        firstFontLabel = new Label();
        highlightColorLabel = new Label();
        highlightColorPanel = new Panel();
        backgroundColorLabel = new Label();
        backgroundColorPanel = new Panel();
        colorPanel7 = new Panel();
        colorPanel6 = new Panel();
        colorPanel5 = new Panel();
        colorPanel4 = new Panel();
        colorPanel3 = new Panel();
        colorPanel2 = new Panel();
        colorPanel1 = new Panel();
        colorPanel0 = new Panel();
        colorsLabel = new Label();
        fontDialog = new FontDialog();
        colorDialog = new ColorDialog();
        toolTip = new ToolTip(components);
        tabControl.SuspendLayout();
        generalTab.SuspendLayout();
        identificationGroup.SuspendLayout();
        generalGroup.SuspendLayout();
        interfacesTab.SuspendLayout();
        monitorGroup.SuspendLayout();
        interface4Group.SuspendLayout();
        interface3Group.SuspendLayout();
        interface2Group.SuspendLayout();
        interface1Group.SuspendLayout();
        displayTab.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okButton.Location = new System.Drawing.Point(448, 491);
        this.okButton.Name = StringTable.Get(-1452977952);
        this.okButton.Size = new System.Drawing.Size(106, 27);
        this.okButton.TabIndex = 1;
        this.okButton.Tag = StringTable.Get(-1452977967);
        this.okButton.Text = StringTable.Get(-1452517525);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(336, 491);
        this.cancelButton.Name = StringTable.Get(-1452978149);
        this.cancelButton.Size = new System.Drawing.Size(106, 27);
        this.cancelButton.TabIndex = 2;
        this.cancelButton.Tag = StringTable.Get(-1452978168);
        this.cancelButton.Text = StringTable.Get(-1452977931);
        this.cancelButton.UseVisualStyleBackColor = true;
        // 
        // secondaryLanguageLabel
        // 
        this.secondaryLanguageLabel.AutoSize = true;
        this.secondaryLanguageLabel.Location = new System.Drawing.Point(15, 62);
        this.secondaryLanguageLabel.Name = StringTable.Get(-1452981853);
        this.secondaryLanguageLabel.Size = new System.Drawing.Size(94, 16);
        this.secondaryLanguageLabel.TabIndex = 12;
        this.secondaryLanguageLabel.Tag = StringTable.Get(-1452981842);
        this.secondaryLanguageLabel.Text = StringTable.Get(-1452981861);
        // 
        // secondaryLanguageCombo
        // 
        this.secondaryLanguageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.secondaryLanguageCombo.FormattingEnabled = true;
        this.secondaryLanguageCombo.Items.AddRange(new object[] { StringTable.Get(-1453023088) });
        this.secondaryLanguageCombo.Location = new System.Drawing.Point(155, 59);
        this.secondaryLanguageCombo.Name = StringTable.Get(-1452981880);
        this.secondaryLanguageCombo.Size = new System.Drawing.Size(355, 24);
        this.secondaryLanguageCombo.TabIndex = 1;
        this.secondaryLanguageCombo.Tag = StringTable.Get(-1452981842);
        // 
        // languageLabel
        // 
        this.languageLabel.AutoSize = true;
        this.languageLabel.Location = new System.Drawing.Point(15, 32);
        this.languageLabel.Name = StringTable.Get(-1452978561);
        this.languageLabel.Size = new System.Drawing.Size(78, 16);
        this.languageLabel.TabIndex = 10;
        this.languageLabel.Tag = StringTable.Get(-1452978582);
        this.languageLabel.Text = StringTable.Get(-1452978601);
        // 
        // languageCombo
        // 
        this.languageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.languageCombo.FormattingEnabled = true;
        this.languageCombo.Items.AddRange(new object[] { StringTable.Get(-1453023088) });
        this.languageCombo.Location = new System.Drawing.Point(155, 29);
        this.languageCombo.Name = StringTable.Get(-1452978618);
        this.languageCombo.Size = new System.Drawing.Size(355, 24);
        this.languageCombo.TabIndex = 0;
        this.languageCombo.Tag = StringTable.Get(-1452978582);
        this.languageCombo.SelectedIndexChanged += new System.EventHandler(this.languageCombo_SelectedIndexChanged);
        // 
        // tabControl
        // 
        this.tabControl.Controls.Add(this.generalTab);
        this.tabControl.Controls.Add(this.interfacesTab);
        this.tabControl.Controls.Add(this.displayTab);
        this.tabControl.Location = new System.Drawing.Point(12, 12);
        this.tabControl.Name = StringTable.Get(-1452978633);
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new System.Drawing.Size(546, 473);
        this.tabControl.TabIndex = 0;
        // 
        // generalTab
        // 
        this.generalTab.Controls.Add(this.identificationGroup);
        this.generalTab.Controls.Add(this.generalGroup);
        this.generalTab.Location = new System.Drawing.Point(4, 25);
        this.generalTab.Name = StringTable.Get(-1452978651);
        this.generalTab.Padding = new System.Windows.Forms.Padding(3);
        this.generalTab.Size = new System.Drawing.Size(538, 444);
        this.generalTab.TabIndex = 0;
        this.generalTab.Text = StringTable.Get(-1452978688);
        this.generalTab.UseVisualStyleBackColor = true;
        // 
        // identificationGroup
        // 
        this.identificationGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.identificationGroup.Controls.Add(this.identificationCombo);
        this.identificationGroup.Controls.Add(this.firstIdentifierTextBox);
        this.identificationGroup.Controls.Add(this.identificationLabel);
        this.identificationGroup.Controls.Add(this.secondIdentifierLabel);
        this.identificationGroup.Controls.Add(this.firstIdentifierLabel);
        this.identificationGroup.Controls.Add(this.secondIdentifierTextBox);
        this.identificationGroup.Location = new System.Drawing.Point(6, 313);
        this.identificationGroup.Name = StringTable.Get(-1452978446);
        this.identificationGroup.Size = new System.Drawing.Size(526, 121);
        this.identificationGroup.TabIndex = 44;
        this.identificationGroup.TabStop = false;
        this.identificationGroup.Tag = StringTable.Get(-1452978462);
        this.identificationGroup.Text = StringTable.Get(-1452978449);
        // 
        // identificationCombo
        // 
        this.identificationCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.identificationCombo.FormattingEnabled = true;
        this.identificationCombo.Items.AddRange(new object[] { StringTable.Get(-1453022862), StringTable.Get(-1453022763), StringTable.Get(-1453022730) });
        this.identificationCombo.Location = new System.Drawing.Point(154, 31);
        this.identificationCombo.Name = StringTable.Get(-1452978491);
        this.identificationCombo.Size = new System.Drawing.Size(109, 24);
        this.identificationCombo.TabIndex = 0;
        this.identificationCombo.Tag = StringTable.Get(-1452978504);
        // 
        // firstIdentifierTextBox
        // 
        this.firstIdentifierTextBox.Location = new System.Drawing.Point(154, 59);
        this.firstIdentifierTextBox.Name = StringTable.Get(-1452978523);
        this.firstIdentifierTextBox.Size = new System.Drawing.Size(355, 22);
        this.firstIdentifierTextBox.TabIndex = 1;
        this.firstIdentifierTextBox.Tag = StringTable.Get(-1452978533);
        // 
        // identificationLabel
        // 
        this.identificationLabel.AutoSize = true;
        this.identificationLabel.Location = new System.Drawing.Point(14, 34);
        this.identificationLabel.Name = StringTable.Get(-1452978560);
        this.identificationLabel.Size = new System.Drawing.Size(98, 16);
        this.identificationLabel.TabIndex = 16;
        this.identificationLabel.Tag = StringTable.Get(-1452978504);
        this.identificationLabel.Text = StringTable.Get(-1453020553);
        // 
        // secondIdentifierLabel
        // 
        this.secondIdentifierLabel.AutoSize = true;
        this.secondIdentifierLabel.Location = new System.Drawing.Point(14, 90);
        this.secondIdentifierLabel.Name = StringTable.Get(-1452978318);
        this.secondIdentifierLabel.Size = new System.Drawing.Size(77, 16);
        this.secondIdentifierLabel.TabIndex = 19;
        this.secondIdentifierLabel.Tag = StringTable.Get(-1452978307);
        this.secondIdentifierLabel.Text = StringTable.Get(-1453020577);
        // 
        // firstIdentifierLabel
        // 
        this.firstIdentifierLabel.AutoSize = true;
        this.firstIdentifierLabel.Location = new System.Drawing.Point(14, 62);
        this.firstIdentifierLabel.Name = StringTable.Get(-1452978326);
        this.firstIdentifierLabel.Size = new System.Drawing.Size(77, 16);
        this.firstIdentifierLabel.TabIndex = 17;
        this.firstIdentifierLabel.Tag = StringTable.Get(-1452978533);
        this.firstIdentifierLabel.Text = StringTable.Get(-1452978348);
        // 
        // secondIdentifierTextBox
        // 
        this.secondIdentifierTextBox.Location = new System.Drawing.Point(154, 87);
        this.secondIdentifierTextBox.Name = StringTable.Get(-1452978357);
        this.secondIdentifierTextBox.Size = new System.Drawing.Size(355, 22);
        this.secondIdentifierTextBox.TabIndex = 2;
        this.secondIdentifierTextBox.Tag = StringTable.Get(-1452978307);
        // 
        // generalGroup
        // 
        this.generalGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.generalGroup.Controls.Add(this.helpButton);
        this.generalGroup.Controls.Add(this.refreshRateCombo);
        this.generalGroup.Controls.Add(this.refreshRateLabel);
        this.generalGroup.Controls.Add(this.secondOptionCheckBox);
        this.generalGroup.Controls.Add(this.firstOptionCheckBox);
        this.generalGroup.Controls.Add(this.languageCombo);
        this.generalGroup.Controls.Add(this.lowerFontButton);
        this.generalGroup.Controls.Add(this.languageLabel);
        this.generalGroup.Controls.Add(this.lowerFontSample);
        this.generalGroup.Controls.Add(this.secondaryLanguageCombo);
        this.generalGroup.Controls.Add(this.lowerFontLabel);
        this.generalGroup.Controls.Add(this.secondaryLanguageLabel);
        this.generalGroup.Controls.Add(this.upperFontButton);
        this.generalGroup.Controls.Add(this.upperFontLabel);
        this.generalGroup.Controls.Add(this.upperFontSample);
        this.generalGroup.Location = new System.Drawing.Point(6, 5);
        this.generalGroup.Name = StringTable.Get(-1452978375);
        this.generalGroup.Size = new System.Drawing.Size(526, 302);
        this.generalGroup.TabIndex = 43;
        this.generalGroup.TabStop = false;
        this.generalGroup.Tag = StringTable.Get(-1452978391);
        this.generalGroup.Text = StringTable.Get(-1452978410);
        // 
        // helpButton
        // 
        this.helpButton.Location = new System.Drawing.Point(18, 266);
        this.helpButton.Name = StringTable.Get(-1452978417);
        this.helpButton.Size = new System.Drawing.Size(492, 27);
        this.helpButton.TabIndex = 31;
        this.helpButton.Tag = StringTable.Get(-1452978201);
        this.helpButton.Text = StringTable.Get(-1452978196);
        this.helpButton.UseVisualStyleBackColor = true;
        this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
        // 
        // refreshRateCombo
        // 
        this.refreshRateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.refreshRateCombo.FormattingEnabled = true;
        this.refreshRateCombo.Items.AddRange(new object[] { StringTable.Get(-1452978255), StringTable.Get(-1452978242), StringTable.Get(-1452978263) });
        this.refreshRateCombo.Location = new System.Drawing.Point(155, 178);
        this.refreshRateCombo.Name = StringTable.Get(-1452978282);
        this.refreshRateCombo.Size = new System.Drawing.Size(171, 24);
        this.refreshRateCombo.TabIndex = 29;
        this.refreshRateCombo.Tag = StringTable.Get(-1452978296);
        // 
        // refreshRateLabel
        // 
        this.refreshRateLabel.AutoSize = true;
        this.refreshRateLabel.Location = new System.Drawing.Point(15, 181);
        this.refreshRateLabel.Name = StringTable.Get(-1452979083);
        this.refreshRateLabel.Size = new System.Drawing.Size(95, 16);
        this.refreshRateLabel.TabIndex = 30;
        this.refreshRateLabel.Tag = StringTable.Get(-1452978296);
        this.refreshRateLabel.Text = StringTable.Get(-1452979097);
        // 
        // secondOptionCheckBox
        // 
        this.secondOptionCheckBox.AutoSize = true;
        this.secondOptionCheckBox.Location = new System.Drawing.Point(18, 240);
        this.secondOptionCheckBox.Name = StringTable.Get(-1452979110);
        this.secondOptionCheckBox.Size = new System.Drawing.Size(190, 20);
        this.secondOptionCheckBox.TabIndex = 28;
        this.secondOptionCheckBox.Tag = StringTable.Get(-1452979121);
        this.secondOptionCheckBox.Text = StringTable.Get(-1452979148);
        this.secondOptionCheckBox.UseVisualStyleBackColor = true;
        // 
        // firstOptionCheckBox
        // 
        this.firstOptionCheckBox.AutoSize = true;
        this.firstOptionCheckBox.Location = new System.Drawing.Point(18, 213);
        this.firstOptionCheckBox.Name = StringTable.Get(-1452979174);
        this.firstOptionCheckBox.Size = new System.Drawing.Size(398, 20);
        this.firstOptionCheckBox.TabIndex = 27;
        this.firstOptionCheckBox.Tag = StringTable.Get(-1452978954);
        this.firstOptionCheckBox.Text = StringTable.Get(-1452978973);
        this.firstOptionCheckBox.UseVisualStyleBackColor = true;
        // 
        // lowerFontButton
        // 
        this.lowerFontButton.Location = new System.Drawing.Point(426, 134);
        this.lowerFontButton.Name = StringTable.Get(-1452979038);
        this.lowerFontButton.Size = new System.Drawing.Size(84, 27);
        this.lowerFontButton.TabIndex = 3;
        this.lowerFontButton.Tag = StringTable.Get(-1452979045);
        this.lowerFontButton.Text = StringTable.Get(-1452979072);
        this.lowerFontButton.UseVisualStyleBackColor = true;
        this.lowerFontButton.Click += new System.EventHandler(this.lowerFontButton_Click);
        // 
        // lowerFontSample
        // 
        this.lowerFontSample.AutoSize = true;
        this.lowerFontSample.Location = new System.Drawing.Point(151, 140);
        this.lowerFontSample.Name = StringTable.Get(-1452978829);
        this.lowerFontSample.Size = new System.Drawing.Size(59, 16);
        this.lowerFontSample.TabIndex = 26;
        this.lowerFontSample.Text = StringTable.Get(-1452978819);
        // 
        // lowerFontLabel
        // 
        this.lowerFontLabel.AutoSize = true;
        this.lowerFontLabel.Location = new System.Drawing.Point(15, 139);
        this.lowerFontLabel.Name = StringTable.Get(-1452978836);
        this.lowerFontLabel.Size = new System.Drawing.Size(60, 16);
        this.lowerFontLabel.TabIndex = 25;
        this.lowerFontLabel.Tag = StringTable.Get(-1452978850);
        this.lowerFontLabel.Text = StringTable.Get(-1453019769);
        // 
        // upperFontButton
        // 
        this.upperFontButton.Location = new System.Drawing.Point(426, 95);
        this.upperFontButton.Name = StringTable.Get(-1452978869);
        this.upperFontButton.Size = new System.Drawing.Size(84, 27);
        this.upperFontButton.TabIndex = 2;
        this.upperFontButton.Tag = StringTable.Get(-1452979045);
        this.upperFontButton.Text = StringTable.Get(-1452979072);
        this.upperFontButton.UseVisualStyleBackColor = true;
        this.upperFontButton.Click += new System.EventHandler(this.upperFontButton_Click);
        // 
        // upperFontLabel
        // 
        this.upperFontLabel.AutoSize = true;
        this.upperFontLabel.Location = new System.Drawing.Point(15, 100);
        this.upperFontLabel.Name = StringTable.Get(-1452978884);
        this.upperFontLabel.Size = new System.Drawing.Size(60, 16);
        this.upperFontLabel.TabIndex = 23;
        this.upperFontLabel.Tag = StringTable.Get(-1452978898);
        this.upperFontLabel.Text = StringTable.Get(-1453019753);
        // 
        // upperFontSample
        // 
        this.upperFontSample.AutoSize = true;
        this.upperFontSample.Location = new System.Drawing.Point(151, 101);
        this.upperFontSample.Name = StringTable.Get(-1452978917);
        this.upperFontSample.Size = new System.Drawing.Size(59, 16);
        this.upperFontSample.TabIndex = 24;
        this.upperFontSample.Text = StringTable.Get(-1452978819);
        // 
        // interfacesTab
        // 
        this.interfacesTab.Controls.Add(this.monitorGroup);
        this.interfacesTab.Controls.Add(this.scanButton);
        this.interfacesTab.Controls.Add(this.interface4Group);
        this.interfacesTab.Controls.Add(this.interface3Group);
        this.interfacesTab.Controls.Add(this.interface2Group);
        this.interfacesTab.Controls.Add(this.interface1Group);
        this.interfacesTab.Controls.Add(this.listAvailablePortsCheckBox);
        this.interfacesTab.Location = new System.Drawing.Point(4, 25);
        this.interfacesTab.Name = StringTable.Get(-1452978939);
        this.interfacesTab.Padding = new System.Windows.Forms.Padding(3);
        this.interfacesTab.Size = new System.Drawing.Size(538, 444);
        this.interfacesTab.TabIndex = 2;
        this.interfacesTab.Text = StringTable.Get(-1452978715);
        this.interfacesTab.UseVisualStyleBackColor = true;
        // 
        // monitorGroup
        // 
        this.monitorGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.monitorGroup.Controls.Add(this.monitorOptionCheckBox);
        this.monitorGroup.Controls.Add(this.monitorModeCombo);
        this.monitorGroup.Controls.Add(this.monitorModeLabel);
        this.monitorGroup.Location = new System.Drawing.Point(6, 353);
        this.monitorGroup.Name = StringTable.Get(-1452978732);
        this.monitorGroup.Size = new System.Drawing.Size(526, 50);
        this.monitorGroup.TabIndex = 45;
        this.monitorGroup.TabStop = false;
        this.monitorGroup.Tag = "";
        this.monitorGroup.Text = StringTable.Get(-1452978748);
        // 
        // monitorOptionCheckBox
        // 
        this.monitorOptionCheckBox.AutoSize = true;
        this.monitorOptionCheckBox.Location = new System.Drawing.Point(352, 21);
        this.monitorOptionCheckBox.Name = StringTable.Get(-1452978756);
        this.monitorOptionCheckBox.Size = new System.Drawing.Size(142, 20);
        this.monitorOptionCheckBox.TabIndex = 40;
        this.monitorOptionCheckBox.Tag = StringTable.Get(-1452978793);
        this.monitorOptionCheckBox.Text = StringTable.Get(-1452978788);
        this.monitorOptionCheckBox.UseVisualStyleBackColor = true;
        // 
        // monitorModeCombo
        // 
        this.monitorModeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.monitorModeCombo.FormattingEnabled = true;
        this.monitorModeCombo.Items.AddRange(new object[] { StringTable.Get(-1452979596), StringTable.Get(-1452979610), StringTable.Get(-1452978255), StringTable.Get(-1452978263) });
        this.monitorModeCombo.Location = new System.Drawing.Point(156, 19);
        this.monitorModeCombo.Name = StringTable.Get(-1452979632);
        this.monitorModeCombo.Size = new System.Drawing.Size(142, 24);
        this.monitorModeCombo.TabIndex = 0;
        this.monitorModeCombo.Tag = StringTable.Get(-1452979643);
        // 
        // monitorModeLabel
        // 
        this.monitorModeLabel.AutoSize = true;
        this.monitorModeLabel.Location = new System.Drawing.Point(16, 22);
        this.monitorModeLabel.Name = StringTable.Get(-1452979662);
        this.monitorModeLabel.Size = new System.Drawing.Size(117, 16);
        this.monitorModeLabel.TabIndex = 39;
        this.monitorModeLabel.Tag = StringTable.Get(-1452979643);
        this.monitorModeLabel.Text = StringTable.Get(-1453019806);
        // 
        // scanButton
        // 
        this.scanButton.Location = new System.Drawing.Point(322, 410);
        this.scanButton.Name = StringTable.Get(-1452979651);
        this.scanButton.Size = new System.Drawing.Size(211, 27);
        this.scanButton.TabIndex = 1;
        this.scanButton.Tag = StringTable.Get(-1452975068);
        this.scanButton.Text = StringTable.Get(-1452979685);
        this.scanButton.UseVisualStyleBackColor = true;
        this.scanButton.Click += new System.EventHandler(this.scanButton_Click);
        // 
        // interface4Group
        // 
        this.interface4Group.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.interface4Group.Controls.Add(this.interface4TestButton);
        this.interface4Group.Controls.Add(this.interface4TypeLabel);
        this.interface4Group.Controls.Add(this.interface4PortCombo);
        this.interface4Group.Controls.Add(this.interface4PortLabel);
        this.interface4Group.Controls.Add(this.interface4TypeCombo);
        this.interface4Group.Controls.Add(this.interface4SpeedLabel);
        this.interface4Group.Controls.Add(this.interface4SpeedCombo);
        this.interface4Group.Location = new System.Drawing.Point(6, 267);
        this.interface4Group.Name = StringTable.Get(-1452979699);
        this.interface4Group.Size = new System.Drawing.Size(526, 80);
        this.interface4Group.TabIndex = 44;
        this.interface4Group.TabStop = false;
        this.interface4Group.Tag = StringTable.Get(-1452979459);
        this.interface4Group.Text = StringTable.Get(-1452979478);
        // 
        // interface4TestButton
        // 
        this.interface4TestButton.Location = new System.Drawing.Point(426, 18);
        this.interface4TestButton.Name = StringTable.Get(-1452979490);
        this.interface4TestButton.Size = new System.Drawing.Size(85, 27);
        this.interface4TestButton.TabIndex = 2;
        this.interface4TestButton.Tag = StringTable.Get(-1452979508);
        this.interface4TestButton.Text = StringTable.Get(-1452979527);
        this.interface4TestButton.UseVisualStyleBackColor = true;
        this.interface4TestButton.Click += new System.EventHandler(this.interface4TestButton_Click);
        // 
        // interface4TypeLabel
        // 
        this.interface4TypeLabel.AutoSize = true;
        this.interface4TypeLabel.Location = new System.Drawing.Point(16, 23);
        this.interface4TypeLabel.Name = StringTable.Get(-1452979546);
        this.interface4TypeLabel.Size = new System.Drawing.Size(88, 16);
        this.interface4TypeLabel.TabIndex = 41;
        this.interface4TypeLabel.Tag = StringTable.Get(-1452979568);
        this.interface4TypeLabel.Text = StringTable.Get(-1452979555);
        // 
        // interface4PortCombo
        // 
        this.interface4PortCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface4PortCombo.FormattingEnabled = true;
        this.interface4PortCombo.Location = new System.Drawing.Point(156, 48);
        this.interface4PortCombo.Name = StringTable.Get(-1452979344);
        this.interface4PortCombo.Size = new System.Drawing.Size(109, 24);
        this.interface4PortCombo.TabIndex = 1;
        this.interface4PortCombo.Tag = StringTable.Get(-1452979356);
        // 
        // interface4PortLabel
        // 
        this.interface4PortLabel.AutoSize = true;
        this.interface4PortLabel.Location = new System.Drawing.Point(16, 51);
        this.interface4PortLabel.Name = StringTable.Get(-1452979375);
        this.interface4PortLabel.Size = new System.Drawing.Size(69, 16);
        this.interface4PortLabel.TabIndex = 40;
        this.interface4PortLabel.Tag = StringTable.Get(-1452979356);
        this.interface4PortLabel.Text = StringTable.Get(-1452979389);
        // 
        // interface4TypeCombo
        // 
        this.interface4TypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface4TypeCombo.FormattingEnabled = true;
        this.interface4TypeCombo.Items.AddRange(new object[] { StringTable.Get(-1453022252), StringTable.Get(-1453022271), StringTable.Get(-1452979407), StringTable.Get(-1453022296), StringTable.Get(-1453022328), StringTable.Get(-1453023106), StringTable.Get(-1453023144), StringTable.Get(-1453023176) });
        this.interface4TypeCombo.Location = new System.Drawing.Point(156, 20);
        this.interface4TypeCombo.Name = StringTable.Get(-1452981814);
        this.interface4TypeCombo.Size = new System.Drawing.Size(239, 24);
        this.interface4TypeCombo.TabIndex = 0;
        this.interface4TypeCombo.Tag = StringTable.Get(-1452979568);
        this.interface4TypeCombo.SelectedIndexChanged += new System.EventHandler(this.interfaceTypeCombo_SelectedIndexChanged);
        // 
        // interface4SpeedLabel
        // 
        this.interface4SpeedLabel.AutoSize = true;
        this.interface4SpeedLabel.Location = new System.Drawing.Point(300, 51);
        this.interface4SpeedLabel.Name = StringTable.Get(-1452979419);
        this.interface4SpeedLabel.Size = new System.Drawing.Size(74, 16);
        this.interface4SpeedLabel.TabIndex = 42;
        this.interface4SpeedLabel.Tag = StringTable.Get(-1452979433);
        this.interface4SpeedLabel.Text = StringTable.Get(-1452979428);
        // 
        // interface4SpeedCombo
        // 
        this.interface4SpeedCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface4SpeedCombo.FormattingEnabled = true;
        this.interface4SpeedCombo.Items.AddRange(new object[] { StringTable.Get(-1452979213), StringTable.Get(-1452979208), StringTable.Get(-1452979228), StringTable.Get(-1452979248), StringTable.Get(-1452979236), StringTable.Get(-1452979249), StringTable.Get(-1452979270) });
        this.interface4SpeedCombo.Location = new System.Drawing.Point(426, 48);
        this.interface4SpeedCombo.Name = StringTable.Get(-1452979291);
        this.interface4SpeedCombo.Size = new System.Drawing.Size(85, 24);
        this.interface4SpeedCombo.TabIndex = 3;
        this.interface4SpeedCombo.Tag = StringTable.Get(-1452979433);
        // 
        // interface3Group
        // 
        this.interface3Group.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.interface3Group.Controls.Add(this.interface3TestButton);
        this.interface3Group.Controls.Add(this.interface3TypeLabel);
        this.interface3Group.Controls.Add(this.interface3PortCombo);
        this.interface3Group.Controls.Add(this.interface3PortLabel);
        this.interface3Group.Controls.Add(this.interface3TypeCombo);
        this.interface3Group.Controls.Add(this.interface3SpeedLabel);
        this.interface3Group.Controls.Add(this.interface3SpeedCombo);
        this.interface3Group.Location = new System.Drawing.Point(6, 181);
        this.interface3Group.Name = StringTable.Get(-1452979302);
        this.interface3Group.Size = new System.Drawing.Size(526, 80);
        this.interface3Group.TabIndex = 44;
        this.interface3Group.TabStop = false;
        this.interface3Group.Tag = StringTable.Get(-1452979318);
        this.interface3Group.Text = StringTable.Get(-1452980105);
        // 
        // interface3TestButton
        // 
        this.interface3TestButton.Location = new System.Drawing.Point(426, 18);
        this.interface3TestButton.Name = StringTable.Get(-1452980117);
        this.interface3TestButton.Size = new System.Drawing.Size(85, 27);
        this.interface3TestButton.TabIndex = 2;
        this.interface3TestButton.Tag = StringTable.Get(-1452979508);
        this.interface3TestButton.Text = StringTable.Get(-1452979527);
        this.interface3TestButton.UseVisualStyleBackColor = true;
        this.interface3TestButton.Click += new System.EventHandler(this.interface3TestButton_Click);
        // 
        // interface3TypeLabel
        // 
        this.interface3TypeLabel.AutoSize = true;
        this.interface3TypeLabel.Location = new System.Drawing.Point(16, 23);
        this.interface3TypeLabel.Name = StringTable.Get(-1452980135);
        this.interface3TypeLabel.Size = new System.Drawing.Size(88, 16);
        this.interface3TypeLabel.TabIndex = 41;
        this.interface3TypeLabel.Tag = StringTable.Get(-1452979568);
        this.interface3TypeLabel.Text = StringTable.Get(-1452979555);
        // 
        // interface3PortCombo
        // 
        this.interface3PortCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface3PortCombo.FormattingEnabled = true;
        this.interface3PortCombo.Location = new System.Drawing.Point(156, 48);
        this.interface3PortCombo.Name = StringTable.Get(-1452980149);
        this.interface3PortCombo.Size = new System.Drawing.Size(109, 24);
        this.interface3PortCombo.TabIndex = 1;
        this.interface3PortCombo.Tag = StringTable.Get(-1452979356);
        // 
        // interface3PortLabel
        // 
        this.interface3PortLabel.AutoSize = true;
        this.interface3PortLabel.Location = new System.Drawing.Point(16, 51);
        this.interface3PortLabel.Name = StringTable.Get(-1452980161);
        this.interface3PortLabel.Size = new System.Drawing.Size(69, 16);
        this.interface3PortLabel.TabIndex = 40;
        this.interface3PortLabel.Tag = StringTable.Get(-1452979356);
        this.interface3PortLabel.Text = StringTable.Get(-1452979389);
        // 
        // interface3TypeCombo
        // 
        this.interface3TypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface3TypeCombo.FormattingEnabled = true;
        this.interface3TypeCombo.Items.AddRange(new object[] { StringTable.Get(-1453022252), StringTable.Get(-1453022271), StringTable.Get(-1452979407), StringTable.Get(-1453022296), StringTable.Get(-1453022328), StringTable.Get(-1453023106), StringTable.Get(-1453023144), StringTable.Get(-1453023176) });
        this.interface3TypeCombo.Location = new System.Drawing.Point(156, 20);
        this.interface3TypeCombo.Name = StringTable.Get(-1452981807);
        this.interface3TypeCombo.Size = new System.Drawing.Size(239, 24);
        this.interface3TypeCombo.TabIndex = 0;
        this.interface3TypeCombo.Tag = StringTable.Get(-1452979568);
        this.interface3TypeCombo.SelectedIndexChanged += new System.EventHandler(this.interfaceTypeCombo_SelectedIndexChanged);
        // 
        // interface3SpeedLabel
        // 
        this.interface3SpeedLabel.AutoSize = true;
        this.interface3SpeedLabel.Location = new System.Drawing.Point(300, 51);
        this.interface3SpeedLabel.Name = StringTable.Get(-1452980183);
        this.interface3SpeedLabel.Size = new System.Drawing.Size(74, 16);
        this.interface3SpeedLabel.TabIndex = 42;
        this.interface3SpeedLabel.Tag = StringTable.Get(-1452979433);
        this.interface3SpeedLabel.Text = StringTable.Get(-1452979428);
        // 
        // interface3SpeedCombo
        // 
        this.interface3SpeedCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface3SpeedCombo.FormattingEnabled = true;
        this.interface3SpeedCombo.Items.AddRange(new object[] { StringTable.Get(-1452979213), StringTable.Get(-1452979208), StringTable.Get(-1452979228), StringTable.Get(-1452979248), StringTable.Get(-1452979236), StringTable.Get(-1452979249), StringTable.Get(-1452979270) });
        this.interface3SpeedCombo.Location = new System.Drawing.Point(426, 48);
        this.interface3SpeedCombo.Name = StringTable.Get(-1452980197);
        this.interface3SpeedCombo.Size = new System.Drawing.Size(85, 24);
        this.interface3SpeedCombo.TabIndex = 3;
        this.interface3SpeedCombo.Tag = StringTable.Get(-1452979433);
        // 
        // interface2Group
        // 
        this.interface2Group.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.interface2Group.Controls.Add(this.interface2TestButton);
        this.interface2Group.Controls.Add(this.interface2TypeLabel);
        this.interface2Group.Controls.Add(this.interface2PortCombo);
        this.interface2Group.Controls.Add(this.interface2PortLabel);
        this.interface2Group.Controls.Add(this.interface2TypeCombo);
        this.interface2Group.Controls.Add(this.interface2SpeedLabel);
        this.interface2Group.Controls.Add(this.interface2SpeedCombo);
        this.interface2Group.Location = new System.Drawing.Point(6, 95);
        this.interface2Group.Name = StringTable.Get(-1452980216);
        this.interface2Group.Size = new System.Drawing.Size(526, 80);
        this.interface2Group.TabIndex = 43;
        this.interface2Group.TabStop = false;
        this.interface2Group.Tag = StringTable.Get(-1452979976);
        this.interface2Group.Text = StringTable.Get(-1452979995);
        // 
        // interface2TestButton
        // 
        this.interface2TestButton.Location = new System.Drawing.Point(426, 18);
        this.interface2TestButton.Name = StringTable.Get(-1452980007);
        this.interface2TestButton.Size = new System.Drawing.Size(85, 27);
        this.interface2TestButton.TabIndex = 2;
        this.interface2TestButton.Tag = StringTable.Get(-1452979508);
        this.interface2TestButton.Text = StringTable.Get(-1452979527);
        this.interface2TestButton.UseVisualStyleBackColor = true;
        this.interface2TestButton.Click += new System.EventHandler(this.interface2TestButton_Click);
        // 
        // interface2TypeLabel
        // 
        this.interface2TypeLabel.AutoSize = true;
        this.interface2TypeLabel.Location = new System.Drawing.Point(16, 23);
        this.interface2TypeLabel.Name = StringTable.Get(-1452980017);
        this.interface2TypeLabel.Size = new System.Drawing.Size(88, 16);
        this.interface2TypeLabel.TabIndex = 41;
        this.interface2TypeLabel.Tag = StringTable.Get(-1452979568);
        this.interface2TypeLabel.Text = StringTable.Get(-1452979555);
        // 
        // interface2PortCombo
        // 
        this.interface2PortCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface2PortCombo.FormattingEnabled = true;
        this.interface2PortCombo.Location = new System.Drawing.Point(156, 48);
        this.interface2PortCombo.Name = StringTable.Get(-1452980039);
        this.interface2PortCombo.Size = new System.Drawing.Size(109, 24);
        this.interface2PortCombo.TabIndex = 1;
        this.interface2PortCombo.Tag = StringTable.Get(-1452979356);
        // 
        // interface2PortLabel
        // 
        this.interface2PortLabel.AutoSize = true;
        this.interface2PortLabel.Location = new System.Drawing.Point(16, 51);
        this.interface2PortLabel.Name = StringTable.Get(-1452980051);
        this.interface2PortLabel.Size = new System.Drawing.Size(69, 16);
        this.interface2PortLabel.TabIndex = 40;
        this.interface2PortLabel.Tag = StringTable.Get(-1452979356);
        this.interface2PortLabel.Text = StringTable.Get(-1452979389);
        // 
        // interface2TypeCombo
        // 
        this.interface2TypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface2TypeCombo.FormattingEnabled = true;
        this.interface2TypeCombo.Items.AddRange(new object[] { StringTable.Get(-1453022252), StringTable.Get(-1453022271), StringTable.Get(-1452979407), StringTable.Get(-1453022296), StringTable.Get(-1453022328), StringTable.Get(-1453023106), StringTable.Get(-1453023144), StringTable.Get(-1453023176) });
        this.interface2TypeCombo.Location = new System.Drawing.Point(156, 20);
        this.interface2TypeCombo.Name = StringTable.Get(-1452981768);
        this.interface2TypeCombo.Size = new System.Drawing.Size(239, 24);
        this.interface2TypeCombo.TabIndex = 0;
        this.interface2TypeCombo.Tag = StringTable.Get(-1452979568);
        this.interface2TypeCombo.SelectedIndexChanged += new System.EventHandler(this.interfaceTypeCombo_SelectedIndexChanged);
        // 
        // interface2SpeedLabel
        // 
        this.interface2SpeedLabel.AutoSize = true;
        this.interface2SpeedLabel.Location = new System.Drawing.Point(300, 51);
        this.interface2SpeedLabel.Name = StringTable.Get(-1452980065);
        this.interface2SpeedLabel.Size = new System.Drawing.Size(74, 16);
        this.interface2SpeedLabel.TabIndex = 42;
        this.interface2SpeedLabel.Tag = StringTable.Get(-1452979433);
        this.interface2SpeedLabel.Text = StringTable.Get(-1452979428);
        // 
        // interface2SpeedCombo
        // 
        this.interface2SpeedCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface2SpeedCombo.FormattingEnabled = true;
        this.interface2SpeedCombo.Items.AddRange(new object[] { StringTable.Get(-1452979213), StringTable.Get(-1452979208), StringTable.Get(-1452979228), StringTable.Get(-1452979248), StringTable.Get(-1452979236), StringTable.Get(-1452979249), StringTable.Get(-1452979270) });
        this.interface2SpeedCombo.Location = new System.Drawing.Point(426, 48);
        this.interface2SpeedCombo.Name = StringTable.Get(-1452980087);
        this.interface2SpeedCombo.Size = new System.Drawing.Size(85, 24);
        this.interface2SpeedCombo.TabIndex = 3;
        this.interface2SpeedCombo.Tag = StringTable.Get(-1452979433);
        // 
        // interface1Group
        // 
        this.interface1Group.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.interface1Group.Controls.Add(this.interface1TestButton);
        this.interface1Group.Controls.Add(this.interface1TypeLabel);
        this.interface1Group.Controls.Add(this.interface1PortCombo);
        this.interface1Group.Controls.Add(this.interface1PortLabel);
        this.interface1Group.Controls.Add(this.interface1TypeCombo);
        this.interface1Group.Controls.Add(this.interface1SpeedLabel);
        this.interface1Group.Controls.Add(this.interface1SpeedCombo);
        this.interface1Group.Location = new System.Drawing.Point(6, 9);
        this.interface1Group.Name = StringTable.Get(-1452979842);
        this.interface1Group.Size = new System.Drawing.Size(526, 80);
        this.interface1Group.TabIndex = 42;
        this.interface1Group.TabStop = false;
        this.interface1Group.Tag = StringTable.Get(-1452979858);
        this.interface1Group.Text = StringTable.Get(-1452979877);
        // 
        // interface1TestButton
        // 
        this.interface1TestButton.Location = new System.Drawing.Point(426, 18);
        this.interface1TestButton.Name = StringTable.Get(-1452979889);
        this.interface1TestButton.Size = new System.Drawing.Size(85, 27);
        this.interface1TestButton.TabIndex = 2;
        this.interface1TestButton.Tag = StringTable.Get(-1452979508);
        this.interface1TestButton.Text = StringTable.Get(-1452979527);
        this.interface1TestButton.UseVisualStyleBackColor = true;
        this.interface1TestButton.Click += new System.EventHandler(this.interface1TestButton_Click);
        // 
        // interface1TypeLabel
        // 
        this.interface1TypeLabel.AutoSize = true;
        this.interface1TypeLabel.Location = new System.Drawing.Point(16, 23);
        this.interface1TypeLabel.Name = StringTable.Get(-1452977314);
        this.interface1TypeLabel.Size = new System.Drawing.Size(88, 16);
        this.interface1TypeLabel.TabIndex = 41;
        this.interface1TypeLabel.Tag = StringTable.Get(-1452979568);
        this.interface1TypeLabel.Text = StringTable.Get(-1452979555);
        // 
        // interface1PortCombo
        // 
        this.interface1PortCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface1PortCombo.FormattingEnabled = true;
        this.interface1PortCombo.Location = new System.Drawing.Point(156, 48);
        this.interface1PortCombo.Name = StringTable.Get(-1452979906);
        this.interface1PortCombo.Size = new System.Drawing.Size(109, 24);
        this.interface1PortCombo.TabIndex = 1;
        this.interface1PortCombo.Tag = StringTable.Get(-1452979356);
        // 
        // interface1PortLabel
        // 
        this.interface1PortLabel.AutoSize = true;
        this.interface1PortLabel.Location = new System.Drawing.Point(16, 51);
        this.interface1PortLabel.Name = StringTable.Get(-1452977292);
        this.interface1PortLabel.Size = new System.Drawing.Size(69, 16);
        this.interface1PortLabel.TabIndex = 40;
        this.interface1PortLabel.Tag = StringTable.Get(-1452979356);
        this.interface1PortLabel.Text = StringTable.Get(-1452979389);
        // 
        // interface1TypeCombo
        // 
        this.interface1TypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface1TypeCombo.FormattingEnabled = true;
        this.interface1TypeCombo.Items.AddRange(new object[] { StringTable.Get(-1453022252), StringTable.Get(-1453022271), StringTable.Get(-1452979407), StringTable.Get(-1453022296), StringTable.Get(-1453022328), StringTable.Get(-1453023106), StringTable.Get(-1453023144), StringTable.Get(-1453023176) });
        this.interface1TypeCombo.Location = new System.Drawing.Point(156, 20);
        this.interface1TypeCombo.Name = StringTable.Get(-1452982010);
        this.interface1TypeCombo.Size = new System.Drawing.Size(239, 24);
        this.interface1TypeCombo.TabIndex = 0;
        this.interface1TypeCombo.Tag = StringTable.Get(-1452979568);
        this.interface1TypeCombo.SelectedIndexChanged += new System.EventHandler(this.interfaceTypeCombo_SelectedIndexChanged);
        // 
        // interface1SpeedLabel
        // 
        this.interface1SpeedLabel.AutoSize = true;
        this.interface1SpeedLabel.Location = new System.Drawing.Point(300, 51);
        this.interface1SpeedLabel.Name = StringTable.Get(-1452977236);
        this.interface1SpeedLabel.Size = new System.Drawing.Size(74, 16);
        this.interface1SpeedLabel.TabIndex = 42;
        this.interface1SpeedLabel.Tag = StringTable.Get(-1452979433);
        this.interface1SpeedLabel.Text = StringTable.Get(-1452979428);
        // 
        // interface1SpeedCombo
        // 
        this.interface1SpeedCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.interface1SpeedCombo.FormattingEnabled = true;
        this.interface1SpeedCombo.Items.AddRange(new object[] { StringTable.Get(-1452979213), StringTable.Get(-1452979208), StringTable.Get(-1452979228), StringTable.Get(-1452979248), StringTable.Get(-1452979236), StringTable.Get(-1452979249), StringTable.Get(-1452979270) });
        this.interface1SpeedCombo.Location = new System.Drawing.Point(426, 48);
        this.interface1SpeedCombo.Name = StringTable.Get(-1452979949);
        this.interface1SpeedCombo.Size = new System.Drawing.Size(85, 24);
        this.interface1SpeedCombo.TabIndex = 3;
        this.interface1SpeedCombo.Tag = StringTable.Get(-1452979433);
        // 
        // listAvailablePortsCheckBox
        // 
        this.listAvailablePortsCheckBox.AutoSize = true;
        this.listAvailablePortsCheckBox.Location = new System.Drawing.Point(9, 418);
        this.listAvailablePortsCheckBox.Name = StringTable.Get(-1452979967);
        this.listAvailablePortsCheckBox.Size = new System.Drawing.Size(183, 20);
        this.listAvailablePortsCheckBox.TabIndex = 0;
        this.listAvailablePortsCheckBox.Tag = StringTable.Get(-1452979715);
        this.listAvailablePortsCheckBox.Text = StringTable.Get(-1452979734);
        this.listAvailablePortsCheckBox.UseVisualStyleBackColor = true;
        this.listAvailablePortsCheckBox.CheckedChanged += new System.EventHandler(this.RefreshPortLists);
        // 
        // displayTab
        // 
        this.displayTab.Controls.Add(this.displayModeCombo);
        this.displayTab.Controls.Add(this.displayModeLabel);
        this.displayTab.Controls.Add(this.thirdFontButton);
        this.displayTab.Controls.Add(this.thirdFontSample);
        this.displayTab.Controls.Add(this.thirdFontLabel);
        this.displayTab.Controls.Add(this.secondFontButton);
        this.displayTab.Controls.Add(this.secondFontSample);
        this.displayTab.Controls.Add(this.secondFontLabel);
        this.displayTab.Controls.Add(this.firstFontButton);
        this.displayTab.Controls.Add(this.firstFontSample);
        this.displayTab.Controls.Add(this.firstFontLabel);
        this.displayTab.Controls.Add(this.highlightColorLabel);
        this.displayTab.Controls.Add(this.highlightColorPanel);
        this.displayTab.Controls.Add(this.backgroundColorLabel);
        this.displayTab.Controls.Add(this.backgroundColorPanel);
        this.displayTab.Controls.Add(this.colorPanel7);
        this.displayTab.Controls.Add(this.colorPanel6);
        this.displayTab.Controls.Add(this.colorPanel5);
        this.displayTab.Controls.Add(this.colorPanel4);
        this.displayTab.Controls.Add(this.colorPanel3);
        this.displayTab.Controls.Add(this.colorPanel2);
        this.displayTab.Controls.Add(this.colorPanel1);
        this.displayTab.Controls.Add(this.colorPanel0);
        this.displayTab.Controls.Add(this.colorsLabel);
        this.displayTab.Location = new System.Drawing.Point(4, 25);
        this.displayTab.Name = StringTable.Get(-1452979766);
        this.displayTab.Padding = new System.Windows.Forms.Padding(3);
        this.displayTab.Size = new System.Drawing.Size(538, 444);
        this.displayTab.TabIndex = 1;
        this.displayTab.Text = StringTable.Get(-1452979801);
        this.displayTab.UseVisualStyleBackColor = true;
        // 
        // displayModeCombo
        // 
        this.displayModeCombo.FormattingEnabled = true;
        this.displayModeCombo.Items.AddRange(new object[] { StringTable.Get(-1452517394), StringTable.Get(-1452981217), StringTable.Get(-1452975646), StringTable.Get(-1452981241) });
        this.displayModeCombo.Location = new System.Drawing.Point(226, 212);
        this.displayModeCombo.Name = StringTable.Get(-1452979821);
        this.displayModeCombo.Size = new System.Drawing.Size(66, 24);
        this.displayModeCombo.TabIndex = 3;
        // 
        // displayModeLabel
        // 
        this.displayModeLabel.AutoSize = true;
        this.displayModeLabel.Location = new System.Drawing.Point(20, 215);
        this.displayModeLabel.Name = StringTable.Get(-1452979835);
        this.displayModeLabel.Size = new System.Drawing.Size(98, 16);
        this.displayModeLabel.TabIndex = 17;
        this.displayModeLabel.Tag = StringTable.Get(-1452968329);
        this.displayModeLabel.Text = StringTable.Get(-1452968324);
        // 
        // thirdFontButton
        // 
        this.thirdFontButton.Location = new System.Drawing.Point(423, 174);
        this.thirdFontButton.Name = StringTable.Get(-1452968361);
        this.thirdFontButton.Size = new System.Drawing.Size(84, 27);
        this.thirdFontButton.TabIndex = 2;
        this.thirdFontButton.Tag = StringTable.Get(-1452979045);
        this.thirdFontButton.Text = StringTable.Get(-1452979072);
        this.thirdFontButton.UseVisualStyleBackColor = true;
        this.thirdFontButton.Click += new System.EventHandler(this.thirdFontButton_Click);
        // 
        // thirdFontSample
        // 
        this.thirdFontSample.AutoSize = true;
        this.thirdFontSample.Location = new System.Drawing.Point(226, 179);
        this.thirdFontSample.Name = StringTable.Get(-1452968374);
        this.thirdFontSample.Size = new System.Drawing.Size(59, 16);
        this.thirdFontSample.TabIndex = 15;
        this.thirdFontSample.Text = StringTable.Get(-1452978819);
        // 
        // thirdFontLabel
        // 
        this.thirdFontLabel.AutoSize = true;
        this.thirdFontLabel.Location = new System.Drawing.Point(20, 179);
        this.thirdFontLabel.Name = StringTable.Get(-1452968394);
        this.thirdFontLabel.Size = new System.Drawing.Size(100, 16);
        this.thirdFontLabel.TabIndex = 14;
        this.thirdFontLabel.Tag = StringTable.Get(-1452968416);
        this.thirdFontLabel.Text = StringTable.Get(-1452968403);
        // 
        // secondFontButton
        // 
        this.secondFontButton.Location = new System.Drawing.Point(423, 141);
        this.secondFontButton.Name = StringTable.Get(-1452968448);
        this.secondFontButton.Size = new System.Drawing.Size(84, 27);
        this.secondFontButton.TabIndex = 1;
        this.secondFontButton.Tag = StringTable.Get(-1452979045);
        this.secondFontButton.Text = StringTable.Get(-1452979072);
        this.secondFontButton.UseVisualStyleBackColor = true;
        this.secondFontButton.Click += new System.EventHandler(this.secondFontButton_Click);
        // 
        // secondFontSample
        // 
        this.secondFontSample.AutoSize = true;
        this.secondFontSample.Location = new System.Drawing.Point(226, 146);
        this.secondFontSample.Name = StringTable.Get(-1452968197);
        this.secondFontSample.Size = new System.Drawing.Size(59, 16);
        this.secondFontSample.TabIndex = 12;
        this.secondFontSample.Text = StringTable.Get(-1452978819);
        // 
        // secondFontLabel
        // 
        this.secondFontLabel.AutoSize = true;
        this.secondFontLabel.Location = new System.Drawing.Point(20, 146);
        this.secondFontLabel.Name = StringTable.Get(-1452968217);
        this.secondFontLabel.Size = new System.Drawing.Size(74, 16);
        this.secondFontLabel.TabIndex = 11;
        this.secondFontLabel.Tag = StringTable.Get(-1452968238);
        this.secondFontLabel.Text = StringTable.Get(-1452968225);
        // 
        // firstFontButton
        // 
        this.firstFontButton.Location = new System.Drawing.Point(423, 108);
        this.firstFontButton.Name = StringTable.Get(-1452968243);
        this.firstFontButton.Size = new System.Drawing.Size(84, 27);
        this.firstFontButton.TabIndex = 0;
        this.firstFontButton.Tag = StringTable.Get(-1452979045);
        this.firstFontButton.Text = StringTable.Get(-1452979072);
        this.firstFontButton.UseVisualStyleBackColor = true;
        this.firstFontButton.Click += new System.EventHandler(this.firstFontButton_Click);
        // 
        // firstFontSample
        // 
        this.firstFontSample.AutoSize = true;
        this.firstFontSample.Location = new System.Drawing.Point(226, 113);
        this.firstFontSample.Name = StringTable.Get(-1452968288);
        this.firstFontSample.Size = new System.Drawing.Size(59, 16);
        this.firstFontSample.TabIndex = 9;
        this.firstFontSample.Text = StringTable.Get(-1452978819);
        // 
        // firstFontLabel
        // 
        this.firstFontLabel.AutoSize = true;
        this.firstFontLabel.Location = new System.Drawing.Point(20, 113);
        this.firstFontLabel.Name = StringTable.Get(-1452968276);
        this.firstFontLabel.Size = new System.Drawing.Size(75, 16);
        this.firstFontLabel.TabIndex = 8;
        this.firstFontLabel.Tag = StringTable.Get(-1452968289);
        this.firstFontLabel.Text = StringTable.Get(-1452968316);
        // 
        // highlightColorLabel
        // 
        this.highlightColorLabel.AutoSize = true;
        this.highlightColorLabel.Location = new System.Drawing.Point(20, 82);
        this.highlightColorLabel.Name = StringTable.Get(-1452968070);
        this.highlightColorLabel.Size = new System.Drawing.Size(68, 16);
        this.highlightColorLabel.TabIndex = 7;
        this.highlightColorLabel.Tag = StringTable.Get(-1452968092);
        this.highlightColorLabel.Text = StringTable.Get(-1452968111);
        // 
        // highlightColorPanel
        // 
        this.highlightColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.highlightColorPanel.Location = new System.Drawing.Point(226, 80);
        this.highlightColorPanel.Name = StringTable.Get(-1452968128);
        this.highlightColorPanel.Size = new System.Drawing.Size(30, 24);
        this.highlightColorPanel.TabIndex = 6;
        this.highlightColorPanel.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // backgroundColorLabel
        // 
        this.backgroundColorLabel.AutoSize = true;
        this.backgroundColorLabel.Location = new System.Drawing.Point(20, 52);
        this.backgroundColorLabel.Name = StringTable.Get(-1452968142);
        this.backgroundColorLabel.Size = new System.Drawing.Size(116, 16);
        this.backgroundColorLabel.TabIndex = 5;
        this.backgroundColorLabel.Tag = StringTable.Get(-1452968132);
        this.backgroundColorLabel.Text = StringTable.Get(-1452968151);
        // 
        // backgroundColorPanel
        // 
        this.backgroundColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.backgroundColorPanel.Location = new System.Drawing.Point(226, 50);
        this.backgroundColorPanel.Name = StringTable.Get(-1452968190);
        this.backgroundColorPanel.Size = new System.Drawing.Size(30, 24);
        this.backgroundColorPanel.TabIndex = 4;
        this.backgroundColorPanel.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel7
        // 
        this.colorPanel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel7.Location = new System.Drawing.Point(477, 20);
        this.colorPanel7.Name = StringTable.Get(-1452968180);
        this.colorPanel7.Size = new System.Drawing.Size(30, 24);
        this.colorPanel7.TabIndex = 4;
        this.colorPanel7.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel6
        // 
        this.colorPanel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel6.Location = new System.Drawing.Point(442, 20);
        this.colorPanel6.Name = StringTable.Get(-1452967939);
        this.colorPanel6.Size = new System.Drawing.Size(30, 24);
        this.colorPanel6.TabIndex = 4;
        this.colorPanel6.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel5
        // 
        this.colorPanel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel5.Location = new System.Drawing.Point(406, 20);
        this.colorPanel5.Name = StringTable.Get(-1452967954);
        this.colorPanel5.Size = new System.Drawing.Size(30, 24);
        this.colorPanel5.TabIndex = 4;
        this.colorPanel5.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel4
        // 
        this.colorPanel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel4.Location = new System.Drawing.Point(370, 20);
        this.colorPanel4.Name = StringTable.Get(-1452967969);
        this.colorPanel4.Size = new System.Drawing.Size(30, 24);
        this.colorPanel4.TabIndex = 4;
        this.colorPanel4.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel3
        // 
        this.colorPanel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel3.Location = new System.Drawing.Point(334, 20);
        this.colorPanel3.Name = StringTable.Get(-1452967992);
        this.colorPanel3.Size = new System.Drawing.Size(30, 24);
        this.colorPanel3.TabIndex = 4;
        this.colorPanel3.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel2
        // 
        this.colorPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel2.Location = new System.Drawing.Point(298, 20);
        this.colorPanel2.Name = StringTable.Get(-1452968007);
        this.colorPanel2.Size = new System.Drawing.Size(30, 24);
        this.colorPanel2.TabIndex = 4;
        this.colorPanel2.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel1
        // 
        this.colorPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel1.Location = new System.Drawing.Point(262, 20);
        this.colorPanel1.Name = StringTable.Get(-1452968022);
        this.colorPanel1.Size = new System.Drawing.Size(30, 24);
        this.colorPanel1.TabIndex = 4;
        this.colorPanel1.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorPanel0
        // 
        this.colorPanel0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.colorPanel0.Location = new System.Drawing.Point(226, 20);
        this.colorPanel0.Name = StringTable.Get(-1452968037);
        this.colorPanel0.Size = new System.Drawing.Size(30, 24);
        this.colorPanel0.TabIndex = 3;
        this.colorPanel0.Click += new System.EventHandler(this.colorPanel_Click);
        // 
        // colorsLabel
        // 
        this.colorsLabel.AutoSize = true;
        this.colorsLabel.Location = new System.Drawing.Point(20, 24);
        this.colorsLabel.Name = StringTable.Get(-1452968060);
        this.colorsLabel.Size = new System.Drawing.Size(113, 16);
        this.colorsLabel.TabIndex = 2;
        this.colorsLabel.Tag = StringTable.Get(-1452968842);
        this.colorsLabel.Text = StringTable.Get(-1452968861);
        // 
        // toolTip
        // 
        this.toolTip.AutoPopDelay = 20000;
        this.toolTip.InitialDelay = 500;
        this.toolTip.IsBalloon = true;
        this.toolTip.ReshowDelay = 100;
        // 
        // SettingsDialog
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(570, 525);
        this.Controls.Add(this.tabControl);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.okButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = StringTable.Get(-1452968876);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringTable.Get(-1452968887);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsDialog_FormClosing);
        tabControl.ResumeLayout(false);
        generalTab.ResumeLayout(false);
        identificationGroup.ResumeLayout(false);
        identificationGroup.PerformLayout();
        generalGroup.ResumeLayout(false);
        generalGroup.PerformLayout();
        interfacesTab.ResumeLayout(false);
        interfacesTab.PerformLayout();
        monitorGroup.ResumeLayout(false);
        monitorGroup.PerformLayout();
        interface4Group.ResumeLayout(false);
        interface4Group.PerformLayout();
        interface3Group.ResumeLayout(false);
        interface3Group.PerformLayout();
        interface2Group.ResumeLayout(false);
        interface2Group.PerformLayout();
        interface1Group.ResumeLayout(false);
        interface1Group.PerformLayout();
        displayTab.ResumeLayout(false);
        displayTab.PerformLayout();
        this.ResumeLayout(false);
    } // end method
} // end class
