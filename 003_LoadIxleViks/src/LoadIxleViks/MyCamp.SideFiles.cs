/*
 * Loads the campaign's side data files into MyCamp's arrays: mission squadron texture sets, the
 * off-map airbase list, unit identity text, text IDs, valid aircraft and image IDs. Each reader
 * first empties its target array, then reads the file line by line and grows the array by one slot
 * for each line it accepts. Paths come from the members artdir, strFalconDir, campaigndir and
 * ProgramPath, and several readers fall back to a per-FalconVer install path when the first path
 * is missing. ReadValidPlanes needs classTableEntries loaded beforehand. Its name lookup goes
 * through GetPlaneUnitSqCT and GetValidAcVehicle, so UnitDataEntries and VehicleDataEntries should
 * also be loaded by then. Problems are mostly reported with message boxes rather than thrown.
 */
using BMSUtils;
using static BMSUtils.F4Structs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks
{
    public partial class MyCamp
    {
        // 2/19/2020-Handle New MissionSqTex File Format
        private void ReadMissionSqTex(string fName)
        {
            // TextArray starts with one slot. Each line read fills the last slot and then adds a
            // new empty one, so after N lines it holds N+1 elements and the last is null. Index 0
            // is the header line with the set count.
            string[] TextArray = new string[1];

            // Reset members
            Array.Resize(ref MissionSqTexSets, 0);
            // The reset comes before the version switch, so for a version other than BMS, or a
            // missing file, the method ends with no sets and an empty comment.
            NrOfMissionSqTexSets = 0;
            MissionSqTexComment = "";

            // Only the BMS case reads anything; other versions keep the reset state.
            switch (FalconVer)
            {
                case FalconType.BMS:
                    // Read in strings
                    if (File.Exists(fName))
                    {
                        // The using declaration disposes the stream when the enclosing block ends,
                        // including on the early return from the catch.
                        using var fs = new FileStream(fName, FileMode.Open);
                        var sr = new StreamReader(fs);
                        try
                        {
                            // Read in values
                            while (!sr.EndOfStream)
                            {
                                TextArray[TextArray.Length - 1] = sr.ReadLine();
                                Array.Resize(ref TextArray, TextArray.Length + 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            // After a read error the method returns, so the count stays 0, the set
                            // array stays empty and the comment stays empty.
                            MessageBox.Show("An error has occurred with reading file:" + Constants.vbCrLf + fName + Constants.vbCrLf + "Error: " + ex.Message, "Open File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        fs.Flush();
                        fs.Close();
                        // The header line gives the number of sets to fill.
                        NrOfMissionSqTexSets = Conversions.ToInteger(TextArray[0]);
                        // The count is clamped to 256. For example, a header of 300 fills only 256
                        // sets, and lines from index 257 onward end up in the comment text below.
                        if (NrOfMissionSqTexSets > 256)
                        {
                            NrOfMissionSqTexSets = 256;
                        }

                        Array.Resize(ref MissionSqTexSets, NrOfMissionSqTexSets);
                        // j counts accepted sets and is the write index into MissionSqTexSets,
                        // while i walks the raw lines. A line rejected by continue does not
                        // advance j, so it uses no slot.
                        int j = 0;
                        int loopTo = checked(TextArray.Length - 1);
                        for (int i = 1; i <= loopTo; i++)
                        {
                            // Once the declared number of sets is filled, the remaining lines are
                            // not parsed as sets.
                            if (j >= NrOfMissionSqTexSets)
                            {
                                // Exit For - Range Exceeded
                                break;
                            }

                            // Type, SubType and Specific
                            string strType = "";
                            string strSubType = "";
                            string strSpecific = "";
                            string strLine = TextArray[i];
                            // The null test also catches the trailing null slot left by the
                            // reading loop.
                            if (strLine == null || Operators.CompareString(strLine, "", false) == 0)
                            {
                                // skip line
                                continue;
                            }

                            // Split Line by spaces: Team Sq Tex [Type] [SubType] [Specific]
                            int cFirst = FirstSpace(strLine);
                            // Each token is the cFirst-1 characters before position cFirst, so
                            // cFirst is used as the 1-based position of the separating space. The
                            // following Mid keeps that space, and Trim removes it. A non-numeric
                            // team token rejects the line.
                            string team = Strings.Mid(strLine, 1, cFirst - 1);
                            if (!Versioned.IsNumeric(team))
                            {
                                continue;
                            }

                            strLine = Strings.Mid(strLine, cFirst, strLine.Length);
                            strLine = Strings.Trim(strLine);
                            // A line that holds only a team number is rejected.
                            if (Operators.CompareString(strLine, "", false) == 0)
                            {
                                continue;
                            }

                            cFirst = FirstSpace(strLine);
                            // The squadron token is split off the same way and must also be
                            // numeric.
                            string sq = Strings.Mid(strLine, 1, cFirst - 1);
                            if (!Versioned.IsNumeric(sq))
                            {
                                continue;
                            }

                            strLine = Strings.Mid(strLine, cFirst, strLine.Length);
                            strLine = Strings.Trim(strLine);
                            // A line with nothing after the squadron is rejected, so the texture
                            // field is required in every format.
                            if (Operators.CompareString(strLine, "", false) == 0)
                            {
                                continue;
                            }

                            string tex;
                            // The layout depends on version. With MinorPart at least 34 and Build
                            // at least 17716, the texture is followed by subtype and specific, and
                            // from Build 17875 a type field sits between them. Example at build
                            // 17875: "2 7 15 1 3 4" gives team 2, sq 7, tex 15, type 1, subtype 3,
                            // specific 4.
                            if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17716)
                            {
                                cFirst = FirstSpace(strLine);
                                tex = Strings.Mid(strLine, 1, cFirst - 1);
                                // For builds 17716 up to 17874 the line is "team sq tex subtype
                                // specific", so the token after the texture is read as the
                                // subtype.
                                if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17875)
                                {
                                    strLine = Strings.Mid(strLine, cFirst, strLine.Length);
                                    strLine = Strings.Trim(strLine);
                                    if (Operators.CompareString(strLine, "", false) == 0)
                                    {
                                        continue;
                                    }

                                    cFirst = FirstSpace(strLine);
                                    strType = Strings.Mid(strLine, 1, cFirst - 1);
                                }
                                else
                                {
                                    // Type is not in the file for older builds
                                    strType = Conversions.ToString(1);
                                }

                                // This drops the token just read: the texture for builds before
                                // 17875, otherwise the type.
                                strLine = Strings.Mid(strLine, cFirst, strLine.Length);
                                strLine = Strings.Trim(strLine);
                                if (Operators.CompareString(strLine, "", false) == 0)
                                {
                                    continue;
                                }

                                cFirst = FirstSpace(strLine);
                                strSubType = Strings.Mid(strLine, 1, cFirst - 1);
                                strLine = Strings.Mid(strLine, cFirst, strLine.Length);
                                strLine = Strings.Trim(strLine);
                                // A line that ends after the subtype is rejected, so in the newer
                                // formats every field through Specific must be present.
                                if (Operators.CompareString(strLine, "", false) == 0)
                                {
                                    continue;
                                }

                                // Specific takes the whole remainder. Any further text on the line
                                // stays in it and makes the numeric test below fail, leaving
                                // Specific at its prior value.
                                strSpecific = Strings.Mid(strLine, 1, strLine.Length);
                            }
                            else
                            {
                                // In the old format the texture takes the rest of the line.
                                // Example: "1 5 12" gives team 1, sq 5, tex 12, and type, subtype
                                // and specific stay empty and are not assigned.
                                tex = Strings.Mid(strLine, 1, strLine.Length);
                            }

                            // team and sq already passed the numeric test above. A field that
                            // fails its test is skipped and keeps whatever the element held after
                            // the resize.
                            if (Versioned.IsNumeric(team))
                            {
                                MissionSqTexSets[j].team = Conversions.ToInteger(team);
                            }

                            if (Versioned.IsNumeric(sq))
                            {
                                MissionSqTexSets[j].sq = Conversions.ToInteger(sq);
                            }

                            if (Versioned.IsNumeric(tex))
                            {
                                MissionSqTexSets[j].tex = Conversions.ToInteger(tex);
                            }

                            if (Versioned.IsNumeric(strType))
                            {
                                MissionSqTexSets[j].type = Conversions.ToInteger(strType);
                            }

                            if (Versioned.IsNumeric(strSubType))
                            {
                                MissionSqTexSets[j].SubType = Conversions.ToInteger(strSubType);
                            }

                            if (Versioned.IsNumeric(strSpecific))
                            {
                                MissionSqTexSets[j].Specific = Conversions.ToInteger(strSpecific);
                            }

                            j = checked(j + 1);
                        }

                        // Everything after the sets is kept as comment
                        int EndArray = checked(NrOfMissionSqTexSets + 1);
                        int loopTo1 = checked(TextArray.Length - 1);
                        for (int k = EndArray; k <= loopTo1; k++)
                        {
                            MissionSqTexComment = MissionSqTexComment + TextArray[k] + Constants.vbCrLf;
                        }
                    }

                    break;
            }
        }

        // 2/19/05 v5.37 Added Ability to rebuild OffMapAbLocations.dat
        private void ReadOffMapAb()
        {
            // The file name is ProgramPath plus the first CampaignTable entry's theater name, so
            // that table must hold at least one entry before this runs.
            string fName = ProgramPath + @"\" + CampaignTable[0].TheaterName + "_OffMapAbList.dat";

            // Deleet struct array
            Array.Resize(ref OffMapAbList, 0);
            // A missing file leaves OffMapAbList empty and shows no message.
            if (File.Exists(fName))
            {
                try
                {
                    // FileShare.ReadWrite allows the file to be opened even while another process
                    // has it open for writing.
                    var fs = new FileStream(fName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    var sr = new StreamReader(fs);
                    var LinesScanned = 0;
                    StationComments = "";
                    while (!sr.EndOfStream)
                    {
                        string TempLine = sr.ReadLine();
                        TempLine = TempLine.Replace("\t", " "); // replace tabs with spaces
                        // A line is used only if its first character is not '#' and, after tab
                        // replacement, it is longer than three characters. Both operands of & are
                        // evaluated.
                        if (Operators.CompareString(Strings.Mid(TempLine, 1, 1), "#", false) != 0 & TempLine.Length > 3)
                        {
                            // ignore # comments
                            //  Split the line by commas
                            var Text = Strings.Split(TempLine, ",", -1, CompareMethod.Binary);
                            // Lines with fewer than four comma-separated fields are dropped, and
                            // fields past the fourth are ignored. Example: "Name,100,200,2" gives
                            // Name "Name", X 100, Y 200, Side 2.
                            if (Text.Count() >= 4)
                            {
                                // Resize struct array by 1
                                Array.Resize(ref OffMapAbList, checked(OffMapAbList.Length + 1));
                                int TempLen = checked(OffMapAbList.Length - 1);
                                OffMapAbList[TempLen].Name = Text[0];
                                // A non-integer X, Y or Side throws into the catch. The slot added
                                // for that line keeps its Name with default numbers, and earlier
                                // entries remain.
                                OffMapAbList[TempLen].X = Conversions.ToInteger(Text[1]);
                                OffMapAbList[TempLen].Y = Conversions.ToInteger(Text[2]);
                                OffMapAbList[TempLen].Side = Conversions.ToInteger(Text[3]);
                            }
                        }

                        LinesScanned = checked(LinesScanned + 1);
                    }

                    fs.Flush();
                    fs.Close();
                    fs.Dispose();
                }
                catch (Exception ex)
                {
                    // The message carries the full exception text, and the method then goes on to
                    // GC.Collect.
                    MessageBox.Show(@"An error has occurred with reading " + Constants.vbCrLf + fName + Constants.vbCrLf + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            GC.Collect();
        }


        // Load up the Unit Identity File
        private void ReadUnitIrc()
        {
            // The art directory is tried first; the per-version install path is used only when
            // that file is missing.
            Array.Resize(ref UnitsIrc, 0);
            string fName = artdir + @"main\" + "units.irc";
            // Forward slashes are turned into backslashes so the path matches the backslash-joined
            // parts.
            fName = fName.Replace("/", @"\");

            // Run through precedent of locations
            if (!File.Exists(fName))
            {
                // AF looks in art\main directly under strFalconDir. Every other version, including
                // the final else, looks in data\art\main.
                if (FalconVer == FalconType.BMS)
                {
                    fName = strFalconDir + @"\data\art\main\" + "units.irc";
                }
                else if (FalconVer == FalconType.AF)
                {
                    fName = strFalconDir + @"\art\main\" + "units.irc";
                }
                else if (FalconVer == FalconType.FreeFalcon)
                {
                    fName = strFalconDir + @"\data\art\main\" + "units.irc";
                }
                else
                {
                    fName = strFalconDir + @"\data\art\main\" + "units.irc";
                }
            }

            if (File.Exists(fName))
            {
                using var fs = new FileStream(fName, FileMode.Open);
                var sr = new StreamReader(fs);
                char TAB = '	';
                char SPACE = ' ';
                while (!sr.EndOfStream)
                {
                    string TempLine = sr.ReadLine();
                    TempLine = TempLine.Replace(TAB, SPACE);
                    TempLine = TempLine.Replace("	", " "); // replace tabs with spaces
                    TempLine = Strings.Trim(TempLine);
                    // Blank lines and lines that IsComment accepts are skipped; every other line
                    // adds one entry.
                    if (Operators.CompareString(TempLine, "", false) != 0 && IsComment(TempLine) == false)
                    {
                        Array.Resize(ref UnitsIrc, checked(UnitsIrc.Length + 1));
                        {
                            // The first token is discarded. IndexOf gives the 0-based space
                            // position, so Mid from FirstSpace+2 (1-based) starts just after the
                            // space. With no space, IndexOf returns -1, Mid starts at 1 and the
                            // whole line is kept.
                            int FirstSpace = TempLine.IndexOf(" ");
                            TempLine = Strings.Mid(TempLine, checked(FirstSpace + 2), TempLine.Length);
                            // The second token becomes Name and the trimmed rest becomes Text.
                            // Example: "7 Alpha First unit" gives Name "Alpha" and Text "First
                            // unit". With no further space, Name takes the whole remainder and
                            // Text is empty, because Mid starting past the end returns "".
                            FirstSpace = TempLine.IndexOf(" ");
                            if (FirstSpace < 0)
                                FirstSpace = TempLine.Length;
                            UnitsIrc[checked(UnitsIrc.Length - 1)].Name = Strings.Mid(TempLine, 1, FirstSpace);
                            TempLine = Strings.Mid(TempLine, checked(FirstSpace + 2), TempLine.Length);
                            UnitsIrc[checked(UnitsIrc.Length - 1)].Text = Strings.Trim(TempLine);
                        }
                    }
                }
            }
        }

        private void ReadTextIds()
        {
            // This reader has no fallback path: a missing textids.id leaves TextIds empty without
            // a message.
            Array.Resize(ref TextIds, 0);
            string fName = artdir + @"main\" + "textids.id";
            fName = fName.Replace("/", @"\");
            if (File.Exists(fName))
            {
                using var fs = new FileStream(fName, FileMode.Open);
                var sr = new StreamReader(fs);
                char TAB = '	';
                char SPACE = ' ';
                while (!sr.EndOfStream)
                {
                    string TempLine = sr.ReadLine();
                    TempLine = TempLine.Replace(TAB, SPACE);
                    TempLine = TempLine.Replace("	", " "); // replace tabs with spaces
                    TempLine = Strings.Trim(TempLine);
                    if (Operators.CompareString(TempLine, "", false) != 0 && IsComment(TempLine) == false)
                    {
                        // Each accepted line adds an entry even when its Id is not numeric; Id
                        // then keeps its default. Example: "ABC 42" gives Name "ABC" and Id 42,
                        // and a line with no space gives a Name only.
                        Array.Resize(ref TextIds, checked(TextIds.Length + 1));
                        int FirstSpace = TempLine.IndexOf(" ");
                        if (FirstSpace < 0)
                            FirstSpace = TempLine.Length;
                        TextIds[checked(TextIds.Length - 1)].Name = Strings.Mid(TempLine, 1, FirstSpace);
                        TempLine = Strings.Mid(TempLine, checked(FirstSpace + 2), TempLine.Length);
                        string StrTemp = Strings.Trim(TempLine);
                        if (Versioned.IsNumeric(StrTemp))
                        {
                            TextIds[checked(TextIds.Length - 1)].Id = Conversions.ToInteger(StrTemp);
                        }
                    }
                }
            }
        }

        // Load Valid planes, call after statTable has been read
        private void ReadValidPlanes(string fName)
        {
            // An empty fName selects ValidAc.act in the campaign directory.
            if (Operators.CompareString(fName, "", false) == 0)
            {
                fName = campaigndir + "ValidAc.act";
            }

            // Delete members
            Array.Resize(ref ValidPlanes, 0);
            // ArrayDim holds the count from the header line and stays 0 if no header is read.
            int ArrayDim = 0;
            if (File.Exists(fName))
            {
                using var fs = new FileStream(fName, FileMode.Open);
                var sr = new StreamReader(fs);
                char TAB = '	';
                char SPACE = ' ';
                var Array2 = new string[0];
                while (!sr.EndOfStream)
                {
                    // Read out one line at a time
                    string TempLine = sr.ReadLine();
                    TempLine = TempLine.Replace(TAB, SPACE);
                    TempLine = Strings.Trim(TempLine);
                    if (Operators.CompareString(TempLine, "", false) != 0)
                    {
                        // Line is not empty
                        if (IsComment(TempLine))
                        {
                            string TempStr = TempLine.Replace("/", "").Replace(@"\", "");
                            TempStr = Strings.Trim(TempStr);
                        }
                        else
                        {
                            // Splitting on single spaces yields empty strings for runs of spaces,
                            // so the loop keeps only non-empty tokens in Array2.
                            var TA = TempLine.Split(' ');
                            Array.Resize(ref Array2, 0);
                            int loopTo = checked(TA.Length - 1);
                            for (int k = 0; k <= loopTo; k++)
                            {
                                if (Operators.CompareString(TA[k], "", false) != 0)
                                {
                                    Array.Resize(ref Array2, checked(Array2.Length + 1));
                                    Array2[checked(Array2.Length - 1)] = TA[k];
                                }
                            }

                            // A one-token line is taken as the header only while ArrayDim is still
                            // 0. Later one-token lines are ignored, but a header of 0 leaves
                            // ArrayDim at 0, so a later one-token line could still set it.
                            if (Array2.Length == 1 & ArrayDim == 0)
                            {
                                // First entry ever - must be number of valid aircraft entries
                                ArrayDim = Conversions.ToInteger(Array2[0]);
                            }
                            else if (Array2.Length > 7)
                            {
                                // Resize the struct to hold the new entry
                                Array.Resize(ref ValidPlanes, checked(ValidPlanes.Length + 1));
                                // Data lines need at least eight tokens; lines with two to seven
                                // tokens are ignored. The first eight fill Domain, eClass, Type,
                                // SubType, Specific and the three Extra fields, and any
                                // non-numeric token leaves its field at the default.
                                int CurrP = checked(ValidPlanes.Length - 1);

                                // Fill the strutc with the data
                                if (Versioned.IsNumeric(Array2[0]))
                                {
                                    ValidPlanes[CurrP].Domain = Conversions.ToInteger(Array2[0]);
                                }

                                if (Versioned.IsNumeric(Array2[1]))
                                {
                                    ValidPlanes[CurrP].eClass = Conversions.ToInteger(Array2[1]);
                                }

                                if (Versioned.IsNumeric(Array2[2]))
                                {
                                    ValidPlanes[CurrP].Type = Conversions.ToInteger(Array2[2]);
                                }

                                if (Versioned.IsNumeric(Array2[3]))
                                {
                                    ValidPlanes[CurrP].SubType = Conversions.ToInteger(Array2[3]);
                                }

                                if (Versioned.IsNumeric(Array2[4]))
                                {
                                    ValidPlanes[CurrP].Specific = Conversions.ToInteger(Array2[4]);
                                }

                                if (Versioned.IsNumeric(Array2[5]))
                                {
                                    ValidPlanes[CurrP].Extra_1 = Conversions.ToInteger(Array2[5]);
                                }

                                if (Versioned.IsNumeric(Array2[6]))
                                {
                                    ValidPlanes[CurrP].Extra_2 = Conversions.ToInteger(Array2[6]);
                                }

                                if (Versioned.IsNumeric(Array2[7]))
                                {
                                    ValidPlanes[CurrP].Extra_3 = Conversions.ToInteger(Array2[7]);
                                }

                                // Set DataType
                                int loopTo1 = checked(classTableEntries.Length - 1);
                                // DataType is copied from the class table entry whose first five
                                // classInfo_ values match. The loop does not stop at a match, so
                                // with duplicates the last match wins; with none, DataType keeps
                                // its default.
                                for (int i = 0; i <= loopTo1; i++)
                                {
                                    if (ValidPlanes[CurrP].Domain == classTableEntries[i].vuClassData.classInfo_[0] && ValidPlanes[CurrP].eClass == classTableEntries[i].vuClassData.classInfo_[1] && ValidPlanes[CurrP].Type == classTableEntries[i].vuClassData.classInfo_[2] && ValidPlanes[CurrP].SubType == classTableEntries[i].vuClassData.classInfo_[3] && ValidPlanes[CurrP].Specific == classTableEntries[i].vuClassData.classInfo_[4])
                                    {
                                        ValidPlanes[CurrP].DataType = classTableEntries[i].dataType;
                                    }
                                }
                            }
                        }
                    }
                }

                fs.Flush();
                fs.Close();
                fs.Dispose();
            }
            else
            {
                // On a missing file, ArrayDim stays 0 and ValidPlanes stays empty, so neither
                // count check below shows anything.
                MessageBox.Show("Could not find file: " + fName, "Warning");
            }

            // display a warning if number of entries not equal number on top of file
            if (ValidPlanes.Length > ArrayDim)
            {
                // A mismatch is only reported and the array keeps every entry read. For example, a
                // header of 10 with 12 data lines shows the MORE message and leaves 12 entries.
                MessageBox.Show("ValidAC.act has MORE entries than listed on the top!" + Constants.vbCrLf + "Nr on top: " + Conversions.ToString(ArrayDim) + ", Items: " + Conversions.ToString(ValidPlanes.Length), "Caution", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (ValidPlanes.Length < ArrayDim)
            {
                MessageBox.Show("ValidAC.act has LESS entries than listed on the top!" + Constants.vbCrLf + "Nr on top: " + Conversions.ToString(ArrayDim) + ", Items: " + Conversions.ToString(ValidPlanes.Length), "Caution", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Find the unique plane short name belonging to everey plane
            int loopTo2 = checked(ValidPlanes.Length - 1);
            // Each plane is matched by SubType and Specific to a class table entry, then to a
            // vehicle name. An empty Name means the chain failed at some step.
            for (int j = 0; j <= loopTo2; j++)
            {
                int CT = GetPlaneUnitSqCT(ValidPlanes[j].SubType, ValidPlanes[j].Specific);
                ValidPlanes[j].Name = GetValidAcVehicle(CT);
            }
        }

        // Get the sqadron short name, uses UnitDataEntries
        private string GetValidAcVehicle(int CT)
        {
            // The name comes from a chain of indices: class table entry CT, its dataType into
            // UnitDataEntries, that entry's first VehicleType as a class table index, that entry's
            // dataType into VehicleDataEntries, and finally the vehicle's Name. A failed check
            // along the way returns the empty string.
            string rTxt = "";
            if (Information.IsNothing(UnitDataEntries))
            {
                return rTxt;
            }

            if (CT != -1)
            {
                // CT must be a valid index into classTableEntries. The not-found value -1 is
                // handled above and returns an empty string.
                int PTR = classTableEntries[CT].dataType;
                if (PTR == -1)
                {
                    return rTxt;
                }

                if (PTR < UnitDataEntries.Length)
                {
                    // get ct of vehicle data - from unit data, this section is flightdata
                    int CTV = UnitDataEntries[PTR].VehicleType[0];
                    // The vehicle class index is bounds-checked before it indexes
                    // classTableEntries.
                    if (CTV >= 0 & CTV < classTableEntries.Length)
                    {
                        // get vehicle data
                        int PTRV = classTableEntries[CTV].dataType;
                        // After this message PTRV is still -1, so it fails the range test below
                        // and the empty string is returned.
                        if (PTRV == -1)
                        {
                            MessageBox.Show("Unit Squadron with CT: " + Conversions.ToString(CT) + Constants.vbCrLf + "has pointer to Vehicle CT: " + Conversions.ToString(CTV) + Constants.vbCrLf + "which has a bad pointer to the Vehicle itself." + Constants.vbCrLf + "The aircraft name can not be retrieved.", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        if (PTRV >= 0 & PTRV < VehicleDataEntries.Length)
                        {
                            // Plane name is Class Table shortname + 1 - Remove all illegal charactors
                            rTxt = L.FixName(new string(VehicleDataEntries[PTRV].Name));
                        }
                    }
                }
            }

            return rTxt;
        }

        // Get Squadron. Uses SubType and Specific to find plane, sets up relation between squadrons and vehicles
        private int GetPlaneUnitSqCT(int SubType, int Specific)
        {
            // The search is linear and returns the lowest matching index. For example, SubType 5
            // and Specific 2 return the first entry whose classInfo_ starts 2, 6, 3, 5, 2, and -1
            // if there is none.
            int loopTo = checked(classTableEntries.Length - 1);
            for (int i = 0; i <= loopTo; i++)
            {
                // Search for Unit of type Squadron of what ever size (Group, Element Flight Squadron etc)
                if (classTableEntries[i].vuClassData.classInfo_[0] == 2 & classTableEntries[i].vuClassData.classInfo_[1] == 6 & classTableEntries[i].vuClassData.classInfo_[2] == 3)
                {
                    if (classTableEntries[i].vuClassData.classInfo_[3] == SubType & classTableEntries[i].vuClassData.classInfo_[4] == Specific)
                    {
                        // Found it
                        return i;
                    }
                }
            }

            // NO entry found - return eror code
            return -1;
        }

        private void ReadImageIds()
        {
            // The same lookup order as units.irc applies: the art directory first, then the
            // per-version install path.
            Array.Resize(ref ImageIds, 0);
            string fName = artdir + @"main\" + "imageids.id";
            fName = fName.Replace("/", @"\");
            if (!File.Exists(fName))
            {
                if (FalconVer == FalconType.BMS)
                {
                    fName = strFalconDir + @"\data\art\main\" + "imageids.id";
                }
                else if (FalconVer == FalconType.AF)
                {
                    fName = strFalconDir + @"\art\main\" + "imageids.id";
                }
                else if (FalconVer == FalconType.FreeFalcon)
                {
                    fName = strFalconDir + @"\data\art\main\" + "imageids.id";
                }
                else
                {
                    fName = strFalconDir + @"\data\art\main\" + "imageids.id";
                }
            }

            // Unlike the other readers, this one closes its streams explicitly rather than with
            // using.
            if (File.Exists(fName))
            {
                var fs = new FileStream(fName, FileMode.Open);
                var sr = new StreamReader(fs);
                char TAB = '	';
                char SPACE = ' ';
                while (!sr.EndOfStream)
                {
                    string TempLine = sr.ReadLine();
                    TempLine = TempLine.Replace(TAB, SPACE);
                    TempLine = TempLine.Replace("	", " "); // replace tabs with spaces
                    TempLine = Strings.Trim(TempLine);
                    // Remove spaces
                    int Cnt = 0;
                    // Each Replace pass turns a run of n spaces into ceil(n/2), so 11 passes
                    // reduce any run of up to 2048 spaces to one, for example 5 → 3 → 2 → 1.
                    do
                    {
                        TempLine = TempLine.Replace("  ", " ");
                        Cnt = checked(Cnt + 1);
                    }
                    while (!(Cnt > 10));
                    // After collapsing, Split gives clean tokens. A blank line splits into one
                    // empty token, and any line with fewer than two tokens is skipped.
                    var TA = TempLine.Split(' ');
                    if (TA.Length > 1)
                    {
                        // The second token must be numeric and further tokens are ignored.
                        // Example: "IMG_A 300" gives Name "IMG_A" and ID 300.
                        if (Versioned.IsNumeric(TA[1]))
                        {
                            Array.Resize(ref ImageIds, checked(ImageIds.Length + 1));
                            ImageIds[checked(ImageIds.Length - 1)].Name = TA[0];
                            ImageIds[checked(ImageIds.Length - 1)].ID = Conversions.ToInteger(TA[1]);
                        }
                    }
                }
                sr.Close();
                fs.Close();
            }
            else
            {
                // The message names only the file, not the paths that were tried, and ImageIds
                // stays empty.
                MessageBox.Show("Could not find file: imageids.id", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
