/*
 * Turns a campaign's binary data into MyCamp's tables. ReadCampaign walks the uncompressed
 * campaign block with one running offset, reading fixed-width fields through BitConverter and
 * Buffer.GetByte. ReadEvt, ReadPolitical and ReadPst take the arrays exposed by EvtFile, PolFile
 * and PstFile through late binding and append them to EventsTable, PoliticalTable and
 * PersistantTable, using EvtNR, PolNR and PstNR as running counts. ReadObjectives reads a file
 * that holds a table of contents and passes each .OBJ entry's bytes to ReadObjFile.
 * RebuildPowerStationList then filters ObjectiveTable by class type, and AddDiv groups unit IDs
 * into divisions by division number and team. Because offsets are cumulative, each field must be
 * read at its exact width for every later field to line up.
 */
using BMSUtils;
using static BMSUtils.F4Structs;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LoadIxleViks
{
    // Some useful objects for working with a campaign file
    // class to build data from file
    public partial class MyCamp
    {
        // read the uncompressed campaign file
        private void ReadCampaign(byte[] uncompressedCampFile, int version)
        {
            // f is the running byte offset, and every read is followed by adding that field's
            // width. Inserting or dropping a field therefore shifts every read after it.
            int f = 0;

            // Current Campaign Time
            CampaignTable[0].CurrentTime = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;

            // Campaign Start Time
            CampaignTable[0].StartTime = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;
            // Campaign time limit

            CampaignTable[0].TimeLimit = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;

            // Timmed Events
            CampaignTable[0].TE_VictoryPoints = BitConverter.ToInt32(uncompressedCampFile, f);
            f += 4;
            CampaignTable[0].TE_Type = BitConverter.ToInt32(uncompressedCampFile, f);
            f += 4;
            CampaignTable[0].TE_number_teams = BitConverter.ToInt32(uncompressedCampFile, f);
            f += 4;
            // Each timed-event array is resized to 8 and filled with 8 Int32 values in order. The
            // do-while loops run indexes 0 through 7 and consume 32 bytes each.
            Array.Resize(ref CampaignTable[0].TE_number_aircraft, 8);
            int aircraftIndex = 0;
            do
            {
                CampaignTable[0].TE_number_aircraft[aircraftIndex] = BitConverter.ToInt32(uncompressedCampFile, f);
                f += 4;
                aircraftIndex++;
            }
            while (aircraftIndex <= 7);
            Array.Resize(ref CampaignTable[0].TE_number_f16s, 8);
            int f16Index = 0;
            do
            {
                CampaignTable[0].TE_number_f16s[f16Index] = BitConverter.ToInt32(uncompressedCampFile, f);
                f += 4;
                f16Index++;
            }
            while (f16Index <= 7);
            CampaignTable[0].TE_team = BitConverter.ToInt32(uncompressedCampFile, f);
            f += 4;
            Array.Resize(ref CampaignTable[0].TE_team_pts, 8);
            int teamPtsIndex = 0;
            do
            {
                CampaignTable[0].TE_team_pts[teamPtsIndex] = BitConverter.ToInt32(uncompressedCampFile, f);
                f += 4;
                teamPtsIndex++;
            }
            while (teamPtsIndex <= 7);
            CampaignTable[0].TE_flags = BitConverter.ToInt32(uncompressedCampFile, f);
            f += 4;


            // Team Names and info
            Array.Resize<TeamBasicInfo>(ref TeamBasicInfoTable, 8);
            int teamIndex = 0;
            do
            {
                TeamBasicInfoTable[teamIndex].teamFlag = Buffer.GetByte(uncompressedCampFile, f);
                f += 1;
                TeamBasicInfoTable[teamIndex].teamColor = Buffer.GetByte(uncompressedCampFile, f);
                f += 1;
                // The name is passed through L.FixName, while the motto below is only trimmed with
                // Strings.Trim, so the two strings are cleaned differently.
                TeamBasicInfoTable[teamIndex].teamName = L.FixName(Encoding.Default.GetString(uncompressedCampFile, f, 20));
                f += 20;
                TeamBasicInfoTable[teamIndex].teamMotto = Strings.Trim(new string(Encoding.Default.GetChars(uncompressedCampFile, f, 200)));
                f += 200;
                teamIndex++;
            }
            while (teamIndex <= 7);

            // Campaign Info
            CampaignTable[0].LastMajorEvent = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;
            CampaignTable[0].LastResupply = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;
            CampaignTable[0].LastRepair = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;
            CampaignTable[0].LastReinforcement = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;
            // From here the fields switch from 4-byte UInt32 to 2-byte Int16 and then to single
            // bytes. Each increment must match the width of the reader above it.
            CampaignTable[0].TimeStamp = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].Group = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].GroundRatio = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].AirRatio = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].AirDefenseRatio = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].NavalRatio = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].Brief = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].TheaterSizeX = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].TheaterSizeY = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].CurrentDay = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].ActiveTeam = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].DayZero = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].EndgameResult = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].Situation = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].EnemyAirExp = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].EnemyADExp = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].BullseyeName = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;
            CampaignTable[0].BullseyeX = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].BullseyeY = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;

            // Four 40-byte text fields follow in order: theater, scenario, save file and UI name,
            // 160 bytes in all. The theater name is also copied to CurTheater.
            CampaignTable[0].TheaterName = L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, f, 40)));
            CurTheater = CampaignTable[0].TheaterName;
            f += 40;

            CampaignTable[0].Scenario = L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, f, 40)));

            f += 40;

            CampaignTable[0].SaveFile = L.FixName(Encoding.Default.GetString(uncompressedCampFile, f, 40));

            f += 40;

            CampaignTable[0].UIName = L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, f, 40)));
            f += 40;

            // The player squadron ID is two UInt32 halves, the same num_ and creator_ pair that
            // GetSquadNrinInfoTable compares.
            CampaignTable[0].PlayerSquadronID.num_ = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;

            CampaignTable[0].PlayerSquadronID.creator_ = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;

            CampaignTable[0].NumRecentEventEntries = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;

            // The array is sized from the count just read, so a count of zero leaves it empty and
            // the loop is skipped.
            Array.Resize<EventNode>(ref CampaignTable[0].RecentEventEntries, CampaignTable[0].NumRecentEventEntries);

            if (CampaignTable[0].NumRecentEventEntries > 0)
            {
                // Each recent event is variable length: x, y, time, flags and Team take 10 bytes,
                // then 2 skipped bytes, two Int32 values, a UInt16 text length and that many text
                // bytes. A record with 12 text bytes therefore takes 34 bytes.
                int lastRecent = checked(CampaignTable[0].NumRecentEventEntries - 1);
                for (int i = 0; i <= lastRecent; i = checked(i + 1))
                {
                    // The node is held as object and filled through NewLateBinding.LateSet by
                    // member name. A member name that EventNode lacks fails only at run time, not
                    // at compile time.
                    object node = new EventNode();
                    NewLateBinding.LateSet(node, null, "x", new object[]
                    {
                        BitConverter.ToInt16(uncompressedCampFile, f)
                    }, null, null);
                    f += 2;
                    NewLateBinding.LateSet(node, null, "y", new object[]
                    {
                        BitConverter.ToInt16(uncompressedCampFile, f)
                    }, null, null);
                    f += 2;
                    NewLateBinding.LateSet(node, null, "time", new object[]
                    {
                        BitConverter.ToUInt32(uncompressedCampFile, f)
                    }, null, null);
                    f += 4;
                    NewLateBinding.LateSet(node, null, "flags", new object[]
                    {
                        Buffer.GetByte(uncompressedCampFile, f)
                    }, null, null);
                    f += 1;
                    NewLateBinding.LateSet(node, null, "Team", new object[]
                    {
                        Buffer.GetByte(uncompressedCampFile, f)
                    }, null, null);
                    f += 1;
                    // The two bytes between Team and EventTextSkip are passed over without being
                    // stored.
                    f += 2;
                    NewLateBinding.LateSet(node, null, "EventTextSkip", new object[]
                    {
                        BitConverter.ToInt32(uncompressedCampFile, f)
                    }, null, null);
                    f += 4;
                    NewLateBinding.LateSet(node, null, "UiEventNode", new object[]
                    {
                        BitConverter.ToInt32(uncompressedCampFile, f)
                    }, null, null);
                    f += 4;
                    NewLateBinding.LateSet(node, null, "eventTextSize", new object[]
                    {
                        BitConverter.ToUInt16(uncompressedCampFile, f)
                    }, null, null);
                    f += 2;
                    // The text length is read back from the node just set, and the text is decoded
                    // with Encoding.Default.
                    NewLateBinding.LateSet(node, null, "eventText", new object[]
                    {
                        Encoding.Default.GetString(uncompressedCampFile, f, Conversions.ToInteger(NewLateBinding.LateGet(node, null, "eventTextSize", new object[0], null, null, null)))
                    }, null, null);
                    // f moves past the text by the stored size. For example, an eventTextSize of
                    // 12 puts f 12 bytes after the size field.
                    f = Conversions.ToInteger(Operators.AddObject(f, NewLateBinding.LateGet(node, null, "eventTextSize", new object[0], null, null, null)));
                    CampaignTable[0].RecentEventEntries[i] = (EventNode)node;
                }
            }

            // The priority events use the same record layout as the recent events and are sized
            // and counted the same way.
            CampaignTable[0].NumPriorityEventEntries = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            Array.Resize<EventNode>(ref CampaignTable[0].PriorityEventEntries, CampaignTable[0].NumPriorityEventEntries);
            if (CampaignTable[0].NumPriorityEventEntries > 0)
            {
                int lastPriority = checked(CampaignTable[0].NumPriorityEventEntries - 1);
                int m = 0;
                while (m <= lastPriority)
                {
                    object node = new EventNode();
                    NewLateBinding.LateSet(node, null, "x", new object[]
                    {
                        BitConverter.ToInt16(uncompressedCampFile, f)
                    }, null, null);
                    f += 2;
                    NewLateBinding.LateSet(node, null, "y", new object[]
                    {
                        BitConverter.ToInt16(uncompressedCampFile, f)
                    }, null, null);
                    f += 2;
                    NewLateBinding.LateSet(node, null, "time", new object[]
                    {
                        BitConverter.ToUInt32(uncompressedCampFile, f)
                    }, null, null);
                    f += 4;
                    NewLateBinding.LateSet(node, null, "flags", new object[]
                    {
                        Buffer.GetByte(uncompressedCampFile, f)
                    }, null, null);
                    f += 1;
                    NewLateBinding.LateSet(node, null, "Team", new object[]
                    {
                        Buffer.GetByte(uncompressedCampFile, f)
                    }, null, null);
                    f += 1;
                    // Here the 2 skipped bytes and both Int32 fields, 10 bytes in all, are passed
                    // over without setting EventTextSkip or UiEventNode.
                    f += 2;
                    f += 4;
                    f += 4;
                    NewLateBinding.LateSet(node, null, "eventTextSize", new object[]
                    {
                        BitConverter.ToUInt16(uncompressedCampFile, f)
                    }, null, null);
                    f += 2;
                    NewLateBinding.LateSet(node, null, "eventText", new object[]
                    {
                        Encoding.Default.GetString(uncompressedCampFile, f, Conversions.ToInteger(NewLateBinding.LateGet(node, null, "eventTextSize", new object[0], null, null, null)))
                    }, null, null);
                    f = Conversions.ToInteger(Operators.AddObject(f, NewLateBinding.LateGet(node, null, "eventTextSize", new object[0], null, null, null)));
                    CampaignTable[0].PriorityEventEntries[m] = (EventNode)node;
                    checked
                    {
                        m += 1;
                    }
                }
            }

            // map overlay
            CampaignTable[0].CampMapSize = BitConverter.ToUInt16(uncompressedCampFile, f);
            f += 2;
            Array.Resize<byte>(ref CampaignTable[0].CampMap, CampaignTable[0].CampMapSize);
            int lastMapIndex = checked(CampaignTable[0].CampMapSize - 1);
            for (int i = 0; i <= lastMapIndex; i = checked(i + 1))
            {
                CampaignTable[0].CampMap[i] = Buffer.GetByte(uncompressedCampFile, f);
                f += 1;
            }

            // squadron slots
            CampaignTable[0].LastIndexNum = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            CampaignTable[0].NumAvailableSquadrons = BitConverter.ToInt16(uncompressedCampFile, f);
            f += 2;
            // Each squadron record starts with a 27-byte common part: two floats, two UInt32
            // halves of the ID, four Int16 values and three single bytes.
            Array.Resize<SquadInfo>(ref CampaignTable[0].SquadInfo, CampaignTable[0].NumAvailableSquadrons);
            int lastSquadIndex = checked(CampaignTable[0].NumAvailableSquadrons - 1);
            for (int i = 0; i <= lastSquadIndex; i = checked(i + 1))
            {
                CampaignTable[0].SquadInfo[i].X = BitConverter.ToSingle(uncompressedCampFile, f);
                f += 4;
                CampaignTable[0].SquadInfo[i].Y = BitConverter.ToSingle(uncompressedCampFile, f);
                f += 4;
                CampaignTable[0].SquadInfo[i].id.num_ = BitConverter.ToUInt32(uncompressedCampFile, f);
                f += 4;
                CampaignTable[0].SquadInfo[i].id.creator_ = BitConverter.ToUInt32(uncompressedCampFile, f);
                f += 4;
                CampaignTable[0].SquadInfo[i].descriptionIndex = BitConverter.ToInt16(uncompressedCampFile, f);
                f += 2;
                CampaignTable[0].SquadInfo[i].nameId = BitConverter.ToInt16(uncompressedCampFile, f);
                f += 2;
                CampaignTable[0].SquadInfo[i].airbaseIcon = BitConverter.ToInt16(uncompressedCampFile, f);
                f += 2;
                CampaignTable[0].SquadInfo[i].squadronPath = BitConverter.ToInt16(uncompressedCampFile, f);
                f += 2;
                CampaignTable[0].SquadInfo[i].specialty = Buffer.GetByte(uncompressedCampFile, f);
                f += 1;
                CampaignTable[0].SquadInfo[i].currentStrength = Buffer.GetByte(uncompressedCampFile, f);
                f += 1;
                CampaignTable[0].SquadInfo[i].country = Buffer.GetByte(uncompressedCampFile, f);
                f += 1;
                // From version 102 the tail is an 80-byte airbase name, a padding byte, Int32
                // flags, two Int16 values and an 80-byte squadron name, so the record totals 196
                // bytes. Older versions have a 40-byte airbase name and one padding byte, 68 bytes
                // in total, with squadronName set empty.
                if (version >= 102)
                {
                    Array.Resize<char>(ref CampaignTable[0].SquadInfo[i].airbaseName, 80);
                    CampaignTable[0].SquadInfo[i].airbaseName = Conversions.ToCharArrayRankOne(L.FixName(Encoding.Default.GetString(uncompressedCampFile, f, 80)));
                    f += 80;
                    CampaignTable[0].SquadInfo[i].padding = Buffer.GetByte(uncompressedCampFile, f);
                    f += 1;
                    CampaignTable[0].SquadInfo[i].flags = BitConverter.ToInt32(uncompressedCampFile, f);
                    f += 4;
                    CampaignTable[0].SquadInfo[i].campId = BitConverter.ToInt16(uncompressedCampFile, f);
                    f += 2;
                    CampaignTable[0].SquadInfo[i].texSet = BitConverter.ToInt16(uncompressedCampFile, f);
                    f += 2;
                    Array.Resize<char>(ref CampaignTable[0].SquadInfo[i].squadronName, 80);
                    CampaignTable[0].SquadInfo[i].squadronName = Conversions.ToCharArrayRankOne(L.FixName(Encoding.Default.GetString(uncompressedCampFile, f, 80)));
                    f += 80;
                }
                else
                {
                    Array.Resize<char>(ref CampaignTable[0].SquadInfo[i].airbaseName, 40);
                    CampaignTable[0].SquadInfo[i].airbaseName = Conversions.ToCharArrayRankOne(L.FixName(Encoding.Default.GetString(uncompressedCampFile, f, 40)));
                    f += 40;
                    CampaignTable[0].SquadInfo[i].squadronName = Conversions.ToCharArrayRankOne("");
                    CampaignTable[0].SquadInfo[i].padding = Buffer.GetByte(uncompressedCampFile, f);
                    f += 1;
                }
            }

            // strategic analysis
            CampaignTable[0].Tempo = Buffer.GetByte(uncompressedCampFile, f);
            f += 1;

            // coop goodies
            CampaignTable[0].CreatorIP = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;

            CampaignTable[0].CreationTime = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;

            CampaignTable[0].CreationRand = BitConverter.ToUInt32(uncompressedCampFile, f);
            f += 4;
            // CorrectTeamName is called after the whole block has been parsed.
            CorrectTeamName();
        }
        // Campaign Events.evt
        private void ReadEvt(byte[] contents, int version)
        {
            // EvtFile's campEvents member is fetched by name through late binding. A null result
            // adds nothing to the table.
            CampEvent[] CampEventData = (CampEvent[])NewLateBinding.LateGet(new EvtFile(contents, version), null, "campEvents", new object[0], null, null, null);
            if (CampEventData != null)
            {
                CampEvent[] array = CampEventData;
                for (int i = 0; i < array.Length; i++)
                {
                    CampEvent ep = array[i];
                    // EventsTable grows by one per event, and EvtNR is both the next free slot and
                    // the total count. Repeated calls therefore append after earlier events
                    // instead of replacing them.
                    Array.Resize<CampEvent>(ref EventsTable, EvtNR + 1);
                    EventsTable[EvtNR] = ep;
                    EvtNR++;
                }
            }
        }
        // Campaign .pol
        private void ReadPolitical(byte[] contents, int version, int numTeams)
        {
            object polFile = new PolFile(contents, version);
            // Conversions.ToByte throws if the teammask value does not fit in a byte.
            this.TeamMask = Conversions.ToByte(NewLateBinding.LateGet(polFile, null, "teammask", new object[0], null, null, null));
            PrimaryObjective[] primaryObjective = (PrimaryObjective[])NewLateBinding.LateGet(polFile, null, "primaryObjectives", new object[0], null, null, null);
            if (primaryObjective != null)
            {
                PrimaryObjective[] array = primaryObjective;
                for (int i = 0; i < array.Length; i++)
                {
                    PrimaryObjective po = array[i];
                    // This uses the same append pattern as ReadEvt, with PolNR as the next free
                    // slot, so earlier political entries are kept.
                    Array.Resize<PrimaryObjective>(ref this.PoliticalTable, this.PolNR + 1);
                    this.PoliticalTable[this.PolNR] = po;
                    this.PolNR = checked(this.PolNR + 1);
                }
            }
        }
        // Campaign.pst
        private void ReadPst(byte[] contents, int version)
        {
            PersistantObject[] PresistantData = (PersistantObject[])NewLateBinding.LateGet(new PstFile(contents, version), null, "persistantObjects", new object[0], null, null, null);
            if (PresistantData != null)
            {
                PersistantObject[] array = PresistantData;
                for (int i = 0; i < array.Length; i++)
                {
                    PersistantObject po = array[i];
                    // This uses the same append pattern with PstNR, so objects from an earlier
                    // call stay in PersistantTable.
                    Array.Resize<PersistantObject>(ref PersistantTable, PstNR + 1);
                    PersistantTable[PstNR] = po;
                    PstNR = checked(PstNR + 1);
                }
            }
        }
        // Get squad info
        public int GetSquadNrinInfoTable(VU_ID Id)
        {
            // This is a linear search that matches both num_ and creator_. It returns the first
            // matching index, or -1 when no squadron matches.
            int GetSquadNrinInfoTable = -1;
            for (int i = 0; i < CampaignTable[0].SquadInfo.Length; i++)
            {
                if (CampaignTable[0].SquadInfo[i].id.num_ == Id.num_ && CampaignTable[0].SquadInfo[i].id.creator_ == Id.creator_)
                {
                   return i;
               }
            }
            return GetSquadNrinInfoTable;
        }

        // build tables
        // power stations
        private void RebuildPowerStationList()
        {
            // The list is emptied first so that each rebuild starts from nothing rather than
            // adding to an earlier result.
            Array.Resize<Objective>(ref PowerStationList, 0);
            // LBound and UBound give the array's index range. For a zero-length array UBound is
            // -1, so nothing is scanned.
            int Start = Information.LBound(ObjectiveTable, 1);
            int End = Information.UBound(ObjectiveTable, 1);
            for (int i = Start; i <= End; i = checked(i + 1))
            {
                // entityType is offset by 100 to index classTableEntries; for example, entityType
                // 105 reads entry 5. Results below 0 or past the table's end are ignored.
                int nClass = checked(ObjectiveTable[i].entityType - 100);
                if (nClass >= 0 && nClass < classTableEntries.Length)
                {
                    // Element 2 of classInfo_ is compared with 17 and 20. An objective of either
                    // type is copied into the list.
                    int nType = classTableEntries[nClass].vuClassData.classInfo_[2];
                    if (nType == 17 || nType == 20)
                    {
                        // The list grows by one per match, and the new last slot receives
                        // ObjectiveCopy(i).
                        Array.Resize<Objective>(ref PowerStationList, checked(PowerStationList.Length + 1));
                        PowerStationList[unchecked(PowerStationList.Length) - 1] = this.ObjectiveCopy(i);
                    }
                }
            }
        }
        public void ReadObjectives(string FileName)
        {
            // A missing file shows a warning box and returns without changing any table.
            if (!File.Exists(FileName))
            {
                MessageBox.Show("Could Not find:  " + FileName, "Warning");
                return;
            }

            // check the object file again - I know there has to be an easier way
            var version = GetFileVersion(FileName);
            // When GetFileVersion returns -1, version 73 is used instead.
            if (version == -1)
            {
                version = 73;
            }

            // The buffer length is the file length, written as (Length - 1) + 1; a 1000-byte file
            // gives 1000. The checked cast throws for files too large for an int.
            var objfile = new byte[(checked((int)((new System.IO.FileInfo(FileName)).Length - 1L)) + 1)];

            try
            {
                using (System.IO.FileStream fileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Open))
                {
                    fileStream.Seek(0L, System.IO.SeekOrigin.Begin);
                    // A single Read call fills the buffer. Any exception while opening or reading
                    // shows an error box and returns.
                    fileStream.Read(objfile, 0, objfile.Length);
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to open file: " + FileName, "Error");
                return;
            }

            // The first Int32 is the offset of the table of contents, where an Int32 entry count
            // comes first.
            int headerptr = BitConverter.ToInt32(objfile, 0);
            int numtocs = BitConverter.ToInt32(objfile, headerptr);
            headerptr = checked(headerptr + 4);
            int lastToc = checked(numtocs - 1);
            int tocIndex = 0;
            // Each entry is a length byte, that many name bytes, a UInt32 offset and a UInt32
            // size. A 9-character name makes the entry 1+9+4+4 = 18 bytes.
            while (tocIndex <= lastToc)
            {
                byte length = objfile[headerptr];
                headerptr++;
                string name = Encoding.Default.GetString(objfile, headerptr, (int)length);
                headerptr += length;
                uint offset = BitConverter.ToUInt32(objfile, headerptr);
                headerptr = checked(headerptr + 4);
                uint size = BitConverter.ToUInt32(objfile, headerptr);
                headerptr = checked(headerptr + 4);
                // Only entries whose name has the extension .OBJ, compared after upper-casing, are
                // read.
                if (string.Compare(new FileInfo(name).Extension.ToUpperInvariant(), ".OBJ", StringComparison.Ordinal) == 0)
                {
                    // ObjNr is reset for each .OBJ entry before ReadObjFile runs.
                    ObjNr = 0;
                    int indptr = checked((int)offset);
                    // The entry starts with an Int16 objective count, which sizes ObjectiveTable,
                    // followed by two Int32 sizes.
                    int objectiveCount = BitConverter.ToInt16(objfile, indptr);
                    indptr = indptr + 2;
                    int uncompressedSize = BitConverter.ToInt32(objfile, indptr);
                    indptr = indptr + 4;
                    int snsize = BitConverter.ToInt32(objfile, indptr);
                    indptr = checked(indptr + 4);
                    Array.Resize<Objective>(ref ObjectiveTable, objectiveCount);
                    // sn receives snsize + 10 bytes from the entry start, which covers the 10-byte
                    // count and size header read above. Its one extra last byte stays zero, and
                    // ReadObjFile starts reading at index 0.
                    byte[] sn = new byte[(checked(snsize + 10 + 1))];
                    Array.Copy(objfile, (long)offset, sn, 0L, checked(snsize + 10));
                    int startIndex = 0;
                    ReadObjFile(sn, version, startIndex);
                }
                tocIndex = checked(tocIndex + 1);
            }
        }
        private void AddDiv(int Div, int Team, VU_ID ID)
        {
            bool found = false;
            // A null table becomes an empty array, so the search and append below also work on the
            // first call.
            if (DivisionTable == null)
            {
                Array.Resize<Division>(ref DivisionTable, 0);
            }
            // A division matches on both nid and owner. Each match has its element count raised by
            // one and ID appended.
            for (int i = 0; i < DivisionTable.Length; i++)
            {
                if (DivisionTable[i].nid == Div && DivisionTable[i].owner == Team)
                {
                    // elements is a byte and the cast is checked, so a 256th element throws an
                    // OverflowException.
                    DivisionTable[i].elements = checked((byte)(DivisionTable[i].elements + 1));
                    Array.Resize<VU_ID>(ref DivisionTable[i].element, DivisionTable[i].elements);
                    DivisionTable[i].element[DivisionTable[i].elements - 1] = ID;
                    found = true;
                }
            }
            // With no match, a new Division is added holding just this ID. The checked casts to
            // short throw for Div or Team values outside the short range.
            if (!found)
            {
                Array.Resize<Division>(ref DivisionTable, DivisionTable.Length + 1);
                int last = DivisionTable.Length - 1;
                DivisionTable[last] = new Division();
                DivisionTable[last].nid = checked((short)Div);
                DivisionTable[last].owner = checked((short)Team);
                DivisionTable[last].elements = 1;
                Array.Resize<VU_ID>(ref DivisionTable[last].element, DivisionTable[last].elements);
                DivisionTable[last].element[0] = ID;
            }
        }
    }
}
