using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using System.IO.Ports;

public sealed class SerialBlockWriter : EcuCommandBase
{
	private List<byte> BuildInitBlock()
	{
		DeviceEntry entry;
		int num = 1600;
		List<string> list = new List<string>();
		list.Add(StringTable.Get(-1452976599) + ByteFormatter.ToHex(HeaderBytes) + StringTable.Get(-1452976626));
		list.Add(StringTable.Get(-1452976430));
		list.Add(StringTable.Get(-1452976417));
		list.Add(StringTable.Get(-1453020386));
		list.Add(StringTable.Get(-1453020407));
		list.Add(StringTable.Get(-1453020791));
		list.Add(StringTable.Get(-1452976524));
		list.Add(StringTable.Get(-1452976438));
		list.Add(StringTable.Get(-1452976457));
		if (Mode == ConnectionMode.Filter)
		{
			foreach (DeviceEntry item in PrimaryEntries)
			{
				if (list.Count() > 100 || num < 80)
				{
					break;
				}
				if (item.Packets.Length == 1 && item.Packets[0].Length > 2)
				{
					string text = ByteFormatter.ToHex(item.Packets[0]);
					if (text.Length > 4)
					{
						text = text.Replace(StringTable.Get(-1452517520), string.Empty);
					}
					byte b = 7;
					// Duplicate filter strings share one slot. Only a string not seen before is
					// appended and charged against the num budget.
					if (list.Contains(text))
					{
						b = (byte)list.IndexOf(text);
					}
					else
					{
						list.Add(text);
						b = (byte)(list.Count() - 1);
						// num starts at 1600 and loses each new string's length plus one
						// separator. A six-character filter, for example, costs 7, leaving 1593.
						num -= text.Length + 1;
					}
					// The entry's packets are replaced by the three bytes 255, 255, slot. This
					// overwrites caller-owned state, so the same entries passed a second time no
					// longer match the Length > 2 test.
					entry = item;
					byte[][] obj = new byte[1][] { new byte[3] { 255, 255, b } };
					entry.Packets = obj;
				}
			}
			foreach (DeviceEntry item2 in SecondaryEntries)
			{
				if (list.Count() > 250 || num < 10)
				{
					break;
				}
				if (item2.Packets.Length == 1 && item2.Packets[0].Length > 2)
				{
					string text = ByteFormatter.ToHex(item2.Packets[0]);
					if (text.Length > 4)
					{
						text = text.Replace(StringTable.Get(-1452517520), string.Empty);
					}
					byte b2 = 7;
					if (list.Contains(text))
					{
						b2 = (byte)list.IndexOf(text);
					}
					else
					{
						list.Add(text);
						b2 = (byte)(list.Count() - 1);
						num -= text.Length + 1;
					}
					entry = item2;
					byte[][] obj2 = new byte[1][] { new byte[3] { 255, 255, b2 } };
					entry.Packets = obj2;
				}
			}
		}
		// The remaining budget is logged here. It can go below zero, because the checks only run
		// before each entry.
		Logger.Write(StringTable.Get(-1453020237) + num);
		List<byte> result = DeviceProbe2.BuildPacket(list);
		return result;
	}

	protected override void RunSerialSession()
	{
		// The block is built before the port opens. Building it rewrites the entry packets, even
		// if the connection later fails.
		List<byte> block = BuildInitBlock();
		try
		{
			Port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8);
			Port.WriteBufferSize = 2;
			Port.ReceivedBytesThreshold = 1000;
			Port.Handshake = Handshake.None;
			Port.NewLine = StringTable.Get(-1453020246);
			Port.Open();
			Logger.Write(StringTable.Get(-1453020271), 1);
			Logger.Write(StringTable.Get(-1453020273), 1);
			Port.ReadTimeout = 5000;
			SendRaw(StringTable.Get(-1452518340));
			Logger.Write(StringTable.Get(-1453021102), 1);
			string text = ReadResponse();
			bool flag = text.Contains(StringTable.Get(-1453021133));
			if (!flag)
			{
				Logger.Write(StringTable.Get(-1453021141), 1);
				throw new Exception(StringTable.Get(-1453021141));
			}
			Port.ReadTimeout = 3000;
			string response = StringTable.Get(-1452517525);
			SendRaw(StringTable.Get(-1453020998));
			string text2 = string.Empty;
			// This reads byte by byte until one of two terminators arrives. Each read can throw
			// once the 3000 ms ReadTimeout runs out.
			while (!text2.EndsWith(StringTable.Get(-1452517558)) && !text2.EndsWith(StringTable.Get(-1453021017)))
			{
				text2 += (char)Port.ReadByte();
			}
			Logger.Write(StringTable.Get(-1452517582) + text2);
			// The first 64 bytes are copied and converted on their own, then sent ahead of the
			// rest. The block must hold at least 64 bytes, or indexing throws.
			byte[] array = new byte[64];
			for (int i = 0; i < 64; i++)
			{
				array[i] = block[i];
			}
			ByteFormatter.Encode(ref array);
			Logger.Write(StringTable.Get(-1453021009) + block.Count + StringTable.Get(-1453021050));
			Port.Write(array, 0, array.Length);
			// The tail is sent from offset 64 of the unconverted block, so only the head goes
			// through the in-place conversion.
			Port.Write(block.ToArray(), array.Length, block.Count - array.Length);
			text2 = ReadResponse();
			if (!text2.Contains(StringTable.Get(-1452517525)))
			{
				throw new Exception(StringTable.Get(-1453020816));
			}
			SendCommand(StringTable.Get(-1453020839));
			if (ProtocolName != StringTable.Get(-1452976452) && ProtocolName != string.Empty)
			{
				if (ProtocolName == StringTable.Get(-1452976469))
				{
					response = SendCommand(StringTable.Get(-1453020853));
				}
				else if (ProtocolName == StringTable.Get(-1452518982))
				{
					response = SendCommand(StringTable.Get(-1452976494));
				}
				else if (ProtocolName == StringTable.Get(-1452976483))
				{
					response = SendCommand(StringTable.Get(-1452515780));
				}
				else if (ProtocolName == StringTable.Get(-1452976508))
				{
					response = SendCommand(StringTable.Get(-1452515791));
				}
				else
				{
					response = SendCommand(StringTable.Get(-1452976269) + ProtocolName);
				}
			}
			string text8 = SendCommand(StringTable.Get(-1453020874));
			Thread.Sleep(100);
			string text9 = SendCommand(StringTable.Get(-1452976264));
			// In filter mode, a missing marker in the reply gets one more attempt with an
			// alternate command before the next check.
			bool flag2 = Mode != ConnectionMode.Filter || text9.Contains(StringTable.Get(-1452976277)) || ProtocolName == StringTable.Get(-1452976452) || ProtocolName == string.Empty;
			if (!flag2)
			{
				Thread.Sleep(200);
				response = SendCommand(StringTable.Get(-1452976304));
				Thread.Sleep(100);
				text9 = SendCommand(StringTable.Get(-1452976264));
			}
			// This is a second fallback. It resends the command that the first protocol branch
			// uses, and it skips that protocol itself.
			bool flag3 = Mode != ConnectionMode.Filter || text9.Contains(StringTable.Get(-1452976277)) || ProtocolName == StringTable.Get(-1452976452) || ProtocolName == StringTable.Get(-1452976469) || ProtocolName == string.Empty;
			if (!flag3)
			{
				Thread.Sleep(200);
				response = SendCommand(StringTable.Get(-1453020853));
				Thread.Sleep(100);
				text9 = SendCommand(StringTable.Get(-1452976264));
			}
			string text10 = StringTable.Get(-1452976438);
			if (AdapterType == StringTable.Get(-1452515469))
			{
				SendCommand(StringTable.Get(-1452976317));
				Thread.Sleep(50);
				SendCommand(StringTable.Get(-1452976312));
				Thread.Sleep(50);
				SendCommand(StringTable.Get(-1452976327));
				Thread.Sleep(50);
				SendCommand(StringTable.Get(-1452976342));
				text10 = StringTable.Get(-1452976312);
				SendCommand(StringTable.Get(-1452976359));
			}
			Thread.Sleep(250);
			SendCommand(text10);
			Thread.Sleep(100);
			string text11 = SendCommand(text10);
			// Setup fails unless three things hold: the final reply echoes text10 once spaces are
			// stripped, the last protocol response carries the ok marker, and text8 carries its
			// expected token.
			bool flag4 = !text11.Replace(StringTable.Get(-1452517520), string.Empty).Contains(text10) || !response.Contains(StringTable.Get(-1452517525)) || !text8.Contains(StringTable.Get(-1452522374));
			if (flag4)
			{
				throw new Exception(StringTable.Get(-1453020883));
			}
			string text12 = SendCommand(StringTable.Get(-1452976457));
			FirmwareVersion = text12.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty)
				.Replace(StringTable.Get(-1452976159), string.Empty)
				.Replace(StringTable.Get(-1452976152), string.Empty)
				.Replace(StringTable.Get(-1452517558), string.Empty)
				.Replace(StringTable.Get(-1452976169), string.Empty)
				.Replace(StringTable.Get(-1452976161), string.Empty);
			// If the second conversion throws, the version is kept as the stripped text and not
			// reported as an error.
			try
			{
				FirmwareVersion = ByteFormatter.ToHex(ByteFormatter.FromHex(FirmwareVersion));
			}
			catch (Exception)
			{
			}
			Logger.Write(StringTable.Get(-1452517487) + FirmwareVersion, 2);
			Thread.Sleep(60);
		}
		catch (Exception ex)
		{
			Logger.Write(ex.Message.ToString(), 1);
			// The original message is logged just before this throw, because the replacement
			// exception carries only a fixed message.
			throw new Exception(StringTable.Get(-1452518292));
		}
		Logger.Write(StringTable.Get(-1453020683), 1);
	}
}
