using System;
using System.IO;
using System.Linq;
using System.Text;
using static BMSUtils.F4Structs;

namespace PribeTia.Tests
{
    // What a test says of one unit or objective; the writers give the other fields of its record Falcon's defaults
    public class CampEntity
    {
        public short Type;
        public uint Id;
        public short CampId;
        public byte Owner;
        public short X;
        public short Y;
        public int Roster;
        public int Flags;
        public short NameId;
        public uint[] Waypoints = new uint[0];
        public byte Mission;
        public uint Squadron;
        public byte CallsignId;
        public byte CallsignNum;
        public byte[] PlaneStats = new byte[4];
        public uint[] Elements = new uint[0];
        public short Division;
        public byte[] Status = new byte[0];
    }

    // Writes a campaign save's embedded files in Falcon's layouts (version 54 on), and whole saves (.cam/.tac/.trn)
    public static class CampaignData
    {
        // the creator of every id written
        public const uint Creator = 7;

        // the entity types of UnitClassTable's entries (a record's type is its class table index + 100)
        public const short FlightType = 100, PackageType = 101, SquadronType = 102, BattalionType = 103, BrigadeType = 104, TaskForceType = 105, AirbaseType = 106;

        // a class table (domain, class, type) with one entry for each kind of unit, and an airbase objective
        public static Falcon4EntityClassType[] UnitClassTable()
        {
            byte[][] infos = { new byte[] { 2, 6, 1 }, new byte[] { 2, 6, 2 }, new byte[] { 2, 6, 3 }, new byte[] { 3, 6, 1 }, new byte[] { 3, 6, 2 }, new byte[] { 4, 6, 1 }, new byte[] { 3, 4, 1 } };
            return infos.Select(info => new Falcon4EntityClassType { vuClassData = new VuEntityType { classInfo_ = new byte[] { info[0], info[1], info[2], 0, 0, 0, 0, 0 } } }).ToArray();
        }

        // an LZSS stream of literals only: a flags byte of 0xFF before every 8 bytes
        public static byte[] Lzss(byte[] data)
        {
            return Write(w =>
            {
                for (int i = 0; i < data.Length; i += 8)
                {
                    w.Write((byte)0xFF);
                    w.Write(data, i, Math.Min(8, data.Length - i));
                }
            });
        }

        public static byte[] Flight(int version, CampEntity e)
        {
            return UnitRecord(version, e, w =>
            {
                w.Write(1500f); // z
                w.Write(100); // fuel burnt
                w.Write(new uint[] { 1, 2, 3, 4 }.SelectMany(BitConverter.GetBytes).ToArray()); // last move, last combat, time on target, mission over time
                w.Write((short)9); // mission target
                w.Write((byte)2); // loadouts
                for (int l = 0; l < 2; l++)
                {
                    for (int k = 0; k < 16; k++)
                    {
                        if (version >= 73)
                        {
                            w.Write((ushort)(300 + k)); // weapon ids
                        }
                        else
                        {
                            w.Write((byte)(30 + k));
                        }
                    }

                    w.Write(Enumerable.Repeat((byte)2, 16).ToArray()); // weapon counts
                }

                w.Write(e.Mission);
                if (version > 65)
                {
                    w.Write((byte)0x55); // old mission
                }

                w.Write(new byte[] { 4, 5, 6 }); // last direction, priority, mission id
                w.Write((byte)0x66); // eval flags
                if (version > 65)
                {
                    w.Write((byte)0x77); // mission context
                }

                Id(w, 9999); // package
                Id(w, e.Squadron);
                if (version > 65)
                {
                    Id(w, 8888); // requester
                }

                w.Write(new byte[] { 0, 1, 2, 3 }); // slots
                w.Write(new byte[] { 9, 9, 9, 9 }); // pilots
                w.Write(e.PlaneStats);
                w.Write(new byte[] { 0xEE, 0xEE, 0xEE, 0xEE, 0xEE }); // player slots, last player slot
                w.Write(e.CallsignId);
                w.Write(e.CallsignNum);
                if (version >= 72)
                {
                    w.Write(5000u); // refuel quantity
                }
            });
        }

        public static byte[] Squadron(int version, CampEntity e)
        {
            return UnitRecord(version, e, w =>
            {
                w.Write(20000); // fuel
                w.Write((byte)1); // specialty
                w.Write(Enumerable.Repeat((byte)0xAB, version >= 72 ? 600 : version >= 69 ? 220 : 200).ToArray()); // stores
                for (int p = 0; p < 48; p++)
                {
                    w.Write((short)p); // pilot id
                    w.Write(new byte[] { 1, 2, 3, 4, 5, 6 }); // skill and rating, status, aa, ag, as and an kills
                    w.Write((short)7); // missions flown
                }

                w.Write(Enumerable.Repeat(-1, 16).SelectMany(BitConverter.GetBytes).ToArray()); // schedule
                Id(w, 500); // airbase
                Id(w, 501); // hot spot
                w.Write(Enumerable.Repeat((byte)3, 16).ToArray()); // rating
                w.Write(Enumerable.Repeat((short)11, 6).SelectMany(BitConverter.GetBytes).ToArray()); // kills, missions flown, mission score
                w.Write(new byte[] { 1, 2, 42 }); // total losses, pilot losses, patch
            });
        }

        // a package; Flags with U_FINAL (0x100000) writes the short form of a finished package
        public static byte[] Package(int version, CampEntity e)
        {
            return UnitRecord(version, e, w =>
            {
                w.Write((byte)e.Elements.Length);
                foreach (uint element in e.Elements)
                {
                    Id(w, element);
                }

                for (uint i = 0; i < 5; i++)
                {
                    Id(w, 700 + i); // interceptor, awacs, jstar, ecm, tanker
                }

                w.Write((byte)0); // wait cycles
                if ((e.Flags & 0x100000) != 0)
                {
                    w.Write(new short[] { 1, 1, 2, 3 }.SelectMany(BitConverter.GetBytes).ToArray()); // requests, responses, mission, context
                    Id(w, 710); // requester
                    Id(w, 711); // target
                    w.Write(60000u); // time on target
                    w.Write((byte)1); // action
                    w.Write((short)2); // priority
                    return;
                }

                w.Write((byte)e.Elements.Length); // flights
                w.Write(Enumerable.Repeat((short)5, 9).SelectMany(BitConverter.GetBytes).ToArray()); // wait for, ingress, egress, break and turn points
                w.Write(new uint[] { 100, 200, 3 }.SelectMany(BitConverter.GetBytes).ToArray()); // takeoff, turn time, package flags
                w.Write(new short[] { 1, 2, 3 }.SelectMany(BitConverter.GetBytes).ToArray()); // caps, requests, responses
                for (int route = 0; route < 2; route++)
                {
                    w.Write((byte)2); // ingress, then egress waypoints
                    Waypoint(w, version, 0, 3);
                    Waypoint(w, version, 0, 0);
                }

                for (uint i = 0; i < 4; i++)
                {
                    Id(w, 720 + i); // requester, target, secondary, package
                }

                w.Write(new byte[] { 1, 2, 0, 0 }); // who, vs, padding
                w.Write(1000u); // time on target
                w.Write(new short[] { 10, 20 }.SelectMany(BitConverter.GetBytes).ToArray()); // target x, y
                w.Write(4u); // flags
                w.Write(Enumerable.Repeat((short)6, 5).SelectMany(BitConverter.GetBytes).ToArray()); // caps, target number, speed, match strength, priority
                w.Write(Enumerable.Repeat((byte)8, 13).ToArray()); // tot type ... final block, slots
                w.Write(new byte[] { 0xFE, 5, 0, 0, 0 }); // min and max take-off, padding
            });
        }

        public static byte[] Battalion(int version, CampEntity e)
        {
            return UnitRecord(version, e, w =>
            {
                GroundPart(w, e);
                w.Write(11u); // last move
                w.Write(12u); // last combat
                Id(w, 600); // parent
                Id(w, 601); // last objective
                w.Write(new byte[] { 90, 80, 70, 2, 4, 1 }); // supply, fatigue, morale, heading, final heading, position
            });
        }

        public static byte[] Brigade(int version, CampEntity e)
        {
            return UnitRecord(version, e, w =>
            {
                GroundPart(w, e);
                w.Write((byte)e.Elements.Length);
                foreach (uint element in e.Elements)
                {
                    Id(w, element);
                }
            });
        }

        public static byte[] TaskForce(int version, CampEntity e)
        {
            return UnitRecord(version, e, w => w.Write(new byte[] { 3, 100 })); // orders, supply
        }

        // the embedded .UNI: compressed size (which counts the count and size fields), count, size, LZSS data
        public static byte[] Uni(params byte[][] records)
        {
            byte[] data = records.SelectMany(r => r).ToArray();
            byte[] lzss = Lzss(data);
            return Write(w =>
            {
                w.Write(lzss.Length + 6);
                w.Write((short)records.Length);
                w.Write(data.Length);
                w.Write(lzss);
            });
        }

        // an objective record with 2 links and radar data; Status is its feature status
        public static byte[] Objective(int version, CampEntity e)
        {
            return Write(w =>
            {
                w.Write(e.Type);
                Base(w, version, e);
                w.Write(777u); // last repair
                w.Write(0x10u); // objective flags
                w.Write(new byte[] { 50, 60, 1 }); // supply, fuel, losses
                w.Write((byte)e.Status.Length);
                w.Write(e.Status);
                w.Write((byte)3); // priority
                w.Write(e.NameId);
                Id(w, 1); // parent
                w.Write(e.Owner); // first owner
                w.Write((byte)2); // links
                for (uint link = 0; link < 2; link++)
                {
                    w.Write(Enumerable.Repeat((byte)link, 8).ToArray()); // cost of each movement type
                    Id(w, 800 + link);
                }

                w.Write((byte)1); // radar data
                w.Write(Enumerable.Repeat(0.5f, 8).SelectMany(BitConverter.GetBytes).ToArray());
            });
        }

        // the embedded .OBJ: count, size, compressed size, LZSS data
        public static byte[] Obj(params byte[][] records)
        {
            byte[] data = records.SelectMany(r => r).ToArray();
            byte[] lzss = Lzss(data);
            return Write(w =>
            {
                w.Write((short)records.Length);
                w.Write(data.Length);
                w.Write(lzss.Length);
                w.Write(lzss);
            });
        }

        public static byte[] ObjectiveDelta(int version, uint id, byte owner, byte[] status)
        {
            return Write(w =>
            {
                Id(w, id);
                w.Write(888u); // last repair
                w.Write(new byte[] { owner, 10, 20, 3 }); // owner, supply, fuel, losses
                w.Write((byte)status.Length);
                w.Write(version >= 64 ? status : status.Take(1).ToArray());
            });
        }

        // the embedded .OBD, laid out as the .UNI
        public static byte[] Obd(params byte[][] records)
        {
            return Uni(records);
        }

        // a team, then its air tasking manager (one airbase, one mission request), ground and naval tasking managers
        public static byte[] Team(int version, byte who, string name)
        {
            return Write(w =>
            {
                Id(w, 900 + (uint)who);
                w.Write((ushort)50); // entity type
                w.Write(who);
                w.Write((byte)1); // side
                w.Write((short)0x11); // flags
                w.Write(Enumerable.Repeat((byte)1, 8).ToArray()); // members
                w.Write(Enumerable.Repeat((short)2, 8).SelectMany(BitConverter.GetBytes).ToArray()); // stances
                w.Write(new short[] { 1, 2, 3, 4 }.SelectMany(BitConverter.GetBytes).ToArray()); // first colonel, commander, wingman, last wingman
                w.Write(new byte[] { 80, 81, 82, 83 }); // experience
                w.Write(new short[] { 5, 1000, 1000, 30 }.SelectMany(BitConverter.GetBytes).ToArray()); // initiative, supply, fuel, replacements
                w.Write(1.5f); // player rating
                w.Write(123u); // last player mission
                w.Write(Enumerable.Repeat((byte)0x21, 32).ToArray()); // current and start statistics
                w.Write((short)3); // reinforcement
                w.Write(Enumerable.Repeat((byte)0x31, 240).ToArray()); // bonus objectives and times
                w.Write(Enumerable.Repeat((byte)0x41, 97).ToArray()); // objective, unit and mission priorities
                w.Write(Enumerable.Repeat((byte)0x51, 4).ToArray()); // max vehicles
                w.Write(new byte[] { 2, 3, 4 }); // flag, colour, equipment
                w.Write(Text(name, 20));
                w.Write(Text(name + " motto", 200));
                w.Write(Enumerable.Repeat((byte)0x61, 19 + 28 + 28).ToArray()); // ground, defensive and offensive air actions
                Manager(w, who);
                w.Write((short)0); // flags
                if (version >= 63)
                {
                    w.Write((short)500); // average CA strength
                }

                w.Write((short)500); // average CA missions
                w.Write((byte)10); // sample cycles
                w.Write((byte)1); // airbases
                Id(w, 950);
                w.Write(Enumerable.Repeat((byte)1, 32).ToArray()); // schedule
                w.Write((byte)4); // cycle
                w.Write((short)1); // mission requests
                w.Write(Enumerable.Repeat((byte)0x71, 76).ToArray());
                Manager(w, who);
                w.Write((short)0);
                Manager(w, who);
                w.Write((short)0);
            });
        }

        // the embedded .TEA: count, teams
        public static byte[] Tea(params byte[][] teams)
        {
            return Write(w =>
            {
                w.Write((short)teams.Length);
                foreach (byte[] team in teams)
                {
                    w.Write(team);
                }
            });
        }

        public static byte[] Evt(params CampEvent[] events)
        {
            return Write(w =>
            {
                w.Write((short)events.Length);
                foreach (CampEvent e in events)
                {
                    w.Write(e.id);
                    w.Write(e.flags);
                }
            });
        }

        // the embedded .POL: each objective's priority for each team of teamMask
        public static byte[] Pol(byte teamMask, params PrimaryObjective[] objectives)
        {
            return Write(w =>
            {
                w.Write(teamMask);
                w.Write((short)objectives.Length);
                foreach (PrimaryObjective o in objectives)
                {
                    w.Write(o.id.num_);
                    w.Write(o.id.creator_);
                    for (int team = 0; team < 8; team++)
                    {
                        if ((teamMask & (1 << team)) != 0)
                        {
                            w.Write(o.priority[team]);
                        }
                    }
                }
            });
        }

        public static byte[] Pst(params PersistantObject[] objects)
        {
            return Write(w =>
            {
                w.Write(objects.Length);
                foreach (PersistantObject o in objects)
                {
                    w.Write(o.x);
                    w.Write(o.y);
                    w.Write(o.unionData.creator_);
                    w.Write(o.unionData.num_);
                    w.Write(new byte[] { o.index, 0, 0, 0 });
                    w.Write(o.visType);
                    w.Write(o.flags);
                }
            });
        }

        // the embedded .CMP as MyCamp.ReadCampaign reads it, compressed: size of the data and size field, size, LZSS data
        public static byte[] Cmp(int version, CampaignClassDataType c, TeamBasicInfo[] teams)
        {
            byte[] data = Write(w =>
            {
                foreach (uint u in new[] { c.CurrentTime, c.StartTime, c.TimeLimit })
                {
                    w.Write(u);
                }

                foreach (int i in new[] { c.TE_VictoryPoints, c.TE_Type, c.TE_number_teams })
                {
                    w.Write(i);
                }

                Ints(w, c.TE_number_aircraft);
                Ints(w, c.TE_number_f16s);
                w.Write(c.TE_team);
                Ints(w, c.TE_team_pts);
                w.Write(c.TE_flags);
                for (int t = 0; t < 8; t++)
                {
                    TeamBasicInfo team = teams != null && t < teams.Length ? teams[t] : default(TeamBasicInfo);
                    w.Write(team.teamFlag);
                    w.Write(team.teamColor);
                    w.Write(Text(team.teamName, 20));
                    w.Write(Text(team.teamMotto, 200));
                }

                foreach (uint u in new[] { c.LastMajorEvent, c.LastResupply, c.LastRepair, c.LastReinforcement })
                {
                    w.Write(u);
                }

                foreach (short s in new[] { c.TimeStamp, c.Group, c.GroundRatio, c.AirRatio, c.AirDefenseRatio, c.NavalRatio, c.Brief, c.TheaterSizeX, c.TheaterSizeY })
                {
                    w.Write(s);
                }

                w.Write(new[] { c.CurrentDay, c.ActiveTeam, c.DayZero, c.EndgameResult, c.Situation, c.EnemyAirExp, c.EnemyADExp, c.BullseyeName });
                w.Write(c.BullseyeX);
                w.Write(c.BullseyeY);
                foreach (string s in new[] { c.TheaterName, c.Scenario, c.SaveFile, c.UIName })
                {
                    w.Write(Text(s, 40));
                }

                w.Write(c.PlayerSquadronID.num_);
                w.Write(c.PlayerSquadronID.creator_);
                foreach (EventNode[] events in new[] { c.RecentEventEntries ?? new EventNode[0], c.PriorityEventEntries ?? new EventNode[0] })
                {
                    w.Write((short)events.Length);
                    foreach (EventNode e in events)
                    {
                        w.Write(e.x);
                        w.Write(e.y);
                        w.Write(e.time);
                        w.Write(e.flags);
                        w.Write(e.Team);
                        w.Write((short)0); // padding
                        w.Write(e.EventTextSkip);
                        w.Write(e.UiEventNode);
                        byte[] text = Encoding.Default.GetBytes(e.eventText ?? "");
                        w.Write((ushort)text.Length);
                        w.Write(text);
                    }
                }

                byte[] map = c.CampMap ?? new byte[0];
                w.Write((ushort)map.Length);
                w.Write(map);
                w.Write(c.LastIndexNum);
                SquadInfo[] squads = c.SquadInfo ?? new SquadInfo[0];
                w.Write((short)squads.Length);
                foreach (SquadInfo s in squads)
                {
                    w.Write(s.X);
                    w.Write(s.Y);
                    w.Write(s.id.num_);
                    w.Write(s.id.creator_);
                    foreach (short v in new[] { s.descriptionIndex, s.nameId, s.airbaseIcon, s.squadronPath })
                    {
                        w.Write(v);
                    }

                    w.Write(new[] { s.specialty, s.currentStrength, s.country });
                    w.Write(Text(s.airbaseName == null ? "" : new string(s.airbaseName), version >= 102 ? 80 : 40));
                    w.Write(s.padding);
                    if (version >= 102)
                    {
                        w.Write(s.flags);
                        w.Write(s.campId);
                        w.Write(s.texSet);
                        w.Write(Text(s.squadronName == null ? "" : new string(s.squadronName), 80));
                    }
                }

                w.Write(c.Tempo);
                w.Write(c.CreatorIP);
                w.Write(c.CreationTime);
                w.Write(c.CreationRand);
            });
            byte[] lzss = Lzss(data);
            return Write(w =>
            {
                w.Write(lzss.Length + 4);
                w.Write(data.Length);
                w.Write(lzss);
            });
        }

        // the embedded .ver: the file version as text
        public static byte[] Ver(int version)
        {
            return Encoding.ASCII.GetBytes(version.ToString());
        }

        // a save: the offset of its directory, the files, the directory (count; name length, name, offset and size of each)
        public static void WriteSave(string path, params (string name, byte[] data)[] files)
        {
            File.WriteAllBytes(path, Write(w =>
            {
                int offset = 4;
                w.Write(4 + files.Sum(f => f.data.Length));
                foreach ((string name, byte[] data) file in files)
                {
                    w.Write(file.data);
                }

                w.Write(files.Length);
                foreach ((string name, byte[] data) file in files)
                {
                    w.Write((byte)file.name.Length);
                    w.Write(Encoding.ASCII.GetBytes(file.name));
                    w.Write(offset);
                    w.Write(file.data.Length);
                    offset += file.data.Length;
                }
            }));
        }

        private static byte[] UnitRecord(int version, CampEntity e, Action<BinaryWriter> rest)
        {
            return Write(w =>
            {
                w.Write(e.Type);
                Base(w, version, e);
                w.Write(3600u); // last check
                w.Write(e.Roster);
                w.Write(e.Flags);
                w.Write(new short[] { 40, 41 }.SelectMany(BitConverter.GetBytes).ToArray()); // destination x, y
                Id(w, 42); // target
                Id(w, 43); // cargo
                w.Write(new byte[] { 1, 2, 3 }); // moved, losses, tactic
                if (version >= 71)
                {
                    w.Write((ushort)1); // current waypoint
                }
                else
                {
                    w.Write((byte)1);
                }

                w.Write(e.NameId);
                w.Write((short)-1); // reinforcement
                if (version >= 71)
                {
                    w.Write((ushort)e.Waypoints.Length);
                }
                else
                {
                    w.Write((byte)e.Waypoints.Length);
                }

                for (int i = 0; i < e.Waypoints.Length; i++)
                {
                    Waypoint(w, version, e.Waypoints[i], (byte)(i % 2 == 0 ? 3 : 0));
                }

                rest(w);
            });
        }

        // a waypoint; haves 1: with a departure time, 2: with a target
        private static void Waypoint(BinaryWriter w, int version, uint flags, byte haves)
        {
            w.Write(haves);
            w.Write(new short[] { 10, 20, 30 }.SelectMany(BitConverter.GetBytes).ToArray()); // grid x, y, z
            w.Write(1000u); // arrival
            w.Write(new byte[] { 1, 2, 0x81 }); // action, en route action, formation
            if (version >= 72)
            {
                w.Write(flags);
            }
            else
            {
                w.Write((ushort)flags);
            }

            if ((haves & 2) != 0)
            {
                Id(w, 44); // target
                w.Write((byte)5); // building
            }

            if ((haves & 1) != 0)
            {
                w.Write(2000u); // departure
            }
        }

        private static void Base(BinaryWriter w, int version, CampEntity e)
        {
            Id(w, e.Id);
            w.Write((ushort)e.Type);
            w.Write(e.X);
            w.Write(e.Y);
            if (version >= 70)
            {
                w.Write(250f); // z
            }

            w.Write(77u); // spot time
            w.Write((short)1); // spotted
            w.Write((short)2); // base flags
            w.Write(e.Owner);
            w.Write(e.CampId);
        }

        private static void GroundPart(BinaryWriter w, CampEntity e)
        {
            w.Write((byte)4); // orders
            w.Write(e.Division);
            Id(w, 602); // assigned objective
        }

        // the id, entity type, flags and owner every tasking manager starts with
        private static void Manager(BinaryWriter w, byte who)
        {
            Id(w, 960 + (uint)who);
            w.Write((ushort)60);
            w.Write((short)0);
            w.Write(who);
        }

        private static void Id(BinaryWriter w, uint num)
        {
            w.Write(num);
            w.Write(Creator);
        }

        private static void Ints(BinaryWriter w, int[] values)
        {
            for (int i = 0; i < 8; i++)
            {
                w.Write(values != null && i < values.Length ? values[i] : 0);
            }
        }

        // a fixed-length text field, padded with NULs
        private static byte[] Text(string text, int length)
        {
            byte[] field = new byte[length];
            byte[] bytes = Encoding.Default.GetBytes(text ?? "");
            Array.Copy(bytes, field, Math.Min(bytes.Length, length));
            return field;
        }

        private static byte[] Write(Action<BinaryWriter> write)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                write(writer);
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
