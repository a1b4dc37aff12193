using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using PribeTia;
using Xunit;

namespace PribeTia.Tests
{
    // The plugin registered once, as FoxVox registers it, with its AppsDir (the registry value vaProxy reads) in a temp folder.
    public class PluginFixture
    {
        public readonly DraroNoFvPlugin Plugin = new DraroNoFvPlugin();
        public readonly List<string> Messages = new List<string>();
        public readonly List<IDictionary<string, string>> Updates = new List<IDictionary<string, string>>();
        public readonly List<int> Actions = new List<int>();
        public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        public readonly string AppsDir = Path.Combine(Path.GetTempPath(), "fvtest-" + Guid.NewGuid().ToString("N"));

        public string LogDir => Path.Combine(AppsDir, "DraroNo", "FoxVox");
        public string Log => File.ReadAllText(Path.Combine(LogDir, "DraroNoFV.log"));

        public PluginFixture()
        {
            Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\DraroNo\DraroNo FV BMS F16", "AppsDir", AppsDir);
            Plugin.RegisterFV((m, c) => { lock (Messages) Messages.Add(m); }, u => Updates.Add(u), (a, b) => { }, (a, b, c) => { },
                q => true, a => Actions.Add(a), new Dictionary<string, string> { { "Profile", "ProfileVersion 1.0" } }, Cancel.Token);
        }

        // runs the FoxVox stand-in on a copy of the plugin in a folder of its own, with what a test put there
        public static string RunHost(string input, Action<string> prepare = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "fvhost-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var f in new[] { "PribeTia.dll", "FoxVoxHost.exe", "commands.txt", "settings.cfg" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(dir, f));
            prepare?.Invoke(dir);

            var start = new ProcessStartInfo("mono", "FoxVoxHost.exe")
            {
                WorkingDirectory = dir, UseShellExecute = false,
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.EnvironmentVariables["HOME"] = dir;           // a registry of its own: AppsDir from USERPROFILE
            start.EnvironmentVariables["USERPROFILE"] = dir;
            using (var host = Process.Start(start))
            {
                host.StandardInput.Write(input);
                host.StandardInput.Close();
                host.ErrorDataReceived += (s, e) => { };
                host.BeginErrorReadLine();
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output;
            }
        }
    }

    [CollectionDefinition("plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture> { }
}
