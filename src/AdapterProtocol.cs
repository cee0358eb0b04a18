/// <summary>
/// Opens and configures the serial adapter for an EcuProtocolBase session. It opens the port with
/// settings from PortSettings, resets the adapter, then sends a fixed list of setup commands that
/// includes one carrying the unit address, and checks the last reply. Any failure is logged, kept
/// in lastError and turned into the shared port-failure exception, so callers see only that one
/// message.
/// </summary>
public sealed class AdapterProtocol : EcuProtocolBase {
    protected override void SetUpAdapter() {
        try {
            this.port = new System.IO.Ports.SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            port.Handshake = System.IO.Ports.Handshake.None;
            port.NewLine = StringTable.Get(-1453020246);
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);
            // When PortSettings.UseLongTimeouts() is true, both the reset timeout and the command timeout are
            // longer: 5 s and 2 s instead of 3 s and 1 s.
            if (!PortSettings.UseLongTimeouts()) {
                port.ReadTimeout = 3000;
            } else {
                port.ReadTimeout = 5000;
            }

            // The reset uses the longer first timeout. A reply without the expected text is only
            // logged, not treated as a failure.
            SendLineText(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            string resetResponse = ReadReplyText();
            if (!resetResponse.Contains(StringTable.Get(-1452976984))) {
                Logger.Write(StringTable.Get(-1452977004), 1);
            }

            if (!PortSettings.UseLongTimeouts()) {
                port.ReadTimeout = 1000;
            } else {
                port.ReadTimeout = 2000;
            }

            // Each QueryText call sends one setup line and waits for its reply under the shorter
            // command timeout.
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452977461));
            QueryText(StringTable.Get(-1452977482));
            QueryText(StringTable.Get(-1452976837));
            QueryText(StringTable.Get(-1452976818));
            QueryText(StringTable.Get(-1452977502));
            // The unit address goes out as hex text between two fixed strings.
            QueryText(StringTable.Get(-1452977492) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
            string reply = QueryText(StringTable.Get(-1452977506));
            // The last setup reply must contain the acknowledgement text, otherwise setup fails.
            // Every error is stored in lastError and rethrown under the shared port-failure message.
            if (!reply.Contains(StringTable.Get(-1452517525))) {
                throw new System.Exception(StringTable.Get(-1452976644));
            }

        } catch (System.Exception ex) {
            Logger.Write(ex.Message, 1);
            lastError = ex.Message;
            throw new System.Exception(StringTable.Get(-1452518292));
        }

        // Reached only when every step above succeeded, since the catch always rethrows.
        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
