/*
 * Reads a campaign save into the tables of this partial class and derives data from those tables.
 * The constructor records the program directory and calls OpenFile, which stores the file name,
 * reads the file version, calls LoadTE and then calls CreateAirDef. CreateAirDef groups
 * air-defence units by owning team. For each unit it follows a chain of indexes from the unit's
 * class entry through UnitDataEntries to the vehicle's class entry and its VehicleDataEntries
 * name. ReadFile parses the save's directory of embedded files, checking bounds at each step. The
 * campId helpers find the lowest or highest objective id and the next unused id, and
 * CheckForDoubleCampId uses them to renumber units whose campId collides, keeping UnitTable and
 * the matching per-kind table in step.
 */
using BMSLocation;
using BMSUtils.BMSUtils.Terrain;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using BMSUtils;

namespace LoadIxleViks
{
    public partial class MyCamp
    {
        public int Build = 18017;

        public string strFalconDir = "c:\\Program Files\\Falcon BMS 4.35\\";

        public bool blnFalconFound = true;

        private bool blnReadFromXml = true;

        public BMSUtils.BMSUtils.Terrain.TerrainDB terrainDB = new BMSUtils.BMSUtils.Terrain.TerrainDB();

        /// <summary>
        /// Like the other tables declared here, this starts with one default element rather than
        /// empty, so Length is 1 until something resizes it.
        /// </summary>
        public BMSUtils.F4Structs.Callsigns[] CallsignTable = new BMSUtils.F4Structs.Callsigns[1];

        public TeamAirDef[] AirDefList = new TeamAirDef[1];

        public BMSUtils.BMSUtils.Resources.F4ResourceBundleReader PatchresourceBundleReader = new BMSUtils.BMSUtils.Resources.F4ResourceBundleReader();

        public Patch[] PatchList = new Patch[1];

        public BMSUtils.F4Structs.CampaignClassDataType[] CampaignTable = new BMSUtils.F4Structs.CampaignClassDataType[1];

        public BMSUtils.Objective[] ObjectiveTable = new BMSUtils.Objective[1];

        public BMSUtils.ObjectiveDeltas[] ObjectiveDeltaTable = new BMSUtils.ObjectiveDeltas[1];

        /// <summary>
        /// Shared helper; this file uses its BitToInt, FixName and FEET_PER_KM members.
        /// </summary>
        public BMSUtils.CampLib L = new BMSUtils.CampLib();

        public Theaters[] arrTheaters = new Theaters[1];

        private clsCoordinates objC = new clsCoordinates();

        /// <summary>
        /// Pairs of vehicle name and PPT name, searched by exact vehicle name in GetSAMCode.
        /// </summary>
        public VehToPptIni[] VehToPPT = new VehToPptIni[1];

        /// <summary>
        /// Indexed by a unit's entityType minus 100 in CreateAirDef, and by the VehicleType values
        /// read from UnitDataEntries.
        /// </summary>
        public BMSUtils.F4Structs.Falcon4EntityClassType[] classTableEntries = new BMSUtils.F4Structs.Falcon4EntityClassType[1];
        /// <summary>
        /// Gets the number of vehicles of a battalion.
        /// The roster holds two bits per vehicle slot, which are summed up.
        /// </summary>
        /// <param name="BattNr">Battalion number</param>
        public int GetNrOfBatVeh(int BattNr)
        {
            // BattNr indexes BattalionTable directly, with no range check. Wrapping the roster in
            // a one-element int array lets BitArray expose its 32 bits, with index 0 as the least
            // significant bit.
            int[] numArray = new int[1] { BattalionTable[BattNr].roster };

            BitArray objBit = new BitArray(numArray);
            int Count1 = 0;
            int Roster = 0;
            int VarTmp;
            // Walks the 16 two-bit slots: slot n reads bits 2n and 2n+1, so slot 0 uses bits 0 and
            // 1 and slot 15 uses bits 30 and 31. Each pair goes through L.BitToInt and the result
            // is added to Roster.
            do
            {
                VarTmp = 0;
                if (Count1 == 0)
                {
                    bool bitOne = objBit[0];
                    bool bitTwo = objBit[1];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 1)
                {
                    bool bitOne = objBit[2];
                    bool bitTwo = objBit[3];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 2)
                {
                    bool bitOne = objBit[4];
                    bool bitTwo = objBit[5];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 3)
                {
                    bool bitOne = objBit[6];
                    bool bitTwo = objBit[7];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 4)
                {
                    bool bitOne = objBit[8];
                    bool bitTwo = objBit[9];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 5)
                {
                    bool bitOne = objBit[10];
                    bool bitTwo = objBit[11];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 6)
                {
                    bool bitOne = objBit[12];
                    bool bitTwo = objBit[13];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 7)
                {
                    bool bitOne = objBit[14];
                    bool bitTwo = objBit[15];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 8)
                {
                    bool bitOne = objBit[16];
                    bool bitTwo = objBit[17];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 9)
                {
                    bool bitOne = objBit[18];
                    bool bitTwo = objBit[19];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 10)
                {
                    bool bitOne = objBit[20];
                    bool bitTwo = objBit[21];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 11)
                {
                    bool bitOne = objBit[22];
                    bool bitTwo = objBit[23];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 12)
                {
                    bool bitOne = objBit[24];
                    bool bitTwo = objBit[25];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 13)
                {
                    bool bitOne = objBit[26];
                    bool bitTwo = objBit[27];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 14)
                {
                    bool bitOne = objBit[28];
                    bool bitTwo = objBit[29];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                else if (Count1 == 15)
                {
                    bool bitOne = objBit[30];
                    bool bitTwo = objBit[31];
                    VarTmp = Conversions.ToInteger(L.BitToInt(bitOne, bitTwo));
                }
                // The addition is checked, so an overflow throws instead of wrapping. The loop
                // stops after slot 15, which covers all 32 bits.
                Roster = checked(Roster + VarTmp);
                Count1 = checked(Count1 + 1);
            }
            while (Count1 <= 15);

            return Roster;
        }

        public MyCamp(string fName)
        {
            // ProgramPath is the directory of the assembly that contains MyCamp, and it is set
            // before the file is opened.
            ProgramPath = Path.GetDirectoryName(typeof(MyCamp).Assembly.Location);
            OpenFile(fName);
        }

        private string FirstWord(string Line)
        {
            // Stays empty when FirstSpace reports -1, which happens only for an empty (or null)
            // line.
            string Line1 = "";
            int Space1 = FirstSpace(Line);
            if (Space1 >= 0)
            {
                // FirstSpace gives a 1-based position, so Mid takes the word plus the space and
                // Trim drops the space. For example, "ab cd" gives position 3, Mid returns "ab ",
                // and the result is "ab". With no space, FirstSpace returns the length, so the
                // whole trimmed line comes back.
                Line1 = Strings.Mid(Line, 1, Space1);
                Line1 = Strings.Trim(Line1);
            }
            return Line1;
        }

        /// <summary>
        /// Get the first space in a string
        /// </summary>
        /// <param name="Line">the string to search</param>
        /// <returns>The position of the first space</returns>
        public int FirstSpace(string Line)
        {
            int num1;
            // Operators.CompareString treats null as equal to "", so both a null and an empty Line
            // return -1 before Length is touched.
            if (Operators.CompareString(Line, "", false) == 0)
            {
                num1 = -1;
            }
            else
            {
                // Scans 1-based positions and stops at the first space or on reaching position
                // Length. A string with no earlier space therefore yields its own length: "ab cd"
                // gives 3, and so does "abc".
                int index = 1;
                int length = Line.Length;
                while (index != length && Operators.CompareString(Conversions.ToString(Conversions.ToChar(Strings.Mid(Line, index, 1))), " ", false) != 0)
                {
                    checked { ++index; }
                }
                num1 = index;
            }

            return num1;
        }

        private void OpenFile(string fName)
        {
            // The version is stored in intFileVer before LoadTE runs. CreateAirDef comes last
            // because it reads TeamTable, UnitTable, classTableEntries and the unit and vehicle
            // data tables.
            this.SaveFile = fName;
            this.intFileVer = this.GetFileVersion(fName);
            this.LoadTE();
            this.CreateAirDef();
        }

        public void CreateAirDef()
        {
            string strMissingNrs = "";
            
            // Array.Resize keeps existing elements, so every team's PPT list is reset to null
            // before being rebuilt. Without the reset, a second call would append to the previous
            // result.
            System.Array.Resize<TeamAirDef>(ref AirDefList, TeamTable.Length);
            int UBound = AirDefList.Length - 1;
            for (int teamNr = 0; teamNr <= UBound; ++teamNr)
                AirDefList[teamNr].PPT = null;

            int num2 = UnitTable.Length - 1;
            for (int index1 = 0; index1 <= num2; ++index1)
            {
                // Unit entity types are offset by 100 from classTableEntries indexes, so type 105
                // reads entry 5. Types outside the table are skipped and noted in strMissingNrs.
                int Type = checked(UnitTable[index1].entityType - 100);
                if (Type < 0 | Type >= this.classTableEntries.Length)
                {
                    strMissingNrs = strMissingNrs + Conversions.ToString(Type) + ", ";
                }
                else
                {
                    // The four classInfo_ bytes of the unit's class entry decide below whether the
                    // unit counts as air defence.
                    int class0 = (int)this.classTableEntries[Type].vuClassData.classInfo_[0];
                    int class1 = (int)this.classTableEntries[Type].vuClassData.classInfo_[1];
                    int class2 = (int)this.classTableEntries[Type].vuClassData.classInfo_[2];
                    int class3 = (int)this.classTableEntries[Type].vuClassData.classInfo_[3];
                    int dataType1 = this.classTableEntries[Type].dataType;
                    int owner = UnitTable[index1].owner;
                    int dataType2 = (int)this.classTableEntries[Type].dataType;
                    // Follows the unit's class entry to UnitDataEntries[dataType].VehicleType[0],
                    // then to that vehicle's class entry, then through its dataType into
                    // VehicleDataEntries. Any index out of range becomes -1 and the name becomes
                    // "Error".
                    int VehicleType = dataType2 >= 0 & dataType2 < this.UnitDataEntries.Length ? (int)this.UnitDataEntries[dataType2].VehicleType[0] : -1;
                    int dataType3 = VehicleType >= 0 & VehicleType < this.classTableEntries.Length ? (int)this.classTableEntries[VehicleType].dataType : -1;
                    string name;
                    if (dataType3 >= 0 & dataType3 < this.VehicleDataEntries.Length)
                    { 
                        name = this.L.FixName(new string(this.VehicleDataEntries[dataType3].Name));
                    }
                    else
                    { 
                        name = "Error";
                    }

                    // Only units whose class bytes are 3, 6, 1, 1 and whose owner is below the
                    // team count are added.
                    if (class0 == 3 & class1 == 6 & class2 == 1 & class3 == 1 & owner < AirDefList.Length)
                    {
                        int index2;
                        // Grows the owner's PPT array by one for each match. A null array, meaning
                        // the team's first match, starts at index 0.
                        if (AirDefList[owner].PPT == null)
                        { 
                            index2 = 0;
                        }
                        else
                        {
                            index2 = AirDefList[owner].PPT.Length;
                        }

                        System.Array.Resize<PPTs>(ref AirDefList[owner].PPT, checked((index2) + 1));
                        AirDefList[owner].PPT[index2].CampId = UnitTable[index1].campId;
                        AirDefList[owner].PPT[index2].Name = name;
                        // SamOrAAA takes UnitIsSamOrAaa's result of 0, 1 or 2 for the unit's class
                        // index.
                        AirDefList[owner].PPT[index2].SamOrAAA = this.UnitIsSamOrAaa(Type);
                        AirDefList[owner].PPT[index2].Code = this.GetSAMCode(name);
                        AirDefList[owner].PPT[index2].FalconRNG = (float)this.GetSAMRng(name);
                        // The unit's y feeds FalconX and its x feeds FalconY. Each gets 0.5 added
                        // before scaling by L.FEET_PER_KM, so x = 10 gives FalconY = 10.5 *
                        // FEET_PER_KM.
                        AirDefList[owner].PPT[index2].FalconX = (UnitTable[index1].y + 0.5f) * this.L.FEET_PER_KM;
                        AirDefList[owner].PPT[index2].FalconY = (UnitTable[index1].x + 0.5f) * this.L.FEET_PER_KM;
                    }
                }
            }
        }

        private string GetSAMCode(string VehName)
        {
            string code = "";
            string pptName = "";

            checked
            {
                // The first VehToPPT entry whose VehName equals VehName exactly (case-sensitive)
                // supplies pptName. With no match, pptName stays "".
                int UBound1 = this.VehToPPT.Length - 1;
                for (int index = 0; index <= UBound1; ++index)
                {
                    if (Operators.CompareString(this.VehToPPT[index].VehName, VehName, false) == 0)
                    {
                        pptName = this.VehToPPT[index].PptName;
                        break;
                    }
                }

                int upperBound2 = this.PPT.Length - 1;
                // Returns the Code of the first PPT entry whose name contains pptName, ignoring
                // case by lowering both strings. An empty pptName skips every entry.
                for (int index2 = 0; index2 <= upperBound2; ++index2)
                {
                    if (Operators.CompareString(pptName, "", false) != 0 && Strings.InStr(Strings.LCase(this.PPT[index2].Name), Strings.LCase(pptName), CompareMethod.Binary) != 0)
                        return this.PPT[index2].Code;
                }

                // code is still "" at this point, so the method returns "S" only when pptName is
                // "Search" and no PPT name contained it. Any other miss returns "".
                if (Operators.CompareString(pptName, "Search", false) == 0 & Operators.CompareString(code, "", false) == 0)
                    code = "S";
            }

            return code;
        }

        public int UnitIsSamOrAaa(int CT)
        {
            bool flag1 = false;
            bool flag2 = false;
            // CT is used as a classTableEntries index without a range check, so callers must pass
            // a valid index.
            int dataType = (int)this.classTableEntries[CT].dataType;
            checked
            {
                // Follows dataType to UnitDataEntries and its first VehicleType to the vehicle's
                // class entry, the same chain CreateAirDef uses.
                int index;
                if (dataType >= 0 & dataType < this.UnitDataEntries.Length)
                    index = (int)this.UnitDataEntries[dataType].VehicleType[0];
                else
                    index = -1;

                int num;
                // Returns 0 when the vehicle's class entry can't be reached, 2 when its
                // classInfo_[2] or classInfo_[3] equals 1, and 1 otherwise.
                if (index >= 0 & index < this.classTableEntries.Length)
                {
                    if ((int)this.classTableEntries[index].vuClassData.classInfo_[2] == 1)
                    {
                        flag1 = true;
                    }
                    else if ((int)this.classTableEntries[index].vuClassData.classInfo_[3] == 1 | (int)this.classTableEntries[index].vuClassData.classInfo_[3] == 1 | (int)this.classTableEntries[index].vuClassData.classInfo_[3] == 1)
                    {
                        flag2 = true;
                    }

                    if (flag1 | flag2)
                    { 
                        num = 2;
                    }
                    else
                    { 
                        num = 1;
                    }
                }
                else
                { 
                    num = 0;
                }
                return num;
            }
        }
        
        ///Reads the campaign save's directory of embedded files into the classes
        private void ReadFile(string mFile)
        {
            if (File.Exists(mFile))
            {
                checked
                {
                    // The buffer holds the whole file; subtracting 1 and adding it back leaves the
                    // length unchanged. Convert.ToInt32 throws OverflowException for files longer
                    // than int.MaxValue bytes.
                    byte[] objBytes = new byte[unchecked(Convert.ToInt32(new FileInfo(mFile).Length - 1L) + 1)];
                    int FileSize = objBytes.Length;
                    try
                    {
                        // The whole file is read in one call. Any exception while opening or
                        // reading shows a message box and returns, leaving the embedded file table
                        // as it was.
                        using (FileStream objStr = new FileStream(mFile, FileMode.Open))
                        {
                            objStr.Seek(0L, SeekOrigin.Begin);
                            objStr.Read(objBytes, 0, FileSize);
                            objStr.Close();
                            objStr.Dispose();
                        }

                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to open file: " + mFile, "Error");
                        return;
                    }

                    // Fewer than 4 bytes can't hold the directory offset, so the table is emptied.
                    if (FileSize < 4)
                    {
                        this.numEmbeddedFiles = 0;
                        Array.Resize<F4Structs.EmbeddedFileInfo>(ref this.EmbeddedFileInfoTabel, 0);
                        return;
                    }

                    // The first 4 bytes of the file give the directory offset. At that offset sit
                    // a 4-byte entry count and then the entries. BitConverter reads values in the
                    // machine's byte order.
                    this.DirectorOffset = BitConverter.ToUInt32(objBytes, 0);
                    if (this.DirectorOffset + 4UL > (ulong)FileSize)
                    {
                        this.numEmbeddedFiles = 0;
                        Array.Resize<F4Structs.EmbeddedFileInfo>(ref this.EmbeddedFileInfoTabel, 0);
                        return;
                    }

                    // The entry count read from the file is capped at 12.
                    this.numEmbeddedFiles = Convert.ToInt32(Math.Min(BitConverter.ToUInt32(objBytes, Convert.ToInt32(this.DirectorOffset)), 12U));
                    int index = Convert.ToInt32(this.DirectorOffset + 4UL);
                    Array.Resize<F4Structs.EmbeddedFileInfo>(ref this.EmbeddedFileInfoTabel, this.numEmbeddedFiles);
                    int num2 = this.numEmbeddedFiles - 1;
                    for (int fIndex = 0; fIndex <= num2; ++fIndex)
                    {
                        // Each entry holds one length byte, that many name bytes, a 4-byte file
                        // offset and a 4-byte size. For example, a directory at 1000 with name
                        // length 8 stored at 1004 puts the name at 1005–1012, the offset at 1013,
                        // the size at 1017 and the next entry at 1021. If index has already run
                        // past the buffer, the slot keeps its default value.
                        if (index < objBytes.Length)
                        {
                            int Count = Buffer.GetByte(objBytes, index);
                            index = checked(index + 1);
                            // If an entry's name and numbers would run past the buffer, or its
                            // offset plus size passes the end of the file, the table is cut back
                            // to the entries already read.
                            if ((long)index + Count + 8L > objBytes.Length)
                            {
                                this.numEmbeddedFiles = fIndex;
                                Array.Resize<F4Structs.EmbeddedFileInfo>(ref this.EmbeddedFileInfoTabel, fIndex);
                                break;
                            }

                            uint entryOffset = BitConverter.ToUInt32(objBytes, index + Count);
                            uint entrySize = BitConverter.ToUInt32(objBytes, index + Count + 4);
                            if ((ulong)entryOffset + (ulong)entrySize > (ulong)objBytes.Length)
                            {
                                this.numEmbeddedFiles = fIndex;
                                Array.Resize<F4Structs.EmbeddedFileInfo>(ref this.EmbeddedFileInfoTabel, fIndex);
                                break;
                            }

                            // The name is decoded with Encoding.Default. Ext is the extension as
                            // Path.GetExtension returns it, including the dot.
                            this.EmbeddedFileInfoTabel[fIndex].fileName = Encoding.Default.GetString(objBytes, index, Count);
                            this.EmbeddedFileInfoTabel[fIndex].Ext = Path.GetExtension(this.EmbeddedFileInfoTabel[fIndex].fileName);
                            index = checked(index + Count);
                            this.EmbeddedFileInfoTabel[fIndex].FileOffset = BitConverter.ToUInt32(objBytes, index);
                            index = checked(index + 4);
                            this.EmbeddedFileInfoTabel[fIndex].FileSizeBytes = BitConverter.ToUInt32(objBytes, index);
                            index = checked(index + 4);
                        }
                    }
                }
            }
        }

        public int GetObjDataNr(int CampId)
        {
            checked
            {
                // Linear search of ObjData that returns the first index with this CampId, or -1.
                int objDataNr = -1;
                int UBound = this.ObjData.Length - 1;
                int index = 0;
                while (index <= UBound)
                {
                    if (this.ObjData[index].CampId == CampId)
                    {
                        objDataNr = index;
                        break;
                    }

                    ++index;
                }

                return objDataNr;
            }
        }

        private int FirstObjCampId()
        {
            checked
            {
                // Starts at 1000, so the result never exceeds 1000. For example, ids 5 and 12 give
                // 5, ids 1500 and 2000 give 1000, and an empty table gives 1000.
                int ObjCampId = 1000;
                int index = 0;
                while (index <= unchecked(this.ObjectiveTable.Length - 1))
                {
                    ObjCampId = Math.Min((int)ObjectiveTable[index].campId, ObjCampId);
                    ++index;
                }

                return ObjCampId;
            }
        }
        
        /// <summary>
        /// Get the next free CampId
        /// </summary>
        private int FreeUnitCampId(int Type)
        {
            checked
            {
                // Collects every objective and unit campId and sorts them in ascending order.
                int[] campIdArray = new int[0];
                int First = FirstObjCampId();
                int UBound1 = ObjectiveTable.Length - 1;
                for (int index = 0; index <= UBound1; ++index)
                {
                    Array.Resize<int>(ref campIdArray, campIdArray.Length + 1);
                    campIdArray[campIdArray.Length - 1] = (int)ObjectiveTable[index].campId;
                }

                int UBound2 = UnitTable.Length - 1;
                for (int index = 0; index <= UBound2; ++index)
                {
                    Array.Resize<int>(ref campIdArray, campIdArray.Length + 1);
                    campIdArray[campIdArray.Length - 1] = (int)UnitTable[index].campId;
                }

                Array.Sort<int>(campIdArray);
                // Both tables are empty here, so LastObjCampId returns 0 and the result is 1.
                if (campIdArray.Length == 0)
                {
                    First = LastObjCampId() + 1;
                }
                else
                {
                    int num = campIdArray.Length - 1;
                    // Walks the sorted ids and bumps the candidate each time it matches, which
                    // yields the first gap at or above First. For example, First 5 with ids 5, 5,
                    // 6, 9 goes 5→6→7 and returns 7. Nothing is reserved, so a caller must store
                    // the id in UnitTable before asking again, as CheckForDoubleCampId does.
                    for (int index = 0; index <= num; ++index)
                    {
                        if (First == campIdArray[index])
                        {
                            First += 1;
                        }
                    }
                }
                return First;
            }
        }
        
        /// <summary>
        /// Get the package number by its name id (by its CampId for older versions)
        /// </summary>
        /// <param name="Name">What to search for</param>
        /// <returns>the package number (as in index) (result can be -1)</returns>
        public int GetPackageNrByName(int Name)
        {
            checked
            {
                // The field compared depends on MinorPart: below 33 the campId is compared,
                // otherwise name_id. The first match wins.
                int UBound1 = PackageTable.Length - 1;
                for (int Nr = 0; Nr <= UBound1; ++Nr)
                {
                    if (Conversions.ToDouble(MinorPart) < 33.0)
                    {
                        if (Name == PackageTable[Nr].campId)
                        {
                            return Nr;
                        }
                    }
                    else if (Name == PackageTable[Nr].name_id)
                    {
                        return Nr;
                    }
                }

                return -1;
            }
        }

        private int LastObjCampId()
        {
            checked
            {
                // Starts at 0, so an empty table or one with only negative ids returns 0.
                int ObjCampId = 0;
                int index = 0;
                while (index <= unchecked(ObjectiveTable.Length - 1))
                {
                    ObjCampId = Math.Max((int)ObjectiveTable[index].campId, ObjCampId);
                    ++index;
                }

                return ObjCampId;
            }
        }

        /// <summary>
        /// Checks for double campIds.
        /// </summary>
        /// <param name="showMessage">show a message yes/no</param>
        public void CheckForDoubleCampId(bool showMessage)
        {
            // CampIdError is rebuilt on each call and gets one campId per reported collision.
            string Tmptext = "";
            Array.Resize<int>(ref CampIdError, 0);

            checked
            {
                int num1 = ObjectiveTable.Length - 1;
                // Collisions between objectives are only reported, not changed. Both loops cover
                // the whole table, so each colliding pair is reported twice, once from each side.
                for (int ObjNr = 0; ObjNr <= num1; ++ObjNr)
                {
                    int campId = (int)ObjectiveTable[ObjNr].campId;
                    int num2 = ObjectiveTable.Length - 1;
                    for (int ObjNrTwo = 0; ObjNrTwo <= num2; ++ObjNrTwo)
                    {
                        if (ObjNrTwo != ObjNr && campId == (int)ObjectiveTable[ObjNrTwo].campId)
                        {
                            Array.Resize<int>(ref CampIdError, CampIdError.Length + 1);
                            CampIdError[CampIdError.Length - 1] = campId;
                            Tmptext = Tmptext + "CampID: " + Conversions.ToString(campId) + " is used by both Objective Nr: " + Conversions.ToString(ObjNr) + " and Objective Nr: " + Conversions.ToString(ObjNrTwo) + "   \r\n";
                        }
                    }

                    int num3 = UnitTable.Length - 1;
                    // A unit sharing an objective's campId gets a new one. Its id is looked up in
                    // each per-kind table; where found, a fresh FreeUnitCampId value is written to
                    // UnitTable and copied to that table's entry, so both stay equal.
                    // Convert.ToInt16 throws if the free id exceeds 32767.
                    for (int UnitNr = 0; UnitNr <= num3; ++UnitNr)
                    {
                        if (campId == (int)UnitTable[UnitNr].campId)
                        {
                            int Nr = GetSquadNr(UnitTable[UnitNr].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNr].campId = Convert.ToInt16(FreeUnitCampId(3));
                                SquadronTable[Nr].campId = UnitTable[UnitNr].campId;
                            }

                            Nr = GetFlightNr(UnitTable[UnitNr].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNr].campId = Convert.ToInt16(FreeUnitCampId(1));
                                FlightTable[Nr].campId = UnitTable[UnitNr].campId;
                            }

                            Nr = GetPackageNr(UnitTable[UnitNr].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNr].campId = Convert.ToInt16(FreeUnitCampId(2));
                                PackageTable[Nr].campId = UnitTable[UnitNr].campId;
                            }

                            Nr = GetBattalionNr(UnitTable[UnitNr].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNr].campId = Convert.ToInt16(FreeUnitCampId(1));
                                BattalionTable[Nr].campId = UnitTable[UnitNr].campId;
                            }

                            Nr = GetBrigadeNr(UnitTable[UnitNr].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNr].campId = Convert.ToInt16(FreeUnitCampId(2));
                                BrigadeTable[Nr].campId = UnitTable[UnitNr].campId;
                            }

                            Nr = GetTaskForceNr(UnitTable[UnitNr].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNr].campId = Convert.ToInt16(FreeUnitCampId(1));
                                TaskForceTable[Nr].campId = UnitTable[UnitNr].campId;
                            }

                            Array.Resize<int>(ref CampIdError, CampIdError.Length + 1);
                            CampIdError[CampIdError.Length - 1] = campId;
                            Tmptext = Tmptext + "CampID: " + Conversions.ToString(campId) + " is used by both Objective Nr: " + Conversions.ToString(ObjNr) + " and Unit Nr: " + Conversions.ToString(UnitNr) + "   \r\n";
                        }
                    }
                }

                int num4 = UnitTable.Length - 1;
                // For collisions between units, the inner loop's unit (UnitNrTwo) is renumbered,
                // so once it moves the pair is not met again from the other side. A unit found in
                // none of the per-kind tables keeps its id, and its pair is then reported from
                // both sides.
                for (int UnitNr = 0; UnitNr <= num4; ++UnitNr)
                {
                    int campId = (int)UnitTable[UnitNr].campId;
                    int num2 = UnitTable.Length - 1;
                    for (int UnitNrTwo = 0; UnitNrTwo <= num2; ++UnitNrTwo)
                    {
                        if (UnitNrTwo != UnitNr && campId == (int)UnitTable[UnitNrTwo].campId)
                        {
                            int Nr = GetSquadNr(UnitTable[UnitNrTwo].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNrTwo].campId = Convert.ToInt16(FreeUnitCampId(3));
                                SquadronTable[Nr].campId = UnitTable[UnitNrTwo].campId;
                            }

                            Nr = GetFlightNr(UnitTable[UnitNrTwo].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNrTwo].campId = Convert.ToInt16(FreeUnitCampId(1));
                                FlightTable[Nr].campId = UnitTable[UnitNrTwo].campId;
                            }

                            Nr = GetPackageNr(UnitTable[UnitNrTwo].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNrTwo].campId = Convert.ToInt16(FreeUnitCampId(2));
                                PackageTable[Nr].campId = UnitTable[UnitNrTwo].campId;
                            }

                            Nr = GetBattalionNr(UnitTable[UnitNrTwo].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNrTwo].campId = Convert.ToInt16(FreeUnitCampId(1));
                                BattalionTable[Nr].campId = UnitTable[UnitNrTwo].campId;
                            }

                            Nr = GetBrigadeNr(UnitTable[UnitNrTwo].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNrTwo].campId = Convert.ToInt16(FreeUnitCampId(2));
                                BrigadeTable[Nr].campId = UnitTable[UnitNrTwo].campId;
                            }

                            Nr = GetTaskForceNr(UnitTable[UnitNrTwo].id);
                            if (Nr != -1)
                            {
                                UnitTable[UnitNrTwo].campId = Convert.ToInt16(FreeUnitCampId(1));
                                TaskForceTable[Nr].campId = UnitTable[UnitNrTwo].campId;
                            }

                            Array.Resize<int>(ref CampIdError, CampIdError.Length + 1);
                            CampIdError[CampIdError.Length - 1] = campId;
                            Tmptext = Tmptext + "CampID: " + Conversions.ToString(campId) + " is used by both Unit Nr: " + Conversions.ToString(UnitNr) + " and Unit Nr: " + Conversions.ToString(UnitNrTwo) + "   \r\n";
                        }
                    }
                }

                // The warning text is built whenever anything collided but is shown only when
                // showMessage is true. The new ids exist only in memory until the mission is
                // saved.
                if (Operators.CompareString(Tmptext, "", false) != 0)
                {
                    Tmptext = "Every entity should have a unique CampID.\r\n\r\n" + Tmptext + "\r\nThe CampIDs for the Units have been changed to a different Nr.\r\nMission needs to be save to take effect.";
                    if (showMessage)
                    {
                        System.Windows.Forms.MessageBox.Show(Tmptext, "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                }
            }
        }
    }
}
