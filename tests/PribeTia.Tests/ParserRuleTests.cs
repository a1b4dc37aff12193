/*
 * Checks how spoken text is matched to commands: VaPhraseParser splits a phrase into the words
 * chosen for each bracket and reads ICP numbers and choices, PhraseHelper cleans raw speech, and
 * CommandGenFvToVa picks the command for a speech dictionary. The tests share PluginFixture's
 * plugin, log and settings file, so any edit to that file is undone before the test ends.
 */
using System.Collections.Generic;
using System.IO;
using DraroNoBMS_VaPlugin.commands.sim;
using DraroNoBMS_VaPlugin.setup;
using PribeTia.VaWrapper;
using Xunit;

namespace PribeTia.Tests
{
    /// <summary>
    /// Puts the class in the "plugin" collection, so it shares the one PluginFixture and its tests
    /// never run alongside the other classes that use it.
    /// </summary>
    [Collection("plugin")]
    public class ParserRuleTests
    {
        private readonly PluginFixture fx;
        public ParserRuleTests(PluginFixture fixture) { fx = fixture; }

        private static IcpCmd Icp(string prefix, params string[] posts)
        {
            // posts[0] must exist, so at least one post phrase is required; prefix fills both
            // VaPrefix and PrePhrase.
            return new IcpCmd { VaPrefix = prefix, PrePhrase = prefix, PostPhrases = new List<string>(posts), VaPhrase = prefix + " " + posts[0] };
        }

        [Fact]
        public void Parse_TakesAlternativesOptionalAndFixedWords()
        {
            Assert.Equal(new List<string> { "2", "attack", "my target" },
                VaPhraseParser.Parse("[wingman;2] [engage;attack] my target", "2 attack my target").Segments);
            // An unspoken empty alternative gives an empty segment, while an unspoken single-word
            // optional gives "Not set".
            Assert.Equal(new List<string> { "", "request fuel" }, VaPhraseParser.Parse("[please;] request fuel", "request fuel").Segments);
            Assert.Equal(new List<string> { "wing", "lead" }, VaPhraseParser.Parse("[wing] lead", "wing lead").Segments);
            Assert.Equal(new List<string> { "Not set", "lead" }, VaPhraseParser.Parse("[wing] lead", "lead").Segments);
        }

        [Fact]
        public void ParseIcp_ReadsNumbersInRangeAndTheirChoices()
        {
            Assert.Equal(new List<string> { "set wingman", "120" }, VaPhraseParser.ParseIcp(Icp("set wingman", "[0..999]"), "set wingman 120").Segments);
            // Leading zeros collapse, so "00" gives "0".
            Assert.Equal(new List<string> { "set wingman", "0" }, VaPhraseParser.ParseIcp(Icp("set wingman", "[0..999]"), "set wingman 00").Segments);
            // With a top of 99, "500" gives "50": the third digit is not kept.
            Assert.Equal(new List<string> { "set steerpoint", "50" }, VaPhraseParser.ParseIcp(Icp("set steerpoint", "[1..99]"), "set steerpoint 500").Segments);
            Assert.Equal(new List<string> { "set chaff", "12" }, VaPhraseParser.ParseIcp(Icp("set chaff", "[1;2;12]"), "set chaff 12").Segments);
            Assert.Equal(new List<string> { "set tacan", "12", "x" }, VaPhraseParser.ParseIcp(Icp("set tacan", "[1..126] [x;y]"), "set tacan 12 x").Segments);
            Assert.Equal(new List<string> { "set wingman", "Not set" }, VaPhraseParser.ParseIcp(Icp("set wingman", "[0..999]"), "set wingman").Segments);
        }

        [Fact]
        public void ParseIcp_WildcardKeepsTheRestOfThePhrase()
        {
            var result = VaPhraseParser.ParseIcp(Icp("play song", "*"), "play song danger zone");

            // A wildcard gives no segments; the prefix and the rest of the phrase come back
            // separately.
            Assert.Empty(result.Segments);
            Assert.Equal("play song", result.WildcardKey);
            Assert.Equal("danger zone", result.AfterWildcard);
        }

        [Fact]
        public void ParseIcp_WithAWrongPrefixOrRange_GivesNothingAndTheErrorSound()
        {
            var wrongPrefix = Icp("set wingman", "[0..999]");
            wrongPrefix.PrePhrase = "set bingo";

            Assert.Empty(VaPhraseParser.ParseIcp(wrongPrefix, "set wingman 120").Segments);
            Assert.Empty(VaPhraseParser.ParseIcp(Icp("set wingman", "[a..z]"), "set wingman 120").Segments);
            // fx.Log holds the whole shared log, so this only shows that the error sound was
            // logged, not which call logged it.
            Assert.Contains("UI sound Error", fx.Log);
        }

        [Theory]
        [InlineData("but the set wingman one two zero", "set wingman 120")]
        [InlineData("it's two", "its 2")]
        [InlineData("  ", "")]
        public void CleanPhrase_DropsFillerWordsAndMergesDigits(string spoken, string clean)
        {
            // Filler words are dropped, spoken digits are joined ("one two zero" to "120"), the
            // apostrophe is removed, and blank input gives an empty string.
            Assert.Equal(clean, PhraseHelper.CleanPhrase(spoken));
        }

        [Fact]
        public void CommandsParserForVa_MatchesExactPrefixAndAgentSuffix()
        {
            Assert.Equal((true, "2 break right", "RadioComm", "2 break right"),
                CommandGenFvToVa.CommandsParserForVa(fx.Speech("2 break right", "RadioComm"), true));

            Assert.True(CommandGenFvToVa.CommandsParserForVa(fx.Speech("set alow 500", "IcpComm"), true).Item1);
            // Matching an ICP phrase also stores its prefix as segment 0 of the global proxy's
            // command.
            Assert.Equal("set alow", Globals.vaProxy.Command.Segment(0));

            Assert.False(CommandGenFvToVa.CommandsParserForVa(fx.Speech("arco 1 request fuel", "RadioComm"), true).Item1);
            string settings = File.ReadAllText(ConfigFile.FilePath);
            try
            {
                // The agent setting is read from the file when the call runs, so this edit changes
                // the next result; the finally block restores the text for later tests.
                File.WriteAllText(ConfigFile.FilePath, settings.Replace("FvAddAtcAgent=false", "FvAddAtcAgent=true"));
                Assert.Equal((true, "request fuel", "RadioComm", "arco 1 request fuel"),
                    CommandGenFvToVa.CommandsParserForVa(fx.Speech("arco 1 request fuel", "RadioComm"), true));
            }
            finally
            {
                File.WriteAllText(ConfigFile.FilePath, settings);
            }

            // A Context entry with no speech keys comes back as the command, with an empty group
            // and phrase.
            Assert.Equal((true, "InitDynamic", "", ""),
                CommandGenFvToVa.CommandsParserForVa(new Dictionary<string, string> { { "Context", "InitDynamic" } }));
        }
    }
}
