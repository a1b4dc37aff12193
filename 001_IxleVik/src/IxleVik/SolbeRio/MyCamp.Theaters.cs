/*
 * Loads data from the game installation under strFalconDir into fields of MyCamp: a version number
 * taken from a .ver entry inside a packed archive, the list of theaters and their folders,
 * camo.cfg texture sets, settings from two config files, the campaign string tables and an
 * object-country list. SetTheater ties most of it together. It settles the Theater name from
 * objectdir, the first campaign table entry or CurTheater. It then calls ReadTdf to rebuild
 * arrTheaters from theater.lst, copies the matching theater's folders into objectdir, campaigndir,
 * artdir and terraindir, and calls LoadTheaterData only when the theater changes. Several parsers
 * branch on the MinorPart and Build fields, so those must be set before they run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using BMSUtils;
using static BMSUtils.F4Structs;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.CompilerServices.Operators;
using BMSLocation;

namespace IxleVik.SolbeRio
{
    public partial class MyCamp
    {
        // ----------------------------------------
        // GetFileVersion
        // ----------------------------------------
        private int GetFileVersion(string FileName)
        {
            // Returns the number found in the .ver entry of the packed archive FileName, or -1
            // when the file can't be opened or has no such entry; a found number is also left in
            // the intFileVer field. The whole file is loaded into memory, the entry directory it
            // points to is walked, and the entry's text is cut to a two- or three-digit number.
            int GetFileVersionRet = default;
            int i = -1;
            // The buffer is sized to the whole file, so the single Read below loads it in one
            // pass.
            byte[] ByteArray = new byte[(int)(new FileInfo(FileName).Length - 1L + 1)];
            try
            {
                using (var fs = new FileStream(FileName, FileMode.Open))
                {
                    fs.Seek(0L, SeekOrigin.Begin);
                    fs.Read(ByteArray, 0, ByteArray.Length);
                    fs.Close();
                    fs.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A file that can't be opened returns -1 without touching intFileVer.
                MessageBox.Show("Unable to open file: " + FileName, "Error");
                return -1;
            }
            // Directory layout: an Int32 at byte 0 gives the directory offset c, and an Int32 at c
            // gives the entry count p. Entries follow from c + 4, each a one-byte name length n,
            // then n name bytes, a UInt32 data offset and a UInt32 size. An entry named "a.ver"
            // takes 1 + 5 + 4 + 4 = 14 bytes, so the next entry starts 14 bytes later.
            var fileInfo = new EmbeddedFileInfo[21];
            int c = BitConverter.ToInt32(ByteArray, 0);
            int a;
            int p = BitConverter.ToInt32(ByteArray, c);
            int x = c + 4;
            // The array is resized to exactly p entries, so the 21 it was created with doesn't
            // limit the count.
            Array.Resize(ref fileInfo, p);
            int loopTo = p - 1;
            for (a = 0; a <= loopTo; a++)
            {
                // Entries that would start at or past the end of the buffer are left unfilled.
                if (x < ByteArray.Length)
                {
                    int n = Buffer.GetByte(ByteArray, x);
                    x += 1;
                    fileInfo[a].fileName = Encoding.Default.GetString(ByteArray, x, n);
                    fileInfo[a].Ext = Path.GetExtension(fileInfo[a].fileName);
                    x += n;
                    fileInfo[a].FileOffset = BitConverter.ToUInt32(ByteArray, x);
                    x += 4;
                    fileInfo[a].FileSizeBytes = BitConverter.ToUInt32(ByteArray, x);
                    x += 4;
                }
            }

            int loopTo1 = p - 1;
            // Every entry is scanned, so when several end in ".ver" the last one wins; the
            // extension match is case-sensitive.
            for (a = 0; a <= loopTo1; a++)
            {
                if ((fileInfo[a].Ext ?? "") == ".ver")
                {
                    i = a;
                }
            }

            if (i == -1)
            {
                MessageBox.Show("No .Ver file found");
                GetFileVersionRet = -1;
            }
            else
            {
                uint tmpOffset = fileInfo[i].FileOffset;
                uint tmpLngth = fileInfo[i].FileSizeBytes;
                // Reads the entry's size plus five more bytes from its offset. Line feeds,
                // vertical tabs and colons then become spaces, and the text is trimmed before a
                // number is looked for.
                string tmpStr = Encoding.Default.GetString(ByteArray, (int)tmpOffset, (int)(tmpLngth + 5L));
                tmpStr = Strings.Replace(tmpStr, "\n", " ");
                tmpStr = Strings.Replace(tmpStr, "\v", " ");
                tmpStr = Strings.Replace(tmpStr, ":", " ");
                tmpStr = Strings.Trim(tmpStr);
                x = tmpStr.Length;
                // Drops one character from the end until the text is numeric or fewer than two
                // characters remain, leaving x as the numeric prefix length. For "123abc", x goes
                // 6, 5, 4, 3 and stops at "123".
                while (!Information.IsNumeric(tmpStr))
                {
                    x -= 1;
                    tmpStr = Strings.Mid(tmpStr, 1, x);
                    if (x < 2)
                    {
                        break;
                    }
                }

                // When x is -1, the width is taken from the build instead: three digits for
                // MinorPart 34 or later with Build 18016 or later, otherwise two.
                if (x == -1)
                {
                    if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 18016)
                    {
                        x = 3;
                    }
                    else
                    {
                        x = 2;
                    }
                }

                if (x < 2)
                {
                    // Minimum for Falcon 4.0
                    // There are 2 character identifiers for Falcon versions, but 
                    // there are also 3 character identifiers for BMS.
                    x = 2;
                }

                // Widths above three are cut to three, so a numeric text "4567" gives x = 4 and
                // then "456".
                if (x > 3)
                {
                    x = 3;
                }

                tmpStr = Strings.Mid(tmpStr, 1, x);
                // If the prefix still isn't numeric, intFileVer keeps the value it had before this
                // call and that value is returned.
                if (Information.IsNumeric(tmpStr))
                {
                    intFileVer = Conversions.ToInteger(tmpStr);
                }

                // With MinorPart 34 or later and Build 17837 or later, a result under 100 is
                // replaced by 74. For example, a parsed 36 returns 74, while 123 is kept.
                if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17951)
                {
                    if (intFileVer < 100)
                    {
                        intFileVer = 74;
                    }
                }
                else if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17837 && intFileVer < 100)
                {
                    intFileVer = 74;
                }

                GetFileVersionRet = intFileVer;

            }

            return GetFileVersionRet;
        }

        /// <summary>
        /// Rebuilds arrTheaters from the theater list file TDF. Each listed path, taken relative to
        /// the data folder, names a theater definition file whose keyword lines fill one theater
        /// entry. Nothing happens unless blnFalconFound is set.
        /// </summary>
        public void ReadTdf(string TDF)
        {
            if (blnFalconFound)
            {
                int x;
                string S1;
                string strHome;
                if (File.Exists(TDF))
                {
                    var fileStream = new FileStream(TDF, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    var reader = new StreamReader(fileStream);
                    // arrTdf grows by one slot after every line read, so it always ends with one
                    // null slot. When TDF is missing, arrTdf keeps its previous contents, and
                    // those are parsed again below.
                    Array.Resize(ref arrTdf, 1);
                    try
                    {
                        int tmpindex = 0;
                        while (reader.EndOfStream != true)
                        {
                            arrTdf[tmpindex] = reader.ReadLine();
                            tmpindex += 1;
                            Array.Resize(ref arrTdf, arrTdf.Length + 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("An error has occurred with reading the TDF file! Error: " + ex.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    fileStream.Flush();
                    fileStream.Close();
                }
                else
                {
                    MessageBox.Show("Couldn't find file: " + TDF);
                }

                x = -1;
                S1 = "";
                strHome = "\\data\\";
                // arrTheaters is emptied here, so each call replaces the list rather than adding
                // to it. x is the index of the theater being filled and starts at -1.
                Array.Resize(ref arrTheaters, 0);
                int loopTo = arrTdf.Length - 1;
                for (int z = 0; z <= loopTo; z++)
                {
                    // The trailing null slot of arrTdf yields the data folder itself, which
                    // File.Exists rejects because it is a directory.
                    string path = strFalconDir + strHome + arrTdf[z];
                    if (File.Exists(path))
                    {
                        // Make new theater
                        Array.Resize(ref arrTheaters, arrTheaters.Length + 1);
                        // Every theater starts with the Korea name and the stock folders under the
                        // data folder; keywords in its definition file then override single
                        // fields.
                        arrTheaters[arrTheaters.Length - 1].Name = "Korea";
                        arrTheaters[arrTheaters.Length - 1].campaigndir = strFalconDir + strHome + "Campaign\\Save\\";
                        arrTheaters[arrTheaters.Length - 1].terraindir = strFalconDir + strHome + @"terrdata\korea\";
                        arrTheaters[arrTheaters.Length - 1].artdir = strFalconDir + strHome + @"\Art\";
                        arrTheaters[arrTheaters.Length - 1].moviedir = strFalconDir + strHome + @"moviedir\";
                        arrTheaters[arrTheaters.Length - 1].uisoundsdir = strFalconDir + strHome + @"Music\";
                        arrTheaters[arrTheaters.Length - 1].objectdir = strFalconDir + strHome + @"terrdata\objects\";
                        arrTheaters[arrTheaters.Length - 1].misctexdir = strFalconDir + strHome + @"terrdata\misctex\";
                        arrTheaters[arrTheaters.Length - 1].bitmap = strFalconDir + strHome;
                        arrTheaters[arrTheaters.Length - 1].sounddir = strFalconDir + strHome + @"Sounds\";
                        arrTheaters[arrTheaters.Length - 1].Thrddatadir = strFalconDir + strHome + @"terrdata\objects\";
                        arrTheaters[arrTheaters.Length - 1].tacrefdir = strFalconDir + strHome + @"Art\";
                        arrTheaters[arrTheaters.Length - 1].splashdir = strFalconDir + strHome + @"Art\splash\";
                        arrTheaters[arrTheaters.Length - 1].cockpitdir = strFalconDir + strHome + @"Art\ckptart\";
                        arrTheaters[arrTheaters.Length - 1].simdatadir = strFalconDir + strHome + @"Sim\";
                        x += 1;
                        // The definition file is opened read-only with shared read/write access,
                        // so it can be read while another program has it open.
                        var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        var reader = new StreamReader(fileStream);
                        try
                        {
                            while ((reader.EndOfStream != true))
                            {
                                string tmpStr = reader.ReadLine();
                                int I = 0;
                                string inStr;
                                // Lines of one character or less give no keyword. Otherwise the
                                // keyword is the first word in lower case, and S1 is the text from
                                // position I + 1 on (Strings.Mid counts from 1), or empty when
                                // FirstSpace returns -1.
                                if (tmpStr.Length > 1)
                                {
                                    inStr = FirstWord(tmpStr);
                                    inStr = Strings.LCase(inStr);
                                    I = FirstSpace(tmpStr);
                                    if (I != -1)
                                    {
                                        S1 = Strings.Mid(tmpStr, I + 1, tmpStr.Length);
                                    }
                                    else
                                    {
                                        S1 = "";
                                    }
                                }
                                else
                                {
                                    inStr = "";
                                }

                                // Keywords are compared exactly against the lowercased first word,
                                // so "Name" and "NAME" in the file match as well.
                                if (Operators.CompareString(inStr, "name", false) == 0)
                                {
                                    arrTheaters[x].Name = S1;
                                }

                                // A folder value has forward slashes turned into backslashes and a
                                // trailing backslash added, and is then rooted at the data folder.
                                // For example, "add-on x/campaign" becomes strFalconDir +
                                // "\data\add-on x\campaign\".
                                if (Operators.CompareString(inStr, "campaigndir", false) == 0)
                                {
                                    S1 = Strings.Replace(S1, "/", "\\");
                                    if (Operators.CompareString(Strings.Mid(S1, S1.Length, 1), "\\", false) != 0)
                                    {
                                        S1 += "\\";
                                    }
                                    arrTheaters[x].campaigndir = strFalconDir + strHome + S1;
                                }

                                if (Operators.CompareString(inStr, "objectdir", false) == 0)
                                {
                                    S1 = Strings.Replace(S1, "/", "\\");
                                    if (Operators.CompareString(Strings.Mid(S1, S1.Length, 1), "\\", false) != 0)
                                    {
                                        S1 += "\\";
                                    }
                                    arrTheaters[x].objectdir = strFalconDir + strHome + S1;
                                }

                                if (Operators.CompareString(inStr, "terraindir", false) == 0)
                                {
                                    S1 = Strings.Replace(S1, "/", "\\");
                                    if (Operators.CompareString(Strings.Mid(S1, S1.Length, 1), "\\", false) != 0)
                                    {
                                        S1 += "\\";
                                    }
                                    arrTheaters[x].terraindir = strFalconDir + strHome + S1;
                                }

                                if (Operators.CompareString(inStr, "artdir", false) == 0)
                                {
                                    S1 = Strings.Replace(S1, "/", "\\");
                                    if (Operators.CompareString(Strings.Mid(S1, S1.Length, 1), "\\", false) != 0)
                                    {
                                        S1 += "\\";
                                    }
                                    // For a theater already named Korea, the given folder is
                                    // ignored and data\art\ is used. This applies only when the
                                    // name line comes before artdir in the file.
                                    if (Operators.CompareString(arrTheaters[x].Name, "Korea", false) == 0)
                                    {
                                        S1 = strFalconDir + strHome + @"art\";
                                    }
                                    else
                                    {
                                        S1 = strFalconDir + strHome + S1;
                                    }
                                    // NB: THIS DOES MEAN KOREA HAS UI ARTDIR PATHS NOT OFFERED BY A USER!
                                    arrTheaters[x].artdir = S1;
                                    // If resource\campmap.idx isn't under the chosen folder and
                                    // the folder doesn't already end in "art\" (a case-sensitive
                                    // check of its last four characters), "art\" is appended. So
                                    // "...\data\add-on x\" without the index file becomes
                                    // "...\data\add-on x\art\", while "...\data\art\" is kept.
                                    string tmpPath = arrTheaters[x].artdir + @"resource\campmap.idx";
                                    string subPath = "";
                                    // Some modders decided to use an extra art folder for their
                                    // campmap.idx files.
                                    if (arrTheaters[x].artdir.Length > 4)
                                        subPath = Strings.Mid(arrTheaters[x].artdir, arrTheaters[x].artdir.Length - 3, 4);
                                    else
                                        subPath = Strings.Mid(arrTheaters[x].artdir, arrTheaters[x].artdir.Length - 3, 3);
                                    if (!File.Exists(tmpPath))
                                    {
                                        if ((arrTheaters[x].artdir.Length > 4) && (Operators.CompareString(subPath, "art\\", false) != 0))
                                        {
                                            arrTheaters[x].artdir += "art\\";
                                        }
                                    }
                                }

                                // The tileset value is stored as written, quotes included;
                                // SetTheater strips the quotes when it copies the value.
                                if (Operators.CompareString(inStr, "tileset", false) == 0)
                                {
                                    arrTheaters[x].tileset = S1;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("An error has occurred with reading the TDF file! Error: " + ex.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        fileStream.Flush();
                        fileStream.Close();
                    }
                    // Exists
                }
            }
            // End If Falcon Found
        }

        /// <summary>
        /// Chooses the current theater name and copies that theater's folders into the shared path
        /// fields. With FromButton the name comes from objectdir; otherwise it comes from the first
        /// campaign table entry when CurTheater is empty, or from CurTheater itself.
        /// </summary>
        private void SetTheater(bool FromButton)
        {
            if (FromButton)
            {
                // For example, objectdir "C:\F\Data\Add-On Israel\terrdata\objects\" with
                // strFalconDir "C:\F" gives TheaterPath "c:\f\data\add-on israel\". Removing
                // "c:\f", "\data", "add-on" and the backslashes, then trimming, leaves "israel",
                // which is title-cased to "Israel". An empty remainder means Korea.
                string tmptheater = objectdir;
                tmptheater = Strings.LCase(tmptheater);
                tmptheater = Strings.Replace(tmptheater, @"terrdata\objects\", "");
                TheaterPath = tmptheater;
                tmptheater = Strings.Replace(tmptheater, Strings.LCase(strFalconDir), "");
                tmptheater = Strings.Replace(tmptheater, @"\data", "");
                tmptheater = Strings.Replace(tmptheater, "add-on", "");
                tmptheater = Strings.Replace(tmptheater, "\\", "");
                tmptheater = Strings.Trim(tmptheater);
                if (Operators.CompareString(tmptheater, "", false) == 0)
                {
                    Theater = "Korea";
                }
                else
                {
                    Theater = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(tmptheater);
                }
            }
            else if (Operators.CompareString(CurTheater, "", false) == 0)
            {
                // When the first campaign table entry carries no theater name, objectdir falls
                // back to the stock object folder and the theater becomes "korea".
                if (Operators.CompareString(CampaignTable[0].TheaterName, null, false) == 0)
                {
                    objectdir = strFalconDir + @"\data\terrdata\objects\";
                    Theater = "korea";
                }
                else if (Operators.CompareString(CampaignTable[0].TheaterName, "", false) == 0)
                {
                    if (!File.Exists(objectdir + "Falcon4.ct"))
                    {
                        objectdir = strFalconDir + @"\data\terrdata\objects\";
                        TheaterPath = strFalconDir + @"\data\";
                        Theater = "korea";
                    }
                }
                else if (Operators.CompareString(CampaignTable[0].TheaterName, "Korea", false) == 0)
                {
                    objectdir = strFalconDir + @"\data\terrdata\objects\";
                    TheaterPath = strFalconDir + @"\data\";
                    Theater = "Korea";
                }
                else if (Operators.CompareString(CampaignTable[0].TheaterName, "Israel", false) == 0)
                {
                    // An Israel campaign whose save file path contains "battle for sinai" in any
                    // case (the path is lowercased first) is given that theater name instead.
                    if (Strings.InStr(Strings.LCase(SaveFile), "battle for sinai", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
                    {
                        Theater = "The Battle For Sinai";
                    }
                    else
                    {
                        Theater = CampaignTable[0].TheaterName;
                    }
                }
                else
                {
                    Theater = CampaignTable[0].TheaterName;
                }
            }
            else
            {
                // Workaround for Korea/KTO 
                if (Operators.CompareString(CurTheater, "Korea KTO", false) == 0)
                {
                    // CurTheater itself is rewritten, so the later equality test against Theater
                    // holds.
                    CurTheater = "Korea";
                    Theater = CurTheater;
                }
                else
                {
                    Theater = CurTheater;
                }
            }

            // The list read is always theater.lst under the install, so arrTheaters is rebuilt on
            // every call before the lookup below.
            strTdfLoc = strFalconDir + @"\Data\Terrdata\theaterdefinition\theater.lst";
            ReadTdf(strTdfLoc);
            int loopTo = arrTheaters.Length - 1;
            // Picks the first theater whose name contains Theater, ignoring case, so "korea"
            // matches "Korea". When nothing matches, the path fields and SelTheater keep their
            // earlier values.
            for (int I = 0; I <= loopTo; I++)
            {
                // A Theater of "MiddleEast" is rewritten as "Middle East" before the containment
                // test.
                if (Operators.CompareString(Theater, "MiddleEast", false) == 0)
                {
                    Theater = "Middle East";
                }

                if (Strings.InStr(Strings.LCase(arrTheaters[I].Name), Strings.LCase(Theater), Microsoft.VisualBasic.CompareMethod.Binary) > 0)
                {
                    objectdir = arrTheaters[I].objectdir;
                    campaigndir = arrTheaters[I].campaigndir;
                    artdir = arrTheaters[I].artdir;
                    terraindir = arrTheaters[I].terraindir;
                    // A theater without a tileset keyword leaves the previous tileSet in place;
                    // quotes are removed either way.
                    if (arrTheaters[I].tileset != null)
                    {
                        tileSet = arrTheaters[I].tileset;
                    }

                    if (tileSet != null)
                    {
                        tileSet = tileSet.Replace("\"", "");
                    }

                    SelTheater = I;
                    break;
                }
            }

            // Only load when we select a new theatre
            if (Operators.CompareString(Strings.LCase(strLastTheatre), Strings.LCase(Theater), false) != 0)
            {
                // The test above ignores case, so "korea" after "Korea" doesn't reload.
                // strLastTheatre is updated only after LoadTheaterData returns.
                LoadTheaterData();
                strLastTheatre = Theater;
            }

            // Unlike the reload test, this comparison is case-sensitive, so a Theater of "korea"
            // against a CurTheater of "Korea" leaves blnSameThrAsBms false.
            if (Operators.CompareString(Theater, CurTheater, false) == 0)
            {
                blnSameThrAsBms = true;
            }
            else blnSameThrAsBms = false;

        }

        /// <summary>
        /// Returns the vehicle name for class table index CT through that entry's dataType and
        /// GetUnitVehName. It returns an empty string when CT or the dataType is -1.
        /// </summary>
        public string GetBatVehName(int CT)
        {
            string GetBatVehNameRet = default;
            GetBatVehNameRet = "";
            if (CT != -1)
            {
                int ent = classTableEntries[CT].dataType;
                if (ent != -1)
                {
                    GetBatVehNameRet = GetUnitVehName(ent);
                }
            }

            return GetBatVehNameRet;
        }

        /// <summary>
        /// Loads texture sets from camo.cfg in campaigndir into SqTexSets. The first line is the
        /// set count, capped at 256; set lines follow, and lines past the counted ones are kept as
        /// SqTexComment. The fields are cleared before anything else, so MinorPart 36 or later with
        /// Build 22524 or later returns with no sets.
        /// </summary>
        private void ReadSqTex()
            {
                string file = campaigndir + "camo.cfg";

                string[] aLines = new string[1];
                Array.Resize(ref SqTexSets, 0);
                NrOfSqTexSets = 0;
                SqTexComment = "";
                if (MinorPart >= 36 && Build >= 22524)
                {
                    return;
                }
                if (!File.Exists(file))
                {
                    MessageBox.Show("Could not find file!" + "\r\n" + file, "Read error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    var fileStream = new FileStream(file, FileMode.Open);
                    var reader = new StreamReader(fileStream);
                    try
                    {
                        while (reader.EndOfStream != true)
                        {

                            aLines[aLines.Length - 1] = reader.ReadLine();
                            Array.Resize(ref aLines, aLines.Length + 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("An error has occurred with reading file:" + "\r\n" + file + "\r\nError: " + ex.Message, "Open File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    fileStream.Flush();
                    fileStream.Close();
                    // Conversions.ToInteger throws on a non-numeric first line, and this call is
                    // outside the try above, so such an exception reaches the caller.
                    NrOfSqTexSets = Conversions.ToInteger(aLines[0]);
                    if (NrOfSqTexSets > 256)
                    {
                        NrOfSqTexSets = 256;
                    }

                    Array.Resize(ref SqTexSets, NrOfSqTexSets);
                    int j = 0;
                    int loopTo = aLines.Length - 1;
                    for (int i = 1; i <= loopTo; i++)
                    {
                        if (j >= NrOfSqTexSets)
                            break;
                        string entireLine = "";
                        string tmpType = "";
                        string tmpSubType = "";
                        string tmpSpecType = "";
                        if (aLines[i] != null)
                        {
                            entireLine = aLines[i];
                            if (Operators.CompareString(entireLine, "", false) != 0)
                            {
                                int index = FirstSpace(entireLine);
                                string strKeep = Strings.Mid(entireLine, 1, index - 1);
                                if (Information.IsNumeric(strKeep))
                                {
                                    entireLine = Strings.Mid(entireLine, index);
                                    entireLine = Strings.Trim(entireLine);
                                    if (Operators.CompareString(entireLine, "", false) != 0)
                                    {
                                        index = FirstSpace(entireLine);
                                        string strKeepSq = Strings.Mid(entireLine, 1, index - 1);
                                        if (Information.IsNumeric(strKeepSq))
                                        {
                                            entireLine = Strings.Mid(entireLine, index);
                                            entireLine = Strings.Trim(entireLine);
                                            if (Operators.CompareString(entireLine, "", false) != 0)
                                            {
                                                string strKeeptex;
                                                // The field layout depends on the build. With
                                                // MinorPart 34 or later and Build 17716 or later,
                                                // the fields after team and sq are tex, type,
                                                // subtype and specific; type is present only from
                                                // Build 17875 and is fixed at 1 before that. From
                                                // 17875, "1 5 12 3 2 0" gives team 1, sq 5, tex 12,
                                                // type 3, subtype 2, specific 0. Below 17716, the
                                                // rest of the line is tex alone.
                                                if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17716)
                                                {
                                                    index = FirstSpace(entireLine);
                                                    strKeeptex = Strings.Mid(entireLine, 1, index - 1);
                                                    if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17875)
                                                    {
                                                        entireLine = Strings.Mid(entireLine, index);
                                                        entireLine = Strings.Trim(entireLine);
                                                        if (Operators.CompareString(entireLine, "", false) == 0)
                                                        {
                                                            continue;
                                                        }

                                                        index = FirstSpace(entireLine);
                                                        tmpType = Strings.Mid(entireLine, 1, index - 1);
                                                    }
                                                    else
                                                    {
                                                        tmpType = Conversions.ToString(1);
                                                    }

                                                    // index still comes from the last FirstSpace call
                                                    // (tex or type), so this drops that field before
                                                    // subtype is read.
                                                    entireLine = Strings.Mid(entireLine, index);
                                                    entireLine = Strings.Trim(entireLine);
                                                    if (Operators.CompareString(entireLine, "", false) == 0)
                                                    {
                                                        continue;
                                                    }

                                                    index = FirstSpace(entireLine);
                                                    tmpSubType = Strings.Mid(entireLine, 1, index - 1);
                                                    entireLine = Strings.Mid(entireLine, index);
                                                    entireLine = Strings.Trim(entireLine);
                                                    if (Operators.CompareString(entireLine, "", false) == 0)
                                                    {
                                                        continue;
                                                    }

                                                    tmpSpecType = Strings.Mid(entireLine, 1, entireLine.Length);
                                                }
                                                else
                                                {
                                                    strKeeptex = Strings.Mid(entireLine, 1, entireLine.Length);
                                                }

                                                // Each value is stored only if numeric, so a
                                                // non-numeric or absent field leaves that member at
                                                // its default; older builds therefore never set
                                                // type.
                                                if (Information.IsNumeric(strKeep))
                                                {
                                                    SqTexSets[j].team = Conversions.ToInteger(strKeep);
                                                }

                                                if (Information.IsNumeric(strKeepSq))
                                                {
                                                    SqTexSets[j].sq = Conversions.ToInteger(strKeepSq);
                                                }

                                                if (Information.IsNumeric(strKeeptex))
                                                {
                                                    SqTexSets[j].tex = Conversions.ToInteger(strKeeptex);
                                                }

                                                if (Information.IsNumeric(tmpType))
                                                {
                                                    SqTexSets[j].type = Conversions.ToInteger(tmpType);
                                                }

                                                if (Information.IsNumeric(tmpSubType))
                                                {
                                                    SqTexSets[j].SubType = Conversions.ToInteger(tmpSubType);
                                                }

                                                if (Information.IsNumeric(tmpSpecType))
                                                {
                                                    SqTexSets[j].Specific = Conversions.ToInteger(tmpSpecType);
                                                }

                                                // Up the set counter
                                                j += 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    int loopTo1 = aLines.Length - 1;
                    // Lines from index NrOfSqTexSets + 1 on are joined with CRLF into
                    // SqTexComment; the trailing null slot of aLines adds a final bare CRLF.
                    for (int i = NrOfSqTexSets + 1; i <= loopTo1; i++)
                    {
                        SqTexComment += aLines[i] + "\r\n";
                    }
                }
            }

        /// <summary>
        /// Reads settings from the main config file, then lets ReadBmsUserCfg override them from
        /// the user config. The objective read mode is read from the file only for MinorPart 36 or
        /// later with Build 22512 or later; older installs get TDFS_INSTALLATION.
        /// </summary>
        private void ReadBmsCfg()
        {
            var bReadDefault = false;
            var cfgReader = new clsBmsConfig();
            string cfgFile = strFalconDir + "\\User\\Config\\Falcon BMS.cfg";
            g_bUseXmlDatabase = cfgReader.ReadBmsCfgBool(cfgFile, "g_bUseXmlDatabase", ref bReadDefault);
            if (MinorPart >= 36)
            {
                g_bEnableNewTerrain = cfgReader.ReadBmsCfgBool(cfgFile, "g_bEnableNewTerrain", ref bReadDefault);
            }

            if (MinorPart >= 36 & Build >= 22512)
            {
                g_nObjectiveDataReadMode = cfgReader.ReadBmsCfgInteger(cfgFile, "g_nObjectiveDataReadMode", ref bReadDefault);
            }
            else
            {
                g_nObjectiveDataReadMode = (int)ObjectiveDataReadModeEnum.TDFS_INSTALLATION;
            }

            g_sTileSet = cfgReader.ReadBmsCfgString(cfgFile, "g_sTileSet", ref bReadDefault);
            // Called last so the user file's values win over the ones just read.
            ReadBmsUserCfg();
        }

        /// <summary>
        /// Overrides the values set by ReadBmsCfg with those in the user config file. Each value is
        /// applied only when the reader reports through bReadCfg that it read the key, and the same
        /// version gates as in ReadBmsCfg apply.
        /// </summary>
        private void ReadBmsUserCfg()
        {
            var cfgReader = new clsBmsConfig();
            bool bReadCfg = false;
            var cfgFile = strFalconDir + "\\User\\Config\\Falcon BMS User.cfg";
            bool tmpboolval = cfgReader.ReadBmsCfgBool(cfgFile, "g_bUseXmlDatabase", ref bReadCfg);
            if (bReadCfg)
            {
                g_bUseXmlDatabase = tmpboolval;
            }

            if (MinorPart >= 36)
            {
                tmpboolval = cfgReader.ReadBmsCfgBool(cfgFile, "g_bEnableNewTerrain", ref bReadCfg);
                if (bReadCfg)
                {
                    g_bEnableNewTerrain = tmpboolval;
                }
            }

            if (MinorPart >= 36 & Build >= 22512)
            {
                int tmpintval = cfgReader.ReadBmsCfgInteger(cfgFile, "g_nObjectiveDataReadMode", ref bReadCfg);
                if (bReadCfg)
                {
                    g_nObjectiveDataReadMode = tmpintval;
                }
            }

            string tmpstrval = cfgReader.ReadBmsCfgString(cfgFile, "g_sTileSet", ref bReadCfg);
            if (bReadCfg)
            {
                g_sTileSet = tmpstrval;
            }
        }

        /// <summary>
        /// Loads the campaign string tables, with Strings.idx giving offsets and Strings.wch the
        /// text; StringText receives one string per pair of neighbouring offsets. When campaigndir
        /// is empty it is filled in first, with IsAF choosing the default folder.
        /// </summary>
        private void ReadString()
        {
            // ---------------------
            // Init
            // ---------------------
            if (Operators.CompareString(campaigndir, "", false) == 0)
            {
                if (IsAF == true)
                {
                    campaigndir = strFalconDir + @"\campaign\save\";
                }
                else
                {
                    campaigndir = strFalconDir + @"\data\campaign\";
                }
            }

            StringIdxFile = campaigndir + "Strings.idx";
            StringWchFile = campaigndir + "Strings.wch";
            // If Strings.idx isn't in campaigndir, the data\campaign\save\ folder is tried once,
            // and campaigndir stays switched to it. When the file is missing there too, the method
            // returns and leaves StringIndex and StringText as they were.
            while (!File.Exists(StringIdxFile))
            {
                // Check Old Save Folder
                if (Operators.CompareString(campaigndir, strFalconDir + @"\data\campaign\save\", false) != 0)
                {
                    campaigndir = strFalconDir + @"\data\campaign\save\";
                    StringIdxFile = campaigndir + "Strings.idx";
                    StringWchFile = campaigndir + "Strings.wch";
                }
                else
                {
                    return;
                }

                if (File.Exists(StringIdxFile))
                {
                    break;
                }
            }

            // ---------------------
            // Read idx file
            // ---------------------
            var fileStream = new FileStream(StringIdxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] byteArray = new byte[(int)(fileStream.Length + 1L)];
            fileStream.Read(byteArray, 0, (int)fileStream.Length);
            fileStream.Close();
            // Index layout: a UInt16 count N at byte 0, then N + 1 UInt16 offsets from byte 2, all
            // loaded into StringIndex. The byte buffers are one byte longer than the files.
            ushort NrOfStrings = BitConverter.ToUInt16(byteArray, 0);
            int index = 2;
            Array.Resize(ref StringIndex, NrOfStrings + 1);
            Array.Clear(StringIndex, 0, StringIndex.Length);
            int loopTo = NrOfStrings;

            // Store All indexes + 0
            for (int s = 0; s <= loopTo; s++)
            {
                StringIndex[s] = BitConverter.ToUInt16(byteArray, index);
                index += 2;
            }
            // Open DB File
            var fs = new FileStream(StringWchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] dBfile = new byte[(int)(fs.Length + 1L)];
            fs.Read(dBfile, 0, (int)fs.Length);
            fs.Close();
            fs.Dispose();
            int Num = 0;
            Array.Resize(ref StringText, NrOfStrings);
            Array.Clear(StringText, 0, StringText.Length);
            int loopTo1 = NrOfStrings;
            // String s - 1 is the text between offsets s - 1 and s. With N = 2 and offsets 0, 5,
            // 9, StringText[0] is bytes 0 to 4 and StringText[1] is bytes 5 to 8. A zero offset on
            // either side gives an empty string, except for a zero start on the first string; a
            // negative span is clamped to 0.
            for (int s = 1; s <= loopTo1; s++)
            {
                int Bytes2Cpy;
                if (StringIndex[s] == 0 | StringIndex[s - 1] == 0)
                {
                    if (s == 1 & StringIndex[s] > 0)
                    {
                        Bytes2Cpy = StringIndex[s] - StringIndex[s - 1];
                    }
                    else
                    {
                        Bytes2Cpy = 0;
                    }
                }
                else
                {
                    Bytes2Cpy = StringIndex[s] - StringIndex[s - 1];
                }

                if (Bytes2Cpy < 0)
                {
                    Bytes2Cpy = 0;
                }

                // Text is decoded with Encoding.Default.
                StringText[Num] = System.Text.Encoding.Default.GetString(dBfile, StringIndex[s - 1], Bytes2Cpy);
                Num += 1;
            }
        }

        /// <summary>
        /// Builds a brigade's display name. entityType minus 100 indexes classTableEntries, whose
        /// dataType indexes UnitDataEntries for the unit name, which is passed through L.FixName. A
        /// name_id of 3 gives "3" + L.GetNumExt(3) + " " + name. No index is range-checked, so an
        /// out-of-range value throws.
        /// </summary>
        public string GetBriFullName(int BriNr)
        {
            int ent = BrigadeTable[BriNr].entityType - 100;
            int dataType = classTableEntries[ent].dataType;
            string MyName = L.FixName(new string(UnitDataEntries[dataType].Name));
            int MyID = BrigadeTable[BriNr].name_id;
            return Conversions.ToString(MyID) + L.GetNumExt(MyID) + " " + MyName;
        }

        /// <summary>
        /// Fills ObjectCountry with the lines of ObjectsCountry.txt in ProgramPath, skipping lines
        /// that start with "#"; empty lines are kept. When the file is missing, ObjectCountry is
        /// left unchanged.
        /// </summary>
        private void ReadObjectCountry()
        {
            string countryFile = ProgramPath + "\\ObjectsCountry.txt";
            if (File.Exists(countryFile))
            {
                var fileStream = new FileStream(countryFile, FileMode.Open);
                var reader = new StreamReader(fileStream);
                Array.Resize(ref ObjectCountry, 0);
                try
                {
                    while (reader.EndOfStream != true)
                    {
                        string tmpStr = reader.ReadLine();
                        if (Operators.CompareString(Strings.Mid(tmpStr, 1, 1), "#", false) != 0)
                        {
                            Array.Resize(ref ObjectCountry, ObjectCountry.Length + 1);
                            ObjectCountry[ObjectCountry.Length - 1] = tmpStr;
                        }
                    }

                    fileStream.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error has occurred with reading the file " + ex.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    fileStream.Close();
                }
                fileStream.Close();
                fileStream.Dispose();
            } // End If File Exist
        }
    }
}
