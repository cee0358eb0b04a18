/*
 * Opens the serial port and sends the opening command, whose reply is only logged if it lacks the
 * expected text, so the run goes on. It then sends two groups of setup commands through QueryText,
 * split by a second opening command, and sends sessionRequest through ExchangeFrame. Any exception
 * in that run is logged, its message is kept in lastError, and a generic exception replaces it.
 * The final log line is written only when every step succeeds.
 */
using System;
using System.IO.Ports;

/// <summary>
/// Runs the adapter setup, then checks the handshake answer returned by ExchangeFrame.
/// </summary>
public sealed class EcuHandshakeCommand : EcuTransportBase
{
    protected override void Execute()
    {
        try
        {
            port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            // The buffer sizes and the receive threshold are set before Open, so they are in force
            // from the first byte.
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.ReadBufferSize = 1000;
            port.Handshake = Handshake.None;
            port.NewLine = StringTable.Get(-1453020246);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);
            // UseLongTimeouts selects a 6 s or 3 s timeout for the first reset.
            if (PortSettings.UseLongTimeouts())
            {
                port.ReadTimeout = 6000;
            }
            else
            {
                port.ReadTimeout = 3000;
            }

            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            string response = ReadReplyText();
            if (!response.Contains(StringTable.Get(-1452976984)))
            {
                Logger.Write(StringTable.Get(-1452977004), 1);
            }

            QueryText(StringTable.Get(-1452873774));
            QueryText(StringTable.Get(-1453020957));
            QueryText(StringTable.Get(-1453020975));
            QueryText(StringTable.Get(-1453020988));
            // The opening command is sent a second time, and its reply is read but not checked.
            SendLineText(StringTable.Get(-1452518340));
            ReadReplyText();
            // From here each read waits at most 2 s, shorter than the 3 s or 6 s allowed for the
            // first reply.
            port.ReadTimeout = 2000;
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452976791));
            QueryText(StringTable.Get(-1452976818));
            QueryText(StringTable.Get(-1452976830));
            QueryText(StringTable.Get(-1452976837));
            QueryText(StringTable.Get(-1452518529));
            QueryText(StringTable.Get(-1452976711));
            QueryText(StringTable.Get(-1452976732) + setupSuffix);
            QueryText(StringTable.Get(-1452976745));
            QueryText(StringTable.Get(-1452518404));
            // The last command sent is kept in lastSetupCommand.
            lastSetupCommand = StringTable.Get(-1452517769);
            QueryText(lastSetupCommand);
            byte[] answer = ExchangeFrame(sessionRequest);
            // Length is tested first, so the index reads cannot go out of range. For example, an
            // answer of {7, 80, 129} is accepted, while {7, 80} or {7, 80, 128} is rejected and
            // throws.
            bool accepted = answer.Length >= 3 && answer[1] == 80 && answer[2] == 129;
            if (!accepted)
            {
                throw new Exception(StringTable.Get(-1452976644));
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            lastError = ex.Message;
            // Callers see only this fixed message, and the specific cause is in lastError and the
            // log.
            throw new Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
