/*
 * Loads the weapon class table into WeaponClassDataType records holding only the class table index
 * and the name. It reads the whole table through DatabaseFile.Load or one change-file record at a
 * time through ReadXmlWCD_Single.
 */
using static BMSUtils.F4Structs;
using System;
using System.Xml;

namespace BMSUtils
{
    public class WeaponTable
    {
        // Falcon's WCD record: index, strength, damage type, range, flags, the name at 12 (18 chars), ...
        private const int WCD_SIZE = 60;

        public WeaponClassDataType[] LoadWCD(string DefaultDir, string fName, ref bool ReadXml)
        {
            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "wcd", ReadXmlWCD, ReadWeaponTable);
        }

        // one weapon of a change file (objectdir\WCD\)
        public WeaponClassDataType ReadXmlWCD_Single(string fName)
        {
            XmlNode rec = DatabaseFile.Single(fName, "WCD");
            // A change file that does not exist yields the default record instead of throwing, and
            // the caller gets no other sign of it.
            return rec == null ? default : ReadWCD(rec);
        }

        private WeaponClassDataType[] ReadXmlWCD(string fName)
        {
            return DatabaseFile.ReadXml(fName, "/WCDRecords/WCD", ReadWCD);
        }

        private WeaponClassDataType ReadWCD(XmlNode rec)
        {
            return new WeaponClassDataType
            {
                Index = (short)DatabaseFile.Num(rec, "CtIdx"),
                Name = DatabaseFile.Text(rec, "Name"),
            };
        }

        private WeaponClassDataType[] ReadWeaponTable(string fName)
        {
            // Records are 60 bytes after a 2-byte count. For example, record 4 starts at 242 and
            // its 18-char name spans bytes 254 to 271.
            return DatabaseFile.ReadBin(fName, WCD_SIZE, (inByt, Loc) => new WeaponClassDataType
            {
                Index = BitConverter.ToInt16(inByt, Loc),
                Name = DatabaseFile.Chars(inByt, Loc + 12, 18),
            });
        }
    }
}
