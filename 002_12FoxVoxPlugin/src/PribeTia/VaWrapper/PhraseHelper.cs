using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PribeTia.VaWrapper
{
    public class PhraseHelper
    {
        public static string CleanPhrase(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;

            // 1) Remove apostrophes
            string phrase = input.Replace("'", "");

            // 2) Remove certain leading words/phrases
            var leadingRemovals = new List<string>
            {
                "but the ",
                "but ",
                "if ",
                "the "
            };

            foreach (string removal in leadingRemovals)
            {
                if (phrase.StartsWith(removal, StringComparison.OrdinalIgnoreCase))
                {
                    phrase = phrase.Substring(removal.Length);
                    break;
                }
            }

            // 3) Collapse multiple spaces
            phrase = Regex.Replace(phrase, @"\s+", " ");

            // 4) Replace words with digits + merge adjacent digits
            string result = ReplaceWordsWithDigitsMerged(phrase);

            return result.Trim();
        }

        public static string ReplaceWordsWithDigitsMerged(string input)
        {
            // Mapping of words → digits
            var wordToDigit = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "zero", "0" },
                { "one", "1" },
                { "two", "2" },
                { "three", "3" },
                { "four", "4" },
                { "five", "5" },
                { "six", "6" },
                { "seven", "7" },
                { "eight", "8" },
                { "nine", "9" }
            };

            string[] tokens = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var outputParts = new List<string>();
            var digitBuffer = new StringBuilder(); // We'll accumulate digits here

            foreach (string token in tokens)
            {
                // Check if this token is a known word
                bool isWord = wordToDigit.TryGetValue(token, out string digitEquivalent);

                // Check if this token is already digits
                bool isDigit = double.TryParse(token, out double _);

                if (isWord)
                {
                    // Append the digit version to our buffer
                    digitBuffer.Append(digitEquivalent);
                }
                else if (isDigit)
                {
                    // Token is already a numeric string (e.g., "7")
                    digitBuffer.Append(token);
                }
                else
                {
                    // This token is neither a recognized word nor a number
                    // => flush any digits in the buffer, then output this token

                    // 1) Flush buffered digits as a single merged token, if any
                    if (digitBuffer.Length > 0)
                    {
                        outputParts.Add(digitBuffer.ToString());
                        digitBuffer.Clear();
                    }

                    // 2) Add the non-digit token as-is
                    outputParts.Add(token);
                }
            }

            // At the end, if there's anything left in the buffer, add it
            if (digitBuffer.Length > 0)
            {
                outputParts.Add(digitBuffer.ToString());
            }

            // Join everything with a single space, e.g. "CleanString 10 T6"
            return string.Join(" ", outputParts);
        }
    }
}
