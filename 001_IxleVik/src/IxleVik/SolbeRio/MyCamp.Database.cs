/*
 * Loads the campaign's object text strings, a vehicle-to-file name map, the valid aircraft list
 * and all game data tables into fields of MyCamp. ReadObjString finds a .thr file in the campaign
 * folder, builds matching .idx and .wch paths, and reads an offset table and a text block into
 * ObjectsIndex and ObjectsText. ReadValidPlanes parses a whitespace-separated table into
 * ValidPlanes, then resolves each row's name through GetPlaneUnitSqCT and GetValidAcVehicle. Those
 * lookups read classTableEntries, UnitDataEntries and VehicleDataEntries, so LoadDatabase must
 * have filled them first. LoadDatabase empties the tables, chooses XML or binary sources, loads
 * each table, reads the header table and finally calls LoadDatabaseChanges.
 */
using BMSUtils;
using BMSLocation;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;
using static BMSUtils.F4Structs;
using static Microsoft.VisualBasic.Constants;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.Information;

namespace IxleVik.SolbeRio
{
        public partial class MyCamp
        {

            /// <summary>
            /// Resolves the theater's .idx/.wch pair and hands it to the two-argument overload.
            /// campaigndir is a field, so any default or fallback folder chosen here stays in place
            /// for later calls.
            /// </summary>
            private void ReadObjString()
            {
                ReadObjectCountry();
                // An empty campaigndir gets a default. IsAF selects campaign\save, otherwise
                // data\campaign is used; both paths are relative to strFalconDir and end in a
                // backslash.
                if (Operators.CompareString(campaigndir, "", false) == 0)
                {
                    if (IsAF)
                    {
                        campaigndir = strFalconDir + "\\campaign\\save\\";
                    }
                    else
                    {
                        campaigndir = strFalconDir + "\\data\\campaign\\";
                    }
                }

                if (Directory.Exists(campaigndir))
                {
                    // The search also looks in subdirectories, but the .idx/.wch paths below are
                    // built from campaigndir plus the bare file name. A .thr found in a subfolder
                    // therefore still yields paths directly inside campaigndir.
                    string[] tmpFilesThr = Directory.GetFiles(campaigndir, "*.thr", SearchOption.AllDirectories);
                    // With no .thr file, the method returns and leaves ObjectsIndex, ObjectsText
                    // and strLastTheatre as they were.
                    if (tmpFilesThr.Length == 0)
                    {
                        return;
                    }
                    // When several .thr files exist, only the first entry returned by GetFiles is
                    // used; the rest only trigger the console message.
                    if (tmpFilesThr.Length > 1)
                    {
                        Console.Write("Oops");
                    }
                    string justTheFileName = Path.GetFileNameWithoutExtension(tmpFilesThr[0]);
                    ObjectsIdxFile = campaigndir + justTheFileName + ".idx";
                    ObjectsWchFile = campaigndir + justTheFileName + ".wch";
                    // If the .wch file is missing, the search switches once to data\campaign\save.
                    // After that switch the second condition is false, so the loop body runs at
                    // most once. The comparison is case-sensitive, so the same folder spelled in a
                    // different case still triggers the switch.
                    while (!File.Exists(ObjectsWchFile) && Operators.CompareString(campaigndir, strFalconDir + "\\data\\campaign\\save\\", false) != 0)
                    {
                        campaigndir = strFalconDir + "\\data\\campaign\\save\\";
                        ObjectsIdxFile = campaigndir + justTheFileName + ".idx";
                        ObjectsWchFile = campaigndir + justTheFileName + ".wch";
                    }
                    // Only the .idx file's presence is checked here; the .wch path is passed on
                    // exactly as resolved above.
                    if (!File.Exists(ObjectsIdxFile))
                    {
                        Console.Write("Oops");
                        return;
                    }
                    // strLastTheatre changes only once an .idx file has been found.
                    strLastTheatre = justTheFileName;
                    ReadObjString(ObjectsIdxFile, ObjectsWchFile);
                }
            }

            /// <summary>
            /// The .idx file starts with a ushort count N, followed by N+1 ushort byte offsets into
            /// the .wch text. Text i-1 spans offsets i-1 to i. For example, with N=2 and offsets
            /// 0,5,12, ObjectsText[0] gets bytes 0-4 and ObjectsText[1] gets bytes 5-11.
            /// </summary>
            private void ReadObjString(string IdxFile, string WchFile)
            {
                int z, w;
                var FS = new FileStream(IdxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The buffer is one byte longer than the file. The whole file is read with a
                // single Read call.
                var Bytes = new byte[Conversions.ToInteger(FS.Length) + 1];
                _ = FS.Read(Bytes, 0, Conversions.ToInteger(FS.Length));
                FS.Close();
                ushort nMax_Bms_Objects = BitConverter.ToUInt16(Bytes, 0);
                z = 2;
                // ObjectsIndex gets N+1 slots because every text needs both a start and an end
                // offset. The reads begin at byte 2, right after the count.
                Array.Resize(ref ObjectsIndex, unchecked(nMax_Bms_Objects + 1));
                Array.Clear(ObjectsIndex, 0, ObjectsIndex.Length);
                w = Conversions.ToInteger(nMax_Bms_Objects);
                {
                    for (int i = 0; i <= w; ++i)
                    {
                        ObjectsIndex[i] = BitConverter.ToUInt16(Bytes, z);
                        z += 2;
                    }
                }
                FS = new FileStream(WchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                Bytes = new byte[Conversions.ToInteger(FS.Length) + 1];
                _ = FS.Read(Bytes, 0, Conversions.ToInteger(FS.Length));
                FS.Close();
                FS.Dispose();
                z = 0;
                // ObjectsText has N slots; z runs from 0 alongside i from 1, so text i-1 is stored
                // at z = i-1.
                Array.Resize(ref ObjectsText, Conversions.ToInteger((nMax_Bms_Objects)));
                Array.Clear(ObjectsText, 0, ObjectsText.Length);
                int tmpMax = Conversions.ToInteger((nMax_Bms_Objects));
                for (int i = 1; i <= tmpMax; ++i)
                {
                    int Cnt;
                    // A zero offset on either side gives an empty text. The only exception is the
                    // first text when its end offset is positive, because offset 0 is a normal
                    // start there. A non-increasing pair also gives length 0. With offsets
                    // 0,5,0,20, text 0 gets 5 bytes, while texts 1 and 2 become "".
                    if (ObjectsIndex[i] == 0 | ObjectsIndex[i - 1] == 0)
                    {
                        if (i == 1 & (ObjectsIndex[i] > 0))
                        {
                            Cnt = ObjectsIndex[i] - ObjectsIndex[i - 1];
                        }
                        else
                        {
                            Cnt = 0;
                        }
                    }
                    else if (ObjectsIndex[i] > ObjectsIndex[i - 1])
                    {
                        Cnt = ObjectsIndex[i] - ObjectsIndex[i - 1];
                    }
                    else
                    {
                        Cnt = 0;
                    }
                    if (Cnt < 0)
                        Cnt = 0;
                    // GetString throws when the offset plus the length runs past the buffer. The
                    // empty catch then leaves that slot null, as set by Array.Clear, and moves on
                    // to the next text.
                    try
                    {
                        ObjectsText[z] = Encoding.Default.GetString(Bytes, ObjectsIndex[i - 1], Cnt);
                    }
                    catch (Exception)
                    {
                    }
                    z += 1;
                }
            }

            /// <summary>
            /// Reads ProgramPath\VehToPpt.ini into VehToPPT as name pairs. It returns true only
            /// when the file exists and every line was read; a missing file returns false and
            /// leaves VehToPPT untouched.
            /// </summary>
            private bool ReadVehToPPT()
            {
                var ret = default(bool);
                int z;
                string w;
                string x = ProgramPath + "\\VehToPpt.ini";
                var s = default(string);
                var AS = default(string);
                if (File.Exists(x))
                {
                    var FS = new FileStream(x, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    var SR = new StreamReader(FS);
                    z = 0;
                    try
                    {
                        // VehToPPT is emptied first and then grows by one element per accepted
                        // line.
                        Array.Resize(ref VehToPPT, 0);
                        while (!SR.EndOfStream)
                        {
                            w = SR.ReadLine();
                            // Tabs become spaces before trimming, so the comment check sees the
                            // first real character of an indented line.
                            w = Strings.Replace(w, "\t", " ", 1, -1, CompareMethod.Binary);
                            w = Strings.Trim(w);
                            s = Strings.Mid(w, 1, 1);
                            // Lines that are empty or that start with a backslash, slash or # are
                            // skipped.
                            if (Operators.CompareString(s, @"\", false) != 0 & Operators.CompareString(s, "/", false) != 0 & Operators.CompareString(s, "#", false) != 0 & Operators.CompareString(w, "", false) != 0)
                            {
                                // The line is split at the first '=' only. Strings.Mid is 1-based.
                                // For "F-16 = f16.ppt", zi is 5, Mid(w,1,5) gives "F-16 " and
                                // Mid(w,7,...) gives " f16.ppt"; after trimming these are "F-16"
                                // and "f16.ppt". A line without '=' still adds an entry with two
                                // empty names.
                                int zi = w.IndexOf("=");
                                if (zi == -1)
                                {
                                    AS = "";
                                    s = AS;
                                }
                                else
                                {
                                    AS = Strings.Mid(w, 1, zi);
                                    s = Strings.Mid(w, zi + 2, w.Length);
                                }
                                AS = Strings.Trim(AS);
                                s = Strings.Trim(s);
                                Array.Resize(ref VehToPPT, VehToPPT.Length + 1);
                                VehToPPT[z].VehName = AS;
                                VehToPPT[z].PptName = s;
                                z += 1;
                            }
                        }
                        FS.Close();
                        FS.Dispose();
                        ret = true;
                    }
                    catch (Exception)
                    {
                        FS.Close();
                        FS.Dispose();
                        _ = MessageBox.Show("Unable to read the file: " + x, "Error", MessageBoxButtons.OK);
                    }
                }

                return ret;
            }

            /// <summary>
            /// Builds ValidPlanes from a ValidAc.act-style file. Each row becomes a class key that
            /// is matched against classTableEntries and then given a display name. The header count
            /// is compared with the number of rows, and a mismatch produces a warning.
            /// </summary>
            private void ReadValidPlanes(string fName)
            {
                // The method returns early only when both version conditions hold. MinorPart 37
                // with Build 20000 still reads the file.
                if (MinorPart >= 36 & Build >= 22931)
                    return;

                // An empty name falls back to ValidAc.act inside campaigndir, so campaigndir must
                // already be set.
                if (Operators.CompareString(fName, "", false) == 0)
                {
                    fName = campaigndir + "ValidAc.act";
                }

                // ValidPlanes is emptied even when the file is missing. In that case both the
                // count and listedCount are 0, so only the "Could not find" warning appears.
                Array.Resize(ref ValidPlanes, 0);
                int listedCount = 0;
                if (File.Exists(fName))
                {
                    using var FS = new FileStream(fName, FileMode.Open);
                    var sr = new StreamReader(FS);
                    char TabChr = '\t';
                    char WsChr = ' ';
                    var Splt = new string[0];
                    while (!sr.EndOfStream)
                    {
                        string tmpStr = sr.ReadLine();
                        tmpStr = tmpStr.Replace(TabChr, WsChr);
                        tmpStr = Strings.Trim(tmpStr);
                        if (Operators.CompareString(tmpStr, "", false) != 0)
                        {
                            // Lines for which SH.IsComment returns true add no entry.
                            if (SH.IsComment(tmpStr))
                            {
                                string tmpStr2 = Strings.Trim(tmpStr.Replace("/", "").Replace("\\", ""));
                            }
                            else
                            {
                                // Splitting on a single space leaves empty tokens wherever spaces
                                // repeat. The loop copies only the non-empty tokens into Splt, so
                                // "2  7 3" becomes three tokens.
                                string[] tmpsplit = Strings.Split(tmpStr, " ", -1, CompareMethod.Binary);
                                Array.Resize(ref Splt, 0);
                                int tmpAfter = unchecked(tmpsplit.Length) - 1;
                                for (int i = 0; i <= tmpAfter; i++)
                                {
                                    if (Operators.CompareString(tmpsplit[i], "", false) != 0)
                                    {
                                        Array.Resize(ref Splt, unchecked(Splt.Length) + 1);
                                        Splt[unchecked(Splt.Length) - 1] = tmpsplit[i];
                                    }
                                }
                                // The first single-token line read while listedCount is still 0 is
                                // taken as the declared row count. A non-numeric token makes
                                // Conversions.ToInteger throw. A header of "0" lets a later
                                // single-token line be read as the count again.
                                if (Splt.Length == 1 && listedCount == 0)
                                {
                                    listedCount = Conversions.ToInteger(Splt[0]);
                                }
                                else
                                {
                                    // Only rows with at least eight tokens become entries, and
                                    // tokens past the eighth are ignored. Rows with two to seven
                                    // tokens are dropped without a message. A non-numeric token
                                    // leaves its field unassigned.
                                    if (Splt.Length > 7)
                                    {
                                        Array.Resize(ref ValidPlanes, unchecked(ValidPlanes.Length) + 1);
                                        var t = unchecked(ValidPlanes.Length) - 1;
                                        if (Information.IsNumeric(Splt[0]))
                                        {
                                            ValidPlanes[t].Domain = Conversions.ToInteger(Splt[0]);
                                        }

                                        if (Information.IsNumeric(Splt[1]))
                                        {
                                            ValidPlanes[t].eClass = Conversions.ToInteger(Splt[1]);
                                        }

                                        if (Information.IsNumeric(Splt[2]))
                                        {
                                            ValidPlanes[t].Type = Conversions.ToInteger(Splt[2]);
                                        }

                                        if (Information.IsNumeric(Splt[3]))
                                        {
                                            ValidPlanes[t].SubType = Conversions.ToInteger(Splt[3]);
                                        }

                                        if (Information.IsNumeric(Splt[4]))
                                        {
                                            ValidPlanes[t].Specific = Conversions.ToInteger(Splt[4]);
                                        }

                                        if (Information.IsNumeric(Splt[5]))
                                        {
                                            ValidPlanes[t].Extra_1 = Conversions.ToInteger(Splt[5]);
                                        }

                                        if (Information.IsNumeric(Splt[6]))
                                        {
                                            ValidPlanes[t].Extra_2 = Conversions.ToInteger(Splt[6]);
                                        }

                                        if (Information.IsNumeric(Splt[7]))
                                        {
                                            ValidPlanes[t].Extra_3 = Conversions.ToInteger(Splt[7]);
                                        }

                                        // The row's first five values are compared with
                                        // classInfo_[0..4] of every class table entry. The loop
                                        // does not stop at a match, so the last matching entry
                                        // sets DataType; with no match DataType is not assigned.
                                        int tmpStat = unchecked(classTableEntries.Length) - 1;
                                        for (int i = 0; i <= tmpStat; i++)
                                        {
                                            if (ValidPlanes[t].Domain == classTableEntries[i].vuClassData.classInfo_[0] && ValidPlanes[t].eClass == classTableEntries[i].vuClassData.classInfo_[1] && ValidPlanes[t].Type == classTableEntries[i].vuClassData.classInfo_[2] && ValidPlanes[t].SubType == classTableEntries[i].vuClassData.classInfo_[3] && ValidPlanes[t].Specific == classTableEntries[i].vuClassData.classInfo_[4])
                                            {
                                                ValidPlanes[t].DataType = classTableEntries[i].dataType;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    FS.Flush();
                    FS.Close();
                    FS.Dispose();
                }
                else
                {
                    _ = MessageBox.Show("Could not find file: " + fName, "Warning");
                }

                // The warnings compare the header count with the number of accepted rows only.
                // Comment lines, blank lines and short rows do not count.
                if (ValidPlanes.Length > listedCount)
                {
                    _ = MessageBox.Show("ValidAC.act has MORE entries than listed on the top!\r\nNr on top: " + Conversions.ToString(listedCount) + ", Items: " + Conversions.ToString(ValidPlanes.Length), "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (ValidPlanes.Length < listedCount)
                {
                    _ = MessageBox.Show("ValidAC.act has LESS entries than listed on the top!\r\nNr on top: " + Conversions.ToString(listedCount) + ", Items: " + Conversions.ToString(ValidPlanes.Length), "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Names are resolved from SubType and Specific alone, because GetPlaneUnitSqCT
                // fixes the first three class values to 2, 6 and 3. A row that matches nothing
                // gets CT -1 and therefore an empty name.
                int tmpStop = unchecked(ValidPlanes.Length) - 1;
                for (int i = 0; i <= tmpStop; i++)
                {
                    int Val = GetPlaneUnitSqCT(ValidPlanes[i].SubType, ValidPlanes[i].Specific);
                    ValidPlanes[i].Name = GetValidAcVehicle(Val);
                }
            }

            /// <summary>
            /// Linear search through classTableEntries for the first entry whose classInfo_ is
            /// 2,6,3,SubType,Specific. It returns that entry's index, or -1 when no entry matches
            /// or the table is empty.
            /// </summary>
            private int GetPlaneUnitSqCT(int SubType, int Specific)
            {
                int tmpStop = unchecked(classTableEntries.Length) - 1;
                int i;
                for (i = 0; i <= tmpStop; i++)
                {
                    if (classTableEntries[i].vuClassData.classInfo_[0] == 2 && classTableEntries[i].vuClassData.classInfo_[1] == 6 && classTableEntries[i].vuClassData.classInfo_[2] == 3 && classTableEntries[i].vuClassData.classInfo_[3] == SubType && classTableEntries[i].vuClassData.classInfo_[4] == Specific)
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Follows a chain of indexes: the CT entry's dataType selects a UnitDataEntries row,
            /// whose VehicleType[0] is another CT index. That entry's dataType selects a
            /// VehicleDataEntries row, whose Name char array is passed to L.FixName. Any broken
            /// link returns "".
            /// </summary>
            private string GetValidAcVehicle(int CT)
            {
                string ret = "";
                int vehicleCt, vehicleDataNr;
                int dataType;
                if (IsNothing(UnitDataEntries))
                {
                    return ret;
                }

                // CT -1 means GetPlaneUnitSqCT found no match, so the result stays "".
                if (CT != -1)
                {
                    dataType = classTableEntries[CT].dataType;
                    if (dataType == -1)
                        return ret;

                    if (dataType < UnitDataEntries.Length)
                    {
                        vehicleCt = UnitDataEntries[dataType].VehicleType[0];
                        if (vehicleCt >= 0 & vehicleCt < classTableEntries.Length)
                        {
                            vehicleDataNr = classTableEntries[vehicleCt].dataType;
                            // A vehicle dataType of -1 shows this warning. The range check below
                            // then fails, so the name is still "".
                            if (vehicleDataNr == -1)
                            {
                                _ = MessageBox.Show("Unit Squadron with CT: " + Conversions.ToString(CT) + "\r\nhas pointer to Vehicle CT: " + Conversions.ToString(vehicleCt) + "\r\nwhich has a bad pointer to the Vehicle itself.\r\nThe aircraft name can not be retrieved.", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }

                            if (vehicleDataNr >= 0 & vehicleDataNr < VehicleDataEntries.Length)
                            {
                                ret = L.FixName(new string(VehicleDataEntries[vehicleDataNr].Name));
                            }
                        }
                    }
                }

                return ret;
            }

        /// <summary>
        /// Each Load*File helper builds its table object and reads the FALCON4_*.xml file from
        /// objectdir, passing DefaultObjectdir as well. objectdir must end in a backslash, which
        /// LoadDatabase ensures. The by-ref flag is a local value that is discarded after the call.
        /// </summary>
        private void LoadUCDFile()
        {
            var table = new UnitTable();
            bool argreadFromXml = true;
            UnitDataEntries = table.LoadUCD(DefaultObjectdir, objectdir + "FALCON4_UCD.xml", ref argreadFromXml);

        }

        private void LoadVCDFile()
        {
            var table = new VehicleTable();
            bool argreadFromXml = true;
            VehicleDataEntries = table.LoadVCD(DefaultObjectdir, objectdir + "FALCON4_VCD.xml", ref argreadFromXml);

        }

        private void LoadWCDFile()
        {
            var table = new WeaponTable();
            bool argreadFromXml = true;
            WeaponDataEntries = table.LoadWCD(DefaultObjectdir, objectdir + "FALCON4_WCD.xml", ref argreadFromXml);

        }

        private void LoadCTFile()
        {
            var table = new ClassTable();
            bool argreadFromXml = true;
            classTableEntries = table.LoadCT(DefaultObjectdir, objectdir + "FALCON4_CT.xml", ref argreadFromXml);

        }

        private void LoadSSDFile()
        {
            // The squadron stores loader is the only one that receives MinorPart and Build.
            var table = new SquadronStoresTable() { MinorPart = MinorPart, Build = Build, };
            bool argreadFromXml = true;
            SquadronStoresDataTable = table.LoadSSD(DefaultObjectdir, objectdir + "FALCON4_SSD.xml", ref argreadFromXml);

        }

        private void LoadFCDFile()
        {
            var table = new FeatureTable();
            bool argreadFromXml = true;
            FeatureDataEntries = table.LoadFCD(DefaultObjectdir, objectdir + "FALCON4_FCD.xml", ref argreadFromXml);

        }

        private void LoadFEDFile()
        {
            var table = new FeatureEntryDataTable();
            bool argreadFromXml = true;
            // The FED, OCD, PDX and PHD loaders also receive g_nObjectiveDataReadMode.
            FeatureEntryDataTable = table.LoadFED(DefaultObjectdir, objectdir + "FALCON4_FED.xml", ref argreadFromXml, g_nObjectiveDataReadMode);

        }

        private void LoadOCDFile()
        {
            var table = new ObjectTable();
            bool argreadFromXml = true;
            ObjectDataEntries = table.LoadOCD(DefaultObjectdir, objectdir + "FALCON4_OCD.xml", ref argreadFromXml, g_nObjectiveDataReadMode);

        }

        private void LoadPDXFile()
        {
            var table = new PtDataTable();
            bool argreadFromXml = true;
            PtDataEntriesExtended = table.LoadPDX(DefaultObjectdir, objectdir + "FALCON4_PDX.xml", ref argreadFromXml, g_nObjectiveDataReadMode);

        }

        private void LoadPHDFile()
        {
            var table = new PtHeaderDataTable();
            bool argreadFromXml = true;
            PtHeaderDataEntries = table.LoadPHD(DefaultObjectdir, objectdir + "FALCON4_PHD.xml", ref argreadFromXml, g_nObjectiveDataReadMode);

        }

        private void LoadSWDFile()
        {
            var table = new SimWeaponTable();
            bool argreadFromXml = true;
            SimWeaponDataEntries = table.LoadSWD(DefaultObjectdir, objectdir + "FALCON4_SWD.xml", ref argreadFromXml);

        }

        private void LoadWLDFile()
        {
            var table = new WeaponListData();
            bool argreadFromXml = true;
            WeaponListDataTable = table.LoadWLD(DefaultObjectdir, objectdir + "FALCON4_WLD.xml", ref argreadFromXml);

        }

        /// <summary>
        /// Resizing to 0 leaves eleven tables as empty arrays, even those that were null.
        /// SquadronStoresDataTable and SimWeaponDataEntries are not touched here, so they keep
        /// their values until a loader replaces them.
        /// </summary>
        private void ClearDbAll()
            {
            Array.Resize(ref classTableEntries, 0);
            Array.Resize(ref FeatureEntryDataTable, 0);
            Array.Resize(ref FeatureDataEntries, 0);
            Array.Resize(ref ObjectDataEntries, 0);
            Array.Resize(ref PtDataEntries, 0);
            Array.Resize(ref PtDataEntriesExtended, 0);
            Array.Resize(ref PtHeaderDataEntries, 0);
            Array.Resize(ref UnitDataEntries, 0);
            Array.Resize(ref VehicleDataEntries, 0);
            Array.Resize(ref WeaponDataEntries, 0);
            Array.Resize(ref WeaponListDataTable, 0);
            }

            /// <summary>
            /// Reloads every data table from objectdir, either from XML or from the binary
            /// FALCON4.* files. In the TDFS installation mode it rebuilds objective-related
            /// indexes, reads the KoreaObj.hdr header table, and sets blnFalconFound when the core
            /// tables exist.
            /// </summary>
            public void LoadDatabase()
            {
                var AcDef = new AcDefTable();
                var CT = new ClassTable();
                var DirtyData = new DirtyDataTable();
                var FCD = new FeatureTable();
                var FED = new FeatureEntryDataTable();
                var IRST = new IRSTTable();
                var OCD = new ObjectTable();
                var PDX = new PtDataTable();
                var PDD = new PtHeaderDataTable();
                var Radar = new RadarTable();
                var Rocket = new RocketDataTable();
                var RWR = new RwrTable();
                var SSD = new SquadronStoresTable();
                var SWD = new SimWeaponTable();
                var UCD = new UnitTable();
                var VCD = new VehicleTable();
                var VisualData = new VisualDataTable();
                var WCD = new WeaponTable();
                var WLD = new WeaponListData();
                var HDR_ = new HDRTable();

                // Paths below are joined by plain concatenation, so a trailing backslash is added
                // if missing. objectdir must not be empty, because Strings.Mid would then get
                // start 0 and throw.
                if (Operators.CompareString(Strings.Mid(objectdir, objectdir.Length, 1), @"\", false) != 0)
                {
                    objectdir += @"\";
                }

                ClearDbAll();
                // XML is chosen for MinorPart 34 or higher with Build above 17364, when
                // g_bUseXmlDatabase is set, or when blnReadFromXml is already true. Once it is
                // true, later calls never set it back to false. MinorPart 34 with Build 17000 and
                // both flags false uses the binary files.
                if (Conversions.ToDouble(MinorPart) >= 34d & Build > 17364)
                {
                    blnReadFromXml = true;
                }
                else if (g_bUseXmlDatabase)
                {
                    blnReadFromXml = true;
                }
                else if (blnReadFromXml)
                {
                    blnReadFromXml = true;
                }
                else
                {
                    blnReadFromXml = false;
                }

                // LoadErrorText is cleared here, so the warning near the end shows only text set
                // after this point.
                LoadErrorText = "";
                {
                    DateTime StartTime = DateTime.Now;
                    TimeSpan PassedTime;
                    {
                    var tmpInt = default(int);
                    string ObjectHDRFile = default(string);
                    if (blnReadFromXml)
                    {
                        // Each helper below loads one FALCON4_*.xml table into its field,
                        // replacing what ClearDbAll left.
                        bool ReadFromXml = blnReadFromXml;
                        LoadUCDFile();
                        LoadCTFile();
                        LoadSSDFile();
                        LoadFCDFile();
                        LoadFEDFile();
                        LoadOCDFile();
                        LoadPDXFile();
                        LoadPHDFile();
                        LoadFEDFile();
                        LoadSWDFile();
                        LoadVCDFile();
                        LoadWCDFile();
                        LoadWLDFile();

                        // TDFS installation mode: the item counts from ObjectiveRelatedData
                        // override the feature and point-data links stored in ObjectDataEntries.
                        if (g_nObjectiveDataReadMode == (int)ObjectiveDataReadModeEnum.TDFS_INSTALLATION)
                        {
                            // Read ObjectiveRelatedData
                            string TmpPath = objectdir + @"\ObjectiveRelatedData";
                            ItemCountVec[] OdpItemCountVec = FED.ReadXmlFedItemCount(TmpPath);
                            // ObjectDataEntries
                            if (OdpItemCountVec != null)
                            {
                                // Each count vector must have at least as many elements as
                                // ObjectDataEntries, or the loop throws.
                                int z = ObjectDataEntries.Length - 1;
                                for (int i = 0; i <= z; i++)
                                {
                                    ObjectDataEntries[i].FirstFeature = OdpItemCountVec[i].First;
                                    // The explicit byte cast keeps only the low byte in an
                                    // unchecked context, so a count of 300 would become 44.
                                    ObjectDataEntries[i].Features = (byte)OdpItemCountVec[i].Count;
                                }
                            }

                            OdpItemCountVec = PDD.ReadXmlPhdItemCount(TmpPath);
                            if (OdpItemCountVec != null)
                            {
                                int z = ObjectDataEntries.Length - 1;
                                for (int i = 0; i <= z; i++)
                                {
                                    ObjectDataEntries[i].PtDataIndex = (short)OdpItemCountVec[i].First;
                                }
                            }

                            // Each header's first is rebuilt as the previous first plus the
                            // previous count, and entry 1 gets an extra 1; entry 0 keeps its
                            // loaded value. With entry 0 at first=0 and count=3, entry 1 becomes
                            // 4; if entry 1 has count 2, entry 2 becomes 6.
                            int Total = PtHeaderDataEntries.Length - 1;
                            for (int i = 1; i <= Total; i++)
                            {
                                tmpInt = i - 1;
                                tmpInt = Math.Max(0, tmpInt);
                                PtHeaderDataEntries[i].first = PtHeaderDataEntries[tmpInt].first + PtHeaderDataEntries[tmpInt].count;
                                if (i == 1)
                                {
                                    PtHeaderDataEntries[i].first += 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The binary loaders share one ReadFromXml variable by ref, so any change
                        // a loader makes to it is seen by every later loader.
                        bool ReadFromXml = blnReadFromXml;
                        classTableEntries = CT.LoadCT(DefaultObjectdir, objectdir + "FALCON4.ct", ref ReadFromXml);
                        FeatureDataEntries = FCD.LoadFCD(DefaultObjectdir, objectdir + "FALCON4.fcd", ref ReadFromXml);
                        FeatureEntryDataTable = FED.LoadFED(DefaultObjectdir, objectdir + "FALCON4.fed", ref ReadFromXml, g_nObjectiveDataReadMode);
                        ObjectDataEntries = OCD.LoadOCD(DefaultObjectdir, objectdir + "FALCON4.ocd", ref ReadFromXml, g_nObjectiveDataReadMode);
                        PtDataEntriesExtended = PDX.LoadPDX(DefaultObjectdir, objectdir + "FALCON4.pdx", ref ReadFromXml, g_nObjectiveDataReadMode);
                        // The plain .pd file is read only when the extended .pdx loader returns
                        // null.
                        if (PtDataEntriesExtended is null)
                            PtDataEntries = PDX.LoadPD(DefaultObjectdir, objectdir + "FALCON4.pd", ref ReadFromXml);
                        PtHeaderDataEntries = PDD.LoadPHD(DefaultObjectdir, objectdir + "FALCON4.phd", ref ReadFromXml, g_nObjectiveDataReadMode);
                        SquadronStoresDataTable = SSD.LoadSSD(DefaultObjectdir, objectdir + "FALCON4.ssd", ref ReadFromXml);
                        SimWeaponDataEntries = SWD.LoadSWD(DefaultObjectdir, objectdir + "FALCON4.swd", ref ReadFromXml);
                        UnitDataEntries = UCD.LoadUCD(DefaultObjectdir, objectdir + "FALCON4.ucd", ref ReadFromXml);
                        VehicleDataEntries = VCD.LoadVCD(DefaultObjectdir, objectdir + "FALCON4.vcd", ref ReadFromXml);
                        WeaponDataEntries = WCD.LoadWCD(DefaultObjectdir, objectdir + "FALCON4.wcd", ref ReadFromXml);
                        WeaponListDataTable = WLD.LoadWLD(DefaultObjectdir, objectdir + "FALCON4.wld", ref ReadFromXml);
                    }

                    PassedTime = DateTime.Now - StartTime;
                    ObjectHDRFile = objectdir + "KoreaObj.hdr";
                    // HDRTable starts as a new HDR and stays that way when no KoreaObj.hdr is
                    // found in either place.
                    HDRTable = new HDR();
                    if (File.Exists(ObjectHDRFile))
                    {
                        HDRTable = HDR_.ReadHDRTable(ObjectHDRFile);
                    }
                    else
                    {
                        // Without KoreaObj.hdr in objectdir, the objectdir of the theater named
                        // exactly "Korea" is used, otherwise the default terrdata objects folder.
                        // DefaultObjectdir is overwritten here, which changes the fallback folder
                        // for every later load.
                        int theaterIdx = -1;
                        for (int i = 0, tmpFor = unchecked(arrTheaters.Length) - 1; i <= tmpFor; i++)
                        {
                            if (Operators.CompareString(arrTheaters[i].Name, "Korea", false) == 0)
                            {
                                theaterIdx = i;
                                break;
                            }
                        }
                        if (theaterIdx != -1)
                        {
                            DefaultObjectdir = arrTheaters[theaterIdx].objectdir;
                        }
                        else
                        {
                            DefaultObjectdir = strFalconDir + "\\data\\terrdata\\objects\\";
                        }
                        if (File.Exists(DefaultObjectdir + "KoreaObj.hdr"))
                        {
                            HDRTable = HDR_.ReadHDRTable(DefaultObjectdir + "KoreaObj.hdr");
                        }
                    }

                    if (Operators.CompareString(LoadErrorText, "", false) != 0)
                    {
                        _ = MessageBox.Show(objectdir + "\r\n" + LoadErrorText, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    // blnFalconFound becomes true only when the class, unit and vehicle tables are
                    // all non-null. It is never set to false here, so it keeps an earlier true
                    // value.
                    if (classTableEntries != null & UnitDataEntries != null & VehicleDataEntries != null)
                    {
                        blnFalconFound = true;
                    }

                    // LoadDatabaseChanges runs last, after every table and the header table are in
                    // place.
                    LoadDatabaseChanges();
                    string tmpStr = CurTheater;
                    }
                }
            }
    }
}
