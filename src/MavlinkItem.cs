namespace MavlinkDebugger
{
    // One piece of a log file, as a row of the grid.
    public class MavlinkItem
    {
        public enum MavlinkItemType
        {
            Packet,
            FailedCRC,
            UnusedBytes
        }

        public MavlinkItemType ItemType { get; set; }

        // The decoded message; null for unused bytes, a failed checksum or an undefined message id.
        public MavlinkMessage MessageObject { get; set; }

        // The item's bytes as hex text.
        public string Bytes { get; set; }
    }
}
