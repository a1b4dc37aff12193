using static BMSUtils.F4Structs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BMSUtils
{
    public class FeatureEntryDataTable
    {
        // Falcon's FED record: the feature's class table index, flags, entity class, value, 3 spare bytes, offset, facing, 2 spare bytes
        private const int FED_SIZE = 32;

        // DataReadMode 0 (BMS's g_nObjectiveDataReadMode) reads the per-objective files (ObjectiveRelatedData) first; 003 passes no mode
        public FeatureEntry[] LoadFED(string DefaultDir, string fName, ref bool ReadXml, int DataReadMode = 1)
        {
            if (ReadXml && DataReadMode == 0)
            {
                List<XmlNodeList> lists = DatabaseFile.Separate(Path.GetDirectoryName(fName) + @"\ObjectiveRelatedData", "FED", "/FEDRecords/FED");
                if (lists != null)
                {
                    return DatabaseFile.Joined(lists, ReadFED);
                }
            }

            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "fed", ReadXmlFED, ReadFeatureEntryTable);
        }

        // where each objective's features start and how many it has, from the per-objective files in NewDirPath
        public ItemCountVec[] ReadXmlFedItemCount(string NewDirPath)
        {
            return DatabaseFile.ItemCount(NewDirPath, "FED", "/FEDRecords/FED");
        }

        private FeatureEntry[] ReadXmlFED(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/FEDRecords/FED", ReadFED);
        }

        private FeatureEntry ReadFED(XmlNode rec)
        {
            return new FeatureEntry { Index = (short)DatabaseFile.Num(rec, "FeatureCtIdx") };
        }

        private FeatureEntry[] ReadFeatureEntryTable(string fName)
        {
            return DatabaseFile.ReadBin(fName, FED_SIZE, (inByt, Loc) => new FeatureEntry { Index = BitConverter.ToInt16(inByt, Loc) });
        }
    }
}
