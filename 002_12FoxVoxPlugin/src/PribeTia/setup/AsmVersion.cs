using System.Diagnostics;
using System.Reflection;

namespace PribeTia.setup
{
    public static class AsmVersion
    {
        public static string GetVersionLong()
        {
            Assembly assembly = typeof(DraroNoFvPlugin).Assembly;
            AssemblyName name = assembly.GetName();
            var fileVersion = FileVersionInfo.GetVersionInfo(typeof(DraroNoBMS_VaPlugin.VoiceAttackPlugin).Assembly.Location).FileVersion;
            return $"{name.Version}";
        }
        
        public static string GetVersionShort()
        {
            Assembly assembly = typeof(DraroNoFvPlugin).Assembly;
            AssemblyName name = assembly.GetName();

            var version = name.Version;
            var myVersionShort = $"{version.Major}.{version.Minor}.{version.Build}";
            
            return myVersionShort;
        }
    }
}
