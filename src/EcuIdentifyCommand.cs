/*
 * After the opening reply passes, the order is: optional speed switch, a setup run that includes
 * unitAddress and a variant-dependent command, then a query for the identification. The link is
 * confirmed only if a check command comes back in its own reply, and only then is the
 * identification cleaned into identifier. Unlike the handshake command, an opening reply without
 * the expected text aborts the run. Every failure is logged and replaced by the same generic
 * exception, and lastError is not set here.
 */
using System;
using System.IO.Ports;
using System.Threading;

/// <summary>
/// Opens the adapter, checks its reset reply, can switch it to 250000 baud, sends setup commands,
/// and keeps the cleaned identification in identifier.
/// </summary>
public sealed class EcuIdentifyCommand : EcuCommandBase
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

            // For interface type 4 only, a command line is written with port.WriteLine and its
            // answer is read. The port's own BaudRate is then changed to 250000 while it stays
            // open.
            if (PortSettings.GetInterfaceType() == 4)
            {
                port.ReadTimeout = 100;
                port.WriteLine(StringTable.Get(-1452968825));
                // Bytes are read one at a time and each is cast to a char, until either of two
                // table strings appears or 20 characters are collected. If a byte does not arrive
                // within 100 ms, ReadByte throws TimeoutException, and the outer catch turns it
                // into the generic failure. If neither string ever appears, the loop stops after
                // the 20th character.
                string reply = string.Concat((char)port.ReadByte());
                while (!reply.Contains(StringTable.Get(-1452968591)) && !reply.Contains(StringTable.Get(-1452517825)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)port.ReadByte());
                }

                port.BaudRate = 250000;
                port.ReadTimeout = 80;
                // At the new speed, reading restarts with an 80 ms limit per byte and stops at the
                // port's NewLine string or at 20 characters.
                reply = string.Concat((char)port.ReadByte());
                while (!reply.Contains(StringTable.Get(-1452976169)) && reply.Length < 20)
                {
                    reply = string.Concat(reply, (char)port.ReadByte());
                }

                QueryText(string.Empty);
            }

            port.ReadTimeout = 3000;
            QueryText(StringTable.Get(-1452976777));
            QueryText(StringTable.Get(-1452976772));
            QueryText(StringTable.Get(-1452977616) + ByteFormatter.ToHex(unitAddress));
            QueryText(StringTable.Get(-1452874082));
            QueryText(StringTable.Get(-1452977420));
            // The variant value decides which of two setup commands is sent here, and also which check
            // command is used below.
            if (variant == StringTable.Get(-1452515469))
            {
                QueryText(StringTable.Get(-1452874102));
            }
            else
            {
                QueryText(StringTable.Get(-1452873858));
            }

            QueryText(StringTable.Get(-1452873876));
            QueryText(StringTable.Get(-1452873895));
            QueryText(StringTable.Get(-1452873914));
            Thread.Sleep(100);
            QueryText(StringTable.Get(-1452873933));
            // The identification reply is captured here, before the variant-specific commands and
            // the echo check, but it is cleaned only after that check passes.
            string identification = QueryText(StringTable.Get(-1452873927));
            string checkCommand = StringTable.Get(-1452873946);
            if (variant == StringTable.Get(-1452515469))
            {
                QueryText(StringTable.Get(-1452976327));
                QueryText(StringTable.Get(-1452976342));
                checkCommand = StringTable.Get(-1452976312);
            }

            Thread.Sleep(100);
            string echo = QueryText(checkCommand);
            // One table string is removed from the reply first, and the check command's full text
            // must still appear in what is left. Otherwise the run fails.
            if (!echo.Replace(StringTable.Get(-1452517520), string.Empty).Contains(checkCommand))
            {
                throw new Exception(StringTable.Get(-1452977428));
            }

            // Eight substrings are removed in turn, leaving only the payload in identifier.
            identifier = identification.Replace(StringTable.Get(-1452976380), string.Empty).Replace(StringTable.Get(-1452976141), string.Empty).Replace(StringTable.Get(-1452976134), string.Empty).Replace(StringTable.Get(-1452976159), string.Empty).Replace(StringTable.Get(-1452977635), string.Empty).Replace(StringTable.Get(-1452517558), string.Empty).Replace(StringTable.Get(-1452976169), string.Empty).Replace(StringTable.Get(-1452976161), string.Empty);
            try
            {
                // A FromHex then ToHex pass is made. If either fails, the catch keeps the cleaned text as it
                // is.
                identifier = ByteFormatter.ToHex(ByteFormatter.FromHex(identifier));
            }
            catch (Exception)
            {
            }

            // The identifier line is logged at level 2, while progress and errors use level 1.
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
