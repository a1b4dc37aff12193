// Stand-in for Falcon BMS's shared memory (the flight data the running sim publishes), which can't be had here.
// It reads "name=value" lines from FalconSharedMem.txt in the plugin's AppsDir, a file a run writes:
// isFlying=true, PlayerCallsign=viper, PlayerSlot=1, TankerCallsign=arco, TankerNumber=1, AwacsCallsign=chalice, AwacsNumber=1
using System;
using System.Collections.Generic;
using System.IO;
using DraroNoBMS_VaPlugin.setup;

namespace DraroNoBMS_VaPlugin.sharedMem
{
    public static class SharedMem
    {
        public static string FilePath => Path.Combine(Globals.vaProxy.AppsDir, "FalconSharedMem.txt");

        private static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(FilePath)) return values;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        public static bool GetStatus(string name)
        {
            return Read().TryGetValue(name, out var value) && bool.TryParse(value, out bool status) && status;
        }

        public static CallSignInfo GetReadings(string name)
        {
            var v = Read();
            string Text(string key) => v.TryGetValue(key, out var s) ? s.ToLowerInvariant() : "";
            int Number(string key) => int.TryParse(Text(key), out int n) ? n : 0;

            return new CallSignInfo
            {
                PlayerCallsign = Text("PlayerCallsign"), PlayerSlot = Number("PlayerSlot"),
                TankerCallsign = Text("TankerCallsign"), TankerNumber = Number("TankerNumber"),
                AwacsCallsign = Text("AwacsCallsign"), AwacsNumber = Number("AwacsNumber")
            };
        }
    }
}
