using System;
using System.IO;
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
        private void ReadObjFile(byte[] contents, int version, int SubVer)
        {
            foreach (Objective objective in new ObjFile(contents, version, ref SubVer).objectives)
            {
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
            for (int i = 0; i < EmbeddedFileInfoTabel.Length; i++)
            {
                if (string.Equals(EmbeddedFileInfoTabel[i].Ext, Ext, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int GetNrById(CampaignBase[] Table, VU_ID Id)
        {
            if (Table == null)
            {
                return -1;
            }
            for (int i = 0; i < Table.Length; i++)
            {
                if (Table[i] != null && Table[i].id.num_ == Id.num_ && Table[i].id.creator_ == Id.creator_)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetObjNr(VU_ID Id) => GetNrById(ObjectiveTable, Id);
        public int GetUnitNrinUnitTable(VU_ID Id) => GetNrById(UnitTable, Id);
        public int GetBrigadeNr(VU_ID Id) => GetNrById(BrigadeTable, Id);
        public int GetBattalionNr(VU_ID Id) => GetNrById(BattalionTable, Id);
        public int GetSquadNr(VU_ID Id) => GetNrById(SquadronTable, Id);
        public int GetFlightNr(VU_ID Id) => GetNrById(FlightTable, Id);
        public int GetPackageNr(VU_ID Id) => GetNrById(PackageTable, Id);
        public int GetTaskForceNr(VU_ID Id) => GetNrById(TaskForceTable, Id);

        private Objective ObjectiveCopy(int i)
        {
            return ObjectiveTable[i].Copy();
        }

        private bool ReadTextBin(string PathName)
        {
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
            if (!File.Exists(text))
            {
                result = false;
            }
            else
            {
                FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] array = new byte[checked((int)(fileStream.Length + 1L))];
                fileStream.Read(array, 0, checked((int)fileStream.Length));
                fileStream.Close();
                int num = 0;
                this.TextureSets = BitConverter.ToInt32(array, num);
                checked { num += 4; }
                this.TextureTiles = BitConverter.ToInt32(array, num);
                checked { num += 4; }
                Array.Resize<TextSet>(ref this.textureSet, this.TextureSets);
                int num2 = this.textureSet.Length - 1;
                for (int i = 0; i <= num2; i++)
                {
                    this.textureSet[i].nTiles = BitConverter.ToInt32(array, num);
                    checked { num += 4; }
                    this.textureSet[i].Type = array[num];
                    checked { num++; }
                    this.textureSet[i].Tiles = new Tile[checked(this.textureSet[i].nTiles - 1 + 1)];
                    int num3 = this.textureSet[i].Tiles.Length - 1;
                    for (int j = 0; j <= num3; j++)
                    {
                        int tileNr = checked(i * 16 + j);
                        this.textureSet[i].Tiles[j].tileNr = tileNr;
                        this.textureSet[i].Tiles[j].tName = this.L.FixName(Encoding.Default.GetString(array, num, 20));
                        checked { num += 20; }
                        this.textureSet[i].Tiles[j].Areas = BitConverter.ToInt32(array, num);
                        checked { num += 4; }
                        this.textureSet[i].Tiles[j].Paths = BitConverter.ToInt32(array, num);
                        checked { num += 4; }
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

        public void LoadDatabaseChanges()
        {
            string[] changeFiles = this.GetChangeFiles("SSD");
            if (!Information.IsNothing(changeFiles))
            {
                int num = changeFiles.Length - 1;
                for (int i = 0; i <= num; i++)
                {
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(changeFiles[i]);
                    fileNameWithoutExtension = fileNameWithoutExtension.Replace("SSD_", "");
                    if (Versioned.IsNumeric(fileNameWithoutExtension))
                    {
                        int num2 = Conversions.ToInteger(fileNameWithoutExtension);
                        if (num2 >= 0 & num2 < this.SquadronStoresDataTable.Length)
                        {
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
