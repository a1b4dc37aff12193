/*
 * Loads the campaign's static data and the theater setup. Each LoadXxxFile method creates one
 * table reader and stores what it parses from an XML file in objectdir, with DefaultObjectdir
 * passed alongside. LoadTheaterData runs the theater setup in a fixed order: squadron textures,
 * config and string files, the database, the .thr map grid, terrain, Texture.bin and ppt.ini. It
 * then pushes the origin and map extents into objC and fills camo. ReadThr needs CampaignTable[0]
 * to be loaded, because it builds its file name from TheaterName, and it sets the CampW and CampH
 * that LoadTheaterData passes on.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BMSUtils;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LoadIxleViks
{
    public partial class MyCamp
    {

        /// <summary>
        /// Each loader below follows the same pattern: create the reader, set ret to true and pass
        /// it by reference, then assign the returned entries to the matching field.
        /// </summary>
        private void LoadUCDFile()
        {
            UnitTable unitTable = new UnitTable();
            bool ret = true;
            UnitDataEntries = unitTable.LoadUCD(DefaultObjectdir, objectdir + "FALCON4_UCD.xml", ref ret);
        }

        private void LoadVCDFile()
        {
            VehicleTable vehicleTable = new VehicleTable();
            bool ret = true;
            VehicleDataEntries = vehicleTable.LoadVCD(DefaultObjectdir, objectdir + "FALCON4_VCD.xml", ref ret);
        }

        private void LoadWCDFile()
        {
            WeaponTable weaponTable = new WeaponTable();
            bool ret = true;
            WeaponDataEntries = weaponTable.LoadWCD(DefaultObjectdir, objectdir + "FALCON4_WCD.xml", ref ret);
        }

        private void LoadCTFile()
        {
            ClassTable classTable = new ClassTable();
            bool ret = true;
            classTableEntries = classTable.LoadCT(DefaultObjectdir, objectdir + "FALCON4_CT.xml", ref ret);
        }

        private void LoadSSDFile()
        {
            // The squadron stores reader gets MinorPart, converted to an integer, and Build before
            // LoadSSD runs; no other reader in this file is given settings before loading.
            SquadronStoresTable squadronStoresTable = new SquadronStoresTable
            {
                MinorPart = Conversions.ToInteger(MinorPart),
                Build = Build
            };
            bool ret = true;
            SquadronStoresDataTable = squadronStoresTable.LoadSSD(DefaultObjectdir, objectdir + "FALCON4_SSD.xml", ref ret);
        }

        private void LoadFCDFile()
        {
            FeatureTable featureTable = new FeatureTable();
            bool ret = true;
            FeatureDataEntries = featureTable.LoadFCD(DefaultObjectdir, objectdir + "FALCON4_FCD.xml", ref ret);
        }

        private void LoadFEDFile()
        {
            FeatureEntryDataTable featureEntryDataTable = new FeatureEntryDataTable();
            bool ret = true;
            FeatureEntryDataTable = featureEntryDataTable.LoadFED(DefaultObjectdir, objectdir + "FALCON4_FED.xml", ref ret);
        }

        private void LoadOCDFile()
        {
            ObjectTable objectTable = new ObjectTable();
            bool ret = true;
            ObjectDataEntries = objectTable.LoadOCD(DefaultObjectdir, objectdir + "FALCON4_OCD.xml", ref ret);
        }

        private void LoadPDXFile()
        {
            PtDataTable ptDataTable = new PtDataTable();
            bool ret = true;
            PtDataEntriesExtended = ptDataTable.LoadPDX(DefaultObjectdir, objectdir + "FALCON4_PDX.xml", ref ret);
        }

        private void LoadPHDFile()
        {
            PtHeaderDataTable ptHeaderDataTable = new PtHeaderDataTable();
            bool ret = true;
            PtHeaderDataEntries = ptHeaderDataTable.LoadPHD(DefaultObjectdir, objectdir + "FALCON4_PHD.xml", ref ret);
        }

        private void LoadSWDFile()
        {
            SimWeaponTable simWeaponTable = new SimWeaponTable();
            bool ret = true;
            SimWeaponDataEntries = simWeaponTable.LoadSWD(DefaultObjectdir, objectdir + "FALCON4_SWD.xml", ref ret);
        }

        private void LoadWLDFile()
        {
            WeaponListData weaponListData = new WeaponListData();
            bool ret = true;
            WeaponListDataTable = weaponListData.LoadWLD(DefaultObjectdir, objectdir + "FALCON4_WLD.xml", ref ret);
        }

        private void ReadThr()
        {
            // checked makes integer overflow in the size and offset arithmetic throw
            // OverflowException instead of wrapping.
            checked
            {
                string text = campaigndir + CampaignTable[0].TheaterName + ".thr";
                if (File.Exists(text))
                {
                    FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    // The buffer is one byte longer than the file, but only Length bytes are read
                    // into it.
                    byte[] array = new byte[(int)fileStream.Length + 1];
                    fileStream.Read(array, 0, (int)fileStream.Length);
                    fileStream.Close();
                    fileStream.Dispose();
                    int num = 0;
                    // Layout: an Int16 width at offset 0, an Int16 height at offset 2, then one
                    // byte per cell from offset 4. A 1024 by 1024 theater copies 1,048,576 cell
                    // bytes into TheaterCells.
                    Map_Max_X = BitConverter.ToInt16(array, num);
                    num += 2;
                    Map_Max_Y = BitConverter.ToInt16(array, num);
                    num += 2;
                    Array.Resize(ref TheaterCells, Map_Max_X * Map_Max_Y);
                    Array.Copy(array, num, TheaterCells, 0, TheaterCells.Length);
                }
                // This runs even when the .thr file is missing, and then uses whatever Map_Max_X
                // already holds. A width of 2048 gets twice the 1024 extent (6717399 against
                // 3358699.5), and any other width falls back to the 1024 extent.
                if (Map_Max_X == 1024)
                {
                    CampW = 3358699.5;
                    CampH = 3358699.5;
                }
                else if (Map_Max_X == 2048)
                {
                    CampW = 6717399;
                    CampH = 6717399;
                }
                else
                {
                    CampW = 3358699.5;
                    CampH = 3358699.5;
                }
                objC.CampW = CampW;
                objC.CampH = CampH;
            }
        }

        /// <summary>
        /// LoadDatabase runs before ReadThr, and ReadThr runs before the objC copy at the end, so
        /// that copy sees the current CampW and CampH.
        /// </summary>
        private void LoadTheaterData()
        {
            try
            {
                // Squadron textures are skipped when IsAF is set; a failure only shows a message
                // and loading goes on.
                if (!IsAF)
                {
                    ReadSqTex();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load: CAMO");
            }
            ReadBmsCfg();
            ReadString();
            ReadObjString();
            ReadVehToPPT();
            LoadDatabase();
            ReadThr();
            if (!DisableTerrain)
            {
                terrainLoaded = CreateTerrainDB(terraindir);
                // When blnNewTerrain is set, the elevation, water height and forest map flags are
                // all raised together.
                if (blnNewTerrain)
                {
                    NewTerrainElvLoaded = true;
                    NewWaterHeightMap = true;
                    NewForestMap = true;
                }
            }
            else
            {
                // With terrain disabled, the terrain database's file list and map info are emptied
                // and terrainLoaded is forced false, so the warning below always shows; any error
                // here is swallowed.
                try
                {
                    terrainDB.TheaterDotLxFiles = null;
                    terrainDB.TheaterDotMap = default(BMSUtils.BMSUtils.Terrain.Structs.TheaterDotMapFileInfo);
                    terrainLoaded = false;
                }
                catch (Exception ex2)
                {
                }
            }
            if (!terrainLoaded)
            {
                MessageBox.Show("Terrain not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Texture.bin is read from terraindir whether or not the terrain loaded.
            TextureBinLoaded = ReadTextBin(terraindir);
            if (!TextureBinLoaded)
            {
                MessageBox.Show("Texture.bin not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // ppt.ini comes from the campaign directory, and its result is only stored in
            // blnPPTloaded; no warning is shown on failure.
            PPTFile = campaigndir + "ppt.ini";
            blnPPTloaded = ReadPPT(PPTFile);
            objC.FALCON_ORIGIN_LAT = FALCON_ORIGIN_LAT;
            objC.FALCON_ORIGIN_LONG = FALCON_ORIGIN_LONG;
            objC.CampW = CampW;
            objC.CampH = CampH;
            FillCamo();
        }
    }
}
