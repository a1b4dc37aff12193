using System;
using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // what every unit and objective record of a save starts with
    public class CampaignBase
    {
        public VU_ID id;
        public ushort entityType;
        public short x;
        public short y;
        public float z;
        public byte owner;
        public short campId;

        protected CampaignBase()
        {
        }

        // the index of the entity with this id in a table, -1 when it is not there
        public static int IndexOf(CampaignBase[] table, VU_ID id)
        {
            for (int i = 0; table != null && i < table.Length; i++)
            {
                if (table[i] != null && table[i].id.num_ == id.num_ && table[i].id.creator_ == id.creator_)
                {
                    return i;
                }
            }
            return -1;
        }

        public CampaignBase(byte[] bytes, ref int offset, int version)
        {
            id = CampaignBytes.Id(bytes, ref offset);
            entityType = CampaignBytes.UShort(bytes, ref offset);
            x = CampaignBytes.Short(bytes, ref offset);
            y = CampaignBytes.Short(bytes, ref offset);
            if (version >= 70)
            {
                z = CampaignBytes.Float(bytes, ref offset);
            }

            offset += 8; // spot time, spotted, base flags
            owner = bytes[offset++];
            campId = CampaignBytes.Short(bytes, ref offset);
        }
    }

    // a unit of any kind (.UNI): roster, flags, name number and route
    public class Unit : CampaignBase
    {
        public int roster;
        public int unit_flags;
        public short name_id;
        public ushort numWaypoints;
        public Waypoint[] waypoints;

        protected Unit()
        {
        }

        public Unit(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            offset += 4; // last check
            roster = CampaignBytes.Int(bytes, ref offset);
            unit_flags = CampaignBytes.Int(bytes, ref offset);
            offset += 23; // destination x and y, target id, cargo id, moved, losses, tactic
            offset += version >= 71 ? 2 : 1; // current waypoint
            name_id = CampaignBytes.Short(bytes, ref offset);
            offset += 2; // reinforcement
            numWaypoints = version >= 71 ? CampaignBytes.UShort(bytes, ref offset) : bytes[offset++];
            waypoints = new Waypoint[numWaypoints];
            for (int i = 0; i < numWaypoints; i++)
            {
                waypoints[i] = new Waypoint(bytes, ref offset, version);
            }
        }
    }

    // a waypoint of a unit's route; Flags holds Falcon's WPF_ bits
    public class Waypoint
    {
        public uint Flags;

        public Waypoint(byte[] bytes, ref int offset, int version)
        {
            byte haves = bytes[offset++];
            offset += 13; // grid x, y and z, arrival, action, en route action, formation
            Flags = version >= 72 ? CampaignBytes.UInt(bytes, ref offset) : CampaignBytes.UShort(bytes, ref offset);
            if ((haves & 2) != 0)
            {
                offset += 9; // target id and building
            }

            if ((haves & 1) != 0)
            {
                offset += 4; // departure
            }
        }
    }

    // the reads the campaign records share: little-endian values that move the offset on
    internal static class CampaignBytes
    {
        public static short Short(byte[] bytes, ref int offset)
        {
            offset += 2;
            return BitConverter.ToInt16(bytes, offset - 2);
        }

        public static ushort UShort(byte[] bytes, ref int offset)
        {
            offset += 2;
            return BitConverter.ToUInt16(bytes, offset - 2);
        }

        public static int Int(byte[] bytes, ref int offset)
        {
            offset += 4;
            return BitConverter.ToInt32(bytes, offset - 4);
        }

        public static uint UInt(byte[] bytes, ref int offset)
        {
            offset += 4;
            return BitConverter.ToUInt32(bytes, offset - 4);
        }

        public static float Float(byte[] bytes, ref int offset)
        {
            offset += 4;
            return BitConverter.ToSingle(bytes, offset - 4);
        }

        public static VU_ID Id(byte[] bytes, ref int offset)
        {
            VU_ID id = default(VU_ID);
            id.num_ = UInt(bytes, ref offset);
            id.creator_ = UInt(bytes, ref offset);
            return id;
        }

        public static byte[] Bytes(byte[] bytes, ref int offset, int count)
        {
            byte[] result = new byte[count];
            Array.Copy(bytes, offset, result, 0, count);
            offset += count;
            return result;
        }

        // a fixed-length text field, cut at its first NUL
        public static string Text(byte[] bytes, ref int offset, int count)
        {
            string text = System.Text.Encoding.Default.GetString(bytes, offset, count);
            offset += count;
            int end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }

        // the LZSS data from offset on (compressedSize bytes at least), expanded to size bytes
        public static byte[] Expand(byte[] bytes, int offset, int compressedSize, int size)
        {
            if (compressedSize < 0 || size < 0 || offset + compressedSize > bytes.Length)
            {
                throw new System.IO.InvalidDataException("The block is shorter than its header says");
            }

            byte[] compressed = new byte[bytes.Length - offset];
            Array.Copy(bytes, offset, compressed, 0, compressed.Length);
            return IxleVik.SolbeRio.Lzss.Decompress(compressed, size);
        }

        // a block whose records do not end where its data does was read with the wrong version or is corrupt
        public static void End(byte[] data, int offset, int slack)
        {
            if (offset > data.Length || offset < data.Length - slack)
            {
                throw new System.IO.InvalidDataException("The records do not end where the block does");
            }
        }
    }
}
