using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

/// <summary>
/// Sessions built by DeviceBase2's factory and run in the program's simulation mode (Logger.SimulationMode).
/// </summary>
public class DeviceSessionTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "t4-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

    public DeviceSessionTests()
    {
        Directory.CreateDirectory(dir);
        PortSettings.SetStartupPath(dir);
        Logger.Close();
        Logger.SimulationMode = true;
        // Live values are read while their page is shown, one cycle per wait (Logger.ReadInterval); a window test
        // may have left another page and its rate's long wait.
        Logger.ReadingEnabled = true;
        Logger.ReadInterval = 0;
    }

    public void Dispose()
    {
        Logger.SimulationMode = false;
        Logger.ReadErrorsEnabled = false;
        PortSettings.SetInterfaceType(0);
        Logger.Close();
        Directory.Delete(dir, true);
    }

    private static string S(int key)
    {
        return StringTable.Get(key);
    }

    private static DeviceEntry Entry(byte[] request, int rank, int level, string label)
    {
        return new DeviceEntry(new byte[][] { request }, rank, level, label, string.Empty, string.Empty, string.Empty, new string[0], string.Empty);
    }

    private static DeviceBase2 Build(int kind, int protocol, int mode, string variant, List<DeviceEntry> entries, List<DeviceEntry> extra)
    {
        PortSettings.SetInterfaceType(kind);
        return DeviceBase2.Create(S(protocol), variant, 0x10, entries, extra, mode == 0 ? string.Empty : S(mode));
    }

    /// <summary>
    /// A live session of each kind of class: connect and identify, a live value, the fault codes
    /// (-1: the class has no fault request, null), clearing them, one command, and the forced
    /// disconnect with its end event. MeterReader's simulated fault replies are hidden strings
    /// (not hex with the stand-in table), so its fault read is left out.
    /// </summary>
    [Theory]
    [InlineData(2, -1453022410, 0, "AdapterDevice", 4)]
    [InlineData(1, -1453022410, 0, "PortSession", 4)]
    [InlineData(2, -1453022214, 0, "SerialDeviceSession2", 3)]
    [InlineData(1, -1453022449, 0, "MeterReader", -2)]
    [InlineData(2, -1453022462, -1452975325, "EcuHandshakeCommand", -1)]
    public void LiveSessionRunsEveryJobInSimulation(int kind, int protocol, int mode, string type, int faults)
    {
        DeviceEntry ident = Entry(new byte[] { 2, 0x1A, 0x97 }, 1, 5, "id");
        ident.Key = S(-1452517238);
        ident.Index = 1770;
        DeviceEntry value = Entry(new byte[] { 3, 0x21, 1, 0 }, 2, 1, "value");
        value.Selected = true;
        DeviceBase2 session = Build(kind, protocol, mode, string.Empty, new List<DeviceEntry> { ident }, new List<DeviceEntry> { value });
        Assert.Equal(type, session.GetType().Name);
        ManualResetEvent connected = new ManualResetEvent(false);
        List<MessageArgs> results = new List<MessageArgs>();
        List<bool> ends = new List<bool>();
        session.Connected += (s, e) => connected.Set();
        session.CommandResult += (s, e) => results.Add(e);
        session.Finished += (s, e) => ends.Add(e.IsForced());

        new Thread(session.Start).Start();
        Assert.True(connected.WaitOne(10000));
        Assert.True(session.IsConnected());
        Assert.NotEqual(string.Empty, ident.GetTooltip());
        Assert.NotEqual(string.Empty, session.GetIdentifier());

        session.SetCycleCompleted(false);
        Assert.True(Ui.WaitFor(() => session.IsCycleCompleted() && value.GetTooltip() != string.Empty, 5000));

        if (faults == -1)
        {
            Assert.Null(session.ReadFaults());
        }
        else if (faults >= 0)
        {
            Assert.Equal(faults, session.ReadFaults().Count);
        }
        session.ClearFaults();
        if (faults > 0)
        {
            Assert.Empty(session.ReadFaults());
        }

        session.RunCommand(Entry(new byte[] { 2, 0x30, 1 }, 1, 1, "command"));
        Assert.Single(results);

        session.Disconnect(false, true);
        Assert.Equal(new[] { true }, ends);
        Assert.False(session.IsConnected());
    }

    /// <summary>
    /// The coding job of -1453022462: its connect reads the configuration, info and status blocks
    /// three times through sessions from the factory and lists the modules; a bit edit changes the
    /// block; writing sends the block to each responding module through a fresh session and ends
    /// with the log upload, which fails (hidden server), and the result; then the end event. In
    /// simulation the program's command path only reports (ProcessRecord), so the bit edit and the
    /// write are called directly.
    /// </summary>
    [Fact]
    public void CodingRunReadsTheBlocksAndWritesEachRespondingModule()
    {
        byte[] config = new byte[40];
        config[0] = 39;
        config[2] = 0xA0;
        byte[] status = new byte[24];
        status[0] = 23;
        status[14] = 0x01;
        DeviceEntry configItem = Entry(config, 1, 40, "config");
        configItem.Address = S(-1452874412);
        DeviceEntry infoItem = Entry(new byte[] { 6, 0x1A, 0x9B, 1, 2, 3, 4 }, 1, 5, "info");
        infoItem.Address = S(-1452874432);
        DeviceEntry statusItem = Entry(status, 1, 24, "status");
        statusItem.Address = S(-1452874420);
        List<DeviceEntry> reads = new List<DeviceEntry> { configItem, infoItem, statusItem };
        DeviceEntry module = Entry(new byte[] { 0 }, 1, 1, "module");
        module.Tags = new[] { "01" };
        module.Key = "17T";
        DeviceBase2 job = Build(2, -1453022462, 0, "T", reads, new List<DeviceEntry> { module });
        Assert.IsType<FtpUploadJob>(job);
        List<string> progress = new List<string>();
        List<MessageArgs> results = new List<MessageArgs>();
        List<bool> ends = new List<bool>();
        job.StatusMessage += (s, e) => progress.Add(e.Status);
        job.CommandResult += (s, e) => results.Add(e);
        job.Finished += (s, e) => ends.Add(e.IsForced());

        job.Start();
        Assert.True(job.IsConnected());
        Assert.Contains(reads, row => row.Label == "module");

        DeviceEntry bits = Entry(new byte[] { 0 }, 1, 1, "bits");
        bits.Packets = new byte[][] { new byte[] { 0 }, new byte[] { 0, 0, 0, 0x05 } };
        bits.Tags = new[] { "0F" };
        Invoke(job, "ApplyBits", bits);
        Assert.Equal("A5", job.DecodeKeySegment(null, S(-1452517238), 1, 1, null, string.Empty));
        // An edit past the end of the block grows it.
        DeviceEntry tail = Entry(new byte[] { 0 }, 100, 1, "tail");
        tail.Packets = new byte[][] { new byte[] { 0 }, new byte[103] };
        tail.Packets[1][102] = 0x05;
        tail.Tags = new[] { "0F" };
        Invoke(job, "ApplyBits", tail);
        Assert.Equal("05", job.DecodeKeySegment(null, S(-1452517238), 100, 1, null, string.Empty));

        Invoke(job, "WriteCoding", bits);
        Assert.Equal(2, progress.Count);
        // No failure reason for the module, no failure details, and the upload's failure logged.
        Assert.DoesNotContain(S(-1452875114), progress[1]);
        Assert.Equal(string.Empty, results.Last().Details);
        Assert.Contains(S(-1452874947), Logger.GetText());

        job.Disconnect(false, true);
        Assert.Equal(new[] { true }, ends);
    }

    private static void Invoke(object target, string method, DeviceEntry entry)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { entry });
    }
}
