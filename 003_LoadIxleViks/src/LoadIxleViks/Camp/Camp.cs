using BMSLocation;
using BMSUtils;
using BMSUtils.BMSUtils.Resources;
using BMSUtils.BMSUtils.Terrain;
using LzssManaged;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace LoadIxleViks
{
    public partial class Camp
    {
        #region InitVars
        #region Variables and Tables
        public int Build = 18017;

        public bool blnFalconFound = true;

        public string strFalconDir = "c:\\Program Files\\Falcon BMS 4.35\\";
        private bool blnReadFromXml = true;

        public BMSUtils.BMSUtils.Terrain.TerrainDB terrainDB = new TerrainDB();

        public F4Structs.Callsigns[] CallsignTable = new F4Structs.Callsigns[1];

        private TeamAirDef[] AirDefList = new TeamAirDef[1];

        public F4ResourceBundleReader PatchresourceBundleReader = new F4ResourceBundleReader();

        public Patch[] PatchList = new Patch[1];

        public F4Structs.CampaignClassDataType[] CampaignTable = new F4Structs.CampaignClassDataType[1];

        public Objective[] ObjectiveTable = new Objective[1];
        public ObjectiveDeltas[] ObjectiveDeltaTable = new ObjectiveDeltas[1];

        public CampLib L = new CampLib();

        public Theaters[] arrTheaters = new Theaters[1];
        private clsCoordinates objC = new clsCoordinates();

        public VehToPptIni[] VehToPPT = new VehToPptIni[1];
        public F4Structs.Falcon4EntityClassType[] classTableEntries = new F4Structs.Falcon4EntityClassType[1];
        #endregion Variables and Tables

        public int GetNrOfBatVeh(int BattNr)
        {
            int num;

            int[] values = new int[]
            {
                BattalionTable[BattNr].roster
            };
            BitArray bs = new BitArray(values);
            int num2 = 0;
            int num3 = 0;
            do
            {
                int num4 = 0;
                if (num3 == 0)
                {
                    bool blnbit0 = bs[0];
                    bool blnbit = bs[1];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 1)
                {
                    bool blnbit0 = bs[2];
                    bool blnbit = bs[3];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 2)
                {
                    bool blnbit0 = bs[4];
                    bool blnbit = bs[5];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 3)
                {
                    bool blnbit0 = bs[6];
                    bool blnbit = bs[7];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 4)
                {
                    bool blnbit0 = bs[8];
                    bool blnbit = bs[9];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 5)
                {
                    bool blnbit0 = bs[10];
                    bool blnbit = bs[11];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 6)
                {
                    bool blnbit0 = bs[12];
                    bool blnbit = bs[13];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 7)
                {
                    bool blnbit0 = bs[14];
                    bool blnbit = bs[15];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 8)
                {
                    bool blnbit0 = bs[16];
                    bool blnbit = bs[17];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 9)
                {
                    bool blnbit0 = bs[18];
                    bool blnbit = bs[19];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 10)
                {
                    bool blnbit0 = bs[20];
                    bool blnbit = bs[21];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 11)
                {
                    bool blnbit0 = bs[22];
                    bool blnbit = bs[23];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 12)
                {
                    bool blnbit0 = bs[24];
                    bool blnbit = bs[25];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 13)
                {
                    bool blnbit0 = bs[26];
                    bool blnbit = bs[27];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 14)
                {
                    bool blnbit0 = bs[28];
                    bool blnbit = bs[29];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }
                else if (num3 == 15)
                {
                    bool blnbit0 = bs[30];
                    bool blnbit = bs[31];

                    num4 = Conversions.ToInteger(L.BitToInt(blnbit0, blnbit));
                }

                num2 = checked(num2 + num4);
                num3 = checked(num3 + 1);
                num = num3 - 1;
            }
            while (num <= 15);
            return num2;
        }

        private string FirstWord(string Line)
        {
            string word = "";
            int spacePos = FirstSpace(Line);
            if (spacePos >= 0)
            {
                word = Strings.Mid(Line, 1, spacePos);
                word = Strings.Trim(word);
            }
            return word;
        }

        public int FirstSpace(string Line)
        {
            int result;
            if (string.IsNullOrEmpty(Line))
            {
                result = -1;
            }
            else
            {
                int pos = 1;
                int len = Line.Length;
                while (pos != len && Strings.Mid(Line, pos, 1) != " ")
                {
                    pos = checked(pos + 1);
                }
                result = pos;
            }
            return result;
        }
        #endregion

        #region Constr

        public Camp(string fName)
        {
            OpenFile(fName);
        }

        private void OpenFile(string fName)
        {
            SaveFile = fName;
            intFileVer = GetFileVersion(fName);
            LoadTE();
            CreateAirDef();
        }

        #region Create AirDef

        public void CreateAirDef()
        {
            string screenText = "";
            Array.Resize<TeamAirDef>(ref AirDefList, checked(TeamTable.Length));
            int num = AirDefList.Length - 1;
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                AirDefList[i].PPT = null;
            }
            int num2 = checked(UnitTable.Length - 1);
            for (int j = 0; j <= num2; j = checked(j + 1))
            {
                int num3 = checked((int)(UnitTable[j].entityType - 100));
                if (num3 < 0 | num3 >= classTableEntries.Length)
                {
                    screenText = screenText + Conversions.ToString(num3) + ", ";
                }
                else
                {
                    int @class = classTableEntries[num3].vuClassData.classInfo_[0];
                    int type = classTableEntries[num3].vuClassData.classInfo_[1];
                    int vehicleType = classTableEntries[num3].vuClassData.classInfo_[2];
                    int feature = classTableEntries[num3].vuClassData.classInfo_[3];
                    short unitType = classTableEntries[num3].dataType;
                    int owner = UnitTable[j].owner;

                    int dataEntry = classTableEntries[num3].dataType;
                    int nr = UnitDataEntries[dataEntry].VehicleType[0];

                    int dataNr = classTableEntries[nr].dataType;

                    string text;
                    if (dataNr >= 0)
                    {
                        text = L.FixName(new string(VehicleDataEntries[dataNr].Name));
                    }
                    else
                    {
                        text = "Error";
                    }

                    if ((@class == 3) & type == 6 & vehicleType == 1 & feature == 1 & owner < AirDefList.Length)
                    {
                        int num4;
                        if (AirDefList[owner].PPT == null)
                        {
                            num4 = 0;
                        }
                        else
                        {
                            num4 = AirDefList[owner].PPT.Length;
                        }
                        Array.Resize<PPTs>(ref AirDefList[owner].PPT, checked(num4 + 1));
                        AirDefList[owner].PPT[num4].CampId = UnitTable[j].campId;
                        AirDefList[owner].PPT[num4].Name = text;
                        AirDefList[owner].PPT[num4].SamOrAAA = UnitIsSamOrAaa(num3);
                        AirDefList[owner].PPT[num4].Code = GetSAMCode(text);
                        AirDefList[owner].PPT[num4].FalconRNG = (float)GetSAMRng(text);
                        AirDefList[owner].PPT[num4].FalconX = (UnitTable[j].y + 0.5f) * L.FEET_PER_KM;
                        AirDefList[owner].PPT[num4].FalconY = (UnitTable[j].x + 0.5f) * L.FEET_PER_KM;
                    }
                }
            }
        }

        private double GetSAMRng(string VehName)
        {
            string text = "";
            double result;
            if (string.IsNullOrEmpty(VehName))
            {
                result = 0.0;
            }
            else
            {
                int num = checked(VehToPPT.Length - 1);
                for (int i = 0; i <= num; i = checked(i + 1))
                {
                    if (VehToPPT[i].VehName == VehName)
                    {
                        text = VehToPPT[i].PptName;
                        break;
                    }
                }
                int num2 = checked(PPT.Length - 1);
                double result2 = 0.0;
                for (int j = 0; j <= num2; j = checked(j + 1))
                {
                    if (Strings.InStr(Strings.LCase(PPT[j].Name), Strings.LCase(text), CompareMethod.Binary) != 0)
                    {
                        result2 = (double)PPT[j].Range;
                        break;
                    }
                }
                if ((text == "Search") & result2 == 0.0)
                {
                    result2 = 151905.0;
                }
                result = result2;
            }
            return result;
        }

        private string GetSAMCode(string VehName)
        {
            string text = "";
            string text2 = "";
            int num = checked(VehToPPT.Length - 1);
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                if (VehToPPT[i].VehName == VehName)
                {
                    text2 = VehToPPT[i].PptName;
                    break;
                }
            }
            int num2 = checked(PPT.Length - 1);
            for (int j = 0; j <= num2; j = checked(j + 1))
            {
                if (Strings.InStr(Strings.LCase(PPT[j].Name), Strings.LCase(text2), CompareMethod.Binary) != 0)
                {
                    return PPT[j].Code;
                }
            }
            if ((text2 == "Search") & text == "")
            {
                text = "S";
            }
            return text;
        }

        public int UnitIsSamOrAaa(int CT)
        {
            bool onlyAAA = false;
            bool onlySAM = false;
            int dataNr = classTableEntries[CT].dataType;
            int VehPntr;
            if ((dataNr >= 0) & (dataNr < UnitDataEntries.Length))
            {
                VehPntr = UnitDataEntries[dataNr].VehicleType[0];
            }
            else
            {
                VehPntr = -1;
            }
            int result;
            if ((VehPntr >= 0) & (VehPntr < classTableEntries.Length))
            {
                if (classTableEntries[VehPntr].vuClassData.classInfo_[2] == 1)
                {
                    onlyAAA = true;
                }
                else if (classTableEntries[VehPntr].vuClassData.classInfo_[3] == 1 | classTableEntries[VehPntr].vuClassData.classInfo_[3] == 1 | classTableEntries[VehPntr].vuClassData.classInfo_[3] == 1)
                {
                    onlySAM = true;
                }
                if (onlyAAA | onlySAM)
                {
                    result = 2;
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }

        #endregion

        #endregion Constr

        #region ReadFile

        private void ReadFile(string mFile)
        {
            if (File.Exists(mFile))
            {
                int sData = checked((int)(new FileInfo(mFile).Length - 1L) + 1);
                byte[] marr = new byte[sData];
                try
                {
                    using (FileStream FS = new FileStream(mFile, FileMode.Open))
                    {
                        FS.Seek(0L, SeekOrigin.Begin);
                        FS.Read(marr, 0, marr.Length);

                        FS.Close();
                        FS.Dispose();
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to open file: " + mFile, "Error");
                    return;
                }

                DirectorOffset = BitConverter.ToUInt32(marr, 0);

                numEmbeddedFiles = checked((int)BitConverter.ToUInt32(marr, checked((int)DirectorOffset)));
                numEmbeddedFiles = System.Math.Min(numEmbeddedFiles, 12);
                int BytePos = Convert.ToInt32(decimal.Add(new decimal(DirectorOffset), new decimal(4)));

                Array.Resize<F4Structs.EmbeddedFileInfo>(ref EmbeddedFileInfoTabel, numEmbeddedFiles);
                int num = checked(numEmbeddedFiles - 1);
                for (int i = 0; i <= num; i = checked(i + 1))
                {
                    if (BytePos < marr.Length)
                    {
                        int StrngLen = System.Buffer.GetByte(marr, BytePos);
                        BytePos = checked(BytePos + 1);
                        EmbeddedFileInfoTabel[i].fileName = Encoding.Default.GetString(marr, BytePos, StrngLen);
                        EmbeddedFileInfoTabel[i].Ext = Path.GetExtension(EmbeddedFileInfoTabel[i].fileName);
                        BytePos = checked(BytePos + StrngLen);
                        EmbeddedFileInfoTabel[i].FileOffset = BitConverter.ToUInt32(marr, BytePos);
                        BytePos = checked(BytePos + 4);
                        EmbeddedFileInfoTabel[i].FileSizeBytes = BitConverter.ToUInt32(marr, BytePos);
                        BytePos = checked(BytePos + 4);
                    }
                }
            }
        }

        #endregion ReadFile

        #region ReadCampObjData

        public int GetObjDataNr(int CampId)
        {
            int result = -1;
            int num = ObjData.Length - 1;
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                if (ObjData[i].CampId == CampId)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        public void LoadCampObjData()
        {
            string text = campaigndir + "\\CampObjData.XML";
            if (System.IO.File.Exists(text))
            {
                Array.Resize<F4Structs.CampObjData>(ref ObjData, checked(ObjectiveTable.Length));
                int num = checked(ObjectiveTable.Length - 1);
                for (int i = 0; i <= num; i = checked(i + 1))
                {
                    ObjData[i].CampId = ObjectiveTable[i].campId;
                    ObjData[i].PositionX = -1.0;
                    ObjData[i].PositionY = -1.0;
                    ObjData[i].PositionZ = -1f;
                    ObjData[i].Heading = -1f;
                }
                using (XmlReader reader = XmlReader.Create(text))
                {
                    int ObjDataNr = 0;
                    while (reader.Read())
                    {
                        if (reader.IsStartElement() && Operators.CompareString(reader.Name, "CampObj", false) == 0)
                        {
                            int CampObjCampId = Conversions.ToInteger(reader["CampId"]);
                            ObjDataNr = GetObjDataNr(CampObjCampId);
                            if (ObjDataNr >= 0 & ObjDataNr < ObjData.Length)
                            {
                                ObjData[ObjDataNr].CampId = CampObjCampId;
                            }
                        }
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string Name = reader.Name; reader.Read();
                            string Value = (string.IsNullOrEmpty(reader.Value) || reader.Value.Contains(Environment.NewLine)) ? "" : reader.Value;

                            if (Operators.CompareString(Name, "Heading", false) == 0 && Versioned.IsNumeric(Value) && (ObjDataNr >= 0 & ObjDataNr < ObjData.Length))
                            {
                                ObjData[ObjDataNr].Heading = Conversions.ToSingle(Value);
                            }
                            if (Operators.CompareString(Name, "PositionX", false) == 0 && Versioned.IsNumeric(Value) && (ObjDataNr >= 0 & ObjDataNr < ObjData.Length))
                            {
                                ObjData[ObjDataNr].PositionY = Conversions.ToDouble(Value);
                            }
                            if (Operators.CompareString(Name, "PositionY", false) == 0 && Versioned.IsNumeric(Value) && (ObjDataNr >= 0 & ObjDataNr < ObjData.Length))
                            {
                                ObjData[ObjDataNr].PositionX = Conversions.ToDouble(Value);
                            }
                            if (Operators.CompareString(Name, "PositionZ", false) == 0 && Versioned.IsNumeric(Value) && (ObjDataNr >= 0 & ObjDataNr < ObjData.Length))
                            {
                                ObjData[ObjDataNr].PositionZ = Conversions.ToSingle(Value);
                            }
                        }
                    }
                }
            }
            else
            {
                Array.Resize<F4Structs.CampObjData>(ref ObjData, 0);
            }
        }

        #endregion ReadCampObjData

        #region Load TE

        private void LoadTE()
        {
            ClearMissionData();
            ConversionMode = false;
            OrigFileName = SaveFile;
            string text = Path.GetExtension(SaveFile);
            text = text.ToLowerInvariant();
            text = text.Replace(" ", "");
            if ((text == ".tac") | (text == ".trn") | (text == ".cam"))
            {
                blnMissionLoaded = false;
                ReadFile(SaveFile);
                try
                {
                    intFileVer = GetFileVersion(SaveFile);
                }
                catch (Exception)
                {
                    intFileVer = 73;
                }
                SortFiles();
                LoadCampObjData();
                if (CancelLoad)
                {
                    ClearMissionData();
                    ConversionMode = false;
                }
                else
                {
                    ReadTePlanes("");
                    ReadTeUnits("");
                    if (!IsAF)
                    {
                        ReadValidPlanes("");
                    }

                    ReadThr();
                    ReadTextIds();
                    ReadUnitIrc();
                    ReadPatchList();

                    ReadOffMapAb();
                    SkinFile = Path.ChangeExtension(SaveFile, "skn");
                    ReadMissionSqTex(SkinFile);
                    CheckForDoubleCampId(true);
                    Array.Resize<ForceDenyLink>(ref arrForceDenyLink, 0);
                    ReadImageIds();

                    blnMissionLoaded = true;
                    if ((Conversions.ToDouble(MinorPart) >= 34.0) & (Build >= 16200))
                    {
                    }

                    if (UnitTable.Length > 50)
                    {
                        SetSquadron();
                    }
                    else
                    {
                        SetAllUnits();
                    }
                }
            }
        }

        #endregion Load TE

        #region Unique Camp-IDs
        private int FirstObjCampId()
        {
            int num = 1000;
            int num2 = checked(ObjectiveTable.Length - 1);
            for (int i = 0; i <= num2; i = checked(i + 1))
            {
                num = System.Math.Min(checked((int)ObjectiveTable[i].campId), num);
            }
            return num;
        }

        // Type, 1= Flight, 2= Package, 3= Squadron
        private int FreeUnitCampId(int Type)
        {
            int[] CampIds = new int[0];
            int FreeCampId = FirstObjCampId();
            int num = checked(ObjectiveTable.Length - 1);
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                Array.Resize<int>(ref CampIds, checked(CampIds.Length + 1));
                CampIds[checked(CampIds.Length - 1)] = ObjectiveTable[i].campId;
            }
            int num2 = checked(UnitTable.Length - 1);
            for (int j = 0; j <= num2; j = checked(j + 1))
            {
                Array.Resize<int>(ref CampIds, checked(CampIds.Length + 1));
                CampIds[checked(CampIds.Length - 1)] = UnitTable[j].campId;
            }
            Array.Sort<int>(CampIds);
            if (CampIds.Length > 0)
            {
                int num3 = checked(CampIds.Length - 1);
                for (int k = 0; k <= num3; k = checked(k + 1))
                {
                    if (FreeCampId == CampIds[k])
                    {
                        FreeCampId = checked(FreeCampId + 1);
                    }
                }
            }
            else
            {
                FreeCampId = checked(LastObjCampId() + 1);
            }
            return FreeCampId;
        }

        public int GetPackageNrByName(int Name)
        {
            int num = checked(PackageTable.Length - 1);
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                if (Conversions.ToDouble(MinorPart) < 33.0)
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

        private int LastObjCampId()
        {
            int num = 0;
            int num2 = checked(ObjectiveTable.Length - 1);
            for (int i = 0; i <= num2; i = checked(i + 1))
            {
                num = System.Math.Max(checked((int)ObjectiveTable[i].campId), num);
            }
            return num;
        }

        public void CheckForDoubleCampId(bool showMessage)
        {
            string text = "";
            Array.Resize<int>(ref CampIdError, 0);
            int num = checked(ObjectiveTable.Length - 1);
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                int Id1 = checked((int)ObjectiveTable[i].campId);
                int num2 = checked(ObjectiveTable.Length - 1);
                for (int j = 0; j <= num2; j = checked(j + 1))
                {
                    if (j != i && (Id1 == ObjectiveTable[j].campId))
                    {
                        Array.Resize<int>(ref CampIdError, checked(CampIdError.Length + 1));
                        CampIdError[checked(CampIdError.Length - 1)] = Id1;
                        text = text + "CampID: " + Conversions.ToString(Id1) + " is used by both Objective Nr: " + Conversions.ToString(i) + " and Objective Nr: " + Conversions.ToString(j) + "   " + Environment.NewLine;
                    }
                }
                int num3 = checked(UnitTable.Length - 1);
                for (int k = 0; k <= num3; k = checked(k + 1))
                {
                    if (Id1 == UnitTable[k].campId)
                    {
                        int SquadNr = GetSquadNr(UnitTable[k].id);
                        if (SquadNr != -1)
                        {
                            UnitTable[k].campId = checked((short)FreeUnitCampId(3));
                            checked { SquadronTable[SquadNr].campId = UnitTable[k].campId; }
                        }
                        SquadNr = GetFlightNr(UnitTable[k].id);
                        if (SquadNr != -1)
                        {
                            UnitTable[k].campId = checked((short)FreeUnitCampId(1));
                            FlightTable[SquadNr].campId = UnitTable[k].campId;
                        }
                        SquadNr = GetPackageNr(UnitTable[k].id);
                        if (SquadNr != -1)
                        {
                            UnitTable[k].campId = checked((short)FreeUnitCampId(2));
                            checked { PackageTable[SquadNr].campId = UnitTable[k].campId; }
                        }
                        SquadNr = GetBattalionNr(UnitTable[k].id);
                        if (SquadNr != -1)
                        {
                            UnitTable[k].campId = checked((short)FreeUnitCampId(1));
                            BattalionTable[SquadNr].campId = UnitTable[k].campId;
                        }
                        SquadNr = GetBrigadeNr(UnitTable[k].id);
                        if (SquadNr != -1)
                        {
                            UnitTable[k].campId = checked((short)FreeUnitCampId(2));
                            BrigadeTable[SquadNr].campId = UnitTable[k].campId;
                        }
                        SquadNr = GetTaskForceNr(UnitTable[k].id);
                        if (SquadNr != -1)
                        {
                            UnitTable[k].campId = checked((short)FreeUnitCampId(1));
                            TaskForceTable[SquadNr].campId = UnitTable[k].campId;
                        }
                        Array.Resize<int>(ref CampIdError, checked(CampIdError.Length + 1));
                        CampIdError[checked(CampIdError.Length - 1)] = Id1;
                        text = text + "CampID: " + Conversions.ToString(Id1) + " is used by both Objective Nr: " + Conversions.ToString(i) + " and Unit Nr: " + Conversions.ToString(k) + "   " + Environment.NewLine;
                    }
                }
            }
            int num4 = checked(UnitTable.Length - 1);
            for (int l = 0; l <= num4; l = checked(l + 1))
            {
                int Id2 = checked((int)UnitTable[l].campId);
                int num5 = checked(UnitTable.Length - 1);
                for (int m = 0; m <= num5; m = checked(m + 1))
                {
                    if (m != l && (Id2 == UnitTable[m].campId))
                    {
                        int SquadNr2 = GetSquadNr(UnitTable[m].id);
                        if (SquadNr2 != -1)
                        {
                            UnitTable[m].campId = checked((short)FreeUnitCampId(3));
                            SquadronTable[SquadNr2].campId = UnitTable[m].campId;
                        }
                        SquadNr2 = GetFlightNr(UnitTable[m].id);
                        if (SquadNr2 != -1)
                        {
                            UnitTable[m].campId = checked((short)FreeUnitCampId(1));
                            FlightTable[SquadNr2].campId = UnitTable[m].campId;
                        }
                        SquadNr2 = GetPackageNr(UnitTable[m].id);
                        if (SquadNr2 != -1)
                        {
                            UnitTable[m].campId = checked((short)FreeUnitCampId(2));
                            checked { PackageTable[SquadNr2].campId = UnitTable[m].campId; }
                        }
                        SquadNr2 = GetBattalionNr(UnitTable[m].id);
                        if (SquadNr2 != -1)
                        {
                            UnitTable[m].campId = checked((short)FreeUnitCampId(1));
                            BattalionTable[SquadNr2].campId = UnitTable[m].campId;
                        }
                        SquadNr2 = GetBrigadeNr(UnitTable[m].id);
                        if (SquadNr2 != -1)
                        {
                            UnitTable[m].campId = checked((short)FreeUnitCampId(2));
                            BrigadeTable[SquadNr2].campId = UnitTable[m].campId;
                        }
                        SquadNr2 = GetTaskForceNr(UnitTable[m].id);
                        if (SquadNr2 != -1)
                        {
                            UnitTable[m].campId = checked((short)FreeUnitCampId(1));
                            TaskForceTable[SquadNr2].campId = UnitTable[m].campId;
                        }
                        Array.Resize<int>(ref CampIdError, checked(CampIdError.Length + 1));
                        CampIdError[checked(CampIdError.Length - 1)] = Id2;
                        text = text + "CampID: " + Conversions.ToString(Id2) + " is used by both Unit Nr: " + Conversions.ToString(l) + " and Unit Nr: " + Conversions.ToString(m) + "   " + Environment.NewLine;
                    }
                }
            }
            if (Operators.CompareString(text, "", false) != 0)
            {
                text = "Every entity should have a unique CampID." + Environment.NewLine + Environment.NewLine + text + Environment.NewLine + "The CampIDs for the Units have been changed to a different Nr." + Environment.NewLine + "Mission needs to be save to take effect.";
            }
        }
        #endregion Unique Camp-IDs
    }
}
