/*
 * Loads terrain, texture and PPT data for a campaign, then overlays per-record change files onto
 * database tables that are already loaded. CreateTerrainDB rebuilds terrainDB from theater.map and
 * sets the origin coordinates. It then picks an elevation file from tileSet or g_sTileSet and
 * loads one level of detail. ReadTextBin decodes the binary texture file into textureSet, using
 * the same tileSet field that CreateTerrainDB may overwrite. ReadPPT rebuilds PPT from a text
 * file, and LoadDatabaseChanges goes through six subfolders of objectdir via GetChangeFiles,
 * replacing table entries by an index taken from each file name.
 */
using BMSUtils;
using BMSUtils.BMSUtils.Terrain;
using BMSUtils.BMSUtils.Terrain.Structs;
using static BMSUtils.F4Structs;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LoadIxleViks
{
    public partial class MyCamp
    {
        /// <summary>
        /// Returns true only when theater.map was read and an elevation file was found. On an empty
        /// PathName it returns false before a new terrainDB is created. When theater.map fails it
        /// shows an error and returns false, leaving the fresh, mostly empty terrainDB in place.
        /// </summary>
        private bool CreateTerrainDB(string PathName)
        {
            TheaterDotMapFileReader theaterDotMapFileReader = new TheaterDotMapFileReader();
            TheaterDotLxFileReader theaterDotLxFileReader = new TheaterDotLxFileReader();
            string l2File = "";

            // The clearing is wrapped in try/catch because terrainDB can still be null on the
            // first call; that exception is ignored.
            try
            {
                terrainDB.TheaterDotLxFiles = null;
                terrainDB.TheaterDotMap = default(TheaterDotMapFileInfo);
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
                terrainDB = new TerrainDB();
                // The path is lowercased and trimmed before the suffix test, so a mixed-case or
                // padded path compares the same way.
                PathName = Strings.LCase(PathName);
                PathName = Strings.Trim(PathName);
                string text = "terrain\\";
                // Mid is 1-based, so starting at Length-7 yields the last eight characters, which
                // is the length of "terrain\". For example "c:\falcon\data\" ends in "on\data\",
                // so it becomes "c:\falcon\data\terrain\".
                if (Operators.CompareString(Strings.Mid(PathName, checked(PathName.Length - 7), PathName.Length), text, false) != 0)
                {
                    PathName += text;
                }
                // theater.map is expected directly inside the terrain folder.
                string text2 = PathName + "theater.map";
                try
                {
                    terrainDB.TheaterDotMap = theaterDotMapFileReader.ReadTheaterDotMapFile(text2);
                }
                catch (Exception)
                {
                    // The two messages separate a missing file from one that exists but could not
                    // be parsed.
                    if (File.Exists(text2))
                    {
                        MessageBox.Show("Failed to load terrain\r\nFile: " + text2, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show("Failed to load terrain\r\nFile not found\r\n" + text2, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    return false;
                }
                // The origin is overwritten from theater.map on every successful load.
                FALCON_ORIGIN_LONG = terrainDB.TheaterDotMap.baseLong;
                FALCON_ORIGIN_LAT = terrainDB.TheaterDotMap.baseLat;
                // When tileSet is null, l2File stays empty, File.Exists returns false for it, and
                // the fallback below takes over.
                if (tileSet != null)
                {
                    tileSet = tileSet.Replace("\"", "");
                    if (Operators.CompareString(tileSet, "", false) != 0)
                    {
                        // GetDirectoryName on a path ending in "terrain\" returns the terrain
                        // folder itself, so tileSet "abc" gives "...\terrain\theater_abc.L2" next
                        // to theater.map.
                        l2File = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater_" + tileSet + ".L2";
                    }
                    else
                    {
                        l2File = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater.L2";
                    }
                }
                // Fallback order is g_sTileSet first, then plain theater.L2. Both steps overwrite
                // the tileSet field, which ReadTextBin also uses to name its file.
                if (!File.Exists(l2File))
                {
                    // CompareString treats null as empty, so a null g_sTileSet skips this step.
                    if (Operators.CompareString(g_sTileSet, "", false) != 0)
                    {
                        tileSet = g_sTileSet;
                        l2File = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater_" + tileSet + ".L2";
                    }
                    if (!File.Exists(l2File))
                    {
                        tileSet = "";
                        l2File = Path.GetDirectoryName(PathName) + Conversions.ToString(Path.DirectorySeparatorChar) + "theater.L2";
                    }
                }
                if (File.Exists(l2File))
                {
                    // The array gets one slot per level of detail from theater.map, and every slot
                    // starts as a default value.
                    Array.Resize<TheaterDotLxFileInfo>(ref terrainDB.TheaterDotLxFiles, checked((int)terrainDB.TheaterDotMap.NumLODs));
                    int num2 = checked((int)(terrainDB.TheaterDotMap.NumLODs - 1UL));
                    int num = 0;
                    while (num <= num2)
                    {
                        try
                        {
                            // Only level 2 is actually loaded, and the other slots stay default. A
                            // failure here is swallowed, which leaves slot 2 default while the
                            // method still returns true.
                            if (num == 2)
                            {
                                terrainDB.TheaterDotLxFiles[num] = theaterDotLxFileReader.LoadTheaterDotLxFile(checked((uint)num), PathName, tileSet);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        checked { num++; }
                    }
                    // Success depends only on the L2 file existing, not on the level load above.
                    result = true;
                }
                else
                {
                    MessageBox.Show("Terrain elevation files not found", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// For each SqTexSets entry, builds a team label and a description string in local
        /// variables. The team label uses the TeamTable name when the team number is a valid index,
        /// e.g. "name (3)"; otherwise it is just the number.
        /// </summary>
        private void FillCamo()
        {
            checked
            {
                int num = this.SqTexSets.Length - 1;
                for (int i = 0; i <= num; i++)
                {
                    string text;
                    if (this.TeamTable.Length > (int)this.SqTexSets[i].team)
                    {
                        text = this.TeamTable[(int)this.SqTexSets[i].team].name + " (" + Conversions.ToString(this.SqTexSets[i].team) + ")";
                    }
                    else
                    {
                        text = Conversions.ToString(this.SqTexSets[i].team);
                    }
                    string str = "(" + Conversions.ToString(this.SqTexSets[i].type) + " " + Conversions.ToString(this.SqTexSets[i].SubType) + " " + Conversions.ToString(this.SqTexSets[i].Specific) + ") No Specific";
                    // Searches VehicleDataEntries for a class table record whose classInfo_ holds
                    // 2 and 7 in its first two slots and the set's type, SubType and Specific in
                    // slots 2 to 4.
                    if (this.VehicleDataEntries != null)
                    {
                        int num2 = this.VehicleDataEntries.Length - 1;
                        for (int j = 0; j <= num2; j++)
                        {
                            int index = this.VehicleDataEntries[j].Index;
                            // Vehicle entries whose Index falls outside classTableEntries are
                            // skipped rather than throwing.
                            if (index >= 0 & index < this.classTableEntries.Length)
                            {
                                int num3 = (int)this.classTableEntries[index].vuClassData.classInfo_[0];
                                int num4 = (int)this.classTableEntries[index].vuClassData.classInfo_[1];
                                int num5 = (int)this.classTableEntries[index].vuClassData.classInfo_[2];
                                if (num3 == 2 & num4 == 7 && num5 == (int)this.SqTexSets[i].type)
                                {
                                    int num6 = (int)this.classTableEntries[index].vuClassData.classInfo_[3];
                                    int num7 = (int)this.classTableEntries[index].vuClassData.classInfo_[4];
                                    if (num6 == (int)this.SqTexSets[i].SubType & num7 == (int)this.SqTexSets[i].Specific)
                                    {
                                        // Type 3, SubType 1, Specific 5 with vehicle name "X"
                                        // gives "(3, 1, 5) X". Without a match the text stays "(3
                                        // 1 5) No Specific", with spaces instead of commas.
                                        str = string.Concat(new string[]
                                        {
                                            "(",
                                            Conversions.ToString(this.SqTexSets[i].type),
                                            ", ",
                                            Conversions.ToString(this.SqTexSets[i].SubType),
                                            ", ",
                                            Conversions.ToString(this.SqTexSets[i].Specific),
                                            ") ",
                                            new string(this.VehicleDataEntries[j].Name)
                                        });
                                        // The first matching vehicle wins.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds PPT from a text file with one entry per non-empty line: a code, a range, then
        /// an optional name that may contain spaces. Returns false when the file is missing or
        /// reading throws; in the latter case PPT keeps the entries added before the error.
        /// </summary>
        private bool ReadPPT(string pptFile)
        {
            bool result = false;
            string text = "";
            string str = "";
            if (File.Exists(pptFile))
            {
                FileStream fileStream = new FileStream(pptFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader streamReader = new StreamReader(fileStream);
                int i = 0;
                try
                {
                    // PPT is emptied first so entries from an earlier file don't survive.
                    Array.Resize<PPTini>(ref this.PPT, 0);
                    while (!streamReader.EndOfStream)
                    {
                        string text2 = streamReader.ReadLine();
                        // Tabs become spaces so one split rule covers both separators.
                        text2 = Strings.Replace(text2, "\t", " ", 1, -1, CompareMethod.Binary);
                        text2 = Strings.Trim(text2);
                        if (Operators.CompareString(text2, "", false) != 0)
                        {
                            // IndexOf is 0-based and Mid is 1-based. So Mid(text2, 1, num) is the
                            // token before the space, and Mid(text2, num + 1, ...) starts at the
                            // space itself, which the following Trim removes.
                            int num = text2.IndexOf(" ");
                            string text3;
                            // A single-token line gets an empty code and name; the token itself
                            // becomes the range text below.
                            if (num == -1)
                            {
                                text3 = "";
                                text = text3;
                            }
                            else
                            {
                                text3 = Strings.Mid(text2, 1, num);
                                text2 = Strings.Mid(text2, checked(num + 1), text2.Length);
                            }
                            text2 = Strings.Trim(text2);
                            if (Operators.CompareString(text2, "", false) != 0)
                            {
                                num = text2.IndexOf(" ");
                                // With exactly two tokens the name falls back to the code: "ABC 7"
                                // gives Code "ABC", Range 7, Name "ABC".
                                if (num == -1)
                                {
                                    str = text2;
                                    text = text3;
                                }
                                else
                                {
                                    str = Strings.Mid(text2, 1, num);
                                    text2 = Strings.Mid(text2, checked(num + 1), text2.Length);
                                    text2 = Strings.Trim(text2);
                                    if (Operators.CompareString(text2, "", false) != 0)
                                    {
                                        // With three or more tokens the rest is the name: "ABC
                                        // 12.5 Some name" gives Name "Some name".
                                        text = text2;
                                    }
                                }
                            }
                            text = Strings.Trim(text);
                            str = Strings.Trim(str);
                            text3 = Strings.Trim(text3);
                            // The array grows by one for each non-empty line, and i always points
                            // at the new last slot.
                            Array.Resize<PPTini>(ref this.PPT, checked(this.PPT.Length + 1));
                            this.PPT[i].Code = text3;
                            // A non-numeric range becomes 0.1, so the line "xyz" gives Code "",
                            // Range 0.1, Name "".
                            if (Versioned.IsNumeric(str))
                            {
                                this.PPT[i].Range = Conversions.ToDouble(str);
                            }
                            else
                            {
                                this.PPT[i].Range = 0.1;
                            }
                            this.PPT[i].Name = text;
                            checked { i++; }
                        }
                    }
                    fileStream.Close();
                    fileStream.Dispose();
                    result = true;
                }
                catch (Exception)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    MessageBox.Show("Unable to read the file: " + pptFile, "Error", MessageBoxButtons.OK);
                }
            }
            return result;
        }

        /// <summary>
        /// Decodes the texture file into textureSet and sets TextureSets and TextureTiles,
        /// returning false only when the file is missing. Layout, read with BitConverter in the
        /// machine's byte order: two int32 counts, then per set an int32 tile count and one type
        /// byte. Each tile follows as a 20-byte name and int32 area and path counts, then 16 bytes
        /// per area and 24 bytes per path.
        /// </summary>
        private bool ReadTextBin(string PathName)
        {
            string text = PathName + "texture\\texture";
            // A null tileSet compares equal to "" here, so "texture.bin" is used.
            if (Operators.CompareString(this.tileSet, "", false) != 0)
            {
                text = text + "_" + this.tileSet + ".bin";
            }
            else
            {
                text += ".bin";
            }
            bool result;
            if (!File.Exists(text))
            {
                result = false;
            }
            else
            {
                FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The buffer is one byte longer than the file, and the whole file is read in one
                // call.
                byte[] array = new byte[checked((int)(fileStream.Length + 1L))];
                fileStream.Read(array, 0, checked((int)fileStream.Length));
                fileStream.Close();
                int num = 0;
                this.TextureSets = BitConverter.ToInt32(array, num);
                checked { num += 4; }
                this.TextureTiles = BitConverter.ToInt32(array, num);
                checked { num += 4; }
                // Only TextureSets sizes the outer loop; TextureTiles is stored but not used to
                // size anything here.
                Array.Resize<TextSet>(ref this.textureSet, this.TextureSets);
                int num2 = this.textureSet.Length - 1;
                for (int i = 0; i <= num2; i++)
                {
                    this.textureSet[i].nTiles = BitConverter.ToInt32(array, num);
                    checked { num += 4; }
                    this.textureSet[i].Type = array[num];
                    checked { num++; }
                    // "nTiles - 1 + 1" equals nTiles, so a set with zero tiles gets an empty
                    // array.
                    this.textureSet[i].Tiles = new Tile[checked(this.textureSet[i].nTiles - 1 + 1)];
                    int num3 = this.textureSet[i].Tiles.Length - 1;
                    for (int j = 0; j <= num3; j++)
                    {
                        // Numbering assumes 16 slots per set whatever nTiles is: set 2, tile 3
                        // gives 35.
                        int tileNr = checked(i * 16 + j);
                        this.textureSet[i].Tiles[j].tileNr = tileNr;
                        // The name is a fixed 20-byte field decoded with the system default
                        // encoding and then passed through FixName.
                        this.textureSet[i].Tiles[j].tName = this.L.FixName(Encoding.Default.GetString(array, num, 20));
                        checked { num += 20; }
                        this.textureSet[i].Tiles[j].Areas = BitConverter.ToInt32(array, num);
                        checked { num += 4; }
                        this.textureSet[i].Tiles[j].Paths = BitConverter.ToInt32(array, num);
                        checked { num += 4; }
                        // A zero count leaves TileAreas null rather than an empty array; TilePaths
                        // below behaves the same.
                        if (this.textureSet[i].Tiles[j].Areas != 0)
                        {
                            this.textureSet[i].Tiles[j].TileAreas = new TileArea[checked(this.textureSet[i].Tiles[j].Areas - 1 + 1)];
                            int num4 = this.textureSet[i].Tiles[j].TileAreas.Length - 1;
                            for (int k = 0; k <= num4; k++)
                            {
                                this.textureSet[i].Tiles[j].TileAreas[k].AreaType = BitConverter.ToInt32(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TileAreas[k].Radius = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TileAreas[k].CenterX = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TileAreas[k].CenterY = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                            }
                        }
                        if (this.textureSet[i].Tiles[j].Paths != 0)
                        {
                            this.textureSet[i].Tiles[j].TilePaths = new TilePath[checked(this.textureSet[i].Tiles[j].Paths - 1 + 1)];
                            int num5 = this.textureSet[i].Tiles[j].TilePaths.Length - 1;
                            for (int l = 0; l <= num5; l++)
                            {
                                // The path type is stored as int32 but narrowed to byte in a
                                // checked cast, so a value above 255 raises an OverflowException
                                // that nothing here catches.
                                this.textureSet[i].Tiles[j].TilePaths[l].PathType = checked((byte)BitConverter.ToInt32(array, num));
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TilePaths[l].Width = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TilePaths[l].StartX = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TilePaths[l].StartY = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TilePaths[l].EndX = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                                this.textureSet[i].Tiles[j].TilePaths[l].EndY = BitConverter.ToSingle(array, num);
                                checked { num += 4; }
                            }
                        }
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the full paths of the files in objectdir + SubDir, or an empty array (never
        /// null) when the folder doesn't exist. SubDir is appended directly, so objectdir must end
        /// with a separator.
        /// </summary>
        private string[] GetChangeFiles(string SubDir)
        {
            string[] result = new string[0];
            string path = this.objectdir + SubDir;
            if (Directory.Exists(path))
            {
                result = Directory.GetFiles(path);
            }
            return result;
        }

        /// <summary>
        /// Gets the parsed objectives through late binding and stores each one at ObjNr, which
        /// keeps advancing, so consecutive calls append. ObjectiveTable must already be large
        /// enough, otherwise an IndexOutOfRangeException is thrown. A null result adds nothing.
        /// </summary>
        private void ReadObjFile(byte[] contents, int version, int offset)
        {
            Objective[] objectives = (Objective[])NewLateBinding.LateGet(new ObjFile(contents, version, ref offset), null, "objectives", new object[0], null, null, null);
            if (objectives != null)
            {
                foreach (Objective objective in objectives)
                {
                    this.ObjectiveTable[this.ObjNr] = objective;
                    checked { this.ObjNr++; }
                }
            }
        }

        /// <summary>
        /// Overlays XML change files onto six tables in the order SSD, SWD, UCD, VCD, WCD, WLD.
        /// Files are skipped when their index is non-numeric or out of range, or when the reader
        /// returns null. A later file with the same index replaces an earlier one, in the order
        /// Directory.GetFiles returns them, which is not guaranteed to be sorted.
        /// </summary>
        public void LoadDatabaseChanges()
        {
            string[] changeFiles = this.GetChangeFiles("SSD");
            if (!Information.IsNothing(changeFiles))
            {
                int num = changeFiles.Length - 1;
                for (int i = 0; i <= num; i++)
                {
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(changeFiles[i]);
                    // SSD files take the index from the name without extension after removing
                    // "SSD_": "SSD_12.xml" gives 12.
                    fileNameWithoutExtension = fileNameWithoutExtension.Replace("SSD_", "");
                    if (Versioned.IsNumeric(fileNameWithoutExtension))
                    {
                        int num2 = Conversions.ToInteger(fileNameWithoutExtension);
                        if (num2 >= 0 & num2 < this.SquadronStoresDataTable.Length)
                        {
                            // Only the SSD reader is given MinorPart and Build before reading.
                            SquadronStoresDataType squadronStoresDataType = new SquadronStoresTable
                            {
                                MinorPart = Conversions.ToInteger(this.MinorPart),
                                Build = this.Build
                            }.ReadXmlSSD_DOM_Single(changeFiles[i]);
                            if (!Information.IsNothing(squadronStoresDataType))
                            {
                                this.SquadronStoresDataTable[num2] = squadronStoresDataType;
                            }
                        }
                    }
                }
            }
            string[] changeFiles2 = this.GetChangeFiles("SWD");
            if (!Information.IsNothing(changeFiles2))
            {
                int num3 = changeFiles2.Length - 1;
                for (int j = 0; j <= num3; j++)
                {
                    string str = Path.GetFileName(changeFiles2[j]);
                    // The other folders take the index from the text before the first underscore:
                    // "45_abc.xml" has the underscore at 2, and Mid(str, 1, 2) gives "45". A name
                    // starting with an underscore or lacking one (IndexOf -1) fails num4 > 0.
                    int num4 = str.IndexOf("_");
                    if (num4 > 0 & num4 <= str.Length)
                    {
                        str = Strings.Mid(str, 1, num4);
                        if (Versioned.IsNumeric(str))
                        {
                            int num5 = Conversions.ToInteger(str);
                            if (num5 >= 0 & num5 < this.SimWeaponDataEntries.Length)
                            {
                                SimWeaponDataType simWeaponDataType = new SimWeaponTable().ReadXmlSWD_Single(changeFiles2[j]);
                                if (!Information.IsNothing(simWeaponDataType))
                                {
                                    this.SimWeaponDataEntries[num5] = simWeaponDataType;
                                }
                            }
                        }
                    }
                }
            }
            // Same naming rule as the SWD block, applied to UnitDataEntries.
            string[] changeFiles3 = this.GetChangeFiles("UCD");
            if (!Information.IsNothing(changeFiles3))
            {
                int num6 = changeFiles3.Length - 1;
                for (int k = 0; k <= num6; k++)
                {
                    string str2 = Path.GetFileName(changeFiles3[k]);
                    int num7 = str2.IndexOf("_");
                    if (num7 > 0 & num7 <= str2.Length)
                    {
                        str2 = Strings.Mid(str2, 1, num7);
                        if (Versioned.IsNumeric(str2))
                        {
                            int num8 = Conversions.ToInteger(str2);
                            if (num8 >= 0 & num8 < this.UnitDataEntries.Length)
                            {
                                UnitClassDataType unitClassDataType = new UnitTable().ReadXmlUCD_DOM_Single(changeFiles3[k]);
                                if (!Information.IsNothing(unitClassDataType))
                                {
                                    this.UnitDataEntries[num8] = unitClassDataType;
                                }
                            }
                        }
                    }
                }
            }
            // Same naming rule, applied to VehicleDataEntries.
            string[] changeFiles4 = this.GetChangeFiles("VCD");
            if (!Information.IsNothing(changeFiles4))
            {
                int num9 = changeFiles4.Length - 1;
                for (int l = 0; l <= num9; l++)
                {
                    string str3 = Path.GetFileName(changeFiles4[l]);
                    int num10 = str3.IndexOf("_");
                    if (num10 > 0 & num10 <= str3.Length)
                    {
                        str3 = Strings.Mid(str3, 1, num10);
                        if (Versioned.IsNumeric(str3))
                        {
                            int num11 = Conversions.ToInteger(str3);
                            if (num11 >= 0 & num11 < this.VehicleDataEntries.Length)
                            {
                                VehicleClassDataType vehicleClassDataType = new VehicleTable().ReadXmlVCD_Single(changeFiles4[l]);
                                if (!Information.IsNothing(vehicleClassDataType))
                                {
                                    this.VehicleDataEntries[num11] = vehicleClassDataType;
                                }
                            }
                        }
                    }
                }
            }
            // Same naming rule, applied to WeaponDataEntries.
            string[] changeFiles5 = this.GetChangeFiles("WCD");
            if (!Information.IsNothing(changeFiles5))
            {
                int num12 = changeFiles5.Length - 1;
                for (int m = 0; m <= num12; m++)
                {
                    string str4 = Path.GetFileName(changeFiles5[m]);
                    int num13 = str4.IndexOf("_");
                    if (num13 > 0 & num13 <= str4.Length)
                    {
                        str4 = Strings.Mid(str4, 1, num13);
                        if (Versioned.IsNumeric(str4))
                        {
                            int num14 = Conversions.ToInteger(str4);
                            if (num14 >= 0 & num14 < this.WeaponDataEntries.Length)
                            {
                                WeaponClassDataType weaponClassDataType = new WeaponTable().ReadXmlWCD_Single(changeFiles5[m]);
                                if (!Information.IsNothing(weaponClassDataType))
                                {
                                    this.WeaponDataEntries[num14] = weaponClassDataType;
                                }
                            }
                        }
                    }
                }
            }
            // Same naming rule, applied to WeaponListDataTable.
            string[] changeFiles6 = this.GetChangeFiles("WLD");
            if (!Information.IsNothing(changeFiles6))
            {
                int num15 = changeFiles6.Length - 1;
                for (int n = 0; n <= num15; n++)
                {
                    string str5 = Path.GetFileName(changeFiles6[n]);
                    int num16 = str5.IndexOf("_");
                    if (num16 > 0 & num16 <= str5.Length)
                    {
                        str5 = Strings.Mid(str5, 1, num16);
                        if (Versioned.IsNumeric(str5))
                        {
                            int num17 = Conversions.ToInteger(str5);
                            if (num17 >= 0 & num17 < this.WeaponListDataTable.Length)
                            {
                                WeaponListDataType weaponListDataType = new WeaponListData().ReadXmlWLD_Single(changeFiles6[n]);
                                if (!Information.IsNothing(weaponListDataType))
                                {
                                    this.WeaponListDataTable[num17] = weaponListDataType;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
