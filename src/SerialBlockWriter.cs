/*
 * Builds a block of text commands, opens the serial port and sends that block to the device, then
 * configures the device through timed queries and reads back an identifier. BuildInitBlock must
 * run first because it also rewrites the packets of the inherited identificationEntries and
 * liveEntries, which happens only in Normal mode. RunSerialSession uses the inherited port, mode,
 * ProtocolName and variant, and stores its result in identifier. Every setup check that fails
 * throws, and the outer catch turns that into one generic exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;

public sealed class SerialBlockWriter : EcuCommandBase
{
	/// <summary>
	/// Nine fixed commands come first, and the first of them embeds HeaderBytes as hex. In Normal
	/// mode, each entry whose single packet is longer than two bytes becomes a hex command string,
	/// and the entry is then re-pointed at that string's slot.
	/// </summary>
	private List<byte> BuildInitBlock()
	{
		// The budget only decides when the loops stop: the identification loop stops below 80 and
		// the live loop stops below 10.
		int remainingSpace = 1600;
		List<string> commands = new List<string>();
		commands.Add(StringTable.Get(-1452976599) + ByteFormatter.ToHex(HeaderBytes) + StringTable.Get(-1452976626));
		commands.Add(StringTable.Get(-1452976430));
		commands.Add(StringTable.Get(-1452976417));
		commands.Add(StringTable.Get(-1453020386));
		commands.Add(StringTable.Get(-1453020407));
		commands.Add(StringTable.Get(-1453020791));
		commands.Add(StringTable.Get(-1452976524));
		commands.Add(StringTable.Get(-1452976438));
		commands.Add(StringTable.Get(-1452976457));
		if (mode == ConnectionMode.Normal)
		{
			foreach (DeviceEntry item in identificationEntries)
			{
				// The count is checked before an add, so this loop can grow the list to 101
				// strings at most.
				if (commands.Count() > 100 || remainingSpace < 80)
				{
					break;
				}
				if (item.Packets.Length == 1 && item.Packets[0].Length > 2)
				{
					string command = ByteFormatter.ToHex(item.Packets[0]);
					if (command.Length > 4)
					{
						command = command.Replace(StringTable.Get(-1452517520), string.Empty);
					}
					byte index = 7;
					// Duplicate filter strings share one slot. Only a string not seen before is
					// appended and charged against the remainingSpace budget.
					if (commands.Contains(command))
					{
						index = (byte)commands.IndexOf(command);
					}
					else
					{
						commands.Add(command);
						index = (byte)(commands.Count() - 1);
						// remainingSpace starts at 1600 and loses each new string's length plus one
						// separator. A six-character filter, for example, costs 7, leaving 1593.
						remainingSpace -= command.Length + 1;
					}
					// The new three-byte packet is two 255 bytes followed by the slot index. With
					// the nine fixed commands in place, the first new filter lands at index 9.
					item.Packets = new byte[1][] { new byte[3] { 255, 255, index } };
				}
			}
			foreach (DeviceEntry secondaryItem in liveEntries)
			{
				// Stopping above 250 lets the list reach 251 strings, so the largest index is 250
				// and the byte cast cannot wrap.
				if (commands.Count() > 250 || remainingSpace < 10)
				{
					break;
				}
				if (secondaryItem.Packets.Length == 1 && secondaryItem.Packets[0].Length > 2)
				{
					string command = ByteFormatter.ToHex(secondaryItem.Packets[0]);
					if (command.Length > 4)
					{
						command = command.Replace(StringTable.Get(-1452517520), string.Empty);
					}
					byte index = 7;
					if (commands.Contains(command))
					{
						index = (byte)commands.IndexOf(command);
					}
					else
					{
						commands.Add(command);
						index = (byte)(commands.Count() - 1);
						remainingSpace -= command.Length + 1;
					}
					secondaryItem.Packets = new byte[1][] { new byte[3] { 255, 255, index } };
				}
			}
		}
		Logger.Write(StringTable.Get(-1453020237) + remainingSpace);
		return DeviceProbe2.BuildPacket(commands);
	}

	/// <summary>
	/// When the try completes, the final message is logged after it.
	/// </summary>
	protected override void RunSerialSession()
	{
		List<byte> block = BuildInitBlock();
		try
		{
			// The port uses 8 data bits, no parity and no handshake. The read timeout is 5000 ms
			// for the reset reply and 3000 ms afterwards.
			port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8);
			port.WriteBufferSize = 2;
			port.ReceivedBytesThreshold = 1000;
			port.Handshake = Handshake.None;
			port.NewLine = StringTable.Get(-1453020246);
			port.Open();
			Logger.Write(StringTable.Get(-1453020271), 1);
			Logger.Write(StringTable.Get(-1453020273), 1);
			port.ReadTimeout = 5000;
			SendLineText(StringTable.Get(-1452518340));
			Logger.Write(StringTable.Get(-1453021102), 1);
			string resetReply = ReadReplyText();
			if (!resetReply.Contains(StringTable.Get(-1453021133)))
			{
				Logger.Write(StringTable.Get(-1453021141), 1);
				throw new Exception(StringTable.Get(-1453021141));
			}
			port.ReadTimeout = 3000;
			string protocolReply = StringTable.Get(-1452517525);
			SendLineText(StringTable.Get(-1453020998));
			string reply = string.Empty;
			// Replies are read one byte at a time until they end in either terminator. If no byte
			// arrives within 3000 ms, ReadByte throws and the session ends through the catch.
			while (!reply.EndsWith(StringTable.Get(-1452517558)) && !reply.EndsWith(StringTable.Get(-1453021017)))
			{
				reply += (char)port.ReadByte();
			}
			Logger.Write(StringTable.Get(-1452517582) + reply);
			// Indexing here throws if the block is shorter than 64 bytes. Only these first 64
			// bytes are encoded in place; the rest of the block is written raw from offset 64.
			byte[] header = new byte[64];
			for (int i = 0; i < 64; i++)
			{
				header[i] = block[i];
			}
			ByteFormatter.Encode(ref header);
			Logger.Write(StringTable.Get(-1453021009) + block.Count + StringTable.Get(-1453021050));
			port.Write(header, 0, header.Length);
			port.Write(block.ToArray(), header.Length, block.Count - header.Length);
			reply = ReadReplyText();
			if (!reply.Contains(StringTable.Get(-1452517525)))
			{
				throw new Exception(StringTable.Get(-1453020816));
			}
			QueryText(StringTable.Get(-1453020839));
			// When ProtocolName is empty or matches the excluded name, no protocol query is sent.
			// protocolReply then keeps its initial value, which is the same string the final check
			// looks for, so that check passes.
			if (ProtocolName != StringTable.Get(-1452976452) && ProtocolName != string.Empty)
			{
				if (ProtocolName == StringTable.Get(-1452976469))
				{
					protocolReply = QueryText(StringTable.Get(-1453020853));
				}
				else if (ProtocolName == StringTable.Get(-1452518982))
				{
					protocolReply = QueryText(StringTable.Get(-1452976494));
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
			}
			string versionReply = QueryText(StringTable.Get(-1453020874));
			Thread.Sleep(100);
			string statusReply = QueryText(StringTable.Get(-1452976264));
			// In the live mode, a missing marker in the reply gets one more attempt with an
			// alternate command before the next check.
			bool skipFirstFallback = mode != ConnectionMode.Normal || statusReply.Contains(StringTable.Get(-1452976277)) || ProtocolName == StringTable.Get(-1452976452) || ProtocolName == string.Empty;
			if (!skipFirstFallback)
			{
				Thread.Sleep(200);
				protocolReply = QueryText(StringTable.Get(-1452976304));
				Thread.Sleep(100);
				statusReply = QueryText(StringTable.Get(-1452976264));
			}
			// This condition adds one more excluded name than the first fallback. That name's
			// query is the same command this fallback sends, so the command is not repeated.
			bool skipSecondFallback = mode != ConnectionMode.Normal || statusReply.Contains(StringTable.Get(-1452976277)) || ProtocolName == StringTable.Get(-1452976452) || ProtocolName == StringTable.Get(-1452976469) || ProtocolName == string.Empty;
			if (!skipSecondFallback)
			{
				Thread.Sleep(200);
				protocolReply = QueryText(StringTable.Get(-1453020853));
				Thread.Sleep(100);
				statusReply = QueryText(StringTable.Get(-1452976264));
			}
			string checkCommand = StringTable.Get(-1452976438);
			// For this variant, four extra queries are sent 50 ms apart, and the command used for
			// the echo check switches to the second of them.
			if (variant == StringTable.Get(-1452515469))
			{
				QueryText(StringTable.Get(-1452976317));
				Thread.Sleep(50);
				QueryText(StringTable.Get(-1452976312));
				Thread.Sleep(50);
				QueryText(StringTable.Get(-1452976327));
				Thread.Sleep(50);
				QueryText(StringTable.Get(-1452976342));
				checkCommand = StringTable.Get(-1452976312);
				QueryText(StringTable.Get(-1452976359));
			}
			Thread.Sleep(250);
			// The check command is sent twice, and only the second reply is compared.
			QueryText(checkCommand);
			Thread.Sleep(100);
			string echo = QueryText(checkCommand);
			// Setup fails unless three things hold: the final reply echoes checkCommand once spaces are
			// stripped, the last protocol response carries the ok marker, and versionReply carries its
			// expected token.
			bool setupFailed = !echo.Replace(StringTable.Get(-1452517520), string.Empty).Contains(checkCommand) || !protocolReply.Contains(StringTable.Get(-1452517525)) || !versionReply.Contains(StringTable.Get(-1452522374));
			if (setupFailed)
			{
				throw new Exception(StringTable.Get(-1453020883));
			}
			string identification = QueryText(StringTable.Get(-1452976457));
			// Several table strings and one of the terminators are removed from the identification
			// reply, leaving the identifier text.
			identifier = identification.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty)
				.Replace(StringTable.Get(-1452976159), string.Empty)
				.Replace(StringTable.Get(-1452976152), string.Empty)
				.Replace(StringTable.Get(-1452517558), string.Empty)
				.Replace(StringTable.Get(-1452976169), string.Empty)
				.Replace(StringTable.Get(-1452976161), string.Empty);
			// The identifier is normalised by parsing it from hex and formatting it back. If
			// either step throws, the empty catch keeps the stripped text unchanged.
			try
			{
				identifier = ByteFormatter.ToHex(ByteFormatter.FromHex(identifier));
			}
			catch (Exception)
			{
			}
			Logger.Write(StringTable.Get(-1452517487) + identifier, 2);
			Thread.Sleep(60);
		}
		catch (Exception ex)
		{
			Logger.Write(ex.Message, 1);
			// The original message is logged at level 1, and callers receive only this generic
			// exception.
			throw new Exception(StringTable.Get(-1452518292));
		}
		Logger.Write(StringTable.Get(-1453020683), 1);
	}
}
