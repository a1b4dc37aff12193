using System.Collections.Generic;
using System.IO;
using System.Linq;
using static BMSUtils.F4Structs;

namespace BMSUtils
{
    // The embedded files of a campaign save, in Falcon's layouts from version 54 on; BMS's versions from 100 on read as 73

    // the units (.UNI): every unit, and each kind by itself; the class table entry of a unit's type says its kind
    public class UniFile
    {
        public Unit[] units;
        public Flight[] flights;
        public Squadron[] squadrons;
        public Package[] packages;
        public Battalion[] battalions;
        public Brigade[] brigades;
        public TaskForce[] taskForces;

        public UniFile(byte[] bytes, int version, Falcon4EntityClassType[] classTable)
        {
            int offset = 0;
            int compressedSize = CampaignBytes.Int(bytes, ref offset);
            short count = CampaignBytes.Short(bytes, ref offset);
            int size = CampaignBytes.Int(bytes, ref offset);
            byte[] data = CampaignBytes.Expand(bytes, offset, compressedSize - 6, size); // Falcon counts the count and size fields in it
            List<Unit> list = new List<Unit>();
            int pos = 0;
            for (int i = 0; i < count; i++)
            {
                short type = CampaignBytes.Short(data, ref pos);
                if (type != 0) // 0: an empty entry, still counted
                {
                    list.Add(NewUnit(classTable[type - 100].vuClassData.classInfo_, data, ref pos, version));
                }
            }

            CampaignBytes.End(data, pos, 0);
            units = list.ToArray();
            flights = units.OfType<Flight>().ToArray();
            squadrons = units.OfType<Squadron>().ToArray();
            packages = units.OfType<Package>().ToArray();
            battalions = units.OfType<Battalion>().ToArray();
            brigades = units.OfType<Brigade>().ToArray();
            taskForces = units.OfType<TaskForce>().ToArray();
        }

        // classInfo_: domain (2 air, 3 land, 4 sea), class (6 unit), type
        private static Unit NewUnit(byte[] classInfo, byte[] data, ref int pos, int version)
        {
            switch (classInfo[1] == 6 ? classInfo[0] * 256 + classInfo[2] : 0)
            {
                case 0x201:
                    return new Flight(data, ref pos, version);
                case 0x202:
                    return new Package(data, ref pos, version);
                case 0x203:
                    return new Squadron(data, ref pos, version);
                case 0x301:
                    return new Battalion(data, ref pos, version);
                case 0x302:
                    return new Brigade(data, ref pos, version);
                case 0x401:
                    return new TaskForce(data, ref pos, version);
                default:
                    throw new InvalidDataException("A unit record has a type that is not a unit");
            }
        }
    }

    // the objectives (.OBJ), read from offset on; offset ends after the block
    public class ObjFile
    {
        public Objective[] objectives;

        public ObjFile(byte[] bytes, int version, ref int offset)
        {
            short count = CampaignBytes.Short(bytes, ref offset);
            int size = CampaignBytes.Int(bytes, ref offset);
            int compressedSize = CampaignBytes.Int(bytes, ref offset);
            byte[] data = CampaignBytes.Expand(bytes, offset, compressedSize, size);
            offset += compressedSize;
            objectives = new Objective[count];
            int pos = 0;
            for (int i = 0; i < count; i++)
            {
                pos += 2; // the objective's type, again
                objectives[i] = new Objective(data, ref pos, version);
            }

            CampaignBytes.End(data, pos, 0);
        }
    }

    // the objective deltas (.OBD)
    public class ObdFile
    {
        public ObjectiveDeltas[] deltas;

        public ObdFile(byte[] bytes, int version)
        {
            int offset = 0;
            int compressedSize = CampaignBytes.Int(bytes, ref offset);
            short count = CampaignBytes.Short(bytes, ref offset);
            int size = CampaignBytes.Int(bytes, ref offset);
            byte[] data = CampaignBytes.Expand(bytes, offset, compressedSize - 6, size);
            deltas = new ObjectiveDeltas[count];
            int pos = 0;
            for (int i = 0; i < count; i++)
            {
                deltas[i] = new ObjectiveDeltas(data, ref pos, version);
            }

            CampaignBytes.End(data, pos, 0);
        }
    }

    // the teams (.TEA); each team's air, ground and naval tasking managers follow it
    public class TeaFile
    {
        public Team[] teams;

        public TeaFile(byte[] bytes, int version)
        {
            int offset = 0;
            teams = new Team[CampaignBytes.Short(bytes, ref offset)];
            for (int i = 0; i < teams.Length; i++)
            {
                teams[i] = new Team(bytes, ref offset, version);
                offset += 15; // air tasking manager: id, entity type, manager flags, owner, flags
                offset += version >= 63 ? 5 : 3; // average CA strength (63 on), average CA missions, sample cycles
                offset += bytes[offset] * 40 + 2; // airbases (id and 32-cycle schedule each), cycle
                short requests = CampaignBytes.Short(bytes, ref offset);
                offset += requests * 76; // mission requests
                offset += 30; // ground and naval tasking managers
            }

            CampaignBytes.End(bytes, offset, 1); // the readers pass the file with a spare byte
        }
    }

    // the events of the trigger file that have happened (.EVT)
    public class EvtFile
    {
        public CampEvent[] campEvents;

        public EvtFile(byte[] bytes, int version)
        {
            int offset = 0;
            campEvents = new CampEvent[CampaignBytes.Short(bytes, ref offset)];
            for (int i = 0; i < campEvents.Length; i++)
            {
                campEvents[i].id = CampaignBytes.Short(bytes, ref offset);
                campEvents[i].flags = CampaignBytes.Short(bytes, ref offset);
            }
        }
    }

    // the primary objectives and their priority for each team of teammask (.POL)
    public class PolFile
    {
        public byte teammask;
        public PrimaryObjective[] primaryObjectives;

        public PolFile(byte[] bytes, int version)
        {
            int offset = 0;
            teammask = bytes[offset++];
            primaryObjectives = new PrimaryObjective[CampaignBytes.Short(bytes, ref offset)];
            for (int i = 0; i < primaryObjectives.Length; i++)
            {
                primaryObjectives[i].id = CampaignBytes.Id(bytes, ref offset);
                primaryObjectives[i].priority = new short[8];
                for (int team = 0; team < 8; team++)
                {
                    if ((teammask & (1 << team)) != 0)
                    {
                        primaryObjectives[i].priority[team] = CampaignBytes.Short(bytes, ref offset);
                    }
                }
            }
        }
    }

    // the persistent objects, such as craters (.PST); saves before version 69 have none
    public class PstFile
    {
        public PersistantObject[] persistantObjects;

        public PstFile(byte[] bytes, int version)
        {
            if (version < 69)
            {
                return;
            }

            int offset = 0;
            persistantObjects = new PersistantObject[CampaignBytes.Int(bytes, ref offset)];
            for (int i = 0; i < persistantObjects.Length; i++)
            {
                persistantObjects[i].x = CampaignBytes.Float(bytes, ref offset);
                persistantObjects[i].y = CampaignBytes.Float(bytes, ref offset);
                persistantObjects[i].unionData.creator_ = CampaignBytes.UInt(bytes, ref offset);
                persistantObjects[i].unionData.num_ = CampaignBytes.UInt(bytes, ref offset);
                persistantObjects[i].index = bytes[offset];
                offset += 4; // index, padding
                persistantObjects[i].visType = CampaignBytes.Short(bytes, ref offset);
                persistantObjects[i].flags = CampaignBytes.Short(bytes, ref offset);
            }
        }
    }
}
