using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.CampaignData;

namespace PribeTia.Tests
{
    // A stand-in Falcon BMS 4.38 folder holding a small Korea campaign save, laid out under the names 001's MyCamp builds:
    // the code joins folder and file with backslashes, which Mono keeps in the name, so most files are one file each in the folder
    // that holds the BMS folder ("<root>/falconbms\data\campaign\save\Strings.txt"); what the code opens with an XML reader (it reads a
    // backslash as "/") also lies under real folders, and the campaign folder is a real folder too, for ReadObjString's file listing.
    public static class BmsFolderData
    {
        // as the plugin sets Globals.BmsVersion, and the bmsVersion it gives MyCamp
        public const string BmsVersion = "4.38";
        public const int MinorPart = 38;

        // the registry key of the BMS folder (value baseDir) MyCamp's constructor reads
        public const string BmsKey = @"SOFTWARE\WOW6432Node\Benchmark Sims\Falcon BMS " + BmsVersion;

        // the save's file version: below 106, objective names come from the theater's .idx/.wch
        public const int SaveVersion = 104;

        // the save's objectives (ids, creator CampaignData.Creator): two airbases and a carrier's deck (an airbase class, specific 7)
        public const uint Osan = 1001, Sunan = 1002, Deck = 1003;

        // its units: the ROK's F-16C squadron, its flights Viper 1 (4 aircraft) and Cobra 2 (2), their package and a carrier group;
        // the DPRK's SA-6 and ZSU-23-4 battalions (3rd division) and an armour brigade (5th division)
        public const uint Squadron36 = 2001, Viper = 2002, Cobra = 2003, Strike = 2004, Sa6 = 2005, Zsu = 2006, Brigade5 = 2007, CarrierGroup = 2008;

        // the teams (TeamTable is indexed by owner), the objective names by nameId, the carrier's name
        public static readonly string[] Teams = { "Neutral", "ROK", "DPRK" };
        public static readonly string[] ObjectiveNames = { "Seoul", "Osan Air Base", "Sunan Airport", "Carrier Station" };
        public const string Carrier = "CVN-70";

        // campaign strings (Strings.txt, and Strings.idx/.wch for 003's MyCamp): mission names from 300 on, division types from 560 on
        public static readonly (int nr, string text)[] Strings = { (0, "Falcon 4.0"), (1, "Korea"), (301, "BARCAP"), (305, "Strike"), (560, "Infantry"), (561, "Air Defense"), (563, "Armor") };

        // the BMS folder Write makes under root; the registry's baseDir
        public static string FalconDir(string root) => root + "/falconbms";

        // the folders the code builds from the theater definition: falconDir + "\data\" + its campaigndir, objectdir, terraindir
        public static string CampaignDir(string falconDir) => falconDir + "\\data\\campaign\\save\\";
        public static string ObjectDir(string falconDir) => falconDir + "\\data\\terrdata\\objects\\";
        public static string TerrainDir(string falconDir) => falconDir + "\\data\\terrdata\\korea\\";

        // the scenario whose objectives ReadObjectives reads when a .cam save has none: campaigndir + scenario + ".cam"
        public static string ScenarioFile(string falconDir) => CampaignDir(falconDir) + "Korea.cam";

        // the BMS folder under root (a lower-case folder: the terrain reader lower-cases names); returns the save's path
        public static string Write(string root)
        {
            return WriteFolder(FalconDir(root));
        }

        // the BMS folder named falconDir (the folder it sits in holds most files); returns the save's path,
        // falconDir's campaign folder with "/" for "\" + "korea1.cam"
        public static string WriteFolder(string falcon)
        {
            string camp = CampaignDir(falcon);
            string real = camp.Replace('\\', '/');
            Directory.CreateDirectory(real);
            Directory.CreateDirectory(camp);

            // theater list, Korea's definition and an Israel add-on; a listed theater that is missing is passed over
            Text(falcon + "\\Data\\Terrdata\\theaterdefinition\\theater.lst",
                "terrdata\\theaterdefinition\\korea.tdf", "add-on israel\\terrdata\\theaterdefinition\\israel.tdf", "terrdata\\theaterdefinition\\balkans.tdf");
            Text(falcon + "\\data\\terrdata\\theaterdefinition\\korea.tdf",
                "name Korea", "desc Korean peninsula", "campaigndir campaign/save", "terraindir terrdata/korea", "objectdir terrdata/objects");
            Text(falcon + "\\data\\add-on israel\\terrdata\\theaterdefinition\\israel.tdf",
                "name Israel", "campaigndir add-on israel/campaign/save", "terraindir add-on israel/terrdata/terrain", "objectdir add-on israel/terrdata/objects");
            TheaterData.WriteBmsCfg(falcon, "set g_bUseXmlDatabase 1\r\nset g_nObjectiveDataReadMode 1\r\n");

            // terrain: theater.map and its levels, an empty texture set list, the campaign's 8 x 8 cell map (cells 1 to 64)
            TheaterData.WriteTheater(TerrainDir(falcon), 38.25f, 124.5f);
            File.WriteAllBytes(TerrainDir(falcon) + "texture\\texture.bin", new byte[8]);
            File.WriteAllBytes(camp + "Korea.thr", Write(w => { w.Write((short)8); w.Write((short)8); w.Write(Enumerable.Range(1, 64).Select(c => (byte)c).ToArray()); }));
            File.WriteAllBytes(camp + "/korea.thr", new byte[0]);

            // the object database; PDX, SWD and WLD are read through a URI, the other tables by name
            DatabaseData.WriteDatabaseFolder(ObjectDir(falcon));
            DatabaseData.WriteDatabaseFolder(ObjectDir(falcon).Replace('\\', '/'));

            // strings, objective names, SAM ranges, TE lists, patches
            Text(camp + "Strings.txt", Strings.Select(s => s.nr + " " + s.text).ToArray());
            WriteIndexed(camp + "Strings", Enumerable.Range(0, Strings.Max(s => s.nr) + 1).Select(nr => Strings.FirstOrDefault(s => s.nr == nr).text ?? "").ToArray());
            WriteIndexed(camp + "korea", ObjectiveNames);
            Text(camp + "ppt.ini", "6 130000 SA-6 Gainful", "Z 8000 ZSU-23-4");
            Text(camp + "teplanes.lst", "// F-16C", "2 3 9 1 0 0 0");
            Text(camp + "teunits.lst", "// SA-6", "2 1 1");
            // squadron texture sets (count; team, squadron, set) and valid aircraft (count; domain, class, type, subtype, specific, 3 extras): 003 reads them
            Text(camp + "camo.cfg", "1", "1 36 2");
            Text(camp + "ValidAc.act", "1", "2 7 1 7 1 0 0 0");
            Text(falcon + "\\data\\art\\patches\\imageids.id", "PATCH_36FS 1");
            Text(falcon + "\\data\\art\\main\\imageids.id", "IMAGE_ROK_FLAG 1");
            // unit identities (number, name, text) and, in the art folder the code builds for Korea, text ids (name, number); a line may
            // stop after the name
            Text(falcon + "\\data\\art\\main\\units.irc", "1 UNIT_SA6 SA-6 battery", "2 UNIT_ZSU");
            Text(falcon + "\\data\\\\Art\\main\\textids.id", "TXT_ROK 5", "TXT_NONE");
            File.WriteAllBytes(falcon + "\\data\\art\\resource\\patches.idx", new byte[] { 0, 0, 0, 0, 1, 0, 0, 0 });

            // side files the code tests by name and reads through a URI: both names
            foreach (string dir in new[] { camp, real })
            {
                Text(dir + (dir == camp ? "\\" : "") + "CampObjData.XML", "<?xml version=\"1.0\"?>", "<CampObjData>", "  <CampObj CampId=\"11\">",
                    "    <CampName>Osan AB</CampName>", "    <PositionX>1000.5</PositionX>", "    <PositionY>-1</PositionY>", "  </CampObj>", "</CampObjData>");
                Text(dir + "InvalidAcTypes.xml", "<?xml version=\"1.0\"?>", "<InvalidAcTypes>", "  <Sqd Type=\"F-16C\">", "    <CtIndex>1</CtIndex>", "  </Sqd>", "</InvalidAcTypes>");
            }

            // the scenario: the airbases as the campaign starts
            WriteSave(ScenarioFile(falcon), ("Korea.obj", Obj(Objective(SaveVersion, Airbase(Osan, 11, 1, 1)), Objective(SaveVersion, Airbase(Sunan, 12, 2, 2)))),
                ("Korea.ver", Ver(SaveVersion)));

            string save = real + "korea1.cam";
            WriteSave(save, Save().ToArray());
            return save;
        }

        // the save's embedded files
        public static (string, byte[])[] Save(int version = SaveVersion, string theater = "Korea")
        {
            const short Base = 100;
            byte[] flight(uint id, short campId, byte callsign, byte num, byte[] planes, uint[] waypoints) => Flight(version, new CampEntity
            {
                Type = Base + 9, Id = id, CampId = campId, Owner = 1, X = 101, Y = 201, Mission = 1, Squadron = Squadron36, CallsignId = callsign,
                CallsignNum = num, PlaneStats = planes, Waypoints = waypoints,
            });
            byte[] uni = Uni(
                Squadron(version, new CampEntity { Type = Base, Id = Squadron36, CampId = 101, Owner = 1, X = 100, Y = 200, NameId = 36 }),
                flight(Viper, 102, 0, 1, new byte[] { 1, 1, 1, 1 }, new uint[] { 0, 0x100, 0, 0x500 }),
                flight(Cobra, 103, 1, 2, new byte[] { 1, 1, 0, 0 }, new uint[] { 0, 0x400, 0 }),
                Package(version, new CampEntity { Type = Base + 10, Id = Strike, CampId = 104, Owner = 1, X = 101, Y = 201, NameId = 7, Elements = new[] { Viper, Cobra } }),
                Battalion(version, new CampEntity { Type = Base + 2, Id = Sa6, CampId = 105, Owner = 2, X = 300, Y = 400, Flags = 0x20, Division = 3 }),
                Battalion(version, new CampEntity { Type = Base + 13, Id = Zsu, CampId = 106, Owner = 2, X = 302, Y = 404, Flags = 0x20, Division = 3 }),
                Brigade(version, new CampEntity { Type = Base + 15, Id = Brigade5, CampId = 107, Owner = 2, X = 310, Y = 410, Flags = 0x20, NameId = 5, Division = 5 }),
                TaskForce(version, new CampEntity { Type = Base + 11, Id = CarrierGroup, CampId = 108, Owner = 1, X = 20, Y = 30, NameId = 70 }));
            byte[] obj = Obj(Objective(version, Airbase(Osan, 11, 1, 1)), Objective(version, Airbase(Sunan, 12, 2, 2)),
                Objective(version, new CampEntity { Type = Base + 16, Id = Deck, CampId = 13, Owner = 1, X = 20, Y = 30, NameId = 3 }));

            var header = new CampaignClassDataType
            {
                CurrentTime = 86400000 + 8 * 3600000, StartTime = 86400000, TheaterName = theater, Scenario = "Korea", SaveFile = "korea1", UIName = "Rolling Fire",
                TheaterSizeX = 8, TheaterSizeY = 8, PlayerSquadronID = new VU_ID { num_ = Squadron36, creator_ = Creator },
                SquadInfo = new[]
                {
                    new SquadInfo
                    {
                        id = new VU_ID { num_ = Squadron36, creator_ = Creator }, nameId = 36, airbaseName = "Osan Air Base".ToCharArray(), campId = 101,
                        texSet = 2, squadronName = "36th FS".ToCharArray(),
                    },
                },
            };
            TeamBasicInfo[] basics = Teams.Select(t => new TeamBasicInfo { teamName = t, teamMotto = t + " motto" }).ToArray();
            return new (string, byte[])[]
            {
                ("korea1.cmp", Cmp(version, header, basics)),
                ("korea1.obj", obj),
                ("korea1.obd", Obd(ObjectiveDelta(version, Sunan, 1, new byte[] { 3, 0 }))),
                ("korea1.uni", uni),
                ("korea1.tea", Tea(Teams.Select((t, who) => Team(version, (byte)who, t)).ToArray())),
                ("korea1.evt", Evt(new CampEvent { id = 4, flags = 1 }, new CampEvent { id = 9 })),
                ("korea1.pol", Pol(0x06, new PrimaryObjective { id = new VU_ID { num_ = Sunan, creator_ = Creator }, priority = new short[] { 0, 90, 10, 0, 0, 0, 0, 0 } })),
                ("korea1.pst", Pst(new PersistantObject { x = 1.5f, y = 2.5f, unionData = new VU_ID { num_ = 30, creator_ = 31 }, index = 4, visType = 700 })),
                ("korea1.ver", Ver(version)),
            };
        }

        // a file of the readers' program folder (ProgramPath: PribeTia.dll's folder) under the name they build, ProgramPath + "\" + name
        public static string ProgramFile(string name)
        {
            return Path.GetDirectoryName(typeof(IxleVik.SolbeRio.MyCamp).Assembly.Location) + "\\" + name;
        }

        // the registry's baseDir set to falconDir until disposed; then as it was
        public sealed class BaseDir : IDisposable
        {
            private readonly object previous;
            private readonly string created;

            public BaseDir(string falconDir)
            {
                // the first key of the path that is not there (Mono's Registry.GetValue makes SOFTWARE itself)
                string[] parts = BmsKey.Split('\\');
                for (int i = 1; i <= parts.Length && created == null; i++)
                {
                    string key = string.Join("\\", parts.Take(i));
                    using (RegistryKey open = Registry.LocalMachine.OpenSubKey(key))
                    {
                        created = open == null ? key : null;
                    }
                }

                previous = created == null ? Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + BmsKey, "baseDir", null) : null;
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(BmsKey))
                {
                    key.SetValue("baseDir", falconDir);
                    key.Flush();                        // Mono writes it to disk at once, for the plugin host's process
                }
            }

            public void Dispose()
            {
                if (previous != null)
                {
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + BmsKey, "baseDir", previous);
                }
                else if (created != null)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(created, false);
                }
                else
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(BmsKey, true))
                    {
                        key?.DeleteValue("baseDir", false);
                    }
                }
            }
        }

        private static CampEntity Airbase(uint id, short campId, byte owner, short nameId)
        {
            return new CampEntity { Type = 104, Id = id, CampId = campId, Owner = owner, X = (short)(50 * owner), Y = (short)(60 * owner), NameId = nameId, Status = new byte[2] };
        }

        // Falcon's string pair: name.idx (count, then the offset of each string and the end) and name.wch (the strings)
        private static void WriteIndexed(string name, string[] texts)
        {
            byte[][] bytes = texts.Select(t => Encoding.ASCII.GetBytes(t)).ToArray();
            File.WriteAllBytes(name + ".idx", Write(w =>
            {
                w.Write((ushort)texts.Length);
                ushort at = 0;
                w.Write(at);
                foreach (byte[] text in bytes)
                {
                    at += (ushort)text.Length;
                    w.Write(at);
                }
            }));
            File.WriteAllBytes(name + ".wch", bytes.SelectMany(b => b).ToArray());
        }

        // a text file of lines, in the folder its name says
        private static void Text(string path, params string[] lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Encoding.ASCII);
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
