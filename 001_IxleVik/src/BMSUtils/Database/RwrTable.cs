/*
 * Loads and saves a table of RWR records in two formats: a packed binary file in the machine's
 * byte order and an indented XML file. LoadRWD picks the format from the ReadXml flag. It falls
 * back through the requested path, a sibling file of the other format and files in DefaultDir. It
 * clears ReadXml whenever it ends up reading binary, so a caller that passes the same flag to
 * SaveRWD writes back in the format actually read. The binary path runs through ReadRwrTable,
 * WriteFalconRWD and WriteRWD, with a 2-byte count, 22 bytes per record and angles in radians. The
 * XML path runs through ReadXmlRWD and WriteXmlRWD, with angles in degrees rounded to one decimal;
 * record names exist only in XML.
 */
using static BMSUtils.F4Structs;
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace BMSUtils
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments and the file system, apart from
    /// the thread culture that LoadRWD sets.
    /// </summary>
    public class RwrTable
    {
        /// <summary>
        /// Returns null when none of the candidate files exists. ReadXml is an in/out flag: it is
        /// set to false whenever a binary file is read and otherwise left as passed. DefaultDir is
        /// joined to the file name by plain concatenation, so it must end with a path separator.
        /// </summary>
        public RwrDataType[] LoadRWD(string DefaultDir, string fName, ref bool ReadXml)
        {
            // This setting stays on the calling thread after the method returns. The VB number
            // parsing in ReadXmlRWD uses the current culture, so it then reads "." as the decimal
            // point.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";

            RwrDataType[] rRwrTable = null;

            if (ReadXml)
            {
                if (File.Exists(fName))
                {
                    rRwrTable = ReadXmlRWD(fName);
                }
                else
                {
                    // The whole path is lowercased before the replace, so the swap matches the XML
                    // name in any letter case, e.g. "C:\Data\Falcon4_RWD.xml" becomes
                    // "c:\data\falcon4.rwd".
                    fName = fName.ToLower();
                    fName = fName.Replace("falcon4_rwd.xml", "falcon4.rwd");
                    if (File.Exists(fName))
                    {
                        rRwrTable = ReadRwrTable(fName);
                        // A binary file was read in place of the requested XML, so the caller's
                        // flag is turned off.
                        ReadXml = false;
                    }
                    else
                    {
                        // The caller's file name is dropped here; only the fixed default XML name
                        // in DefaultDir is tried.
                        fName = DefaultDir + "falcon4_rwd.xml";
                        if (File.Exists(fName))
                        {
                            rRwrTable = ReadXmlRWD(fName);
                        }
                        else
                        {
                            // Same XML-to-binary swap as above, applied to the default path.
                            fName = fName.ToLower();
                            fName = fName.Replace("falcon4_rwd.xml", "falcon4.rwd");
                            if (File.Exists(fName))
                            {
                                rRwrTable = ReadRwrTable(fName);
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // In binary mode there is no XML fallback; only the given file and the default
                // binary file are tried.
                if (File.Exists(fName))
                {
                    rRwrTable = ReadRwrTable(fName);
                }
                else
                {
                    fName = DefaultDir + "falcon4.rwd";
                    if (File.Exists(fName))
                    {
                        rRwrTable = ReadRwrTable(fName);
                    }
                }
            }
            return rRwrTable;
        }

        /// <summary>
        /// Writes XML when ReadXml is true and binary otherwise; the flag is only read here.
        /// Returns false for a null table or a failed binary write. An exception from WriteXmlRWD
        /// is not caught here and reaches the caller.
        /// </summary>
        public bool SaveRWD(RwrDataType[] RwrDataTable, string fName, ref bool ReadXml)
        {
            bool rRetVal = false;
            if (RwrDataTable == null)
            {
                return false;
            }
            else
            {
                if (ReadXml)
                {
                    rRetVal = WriteXmlRWD(RwrDataTable, fName);
                }
                else
                {
                    byte[] tempRwrTableRecord = new byte[1];

                    // The whole binary image is built in memory before the file is opened.
                    tempRwrTableRecord = WriteFalconRWD(RwrDataTable);
                    try
                    {
                        // FileMode.Create creates the file or truncates an existing one.
                        using (FileStream inFile = new FileStream(fName, FileMode.Create))
                        {
                            inFile.Write(tempRwrTableRecord, 0, tempRwrTableRecord.Length);
                            inFile.Close();
                            rRetVal = true;
                        }
                    }
                    catch (Exception)
                    {
                        rRetVal = false;
                    }
                }
                return rRetVal;
            }
        }

        /// <summary>
        /// Returns a field-by-field copy of src; ref only passes the argument without copying it,
        /// and src is not changed. The local starts unassigned, so every field of the struct must
        /// be set before it can be returned; a new field in RwrDataType needs its own line here.
        /// </summary>
        public RwrDataType CopyRwrDataType(ref RwrDataType src)
        {
            RwrDataType rRwrDataType;

            rRwrDataType.bottom = src.bottom;
            rRwrDataType.flag = src.flag;
            rRwrDataType.left = src.left;
            rRwrDataType.Name = src.Name;
            rRwrDataType.nominalRange = src.nominalRange;
            rRwrDataType.right = src.right;
            rRwrDataType.top = src.top;

            return rRwrDataType;
        }

        /// <summary>
        /// Decodes an Int16 record count, then per record five floats (nominalRange, top, bottom,
        /// left, right) and an Int16 flag, 22 bytes each. For example, 3 records take 2 + 3 × 22 =
        /// 68 bytes. Name is not stored, so it is null in every returned record. A missing file
        /// gives null and a count of zero gives an empty array.
        /// </summary>
        public RwrDataType[] ReadRwrTable(string RwrTableFilePath)
        {
            RwrDataType[] rRwrTable;

            if (!File.Exists(RwrTableFilePath))
            {
                return null;
            }
            
            FileStream inFile = new FileStream(RwrTableFilePath, FileMode.Open, FileAccess.Read);
            byte[] fileBytes = new byte[((int)inFile.Length) + 1];
            
            inFile.Read(fileBytes, 0, (int)inFile.Length);
            inFile.Close();

            int startPoint = 0;
            // BitConverter uses the machine's byte order, matching what WriteFalconRWD produces on
            // the same kind of machine.
            short numRecords =  BitConverter.ToInt16(fileBytes, startPoint);

            startPoint += 2;

            rRwrTable = new RwrDataType[numRecords];
            // Fields are read at a running offset. A file shorter than its count implies makes
            // BitConverter throw partway through.
            for (int i = 0; i <= numRecords - 1; i++)
            {
                RwrDataType tmpRwrDataType = new RwrDataType();

                tmpRwrDataType.nominalRange = BitConverter.ToSingle(fileBytes, startPoint);
                startPoint += 4;

                tmpRwrDataType.top = BitConverter.ToSingle(fileBytes, startPoint);
                startPoint += 4;

                tmpRwrDataType.bottom = BitConverter.ToSingle(fileBytes, startPoint);
                startPoint += 4;

                tmpRwrDataType.left = BitConverter.ToSingle(fileBytes, startPoint);
                startPoint += 4;

                tmpRwrDataType.right = BitConverter.ToSingle(fileBytes, startPoint);
                startPoint += 4;

                tmpRwrDataType.flag = BitConverter.ToInt16(fileBytes, startPoint);
                startPoint += 2;

                rRwrTable[i] = tmpRwrDataType;
            }
            return rRwrTable;
        }

        /// <summary>
        /// Builds the layout ReadRwrTable decodes by growing one byte array record by record; an
        /// empty table yields just the two count bytes.
        /// </summary>
        public byte[] WriteFalconRWD(RwrDataType[] RWD)
        {
            byte[] rRWDdata = new byte[1];
            
            int startPoint = 0;            
            Array RWDCount = BitConverter.GetBytes(RWD.Length);
            
            Array.Resize(ref rRWDdata, 2);
            // GetBytes of an int yields four bytes and only the first two are kept, which on a
            // little-endian machine are the low 16 bits. The count must therefore stay within
            // Int16 range, at most 32767, to read back as written.
            Array.Copy(RWDCount, 0, rRWDdata, startPoint, 2);
            startPoint += 2;

            for (int i = 0; i <= RWD.Length - 1; i++)
            {
                byte[] tmpRwrDataType = WriteRWD(RWD[i]);
                
                Array.Resize(ref rRWDdata, rRWDdata.Length + tmpRwrDataType.Length);

                Array.Copy(tmpRwrDataType, 0, rRWDdata, startPoint, tmpRwrDataType.Length);
                startPoint += tmpRwrDataType.Length;
            }
            return rRWDdata;
        }

        /// <summary>
        /// Encodes one record as 22 bytes: the five 4-byte floats in the order ReadRwrTable decodes
        /// them, then the 2-byte flag. Name is not encoded.
        /// </summary>
        public byte[] WriteRWD(RwrDataType RWD)
        {
            byte[] rRWD1Data = new byte[1];
            
            int startPoint = 0;

            Array tmpRWDArray = BitConverter.GetBytes(RWD.nominalRange);

            Array.Resize(ref rRWD1Data, 4);
            Array.Copy(tmpRWDArray, 0, rRWD1Data, startPoint, 4);
            startPoint += 4;

            tmpRWDArray = BitConverter.GetBytes(RWD.top);

            Array.Resize(ref rRWD1Data, rRWD1Data.Length + 4);
            Array.Copy(tmpRWDArray, 0, rRWD1Data, startPoint, 4);
            startPoint += 4;

            tmpRWDArray = BitConverter.GetBytes(RWD.bottom);

            Array.Resize(ref rRWD1Data, rRWD1Data.Length + 4);
            Array.Copy(tmpRWDArray, 0, rRWD1Data, startPoint, 4);
            startPoint += 4;

            tmpRWDArray = BitConverter.GetBytes(RWD.left);

            Array.Resize(ref rRWD1Data, rRWD1Data.Length + 4);
            Array.Copy(tmpRWDArray, 0, rRWD1Data, startPoint, 4);
            startPoint += 4;

            tmpRWDArray = BitConverter.GetBytes(RWD.right);

            Array.Resize(ref rRWD1Data, rRWD1Data.Length + 4);
            Array.Copy(tmpRWDArray, 0, rRWD1Data, startPoint, 4);
            startPoint += 4;

            tmpRWDArray = BitConverter.GetBytes(RWD.flag);

            Array.Resize(ref rRWD1Data, rRWD1Data.Length + 2);
            Array.Copy(tmpRWDArray, 0, rRWD1Data, startPoint, 2);
            startPoint += 2;
            
            return rRWD1Data;
        }

        /// <summary>
        /// Parses RWD elements in document order. A missing file gives null, and a file with no RWD
        /// elements gives an empty array. Each RWD start appends a record named "RWR n", with n the
        /// zero-based index, which a Name child overwrites. Child values fill the most recent
        /// record, and the Num attribute is not used.
        /// </summary>
        public RwrDataType[] ReadXmlRWD(string RwrTableFilePath)
        {
            RwrDataType[] rRwrTable = new RwrDataType[0]; ;

            if (!File.Exists(RwrTableFilePath))
            {
                return null;
            }

            // Degrees to radians, π/180; e.g. ScanAngleTop 30 becomes about 0.5236.
            float oneDegInRad = 0.0174532925F;
           
            using (XmlReader reader = XmlReader.Create(RwrTableFilePath))
            {
                int dataCount = 0;
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.Name != "RWDRecords")
                        {
                            if (reader.Name == "RWD")
                            {
                                dataCount++;
                                Array.Resize(ref rRwrTable, dataCount);
                                rRwrTable[dataCount - 1].Name = "RWR " + Convert.ToString(dataCount - 1);
                            }
                        }
                    }

                    // For each element the reader is moved one node ahead to the element's text,
                    // so the outer loop's next Read starts after that node. If the node is the
                    // whitespace between tags, it contains a newline and the value counts as
                    // empty. Container elements such as RWD therefore yield no value.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string strName = reader.Name;
                        reader.Read();
                        string strVal;
                        if (string.IsNullOrEmpty(reader.Value))
                            strVal = "";
                        else if (reader.Value.Contains(Environment.NewLine))
                            strVal = "";
                        else
                            strVal = reader.Value;

                        if (strName == "Name")
                            rRwrTable[dataCount - 1].Name = strVal;
                        // A value failing IsNumeric leaves the field at its default of zero.
                        if (strName == "DetectionRange" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRwrTable[dataCount - 1].nominalRange = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(strVal);
                        if (strName == "ScanAngleTop" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRwrTable[dataCount - 1].top = (float)(Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(strVal) * oneDegInRad);
                        if (strName == "ScanAngleBottom" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRwrTable[dataCount - 1].bottom = (float)(Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(strVal) * oneDegInRad);
                        if (strName == "ScanAngleLeft" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRwrTable[dataCount - 1].left = (float)(Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(strVal) * oneDegInRad);
                        if (strName == "ScanAngleRight" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRwrTable[dataCount - 1].right = (float)(Microsoft.VisualBasic.CompilerServices.Conversions.ToDouble(strVal) * oneDegInRad);
                        if (strName == "Flags" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRwrTable[dataCount - 1].flag = Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(strVal);
                    }
                }
            }
            return rRwrTable;
        }

        /// <summary>
        /// Writes the table as indented XML to a temporary file beside fName, then replaces fName
        /// with it and removes the temporary file. Returns false only for a null table; I/O errors
        /// propagate as exceptions.
        /// </summary>
        public bool WriteXmlRWD(RwrDataType[] RwrDataTable, string fName)
        { 
            if (RwrDataTable == null)
            {
                return false;
            }
            
            // E.g. "C:\Data\falcon4_rwd.xml" gives "C:\Data\falcon4_rwd_Temp.xml"; the backslash
            // is hard-coded as the separator.
            string tempPath = Path.GetDirectoryName(fName) + "\\" + Path.GetFileNameWithoutExtension(fName) + "_Temp.xml";

            float oneRadInDeg = 57.2957795F;
            File.Delete(tempPath); // a temp file an earlier save left is not reused
            if (!File.Exists(tempPath))
            {
                // Indentation puts newline whitespace between the tags, which ReadXmlRWD reads as
                // empty values for container elements.
                XmlWriter writer = XmlWriter.Create(tempPath, new XmlWriterSettings() { Indent = true, IndentChars = "    " });

                writer.WriteStartDocument();
                writer.WriteStartElement("RWDRecords");

                // A fresh en-US format is used so output does not depend on the thread culture.
                // The "F" format takes its number of decimals from NumberDecimalDigits.
                System.Globalization.NumberFormatInfo tmpNumberInfo = new System.Globalization.CultureInfo("en-US", false).NumberFormat;

                for (int i = 0; i <= RwrDataTable.Length - 1; i++)
                {
                    writer.WriteStartElement("RWD");

                    // Num is just the zero-based index; reading relies on element order alone.
                    writer.WriteAttributeString("Num", Convert.ToString(i));
                    writer.WriteElementString("Name", RwrDataTable[i].Name);
                    // Each value is scaled by 10, rounded half away from zero and scaled back,
                    // e.g. 12.25 → 122.5 → 123 → "12.3".
                    tmpNumberInfo.NumberDecimalDigits = 1;

                    double fOffset = Math.Pow(10, tmpNumberInfo.NumberDecimalDigits);
                    double tempData = RwrDataTable[i].nominalRange;
                    tempData *= fOffset;
                    tempData = Math.Round(tempData, MidpointRounding.AwayFromZero);
                    writer.WriteElementString("DetectionRange", (tempData / fOffset).ToString("F", tmpNumberInfo));

                    tmpNumberInfo.NumberDecimalDigits = 1;

                    fOffset = Math.Pow(10, tmpNumberInfo.NumberDecimalDigits);
                    tempData = RwrDataTable[i].top;
                    // Radians become degrees before rounding, e.g. 0.5236 × 57.2957795 ≈ 30.0001 →
                    // 300.001 → 300 → "30.0". An XML round trip therefore keeps angles only to the
                    // nearest tenth of a degree.
                    tempData *= oneRadInDeg;
                    tempData *= fOffset;
                    tempData = Math.Round(tempData, MidpointRounding.AwayFromZero);

                    writer.WriteElementString("ScanAngleTop", (tempData / fOffset).ToString("F", tmpNumberInfo));

                    tmpNumberInfo.NumberDecimalDigits = 1;

                    fOffset = Math.Pow(10, tmpNumberInfo.NumberDecimalDigits);
                    tempData = RwrDataTable[i].bottom;
                    tempData *= oneRadInDeg;
                    tempData *= fOffset;
                    tempData = Math.Round(tempData, MidpointRounding.AwayFromZero);

                    writer.WriteElementString("ScanAngleBottom", (tempData / fOffset).ToString("F", tmpNumberInfo));

                    tmpNumberInfo.NumberDecimalDigits = 1;

                    fOffset = Math.Pow(10, tmpNumberInfo.NumberDecimalDigits);
                    tempData = RwrDataTable[i].left;
                    tempData *= oneRadInDeg;
                    tempData *= fOffset;
                    tempData = Math.Round(tempData, MidpointRounding.AwayFromZero);

                    writer.WriteElementString("ScanAngleLeft", (tempData / fOffset).ToString("F", tmpNumberInfo));

                    tmpNumberInfo.NumberDecimalDigits = 1;

                    fOffset = Math.Pow(10, tmpNumberInfo.NumberDecimalDigits);
                    tempData = RwrDataTable[i].right;
                    tempData *= oneRadInDeg;
                    tempData *= fOffset;
                    tempData = Math.Round(tempData, MidpointRounding.AwayFromZero);

                    writer.WriteElementString("ScanAngleRight", (tempData / fOffset).ToString("F", tmpNumberInfo));

                    // Flags is written with the default integer ToString, with no rounding.
                    writer.WriteElementString("Flags", RwrDataTable[i].flag.ToString());

                    writer.WriteEndElement();
                }

                writer.WriteEndDocument();
                writer.Close();

                // Appends a line break after the closed document so the file ends with a newline.
                using (StreamWriter outputFile = File.AppendText(tempPath))
                {
                    outputFile.WriteLine("");
                }
            }
            
            // File.Copy without an overwrite flag throws if the destination exists, so the old
            // file is removed first.
            if (File.Exists(fName))
            {
                File.Delete(fName);
            }

            File.Copy(tempPath, fName);

            // Removes the temporary file once its content has been copied to fName.
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            return true;
        }
    }
}
