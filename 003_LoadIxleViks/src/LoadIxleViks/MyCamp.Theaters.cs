/*
 * Loads theater data from text files into MyCamp's shared arrays. ReadTePlanes parses a space- or
 * tab-separated plane list into TePlanes. ReadTdf reads a list of theater definition file names,
 * then parses each one that exists into an arrTheaters entry whose directory paths sit under the
 * Falcon data folder. ReadTdf needs blnFalconFound and strFalconDir set beforehand, and
 * ReadTePlanes needs campaigndir when it is given no file name. Missing files are reported by
 * message box, and ReadTdf also catches read errors and shows them the same way; GetBatVehName
 * turns a class table index into a vehicle name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BMSUtils;
using BMSLocation;

namespace LoadIxleViks
{
    public partial class MyCamp
    {
        /// <summary>
        /// Rebuilds TePlanes with one entry per non-blank, non-comment line, each named after the
        /// most recent comment line; a null or empty fName falls back to teplanes.lst in
        /// campaigndir.
        /// </summary>
        private void ReadTePlanes(string fName)
        {
            int[] IDs;
            int i;

            if (string.IsNullOrEmpty(fName))
            {
                fName = campaigndir + "teplanes.lst";
            }

            if (File.Exists(fName))
            {
                using var fStream = new FileStream(fName, FileMode.Open);
                var theSr = new StreamReader(fStream);
                char separator = '\t';
                char rep = ' ';
                string S;
                string[] strAr = new string[0];
                string lastComment = "";

                // TePlanes is cleared only once the file is known to exist, so when the file is
                // missing it keeps whatever an earlier call loaded.
                Array.Resize(ref TePlanes, 0);

                while (!theSr.EndOfStream)
                {
                    S = theSr.ReadLine();
                    // Tabs become spaces so that one split on spaces handles both separators, and
                    // trimming makes an all-whitespace line count as blank.
                    S = S.Replace(separator, rep);
                    S = Strings.Trim(S);
                    if (S != "")
                    {
                        // A comment line adds no entry; with slashes and backslashes stripped, it
                        // becomes the Name of every following data line until the next comment,
                        // e.g. if '// Plane A' counts as a comment, the lines below it are named
                        // 'Plane A'.
                        if (IsComment(S))
                        {
                            lastComment = S.Replace("/", "");
                            lastComment = lastComment.Replace("\\", "");
                            lastComment = Strings.Trim(lastComment);
                        }
                        else
                        {
                            // The entry is appended before the field count is checked, so a line
                            // with fewer than seven fields still yields an entry left at default
                            // values.
                            Array.Resize(ref TePlanes, TePlanes.Length + 1);
                            // Strings.Split yields an empty string for each extra space between
                            // fields, and the loop below keeps only the non-empty tokens, so '1
                            // 2' gives two fields.
                            var S1 = Strings.Split(S, " ");
                            Array.Resize(ref strAr, 0);
                            for (int j = 0, loopTo = S1.Length - 1; j <= loopTo; j++)
                            {
                                if (S1[j] != "")
                                {
                                    Array.Resize(ref strAr, strAr.Length + 1);
                                    strAr[strAr.Length - 1] = S1[j];
                                }
                            }

                            // Seven fields are required; they map in order to Type, SubType,
                            // Specific, UnitSubType, ID, text and UnitIcon, and any beyond the
                            // seventh are ignored. A non-numeric field leaves its member at the
                            // default, e.g. '1 2 3 4 5 x 7' gives text 0.
                            if (strAr.Length > 6)
                            {
                                TePlanes[TePlanes.Length - 1].Name = lastComment;
                                if (Information.IsNumeric(strAr[0]))
                                {
                                    TePlanes[TePlanes.Length - 1].Type = Conversions.ToInteger(strAr[0]);
                                }

                                if (Information.IsNumeric(strAr[1]))
                                {
                                    TePlanes[TePlanes.Length - 1].SubType = Conversions.ToInteger(strAr[1]);
                                }

                                if (Information.IsNumeric(strAr[2]))
                                {
                                    TePlanes[TePlanes.Length - 1].Specific = Conversions.ToInteger(strAr[2]);
                                }

                                if (Information.IsNumeric(strAr[3]))
                                {
                                    TePlanes[TePlanes.Length - 1].UnitSubType = Conversions.ToInteger(strAr[3]);
                                }

                                if (Information.IsNumeric(strAr[4]))
                                {
                                    TePlanes[TePlanes.Length - 1].ID = Conversions.ToInteger(strAr[4]);
                                }

                                if (Information.IsNumeric(strAr[5]))
                                {
                                    TePlanes[TePlanes.Length - 1].text = Conversions.ToInteger(strAr[5]);
                                }

                                if (Information.IsNumeric(strAr[6]))
                                {
                                    TePlanes[TePlanes.Length - 1].UnitIcon = Conversions.ToInteger(strAr[6]);
                                }
                            }
                        }
                    }
                }

                fStream.Close();
                fStream.Dispose();
            }
            else
            {
                MessageBox.Show("Could not find file: " + fName, "Warning");
            }

            // IDs holds each entry's ID in TePlanes order, plus one trailing slot left at 0.
            IDs = new int[TePlanes.Length + 1];
            var loopTo1 = TePlanes.Length - 1;
            for (i = 0; i <= loopTo1; i++)
            {
                IDs[i] = TePlanes[i].ID;
            }
        }

        /// <summary>
        /// Rebuilds arrTheaters from a list file whose lines name theater definition files relative
        /// to strFalconDir\data\, and does nothing unless blnFalconFound is set. Each listed file
        /// that exists yields one theater, seeded with default folders and then overridden by the
        /// keys that file contains.
        /// </summary>
        public void ReadTdf(string TDF)
        {
            if (blnFalconFound)
            {
                var sR = default(StreamReader);
                int tI = -1;
                string strValue = "";
                string Db = @"\data\";
                if (File.Exists(TDF))
                {
                    var fS = new FileStream(TDF, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    sR = new StreamReader(fS);
                    // arrTdf starts with one slot and grows by one after each line read, so n
                    // lines leave n + 1 slots with the last one null, e.g. a two-line list leaves
                    // three slots.
                    Array.Resize(ref arrTdf, 1);
                    try
                    {
                        int s = 0;
                        while (!sR.EndOfStream)
                        {
                            arrTdf[s] = sR.ReadLine();
                            s += 1;
                            Array.Resize(ref arrTdf, arrTdf.Length + 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        _ = MessageBox.Show("An error has occurred with reading the TDF file! Error: " + ex.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    fS.Flush();
                    fS.Close();
                }
                else
                {
                    // When the list file is missing, arrTdf keeps its earlier contents, and those
                    // names are still processed below.
                    _ = MessageBox.Show("Couldn't find file: " + TDF);
                }

                tI = -1;
                strValue = "";
                var loopTo = arrTdf.Length - 1;
                Array.Resize(ref arrTheaters, 0);
                for (int i = 0; i <= loopTo; i++)
                {
                    // The trailing null slot turns this path into the data folder itself;
                    // File.Exists returns false for a folder, so that slot adds no theater.
                    string tdfPath = strFalconDir + Db + arrTdf[i];
                    if (File.Exists(tdfPath))
                    {
                        // These defaults stand when the definition file lacks a key. Name starts
                        // as 'Korea', which also selects the fixed art folder in the artdir
                        // branch.
                        Array.Resize(ref arrTheaters, arrTheaters.Length + 1);
                        arrTheaters[arrTheaters.Length - 1].Name = "Korea";
                        arrTheaters[arrTheaters.Length - 1].campaigndir = strFalconDir + Db + @"Campaign\Save\";
                        arrTheaters[arrTheaters.Length - 1].terraindir = strFalconDir + Db + @"terrdata\korea\";
                        arrTheaters[arrTheaters.Length - 1].artdir = strFalconDir + Db + @"\Art\";
                        arrTheaters[arrTheaters.Length - 1].moviedir = strFalconDir + Db + @"moviedir\";
                        arrTheaters[arrTheaters.Length - 1].uisoundsdir = strFalconDir + Db + "Music\\";
                        arrTheaters[arrTheaters.Length - 1].objectdir = strFalconDir + Db + @"terrdata\objects\";
                        arrTheaters[arrTheaters.Length - 1].misctexdir = strFalconDir + Db + @"terrdata\misctex\";
                        arrTheaters[arrTheaters.Length - 1].bitmap = strFalconDir + Db;
                        arrTheaters[arrTheaters.Length - 1].sounddir = strFalconDir + Db + "Sounds\\";
                        arrTheaters[arrTheaters.Length - 1].Thrddatadir = strFalconDir + Db + @"terrdata\objects\";
                        arrTheaters[arrTheaters.Length - 1].tacrefdir = strFalconDir + Db + @"Art\";
                        arrTheaters[arrTheaters.Length - 1].splashdir = strFalconDir + Db + @"Art\splash\";
                        arrTheaters[arrTheaters.Length - 1].cockpitdir = strFalconDir + Db + @"Art\ckptart\";
                        arrTheaters[arrTheaters.Length - 1].simdatadir = strFalconDir + Db + "Sim\\";
                        // tI is the index of the entry just appended and stays equal to
                        // arrTheaters.Length - 1.
                        tI += 1;
                        var fNew = new FileStream(tdfPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        var Sr = new StreamReader(fNew);
                        try
                        {
                            while (!Sr.EndOfStream)
                            {
                                string readLiNe = Sr.ReadLine();
                                string str;
                                int s = 0;
                                // Lines of length 0 or 1 give an empty key, which matches nothing;
                                // strValue may still hold a value from an earlier line, but it is
                                // only read after a key match.
                                if (readLiNe.Length > 1)
                                {
                                    str = FirstWord(readLiNe);
                                    // The key is lowercased and then compared with binary
                                    // CompareString, so keys match without regard to case, e.g.
                                    // 'CampaignDir' matches 'campaigndir'.
                                    str = Strings.LCase(str);
                                    s = FirstSpace(readLiNe);
                                    if (s != -1)
                                    {
                                        // The value is the rest of the line, taken with 1-based
                                        // Mid from position s + 1; when FirstSpace returns -1, the
                                        // value is empty.
                                        strValue = Strings.Mid(readLiNe, s + 1, readLiNe.Length);
                                    }
                                    else
                                    {
                                        strValue = "";
                                    }
                                }
                                else
                                {
                                    str = "";
                                }

                                if (Operators.CompareString(str, "name", false) == 0)
                                {
                                    arrTheaters[tI].Name = strValue;
                                }

                                if (Operators.CompareString(str, "campaigndir", false) == 0)
                                {
                                    // Forward slashes become backslashes and a trailing backslash
                                    // is added if missing, e.g. 'campaign/save' becomes
                                    // 'campaign\save\' under strFalconDir\data\; objectdir,
                                    // terraindir and artdir get the same treatment.
                                    strValue = Strings.Replace(strValue, "/", @"\", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                                    if (Operators.CompareString(Strings.Mid(strValue, strValue.Length, 1), @"\", false) != 0)
                                    {
                                        strValue += @"\";
                                    }

                                    arrTheaters[tI].campaigndir = strFalconDir + Db + strValue;
                                }

                                if (Operators.CompareString(str, "objectdir", false) == 0)
                                {
                                    strValue = Strings.Replace(strValue, "/", @"\", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                                    if (Operators.CompareString(Strings.Mid(strValue, strValue.Length, 1), @"\", false) != 0)
                                    {
                                        strValue += @"\";
                                    }

                                    arrTheaters[tI].objectdir = strFalconDir + Db + strValue;
                                }

                                if (Operators.CompareString(str, "terraindir", false) == 0)
                                {
                                    strValue = Strings.Replace(strValue, "/", @"\", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                                    if (Operators.CompareString(Strings.Mid(strValue, strValue.Length, 1), @"\", false) != 0)
                                    {
                                        strValue += @"\";
                                    }

                                    arrTheaters[tI].terraindir = strFalconDir + Db + strValue;
                                }

                                if (Operators.CompareString(str, "artdir", false) == 0)
                                {
                                    strValue = Strings.Replace(strValue, "/", @"\", 1, -1, Microsoft.VisualBasic.CompareMethod.Binary);
                                    if (Operators.CompareString(Strings.Mid(strValue, strValue.Length, 1), @"\", false) != 0)
                                    {
                                        strValue += @"\";
                                    }

                                    // The check uses the Name set so far, so it depends on a name
                                    // line appearing before the artdir line; for Korea, the listed
                                    // value is replaced by data\art\.
                                    if (Operators.CompareString(arrTheaters[tI].Name, "Korea", false) == 0)
                                    {
                                        strValue = strFalconDir + Db + @"art\";
                                    }
                                    else
                                    {
                                        strValue = strFalconDir + Db + strValue;
                                    }

                                    arrTheaters[tI].artdir = strValue;
                                    string campMapIdx = arrTheaters[tI].artdir + @"resource\campmap.idx";
                                    string artdirEnd = "";
                                    if (arrTheaters[tI].artdir.Length > 4)
                                    {
                                        // The last four characters are taken so the test below can
                                        // see whether the path already ends in 'art\'.
                                        artdirEnd = Strings.Mid(arrTheaters[tI].artdir, arrTheaters[tI].artdir.Length - 3, 4);
                                    }
                                    else if (arrTheaters[tI].artdir.Length > 4 == false)
                                    {
                                        artdirEnd = Strings.Mid(arrTheaters[tI].artdir, arrTheaters[tI].artdir.Length - 3, 3);
                                    }

                                    // When the folder has no resource\campmap.idx and does not
                                    // already end in art\, an art\ subfolder is appended, e.g.
                                    // data\Theater1\ becomes data\Theater1\art\.
                                    if (!File.Exists(campMapIdx) && arrTheaters[tI].artdir.Length > 4 && Operators.CompareString(artdirEnd, @"art\", false) != 0)
                                    {
                                        arrTheaters[tI].artdir += @"art\";
                                    }
                                }

                                if (Operators.CompareString(str, "tileset", false) == 0)
                                {
                                    // tileset is stored exactly as read, without slash conversion
                                    // or a trailing backslash.
                                    arrTheaters[tI].tileset = strValue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A read error stops parsing this file but keeps the entry with
                            // whatever keys were already read, and the loop goes on to the next
                            // listed file.
                            var MErr = MessageBox.Show("An error has occurred with reading the TDF file! Error: " + ex.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        fNew.Flush();
                        fNew.Close();
                    }
                }
            }
        }

        /// <param name="CT">ClassPointer</param>
        public string GetBatVehName(int CT)
        {
            // A CT of -1, or an entry whose dataType is -1, gives an empty string; otherwise the
            // name comes from GetUnitVehName for that dataType.
            string tStr = "";
            if (CT != -1)
            {
                int i = classTableEntries[CT].dataType;
                if (i != -1)
                {
                    tStr = GetUnitVehName(i);
                }
            }

            return tStr;
        }
    }
}
