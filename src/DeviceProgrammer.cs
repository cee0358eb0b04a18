/*
 * Builds a command list from the device's fixed setup commands and the hex text of single-packet
 * identification and live entries, then opens a serial link and uploads that list. BuildUploadData
 * rewrites each packed entry's Packets in place to a short reference into the list, so it changes
 * shared entry state. Connect calls it before opening the port. It then resets the device, sends
 * the encoded 64-byte header and the rest of the data, and checks the acknowledgement, the query
 * replies and one frame exchange.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

public sealed class DeviceProgrammer : EcuTransportBase
{
    /// <summary>
    /// Returns the list that DeviceProbe2.BuildPacket packs from the command strings, whose
    /// positions become the indexes stored back into the entries.
    /// </summary>
    private List<byte> BuildUploadData()
    {
        // Text budget of 1600 characters. Each newly added command costs its length plus one.
        int remainingSpace = 0x640;
        string headerText = ByteFormatter.ToHex(HeaderCommand);
        string firstPrefix = StringTable.Get(-1453020543);
        string secondPrefix = StringTable.Get(-1453020536);
        List<string> commands = new List<string>();
        commands.Add(StringTable.Get(-1453020718) + DeviceName + StringTable.Get(-1453020747));
        commands.Add(headerText + ByteFormatter.ToHex(IdentCommand).Replace(StringTable.Get(-1452517520), string.Empty));
        commands.Add(StringTable.Get(-1453020770));
        commands.Add(StringTable.Get(-1453020386));
        commands.Add(StringTable.Get(-1453020407));
        commands.Add(StringTable.Get(-1453020791));
        commands.Add(StringTable.Get(-1452976524));
        commands.Add(StringTable.Get(-1452976537));
        // Outside Normal mode only the eight fixed commands are sent, and the entries keep their
        // packets.
        if (mode == ConnectionMode.Normal)
        {
            foreach (DeviceEntry primaryEntry in identificationEntries)
            {
                // Stops at the first entry once the list holds more than 100 commands or fewer
                // than 80 characters remain.
                if ((commands.Count <= 100) && (remainingSpace >= 80))
                {
                    if ((primaryEntry.Packets.Length == 1) && (ByteFormatter.ToHex(primaryEntry.Packets[0]) != string.Empty))
                    {
                        string item = ByteFormatter.ToHex(primaryEntry.Packets[0]);
                        // Body is cut from the unprefixed hex, so the hex must have at least three
                        // characters.
                        string body = item.Substring(3);
                        if (item.Length > 4)
                        {
                            item = headerText + item.Replace(StringTable.Get(-1452517520), string.Empty);
                        }
                        if (body.StartsWith(firstPrefix) || body.StartsWith(secondPrefix))
                        {
                            item = item + StringTable.Get(-1452517394);
                        }
                        byte index = 7;
                        // Identical command text reuses the earlier slot and costs no budget.
                        if (commands.Contains(item))
                        {
                            index = (byte) commands.IndexOf(item);
                        }
                        else
                        {
                            commands.Add(item);
                            index = (byte) (commands.Count - 1);
                            // Example: a 20-character item lowers 1600 to 1579.
                            remainingSpace -= item.Length + 1;
                        }
                        // The entry now holds only 0xff and the command's position, which points
                        // into the uploaded list.
                        primaryEntry.Packets = new byte[][] { new byte[] { 0xff, index } };
                    }
                }
                else
                {
                    break;
                }
            }
            // Live entries draw on whatever budget the identification loop left. Their limits are
            // looser: up to 250 commands or down to 10 characters.
            foreach (DeviceEntry secondaryEntry in liveEntries)
            {
                if ((commands.Count <= 250) && (remainingSpace >= 10))
                {
                    if ((secondaryEntry.Packets.Length == 1) && (ByteFormatter.ToHex(secondaryEntry.Packets[0]) != string.Empty))
                    {
                        string item = ByteFormatter.ToHex(secondaryEntry.Packets[0]);
                        string body = item.Substring(3);
                        if (item.Length > 4)
                        {
                            item = headerText + item.Replace(StringTable.Get(-1452517520), string.Empty);
                        }
                        if (body.StartsWith(firstPrefix) || body.StartsWith(secondPrefix))
                        {
                            item = item + StringTable.Get(-1452517394);
                        }
                        byte index = 7;
                        if (commands.Contains(item))
                        {
                            index = (byte) commands.IndexOf(item);
                        }
                        else
                        {
                            commands.Add(item);
                            index = (byte) (commands.Count - 1);
                            remainingSpace -= item.Length + 1;
                        }
                        secondaryEntry.Packets = new byte[][] { new byte[] { 0xff, index } };
                    }
                }
                else
                {
                    break;
                }
            }
        }
        // Logs the characters left unused.
        Logger.Write(StringTable.Get(-1453020237) + remainingSpace, 0);
        return DeviceProbe2.BuildPacket(commands);
    }

    protected override void Connect()
    {
        string resetReply = null;
        // Built outside the try, so failures here are not turned into the generic error and do not
        // set lastError.
        List<byte> data = this.BuildUploadData();
        try
        {
            this.port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            this.port.WriteBufferSize = 2;
            this.port.ReceivedBytesThreshold = 0x3e8;
            this.port.ReadBufferSize = 0x3e8;
            this.port.Handshake = Handshake.None;
            this.port.NewLine = StringTable.Get(-1453020246);
            this.port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1453020273), 1);
            // ReadTimeout is in milliseconds: 6000 with long timeouts, otherwise 3000.
            if (PortSettings.UseLongTimeouts())
            {
                this.port.ReadTimeout = 0x1770;
            }
            else
            {
                this.port.ReadTimeout = 0xbb8;
            }
            this.SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1453021102), 1);
            resetReply = this.ReadReplyText();
            // The reset reply must contain the expected marker, or the connection is abandoned.
            if (!resetReply.Contains(StringTable.Get(-1453021133)))
            {
                Logger.Write(StringTable.Get(-1453021141), 1);
                throw new Exception(StringTable.Get(-1453021141));
            }
            // After the reset, later reads use a 2000 ms timeout.
            this.port.ReadTimeout = 0x7d0;
            string ackText = StringTable.Get(-1452517525);
            this.SendLineText(StringTable.Get(-1453020998));
            string response = string.Empty;
            // Reads one byte at a time until the text ends with either terminator. A timeout here
            // throws from ReadByte and lands in the catch.
            while (!response.EndsWith(StringTable.Get(-1452517558)) && !response.EndsWith(StringTable.Get(-1453021017)))
            {
                response = response + ((char) this.port.ReadByte());
            }
            Logger.Write(StringTable.Get(-1452517582) + response, 0);
            // Copies the first 64 bytes, so data must hold at least that many. The encoded copy is
            // sent in place of those bytes.
            byte[] header = new byte[0x40];
            for (int i = 0; i < 0x40; i++)
            {
                header[i] = data[i];
            }
            ByteFormatter.Encode(ref header);
            Logger.Write(StringTable.Get(-1453021009) + data.Count + StringTable.Get(-1453021050), 0);
            this.port.Write(header, 0, header.Length);
            // The rest of the data is written unencoded, starting where the header ends.
            this.port.Write(data.ToArray(), header.Length, data.Count - header.Length);
            response = this.ReadReplyText();
            if (!response.Contains(ackText))
            {
                throw new Exception(StringTable.Get(-1453020816));
            }
            // The reply to this first query is not checked.
            this.QueryText(StringTable.Get(-1453020839));
            string protocolReply = this.QueryText(StringTable.Get(-1453020853));
            string versionReply = this.QueryText(StringTable.Get(-1453020874));
            byte[] sessionReply = this.ExchangeFrame(ByteFormatter.FromHex(StringTable.Get(-1452976531)));
            // The session reply must have at least three bytes, with 80 and 0x81 at positions one
            // and two. The two text replies must also contain their markers.
            if ((sessionReply.Length < 3) || (sessionReply[1] != 80) || (sessionReply[2] != 0x81) || !protocolReply.Contains(ackText) || !versionReply.Contains(StringTable.Get(-1452522374)))
            {
                throw new Exception(StringTable.Get(-1453020883));
            }
        }
        catch (Exception exception)
        {
            // Every failure inside the try, including timeouts, is logged before being replaced.
            Logger.Write(exception.Message, 1);
            this.lastError = exception.Message;
            // The detailed message is kept in lastError, and callers get a generic exception.
            throw new Exception(StringTable.Get(-1452518292));
        }
        // Reached only when every check above passed.
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
