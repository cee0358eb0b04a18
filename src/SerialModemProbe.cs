/// <summary>
/// Probes an adapter on a serial port. Any failure is logged and rethrown as one generic exception,
/// with the cause kept in lastError.
/// </summary>
public sealed class SerialModemProbe : PortTaskBase {
    /// <summary>
    /// Runs a fixed sequence of text commands on a newly opened port, then checks one binary frame
    /// reply, with each step depending on the one before it.
    /// </summary>
    protected override void ExecuteProbe() {
        string response;
        try {
            port = new System.IO.Ports.SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.Handshake = System.IO.Ports.Handshake.None;
            // SerialPort's WriteLine and ReadLine end lines with this value, so it is set before
            // any text is sent.
            port.NewLine = StringTable.Get(-1453020246);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);
            // The first reply after opening gets the longer timeout, 3000 ms, or 5000 ms when long
            // timeouts are on.
            if (!PortSettings.UseLongTimeouts()) {
                port.ReadTimeout = 3000;
            } else {
                port.ReadTimeout = 5000;
            }
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            response = ReadReplyText();
            // A reply without the expected text is only logged, and the probe carries on.
            if (!response.Contains(StringTable.Get(-1452976984))) {
                Logger.Write(StringTable.Get(-1452977004), 1);
            }
            // Quick init skips these four queries and the repeated first command.
            if (!Logger.QuickInit) {
                QueryText(StringTable.Get(-1453021176));
                QueryText(StringTable.Get(-1453020957));
                QueryText(StringTable.Get(-1452976586));
                QueryText(StringTable.Get(-1453020988));
                SendLineText(StringTable.Get(-1452518340));
                ReadReplyText();
            }
            // Later queries use shorter timeouts: 1500 ms normally, 2000 ms with long timeouts.
            if (!PortSettings.UseLongTimeouts()) {
                port.ReadTimeout = 1500;
            } else {
                port.ReadTimeout = 2000;
            }
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452976791));
            // Quick init chooses between two alternative commands here, and again further down.
            if (Logger.QuickInit) {
                QueryText(StringTable.Get(-1452976810));
            } else {
                QueryText(StringTable.Get(-1452976830));
            }
            QueryText(StringTable.Get(-1452976837));
            QueryText(StringTable.Get(-1452976818));
            QueryText(StringTable.Get(-1452976864));
            // The address is appended as hex. These two commands depend on unitAddress being set
            // before the probe runs.
            QueryText(StringTable.Get(-1452976878) + ByteFormatter.ToHex(unitAddress));
            QueryText(StringTable.Get(-1452976889) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
            QueryText(StringTable.Get(-1452518404));
            if (!Logger.QuickInit) {
                QueryText(StringTable.Get(-1452517734));
            } else {
                QueryText(StringTable.Get(-1452976655));
            }
            // This is the only binary exchange, and it comes after every text query.
            byte[] reply = ExchangeFrame(sessionRequest);
            // A reply passes only with at least 3 bytes, byte 1 equal to 80 and byte 2 equal to 3;
            // for example, a 2-byte reply fails even when its byte 1 is 80.
            if (!(reply.Length >= 3 && reply[1] == 80 && reply[2] == 3)) {
                throw new System.Exception(StringTable.Get(-1452976644));
            }
        } catch (System.Exception ex) {
            // The check failure thrown above is caught here too, so its message is what ends up in
            // lastError.
            Logger.Write(ex.Message, 1);
            lastError = ex.Message;
            throw new System.Exception(StringTable.Get(-1452518292));
        }
        // Reached only when no exception was thrown.
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
