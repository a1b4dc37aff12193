/*
 * Tests the BMSUtils data tables: Falcon's binary record files and their XML form, the rack file,
 * the KoreaObj.hdr and parent-folder model headers, and LZSS expansion. Each binary table test
 * builds its expected file from listed values and passes it to Check, together with the table's
 * load and save methods wrapped as Loader and Saver delegates. Check then runs the same load,
 * save, fallback and null cases for every table. Each test works in its own TableDir, which `using
 * var` disposes at the end of the test. Hdr is internal so that LoadIxleViksTests can write the
 * same header bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BMSUtils;
using IxleVik.SolbeRio;
using Xunit;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.DataTableData;

namespace PribeTia.Tests
{
    public class DataTableTests
    {
        /// <summary>
        /// The ref flag is both input and output: set true it asks for XML, and the loader leaves
        /// it set to the format it actually read, as the asserts after each load in Check show.
        /// </summary>
        private delegate T[] Loader<T>(string defaultDir, string fName, ref bool readXml);
        /// <summary>
        /// Returns false instead of throwing when it cannot write; the ref flag picks the format
        /// written, binary when false and XML when true.
        /// </summary>
        private delegate bool Saver<T>(T[] table, string fName, ref bool readXml);

        // what every table does: Falcon's binary file read (also when the XML asked for is missing) and written back byte for byte
        // (false when it cannot be written), saved as XML and read back the same, the default folder's file used when the named one
        // is missing, null when none is there
        private static T[] Check<T>(string dir, string ext, byte[] falconFile, Loader<T> load, Saver<T> save, double tol)
        {
            File.WriteAllBytes(dir + "falcon4." + ext, falconFile);
            bool xml = true;
            // Neither the named XML file nor the default folder "none/" exists, so the table can
            // only come from the falcon4.<ext> file written beside the named file; the flag coming
            // back false confirms that the binary was read.
            T[] table = load(dir + "none/", dir + "FALCON4_" + ext.ToUpper() + ".xml", ref xml);
            Assert.False(xml);

            // The flag is still false from the load, so this writes binary, and the copy must
            // equal the input bytes exactly.
            Assert.True(save(table, dir + "copy." + ext, ref xml));
            Assert.Equal(falconFile, File.ReadAllBytes(dir + "copy." + ext));
            // The folder "none/" does not exist, so the save must fail and report false.
            Assert.False(save(table, dir + "none/copy." + ext, ref xml));

            xml = true;
            File.WriteAllText(dir.TrimEnd('/') + "\\falcon4_" + ext + "_Temp.xml", "<stale/>");    // a temp file an earlier save left
            // The stale temp file is in place before this XML save, which must still succeed; the
            // read back then has to give the new records, not the leftover text.
            Assert.True(save(table, dir + "falcon4_" + ext + ".xml", ref xml));
            T[] back = load(dir + "none/", dir + "falcon4_" + ext + ".xml", ref xml);
            Assert.True(xml);
            // The tolerance allows for unit conversion in the XML, for example full degrees
            // against half-angle radians; tables with only integers or exactly representable
            // floats pass 0.
            Same(table, back, tol);

            // absent.xml is missing, so the loader falls back to the default folder dir, where the
            // XML saved above now lies; the flag stays true.
            Assert.Equal(table.Length, load(dir, dir + "absent.xml", ref xml).Length);
            Assert.True(xml);
            xml = false;
            // With the flag false, the loader falls back to falcon4.<ext> in dir instead.
            Assert.Equal(table.Length, load(dir, dir + "absent." + ext, ref xml).Length);

            // Neither the named file nor anything in "none/" exists, so the loader returns null,
            // with no exception.
            Assert.Null(load(dir + "none/", dir + "absent." + ext, ref xml));
            xml = true;
            Assert.Null(load(dir + "none/", dir + "absent.xml", ref xml));
            Assert.False(save(null, dir + "null.xml", ref xml));
            return table;
        }

        [Fact]
        public void Radars_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new RadarTable();
            // The leading (short)2 goes with the two records that follow, each written field by
            // field in file order.
            byte[] file = Bin((short)2,
                7, (short)3, (short)1, 0.75f, 0.5f, 60762.11f, 0.0872665f, 1.0471976f, 2.5f, 1500u, 0.25f, 0.5f, 0.125f, 168.78f, 0.3f, (short)4,
                2, (short)9, (short)0, 1f, 0f, 30381.06f, 0.0436332f, 0.5235988f, 1f, 4000u, 0f, 0.75f, 0.5f, 84.39f, 0f, (short)0);
            RadarDataType[] rcd = Check<RadarDataType>(t.Dir, "rcd", file, table.LoadRCD, table.SaveRCD, 1e-4);
            // The two floats after the three shorts become the two-element Lethality array.
            Assert.Equal(new[] { 0.75f, 0.5f }, rcd[0].Lethality);
            Assert.Equal((short)1, rcd[0].RDRDataInd);
            Assert.Equal(1500u, rcd[0].CoastTime);
            Assert.Equal((short)4, rcd[0].flag);
            Assert.Equal(4000u, rcd[1].CoastTime);

            // the XML is in nautical miles, full degrees, seconds, knots and percent
            Xml(t.Dir + "units.xml", "RCDRecords", "RCD",
                "<Name>Fan Song</Name><RwrSound>5</RwrSound><DetectionRange>10</DetectionRange><BeamWidth>10</BeamWidth>"
                + "<CoastTime>1.5</CoastTime><NotchSpeed>100</NotchSpeed><ChaffChance>25</ChaffChance><Flags>2</Flags>");
            // Worked units from the XML above: DetectionRange 10 becomes 60762.11, BeamWidth 10
            // becomes a half angle of 5° in radians (0.0872665, as in the binary record),
            // CoastTime 1.5 s becomes 1500, NotchSpeed 100 becomes 168.78, and ChaffChance 25
            // becomes 0.25.
            bool xml = true;
            RadarDataType fanSong = table.LoadRCD(t.Dir, t.Dir + "units.xml", ref xml)[0];
            Assert.Equal("Fan Song", fanSong.Name);
            Assert.Equal(5, fanSong.RWRsound);
            Assert.Equal(60762.11, fanSong.NominalRange, 0.01);
            Assert.Equal(5 * Math.PI / 180, fanSong.BeamHalfAngle, 1e-6);
            Assert.Equal(1500u, fanSong.CoastTime);
            Assert.Equal(168.78, fanSong.NotchSpeed, 0.01);
            Assert.Equal(0.25, fanSong.ChaffChance, 1e-6);
            Assert.Equal((short)2, fanSong.flag);
        }

        [Fact]
        public void Rwrs_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new RwrTable();
            byte[] file = Bin((short)2, 30.5f, 0.5235988f, -0.1745329f, -1.0471976f, 1.0471976f, (short)1, 10f, 0f, 0f, 0f, 0f, (short)0);
            RwrDataType[] rwd = Check<RwrDataType>(t.Dir, "rwd", file, table.LoadRWD, table.SaveRWD, 1e-4);
            Assert.Equal(-1.0471976f, rwd[0].left);
            Assert.Equal((short)1, rwd[0].flag);
            Assert.Equal(10f, rwd[1].nominalRange);

            // angles are in degrees in the XML
            Xml(t.Dir + "units.xml", "RWDRecords", "RWD", "<Name>ALR-56</Name><DetectionRange>40</DetectionRange><ScanAngleTop>30</ScanAngleTop>");
            bool xml = true;
            RwrDataType alr = table.LoadRWD(t.Dir, t.Dir + "units.xml", ref xml)[0];
            Assert.Equal("ALR-56", alr.Name);
            Assert.Equal(40f, alr.nominalRange);
            // Unlike the radar range, DetectionRange 40 is kept as 40, while ScanAngleTop 30
            // degrees becomes π/6 radians.
            Assert.Equal(Math.PI / 6, alr.top, 1e-6);
        }

        [Fact]
        public void Rockets_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new RocketDataTable();
            // Each record has three shorts, weaponId, nweaponId and weaponCount, so a tolerance of
            // 0 is enough.
            byte[] file = Bin((short)2, (short)12, (short)40, (short)19, (short)5, (short)41, (short)7);
            RocketClassDataType[] rkt = Check<RocketClassDataType>(t.Dir, "rkt", file, table.LoadRKT, table.SaveRKT, 0);
            Assert.Equal(new short[] { 12, 40, 19 }, new[] { rkt[0].weaponId, rkt[0].nweaponId, rkt[0].weaponCount });
            Assert.Equal((short)7, rkt[1].weaponCount);
        }

        [Fact]
        public void Sim_weapons_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new SimWeaponTable();
            byte[] file = Bin((short)2,
                0x21, 0.125f, 190.5f, 0.042f, 0.5f, -0.25f, 1.5f, Chars("AIM-9L", 8), 2, 3, 4, 77,
                0, 0.5f, 500f, 0.1f, 0f, 0f, 0f, Chars("", 8), 1, 4, 2, 0);
            SimWeaponDataType[] swd = Check<SimWeaponDataType>(t.Dir, "swd", file, table.LoadSWD, table.SaveSWD, 1e-5);
            // The mnemonic keeps its fixed 8 chars: "AIM-9L" comes back padded with two NULs.
            Assert.Equal("AIM-9L\0\0", new string(swd[0].mnemonic));
            Assert.Equal(new[] { 2, 3, 4, 77 }, new[] { swd[0].weaponClass, swd[0].domain, swd[0].weaponType, swd[0].dataIdx });
            Assert.Equal(500f, swd[1].weight);
        }

        [Fact]
        public void Weapon_lists_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new WeaponListData();
            var ids = new short[64];
            var counts = new byte[64];
            // Setting slot 63 checks that the last of the 64 id and count slots is read and saved
            // too.
            ids[0] = 15; ids[1] = 7; ids[63] = 3;
            counts[0] = 2; counts[1] = 4; counts[63] = 1;
            byte[] file = Bin((short)2, Chars("F-16 A-A", 16), ids, counts, Chars("", 16), new short[64], new byte[64]);
            WeaponListDataType[] wld = Check<WeaponListDataType>(t.Dir, "wld", file, table.LoadWLD, table.SaveWLD, 0);
            // The 16-char name is padded with NULs, which are trimmed before comparing.
            Assert.Equal("F-16 A-A", new string(wld[0].Name).TrimEnd('\0'));
            Assert.Equal(ids, wld[0].WeaponID);
            Assert.Equal(counts, wld[0].Quantity);
        }

        [Fact]
        public void Points_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new PtDataTable();
            byte[] file = Bin((short)2, 12.5f, -30.25f, (byte)11, (byte)1, (byte)0, (byte)0, 100f, 4.75f, (byte)3, (byte)2, (byte)0, (byte)0);
            PtDataType[] pd = Check<PtDataType>(t.Dir, "pd", file, table.LoadPD, table.SavePD, 0);
            Assert.Equal(-30.25f, pd[0].yOffset);
            Assert.Equal((byte)11, pd[0].type);
            Assert.Equal((byte)2, pd[1].flags);
        }

        [Fact]
        public void Extended_points_load_and_save_in_both_formats()
        {
            using var t = new TableDir();
            var table = new PtDataTable();
            byte[] file = Bin((short)2,
                12.5f, -30.25f, 1.5f, 10000f, 25.5f, 40f, (byte)11, (byte)1, (byte)0, (byte)5,
                100f, 4.75f, 0f, 8.5f, 10000f, 10000f, (byte)3, (byte)2, (byte)0, (byte)0);
            PtDataTypeExtended[] pdx = Check<PtDataTypeExtended>(t.Dir, "pdx",
                file, (string d, string f, ref bool x) => table.LoadPDX(d, f, ref x, 1), table.SavePDX, 1e-6);
            Assert.Equal(25.5f, pdx[0].maxwidth);
            Assert.Equal((byte)5, pdx[0].branchIdx);
            Assert.Equal(8.5f, pdx[1].maxheight);

            // heading, runway, taxiway, parking group and crossing point live in the XML only; a takeoff point (flag 2) starts the
            // branch numbers of the points with a root
            var gate = new PtDataTypeExtended { xOffset = 3f, maxheight = 10000f, maxwidth = 10000f, maxlength = 10000f, type = 12, flags = 2, rootIdx = 2,
                heading = 90.5f, taxiwayLetter = 3, runwayNumber = 27, runwaySide = 1, parkingPointGroup = 2, isCrossingPoint = true, branchNbr = 1 };
            var taxi = new PtDataTypeExtended { maxheight = 10000f, maxwidth = 10000f, maxlength = 10000f, rootIdx = 2, heading = 360f, branchNbr = 2 };
            bool xml = true;
            Assert.True(table.SavePDX(new[] { gate, taxi }, t.Dir + "gate.xml", ref xml));
            PtDataTypeExtended[] back = table.LoadPDX(t.Dir, t.Dir + "gate.xml", ref xml, 1);
            Same(new[] { gate, taxi }, back, 1e-6);
            // The gate has flag 2 and gets branch number 1; the taxi point after it gets 2.
            Assert.Equal(new[] { 1, 2 }, table.ReadXmlPDX(t.Dir + "gate.xml").Select(p => p.branchNbr));
        }

        [Fact]
        public void Extended_points_of_the_objective_folders_are_read_one_objective_after_the_other()
        {
            using var t = new TableDir();
            var table = new PtDataTable();
            // the code lists "<dir>\ObjectiveRelatedData" and tests "<OCD_n>\<PDX_n>.xml" in it, while its XML loader takes the name
            // as a URI, in which Mono reads a backslash as "/": the file it reads is <dir>/ObjectiveRelatedData/<OCD_n>/<PDX_n>.xml
            string folders = t.Dir.TrimEnd('/') + "\\ObjectiveRelatedData";
            var objectives = new[] { ("OCD_00001", new[] { 1f }), ("OCD_00002", new[] { 2f, 3f }) };
            bool xml = true;
            foreach (var (name, xs) in objectives)
            {
                // For example "OCD_00001/PDX_00001.xml", which is the objective's folder and its
                // point file.
                string file = name + "/" + name.Replace("OCD", "PDX") + ".xml";
                Directory.CreateDirectory(t.Dir + "ObjectiveRelatedData/" + name);
                Directory.CreateDirectory(folders + "/" + name);
                var points = xs.Select(x => new PtDataTypeExtended { xOffset = x, maxheight = 10000f, maxwidth = 10000f, maxlength = 10000f, heading = 360f, rootIdx = 1, branchIdx = 1 });
                Assert.True(table.SavePDX(points.ToArray(), t.Dir + "ObjectiveRelatedData/" + file, ref xml));
                // The same file is also put under the backslash-named folder, with a backslash in
                // its name, so both spellings of the path exist.
                File.Copy(t.Dir + "ObjectiveRelatedData/" + file, folders + "/" + file.Replace('/', '\\'));
            }

            // Passing 0 with no falcon4_pdx.xml makes the points come from the objective folders.
            // Branch numbers run on across the objectives: 1 for the single point of the first
            // objective, then 2 and 3 for the second.
            PtDataTypeExtended[] all = table.LoadPDX(t.Dir, t.Dir + "falcon4_pdx.xml", ref xml, 0);
            ItemCountVec[] counts = table.ReadXmlPdxItemCount(folders);
            Assert.Equal(new[] { 1, 2, 3 }, all.Select(p => p.branchNbr));
            Assert.Equal(2, counts.Length);
            foreach (ItemCountVec objective in counts)
            {
                // The two objectives have 1 and 2 points, so the count alone identifies which one
                // each entry describes.
                float[] xs = objectives.Single(o => o.Item2.Length == objective.Count).Item2;
                // First is the entry's offset into the combined array; for example the second
                // objective, with First 1 and Count 2, yields the xOffsets 2 and 3.
                Assert.Equal(xs, all.Skip(objective.First).Take(objective.Count).Select(p => p.xOffset));
            }
            Assert.Null(table.ReadXmlPdxItemCount(t.Dir + "none"));
        }

        [Fact]
        public void A_rack_file_gives_its_racks_and_rack_groups()
        {
            using var t = new TableDir();
            // The lines mix spaces, runs of tabs, a comma-separated list and a blank line, so the
            // parser has to accept all of these separators.
            File.WriteAllText(t.Dir + "rack.dat", string.Join("\n",
                "DefineRack LAU-88", "RackCT\t\t\t\t\t3", "RackStations\t3", "RackJettModes SEL ALL", "WeapJettModes SEL", "AddSWD 12 13",
                "AddWId 101, 102", "RackSMSName LAU88", "AddLoadOrder 1 2 3", "AddWClass Missile AGM", "AddAny 1",
                "DefineRack TER-9", "RackCT 2", "AddWId 7", "AddLoadOrder 3 1", "AddLoadOrder 2", "",
                "DefineGroup STA3", "AddPylon", "PylonCT\t\t1", "PylonSMSName STA3", "PylonJettModes SEL", "AddRack LAU-88", "AddRack TER-9",
                "AddPylon", "AddRack TER-9") + "\n");

            BMSRacks racks = new RackTable().LoadRack(t.Dir + "rack.dat");

            Assert.Equal(new[] { "LAU-88", "TER-9" }, racks.Racks.Select(r => r.rackName));
            Rack lau = racks.Racks[0];
            Assert.Equal((3, 3, "LAU88", 1), (lau.rackCT, lau.stations, lau.mnemonic, lau.any));
            // Only the first two entries are compared, the modes given on the line.
            Assert.Equal(new[] { "SEL", "ALL" }, lau.rackjettmodes.Take(2));
            Assert.Equal(new[] { "SEL" }, lau.weapjettmodes);
            Assert.Equal(new[] { 12, 13 }, lau.swd);
            Assert.Equal(new[] { 101, 102 }, lau.wId);
            Assert.Equal(new[] { "Missile", "AGM" }, lau.wClass);
            Assert.Equal(new[] { 1, 2, 3 }, lau.loadOrder.Single().loadOrder);
            Rack ter = racks.Racks[1];
            Assert.Equal(new[] { 7 }, ter.wId);
            // TER-9 has no AddWClass line and yields an empty list, not null.
            Assert.Empty(ter.wClass);
            // Each AddLoadOrder line becomes its own entry, so TER-9 has two orders, {3,1} and
            // {2}.
            Assert.Equal(new[] { new[] { 3, 1 }, new[] { 2 } }, ter.loadOrder.Select(o => o.loadOrder));

            BmsRackGroup sta3 = racks.RackGroups.Single();
            Assert.Equal("STA3", sta3.groupname);
            Assert.Equal(2, sta3.pylonList.Length);
            Assert.Equal((1, "STA3", "SEL"), (sta3.pylonList[0].pylonCT, sta3.pylonList[0].mnemonic, sta3.pylonList[0].pylonjettmodes));
            Assert.Equal(new[] { "LAU-88", "TER-9" }, sta3.pylonList[0].rackNameList);
            // Racks are listed under the most recent AddPylon: the first pylon gets two racks and
            // the second gets one.
            Assert.Equal(new[] { "TER-9" }, sta3.pylonList[1].rackNameList);

            // A missing file gives a result whose Racks is null.
            Assert.Null(new RackTable().LoadRack(t.Dir + "none.dat").Racks);
        }

        // a KoreaObj.hdr with one color, palette, texture, LOD and parent; 4.3x headers carry 8-byte offsets
        internal static byte[] Hdr(bool longOffsets) => Bin(
            longOffsets ? 50884609u : 50884608u, 1, 1, 0.25f, 0.5f, 0.75f, 1f,
            1, new byte[1032],
            1, 0, longOffsets ? 5000000000L : (object)4096, longOffsets ? 70000L : (object)512, new byte[28], (short)2, (short)3,
            0, 1, new byte[12], longOffsets ? 5000123456UL : (object)123456u, longOffsets ? 789UL : (object)789u,
            1, 12.5f, -6f, 6f, -3f, 3f, -1.5f, 1.5f, 0.8f, 0.6f, (short)1, (short)1, (byte)2, (byte)1, (byte)4, (byte)1, 0,
            1.5f, -2f, 0.5f, 0f, 1f, 2f, 35, 8000f, 37, 20000f);

        [Fact]
        public void Model_headers_are_read_from_the_hdr_file_with_short_and_long_offsets()
        {
            using var t = new TableDir();
            // Both header variants are read with the same asserts; only the expected offsets
            // differ. 5000000000 is above the uint maximum, so only the long variant can hold it.
            foreach (bool longOffsets in new[] { false, true })
            {
                File.WriteAllBytes(t.Dir + "koreaobj.hdr", Hdr(longOffsets));
                HDR hdr = new HDRTable().ReadHDRTable(t.Dir + "koreaobj.hdr");

                Assert.Equal(0.75f, hdr.Colors.Single().Blue);
                Assert.Equal((longOffsets ? 5000000000L : 4096, longOffsets ? 70000L : 512, (short)2, (short)3),
                    (hdr.Textures[0].fileOffset, hdr.Textures[0].fileSize, hdr.Textures[0].palID, hdr.Textures[0].refCount));
                Assert.Equal((longOffsets ? 5000123456UL : 123456UL, 789UL), (hdr.Lods[0].fileoffset, hdr.Lods[0].filesize));
                HdrParent parent = hdr.Parents.Single();
                Assert.Equal((12.5f, 1.5f, 0.8f, 0.6f), (parent.radius, parent.maxZ, parent.RadarSign, parent.IRSign));
                Assert.Equal((2, 1, 4, 1), (parent.nLODs, parent.nSwitches, parent.nDOFs, parent.nSlots));
                Assert.Equal(-2f, parent.Slot.Single().Y);
                Assert.Equal(2f, parent.Dymanic.Single().Z);
                Assert.Equal(new[] { (17, 8000f), (18, 20000f) }, parent.Lods.Select(l => (l.Nr, l.MaxRange)));
            }
            // A missing header file gives a header whose Parents is null.
            Assert.Null(new HDRTable().ReadHDRTable(t.Dir + "none.hdr").Parents);
        }

        [Fact]
        public void New_style_model_headers_are_read_from_the_parent_folders()
        {
            using var t = new TableDir();
            string models = t.Dir + "models/";
            Directory.CreateDirectory(models + "0");
            Directory.CreateDirectory(models + "1");
            File.WriteAllText(models + "0\\parent.dat", string.Join("\n",
                "Dimensions = 12.5 -6 6 -3 3 -1.5 1.5", "TextureSets = 2", "Switches = 1", "DOFs = 4",
                "AddSlot = 1.5 -2 0.5", "AddSlot = 1.5 2 0.5", "AddLOD = model_17.bml 8000", "AddLOD = Model_18.bml 20000"));

            // Each of the two numbered folders counts as a parent, though only folder 0 holds a
            // parent.dat.
            HDR hdr = new HDRTable().CreateHDRTableNewStyle(models);

            Assert.Equal(2, hdr.Parents.Length);
            HdrParent parent = hdr.Parents[0];
            Assert.Equal((12.5f, -6f, 6f, -3f, 3f, -1.5f, 1.5f), (parent.radius, parent.minX, parent.maxX, parent.minY, parent.maxY, parent.minZ, parent.maxZ));
            // nSlots and nLODs are 2 each, the counts of the AddSlot and AddLOD lines.
            Assert.Equal((2, 1, 4, 2, 2), (parent.nTextureSets, parent.nSwitches, parent.nDOFs, parent.nSlots, parent.nLODs));
            Assert.Equal(new[] { -2f, 2f }, parent.Slot.Select(s => s.Y));
            // The numbers 17 and 18 are taken from the names "model_17.bml" and "Model_18.bml",
            // whatever their case.
            Assert.Equal(new[] { (17, 8000f), (18, 20000f) }, parent.Lods.Select(l => (l.Nr, l.MaxRange)));
            // Folder 1 has no parent.dat, so its parent has no LOD list.
            Assert.Null(hdr.Parents[1].Lods);
            // Folder 0 has no numbered subfolders, so reading it gives no parents.
            Assert.Null(new HDRTable().CreateHDRTableNewStyle(models + "0/").Parents);
        }

        [Fact]
        public void Lzss_data_is_expanded()
        {
            // literals a and b, then 4 bytes from window position 1
            Assert.Equal(Encoding.ASCII.GetBytes("ababab"), IxleVik.SolbeRio.Lzss.Decompress(new byte[] { 0x03, (byte)'a', (byte)'b', 0x20, 0x01 }, 6));

            // The fixed seed makes the random tail the same on every run.
            var random = new Random(5);
            // The input mixes repeating text, 40 zero bytes and 64 random bytes, so it has both
            // long matches and stretches that cannot be matched.
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 60).Select(i => "flight " + i % 7 + " of package " + i * 37 % 11 + "; ")))
                .Concat(new byte[40]).Concat(Enumerable.Range(0, 64).Select(i => (byte)random.Next(256))).ToArray();
            byte[] packed = Lzss(data);
            // The repeats must shrink the packed data below half the input size, and unpacking
            // must then restore every byte.
            Assert.True(packed.Length < data.Length / 2);
            Assert.Equal(data, IxleVik.SolbeRio.Lzss.Decompress(packed, data.Length));
        }
    }
}
