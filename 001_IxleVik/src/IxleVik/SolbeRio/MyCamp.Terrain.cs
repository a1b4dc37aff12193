/*
 * Loads one theater's data into the fields of MyCamp, with LoadTheaterData running the readers in
 * a fixed order. That order is camouflage sets, config, string tables, object strings, the
 * database, the .thr cell map, terrain elevation files, texture bin, PPT ranges, optional
 * new-terrain projection data and a grid of MagVar values. ReadThr sets the map size and campaign
 * width, CreateTerrainDB sets the geographic origin, and InitNewTerrain fills
 * TransverseMercatorMeta; all of these are then copied into objC. Most failures show a message box
 * and leave a false flag instead of throwing. LoadTheaterDataOld is a shorter sequence that always
 * reads both string tables and skips the new-terrain and MagVar steps.
 */
namespace IxleVik.SolbeRio
{
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using IxleVik.SolbeRio;
using BMSUtils;
using BMSUtils.BMSUtils.Terrain;
using BMSUtils.BMSUtils.Terrain.Structs;
using static BMSUtils.F4Structs;

public partial class MyCamp
{
    /// <summary>
    /// Builds terrainDB from the terrain folder under PathName. It reads theater.map for the origin
    /// and LOD count, picks an .L2 file to confirm elevation data exists, then loads LOD files. It
    /// returns false on an empty path, an unreadable theater.map or no .L2 file; every one of these
    /// except the empty path shows a message.
    /// </summary>
    private bool CreateTerrainDB(string PathName)
    {
        TheaterDotMapFileReader theaterDotMapFileReader = new TheaterDotMapFileReader();
        TheaterDotLxFileReader theaterDotLxFileReader = new TheaterDotLxFileReader();
        string text = "";
        try
        {
            // Any exception from this reset is swallowed, so a first call with no earlier database
            // still goes on.
            this.terrainDB.TheaterDotLxFiles = null;
            this.terrainDB.TheaterDotMap = default(TheaterDotMapFileInfo);
        }
        catch (Exception)
        {
        }

        bool result;
        if (Operators.CompareString(PathName, "", false) == 0)
        {
            result = false;
        }
        else
        {
            // A new database replaces the old one before any file is read, so a failed call leaves
            // an empty TerrainDB rather than the previous theater's data.
            this.terrainDB = new TerrainDB();
            // Lowercasing and trimming normalise the path before the suffix test, so a path ending
            // in "Terrain\\ " counts as already ending in terrain\\.
            PathName = Strings.LCase(PathName);
            PathName = Strings.Trim(PathName);
            string text2 = "terrain\\";
            // Mid is 1-based, so starting at Length-7 takes the last eight characters, the length
            // of "terrain\\". When they differ the folder is appended, so both a theater root and
            // its terrain folder are accepted.
            if (Operators.CompareString(Strings.Mid(PathName, PathName.Length - 7, PathName.Length), text2, false) != 0)
            {
                PathName += text2;
            }

            string path = PathName + "theater.map";
            try
            {
                // A read failure is reported one way when theater.map exists but cannot be parsed,
                // and another way when it is missing; both return false.
                this.terrainDB.TheaterDotMap = theaterDotMapFileReader.ReadTheaterDotMapFile(path);
            }
            catch (Exception)
            {
                if (File.Exists(path))
                {
                    MessageBox.Show("Failed to load terrain" + "\r\n" + "File: " + path, "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
                else
                {
                    MessageBox.Show("Failed to load terrain" + "\r\n" + "File not found" + "\r\n" + path, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                result = false;
                return result;
            }

            // The map's base longitude and latitude become the origin that LoadTheaterData later
            // copies into objC.
            this.FALCON_ORIGIN_LONG = this.terrainDB.TheaterDotMap.baseLong;
            this.FALCON_ORIGIN_LAT = this.terrainDB.TheaterDotMap.baseLat;
            // With tileSet null, text stays empty, File.Exists returns false for it and the
            // fallback chain below runs. Quotes are stripped so a quoted name still forms a file
            // name. GetDirectoryName on a path ending in a separator returns that folder, so the
            // .L2 file is looked for inside the terrain folder.
            if (this.tileSet != null)
            {
                this.tileSet = this.tileSet.Replace("\"", "");
                if (Operators.CompareString(this.tileSet, "", false) != 0)
                {
                    text = Path.GetDirectoryName(PathName) + Path.DirectorySeparatorChar + "theater_" + this.tileSet +
                           ".L2";
                }
                else
                {
                    text = Path.GetDirectoryName(PathName) + Path.DirectorySeparatorChar + "theater.L2";
                }
            }

            // The fallback order is the requested tile set, then g_sTileSet, then plain
            // theater.L2. tileSet is set to whichever was chosen, or emptied, because
            // LoadTheaterDotLxFile below receives it.
            if (!File.Exists(text))
            {
                if (Operators.CompareString(this.g_sTileSet, "", false) != 0)
                {
                    this.tileSet = this.g_sTileSet;
                    text = Path.GetDirectoryName(PathName) + Path.DirectorySeparatorChar + "theater_" + this.tileSet +
                           ".L2";
                }

                if (!File.Exists(text))
                {
                    this.tileSet = "";
                    text = Path.GetDirectoryName(PathName) + Path.DirectorySeparatorChar + "theater.L2";
                }
            }

            if (File.Exists(text))
            {
                // TheaterDotLxFiles gets one slot per LOD reported by theater.map.
                Array.Resize<TheaterDotLxFileInfo>(ref this.terrainDB.TheaterDotLxFiles,
                    checked((int)this.terrainDB.TheaterDotMap.NumLODs));
                int num = checked((int)(this.terrainDB.TheaterDotMap.NumLODs - 1uL));
                for (int i = 0; i <= num; i = checked(i + 1))
                {
                    try
                    {
                        // Only the level at index 2 is read; the other slots keep their default
                        // value. A failing read leaves that slot default without failing the
                        // method.
                        if (i == 2)
                        {
                            this.terrainDB.TheaterDotLxFiles[i] =
                                theaterDotLxFileReader.LoadTheaterDotLxFile(checked((uint)i), PathName, this.tileSet);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Success here depends only on the .L2 file existing, not on the LOD read.
                result = true;
            }
            else
            {
                MessageBox.Show("Terrain elevation files not found", "Caution", MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Parses the .thr file the same way ReadThr does, but takes the theater name from
    /// CampaignTable[0] and does not set TheaterSizeX or TheaterSizeY.
    /// </summary>
    private void ReadThrOld()
    {
        string path = this.campaigndir + this.CampaignTable[0].TheaterName + ".thr";
        if (File.Exists(path))
        {
            // The layout read here is an Int16 width, an Int16 height (BitConverter uses host byte
            // order), then width*height cell bytes, one byte per cell. The buffer is one byte
            // longer than the file.
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] buffer = new byte[checked((int)fileStream.Length + 1)];
            fileStream.Read(buffer, 0, checked((int)fileStream.Length));
            fileStream.Close();
            fileStream.Dispose();
            int num = 0;
            this.Map_Max_X = (int)BitConverter.ToInt16(buffer, num);
            num = checked(num + 2);
            this.Map_Max_Y = (int)BitConverter.ToInt16(buffer, num);
            num = checked(num + 2);
            // Array.Copy throws, uncaught, if the buffer after the 4-byte header holds fewer than
            // width*height bytes. For example, a 1024 by 1024 map needs 1,048,576 cell bytes.
            Array.Resize<byte>(ref this.TheaterCells, checked(this.Map_Max_X * this.Map_Max_Y));
            Array.Copy(buffer, num, this.TheaterCells, 0, this.TheaterCells.Length);
        }

        // Campaign width and height follow from the map width. 2048 cells give 6717399, exactly
        // twice the 1024-cell value, and any other width falls back to the 1024 value. If the file
        // is missing, Map_Max_X keeps its earlier value and decides the size.
        if (this.Map_Max_X == 1024)
        {
            this.CampW = 3358699.5;
            this.CampH = 3358699.5;
        }
        else if (this.Map_Max_X == 2048)
        {
            this.CampW = 6717399;
            this.CampH = 6717399;
        }
        else
        {
            this.CampW = 3358699.5;
            this.CampH = 3358699.5;
        }

        // objC gets the same width and height here; LoadTheaterData copies them again after all
        // loading.
        this.objC.CampW = this.CampW;
        this.objC.CampH = this.CampH;
    }

    /// <summary>
    /// Reads campaigndir + Theater + ".thr". The TheaterSizeX and TheaterSizeY set here are what
    /// ReadMagVar later uses to size its grid, so this must run first.
    /// </summary>
    private void ReadThr()
    {
        string path = this.campaigndir + this.Theater + ".thr";
        if (File.Exists(path))
        {
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] buffer = new byte[checked((int)fileStream.Length + 1)];
            fileStream.Read(buffer, 0, checked((int)fileStream.Length));
            fileStream.Close();
            fileStream.Dispose();
            int num = 0;
            this.Map_Max_X = (int)BitConverter.ToInt16(buffer, num);
            num = checked(num + 2);
            this.Map_Max_Y = (int)BitConverter.ToInt16(buffer, num);
            num = checked(num + 2);
            Array.Resize<byte>(ref this.TheaterCells, checked(this.Map_Max_X * this.Map_Max_Y));
            Array.Copy(buffer, num, this.TheaterCells, 0, this.TheaterCells.Length);
        }

        this.TheaterSizeX = this.Map_Max_X;
        this.TheaterSizeY = this.Map_Max_Y;
        if (this.Map_Max_X == 1024)
        {
            this.CampW = 3358699.5;
            this.CampH = 3358699.5;
        }
        else if (this.Map_Max_X == 2048)
        {
            this.CampW = 6717399;
            this.CampH = 6717399;
        }
        else
        {
            this.CampW = 3358699.5;
            this.CampH = 3358699.5;
        }

        this.objC.CampW = this.CampW;
        this.objC.CampH = this.CampH;
    }

    /// <summary>
    /// Parses a numbered text file into StringText. Each line whose first token is a number of one
    /// to four characters puts the rest of the line at that index. The first pass finds the highest
    /// index to size the array, and the second fills it. Returns false when the file is missing or
    /// cannot be read; fName is never reassigned.
    /// </summary>
    private bool ReadStringFromTxt(ref string fName)
    {
        var gotStringFromTxt = false;
        string[] array = new string[0];
        char c = '\t';
        char newChar = ' ';
        bool result;
        if (!File.Exists(fName))
        {
            result = gotStringFromTxt;
        }
        else
        {
            try
            {
                FileStream fileStream = new FileStream(fName, FileMode.Open);
                StreamReader streamReader = new StreamReader(fileStream);
                while (!streamReader.EndOfStream)
                {
                    string text = streamReader.ReadLine();
                    Array.Resize<string>(ref array, checked(array.Length + 1));
                    array[checked(array.Length - 1)] = text;
                }

                fileStream.Flush();
                fileStream.Close();
                fileStream.Dispose();
            }
            catch (Exception)
            {
                result = false;
                return result;
            }

            int num = checked(array.Length - 1);
            // num3 holds the current id and num4 the highest seen. Starting both at 1 makes
            // StringText at least two entries long, even for a file with no numbered lines.
            int num3 = 1;
            int num4 = 1;
            for (int i = 0; i <= num; i = checked(i + 1))
            {
                string text = array[i];
                text = text.Replace(c, newChar);
                text = Strings.Trim(text);
                text = text.Replace("\t", " ");
                int num2 = this.SH.FirstSpace(text);
                // The value from SH.FirstSpace is used as a 1-based position of the separating
                // space, so accepting 2 to 5 limits the id to one to four characters. For example,
                // "120 Anti-Air" gives id 120 when the space is reported at position 4.
                if (num2 > 1 & num2 < 6)
                {
                    string text2 = Strings.Mid(text, 1, num2 - 1);
                    if (Versioned.IsNumeric(text2))
                    {
                        num3 = Conversions.ToInteger(text2);
                    }
                }

                if (num3 > num4)
                {
                    num4 = num3;
                }
            }

            // Every slot starts as "", so ids missing from the file read as empty strings, which
            // CreateNewTextIdxList counts as zero length.
            Array.Resize<string>(ref this.StringText, checked(num4 + 1));
            int num5 = checked(this.StringText.Length - 1);
            for (int j = 0; j <= num5; j = checked(j + 1))
            {
                this.StringText[j] = "";
            }

            int num6 = checked(array.Length - 1);
            for (int k = 0; k <= num6; k = checked(k + 1))
            {
                string text = array[k];
                text = text.Replace(c, newChar);
                text = Strings.Trim(text);
                text = text.Replace("\t", " ");
                int num2 = this.SH.FirstSpace(text);
                if (num2 > 1 & num2 < 6)
                {
                    string text2 = Strings.Mid(text, 1, num2 - 1);
                    if (Versioned.IsNumeric(text2))
                    {
                        // A prefix that is not numeric keeps num3 from the previous numbered line,
                        // so that line's text is written into the earlier slot.
                        num3 = Conversions.ToInteger(text2);
                    }

                    // The stored text is everything after the separating space, trimmed.
                    text2 = Strings.Mid(text, num2 + 1, text.Length);
                    text2 = Strings.Trim(text2);
                    this.StringText[num3] = text2;
                }
            }

            gotStringFromTxt = true;
            result = gotStringFromTxt;
        }

        return result;
    }

    /// <summary>
    /// When Strings.idx is not in campaigndir, both the index and data paths are pointed at the
    /// save folder under strFalconDir, unless campaigndir already is that folder. The new location
    /// is not checked for existence here.
    /// </summary>
    private void StringsCheckLocation()
    {
        if (!File.Exists(this.StringIdxFile))
        {
            if (Operators.CompareString(this.campaigndir, this.strFalconDir + "\\data\\campaign\\save\\", false) != 0)
            {
                string text = this.strFalconDir + "\\data\\campaign\\save\\";
                this.StringIdxFile = text + "Strings.idx";
                this.StringWchFile = text + "Strings.wch";
            }
        }
    }

    /// <summary>
    /// Rebuilds StringIndex as offsets into the concatenated StringText. Entry i is the start of
    /// string i and entry i+1 its end, giving StringText.Length + 1 entries; a null text counts as
    /// length zero. For example, texts "", "Ab", "Cde" give 0, 0, 2, 5.
    /// </summary>
    private void CreateNewTextIdxList()
    {
        Array.Resize<ushort>(ref this.StringIndex, 1);
        this.StringIndex[0] = 0;
        int num2 = 0;
        int num = checked(this.StringText.Length - 1);
        for (int i = 0; i <= num; i = checked(i + 1))
        {
            string text = this.StringText[i];
            int num3;
            if (Information.IsNothing(text))
            {
                num3 = 0;
            }
            else
            {
                num3 = text.Length;
            }

            num2 = checked(num2 + num3);
            Array.Resize<ushort>(ref this.StringIndex, checked(this.StringIndex.Length + 1));
            // The checked cast throws OverflowException once the running total passes 65535
            // characters; nothing here catches it.
            this.StringIndex[checked(i + 1)] = checked((ushort)num2);
        }
    }

    private void LoadTheaterData()
    {
        try
        {
            // A failure reading camouflage sets is reported but does not stop loading; IsAF skips
            // that read altogether.
            if (!this.IsAF)
            {
                this.ReadSqTex();
            }
        }
        catch (Exception)
        {
            MessageBox.Show("Failed to load: CAMO");
        }

        this.ReadBmsCfg();
        // These are the default string table paths in campaigndir; StringsCheckLocation may move
        // them to the save folder.
        this.StringIdxFile = this.campaigndir + "Strings.idx";
        this.StringWchFile = this.campaigndir + "Strings.wch";
        // From minor part 36 and build 23081 on, Strings.txt is tried first. If it is missing or
        // unreadable, the binary .idx/.wch pair is loaded instead; otherwise the offset index is
        // rebuilt from the text. Both conditions are tested separately, so minor 37 with build
        // 22000 takes the binary path.
        if (this.MinorPart >= 36 & this.Build >= 23081)
        {
            string text = this.campaigndir + "Strings.txt";
            if (!this.ReadStringFromTxt(ref text))
            {
                MessageBox.Show("Failed to load: " + text + "\r\n" + "Loading Strings.IDX/WCH");
                this.StringsCheckLocation();
                this.ReadString();
            }
            else
            {
                this.CreateNewTextIdxList();
            }
        }
        else
        {
            this.StringsCheckLocation();
            this.ReadString();
        }

        // Object strings are read for versions before the text format, or when intFileVer is 0 to
        // 105; otherwise both object arrays are emptied. For example, intFileVer 106 empties them
        // unless the first condition holds.
        if (this.MinorPart <= 36 & this.Build < 23081)
        {
            this.ReadObjString();
        }
        else if (this.intFileVer == 0)
        {
            this.ReadObjString();
        }
        else if (this.intFileVer > 0 & this.intFileVer < 106)
        {
            this.ReadObjString();
        }
        else
        {
            Array.Resize<string>(ref this.ObjectsText, 0);
            Array.Resize<ushort>(ref this.ObjectsIndex, 0);
        }

        this.ReadVehToPPT();
        this.LoadDatabase();
        // ReadThr runs before the terrain step so that TheaterSizeX and CampW are set for
        // ReadMagVar and for the objC copy below.
        this.ReadThr();
        if (!this.DisableTerrain)
        {
            this.terrainLoaded = this.CreateTerrainDB(this.terraindir);
            // The three new-terrain flags are set whenever g_bEnableNewTerrain is on, whatever
            // CreateTerrainDB returned.
            if (this.g_bEnableNewTerrain)
            {
                this.NewTerrainElvLoaded = true;
                this.NewWaterHeightMap = true;
                this.NewForestMap = true;
            }
        }
        else
        {
            // With terrain disabled, the previous terrain arrays are cleared and terrainLoaded is
            // false, so the warning below always appears.
            try
            {
                this.terrainDB.TheaterDotLxFiles = null;
                this.terrainDB.TheaterDotMap = default(TheaterDotMapFileInfo);
                this.terrainLoaded = false;
            }
            catch (Exception)
            {
            }
        }

        if (!this.terrainLoaded)
        {
            MessageBox.Show("Terrain not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        // A failed ReadTextBin only warns; loading continues.
        this.TextureBinLoaded = this.ReadTextBin(this.terraindir);
        if (!this.TextureBinLoaded)
        {
            MessageBox.Show("Texture.bin not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        this.PPTFile = this.campaigndir + "ppt.ini";
        this.blnPPTloaded = this.ReadPPT(this.PPTFile);
        // objC is updated after all readers, so it sees the origin from CreateTerrainDB and the
        // size from ReadThr.
        this.objC.FALCON_ORIGIN_LAT = this.FALCON_ORIGIN_LAT;
        this.objC.FALCON_ORIGIN_LONG = this.FALCON_ORIGIN_LONG;
        this.objC.CampW = this.CampW;
        this.objC.CampH = this.CampH;
        this.objC.EnableNewTerrain = this.g_bEnableNewTerrain;
        if (this.g_bEnableNewTerrain)
        {
            // InitNewTerrain runs before the assignment so that objC receives the filled
            // projection data.
            this.InitNewTerrain();
            this.objC.TransverseMercatorMeta = this.TransverseMercatorMeta;
        }

        // The MagVar flag is reset and only read from minor part 37 and build 24571 on. FillCamo
        // runs after LoadDatabase.
        this.blnGotMagVar = false;
        if (this.MinorPart >= 37 & this.Build >= 24571)
        {
            this.blnGotMagVar = this.ReadMagVar();
        }

        this.FillCamo();
    }

    /// <summary>
    /// Fills MagVar from MagVarMap_&lt;Theater&gt;.csv in the terrain Weather folder, with one
    /// sample every 16 map cells. Returns true only when the whole file parses.
    /// </summary>
    private bool ReadMagVar()
    {
        bool result = false;
        int num = 16;
        // The grid has TheaterSizeX / 16 + 1 points per side: 1024 cells give 65 and 2048 give
        // 129. MagVar is allocated one larger in each direction.
        int num2 = checked((int)Math.Round(unchecked((double)this.TheaterSizeX / (double)num + 1.0)));
        this.MagVarFile = this.terraindir + "Weather\\MagVarMap_" + this.Theater + ".csv";
        if (File.Exists(this.MagVarFile))
        {
            this.MagVar = checked(new float[num2 + 1, num2 + 1]);
            FileStream fileStream = new FileStream(this.MagVarFile, FileMode.Open);
            StreamReader streamReader = new StreamReader(fileStream);
            // Rows are stored from index num2 downward, so the first data line in the file lands
            // in the highest row.
            int num3 = num2;
            try
            {
                while (!streamReader.EndOfStream)
                {
                    string text = streamReader.ReadLine();
                    // Lines starting with # are skipped. A data line needs a numeric first field,
                    // which is not stored; fields from 1 onward fill columns 0 to num2-1.
                    if (Operators.CompareString(Strings.Mid(text, 1, 1), "#", false) != 0)
                    {
                        string[] array = Strings.Split(text, ",", -1, CompareMethod.Binary);
                        if (array.Length >= num2 && Versioned.IsNumeric(array[0]))
                        {
                            int num4 = checked(num2 - 1);
                            for (int i = 0; i <= num4; i = checked(i + 1))
                            {
                                this.MagVar[num3, i] = Conversions.ToSingle(array[checked(i + 1)]);
                            }

                            num3 = checked(num3 - 1);
                        }
                    }
                }

                fileStream.Close();
                // Any exception leaves the result false but keeps the rows already stored in
                // MagVar.
                result = true;
            }
            catch (Exception)
            {
            }

            fileStream.Close();
            fileStream.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Derives the new-terrain grid metrics from the size of the raw heightmap, then reads
    /// Theater.txt. Samples are 2 bytes each in a square grid, so the side is sqrt(bytes / 2).
    /// </summary>
    private void InitNewTerrain()
    {
        if (this.HeightmapFile == null)
        {
            this.HeightmapFile = this.terraindir + "NewTerrain\\Heightmaps\\HeightMap.raw";
        }

        if (File.Exists(this.HeightmapFile))
        {
            ulong num;
            try
            {
                using (BinaryReader binaryReader = new BinaryReader(File.Open(this.HeightmapFile, FileMode.Open)))
                {
                    num = checked((ulong)binaryReader.BaseStream.Length);
                    binaryReader.Close();
                }
            }
            catch (Exception)
            {
                // If the file cannot be opened, the metrics keep their earlier values and
                // Theater.txt is not read.
                return;
            }
            // For example, a 2,097,152-byte file holds 1,048,576 samples, 1024 per side. METER_RES
            // is then 1024000 / 1024 = 1000, the theater 1024 km, GRID_TO_KM 1 and GRID_OFFSET
            // 511.5, half of HEIGHTMAP_SIZE 1023.
            this.HEIGHTMAP_SAMPLES_UINT = checked((uint)Math.Round(Math.Sqrt(num / 2.0)));
            this.HEIGHTMAP_SAMPLES = this.HEIGHTMAP_SAMPLES_UINT;
            this.HEIGHTMAP_TOTAL_SAMPLES = checked(this.HEIGHTMAP_SAMPLES_UINT * this.HEIGHTMAP_SAMPLES_UINT);
            this.TransverseMercatorMeta.HEIGHTMAP_SIZE = this.HEIGHTMAP_SAMPLES - 1;
            this.TransverseMercatorMeta.METER_RES = 1024000 / this.HEIGHTMAP_SAMPLES;
            this.THEATER_SIZE_KM = this.HEIGHTMAP_SAMPLES * this.TransverseMercatorMeta.METER_RES / 1000f;
            this.THEATER_SIZE_M = this.THEATER_SIZE_KM * 1000f;
            this.GRID_TO_KM = this.THEATER_SIZE_KM / this.HEIGHTMAP_SAMPLES;
            this.KM_TO_GRID = 1f / this.GRID_TO_KM;
            // GRID_TO_FT is the grid spacing in feet via L.METERS_TO_FT; FT_TO_GRID and KM_TO_GRID
            // are reciprocals.
            this.TransverseMercatorMeta.GRID_TO_FT =
                this.TransverseMercatorMeta.METER_RES * this.L.METERS_TO_FT;
            this.TransverseMercatorMeta.FT_TO_GRID = 1f / this.TransverseMercatorMeta.GRID_TO_FT;
            this.TransverseMercatorMeta.GRID_OFFSET = this.TransverseMercatorMeta.HEIGHTMAP_SIZE / 2f;
            this.InitTransverseMercator();
        }
    }

    /// <summary>
    /// Reads key=value lines from NewTerrain\Theater.txt into TransverseMercatorMeta. Keys are
    /// compared in lowercase and unknown keys are ignored. A parse error stops reading silently and
    /// keeps the fields set so far.
    /// </summary>
    private void InitTransverseMercator()
    {
        string path = this.terraindir + "NewTerrain\\Theater.txt";
        if (File.Exists(path))
        {
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader streamReader = new StreamReader(fileStream);
            try
            {
                while (!streamReader.EndOfStream)
                {
                    string text = streamReader.ReadLine();
                    if (!Information.IsNothing(text))
                    {
                        // IndexOf is 0-based and Mid 1-based, so the key is every character before
                        // the first '=' and the value every character after it, untrimmed. "center
                        // latitude=37.5" gives key "center latitude" and value "37.5". A line with
                        // spaces around '=' matches no key.
                        int num = text.IndexOf("=");
                        if (num > 0)
                        {
                            string text2 = Strings.Mid(text, 1, num);
                            string text3 = Strings.Mid(text, num + 2, text.Length);
                            if (Operators.CompareString(Strings.LCase(text2), "theater name", false) == 0)
                            {
                                this.TransverseMercatorMeta.theaterName = text3;
                            }

                            if (Operators.CompareString(Strings.LCase(text2), "theater size in km", false) == 0 &&
                                Versioned.IsNumeric(text3))
                            {
                                // The size in km becomes whole meters: 1024 gives 1024000.
                                this.TransverseMercatorMeta.theaterSizeInMeters =
                                    checked((uint)Math.Round(Conversions.ToDouble(text3) * 1000.0));
                            }

                            if (Operators.CompareString(Strings.LCase(text2), "center latitude", false) == 0 &&
                                Versioned.IsNumeric(text3))
                            {
                                this.TransverseMercatorMeta.centerLat = Conversions.ToDouble(text3);
                            }

                            if (Operators.CompareString(Strings.LCase(text2), "center longitude", false) == 0 &&
                                Versioned.IsNumeric(text3))
                            {
                                // The center longitude also becomes the Meridian.
                                this.TransverseMercatorMeta.centerLon = Conversions.ToDouble(text3);
                                this.TransverseMercatorMeta.Meridian = this.TransverseMercatorMeta.centerLon;
                            }

                            if (Operators.CompareString(Strings.LCase(text2), "projection string", false) == 0)
                            {
                                // The whole line is split on spaces, and each token holding '=' is
                                // split the same way. Only numeric +x_0 and +y_0 values are kept,
                                // so "+x_0=500000" sets offsetX to 500000.
                                string[] array = text.Split(' ');
                                int num2 = checked(array.Length - 1);
                                for (int i = 0; i <= num2; i = checked(i + 1))
                                {
                                    int num3 = array[i].IndexOf("=");
                                    if (num3 > 0)
                                    {
                                        string projKey = Strings.Mid(array[i], 1, num3);
                                        text3 = Strings.Mid(array[i], num3 + 2, array[i].Length);
                                        if (Operators.CompareString(projKey, "+x_0", false) == 0 && Versioned.IsNumeric(text3))
                                        {
                                            this.TransverseMercatorMeta.offsetX = Conversions.ToDouble(text3);
                                        }

                                        if (Operators.CompareString(projKey, "+y_0", false) == 0 && Versioned.IsNumeric(text3))
                                        {
                                            this.TransverseMercatorMeta.offsetY = Conversions.ToDouble(text3);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            fileStream.Flush();
            fileStream.Close();
        }
        else
        {
            // A missing file only shows a message; TransverseMercatorMeta keeps the grid values
            // from InitNewTerrain.
            MessageBox.Show("File not found:" + "\r\n" + path);
        }
    }

    /// <summary>
    /// This earlier load sequence always reads the binary strings and object strings, uses
    /// blnNewTerrain for the new-terrain flags, and skips InitNewTerrain and MagVar.
    /// </summary>
    private void LoadTheaterDataOld()
    {
        try
        {
            if (!this.IsAF)
            {
                this.ReadSqTex();
            }
        }
        catch (Exception)
        {
            MessageBox.Show("Failed to load: CAMO");
        }

        this.ReadBmsCfg();
        this.ReadString();
        this.ReadObjString();
        this.ReadVehToPPT();
        this.LoadDatabase();
        this.ReadThr();
        if (!this.DisableTerrain)
        {
            this.terrainLoaded = this.CreateTerrainDB(this.terraindir);
            if (this.blnNewTerrain)
            {
                this.NewTerrainElvLoaded = true;
                this.NewWaterHeightMap = true;
                this.NewForestMap = true;
            }
        }
        else
        {
            try
            {
                this.terrainDB.TheaterDotLxFiles = null;
                this.terrainDB.TheaterDotMap = default(TheaterDotMapFileInfo);
                this.terrainLoaded = false;
            }
            catch (Exception)
            {
            }
        }

        if (!this.terrainLoaded)
        {
            MessageBox.Show("Terrain not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        this.TextureBinLoaded = this.ReadTextBin(this.terraindir);
        if (!this.TextureBinLoaded)
        {
            MessageBox.Show("Texture.bin not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        this.PPTFile = this.campaigndir + "ppt.ini";
        this.blnPPTloaded = this.ReadPPT(this.PPTFile);
        this.objC.FALCON_ORIGIN_LAT = this.FALCON_ORIGIN_LAT;
        this.objC.FALCON_ORIGIN_LONG = this.FALCON_ORIGIN_LONG;
        this.objC.CampW = this.CampW;
        this.objC.CampH = this.CampH;
        this.FillCamo();
    }

    /// <summary>
    /// Builds a team label and a vehicle label for each camouflage set. The team label uses the
    /// team name when the team index is within TeamTable, as in "Name (3)", else just the number.
    /// The vehicle label defaults to "(type subtype specific) No Specific".
    /// </summary>
    private void FillCamo()
    {
        int num = checked(this.SqTexSets.Length - 1);
        for (int i = 0; i <= num; i = checked(i + 1))
        {
            string text;
            if (this.TeamTable.Length > this.SqTexSets[i].team)
            {
                text = this.TeamTable[this.SqTexSets[i].team].name + " (" + this.SqTexSets[i].team + ")";
            }
            else
            {
                text = this.SqTexSets[i].team.ToString();
            }

            string text2 = string.Concat(new string[]
            {
                "(",
                this.SqTexSets[i].type.ToString(),
                " ",
                this.SqTexSets[i].SubType.ToString(),
                " ",
                this.SqTexSets[i].Specific.ToString(),
                ") No Specific"
            });
            // Finds the first vehicle whose class entry has classInfo_ 0 and 1 equal to 2 and 7,
            // and fields 2 to 4 equal to type, SubType and Specific. A match switches the label to
            // commas plus the vehicle name. Vehicles whose index falls outside classTableEntries
            // are skipped.
            if (this.VehicleDataEntries != null)
            {
                int num2 = checked(this.VehicleDataEntries.Length - 1);
                for (int j = 0; j <= num2; j = checked(j + 1))
                {
                    int index = this.VehicleDataEntries[j].Index;
                    if (index >= 0 & index < this.classTableEntries.Length)
                    {
                        int num4 = this.classTableEntries[index].vuClassData.classInfo_[0];
                        int num5 = this.classTableEntries[index].vuClassData.classInfo_[1];
                        int num6 = this.classTableEntries[index].vuClassData.classInfo_[2];
                        if (num4 == 2 & num5 == 7 && num6 == this.SqTexSets[i].type)
                        {
                            int num7 = this.classTableEntries[index].vuClassData.classInfo_[3];
                            int num8 = this.classTableEntries[index].vuClassData.classInfo_[4];
                            if (num7 == this.SqTexSets[i].SubType & num8 == this.SqTexSets[i].Specific)
                            {
                                text2 = "(" + this.SqTexSets[i].type.ToString() + ", " +
                                        this.SqTexSets[i].SubType.ToString() + ", " +
                                        this.SqTexSets[i].Specific.ToString() + ") " +
                                        new string(this.VehicleDataEntries[j].Name);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds PPT from a whitespace-separated file, emptied first so a reload keeps no old
    /// entries. The first token is the code, the second the range, and the rest of the line the
    /// name. "A12 5.5 Radar Site" gives Code "A12", Range 5.5 and Name "Radar Site"; blank lines
    /// are skipped.
    /// </summary>
    private bool ReadPPT(string pptFile)
    {
        bool result = false;
        string text = "";
        string text2 = "";
        if (File.Exists(pptFile))
        {
            FileStream fileStream = new FileStream(pptFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader streamReader = new StreamReader(fileStream);
            int num = 0;
            try
            {
                Array.Resize<PPTini>(ref this.PPT, 0);
                while (!streamReader.EndOfStream)
                {
                    string text3 = streamReader.ReadLine();
                    text3 = Strings.Replace(text3, "\t", " ", 1, -1, CompareMethod.Binary);
                    text3 = Strings.Trim(text3);
                    if (Operators.CompareString(text3, "", false) != 0)
                    {
                        int num2 = text3.IndexOf(" ");
                        string text4;
                        // With a single token on the line, Code is empty and that token is taken
                        // as the range.
                        if (num2 == -1)
                        {
                            text4 = "";
                            text = text4;
                        }
                        else
                        {
                            text4 = Strings.Mid(text3, 1, num2);
                            text3 = Strings.Mid(text3, num2 + 1, text3.Length);
                        }

                        text3 = Strings.Trim(text3);
                        if (Operators.CompareString(text3, "", false) != 0)
                        {
                            num2 = text3.IndexOf(" ");
                            // With exactly two tokens, the name is set to the code, so "A12 5.5"
                            // gives Name "A12".
                            if (num2 == -1)
                            {
                                text2 = text3;
                                text = text4;
                            }
                            else
                            {
                                text2 = Strings.Mid(text3, 1, num2);
                                text3 = Strings.Mid(text3, num2 + 1, text3.Length);
                                text3 = Strings.Trim(text3);
                                if (Operators.CompareString(text3, "", false) != 0)
                                {
                                    text = text3;
                                }
                            }
                        }

                        text = Strings.Trim(text);
                        text2 = Strings.Trim(text2);
                        text4 = Strings.Trim(text4);
                        Array.Resize<PPTini>(ref this.PPT, checked(this.PPT.Length + 1));
                        this.PPT[num].Code = text4;
                        // A range that is not numeric becomes 0.1.
                        if (Versioned.IsNumeric(text2))
                        {
                            this.PPT[num].Range = Conversions.ToDouble(text2);
                        }
                        else
                        {
                            this.PPT[num].Range = 0.1;
                        }

                        this.PPT[num].Name = text;
                        num = checked(num + 1);
                    }
                }

                fileStream.Close();
                fileStream.Dispose();
                result = true;
            }
            catch (Exception)
            {
                // On a read error a message is shown and the result stays false, but PPT keeps the
                // entries added before the error.
                fileStream.Close();
                fileStream.Dispose();
                MessageBox.Show("Unable to read the file: " + pptFile, "Error", MessageBoxButtons.OK);
            }
        }

        return result;
    }
}
}
