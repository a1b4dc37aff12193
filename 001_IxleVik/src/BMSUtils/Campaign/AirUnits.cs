using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // a flight: its mission, squadron, aircraft and callsign
    public class Flight : Unit
    {
        public byte mission;
        public VU_ID squadron;
        public byte[] plane_stats;
        public byte callsign_id;
        public byte callsign_num;

        public Flight(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            offset += 26; // z, fuel burnt, last move, last combat, time on target, mission over time, mission target
            byte loadouts = bytes[offset++];
            offset += loadouts * (version >= 73 ? 48 : 32); // 16 weapon ids (2 bytes each from 73 on) and 16 counts a loadout
            mission = bytes[offset++];
            offset += version > 65 ? 14 : 12; // old mission (66 on), last direction, priority, mission id, eval flags, context (66 on), package
            squadron = CampaignBytes.Id(bytes, ref offset);
            offset += version > 65 ? 16 : 8; // requester (66 on), slots, pilots
            plane_stats = CampaignBytes.Bytes(bytes, ref offset, 4);
            offset += 5; // player slots, last player slot
            callsign_id = bytes[offset++];
            callsign_num = bytes[offset++];
            if (version >= 72)
            {
                offset += 4; // refuel quantity
            }
        }
    }

    // a squadron; squadronName and texSet come from the campaign header's SquadInfo, not from the .UNI
    public class Squadron : Unit
    {
        public string squadronName;
        public short texSet;

        public Squadron(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            offset += 5; // fuel, specialty
            offset += version >= 72 ? 600 : version >= 69 ? 220 : 200; // stores
            offset += 591; // 48 pilots, schedule, airbase, hot spot, rating, kills, missions, score, losses, patch
        }
    }

    // a package: the flights that are its elements
    public class Package : Unit
    {
        public VU_ID[] element;

        public Package(byte[] bytes, ref int offset, int version)
            : base(bytes, ref offset, version)
        {
            element = new VU_ID[bytes[offset++]];
            for (int i = 0; i < element.Length; i++)
            {
                element[i] = CampaignBytes.Id(bytes, ref offset);
            }

            offset += 40; // interceptor, awacs, jstar, ecm, tanker
            byte waitCycles = bytes[offset++];
            if ((unit_flags & 0x100000) != 0 && waitCycles == 0)
            {
                // a final package keeps only what its mission request asked for
                offset += 31; // requests, responses, mission, context, requester, target, time on target, action, priority
            }
            else
            {
                offset += 37; // flights, wait for, ingress, egress, break and turn points, takeoff, turn time, flags, caps, requests, responses
                for (int route = 0; route < 2; route++)
                {
                    byte count = bytes[offset++];
                    for (int i = 0; i < count; i++)
                    {
                        new Waypoint(bytes, ref offset, version); // ingress, then egress waypoints
                    }
                }

                offset += 76; // mission request
            }
        }
    }
}
