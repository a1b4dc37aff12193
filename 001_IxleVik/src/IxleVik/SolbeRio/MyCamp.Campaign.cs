/*
 * Reads the parts of a Falcon campaign save into MyCamp's tables and counters. ReadCampaign
 * decodes the campaign block field by field at a running position into CampaignTable[0] and
 * TeamBasicInfoTable, and the version decides the squadron-info layout. ReadEvt, ReadPolitical and
 * ReadPst hand their blocks to EvtFile, PolFile and PstFile, then append the results to
 * EventsTable, PoliticalTable and PersistantTable, growing each by one and advancing its counter.
 * ReadObjectives finds the .OBJ entry in a file's directory and passes it to ReadObjFile.
 * ClearUnits empties the unit tables and resets counters, and RebuildPowerStationList derives
 * PowerStationList from ObjectiveTable and classTableEntries.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BMSUtils;
using System.IO.Compression;
using static BMSUtils.F4Structs;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace IxleVik.SolbeRio
{
    public partial class MyCamp
    {
        /// <summary>
        /// Every unit table is resized to zero length, so the Clear calls that follow have nothing
        /// left to clear. The counters go back to 0 so appends start at index 0. PstNR is reset
        /// although PersistantTable is not resized, so the next ReadPst shrinks that table to one
        /// slot and refills it from there. CampaignTable must already have an element 0.
        /// </summary>
        public void ClearUnits()
        {
            System.Array.Resize(ref UnitTable, 0);
            System.Array.Resize(ref SquadronTable, 0);
            System.Array.Resize(ref FlightTable, 0);
            System.Array.Resize(ref PackageTable, 0);
            System.Array.Resize(ref BrigadeTable, 0);
            System.Array.Resize(ref BrigadeTable, 0);
            System.Array.Resize(ref BattalionTable, 0);
            System.Array.Resize(ref TaskForceTable, 0);

            System.Array.Clear(UnitTable, 0, UnitTable.Length);
            System.Array.Clear(SquadronTable, 0, SquadronTable.Length);
            System.Array.Clear(FlightTable, 0, FlightTable.Length);
            System.Array.Clear(PackageTable, 0, PackageTable.Length);
            System.Array.Clear(BrigadeTable, 0, BrigadeTable.Length);
            System.Array.Clear(BattalionTable, 0, BattalionTable.Length);
            System.Array.Clear(TaskForceTable, 0, TaskForceTable.Length);
            UnitNR = 0;
            FlightNR = 0;
            SquadNR = 0;
            PackageNR = 0;
            BrigadeNR = 0;
            BattalionNR = 0;
            TaskForceNR = 0;
            PstNR = 0;
            // Only the squadron info of CampaignTable[0] is dropped; its other fields stay.
            System.Array.Resize(ref CampaignTable[0].SquadInfo, 0);
            System.Array.Clear(CampaignTable[0].SquadInfo, 0, CampaignTable[0].SquadInfo.Length);
            CampaignTable[0].NumAvailableSquadrons = 0;
        }

        /// <summary>
        /// pos advances by each field's size, so the fields must be read in exactly this order, and
        /// misreading any one length shifts every later field.
        /// </summary>
        private void ReadCampaign(byte[] uncompressedCampFile, int version)
        {
            int pos = 0;
            CampaignTable[0].CurrentTime = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].StartTime = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].TimeLimit = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].TE_VictoryPoints = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].TE_Type = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].TE_number_teams = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            // Eight slots, one per team, resized before they are filled; the f16 and team-point
            // arrays below follow the same pattern.
            System.Array.Resize(ref CampaignTable[0].TE_number_aircraft, 8);
            for (int i = 0; i <= 7; i++)
            {
                CampaignTable[0].TE_number_aircraft[i] = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            }

            System.Array.Resize(ref CampaignTable[0].TE_number_f16s, 8);
            for (int i = 0; i <= 7; i++)
            {
                CampaignTable[0].TE_number_f16s[i] = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            }

            CampaignTable[0].TE_team = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            System.Array.Resize(ref CampaignTable[0].TE_team_pts, 8);
            for (int i = 0, loopTo = 7; i <= loopTo; i++)
            {
                CampaignTable[0].TE_team_pts[i] = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            }

            CampaignTable[0].TE_flags = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
            // Each team entry takes 222 bytes: flag, colour, a 20-byte name and a 200-byte motto.
            System.Array.Resize(ref TeamBasicInfoTable, 8);
            for (int i = 0, loopTo1 = 7; i <= loopTo1; i++)
            {
                TeamBasicInfoTable[i].teamFlag = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                TeamBasicInfoTable[i].teamColor = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                TeamBasicInfoTable[i].teamName = L.FixName(Encoding.Default.GetString(uncompressedCampFile, pos, 20)); pos += 20;
                TeamBasicInfoTable[i].teamMotto = Strings.Trim(new string(Encoding.Default.GetChars(uncompressedCampFile, pos, 200))); pos += 200;
            }


            CampaignTable[0].LastMajorEvent = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].LastResupply = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].LastRepair = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].LastReinforcement = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].TimeStamp = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].Group = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].GroundRatio = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].AirRatio = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].AirDefenseRatio = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].NavalRatio = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].Brief = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].TheaterSizeX = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].TheaterSizeY = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].CurrentDay = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].ActiveTeam = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].DayZero = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].EndgameResult = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].Situation = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].EnemyAirExp = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].EnemyADExp = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].BullseyeName = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].BullseyeX = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            CampaignTable[0].BullseyeY = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            // Four 40-byte strings follow, 160 bytes in all; CurTheater mirrors the theater name
            // that CorrectTeamName compares.
            CampaignTable[0].TheaterName = L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, pos, 40)));
            CurTheater = CampaignTable[0].TheaterName;
            pos += 40;
            CampaignTable[0].Scenario = L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, pos, 40)));
            pos += 40;
            CampaignTable[0].SaveFile = L.FixName(Encoding.Default.GetString(uncompressedCampFile, pos, 40));
            pos += 40;
            CampaignTable[0].UIName = L.FixName(new string(Encoding.Default.GetChars(uncompressedCampFile, pos, 40)));
            pos += 40;
            CampaignTable[0].PlayerSquadronID.num_ = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].PlayerSquadronID.creator_ = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            // Each recent event takes 22 bytes plus its text: x, y, time, flags, team, two skipped
            // bytes, two ints, then a 16-bit text length and that many text bytes. Example: a
            // 10-byte text makes the entry 32 bytes.
            CampaignTable[0].NumRecentEventEntries = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            System.Array.Resize(ref CampaignTable[0].RecentEventEntries, CampaignTable[0].NumRecentEventEntries);
            // With zero entries the array is emptied and the loop is skipped.
            if (CampaignTable[0].NumRecentEventEntries > 0)
            {
                for (int i = 0, loopTo2 = CampaignTable[0].NumRecentEventEntries - 1; i <= loopTo2; i++)
                {
                    var eventNode = default(EventNode);
                    eventNode.x = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                    eventNode.y = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                    eventNode.time = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
                    eventNode.flags = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                    eventNode.Team = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                    pos += 2;
                    eventNode.EventTextSkip = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
                    eventNode.UiEventNode = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
                    eventNode.eventTextSize = BitConverter.ToUInt16(uncompressedCampFile, pos); pos += 2;
                    eventNode.eventText = Encoding.Default.GetString(uncompressedCampFile, pos, eventNode.eventTextSize); pos += eventNode.eventTextSize;
                    CampaignTable[0].RecentEventEntries[i] = eventNode;
                }
            }

            CampaignTable[0].NumPriorityEventEntries = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            System.Array.Resize(ref CampaignTable[0].PriorityEventEntries, CampaignTable[0].NumPriorityEventEntries);
            if (CampaignTable[0].NumPriorityEventEntries > 0)
            {
                for (int i = 0, loopTo3 = CampaignTable[0].NumPriorityEventEntries - 1; i <= loopTo3; i++)
                {
                    var eventNode = default(EventNode);
                    eventNode.x = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                    eventNode.y = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                    eventNode.time = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
                    eventNode.flags = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                    eventNode.Team = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                    // Priority events share that layout, but the two padding bytes and both ints
                    // are skipped rather than stored.
                    pos += 2;
                    pos += 4;
                    pos += 4;
                    eventNode.eventTextSize = BitConverter.ToUInt16(uncompressedCampFile, pos); pos += 2;
                    eventNode.eventText = Encoding.Default.GetString(uncompressedCampFile, pos, eventNode.eventTextSize); pos += eventNode.eventTextSize;
                    CampaignTable[0].PriorityEventEntries[i] = eventNode;
                }
            }

            // CampMapSize bytes of map data, copied one at a time.
            CampaignTable[0].CampMapSize = BitConverter.ToUInt16(uncompressedCampFile, pos); pos += 2;
            System.Array.Resize(ref CampaignTable[0].CampMap, (int)CampaignTable[0].CampMapSize);
            for (int i = 0, loopTo4 = CampaignTable[0].CampMapSize - 1; i <= loopTo4; i++)
            {
                CampaignTable[0].CampMap[i] = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            }

            CampaignTable[0].LastIndexNum = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            // The squadron count sizes SquadInfo before the loop fills it.
            CampaignTable[0].NumAvailableSquadrons = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
            System.Array.Resize(ref CampaignTable[0].SquadInfo, (int)CampaignTable[0].NumAvailableSquadrons);
            for (int i = 0, loopTo5 = CampaignTable[0].NumAvailableSquadrons - 1; i <= loopTo5; i++)
            {
                CampaignTable[0].SquadInfo[i].X = BitConverter.ToSingle(uncompressedCampFile, pos); pos += 4;
                CampaignTable[0].SquadInfo[i].Y = BitConverter.ToSingle(uncompressedCampFile, pos); pos += 4;
                CampaignTable[0].SquadInfo[i].id.num_ = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
                CampaignTable[0].SquadInfo[i].id.creator_ = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
                CampaignTable[0].SquadInfo[i].descriptionIndex = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                CampaignTable[0].SquadInfo[i].nameId = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                CampaignTable[0].SquadInfo[i].airbaseIcon = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                CampaignTable[0].SquadInfo[i].squadronPath = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                CampaignTable[0].SquadInfo[i].specialty = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                CampaignTable[0].SquadInfo[i].currentStrength = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                CampaignTable[0].SquadInfo[i].country = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                // From version 102 a squadron record carries 80-byte airbase and squadron names
                // plus padding, flags, campId and texSet, 196 bytes in all. Earlier versions have
                // a 40-byte airbase name and one padding byte, 68 bytes, and get an empty
                // squadronName.
                if (version >= 102)
                {
                    System.Array.Resize(ref CampaignTable[0].SquadInfo[i].airbaseName, 80);
                    CampaignTable[0].SquadInfo[i].airbaseName = Conversions.ToCharArrayRankOne(L.FixName(Encoding.Default.GetString(uncompressedCampFile, pos, 80))); pos += 80;
                    CampaignTable[0].SquadInfo[i].padding = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                    CampaignTable[0].SquadInfo[i].flags = BitConverter.ToInt32(uncompressedCampFile, pos); pos += 4;
                    CampaignTable[0].SquadInfo[i].campId = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                    CampaignTable[0].SquadInfo[i].texSet = BitConverter.ToInt16(uncompressedCampFile, pos); pos += 2;
                    System.Array.Resize(ref CampaignTable[0].SquadInfo[i].squadronName, 80);
                    CampaignTable[0].SquadInfo[i].squadronName = Conversions.ToCharArrayRankOne(L.FixName(Encoding.Default.GetString(uncompressedCampFile, pos, 80))); pos += 80;
                }
                else
                {
                    System.Array.Resize(ref CampaignTable[0].SquadInfo[i].airbaseName, 40);
                    CampaignTable[0].SquadInfo[i].airbaseName = Conversions.ToCharArrayRankOne(L.FixName(Encoding.Default.GetString(uncompressedCampFile, pos, 40))); pos += 40;
                    CampaignTable[0].SquadInfo[i].squadronName = Conversions.ToCharArrayRankOne("");
                    CampaignTable[0].SquadInfo[i].padding = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
                }
            }

            CampaignTable[0].Tempo = System.Buffer.GetByte(uncompressedCampFile, pos); pos += 1;
            CampaignTable[0].CreatorIP = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].CreationTime = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            CampaignTable[0].CreationRand = BitConverter.ToUInt32(uncompressedCampFile, pos); pos += 4;
            // Runs last because it needs both the theater name and the team names already read.
            CorrectTeamName();
        }

        /// <summary>
        /// Only for the Israel theater, a team named ATO (after trimming) or exactly "ATO l" is
        /// renamed Israel; with false as the last argument, CompareString compares binary and
        /// case-sensitive.
        /// </summary>
        private void CorrectTeamName()
        {
            if (Operators.CompareString(CampaignTable[0].TheaterName, "Israel", false) == 0)
            {
                int loopTo6 = unchecked(TeamBasicInfoTable.Length) - 1;
                for (int i = 0; i <= loopTo6; i++)
                {
                    if (Operators.CompareString(Strings.Trim(TeamBasicInfoTable[i].teamName), "ATO", false) == 0 | Operators.CompareString(TeamBasicInfoTable[i].teamName, "ATO l", false) == 0)
                    {
                        TeamBasicInfoTable[i].teamName = "Israel";
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same renaming to the names in TeamTable.
        /// </summary>
        private void CorrectTeaName()
        {
            if (Operators.CompareString(CampaignTable[0].TheaterName, "Israel", false) == 0)
            {
                int loopTo7 = unchecked(TeamTable.Length) - 1;
                for (int i = 0; i <= loopTo7; i++)
                {
                    if (Operators.CompareString(Strings.Trim(TeamTable[i].name), "ATO", false) == 0 | Operators.CompareString(TeamTable[i].name, "ATO l", false) == 0)
                    {
                        TeamTable[i].name = "Israel";
                    }
                }
            }
        }

        /// <summary>
        /// Appends after any existing events because EvtNR is not reset here, so two calls keep
        /// both sets.
        /// </summary>
        private void ReadEvt(byte[] contents, int version)
        {
            var objectEvt = new EvtFile(contents, version);
            var campevt = objectEvt.campEvents;
            if (campevt != null)
            {
                foreach (var evt in campevt)
                {
                    // After each append the table's length equals EvtNR.
                    Array.Resize(ref EventsTable, EvtNR + 1);
                    EventsTable[EvtNR] = evt;
                    EvtNR++;
                }
            }
        }

        /// <summary>
        /// Sets TeamMask from the parsed file and appends its primary objectives after the existing
        /// PolNR entries.
        /// </summary>
        private void ReadPolitical(byte[] contents, int version, int numTeams)
        {
            var objectPol = new PolFile(contents, version);
            TeamMask = objectPol.teammask;
            var primObj = objectPol.primaryObjectives;
            if (primObj != null)
            {
                foreach (var obj in primObj)
                {
                    Array.Resize(ref PoliticalTable, PolNR + 1);
                    PoliticalTable[PolNR] = obj;
                    PolNR++;
                }
            }
        }

        /// <summary>
        /// Appends the persistent objects after the existing PstNR entries in the same way.
        /// </summary>
        private void ReadPst(byte[] contents, int version)
        {
            var objectPst = new PstFile(contents, version);
            var po = objectPst.persistantObjects;
            if (po != null)
            {
                foreach (var p in po)
                {
                    Array.Resize(ref PersistantTable, PstNR + 1);
                    PersistantTable[PstNR] = p;
                    PstNR++;
                }
            }
        }

        /// <summary>
        /// Linear search on both halves of the id; returns the first match, or -1 when none
        /// matches.
        /// </summary>
        public int GetSquadNrinInfoTable(VU_ID Id)
        {
            int loopTo8 = unchecked(CampaignTable[0].SquadInfo.Length) - 1;
            for (int i = 0; i <= loopTo8; i++)
            {
                if (CampaignTable[0].SquadInfo[i].id.num_ == Id.num_ & CampaignTable[0].SquadInfo[i].id.creator_ == Id.creator_)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// An objective's class index is entityType less 100; one outside classTableEntries is
        /// skipped rather than throwing. Matches on classInfo_[2] are copied in ObjectiveTable
        /// order. Example: entityType 105 reads classTableEntries[5].
        /// </summary>
        private void RebuildPowerStationList()
        {
            Array.Resize(ref PowerStationList, 0);
            int loopTo9 = unchecked(ObjectiveTable.Length) - 1;
            for (int i = 0; i <= loopTo9; i++)
            {
                int index = ObjectiveTable[i].entityType - 100;
                if (index >= 0 & index < classTableEntries.Length)
                {
                    int power = classTableEntries[index].vuClassData.classInfo_[2];
                    if (power == 17 | power == 20)
                    {
                        Array.Resize(ref PowerStationList, unchecked(PowerStationList.Length) + 1);
                        PowerStationList[unchecked(PowerStationList.Length) - 1] = ObjectiveCopy(i);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a message box and returns when the file is missing or can't be opened, so callers
        /// get no error value.
        /// </summary>
        public void ReadObjectives(string FileName)
        {
            if (!File.Exists(FileName))
            {
                MessageBox.Show("Could Not find:  " + FileName, "Warning");
                return;
            }

            // A version of -1 from GetFileVersion is replaced with 73.
            int version = GetFileVersion(FileName);
            if (version == -1)
                version = 73;
            // The buffer is the file's length; the checked cast throws for a file longer than int
            // range.
            var objFile = new byte[checked((int)(new FileInfo(FileName).Length - 1L) + 1)];
            try
            {
                using (FileStream objStream = new FileStream(FileName, FileMode.Open))
                {
                    objStream.Seek(0L, SeekOrigin.Begin);
                    objStream.Read(objFile, 0, objFile.Length);
                    objStream.Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to open file: " + FileName, "Error");
                return;
            }

            // The first int is the position of the entry directory. The directory starts with an
            // entry count, and each entry is a one-byte name length, the name and two uints, the
            // first of which is used as the entry's start. Example: an 8-byte name makes the entry
            // 17 bytes.
            int pos = BitConverter.ToInt32(objFile, 0);
            int index = BitConverter.ToInt32(objFile, pos);
            pos += 4;
            int loopTo11 = checked(index - 1);
            for (int n = 0; n <= loopTo11; n++)
            {
                byte ch = objFile[pos];
                pos += 1;
                string str2 = Encoding.Default.GetString(objFile, pos, ch);
                pos += ch;
                uint index2 = BitConverter.ToUInt32(objFile, pos);
                pos += 4;
                uint index3 = BitConverter.ToUInt32(objFile, pos);
                pos += 4;
                // Only an entry whose extension is .OBJ, in any case, is read.
                if (Operators.CompareString(new FileInfo(str2).Extension.ToUpperInvariant(), ".OBJ", false) == 0)
                {
                    ObjNr = 0;
                    int num5 = checked((int)index2);
                    // The entry begins with a short objective count, an int and an int size;
                    // ObjectiveTable is sized to the count before ReadObjFile fills it.
                    int objectiveCount = BitConverter.ToInt16(objFile, num5);
                    int pos1 = num5 + 2;
                    int num8 = BitConverter.ToInt32(objFile, pos1);
                    int pos2 = pos1 + 4;
                    int size = BitConverter.ToInt32(objFile, pos2);
                    int pos3 = pos2 + 4;
                    Array.Resize(ref ObjectiveTable, objectiveCount);
                    // Copies the 10-byte header plus size bytes from the entry start into a buffer
                    // one byte larger, which ReadObjFile reads from position 0.
                    var buffer = new byte[checked(size + 10 + 1)];
                    Array.Copy(objFile, index2, buffer, 0L, (long)checked(size + 10));
                    int pos4 = 0;
                    ReadObjFile(buffer, version, pos4);
                }
            }
        }
    }
}
