/*
 * Runs a diagnostic session with one unit through a serial adapter that takes text commands and
 * answers in hex text. Connect configures the adapter, sets the unit address, opens a session and
 * reads the identification entries. Unless the run is one-shot, it then starts two threads that
 * share the port: doRead polls selected live entries and fault codes every cycle, and atPresent
 * sends a keep-alive after a quiet period. Every binary request goes through writePort(byte[]).
 * That method takes the port through portBusy, retries, and calls writeBinary, which splits the
 * request into blocks and parses the hex reply into a length-prefixed byte array. Disconnect sets
 * stopRequested, waits for the port to be free and closes it, and simulation mode uses fixed byte
 * arrays in place of port traffic.
 */
using System; 
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;

public sealed class SerialDeviceSession2 : DeviceBase
{
   private string responseText;
   /// <summary>
   /// Milliseconds without traffic before atPresent sends testerPresentCommand. It is measured
   /// against lastTransfer, which every exchange refreshes.
   /// </summary>
   private int presentTimeout;
   private byte[] testerPresentCommand;
   private byte[] sessionRequest;
   /// <summary>
   /// ReadChannelList returns this in simulation mode instead of asking the unit. InitializeFrames
   /// replaces it with a reply that has only a header, so later reads find no codes.
   /// </summary>
   private byte[] simulatedCodesReply;
   private byte[] readCodesCommand;
   private byte[] clearCodesCommand;

   /// <summary>
   /// Requests are [payload length, payload...]: session 0x10 0x03 (reply 0x50 0x03), tester
   /// present 0x3E 0x00 (reply 0x7E) after 2 s without traffic, read DTCs 0x19 0x02 with the
   /// test-failed and confirmed status bits (reply 0x59), clear all DTCs 0x14 FF FF FF (reply 0x54).
   /// The simulated DTC reply holds three records.
   /// </summary>
   public SerialDeviceSession2(byte address, List<DeviceEntry> entries, List<DeviceEntry> pollEntries)
   {
      // The address is sent to the adapter as hex during Connect. The identification entries are
      // read once per connect, and the poll entries are read on every doRead cycle.
      unitAddress = address;
      identificationEntries = entries;
      liveEntries = pollEntries;
      presentTimeout = 2000;
      // Element 0 of each request is the payload length. writeBinary drops it for short requests
      // and places it in the first block of long ones.
      sessionRequest = new byte[] { 0x02, 0x10, 0x03 };
      testerPresentCommand = new byte[] { 0x02, 0x3E, 0x00 };
      readCodesCommand = new byte[] { 0x03, 0x19, 0x02, 0x09 };
      simulatedCodesReply = new byte[] { 0x0F, 0x59, 0x02, 0xCF, 0x01, 0x15, 0x11, 0x09, 0x41, 0x23, 0x13, 0x08, 0x96, 0x01, 0x16, 0x89 };
      clearCodesCommand = new byte[] { 0x04, 0x14, 0xFF, 0xFF, 0xFF };
   }

   /// <summary>
   /// Opens and configures the adapter, starts the keep-alive and reading threads unless oneShot,
   /// and reads the identification entries. Failures end in EndSession. Its argument is false
   /// for a user cancel or a port setup error, and true for any other error.
   /// </summary>
   public override void Connect(CancelToken token, bool oneShot)
   {
      // Every exception below ends in the outer catch. That catch compares the message text to
      // choose the lastError text and the EndSession argument.
      try
      {
         // The short pause can be cancelled. It checks the token five times, 100 ms apart, about
         // 0.5 s in total.
         if (!oneShot)
         {
            for (int z = 0; z < 5; z++)
            {
               if (token != null && token.IsCancelled())
               {
                  // The outer catch looks for this exact message and then stores the cancel text
                  // in lastError.
                  throw new Exception(StringTable.Get(-1452517599));
               }

               Thread.Sleep(100); // Just wait a little bit
            }
         }

         // In simulation no port is opened. Identification comes from fixed replies and only the
         // poll thread starts, because atPresent would stop at once without an open port.
         if (Logger.SimulationMode)
         {
            // The replies are used by position: identification entry n decodes reply n.
            byte[][] simulatedResponses = new byte[][] {
               new byte[] {0x08, 0x62, 0xF1, 0xA5, 0x7C, 0x86, 0x4F, 0xFF, 0xFF},  
               new byte[] {0x0D, 0x5A, 0x91, 0x35, 0x35, 0x31, 0x38, 0x38, 0x32, 0x31, 0x34, 0x20, 0x20, 0x20},
               new byte[] {0x0D, 0x5A, 0x92, 0x30, 0x32, 0x38, 0x31, 0x30, 0x31, 0x31, 0x34, 0x32, 0x31, 0x20},
               new byte[] {0x03, 0x5A, 0x93, 0x00},
               new byte[] {0x0D, 0x5A, 0x94, 0x31, 0x30, 0x33, 0x37, 0x33, 0x36, 0x37, 0x37, 0x39, 0x30, 0x20},
               new byte[] {0x04, 0x5A, 0x95, 0xA0, 0x44},
               new byte[] {0x06, 0x5A, 0x99, 0x20, 0x03, 0x07, 0x13},
               new byte[] {0x06, 0x5A, 0x99, 0x20, 0x03, 0x07, 0x13} };

            Thread.Sleep(2000);
            Logger.Write(StringTable.Get(-1452517585), 1);

            int responseIndex = 0;
            foreach (DeviceEntry entry in identificationEntries)
            {
               string buffer = string.Empty;

               // Entries beyond the array's eight replies reuse reply 0. With ten entries, for
               // example, entries 8 and 9 both decode reply 0.
               if (responseIndex < simulatedResponses.Length)
               {
                  buffer = DecodePayload(simulatedResponses[responseIndex], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra);
               }
               else
               {
                  buffer = DecodePayload(simulatedResponses[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra);
               }
               entry.SetTooltip(buffer);

               // The entry whose Index is 1770 supplies the identifier field.
               if (entry.Index == 1770)
               {
                  identifier = buffer;
               }

               responseIndex++;
            }

            // stopRequested is cleared before the thread starts, so the doRead loop does not end
            // on its first check.
            stopRequested = false;
            connected = true;
            Thread pollThread = new Thread(doRead);
            pollThread.Priority = ThreadPriority.Highest;
            pollThread.Start();

            OnConnected();

            // The branch ends by throwing after OnConnected. The outer catch then logs the message
            // and calls EndSession(true), so the real port setup below never runs in simulation.
            throw new Exception(StringTable.Get(-1452517394));
         }

         // Any failure while setting up the port is logged and kept in lastError, then thrown
         // again under one fixed message. The outer catch recognises that message.
         try
         {
            // Open serial port
            this.port = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            port.WriteBufferSize = 2;
            port.ReceivedBytesThreshold = 1000;
            // No flow control
            port.Handshake = Handshake.None;
            // writePortBinary appends NewLine after every command it writes.
            port.NewLine = StringTable.Get(-1453020246);
            // Open port for reading
            port.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);

            // Interface type 3 gets longer read timeouts: 5000 ms instead of 3000 during setup,
            // and 2000 ms instead of 1500 afterwards. readPort depends on them, because ReadByte
            // throws TimeoutException once the timeout passes with no data.
            if (PortSettings.GetInterfaceType() == 3)
            {
               this.port.ReadTimeout = 5000;
            }
            else
            {
               this.port.ReadTimeout = 3000;
            }
            // This first command is written and read in separate steps, so its reply can be
            // checked for a marker text. A missing marker is only logged and does not stop setup.
            writePortBinary(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            string response = readPort();
            if (!response.Contains(StringTable.Get(-1452976984)))
            {
               Logger.Write(StringTable.Get(-1452977004), 1);
            }
            // Without QuickInit, four more setup commands are sent and the first command is
            // repeated. Its reply is read but not checked.
            if (!Logger.QuickInit)
            {
               writePort(StringTable.Get(-1453021176));
               writePort(StringTable.Get(-1453020957));
               writePort(StringTable.Get(-1452976586));
               writePort(StringTable.Get(-1453020988));
               writePortBinary(StringTable.Get(-1452518340));
               response = readPort();
            }
            if (PortSettings.GetInterfaceType() == 3)
            {
               this.port.ReadTimeout = 2000;
            }
            else
            {
               this.port.ReadTimeout = 1500;
            }
            // writePort(string) sends each command and reads the reply. It retries once, on
            // interface type 3 only, when the reply lacks the acknowledgement text.
            writePort(StringTable.Get(-1452976777));
            writePort(StringTable.Get(-1452976772));
            writePort(StringTable.Get(-1452976791));

            // QuickInit picks a different command at this step.
            if (Logger.QuickInit)
            {
               writePort(StringTable.Get(-1452976810));
            }
            else
            {
               writePort(StringTable.Get(-1452976830));
            }

            writePort(StringTable.Get(-1452976837));
            writePort(StringTable.Get(-1452976864));
            // The unit address is sent both on its own and with a suffix. Both must come before
            // the first real request.
            writePort(StringTable.Get(-1452976878) + ByteFormatter.ToHex(unitAddress));
            writePort(StringTable.Get(-1452976889) + ByteFormatter.ToHex(unitAddress) + StringTable.Get(-1452517878));
            writePort(StringTable.Get(-1452518404));
            // The same QuickInit choice appears again here. The non-QuickInit command is also sent
            // by writeBinary before its last block and after a failed first block.
            if (!Logger.QuickInit)
            {
               writePort(StringTable.Get(-1452517734));
            }
            else
            {
               writePort(StringTable.Get(-1452976655));
            }
            // writePort returns an empty array when every attempt fails, so the Length check also
            // catches a unit that does not answer. Element 0 of the reply is its length byte.
            byte[] sessionReply = writePort(sessionRequest);
            if (sessionReply.Length < 3 || sessionReply[1] != 0x50 || sessionReply[2] != 0x03)
            {
               throw new Exception(StringTable.Get(-1452976644));
            }
         }
         catch (Exception ex)
         {
            Logger.Write(ex.Message, 1);
            lastError = ex.Message;
            throw new Exception(StringTable.Get(-1452518292));
         }
         Logger.Write(StringTable.Get(-1453020683), 1);

         // Cancellation is checked once more after port setup and before any thread starts.
         if (token != null && token.IsCancelled())
         {
            throw new Exception(StringTable.Get(-1452517599));
         }

         if (!oneShot)
         {
            Thread keepAliveThread = new Thread(atPresent);
            keepAliveThread.Priority = ThreadPriority.Highest;
            // stopRequested is cleared before either thread starts, so neither loop ends at once.
            stopRequested = false;
            keepAliveThread.Start();

            Thread pollThread = new Thread(doRead);
            pollThread.Priority = ThreadPriority.Highest;
            pollThread.Start();
         }

         // The threads are already running here. The identification requests still run one at a
         // time, because each goes through writePort and its portBusy claim.
         foreach (DeviceEntry entry in identificationEntries)
         {
            string value = ParseResponse(entry.Packets[0], entry.Key, entry.Rank, entry.Level, entry.Tags, entry.Extra);
            entry.SetTooltip(value);

            if (entry.Index == 1770)
            {
               identifier = value;
               Logger.Write(StringTable.Get(-1452517487) + value, 2);
            }
         }

         // Only in a one-shot run, the query entry's first packet is sent after a 200 ms pause,
         // and its raw reply is kept as hex.
         if (oneShot && queryEntry != null)
         {
            Thread.Sleep(200);
            byte[] reply = writePort(queryEntry.Packets[0]);
            queryReply = ByteFormatter.ToHex(reply);
         }

         // A one-shot run starts no threads and ends its session right after reading.
         if (oneShot)
         {
            EndSession(false);
         }
         else
         {
            // connected is set only for a session that keeps running.
            connected = true;
            OnConnected();
         }
      }
      catch (Exception ex)
      {
         // A user cancel gets its own lastError text. A port setup failure keeps the lastError
         // stored by the inner catch.
         if (ex.Message == StringTable.Get(-1452517599))
         {
            lastError = StringTable.Get(-1452517500);
         }
         Logger.Write(ex.Message, 2);
         Logger.Write(StringTable.Get(-1452518274), 1);
         // EndSession receives false only when the message is the one the port setup catch throws.
         // Every other message, a cancel included, passes true.
         EndSession(ex.Message != StringTable.Get(-1452518292));
      }
   }

   /// <summary>
   /// Running this again does nothing once stopRequested is set. In demo mode without force it only
   /// logs, so the demo threads keep running.
   /// </summary>
   public override void Disconnect(bool lostConnection, bool force)
   {
      if (stopRequested)
      {
         return;
      }

      // A suffix is added to the log line when the connection was lost.
      Logger.Write(StringTable.Get(-1452518316) + (lostConnection ? StringTable.Get(-1452518327) : string.Empty), 1);
      if (!Logger.SimulationMode || force)
      {
         stopRequested = true; // Stops the reading threads
         connected = false;
         // The pause lets the reader and keep-alive threads see stopRequested, and an exchange that
         // still holds the port is waited for before the port is closed.
         Thread.Sleep(500);
         // Disconnect does not claim portBusy itself. It only waits until the current holder
         // releases the port.
         while (portBusy)
         {
            Thread.Sleep(1);
         }
         if (this.port != null && this.port.IsOpen)
         {
            try
            {
               // The closing command goes through writePort(string). The finally block closes the
               // port even if that command throws, and the outer catch only logs the error.
               try
               {
                  writePort(StringTable.Get(-1452518358));
               }
               finally
               {
                  this.port.Close();
               }
               Logger.Write(StringTable.Get(-1452518377), 1);
            }
            catch (Exception ex)
            {
               Logger.Write(StringTable.Get(-1452518387) + ex.Message, 1);
            }
            Logger.Write(StringTable.Get(-1452518182), 1);
            Logger.Write(StringTable.Get(-1452517520), 1);
         }

         // OnFinished runs only on the path that stops the threads, which means outside simulation
         // or when force is set.
         OnFinished(force);
      }
   }

   /// <summary>
   /// Reply layout: element 2 is the report type, and entries start at element 4, four bytes
   /// each. The four bytes are two code bytes, a sub code and a status byte. Returns null when the
   /// reply is shorter than 3 bytes.
   /// </summary>
   public override List<LabelInfo> ReadChannelList()
   {
      List<LabelInfo> faults = new List<LabelInfo>();

      byte[] response;
      // In simulation the stored reply is used, and InitializeFrames may have replaced it with a
      // reply that has no records.
      if (Logger.SimulationMode)
      {
         response = this.simulatedCodesReply;
      }
      else
      {
         response = writePort(this.readCodesCommand);
      }

      // A failed exchange gives an empty array, so this method returns null. doRead treats null as
      // having no codes.
      if (response.Length < 3)
      {
         Logger.Write(StringTable.Get(-1452518234), 1);

         return null;
      }

      // Number of codes: the complete records after the status availability mask
      int dtcCount = (response.Length - 4) / 4;

      // Integer division counts only whole records. A 16-byte reply gives (16-4)/4 = 3 records, a
      // 4-byte header gives 0, and a 3-byte reply gives (3-4)/4 = 0 in C#. dtcCount alone keeps
      // index+3 inside the array.
      int index = 4;
      int parsed = 0;
      byte subCode = 0;
      while (parsed < dtcCount && index < (response.Length - 2))
      {
         LabelInfo fault = new LabelInfo();

         byte[] codeBytes = new byte[] { response[index], response[index + 1] };
         // Key is the hex of the two raw code bytes, with the text this class uses as a separator
         // removed.
         fault.Key = ByteFormatter.ToHex(codeBytes).Replace(StringTable.Get(-1452517520), string.Empty);
         
         // Level keeps the raw status byte. DescribeStatus and dtcStatus both read it, and the
         // status text below reads the same byte again.
         fault.Level = response[index + 3];

         subCode = response[index + 2];
         fault.Source = readableCodeDesc(subCode);

         fault.Target = DescribeStatus(fault.Level);

         fault.Owner = dtcStatus(fault.Level);

         string codeStatus = string.Empty;
         // The top two bits of the first code byte choose one of four prefixes. The label then
         // uses only the lower six bits. For 0x41 0x23, 0x41 & 0xC0 = 0x40 picks the second
         // prefix, and 0x41 & 0x3F = 0x01 gives the code 0123.
         if ((response[index] & 0xC0) == 0)
         {
            codeStatus += StringTable.Get(-1452518030);
         }
         else if ((response[index] & 0xC0) == 0x40)
         {
            codeStatus += StringTable.Get(-1452518022);
         }
         else if ((response[index] & 0xC0) == 0x80)
         {
            codeStatus += StringTable.Get(-1452518046);
         }
         else if ((response[index] & 0xC0) == 0xC0)
         {
            codeStatus += StringTable.Get(-1452518038);
         }

         // remove DTC flags in the byte for description of status
         fault.Label = codeStatus + ByteFormatter.ToHex(new byte[] { (byte)(response[index] & 0x3F), response[index + 1] }).Replace(StringTable.Get(-1452517520), string.Empty);

         // Extra info in status byte
         byte secondStatus = response[index + 3];

         // When bit 3 is set without bit 0, the first text is used, and bit 0 outranks it. The
         // same test is used in DescribeStatus.
         if ((secondStatus & 0x09) == 0x08)
         {
            fault.Description += Localizer.Translate(StringTable.Get(-1452518128)) + StringTable.Get(-1452517520);
         }
         else if ((secondStatus & 0x01) == 0x01)
         {
            fault.Description += Localizer.Translate(StringTable.Get(-1452518115)) + StringTable.Get(-1452517520);
         }

         // Bit 7 always adds exactly one of two texts, so Description never ends up empty. Each
         // text ends with the separator.
         if ((secondStatus & 0x80) == 0)
         {
            fault.Description += Localizer.Translate(StringTable.Get(-1452518134)) + StringTable.Get(-1452517520);
         }
         else
         {
            fault.Description += Localizer.Translate(StringTable.Get(-1452517897)) + StringTable.Get(-1452517520);
         }

         faults.Add(fault);

         // Next DTC entry
         index += 4;
         parsed++;
      }

      return faults;
   }

   private string readableCodeDesc(byte subCode)
   {
      // Sub codes 0x11 through 0x16 each map to their own translated text. Any other value returns
      // an empty string.
      string text = string.Empty;

      if (subCode == 0x11)
      {
         text = Localizer.Translate(StringTable.Get(-1452519092));
      }
      else if (subCode == 0x12)
      {
         text = Localizer.Translate(StringTable.Get(-1452519111));
      }
      else if (subCode == 0x13)
      {
         text = Localizer.Translate(StringTable.Get(-1452519130));
      }
      else if (subCode == 0x14)
      {
         text = Localizer.Translate(StringTable.Get(-1452519149));
      }
      else if (subCode == 0x15)
      {
         text = Localizer.Translate(StringTable.Get(-1452519144));
      }
      else if (subCode == 0x16)
      {
         text = Localizer.Translate(StringTable.Get(-1452519163));
      }

      return text;
   }

   // Secondary description
   private string DescribeStatus(byte subCode)
   {
      // Same test as the first Description step in ReadChannelList. For example, 0x08 gives the
      // first text, 0x09 or 0x01 gives the second, and 0x00 gives an empty string.
      string text = string.Empty;

      if ((subCode & 0x09) == 0x08)
      {
         text = Localizer.Translate(StringTable.Get(-1452517982));
      }
      else if ((subCode & 0x01) == 0x01)
      {
         text = Localizer.Translate(StringTable.Get(-1452518926));
      }

      return text;
   }

   private string dtcStatus(byte myByte)
   {
      // Returns the translated text only when bit 7 is set. For example, 0x89 gives the text and
      // 0x09 gives an empty string.
      string text = string.Empty;

      if ((myByte & 0x80) != 0)
      {
         text = Localizer.Translate(StringTable.Get(-1452517996));
      }

      return text;
   }

   public override void InitializeFrames()
   {
      // In simulation, clearing only swaps in a reply with only a header. The next ReadChannelList
      // then computes (4-4)/4 = 0 records and returns an empty list.
      if (Logger.SimulationMode)
      {
         this.simulatedCodesReply = new byte[] { 0x03, 0x59, 0x02, 0xCF };
      }
      else
      {
         // Success means element 1 of the reply is 0x54. Any other reply, an empty one included,
         // is only logged.
         byte[] response = writePort(this.clearCodesCommand);
         if (response.Length < 2 || response[1] != 0x54)
         {
            Logger.Write(StringTable.Get(-1452518015), 1);
         }
      }
   }

   protected override void DispatchRequest(DeviceEntry ecuItem)
   {
      // Requests are routed by substrings of the entry key. One substring runs a routine and polls
      // for its result, a second does a read-modify-write of bits, and every other key is a plain
      // send.
      if (Logger.SimulationMode)
      {
         // Simulation waits 3 s and reports a result only by route. The routine kind gets a
         // success text, and everything else gets the second report with an empty detail.
         Thread.Sleep(3000);

         if (ecuItem.Key.Contains(StringTable.Get(-1452518807)))
         {
            ReportCommandResult(true, Localizer.Translate(StringTable.Get(-1452518826)), Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517844));
         }
         else
         {
            ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
         }
      }
      else
      {
         if (ecuItem.Key.Contains(StringTable.Get(-1452518807)))
         {
            RunAndPollResult(ecuItem);
         }
         else if (ecuItem.Key.Contains(StringTable.Get(-1452518855)))
         {
            ApplyBits(ecuItem);
         }
         else
         {
            handleStandardRead(ecuItem);
         }
      }
   }

   private void handleStandardRead(DeviceEntry ecuItem)
   {
      // The first packet is always sent. The key then picks the wait between later packets: 2000
      // ms by default, or 500 or 1000 ms for two other substrings.
      byte[] response = writePort(ecuItem.Packets[0]);

      int extraDelay = 2000;
      if (ecuItem.Key.Contains(StringTable.Get(-1452518865)))
      {
         extraDelay = 500;
      }
      else if (ecuItem.Key.Contains(StringTable.Get(-1452518886)))
      {
         extraDelay = 1000;
      }
      int positives = 0;

      // Only keys holding this substring accept an empty reply to the first packet. An accepted
      // empty reply does not count as a positive one.
      bool allowEmptyReply = ecuItem.Key.Contains(StringTable.Get(-1452518905));

      // A negative reply has 0x7F in element 1 and its code in element 3. Codes 0x22 and 0x11 get
      // their own texts, and other codes get an empty detail.
      if ((!allowEmptyReply && response.Length == 0) || (response.Length > 1 && response[1] == 0x7F))
      {
         string error = string.Empty;
         if (response.Length > 3 && response[3] == 0x22)
         {
            error = Localizer.Translate(StringTable.Get(-1452518685));
         }
         else if (response.Length > 3 && response[3] == 0x11)
         {
            error = Localizer.Translate(StringTable.Get(-1452518680));
         }
         ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), error);
      }
      else
      {
         // With more than two packets, each further packet waits only extraDelay. Every
         // non-negative reply adds to positives.
         if (ecuItem.Packets.Length > 2)
         {
            // Count positive responses
            if (response.Length > 1 && response[1] != 0x7F)
            {
               ++positives;
            }

            int step = 1;
            for (; step < ecuItem.Packets.Length; step++)
            {
               Thread.Sleep(extraDelay);
               response = writePort(ecuItem.Packets[step]);
               if (response.Length > 1 && response[1] != 0x7F)
               {
                  ++positives;
               }
            }
         }
         else if (ecuItem.Packets.Length == 2)
         {
            if (response.Length > 1 && response[1] != 0x7F)
            {
               ++positives;
            }

            int step = 1;
            for (; step < ecuItem.Packets.Length; step++)
            {
               // With exactly two packets and the default delay, the wait is 2000 + 3*2000 = 8000
               // ms before the second packet. With 500 or 1000 ms only extraDelay applies.
               Thread.Sleep(extraDelay);

               if (extraDelay > 1000)
               {
                  Thread.Sleep(3 * extraDelay);
               }

               response = writePort(ecuItem.Packets[step]);

               if (response.Length > 1 && response[1] != 0x7F)
               {
                  ++positives;
               }
            }
         }
         else
         {
            if (response.Length > 1 && response[1] != 0x7F)
            {
               ++positives;
            }

            // A single packet is followed by a wait. With the default delay it lasts 2000 + 4*2000
            // = 10000 ms, and otherwise 500 or 1000 ms.
            Thread.Sleep(extraDelay);

            if (extraDelay > 1000)
            {
               Thread.Sleep(4 * extraDelay);
            }
         }
         // Both reports pass false. They differ only in their text, which depends on whether any
         // reply was positive.
         if (positives == 0)
         {
            ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), string.Empty);
         }
         else
         {
            ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
         }
      }
   }

   private void RunAndPollResult(DeviceEntry ecuItem)
   {
      byte[] response = writePort(ecuItem.Packets[0]);
      // The result request copies elements 3 to 5 of the start packet, so that packet must hold at
      // least six bytes.
      byte[] resultRequest = new byte[] { 0x05, 0x31, 0x03, 0, 0, 0 };
      resultRequest[3] = ecuItem.Packets[0][3];
      resultRequest[4] = ecuItem.Packets[0][4];
      resultRequest[5] = ecuItem.Packets[0][5];

      // Polls come 500 ms apart, for at most 1800 polls, which is about 900 s in total.
      int pollsLeft = 1800;

      bool keepPolling = true;
      while (pollsLeft > 0 && keepPolling)
      {
         Thread.Sleep(500);
         Logger.Write(StringTable.Get(-1452518766), 1);
         response = writePort(resultRequest);
         // Polling goes on only while the reply is negative and longer than three bytes with code
         // 0x21 or 0x23. Short-circuit evaluation reads response[3] only after the first test has
         // proved Length > 3.
         if (!(response.Length > 3 && response[1] == 0x7F) || (response[3] != 0x21 && response[3] != 0x23))
         {
            keepPolling = false;
         }
         pollsLeft--;
      }

      // This default text is reported unless the last reply is positive (0x71) and carries at
      // least one data byte in element 4.
      string result = Localizer.Translate(StringTable.Get(-1452518542));

      if (response.Length > 4 && response[1] == 0x71)
      {
         if (ecuItem.Tags.Length > 0)
         {
            byte candidate = response[4];
            byte value = 0;
            byte mask = 0;

            // queryReply is set only when the entry has tags.
            queryReply = ByteFormatter.ToHex(response[4]);
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[4]);

            int tagIndex = 0;
            // Each tag is laid out as mask (2 hex), expected value (2 hex), text. The first tag
            // whose mask matches response[4] wins. For example, "0F01OK" matches 0x21, because 0x21 &
            // 0x0F == 0x01.
            for (; tagIndex < ecuItem.Tags.Length; tagIndex++)
            {
               mask = byte.Parse(ecuItem.Tags[tagIndex].Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
               value = byte.Parse(ecuItem.Tags[tagIndex].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
               if (((candidate & mask) == value) || tagIndex == ecuItem.Tags.Length - 1) // Last entry is the fallback
               {
                  result = ecuItem.Tags[tagIndex].Substring(4);
                  break;
               }
            }
         }
         else if (response.Length == 5)
         {
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[4]);
         }
         else if (response.Length == 6)
         {
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[4]) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[5]);
         }
         else if (response.Length > 6)
         {
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[4]) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[5]) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(response[6]);
         }
      }

      ReportCommandResult(true, Localizer.Translate(StringTable.Get(-1452518826)), result);
   }

   private void ApplyBits(DeviceEntry ecuItem)
   {
      byte[] response = writePort(ecuItem.Packets[0]);

      string error;

      // The first packet reads the current values. A reply shorter than four bytes, which includes
      // a failed exchange, stops before anything is written.
      if (response.Length < 4)
      {
         error = string.Empty;

         ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), error);
         return;
      }

      // Positions in the read reply and in packet 1 line up, and position index holds field offset
      // index-3. Bytes outside the field are copied from the reply, and 0 is used where the reply
      // is shorter.
      int index = 4;
      for (; index < ecuItem.Packets[1].Length; ++index)
      {
         byte current = 0;
         if (response.Length > index)
         {
            current = response[index];
         }

         // Inside the field, the mask bits from the first two hex digits of Tags[0] are cleared
         // and packet 1's bits are ORed in. Rank 1, Level 1 and mask 0F change only index 4: 0xA5
         // & 0xF0 = 0xA0, then with 0x03 it becomes 0xA3.
         if (ecuItem.Rank <= index - 3 && ecuItem.Rank + ecuItem.Level > index - 3)
         {
            byte newBits = ecuItem.Packets[1][index];

            byte keepMask = byte.Parse(ecuItem.Tags[0].Substring(0, 2), System.Globalization.NumberStyles.HexNumber);

            keepMask = (byte)(keepMask ^ 0xff);  

            current = (byte)(current & keepMask);
            current = (byte)(current | newBits);
         }
         // Packet 1 is overwritten in place, so on a later call the newBits taken from it are the
         // bytes stored by this call.
         ecuItem.Packets[1][index] = current;
      }

      // The write is sent 1 s after the read. A success is reported after another 1 s.
      Thread.Sleep(1000);
      response = writePort(ecuItem.Packets[1]);

      if (response.Length == 0 || (response.Length > 1 && response[1] == 0x7F))
      {
         error = string.Empty;
         if (response.Length > 3 && response[3] == 0x22)
         {
            error = Localizer.Translate(StringTable.Get(-1452518685));
         }
         else if (response.Length > 3 && response[3] == 0x11)
         {
            error = Localizer.Translate(StringTable.Get(-1452518680));
         }
         ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518699)), error);
      }
      else
      {
         Thread.Sleep(1000);
         ReportCommandResult(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
      }
   }

   // Sends the command and decodes the answer
   public override string ParseResponse(byte[] request, string key, int rank, int level, string[] tags, string extra)
   {
      return DecodePayload(writePort(request), key, rank, level, tags, extra);
   }

   private byte[] writeBinary(byte[] command)
   {
      // Input still waiting on the port is discarded, so that stale text does not come before this
      // reply.
      if (port.BytesToRead > 0)
      {
         port.ReadExisting();
      }

      List<byte> arrBytes = new List<byte>();

      // A request that holds only its length byte is not sent, and the caller sees an empty reply.
      if (command.Length < 2)
      {
         return new byte[] { };
      }

      List<byte[]> blocks = new List<byte[]>();

      // Use multiple blocks for long commands
      if (command.Length < 9)
      {
         blocks.Add(new byte[command.Length - 1]);

         for (int index = 0; index < (command.Length - 1); index++)
         {
            blocks[0][index] = command[index + 1];
         }
      }
      else
      {
         // The first block is 0x10, then the length byte, then six payload bytes. Consecutive
         // blocks are numbered 0x21 and up, with up to seven bytes each. A 12-byte request gives
         // [10 len p1..p6] and then [21 p7..p11].
         blocks.Add(new byte[8]);
         
         blocks[0][0] = 0x10;

         int commandindex = 0;
         for (int k = 1; k < blocks[0].Length && commandindex < command.Length; k++, commandindex++)
         {
            blocks[0][k] = command[commandindex];
         }

         byte consecutive = 0x21;
         // The counter stops before 0x2F, which allows at most 14 consecutive blocks. Any request
         // bytes beyond those blocks are not sent.
         for (; commandindex < command.Length && consecutive < 0x2F; consecutive++ )
         {
            blocks.Add(new byte[command.Length - commandindex > 7 ? 8 : command.Length - commandindex + 1]);
            int last = blocks.Count - 1;
            blocks[last][0] = consecutive;
            for (int position = 1; position < blocks[last].Length && commandindex < command.Length; position++, commandindex++)
            {
               blocks[last][position] = command[commandindex];
            }
         }
      }

      // Multi-block sends first send two adapter commands, unless QuickInit is set. The
      // block after this one is answered by another exchange on the adapter that this code does
      // not inspect. Element 0 must be written afterwards.
      if (blocks.Count > 1 && !Logger.QuickInit)
      {
         writePort(StringTable.Get(-1452518529));
         writePort(StringTable.Get(-1452517690));
      }

      writePortBinary(ByteFormatter.ToHex(blocks[0]));
      // The keep-alive timer restarts the moment the first block is on the wire.
      lastTransfer = Logger.GetTime(); // Timestamp should start immediately

      if (blocks.Count > 1 && !Logger.QuickInit)
      {
         Logger.Write(StringTable.Get(-1452517779), 0);
         string response = readPort();

         // A failure marker, or a reply to the first block that does not start with the expected
         // text, sends the non-QuickInit setup command and returns an empty array.
         if (response.Contains(StringTable.Get(-1452517823)) || response.Contains(StringTable.Get(-1452517837)) || response.Contains(StringTable.Get(-1452517825)) || !response.StartsWith(StringTable.Get(-1452518982)))
         {
            writePort(StringTable.Get(-1452517734));
            return new byte[] { };
         }

         // Send the remaining blocks
         for (int blockIndex = 1; blockIndex < blocks.Count; blockIndex++)
         {
            if (blockIndex == blocks.Count - 1) // Last block in the list
            {
               writePort(StringTable.Get(-1452517734));
            }

            writePortBinary(ByteFormatter.ToHex(blocks[blockIndex]));

            lastTransfer = Logger.GetTime(); // Timestamp should start immediately 

            // Each block except the last has its reply consumed here, so that reply holds only
            // the real answer.
            if (blockIndex < (blocks.Count - 1)) // Every block except the last one
            {
               readPort();
            }
         }
      }

      // This reply belongs to the last block sent, or to the only block of a short request.
      string reply = readPort();

      if (blocks.Count > 1 && !Logger.QuickInit)
      {
         // After a multi-block request, one more adapter command is sent.
         writePort(StringTable.Get(-1452518570));
      }

      // Any failure marker turns the reply into an empty array. writePort treats that as a failed
      // attempt.
      if (reply.Contains(StringTable.Get(-1452517823)) || reply.Contains(StringTable.Get(-1452517837)) || reply.Contains(StringTable.Get(-1452517825)))
      {
         return new byte[] { }; // Indicate failure!
      }

      int i = 0;

      // Skip leading lines
      while (reply.StartsWith(StringTable.Get(-1452519007)) || reply.StartsWith(StringTable.Get(-1452518996)))
      {
         // Each line that starts with one of the two prefixes is dropped up to and including its
         // first CR, LF or '>'.
         for (i = 0; i < reply.Length; i++)
         {
            if (reply[i] == '\r' || reply[i] == '\n' || reply[i] == '>')
            {
               break;
            }
         }

         reply = reply.Substring(i + 1); // Remove with whitespace
      }

      for (i = 0; i < reply.Length; i++)
      {
         if (reply[i] == '\r' || reply[i] == '\n' || reply[i] == '>')
         {
            break;
         }
      }

      string line = reply.Substring(0, i);
      reply = reply.Substring(i + 1); // Remove with whitespace

      // Data length given on its own line
      if (line.Length == 3 && line[0] == '0')
      {
         byte expected = 0;
         try
         {
            // If the length cannot be parsed, it stays 0. The trimming below then returns an empty
            // array.
            expected = ByteFormatter.FromHex(line.Substring(1))[0];
         }
         catch (Exception) { }

         arrBytes.Add(expected);

         while (reply.Length > 2 && reply[1] == ':')
         {
            for (i = 0; i < reply.Length; i++)
            {
               if (reply[i] == '\r' || reply[i] == '\n' || reply[i] == '>')
               {
                  break;
               }
            }

            // Data starts after the two-character "n:" prefix. A line without data adds nothing.
            if (i > 2)
            {
               line = reply.Substring(2, i - 2);

               byte[] lineBytes = ByteFormatter.FromHex(line);

               for (int byteIndex = 0; byteIndex < lineBytes.Length; byteIndex++)
               {
                  arrBytes.Add(lineBytes[byteIndex]);
               }
            }

            reply = reply.Substring(i + 1);
         }
      }
      else // Without a data length line
      {
         // In the single-line form, the byte count is put in front, so both forms give the same
         // layout with the length first.
         byte[] lineBytes = ByteFormatter.FromHex(line);

         arrBytes.Add((byte)lineBytes.Length); // Length for consistency
         for (int byteIndex = 0; byteIndex < lineBytes.Length; byteIndex++)
         {
            arrBytes.Add(lineBytes[byteIndex]);
         }
      }
      Logger.Write(StringTable.Get(-1452517647) + ByteFormatter.ToHex(arrBytes.ToArray()), 0);

      byte[] trimmed = new byte[] { };

      // The result keeps the declared length plus one byte, and padding beyond that is dropped.
      // Data 0A plus 12 bytes returns 11 bytes. A declared length of 0, or one that the data does
      // not reach, returns an empty array.
      if (arrBytes.Count > 0)
      {
         if (arrBytes[0] > 0 && arrBytes[0] < arrBytes.Count)
         {
            trimmed = new byte[arrBytes[0] + 1];

            int j = 0;
            for (; j <= arrBytes[0]; j++)
            {
               trimmed[j] = arrBytes[j];
            }
         }
      }
      // Length byte followed by the data
      return trimmed;
   }

   private byte[] writePort(byte[] binaryCommand)
   {
      // An empty result tells callers that the exchange failed.
      byte[] result = new byte[] {};

      try
      {
         // TakePort checks and sets portBusy under a lock, so only one thread sees the port as
         // free and takes it. doRead and atPresent both skip their work while portBusy is set.
         TakePort();
         lastTransfer = Logger.GetTime();

         // Up to three attempts are made. An attempt is repeated after an empty reply or a
         // negative reply with code 0x21, and the third comes after a 100 ms pause.
         result = writeBinary(binaryCommand);

         if (result.Length == 0 || (result.Length > 3 && result[1] == 0x7F && result[3] == 0x21))
         {
            result = writeBinary(binaryCommand);
         }

         if (result.Length == 0 || (result.Length > 3 && result[1] == 0x7F && result[3] == 0x21))
         {
            Thread.Sleep(100);
            result = writeBinary(binaryCommand);
         }

         // The timestamp is refreshed after the exchange, so the keep-alive delay counts from the
         // end of the last traffic.
         lastTransfer = Logger.GetTime();
         portBusy = false;
      }
      catch (Exception ex)
      {
         // After Disconnect sets stopRequested, a failure in progress is dropped quietly. Without this
         // check the session would be ended a second time. portBusy is always cleared so that
         // other threads do not spin forever.
         if (!stopRequested)
         {
            Logger.Write(ex.Message + StringTable.Get(-1452518424), 1);
            portBusy = false;
            Logger.Write(StringTable.Get(-1452518442), 1);
            EndSession(true);
         }

         portBusy = false;
         result = new byte[] {};
      }

      return result;
   }

   public override string DecodePayload(byte[] response, string key, int rank, int level, string[] tags, string extra)
   {
      // An empty string comes back when the reply is too short to hold data at the requested rank,
      // or is negative and the key is not the special one.
      string ret = string.Empty;
      
      int dataStart = 3; // Starting point for data
      int start = rank + dataStart;
      // Data begins at 3 + rank. Element 0 is the length, element 1 is the service, element 2 is
      // the identifier. Negative replies are decoded only for the one special key. For example,
      // rank 2 and level 2 on a 9-byte reply copy response[5] and response[6]. At most level bytes are
      // taken, and fewer if the reply is shorter.
      if (response.Length > start && (response[1] != 0x7F || key == StringTable.Get(-1452518460)))
      {
         int count = response.Length - start;
         if (level < count)
         {
            count = level;
         }

         byte[] data = new byte[count];

         int i = 0;
         for (; i < data.Length; i++)
         {
            data[i] = response[i + start];
         }

         // FormatValue receives only the sliced bytes and turns them into the displayed text.
         ret = FormatValue(data, key, tags, extra);
      }

      return ret;
   }

   void writePortBinary(string command)
   {
      Logger.Write(StringTable.Get(-1452517512) + command, 0);
      
      // Each character is written in its own Write call. NewLine follows the command, and the
      // reply is read separately.
      for (int i = 0; i < command.Length; i++) // Write 1 byte at a time
      {
         port.Write(command.Substring(i, 1));
      }
      port.Write(port.NewLine);
   }

   string readPort()
   {
      string response = string.Empty;
      // Each byte read is cast to a char until the reply ends with the terminator text. The loop
      // can only end early when ReadByte throws TimeoutException, which the caller's catch
      // handles.
      while (!response.EndsWith(StringTable.Get(-1452517558))) // Wait until read is finished before continuing
      {
         response += (char)port.ReadByte();
      }

      Logger.Write(StringTable.Get(-1452517582) + response, 0);

      return response;
   }

   void writePort(string command)
   {
      writePortBinary(command);

      string response = readPort();
      // The reply must contain the acknowledgement text. Only interface type 3 sends the command
      // again, and the second reply is not checked.
      if (!response.Contains(StringTable.Get(-1452517525)))
      {
         Logger.Write(StringTable.Get(-1452517550) + command + StringTable.Get(-1452517542), 0);

         if (PortSettings.GetInterfaceType() == 3)
         {
            writePortBinary(command);
            response = readPort();
         }
      }

      lastTransfer = Logger.GetTime();
   }

   void doRead()
   {
      // Reading loop
      Logger.Write(StringTable.Get(-1452518479), 1);
      // LastReadTime is reset, so the first cycle starts as soon as GetTime exceeds ReadInterval.
      Logger.LastReadTime = 0;

      // Response cache per command
      SortedList<string, byte[]> startCache = new SortedList<string, byte[]>();

      while (!stopRequested)
      {
         Thread.Sleep(50);

         // Outside simulation the thread stops once the port is closed.
         if (!((port != null && port.IsOpen) || Logger.SimulationMode))
         {
            Logger.Write(StringTable.Get(-1452518496), 1);
            return;
         }

         // A cycle runs only when ReadInterval has passed since it started and the port is free.
         // Reading the codes happens inside the same cycle.
         if (Logger.GetTime() > (Logger.LastReadTime + Logger.ReadInterval) && !portBusy)
         {
            Logger.LastReadTime = Logger.GetTime();

            // With reading disabled, the cycle timestamp still moves forward, but nothing is read.
            // cycleCompleted and the cycle time are left as they are.
            if (!Logger.ReadingEnabled)
            {
               Thread.Sleep(100);
            }
            else
            {
               int index = 0;
               for (; index < liveEntries.Count; index++)
               {
                  DeviceEntry ecuItem = liveEntries[index];
                  if (ecuItem.Selected)
                  {
                     if (Logger.SimulationMode)
                     {
                        byte[][] simulatedResponses = new byte[][] {
                           new byte[] {0x04, 0x61, 0x48, 0x01, 0x0E},  
                           new byte[] {0x0D, 0x5A, 0x91, 0x35, 0x35, 0x31, 0x38, 0x38, 0x32, 0x31, 0x34, 0x20, 0x20, 0x20},
                           new byte[] {0x0D, 0x5A, 0x92, 0x30, 0x32, 0x38, 0x31, 0x30, 0x31, 0x31, 0x34, 0x32, 0x31, 0x20},
                           new byte[] {0x03, 0x5A, 0x93, 0x00},
                           new byte[] {0x0D, 0x5A, 0x94, 0x31, 0x30, 0x33, 0x37, 0x33, 0x36, 0x37, 0x37, 0x39, 0x30, 0x20},
                           new byte[] {0x04, 0x5A, 0x95, 0xA0, 0x44},
                           new byte[] {0x06, 0x5A, 0x99, 0x20, 0x03, 0x07, 0x13},
                           new byte[] {0x03, 0x61, 0x32, 0x76},
                           new byte[] {0x06, 0x5A, 0x05, 0x09, 0x11, 0x1F, 0x25, 0x09, 0x11, 0x1F, 0x21, 0x15}};

                        // Every selected entry first gets a random number from 0 to 99. Entries
                        // that match a description, key prefix or label are then given a fixed
                        // simulated reply instead.
                        ecuItem.SetTooltip(string.Concat(random.Next(0, 100)));

                        if (ecuItem.Description == StringTable.Get(-1452518508))
                        {
                           ecuItem.SetTooltip(DecodePayload(simulatedResponses[0], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else if (ecuItem.Key.StartsWith(StringTable.Get(-1452518500)))
                        {
                           ecuItem.SetTooltip(DecodePayload(simulatedResponses[0], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else if (ecuItem.Key.StartsWith(StringTable.Get(-1452518519)))
                        {
                           ecuItem.SetTooltip(DecodePayload(simulatedResponses[6], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else if (ecuItem.Label == StringTable.Get(-1452519302))
                        {
                           ecuItem.SetTooltip(DecodePayload(simulatedResponses[7], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }

                        Thread.Sleep(50);
                     }
                     else
                     {
                        byte[] cachedResponse;
                        if (startCache.ContainsKey(ByteFormatter.ToHex(ecuItem.Packets[0])))
                        {
                           cachedResponse = startCache[ByteFormatter.ToHex(ecuItem.Packets[0])];
                           ecuItem.SetTooltip(DecodePayload(cachedResponse, ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else
                        {
                           cachedResponse = writePort(ecuItem.Packets[0]);
                           ecuItem.SetTooltip(DecodePayload(cachedResponse, ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));

                           startCache.Add(ByteFormatter.ToHex(ecuItem.Packets[0]), cachedResponse);
                        }

                        // stopRequested is checked after each real request, so a Disconnect can
                        // stop a cycle partway through.
                        if (stopRequested)
                        {
                           Logger.Write(StringTable.Get(-1452519344), 1);
                           return;
                        }
                     }
                  }
               }

               if (Logger.ReadErrorsEnabled)
               {
                  List<LabelInfo> faults = ReadChannelList();
                  string labels = string.Empty;
                  // A null list from a failed read gives an empty label string.
                  for (int faultIndex = 0; faults != null && faultIndex < faults.Count; faultIndex++)
                  {
                     labels += faults[faultIndex].GetLabel() + StringTable.Get(-1452517520);
                  }

                  faultLabels = labels;
               }
               else
               {
                  faultLabels = string.Empty;
               }

               if (Logger.RecordingActive)
               {
                  if (Logger.Recordings.Count > 0)
                  {
                     // A snapshot is recorded only when recording is active and at least one
                     // recording exists.
                     Logger.CurrentRecording().Record(Logger.GetTime());
                  }
               }

               cycleCompleted = true;
               // CycleTime grows to the longest cycle. When codes are not being erased, it
               // also shrinks to the shortest. It then becomes the wait between cycles.
               int currentTimeToCompleteCycle = Logger.GetTime() - Logger.LastReadTime;
               if (currentTimeToCompleteCycle > Logger.CycleTime)
               {
                  Logger.CycleTime = currentTimeToCompleteCycle;
               }

               if (!Logger.RecordingActive)
               {
                  if (currentTimeToCompleteCycle < Logger.CycleTime)
                  {
                     Logger.CycleTime = currentTimeToCompleteCycle;
                  }
                  Logger.ReadInterval = Logger.CycleTime;
               }
               startCache.Clear();
            }
         }
      }

      Logger.Write(StringTable.Get(-1452519356), 1);
   }

   // Thread that keeps the session alive
   void atPresent()
   {
      Logger.Write(StringTable.Get(-1452519365), 1);
      while (!stopRequested)
      {
         Thread.Sleep(20);
         // The keep-alive thread stops as soon as the port is missing or closed.
         if (port == null || !port.IsOpen)
         {
            Logger.Write(StringTable.Get(-1452519382), 1);
            return;
         }

         // Every exchange refreshes lastTransfer, so the keep-alive is sent only after
         // presentTimeout ms of silence and only when no exchange holds the port.
         if (Logger.GetTime() > (lastTransfer + presentTimeout) && !portBusy)
         {
            byte[] dataResponse = writePort(testerPresentCommand);
            if (dataResponse.Length >= 2 && dataResponse[1] == 0x7E)
            {
               errorCount = 0;
            }
            else
            {
               Logger.Write(StringTable.Get(-1452519394), 1);
               // Negative replies only increase errorCount. The session ends once at least two
               // non-positive replies come in a row and the latest is empty, for example a
               // negative reply and then no reply.
               errorCount++;
               if (dataResponse.Length == 0 && errorCount > 1)
               {
                  Logger.Write(StringTable.Get(-1452519179), 1);
                  EndSession(true);
               }
            }
         }
      }

      Logger.Write(StringTable.Get(-1452519189), 1);
   }
}
