/*
 * Reads and writes tables of radar records in two formats: a packed binary file and an indented
 * XML file that stores values in human-readable units. LoadRCD chooses the format. It tries XML
 * first when the caller's flag asks for it and falls back to the binary file name, then tries the
 * same two names in a default directory. It clears the ref flag when the binary file was used, so
 * a later SaveRCD with that flag writes the same format back. The binary path (ReadRadarTable,
 * WriteFalconRCD, WriteRCD) shares one fixed 58-byte record layout after a 2-byte count. The XML
 * path (ReadXmlRCD, WriteXmlRCD) converts units in opposite directions and rounds on write.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;

using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace BMSUtils
{
    /// <summary>
    /// The class has no fields, so its only state is the file system and the thread culture LoadRCD
    /// sets; one instance can serve any number of loads and saves.
    /// </summary>
    public class RadarTable
    {

        // =========================================================================
        // Read in the radar data file(s)
        // =========================================================================
        public F4Structs.RadarDataType[] LoadRCD(string DefaultDir, string fName, ref bool ReadXml)
        {
            // The culture change stays on the calling thread after this method returns. It makes
            // the VB Conversions calls in ReadXmlRCD parse '.' as the decimal separator whatever
            // the user's regional settings are.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";

            F4Structs.RadarDataType[] RadarDat = null;

            // Search order with ReadXml true: fName as given, then fName with the XML file name
            // swapped for the binary one, then DefaultDir plus the XML name, then DefaultDir plus
            // the binary name. The first file that exists wins.
            if (ReadXml)
            {
                // Try the 'fName' file first...
                if (File.Exists(fName))
                {
                    RadarDat = ReadXmlRCD(fName);
                }
                else
                {
                    // Could be a Falcon 4.0 file...
                    fName = fName.ToLower();
                    // Replace only acts on the lower-cased XML file name. If fName doesn't contain
                    // it, fName stays as it is and the next File.Exists tests the same path again,
                    // lower-cased.
                    fName = fName.Replace("falcon4_rcd.xml", "falcon4.rcd");

                    if (File.Exists(fName))
                    {
                        // Clearing the ref flag tells the caller the data came from the binary
                        // format, so passing the same flag to SaveRCD writes binary rather than
                        // XML.
                        RadarDat = ReadRadarTable(fName);
                        // Switch off flag to read Xml
                        ReadXml = false;
                    }
                    else
                    {
                        // DefaultDir is joined by plain concatenation, so it has to end with a
                        // path separator for this to name a file inside it.
                        fName = DefaultDir + "falcon4_rcd.xml";

                        // Try the 'DefaultDir' SnapXml file now...
                        if (File.Exists(fName))
                        {
                            RadarDat = ReadXmlRCD(fName);
                        }
                        else
                        {
                            fName = fName.ToLower();
                            fName = fName.Replace("falcon4_rcd.xml", "falcon4.rcd");

                            if (File.Exists(fName))
                            {
                                RadarDat = ReadRadarTable(fName);
                                // Switch off flag to read Xml
                                ReadXml = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // With ReadXml false, the XML names are never tried; only fName and then
                // DefaultDir plus the binary name are checked.
                if (File.Exists(fName))
                {
                    RadarDat = ReadRadarTable(fName);
                }
                else
                {
                    fName = DefaultDir + "falcon4.rcd";

                    if (File.Exists(fName))
                    {
                        RadarDat = ReadRadarTable(fName);
                    }
                }
            }

            // Stays null when none of the candidate files exists, so callers have to test for null
            // rather than for an empty array.
            return RadarDat;
        }

        // =========================================================================
        // Write out the radar data file(s)
        // =========================================================================
        public bool SaveRCD(F4Structs.RadarDataType[] RadarDataTable, string fName, ref bool ReadXml)
        {
            bool isOkay = false;

            // A null table is refused before any file is touched, so an existing file at fName is
            // left as it was.
            if (Information.IsNothing(RadarDataTable))
            {
                return false;
            }

            // The same flag LoadRCD may have cleared decides the output format here.
            if (ReadXml)
            {
                // Write out the radar (XmlRCD) file...
                isOkay = WriteXmlRCD(RadarDataTable, fName);
            }
            else
            {
                byte[] outByt = new byte[1];

                // Write out the radar (Falcon RCD) file...
                outByt = this.WriteFalconRCD(RadarDataTable);

                try
                {
                    // FileMode.Create truncates an existing file, so the new bytes fully replace
                    // the old ones rather than overwriting only a prefix.
                    using (FileStream outStream = new FileStream(fName, FileMode.Create))
                    {
                        outStream.Write(outByt, 0, outByt.Length);

                        // Close the file
                        outStream.Close();

                        isOkay = true;
                    }
                }
                catch (Exception)
                {
                    // Any I/O failure, for example a read-only target or a missing directory, is
                    // reported only as false; the exception itself is dropped.
                    isOkay = false;
                }
            }

            return isOkay;
        }

        // C# Structures do not copy like Visual Basic .NET structures!
        // We have to 'hand copy' the structure data...
        public F4Structs.RadarDataType CopyRadarDataType(ref F4Structs.RadarDataType src)
        {

            // dst is not initialised with new, so C# requires every field to be assigned before it
            // can be returned. A field added to RadarDataType has to be added to this list or the
            // method stops compiling.
            F4Structs.RadarDataType dst;

            dst.BeamHalfAngle = src.BeamHalfAngle;
            dst.ChaffChance = src.ChaffChance;
            dst.CoastTime = src.CoastTime;
            dst.flag = src.flag;
            dst.JammingPenalty = src.JammingPenalty;
            dst.Lethality = src.Lethality;
            dst.LookDownPenalty = src.LookDownPenalty;
            dst.Name = src.Name;
            dst.NominalRange = src.NominalRange;
            dst.NotchPenalty = src.NotchPenalty;
            dst.NotchSpeed = src.NotchSpeed;
            // Lethality is an array, so this assignment copies only the reference: dst and src
            // share one Lethality array, and writing dst.Lethality[0] changes src too.
            dst.RDRDataInd = src.RDRDataInd;
            dst.RWRsound = src.RWRsound;
            dst.RWRsymbol = src.RWRsymbol;
            dst.ScanHalfAngle = src.ScanHalfAngle;
            dst.SweepRate = src.SweepRate;

            return dst;
        }

        public F4Structs.RadarDataType[] ReadRadarTable(string RadarTableFilePath)
        {
            // Unlike LoadRCD, this method doesn't try any other file name; a missing path just
            // yields null.
            if (!File.Exists(RadarTableFilePath))
            {
                return null;
            }

            // Open the file
            FileStream inStream = new FileStream(RadarTableFilePath, FileMode.Open, FileAccess.Read);
            // The whole file is read into memory at once; the buffer is one byte longer than the
            // file.
            byte[] inByt = new byte[(int)inStream.Length + 1];

            inStream.Read(inByt, 0, (int)inStream.Length);

            // Close the file
            inStream.Close();

            int Loc = 0;

            // The first two bytes hold the record count as a signed 16-bit value in the platform's
            // byte order, the same order BitConverter uses for every field below.
            short RadarDataTableSize = BitConverter.ToInt16(inByt, Loc);
            Loc += 2;

            // The expression reduces to RadarDataTableSize elements; a count of 0 gives an empty
            // array and the loop below doesn't run.
            F4Structs.RadarDataType[] RadarDataTable = new F4Structs.RadarDataType[RadarDataTableSize - 1 + 1];

            // Each record is read at a running offset Loc: 4+2+2+8+16+4+20+2 = 58 bytes. Record k
            // therefore starts at 2 + 58*k, so a 3-record file is 2 + 174 = 176 bytes. A file
            // shorter than the count promises makes BitConverter throw.
            for (int RCD = 0, loopTo = RadarDataTableSize - 1; RCD <= loopTo; RCD++)
            {
                {

                    F4Structs.RadarDataType tmpStru = new F4Structs.RadarDataType();

                    tmpStru.RWRsound = BitConverter.ToInt32(inByt, Loc);
                    Loc += 4;

                    tmpStru.RWRsymbol = BitConverter.ToInt16(inByt, Loc);
                    Loc += 2;

                    tmpStru.RDRDataInd = BitConverter.ToInt16(inByt, Loc);
                    Loc += 2;

                    // Lethality is a two-element array. Index 0 is written back as the
                    // high-altitude value and index 1 as the low-altitude value, by both WriteRCD
                    // and WriteXmlRCD.
                    Array.Resize(ref tmpStru.Lethality, 2);

                    for (int N = 0; N <= 1; N++)
                    {
                        tmpStru.Lethality[N] = BitConverter.ToSingle(inByt, Loc);
                        Loc += 4;
                    }

                    tmpStru.NominalRange = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.BeamHalfAngle = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.ScanHalfAngle = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.SweepRate = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    // CoastTime is the only unsigned 32-bit field in the record; ReadXmlRCD fills
                    // it as a whole number after multiplying the XML value by 1000.
                    tmpStru.CoastTime = BitConverter.ToUInt32(inByt, Loc);
                    Loc += 4;

                    tmpStru.LookDownPenalty = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.JammingPenalty = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.NotchPenalty = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.NotchSpeed = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    tmpStru.ChaffChance = BitConverter.ToSingle(inByt, Loc);
                    Loc += 4;

                    // The record ends with a 2-byte flag field, which is what makes each record 58
                    // bytes rather than 56.
                    tmpStru.flag = BitConverter.ToInt16(inByt, Loc);
                    Loc += 2;

                    // tmpStru is a fresh struct per pass, so each table slot gets its own
                    // Lethality array.
                    RadarDataTable[RCD] = tmpStru;
                }
            }

            return RadarDataTable;
        }

        public byte[] WriteFalconRCD(F4Structs.RadarDataType[] RCD)
        {
            byte[] outByt = new byte[1];

            int Loc = 0;

            // GetBytes on the int Length returns 4 bytes, and only the first 2 are copied. On a
            // little-endian machine these are the low 16 bits, matching the short that
            // ReadRadarTable reads back.
            Array recordCount = BitConverter.GetBytes(RCD.Length);

            Array.Resize(ref outByt, 2);
            Array.Copy(recordCount, 0, outByt, Loc, 2);

            Loc += 2;

            // Records are appended in table order; the output grows by each record's bytes, so for
            // N records the result is 2 + 58*N bytes long.
            for (int RD = 0, loopTo = RCD.Length - 1; RD <= loopTo; RD++)
            {
                byte[] buffer = WriteRCD(RCD[RD]);

                // Growing by buffer.Length before the copy keeps Loc equal to the number of bytes
                // already filled, so each record lands right after the previous one.
                Array.Resize(ref outByt, outByt.Length + buffer.Length);

                Array.Copy(buffer, 0, outByt, Loc, buffer.Length);

                Loc += buffer.Length;
            }

            return outByt;
        }

        public byte[] WriteRCD(F4Structs.RadarDataType RCD)
        {
            // Fields are written in exactly the order and widths ReadRadarTable reads them.
            // Changing one side without the other shifts every later field and every later record.
            byte[] outByt = new byte[1];

            int Loc = 0;

            Array RWRSound = BitConverter.GetBytes(RCD.RWRsound);

            // This first resize sets the length to 4 outright rather than adding to the initial
            // single byte; every later resize adds the width of the next field.
            Array.Resize(ref outByt, 4);
            Array.Copy(RWRSound, 0, outByt, Loc, 4);
            Loc += 4;

            Array RWRSymbol = BitConverter.GetBytes(RCD.RWRsymbol);

            Array.Resize(ref outByt, outByt.Length + 2);
            Array.Copy(RWRSymbol, 0, outByt, Loc, 2);
            Loc += 2;

            Array RDRDataInd = BitConverter.GetBytes(RCD.RDRDataInd);

            Array.Resize(ref outByt, outByt.Length + 2);
            Array.Copy(RDRDataInd, 0, outByt, Loc, 2);
            Loc += 2;

            // Lethality must have at least two elements or this and the next read throw; records
            // built by ReadRadarTable or ReadXmlRCD always do.
            Array HighAlt = BitConverter.GetBytes(RCD.Lethality[0]);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(HighAlt, 0, outByt, Loc, 4);
            Loc += 4;

            Array LowAlt = BitConverter.GetBytes(RCD.Lethality[1]);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(LowAlt, 0, outByt, Loc, 4);
            Loc += 4;

            Array NominalRange = BitConverter.GetBytes(RCD.NominalRange);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(NominalRange, 0, outByt, Loc, 4);
            Loc += 4;

            Array BeamHalfAngle = BitConverter.GetBytes(RCD.BeamHalfAngle);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(BeamHalfAngle, 0, outByt, Loc, 4);
            Loc += 4;

            Array ScanHalfAngle = BitConverter.GetBytes(RCD.ScanHalfAngle);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(ScanHalfAngle, 0, outByt, Loc, 4);
            Loc += 4;

            Array SweepRate = BitConverter.GetBytes(RCD.SweepRate);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(SweepRate, 0, outByt, Loc, 4);
            Loc += 4;

            // CoastTime is unsigned, so it is written as 4 bytes, matching the ToUInt32 read.
            Array CoastTime = BitConverter.GetBytes(RCD.CoastTime);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(CoastTime, 0, outByt, Loc, 4);
            Loc += 4;

            Array LookDownPenalty = BitConverter.GetBytes(RCD.LookDownPenalty);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(LookDownPenalty, 0, outByt, Loc, 4);
            Loc += 4;

            Array JammingPenalty = BitConverter.GetBytes(RCD.JammingPenalty);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(JammingPenalty, 0, outByt, Loc, 4);
            Loc += 4;

            Array NotchPenalty = BitConverter.GetBytes(RCD.NotchPenalty);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(NotchPenalty, 0, outByt, Loc, 4);
            Loc += 4;

            Array NotchSpeed = BitConverter.GetBytes(RCD.NotchSpeed);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(NotchSpeed, 0, outByt, Loc, 4);
            Loc += 4;

            Array ChaffChance = BitConverter.GetBytes(RCD.ChaffChance);

            Array.Resize(ref outByt, outByt.Length + 4);
            Array.Copy(ChaffChance, 0, outByt, Loc, 4);
            Loc += 4;

            Array flag = BitConverter.GetBytes(RCD.flag);

            Array.Resize(ref outByt, outByt.Length + 2);
            Array.Copy(flag, 0, outByt, Loc, 2);
            Loc += 2;

            // The result is always 58 bytes for one record.
            return outByt;
        }

        public F4Structs.RadarDataType[] ReadXmlRCD(string RadarTableFilePath)
        {

            if (!File.Exists(RadarTableFilePath))
            {
                return null;
            }

            // An XML file with no RCD elements gives an empty array here, not null; only a missing
            // file gives null.
            F4Structs.RadarDataType[] RCD = new F4Structs.RadarDataType[0];
            
            // D2R is pi/180 to single precision; NmToFt turns nautical miles into feet; FpsToKnots
            // turns feet per second into knots. WriteXmlRCD uses the inverse factors, so a value
            // survives a round trip apart from rounding.
            float D2R = 0.01745329F;
            float FpsToKnots = 0.592474F;
            float NmToFt = 6076.211F;

            using (XmlReader xmlInp = XmlReader.Create(RadarTableFilePath))
            {

                int N = 0;

                while (xmlInp.Read())
                {

                    // CompareString with false is an exact, case-sensitive match, so only a start
                    // tag named exactly RCD opens a new record; the record-list element and the
                    // field elements don't.
                    if (xmlInp.IsStartElement() & Operators.CompareString(xmlInp.Name, "RCDRecords", false) != 0 & Operators.CompareString(xmlInp.Name, "RCD", false) == 0)
                    {
                        string tmp = xmlInp["Num"];

                        // Count this ObjClass...
                        N += 1;

                        // Records are appended one at a time in document order. Each field element
                        // that follows goes into the last record added, RCD[N - 1], so fields are
                        // expected inside their RCD element.
                        Array.Resize(ref RCD, N);

                        // Lethality is given its two slots up front, because the HighAltLethality
                        // and LowAltLethality cases index it directly.
                        Array.Resize(ref RCD[N - 1].Lethality, 2);

                        // Use proper Null value here!
                        RCD[N - 1].Name = "Radar " + (N - 1).ToString();
                    }

                    // Only element nodes are handled. Text, whitespace and end tags fall through
                    // and are skipped by the outer Read loop.
                    switch (xmlInp.NodeType)
                    {
                        case var @case when @case == XmlNodeType.Element:
                            {
                                string Entry = xmlInp.Name;

                                // Move past current tag...
                                xmlInp.Read();

                                // Correct for Null values...
                                string PropVal = !string.IsNullOrEmpty(xmlInp.Value) && !xmlInp.Value.Contains(Environment.NewLine) ? xmlInp.Value : "";

                                // Unknown element names, including RCD itself, match no case and
                                // are ignored, so extra elements in the file don't cause errors.
                                switch (Entry)
                                {
                                    case "Name":
                                        {
                                            RCD[N - 1].Name = PropVal;
                                            break;
                                        }

                                    case "RwrSound":
                                        {
                                            // Every numeric field is set only when its text passes
                                            // IsNumeric. An empty or non-numeric value leaves the
                                            // field at its default of 0.
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].RWRsound = Conversions.ToInteger(PropVal);
                                            }

                                            break;
                                        }

                                    case "RwrSymbol":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].RWRsymbol = Conversions.ToShort(PropVal);
                                            }

                                            break;
                                        }

                                    case "RadarDatIdx":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].RDRDataInd = Conversions.ToShort(PropVal);
                                            }

                                            break;
                                        }

                                    case "HighAltLethality":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].Lethality[0] = Conversions.ToSingle(PropVal);
                                            }

                                            break;
                                        }

                                    case "LowAltLethality":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].Lethality[1] = Conversions.ToSingle(PropVal);
                                            }

                                            break;
                                        }

                                    case "DetectionRange":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                // In Feet
                                                PropVal = Conversions.ToString(Conversions.ToDouble(PropVal) * NmToFt);
                                                RCD[N - 1].NominalRange = Conversions.ToSingle(PropVal);
                                            }

                                            break;
                                        }

                                    case "BeamWidth":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                // The file stores the full width in degrees, and the
                                                // record holds half of it in radians. For example 60
                                                // becomes 30 * 0.01745329 ≈ 0.5236.
                                                RCD[N - 1].BeamHalfAngle = (float)(Conversions.ToDouble(PropVal) / 2.0 * D2R);        // Half angle, converted to radians
                                            }

                                            break;
                                        }

                                    case "ScanWidth":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].ScanHalfAngle = (float)(Conversions.ToDouble(PropVal) / 2.0 * D2R);        // Half angle, converted to radians
                                            }

                                            break;
                                        }

                                    case "SweepRate":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                // Stored as read, with no unit conversion;
                                                // WriteXmlRCD writes it back only rounded to one
                                                // decimal.
                                                RCD[N - 1].SweepRate = Conversions.ToSingle(PropVal);                           // In each 1/4 notch, per second, every 60 degrees
                                            }

                                            break;
                                        }

                                    case "CoastTime":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                // The XML value is multiplied by 1000 before it goes
                                                // into the unsigned integer field, so 2.5 becomes
                                                // 2500. A negative value fails the unsigned
                                                // conversion.
                                                PropVal = Conversions.ToString(Conversions.ToDouble(PropVal) * 1000d);
                                                RCD[N - 1].CoastTime = Conversions.ToUInteger(PropVal);
                                            }

                                            break;
                                        }

                                    case "LookDownPenalty":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].LookDownPenalty = Conversions.ToSingle(PropVal);
                                            }

                                            break;
                                        }

                                    case "JammingPenalty":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].JammingPenalty = Conversions.ToSingle(PropVal);
                                            }

                                            break;
                                        }

                                    case "NotchPenalty":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].NotchPenalty = Conversions.ToSingle(PropVal);
                                            }

                                            break;
                                        }

                                    case "NotchSpeed":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                // The file holds knots and the record holds feet per
                                                // second: 300 / 0.592474 ≈ 506.3.
                                                RCD[N - 1].NotchSpeed = (float)(Conversions.ToDouble(PropVal) / FpsToKnots);
                                            }

                                            break;
                                        }

                                    case "ChaffChance":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                // The file stores a percentage and the record a
                                                // fraction: 25 becomes 0.25.
                                                RCD[N - 1].ChaffChance = (float)(Conversions.ToDouble(PropVal) / 100.0);       // To a percentage
                                            }

                                            break;
                                        }

                                    case "Flags":
                                        {
                                            if (Microsoft.VisualBasic.Information.IsNumeric(PropVal))
                                            {
                                                RCD[N - 1].flag = Conversions.ToShort(PropVal);
                                            }

                                            break;
                                        }
                                }

                                break;
                            }
                    }
                }
            }

            // The result keeps document order, so position i in the array matches the record a
            // later WriteXmlRCD writes with Num="i".
            return RCD;
        }

        public bool WriteXmlRCD(F4Structs.RadarDataType[] RadarDataTable, string fName)
        {

            if (RadarDataTable == null)
            {
                return false;
            }

            // The temp file sits next to the target with "_Temp.xml" added to its base name, for
            // example C:\data\radar.xml becomes C:\data\radar_Temp.xml. The backslash separator is
            // written out literally.
            string xmlFN = System.IO.Path.GetDirectoryName(fName) + @"\" + System.IO.Path.GetFileNameWithoutExtension(fName) + "_Temp.xml";

            float R2D = 360f / (2.0f * 3.1415927F);
            float FtToNm = 0.0001646F;
            float FpsToKnots = 0.592474F;

            File.Delete(xmlFN); // a temp file an earlier save left is not reused
            // Right after the delete the file doesn't exist, so this block always runs when the
            // delete succeeds.
            if (!File.Exists(xmlFN))
            {
                XmlWriter xmlOut = XmlWriter.Create(xmlFN, new XmlWriterSettings() { Indent = true, IndentChars = "    " });

                // Add the RCD from the list...
                xmlOut.WriteStartDocument();
                xmlOut.WriteStartElement("RCDRecords");

                // For Euro decimal separator...
                System.Globalization.NumberFormatInfo nbrFmt = new CultureInfo("en-US", false).NumberFormat;

                for (int N = 0, loopTo = RadarDataTable.Length - 1; N <= loopTo; N++)
                {
                    xmlOut.WriteStartElement("RCD");
                    // Num is the zero-based position of the record. ReadXmlRCD reads it but
                    // doesn't use it, so order in the file, not this number, decides a record's
                    // slot.
                    xmlOut.WriteAttributeString("Num", Conversions.ToString(N));

                    // Start with our Name...
                    xmlOut.WriteElementString("Name", RadarDataTable[N].Name);

                    // Now the actual values...
                    xmlOut.WriteElementString("RwrSound", RadarDataTable[N].RWRsound.ToString());
                    xmlOut.WriteElementString("RwrSymbol", RadarDataTable[N].RWRsymbol.ToString());
                    xmlOut.WriteElementString("RadarDatIdx", RadarDataTable[N].RDRDataInd.ToString());

                    // Each float field follows the same pattern: convert to file units, scale by
                    // 10^digits, round with midpoints away from zero, scale back, then format with
                    // the same digit count. For example a lethality of 0.125 becomes 12.5, then
                    // 13, then "0.13".
                    nbrFmt.NumberDecimalDigits = 2;
                    double fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);
                    double val = RadarDataTable[N].Lethality[0];
                    {
                        val *= fctr;
                    }

                    // AwayFromZero makes exact halves go up in magnitude; the default banker's
                    // rounding would give 12 instead of 13 in the example above.
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("HighAltLethality", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 2;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].Lethality[1];
                    {
                        val *= fctr;
                    }

                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("LowAltLethality", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    // Feet become nautical miles with one decimal. For example 60762.11 *
                    // 0.0001646 ≈ 10.0015, which becomes 100.015, then 100, then "10.0".
                    val = RadarDataTable[N].NominalRange;
                    {
                        val *= FtToNm;
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("DetectionRange", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].BeamHalfAngle;
                    {
                        // R2D * 2 turns the stored half angle in radians back into the full width
                        // in degrees: 0.5236 * 114.59 ≈ 60.0.
                        val *= R2D * 2.0;
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("BeamWidth", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].ScanHalfAngle;
                    {
                        val *= R2D * 2.0;
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("ScanWidth", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].SweepRate;
                    {
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("SweepRate", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    // The stored whole number is divided by 1000 and written with one decimal, so
                    // 2500 becomes "2.5" and 2549 becomes "2.5" as well. Anything finer than 100
                    // is lost when the file is read back.
                    val = (double)(RadarDataTable[N].CoastTime);
                    {
                        val *= (1.0 / 1000.0);
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("CoastTime", (val / fctr).ToString("F", nbrFmt));

                    // The three penalty fields keep three decimals, more than the other float
                    // fields, so smaller differences in them survive the round trip.
                    nbrFmt.NumberDecimalDigits = 3;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].LookDownPenalty;
                    {
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("LookDownPenalty", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 3;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);
                    val = RadarDataTable[N].JammingPenalty;
                    {
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("JammingPenalty", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 3;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);
                    val = RadarDataTable[N].NotchPenalty;

                    {
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("NotchPenalty", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].NotchSpeed;
                    {
                        // Feet per second become knots: 506.3 * 0.592474 ≈ 300.0.
                        val *= FpsToKnots;
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("NotchSpeed", (val / fctr).ToString("F", nbrFmt));

                    nbrFmt.NumberDecimalDigits = 1;
                    fctr = Math.Pow(10.0, nbrFmt.NumberDecimalDigits);   ;
                    val = RadarDataTable[N].ChaffChance;
                    {
                        // The fraction is written as a percentage with one decimal: 0.25 becomes
                        // "25.0".
                        val *= 100.0;
                        val *= fctr;
                    }
                    val = Math.Round(val, MidpointRounding.AwayFromZero);
                    xmlOut.WriteElementString("ChaffChance", (val / fctr).ToString("F", nbrFmt));

                    // Flags and the three integer fields at the top of the record are written
                    // unrounded with the default ToString, so they round-trip exactly.
                    xmlOut.WriteElementString("Flags", RadarDataTable[N].flag.ToString());

                    // Finish the RCD...
                    xmlOut.WriteEndElement();
                }

                xmlOut.WriteEndDocument();
                xmlOut.Close();

                // A single empty line is appended after the closed document, so the file ends with
                // a line break.
                using (StreamWriter xmlAdd = File.AppendText(xmlFN))
                {
                    xmlAdd.WriteLine("");
                }
            }

            // The target is deleted first because File.Copy without an overwrite flag throws when
            // the destination exists.
            if (File.Exists(fName))
            {
                File.Delete(fName);
            }

            // Only the finished temp file is copied over the target, so fName is replaced only
            // after the whole XML has been written.
            File.Copy(xmlFN, fName);

            if (File.Exists(xmlFN))
            {
                File.Delete(xmlFN);
            }

            // False comes back only for a null table; file errors on this path raise exceptions
            // rather than returning false, and SaveRCD passes them on uncaught.
            return true;
        }
    }

}
