namespace BMSUtils
{
    // the records of a campaign save (.cam/.tac/.trn) and of its embedded files
    public partial class F4Structs
    {
        // the campaign header (.CMP), as MyCamp.ReadCampaign fills it
        public struct CampaignClassDataType
        {
            public uint CurrentTime;
            public uint StartTime;
            public uint TimeLimit;
            public int TE_VictoryPoints;
            public int TE_Type;
            public int TE_number_teams;
            public int[] TE_number_aircraft;
            public int[] TE_number_f16s;
            public int TE_team;
            public int[] TE_team_pts;
            public int TE_flags;
            public uint LastMajorEvent;
            public uint LastResupply;
            public uint LastRepair;
            public uint LastReinforcement;
            public short TimeStamp;
            public short Group;
            public short GroundRatio;
            public short AirRatio;
            public short AirDefenseRatio;
            public short NavalRatio;
            public short Brief;
            public short TheaterSizeX;
            public short TheaterSizeY;
            public byte CurrentDay;
            public byte ActiveTeam;
            public byte DayZero;
            public byte EndgameResult;
            public byte Situation;
            public byte EnemyAirExp;
            public byte EnemyADExp;
            public byte BullseyeName;
            public short BullseyeX;
            public short BullseyeY;
            public string TheaterName;
            public string Scenario;
            public string SaveFile;
            public string UIName;
            public VU_ID PlayerSquadronID;
            public short NumRecentEventEntries;
            public EventNode[] RecentEventEntries;
            public short NumPriorityEventEntries;
            public EventNode[] PriorityEventEntries;
            public ushort CampMapSize;
            public byte[] CampMap;
            public short LastIndexNum;
            public short NumAvailableSquadrons;
            public SquadInfo[] SquadInfo;
            public byte Tempo;
            public uint CreatorIP;
            public uint CreationTime;
            public uint CreationRand;
        }

        // a squadron as the campaign header lists it (from version 102 on: an 80-char airbaseName, flags, campId, texSet, squadronName)
        public struct SquadInfo
        {
            public float X;
            public float Y;
            public VU_ID id;
            public short descriptionIndex;
            public short nameId;
            public short airbaseIcon;
            public short squadronPath;
            public byte specialty;
            public byte currentStrength;
            public byte country;
            public char[] airbaseName;
            public byte padding;
            public int flags;
            public short campId;
            public short texSet;
            public char[] squadronName;
        }

        // a recent or priority event of the campaign header
        public struct EventNode
        {
            public short x;
            public short y;
            public uint time;
            public byte flags;
            public byte Team;
            public int EventTextSkip;
            public int UiEventNode;
            public ushort eventTextSize;
            public string eventText;
        }

        // the name, motto, flag and colour the campaign header gives each of the 8 teams
        public struct TeamBasicInfo
        {
            public byte teamFlag;
            public byte teamColor;
            public string teamName;
            public string teamMotto;
        }

        // an entry of a save's directory of embedded files
        public struct EmbeddedFileInfo
        {
            public string fileName;
            public string Ext;
            public uint FileOffset;
            public uint FileSizeBytes;
        }

        // an event of the trigger file that has happened (.EVT)
        public struct CampEvent
        {
            public short id;
            public short flags;
        }

        // a primary objective (.POL); priority is indexed by team, set for the teams of the file's team mask
        public struct PrimaryObjective
        {
            public VU_ID id;
            public short[] priority;
        }

        // a persistent object such as a crater (.PST); unionData holds an id or a time stamp, as flags say
        public struct PersistantObject
        {
            public float x;
            public float y;
            public VU_ID unionData;
            public byte index;
            public short visType;
            public short flags;
        }

        // a position in the sim world, in feet (x north, y east)
        public struct SimPosition
        {
            public double x;
            public double y;
            public double z;
        }
    }
}
