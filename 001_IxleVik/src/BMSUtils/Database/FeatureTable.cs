/*
 * Loads the feature class table into FeatureClassDataType records holding only the class table
 * index and the name, read from the XML or the binary file as DatabaseFile.Load chooses.
 */
using static BMSUtils.F4Structs;
using System;

namespace BMSUtils
{
    public class FeatureTable
    {
        // Falcon's FCD record: index, repair time, priority, a spare byte, flags, the name at 8 (20 chars), ...
        private const int FCD_SIZE = 60;

        public FeatureClassDataType[] LoadFCD(string DefaultDir, string fName, ref bool ReadXml)
        {
            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "fcd", ReadXmlFCD, ReadFeatureTable);
        }

        private FeatureClassDataType[] ReadXmlFCD(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/FCDRecords/FCD", rec => new FeatureClassDataType
            {
                Index = (short)DatabaseFile.Num(rec, "CtIdx"),
                Name = DatabaseFile.Text(rec, "Name"),
            });
        }

        private FeatureClassDataType[] ReadFeatureTable(string fName)
        {
            // Record i starts at 2 + i * 60, and the name is 20 chars from offset 8. For example,
            // record 1's name is bytes 70 to 89, decoded with Encoding.Default.
            return DatabaseFile.ReadBin(fName, FCD_SIZE, (inByt, Loc) => new FeatureClassDataType
            {
                Index = BitConverter.ToInt16(inByt, Loc),
                Name = DatabaseFile.Chars(inByt, Loc + 8, 20),
            });
        }
    }
}
