/*
 * Loads the vehicle class table into VehicleClassDataType records of class table index, name and
 * highest altitude. It reads either the whole table through DatabaseFile.Load or one change-file
 * record through ReadXmlVCD_Single, and both XML paths share ReadVCD.
 */
using static BMSUtils.F4Structs;
using System;
using System.Xml;

namespace BMSUtils
{
    public class VehicleTable
    {
        // Falcon's VCD record: index, hit points, flags, the name at 8 (15 chars), NCTR, RCS, weights, fuel, engine sound, HighAlt at 48, ...
        private const int VCD_SIZE = 160;

        public VehicleClassDataType[] LoadVCD(string DefaultDir, string fName, ref bool ReadXml)
        {
            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "vcd", ReadXmlVCD, ReadVehicleTable);
        }

        // one vehicle of a change file (objectdir\VCD\)
        public VehicleClassDataType ReadXmlVCD_Single(string fName)
        {
            XmlNode rec = DatabaseFile.Single(fName, "VCD");
            return rec == null ? default : ReadVCD(rec);
        }

        private VehicleClassDataType[] ReadXmlVCD(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/VCDRecords/VCD", ReadVCD);
        }

        private VehicleClassDataType ReadVCD(XmlNode rec)
        {
            return new VehicleClassDataType
            {
                Index = (short)DatabaseFile.Num(rec, "CtIdx"),
                Name = DatabaseFile.Text(rec, "Name"),
                HighAlt = (short)DatabaseFile.Num(rec, "MaxAlt"),
            };
        }

        private VehicleClassDataType[] ReadVehicleTable(string fName)
        {
            // Records start at 2 + i * 160. For example, record 2 starts at 322, its 15-char name
            // runs from 330 to 344, and HighAlt is read at 370.
            return DatabaseFile.ReadBin(fName, VCD_SIZE, (inByt, Loc) => new VehicleClassDataType
            {
                Index = BitConverter.ToInt16(inByt, Loc),
                Name = DatabaseFile.Chars(inByt, Loc + 8, 15),
                HighAlt = BitConverter.ToInt16(inByt, Loc + 48),
            });
        }
    }
}
