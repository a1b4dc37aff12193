using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DraroNoBMS_VaPlugin.setup;

namespace PribeTia.setup
{
    public class CmdParams
    {
        public string Cmd;
        public string VaPhrase;
        public string PostPhrase;
        public string PrePhrase;
        public string MidPhrase;
        public List<string> IcpNumbers;
        public List<string> VaExpandedPre;
        public List<string> VaExpandedPost;
        public List<string> NumberPhrase;
        public string CmdGroup;

        public CmdParams(string cmd, string vaPhrase, string prePhrase = "", string midPhrase = "none", string postPhrase = "", List<string> icpNumbers = null, bool isIcp = false, string cmdGroup = "")
        {
            Cmd = cmd.Trim();
            VaPhrase = vaPhrase.Trim();
            PrePhrase = prePhrase.Trim();
            PostPhrase = postPhrase.Trim();
            CmdGroup = cmdGroup.Trim();

            // Automatically compute PrePhrase by removing PostPhrase from VaPhrase if applicable
            if (!string.IsNullOrEmpty(VaPhrase) && !string.IsNullOrEmpty(PostPhrase) &&
                VaPhrase.EndsWith(PostPhrase, StringComparison.Ordinal))
            {
                PrePhrase = VaPhrase.Substring(0, VaPhrase.Length - PostPhrase.Length).Trim();
            }
            else
            {
                PrePhrase = vaPhrase;
            }

            if (midPhrase == "airportList")
            {
                List<string> airportList = Globals.SessionState["allAirportsList"];
                MidPhrase = string.Join(",", airportList);
                List<string> expandedPre = VoiceAttackPhraseExpander.ExpandCompressedPhrase(prePhrase);
                List<string> expandedPost = VoiceAttackPhraseExpander.ExpandCompressedPhrase(postPhrase);

                VaExpandedPre = expandedPre.Distinct().ToList();
                VaExpandedPost = expandedPost.Distinct().ToList();
            }
            else
            {
                MidPhrase = "none";
                var workingPhrase = "";
                // Construct VaExpandedPre using VaPhrase and IcpNumber
                if ((string.IsNullOrEmpty(prePhrase)) && (string.IsNullOrEmpty(postPhrase)))
                {
                    workingPhrase = VaPhrase;
                }
                else
                {
                    if (!isIcp)
                    {
                        workingPhrase = prePhrase + " " + postPhrase;
                    }
                    else
                    {
                        if (icpNumbers != null && icpNumbers.Count > 0)
                        {
                            workingPhrase = prePhrase; // Remove ICP content
                                                       // Determine the value to insert into NumberPhrase

                            if (icpNumbers[0] == "*")
                            {
                                if (cmd == "PlaySongByName") // We can wild card this field for song names
                                {
                                    NumberPhrase = new List<string> { "*" };
                                }
                                else
                                {
                                    NumberPhrase = new List<string> { "#" };
                                }
                            }
                            else
                            {
                                NumberPhrase = icpNumbers
                                    .Select(CompressPhrase)
                                    .ToList();
                            }
                        }

                        else
                        {
                            workingPhrase = prePhrase + " " + postPhrase;
                        }
                    }
                }

                List<string> expandedPre = VoiceAttackPhraseExpander.ExpandCompressedPhrase(workingPhrase.Trim() ?? "");
                VaExpandedPre = expandedPre.Distinct().ToList();
            }
        }

        public static string CompressPhrase(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "";

            // Replace any decimal/point tokens:
            input = Regex.Replace(input, @"\[(point|decimal);?(decimal|point)?\]",
                                  "[_DOT_]", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, @"\b(point|decimal)\b",
                                  "[_DOT_]", RegexOptions.IgnoreCase);

            // Remove extra whitespace between closing and opening brackets.
            input = Regex.Replace(input, @"\]\s*\[", "][");
            input = Regex.Replace(input, @"\]\s*\[", "][");

            // Use a regex to find tokens that are enclosed in square brackets.
            var matches = Regex.Matches(input, @"\[[^\[\]]+\]");
            var numericGroups = new List<string>();
            var otherTokens = new List<string>();

            foreach (Match m in matches)
            {
                // Remove the square brackets from the token.
                var rawToken = m.Value.Trim('[', ']');

                // Check for trailing semicolons indicating optional numbers
                bool hasOptionalNumbers = Regex.IsMatch(rawToken, @";\s*$");

                // Preserve trailing semicolon by converting it to a comma
                rawToken = Regex.Replace(rawToken, @";\s*(?=\])", ",");

                // Special handling for the "_DOT_" token.
                if (rawToken == "_DOT_")
                {
                    numericGroups.Add(".");
                    continue;
                }

                // Split the token on semicolons.
                var parts = rawToken.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var subParts = new List<string>();
                foreach (var part in parts)
                {
                    var trimmedPart = part.Trim();
                    if (!string.IsNullOrEmpty(trimmedPart))
                        subParts.Add(trimmedPart);
                }

                // If there is a trailing semicolon, ensure optionality is preserved
                if (hasOptionalNumbers)
                {
                    subParts.Insert(0, "?");
                }

                // Check if all subparts are numeric or special ranges like "6..12"
                bool allNumeric = true;
                foreach (var sp in subParts)
                {
                    if (sp.Contains(".."))
                    {
                        var rangeParts = sp.Split(new string[] { ".." }, StringSplitOptions.None);
                        if (!(rangeParts.Length == 2 && IsInt(rangeParts[0]) && IsInt(rangeParts[1])))
                        {
                            allNumeric = false;
                            break;
                        }
                    }
                    else if (!IsInt(sp) && sp != "?")
                    {
                        allNumeric = false;
                        break;
                    }
                }

                if (allNumeric)
                {
                    // If there's only one subpart with the special range format, convert ".." to "-"
                    if (subParts.Count == 1 && subParts[0].Contains(".."))
                    {
                        numericGroups.Add(subParts[0].Replace("..", "-"));
                    }
                    else
                    {
                        // Otherwise, add all subparts as a comma-separated group.
                        numericGroups.Add(string.Join(",", subParts));
                    }
                }
                else
                {
                    // Non-numeric tokens are left untouched.
                    otherTokens.AddRange(subParts);
                }
            }

            // Build the final output.
            var resultGroups = new List<string>();
            if (numericGroups.Count > 0)
            {
                // Combine numeric groups inside #[...] with a vertical bar separator.
                resultGroups.Add("#[" + string.Join("|", numericGroups) + "]");
            }
            if (otherTokens.Count > 0)
            {
                resultGroups.Add(string.Join(",", otherTokens));
            }

            return string.Join("|", resultGroups);
        }


        public static string CompressPhraseOld(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "";

            // Replace any decimal/point tokens:
            input = Regex.Replace(input, @"\[(point|decimal);?(decimal|point)?\]",
                                  "[_DOT_]", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, @"\b(point|decimal)\b",
                                  "[_DOT_]", RegexOptions.IgnoreCase);

            // Remove extra whitespace between closing and opening brackets.
            input = Regex.Replace(input, @"\]\s*\[", "][");
            input = Regex.Replace(input, @"\]\s*\[", "][");

            // Use a regex to find tokens that are enclosed in square brackets.
            var matches = Regex.Matches(input, @"\[[^\[\]]+\]");
            var numericGroups = new List<string>();
            var otherTokens = new List<string>();

            foreach (Match m in matches)
            {
                // Remove the square brackets from the token.
                var rawToken = m.Value.Trim('[', ']');

                // Check for trailing semicolons indicating optional numbers
                bool hasOptionalNumbers = Regex.IsMatch(rawToken, @";\s*$");

                // Remove trailing semicolons and whitespace (this also handles trailing whitespace)
                rawToken = Regex.Replace(rawToken, @";\s*$", "");

                // Special handling for the "_DOT_" token.
                if (rawToken == "_DOT_")
                {
                    numericGroups.Add(".");
                    continue;
                }

                // Split the token on semicolons.
                var parts = rawToken.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var subParts = new List<string>();
                foreach (var part in parts)
                {
                    var trimmedPart = part.Trim();
                    if (!string.IsNullOrEmpty(trimmedPart))
                        subParts.Add(trimmedPart);
                }

                // Check if all subparts are numeric or special ranges like "6..12"
                bool allNumeric = true;
                foreach (var sp in subParts)
                {
                    if (sp.Contains(".."))
                    {
                        var rangeParts = sp.Split(new string[] { ".." }, StringSplitOptions.None);
                        if (!(rangeParts.Length == 2 && IsInt(rangeParts[0]) && IsInt(rangeParts[1])))
                        {
                            allNumeric = false;
                            break;
                        }
                    }
                    else if (!IsInt(sp))
                    {
                        allNumeric = false;
                        break;
                    }
                }

                if (allNumeric)
                {
                    // If there's only one subpart with the special range format, convert ".." to "-"
                    if (subParts.Count == 1 && subParts[0].Contains(".."))
                    {
                        numericGroups.Add(subParts[0].Replace("..", "-"));
                    }
                    else
                    {
                        // Otherwise, add all subparts as a comma-separated group.
                        numericGroups.Add(string.Join(",", subParts));
                    }
                }
                else
                {
                    // Non-numeric tokens are left untouched.
                    otherTokens.AddRange(subParts);
                }
            }

            // Build the final output.
            var resultGroups = new List<string>();
            if (numericGroups.Count > 0)
            {
                // Combine numeric groups inside #[...] with a vertical bar separator.
                resultGroups.Add("#[" + string.Join("|", numericGroups) + "]");
            }
            if (otherTokens.Count > 0)
            {
                resultGroups.Add(string.Join(",", otherTokens));
            }

            return string.Join("|", resultGroups);
        }


        // Simple helper to verify a string is an integer.
        private static bool IsInt(string value)
        {
            int temp;
            return int.TryParse(value, out temp);
        }
    }

}
