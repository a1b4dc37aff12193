using static BMSUtils.F4Structs;
using System;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BMSUtils
{
    public class SquadronStoresTable
    {
        // BMS's XML stores have WpnStores_0 to WpnStores_999
        private const int XML_WEAPTYPES = 1000;

        // the BMS version (4.MinorPart) and build of the database, as the campaign names them
        public int MinorPart;
        public int Build;

        public SquadronStoresDataType[] LoadSSD(string DefaultDir, string fName, ref bool ReadXml)
        {
            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "ssd", ReadXmlSSD_DOM, ReadSquadronStoresTable);
        }

        // one squadron's stores of a change file (objectdir\SSD\SSD_n.xml)
        public SquadronStoresDataType ReadXmlSSD_DOM_Single(string fName)
        {
            XmlNode rec = DatabaseFile.Single(fName, "SSD");
            return rec == null ? default : ReadSSD(rec);
        }

        private SquadronStoresDataType[] ReadXmlSSD_DOM(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/SSDRecords/SSD", ReadSSD);
        }

        private SquadronStoresDataType ReadSSD(XmlNode rec)
        {
            var tmpStru = new SquadronStoresDataType
            {
                Stores = new byte[XML_WEAPTYPES],
                infiniteAG = (byte)DatabaseFile.Num(rec, "InfiniteAG"),
                infiniteAA = (byte)DatabaseFile.Num(rec, "InfiniteAA"),
                infiniteGun = (byte)DatabaseFile.Num(rec, "InfiniteGun"),
            };
            foreach (XmlNode fld in rec.ChildNodes)
            {
                if (fld.Name.StartsWith("WpnStores_") && int.TryParse(fld.Name.Substring(10), out int N) && N < XML_WEAPTYPES && Information.IsNumeric(fld.InnerText))
                {
                    tmpStru.Stores[N] = Conversions.ToByte(fld.InnerText);
                }
            }

            return tmpStru;
        }

        // Falcon's SSD record: a count for each weapon type (600 in Falcon 4.0), then the three unlimited flags; the record size follows from the file
        private SquadronStoresDataType[] ReadSquadronStoresTable(string fName)
        {
            byte[] inByt = DatabaseFile.ReadAll(fName, out int count);
            var SSD = new SquadronStoresDataType[count];
            int size = count > 0 ? (inByt.Length - 2) / count : 0;
            for (int i = 0; i < count; i++)
            {
                int Loc = 2 + i * size;
                SSD[i].Stores = new byte[size - 3];
                Array.Copy(inByt, Loc, SSD[i].Stores, 0, size - 3);
                SSD[i].infiniteAG = inByt[Loc + size - 3];
                SSD[i].infiniteAA = inByt[Loc + size - 2];
                SSD[i].infiniteGun = inByt[Loc + size - 1];
            }

            return SSD;
        }
    }
}
