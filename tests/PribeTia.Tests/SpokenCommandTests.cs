using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PribeTia.VaWrapper;
using Xunit;

namespace PribeTia.Tests
{
    [Collection("plugin")]
    public class SpokenCommandTests
    {
        private readonly PluginFixture fx;
        public SpokenCommandTests(PluginFixture fixture) { fx = fixture; fx.SentKeys(); }

        [Fact]
        public void ProcessSpeech_SendsTheKeysOfEachGroupsCommand()
        {
            fx.Plugin.ProcessSpeech(fx.Speech("set wingman 120", "IcpComm"));
            Assert.Equal(new List<string> { "SimICPResetDED", "SimICPLIST", "SimICPEnter", "SimICPTILS", "SimICPALOW", "SimICPZERO", "SimICPEnter" }, fx.SentKeys());

            fx.Plugin.ProcessSpeech(fx.Speech("wingman attack my target", "RadioComm"));
            Assert.Equal(new List<string> { "WingmanDesignateTarget", "WingmanWeaponsFree" }, fx.SentKeys());

            fx.Plugin.ProcessOutput(fx.Speech("landing gear up", "SimComm"));
            Assert.Equal(new List<string> { "SimLandingGearUp" }, fx.SentKeys());

            fx.Plugin.ProcessSpeech(fx.Speech("phrase filter by wingman", "FilterPhraseComm"));
            Assert.Contains("JJ:  wingman attack my target", fx.Messages);
            Assert.Empty(fx.SentKeys());
        }

        [Fact]
        public void ProcessSpeech_WithNoCommandOrAnUnknownGroup_SendsNothing()
        {
            fx.Plugin.ProcessSpeech(fx.Speech("wingman do a barrel roll", "RadioComm"));
            fx.Plugin.ProcessSpeech(fx.Speech("landing gear up", "MusicComm"));

            Assert.Empty(fx.SentKeys());
            Assert.Contains("UI sound CommandFault", fx.Log);
        }

        [Fact]
        public void SimSearch_TakesOnlyTheTermsOfTheSmartTermsFile()
        {
            string profile = Path.Combine(fx.AppsDir, "profile");
            Directory.CreateDirectory(Path.Combine(profile, "Saved Games"));
            File.WriteAllText(Path.Combine(profile, "Saved Games", "DraroNo\\BMSManualFinder\\Files\\smartTerms.csv"), "landing gear, hud\nflaps\n");
            Environment.SetEnvironmentVariable("USERPROFILE", profile);

            fx.Plugin.ProcessSpeech(fx.Speech("search document for landing gear", "SimSearch"));
            fx.Plugin.ProcessSpeech(fx.Speech("add search term flaps", "SimSearch"));
            fx.Plugin.ProcessSpeech(fx.Speech("search document for radar", "SimSearch"));

            Assert.Contains("JJ:Searching the BMS documents for: landing gear", fx.Messages);
            Assert.Contains("JJ:Search term added: flaps", fx.Messages);
            Assert.DoesNotContain("JJ:Searching the BMS documents for: radar", fx.Messages);
        }

        [Fact]
        public void EndOfInput_CancelsThePlugin()
        {
            string output = PluginFixture.RunHost("2 break right\n");

            Assert.Contains("JJ:  key WingmanBreakRight", output);
            Assert.Contains("FoxVox: action CancelCommands", output);
            Assert.Contains("[White] DraroNo Plugin operation terminated", output);
        }

        [Fact]
        public void CallsignChange_UpdatesTheRadioCommands()
        {
            string falconDir = Path.Combine(fx.AppsDir, "falcon");
            Directory.CreateDirectory(falconDir);
            File.Copy("/bin/sleep", Path.Combine(falconDir, "Falcon BMS"));
            using (var falcon = Process.Start(Path.Combine(falconDir, "Falcon BMS"), "60"))
            {
                string output = PluginFixture.RunHost("arco 1 request fuel\n", dir =>
                {
                    File.WriteAllText(Path.Combine(dir, "settings.cfg"), "FvUseCallSign=true\nFvAddAtcAgent=true\n");
                    Directory.CreateDirectory(Path.Combine(dir, "Saved Games", "DraroNo", "FoxVox"));
                    File.WriteAllText(Path.Combine(dir, "Saved Games", "DraroNo", "FoxVox", "FalconSharedMem.txt"),
                        "isFlying=true\nPlayerCallsign=Viper\nPlayerSlot=1\nTankerCallsign=Arco\nTankerNumber=1\n");
                }, "voice commands updated");
                falcon.Kill();

                Assert.Contains("  arco 1 request fuel  =>  RadioComm|request fuel", output);
                Assert.Contains("JJ:  key TankerRequestFuel", output);
            }
        }

        [Fact]
        public void ShowConfigAndLogMessage_ShowTheSettingsAndWriteTheLog()
        {
            fx.Plugin.ShowConfig();
            fx.Plugin.LogMessage("message from FoxVox");

            Assert.Contains("JJ:  FvUseCallSign = false", fx.Messages);
            Assert.Contains("message from FoxVox", fx.Log);
        }
    }
}
