using System;
using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // an objective (.OBJ): name number, supply state and the status of its features
    public class Objective : CampaignBase
    {
        // Falcon's grid cell size, in feet
        private const double FeetPerKm = 3279.98;

        public uint lastRepair;
        public byte supply;
        public byte fuel;
        public byte losses;
        public byte numStatuses;
        public byte[] fstatus;
        public short nameId;

        // not in the save: CampObjData.XML gives an objective's name, and its position and heading when it is moved
        public char[] CampName;
        public SimPosition simPostion;
        public float simHeaing;

        // a copy of this objective, as the readers keep one in their lists
        public Objective Copy()
        {
            return (Objective)MemberwiseClone();
        }

        public Objective(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            lastRepair = CampaignBytes.UInt(bytes, ref offset);
            offset += 4; // objective flags
            supply = bytes[offset++];
            fuel = bytes[offset++];
            losses = bytes[offset++];
            numStatuses = bytes[offset++];
            fstatus = CampaignBytes.Bytes(bytes, ref offset, numStatuses);
            offset += 1; // priority
            nameId = CampaignBytes.Short(bytes, ref offset);
            offset += 9; // parent, first owner
            byte links = bytes[offset++];
            offset += links * ((int)MoveType.MOVEMENT_TYPES + 8); // each link's costs and objective id
            if (bytes[offset++] == 1)
            {
                offset += 32; // detection ratios of the 8 radar arcs
            }

            // the middle of the objective's grid cell, as Falcon places it in the sim
            simPostion.x = (y + 0.5) * FeetPerKm;
            simPostion.y = (x + 0.5) * FeetPerKm;
            simPostion.z = z;
        }
    }

    // what has changed in an objective since the scenario was made (.OBD)
    public class ObjectiveDeltas
    {
        public VU_ID id;
        public uint lastRepair;
        public byte owner;
        public byte supply;
        public byte fuel;
        public byte losses;
        public byte numFstatus;
        public byte[] fStatus;

        public ObjectiveDeltas(byte[] bytes, ref int offset, int version)
        {
            id = CampaignBytes.Id(bytes, ref offset);
            lastRepair = CampaignBytes.UInt(bytes, ref offset);
            owner = bytes[offset++];
            supply = bytes[offset++];
            fuel = bytes[offset++];
            losses = bytes[offset++];
            numFstatus = bytes[offset++];
            fStatus = new byte[numFstatus];
            int saved = version >= 64 ? numFstatus : 1; // before 64 one status byte was saved, whatever the count
            Array.Copy(bytes, offset, fStatus, 0, Math.Min(saved, numFstatus));
            offset += saved;
        }
    }
}
