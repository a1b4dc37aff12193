/*
 * Fills the campaign's tables from embedded file contents through the data library's parsers,
 * finds records by id or by extension, reads the texture bin into texture sets, and lays XML
 * change files over loaded data tables. Most readers replace a table and set its count to the
 * parsed length. ReadObjFile instead appends at ObjNr, so ObjectiveTable must already be large
 * enough. LoadDatabaseChanges walks six subfolders of objectdir and overwrites entries at the
 * index taken from each file's name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BMSUtils;
using static BMSUtils.F4Structs;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace IxleVik.SolbeRio
{
    public partial class MyCamp
    {
        // ----------------------------------------
        // The embedded files' readers: the parsing is the data library's
        // ----------------------------------------
        private void ReadObjFile(byte[] contents, int version, int offset)
        {
            // The offset is passed by ref only to this local call, so the caller never sees how
            // far ObjFile advanced.
            foreach (Objective objective in new ObjFile(contents, version, ref offset).objectives)
            {
                // Writes from the current ObjNr upward, so a second call adds after the first
                // call's objectives.
                ObjectiveTable[ObjNr] = objective;
                ObjNr++;
            }
        }

        private void ReadObdFile(byte[] contents, int version, int count)
        {
            ObjectiveDeltaTable = new ObdFile(contents, version).deltas;
            ObdNr = ObjectiveDeltaTable.Length;
        }

        private void ReadUniFile(Falcon4EntityClassType[] classTable, int version, byte[] contents, bool groupFound)
        {
            UniFile uniFile = new UniFile(contents, version, classTable);
            UnitTable = uniFile.units;
            FlightTable = uniFile.flights;
            SquadronTable = uniFile.squadrons;
            PackageTable = uniFile.packages;
            BattalionTable = uniFile.battalions;
            BrigadeTable = uniFile.brigades;
            TaskForceTable = uniFile.taskForces;
            // Each count mirrors its table's length, so later loops bounded by these counts stay
            // inside the arrays.
            UnitNR = UnitTable.Length;
            FlightNR = FlightTable.Length;
            SquadNR = SquadronTable.Length;
            PackageNR = PackageTable.Length;
            BattalionNR = BattalionTable.Length;
            BrigadeNR = BrigadeTable.Length;
            TaskForceNR = TaskForceTable.Length;
        }

        private void ReadTea(byte[] contents, int version)
        {
            TeamTable = new TeaFile(contents, version).teams;
            TeamNR = TeamTable.Length;
        }

        // ----------------------------------------
        // Lookups by id: the index in a table, -1 when not there
        // ----------------------------------------
        private int GetEmbNr(string Ext)
        {
            // The first match wins, and the comparison ignores case, so "OBJ" and "obj" find the
            // same entry.
            for (int i = 0; i < EmbeddedFileInfoTabel.Length; i++)
            {
                if (string.Equals(EmbeddedFileInfoTabel[i].Ext, Ext, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetObjNr(VU_ID Id) => CampaignBase.IndexOf(ObjectiveTable, Id);
        public int GetUnitNrinUnitTable(VU_ID Id) => CampaignBase.IndexOf(UnitTable, Id);
        public int GetBrigadeNr(VU_ID Id) => CampaignBase.IndexOf(BrigadeTable, Id);
        public int GetBattalionNr(VU_ID Id) => CampaignBase.IndexOf(BattalionTable, Id);
        public int GetSquadNr(VU_ID Id) => CampaignBase.IndexOf(SquadronTable, Id);
        public int GetFlightNr(VU_ID Id) => CampaignBase.IndexOf(FlightTable, Id);
        public int GetPackageNr(VU_ID Id) => CampaignBase.IndexOf(PackageTable, Id);
        public int GetTaskForceNr(VU_ID Id) => CampaignBase.IndexOf(TaskForceTable, Id);

        // the objectives that are airbases or airstrips
        public Objective[] GetAirbases()
        {
            // Null slots are dropped before the class lookup, which would throw on them.
            return ObjectiveTable.Where(o => o != null).Where(o =>
            {
                // The class entry index is the entity type minus 100, so entity type 105 reads
                // classTableEntries[5].
                byte[] classInfo = classTableEntries[o.entityType - 100].vuClassData.classInfo_;
                // Byte 1 must be 4 and byte 2 must be 1 or 2; an entry with bytes 4 and 3 is left
                // out.
                return classInfo[1] == 4 && (classInfo[2] == 1 || classInfo[2] == 2);
            }).ToArray();
        }

        // an airbase's name; saves of version 106 on hold no objective names, and CampObjData.XML gives it
        public string GetAirbaseName(Objective airbase)
        {
            string name = GetAirbaseName(airbase.id);
            int nr = GetObjDataNr(airbase.campId);
            // The XML name is used only when the id-based name is empty and the campId is found; a
            // null CampName then gives "" rather than null.
            return name == "" && nr >= 0 ? ObjData[nr].CampName ?? "" : name;
        }

        private Objective ObjectiveCopy(int i)
        {
            return ObjectiveTable[i].Copy();
        }

        private bool ReadTextBin(string PathName)
        {
            // PathName must end in a separator, since it is joined directly; with tileSet "x" the
            // file is "texture\texture_x.bin".
            string text = PathName + "texture\\texture";
            if (Operators.CompareString(this.tileSet, "", false) != 0)
            {
                text = text + "_" + this.tileSet + ".bin";
            }
            else
            {
                text += ".bin";
            }
            bool result;
            // A missing file returns false and leaves the texture tables as they were.
            if (!File.Exists(text))
            {
                result = false;
            }
            else
            {
                FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The buffer is one byte longer than the file, and the whole file is read into it
                // with a single call.
                byte[] array = new byte[checked((int)(fileStream.Length + 1L))];
                fileStream.Read(array, 0, checked((int)fileStream.Length));
                fileStream.Close();
                int num = 0;
                // The header is two Int32 values, the set count and the tile count, read from
                // offset 0 and 4.
                this.TextureSets = BitConverter.ToInt32(array, num);
                checked { num += 4; }
                this.TextureTiles = BitConverter.ToInt32(array, num);
                checked { num += 4; }
                // Resizing to the header's set count makes the loop below read exactly that many
                // set records.
                Array.Resize<TextSet>(ref this.textureSet, this.TextureSets);
                int num2 = this.textureSet.Length - 1;
                for (int i = 0; i <= num2; i++)
                {
                    // Each set record starts with an Int32 tile count and a one-byte type, then
                    // its tiles follow.
                    this.textureSet[i].nTiles = BitConverter.ToInt32(array, num);
                    checked { num += 4; }
                    this.textureSet[i].Type = array[num];
                    checked { num++; }
                    this.textureSet[i].Tiles = new Tile[checked(this.textureSet[i].nTiles - 1 + 1)];
                    int num3 = this.textureSet[i].Tiles.Length - 1;
                    for (int j = 0; j <= num3; j++)
                    {
                        // Tile numbers are the set index times 16 plus the tile index, so set 2,
                        // tile 3 gives 35.
                        int tileNr = checked(i * 16 + j);
                        this.textureSet[i].Tiles[j].tileNr = tileNr;
                        // Each tile name is a fixed 20-byte field, cleaned by FixName.
                        this.textureSet[i].Tiles[j].tName = this.L.FixName(Encoding.Default.GetString(array, num, 20));
                        checked { num += 20; }
                        this.textureSet[i].Tiles[j].Areas = BitConverter.ToInt32(array, num);
                        checked { num += 4; }
                        this.textureSet[i].Tiles[j].Paths = BitConverter.ToInt32(array, num);
                        checked { num += 4; }
                        // Each area record is 16 bytes: an Int32 type and three floats. With zero
                        // areas TileAreas is never allocated.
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
                        // Each path record is 24 bytes: an Int32 type and five floats. With zero
                        // paths TilePaths is never allocated.
                        if (this.textureSet[i].Tiles[j].Paths != 0)
                        {
                            this.textureSet[i].Tiles[j].TilePaths = new TilePath[checked(this.textureSet[i].Tiles[j].Paths - 1 + 1)];
                            int num5 = this.textureSet[i].Tiles[j].TilePaths.Length - 1;
                            for (int l = 0; l <= num5; l++)
                            {
                                // The type is stored as an Int32 but kept as a byte; the checked
                                // cast throws OverflowException for values outside 0 to 255.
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
                // Reaching here means every record fitted the buffer; a short file throws from
                // BitConverter instead of returning false.
                result = true;
            }
            return result;
        }

        private string[] GetChangeFiles(string SubDir)
        {
            string[] result = new string[0];
            // objectdir must end in a separator; a missing folder gives an empty list, so nothing
            // is applied.
            string path = this.objectdir + SubDir;
            if (Directory.Exists(path))
            {
                result = Directory.GetFiles(path);
            }
            return result;
        }

        // Applies the change files of the object folder's SSD, SWD, UCD, VCD, WCD and WLD folders over the loaded tables;
        // a file is named by the record it replaces: "SSD_<nr>.xml", "<nr>_<name>.xml"
        public void LoadDatabaseChanges()
        {
            // The SSD reader needs the campaign's MinorPart and Build, while the other readers are
            // built empty.
            ApplyChangeFiles("SSD", SquadronStoresDataTable, f => new SquadronStoresTable { MinorPart = MinorPart, Build = Build }.ReadXmlSSD_DOM_Single(f));
            ApplyChangeFiles("SWD", SimWeaponDataEntries, f => new SimWeaponTable().ReadXmlSWD_Single(f));
            ApplyChangeFiles("UCD", UnitDataEntries, f => new UnitTable().ReadXmlUCD_DOM_Single(f));
            ApplyChangeFiles("VCD", VehicleDataEntries, f => new VehicleTable().ReadXmlVCD_Single(f));
            ApplyChangeFiles("WCD", WeaponDataEntries, f => new WeaponTable().ReadXmlWCD_Single(f));
            ApplyChangeFiles("WLD", WeaponListDataTable, f => new WeaponListData().ReadXmlWLD_Single(f));
        }

        private void ApplyChangeFiles<T>(string SubDir, T[] Table, Func<string, T> ReadSingle)
        {
            foreach (string changeFile in GetChangeFiles(SubDir))
            {
                // The record number is taken from the file name.
                string nr = Path.GetFileName(changeFile);
                if (SubDir == "SSD")
                {
                    // For SSD only the "SSD_" prefix is stripped, so "SSD_12.xml" gives "12" and
                    // no underscore rule applies.
                    nr = Path.GetFileNameWithoutExtension(changeFile).Replace("SSD_", "");
                }
                else if (nr.IndexOf("_") > 0)
                {
                    // The text before the first underscore is the number, so "7_F16.xml" gives
                    // "7".
                    nr = Strings.Mid(nr, 1, nr.IndexOf("_"));
                }
                else
                {
                    // Names with no underscore, or one at the start such as "_7.xml", are skipped.
                    continue;
                }
                // Non-numeric or out-of-range numbers are ignored, so a change file can only
                // replace an existing record, never grow the table.
                if (Versioned.IsNumeric(nr) && Conversions.ToInteger(nr) >= 0 && Conversions.ToInteger(nr) < Table.Length)
                {
                    // When two files name the same record, the one read later in the directory
                    // listing wins.
                    Table[Conversions.ToInteger(nr)] = ReadSingle(changeFile);
                }
            }
        }
    }
}
