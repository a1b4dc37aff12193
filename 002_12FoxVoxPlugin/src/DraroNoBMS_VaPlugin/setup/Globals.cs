/*
 * Holds the plugin's process-wide state as static fields: the host proxy that logging goes
 * through, the session's command tables, version and key strings, load flags, a cancellation token
 * and the latest callsigns.
 */
using System.Collections.Generic;
using System.Threading;
using DraroNoBMS_VaPlugin.sharedMem;

namespace DraroNoBMS_VaPlugin.setup
{
    public static class Globals
    {
        /// <summary>
        /// This is null until it is set, and Debug.Print and DraroNoLogger.LogFile check it for
        /// null before using it.
        /// </summary>
        public static PribeTia.vaProxy vaProxy;

        // the plugin's session: command tables by name ("IcpCommands", "CommCommands", "SimCommands", "PhraseFilters", "allAirportsList")
        public static Dictionary<string, dynamic> SessionState = new Dictionary<string, dynamic>();

        public static decimal RequiredProfileVersion;
        public static string PluginName;
        public static string LicenseRegKey;
        public static string PluginVersion;
        public static string BmsVersion;

        public static bool isFoxVox;
        public static bool IsPluginLoaded;
        public static bool IsFvUpdateCommandRunning;

        public static CancellationToken CancellationToken;
        public static CallSignInfo CallSigns = new CallSignInfo();
    }
}
