/*
 * Reads the version of the assembly that holds DraroNoFvPlugin and returns it as text, either with
 * every component or shortened to three.
 */
using System.Reflection;

namespace PribeTia.setup
{
    public static class AsmVersion
    {
        public static string GetVersionLong()
        {
            Assembly assembly = typeof(DraroNoFvPlugin).Assembly;
            AssemblyName name = assembly.GetName();
            return $"{name.Version}";
        }
        
        public static string GetVersionShort()
        {
            Assembly assembly = typeof(DraroNoFvPlugin).Assembly;
            AssemblyName name = assembly.GetName();

            var version = name.Version;
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }
    }
}
