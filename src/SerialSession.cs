/*
 * Opens a serial port with the name and baud rate from PortSettings, then sends a fixed series of
 * text commands through SendLineText, ReadReplyText and QueryText, and ends with one binary
 * exchange of sessionRequest whose reply must pass a byte check. Logger.QuickInit chooses which
 * commands run, and PortSettings.UseLongTimeouts chooses between two read timeouts at each stage.
 * The inherited port field is assigned before any helper is called. Any failure is logged, stored
 * in lastError and rethrown as one generic exception.
 */
using System;
using System.IO.Ports;

public sealed class SerialSession : PortTaskBase {
    protected override void Execute() {
        string response;
        try {
            port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.Handshake = Handshake.None;
            port.NewLine = StringTable.Get(-1453020246);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);
            // The first replies get the longer window: 3000 ms, or 5000 ms with long timeouts.
            if (!PortSettings.UseLongTimeouts()) { port.ReadTimeout = 3000; } else { port.ReadTimeout = 5000; }
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            response = ReadReplyText();
            // A reply without the expected text is only logged, and setup goes on.
            if (!response.Contains(StringTable.Get(-1452976984))) { Logger.Write(StringTable.Get(-1452977004), 1); }
            // These extra commands and the second write and read run only while Logger.QuickInit is off.
            if (!Logger.QuickInit) {
                QueryText(StringTable.Get(-1453021176));
                QueryText(StringTable.Get(-1453020957));
                QueryText(StringTable.Get(-1453020975));
                QueryText(StringTable.Get(-1453020988));
                SendLineText(StringTable.Get(-1452518340));
                response = ReadReplyText();
            }
            // The later queries use a shorter timeout of 1500 ms, or 2000 ms with long timeouts.
            if (!PortSettings.UseLongTimeouts()) { port.ReadTimeout = 1500; } else { port.ReadTimeout = 2000; }
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452976791));
            if (Logger.QuickInit) { QueryText(StringTable.Get(-1452976810)); } else { QueryText(StringTable.Get(-1452976830)); }
            QueryText(StringTable.Get(-1452976818));
            QueryText(StringTable.Get(-1452976837));
            QueryText(StringTable.Get(-1452976864));
            // unitAddress is appended to these two commands as hex text.
            QueryText(StringTable.Get(-1452976878) + ByteFormatter.ToHex(unitAddress));
            QueryText(StringTable.Get(-1452976889) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
            QueryText(StringTable.Get(-1452518404));
            if (!Logger.QuickInit) { QueryText(StringTable.Get(-1452517734)); } else { QueryText(StringTable.Get(-1452976655)); }
            byte[] reply = ExchangeFrame(sessionRequest);
            // The length check comes first, so a reply shorter than three bytes throws here
            // instead of being indexed out of range.
            if (!(reply.Length >= 3 && reply[1] == 80 && reply[2] == 3)) { throw new Exception(StringTable.Get(-1452976644)); }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            lastError = ex.Message;
            // Any failure, including the reply check, surfaces as one generic connection error;
            // the specific message survives only in the log and lastError.
            throw new Exception(StringTable.Get(-1452518292));
        }
        // Reached only when every step above completed without an exception.
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
