using System;
using System.IO.Ports;

public sealed class DeviceProbe : PortTaskBase
{
    /// <summary>
    /// Opens the port, checks the adapter's identity reply, optionally raises the link speed, then
    /// sends the setup commands in a fixed order. Any failure is logged, its message kept in xw,
    /// and a general exception thrown instead.
    /// </summary>
    protected override void Probe()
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
            // The two settings give different read timeouts for the identity exchange: 5000 ms in
            // one case, 3000 ms in the other.
            if (PortSettings.UseLongTimeouts())
            {
                yc.ReadTimeout = 5000;
            }
            else
            {
                yc.ReadTimeout = 3000;
            }
            aar(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452868218), 1);
            string identity = ciw();
            if (!identity.Contains(StringTable.Get(-1452974696)))
            {
                Logger.Write(StringTable.Get(-1452869022), 1);
                throw new Exception(StringTable.Get(-1452869022));
            }
            // Only adapter type 4 switches speed. Its reply is read with a short 100 ms timeout
            // and is capped at 20 characters so a silent adapter cannot loop forever.
            if (PortSettings.GetInterfaceType() == 4)
            {
                yc.ReadTimeout = 100;
                aar(StringTable.Get(-1452968825));
                string response = string.Concat((char)yc.ReadByte());
                while (!response.Contains(StringTable.Get(-1452968591)) && !response.Contains(StringTable.Get(-1452517825)) && response.Length < 20)
                {
                    response = string.Concat(response, (char)yc.ReadByte());
                }
                // The rate changes only after the adapter has answered the speed request; bytes
                // sent before that are read at the old rate.
                yc.BaudRate = 250000;
                yc.ReadTimeout = 80;
                response = string.Concat((char)yc.ReadByte());
                while (!response.Contains(StringTable.Get(-1452976169)) && response.Length < 20)
                {
                    response = string.Concat(response, (char)yc.ReadByte());
                }
                // An empty command checks that the link still answers at the new speed before
                // setup goes on.
                cix(string.Empty);
            }
            if (PortSettings.UseLongTimeouts())
            {
                yc.ReadTimeout = 2000;
            }
            else
            {
                yc.ReadTimeout = 1500;
            }
            cix(StringTable.Get(-1452976777));
            cix(StringTable.Get(-1452976772));
            cix(StringTable.Get(-1452976791));
            cix(StringTable.Get(-1452976810));
            cix(StringTable.Get(-1452976837));
            cix(StringTable.Get(-1452976878) + ByteFormatter.ToHex(xg));
            cix(StringTable.Get(-1452976889) + ByteFormatter.ToHex(xg) + StringTable.Get(-1452517878));
            cix(StringTable.Get(-1452518404));
            if (Logger.QuickInit)
            {
                cix(StringTable.Get(-1452976655));
            }
            else
            {
                cix(StringTable.Get(-1452517734));
            }
            cix(StringTable.Get(-1452869043));
            byte[] reply = aau(aam);
            // Setup counts as confirmed only when the reply has at least three bytes and bytes 1
            // and 2 are 80 and 3.
            if (!(reply.Length >= 3 && reply[1] == 80 && reply[2] == 3))
            {
                throw new Exception(StringTable.Get(-1452976644));
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            xw = ex.Message;
            throw new Exception(StringTable.Get(-1452518292));
        }
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
