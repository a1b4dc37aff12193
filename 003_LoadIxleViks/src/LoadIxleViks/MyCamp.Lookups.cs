using System;
using System.Collections;
using System.Collections.Generic;
using BMSLocation;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks
{
    /// <summary>
    /// Class for reading BMS4 Camp files (*.CAM)
    /// </summary>
    public partial class MyCamp
    {
        /// <summary>
        /// Full path of mission file (*.CAM)
        /// </summary>
        public string SaveFile;
        /// <summary>
        /// File name only (without path) of mission file (*.CAM)
        /// </summary>
        public string FileName;

        /// <summary>
        /// minor part (including the point) of the bms.exe version
        /// </summary>
        public string MinorPart;
        /// <summary>
        /// Version of the campaign file
        /// </summary>
        public int intFileVer;
        /// <summary>
        /// Unknown purpose.
        /// </summary>
        public int numEmbeddedFiles;
        /// <summary>
        /// Number of 3D objects in this campaign.
        /// </summary>
        public int ObjNr;
        /// <summary>
        /// Number of units in this campaign.
        /// </summary>
        public int UnitNR;
        /// <summary>
        /// Number of flights in this campaign.
        /// </summary>
        public int FlightNR;
        /// <summary>
        /// Number of squadrons in this campaign.
        /// </summary>
        public int SquadNR;
        /// <summary>
        /// Number of packages in this campaign.
        /// </summary>
        public int PackageNR;
        /// <summary>
        /// Number of events in this campaign.
        /// </summary>
        public int EvtNR;
        /// <summary>
        /// Number of political objectives in this campaign.
        /// </summary>
        public int PolNR;
        /// <summary>
        /// Number of brigades in this campaign.
        /// </summary>
        public int BrigadeNR;
        /// <summary>
        /// Number of battalions in this campaign.
        /// </summary>
        public int BattalionNR;
        /// <summary>
        /// Number of task forces in this campaign.
        /// </summary>
        public int TaskForceNR;
        /// <summary>
        /// Number of points of interest in this campaign.
        /// </summary>
        public int PstNR;
        /// <summary>
        /// Theater directory name in object directory
        /// </summary>
        public string objectdir;
        /// <summary>
        /// Theater path name in the main BMS/Data directory.
        /// </summary>
        public string TheaterPath;
        /// <summary>
        /// Theater diretory name in the main BMS/Data directory.
        /// </summary>
        public string Theater;
        /// <summary>
        /// Some program variable
        /// </summary>
        public string CurTheater;
        /// <summary>
        /// The relative full path to the *.tdf file
        /// </summary>
        public string strTdfLoc;
        /// <summary>
        /// All the files within this theater path
        /// </summary>
        public string[] arrTdf;
        /// <summary>
        /// Full path of campaign directory
        /// </summary>
        public string campaigndir;
        /// <summary>
        /// Full path of terrain directory
        /// </summary>
        public string terraindir;
        /// <summary>
        /// Full path of art directory
        /// </summary>
        public string artdir;
        /// <summary>
        /// Name of current tile set (i.e. "CvrCape")
        /// </summary>
        public string tileSet;
        /// <summary>
        /// Index of the TheaterIni list sorted from "Full" to "Base"
        /// </summary>
        public int SelTheater;
        /// <summary>
        /// Name of last selected theater
        /// </summary>
        public string strLastTheatre;
        /// <summary>
        /// Same theater map as mission map (true,false)
        /// </summary>
        public bool blnSameThrAsBms;
        /// <summary>
        /// Teather is the Iraq theater
        /// </summary>
        public bool IsAF;
        /// <summary>
        /// Number of squadron custom texture sets (0 = no customs)
        /// </summary>
        public int NrOfSqTexSets;
        /// <summary>
        /// Use the database.xml file when loading new classdata.xml
        /// </summary>
        public bool g_bUseXmlDatabase;
        private UInt16[] StringIndex;
        /// <summary>
        /// Cache array to hold the strings read from streams in idx,wch file pair.
        /// </summary>
        public string[] StringText;
        /// <summary>
        /// Folder path of translation file.
        /// </summary>
        public string ProgramPath;
        private UInt16[] ObjectsIndex;
        /// <summary>
        /// Cache array to hold the object names read from streams in idx,wch file pair.
        /// </summary>
        public string[] ObjectsText;
        private int FindObjStringIdx;
        private string DefaultObjectdir = "";
        /// <summary>
        /// Full path of object directory
        /// </summary>
        public string DefObjDir;
        /// <summary>
        /// Loading of CAM file is completed (true,false)
        /// </summary>
        public bool blnLoaded;
        /// <summary>
        /// Full path of .bin and .bmp  movie files
        /// </summary>
        public string moviedir;
        /// <summary>
        /// Full path of sound directory
        /// </summary>
        public string sounddir;
        /// <summary>
        /// Width (in bytes) of the current theater map file (i.e. KTO_dt1_rd22.bin)
        /// </summary>
        public int GameWorldW;
        /// <summary>
        /// Height (in bytes) of the current theater map file (i.e. KTO_dt1_rd22.bin)
        /// </summary>
        public int GameWorldH;
        /// <summary>
        /// Game world width
        /// </summary>
        public double CampW;
        /// <summary>
        /// Game world height
        /// </summary>
        public double CampH;
        /// <summary>
        /// An byte storing land,air,naval for specific map
        /// </summary>
        public int SelMapMode;
        /// <summary>
        /// currently loading map bitmap (true,false)
        /// </summary>
        public bool blnMapLoading;
        /// <summary>
        /// Width (in bytes) of KTO
        /// </summary>
        private int Map_Max_X = 585;
        /// <summary>
        /// Height (in bytes) of KTO
        /// </summary>
        private int Map_Max_Y = 464;
        /// <summary>
        /// Index (by creator) of campaign error: rows=5
        /// </summary>
        public int[] CampIdError;
        /// <summary>
        /// Index (by num) of campaign error: rows=5
        /// </summary>
        public int[] IdError;
        /// <summary>
        /// Function complete flag (true,false)
        /// </summary>
        public bool PakMapBuild;
        // colors in editor
        // 0 = white
        // 1 = green
        // 2 = bright yellow
        // 3 = dark yellow
        // 4 = orange
        // 5 = dark orange
        // 6 = blue
        // 7 = bright blue
        // 8 = purple
        // 9 = pink
        // 10 = red
        // 11 = dark red
        // 12 = gray
        // 13 = dark gray
        // 14 - tan
        // 15 - black
        /// <summary>
        /// Stores the a byte map of the current map (i.e. KTO_dt1_rd22.bin) in the theater directory
        /// </summary>
        public byte[] PakMap;
        private bool Border;
        /// <summary>
        /// Falcon font family
        /// </summary>
        public System.Drawing.FontFamily FF;
        /// <summary>
        /// Current terrain display: true = off,  false = on
        /// </summary>
        public bool DisableTerrain;
        /// <summary>
        /// Current terrain color scheme: true = object color,  false = monotone color
        /// </summary>
        private bool objColors = true;
        /// <summary>
        /// Settings reading from the theater.ini in theater directory
        /// </summary>
        private System.Drawing.Point[] TerrainTdf;
        /// <summary>
        /// Height map of current theater is loaded (true,false)
        /// </summary>
        public bool terrainLoaded;
        /// <summary>
        /// Path to the heightmap.003
        /// </summary>
        public string HeightmapFile = "";
        /// <summary>
        /// Path to the watermap.003
        /// </summary>
        public string WaterHeightmapFile = "";
        /// <summary>
        /// Path to the forestmap.003
        /// </summary>
        public string ForestmapFile = "";
        /// <summary>
        /// Water height map of current theater is loaded (true,false)
        /// </summary>
        public bool NewWaterHeightMap;
        /// <summary>
        /// Forest map of current theater is loaded (true,false)
        /// </summary>
        public bool NewForestMap;
        // Texture data
        private bool TextureBinLoaded;
        /// <summary>
        /// Mission was created with a new terrain loaded (true,false)
        /// </summary>
        public bool blnNewTerrain;
        private bool NeedToSave;
        /// <summary>
        /// Default latitude center coordinate of Korea map
        /// </summary>
        public double DEF_LAT_KOR = 38.1125;
        /// <summary>
        /// Default longitude center coordinate of Korea map
        /// </summary>
        public double DEF_LONG_KOR = 127.325;
        /// <summary>
        /// Default latitude center coordinate of Balkan map
        /// </summary>
        public double DEF_LAT_BKN = 44.5;
        /// <summary>
        /// Default longitude center coordinate of Balkan map
        /// </summary>
        public double DEF_LONG_BKN = 20.5;
        /// <summary>
        /// Latitude of the terrain origin in Falcon
        /// </summary>
        public double FALCON_ORIGIN_LAT = 44.5;
        /// <summary>
        /// Longitude of the terrain origin in Falcon
        /// </summary>
        public double FALCON_ORIGIN_LONG = 20.0;

        // Landmarks Data - OBSOLETE
        /// <summary>
        /// Cocordinates of lake, coast, city, mountain, delta, island objects
        /// </summary>
        public string[,] Grid;
        private int TheaterNorth;
        private int TheaterSouth;
        private int TheaterEast;
        private int TheaterWest;
        // End obsolete

        /// <summary>
        /// Project is being loaded as Conversion Mode
        /// </summary>
        public bool ConversionMode;
        /// <summary>
        /// Editor current team number to convert
        /// </summary>
        public int TeamNR;
        /// <summary>
        /// Current team return as a bit mask
        /// </summary>
        public byte TeamMask;
        /// <summary>
        /// Mission is already loaded (true,false)
        /// </summary>
        public bool blnMissionLoaded;
        /// <summary>
        /// Original file name of the campaign being loaded
        /// </summary>
        public string OrigFileName;
        /// <summary>
        /// Bytes from beginning of file to index of objects in file
        /// </summary>
        private ulong DirectorOffset;
        /// <summary>
        /// Index by unit of selected main task force
        /// </summary>
        public int SelUnit;
        /// <summary>
        /// The relative full path to the tail number preview (i.e. F-15_E.bmp)
        /// </summary>
        public string SkinFile;
        /// <summary>
        /// List of texture squadron IDs to display
        /// </summary>
        public string MissionSqTexComment;
        /// <summary>
        /// Sets default tail number to be a friendly aircraft (team "1")
        /// </summary>

        private int SelOwner = 1;
        /// <summary>
        /// Class to search for distances in relation to a selected point
        /// </summary>
        public FalconArea falconArea;

        private clsPhyconst P;
        /// <summary>
        /// List of available UHF and VHF radio frequencies for all flights
        /// </summary>
        private FLtRad[] FltRadio;
        /// <summary>
        /// List of training locations (target range)
        /// </summary>
        public TextIds_id[] TextIds;
        /// <summary>
        /// List of relationships between allied countries
        /// </summary>
        public ForceDenyLink[] arrForceDenyLink;
        /// <summary>
        /// List of texture sets available on current map
        /// </summary>
        public TextSet[] textureSet;
        /// <summary>
        /// List of PPT config values
        /// </summary>
        private PPTini[] PPT;
        //
        // STRUCTURES (2.0.5.0 AND UP)
        //
        /// <summary>
        /// List of embedded files
        /// </summary>
        public BMSUtils.F4Structs.EmbeddedFileInfo[] EmbeddedFileInfoTabel;
        /// <summary>
        /// List of 3D objects
        /// </summary>
        public BMSUtils.F4Structs.CampObjData[] ObjData;
        /// <summary>
        /// List of political objectives
        /// </summary>
        public BMSUtils.F4Structs.PrimaryObjective[] PoliticalTable;   
        /// <summary>
        /// List of teams playing in current campaign
        /// </summary>
        public BMSUtils.F4Structs.TeamBasicInfo[] TeamBasicInfoTable; 
        /// <summary>
        /// List of all events
        /// </summary>
        public BMSUtils.F4Structs.CampEvent[] EventsTable;

        //
        // STRUCTURES (2.0.8.0 AND UP)
        //
        /// <summary>
        /// List of units (include data for Army/Division,Navy/Fleet,StaticUnit/Objective,Flights,PackageMembers,SarterMission,EscoredPackage&EscortedWing/FightersUsed)
        /// </summary>
        /// This is our top Source of Unit info.  Most attributes can be found in here.  UnitInfo (TE) is best found in UnitClassDataType though.
        /// BattalionTable, etc... are all extended versions of this.
        public BMSUtils.Unit[] UnitTable;              
        /// <summary>
        /// List of  squadrons
        /// </summary>
        public BMSUtils.Squadron[] SquadronTable;
        /// <summary>
        /// List of all campaign flights
        /// </summary>
        /// No extended version yet.
        public BMSUtils.Flight[] FlightTable;
        /// <summary>
        /// List of  campaign packages
        /// </summary>
        public BMSUtils.Package[] PackageTable; 
        /// <summary>
        /// List of  campaign divisions
        /// </summary>
        /// No extended version
        public BMSUtils.Division[] DivisionTable;    
        /// <summary>
        /// List of  campaign brigades
        /// </summary>
        public BMSUtils.Brigade[] BrigadeTable;
        /// <summary>
        /// List of  campaign battalions
        /// </summary>
        public BMSUtils.Battalion[] BattalionTable;
        /// <summary>
        /// List of  campaign task forces
        /// </summary>
        /// This is our source of Campaign List (Armys, Fleets, Flights, etc...)
        public BMSUtils.TaskForce[] TaskForceTable;
        /// <summary>
        /// List of  campaign teams
        /// </summary>
        public BMSUtils.Team[] TeamTable;
        /// <summary>
        /// List of points of interest
        /// </summary>
        /// objectives are drawn by scanning this array for entries that do not have a PersistantObject entry and filtering out subs, etc..
        public BMSUtils.F4Structs.PersistantObject[] PersistantTable;
        /// <summary>
        /// List of  campaign squadron texture sets
        /// </summary>
        public BMSUtils.F4Structs.SqTexSet[] SqTexSets;
        /// <summary>
        /// [Resource] list of campaign FEDE data. An entry for each structures at each state of the turn
        /// </summary>
        /// This array is used to pull description and points for objectives,units, features.
        /// Bridges, AirDefense, etc.... are all here.
        public BMSUtils.F4Structs.FeatureEntry[] FeatureEntryDataTable; 
        /// <summary>
        /// [Resource] list of campaign FD data. Describes Features
        /// </summary>
        /// Used by Env. Only has Class header and price.
        public BMSUtils.F4Structs.FeatureClassDataType[] FeatureDataEntries; //was formerly called TaskForceDataEntries
        /// <summary>
        /// [Resource] list of campaign UD data. Describes Units
        /// </summary>
        public BMSUtils.F4Structs.UnitClassDataType[] UnitDataEntries;
        /// <summary>
        /// [Resource] list of campaign VD data. Describes Vehicles
        /// </summary>
        public BMSUtils.F4Structs.VehicleClassDataType[] VehicleDataEntries;
        /// <summary>
        /// [Resource] list of campaign weapons data. Describes Weapons
        /// </summary>
        public BMSUtils.F4Structs.WeaponClassDataType[] WeaponDataEntries;
        /// <summary>
        /// [Resource] list of campaign object data. Describes Objectives
        /// </summary>
        public BMSUtils.F4Structs.ObjClassDataType[] ObjectDataEntries;
        /// <summary>
        /// [Resource] list of campaign point type data. Describes Points
        /// </summary>
        public BMSUtils.F4Structs.PtDataType[] PtDataEntries;
        /// <summary>
        /// [Resource] list of campaign point type data ext. Describes Points Ext
        /// </summary>
        public BMSUtils.F4Structs.PtDataTypeExtended[] PtDataEntriesExtended;
        /// <summary>
        /// [Resource] list of campaign object data table headers. EntryCounts.
        /// </summary>
        public BMSUtils.F4Structs.PtHeaderDataType[] PtHeaderDataEntries;
        /// <summary>
        /// [Resource] list of campaign weapon storage data. Describes Squadron planes.
        /// </summary>
        public BMSUtils.F4Structs.SquadronStoresDataType[] SquadronStoresDataTable;
        /// <summary>
        /// [Resource] list of campaign weapons data. Describes Weapons. Seems to be a duplicate and never used.
        /// </summary>
        public BMSUtils.F4Structs.SimWeaponDataType[] SimWeaponDataEntries;
        /// <summary>
        /// [Resource] list of campaign weapon list data. Describes loadout.
        /// </summary>
        public BMSUtils.F4Structs.WeaponListDataType[] WeaponListDataTable;
        /// <summary>
        /// Data read from ObjectiveTable
        /// </summary>
        /// Objectives in ObjectiveTable that are part of the PowerStation Objective class. Is wiped out by the next load.  For new training features
        private BMSUtils.Objective[] PowerStationList;
        /// <summary>
        /// Data read from PersistantTable (Offmap Airbases)
        /// </summary>
        private BMSUtils.F4Structs.OffMapAb[] OffMapAbList;
        /// <summary>
        /// List of Radar and ILS stations
        /// </summary>
        public Stations[] StationIls;

        /// <summary>
        /// Row of radartst.ini where to start looking for station data
        /// </summary>
        private int StationsRow;
        /// <summary>
        /// Planes by class allow by country
        /// </summary>
        private BMSUtils.F4Structs.ValidPlane[] ValidPlanes;
        //
        // STRUCTURES (2.0.9.0 AND UP)
        //
        /// <summary>
        /// [**New** 2.0.9.0] List of valid class planes by team
        /// </summary>
        public BMSUtils.F4Structs.TePlanes[] TePlanes;
        /// <summary>
        /// [**New** 2.0.9.0] List of valid ground vehicles by team
        /// </summary>
        public BMSUtils.F4Structs.TeUnits[] TeUnits;
        /// <summary>
        /// [**New** 2.0.9.0] List of valid class ships by team
        /// </summary>
        public BMSUtils.F4Structs.TeNavalUnits[] TeNavalUnits;
        //
        // 2.0.13.0 STRUCTURES
        //
        /// <summary>
        /// [**New** 2.0.13.0] List of campaign header attributes
        /// </summary>
        public BMSUtils.F4Structs.HDR HDRTable;
        //
        // RAW & Calculated F4 DATA
        //
        /// <summary>
        /// List of  air tasking orders by team
        /// </summary>
        public BMSUtils.AirTaskingManager[] airTaskingManagers;
        /// <summary>
        /// List of  ground tasking orders by team
        /// </summary>
        public BMSUtils.GroundTaskingManager[] groundTaskingManagers;
        /// <summary>
        /// List of  naval tasking orders by team
        /// </summary>
        public BMSUtils.NavalTaskingManager[] navalTaskingManagers;
        /// <summary>
        /// List of IRC data read into BMSUtils.CampaignIrc by Parse_Fragragg_Fixed in else or BuildStringSortIndex.cs
        /// </summary>
        public Units_irc[] UnitsIrc;
        //
        // PREVIOUS VALUES
        //
        /// <summary>
        /// [Archived values] Resource list of campaign structure data
        /// </summary>
        public BMSUtils.F4Structs.Falcon4EntityClassType[] prevClassTableEntries;
        /// <summary>
        /// [Archived values] Resource list of campaign FEDE data. An entry for each structures at each state of the turn
        /// </summary>
        public BMSUtils.F4Structs.FeatureEntry[] prevFeatureEntryDataTable;
        /// <summary>
        /// [Archived values] Resource list of campaign FD data. Describes Features
        /// </summary>
        public BMSUtils.F4Structs.FeatureClassDataType[] prevFeatureDataEntries;
        /// <summary>
        /// [Archived values] Resource list of campaign UD data. Describes Units
        /// </summary>
        public BMSUtils.F4Structs.UnitClassDataType[] prevUnitDataEntries;
        /// <summary>
        /// List of all campaign squadron texture sets
        /// </summary>
        public BMSUtils.F4Structs.SqTexSet[] MissionSqTexSets;
        /// <summary>
        /// [Archived values] Resource list of campaign VD data. Describes Vehicles
        /// </summary>
        public BMSUtils.F4Structs.VehicleClassDataType[] prevVehicleDataEntries;
        /// <summary>
        /// [Archived values] Resource list of campaign weapons data. Describes Weapons
        /// </summary>
        public BMSUtils.F4Structs.WeaponClassDataType[] prevWeaponDataEntries;
        /// <summary>
        /// List of campaign header attributes 
        /// </summary>
        public BMSUtils.F4Structs.HDR prevHDRTable;
        /// <summary>
        /// [Archived values] Resource list of campaign object data. Describes Objectives
        /// </summary>
        public BMSUtils.F4Structs.ObjClassDataType[] prevObjectDataEntries;
        /// <summary>
        /// [Archived values] Resource list of campaign weapon storage data. Describes Squadron planes
        /// </summary>
        public BMSUtils.F4Structs.SquadronStoresDataType[] prevSquadronStoresDataTable;
        /// <summary>
        /// [Archived values] Resource list of campaign weapons data. Describes Weapons. Seems to be a duplicate and never used.
        /// </summary>
        public BMSUtils.F4Structs.SimWeaponDataType[] prevSimWeaponDataEntries;
        /// <summary>
        /// [Archived values] Resource list of campaign weather. Describes Weather
        /// </summary>
        public BMSUtils.F4Structs.CampaignClassDataType[] prevCampaignTable;
        /// <summary>
        /// [Archived values] List of teams playing in current campaign
        /// </summary>
        public BMSUtils.F4Structs.TeamBasicInfo[] prevTeamBasicInfoTable;
        /// <summary>
        /// [Archived values] List of  campaign teams
        /// </summary>
        public BMSUtils.Team[] PrevTeamTable;
        /// <summary>
        /// [Archived values] List of points of interest
        /// </summary>
        public BMSUtils.Objective[] prevObjectiveTable;
        /// <summary>
        /// [Archived values] List of units (include data for Army/Division,Navy/Fleet,StaticUnit/Objective,Flights,PackageMembers,SarterMission,EscoredPackage&EscortedWing/FightersUsed)
        /// </summary>
        public BMSUtils.Unit[] prevUnitTable;
        /// <summary>
        /// [Archived values] List of  air tasking orders by team
        /// </summary>
        public BMSUtils.AirTaskingManager[] PrevAirTaskingManagers;
        /// <summary>
        /// [Archived values] List of  ground tasking orders by team
        /// </summary>
        public BMSUtils.GroundTaskingManager[] PrevGroundTaskingManagers;
        /// <summary>
        /// [Archived values] List of  naval tasking orders by team
        /// </summary>
        public BMSUtils.NavalTaskingManager[] PrevNavalTaskingManagers;
        /// <summary>
        /// [Archived values] Cache array to hold the original object string index
        /// </summary>
        private UInt16[] PrevObjectsIndex;
        /// <summary>
        /// [Archived values] Cache array to hold the original object string text
        /// </summary>
        public string[] PrevObjectsText;
        //
        // Int Variable
        //
        /// <summary>
        /// [Archived values] Unknown purpose.
        /// </summary>
        public int prevObjNr;
        /// <summary>
        /// [Archived values] Number of units when campaign was originally created.
        /// </summary>
        public int prevUnitNR;
        /// <summary>
        /// [Archived values] Number of flights when campaign was originally created.
        /// </summary>
        public int prevFlightNR;
        /// <summary>
        /// [Archived values] Number of squadrons when campaign was originally created.
        /// </summary>
        public int prevSquadNR;
        /// <summary>
        /// [Archived values] Number of packages when campaign was originally created.
        /// </summary>
        public int prevPackageNR;
        /// <summary>
        /// [Archived values] Number of brigades when campaign was originally created.
        /// </summary>
        public int prevBrigadeNR;
        /// <summary>
        /// [Archived values] Number of battalions when campaign was originally created.
        /// </summary>
        public int prevBattalionNR;
        /// <summary>
        /// [Archived values] Number of task force when campaign was originally created.
        /// </summary>
        public int prevTaskForceNR;
        /// <summary>
        /// [Archived values] Total number of teams when mission was originally created.
        /// </summary>
        public int prevTeamNR;
        /// <summary>
        /// [Archived values] Number of POI' when campaign was originally created.
        /// </summary>
        public int prevPstNR;
        /// <summary>
        /// [Archived values] Number of objectives when campaign was originally created.
        /// </summary>
        public int prevPolNR;
        /// <summary>
        /// [Archived values] Number of events when campaign was originally created.
        /// </summary>
        public int prevEvtNR;
        //
        // String Variable
        //
        /// <summary>
        /// [Archived values] Theater folder name from original coordinate reference of the CAM file-> theater directory name in the main BMS/Data directory.
        /// </summary>
        public string prevTheater;
        /// <summary>
        /// [Archived values] Theater folder path name from original coordinate reference of the CAM file->  relative theater path name in the main BMS/Data directory.
        /// </summary>
        public string prevTheaterPath;
        /// <summary>
        /// [Archived values] Theater ini file path from original coordinate reference of the CAM file-> The relative full path to the *.tdf file
        /// </summary>
        public string PrevTdfLoc;
        /// <summary>
        /// [Archived values] List of files within theater path directory from original coordinate reference of the CAM file->/ Theater directory name
        /// </summary>
        public string[] arrPrevTdf;
        /// <summary>
        /// [Game Version] BMS version to load
        /// </summary>
        public FalconType FalconVer;

        /// <summary>
        /// Get the team number from the team's name
        /// </summary>
        /// <param name="tName">Name of team</param>
        /// <returns>Team number</returns>
        public int GetTeamNrByName(string tName)
        {
            // Get the team number from the team's name
            if ((TeamTable == null))
            {
                return -1;
            }
            int retval = -1;
            int i;
            int TeamNr;
            for (i = 0; i <= (TeamTable.Length - 1); i++)
            {
                if ((Operators.CompareString(tName, L.FixName(TeamTable[i].name), false) == 0))
                {
                    TeamNr = TeamTable[i].who;
                    retval = TeamNr;
                }
            }
            return retval;
        }
        /// <summary>
        /// Get TeamTable position by team number
        /// </summary>
        /// <param name="Nr">Team number</param>
        /// <returns>Index (0-based) of team in TeamTable</returns>
        public int GetTeamNr(int Nr)
        {
            if ((TeamTable == null))
            {
                return -1;
            }
            int retval = -1;
            int i;

            for (i = 0; i <= (TeamTable.Length - 1); i++)
            {
                if ((Nr == TeamTable[i].who))
                {
                    retval = i;
                }
            }

            return retval;
        }

        /// <summary>
        /// Get vehicle name in unit table
        /// </summary>
        /// <param name="UnitNr">Index of unit in UnitTable</param>
        /// <returns>Name of vehicle unit</returns>
        public string GetUnitVehName(int UnitNr)
        {
            string retval;
            if ((UnitNr >= UnitDataEntries.Length))
            {
                retval = "Error UnitNr to high";
            }
            else
            {
                int vt = UnitDataEntries[UnitNr].VehicleType[0];
                int cl;
                cl = (int)(classTableEntries[vt]).dataType;
                if (((cl >= 0 & cl < VehicleDataEntries.Length)))
                {
                    retval = L.FixName(new string(VehicleDataEntries[cl].Name));
                }
                else
                {
                    retval = "Error Bad Name";
                }
            }

            return retval;
        }

        /// <summary>
        /// Number of flights ordered by squadron
        /// </summary>
        /// <param name="Num">Squadron number</param>
        /// <param name="Creator">Squadron creator value</param>
        /// <returns>Number of flights belonging to given squadron</returns>
        public int GetSquadFlights(uint Num, uint Creator)
        {
            // Get amount of flights belong to specified squadron
            int retval = 0;
            int i;
            for (i = 0; (i <= (FlightTable.Length - 1)); i++)
            {
                if ((((FlightTable[i].squadron.num_ == Num) && (FlightTable[i].squadron.creator_ == Creator))))
                {
                    retval = retval + 1;
                }
            }
            return retval;
        }

        /// <summary>
        /// Get the name of a team by the team's team number (not array position)
        /// </summary>
        /// <param name="Owner">Team number</param>
        /// <returns>Name of Team</returns>
        public string GetOwner(int Owner)
        {
            // Get the name of a team by the team's team number (not array position)
            string retval = "";
            if ((Owner < TeamTable.Length))
            {
                retval = TeamTable[Owner].name;
            }
            return retval;
        }

        /// <summary>
        /// Get the team number by the Country's name
        /// </summary>
        /// <param name="Country">Name of Team</param>
        /// <returns>Index of team in TeamTable</returns>
        public int GetOwnerNr(string Country)
        {
            int retval = -1;
            //Country would be Team!
            int i;
            for (i = 0; (i <= (TeamTable.Length - 1)); i++)
            {
                if ((Operators.CompareString(TeamTable[i].name, Country, false) == 0))
                {
                    retval = i;
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Is carrier the active host aircraft
        /// </summary>
        /// <param name="uNr">Index of unit in UnitTable</param>
        /// <returns>Unit is a carrier (true,false)</returns>
        public bool IsCarrierUnit(int uNr)
        {
            // Is this a carrier?
            if ((uNr >= 0 & uNr < UnitTable.Length))
            {
                int cl = UnitTable[uNr].entityType - 100;
                if (cl >= 0 & cl <= classTableEntries.Length - 1)
                {
                    // SPECIES/OTYPE/OSPEC/OCLASS, 4/3/1/3
                    return ((classTableEntries[cl].vuClassData.classInfo_[0] == 4) && (classTableEntries[cl].vuClassData.classInfo_[2] == 1) && (classTableEntries[cl].vuClassData.classInfo_[3] == 3));
                }
            }
            return false;
        }

        /// <summary>
        /// Ship type
        /// </summary>
        /// <param name="Nr">Index of unit in UnitTable</param>
        /// <returns>Class of carrier unit</returns>
        public string GetCarrierType(int Nr)
        {
            // Carrier ship type
            string retval = "";
            if (Nr >= 0 & Nr < UnitTable.Length)
            {
                int c = UnitTable[Nr].entityType - 100;
                if (c >= 0 & c < classTableEntries.Length)
                {
                    int d = (int)classTableEntries[c].dataType;
                    if (d >= 0 & d < UnitDataEntries.Length)
                    {
                        c = (int)UnitDataEntries[d].VehicleType[0];
                        if (c >= 0 & c < classTableEntries.Length)
                        {
                            d = (int)classTableEntries[c].dataType;
                            if (d >= 0 & d < VehicleDataEntries.Length)
                            {
                                retval = L.FixName(new string(VehicleDataEntries[d].Name));
                            }
                        }
                    }
                }
            }
            else
            {
                retval = "";
            }
            return retval;
        }

        /// <summary>
        /// Get name of objective by campaign id, or else get the name of the carrier alias
        /// </summary>
        /// <param name="ID">Unique campaign ID</param>
        /// <returns>Name of objective</returns>
        public string GetObjName(BMSUtils.F4Structs.VU_ID ID)
        {
            // 
            // Get the name of a point of interest by its ID
            // 
            string retval = "";
            int obj = GetObjNr(ID);
            if ((ID.num_ == 0))
            {
                return retval;
            }
            else if ((obj == -1))
            {
                // Special carrier processing if this is a mobile carrier objective
                int Nr;
                int cl;
                int cl1;
                int cl2;
                Nr = GetUnitNrinUnitTable(ID);
                if ((Nr == -1))
                {
                    return "Nowhere";
                }
                else
                {
                    cl = UnitTable[Nr].entityType - 100;
                    cl1 = (int)classTableEntries[cl].dataType;
                    int vt = 0;
                    if (cl1 > 0 & cl1 < UnitDataEntries.Length)
                    {
                        vt = UnitDataEntries[cl1].VehicleType[0];
                    }
                    if (vt >= 0 & vt < classTableEntries.Length)
                    {
                        cl2 = (int)classTableEntries[vt].dataType;
                        if (cl2 >= 0 & cl2 < this.VehicleDataEntries.Length)
                        {
                            // HighAlt are objectives
                            short HighAlt = this.VehicleDataEntries[cl2].HighAlt;
                            if ((this.classTableEntries[(int)HighAlt].vuClassData.classInfo_[4] == 7))
                            {
                                // VH_NIMITZ is only carrier with a fix site to be alias on
                                return this.GetCarrierType(Nr);
                            }
                        }
                    }
                }
                return "Nowhere";
            }

            if (this.ObjectiveTable[obj].nameId == -1)
            {
                this.ObjectiveTable[obj].nameId = 0;
                return "Nowhere";
            }
            if (ObjectiveTable[obj].nameId <= (ObjectsText.Length - 1))
            {
                retval = ObjectsText[ObjectiveTable[obj].nameId];
            }
            else
            {
                retval = "";
            }
            return retval;
        }

        /// <summary>
        /// Get the carrier objective number of the carrier unit
        /// </summary>
        /// <param name="Id">Unique campaign ID of TaskForce</param>
        /// <returns>Index of CVN-x named objective</returns>
        public int GetCarrierObjNr(BMSUtils.F4Structs.VU_ID Id)
        {
            // Get the carrier objective number of the unit
            int retval = -1;
            if ((Id.num_ == 0))
            {
                return retval;
            }
            int Nr = GetUnitNrinUnitTable(Id);
            if ((Nr == -1))
            {
                return retval;
            }
            if (!IsCarrierUnit(Nr))
            {
                return retval;
            }
            // SPECIES/OTYPE.3/OSPEC, 4/3/1
            int cl = UnitTable[Nr].entityType - 100;
            if (cl < 0 | cl > classTableEntries.Length)
            {
                return retval;
            }
            int cl1 = (int)classTableEntries[cl].dataType;
            int cl2 = UnitDataEntries[cl1].VehicleType[0];
            if (cl2 >= 0 & cl2 < classTableEntries.Length)
            {
                cl1 = (int)classTableEntries[cl2].dataType;
                if (cl1 >= 0 & cl1 < VehicleDataEntries.Length)
                {
                    short HighAlt = this.VehicleDataEntries[cl1].HighAlt;
                    // SPECIES/OTYPE.3/OSPEC, 4/3/1
                    int i;
                    for (i = 0; i <= (ObjectiveTable.Length - 1); i++)
                    {
                        if ((ObjectiveTable[i].entityType == HighAlt + 100))
                        {
                            retval = i;
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Is this an objective carrier?
        /// </summary>
        /// <param name="oNr">Index of objective in ObjectiveTable</param>
        /// <returns>Objective is a carrier (true,false)</returns>
        public bool IsCarrierObjective(int oNr)
        {
            // Is this an objective carrier?
            // 
            if ((oNr >= 0 & oNr < ObjectiveTable.Length))
            {
                int cl = ObjectiveTable[oNr].entityType - 100;
                if (cl >= 0 & cl <= classTableEntries.Length - 1)
                {
                    //SPECIES/TYPE/SPECIFICCLASS/CLASS, 4/3/1/7
                    return (classTableEntries[cl].vuClassData.classInfo_[4] == 7);
                }
            }
            return false;
        }

        /// <summary>
        /// Carrier alias of team task forces
        /// </summary>
        /// <param name="CT">Carrier type class</param>
        /// <returns>Index of unit in UnitTable</returns>
        public int GetCarrierNr(int CT)
        {
            int retval = -1;
            int i;
            for (i = 0; i <= (UnitDataEntries.Length - 1); i++)
            {
                int c = UnitDataEntries[i].VehicleType[0];
                if (c >= 0 & c < classTableEntries.Length)
                {
                    int d = (int)classTableEntries[c].dataType;
                    if (d >= 0 & d < VehicleDataEntries.Length)
                    {
                        short HighAlt = this.VehicleDataEntries[d].HighAlt;
                        if (CT == HighAlt)
                        {
                            int j;
                            for (j = 0; j <= (UnitTable.Length - 1); j++)
                            {
                                if (UnitTable[j].entityType - 100 == UnitDataEntries[i].Index)
                                {
                                    retval = j;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Get the name of this airbase alias
        /// </summary>
        /// <param name="AB_ID">Unique campaign ID of carrier TaskForce</param>
        /// <returns>Name of airbase</returns>
        public string GetAirbaseName(BMSUtils.F4Structs.VU_ID AB_ID)
        {
            //
            // Get the name of this airbase alias
            //
            string retval = "";
            int objNr = GetObjNr(AB_ID);
            if ((objNr == -1))
            {
                objNr = GetCarrierObjNr(AB_ID);
            }

            if ((objNr == -1))
            {
                return "";
            }
            else if (IsCarrierObjective(objNr))
            {
                int objNum = ObjectiveTable[objNr].entityType - 100;
                if ((objNum > classTableEntries.Length))
                {
                    return "";
                }
                int Carrier = GetCarrierNr(objNum); // Carrier
                if ((Carrier != -1))
                {
                    retval = GetCarrierType(Carrier);
                }
                else
                {
                    retval = "Carrier not found";
                }
            }
            else if (IsTaskforceHeli(AB_ID))
            {
                int i = GetTaskForceNr(AB_ID);
                if ((i != -1))
                {
                    string nm = Convert.ToString(TaskForceTable[i].name_id) + L.GetNumExt(TaskForceTable[i].name_id);
                    int objNum = TaskForceTable[i].entityType - 100;
                    if (((objNum > 0) & (objNum < classTableEntries.Length)))
                    {
                        retval = nm + " " + L.FixName(new string(UnitDataEntries[(int)classTableEntries[objNum].dataType].Name));
                    }
                }
            }
            else
            {
                // regular island AB
                return GetObjName(AB_ID);
            }
            return retval;
        }

        /// <summary>
        /// Is this task force a carrier
        /// </summary>
        /// <param name="ID">Unique campaign ID of carrier TaskForce</param>
        /// <returns>Unit with ID is a carrier (true,false)</returns>
        public bool IsTaskforceHeli(BMSUtils.F4Structs.VU_ID ID)
        {
            // Is this task force a carrier
            bool retval = false;
            int i = GetTaskForceNr(ID);
            if (((i >= 0) & (i < TaskForceTable.Length)))
            {
                int cn = TaskForceTable[i].entityType - 100;
                if (cn >= 0 & cn < classTableEntries.Length)
                {
                    // SPECIES/OTYPE.3/OSPEC, 4/3/1
                    int cl = classTableEntries[cn].vuClassData.classInfo_[3];
                    if ((cl == 2) | (cl == 4) | (cl == 5) | (cl == 6))
                    {
                        // STAT_ARMY		0x02	//10
                        // STAT_NAVY		0x04	//100
                        // STAT_AIRUNIT		0x05	//101
                        // STAT_HELO		0x06	//110
                        retval = true;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Is this an off map logistics location?
        /// </summary>
        /// <param name="X">X Cartesian coordinate</param>
        /// <param name="Y">Y Cartesian coordinate</param>
        /// <returns>Name of off map objective</returns>
        public string GetOffMapAbName(int X, int Y)
        {
            // Is this an off map logistics location?
            string retval = "Nowhere";
            int i;
            for (i = 0; i <= (OffMapAbList.Length - 1); i++)
            {
                // X, Y LINES ARE TEXT
                if ((X == OffMapAbList[i].X & Y == OffMapAbList[i].Y))
                {
                    retval = OffMapAbList[i].Name;
                    break;
                }
            }
            return retval;
        }
        /// <summary>
        /// Is this a carrier flight plan
        /// </summary>
        /// <param name="Flags">Waypoint flag value</param>
        /// <returns>Waypoint is carrier unit flag set (true,false)</returns>
        private bool IsUnitNoPlan(int Flags)
        {
            bool retval = false;
            if ((Flags & 16) != 0)
            {
                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Get the readable base flag
        /// </summary>
        /// <param name="bFlag">Real flight flag</param>
        /// <returns>Flag description</returns>
        private string BaseFlagToString(int bFlag)
        {
            string retval = Convert.ToString(bFlag);
            if ((bFlag & 1) == 1)
            {
                if ((bFlag & 4) == 4)
                {
                    retval = retval + " E/J";
                }
                else
                {
                    retval = retval + " E";
                }
            }
            else if ((bFlag & 4) == 4)
            {
                retval = retval + " J";
            }
            return retval;
        }

        // Flags bit values
        // 1: foreign (can't give specific orders)
        // 2: Follow player flight waypoints
        // 4: jet/props (can't land on carriers)
        // 8: Put fence markers there
        // 16: no plan - automatically get set for ships unless I declare myse  lf
        // 32: I can edit my own flight plan
        // 64: Make this a TARGET - turn off AAA (used on SHIPS)
        // 128: set by HQ
        // 256: Package waypoint
        // 512: Bullseye waypoint
        // 1024: Inactive
        // 2048: Respond to player caused triggers
        // 4096: I can edit my own flight plans possibly: = wmFlags & 32, if waypoint is final then this is set
        // 8192: use magic to make flight path: OBSOLETE -> slammer editor can select this - will generate rtb waypoints on plan activation
        // 16384: visible on map
        // set automatically (using my init code):
        // 65536: first waypoint
        // 131072: auto-generated by giving an order, not in original flight plan

        /// <summary>
        /// Return true if bit 131072 of the unit flags is not set
        /// </summary>
        /// <param name="Flags">Unit flag values</param>
        /// <returns>True if bit 131072 is clear</returns>
        public bool UnitIsActive(int Flags)
        {
            bool retval = true;
            if ((Flags & 131072) != 0)
            {
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Return true if bit 128 of the unit flags is not set
        /// </summary>
        /// <param name="Flags">Unit flags</param>
        /// <returns>True if bit 128 is clear</returns>
        public bool UnitSetByHq(int Flags)
        {
            bool retval = true;

            if ((Flags & 128) != 0)
            {
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Returns text of planned mission for waypoint description
        /// </summary>
        /// <param name="mNr">Index of Strings file</param>
        /// <returns>Mission Description</returns>
        public string GetMissionName(int mNr)
        {
            string retval;
            if ((mNr < 300))
            {
                retval = StringText[mNr + 300]; // Real Mission # is 300 larger
            }
            else
            {
                retval = StringText[mNr];
            }
            return retval;
        }

        /// <summary>
        /// Get the highest execution priority flight of squadrons in a package
        /// </summary>
        /// <param name="PackageNr">Index of Package in PackageTable</param>
        /// <returns>Index of flight in FlightTable</returns>
        private int GetImportantFlight(int PackageNr)
        {
            int[] FlArray = new int[] { };
            int retval = 0;
            if ((PackageTable[PackageNr].element.Length != 0))
            {
                System.Array.Resize<int>(ref FlArray, PackageTable[PackageNr].element.Length);
                int i;
                for (i = 0; i <= (PackageTable[PackageNr].element.Length - 1); i++)
                {
                    FlArray[i] = GetFlightNr(PackageTable[PackageNr].element[i]);
                }
            }
            else
            {
                retval = -1;
            }

            // 
            // Importance is an evaluation of the missions in a package
            // Lets find the mission with the highest score and return Flight nr
            // 
            if ((FlArray.Length == 1))
            {
                retval = FlArray[0]; // Only one flight
            }
            else
            {
                int Impo = 10;
                int i;
                for (i = 0; (i <= (FlArray.Length - 1)); i++)
                {
                    if ((FlArray[i] >= 0))
                    {
                        int o = GetImportance(FlightTable[FlArray[i]].mission);
                        if (o < Impo)
                        {
                            Impo = o;
                            retval = FlArray[i];
                        }
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Get the execution priority value of a mission
        /// </summary>
        /// <param name="Mission">Mission value</param>
        /// <returns>Priority relative importance</returns>
        private int GetImportance(int Mission)
        {
            if ((Mission < 300))
            {
                Mission = Mission + 300; // Really start at 300
            }
            int retval;
            switch (Mission)
            {
                case 300:
                    retval = 10;
                    break;
                // Nothing
                case 301:
                    retval = 3;
                    break;
                // Runway
                case 302:
                    retval = 3;
                    break;
                // Barcap
                case 303:
                    retval = 7;
                    break;
                // Strike
                case 304:
                    retval = 7;
                    break;
                // Deadf
                case 305:
                    retval = 7;
                    break;
                // Airlift
                case 306:
                    retval = 5;
                    break;
                // Imders
                case 307:
                    retval = 5;
                    break;
                // SEAD
                case 308:
                    retval = 1;
                    break;
                // Intercept
                case 309:
                    retval = 1;
                    break;
                // Maritime strike
                case 310:
                    retval = 7;
                    break;
                // Shipping bomb
                case 311:
                    retval = 4;
                    break;
                // ASW
                case 312:
                    retval = 4;
                    break;
                // Escort
                case 313:
                    retval = 1;
                    break;
                // Recon
                case 314:
                    retval = 3;
                    break;
                // Shipping interdiction
                case 315:
                    retval = 3;
                    break;
                // Tanker
                case 316:
                    retval = 2;
                    break;
                // AEW
                case 317:
                    retval = 2;
                    break;
                // RESCAP
                case 318:
                    retval = 1;
                    break;
                // OCAS
                case 319:
                    retval = 5;
                    break;
                // Eliminate ship group
                case 320:
                    retval = 4;
                    break;
                // Joint Strike
                case 321:
                    retval = 4;
                    break;
                // Joint Offensive Battle
                case 322:
                    retval = 4;
                    break;
                // Faclity Attack
                case 323:
                    retval = 4;
                    break;
                // Destroy Bridge
                case 324:
                    retval = 4;
                    break;
                // Amphibious Assault
                case 325:
                    retval = 4;
                    break;
                // Non-nuke strat attack
                case 326:
                    retval = 5;
                    break;
                // Nuke strat Attack
                case 327:
                    retval = 5;
                    break;
                // Transport
                case 328:
                    retval = 5;
                    break;
                // Antiarmor
                case 329:
                    retval = 5;
                    break;
                // UAV
                case 330:
                    retval = 5;
                    break;
                // Reserve
                case 331:
                    retval = 5;
                    break;
                // Base Defense
                case 332:
                    retval = 5;
                    break;
                // SEADESC
                case 333:
                    retval = 6;
                    break;
                // Ferry Flight
                case 334:
                    retval = 5;
                    break;
                // AirDefense
                case 335:
                    retval = 6;
                    break;
                // Space Modify Orbit
                case 336:
                    retval = 1;
                    break;
                // Space Attack
                case 337:
                    retval = 1;
                    break;
                // Air Refueling
                case 338:
                    retval = 5;
                    break;
                // Rebuild Prison
                case 339:
                    retval = 10;
                    break;
                // Close Air Support
                case 340:
                    retval = 1;
                    break;
                default:
                    retval = 10;
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Get actual aircraft in flight
        /// </summary>
        /// <param name="FltNr">Index of flight in FlightTable</param>
        /// <returns>Number of aircraft  in flight</returns>
        public int GetNrOfAc(int FltNr)
        {
            int retval;
            if ((FlightTable[FltNr].plane_stats[3] != 0))
            {
                retval = 4;
                return retval;
            }
            else if ((FlightTable[FltNr].plane_stats[2] != 0))
            {
                retval = 3;
                return retval;
            }
            else if ((FlightTable[FltNr].plane_stats[1] != 0))
            {
                retval = 2;
                return retval;
            }
            else
            {
                retval = 1;
                return retval;
            }
        }

        /// <summary>
        /// Get the waypoint that indicates an arrival of flight group at specified objective
        /// </summary>
        /// <param name="FltNr">Index of flight in FlightTable</param>
        /// <returns>Waypoint index of flight</returns>
        public int GetArrivalStpt(int FltNr)
        {
            // Get the waypoint that indicates an arrival
            // at specified objective

            int sptNr = (FlightTable[FltNr].numWaypoints - 1); // cached value (last item)
            int retVal = (FlightTable[FltNr].numWaypoints - 1); // initial value
            int i;
            for (i = 0; i <= (FlightTable[FltNr].numWaypoints - 1); i++)
            {
                if ((FlightTable[FltNr].waypoints[retVal - i].Flags & 256) > 0 && 
                    ((~FlightTable[FltNr].waypoints[retVal - i].Flags & 1024) != 0))
                {
                    sptNr = retVal - i;
                    break;
                }
            }
            return sptNr;
        }

        /// <summary>
        /// Name of campaign division
        /// </summary>
        /// <param name="div">Division number</param>
        /// <returns>Name of division</returns>
        public string GetDivisionName(int div)
        {
            // Name of campaign division
            int d = GetDivisionType(div);
            string dn;
            if (((d != -1)))
            {
                int i = 560 + d;
                dn = StringText[i];
            }
            else
            {
                dn = "No Parent";
            }
            return Convert.ToString(div) + L.GetNumExt(div) + " " + dn + " Division";
        }
        /// <summary>
        /// Size of task force
        /// </summary>
        /// <param name="TaskNr">Index of task force in TaskForceTable</param>
        /// <returns>Task force size</returns>
        public int GetNrOfShips(int TaskNr)
        {
            int retval = 0;
            int roster = TaskForceTable[TaskNr].roster;
            BitArray Siz = new BitArray(new int[] { roster });
            int i;
            int n = 0;
            for (i = 0; i <= 15; i++)
            {
                if ((i == 0))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[0], Siz[1]));
                }
                else if ((i == 1))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[2], Siz[3]));
                }
                else if ((i == 2))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[4], Siz[5]));
                }
                else if ((i == 3))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[6], Siz[7]));
                }
                else if ((i == 4))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[8], Siz[9]));
                }
                else if ((i == 5))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[10], Siz[11]));
                }
                else if ((i == 6))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[12], Siz[13]));
                }
                else if ((i == 7))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[14], Siz[15]));
                }
                else if ((i == 8))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[16], Siz[17]));
                }
                else if ((i == 9))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[18], Siz[19]));
                }
                else if ((i == 10))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[20], Siz[21]));
                }
                else if ((i == 11))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[22], Siz[23]));
                }
                else if ((i == 12))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[24], Siz[25]));
                }
                else if ((i == 13))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[26], Siz[27]));
                }
                else if ((i == 14))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[28], Siz[29]));
                }
                else if ((i == 15))
                {
                    n = Convert.ToInt32(L.BitToInt(Siz[30], Siz[31]));
                }
                retval = retval + n;
            }
            return retval;
        }

        /// <summary>
        /// Lookup list of flights by callsign and returns index
        /// </summary>
        /// <param name="Callsign">Flight callsign</param>
        /// <returns>Index of flight in FlightTable</returns>
        public int GetFltComm(string Callsign)
        {
            // Lookup list of flights by callsign and returns index
            int retval = -1;
            if (FltRadio == null)
            {
                return -1;
            }
            int i;
            for (i = 0; (i <= (FltRadio.Length - 1)); i++)
            {
                string sKey = FltRadio[i].Callsign;
                if ((sKey != null)) //needed for 4.09 program...
                {
                    sKey = sKey.Replace(" ", "");
                }
                else
                {
                    sKey = "";
                }
                Callsign = Callsign.Replace(" ", "");
                if ((Operators.CompareString(Strings.LCase(Callsign), Strings.LCase(sKey), false) == 0))
                {
                    return i;
                }
            }

            return retval;
        }
    }

}
