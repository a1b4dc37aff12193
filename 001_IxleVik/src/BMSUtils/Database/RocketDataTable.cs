/*
 * Loads and saves the rocket table, an array of RocketClassDataType records holding weaponId,
 * nweaponId and weaponCount, in a binary .rkt form or an XML form. LoadRKT picks a reader from the
 * ReadXml flag and falls back through a chain of candidate paths. When it lands on a binary file
 * it sets ReadXml to false, so a later SaveRKT call with the same flag writes binary too. The
 * binary layout is a two-byte record count followed by three little-endian shorts per record, and
 * ReadRocketTable and WriteFalconRKT/WriteRKT mirror it. The XML form nests RKT elements with
 * RocketPodIdx, RocketWpnIdx and RocketCount children inside RKTRecords.
 */
using static BMSUtils.F4Structs;
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace BMSUtils
{
    public class RocketDataTable
    {
        /// <summary>
        /// Returns null when no candidate exists. With ReadXml set, the order is fName as XML;
        /// fName lower-cased with falcon4_rkt.xml swapped for falcon4.rkt, read as binary;
        /// DefaultDir plus falcon4_rkt.xml; then that path swapped the same way. Without ReadXml,
        /// the order is fName and then DefaultDir plus falcon4.rkt.
        /// </summary>
        public RocketClassDataType[] LoadRKT(string DefaultDir, string fName, ref bool ReadXml)
        {
            // Sets the calling thread's culture to en-US with a dot separator, and it stays that
            // way after the method returns.
            Thread.CurrentThread.CurrentCulture   = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";

            RocketDataTable _myRocketDataTable = new RocketDataTable();

            RocketClassDataType[] rRocketDefTable = null;
            if (ReadXml)
            {
                if (File.Exists(fName))
                {
                    rRocketDefTable = _myRocketDataTable.ReadXmlRKT(fName);
                }
                else
                {
                    // Lower-casing first lets Replace match the file name in any case; the whole
                    // path is passed on lower-cased.
                    fName = fName.ToLower();
                    fName = fName.Replace("falcon4_rkt.xml", "falcon4.rkt");
                    if (File.Exists(fName))
                    {
                        rRocketDefTable = _myRocketDataTable.ReadRocketTable(fName);
                        // Reports to the caller through the ref flag that the table came from
                        // binary.
                        ReadXml = false;
                    }
                    else
                    {
                        // DefaultDir is concatenated directly, so it must end with a path
                        // separator.
                        fName = DefaultDir + "falcon4_rkt.xml";
                        if (File.Exists(fName))
                        {
                            rRocketDefTable = ReadXmlRKT(fName);
                        }
                        else
                        {
                            fName = fName.ToLower();
                            fName = fName.Replace("falcon4_rkt.xml", "falcon4.rkt");
                            if (File.Exists(fName))
                            {
                                rRocketDefTable = ReadRocketTable(fName);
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
                    rRocketDefTable = _myRocketDataTable.ReadRocketTable(fName);
                }
                else
                {
                    fName = DefaultDir + "falcon4.rkt";
                    if (File.Exists(fName))
                    {
                        rRocketDefTable = ReadRocketTable(fName);
                    }
                }
            }
            return rRocketDefTable;
        }

        /// <summary>
        /// Returns false for a null table or a failed binary write. The XML branch returns what
        /// WriteXmlRKT returns, and that branch's exceptions are not caught here.
        /// </summary>
        public bool SaveRKT(RocketClassDataType[] RocketDataTable, string fName, ref bool ReadXml)
        {
            bool rRetVal = false;
            if (RocketDataTable == null)
            {
                return false;
            }
            else
            {
                if (ReadXml)
                {
                    rRetVal = WriteXmlRKT(RocketDataTable, fName);
                }
                else
                {
                    byte[] tempRocketTableRecord = new byte[1];
                    // The whole file is built in memory first; FileMode.Create truncates any
                    // existing file before the write.
                    tempRocketTableRecord = WriteFalconRKT(RocketDataTable);
                    try
                    {
                        using (FileStream inFile = new FileStream(fName, FileMode.Create))
                        {
                            inFile.Write(tempRocketTableRecord, 0, tempRocketTableRecord.Length);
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
        /// Copies the three fields one by one into a new value; src is not changed.
        /// </summary>
        public RocketClassDataType CopyRocketClassDataType(ref RocketClassDataType src)
        {
            RocketClassDataType rRocketClassDataType;

            rRocketClassDataType.nweaponId = src.nweaponId;
            rRocketClassDataType.weaponCount = src.weaponCount;
            rRocketClassDataType.weaponId = src.weaponId;

            return rRocketClassDataType;
        }

        /// <summary>
        /// Returns null if the path does not exist. The first short is the record count, and
        /// records follow at six bytes each. Example: a count of 3 reads bytes 2 through 19. A
        /// negative count throws when the array is sized.
        /// </summary>
        public RocketClassDataType[] ReadRocketTable(string RocketTableFilePath)
        {
            RocketClassDataType[] rRocketDefTable;
            if (!File.Exists(RocketTableFilePath))
            {
                return null;
            }
            
            FileStream inFile = new FileStream(RocketTableFilePath, FileMode.Open, FileAccess.Read);
            byte[] fileBytes = new byte[((int)inFile.Length) + 1];
            
            inFile.Read(fileBytes, 0, (int)inFile.Length);
            inFile.Close();

            int startPoint = 0;
            short numRecords =  BitConverter.ToInt16(fileBytes, startPoint);

            startPoint += 2;

            rRocketDefTable = new RocketClassDataType[numRecords];
            for (int i = 0; i <= numRecords - 1; i++)
            {
                RocketClassDataType tmpRocketClassDataType = new RocketClassDataType();

                // On disk the field order is weaponId, nweaponId, weaponCount, the same as
                // WriteRKT.
                tmpRocketClassDataType.weaponId = BitConverter.ToInt16(fileBytes, startPoint);
                startPoint += 2;

                tmpRocketClassDataType.nweaponId = BitConverter.ToInt16(fileBytes, startPoint);
                startPoint += 2;

                tmpRocketClassDataType.weaponCount = BitConverter.ToInt16(fileBytes, startPoint);
                startPoint += 2;

                rRocketDefTable[i] = tmpRocketClassDataType;
            }
            return rRocketDefTable;
        }

        /// <summary>
        /// Builds the layout ReadRocketTable expects; the count is the low two bytes of the int
        /// length, little-endian.
        /// </summary>
        public byte[] WriteFalconRKT(RocketClassDataType[] RKT)
        {
            byte[] rRKTdata = new byte[1];
            
            int startPoint = 0;            
            Array RKTCount = BitConverter.GetBytes(RKT.Length);
            
            // The array grows as each record is appended, so its final size is 2 + 6 × records.
            Array.Resize(ref rRKTdata, 2);
            Array.Copy(RKTCount, 0, rRKTdata, startPoint, 2);
            startPoint += 2;

            for (int i = 0; i <= RKT.Length - 1; i++)
            {
                byte[] tmpRocketClassDataType = WriteRKT(RKT[i]);
                
                Array.Resize(ref rRKTdata, rRKTdata.Length + tmpRocketClassDataType.Length);

                Array.Copy(tmpRocketClassDataType, 0, rRKTdata, startPoint, tmpRocketClassDataType.Length);
                startPoint += tmpRocketClassDataType.Length;
            }
            return rRKTdata;
        }

        /// <summary>
        /// Serializes one record as three two-byte little-endian values in the on-disk order; the
        /// result is always six bytes.
        /// </summary>
        public byte[] WriteRKT(RocketClassDataType RKT)
        {
            byte[] rRKT1Data = new byte[1];
            
            int startPoint = 0;

            Array tmpRKTArray = BitConverter.GetBytes(RKT.weaponId);

            Array.Resize(ref rRKT1Data, 2);
            Array.Copy(tmpRKTArray, 0, rRKT1Data, startPoint, 2);
            startPoint += 2;

            tmpRKTArray = BitConverter.GetBytes(RKT.nweaponId);

            Array.Resize(ref rRKT1Data, rRKT1Data.Length + 2);
            Array.Copy(tmpRKTArray, 0, rRKT1Data, startPoint, 2);
            startPoint += 2;

            tmpRKTArray = BitConverter.GetBytes(RKT.weaponCount);

            Array.Resize(ref rRKT1Data, rRKT1Data.Length + 2);
            Array.Copy(tmpRKTArray, 0, rRKT1Data, startPoint, 2);
            startPoint += 2;
            
            return rRKT1Data;
        }

        /// <summary>
        /// Returns null if the file is missing, otherwise one record per RKT element in document
        /// order; a file without RKT elements yields an empty array.
        /// </summary>
        public RocketClassDataType[] ReadXmlRKT(string RocketTableFilePath)
        {
            RocketClassDataType[] rRocketDefTable = new RocketClassDataType[0]; ;

            if (!File.Exists(RocketTableFilePath))
            {
                return null;
            }

            using (XmlReader reader = XmlReader.Create(RocketTableFilePath))
            {
                int dataCount = 0;
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.Name != "RKTRecords")
                        {
                            if (reader.Name == "RKT")
                            {
                                // Each RKT start grows the array by one, and the child elements
                                // that follow fill that last slot.
                                dataCount++;
                                Array.Resize(ref rRocketDefTable, dataCount);
                            }
                        }
                    }

                    // For any element the reader steps to the next node to get its text. An
                    // element whose next node is empty or contains a line break gets an empty
                    // value and so sets no field.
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

                        // A field is set only when IsNumeric accepts its text; otherwise it keeps
                        // 0 from the resize.
                        if (strName == "RocketPodIdx" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRocketDefTable[dataCount - 1].weaponId = Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(strVal);

                        if (strName == "RocketWpnIdx" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRocketDefTable[dataCount - 1].nweaponId = Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(strVal);

                        if (strName == "RocketCount" && Microsoft.VisualBasic.Information.IsNumeric(strVal))
                            rRocketDefTable[dataCount - 1].weaponCount = Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(strVal);
                    }
                }
            }
            return rRocketDefTable;
        }

        /// <summary>
        /// Writes a _Temp.xml file beside fName, then replaces fName with a copy and deletes the
        /// temp file, so an exception while the XML is written leaves an existing fName as it was.
        /// </summary>
        public bool WriteXmlRKT(RocketClassDataType[] RocketDataTable, string fName)
        {
            if (RocketDataTable == null)
            {
                return false;
            }
            
            // Example: Data\falcon4_rkt.xml gives Data\falcon4_rkt_Temp.xml.
            string tempPath = Path.GetDirectoryName(fName) + "\\" + Path.GetFileNameWithoutExtension(fName) + "_Temp.xml";

            File.Delete(tempPath); // a temp file an earlier save left is not reused
            if (!File.Exists(tempPath))
            {
                XmlWriter writer = XmlWriter.Create(tempPath, new XmlWriterSettings() { Indent = true, IndentChars = "    " });

                writer.WriteStartDocument();
                writer.WriteStartElement("RKTRecords");

                for (int i = 0; i <= RocketDataTable.Length - 1; i++)
                {
                    writer.WriteStartElement("RKT");

                    // Num records the position only; ReadXmlRKT ignores it and relies on element
                    // order.
                    writer.WriteAttributeString("Num", Convert.ToString(i));
                    writer.WriteElementString("RocketPodIdx", RocketDataTable[i].weaponId.ToString());
                    writer.WriteElementString("RocketWpnIdx", RocketDataTable[i].nweaponId.ToString());
                    writer.WriteElementString("RocketCount", RocketDataTable[i].weaponCount.ToString());

                    writer.WriteEndElement();
                }

                writer.WriteEndDocument();
                writer.Close();

                // Adds a line break after the closing tag, so the file ends with a newline.
                using (StreamWriter outputFile = File.AppendText(tempPath))
                {
                    outputFile.WriteLine("");
                }
            }
            
            // File.Copy without the overwrite argument throws if the target exists, so the target
            // is removed first.
            if (File.Exists(fName))
            {
                File.Delete(fName);
            }

            File.Copy(tempPath, fName);

            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            return true;
        }
    }
}
