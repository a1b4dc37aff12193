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
    public partial class Camp
    {
        // Camp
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
                var fStream = new FileStream(fName, FileMode.Open);
                var theSr = new StreamReader(fStream);
                char separator = '\t';
                char rep = ' ';
                string S;
                string[] strAr = new string[0];
                string lastComment = "";

                Array.Resize(ref TePlanes, 0);

                while (!theSr.EndOfStream)
                {
                    S = theSr.ReadLine();
                    S = S.Replace(separator, rep);
                    S = Strings.Trim(S);
                    if (S != "")
                    {
                        if (IsComment(S))
                        {
                            lastComment = S.Replace("/", "");
                            lastComment = lastComment.Replace("\\", "");
                            lastComment = Strings.Trim(lastComment);
                        }
                        else
                        {
                            Array.Resize(ref TePlanes, TePlanes.Length + 1);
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

            IDs = new int[TePlanes.Length + 1];
            var loopTo1 = TePlanes.Length - 1;
            for (i = 0; i <= loopTo1; i++)
            {
                IDs[i] = TePlanes[i].ID;
            }
        }

        // Camp
        private int GetFileVersion(string FileName)
        {
            int ViR = -1;
            int VirPointer = -1;
            var filebyte = new byte[(int)new FileInfo(FileName).Length - 1 + 1];
            F4Structs.EmbeddedFileInfo[] VirFI;
            uint FileOffset;
            uint FileSize;
            try
            {
                using (var fNew = new FileStream(FileName, FileMode.Open))
                {
                    _ = fNew.Seek(0L, SeekOrigin.Begin);
                    _ = fNew.Read(filebyte, 0, filebyte.Length);
                    fNew.Close();
                }
            }
            catch (Exception)
            {
                _ = MessageBox.Show("Unable to open file: " + FileName, "Error");
                return -1;
            }

            VirFI = new F4Structs.EmbeddedFileInfo[21];
            int virOffset = BitConverter.ToInt32(filebyte, 0);
            int filecount = BitConverter.ToInt32(filebyte, virOffset);
            int entryoffset = virOffset + 4;
            Array.Resize(ref VirFI, filecount);
            var loopTo = filecount - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                if (entryoffset < filebyte.Length)
                {
                    int fl = Buffer.GetByte(filebyte, entryoffset);
                    entryoffset += 1;
                    VirFI[i].fileName = System.Text.Encoding.Default.GetString(filebyte, entryoffset, fl);
                    VirFI[i].Ext = Path.GetExtension(VirFI[i].fileName);
                    entryoffset += fl;
                    VirFI[i].FileOffset = BitConverter.ToUInt32(filebyte, entryoffset);
                    entryoffset += 4;
                    VirFI[i].FileSizeBytes = BitConverter.ToUInt32(filebyte, entryoffset);
                    entryoffset += 4;
                }
            }

            var loopTo1 = filecount - 1;
            for (int i = 0; i <= loopTo1; i++)
            {
                if (Operators.CompareString(VirFI[i].Ext, ".ver", false) == 0)
                {
                    VirPointer = i;
                }
            }

            if (VirPointer == -1)
            {
                _ = MessageBox.Show("No .Ver file found");
                ViR = -1;
            }
            else
            {
                FileOffset = VirFI[VirPointer].FileOffset;
                FileSize = VirFI[VirPointer].FileSizeBytes;
                string strVer = System.Text.Encoding.Default.GetString(filebyte, (int)FileOffset, (int)(FileSize + 5L));
                strVer = strVer.Replace('\n', ' ');
                strVer = strVer.Replace('\v', ' ');
                strVer = strVer.Replace(':', ' ');
                strVer = Strings.Trim(strVer);
                int i = strVer.Length;
                while (!Information.IsNumeric(strVer))
                {
                    i -= 1;
                    strVer = Strings.Mid(strVer, 1, i);
                    if (i < 2)
                    {
                        break;
                    }
                }

                if (i == -1)
                {
                    if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 18016)
                    {
                        i = 3;
                    }
                    else
                    {
                        i = 2;
                    }
                }

                if (i < 2)
                {
                    i = 2;
                }

                if (i > 3)
                {
                    i = 3;
                }

                strVer = Strings.Mid(strVer, 1, i);
                if (Information.IsNumeric(strVer))
                {
                    intFileVer = Conversions.ToInteger(strVer);
                }

                if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17951)
                {
                    if (intFileVer < 100)
                    {
                        intFileVer = 74;
                    }
                }
                else if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17837)
                {
                    if (intFileVer < 100)
                    {
                        intFileVer = 74;
                    }
                }

                ViR = Conversions.ToInteger(strVer);
            }

            return ViR;
        }

        // Camp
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
                    _ = MessageBox.Show("Couldn't find file: " + TDF);
                }

                tI = -1;
                strValue = "";
                var loopTo = arrTdf.Length - 1;
                Array.Resize(ref arrTheaters, 0);
                for (int i = 0; i <= loopTo; i++)
                {
                    string tdfPath = strFalconDir + Db + arrTdf[i];
                    if (File.Exists(tdfPath))
                    {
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
                                if (readLiNe.Length > 1)
                                {
                                    str = FirstWord(readLiNe);
                                    str = Strings.LCase(str);
                                    s = FirstSpace(readLiNe);
                                    if (s != -1)
                                    {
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

                                    if (Operators.CompareString(arrTheaters[tI].Name, "Korea", false) == 0)
                                    {
                                        strValue = strFalconDir + Db + @"art\";
                                    }
                                    else
                                    {
                                        strValue = strFalconDir + Db + Strings.Mid(readLiNe, s + 1, readLiNe.Length) + @"\";
                                    }

                                    arrTheaters[tI].artdir = strValue;
                                    string campMapIdx = arrTheaters[tI].artdir + @"resource\campmap.idx";
                                    string Aw = "";
                                    if (arrTheaters[tI].artdir.Length > 4)
                                    {
                                        Aw = Strings.Mid(arrTheaters[tI].artdir, arrTheaters[tI].artdir.Length - 4, 4);
                                    }
                                    else if (arrTheaters[tI].artdir.Length > 4 == false)
                                    {
                                        Aw = Strings.Mid(arrTheaters[tI].artdir, arrTheaters[tI].artdir.Length - 3, 3);
                                    }

                                    if (!File.Exists(campMapIdx) && arrTheaters[tI].artdir.Length > 4 && Operators.CompareString(Aw, @"art\", false) != 0)
                                    {
                                        arrTheaters[tI].artdir += @"art\";
                                    }
                                }

                                if (Operators.CompareString(str, "tileset", false) == 0)
                                {
                                    arrTheaters[tI].tileset = strValue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            var MErr = MessageBox.Show("An error has occurred with reading the TDF file! Error: " + ex.Message, "Open System", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        fNew.Flush();
                        fNew.Close();
                    }
                }
            }
        }

        // Camp
        private void SetTheater(bool FromButton)
        {
            if (FromButton)
            {
                string A = objectdir;
                A = Strings.LCase(A);
                A = A.Replace(@"terrdata\objects\", "");
                TheaterPath = A;
                A = A.Replace(Strings.LCase(strFalconDir), "");
                A = A.Replace(@"\data", "");
                A = A.Replace("add-on", "");
                A = A.Replace(@"\", "");
                A = Strings.Trim(A);
                if (Operators.CompareString(A, "", false) == 0)
                {
                    Theater = "Korea";
                }
                else
                {
                    Theater = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(A);
                }
            }
            else if (Operators.CompareString(CurTheater, "", false) == 0)
            {
                if (Operators.CompareString(CampaignTable[0].TheaterName, null, false) == 0)
                {
                    objectdir = strFalconDir + @"\data\terrdata\objects\";
                    Theater = "korea";
                }
                else if ((Operators.CompareString(CampaignTable[0].TheaterName, "", false) == 0))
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
            else if (Operators.CompareString(CurTheater, "Korea KTO", false) == 0)
            {
                CurTheater = "Korea";
            }
            else
            {
                Theater = CurTheater;
            }

            strTdfLoc = strFalconDir + @"\Data\Terrdata\theaterdefinition\theater.lst";
            ReadTdf(strTdfLoc);
            var loopTo = arrTheaters.Length - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                if (Operators.CompareString(Theater, "MiddleEast", false) == 0)
                {
                    Theater = "Middle East";
                }
                if (Strings.InStr(Strings.LCase(arrTheaters[i].Name), Strings.LCase(Theater), Microsoft.VisualBasic.CompareMethod.Binary) > 0)
                {
                    objectdir = arrTheaters[i].objectdir;
                    campaigndir = arrTheaters[i].campaigndir;
                    artdir = arrTheaters[i].artdir;
                    terraindir = arrTheaters[i].terraindir;
                    if (arrTheaters[i].tileset is object)
                    {
                        tileSet = arrTheaters[i].tileset;
                    }
                    if (tileSet is object)
                    {
                        tileSet = tileSet.Replace("\"", "");
                    }

                    SelTheater = i;
                    break;
                }
            }

            if (Operators.CompareString(Strings.LCase(strLastTheatre), Strings.LCase(Theater), false) != 0)
            {
                LoadTheaterData();
                strLastTheatre = Theater;
            }

            if (Operators.CompareString(Theater, CurTheater, false) == 0)
            {
                blnSameThrAsBms = true;
            }
            else
                blnSameThrAsBms = false;
        }

        // Camp
        /// <param name="CT">ClassPointer</param>
        public string GetBatVehName(int CT)
        {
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

        // Camp
        private void ReadSqTex()
        {
            string fName = campaigndir + "camo.cfg";
            string[] strAr = new string[1];
            Array.Resize(ref SqTexSets, 0);
            NrOfSqTexSets = 0;
            SqTexComment = "";
            if (!File.Exists(fName))
            {
                _ = MessageBox.Show("Could not find file!\r\n" + fName, "Read error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                var fStream = new FileStream(fName, FileMode.Open);
                var reader = new StreamReader(fStream);
                try
                {
                    while (!reader.EndOfStream)
                    {
                        strAr[strAr.Length - 1] = reader.ReadLine();
                        Array.Resize(ref strAr, strAr.Length + 1);
                    }
                }
                catch (Exception ex)
                {
                    _ = MessageBox.Show("An error has occurred with reading file:\r\n" + fName + "\r\nError: " + ex.Message, "Open File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                fStream.Flush();
                fStream.Close();
                NrOfSqTexSets = Conversions.ToInteger(strAr[0]);
                if (NrOfSqTexSets > 256)
                {
                    NrOfSqTexSets = 256;
                }

                Array.Resize(ref SqTexSets, NrOfSqTexSets);
                int s = 0;
                int loopTo = strAr.Length - 1;
                for (int i = 1; i <= loopTo; i++)
                {
                    if (s >= NrOfSqTexSets)
                        break;
                    string v2 = "";
                    string v3 = "";
                    string v4 = "";
                    if (strAr[i] is null == false)
                    {
                        string S = strAr[i];
                        if (Operators.CompareString(S, "", false) != 0)
                        {
                            int spaceLoc;
                            spaceLoc = FirstSpace(S);
                            string v1 = Strings.Mid(S, 1, spaceLoc - 1);
                            if (Information.IsNumeric(v1))
                            {
                                S = Strings.Mid(S, spaceLoc, S.Length);
                                S = Strings.Trim(S);
                                if (Operators.CompareString(S, "", false) != 0)
                                {
                                    spaceLoc = FirstSpace(S);
                                    string v22 = Strings.Mid(S, 1, spaceLoc - 1);
                                    if (Information.IsNumeric(v22))
                                    {
                                        S = Strings.Mid(S, spaceLoc, S.Length);
                                        S = Strings.Trim(S);
                                        if (Operators.CompareString(S, "", false) != 0)
                                        {
                                            string v33;
                                            if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17716)
                                            {
                                                spaceLoc = FirstSpace(S);
                                                v33 = Strings.Mid(S, 1, spaceLoc - 1);
                                                if (Conversions.ToDouble(MinorPart) >= 34d & Build >= 17875)
                                                {
                                                    S = Strings.Mid(S, spaceLoc, S.Length);
                                                    S = Strings.Trim(S);
                                                    if (Operators.CompareString(S, "", false) == 0)
                                                    {
                                                        continue;
                                                    }
                                                    spaceLoc = FirstSpace(S);
                                                    v2 = Strings.Mid(S, 1, spaceLoc - 1);
                                                }
                                                else
                                                {
                                                    v2 = Conversions.ToString(1);
                                                }

                                                S = Strings.Mid(S, spaceLoc, S.Length);
                                                S = Strings.Trim(S);
                                                if (Operators.CompareString(S, "", false) == 0)
                                                {
                                                    continue;
                                                }
                                                spaceLoc = FirstSpace(S);
                                                v3 = Strings.Mid(S, 1, spaceLoc - 1);
                                                S = Strings.Mid(S, spaceLoc, S.Length);
                                                S = Strings.Trim(S);
                                                if (Operators.CompareString(S, "", false) == 0)
                                                {
                                                    continue;
                                                }
                                                v4 = Strings.Mid(S, 1, S.Length);
                                            }
                                            else
                                            {
                                                v33 = Strings.Mid(S, 1, S.Length);
                                            }

                                            if (Information.IsNumeric(v1))
                                            {
                                                SqTexSets[s].team = Conversions.ToInteger(v1);
                                            }

                                            if (Information.IsNumeric(v22))
                                            {
                                                SqTexSets[s].sq = Conversions.ToInteger(v22);
                                            }

                                            if (Information.IsNumeric(v33))
                                            {
                                                SqTexSets[s].tex = Conversions.ToInteger(v33);
                                            }

                                            if (Information.IsNumeric(v2))
                                            {
                                                SqTexSets[s].type = Conversions.ToInteger(v2);
                                            }

                                            if (Information.IsNumeric(v3))
                                            {
                                                SqTexSets[s].SubType = Conversions.ToInteger(v3);
                                            }

                                            if (Information.IsNumeric(v4))
                                            {
                                                SqTexSets[s].Specific = Conversions.ToInteger(v4);
                                            }

                                            s += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                int loopTo1 = strAr.Length - 1;
                for (int i = NrOfSqTexSets + 1; i <= loopTo1; i++)
                    SqTexComment += strAr[i] + "\r\n";
            }
        }

        // Camp
        private void ReadBmsCfg()
        {
            var config = new clsBmsConfig();
            string cfgFile = strFalconDir + @"\User\Config\Falcon BMS.cfg";

            g_bUseXmlDatabase = config.ReadBmsCfgBool(cfgFile, "g_bUseXmlDatabase");
            g_sTileSet = config.ReadBmsCfgString(cfgFile, "g_sTileSet");
        }
    }
}
