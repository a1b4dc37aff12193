using System;
using System.IO;
using System.Text;

namespace PribeTia.Tests
{
    // Writes a small theater's terrain and BMS config under the names MyCamp builds for them
    public static class TheaterData
    {
        // the folder CreateTerrainDB reads for MyCamp's terraindir: lower-cased, trimmed, "terrain\" appended
        public static string TerrainPath(string terraindir)
        {
            string path = terraindir.ToLower().Trim();
            return path.EndsWith("terrain\\") ? path : path + "terrain\\";
        }

        // theater.map at TerrainPath(terraindir) + "theater.map", 1024 Falcon km square (CampW), numLods levels of
        // (l0Blocks >> n) blocks square, and theater[_tileSet].O<n>/.L<n> beside it (Path.GetDirectoryName of that
        // path: the terrain folder on Windows); post p of block b stands b * 256 + p feet high. Returns the map's path.
        public static string WriteTheater(string terraindir, float baseLat, float baseLong, uint numLods = 3, uint l0Blocks = 4,
            string tileSet = "", bool withOrigin = true)
        {
            string mapPath = TerrainPath(terraindir) + "theater.map";
            Directory.CreateDirectory(Path.GetDirectoryName(mapPath));
            using (var map = new BinaryWriter(File.Create(mapPath)))
            {
                map.Write(3358699.5f / (l0Blocks * 16));
                map.Write(64u);
                map.Write(64u);
                map.Write(64f / 3358699.5f);
                map.Write(numLods);
                map.Write(1u);
                map.Write(numLods - 1);
                map.Write(new byte[256 * 4]);
                for (int lod = 0; lod < numLods; lod++)
                {
                    map.Write(Math.Max(l0Blocks >> lod, 1));
                    map.Write(Math.Max(l0Blocks >> lod, 1));
                }

                if (withOrigin)
                {
                    map.Write(0u);
                    map.Write(baseLong);
                    map.Write(baseLat);
                }
            }

            string name = Path.GetDirectoryName(mapPath) + Path.DirectorySeparatorChar + (tileSet == "" ? "theater" : "theater_" + tileSet);
            for (int lod = 0; lod < numLods; lod++)
            {
                uint blocks = Math.Max(l0Blocks >> lod, 1) * Math.Max(l0Blocks >> lod, 1);
                using (var o = new BinaryWriter(File.Create(name + ".O" + lod)))
                using (var l = new BinaryWriter(File.Create(name + ".L" + lod)))
                {
                    for (uint b = 0; b < blocks; b++)
                    {
                        o.Write(b * 256 * 9);
                        for (int p = 0; p < 256; p++)
                        {
                            l.Write(b);
                            l.Write((ushort)(b * 256 + p));
                            l.Write(new byte[3]);
                        }
                    }
                }
            }

            return mapPath;
        }

        // falconDir + "\User\Config\" + fileName (Falcon BMS.cfg or Falcon BMS User.cfg); returns its path
        public static string WriteBmsCfg(string falconDir, string text, string fileName = "Falcon BMS.cfg")
        {
            string path = falconDir + "\\User\\Config\\" + fileName;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.ASCII);
            return path;
        }
    }
}
