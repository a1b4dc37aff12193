using System;
using System.IO;
using System.Linq;
using BMSUtils;
using Xunit;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.BmsFolderData;
using static PribeTia.Tests.DataTableData;

namespace PribeTia.Tests
{
    // The stand-in BMS folder where 003's MyCamp looks: its fixed strFalconDir, a name relative to the current directory, which the
    // fixture turns to a temporary folder for its collection (run alone, as the current directory is the whole process's)
    public sealed class FixedBmsFolder : IDisposable
    {
        // LoadIxleViks.MyCamp.strFalconDir
        public const string Falcon = "c:\\Program Files\\Falcon BMS 4.35\\";

        // CreateTerrainDB tests Path.GetDirectoryName(terrain folder) + "/theater.L2": for a name with no "/" that is the file system's root
        // (only the file's existence counts; made if missing, removed after)
        private const string Levels = "/theater.L2";

        public readonly string Root = Path.Combine(Path.GetTempPath(), "lix" + Guid.NewGuid().ToString("N"));
        public readonly string Save;
        private readonly string previous = Directory.GetCurrentDirectory();
        private readonly bool madeLevels = !File.Exists(Levels);

        public FixedBmsFolder()
        {
            Directory.CreateDirectory(Root);
            Save = WriteFolder(Root + "/" + Falcon);
            if (madeLevels)
            {
                File.WriteAllBytes(Levels, new byte[0]);
            }

            // the theater's off-map airbases and the shipped VehToPpt.ini, in the reader's program folder
            File.WriteAllText(ProgramFile("Korea_OffMapAbList.dat"), "# name,x,y,side\r\nKunsan AB,-20,150,1\r\n");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VehToPpt.ini"), ProgramFile("VehToPpt.ini"), true);
            Directory.SetCurrentDirectory(Root);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            File.Delete(ProgramFile("Korea_OffMapAbList.dat"));
            File.Delete(ProgramFile("VehToPpt.ini"));
            if (madeLevels)
            {
                File.Delete(Levels);
            }

            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition(Name, DisableParallelization = true)]
    public class CurrentDirectoryCollection : ICollectionFixture<FixedBmsFolder>
    {
        public const string Name = "current directory";
    }

    // 003's campaign reader, LoadIxleViks.MyCamp, opening a save from its constructor (issue 10)
    [Collection(CurrentDirectoryCollection.Name)]
    public class LoadIxleViksTests
    {
        private readonly FixedBmsFolder fx;

        public LoadIxleViksTests(FixedBmsFolder fx)
        {
            this.fx = fx;
        }

        private static VU_ID Id(uint num) => new VU_ID { num_ = num, creator_ = CampaignData.Creator };

        private static T Private<T>(LoadIxleViks.MyCamp camp, string field) =>
            (T)typeof(LoadIxleViks.MyCamp).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(camp);

        // the save and the theater its header names, found under the fixed BMS folder; teams, airbases, flights, air defence, divisions
        [Fact]
        public void OpeningASave_GivesItsTeamsAirbasesFlightsAirDefenceAndDivisions()
        {
            var camp = new LoadIxleViks.MyCamp(fx.Save);

            Assert.Equal(new[] { FixedBmsFolder.Falcon + "\\data\\campaign\\save\\", FixedBmsFolder.Falcon + "\\data\\terrdata\\objects\\" },
                new[] { camp.campaigndir, camp.objectdir });
            Assert.True(camp.blnMissionLoaded && camp.terrainLoaded);
            Assert.Equal(new byte[] { 1, 2 }, Private<byte[]>(camp, "TheaterCells").Take(2));    // the cells follow the 4-byte header
            Assert.Equal(new[] { ("UNIT_SA6", "SA-6 battery"), ("UNIT_ZSU", "") }, camp.UnitsIrc.Select(u => (u.Name, u.Text)));
            Assert.Equal(new[] { ("TXT_ROK", 5), ("TXT_NONE", 0) }, camp.TextIds.Select(t => (t.Name, t.Id)));

            Assert.Equal(Teams, camp.TeamTable.Select(t => t.name));
            Assert.Equal(Teams, camp.TeamBasicInfoTable.Take(3).Select(t => t.teamName), StringComparer.Ordinal);
            Assert.Equal(new[] { 2, -1 }, new[] { camp.GetTeamNrByName("DPRK"), camp.GetTeamNrByName("USSR") });
            Assert.Equal("ROK", camp.GetOwner(camp.ObjectiveTable[0].owner));

            Assert.Equal(new[] { "Osan Air Base", "Sunan Airport", Carrier, "" },
                new[] { camp.GetAirbaseName(Id(Osan)), camp.GetAirbaseName(Id(Sunan)), camp.GetAirbaseName(Id(Deck)), camp.GetAirbaseName(Id(4242)) });
            Assert.Equal(new[] { "Kunsan AB", "Nowhere" }, new[] { camp.GetOffMapAbName(-20, 150), camp.GetOffMapAbName(0, 0) });

            int viper = camp.GetFlightNr(Id(Viper)), cobra = camp.GetFlightNr(Id(Cobra));
            Assert.Equal(new[] { 4, 2 }, new[] { camp.GetNrOfAc(viper), camp.GetNrOfAc(cobra) });
            Assert.Equal(new[] { 1, 2 }, new[] { camp.GetArrivalStpt(viper), camp.GetArrivalStpt(cobra) });
            Assert.Equal(2, camp.GetSquadFlights(Squadron36, CampaignData.Creator));
            Assert.Equal("BARCAP", camp.GetMissionName(camp.FlightTable[viper].mission));

            Assert.Null(camp.AirDefList[1].PPT);
            Assert.Equal(new[] { "SA-6 TEL", "ZSU-23-4" }, camp.AirDefList[2].PPT.Select(p => p.Name));
            Assert.Equal(new[] { 1, 2 }, camp.AirDefList[2].PPT.Select(p => p.SamOrAAA));
            Assert.Equal(new[] { 130000f, 8000f }, camp.AirDefList[2].PPT.Select(p => p.FalconRNG));

            // a vehicle VehToPpt.ini does not name gets no code and no range; a unit class whose data is not in the database, no vehicle
            camp.VehToPPT = camp.VehToPPT.Where(v => v.VehName != "ZSU-23-4").ToArray();
            camp.CreateAirDef();
            Assert.Equal(("", 0f), (camp.AirDefList[2].PPT[1].Code, camp.AirDefList[2].PPT[1].FalconRNG));
            camp.classTableEntries[camp.BattalionTable[1].entityType - 100].dataType = 99;
            camp.CreateAirDef();
            Assert.Equal("Error", camp.AirDefList[2].PPT[1].Name);

            Assert.Equal(new short[] { 3, 5 }, camp.DivisionTable.Select(d => d.nid));
            Assert.Equal(new byte[] { 1, 3 }, camp.DivisionTable.Select(d => d.type));
            Assert.Equal("3rd Air Defense Division", camp.GetDivisionName(3));
        }

        // a save of few embedded files, its TE text the last of them, on Korea's KTO theater; a campaign folder without a .thr file
        [Fact]
        public void ATeSaveOnTheKtoTheaterAndAFolderWithoutThr_Load()
        {
            var files = Save(SaveVersion, "Korea KTO").Where(f => f.Item1 == "korea1.cmp" || f.Item1 == "korea1.obj" || f.Item1 == "korea1.ver").ToList();
            files.Add(("kto.te", System.Text.Encoding.ASCII.GetBytes("Title: Rolling Fire\nTeams: 2\n")));
            CampaignData.WriteSave(fx.Root + "/kto.cam", files.ToArray());
            var camp = new LoadIxleViks.MyCamp(fx.Root + "/kto.cam");
            Assert.Equal(new[] { "Korea", FixedBmsFolder.Falcon + "\\data\\campaign\\save\\" }, new[] { camp.Theater, camp.campaigndir });
            Assert.Equal(new[] { Osan, Sunan, Deck }, camp.ObjectiveTable.Select(o => o.id.num_));

            string thr = CampaignDir(fx.Root + "/" + FixedBmsFolder.Falcon) + "/korea.thr";
            File.Move(thr, thr + ".away");
            try
            {
                Assert.True(new LoadIxleViks.MyCamp(fx.Save).blnMissionLoaded);
            }
            finally
            {
                File.Move(thr + ".away", thr);
            }
        }

        // another theater's object database and Korea's model headers, then the change files in its SSD/SWD/UCD/VCD/WCD/WLD folders over the tables read:
        // "<record>_<name>.xml" ("SSD_<record>.xml"); a record beyond the table or a name that is no number is passed over
        [Fact]
        public void LoadDatabase_AppliesTheChangeFilesOfTheObjectFolder()
        {
            var camp = new LoadIxleViks.MyCamp(fx.Save);
            string objects = camp.arrTheaters[1].objectdir;
            DatabaseData.WriteDatabaseFolder(fx.Root + "/" + objects);
            Change(objects, "UCD", "0_f16.xml", "<CtIdx>0</CtIdx><Name>F-16CJ</Name><VehicleCtIdx_0>1</VehicleCtIdx_0>");
            Change(objects, "UCD", "7_ghost.xml", "<CtIdx>0</CtIdx><Name>Ghost</Name>");
            Change(objects, "UCD", "f16_1.xml", "<CtIdx>0</CtIdx><Name>Ghost</Name>");
            Change(objects, "VCD", "1_sa6.xml", "<CtIdx>3</CtIdx><Name>SA-6 Gainful</Name>");
            Change(objects, "WCD", "0_aim120.xml", "<CtIdx>7</CtIdx><Name>AIM-120C</Name>");
            Change(objects, "SSD", "SSD_0.xml", "<WpnStores_0>12</WpnStores_0><InfiniteGun>0</InfiniteGun>");
            Change(objects, "SSD", "SSD_1.xml", "<WpnStores_0>99</WpnStores_0>");
            Change(objects, "SWD", "1_sa6.xml", "<Weight>1300</Weight><WpnName>SA-6B</WpnName><WpnDatIdx>1</WpnDatIdx>");
            Change(objects, "WLD", "0_aim120.xml", "<Name>AIM-120 x4</Name><WpnIdx_0>0</WpnIdx_0><WpnCount_0>4</WpnCount_0>");

            // the model headers: Korea's, as this folder has none
            string hdr = fx.Root + "/" + camp.arrTheaters[0].objectdir + "KoreaObj.hdr";
            File.WriteAllBytes(hdr, DataTableTests.Hdr(false));
            camp.objectdir = objects;
            camp.LoadDatabase();
            File.Delete(hdr);
            Assert.Single(camp.HDRTable.Parents);

            Assert.Equal(DatabaseData.Classes.Length, camp.classTableEntries.Length);
            Assert.Equal(new[] { "F-16CJ", "SA-6", "F-16C", "Package", "Carrier Group", "ZSU-23-4", "Armour Brigade" }, camp.UnitDataEntries.Select(u => new string(u.Name)));
            Assert.Equal(new[] { "F-16C", "SA-6 Gainful", "CVN-70", "ZSU-23-4" }, camp.VehicleDataEntries.Select(v => new string(v.Name)));
            Assert.Equal(new[] { "AIM-120C", "SA-6" }, camp.WeaponDataEntries.Select(w => new string(w.Name)));
            SquadronStoresDataType stores = Assert.Single(camp.SquadronStoresDataTable);
            Assert.Equal(new byte[] { 12, 0 }, new[] { stores.Stores[0], stores.infiniteGun });
            Assert.Equal(new[] { 335f, 1300f }, camp.SimWeaponDataEntries.Select(w => w.weight));
            Assert.Equal("SA-6B", new string(camp.SimWeaponDataEntries[1].mnemonic));
            WeaponListDataType list = Assert.Single(camp.WeaponListDataTable);
            Assert.Equal(new object[] { "AIM-120 x4", (short)0, (byte)4 }, new object[] { new string(list.Name), list.WeaponID[0], list.Quantity[0] });
        }

        // a change file in objects + kind, as the folder lists it; SWD and WLD files are opened with an XML reader, which reads the
        // listed "<kind>/<file>" as "<kind>\<file>": that name too
        private void Change(string objects, string kind, string file, string fields)
        {
            string dir = fx.Root + "/" + objects + kind;
            Directory.CreateDirectory(dir);
            Xml(dir + "/" + file, kind + "Records", kind, fields);
            if (kind == "SWD" || kind == "WLD")
            {
                Xml(dir + "\\" + file, kind + "Records", kind, fields);
            }
        }
    }
}
