public sealed class AdapterProtocol : EcuProtocolBase {
    protected override void aep() {
        try {
            this.yc = new System.IO.Ports.SerialPort(PortSettings.ana(), PortSettings.ckd(), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            yc.WriteBufferSize = 2;
            yc.ReceivedBytesThreshold = 1000;
            yc.Handshake = System.IO.Ports.Handshake.None;
            yc.NewLine = StringTable.arr(-1453020246);
            yc.Open();
            Logger.bwd(StringTable.arr(-1453020271), 1);
            Logger.bwd(StringTable.arr(-1452976941), 1);
            // When PortSettings.ckg() is true, both the reset timeout and the command timeout are
            // longer: 5 s and 2 s instead of 3 s and 1 s.
            if (!PortSettings.ckg()) {
                yc.ReadTimeout = 3000;
            } else {
                yc.ReadTimeout = 5000;
            }

            aeo(StringTable.arr(-1452518340));
            Logger.bwd(StringTable.arr(-1452976948), 1);
            string resetResponse = cji();
            if (!resetResponse.Contains(StringTable.arr(-1452976984))) {
                Logger.bwd(StringTable.arr(-1452977004), 1);
            }

            if (!PortSettings.ckg()) {
                yc.ReadTimeout = 1000;
            } else {
                yc.ReadTimeout = 2000;
            }

            cjj(StringTable.arr(-1452976777));
            cjj(StringTable.arr(-1452976772));
            cjj(StringTable.arr(-1452977461));
            cjj(StringTable.arr(-1452977482));
            cjj(StringTable.arr(-1452976837));
            cjj(StringTable.arr(-1452976818));
            cjj(StringTable.arr(-1452977502));
            cjj(StringTable.arr(-1452977492) + ByteFormatter.cfj(xg) + StringTable.arr(-1452517878));
            string reply = cjj(StringTable.arr(-1452977506));
            // The last setup reply must contain the acknowledgement text, otherwise setup fails.
            // Every error is stored in xw and rethrown under the shared port-failure message.
            if (!reply.Contains(StringTable.arr(-1452517525))) {
                throw new System.Exception(StringTable.arr(-1452976644));
            }

        } catch (System.Exception ex) {
            Logger.bwd(ex.Message, 1);
            xw = ex.Message;
            throw new System.Exception(StringTable.arr(-1452518292));
        }

        Logger.bwd(StringTable.arr(-1453020683), 1);
    }
}
