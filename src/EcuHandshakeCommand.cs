using System;
using System.IO.Ports;

/// <summary>
/// Runs the adapter setup, then checks the handshake answer returned by aah.
/// </summary>
public sealed class EcuHandshakeCommand : EcuTransportBase
{
    protected override void Execute()
    {
        try
        {
            yc = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            yc.WriteBufferSize = 2;
            yc.ReceivedBytesThreshold = 1000;
            // The read buffer is capped at 1000 bytes, matching the threshold.
            yc.ReadBufferSize = 1000;
            yc.Handshake = Handshake.None;
            yc.NewLine = StringTable.Get(-1453020246);
            yc.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);
            // UseLongTimeouts selects a 6 s or 3 s timeout for the first reset.
            if (PortSettings.UseLongTimeouts())
            {
                yc.ReadTimeout = 6000;
            }
            else
            {
                yc.ReadTimeout = 3000;
            }

            aae(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            string response = ciu();
            // A missing marker is only logged, and setup continues anyway.
            if (!response.Contains(StringTable.Get(-1452976984)))
            {
                Logger.Write(StringTable.Get(-1452977004), 1);
            }

            civ(StringTable.Get(-1452873774));
            civ(StringTable.Get(-1453020957));
            civ(StringTable.Get(-1453020975));
            civ(StringTable.Get(-1453020988));
            // A second reset follows the first four commands, so the later settings start from a
            // freshly reset adapter.
            aae(StringTable.Get(-1452518340));
            ciu();
            yc.ReadTimeout = 2000;
            civ(StringTable.Get(-1452976777));
            civ(StringTable.Get(-1452976772));
            civ(StringTable.Get(-1452976791));
            civ(StringTable.Get(-1452976818));
            civ(StringTable.Get(-1452976830));
            civ(StringTable.Get(-1452976837));
            civ(StringTable.Get(-1452518529));
            civ(StringTable.Get(-1452976711));
            civ(StringTable.Get(-1452976732) + xm);
            civ(StringTable.Get(-1452976745));
            civ(StringTable.Get(-1452518404));
            // The last command sent is kept in zc.
            zc = StringTable.Get(-1452517769);
            civ(zc);
            byte[] answer = aah(yy);
            // The answer must have at least 3 bytes, with byte 1 equal to 80 and byte 2 equal to
            // 129. The length test comes first so shorter answers cannot be indexed out of range.
            bool accepted = answer.Length >= 3 && answer[1] == 80 && answer[2] == 129;
            if (!accepted)
            {
                throw new Exception(StringTable.Get(-1452976644));
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            xw = ex.Message;
            throw new Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
