using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using BMSUtils;
using static BMSUtils.F4Structs;

// Token: 0x0200000A RID: 10
namespace LoadIxleViks
{
	// Token: 0x0200000B RID: 11
	public partial class MyCamp
	{

		// Token: 0x060000B5 RID: 181 RVA: 0x00006C20 File Offset: 0x00004E20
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

		// Token: 0x060000B6 RID: 182 RVA: 0x00006C68 File Offset: 0x00004E68
		public byte GetDivisionType(int div)
		{
			int[] l = new int[0];
			int num = BattalionTable.Length - 1;
			byte result;
			checked
			{
				for (int i = 0; i <= num; i++)
				{
					int unitNAm = this.GetUnitNrinUnitTable(BattalionTable[i].id);
					if ((int)BattalionTable[i].division == div && this.isParent(unitNAm))
					{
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
					int unitNAm2 = this.GetUnitNrinUnitTable(BrigadeTable[i].id);
					if ((int)BrigadeTable[i].division == div && this.isParent(unitNAm2))
					{
						Array.Resize<int>(ref l, l.Length + 1);
						int num4 = BrigadeTable[i].entityType - 100;
						if (num4 >= 0 && num4 < this.classTableEntries.Length)
						{
							l[l.Length - 1] = (int)this.classTableEntries[num4].vuClassData.classInfo_[3];
						}
					}
				}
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

		// Token: 0x060000B7 RID: 183 RVA: 0x00006EB0 File Offset: 0x000050B0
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

		// Token: 0x0200000C RID: 12
		[StructLayout(LayoutKind.Sequential)]
		public struct UnitErrors
		{
			// Token: 0x04000033 RID: 51
			public int UnitNr;

			// Token: 0x04000034 RID: 52
			public string ErrorMsg;
		}

		// Token: 0x02000826 RID: 2086
		public enum foundType
		{
			// Token: 0x0400CE60 RID: 52832
			None,
			// Token: 0x0400CE61 RID: 52833
			Objective,
			// Token: 0x0400CE62 RID: 52834
			Squadron,
			// Token: 0x0400CE63 RID: 52835
			Flight,
			// Token: 0x0400CE64 RID: 52836
			Package,
			// Token: 0x0400CE65 RID: 52837
			Battalion,
			// Token: 0x0400CE66 RID: 52838
			Brigade,
			// Token: 0x0400CE67 RID: 52839
			TaskForce
		}

		// Token: 0x02000827 RID: 2087
		public enum SelUnitType
		{
			// Token: 0x0400CE69 RID: 52841
			AllUnits,
			// Token: 0x0400CE6A RID: 52842
			AllAir,
			// Token: 0x0400CE6B RID: 52843
			Squadron,
			// Token: 0x0400CE6C RID: 52844
			Package,
			// Token: 0x0400CE6D RID: 52845
			Flight,
			// Token: 0x0400CE6E RID: 52846
			AllLand,
			// Token: 0x0400CE6F RID: 52847
			Brigades,
			// Token: 0x0400CE70 RID: 52848
			Battalions,
			// Token: 0x0400CE71 RID: 52849
			Divisions,
			// Token: 0x0400CE72 RID: 52850
			AllSea,
			// Token: 0x0400CE73 RID: 52851
			Taskforces
		}

		// Token: 0x02000828 RID: 2088
		public enum DrawOptions
		{
			// Token: 0x0400CE75 RID: 52853
			Elv = 1,
			// Token: 0x0400CE76 RID: 52854
			Water,
			// Token: 0x0400CE77 RID: 52855
			Urban = 4,
			// Token: 0x0400CE78 RID: 52856
			Forest = 8,
			// Token: 0x0400CE79 RID: 52857
			LightForest = 16,
			// Token: 0x0400CE7A RID: 52858
			Lines = 32,
			// Token: 0x0400CE7B RID: 52859
			LinesOnly = 64,
			// Token: 0x0400CE7C RID: 52860
			Transparent = 128,
			// Token: 0x0400CE7D RID: 52861
			Roads = 256,
			// Token: 0x0400CE7E RID: 52862
			Highway = 512,
			// Token: 0x0400CE7F RID: 52863
			Grid = 1024,
			// Token: 0x0400CE80 RID: 52864
			GridFine = 2048,
			// Token: 0x0400CE81 RID: 52865
			GridNr = 4096,
			// Token: 0x0400CE82 RID: 52866
			OverWrite = 8192
		}

		// Token: 0x02000829 RID: 2089
		public enum MapMode
		{
			// Token: 0x0400CE84 RID: 52868
			Normal,
			// Token: 0x0400CE85 RID: 52869
			CurrentOwner
		}

		// Token: 0x0200082A RID: 2090
		public enum AreaType
		{
			// Token: 0x0400CE87 RID: 52871
			COVERAGE_NODATA,
			// Token: 0x0400CE88 RID: 52872
			COVERAGE_WATER,
			// Token: 0x0400CE89 RID: 52873
			COVERAGE_RIVER,
			// Token: 0x0400CE8A RID: 52874
			COVERAGE_SWAMP,
			// Token: 0x0400CE8B RID: 52875
			COVERAGE_PLAINS,
			// Token: 0x0400CE8C RID: 52876
			COVERAGE_BRUSH,
			// Token: 0x0400CE8D RID: 52877
			COVERAGE_THINFOREST,
			// Token: 0x0400CE8E RID: 52878
			COVERAGE_THICKFOREST,
			// Token: 0x0400CE8F RID: 52879
			COVERAGE_ROCKY,
			// Token: 0x0400CE90 RID: 52880
			COVERAGE_URBAN,
			// Token: 0x0400CE91 RID: 52881
			COVERAGE_ROAD,
			// Token: 0x0400CE92 RID: 52882
			COVERAGE_RAIL,
			// Token: 0x0400CE93 RID: 52883
			COVERAGE_BRIDGE,
			// Token: 0x0400CE94 RID: 52884
			COVERAGE_RUNWAY,
			// Token: 0x0400CE95 RID: 52885
			COVERAGE_STATION,
			// Token: 0x0400CE96 RID: 52886
			COVERAGE_OBJECT
		}

		// Token: 0x0200082B RID: 2091
		public enum PathType
		{
			// Token: 0x0400CE98 RID: 52888
			River = 2,
			// Token: 0x0400CE99 RID: 52889
			Road = 10,
			// Token: 0x0400CE9A RID: 52890
			Bridge = 12,
			// Token: 0x0400CE9B RID: 52891
			RailRoad = 255
		}

		// Token: 0x0200082C RID: 2092
		public enum ChartOpt
		{
			// Token: 0x0400CE9D RID: 52893
			Terrain = 1,
			// Token: 0x0400CE9E RID: 52894
			Lines = 2,
			// Token: 0x0400CE9F RID: 52895
			Urban = 4,
			// Token: 0x0400CEA0 RID: 52896
			River = 8,
			// Token: 0x0400CEA1 RID: 52897
			Roads = 16,
			// Token: 0x0400CEA2 RID: 52898
			Highway = 32,
			// Token: 0x0400CEA3 RID: 52899
			Forest = 64,
			// Token: 0x0400CEA4 RID: 52900
			Airports = 128,
			// Token: 0x0400CEA5 RID: 52901
			Navaids = 256,
			// Token: 0x0400CEA6 RID: 52902
			Range = 512,
			// Token: 0x0400CEA7 RID: 52903
			Legend = 1024,
			// Token: 0x0400CEA8 RID: 52904
			HighElv = 2048,
			// Token: 0x0400CEA9 RID: 52905
			Obstacle = 4096
		}

		// Token: 0x0200082D RID: 2093
		[Serializable]
		public struct ImageId
		{
			// Token: 0x0400CEAA RID: 52906
			public string Name;

			// Token: 0x0400CEAB RID: 52907
			public int ID;
		}

		// Token: 0x0200082E RID: 2094
		[Serializable]
		public struct ElevationData
		{
			// Token: 0x0400CEAC RID: 52908
			public int UsedStaged;

			// Token: 0x0400CEAD RID: 52909
			public int Height1;

			// Token: 0x0400CEAE RID: 52910
			public int Height2;

			// Token: 0x0400CEAF RID: 52911
			public int Height3;

			// Token: 0x0400CEB0 RID: 52912
			public int Height4;

			// Token: 0x0400CEB1 RID: 52913
			public int Height5;

			// Token: 0x0400CEB2 RID: 52914
			public int Height6;

			// Token: 0x0400CEB3 RID: 52915
			public int Height7;

			// Token: 0x0400CEB4 RID: 52916
			public int Height8;

			// Token: 0x0400CEB5 RID: 52917
			public int Height9;

			// Token: 0x0400CEB6 RID: 52918
			public int Height10;

			// Token: 0x0400CEB7 RID: 52919
			public int Height11;

			// Token: 0x0400CEB8 RID: 52920
			public int Height12;

			// Token: 0x0400CEB9 RID: 52921
			public int Height13;

			// Token: 0x0400CEBA RID: 52922
			public int Height14;

			// Token: 0x0400CEBB RID: 52923
			public int Height15;

			// Token: 0x0400CEBC RID: 52924
			public int Height16;

			// Token: 0x0400CEBD RID: 52925
			public int MaxHeight;

			// Token: 0x0400CEBE RID: 52926
			public Point MaxHeightLoc;

			// Token: 0x0400CEBF RID: 52927
			public int NoForestHeight;

			// Token: 0x0400CEC0 RID: 52928
			public int WaterLim;

			// Token: 0x0400CEC1 RID: 52929
			public Color ColorUrban;

			// Token: 0x0400CEC2 RID: 52930
			public Color ColorRiverLarge;

			// Token: 0x0400CEC3 RID: 52931
			public Color ColorRiverSmall;

			// Token: 0x0400CEC4 RID: 52932
			public Color ColorWater;

			// Token: 0x0400CEC5 RID: 52933
			public Color ColorRoad;

			// Token: 0x0400CEC6 RID: 52934
			public Color ColorHighway;

			// Token: 0x0400CEC7 RID: 52935
			public Color ColorForest;

			// Token: 0x0400CEC8 RID: 52936
			public Color Color1;

			// Token: 0x0400CEC9 RID: 52937
			public Color Color2;

			// Token: 0x0400CECA RID: 52938
			public Color Color3;

			// Token: 0x0400CECB RID: 52939
			public Color Color4;

			// Token: 0x0400CECC RID: 52940
			public Color Color5;

			// Token: 0x0400CECD RID: 52941
			public Color Color6;

			// Token: 0x0400CECE RID: 52942
			public Color Color7;

			// Token: 0x0400CECF RID: 52943
			public Color Color8;

			// Token: 0x0400CED0 RID: 52944
			public Color Color9;

			// Token: 0x0400CED1 RID: 52945
			public Color Color10;

			// Token: 0x0400CED2 RID: 52946
			public Color Color11;

			// Token: 0x0400CED3 RID: 52947
			public Color Color12;

			// Token: 0x0400CED4 RID: 52948
			public Color Color13;

			// Token: 0x0400CED5 RID: 52949
			public Color Color14;

			// Token: 0x0400CED6 RID: 52950
			public Color Color15;

			// Token: 0x0400CED7 RID: 52951
			public Color Color16;

			// Token: 0x0400CED8 RID: 52952
			public Color ColorUrbanShade1;

			// Token: 0x0400CED9 RID: 52953
			public Color ColorUrbanShade2;

			// Token: 0x0400CEDA RID: 52954
			public Color ColorUrbanShade3;

			// Token: 0x0400CEDB RID: 52955
			public Color ColorUrbanShade4;

			// Token: 0x0400CEDC RID: 52956
			public Color ColorUrbanShade5;

			// Token: 0x0400CEDD RID: 52957
			public Color ColorUrbanShade6;

			// Token: 0x0400CEDE RID: 52958
			public Color ColorUrbanShade7;

			// Token: 0x0400CEDF RID: 52959
			public Color ColorUrbanShade8;

			// Token: 0x0400CEE0 RID: 52960
			public Color ColorUrbanShade9;

			// Token: 0x0400CEE1 RID: 52961
			public Color ColorUrbanShade10;

			// Token: 0x0400CEE2 RID: 52962
			public Color ColorUrbanShade11;

			// Token: 0x0400CEE3 RID: 52963
			public Color ColorUrbanShade12;

			// Token: 0x0400CEE4 RID: 52964
			public Color ColorUrbanShade13;

			// Token: 0x0400CEE5 RID: 52965
			public Color ColorUrbanShade14;

			// Token: 0x0400CEE6 RID: 52966
			public Color ColorUrbanShade15;

			// Token: 0x0400CEE7 RID: 52967
			public Color ColorUrbanShade16;

			// Token: 0x0400CEE8 RID: 52968
			public int RoadWidth;

			// Token: 0x0400CEE9 RID: 52969
			public int RiverWidth;

			// Token: 0x0400CEEA RID: 52970
			public int HighBuilding;
		}

		// Token: 0x0200082F RID: 2095
		public struct Tile
		{
			// Token: 0x0400CEEB RID: 52971
			public int tileNr;

			// Token: 0x0400CEEC RID: 52972
			public string tName;

			// Token: 0x0400CEED RID: 52973
			public int Areas;

			// Token: 0x0400CEEE RID: 52974
			public int Paths;

			// Token: 0x0400CEEF RID: 52975
			public MyCamp.TileArea[] TileAreas;

			// Token: 0x0400CEF0 RID: 52976
			public MyCamp.TilePath[] TilePaths;
		}

		// Token: 0x02000830 RID: 2096
		public struct TextIds_id
		{
			// Token: 0x0400CEF1 RID: 52977
			public string Name;

			// Token: 0x0400CEF2 RID: 52978
			public int Id;
		}

		// Token: 0x02000831 RID: 2097
		public struct TextSet
		{
			// Token: 0x0400CEF3 RID: 52979
			public int nTiles;

			// Token: 0x0400CEF4 RID: 52980
			public int Type;

			// Token: 0x0400CEF5 RID: 52981
			public MyCamp.Tile[] Tiles;
		}

		// Token: 0x02000832 RID: 2098
		public struct LodEntities
		{
			// Token: 0x0400CEF6 RID: 52982
			public int Nr;

			// Token: 0x0400CEF7 RID: 52983
			public int[] TextSet;
		}

		// Token: 0x02000833 RID: 2099
		public struct Parents
		{
			// Token: 0x0400CEF8 RID: 52984
			public int NrLods;

			// Token: 0x0400CEF9 RID: 52985
			public MyCamp.LodEntities[] Lods;
		}

		// Token: 0x02000834 RID: 2100
		public struct Patch
		{
			// Token: 0x0400CEFA RID: 52986
			public string pName;

			// Token: 0x0400CEFB RID: 52987
			public int ID;
		}

		// Token: 0x02000835 RID: 2101
		public struct DdsEntities
		{
			// Token: 0x0400CEFC RID: 52988
			public int Nr;

			// Token: 0x0400CEFD RID: 52989
			public int Parent;

			// Token: 0x0400CEFE RID: 52990
			public int Lod;
		}

		// Token: 0x02000836 RID: 2102
		public struct IdList
		{
			// Token: 0x0400CEFF RID: 52991
			public int Id_num;

			// Token: 0x0400CF00 RID: 52992
			public int Id_creator;

			// Token: 0x0400CF01 RID: 52993
			public string Type;
		}

		// Token: 0x02000837 RID: 2103
		public struct Units_irc
		{
			// Token: 0x0400CF02 RID: 52994
			public string Name;

			// Token: 0x0400CF03 RID: 52995
			public string Text;
		}

		// Token: 0x02000838 RID: 2104
		public enum ItemTextColor
		{
			// Token: 0x0400CF05 RID: 52997
			Flight,
			// Token: 0x0400CF06 RID: 52998
			Package,
			// Token: 0x0400CF07 RID: 52999
			Squadron,
			// Token: 0x0400CF08 RID: 53000
			Battalion,
			// Token: 0x0400CF09 RID: 53001
			Brigade,
			// Token: 0x0400CF0A RID: 53002
			Taskforce,
			// Token: 0x0400CF0B RID: 53003
			Division
		}

		// Token: 0x02000839 RID: 2105
		[Serializable]
		public struct MyData
		{
			// Token: 0x0400CF0C RID: 53004
			public int ocdCtIdx;

			// Token: 0x0400CF0D RID: 53005
			public float posX;

			// Token: 0x0400CF0E RID: 53006
			public float posY;

			// Token: 0x0400CF0F RID: 53007
			public float posZ;

			// Token: 0x0400CF10 RID: 53008
			public float heading;

			// Token: 0x0400CF11 RID: 53009
			public int campId;
		}

		// Token: 0x0200083A RID: 2106
		public struct ShiftObj
		{
			// Token: 0x0400CF12 RID: 53010
			public VU_ID ID;

			// Token: 0x0400CF13 RID: 53011
			public string Name;

			// Token: 0x0400CF14 RID: 53012
			public int OrigX;

			// Token: 0x0400CF15 RID: 53013
			public int OrigY;

			// Token: 0x0400CF16 RID: 53014
			public int NewX;

			// Token: 0x0400CF17 RID: 53015
			public int NewY;

			// Token: 0x0400CF18 RID: 53016
			public bool NoShift;
		}

		// Token: 0x0200083B RID: 2107
		public struct IconIDs
		{
			// Token: 0x0400CF19 RID: 53017
			public string Name;

			// Token: 0x0400CF1A RID: 53018
			public Bitmap Icon;
		}

		// Token: 0x0200083C RID: 2108
		public struct ForceDenyLink
		{
			// Token: 0x0400CF1B RID: 53019
			public bool ForceDeny;

			// Token: 0x0400CF1C RID: 53020
			public VU_ID ID_one;

			// Token: 0x0400CF1D RID: 53021
			public VU_ID ID_two;
		}

		// Token: 0x0200083D RID: 2109
		public struct TileArea
		{
			// Token: 0x0400CF1E RID: 53022
			public int AreaType;

			// Token: 0x0400CF1F RID: 53023
			public float Radius;

			// Token: 0x0400CF20 RID: 53024
			public float CenterX;

			// Token: 0x0400CF21 RID: 53025
			public float CenterY;
		}

		// Token: 0x0200083E RID: 2110
		public struct TilePath
		{
			// Token: 0x0400CF22 RID: 53026
			public byte PathType;

			// Token: 0x0400CF23 RID: 53027
			public float Width;

			// Token: 0x0400CF24 RID: 53028
			public float StartX;

			// Token: 0x0400CF25 RID: 53029
			public float StartY;

			// Token: 0x0400CF26 RID: 53030
			public float EndX;

			// Token: 0x0400CF27 RID: 53031
			public float EndY;
		}

		// Token: 0x0200083F RID: 2111
		public struct FLtRad
		{
			// Token: 0x0400CF28 RID: 53032
			public string Callsign;

			// Token: 0x0400CF29 RID: 53033
			public int CallNr;

			// Token: 0x0400CF2A RID: 53034
			public string Uhf;

			// Token: 0x0400CF2B RID: 53035
			public string Vhf;
		}

		// Token: 0x02000840 RID: 2112
		public struct COPYDATASTRUCT
		{
			// Token: 0x0400CF2C RID: 53036
			public IntPtr dwData;

			// Token: 0x0400CF2D RID: 53037
			public int cbData;

			// Token: 0x0400CF2E RID: 53038
			public IntPtr lpData;
		}

		// Token: 0x02000841 RID: 2113
		public enum Change
		{
			// Token: 0x0400CF30 RID: 53040
			BatLocation,
			// Token: 0x0400CF31 RID: 53041
			BatType,
			// Token: 0x0400CF32 RID: 53042
			BriLocation,
			// Token: 0x0400CF33 RID: 53043
			BriType,
			// Token: 0x0400CF34 RID: 53044
			TfLocation,
			// Token: 0x0400CF35 RID: 53045
			TfType
		}

		// Token: 0x02000842 RID: 2114
		public struct ConvAc
		{
			// Token: 0x0400CF36 RID: 53046
			public int OldId;

			// Token: 0x0400CF37 RID: 53047
			public string OldName;

			// Token: 0x0400CF38 RID: 53048
			public int NewID;

			// Token: 0x0400CF39 RID: 53049
			public string NewName;

			// Token: 0x0400CF3A RID: 53050
			public int Entity;
		}

		// Token: 0x02000843 RID: 2115
		public struct ConvObj
		{
			// Token: 0x0400CF3B RID: 53051
			public int OldEntity;

			// Token: 0x0400CF3C RID: 53052
			public int OldId;

			// Token: 0x0400CF3D RID: 53053
			public string OldName;

			// Token: 0x0400CF3E RID: 53054
			public int NewEntity;

			// Token: 0x0400CF3F RID: 53055
			public int NewID;

			// Token: 0x0400CF40 RID: 53056
			public string NewName;
		}

		// Token: 0x02000844 RID: 2116
		public struct ConvWpn
		{
			// Token: 0x0400CF41 RID: 53057
			public int AcId;

			// Token: 0x0400CF42 RID: 53058
			public int Hpt;

			// Token: 0x0400CF43 RID: 53059
			public int OldId;

			// Token: 0x0400CF44 RID: 53060
			public int NewId;

			// Token: 0x0400CF45 RID: 53061
			public string OldName;

			// Token: 0x0400CF46 RID: 53062
			public string NewName;
		}

		// Token: 0x02000845 RID: 2117
		public enum FalconType
		{
			// Token: 0x0400CF48 RID: 53064
			BMS,
			// Token: 0x0400CF49 RID: 53065
			AF,
			// Token: 0x0400CF4A RID: 53066
			FreeFalcon
		}

		// Token: 0x02000846 RID: 2118
		public enum RelType
		{
			// Token: 0x0400CF4C RID: 53068
			NoRelations,
			// Token: 0x0400CF4D RID: 53069
			Allied,
			// Token: 0x0400CF4E RID: 53070
			Friendly,
			// Token: 0x0400CF4F RID: 53071
			Neutral,
			// Token: 0x0400CF50 RID: 53072
			Hostile,
			// Token: 0x0400CF51 RID: 53073
			War
		}

		// Token: 0x02000847 RID: 2119
		public enum teamColor
		{
			// Token: 0x0400CF53 RID: 53075
			White,
			// Token: 0x0400CF54 RID: 53076
			Green,
			// Token: 0x0400CF55 RID: 53077
			Blue,
			// Token: 0x0400CF56 RID: 53078
			Brown,
			// Token: 0x0400CF57 RID: 53079
			Orange,
			// Token: 0x0400CF58 RID: 53080
			Yellow,
			// Token: 0x0400CF59 RID: 53081
			Red,
			// Token: 0x0400CF5A RID: 53082
			Gray
		}

		// Token: 0x02000848 RID: 2120
		public struct strucHover
		{
			// Token: 0x0400CF5B RID: 53083
			public VU_ID ID;

			// Token: 0x0400CF5C RID: 53084
			public int Nr;

			// Token: 0x0400CF5D RID: 53085
			public string MouseToObj;

			// Token: 0x0400CF5E RID: 53086
			public string UnitType;

			// Token: 0x0400CF5F RID: 53087
			public string Vehicle;

			// Token: 0x0400CF60 RID: 53088
			public int Code;

			// Token: 0x0400CF61 RID: 53089
			public int CampId;

			// Token: 0x0400CF62 RID: 53090
			public string Orders;

			// Token: 0x0400CF63 RID: 53091
			public string aObjName;

			// Token: 0x0400CF64 RID: 53092
			public int TextColor;
		}

		// Token: 0x02000849 RID: 2121
		public enum CoverType
		{
			// Token: 0x0400CF66 RID: 53094
			Water,
			// Token: 0x0400CF67 RID: 53095
			Bog,
			// Token: 0x0400CF68 RID: 53096
			Barren,
			// Token: 0x0400CF69 RID: 53097
			Plain,
			// Token: 0x0400CF6A RID: 53098
			Brush,
			// Token: 0x0400CF6B RID: 53099
			LightForest,
			// Token: 0x0400CF6C RID: 53100
			HeavyForest,
			// Token: 0x0400CF6D RID: 53101
			Urban
		}

		// Token: 0x0200084A RID: 2122
		public enum CountryListEnum
		{
			// Token: 0x0400CF6F RID: 53103
			COUN_NONE,
			// Token: 0x0400CF70 RID: 53104
			COUN_US,
			// Token: 0x0400CF71 RID: 53105
			COUN_SOUTH_KOREA,
			// Token: 0x0400CF72 RID: 53106
			COUN_JAPAN,
			// Token: 0x0400CF73 RID: 53107
			COUN_RUSSIA,
			// Token: 0x0400CF74 RID: 53108
			COUN_CHINA,
			// Token: 0x0400CF75 RID: 53109
			COUN_NORTH_KOREA,
			// Token: 0x0400CF76 RID: 53110
			COUN_GORN
		}

		// Token: 0x0200084B RID: 2123
		public enum TeamFlagEnum
		{
			// Token: 0x0400CF78 RID: 53112
			TEAM_ACTIVE = 1,
			// Token: 0x0400CF79 RID: 53113
			TEAM_HASSATS,
			// Token: 0x0400CF7A RID: 53114
			TEAM_UPDATED = 4,
			// Token: 0x0400CF7B RID: 53115
			TEAM_PLAYERPRIO = 8,
			// Token: 0x0400CF7C RID: 53116
			TEAM_MEMBER_HASSATS = 16
		}

		// Token: 0x0200084C RID: 2124
		public enum TeamDataEnum
		{
			// Token: 0x0400CF7E RID: 53118
			TEAM_NEUTRAL,
			// Token: 0x0400CF7F RID: 53119
			TEAM_1,
			// Token: 0x0400CF80 RID: 53120
			TEAM_2,
			// Token: 0x0400CF81 RID: 53121
			TEAM_3,
			// Token: 0x0400CF82 RID: 53122
			TEAM_4,
			// Token: 0x0400CF83 RID: 53123
			TEAM_5,
			// Token: 0x0400CF84 RID: 53124
			TEAM_6,
			// Token: 0x0400CF85 RID: 53125
			TEAM_7
		}

		// Token: 0x0200084D RID: 2125
		[Serializable]
		public struct TeamOcc
		{
			// Token: 0x0400CF86 RID: 53126
			public int X;

			// Token: 0x0400CF87 RID: 53127
			public int Y;

			// Token: 0x0400CF88 RID: 53128
			public int Owner;
		}

		// Token: 0x0200084E RID: 2126
		public struct TeamAirDef
		{
			// Token: 0x0400CF89 RID: 53129
			public MyCamp.PPTs[] PPT;
		}

		// Token: 0x0200084F RID: 2127
		public struct PPTini
		{
			// Token: 0x0400CF8A RID: 53130
			public string Name;

			// Token: 0x0400CF8B RID: 53131
			public double Range;

			// Token: 0x0400CF8C RID: 53132
			public string Code;
		}

		// Token: 0x02000850 RID: 2128
		public struct PPTs
		{
			// Token: 0x0400CF8D RID: 53133
			public string Name;

			// Token: 0x0400CF8E RID: 53134
			public int CampId;

			// Token: 0x0400CF8F RID: 53135
			public float FalconX;

			// Token: 0x0400CF90 RID: 53136
			public float FalconY;

			// Token: 0x0400CF91 RID: 53137
			public float FalconRNG;

			// Token: 0x0400CF92 RID: 53138
			public string Code;

			// Token: 0x0400CF93 RID: 53139
			public int SamOrAAA;
		}

		// Token: 0x02000851 RID: 2129
		public struct Stations
		{
			// Token: 0x0400CF94 RID: 53140
			public short CampId;

			// Token: 0x0400CF95 RID: 53141
			public short TCN_Channel;

			// Token: 0x0400CF96 RID: 53142
			public string TCN_Band;

			// Token: 0x0400CF97 RID: 53143
			public short TCN_Callsign;

			// Token: 0x0400CF98 RID: 53144
			public short TCN_Range;

			// Token: 0x0400CF99 RID: 53145
			public short TCN_Type;

			// Token: 0x0400CF9A RID: 53146
			public int UHF;

			// Token: 0x0400CF9B RID: 53147
			public int VHF;

			// Token: 0x0400CF9C RID: 53148
			public int ILS_1;

			// Token: 0x0400CF9D RID: 53149
			public int ILS_2;

			// Token: 0x0400CF9E RID: 53150
			public int ILS_3;

			// Token: 0x0400CF9F RID: 53151
			public int ILS_4;

			// Token: 0x0400CFA0 RID: 53152
			public string Comment1;

			// Token: 0x0400CFA1 RID: 53153
			public string Comment2;

			// Token: 0x0400CFA2 RID: 53154
			public int OpsUHF;

			// Token: 0x0400CFA3 RID: 53155
			public int GroundUHF;

			// Token: 0x0400CFA4 RID: 53156
			public int ApproachUHF;

			// Token: 0x0400CFA5 RID: 53157
			public int LsoUHF;

			// Token: 0x0400CFA6 RID: 53158
			public int ATIS_freq_VHF;

			// Token: 0x0400CFA7 RID: 53159
			public int towerFrag;

			// Token: 0x0400CFA8 RID: 53160
			public int groundFrag;

			// Token: 0x0400CFA9 RID: 53161
			public int approachFrag;

			// Token: 0x0400CFAA RID: 53162
			public int atisFrag;
		}

		// Token: 0x02000852 RID: 2130
		public struct VehToPptIni
		{
			// Token: 0x0400CFAB RID: 53163
			public string VehName;

			// Token: 0x0400CFAC RID: 53164
			public string PptName;
		}

		// Token: 0x02000853 RID: 2131
		public struct MsaData
		{
			// Token: 0x0400CFAD RID: 53165
			public bool MsaOn;

			// Token: 0x0400CFAE RID: 53166
			public bool MsaExtraElv;

			// Token: 0x0400CFAF RID: 53167
			public string Bcn;

			// Token: 0x0400CFB0 RID: 53168
			public bool Line1_On;

			// Token: 0x0400CFB1 RID: 53169
			public bool Line2_On;

			// Token: 0x0400CFB2 RID: 53170
			public bool Line3_On;

			// Token: 0x0400CFB3 RID: 53171
			public bool Line4_On;

			// Token: 0x0400CFB4 RID: 53172
			public bool Line5_On;

			// Token: 0x0400CFB5 RID: 53173
			public bool Line6_On;

			// Token: 0x0400CFB6 RID: 53174
			public int Line1_brg;

			// Token: 0x0400CFB7 RID: 53175
			public int Line2_brg;

			// Token: 0x0400CFB8 RID: 53176
			public int Line3_brg;

			// Token: 0x0400CFB9 RID: 53177
			public int Line4_brg;

			// Token: 0x0400CFBA RID: 53178
			public int Line5_brg;

			// Token: 0x0400CFBB RID: 53179
			public int Line6_brg;

			// Token: 0x0400CFBC RID: 53180
			public int SectionRng_1;

			// Token: 0x0400CFBD RID: 53181
			public int SectionRng_2;

			// Token: 0x0400CFBE RID: 53182
			public int SectionRng_3;

			// Token: 0x0400CFBF RID: 53183
			public int SectionRng_4;

			// Token: 0x0400CFC0 RID: 53184
			public int SectionRng_5;

			// Token: 0x0400CFC1 RID: 53185
			public int SectionRng_6;

			// Token: 0x0400CFC2 RID: 53186
			public float ObjFeetX;

			// Token: 0x0400CFC3 RID: 53187
			public float ObjFeetY;

			// Token: 0x0400CFC4 RID: 53188
			public MyCamp.MsaPie[] Pie;
		}

		// Token: 0x02000854 RID: 2132
		public struct MsaPie
		{
			// Token: 0x0400CFC5 RID: 53189
			public float X;

			// Token: 0x0400CFC6 RID: 53190
			public float Y;

			// Token: 0x0400CFC7 RID: 53191
			public float Elv;

			// Token: 0x0400CFC8 RID: 53192
			public bool Building;
		}

		// Token: 0x02000855 RID: 2133
		public struct ROOT
		{
			// Token: 0x0400CFC9 RID: 53193
			public int vPtr;

			// Token: 0x0400CFCA RID: 53194
			public int nV;

			// Token: 0x0400CFCB RID: 53195
			public int Unk;

			// Token: 0x0400CFCC RID: 53196
			public int uPtr;

			// Token: 0x0400CFCD RID: 53197
			public int nPtr;

			// Token: 0x0400CFCE RID: 53198
			public int nNorm;

			// Token: 0x0400CFCF RID: 53199
			public int pChild;

			// Token: 0x0400CFD0 RID: 53200
			public int tPtr;

			// Token: 0x0400CFD1 RID: 53201
			public int nText;

			// Token: 0x0400CFD2 RID: 53202
			public int Slot;
		}

		// Token: 0x02000856 RID: 2134
		public struct Tactics
		{
			// Token: 0x0400CFD3 RID: 53203
			public short AirTactics;

			// Token: 0x0400CFD4 RID: 53204
			public short GroundTactics;

			// Token: 0x0400CFD5 RID: 53205
			public short NavalTactics;

			// Token: 0x0400CFD6 RID: 53206
			public MyCamp.Tactic NoPlan;

			// Token: 0x0400CFD7 RID: 53207
			public MyCamp.Tactic[] AAtactics;

			// Token: 0x0400CFD8 RID: 53208
			public MyCamp.Tactic[] AGtactics;

			// Token: 0x0400CFD9 RID: 53209
			public MyCamp.Tactic[] NAVtactics;
		}

		// Token: 0x02000857 RID: 2135
		public struct Tactic
		{
			// Token: 0x0400CFDA RID: 53210
			public short ID;

			// Token: 0x0400CFDB RID: 53211
			public char[] Name;

			// Token: 0x0400CFDC RID: 53212
			public byte team;

			// Token: 0x0400CFDD RID: 53213
			public byte domainType;

			// Token: 0x0400CFDE RID: 53214
			public byte unitType;

			// Token: 0x0400CFDF RID: 53215
			public short minRangeToDest;

			// Token: 0x0400CFE0 RID: 53216
			public short maxRangeToDest;

			// Token: 0x0400CFE1 RID: 53217
			public short distToFront;

			// Token: 0x0400CFE2 RID: 53218
			public byte[] actionList;

			// Token: 0x0400CFE3 RID: 53219
			public byte broken;

			// Token: 0x0400CFE4 RID: 53220
			public byte engaged;

			// Token: 0x0400CFE5 RID: 53221
			public byte combat;

			// Token: 0x0400CFE6 RID: 53222
			public byte losses;

			// Token: 0x0400CFE7 RID: 53223
			public byte retreating;

			// Token: 0x0400CFE8 RID: 53224
			public byte owned;

			// Token: 0x0400CFE9 RID: 53225
			public byte airborne;

			// Token: 0x0400CFEA RID: 53226
			public byte marine;

			// Token: 0x0400CFEB RID: 53227
			public byte minOdds;

			// Token: 0x0400CFEC RID: 53228
			public byte role;

			// Token: 0x0400CFED RID: 53229
			public byte fuel;

			// Token: 0x0400CFEE RID: 53230
			public byte weapons;

			// Token: 0x0400CFEF RID: 53231
			public byte priority;

			// Token: 0x0400CFF0 RID: 53232
			public byte formation;

			// Token: 0x0400CFF1 RID: 53233
			public byte special;
		}

		// Token: 0x02000858 RID: 2136
		public struct Theaters
		{
			// Token: 0x0400CFF2 RID: 53234
			public string Name;

			// Token: 0x0400CFF3 RID: 53235
			public string desc;

			// Token: 0x0400CFF4 RID: 53236
			public string campaigndir;

			// Token: 0x0400CFF5 RID: 53237
			public string terraindir;

			// Token: 0x0400CFF6 RID: 53238
			public string artdir;

			// Token: 0x0400CFF7 RID: 53239
			public string moviedir;

			// Token: 0x0400CFF8 RID: 53240
			public string uisoundsdir;

			// Token: 0x0400CFF9 RID: 53241
			public string objectdir;

			// Token: 0x0400CFFA RID: 53242
			public string Thrddatadir;

			// Token: 0x0400CFFB RID: 53243
			public string misctexdir;

			// Token: 0x0400CFFC RID: 53244
			public string bitmap;

			// Token: 0x0400CFFD RID: 53245
			public string sounddir;

			// Token: 0x0400CFFE RID: 53246
			public string tacrefdir;

			// Token: 0x0400CFFF RID: 53247
			public string splashdir;

			// Token: 0x0400D000 RID: 53248
			public string cockpitdir;

			// Token: 0x0400D001 RID: 53249
			public string simdatadir;

			// Token: 0x0400D002 RID: 53250
			public string subtitlesdir;

			// Token: 0x0400D003 RID: 53251
			public string tileset;
		}
	}
}
