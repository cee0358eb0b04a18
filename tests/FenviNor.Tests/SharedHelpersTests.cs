using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class SharedHelpersTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "t3-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

    public SharedHelpersTests()
    {
        Directory.CreateDirectory(dir);
        PortSettings.SetStartupPath(dir);
        Logger.Close();
    }

    public void Dispose()
    {
        // Closed before the delete, as the log file lies in this folder.
        Logger.Close();
        Directory.Delete(dir, true);
        // No settings file there any more: the defaults again for the tests that follow.
        LoadAll();
    }

    [Fact]
    public void SettingsAreSavedAndReadBackAndAMissingFileGivesDefaults()
    {
        PortSettings.SetSlotType(1, 5);
        PortSettings.SetSlotPort(1, "PORT7");
        PortSettings.SetSlotBaudRate(1, 9600);
        PortSettings.amq("SERIAL-1");
        PortSettings.SetColour(2, Color.Navy);
        PortSettings.SetFirstFont(new Font(FontFamily.GenericSerif, 11f, FontStyle.Italic));
        PortSettings.WriteValue(3, "log 3");
        PortSettings.SetCodeList(4, new[] { 7, 9 });
        // As MainForm.HandleFormClosing saves them.
        PortSettings.SaveSettings();
        PortSettings.SaveWindow();
        PortSettings.SaveRecent();

        // A folder with no settings file: every value read back is a default.
        string empty = Path.Combine(dir, "empty");
        Directory.CreateDirectory(empty);
        PortSettings.SetStartupPath(empty);
        LoadAll();
        Assert.Equal(0, PortSettings.GetSlotType(1));
        Assert.Equal(string.Empty, PortSettings.cka());
        Assert.Equal(Color.Green, PortSettings.GetColour(2));
        Assert.Equal(8.25f, PortSettings.GetFirstFont().Size);
        Assert.Equal(string.Empty, PortSettings.ReadValue(3));
        Assert.Empty(PortSettings.GetCodeList(4));

        // Back in the first folder, the file saved above is read again.
        PortSettings.SetStartupPath(dir);
        LoadAll();
        Assert.Equal(5, PortSettings.GetSlotType(1));
        Assert.Equal("PORT7", PortSettings.GetSlotPort(1));
        Assert.Equal(9600, PortSettings.GetSlotBaudRate(1));
        Assert.Equal("SERIAL-1", PortSettings.GetSerial());
        // Compared as ARGB: a colour read back is not Equal to the named Color.Navy even when the
        // value is the same.
        Assert.Equal(Color.Navy.ToArgb(), PortSettings.GetColour(2).ToArgb());
        Assert.Equal(11f, PortSettings.GetFirstFont().Size);
        Assert.Equal(FontStyle.Italic, PortSettings.GetFirstFont().Style);
        Assert.Equal("log 3", PortSettings.ReadValue(3));
        Assert.Equal(new[] { 7, 9 }, PortSettings.GetCodeList(4));
    }

    private static void LoadAll()
    {
        // As MainForm.HandleFormShown loads them.
        PortSettings.LoadSettings();
        PortSettings.LoadLayout();
        PortSettings.LoadFonts();
    }

    [Fact]
    public void ALogLineGoesToTheLogFileAndTheLogText()
    {
        Logger.Write("line from the test", 1);
        Logger.Commit();
        string path = Path.Combine(dir, ResourceStrings2.Get(2501));
        // FileShare.ReadWrite lets this reader open the file while the logger, closed only further
        // down, may still hold it for writing.
        using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            Assert.Matches(@"\d+ 1 line from the test", reader.ReadToEnd());
        }
        Assert.Matches(@"\d+ 1 line from the test", Logger.GetText());

        // Clear empties the log text only; the file still holds the line after Close.
        Logger.Clear();
        Assert.DoesNotContain("line from the test", Logger.GetText());
        Logger.Close();
        Assert.Contains("line from the test", File.ReadAllText(path));
    }

    [Fact]
    public void HexGoesBothWays()
    {
        byte[] data = { 0x00, 0x1F, 0xA5, 0xFF };
        string hex = ByteFormatter.ToHex(data);
        // The text under that key is removed before comparing; what is left is two upper-case
        // digits per byte, so 0x1F gives 1F.
        Assert.Equal("001FA5FF", hex.Replace(StringTable.Get(-1452517520), string.Empty));
        Assert.Equal(data, ByteFormatter.FromHex(hex));
        Assert.Equal(data, ByteFormatter.FromHex("001fa5ff"));
        Assert.Equal("0A", ByteFormatter.ToHex((byte)10));
    }

    [Fact]
    public void HexParseOfTextThatIsNotHexFails()
    {
        Assert.Throws<FormatException>(() => ByteFormatter.FromHex("0G"));
    }

    [Fact]
    public void AnActivationIsRefused()
    {
        // As MainForm.LoadTableData chains them.
        PortSettings.amq("SERIAL-1");
        string hardwareId = ByteFormatter.GetHardwareId().Replace(StringTable.Get(-1452517520), string.Empty);
        string licenseKey = ByteFormatter.GetLicenseKey(hardwareId, PortSettings.GetSerial());
        string activationKey = ByteFormatter.GetActivationKey(hardwareId, PortSettings.GetSerial());
        string license = Localizer.LoadLicense(string.Empty, licenseKey);
        string activation = Localizer.LoadActivation(string.Empty, activationKey);
        Assert.False(Localizer.Verify(license, licenseKey, true));
        Assert.False(Localizer.Verify(activation, activationKey, false));
        Assert.False(ByteFormatter.Validate(activation, activationKey));

        // As ActivationForm.ActivateButton_Click uses them.
        Logger.bvw = hardwareId;
        string expected = ByteFormatter.cfj(Logger.bvw, PortSettings.cka());
        string answer = Localizer.cet(string.Empty, expected);
        Assert.False(answer.StartsWith(expected));
        Assert.NotEqual(expected, answer);
        Assert.Empty(ByteFormatter.cqf());

        // The refusal comes from the server stand-ins: the checks do compare.
        Assert.True(Localizer.Verify(activationKey + "1", activationKey, true));
        Assert.False(Localizer.Verify(activationKey + "1", activationKey, false));
        Assert.True(ByteFormatter.Validate(activationKey, activationKey));
    }

    [Fact]
    public void TableLoaderHasItsFixedTablesAndLogsTheRowsThatDoNotLoad()
    {
        int before = Logger.GetText().Length;
        TableLoader loader = new TableLoader();
        // Rows are compared in the order loaded: 11 and 12 come before 9, and there is no 10.
        Assert.Equal(new[] { 1, 2, 3, 4 }, loader.FirstTable.Rows.Cast<DataRow>().Select(r => (int)r[0]));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 11, 12, 9 }, loader.CodeTable.Rows.Cast<DataRow>().Select(r => (int)r[0]));
        // The placeholder strings are no table rows: both hidden lists stop at their first entry.
        Assert.Empty(loader.RecordTable.Rows);
        Assert.Empty(loader.AliasTable.Select());
        // One level-2 line for each of the two lists that stop early.
        Assert.Equal(2, Regex.Matches(Logger.GetText().Substring(before), @"^\d+ 2 ", RegexOptions.Multiline).Count);
    }

    // ProductCatalog's record: a masked 26-byte header of 12 lengths, then 12 fields, each UTF-16
    // text, some XORed with Logger.DataKey, then chained (each byte XOR the stored byte before it).
    private static readonly int[] Steps = { 25, 2, 24, 1, 14, 15, 21, 15, 19, 14, 18, 14, 23, 12, 16, 13, 23, 22, 20, 21, 17, 20, 15, 13, 15, 12, 2, 3, 9, 3, 7, 2, 6, 2, 11, 0, 4, 1, 11, 10, 8, 9, 5, 8, 3, 1, 3, 0 };
    private static readonly int[] Low = { 3, 6, 1, 11, 9, 20, 15, 18, 13, 23, 21, 24 };
    private static readonly int[] High = { 2, 10, 7, 5, 4, 12, 14, 22, 19, 17, 16, 25 };
    private static readonly bool[] Keyed = { false, false, true, false, false, true, true, true, false, true, true, false };

    /// <summary>
    /// Lengths are in bytes: "label" is 10 bytes in UTF-16, so field 5 puts 10 at header[20] and 0
    /// at header[12]. Header bytes 0 and 8 hold no length and stay 0 until masked.
    /// </summary>
    private static byte[] Record(params string[] fields)
    {
        byte[] header = new byte[26];
        List<byte> body = new List<byte>();
        for (int f = 0; f < 12; f++)
        {
            byte[] p = Encoding.Unicode.GetBytes(fields[f]);
            header[Low[f]] = (byte)p.Length;
            // The two casts keep 16 bits in all, so a field may be at most 65535 bytes.
            header[High[f]] = (byte)(p.Length >> 8);
            for (int i = 0; i < p.Length; i++)
            {
                // The key repeats every DataKey.Length bytes; p[i - 1] is already the stored byte,
                // keyed and chained.
                p[i] ^= Keyed[f] ? Logger.DataKey[i % Logger.DataKey.Length] : (byte)0;
                p[i] ^= i > 0 ? p[i - 1] : (byte)0;
            }
            body.AddRange(p);
        }
        // The loader's unmasking steps, undone in reverse order.
        for (int s = Steps.Length - 2; s >= 0; s -= 2)
        {
            header[Steps[s]] ^= header[Steps[s + 1]];
        }
        return header.Concat(body).ToArray();
    }

    [Fact]
    public void ProductCatalogReadsTheRecordsOfOneModelFromADataFile()
    {
        // The first section marker entry is read; its path is the one ProductCatalog builds.
        string path = PortSettings.GetDataFolder() + StringTable.Get(-1452517184) + StringTable.Get(-1452517137) + "1" + StringTable.Get(-1452517198);
        byte[] other = Record("2", "OTHER", "0A", "1", "1", "x", "x", "x", "x", "x", "x", "1");
        // The other model's record comes first, so the catalog has to pass over it to reach M1.
        byte[] wanted = Record("4", "M1", "0102", "7", "5", "label", "key", "desc", "memo", "tag", "addr", "1770");
        File.WriteAllBytes(path, other.Concat(wanted).ToArray());

        ProductCatalog catalog = new ProductCatalog("M1");

        Assert.Equal(1, catalog.Records.Rows.Count);
        // Fields 0, 3, 4 and 11 come back as int, the rest as text.
        Assert.Equal(new object[] { 4, "M1", "0102", 7, 5, "label", "key", "desc", "memo", "tag", "addr", 1770 }, catalog.Records.Rows[0].ItemArray);
    }

    [Fact]
    public void ConfigFileReadsItsTable()
    {
        // One tab-separated row; the third column reads back as int.
        File.WriteAllText(Path.Combine(dir, "unit.txt"), "K1\tLabel one\t12\tFirst\n");
        DataTable table = new ConfigFile("unit").Table;
        Assert.Equal(new object[] { "K1", "Label one", 12, "First" }, table.Rows[0].ItemArray);
    }

    [Fact]
    public void TranslateIsNullWithoutATranslation()
    {
        string text = StringTable.Get(-1453021490);
        Localizer.SetLanguage("English");
        // Under English, text without a translation gives null; the int overload falls back to its
        // second argument.
        Assert.Null(Localizer.Translate(text));
        Assert.Equal("fallback", Localizer.Translate(12, "fallback"));
        Localizer.SetLanguage(Localizer.UiLanguages()[0]);
        Assert.Equal(text, Localizer.Translate(text));
        Assert.Equal("fallback", Localizer.Translate(12, "fallback"));
        Assert.Equal(StringTable.Get(-1453023088), Localizer.CatalogueLanguages()[0]);
    }
}
