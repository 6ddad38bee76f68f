/*
 * xUnit tests that feed hex strings through ProcessLogFile and check the resulting items. They
 * cover decoding of both defined messages in tlog mode, and how a raw stream splits into packet,
 * failed-checksum and unused items. They also check that a second load replaces the first and
 * closes its stream.
 */
using System;
using System.IO;
using System.Linq;
using MavlinkDebugger;
using Xunit;

public class MavlinkDebuggerVmTests
{
    // Packets from an independent MAVLink encoder.
    const string Heartbeat = "fe09070101000500000002035104034131";
    const string Attitude = "fe1c0801011ee80300000000003f000080be0000c03f00000000000000000000003eece6";
    const string SystemTime = "fe0c0901010200000000000000002a0000002b4f";

    static MavlinkItem[] Load(MavlinkDebuggerVm vm, string hex, bool? mavlinkFormat)
    {
        vm.ProcessLogFile(new MemoryStream(Convert.FromHexString(hex)), mavlinkFormat);
        return vm.MavlinkItems.ToArray();
    }

    [Fact]
    public void LoadsTlogPacketsAndDecodesThem()
    {
        // The 8-byte prefixes stand where tlog timestamps go. They yield no item, because each
        // unused run ends where the timestamp begins.
        var items = Load(new MavlinkDebuggerVm(), "0001020304050607" + Heartbeat + "08090a0b0c0d0e0f" + Attitude, true);

        Assert.Equal(2, items.Length);
        Assert.Equal("FE 09 07 01 01 00 05 00 00 00 02 03 51 04 03 41 31", items[0].Bytes);
        Assert.Equal("HEARTBEAT", items[0].MessageObject.ToString());
        Assert.Equal("custom_mode=5 type=2 autopilot=3 base_mode=81 system_status=4 mavlink_version=3",
            string.Join(" ", items[0].MessageObject.Fields.Select(f => f.Name + "=" + f.Value)));
        Assert.Equal("ATTITUDE", items[1].MessageObject.Name);
        // Values are boxed uint and float, so their types must match as well as their numbers.
        Assert.Equal(new object[] { 1000u, 0.5f, -0.25f, 1.5f, 0f, 0f, 0.125f }, items[1].MessageObject.Fields.Select(f => f.Value));
        Assert.All(items, i => Assert.Equal(MavlinkItem.MavlinkItemType.Packet, i.ItemType));
    }

    /// <summary>
    /// Each expected string gives type:message per item, and a null message prints nothing after
    /// the colon. The second case changes one payload byte, so its checksum fails. SystemTime has
    /// no definition, so it is a packet without a message. The truncated tail becomes unused bytes.
    /// </summary>
    [Theory]
    [InlineData("0102" + Heartbeat, "UnusedBytes: Packet:HEARTBEAT")]
    [InlineData("fe09070101000600000002035104034131", "FailedCRC:")]
    [InlineData(SystemTime + Heartbeat, "Packet: Packet:HEARTBEAT")]
    [InlineData(Heartbeat + "fe1c0801011ee803", "Packet:HEARTBEAT UnusedBytes:")]
    public void SplitsRawStreamIntoItems(string hex, string expected)
    {
        var items = Load(new MavlinkDebuggerVm(), hex, false);

        Assert.Equal(expected, string.Join(" ", items.Select(i => i.ItemType + ":" + i.MessageObject)));
    }

    [Fact]
    public void SecondLoadReplacesFirstAndClosesStream()
    {
        var vm = new MavlinkDebuggerVm();
        Load(vm, Heartbeat, false);
        var stream = new MemoryStream(Convert.FromHexString(Attitude));
        vm.ProcessLogFile(stream, false);

        Assert.Equal("ATTITUDE", vm.MavlinkItems.Single().MessageObject.Name);
        // The stream was closed inside ProcessLogFile, so CanRead is false.
        Assert.False(stream.CanRead);
    }
}
