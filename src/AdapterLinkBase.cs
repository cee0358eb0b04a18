using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Session body shared by the five adapter bases (EcuProtocolBase, EcuTransportBase, EcuCommandBase,
/// EcuSessionBase, PortTaskBase). Each of them hands its connect step to OpenLink; the text and frame
/// helpers below serve all their subclasses, and the session around that step follows AdapterDevice.
/// </summary>
public abstract class AdapterLinkBase : DeviceBase2
{
    /// <summary>
    /// The subclass's connect step: opens and sets up the adapter, or throws the shared
    /// port-failure message.
    /// </summary>
    protected abstract void OpenLink();

    public override void Start()
    {
        try
        {
            // As in AdapterDevice, the live mode (ConnectionMode.Normal) gives the user 500 ms to cancel first.
            if (this.mode == ConnectionMode.Normal)
            {
                for (int index = 0; index < 5; index++)
                {
                    if (Logger.CancelRequested)
                    {
                        throw new Exception(StringTable.Get(-1452517599));
                    }

                    Thread.Sleep(100);
                }
            }

            // Simulation opens no port; Transfer answers in place of the control unit.
            if (Logger.SimulationMode)
            {
                Thread.Sleep(2000);
                Logger.Write(StringTable.Get(-1452517585), 1);
                this.identifier = StringTable.Get(-1452515688);
            }
            else
            {
                this.OpenLink();
            }

            if (Logger.CancelRequested)
            {
                throw new Exception(StringTable.Get(-1452517599));
            }

            // A one-shot run of QueryOnce sends the entry's first packet and keeps the reply
            // for GetQueryReply().
            if (this.mode != ConnectionMode.Normal && this.queryEntry != null)
            {
                this.queryReply = ByteFormatter.ToHex(this.Transfer(this.queryEntry.Packets[0]));
            }

            bool live = this.mode == ConnectionMode.Normal;
            if (live)
            {
                this.stopRequested = false;
                Thread pollThread = new Thread(new ThreadStart(this.PollLoop));
                pollThread.Priority = ThreadPriority.Highest;
                pollThread.Start();
            }

            foreach (DeviceEntry entry in this.identificationEntries)
            {
                if (entry.Packets[0][0] == 0)
                {
                    entry.SetTooltip(this.identifier);
                }
                else
                {
                    entry.SetTooltip(this.ReadValue(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                }

                // As in SerialDeviceSession2, the identifier entry gives the unit's identification.
                if (entry.Index == 1770)
                {
                    this.identifier = entry.GetTooltip();
                }
            }

            if (!live)
            {
                this.EndSession(false);
            }
            else
            {
                this.connected = true;
                this.OnConnected();
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 2);
            Logger.Write(StringTable.Get(-1452518274), 1);
            this.EndSession(ex.Message != StringTable.Get(-1452518292));
        }
    }

    /// <summary>
    /// Sends the closing command and closes the port. A second call, or a call in simulation
    /// without force, does nothing.
    /// </summary>
    public override void Stop(bool lostConnection, bool force)
    {
        if (this.stopRequested)
        {
            return;
        }

        Logger.Write(StringTable.Get(-1452518316) + (lostConnection ? StringTable.Get(-1452518327) : string.Empty), 1);
        if (!Logger.SimulationMode || force)
        {
            this.stopRequested = true;
            this.connected = false;
            Thread.Sleep(500);
            if (this.port != null && this.port.IsOpen)
            {
                try
                {
                    try
                    {
                        this.QueryText(StringTable.Get(-1452518358));
                    }
                    finally
                    {
                        this.port.Close();
                    }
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
    }

    /// <summary>
    /// No fault request of these adapters survives in the source, so there is no fault list
    /// (null, as for a rejected reply).
    /// </summary>
    public override List<LabelInfo> ReadFaults()
    {
        return null;
    }

    /// <summary>
    /// No clear request of these adapters survives in the source; this is logged as a clear that
    /// was not acknowledged.
    /// </summary>
    public override void ClearFaults()
    {
        Logger.Write(StringTable.Get(-1452518015), 1);
    }

    /// <summary>
    /// Sends packet 0 of the entry, then every follow-up packet after 2 s each. A missing reply or
    /// a negative response (0x7F) fails the command.
    /// </summary>
    protected override void RunCommandCore(DeviceEntry entry)
    {
        byte[] response = this.Transfer(entry.Packets[0]);
        if (response.Length == 0 || (response.Length > 1 && response[1] == 0x7F))
        {
            this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), string.Empty);
            return;
        }

        for (int step = 1; step < entry.Packets.Length; step++)
        {
            Thread.Sleep(2000);
            this.Transfer(entry.Packets[step]);
        }

        this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
    }

    public override string ReadValue(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeValue(this.Transfer(request), key, offset, length, tags, extra);
    }

    /// <summary>
    /// Decodes at most length bytes from response[offset + 1]; byte 0 is the leading byte that
    /// ExchangeFrame puts in front of the reply.
    /// </summary>
    public override string DecodeValue(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        string value = string.Empty;
        offset++;
        if (response.Length > offset)
        {
            int count = response.Length - offset;
            if (length < count)
            {
                count = length;
            }

            byte[] data = new byte[count];
            Array.Copy(response, offset, data, 0, count);
            value = this.FormatValue(data, key, tags, extra);
        }

        return value;
    }

    /// <summary>Writes one text line (the port's NewLine ends it).</summary>
    protected void SendLineText(string line)
    {
        this.port.WriteLine(line);
    }

    /// <summary>
    /// Reads until the reply terminator. Only ReadTimeout ends the wait on a silent adapter.
    /// </summary>
    protected string ReadReplyText()
    {
        string response = string.Empty;
        while (!response.EndsWith(StringTable.Get(-1452517558)))
        {
            response = response + (char)this.port.ReadByte();
        }

        Logger.Write(StringTable.Get(-1452517582) + response, 0);
        return response;
    }

    /// <summary>
    /// Sends a command line and returns its reply; a reply without the acknowledgement text is
    /// only logged.
    /// </summary>
    protected string QueryText(string command)
    {
        this.port.WriteLine(command);
        Logger.Write(StringTable.Get(-1452977660) + command, 0);
        string response = this.ReadReplyText();
        if (!response.Contains(StringTable.Get(-1452517525)))
        {
            Logger.Write(StringTable.Get(-1452517550) + command + StringTable.Get(-1452517542), 0);
        }

        return response;
    }

    /// <summary>
    /// Sends a request as one hex line and parses the first reply line. A packet {length,
    /// payload...} goes out as the payload followed by the 8-bit sum of all request bytes, as in
    /// AdapterDevice. A table reference ({0xFF, index} or {0xFF, 0xFF, index}, written by the
    /// table-upload classes) names a command the adapter already holds and goes out unchanged.
    /// The reply gets a leading byte, so its first byte is at index 1.
    /// </summary>
    protected byte[] ExchangeFrame(byte[] request)
    {
        byte[] frame = request;
        if (request[0] != 0xFF)
        {
            frame = new byte[request.Length];
            byte checksum = 0;
            for (int index = 0; index < request.Length; index++)
            {
                if (index > 0)
                {
                    frame[index - 1] = request[index];
                }

                checksum += request[index];
            }

            frame[frame.Length - 1] = checksum;
        }

        this.port.WriteLine(ByteFormatter.ToHex(frame));
        Logger.Write(StringTable.Get(-1452517512) + ByteFormatter.ToHex(frame), 0);
        string reply = this.ReadReplyText();
        int end = 0;
        while (end < reply.Length && reply[end] != '\r' && reply[end] != '\n' && reply[end] != '>')
        {
            end++;
        }

        return ByteFormatter.FromHex(StringTable.Get(-1452516138) + reply.Substring(0, end));
    }

    /// <summary>
    /// One exchange under the busy flag portBusy (TakePort), stamping lastTransfer. A failure outside a
    /// shutdown ends the session as a lost connection and gives an empty reply.
    /// </summary>
    private byte[] Transfer(byte[] request)
    {
        try
        {
            this.TakePort();
            this.lastTransfer = Logger.GetTime();
            byte[] response = Logger.SimulationMode ? SimulatedReply(request) : this.ExchangeFrame(request);
            this.lastTransfer = Logger.GetTime();
            this.portBusy = false;
            return response;
        }
        catch (Exception ex)
        {
            if (!this.stopRequested)
            {
                Logger.Write(ex.Message + StringTable.Get(-1452518424), 1);
                Logger.Write(StringTable.Get(-1452518442), 1);
                this.EndSession(true);
            }

            this.portBusy = false;
            return new byte[0];
        }
    }

    /// <summary>
    /// In simulation the control unit answers positively: the request comes back with its service
    /// byte raised by 0x40, and its length byte stands in for the leading byte.
    /// </summary>
    private static byte[] SimulatedReply(byte[] request)
    {
        Thread.Sleep(40);
        byte[] reply = (byte[])request.Clone();
        if (reply.Length > 1)
        {
            reply[1] = (byte)(reply[1] + 0x40);
        }

        return reply;
    }

    /// <summary>
    /// Live-value loop of the live mode (ConnectionMode.Normal), as in AdapterDevice: reads every selected entry of liveEntries
    /// once per cycle and sets the cycle-done flag cycleCompleted. There are no fault codes to add (ReadFaults()).
    /// </summary>
    private void PollLoop()
    {
        Logger.Write(StringTable.Get(-1452518479), 1);
        Logger.LastReadTime = 0;
        while (!this.stopRequested)
        {
            Thread.Sleep(50);
            if ((this.port == null || !this.port.IsOpen) && !Logger.SimulationMode)
            {
                Logger.Write(StringTable.Get(-1452518496), 1);
                return;
            }

            if (Logger.GetTime() <= Logger.LastReadTime + Logger.ReadInterval || this.portBusy)
            {
                continue;
            }

            Logger.LastReadTime = Logger.GetTime();
            if (!Logger.ReadingEnabled)
            {
                Thread.Sleep(100);
                continue;
            }

            for (int index = 0; index < this.liveEntries.Count; index++)
            {
                DeviceEntry entry = this.liveEntries[index];
                if (entry.Selected)
                {
                    entry.SetTooltip(this.ReadValue(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                    if (this.stopRequested)
                    {
                        Logger.Write(StringTable.Get(-1452519344), 1);
                        return;
                    }
                }
            }

            if (Logger.RecordingActive && Logger.Recordings.Count > 0)
            {
                Logger.CurrentRecording().Record(Logger.GetTime());
            }

            this.cycleCompleted = true;
            int elapsed = Logger.GetTime() - Logger.LastReadTime;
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
}
