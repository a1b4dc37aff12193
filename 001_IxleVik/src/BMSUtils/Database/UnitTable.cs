/*
 * Loads the unit class table into UnitClassDataType records with the class table index, the name
 * and sixteen vehicle type indexes. Whole-table loads go through DatabaseFile.Load, while
 * ReadXmlUCD_DOM_Single reads one change-file record. Both XML paths share ReadUCD, so they fill a
 * record the same way.
 */
using static BMSUtils.F4Structs;
using System;
using System.Xml;

namespace BMSUtils
{
    public class UnitTable
    {
        // Falcon's UCD record: index, 2 spare bytes, element counts (16 ints), vehicle types at 68 (16 shorts), vehicle classes, flags, the name at 230 (20 chars), ...
        private const int UCD_SIZE = 336;
        private const int VEHICLE_GROUPS_PER_UNIT = 16;

        public UnitClassDataType[] LoadUCD(string DefaultDir, string fName, ref bool ReadXml)
        {
            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "ucd", ReadXmlUCD_DOM, ReadUnitTable);
        }

        // one unit of a change file (objectdir\UCD\)
        public UnitClassDataType ReadXmlUCD_DOM_Single(string fName)
        {
            XmlNode rec = DatabaseFile.Single(fName, "UCD");
            // A missing file yields default(UnitClassDataType) rather than an error, so the caller
            // gets no other sign that nothing was read.
            return rec == null ? default : ReadUCD(rec);
        }

        private UnitClassDataType[] ReadXmlUCD_DOM(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/UCDRecords/UCD", ReadUCD);
        }

        private UnitClassDataType ReadUCD(XmlNode rec)
        {
            var tmpStru = new UnitClassDataType
            {
                Index = (short)DatabaseFile.Num(rec, "CtIdx"),
                Name = DatabaseFile.Text(rec, "Name"),
                VehicleType = new short[VEHICLE_GROUPS_PER_UNIT],
            };
            // Every slot is filled. A missing VehicleCtIdx_N element reads as 0, so a unit listing
            // three groups in XML gets slots 3 to 15 set to 0.
            for (int N = 0; N < VEHICLE_GROUPS_PER_UNIT; N++)
            {
                tmpStru.VehicleType[N] = (short)DatabaseFile.Num(rec, "VehicleCtIdx_" + N);
            }

            return tmpStru;
        }

        private UnitClassDataType[] ReadUnitTable(string fName)
        {
            return DatabaseFile.ReadBin(fName, UCD_SIZE, (inByt, Loc) =>
            {
                var tmpStru = new UnitClassDataType
                {
                    Index = BitConverter.ToInt16(inByt, Loc),
                    Name = DatabaseFile.Chars(inByt, Loc + 230, 20),
                    VehicleType = new short[VEHICLE_GROUPS_PER_UNIT],
                };
                for (int N = 0; N < VEHICLE_GROUPS_PER_UNIT; N++)
                {
                    // Slot N is the short at offset 68 + 2N, so slot 15 is at 98. With record i at
                    // 2 + i * 336, record 0's slot 15 occupies bytes 100 and 101.
                    tmpStru.VehicleType[N] = BitConverter.ToInt16(inByt, Loc + 68 + 2 * N);
                }

                return tmpStru;
            });
        }
    }
}
