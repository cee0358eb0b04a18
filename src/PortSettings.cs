using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;

/// <summary>
/// Every stored setting of the program: the current connection, the four adapter slots, the
/// options and fonts of the settings dialog, the ten stored values, the code lists and the
/// licence identity. The values live in a settings file beside the program, one key=value line
/// each. LoadSettings, LoadLayout and LoadFonts read it, and a missing file or key keeps the
/// default. SaveSettings, SaveWindow, SaveRecent and SaveSettingsAndWindow write it.
/// </summary>
internal static class PortSettings
{
    /// <summary>
    /// Interface type names; the index is the type id stored per slot (the items of the settings
    /// dialog's type combos, in order).
    /// </summary>
    public static readonly string[] InterfaceTypeNames = new string[]
    {
        StringTable.Get(-1453022252), StringTable.Get(-1453022271), StringTable.Get(-1452979407), StringTable.Get(-1453022296),
        StringTable.Get(-1453022328), StringTable.Get(-1453023106), StringTable.Get(-1453023144), StringTable.Get(-1453023176)
    };

    // The program's folder until MainForm sets it; the log opens there before that.
    private static string startupPath = AppDomain.CurrentDomain.BaseDirectory;
    private static string executablePath = string.Empty;
    // The keys of the file as the running Load or Save method read it, so that a save keeps
    // the keys of the other groups.
    private static Dictionary<string, string> stored = new Dictionary<string, string>();

    // Current connection: the slot copied in by DeviceProbe2.ScanPorts, kept as the working one.
    private static int currentKind = 0;
    private static string currentPort = DefaultPort();
    private static int currentBaud = DefaultSpeed();
    private static bool fastSend = false;
    private static bool slowLink = false;

    private static int[] slotKinds = new int[4];
    private static string[] slotPorts = new string[] { DefaultPort(), DefaultPort(), DefaultPort(), DefaultPort() };
    private static int[] slotBauds = new int[] { DefaultSpeed(), DefaultSpeed(), DefaultSpeed(), DefaultSpeed() };

    private static bool listAvailablePorts = false;
    private static int monitorMode = 0;
    private static bool monitorOption = false;
    private static bool firstOption = false;
    private static int refreshRate = 0;
    private static bool secondOption = false;
    private static string identification = StringTable.Get(-1453022862);
    private static string firstIdentifier = string.Empty;
    private static string secondIdentifier = string.Empty;
    private static string language = null;
    private static string secondaryLanguage = null;

    private static string serial = string.Empty;
    private static string deactivationCode = string.Empty;
    private static string deviceData = string.Empty;

    private static Color[] colours = DefaultColours();
    private static Color backgroundColour = Color.White;
    private static Color highlightColour = Color.Yellow;
    private static Color secondFontColour = Color.Black;
    private static int displayMode = ParseInt(StringTable.Get(-1452517394), 0);

    // Fonts are made on first use, so nothing here needs GDI+ before a font is asked for.
    private static Font upperFont = null;
    private static Font lowerFont = null;
    private static Font firstFont = null;
    private static Font secondFont = null;
    private static Font thirdFont = null;

    private static string[] values = new string[] { "", "", "", "", "", "", "", "", "", "" };
    private static int[][] codeLists = new int[10][];
    private static int lastRowId = 0;
    private static string filterText = string.Empty;

    #region Paths and file

    public static void SetStartupPath(string path)
    {
        startupPath = path;
    }

    public static void SetExecutablePath(string path)
    {
        executablePath = path;
    }

    public static string GetStartupPath()
    {
        return startupPath;
    }

    /// <summary>Data folder (ProductCatalog files, the logged file list): the program's folder.</summary>
    public static string GetDataFolder()
    {
        return startupPath;
    }

    /// <summary>The settings file beside the program; its name is MainForm's settingsFile.</summary>
    private static string SettingsFile()
    {
        return Path.Combine(startupPath, ResourceStrings2.Get(2500));
    }

    /// <summary>Reads the file into stored; no file gives no keys.</summary>
    private static void Read()
    {
        stored = new Dictionary<string, string>();
        if (File.Exists(SettingsFile()))
        {
            foreach (string line in File.ReadAllLines(SettingsFile()))
            {
                int at = line.IndexOf('=');
                if (at > 0)
                {
                    stored[line.Substring(0, at)] = Unescape(line.Substring(at + 1));
                }
            }
        }
    }

    private static void Write()
    {
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in stored)
        {
            lines.Add(pair.Key + "=" + Escape(pair.Value));
        }
        File.WriteAllLines(SettingsFile(), lines.ToArray());
    }

    private static string Escape(string text)
    {
        return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    private static string Unescape(string text)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\\' && i + 1 < text.Length)
            {
                i++;
                result.Append(text[i] == 'r' ? '\r' : text[i] == 'n' ? '\n' : text[i]);
            }
            else
            {
                result.Append(text[i]);
            }
        }
        return result.ToString();
    }

    private static string Text(string key, string fallback)
    {
        string text;
        return stored.TryGetValue(key, out text) ? text : fallback;
    }

    private static int Number(string key, int fallback)
    {
        return ParseInt(Text(key, null), fallback);
    }

    private static bool Flag(string key, bool fallback)
    {
        bool flag;
        return bool.TryParse(Text(key, null), out flag) ? flag : fallback;
    }

    private static Color Colour(string key, Color fallback)
    {
        string text = Text(key, null);
        return text == null ? fallback : (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(text);
    }

    private static Font FontValue(string key, Font fallback)
    {
        string text = Text(key, null);
        return text == null ? fallback : (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text);
    }

    private static void Put(string key, object value)
    {
        stored[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static void PutColour(string key, Color value)
    {
        stored[key] = TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(value);
    }

    private static void PutFont(string key, Font value)
    {
        stored[key] = TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(value);
    }

    private static int ParseInt(string text, int fallback)
    {
        int number;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : fallback;
    }

    /// <summary>The first port the settings dialog lists (port prefix + 1).</summary>
    private static string DefaultPort()
    {
        return StringTable.Get(-1452975074) + 1;
    }

    /// <summary>
    /// The speed item the settings dialog picks for most types (entry 4), so that
    /// GetSlotBaudRate(i) + "" selects an item. 115200 (DeviceProbe2.LoadPortSettings) when that
    /// item is not a number.
    /// </summary>
    private static int DefaultSpeed()
    {
        return ParseInt(StringTable.Get(-1452979236), 115200);
    }

    private static Color[] DefaultColours()
    {
        return new Color[] { Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Purple, Color.DarkCyan, Color.Brown, Color.Black };
    }

    private static Font DefaultFont(float size, FontStyle style)
    {
        return new Font(FontFamily.GenericSansSerif, size, style);
    }

    #endregion Paths and file

    #region Load and save

    /// <summary>Connection, slots, options, languages and licence identity.</summary>
    public static void LoadSettings()
    {
        Read();
        for (int i = 0; i < 4; i++)
        {
            slotKinds[i] = Number("SlotType" + i, 0);
            slotPorts[i] = Text("SlotPort" + i, DefaultPort());
            slotBauds[i] = Number("SlotSpeed" + i, DefaultSpeed());
        }
        // The working connection of the last run; the first slot when there is none.
        currentKind = Number("Type", slotKinds[0]);
        currentPort = Text("Port", slotPorts[0]);
        currentBaud = Number("Speed", slotBauds[0]);
        fastSend = Flag("FastSend", false);
        slowLink = Flag("SlowLink", false);
        listAvailablePorts = Flag("ListAvailablePorts", false);
        monitorMode = Number("MonitorMode", 0);
        monitorOption = Flag("MonitorOption", false);
        firstOption = Flag("FirstOption", false);
        refreshRate = Number("RefreshRate", 0);
        secondOption = Flag("SecondOption", false);
        identification = Text("Identification", StringTable.Get(-1453022862));
        firstIdentifier = Text("FirstIdentifier", string.Empty);
        secondIdentifier = Text("SecondIdentifier", string.Empty);
        language = Text("Language", null);
        secondaryLanguage = Text("SecondaryLanguage", null);
        serial = Text("Serial", string.Empty);
        deactivationCode = Text("DeactivationCode", string.Empty);
        // The stored values and code lists are the "recent" group, written by SaveRecent.
        for (int i = 0; i < 10; i++)
        {
            values[i] = Text("Value" + i, string.Empty);
            string codes = Text("Codes" + i, null);
            codeLists[i] = codes == null ? null : Array.ConvertAll(codes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), c => ParseInt(c, 0));
        }
        lastRowId = Number("LastRow", 0);
        filterText = Text("Filter", string.Empty);
    }

    /// <summary>Colours and display mode.</summary>
    public static void LoadLayout()
    {
        Read();
        Color[] defaults = DefaultColours();
        for (int i = 0; i < colours.Length; i++)
        {
            colours[i] = Colour("Colour" + i, defaults[i]);
        }
        backgroundColour = Colour("Background", Color.White);
        highlightColour = Colour("Highlight", Color.Yellow);
        secondFontColour = Colour("SecondFontColour", Color.Black);
        displayMode = Number("DisplayMode", ParseInt(StringTable.Get(-1452517394), 0));
    }

    /// <summary>The five fonts; a font that is not stored is made on first use.</summary>
    public static void LoadFonts()
    {
        Read();
        upperFont = FontValue("UpperFont", null);
        lowerFont = FontValue("LowerFont", null);
        firstFont = FontValue("FirstFont", null);
        secondFont = FontValue("SecondFont", null);
        thirdFont = FontValue("ThirdFont", null);
    }

    public static void SaveSettings()
    {
        Read();
        for (int i = 0; i < 4; i++)
        {
            Put("SlotType" + i, slotKinds[i]);
            Put("SlotPort" + i, slotPorts[i]);
            Put("SlotSpeed" + i, slotBauds[i]);
        }
        Put("Type", currentKind);
        Put("Port", currentPort);
        Put("Speed", currentBaud);
        Put("FastSend", fastSend);
        Put("SlowLink", slowLink);
        Put("ListAvailablePorts", listAvailablePorts);
        Put("MonitorMode", monitorMode);
        Put("MonitorOption", monitorOption);
        Put("FirstOption", firstOption);
        Put("RefreshRate", refreshRate);
        Put("SecondOption", secondOption);
        Put("Identification", identification);
        Put("FirstIdentifier", firstIdentifier);
        Put("SecondIdentifier", secondIdentifier);
        Put("Language", GetLanguage());
        Put("SecondaryLanguage", GetSecondaryLanguage());
        Put("Serial", serial);
        Put("DeactivationCode", deactivationCode);
        Write();
    }

    /// <summary>Colours, display mode and fonts.</summary>
    public static void SaveWindow()
    {
        Read();
        for (int i = 0; i < colours.Length; i++)
        {
            PutColour("Colour" + i, colours[i]);
        }
        PutColour("Background", backgroundColour);
        PutColour("Highlight", highlightColour);
        PutColour("SecondFontColour", secondFontColour);
        Put("DisplayMode", displayMode);
        PutFont("UpperFont", GetUiFont());
        PutFont("LowerFont", GetGridFont());
        PutFont("FirstFont", GetFirstFont());
        PutFont("SecondFont", GetSecondFont());
        PutFont("ThirdFont", GetThirdFont());
        Write();
    }

    /// <summary>The ten stored values, the code lists, the last row and the filter text.</summary>
    public static void SaveRecent()
    {
        Read();
        for (int i = 0; i < 10; i++)
        {
            Put("Value" + i, values[i]);
            Put("Codes" + i, string.Join(",", Array.ConvertAll(GetCodeList(i), c => c.ToString(CultureInfo.InvariantCulture))));
        }
        Put("LastRow", lastRowId);
        Put("Filter", filterText);
        Write();
    }

    /// <summary>Commit of the settings dialog: it changes both the settings and the layout group.</summary>
    public static void SaveSettingsAndWindow()
    {
        SaveSettings();
        SaveWindow();
    }

    #endregion Load and save

    #region Current connection

    public static string GetPortName()
    {
        return currentPort;
    }

    public static void SetPortName(string port)
    {
        currentPort = port;
    }

    public static int GetBaudRate()
    {
        return currentBaud;
    }

    public static void SetBaudRate(int baud)
    {
        currentBaud = baud;
    }

    public static int GetInterfaceType()
    {
        return currentKind;
    }

    public static void SetInterfaceType(int kind)
    {
        currentKind = kind;
    }

    /// <summary>
    /// Long read timeouts (5000/2000 ms instead of 3000/1000-1500) and extra pauses: interface
    /// type 3, where SerialDeviceSession2 tests GetInterfaceType() == 3 for the same timeouts.
    /// </summary>
    public static bool UseLongTimeouts()
    {
        return GetInterfaceType() == 3;
    }

    /// <summary>SerialLink's test, inverted: not fast gives the long timeouts of UseLongTimeouts().</summary>
    public static bool IsFastInterface()
    {
        return !UseLongTimeouts();
    }

    /// <summary>Send bytes without waiting for each echo (PortSession); stored, off by default.</summary>
    public static bool IsFastSendEnabled()
    {
        return fastSend;
    }

    /// <summary>Two more seconds per probe (ProgressLogForm); stored, off by default.</summary>
    public static bool IsSlowLink()
    {
        return slowLink;
    }

    #endregion Current connection

    #region Adapter slots

    public static int GetSlotType(int slot)
    {
        return slotKinds[slot];
    }

    public static void SetSlotType(int slot, int kind)
    {
        slotKinds[slot] = kind;
    }

    public static string GetSlotPort(int slot)
    {
        return slotPorts[slot];
    }

    public static void SetSlotPort(int slot, string port)
    {
        slotPorts[slot] = port;
    }

    public static int GetSlotBaudRate(int slot)
    {
        return slotBauds[slot];
    }

    public static void SetSlotBaudRate(int slot, int baud)
    {
        slotBauds[slot] = baud;
    }

    /// <summary>Adapter device data text (DeviceProbe2.CheckDevice); kept for this run only.</summary>
    public static void SetDeviceData(string text)
    {
        deviceData = text;
    }

    #endregion Adapter slots

    #region Options of the settings dialog

    public static bool GetListAvailablePorts()
    {
        return listAvailablePorts;
    }

    public static void SetListAvailablePorts(bool value)
    {
        listAvailablePorts = value;
    }

    public static int GetMonitorMode()
    {
        return monitorMode;
    }

    public static void amr(int index)
    {
        monitorMode = index;
    }

    public static bool GetMonitorOption()
    {
        return monitorOption;
    }

    public static void SetMonitorOption(bool value)
    {
        monitorOption = value;
    }

    public static bool GetFirstOption()
    {
        return firstOption;
    }

    public static void SetFirstOption(bool value)
    {
        firstOption = value;
    }

    public static int GetRefreshRate()
    {
        return refreshRate;
    }

    public static void SetRefreshRate(int index)
    {
        refreshRate = index;
    }

    public static bool GetSecondOption()
    {
        return secondOption;
    }

    public static void SetSecondOption(bool value)
    {
        secondOption = value;
    }

    public static string GetIdentification()
    {
        return identification;
    }

    public static void SetIdentification(string value)
    {
        identification = value;
    }

    public static string GetFirstIdentifier()
    {
        return firstIdentifier;
    }

    public static void SetFirstIdentifier(string value)
    {
        firstIdentifier = value;
    }

    public static string GetSecondIdentifier()
    {
        return secondIdentifier;
    }

    public static void SetSecondIdentifier(string value)
    {
        secondIdentifier = value;
    }

    /// <summary>UI language; the first of Localizer.UiLanguages() until one is stored.</summary>
    public static string GetLanguage()
    {
        if (language == null)
        {
            language = Localizer.UiLanguages()[0];
        }
        return language;
    }

    public static void SetLanguage(string value)
    {
        language = value;
    }

    /// <summary>Secondary language; the first of Localizer.CatalogueLanguages() until one is stored.</summary>
    public static string GetSecondaryLanguage()
    {
        if (secondaryLanguage == null)
        {
            secondaryLanguage = Localizer.CatalogueLanguages()[0];
        }
        return secondaryLanguage;
    }

    public static void SetSecondaryLanguage(string value)
    {
        secondaryLanguage = value;
    }

    #endregion Options of the settings dialog

    #region Colours and fonts

    /// <summary>Colour of source i; more than eight sources reuse the colours in turn.</summary>
    public static Color GetColour(int index)
    {
        return colours[index % colours.Length];
    }

    public static void SetColour(int index, Color colour)
    {
        colours[index] = colour;
    }

    public static Color GetBackgroundColour()
    {
        return backgroundColour;
    }

    public static void SetBackgroundColour(Color colour)
    {
        backgroundColour = colour;
    }

    public static Color GetHighlightColour()
    {
        return highlightColour;
    }

    public static void SetHighlightColour(Color colour)
    {
        highlightColour = colour;
    }

    public static Color GetSecondFontColour()
    {
        return secondFontColour;
    }

    public static void SetSecondFontColour(Color colour)
    {
        secondFontColour = colour;
    }

    public static int GetDisplayMode()
    {
        return displayMode;
    }

    public static void SetDisplayMode(int mode)
    {
        displayMode = mode;
    }

    /// <summary>Upper font of the General tab: the font of buttons, check boxes, combos and tabs.</summary>
    public static Font GetUiFont()
    {
        if (upperFont == null)
        {
            upperFont = DefaultFont(13.8f, FontStyle.Bold);
        }
        return upperFont;
    }

    public static void SetUiFont(Font font)
    {
        upperFont = font;
    }

    /// <summary>Lower font of the General tab: the font of the grid rows.</summary>
    public static Font GetGridFont()
    {
        if (lowerFont == null)
        {
            lowerFont = DefaultFont(16.2f, FontStyle.Bold);
        }
        return lowerFont;
    }

    public static void SetGridFont(Font font)
    {
        lowerFont = font;
    }

    public static Font GetFirstFont()
    {
        if (firstFont == null)
        {
            firstFont = DefaultFont(8.25f, FontStyle.Regular);
        }
        return firstFont;
    }

    public static void SetFirstFont(Font font)
    {
        firstFont = font;
    }

    public static Font GetSecondFont()
    {
        if (secondFont == null)
        {
            secondFont = DefaultFont(8.25f, FontStyle.Regular);
        }
        return secondFont;
    }

    public static void SetSecondFont(Font font)
    {
        secondFont = font;
    }

    public static Font GetThirdFont()
    {
        if (thirdFont == null)
        {
            thirdFont = DefaultFont(8.25f, FontStyle.Regular);
        }
        return thirdFont;
    }

    public static void SetThirdFont(Font font)
    {
        thirdFont = font;
    }

    #endregion Colours and fonts

    #region Stored values, code lists, row and filter

    public static string ReadValue(int index)
    {
        return values[index];
    }

    public static void WriteValue(int index, string value)
    {
        values[index] = value;
    }

    /// <summary>Code list (DeviceEntry indexes) of preset slot 0..9; empty until one is stored.</summary>
    public static int[] GetCodeList(int slot)
    {
        return codeLists[slot] ?? new int[0];
    }

    public static void SetCodeList(int slot, int[] codes)
    {
        codeLists[slot] = codes;
    }

    /// <summary>Row id SelectRowById restores.</summary>
    public static int GetLastRowId()
    {
        return lastRowId;
    }

    /// <summary>Text filter of category 4; it comes from the settings file only.</summary>
    public static string GetFilterText()
    {
        return filterText;
    }

    /// <summary>
    /// Opens a web address in the browser (the settings dialog's Help button). Not the setter of
    /// GetFilterText(): the help address is no filter text.
    /// </summary>
    public static void OpenWebAddress(string address)
    {
        Process.Start(address);
    }

    #endregion Stored values, code lists, row and filter

    #region Licence identity

    public static string cka()
    {
        return serial;
    }

    public static string GetSerial()
    {
        return cka();
    }

    public static void amq(string value)
    {
        serial = value;
    }

    public static string amr()
    {
        return deactivationCode;
    }

    /// <summary>
    /// The code MainForm.ConfirmExit compares before and after the activation dialog. GetSerial is
    /// the serial in the same naming family, so this is the other stored licence code.
    /// </summary>
    public static string GetActivationCode()
    {
        return amr();
    }

    public static void amr(string value)
    {
        deactivationCode = value;
    }

    /// <summary>
    /// Licence owner label and number compared with a configuration file's marker row. They come
    /// from licence data this code never receives, so they stay empty and 0 and never equal the
    /// values that skip the comparison; nothing in the settings file can set them.
    /// </summary>
    public static string anc()
    {
        return string.Empty;
    }

    public static int cjy()
    {
        return 0;
    }

    /// <summary>Licence flag that adds 3 to the marker-row count; counted unless known otherwise.</summary>
    public static bool cla()
    {
        return true;
    }

    /// <summary>The notice for copies that are not activated is always shown.</summary>
    public static bool NoticeEnabled()
    {
        return true;
    }

    #endregion Licence identity
}
