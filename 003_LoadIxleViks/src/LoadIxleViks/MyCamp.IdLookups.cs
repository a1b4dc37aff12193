/*
 * Turns raw campaign sections (objective deltas, units and teams) into this class's typed tables,
 * and finds items in those tables by index. Each reader parses its bytes with the matching file
 * class and stores the arrays it gets. It then sets every count field from its array's length, so
 * tables and counts change together. The lookup methods search those same tables, so they give
 * current results only after the readers have run.
 */
using System;
using BMSUtils;
using static BMSUtils.F4Structs;

namespace LoadIxleViks
{
    public partial class MyCamp
    {
        private void ReadObdFile(byte[] contents, int version, int count)
        {
            // Only the parsed deltas array is kept, and ObdNr is taken from its length, so the
            // count cannot disagree with the table.
            ObjectiveDeltaTable = new ObdFile(contents, version).deltas;
            ObdNr = ObjectiveDeltaTable.Length;
        }

        private void ReadUniFile(Falcon4EntityClassType[] classTable, int version, byte[] contents, bool groupFound)
        {
            // One parse of the unit section gives all seven typed tables. Each count field below
            // is then refreshed from its own table's length, so after this call UnitNR, FlightNR
            // and the rest match their arrays exactly.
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
                // Extensions are compared ordinally without regard to case, so "ABC" matches
                // "abc". The first matching entry wins.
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

        private Objective ObjectiveCopy(int i)
        {
            // i is not range-checked here, so callers must pass a valid ObjectiveTable index.
            return ObjectiveTable[i].Copy();
        }
    }
}
