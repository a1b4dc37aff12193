/*
 * Loads and saves tables of weapon-list records, each a name plus parallel arrays of weapon IDs
 * and quantities, in two formats: a packed binary .wld file and an indented XML file. LoadWLD and
 * SaveWLD are the entry points; they pick the format from the ReadXml flag and hand off to
 * ReadWLDTable or ReadXmlWLD, and to WriteFalconWLD or WriteXmlWLD. The binary writer builds each
 * record with WriteWLD, so its byte layout mirrors what ReadWLDTable parses. Every reader and
 * writer sizes the ID and quantity arrays from the slot count held by the shared CampLib instance,
 * so files only round-trip while that count stays the same.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static System.BitConverter;
using static System.Convert;
using static System.Threading.Thread;
using static BMSUtils.F4Structs;

namespace BMSUtils
{
    public class WeaponListData
    {
        /// <summary>
        /// Supplies MAX_WEAPONS_IN_LIST, the number of weapon slots per record that every reader
        /// and writer below loops over.
        /// </summary>
        private CampLib L;
        public WeaponListData()
        {
            L = new CampLib();
        }
        /// <summary>
        /// Returns null when no candidate file exists. ReadXml is passed by ref because it is
        /// switched to false whenever a binary .wld was loaded in place of the requested XML, so
        /// the caller can save back in the same format.
        /// </summary>
        public WeaponListDataType[] LoadWLD(string DefaultDir, string fName, ref bool ReadXml)
        {
            // Fixing the thread culture to en-US with a '.' separator keeps the numeric checks and
            // conversions in the XML readers culture-independent; it stays in force on this thread
            // after the method returns.
            CurrentThread.CurrentCulture = new CultureInfo("en-US");
            CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            WeaponListDataType[] WLDData = null;
            if (ReadXml)
            {
                if (File.Exists(fName))
                {
                    WLDData = ReadXmlWLD(fName);
                }
                else
                {
                    // Fallback 1: the same path with the XML name swapped for falcon4.wld; the
                    // path is lowercased first so the Replace matches regardless of the caller's
                    // casing.
                    fName = (fName.ToLower());
                    fName = fName.Replace("falcon4_wld.xml", "falcon4.wld");
                    if (File.Exists(fName))
                    {
                        WLDData = ReadWLDTable(fName);
                        ReadXml = false;
                    }
                    else
                    {
                        // Fallback 2: DefaultDir is concatenated without a separator, so it must
                        // already end with one.
                        fName = DefaultDir + "falcon4_wld.xml";
                        if (File.Exists(fName))
                        {
                            WLDData = ReadXmlWLD(fName);
                        }
                        else
                        {
                            fName = (fName.ToLower());
                            fName = fName.Replace("falcon4_wld.xml", "falcon4.wld");
                            if (File.Exists(fName))
                            {
                                WLDData = ReadWLDTable(fName);
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (File.Exists(fName))  // fName sent is .wld file....
                {
                    WLDData = ReadWLDTable(fName);
                }
                else
                {
                    fName = DefaultDir + "falcon4.wld";   // fName not found, use DefaultDir + falcon4.wld...if that exists, use it!
                    if (File.Exists(fName))
                    {
                        WLDData = ReadWLDTable(fName);
                    }
                }
            }
            return WLDData;
        }
        public bool SaveWLD(WeaponListDataType[] WeaponListDataTable, string fName, ref bool ReadXml)
        {
            // fName requested, write that file in .xml or .wld format
            bool retval = false;
            // A null table is rejected before any file is touched.
            if (WeaponListDataTable is null)
            {
                return false;
            }
            if (ReadXml)
            {
                // Exceptions from the XML branch are not caught here and reach the caller; only
                // the binary branch turns a failure into false.
                retval = WriteXmlWLD(WeaponListDataTable, fName);
            }
            else
            {
                var WLDData = new byte[1];
                WLDData = WriteFalconWLD(WeaponListDataTable);
                try
                {
                    // FileMode.Create overwrites an existing file of that name.
                    using (var fs = new FileStream(fName, FileMode.Create))
                    {
                        fs.Write(WLDData, 0, WLDData.Length);
                        fs.Close();
                        retval = true;
                    }
                }
                catch (Exception)
                {
                    retval = false;
                }
            }
            return retval;
        }

        /// <summary>
        /// Copy a WLD record to a new structure...
        /// </summary>
        public WeaponListDataType CopyWeaponListDataType(ref WeaponListDataType src)
        {
            // build new destination type..
            var dst = new WeaponListDataType()
            {
                Name = new char[src.Name.Count()],
                Quantity = new byte[src.Quantity.Count()],
                WeaponID = new short[src.WeaponID.Count()]
            };
            Array.Copy(src.Name, dst.Name, src.Name.Length);
            Array.Copy(src.Quantity, dst.Quantity, src.Quantity.Length);
            Array.Copy(src.WeaponID, dst.WeaponID, src.WeaponID.Length);
            return dst;
        }
        public WeaponListDataType[] ReadWLDTable(string WLDTableFilePath)
        {
            // read WLDData bytes from falcon4.wld..
            if (!File.Exists(WLDTableFilePath)) { return null; }
            var WLDData_File = new FileStream(WLDTableFilePath, FileMode.Open, FileAccess.Read);
            // Binary layout: a 2-byte record count, then per record 16 name bytes,
            // MAX_WEAPONS_IN_LIST 16-bit IDs and MAX_WEAPONS_IN_LIST quantity bytes, all in
            // machine byte order. If the slot count were 4, each record would be 16 + 8 + 4 = 28
            // bytes and a 3-record file 2 + 84 = 86 bytes.
            var WLDArray = new byte[(int)(WLDData_File.Length + 1)];
            WLDData_File.Read(WLDArray, 0, (int)WLDData_File.Length);
            WLDData_File.Close();

            int src_idx = 0;
            // A file shorter than the count promises makes the reads below throw; a negative count
            // makes the array allocation throw.
            var WLD_Count = ToInt16(WLDArray, src_idx);
            src_idx += 2;
            WeaponListDataType[] WLDRecords = new WeaponListDataType[WLD_Count];
            WeaponListDataType newWLD;
            for (var i = 0; i <= (WLD_Count - 1); i++)
            {
                newWLD = new WeaponListDataType();
                Array.Resize(ref newWLD.Name, 16);
                // The name bytes are decoded with the platform default encoding, so the char array
                // can be shorter than 16 when bytes form multibyte sequences.
                newWLD.Name = Conversions.ToCharArrayRankOne((Encoding.Default).GetString(WLDArray, src_idx, 16));
                src_idx += 16;
                Array.Resize(ref newWLD.WeaponID, L.MAX_WEAPONS_IN_LIST);
                for (var ndx = 0; ndx <= (L.MAX_WEAPONS_IN_LIST - 1); ndx++)
                {
                    newWLD.WeaponID[ndx] = ToInt16(WLDArray, src_idx);
                    src_idx += 2;
                }
                Array.Resize(ref newWLD.Quantity, L.MAX_WEAPONS_IN_LIST);
                for (var ndx = 0; ndx <= (L.MAX_WEAPONS_IN_LIST - 1); ndx++)
                {
                    newWLD.Quantity[ndx] = WLDArray[src_idx++];
                }
                WLDRecords[i] = newWLD;
            }
            return WLDRecords;
        }

        public byte[] WriteFalconWLD(WeaponListDataType[] WLD)
        {
            // convert WLD to bytes....
            var WLDData = new byte[1];
            int src_idx = 0;
            // GetBytes gives 4 bytes for the int length and only the first 2 are kept; in
            // little-endian order that is the low 16 bits, so counts above 65535 wrap.
            Array pWLD = GetBytes(WLD.Length);
            Array.Resize(ref WLDData, 2);
            Array.Copy(pWLD, 0, WLDData, src_idx, 2);
            src_idx += 2;
            for (var i = 0; i <= (WLD.Length - 1); i++)
            {
                var WLDRecord = WriteWLD(WLD[i]);
                // The buffer grows by one record per pass, ending at 2 + count * record size,
                // matching what ReadWLDTable expects.
                Array.Resize(ref WLDData, WLDData.Length + WLDRecord.Length);
                Array.Copy(WLDRecord, 0, WLDData, src_idx, WLDRecord.Length);
                src_idx += WLDRecord.Length;
            }
            return WLDData;
        }
        public byte[] WriteWLD(WeaponListDataType WLD)
        {
            // convert WLD record to bytes....
            var WLDR = new byte[1];
            int src_idx = 0;
            Array.Resize(ref WLDR, 0);
            // Resizing pads a short name with '\0' or cuts a long one, so exactly 16 name bytes
            // are always emitted.
            Array.Resize(ref WLD.Name, 16);
            for (int i = 0; i <= (WLD.Name.Length - 1); i++)
            {
                Array.Resize(ref WLDR, WLDR.Length + 1);
                // Convert.ToByte throws OverflowException for any name char above 255.
                WLDR[src_idx] = ToByte(WLD.Name[i]);
                src_idx += 1;
            }
            // WeaponID and Quantity must each hold at least MAX_WEAPONS_IN_LIST entries, or the
            // indexing here and below throws.
            for (var ndx = 0; ndx <= (L.MAX_WEAPONS_IN_LIST - 1); ndx++)
            {
                Array pWLD = GetBytes(WLD.WeaponID[ndx]);
                Array.Resize(ref WLDR, WLDR.Length + 2);
                Array.Copy(pWLD, 0, WLDR, src_idx, 2);
                src_idx += 2;
            }
            for (var ndx = 0; ndx <= (L.MAX_WEAPONS_IN_LIST - 1); ndx++)
            {
                Array.Resize(ref WLDR, WLDR.Length + 1);
                WLDR[src_idx] = WLD.Quantity[ndx];
                src_idx += 1;
            }
            return WLDR;
        }
        public WeaponListDataType[] ReadXmlWLD(string WLDTableFilePath)
        {
            if (!File.Exists(WLDTableFilePath)) { return null; }
            int WLDCount = 0;
            // Starts empty; a file with no WLD elements yields a zero-length array rather than
            // null.
            WeaponListDataType[] WLDTables = new WeaponListDataType[WLDCount - 1 + 1];
            using (var oXmlReader = XmlReader.Create(WLDTableFilePath))
            {
                while (oXmlReader.Read())
                {
                    if (oXmlReader.IsStartElement())
                    {
                        if (oXmlReader.Name != "WLDRecords")
                        {
                            if (oXmlReader.Name == "WLD")
                            {
                                WLDCount += 1;
                                // Each WLD start tag appends one record and sizes its slot arrays;
                                // every Name, WpnIdx_ and WpnCount_ element that follows is
                                // written into that last record.
                                Array.Resize(ref WLDTables, WLDCount);
                                Array.Resize(ref WLDTables[WLDCount - 1].WeaponID, L.MAX_WEAPONS_IN_LIST);
                                Array.Resize(ref WLDTables[WLDCount - 1].Quantity, L.MAX_WEAPONS_IN_LIST);
                            }
                        }
                    }
                    if (oXmlReader.NodeType == XmlNodeType.Element)
                    {
                        string NodeName = oXmlReader.Name;
                        // Advances to the node after the start tag, which for a value element is
                        // its text; indentation whitespace after container tags contains a newline
                        // and is read as an empty value.
                        oXmlReader.Read();
                        var NodeValue = string.IsNullOrEmpty(oXmlReader.Value) || oXmlReader.Value.Contains(Environment.NewLine) ? "" : oXmlReader.Value;
                        if (NodeName == "Name")
                        {
                            var chrArray = Strings.Trim(NodeValue);
                            // The trimmed name is cut to 16 chars to fit the binary name field.
                            if (chrArray.Length <= 16)
                            {
                                WLDTables[WLDCount - 1].Name = chrArray.ToCharArray();
                            }
                            else
                            {
                                WLDTables[WLDCount - 1].Name = chrArray.Substring(0, 16).ToCharArray();
                            }
                        }
                        // The slot number is taken from the element name, e.g. WpnIdx_3 sets
                        // WeaponID[3]; slots with no element stay 0, which matches WriteXmlWLD
                        // omitting zero values, and names beyond the last slot are ignored.
                        for (var i = 0; i <= (L.MAX_WEAPONS_IN_LIST - 1); i++)
                        {
                            if (NodeName == "WpnIdx_" + i)
                            {
                                // Non-numeric text leaves the slot unchanged instead of throwing.
                                if (Information.IsNumeric(NodeValue))
                                {
                                    WLDTables[WLDCount - 1].WeaponID[i] = Conversions.ToShort(NodeValue);
                                }
                            }
                        }
                        for (var i = 0; i <= (L.MAX_WEAPONS_IN_LIST - 1); i++)
                        {
                            if (NodeName == "WpnCount_" + i)
                            {
                                if (Information.IsNumeric(NodeValue))
                                {
                                    // Converting to byte throws for numbers outside 0 to 255.
                                    WLDTables[WLDCount - 1].Quantity[i] = Conversions.ToByte(NodeValue);
                                }
                            }
                        }
                    }
                }
            }
            return WLDTables;
        }

        public WeaponListDataType ReadXmlWLD_Single(string WLDFilePath)
        {
            // A missing file returns the default record, whose arrays are null.
            if (!File.Exists(WLDFilePath)) { return default; }
            WeaponListDataType WLDRec = new WeaponListDataType();
            WLDRec.WeaponID = null;
            WLDRec.Quantity = null;

            using (var oXmlReader = XmlReader.Create(WLDFilePath))
            {
                while (oXmlReader.Read())
                {
                    if (oXmlReader.IsStartElement())
                    {
                        if (oXmlReader.Name != "WLDRecords")
                        {
                            if (oXmlReader.Name == "WLD")
                            {
                                // Array.Resize keeps existing contents, so if the file holds
                                // several WLD elements their values merge into this one record,
                                // later values replacing earlier ones for the same slot and name.
                                Array.Resize(ref WLDRec.WeaponID, L.MAX_WEAPONS_IN_LIST);
                                Array.Resize(ref WLDRec.Quantity, L.MAX_WEAPONS_IN_LIST);
                            }
                        }
                    }
                    if (oXmlReader.NodeType == XmlNodeType.Element)
                    {
                        string NodeName = oXmlReader.Name;
                        oXmlReader.Read();
                        var NodeValue = string.IsNullOrEmpty(oXmlReader.Value) || oXmlReader.Value.Contains(Environment.NewLine) ? "" : oXmlReader.Value;
                        if (NodeName == "Name")
                        {
                            var chrArray = Strings.Trim(NodeValue);
                            if (chrArray.Length <= 16)
                            {
                                WLDRec.Name = chrArray.ToCharArray();
                            }
                            else
                            {
                                WLDRec.Name = chrArray.Substring(0, 16).ToCharArray();
                            }
                        }
                        for (var i = 0; i <= (L.MAX_WEAPONS_IN_LIST - 1); i++)
                        {
                            if (NodeName == "WpnIdx_" + i)
                            {
                                if (Information.IsNumeric(NodeValue))
                                {
                                    WLDRec.WeaponID[i] = Conversions.ToShort(NodeValue);
                                }
                            }
                        }
                        for (var i = 0; i <= (L.MAX_WEAPONS_IN_LIST - 1); i++)
                        {
                            if (NodeName == "WpnCount_" + i)
                            {
                                if (Information.IsNumeric(NodeValue))
                                {
                                    WLDRec.Quantity[i] = Conversions.ToByte(NodeValue);
                                }
                            }
                        }
                    }
                }
            }
            return WLDRec;
        }
        public bool WriteXmlWLD(WeaponListDataType[] WeaponListDataTable, string fName)
        {
            if (WeaponListDataTable == null) { return false; } //nothing to convert to XML
            // convert falcon4.WLD object into .xml file
            var fTempWLD = Path.GetDirectoryName(fName) + @"\" + Path.GetFileNameWithoutExtension(fName) + "_Temp.xml";
            File.Delete(fTempWLD); // a temp file an earlier save left is not reused
            if (!File.Exists(fTempWLD))
            {
                var xmlSettings = new XmlWriterSettings()
                {
                    Indent = true,
                    IndentChars = ("    ")
                };
                using XmlWriter oXmlWriter = XmlWriter.Create(fTempWLD, (xmlSettings));
                oXmlWriter.WriteStartDocument();
                oXmlWriter.WriteStartElement("WLDRecords");
                for (var j = 0; j <= (WeaponListDataTable.Length - 1); j++)
                {
                    // Padding nulls from the fixed 16-char name become spaces and are trimmed off;
                    // an empty name is written as one space, which the readers trim back to empty.
                    string WLDName = new string(WeaponListDataTable[j].Name).Replace('\0', ' ');
                    WLDName = Strings.Trim(WLDName);
                    if (string.IsNullOrEmpty(WLDName)) { WLDName = " "; } // nothing 
                    oXmlWriter.WriteStartElement("WLD");
                    // Num records the record's position in the table; the readers do not use it
                    // and rely on element order.
                    oXmlWriter.WriteAttributeString("Num", j.ToString());
                    oXmlWriter.WriteElementString("Name", WLDName);
                    for (var i = 0; i <= (L.MAX_WEAPONS_IN_LIST - 1); i++)
                    {
                        // Zero IDs and zero counts are omitted to keep the file short; the readers
                        // leave missing slots at 0, so the values round-trip.
                        if (WeaponListDataTable[j].WeaponID[i] != 0)
                        {
                            oXmlWriter.WriteElementString("WpnIdx_" + i.ToString(), WeaponListDataTable[j].WeaponID[i].ToString());
                        }
                    }
                    for (var i = 0; i <= (L.MAX_WEAPONS_IN_LIST - 1); i++)
                    {
                        if (WeaponListDataTable[j].Quantity[i] != 0)
                        {
                            oXmlWriter.WriteElementString("WpnCount_" + i.ToString(), WeaponListDataTable[j].Quantity[i].ToString());
                        }
                    }
                    oXmlWriter.WriteEndElement();
                }
                oXmlWriter.WriteEndDocument();
                // Closing explicitly releases the file before AppendText reopens it; the using
                // declaration alone would only dispose at the end of the block.
                oXmlWriter.Close();
                using (var objWriter = File.AppendText(fTempWLD))
                {
                    objWriter.WriteLine("");
                }
            }
            // The target is replaced only after the temp file is fully written, then the temp copy
            // is removed; any IO exception along the way reaches the caller rather than returning
            // false.
            if (File.Exists(fName)) { File.Delete(fName); }
            File.Copy(fTempWLD, fName);
            if (File.Exists(fTempWLD)) { File.Delete(fTempWLD); }
            return true;
        }
    }

}
