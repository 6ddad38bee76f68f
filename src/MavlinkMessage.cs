using System;
using System.Collections.Generic;

namespace MavlinkDebugger
{
    public class MavlinkField
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    // A decoded MAVLink 1.0 message: its name and its fields in wire order.
    public class MavlinkMessage
    {
        private class Definition
        {
            public string Name;
            public int CrcExtra;
            public string[] Fields;
        }

        // The defined messages by id; each field is "type name", in wire order.
        private static readonly Dictionary<int, Definition> Definitions = new Dictionary<int, Definition>
        {
            { 0, new Definition { Name = "HEARTBEAT", CrcExtra = 50, Fields = new[] { "uint32 custom_mode", "uint8 type", "uint8 autopilot", "uint8 base_mode", "uint8 system_status", "uint8 mavlink_version" } } },
            { 30, new Definition { Name = "ATTITUDE", CrcExtra = 39, Fields = new[] { "uint32 time_boot_ms", "float roll", "float pitch", "float yaw", "float rollspeed", "float pitchspeed", "float yawspeed" } } }
        };

        public string Name { get; private set; }
        public List<MavlinkField> Fields { get; private set; }

        // The grid shows a message by this, in place of its type name.
        public override string ToString()
        {
            return Name;
        }

        // Checks the packet whose 0xFE is at data[start], and decodes it when its message is defined and
        // its checksum matches. An undefined id leaves message null and counts as matching, since its
        // checksum can't be checked without its CRC extra. Returns false for a failed checksum.
        public static bool Decode(byte[] data, int start, out MavlinkMessage message)
        {
            message = null;
            Definition definition;
            if (!Definitions.TryGetValue(data[start + 5], out definition))
            {
                return true;
            }
            var end = start + 6 + data[start + 1];
            var crc = 0xFFFF;
            for (var i = start + 1; i <= end; i++)
            {
                // X.25 CRC over LEN to the end of the payload, then the CRC extra.
                var b = i < end ? data[i] : definition.CrcExtra;
                var tmp = (b ^ crc) & 0xFF;
                tmp = (tmp ^ (tmp << 4)) & 0xFF;
                crc = ((crc >> 8) ^ (tmp << 8) ^ (tmp << 3) ^ (tmp >> 4)) & 0xFFFF;
            }
            if (crc != (data[end] | data[end + 1] << 8))
            {
                return false;
            }
            message = new MavlinkMessage { Name = definition.Name, Fields = new List<MavlinkField>() };
            var offset = start + 6;
            foreach (var field in definition.Fields)
            {
                var parts = field.Split(' ');
                var value = parts[0] == "uint8" ? data[offset] : parts[0] == "uint32" ? (object)BitConverter.ToUInt32(data, offset) : BitConverter.ToSingle(data, offset);
                message.Fields.Add(new MavlinkField { Name = parts[1], Value = value });
                offset += parts[0] == "uint8" ? 1 : 4;
            }
            return true;
        }
    }
}
