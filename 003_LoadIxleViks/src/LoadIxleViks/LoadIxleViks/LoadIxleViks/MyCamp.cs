using System;
using System.Collections.Generic;
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks;

public partial class MyCamp
{
	public string SaveFile;

	public string FileName;

	public string MinorPart;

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

	public string objectdir;

	public string TheaterPath;

	public string Theater;

	public string CurTheater;

	public string strTdfLoc;

	public string[] arrTdf;

	public string campaigndir;

	public string terraindir;

	public string artdir;

	public string tileSet;

	public int SelTheater;

	public string strLastTheatre;

	public bool blnSameThrAsBms;

	public bool IsAF;

	public string SqTexComment;

	public int NrOfSqTexSets;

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

	public string DefObjDir;

	private bool CancelLoad;

	public double CampW;

	public double CampH;

	private int Map_Max_X;

	private int Map_Max_Y;

	private byte[] TheaterCells;

	private int[] arrDoubleBat;

	public int[] CampIdError;

	public int[] IdError;

	public bool PakMapBuild;

	public byte[] PakMap;

	public System.Drawing.FontFamily FF;

	public bool DisableTerrain;

	public bool terrainLoaded;

	public string HeightmapFile;

	public string WaterHeightmapFile;

	public string ForestmapFile;

	public bool NewTerrainElvLoaded;

	public bool NewWaterHeightMap;

	public bool NewForestMap;

	private bool TextureBinLoaded;

	private int TextureSets;

	private int TextureTiles;

	public bool blnNewTerrain;

	public double DEF_LAT_KOR;

	public double DEF_LONG_KOR;

	public double DEF_LAT_BKN;

	public double DEF_LONG_BKN;

	public double FALCON_ORIGIN_LAT;

	public double FALCON_ORIGIN_LONG;

	public string[,] Grid;

	private string PPTFile;

	private bool blnPPTloaded;

	public bool ConversionMode;

	public int TeamNR;

	public byte TeamMask;

	public bool blnMissionLoaded;

	public string OrigFileName;

	private ulong DirectorOffset;

	public int SelUnit;

	public string SkinFile;

	public int NrOfMissionSqTexSets;

	public string MissionSqTexComment;

	private int SelOwner;

	public FalconArea falconArea;

	private FLtRad[] FltRadio;

	public TextIds_id[] TextIds;

	public ForceDenyLink[] arrForceDenyLink;

	public ImageId[] ImageIds;

	public F4Structs.EmbeddedFileInfo[] EmbeddedFileInfoTabel;

	public F4Structs.CampObjData[] ObjData;

	public F4Structs.PrimaryObjective[] PoliticalTable;

	public F4Structs.TeamBasicInfo[] TeamBasicInfoTable;

	public F4Structs.CampEvent[] EventsTable;

	public Unit[] UnitTable;

	public Squadron[] SquadronTable;

	public Flight[] FlightTable;

	public Package[] PackageTable;

	public Division[] DivisionTable;

	public Brigade[] BrigadeTable;

	public Battalion[] BattalionTable;

	public TaskForce[] TaskForceTable;

	public Team[] TeamTable;

	public F4Structs.PersistantObject[] PersistantTable;

	public F4Structs.SqTexSet[] SqTexSets;

    public F4Structs.FeatureEntry[] FeatureEntryDataTable;

    public F4Structs.FeatureClassDataType[] FeatureDataEntries;

    public F4Structs.UnitClassDataType[] UnitDataEntries;

    public F4Structs.VehicleClassDataType[] VehicleDataEntries;

    public F4Structs.WeaponClassDataType[] WeaponDataEntries;

    public F4Structs.ObjClassDataType[] ObjectDataEntries;

    public F4Structs.PtDataType[] PtDataEntries;

    public F4Structs.PtDataTypeExtended[] PtDataEntriesExtended;

    public F4Structs.PtHeaderDataType[] PtHeaderDataEntries;

    public F4Structs.SquadronStoresDataType[] SquadronStoresDataTable;

    public F4Structs.SimWeaponDataType[] SimWeaponDataEntries;

    public F4Structs.WeaponListDataType[] WeaponListDataTable;

	private Objective[] PowerStationList;

	private F4Structs.OffMapAb[] OffMapAbList;

	private string StationComments;

	public Stations[] StationIls;

	private int StationsRow;

	private F4Structs.ValidPlane[] ValidPlanes;

	public F4Structs.TePlanes[] TePlanes;

	public F4Structs.TeUnits[] TeUnits;

	public F4Structs.TeNavalUnits[] TeNavalUnits;

	public F4Structs.HDR HDRTable;

	public TextSet[] textureSet;

	private PPTini[] PPT;

	public List<MyUnit> myUnits = new();

	public AirTaskingManager[] airTaskingManagers;

	public GroundTaskingManager[] groundTaskingManagers;

	public NavalTaskingManager[] navalTaskingManagers;

	public Units_irc[] UnitsIrc;

	public F4Structs.Falcon4EntityClassType[] prevClassTableEntries;

	public F4Structs.FeatureEntry[] prevFeatureEntryDataTable;

	public F4Structs.FeatureClassDataType[] prevFeatureDataEntries;

	public F4Structs.UnitClassDataType[] prevUnitDataEntries;

	public F4Structs.SqTexSet[] MissionSqTexSets;

	public F4Structs.VehicleClassDataType[] prevVehicleDataEntries;

	public F4Structs.WeaponClassDataType[] prevWeaponDataEntries;

	public F4Structs.HDR prevHDRTable;

	public F4Structs.ObjClassDataType[] prevObjectDataEntries;

	public F4Structs.SquadronStoresDataType[] prevSquadronStoresDataTable;

	public F4Structs.SimWeaponDataType[] prevSimWeaponDataEntries;

	public F4Structs.CampaignClassDataType[] prevCampaignTable;

	public F4Structs.TeamBasicInfo[] prevTeamBasicInfoTable;

	public Team[] PrevTeamTable;

	public Objective[] prevObjectiveTable;

	public Unit[] prevUnitTable;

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

	public string prevTheater;

	public string prevTheaterPath;

	public string PrevTdfLoc;

	public string[] arrPrevTdf;

	public FalconType FalconVer;

	public int GetTeamNrByName(string tName)
	{
		int result;
		if (TeamTable == null)
		{
			result = -1;
		}
		else
		{
			int num = -1;
			int num2 = checked(TeamTable.Length - 1);
			for (int i = 0; i <= num2; i = checked(i + 1))
			{
				if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(tName, L.FixName(TeamTable[i].name), false) == 0)
				{
					num = TeamTable[i].who;
				}
			}
			result = num;
		}
		return result;
	}

	public int GetTeamNr(int Nr)
	{
		int result;
		if (TeamTable == null)
		{
			result = -1;
		}
		else
		{
			int num = -1;
			int num2 = checked(TeamTable.Length - 1);
			for (int i = 0; i <= num2; i = checked(i + 1))
			{
				if (Nr == TeamTable[i].who)
				{
					num = i;
				}
			}
			result = num;
		}
		return result;
	}

	public string GetUnitVehName(int UnitNr)
	{
		if (UnitNr >= UnitDataEntries.Length)
		{
			return "Error UnitNr to high";
		}
		int vehicleType = UnitDataEntries[UnitNr].VehicleType[0];
		int dataType = classTableEntries[vehicleType].dataType;
		string result = ((dataType < 0 || dataType >= VehicleDataEntries.Length) ? "Error Bad Name" : L.FixName(new string(VehicleDataEntries[dataType].Name)));
		return result;
	}

	public int GetSquadFlights(uint Num, uint Creator)
	{
		int num = 0;
		int num2 = checked(FlightTable.Length - 1);
		for (int i = 0; i <= num2; i = checked(i + 1))
		{
			if (FlightTable[i].squadron.num_ == Num && FlightTable[i].squadron.creator_ == Creator)
			{
				num = checked(num + 1);
			}
		}
		return num;
	}

	public string GetOwner(int Owner)
	{
		string result = "";
		if (Owner < TeamTable.Length)
		{
			result = TeamTable[Owner].name;
		}
		return result;
	}

	public int GetOwnerNr(string Country)
	{
		int num = -1;
		int num2 = checked(TeamTable.Length - 1);
		for (int i = 0; i <= num2; i = checked(i + 1))
		{
			if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(TeamTable[i].name, Country, false) == 0)
			{
				num = i;
				break;
			}
		}
		return num;
	}

	public bool IsCarrierUnit(int uNr)
	{
		bool result;
		if (uNr >= 0 && uNr < UnitTable.Length)
		{
			int num = checked(UnitTable[uNr].entityType - 100);
			if (num < 0 || num > checked(classTableEntries.Length - 1))
			{
				result = false;
				return result;
			}
			if (classTableEntries[num].vuClassData.classInfo_[0] == 4 && classTableEntries[num].vuClassData.classInfo_[2] == 1 && classTableEntries[num].vuClassData.classInfo_[3] == 3)
			{
				result = true;
				return result;
			}
		}
		result = false;
		return result;
	}

	public string GetCarrierType(int Nr)
	{
		string result = "";
		if (Nr >= 0 && Nr < UnitTable.Length)
		{
			int num = checked(UnitTable[Nr].entityType - 100);
			if (num < 0 || num >= checked(classTableEntries.Length - 1))
			{
				result = "";
				return result;
			}
			int dataType = classTableEntries[num].dataType;
			if (dataType < 0 || dataType >= checked(UnitDataEntries.Length - 1))
			{
				result = "";
				return result;
			}
			int num2 = UnitDataEntries[dataType].VehicleType[0];
			if (num2 < 0 || num2 >= checked(classTableEntries.Length - 1))
			{
				result = "";
				return result;
			}
			dataType = classTableEntries[num2].dataType;
			if (dataType < 0 || dataType >= checked(VehicleDataEntries.Length - 1))
			{
				result = "";
				return result;
			}
			result = L.FixName(new string(VehicleDataEntries[dataType].Name));
		}
		else
		{
			result = "";
		}
		return result;
	}

	public string GetObjName(F4Structs.VU_ID ID)
	{
		string result = "";
		int objNr = GetObjNr(ID);
		if (ID.num_ == 0L)
		{
			return result;
		}
		if (objNr == -1)
		{
			// maybe its a cariercat object
			var unitNr = GetUnitNrinUnitTable(ID);
			if (unitNr == -1)
			{
				return "Nowhere";
			}
			int num = checked(UnitTable[unitNr].entityType - 100);
			int dataType = classTableEntries[num].dataType;
			int num2 = 0;
			if (dataType > 0 && dataType < UnitDataEntries.Length)
			{
				num2 = UnitDataEntries[dataType].VehicleType[0];
			}
			if (num2 >= 0 && num2 < classTableEntries.Length)
			{
				int dataType2 = classTableEntries[num2].dataType;
				if (dataType2 >= 0 && dataType2 < VehicleDataEntries.Length)
				{
					int highAlt = VehicleDataEntries[dataType2].HighAlt;
					if (classTableEntries[highAlt].vuClassData.classInfo_[4] == 7)
					{
						return GetCarrierType(unitNr);
					}
				}
			}
			return "Nowhere";
		}

		if (ObjectiveTable[objNr].nameId == -1)
		{
			ObjectiveTable[objNr].nameId = 0;
			result = "Nowhere";
		}
		else
		{
			if ((int)ObjectiveTable[objNr].nameId <= checked(ObjectsText.Length - 1))
			{
				result = ObjectsText[(int)ObjectiveTable[objNr].nameId];
			}
			else
			{
				result = "";
			}
		}
		return result;
	}

	public int GetCarrierObjNr(F4Structs.VU_ID Id)
	{
		int num = -1;
		if (Id.num_ == 0)
		{
			return num;
		}
		int unitNrinUnitTable = GetUnitNrinUnitTable(Id);
		if (unitNrinUnitTable == -1)
		{
			return num;
		}
		if (!IsCarrierUnit(unitNrinUnitTable))
		{
			return num;
		}
		int num2 = checked(UnitTable[unitNrinUnitTable].entityType - 100);
		if (num2 < 0 || num2 > classTableEntries.Length)
		{
			return num;
		}
		int dataType = classTableEntries[num2].dataType;
		int num3 = UnitDataEntries[dataType].VehicleType[0];
		if (num3 >= 0 && num3 < classTableEntries.Length)
		{
			dataType = classTableEntries[num3].dataType;
			if (dataType >= 0 && dataType < VehicleDataEntries.Length)
			{
				int highAlt = VehicleDataEntries[dataType].HighAlt;
				int num4 = checked(ObjectiveTable.Length - 1);
				for (int i = 0; i <= num4; i = checked(i + 1))
				{
					if (ObjectiveTable[i].entityType == checked(highAlt + 100))
					{
						num = i;
						break;
					}
				}
			}
		}
		return num;
	}

	public bool IsCarrierObjective(int oNr)
	{
		bool result;
		if (oNr >= 0 && oNr < ObjectiveTable.Length)
		{
			int num = checked(ObjectiveTable[oNr].entityType - 100);
			if (num < 0 || num > checked(classTableEntries.Length - 1))
			{
				result = false;
				return result;
			}
			if (classTableEntries[num].vuClassData.classInfo_[4] == 7)
			{
				result = true;
				return result;
			}
		}
		result = false;
		return result;
	}

	public int GetCarrierNr(int CT)
	{
		int num = -1;
		int num2 = checked(UnitDataEntries.Length - 1);
		for (int i = 0; i <= num2; i = checked(i + 1))
		{
			int num3 = UnitDataEntries[i].VehicleType[0];
			if (num3 >= 0 && num3 < classTableEntries.Length)
			{
				int dataType = classTableEntries[num3].dataType;
				if (dataType >= 0 && dataType < VehicleDataEntries.Length)
				{
					int highAlt = VehicleDataEntries[dataType].HighAlt;
					if (CT == highAlt)
					{
						int num4 = checked(UnitTable.Length - 1);
						for (int j = 0; j <= num4; j = checked(j + 1))
						{
							if (checked(UnitTable[j].entityType - 100) == (ushort)UnitDataEntries[i].Index)
							{
								num = j;
								break;
							}
						}
					}
				}
			}
		}
		return num;
	}

	public string GetAirbaseName(F4Structs.VU_ID AB_ID)
	{
		string result = "";
		int num = GetObjNr(AB_ID);
		if (num == -1)
		{
			num = GetCarrierObjNr(AB_ID);
		}
		if (num == -1)
		{
			result = "";
		}
		else if (IsCarrierObjective(num))
		{
			int num2 = checked(ObjectiveTable[num].entityType - 100);
			if (num2 > classTableEntries.Length)
			{
				return "";
			}
			int carrierNr = GetCarrierNr(num2);
			if (carrierNr != -1)
			{
				result = GetCarrierType(carrierNr);
			}
			else
			{
				result = "Carrier not found";
			}
		}
		else if (IsTaskforceHeli(AB_ID))
		{
			int taskForceNr = GetTaskForceNr(AB_ID);
			if (taskForceNr != -1)
			{
				string text = Conversions.ToString((int)TaskForceTable[taskForceNr].name_id) + L.GetNumExt((int)TaskForceTable[taskForceNr].name_id);
				int num2 = checked(TaskForceTable[taskForceNr].entityType - 100);
				if (num2 > 0 && num2 < classTableEntries.Length)
				{
					result = text + " " + L.FixName(new string(UnitDataEntries[(int)classTableEntries[num2].dataType].Name));
					return result;
				}
			}
		}
		else
		{
			result = GetObjTName(AB_ID);
		}
		return result;
	}

	public bool IsTaskforceHeli(F4Structs.VU_ID ID)
	{
		bool result = false;
		int taskForceNr = GetTaskForceNr(ID);
		if (taskForceNr >= 0 && taskForceNr < TaskForceTable.Length)
		{
			int num = checked(TaskForceTable[taskForceNr].entityType - 100);
			if (num >= 0 && num < checked(classTableEntries.Length - 1))
			{
				int num2 = classTableEntries[num].vuClassData.classInfo_[3];
				if (num2 == 2 || num2 == 4 || num2 == 5 || num2 == 6)
				{
					result = true;
				}
			}
		}
		return result;
	}

	public string GetOffMapAbName(int X, int Y)
	{
		string result = "Nowhere";
		int num = checked(OffMapAbList.Length - 1);
		for (int i = 0; i <= num; i = checked(i + 1))
		{
			if (X == OffMapAbList[i].X && Y == OffMapAbList[i].Y)
			{
				result = OffMapAbList[i].Name;
				break;
			}
		}
		return result;
	}

	private bool IsUnitNoPlan(int Flags)
	{
		bool result = false;
		if ((Flags & 0x10) != 0)
		{
			result = true;
		}
		return result;
	}

	private string BaseFlagToString(int bFlag)
	{
		string text = Conversions.ToString(bFlag);
		if ((bFlag & 1) == 1)
		{
			if ((bFlag & 4) == 4)
			{
				text += " E/J";
			}
			else
			{
				text += " E";
			}
		}
		else if ((bFlag & 4) == 4)
		{
			text += " J";
		}
		return text;
	}

	public bool UnitIsActive(int Flags)
	{
		bool result = (Flags & 0x20000) == 0;
		return result;
	}

	public bool UnitSetByHq(int Flags)
	{
		bool result = (Flags & 0x80) == 0;
		return result;
	}

	public string GetMissionName(int mNr)
	{
		string result = ((mNr >= 300) ? StringText[mNr] : StringText[checked(mNr + 300)]);
		return result;
	}

	private int GetImportantFlight(int PackageNr)
	{
		int[] array = new int[0];
		int result = 0;
		if (PackageTable[PackageNr].element.Length > 0)
		{
			Array.Resize(ref array, PackageTable[PackageNr].element.Length);
			int num = checked(PackageTable[PackageNr].element.Length - 1);
			for (int i = 0; i <= num; i = checked(i + 1))
			{
				array[i] = GetFlightNr(PackageTable[PackageNr].element[i]);
			}
		}
		else
		{
			result = -1;
		}
		if (array.Length == 1)
		{
			result = array[0];
		}
		else
		{
			int num2 = 10;
			int num3 = checked(array.Length - 1);
			for (int j = 0; j <= num3; j = checked(j + 1))
			{
				if (array[j] > 0)
				{
					int importance = GetImportance(FlightTable[array[j]].mission);
					if (importance < num2)
					{
						num2 = importance;
						result = array[j];
					}
				}
			}
		}
		return result;
	}


	private int GetImportance(int Mission)
	{
		if (Mission < 300)
		{
			Mission = checked(Mission + 300);
		}
		int result = Mission switch
		{
			300 => 10, 
			301 => 3, 
			302 => 3, 
			303 => 7, 
			304 => 7, 
			305 => 7, 
			306 => 5, 
			307 => 5, 
			308 => 1, 
			309 => 1, 
			310 => 7, 
			311 => 4, 
			312 => 4, 
			313 => 1, 
			314 => 3, 
			315 => 3, 
			316 => 2, 
			317 => 2, 
			318 => 1, 
			319 => 5, 
			320 => 4, 
			321 => 4, 
			322 => 4, 
			323 => 4, 
			324 => 4, 
			325 => 4, 
			326 => 5, 
			327 => 5, 
			328 => 5, 
			329 => 5, 
			330 => 5, 
			331 => 5, 
			332 => 5, 
			333 => 6, 
			334 => 5, 
			335 => 6, 
			336 => 1, 
			337 => 1, 
			338 => 5, 
			339 => 10, 
			340 => 1, 
			_ => 10, 
		};
		return result;
	}

	public int GetNrOfAc(int FltNr)
	{
		int result;
		if (FlightTable[FltNr].plane_stats[3] != 0)
		{
			result = 4;
		}
		else if (FlightTable[FltNr].plane_stats[2] != 0)
		{
			result = 3;
		}
		else if (FlightTable[FltNr].plane_stats[1] != 0)
		{
			result = 2;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	public void GetFlightComm(int FltNr, ref string FltUhf, ref string FltVhf)
	{
		string text = "";
		FltUhf = "0";
		FltVhf = "0";
		if ((int)FlightTable[FltNr].callsign_id < CallsignTable.Length)
		{
			text = CallsignTable[(int)FlightTable[FltNr].callsign_id].Name + " " + Conversions.ToString((int)FlightTable[FltNr].callsign_num);
		}
		else
		{
			FltUhf = "0";
			FltVhf = "0";
		}
		int fltComm = GetFltComm(text);
		if (fltComm != -1 && fltComm < FltRadio.Length)
		{
			if (Information.IsNumeric(FltRadio[fltComm].Uhf))
			{
				float num = (float)(Conversions.ToDouble(FltRadio[fltComm].Uhf) / 1000.0);
				FltUhf = Strings.Format(num, "#.000");
			}
			else
			{
				FltUhf = FltRadio[fltComm].Uhf;
			}
			if (Information.IsNumeric(FltRadio[fltComm].Vhf))
			{
				float num2 = (float)(Conversions.ToDouble(FltRadio[fltComm].Vhf) / 1000.0);
				FltVhf = Strings.Format(num2, "#.000");
			}
			else FltVhf = FltRadio[fltComm].Vhf;
		}
	}

	public int GetArrivalStpt(int FltNr)
	{
		int num = FlightTable[FltNr].numWaypoints - 1;
		int num2 = FlightTable[FltNr].numWaypoints - 1;
		int num3 = checked(FlightTable[FltNr].numWaypoints - 1);
		for (int i = 0; i <= num3; i = checked(i + 1))
		{
			if ((FlightTable[FltNr].waypoints[checked(num2 - i)].Flags & 256L) > 0L && (~FlightTable[FltNr].waypoints[checked(num2 - i)].Flags & 1024L) != 0L)
			{
				num = checked(num2 - i);
				break;
			}
		}
		return num;
	}

	public string GetDivisionName(int div)
	{
		int divisionType = GetDivisionType(div);
		string text = ((divisionType == -1) ? "No Parent" : StringText[checked(560 + divisionType)]);
		return Conversions.ToString(div) + L.GetNumExt(div) + " " + text + " Division";
	}

	public int GetNrOfShips(int TaskNr)
	{
		var t = new int[] { TaskForceTable[TaskNr].roster };
		System.Collections.BitArray bitArray = new(t);
		int num = 0;
		for (int slot = 0; slot <= 15; slot++)
		{
			bool low = bitArray[slot * 2];
			bool high = bitArray[slot * 2 + 1];
			int num2 = Conversions.ToInteger(L.BitToInt(low, high));
			num = checked(num + num2);
		}
		return num;
	}

	public int GetFltComm(string Callsign)
	{
		int result;
		if (FltRadio == null)
		{
			result = -1;
		}
		else
		{
			int num = checked(FltRadio.Length - 1);
			for (int i = 0; i <= num; i = checked(i + 1))
			{
				string text = FltRadio[i].Callsign;
				if (text != null)
				{
					text = text.Replace(" ", "");
				}
				else
				{
					text = "";
				}
				Callsign = Callsign.Replace(" ", "");
				if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Strings.LCase(Callsign), Strings.LCase(text), false) == 0)
				{
					result = i;
					return result;
				}
			}
			result = -1;
		}
		return result;
	}
}
