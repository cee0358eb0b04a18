using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Conversions between bytes, hex text, cell values and numbers, the byte scrambles of the
/// adapter upload, and the hardware id and key helpers of the licence check. Hex text separates
/// bytes with StringTable.Get(-1452517520). The grid-row conversions are in
/// ByteFormatter.Rows.cs.
/// </summary>
internal static partial class ByteFormatter
{
    /// <summary>Separator between the list items of ToPackets and SplitTags.</summary>
    private const char ListSeparator = ';';
    private static string hardwareId;

    // Pieces of the executable name that MainForm expects (lower case).
    public static string ExePrefix = typeof(ByteFormatter).Assembly.GetName().Name.ToLowerInvariant();
    public static string ExeMiddle = ".vshost";
    public static string ExeSuffix = ".exe";

    /// <summary>
    /// Bytes as upper-case hex pairs joined by the separator.
    /// </summary>
    public static string ToHex(byte[] data)
    {
        string[] pairs = new string[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            pairs[i] = ToHex(data[i]);
        }
        return string.Join(StringTable.Get(-1452517520), pairs);
    }

    /// <summary>
    /// One byte as two upper-case hex digits.
    /// </summary>
    public static string ToHex(byte value)
    {
        return value.ToString("X2", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Hex text, with or without separators, to a new byte array. Text that is not hex throws
    /// FormatException; an odd digit count throws ArgumentOutOfRangeException.
    /// </summary>
    public static byte[] FromHex(string hex)
    {
        string digits = hex.Replace(StringTable.Get(-1452517520), string.Empty);
        byte[] data = new byte[(digits.Length + 1) / 2];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = Convert.ToByte(digits.Substring(i * 2, 2), 16);
        }
        return data;
    }

    /// <summary>
    /// Text of a cell or list item; null and DBNull give an empty string.
    /// </summary>
    public static string ToText(object value)
    {
        return value == null || value is DBNull ? string.Empty : value.ToString();
    }

    /// <summary>
    /// Text of a list item, or fallback when nothing is selected.
    /// </summary>
    public static string ToText(object value, string fallback)
    {
        return value == null ? fallback : value.ToString();
    }

    /// <summary>
    /// Font description for the font samples.
    /// </summary>
    public static string DescribeFont(Font font)
    {
        return new FontConverter().ConvertToString(font);
    }

    /// <summary>
    /// Number in a cell; null and DBNull give 0.
    /// </summary>
    public static int ToNumber(object value)
    {
        return value == null || value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Decimal number in text. Text that is not a number throws FormatException.
    /// </summary>
    public static int ToInt(string text)
    {
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Request text of a catalogue row to packets: hex packets separated by ListSeparator.
    /// </summary>
    public static byte[][] ToPackets(string text)
    {
        string[] parts = text.Split(ListSeparator);
        byte[][] packets = new byte[parts.Length][];
        for (int i = 0; i < parts.Length; i++)
        {
            packets[i] = FromHex(parts[i]);
        }
        return packets;
    }

    /// <summary>
    /// Tag text of a catalogue row to its tags, separated by ListSeparator.
    /// </summary>
    public static string[] SplitTags(string text)
    {
        return text.Split(ListSeparator);
    }

    /// <summary>
    /// Adapter device data as hex of its UTF-16 text.
    /// </summary>
    public static string ToUnicodeHex(string text)
    {
        return ToHex(Encoding.Unicode.GetBytes(text));
    }

    /// <summary>
    /// Names of the catalogue data files, in ordinal order: name is listed when the file
    /// PortSettings.GetDataFolder() + StringTable.Get(-1452517184) + name + StringTable.Get(-1452517198),
    /// the path ProductCatalog opens, exists. No folder gives no names.
    /// </summary>
    public static string[] GetCatalogueNames()
    {
        // The path up to the name, split into its folder and the start of the file name.
        string lead = PortSettings.GetDataFolder() + StringTable.Get(-1452517184) + "_";
        string folder = Path.GetDirectoryName(lead);
        string start = Path.GetFileName(lead);
        start = start.Substring(0, start.Length - 1);
        string suffix = StringTable.Get(-1452517198);
        List<string> names = new List<string>();
        if (Directory.Exists(folder))
        {
            foreach (string path in Directory.GetFiles(folder))
            {
                string name = Path.GetFileName(path);
                if (name.Length >= start.Length + suffix.Length && name.StartsWith(start, StringComparison.Ordinal) && name.EndsWith(suffix, StringComparison.Ordinal))
                {
                    names.Add(name.Substring(start.Length, name.Length - start.Length - suffix.Length));
                }
            }
        }
        names.Sort(StringComparer.Ordinal);
        return names.ToArray();
    }

    /// <summary>
    /// Scrambles the 64-byte upload header in place: each byte is XORed with the byte before
    /// it, as already scrambled. ByteCodec.Decode undoes it.
    /// </summary>
    public static void Encode(ref byte[] data)
    {
        for (int i = 1; i < data.Length; i++)
        {
            data[i] ^= data[i - 1];
        }
    }

    /// <summary>
    /// XORs data in place with key, repeating the key; applying it twice restores data.
    /// </summary>
    public static void XorWithKey(ref byte[] data, byte[] key)
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= key[i % key.Length];
        }
    }

    /// <summary>
    /// This machine's id: the MD5 of its name and the lowest MAC address of its network
    /// interfaces, as hex text with separators. The value is cached until Reset. Alias cfk.
    /// </summary>
    public static string GetHardwareId()
    {
        string id = hardwareId;
        if (id == null)
        {
            string mac = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => a.Length > 0)
                .OrderBy(a => a, StringComparer.Ordinal)
                .FirstOrDefault() ?? string.Empty;
            using (MD5 md5 = MD5.Create())
            {
                id = ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\n" + mac)));
            }
            hardwareId = id;
        }
        return id;
    }

    public static string cfk()
    {
        return GetHardwareId();
    }

    /// <summary>
    /// Fills the hardware id cache before the licence keys are built.
    /// </summary>
    public static void Prepare()
    {
        GetHardwareId();
    }

    /// <summary>
    /// Drops the hardware id cache, so the next use reads the machine again.
    /// </summary>
    public static void Reset()
    {
        hardwareId = null;
    }

    public static Architecture GetArchitecture()
    {
        return RuntimeInformation.ProcessArchitecture;
    }

    /// <summary>
    /// Key the licence server is asked about for this hardware id and serial: the SHA-1 of both
    /// as compact hex, never empty. Aliases GetLicenseKey, GetActivationKey.
    /// </summary>
    public static string cfj(string hardwareCode, string serial)
    {
        return Digest(hardwareCode + "\n" + serial);
    }

    public static string GetLicenseKey(string hardwareCode, string serial)
    {
        return cfj(hardwareCode, serial);
    }

    public static string GetActivationKey(string hardwareCode, string serial)
    {
        return cfj(hardwareCode, serial);
    }

    /// <summary>
    /// Deactivation code shown to the user for this hardware id.
    /// </summary>
    public static string cfl(string hardwareCode)
    {
        return Digest(hardwareCode);
    }

    /// <summary>
    /// True only when the licence server's answer equals the key it was asked about.
    /// </summary>
    public static bool Validate(string answer, string key)
    {
        return !string.IsNullOrEmpty(key) && string.Equals(answer, key, StringComparison.Ordinal);
    }

    /// <summary>
    /// Built-in list of accepted hardware-id and serial pairs: none.
    /// </summary>
    public static List<string> cqf()
    {
        return new List<string>();
    }

    /// <summary>
    /// True when the main form exists and has its window handle, so Invoke can reach it.
    /// </summary>
    public static bool IsUiReady()
    {
        return Application.OpenForms.Count > 0 && Application.OpenForms[0].IsHandleCreated;
    }

    private static string Digest(string text)
    {
        using (SHA1 sha1 = SHA1.Create())
        {
            return ToHex(sha1.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace(StringTable.Get(-1452517520), string.Empty);
        }
    }
}
