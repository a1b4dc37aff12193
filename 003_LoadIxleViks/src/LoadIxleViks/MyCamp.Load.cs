/*
 * Loads a mission file into the class's tables, then adds optional placement data for each
 * objective and answers SAM range lookups. LoadTE drives the load: it clears old data, reads the
 * file and its version, and runs the section readers in a fixed order. It marks the mission as
 * loaded only at the end. LoadCampObjData pairs each objective with position and heading values
 * from an XML file in the campaign directory, and keeps -1 wherever the file gives nothing.
 * GetSAMRng links two configuration tables, going from vehicle name to PPT name to range.
 */
using BMSLocation;
using BMSUtils;
using BMSUtils.BMSUtils.Resources;
using BMSUtils.BMSUtils.Terrain;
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
    public partial class MyCamp
    {

        /// <summary>
        /// Finds the range in two steps. The first VehToPPT entry whose VehName equals the argument
        /// exactly gives a PPT name. Then the first PPT entry whose name contains that PPT name,
        /// ignoring case, gives the Range. A null or empty name, or a vehicle with no mapping,
        /// returns 0.
        /// </summary>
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
                    // InStr returns a 1-based position, or 0 when there is no match. Lowercasing
                    // both sides means "hawk" matches an entry named "Hawk_Long". The empty-text
                    // check is needed because InStr reports a match for an empty search string,
                    // which would match every entry.
                    if (text != "" && Strings.InStr(Strings.LCase(PPT[j].Name), Strings.LCase(text), CompareMethod.Binary) != 0)
                    {
                        result2 = (double)PPT[j].Range;
                        break;
                    }
                }
                // A PPT name of exactly "Search" that found no range gets a fixed fallback range
                // instead of 0.
                if ((text == "Search") & result2 == 0.0)
                {
                    result2 = 151905.0;
                }
                result = result2;
            }
            return result;
        }
        #region ReadCampObjData

        /// <summary>
        /// ObjectiveTable must already be filled, because ObjData is sized from it. Each entry
        /// starts with its objective's campId, and -1 for position and heading marks values the XML
        /// does not supply. When the file is missing, ObjData becomes an empty array.
        /// </summary>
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
                    // ObjDataNr keeps its value across reads, so child elements such as Heading
                    // apply to the most recent CampObj. The index from GetObjDataNr is used only
                    // when it falls inside ObjData; otherwise that CampObj's children are ignored.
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
                            // After each element, one extra Read moves to its text. A value
                            // containing a newline, such as the whitespace inside a container
                            // element, is treated as empty, and an empty value fails IsNumeric, so
                            // nothing is written.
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

        /// <summary>
        /// Only .tac, .trn and .cam files load. The extension is lowercased and stripped of spaces
        /// first, so "Mission.CAM" qualifies. Any other extension leaves only the freshly cleared
        /// state.
        /// </summary>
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
                // The flag stays false until every reader below has run, so a cancelled load, or
                // one that throws, never reports a loaded mission.
                blnMissionLoaded = false;
                ReadFile(SaveFile);
                try
                {
                    // If the version cannot be read, a fixed default version is used and loading
                    // continues.
                    intFileVer = GetFileVersion(SaveFile);
                }
                catch (Exception)
                {
                    intFileVer = 73;
                }
                SortFiles();
                // This must follow the steps that fill ObjectiveTable, because it sizes ObjData
                // from that table.
                LoadCampObjData();
                if (CancelLoad)
                {
                    // A cancelled load is cleared again so no partly read data remains.
                    ClearMissionData();
                    ConversionMode = false;
                }
                else
                {
                    ReadTePlanes("");
                    ReadTeUnits("");
                    if (!IsAF)
                    {
                        // Valid planes are read only when IsAF is false.
                        ReadValidPlanes("");
                    }

                    ReadThr();
                    ReadTextIds();
                    ReadUnitIrc();
                    ReadPatchList();

                    ReadOffMapAb();
                    // The skin file keeps the mission's path and name and takes the .skn
                    // extension, so a.cam gives a.skn.
                    SkinFile = Path.ChangeExtension(SaveFile, "skn");
                    ReadMissionSqTex(SkinFile);
                    CheckForDoubleCampId(true);
                    // Force/deny links are emptied on every load.
                    Array.Resize<ForceDenyLink>(ref arrForceDenyLink, 0);
                    ReadImageIds();

                    blnMissionLoaded = true;
                    if ((Conversions.ToDouble(MinorPart) >= 34.0) & (Build >= 16200))
                    {
                    }

                    // More than 50 units selects SetSquadron, otherwise SetAllUnits is used. For
                    // example, 51 units takes the first branch and exactly 50 takes the second.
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
    }
}
