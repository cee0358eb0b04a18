/*
 * Opens the port with the same NewLine entry as the handshake command and sends the opening
 * command, logging but not stopping on an unexpected reply. It then sends a setup run that
 * includes unitAddress as hex. The check command, chosen by variant, is sent twice, and only the
 * second reply is tested for the echo. The identification is queried only after that test, then
 * cleaned and reformatted as in the read command. Failures are logged and replaced by a generic
 * exception, and lastError is not set.
 */
using System;
using System.IO.Ports;
using System.Threading;

public sealed class EcuSecurityCommand : EcuCommandBase
{
    protected override void Execute()
    {
        try
        {
            port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.Handshake = Handshake.None;
            port.NewLine = StringTable.Get(-1453020246);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452873787), 1);
            port.ReadTimeout = 5000;
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452873814), 1);
            string response = ReadReplyText();
            // Unlike the identify, init and read commands, a missing expected text here is only
            // logged, and the run continues.
            if (!response.Contains(StringTable.Get(-1452976984)))
            {
                Logger.Write(StringTable.Get(-1452873851), 1);
            }

            port.ReadTimeout = 3000;
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452977538));
            QueryText(StringTable.Get(-1452977558));
            QueryText(StringTable.Get(-1452977574));
            QueryText(StringTable.Get(-1452977596));
            QueryText(StringTable.Get(-1452977616) + ByteFormatter.ToHex(unitAddress));
            QueryText(StringTable.Get(-1452976791));
            QueryText(StringTable.Get(-1452874652));
            QueryText(StringTable.Get(-1452977629));
            Thread.Sleep(100);
            QueryText(StringTable.Get(-1452976430));
            string checkCommand = StringTable.Get(-1452874665);
            // The variant value adds two commands and changes which check command is used.
            if (variant == StringTable.Get(-1452515469))
            {
                QueryText(StringTable.Get(-1452874660));
                QueryText(StringTable.Get(-1452874673));
                checkCommand = StringTable.Get(-1452874696);
            }

            // The reply to this first send is discarded. After a 100 ms pause, the second send is
            // the one whose reply must echo the command.
            QueryText(checkCommand);
            Thread.Sleep(100);
            string echo = QueryText(checkCommand);
            if (!echo.Replace(StringTable.Get(-1452517520), string.Empty).Contains(checkCommand))
            {
                throw new Exception(StringTable.Get(-1452977428));
            }

            string identification = QueryText(StringTable.Get(-1452976457));
            // The fifth removed string differs from the one the identify and read commands remove
            // at that point, while the other seven match.
            identifier = identification.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty).Replace(StringTable.Get(-1452976159), string.Empty).Replace(StringTable.Get(-1452976152), string.Empty).Replace(StringTable.Get(-1452517558), string.Empty).Replace(StringTable.Get(-1452976169), string.Empty).Replace(StringTable.Get(-1452976161), string.Empty);
            try
            {
                // If the text is not valid hex, the empty catch leaves identifier as the cleaned
                // text.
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
