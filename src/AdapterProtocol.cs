public sealed class AdapterProtocol : EcuProtocolBase {
    protected override void aep() {
        try {
            this.yc = new System.IO.Ports.SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            yc.WriteBufferSize = 2;
            yc.ReceivedBytesThreshold = 1000;
            yc.Handshake = System.IO.Ports.Handshake.None;
            yc.NewLine = StringTable.Get(-1453020246);
            yc.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);
            // When PortSettings.UseLongTimeouts() is true, both the reset timeout and the command timeout are
            // longer: 5 s and 2 s instead of 3 s and 1 s.
            if (!PortSettings.UseLongTimeouts()) {
                yc.ReadTimeout = 3000;
            } else {
                yc.ReadTimeout = 5000;
            }

            aeo(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            string resetResponse = cji();
            if (!resetResponse.Contains(StringTable.Get(-1452976984))) {
                Logger.Write(StringTable.Get(-1452977004), 1);
            }

            if (!PortSettings.UseLongTimeouts()) {
                yc.ReadTimeout = 1000;
            } else {
                yc.ReadTimeout = 2000;
            }

            cjj(StringTable.Get(-1452976777));
            cjj(StringTable.Get(-1452976772));
            cjj(StringTable.Get(-1452977461));
            cjj(StringTable.Get(-1452977482));
            cjj(StringTable.Get(-1452976837));
            cjj(StringTable.Get(-1452976818));
            cjj(StringTable.Get(-1452977502));
            cjj(StringTable.Get(-1452977492) + ByteFormatter.ToHex(xg) + StringTable.Get(-1452517878));
            string reply = cjj(StringTable.Get(-1452977506));
            // The last setup reply must contain the acknowledgement text, otherwise setup fails.
            // Every error is stored in xw and rethrown under the shared port-failure message.
            if (!reply.Contains(StringTable.Get(-1452517525))) {
                throw new System.Exception(StringTable.Get(-1452976644));
            }

        } catch (System.Exception ex) {
            Logger.Write(ex.Message, 1);
            xw = ex.Message;
            throw new System.Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
