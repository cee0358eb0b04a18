using System;
using System.Collections.Generic;
using System.IO.Ports;

public sealed class DeviceProgrammer : EcuTransportBase
{
    /// <summary>
    /// Builds the command table uploaded to the adapter. Each qualifying entry's single packet is
    /// replaced by the pair { 0xff, index }, so entries hold a table index instead of their own
    /// bytes after this runs.
    /// </summary>
    private List<byte> BuildUploadData()
    {
        DeviceEntry entry = null;
        // Remaining room in the table, starting at 0x640 = 1600. Each newly added string costs its
        // length plus one.
        int num = 0x640;
        string text = ByteFormatter.ToHex(HeaderCommand);
        string text2 = StringTable.Get(-1453020543);
        string text3 = StringTable.Get(-1453020536);
        List<string> list = new List<string>();
        list.Add(StringTable.Get(-1453020718) + DeviceName + StringTable.Get(-1453020747));
        list.Add(text + ByteFormatter.ToHex(IdentCommand).Replace(StringTable.Get(-1452517520), string.Empty));
        list.Add(StringTable.Get(-1453020770));
        list.Add(StringTable.Get(-1453020386));
        list.Add(StringTable.Get(-1453020407));
        list.Add(StringTable.Get(-1453020791));
        list.Add(StringTable.Get(-1452976524));
        list.Add(StringTable.Get(-1452976537));
        if (Mode == default(ConnectionMode))
        {
            foreach (DeviceEntry entry2 in PrimaryEntries)
            {
                entry = entry2;
                // The primary pass stops at 101 strings or when fewer than 80 units of room
                // remain. The secondary pass below runs to 251 strings and 10 units, so primary
                // entries are placed first and secondary ones fill what is left.
                if ((list.Count <= 100) && (num >= 80))
                {
                    if ((entry.Packets.Length == 1) && (ByteFormatter.ToHex(entry.Packets[0]) != string.Empty))
                    {
                        string item = ByteFormatter.ToHex(entry.Packets[0]);
                        // Substring(3) throws if the packet text is shorter than three characters.
                        string str5 = item.Substring(3);
                        if (item.Length > 4)
                        {
                            item = text + item.Replace(StringTable.Get(-1452517520), string.Empty);
                        }
                        if (str5.StartsWith(text2) || str5.StartsWith(text3))
                        {
                            item = item + StringTable.Get(-1452517394);
                        }
                        // The 7 is always overwritten by one of the two branches below.
                        byte num2 = 7;
                        // Identical commands share one table slot, and only new strings use up
                        // room.
                        if (list.Contains(item))
                        {
                            // The index is cast to byte. Indices above 255 would wrap, but the
                            // list.Count limits keep them below that.
                            num2 = (byte) list.IndexOf(item);
                        }
                        else
                        {
                            list.Add(item);
                            num2 = (byte) (list.Count - 1);
                            num -= item.Length + 1;
                        }
                        // Entries that were skipped keep their original packets.
                        entry.Packets = new byte[][] { new byte[] { 0xff, num2 } };
                    }
                }
                else
                {
                    break;
                }
            }
            foreach (DeviceEntry entry3 in SecondaryEntries)
            {
                entry = entry3;
                if ((list.Count <= 250) && (num >= 10))
                {
                    if ((entry.Packets.Length == 1) && (ByteFormatter.ToHex(entry.Packets[0]) != string.Empty))
                    {
                        string item = ByteFormatter.ToHex(entry.Packets[0]);
                        string str = item.Substring(3);
                        if (item.Length > 4)
                        {
                            item = text + item.Replace(StringTable.Get(-1452517520), string.Empty);
                        }
                        if (str.StartsWith(text2) || str.StartsWith(text3))
                        {
                            item = item + StringTable.Get(-1452517394);
                        }
                        byte num3 = 7;
                        if (list.Contains(item))
                        {
                            num3 = (byte) list.IndexOf(item);
                        }
                        else
                        {
                            list.Add(item);
                            num3 = (byte) (list.Count - 1);
                            num -= item.Length + 1;
                        }
                        entry.Packets = new byte[][] { new byte[] { 0xff, num3 } };
                    }
                }
                else
                {
                    break;
                }
            }
        }
        // Logs the room left over after the table is built.
        Logger.Write(StringTable.Get(-1453020237) + num, 0);
        return DeviceProbe2.BuildPacket(list);
    }

    protected override void Connect()
    {
        string str = null;
        // The table is built before the port is opened, so a failure here happens without touching
        // the port.
        List<byte> data = this.BuildUploadData();
        try
        {
            this.Port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            this.Port.WriteBufferSize = 2;
            this.Port.ReceivedBytesThreshold = 0x3e8;
            this.Port.ReadBufferSize = 0x3e8;
            this.Port.Handshake = Handshake.None;
            this.Port.NewLine = StringTable.Get(-1453020246);
            this.Port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1453020273), 1);
            if (PortSettings.UseLongTimeouts())
            {
                this.Port.ReadTimeout = 0x1770;
            }
            else
            {
                this.Port.ReadTimeout = 0xbb8;
            }
            this.SendLine(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1453021102), 1);
            str = this.ReadResponse();
            if (!str.Contains(StringTable.Get(-1453021133)))
            {
                Logger.Write(StringTable.Get(-1453021141), 1);
                throw new Exception(StringTable.Get(-1453021141));
            }
            // After the first reply, later reads use a fixed 2000 ms timeout.
            this.Port.ReadTimeout = 0x7d0;
            string str3 = StringTable.Get(-1452517525);
            this.SendLine(StringTable.Get(-1453020998));
            string str4 = string.Empty;
            // Reads byte by byte until the reply ends with one of two terminators. A silent
            // adapter ends this loop only through ReadTimeout.
            while (!str4.EndsWith(StringTable.Get(-1452517558)) && !str4.EndsWith(StringTable.Get(-1453021017)))
            {
                str4 = str4 + ((char) this.Port.ReadByte());
            }
            Logger.Write(StringTable.Get(-1452517582) + str4, 0);
            // The first 64 bytes are transformed and sent on their own, then the rest is sent
            // untouched. The data must hold at least 64 bytes, or the indexing throws.
            byte[] src = new byte[0x40];
            for (int i = 0; i < 0x40; i++)
            {
                src[i] = data[i];
            }
            ByteFormatter.Encode(ref src);
            Logger.Write(StringTable.Get(-1453021009) + data.Count + StringTable.Get(-1453021050), 0);
            this.Port.Write(src, 0, src.Length);
            this.Port.Write(data.ToArray(), src.Length, data.Count - src.Length);
            str4 = this.ReadResponse();
            if (!str4.Contains(str3))
            {
                throw new Exception(StringTable.Get(-1453020816));
            }
            this.SendCommand(StringTable.Get(-1453020839));
            string str8 = this.SendCommand(StringTable.Get(-1453020853));
            string str9 = this.SendCommand(StringTable.Get(-1453020874));
            byte[] buffer3 = this.Exchange(ByteFormatter.FromHex(StringTable.Get(-1452976531)));
            // The adapter counts as ready only if the exchange reply has at least three bytes with
            // 80 and 0x81 at positions 1 and 2, and both command replies hold their expected text.
            if ((buffer3.Length < 3) || (buffer3[1] != 80) || (buffer3[2] != 0x81) || !str8.Contains(str3) || !str9.Contains(StringTable.Get(-1452522374)))
            {
                throw new Exception(StringTable.Get(-1453020883));
            }
        }
        catch (Exception exception)
        {
            Logger.Write(exception.Message, 1);
            this.LastError = exception.Message;
            // The detailed message is kept in LastError, and callers get a generic exception.
            throw new Exception(StringTable.Get(-1452518292));
        }
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
