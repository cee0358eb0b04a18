/*
 * Talks to one unit over a serial line and keeps the connection alive. RunSession opens the port,
 * wakes the unit by clocking its address out through RTS and break state, checks the reply header,
 * and then starts a keep-alive thread and a polling thread. All later traffic goes down one path:
 * ReadAllBlocks takes the port, SendRequest writes the request and its checksum through
 * SendByte/WriteByte/CheckEcho, and ReadBlock reads each length-prefixed reply. The threads share
 * lastTransfer for line timing, portBusy to take turns on the port, errorCount to count
 * consecutive failures, and stopRequested to end their loops. Repeated failures run Reinitialize,
 * which repeats the wake-up, and simulation mode replaces replies with canned bytes.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements the DeviceBase session: connecting, disconnecting, polling live entries, running
/// commands and reading fault records in one of three reply layouts chosen by variant.
/// </summary>
public sealed class PortSession : DeviceBase
{
    private int DELAY_BETWEEN_TRIES;
    private int DELAY_BETWEEN_REPEATS;
    /// <summary>
    /// Read timeout applied while the six wake-up header bytes are read; after a wake-up the port
    /// runs with 350 instead.
    /// </summary>
    private int TIME_OUT_READ_BYTE;
    /// <summary>
    /// Minimum gap, in Logger.GetTime units, between lastTransfer and the next byte written by
    /// WriteByte or SendByte.
    /// </summary>
    private int DELAY_BETWEEN_BYTES;
    /// <summary>
    /// Pause after each simulated live entry, so that simulated polling takes time much as real
    /// requests do.
    /// </summary>
    private int DUMMY_READ_DELAY;
    /// <summary>
    /// Minimum gap after lastTransfer before SendRequest starts writing a new request.
    /// </summary>
    private int DELAY_BEFORE_COMMAND;
    /// <summary>
    /// threadKeepAlive sends a keep-alive only after the line has been quiet for longer than this.
    /// </summary>
    private int KEEP_ALIVE_INTERVAL;
    /// <summary>
    /// Sent as the keep-alive, and also by ReadAllBlocks to fetch each further block of a
    /// multi-block reply.
    /// </summary>
    private byte[] REQUEST_KEEP_ALIVE;
    private byte[] DUMMY_ERROR_BLOCK;
    private byte[] DUMMY_BIT_TABLE;
    private byte[] DUMMY_RECORD_BLOCK;
    /// <summary>
    /// Request for fault data, sent by all three record readers.
    /// </summary>
    private byte[] REQUEST_ERROR_CODES;
    private byte[] REQUEST_CLEAR_ERRORS;
    /// <summary>
    /// Counts Reinitialize calls for the life of this object; no other code in this class resets
    /// it.
    /// </summary>
    private int connectionFailedCount;
    /// <summary>
    /// Indexed by the low five bits of a record's status byte; indexes past its end use a fallback
    /// text.
    /// </summary>
    private string[] ERROR_TYPE_NAMES;
    /// <summary>
    /// BIT_MASKS[b] equals 1 &lt;&lt; b, which lets ReadBitTable test bit b of a bitmap byte.
    /// </summary>
    private byte[] BIT_MASKS;
    /// <summary>
    /// Prefixes for the byte-level log lines that WriteByte and ReadBlock build.
    /// </summary>
    private string TIME_PREFIX;
    private string SEND_PREFIX;
    private string FAST_BYTE;
    private string ECHO_PREFIX;
    private string ERROR_SENDED_DATA_CHECK_FAILED;
    private string RECEIVED_PREFIX;

    /// <summary>
    /// The protocol constants are those of the siblings that speak the same protocol: the block
    /// requests, fault texts and simulated replies of AdapterDevice, the line timing and log texts
    /// of MeterReader.
    /// </summary>
    public PortSession(byte address, List<DeviceEntry> entries, List<DeviceEntry> pollEntries)
    {
        // The address is clocked out during every wake-up, in RunSession and again in
        // Reinitialize.
        unitAddress = address;
        identificationEntries = entries;
        liveEntries = pollEntries;
        // All delays here are compared with differences of Logger.GetTime.
        TIME_OUT_READ_BYTE = 1000;
        DELAY_BETWEEN_BYTES = 3;
        DELAY_BEFORE_COMMAND = 3;
        DUMMY_READ_DELAY = 40;
        KEEP_ALIVE_INTERVAL = 350;
        // In each of these requests the first byte equals the request's length, which is the
        // length-first layout ReadBlock expects in replies. SendRequest appends the checksum.
        REQUEST_KEEP_ALIVE = new byte[] { 2, 9 };
        REQUEST_ERROR_CODES = new byte[] { 2, 7 };
        REQUEST_CLEAR_ERRORS = new byte[] { 2, 5 };
        // Simulated fault replies: four 5-byte records, the same records with a sixth byte, and
        // two 8-byte bitmaps.
        DUMMY_ERROR_BLOCK = new byte[] { 21, 252, 60, 75, 49, 115, 8, 14, 71, 55, 161, 147, 14, 97, 63, 167, 170, 2, 70, 81, 188, 160 };
        // Same layout as DUMMY_ERROR_BLOCK but with a sixth byte per record, matching the 6-byte
        // stride ReadAllRecords uses for one variant.
        DUMMY_RECORD_BLOCK = new byte[] { 25, 252, 60, 75, 49, 115, 8, 0, 14, 71, 55, 161, 147, 0, 14, 97, 63, 167, 170, 0, 2, 70, 81, 188, 160, 0 };
        DUMMY_BIT_TABLE = new byte[] { 18, 252, 9, 0, 0, 128, 0, 0, 0, 0, 1, 0, 32, 128, 0, 0, 0, 0 };
        // Single-bit masks for bits 0 to 7.
        BIT_MASKS = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
        // Nineteen translated names, so status values 19 to 31 in the low five bits fall back to
        // the default type text in the record readers.
        ERROR_TYPE_NAMES = new string[] {
            Localizer.Translate(StringTable.Get(-1452515793)),
            Localizer.Translate(StringTable.Get(-1452519130)),
            Localizer.Translate(StringTable.Get(-1452519092)),
            Localizer.Translate(StringTable.Get(-1452519111)),
            Localizer.Translate(StringTable.Get(-1452519163)),
            Localizer.Translate(StringTable.Get(-1452519144)),
            Localizer.Translate(StringTable.Get(-1452515820)),
            Localizer.Translate(StringTable.Get(-1452515839)),
            Localizer.Translate(StringTable.Get(-1452515826)),
            Localizer.Translate(StringTable.Get(-1452519149)),
            Localizer.Translate(StringTable.Get(-1452515589)),
            Localizer.Translate(StringTable.Get(-1452515616)),
            Localizer.Translate(StringTable.Get(-1452515603)),
            Localizer.Translate(StringTable.Get(-1452515622)),
            Localizer.Translate(StringTable.Get(-1452515641)),
            Localizer.Translate(StringTable.Get(-1452515636)),
            Localizer.Translate(StringTable.Get(-1452515655)),
            Localizer.Translate(StringTable.Get(-1452515674)),
            Localizer.Translate(StringTable.Get(-1452515693))
        };
        // Log prefixes are stored untranslated because they only appear in byte traces.
        TIME_PREFIX = StringTable.Get(-1452966852);
        SEND_PREFIX = StringTable.Get(-1452966869);
        ECHO_PREFIX = StringTable.Get(-1452966892);
        ERROR_SENDED_DATA_CHECK_FAILED = StringTable.Get(-1452966666);
        RECEIVED_PREFIX = StringTable.Get(-1452975445);
    }

    /// <summary>
    /// Connects and, unless oneShot is set, starts the keep-alive and polling threads. All failures
    /// end in the outer catch, which chooses lastError and the EndSession argument by matching the
    /// exception message text.
    /// </summary>
    public override void RunSession(CancelToken token, bool oneShot)
    {
        try
        {
            // Gives SendRequest a fresh count of consecutive failures for this session.
            errorCount = 0;
            // A full session first waits 0.5 s in five 100 ms steps and checks for cancellation at
            // each step.
            if (!oneShot)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (token != null && token.IsCancelled())
                    {
                        // This cancellation text is matched in the outer catch, which maps it to
                        // its own lastError text.
                        throw new Exception(StringTable.Get(-1452517599));
                    }
                    Thread.Sleep(100);
                }
            }
            if (Logger.SimulationMode)
            {
                // Canned replies; only the third is decoded here, for the identification entries.
                byte[][] simulatedResponses = new byte[3][];
                simulatedResponses[0] = new byte[] { 0x1A, 0xF6, 0x5F, 0x44, 0x35, 0x68, 0x5F, 0x5F, 0x41, 0x38,
                     0x5F, 0x5F, 0x41, 0x30, 0x34, 0x36, 0x34, 0x37, 0x33, 0x39, 0x38, 0x34,
                     0x33, 0x32, 0x39, 0x36 };
                simulatedResponses[1] = new byte[] { 0x1A, 0xF6, 0x5F, 0x44, 0x35, 0x6D, 0x5F, 0x5F, 0x41, 0x44, 0x5F, 0x5F,
                    0x42, 0x30, 0x34, 0x36, 0x35, 0x33, 0x34, 0x37, 0x30, 0x34, 0x33,
                    0x39, 0x39, 0x37, 0x45 };
                simulatedResponses[2] = new byte[] { 0x0E, 0xF6, 0x14, 0x07, 0x03, 0x16, 0x10, 0x10, 0x06, 0x00, 0x51,
                    0x71, 0x18, 0x16, 0x4E };
                Thread.Sleep(2000);
                Logger.Write(StringTable.Get(-1452517585), 1);
                // In simulation the identifier comes from a fixed text rather than from a wake-up
                // header.
                identifier = StringTable.Get(-1452515688);
                for (int i = 0; i < identificationEntries.Count; i++)
                {
                    DeviceEntry entry = identificationEntries[i];
                    // An entry whose first request starts with byte 0 shows the identifier; every
                    // other entry shows a slice of a reply.
                    if (entry.Packets[0][0] == 0)
                        entry.SetTooltip(identifier);
                    else
                        entry.SetTooltip(DecodeSlice(simulatedResponses[2], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                }
                // Cleared before the thread starts, because threadGetData loops only while
                // stopRequested is false.
                stopRequested = false;
                connected = true;
                Thread tDemo = new Thread(new ThreadStart(threadGetData));
                tDemo.Priority = ThreadPriority.Highest;
                tDemo.Start();
                OnConnected();
                // Demo mode ends by throwing. The outer catch then logs and closes the log, but
                // the demo thread and connected stay set.
                throw new Exception(StringTable.Get(-1452517394));
            }
            // For interface types 4 and 5, DeviceProbe2.ProbeDevice runs before the port is
            // opened. Type 5 adds a 2.5 s wait before the probe and a 3.5 s wait after it, and
            // each wait can be cancelled in 100 ms steps.
            if (PortSettings.GetInterfaceType() == 4 || PortSettings.GetInterfaceType() == 5)
            {
                if (PortSettings.GetInterfaceType() == 5)
                {
                    for (int i = 0; i < 25; i++)
                    {
                        if (token != null && token.IsCancelled())
                            throw new Exception(StringTable.Get(-1452517599));
                        Thread.Sleep(100);
                    }
                }
                DeviceProbe2.ProbeDevice();
                Thread.Sleep(500);
                if (PortSettings.GetInterfaceType() == 5)
                {
                    for (int i = 0; i < 35; i++)
                    {
                        if (token != null && token.IsCancelled())
                            throw new Exception(StringTable.Get(-1452517599));
                        Thread.Sleep(100);
                    }
                }
            }
            try
            {
                // 4800 baud, 8 data bits, no parity, one stop bit, no handshake. Replies are read
                // by polling ReadByte and not through events.
                port = new SerialPort(PortSettings.GetPortName(), 4800, Parity.None, 8, StopBits.One);
                port.WriteBufferSize = 2;
                port.ReceivedBytesThreshold = 1000;
                port.Handshake = Handshake.None;
                port.Open();
                Logger.Write(StringTable.Get(-1453020271), 1);
            }
            catch (Exception e)
            {
                // lastError keeps the system's message. The fixed text thrown next is one of the
                // three messages for which the outer catch passes false to EndSession.
                lastError = e.Message;
                Logger.Write(e.Message, 1);
                throw new Exception(StringTable.Get(-1452518292));
            }
            if (token != null && token.IsCancelled())
            {
                throw new Exception(StringTable.Get(-1452517599));
            }
            // The wake-up is tried up to four times with 2.5 s between attempts, or only once in
            // a one-shot run. The exception on the final failure is recognised by message text in the
            // outer catch.
            int attemptsLeft = 4;
            if (oneShot)
                attemptsLeft = 1;

            while (attemptsLeft > 0)
            {
                try
                {
                    // A BitArray built from one byte holds its 8 bits with the lowest bit at index
                    // 0, so the address goes out least significant bit first.
                    BitArray byteBits = new BitArray(new byte[] { unitAddress });
                    lastTransfer = Logger.GetTime();
                    port.ReadTimeout = 1;
                    Logger.Write(StringTable.Get(-1452966678) + ByteFormatter.ToHex(unitAddress) +
                        StringTable.Get(-1452966713), 1);
                    // Step -1 is a leading period with RTS and break both on. Each later step sets
                    // both to the inverse of one address bit. For address 0x01, break is off for
                    // bit 0 and on for bits 1 to 7.
                    for (int i = -1; i < byteBits.Length; i++)
                    {
                        if (i == -1)
                        {
                            port.RtsEnable = true;
                            port.BreakState = true;
                        }
                        else
                        {
                            port.RtsEnable = !byteBits[i];
                            port.BreakState = !byteBits[i];
                        }
                        // The coarse wait sleeps in 10 ms steps until 130 units have passed. The
                        // empty loop below then spins to 200, so each of the nine periods lasts
                        // about 200 units with a sharper edge than sleeping alone.
                        while (lastTransfer + 130 > Logger.GetTime())
                            Thread.Sleep(10);

                        do
                        {
                        }
                        while (lastTransfer + 200 > Logger.GetTime());
                        lastTransfer = Logger.GetTime();
                    }
                    // Releasing both lines ends the address; the unit's header is expected after
                    // this.
                    port.RtsEnable = false;
                    port.BreakState = false;

                    // Discards bytes that arrived while the address was being clocked, so the
                    // first ReadByte below gets the header. Any error from this discard is
                    // ignored.
                    try
                    {
                        port.ReadExisting();
                    }
                    catch (Exception)
                    {                            
                    }

                    port.ReadTimeout = TIME_OUT_READ_BYTE;
                    lastTransfer = Logger.GetTime();
                    Logger.Write(StringTable.Get(-1452966708), 1);

                    // The header has six bytes. The first five are summed in a byte that wraps at
                    // 256, and the sixth is the checksum.
                    byte checksum = 0;
                    byte PW1 = (byte)port.ReadByte();
                    checksum += PW1;
                    // Any first byte other than 0x55 fails this attempt at once, and the retry
                    // loop's catch takes over.
                    if (PW1 != 0x55)
                    {
                        Logger.Write(StringTable.Get(-1452966738), 1);
                        throw new Exception(StringTable.Get(-1452966540));
                    }
                    byte PW2 = (byte)port.ReadByte();
                    checksum += PW2;
                    byte KB1 = (byte)port.ReadByte();
                    checksum += KB1;
                    byte KB2 = (byte)port.ReadByte();
                    checksum += KB2;
                    byte SyncJump = (byte)port.ReadByte();
                    checksum += SyncJump;
                    byte cs = (byte)port.ReadByte();
                    byte cs_old = cs;
                    // Only the low 7 bits are compared. For example, 0x55+0x01+0x02+0x03+0x04 =
                    // 0x5F, which matches a checksum byte of either 0x5F or 0xDF.
                    cs &= 0x7f;
                    checksum &= 0x7f;
                    if (cs != checksum)
                    {
                        Logger.Write(StringTable.Get(-1452966567), 1);
                        throw new Exception(StringTable.Get(-1452966597));
                    }
                    // The checksum byte is kept unmasked, so the hex identifier shows the header
                    // as received, from PW2 on.
                    byte[] header = new byte[5];
                    header[0] = PW2;
                    header[1] = KB1;
                    header[2] = KB2;
                    header[3] = SyncJump;
                    header[4] = cs_old;
                    identifier = ByteFormatter.ToHex(header);
                    Logger.Write(StringTable.Get(-1452517487) + identifier, 2);
                    // The complement of KB1, for example 0x8A gives 0x75. WriteByte reads its echo
                    // and throws if the echo differs, which fails the attempt.
                    byte KW1282 = (byte)(KB1 ^ 0xFF);
                    lastTransfer = Logger.GetTime();
                    Logger.Write(WriteByte(KW1282), 0);
                    // On the last permitted attempt (the fourth, or the only one in a one-shot
                    // run) a single reply byte is read and logged. Earlier attempts read a full
                    // block.
                    if (attemptsLeft == 1)
                    {
                        byte CodeECU = (byte)port.ReadByte();
                        Logger.Write(StringTable.Get(-1452517582) + ByteFormatter.ToHex(CodeECU), 0);
                    }
                    else
                    {
                        ReadBlock();
                    }
                    // Later requests use 350 for each byte; SendRequest's recovery relies on this
                    // value as well.
                    port.ReadTimeout = 350;
                    // Success ends the retry loop.
                    attemptsLeft = 0;
                }
                catch (Exception)
                {
                    // Releases break, so a failed attempt does not leave the line held for the
                    // next one.
                    port.BreakState = false;
                    attemptsLeft--;
                    // The final failure throws the text that the outer catch turns into its own
                    // lastError text and a false EndSession argument.
                    if (attemptsLeft == 0)
                        throw new Exception(StringTable.Get(-1452517394));
                    if (token != null && token.IsCancelled())
                        throw new Exception(StringTable.Get(-1452517599));
                    Thread.Sleep(2500);
                }
            }
            Logger.Write(StringTable.Get(-1453020683), 1);
            // A one-shot run only checks that the unit answers; it closes at once without starting
            // threads.
            if (oneShot)
            {
                EndSession(false);
                return;
            }
            if (token != null && token.IsCancelled())
            {
                throw new Exception(StringTable.Get(-1452517599));
            }
            // stopRequested is cleared before either thread starts, because both loops exit as
            // soon as it is set.
            Thread tKeepAlive = new Thread(new ThreadStart(threadKeepAlive));
            tKeepAlive.Priority = ThreadPriority.Highest;
            stopRequested = false;
            tKeepAlive.Start();
            Thread tMonitor = new Thread(new ThreadStart(threadGetData));
            tMonitor.Priority = ThreadPriority.Highest;
            tMonitor.Start();
            // These DecodeFrame calls already share the port with the two threads; ReadAllBlocks
            // makes them take turns through TakePort.
            for (int i = 0; i < identificationEntries.Count; i++)
            {
                DeviceEntry entry = identificationEntries[i];
                if (entry.Packets[0][0] == 0)
                    entry.SetTooltip(identifier);
                else
                    entry.SetTooltip(DecodeFrame(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
            }
            // connected is set only after the identification entries have their tooltips.
            connected = true;
            OnConnected();
        }
        catch (Exception ex)
        {
            // Cancellation is reported with its own lastError text.
            if (ex.Message == StringTable.Get(-1452517599))
                lastError = StringTable.Get(-1452517500);
            // The demo throw uses this same message, so in simulation mode lastError is left as it
            // was.
            if (ex.Message == StringTable.Get(-1452517394) && !Logger.SimulationMode)
                lastError = StringTable.Get(-1452966612);
            Logger.Write(ex.Message, 2);
            Logger.Write(StringTable.Get(-1452518274), 1);
            // EndSession gets true only for messages other than final wake-up failure, port-open
            // failure and cancellation, such as an exception from ProbeDevice.
            EndSession(ex.Message != StringTable.Get(-1452517394) && ex.Message != StringTable.Get(-1452518292) &&
                ex.Message != StringTable.Get(-1452517599));
        }
    }

    /// <summary>
    /// Repeats the wake-up on the open port after SendRequest has seen repeated failures. It
    /// returns true when the header and the reply block arrive intact, and false otherwise.
    /// </summary>
    private bool Reinitialize()
    {
        connectionFailedCount++;
        // From the sixth call on it returns false at once, and SendRequest then ends the session.
        if (connectionFailedCount > 5)
            return false;
        int i = 0;
        // Waits 1.8 s in 100 ms steps, giving up early if a stop has been requested.
        while (i < 18)
        {
            if (stopRequested == true)
                return false;
            else
                Thread.Sleep(100);
            i++;
        }
        // The same address clocking and header check as RunSession, except that a full block is
        // always read after the complement byte.
        try
        {
            byte[] bits = new byte[1];
            bits[0] = unitAddress;
            BitArray byteBits = new BitArray(bits);
            lastTransfer = Logger.GetTime();
            port.ReadTimeout = 1;

            Logger.Write(StringTable.Get(-1452966678) + ByteFormatter.ToHex(unitAddress) +
                StringTable.Get(-1452966713), 1);
            for (i = -1; i < byteBits.Length; i++)
            {
                if (i == -1)
                {
                    port.RtsEnable = true;
                    port.BreakState = true;
                }
                else
                {
                    port.RtsEnable = !byteBits[i];
                    port.BreakState = !byteBits[i];
                }
                while (lastTransfer + 130 > Logger.GetTime())
                    Thread.Sleep(10);

                do
                {
                }
                while (lastTransfer + 200 > Logger.GetTime());
                lastTransfer = Logger.GetTime();
            }
            port.RtsEnable = false;
            port.BreakState = false;
            try
            {
                port.ReadExisting();
            }
            catch (Exception)
            {
            }

            port.ReadTimeout = TIME_OUT_READ_BYTE;
            lastTransfer = Logger.GetTime();
            Logger.Write(StringTable.Get(-1452966708), 1);

            byte checksum = 0;
            byte PW1 = (byte)port.ReadByte();
            checksum += PW1;
            if (PW1 != 0x55)
            {
                Logger.Write(StringTable.Get(-1452966738), 1);
                throw new Exception(StringTable.Get(-1452966540));
            }
            byte PW2 = (byte)port.ReadByte();
            checksum += PW2;
            byte KB1 = (byte)port.ReadByte();
            checksum += KB1;
            byte KB2 = (byte)port.ReadByte();
            checksum += KB2;
            byte SyncJump = (byte)port.ReadByte();
            checksum += SyncJump;
            byte cs = (byte)port.ReadByte();
            byte cs_old = cs;
            cs &= 0x7f;
            checksum &= 0x7f;
            if (cs != checksum)
            {
                Logger.Write(StringTable.Get(-1452966567), 1);
                throw new Exception(StringTable.Get(-1452966597));
            }
            byte[] header = new byte[5];
            header[0] = PW2;
            header[1] = KB1;
            header[2] = KB2;
            header[3] = SyncJump;
            header[4] = cs_old;
            // The identifier is refreshed from the new header, so later identification tooltips
            // show the latest one.
            identifier = ByteFormatter.ToHex(header);
            byte KW1282 = (byte)(KB1 ^ 0xFF);
            lastTransfer = Logger.GetTime();
            Logger.Write(WriteByte(KW1282), 0);

            ReadBlock();
            port.ReadTimeout = 350;
        }
        catch (Exception)
        {
            // BreakState is reset inside its own try because it throws if Disconnect has already
            // closed the port.
            try
            {
                port.BreakState = false;
            }
            catch (Exception)
            {
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stops both threads by setting stopRequested, closes the port and reports through OnFinished.
    /// </summary>
    public override void Disconnect(bool lostConnection, bool force)
    {
        // A second call does nothing once stopping has begun. In demo mode without force, the
        // flag is left untouched and the demo thread keeps running.
        if (stopRequested)
            return;
        Logger.Write(StringTable.Get(-1452518316) +
            (lostConnection ? StringTable.Get(-1452518327) : string.Empty), 1);
        if (Logger.SimulationMode && !force)
            return;
        // Both worker loops check this flag on each pass, and SendRequest stops its recovery once
        // it is set.
        stopRequested = true;
        connected = false;
        // Gives the threads time to see the flag and leave their loops before the port is closed.
        Thread.Sleep(500);
        if (port != null && port.IsOpen)
        {
            try
            {
                port.Close();
                Logger.Write(StringTable.Get(-1452518377), 1);
            }
            catch (Exception ex)
            {
                Logger.Write(StringTable.Get(-1452518387) + ex.Message, 1);
            }
            Logger.Write(StringTable.Get(-1452518182), 1);
            Logger.Write(StringTable.Get(-1452517520), 1);
        }
        // Called only after the port-closing step, and never when the early returns above apply.
        OnFinished(force);
    }

    /// <summary>
    /// Reads the variant whose reply holds two 8-byte bitmaps, at offsets 2 to 9 and 10 to 17. It
    /// returns null for a reply that is too short or whose byte 1 is not 0xFC.
    /// </summary>
    public List<LabelInfo> ReadBitTable()
    {
        byte[] dataRaw;
        List<LabelInfo> diagCodeList = new List<LabelInfo>();
        if (Logger.SimulationMode)
            dataRaw = DUMMY_BIT_TABLE;
        else
            dataRaw = ReadAllBlocks(REQUEST_ERROR_CODES);
        if (dataRaw.Length < 18 || dataRaw[1] != 0xfc)
        {
            Logger.Write(StringTable.Get(-1452518234), 1);
            return null;
        }
        // Every set bit in either bitmap yields one entry with id r*8+b+1, from 1 to 64.
        for (int r = 0; r < 8; r++)
        {
            for (int b = 0; b < 8; b++)
            {
                if ((dataRaw[2 + r] & BIT_MASKS[b]) == 0 && (dataRaw[10 + r] & BIT_MASKS[b]) == 0)
                    continue;
                try
                {
                    LabelInfo diag = new LabelInfo();
                    // For example, if byte 2 (first map) is 0x09 and byte 10 (second map) is 0x01,
                    // bit 0 is set in both and gives id 1 with Level 11, while bit 3 is set only
                    // in the first map and gives id 4 with Level 10.
                    byte diagID = (byte)(r * 8 + (b + 1));
                    diag.Key = ByteFormatter.ToHex(diagID);
                    // Level is 1 when only the second map has the bit, 10 when only the first has
                    // it, and 11 when both do. These three values select the state and fault texts
                    // below.
                    diag.Level = (byte)((dataRaw[10 + r] & BIT_MASKS[b]) == 0 ? 0 : 1);
                    diag.Level += (byte)((dataRaw[2 + r] & BIT_MASKS[b]) == 0 ? 0 : 10);
                    diag.Flags = 32;
                    diag.Source = string.Empty;
                    diag.Target = string.Empty;
                    diag.Owner = string.Empty;
                    diag.Label = string.Empty;
                    string states = string.Empty;
                    if (diag.Level == 1)
                        states = Localizer.Translate(StringTable.Get(-1452518926));
                    else if (diag.Level == 10)
                        states = Localizer.Translate(StringTable.Get(-1452517963));
                    else if (diag.Level == 11)
                        states = Localizer.Translate(StringTable.Get(-1452518926)) + StringTable.Get(-1452515377) +
                            Localizer.Translate(StringTable.Get(-1452517963));
                    string faultText = string.Empty;
                    if (diag.Level == 1)
                        faultText = Localizer.Translate(StringTable.Get(-1452518128));
                    else if (diag.Level == 10)
                        faultText = Localizer.Translate(StringTable.Get(-1452518101));
                    else if (diag.Level == 11)
                        faultText = Localizer.Translate(StringTable.Get(-1452518115));

                    diag.Target = states;
                    // Appends to whatever Description the new LabelInfo already holds.
                    diag.Description = diag.Description + faultText + StringTable.Get(-1452515401);
                    diagCodeList.Add(diag);
                }
                catch (Exception)
                {
                    Logger.Write(StringTable.Get(-1452515394), 0);
                }
            }
        }
        return diagCodeList;
    }

    /// <summary>
    /// Reads the variant that reports records over several requests. It repeats the fault request
    /// up to 10 times and merges the records, keeping the first entry seen for each code.
    /// </summary>
    public List<LabelInfo> ReadRecordList()
    {
        LabelInfo error = null;
        List<LabelInfo> diagList = new List<LabelInfo>();
        // Starting from the simulated block makes the loop condition true on the first pass. If
        // BuildConfigFrame has replaced it with the 2-byte block, the loop does not run and an
        // empty list is returned.
        byte[] data = DUMMY_ERROR_BLOCK;
        int attempts = 10;
        // The loop also stops once a reply has 3 bytes or fewer; for example, an empty reply after
        // a failed request ends it.
        while (data.Length > 3 && attempts > 0)
        {
            if (Logger.SimulationMode)
                data = DUMMY_ERROR_BLOCK;
            else
                data = ReadAllBlocks(REQUEST_ERROR_CODES);
            // Only a too-short first reply gives null; later short replies just end the loop with
            // the records gathered so far.
            if (data.Length < 2 && attempts == 10)
            {
                Logger.Write(StringTable.Get(-1452518234), 1);
                return null;
            }
            // Records are 5 bytes from offset 2: code, status, two bytes not used here, and a
            // count.
            for (int i = 2; i < data.Length - 4; i += 5)
            {
                // The bound i < Length - 4 keeps data[i + 4] inside the reply. A 22-byte reply
                // gives records at offsets 2, 7, 12 and 17.
                try
                {
                    error = new LabelInfo();
                    // Key and Label are both the hex of the code byte with one StringTable text
                    // removed.
                    error.Key = ByteFormatter.ToHex(new byte[] { data[i] }).Replace(StringTable.Get(-1452517520), string.Empty);
                    error.Level = data[i + 1];
                    error.Flags = data[i + 4];
                    error.Source = string.Empty;
                    error.Target = string.Empty;
                    error.Owner = string.Empty;
                    error.Label = ByteFormatter.ToHex(new byte[] { data[i] }).Replace(StringTable.Get(-1452517520), string.Empty);
                    string errType = Localizer.Translate(StringTable.Get(-1452515444));
                    // For example, status 0xA3 has low five bits 3, which selects
                    // ERROR_TYPE_NAMES[3].
                    if ((error.Level & 31) < ERROR_TYPE_NAMES.Length)
                        errType = ERROR_TYPE_NAMES[error.Level & 31];
                    error.Source = errType;
                    error.Description = error.Description + Localizer.Translate(StringTable.Get(-1452516231)) +
                        StringTable.Get(-1452517520) + errType + StringTable.Get(-1452515401);
                    string states = string.Empty;
                    // Bits 0x80, 0x40 and 0x20 each add a state text, joined by a separator.
                    // Status 0xA3 adds the first and third.
                    if ((error.Level & 128) != 0)
                        states += Localizer.Translate(StringTable.Get(-1452516250));
                    if ((error.Level & 64) != 0)
                        states = states + (states.Length > 0 ? StringTable.Get(-1452516269) : string.Empty) +
                            Localizer.Translate(StringTable.Get(-1452516263));
                    if ((error.Level & 32) != 0)
                        states = states + (states.Length > 0 ? StringTable.Get(-1452516269) : string.Empty) +
                            Localizer.Translate(StringTable.Get(-1452518926));
                    error.Target = states;
                    error.Description = error.Description + Localizer.Translate(StringTable.Get(-1452516282)) +
                        StringTable.Get(-1452517520) + states + StringTable.Get(-1452515401);
                    error.Description = error.Description + Localizer.Translate(StringTable.Get(-1452516301)) +
                        StringTable.Get(-1452517520) + error.Flags + StringTable.Get(-1452515401);
                    error.Owner = error.Flags.ToString();
                    // The search is by Key, so a code repeated within or across replies keeps only
                    // its first record.
                    bool alreadyIn = false;                    
                    foreach (LabelInfo existing in diagList)
                    {
                        if (existing.Key == error.Key)
                        {
                            alreadyIn = true;
                            break;
                        }
                    }
                    if (!alreadyIn)
                        diagList.Add(error);
                }
                catch (Exception)
                {
                    Logger.Write(StringTable.Get(-1452515394), 0);
                }
            }
            // Decreased once per reply, so no more than 10 requests are sent.
            attempts--;
        }
        return diagList;
    }

    /// <summary>
    /// Picks the reader by variant: two variants have their own methods, and the rest are parsed
    /// here in 5-byte records, or 6-byte ones for one variant. It returns null for a reply that is
    /// too short or has a wrong byte 1.
    /// </summary>
    public override List<LabelInfo> ReadAllRecords()
    {
        List<LabelInfo> result;
        if (variant == StringTable.Get(-1452516296))
        {
            result = ReadBitTable();
        }
        else if (variant == StringTable.Get(-1452516311))
        {
            result = ReadRecordList();
        }
        else
        {
            List<LabelInfo> diagList = new List<LabelInfo>();
            byte[] data;
            // In simulation the 6-byte variant gets the block that has a sixth byte per record,
            // and every other variant gets the 5-byte block.
            if (Logger.SimulationMode && variant == StringTable.Get(-1452516331))
                data = DUMMY_RECORD_BLOCK;
            else if (Logger.SimulationMode)
                data = DUMMY_ERROR_BLOCK;
            else
                data = ReadAllBlocks(REQUEST_ERROR_CODES);
            // Unlike ReadRecordList this path sends a single request and requires byte 1 to be
            // 252.
            if (data.Length < 2 || data[1] != 252)
            {
                Logger.Write(StringTable.Get(-1452518234), 1);
                return null;
            }
            // The loop does not remove duplicate codes; every record in the reply produces an
            // entry.
            for (int i = 2; i < data.Length - 4; )
            {
                try
                {
                    LabelInfo diag = new LabelInfo();
                    diag.Key = ByteFormatter.ToHex(new byte[] { data[i] }).Replace(StringTable.Get(-1452517520), string.Empty);
                    diag.Level = data[i + 1];
                    diag.Flags = data[i + 4];
                    diag.Source = string.Empty;
                    diag.Target = string.Empty;
                    diag.Owner = string.Empty;
                    diag.Label = ByteFormatter.ToHex(new byte[] { data[i] }).Replace(StringTable.Get(-1452517520), string.Empty);
                    string errType = Localizer.Translate(StringTable.Get(-1452515444));
                    if ((diag.Level & 31) < ERROR_TYPE_NAMES.Length)
                        errType = ERROR_TYPE_NAMES[diag.Level & 31];
                    diag.Source = errType;
                    diag.Description = diag.Description + Localizer.Translate(StringTable.Get(-1452516231)) +
                        StringTable.Get(-1452517520) + errType + StringTable.Get(-1452515401);
                    string states = string.Empty;
                    if ((diag.Level & 128) != 0)
                        states += Localizer.Translate(StringTable.Get(-1452516250));
                    if ((diag.Level & 64) != 0)
                        states = states + (states.Length > 0 ? StringTable.Get(-1452516269) : string.Empty) +
                            Localizer.Translate(StringTable.Get(-1452516263));
                    if ((diag.Level & 32) != 0)
                        states = states + (states.Length > 0 ? StringTable.Get(-1452516269) : string.Empty) +
                            Localizer.Translate(StringTable.Get(-1452518926));
                    diag.Target = states;
                    diag.Description = diag.Description + Localizer.Translate(StringTable.Get(-1452516282)) +
                        StringTable.Get(-1452517520) + states + StringTable.Get(-1452515401);
                    diag.Description = diag.Description + Localizer.Translate(StringTable.Get(-1452516301)) +
                        StringTable.Get(-1452517520) + diag.Flags + StringTable.Get(-1452515401);
                    diag.Owner = diag.Flags.ToString();
                    diagList.Add(diag);
                }
                catch (Exception)
                {
                    Logger.Write(StringTable.Get(-1452515394), 0);
                }
                // The step is 5, or 6 for the variant with an extra byte per record, so for that
                // variant records start at 2, 8, 14, 20 and so on.
                i += 5;
                if (variant == StringTable.Get(-1452516331))
                    i++;
            }
            result = diagList;
        }
        return result;
    }

    private string GetStatusText(byte flags)
    {
        string text = string.Empty;
        if ((flags & 8) != 0)
            text = Localizer.Translate(StringTable.Get(-1452517892));
        else if ((flags & 4) != 0)
            text = Localizer.Translate(StringTable.Get(-1452517911));
        else if ((flags & 2) != 0)
            text = Localizer.Translate(StringTable.Get(-1452517930));
        else if ((flags & 1) != 0)
            text = Localizer.Translate(StringTable.Get(-1452517949));
        return text;
    }

    /// <summary>
    /// Sends the clear request. In simulation it instead replaces the simulated fault block with a
    /// 2-byte block, so later simulated record reads find no records.
    /// </summary>
    public override void BuildConfigFrame()
    {
        if (Logger.SimulationMode)
        {
            DUMMY_ERROR_BLOCK = new byte[] { 2, 252 };
        }
        else
        {
            // A reply is accepted when byte 1 is 9, the same value threadKeepAlive checks for and
            // ReadAllBlocks treats as the last block.
            byte[] resp = ReadAllBlocks(REQUEST_CLEAR_ERRORS);
            if (resp.Length < 2 || resp[1] != 9)
                Logger.Write(StringTable.Get(-1452518015), 1);
        }
    }

    /// <summary>
    /// In simulation it waits 3 s and reports success only for keys that contain one fixed text;
    /// otherwise it sends the command's requests.
    /// </summary>
    protected override void ProcessCommand(DeviceEntry command)
    {
        if (Logger.SimulationMode)
        {
            Thread.Sleep(3000);
            if (command.Key.Contains(StringTable.Get(-1452518807)))
                ReportCommandResult(true, Localizer.Translate(StringTable.Get(-1452518826)),
                    Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517844));
            else
                ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
        }
        else
        {
            ExecuteCommand(command);
        }
    }

    /// <summary>
    /// Sends Packets[0]. After an accepted first reply it sends any further packets, waiting 2 s
    /// before each when there are three or more, and 8 s before the second when there are exactly
    /// two. A single-packet command waits 9 s instead.
    /// </summary>
    private void ExecuteCommand(DeviceEntry command)
    {
        byte[] resp = ReadAllBlocks(command.Packets[0]);
        // An empty reply, or a longer one whose byte 1 is not 9, fails the command. A 1-byte reply
        // passes this check.
        if (resp.Length == 0 || (resp.Length > 1 && resp[1] != 9))
        {
            ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), string.Empty);
            Thread.Sleep(1800);
            return;
        }
        if (command.Packets.Length > 2)
        {
            for (int i = 1; i < command.Packets.Length; i++)
            {
                Thread.Sleep(2000);
                ReadAllBlocks(command.Packets[i]);
            }
        }
        else if (command.Packets.Length == 2)
        {
            // The two sleeps add up to an 8 s wait before the second packet.
            for (int i = 1; i < command.Packets.Length; i++)
            {
                Thread.Sleep(6000);
                Thread.Sleep(2000);
                ReadAllBlocks(command.Packets[i]);
            }
        }
        else
        {
            Thread.Sleep(9000);
        }
        ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
    }

    /// <summary>
    /// Sends the request once more if the first try returns nothing. An empty reply still goes to
    /// DecodeSlice, which then returns an empty string.
    /// </summary>
    public override string DecodeFrame(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        byte[] response = ReadAllBlocks(request);
        // An empty array is what ReadAllBlocks returns after a failed request, so this is a single
        // retry.
        if (response.Length == 0)
            response = ReadAllBlocks(request);
        return DecodeSlice(response, key, offset, length, tags, extra);
    }

    /// <summary>
    /// Returns the whole reply for one request. Blocks after the first are fetched with keep-alive
    /// requests until a block has 9 in byte 1. The port is taken before sending and released in the
    /// finally, even if a send throws.
    /// </summary>
    private byte[] ReadAllBlocks(byte[] request)
    {
        List<byte> result = new List<byte>();
        byte[] block;
        try
        {
            // TakePort tests and sets portBusy under a lock, so only one of the keep-alive and
            // data threads takes it. Any new caller that talks to the port must go through
            // ReadAllBlocks or set the flag itself.
            TakePort();
            block = SendRequest(request);
            for (int i = 0; i < block.Length; i++)
                result.Add(block[i]);
            // Each further block adds its bytes from index 2 on. For example, [4,F6,a,b] then
            // [5,F6,c,d,e] then [2,9] gives [4,F6,a,b,c,d,e]. The first length byte is not
            // changed, and at most 10 further blocks are fetched.
            int tries = 10;
            while (block.Length > 1 && block[1] != 9 && tries > 0)
            {
                block = SendRequest(REQUEST_KEEP_ALIVE);
                if (block.Length > 2)
                {
                    for (int i = 2; i < block.Length; i++)
                        result.Add(block[i]);
                }
                tries--;
            }
            // If the last block came back empty, one more keep-alive is sent and the partial
            // result is cleared, so callers see an empty array.
            if (block.Length == 0)
            {
                block = SendRequest(REQUEST_KEEP_ALIVE);
                result.Clear();
            }
        }
        finally
        {
            portBusy = false;
        }
        return result.ToArray();
    }

    /// <summary>
    /// Writes one request followed by its checksum, checks the echo and reads one reply block. On
    /// failure it runs the recovery below and returns an empty array instead of throwing.
    /// </summary>
    private byte[] SendRequest(byte[] request)
    {
        string logLine = string.Empty;
        try
        {
            byte checksum = 0;
            // Each request waits until DELAY_BEFORE_COMMAND has passed since the last byte the
            // unit sent. lastTransfer is the time of the last line activity.
            while (Logger.GetTime() < lastTransfer + DELAY_BEFORE_COMMAND)
                Thread.Sleep(1);
            // Drops bytes left in the input buffer so that the echo and reply are read from a
            // clean start.
            port.ReadExisting();
            byte first = request[0];
            logLine = SendByte(first);
            checksum = (byte)(checksum + first);
            // sent holds the request plus its checksum, which is everything CheckEcho expects to
            // read back.
            byte[] sent = new byte[request.Length + 1];
            sent[0] = request[0];
            for (int i = 1; i < request.Length; i++)
            {
                logLine += SendByte(request[i]);
                checksum += request[i];
                sent[i] = request[i];
            }
            // The checksum is the byte sum of the request, wrapping at 256. For example, {3,1,2}
            // is sent as 3, 1, 2, 6.
            logLine += SendByte(checksum);
            sent[request.Length] = checksum;
            Logger.Write(logLine, 0);
            logLine = string.Empty;
            // CheckEcho does nothing unless fast send is on, because in that case each echo was
            // not checked one byte at a time.
            CheckEcho(sent);
            byte[] response = ReadBlock();
            // A successful exchange resets the count of consecutive failures.
            errorCount = 0;
            return response;
        }
        catch (Exception e)
        {
            // Once a stop has been requested, failures return an empty array with no logging or
            // recovery.
            if (!stopRequested)
            {
                if (logLine != string.Empty)
                    Logger.Write(logLine, 0);
                Logger.Write(e.Message + StringTable.Get(-1452518424), 1);
                // The first two consecutive failures only drain the line. The third runs
                // Reinitialize, and after a successful reinitialize errorCount is 2, so the next
                // failure reinitializes again.
                if (errorCount > 1)
                {
                    if (!Reinitialize())
                    {
                        // Clears portBusy before EndSession, so that other port users are not left
                        // waiting on the flag.
                        portBusy = false;
                        Logger.Write(StringTable.Get(-1452518442), 1);
                        EndSession(true);
                    }
                    else
                    {
                        errorCount = 2;
                    }
                }
                else
                {
                    // Drains up to 20 stray bytes with a 100 timeout, ignoring the timeout that
                    // ends the drain, and then restores the usual 350.
                    errorCount++;
                    port.ReadTimeout = 100;
                    try
                    {
                        for (int i = 0; i < 20; i++)
                            port.ReadByte();
                    }
                    catch (Exception)
                    {
                    }
                    port.ReadTimeout = 350;
                }
            }
            return new byte[0];
        }
    }

    private byte ComputeChecksum(byte[] data)
    {
        byte checksum = 0;
        for (int i = 0; i < data.Length; i++)
            checksum += data[i];
        return checksum;
    }

    public override string DecodeSlice(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        string result = string.Empty;
        // The extra 1 skips the length byte. For example, a 7-byte reply with offset 2
        // slices from index 3 and keeps at most 4 bytes, capped by length.
        offset++;
        if (response.Length <= offset)
            return result;
        int count = response.Length - offset;
        if (length < count)
            count = length;
        byte[] slice = new byte[count];
        for (int i = 0; i < slice.Length; i++)
            slice[i] = response[i + offset];
        result = FormatValue(slice, key, tags, extra);
        return result;
    }

    /// <summary>
    /// Writes one byte, reads back its echo, and returns the log text instead of writing it, so
    /// that SendRequest can log a whole request as one line.
    /// </summary>
    private string WriteByte(byte value)
    {
        string logLine = string.Empty;
        // Spins until DELAY_BETWEEN_BYTES has passed since the last byte on the line.
        do
        {
        }
        while (Logger.GetTime() < lastTransfer + DELAY_BETWEEN_BYTES);
        port.Write(new byte[] { value }, 0, 1);
        lastTransfer = Logger.GetTime();
        logLine = TIME_PREFIX + lastTransfer + SEND_PREFIX + ByteFormatter.ToHex(value);
        // The line echoes each byte written, so one byte is read back. A missing echo throws once
        // the read timeout passes.
        byte echo = (byte)port.ReadByte();
        int elapsed = Logger.GetTime() - lastTransfer;
        // lastTransfer moves a third of the echo time past the write. For example, an echo after 9
        // units sets it 3 units after the write.
        lastTransfer += elapsed / 3;
        // An echo slower than 15 ms sets slowEchoBlinks to 25.
        if (elapsed > 15)
            slowEchoBlinks = 25;
        // A different echo throws, which SendRequest and the wake-up loops treat as a failed
        // exchange.
        if (value != echo)
        {
            logLine = logLine + TIME_PREFIX + lastTransfer + ECHO_PREFIX + ByteFormatter.ToHex(echo);
            throw new Exception(ERROR_SENDED_DATA_CHECK_FAILED);
        }
        return logLine;
    }

    /// <summary>
    /// With fast send off this is WriteByte. With fast send on, the byte is written without reading
    /// its echo, and CheckEcho reads all echoes after the whole request has gone out.
    /// </summary>
    private string SendByte(byte value)
    {
        string logLine;
        if (!PortSettings.IsFastSendEnabled())
        {
            logLine = WriteByte(value);
        }
        else
        {
            do
            {
            }
            while (Logger.GetTime() < lastTransfer + DELAY_BETWEEN_BYTES);
            port.Write(new byte[] { value }, 0, 1);
            // The extra unit stands in for the missing echo read when the next byte's gap is
            // timed.
            lastTransfer = Logger.GetTime() + 1;
            logLine = TIME_PREFIX + lastTransfer + SEND_PREFIX + ByteFormatter.ToHex(value);
        }
        return logLine;
    }

    /// <summary>
    /// Reads back one echo per sent byte and logs each mismatch, then throws once if any byte
    /// differed. It returns at once when fast send is off, because WriteByte has already checked
    /// each byte.
    /// </summary>
    private void CheckEcho(byte[] sent)
    {
        if (!PortSettings.IsFastSendEnabled())
            return;
        bool correct = true;
        for (int i = 0; i < sent.Length; i++)
        {
            byte echo = (byte)port.ReadByte();
            if (sent[i] != echo)
            {
                Logger.Write(StringTable.Get(-1452966650) + ByteFormatter.ToHex(sent[i]) + StringTable.Get(-1452966430) +
                    ByteFormatter.ToHex(echo), 0);
                correct = false;
            }
        }
        // After bulk echo reading, a delay above 25 since the last send also sets slowEchoBlinks
        // to 25.
        if (lastTransfer + 25 < Logger.GetTime())
            slowEchoBlinks = 25;
        if (!correct)
            throw new Exception(StringTable.Get(-1452966666));
    }

    /// <summary>
    /// Reads one block: a length byte L, then L-1 more bytes, then a checksum that must equal the
    /// sum of the L bytes, wrapping at 256. For example, 04 FB 00 91 is followed by checksum 0x90.
    /// </summary>
    private byte[] ReadBlock()
    {
        byte checksum = 0;
        byte length = (byte)port.ReadByte();
        checksum += length;
        byte[] block = new byte[length];
        block[0] = length;
        length--;
        // A block of length 1 holds only its length byte and returns without reading a checksum.
        if (length == 0)
            return block;
        for (int i = 0; i < length; i++)
        {
            block[i + 1] = (byte)port.ReadByte();
            checksum += block[i + 1];
        }
        byte cs = (byte)port.ReadByte();
        // Set on receipt, so DELAY_BEFORE_COMMAND and the keep-alive interval are counted from the
        // unit's last byte.
        lastTransfer = Logger.GetTime();
        Logger.Write(RECEIVED_PREFIX + ByteFormatter.ToHex(block), 0);
        // The block is logged before this check, so a bad block still appears in the trace before
        // the throw.
        if (checksum != cs)
        {
            Logger.Write(StringTable.Get(-1452966423) + ByteFormatter.ToHex(cs) + StringTable.Get(-1452516506), 0);
            throw new Exception(StringTable.Get(-1452966473) + ByteFormatter.ToHex(cs) + StringTable.Get(-1452516506));
        }
        return block;
    }

    /// <summary>
    /// Polls the selected live entries roughly once per ReadInterval while the session runs. It
    /// then optionally reads fault records, records a sample, and updates the cycle timing in
    /// Logger.
    /// </summary>
    private void threadGetData()
    {
        Logger.Write(StringTable.Get(-1452518479), 1);
        while (!stopRequested)
        {
            Thread.Sleep(60);
            // In simulation the loop keeps running without an open port.
            if (!(port != null && port.IsOpen || Logger.SimulationMode))
            {
                Logger.Write(StringTable.Get(-1452518496), 1);
                return;
            }
            // Skips while the interval since the last cycle start has not passed, or while the
            // keep-alive thread holds the port.
            if (Logger.GetTime() <= Logger.LastReadTime + Logger.ReadInterval || portBusy)
                continue;
            // The cycle start is stamped before reading, so diff below measures the whole cycle.
            Logger.LastReadTime = Logger.GetTime();
            if (!Logger.ReadingEnabled)
            {
                Thread.Sleep(100);
                continue;
            }
            for (int index = 0; index < liveEntries.Count; index++)
            {
                DeviceEntry entry = liveEntries[index];
                if (!entry.Selected)
                    continue;
                if (Logger.SimulationMode)
                {
                    // Simulated replies are chosen by the third byte of a 3-byte request: values 1
                    // to 6 select the matching reply, and any other value uses the sixth.
                    byte[][] simulatedResponses = new byte[][]
                    { 
                        new byte[] { 0x04, 0xFB, 0x00, 0x91 },
                        new byte[] { 0x04, 0xFB, 0x00, 0xC6 },
                        new byte[] { 0x04, 0xFB, 0x00, 0x0F },
                        new byte[] { 0x04, 0xFB, 0x00, 0x5C },
                        new byte[] { 0x04, 0xFB, 0x00, 0xE5 },
                        new byte[] { 0x04, 0xFB, 0x00, 0x80 },
                        new byte[] { 0x06, 0x5A, 0x99, 0x20, 0x03, 0x07, 0x13 }
                    };
                    // Entries that match neither case below keep this random number from 0 to 99.
                    entry.SetTooltip(random.Next(0, 100).ToString());
                    if (entry.Packets[0].Length == 3)
                    {
                        if (entry.Packets[0][2] == 0x01)
                            entry.SetTooltip(DecodeSlice(simulatedResponses[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        else if (entry.Packets[0][2] == 0x02)
                            entry.SetTooltip(DecodeSlice(simulatedResponses[1], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        else if (entry.Packets[0][2] == 0x03)
                            entry.SetTooltip(DecodeSlice(simulatedResponses[2], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        else if (entry.Packets[0][2] == 0x04)
                            entry.SetTooltip(DecodeSlice(simulatedResponses[3], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        else if (entry.Packets[0][2] == 0x05)
                            entry.SetTooltip(DecodeSlice(simulatedResponses[4], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        else if (entry.Packets[0][2] == 0x06)
                            entry.SetTooltip(DecodeSlice(simulatedResponses[5], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        else
                            entry.SetTooltip(DecodeSlice(simulatedResponses[5], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                    }
                    else if (entry.Key.StartsWith(StringTable.Get(-1452516131)))
                    {
                        entry.SetTooltip(DecodeSlice(simulatedResponses[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                    }
                    Thread.Sleep(DUMMY_READ_DELAY);
                }
                else
                {
                    // DecodeFrame goes through ReadAllBlocks, so it waits its turn with the
                    // keep-alive thread.
                    entry.SetTooltip(DecodeFrame(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                    // Checked after each entry, so a disconnect ends the cycle without polling the
                    // remaining entries.
                    if (stopRequested)
                    {
                        Logger.Write(StringTable.Get(-1452519344), 1);
                        return;
                    }
                }
            }
            // Fault labels are read once per cycle after the live entries, joined with a separator
            // text, or cleared when fault reading is off.
            if (Logger.ReadErrorsEnabled)
            {
                List<LabelInfo> errors = ReadAllRecords();
                string errorText = string.Empty;
                if (errors != null)
                {
                    for (int j = 0; j < errors.Count; j++)
                        errorText = errorText + errors[j].GetLabel() + StringTable.Get(-1452517520);
                }
                faultLabels = errorText;
            }
            else
            {
                faultLabels = string.Empty;
            }
            if (Logger.RecordingActive && Logger.Recordings.Count > 0)
                Logger.CurrentRecording().Record(Logger.GetTime());
            cycleCompleted = true;
            // While recording, CycleTime only grows. Otherwise it follows the latest cycle: a 250
            // cycle after a CycleTime of 300 sets both CycleTime and ReadInterval to 250.
            int diff = Logger.GetTime() - Logger.LastReadTime;
            if (diff > Logger.CycleTime)
                Logger.CycleTime = diff;
            if (!Logger.RecordingActive)
            {
                if (diff < Logger.CycleTime)
                    Logger.CycleTime = diff;
                Logger.ReadInterval = Logger.CycleTime;
            }
        }
        Logger.Write(StringTable.Get(-1452519356), 1);
    }

    /// <summary>
    /// Sends keep-alive requests whenever the line has been quiet longer than KEEP_ALIVE_INTERVAL,
    /// until a stop is requested or the port is found closed.
    /// </summary>
    private void threadKeepAlive()
    {
        Logger.Write(StringTable.Get(-1452519365), 1);
        while (!stopRequested)
        {
            Thread.Sleep(20);
            if (!(port != null && port.IsOpen))
            {
                Logger.Write(StringTable.Get(-1452519382), 1);
                return;
            }
            // Every request and reply moves lastTransfer forward, so during steady polling this
            // thread rarely needs to send.
            if (Logger.GetTime() <= lastTransfer + KEEP_ALIVE_INTERVAL || portBusy)
                continue;
            byte[] resp = ReadAllBlocks(REQUEST_KEEP_ALIVE);
            // A reply is accepted when it is exactly a 2-byte block with 9 in byte 1; a failed
            // reply is retried once.
            if (resp.Length >= 2 && resp[0] == 2 && resp[1] == 9)
                continue;
            resp = ReadAllBlocks(REQUEST_KEEP_ALIVE);
            if (resp.Length >= 2 && resp[0] == 2 && resp[1] == 9)
                continue;
            // Logged after the second rejected reply; the loop then continues and tries again on
            // its next pass.
            Logger.Write(StringTable.Get(-1452519394), 1);
            if (resp.Length == 0 && errorCount > 2)
            {
                Logger.Write(StringTable.Get(-1452519179), 1);
                EndSession(true);
            }
        }
        Logger.Write(StringTable.Get(-1452519189), 1);
    }
}
