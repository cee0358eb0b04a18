using System;
using System.IO.Ports;

/// <summary>
/// Initialises a session. It ends on a marker check rather than storing an identification.
/// </summary>
public sealed class EcuInitCommand : EcuProtocolBase
{
    public EcuInitCommand()
    {
        // Sets aei to 70 when constructed. Its use is in the base class.
        aei = 70;
    }

    protected override void Execute()
    {
        try
        {
            yc = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            yc.WriteBufferSize = 2;
            yc.ReceivedBytesThreshold = 1000;
            yc.Handshake = Handshake.None;
            yc.NewLine = StringTable.Get(-1452976169);
            yc.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452868192), 1);
            yc.ReadTimeout = 5000;
            aeo(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452868218), 1);
            string response = cji();
            if (!response.Contains(StringTable.Get(-1452974696)))
            {
                Logger.Write(StringTable.Get(-1452869022), 1);
                throw new Exception(StringTable.Get(-1452869022));
            }

            if (PortSettings.GetInterfaceType() == 4)
            {
                // The speed switch follows the same sequence as the identify command: read the
                // reply at the old rate, set 250000, then read again with an 80 ms timeout.
                yc.ReadTimeout = 100;
                aeo(StringTable.Get(-1452968825));
                string reply = string.Concat((char)yc.ReadByte());
                while (!reply.Contains(StringTable.Get(-1452968591)) && !reply.Contains(StringTable.Get(-1452517825)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)yc.ReadByte());
                }

                yc.BaudRate = 250000;
                yc.ReadTimeout = 80;
                reply = string.Concat((char)yc.ReadByte());
                while (!reply.Contains(StringTable.Get(-1452976169)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)yc.ReadByte());
                }

                cjj(string.Empty);
            }

            // The setup commands wait up to 5 s for each reply, longer than the 3 s used by the
            // other readers.
            yc.ReadTimeout = 5000;
            cjj(StringTable.Get(-1452976777));
            cjj(StringTable.Get(-1452976772));
            cjj(StringTable.Get(-1452977461));
            cjj(StringTable.Get(-1452977482));
            cjj(StringTable.Get(-1452976818));
            cjj(StringTable.Get(-1452976837));
            // Here the cfj-formatted xg is wrapped between a prefix and a suffix.
            cjj(StringTable.Get(-1452977492) + ByteFormatter.ToHex(xg) + StringTable.Get(-1452517878));
            System.Threading.Thread.Sleep(100);
            string by = cjj(StringTable.Get(-1452977506));
            // The session counts as open only when this reply contains the expected marker.
            if (!by.Contains(StringTable.Get(-1452517525)))
            {
                throw new Exception(StringTable.Get(-1452873967));
            }

            // After setup, later reads use a 1 s timeout.
            yc.ReadTimeout = 1000;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            // The original message is kept in xw, because the re-thrown exception is generic.
            xw = ex.Message;
            throw new Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
