/*
 * Opens the port and requires the expected text in the opening reply. It then sends a short setup
 * run that includes unitAddress as hex, waits 200 ms, and reads the identification. The reply is
 * cleaned by removing eight table strings and, if it parses as hex, reformatted through FromHex
 * and ToHex. There is no baud switch and no echo check here, and lastError is left unchanged on
 * failure.
 */
using System;
using System.IO.Ports;
using System.Threading;

public sealed class EcuReadCommand : EcuSessionBase
{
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

            // This 3 s limit applies to every query that follows.
            port.ReadTimeout = 3000;
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452874082));
            QueryText(StringTable.Get(-1452873876));
            QueryText(StringTable.Get(-1452873740) + ByteFormatter.ToHex(unitAddress));
            QueryText(StringTable.Get(-1452873895));
            QueryText(StringTable.Get(-1452873755));
            Thread.Sleep(200);
            string identification = QueryText(StringTable.Get(-1452873927));
            // One of the removed entries is the same table string set as port.NewLine, so line
            // endings in the reply are stripped too.
            identifier = identification.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty).Replace(StringTable.Get(-1452976159), string.Empty).Replace(StringTable.Get(-1452977635), string.Empty).Replace(StringTable.Get(-1452517558), string.Empty).Replace(StringTable.Get(-1452976169), string.Empty).Replace(StringTable.Get(-1452976161), string.Empty);
            try
            {
                // If the cleaned text is not valid hex, the exception is swallowed and identifier
                // keeps the cleaned text.
                identifier = ByteFormatter.ToHex(ByteFormatter.FromHex(identifier));
            }
            catch (Exception)
            {
            }

            Logger.Write(StringTable.Get(-1452517487) + identifier, 2);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            throw new Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
