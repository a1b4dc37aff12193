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

        // theater.map at TerrainPath(terraindir) + "theater.map" with numLods levels, and theater[_tileSet].O<n>/.L<n> beside it
        // (Path.GetDirectoryName of that path: the terrain folder on Windows). Returns the map's path.
        public static string WriteTheater(string terraindir, float baseLat, float baseLong, uint numLods = 3, string tileSet = "", bool withOrigin = true)
        {
            string mapPath = TerrainPath(terraindir) + "theater.map";
            Directory.CreateDirectory(Path.GetDirectoryName(mapPath));
            using (var map = new BinaryWriter(File.Create(mapPath)))
            {
                map.Write(new byte[16]);
                map.Write(numLods);
                map.Write(new byte[8 + 256 * 4 + 8 * numLods]);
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
                File.WriteAllBytes(name + ".O" + lod, new byte[0]);
                File.WriteAllBytes(name + ".L" + lod, new byte[0]);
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
