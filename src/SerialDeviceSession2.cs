using System; 
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Globalization;

public sealed class SerialDeviceSession2 : DeviceBase
{
   private string responseText;
   private int presentTimeout;
   private byte[] testerPresentCommand;
   private byte[] programmingMessage1;
   private byte[] readableCodesData;
   private byte[] readableCodes;
   private byte[] clearCodesCommand;

   /// <summary>
   /// Requests are [payload length, payload...]: session 0x10 0x03 (reply 0x50 0x03), tester
   /// present 0x3E 0x00 (reply 0x7E) after 2 s without traffic, read DTCs 0x19 0x02 with the
   /// test-failed and confirmed status bits (reply 0x59), clear all DTCs 0x14 FF FF FF (reply 0x54).
   /// The simulated DTC reply holds three records.
   /// </summary>
   public SerialDeviceSession2(byte address, List<DeviceEntry> entries, List<DeviceEntry> pollEntries)
   {
      headerAddress = address;
      ecuInfo = entries;
      readItems = pollEntries;
      presentTimeout = 2000;
      programmingMessage1 = new byte[] { 0x02, 0x10, 0x03 };
      testerPresentCommand = new byte[] { 0x02, 0x3E, 0x00 };
      readableCodes = new byte[] { 0x03, 0x19, 0x02, 0x09 };
      readableCodesData = new byte[] { 0x0F, 0x59, 0x02, 0xCF, 0x01, 0x15, 0x11, 0x09, 0x41, 0x23, 0x13, 0x08, 0x96, 0x01, 0x16, 0x89 };
      clearCodesCommand = new byte[] { 0x04, 0x14, 0xFF, 0xFF, 0xFF };
   }

   /// <summary>
   /// Opens and configures the adapter, starts the keep-alive and reading threads when not loading,
   /// and reads the identification entries. Failures end in ecuGlobalDone. Its argument is false
   /// for a user cancel or a port setup error, and true for any other error.
   /// </summary>
   public override void Connect(CancelToken mySpinner, bool loading)
   {
      try
      {
         // The short pause can be cancelled. It checks the spinner five times, 100 ms apart, about
         // 0.5 s in total.
         if (!loading)
         {
            for (int z = 0; z < 5; z++)
            {
               if (mySpinner != null && mySpinner.requestCancel())
               {
                  throw new Exception(StringTable.Get(-1452517599));
               }

               Thread.Sleep(100); // Just wait a little bit
            }
         }

         // Demo mode fills the identification entries from the canned replies and starts the
         // reader. It then throws on purpose, so the outer catch finishes the connect the same way
         // a real failure would.
         if (Logger.SimulationMode)
         {
            byte[][] do1 = new byte[][] {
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

            int x = 0;
            foreach (DeviceEntry wv in ecuInfo)
            {
               string buffer = string.Empty;

               // There are more entries than canned replies, so the extra entries reuse the first
               // one.
               if (x < do1.Length)
               {
                  buffer = DecodePayload(do1[x], wv.Key, wv.Rank, wv.Level, wv.Tags, wv.Extra);
               }
               else
               {
                  buffer = DecodePayload(do1[0], wv.Key, wv.Rank, wv.Level, wv.Tags, wv.Extra);
               }
               wv.SetTooltip(buffer);

               if (wv.Index == 1770)
               {
                  programmingReply = buffer;
               }

               x++;
            }

            ecuDone = false;
            commEnabled = true;
            Thread nf = new Thread(doRead);
            nf.Priority = ThreadPriority.Highest;
            nf.Start();

            invokeBar();

            throw new Exception(StringTable.Get(-1452517394));
         }

         try
         {
            // Open serial port
            this.myPort = new SerialPort(PortSettings.GetPortName(), PortSettings.GetBaudRate(), Parity.None, 8, StopBits.One);
            // The small write buffer matches the one-character writes in writePortBinary. The high
            // threshold keeps the DataReceived event from firing, because replies are polled by
            // readPort.
            myPort.WriteBufferSize = 2;
            myPort.ReceivedBytesThreshold = 1000;
            // No flow control
            myPort.Handshake = Handshake.None;
            myPort.NewLine = StringTable.Get(-1453020246);
            // Open port for reading
            myPort.Open();
            Logger.Write(StringTable.Get(-1453020271), 1);
            Logger.Write(StringTable.Get(-1452976941), 1);

            // Device type 3 gets longer timeouts, 5 s during reset and 2 s afterwards, against 3 s
            // and 1.5 s for other adapters.
            if (PortSettings.GetInterfaceType() == 3)
            {
               this.myPort.ReadTimeout = 5000;
            }
            else
            {
               this.myPort.ReadTimeout = 3000;
            }
            writePortBinary(StringTable.Get(-1452518340));
            Logger.Write(StringTable.Get(-1452976948), 1);
            string response = readPort();
            // An unexpected reset reply is only logged, and setup continues.
            if (!response.Contains(StringTable.Get(-1452976984)))
            {
               Logger.Write(StringTable.Get(-1452977004), 1);
            }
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
               this.myPort.ReadTimeout = 2000;
            }
            else
            {
               this.myPort.ReadTimeout = 1500;
            }
            writePort(StringTable.Get(-1452976777));
            writePort(StringTable.Get(-1452976772));
            writePort(StringTable.Get(-1452976791));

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
            // The header address is sent both on its own and with a suffix. Both must come before
            // the first real request.
            writePort(StringTable.Get(-1452976878) + ByteFormatter.ToHex(headerAddress));
            writePort(StringTable.Get(-1452976889) + ByteFormatter.ToHex(headerAddress) + StringTable.Get(-1452517878));
            writePort(StringTable.Get(-1452518404));
            if (!Logger.QuickInit)
            {
               writePort(StringTable.Get(-1452517734));
            }
            else
            {
               writePort(StringTable.Get(-1452976655));
            }
            byte[] readBytes1 = writePort(programmingMessage1);
            // A positive session reply is required, with 0x50 in element 1 and 0x03 in element 2.
            // Otherwise the whole setup fails with the port error message.
            if (readBytes1.Length < 3 || readBytes1[1] != 0x50 || readBytes1[2] != 0x03)
            {
               throw new Exception(StringTable.Get(-1452976644));
            }
         }
         catch (Exception ex)
         {
            Logger.Write(ex.Message, 1);
            communicationError = ex.Message;
            // Every setup error is reported as one message. The outer catch uses that exact
            // message to tell a port failure from a cancel.
            throw new Exception(StringTable.Get(-1452518292));
         }
         Logger.Write(StringTable.Get(-1453020683), 1);

         if (mySpinner != null && mySpinner.requestCancel())
         {
            throw new Exception(StringTable.Get(-1452517599));
         }

         if (!loading)
         {
            Thread kg = new Thread(atPresent);
            kg.Priority = ThreadPriority.Highest;
            // ecuDone is cleared before either thread starts, so neither loop ends at once.
            ecuDone = false;
            kg.Start();

            Thread nf = new Thread(doRead);
            nf.Priority = ThreadPriority.Highest;
            nf.Start();
         }

         foreach (DeviceEntry lg in ecuInfo)
         {
            string kk = ParseResponse(lg.Packets[0], lg.Key, lg.Rank, lg.Level, lg.Tags, lg.Extra);
            lg.SetTooltip(kk);

            if (lg.Index == 1770)
            {
               programmingReply = kk;
               Logger.Write(StringTable.Get(-1452517487) + kk, 2);
            }
         }

         // Only during loading, the security entry's first packet is sent after a 200 ms pause,
         // and its raw reply is kept as hex.
         if (loading && securityEntry != null)
         {
            Thread.Sleep(200);
            byte[] readBytes1 = writePort(securityEntry.Packets[0]);
            secureQueryResult = ByteFormatter.ToHex(readBytes1);
         }

         if (loading)
         {
            ecuGlobalDone(false);
         }
         else
         {
            commEnabled = true;
            invokeBar();
         }
      }
      catch (Exception ex)
      {
         if (ex.Message == StringTable.Get(-1452517599))
         {
            communicationError = StringTable.Get(-1452517500);
         }
         Logger.Write(ex.Message, 2);
         Logger.Write(StringTable.Get(-1452518274), 1);
         ecuGlobalDone(ex.Message != StringTable.Get(-1452518292));
      }
   }

   /// <summary>
   /// Running this again does nothing once ecuDone is set. In demo mode without loading it only
   /// logs, so the demo threads keep running.
   /// </summary>
   public override void Disconnect(bool byUser, bool loading)
   {
      if (ecuDone)
      {
         return;
      }

      Logger.Write(StringTable.Get(-1452518316) + (byUser ? StringTable.Get(-1452518327) : string.Empty), 1);
      if (!Logger.SimulationMode || loading)
      {
         ecuDone = true; // Stops the reading threads
         commEnabled = false;
         // The pause lets the reader and keep-alive threads see ecuDone, and an exchange that
         // still holds the port is waited for before the port is closed.
         Thread.Sleep(500);
         while (portBusy)
         {
            Thread.Sleep(1);
         }
         if (this.myPort != null && this.myPort.IsOpen)
         {
            try
            {
               try
               {
                  writePort(StringTable.Get(-1452518358));
               }
               finally
               {
                  this.myPort.Close();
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

         handleEnd(loading);
      }
   }

   /// <summary>
   /// Reply layout: element 2 is the report type, and entries start at element 4, four bytes
   /// each. The four bytes are two code bytes, a sub code and a status byte. Returns null when the
   /// reply is shorter than 3 bytes.
   /// </summary>
   public override List<LabelInfo> ReadChannelList()
   {
      List<LabelInfo> mycodes = new List<LabelInfo>();

      byte[] response;
      if (Logger.SimulationMode)
      {
         response = this.readableCodesData;
      }
      else
      {
         response = writePort(this.readableCodes);
      }

      if (response.Length < 3)
      {
         Logger.Write(StringTable.Get(-1452518234), 1);

         return null;
      }

      // Number of codes: the complete records after the status availability mask
      int dtcCount = (response.Length - 4) / 4;

      int index = 4;
      int z = 0;
      byte by = 0;
      while (z < dtcCount && index < (response.Length - 2))
      {
         LabelInfo ca = new LabelInfo();

         byte[] temp = new byte[] { response[index], response[index + 1] };
         ca.Key = ByteFormatter.ToHex(temp).Replace(StringTable.Get(-1452517520), string.Empty);
         
         ca.Level = response[index + 3];

         by = response[index + 2];
         ca.Source = readableCodeDesc(by);

         ca.Target = readableCodeDesc2(ca.Level);

         ca.Owner = dtcStatus(ca.Level);

         string codeStatus = string.Empty;
         // The top two bits of the first code byte pick the prefix character. The label keeps only
         // the low 6 bits. For example, 0x41 0x23 gets the 0x40 prefix followed by "0123".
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
         ca.Label = codeStatus + ByteFormatter.ToHex(new byte[] { (byte)(response[index] & 0x3F), response[index + 1] }).Replace(StringTable.Get(-1452517520), string.Empty);

         // Extra info in status byte
         byte secondStatus = response[index + 3];

         // When bit 3 is set without bit 0, the first text is used, and bit 0 outranks it. The
         // same test is used in readableCodeDesc2.
         if ((secondStatus & 0x09) == 0x08)
         {
            ca.Description += Localizer.Translate(StringTable.Get(-1452518128)) + StringTable.Get(-1452517520);
         }
         else if ((secondStatus & 0x01) == 0x01)
         {
            ca.Description += Localizer.Translate(StringTable.Get(-1452518115)) + StringTable.Get(-1452517520);
         }

         if ((secondStatus & 0x80) == 0)
         {
            ca.Description += Localizer.Translate(StringTable.Get(-1452518134)) + StringTable.Get(-1452517520);
         }
         else
         {
            ca.Description += Localizer.Translate(StringTable.Get(-1452517897)) + StringTable.Get(-1452517520);
         }

         mycodes.Add(ca);

         // Next DTC entry
         index += 4;
         z++;
      }

      return mycodes;
   }

   private string readableCodeDesc(byte subCode)
   {
      string nc = string.Empty;

      if (subCode == 0x11)
      {
         nc = Localizer.Translate(StringTable.Get(-1452519092));
      }
      else if (subCode == 0x12)
      {
         nc = Localizer.Translate(StringTable.Get(-1452519111));
      }
      else if (subCode == 0x13)
      {
         nc = Localizer.Translate(StringTable.Get(-1452519130));
      }
      else if (subCode == 0x14)
      {
         nc = Localizer.Translate(StringTable.Get(-1452519149));
      }
      else if (subCode == 0x15)
      {
         nc = Localizer.Translate(StringTable.Get(-1452519144));
      }
      else if (subCode == 0x16)
      {
         nc = Localizer.Translate(StringTable.Get(-1452519163));
      }

      return nc;
   }

   // Secondary description
   private string readableCodeDesc2(byte subCode)
   {
      string nc = string.Empty;

      if ((subCode & 0x09) == 0x08)
      {
         nc = Localizer.Translate(StringTable.Get(-1452517982));
      }
      else if ((subCode & 0x01) == 0x01)
      {
         nc = Localizer.Translate(StringTable.Get(-1452518926));
      }

      return nc;
   }

   private string dtcStatus(byte myByte)
   {
      string nc = string.Empty;

      if ((myByte & 0x80) != 0)
      {
         nc = Localizer.Translate(StringTable.Get(-1452517996));
      }

      return nc;
   }

   /// <summary>
   /// In demo mode this only swaps in a reply that reports 2 codes with no entries. Otherwise it
   /// sends the clear command, and any reply other than 0x54 is only logged.
   /// </summary>
   public override void InitializeFrames()
   {
      if (Logger.SimulationMode)
      {
         this.readableCodesData = new byte[] { 0x03, 0x59, 0x02, 0xCF };
      }
      else
      {
         byte[] response = writePort(this.clearCodesCommand);
         if (response.Length < 2 || response[1] != 0x54)
         {
            Logger.Write(StringTable.Get(-1452518015), 1);
         }
      }
   }

   protected override void DispatchRequest(DeviceEntry ecuItem)
   {
      if (Logger.SimulationMode)
      {
         Thread.Sleep(3000);

         if (ecuItem.Key.Contains(StringTable.Get(-1452518807)))
         {
            onStatsReceived(true, Localizer.Translate(StringTable.Get(-1452518826)), Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517844));
         }
         else
         {
            onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
         }
      }
      else
      {
         if (ecuItem.Key.Contains(StringTable.Get(-1452518807)))
         {
            processNegativeTestResult(ecuItem);
         }
         else if (ecuItem.Key.Contains(StringTable.Get(-1452518855)))
         {
            handleResult(ecuItem);
         }
         else
         {
            handleStandardRead(ecuItem);
         }
      }
   }

   private void handleStandardRead(DeviceEntry ecuItem)
   {
      byte[] arr = writePort(ecuItem.Packets[0]);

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

      bool flag1 = ecuItem.Key.Contains(StringTable.Get(-1452518905));

      // When the key has the third marker, an empty reply is not counted as an error. A negative
      // reply always is. Codes 0x22 and 0x11 get specific messages.
      if ((!flag1 && arr.Length == 0) || (arr.Length > 1 && arr[1] == 0x7F))
      {
         string error = string.Empty;
         if (arr.Length > 3 && arr[3] == 0x22)
         {
            error = Localizer.Translate(StringTable.Get(-1452518685));
         }
         else if (arr.Length > 3 && arr[3] == 0x11)
         {
            error = Localizer.Translate(StringTable.Get(-1452518680));
         }
         onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518699)), error);
      }
      else
      {
         // When there are several packets, each one after the first is sent after extraDelay. With
         // exactly two, a delay above 1 s adds three times more, so 2 s becomes 8 s. With a single
         // packet the method waits afterwards, and 2 s becomes 10 s.
         if (ecuItem.Packets.Length > 2)
         {
            // Count positive responses
            if (arr.Length > 1 && arr[1] != 0x7F)
            {
               ++positives;
            }

            int x = 1;
            for (; x < ecuItem.Packets.Length; x++)
            {
               Thread.Sleep(extraDelay);
               arr = writePort(ecuItem.Packets[x]);
               if (arr.Length > 1 && arr[1] != 0x7F)
               {
                  ++positives;
               }
            }
         }
         else if (ecuItem.Packets.Length == 2)
         {
            if (arr.Length > 1 && arr[1] != 0x7F)
            {
               ++positives;
            }

            int x = 1;
            for (; x < ecuItem.Packets.Length; x++)
            {
               Thread.Sleep(extraDelay);

               if (extraDelay > 1000)
               {
                  Thread.Sleep(3 * extraDelay);
               }

               arr = writePort(ecuItem.Packets[x]);

               if (arr.Length > 1 && arr[1] != 0x7F)
               {
                  ++positives;
               }
            }
         }
         else
         {
            if (arr.Length > 1 && arr[1] != 0x7F)
            {
               ++positives;
            }

            Thread.Sleep(extraDelay);

            if (extraDelay > 1000)
            {
               Thread.Sleep(4 * extraDelay);
            }
         }
         // The first argument is false on both branches. Only the message text differs between
         // them.
         if (positives == 0)
         {
            onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518699)), string.Empty);
         }
         else
         {
            onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
         }
      }
   }

   private void processNegativeTestResult(DeviceEntry ecuItem)
   {
      byte[] arr = writePort(ecuItem.Packets[0]);
      // This builds the result request (0x31 0x03), copying the three identifier bytes from the
      // start request. The start packet must be at least 6 bytes long.
      byte[] writeBytes = new byte[] { 0x05, 0x31, 0x03, 0, 0, 0 };
      writeBytes[3] = ecuItem.Packets[0][3];
      writeBytes[4] = ecuItem.Packets[0][4];
      writeBytes[5] = ecuItem.Packets[0][5];

      int count = 1800;

      bool flag = true;
      // The result is polled every 500 ms, up to 1800 times, which is about 15 minutes. Polling
      // continues only while the reply is a negative response with code 0x21 or 0x23.
      while (count > 0 && flag)
      {
         Thread.Sleep(500);
         Logger.Write(StringTable.Get(-1452518766), 1);
         arr = writePort(writeBytes);
         // The reply is read at index 3 even when it is shorter than 4 bytes. An empty reply makes
         // this throw out of the method.
         if (!(arr.Length > 3 && arr[1] == 0x7F) || (arr[3] != 0x21 && arr[3] != 0x23))
         {
            flag = false;
         }
         count--;
      }

      string result = Localizer.Translate(StringTable.Get(-1452518542));

      if (arr.Length > 4 && arr[1] == 0x71)
      {
         if (ecuItem.Tags.Length > 0)
         {
            byte candidate = arr[4];
            byte keep = 0;
            byte more = 0;

            secureQueryResult = ByteFormatter.ToHex(arr[4]);
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[4]);

            int z = 0;
            // Each tag is laid out as mask (2 hex), expected value (2 hex), text. The first tag
            // whose mask matches arr[4] wins. For example, "0F01OK" matches 0x21, because 0x21 &
            // 0x0F == 0x01.
            for (; z < ecuItem.Tags.Length; z++)
            {
               more = byte.Parse(ecuItem.Tags[z].Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
               keep = byte.Parse(ecuItem.Tags[z].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
               if (((candidate & more) == keep) || z == ecuItem.Tags.Length - 1) // Last entry is the fallback
               {
                  result = ecuItem.Tags[z].Substring(4);
                  break;
               }
            }
         }
         else if (arr.Length == 5)
         {
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[4]);
         }
         else if (arr.Length == 6)
         {
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[4]) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[5]);
         }
         else if (arr.Length > 6)
         {
            result = Localizer.Translate(StringTable.Get(-1452518845)) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[4]) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[5]) + StringTable.Get(-1452517520) + ByteFormatter.ToHex(arr[6]);
         }
      }

      onStatsReceived(true, Localizer.Translate(StringTable.Get(-1452518826)), result);
   }

   private void handleResult(DeviceEntry ecuItem)
   {
      byte[] arr = writePort(ecuItem.Packets[0]);

      string error;

      if (arr.Length < 4)
      {
         error = string.Empty;

         onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518699)), error);
         return;
      }

      // Packets[1] is a template that is modified in place. From index 4 onward, each byte is
      // copied from the current reply. Inside the rank to rank+level window, the byte first has
      // the bits of Tags[0]'s mask cleared and the template's bits ORed in.
      int anotherResult = 4;
      for (; anotherResult < ecuItem.Packets[1].Length; ++anotherResult)
      {
         byte tester = 0;
         if (arr.Length > anotherResult)
         {
            tester = arr[anotherResult];
         }

         // The index is offset by 3. With rank 1 and level 2, only indexes 4 and 5 are edited.
         if (ecuItem.Rank <= anotherResult - 3 && ecuItem.Rank + ecuItem.Level > anotherResult - 3)
         {
            byte newBits = ecuItem.Packets[1][anotherResult];

            byte res1 = byte.Parse(ecuItem.Tags[0].Substring(0, 2), System.Globalization.NumberStyles.HexNumber);

            res1 = (byte)(res1 ^ 0xff);  

            tester = (byte)(tester & res1);
            tester = (byte)(tester | newBits);
         }
         ecuItem.Packets[1][anotherResult] = tester;
      }

      Thread.Sleep(1000);
      arr = writePort(ecuItem.Packets[1]);

      if (arr.Length == 0 || (arr.Length > 1 && arr[1] == 0x7F))
      {
         error = string.Empty;
         if (arr.Length > 3 && arr[3] == 0x22)
         {
            error = Localizer.Translate(StringTable.Get(-1452518685));
         }
         else if (arr.Length > 3 && arr[3] == 0x11)
         {
            error = Localizer.Translate(StringTable.Get(-1452518680));
         }
         onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518699)), error);
      }
      else
      {
         Thread.Sleep(1000);
         onStatsReceived(false, Localizer.Translate(StringTable.Get(-1452518826)), string.Empty);
      }
   }

   // Sends the command and decodes the answer
   public override string ParseResponse(byte[] d, string key, int rank, int level, string[] tags, string extra)
   {
      byte[] i = writePort(d);

      string ru = DecodePayload(i, key, rank, level, tags, extra);

      return ru;
   }

   /// <summary>
   /// This sends a request frame whose element 0 is a length byte, then parses the adapter's text
   /// reply. The result has the same layout: [count, data...]. An empty array means failure, a
   /// short command, or a reply that could not be parsed.
   /// </summary>
   private byte[] writeBinary(byte[] command)
   {
      // Stale bytes left from an earlier exchange would otherwise be read as the start of this
      // reply.
      if (myPort.BytesToRead > 0)
      {
         myPort.ReadExisting();
      }

      List<byte> arrBytes = new List<byte>();

      if (command.Length < 2)
      {
         return new byte[] { };
      }

      List<byte[]> arr = new List<byte[]>();

      // Use multiple blocks for long commands
      if (command.Length < 9)
      {
         arr.Add(new byte[command.Length - 1]);

         for (int x = 0; x < (command.Length - 1); x++)
         {
            arr[0][x] = command[x + 1];
         }
      }
      else
      {
         // Longer commands go into a 0x10 first block that keeps the length byte, followed by
         // blocks of up to 7 data bytes each, marked 0x21, 0x22, and so on. A 20-byte command
         // gives [10 + 7 bytes], [21 + 7 bytes], [22 + 6 bytes].
         arr.Add(new byte[8]);
         
         arr[0][0] = (byte)0x10;

         int commandindex = 0;
         for (int k = 1; k < arr[0].Length && commandindex < command.Length; k++, commandindex++)
         {
            arr[0][k] = command[commandindex];
         }

         byte consecutive = (byte)0x21;
         // The marker stops before 0x2F. That caps the command at 7 + 14*7 = 105 bytes, and any
         // bytes after that are never sent.
         for (; commandindex < command.Length && consecutive < 0x2F; consecutive++ )
         {
            // When more than 7 bytes remain, the block is 8 bytes long. Otherwise it is the
            // remainder plus the marker byte.
            arr.Add(new byte[command.Length - commandindex > 7 ? 8 : command.Length - commandindex + 1]);
            int indexa = arr.Count - 1;
            arr[indexa][0] = consecutive;
            for (int fff = 1; fff < arr[indexa].Length && commandindex < command.Length; fff++, commandindex++)
            {
               arr[indexa][fff] = command[commandindex];
            }
         }
      }

      // Multi-block sends first send two adapter commands, unless alternateProtocol is set. The
      // block after this one is answered by another exchange on the adapter that this code does
      // not inspect. Element 0 must be written afterwards.
      if (arr.Count > 1 && !Logger.QuickInit)
      {
         writePort(StringTable.Get(-1452518529));
         writePort(StringTable.Get(-1452517690));
      }

      writePortBinary(ByteFormatter.ToHex(arr[0]));
      lastTransfer = Logger.GetTime(); // Timestamp should start immediately

      if (arr.Count > 1 && !Logger.QuickInit)
      {
         Logger.Write(StringTable.Get(-1452517779), 0);
         string response = readPort();

         // If the first block is not acknowledged, nothing else is sent. The adapter command is
         // restored before returning empty, so later single-frame requests still work.
         if (response.Contains(StringTable.Get(-1452517823)) || response.Contains(StringTable.Get(-1452517837)) || response.Contains(StringTable.Get(-1452517825)) || !response.StartsWith(StringTable.Get(-1452518982)))
         {
            writePort(StringTable.Get(-1452517734));
            return new byte[] { };
         }

         // Send the remaining blocks
         for (int reply = 1; reply < arr.Count; reply++)
         {
            // The last block changes the adapter state again before it is written, and its reply
            // is left for the final readPort below.
            if (reply == arr.Count - 1) // Last block in the list
            {
               writePort(StringTable.Get(-1452517734));
            }

            writePortBinary(ByteFormatter.ToHex(arr[reply]));

            lastTransfer = Logger.GetTime(); // Timestamp should start immediately 

            // Each block except the last has its reply consumed here, so that response1 holds only
            // the real answer.
            if (reply < (arr.Count - 1)) // Every block except the last one
            {
               readPort();
            }
         }
      }

      string response1 = readPort();

      // This undoes the multi-block setup, so that the next request starts from the adapter's
      // normal state.
      if (arr.Count > 1 && !Logger.QuickInit)
      {
         writePort(StringTable.Get(-1452518570));
      }

      if (response1.Contains(StringTable.Get(-1452517823)) || response1.Contains(StringTable.Get(-1452517837)) || response1.Contains(StringTable.Get(-1452517825)))
      {
         return new byte[] { }; // Indicate failure!
      }

      int i = 0;

      // Skip leading lines
      while (response1.StartsWith(StringTable.Get(-1452519007)) || response1.StartsWith(StringTable.Get(-1452518996)))
      {
         for (i = 0; i < response1.Length; i++)
         {
            if (response1[i] == '\r' || response1[i] == '\n' || response1[i] == '>')
            {
               break;
            }
         }

         response1 = response1.Substring(i + 1); // Remove with whitespace
      }

      for (i = 0; i < response1.Length; i++)
      {
         if (response1[i] == '\r' || response1[i] == '\n' || response1[i] == '>')
         {
            break;
         }
      }

      string line = response1.Substring(0, i);
      response1 = response1.Substring(i + 1); // Remove with whitespace

      // Data length given on its own line
      if (line.Length == 3 && line[0] == '0')
      {
         byte expected = 0;
         try
         {
            expected = ByteFormatter.FromHex(line.Substring(1))[0];
         }
         catch (Exception) { }

         arrBytes.Add(expected);

         while (response1.Length > 2 && response1[1] == ':')
         {
            for (i = 0; i < response1.Length; i++)
            {
               if (response1[i] == '\r' || response1[i] == '\n' || response1[i] == '>')
               {
                  break;
               }
            }

            if (i > 2)
            {
               line = response1.Substring(2, i - 2);

               byte[] hhh = ByteFormatter.FromHex(line);

               for (int hh = 0; hh < hhh.Length; hh++)
               {
                  arrBytes.Add(hhh[hh]);
               }
            }

            response1 = response1.Substring(i + 1);
         }
      }
      else // Without a data length line
      {
         byte[] hh = ByteFormatter.FromHex(line);

         // A single-line reply is given a length byte computed from its own byte count, so both
         // branches return the same [count, data...] layout.
         arrBytes.Add((byte)hh.Length); // Length for consistency
         for (int eh = 0; eh < hh.Length; eh++)
         {
            arrBytes.Add(hh[eh]);
         }
      }
      Logger.Write(StringTable.Get(-1452517647) + ByteFormatter.ToHex(arrBytes.ToArray()), 0);

      byte[] trimmed = new byte[] { };

      if (arrBytes.Count > 0)
      {
         // The result is trimmed to the length it declares. If the length byte is zero, or is not
         // less than the number of bytes collected, the result is empty rather than a partial
         // frame.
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
      byte[] result = new byte[] {};

      try
      {
         // TakePort checks and sets portBusy under a lock, so only one thread sees the port as
         // free and takes it. doRead and atPresent both skip their work while portBusy is set.
         TakePort();
         lastTransfer = Logger.GetTime();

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

         lastTransfer = Logger.GetTime();
         portBusy = false;
      }
      catch (Exception ex)
      {
         // After Disconnect sets ecuDone, a failure in progress is dropped quietly. Without this
         // check the session would be ended a second time. portBusy is always cleared so that
         // other threads do not spin forever.
         if (!ecuDone)
         {
            Logger.Write(ex.Message + StringTable.Get(-1452518424), 1);
            portBusy = false;
            Logger.Write(StringTable.Get(-1452518442), 1);
            ecuGlobalDone(true);
         }

         portBusy = false;
         result = new byte[] {};
      }

      return result;
   }

   public override string DecodePayload(byte[] hex, string key, int rank, int level, string[] tags, string extra)
   {
      string ret = string.Empty;
      
      int bakk = 3; // Starting point for data
      int converting = rank + bakk;
      // Data begins at 3 + rank. Element 0 is the length, element 1 is the service, element 2 is
      // the identifier. Negative replies are decoded only for the one special key. For example,
      // rank 2 and level 2 on a 9-byte reply copy hex[5] and hex[6]. At most level bytes are
      // taken, and fewer if the reply is shorter.
      if (hex.Length > converting && (hex[1] != 0x7F || key == StringTable.Get(-1452518460)))
      {
         int l = hex.Length - converting;
         if (level < l)
         {
            l = level;
         }

         byte[] h = new byte[l];

         int i = 0;
         for (; i < h.Length; i++)
         {
            h[i] = hex[i + converting];
         }

         ret = formatValue(h, key, tags, extra);
      }

      return ret;
   }

   void writePortBinary(string command)
   {
      Logger.Write(StringTable.Get(-1452517512) + command, 0);
      
      // Characters are sent one write at a time. Together with WriteBufferSize 2 in Connect, this
      // keeps the adapter from receiving the command in a burst.
      for (int i = 0; i < command.Length; i++) // Write 1 byte at a time
      {
         myPort.Write(command.Substring(i, 1));
      }
      myPort.Write(myPort.NewLine);
   }

   string readPort()
   {
      string response = string.Empty;
      // This blocks until the prompt terminator arrives. A silent adapter makes ReadByte throw
      // after ReadTimeout, which breaks out of the loop. The caller's catch then handles it.
      while (!response.EndsWith(StringTable.Get(-1452517558))) // Wait until read is finished before continuing
      {
         response += (char)myPort.ReadByte();
      }

      Logger.Write(StringTable.Get(-1452517582) + response, 0);

      return response;
   }

   void writePort(string command)
   {
      writePortBinary(command);

      string response = readPort();
      // A missing confirmation is only logged. The command is resent once only for device type 3,
      // and the second reply is not checked.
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
      Logger.LastReadTime = 0;

      // Response cache per command
      SortedList<string, byte[]> startCache = new SortedList<string, byte[]>();

      while (!ecuDone)
      {
         Thread.Sleep(50);

         if (!((myPort != null && myPort.IsOpen) || Logger.SimulationMode))
         {
            Logger.Write(StringTable.Get(-1452518496), 1);
            return;
         }

         // A cycle runs only when givenTimeout has passed since it started and the port is free.
         // Reading the codes happens inside the same cycle.
         if (Logger.GetTime() > (Logger.LastReadTime + Logger.ReadInterval) && !portBusy)
         {
            Logger.LastReadTime = Logger.GetTime();

            if (!Logger.ReadingEnabled)
            {
               Thread.Sleep(100);
            }
            else
            {
               int i1 = 0;
               for (; i1 < readItems.Count; i1++)
               {
                  DeviceEntry ecuItem = readItems[i1];
                  if (ecuItem.Selected)
                  {
                     if (Logger.SimulationMode)
                     {
                        byte[][] cult = new byte[][] {
                           new byte[] {0x04, 0x61, 0x48, 0x01, 0x0E},  
                           new byte[] {0x0D, 0x5A, 0x91, 0x35, 0x35, 0x31, 0x38, 0x38, 0x32, 0x31, 0x34, 0x20, 0x20, 0x20},
                           new byte[] {0x0D, 0x5A, 0x92, 0x30, 0x32, 0x38, 0x31, 0x30, 0x31, 0x31, 0x34, 0x32, 0x31, 0x20},
                           new byte[] {0x03, 0x5A, 0x93, 0x00},
                           new byte[] {0x0D, 0x5A, 0x94, 0x31, 0x30, 0x33, 0x37, 0x33, 0x36, 0x37, 0x37, 0x39, 0x30, 0x20},
                           new byte[] {0x04, 0x5A, 0x95, 0xA0, 0x44},
                           new byte[] {0x06, 0x5A, 0x99, 0x20, 0x03, 0x07, 0x13},
                           new byte[] {0x03, 0x61, 0x32, 0x76},
                           new byte[] {0x06, 0x5A, 0x05, 0x09, 0x11, 0x1F, 0x25, 0x09, 0x11, 0x1F, 0x21, 0x15}};

                        byte[] responseq = cult[7];
                        ecuItem.SetTooltip(string.Concat(rand.Next(0, 100)));

                        if (ecuItem.Description == StringTable.Get(-1452518508))
                        {
                           ecuItem.SetTooltip(DecodePayload(cult[0], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else if (ecuItem.Key.StartsWith(StringTable.Get(-1452518500)))
                        {
                           ecuItem.SetTooltip(DecodePayload(cult[0], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else if (ecuItem.Key.StartsWith(StringTable.Get(-1452518519)))
                        {
                           ecuItem.SetTooltip(DecodePayload(cult[6], ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }
                        else if (ecuItem.Label == StringTable.Get(-1452519302))
                        {
                           ecuItem.SetTooltip(DecodePayload(responseq, ecuItem.Key, ecuItem.Rank, ecuItem.Level, ecuItem.Tags, ecuItem.Extra));
                        }

                        Thread.Sleep(50);
                     }
                     else
                     {
                        byte[] cachedResponse;
                        // Items that share a request are sent once per cycle and decoded from the
                        // cached reply. The cache is cleared at the end of the cycle, so values
                        // never go stale across cycles.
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

                        if (ecuDone)
                        {
                           Logger.Write(StringTable.Get(-1452519344), 1);
                           return;
                        }
                     }
                  }
               }

               if (Logger.ReadErrorsEnabled)
               {
                  List<LabelInfo> myDTCs = ReadChannelList();
                  string wogDTC = string.Empty;
                  for (int re = 0; myDTCs != null && re < myDTCs.Count; re++)
                  {
                     wogDTC += myDTCs[re].GetLabel() + StringTable.Get(-1452517520);
                  }

                  detectedCodes = wogDTC;
               }
               else
               {
                  detectedCodes = string.Empty;
               }

               if (Logger.RecordingActive)
               {
                  if (Logger.Recordings.Count > 0)
                  {
                     Logger.CurrentRecording().Record(Logger.GetTime());
                  }
               }

               cycleCompleted = true;
               // dataCycleTime grows to the longest cycle. When codes are not being erased, it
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
      while (!ecuDone)
      {
         Thread.Sleep(20);
         if (myPort == null || !myPort.IsOpen)
         {
            Logger.Write(StringTable.Get(-1452519382), 1);
            return;
         }

         // A keep-alive is sent only after presentTimeout has passed with no traffic. A reply of
         // 0x7E in element 1 resets the error count. The session ends only after two or more
         // failures in a row, and only when the latest reply was empty.
         if (Logger.GetTime() > (lastTransfer + presentTimeout) && !portBusy)
         {
            byte[] dataResponse = writePort(testerPresentCommand);
            if (dataResponse.Length >= 2 && dataResponse[1] == 0x7E)
            {
               consecutiveTesterPresentErrors = 0;
            }
            else
            {
               Logger.Write(StringTable.Get(-1452519394), 1);
               consecutiveTesterPresentErrors++;
               if (dataResponse.Length == 0 && consecutiveTesterPresentErrors > 1)
               {
                  Logger.Write(StringTable.Get(-1452519179), 1);
                  ecuGlobalDone(true);
               }
            }
         }
      }

      Logger.Write(StringTable.Get(-1452519189), 1);
   }
}
