/*
 * Checks three phrase helpers against fixed examples: expanding bracketed alternatives into every
 * spoken variant, compressing numeric phrase patterns into a compact range notation, and a
 * string-keyed lookup that matches keys at the start or end of a phrase.
 */
using System.Collections.Generic;
using PribeTia.setup;
using PribeTia.VaWrapper;
using Xunit;

namespace PribeTia.Tests
{
    public class PhraseRuleTests
    {
        [Fact]
        public void ExpandCompressedPhrase_GivesEveryVariant()
        {
            // The expected order shows that the leftmost bracket varies slowest, so "set" with
            // each number comes before "change" with each number.
            Assert.Equal(new List<string> { "set radio one", "set radio two", "change radio one", "change radio two" },
                VoiceAttackPhraseExpander.ExpandCompressedPhrase("[set;change] radio [one;two]"));
            // An empty alternative after the semicolon drops that word, and the result is "break"
            // with no leading space.
            Assert.Equal(new List<string> { "wingman break", "break" },
                VoiceAttackPhraseExpander.ExpandCompressedPhrase("[wingman;] break"));
            // A semicolon outside brackets splits whole phrases rather than single words.
            Assert.Equal(new List<string> { "gear up", "flaps up" },
                VoiceAttackPhraseExpander.ExpandCompressedPhrase("gear up;flaps up"));
        }

        /// <summary>
        /// In the expected values, a range "a..b" becomes "a-b", semicolon lists become comma
        /// lists, adjacent brackets are joined by "|", words outside number brackets follow a "|"
        /// with their alternatives comma-joined, and an empty phrase stays empty.
        /// </summary>
        [Theory]
        [InlineData("[0..999]", "#[0-999]")]
        [InlineData("[1;2;3]", "#[1,2,3]")]
        [InlineData("[1..9][point][0..9]", "#[1-9|.|0-9]")]
        [InlineData("[1..126] [x;y]", "#[1-126]|x,y")]
        [InlineData("", "")]
        public void CompressPhrase_TurnsNumberPhrasesIntoFoxVoxNumbers(string phrase, string compressed)
        {
            Assert.Equal(compressed, CmdParams.CompressPhrase(phrase));
        }

        [Fact]
        public void PrefixLookup_FindsTheKeysThatBeginOrEndAPhrase()
        {
            var lookup = new PrefixLookup<int>();
            lookup.Add("set", 1);
            lookup.Add("set wingman", 2);
            lookup.Add("request fuel", 3);

            // Only whole keys that open the phrase match, so both "set" and "set wingman" are
            // found, shortest first, while reversed word order finds none.
            Assert.Equal(new List<string> { "set", "set wingman" }, lookup.GetKeysWithPrefixOf("set wingman 120"));
            Assert.Empty(lookup.GetKeysWithPrefixOf("wingman set"));
            // Suffix matching ignores case, since "Request Fuel" still finds the key "request
            // fuel".
            Assert.Equal(new List<string> { "request fuel" }, lookup.GetKeysWithSuffixOf("arco 1 Request Fuel"));
            // This works the other way round: it returns the entries whose key begins with the
            // given text, even when that text is a partial word.
            Assert.Equal(new[] { new KeyValuePair<string, int>("set wingman", 2) }, lookup.GetValuesWithPrefix("set w"));
            Assert.Empty(lookup.GetValuesWithPrefix("wingman"));
        }
    }
}
