using System;
using System.IO.Ports;
using System.Threading;

/// <summary>
/// Setup then an echo check before identification, in the reverse order to the identify command.
/// </summary>
public sealed class EcuSecurityCommand : EcuCommandBase
{
    protected override void Execute()
    {
        try
        {
            yc = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            yc.WriteBufferSize = 2;
            yc.ReceivedBytesThreshold = 1000;
            yc.Handshake = Handshake.None;
            yc.NewLine = StringTable.Get(-1453020246);
            yc.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452873787), 1);
            yc.ReadTimeout = 5000;
            abu(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452873814), 1);
            string response = ciz();
            // A reset reply without the marker is only logged here.
            if (!response.Contains(StringTable.Get(-1452976984)))
            {
                Logger.Write(StringTable.Get(-1452873851), 1);
            }

            yc.ReadTimeout = 3000;
            cjb(StringTable.Get(-1452976777));
            cjb(StringTable.Get(-1452976772));
            cjb(StringTable.Get(-1452977538));
            cjb(StringTable.Get(-1452977558));
            cjb(StringTable.Get(-1452977574));
            cjb(StringTable.Get(-1452977596));
            cjb(StringTable.Get(-1452977616) + ByteFormatter.ToHex(xg));
            cjb(StringTable.Get(-1452976791));
            cjb(StringTable.Get(-1452874652));
            cjb(StringTable.Get(-1452977629));
            Thread.Sleep(100);
            cjb(StringTable.Get(-1452976430));
            string checkCommand = StringTable.Get(-1452874665);
            // The xl value adds two commands and changes which check command is used.
            if (xl == StringTable.Get(-1452515469))
            {
                cjb(StringTable.Get(-1452874660));
                cjb(StringTable.Get(-1452874673));
                checkCommand = StringTable.Get(-1452874696);
            }

            // The check command is sent twice. Only the second reply, after a 100 ms pause, is
            // tested.
            cjb(checkCommand);
            Thread.Sleep(100);
            string echo = cjb(checkCommand);
            if (!echo.Replace(StringTable.Get(-1452517520), string.Empty).Contains(checkCommand))
            {
                throw new Exception(StringTable.Get(-1452977428));
            }

            string identification = cjb(StringTable.Get(-1452976457));
            // The fifth substring removed here is different from the one used by the other
            // readers.
            xv = identification.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty).Replace(StringTable.Get(-1452976159), string.Empty).Replace(StringTable.Get(-1452976152), string.Empty).Replace(StringTable.Get(-1452517558), string.Empty).Replace(StringTable.Get(-1452976169), string.Empty).Replace(StringTable.Get(-1452976161), string.Empty);
            try
            {
                // If decoding fails, the cleaned text is kept.
                xv = ByteFormatter.ToHex(ByteFormatter.FromHex(xv));
            }
            catch (Exception)
            {
            }

            Logger.Write(StringTable.Get(-1452517487) + xv, 2);
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            throw new Exception(StringTable.Get(-1452518292));
        }

        Logger.Write(StringTable.Get(-1453020683), 1);
    }
}
