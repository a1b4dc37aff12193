using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // a team (.TEA): who is its country number
    public class Team
    {
        public byte who;
        public string name;

        public Team(byte[] bytes, ref int offset, int version)
        {
            offset += 10; // id, entity type
            who = bytes[offset++];
            offset += 433; // side, flags, members, stances, commanders, experience, supply, ratings, statistics, bonuses, priorities, flag, colour, equipment
            name = CampaignBytes.Text(bytes, ref offset, 20);
            offset += 275; // motto, ground action, defensive and offensive air actions
        }
    }

    // a division of the ground war: the brigades and battalions that carry its number for one owner
    public class Division
    {
        public short nid;
        public short owner;
        public byte type;
        public short x;
        public short y;
        public byte elements;
        public VU_ID[] element;
    }

    // a team's air tasking manager (held in the .TEA after each team)
    public class AirTaskingManager
    {
    }

    // a team's ground tasking manager
    public class GroundTaskingManager
    {
    }

    // a team's naval tasking manager
    public class NavalTaskingManager
    {
    }

    // the campaign as a whole
    public class Campaign
    {
    }
}
