/*
 * Loads and saves a table of simulator weapon records, either as a packed binary file or as an XML
 * file with one SWD element per record. LoadSWD picks the file and format by falling back from the
 * requested XML path to the falcon4.swd binary beside it, then to the same two names in the
 * default directory. Through the ref ReadXml flag it reports which format it read, so SaveSWD can
 * write the same format back. The binary path pairs ReadSimWpnTable with WriteFalconSWD and
 * WriteSWD, which share one 52-byte record layout behind a 2-byte count. The XML path pairs
 * ReadXmlSWD with WriteXmlSWD, which share element names, and ReadXmlSWDx and ReadXmlSWD_Single
 * parse those same names into a growing array or a single record.
 */
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;

namespace BMSUtils
{
    /// <summary>
    /// The class has no fields, so every method works only on its arguments and the files they
    /// name, and one instance can serve any number of tables.
    /// </summary>
    public class SimWeaponTable
    {
        /// <summary>
        /// Returns null when none of the candidate files exists. ReadXml is an in/out flag: it is
        /// cleared only when an XML request was met from a binary file, so the caller can hand it
        /// to SaveSWD unchanged and get the format that was actually loaded.
        /// </summary>
        public F4Structs.SimWeaponDataType[] LoadSWD(string DefaultDir, string fName, ref bool ReadXml)
        {
            // The culture change makes decimal strings such as 0.125 parse with a '.' separator in
            // the XML readers called below. It stays on the calling thread after this method
            // returns.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            F4Structs.SimWeaponDataType[] result = null;

            if (ReadXml)
            {
                if (File.Exists(fName))
                {
                    result = ReadXmlSWD(fName);
                }
                else
                {
                    // .bin対応
                    fName = Strings.LCase(fName);
                    // Lowercasing first lets the replace match the name in any case. For example,
                    // C:\Data\FALCON4_SWD.XML becomes c:\data\falcon4.swd. A path without that
                    // file name passes through unchanged, and the existence check below then fails
                    // again.
                    fName = fName.Replace("falcon4_swd.xml", "falcon4.swd");
                    if (File.Exists(fName))
                    {
                        result = ReadSimWpnTable(fName);
                        // Tells the caller the table came from the binary format, so a later
                        // SaveSWD with the same flag writes binary back instead of creating an XML
                        // file.
                        ReadXml = false;
                    }
                    else
                    {
                        // DefaultDir is joined by plain concatenation, so it must end with a path
                        // separator for this to name a file inside it.
                        fName = DefaultDir + "falcon4_swd.xml";

                        if (File.Exists(fName))
                        {
                            result = ReadXmlSWD(fName);
                        }
                        else
                        {
                            // .bin対応
                            fName = Strings.LCase(fName);
                            // This is the last candidate. If it is missing too, result stays null.
                            fName = fName.Replace("falcon4_swd.xml", "falcon4.swd");
                            if (File.Exists(fName))
                            {
                                result = ReadSimWpnTable(fName);
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (File.Exists(fName))
                {
                    result = ReadSimWpnTable(fName);
                }
                else
                {
                    // A binary request never falls back to XML, and ReadXml stays false on this
                    // branch whether or not a file is found.
                    fName = DefaultDir + "falcon4.swd";

                    if (File.Exists(fName))
                    {
                        result = ReadSimWpnTable(fName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null table or when the binary file can't be opened or written.
        /// WriteXmlSWD and WriteFalconSWD run outside the try, so exceptions they raise reach the
        /// caller.
        /// </summary>
        public bool SaveSWD(F4Structs.SimWeaponDataType[] SimWeaponDataEntries, string fName, ref bool ReadXml)
        {
            bool success = false;

            if (Information.IsNothing(SimWeaponDataEntries))
            {
                return false;
            }

            if (ReadXml)
            {
                success = WriteXmlSWD(SimWeaponDataEntries, fName);
            }
            else
            {
                byte[] mybyte = new byte[1];
                mybyte = WriteFalconSWD(SimWeaponDataEntries);
                try
                {
                    // FileMode.Create truncates an existing file, so saving a shorter table leaves
                    // no stale records after the new data.
                    using (var f = new FileStream(fName, FileMode.Create))
                    {
                        f.Write(mybyte, 0, mybyte.Length);
                        f.Close();
                        success = true;
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Returns a copy whose mnemonic is a fresh array of the same length, so editing the copy's
        /// characters doesn't change src. The other fields are values and copy by assignment.
        /// src.mnemonic must not be null, because Count() throws on it.
        /// </summary>
        public F4Structs.SimWeaponDataType CopySimWeaponDataType(ref F4Structs.SimWeaponDataType src)
        {
            F4Structs.SimWeaponDataType CopySimWeaponDataType = default;

            CopySimWeaponDataType.area = src.area;
            CopySimWeaponDataType.cd = src.cd;
            CopySimWeaponDataType.dataIdx = src.dataIdx;
            CopySimWeaponDataType.domain = src.domain;
            CopySimWeaponDataType.flags = src.flags;
            CopySimWeaponDataType.mnemonic = new char[src.mnemonic.Count() - 1 + 1];
            Array.Copy(src.mnemonic, CopySimWeaponDataType.mnemonic, src.mnemonic.Length);
            CopySimWeaponDataType.weaponClass = src.weaponClass;
            CopySimWeaponDataType.weaponType = src.weaponType;
            CopySimWeaponDataType.weight = src.weight;
            CopySimWeaponDataType.xEjection = src.xEjection;
            CopySimWeaponDataType.yEjection = src.yEjection;
            CopySimWeaponDataType.zEjection = src.zEjection;
            return CopySimWeaponDataType;
        }

        /// <summary>
        /// Reads the binary table: a 16-bit record count, then that many 52-byte records in the
        /// field order below. Each record holds seven 4-byte values, 8 mnemonic bytes and four
        /// 4-byte ints, all decoded in the machine's byte order by BitConverter. Record i starts at
        /// byte 2 + 52*i, so 3 records need 158 bytes. Returns null for a missing file. A file
        /// shorter than its count claims makes BitConverter throw.
        /// </summary>
        public F4Structs.SimWeaponDataType[] ReadSimWpnTable(string SimWpnTableFilePath)
        {
            F4Structs.SimWeaponDataType[] ReadSimWpnTable;

            if (!File.Exists(SimWpnTableFilePath))
            {
                ReadSimWpnTable = null;
            }
            else
            {
                // ファイルパスを指定し、SimWeaponTappleを読み込む
                var f = new FileStream(SimWpnTableFilePath, FileMode.Open, FileAccess.Read);
                byte[] mybyte = new byte[checked((int)f.Length + 1)];
                f.Read(mybyte, 0, (int)f.Length);
                f.Close();

                // 最初の2バイトはレコード数
                int bytind = 0;
                short max;

                // A count of 0 yields an empty array. The count is a signed short, so at most
                // 32767 records can be described.
                max = BitConverter.ToInt16(mybyte, bytind);
                bytind = checked(bytind + 2);

                F4Structs.SimWeaponDataType[] ary = new F4Structs.SimWeaponDataType[max - 1 + 1];
                int loopTo = checked(max - 1);

                for (int i = 0; i <= loopTo; i = checked(i + 1))
                {
                    F4Structs.SimWeaponDataType tempStruct = default;

                    tempStruct.flags = BitConverter.ToInt32(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.cd = BitConverter.ToSingle(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.weight = BitConverter.ToSingle(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.area = BitConverter.ToSingle(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.xEjection = BitConverter.ToSingle(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.yEjection = BitConverter.ToSingle(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.zEjection = BitConverter.ToSingle(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    Array.Resize(ref tempStruct.mnemonic, 8);
                    // The 8 bytes are decoded with the platform's default encoding and kept as
                    // they are, including NUL padding. The mnemonic can therefore carry trailing
                    // '\0' characters, which WriteXmlSWD later strips.
                    tempStruct.mnemonic = Conversions.ToCharArrayRankOne(Encoding.Default.GetString(mybyte, bytind, 8));
                    bytind = checked(bytind + 8);
                    tempStruct.weaponClass = BitConverter.ToInt32(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.domain = BitConverter.ToInt32(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.weaponType = BitConverter.ToInt32(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    tempStruct.dataIdx = BitConverter.ToInt32(mybyte, bytind);
                    bytind = checked(bytind + 4);
                    // tempStruct is declared inside the loop, so every record starts from default
                    // values and no field carries over from the previous one.
                    ary[i] = tempStruct;
                }

                ReadSimWpnTable = ary;
            }

            return ReadSimWpnTable;
        }

        /// <summary>
        /// Builds the whole binary file in memory: the 2-byte count, then one 52-byte WriteSWD
        /// block per record, growing the array by each block. For example, 2 records give 2 + 2*52
        /// = 106 bytes, and an empty table gives just the two count bytes.
        /// </summary>
        public byte[] WriteFalconSWD(F4Structs.SimWeaponDataType[] SWD)
        {
            byte[] ary = new byte[1];
            int bytIdx = 0;

            // GetBytes yields four bytes of the int length, and only the first two are copied. On
            // a little-endian machine these are the low half, matching the 16-bit count
            // ReadSimWpnTable reads. The table must hold no more than 32767 records to read back
            // as written.
            Array tempByte = BitConverter.GetBytes(SWD.Length);
            Array.Resize(ref ary, 2);
            Array.Copy(tempByte, 0, ary, bytIdx, 2);

            // The next record block starts at offset 2, directly after the count.
            bytIdx = checked(bytIdx + 2);
            int loopTo = checked(unchecked(SWD.Length - 1));

            for (int i = 0; i <= loopTo; i = checked(i + 1))
            {
                var tempAry = WriteSWD(SWD[i]);
                Array.Resize(ref ary, checked(unchecked(ary.Length) + unchecked(tempAry.Length)));
                Array.Copy(tempAry, 0, ary, bytIdx, tempAry.Length);
                bytIdx = checked(bytIdx + unchecked(tempAry.Length));
            }

            return ary;
        }

        /// <summary>
        /// Serialises one record in exactly the order and widths ReadSimWpnTable reads: flags, cd,
        /// weight, area, the three ejection values, 8 mnemonic bytes, weaponClass, domain,
        /// weaponType and dataIdx, 52 bytes in all. Each field first grows the array by its width,
        /// then copies its bytes at bytIdx.
        /// </summary>
        public byte[] WriteSWD(F4Structs.SimWeaponDataType SWD)
        {
            byte[] ary = new byte[1];
            int bytIdx = 0;
            Array tempByte = BitConverter.GetBytes(SWD.flags);
            // ary starts with one byte. Resizing it to 4 here, rather than adding 4, keeps flags
            // at offset 0 with no stray leading byte.
            Array.Resize(ref ary, 4);
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.cd);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.weight);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.area);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.xEjection);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.yEjection);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.zEjection);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);

            // mnemonic()
            Array.Resize(ref SWD.mnemonic, 8);
            // SWD is a struct copy, so the resize above replaces only this copy's mnemonic
            // reference and leaves the caller's array alone. It pads short names with '\0' and
            // cuts long ones to 8 characters. A null mnemonic becomes eight zero bytes.
            int i = 0;

            do
            {
                Array.Resize(ref ary, checked(unchecked(ary.Length) + 1));
                // Each char becomes one byte by its code value. Convert.ToByte throws
                // OverflowException for codes above 255, so mnemonic characters must stay in that
                // range.
                ary[bytIdx] = Convert.ToByte(SWD.mnemonic[i]);
                bytIdx = checked(bytIdx + 1);
                i = checked(i + 1);
            }
            while (!(i > 7));

            // The four int fields follow the mnemonic at offsets 36, 40, 44 and 48, closing the
            // record at 52 bytes.
            tempByte = BitConverter.GetBytes(SWD.weaponClass);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.domain);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.weaponType);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            tempByte = BitConverter.GetBytes(SWD.dataIdx);
            Array.Resize(ref ary, checked(unchecked(ary.Length) + 4));
            Array.Copy(tempByte, 0, ary, bytIdx, 4);
            bytIdx = checked(bytIdx + 4);
            return ary;
        }

        /// <summary>
        /// Streams the XML and builds one record per SWD start element, in document order. The Num
        /// attribute is ignored, so a record's index comes only from its position. Returns null for
        /// a missing file and an empty array when no SWD element appears.
        /// </summary>
        public F4Structs.SimWeaponDataType[] ReadXmlSWD(string SimWpnTableFilePath)
        {
            if (!File.Exists(SimWpnTableFilePath))
            {
                return null;
            }

            var lst = new List<F4Structs.SimWeaponDataType>();
            int num = 0;

            using (var reader = XmlReader.Create(SimWpnTableFilePath))
            {
                // tempStruct collects the record being read. It is added to lst only when the next
                // SWD opens or the document ends, and num tracks whether any record has started
                // yet.
                var tempStruct = new F4Structs.SimWeaponDataType();

                while (reader.Read())
                {
                    // IsStartElement moves past whitespace to the next content node, so
                    // indentation between elements doesn't stop the name checks below.
                    if (reader.IsStartElement())
                    {
                        string eleName = reader.Name;

                        if (eleName == "SWD")
                        {
                            // Field elements found before the first SWD fill the initial
                            // tempStruct. That struct is dropped here, because num is still 0 when
                            // the first SWD opens.
                            if (num > 0)
                                lst.Add(tempStruct);

                            tempStruct = new F4Structs.SimWeaponDataType();
                            num++;
                        }
                        else if (reader.NodeType == XmlNodeType.Element)
                        {
                            // Steps to the element's first child. For <Weight>12.5</Weight> that
                            // child is the text 12.5. An empty element, or one whose first child
                            // isn't text, gives null and leaves the field at its default.
                            reader.Read();
                            string tempVal = (reader.NodeType == XmlNodeType.Text) ? reader.Value.Trim() : null;

                            if (eleName == "WpnName" && tempVal != null)
                            {
                                // Names longer than 8 characters are cut to their first 8. Shorter
                                // ones keep their length and are only padded later, by WriteSWD.
                                tempStruct.mnemonic = tempVal.Length <= 8
                                    ? tempVal.ToCharArray()
                                    : tempVal.Substring(0, 8).ToCharArray();
                            }
                            else if (Versioned.IsNumeric(tempVal))
                            {
                                // Non-numeric values and null fail IsNumeric and are skipped, so a
                                // bad number leaves that field at 0 instead of throwing. Unknown
                                // element names fall through the switch. Parsing goes through the
                                // VB conversion helpers, after LoadSWD has fixed the thread
                                // culture.
                                switch (eleName)
                                {
                                    case "Flags": tempStruct.flags = Conversions.ToInteger(tempVal); break;
                                    case "Drag": tempStruct.cd = Conversions.ToSingle(tempVal); break;
                                    case "Weight": tempStruct.weight = Conversions.ToSingle(tempVal); break;
                                    case "Area": tempStruct.area = Conversions.ToSingle(tempVal); break;
                                    case "EjectX": tempStruct.xEjection = Conversions.ToSingle(tempVal); break;
                                    case "EjectY": tempStruct.yEjection = Conversions.ToSingle(tempVal); break;
                                    case "EjectZ": tempStruct.zEjection = Conversions.ToSingle(tempVal); break;
                                    case "WpnClass": tempStruct.weaponClass = Conversions.ToInteger(tempVal); break;
                                    case "Domain": tempStruct.domain = Conversions.ToInteger(tempVal); break;
                                    case "WpnType": tempStruct.weaponType = Conversions.ToInteger(tempVal); break;
                                    case "WpnDatIdx": tempStruct.dataIdx = Conversions.ToInteger(tempVal); break;
                                }
                            }
                        }
                    }
                }

                // 最後の要素を追加
                if (num > 0)
                    lst.Add(tempStruct);
            }

            return lst.ToArray();
        }



        /// <summary>
        /// Parses the same element names as ReadXmlSWD, but grows an array by one slot per SWD
        /// element and writes each field straight into the last slot. Values aren't trimmed. A
        /// field element placed before any SWD would index slot -1 and throw. Returns null for a
        /// missing file.
        /// </summary>
        public F4Structs.SimWeaponDataType[] ReadXmlSWDx(string SimWpnTableFilePath)
        {
            F4Structs.SimWeaponDataType[] ReadXmlSWD;

            if (!File.Exists(SimWpnTableFilePath))
            {
                ReadXmlSWD = null;
            }
            else
            {
                var ary = new F4Structs.SimWeaponDataType[0];

                using (var reader = XmlReader.Create(SimWpnTableFilePath))
                {
                    int cnt = 0;

                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            // The root SWDRecords is passed over, and only an SWD element opens a
                            // new slot.
                            if (Operators.CompareString(reader.Name, "SWDRecords", false) != 0)
                            {
                                if (Operators.CompareString(reader.Name, "SWD", false) == 0)
                                {
                                    cnt = checked(cnt + 1);
                                    Array.Resize(ref ary, cnt);
                                }
                            }
                        }

                        // This block also runs for SWDRecords and SWD themselves. Neither matches
                        // a field name, but the Read below still moves the reader one node on.
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string elmName = reader.Name;

                            reader.Read();
                            string reading;

                            // An empty value, or one holding Environment.NewLine, becomes the
                            // empty string. That string fails IsNumeric, so the element leaves its
                            // field unset.
                            if (!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine))
                            {
                                reading = reader.Value;
                            }
                            else
                                reading = "";

                            if (Operators.CompareString(elmName, "Flags", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].flags = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "Drag", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].cd = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "Weight", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].weight = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "Area", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].area = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "EjectX", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].xEjection = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "EjectY", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].yEjection = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "EjectZ", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].zEjection = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "WpnName", false) == 0)
                            {
                                // WpnName keeps at most the first 8 characters through
                                // Mid(reading, 1, 8), the same limit ReadXmlSWD applies.
                                if (reading.Length <= 8)
                                {
                                    ary[checked(cnt - 1)].mnemonic = Conversions.ToCharArrayRankOne(reading);
                                }
                                else
                                {
                                    ary[checked(cnt - 1)].mnemonic = Conversions.ToCharArrayRankOne(Strings.Mid(reading, 1, 8));
                                }
                            }

                            if (Operators.CompareString(elmName, "WpnClass", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].weaponClass = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "Domain", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].domain = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "WpnType", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].weaponType = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "WpnDatIdx", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    ary[checked(cnt - 1)].dataIdx = Conversions.ToInteger(reading);
                            }
                        }
                    }
                }

                ReadXmlSWD = ary;
            }

            return ReadXmlSWD;
        }

        /// <summary>
        /// Reads one record from an XML file. Every recognised element anywhere in the file
        /// overwrites the same struct, so in a file with several SWD elements the last value of
        /// each field wins. A missing file yields a default record rather than null, since the
        /// result is a struct.
        /// </summary>
        public F4Structs.SimWeaponDataType ReadXmlSWD_Single(string SimWpnFilePath)
        {
            F4Structs.SimWeaponDataType ReadXmlSWD_Single;

            if (!File.Exists(SimWpnFilePath))
            {
                ReadXmlSWD_Single = new F4Structs.SimWeaponDataType();
            }
            else
            {
                var struct_SWD = new F4Structs.SimWeaponDataType();

                using (var reader = XmlReader.Create(SimWpnFilePath))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string elmName = reader.Name;

                            reader.Read();
                            string reading;

                            // Same value rule as ReadXmlSWDx: an empty value or one holding a
                            // newline becomes the empty string and leaves numeric fields unset.
                            if (!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine))
                            {
                                reading = reader.Value;
                            }
                            else
                                reading = "";

                            if (Operators.CompareString(elmName, "Flags", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.flags = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "Drag", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.cd = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "Weight", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.weight = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "Area", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.area = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "EjectX", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.xEjection = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "EjectY", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.yEjection = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "EjectZ", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.zEjection = Conversions.ToSingle(reading);
                            }

                            if (Operators.CompareString(elmName, "WpnName", false) == 0)
                            {
                                if (reading.Length <= 8)
                                {
                                    struct_SWD.mnemonic = Conversions.ToCharArrayRankOne(reading);
                                }
                                else
                                {
                                    struct_SWD.mnemonic = Conversions.ToCharArrayRankOne(Strings.Mid(reading, 1, 8));
                                }
                            }

                            if (Operators.CompareString(elmName, "WpnClass", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.weaponClass = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "Domain", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.domain = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "WpnType", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.weaponType = Conversions.ToInteger(reading);
                            }

                            if (Operators.CompareString(elmName, "WpnDatIdx", false) == 0)
                            {
                                if (Versioned.IsNumeric(reading))
                                    struct_SWD.dataIdx = Conversions.ToInteger(reading);
                            }
                        }
                    }
                }

                ReadXmlSWD_Single = struct_SWD;
            }

            return ReadXmlSWD_Single;
        }


        /// <summary>
        /// Writes the table as indented XML to a temporary file beside fName, then replaces fName
        /// with it. fName is touched only after the whole document is written, so an exception
        /// while writing leaves fName as it was. Returns false only for a null table.
        /// </summary>
        public bool WriteXmlSWD(F4Structs.SimWeaponDataType[] SimWeaponDataEntries, string fName)
        {
            bool WriteXmlSWD;

            if (SimWeaponDataEntries is null)
            {
                WriteXmlSWD = false;
            }
            else
            {
                // For example, fName C:\data\falcon4_swd.xml gives C:\data\falcon4_swd_Temp.xml.
                // The separator is a literal backslash.
                string xmlPath = Path.GetDirectoryName(fName) + @"\" + Path.GetFileNameWithoutExtension(fName) + "_Temp.xml";

                File.Delete(xmlPath); // a temp file an earlier save left is not reused
                if (!File.Exists(xmlPath))
                {
                    var writerSetting = new XmlWriterSettings() { Indent = true, IndentChars = "    " };
                    using var writer = XmlWriter.Create(xmlPath, writerSetting);
                    // An en-US format without user overrides fixes '.' as the decimal separator,
                    // whatever the machine's regional settings are.
                    var fmt = new CultureInfo("en-US", false).NumberFormat;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("SWDRecords");
                    int loopTo = checked(unchecked(SimWeaponDataEntries.Length) - 1);

                    for (int i = 0; i <= loopTo; i = checked(i + 1))
                    {
                        // NUL padding from the binary format becomes spaces and is trimmed, so
                        // AIM9 followed by four NULs is written as AIM9. A null mnemonic gives an
                        // empty string here.
                        string rstrMnemonic = new string(SimWeaponDataEntries[i].mnemonic);
                        rstrMnemonic = rstrMnemonic.Replace('\0', ' ');
                        rstrMnemonic = Strings.Trim(rstrMnemonic);

                        // CompareString treats null as the empty string, so this catches a blank
                        // name and writes a single space instead of an empty element.
                        if (Operators.CompareString(rstrMnemonic, null, false) == 0)
                        {
                            rstrMnemonic = " ";
                        }

                        writer.WriteStartElement("SWD");
                        // Num records the array index, but the readers in this class ignore it and
                        // rely on element order.
                        writer.WriteAttributeString("Num", Conversions.ToString(i));
                        writer.WriteElementString("Flags", SimWeaponDataEntries[i].flags.ToString());
                        // Rounds to 3 decimals, half away from zero, before formatting with F and
                        // 3 digits. For example, 0.0625 becomes 62.5, rounds to 63 and is written
                        // as 0.063, while 1.5 is written as 1.500. The same steps repeat below for
                        // each float field.
                        fmt.NumberDecimalDigits = 3;
                        double th = Math.Pow(10.0d, fmt.NumberDecimalDigits);
                        double vv = SimWeaponDataEntries[i].cd;
                        vv *= th;
                        vv = Math.Round(vv, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("Drag", (vv / th).ToString("F", fmt));
                        fmt.NumberDecimalDigits = 3;
                        th = Math.Pow(10.0d, fmt.NumberDecimalDigits);
                        vv = SimWeaponDataEntries[i].weight;
                        vv *= th;
                        vv = Math.Round(vv, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("Weight", (vv / th).ToString("F", fmt));
                        fmt.NumberDecimalDigits = 3;
                        th = Math.Pow(10.0d, fmt.NumberDecimalDigits);
                        vv = SimWeaponDataEntries[i].area;
                        vv *= th;
                        vv = Math.Round(vv, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("Area", (vv / th).ToString("F", fmt));
                        fmt.NumberDecimalDigits = 3;
                        th = Math.Pow(10.0d, fmt.NumberDecimalDigits);
                        vv = SimWeaponDataEntries[i].xEjection;
                        vv *= th;
                        vv = Math.Round(vv, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("EjectX", (vv / th).ToString("F", fmt));
                        fmt.NumberDecimalDigits = 3;
                        th = Math.Pow(10.0d, fmt.NumberDecimalDigits);
                        vv = SimWeaponDataEntries[i].yEjection;
                        vv *= th;
                        vv = Math.Round(vv, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("EjectY", (vv / th).ToString("F", fmt));
                        fmt.NumberDecimalDigits = 3;
                        th = Math.Pow(10.0d, fmt.NumberDecimalDigits);
                        vv = SimWeaponDataEntries[i].zEjection;
                        vv *= th;
                        vv = Math.Round(vv, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("EjectZ", (vv / th).ToString("F", fmt));
                        writer.WriteElementString("WpnName", rstrMnemonic);
                        // Integer fields are written with plain ToString, which the XML readers
                        // accept back through IsNumeric.
                        writer.WriteElementString("WpnClass", SimWeaponDataEntries[i].weaponClass.ToString());
                        writer.WriteElementString("Domain", SimWeaponDataEntries[i].domain.ToString());
                        writer.WriteElementString("WpnType", SimWeaponDataEntries[i].weaponType.ToString());
                        writer.WriteElementString("WpnDatIdx", SimWeaponDataEntries[i].dataIdx.ToString());
                        writer.WriteEndElement();
                    }

                    writer.WriteEndDocument();
                    // Close is needed here rather than left to the using declaration. The
                    // declaration disposes only at the end of this block, after the AppendText
                    // below, and AppendText needs the file released.
                    writer.Close();

                    // Appends a line break after the closing tag, so the file ends with a newline.
                    using (var fileWrite = File.AppendText(xmlPath))
                    {
                        fileWrite.WriteLine("");
                    }
                }

                // File.Copy without its overwrite argument throws when the target exists, so an
                // existing fName is deleted first.
                if (File.Exists(fName))
                {
                    File.Delete(fName);
                }

                File.Copy(xmlPath, fName);

                // The temporary file is removed once copied, leaving only fName on disk.
                if (File.Exists(xmlPath))
                {
                    File.Delete(xmlPath);
                }

                WriteXmlSWD = true;
            }

            return WriteXmlSWD;
        }
    }
}
