/*
 * Reads and writes arrays of point records in two layouts, PtDataType and the larger
 * PtDataTypeExtended, each as a packed binary file or as an XML file whose PDRecords root holds
 * one PD element per record. LoadPD and LoadPDX choose a reader from the ref ReadXml flag and a
 * chain of file-name fallbacks. They clear that flag when they end up on a binary file, so that
 * SavePD and SavePDX later write the same layout back. Binary writers build a byte array record by
 * record through WritePD or WritePDX behind a two-byte count, and binary readers walk the same
 * layout with a running offset. WriteXmlPDX omits extended fields that equal the defaults the
 * DOM-based readers fill in, so both sides depend on PT_DEFAULT_SIZE and the 360 heading. Several
 * entry points set the calling thread's culture to en-US with '.' as decimal separator, and that
 * setting stays on the thread after they return.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;


namespace BMSUtils
{
    /// <summary>
    /// Pt Data Table
    /// </summary>
    public class PtDataTable
    {
       
        /// <summary>
        /// Used in three places: ReadXmlPDX_DOM and ReadXmlSeparatePDX store it in maxheight,
        /// maxwidth and maxlength before reading a PD element, and WriteXmlPDX writes those three
        /// only when they are below it. A value equal to or above it is therefore dropped on save
        /// and read back as exactly this value. Changing it changes both what is omitted and what
        /// absent elements become.
        /// </summary>
        private float PT_DEFAULT_SIZE; // 10000f;

        // Declarations
        #region Declarations
        public PtDataTable()
        {
            // None of the methods below reassign it, so the readers and writers of one instance
            // agree on the same 10000 threshold.
            PT_DEFAULT_SIZE = 10000.0f;
        }    
        #endregion

        #region PD
        /// <summary>
        /// LoadPD
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public F4Structs.PtDataType[] LoadPD(string DefaultDir, string fName, ref bool ReadXml)
        {
            //Globalization
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // Conversions.ToSingle, Information.IsNumeric and float.ToString() all follow the
            // thread's current culture, so forcing en-US with '.' lets a value such as 12.5 parse
            // and print the same way on any machine. The setting remains on the calling thread
            // after this method returns.
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            //

            F4Structs.PtDataType[] retPtData = null;

            // With ReadXml set, the lookup order is: the given path as XML; the same path,
            // lowercased, with the default XML file name swapped for the default binary name;
            // DefaultDir plus the XML default name; and that path swapped to the binary name. The
            // first file that exists is read and the rest are not tried. If none exists, the
            // result stays null and ReadXml is left true.
            if (ReadXml)
            {
                if (File.Exists(fName))
                {
                    // The flag stays true, so a later SavePD with the same variable writes this
                    // table back as XML.
                    retPtData = ReadXmlPD(fName);
                }
                else
                {
                    // Lowercasing the whole path lets the Replace below match the default XML name
                    // whatever its casing. If the path does not contain that default name, Replace
                    // changes nothing and only the lowercased path is checked again.
                    fName = fName.ToLower();
                    fName = fName.Replace("falcon4_pd.xml", "falcon4.pd");
                    if (File.Exists(fName))
                    {
                        retPtData = ReadPtTable(fName);
                        // The caller's flag is cleared because the data came from a binary file,
                        // so SavePD called with the same variable writes binary back instead of
                        // XML.
                        ReadXml = false;
                    }
                    else
                    {
                        // DefaultDir is concatenated directly, so it must end with a path
                        // separator: "Data\" gives "Data\" followed by the file name, while "Data"
                        // would fuse the folder and file names.
                        fName = DefaultDir + "falcon4_pd.xml";
                        if (File.Exists(fName))
                        {
                            retPtData = ReadXmlPD(fName);
                        }
                        else
                        {
                            fName = fName.ToLower();
                            fName = fName.Replace("falcon4_pd.xml", "falcon4.pd");
                            if (File.Exists(fName))
                            {
                                retPtData = ReadPtTable(fName);
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without ReadXml only binary files are considered: the given path first, then
                // DefaultDir plus the default binary name. ReadXml is not changed on this branch,
                // and null is returned when neither file exists.
                if (!File.Exists(fName))
                {
                    fName = DefaultDir + "falcon4.pd";
                    if (File.Exists(fName))
                    {
                        retPtData = ReadPtTable(fName);
                    }
                }
                else
                {
                    retPtData = ReadPtTable(fName);
                }
            }

            // Null means no candidate file was found. A binary file whose count is zero yields an
            // empty array instead.
            return retPtData;
        }

        /// <summary>
        /// SavePD
        /// </summary>
        /// <param name="PtDataEntries"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SavePD(F4Structs.PtDataType[] PtDataEntries, string fName, ref bool ReadXml)
        {
            // Returns true only after the whole byte array was written or when WriteXmlPD
            // succeeded. A null array returns false without touching any file.
            bool retSave = false;

            if (PtDataEntries == null)
            {
                return retSave;
            }
            // The same ref flag that LoadPD may have cleared chooses the format, so a table loaded
            // from a binary file is saved as binary even if the caller first asked for XML.
            if (ReadXml)
            {
                retSave = WriteXmlPD(PtDataEntries, fName);
            }
            else
            {
                byte[] aryPtDataBin = new byte[1];
                aryPtDataBin = WriteFalconPD(PtDataEntries);
                try
                {
                    // FileMode.Create truncates or replaces an existing file, so an older, longer
                    // file leaves no trailing records. I/O exceptions, such as a missing directory
                    // or a locked file, are caught below and become a false result; exceptions
                    // from the XML branch are not caught here.
                    using (FileStream stream = new FileStream(fName, FileMode.Create))
                    {
                        stream.Write(aryPtDataBin, 0, aryPtDataBin.Length);
                        stream.Close();
                        retSave = true;
                    }
                }
                catch (Exception)
                {
                    retSave = false;
                }
            }
            return retSave;
        }

        /// <summary>
        /// ReadPtTable
        /// </summary>
        /// <param name="PtTableFilePath"></param>
        /// <returns></returns>
        public F4Structs.PtDataType[] ReadPtTable(string PtTableFilePath)
        {
            // A missing file returns null rather than throwing. The layout is a two-byte record
            // count followed by fixed 12-byte records: xOffset and yOffset as 4-byte floats, then
            // one byte each for type and flags, then two bytes that are skipped. For example, a
            // count of 3 means 2 + 3 × 12 = 38 bytes.
            if (!File.Exists(PtTableFilePath))
            {
                return null;
            }

            //'**** read complete pt data file to byte array
            FileStream OpenFileStream = new FileStream(PtTableFilePath, FileMode.Open, FileAccess.Read);
            // The buffer is one byte longer than the file; that extra byte stays zero and is not
            // reached by a file whose count matches its records.
            byte[] aryPtBytes = new byte[(int)OpenFileStream.Length + 1];
            OpenFileStream.Read(aryPtBytes, 0, (int)OpenFileStream.Length);
            OpenFileStream.Close(); // Release file handle

            int i = 0;

            // BitConverter reads the count in the machine's byte order, the same order
            // WriteFalconPD wrote it in. A count of zero gives an empty array, and a negative
            // count makes the allocation below throw.
            short recordCount = BitConverter.ToInt16(aryPtBytes, i);
            i = i + 2;

            // recordCount - 1 + 1 is simply recordCount elements, indexed 0 to recordCount - 1 by
            // the loop.
            F4Structs.PtDataType[] aryPtDataEntries = new F4Structs.PtDataType[recordCount - 1 + 1];
            // The loop relies on the header count: if it promises more records than the file
            // holds, a read past the end of the buffer throws.
            for (int x = 0; x <= recordCount - 1; x++)
            {
                F4Structs.PtDataType recPTDataEntry;
                recPTDataEntry = new F4Structs.PtDataType();

                // Each record advances i by exactly 12 (4 + 4 + 1 + 1 + 2), so record x starts at
                // byte 2 + 12 × x; record 2, for example, starts at byte 26.
                recPTDataEntry.xOffset = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.yOffset = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.type = aryPtBytes[i]; i = i + 1;
                recPTDataEntry.flags = aryPtBytes[i]; i = i + 1;

                // These two bytes are not kept in PtDataType, and WritePD writes zeros in their
                // place, so whatever they held is not carried through a load and save.
                i = i + 2; // * Skip root, branch

                aryPtDataEntries[x] = recPTDataEntry;
            }

            return aryPtDataEntries;
        }

        /// <summary>
        /// WriteFalconPD
        /// </summary>
        /// <param name="PD"></param>
        /// <returns>Byte</returns>
        public byte[] WriteFalconPD(F4Structs.PtDataType[] PD)
        {
            // Builds the whole file image in memory: two count bytes, then the 12-byte output of
            // WritePD for each record in array order, so n records give 2 + 12n bytes. The array
            // starts at one byte and is grown with Array.Resize before every copy.
            byte[] retByte = new byte[1];
            int i = 0;

            //'Number of Pts
            Array aryBytes = BitConverter.GetBytes(PD.Length);
            // GetBytes(int) yields four bytes, but only the first two are copied. On a
            // little-endian machine these are the low-order half of the count, which ReadPtTable
            // reads back with ToInt16.
            Array.Resize(ref retByte, 2);
            Array.Copy(aryBytes, 0, retByte, i, 2);
            i = i + 2;

            //'Pts
            for (var x = 0; x <= PD.Length - 1; x++)
            {
                byte[] retByte2 = WritePD(PD[x]);
                // Growing by exactly the record's length keeps retByte.Length equal to i after
                // each copy, which is why i serves as the next write offset.
                Array.Resize(ref retByte, retByte.Length + retByte2.Length);
                Array.Copy(retByte2, 0, retByte, i, retByte2.Length);
                i = i + retByte2.Length;
            }

            return retByte;
        }

        /// <summary>
        /// WritePD
        /// </summary>
        /// <param name="PD"></param>
        /// <returns>Byte</returns>
        public byte[] WritePD(F4Structs.PtDataType PD)
        {
            // Produces exactly 12 bytes in the order ReadPtTable expects: xOffset and yOffset as
            // BitConverter floats in machine byte order, then type, flags and two zero bytes.
            byte[] retByte = new byte[1];
            int i = 0;

            //'X offset
            Array aryBytes = BitConverter.GetBytes(PD.xOffset);
            // Resizing the initial one-byte array to four makes room for the first float; each
            // later step grows the array by the size of the next field.
            Array.Resize(ref retByte, 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            //'Y offset
            aryBytes = BitConverter.GetBytes(PD.yOffset);
            Array.Resize(ref retByte, retByte.Length + 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            //' Type
            Array.Resize(ref retByte, retByte.Length + 1);
            retByte[i] = PD.type;
            i = i + 1;

            //'Flags
            Array.Resize(ref retByte, retByte.Length + 1);
            retByte[i] = PD.flags;
            i = i + 1;

            //'write zeros for root and branch
            Array.Resize(ref retByte, retByte.Length + 2);
            // Array.Resize fills the two new bytes with zero, so advancing i without writing is
            // enough to emit the zero root and branch bytes.
            i = i + 2;

            return retByte;
        }

        /// <summary>
        /// Streaming XML reader for PtDataType. Each PD start element appends one record in
        /// document order, and each OffsetX, OffsetY, Type or Flags element after it fills the most
        /// recently appended record. Values that are not numeric are skipped, leaving that field at
        /// the value of a new array slot. It sets the en-US culture itself, so direct calls parse
        /// '.' decimals the same way as calls made through LoadPD.
        /// </summary>
        public F4Structs.PtDataType[] ReadXmlPD(string PtTableFilePath)
        {
            if (!File.Exists(PtTableFilePath))
            {
                return null;
            }

            //Globalization
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            //
            F4Structs.PtDataType[] aryPtDataEntries = new F4Structs.PtDataType[0];
            DateTime startTime = DateTime.Now;
            using (XmlReader reader = System.Xml.XmlReader.Create(PtTableFilePath))
            {
                int recordCount = 0;
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        //'**header data
                        if (!string.Equals(reader.Name,"PDRecords"))
                        {
                            // PDRecords is the root and is skipped; only PD elements create
                            // records, so the Num attribute does not decide the position. A file
                            // whose PD elements carry Num 5, 2 and 0 still yields records 0, 1 and
                            // 2 in that order.
                            if (string.Equals(reader.Name,"PD"))
                            {
                                string strPDNum = reader["Num"];
                                recordCount = recordCount + 1;
                                // Array.Resize keeps the earlier records and adds one slot at the
                                // end, which the field elements that follow fill through index
                                // recordCount - 1.
                                Array.Resize(ref aryPtDataEntries, recordCount);
                            }
                        }

                    }

                    // This test also matches the PD and PDRecords elements themselves. For those,
                    // the peeked value matches none of the field names below and is ignored.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string aaData = reader.Name;
                        // Moving one node forward reaches the element's text content, which
                        // directly follows a start tag such as <OffsetX>. The outer loop's next
                        // Read then lands on the end tag, so each text node is consumed once.
                        reader.Read();
                        // The double negation reduces to this: keep reader.Value only when it is
                        // non-empty and does not contain Environment.NewLine. Otherwise the field
                        // tests below receive an empty string, which IsNumeric rejects.
                        string strData = !(!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine)) ? "" : reader.Value;

                        if (string.Equals(aaData,"OffsetX") && (Information.IsNumeric(strData)) )
                        {
                            // The en-US setting above makes '.' the decimal separator for this
                            // parse, so "12.5" becomes 12.5f.
                            aryPtDataEntries[recordCount - 1].xOffset = Conversions.ToSingle(strData);
                        }

                        if (string.Equals(aaData,"OffsetY") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].yOffset = Conversions.ToSingle(strData);
                        }

                        if (string.Equals(aaData, "Type") && (Information.IsNumeric(strData)) )
                        {
                            // Conversions.ToByte throws for numbers outside 0 to 255, so a Type or
                            // Flags value of 300 ends the whole read with an exception instead of
                            // being skipped.
                            aryPtDataEntries[recordCount - 1].type = Conversions.ToByte(strData);
                        }

                        if (string.Equals(aaData,"Flags") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].flags = Conversions.ToByte(strData);
                        }

                    }
                }
            }

            // An XML file with no PD elements returns an empty array, not null; null comes only
            // from a missing file.
            return aryPtDataEntries;
        }


        /// <summary>
        /// WriteXmlPD
        /// </summary>
        /// <param name="PtDataEntries"></param>
        /// <param name="fName"></param>
        /// <returns></returns>
        public bool WriteXmlPD(F4Structs.PtDataType[] PtDataEntries, string fName)
        {
            // Writes one PD element per array entry, with its index as Num, and emits all four
            // fields even when they are zero, so ReadXmlPD can refill every field. Null input
            // returns false. Any file or XML exception propagates to the caller; otherwise the
            // result is true.
            bool retWriteXML = false;

            if (PtDataEntries == null)
            {
                return retWriteXML;
            }

            //Globalization
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            //
            if (File.Exists(fName))
            {
                // Deleting first means the XmlWriter below starts from a new file.
                File.Delete(fName);
            }
            if (!File.Exists(fName))
            {
                // Four-space indentation puts each field on its own line; ReadXmlPD only stores
                // values for the four named elements, so this whitespace does not change what it
                // reads.
                XmlWriter writer = XmlWriter.Create(fName, new XmlWriterSettings()
                {
                    Indent = true,
                    IndentChars = "    ",
                });

                //'**** header
                writer.WriteStartDocument();
                // PDRecords is the root name that ReadXmlPD skips over.
                writer.WriteStartElement("PDRecords");


                //' LVL4 PtDataEntries
                for (var x = 0; x <= PtDataEntries.Length - 1; x++)
                {
                    //'Globalization
                    System.Globalization.NumberFormatInfo nfi = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
                    nfi.NumberDecimalDigits = 9;

                    writer.WriteStartElement("PD");

                    // Num is the zero-based array position, so a three-element array is written as
                    // Num 0, 1 and 2.
                    writer.WriteAttributeString("Num", Convert.ToString(x));

                    // float.ToString() with no format uses the thread culture set above, so
                    // decimals are written with '.' in the runtime's default float format rather
                    // than rounded to a fixed number of places as WriteXmlPDX does.
                    writer.WriteElementString("OffsetX", PtDataEntries[x].xOffset.ToString());

                    writer.WriteElementString("OffsetY", PtDataEntries[x].yOffset.ToString());

                    writer.WriteElementString("Type", PtDataEntries[x].type.ToString());

                    writer.WriteElementString("Flags", PtDataEntries[x].flags.ToString());

                    writer.WriteEndElement();
                }

                //' termination
                writer.WriteEndDocument();
                writer.Close();

                // Add a new line
                using (StreamWriter textFileTmp = File.AppendText(fName))
                {
                    // After the writer is closed, a line break is appended so the saved file ends
                    // with a newline after the closing PDRecords tag.
                    textFileTmp.WriteLine("");
                }
            }


            // Success is reported whenever the steps above completed without an exception.
            retWriteXML = true;

            return retWriteXML;
        }
        #endregion // PD3

        #region PDX
        /// <summary>
        /// LoadPDX Table
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public F4Structs.PtDataTypeExtended[] LoadPDX(string DefaultDir, string fName, ref bool ReadXml, int DataReadMode = 1)
        {
            // Counterpart of LoadPD for PtDataTypeExtended, with the same ref-flag behaviour and
            // fallback chain but using the extended default file names. XML files are read with
            // ReadXmlPDX_DOM, so omitted fields come back with their defaults.
            F4Structs.PtDataTypeExtended[] retPtData = null;

            //Globalization
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // Set here because the readers called below parse with Conversions, and neither
            // ReadXmlPDX_DOM nor ReadXmlSeparatePDX sets the culture itself. The setting remains
            // on the thread afterwards.
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            //

            // Try separate file read first
            string NewDirPath = Path.GetDirectoryName(fName) + @"\ObjectiveRelatedData";

            if (ReadXml)
            {
                // DataReadMode 0, together with ReadXml, first gathers records from the
                // per-directory files under ObjectiveRelatedData next to fName. Only a missing
                // directory returns null and falls through to the single-file lookup. An existing
                // directory with no matching files returns an empty array, which becomes the
                // result. The default mode of 1 skips this step.
                if (DataReadMode == 0)
                {
                    // NewDirPath is the directory of fName plus a literal backslash and
                    // ObjectiveRelatedData, so for a file in folder Data it is
                    // Data\ObjectiveRelatedData.
                    retPtData = ReadXmlSeparatePDX(NewDirPath);
                    if (retPtData != null)
                    {
                        return retPtData;
                    }
                }

                // From here the steps mirror LoadPD: the given XML path, its binary-named variant,
                // then the default-folder XML and binary names, with ReadXml cleared whenever a
                // binary file is used.
                if (File.Exists(fName))
                {
                    retPtData = ReadXmlPDX_DOM(fName);
                }
                else
                {
                    fName = fName.ToLower();
                    fName = fName.Replace("falcon4_pdx.xml", "falcon4.pdx");
                    if (File.Exists(fName))
                    {
                        // Binary fallback: ReadXml is cleared on the caller's variable so that
                        // SavePDX writes binary back.
                        retPtData = ReadPtTableExtended(fName);
                        ReadXml = false;
                    }
                    else
                    {
                        fName = DefaultDir + "falcon4_pdx.xml";
                        if (File.Exists(fName))
                        {
                            retPtData = ReadXmlPDX_DOM(fName);
                        }
                        else
                        {
                            fName = fName.ToLower();
                            fName = fName.Replace("falcon4_pdx.xml", "falcon4.pdx");
                            if (File.Exists(fName))
                            {
                                retPtData = ReadPtTableExtended(fName);
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Binary-only lookup: the given path first, then DefaultDir plus the default
                // binary name. ReadXml is left unchanged, and null is returned when neither file
                // exists.
                if (File.Exists(fName))
                {
                    retPtData = ReadPtTableExtended(fName);
                }
                else
                {
                    fName = DefaultDir + "falcon4.pdx";
                    if (File.Exists(fName))
                    {
                        retPtData = ReadPtTableExtended(fName);
                    }
                }
            }

            return retPtData;
        }

        /// <summary>
        /// Save PDX Table
        /// </summary>
        /// <param name="PtDataEntriesNew"> Return Extended data array </param>
        /// <param name="fileName"></param>
        public bool SavePDX(F4Structs.PtDataTypeExtended[] PtDataEntriesNew, string fName, ref bool ReadXml)
        {
            // Same contract as SavePD for extended records: null input returns false, the ref flag
            // picks XML or binary, binary write failures become false, and XML failures propagate.
            // The culture is set before the null check, so it changes even when nothing is saved.
            bool retSave = false;

            //Globalization
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            //

            if (PtDataEntriesNew == null)
            {
                return retSave;
            }
            if (ReadXml)
            {
                retSave = WriteXmlPDX(PtDataEntriesNew, fName);
            }
            else
            {
                byte[] aryPtDataBin = new byte[1];
                aryPtDataBin = WriteFalconPDX(PtDataEntriesNew);
                try
                {
                    // FileMode.Create truncates an existing file, so a shorter table leaves no
                    // stale trailing records.
                    using (FileStream stream = new FileStream(fName, FileMode.Create))
                    {
                        stream.Write(aryPtDataBin, 0, aryPtDataBin.Length);
                        stream.Close();
                        retSave = true;
                    }
                }
                catch (Exception)
                {
                    retSave = false;
                }
            }
            return retSave;
        }

        /// <summary>
        /// Pt table extended reading function
        /// </summary>
        /// <param name="PtTableFilePath"></param>
        /// <returns>Extended data array</returns>
        public F4Structs.PtDataTypeExtended[] ReadPtTableExtended(string PtTableFilePath)
        {
            // Binary layout for extended records: a two-byte count, then 28-byte records made of
            // six 4-byte floats (xOffset, yOffset, zOffset, maxheight, maxwidth, maxlength) and
            // four bytes (type, flags, rootIdx, branchIdx). Two records therefore need 2 + 2 × 28
            // = 58 bytes.
            if (!File.Exists(PtTableFilePath))
            {
                return null;
            }

            // *** read complete pt data file to byte array
            var OpenFileStream = new FileStream(PtTableFilePath, FileMode.Open, FileAccess.Read);
            byte[] aryPtBytes = new byte[(int)OpenFileStream.Length + 1];
            OpenFileStream.Read(aryPtBytes, 0, (int)OpenFileStream.Length);
            OpenFileStream.Close();     // Release file handle
            int i = 0;

            // Read in machine byte order, as WriteFalconPDX wrote it. Zero gives an empty array,
            // and a negative value makes the allocation below throw.
            short recordCount = BitConverter.ToInt16(aryPtBytes, i);
            i = i + 2;

            F4Structs.PtDataTypeExtended[] aryPtDataEntries = new F4Structs.PtDataTypeExtended[recordCount - 1 + 1];
            for (int x = 0; x <= recordCount - 1; x++)
            {
                // A new record is made for each entry. Fields outside the binary layout, such as
                // heading, branchNbr, taxiwayLetter, runwayNumber, runwaySide, parkingPointGroup
                // and isCrossingPoint, keep whatever a new PtDataTypeExtended holds.
                var recPTDataEntry = new F4Structs.PtDataTypeExtended();

                recPTDataEntry.xOffset = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.yOffset = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.zOffset = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.maxheight = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.maxwidth = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.maxlength = BitConverter.ToSingle(aryPtBytes, i); i = i + 4;
                recPTDataEntry.type = aryPtBytes[i]; i = i + 1;
                recPTDataEntry.flags = aryPtBytes[i]; i = i + 1;
                // Unlike the PtDataType layout, the root and branch bytes are kept here, so record
                // x begins at byte 2 + 28 × x; record 1 starts at byte 30.
                recPTDataEntry.rootIdx = aryPtBytes[i]; i = i + 1;
                recPTDataEntry.branchIdx = aryPtBytes[i]; i = i + 1;

                aryPtDataEntries[x] = recPTDataEntry;
            }

            return aryPtDataEntries; // Extended data array
        }

        /// <summary>
        /// Convert PT extended array to Binary
        /// </summary>
        /// <param name="PD"></param>
        /// <returns>Binary PT</returns>
        public byte[] WriteFalconPDX(F4Structs.PtDataTypeExtended[] PD)
        {
            // Assembled the same way as WriteFalconPD, but with 28-byte records from WritePDX: n
            // records give 2 + 28n bytes, and only the first two bytes of the four-byte Length are
            // stored as the count.
            byte[] retByte = new byte[1];
            int i = 0;      // Dynamic array index

            // Count of Pts
            Array aryBytes = BitConverter.GetBytes(PD.Length);
            Array.Resize(ref retByte, 2);
            Array.Copy(aryBytes, 0, retByte, i, 2);
            i = i + 2;

            // Single Pt data                                                   
            for (var x = 0; x <= PD.Length - 1; x++)
            {
                byte[] retByte2 = WritePDX(PD[x]);
                Array.Resize(ref retByte, retByte.Length + retByte2.Length);
                // Each record is copied at offset i, which equals the array length before the
                // resize, so records sit back to back with no padding.
                Array.Copy(retByte2, 0, retByte, i, retByte2.Length);
                i = i + retByte2.Length;
            }

            return retByte;
        }

        /// <summary>
        /// Convert PT extended to Byte
        /// </summary>
        /// <param name="PD"></param>
        /// <returns>Byte</returns>
        public byte[] WritePDX(F4Structs.PtDataTypeExtended PD)
        {
            // Builds exactly 28 bytes in the order ReadPtTableExtended reads them. Heading and the
            // taxiway, runway, parking and crossing values are not written, so a binary save
            // followed by a binary load does not carry them.
            byte[] retByte = new byte[1];
            int i = 0;

            // X offset
            Array aryBytes = BitConverter.GetBytes(PD.xOffset);
            Array.Resize(ref retByte, 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            // Y offset
            aryBytes = BitConverter.GetBytes(PD.yOffset);
            Array.Resize(ref retByte, retByte.Length + 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            // Z offset
            aryBytes = BitConverter.GetBytes(PD.zOffset);
            Array.Resize(ref retByte, retByte.Length + 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            // MaxHeight
            aryBytes = BitConverter.GetBytes(PD.maxheight);
            Array.Resize(ref retByte, retByte.Length + 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            // MaxWidth
            aryBytes = BitConverter.GetBytes(PD.maxwidth);
            Array.Resize(ref retByte, retByte.Length + 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            // MaxLength
            aryBytes = BitConverter.GetBytes(PD.maxlength);
            Array.Resize(ref retByte, retByte.Length + 4);
            Array.Copy(aryBytes, 0, retByte, i, 4);
            i = i + 4;

            // Type
            Array.Resize(ref retByte, retByte.Length + 1);
            retByte[i] = PD.type;
            i = i + 1;

            // Flags
            Array.Resize(ref retByte, retByte.Length + 1);
            retByte[i] = PD.flags;
            i = i + 1;

            // Root
            Array.Resize(ref retByte, retByte.Length + 1);
            retByte[i] = PD.rootIdx;
            i = i + 1;

            // Branch
            Array.Resize(ref retByte, retByte.Length + 1);
            retByte[i] = PD.branchIdx;
            i = i + 1;

            return retByte;
        }

        /// <summary>
        /// Xml Document based PDX reader function
        /// </summary>
        /// <param name="fName"></param>
        /// <returns></returns>
        public F4Structs.PtDataTypeExtended[] ReadXmlPDX_DOM(string fName)
        {
            // DOM reader for extended XML. It loads the whole document, sizes the result to the
            // number of /PDRecords/PD elements, and places each record at the index given by its
            // Num attribute, not by document order. Num must therefore run from 0 to count - 1. A
            // missing Num attribute or an index outside that range throws, and two PD elements
            // with the same Num leave some other slot unfilled.
            if (!File.Exists(fName))
            {
                return null;
            }

            F4Structs.PtDataTypeExtended[] aryPtDataEntries = new F4Structs.PtDataTypeExtended[0];
            // TakeoffIndex carries across PD elements in document order. It is reset to 0 at each
            // record whose Flags has bit value 2 set and incremented at each record with a
            // non-zero RootIdx, which gives those records consecutive branchNbr values.
            int TakeoffIndex = 0;

            XmlDocument doc = new XmlDocument();
            DateTime startTime = DateTime.Now;

            // XmlDocument.Load throws on malformed XML, so a broken file ends the load with an
            // exception rather than returning null.
            doc.Load(fName);

            // The XPath matches only PD elements that are direct children of a root named
            // PDRecords, so a differently named root yields zero records and an empty array.
            XmlNodeList nodeLst = doc.SelectNodes("/PDRecords/PD");
            int mNodeCnt = nodeLst.Count;

            Array.Resize(ref aryPtDataEntries, mNodeCnt);

            foreach (var item in nodeLst)
            {
                // Each node from this XPath result is an element, so the cast holds; its Num
                // attribute locates the record's slot before any field is read.
                var aa = (System.Xml.XmlNode)item;

                // For sync check
                string strNum = aa.Attributes.GetNamedItem("Num").Value;

                // Initializaiton
                aryPtDataEntries[Conversions.ToInteger(strNum)].xOffset = 0f;
                aryPtDataEntries[Conversions.ToInteger(strNum)].yOffset = 0f;
                aryPtDataEntries[Conversions.ToInteger(strNum)].zOffset = 0f;
                // These defaults are the values WriteXmlPDX omits: max sizes at PT_DEFAULT_SIZE,
                // and type, flags, rootIdx and branchIdx at 0. Setting them before the children
                // are read means an omitted element reads back as the value that caused it to be
                // omitted. For example, a record saved with maxheight 10000 has no MaxHeight
                // element and loads as 10000 again.
                aryPtDataEntries[Conversions.ToInteger(strNum)].maxheight = PT_DEFAULT_SIZE;
                aryPtDataEntries[Conversions.ToInteger(strNum)].maxwidth = PT_DEFAULT_SIZE;
                aryPtDataEntries[Conversions.ToInteger(strNum)].maxlength = PT_DEFAULT_SIZE;
                aryPtDataEntries[Conversions.ToInteger(strNum)].type = 0;
                aryPtDataEntries[Conversions.ToInteger(strNum)].flags = 0;
                aryPtDataEntries[Conversions.ToInteger(strNum)].rootIdx = 0;
                aryPtDataEntries[Conversions.ToInteger(strNum)].branchIdx = 0;
                // 360 matches the writer's rule of emitting Heading only below 360, so a record
                // without a Heading element comes back as 360.
                aryPtDataEntries[Conversions.ToInteger(strNum)].heading = 360f;

                // Children are matched by name in any order. Unknown elements are ignored, and a
                // field whose text is not numeric keeps the default set above.
                for (int i = 0; i <= aa.ChildNodes.Count - 1; i++)
                {
                    // X Offset (meters)
                    if (string.Equals(aa.ChildNodes[i].Name, "OffsetX"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].xOffset = Conversions.ToSingle(xa);
                        }
                    }
                    // Y Offset (meters)
                    if (string.Equals(aa.ChildNodes[i].Name, "OffsetY"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].yOffset = Conversions.ToSingle(xa);
                        }
                    }
                    // Z Offset (meters)
                    if (string.Equals(aa.ChildNodes[i].Name, "OffsetZ"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].zOffset = Conversions.ToSingle(xa);
                        }
                    }
                    // MaxHeight
                    if (string.Equals(aa.ChildNodes[i].Name, "MaxHeight"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].maxheight = Conversions.ToSingle(xa);
                        }
                    }
                    // MaxWidth
                    if (string.Equals(aa.ChildNodes[i].Name, "MaxWidth"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].maxwidth = Conversions.ToSingle(xa);
                        }
                    }
                    // MaxLength
                    if (string.Equals(aa.ChildNodes[i].Name, "MaxLength"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].maxlength = Conversions.ToSingle(xa);
                        }
                    }
                    // Type
                    if (string.Equals(aa.ChildNodes[i].Name, "Type"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            // As in ReadXmlPD, a Type value outside 0 to 255 makes
                            // Conversions.ToByte throw and stops the whole load.
                            aryPtDataEntries[Conversions.ToInteger(strNum)].type = Conversions.ToByte(xa);
                        }
                    }
                    // Flags
                    if (string.Equals(aa.ChildNodes[i].Name, "Flags"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].flags = Conversions.ToByte(xa);
                        }
                    }
                    // RootIdx
                    if (string.Equals(aa.ChildNodes[i].Name, "RootIdx"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].rootIdx = Conversions.ToByte(xa);
                        }
                    }
                    // BranchIdx
                    if (string.Equals(aa.ChildNodes[i].Name, "BranchIdx"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].branchIdx = Conversions.ToByte(xa);
                        }
                    }
                    // Heading
                    if (string.Equals(aa.ChildNodes[i].Name, "Heading"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].heading = Conversions.ToSingle(xa);
                        }
                    }
                    // TakeoffPoint
                    if (string.Equals(aa.ChildNodes[i].Name, "Flags") && (aryPtDataEntries[Conversions.ToInteger(strNum)].flags & 2) > 0)
                    {
                        //' takeoff points 
                        TakeoffIndex = 0;
                    }
                    // BranchNbr
                    if (string.Equals(aa.ChildNodes[i].Name, "RootIdx") && aryPtDataEntries[Conversions.ToInteger(strNum)].rootIdx != 0)
                    {
                        // This test runs when the RootIdx child is reached, after the Flags test
                        // for the same record, because the writer puts Flags before RootIdx.
                        // Example: A has Flags 2 and no root, B has RootIdx 1, C has RootIdx 1,
                        // and D has Flags 2 and RootIdx 1. The counter resets at A, so B gets
                        // branchNbr 1 and C gets 2; it resets again at D, so D gets 1.
                        TakeoffIndex = TakeoffIndex + 1;
                        aryPtDataEntries[Conversions.ToInteger(strNum)].branchNbr = TakeoffIndex;
                    }
                    // TaxiwayLetter
                    if (string.Equals(aa.ChildNodes[i].Name, "TaxiwayLetter"))
                    {
                        // The four integer fields from here on are not reset before the children
                        // are read, so when their elements are absent they keep the value of the
                        // new array slot.
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].taxiwayLetter = Conversions.ToInteger(xa);
                        }
                    }
                    // RunwayNumber
                    if (string.Equals(aa.ChildNodes[i].Name, "RunwayNumber"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].runwayNumber = Conversions.ToInteger(xa);
                        }
                    }
                    // RunwaySide
                    if (string.Equals(aa.ChildNodes[i].Name, "RunwaySide"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].runwaySide = Conversions.ToInteger(xa);
                        }
                    }
                    // ParkingPointGroup
                    if (string.Equals(aa.ChildNodes[i].Name, "ParkingPointGroup"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].parkingPointGroup = Conversions.ToInteger(xa);
                        }
                    }
                    // CrossingPoint
                    if (string.Equals(aa.ChildNodes[i].Name, "CrossingPoint"))
                    {
                        string xa = aa.ChildNodes.Item(i).InnerText;
                        if (Information.IsNumeric(xa))
                        {
                            // A numeric CrossingPoint counts as true only when it is greater than
                            // zero. Zero, a negative number, or any text other than "true" in any
                            // letter case leaves the flag as it was; nothing here sets it to
                            // false.
                            if (Conversions.ToDouble(xa) > 0)
                            {
                                aryPtDataEntries[Conversions.ToInteger(strNum)].isCrossingPoint = true;
                            }
                        }
                        else if (string.Equals(xa.ToLower(), "true"))
                        {
                            aryPtDataEntries[Conversions.ToInteger(strNum)].isCrossingPoint = true;
                        }
                    }
                }
            }

            // A document with no PD elements returns an empty array.
            return aryPtDataEntries; // Extended Data
        }

        /// <summary>
        /// XmlReader based PDX reader function
        /// </summary>
        /// <param name="fName"></param>
        /// <returns></returns>
        public F4Structs.PtDataTypeExtended[] ReadXmlPDX(string fName)
        {
            // Streaming counterpart of ReadXmlPDX_DOM, with the same field names and branchNbr
            // counter. Records are appended in document order, Num is not used for placement, and
            // no defaults are filled in first, so an omitted MaxHeight or Heading leaves the field
            // at the value of a new array slot rather than PT_DEFAULT_SIZE or 360. It does not set
            // the thread culture, so parsing follows whatever culture the caller's thread has.
            if (!File.Exists(fName))
            {
                return null;
            }

            F4Structs.PtDataTypeExtended[] aryPtDataEntries = new F4Structs.PtDataTypeExtended[0];
            int TakeoffIndex = 0;
            DateTime startTime = DateTime.Now;
            using (XmlReader reader = System.Xml.XmlReader.Create(fName))
            {
                int recordCount = 0;
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        // header data
                        if (!string.Equals(reader.Name.ToString(), "PDRecords"))
                        {
                            if (string.Equals(reader.Name.ToString(), "PD"))
                            {
                                string strPDNum = reader["Num"];
                                recordCount = recordCount + 1;
                                // Each PD start tag grows the array by one, and every later field
                                // element writes to index recordCount - 1, the record just added.
                                Array.Resize(ref aryPtDataEntries, recordCount);
                            }
                        }
                    }

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string aaData = reader.Name;
                        reader.Read();
                        // Same one-node peek and empty-on-newline rule as ReadXmlPD: the text node
                        // after the start tag supplies the value, and anything empty or containing
                        // Environment.NewLine becomes "".
                        string strData = !(!string.IsNullOrEmpty(reader.Value) && !reader.Value.Contains(Environment.NewLine)) ? "" : reader.Value;

                        // Check Data Tag and store in data structure field    
                        // X Offset (meters)
                        if (string.Equals(aaData, "OffsetX") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].xOffset = Conversions.ToSingle(strData);
                        }
                        // Y Offset (meters)
                        if (string.Equals(aaData,"OffsetY") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].yOffset = Conversions.ToSingle(strData);
                        }
                        // Z Offset (meters)
                        if (string.Equals(aaData,"OffsetZ") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].zOffset = Conversions.ToSingle(strData);
                        }
                        // MaxHeight
                        if (string.Equals(aaData,"MaxHeight") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].maxheight = Conversions.ToSingle(strData);
                        }
                        // MaxWidth
                        if (string.Equals(aaData,"MaxWidth") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].maxwidth = Conversions.ToSingle(strData);
                        }
                        // MaxLength
                        if (string.Equals(aaData,"MaxLength") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].maxlength = Conversions.ToSingle(strData);
                        }
                        // Type
                        if (string.Equals(aaData,"Type") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].type = Conversions.ToByte(strData);
                        }
                        // Flags
                        if (string.Equals(aaData,"Flags") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].flags = Conversions.ToByte(strData);
                        }
                        // RootIdx
                        if (string.Equals(aaData,"RootIdx") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].rootIdx = Conversions.ToByte(strData);
                        }
                        // BranchIdx
                        if (string.Equals(aaData,"BranchIdx") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].branchIdx = Conversions.ToByte(strData);
                        }
                        // Heading
                        if (string.Equals(aaData,"Heading") && (Information.IsNumeric(strData)) )
                        {
                            aryPtDataEntries[recordCount - 1].heading = Conversions.ToSingle(strData);
                        }

                        // (internal for flags and branching)
                        if (string.Equals(aaData, "Flags") && recordCount > 0 && (aryPtDataEntries[recordCount - 1].flags & 2) > 0)
                        {
                            //' takeoff points 
                            TakeoffIndex = 0;
                        }
                        //' get branching
                        if (string.Equals(aaData, "RootIdx") && recordCount > 0 && aryPtDataEntries[recordCount - 1].rootIdx != 0)
                        {
                            // The recordCount > 0 checks in the two counter tests keep a Flags or
                            // RootIdx element that comes before the first PD from indexing -1. The
                            // numbering follows the same rule as the DOM reader: reset on flags
                            // bit value 2, increment on a non-zero root.
                            TakeoffIndex = TakeoffIndex + 1;
                            aryPtDataEntries[recordCount - 1].branchNbr = TakeoffIndex;
                        }

                        // Tag TaxiwayLetter field
                        if (string.Equals(aaData, "TaxiwayLetter") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].taxiwayLetter = Conversions.ToInteger(strData);
                        }

                        // Tag RunwayNumber field
                        if (string.Equals(aaData, "RunwayNumber") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].runwayNumber = Conversions.ToInteger(strData);
                        }

                        // Tag RunwaySide field
                        if (string.Equals(aaData, "RunwaySide") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].runwaySide = Conversions.ToInteger(strData);
                        }

                        // Tag ParkingPointGroup field
                        if (string.Equals(aaData, "ParkingPointGroup") && (Information.IsNumeric(strData)))
                        {
                            aryPtDataEntries[recordCount - 1].parkingPointGroup = Conversions.ToInteger(strData);
                        }

                        // Tag CrossingPoint field
                        if (string.Equals(aaData, "CrossingPoint"))
                        {
                            // Independent char/integer implementation
                            if (Information.IsNumeric(strData) && Conversions.ToDouble(strData) > 0)
                            {
                                // Here the numeric test and the greater-than-zero test are
                                // combined, so a numeric 0 falls through to the text comparison,
                                // which it fails. The outcome matches the DOM reader: only a
                                // positive number or "true" in any letter case sets the flag.
                                aryPtDataEntries[recordCount - 1].isCrossingPoint = true;
                            }
                            else if (string.Equals(strData.ToLower(), "true"))
                            {
                                aryPtDataEntries[recordCount - 1].isCrossingPoint = true;
                            }
                        }
                    }
                }
            }

            // An empty array when the file has no PD elements; null only when the file does not
            // exist.
            return aryPtDataEntries; // Extended Data
        }

        /// <summary>
        /// WriteXmlPDX
        /// </summary> 
        /// <param name="PtDataEntriesNew"> //' PtData array changes to the extended data format</param>
        /// <param name="fName">PDX file path</param>
        /// <returns></returns>
        public bool WriteXmlPDX(F4Structs.PtDataTypeExtended[] PtDataEntriesNew, string fName)
        {
            // Writes the extended table to a temporary file beside fName (for points.xml,
            // points_Temp.xml in the same folder), then replaces fName with a copy and removes the
            // temp file. If writing the XML throws, fName has not yet been deleted and stays as it
            // was. Fields equal to the DOM readers' defaults are omitted, so a save followed by
            // ReadXmlPDX_DOM returns the same values within the three-decimal rounding.
            bool retWriteXML = false;

            if (PtDataEntriesNew == null)
            {
                return retWriteXML;
            }

            //' Temp file
            string TempFile = Path.GetDirectoryName(fName) + @"\" + Path.GetFileNameWithoutExtension(fName) + "_Temp.xml";

            //'Globalization
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
            
            File.Delete(TempFile); // a temp file an earlier save left is not reused
            if (!File.Exists(TempFile))
            {
                // Same four-space indentation as WriteXmlPD; the readers match child elements by
                // name, so the whitespace does not change what they store.
                XmlWriter writer = XmlWriter.Create(TempFile, new XmlWriterSettings()
                {
                    Indent = true,
                    IndentChars = "    ",
                });

                //'**** header
                writer.WriteStartDocument();
                // Root name required by the /PDRecords/PD path in ReadXmlPDX_DOM and
                // ReadXmlSeparatePDX.
                writer.WriteStartElement("PDRecords");


                //' LVL4 PtDataEntries
                for (var x = 0; x <= PtDataEntriesNew.Length - 1; x++)
                {
                    //'Globalization
                    nfi.NumberDecimalDigits = 9;

                    writer.WriteStartElement("PD");

                    // Num is the array index, which ReadXmlPDX_DOM uses to put the record back in
                    // the same slot.
                    writer.WriteAttributeString("Num", Convert.ToString(x));

                    //'Globalization
                    nfi.NumberDecimalDigits = 3;

                    //***** Global.Math.Round 2021-10-07
                    double dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                    // Each float is rounded to three decimals by scaling by 10^3, rounding half
                    // away from zero, and scaling back, then printed with format "F" and nfi's
                    // three decimal digits. nfi comes from en-US without user overrides, so the
                    // separator is '.'. Example: 12.3456f becomes 12345.6 after scaling, rounds to
                    // 12346, and is written as "12.346"; 0.0625f gives 62.5, which rounds away
                    // from zero to 63 and is written as "0.063".
                    double dblRtn = PtDataEntriesNew[x].xOffset;
                    dblRtn = dblRtn * dblScale;
                    dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                    // Offsets are written for every record, even when zero, so OffsetX, OffsetY
                    // and OffsetZ are present in each PD element this method writes.
                    writer.WriteElementString("OffsetX", (dblRtn / dblScale).ToString("F", nfi));

                    //'Globalization
                    nfi.NumberDecimalDigits = 3;

                    //***** Global.Math.Round 2021-10-07
                    dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                    dblRtn = PtDataEntriesNew[x].yOffset;
                    dblRtn = dblRtn * dblScale;
                    dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                    writer.WriteElementString("OffsetY", (dblRtn / dblScale).ToString("F", nfi));


                    //'Globalization
                    nfi.NumberDecimalDigits = 3;

                    //***** Global.Math.Round 2021-10-07
                    dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                    dblRtn = PtDataEntriesNew[x].zOffset;
                    dblRtn = dblRtn * dblScale;
                    dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                    writer.WriteElementString("OffsetZ", (dblRtn / dblScale).ToString("F", nfi));


                    //'Globalization
                    nfi.NumberDecimalDigits = 3;

                    // Max sizes at or above PT_DEFAULT_SIZE are left out, and the DOM reader
                    // restores exactly PT_DEFAULT_SIZE for them, so a stored maxheight of 12000
                    // loads back as 10000.
                    if (PtDataEntriesNew[x].maxheight < PT_DEFAULT_SIZE)
                    {
                        //***** Global.Math.Round 2021-10-07
                        dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                        dblRtn = PtDataEntriesNew[x].maxheight;
                        dblRtn = dblRtn * dblScale;
                        dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("MaxHeight", (dblRtn / dblScale).ToString("F", nfi));
                    }
                    if (PtDataEntriesNew[x].maxwidth < PT_DEFAULT_SIZE)
                    {
                        //'Globalization
                        nfi.NumberDecimalDigits = 3;

                        //***** Global.Math.Round 2021-10-07
                        dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                        dblRtn = PtDataEntriesNew[x].maxwidth;
                        dblRtn = dblRtn * dblScale;
                        dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("MaxWidth", (dblRtn / dblScale).ToString("F", nfi));
                    }
                    if (PtDataEntriesNew[x].maxlength < PT_DEFAULT_SIZE)
                    {
                        //'Globalization
                        nfi.NumberDecimalDigits = 3;

                        //***** Global.Math.Round 2021-10-07
                        dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                        dblRtn = PtDataEntriesNew[x].maxlength;
                        dblRtn = dblRtn * dblScale;
                        dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("MaxLength", (dblRtn / dblScale).ToString("F", nfi));
                    }
                    // Byte fields are written only when non-zero, matching the zero defaults the
                    // DOM reader sets before reading children.
                    if (PtDataEntriesNew[x].type != 0)
                    {
                        writer.WriteElementString("Type", PtDataEntriesNew[x].type.ToString());
                    }
                    if (PtDataEntriesNew[x].flags != 0)
                    {
                        writer.WriteElementString("Flags", PtDataEntriesNew[x].flags.ToString());
                    }
                    if (PtDataEntriesNew[x].rootIdx != 0)
                    {
                        writer.WriteElementString("RootIdx", PtDataEntriesNew[x].rootIdx.ToString());
                    }
                    if (PtDataEntriesNew[x].branchIdx != 0)
                    {
                        writer.WriteElementString("BranchIdx", PtDataEntriesNew[x].branchIdx.ToString());
                    }
                    // Heading is written only below 360, with the same three-decimal rounding; 360
                    // or more is omitted and read back as 360 by the DOM reader.
                    if (PtDataEntriesNew[x].heading < 360)
                    {
                        //'Globalization
                        nfi.NumberDecimalDigits = 3;

                        //***** Global.Math.Round 2021-10-07
                        dblScale = Math.Pow(10, nfi.NumberDecimalDigits);
                        dblRtn = PtDataEntriesNew[x].heading;
                        dblRtn = dblRtn * dblScale;
                        dblRtn = System.Math.Round(dblRtn, MidpointRounding.AwayFromZero);
                        writer.WriteElementString("Heading", (dblRtn / dblScale).ToString("F", nfi));

                        }
                    // The three taxiway and runway values are written together whenever any one of
                    // them is non-zero, so a record with only RunwaySide set still gets
                    // TaxiwayLetter and RunwayNumber elements holding 0.
                    if (PtDataEntriesNew[x].taxiwayLetter != 0 | PtDataEntriesNew[x].runwayNumber !=0 | PtDataEntriesNew[x].runwaySide != 0)
                    {
                        writer.WriteElementString("TaxiwayLetter", PtDataEntriesNew[x].taxiwayLetter.ToString());
                        writer.WriteElementString("RunwayNumber", PtDataEntriesNew[x].runwayNumber.ToString());
                        writer.WriteElementString("RunwaySide", PtDataEntriesNew[x].runwaySide.ToString());
                    }
                    // parkingPointGroup is omitted at 0, and the readers leave it at the new-slot
                    // value when it is absent.
                    if (PtDataEntriesNew[x].parkingPointGroup !=0)
                    {
                        writer.WriteElementString("ParkingPointGroup", PtDataEntriesNew[x].parkingPointGroup.ToString());
                    }

                    // CrossingPoint needs a special consideration
                    if (PtDataEntriesNew[x].isCrossingPoint)
                    {
                        // Written as the text "true", which all three extended XML readers accept
                        // through their case-insensitive text comparison; a false value is
                        // expressed by leaving the element out.
                        writer.WriteElementString("CrossingPoint", "true");
                    }

                    writer.WriteEndElement();
                }

                //' termination
                writer.WriteEndDocument();
                // Closing the writer flushes the XML to the temp file before the newline is
                // appended and before the copy.
                writer.Close();

                // Add a new line
                using (StreamWriter textFileTmp = File.AppendText(TempFile))
                {
                    // Appends a trailing newline to the temp file after the writer has closed it,
                    // so the copied file ends with a line break.
                    textFileTmp.WriteLine("");
                }
            }


            // Check if file is already existing and delete it
            if (File.Exists(fName))
            {
                // File.Copy is called without the overwrite flag, so the existing target has to be
                // removed first.
                File.Delete(fName);
            }
            // Copying rather than moving leaves the temp file in place, which is why it is deleted
            // explicitly below.
            File.Copy(TempFile, fName);

            // Remove the temp file
            if (File.Exists(TempFile))
            {
                File.Delete(TempFile);
            }

            retWriteXML = true;

            return retWriteXML;
        }

        /// <summary>
        /// Processing Pdx Files from multiple objective folder
        /// </summary>
        /// <param name="NewDirPath"></param>
        /// <returns></returns>
        public F4Structs.PtDataTypeExtended[] ReadXmlSeparatePDX(string NewDirPath)
        {
            // Builds one combined extended table from the immediate subdirectories of NewDirPath
            // that each contain their own XML file. For a subdirectory X, the file is X with "OCD"
            // replaced by "PDX", plus .xml, inside X; for example, subdirectory OCD_12 is read
            // from OCD_12\PDX_12.xml. Each file's records are appended after those already
            // gathered, using the same defaults and parsing as ReadXmlPDX_DOM. Null is returned
            // only for a missing directory.
            if (!Directory.Exists(NewDirPath))
            {
                return null;
            }

            F4Structs.PtDataTypeExtended[] aryPtAll = new F4Structs.PtDataTypeExtended[0];
            // TakeoffIndex is declared once for the whole call and is not reset between files, so
            // branchNbr numbering continues from one file into the next until a record with flags
            // bit value 2 resets it.
            int TakeoffIndex = 0;

            //'Selecting files one by one from the list
            DirectoryInfo di = new DirectoryInfo(NewDirPath);
            // Subdirectories are taken in the order GetDirectories returns them.
            // ReadXmlPdxItemCount walks the same list the same way, so its First values line up
            // with the positions used here as long as the folder contents do not change between
            // the two calls.
            var diArr = di.GetDirectories();

            for (var i = 0; i <= diArr.Length - 1; i++)
            {
                string BasefName = (diArr[i].Name).ToString();
                BasefName = BasefName.Replace("OCD", "PDX");
                // Replace changes every occurrence of "OCD" in the folder name, and a name without
                // it is used unchanged, so folder abc is read from abc\abc.xml.
                string fName = diArr[i].FullName + @"\" + BasefName + ".xml";

                // Subdirectories without that file are skipped and add no records.
                if (File.Exists(fName))
                {
                    XmlDocument doc = new XmlDocument();
                    DateTime startTime = DateTime.Now;

                    doc.Load(fName);

                    var nodeLst = doc.SelectNodes("/PDRecords/PD");
                    // TotalNodes is the number of slots added for this file, whatever Num values
                    // its elements carry.
                    int TotalNodes = nodeLst.Count;

                    // Preserve existing entries
                    int currCount = aryPtAll.Length;
                    // currCount, taken before the resize, is the first index for this file's
                    // records. For example, after a first file of 4 records, a second file of 3
                    // records fills indexes 4, 5 and 6.
                    Array.Resize(ref aryPtAll, aryPtAll.Length + TotalNodes);

                    foreach (var item in nodeLst)
                    {
                        var aa = (System.Xml.XmlNode)item;

                        // For sync check
                        int strNum = Conversions.ToInteger(aa.Attributes.GetNamedItem("Num").Value);

                        // Current index
                        int CurIdx = currCount + strNum; // Add

                        // Initializaiton
                        aryPtAll[CurIdx].xOffset = 0f;
                        // Num is local to its own file and offset by currCount, so it must run
                        // from 0 to count - 1 within each file. Otherwise the record lands in
                        // another file's range or outside the array, which throws. The defaults
                        // set here are the same ones WriteXmlPDX omits.
                        aryPtAll[CurIdx].yOffset = 0f;
                        aryPtAll[CurIdx].zOffset = 0f;
                        aryPtAll[CurIdx].maxheight = PT_DEFAULT_SIZE;
                        aryPtAll[CurIdx].maxwidth = PT_DEFAULT_SIZE;
                        aryPtAll[CurIdx].maxlength = PT_DEFAULT_SIZE;
                        aryPtAll[CurIdx].type = 0;
                        aryPtAll[CurIdx].flags = 0;
                        aryPtAll[CurIdx].rootIdx = 0;
                        aryPtAll[CurIdx].branchIdx = 0;
                        aryPtAll[CurIdx].heading = 360;

                        // Field parsing below matches ReadXmlPDX_DOM: children may come in any
                        // order, non-numeric text is ignored, and byte fields above 255 throw.
                        for (int j = 0; j <= aa.ChildNodes.Count - 1; j++)
                        {
                            // X Offset (meters)
                            if (string.Equals(aa.ChildNodes[j].Name,"OffsetX"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].xOffset = Conversions.ToSingle(xa);
                                }
                            }
                            // Y Offset (meters)
                            if (string.Equals(aa.ChildNodes[j].Name,"OffsetY"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].yOffset = Conversions.ToSingle(xa);
                                }
                            }
                            // Z Offset (meters)
                            if (string.Equals(aa.ChildNodes[j].Name,"OffsetZ"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].zOffset = Conversions.ToSingle(xa);
                                }
                            }
                            // MaxHeight
                            if (string.Equals(aa.ChildNodes[j].Name,"MaxHeight"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].maxheight = Conversions.ToSingle(xa);
                                }
                            }
                            // MaxWidth
                            if (string.Equals(aa.ChildNodes[j].Name,"MaxWidth"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].maxwidth = Conversions.ToSingle(xa);
                                }
                            }
                            // MaxLength
                            if (string.Equals(aa.ChildNodes[j].Name,"MaxLength"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].maxlength = Conversions.ToSingle(xa);
                                }
                            }
                            // Type
                            if (string.Equals(aa.ChildNodes[j].Name,"Type"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].type = Conversions.ToByte(xa);
                                }
                            }
                            // Flags
                            if (string.Equals(aa.ChildNodes[j].Name,"Flags"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].flags = Conversions.ToByte(xa);
                                }
                            }
                            // RootIdx
                            if (string.Equals(aa.ChildNodes[j].Name,"RootIdx"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].rootIdx = Conversions.ToByte(xa);
                                }
                            }
                            // BranchIdx
                            if (string.Equals(aa.ChildNodes[j].Name,"BranchIdx"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].branchIdx = Conversions.ToByte(xa);
                                }
                            }
                            // Heading
                            if (string.Equals(aa.ChildNodes[j].Name,"Heading"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].heading = Conversions.ToSingle(xa);
                                }
                            }
                            // TakeoffPoint
                            if (string.Equals(aa.ChildNodes[j].Name, "Flags") && (aryPtAll[CurIdx].flags & 2) > 0)
                            {
                                //' takeoff points 
                                TakeoffIndex = 0;
                            }
                            // BranchNbr
                            if (string.Equals(aa.ChildNodes[j].Name, "RootIdx") && aryPtAll[CurIdx].rootIdx != 0)
                            {
                                // Example over two files: if file 1 ends with branchNbr 3 and file
                                // 2 opens with a RootIdx 2 record before any Flags 2 record, that
                                // record gets branchNbr 4.
                                TakeoffIndex = TakeoffIndex + 1;
                                aryPtAll[CurIdx].branchNbr = TakeoffIndex;
                            }
                            // TaxiwayLetter
                            if (string.Equals(aa.ChildNodes[j].Name, "TaxiwayLetter"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].taxiwayLetter = Conversions.ToInteger(xa);
                                }
                            }
                            // RunwayNumber
                            if (string.Equals(aa.ChildNodes[j].Name, "RunwayNumber"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].runwayNumber = Conversions.ToInteger(xa);
                                }
                            }
                            // RunwaySide
                            if (string.Equals(aa.ChildNodes[j].Name, "RunwaySide"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].runwaySide = Conversions.ToInteger(xa);
                                }
                            }
                            // ParkingPointGroup
                            if (string.Equals(aa.ChildNodes[j].Name, "ParkingPointGroup"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    aryPtAll[CurIdx].parkingPointGroup = Conversions.ToInteger(xa);
                                }
                            }
                            // CrossingPoint
                            if (string.Equals(aa.ChildNodes[j].Name, "CrossingPoint"))
                            {
                                string xa = aa.ChildNodes.Item(j).InnerText;
                                if (Information.IsNumeric(xa))
                                {
                                    if (Conversions.ToDouble(xa) > 0)
                                    {
                                        aryPtAll[CurIdx].isCrossingPoint = true;
                                    }
                                }
                                else if (string.Equals(xa.ToLower(), "true"))
                                {
                                    aryPtAll[CurIdx].isCrossingPoint = true;
                                }
                            }
                        }
                    }
                }
            }

            // An empty array when the directory exists but no subdirectory holds a matching file.
            return aryPtAll; // Extended Data
        }

        /// <summary>
        /// ReadXmlPdxItemCount
        /// </summary>
        /// <param name="NewDirPath"></param>
        /// <returns>ItemCountVec</returns>
        public F4Structs.ItemCountVec[] ReadXmlPdxItemCount(string NewDirPath)
        {
            // Returns one entry per immediate subdirectory, at the same position as in
            // GetDirectories. First is where that directory's records begin in the array
            // ReadXmlSeparatePDX builds, and Count is its number of PD elements. Only the PD
            // elements are counted; their contents are not parsed.
            if (!Directory.Exists(NewDirPath))
            {
                return null;
            }

            F4Structs.ItemCountVec[] mIndexBase = new F4Structs.ItemCountVec[0];

            //' Selecting files one by one from the list            
            DirectoryInfo di = new DirectoryInfo(NewDirPath);
            var diArr = di.GetDirectories();
            // Sized to all subdirectories, including those without a file, so index i refers to
            // diArr[i]. Entries for directories without a file keep the values of a new array
            // slot.
            Array.Resize(ref mIndexBase, diArr.Length);

            int mIndex = 0;
            for (var i = 0; i <= diArr.Length - 1; i++)
            {
                string BasefName = (diArr[i]?.Name).ToString();
                BasefName = BasefName.Replace("OCD", "PDX");
                string fName = diArr[i].FullName + @"\" + BasefName + ".xml";
                if (File.Exists(fName))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fName);
                    var nodeLst = doc.SelectNodes("/PDRecords/PD");
                    // XmlDocument.Load parses the whole file just to count its PD elements, and a
                    // malformed file throws here as it does in the reader.
                    int TotalNodes = nodeLst.Count;

                    // Count only
                    mIndexBase[i].First = mIndex;
                    // Example: subdirectories A with 4 PD elements, B with no file, and C with 3
                    // give A First 0 Count 4, B untouched, and C First 4 Count 3. These match the
                    // offsets ReadXmlSeparatePDX uses, because both skip B without advancing.
                    mIndexBase[i].Count = TotalNodes;

                    // Put the next available starting position.
                    mIndex += TotalNodes;
                }
            }

            // Null only when NewDirPath does not exist.
            return mIndexBase;
        }
        #endregion // PDX4
    }
}
