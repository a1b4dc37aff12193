using static BMSUtils.F4Structs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BMSUtils
{
    public class ObjectTable
    {
        // Falcon's OCD record: index, the name at 2 (20 chars), data rate, deaggregation distance, PtDataIndex at 26, detection,
        // damage modifiers, a spare byte, icon, Features at 50, radar feature, FirstFeature at 52
        private const int OCD_SIZE = 54;

        // DataReadMode 0 (BMS's g_nObjectiveDataReadMode) reads the per-objective files (ObjectiveRelatedData) first, one objective a folder;
        // their features and point headers are then placed by ReadXmlFedItemCount and ReadXmlPhdItemCount. 003 passes no mode
        public ObjClassDataType[] LoadOCD(string DefaultDir, string fName, ref bool ReadXml, int DataReadMode = 1)
        {
            if (ReadXml && DataReadMode == 0)
            {
                List<XmlNodeList> lists = DatabaseFile.Separate(Path.GetDirectoryName(fName) + @"\ObjectiveRelatedData", "OCD", "/OCDRecords/OCD");
                if (lists != null)
                {
                    return lists.ConvertAll(lst => lst != null && lst.Count > 0 ? ReadOCD(lst[0]) : default).ToArray();
                }
            }

            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "ocd", ReadXmlOCD, ReadObjectTable);
        }

        private ObjClassDataType[] ReadXmlOCD(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/OCDRecords/OCD", ReadOCD);
        }

        private ObjClassDataType ReadOCD(XmlNode rec)
        {
            return new ObjClassDataType
            {
                Name = DatabaseFile.Text(rec, "Name"),
                PtDataIndex = (short)DatabaseFile.Num(rec, "PtDataIdx"),
                Features = (byte)DatabaseFile.Num(rec, "FeatureCount"),
                FirstFeature = DatabaseFile.Num(rec, "FirstFeatureIdx"),
            };
        }

        private ObjClassDataType[] ReadObjectTable(string fName)
        {
            return DatabaseFile.ReadBin(fName, OCD_SIZE, (inByt, Loc) => new ObjClassDataType
            {
                Name = DatabaseFile.Chars(inByt, Loc + 2, 20),
                PtDataIndex = BitConverter.ToInt16(inByt, Loc + 26),
                Features = inByt[Loc + 50],
                FirstFeature = BitConverter.ToInt16(inByt, Loc + 52),
            });
        }
    }
}
