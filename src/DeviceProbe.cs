using System;
using System.IO.Ports;

public sealed class DeviceProbe : PortTaskBase
{
    /// <summary>
    /// Opens the port, checks the adapter's identity reply, optionally raises the link speed, then
    /// sends the setup commands in a fixed order. Any failure is logged, its message kept in lastError,
    /// and a general exception thrown instead.
    /// </summary>
    protected override void Probe()
    {
        try
        {
            port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.Handshake = Handshake.None;
            port.NewLine = StringTable.Get(-1452976169);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452868192), 1);
            // The two settings give different read timeouts for the identity exchange: 5000 ms in
            // one case, 3000 ms in the other.
            if (PortSettings.UseLongTimeouts())
            {
                port.ReadTimeout = 5000;
            }
            else
            {
                port.ReadTimeout = 3000;
            }
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452868218), 1);
            string identity = ReadReplyText();
            if (!identity.Contains(StringTable.Get(-1452974696)))
            {
                Logger.Write(StringTable.Get(-1452869022), 1);
                throw new Exception(StringTable.Get(-1452869022));
            }
            // Only adapter type 4 switches speed. Its reply is read with a short 100 ms timeout
            // and is capped at 20 characters so a silent adapter cannot loop forever.
            if (PortSettings.GetInterfaceType() == 4)
            {
                port.ReadTimeout = 100;
                SendLineText(StringTable.Get(-1452968825));
                string response = string.Concat((char)port.ReadByte());
                while (!response.Contains(StringTable.Get(-1452968591)) && !response.Contains(StringTable.Get(-1452517825)) && response.Length < 20)
                {
                    response = string.Concat(response, (char)port.ReadByte());
                }
                // The rate changes only after the adapter has answered the speed request; bytes
                // sent before that are read at the old rate.
                port.BaudRate = 250000;
                port.ReadTimeout = 80;
                response = string.Concat((char)port.ReadByte());
                while (!response.Contains(StringTable.Get(-1452976169)) && response.Length < 20)
                {
                    response = string.Concat(response, (char)port.ReadByte());
                }
                // An empty command checks that the link still answers at the new speed before
                // setup goes on.
                QueryText(string.Empty);
            }
            if (PortSettings.UseLongTimeouts())
            {
                port.ReadTimeout = 2000;
            }
            else
            {
                port.ReadTimeout = 1500;
            }
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452976791));
            QueryText(StringTable.Get(-1452976810));
            QueryText(StringTable.Get(-1452976837));
            QueryText(StringTable.Get(-1452976878) + ByteFormatter.ToHex(unitAddress));
            QueryText(StringTable.Get(-1452976889) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
            QueryText(StringTable.Get(-1452518404));
            if (Logger.QuickInit)
            {
                QueryText(StringTable.Get(-1452976655));
            }
            else
            {
                QueryText(StringTable.Get(-1452517734));
            }
            QueryText(StringTable.Get(-1452869043));
            byte[] reply = ExchangeFrame(sessionRequest);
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
            lastError = ex.Message;
            throw new Exception(StringTable.Get(-1452518292));
        }
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
