/*
 * Reads campaign data files and derives unit figures from the loaded tables. Roster ints are split
 * into sixteen two-bit slots to total ships or vehicles, and small string helpers find a
 * callsign's radio entry and the first word of a line. OpenFile records the save path and version,
 * runs LoadTE and then CreateAirDef. CreateAirDef builds per-team air-defence lists by resolving
 * each unit's vehicle name through classTableEntries, UnitDataEntries and VehicleDataEntries, and
 * looks up range and code through VehToPPT and PPT. ReadFile parses the embedded-file directory of
 * a binary file, the two XML loaders fill ObjData per objective, and ReadTePlanes and ReadTextIds
 * parse whitespace-separated lists.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace IxleVik.SolbeRio
{
    public partial class MyCamp
    {
        /// <summary>
        /// Treats the task force roster int as sixteen two-bit slots, where slot i is bits 2i and
        /// 2i+1. A BitArray built from an int puts its least significant bit at index 0. Each pair
        /// goes through L.BitToInt and the sixteen results are summed. Example: slot 3 reads bits 6
        /// and 7. TaskNr must be a valid TaskForceTable index.
        /// </summary>
        public int GetNrOfShips(int TaskNr)
        {
            var bit_0 = TaskForceTable[TaskNr].roster;
            var myBit_array = new BitArray(new int[] { bit_0 });
            var totalShips = 0;
            var nr_Ships = 0;
            var i = 0;

            // The if-chain maps i to its bit pair. Since i runs from 0 to 15 and the loop breaks
            // once it passes 15, each of the 32 bits is read exactly once.
            while (true)
            {
                if (i == 0)
                {
                    var b1 = myBit_array[0];
                    var b2 = myBit_array[1];
                    nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                }
                else
                {
                    if (i == 1)
                    {
                        var b1 = myBit_array[2];
                        var b2 = myBit_array[3];
                        nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                    }
                    else
                    {
                        if (i == 2)
                        {
                            var b1 = myBit_array[4];
                            var b2 = myBit_array[5];
                            nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                        }
                        else
                        {
                            if (i == 3)
                            {
                                var b1 = myBit_array[6];
                                var b2 = myBit_array[7];
                                nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                            }
                            else
                            {
                                if (i == 4)
                                {
                                    var b1 = myBit_array[8];
                                    var b2 = myBit_array[9];
                                    nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                }
                                else
                                {
                                    if (i == 5)
                                    {
                                        var b1 = myBit_array[10];
                                        var b2 = myBit_array[11];
                                        nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                    }
                                    else
                                    {
                                        if (i == 6)
                                        {
                                            var b1 = myBit_array[12];
                                            var b2 = myBit_array[13];
                                            nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                        }
                                        else
                                        {
                                            if (i == 7)
                                            {
                                                var b1 = myBit_array[14];
                                                var b2 = myBit_array[15];
                                                nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                            }
                                            else
                                            {
                                                if (i == 8)
                                                {
                                                    var b1 = myBit_array[16];
                                                    var b2 = myBit_array[17];
                                                    nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                }
                                                else
                                                {
                                                    if (i == 9)
                                                    {
                                                        var b1 = myBit_array[18];
                                                        var b2 = myBit_array[19];
                                                        nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                    }
                                                    else
                                                    {
                                                        if (i == 10)
                                                        {
                                                            var b1 = myBit_array[20];
                                                            var b2 = myBit_array[21];
                                                            nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                        }
                                                        else
                                                        {
                                                            if (i == 11)
                                                            {
                                                                var b1 = myBit_array[22];
                                                                var b2 = myBit_array[23];
                                                                nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                            }
                                                            else
                                                            {
                                                                if (i == 12)
                                                                {
                                                                    var b1 = myBit_array[24];
                                                                    var b2 = myBit_array[25];
                                                                    nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                }
                                                                else
                                                                {
                                                                    if (i == 13)
                                                                    {
                                                                        var b1 = myBit_array[26];
                                                                        var b2 = myBit_array[27];
                                                                        nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                    }
                                                                    else
                                                                    {
                                                                        if (i == 14)
                                                                        {
                                                                            var b1 = myBit_array[28];
                                                                            var b2 = myBit_array[29];
                                                                            nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                        }
                                                                        else
                                                                        {
                                                                            if (i == 15)
                                                                            {
                                                                                var b1 = myBit_array[30];
                                                                                var b2 = myBit_array[31];
                                                                                nr_Ships = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The checked addition throws OverflowException if the running total leaves int
                // range.
                totalShips = checked(totalShips + nr_Ships);
                i = checked(i + 1);
                if (i > 15)
                    break;
            }

            return totalShips;
        }

        /// <summary>
        /// Returns the index of the first FltRadio entry whose callsign equals Callsign once spaces
        /// are removed from both and both are lower-cased, so "Alpha 1" matches "alpha1". The
        /// result is -1 when nothing matches or FltRadio is null. An entry with a null Callsign is
        /// compared as an empty string.
        /// </summary>
        public int GetFltComm(string Callsign)
        {
            var num = -1;
            int GetFltComm;
            if (FltRadio != null)
            {
                // Length - 1 is computed through a double and Math.Round. The result is still
                // Length - 1, and -1 for an empty array, so the loop is skipped.
                var loopto = checked((int)Math.Round(unchecked(FltRadio.Length) - 1d));
                for (var i = 0; i <= loopto; i = checked(i + 1))
                {
                    var text = FltRadio[i].Callsign;
                    text = text != null ? text.Replace(" ", "") : "";
                    // Rewriting the parameter on every pass does no harm: after the first pass it
                    // has no spaces left, so later Replace calls leave it unchanged.
                    Callsign = Callsign.Replace(" ", "");
                    if (Strings.LCase(Callsign) != Strings.LCase(text))
                        continue;
                    return i;
                }

                GetFltComm = num;
            }
            else
            {
                GetFltComm = -1;
            }

            return GetFltComm;
        }

        /// <summary>
        /// Uses the same slot layout as GetNrOfShips, applied to the battalion roster: sixteen
        /// two-bit slots, each passed through L.BitToInt and summed. Here the per-slot value is a
        /// double, and the running total is rounded back to int after each addition. The final else
        /// assigns 0 for an index outside 0..15, which the loop bound never produces.
        /// </summary>
        public int GetNrOfBatVeh(int BattNr)
        {
            var bit_0 = BattalionTable[BattNr].roster;


            var myBit_array = new BitArray(new int[] { bit_0 });

            var totalVehicles = 0;
            double nr_Vehic;
            var i = 0;

            while (true)
            {
                if (i == 0)
                {
                    var b1 = myBit_array[0];
                    var b2 = myBit_array[1];
                    nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                }
                else
                {
                    if (i == 1)
                    {
                        var b1 = myBit_array[2];
                        var b2 = myBit_array[3];
                        nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                    }
                    else
                    {
                        if (i == 2)
                        {
                            var b1 = myBit_array[4];
                            var b2 = myBit_array[5];
                            nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                        }
                        else
                        {
                            if (i == 3)
                            {
                                var b1 = myBit_array[6];
                                var b2 = myBit_array[7];
                                nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                            }
                            else
                            {
                                if (i == 4)
                                {
                                    var b1 = myBit_array[8];
                                    var b2 = myBit_array[9];
                                    nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                }
                                else
                                {
                                    if (i == 5)
                                    {
                                        var b1 = myBit_array[10];
                                        var b2 = myBit_array[11];
                                        nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                    }
                                    else
                                    {
                                        if (i == 6)
                                        {
                                            var b1 = myBit_array[12];
                                            var b2 = myBit_array[13];
                                            nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                        }
                                        else
                                        {
                                            if (i == 7)
                                            {
                                                var b1 = myBit_array[14];
                                                var b2 = myBit_array[15];
                                                nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                            }
                                            else
                                            {
                                                if (i == 8)
                                                {
                                                    var b1 = myBit_array[16];
                                                    var b2 = myBit_array[17];
                                                    nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                }
                                                else
                                                {
                                                    if (i == 9)
                                                    {
                                                        var b1 = myBit_array[18];
                                                        var b2 = myBit_array[19];
                                                        nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                    }
                                                    else
                                                    {
                                                        if (i == 10)
                                                        {
                                                            var b1 = myBit_array[20];
                                                            var b2 = myBit_array[21];
                                                            nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                        }
                                                        else
                                                        {
                                                            if (i == 11)
                                                            {
                                                                var b1 = myBit_array[22];
                                                                var b2 = myBit_array[23];
                                                                nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                            }
                                                            else
                                                            {
                                                                if (i == 12)
                                                                {
                                                                    var b1 = myBit_array[24];
                                                                    var b2 = myBit_array[25];
                                                                    nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                }
                                                                else
                                                                {
                                                                    if (i == 13)
                                                                    {
                                                                        var b1 = myBit_array[26];
                                                                        var b2 = myBit_array[27];
                                                                        nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                    }
                                                                    else
                                                                    {
                                                                        if (i == 14)
                                                                        {
                                                                            var b1 = myBit_array[28];
                                                                            var b2 = myBit_array[29];
                                                                            nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                        }
                                                                        else
                                                                        {
                                                                            if (i == 15)
                                                                            {
                                                                                var b1 = myBit_array[30];
                                                                                var b2 = myBit_array[31];
                                                                                nr_Vehic = Conversions.ToInteger(L.BitToInt(b1, b2));
                                                                            }
                                                                            else
                                                                            {
                                                                                nr_Vehic = 0d;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Math.Round followed by a checked int conversion; it throws OverflowException if
                // the sum leaves int range.
                totalVehicles = checked((int)Math.Round(unchecked(totalVehicles + nr_Vehic)));
                i = checked(i + 1);
                if (i > 15)
                    break;
            }

            return totalVehicles;
        }

        /// <summary>
        /// Returns Line up to its first space, trimmed, or the whole trimmed line when it has no
        /// space; an empty line gives "". Example: for "ABC DEF", FirstSpace returns 4, Mid takes
        /// "ABC " and Trim gives "ABC".
        /// </summary>
        private string FirstWord(string Line)
        {
            var word = "";
            var a = FirstSpace(Line);
            if (a >= 0)
            {
                word = Strings.Trim(Strings.Mid(Line, 1, a));
            }

            return word;
        }

        /// <summary>
        /// Returns the 1-based position of the first space, or Line.Length when there is none, and
        /// -1 for an empty string. Example: "AB CD" stops at a = 3, while "ABCD" stops at a = 4
        /// because the loop also ends at the last character. A string whose only space is its last
        /// character also returns Line.Length.
        /// </summary>
        public int FirstSpace(string Line)
        {
            int FirstSpace;
            if (Operators.CompareString(Line, "", false) == 0)
            {
                FirstSpace = checked((int)Math.Round(-1.0));
            }
            else
            {
                var loopto = Line.Length;
                var a = 1;
                // The loop body is empty; all the work happens in the condition, which reads one
                // character per step through Strings.Mid.
                for (;
                     Operators.CompareString(Conversions.ToString(Conversions.ToChar(Strings.Mid(Line, a, 1))), " ", false) != 0 && a != loopto;
                     a = checked(a + 1))
                {
                }

                FirstSpace = a;
            }

            return FirstSpace;
        }

        /// <summary>
        /// SaveFile and intFileVer are set before LoadTE runs. CreateAirDef runs last and reads
        /// UnitTable, TeamTable and classTableEntries, so those tables must be current when it
        /// starts.
        /// </summary>
        private void OpenFile(string fName)
        {
            SaveFile = fName;
            intFileVer = GetFileVersion(fName);
            LoadTE();
            CreateAirDef();
        }

        /// <summary>
        /// Rebuilds AirDefList with one slot per TeamTable entry, clearing every slot's PPT array
        /// before refilling. A unit is listed under its owner team only when its class has
        /// classInfo_ values 3, 6, 1 and 1 at indices 0 to 3 and the owner is below
        /// AirDefList.Length; all other units are skipped.
        /// </summary>
        public void CreateAirDef()
        {
            string VehName = "";
            Array.Resize(ref AirDefList, TeamTable.Length);
            var loopto = checked(AirDefList.Length - 1);
            for (var i = 0; i <= loopto; i = checked(i + 1))
            {
                AirDefList[i].PPT = null;
            }  

            var loop_to = checked(UnitTable.Length - 1);
            for (var i = 0; i <= loop_to; i = checked(i + 1))
            {
                // entityType - 100 is the class table index. An out-of-range index is appended to
                // VehName as text, and the unit is not examined further.
                var CT = checked(UnitTable[i].entityType - 100);
                if (CT < 0 | CT >= classTableEntries.Length)
                {
                    VehName = VehName + Conversions.ToString(CT) + ", ";
                }
                else
                {
                    int domain = classTableEntries[CT].vuClassData.classInfo_[0];
                    var eClass = classTableEntries[CT].vuClassData.classInfo_[1];
                    var type = classTableEntries[CT].vuClassData.classInfo_[2];
                    var subType = classTableEntries[CT].vuClassData.classInfo_[3];
                    var Team = UnitTable[i].owner;
                    var dataType = (int)classTableEntries[CT].dataType;
                    // The vehicle name comes through a chain: the class's dataType indexes
                    // UnitDataEntries, whose VehicleType[0] is a class index, and that class's
                    // dataType indexes VehicleDataEntries. If any step is out of range, the chain
                    // yields -1 and the name becomes "Error".
                    var DataType = dataType >= 0 & dataType < UnitDataEntries.Length ? UnitDataEntries[dataType].VehicleType[0] : -1;
                    var vehicleDataNr = DataType >= 0 & DataType < classTableEntries.Length ? (int)classTableEntries[DataType].dataType : -1;

                    string VName1;
                    if (vehicleDataNr >= 0 & vehicleDataNr < VehicleDataEntries.Length)
                        VName1 = L.FixName(new string(VehicleDataEntries[vehicleDataNr].Name));
                    else
                        VName1 = "Error";
                    // The non-short-circuit & evaluates every comparison; the Team bound is what
                    // keeps the AirDefList index below valid.
                    if ((domain == 3) & (eClass == 6) & (type == 1) & (subType == 1) & Team < AirDefList.Length)
                    {
                        int iTmp;
                        if (AirDefList[Team].PPT == null)
                            iTmp = 0;
                        else
                            iTmp = AirDefList[Team].PPT.Length;
                        // PPT grows by one per qualifying unit; a null PPT counts as length 0, so
                        // the first unit lands in slot 0.
                        Array.Resize(ref AirDefList[Team].PPT, checked(iTmp + 1));
                        AirDefList[Team].PPT[iTmp].CampId = UnitTable[i].campId;
                        AirDefList[Team].PPT[iTmp].Name = VName1;
                        AirDefList[Team].PPT[iTmp].SamOrAAA = UnitIsSamOrAaa(CT);
                        AirDefList[Team].PPT[iTmp].Code = GetSAMCode(VName1);
                        AirDefList[Team].PPT[iTmp].FalconRNG = (float)GetSAMRng(VName1);
                        // X and Y are swapped here: FalconX comes from the unit's y and FalconY
                        // from its x. Adding 0.5 before scaling by L.FEET_PER_KM offsets by half a
                        // unit, so y = 10 gives 10.5 times that constant.
                        AirDefList[Team].PPT[iTmp].FalconX = (UnitTable[i].y + 0.5f) * L.FEET_PER_KM;
                        AirDefList[Team].PPT[iTmp].FalconY = (UnitTable[i].x + 0.5f) * L.FEET_PER_KM;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a vehicle name to a range. An exact, case-sensitive match in VehToPPT gives a PPT
        /// name, and the first PPT entry whose Name contains that name, ignoring case, supplies
        /// Range. An empty vehicle name gives 0, as does a name with no VehToPPT or PPT match.
        /// </summary>
        private double GetSAMRng(string VehName)
        {
            double GetSAMRng;
            if (Operators.CompareString(VehName, "", false) == 0)
            {
                GetSAMRng = 0.0;
            }
            else
            {
                var VId = "";
                var loopto = checked(VehToPPT.Length - 1);
                for (var v = 0; v <= loopto; v = checked(v + 1))
                {
                    if (Operators.CompareString(VehToPPT[v].VehName, VehName, false) == 0)
                    {
                        // The first matching mapping wins; later duplicates in VehToPPT are never
                        // read.
                        VId = VehToPPT[v].PptName;
                        break;
                    }
                }

                var loopto1 = checked(PPT.Length - 1);
                double rng = 0d;
                for (var p = 0; p <= loopto1; p = checked(p + 1))
                {
                    // The empty-VId check matters because VB InStr with an empty search string
                    // returns the start position, which would match the very first PPT entry.
                    if (Operators.CompareString(VId, "", false) != 0 && Strings.InStr(Strings.LCase(PPT[p].Name), Strings.LCase(VId)) != 0)
                    {
                        rng = PPT[p].Range;
                        break;
                    }
                }

                // When the mapped name is exactly "Search" and no PPT range was found, the fixed
                // value 151905.0 replaces 0.
                if (Operators.CompareString(VId, "Search", false) == 0 & rng == 0.0)
                {
                    rng = 151905.0;
                }

                GetSAMRng = rng;
            }

            return GetSAMRng;
        }

        /// <summary>
        /// Uses the same VehToPPT and PPT lookup as GetSAMRng but returns the matching PPT Code,
        /// even when that code is empty. No match gives "", except a "Search" mapping with no PPT
        /// match, which gives "S". An empty VehName is not special-cased; it matches only a
        /// VehToPPT entry whose VehName is also empty.
        /// </summary>
        private string GetSAMCode(string VehName)
        {
            var fCode = "";
            var VId = "";
            var loopto = checked(VehToPPT.Length - 1);
            for (var v = 0; v <= loopto; v = checked(v + 1))
            {
                if (Operators.CompareString(VehToPPT[v].VehName, VehName, false) == 0)
                {
                    VId = VehToPPT[v].PptName;
                    break;
                }
            }

            var loopto1 = checked(PPT.Length - 1);
            for (var p = 0; p <= loopto1; p = checked(p + 1))
            {
                if (Operators.CompareString(VId, "", false) != 0 && Strings.InStr(Strings.LCase(PPT[p].Name), Strings.LCase(VId)) != 0)
                {
                    return PPT[p].Code;
                }
            }

            if (Operators.CompareString(VId, "Search", false) == 0 & Operators.CompareString(fCode, "", false) == 0)
            {
                fCode = "S";
            }

            return fCode;
        }

        /// <summary>
        /// Resolves the unit class's dataType into UnitDataEntries and takes VehicleType[0] as the
        /// vehicle's class index. Returns 0 when that chain cannot be resolved, 2 when the vehicle
        /// class has classInfo_[2] == 1 or classInfo_[3] == 1, and 1 otherwise. CT itself is not
        /// range-checked, so callers must pass a valid class index; CreateAirDef calls this only
        /// after its own bounds check.
        /// </summary>
        public int UnitIsSamOrAaa(int CT)
        {
            var isSam = false;
            var isAaa = false;
            var VehEntry = (int)classTableEntries[CT].dataType;
            int VehCT;
            if (VehEntry >= 0 & VehEntry < UnitDataEntries.Length)
            {
                VehCT = UnitDataEntries[VehEntry].VehicleType[0];
            }
            else
            {
                VehCT = -1;
            }

            int UnitIsSamOrAaa;
            if (VehCT >= 0 & VehCT < classTableEntries.Length) // Tjek om entry er gyldig
            {
                if (classTableEntries[VehCT].vuClassData.classInfo_[2] == 1)
                {
                    isSam = true; // Den er sam
                }
                else if (classTableEntries[VehCT].vuClassData.classInfo_[3] == 1 |
                         classTableEntries[VehCT].vuClassData.classInfo_[3] == 1 |
                         classTableEntries[VehCT].vuClassData.classInfo_[3] == 1)
                {
                    isAaa = true; // Den er m.aa.
                }

                if (isSam | isAaa)
                {
                    UnitIsSamOrAaa = 2;
                }
                else
                {
                    UnitIsSamOrAaa = 1;
                }
            }
            else
            {
                UnitIsSamOrAaa = 0;
            }

            return UnitIsSamOrAaa;
        }

        /// <summary>
        /// Reads the whole file into memory and parses its directory. The first four bytes hold the
        /// directory offset, and the directory begins with a four-byte file count. Each entry is a
        /// length byte, that many name bytes decoded with Encoding.Default, a four-byte offset and
        /// a four-byte size, all read with BitConverter. Example: a name of length 8 makes an entry
        /// 1 + 8 + 4 + 4 = 17 bytes long. A missing file changes nothing.
        /// </summary>
        private void ReadFile(string mFile)
        {
            if (File.Exists(mFile))
            {
                var fi = new FileInfo(mFile);
                long numBytes = fi.Length;
                // numBytes - 1 + 1 goes through a double and equals numBytes; the checked
                // conversion throws for files larger than int range.
                var fBytes = new byte[checked((int)Math.Round(unchecked(numBytes - 1L) + 1d))];

                try
                {
                    using (var fStream = new FileStream(mFile, FileMode.Open))
                    {
                        fStream.Seek(0L, SeekOrigin.Begin);
                        fStream.Read(fBytes, 0, fBytes.Length);
                        fStream.Close();
                        fStream.Dispose();
                    }
                }
                catch (Exception)
                {
                    // On any open or read failure a message box is shown, and DirectorOffset and
                    // EmbeddedFileInfoTabel keep their previous contents.
                    MessageBox.Show("Unable to open file: " + mFile, "Error");
                    return;
                }

                DirectorOffset = BitConverter.ToUInt32(fBytes, 0);
                numEmbeddedFiles = checked((int)((long)BitConverter.ToUInt32(fBytes, checked((int)DirectorOffset))));
                // At most 12 entries are parsed, whatever count the file declares.
                numEmbeddedFiles = (int)Math.Round(Math.Min(numEmbeddedFiles, 12.0));
                // The directory entries start right after the four-byte count, hence
                // DirectorOffset + 4; the addition goes through decimal before the int conversion.
                var offset = Convert.ToInt32(DirectorOffset + 4m);

                Array.Resize(ref EmbeddedFileInfoTabel, numEmbeddedFiles);
                var loopto = checked(numEmbeddedFiles - 1);
                for (var i = 0; i <= loopto; i = checked(i + 1))
                {
                    // An entry whose start lies at or beyond the end of the buffer keeps default
                    // values.
                    if (offset < fBytes.Length)
                    {
                        var len = Buffer.GetByte(fBytes, offset);
                        offset = checked(offset + 1);
                        EmbeddedFileInfoTabel[i].fileName = Encoding.Default.GetString(fBytes, offset, len);
                        EmbeddedFileInfoTabel[i].Ext = Path.GetExtension(EmbeddedFileInfoTabel[i].fileName);
                        offset = checked(offset + len);
                        EmbeddedFileInfoTabel[i].FileOffset = BitConverter.ToUInt32(fBytes, offset);
                        offset = checked(offset + 4);
                        EmbeddedFileInfoTabel[i].FileSizeBytes = BitConverter.ToUInt32(fBytes, offset);
                        offset = checked(offset + 4);
                    }
                }
            }
        }

        /// <summary>
        /// A linear search returning the first ObjData index with the given CampId, or -1. With
        /// duplicate CampIds, only the first can ever be found.
        /// </summary>
        public int GetObjDataNr(int CampId)
        {
            var GetObjDataNr = -1;
            var loopto = checked(ObjData.Length - 1);
            for (var i = 0; i <= loopto; i = checked(i + 1))
            {
                if (ObjData[i].CampId == CampId)
                {
                    GetObjDataNr = i;
                    break;
                }
            }

            return GetObjDataNr;
        }

        /// <summary>
        /// Without CampObjData.XML in campaigndir, ObjData becomes empty. Otherwise it gets one
        /// entry per ObjectiveTable row, holding that row's CampId and -1 in the four position and
        /// heading fields, and values from the XML then overwrite those. A CampObj start element's
        /// CampId attribute selects the target entry, and the Heading and Position elements after
        /// it fill that entry.
        /// </summary>
        public void LoadCampObjData()
        {
            var fName = campaigndir + @"\CampObjData.XML";
            if (!File.Exists(fName))
            {
                Array.Resize(ref ObjData, 0);
            }
            else
            {
                Array.Resize(ref ObjData, ObjectiveTable.Length);

                // Først samle default data
                var loopto = checked(ObjectiveTable.Length - 1);
                for (var i = 0; i <= loopto; i = checked(i + 1))
                {
                    ObjData[i].CampId = ObjectiveTable[i].campId;
                    ObjData[i].PositionX = -1d;
                    ObjData[i].PositionY = -1d;
                    ObjData[i].PositionZ = -1f;
                    ObjData[i].Heading = -1f;
                }

                using (var reader = XmlReader.Create(fName))
                {
                    // ObjNr starts at 0, so value elements seen before the first CampObj go to
                    // entry 0. An unknown CampId yields -1, and the bounds checks then skip its
                    // values until the next CampObj.
                    var ObjNr = 0;
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            if (Operators.CompareString(reader.Name, "CampObj", false) == 0)
                            {
                                // The attribute is parsed as a double and rounded, so "12.0"
                                // selects CampId 12.
                                int Id = (int)Math.Round(Conversions.ToDouble(reader["CampId"]));
                                ObjNr = GetObjDataNr(Id);
                                if (ObjNr >= 0 & ObjNr < ObjData.Length)
                                {
                                    ObjData[ObjNr].CampId = Id;
                                }
                            }
                        }

                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string Elm = reader.Name;
                            // Read moves onto the element's content. A value is used only if it
                            // contains no newline, so an element that wraps child elements reads
                            // as empty.
                            reader.Read();
                            string ElmTxt;
                            if (!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine))
                                ElmTxt = reader.Value;
                            else
                                ElmTxt = "";
                            // Text that is not numeric leaves the field at its -1 default.
                            if (Operators.CompareString(Elm, "Heading", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length)
                                ObjData[ObjNr].Heading = Conversions.ToSingle(ElmTxt);
                            // PositionX from the file is stored into PositionY, and PositionY into
                            // PositionX.
                            if (Operators.CompareString(Elm, "PositionX", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length)
                                ObjData[ObjNr].PositionY = Conversions.ToDouble(ElmTxt);
                            if (Operators.CompareString(Elm, "PositionY", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length)
                                ObjData[ObjNr].PositionX = Conversions.ToDouble(ElmTxt);
                            if (Operators.CompareString(Elm, "PositionZ", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length)
                                ObjData[ObjNr].PositionZ = Conversions.ToSingle(ElmTxt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like LoadCampObjData, but the defaults come from each objective: its CampName,
        /// simPostion x, y and z, simHeaing, and, when the class index is in range, the class
        /// dataType as OcdIndex. The XML can then override CampName, OcdIndex, Heading and the
        /// positions. A value of -1 in the file is ignored, so the default is kept. Any exception
        /// while reading is swallowed, and whatever was set before it stays.
        /// </summary>
        public void LoadCampObjDataXml()
        {
            var fName = campaigndir + @"\CampObjData.XML";
            if (!File.Exists(fName))
            {
                Array.Resize(ref ObjData, 0);
            }
            else
            {
                Array.Resize(ref ObjData, ObjectiveTable.Length);

                // Først samle default data
                var loopto = checked(ObjectiveTable.Length - 1);
                for (var i = 0; i <= loopto; i = checked(i + 1))
                {
                    ObjData[i].CampId = ObjectiveTable[i].campId;
                    ObjData[i].CampName = new string(ObjectiveTable[i].CampName);
                    ObjData[i].PositionX = ObjectiveTable[i].simPostion.x;
                    ObjData[i].PositionY = ObjectiveTable[i].simPostion.y;
                    ObjData[i].PositionZ = (float)ObjectiveTable[i].simPostion.z;
                    ObjData[i].Heading = ObjectiveTable[i].simHeaing;
                    // OcdIndex is set only when entityType - 100 is above 0 and inside
                    // classTableEntries; otherwise it keeps its default value.
                    var OcdD = checked(ObjectiveTable[i].entityType - 100);
                    if (OcdD > 0 & OcdD < classTableEntries.Length)
                    {
                        var OcdI = (int)classTableEntries[OcdD].dataType;
                        if (OcdI <= ObjectDataEntries.Length)
                            ObjData[i].OcdIndex = OcdI;
                    }
                }

                try
                {
                    using (var reader = XmlReader.Create(fName))
                    {
                        var ObjNr = 0;
                        while (reader.Read())
                        {
                            if (reader.IsStartElement())
                            {
                                if (Operators.CompareString(reader.Name, "CampObj", false) == 0)
                                {
                                    int Id = (int)Math.Round(Conversions.ToDouble(reader["CampId"]));
                                    ObjNr = GetObjDataNr(Id);
                                    if (ObjNr >= 0 & ObjNr < ObjData.Length)
                                    {
                                        ObjData[ObjNr].CampId = Id;
                                    }
                                }
                            }

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string Elm = reader.Name;
                                reader.Read();
                                string ElmTxt;
                                if (!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine))
                                    ElmTxt = reader.Value;
                                else
                                    ElmTxt = "";
                                // CampName is taken even when the text is empty, which replaces
                                // the default name with "".
                                if (Operators.CompareString(Elm, "CampName", false) == 0 && ObjNr >= 0 & ObjNr < ObjData.Length)
                                    ObjData[ObjNr].CampName = ElmTxt;
                                if (Operators.CompareString(Elm, "OcdIndex", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length)
                                    ObjData[ObjNr].OcdIndex = (int)Math.Round(Conversions.ToDouble(ElmTxt));
                                if (Operators.CompareString(Elm, "Heading", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length && Conversions.ToDouble(ElmTxt) != -1d)
                                    ObjData[ObjNr].Heading = Conversions.ToSingle(ElmTxt);
                                // As in LoadCampObjData, the file's PositionX goes into PositionY
                                // and its PositionY into PositionX.
                                if (Operators.CompareString(Elm, "PositionX", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length && Conversions.ToDouble(ElmTxt) != -1d)
                                    ObjData[ObjNr].PositionY = Conversions.ToDouble(ElmTxt);
                                if (Operators.CompareString(Elm, "PositionY", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length && Conversions.ToDouble(ElmTxt) != -1d)
                                    ObjData[ObjNr].PositionX = Conversions.ToDouble(ElmTxt);
                                if (Operators.CompareString(Elm, "PositionZ", false) == 0 && Information.IsNumeric(ElmTxt) && ObjNr >= 0 & ObjNr < ObjData.Length && Conversions.ToDouble(ElmTxt) != -1d)
                                    ObjData[ObjNr].PositionZ = Conversions.ToSingle(ElmTxt);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Parses a whitespace-separated list into TePlanes, starting from an empty array. An empty
        /// fName falls back to "teplanes.lst" appended directly to campaigndir. Tabs become spaces
        /// and each line is trimmed. A line that SH.IsComment accepts becomes the current Title,
        /// with / and \ removed, and that Title is the Name of every data line after it. A missing
        /// file or any read error shows a warning instead.
        /// </summary>
        private void ReadTePlanes(string fName)
        {
            if (Operators.CompareString(fName, "", false) == 0)
            {
                fName = campaigndir + "teplanes.lst";
            }

            if (File.Exists(fName))
            {
                try
                {
                    using var fss = new FileStream(fName, FileMode.Open);
                    var sr = new StreamReader(fss);
                    var vbTab = Conversions.ToChar(Constants.vbTab);
                    var vbSpace = Conversions.ToChar(" ");
                    var sa = Array.Empty<string>();
                    var Title = "";
                    // TePlanes is emptied inside the try, so a file that fails part-way keeps only
                    // the entries read so far.
                    Array.Resize(ref TePlanes, 0);
                    while (!sr.EndOfStream)
                    {
                        var txt = sr.ReadLine();
                        txt = txt.Replace(vbTab, vbSpace);
                        txt = Strings.Trim(txt);
                        if (Operators.CompareString(txt, "", false) == 0)
                            continue; // Springer "Tomme" linjer over
                        if (SH.IsComment(txt))
                        {
                            Title = txt.Replace("/", "");
                            Title = Title.Replace(@"\", "");
                            Title = Strings.Trim(Title);
                            continue;
                        }

                        Array.Resize(ref TePlanes, checked(TePlanes.Length + 1));
                        // Splitting on single spaces leaves empty strings between repeated spaces;
                        // those are dropped so sa holds only tokens, e.g. "1  2 3" becomes 1, 2,
                        // 3.
                        var Arr = Strings.Split(txt, " ");
                        Array.Resize(ref sa, 0);
                        var loopto = checked(Arr.Length - 1);
                        for (var i = 0; i <= loopto; i = checked(i + 1))
                        {
                            if (Operators.CompareString(Arr[i], "", false) != 0)
                            {
                                Array.Resize(ref sa, checked(sa.Length + 1));
                                sa[checked(sa.Length - 1)] = Arr[i];
                            }
                        }

                        // Fields are filled only when the line has at least seven tokens. Extra
                        // tokens are ignored, and a non-numeric token leaves its field at the
                        // default.
                        if (sa.Length <= 6)
                            continue;
                        TePlanes[checked(TePlanes.Length - 1)].Name = Title;
                        if (Information.IsNumeric(sa[0]))
                            TePlanes[checked(TePlanes.Length - 1)].Type = Conversions.ToInteger(sa[0]);
                        if (Information.IsNumeric(sa[1]))
                            TePlanes[checked(TePlanes.Length - 1)].SubType = Conversions.ToInteger(sa[1]);
                        if (Information.IsNumeric(sa[2]))
                            TePlanes[checked(TePlanes.Length - 1)].Specific = Conversions.ToInteger(sa[2]);
                        if (Information.IsNumeric(sa[3]))
                            TePlanes[checked(TePlanes.Length - 1)].UnitSubType = Conversions.ToInteger(sa[3]);
                        if (Information.IsNumeric(sa[4]))
                            TePlanes[checked(TePlanes.Length - 1)].ID = Conversions.ToInteger(sa[4]);
                        if (Information.IsNumeric(sa[5]))
                            TePlanes[checked(TePlanes.Length - 1)].text = Conversions.ToInteger(sa[5]);
                        if (Information.IsNumeric(sa[6]))
                            TePlanes[checked(TePlanes.Length - 1)].UnitIcon = Conversions.ToInteger(sa[6]);
                    }

                    fss.Close();
                    fss.Dispose();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error loading file: " + fName, "Warning");
                }
            }
            else
                MessageBox.Show("Could not find file: " + fName, "Warning");
        }

        /// <summary>
        /// Rebuilds TextIds from main\textids.id under artdir, with forward slashes turned into
        /// backslashes. Each non-empty line that SH.IsComment rejects gives one entry: the text
        /// before the first space is Name, and the trimmed remainder becomes Id if it is numeric. A
        /// missing file leaves TextIds empty.
        /// </summary>
        private void ReadTextIds()
        {
            Array.Resize(ref TextIds, 0);
            var fName = artdir + "main" + @"\" + "textids.id";
            fName = fName.Replace("/", @"\");
            if (File.Exists(fName))
            {
                var fss = new FileStream(fName, FileMode.Open, FileAccess.Read);
                var sr = new StreamReader(fss);
                var vbTab = Conversions.ToChar(Constants.vbTab);
                var vbSpace = Conversions.ToChar(" ");
                while (!sr.EndOfStream)
                {
                    var txt = sr.ReadLine();
                    txt = txt.Replace(vbTab, vbSpace);
                    txt = txt.Replace("\t", " ");
                    txt = Strings.Trim(txt);
                    if (Operators.CompareString(txt, "", false) != 0 && !SH.IsComment(txt))
                    {
                        // Example: "ABC 12" gives P = 3, Name "ABC", and Mid from position 5
                        // yields "12". A line with no space gets P = Length, so the whole line is
                        // the Name and Id stays 0.
                        int P = txt.IndexOf(" ");
                        if (P < 0)
                            P = txt.Length;
                        Array.Resize(ref TextIds, checked(TextIds.Length + 1));
                        TextIds[checked(TextIds.Length - 1)].Name = Strings.Mid(txt, 1, P);
                        txt = Strings.Mid(txt, checked(P + 2), txt.Length);
                        var txt1 = Strings.Trim(txt);
                        if (Information.IsNumeric(txt1))
                        {
                            TextIds[checked(TextIds.Length - 1)].Id = Conversions.ToInteger(txt1);
                        }
                    }
                }

                sr.Close();
                fss.Close();
            }
        }
    }
}
