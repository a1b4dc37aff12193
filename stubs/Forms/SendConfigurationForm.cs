// Stand-in for the plugin's WPF configuration window, which does not run here and is not rebuilt:
// it lists the settings the window would show in the host's log.
using DraroNoBMS_VaPlugin.setup;

namespace DraroNoBMS_VaPlugin.Forms.WPF.Helper
{
    public static class SendConfigurationForm
    {
        public static void Create()
        {
            Globals.vaProxy.WriteToLog("Configuration (the WPF window is a stand-in here): " + ConfigFile.FilePath, "blue");
            foreach (var setting in ConfigFile.ReadAll())
                Globals.vaProxy.WriteToLog($"  {setting.Key} = {setting.Value}", "blue");
        }
    }
}
