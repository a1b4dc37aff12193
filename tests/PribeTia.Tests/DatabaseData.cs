using System;
using System.IO;
using System.Linq;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.DataTableData;

namespace PribeTia.Tests
{
    // a small, consistent object database: an F-16C squadron and its F-16C, an SA-6 battalion and its launcher,
    // an airbase with a runway and a tower, an AIM-120 and an SA-6 missile; for a campaign save (BmsFolderData) an F-16C flight,
    // a package, a carrier group and its carrier, whose deck is an airbase objective, a ZSU-23-4 battalion and an armour brigade
    public static class DatabaseData
    {
        // the class table; an entity's entityType is its index + 100
        public static readonly Falcon4EntityClassType[] Classes =
        {
            Ct(0, 2, 6, 3, 9, 1),   // 0 F-16C squadron: air unit squadron, fighter-bomber -> unit 0
            Ct(0, 2, 7, 1, 7, 1),   // 1 F-16C: air vehicle airplane, fighter-bomber -> vehicle 0
            Ct(1, 3, 6, 1, 1, 1),   // 2 SA-6 battalion: land unit battalion, air defense -> unit 1
            Ct(1, 3, 7, 3, 2, 1),   // 3 SA-6 launcher: land vehicle tracked, air defense -> vehicle 1
            Ct(0, 3, 4, 1, 1, 1),   // 4 airbase: land objective airbase -> objective 0
            Ct(0, 3, 2, 11, 1, 1),  // 5 runway: land feature runway -> feature 0
            Ct(1, 3, 2, 2, 1, 1),   // 6 control tower: land feature control tower -> feature 1
            Ct(0, 2, 7, 6, 1, 1),   // 7 AIM-120: air vehicle missile, air-air -> weapon 0
            Ct(1, 2, 7, 6, 5, 1),   // 8 SA-6 missile: air vehicle missile, surface-air -> weapon 1
            Ct(2, 2, 6, 1, 9, 1),   // 9 F-16C flight: air unit flight -> unit 2
            Ct(3, 2, 6, 2, 0, 0),   // 10 package: air unit package -> unit 3
            Ct(4, 4, 6, 1, 3, 1),   // 11 carrier group: sea unit task force, carrier -> unit 4
            Ct(2, 4, 7, 1, 3, 1),   // 12 CVN-70: sea vehicle, carrier -> vehicle 2 (its HighAlt is its deck's class, 16)
            Ct(5, 3, 6, 1, 1, 2),   // 13 ZSU-23-4 battalion: land unit battalion, air defense -> unit 5
            Ct(3, 3, 7, 3, 1, 2),   // 14 ZSU-23-4: land vehicle, subtype 1 -> vehicle 3
            Ct(6, 3, 6, 2, 3, 1),   // 15 armour brigade: land unit brigade, armour -> unit 6
            Ct(1, 3, 4, 1, 1, 7),   // 16 carrier deck: land objective airbase, specific 7 (a carrier's) -> objective 1
        };

        // Falcon's data type of each class table entry (unit 4, vehicle 5, weapon 6, objective 3, feature 1)
        public static readonly byte[] DataTypes = { 4, 5, 4, 5, 3, 1, 1, 6, 6, 4, 4, 4, 5, 4, 5, 4, 3 };

        public static readonly UnitClassDataType[] Units =
        {
            Ucd(0, "F-16C", 1), Ucd(2, "SA-6", 3), Ucd(9, "F-16C", 1), Ucd(10, "Package", 0), Ucd(11, "Carrier Group", 12), Ucd(13, "ZSU-23-4", 14),
            Ucd(15, "Armour Brigade", 0),
        };

        public static readonly VehicleClassDataType[] Vehicles =
        {
            new VehicleClassDataType { Index = 1, Name = "F-16C".ToCharArray(), HighAlt = 500 },
            new VehicleClassDataType { Index = 3, Name = "SA-6 TEL".ToCharArray() },
            new VehicleClassDataType { Index = 12, Name = "CVN-70".ToCharArray(), HighAlt = 16 },
            new VehicleClassDataType { Index = 14, Name = "ZSU-23-4".ToCharArray() },
        };

        public static readonly WeaponClassDataType[] Weapons =
        {
            new WeaponClassDataType { Index = 7, Name = "AIM-120".ToCharArray() },
            new WeaponClassDataType { Index = 8, Name = "SA-6".ToCharArray() },
        };

        public static readonly FeatureClassDataType[] Features =
        {
            new FeatureClassDataType { Index = 5, Name = "Runway".ToCharArray() },
            new FeatureClassDataType { Index = 6, Name = "Control Tower".ToCharArray() },
        };

        // the airbase's features
        public static readonly FeatureEntry[] FeatureEntries = { new FeatureEntry { Index = 5 }, new FeatureEntry { Index = 6 } };

        public static readonly ObjClassDataType[] Objectives =
        {
            new ObjClassDataType { Name = "Airbase".ToCharArray(), Features = 2, FirstFeature = 0, PtDataIndex = 1 },
            new ObjClassDataType { Name = "Carrier Deck".ToCharArray() },
        };

        // the class table entry of each objective
        public static readonly short[] ObjectiveClasses = { 4, 16 };

        // header 0 is Falcon's empty one; header 1 is the airbase's runway, points 1 to 4 of the point table (point 0 is empty too)
        public static readonly PtHeaderDataType[] PtHeaders = { new PtHeaderDataType(), new PtHeaderDataType { first = 1, count = 4 } };

        // the F-16C squadron's stores: 24 AIM-120s
        public static readonly byte[] Stores = { 24, 0 };

        // every FALCON4_*.xml that MyCamp.LoadDatabase reads, under the names it builds: dir + "FALCON4_UCD.xml" etc.
        public static void WriteDatabaseFolder(string dir)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dir + "x"));
            Xml(dir + "FALCON4_CT.xml", "CTRecords", "CT", Classes.Select((c, i) =>
                "<Domain>" + c.vuClassData.classInfo_[0] + "</Domain><Class>" + c.vuClassData.classInfo_[1] + "</Class><Type>" + c.vuClassData.classInfo_[2] +
                "</Type><SubType>" + c.vuClassData.classInfo_[3] + "</SubType><Specific>" + c.vuClassData.classInfo_[4] + "</Specific><Owner>0</Owner>" +
                "<Class_6>0</Class_6><Class_7>0</Class_7><EntityType>" + DataTypes[i] + "</EntityType><EntityIdx>" + c.dataType + "</EntityIdx>").ToArray());
            Xml(dir + "FALCON4_UCD.xml", "UCDRecords", "UCD", Units.Select(u =>
                "<CtIdx>" + u.Index + "</CtIdx>" + Name(u.Name) + "<ElementCount_0>" + (u.Index == 0 ? 24 : 6) + "</ElementCount_0>" +
                "<VehicleCtIdx_0>" + u.VehicleType[0] + "</VehicleCtIdx_0>").ToArray());
            Xml(dir + "FALCON4_VCD.xml", "VCDRecords", "VCD", Vehicles.Select(v =>
                "<CtIdx>" + v.Index + "</CtIdx>" + Name(v.Name) + "<MaxAlt>" + v.HighAlt + "</MaxAlt>").ToArray());
            Xml(dir + "FALCON4_WCD.xml", "WCDRecords", "WCD", Weapons.Select(w => "<CtIdx>" + w.Index + "</CtIdx>" + Name(w.Name)).ToArray());
            Xml(dir + "FALCON4_FCD.xml", "FCDRecords", "FCD", Features.Select(f => "<CtIdx>" + f.Index + "</CtIdx>" + Name(f.Name)).ToArray());
            Xml(dir + "FALCON4_FED.xml", "FEDRecords", "FED", FeatureEntries.Select((f, i) =>
                "<FeatureCtIdx>" + f.Index + "</FeatureCtIdx><Value>50</Value><OffsetX>" + (i * 100) + ".000</OffsetX><OffsetY>0.000</OffsetY><OffsetZ>0.000</OffsetZ><Heading>0.000</Heading>").ToArray());
            Xml(dir + "FALCON4_OCD.xml", "OCDRecords", "OCD", Objectives.Select((o, i) =>
                "<CtIdx>" + ObjectiveClasses[i] + "</CtIdx>" + Name(o.Name) + "<PtDataIdx>" + o.PtDataIndex + "</PtDataIdx><FeatureCount>" + o.Features +
                "</FeatureCount><FirstFeatureIdx>" + o.FirstFeature + "</FirstFeatureIdx>").ToArray());
            Xml(dir + "FALCON4_PHD.xml", "PHDRecords", "PHD", PtHeaders.Select((h, i) =>
                "<ObjIdx>" + (i - 1) + "</ObjIdx><Type>" + i + "</Type><PointCount>" + h.count + "</PointCount><FirstPtIdx>" + h.first + "</FirstPtIdx>").ToArray());
            Xml(dir + "FALCON4_PDX.xml", "PDRecords", "PD", Enumerable.Range(0, 5).Select(p =>
                "<OffsetX>" + (p * 1000) + ".000</OffsetX><OffsetY>0.000</OffsetY><OffsetZ>0.000</OffsetZ><Type>" + (p == 0 ? 0 : 1) + "</Type>").ToArray());
            Xml(dir + "FALCON4_SSD.xml", "SSDRecords", "SSD",
                "<WpnStores_0>" + Stores[0] + "</WpnStores_0><WpnStores_1>" + Stores[1] + "</WpnStores_1><InfiniteAG>0</InfiniteAG><InfiniteAA>0</InfiniteAA><InfiniteGun>1</InfiniteGun>");
            Xml(dir + "FALCON4_SWD.xml", "SWDRecords", "SWD",
                "<Flags>0</Flags><Drag>0.08</Drag><Weight>335</Weight><Area>0.3</Area><WpnName>AIM-120</WpnName><WpnClass>1</WpnClass><Domain>2</Domain><WpnType>6</WpnType><WpnDatIdx>0</WpnDatIdx>",
                "<Flags>0</Flags><Drag>0.1</Drag><Weight>1320</Weight><Area>0.5</Area><WpnName>SA-6</WpnName><WpnClass>1</WpnClass><Domain>2</Domain><WpnType>6</WpnType><WpnDatIdx>1</WpnDatIdx>");
            Xml(dir + "FALCON4_WLD.xml", "WLDRecords", "WLD", "<Name>AIM-120 x6</Name><WpnIdx_0>0</WpnIdx_0><WpnCount_0>6</WpnCount_0>");
        }

        // the same tables as Falcon's binary files (falcon4.ct etc.); the squadron stores hold 600 weapon types as in Falcon 4.0
        public static void WriteBinaryDatabase(string dir)
        {
            Table(dir + "falcon4.ct", Classes.Select((c, i) => Rec(81, 8, c.vuClassData.classInfo_, 74, (short)c.dataType, 76, DataTypes[i])));
            Table(dir + "falcon4.ucd", Units.Select(u => Rec(336, 0, u.Index, 68, u.VehicleType, 230, Chars(new string(u.Name), 20))));
            Table(dir + "falcon4.vcd", Vehicles.Select(v => Rec(160, 0, v.Index, 8, Chars(new string(v.Name), 15), 48, v.HighAlt)));
            Table(dir + "falcon4.wcd", Weapons.Select(w => Rec(60, 0, w.Index, 12, Chars(new string(w.Name), 18))));
            Table(dir + "falcon4.fcd", Features.Select(f => Rec(60, 0, f.Index, 8, Chars(new string(f.Name), 20))));
            Table(dir + "falcon4.fed", FeatureEntries.Select(f => Rec(32, 0, f.Index)));
            Table(dir + "falcon4.ocd", Objectives.Select((o, i) => Rec(54, 0, ObjectiveClasses[i], 2, Chars(new string(o.Name), 20), 26, o.PtDataIndex, 50, o.Features, 52, (short)o.FirstFeature)));
            Table(dir + "falcon4.phd", PtHeaders.Select(h => Rec(28, 3, (byte)h.count, 20, (short)h.first)));
            Table(dir + "falcon4.ssd", new[] { Rec(603, 0, Stores, 602, (byte)1) });
        }

        // BMS's per-objective files: <relDir>\OCD_nnnnn\<kind>_nnnnn.xml, one folder per objective (the code joins the folder and file with a backslash)
        public static void WriteObjective(string relDir, int objective, string kind, string root, string record, params string[] records)
        {
            string folder = "OCD_" + objective.ToString("D5");
            Directory.CreateDirectory(relDir + "/" + folder);
            Xml(relDir + "/" + folder + @"\" + kind + "_" + objective.ToString("D5") + ".xml", root, record, records);
        }

        private static Falcon4EntityClassType Ct(ushort dataIdx, params byte[] info)
        {
            return new Falcon4EntityClassType { vuClassData = new VuEntityType { classInfo_ = info.Concat(new byte[3]).ToArray() }, dataType = dataIdx };
        }

        private static UnitClassDataType Ucd(short index, string name, short vehicle)
        {
            var vehicles = new short[16];
            vehicles[0] = vehicle;
            return new UnitClassDataType { Index = index, Name = name.ToCharArray(), VehicleType = vehicles };
        }

        private static string Name(char[] name) => "<Name>" + new string(name) + "</Name>";

        // a record of size bytes with the given values (offset, value, offset, value, ...) in Falcon's layout
        private static byte[] Rec(int size, params object[] fields)
        {
            var rec = new byte[size];
            for (int i = 0; i < fields.Length; i += 2)
            {
                byte[] value = Bin(fields[i + 1]);
                Array.Copy(value, 0, rec, (int)fields[i], value.Length);
            }
            return rec;
        }

        // a binary table: the record count, then the records
        private static void Table(string path, System.Collections.Generic.IEnumerable<byte[]> records)
        {
            byte[][] recs = records.ToArray();
            File.WriteAllBytes(path, Bin(new object[] { (short)recs.Length }.Concat(recs).ToArray()));
        }
    }
}
