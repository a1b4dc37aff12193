/*
 * Splits a spoken phrase into segments aligned with a voice command template. Parse walks the
 * template's plain words and bracket groups left to right, while one cursor advances through the
 * spoken words and each template token adds one segment. ParseIcp checks that an expanded
 * pre-phrase starts with the command prefix, removes the prefix from the spoken text, then
 * consumes the rest from the front by matching number ranges, digit lists and word alternatives.
 * Both rewrite "d.d" decimals as "d point d" first; ParseIcp failures log, play an error sound and
 * return an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PribeTia.setup;
using DraroNoBMS_VaPlugin.commands.sim;
using DraroNoBMS_VaPlugin.setup;

namespace PribeTia.VaWrapper
{
    public static class VaPhraseParser
    {
        public static ParsedResult Parse(string vaPhrase, string spPhrase)
        {
            var result = new ParsedResult();
            // The capture group makes Split keep each bracket group as its own token. For example,
            // "call [wing;lead] rtb" gives "call ", "[wing;lead]" and " rtb"; whitespace-only
            // pieces are dropped.
            var regex = new Regex(@"(\[[^\]]*\])");
            var vaTokens = regex.Split(vaPhrase)
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .ToList();

            // "1.5" becomes "1 point 5", so it splits into three words that template words can
            // match.
            spPhrase = Regex.Replace(spPhrase, @"(\d+)\.(\d+)", "$1 point $2");
            var spTokens = spPhrase.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // Cursor into spTokens; each branch only moves it forward, so a spoken word is
            // consumed at most once.
            int i = 0;

            foreach (var token in vaTokens)
            {
                // Handle bracketed groups like [wing;marshal;boss]
                if (token.StartsWith("[") && token.EndsWith("]"))
                {
                    var content = token.Substring(1, token.Length - 2); // strip brackets
                    if (content.Contains(";"))
                    {
                        var options = content.Split(';').Where(o => !string.IsNullOrWhiteSpace(o)).ToList();
                        bool matched = false;

                        // Tries the longest slice first, so a multi-word option beats a shorter
                        // one. With options "wing" and "lead two" and remaining words "lead two
                        // rtb", maxTokens is 2 and "lead two" matches; the comparison is
                        // case-sensitive.
                        int maxTokens = Math.Min(spTokens.Count - i, options.Max(o => o.Split(' ').Length));
                        for (int len = maxTokens; len > 0; len--)
                        {
                            var slice = string.Join(" ", spTokens.Skip(i).Take(len));
                            if (options.Contains(slice))
                            {
                                result.Segments.Add(slice);
                                i += len;
                                matched = true;
                                break;
                            }
                        }

                        // A group ending in ";" has an empty alternative, so it is optional: it
                        // adds an empty segment without consuming. Otherwise the next spoken word
                        // is taken as the value whatever it is, or an empty segment is added if no
                        // words remain.
                        if (!matched)
                        {
                            if (content.EndsWith(";"))
                                result.Segments.Add("");
                            else if (i < spTokens.Count)
                            {
                                result.Segments.Add(spTokens[i]);
                                i++;
                            }
                            else
                                result.Segments.Add("");
                        }
                    }
                    else
                    {
                        // Single word in bracket, maybe [wing]
                        var words = content.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // A single-option group must match its words case-insensitively at the
                        // cursor. If it does not, "Not set" is added and the cursor stays put.
                        if (i + words.Length <= spTokens.Count)
                        {
                            var slice = spTokens.Skip(i).Take(words.Length).ToList();
                            if (slice.SequenceEqual(words, StringComparer.OrdinalIgnoreCase))
                            {
                                result.Segments.Add(string.Join(" ", slice));
                                i += words.Length;
                                continue;
                            }
                        }

                        result.Segments.Add("Not set");
                    }
                }
                else
                {
                    // Non-bracket static phrase like "lead" or "rfl red"
                    var fullPhrase = token.Trim();
                    // A template word is consumed only if it equals the spoken word at the cursor.
                    // Mismatched words are skipped without moving the cursor, so the segment holds
                    // only the words actually heard and may be empty.
                    var words = fullPhrase.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    string consumed = "";
                    foreach (var word in words)
                    {
                        if (i < spTokens.Count && word.Equals(spTokens[i], StringComparison.OrdinalIgnoreCase))
                        {
                            consumed += (consumed.Length > 0 ? " " : "") + spTokens[i];
                            i++;
                        }
                    }

                    result.Segments.Add(consumed);
                }
            }

            // A wildcard key set on the result is appended after all template segments.
            if (!string.IsNullOrEmpty(result.WildcardKey))
            {
                result.Segments.Add(result.WildcardKey);
            }

            return result;
        }
        
        
        /// <summary>
        /// Unless the wildcard or an error path returns early, the result's first segment is the
        /// trimmed VaPrefix.
        /// </summary>
        public static ParsedResult ParseIcp(IcpCmd icpCmd, string spPhrase)
        {
            var result = new ParsedResult();
            
            var prePhrase = icpCmd.PrePhrase.Trim(); 
            
            List<string> postPhrases = new List<string>();
            
            // ExpandCompressedPhrase
            List<string> expandedPhrases = VoiceAttackPhraseExpander.ExpandCompressedPhrase(prePhrase);
            
            // remove duplicates
            List<string> expandedPhraseNoDuplicates = expandedPhrases.Distinct().ToList();
            
            // find if any contains our command 
            var icpVaPhrase = expandedPhraseNoDuplicates.FirstOrDefault(p => p.StartsWith(icpCmd.VaPrefix, StringComparison.OrdinalIgnoreCase));
            
            // Post-phrases are kept only when some expanded pre-phrase starts with the prefix,
            // compared case-insensitively. A post-phrase that is a strict ordinal prefix of
            // another is dropped, so "[1..9]" is skipped when "[1..9] [a;b]" is also listed; two
            // identical entries both stay.
            if (icpVaPhrase != null)
            {
                postPhrases = new List<string>();
                foreach (var post in icpCmd.PostPhrases)
                {
                    // check if there is already a subset of it, to prevent matching ['kn;kt'] for 'kn'
                    bool moreSpecific = icpCmd.PostPhrases.Any(other =>
                        other != post &&
                        other.StartsWith(post, StringComparison.Ordinal));

                    if (!moreSpecific)
                        postPhrases.Add(post);
                }
            }
            else  // ERROR, does not contain the command prefix e.g. "set wingman" or "a2a iff"
            {
                Globals.vaProxy.WriteToLog($"Error while parsing command {spPhrase} for {icpCmd.VaPhrase}. PrePhrase does not match!", "red");
                PluginSounds.PlayUiSound(PluginSounds.UiSound.Error);

                return new ParsedResult();
            }
            
            
            // slice sp command to get content after prefix e.g. "set wingman stacked one-two one thousand"
            string spPostPhrase = spPhrase.Replace(icpCmd.VaPrefix, "").Trim();

            // spPostPhrase has every case-sensitive occurrence of the prefix removed, not just the
            // leading one. A "*" in the template skips segment matching and returns the prefix and
            // remaining text through the wildcard fields.
            if (icpCmd.VaPhrase.Contains("*"))
            {
                result.WildcardKey = icpCmd.VaPrefix;
                result.BeforeWildcard = icpCmd.VaPrefix;
                result.AfterWildcard = spPostPhrase;
                
                return result;
            }
 

            result.Segments.Add(icpCmd.VaPrefix.Trim());    // prefix only added once as if in a group with []
          
            // No text after the prefix means the value was not spoken, shown by a "Not set"
            // segment.
            if (spPostPhrase == null || spPostPhrase == "") 
            {
                result.Segments.Add("Not set");
                return result;
            }
   
            var regex = new Regex(@"(\[[^\]]*\])");
            // spPostPhrase is consumed from the front and is not reset between post-phrases. The
            // loop stops after the first post-phrase that adds a segment beyond the prefix.
            foreach (var postPhrase in postPhrases)
            {
                List<string> vaTokens = regex.Split(postPhrase.Trim())
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .ToList();
                
                spPostPhrase = Regex.Replace(spPostPhrase, @"(\d+)\.(\d+)", "$1 point $2");
                
                // replace after point so it doesn't get replaced by added ...
                spPostPhrase = spPostPhrase.Replace(" . ", " point ");
                
                foreach (var token in vaTokens)
                {
                    // With brackets removed, each token is judged by its content: "a..b" is a
                    // numeric range, digits and semicolons are number alternatives, and anything
                    // else is word alternatives.
                    string tokenNoBracket = token.Replace("[", "").Replace("]", "");
                    
                    if (tokenNoBracket.Contains(".."))
                    {
                        var parts = tokenNoBracket.Split(new[] { ".." }, StringSplitOptions.None);
                        // A malformed range aborts the whole parse with an empty result rather
                        // than skipping the token.
                        if (parts.Length == 2 && int.TryParse(parts[0], out int from) && int.TryParse(parts[1], out int to))
                        {
                            // properly found start and end number
                            Debug.Print($"From: {from}, To: {to}", 1, "purple");     // Debug from: 0, to: 999
                        }
                        else
                        {
                            Globals.vaProxy.WriteToLog($"Cannot part command. Invalid format for {token}", "red");      // or parse error
                            PluginSounds.PlayUiSound(PluginSounds.UiSound.Error);
                            
                            return new ParsedResult();
                        }

                        
                        string foundNumber = "";
                        int foundInt = -1;
                        int usedLength = 0;
                   
                        // Grows a prefix of the text one character at a time, stops at the first
                        // non-digit, and keeps the last prefix whose value lies in [from, to].
                        // With 0..999, "350 feet" checks 3, 35 and 350, then stops at the space,
                        // giving 350 with length 3. A value of 0 ends the scan at once, so "000"
                        // yields 0 using one character.
                        for (int len = 1; len <= spPostPhrase.Length; len++)                
                        {
                            var possible = spPostPhrase.Substring(0, len);

                            char lastChar = possible.Last();
                            if (!char.IsDigit(lastChar))                // quit when last char checked is a character
                            {
                                break;
                            }

                            if (int.TryParse(possible, out int value))
                            {
                                if (value >= from && !(value > to))
                                {
                                    foundInt = value;
                                    usedLength = len;

                                    if (value == 0)             // bugfix: "set wingman 00" -> it would get "000"
                                    {
                                        break;
                                    }
                                }
                                                                // no break we want to check for 0 and 000
                            }
                        }
                        
                        // If no number was found while text remains, an error is logged only for
                        // the last post-phrase, and parsing carries on.
                        if (usedLength > 0)
                        {
                            spPostPhrase = spPostPhrase.Substring(usedLength).Trim();   
                            result.Segments.Add(foundInt.ToString());                   
                        }
                        else if (spPostPhrase != "" && postPhrases.Last() == postPhrase)
                        {
                            Globals.vaProxy.WriteToLog($"No valid number at the beginning of the string {spPostPhrase}", "red");
                            PluginSounds.PlayUiSound(PluginSounds.UiSound.Error);
                        }
                    }
                    else if (tokenNoBracket.All(c => char.IsDigit(c) || c == ';'))
                    {
                        // The longest alternative is tried first, so "[1;12]" with spoken "12 ..."
                        // takes "12" rather than "1". If nothing matches, nothing is added or
                        // consumed.
                        var sortedAlternatives = tokenNoBracket
                            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                            .OrderByDescending(n => n.Length); // longest first
                        
                            foreach (var number in sortedAlternatives)
                            {
                                if (spPostPhrase.StartsWith(number))
                                {
                                    result.Segments.Add(number);
                                    spPostPhrase = spPostPhrase.Substring(number.Length).Trim();
                                    break;
                                }
                            }
                    }
                    else
                    {
                        // The same longest-first rule applies to word alternatives, which stops a
                        // short option from claiming the start of a longer spoken option. A match
                        // need not end on a word boundary.
                        var sortedAlternatives = tokenNoBracket
                            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(t => t.Trim())
                            .OrderByDescending(t => t.Length); // longest first
                        
                            foreach (var alt in sortedAlternatives)
                            {
                                if (spPostPhrase.StartsWith(alt))
                                {
                                    result.Segments.Add(alt);
                                    spPostPhrase = spPostPhrase.Substring(alt.Length).Trim(); // consume trailing space too
                                    break;
                                }
                            }
                    }
                }

                // A count above one means this post-phrase matched something after the prefix
                // segment.
                if (result.Segments.Count > 1)
                {
                    break;  // found match, no need to check others
                }
            }

            return result;
        }
    }
        
    
}
