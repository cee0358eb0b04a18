/// <summary>
/// Adapter-backed control unit session. When Logger.SimulationMode is set, every exchange uses the canned byte
/// arrays below and no serial port is opened.
/// </summary>
public sealed class AdapterDevice : DeviceBase2 {
    /// <summary>
    /// Pause in ms after each selected entry gets a simulated value in PollLoop. A simulated cycle
    /// with n selected entries therefore takes at least n × 40 ms.
    /// </summary>
    private int simulationDelay = 40;

    /// <summary>
    /// Idle time in ms since lastTransfer before KeepAliveLoop sends keepAliveRequest. Any other
    /// exchange restarts this count.
    /// </summary>
    private int keepAliveInterval = 350;

    /// <summary>
    /// KeepAliveLoop sends this through Transfer. A reply whose byte at index 1 is not 9 is logged
    /// as a keep-alive failure.
    /// </summary>
    private byte[] keepAliveRequest = new byte[] {
            2,
            9
    };

    /// <summary>
    /// ReadFaults uses this reply in simulation instead of a real exchange. Its 22 bytes pass the
    /// header check and hold four five-byte fault records. ClearFaults replaces it with a two-byte
    /// reply that yields no records.
    /// </summary>
    private byte[] simulatedFaultResponse = new byte[] {
            21,
            252,
            60,
            75,
            49,
            115,
            8,
            14,
            71,
            55,
            161,
            147,
            14,
            97,
            63,
            167,
            170,
            2,
            70,
            81,
            188,
            160
    };

    /// <summary>
    /// ReadFaults sends this request in the live mode. The reply is parsed only if it has 252 at
    /// index 1.
    /// </summary>
    private byte[] readFaultsRequest = new byte[] {
            2,
            7
    };

    /// <summary>
    /// ClearFaults sends this request in the live mode. A reply without 9 at index 1 is only logged
    /// and is not reported to the caller.
    /// </summary>
    private byte[] clearFaultsRequest = new byte[] {
            2,
            5
    };

    /// <summary>
    /// Status texts indexed by the low five bits of a fault's level byte. There are 19 entries, so
    /// low bits 0 to 18 pick a text here and 19 to 31 fall back to the default status in
    /// ReadFaults.
    /// </summary>
    private string[] faultStatusTexts = new string[] {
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

    /// <summary>
    /// Stores three things: the unit address used in the live setup, the identification entries
    /// read once in Start, and the parameter entries that PollLoop reads while they are selected.
    /// </summary>
    public AdapterDevice(
        byte address,
        System.Collections.Generic.List<DeviceEntry> identificationEntries,
        System.Collections.Generic.List<DeviceEntry> parameterEntries) {
        this.unitAddress = address;
        this.liveEntries = parameterEntries;
        this.identificationEntries = identificationEntries;
    }

    /// <summary>
    /// Start connects the session in stages: an optional cancel window, then either the simulated
    /// path or the live port setup, then the identification entries are read and, in the live mode,
    /// the background threads start. Every failure ends in the outer catch, which logs it and calls
    /// EndSession. This includes a cancel and the simulated run's closing throw.
    /// </summary>
    public override void Start() {
        int index;
        byte[][] simulatedResponses;
        try {
            // In the live mode (ConnectionMode.Normal) this gives the user 500 ms, in five 100 ms
            // steps, to cancel through Logger.CancelRequested before anything starts.
            if (this.mode == ConnectionMode.Normal) {
                index = 0;
                while (index < 5) {
                    if (Logger.CancelRequested) {
                        // A cancel during the wait throws straight into the outer catch, which
                        // ends the session.
                        throw new System.Exception(StringTable.Get(-1452517599));
                    }

                    System.Threading.Thread.Sleep(100);
                    index++;
                }
            }

            // Simulated path: no port is opened. After a 2 s pause the identifier is set from a
            // fixed string and the identification entries are filled from canned data.
            if (Logger.SimulationMode) {
                simulatedResponses = new byte[][] {
                    new byte[] {
                            26,
                            246,
                            95,
                            68,
                            53,
                            104,
                            95,
                            95,
                            65,
                            56,
                            95,
                            95,
                            65,
                            48,
                            52,
                            54,
                            52,
                            55,
                            51,
                            57,
                            56,
                            52,
                            51,
                            50,
                            57,
                            54
            },
                    new byte[] {
                            26,
                            246,
                            95,
                            68,
                            53,
                            109,
                            95,
                            95,
                            65,
                            68,
                            95,
                            95,
                            66,
                            48,
                            52,
                            54,
                            53,
                            51,
                            52,
                            55,
                            48,
                            52,
                            51,
                            57,
                            57,
                            55,
                            69
            },
                    new byte[] {
                            14,
                            246,
                            20,
                            7,
                            3,
                            22,
                            16,
                            16,
                            6,
                            0,
                            81,
                            113,
                            24,
                            22,
                            78
            }
                };
                System.Threading.Thread.Sleep(2000);
                Logger.Write(StringTable.Get(-1452517585), 1);
                this.identifier = StringTable.Get(-1452515688);
                for (index = 0; index < this.identificationEntries.Count; index++) {
                    DeviceEntry entry = this.identificationEntries [index];
                    // An entry whose first packet starts with 0 stands for the identifier. It
                    // shows the identifier text instead of a decoded reply.
                    bool isVersion = entry.Packets [0] [0] == 0;
                    if (isVersion) {
                        entry.SetTooltip(this.identifier);
                    } else {
                        entry.SetTooltip(this.DecodeValue(simulatedResponses [2], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                    }
                }

                // stopRequested is cleared before the poll thread starts, otherwise PollLoop would
                // exit at once. No keep-alive thread is started here, and KeepAliveLoop would
                // return on its first check anyway because port is null.
                this.stopRequested = false;
                this.connected = true;
                System.Threading.Thread pollThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.PollLoop));
                pollThread.Priority = System.Threading.ThreadPriority.Highest;
                pollThread.Start();
                this.OnConnected();
                // The simulated run ends by throwing. The outer handler passes true to EndSession because
                // this message differs from the port-failure message.
                throw new System.Exception(StringTable.Get(-1452517394));
            }

            try {
                // Live path: 8 data bits, no parity, one stop bit and no handshake, with the port
                // name and baud rate taken from PortSettings.
                this.port = new System.IO.Ports.SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                this.port.WriteBufferSize = 2;
                this.port.ReceivedBytesThreshold = 1000;
                this.port.Handshake = System.IO.Ports.Handshake.None;
                this.port.NewLine = StringTable.Get(-1453020246);
                this.port.Open();
                Logger.Write(StringTable.Get(-1453020271), 1);
                Logger.Write(StringTable.Get(-1452976941), 1);
                // The reset reply gets a 3 s read timeout. The setup commands that follow use 1 s.
                this.port.ReadTimeout = 3000;
                this.port.WriteLine(StringTable.Get(-1452518340));
                Logger.Write(StringTable.Get(-1452976948), 1);
                string resetResponse = this.ReadResponse();
                // A reset reply without the expected text is only logged, and setup continues.
                if (!resetResponse.Contains(StringTable.Get(-1452976984))) {
                    Logger.Write(StringTable.Get(-1452977004), 1);
                }

                this.port.ReadTimeout = 1000;
                // Setup commands go out in this fixed order, and each waits for its reply through
                // SendCommand. A missing acknowledgement is only logged, but a read timeout throws
                // and aborts the whole setup.
                this.SendCommand(StringTable.Get(-1452976777));
                this.SendCommand(StringTable.Get(-1452976772));
                this.SendCommand(StringTable.Get(-1452977538));
                this.SendCommand(StringTable.Get(-1452977558));
                this.SendCommand(StringTable.Get(-1452977574));
                this.SendCommand(StringTable.Get(-1452977596));
                // The unit address is appended to this command as hex text.
                this.SendCommand(StringTable.Get(-1452977616) + ByteFormatter.ToHex(this.unitAddress));
                System.Threading.Thread.Sleep(100);
                System.Threading.Thread.Sleep(100);
                this.SendCommand(StringTable.Get(-1452977629));
                this.SendCommand(StringTable.Get(-1452976430));
                // Only this reply is kept; it becomes the identifier after the cleanup below.
                string identification = this.SendCommand(StringTable.Get(-1452976457));
                System.Threading.Thread.Sleep(100);
                this.SendCommand(StringTable.Get(-1452977647));
                System.Threading.Thread.Sleep(100);
                // Strips eight fixed substrings from the reply, leaving the bare identification
                // text.
                this.identifier = identification.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty).Replace(StringTable.Get(-1452976159), string.Empty).Replace(StringTable.Get(-1452977635), string.Empty).Replace(StringTable.Get(-1452517558), string.Empty).Replace(StringTable.Get(-1452976169), string.Empty).Replace(StringTable.Get(-1452976161), string.Empty);
                try {
                    // Round-trips the text through FromHex and ToHex to normalise its hex form. If
                    // it does not parse, the exception is swallowed and the cleaned text stays as
                    // the identifier.
                    this.identifier = ByteFormatter.ToHex(ByteFormatter.FromHex(this.identifier));
                } catch (System.Exception ) {
                }

                Logger.Write(StringTable.Get(-1452517487) + this.identifier, 2);
            } catch (System.Exception portError) {
                Logger.Write(portError.Message, 1);
                // This exact message lets the outer catch pass false to EndSession for a port failure and
                // true for any other error.
                throw new System.Exception(StringTable.Get(-1452518292));
            }

            Logger.Write(StringTable.Get(-1453020683), 1);
            // A cancel raised during setup is honoured here, before any thread starts.
            if (Logger.CancelRequested) {
                throw new System.Exception(StringTable.Get(-1452517599));
            }

            // Keep-alive and polling threads run only in the live mode (ConnectionMode.Normal). In other
            // modes the identification is read once and the session is closed through EndSession(false).
            if (this.mode == ConnectionMode.Normal) {
                // stopRequested is cleared before either thread starts, because both loops exit
                // while it is set.
                System.Threading.Thread keepAliveThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.KeepAliveLoop));
                keepAliveThread.Priority = System.Threading.ThreadPriority.Highest;
                this.stopRequested = false;
                keepAliveThread.Start();
                System.Threading.Thread pollThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.PollLoop));
                pollThread.Priority = System.Threading.ThreadPriority.Highest;
                pollThread.Start();
            }

            // Identification entries are read after the threads have started. In the live mode
            // each ReadValue therefore competes with poll and keep-alive exchanges through the
            // portBusy guard in Transfer.
            for (index = 0; index < this.identificationEntries.Count; index++) {
                DeviceEntry entry = this.identificationEntries [index];
                bool isVersion = entry.Packets [0] [0] == 0;
                if (isVersion) {
                    entry.SetTooltip(this.identifier);
                } else {
                    entry.SetTooltip(this.ReadValue(entry.Packets [0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                }
            }

            // In the live mode the session stays open. OnConnected is raised only after the
            // identification entries are filled.
            if (this.mode != ConnectionMode.Normal) {
                this.EndSession(false);
            } else {
                this.connected = true;
                this.OnConnected();
            }
        } catch (System.Exception ex) {
            // Every way out of Start other than a live connection or the non-live
            // EndSession(false) ends here. That includes a cancel during the wait and the
            // simulated run's closing throw.
            Logger.Write(ex.Message, 2);
            Logger.Write(StringTable.Get(-1452518274), 1);
            this.EndSession(ex.Message != StringTable.Get(-1452518292));
        }
    }

    /// <summary>
    /// Closing twice is a no-op while stopRequested is set. In simulation only a forced close does anything.
    /// Setting stopRequested first stops both loops during the 500 ms wait, before the port is closed.
    /// </summary>
    public override void Stop(bool lostConnection, bool force) {
        if (this.stopRequested) {
            return;
        }

        // The lost-connection suffix is added to the log line only when lostConnection is true.
        Logger.Write(StringTable.Get(-1452518316) + (lostConnection ? StringTable.Get(-1452518327) : string.Empty), 1);
        if (!Logger.SimulationMode || force) {
            this.stopRequested = true;
            this.connected = false;
            System.Threading.Thread.Sleep(500);
            // The close command and port close run only if a port was opened. OnFinished is raised
            // either way once the stop goes ahead.
            if (this.port != null && this.port.IsOpen) {
                try {
                    // The finally closes the port even when the close command throws or times out.
                    // That error is then logged by the outer catch instead of the success line.
                    try {
                        this.SendCommand(StringTable.Get(-1452518358));
                    } finally {
                        this.port.Close();
                    }
                    Logger.Write(StringTable.Get(-1452518377), 1);
                } catch (System.Exception ex) {
                    Logger.Write(StringTable.Get(-1452518387) + ex.Message, 1);
                }

                Logger.Write(StringTable.Get(-1452518182), 1);
                Logger.Write(StringTable.Get(-1452517520), 1);
            }

            this.OnFinished(force);
        }
    }

    /// <summary>
    /// Returns null when the reply lacks its header. Otherwise it returns one LabelInfo per whole
    /// five-byte record, which may be an empty list.
    /// </summary>
    public override System.Collections.Generic.List<LabelInfo> ReadFaults() {
        byte[] codeBytes;
        System.Collections.Generic.List<LabelInfo> faults = new System.Collections.Generic.List<LabelInfo>();
        byte[] response;
        if (Logger.SimulationMode) {
            response = this.simulatedFaultResponse;
        } else {
            response = this.Transfer(this.readFaultsRequest);
        }

        // An empty reply from a failed Transfer has Length 0 and returns null here, as does any
        // reply whose byte at index 1 is not 252.
        if (response.Length < 2 || response [1] != 252) {
            Logger.Write(StringTable.Get(-1452518234), 1);
            return null;
        }

        int offset = 2;
        // Each fault record is five bytes, read as code, level, two unread bytes and flags. With
        // the 22-byte simulated reply, offsets 2, 7, 12 and 17 are read. At offset 17 the flags
        // read hits index 21, the last byte. The loop runs only while a whole record is left, so
        // a tail shorter than five bytes is not read.
        while (offset + 4 < response.Length) {
            LabelInfo fault = new LabelInfo();
            codeBytes = new byte[] {
                    response [offset]
            };
            // Key and Label both hold the code byte as hex text with one fixed substring removed.
            fault.Key = ByteFormatter.ToHex(codeBytes).Replace(StringTable.Get(-1452517520), string.Empty);
            fault.Level = response [offset + 1];
            fault.Flags = response [offset + 4];
            fault.Source = string.Empty;
            fault.Target = string.Empty;
            fault.Owner = string.Empty;
            codeBytes = new byte[] {
                    response [offset]
            };
            fault.Label = ByteFormatter.ToHex(codeBytes).Replace(StringTable.Get(-1452517520), string.Empty);
            // Default status, used when the level's low five bits fall past the end of
            // faultStatusTexts.
            string status = Localizer.Translate(StringTable.Get(-1452515444));
            // Example: level 0xA3 gives 0xA3 & 31 = 3, so faultStatusTexts[3] is used. Bits 0x80
            // and 0x20 are also set, so two state texts are added below.
            if ((fault.Level & 31) < this.faultStatusTexts.Length) {
                status = this.faultStatusTexts [fault.Level & 31];
            }

            fault.Source = status;
            // Description is built by appending sections. Each section is a translated label, a
            // separator, the value and a fixed suffix.
            fault.Description = fault.Description + Localizer.Translate(StringTable.Get(-1452516231)) + StringTable.Get(-1452517520) + status + StringTable.Get(-1452515401);
            // State texts for bits 0x80, 0x40 and 0x20 of the level byte are joined with a
            // separator. The separator goes only between texts, never before the first.
            string states = string.Empty;
            if ((fault.Level & 0x80) != 0) {
                states += Localizer.Translate(StringTable.Get(-1452516250));
            }

            if ((fault.Level & 0x40) != 0) {
                states = states + (states.Length > 0 ? StringTable.Get(-1452516269) : string.Empty) + Localizer.Translate(StringTable.Get(-1452516263));
            }

            if ((fault.Level & 0x20) != 0) {
                states = states + (states.Length > 0 ? StringTable.Get(-1452516269) : string.Empty) + Localizer.Translate(StringTable.Get(-1452518926));
            }

            fault.Target = states;
            fault.Description = fault.Description + Localizer.Translate(StringTable.Get(-1452516282)) + StringTable.Get(-1452517520) + states + StringTable.Get(-1452515401);
            fault.Description = fault.Description + Localizer.Translate(StringTable.Get(-1452516301)) + StringTable.Get(-1452517520) + fault.Flags + StringTable.Get(-1452515401);
            // Owner holds the flags byte as decimal text.
            fault.Owner = fault.Flags + string.Empty;
            faults.Add(fault);
            offset += 5;
        }

        return faults;
    }

    /// <summary>
    /// In simulation the canned fault reply becomes a bare two-byte header, so later ReadFaults
    /// calls pass the header check but find no records (2 + 4 &lt; 2 is false). In the live mode a
    /// failed check is only logged; nothing is returned or thrown.
    /// </summary>
    public override void ClearFaults() {
        if (Logger.SimulationMode) {
            this.simulatedFaultResponse = new byte[] {
                    2,
                    252
            };
        } else {
            byte[] response = this.Transfer(this.clearFaultsRequest);
            if (response.Length < 2 || response [1] != 9) {
                Logger.Write(StringTable.Get(-1452518015), 1);
            }
        }
    }

    /// <summary>
    /// In simulation this waits 3 s and reports success with a result text only when the entry key
    /// contains a fixed marker; any other key reports failure. Live commands go to ExecuteCommand.
    /// </summary>
    protected override void RunCommandCore(DeviceEntry entry) {
        if (Logger.SimulationMode) {
            System.Threading.Thread.Sleep(3000);
            if (entry.Key.Contains(StringTable.Get(-1452518807))) {
                this.ReportCommandResult(true, Localizer.Translate(StringTable.Get(-1452518826)), Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517844));
            } else {
                this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
            }
        } else {
            this.ExecuteCommand(entry);
        }
    }

    /// <summary>
    /// The first packet is sent and its reply checked. A one-byte reply passes, as does any longer
    /// reply with 9 at index 1. An empty reply from a failed Transfer fails and is followed by a
    /// 1.8 s pause.
    /// </summary>
    private void ExecuteCommand(DeviceEntry entry) {
        byte[] response = this.Transfer(entry.Packets [0]);
        if (response.Length == 0 || (response.Length > 1 && response [1] != 9)) {
            this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), string.Empty);
            System.Threading.Thread.Sleep(1800);
            return;
        }

        // Follow-up packets are sent after fixed waits, and their replies are not checked.
        // Example: three packets give 2 s, packet 1, 2 s, packet 2. Two packets give 8 s, then
        // packet 1. A single packet just waits 9 s.
        if (entry.Packets.Length > 2) {
            for (int step = 1; step < entry.Packets.Length; step++) {
                System.Threading.Thread.Sleep(2000);
                this.Transfer(entry.Packets [step]);
            }
        } else if (entry.Packets.Length == 2) {
            for (int step = 1; step < entry.Packets.Length; step++) {
                System.Threading.Thread.Sleep(6000);
                System.Threading.Thread.Sleep(2000);
                this.Transfer(entry.Packets [step]);
            }
        } else {
            System.Threading.Thread.Sleep(9000);
        }

        // Reached only after all waits and follow-up packets are done.
        this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
    }

    /// <summary>
    /// A failed exchange yields an empty array, which DecodeValue turns into an empty string.
    /// </summary>
    public override string ReadValue(byte[] request, string key, int offset, int length, string[] tags, string extra) {
        return this.DecodeValue(this.Transfer(request), key, offset, length, tags, extra);
    }

    /// <summary>
    /// Builds the wire frame from the request. Byte 0 is left out of the frame but counted in the
    /// checksum, bytes 1 onward shift down by one, and the last slot holds the byte sum, wrapping
    /// at 256. Example: keepAliveRequest {2, 9} gives checksum 2 + 9 = 11 and frame {9, 11},
    /// written as one hex line.
    /// </summary>
    private byte[] SendFrame(byte[] request) {
        byte[] frame = new byte[request.Length];
        byte checksum = 0;
        for (int index = 0; index < request.Length; index++) {
            if (index > 0) {
                frame [index - 1] = request [index];
            }

            checksum += request [index];
        }

        frame [frame.Length - 1] = checksum;
        this.port.WriteLine(ByteFormatter.ToHex(frame));
        Logger.Write(StringTable.Get(-1452517512) + ByteFormatter.ToHex(frame), 0);
        // The reply is cut at the first CR, LF or '>' and a fixed prefix is placed before it, then
        // the text is parsed as hex. A read timeout or parse error throws into Transfer's catch.
        string reply = this.ReadResponse();
        int end = 0;
        while (end < reply.Length && reply [end] != '\r' && reply [end] != '\n' && reply [end] != '>') {
            end++;
        }

        return ByteFormatter.FromHex(StringTable.Get(-1452516138) + reply.Substring(0, end));
    }

    /// <summary>
    /// portBusy is a busy flag shared by the poll, keep-alive and command paths. TakePort tests and sets
    /// it under a lock, so only one thread takes it, and it is cleared on both the success and
    /// failure paths so the other threads cannot spin forever.
    /// </summary>
    private byte[] Transfer(byte[] request) {
        byte[] result;
        try {
            // The port is touched only after TakePort returns. An exception from TakePort or
            // SendFrame goes to the catch below.
            this.TakePort();
            // lastTransfer is stamped before and after each exchange, and KeepAliveLoop measures idle time
            // from it. Any traffic therefore postpones the next keep-alive by keepAliveInterval
            // ms.
            this.lastTransfer = Logger.GetTime();
            result = this.SendFrame(request);
            this.lastTransfer = Logger.GetTime();
            this.portBusy = false;
        } catch (System.Exception ex) {
            // A failed exchange forces a disconnect only when no shutdown is already in progress
            // (stopRequested). It always returns an empty array, which callers treat as failure.
            if (!this.stopRequested) {
                Logger.Write(ex.Message + StringTable.Get(-1452518424), 1);
                this.portBusy = false;
                Logger.Write(StringTable.Get(-1452518442), 1);
                this.EndSession(true);
            }

            this.portBusy = false;
            result = new byte[0];
        }

        return result;
    }

    /// <summary>
    /// offset is shifted by one before use, so offset 0 selects byte 1. At most length bytes are
    /// taken, and fewer if the response ends first. Example: response {4, 251, 0, 145}, offset 1,
    /// length 2: offset becomes 2, count = 4 − 2 = 2, data = {0, 145}. A response no longer than
    /// the shifted offset, such as an empty one, gives an empty string without calling FormatValue.
    /// </summary>
    public override string DecodeValue(byte[] response, string key, int offset, int length, string[] tags, string extra) {
        string value = string.Empty;
        offset++;
        if (response.Length > offset) {
            int count = response.Length - offset;
            if (length < count) {
                count = length;
            }

            byte[] data = new byte[count];
            for (int index = 0; index < data.Length; index++) {
                data [index] = response [index + offset];
            }

            value = this.FormatValue(data, key, tags, extra);
        }

        return value;
    }

    /// <summary>
    /// Writes one text line and returns the full reply. A reply without the expected
    /// acknowledgement text is only logged, so the caller gets the reply either way.
    /// </summary>
    private string SendCommand(string command) {
        this.port.WriteLine(command);
        Logger.Write(StringTable.Get(-1452977660) + command, 0);
        string response = this.ReadResponse();
        Logger.Write(StringTable.Get(-1452517582) + response, 0);
        if (!response.Contains(StringTable.Get(-1452517525))) {
            Logger.Write(StringTable.Get(-1452517550) + command + StringTable.Get(-1452517542), 0);
        }

        return response;
    }

    /// <summary>
    /// Reads one byte at a time, each cast to a char, until the text ends with a fixed terminator
    /// string, which stays in the result. There is no length limit; the loop ends only on the
    /// terminator or when ReadByte throws after port.ReadTimeout.
    /// </summary>
    private string ReadResponse() {
        string response = string.Empty;
        while (!response.EndsWith(StringTable.Get(-1452517558))) {
            response = response + (char)this.port.ReadByte();
        }

        Logger.Write(StringTable.Get(-1452517582) + response, 0);
        return response;
    }

    /// <summary>
    /// Runs on its own thread until stopRequested is set. Each cycle reads every selected live
    /// entry, then optionally the fault list and a recording sample, then adjusts the poll
    /// interval.
    /// </summary>
    private void PollLoop() {
        Logger.Write(StringTable.Get(-1452518479), 1);
        // Resetting LastReadTime lets the first cycle start on the first tick.
        Logger.LastReadTime = 0;
        while (!this.stopRequested) {
            System.Threading.Thread.Sleep(50);
            // In the live mode the loop ends once the port is gone or closed. Simulation has no
            // port, so this check is skipped there.
            if ((this.port == null || !this.port.IsOpen) && !Logger.SimulationMode) {
                Logger.Write(StringTable.Get(-1452518496), 1);
                return;
            }

            // A poll cycle starts only after LastReadTime plus ReadInterval ms have passed since the last start, and
            // never while an exchange is in flight.
            if (Logger.GetTime() <= Logger.LastReadTime + Logger.ReadInterval || this.portBusy) {
                continue;
            }

            // The start time is stamped before the ReadingEnabled check, so a disabled cycle still
            // pushes the next check back by ReadInterval.
            Logger.LastReadTime = Logger.GetTime();
            if (!Logger.ReadingEnabled) {
                System.Threading.Thread.Sleep(100);
                continue;
            }

            int index = 0;
            while (index < this.liveEntries.Count) {
                DeviceEntry entry = this.liveEntries [index];
                if (entry.Selected) {
                    if (Logger.SimulationMode) {
                        byte[][] simulatedResponses = new byte[][] {
                            new byte[] {
                                4,
                                251,
                                0,
                                145
                            },
                            new byte[] {
                                4,
                                251,
                                0,
                                198
                            },
                            new byte[] {
                                4,
                                251,
                                0,
                                15
                            },
                            new byte[] {
                                4,
                                251,
                                0,
                                92
                            },
                            new byte[] {
                                4,
                                251,
                                0,
                                229
                            },
                            new byte[] {
                                4,
                                251,
                                0,
                                128
                            },
                            new byte[] {
                                6,
                                90,
                                153,
                                32,
                                3,
                                7,
                                19
                            }
                        };
                        // Every selected entry first gets a random value from 0 to 99. It is
                        // replaced below when the first packet has three bytes, or when the key
                        // starts with a fixed prefix.
                        entry.SetTooltip(string.Concat(this.random.Next(0, 100)));
                        // For three-byte packets, a third byte from 1 to 6 picks canned reply 0 to
                        // 5. Any other value reuses reply 5.
                        if (entry.Packets [0].Length == 3) {
                            if (entry.Packets [0] [2] == 1) {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            } else if (entry.Packets [0] [2] == 2) {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [1], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            } else if (entry.Packets [0] [2] == 3) {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [2], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            } else if (entry.Packets [0] [2] == 4) {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [3], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            } else if (entry.Packets [0] [2] == 5) {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [4], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            } else if (entry.Packets [0] [2] == 6) {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [5], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            } else {
                                entry.SetTooltip(this.DecodeValue(simulatedResponses [5], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                            }
                        } else if (entry.Key.StartsWith(StringTable.Get(-1452516131))) {
                            entry.SetTooltip(this.DecodeValue(simulatedResponses [0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        }

                        System.Threading.Thread.Sleep(this.simulationDelay);
                    } else {
                        entry.SetTooltip(this.ReadValue(entry.Packets [0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra));
                        // Checked after each entry, so a stop during a long cycle ends the loop
                        // without reading the remaining entries.
                        if (this.stopRequested) {
                            Logger.Write(StringTable.Get(-1452519344), 1);
                            return;
                        }
                    }
                }

                index++;
            }

            // A null result from ReadFaults leaves labels empty. Each label is followed by a
            // separator, the last one included.
            if (Logger.ReadErrorsEnabled) {
                System.Collections.Generic.List<LabelInfo> faults = this.ReadFaults();
                string labels = string.Empty;
                int faultIndex = 0;
                while (faults != null && faultIndex < faults.Count) {
                    labels = labels + faults [faultIndex].GetLabel() + StringTable.Get(-1452517520);
                    faultIndex++;
                }

                this.faultLabels = labels;
            } else {
                this.faultLabels = string.Empty;
            }

            // A sample is recorded only while recording is on and at least one recording exists.
            if (Logger.RecordingActive) {
                if (Logger.Recordings.Count > 0) {
                    Logger.CurrentRecording().Record(Logger.GetTime());
                }
            }

            this.cycleCompleted = true;
            // CycleTime grows to the slowest cycle seen. When RecordingActive is off it also shrinks to the latest
            // time, and it becomes the next wait ReadInterval, so the poll rate tracks the measured cycle
            // time.
            int elapsed = Logger.GetTime() - Logger.LastReadTime;
            // Example with recording off: CycleTime 300 and elapsed 200 skips this check, then
            // lowers CycleTime to 200, and ReadInterval becomes 200. With recording on, CycleTime
            // only grows and ReadInterval keeps its value.
            if (elapsed > Logger.CycleTime) {
                Logger.CycleTime = elapsed;
            }

            if (!Logger.RecordingActive) {
                if (elapsed < Logger.CycleTime) {
                    Logger.CycleTime = elapsed;
                }

                Logger.ReadInterval = Logger.CycleTime;
            }
        }

        Logger.Write(StringTable.Get(-1452519356), 1);
    }

    /// <summary>
    /// Runs on its own thread, started only in the live mode. It ticks every 20 ms until
    /// stopRequested is set or the port is closed.
    /// </summary>
    private void KeepAliveLoop() {
        Logger.Write(StringTable.Get(-1452519365), 1);
        while (!this.stopRequested) {
            System.Threading.Thread.Sleep(20);
            if (this.port == null || !this.port.IsOpen) {
                Logger.Write(StringTable.Get(-1452519382), 1);
                return;
            }

            // Keep-alive is sent only after keepAliveInterval ms without traffic and while no
            // other exchange holds portBusy.
            if (Logger.GetTime() > this.lastTransfer + this.keepAliveInterval && !this.portBusy) {
                // The portBusy test above is only a quick pre-check; the exclusive hold on the
                // port is taken inside Transfer.
                byte[] response = this.Transfer(this.keepAliveRequest);
                if (response.Length < 2 || response [1] != 9) {
                    Logger.Write(StringTable.Get(-1452519394), 1);
                    // Only an empty reply, meaning the exchange itself failed, counts as a lost
                    // link, and only when errorCount exceeds 1. A wrong acknowledgement is just logged.
                    if (response.Length == 0 && this.errorCount > 1) {
                        Logger.Write(StringTable.Get(-1452519179), 1);
                        this.EndSession(true);
                    }
                }
            }
        }

        Logger.Write(StringTable.Get(-1452519189), 1);
    }
}
