/*
 * Prepares and uploads a command table to a serial adapter, then checks the adapter's replies
 * before the connection is used. BuildScriptPacket merges the fixed commands with, in Normal mode,
 * the single-packet identification and live entries into one deduplicated string list. It rewrites
 * each merged entry as a two-byte reference into that list, then turns the list into the byte
 * packet. ExchangeWithDevice builds that packet first, then opens and configures the port and
 * performs an init handshake. It sends the packet with its first 64 bytes encoded, then queries
 * version, protocol and status, retrying other protocol queries in Normal mode. Any failure is
 * logged, kept in lastError and rethrown as one generic exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

public sealed class SerialLink : EcuProtocolBase
{
    /// <summary>
    /// Builds the command table sent to the adapter. The eight fixed commands always occupy indices
    /// 0 to 7; entries are only folded in when mode is Normal.
    /// </summary>
    private System.Collections.Generic.List<byte> BuildScriptPacket()
    {
        string command = default;
        // Budget for command text: each newly added command costs its length plus one, so a
        // six-character command takes 1600 down to 1593; fixed commands are not charged.
        int remainingSpace = 1600;
        string firstPrefix = StringTable.Get(-1453020543);
        string secondPrefix = StringTable.Get(-1453020536);
        System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();
        // The first fixed command embeds unitAddress in hex; the other seven are constant.
        commands.Add(StringTable.Get(-1452977028) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
        commands.Add(StringTable.Get(-1452977095));
        commands.Add(StringTable.Get(-1452976417));
        commands.Add(StringTable.Get(-1453020386));
        commands.Add(StringTable.Get(-1453020407));
        commands.Add(StringTable.Get(-1453020791));
        commands.Add(StringTable.Get(-1452976524));
        commands.Add(StringTable.Get(-1452976537));
        if (mode == ConnectionMode.Normal)
        {
            // Only entries with exactly one packet are merged; all others keep their packets
            // unchanged. Both loops share commands and remainingSpace, so identification entries
            // claim slots first.
            foreach (DeviceEntry entry in identificationEntries)
            {
                // The identification entries stop early, at 100 commands or under 80 units of space,
                // leaving room for the live entries, which may fill the table up to 250 commands or 10
                // units.
                if (commands.Count > 100 || remainingSpace < 80)
                {
                    break;
                }
                if (entry.Packets.Length == 1)
                {
                    command = ByteFormatter.ToHex(entry.Packets[0]);
                    // Strings of four characters or fewer are kept whole; longer ones lose their
                    // first three characters and every occurrence of one table string.
                    if (command.Length > 4)
                    {
                        command = command.Substring(3).Replace(StringTable.Get(-1452517520), string.Empty);
                    }
                    if (command.StartsWith(firstPrefix) || command.StartsWith(secondPrefix))
                    {
                        command += StringTable.Get(-1452517394);
                    }
                    byte index = 7;
                    // A duplicate reuses the existing slot, which can be one of the fixed commands
                    // at 0 to 7, and costs no space.
                    if (commands.Contains(command))
                    {
                        index = (byte)commands.IndexOf(command);
                    }
                    else
                    {
                        commands.Add(command);
                        // The new command's index is its list position. The break checks keep it
                        // within a byte: the identification loop stops once Count exceeds 100 and
                        // the live loop once it exceeds 250, so the largest index written is 250.
                        index = (byte)(commands.Count - 1);
                        remainingSpace -= (command.Length + 1);
                    }
                    // The entry is rewritten in place to marker byte 255 plus the table index, so
                    // after this call it no longer holds its raw packet bytes.
                    entry.Packets = new byte[1][] { new byte[2] { 255, index } };
                }
            }
            foreach (DeviceEntry entry in liveEntries)
            {
                // Same conversion as above, under the looser limits.
                if (commands.Count > 250 || remainingSpace < 10)
                {
                    break;
                }
                if (entry.Packets.Length == 1)
                {
                    command = ByteFormatter.ToHex(entry.Packets[0]);
                    if (command.Length > 4)
                    {
                        command = command.Substring(3).Replace(StringTable.Get(-1452517520), string.Empty);
                    }
                    if (command.StartsWith(firstPrefix) || command.StartsWith(secondPrefix))
                    {
                        command += StringTable.Get(-1452517394);
                    }
                    byte index = 7;
                    if (commands.Contains(command))
                    {
                        index = (byte)commands.IndexOf(command);
                    }
                    else
                    {
                        commands.Add(command);
                        index = (byte)(commands.Count - 1);
                        remainingSpace -= (command.Length + 1);
                    }
                    entry.Packets = new byte[1][] { new byte[2] { 255, index } };
                }
            }
        }
        // Logs the space left after both loops.
        Logger.Write(StringTable.Get(-1453020237) + remainingSpace, 0);
        return DeviceProbe2.BuildPacket(commands);
    }
    protected override void ExchangeWithDevice()
    {
        string initReply = default, response = default;
        byte[] header = default;
        // The packet is built before the port opens, so the entry rewrites happen even if the
        // connection later fails.
        System.Collections.Generic.List<byte> packet = BuildScriptPacket();
        try
        {
            port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.Handshake = System.IO.Ports.Handshake.None;
            port.NewLine = StringTable.Get(-1453020246);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1453020273), 1);
            // The first reply gets a longer wait: 5000 ms on the slower interface, 3000 ms on the
            // fast one.
            if (!PortSettings.IsFastInterface())
            {
                port.ReadTimeout = 5000;
            }
            else
            {
                port.ReadTimeout = 3000;
            }
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1453021102), 1);
            initReply = ReadReplyText();
            // The init reply must contain the expected marker; otherwise the failure is logged and
            // thrown into the catch block.
            if (!initReply.Contains(StringTable.Get(-1453021133)))
            {
                Logger.Write(StringTable.Get(-1453021141), 1);
                throw new System.Exception(StringTable.Get(-1453021141));
            }
            // Later replies use shorter timeouts, 2000 ms or 1000 ms.
            if (!PortSettings.IsFastInterface())
            {
                port.ReadTimeout = 2000;
            }
            else
            {
                port.ReadTimeout = 1000;
            }
            SendLineText(StringTable.Get(-1453020998));
            response = string.Empty;
            // Reads one byte at a time until either terminator ends the text. If neither arrives,
            // ReadByte throws a TimeoutException after ReadTimeout, which the catch block turns
            // into the generic failure.
            while (!response.EndsWith(StringTable.Get(-1453021017)) && !response.EndsWith(StringTable.Get(-1452517558)))
            {
                response = response + (char)port.ReadByte();
            }
            Logger.Write(StringTable.Get(-1452517582) + response, 0);
            header = new byte[64];
            // Requires at least 64 bytes in packet; a shorter one makes the indexer throw
            // ArgumentOutOfRangeException here.
            for (int i = 0; i < 64; i++)
            {
                header[i] = packet[i];
            }
            // Only the 64-byte copy is encoded in place; packet itself stays as built.
            ByteFormatter.Encode(ref header);
            Logger.Write(StringTable.Get(-1453021009) + packet.Count + StringTable.Get(-1453021050), 0);
            port.Write(header, 0, header.Length);
            // The rest is sent from offset 64 as built, unencoded; for example, a 300-byte packet
            // goes out as 64 encoded bytes, then 236 raw ones.
            port.Write(packet.ToArray(), header.Length, packet.Count - header.Length);
            response = ReadReplyText();
            if (!response.Contains(StringTable.Get(-1452517525)))
            {
                throw new System.Exception(StringTable.Get(-1453020816));
            }
            QueryText(StringTable.Get(-1453020839));
            string versionReply = QueryText(StringTable.Get(-1453020874));
            string protocolReply = StringTable.Get(-1452517525);
            // Each known ProtocolName has its own query; any other name is appended to a generic
            // query string.
            if (ProtocolName == StringTable.Get(-1452976469))
            {
                protocolReply = QueryText(StringTable.Get(-1453020853));
            }
            else if (ProtocolName == StringTable.Get(-1452518982))
            {
                protocolReply = QueryText(StringTable.Get(-1452976494));
            }
            else if (ProtocolName == StringTable.Get(-1452976452))
            {
                protocolReply = QueryText(StringTable.Get(-1452976304));
            }
            else if (ProtocolName == StringTable.Get(-1452976483))
            {
                protocolReply = QueryText(StringTable.Get(-1452515780));
            }
            else if (ProtocolName == StringTable.Get(-1452976508))
            {
                protocolReply = QueryText(StringTable.Get(-1452515791));
            }
            else
            {
                protocolReply = QueryText(StringTable.Get(-1452976269) + ProtocolName);
            }
            string statusReply = QueryText(StringTable.Get(-1452976264));
            // In Normal mode, a status reply lacking the success marker triggers up to four
            // fallback protocol queries, each followed by a new status query. Each fallback runs
            // only while status still fails and is skipped when ProtocolName already used that
            // same query. None run when ProtocolName is empty or equals the name mapped to the
            // first fallback query.
            if (mode == ConnectionMode.Normal && !statusReply.Contains(StringTable.Get(-1452517525)) && ProtocolName != StringTable.Get(-1452976452) && ProtocolName != string.Empty)
            {
                protocolReply = QueryText(StringTable.Get(-1452976304));
                statusReply = QueryText(StringTable.Get(-1452976264));
            }
            if (mode == ConnectionMode.Normal && !statusReply.Contains(StringTable.Get(-1452517525)) && ProtocolName != StringTable.Get(-1452976452) && ProtocolName != StringTable.Get(-1452976469) && ProtocolName != string.Empty)
            {
                protocolReply = QueryText(StringTable.Get(-1453020853));
                statusReply = QueryText(StringTable.Get(-1452976264));
            }
            if (mode == ConnectionMode.Normal && !statusReply.Contains(StringTable.Get(-1452517525)) && ProtocolName != StringTable.Get(-1452976452) && ProtocolName != StringTable.Get(-1452976508) && ProtocolName != string.Empty)
            {
                protocolReply = QueryText(StringTable.Get(-1452515791));
                statusReply = QueryText(StringTable.Get(-1452976264));
            }
            if (mode == ConnectionMode.Normal && !statusReply.Contains(StringTable.Get(-1452517525)) && ProtocolName != StringTable.Get(-1452976452) && ProtocolName != StringTable.Get(-1452976483) && ProtocolName != string.Empty)
            {
                protocolReply = QueryText(StringTable.Get(-1452515780));
                statusReply = QueryText(StringTable.Get(-1452976264));
            }
            // All three checks must pass: the status and protocol replies must carry one marker,
            // and the version reply another.
            if (!statusReply.Contains(StringTable.Get(-1452517525)) || !protocolReply.Contains(StringTable.Get(-1452517525)) || !versionReply.Contains(StringTable.Get(-1452522374)))
            {
                throw new System.Exception(StringTable.Get(-1453020883));
            }
        }
        catch (System.Exception ex)
        {
            // Any exception, including timeouts and the checks above, is logged and kept in
            // lastError; callers receive only a generic exception.
            Logger.Write(ex.Message, 1);
            lastError = ex.Message;
            throw new System.Exception(StringTable.Get(-1452518292));
        }
        // Reached only when every step succeeded.
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
