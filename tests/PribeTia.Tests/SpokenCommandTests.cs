/*
 * Drives the plugin end to end through a shared fixture: each test feeds recognized phrases tagged
 * with a command group, then checks the key names sent, the messages shown and the log. Two tests
 * instead run a separate host process on a line of standard input and inspect its printed output.
 * Tests in the "plugin" collection share one fixture and do not run in parallel with each other,
 * so state such as sent keys and environment variables carries between them in sequence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PribeTia.VaWrapper;
using Xunit;

namespace PribeTia.Tests
{
    [Collection("plugin")]
    public class SpokenCommandTests
    {
        private readonly PluginFixture fx;
        /// <summary>
        /// The result of SentKeys is discarded here, clearing keys left by earlier tests, so each
        /// later call in a test returns only the keys sent since the previous call.
        /// </summary>
        public SpokenCommandTests(PluginFixture fixture) { fx = fixture; fx.SentKeys(); }

        [Fact]
        public void ProcessSpeech_SendsTheKeysOfEachGroupsCommand()
        {
            fx.Plugin.ProcessSpeech(fx.Speech("set wingman 120", "IcpComm"));
            // A single phrase can yield a whole sequence of keys, and they are checked in the
            // order sent.
            Assert.Equal(new List<string> { "SimICPResetDED", "SimICPLIST", "SimICPEnter", "SimICPTILS", "SimICPALOW", "SimICPZERO", "SimICPEnter" }, fx.SentKeys());

            fx.Plugin.ProcessSpeech(fx.Speech("wingman attack my target", "RadioComm"));
            Assert.Equal(new List<string> { "WingmanDesignateTarget", "WingmanWeaponsFree" }, fx.SentKeys());

            // This group goes through ProcessOutput rather than ProcessSpeech and still sends its
            // key.
            fx.Plugin.ProcessOutput(fx.Speech("landing gear up", "SimComm"));
            Assert.Equal(new List<string> { "SimLandingGearUp" }, fx.SentKeys());

            // The filter command lists matching phrases as messages and sends no key, which the
            // empty check below confirms.
            fx.Plugin.ProcessSpeech(fx.Speech("phrase filter by wingman", "FilterPhraseComm"));
            Assert.Contains("JJ:  wingman attack my target", fx.Messages);
            Assert.Empty(fx.SentKeys());
        }

        [Fact]
        public void ProcessSpeech_WithNoCommandOrAnUnknownGroup_SendsNothing()
        {
            // An unmatched phrase in a known group and a known phrase in an unknown group both
            // send nothing, and the log records the fault sound.
            fx.Plugin.ProcessSpeech(fx.Speech("wingman do a barrel roll", "RadioComm"));
            fx.Plugin.ProcessSpeech(fx.Speech("landing gear up", "MusicComm"));

            Assert.Empty(fx.SentKeys());
            Assert.Contains("UI sound CommandFault", fx.Log);
        }

        // the smart terms added and searched for reach BMS Manual Finder in one search; a term not in the file is not taken (issue 15)
        [Fact]
        public void SimSearch_HandsTheSmartTermsToBmsManualFinder()
        {
            // USERPROFILE is pointed at a folder under the fixture so the plugin reads the terms
            // file from there, and the finally block restores the variable for later tests.
            string savedGames = Path.Combine(fx.AppsDir, "profile", "Saved Games");
            Directory.CreateDirectory(savedGames);
            File.WriteAllText(Path.Combine(savedGames, "DraroNo\\BMSManualFinder\\Files\\smartTerms.csv"), "landing gear, hud\nflaps\nradar\n");
            string userProfile = Environment.GetEnvironmentVariable("USERPROFILE");
            Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(fx.AppsDir, "profile"));
            try
            {
                // This search runs before the finder program is copied in, so the plugin can only
                // log that it is missing.
                fx.Plugin.ProcessSpeech(fx.Speech("search document for flaps", "SimSearch"));
                Assert.Contains("BMS Manual Finder not found", fx.Log);

                // under both names: Mono looks for a program to start with its backslashes read as folder separators
                string finder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BMSManualFinder.exe");
                File.Copy(finder, Path.Combine(savedGames, "DraroNo\\BMSManualFinder\\BMSManualFinder.exe"));
                Directory.CreateDirectory(Path.Combine(savedGames, "DraroNo", "BMSManualFinder"));
                File.Copy(finder, Path.Combine(savedGames, "DraroNo", "BMSManualFinder", "BMSManualFinder.exe"));
                // The expected log lists the searched term first, then the added terms that appear
                // in the file, in the order they were added.
                foreach (string term in new[] { "flaps", "tacan", "radar" })
                    fx.Plugin.ProcessSpeech(fx.Speech("add search term " + term, "SimSearch"));
                fx.Plugin.ProcessSpeech(fx.Speech("search document for landing gear", "SimSearch"));

                string asked = Path.Combine(savedGames, "DraroNo\\BMSManualFinder\\BMSManualFinder.log");
                // The finder runs as a separate process, so this polls up to 100 times at 100 ms,
                // about 10 s in all, until its log has at least three lines.
                for (int i = 0; i < 100 && (!File.Exists(asked) || File.ReadAllLines(asked).Length < 3); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal(new[] { "landing gear", "flaps", "radar" }, File.ReadAllLines(asked));
            }
            finally
            {
                Environment.SetEnvironmentVariable("USERPROFILE", userProfile);
            }
        }

        [Fact]
        public void EndOfInput_CancelsThePlugin()
        {
            // The host is given one line of input, after which the input ends; the output must
            // show the key for that line, then the cancel action and the termination message.
            string output = PluginFixture.RunHost("2 break right\n");

            Assert.Contains("JJ:  key WingmanBreakRight", output);
            Assert.Contains("FoxVox: action CancelCommands", output);
            Assert.Contains("[White] DraroNo Plugin operation terminated", output);
        }

        // Falcon started after the plugin, its shared memory without a callsign until the player is in the cockpit: the updater,
        // which first looks 10 s after the start and then every 10 s, waits for both
        [Fact]
        public void CallsignChange_UpdatesTheRadioCommands()
        {
            string falconDir = Path.Combine(fx.AppsDir, "falcon");
            Directory.CreateDirectory(falconDir);
            // Copying /bin/sleep under the simulator's executable name gives a process with that
            // name that stays alive for the 60 seconds passed below.
            File.Copy("/bin/sleep", Path.Combine(falconDir, "Falcon BMS"));
            Process falcon = null;
            string output = PluginFixture.RunHost("arco 1 request fuel\n", dir =>
            {
                File.WriteAllText(Path.Combine(dir, "settings.cfg"), "FvUseCallSign=true\nFvAddAtcAgent=true\n");
                string shared = Path.Combine(dir, "Saved Games", "DraroNo", "FoxVox", "FalconSharedMem.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(shared));
                File.WriteAllText(shared, "isFlying=true\nPlayerCallsign=\n");
                // With the process starting at about 15 s and the callsign written at about 25 s,
                // the check at 10 s sees no process and the one at 20 s sees an empty callsign, so
                // only the check at 30 s finds both.
                Task.Run(() =>
                {
                    Thread.Sleep(15000);
                    falcon = Process.Start(Path.Combine(falconDir, "Falcon BMS"), "60");
                    Thread.Sleep(10000);
                    File.WriteAllText(shared, "isFlying=true\nPlayerCallsign=Viper\nPlayerSlot=1\nTankerCallsign=Arco\nTankerNumber=1\n");
                });
            }, "voice commands updated");
            // The process may still be null if the host returned before the delayed task started
            // it.
            falcon?.Kill();
            falcon?.Dispose();

            // After the update, the phrase prefixed with the tanker's callsign and number maps to
            // the "request fuel" command of the RadioComm group.
            Assert.Contains("  arco 1 request fuel  =>  RadioComm|request fuel", output);
            Assert.Contains("JJ:  key TankerRequestFuel", output);
        }

        [Fact]
        public void ShowConfigAndLogMessage_ShowTheSettingsAndWriteTheLog()
        {
            fx.Plugin.ShowConfig();
            fx.Plugin.LogMessage("message from FoxVox");

            // ShowConfig shows each setting as a message, and FvUseCallSign is false under the
            // fixture's settings.
            Assert.Contains("JJ:  FvUseCallSign = false", fx.Messages);
            Assert.Contains("message from FoxVox", fx.Log);
        }
    }
}
