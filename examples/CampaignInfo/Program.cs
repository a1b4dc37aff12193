// Example: opens a Falcon BMS campaign save with the campaign reader IxleVik.SolbeRio.MyCamp and prints what it holds.
// Usage: mono CampaignInfo.exe <save.cam> [Falcon BMS version, default 4.38]
// The Falcon BMS folder comes from the registry value the reader reads (HKLM\SOFTWARE\WOW6432Node\Benchmark Sims\Falcon BMS <version>, baseDir).
using System;
using System.Linq;
using DraroNoBMS_VaPlugin.setup;
using IxleVik.SolbeRio;

namespace CampaignInfo
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 when no save path is given and 0 after printing. A version string without a
        /// dot throws out of Main at the parse below.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: CampaignInfo <save.cam> [Falcon BMS version]");
                return 1;
            }
            Globals.BmsVersion = args.Length > 1 ? args[1] : "4.38";
            // The reader is given only the part after the first dot: "4.38" splits into {"4",
            // "38"} and passes 38, while "4" throws IndexOutOfRangeException.
            var camp = new MyCamp(args[0], int.Parse(Globals.BmsVersion.Split('.')[1]));

            Console.WriteLine($"Theater: {camp.CurTheater}, {camp.L.GetDay(camp.CampaignTable[0].CurrentTime)} {camp.L.GetHour(camp.CampaignTable[0].CurrentTime)}:{camp.L.GetMin(camp.CampaignTable[0].CurrentTime)}");

            Console.WriteLine("Teams:");
            foreach (var team in camp.TeamTable.Where(t => t != null))
                Console.WriteLine($"  {team.who} {team.name}");

            Console.WriteLine("Airbases:");
            foreach (var airbase in camp.GetAirbases())
                Console.WriteLine($"  {camp.GetAirbaseName(airbase)} ({camp.GetOwner(airbase.owner)})");

            Console.WriteLine("Flights:");
            // GetFlightComm and GetNrOfAc take the flight's index in FlightTable, not its campId.
            for (int i = 0; i < camp.FlightTable.Length; i++)
            {
                string uhf = "", vhf = "";
                // uhf and vhf start empty because a ref argument must be assigned before the call.
                camp.GetFlightComm(i, ref uhf, ref vhf);
                var flight = camp.FlightTable[i];
                Console.WriteLine($"  {flight.campId}: {camp.GetMissionName(flight.mission)}, {camp.GetNrOfAc(i)} aircraft, {camp.GetOwner(flight.owner)}, UHF {uhf}, VHF {vhf}");
            }

            Console.WriteLine("Air defence:");
            // AirDefList is indexed by team number, and a team whose PPT array is null prints no
            // sites.
            for (int team = 0; team < camp.AirDefList.Length; team++)
                foreach (var site in camp.AirDefList[team].PPT ?? new MyCamp.PPTs[0])
                    Console.WriteLine($"  {camp.GetOwner(team)}: {site.Name} (camp id {site.CampId}, {site.Code}, range {site.FalconRNG})");
            return 0;
        }
    }
}
