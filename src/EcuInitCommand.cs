/*
 * Starts like the identify command: the port is opened, the opening reply must carry the expected
 * text, and interface type 4 gets the switch to 250000 baud. A setup run follows, including
 * unitAddress wrapped between two table strings. The run succeeds only if the reply to the last
 * setup query contains an expected text. On failure the message is logged and kept in lastError
 * before the generic exception is thrown.
 */
using System;
using System.IO.Ports;

public sealed class EcuInitCommand : EcuProtocolBase
{
    /// <summary>
    /// Construction sets aei to 70, so that value is in place before Execute runs.
    /// </summary>
    public EcuInitCommand()
    {
        aei = 70;
    }

    protected override void Execute()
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
            port.ReadTimeout = 5000;
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452868218), 1);
            string response = ReadReplyText();
            if (!response.Contains(StringTable.Get(-1452974696)))
            {
                Logger.Write(StringTable.Get(-1452869022), 1);
                throw new Exception(StringTable.Get(-1452869022));
            }

            if (PortSettings.GetInterfaceType() == 4)
            {
                port.ReadTimeout = 100;
                // Here the command line for the speed switch goes through SendLineText, where the
                // identify command uses port.WriteLine.
                SendLineText(StringTable.Get(-1452968825));
                // Up to 20 bytes are read with 100 ms allowed for each, stopping early once either
                // table string appears. A silent adapter raises TimeoutException, which ends in
                // the outer catch.
                string reply = string.Concat((char)port.ReadByte());
                while (!reply.Contains(StringTable.Get(-1452968591)) && !reply.Contains(StringTable.Get(-1452517825)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)port.ReadByte());
                }

                port.BaudRate = 250000;
                port.ReadTimeout = 80;
                // At 250000 baud the port reads until its NewLine string or 20 characters,
                // allowing 80 ms per byte.
                reply = string.Concat((char)port.ReadByte());
                while (!reply.Contains(StringTable.Get(-1452976169)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)port.ReadByte());
                }

                QueryText(string.Empty);
            }

            port.ReadTimeout = 5000;
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452977461));
            QueryText(StringTable.Get(-1452977482));
            QueryText(StringTable.Get(-1452976818));
            QueryText(StringTable.Get(-1452976837));
            // Here the ToHex-formatted unitAddress is wrapped between a prefix and a suffix.
            QueryText(StringTable.Get(-1452977492) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
            System.Threading.Thread.Sleep(100);
            // Only this reply is inspected, and the setup replies before it are ignored.
            string setupReply = QueryText(StringTable.Get(-1452977506));
            if (!setupReply.Contains(StringTable.Get(-1452517525)))
            {
                throw new Exception(StringTable.Get(-1452873967));
            }

            // Because port is a field, it keeps this 1 s timeout after Execute returns.
            port.ReadTimeout = 1000;
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            // The original message is kept in lastError, because the re-thrown exception is generic.
            lastError = ex.Message;
            throw new Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
