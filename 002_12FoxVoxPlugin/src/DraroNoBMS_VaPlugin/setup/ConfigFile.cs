/*
 * Reads settings.cfg fresh on each call into a dictionary that ignores key case; a missing file
 * gives an empty one, and IsTrue holds only for the value "true" in any case.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DraroNoBMS_VaPlugin.setup
{
    // The plugin's settings: "name=value" lines of settings.cfg, beside the plugin's DLL.
    public static class ConfigFile
    {
        public static string FilePath => Path.Combine(Resource.PluginDir, "settings.cfg");

        public static Dictionary<string, string> ReadAll()
        {
            var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(FilePath)) return settings;

            foreach (var line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || eq < 0) continue;
                // Split at the first '=', so values may contain '='; a later line with the same
                // key wins.
                settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return settings;
        }

        public static bool IsTrue(string name)
        {
            return ReadAll().TryGetValue(name, out var value) &&
                   value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
