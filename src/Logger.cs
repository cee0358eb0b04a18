using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("FenviNor.Tests")]

/// <summary>
/// Program-wide log, millisecond clock and the flags and values the forms and sessions share.
/// Two licence members keep a second name next to them.
/// </summary>
internal static class Logger
{
    private static readonly object sync = new object();
    private static readonly StringBuilder text = new StringBuilder();
    private static int lineCount;
    private static StreamWriter file;
    private static bool fileOpened;
    // After Close, the next line opens the log file again and appends to it.
    private static bool appendToFile;

    /// <summary>
    /// Time base of GetTime(). MainForm replaces it with a fresh Stopwatch when the window loads.
    /// </summary>
    public static Stopwatch Stopwatch = Stopwatch.StartNew();

    // Simulation mode: canned replies instead of a port.
    public static bool SimulationMode;

    /// <summary>Cancel request read by the session loops.</summary>
    public static bool CancelRequested;

    // Activated copy. Alias ActivationValid.
    public static bool bvb;
    public static bool ActivationValid { get { return bvb; } set { bvb = value; } }
    public static bool LicenseValid;
    public static bool WasActivated;
    /// <summary>Edition flag; nothing in the program sets it.</summary>
    public static bool buu;
    /// <summary>Licence gate for ActivationForm's built-in serial list.</summary>
    public static bool bvg;
    /// <summary>Licence mismatch points from the config file's marker row, and the copy bva.</summary>
    public static int but;
    public static int bva;

    // Hardware id as compact hex. Alias HardwareId.
    public static string bvw = string.Empty;
    public static string HardwareId { get { return bvw; } set { bvw = value; } }
    // Client id in the upload file name.
    public static string ClientId = string.Empty;

    // Start of the current read cycle (ms).
    public static int LastReadTime;
    // Wait between read cycles (ms).
    public static int ReadInterval;
    // Measured cycle time (ms).
    public static int CycleTime;
    /// <summary>Recording intervals offered in the rate list (ms).</summary>
    public static int[] ReadIntervals = new int[] { 500, 1000, 2000, 3000, 6000, 12000 };
    /// <summary>Time of the last map refresh (ms).</summary>
    public static int LastMapRefresh;

    // Live values are read in the poll loop.
    public static bool ReadingEnabled = true;
    // Fault codes are read in the poll loop.
    public static bool ReadErrorsEnabled;
    // A recording is running.
    public static bool RecordingActive;
    // The recordings.
    public static List<MetricTracker> Recordings = new List<MetricTracker>();
    /// <summary>Index of the current recording in Recordings.</summary>
    public static int RecordingIndex;
    // Adapter init variant.
    public static bool QuickInit;

    /// <summary>One-shot redraw request.</summary>
    public static bool RedrawRequested;
    public static bool bve;
    public static bool Acknowledged;
    public static bool OfflineMode;
    // Log slot given on the command line; -1 when none.
    public static int LogFileIndex = -1;

    /// <summary>Solution name and device data from the adapter probe.</summary>
    public static string SolutionName = string.Empty;
    public static string DeviceDataHex = string.Empty;
    public static string buo = string.Empty;
    public static string bvu = string.Empty;
    public static string Title = string.Empty;
    public static Architecture Platform;
    public static List<DeviceEntry> ScanRows;

    /// <summary>
    /// XOR key of the project's table and catalogue data (TableLoader.DecodeText,
    /// ProductCatalog.SlimDecrypt). The original key is not known; this one is the project's own.
    /// </summary>
    public static byte[] DataKey = new byte[] { 0x4B, 0x1D, 0xA7, 0x62, 0xE9, 0x35 };

    /// <summary>
    /// Milliseconds since Stopwatch started.
    /// </summary>
    public static int GetTime()
    {
        return (int)Stopwatch.ElapsedMilliseconds;
    }

    /// <summary>
    /// Appends one line, stamped with GetTime() and the level, to the log text and the log file.
    /// The log file is MainForm's logFile beside the program (PortSettings.GetStartupPath()); the
    /// first line of a run starts it afresh.
    /// </summary>
    public static void Write(string message, int level)
    {
        string line = GetTime() + " " + level + " " + message;
        lock (sync)
        {
            text.AppendLine(line);
            lineCount++;
            if (!fileOpened)
            {
                fileOpened = true;
                try
                {
                    file = new StreamWriter(Path.Combine(PortSettings.GetStartupPath(), ResourceStrings2.Get(2501)), appendToFile, Encoding.UTF8);
                }
                catch (IOException)
                {
                    // The log then lives only in memory.
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }
            if (file != null)
            {
                file.WriteLine(line);
            }
        }
    }

    public static void Write(string message)
    {
        Write(message, 0);
    }

    /// <summary>
    /// The log text since the last Clear.
    /// </summary>
    public static string GetText()
    {
        lock (sync)
        {
            return text.ToString();
        }
    }

    /// <summary>
    /// Lines in the log text since the last Clear.
    /// </summary>
    public static int GetLineCount()
    {
        lock (sync)
        {
            return lineCount;
        }
    }

    /// <summary>
    /// Empties the log text after it was uploaded. The log file keeps every line.
    /// </summary>
    public static void Clear()
    {
        lock (sync)
        {
            text.Length = 0;
            lineCount = 0;
        }
    }

    /// <summary>
    /// Writes buffered lines to the log file.
    /// </summary>
    public static void Commit()
    {
        lock (sync)
        {
            if (file != null)
            {
                file.Flush();
            }
        }
    }

    /// <summary>
    /// Writes out and closes the log file. A later line opens it again, in the folder the
    /// program then has, and appends to it.
    /// </summary>
    public static void Close()
    {
        lock (sync)
        {
            if (file != null)
            {
                file.Dispose();
                file = null;
            }
            fileOpened = false;
            appendToFile = true;
        }
    }

    /// <summary>
    /// The current recording, Recordings[RecordingIndex], or null when there is none.
    /// </summary>
    public static MetricTracker CurrentRecording()
    {
        List<MetricTracker> list = Recordings;
        int index = RecordingIndex;
        return index >= 0 && index < list.Count ? list[index] : null;
    }
}
