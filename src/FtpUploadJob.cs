/*
 * Reads three data blocks from a unit, requires repeated reads to agree, turns their bytes into
 * four-byte module bitmasks, and rebuilds the identification list as a report of coded, detected,
 * missing, extra and responding modules. Execute must run first, because it fills configBlock,
 * modules and respondingModules. ProcessRecord later uses that state in one of two ways.
 * WriteCoding sends configBlock to every responding module with several retries and then uploads
 * the log over FTP. ApplyBits changes bits of configBlock in place. DecodeKeySegment always
 * decodes from configBlock, so it shows the edits made by Execute and ApplyBits.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Net;
using System.Threading;

public sealed class FtpUploadJob : DeviceBase2
{
    /// <summary>
    /// Starts as a string-table value and is replaced by the constructor's target argument.
    /// </summary>
    private string targetAddress = StringTable.Get(-1452976697);
    /// <summary>
    /// Private copy of the module list, filled at the start of Execute. Every module loop reads
    /// this copy, because Execute clears liveEntries part way through.
    /// </summary>
    private List<DeviceEntry> modules = new List<DeviceEntry>();
    /// <summary>
    /// Copy of the identification list that is passed to DeviceBase2.Create. After each ReadInfo it
    /// is scanned by Address, and the matching items' tooltips are read as hex.
    /// </summary>
    private List<DeviceEntry> readItems = new List<DeviceEntry>();
    private string protocolName = StringTable.Get(-1453022462);
    /// <summary>
    /// Empty until Execute parses it from hex. Execute then overwrites bytes 25–32, ApplyBits edits
    /// it, and WriteCoding sends all of it.
    /// </summary>
    private byte[] configBlock = { };
    private byte[] infoBlock = { };
    private byte[] statusBlock = { };
    /// <summary>
    /// Four mask bytes where each set bit marks one module. A module's byte is chosen by Rank - 1
    /// and its bit by the hex mask in the first two characters of Tags[0].
    /// </summary>
    private byte[] detectedModules = new byte[4];
    private byte[] codedModules = new byte[4];
    private byte[] respondingModules = new byte[4];
    private byte[] codedResponding = new byte[4];
    /// <summary>
    /// Bits set in detectedModules but clear in codedModules; extraModules holds the reverse.
    /// </summary>
    private byte[] missingModules = new byte[4];
    private byte[] extraModules = new byte[4];
    /// <summary>
    /// Execute increments these counters but does not reset them, so running it twice on one
    /// instance adds to the earlier totals.
    /// </summary>
    public int missingCount = 0;
    public int extraCount = 0;
    /// <summary>
    /// Set by Execute when the three status/config groups compared there agree.
    /// </summary>
    public bool keysMatch = false;

    /// <summary>
    /// Both lists are stored by reference, so Execute later clears and refills the caller's own
    /// lists.
    /// </summary>
    public FtpUploadJob(byte address, string target, List<DeviceEntry> readList, List<DeviceEntry> moduleList) : base()
    {
        unitAddress = address;
        targetAddress = target;
        liveEntries = moduleList;
        identificationEntries = readList;
    }

    /// <summary>
    /// Connects and reads the blocks up to three times, derives the module masks and builds the
    /// report. On cancel or failure it ends the session through the catch block; on success it sets
    /// connected and calls OnConnected.
    /// </summary>
    public override void Execute()
    {
        // Copies are taken first because liveEntries and identificationEntries are cleared and
        // rebuilt near the end of this method.
        foreach (DeviceEntry item in liveEntries)
        {
            modules.Add(item);
        }

        foreach (DeviceEntry item in identificationEntries)
        {
            readItems.Add(item);
        }

        // Interface types 4 and 5 need the default port opened before any read.
        if (PortSettings.GetInterfaceType() == 4 || PortSettings.GetInterfaceType() == 5)
        {
            DeviceProbe2.OpenDefaultPort(false);
        }

        Logger.Write(Localizer.Translate(StringTable.Get(-1452874385)), 2);

        try
        {
            // In normal mode this waits 5 × 100 ms = 0.5 s and checks for cancel after each step,
            // so a cancel is noticed within about 100 ms.
            if (mode == ConnectionMode.Normal)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (Logger.CancelRequested)
                    {
                        throw new System.Exception(StringTable.Get(-1452517599));
                    }

                    Thread.Sleep(100);
                }
            }

            if (Logger.CancelRequested)
            {
                throw new System.Exception(StringTable.Get(-1452517599));
            }

            // Interface type 5 gets a further 40 × 100 ms = 4 s pause before the first read.
            if (PortSettings.GetInterfaceType() == 5)
            {
                for (int i = 0; i < 40; i++)
                {
                    Thread.Sleep(100);

                    if (Logger.CancelRequested)
                    {
                        throw new System.Exception(StringTable.Get(-1452517599));
                    }
                }
            }

            // First read: ReadInfo runs against readItems, and the scan below takes the blocks
            // from their tooltips.
            DeviceBase2 device = DeviceBase2.Create(protocolName, targetAddress, unitAddress, readItems, liveEntries, StringTable.Get(-1452975325));
            device.ReadInfo();

            if (Logger.CancelRequested)
            {
                throw new System.Exception(StringTable.Get(-1452517599));
            }

            // Each block is matched by its item's Address. If an address occurs twice, the later
            // item wins. If an address is missing, its block stays empty, and the length check
            // below then fails.
            for (int i = 0; i < readItems.Count; i++)
            {
                if (readItems[i].Address == StringTable.Get(-1452874412))
                {
                    this.configBlock = ByteFormatter.FromHex(readItems[i].GetTooltip());
                }
                else if (readItems[i].Address == StringTable.Get(-1452874432))
                {
                    this.infoBlock = ByteFormatter.FromHex(readItems[i].GetTooltip());
                }
                else if (readItems[i].Address == StringTable.Get(-1452874420))
                {
                    this.statusBlock = ByteFormatter.FromHex(readItems[i].GetTooltip());
                }
            }

            // The first read counts as usable only when the configuration block reaches index 32
            // and the status block index 19, the last bytes used below. The later passes only
            // compare against this first read.
            bool valid = this.configBlock.Length > 32 && this.statusBlock.Length > 19;

            // With long timeouts there is a 4 s pause between reads.
            if (PortSettings.UseLongTimeouts())
            {
                for (int i = 0; i < 40; i++)
                {
                    Thread.Sleep(100);

                    if (Logger.CancelRequested)
                    {
                        throw new System.Exception(StringTable.Get(-1452517599));
                    }
                }
            }

            //Second attempt
            if (valid)
            {
                // Second read: each block is turned back to hex and compared as a string with the
                // new tooltip. The first mismatch clears valid and stops the scan.
                device = DeviceBase2.Create(protocolName, targetAddress, unitAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                device.ReadInfo();

                if (Logger.CancelRequested)
                {
                    throw new System.Exception(StringTable.Get(-1452517599));
                }

                for (int i = 0; i < readItems.Count; i++)
                {
                    if (readItems[i].Address == StringTable.Get(-1452874412))
                    {
                        if (ByteFormatter.ToHex(configBlock) != readItems[i].GetTooltip())
                        {
                            valid = false;
                            break;
                        }
                    }
                    else if (readItems[i].Address == StringTable.Get(-1452874432))
                    {
                        if (ByteFormatter.ToHex(infoBlock) != readItems[i].GetTooltip())
                        {
                            valid = false;
                            break;
                        }
                    }
                    else if (readItems[i].Address == StringTable.Get(-1452874420))
                    {
                        if (ByteFormatter.ToHex(statusBlock) != readItems[i].GetTooltip())
                        {
                            valid = false;
                            break;
                        }
                    }
                }
            }

            // Third read, run only if the second matched. So the report is built only when three
            // reads give identical text.
            if (valid)
            {
                if (PortSettings.UseLongTimeouts())
                {
                    for (int i = 0; i < 40; i++)
                    {
                        Thread.Sleep(100);

                        if (Logger.CancelRequested)
                        {
                            throw new System.Exception(StringTable.Get(-1452517599));
                        }
                    }
                }

                // A new device object is created for every read rather than reusing the earlier
                // one.
                device = DeviceBase2.Create(protocolName, targetAddress, unitAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                device.ReadInfo();

                if (Logger.CancelRequested)
                {
                    throw new System.Exception(StringTable.Get(-1452517599));
                }

                for (int i = 0; i < readItems.Count; i++)
                {
                    if (readItems[i].Address == StringTable.Get(-1452874412))
                    {
                        if (ByteFormatter.ToHex(configBlock) != readItems[i].GetTooltip())
                        {
                            valid = false;
                            break;
                        }
                    }
                    else if (readItems[i].Address == StringTable.Get(-1452874432))
                    {
                        if (ByteFormatter.ToHex(infoBlock) != readItems[i].GetTooltip())
                        {
                            valid = false;
                            break;
                        }
                    }
                    else if (readItems[i].Address == StringTable.Get(-1452874420))
                    {
                        if (ByteFormatter.ToHex(statusBlock) != readItems[i].GetTooltip())
                        {
                            valid = false;
                            break;
                        }
                    }
                }
            }

            // The mismatch text goes into lastError before the throw. The catch block keeps it
            // because it replaces lastError only for a cancel.
            if (!valid)
            {
                Logger.Write(Localizer.Translate(StringTable.Get(-1452874440)), 2);
                lastError = Localizer.Translate(StringTable.Get(-1452874440));
                throw new System.Exception(StringTable.Get(-1452517394));
            }

            Logger.Write(StringTable.Get(-1452874459), 2);

            Logger.Write(ByteFormatter.ToHex(infoBlock), 2);
            Logger.Write(ByteFormatter.ToHex(statusBlock), 2);
            Logger.Write(ByteFormatter.ToHex(configBlock), 2);

            // Status bytes 8–11 are taken in order, while the coded copy is taken from config
            // bytes 28 down to 25. For example, codedModules[0] comes from configBlock[28] and
            // codedModules[3] from configBlock[25].
            detectedModules[0] = statusBlock[8];
            detectedModules[1] = statusBlock[9];
            detectedModules[2] = statusBlock[10];
            detectedModules[3] = statusBlock[11];

            codedModules[0] = configBlock[28];
            codedModules[1] = configBlock[27];
            codedModules[2] = configBlock[26];
            codedModules[3] = configBlock[25];

            // Responding modules come from status bytes 12–15, and their coded counterpart from
            // config bytes 32 down to 29, again reversed.
            respondingModules[0] = statusBlock[12];
            respondingModules[1] = statusBlock[13];
            respondingModules[2] = statusBlock[14];
            respondingModules[3] = statusBlock[15];

            codedResponding[0] = configBlock[32];
            codedResponding[1] = configBlock[31];
            codedResponding[2] = configBlock[30];
            codedResponding[3] = configBlock[29];

            // Example: detected 0x0B and coded 0x0E give XOR 0x05. Missing is 0x05 & 0x0B = 0x01,
            // and extra is 0x05 & 0x0E = 0x04.
            missingModules[0] = OnlyInFirst(detectedModules[0], codedModules[0]);
            missingModules[1] = OnlyInFirst(detectedModules[1], codedModules[1]);
            missingModules[2] = OnlyInFirst(detectedModules[2], codedModules[2]);
            missingModules[3] = OnlyInFirst(detectedModules[3], codedModules[3]);

            extraModules[0] = OnlyInSecond(detectedModules[0], codedModules[0]);
            extraModules[1] = OnlyInSecond(detectedModules[1], codedModules[1]);
            extraModules[2] = OnlyInSecond(detectedModules[2], codedModules[2]);
            extraModules[3] = OnlyInSecond(detectedModules[3], codedModules[3]);

            // True only when status 12–15 equal status 16–19, status 12–15 equal config 32–29 in
            // reverse order, and status 8–11 equal config 28–25 in reverse order.
            if (statusBlock[12] == statusBlock[16] && statusBlock[13] == statusBlock[17] && statusBlock[14] == statusBlock[18] && statusBlock[15] == statusBlock[19]
                   && statusBlock[12] == configBlock[32] && statusBlock[13] == configBlock[31] && statusBlock[14] == configBlock[30] && statusBlock[15] == configBlock[29]
                   && statusBlock[8] == configBlock[28] && statusBlock[9] == configBlock[27] && statusBlock[10] == configBlock[26] && statusBlock[11] == configBlock[25])
            {
                keysMatch = true;
            }
            else
            {
                keysMatch = false;
            }

            // Copies the detected and responding bytes into configBlock in the reversed layout, so
            // a later WriteCoding sends what the unit reported. codedModules keeps the values read
            // before this overwrite.
            configBlock[28] = statusBlock[8];
            configBlock[27] = statusBlock[9];
            configBlock[26] = statusBlock[10];
            configBlock[25] = statusBlock[11];

            configBlock[32] = statusBlock[12];
            configBlock[31] = statusBlock[13];
            configBlock[30] = statusBlock[14];
            configBlock[29] = statusBlock[15];

            // From here identificationEntries becomes a plain report. Header rows carry the extra
            // string-table value as their second text, module rows carry only a label, and blank
            // rows separate the sections. liveEntries stays empty.
            identificationEntries.Clear();
            liveEntries.Clear();

            // All report rows share this one single-byte packet array.
            byte[][] emptyPackets = { new byte[] { 0 } };
            string[] noTags = new string[] { };
            identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, Localizer.Translate(StringTable.Get(-1452874489)), StringTable.Get(-1452874484), string.Empty, string.Empty, noTags, string.Empty));

            Logger.Write(Localizer.Translate(StringTable.Get(-1452874489)), 2);
            // Coded section. Example: a module with Rank 2 and Tags[0] starting "04" is listed
            // when codedModules[1] & 0x04 is non-zero. A Rank outside 1–4, or a tag shorter than
            // two hex characters, throws, and the catch then ends the session.
            for (int i = 0; i < modules.Count; i++)
            {
                DeviceEntry module = modules[i];

                byte mask = byte.Parse(module.Tags[0].Substring(0, 2), NumberStyles.HexNumber);
                if ((codedModules[module.Rank - 1] & mask) != 0)
                {
                    identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, module.Label, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                    Logger.Write(module.Label, 2);
                }
            }
            // Blank separator before the detected section.
            identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, string.Empty, string.Empty, string.Empty, string.Empty, noTags, string.Empty));

            identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, Localizer.Translate(StringTable.Get(-1452874241)), StringTable.Get(-1452874484), string.Empty, string.Empty, noTags, string.Empty));
            Logger.Write(Localizer.Translate(StringTable.Get(-1452874241)), 2);

            // Detected section, using the same mask test against detectedModules.
            for (int i = 0; i < modules.Count; i++)
            {
                DeviceEntry module = modules[i];

                byte mask = byte.Parse(module.Tags[0].Substring(0, 2), NumberStyles.HexNumber);
                if ((detectedModules[module.Rank - 1] & mask) != 0)
                {
                    identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, module.Label, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                    Logger.Write(module.Label, 2);
                }
            }

            // headerAdded makes the section header appear once, and only when at least one module
            // qualifies. missingCount and extraCount count the missing and extra modules.
            bool headerAdded = false;
            for (int i = 0; i < modules.Count; i++)
            {
                DeviceEntry module = modules[i];

                byte mask = byte.Parse(module.Tags[0].Substring(0, 2), NumberStyles.HexNumber);
                // Missing section: each hit is counted, and the section header and blank row are
                // added just before the first hit.
                if ((missingModules[module.Rank - 1] & mask) != 0)
                {
                    missingCount++;

                    if (!headerAdded)
                    {
                        headerAdded = true;
                        identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, string.Empty, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                        identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, Localizer.Translate(StringTable.Get(-1452874268)), StringTable.Get(-1452874484), string.Empty, string.Empty, noTags, string.Empty));
                        Logger.Write(Localizer.Translate(StringTable.Get(-1452874268)), 2);
                    }

                    identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, module.Label, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                    Logger.Write(module.Label, 2);
                }
            }

            // Reset so the extra section gets its own header, on the same terms.
            headerAdded = false;
            for (int i = 0; i < modules.Count; i++)
            {
                DeviceEntry module = modules[i];

                byte mask = byte.Parse(module.Tags[0].Substring(0, 2), NumberStyles.HexNumber);
                if ((extraModules[module.Rank - 1] & mask) != 0)
                {
                    extraCount++;

                    if (!headerAdded)
                    {
                        headerAdded = true;
                        identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, string.Empty, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                        identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, Localizer.Translate(StringTable.Get(-1452874287)), StringTable.Get(-1452874484), string.Empty, string.Empty, noTags, string.Empty));
                        Logger.Write(Localizer.Translate(StringTable.Get(-1452874287)), 2);
                    }

                    identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, module.Label, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                    Logger.Write(module.Label, 2);
                }
            }

            // Unlike the missing and extra sections, the responding section's header is added even
            // when no module qualifies.
            identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, string.Empty, string.Empty, string.Empty, string.Empty, noTags, string.Empty));

            identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, Localizer.Translate(StringTable.Get(-1452874274)), StringTable.Get(-1452874484), string.Empty, string.Empty, noTags, string.Empty));
            Logger.Write(Localizer.Translate(StringTable.Get(-1452874274)), 2);

            for (int i = 0; i < modules.Count; i++)
            {
                DeviceEntry module = modules[i];

                byte mask = byte.Parse(module.Tags[0].Substring(0, 2), NumberStyles.HexNumber);
                if ((respondingModules[module.Rank - 1] & mask) != 0)
                {
                    identificationEntries.Add(new DeviceEntry(emptyPackets, 1, 1, module.Label, string.Empty, string.Empty, string.Empty, noTags, string.Empty));
                    Logger.Write(module.Label, 2);
                }
            }

            // Last cancel check, made before the session is marked connected.
            if (Logger.CancelRequested)
            {
                throw new System.Exception(StringTable.Get(-1452517599));
            }

            // connected is set before OnConnected is called.
            connected = true;
            OnConnected();
        }
        catch (Exception ex)
        {
            // Only a cancel sets lastError to the cancel text. Any other failure keeps whatever lastError
            // already holds, such as the mismatch text set above.
            if (ex.Message == StringTable.Get(-1452517599))
            {
                lastError = StringTable.Get(-1452517500);
            }

            // Logs the exception text, then a fixed line at level 1, and closes the session with
            // EndSession(false).
            Logger.Write(ex.Message, 2);
            Logger.Write(StringTable.Get(-1452518274), 1);
            EndSession(false);
        }
    }

    /// <summary>
    /// This overload ignores lostConnection and only passes force on to OnFinished.
    /// </summary>
    public override void Execute(bool lostConnection, bool force)
    {
        OnFinished(force);
    }

    /// <summary>
    /// Returns a new empty list on every call.
    /// </summary>
    public override List<LabelInfo> CreateItems()
    {
        return new List<LabelInfo>();
    }

    public override void Cleanup()
    {

    }

    /// <summary>
    /// In simulation or quick-init mode, waits 3 s and reports a result chosen by whether the key
    /// contains a given string. Otherwise the key is tested against two substrings in order and the
    /// first match wins. A key matching neither reports nothing.
    /// </summary>
    protected override void ProcessRecord(DeviceEntry entry)
    {
        if (Logger.SimulationMode || Logger.QuickInit)
        {
            Thread.Sleep(3000);

            if (entry.Key.Contains(StringTable.Get(-1452518807)))
            {
                this.ReportCommandResult(true, Localizer.Translate(StringTable.Get(-1452518826)), Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517844));
            }
            else
            {
                this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
            }
        }
        else if (entry.Key.Contains(StringTable.Get(-1452874293)))
        {
            WriteCoding(entry);
        }
        else if (entry.Key.Contains(StringTable.Get(-1452518855)))
        {
            ApplyBits(entry);
        }
    }

    /// <summary>
    /// Sends configBlock to each module whose bit is set in respondingModules, using up to five
    /// attempts per module. It then uploads the log and reports one overall result.
    /// </summary>
    private void WriteCoding(DeviceEntry entry)
    {
        Thread.Sleep(500);

        Logger.Write(Localizer.Translate(StringTable.Get(-1452874309)), 2);

        DeviceBase2 device;

        // Packet layout is a length byte (total size minus 1), then 0x3B, 0x23, then the block. A
        // 40-byte block gives 43 bytes with first byte 42. The cast keeps only the low 8 bits of
        // the length.
        byte[] fullRequest = new byte[(configBlock.Length + 3)];
        fullRequest[0] = (byte)(fullRequest.Length - 1);
        fullRequest[1] = 0x3B;
        fullRequest[2] = 0x23;

        for (int i = 0; i < configBlock.Length; i++)
        {
            fullRequest[i + 3] = configBlock[i];
        }

        // Padded length: blocks of up to 57 bytes become 57, 58–80 become 81, and 81 or more stay
        // as they are. Example: 40 → 57, packet 60 bytes, first byte 59; 60 → 81. At 81 and above
        // the padded packet equals the full one.
        int length = configBlock.Length;
        if (length <= 57)
        {
            length = 57;
        }
        else if (length < 81)
        {
            length = 81;
        }
        byte[] paddedRequest = new byte[(length + 3)];
        paddedRequest[0] = (byte)(paddedRequest.Length - 1);
        paddedRequest[1] = 0x3B;
        paddedRequest[2] = 0x23;

        // Bytes past the block are set to 0, so the padded tail is all zeros.
        for (int i = 3; i < paddedRequest.Length; i++)
        {
            if ((i - 3) < configBlock.Length)
            {
                paddedRequest[i] = configBlock[(i - 3)];
            }
            else
            {
                paddedRequest[i] = 0;
            }
        }

        // The two entries differ only in their packet. Both use Index 1770 and the same label and
        // key.
        DeviceEntry fullEntry = new DeviceEntry();
        fullEntry.Packets = new byte[][] { fullRequest };
        fullEntry.Rank = 1;
        fullEntry.Level = 1;
        fullEntry.Label = StringTable.Get(-1452874336);
        fullEntry.Key = StringTable.Get(-1452517238);
        fullEntry.Description = string.Empty;
        fullEntry.Memo = string.Empty;
        fullEntry.Tags = new string[] { string.Empty };
        fullEntry.Address = string.Empty;
        fullEntry.Index = 1770;

        DeviceEntry paddedEntry = new DeviceEntry();
        paddedEntry.Packets = new byte[][] { paddedRequest };
        paddedEntry.Rank = 1;
        paddedEntry.Level = 1;
        paddedEntry.Label = StringTable.Get(-1452874336);
        paddedEntry.Key = StringTable.Get(-1452517238);
        paddedEntry.Description = string.Empty;
        paddedEntry.Memo = string.Empty;
        paddedEntry.Tags = new string[] { string.Empty };
        paddedEntry.Address = string.Empty;
        paddedEntry.Index = 1770;

        bool allOk = true;
        string failureDetails = string.Empty;

        for (int i = 0; i < modules.Count; i++)
        {
            DeviceEntry module = modules[i];

            byte mask = byte.Parse(module.Tags[0].Substring(0, 2), NumberStyles.HexNumber);
            bool moduleOk = true;
            // Only modules marked responding by the status bytes are written; the others keep
            // moduleOk true and produce no report.
            if ((respondingModules[module.Rank - 1] & mask) != 0)
            {
                // module.Key holds a two-character hex unit address followed by that module's
                // target string.
                byte moduleAddress = byte.Parse(module.Key.Substring(0, 2), NumberStyles.HexNumber);
                string moduleTarget = module.Key.Substring(2);

                string response = string.Empty;

                ReportStatus(Localizer.Translate(StringTable.Get(-1452874324)) + StringTable.Get(-1452517520) + module.Label);
                device = DeviceBase2.Create(protocolName, moduleTarget, moduleAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                // First attempt sends the full packet. A reply shorter than 5 characters, or one
                // holding the error marker, moves on to the next attempt.
                device.QueryOnce(fullEntry);

                Thread.Sleep(1000);

                if (device.GetQueryReply().Length < 5 || device.GetQueryReply().Contains(StringTable.Get(-1452874343)))
                {
                    // response keeps the first failing reply longer than 4 characters, which is
                    // later used to pick the failure reason.
                    if (response == string.Empty && device.GetQueryReply().Length > 4)
                    {
                        response = device.GetQueryReply();
                    }

                    Thread.Sleep(2000);
                    device = DeviceBase2.Create(protocolName, moduleTarget, moduleAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                    // Second attempt sends the zero-padded packet. A reply holding the marker
                    // tested on this line counts as success here even when it also holds the error
                    // marker.
                    device.QueryOnce(paddedEntry);

                    if ((device.GetQueryReply().Length < 5 || device.GetQueryReply().Contains(StringTable.Get(-1452874343))) && !device.GetQueryReply().Contains(StringTable.Get(-1452874363)))
                    {
                        if (response == string.Empty && device.GetQueryReply().Length > 4)
                        {
                            response = device.GetQueryReply();
                        }

                        Thread.Sleep(2000);
                        device = DeviceBase2.Create(protocolName, moduleTarget, moduleAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                        // Attempts three to five send the full packet again with arguments 1, 2
                        // and 3, then 4. From here a second marker also counts as failure. Each
                        // attempt is made on a new device after a 2 s pause.
                        device.QueryOnce(fullEntry, 1);

                        if (device.GetQueryReply().Length < 5 || (device.GetQueryReply().Contains(StringTable.Get(-1452874343)) || device.GetQueryReply().Contains(StringTable.Get(-1452875146))))
                        {
                            if (response == string.Empty && device.GetQueryReply().Length > 4)
                            {
                                response = device.GetQueryReply();
                            }

                            Thread.Sleep(2000);
                            device = DeviceBase2.Create(protocolName, moduleTarget, moduleAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                            device.QueryOnce(fullEntry, 2);

                            if (device.GetQueryReply().Length < 5 || (device.GetQueryReply().Contains(StringTable.Get(-1452874343)) || device.GetQueryReply().Contains(StringTable.Get(-1452875146))))
                            {
                                if (response == string.Empty && device.GetQueryReply().Length > 4)
                                {
                                    response = device.GetQueryReply();
                                }

                                Thread.Sleep(2000);
                                device = DeviceBase2.Create(protocolName, moduleTarget, moduleAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                                device.QueryOnce(fullEntry, 3);

                                if (device.GetQueryReply().Length < 5 || (device.GetQueryReply().Contains(StringTable.Get(-1452874343)) || device.GetQueryReply().Contains(StringTable.Get(-1452875146))))
                                {
                                    if (response == string.Empty && device.GetQueryReply().Length > 4)
                                    {
                                        response = device.GetQueryReply();
                                    }

                                    Thread.Sleep(2000);
                                    device = DeviceBase2.Create(protocolName, moduleTarget, moduleAddress, readItems, liveEntries, StringTable.Get(-1452975325));
                                    device.QueryOnce(fullEntry, 4);

                                    Thread.Sleep(1000);

                                    // Only after the fifth attempt fails is the module marked
                                    // failed, which also clears allOk.
                                    if (device.GetQueryReply().Length < 5 || (device.GetQueryReply().Contains(StringTable.Get(-1452874343)) || device.GetQueryReply().Contains(StringTable.Get(-1452875146))))
                                    {
                                        if (response == string.Empty && device.GetQueryReply().Length > 4)
                                        {
                                            response = device.GetQueryReply();
                                        }

                                        moduleOk = false;
                                        allOk = false;
                                    }
                                }
                            }
                        }
                    }
                }

                // Starts from a default reason. An empty response picks another text. Otherwise
                // the first substring found, tested in the order below, decides the reason.
                string reason = Localizer.Translate(StringTable.Get(-1452875166));

                if (response == string.Empty)
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875153));
                }
                else if (response.Contains(StringTable.Get(-1452875180)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875195));
                }
                else if (response.Contains(StringTable.Get(-1452875214)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875229));
                }
                else if (response.Contains(StringTable.Get(-1452875224)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875239));
                }
                else if (response.Contains(StringTable.Get(-1452875258)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875017));
                }
                else if (response.Contains(StringTable.Get(-1452875012)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875027));
                }
                else if (response.Contains(StringTable.Get(-1452875046)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875061));
                }
                else if (response.Contains(StringTable.Get(-1452875088)))
                {
                    reason = Localizer.Translate(StringTable.Get(-1452875103));
                }

                // The success text is the default. A failed module's result adds the reason, and
                // failureDetails keeps only the first failed module's label and reason.
                string result = Localizer.Translate(StringTable.Get(-1452981082));

                if (moduleOk)
                {
                    Logger.Write(Localizer.Translate(StringTable.Get(-1452874324)) + StringTable.Get(-1452517520) + module.Label + StringTable.Get(-1452517520) + Localizer.Translate(StringTable.Get(-1452981082)) + StringTable.Get(-1452875090), 2);
                }
                else
                {
                    if (failureDetails == string.Empty)
                    {
                        failureDetails = module.Label + StringTable.Get(-1452517520) + Localizer.Translate(StringTable.Get(-1452980869)) + StringTable.Get(-1452875114) + reason;
                    }

                    result = Localizer.Translate(StringTable.Get(-1452980869)) + StringTable.Get(-1452875114) + reason;

                    Logger.Write(Localizer.Translate(StringTable.Get(-1452874324)) + StringTable.Get(-1452517520) + module.Label + StringTable.Get(-1452517520) + Localizer.Translate(StringTable.Get(-1452980869)) + StringTable.Get(-1452875114) + reason, 2);
                }

                ReportStatus(module.Label + StringTable.Get(-1452875133) + result);

                // Waits 5 s after each module that was written.
                Thread.Sleep(5000);
            }
        }

        Thread.Sleep(1000);

        // Set before the upload, so the result of the upload has no effect on it.
        codingWriteOk = allOk;

        #region Send Report to remote server
        try
        {
            // The log name is built from a fixed prefix, the current time, and Logger.ClientId, with
            // two substrings then removed from it. The log is sent as UTF-16 text.
            string fileName = StringTable.Get(-1452975853) + DateTime.Now.ToString(StringTable.Get(-1452875128)) + StringTable.Get(-1453022093) + Logger.ClientId + StringTable.Get(-1452874883);

            fileName = fileName.Replace(StringTable.Get(-1452515377), string.Empty).Replace(StringTable.Get(-1453020460), string.Empty);

            // Upload URL is a string-table prefix plus the file name, sent with credentials built
            // from a string-table entry.
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(StringTable.Get(-1452874900) + fileName);
            request.Method = StringTable.Get(-1452975847);
            request.Credentials = new NetworkCredential(StringTable.Get(-1452874957), StringTable.Get(-1452874957));
            using (Stream writer = request.GetRequestStream())
            {
                byte[] data = Encoding.Unicode.GetBytes(Logger.GetText());
                writer.Write(data, 0, data.Length);
            }
            // Getting and closing the response completes the request. Any exception in this block
            // is logged at level 0 and swallowed.
            request.GetResponse().Close();
        }
        catch (Exception excp)
        {
            Logger.Write(StringTable.Get(-1452874947) + excp.Message, 0);
        }
        #endregion

        // On failure the details name the first failed module. Both branches pass false as the
        // first argument.
        if (!allOk)
        {
            this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), failureDetails);
        }
        else
        {
            this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
        }
    }

    /// <summary>
    /// Patches Level bytes of configBlock, from index Rank - 1 to Rank + Level - 2, using the new
    /// bits in packet 1 and the mask in Tags[0]. Nothing is sent here; the change goes out with the
    /// next WriteCoding.
    /// </summary>
    private void ApplyBits(DeviceEntry entry)
    {
        int i = (entry.Rank - 1);

        while (i < ((entry.Rank + entry.Level) - 1))
        {
            byte current = 0x00;

            // A position beyond the block's current length starts from 0x00, and the block grows
            // to hold it.
            if (configBlock.Length > i)
            {
                current = configBlock[i];
            }
            else
            {
                Array.Resize(ref configBlock, i + 1);
            }

            // The +3 offset skips the length byte and the 0x3B, 0x23 header, the same layout
            // WriteCoding builds, so packet byte i + 3 matches block byte i.
            byte newBits = entry.Packets[1][(i + 3)];

            byte keepMask = byte.Parse(entry.Tags[0].Substring(0, 2), NumberStyles.HexNumber);

            // The tag mask marks the bits to replace, and inverting it gives the bits to keep. One
            // mask applies to every byte in the range.
            keepMask = (byte)(keepMask ^ 0xFF);

            // Example: current 0xA5, mask 0x0F, newBits 0x03 gives keep 0xF0, then 0xA5 & 0xF0 =
            // 0xA0, then 0xA0 | 0x03 = 0xA3. newBits is not masked, so any bits it has outside the
            // mask are set too.
            current &= keepMask;
            current |= newBits;

            //Replace in current buffer
            configBlock[i] = current;

            i++;
        }

        this.ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
    }

    /// <summary>
    /// Returns first &amp; ~second, the bits set only in first. For example, 0x0B and 0x0E give
    /// 0x01.
    /// </summary>
    private byte OnlyInFirst(byte first, byte second)
    {
        byte result = first;
        result ^= second;
        result &= first;
        return result;
    }

    /// <summary>
    /// Returns second &amp; ~first, the bits set only in second. For example, 0x0B and 0x0E give
    /// 0x04.
    /// </summary>
    private byte OnlyInSecond(byte first, byte second)
    {
        byte result = first;
        result ^= second;
        result &= second;
        return result;
    }

    /// <summary>
    /// Ignores data and decodes from configBlock, so the result reflects the edits made by Execute
    /// and ApplyBits.
    /// </summary>
    public override string DecodeKeySegment(byte[] data, string format, int start, int length, string[] options, string extra)
    {
        return DecodeSegment(configBlock, format, start, length, options, extra);
    }

    /// <summary>
    /// start is 1-based and count is the smaller of length and the bytes left. Example: 10 bytes,
    /// start 9, length 4 gives start 8, count 2, and copies data[8] and data[9]. A start of 0 or
    /// past the end makes the copy or the array size invalid and throws.
    /// </summary>
    public override string DecodeSegment(byte[] data, string format, int start, int length, string[] options, string extra)
    {
        start--;
        int count = data.Length - start;
        if (length < count)
        {
            count = length;
        }

        byte[] segment = new byte[count];
        int index = 0;

        while (index < segment.Length)
        {
            segment[index] = data[index + start];
            index++;
        }

        return this.FormatValue(segment, format, options, extra);
    }
}
