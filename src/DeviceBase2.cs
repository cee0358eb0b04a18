using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Threading;

/// <summary>
/// Base of every control-unit session. It holds the port and session state, the helpers the
/// sessions report through, and the calls the forms make.
/// Each sealed session overrides its jobs under one of several names. The names of one job call
/// each other in a ring (Start() → Run() → Execute() → Start() ...), so a call under any name reaches the
/// one override, which ends the ring. A session must override one name of every job it is used for.
/// </summary>
public class DeviceBase2
{
    /// <summary>Serial port of the session.</summary>
    protected SerialPort port;

    /// <summary>Address of the control unit.</summary>
    protected byte unitAddress;

    /// <summary>Identification (read) entries, factory argument 4.</summary>
    protected List<DeviceEntry> identificationEntries;

    /// <summary>Live-value (poll) entries, factory argument 5.</summary>
    protected List<DeviceEntry> liveEntries;

    /// <summary>Connected.</summary>
    protected bool connected;

    /// <summary>Stop requested; ends the worker loops and makes a second disconnect a no-op.</summary>
    protected bool stopRequested;

    /// <summary>Port busy with an exchange.</summary>
    protected bool portBusy;

    /// <summary>Time (Logger.GetTime) of the last traffic on the line.</summary>
    protected int lastTransfer;

    /// <summary>Protocol variant, factory argument 2.</summary>
    protected string variant = string.Empty;

    /// <summary>A poll cycle or a command has completed since the form last looked.</summary>
    protected bool cycleCompleted;

    /// <summary>Consecutive exchange errors.</summary>
    protected int errorCount;

    /// <summary>Slow-echo blink count; the form blinks its status while it counts down (GetSlowEchoBlinks / SetSlowEchoBlinks).</summary>
    protected int slowEchoBlinks;

    /// <summary>Identification text of the unit.</summary>
    protected string identifier = string.Empty;

    /// <summary>Last error description.</summary>
    protected string lastError = string.Empty;

    /// <summary>Overall result of the last coding write.</summary>
    protected bool codingWriteOk;

    /// <summary>Fault labels read in the last poll cycle.</summary>
    protected string faultLabels = string.Empty;

    /// <summary>Fault codes read by a ReadExtendedInfo run.</summary>
    protected List<LabelInfo> faultCodes;

    /// <summary>Source of the simulated values.</summary>
    protected Random random = new Random();

    /// <summary>What the run does after connecting.</summary>
    protected ConnectionMode mode;

    /// <summary>Adapter protocol, factory argument 6.</summary>
    protected string ProtocolName = string.Empty;

    /// <summary>Entry whose first packet a one-shot run (QueryOnce) sends after connecting.</summary>
    protected DeviceEntry queryEntry;

    /// <summary>Hex text of the reply to queryEntry (GetQueryReply).</summary>
    protected string queryReply = string.Empty;

    /// <summary>Raised by OnConnected() when the session has connected.</summary>
    public event SessionEventHandler Connected;

    /// <summary>Raised by ReportCommandResult when a command has finished.</summary>
    public event MessageEventHandler CommandResult;

    /// <summary>Raised by ReportStatus with a progress text.</summary>
    public event MessageStatusHandler StatusMessage;

    /// <summary>Raised by OnFinished when the session has ended.</summary>
    public event FrameEventHandler Finished;

    /// <summary>
    /// Builds the class that fits the protocol and the current interface kind (PortSettings.GetInterfaceType),
    /// or null when none does. The evidence, from the callers and from what each class sends:
    /// <para>Kinds (DeviceProbe2.ScanPorts): 1 a plain cable, the line driven by MeterReader or
    /// PortSession; 2, 3, 7 text-command adapters; 4, 5 the adapter those two switch to
    /// pass-through (ProbeDevice) and that EcuIdentifyCommand and DeviceProbe switch to 250000 baud
    /// on kind 4; 6 the adapter that takes a command table: only there does ProgressLogForm probe
    /// rows that differ in the adapter protocol alone, and only the table classes read it.</para>
    /// <para>Protocols (ProgressLogForm's rows): -1453022410, -1453022428, -1453022448 and
    /// -1452975216 get the settle pause of slow-initialised units and the adapter protocols
    /// SerialLink and SerialBlockWriter select: the block protocol of AdapterDevice and PortSession,
    /// whose init and identification commands EcuCommandBase's classes share. Only -1453022462's
    /// rows carry a target: EcuHandshakeCommand sends no unit address and opens the 0x10 0x81
    /// session of FtpUploadJob's 0x3B writes. -1453022214 and the protocols marked -1452975203
    /// (read with 0x22 F1A5) are SerialDeviceSession2's 0x10 0x03 session, whose init DeviceProbe
    /// and SerialModemProbe share. -1453022449 is MeterReader's.</para>
    /// <para>The live session (MainForm; DeviceProbe2.ScanPorts only tests for null) gives no adapter
    /// protocol and gets the full sessions, FtpUploadJob for -1453022462; the scan rows and
    /// FtpUploadJob's reads and writes give one and get the connect-and-identify classes. On kind 6
    /// it picks the table class: DeviceProgrammer always selects -1452976469's protocol,
    /// SerialBlockWriter none for -1452976452, SerialLink any other. No protocol is known for
    /// AdapterProtocol, EcuInitCommand, EcuReadCommand and SerialSession.</para>
    /// </summary>
    public static DeviceBase2 Create(string protocol, string variant, byte address, List<DeviceEntry> entries, List<DeviceEntry> extraEntries, string adapterProtocol)
    {
        int kind = PortSettings.GetInterfaceType();
        bool cable = kind == 1;
        bool passThrough = kind == 4 || kind == 5;
        bool adapter = kind >= 2 && kind <= 7;
        bool slow = protocol == StringTable.Get(-1453022410) || protocol == StringTable.Get(-1453022428) || protocol == StringTable.Get(-1453022448) || protocol == StringTable.Get(-1452975216);
        bool meter = protocol == StringTable.Get(-1453022449);
        bool target = protocol == StringTable.Get(-1453022462);
        bool can = protocol == StringTable.Get(-1453022214) || protocol.Contains(StringTable.Get(-1452975203));
        DeviceBase2 device = null;
        if (meter && (cable || passThrough))
        {
            device = new MeterReader(address, entries, extraEntries);
        }
        else if (slow && (cable || (passThrough && adapterProtocol == string.Empty)))
        {
            device = new PortSession(address, entries, extraEntries);
        }
        else if (adapterProtocol == string.Empty && adapter)
        {
            if (target)
            {
                device = new FtpUploadJob(address, variant, entries, extraEntries);
            }
            else if (slow)
            {
                device = new AdapterDevice(address, entries, extraEntries);
            }
            else if (can)
            {
                device = new SerialDeviceSession2(address, entries, extraEntries);
            }
        }
        else if (kind == 6 && (slow || target || can))
        {
            if (adapterProtocol == StringTable.Get(-1452976469))
            {
                device = new DeviceProgrammer();
            }
            else if (adapterProtocol == StringTable.Get(-1452976452))
            {
                device = new SerialBlockWriter();
            }
            else
            {
                device = new SerialLink();
            }
        }
        else if (adapter && slow)
        {
            device = passThrough ? (DeviceBase2)new EcuIdentifyCommand() : new EcuSecurityCommand();
        }
        else if (adapter && (target || can))
        {
            device = passThrough ? (DeviceBase2)new DeviceProbe() : target ? (DeviceBase2)new EcuHandshakeCommand() : new SerialModemProbe();
        }

        if (device != null)
        {
            device.unitAddress = address;
            device.identificationEntries = entries;
            device.liveEntries = extraEntries;
            device.variant = variant;
            device.ProtocolName = adapterProtocol;
        }

        return device;
    }

    // ---- Connect and identify (then keep-alive and polling in the live mode) ----

    public virtual void Start()
    {
        this.Run();
    }

    public virtual void Run()
    {
        this.Execute();
    }

    public virtual void Execute()
    {
        this.Start();
    }

    // ---- Disconnect ----

    public virtual void Stop(bool lostConnection, bool force)
    {
        this.Disconnect(lostConnection, force);
    }

    public virtual void Disconnect(bool lostConnection, bool force)
    {
        this.Execute(lostConnection, force);
    }

    public virtual void Execute(bool lostConnection, bool force)
    {
        this.Stop(lostConnection, force);
    }

    // ---- Read the fault codes (null on a bad reply) ----

    public virtual List<LabelInfo> ReadFaults()
    {
        return this.ReadChannels();
    }

    public virtual List<LabelInfo> ReadChannels()
    {
        return this.CreateItems();
    }

    public virtual List<LabelInfo> CreateItems()
    {
        return this.ReadFaults();
    }

    // ---- Clear the fault codes ----

    public virtual void ClearFaults()
    {
        this.ResetProbeFrames();
    }

    public virtual void ResetProbeFrames()
    {
        this.Cleanup();
    }

    public virtual void Cleanup()
    {
        this.ClearFaults();
    }

    // ---- Run one command entry; the result comes through ReportCommandResult ----

    protected virtual void RunCommandCore(DeviceEntry entry)
    {
        this.OnRecordError(entry);
    }

    protected virtual void OnRecordError(DeviceEntry entry)
    {
        this.ProcessRecord(entry);
    }

    protected virtual void ProcessRecord(DeviceEntry entry)
    {
        this.RunCommandCore(entry);
    }

    // ---- Send a request and decode its reply ----

    public virtual string ReadValue(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeFrameRetry(request, key, offset, length, tags, extra);
    }

    public virtual string DecodeFrameRetry(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeKeySegment(request, key, offset, length, tags, extra);
    }

    public virtual string DecodeKeySegment(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.ReadValue(request, key, offset, length, tags, extra);
    }

    // ---- Decode the value out of a reply ----

    public virtual string DecodeValue(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeFrame(response, key, offset, length, tags, extra);
    }

    public virtual string DecodeFrame(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeSegment(response, key, offset, length, tags, extra);
    }

    public virtual string DecodeSegment(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeValue(response, key, offset, length, tags, extra);
    }

    // ---- Calls made by the forms and by FtpUploadJob ----

    /// <summary>One-shot run: connects, fills the identification entries and closes again.</summary>
    public void ReadInfo()
    {
        this.mode = ConnectionMode.Identify;
        this.Start();
    }

    /// <summary>One-shot run that also reads the fault codes where the session can (GetLabels).</summary>
    public void ReadExtendedInfo()
    {
        this.mode = ConnectionMode.ReadErrors;
        this.Start();
    }

    public string GetIdentifier()
    {
        return this.identifier;
    }

    public List<LabelInfo> GetLabels()
    {
        return this.faultCodes;
    }

    /// <summary>
    /// One-shot run that, once connected, sends the entry's first packet; the reply is read with GetQueryReply().
    /// </summary>
    public void QueryOnce(DeviceEntry entry)
    {
        this.queryEntry = entry;
        this.queryReply = string.Empty;
        this.ReadInfo();
    }

    /// <summary>
    /// Like QueryOnce(DeviceEntry) for retry number attempt: the unit gets attempt seconds longer to
    /// settle before the session is opened.
    /// </summary>
    public void QueryOnce(DeviceEntry entry, int attempt)
    {
        Thread.Sleep(attempt * 1000);
        this.QueryOnce(entry);
    }

    public string GetQueryReply()
    {
        return this.queryReply;
    }

    /// <summary>Runs one command entry on the caller's thread.</summary>
    public void RunCommand(DeviceEntry entry)
    {
        this.RunCommandCore(entry);
    }

    public bool IsConnected()
    {
        return this.connected;
    }

    public int GetSlowEchoBlinks()
    {
        return this.slowEchoBlinks;
    }

    public void SetSlowEchoBlinks(int count)
    {
        this.slowEchoBlinks = count;
    }

    public bool IsCycleCompleted()
    {
        return this.cycleCompleted;
    }

    public void SetCycleCompleted(bool value)
    {
        this.cycleCompleted = value;
    }

    public bool IsPortBusy()
    {
        return this.portBusy;
    }

    /// <summary>
    /// Waits until no other exchange holds the port and takes it (portBusy). The wait and the take run
    /// under a lock, so of the threads that find the port free only one takes it.
    /// </summary>
    protected void TakePort()
    {
        lock (this)
        {
            while (this.portBusy)
            {
                Thread.Sleep(1);
            }

            this.portBusy = true;
        }
    }

    public string GetFaultLabels()
    {
        return this.faultLabels;
    }

    /// <summary>Why the session ended (empty when nothing went wrong).</summary>
    public string GetLastError()
    {
        return this.lastError;
    }

    // ---- Helpers for the sessions ----

    protected void OnConnected()
    {
        SessionEventHandler handler = this.Connected;
        if (handler != null)
        {
            handler(this, new SessionArgs());
        }
    }

    /// <summary>
    /// Ends the session. One-shot runs close for real; a live session that closes itself is
    /// left running in simulation, where only a forced disconnect acts.
    /// </summary>
    protected void EndSession(bool lostConnection)
    {
        this.Stop(lostConnection, this.mode != ConnectionMode.Normal);
    }

    protected void ReportStatus(string text)
    {
        MessageStatusHandler handler = this.StatusMessage;
        if (handler != null)
        {
            handler(this, new MessageArgs(false, text, string.Empty));
        }
    }

    protected void OnFinished(bool forced)
    {
        FrameEventHandler handler = this.Finished;
        if (handler != null)
        {
            handler(this, new FrameArgs(forced));
        }
    }

    protected void ReportCommandResult(bool hasResult, string status, string details)
    {
        this.cycleCompleted = true;
        MessageEventHandler handler = this.CommandResult;
        if (handler != null)
        {
            handler(this, new MessageArgs(hasResult, status, details));
        }
    }

    /// <summary>
    /// Formats value bytes. A tag "MMVVtext" whose mask MM and value VV (hex) match the first
    /// byte gives its text. Identification entries and values wider than 32 bits are shown as hex
    /// text; other values as their unsigned big-endian number.
    /// </summary>
    protected string FormatValue(byte[] data, string key, string[] tags, string extra)
    {
        if (data.Length == 0)
        {
            return string.Empty;
        }

        for (int index = 0; tags != null && index < tags.Length; index++)
        {
            byte mask;
            byte value;
            if (tags[index] != null && tags[index].Length >= 4 && byte.TryParse(tags[index].Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out mask) && byte.TryParse(tags[index].Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) && (data[0] & mask) == value)
            {
                return tags[index].Substring(4);
            }
        }

        if (key == StringTable.Get(-1452517238) || data.Length > 4)
        {
            return ByteFormatter.ToHex(data);
        }

        long number = 0;
        for (int index = 0; index < data.Length; index++)
        {
            number = (number << 8) | data[index];
        }

        return number.ToString(CultureInfo.InvariantCulture);
    }
}
