/*
 * Reads campaign and object data from a Falcon installation into shared fields of the partial
 * MyCamp class. Sources are squadron texture sets from camo.cfg, two settings from the BMS config,
 * campaign and theatre string tables stored as .idx/.wch pairs, two text lookup lists from the
 * program folder, and the object database in XML or legacy FALCON4.* form. The readers fill arrays
 * and strings on the class for later code to read, and only ReadVehToPPT returns anything (a
 * success flag). ReadString and the parameterless ReadObjString set campaigndir themselves when it
 * is empty, and retry in data\campaign\save when their files are absent there. ReadBmsCfg sets
 * g_bUseXmlDatabase, which LoadDatabase reads when it picks its load path, so that setting only
 * counts if ReadBmsCfg runs first.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Text;
using BMSUtils;
using System.Windows.Forms;
using static BMSUtils.F4Structs;

namespace LoadIxleViks
{
    public partial class MyCamp
    {
        /// <summary>
        /// Fills SqTexSets, NrOfSqTexSets and SqTexComment from camo.cfg in the campaign folder.
        /// The first line holds the set count, each following line holds one whitespace-separated
        /// set, and the lines after those are kept as free comment text.
        /// </summary>
        private void ReadSqTex()
        {
            string strFile = campaigndir + "camo.cfg";
            // Starts with one slot. Each line read fills the last slot and the array then grows by
            // one, so after reading it holds every line plus a trailing null slot.
            string[] arrLines = new string[1];
            // The reset comes before the existence check, so a missing file leaves zero sets and
            // an empty comment.
            Array.Resize(ref SqTexSets, 0);
            NrOfSqTexSets = 0;
            SqTexComment = "";
            if (File.Exists(strFile) == false)
            {
                MessageBox.Show("Could not find file!" + "\r\n" + strFile, "Read error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                using var FS = new FileStream(strFile, FileMode.Open);
                StreamReader TR = new StreamReader(FS);
                try
                {
                    while (TR.EndOfStream == false)
                    {
                        arrLines[arrLines.Length - 1] = TR.ReadLine();
                        Array.Resize(ref arrLines, arrLines.Length + 1);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error has occurred with reading file:" + "\r\n" + strFile + "\r\n" +
                    "Error: " + ex.Message,
                    "Open File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // An I/O error returns with SqTexSets still empty and NrOfSqTexSets at zero,
                    // and the using declaration still disposes the stream.
                    return;
                }

                FS.Flush();
                FS.Close();
                // The first line is the number of sets. Anything above 256 is cut to 256, and
                // SqTexSets is sized to the result.
                NrOfSqTexSets = Conversions.ToInteger(arrLines[0]);
                if (NrOfSqTexSets > 256)
                    NrOfSqTexSets = 256;
                // Entries are filled only as lines parse fully, so if fewer lines parse than the
                // count says, the last entries keep their default values.
                Array.Resize(ref SqTexSets, NrOfSqTexSets);
                int idx = 0;
                int lastIdx = arrLines.Length - 1;
                int nn = 1;
                // Scans from the second line, and stops once idx reaches the count or the lines
                // run out. The trailing null slot is passed over by the null check below.
                for (int n = nn; n <= lastIdx; n = n + 1)
                {
                    if (idx >= NrOfSqTexSets)
                        break;
                    string strType = "";
                    string strSubType = "";
                    string strSpecific = "";
                    string s;
                    if (arrLines[n] != null)
                    {
                        s = arrLines[n];
                        if ((s ?? "") != "")
                        {
                            // The result of FirstSpace is used as a 1-based position. Mid(s, 1,
                            // firstspace - 1) takes the token before it, and Mid(s, firstspace,
                            // ...) followed by Trim drops that token from s. Each field below is
                            // peeled off the same way.
                            int firstspace = FirstSpace(s);
                            string team = Strings.Mid(s, 1, firstspace - 1);
                            // A line whose first token isn't numeric is passed over without using
                            // a slot, as is any line that runs out of fields further down.
                            if (Information.IsNumeric(team))
                            {
                                s = Strings.Mid(s, firstspace, s.Length);
                                s = Strings.Trim(s);
                                if ((s ?? "") != "")
                                {
                                    firstspace = FirstSpace(s);
                                    string sq = Strings.Mid(s, 1, firstspace - 1);
                                    if (Information.IsNumeric(sq))
                                    {
                                        s = Strings.Mid(s, firstspace, s.Length);
                                        s = Strings.Trim(s);
                                        if ((s ?? "") != "")
                                        {
                                            string tex;
                                            // The column layout depends on the version. From
                                            // MinorPart 34 with Build 17716 the rest is tex,
                                            // subtype, specific, and from Build 17875 a type
                                            // column sits between tex and subtype. With the newest
                                            // layout, "2 5 12 1 3 0" gives team 2, sq 5, tex 12,
                                            // type 1, subtype 3, specific 0.
                                            if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17716)
                                            {
                                                firstspace = FirstSpace(s);
                                                tex = Strings.Mid(s, 1, firstspace - 1);
                                                if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17875)
                                                {
                                                    s = Strings.Mid(s, firstspace, s.Length);
                                                    s = Strings.Trim(s);
                                                    if ((s ?? "") == "")
                                                        continue;
                                                    firstspace = FirstSpace(s);
                                                    strType = Strings.Mid(s, 1, firstspace - 1);
                                                }
                                                else
                                                {
                                                    // Builds 17716 to 17874 have no type column, so
                                                    // every set read under them gets type 1.
                                                    strType = Conversions.ToString(1);
                                                }

                                                s = Strings.Mid(s, firstspace, s.Length);
                                                s = Strings.Trim(s);
                                                if ((s ?? "") == "")
                                                    continue;
                                                firstspace = FirstSpace(s);
                                                strSubType = Strings.Mid(s, 1, firstspace - 1);
                                                s = Strings.Mid(s, firstspace, s.Length);
                                                s = Strings.Trim(s);
                                                if ((s ?? "") == "")
                                                    continue;
                                                // Specific takes all the remaining text, so any
                                                // extra words after it make it non-numeric and
                                                // Specific is then left unassigned.
                                                strSpecific = Strings.Mid(s, 1, s.Length);
                                            }
                                            else
                                            {
                                                // Older layouts keep the whole remainder as tex.
                                                // Type, subtype and specific stay empty, fail
                                                // IsNumeric and are not assigned.
                                                tex = Strings.Mid(s, 1, s.Length);
                                            }

                                            if (Information.IsNumeric(team))
                                            {
                                                SqTexSets[idx].team = Conversions.ToInteger(team);
                                            }

                                            if (Information.IsNumeric(sq))
                                            {
                                                SqTexSets[idx].sq = Conversions.ToInteger(sq);
                                            }

                                            if (Information.IsNumeric(tex))
                                            {
                                                SqTexSets[idx].tex = Conversions.ToInteger(tex);
                                            }

                                            if (Information.IsNumeric(strType))
                                            {
                                                SqTexSets[idx].type = Conversions.ToInteger(strType);
                                            }

                                            if (Information.IsNumeric(strSubType))
                                            {
                                                SqTexSets[idx].SubType = Conversions.ToInteger(strSubType);
                                            }

                                            if (Information.IsNumeric(strSpecific))
                                            {
                                                SqTexSets[idx].Specific = Conversions.ToInteger(strSpecific);
                                            }

                                            // idx counts only lines that reach this point, so
                                            // SqTexSets is filled without gaps, in file order.
                                            idx = idx + 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The comment text starts after the count line plus NrOfSqTexSets lines, which
                // assumes one line per set. With a count of 3 it starts at the fifth line,
                // whatever number of lines the loop above actually consumed. The trailing null
                // slot concatenates as empty, which adds one final line break.
                int start = NrOfSqTexSets + 1;
                int last = arrLines.Length - 1;
                for (int n = start; n <= last; n = n + 1)
                {
                    SqTexComment = SqTexComment + arrLines[n] + "\r\n";
                }
            }
        }

        /// <summary>
        /// Reads g_bUseXmlDatabase and g_sTileSet from User\Config\Falcon BMS.cfg under
        /// strFalconDir through clsBmsConfig. LoadDatabase reads g_bUseXmlDatabase when it chooses
        /// between XML and legacy loading.
        /// </summary>
        private void ReadBmsCfg()
        {
            var bms = new BMSLocation.clsBmsConfig();
            var bmscfg = strFalconDir + "\\User\\Config\\Falcon BMS.cfg";
            g_bUseXmlDatabase = bms.ReadBmsCfgBool(bmscfg, "g_bUseXmlDatabase");
            g_sTileSet = bms.ReadBmsCfgString(bmscfg, "g_sTileSet");
        }

        /// <summary>
        /// Loads the campaign string table into StringIndex and StringText. Strings.idx holds the
        /// offsets and Strings.wch the text bytes, and StringText[i] is the text between offsets i
        /// and i+1.
        /// </summary>
        private void ReadString()
        {
            ushort NrOfStrings;
            int n;
            var FS = default(FileStream);
            int Pos;
            string Temp;
            // An empty campaigndir defaults to campaign\save when IsAF is set, otherwise to
            // data\campaign. The choice stays in the field for later readers.
            if ((campaigndir ?? "") == "")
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

            StringIdxFile = campaigndir + "Strings.idx";
            StringWchFile = campaigndir + "Strings.wch";
            // Runs at most twice. If Strings.idx is missing, it switches once to
            // data\campaign\save and checks again. If the file is still missing, the method
            // returns and leaves StringIndex and StringText as they were, but campaigndir keeps
            // the switched value.
            while (true)
            {
                if (File.Exists(StringIdxFile) == false & (campaigndir ?? "") != (strFalconDir + "\\data\\campaign\\save\\"))
                {
                    campaigndir = strFalconDir + "\\data\\campaign\\save\\";
                    StringIdxFile = campaigndir + "Strings.idx";
                    StringWchFile = campaigndir + "Strings.wch";
                }
                else if (File.Exists(StringIdxFile))
                {
                    break;
                }
                else
                {
                    return;
                }
            }

            FS = new FileStream(StringIdxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The buffer is one byte longer than the file. The read fills only the file's length,
            // so the last byte stays zero.
            var RB = new byte[checked((int)FS.Length + 1)];
            FS.Read(RB, 0, checked((int)FS.Length));
            FS.Close();
            // The .idx file starts with a ushort count N followed by N+1 ushort offsets into the
            // .wch file, so StringIndex gets N+1 entries, indices 0 through N.
            NrOfStrings = BitConverter.ToUInt16(RB, 0);
            Pos = 2;
            Array.Resize(ref StringIndex, NrOfStrings + 1);
            Array.Clear(StringIndex, 0, StringIndex.Length);
            int nn = NrOfStrings;
            for (n = 0; n <= nn; n++)
            {
                StringIndex[n] = BitConverter.ToUInt16(RB, Pos);
                Pos = Pos + 2;
            }

            FS = new FileStream(StringWchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var Buffer = new byte[checked((int)FS.Length + 1)];
            FS.Read(Buffer, 0, checked((int)FS.Length));
            FS.Close();
            FS.Dispose();
            Pos = 0;
            Array.Resize(ref StringText, NrOfStrings);
            Array.Clear(StringText, 0, StringText.Length);
            int n1 = NrOfStrings;
            // String n-1 spans from offset n-1 up to offset n. For example, offsets 0, 5, 12 give
            // a 5-byte string at byte 0 and a 7-byte string at byte 5.
            for (n = 1; n <= n1; n++)
            {
                int Lng;
                // A zero offset on either side marks an empty entry. The exception is the first
                // string, whose start offset is normally 0: it is kept if its end offset is
                // positive.
                if (StringIndex[n] == 0 | StringIndex[n - 1] == 0)
                {
                    if (n == 1 & StringIndex[n] > 0)
                    {
                        Lng = StringIndex[n] - StringIndex[n - 1];
                    }
                    else
                    {
                        Lng = 0;
                    }
                }
                else
                {
                    Lng = StringIndex[n] - StringIndex[n - 1];
                }

                // Offsets that go backwards would give a negative count, which GetString rejects,
                // so they yield an empty string instead.
                if (Lng < 0)
                    Lng = 0;
                // Decodes with Encoding.Default, whose code page depends on the runtime and the
                // system.
                Temp = Encoding.Default.GetString(Buffer, StringIndex[n - 1], Lng);
                StringText[Pos] = Temp;
                Pos = Pos + 1;
            }
        }

        /// <summary>
        /// Builds a display name for brigade BriNr from its name_id, the text L.GetNumExt returns
        /// for that id, a space, and the unit name. entityType sits 100 above the classTableEntries
        /// index, so entityType 150 reads entry 50, and that entry's dataType picks the
        /// UnitDataEntries row holding the name.
        /// </summary>
        public string GetBriFullName(int BriNr)
        {
            int eTblIdx = BrigadeTable[BriNr].entityType - 100;
            int dataType = classTableEntries[eTblIdx].dataType;
            string Name = L.FixName(new string(UnitDataEntries[dataType].Name));
            int id = BrigadeTable[BriNr].name_id;
            return Conversions.ToString(id) + L.GetNumExt(id) + " " + Name;
        }

        /// <summary>
        /// Loads ObjectsCountry.txt from the program folder into ObjectCountry, one entry per line
        /// in file order, skipping lines that start with #. If the file is missing, ObjectCountry
        /// is left as it was.
        /// </summary>
        private void ReadObjectCountry()
        {
            string strFile = ProgramPath + "\\ObjectsCountry.txt";
            if (File.Exists(strFile))
            {
                var FS = new FileStream(strFile, FileMode.Open);
                var TR = new StreamReader(FS);
                Array.Resize(ref ObjectCountry, 0);
                try
                {
                    while (TR.EndOfStream == false)
                    {
                        string SLn = TR.ReadLine();
                        // Blank lines are kept as empty entries, because Mid of an empty string
                        // returns an empty string rather than #.
                        if ((Strings.Mid(SLn, 1, 1) ?? "") != "#")
                        {
                            Array.Resize(ref ObjectCountry, ObjectCountry.Length + 1);
                            ObjectCountry[ObjectCountry.Length - 1] = SLn;
                        }
                    }

                    FS.Close();
                }
                catch (Exception ex)
                {
                    // A read error keeps the lines read so far and shows the exception message.
                    MessageBox.Show("An error has occurred with reading the file " + ex.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    FS.Close();
                }

                FS.Close();
                FS.Dispose();
            }
        }

        /// <summary>
        /// Finds the theatre object string table, named after the first .thr file found under
        /// campaigndir, records that name in strLastTheatre and loads the table through the
        /// overload below. ObjectCountry is reloaded on every call, even when the folder or the
        /// .thr file is missing.
        /// </summary>
        private void ReadObjString()
        {
            if ((campaigndir ?? "") == "")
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

            ReadObjectCountry();
            if (Directory.Exists(campaigndir))
            {
                // The search also covers subfolders. With several matches it writes a console note
                // and uses the first file in the returned order.
                string[] files = Directory.GetFiles(campaigndir, "*.thr", SearchOption.AllDirectories);
                if (files.Length == 0)
                    return;
                if (files.Length > 1)
                    Console.Write("Oops");

                // The .idx and .wch paths are built in campaigndir itself, not in the subfolder
                // where the .thr file was found.
                string Obj = Path.GetFileNameWithoutExtension(files[0]);
                ObjectsIdxFile = campaigndir + Obj + ".idx";
                ObjectsWchFile = campaigndir + Obj + ".wch";
                // Runs at most once, because after switching to data\campaign\save the second
                // condition fails. Only the .wch file is checked here, and the .idx check follows.
                while (!File.Exists(ObjectsWchFile) & ((campaigndir ?? "") != (strFalconDir + "\\data\\campaign\\save\\")))
                {
                    campaigndir = strFalconDir + "\\data\\campaign\\save\\";
                    ObjectsIdxFile = campaigndir + Obj + ".idx";
                    ObjectsWchFile = campaigndir + Obj + ".wch";
                }

                // Without the .idx file, strLastTheatre and the object tables stay unchanged.
                if (!File.Exists(ObjectsIdxFile))
                {
                    Console.Write("Oops");
                    return;
                }

                strLastTheatre = Obj;
                ReadObjString(ObjectsIdxFile, ObjectsWchFile);
            }
        }

        /// <summary>
        /// Uses the same offset-table format as ReadString, filling ObjectsIndex and ObjectsText
        /// from the given files. Unlike ReadString, a decode that throws leaves that slot null and
        /// the loop moves on.
        /// </summary>
        private void ReadObjString(string IdxFile, string WchFile)
        {
            ushort NrOfStrings;
            int n;
            var FS = new FileStream(IdxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var strings = new byte[checked((int)FS.Length + 1)];
            FS.Read(strings, 0, checked((int)FS.Length));
            FS.Close();
            // The first ushort is the count N, and N+1 offsets follow from byte 2.
            NrOfStrings = BitConverter.ToUInt16(strings, 0);
            int st = 2;
            Array.Resize(ref ObjectsIndex, NrOfStrings + 1);
            Array.Clear(ObjectsIndex, 0, ObjectsIndex.Length);
            int n1 = NrOfStrings;
            for (n = 0; n <= n1; n++)
            {
                ObjectsIndex[n] = BitConverter.ToUInt16(strings, st);
                st = st + 2;
            }

            FS = new FileStream(WchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var Buffer = new byte[checked((int)FS.Length + 1)];
            FS.Read(Buffer, 0, checked((int)FS.Length));
            FS.Close();
            FS.Dispose();
            st = 0;
            Array.Resize(ref ObjectsText, NrOfStrings);
            Array.Clear(ObjectsText, 0, ObjectsText.Length);
            int n2 = NrOfStrings;
            for (n = 1; n <= n2; n++)
            {
                int Lng;
                if (ObjectsIndex[n] == 0 | ObjectsIndex[n - 1] == 0)
                {
                    if (n == 1 & ObjectsIndex[n] > 0)
                    {
                        Lng = ObjectsIndex[n] - ObjectsIndex[n - 1];
                    }
                    else
                    {
                        Lng = 0;
                    }
                }
                else if (!(ObjectsIndex[n] > ObjectsIndex[n - 1]))
                {
                    Lng = 0;
                }
                else
                {
                    Lng = ObjectsIndex[n] - ObjectsIndex[n - 1];
                }

                if (Lng < 0)
                    Lng = 0;
                string Temp;
                try
                {
                    Temp = Encoding.Default.GetString(Buffer, ObjectsIndex[n - 1], Lng);
                    ObjectsText[st] = Temp;
                }
                catch (Exception)
                {
                }

                st = st + 1;
            }
        }

        /// <summary>
        /// Reads VehToPpt.ini from the program folder into VehToPPT as name pairs split at the
        /// first =, and returns true only when the whole file was read. A missing file returns
        /// false and leaves VehToPPT as it was. A read error returns false after a message and
        /// keeps the pairs read so far.
        /// </summary>
        private bool ReadVehToPPT()
        {
            string strFile = ProgramPath + "\\VehToPpt.ini";
            bool Ok = false;
            if (File.Exists(strFile))
            {
                var FS = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var TR = new StreamReader(FS);
                int Idx = 0;
                try
                {
                    Array.Resize(ref VehToPPT, 0);
                    while (TR.EndOfStream == false)
                    {
                        string Line = TR.ReadLine();
                        // Strings.Trim strips spaces but not tabs, so tabs are turned into spaces
                        // first.
                        Line = Strings.Replace(Line, "\t", " ", 1, -1, CompareMethod.Binary);
                        Line = Strings.Trim(Line);
                        string C = Strings.Mid(Line, 1, 1);
                        // Blank lines and lines starting with \, / or # count as comments and are
                        // skipped.
                        if ((C ?? "") != "\\" & (C ?? "") != "/" & (C ?? "") != "#" & (Line ?? "") != "")
                        {
                            // IndexOf is 0-based and Mid is 1-based, so Mid(Line, 1, pos) is the
                            // text before = and position pos + 2 is the character after it. For
                            // example, "F-16C = f16c" has pos 6, giving "F-16C" and "f16c" after
                            // trimming. Only the first = splits the line, so any later ones stay
                            // in the right side.
                            int pos = Line.IndexOf("=");
                            string LT, RT;
                            // A line without = still adds an entry, with both names empty.
                            if (pos == -1)
                            {
                                LT = "";
                                RT = LT;
                            }
                            else
                            {
                                LT = Strings.Mid(Line, 1, pos);
                                RT = Strings.Mid(Line, pos + 2, Line.Length);
                            }

                            LT = Strings.Trim(LT);
                            RT = Strings.Trim(RT);
                            Array.Resize(ref VehToPPT, VehToPPT.Length + 1);
                            VehToPPT[Idx].VehName = LT;
                            VehToPPT[Idx].PptName = RT;
                            Idx = checked(Idx + 1);
                        }
                    }

                    FS.Close();
                    FS.Dispose();
                    Ok = true;
                }
                catch (Exception)
                {
                    FS.Close();
                    FS.Dispose();
                    MessageBox.Show("Unable to read the file: " + strFile, "Error", MessageBoxButtons.OK);
                }
            }

            return Ok;
        }
        /// <summary>
        /// Shrinks the eleven listed object database arrays to empty, so these tables hold nothing
        /// from an earlier load. Array.Resize turns a null array into an empty one as well.
        /// </summary>
        private void ClearDbAll()
        {
            Array.Resize(ref this.classTableEntries, 0);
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
        /// Loads the object database for objectdir into the class tables, through either the XML
        /// loaders or the legacy FALCON4.* files. It then reads KoreaObj.hdr, reports any collected
        /// load errors, sets blnFalconFound when the class, unit and vehicle tables exist, and
        /// calls LoadDatabaseChanges.
        /// </summary>
        public void LoadDatabase()
        {
            var ACDLib = new AcDefTable();
            var CTLib = new ClassTable();
            var DDLib = new DirtyDataTable();
            var FCDLib = new FeatureTable();
            var FEDLib = new BMSUtils.FeatureEntryDataTable();
            var IRSTLib = new IRSTTable();
            var OCDLib = new ObjectTable();
            var PDLib = new PtDataTable();
            var PHDLib = new PtHeaderDataTable();
            var RdrLib = new RadarTable();
            var RocketLib = new RocketDataTable();
            var RWRLib = new RwrTable();
            var SSDLib = new SquadronStoresTable();
            var SWDLib = new SimWeaponTable();
            var UCDLib = new BMSUtils.UnitTable();
            var VCDlib = new VehicleTable();
            var VDLib = new VisualDataTable();
            var WCDLib = new WeaponTable();
            var WLDLib = new WeaponListData();
            var HDRLib = new BMSUtils.HDRTable();
            // Makes objectdir end in a backslash so file names can be appended to it directly.
            if ((Strings.Mid(objectdir, objectdir.Length, 1) ?? "") != "\\")
                objectdir = objectdir + "\\"; // "Korea-ea" da and dd are example where [\] is missing
            // The tables are emptied before either path runs, so a loader that assigns nothing
            // leaves its table empty rather than stale.
            ClearDbAll();

            // XML is forced for MinorPart 34 with Build above 17364, chosen when the BMS config
            // asks for it, and otherwise kept from an earlier decision. Once true, it is never set
            // back to false here.
            if (Conversions.ToDouble(MinorPart) >= 34d & Build > 17364)
            {
                blnReadFromXml = true;
            }
            else if (g_bUseXmlDatabase)
            {
                blnReadFromXml = true; // BMS Launcher has set to use database 
            }
            else if (blnReadFromXml == true)  // Determined earlier
            {
                blnReadFromXml = true;
            }
            else
            {
                blnReadFromXml = false;
            }

            LoadErrorText = "";
            var vStart = DateTime.Now;
            // The XML loaders fill the tables themselves, running in the order listed here.
            if (blnReadFromXml)
            {
                bool blnLegacy = blnReadFromXml;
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
            }
            else
            {
                var blnLegacy1 = blnReadFromXml;
                // Each legacy loader gets DefaultObjectdir and the theatre's FALCON4.* file, and
                // shares blnLegacy1 by reference, so a value one loader writes is seen by every
                // loader after it.
                classTableEntries = CTLib.LoadCT(DefaultObjectdir, objectdir + "FALCON4.ct", ref blnLegacy1);
                {
                    var withBlock = FCDLib;
                    FeatureDataEntries = withBlock.LoadFCD(DefaultObjectdir, objectdir + "FALCON4.fcd", ref blnLegacy1);
                    var withBlock1 = FEDLib;
                    FeatureEntryDataTable = withBlock1.LoadFED(DefaultObjectdir, objectdir + "FALCON4.fed", ref blnLegacy1);
                    var withBlock2 = OCDLib;
                    ObjectDataEntries = withBlock2.LoadOCD(DefaultObjectdir, objectdir + "FALCON4.ocd", ref blnLegacy1);
                    var withBlock3 = PDLib;
                    // The extended point data is tried first, and only a null result falls back to
                    // FALCON4.pd. On this path at most one of the two point tables is filled.
                    PtDataEntriesExtended = withBlock3.LoadPDX(DefaultObjectdir, objectdir + "FALCON4.pdx", ref blnLegacy1);
                    if (PtDataEntriesExtended == null)
                    {
                        PtDataEntries = withBlock3.LoadPD(DefaultObjectdir, objectdir + "FALCON4.pd", ref blnLegacy1);
                    }

                    var withBlock4 = PHDLib;
                    PtHeaderDataEntries = withBlock4.LoadPHD(DefaultObjectdir, objectdir + "FALCON4.phd", ref blnLegacy1);
                    var SSDLegacy = SSDLib;
                    SquadronStoresDataTable = SSDLegacy.LoadSSD(DefaultObjectdir, objectdir + "FALCON4.ssd", ref blnLegacy1);
                    var SWDLegacy = SWDLib;
                    SimWeaponDataEntries = SWDLegacy.LoadSWD(DefaultObjectdir, objectdir + "FALCON4.swd", ref blnLegacy1);
                    var withBlock5 = UCDLib;
                    UnitDataEntries = withBlock5.LoadUCD(DefaultObjectdir, objectdir + "FALCON4.ucd", ref blnLegacy1);
                    var withBlock6 = VCDlib;
                    VehicleDataEntries = withBlock6.LoadVCD(DefaultObjectdir, objectdir + "FALCON4.vcd", ref blnLegacy1);
                    var withBlock7 = WCDLib;
                    WeaponDataEntries = withBlock7.LoadWCD(DefaultObjectdir, objectdir + "FALCON4.wcd", ref blnLegacy1);
                    var withBlock8 = WLDLib;
                    WeaponListDataTable = withBlock8.LoadWLD(DefaultObjectdir, objectdir + "FALCON4.wld", ref blnLegacy1);
                }
            }
            var vEnd = DateTime.Now;
            var vDiff = vEnd - vStart;
            // KoreaObj.hdr is read from objectdir if present. Otherwise it is read from the
            // objects folder of the theatre named Korea in arrTheaters, or from
            // data\terrdata\objects when there is no such theatre. If neither file exists,
            // HDRTable stays a new empty HDR.
            string KoreaObjName = objectdir + "KoreaObj.hdr";
            HDRTable = new F4Structs.HDR();
            if (File.Exists(KoreaObjName))
            {
                HDRTable = HDRLib.ReadHDRTable(KoreaObjName);
            }
            else
            {
                int Idx = -1;
                int ee = arrTheaters.Length - 1;
                for (int i = 0, loopTo = ee; i <= loopTo; i++)
                {
                    if ((arrTheaters[i].Name ?? "") == ("Korea"))
                    {
                        Idx = i;
                        break;
                    }
                }
                if (Idx != -1)
                {
                    // DefaultObjectdir is changed after the loaders above have used it, so only
                    // later calls see the new value.
                    DefaultObjectdir = arrTheaters[Idx].objectdir;
                }
                else
                {
                    DefaultObjectdir = strFalconDir + "\\data\\terrdata\\objects\\";
                }

                if (File.Exists(DefaultObjectdir + "KoreaObj.hdr"))
                {
                    HDRTable = HDRLib.ReadHDRTable(DefaultObjectdir + "KoreaObj.hdr");
                }
            }

            // LoadErrorText is cleared before loading, so this warning shows only text added
            // during this call.
            if ((LoadErrorText ?? "") != "")
            {
                MessageBox.Show(objectdir + "\r\n" + LoadErrorText, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            // blnFalconFound is only ever set to true here and is never reset.
            if (classTableEntries != null & UnitDataEntries != null & VehicleDataEntries != null)
            {
                blnFalconFound = true;
            }

            LoadDatabaseChanges();
            string s = CurTheater;
        }
    }
}
