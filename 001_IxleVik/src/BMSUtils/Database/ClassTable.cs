/*
 * Loads the class table into Falcon4EntityClassType records, keeping only the eight class-info
 * bytes and the data index of each entry. LoadCT hands DatabaseFile.Load both readers, and Load
 * picks which one runs from ReadXml and the files it finds.
 */
using static BMSUtils.F4Structs;
using System;

namespace BMSUtils
{
    public class ClassTable
    {
        // Falcon's CT record: the VU entity type (its class info at 8), 3 bytes to align, visual types, the data index at 74, data type, data pointer
        private const int CT_SIZE = 81;

        public Falcon4EntityClassType[] LoadCT(string DefaultDir, string fName, ref bool ReadXml)
        {
            return DatabaseFile.Load(DefaultDir, fName, ref ReadXml, "ct", ReadXmlCT, ReadClassTable);
        }

        private Falcon4EntityClassType[] ReadXmlCT(string fName)
        {
            // Each CT element supplies the eight bytes in the order Domain, Class, Type, SubType,
            // Specific, Owner, Class_6, Class_7. A missing or non-numeric field reads as 0.
            return DatabaseFile.ReadXml(fName, "/CTRecords/CT", rec => new Falcon4EntityClassType
            {
                vuClassData = new VuEntityType
                {
                    classInfo_ = new byte[]
                    {
                        (byte)DatabaseFile.Num(rec, "Domain"), (byte)DatabaseFile.Num(rec, "Class"), (byte)DatabaseFile.Num(rec, "Type"),
                        (byte)DatabaseFile.Num(rec, "SubType"), (byte)DatabaseFile.Num(rec, "Specific"), (byte)DatabaseFile.Num(rec, "Owner"),
                        (byte)DatabaseFile.Num(rec, "Class_6"), (byte)DatabaseFile.Num(rec, "Class_7"),
                    },
                },
                dataType = (ushort)DatabaseFile.Num(rec, "EntityIdx"),
            });
        }

        private Falcon4EntityClassType[] ReadClassTable(string fName)
        {
            // Record i starts at 2 + i * 81, after the 2-byte count. For example, record 3 starts
            // at 245, its class info runs from 253 to 260, and its data index sits at 319.
            return DatabaseFile.ReadBin(fName, CT_SIZE, (inByt, Loc) =>
            {
                var tmpStru = new Falcon4EntityClassType { vuClassData = new VuEntityType { classInfo_ = new byte[8] } };
                Array.Copy(inByt, Loc + 8, tmpStru.vuClassData.classInfo_, 0, 8);
                tmpStru.dataType = BitConverter.ToUInt16(inByt, Loc + 74);
                return tmpStru;
            });
        }
    }
}
