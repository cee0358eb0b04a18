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
            yc = new SerialPort(PortSettings.ana(), PortSettings.ckd(), Parity.None, 8, StopBits.One);
            yc.WriteBufferSize = 2;
            yc.ReceivedBytesThreshold = 1000;
            yc.Handshake = Handshake.None;
            yc.NewLine = StringTable.arr(-1452976169);
            yc.Open();
            Logger.bwd(StringTable.arr(-1453020271), 1);
            Logger.bwd(StringTable.arr(-1452868192), 1);
            yc.ReadTimeout = 5000;
            aeo(StringTable.arr(-1452518340));
            Logger.bwd(StringTable.arr(-1452868218), 1);
            string response = cji();
            if (!response.Contains(StringTable.arr(-1452974696)))
            {
                Logger.bwd(StringTable.arr(-1452869022), 1);
                throw new Exception(StringTable.arr(-1452869022));
            }

            if (PortSettings.cjx() == 4)
            {
                // The speed switch follows the same sequence as the identify command: read the
                // reply at the old rate, set 250000, then read again with an 80 ms timeout.
                yc.ReadTimeout = 100;
                aeo(StringTable.arr(-1452968825));
                string reply = string.Concat((char)yc.ReadByte());
                while (!reply.Contains(StringTable.arr(-1452968591)) && !reply.Contains(StringTable.arr(-1452517825)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)yc.ReadByte());
                }

                yc.BaudRate = 250000;
                yc.ReadTimeout = 80;
                reply = string.Concat((char)yc.ReadByte());
                while (!reply.Contains(StringTable.arr(-1452976169)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)yc.ReadByte());
                }

                cjj(string.Empty);
            }

            // The setup commands wait up to 5 s for each reply, longer than the 3 s used by the
            // other readers.
            yc.ReadTimeout = 5000;
            cjj(StringTable.arr(-1452976777));
            cjj(StringTable.arr(-1452976772));
            cjj(StringTable.arr(-1452977461));
            cjj(StringTable.arr(-1452977482));
            cjj(StringTable.arr(-1452976818));
            cjj(StringTable.arr(-1452976837));
            // Here the cfj-formatted xg is wrapped between a prefix and a suffix.
            cjj(StringTable.arr(-1452977492) + ByteFormatter.cfj(xg) + StringTable.arr(-1452517878));
            System.Threading.Thread.Sleep(100);
            string by = cjj(StringTable.arr(-1452977506));
            // The session counts as open only when this reply contains the expected marker.
            if (!by.Contains(StringTable.arr(-1452517525)))
            {
                throw new Exception(StringTable.arr(-1452873967));
            }

            // After setup, later reads use a 1 s timeout.
            yc.ReadTimeout = 1000;
        }
        catch (Exception ex)
        {
            Logger.bwd(ex.Message, 1);
            // The original message is kept in xw, because the re-thrown exception is generic.
            xw = ex.Message;
            throw new Exception(StringTable.arr(-1452518292));
        }

        Logger.bwd(StringTable.arr(-1453020683), 1);
    }
}
