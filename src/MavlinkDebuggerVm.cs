/*
 * Splits a MAVLink log into rows for the grid. ProcessLogFile scans the whole byte array for
 * packet starts and decodes each packet through MavlinkMessage.Decode. The bytes between packets
 * become unused-byte rows. Each load clears and refills the one observable collection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace MavlinkDebugger
{
    // MainPage's DataContext: the items of the loaded log file, in file order.
    public class MavlinkDebuggerVm
    {
        public MavlinkDebuggerVm()
        {
            MavlinkItems = new ObservableCollection<MavlinkItem>();
        }

        public ObservableCollection<MavlinkItem> MavlinkItems { get; private set; }

        // mavlinkFormat true: a .tlog, with an 8-byte timestamp before each packet; otherwise a bare stream.
        public void ProcessLogFile(Stream stream, bool? mavlinkFormat)
        {
            // Reads the whole file at once, so the stream must report its Length.
            var data = new BinaryReader(stream).ReadBytes((int)stream.Length);
            stream.Close();
            MavlinkItems.Clear();
            // Only true selects tlog mode; null and false both mean a bare stream.
            var skip = mavlinkFormat == true ? 8 : 0;
            var unusedStart = 0;
            var pos = 0;
            // Keeps start + 1 inside the array, so the LEN byte can be read.
            while (pos + skip + 1 < data.Length)
            {
                var start = pos + skip;
                // Six header bytes, LEN payload bytes and two checksum bytes: a heartbeat with LEN
                // 9 is 17 bytes.
                var length = data[start + 1] + 8;
                if (data[start] != 0xFE || start + length > data.Length)
                {
                    pos++;
                    continue;
                }
                // The run ends at pos, not at start, so a tlog timestamp belongs to no item.
                AddItem(MavlinkItem.MavlinkItemType.UnusedBytes, data, unusedStart, pos - unusedStart, null);
                MavlinkMessage message;
                var type = MavlinkMessage.Decode(data, start, out message) ? MavlinkItem.MavlinkItemType.Packet : MavlinkItem.MavlinkItemType.FailedCRC;
                AddItem(type, data, start, length, message);
                pos = unusedStart = start + length;
            }
            // Flushes trailing bytes, such as a truncated last packet.
            AddItem(MavlinkItem.MavlinkItemType.UnusedBytes, data, unusedStart, data.Length - unusedStart, null);
        }

        private void AddItem(MavlinkItem.MavlinkItemType type, byte[] data, int start, int count, MavlinkMessage message)
        {
            // An empty run of unused bytes is no item.
            if (count > 0)
            {
                MavlinkItems.Add(new MavlinkItem { ItemType = type, Bytes = BitConverter.ToString(data, start, count).Replace('-', ' '), MessageObject = message });
            }
        }
    }
}
