/*
 * Probes serial ports to find and identify a diagnostic interface by sending text commands and
 * reading prompt-terminated replies or single-byte echoes. Most probing methods build a SerialPort
 * at 8 data bits, no parity, one stop bit and no handshake, from either passed values or the
 * current PortSettings. They run a short exchange through SendCommand and ReadResponse or
 * ReadPromptResponse, log any exception instead of throwing it, and close the port in a finally
 * block. ScanPorts copies each configured slot into the current PortSettings before probing it, so
 * later calls that read the current settings use whatever slot it last tried. CheckDevice parses
 * an identification reply into labelled fields and stores derived values in Logger and
 * PortSettings. WMI queries look for USB serial adapters, and BuildPacket turns a command list
 * into a fixed-size block masked with a random key.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;
using System.Text;
using System.Threading;

/// <summary>
/// The diagdev class provides functions to access the vci (OBD controller) and diagnostic
/// ecu via the serial port
/// </summary>
public static class DeviceProbe2
{
    /// <summary>
    /// Uses the stored port and baud. It sends "250000" and needs a reply containing "opened" that
    /// ends in CR CR '&gt;'. It then sends "250000" again, discards bytes until byte 6 arrives, and
    /// answers with two ETX bytes. Every failure is only logged, and the method returns nothing, so
    /// a caller cannot tell success from failure.
    /// </summary>
    public static void ProbeDevice()
    {
        SerialPort serialPort = null;
        string text = string.Empty;
        try
        {
            Logger.Write("********Attempting pre Neutron connection**********", 1);
            // NewLine matters here because SendCommand ends each request with port.NewLine, so
            // every request in this method is terminated with CR LF.
            serialPort = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One)
            {
                WriteBufferSize = 2,
                ReceivedBytesThreshold = 1000,
                Handshake = Handshake.None,
                NewLine = "\r\n"
            };
            serialPort.Open();
            Logger.Write("TTY connection made", 1);
            // ReadResponse keeps reading byte by byte until it sees the CR CR '>' prompt. With
            // this timeout, a gap of 5000 ms between bytes raises TimeoutException, which lands in
            // the catch below.
            serialPort.ReadTimeout = 5000;
            DeviceProbe2.SendCommand(serialPort, "250000");
            text = DeviceProbe2.ReadResponse(serialPort);
            // A missing "opened" aborts the exchange before the second command. The exception is
            // logged by the catch, and the finally closes the port.
            if (!text.Contains("opened"))
            {
                Logger.Write("We don't know what mode the Neutron is in", 1);
                throw new Exception("We don't know what mode the Neutron is in");
            }
            DeviceProbe2.SendCommand(serialPort, "250000");
            // The shorter timeout bounds each ReadByte in the loop below. If byte 6 never arrives,
            // the loop ends only through a TimeoutException.
            serialPort.ReadTimeout = 500;
            byte b = 0;
            // Every byte other than 6 is read, logged in hex and dropped. Once byte 6 has been
            // read, the loop exits.
            while (b != 6)
            {
                b = (byte)serialPort.ReadByte();
                Logger.Write("Received = " + ByteFormatter.ToHex(b), 0);
            }
            serialPort.Write(new byte[]
            {
                3
            }, 0, 1);
            Logger.Write("Sent ETX", 0);
            serialPort.Write(new byte[]
            {
                3
            }, 0, 1);
            Logger.Write("Sent ETX", 0);
            Logger.Write("Connection point BC is now opened, ready for upload", 1);
        }
        catch (Exception ex)
        {
            // This catch handles open failures, timeouts and the "opened" check alike. Each one
            // produces a message line followed by a separator line.
            Logger.Write(ex.Message, 1);
            Logger.Write("********************************************************", 1);
        }
        finally
        {
            // The port is closed only if it was actually opened. A Close failure is logged, not
            // rethrown, and the two blank log lines separate this attempt from the next one.
            bool flag = serialPort != null && serialPort.IsOpen;
            if (flag)
            {
                try
                {
                    serialPort.Close();
                    Logger.Write("TTY connection closed", 1);
                }
                catch (Exception ex2)
                {
                    Logger.Write("Serial port Close() error: " + ex2.Message, 1);
                }
                Logger.Write("", 1);
                Logger.Write("", 1);
            }
        }
    }

    /// <summary>
    /// Passing string.Empty makes OpenPort use the stored port name and baud rate. The baud value
    /// of 0 is then never used.
    /// </summary>
    public static void OpenDefaultPort(bool skipWait)
    {
        DeviceProbe2.OpenPort(skipWait, string.Empty, 0);
    }

    /// <summary>
    /// An empty portName uses the stored port and baud, otherwise portName and baudRate. When
    /// skipWait is false the port stays open for 2000 ms after the command before it is closed.
    /// </summary>
    public static void OpenPort(bool skipWait, string portName, int baudRate)
    {
        SerialPort serialPort = null;
        try
        {
            Logger.Write("********Attempting pre Neutron connection**********", 1);
            if (portName != string.Empty)
            {
                serialPort = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
            }
            else
            {
                serialPort = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            }
            checked
            {
                serialPort.WriteBufferSize = 2;
                serialPort.ReceivedBytesThreshold = 1000;
                serialPort.Handshake = Handshake.None;
                serialPort.NewLine = "\r\n";
                serialPort.Open();
                Logger.Write("TTY connection made", 1);
                serialPort.ReadTimeout = 50;
                // Only the command is written; no reply is read in this method, so the 50 ms
                // ReadTimeout set above has no read to govern.
                DeviceProbe2.SendCommand(serialPort, "250000");
                if (!skipWait)
                {
                    Thread.Sleep(2000);
                }
                Logger.Write("Connection point BC is now opened, ready for upload", 1);
            }
        }
        catch (Exception ex)
        {
            Logger.Write(ex.Message, 1);
            Logger.Write("********************************************************", 1);
        }
        finally
        {
            bool flag = serialPort != null && serialPort.IsOpen;
            if (flag)
            {
                try
                {
                    serialPort.Close();
                    Logger.Write("TTY connection closed", 1);
                }
                catch (Exception ex2)
                {
                    Logger.Write("Serial port Close() error: " + ex2.Message, 1);
                }
                Logger.Write("", 1);
                Logger.Write("", 1);
            }
        }
    }

    /// <summary>
    /// The empty port name selects the stored settings in TestPort, so the 0 baud is ignored.
    /// </summary>
    public static bool TryOpenDefault()
    {
        return DeviceProbe2.TestPort(string.Empty, 0);
    }

    /// <summary>
    /// Returns true only when the port opens and the reply to "AT I" contains one of two identifier
    /// substrings. An open failure, a timeout or a reply without either substring all return false.
    /// </summary>
    public static bool TestPort(string portName, int baudRate)
    {
        SerialPort serialPort = null;
        bool present = false;
        string reply;
        try
        {
            Logger.Write("********Attempting connection to EDM***********", 1);
            // The inner try only covers construction and Open. Its catch rethrows, so an open
            // failure still reaches the outer catch, gets logged, and leaves present false.
            try
            {
                if (portName != string.Empty)
                {
                    serialPort = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
                }
                else
                {
                    serialPort = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
                }
                checked
                {
                    serialPort.WriteBufferSize = 2;
                    serialPort.ReceivedBytesThreshold = 1000;
                    serialPort.Handshake = Handshake.None;
                    serialPort.NewLine = "\r\n";
                    serialPort.Open();
                }
            }
            catch (Exception ex)
            {
                present = false;
                throw ex;
            }
            Logger.Write("TTY connection made", 1);
            // Interface type 5 gets 1000 ms per byte, and every other type gets 200 ms. This limit
            // applies to each byte read in ReadResponse, not to the whole reply.
            bool flag3 = PortSettings.GetInterfaceType() == 5;
            if (flag3)
            {
                serialPort.ReadTimeout = 1000;
            }
            else
            {
                serialPort.ReadTimeout = 200;
            }
            // SendCheckedCommand only logs a warning when "OK" is missing. The reply is still
            // returned, so the result is decided by the substring test alone.
            reply = DeviceProbe2.SendCheckedCommand(serialPort, "AT I");
            present = (reply.Contains("EDM") || reply.Contains("trueARM"));
            Logger.Write("Solution is connected : " + (present ? "YES" : "NO"), 1);
            // This line is logged whenever the reply was read, even when present is false.
            Logger.Write("Connection point BC is now opened, ready for upload", 1);
        }
        catch (Exception ex2)
        {
            Logger.Write(ex2.Message, 1);
            Logger.Write("********************************************************", 1);
        }
        finally
        {
            bool flag3 = serialPort != null && serialPort.IsOpen;
            if (flag3)
            {
                try
                {
                    serialPort.Close();
                    Logger.Write("TTY connection closed", 1);
                }
                catch (Exception ex3)
                {
                    Logger.Write("Serial port Close() error: " + ex3.Message, 1);
                }
                Logger.Write("", 1);
                Logger.Write("", 1);
            }
        }
        // present keeps its initial false whenever an exception is raised before the substring
        // test runs.
        return present;
    }

    /// <summary>
    /// Tries each of the four slots whose type is not 0, in order, and stops at the first one that
    /// passes. Because each slot is copied into the current interface type, port and baud before it
    /// is probed, those settings end up holding the working slot on success. On failure they hold
    /// the last slot tried.
    /// </summary>
    public static bool ScanPorts(string protocol)
    {
        SerialPort serialPort = null;
        bool found = false;
        // configCount counts the configs in use. With exactly one, the device-kind handshake below is
        // skipped and a found device is accepted directly.
        int configCount = 0;
        bool flag2;
        checked
        {
            // First pass: this only counts slots whose type is above zero. The count decides below
            // whether a located device needs the per-type handshake.
            for (int i = 0; i < 4; i++)
            {
                flag2 = PortSettings.GetSlotType(i) > 0;
                if (flag2)
                {
                    configCount++;
                }
            }
            for (int i = 0; i < 4; i++)
            {
                flag2 = PortSettings.GetSlotType(i) == 0;
                if (!flag2)
                {
                    // These three setters run before the try block. As a result, even a slot that
                    // fails leaves its values in the current settings.
                    PortSettings.SetInterfaceType(PortSettings.GetSlotType(i));
                    PortSettings.SetPortName(PortSettings.GetSlotPort(i));
                    PortSettings.SetBaudRate(PortSettings.GetSlotBaudRate(i));
                    try
                    {
                        Logger.Write("********Attempting connection to ECU using config #" + (i + 1), 0);
                        // InterfaceTypeNames is indexed directly by the slot type value.
                        Logger.Write("   Port mode             = " + PortSettings.InterfaceTypeNames[PortSettings.GetSlotType(i)], 0);
                        // A null result from DeviceBase2.Create becomes an exception. The
                        // exception is caught for this slot only, and the loop moves on to the
                        // next slot.
                        flag2 = (DeviceBase2.Create(protocol, string.Empty, 0, null, null, string.Empty) == null);
                        if (flag2)
                        {
                            throw new Exception("Unable to locate the DiagDevice.");
                        }
                        // When Logger.SimulationMode is set, the method returns true right after the device
                        // is located, without the handshake or the closing log lines.
                        flag2 = Logger.SimulationMode;
                        if (flag2)
                        {
                            bool result = true;
                            return result;
                        }
                        flag2 = (configCount == 1);
                        if (flag2)
                        {
                            found = true;
                        }
                        else
                        {
                            // A fresh port is opened from the slot's own values with a LF line
                            // ending. The type checks below then pick a handshake for the slot
                            // type.
                            serialPort = new SerialPort(PortSettings.GetSlotPort(i), PortSettings.GetSlotBaudRate(i), Parity.None, 8, StopBits.One);
                            serialPort.WriteBufferSize = 2;
                            serialPort.ReceivedBytesThreshold = 1000;
                            serialPort.Handshake = Handshake.None;
                            serialPort.NewLine = "\n";
                            serialPort.Open();
                            Logger.Write("TTY connection made", 0);
                            // Types 2, 3 and 7 send "AT I". If the first reply contains "OK", the
                            // command is repeated and the second reply is kept, and a failed
                            // second read gives an empty string. The first read is not wrapped, so
                            // a timeout there fails the slot through the outer catch. The kept
                            // text must contain "STN".
                            flag2 = (PortSettings.GetSlotType(i) == 2 || PortSettings.GetSlotType(i) == 3 || PortSettings.GetSlotType(i) == 7);
                            if (flag2)
                            {
                                serialPort.NewLine = "\n";
                                serialPort.ReadTimeout = 5000;
                                DeviceProbe2.SendCommand(serialPort, "AT I");
                                string text = DeviceProbe2.ReadResponse(serialPort);
                                flag2 = text.Contains("OK");
                                if (flag2)
                                {
                                    DeviceProbe2.SendCommand(serialPort, "AT I");
                                    try
                                    {
                                        text = DeviceProbe2.ReadResponse(serialPort);
                                    }
                                    catch (Exception ex)
                                    {
                                        text = string.Empty;
                                    }
                                }
                                flag2 = !text.Contains("STN");
                                if (flag2)
                                {
                                    throw new Exception("Serial connection with your ECU failed, can not communicate with DiagDevice, are you sure its a COPS aware device?");
                                }
                            }
                            else
                            {
                                // Type 6 follows the same two-step "AT I" exchange, but both reads
                                // are wrapped. A timeout therefore yields an empty string instead
                                // of failing the slot.
                                flag2 = (PortSettings.GetSlotType(i) == 6);
                                byte b;
                                if (flag2)
                                {
                                    serialPort.NewLine = "\n";
                                    serialPort.ReadTimeout = 5000;
                                    DeviceProbe2.SendCommand(serialPort, "AT I");
                                    string text = string.Empty;
                                    try
                                    {
                                        text = DeviceProbe2.ReadResponse(serialPort);
                                    }
                                    catch (Exception ex)
                                    {
                                        text = string.Empty;
                                    }
                                    flag2 = text.Contains("OK");
                                    if (flag2)
                                    {
                                        DeviceProbe2.SendCommand(serialPort, "AT I");
                                        try
                                        {
                                            text = DeviceProbe2.ReadResponse(serialPort);
                                        }
                                        catch (Exception ex)
                                        {
                                            text = string.Empty;
                                        }
                                    }
                                    // Empty text means neither read produced a reply. The device
                                    // is then tested with a single-byte echo instead of text. If
                                    // the first reply lacked "OK", text still holds that first
                                    // reply, so it is not empty.
                                    flag2 = (text == string.Empty);
                                    if (flag2)
                                    {
                                        // ReadExisting clears any stale input so that the byte
                                        // read next is the answer to the 0x01 just written. The
                                        // device must send back 0x01 within 50 ms.
                                        serialPort.ReadTimeout = 50;
                                        serialPort.ReadExisting();
                                        serialPort.Write(new byte[]
                                        {
                                            1
                                        }, 0, 1);
                                        b = (byte)serialPort.ReadByte();
                                        flag2 = (b != 1);
                                        if (flag2)
                                        {
                                            throw new Exception("Serial connection with your ECU failed, can not communicate with DiagDevice, are you sure its a COPS aware device?, we have received the following byte in error : " + ByteFormatter.ToHex(b) + ".");
                                        }
                                    }
                                    else
                                    {
                                        // A non-empty reply must contain the expected identifier
                                        // substring, or the slot is rejected.
                                        flag2 = text.Contains("OBDLink");
                                        if (!flag2)
                                        {
                                            throw new Exception("Serial connection with your ECU failed, can not communicate with DiagDevice, are you sure its a COPS aware device?");
                                        }
                                    }
                                }
                                else
                                {
                                    // Types 4 and 5 repeat the ProbeDevice exchange, using CR LF
                                    // and "250000". A first reply containing "opened" triggers a
                                    // second command, and a failed read gives an empty string.
                                    flag2 = (PortSettings.GetSlotType(i) == 4 || PortSettings.GetSlotType(i) == 5);
                                    if (flag2)
                                    {
                                        serialPort.NewLine = "\r\n";
                                        serialPort.ReadTimeout = 5000;
                                        DeviceProbe2.SendCommand(serialPort, "250000");
                                        string text = string.Empty;
                                        try
                                        {
                                            text = DeviceProbe2.ReadResponse(serialPort);
                                        }
                                        catch (Exception ex)
                                        {
                                            text = string.Empty;
                                        }
                                        flag2 = text.Contains("opened");
                                        if (flag2)
                                        {
                                            DeviceProbe2.SendCommand(serialPort, "250000");
                                            try
                                            {
                                                text = DeviceProbe2.ReadResponse(serialPort);
                                            }
                                            catch (Exception ex)
                                            {
                                                text = string.Empty;
                                            }
                                        }
                                        // As with type 6, an empty reply falls back to the 0x01
                                        // echo test, and a non-empty reply must contain the
                                        // expected identifier.
                                        flag2 = (text == string.Empty);
                                        if (flag2)
                                        {
                                            serialPort.ReadTimeout = 50;
                                            serialPort.ReadExisting();
                                            serialPort.Write(new byte[]
                                            {
                                                1
                                            }, 0, 1);
                                            b = (byte)serialPort.ReadByte();
                                            flag2 = (b != 1);
                                            if (flag2)
                                            {
                                                throw new Exception("Serial connection with your ECU failed, can not communicate with DiagDevice, are you sure its a COPS aware device?, we have received the following byte in error : " + ByteFormatter.ToHex(b) + ".");
                                            }
                                        }
                                        else
                                        {
                                            flag2 = text.Contains("trueARM");
                                            if (!flag2)
                                            {
                                                throw new Exception("Serial connection with your ECU failed, can not communicate with DiagDevice, are you sure its a COPS aware device?");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Type 1 has no text exchange. It writes 0x00 and requires
                                        // 0x00 back within 50 ms.
                                        flag2 = (PortSettings.GetSlotType(i) == 1);
                                        if (flag2)
                                        {
                                            serialPort.ReadTimeout = 50;
                                            serialPort.Write(new byte[]
                                            {
                                                0
                                            }, 0, 1);
                                            b = (byte)serialPort.ReadByte();
                                            flag2 = (b != 0);
                                            if (flag2)
                                            {
                                                throw new Exception("Serial connection with your ECU failed, can not communicate with DiagDevice, are you sure its a COPS aware device?, we have received the following byte in error : " + ByteFormatter.ToHex(b) + " expected 0x00.");
                                            }
                                        }
                                    }
                                }
                            }
                            // Execution reaches this line only after the chosen branch's checks
                            // pass. A nonzero type outside 1 to 7 matches no branch and is
                            // accepted with no exchange at all.
                            found = true;
                            Logger.Write("Connection point BC is now opened, ready for upload", 0);
                        }
                    }
                    catch (Exception ex2)
                    {
                        // A failed slot is logged at level 0, and the loop then continues with the
                        // next slot.
                        Logger.Write(ex2.Message, 0);
                        Logger.Write("********************************************************", 0);
                    }
                    finally
                    {
                        flag2 = (serialPort != null && serialPort.IsOpen);
                        if (flag2)
                        {
                            try
                            {
                                serialPort.Close();
                                Logger.Write("TTY connection closed", 0);
                            }
                            catch (Exception ex3)
                            {
                                Logger.Write("Serial port Close() error: " + ex3.Message, 0);
                            }
                            Logger.Write("", 0);
                            Logger.Write("", 0);
                        }
                    }
                    // Stops at the first working slot, which leaves the current settings pointing
                    // at that slot.
                    flag2 = found;
                    if (flag2)
                    {
                        break;
                    }
                }
            }
            Logger.Write("Autoselect finished.", 0);
            Logger.Write(Logger.buo, 0);
            flag2 = found;
            if (flag2)
            {
                // The name printed here comes from the current interface type, which ScanPorts set
                // to the type of the working slot.
                Logger.Write("Taking the working device setting of : " + PortSettings.InterfaceTypeNames[PortSettings.GetInterfaceType()], 0);
            }
            else
            {
                Logger.Write("No device connected.", 0);
            }
            Logger.Write("Autoselect finished.", 0);
            return found;
        }
    }

    /// <summary>
    /// Runs CheckDevice with PrimaryTag, which takes the full-response path and also reads "ATRV".
    /// </summary>
    public static bool CheckPrimary()
    {
        return DeviceProbe2.CheckDevice(DeviceProbe2.PrimaryTag);
    }

    /// <summary>
    /// Runs CheckDevice with SecondaryTag, which takes the short-prompt path and skips the "ATRV"
    /// query.
    /// </summary>
    public static bool CheckSecondary()
    {
        return DeviceProbe2.CheckDevice(DeviceProbe2.SecondaryTag);
    }

    /// <summary>
    /// Sends "ECUPassThrough 1 " followed by req on the stored port. If that first attempt throws,
    /// it waits 2800 ms and tries once more. It returns false only when both attempts fail.
    /// Otherwise it parses the identification reply, stores the solution name and device data, and
    /// returns true.
    /// </summary>
    public static bool CheckDevice(string req)
    {
        Exception ex = null;
        SerialPort serialPort = null;
        string text = string.Empty;
        string text2 = string.Empty;
        // The result of PortSettings.cka() is only used as the prefix of the device-data string
        // built further down.
        string str = PortSettings.cka();
        bool flag = false;
        bool flag2;
        try
        {
            Logger.Write("Attempting to query the DiagDevice with request : ", 1);
            try
            {
                serialPort = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
                checked
                {
                    serialPort.WriteBufferSize = 2;
                    serialPort.ReceivedBytesThreshold = 1000;
                    serialPort.Handshake = Handshake.None;
                    serialPort.NewLine = "\r\n";
                    serialPort.Open();
                }
            }
            catch (Exception ex2)
            {
                ex = ex2;
                throw ex;
            }
            Logger.Write("TTY connection made", 1);
            serialPort.ReadTimeout = 1000;
            // For SecondaryTag the reply may end at a single CR '>', and no "ATRV" query follows.
            // In that case text2 stays empty until it is replaced further down.
            flag2 = (req == DeviceProbe2.SecondaryTag);
            if (flag2)
            {
                DeviceProbe2.SendCommand(serialPort, "ECUPassThrough 1 " + req);
                text = DeviceProbe2.ReadPromptResponse(serialPort);
            }
            else
            {
                DeviceProbe2.SendCommand(serialPort, "ECUPassThrough 1 " + req);
                text = DeviceProbe2.ReadResponse(serialPort);
                text2 = DeviceProbe2.SendCheckedCommand(serialPort, "ATRV");
            }
        }
        catch (Exception ex3)
        {
            Logger.Write(ex3.Message, 1);
            Logger.Write("********************************************************", 1);
            // This flag records the failure and triggers exactly one retry below.
            flag = true;
        }
        finally
        {
            flag2 = (serialPort != null && serialPort.IsOpen);
            if (flag2)
            {
                try
                {
                    serialPort.Close();
                    Logger.Write("TTY connection closed", 1);
                }
                catch (Exception ex4)
                {
                    Logger.Write("Serial port Close() error: " + ex4.Message, 1);
                }
            }
        }
        // The retry repeats the same open and query steps after a 2800 ms pause. If it fails too,
        // flag stays true and the method returns false.
        flag2 = flag;
        if (flag2)
        {
            Thread.Sleep(2800);
            flag = false;
            try
            {
                Logger.Write("Attempting to query the DiagDevice with request : ", 1);
                try
                {
                    serialPort = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
                    serialPort.WriteBufferSize = 2;
                    serialPort.ReceivedBytesThreshold = 1000;
                    serialPort.Handshake = Handshake.None;
                    serialPort.NewLine = "\r\n";
                    serialPort.Open();
                }
                catch (Exception ex5)
                {
                    ex = ex5;
                    throw ex;
                }
                Logger.Write("TTY connection made", 1);
                serialPort.ReadTimeout = 1000;
                flag2 = (req == DeviceProbe2.SecondaryTag);
                if (flag2)
                {
                    DeviceProbe2.SendCommand(serialPort, "ECUPassThrough 1 " + req);
                    text = DeviceProbe2.ReadPromptResponse(serialPort);
                }
                else
                {
                    DeviceProbe2.SendCommand(serialPort, "ECUPassThrough 1 " + req);
                    text = DeviceProbe2.ReadResponse(serialPort);
                    text2 = DeviceProbe2.SendCheckedCommand(serialPort, "ATRV");
                }
            }
            catch (Exception ex6)
            {
                Logger.Write(ex6.Message, 1);
                Logger.Write("********************************************************", 1);
                flag = true;
            }
            finally
            {
                flag2 = (serialPort != null && serialPort.IsOpen);
                if (flag2)
                {
                    try
                    {
                        serialPort.Close();
                        Logger.Write("TTY connection closed", 1);
                    }
                    catch (Exception ex7)
                    {
                        Logger.Write("Serial port Close() error: " + ex7.Message, 1);
                    }
                }
            }
        }
        flag2 = flag;
        bool result;
        if (flag2)
        {
            result = false;
        }
        else
        {
            int i = 0;
            int num = 0;
            int num2 = 0;
            string text3 = string.Empty;
            string text4 = string.Empty;
            string[] array = new string[]
            {
                    "DiagDevice - HW ver : ",
                    "DiagDevice - SW ver : ",
                    "Solution : ",
                    "Copyright : ",
                    "Company : ",
                    "Web : ",
                    "ECU connected is "
            };
            // A reply of 5 characters or fewer is not parsed. The array then keeps its label
            // strings, so SolutionName becomes the literal "Solution : ".
            flag2 = (text.Length > 5);
            if (flag2)
            {
                // Splits the reply at each CR and trims CR, LF and spaces from each segment. A
                // segment that starts with a label replaces that array slot with the text after
                // the label, so "Solution : X" sets index 2 to "X". The text after the last CR,
                // such as the '>' prompt, is never parsed.
                do
                {
                    num2 = text.IndexOf('\r', i);
                    flag2 = (num2 > 0);
                    if (flag2)
                    {
                        text3 = text.Substring(i, num2 - i).Trim(DeviceProbe2.TrimChars);
                        checked
                        {
                            for (int j = 0; j < array.Length; j++)
                            {
                                flag2 = text3.StartsWith(array[j]);
                                if (flag2)
                                {
                                    array[j] = text3.Substring(array[j].Length);
                                    break;
                                }
                            }
                        }
                    }
                    // Moves past the CR just found. The loop condition then continues only while
                    // another CR lies ahead.
                    i = checked(num2 + 1);
                }
                while (text.IndexOf('\r', i) > -1);
                checked
                {
                    // Logs all seven entries. Each one is either the parsed value or, if its line
                    // was missing, the unchanged label.
                    for (int k = 0; k < array.Length; k++)
                    {
                        Logger.Write(array[k], 1);
                    }
                }
            }
            Logger.SolutionName = array[2];
            // Removes the echoed command and the prompt, then trims the rest. For example,
            // "ATRV\r12.3V\r\r>" becomes "\r12.3V" and then "12.3V".
            text2 = text2.Replace("ATRV", string.Empty).Replace("\r\r>", string.Empty);
            text2 = text2.Trim(DeviceProbe2.TrimChars);
            flag2 = (req == DeviceProbe2.SecondaryTag);
            if (flag2)
            {
                text2 = "AT IPH " + Logger.SolutionName;
            }
            // The combined string is hex-encoded with ByteFormatter.ToUnicodeHex and kept in
            // Logger.DeviceDataHex.
            string text5 = str + " - DevData=" + text2;
            Logger.DeviceDataHex = ByteFormatter.ToUnicodeHex(text5);
            // If the ECU line does not contain req, including when that line was never found and
            // still holds its label, the method pauses 2000 ms. It still returns true afterwards.
            flag2 = !array[6].Contains(req);
            if (flag2)
            {
                Thread.Sleep(2000);
            }
            PortSettings.SetDeviceData(text2);
            Logger.Write("Connection point BC is now opened, ready for upload", 1);
            Logger.Write("", 1);
            Logger.Write("", 1);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Returns true as soon as any Plug and Play entity has both "USB" and "Serial" in its name or
    /// caption. Entities without a name or caption are passed over. A WMI failure lands in the catch
    /// and also yields true after 300 ms.
    /// </summary>
    public static bool FindMatchingDevice()
    {
        bool result = false;
        try
        {
            checked
            {
                // The using blocks dispose the searcher, the collection and the enumerator even
                // when the loop exits early through break.
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity"))
                {
                    using (ManagementObjectCollection obj = managementObjectSearcher.Get())
                    {
                        using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = obj.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                ManagementBaseObject managementObject = enumerator.Current;
                                string text = (string)managementObject.GetPropertyValue("Name");
                                string text2 = (string)managementObject.GetPropertyValue("Caption");
                                // Name is tested before Caption, and a match on either one ends
                                // the search.
                                bool flag = text != null && text.Contains("USB") && text.Contains("Serial");
                                if (flag)
                                {
                                    result = true;
                                    break;
                                }
                                flag = (text2 != null && text2.Contains("USB") && text2.Contains("Serial"));
                                if (flag)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Thread.Sleep(300);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Finds the first Win32_SerialPort whose Caption contains both "USB" and "Serial". It then
    /// rewrites the slot table so that only slot 0 is used, with type 6, that port, and 115200
    /// baud. With one configured slot, ScanPorts accepts a located device without a handshake.
    /// </summary>
    public static void LoadPortSettings()
    {
        try
        {
            checked
            {
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort"))
                {
                    using (ManagementObjectCollection outParameters = managementObjectSearcher.Get())
                    {
                        using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = outParameters.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                ManagementBaseObject managementBaseObject = enumerator.Current;
                                string text = (string)managementBaseObject.GetPropertyValue("Name");
                                string text2 = (string)managementBaseObject.GetPropertyValue("Caption");
                                bool flag = text2 != null && text2.Contains("USB") && text2.Contains("Serial");
                                if (flag)
                                {
                                    // Counting down from 31 makes the longest number win. A name
                                    // holding "COM12" matches 12 before "COM1" could match. If no
                                    // number from 1 to 31 is found, the whole Name string is kept
                                    // as the port.
                                    for (int i = 31; i > 0; i--)
                                    {
                                        bool flag2 = text.Contains("COM" + i);
                                        if (flag2)
                                        {
                                            text = "COM" + i;
                                            break;
                                        }
                                    }
                                    // Slots 1 to 3 are set to type 0, so ScanPorts skips them and
                                    // counts exactly one configured slot.
                                    PortSettings.SetSlotType(0, 6);
                                    PortSettings.SetSlotType(1, 0);
                                    PortSettings.SetSlotType(2, 0);
                                    PortSettings.SetSlotType(3, 0);
                                    PortSettings.SetSlotPort(0, text);
                                    PortSettings.SetSlotBaudRate(0, 115200);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Layout: a 4-byte header, then each request as ASCII followed by a 0 byte, then zero padding
    /// up to 1984 bytes. Byte 0 is then overwritten with the byte sum, the block is masked with a
    /// fresh 64-byte key, and the output is the key followed by the masked block, 2048 bytes when
    /// the content fits.
    /// </summary>
    public static List<byte> BuildPacket(List<string> reqs)
    {
        byte[] key = DeviceProbe2.CreateRandomKey();
        List<byte> packet = new List<byte>();
        packet.Add(0);
        packet.Add(205);
        packet.Add(2);
        packet.Add(0);
        for (int i = 0; i < reqs.Count; i++)
        {
            packet.AddRange(Encoding.ASCII.GetBytes(reqs[i]));
            packet.Add(0);
        }
        // The logged number is the byte count so far: 4 header bytes plus, for each request, its
        // length plus one.
        Logger.Write("Num OBD commands in request was  : " + packet.Count, 0);
        while (packet.Count < 1984)
        {
            packet.Add(0);
        }
        // Byte addition wraps modulo 256. Byte 0 is still 0 while the sum is taken, so the
        // checksum equals (205 + 2 + all request bytes) mod 256.
        byte checksum = 0;
        for (int i = 0; i < packet.Count; i++)
        {
            checksum += packet[i];
        }
        packet[0] = checksum;
        // Content longer than 1984 bytes gets no padding, so the masked block, and with it the
        // packet, grows past 2048 bytes.
        byte[] body = packet.ToArray();
        ByteFormatter.XorWithKey(ref body, key);
        packet.Clear();
        packet.AddRange(key);
        packet.AddRange(body);
        return packet;
    }

    /// <summary>
    /// Returns a new list of eight command strings on each call. Only the first embeds ipaddress,
    /// and it ends in CR LF, while the others end in CR alone.
    /// </summary>
    public static List<string> BuildCommandList(string ipaddress)
    {
        return new List<string>
            {
                "AT IP " + ipaddress + "\r\n",
                "AT IPH 1010101010101010\r",
                "AT BPB\r",
                "ECUBaudRate 50 7 1 41 12 5 41 1 42 12 5 42 1 44 12 5 44 1 60 12 5 60 2 68 12 5 243\r",
                "ECUBaudRate 50 2 1 41 12 5 41 2 42 12 5 44 2 60 12 5 60 2 68 12 5 243\r",
                "ECUInterByteSpacing 100\r",
                "ECUBaudRate 50 1 1 41 12 5 41\r",
                "ATV?\r"
            };
    }

    /// <summary>
    /// Builds a new Random for each key. The upper bound of Random.Next is exclusive, so every key
    /// byte falls in 0 to 254.
    /// </summary>
    private static byte[] CreateRandomKey()
    {
        byte[] key = new byte[64];
        Random random = new Random();
        checked
        {
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = (byte)random.Next(0, 255);
            }
            return key;
        }
    }

    /// <summary>
    /// Writes the request one character at a time and then port.NewLine. The line ending therefore
    /// depends on how the caller configured the port.
    /// </summary>
    private static void SendCommand(SerialPort port, string req)
    {
        Logger.Write("Sending request : " + req, 0);
        checked
        {
            for (int i = 0; i < req.Length; i++)
            {
                port.Write(req.Substring(i, 1));
            }
            port.Write(port.NewLine);
        }
    }

    /// <summary>
    /// Returns the reply whether or not it contains "OK". A missing "OK" only produces a warning in
    /// the log.
    /// </summary>
    private static string SendCheckedCommand(SerialPort port, string req)
    {
        DeviceProbe2.SendCommand(port, req);
        string text = DeviceProbe2.ReadResponse(port);
        bool flag = !text.Contains("OK");
        if (flag)
        {
            Logger.Write("WARNING " + req + " request did not return OK", 0);
        }
        return text;
    }

    /// <summary>
    /// Appends each byte as a char until the text ends with CR CR '&gt;'. There is no length limit,
    /// so only the prompt or a TimeoutException from ReadByte ends the loop. The exception
    /// propagates to the caller.
    /// </summary>
    private static string ReadResponse(SerialPort port)
    {
        string text = string.Empty;
        while (!text.EndsWith("\r\r>"))
        {
            text += (char)port.ReadByte();
        }
        Logger.Write("Response        = " + text, 0);
        return text;
    }

    /// <summary>
    /// Also stops at a single CR '&gt;', so any reply ending in CR followed by '&gt;' ends the
    /// read.
    /// </summary>
    private static string ReadPromptResponse(SerialPort port)
    {
        string text = string.Empty;
        while (!text.EndsWith("\r\r>") && !text.EndsWith("\r>"))
        {
            text += (char)port.ReadByte();
        }
        Logger.Write("Response        = " + text, 0);
        return text;
    }

    /// <summary>
    /// CheckDevice sends this after "ECUPassThrough 1 " and also looks for it in the parsed ECU
    /// line.
    /// </summary>
    public static string PrimaryTag = "ECUPassThrough 2 07E8 07 49 02";

    /// <summary>
    /// CheckDevice compares req to this value to choose the short-prompt path without "ATRV". It
    /// also checks for this value in the ECU line.
    /// </summary>
    public static string SecondaryTag = "ATRV";

    /// <summary>
    /// These characters are trimmed from each parsed reply segment and from the "ATRV" reply.
    /// </summary>
    private static char[] TrimChars = new char[]
    {
            '\r',
            '\n',
            ' '
    };
}
