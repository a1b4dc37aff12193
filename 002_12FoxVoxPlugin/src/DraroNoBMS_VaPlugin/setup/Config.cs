using System.Diagnostics;

namespace DraroNoBMS_VaPlugin.setup
{
    public static class Config
    {
        // hands every setting of the settings file to the host's variables
        public static void SetAllVars()
        {
            foreach (var setting in ConfigFile.ReadAll())
            {
                if (bool.TryParse(setting.Value, out bool isOn))
                    Globals.vaProxy.SetBoolean(setting.Key, isOn);
                else
                    Globals.vaProxy.SetText(setting.Key, setting.Value);
            }
        }

        // warns when the profile is older than the plugin needs
        public static void InitProfile()
        {
            decimal profileVersion = Globals.vaProxy.GetDecimal(">DraroNoBmsProfileVersion");
            if (profileVersion < Globals.RequiredProfileVersion)
            {
                Globals.vaProxy.WriteToLog($"Profile version {profileVersion} is older than the required {Globals.RequiredProfileVersion}", "orange");
            }
        }

        public static bool IsProcessRunning(string name)
        {
            return Process.GetProcessesByName(name).Length > 0;
        }
    }
}
