using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // a battalion (GroundUnit reads its orders, division and assigned objective)
    public class Battalion : GroundUnit
    {
        public Battalion(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            offset += 30; // last move, last combat, parent, last objective, supply, fatigue, morale, heading, final heading, position
        }
    }

    // a brigade: the battalions that are its elements
    public class Brigade : GroundUnit
    {
        public VU_ID[] element;

        public Brigade(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            element = new VU_ID[bytes[offset++]];
            for (int i = 0; i < element.Length; i++)
            {
                element[i] = CampaignBytes.Id(bytes, ref offset);
            }
        }
    }

    // a naval task force
    public class TaskForce : Unit
    {
        public TaskForce(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            offset += 2; // orders, supply
        }
    }
}
