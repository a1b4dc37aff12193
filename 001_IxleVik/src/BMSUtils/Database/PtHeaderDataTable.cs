using static BMSUtils.F4Structs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BMSUtils
{
    public class PtHeaderDataTable
    {
        // Falcon's PHD record: objective, type, count at 3, feature dependencies, a spare byte, data, heading, first at 20, texture, runway, next header
        private const int PHD_SIZE = 28;

        // DataReadMode 0 (BMS's g_nObjectiveDataReadMode) reads the per-objective files (ObjectiveRelatedData) first; 003 passes no mode
        public PtHeaderDataType[] LoadPHD(string DefaultDir, string fName, ref bool ReadXml, int DataReadMode = 1)
        {
            if (ReadXml && DataReadMode == 0)
            {
                List<XmlNodeList> lists = DatabaseFile.Separate(Path.GetDirectoryName(fName) + @"\ObjectiveRelatedData", "PHD", "/PHDRecords/PHD");
                if (lists != null)
                {
                    return DatabaseFile.Joined(lists, ReadPHD);
                }
            }

            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "phd", ReadXmlPHD, ReadPtHeaderTable);
        }

        // where each objective's point headers start and how many it has, from the per-objective files in NewDirPath
        public ItemCountVec[] ReadXmlPhdItemCount(string NewDirPath)
        {
            return DatabaseFile.ItemCount(NewDirPath, "PHD", "/PHDRecords/PHD");
        }

        private PtHeaderDataType[] ReadXmlPHD(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/PHDRecords/PHD", ReadPHD);
        }

        private PtHeaderDataType ReadPHD(XmlNode rec)
        {
            return new PtHeaderDataType
            {
                first = DatabaseFile.Num(rec, "FirstPtIdx"),
                count = DatabaseFile.Num(rec, "PointCount"),
            };
        }

        private PtHeaderDataType[] ReadPtHeaderTable(string fName)
        {
            return DatabaseFile.ReadBin(fName, PHD_SIZE, (inByt, Loc) => new PtHeaderDataType
            {
                first = BitConverter.ToInt16(inByt, Loc + 20),
                count = inByt[Loc + 3],
            });
        }
    }
}
