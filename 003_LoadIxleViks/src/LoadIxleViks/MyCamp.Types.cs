/*
 * Holds MyCamp's nested data types and enums for units, map drawing, terrain tiles, theaters,
 * stations, tactics and conversion records, plus three lookups over shared tables. GetSType and
 * GetDivisionType both read element 3 of a class table entry's classInfo_: the first for one class
 * index, the second for the battalions and brigades of a division. GetDivisionType relies on
 * GetUnitNrinUnitTable to turn a unit id into a UnitTable index and on isParent to test that
 * unit's flags. The structs carry no behaviour, and the enums with power-of-two values combine as
 * bit flags.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using BMSUtils;
using static BMSUtils.F4Structs;

namespace LoadIxleViks
{
	public partial class MyCamp
	{

		/// <summary>
		/// Returns element 3 of classInfo_ for class table entry CT, or -1 when CT lies outside the
		/// table.
		/// </summary>
		private int GetSType(int CT)
		{
			int result = -1;
			checked
			{
				if (CT >= 0 && CT < this.classTableEntries.Length)
				{
					result = (int)this.classTableEntries[CT].vuClassData.classInfo_[3];
				}
				return result;
			}
		}

		/// <summary>
		/// Collects element 3 of classInfo_ for every battalion and brigade whose division equals
		/// div and whose unit has the parent flag, using entityType - 100 as the class table index.
		/// It then returns the first smallest value, searched from a bound of 100, or 0 when
		/// nothing was collected.
		/// </summary>
		public byte GetDivisionType(int div)
		{
			int[] l = new int[0];
			int num = BattalionTable.Length - 1;
			byte result;
			checked
			{
				for (int i = 0; i <= num; i++)
				{
					// isParent treats a unit number of -1 as not a parent, so a unit with that
					// lookup result is skipped.
					int unitNr = this.GetUnitNrinUnitTable(BattalionTable[i].id);
					if ((int)BattalionTable[i].division == div && this.isParent(unitNr))
					{
						// The slot is added before the range check, so a unit whose entityType -
						// 100 falls outside the class table contributes 0, which then becomes the
						// smallest value.
						Array.Resize<int>(ref l, l.Length + 1);
						int num2 = BattalionTable[i].entityType - 100;
						if (num2 >= 0 && num2 < this.classTableEntries.Length)
						{
							l[l.Length - 1] = (int)this.classTableEntries[num2].vuClassData.classInfo_[3];
						}
					}
				}
				int num3 = BrigadeTable.Length - 1;
				for (int i = 0; i <= num3; i++)
				{
					int unitNr2 = this.GetUnitNrinUnitTable(BrigadeTable[i].id);
					if ((int)BrigadeTable[i].division == div && this.isParent(unitNr2))
					{
						Array.Resize<int>(ref l, l.Length + 1);
						int num4 = BrigadeTable[i].entityType - 100;
						if (num4 >= 0 && num4 < this.classTableEntries.Length)
						{
							l[l.Length - 1] = (int)this.classTableEntries[num4].vuClassData.classInfo_[3];
						}
					}
				}
				// The search starts at 100 and keeps only strictly smaller values, e.g. {5, 3, 3}
				// returns 3 from index 1; if every value is 100 or more, num7 stays 0 and the
				// first value is returned.
				int num5 = 100;
				int num6 = l.Length - 1;
				int num7 = 0;
				for (int j = 0; j <= num6; j++)
				{
					if (l[j] < num5)
					{
						num5 = l[j];
						num7 = j;
					}
				}
				if (l.Length != 0)
				{
					result = (byte)l[num7];
					return result;
				}
				result = 0;
				return result;
			}
		}

		/// <summary>
		/// A unit counts as a parent when bit value 32 of its unit_flags is set, and -1 means no
		/// unit and returns false.
		/// </summary>
		private bool isParent(int Unr)
		{
			bool result = false;
			checked
			{
				bool result2;
				if (Unr == -1)
				{
					result2 = false;
					return result2;
				}
				if ((this.UnitTable[Unr].unit_flags & 32) != 0)
				{
					result = true;
				}
				result2 = result;
				return result2;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct UnitErrors
		{
			public int UnitNr;

			public string ErrorMsg;
		}

		public enum foundType
		{
			None,
			Objective,
			Squadron,
			Flight,
			Package,
			Battalion,
			Brigade,
			TaskForce
		}

		public enum SelUnitType
		{
			AllUnits,
			AllAir,
			Squadron,
			Package,
			Flight,
			AllLand,
			Brigades,
			Battalions,
			Divisions,
			AllSea,
			Taskforces
		}

		/// <summary>
		/// Values are powers of two so options combine with bitwise OR, and Water takes the
		/// implicit value 2; Elv | Roads | Grid, for example, is 1 + 256 + 1024 = 1281.
		/// </summary>
		public enum DrawOptions
		{
			Elv = 1,
			Water,
			Urban = 4,
			Forest = 8,
			LightForest = 16,
			Lines = 32,
			LinesOnly = 64,
			Transparent = 128,
			Roads = 256,
			Highway = 512,
			Grid = 1024,
			GridFine = 2048,
			GridNr = 4096,
			OverWrite = 8192
		}

		public enum MapMode
		{
			Normal,
			CurrentOwner
		}

		/// <summary>
		/// Members number 0 through 15 in declaration order, so RIVER is 2, ROAD is 10 and BRIDGE
		/// is 12.
		/// </summary>
		public enum AreaType
		{
			COVERAGE_NODATA,
			COVERAGE_WATER,
			COVERAGE_RIVER,
			COVERAGE_SWAMP,
			COVERAGE_PLAINS,
			COVERAGE_BRUSH,
			COVERAGE_THINFOREST,
			COVERAGE_THICKFOREST,
			COVERAGE_ROCKY,
			COVERAGE_URBAN,
			COVERAGE_ROAD,
			COVERAGE_RAIL,
			COVERAGE_BRIDGE,
			COVERAGE_RUNWAY,
			COVERAGE_STATION,
			COVERAGE_OBJECT
		}

		/// <summary>
		/// River, Road and Bridge carry the same numbers as the matching AreaType members; RailRoad
		/// is 255, the largest value a byte such as TilePath.PathType can hold.
		/// </summary>
		public enum PathType
		{
			River = 2,
			Road = 10,
			Bridge = 12,
			RailRoad = 255
		}

		/// <summary>
		/// Bit flags like DrawOptions, running from Terrain = 1 to Obstacle = 4096, so any set of
		/// options fits in one int.
		/// </summary>
		public enum ChartOpt
		{
			Terrain = 1,
			Lines = 2,
			Urban = 4,
			River = 8,
			Roads = 16,
			Highway = 32,
			Forest = 64,
			Airports = 128,
			Navaids = 256,
			Range = 512,
			Legend = 1024,
			HighElv = 2048,
			Obstacle = 4096
		}

		/// <summary>
		/// Serializable lets these structs pass through .NET runtime serialization.
		/// </summary>
		[Serializable]
		public struct ImageId
		{
			public string Name;

			public int ID;
		}

		/// <summary>
		/// Holds sixteen height levels alongside sixteen general colors and sixteen urban shade
		/// colors, plus water and forest limits, line widths and feature colors.
		/// </summary>
		[Serializable]
		public struct ElevationData
		{
			public int UsedStaged;

			public int Height1;

			public int Height2;

			public int Height3;

			public int Height4;

			public int Height5;

			public int Height6;

			public int Height7;

			public int Height8;

			public int Height9;

			public int Height10;

			public int Height11;

			public int Height12;

			public int Height13;

			public int Height14;

			public int Height15;

			public int Height16;

			public int MaxHeight;

			public Point MaxHeightLoc;

			public int NoForestHeight;

			public int WaterLim;

			public Color ColorUrban;

			public Color ColorRiverLarge;

			public Color ColorRiverSmall;

			public Color ColorWater;

			public Color ColorRoad;

			public Color ColorHighway;

			public Color ColorForest;

			public Color Color1;

			public Color Color2;

			public Color Color3;

			public Color Color4;

			public Color Color5;

			public Color Color6;

			public Color Color7;

			public Color Color8;

			public Color Color9;

			public Color Color10;

			public Color Color11;

			public Color Color12;

			public Color Color13;

			public Color Color14;

			public Color Color15;

			public Color Color16;

			public Color ColorUrbanShade1;

			public Color ColorUrbanShade2;

			public Color ColorUrbanShade3;

			public Color ColorUrbanShade4;

			public Color ColorUrbanShade5;

			public Color ColorUrbanShade6;

			public Color ColorUrbanShade7;

			public Color ColorUrbanShade8;

			public Color ColorUrbanShade9;

			public Color ColorUrbanShade10;

			public Color ColorUrbanShade11;

			public Color ColorUrbanShade12;

			public Color ColorUrbanShade13;

			public Color ColorUrbanShade14;

			public Color ColorUrbanShade15;

			public Color ColorUrbanShade16;

			public int RoadWidth;

			public int RiverWidth;

			public int HighBuilding;
		}

		/// <summary>
		/// Array fields in this and the following structs start null and must be allocated before
		/// their elements are set.
		/// </summary>
		public struct Tile
		{
			public int tileNr;

			public string tName;

			public int Areas;

			public int Paths;

			public MyCamp.TileArea[] TileAreas;

			public MyCamp.TilePath[] TilePaths;
		}

		public struct TextIds_id
		{
			public string Name;

			public int Id;
		}

		public struct TextSet
		{
			public int nTiles;

			public int Type;

			public MyCamp.Tile[] Tiles;
		}

		public struct LodEntities
		{
			public int Nr;

			public int[] TextSet;
		}

		public struct Parents
		{
			public int NrLods;

			public MyCamp.LodEntities[] Lods;
		}

		public struct Patch
		{
			public string pName;

			public int ID;
		}

		public struct DdsEntities
		{
			public int Nr;

			public int Parent;

			public int Lod;
		}

		public struct IdList
		{
			public int Id_num;

			public int Id_creator;

			public string Type;
		}

		public struct Units_irc
		{
			public string Name;

			public string Text;
		}

		public enum ItemTextColor
		{
			Flight,
			Package,
			Squadron,
			Battalion,
			Brigade,
			Taskforce,
			Division
		}

		[Serializable]
		public struct MyData
		{
			public int ocdCtIdx;

			public float posX;

			public float posY;

			public float posZ;

			public float heading;

			public int campId;
		}

		public struct ShiftObj
		{
			public VU_ID ID;

			public string Name;

			public int OrigX;

			public int OrigY;

			public int NewX;

			public int NewY;

			public bool NoShift;
		}

		public struct IconIDs
		{
			public string Name;

			public Bitmap Icon;
		}

		/// <summary>
		/// Links two VU_IDs under a single ForceDeny flag.
		/// </summary>
		public struct ForceDenyLink
		{
			public bool ForceDeny;

			public VU_ID ID_one;

			public VU_ID ID_two;
		}

		public struct TileArea
		{
			public int AreaType;

			public float Radius;

			public float CenterX;

			public float CenterY;
		}

		public struct TilePath
		{
			public byte PathType;

			public float Width;

			public float StartX;

			public float StartY;

			public float EndX;

			public float EndY;
		}

		public struct FLtRad
		{
			public string Callsign;

			public int CallNr;

			public string Uhf;

			public string Vhf;
		}

		/// <summary>
		/// Field order matches the Win32 COPYDATASTRUCT carried by WM_COPYDATA messages, and the
		/// sequential layout of a C# struct keeps that order when it is marshaled.
		/// </summary>
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;

			public int cbData;

			public IntPtr lpData;
		}

		public enum Change
		{
			BatLocation,
			BatType,
			BriLocation,
			BriType,
			TfLocation,
			TfType
		}

		public struct ConvAc
		{
			public int OldId;

			public string OldName;

			public int NewID;

			public string NewName;

			public int Entity;
		}

		public struct ConvObj
		{
			public int OldEntity;

			public int OldId;

			public string OldName;

			public int NewEntity;

			public int NewID;

			public string NewName;
		}

		public struct ConvWpn
		{
			public int AcId;

			public int Hpt;

			public int OldId;

			public int NewId;

			public string OldName;

			public string NewName;
		}

		public enum FalconType
		{
			BMS,
			AF,
			FreeFalcon
		}

		public enum RelType
		{
			NoRelations,
			Allied,
			Friendly,
			Neutral,
			Hostile,
			War
		}

		public enum teamColor
		{
			White,
			Green,
			Blue,
			Brown,
			Orange,
			Yellow,
			Red,
			Gray
		}

		public struct strucHover
		{
			public VU_ID ID;

			public int Nr;

			public string MouseToObj;

			public string UnitType;

			public string Vehicle;

			public int Code;

			public int CampId;

			public string Orders;

			public string aObjName;

			public int TextColor;
		}

		public enum CoverType
		{
			Water,
			Bog,
			Barren,
			Plain,
			Brush,
			LightForest,
			HeavyForest,
			Urban
		}

		public enum CountryListEnum
		{
			COUN_NONE,
			COUN_US,
			COUN_SOUTH_KOREA,
			COUN_JAPAN,
			COUN_RUSSIA,
			COUN_CHINA,
			COUN_NORTH_KOREA,
			COUN_GORN
		}

		/// <summary>
		/// Values are bit flags; TEAM_HASSATS takes the implicit value 2, so the five flags occupy
		/// the lowest five bits.
		/// </summary>
		public enum TeamFlagEnum
		{
			TEAM_ACTIVE = 1,
			TEAM_HASSATS,
			TEAM_UPDATED = 4,
			TEAM_PLAYERPRIO = 8,
			TEAM_MEMBER_HASSATS = 16
		}

		/// <summary>
		/// TEAM_NEUTRAL is 0 and TEAM_1 to TEAM_7 are 1 to 7, eight values in all.
		/// </summary>
		public enum TeamDataEnum
		{
			TEAM_NEUTRAL,
			TEAM_1,
			TEAM_2,
			TEAM_3,
			TEAM_4,
			TEAM_5,
			TEAM_6,
			TEAM_7
		}

		[Serializable]
		public struct TeamOcc
		{
			public int X;

			public int Y;

			public int Owner;
		}

		public struct TeamAirDef
		{
			public MyCamp.PPTs[] PPT;
		}

		public struct PPTini
		{
			public string Name;

			public double Range;

			public string Code;
		}

		public struct PPTs
		{
			public string Name;

			public int CampId;

			public float FalconX;

			public float FalconY;

			public float FalconRNG;

			public string Code;

			public int SamOrAAA;
		}

		public struct Stations
		{
			public short CampId;

			public short TCN_Channel;

			public string TCN_Band;

			public short TCN_Callsign;

			public short TCN_Range;

			public short TCN_Type;

			public int UHF;

			public int VHF;

			public int ILS_1;

			public int ILS_2;

			public int ILS_3;

			public int ILS_4;

			public string Comment1;

			public string Comment2;

			public int OpsUHF;

			public int GroundUHF;

			public int ApproachUHF;

			public int LsoUHF;

			public int ATIS_freq_VHF;

			public int towerFrag;

			public int groundFrag;

			public int approachFrag;

			public int atisFrag;
		}

		public struct VehToPptIni
		{
			public string VehName;

			public string PptName;
		}

		public struct MsaData
		{
			public bool MsaOn;

			public bool MsaExtraElv;

			public string Bcn;

			public bool Line1_On;

			public bool Line2_On;

			public bool Line3_On;

			public bool Line4_On;

			public bool Line5_On;

			public bool Line6_On;

			public int Line1_brg;

			public int Line2_brg;

			public int Line3_brg;

			public int Line4_brg;

			public int Line5_brg;

			public int Line6_brg;

			public int SectionRng_1;

			public int SectionRng_2;

			public int SectionRng_3;

			public int SectionRng_4;

			public int SectionRng_5;

			public int SectionRng_6;

			public float ObjFeetX;

			public float ObjFeetY;

			public MyCamp.MsaPie[] Pie;
		}

		public struct MsaPie
		{
			public float X;

			public float Y;

			public float Elv;

			public bool Building;
		}

		public struct ROOT
		{
			public int vPtr;

			public int nV;

			public int Unk;

			public int uPtr;

			public int nPtr;

			public int nNorm;

			public int pChild;

			public int tPtr;

			public int nText;

			public int Slot;
		}

		public struct Tactics
		{
			public short AirTactics;

			public short GroundTactics;

			public short NavalTactics;

			public MyCamp.Tactic NoPlan;

			public MyCamp.Tactic[] AAtactics;

			public MyCamp.Tactic[] AGtactics;

			public MyCamp.Tactic[] NAVtactics;
		}

		/// <summary>
		/// Name and actionList have no fixed size in the struct and stay null until arrays are
		/// assigned.
		/// </summary>
		public struct Tactic
		{
			public short ID;

			public char[] Name;

			public byte team;

			public byte domainType;

			public byte unitType;

			public short minRangeToDest;

			public short maxRangeToDest;

			public short distToFront;

			public byte[] actionList;

			public byte broken;

			public byte engaged;

			public byte combat;

			public byte losses;

			public byte retreating;

			public byte owned;

			public byte airborne;

			public byte marine;

			public byte minOdds;

			public byte role;

			public byte fuel;

			public byte weapons;

			public byte priority;

			public byte formation;

			public byte special;
		}

		/// <summary>
		/// ReadTdf fills Name, every directory field except subtitlesdir, and tileset when its key
		/// is present; desc and subtitlesdir are never set there, and the directory paths it builds
		/// end in a backslash.
		/// </summary>
		public struct Theaters
		{
			public string Name;

			public string desc;

			public string campaigndir;

			public string terraindir;

			public string artdir;

			public string moviedir;

			public string uisoundsdir;

			public string objectdir;

			public string Thrddatadir;

			public string misctexdir;

			public string bitmap;

			public string sounddir;

			public string tacrefdir;

			public string splashdir;

			public string cockpitdir;

			public string simdatadir;

			public string subtitlesdir;

			public string tileset;
		}
	}
}
