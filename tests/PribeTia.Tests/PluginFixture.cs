/*
 * Gives the tests one registered plugin with its AppsDir in a fresh temp folder, records the
 * messages, updates and actions it reports, and undoes the registry change on disposal. SentKeys
 * and Log read the files the plugin writes under AppsDir. RunHost instead starts the host program
 * under mono in a folder of its own, with that folder as its profile, for tests that need a fresh
 * registration or an end of input.
 */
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
    public class PluginFixture : IDisposable
    {
        const string AppsDirKey = @"HKEY_CURRENT_USER\SOFTWARE\DraroNo\DraroNo FV BMS F16";
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the existing value
        /// before the constructor overwrites it; Dispose puts it back or, if there was none,
        /// deletes it.
        /// </summary>
        private readonly object previousAppsDir = Registry.GetValue(AppsDirKey, "AppsDir", null);
        public readonly DraroNoFvPlugin Plugin = new DraroNoFvPlugin();
        public readonly List<string> Messages = new List<string>();
        public readonly List<IDictionary<string, string>> Updates = new List<IDictionary<string, string>>();
        public readonly List<int> Actions = new List<int>();
        public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
        public readonly string AppsDir = Path.Combine(Path.GetTempPath(), "fvtest-" + Guid.NewGuid().ToString("N"));

        public string LogDir => Path.Combine(AppsDir, "DraroNo", "FoxVox");
        /// <summary>
        /// The log is read again on each access and is shared by every test in the collection, so
        /// it also holds earlier tests' lines.
        /// </summary>
        public string Log => File.ReadAllText(Path.Combine(LogDir, "DraroNoFV.log"));

        public PluginFixture()
        {
            // This is set before RegisterFV so the plugin finds its folder in the temp directory.
            Registry.SetValue(AppsDirKey, "AppsDir", AppsDir);
            // The query callback answers true to everything, and the two- and three-argument
            // callbacks are ignored.
            Plugin.RegisterFV((m, c) => { lock (Messages) Messages.Add(m); }, u => Updates.Add(u), (a, b) => { }, (a, b, c) => { },
                q => true, a => Actions.Add(a), new Dictionary<string, string> { { "Profile", "ProfileVersion 1.0" } }, Cancel.Token);
        }

        public void Dispose()
        {
            Cancel.Cancel();
            if (previousAppsDir != null) Registry.SetValue(AppsDirKey, "AppsDir", previousAppsDir);
            else Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DraroNo\DraroNo FV BMS F16", true)?.DeleteValue("AppsDir", false);
            if (Directory.Exists(AppsDir)) Directory.Delete(AppsDir, true);
        }

        // the keys sent to Falcon BMS since the last call
        public List<string> SentKeys()
        {
            string file = Path.Combine(LogDir, "FalconKeys.txt");
            if (!File.Exists(file)) return new List<string>();
            var keys = new List<string>(File.ReadAllLines(file));
            // Deleting the file after reading it is what makes the next call return only the keys
            // sent since; a missing file means none were sent.
            File.Delete(file);
            return keys;
        }

        public Dictionary<string, string> Speech(string phrase, string group)
        {
            // All four entries hold the same phrase, as if recognition had matched it exactly.
            return new Dictionary<string, string> { { "Sp_Phrase", phrase }, { "Sp_Match", phrase }, { "Sp_Group", group }, { "Sp_Command", phrase } };
        }

        // runs the FoxVox stand-in on a copy of the plugin in a folder of its own, with what a test put there; gives the host's
        // output, then the plugin's log, and deletes the folder
        public static string RunHost(string input, Action<string> prepare = null, string waitFor = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "fvhost-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // File.Copy throws if the build output lacks any of these files; prepare runs
            // afterwards so it can delete or overwrite a copy.
            foreach (var f in new[] { "PribeTia.dll", "Microsoft.VisualBasic.dll", "FoxVoxHost.exe", "commands.txt", "settings.cfg" })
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
                var output = new System.Text.StringBuilder();
                host.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                // Standard error is read and discarded so the host cannot stall on a full pipe.
                host.ErrorDataReceived += (s, e) => { };
                host.BeginOutputReadLine();
                host.BeginErrorReadLine();
                // Polls every 100 ms, up to 600 times (60 s), until waitFor appears; with no
                // waitFor the input is written at once.
                for (int i = 0; waitFor != null && i < 600 && !output.ToString().Contains(waitFor); i++)
                    Thread.Sleep(100);
                host.StandardInput.Write(input);
                // Closing standard input is how the host sees the end of its input.
                host.StandardInput.Close();
                host.WaitForExit();
                host.WaitForExit(1000);
                // The host's profile is dir, so the plugin's log is found under dir/Saved Games.
                string log = Path.Combine(dir, "Saved Games", "DraroNo", "FoxVox", "DraroNoFV.log");
                lock (output) output.Append(File.Exists(log) ? File.ReadAllText(log) : "");
                Directory.Delete(dir, true);
                lock (output) return output.ToString();
            }
        }
    }

    /// <summary>
    /// The name must match the "plugin" collection attribute on the test classes for them to share
    /// the fixture.
    /// </summary>
    [CollectionDefinition("plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture> { }
}
