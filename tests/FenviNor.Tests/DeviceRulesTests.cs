using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// The rules the device sessions rest on: the table packet's checksum, fault-record parsing and
/// the factory's null where no class fits.
/// </summary>
public class DeviceRulesTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "t4-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

    public DeviceRulesTests()
    {
        Directory.CreateDirectory(dir);
        PortSettings.SetStartupPath(dir);
        Logger.Close();
        Logger.SimulationMode = true;
    }

    public void Dispose()
    {
        Logger.SimulationMode = false;
        PortSettings.SetInterfaceType(0);
        for (int slot = 0; slot < 4; slot++)
        {
            PortSettings.SetSlotType(slot, 0);
        }
        Logger.Close();
        Directory.Delete(dir, true);
    }

    private static string S(int key)
    {
        return StringTable.Get(key);
    }

    [Fact]
    public void TablePacketCarriesTheByteSumOfItsBodyUnderTheKey()
    {
        List<byte> packet = DeviceProbe2.BuildPacket(new List<string> { "AB", "C" });
        Assert.Equal(2048, packet.Count);
        byte[] key = packet.Take(64).ToArray();
        byte[] body = packet.Skip(64).ToArray();
        ByteFormatter.XorWithKey(ref body, key);
        Assert.Equal(new byte[] { 0xCD, 2, 0, 0x41, 0x42, 0, 0x43, 0, 0 }, body.Skip(1).Take(9));
        Assert.Equal((byte)body.Skip(1).Sum(b => b), body[0]);
    }

    [Fact]
    public void FaultRecordsAreParsedByTheirProtocolsLayout()
    {
        PortSettings.SetInterfaceType(1);
        // 5-byte records from offset 2, repeated codes merged; the last one ends the reply.
        DeviceBase2 records = DeviceBase2.Create(S(-1453022410), S(-1452516311), 0x10, new List<DeviceEntry>(), new List<DeviceEntry>(), string.Empty);
        Assert.Equal(new[] { "3C", "0E", "02" }, records.ReadFaults().Select(fault => fault.Key));
        // The same layout through the adapter: a reply whose last record is cut short gives only
        // its whole records.
        PortSettings.SetInterfaceType(2);
        DeviceBase2 adapter = DeviceBase2.Create(S(-1453022410), string.Empty, 0x10, new List<DeviceEntry>(), new List<DeviceEntry>(), string.Empty);
        typeof(AdapterDevice).GetField("simulatedFaultResponse", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(adapter, new byte[] { 8, 252, 60, 75, 49, 115, 8, 14, 71 });
        Assert.Equal(new[] { "3C" }, adapter.ReadFaults().Select(fault => fault.Key));

        // 4-byte records after the status mask; the code's top two bits pick its letter.
        PortSettings.SetInterfaceType(2);
        DeviceBase2 uds = DeviceBase2.Create(S(-1453022214), string.Empty, 0x10, new List<DeviceEntry>(), new List<DeviceEntry>(), string.Empty);
        Assert.Equal(new[] { S(-1452518030) + "0115", S(-1452518022) + "0123", S(-1452518046) + "1601" }, uds.ReadFaults().Select(fault => fault.Label));
    }

    [Fact]
    public void FactoryGivesNullWhereNoClassFitsTheProtocolAndInterface()
    {
        PortSettings.SetInterfaceType(2);
        Assert.Null(DeviceBase2.Create("unknown", string.Empty, 0x10, null, null, string.Empty));
        // The 1200-baud line needs the cable or the pass-through adapter.
        Assert.Null(DeviceBase2.Create(S(-1453022449), string.Empty, 0x10, null, null, string.Empty));

        // The port scan takes the first configured interface whose kind has a class.
        PortSettings.SetSlotType(0, 0);
        PortSettings.SetSlotType(1, 2);
        PortSettings.SetSlotType(2, 0);
        PortSettings.SetSlotType(3, 0);
        Assert.False(DeviceProbe2.ScanPorts("unknown"));
        Assert.True(DeviceProbe2.ScanPorts(S(-1453022410)));
        Assert.Equal(2, PortSettings.GetInterfaceType());
    }
}
