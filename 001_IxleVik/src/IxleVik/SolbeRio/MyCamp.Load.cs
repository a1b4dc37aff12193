/*
 * Loads a mission or campaign save file and the side files that go with it into the class's shared
 * tables, then repairs clashing campIds. LoadTE drives the sequence: it accepts only .tac, .trn
 * and .cam paths, reads the main file, then calls the text and XML readers below for aircraft,
 * units, threats, patches and squadron textures. MinorPart, Build and intFileVer decide which file
 * layouts are read. CheckForDoubleCampId runs last because it needs the objective and unit tables
 * filled, and it calls FreeUnitCampId, which scans those same tables.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.IO;
using System.Windows.Forms;
using BMSUtils;
using BMSUtils.BMSUtils.Resources;
using static BMSUtils.F4Structs;
using Path = System.IO.Path;

namespace IxleVik.SolbeRio
{
    public partial class MyCamp
    {
        /// <summary>
        /// Fills UnitsIrc from units.irc, trying the art directory first and the Falcon data art
        /// folder second; if neither file exists the array stays empty. Each kept line is read as
        /// three fields: a leading token that is discarded, a name, and the rest of the line as
        /// text.
        /// </summary>
        private void ReadUnitIrc()
        {
            // Emptying first means a missing file leaves no entries from an earlier call.
            Array.Resize(ref UnitsIrc, 0);
            // artdir is joined without a separator, so it must already end with a backslash for
            // this path to resolve.
            string fName = artdir + @"main\units.irc";
            fName = fName.Replace("/", @"\");
            if (!File.Exists(fName))
            {
                fName = strFalconDir + @"\data\art\main\" + "units.irc";
            }
            if (File.Exists(fName))
            {
                FileStream fsi = new FileStream(fName, FileMode.Open, FileAccess.Read);
                StreamReader srdr = new StreamReader(fsi);
                char ch9 = '\t';
                char ch2 = ' ';
                while (!srdr.EndOfStream)
                {
                    string Line = srdr.ReadLine();
                    // Tabs become spaces so the space searches below also split on tabs.
                    Line = Line.Replace(ch9, ch2);
                    Line = Line.Replace("\t", " ");
                    Line = Strings.Trim(Line);
                    // Blank lines and lines flagged by SH.IsComment add no entry.
                    if ((Operators.CompareString(Line, "", false) != 0) && !SH.IsComment(Line))
                    {
                        int VecPos = Line.IndexOf(" ");
                        // Mid is 1-based, so starting at VecPos + 2 begins right after the first
                        // space and drops the first token. Example: "12 F16 Fighting Falcon" gives
                        // VecPos 2 and leaves "F16 Fighting Falcon"; with no space VecPos is -1
                        // and Mid starts at 1, keeping the whole line.
                        Line = Strings.Mid(Line, VecPos + 2, Line.Length);
                        VecPos = Line.IndexOf(" ");
                        // With no further space the whole remainder becomes the name; the Mid
                        // below then starts past the end and yields an empty text.
                        if (VecPos < 0)
                            VecPos = Line.Length;
                        Array.Resize(ref UnitsIrc, UnitsIrc.Length + 1);
                        // Continuing the example: VecPos 3 gives Name "F16", and starting at
                        // position 5 leaves "Fighting Falcon" as Text.
                        UnitsIrc[UnitsIrc.Length - 1].Name = Strings.Mid(Line, 1, VecPos);
                        Line = Strings.Mid(Line, VecPos + 2, Line.Length);
                        UnitsIrc[UnitsIrc.Length - 1].Text = Strings.Trim(Line);
                    }
                }
                srdr.Close();
                fsi.Close();
            }
        }

        /// <summary>
        /// Rebuilds InvalidAcTypes from an XML file, using campaigndir plus InvalidAcTypes.xml when
        /// fName is empty. Every Sqd start element adds one entry whose SqType is its first
        /// attribute, and a later CtIndex element with numeric text sets Ct on the most recently
        /// added entry. Returns true when the file existed and was read through, false when it does
        /// not exist; exceptions from the XML reader are not caught here and reach the caller.
        /// </summary>
        public bool ReadInvalidPlanes(string fName)
        {
            object BoolReadXml = false;
            if (Operators.CompareString(fName, "", false) == 0)
            {
                // campaigndir is joined without a separator, so it must end with a backslash.
                fName = campaigndir + @"InvalidAcTypes.xml";
            }
            // Cleared before the existence check, so a missing file leaves the list empty and the
            // method returns false.
            Array.Resize<InValidPlane>(ref InvalidAcTypes, 0);
            if (File.Exists(fName))
            {
                using (var reader = System.Xml.XmlReader.Create(fName))
                {
                    int InValidCounter = 0;
                    while (reader.Read())
                    {
                        if (reader.IsStartElement() && (Operators.CompareString(reader.Name, "Sqd", false) == 0))
                        {
                            string ac = reader.GetAttribute(0);
                            // The counter holds the newest entry's index plus one, which is where
                            // later CtIndex values are written.
                            InValidCounter = InvalidAcTypes.Length + 1;
                            Array.Resize<InValidPlane>(ref InvalidAcTypes, InValidCounter);
                            InvalidAcTypes[InValidCounter - 1].SqType = ac;
                        }
                        // Sqd start elements pass this test too, so every element, Sqd included,
                        // has the node after it probed for a value.
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            if (InValidCounter == 0)
                            {
                                InValidCounter = 1;
                            }
                            string Line = reader.Name;
                            // Moves the reader onto the element's next node, normally its text for
                            // a leaf element such as CtIndex; the outer Read then continues from
                            // there.
                            reader.Read();
                            // Only a non-empty value without a line break is kept, so the
                            // indentation whitespace after a container element reads as an empty
                            // value rather than a number.
                            string Value = !(!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine)) ? "" : reader.Value;
                            // Ct is set only for a numeric CtIndex; any other value leaves the
                            // entry's Ct as it was.
                            if ((Operators.CompareString(Line, "CtIndex", false) == 0) && Versioned.IsNumeric(Value))
                            {
                                InvalidAcTypes[InValidCounter - 1].Ct = Conversions.ToInteger(Value);
                            }
                        }
                    }
                    // Reached only when the whole document was read without an exception.
                    BoolReadXml = true;
                }
            }
            return Conversions.ToBoolean(BoolReadXml);
        }
        /// <summary>
        /// Loads the file named by SaveFile and everything that depends on it. Nothing past the
        /// initial reset happens unless the extension is .tac, .trn or .cam. After ReadFile and the
        /// version probe, a CancelLoad raised during LoadCampObjDataXml wipes the partly loaded
        /// data again instead of reading the side files.
        /// </summary>
        private void LoadTE()
        {
            // Clearing before the extension check means a rejected file still leaves the previous
            // mission unloaded.
            ClearMissionData();
            ConversionMode = false;
            OrigFileName = SaveFile;
            string FileExt = Path.GetExtension(SaveFile);
            FileExt = FileExt.ToLowerInvariant();
            // Lowercasing and stripping spaces lets extensions such as ".CAM" or ". tac" match the
            // comparisons below.
            FileExt = FileExt.Replace(" ", "");
            if (((Operators.CompareString(FileExt, ".tac", false) == 0) | (Operators.CompareString(FileExt, ".trn", false) == 0)) | (Operators.CompareString(FileExt, ".cam", false) == 0))
            {
                // Marked not loaded while reading, so the flag becomes true only after every step
                // below has run without throwing.
                blnMissionLoaded = false;
                ReadFile(SaveFile);
                try
                {
                    // If GetFileVersion throws, the version falls back to 73, which lies inside
                    // the 1 to 105 range that later gates ReadObjString.
                    intFileVer = GetFileVersion(SaveFile);
                }
                catch
                {
                    intFileVer = 73;
                }
                SortFiles();
                LoadCampObjDataXml();
                // CancelLoad is checked only after LoadCampObjDataXml; a second ClearMissionData
                // then discards the main file and sorted data rather than leaving them half
                // loaded.
                if (CancelLoad)
                {
                    ClearMissionData();
                    ConversionMode = false;
                }
                else
                {
                    ReadTePlanes("");
                    ReadTeUnits("");
                    // IsAF skips both aircraft lists. Otherwise MinorPart 36 or more together with
                    // Build 22931 or later reads the InvalidAcTypes XML, and anything else uses
                    // ReadValidPlanes; MinorPart 36 with Build 22000, for example, takes the older
                    // branch.
                    if (!IsAF)
                    {
                        if ((MinorPart >= 36) & (Build >= 22931))
                        {
                            ReadInvalidPlanes("");
                        }
                        else
                        {
                            ReadValidPlanes("");
                        }
                    }
                    ReadThr();
                    ReadPatchList();
                    // Object strings are read only when MinorPart is 36 or more, Build is above
                    // 23081 and the file version is from 1 to 105; a version of 0 or of 106 and up
                    // skips them.
                    if (((MinorPart >= 36) & (Build > 23081)) && ((intFileVer > 0) & (intFileVer < 106)))
                    {
                        ReadObjString();
                    }
                    // The texture file shares the save file's folder and base name with the
                    // extension swapped, so "mission.tac" becomes "mission.skn".
                    SkinFile = Path.ChangeExtension(SaveFile, "skn");
                    ReadMissionSqTex(SkinFile);
                    // Runs after all tables are loaded, and shows its warning box whenever any
                    // clash was found.
                    CheckForDoubleCampId(true);
                    Array.Resize<ForceDenyLink>(ref this.arrForceDenyLink, 0);
                    blnMissionLoaded = true;
                    // Missions with more than 50 units open with the squadron selection, smaller
                    // ones with all units; exactly 50 counts as small.
                    if (this.UnitTable.Length > 50)
                    {
                        this.SetSquadron();
                    }
                    else
                    {
                        this.SetAllUnits();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the lowest objective campId but never more than 1000: ids 5 and 12 give 5, ids
        /// 1200 and 1500 give 1000, and no objectives give 1000.
        /// </summary>
        private int FirstObjCampId()
        {
            int objCampId = 1000;
            int loopTo = ObjectiveTable.Length - 1;
            for (int i = 0; i <= loopTo; i++)
                objCampId = Math.Min(ObjectiveTable[i].campId, objCampId);
            return objCampId;
        }

        /// <summary>
        /// Finds an unused campId at or above FirstObjCampId by collecting every objective and unit
        /// campId, sorting them, and stepping the candidate up each time it meets an equal value.
        /// Sorting makes one pass enough and duplicates are passed over: starting at 1 with used
        /// ids 1, 2, 2, 3, 5 the candidate goes 1, 2, 3, 4 and 4 is returned. The id is not
        /// reserved; callers write it into UnitTable before the next call so the next scan counts
        /// it.
        /// </summary>
        private int FreeUnitCampId(int Type)
        {
            var usedId = new int[] { };
            int freeId = FirstObjCampId();
            int loopTo = ObjectiveTable.Length - 1;
            int i;
            for (i = 0; i <= loopTo; i++)
            {
                Array.Resize(ref usedId, usedId.Length + 1);
                usedId[usedId.Length - 1] = ObjectiveTable[i].campId;
            }

            int loopTo1 = UnitTable.Length - 1;
            int ui;
            for (ui = 0; ui <= loopTo1; ui++)
            {
                Array.Resize(ref usedId, usedId.Length + 1);
                usedId[usedId.Length - 1] = UnitTable[ui].campId;
            }

            Array.Sort(usedId);
            if (usedId.Length != 0)
            {
                int loopTo2 = usedId.Length - 1;
                int k;
                for (k = 0; k <= loopTo2; k++)
                {
                    if (freeId == usedId[k])
                        freeId += 1;
                }
            }
            else
            {
                // An empty list means there are no objectives and no units; LastObjCampId then
                // returns 0, so the result is 1.
                freeId = LastObjCampId() + 1;
            }

            return freeId;
        }

        /// <summary>
        /// Finds a package index by an int key: while MinorPart is below 33 the key is matched
        /// against campId, from 33 on against name_id. Returns the first matching index, or -1 when
        /// nothing matches or the table is empty.
        /// </summary>
        public int GetPackageNrByName(int Name)
        {
            int loopTo = PackageTable.Length - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                if (Conversions.ToDouble(MinorPart) < 33D)
                {
                    if (Name == PackageTable[i].campId)
                    {
                        return i;
                    }
                }
                else if (Name == PackageTable[i].name_id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the highest objective campId, or 0 when there are no objectives or every id is
        /// below 0.
        /// </summary>
        private int LastObjCampId()
        {
            int objCampId = 0;
            int loopTo = ObjectiveTable.Length - 1;
            for (int i = 0; i <= loopTo; i++)
                objCampId = Math.Max(ObjectiveTable[i].campId, objCampId);
            return objCampId;
        }

        /// <summary>
        /// Finds campIds shared by two entities, records each clashing id in CampIdError and builds
        /// a warning text. Clashes between objectives are only reported. A unit that shares an id
        /// with an objective or another unit gets a new id from FreeUnitCampId, copied into the
        /// squadron, flight, package, battalion, brigade or task force entry found for the unit's
        /// id. The text is shown only when showMessage is true.
        /// </summary>
        public void CheckForDoubleCampId(bool showMessage)
        {
            string str = "";
            // CampIdError restarts empty on each call, so it lists only this run's clashes; an id
            // is added once per reported clash and can repeat.
            Array.Resize(ref CampIdError, 0);
            int loopTo = ObjectiveTable.Length - 1;
            int i;
            for (i = 0; i <= loopTo; i++)
            {
                int checkId = ObjectiveTable[i].campId;
                int loopTo1 = ObjectiveTable.Length - 1;
                int ia;
                for (ia = 0; ia <= loopTo1; ia++)
                {
                    // Each objective pair is seen from both sides, so two objectives sharing id 40
                    // add 40 twice and produce two lines with the objective numbers swapped.
                    if (ia != i && checkId == ObjectiveTable[ia].campId)
                    {
                        Array.Resize(ref CampIdError, CampIdError.Length + 1);
                        CampIdError[CampIdError.Length - 1] = checkId;
                        str = str
                              + "CampID: "
                              + Conversions.ToString(checkId)
                              + " is used by both Objective Nr: "
                              + Conversions.ToString(i)
                              + " and Objective Nr: "
                              + Conversions.ToString(ia)
                              + "   \r\n";
                    }
                }

                int loopTo2 = UnitTable.Length - 1;
                int u;
                for (u = 0; u <= loopTo2; u++)
                {
                    // Each lookup that finds the unit's id in a table assigns yet another fresh
                    // id, so a unit found in several tables keeps whichever assignment came last.
                    if (checkId == UnitTable[u].campId)
                    {
                        int S = GetSquadNr(UnitTable[u].id);
                        if (S != -1)
                        {
                            // UnitTable is updated before the matching table so the next
                            // FreeUnitCampId call already counts this id as used.
                            UnitTable[u].campId = (short)FreeUnitCampId(3);
                            SquadronTable[S].campId = UnitTable[u].campId;
                        }

                        S = GetFlightNr(UnitTable[u].id);
                        if (S != -1)
                        {
                            UnitTable[u].campId = (short)FreeUnitCampId(1);
                            FlightTable[S].campId = UnitTable[u].campId;
                        }

                        S = GetPackageNr(UnitTable[u].id);
                        if (S != -1)
                        {
                            UnitTable[u].campId = (short)FreeUnitCampId(2);
                            PackageTable[S].campId = UnitTable[u].campId;
                        }

                        S = GetBattalionNr(UnitTable[u].id);
                        if (S != -1)
                        {
                            UnitTable[u].campId = (short)FreeUnitCampId(1);
                            BattalionTable[S].campId = UnitTable[u].campId;
                        }

                        S = GetBrigadeNr(UnitTable[u].id);
                        if (S != -1)
                        {
                            UnitTable[u].campId = (short)FreeUnitCampId(2);
                            BrigadeTable[S].campId = UnitTable[u].campId;
                        }

                        S = GetTaskForceNr(UnitTable[u].id);
                        if (S != -1)
                        {
                            UnitTable[u].campId = (short)FreeUnitCampId(1);
                            TaskForceTable[S].campId = UnitTable[u].campId;
                        }

                        // checkId is the old shared value, so the error list and message show the
                        // id that clashed, not the replacement.
                        Array.Resize(ref CampIdError, CampIdError.Length + 1);
                        CampIdError[CampIdError.Length - 1] = checkId;
                        str = str
                              + "CampID: "
                              + Conversions.ToString(checkId)
                              + " is used by both Objective Nr: "
                              + Conversions.ToString(i)
                              + " and Unit Nr: "
                              + Conversions.ToString(u)
                              + "   \r\n";
                    }
                }
            }

            // Unit-against-unit pass. checkId is taken before the inner loop and the matching unit
            // ui is the one renumbered, so unit i keeps its id; with units 0, 1 and 2 all at id 7,
            // pass 0 renumbers units 1 and 2 when they are found in one of the six tables and
            // reports two clashes.
            int loopTo3 = UnitTable.Length - 1;
            for (i = 0; i <= loopTo3; i++)
            {
                int checkId = UnitTable[i].campId;
                int loopTo4 = UnitTable.Length - 1;
                int ui;
                for (ui = 0; ui <= loopTo4; ui++)
                {
                    if (ui != i && checkId == UnitTable[ui].campId)
                    {
                        int S = GetSquadNr(UnitTable[ui].id);
                        if (S != -1)
                        {
                            UnitTable[ui].campId = (short)FreeUnitCampId(3);
                            SquadronTable[S].campId = UnitTable[ui].campId;
                        }

                        S = GetFlightNr(UnitTable[ui].id);
                        if (S != -1)
                        {
                            UnitTable[ui].campId = (short)FreeUnitCampId(1);
                            FlightTable[S].campId = UnitTable[ui].campId;
                        }

                        S = GetPackageNr(UnitTable[ui].id);
                        if (S != -1)
                        {
                            UnitTable[ui].campId = (short)FreeUnitCampId(2);
                            PackageTable[S].campId = UnitTable[ui].campId;
                        }

                        S = GetBattalionNr(UnitTable[ui].id);
                        if (S != -1)
                        {
                            UnitTable[ui].campId = (short)FreeUnitCampId(1);
                            BattalionTable[S].campId = UnitTable[ui].campId;
                        }

                        S = GetBrigadeNr(UnitTable[ui].id);
                        if (S != -1)
                        {
                            UnitTable[ui].campId = (short)FreeUnitCampId(2);
                            BrigadeTable[S].campId = UnitTable[ui].campId;
                        }

                        S = GetTaskForceNr(UnitTable[ui].id);
                        if (S != -1)
                        {
                            UnitTable[ui].campId = (short)FreeUnitCampId(1);
                            TaskForceTable[S].campId = UnitTable[ui].campId;
                        }

                        Array.Resize(ref CampIdError, CampIdError.Length + 1);
                        CampIdError[CampIdError.Length - 1] = checkId;
                        str = str
                              + "CampID: "
                              + Conversions.ToString(checkId)
                              + " is used by both Unit Nr: "
                              + Conversions.ToString(i)
                              + " and Unit Nr: "
                              + Conversions.ToString(ui)
                              + "   \r\n";
                    }
                }
            }

            // The header and closing note are added only when at least one clash line was built.
            if (Operators.CompareString(str, "", false) != 0)
            {
                str = "Every entity should have a unique CampID.\r\n\r\n"
                      + str
                      + "\r\nThe CampIDs for the Units have been changed to a different Nr.\r\nMission needs to be save to take effect.";
                if (showMessage)
                {
                    MessageBox.Show(str, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Loads per-squadron texture choices from the .skn file into MissionSqTexSets, only for
        /// BMS and only when the file exists; otherwise the sets stay empty with a count of 0 and
        /// no comment. The file's first line holds the number of sets, the following lines hold the
        /// sets, and the lines after those become MissionSqTexComment.
        /// </summary>
        private void ReadMissionSqTex(string fName)
        {
            // Starts with one slot and appends an empty slot after each read, so the array always
            // ends with one null entry past the last file line.
            string[] arrLines = new string[1];
            Array.Resize<SqTexSet>(ref this.MissionSqTexSets, 0);
            this.NrOfMissionSqTexSets = 0;
            this.MissionSqTexComment = "";
            if (this.FalconVer == FalconType.BMS && File.Exists(fName))
            {
                using FileStream fsi = new FileStream(fName, FileMode.Open);
                StreamReader srdr = new StreamReader(fsi);
                try
                {
                    while (!srdr.EndOfStream)
                    {
                        arrLines[arrLines.Length - 1] = srdr.ReadLine();
                        Array.Resize<string>(ref arrLines, arrLines.Length + 1);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error has occurred with reading file:\r\n" + fName + "\r\nError: " + ex.Message, "Open File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // On a read error the sets stay empty; the using declaration still disposes
                    // the stream on this early return.
                    return;
                }
                fsi.Flush();
                fsi.Close();
                // A first line that is not a number makes this conversion throw, and nothing here
                // catches it.
                this.NrOfMissionSqTexSets = Conversions.ToInteger(arrLines[0]);
                // At most 256 sets are kept; a larger count is clamped, and the loop below stops
                // after 256 stored sets.
                if (this.NrOfMissionSqTexSets > 256)
                {
                    this.NrOfMissionSqTexSets = 256;
                }
                Array.Resize<SqTexSet>(ref this.MissionSqTexSets, this.NrOfMissionSqTexSets);
                int j = 0;
                int in1 = arrLines.Length - 1;
                // j counts sets actually stored; blank, null or incomplete lines are skipped
                // without advancing j, so N sets can come from more than N lines.
                for (int i = 1; i <= in1 && j < this.NrOfMissionSqTexSets; i++)
                {
                    string type = "";
                    string subType = "";
                    string specific = "";
                    if (arrLines[i] != null)
                    {
                        string Line = arrLines[i];
                        if (Operators.CompareString(Line, "", false) != 0)
                        {
                            int ScanStart = this.FirstSpace(Line);
                            string strTeam = Strings.Mid(Line, 1, ScanStart - 1);
                            // The first token is the team; a line whose first token is not numeric
                            // holds no set and is skipped. The second token, the squadron, is
                            // checked the same way.
                            if (Versioned.IsNumeric(strTeam))
                            {
                                Line = Strings.Mid(Line, ScanStart, Line.Length);
                                Line = Strings.Trim(Line);
                                if (Operators.CompareString(Line, "", false) != 0)
                                {
                                    ScanStart = this.FirstSpace(Line);
                                    string strSq = Strings.Mid(Line, 1, ScanStart - 1);
                                    if (Versioned.IsNumeric(strSq))
                                    {
                                        Line = Strings.Mid(Line, ScanStart, Line.Length);
                                        Line = Strings.Trim(Line);
                                        if (Operators.CompareString(Line, "", false) != 0)
                                        {
                                            string strTex;
                                            // Both alternatives require Build 17716 or later and
                                            // MinorPart 34 or more, which selects the layout with
                                            // texture, subtype and specific fields; older versions
                                            // take the whole remainder as the texture.
                                            if (((MinorPart >= 34) & (Build >= 17716)) | ((MinorPart >= 35) & (Build >= 17716)))
                                            {
                                                ScanStart = this.FirstSpace(Line);
                                                strTex = Strings.Mid(Line, 1, ScanStart - 1);
                                                // From Build 17875 a type field follows the texture;
                                                // before that the type is fixed at 1.
                                                if (((MinorPart >= 34) & (Build >= 17875)) | ((MinorPart >= 35) & (Build >= 17875)))
                                                {
                                                    Line = Strings.Mid(Line, ScanStart, Line.Length);
                                                    Line = Strings.Trim(Line);
                                                    if (Operators.CompareString(Line, "", false) == 0)
                                                    {
                                                        continue;
                                                    }
                                                    ScanStart = this.FirstSpace(Line);
                                                    type = Strings.Mid(Line, 1, ScanStart - 1);
                                                }
                                                else
                                                {
                                                    type = Conversions.ToString(1);
                                                }
                                                Line = Strings.Mid(Line, ScanStart, Line.Length);
                                                Line = Strings.Trim(Line);
                                                // A line that ends early in the newer layout is
                                                // dropped with continue, so no partial set is stored
                                                // and j does not advance.
                                                if (Operators.CompareString(Line, "", false) == 0)
                                                {
                                                    continue;
                                                }
                                                ScanStart = this.FirstSpace(Line);
                                                subType = Strings.Mid(Line, 1, ScanStart - 1);
                                                Line = Strings.Mid(Line, ScanStart, Line.Length);
                                                Line = Strings.Trim(Line);
                                                if (Operators.CompareString(Line, "", false) == 0)
                                                {
                                                    continue;
                                                }
                                                // specific takes everything left, so "1 5 3 1 2 7"
                                                // in the newest layout gives team 1, squadron 5,
                                                // texture 3, type 1, subtype 2 and specific 7.
                                                specific = Strings.Mid(Line, 1, Line.Length);
                                            }
                                            else
                                            {
                                                strTex = Strings.Mid(Line, 1, Line.Length);
                                            }
                                            // Each field is stored only if numeric, leaving that
                                            // member unchanged otherwise while j still advances;
                                            // in the older layout type, subType and specific stay
                                            // empty and are never stored.
                                            if (Versioned.IsNumeric(strTeam))
                                            {
                                                this.MissionSqTexSets[j].team = Conversions.ToInteger(strTeam);
                                            }
                                            if (Versioned.IsNumeric(strSq))
                                            {
                                                this.MissionSqTexSets[j].sq = Conversions.ToInteger(strSq);
                                            }
                                            if (Versioned.IsNumeric(strTex))
                                            {
                                                this.MissionSqTexSets[j].tex = Conversions.ToInteger(strTex);
                                            }
                                            if (Versioned.IsNumeric(type))
                                            {
                                                this.MissionSqTexSets[j].type = Conversions.ToInteger(type);
                                            }
                                            if (Versioned.IsNumeric(subType))
                                            {
                                                this.MissionSqTexSets[j].SubType = Conversions.ToInteger(subType);
                                            }
                                            if (Versioned.IsNumeric(specific))
                                            {
                                                this.MissionSqTexSets[j].Specific = Conversions.ToInteger(specific);
                                            }
                                            j++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The comment starts after the first N + 1 file lines, using the clamped count
                // rather than how many lines the loop consumed; the trailing null slot adds a
                // final empty line.
                int num = this.NrOfMissionSqTexSets + 1;
                int in2 = arrLines.Length - 1;
                for (int i = num; i <= in2; i++)
                {
                    this.MissionSqTexComment = this.MissionSqTexComment + arrLines[i] + "\r\n";
                }
            }
        }

        /// <summary>
        /// Fills PatchList from imageids.id and loads patches.idx into PatchresourceBundleReader.
        /// The id file is searched in artdir's patches folder, then a version-specific folder, then
        /// the Falcon data art folder; if none exists a message is shown and patches.idx is never
        /// tried. PatchList is appended to, not emptied first.
        /// </summary>
        private void ReadPatchList()
        {
            var fName = artdir + @"patches\";
            string strFile = fName + "imageids.id";
            if (!File.Exists(strFile))
            {
                if (FalconVer == FalconType.BMS)
                {
                    fName = artdir + Theater + @"-art\art\patches\";
                }
                else if (FalconVer == FalconType.AF)
                {
                    fName = strFalconDir + @"\art\patches\";
                }
                else if (FalconVer == FalconType.FreeFalcon)
                {
                    fName = artdir + Theater + @"-art\art\patches\";
                }
                else
                {
                    fName = artdir + Theater + @"-art\art\patches\";
                }

                strFile = fName + "imageids.id";
            }

            if (!File.Exists(strFile))
            {
                fName = strFalconDir + @"\data\art\patches\";
                strFile = fName + "imageids.id";
            }

            if (!File.Exists(strFile))
            {
                MessageBox.Show("Could NOT find file: " + strFile, "Message", MessageBoxButtons.OK);
            }
            else
            {
                var fsi = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var srdr = new StreamReader(fsi);
                char ch9 = '\t';
                try
                {
                    while (!srdr.EndOfStream)
                    {
                        string strLine = L.FixName(srdr.ReadLine());
                        if (!Information.IsNothing(strLine))
                        {
                            strLine = strLine.Replace(ch9.ToString(), " ");
                            // pos is the 0-based index of the first space and Mid is 1-based, so
                            // pname is the text before the space and pid the trimmed text from the
                            // space on: "cockpit 1234" gives "cockpit" and "1234". A line with no
                            // space gives pos -1, which Mid rejects as a negative length, so the
                            // catch reports it and the remaining lines are not read.
                            int pos = strLine.IndexOf(" ");
                            string pname = Strings.Mid(strLine, 1, pos);
                            string pid = Strings.Trim(Strings.Mid(strLine, pos + 1));
                            // CompareString treats null as empty, so this requires a non-empty
                            // name, which rules out a line starting with a space where pos is 0.
                            if ((Operators.CompareString(pname, null, false) != 0) && Versioned.IsNumeric(pid))
                            {
                                Array.Resize(ref PatchList, PatchList.Length + 1);
                                PatchList[PatchList.Length - 1].pName = pname;
                                PatchList[PatchList.Length - 1].ID = Conversions.ToInteger(pid);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error has occurred with reading the imageids.id file! Error: " + ex.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                // Closing after the try means the stream is also closed when a parse error stopped
                // the loop.
                fsi.Flush();
                fsi.Close();

                // patches.idx is looked for under artdir's resource folder first, then under the
                // Falcon folder, where only the AF layout omits the data folder.
                var PatchPath = artdir + @"resource\patches.idx";
                if (!File.Exists(PatchPath))
                {
                    if (FalconVer == FalconType.BMS)
                    {
                        PatchPath = strFalconDir + @"\data\art\resource\patches.idx";
                    }
                    else if (FalconVer == FalconType.AF)
                    {
                        PatchPath = strFalconDir + @"\art\resource\patches.idx";
                    }
                    else if (FalconVer == FalconType.FreeFalcon)
                    {
                        PatchPath = strFalconDir + @"\data\art\resource\patches.idx";
                    }
                    else
                    {
                        PatchPath = strFalconDir + @"\data\art\resource\patches.idx";
                    }
                }

                if (File.Exists(PatchPath))
                {
                    PatchresourceBundleReader.Load(PatchPath);
                }
                else
                {
                    MessageBox.Show("Could NOT find file: " + PatchPath, "Message", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Rebuilds TeUnits from teunits.lst, defaulting to the campaign folder when fName is
        /// empty. Each non-blank line that IsComment does not flag adds one entry, and only lines
        /// with at least three space-separated tokens fill it as Side, SubType and Specific. If the
        /// file is missing a warning is shown and TeUnits keeps its previous contents.
        /// </summary>
        void ReadTeUnits(string fName)
        {
            if (Operators.CompareString(fName, "", false) == 0)
            {
                fName = campaigndir + @"teunits.lst";
            }
            if (File.Exists(fName))
            {
                FileStream fsi = new FileStream(fName, FileMode.Open);
                StreamReader srdr = new StreamReader(fsi);
                char ch9 = '\t';
                char ch2 = ' ';
                string[] strArray = new string[0];
                string name = "";
                // Cleared only once the file is known to exist.
                Array.Resize<TeUnits>(ref this.TeUnits, 0);
                while (!srdr.EndOfStream)
                {
                    string Line = srdr.ReadLine();
                    Line = Line.Replace(ch9, ch2);
                    Line = Strings.Trim(Line);
                    if (Operators.CompareString(Line, "", false) != 0)
                    {
                        if (!IsComment(Line))
                        {
                            // The entry is added before the token count is checked, so a line with
                            // fewer than three tokens still leaves an entry whose fields are not
                            // set.
                            Array.Resize<TeUnits>(ref this.TeUnits, this.TeUnits.Length + 1);
                            // Splitting on single spaces yields empty strings for runs of spaces;
                            // dropping them turns "2   14 3" into the tokens 2, 14 and 3.
                            string[] strArray2 = Strings.Split(Line, " ", -1, CompareMethod.Binary);
                            Array.Resize<string>(ref strArray, 0);
                            int loopTo = strArray2.Length - 1;
                            for (int i = 0; i <= loopTo; i++)
                            {
                                if (Operators.CompareString(strArray2[i], "", false) != 0)
                                {
                                    Array.Resize<string>(ref strArray, strArray.Length + 1);
                                    strArray[strArray.Length - 1] = strArray2[i];
                                }
                            }
                            // Tokens past the third are ignored, and a non-numeric token leaves
                            // its field unset.
                            if (strArray.Length > 2)
                            {
                                this.TeUnits[this.TeUnits.Length - 1].Name = name;
                                if (Versioned.IsNumeric(strArray[0]))
                                {
                                    this.TeUnits[this.TeUnits.Length - 1].Side = Conversions.ToInteger(strArray[0]);
                                }
                                if (Versioned.IsNumeric(strArray[1]))
                                {
                                    this.TeUnits[this.TeUnits.Length - 1].SubType = Conversions.ToInteger(strArray[1]);
                                }
                                if (Versioned.IsNumeric(strArray[2]))
                                {
                                    this.TeUnits[this.TeUnits.Length - 1].Specific = Conversions.ToInteger(strArray[2]);
                                }
                            }
                        }
                    }
                }
                fsi.Close();
                fsi.Dispose();
            }
            else
            {
                MessageBox.Show("Could not find file: " + fName, "Warning");
            }
        }

        private void SetSquadron()
        {
            SelUnit = (int)SelUnitType.Squadron;
        }

        private void SetAllUnits()
        {
            SelUnit = (int)SelUnitType.AllUnits;
        }

        /// <summary>
        /// Treats a line as a comment when its first two characters are "//" or "\\"; a single
        /// slash, or a comment after other text, does not count. ReadTeUnits trims lines before
        /// calling this, so indented comments are still recognised there.
        /// </summary>
        public bool IsComment(string Line)
        {
            bool RetValue = false;
            // Mid returns fewer characters for shorter lines, so a one-character line never
            // matches.
            string tmp2 = Strings.Mid(Line, 1, 2);
            if (Operators.CompareString(tmp2, "//", false) == 0)
            {
                RetValue = true;
            }
            if (Operators.CompareString(tmp2, @"\\", false) == 0)
            {
                RetValue = true;
            }

            return RetValue;
        }
    }
}
