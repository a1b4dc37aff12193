/*
 * Declares the enums and plain data structs that the rest of MyCamp passes around, and builds the
 * division table from the unit tables. BuildDivisionData is the entry point. It walks UnitTable
 * and keeps units whose unit_flags carry bit 0x20. Through AddDiv it groups their brigade or
 * battalion records by division number and owner. UpdateDivisionStats then fills in each
 * division's averaged position and its type. GetSType, GetDivisionType and isParent are the
 * lookups used along the way, and all of them read the shared UnitTable, BrigadeTable,
 * BattalionTable and classTableEntries, which must already be loaded.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Remoting;
using System.Windows.Forms;
using BMSUtils;
using static BMSUtils.F4Structs;

namespace IxleVik.SolbeRio;

public partial class MyCamp
{
    /// <summary>
    /// Values run from 0 to 15 in declaration order, so each name's number is its position;
    /// inserting or reordering members changes the number every later name maps to.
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
    /// Fields are declared in the order of the Win32 COPYDATASTRUCT (dwData, cbData, lpData), and a
    /// C# struct defaults to sequential layout, so marshalling depends on keeping this order; nint
    /// makes the two pointer-sized fields 4 or 8 bytes to match the process.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public nint dwData;
        public int cbData;
        public nint lpData;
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

    /// <summary>
    /// Bit mask: each option has its own power-of-two bit, so options combine with bitwise OR, e.g.
    /// Terrain | Roads | Airports = 0x1 + 0x10 + 0x80 = 0x91. There is no Flags attribute, so
    /// ToString on a combination prints the number, 145, rather than the member names.
    /// </summary>
    public enum ChartOpt
    {
        Terrain = 1,
        Lines = 2,
        Urban = 4,
        River = 8,
        Roads = 0x10,
        Highway = 0x20,
        Forest = 0x40,
        Airports = 0x80,
        Navaids = 0x100,
        Range = 0x200,
        Legend = 0x400,
        HighElv = 0x800,
        Obstacle = 0x1000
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

    public struct DdsEntities
    {
        public int Nr;

        public int Parent;

        public int Lod;
    }

    /// <summary>
    /// Water has no explicit value, so it takes the integer after Elv = 1, which is 2; every member
    /// therefore has a distinct bit and the set combines as a mask, e.g. Elv | Water | Grid = 0x1 +
    /// 0x2 + 0x400 = 0x403.
    /// </summary>
    public enum DrawOptions
    {
        Elv = 1,
        Water,
        Urban = 4,
        Forest = 8,
        LightForest = 0x10,
        Lines = 0x20,
        LinesOnly = 0x40,
        Transparent = 0x80,
        Roads = 0x100,
        Highway = 0x200,
        Grid = 0x400,
        GridFine = 0x800,
        GridNr = 0x1000,
        OverWrite = 0x2000
    }

    /// <summary>
    /// The struct holds sixteen numbered heights, sixteen numbered colours, sixteen urban shades,
    /// and single colours for urban areas, rivers, water, roads, highways and forest. Because it is
    /// a value type, assigning it copies every field, so edits made to a copy do not reach the
    /// original.
    /// </summary>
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

    public struct FLtRad
    {
        public string Callsign;

        public int CallNr;

        public string Uhf;

        public string Vhf;
    }

    public enum FalconType
    {
        BMS,
        AF,
        FreeFalcon
    }

    public struct ForceDenyLink
    {
        public bool ForceDeny;

        public VU_ID ID_one;

        public VU_ID ID_two;
    }

    public struct IconIDs
    {
        public string Name;

        public Bitmap Icon;
    }

    public struct IdList
    {
        public int Id_num;

        public int Id_creator;

        public string Type;
    }

    public struct ImageId
    {
        public string Name;

        public int ID;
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

    public struct LodEntities
    {
        public int Nr;

        public int[] TextSet;
    }

    public enum MapMode
    {
        Normal,
        CurrentOwner
    }

    /// <summary>
    /// Six numbered lines each carry an on switch, a bearing and a section range. Pie is an array,
    /// so it stays null until something assigns it, because struct fields start at their defaults.
    /// </summary>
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

        public MsaPie[] Pie;
    }

    public struct MsaPie
    {
        public float X;

        public float Y;

        public float Elv;

        public bool Building;
    }

    public struct MyData
    {
        public int ocdCtIdx;

        public float posX;

        public float posY;

        public float posZ;

        public float heading;

        public int campId;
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

    public struct Parents
    {
        public int NrLods;

        public LodEntities[] Lods;
    }

    public struct Patch
    {
        public string pName;

        public int ID;
    }

    /// <summary>
    /// Values are explicit and not contiguous: 2, 10, 12 and 255. The largest is 255, so every
    /// value fits the byte field TilePath.PathType.
    /// </summary>
    public enum PathType
    {
        River = 2,
        Road = 0xA,
        Bridge = 0xC,
        RailRoad = 0xFF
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

    public enum RelType
    {
        NoRelations,
        Allied,
        Friendly,
        Neutral,
        Hostile,
        War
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

    /// <summary>
    /// Name and actionList are arrays, so copying a Tactic copies only the references; both copies
    /// then share the same char and byte buffers.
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

    public struct Tactics
    {
        public short AirTactics;

        public short GroundTactics;

        public short NavalTactics;

        public Tactic NoPlan;

        public Tactic[] AAtactics;

        public Tactic[] AGtactics;

        public Tactic[] NAVtactics;
    }

    public struct TeamAirDef
    {
        public PPTs[] PPT;
    }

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

    /// <summary>
    /// TEAM_HASSATS has no explicit value and becomes 2, filling the bit between 1 and 4. The five
    /// members therefore use bits 0 to 4 and combine as a mask, e.g. TEAM_ACTIVE | TEAM_UPDATED =
    /// 5.
    /// </summary>
    public enum TeamFlagEnum
    {
        TEAM_ACTIVE = 1,
        TEAM_HASSATS,
        TEAM_UPDATED = 4,
        TEAM_PLAYERPRIO = 8,
        TEAM_MEMBER_HASSATS = 0x10
    }

    public struct TeamOcc
    {
        public int X;

        public int Y;

        public int Owner;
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

        public Tile[] Tiles;
    }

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

    public struct Tile
    {
        public int tileNr;

        public string tName;

        public int Areas;

        public int Paths;

        public TileArea[] TileAreas;

        public TilePath[] TilePaths;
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

    public struct UnitErrors
    {
        public int UnitNr;

        public string ErrorMsg;
    }

    public struct Units_irc
    {
        public string Name;

        public string Text;
    }

    public struct VehToPptIni
    {
        public string VehName;

        public string PptName;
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

    /// <summary>
    /// Rebuilds DivisionTable from scratch. It is emptied first, so calling this again does not
    /// duplicate elements. For each parent unit, the unit's id is tried both as a brigade and as a
    /// battalion, and a record whose division is 0 joins no division. Example: a parent unit found
    /// as a brigade with division 12 and owner 2 is added to the entry keyed (12, 2).
    /// </summary>
    public void BuildDivisionData()
    {
        Array.Resize(ref DivisionTable, 0);
        // On an empty UnitTable this bound is -1, so the loop body never runs and DivisionTable
        // stays empty.
        int lastUnit = checked(UnitTable.Length - 1);
        for (int i = 0; i <= lastUnit; i = checked(i + 1))
        {
            if (!isParent(i))
            {
                continue;
            }

            int brigadeNr = GetBrigadeNr(UnitTable[i].id);
            int battalionNr = GetBattalionNr(UnitTable[i].id);
            // A lookup result of -1 is treated as not found, and that branch is skipped; a unit
            // can match both tables and then feeds two records.
            if (brigadeNr != -1)
            {
                int brigadeDivision = BrigadeTable[brigadeNr].division;
                if (brigadeDivision != 0)
                {
                    AddDiv(brigadeDivision, BrigadeTable[brigadeNr].owner, BrigadeTable[brigadeNr].id);
                }
            }

            if (battalionNr != -1)
            {
                int battalionDivision = BattalionTable[battalionNr].division;
                if (battalionDivision != 0)
                {
                    AddDiv(battalionDivision, BattalionTable[battalionNr].owner, BattalionTable[battalionNr].id);
                }
            }
        }

        // Stats run only after every unit has been grouped, because the averaged position and the
        // type depend on each division's full element list.
        UpdateDivisionStats();
    }

    /// <summary>
    /// Divisions are keyed by both number and owning team, so the same division number under two
    /// teams produces two entries. When a match exists, the ID is appended to its element array;
    /// otherwise a new entry with one element is appended to DivisionTable. The loop does not stop
    /// at the first match, so every matching entry receives the ID.
    /// </summary>
    private void AddDiv(int Div, int Team, VU_ID ID)
    {
        bool found = false;
        // A null table becomes an empty array, so the length-based loop below can run without a
        // null check.
        if (DivisionTable is null)
        {
            Array.Resize(ref DivisionTable, 0);
        }

        int lastDivision = checked(DivisionTable.Length - 1);
        for (int i = 0; i <= lastDivision; i = checked(i + 1))
        {
            // The non-short-circuit & evaluates both comparisons; for two bools it gives the same
            // result as &&.
            if (DivisionTable[i].nid == Div & DivisionTable[i].owner == Team)
            {
                Division division = DivisionTable[i];
                // The checked byte conversion throws OverflowException once the count would pass
                // 255.
                division.elements = checked((byte)(division.elements + 1));
                // The element array is resized to the new count, and the ID goes into the last
                // slot, index count - 1.
                Array.Resize(ref DivisionTable[i].element, DivisionTable[i].elements);
                DivisionTable[i].element[checked(DivisionTable[i].elements - 1)] = ID;
                found = true;
            }
        }

        if (found)
        {
            return;
        }

        // Grows the table by one and fills the new last slot. The checked short casts throw if the
        // division number or team is outside -32768..32767.
        Array.Resize(ref DivisionTable, checked(DivisionTable.Length + 1));
        int newIndex = checked(DivisionTable.Length - 1);
        DivisionTable[newIndex] = new Division();
        DivisionTable[newIndex].nid = checked((short)Div);
        DivisionTable[newIndex].owner = checked((short)Team);
        DivisionTable[newIndex].elements = 1;
        Array.Resize(ref DivisionTable[newIndex].element, DivisionTable[newIndex].elements);
        DivisionTable[checked(DivisionTable.Length - 1)].element[0] = ID;
    }

    /// <summary>
    /// For each division, averages x and y over those elements that GetUnitNrinUnitTable resolves;
    /// ids that return -1 are left out of both the sum and the count. Example: elements at x 10 and
    /// 13 sum to 23, and 23 / 2 = 11.5. Math.Round's default round-half-to-even turns that into 12.
    /// </summary>
    private void UpdateDivisionStats()
    {
        byte[] sTypes = new byte[0];
        int lastDivision = checked(DivisionTable.Length - 1);
        for (int i = 0; i <= lastDivision; i = checked(i + 1))
        {
            Array.Resize(ref sTypes, 0);
            int sumX = 0;
            int sumY = 0;
            int found = 0;
            // Every entry built by AddDiv has a non-null element array with at least one ID, which
            // this bound relies on.
            int lastElement = checked(DivisionTable[i].element.Length - 1);
            for (int j = 0; j <= lastElement; j = checked(j + 1))
            {
                int unitNr = GetUnitNrinUnitTable(DivisionTable[i].element[j]);
                if (unitNr != -1)
                {
                    int x = UnitTable[unitNr].x;
                    int y = UnitTable[unitNr].y;
                    sumX = checked(sumX + x);
                    sumY = checked(sumY + y);
                    found = checked(found + 1);
                    // Class table indices are entityType - 100, so an entityType of 100 maps to
                    // entry 0.
                    int sType = GetSType(checked(UnitTable[unitNr].entityType - 100));
                    if (sType >= 0 & sType <= 255)
                    {
                        Array.Resize(ref sTypes, checked(j + 1));
                        sTypes[j] = checked((byte)sType);
                    }
                }
            }

            // Math.Max(found, 1) prevents division by zero, so a division with no resolvable
            // elements gets position 0, 0.
            sumX = checked((int)Math.Round((double)sumX / (double)Math.Max(found, 1)));
            sumY = checked((int)Math.Round((double)sumY / (double)Math.Max(found, 1)));
            // The checked casts to short throw if an average falls outside -32768..32767.
            DivisionTable[i].x = checked((short)sumX);
            DivisionTable[i].y = checked((short)sumY);
            // The type is recomputed from the battalion and brigade tables, not from the element
            // list built above.
            DivisionTable[i].type = GetDivisionType(DivisionTable[i].nid);
        }
    }

    /// <summary>
    /// Returns byte 3 of the class entry's classInfo_, or -1 when CT lies outside
    /// classTableEntries; callers pass entityType - 100.
    /// </summary>
    private int GetSType(int CT)
    {
        int result = -1;
        if (CT >= 0 & CT < classTableEntries.Length)
        {
            result = classTableEntries[CT].vuClassData.classInfo_[3];
        }

        return result;
    }

    /// <summary>
    /// Collects classInfo_[3] of every battalion and brigade whose division equals div and whose
    /// unit record is a parent, then returns the smallest. Each match grows the list before its
    /// class index is checked, so a record with an out-of-range class index contributes the default
    /// 0. Example: collected values 5, 3 and 7 give 3, and no matches give 0.
    /// </summary>
    public byte GetDivisionType(int div)
    {
        int[] types = new int[0];
        int lastBattalion = checked(BattalionTable.Length - 1);
        byte result;
        for (int i = 0; i <= lastBattalion; i = checked(i + 1))
        {
            int battalionUnitNr = GetUnitNrinUnitTable(BattalionTable[i].id);
            // isParent(-1) is false, so a battalion whose id is absent from UnitTable is excluded.
            if (BattalionTable[i].division == div && isParent(battalionUnitNr))
            {
                Array.Resize(ref types, checked(types.Length + 1));
                int battalionClassIndex = checked(BattalionTable[i].entityType - 100);
                if (battalionClassIndex >= 0 && battalionClassIndex < classTableEntries.Length)
                {
                    types[checked(types.Length - 1)] = classTableEntries[battalionClassIndex].vuClassData.classInfo_[3];
                }
            }
        }

        int lastBrigade = checked(BrigadeTable.Length - 1);
        for (int j = 0; j <= lastBrigade; j = checked(j + 1))
        {
            // Brigades are scanned after battalions into the same list, so on equal values the
            // earlier battalion index wins, because only a strictly smaller value replaces the
            // current one.
            int brigadeUnitNr = GetUnitNrinUnitTable(BrigadeTable[j].id);
            if (BrigadeTable[j].division == div && isParent(brigadeUnitNr))
            {
                Array.Resize(ref types, checked(types.Length + 1));
                int brigadeClassIndex = checked(BrigadeTable[j].entityType - 100);
                if (brigadeClassIndex >= 0 && brigadeClassIndex < classTableEntries.Length)
                {
                    types[checked(types.Length - 1)] = classTableEntries[brigadeClassIndex].vuClassData.classInfo_[3];
                }
            }
        }

        // Starting at 100 means only values below 100 can be chosen. If none is below 100,
        // minIndex stays 0 and the first collected value is returned.
        int minType = 100;
        int lastType = checked(types.Length - 1);
        int minIndex = 0;
        for (int k = 0; k <= lastType; k = checked(k + 1))
        {
            if (types[k] < minType)
            {
                minType = types[k];
                minIndex = k;
            }
        }

        if (types.Length != 0)
        {
            // The checked byte cast throws OverflowException if the chosen value is negative or
            // above 255.
            result = checked((byte)types[minIndex]);
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// -1 is the not-found index from the lookups and yields false without touching UnitTable; any
    /// other value must be a valid index. Otherwise the result is true exactly when bit 0x20 (value
    /// 32) of unit_flags is set, e.g. flags 0x21 give true and 0x01 give false.
    /// </summary>
    private bool isParent(int Unr)
    {
        bool parent = false;
        bool result;
        if (Unr == -1)
        {
            result = false;
        }
        else
        {
            if ((UnitTable[Unr].unit_flags & 0x20) != 0)
            {
                parent = true;
            }

            result = parent;
        }

        return result;
    }
}
