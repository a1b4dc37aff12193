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

        private void bgwLoadUCDFile()
        {
            UnitTable unitTable = new UnitTable();
            UnitTable unitTable2 = unitTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_UCD.xml";
            bool ret = true;
            UnitDataEntries = unitTable2.LoadUCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadVCDFile()
        {
            VehicleTable vehicleTable = new VehicleTable();
            VehicleTable vehicleTable2 = vehicleTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_VCD.xml";
            bool ret = true;
            VehicleDataEntries = vehicleTable2.LoadVCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadWCDFile()
        {
            WeaponTable weaponTable = new WeaponTable();
            WeaponTable weaponTable2 = weaponTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_WCD.xml";
            bool ret = true;
            WeaponDataEntries = weaponTable2.LoadWCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadCTFile()
        {
            ClassTable classTable = new ClassTable();
            ClassTable classTable2 = classTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_CT.xml";
            bool ret = true;
            classTableEntries = classTable2.LoadCT(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadSSDFile()
        {
            SquadronStoresTable squadronStoresTable = new SquadronStoresTable
            {
                MinorPart = Conversions.ToInteger(MinorPart),
                Build = Build
            };
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_SSD.xml";
            bool ret = true;
            SquadronStoresDataTable = squadronStoresTable.LoadSSD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadFCDFile()
        {
            FeatureTable featureTable = new FeatureTable();
            FeatureTable featureTable2 = featureTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_FCD.xml";
            bool ret = true;
            FeatureDataEntries = featureTable2.LoadFCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadFEDFile()
        {
            FeatureEntryDataTable featureEntryDataTable = new FeatureEntryDataTable();
            FeatureEntryDataTable featureEntryDataTable2 = featureEntryDataTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_FED.xml";
            bool ret = true;
            FeatureEntryDataTable = featureEntryDataTable2.LoadFED(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadOCDFile()
        {
            ObjectTable objectTable = new ObjectTable();
            ObjectTable objectTable2 = objectTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_OCD.xml";
            bool ret = true;
            ObjectDataEntries = objectTable2.LoadOCD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadPDXFile()
        {
            PtDataTable ptDataTable = new PtDataTable();
            PtDataTable ptDataTable2 = ptDataTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_PDX.xml";
            bool ret = true;
            PtDataEntriesExtended = ptDataTable2.LoadPDX(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadPHDFile()
        {
            PtHeaderDataTable ptHeaderDataTable = new PtHeaderDataTable();
            PtHeaderDataTable ptHeaderDataTable2 = ptHeaderDataTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_PHD.xml";
            bool ret = true;
            PtHeaderDataEntries = ptHeaderDataTable2.LoadPHD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadSWDFile()
        {
            SimWeaponTable simWeaponTable = new SimWeaponTable();
            SimWeaponTable simWeaponTable2 = simWeaponTable;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_SWD.xml";
            bool ret = true;
            SimWeaponDataEntries = simWeaponTable2.LoadSWD(defaultObjectdir, s, ref ret);
        }

        private void bgwLoadWLDFile()
        {
            WeaponListData weaponListData = new WeaponListData();
            WeaponListData weaponListData2 = weaponListData;
            string defaultObjectdir = DefaultObjectdir;
            string s = objectdir + "FALCON4_WLD.xml";
            bool ret = true;
            WeaponListDataTable = weaponListData2.LoadWLD(defaultObjectdir, s, ref ret);
        }

        private void ReadThr()
        {
            checked
            {
                string text = campaigndir + CampaignTable[0].TheaterName + ".thr";
                if (File.Exists(text))
                {
                    FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    byte[] array = new byte[(int)fileStream.Length + 1];
                    fileStream.Read(array, 0, (int)fileStream.Length);
                    fileStream.Close();
                    fileStream.Dispose();
                    int num = 0;
                    Map_Max_X = BitConverter.ToInt16(array, num);
                    num += 2;
                    Map_Max_Y = BitConverter.ToInt16(array, num);
                    num += 2;
                    Array.Resize(ref TheaterCells, Map_Max_X * Map_Max_Y);
                    Array.Copy(array, num, TheaterCells, 0, TheaterCells.Length);
                }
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

        private void LoadTheaterData()
        {
            try
            {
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
                if (blnNewTerrain)
                {
                    NewTerrainElvLoaded = true;
                    NewWaterHeightMap = true;
                    NewForestMap = true;
                }
            }
            else
            {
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
            TextureBinLoaded = ReadTextBin(terraindir);
            if (!TextureBinLoaded)
            {
                MessageBox.Show("Texture.bin not loaded!", "Caution", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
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
