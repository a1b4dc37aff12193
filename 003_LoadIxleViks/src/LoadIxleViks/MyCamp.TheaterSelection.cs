/*
 * Finds and reads theater-related resources and decides which theater is active. SetTheater
 * derives a theater name from the object folder, CurTheater or the first campaign entry. It then
 * matches that name against the list ReadTdf reads, setting objectdir, campaigndir, artdir,
 * terraindir and tileSet, and calls LoadTheaterData only when the name differs from
 * strLastTheatre. ReadPatchList locates its files through artdir, Theater and FalconVer, and
 * ReadTeUnits defaults to campaigndir. GetFileVersion pulls a version number from the .ver entry
 * of a packed file into intFileVer.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

using BMSUtils.BMSUtils.Resources;
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

namespace LoadIxleViks
{
    public partial class MyCamp
    {

        /// <summary>
        /// Appends name and ID pairs from imageids.id to PatchList and loads patches.idx into
        /// PatchresourceBundleReader. PatchList is not cleared here and must be non-null, so
        /// repeated calls add the same entries again.
        /// </summary>
        private void ReadPatchList()
        {
            string PatchDir = this.artdir + "patches\\";
            string Patch_imgIDs = PatchDir + "imageids.id";
            // Search order: artdir\patches, then a FalconVer-specific folder, then
            // strFalconDir\data\art\patches.
            if (!File.Exists(Patch_imgIDs))
            {
                // AF looks under the Falcon root without "data"; BMS, FreeFalcon and any other
                // type use the "<Theater>-art" folder under artdir.
                if (this.FalconVer == FalconType.BMS)
                {
                    PatchDir = this.artdir + this.Theater + "-art\\art\\patches\\";
                }
                else if (this.FalconVer == FalconType.AF)
                {
                    PatchDir = this.strFalconDir + "\\art\\patches\\";
                }
                else if (this.FalconVer == FalconType.FreeFalcon)
                {
                    PatchDir = this.artdir + this.Theater + "-art\\art\\patches\\";
                }
                else
                {
                    PatchDir = this.artdir + this.Theater + "-art\\art\\patches\\";
                }
                Patch_imgIDs = PatchDir + "imageids.id";
            }
            if (!File.Exists(Patch_imgIDs))
            {
                PatchDir = this.strFalconDir + "\\data\\art\\patches\\";
                Patch_imgIDs = PatchDir + "imageids.id";
            }

            if (!File.Exists(Patch_imgIDs))
            {
                MessageBox.Show("Could NOT find file: " + Patch_imgIDs, "Message", MessageBoxButtons.OK);
            }
            else
            {
                FileStream afile = new FileStream(Patch_imgIDs, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader sr = new StreamReader(afile);
                char tChar = Conversions.ToChar("	");
                char sChar = Conversions.ToChar(" ");
                try
                {
                    while (!sr.EndOfStream)
                    {
                        // Each line passes through FixName before parsing, and null results are
                        // skipped.
                        string strLine = this.L.FixName(sr.ReadLine());
                        if (!Information.IsNothing(strLine))
                        {
                            strLine = strLine.Replace(tChar.ToString(), " ");
                            int Index = strLine.IndexOf(" ");
                            // Name is the text before the first space and Nr the trimmed rest:
                            // "abc 12" gives pName "abc", ID 12. An empty Name or a non-numeric Nr
                            // adds nothing.
                            string Name = Strings.Mid(strLine, 1, Index);
                            string Nr = Strings.Trim(Strings.Mid(strLine, Index + 1, strLine.Length));
                            if (Operators.CompareString(Name, null, false) != 0)
                            {
                                if (Versioned.IsNumeric(Nr))
                                {
                                    Array.Resize(ref this.PatchList, this.PatchList.Length + 1);
                                    this.PatchList[this.PatchList.Length - 1].pName = Name;
                                    this.PatchList[this.PatchList.Length - 1].ID = Conversions.ToInteger(Nr);
                                }
                            }
                        }
                    }
                }
                catch (System.Exception excep)
                {
                    // Any exception ends the reading loop, and entries already added stay in
                    // PatchList.
                    MessageBox.Show("An error has occurred with reading the imageids.id file! Error: " + excep.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                afile.Flush();
                afile.Close();

                // patches.idx is located separately: first under artdir\resource, then under
                // strFalconDir, with AF again skipping "data".
                string PatchIDX = this.artdir + "resource\\patches.idx";
                if (!File.Exists(PatchIDX))
                {
                    if (this.FalconVer == FalconType.BMS)
                    {
                        PatchIDX = this.strFalconDir + "\\data\\art\\resource\\patches.idx";
                    }
                    else if (this.FalconVer == FalconType.AF)
                    {
                        PatchIDX = this.strFalconDir + "\\art\\resource\\patches.idx";
                    }
                    else if (this.FalconVer == FalconType.FreeFalcon)
                    {
                        PatchIDX = this.strFalconDir + "\\data\\art\\resource\\patches.idx";
                    }
                    else
                    {
                        PatchIDX = this.strFalconDir + "\\data\\art\\resource\\patches.idx";
                    }
                }
                if (File.Exists(PatchIDX))
                {
                    this.PatchresourceBundleReader.Load(PatchIDX);
                }
                else

                    MessageBox.Show("Could NOT find file: " + PatchIDX, "Message", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Rebuilds TeUnits from a text list, using campaigndir + "teunits.lst" when fName is
        /// empty. A missing file only shows a warning and leaves TeUnits untouched.
        /// </summary>
        private void ReadTeUnits(string fName)
        {
            if (Operators.CompareString(fName, "", false) == 0)
            {
                fName = campaigndir + "teunits.lst";
            }
            if (File.Exists(fName))
            {
                FileStream aFile = new FileStream(fName, FileMode.Open);
                StreamReader sr = new StreamReader(aFile);
                char tChar = "	".ToCharArray()[0];
                char sChar = " ".ToCharArray()[0];
                string[] arrWord = new string[0];
                string strDescr = "";
                Array.Resize(ref TeUnits, 0);

                while (!sr.EndOfStream)
                {
                    string strLine = sr.ReadLine();
                    strLine = strLine.Replace(tChar, sChar);
                    strLine = Strings.Trim(strLine);
                    // Blank lines and lines starting with "//" or "\\" after trimming are skipped.
                    if (String.Compare(strLine, "", false) != 0 && !IsComment(strLine))
                    {
                        // An entry is added for every other line, even one with fewer than three
                        // words, which stays at its default values.
                        Array.Resize(ref TeUnits, TeUnits.Length + 1);
                        // Splitting on a single space leaves empty strings for runs of spaces, and
                        // these are dropped: "1  4   7" yields "1", "4", "7".
                        string[] arrDump = Strings.Split(strLine, " ");
                        Array.Resize(ref arrWord, 0);
                        int IterationsEnd = arrDump.Length - 1;
                        for (int i = 0; i <= IterationsEnd; i++)
                        {
                            if (Operators.CompareString(arrDump[i], "", false) != 0)
                            {
                                Array.Resize(ref arrWord, arrWord.Length + 1);
                                arrWord[arrWord.Length - 1] = arrDump[i];
                            }
                        }
                        if (arrWord.Length > 2)
                        {
                            TeUnits[TeUnits.Length - 1].Name = strDescr;
                            // Side, SubType and Specific are each set only when their word is
                            // numeric; a non-numeric word leaves that field at its default.
                            if (Versioned.IsNumeric(arrWord[0]))
                            {
                                TeUnits[TeUnits.Length - 1].Side = Conversions.ToInteger(arrWord[0]);
                            }
                            if (Versioned.IsNumeric(arrWord[1]))
                            {
                                TeUnits[TeUnits.Length - 1].SubType = Conversions.ToInteger(arrWord[1]);
                            }
                            if (Versioned.IsNumeric(arrWord[2]))
                            {
                                TeUnits[TeUnits.Length - 1].Specific = Conversions.ToInteger(arrWord[2]);
                            }
                        }
                    }
                }
                aFile.Close();
                aFile.Dispose();
            }
            else
            {
                MessageBox.Show("Could not find file: " + fName, "Warning");
            }
        }

        private void SetSquadron()
        {
            this.SelUnit = (int)SelUnitType.Squadron;
        }

        private void SetAllUnits()
        {
            this.SelUnit = (int)SelUnitType.AllUnits;
        }

        /// <summary>
        /// True when the first two characters are "//" or "\\". Mid returns whatever is there for
        /// shorter text, so "" or "/" gives false. Leading whitespace counts, which is why
        /// ReadTeUnits trims first.
        /// </summary>
        public bool IsComment(string Line)
        {
            bool functionReturnValue = false;
            string check2chars = Strings.Mid(Line, 1, 2);
            if (Operators.CompareString(check2chars, "//", false) == 0)
            {
                functionReturnValue = true;
            }
            if (Operators.CompareString(check2chars, @"\\", false) == 0)
            {
                functionReturnValue = true;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Returns the version taken from the .ver entry of a packed file and stores it in
        /// intFileVer, or returns -1 when the file can't be opened or has no .ver entry. Layout: an
        /// int32 at 0 gives the directory offset; there an int32 entry count follows. Each entry
        /// then holds a length byte, that many name bytes, a uint32 data offset and a uint32 size.
        /// </summary>
        private int GetFileVersion(string FileName)
        {
            byte[] file;

            try
            {
                file = new byte[checked((int)(new FileInfo(FileName).Length - 1L) + 1)];
                using (var stream = new System.IO.FileStream(FileName,
                    System.IO.FileMode.Open))
                {
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    stream.Read(file, 0, file.Length);
                    stream.Close();
                    stream.Dispose();
                }


            }
            catch (Exception badexc)
            {
                MessageBox.Show("Unable to open file: " + FileName, "Error");
                return -1;
            }
            BMSUtils.F4Structs.EmbeddedFileInfo[] EmbFiles = new BMSUtils.F4Structs.EmbeddedFileInfo[21];
            int dirOffset = BitConverter.ToInt32(file, 0);
            int fileCount = BitConverter.ToInt32(file, dirOffset);
            int Position = checked(dirOffset + 4);
            Array.Resize(ref EmbFiles, fileCount);
            int IterationsEnd = checked(fileCount - 1);
            for (int i = 0; i <= IterationsEnd; i++)
            {
                // Entries whose position lies past the end of the file are left at default values.
                if (Position < file.Length)
                {
                    int Len1 = Buffer.GetByte(file, Position);
                    Position += 1;
                    EmbFiles[i].fileName = Encoding.Default.GetString(file, Position, Len1);
                    EmbFiles[i].Ext = Path.GetExtension(EmbFiles[i].fileName);
                    Position += Len1;
                    EmbFiles[i].FileOffset = BitConverter.ToUInt32(file, Position);
                    Position += 4;
                    EmbFiles[i].FileSizeBytes = BitConverter.ToUInt32(file, Position);
                    Position += 4;
                }
            }

            // The last .ver entry wins, and the comparison is case-sensitive, so ".VER" is not
            // found.
            int i1 = -1;
            int IterationsEnd1 = checked(fileCount - 1);
            for (int i = 0; i <= IterationsEnd1; i++)
            {
                if (String.Compare(EmbFiles[i].Ext, ".ver", false) == 0)
                {
                    i1 = i;
                }
            }
            if (i1 == -1)
            {
                MessageBox.Show("No .Ver file found");
                return -1;
            }
            uint Pos = EmbFiles[i1].FileOffset;
            uint Sz = EmbFiles[i1].FileSizeBytes;
            // Reads the entry's size plus five bytes starting at its data offset.
            string value = checked(Encoding.Default.GetString(file, (int)Pos, (int)(Sz + 5L)));
            // Newline, vertical tab and colon are turned into spaces before trimming.
            value = value.Replace("\n".ToCharArray()[0], ' ');
            value = value.Replace("\v".ToCharArray()[0], ' ');
            value = value.Replace(':', ' ');
            value = Strings.Trim(value);
            Position = value.Length;
            // Drops trailing characters until the text is numeric or fewer than two remain. "123
            // abc" stops at "123 ", which IsNumeric accepts despite the trailing space, with
            // Position 4.
            while (!Versioned.IsNumeric(value))
            {
                Position = checked(Position - 1);
                value = Strings.Mid(value, 1, Position);
                if (Position < 2)
                {
                    break;
                }
            }
            if (Position == -1)
            {
                if (Conversions.ToDouble(MinorPart) >= 34.0 & Build >= 18016)
                {
                    Position = 3;
                }
                else
                {
                    Position = 2;
                }
            }
            // Position is clamped to 2..3, so "123 " becomes "123" (123) while "73" stays 73.
            if (Position < 2)
            {
                Position = 2;
            }
            if (Position > 3)
            {
                Position = 3;
            }
            value = Strings.Mid(value, 1, Position);
            // Non-numeric text leaves the previous intFileVer unchanged.
            if (Versioned.IsNumeric(value))
            {
                this.intFileVer = Conversions.ToInteger(value);
            }
            // With MinorPart at least 34 and Build at least 17837 (both branches act the same),
            // any value below 100 is forced to 74: 73 becomes 74, 123 is kept.
            if (Conversions.ToDouble(MinorPart) >= 34.0 & Build >= 17951)
            {
                if (this.intFileVer < 100)
                {
                    this.intFileVer = 74;
                }
            }
            else if (Conversions.ToDouble(MinorPart) >= 34.0 & Build >= 17837)
            {
                if (this.intFileVer < 100)
                {
                    this.intFileVer = 74;
                }
            }
            return this.intFileVer;
        }

        /// <summary>
        /// Sets Theater from one of three sources, then resolves its folders from theater.lst. It
        /// calls LoadTheaterData only when the theater changed, and records whether Theater equals
        /// CurTheater.
        /// </summary>
        private void SetTheater(bool FromButton)
        {
            if (FromButton)
            {
                // For a Falcon folder "C:\F4" and objectdir "C:\F4\Data\Add-On
                // Alpha\Terrdata\Objects\", TheaterPath becomes "c:\f4\data\add-on alpha\". The
                // removals below then leave "alpha", which becomes "Alpha"; an empty result means
                // "Korea".
                string TP = this.objectdir;
                TP = Strings.LCase(TP);
                TP = TP.Replace("terrdata\\objects\\", "");
                this.TheaterPath = TP;
                TP = TP.Replace(Strings.LCase(this.strFalconDir), "");
                TP = TP.Replace("\\data", "");
                TP = TP.Replace("add-on", "");
                TP = TP.Replace(@"\", "");
                TP = Strings.Trim(TP);
                if (String.Compare(TP, "", false) == 0)
                {
                    this.Theater = "Korea";
                }
                else
                {
                    this.Theater = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TP);
                }
            }
            else if (Operators.CompareString(this.CurTheater, "", false) == 0)
            {
                // A null name resets objectdir to the default folder but leaves TheaterPath as it
                // was.
                if (Operators.CompareString(this.CampaignTable[0].TheaterName, null, false) == 0)
                {
                    this.objectdir = this.strFalconDir + "\\data\\terrdata\\objects\\";
                    this.Theater = "korea";
                }
                else if (String.Compare(this.CampaignTable[0].TheaterName, "", false) == 0)
                {
                    // An empty name keeps the current folders when Falcon4.ct exists there.
                    if (!File.Exists(this.objectdir + "Falcon4.ct"))
                    {
                        this.objectdir = this.strFalconDir + "\\data\\terrdata\\objects\\";
                        this.TheaterPath = this.strFalconDir + "\\data\\";
                        this.Theater = "korea";
                    }
                }
                else if (String.Compare(this.CampaignTable[0].TheaterName, "Korea", false) == 0)
                {
                    this.objectdir = this.strFalconDir + "\\data\\terrdata\\objects\\";
                    this.TheaterPath = this.strFalconDir + "\\data\\";
                    this.Theater = "Korea";
                }
                else if (String.Compare(this.CampaignTable[0].TheaterName, "Israel", false) == 0)
                {
                    // The save file name is searched case-insensitively for the Sinai campaign
                    // name.
                    if (Strings.InStr(Strings.LCase(this.SaveFile), "battle for sinai", CompareMethod.Binary) > 0)
                    {
                        this.Theater = "The Battle For Sinai";
                    }
                    else
                    {
                        this.Theater = this.CampaignTable[0].TheaterName;
                    }
                }
                else
                {
                    this.Theater = this.CampaignTable[0].TheaterName;
                }
            }
            else
            {
                // "Korea KTO" is normalised in CurTheater too, so the equality test at the end
                // sees the same text.
                if (String.Compare(this.CurTheater, "Korea KTO", false) == 0)
                {
                    this.CurTheater = "Korea";
                    this.Theater = this.CurTheater;
                }
                else
                {
                    this.Theater = this.CurTheater;
                }
            }
            // theater.lst is always read from a fixed path under strFalconDir, and ReadTdf fills
            // arrTheaters from it.
            this.strTdfLoc = this.strFalconDir + @"\Data\Terrdata\theaterdefinition\theater.lst";
            this.ReadTdf(this.strTdfLoc);
            checked
            {
                int IterationsEnd = this.arrTheaters.Length - 1;
                for (int i = 0; i <= IterationsEnd; i++)
                {
                    // "MiddleEast" is rewritten with a space so that it can match list names
                    // written that way.
                    if (String.Compare(this.Theater, "MiddleEast", false) == 0)
                    {
                        this.Theater = "Middle East";
                    }
                    // The first entry whose lowercase name contains the lowercase Theater wins;
                    // being a substring test, "korea" matches "Korea KTO". Without a match the
                    // folders, tileSet and SelTheater keep their previous values.
                    if (Strings.InStr(Strings.LCase(this.arrTheaters[i].Name), Strings.LCase(this.Theater), CompareMethod.Binary) > 0)
                    {
                        this.objectdir = this.arrTheaters[i].objectdir;
                        this.campaigndir = this.arrTheaters[i].campaigndir;
                        this.artdir = this.arrTheaters[i].artdir;
                        this.terraindir = this.arrTheaters[i].terraindir;
                        // tileSet is replaced only when the entry has one, and any quotes are
                        // stripped.
                        if (this.arrTheaters[i].tileset != null)
                        {
                            this.tileSet = this.arrTheaters[i].tileset;
                        }
                        if (this.tileSet != null)
                        {
                            this.tileSet = this.tileSet.Replace(@"""", "");
                        }
                        this.SelTheater = i;
                        break;
                    }
                }
            }
            // The case-insensitive comparison means "korea" after "Korea" does not trigger a
            // reload.
            if (Operators.CompareString(Strings.LCase(this.strLastTheatre), Strings.LCase(this.Theater), false) != 0)
            {
                this.LoadTheaterData();
                this.strLastTheatre = this.Theater;
            }
            // This comparison is case-sensitive, so Theater "korea" with CurTheater "Korea" gives
            // false.
            if (Operators.CompareString(this.Theater, this.CurTheater, false) == 0)
            {
                this.blnSameThrAsBms = true;
            }
            else
            {
                this.blnSameThrAsBms = false;
            }
        }
    }
}
