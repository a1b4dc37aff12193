/*
 * Tests the BMSUtils table loaders against the DatabaseData fixture. xUnit builds a new instance
 * for each test, so every test gets a fresh temporary root holding an XML database, the same
 * tables as Falcon binaries, and an empty folder. The tests check that the XML and binary forms
 * load the same records, that the ReadXml flag picks the fallback, that per-objective folders are
 * read with their item counts, and that a change file reads as one record. Dispose removes the
 * whole root.
 */
using System;
using System.IO;
using BMSUtils;
using Xunit;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.DataTableData;
using static PribeTia.Tests.DatabaseData;

namespace PribeTia.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Matches the loaders' shared signature so Loads can drive any table; ReadXml is read on
        /// entry and may be cleared on return.
        /// </summary>
        private delegate T[] Loader<T>(string DefaultDir, string fName, ref bool ReadXml);

        // lower-case folders: the loaders lower-case the name before they look for the binary file
        private readonly string root = Path.Combine(Path.GetTempPath(), "database" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// none never gets a database, so any lookup there can only succeed through the default
        /// folder.
        /// </summary>
        private readonly string xml, bin, none;

        public DatabaseTests()
        {
            xml = root + "/xml/";
            bin = root + "/bin/";
            none = root + "/none/";
            // WriteDatabaseFolder creates its own folder, but WriteBinaryDatabase does not, so bin
            // must exist before it runs.
            Directory.CreateDirectory(bin);
            Directory.CreateDirectory(none);
            WriteDatabaseFolder(xml);
            WriteBinaryDatabase(bin);
        }

        public void Dispose()
        {
            // Recursive, so it also removes files the tests write into none.
            Directory.Delete(root, true);
        }

        // the table from FALCON4_X.xml, from falcon4.x when the XML file is missing (ReadXml turns false) and from the default folder's
        // falcon4.x when ReadXml is false; nothing from a folder without either, ReadXml left as it was
        private void Loads<T>(Loader<T> load, string ext, T[] expected)
        {
            bool readXml = true;
            Same(expected, load(null, xml + "FALCON4_" + ext.ToUpper() + ".xml", ref readXml), 0, ext + " xml");
            Assert.True(readXml);
            // bin holds only falcon4.x, so the XML name there is missing and the loader switches
            // to the binary.
            Same(expected, load(null, bin + "FALCON4_" + ext.ToUpper() + ".xml", ref readXml), 0, ext + " binary");
            Assert.False(readXml);
            // The flag is already false, and none holds nothing, so these records can only come
            // from the default folder bin.
            Same(expected, load(bin, none + "FALCON4." + ext, ref readXml), 0, ext + " default binary");
            // Reset, or the null case could not show that the flag is left unchanged.
            readXml = true;
            Assert.Null(load(none, none + "FALCON4_" + ext.ToUpper() + ".xml", ref readXml));
            Assert.True(readXml);
        }

        [Fact]
        public void LoadPHD_ReadsFirstAndCount()
        {
            var PHD = new PtHeaderDataTable();
            // Mode 1 reads the joined FALCON4_PHD.xml that the fixture writes.
            Loads((string d, string f, ref bool x) => PHD.LoadPHD(d, f, ref x, 1), "phd", PtHeaders);
        }

        [Fact]
        public void LoadSSD_ReadsStoresOfXmlAndOfFalconRecords()
        {
            var SSD = new SquadronStoresTable { MinorPart = 38, Build = 23081 };
            bool readXml = true;
            SquadronStoresDataType fromXml = SSD.LoadSSD(null, xml + "FALCON4_SSD.xml", ref readXml)[0];
            // bin has no XML file, so this reads the binary falcon4.ssd and clears the flag.
            SquadronStoresDataType fromBin = SSD.LoadSSD(null, bin + "FALCON4_SSD.xml", ref readXml)[0];
            Assert.False(readXml);
            Assert.Equal(new object[] { 1000, (byte)24, (byte)1 }, new object[] { fromXml.Stores.Length, fromXml.Stores[0], fromXml.infiniteGun });
            // The XML record gives 1000 store slots and the binary record 600, while both keep the
            // first count of 24 and the gun flag.
            Assert.Equal(new object[] { 600, (byte)24, (byte)1 }, new object[] { fromBin.Stores.Length, fromBin.Stores[0], fromBin.infiniteGun });
            readXml = true;
            Assert.Null(SSD.LoadSSD(none, none + "FALCON4_SSD.xml", ref readXml));
        }

        // BMS 4.34 on: one folder per objective under ObjectiveRelatedData, read in folder name order; the item counts place each
        // objective's features and point headers in the joined tables; mode 1 and 003's calls read the joined files
        [Fact]
        public void ObjectiveRelatedData_ReadsObjectiveFoldersAndItemCounts()
        {
            string objects = none + "objects/";
            string rel = none + @"objects\ObjectiveRelatedData";
            WriteDatabaseFolder(objects);
            WriteObjective(rel, 0, "OCD", "OCDRecords", "OCD", "<CtIdx>4</CtIdx><Name>Airbase</Name>");
            WriteObjective(rel, 0, "FED", "FEDRecords", "FED", "<FeatureCtIdx>5</FeatureCtIdx>", "<FeatureCtIdx>6</FeatureCtIdx>");
            WriteObjective(rel, 0, "PHD", "PHDRecords", "PHD", "<PointCount>4</PointCount><FirstPtIdx>0</FirstPtIdx>");
            WriteObjective(rel, 1, "OCD", "OCDRecords", "OCD", "<CtIdx>4</CtIdx><Name>Depot</Name>");
            WriteObjective(rel, 1, "FED", "FEDRecords", "FED", "<FeatureCtIdx>6</FeatureCtIdx>");
            // Objective 1's PHD file has no records, so it adds nothing to the joined table but
            // still gets an item count of 0.
            WriteObjective(rel, 1, "PHD", "PHDRecords", "PHD");

            bool readXml = true;
            // Mode 0 reads the ObjectiveRelatedData folders beside the named file; the Depot name
            // exists only there.
            ObjClassDataType[] OCD = new ObjectTable().LoadOCD(null, objects + "FALCON4_OCD.xml", ref readXml, 0);
            FeatureEntry[] FED = new FeatureEntryDataTable().LoadFED(null, objects + "FALCON4_FED.xml", ref readXml, 0);
            PtHeaderDataType[] PHD = new PtHeaderDataTable().LoadPHD(null, objects + "FALCON4_PHD.xml", ref readXml, 0);
            Assert.Equal(new[] { "Airbase", "Depot" }, Array.ConvertAll(OCD, o => new string(o.Name)));
            // Objective 0 gives 5 and 6, then objective 1 gives 6, in folder-name order.
            Assert.Equal(new short[] { 5, 6, 6 }, Array.ConvertAll(FED, f => f.Index));
            Assert.Equal(4, Assert.Single(PHD).count);

            ItemCountVec[] fed = new FeatureEntryDataTable().ReadXmlFedItemCount(rel);
            ItemCountVec[] phd = new PtHeaderDataTable().ReadXmlPhdItemCount(rel);
            // First is the running total of earlier counts: objective 0 starts at 0 with 2
            // features, so objective 1 starts at 2.
            Assert.Equal(new[] { 0, 2, 2, 1 }, new[] { fed[0].First, fed[0].Count, fed[1].First, fed[1].Count });
            Assert.Equal(new[] { 0, 1, 1, 0 }, new[] { phd[0].First, phd[0].Count, phd[1].First, phd[1].Count });
            // A folder that does not exist gives null, not empty counts.
            Assert.Null(new FeatureEntryDataTable().ReadXmlFedItemCount(rel + "x"));
            // Without a mode, the joined FALCON4_OCD.xml is read, and there the airbase has
            // FeatureCount 2.
            Assert.Equal(2, new ObjectTable().LoadOCD(null, objects + "FALCON4_OCD.xml", ref readXml)[0].Features);
        }

        // LoadDatabaseChanges' files objectdir\UCD\, VCD\, WCD\, SSD\ hold one record each; a missing file gives an empty record
        [Fact]
        public void SingleReaders_ReadTheRecordOfAChangeFile()
        {
            string dir = none;
            Xml(dir + "12_F-16.xml", "UCDRecords", "UCD", "<CtIdx>12</CtIdx><Name>F-16D</Name><VehicleCtIdx_0>13</VehicleCtIdx_0>");
            Xml(dir + "13_F-16.xml", "VCDRecords", "VCD", "<CtIdx>13</CtIdx><Name>F-16D</Name><MaxAlt>600</MaxAlt>");
            Xml(dir + "7_AIM.xml", "WCDRecords", "WCD", "<CtIdx>7</CtIdx><Name>AIM-120C</Name>");
            Xml(dir + "SSD_0.xml", "SSDRecords", "SSD", "<WpnStores_1>8</WpnStores_1>");

            UnitClassDataType unit = new UnitTable().ReadXmlUCD_DOM_Single(dir + "12_F-16.xml");
            VehicleClassDataType vehicle = new VehicleTable().ReadXmlVCD_Single(dir + "13_F-16.xml");
            Assert.Equal(new object[] { (short)12, "F-16D", (short)13 }, new object[] { unit.Index, new string(unit.Name), unit.VehicleType[0] });
            Assert.Equal(new object[] { (short)13, "F-16D", (short)600 }, new object[] { vehicle.Index, new string(vehicle.Name), vehicle.HighAlt });
            Assert.Equal("AIM-120C", new string(new WeaponTable().ReadXmlWCD_Single(dir + "7_AIM.xml").Name));
            // Only WpnStores_1 is given, and it lands at index 1.
            Assert.Equal(8, new SquadronStoresTable().ReadXmlSSD_DOM_Single(dir + "SSD_0.xml").Stores[1]);
            // A missing file gives a record whose Name is null, not an exception.
            Assert.Null(new UnitTable().ReadXmlUCD_DOM_Single(dir + "missing.xml").Name);
        }
    }
}
