/*
 * Checks the readers used to place a theater: theater.map and its level files written by
 * TheaterData, lookups in Falcon BMS.cfg, MyUnit's latitude, longitude, distance and priority
 * under the flat-earth and transverse Mercator models, and MyCamp's line helpers. xUnit gives each
 * test a new instance with its own temp folder, which Dispose deletes.
 */
using System;
using System.IO;
using BMSLocation;
using BMSUtils.BMSUtils.Terrain;
using BMSUtils.BMSUtils.Terrain.Structs;
using IxleVik.SolbeRio;
using Xunit;

namespace PribeTia.Tests
{
    public class TheaterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "theater" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        // CreateTerrainDB's calls: theater.map in the terrain folder, then level 2 (of a tile set) beside it
        [Fact]
        public void TheaterMapGivesLevelsAndOrigin()
        {
            // TerrainPath lower-cases the whole path, temp folder included, and the files are both
            // written and read under that lower-cased path.
            string terraindir = Path.Combine(dir, "falcon") + "\\data\\terrdata\\korea\\";
            string terrain = TheaterData.TerrainPath(terraindir);
            TheaterData.WriteTheater(terraindir, 38.25f, 124.5f);

            TheaterDotMapFileInfo map = new TheaterDotMapFileReader().ReadTheaterDotMapFile(terrain + "theater.map");
            Assert.Equal(3u, map.NumLODs);
            Assert.Equal(38.25f, map.baseLat);
            Assert.Equal(124.5f, map.baseLong);
            // Loading level 2 of the default tile set uses the empty level files written beside
            // the map.
            Assert.Equal(2u, new TheaterDotLxFileReader().LoadTheaterDotLxFile(2, terrain, "").LoDLevel);

            // a map without BMS's origin is Falcon 4's Korea; missing files throw for the callers to catch
            TheaterData.WriteTheater(terraindir, 38.25f, 124.5f, tileSet: "summer", withOrigin: false);
            map = new TheaterDotMapFileReader().ReadTheaterDotMapFile(terrain + "theater.map");
            // Without the origin, the reader gives these fixed values, the same origin the
            // flat-earth test below uses.
            Assert.Equal(33.775918333f, map.baseLat);
            Assert.Equal(119.1148778f, map.baseLong);
            Assert.Throws<FileNotFoundException>(() => new TheaterDotMapFileReader().ReadTheaterDotMapFile(terrain + "none.map"));
            Assert.Throws<FileNotFoundException>(() => new TheaterDotLxFileReader().LoadTheaterDotLxFile(2, terrain, "winter"));
        }

        // ReadBmsCfg and ReadBmsUserCfg: set lines, comments, quotes, the last line of a key, absent keys and files
        [Fact]
        public void BmsConfigGivesValuesAndAbsentKeys()
        {
            string falconDir = Path.Combine(dir, "falcon");
            // The text holds a full-line comment, a trailing comment, a leading tab, a line
            // commented out with \\, a quoted value with a space, a key set twice and a
            // non-numeric value.
            string cfgFile = TheaterData.WriteBmsCfg(falconDir,
                "// Falcon BMS.cfg\r\n" +
                "set g_bUseXmlDatabase 1 // read the XML\r\n" +
                "\tset g_nObjectiveDataReadMode 1\r\n" +
                "\\\\ set g_sTileSet \"Winter\"\r\n" +
                "set g_sTileSet \"Summer Set\"\r\n" +
                "set g_bEnableNewTerrain 1\r\n" +
                "set g_bEnableNewTerrain 0\r\n" +
                "set g_nPlayerCount many\r\n");
            var cfg = new clsBmsConfig();
            bool found = false;

            Assert.True(cfg.ReadBmsCfgBool(cfgFile, "g_bUseXmlDatabase", ref found));
            Assert.True(found);
            Assert.Equal(1, cfg.ReadBmsCfgInteger(cfgFile, "g_nObjectiveDataReadMode", ref found));
            // The quotes are stripped, the inner space is kept, and the commented-out Winter line
            // is ignored.
            Assert.Equal("Summer Set", cfg.ReadBmsCfgString(cfgFile, "g_sTileSet", ref found));
            // Of two lines for the same key the last one wins, giving 0.
            Assert.False(cfg.ReadBmsCfgBool(cfgFile, "g_bEnableNewTerrain", ref found));
            Assert.True(found);
            // A value that is not a number gives 0 and leaves found false.
            Assert.Equal(0, cfg.ReadBmsCfgInteger(cfgFile, "g_nPlayerCount", ref found));
            Assert.False(found);

            // found is set to true first to show that the reader itself resets it for a missing
            // key.
            found = true;
            Assert.Equal("", cfg.ReadBmsCfgString(cfgFile, "g_sNoSuchKey", ref found));
            Assert.False(found);
            found = true;
            // A config file that does not exist gives false and not found, rather than an
            // exception.
            Assert.False(cfg.ReadBmsCfgBool(falconDir + "\\User\\Config\\Falcon BMS User.cfg", "g_bUseXmlDatabase", ref found));
            Assert.False(found);

            Assert.True(cfg.ReadBmsCfgBool(cfgFile, "g_bUseXmlDatabase"));
            Assert.Equal("Summer Set", cfg.ReadBmsCfgString(cfgFile, "g_sTileSet"));
        }

        private static MyUnit UnitAt(FalconArea area, short x, short y)
        {
            return new MyUnit(area, 1, "F-16 flight", "F-16C", "Viper1", "", "Kunsan", "1", "1, 08:00:00", "1", 1, "", "", "", "",
                "", "", "", x, x, y, y, "", 0, "");
        }

        // MyUnit's position: Falcon's flat earth, BMS's transverse Mercator, and the degree a minute rounds up to
        [Fact]
        public void FalconFeetGiveDegreesAndMinutes()
        {
            var flat = new FalconArea { FALCON_ORIGIN_LAT = 33.775918333f, FALCON_ORIGIN_LONG = 119.1148778f };
            MyUnit unit = UnitAt(flat, 400, 300);
            Assert.Equal("36 28.476", unit.Lat);
            Assert.Equal("123 35.270", unit.Long);
            // Lat and Long give whole degrees, a space and minutes to three decimals; LatDec holds
            // the same latitude in decimal degrees.
            Assert.Equal(36 + 28.476 / 60, unit.LatDec, 9);

            // as InitNewTerrain sets it for a 4097-sample heightmap and Theater.txt's center and +x_0/+y_0
            var meta = new TransverseMercatorMeta { centerLat = 37.5, centerLon = 127.5, Meridian = 127.5, offsetX = 512000, offsetY = 512000 };
            // 1,024,000 m over 4097 samples is about 249.94 m per sample; GRID_TO_FT converts that
            // at 3.28084 ft per metre, and FT_TO_GRID is its inverse.
            meta.METER_RES = 1024000 / 4097f;
            meta.GRID_TO_FT = meta.METER_RES * 3.28084f;
            meta.FT_TO_GRID = 1f / meta.GRID_TO_FT;
            var mercator = flat;
            mercator.EnableNewTerrain = true;
            mercator.TransverseMercatorMeta = meta;
            unit = UnitAt(mercator, 650, 350);
            Assert.Equal("36 02.043", unit.Lat);
            Assert.Equal("129 02.088", unit.Long);

            // new terrain on without a heightmap read stays on the flat earth
            mercator.TransverseMercatorMeta = default;
            Assert.Equal("36 28.476", UnitAt(mercator, 400, 300).Lat);

            var coordinates = new clsCoordinates();
            // 35.9999999° is 59.999994 minutes, which rounds to 60.000, so the degree goes up to
            // give 36 00.000 instead of 35 60.000.
            Assert.Equal("36 00.000", coordinates.GetNorthDeg(new Position(35.9999999, 126.0, "N", "E")));
            // 126.99998° is 59.9988 minutes, which rounds to 59.999 and stays within 126.
            Assert.Equal("126 59.999", coordinates.GetEastDeg(new Position(35.0, 126.99998, "N", "E")));
        }

        // a unit's distance to own position, on Falcon's grid and along the earth, and its air threat priority (issue 5)
        [Fact]
        public void MyUnitGivesDistanceAndAirThreatPriority()
        {
            MyUnit unit = UnitAt(new FalconArea { FALCON_ORIGIN_LAT = 33.775918333f, FALCON_ORIGIN_LONG = 119.1148778f }, 400, 300);
            // Offsets of 3 and 4 grid units give a distance of 5.
            unit.SetDistanceXY(403, 304);
            Assert.Equal(5, unit.DistanceToOwn, 9);
            unit.SetDistance(unit.LatDec + 1, unit.LongDec);
            // One degree of latitude along a 6371 km radius is 6371·π/180, about 111.195 km.
            Assert.Equal(6371 * Math.PI / 180, unit.DistanceToOwn, 6);

            // The F-16 flight gets priority 7 and an SA-6 battalion gets 0.
            Assert.Equal(7, unit.Priority);
            Assert.Equal(0, new MyUnit(new FalconArea(), 1, "SA-6 battalion", "", "", "", "", "", "1, 08:00:00", "", 1, "", "", "", "", "", "", "", 0, 0, 0, 0, "", 0, "").Priority);
        }

        // MyCamp's line rules (issue 4): FirstSpace is 1-based, the length without a space, -1 for ""; IsComment // and \\
        [Fact]
        public void FirstSpaceAndIsCommentFollowMyCampsRules()
        {
            var sh = new clsStringHelper();
            // The space in "101 Seoul Airbase" is at index 3 and is reported 1-based as 4; "Osan1"
            // has no space and gives its length, 5.
            Assert.Equal(4, sh.FirstSpace("101 Seoul Airbase"));
            Assert.Equal(5, sh.FirstSpace("Osan1"));
            Assert.Equal(-1, sh.FirstSpace(""));
            // Only lines that begin with // or \\ are comments; a single slash, a comment later in
            // the line and an empty line are not.
            Assert.True(sh.IsComment("// teunits"));
            Assert.True(sh.IsComment("\\\\ teunits"));
            Assert.False(sh.IsComment("/ teunits"));
            Assert.False(sh.IsComment("1 2 3 // units"));
            Assert.False(sh.IsComment(""));
        }
    }
}
