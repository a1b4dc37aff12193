using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks
{
    public partial class Camp
    {
        private void ReadString()
        {
            checked
            {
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
                StringIdxFile = campaigndir + "Strings.idx";
                StringWchFile = campaigndir + "Strings.wch";
                while (true)
                {
                    if (!File.Exists(StringIdxFile))
                    {
                        if (Operators.CompareString(campaigndir, strFalconDir + "\\data\\campaign\\save\\", false) != 0)
                        {
                            campaigndir = strFalconDir + "\\data\\campaign\\save\\";
                            StringIdxFile = campaigndir + "Strings.idx";
                            StringWchFile = campaigndir + "Strings.wch";
                        }
                    }
                    else if (File.Exists(StringIdxFile))
                    {
                        break;
                    }
                }
                FileStream fileStream = new FileStream(StringIdxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] array = new byte[(int)fileStream.Length + 1];
                fileStream.Read(array, 0, (int)fileStream.Length);
                fileStream.Close();
                ushort num = BitConverter.ToUInt16(array, 0);
                int num2 = 2;
                Array.Resize(ref StringIndex, (int)(num + 1));
                Array.Clear(StringIndex, 0, StringIndex.Length);
                int num3 = (int)num;
                for (int i = 0; i <= num3; i++)
                {
                    StringIndex[i] = BitConverter.ToUInt16(array, num2);
                    num2 += 2;
                }
                FileStream fileStream2 = new FileStream(StringWchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] array2 = new byte[(int)fileStream2.Length + 1];
                fileStream2.Read(array2, 0, (int)fileStream2.Length);
                fileStream2.Close();
                fileStream2.Dispose();
                num2 = 0;
                Array.Resize(ref StringText, (int)num);
                Array.Clear(StringText, 0, StringText.Length);
                int num4 = (int)num;
                for (int j = 1; j <= num4; j++)
                {
                    int num5;
                    if (StringIndex[j] == 0 | StringIndex[j - 1] == 0)
                    {
                        if (j == 1 && StringIndex[j] > 0)
                        {
                            num5 = StringIndex[j] - StringIndex[j - 1];
                        }
                        else
                        {
                            num5 = 0;
                        }
                    }
                    else
                    {
                        num5 = (int)(StringIndex[j] - StringIndex[j - 1]);
                    }
                    if (num5 < 0)
                    {
                        num5 = 0;
                    }
                    string @string = Encoding.Default.GetString(array2, (int)StringIndex[j - 1], num5);
                    StringText[num2] = @string;
                    num2++;
                }
            }
        }

        public string GetBriFullName(int BriNr)
        {
            checked
            {
                int num = ((CampaignBase)BrigadeTable[BriNr]).entityType - 100;
                int dataType = classTableEntries[num].dataType;
                string text = L.FixName(new string(UnitDataEntries[dataType].Name));
                int name_id = ((Unit)BrigadeTable[BriNr]).name_id;
                return name_id + L.GetNumExt(name_id) + " " + text;
            }
        }

        private void ReadObjectCountry()
        {
            checked
            {
                string text = ProgramPath + "\\ObjectsCountry.txt";
                if (File.Exists(text))
                {
                    FileStream fileStream = new FileStream(text, FileMode.Open);
                    StreamReader streamReader = new StreamReader(fileStream);
                    Array.Resize(ref ObjectCountry, 0);
                    try
                    {
                        while (!streamReader.EndOfStream)
                        {
                            string text2 = streamReader.ReadLine();
                            if (Operators.CompareString(Strings.Mid(text2, 1, 1), "#", false) != 0)
                            {
                                Array.Resize(ref ObjectCountry, ObjectCountry.Length + 1);
                                ObjectCountry[ObjectCountry.Length - 1] = text2;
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
                }
            }
        }

        private void ReadObjString()
        {
            ReadObjectCountry();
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
                checked
                {
                    string[] files = Directory.GetFiles(campaigndir, "*.thr", SearchOption.AllDirectories);
                    if (files.Length > 1)
                    {
                        Console.Write("Oops");
                    }
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(files[0]);
                    ObjectsIdxFile = campaigndir + fileNameWithoutExtension + ".idx";
                    ObjectsWchFile = campaigndir + fileNameWithoutExtension + ".wch";
                    while (!File.Exists(ObjectsWchFile) && Operators.CompareString(campaigndir, strFalconDir + "\\data\\campaign\\save\\", false) != 0)
                    {
                        campaigndir = strFalconDir + "\\data\\campaign\\save\\";
                        ObjectsIdxFile = campaigndir + fileNameWithoutExtension + ".idx";
                        ObjectsWchFile = campaigndir + fileNameWithoutExtension + ".wch";
                    }
                    if (!File.Exists(ObjectsIdxFile))
                    {
                        Console.Write("Oops");
                    }
                    strLastTheatre = fileNameWithoutExtension;
                    ReadObjString(ObjectsIdxFile, ObjectsWchFile);
                }
            }
        }

        private void ReadObjString(string IdxFile, string WchFile)
        {
            checked
            {
                FileStream fileStream = new FileStream(IdxFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] array = new byte[(int)fileStream.Length + 1];
                fileStream.Read(array, 0, (int)fileStream.Length);
                fileStream.Close();
                ushort num = BitConverter.ToUInt16(array, 0);
                int num2 = 2;
                Array.Resize(ref ObjectsIndex, (int)(num + 1));
                Array.Clear(ObjectsIndex, 0, ObjectsIndex.Length);
                int num3 = (int)num;
                for (int i = 0; i <= num3; i++)
                {
                    ObjectsIndex[i] = BitConverter.ToUInt16(array, num2);
                    num2 += 2;
                }
                FileStream fileStream2 = new FileStream(WchFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] array2 = new byte[(int)fileStream2.Length + 1];
                fileStream2.Read(array2, 0, (int)fileStream2.Length);
                fileStream2.Close();
                fileStream2.Dispose();
                num2 = 0;
                Array.Resize(ref ObjectsText, (int)num);
                Array.Clear(ObjectsText, 0, ObjectsText.Length);
                int num4 = (int)num;
                for (int j = 1; j <= num4; j++)
                {
                    int num5;
                    if (ObjectsIndex[j] == 0 | ObjectsIndex[j - 1] == 0)
                    {
                        if (j == 1 && ObjectsIndex[j] > 0)
                        {
                            num5 = ObjectsIndex[j] - ObjectsIndex[j - 1];
                        }
                        else
                        {
                            num5 = 0;
                        }
                    }
                    else if (ObjectsIndex[j] > ObjectsIndex[j - 1])
                    {
                        num5 = (int)(ObjectsIndex[j] - ObjectsIndex[j - 1]);
                    }
                    else
                    {
                        num5 = 0;
                    }
                    if (num5 < 0)
                    {
                        num5 = 0;
                    }
                    try
                    {
                        string @string = Encoding.Default.GetString(array2, (int)ObjectsIndex[j - 1], num5);
                        ObjectsText[num2] = @string;
                    }
                    catch (Exception ex)
                    {
                    }
                    num2++;
                }
            }
        }

        private bool ReadVehToPPT()
        {
            checked
            {
                string text = ProgramPath + "\\VehToPpt.ini";
                bool result = false;
                if (File.Exists(text))
                {
                    FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    StreamReader streamReader = new StreamReader(fileStream);
                    int num = 0;
                    try
                    {
                        Array.Resize(ref VehToPPT, 0);
                        while (!streamReader.EndOfStream)
                        {
                            string text2 = streamReader.ReadLine();
                            text2 = Strings.Replace(text2, Conversions.ToString(Convert.ToChar(9)), " ", 1, -1, CompareMethod.Binary);
                            text2 = Strings.Trim(text2);
                            string text3 = Strings.Mid(text2, 1, 1);
                            if (Operators.CompareString(text3, "\\", false) != 0 && Operators.CompareString(text3, "/", false) != 0 && Operators.CompareString(text3, "#", false) != 0 && Operators.CompareString(text2, "", false) != 0)
                            {
                                int num2 = text2.IndexOf("=");
                                string text4;
                                string text5;
                                if (num2 == -1)
                                {
                                    text4 = "";
                                    text5 = text4;
                                }
                                else
                                {
                                    text4 = Strings.Mid(text2, 1, num2);
                                    text5 = Strings.Mid(text2, num2 + 2);
                                }
                                text4 = Strings.Trim(text4);
                                text5 = Strings.Trim(text5);
                                Array.Resize(ref VehToPPT, VehToPPT.Length + 1);
                                VehToPPT[num].VehName = text4;
                                VehToPPT[num].PptName = text5;
                                num++;
                            }
                        }
                        fileStream.Close();
                        fileStream.Dispose();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        fileStream.Close();
                        fileStream.Dispose();
                        MessageBox.Show("Unable to read the file: " + text, "Error", MessageBoxButtons.OK);
                    }
                }
                return result;
            }
        }

        private void bgwLoadUCDFile()
        {
            UnitTable unitTable = new UnitTable();
            UnitTable unitTable2 = unitTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_UCD.xml";
            bool ret = true;
            UnitDataEntries = unitTable2.LoadUCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadVCDFile()
        {
            VehicleTable vehicleTable = new VehicleTable();
            VehicleTable vehicleTable2 = vehicleTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_VCD.xml";
            bool ret = true;
            VehicleDataEntries = vehicleTable2.LoadVCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadWCDFile()
        {
            WeaponTable weaponTable = new WeaponTable();
            WeaponTable weaponTable2 = weaponTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_WCD.xml";
            bool ret = true;
            WeaponDataEntries = weaponTable2.LoadWCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadCTFile()
        {
            ClassTable classTable = new ClassTable();
            ClassTable classTable2 = classTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_CT.xml";
            bool ret = true;
            classTableEntries = classTable2.LoadCT(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadSSDFile()
        {
            SquadronStoresTable squadronStoresTable = new SquadronStoresTable
            {
                MinorPart = Conversions.ToInteger(MinorPart),
                Build = Build
            };
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_SSD.xml";
            bool ret = true;
            SquadronStoresDataTable = squadronStoresTable.LoadSSD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadFCDFile()
        {
            FeatureTable featureTable = new FeatureTable();
            FeatureTable featureTable2 = featureTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_FCD.xml";
            bool ret = true;
            FeatureDataEntries = featureTable2.LoadFCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadFEDFile()
        {
            FeatureEntryDataTable featureEntryDataTable = new FeatureEntryDataTable();
            FeatureEntryDataTable featureEntryDataTable2 = featureEntryDataTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_FED.xml";
            bool ret = true;
            FeatureEntryDataTable = featureEntryDataTable2.LoadFED(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadOCDFile()
        {
            ObjectTable objectTable = new ObjectTable();
            ObjectTable objectTable2 = objectTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_OCD.xml";
            bool ret = true;
            ObjectDataEntries = objectTable2.LoadOCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadPDXFile()
        {
            PtDataTable ptDataTable = new PtDataTable();
            PtDataTable ptDataTable2 = ptDataTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_PDX.xml";
            bool ret = true;
            PtDataEntriesExtended = ptDataTable2.LoadPDX(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadPHDFile()
        {
            PtHeaderDataTable ptHeaderDataTable = new PtHeaderDataTable();
            PtHeaderDataTable ptHeaderDataTable2 = ptHeaderDataTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_PHD.xml";
            bool ret = true;
            PtHeaderDataEntries = ptHeaderDataTable2.LoadPHD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadSWDFile()
        {
            SimWeaponTable simWeaponTable = new SimWeaponTable();
            SimWeaponTable simWeaponTable2 = simWeaponTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_SWD.xml";
            bool ret = true;
            SimWeaponDataEntries = simWeaponTable2.LoadSWD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadWLDFile()
        {
            WeaponListData weaponListData = new WeaponListData();
            WeaponListData weaponListData2 = weaponListData;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_WLD.xml";
            bool ret = true;
            WeaponListDataTable = weaponListData2.LoadWLD(defaultObjectdir, s, ref ret);
        }

        private void ClearDbAll()
        {
            checked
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
        }

        public void LoadDatabase()
        {
            checked
            {
                new AcDefTable();
                ClassTable classTable = new ClassTable();
                new DirtyDataTable();
                FeatureTable featureTable = new FeatureTable();
                FeatureEntryDataTable featureEntryDataTable = new FeatureEntryDataTable();
                new IRSTTable();
                ObjectTable objectTable = new ObjectTable();
                PtDataTable ptDataTable = new PtDataTable();
                PtHeaderDataTable ptHeaderDataTable = new PtHeaderDataTable();
                new RadarTable();
                new RocketDataTable();
                new RwrTable();
                SquadronStoresTable squadronStoresTable = new SquadronStoresTable();
                SimWeaponTable simWeaponTable = new SimWeaponTable();
                UnitTable unitTable = new UnitTable();
                VehicleTable vehicleTable = new VehicleTable();
                new VisualDataTable();
                WeaponTable weaponTable = new WeaponTable();
                WeaponListData weaponListData = new WeaponListData();
                HDRTable hDRTable = new HDRTable();
                if (Operators.CompareString(Strings.Mid(objectdir, objectdir.Length, 1), "\\", false) != 0)
                {
                    objectdir += "\\";
                }
                ClearDbAll();
                if (Conversions.ToDouble(MinorPart) >= 34.0 && Build > 17364)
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
                LoadErrorText = "";
                DateTime now = DateTime.Now;
                if (blnReadFromXml)
                {
                    bool flag = blnReadFromXml;
                    bgwLoadUCDFile();
                    bgwLoadCTFile();
                    bgwLoadSSDFile();
                    bgwLoadFCDFile();
                    bgwLoadFEDFile();
                    bgwLoadOCDFile();
                    bgwLoadPDXFile();
                    bgwLoadPHDFile();
                    bgwLoadFEDFile();
                    bgwLoadSWDFile();
                    bgwLoadVCDFile();
                    bgwLoadWCDFile();
                    bgwLoadWLDFile();
                }
                else
                {
                    bool flag2 = blnReadFromXml;
                    classTableEntries = classTable.LoadCT(DefaultObjectdir, objectdir + "FALCON4.ct", ref flag2);
                    FeatureDataEntries = featureTable.LoadFCD(DefaultObjectdir, objectdir + "FALCON4.fcd", ref flag2);
                    FeatureEntryDataTable = featureEntryDataTable.LoadFED(DefaultObjectdir, objectdir + "FALCON4.fed", ref flag2);
                    ObjectDataEntries = objectTable.LoadOCD(DefaultObjectdir, objectdir + "FALCON4.ocd", ref flag2);
                    PtDataEntriesExtended = ptDataTable.LoadPDX(DefaultObjectdir, objectdir + "FALCON4.pdx", ref flag2);
                    if (PtDataEntriesExtended == null)
                    {
                        PtDataEntries = ptDataTable.LoadPD(DefaultObjectdir, objectdir + "FALCON4.pd", ref flag2);
                    }

                    PtHeaderDataEntries = ptHeaderDataTable.LoadPHD(DefaultObjectdir, objectdir + "FALCON4.phd", ref flag2);
                    SquadronStoresDataTable = squadronStoresTable.LoadSSD(DefaultObjectdir, objectdir + "FALCON4.ssd", ref flag2);
                    SimWeaponDataEntries = simWeaponTable.LoadSWD(DefaultObjectdir, objectdir + "FALCON4.swd", ref flag2);
                    UnitDataEntries = unitTable.LoadUCD(DefaultObjectdir, objectdir + "FALCON4.ucd", ref flag2);
                    VehicleDataEntries = vehicleTable.LoadVCD(DefaultObjectdir, objectdir + "FALCON4.vcd", ref flag2);
                    WeaponDataEntries = weaponTable.LoadWCD(DefaultObjectdir, objectdir + "FALCON4.wcd", ref flag2);
                    WeaponListDataTable = weaponListData.LoadWLD(DefaultObjectdir, objectdir + "FALCON4.wld", ref flag2);
                }
                TimeSpan timeSpan = DateTime.Now - now;
                string text = objectdir + "KoreaObj.hdr";
                HDRTable = default(F4Structs.HDR);
                if (File.Exists(text))
                {
                    HDRTable = hDRTable.ReadHDRTable(text);
                }
                else
                {
                    int num = -1;
                    int num2 = arrTheaters.Length - 1;
                    for (int i = 0; i <= num2; i++)
                    {
                        if (Operators.CompareString(arrTheaters[i].Name, "Korea", false) == 0)
                        {
                            break;
                        }
                        if (num != -1)
                        {
                            DefObjDir = arrTheaters[num].objectdir;
                        }
                        else
                        {
                            DefObjDir = strFalconDir + "\\data\\terrdata\\objects\\";
                        }
                        if (File.Exists(DefObjDir + "KoreaObj.hdr"))
                        {
                            HDRTable = hDRTable.ReadHDRTable(DefObjDir + "KoreaObj.hdr");
                        }
                    }
                }
                if (Operators.CompareString(LoadErrorText, "", false) != 0)
                {
                    MessageBox.Show(objectdir + "\r\n" + LoadErrorText, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                if (classTableEntries != null && UnitDataEntries != null && VehicleDataEntries != null)
                {
                    blnFalconFound = true;
                }
                LoadDatabaseChanges();
                string curTheater = CurTheater;
            }
        }

        private bool CreateTerrainDB(string PathName)
        {
            checked
            {
                BMSUtils.BMSUtils.Terrain.TheaterDotMapFileReader theaterDotMapFileReader = new BMSUtils.BMSUtils.Terrain.TheaterDotMapFileReader();
                BMSUtils.BMSUtils.Terrain.TheaterDotLxFileReader theaterDotLxFileReader = new BMSUtils.BMSUtils.Terrain.TheaterDotLxFileReader();
                string text = "";
                try
                {
                    terrainDB.TheaterDotLxFiles = null;
                    terrainDB.TheaterDotMap = default(BMSUtils.BMSUtils.Terrain.Structs.TheaterDotMapFileInfo);
                }
                catch (Exception ex)
                {
                }
                if (Operators.CompareString(PathName, "", false) == 0)
                {
                    return false;
                }
                terrainDB = new BMSUtils.BMSUtils.Terrain.TerrainDB();
                PathName = Strings.LCase(PathName);
                PathName = Strings.Trim(PathName);
                string text2 = "terrain\\";
                if (Operators.CompareString(Strings.Mid(PathName, PathName.Length - 7, PathName.Length), text2, false) != 0)
                {
                    PathName += text2;
                }
                string text3 = PathName + "theater.map";
                try
                {
                    terrainDB.TheaterDotMap = theaterDotMapFileReader.ReadTheaterDotMapFile(text3);
                }
                catch (Exception ex2)
                {
                    if (File.Exists(text3))
                    {
                        MessageBox.Show("Failed to load terrain\r\nFile: " + text3, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show("Failed to load terrain\r\nFile not found\r\n" + text3, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    return false;
                }
                FALCON_ORIGIN_LONG = terrainDB.TheaterDotMap.baseLong;
                FALCON_ORIGIN_LAT = terrainDB.TheaterDotMap.baseLat;
                if (tileSet != null)
                {
                    tileSet = tileSet.Replace("\"", "");
                    if (Operators.CompareString(tileSet, "", false) != 0)
                    {
                        text = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater_" + tileSet + ".L2";
                    }
                    else
                    {
                        text = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater.L2";
                    }
                }
                if (!File.Exists(text))
                {
                    if (Operators.CompareString(g_sTileSet, "", false) != 0)
                    {
                        tileSet = g_sTileSet;
                        text = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater_" + tileSet + ".L2";
                    }
                    if (!File.Exists(text))
                    {
                        tileSet = "";
                        text = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater.L2";
                    }
                }
                if (File.Exists(text))
                {
                    Array.Resize(ref terrainDB.TheaterDotLxFiles, (int)terrainDB.TheaterDotMap.NumLODs);
                    int num = (int)(terrainDB.TheaterDotMap.NumLODs - 1UL);
                    for (int i = 0; i <= num; i++)
                    {
                        try
                        {
                            if (i == 2)
                            {
                                terrainDB.TheaterDotLxFiles[i] = theaterDotLxFileReader.LoadTheaterDotLxFile((uint)i, PathName, tileSet);
                            }
                        }
                        catch (Exception ex3)
                        {
                        }
                    }
                    return true;
                }
                MessageBox.Show("Terrain elevation files not found", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
        }

        private void ReadThr()
        {
            checked
            {
                string text = campaigndir + CampaignTable[0].TheaterName + ".thr";
                if (File.Exists(text))
                {
                    FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    byte[] array = new byte[(int)fileStream.Length + 1];
                    fileStream.Read(array, 0, (int)fileStream.Length);
                    fileStream.Close();
                    fileStream.Dispose();
                    int num = 0;
                    Map_Max_X = BitConverter.ToInt16(array, num);
                    num += 2;
                    Map_Max_Y = BitConverter.ToInt16(array, num);
                    num += 2;
                    Array.Resize(ref TheaterCells, Map_Max_X * Map_Max_Y);
                    Array.Copy(array, 5, TheaterCells, 0, TheaterCells.Length);
                }
                if (Map_Max_X == 1024)
                {
                    CampW = 3358699.5;
                    CampH = 3358699.5;
                }
                else if (Map_Max_X == 2048)
                {
                    CampW = 6717399;
                    CampH = 6717399;
                }
                else
                {
                    CampW = 3358699.5;
                    CampH = 3358699.5;
                }
                objC.CampW = CampW;
                objC.CampH = CampH;
            }
        }

        private void LoadTheaterData()
        {
            try
            {
                if (!IsAF)
                {
                    ReadSqTex();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load: CAMO");
            }
            ReadBmsCfg();
            ReadString();
            ReadObjString();
            ReadVehToPPT();
            LoadDatabase();
            ReadThr();
            if (!DisableTerrain)
            {
                terrainLoaded = CreateTerrainDB(terraindir);
                if (blnNewTerrain)
                {
                    NewTerrainElvLoaded = true;
                    NewWaterHeightMap = true;
                    NewForestMap = true;
                }
            }
            else
            {
                try
                {
                    terrainDB.TheaterDotLxFiles = null;
                    terrainDB.TheaterDotMap = default(BMSUtils.BMSUtils.Terrain.Structs.TheaterDotMapFileInfo);
                    terrainLoaded = false;
                }
                catch (Exception ex2)
                {
                }
            }
            if (!terrainLoaded)
            {
                MessageBox.Show("Terrain not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            TextureBinLoaded = ReadTextBin(terraindir);
            if (!TextureBinLoaded)
            {
                MessageBox.Show("Texture.bin not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            PPTFile = campaigndir + "ppt.ini";
            blnPPTloaded = ReadPPT(PPTFile);
            objC.FALCON_ORIGIN_LAT = FALCON_ORIGIN_LAT;
            objC.FALCON_ORIGIN_LONG = FALCON_ORIGIN_LONG;
            objC.CampW = CampW;
            objC.CampH = CampH;
            FillCamo();
        }
    }
}
