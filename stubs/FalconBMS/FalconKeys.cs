// Stand-in for Falcon BMS's key input (the key callbacks the plugin sends the running sim), which can't be had here.
// Each key callback is recorded, one a line, in FalconKeys.txt in the plugin's AppsDir, and shown in the host's log.
using System.IO;
using DraroNoBMS_VaPlugin.setup;

namespace DraroNoBMS_VaPlugin.sharedMem
{
    public static class FalconKeys
    {
        public static string FilePath => Path.Combine(Globals.vaProxy.AppsDir, "FalconKeys.txt");

        public static void Send(string callback)
        {
            File.AppendAllText(FilePath, callback + "\n");
            Globals.vaProxy.WriteToLog("  key " + callback, "green");
        }
    }
}
