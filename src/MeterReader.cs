/*
 * Reads a serial meter at 1200 baud. Run opens the port and wakes the unit by sending its address
 * one bit at a time through the RTS and break lines. It then checks the sync byte and checksum
 * that come back, and starts a poll thread and a keep-alive thread that share the port. Every
 * exchange goes through Transact, which lets one thread use the port at a time through portBusy,
 * sends the frame byte by byte with an echo check, and reads a reply whose length is the frame's
 * first byte. Repeated failures wake the unit again through ReinitializeLink or end the session.
 * In simulation mode, fixed frames and strings replace the device's replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

public sealed class MeterReader : DeviceBase2
{
/// <summary>
/// Read timeout in ms for the sync, key and check bytes after a wake-up, in both Run and
/// ReinitializeLink.
/// </summary>
private int initReadTimeout = 1000;

/// <summary>
/// Minimum ms between two sent bytes, enforced by a busy-wait in SendEchoByte.
/// </summary>
private int byteGap = 3;

/// <summary>
/// Pause in ms after each simulated entry in PollLoop.
/// </summary>
private int demoDelay = 41;

/// <summary>
/// Minimum ms between the last transfer and the start of a new frame in TransactCore.
/// </summary>
private int frameGap = 3;

/// <summary>
/// KeepAliveLoop sends keepAliveFrame only when lastTransfer is older than this, so ordinary poll
/// traffic keeps postponing it.
/// </summary>
private int keepAliveInterval = 400;

/// <summary>
/// As with every frame given to Transact, byte 0 is the reply length to read (4) and is not sent;
/// only the four bytes after it go out.
/// </summary>
private byte[] keepAliveFrame = new byte[] { 4, 3, 252, 0, 255 };

/// <summary>
/// Simulated replies for the fault reads, as hex text, indexed like faultRequests; ResetProbeFrames
/// replaces the whole array.
/// </summary>
private string[] demoResponses = new string[]
{
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516167),
    StringTable.Get(-1452516177),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452516195),
    StringTable.Get(-1452516149),
    StringTable.Get(-1452515981)
};

/// <summary>
/// Fault request frames as hex text. Index i pairs with faultCodeBases[i] and with
/// demoResponses[i].
/// </summary>
private string[] faultRequests = new string[]
{
    StringTable.Get(-1452515999),
    StringTable.Get(-1452516012),
    StringTable.Get(-1452516017),
    StringTable.Get(-1452516062),
    StringTable.Get(-1452516075),
    StringTable.Get(-1452516088),
    StringTable.Get(-1452515869),
    StringTable.Get(-1452515882),
    StringTable.Get(-1452515895),
    StringTable.Get(-1452515908),
    StringTable.Get(-1452515945),
    StringTable.Get(-1452515958)
};

/// <summary>
/// The first six entries of faultRequests, used when variant selects ReadBasicFaults.
/// </summary>
private string[] basicFaultRequests = new string[]
{
    StringTable.Get(-1452515999),
    StringTable.Get(-1452516012),
    StringTable.Get(-1452516017),
    StringTable.Get(-1452516062),
    StringTable.Get(-1452516075),
    StringTable.Get(-1452516088)
};

/// <summary>
/// Added to the bit number of each set bit in a reply. Indexes 6–9 repeat two bases, so those
/// requests produce the same codes.
/// </summary>
private byte[] faultCodeBases = new byte[] { 128, 136, 144, 0, 8, 16, 152, 160, 152, 160, 24, 32 };

/// <summary>
/// Sent by ResetProbeFrames: a reply length of 4, then the four bytes that are sent.
/// </summary>
private byte[] clearFaultsFrame = new byte[] { 4, 4, 251, 4, 251 };

/// <summary>
/// Counts ReinitializeLink calls. It is only ever incremented, so from the sixth call on,
/// ReinitializeLink fails at once.
/// </summary>
private int reconnectAttempts = 0;

/// <summary>
/// Mask for bit k of a reply's status byte, lowest bit first.
/// </summary>
private byte[] bitMasks = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };

/// <summary>
/// Text pieces for the per-byte send log and for the echo mismatch exception.
/// </summary>
private string logSentPrefix = StringTable.Get(-1452966852);

private string logSentSeparator = StringTable.Get(-1452966869);

private string logEchoSeparator = StringTable.Get(-1452966892);

private string echoErrorMessage = StringTable.Get(-1452966666);

private string logReceivedPrefix = StringTable.Get(-1452975445);

public MeterReader(byte address, List<DeviceEntry> entries, List<DeviceEntry> pollEntries) : base()
{
    // pollEntries are queried in every PollLoop cycle; entries are filled once after the wake-up.
    this.unitAddress = address;
    this.liveEntries = pollEntries;
    this.identificationEntries = entries;
}

/// <summary>
/// Normal mode ends with the worker threads running; other modes end the session after the
/// handshake, and ReadErrors mode reads the faults first. Every failure lands in the final catch,
/// which sets lastError and chooses the argument to EndSession.
/// </summary>
public override void Run()
{
    int i;
    try
    {
        this.errorCount = 0;
        // Normal mode first waits 0.5 s, and like every wait here it can be cancelled.
        if (this.mode == ConnectionMode.Normal)
        {
            for (i = 0; i < 5; i++)
            {
                if (Logger.CancelRequested)
                {
                    throw new Exception(StringTable.Get(-1452517599));
                }
                Thread.Sleep(100);
            }
        }
        if (!Logger.SimulationMode)
        {
            // Port kinds 4 and 5 need the device probed first; kind 5 also waits 2.5 s before and
            // 3.5 s after, each wait abortable through Logger.CancelRequested.
            if (PortSettings.GetInterfaceType() == 4 || PortSettings.GetInterfaceType() == 5)
            {
                if (PortSettings.GetInterfaceType() == 5)
                {
                    for (i = 0; i < 25; i++)
                    {
                        if (Logger.CancelRequested)
                        {
                            throw new Exception(StringTable.Get(-1452517599));
                        }
                        Thread.Sleep(100);
                    }
                }
                DeviceProbe2.ProbeDevice();
                Thread.Sleep(500);
                if (PortSettings.GetInterfaceType() == 5)
                {
                    for (i = 0; i < 35; i++)
                    {
                        if (Logger.CancelRequested)
                        {
                            throw new Exception(StringTable.Get(-1452517599));
                        }
                        Thread.Sleep(100);
                    }
                }
            }
            try
            {
                // 1200 baud, 8 data bits, no parity, one stop bit, no handshake.
                this.port = new SerialPort(PortSettings.GetPortName(), 1200, Parity.None, 8, StopBits.One);
                this.port.WriteBufferSize = 2;
                this.port.ReceivedBytesThreshold = 1000;
                this.port.Handshake = Handshake.None;
                this.port.Open();
                Logger.Write(StringTable.Get(-1453020271), 1);
            }
            catch (Exception ex)
            {
                this.lastError = ex.Message;
                Logger.Write(ex.Message, 1);
                // A port that will not open throws a message that the final catch does not treat
                // as a lost connection.
                throw new Exception(StringTable.Get(-1452518292));
            }
            if (Logger.CancelRequested)
            {
                throw new Exception(StringTable.Get(-1452517599));
            }
            // Normal mode gets six wake-up attempts with varied bit timing. Other modes get one,
            // and failing it throws at once without the retry wait.
            int attemptsLeft = 6;
            int bitStart = 130;
            int bitEnd = 200;
            if (this.mode != ConnectionMode.Normal)
            {
                attemptsLeft = 1;
            }
            while (attemptsLeft > 0)
            {
                try
                {
                    // A BitArray built from one byte has 8 entries, and index 0 is the least
                    // significant bit, so the address goes out LSB first.
                    BitArray addressBits = new BitArray(new byte[] { this.unitAddress });
                    this.lastTransfer = Logger.GetTime();
                    this.port.ReadTimeout = 1;
                    Logger.Write(StringTable.Get(-1452966678) + ByteFormatter.ToHex(this.unitAddress) + StringTable.Get(-1452966713), 1);
                    // i = -1 is the start bit, with both lines asserted. For each data bit the
                    // lines are asserted when the bit is 0 and released when it is 1. Each level
                    // is held until bitEnd ms after the previous edge: the thread sleeps until
                    // bitStart, then spins for the rest. With bitEnd 200 the nine levels take
                    // about 1.8 s.
                    for (i = -1; i < addressBits.Length; i++)
                    {
                        if (i == -1)
                        {
                            this.port.RtsEnable = true;
                            this.port.BreakState = true;
                        }
                        else
                        {
                            this.port.RtsEnable = !addressBits[i];
                            this.port.BreakState = !addressBits[i];
                        }
                        while (this.lastTransfer + bitStart > Logger.GetTime())
                        {
                            Thread.Sleep(10);
                        }
                        // The empty spin keeps the edge from being late by a sleep's coarse
                        // granularity.
                        while (this.lastTransfer + bitEnd > Logger.GetTime())
                        {
                        }
                        this.lastTransfer = Logger.GetTime();
                    }
                    // Releasing both lines after the last data bit leaves the line idle, which
                    // serves as the stop bit.
                    this.port.RtsEnable = false;
                    this.port.BreakState = false;
                    try
                    {
                        // Drops whatever arrived while the lines were toggled; any error here is
                        // ignored.
                        this.port.ReadExisting();
                    }
                    catch (Exception)
                    {
                    }
                    this.port.ReadTimeout = this.initReadTimeout;
                    this.lastTransfer = Logger.GetTime();
                    Logger.Write(StringTable.Get(-1452966708), 1);
                    // sum is a byte, so the additions wrap modulo 256.
                    byte sum = 0;
                    byte sync = (byte)this.port.ReadByte();
                    Logger.Write(StringTable.Get(-1452966508) + ByteFormatter.ToHex(sync), 0);
                    sum += sync;
                    // The first byte must be 85. Any other byte, or a read timeout, goes to the
                    // retry catch below.
                    if (sync != 85)
                    {
                        Logger.Write(StringTable.Get(-1452966738), 1);
                        throw new Exception(StringTable.Get(-1452966540));
                    }
                    byte key1 = (byte)this.port.ReadByte();
                    sum += key1;
                    byte key2 = (byte)this.port.ReadByte();
                    sum += key2;
                    byte key3 = (byte)this.port.ReadByte();
                    sum += key3;
                    byte key4 = (byte)this.port.ReadByte();
                    sum += key4;
                    byte check = (byte)this.port.ReadByte();
                    byte rawCheck = check;
                    // Only the low 7 bits are compared, of the check byte and of the sum of the
                    // sync byte and four key bytes. Example: 85+1+2+3+4 = 95, so a check byte of
                    // 95 or of 223 passes.
                    check &= 127;
                    sum &= 127;
                    if (check != sum)
                    {
                        Logger.Write(StringTable.Get(-1452966567), 1);
                        throw new Exception(StringTable.Get(-1452966597));
                    }
                    // The identifier keeps the raw check byte, top bit included.
                    this.identifier = ByteFormatter.ToHex(new byte[] { key1, key2, key3, key4, rawCheck });
                    Logger.Write(StringTable.Get(-1452517487) + this.identifier, 2);
                    this.lastTransfer = Logger.GetTime();
                    this.port.ReadTimeout = 1000;
                    attemptsLeft = 0;
                }
                catch (Exception)
                {
                    // Releases the break line so the line stays idle during the 2.5 s wait before
                    // the next attempt.
                    this.port.BreakState = false;
                    attemptsLeft--;
                    if (attemptsLeft == 0)
                    {
                        // Thrown from inside the catch, this leaves the loop and goes straight to
                        // the outer catch.
                        throw new Exception(StringTable.Get(-1452517394));
                    }
                    if (Logger.CancelRequested)
                    {
                        throw new Exception(StringTable.Get(-1452517599));
                    }
                    for (i = 0; i < 25; i++)
                    {
                        if (Logger.CancelRequested)
                        {
                            throw new Exception(StringTable.Get(-1452517599));
                        }
                        Thread.Sleep(100);
                    }
                    // Each retry shifts the bit period to 198, 196, 204 and 194 ms, then 192 ms on
                    // the last attempt, where the sleep phase also shrinks to 100 ms.
                    if (attemptsLeft == 5)
                    {
                        bitEnd = 198;
                    }
                    else if (attemptsLeft == 4)
                    {
                        bitEnd = 196;
                    }
                    else if (attemptsLeft == 3)
                    {
                        bitEnd = 204;
                    }
                    else if (attemptsLeft == 2)
                    {
                        bitEnd = 194;
                    }
                    else if (attemptsLeft == 1)
                    {
                        bitStart = 100;
                        bitEnd = 192;
                    }
                }
            }
            Logger.Write(StringTable.Get(-1453020683), 1);
            if (this.mode == ConnectionMode.ReadErrors)
            {
                // The fault read waits 200 ms after the handshake.
                Thread.Sleep(200);
                this.faultCodes = this.ReadChannels();
            }
            if (this.mode != ConnectionMode.Normal)
            {
                // false: this planned end of a non-Normal session is not reported as a lost
                // connection.
                this.EndSession(false);
                return;
            }
            if (Logger.CancelRequested)
            {
                throw new Exception(StringTable.Get(-1452517599));
            }
            // stopRequested must be false before either thread starts, because both loops exit
            // while it is true. Both threads run during the identification reads below, and all
            // three take turns on the port through portBusy.
            Thread keepAliveThread = new Thread(new ThreadStart(this.KeepAliveLoop));
            keepAliveThread.Priority = ThreadPriority.Highest;
            this.stopRequested = false;
            keepAliveThread.Start();
            Thread pollThread = new Thread(new ThreadStart(this.PollLoop));
            pollThread.Priority = ThreadPriority.Highest;
            pollThread.Start();
            for (i = 0; i < this.identificationEntries.Count; i++)
            {
                DeviceEntry entry = this.identificationEntries[i];
                // A first packet that starts with 0 (a reply length of zero) is not sent; the
                // entry shows the wake-up identifier instead.
                if (entry.Packets[0][0] == 0)
                {
                    entry.SetTooltip(this.identifier);
                }
                else
                {
                    entry.SetTooltip(this.DecodeFrameRetry(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                }
            }
            this.connected = true;
            this.OnConnected();
            return;
        }
        // Demo path: after a 2 s wait, the identification entries decode demoFrames[0], and only
        // the poll thread starts, with no keep-alive thread.
        byte[][] demoFrames = new byte[3][];
        demoFrames[0] = new byte[] { 1, 2, 151, 50, 48, 9, 37, 0, 96, 101, 103, 103 };
        demoFrames[1] = new byte[] { 11, 244, 170, 80 };
        demoFrames[2] = new byte[] { 11, 244, 255, 0 };
        for (i = 0; i < 20; i++)
        {
            if (Logger.CancelRequested)
            {
                throw new Exception(StringTable.Get(-1452517599));
            }
            Thread.Sleep(100);
        }
        Logger.Write(StringTable.Get(-1452517585), 1);
        this.identifier = StringTable.Get(-1452516739);
        for (i = 0; i < this.identificationEntries.Count; i++)
        {
            DeviceEntry entry = this.identificationEntries[i];
            if (entry.Packets[0][0] == 0)
            {
                entry.SetTooltip(this.identifier);
            }
            else
            {
                entry.SetTooltip(this.DecodeFrame(demoFrames[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
            }
        }
        this.stopRequested = false;
        this.connected = true;
        Thread thread = new Thread(new ThreadStart(this.PollLoop));
        thread.Priority = ThreadPriority.Highest;
        thread.Start();
        this.OnConnected();
        // The demo branch always ends by throwing; the catch maps that message and passes false to
        // EndSession, so the session is not treated as a lost connection.
        throw new Exception(StringTable.Get(-1452517394));
    }
    catch (Exception ex)
    {
        // A cancel, and a failed wake-up outside simulation, each set their own lastError text;
        // any other message leaves lastError as it was.
        if (ex.Message == StringTable.Get(-1452517599))
        {
            this.lastError = StringTable.Get(-1452517500);
        }
        if (ex.Message == StringTable.Get(-1452517394) && !Logger.SimulationMode)
        {
            this.lastError = StringTable.Get(-1452966612);
        }
        Logger.Write(ex.Message, 2);
        Logger.Write(StringTable.Get(-1452518274), 1);
        // EndSession gets true only for messages other than wake-up failure, port-open failure and
        // cancel.
        this.EndSession(ex.Message != StringTable.Get(-1452517394) && ex.Message != StringTable.Get(-1452518292) && ex.Message != StringTable.Get(-1452517599));
    }
}

/// <summary>
/// Repeats Run's wake-up with fixed 130/200 ms bit timing, after a 1.8 s pause that stopRequested
/// cuts short. It returns true on a valid sync byte and checksum, and false on any failure.
/// </summary>
private bool ReinitializeLink()
{
    this.reconnectAttempts++;
    if (this.reconnectAttempts > 5)
    {
        return false;
    }
    for (int i = 0; i < 18; i++)
    {
        if (this.stopRequested)
        {
            return false;
        }
        Thread.Sleep(100);
    }
    try
    {
        BitArray addressBits = new BitArray(new byte[] { this.unitAddress });
        this.lastTransfer = Logger.GetTime();
        this.port.ReadTimeout = 1;
        Logger.Write(StringTable.Get(-1452966678) + ByteFormatter.ToHex(this.unitAddress) + StringTable.Get(-1452966713), 1);
        for (int i = -1; i < addressBits.Length; i++)
        {
            if (i == -1)
            {
                this.port.RtsEnable = true;
                this.port.BreakState = true;
            }
            else
            {
                this.port.RtsEnable = !addressBits[i];
                this.port.BreakState = !addressBits[i];
            }
            while (this.lastTransfer + 130 > Logger.GetTime())
            {
                Thread.Sleep(10);
            }
            while (this.lastTransfer + 200 > Logger.GetTime())
            {
            }
            this.lastTransfer = Logger.GetTime();
        }
        this.port.RtsEnable = false;
        this.port.BreakState = false;
        try
        {
            this.port.ReadExisting();
        }
        catch (Exception)
        {
        }
        this.port.ReadTimeout = this.initReadTimeout;
        this.lastTransfer = Logger.GetTime();
        Logger.Write(StringTable.Get(-1452966708), 1);
        byte sum = 0;
        byte sync = (byte)this.port.ReadByte();
        sum += sync;
        if (sync != 85)
        {
            Logger.Write(StringTable.Get(-1452966738), 1);
            throw new Exception(StringTable.Get(-1452966540));
        }
        byte key1 = (byte)this.port.ReadByte();
        sum += key1;
        byte key2 = (byte)this.port.ReadByte();
        sum += key2;
        byte key3 = (byte)this.port.ReadByte();
        sum += key3;
        byte key4 = (byte)this.port.ReadByte();
        sum += key4;
        byte check = (byte)this.port.ReadByte();
        byte rawCheck = check;
        check &= 127;
        sum &= 127;
        if (check != sum)
        {
            Logger.Write(StringTable.Get(-1452966567), 1);
            throw new Exception(StringTable.Get(-1452966597));
        }
        this.identifier = ByteFormatter.ToHex(new byte[] { key1, key2, key3, key4, rawCheck });
        // Afterwards the read timeout is 400 ms, rather than the 1000 ms Run sets after its
        // handshake.
        this.port.ReadTimeout = 400;
    }
    catch (Exception)
    {
        // BreakState is reset in its own try so that an exception from it cannot escape; the
        // caller sees only false.
        try
        {
            this.port.BreakState = false;
        }
        catch (Exception)
        {
        }
        return false;
    }
    return true;
}

/// <summary>
/// Does nothing once a disconnect is under way. In demo mode only a forced call proceeds. The 500
/// ms sleep lets the worker threads see stopRequested and leave their loops before the port closes.
/// </summary>
public override void Disconnect(bool showReason, bool force)
{
    if (this.stopRequested)
    {
        return;
    }
    Logger.Write(StringTable.Get(-1452518316) + (showReason ? StringTable.Get(-1452518327) : string.Empty), 1);
    if (Logger.SimulationMode && !force)
    {
        return;
    }
    this.stopRequested = true;
    this.connected = false;
    Thread.Sleep(500);
    // A failed close is only logged. OnFinished runs whether or not the port was open.
    if (this.port != null && this.port.IsOpen)
    {
        try
        {
            this.port.Close();
            Logger.Write(StringTable.Get(-1452518377), 1);
        }
        catch (Exception ex)
        {
            Logger.Write(StringTable.Get(-1452518387) + ex.Message, 1);
        }
        Logger.Write(StringTable.Get(-1452518182), 1);
        Logger.Write(StringTable.Get(-1452517520), 1);
    }
    this.OnFinished(force);
}

/// <summary>
/// Sends the six basic requests, or uses demoResponses in simulation. Each set bit k of reply byte
/// 2 for request i adds the code faultCodeBases[i] + k + 1. Example: request 0 (base 128) with byte
/// 2 = 5 sets bits 0 and 2, which gives codes 129 and 131.
/// </summary>
public List<LabelInfo> ReadBasicFaults()
{
    List<LabelInfo> faults = new List<LabelInfo>();
    List<byte> codes = new List<byte>();
    for (int i = 0; i < this.basicFaultRequests.Length; i++)
    {
        byte[] response;
        if (Logger.SimulationMode)
        {
            response = ByteFormatter.FromHex(this.demoResponses[i]);
        }
        else
        {
            response = this.Transact(ByteFormatter.FromHex(this.basicFaultRequests[i]));
        }
        // Only a 4-byte reply is decoded. A failed Transact returns an empty array, which is only
        // logged.
        if (response.Length == 4)
        {
            for (int k = 0; k < 8; k++)
            {
                if ((response[2] & this.bitMasks[k]) != 0)
                {
                    byte item = this.faultCodeBases[i];
                    item += (byte)(k + 1);
                    codes.Add(item);
                }
            }
        }
        else
        {
            Logger.Write(StringTable.Get(-1452518234), 1);
        }
    }
    for (int j = 0; j < codes.Count; j++)
    {
        try
        {
            if (codes[j] > 0)
            {
                LabelInfo info = new LabelInfo();
                byte code = codes[j];
                // The low 7 bits give the Key and Label in hex. A set top bit gives Level 1 and
                // the other Source text. Example: 129 becomes code 1 with Level 1, and 3 stays 3
                // with Level 0.
                code &= 127;
                bool highBit = code != codes[j];
                info.Key = ByteFormatter.ToHex(new byte[] { code }).Replace(StringTable.Get(-1452517520), string.Empty);
                info.Level = (byte)(highBit ? 1 : 0);
                info.Flags = 0;
                info.Source = string.Empty;
                info.Target = string.Empty;
                info.Owner = string.Empty;
                info.Label = ByteFormatter.ToHex(new byte[] { code }).Replace(StringTable.Get(-1452517520), string.Empty);
                info.Source = highBit ? Localizer.Translate(StringTable.Get(-1452518926)) : Localizer.Translate(StringTable.Get(-1452516263));
                faults.Add(info);
            }
        }
        catch (Exception)
        {
            // A code that fails to convert is logged and skipped, and the rest are still returned.
            Logger.Write(StringTable.Get(-1452515394), 0);
        }
    }
    return faults;
}

public override List<LabelInfo> ReadChannels()
{
    // When variant matches, only the six basic requests are read.
    if (this.variant == StringTable.Get(-1452516788))
    {
        return this.ReadBasicFaults();
    }
    List<LabelInfo> faults = new List<LabelInfo>();
    List<byte> codes = new List<byte>();
    // Same decoding as ReadBasicFaults, over all twelve requests. Codes are not deduplicated, so
    // the repeated bases can list the same code twice.
    for (int i = 0; i < this.faultRequests.Length; i++)
    {
        byte[] response;
        if (Logger.SimulationMode)
        {
            response = ByteFormatter.FromHex(this.demoResponses[i]);
        }
        else
        {
            response = this.Transact(ByteFormatter.FromHex(this.faultRequests[i]));
        }
        if (response.Length == 4)
        {
            for (int k = 0; k < 8; k++)
            {
                if ((response[2] & this.bitMasks[k]) != 0)
                {
                    byte item = this.faultCodeBases[i];
                    item += (byte)(k + 1);
                    codes.Add(item);
                }
            }
        }
        else
        {
            Logger.Write(StringTable.Get(-1452518234), 1);
        }
    }
    for (int j = 0; j < codes.Count; j++)
    {
        try
        {
            if (codes[j] > 0)
            {
                LabelInfo info = new LabelInfo();
                byte code = codes[j];
                code &= 127;
                bool highBit = code != codes[j];
                info.Key = ByteFormatter.ToHex(new byte[] { code }).Replace(StringTable.Get(-1452517520), string.Empty);
                info.Level = (byte)(highBit ? 1 : 0);
                info.Flags = 0;
                info.Source = string.Empty;
                info.Target = string.Empty;
                info.Owner = string.Empty;
                info.Label = ByteFormatter.ToHex(new byte[] { code }).Replace(StringTable.Get(-1452517520), string.Empty);
                info.Source = highBit ? Localizer.Translate(StringTable.Get(-1452518926)) : Localizer.Translate(StringTable.Get(-1452516263));
                faults.Add(info);
            }
        }
        catch (Exception)
        {
            Logger.Write(StringTable.Get(-1452515394), 0);
        }
    }
    return faults;
}

/// <summary>
/// In simulation, later fault reads use the replacement replies. On the device, clearFaultsFrame is
/// sent and a bad reply is only logged.
/// </summary>
public override void ResetProbeFrames()
{
    if (Logger.SimulationMode)
    {
        this.demoResponses = new string[]
        {
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516195),
            StringTable.Get(-1452516149),
            StringTable.Get(-1452516149)
        };
    }
    else
    {
        byte[] response = this.Transact(this.clearFaultsFrame);
        // The length is checked first, so an empty reply from a failed Transact is never indexed.
        if (response.Length < 4 || response[3] != 170)
        {
            Logger.Write(StringTable.Get(-1452518015), 1);
        }
    }
}

/// <summary>
/// Both paths report false with the same translated text; the simulated path does so after 3 s.
/// </summary>
protected override void OnRecordError(DeviceEntry entry)
{
    if (Logger.SimulationMode)
    {
        Thread.Sleep(3000);
        this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
    }
    else
    {
        this.SendAndWait(entry);
    }
}

private void SendAndWait(DeviceEntry entry)
{
    // The reply is discarded.
    this.Transact(entry.Packets[0]);
    // Waits up to 10 s after sending; once Logger.CancelRequested is set the remaining passes skip the sleep
    // and return at once.
    for (int i = 0; i < 100; i++)
    {
        if (!Logger.CancelRequested)
        {
            Thread.Sleep(100);
        }
    }
    this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
}

/// <summary>
/// A failed exchange yields an empty array, so the frame is sent once more. A second empty reply
/// decodes to an empty string.
/// </summary>
public override string DecodeFrameRetry(byte[] frame, string key, int offset, int length, string[] tags, string extra)
{
    byte[] response = this.Transact(frame);
    if (response.Length == 0)
    {
        response = this.Transact(frame);
    }
    return this.DecodeFrame(response, key, offset, length, tags, extra);
}

/// <summary>
/// portBusy is a busy flag shared by the poll and keep-alive threads so that only one exchange uses the
/// port at a time. TakePort checks and sets it under a lock, so two threads cannot both take it.
/// </summary>
private byte[] Transact(byte[] frame)
{
    byte[] result = new byte[0];
    try
    {
        this.TakePort();
        // TransactCore handles its own failures and returns an empty array for them.
        result = this.TransactCore(frame);
    }
    finally
    {
        this.portBusy = false;
    }
    return result;
}

/// <summary>
/// Byte 0 of the frame is the reply length; bytes 1 onward are sent one at a time with an echo
/// check. Example: keepAliveFrame sends four bytes and reads four back. Success resets errorCount,
/// and any failure returns an empty array.
/// </summary>
private byte[] TransactCore(byte[] frame)
{
    string log = string.Empty;
    try
    {
        while (Logger.GetTime() < this.lastTransfer + this.frameGap)
        {
            Thread.Sleep(1);
        }
        // Clears stale input so that the first echo read matches the first byte sent.
        this.port.ReadExisting();
        byte expectedLength = frame[0];
        for (int i = 1; i < frame.Length; i++)
        {
            log += this.SendEchoByte(frame[i]);
        }
        Logger.Write(log, 0);
        log = string.Empty;
        byte[] result = this.ReadBytes(expectedLength);
        this.errorCount = 0;
        return result;
    }
    catch (Exception ex)
    {
        // Once stopRequested is set, failures are neither logged nor recovered.
        if (!this.stopRequested)
        {
            if (log != string.Empty)
            {
                Logger.Write(log, 0);
            }
            Logger.Write(ex.Message + StringTable.Get(-1452518424), 1);
            // The first two failures only drain up to 10 stray bytes. The third triggers a
            // reconnect, and errorCount stays at 2 afterwards, so every later failure also reconnects
            // until a success resets it to 0.
            if (this.errorCount > 1)
            {
                if (this.ReinitializeLink())
                {
                    // The failed frame is not resent; the caller still gets an empty array.
                    this.errorCount = 2;
                }
                else
                {
                    // portBusy is cleared here because EndSession may end the session before the finally in
                    // Transact runs.
                    this.portBusy = false;
                    Logger.Write(StringTable.Get(-1452518442), 1);
                    this.EndSession(true);
                }
            }
            else
            {
                this.errorCount++;
                // A short timeout to drain stray bytes, then the normal 400 ms again.
                this.port.ReadTimeout = 100;
                try
                {
                    for (int i = 0; i < 10; i++)
                    {
                        this.port.ReadByte();
                    }
                }
                catch (Exception)
                {
                }
                this.port.ReadTimeout = 400;
            }
        }
        return new byte[0];
    }
}

/// <summary>
/// offset counts from the byte after frame[0], and at most length bytes from there go to
/// FormatValue. Example: a 4-byte reply with offset 1 and length 1 gives data = { frame[2] }. A
/// frame no longer than offset + 1 returns an empty string without calling FormatValue.
/// </summary>
public override string DecodeFrame(byte[] frame, string key, int offset, int length, string[] tags, string extra)
{
    string result = string.Empty;
    offset++;
    if (frame.Length <= offset)
    {
        return result;
    }
    int count = frame.Length - offset;
    if (length < count)
    {
        count = length;
    }
    byte[] data = new byte[count];
    for (int i = 0; i < data.Length; i++)
    {
        data[i] = frame[i + offset];
    }
    result = this.FormatValue(data, key, tags, extra);
    return result;
}

/// <summary>
/// Busy-waits byteGap, sends one byte, then reads it back. If the byte read differs, the echo error
/// is thrown; a read timeout propagates to TransactCore.
/// </summary>
private string SendEchoByte(byte value)
{
    string log = string.Empty;
    while (Logger.GetTime() < this.lastTransfer + this.byteGap)
    {
    }
    this.port.Write(new byte[] { value }, 0, 1);
    this.lastTransfer = Logger.GetTime();
    log = string.Concat(this.logSentPrefix, this.lastTransfer, this.logSentSeparator, ByteFormatter.ToHex(value));
    byte echo = (byte)this.port.ReadByte();
    int elapsed = Logger.GetTime() - this.lastTransfer;
    // The timestamp moves on by a third of the echo delay, so a slow echo pushes the next byte gap
    // back. An echo over 15 ms sets slowEchoBlinks to 25.
    this.lastTransfer += elapsed / 3;
    if (elapsed > 15)
    {
        this.slowEchoBlinks = 25;
    }
    if (value != echo)
    {
        throw new Exception(this.echoErrorMessage);
    }
    return log;
}

/// <summary>
/// A timeout after at least one byte keeps what was read and leaves the rest as 0. Example: count 4
/// with two bytes read returns { b0, b1, 0, 0 }. With no byte read, the exception is rethrown to
/// TransactCore. lastTransfer moves only when a reply is returned.
/// </summary>
private byte[] ReadBytes(int count)
{
    byte[] reply = new byte[count];
    if (count == 0)
    {
        return reply;
    }
    int received = 0;
    try
    {
        for (int i = 0; i < count; i++)
        {
            reply[i] = (byte)this.port.ReadByte();
            received++;
        }
    }
    catch (Exception)
    {
        Logger.Write(string.Concat(StringTable.Get(-1452967320), received, StringTable.Get(-1452516506)), 0);
        if (received == 0)
        {
            throw;
        }
    }
    this.lastTransfer = Logger.GetTime();
    Logger.Write(this.logReceivedPrefix + ByteFormatter.ToHex(reply), 0);
    return reply;
}

/// <summary>
/// Runs until stopRequested, checking every 60 ms. Each cycle queries the selected live entries,
/// reads fault labels if enabled, records a sample and adapts the cycle spacing.
/// </summary>
private void PollLoop()
{
    Logger.Write(StringTable.Get(-1452518479), 1);
    Logger.LastReadTime = 0;
    while (!this.stopRequested)
    {
        Thread.Sleep(60);
        // Without an open port the loop ends, except in simulation.
        if (!(this.port != null && this.port.IsOpen || Logger.SimulationMode))
        {
            Logger.Write(StringTable.Get(-1452518496), 1);
            return;
        }
        // A cycle starts only after ReadInterval ms have passed since the last one and the port is free.
        if (Logger.GetTime() <= Logger.LastReadTime + Logger.ReadInterval || this.portBusy)
        {
            continue;
        }
        Logger.LastReadTime = Logger.GetTime();
        // With reading disabled the cycle still counts as started, so the next check waits another
        // ReadInterval.
        if (!Logger.ReadingEnabled)
        {
            Thread.Sleep(100);
            continue;
        }
        for (int i = 0; i < this.liveEntries.Count; i++)
        {
            DeviceEntry entry = this.liveEntries[i];
            if (!entry.Selected)
            {
                continue;
            }
            if (Logger.SimulationMode)
            {
                byte[][] simulatedResponses = new byte[7][];
                simulatedResponses[0] = new byte[] { 4, 251, 69, 145 };
                simulatedResponses[1] = new byte[] { 4, 251, 0, 198 };
                simulatedResponses[2] = new byte[] { 4, 251, 0, 15 };
                simulatedResponses[3] = new byte[] { 4, 251, 0, 92 };
                simulatedResponses[4] = new byte[] { 4, 251, 0, 229 };
                simulatedResponses[5] = new byte[] { 4, 251, 0, 128 };
                simulatedResponses[6] = new byte[] { 6, 90, 153, 32, 3, 7, 19 };
                // In simulation each selected entry shows a random value from 0 to 99. An entry
                // whose key has the tested prefix shows a decoded fixed reply instead.
                entry.SetTooltip(string.Concat(this.random.Next(0, 100)));
                if (entry.Key.StartsWith(StringTable.Get(-1452516131)))
                {
                    entry.SetTooltip(this.DecodeFrame(simulatedResponses[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                }
                Thread.Sleep(this.demoDelay);
            }
            else
            {
                entry.SetTooltip(this.DecodeFrameRetry(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                // Checked after each entry, so a disconnect stops the loop partway through a
                // cycle.
                if (this.stopRequested)
                {
                    Logger.Write(StringTable.Get(-1452519344), 1);
                    return;
                }
            }
        }
        if (Logger.ReadErrorsEnabled)
        {
            List<LabelInfo> faults = this.ReadChannels();
            string labels = string.Empty;
            for (int j = 0; j < faults.Count; j++)
            {
                // Each label is followed by the separator string, the last one included.
                labels = labels + faults[j].GetLabel() + StringTable.Get(-1452517520);
            }
            this.faultLabels = labels;
        }
        else
        {
            this.faultLabels = string.Empty;
        }
        if (Logger.RecordingActive && Logger.Recordings.Count > 0)
        {
            Logger.CurrentRecording().Record(Logger.GetTime());
        }
        this.cycleCompleted = true;
        // CycleTime keeps the longest cycle while RecordingActive is set; otherwise it follows the latest cycle, and
        // that becomes the spacing for the next cycle.
        int elapsed = Logger.GetTime() - Logger.LastReadTime;
        // Example without recording: CycleTime 500 and a 300 ms cycle set both CycleTime and
        // ReadInterval to 300. While recording, a 700 ms cycle raises CycleTime to 700 and leaves
        // ReadInterval unchanged.
        if (elapsed > Logger.CycleTime)
        {
            Logger.CycleTime = elapsed;
        }
        if (!Logger.RecordingActive)
        {
            if (elapsed < Logger.CycleTime)
            {
                Logger.CycleTime = elapsed;
            }
            Logger.ReadInterval = Logger.CycleTime;
        }
    }
    Logger.Write(StringTable.Get(-1452519356), 1);
}

/// <summary>
/// Every 20 ms, once the port has been idle for keepAliveInterval and is free, sends
/// keepAliveFrame. A reply of at least 4 bytes whose first byte is 0 counts as alive. After two bad
/// replies in a row it logs, and ends the session if the last reply was empty and errorCount is
/// above 2. It exits when stopRequested is set or the port closes.
/// </summary>
private void KeepAliveLoop()
{
    Logger.Write(StringTable.Get(-1452519365), 1);
    while (!this.stopRequested)
    {
        Thread.Sleep(20);
        if (this.port == null || !this.port.IsOpen)
        {
            Logger.Write(StringTable.Get(-1452519382), 1);
            return;
        }
        if (Logger.GetTime() <= this.lastTransfer + this.keepAliveInterval || this.portBusy)
        {
            continue;
        }
        byte[] response = this.Transact(this.keepAliveFrame);
        if (response.Length >= 4 && response[0] == 0)
        {
            continue;
        }
        // The second try follows at once, without waiting another interval.
        response = this.Transact(this.keepAliveFrame);
        if (response.Length >= 4 && response[0] == 0)
        {
            continue;
        }
        Logger.Write(StringTable.Get(-1452519394), 1);
        if (response.Length == 0 && this.errorCount > 2)
        {
            Logger.Write(StringTable.Get(-1452519179), 1);
            this.EndSession(true);
        }
    }
    Logger.Write(StringTable.Get(-1452519189), 1);
}
}
