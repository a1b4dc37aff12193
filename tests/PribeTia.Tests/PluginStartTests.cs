/*
 * Checks what registration leaves on the shared fixture, what a separate host reports when
 * registration lacks its commands file, and the table of phrases and commands the plugin gives
 * FoxVox.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraroNoBMS_VaPlugin.commands.sim;
using DraroNoBMS_VaPlugin.setup;
using Xunit;

namespace PribeTia.Tests
{
    [Collection("plugin")]
    public class PluginStartTests
    {
        private readonly PluginFixture fx;
        public PluginStartTests(PluginFixture fixture) { fx = fixture; }

        [Fact]
        public void RegisterFV_LoadsTheCommandTablesAndWritesTheLog()
        {
            // Registration ran in the fixture's constructor, so these messages were recorded
            // before any test.
            Assert.Contains("FV plugin registration complete", fx.Messages);
            Assert.Contains("JJ:No campaign save named (FvCampaignSave): no airbase commands", fx.Messages);
            Assert.True(Globals.IsPluginLoaded);
            var icp = (Dictionary<string, IcpCmd>)Globals.SessionState["IcpCommands"];
            Assert.Equal(new List<string> { "[0..999]" }, icp["set wingman"].PostPhrases);
            Assert.Contains("log started", fx.Log);
            Assert.Contains("Commands loaded from", fx.Log);
        }

        [Fact]
        public void RegisterFV_WithoutTheCommandsFile_ReportsFailedLoading()
        {
            // A fresh host is needed because the shared plugin is already registered; the commands
            // file is deleted after it has been copied.
            string output = PluginFixture.RunHost("", dir => File.Delete(Path.Combine(dir, "commands.txt")));

            Assert.DoesNotContain("registration complete", output);
            Assert.Contains("FoxVox: 0 voice commands", output);
            Assert.Contains("Failed loading FV", output);
        }

        [Fact]
        public void GetVoiceCommands_GivesEachPhraseItsGroupAndCommand()
        {
            var commands = fx.Plugin.GetVoiceCommands();

            // Keys are phrases in FoxVox form, with numbers compressed and alternatives expanded;
            // values are the group, a bar, and the command's phrase as written, or only the prefix
            // for ICP commands.
            Assert.Equal("IcpComm|set wingman", commands["set wingman #[0-999]"]);
            Assert.Equal("RadioComm|[wingman;2] break right", commands["2 break right"]);
            Assert.Equal("SimComm|[gear;landing gear] up", commands["landing gear up"]);
            Assert.Equal("SimSearch|search document for *", commands["search document for *"]);
            Assert.Equal("FilterPhraseComm|wingman and set", commands["phrase filter by wingman and set"]);
        }
    }
}
