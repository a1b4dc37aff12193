using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BMSUtils;
using DraroNoBMS_VaPlugin.setup;
using IxleVik.SolbeRio;
using Xunit;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.BmsFolderData;

namespace PribeTia.Tests
{
    // the stand-in BMS folder, found as the reader finds it: through the registry value named after the plugin's BMS version
    public sealed class BmsFolder : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "bms" + Guid.NewGuid().ToString("N"));
        public readonly string Save;
        private readonly BaseDir baseDir;

        public BmsFolder()
        {
            Globals.BmsVersion = "4.38";
            Save = Write(Root);
            baseDir = new BaseDir(FalconDir(Root));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VehToPpt.ini"), ProgramFile("VehToPpt.ini"), true);
        }

        public string Falcon => FalconDir(Root);

        // a save opened as the plugin opens it
        public MyCamp Open(string save = null)
        {
            return new MyCamp(save ?? Save, int.Parse(Globals.BmsVersion.Split('.')[1]));
        }

        public void Dispose()
        {
            baseDir.Dispose();
            File.Delete(ProgramFile("VehToPpt.ini"));
            Directory.Delete(Root, true);
        }
    }

    // 001's campaign reader, IxleVik.SolbeRio.MyCamp, on a save in the stand-in BMS folder (issue 9)
    [Collection("plugin")]                  // not beside ParserRuleTests, which rewrites the settings.cfg that RunHost copies
    public class CampaignReaderTests : IClassFixture<BmsFolder>
    {
        private readonly BmsFolder fx;

        public CampaignReaderTests(BmsFolder fx)
        {
            this.fx = fx;
        }

        private static VU_ID Id(uint num) => new VU_ID { num_ = num, creator_ = CampaignData.Creator };

        private static T Private<T>(MyCamp camp, string field) => (T)typeof(MyCamp).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(camp);

        // every embedded file of the save, then the theater its header names with its terrain, strings and database
        [Fact]
        public void OpeningASave_LoadsTheCampaignWithItsTheaterAndDatabase()
        {
            MyCamp camp = fx.Open();

            Assert.Equal(fx.Falcon, camp.strFalconDir);
            Assert.Equal(SaveVersion, camp.intFileVer);
            CampaignClassDataType header = camp.CampaignTable[0];
            Assert.Equal(new[] { "Korea", "Korea", "Rolling Fire" }, new[] { header.TheaterName, header.Scenario, header.UIName });
            Assert.Equal(86400000u + 8 * 3600000, header.CurrentTime);
            Assert.Equal(Teams, camp.TeamTable.Select(t => t.name));
            Assert.Equal(new byte[] { 0, 1, 2 }, camp.TeamTable.Select(t => t.who));
            Assert.Equal(new[] { Squadron36, Viper, Cobra, Strike, Sa6, Zsu, Brigade5, CarrierGroup }, camp.UnitTable.Select(u => u.id.num_));
            Squadron squadron = Assert.Single(camp.SquadronTable);
            Assert.Equal(new object[] { "36th FS", (short)2 }, new object[] { squadron.squadronName, squadron.texSet }); // from the header's squadron list
            Assert.Equal(new[] { Viper, Cobra }, camp.FlightTable.Select(f => f.id.num_));
            Assert.Equal(new[] { Viper, Cobra }, Assert.Single(camp.PackageTable).element.Select(e => e.num_));
            Assert.Equal(new[] { Sa6, Zsu }, camp.BattalionTable.Select(b => b.id.num_));
            Assert.Equal(Brigade5, Assert.Single(camp.BrigadeTable).id.num_);
            Assert.Equal(CarrierGroup, Assert.Single(camp.TaskForceTable).id.num_);
            Assert.Equal(new[] { Osan, Sunan, Deck }, camp.ObjectiveTable.Select(o => o.id.num_));
            Assert.Equal(new object[] { Sunan, (byte)1 }, new object[] { Assert.Single(camp.ObjectiveDeltaTable).id.num_, camp.ObjectiveDeltaTable[0].owner });
            Assert.Equal(new short[] { 4, 9 }, camp.EventsTable.Select(e => e.id));
            Assert.Equal(90, Assert.Single(camp.PoliticalTable).priority[1]);
            Assert.Equal(700, Assert.Single(camp.PersistantTable).visType);
            Assert.True(camp.blnMissionLoaded);
            // the header's team names, without their padding
            Assert.Equal(Teams, camp.TeamBasicInfoTable.Take(3).Select(t => t.teamName), StringComparer.Ordinal);

            // the theater its definition names, its terrain, strings and database
            Assert.Equal("Korea", camp.Theater);
            Assert.Equal(new[] { CampaignDir(fx.Falcon), ObjectDir(fx.Falcon), TerrainDir(fx.Falcon) }, new[] { camp.campaigndir, camp.objectdir, camp.terraindir });
            Assert.True(camp.terrainLoaded);
            Assert.Equal(new[] { 38.25, 124.5 }, new[] { camp.FALCON_ORIGIN_LAT, camp.FALCON_ORIGIN_LONG });
            Assert.Equal(8, camp.TheaterSizeX);
            Assert.Equal(new byte[] { 1, 2 }, Private<byte[]>(camp, "TheaterCells").Take(2));    // the cells follow the 4-byte header
            Assert.Equal("BARCAP", camp.StringText[301]);
            Assert.Equal(new ushort[] { 0, 10, 15 }, Private<ushort[]>(camp, "StringIndex").Take(3)); // where each string ends
            Assert.Equal(DatabaseData.Classes.Length, camp.classTableEntries.Length);
            Assert.Equal(DatabaseData.Units.Select(u => new string(u.Name)), camp.UnitDataEntries.Select(u => new string(u.Name)));
        }

        // names from the save's teams and objective strings and from the database; what is not there gives the code's fallbacks
        [Fact]
        public void NamesAndOwners_ComeFromTheSaveAndTheDatabase()
        {
            MyCamp camp = fx.Open();
            int carrierGroup = camp.GetUnitNrinUnitTable(Id(CarrierGroup));

            Assert.Equal(new[] { 2, -1 }, new[] { camp.GetTeamNrByName("DPRK"), camp.GetTeamNrByName("USSR") });
            Assert.Equal(new[] { "ROK", "DPRK", "" }, new[] { camp.GetOwner(camp.ObjectiveTable[0].owner), camp.GetOwner(camp.BattalionTable[0].owner), camp.GetOwner(9) });
            Assert.Equal(new[] { "Osan Air Base", "Sunan Airport", "", "Nowhere", Carrier },
                new[] { camp.GetObjName(Id(Osan)), camp.GetObjName(Id(Sunan)), camp.GetObjName(new VU_ID()), camp.GetObjName(Id(4242)), camp.GetObjName(Id(CarrierGroup)) });

            // an airbase by its name; a carrier's deck and the carrier group by the carrier's name
            Assert.Equal(new[] { "Osan Air Base", "Sunan Airport", Carrier, Carrier, "" },
                new[] { camp.GetAirbaseName(Id(Osan)), camp.GetAirbaseName(Id(Sunan)), camp.GetAirbaseName(Id(Deck)), camp.GetAirbaseName(Id(CarrierGroup)), camp.GetAirbaseName(Id(4242)) });
            Assert.Equal(new[] { Carrier, "" }, new[] { camp.GetCarrierType(carrierGroup), camp.GetCarrierType(-1) });

            // a unit class's vehicle, by unit data index and by class table index
            Assert.Equal(new[] { "SA-6 TEL", "ZSU-23-4", "Error UnitNr to high" }, new[] { camp.GetUnitVehName(1), camp.GetUnitVehName(5), camp.GetUnitVehName(99) });
            Assert.Equal(new[] { "SA-6 TEL", "" }, new[] { camp.GetBatVehName(camp.BattalionTable[0].entityType - 100), camp.GetBatVehName(-1) });

            // campaign strings: missions from 300 on, division types from 560 on
            Assert.Equal(new[] { "BARCAP", "Strike" }, new[] { camp.GetMissionName(camp.FlightTable[0].mission), camp.GetMissionName(305) });
            Assert.Equal("3rd Air Defense Division", camp.GetDivisionName(3));

            // 001 reads no off-map airbase list (003 reads <theater>_OffMapAbList.dat)
            Assert.Equal("Nowhere", camp.GetOffMapAbName(100, 200));
        }

        // aircraft from the plane slots, the landing waypoint that is not an alternate, flights by squadron; 001 fills no callsign or radio table
        [Fact]
        public void Flights_GiveAircraftArrivalSquadronAndRadio()
        {
            MyCamp camp = fx.Open();
            int viper = camp.GetFlightNr(Id(Viper)), cobra = camp.GetFlightNr(Id(Cobra));

            Assert.Equal(new[] { 4, 2 }, new[] { camp.GetNrOfAc(viper), camp.GetNrOfAc(cobra) });
            Assert.Equal(new[] { 1, 2 }, new[] { camp.GetArrivalStpt(viper), camp.GetArrivalStpt(cobra) });
            Assert.Equal(new[] { 2, 0 }, new[] { camp.GetSquadFlights(Squadron36, CampaignData.Creator), camp.GetSquadFlights(Squadron36, CampaignData.Creator + 1) });

            // a callsign id within CallsignTable (one empty entry) and one beyond it; no radio table, so no frequencies
            string uhf = null, vhf = null;
            camp.GetFlightComm(viper, ref uhf, ref vhf);
            Assert.Equal(new[] { "0", "0" }, new[] { uhf, vhf });
            uhf = vhf = null;
            camp.GetFlightComm(cobra, ref uhf, ref vhf);
            Assert.Equal(new[] { "0", "0" }, new[] { uhf, vhf });
            Assert.Equal(-1, camp.GetFltComm("Viper 1"));
        }

        // every team's air defence battalions with their vehicle, ppt.ini's code and range and sim position; divisions from the parent units
        [Fact]
        public void AirDefenceAndDivisions_AreBuiltFromTheUnits()
        {
            MyCamp camp = fx.Open();

            MyCamp.TeamAirDef[] airDef = camp.AirDefList;
            Assert.Equal(3, airDef.Length);
            Assert.Null(airDef[1].PPT);
            Assert.Equal(new[] { "SA-6 TEL", "ZSU-23-4" }, airDef[2].PPT.Select(p => p.Name));
            Assert.Equal(new[] { 105, 106 }, airDef[2].PPT.Select(p => p.CampId));
            Assert.Equal(new[] { 1, 2 }, airDef[2].PPT.Select(p => p.SamOrAAA)); // 2: its vehicle's type or subtype is 1
            // the shipped VehToPpt.ini gives each site its own line of ppt.ini (issue 17)
            Assert.Equal(new[] { "6", "Z" }, airDef[2].PPT.Select(p => p.Code));
            Assert.Equal(new[] { 130000f, 8000f }, airDef[2].PPT.Select(p => p.FalconRNG));
            Assert.Equal(new[] { 400.5f * 3279.98f, 300.5f * 3279.98f }, new[] { airDef[2].PPT[0].FalconX, airDef[2].PPT[0].FalconY });

            // a vehicle VehToPpt.ini does not name gets no code and no range; a unit class whose data is not in the database, no vehicle
            camp.VehToPPT = camp.VehToPPT.Where(v => v.VehName != "ZSU-23-4").ToArray();
            camp.CreateAirDef();
            Assert.Equal(("", 0f), (camp.AirDefList[2].PPT[1].Code, camp.AirDefList[2].PPT[1].FalconRNG));
            camp.classTableEntries[camp.BattalionTable[1].entityType - 100].dataType = 99;
            camp.CreateAirDef();
            Assert.Equal("Error", camp.AirDefList[2].PPT[1].Name);

            Division[] divisions = camp.DivisionTable;
            Assert.Equal(new short[] { 3, 5 }, divisions.Select(d => d.nid));
            Assert.Equal(new short[] { 2, 2 }, divisions.Select(d => d.owner));
            Assert.Equal(new[] { Sa6, Zsu }, divisions[0].element.Select(e => e.num_));
            Assert.Equal(new short[] { 301, 402 }, new[] { divisions[0].x, divisions[0].y });
            Assert.Equal(new byte[] { 1, 3 }, divisions.Select(d => d.type));
            Assert.Equal(new byte[] { 1, 3, 0 }, new[] { camp.GetDivisionType(3), camp.GetDivisionType(5), camp.GetDivisionType(9) });

            // a battalion that is no parent unit counts for no division
            camp.BattalionTable[1].unit_flags = 0;
            camp.BuildDivisionData();
            Assert.Equal(new[] { Sa6 }, camp.DivisionTable[0].element.Select(e => e.num_));
            Assert.Equal(new short[] { 300, 400 }, new[] { camp.DivisionTable[0].x, camp.DivisionTable[0].y });
        }

        // the readers a save's opening calls, called by themselves
        [Fact]
        public void TheDatabaseTheatersAndSideFiles_AreReadByThemselves()
        {
            MyCamp camp = fx.Open();

            // the theater list: each definition found, with its folders; a listed file that is missing is passed over
            Assert.Equal(new[] { "Korea", "Israel" }, camp.arrTheaters.Select(t => t.Name));
            Assert.Equal(fx.Falcon + "\\data\\add-on israel\\campaign\\save\\", camp.arrTheaters[1].campaigndir);
            File.WriteAllText(fx.Root + "/addons.lst", "add-on israel\\terrdata\\theaterdefinition\\israel.tdf\r\n");
            camp.ReadTdf(fx.Root + "/addons.lst");
            MyCamp.Theaters israel = Assert.Single(camp.arrTheaters);
            Assert.Equal(new[] { "Israel", fx.Falcon + "\\data\\add-on israel\\terrdata\\terrain\\" }, new[] { israel.Name, israel.terraindir });

            // the database, every table, from the folder objectdir names
            string second = fx.Root + "/second";
            DatabaseData.WriteDatabaseFolder(second + "\\");
            DatabaseData.WriteDatabaseFolder(second + "/");
            camp.objectdir = second;
            camp.LoadDatabase();
            Assert.Equal(second + "\\", camp.objectdir);
            Assert.Equal(new[] { 17, 7, 4, 2, 2, 2, 2, 5, 2, 1, 2, 1 }, new Array[]
            {
                camp.classTableEntries, camp.UnitDataEntries, camp.VehicleDataEntries, camp.WeaponDataEntries, camp.FeatureDataEntries, camp.FeatureEntryDataTable,
                camp.ObjectDataEntries, camp.PtDataEntriesExtended, camp.PtHeaderDataEntries, camp.SquadronStoresDataTable, camp.SimWeaponDataEntries, camp.WeaponListDataTable,
            }.Select(t => t.Length));

            // objectdir without KoreaObj.hdr: the model headers of the Korea theater's object folder
            MyCamp other = fx.Open();
            File.WriteAllBytes(ObjectDir(fx.Falcon) + "KoreaObj.hdr", DataTableTests.Hdr(false));
            other.objectdir = second;
            other.LoadDatabase();
            File.Delete(ObjectDir(fx.Falcon) + "KoreaObj.hdr");
            Assert.Single(other.HDRTable.Parents);

            // the unit identities of the art folder; a line may end after the name
            typeof(MyCamp).GetMethod("ReadUnitIrc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(camp, null);
            Assert.Equal(new[] { ("UNIT_SA6", "SA-6 battery"), ("UNIT_ZSU", "") }, camp.UnitsIrc.Select(u => (u.Name, u.Text)));

            // CampObjData.XML: the name and position it gives an objective (its X is the sim's y); the others keep theirs
            Assert.Equal(new[] { "Osan AB", "", "" }, camp.ObjData.Select(o => o.CampName));
            Assert.Equal(new[] { 1000.5, camp.ObjectiveTable[0].simPostion.x }, new[] { camp.ObjData[0].PositionY, camp.ObjData[0].PositionX });

            // InvalidAcTypes.xml: a squadron type and its class
            InValidPlane invalid = Assert.Single(Private<InValidPlane[]>(camp, "InvalidAcTypes"));
            Assert.Equal(new object[] { "F-16C", 1 }, new object[] { invalid.SqType, invalid.Ct });

            // a unit that shares an objective's campaign id gets the first free one
            Assert.Empty(camp.CampIdError);
            camp.FlightTable[0].campId = 11;
            camp.CheckForDoubleCampId(false);
            Assert.Equal(new[] { 11 }, camp.CampIdError);
            Assert.Equal(14, camp.FlightTable[0].campId);

            // the objectives of another save, here the scenario's
            camp.ReadObjectives(ScenarioFile(fx.Falcon));
            Assert.Equal(new[] { Osan, Sunan }, camp.ObjectiveTable.Select(o => o.id.num_));
            Assert.Equal(2, camp.ObjNr);
        }

        // mistakes that end without a message: a missing save throws; a save under another extension loads nothing;
        // missing database, CampObjData.XML and InvalidAcTypes.xml leave their tables empty
        [Fact]
        public void HarmlessMistakes_EndTheWayTheCodeSays()
        {
            Assert.Throws<FileNotFoundException>(() => fx.Open(fx.Root + "/none.cam"));

            string copy = fx.Root + "/korea1.bak";
            File.Copy(fx.Save, copy);
            MyCamp camp = fx.Open(copy);
            Assert.Equal(fx.Falcon, camp.strFalconDir);
            Assert.Equal(new[] { 0, 0, 0 }, new[] { camp.ObjectiveTable.Length, camp.UnitTable.Length, camp.TeamTable.Length });
            Assert.Null(camp.objectdir);

            camp = fx.Open();
            camp.objectdir = fx.Root + "/empty\\";
            camp.LoadDatabase();
            Assert.Null(camp.classTableEntries);
            Assert.Null(camp.UnitDataEntries);

            camp.campaigndir = fx.Root + "/empty\\";
            camp.LoadCampObjDataXml();
            Assert.Empty(camp.ObjData);
            Assert.False(camp.ReadInvalidPlanes(fx.Root + "/none.xml"));
            Assert.Empty(Private<InValidPlane[]>(camp, "InvalidAcTypes"));
        }

        // a save of few embedded files, its TE text the last of them, with a skin file that holds more sets than it counts, on
        // Korea's KTO theater
        [Fact]
        public void ATeSaveWithSkinsOnTheKtoTheater_Loads()
        {
            string save = fx.Root + "/kto.cam";
            var files = Save(SaveVersion, "Korea KTO").Where(f => f.Item1 == "korea1.cmp" || f.Item1 == "korea1.obj" || f.Item1 == "korea1.ver").ToList();
            files.Add(("kto.te", System.Text.Encoding.ASCII.GetBytes("Title: Rolling Fire\nTeams: 2\n")));
            CampaignData.WriteSave(save, files.ToArray());
            File.WriteAllText(fx.Root + "/kto.skn", "1\r\n1 36 2 7 1 7\r\n2 40 3 7 1 7\r\n");

            MyCamp camp = fx.Open(save);

            Assert.Equal(new object[] { "Korea", 8 }, new object[] { camp.Theater, camp.TheaterSizeX });
            Assert.Equal(new[] { Osan, Sunan, Deck }, camp.ObjectiveTable.Select(o => o.id.num_));
            Assert.Equal(36, Assert.Single(camp.MissionSqTexSets).sq);
        }

        // the plugin, with this save named in its settings, gives the airbase radio command for each airbase, and saying it sends the
        // command (issue 11); from version 106 on the names are CampObjData.XML's (issue 17)
        [Theory]
        [InlineData(SaveVersion, "osan air base;sunan airport;cvn-70")]
        [InlineData(106, "osan ab;cvn-70")]
        public void Plugin_NamesTheSavesAirbasesInItsRadioCommands(int version, string airbases)
        {
            string save = fx.Save.Replace("korea1", "korea" + version);
            CampaignData.WriteSave(save, Save(version));
            string first = airbases.Split(';')[0];
            string output = PluginFixture.RunHost($"request landing at {first}\n", dir =>
            {
                string settings = Path.Combine(dir, "settings.cfg");
                File.WriteAllText(settings, File.ReadAllText(settings).Replace("FvCampaignSave=", "FvCampaignSave=" + save));
            });

            foreach (string airbase in airbases.Split(';'))
                Assert.Contains($"  request landing at {airbase}  =>  RadioComm|request landing at [{airbases}]", output);
            Assert.Contains($"[DarkBlue]  Sending RadioComm:request landing at [{airbases}] => request landing at {first}", output);
            Assert.Contains("JJ:  key ATCRequestClearance", output);
        }
    }
}
