/*
 * Turns a compressed phrase, in which square brackets hold semicolon-separated options, into a
 * list of every plain phrase it stands for. ExpandCompressedPhrase first splits on semicolons
 * outside brackets and recurses on each part. It then cuts runs of '];[' into separate bracket
 * groups and recurses on those. Otherwise it breaks the text into literal and option tokens that
 * Expand walks depth-first. Each level removes duplicates before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PribeTia.setup
{
    public static class VoiceAttackPhraseExpander
    {
        // Expands a compressed phrase such as "[set;change] radio [one;two]" into every spoken variant.
        public static List<string> ExpandCompressedPhrase(string compressed)
        {
            // Input without an outer semicolon comes back as one trimmed part, and an empty input
            // gives no parts; either way this branch is skipped.
            var topLevelParts = SplitTopLevelSemicolon(compressed);

            // Several alternatives at the top level: expand each one on its own.
            if (topLevelParts.Count > 1)
            {
                var combined = new List<string>();
                foreach (var part in topLevelParts)
                {
                    combined.AddRange(ExpandCompressedPhrase(part));
                }
                return combined.Distinct().ToList();
            }

            // Adjacent bracket groups separated by a semicolon: rebuild each group and expand it.
            if (compressed.Contains("];["))
            {
                var segments = compressed.Split(new string[] { "];[" }, StringSplitOptions.None);
                var segmentResults = new List<string>();
                for (int i = 0; i < segments.Length; i++)
                {
                    var segment = segments[i];
                    // Splitting removes the '];[' separators, so the brackets are restored: the
                    // first segment gets back its ']', the last its '[', and middle ones both.
                    if (i == 0 && !segment.EndsWith("]"))
                        segment += "]";
                    if (i == segments.Length - 1 && !segment.StartsWith("["))
                        segment = "[" + segment;
                    if (i > 0 && i < segments.Length - 1)
                        segment = "[" + segment + "]";

                    segmentResults.AddRange(ExpandCompressedPhrase(segment));
                }
                return segmentResults.Distinct().ToList();
            }

            // Split the phrase into literal text and bracketed option lists.
            var tokens = new List<List<string>>();
            // The pattern [^\]]+ stops at the first ']' and needs at least one character, so '[]'
            // is not matched and stays in the literal text.
            var bracketRegex = new Regex(@"\[([^\]]+)\]");
            int lastIndex = 0;

            foreach (Match match in bracketRegex.Matches(compressed))
            {
                if (match.Index > lastIndex)
                {
                    var literal = compressed.Substring(lastIndex, match.Index - lastIndex).Trim();
                    if (!string.IsNullOrEmpty(literal))
                        tokens.Add(new List<string> { literal });
                }

                // Options are trimmed but kept when empty, so '[;please]' yields an empty option
                // that Expand treats as leaving the word out.
                var options = match.Groups[1].Value
                    .Split(';')
                    .Select(option => option.Trim())
                    .ToList();
                tokens.Add(options);

                lastIndex = match.Index + match.Length;
            }

            if (lastIndex < compressed.Length)
            {
                var trailing = compressed.Substring(lastIndex).Trim();
                if (!string.IsNullOrEmpty(trailing))
                    tokens.Add(new List<string> { trailing });
            }

            var results = new List<string>();
            // For '[set;change] radio' the tokens are [set, change] and [radio], giving 'set
            // radio' then 'change radio'; there is one result per option combination.
            Expand(tokens, 0, "", results);
            return results.Distinct().ToList();
        }

        // Splits on semicolons that are not inside square brackets.
        private static List<string> SplitTopLevelSemicolon(string input)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            int depth = 0;

            foreach (char ch in input)
            {
                if (ch == '[')
                    depth++;
                else if (ch == ']')
                    depth--;

                // The ';' itself is not kept. A leading ';' or a ';;' adds an empty part, while a
                // trailing ';' adds none because the final check sees an empty builder.
                if (ch == ';' && depth == 0)
                {
                    parts.Add(current.ToString().Trim());
                    current.Clear();
                }
                else
                {
                    current.Append(ch);
                }
            }

            if (current.Length > 0)
                parts.Add(current.ToString().Trim());

            return parts;
        }

        // Recursively builds every combination of the token options.
        private static void Expand(List<List<string>> tokens, int index, string current, List<string> results)
        {
            if (index == tokens.Count)
            {
                // Trimming removes the leading space that every appended option brings; a path
                // made only of empty options produces nothing.
                var phrase = current.Trim();
                if (!string.IsNullOrEmpty(phrase))
                    results.Add(phrase);
                return;
            }

            foreach (var option in tokens[index])
            {
                var next = string.IsNullOrEmpty(option) ? current : current + " " + option;
                Expand(tokens, index + 1, next, results);
            }
        }
    }
}
