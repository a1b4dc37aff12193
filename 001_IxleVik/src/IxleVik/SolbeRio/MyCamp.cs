/*
 * Holds one loaded campaign's state: team, unit, flight, package, task force and objective tables,
 * plus class and data entry tables. It also provides lookups that turn IDs, indexes and flag words
 * into names, counts, radio frequencies and waypoint indexes. Most lookups follow one chain: an
 * entity's entityType minus 100 indexes classTableEntries, whose dataType indexes UnitDataEntries
 * or ObjectDataEntries. A unit entry's VehicleType[0] indexes classTableEntries again, and that
 * entry's dataType indexes VehicleDataEntries, whose Name is passed through L.FixName. The
 * constructor sets the version, install and program paths before calling OpenFile, and the lookups
 * read tables that must already be filled.
 */
using BMSUtils;
using IxleVik.SolbeRio;
using BMSLocation;
using BMSUtils.BMSUtils.Resources;
using BMSUtils.BMSUtils.Terrain;
using static BMSUtils.F4Structs;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Globals = DraroNoBMS_VaPlugin.setup.Globals;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IxleVik.SolbeRio {
    public partial class MyCamp {
        // Campaign Data
        public int maxFileVer = 108;

        public int Build = 23081;

        public bool blnFalconFound = true;

        public bool IsAF = false;

        private bool blnReadFromXml = true;
        public TerrainDB terrainDB = new TerrainDB();

        private clsStringHelper SH = new clsStringHelper();

        private InValidPlane[] InvalidAcTypes;

        public int intObjFileVer;

        public int TheaterSizeX; // size of the theater in map cells

        public int TheaterSizeY;

        private string MagVarFile; // Magnetic Declinaation for

        // each Map 1.5 deg resolution

        private float[,] MagVar; // global magnetic variation array

        public bool blnGotMagVar = false;

        // Campaign files

        public string SaveFile;

        public string FileName;
        public int MinorPart;

        public int intFileVer;

        public int numEmbeddedFiles;

        public int ObjNr;

        public int ObdNr;

        public int UnitNR;

        public int FlightNR;

        public int SquadNR;

        public int PackageNR;

        public int EvtNR;

        public int PolNR;

        public int BrigadeNR;

        public int BattalionNR;

        public int TaskForceNR;

        public int PstNR;

        // Directories

        // Theater, subtheater and terrain, artwork and objects
        public string objectdir;

        public string TheaterPath;

        public string strFalconDir;

        public string Theater;

        public string CurTheater;

        public string strTdfLoc;

        public string[] arrTdf;

        // Directories for Terrain, Artwork, Campaigns and Communication
        public string campaigndir;

        public string terraindir;

        public string artdir;

        public string tileSet;

        public int SelTheater;
        public string strLastTheatre;

        public bool blnSameThrAsBms = false;

        public string SqTexComment;

        public int NrOfSqTexSets = 0;

        public bool g_bUseXmlDatabase;

        public string g_sTileSet;

        private string StringIdxFile;
        private string StringWchFile;
        private ushort[] StringIndex;
        public string[] StringText;

        public string ProgramPath;

        private string[] ObjectCountry;

        private string ObjectsIdxFile;
        private string ObjectsWchFile;

        private ushort[] ObjectsIndex;
        public string[] ObjectsText;

        private string LoadErrorText;

        private string DefaultObjectdir;

        public string DefObjDir; // default object directory

        private bool CancelLoad;

        public double CampW; // map width real world

        public double CampH; // map height realworld

        private int Map_Max_X;

        private int Map_Max_Y;

        private byte[] TheaterCells;

        private int[] arrDoubleBat; // to hold id(s) of doubles batallion's

        public int[] CampIdError;

        public int[] IdError;

        // These are variables for when pak's are used as mod source
        public bool PakMapBuild = false;

        public byte[] PakMap = null;
        public FontFamily FF;

        public bool DisableTerrain = false; // To disable Terrain while doing preview

        public bool terrainLoaded = false;

        public string HeightmapFile;
        public string WaterHeightmapFile;
        public string ForestmapFile;
        public bool NewTerrainElvLoaded = false;
        public bool NewWaterHeightMap = false;
        public bool NewForestMap = false;
        private bool TextureBinLoaded = false;
        private int TextureSets;
        private int TextureTiles;
        public bool blnNewTerrain = false;
        public double DEF_LAT_KOR;
        public double DEF_LONG_KOR;

        public double DEF_LAT_BKN;
        public double DEF_LONG_BKN;

        public double FALCON_ORIGIN_LAT = 0.0d;
        public double FALCON_ORIGIN_LONG = 0.0d;

        // ==== DB Data/Tabels ======

        // DB
        public string[,] Grid;
        private string PPTFile;
        private bool blnPPTloaded = false;

        // Enable/disable status
        public bool ConversionMode = false;

        public int TeamNR;

        public byte TeamMask;

        public bool blnMissionLoaded = false;

        // Used during Mission EDIT
        public string OrigFileName;

        private ulong DirectorOffset;

        public int SelUnit; // idx in UnitTable[SelUnit] depending on the Owner

        public string SkinFile;

        public int NrOfMissionSqTexSets = 0;

        public string MissionSqTexComment;

        private int SelOwner;

        public TransverseMercatorMeta TransverseMercatorMeta;

        public uint HEIGHTMAP_SAMPLES_UINT;
        public float HEIGHTMAP_SAMPLES;
        public uint HEIGHTMAP_TOTAL_SAMPLES;
        public float THEATER_SIZE_KM;
        public float THEATER_SIZE_M;
        public float GRID_TO_KM;
        public float KM_TO_GRID;
        public bool g_bEnableNewTerrain = false;

        public Campaign Header;

        private int g_nObjectiveDataReadMode;

        public FalconArea falconArea;

        // flight radio data
        private FLtRad[] FltRadio;

        public TextIds_id[] TextIds;

        public ForceDenyLink[] arrForceDenyLink;

        public ImageId[] ImageIds;

        public EmbeddedFileInfo[] EmbeddedFileInfoTabel; // Embedded file data

        public CampObjData[] ObjData; //Campaign object data

        public PrimaryObjective[] PoliticalTable; // Political Table

        public TeamBasicInfo[]
            TeamBasicInfoTable; // Infon every team has. who team flagid, dirthid1, dirthid2

        public CampEvent[] EventsTable; // Campaigns event table

        public Unit[] UnitTable; // The Units

        public Squadron[] SquadronTable; // Squadron's table

        public Flight[] FlightTable; // Flight table

        public Package[] PackageTable; // Package tables

        public Division[] DivisionTable; // /Division table

        public Brigade[] BrigadeTable; // Brigade table

        public Battalion[] BattalionTable; // Battalion table

        public TaskForce[] TaskForceTable; // Task force table

        public Team[] TeamTable; // Team Table

        public PersistantObject[] PersistantTable; // The persistent objects

        public SqTexSet[] SqTexSets; // SqTex sets

        public FeatureEntry[] FeatureEntryDataTable;

        // Terrain database tables

        public FeatureClassDataType[] FeatureDataEntries;

        public UnitClassDataType[] UnitDataEntries;

        public VehicleClassDataType[] VehicleDataEntries;

        public WeaponClassDataType[] WeaponDataEntries;

        public ObjClassDataType[] ObjectDataEntries;

        public PtDataType[] PtDataEntries;

        public PtDataTypeExtended[] PtDataEntriesExtended;

        public PtHeaderDataType[] PtHeaderDataEntries;

        public SquadronStoresDataType[] SquadronStoresDataTable;

        public SimWeaponDataType[] SimWeaponDataEntries;

        public WeaponListDataType[] WeaponListDataTable;

        /// <summary>
        /// Starts as a one-element array, so the callsign_id &lt; Length test in GetFlightComm has
        /// a length to compare against before the table is replaced.
        /// </summary>
        public Callsigns[] CallsignTable = new Callsigns[1]; // The call signs

        // Campaign save file tables

        public TeamAirDef[] AirDefList = new TeamAirDef[1];

        public F4ResourceBundleReader PatchresourceBundleReader = new F4ResourceBundleReader();

        public Patch[] PatchList = new Patch[1];

        public CampaignClassDataType[] CampaignTable = new CampaignClassDataType[1];

        public Objective[] ObjectiveTable = new Objective[1];

        public ObjectiveDeltas[] ObjectiveDeltaTable = new ObjectiveDeltas[1];

        public CampLib L = new CampLib();

        // Theaters
        public Theaters[] arrTheaters = new Theaters[1]; // Theater.ini
        private clsCoordinates objC = new clsCoordinates();

        public VehToPptIni[] VehToPPT = new VehToPptIni[1];

        public Falcon4EntityClassType[] classTableEntries = new Falcon4EntityClassType[1];

        /// <summary>
        /// Starts empty, so GetOffMapAbName answers "Nowhere" for every coordinate until entries
        /// are added.
        /// </summary>
        private OffMapAb[] OffMapAbList = new OffMapAb[0];

        public Stations[] StationIls = new Stations[0];

        private Objective[] PowerStationList;

        private string StationComments;

        private int StationsRow;

        private ValidPlane[] ValidPlanes;

        // New EDTheater & Gagme TePlanes,TeUnits and NavUnits tabels
        public TePlanes[] TePlanes;

        public TeUnits[] TeUnits;

        public TeNavalUnits[] TeNavalUnits;

        public HDR HDRTable;

        public TextSet[] textureSet;

        private PPTini[] PPT;

        // This holds the MyUnit class from all load sources
        public List<MyUnit> myUnits;

        // This needs to be declared for tacan and tower frequencies
        public AirTaskingManager[] airTaskingManagers;

        public GroundTaskingManager[] groundTaskingManagers;

        public NavalTaskingManager[] navalTaskingManagers;

        public Units_irc[] UnitsIrc;

        // Shaddows from 3rd Party Program if used as mod souce tel files came as pak
        // Generally do not follow same load order as Format Reader and therefore needed to be named diff to 
        // avoid conflict
        public Falcon4EntityClassType[] prevClassTableEntries;

        public FeatureEntry[] prevFeatureEntryDataTable;

        public FeatureClassDataType[] prevFeatureDataEntries;

        public UnitClassDataType[] prevUnitDataEntries;

        public SqTexSet[] MissionSqTexSets; // SqTex sets

        public VehicleClassDataType[] prevVehicleDataEntries;

        public WeaponClassDataType[] prevWeaponDataEntries;

        public HDR prevHDRTable;

        public ObjClassDataType[] prevObjectDataEntries;

        public SquadronStoresDataType[] prevSquadronStoresDataTable;

        public SimWeaponDataType[] prevSimWeaponDataEntries;

        // Campaign save file tables
        public CampaignClassDataType[] prevCampaignTable;

        public TeamBasicInfo[]
            prevTeamBasicInfoTable; // Infon every team has. who team flagid, dirthid1, dirthid2, setting, color & rating

        public Team[] PrevTeamTable; // Team Table

        public Objective[] prevObjectiveTable;

        public Unit[] prevUnitTable; // The Units

        public AirTaskingManager[] PrevAirTaskingManagers;

        public GroundTaskingManager[] PrevGroundTaskingManagers;

        public NavalTaskingManager[] PrevNavalTaskingManagers;

        public string[] PrevObjectsText;

        public int prevObjNr;

        public int prevObdNr;

        public int prevUnitNR;

        public int prevFlightNR;

        public int prevSquadNR;

        public int prevPackageNR;

        public int prevBrigadeNR;

        public int prevBattalionNR;

        public int prevTaskForceNR;

        public int prevTeamNR;

        public int prevPstNR;

        public int prevPolNR;

        public int prevEvtNR;

        public FalconType FalconVer; // needed if mod comes as irc/pak

        public string prevTheater;

        public string prevTheaterPath;

        public string PrevTdfLoc;

        public string[] arrPrevTdf;

        /// <summary>
        /// MinorPart, strFalconDir and ProgramPath are set before OpenFile runs, so file loading
        /// can use them. Registry.GetValue gives the fallback path only when the key exists but has
        /// no baseDir value; if the key itself is missing it returns null, and strFalconDir is
        /// null.
        /// </summary>
        public MyCamp(string fName, int bmsVersion) {
            this.MinorPart = bmsVersion;
            var regKeyPath = $"HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Benchmark Sims\\Falcon BMS {Globals.BmsVersion}";
            this.strFalconDir = (string)Registry.GetValue(regKeyPath, "baseDir", $"c:\\Program Files\\Falcon BMS {Globals.BmsVersion}");
            this.ProgramPath = System.IO.Path.GetDirectoryName(typeof(MyCamp).Assembly.Location);
            this.OpenFile(fName);
        }

        /// <summary>
        /// Returns the team's who value, not its array index. The search is case-sensitive (binary
        /// compare), and only the table side is passed through FixName. There is no break, so when
        /// several teams match, the last one wins. It returns -1 when the table is null or nothing
        /// matches.
        /// </summary>
        public int GetTeamNrByName(string tName) {
            if (this.TeamTable == null)
                return -1;
            int num = -1;
            int index = this.TeamTable.Length - 1;
            for (int i = 0; i <= index; ++i) {
                if (Operators.CompareString(tName, this.L.FixName(this.TeamTable[i].name), false) == 0)
                    num = this.TeamTable[i].who;
            }
            return num;
        }

        /// <summary>
        /// The reverse of the who mapping: finds the array index whose who equals Nr, with the last
        /// match winning. Example: if TeamTable[2].who is 5, GetTeamNr(5) returns 2.
        /// </summary>
        public int GetTeamNr(int Nr) {
            if (this.TeamTable == null)
                return -1;
            int num = -1;
            int index = this.TeamTable.Length - 1;
            for (int i = 0; i <= index; ++i) {
                if (Nr == (int)this.TeamTable[i].who)
                    num = i;
            }
            return num;
        }

        /// <summary>
        /// UnitNr indexes UnitDataEntries directly and only its upper bound is checked. The vehicle
        /// name comes through the class-table hop, for example: VehicleType[0] = 40,
        /// classTableEntries[40].dataType = 12, then VehicleDataEntries[12].Name. Errors come back
        /// as text in the result rather than as exceptions.
        /// </summary>
        public string GetUnitVehName(int UnitNr) {
            if (UnitNr >= this.UnitDataEntries.Length) {
                var errorMsg = "Error UnitNr to high";
                return errorMsg;
            } else {
                var vt = this.UnitDataEntries[UnitNr].VehicleType[0];
                var dataType = (int)this.classTableEntries[vt].dataType;
                return dataType >= 0 && dataType < this.VehicleDataEntries.Length ?
    this.L.FixName(new string(this.VehicleDataEntries[dataType].Name)) :
    "Error Bad Name";
            }
        }

        /// <summary>
        /// Counts flights whose squadron VU_ID matches on both num_ and creator_. The fields are
        /// widened to long, so values of different unsigned widths compare correctly.
        /// </summary>
        public int GetSquadFlights(uint Num, uint Creator) {
            int num = 0;
            int index = this.FlightTable.Length - 1;
            for (int i = 0; i <= index; ++i) {
                if ((long)this.FlightTable[i].squadron.num_ == (long)Num && (long)this.FlightTable[i].squadron.creator_ == (long)Creator)
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Owner is used directly as a TeamTable index, and an index past the end gives an empty
        /// string.
        /// </summary>
        public string GetOwner(int Owner) {
            var str = "";
            if (Owner < this.TeamTable.Length)
                str = this.TeamTable[Owner].name;
            return str;
        }

        /// <summary>
        /// Unlike GetTeamNrByName, this returns the array index of the first exact, case-sensitive
        /// match on the raw name, without FixName. It returns -1 when no team matches.
        /// </summary>
        public int GetOwnerNr(string Country) {
            int num = -1;
            int length = this.TeamTable.Length - 1;
            for (int i = 0; i <= length; ++i) {
                if (Operators.CompareString(this.TeamTable[i].name, Country, false) == 0) {
                    num = i;
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// The unit's class entry is entityType - 100, so entityType 250 reads
        /// classTableEntries[150]. A unit counts only when classInfo_ bytes 0, 2 and 3 equal 4, 1
        /// and 3. An out-of-range unit or class index gives false.
        /// </summary>
        public bool IsCarrierUnit(int uNr) {
            if (uNr < 0 || uNr >= this.UnitTable.Length)
                return false;
            int num = this.UnitTable[uNr].entityType - 100;
            return num >= 0 && num <= this.classTableEntries.Length - 1 && (int)this.classTableEntries[num].vuClassData.classInfo_[0] == 4 && (int)this.classTableEntries[num].vuClassData.classInfo_[2] == 1 && (int)this.classTableEntries[num].vuClassData.classInfo_[3] == 3;
        }

        /// <summary>
        /// Walks the full chain UnitTable → classTableEntries → UnitDataEntries → VehicleType[0] →
        /// classTableEntries → VehicleDataEntries, checking bounds at every hop. Any index outside
        /// its table returns "" instead of throwing.
        /// </summary>
        public string GetCarrierType(int Nr) {
            string str = "";
            if (Nr < 0 || Nr >= this.UnitTable.Length)
                return str;
            int num = this.UnitTable[Nr].entityType - 100;
            if (num < 0 || num >= this.classTableEntries.Length)
                return str;
            int dataType = this.classTableEntries[num].dataType;
            if (dataType < 0 || dataType >= this.UnitDataEntries.Length)
                return str;
            int index2 = this.UnitDataEntries[dataType].VehicleType[0];
            if (index2 < 0 || index2 >= this.classTableEntries.Length)
                return str;
            int vehicleType = this.classTableEntries[index2].dataType;
            if (vehicleType < 0 || vehicleType >= this.VehicleDataEntries.Length)
                return str;
            str = this.L.FixName(new string(this.VehicleDataEntries[vehicleType].Name));
            return str;
        }

        /// <summary>
        /// A num_ of 0 gives an empty name. Objectives are tried first. Otherwise the ID is looked
        /// up as a unit, and "Nowhere" is returned when it is neither.
        /// </summary>
        public string GetObjName(VU_ID ID) {
            string str = "";
            string objName;
            if (ID.num_ == 0UL) {
                objName = str;
            } else {
                int objNr = this.GetObjNr(ID);
                if (objNr == -1) {
                    int unitNrinUnitTable = this.GetUnitNrinUnitTable(ID);
                    if (unitNrinUnitTable == -1) {
                        objName = "Nowhere";
                        return objName;
                    }

                    // For a unit, the vehicle's HighAlt is used as a classTableEntries index. When
                    // that entry's classInfo_[4] is 7 (the same test as IsCarrierObjective), the
                    // name comes from GetCarrierType.
                    int num1 = this.UnitTable[unitNrinUnitTable].entityType - 100;
                    ushort dataType = this.classTableEntries[num1].dataType;
                    int num2 = 0;
                    if ((int)dataType > 0 && (int)dataType < this.UnitDataEntries.Length)
                        num2 = (int)this.UnitDataEntries[(int)dataType].VehicleType[0];
                    if (num2 >= 0 && num2 < this.classTableEntries.Length && this.classTableEntries[num2].dataType >= (ushort)0 && (int)this.classTableEntries[num2].dataType < this.VehicleDataEntries.Length && this.classTableEntries[(int)this.VehicleDataEntries[(int)this.classTableEntries[num2].dataType].HighAlt].vuClassData.classInfo_[4] == (byte)7) {
                        objName = this.GetCarrierType(unitNrinUnitTable);
                        return objName;
                    }

                    // The objective lookup is repeated here; a result of -1 again gives "Nowhere".
                    int index = this.GetObjNr(ID);
                    if (index == -1) {
                        objName = "Nowhere";
                        return objName;
                    }

                    num1 = this.ObjectiveTable[index].entityType - 100;
                    int dataType1 = (int)this.classTableEntries[num1].dataType;
                    if (dataType1 <= this.ObjectDataEntries.Length) {
                        objName = new string(this.ObjectDataEntries[dataType1].Name);
                        return objName;
                    }
                }

                // A nameId of -1 is written back into the table as 0, so later calls no longer see
                // -1. In-range ids index ObjectsText, and larger ids give "".
                if (this.ObjectiveTable[objNr].nameId == -1) {
                    this.ObjectiveTable[objNr].nameId = 0;
                    str = "Nowhere";
                } else if ((int)this.ObjectiveTable[objNr].nameId <= this.ObjectsText.Length - 1) {
                    str = this.ObjectsText[(int)this.ObjectiveTable[objNr].nameId];
                } else {
                    str = "";
                }

                objName = str;
            }

            return objName;
        }

        /// <summary>
        /// Maps a carrier unit ID to its objective index. The chain runs from the unit to its
        /// vehicle entry, then the vehicle's HighAlt is turned back into an entityType by adding
        /// 100. The first objective with that entityType wins; for example, HighAlt 300 matches the
        /// first objective whose entityType is 400. Each failed step leaves -1.
        /// </summary>
        public int GetCarrierObjNr(VU_ID Id) {
            int num1 = -1;
            int carrierObjNr;
            if ((long)Id.num_ == 0L) {
                carrierObjNr = num1;
            } else {
                int unitNrinUnitTable = this.GetUnitNrinUnitTable(Id);
                if (unitNrinUnitTable == -1) {
                    carrierObjNr = num1;
                } else if (!this.IsCarrierUnit(unitNrinUnitTable)) {
                    carrierObjNr = num1;
                } else {
                    int index1 = this.UnitTable[unitNrinUnitTable].entityType - 100;
                    if (index1 < 0 || index1 > this.classTableEntries.Length) {
                        carrierObjNr = num1;
                    } else {
                        int index2 = (int)this.classTableEntries[index1].dataType;
                        int unitDataEntry = (int)this.UnitDataEntries[index2].VehicleType[0];
                        if (unitDataEntry >= 0 && unitDataEntry < this.classTableEntries.Length) {
                            int index3 = (int)this.classTableEntries[unitDataEntry].dataType;
                            if (index3 >= 0 && index3 < this.VehicleDataEntries.Length) {
                                int num2 = (int)this.VehicleDataEntries[index3].HighAlt;
                                int num3 = this.ObjectiveTable.Length - 1;
                                int index4 = 0;
                                while (index4 <= num3) {
                                    if (this.ObjectiveTable[index4].entityType == num2 + 100) {
                                        num1 = index4;
                                        break;
                                    }

                                    index4 = index4 + 1;
                                }
                            }
                        }

                        carrierObjNr = num1;
                    }
                }
            }

            return carrierObjNr;
        }

        /// <summary>
        /// Same rule as the carrier test in GetObjName: the objective's class entry must have
        /// classInfo_[4] equal to 7.
        /// </summary>
        public bool IsCarrierObjective(int oNr) {
            if (oNr < 0 || oNr >= this.ObjectiveTable.Length)
                return false;
            int num = this.ObjectiveTable[oNr].entityType - 100;
            return num >= 0 && num <= this.classTableEntries.Length - 1 && (int)this.classTableEntries[num].vuClassData.classInfo_[4] == 7;
        }

        /// <summary>
        /// CT is a classTableEntries index of a carrier objective. This reverses the HighAlt link
        /// by finding unit data entries whose vehicle HighAlt equals CT. For each such entry, it
        /// takes the first unit whose entityType - 100 equals that entry's Index.
        /// </summary>
        public int GetCarrierNr(int CT) {
            int num1 = -1;
            int index1 = this.UnitDataEntries.Length - 1;
            int index2 = 0;
            while (index2 <= index1) {
                int index3 = (int)this.UnitDataEntries[index2].VehicleType[0];
                if (index3 >= 0 && index3 < this.classTableEntries.Length) {
                    ushort dataType = this.classTableEntries[index3].dataType;
                    if ((int)dataType >= 0 && (int)dataType < this.VehicleDataEntries.Length) {
                        int num2 = (int)this.VehicleDataEntries[(int)dataType].HighAlt;
                        if (CT == num2) {
                            int index4 = this.UnitTable.Length - 1;
                            int index5 = 0;
                            while (index5 <= index4) {
                                if (this.UnitTable[index5].entityType - 100 == (ushort)this.UnitDataEntries[index2].Index) {
                                    num1 = index5;
                                    break;
                                }

                                index5 = checked(index5 + 1);
                            }
                        }
                    }
                }

                // Only the inner search breaks, so when several unit data entries match CT, the
                // unit found for the last of them is returned.
                index2 = checked(index2 + 1);
            }

            return num1;
        }

        /// <summary>
        /// Resolves an airbase ID in order: as an objective, or through GetCarrierObjNr when the ID
        /// belongs to a carrier unit. The result is then named as a carrier, a helicopter task
        /// force, or a plain objective.
        /// </summary>
        public string GetAirbaseName(VU_ID AB_ID) {
            string str1 = "";
            int num = this.GetObjNr(AB_ID);
            if (num == -1) {
                num = this.GetCarrierObjNr(AB_ID);
            }
            if (num == -1) {
                str1 = "";
            } else if (this.IsCarrierObjective(num)) {
                // A carrier objective is named through its ship unit: its class index goes to
                // GetCarrierNr, and the unit found goes to GetCarrierType.
                int ObdDataTableEntry = this.ObjectiveTable[num].entityType - 100;
                if (ObdDataTableEntry > this.classTableEntries.Length)
                    return "";
                int carrierNr = this.GetCarrierNr(ObdDataTableEntry);
                str1 = carrierNr != -1 ? this.GetCarrierType(carrierNr) : "Carrier not found";
            } else if (this.IsTaskforceHeli(AB_ID)) {
                int taskForceNr = this.GetTaskForceNr(AB_ID);
                if (taskForceNr != -1) {
                    // Task force names are the name_id number with the GetNumExt suffix, then a
                    // space and the unit data Name. For example, name_id 3 gives "3" +
                    // GetNumExt(3) + " " + name. A class index of 0 is skipped by the > 0 test and
                    // leaves "".
                    string str2 = Conversions.ToString((int)this.TaskForceTable[taskForceNr].name_id) + this.L.GetNumExt((int)this.TaskForceTable[taskForceNr].name_id);
                    int index = this.TaskForceTable[taskForceNr].entityType - 100;
                    if (index > 0 && (long)index < (long)this.classTableEntries.Length) {
                        str1 = str2 + " " + this.L.FixName(new string(this.UnitDataEntries[(int)this.classTableEntries[index].dataType].Name));
                    }
                }
            } else {
                str1 = this.GetObjName(AB_ID);
            }
            return str1;
        }

        /// <summary>
        /// True when the task force's class entry has classInfo_[3] equal to 2, 4, 5 or 6. The
        /// non-short-circuit | has no side effects here. Unresolved IDs or class indexes give
        /// false.
        /// </summary>
        public bool IsTaskforceHeli(VU_ID ID) {
            bool flag = false;
            int taskForceNr = this.GetTaskForceNr(ID);
            if (taskForceNr >= 0 && taskForceNr < this.TaskForceTable.Length) {
                int index = checked(this.TaskForceTable[taskForceNr].entityType - 100);
                if (index >= 0 && index < this.classTableEntries.Length) {
                    int num = (int)this.classTableEntries[index].vuClassData.classInfo_[3];
                    if (num == 2 | num == 4 | num == 5 | num == 6)
                        flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Requires an exact X and Y match, with the first match winning. Unknown coordinates give
        /// "Nowhere".
        /// </summary>
        public string GetOffMapAbName(int X, int Y) {
            string str = "Nowhere";
            int length = this.OffMapAbList.Length - 1;
            for (int index = 0; index <= length; ++index) {
                if (X == this.OffMapAbList[index].X && Y == this.OffMapAbList[index].Y) {
                    str = this.OffMapAbList[index].Name;
                    break;
                }
            }
            return str;
        }

        /// <summary>
        /// True when bit 0x10 of Flags is set.
        /// </summary>
        private bool IsUnitNoPlan(int Flags) {
            if ((Flags & 16) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Appends a suffix to the number from bits 1 and 4. For example, 5 gives "5 E/J", 1 gives
        /// "1 E", 4 gives "4 J", and 2 gives just "2".
        /// </summary>
        private string BaseFlagToString(int bFlag) {
            string str = Conversions.ToString(bFlag);
            if ((bFlag & 1) == 1) {
                if ((bFlag & 4) == 4)
                    str += " E/J";
                else
                    str += " E";
            } else if ((bFlag & 4) == 4)
                str += " J";
            return str;
        }

        /// <summary>
        /// Returns true when bit 0x20000 of Flags is clear.
        /// </summary>
        public bool UnitIsActive(int Flags) {
            if ((Flags & 131072) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true when bit 0x80 of Flags is clear, and false when it is set.
        /// </summary>
        public bool UnitSetByHq(int Flags) {
            if ((Flags & 128) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Mission numbers below 300 are shifted up by 300 before indexing StringText, so 5 and 305
        /// return the same string; GetImportance applies the same shift.
        /// </summary>
        public string GetMissionName(int mNr) {
            string str;
            if (mNr < 300)
                str = this.StringText[checked(mNr + 300)];
            else
                str = this.StringText[mNr];
            return str;
        }

        /// <summary>
        /// Each package element is resolved to a flight index, and unresolved elements stay -1. A
        /// single element is returned as is, even when it is -1. Otherwise the flight with the
        /// smallest GetImportance value wins, with the first one winning ties.
        /// </summary>
        private int GetImportantFlight(int PackageNr) {
            int[] numArray = new int[0];
            int num1 = 0;
            if (this.PackageTable[PackageNr].element.Length != 0) {
                Array.Resize<int>(ref numArray, this.PackageTable[PackageNr].element.Length);
                int index1 = this.PackageTable[PackageNr].element.Length - 1;
                for (int index2 = 0; index2 <= index1; ++index2)
                    numArray[index2] = this.GetFlightNr(this.PackageTable[PackageNr].element[index2]);
            } else
                num1 = -1;
            if (numArray.Length == 1) {
                num1 = numArray[0];
            } else {
                // The starting bar of 10 means a flight rated 10 is never picked. If no element
                // beats it, the result stays 0 for a non-empty package, or -1 for a package with
                // no elements.
                int num2 = 10;
                int index1 = numArray.Length - 1;
                for (int index2 = 0; index2 <= index1; ++index2) {
                    if (numArray[index2] >= 0) {
                        int importance = this.GetImportance(this.FlightTable[numArray[index2]].mission);
                        if (importance < num2) {
                            num2 = importance;
                            num1 = numArray[index2];
                        }
                    }
                }
            }
            return num1;
        }

        /// <summary>
        /// Lower values rank higher in GetImportantFlight. Codes below 300 are shifted by 300
        /// first, so 8 becomes 308 and rates 1. Codes not listed get 10, the same as 300 and 339.
        /// </summary>
        private int GetImportance(int Mission) {
            if (Mission < 300)
                Mission = checked(Mission + 300);
            int num;
            switch (Mission) {
            case 300:
                num = 10;
                break;
            case 301:
                num = 3;
                break;
            case 302:
                num = 3;
                break;
            case 303:
                num = 7;
                break;
            case 304:
                num = 7;
                break;
            case 305:
                num = 7;
                break;
            case 306:
                num = 5;
                break;
            case 307:
                num = 5;
                break;
            case 308:
                num = 1;
                break;
            case 309:
                num = 1;
                break;
            case 310:
                num = 7;
                break;
            case 311:
                num = 4;
                break;
            case 312:
                num = 4;
                break;
            case 313:
                num = 1;
                break;
            case 314:
                num = 3;
                break;
            case 315:
                num = 3;
                break;
            case 316:
                num = 2;
                break;
            case 317:
                num = 2;
                break;
            case 318:
                num = 1;
                break;
            case 319:
                num = 5;
                break;
            case 320:
                num = 4;
                break;
            case 321:
                num = 4;
                break;
            case 322:
                num = 4;
                break;
            case 323:
                num = 4;
                break;
            case 324:
                num = 4;
                break;
            case 325:
                num = 4;
                break;
            case 326:
                num = 5;
                break;
            case 327:
                num = 5;
                break;
            case 328:
                num = 5;
                break;
            case 329:
                num = 5;
                break;
            case 330:
                num = 5;
                break;
            case 331:
                num = 5;
                break;
            case 332:
                num = 5;
                break;
            case 333:
                num = 6;
                break;
            case 334:
                num = 5;
                break;
            case 335:
                num = 6;
                break;
            case 336:
                num = 1;
                break;
            case 337:
                num = 1;
                break;
            case 338:
                num = 5;
                break;
            case 339:
                num = 10;
                break;
            case 340:
                num = 1;
                break;
            default:
                num = 10;
                break;
            }
            return num;
        }

        /// <summary>
        /// The count is the highest non-zero slot among plane_stats[1..3] plus one, so gaps still
        /// count: stats {1,0,1,0} give 3. Slot 0 is never read, so the minimum result is 1.
        /// </summary>
        public int GetNrOfAc(int FltNr) {
            if (this.FlightTable[FltNr].plane_stats[3] != (byte)0) {
                return 4;
            } else if (this.FlightTable[FltNr].plane_stats[2] != (byte)0) {
                return 3;
            } else if (this.FlightTable[FltNr].plane_stats[1] != (byte)0) {
                return 2;
            } else {
                return 1;
            }
        }

        /// <summary>
        /// The callsign text "Name num" is the key for GetFltComm. When callsign_id is out of
        /// range, the empty key is still looked up, and both outputs stay "0" unless it matches.
        /// </summary>
        public void GetFlightComm(int FltNr, ref string FltUhf, ref string FltVhf) {
            string Str = "";
            FltUhf = "0";
            FltVhf = "0";
            if ((int)this.FlightTable[FltNr].callsign_id < this.CallsignTable.Length) {
                Str = this.CallsignTable[(int)this.FlightTable[FltNr].callsign_id].Name + " " + Conversions.ToString(this.FlightTable[FltNr].callsign_num);
            } else {
                FltUhf = "0";
                FltVhf = "0";
            }
            int fltComm = this.GetFltComm(Str);
            if (fltComm != -1 && (long)fltComm < (long)this.FltRadio.Length) {
                // Numeric entries are divided by 1000 and formatted with "#.000". For example,
                // "251000" becomes "251.000", and "500" becomes ".500" because "#" drops a zero
                // integer part. Non-numeric entries are copied unchanged.
                if (Versioned.IsNumeric(this.FltRadio[fltComm].Uhf)) {
                    float num = (float)(Conversions.ToDouble(this.FltRadio[fltComm].Uhf) / 1000.0);
                    FltUhf = Strings.Format(num, "#.000");
                } else
                    FltUhf = this.FltRadio[fltComm].Uhf;
                if (Versioned.IsNumeric(this.FltRadio[fltComm].Vhf)) {
                    float num = (float)(Conversions.ToDouble(this.FltRadio[fltComm].Vhf) / 1000.0);
                    FltVhf = Strings.Format(num, "#.000");
                } else
                    FltVhf = this.FltRadio[fltComm].Vhf;
            }
        }

        /// <summary>
        /// Scans waypoints from the last to the first and returns the first one, counting from the
        /// end, that has bit 0x100 set and bit 0x400 clear. For example, with 6 waypoints where
        /// only index 4 qualifies, the result is 4. When none qualifies, the last index is
        /// returned, and a flight with no waypoints gives -1.
        /// </summary>
        public int GetArrivalStpt(int FltNr) {
            int index1 = checked(this.FlightTable[FltNr].numWaypoints - 1);
            int num = checked(this.FlightTable[FltNr].numWaypoints - 1);
            int index2 = checked(this.FlightTable[FltNr].numWaypoints - 1);
            for (int index3 = 0; index3 <= index2; ++index3) {
                if (((long)this.FlightTable[FltNr].waypoints[checked(num - index3)].Flags & 256L) > 0L && ((long)~this.FlightTable[FltNr].waypoints[checked(num - index3)].Flags & 1024L) != 0L) {
                    index1 = checked(num - index3);
                    break;
                }
            }
            return index1;
        }

        /// <summary>
        /// A known division type indexes StringText at 560 plus the type, so type 3 reads
        /// StringText[563]. The text is built as "12" + GetNumExt(12) + " " + name + " Division". A
        /// type of -1 puts "No Parent" in place of the name.
        /// </summary>
        public string GetDivisionName(int div) {
            int divisionType = this.GetDivisionType(div);
            string divisionName;
            if (divisionType != -1) {
                int index = checked(560 + divisionType);
                divisionName = this.StringText[index];
            } else
                divisionName = "No Parent";
            return Conversions.ToString(div) + this.L.GetNumExt(div) + " " + divisionName + " Division";
        }
    }
}
