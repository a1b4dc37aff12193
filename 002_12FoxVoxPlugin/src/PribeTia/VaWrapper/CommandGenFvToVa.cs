/*
 * Turns speech-recognition results into commands on the shared proxy. GenCommandsForVa copies the
 * ICP, radio and sim command dictionaries and the phrase filters from session state into the
 * prefix lookups and filter table. CommandsParserForVa reads those lookups, so GenCommandsForVa
 * has to run first. CommandsParserForVa picks a matching command key for the recognized group and
 * hands it to GetSegments. GetSegments resets the proxy and writes the parsed segments and
 * wildcard parts onto it, after which the parser sets the proxy's context and command name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PribeTia.VaWrapper {

    using System.Drawing;
    using System.IO;
    using vaPhrases = VaPhraseParser;

    using vaMyGlobals = DraroNoBMS_VaPlugin.setup.Globals;
    using vaMyDebug = DraroNoBMS_VaPlugin.setup.Debug;
    using vaMyResources = DraroNoBMS_VaPlugin.setup.Resource;
    using vaMySounds = DraroNoBMS_VaPlugin.setup.PluginSounds;

    using vaNewDict = setup.FvGlobals;

    using vaSess = System.Collections.Generic.Dictionary<string, object>;
    using phraseFilters = System.Collections.Generic.Dictionary<string, string>;

    using commRadio = DraroNoBMS_VaPlugin.commands.radio.RadioCommand;
    using commIcp = DraroNoBMS_VaPlugin.commands.sim.IcpCmd;
    using commSim = DraroNoBMS_VaPlugin.commands.sim.SimCmd;

    internal class CommandGenFvToVa {
        public static void GenCommandsForVa() {
            // Every session entry read below is cast straight to its expected type, so a missing
            // key or a wrong type stops the method with an exception.
            vaSess  SessState       = (vaSess)vaMyGlobals.SessionState;

            var v_IcpCommands   = (Dictionary<string, commIcp>)SessState["IcpCommands"];
            var v_CommCommands  = (Dictionary<string, commRadio>)SessState["CommCommands"];
            var v_SimCommands   = (Dictionary<string, commSim>)SessState["SimCommands"];
            var v_PhraseFilters = (List<string>)SessState["PhraseFilters"];

            var searchComPrePhrase = new List<string> {
                "search document for",
                "add search term"
            };

            // Sim commands whose key begins with either search directive are left out of the sim
            // lookup, so those phrases reach the parser only through the SimSearch branch. For
            // example, "add search term radar" is excluded. StartsWith here uses the default
            // culture-sensitive, case-sensitive comparison.
            var simComm = v_SimCommands
                .Where(kvp => !searchComPrePhrase
                .Any(prefix => kvp.Key.StartsWith(prefix)))
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // Each filter is stored on its own and joined with each filter, itself included, by "
            // and ". With filters "a" and "b" the keys are "a", "a and a", "a and b", "b", "b and
            // a" and "b and b", so n filters give n + n² keys. The indexer overwrites a repeated
            // key instead of failing.
            foreach ( string pf in v_PhraseFilters ) {
                vaNewDict.PhraseFilters[pf]  = pf;
                foreach ( string pfb in v_PhraseFilters ) {
                    vaNewDict.PhraseFilters[pf + " and " + pfb] = pf + " and " + pfb;
                }
            }

            foreach ( var e in v_IcpCommands )
                vaNewDict.IcpPrefixLookup.Add(e.Key, e.Value);
            foreach ( var e in v_CommCommands )
                vaNewDict.RadioPrefixLookup.Add(e.Key, e.Value);
            foreach ( var e in simComm ) {
                vaNewDict.SimPrefixLookup.Add(e.Key, e.Value);

            }
            
        }

        /// <summary>
        /// Returns (command found, phrase used, group, command), and it also changes the proxy's
        /// context, segments and command name. The incoming dictionary is copied into a new one, so
        /// the caller's instance is left alone.
        /// </summary>
        public static (bool, string, string, string) CommandsParserForVa(Dictionary<string, string> results, bool usePhrase = false) {

            results = results.ToDictionary(key => key.Key, value => value.Value);
            
            // A result that already carries a Context only sets the proxy context. It returns
            // success with the context in the phrase slot and empty group and command, and it does
            // no lookup.
            if ( results.ContainsKey("Context") ) {
                vaMyGlobals.vaProxy.Context       = results["Context"];
                return (true, results["Context"], "", "");
            } else {
                 // Whether the spoken phrase or the matched text becomes Sp_PhraseToUse is decided
                 // inside FvSpeechRecognitionResult by usePhrase. Only the wording of the log line
                 // below reflects the choice.
                 var Sp = new FvSpeechRecognitionResult(results, usePhrase);
                string Sp_Group   = Sp.Sp_Group;
                string Sp_Command = Sp.Sp_Command;
                string Sp_Phrase  = Sp.Sp_PhraseToUse;
                bool   HaveCmd    = false;

                vaMyGlobals.vaProxy.WriteToLog(
                        usePhrase ? $"  Trying to extract phrase from Phrase: {Sp_Phrase}"
                        : $"  Trying to extract phrase from Match: {Sp_Phrase}"
                    , Color.DarkMagenta
                );

                // Starts out as the group name. Only the SimSearch branch replaces it before it is
                // written to the proxy.
                string Context = Sp_Group;

                switch ( Sp_Group ) {
                    case "SimComm":
                        // The candidates from the lookup are compared to the phrase ignoring case.
                        // If several match exactly, a warning is logged, the console beeps and the
                        // first one is used anyway.
                        var SimKeys = vaNewDict.SimPrefixLookup.GetKeysWithPrefixOf(Sp_Phrase);
                        var Sp_SimExactMatches = SimKeys.Where(k => k.Equals(Sp_Phrase, StringComparison.OrdinalIgnoreCase)).ToList();

                        if ( Sp_SimExactMatches.Count > 1 ) {
                            vaMyGlobals.vaProxy.WriteToLog($"Detected multiple exact matches for {Sp_Group} phrase: {Sp_Phrase}", "orange");
                            Console.Beep();
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, Sp_SimExactMatches[0]);
                        } else if ( Sp_SimExactMatches.Count == 1 ) {
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, Sp_SimExactMatches[0]);
                        } else {
                            if ( SimKeys.Count == 0 ) 
                                return (false, Sp_Phrase, Sp_Group, Sp_Command);
                            // With no exact match, the longest candidate wins. For example,
                            // between "radio check" (11 characters) and "radio check two" (15
                            // characters), "radio check two" is used. No candidates at all ends
                            // the parse with false before the proxy is touched.
                            var sortedSims = SimKeys.OrderByDescending(k => k.Length);
                            var secondPass = sortedSims.First();
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, secondPass);
                        }
                        break;
                    case "IcpComm":
                        var IcpKeys = vaNewDict.IcpPrefixLookup.GetKeysWithPrefixOf(Sp_Phrase);
                        var Sp_IcpExactMatches = IcpKeys.Where(k => k.Equals(Sp_Phrase, StringComparison.OrdinalIgnoreCase)).ToList();

                        if ( Sp_IcpExactMatches.Count > 1 ) {
                            vaMyGlobals.vaProxy.WriteToLog($"Detected multiple exact matches for {Sp_Group} phrase: {Sp_Phrase}", "orange");
                            Console.Beep();
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, Sp_IcpExactMatches[0]);
                        } else if ( Sp_IcpExactMatches.Count == 1 ) {
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, Sp_IcpExactMatches[0]);
                        } else {
                            if ( IcpKeys.Count == 0 )
                                return (false, Sp_Phrase, Sp_Group, Sp_Command);
                            // With no exact ICP match, the longest key that the phrase itself
                            // starts with is preferred, ignoring case. For example, the phrase
                            // "set steerpoint five" with the keys "set" and "set steerpoint" gives
                            // "set steerpoint". If no key is such a prefix, the first candidate is
                            // used.
                            var bestMatch = IcpKeys
                                .Where(m => Sp_Phrase.StartsWith(m, StringComparison.OrdinalIgnoreCase))
                                .OrderByDescending(m => m.Length)
                                .FirstOrDefault();
                            string matchToUse = bestMatch ?? IcpKeys[0];
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, matchToUse);
                        }
                        break;
                    case "RadioComm":
                        var RadioKeys = vaNewDict.RadioPrefixLookup.GetKeysWithPrefixOf(Sp_Phrase);
                        var Sp_RadExactMatches = RadioKeys.Where(k => k.Equals(Sp_Phrase, StringComparison.OrdinalIgnoreCase)).ToList();

                        if ( Sp_RadExactMatches.Count > 1 ) {
                            vaMyGlobals.vaProxy.WriteToLog($"Detected multiple exact matches for {Sp_Group} phrase: {Sp_Phrase}", "orange");
                            Console.Beep();
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, Sp_RadExactMatches[0]);
                        } else if ( Sp_RadExactMatches.Count == 1 ) {
                            HaveCmd = GetSegments(Sp_Phrase, Sp_Group, Sp_RadExactMatches[0]);
                        } else {
                            // When the prefix lookup finds nothing and the FvAddAtcAgent option is
                            // on, keys are searched by suffix instead. The first suffix match then
                            // replaces Sp_Phrase, so that key, not the spoken text, becomes the
                            // command name and the returned phrase.
                            if ( RadioKeys.Count == 0 && DraroNoBMS_VaPlugin.setup.ConfigFile.IsTrue("FvAddAtcAgent") ) {
                                var matches = vaNewDict.RadioPrefixLookup.GetKeysWithSuffixOf(Sp_Phrase);
                                if ( matches.Count > 0 ) {
                                    Sp_Phrase = matches[0];
                                    HaveCmd = GetSegments(Sp_Phrase, Sp_Group, matches[0]);
                                } else {
                                    return (false, Sp_Phrase, Sp_Group, Sp_Command);
                                }
                            } else {
                                if ( RadioKeys.Count == 0 )
                                    return (false, Sp_Phrase, Sp_Group, Sp_Command);
                                // Unlike the sim and ICP branches, a radio phrase with no exact
                                // match simply takes the first candidate, not the longest one.
                                HaveCmd = GetSegments(Sp_Phrase, Sp_Group, RadioKeys[0]);
                            }
                        }
                        break;
                    case "FilterPhraseComm":
                        string pFtrBy = "phrase filter by";
                        var    pFilters = vaNewDict.PhraseFilters;

                        if ( Sp_Phrase.StartsWith(pFtrBy, StringComparison.OrdinalIgnoreCase) ) {
                            // The proxy is reset as soon as the directive matches, before the
                            // filters are checked. A phrase with unknown filters therefore leaves
                            // the proxy cleared and HaveCmd false.
                            vaMyGlobals.vaProxy.Reset();

                            var filterExpression = Sp_Phrase.Substring(pFtrBy.Length).Trim();
                            
                            // The remainder is split on " and " with empty pieces dropped. Only
                            // one or two parts are accepted, and each is looked up on its own, so
                            // "phrase filter by a and b and c" sets nothing. Segments are written
                            // directly here, with "and" as segment 2 in the two-filter form, and
                            // GetSegments is bypassed.
                            string[] filterPhrases = filterExpression
                                .Split(new[] { " and " }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(p => p.Trim())
                                .ToArray();

                            string cleanedResultFilter = null;

                            if ( filterPhrases.Length == 1 && pFilters.ContainsKey(filterPhrases[0]) ) {
                                HaveCmd = true;
                                vaMyGlobals.vaProxy.Command.SetSegment(0, pFtrBy);
                                vaMyGlobals.vaProxy.Command.SetSegment(1, filterPhrases[0]);
                            } else if ( filterPhrases.Length == 2 &&
                                        pFilters.ContainsKey(filterPhrases[0]) &&
                                        pFilters.ContainsKey(filterPhrases[1]) ) {
                                HaveCmd = true;
                                vaMyGlobals.vaProxy.Command.SetSegment(0, pFtrBy);
                                vaMyGlobals.vaProxy.Command.SetSegment(1, filterPhrases[0]);
                                vaMyGlobals.vaProxy.Command.SetSegment(2, "and");
                                vaMyGlobals.vaProxy.Command.SetSegment(3, filterPhrases[1]);
                            }
                        }
                        break;

                    case "SimSearch": {
                            // The accepted search terms are read from smartTerms.csv under the
                            // user's Saved Games folder each time this branch runs.
                            string sFilePath = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Saved Games", "DraroNo\\BMSManualFinder\\Files\\smartTerms.csv");
                            List<string> sLt = vaMyResources.ReadWordsFromFile(sFilePath);

                            string searchPhrase = null;
                            string searchDirective = "search document for";
                            string addToList = "add search term";
                            string foundDir = null;

                            if ( Sp_Phrase.StartsWith(searchDirective, StringComparison.OrdinalIgnoreCase) ) {
                                searchPhrase = Sp_Phrase.Substring(searchDirective.Length).TrimStart();
                                foundDir = searchDirective;
                            } else if ( Sp_Phrase.StartsWith(addToList, StringComparison.OrdinalIgnoreCase) ) {
                                searchPhrase = Sp_Phrase.Substring(addToList.Length).TrimStart();
                                foundDir = addToList;
                            }
                            // The text after the directive must equal a listed term exactly;
                            // List.Contains is case-sensitive. The term is passed as both the
                            // spoken and the command phrase, and the directive becomes segment 0.
                            if ( searchPhrase != null && sLt.Contains(searchPhrase) ) {
                                HaveCmd = GetSegments(searchPhrase, Sp_Group, searchPhrase, foundDir);
                            }

                            // Search commands run under the sim context. Sp_Phrase keeps the full
                            // sentence, so it still becomes the command name.
                            Context = "SimComm";
                            break;
                        }
                    default:
                        // An unknown group is reported with a fault sound and returns without
                        // changing the proxy's context or name.
                        vaMyGlobals.vaProxy.WriteToLog($"Command {Sp_Group} not found: {Sp_Phrase}", "orange");
                        vaMySounds.PlayUiSound(vaMySounds.UiSound.CommandFault);
                        return (false, Sp_Phrase, Sp_Group, Sp_Command);
                }

                // List Segments for Debug
                if ( HaveCmd ) {
                    // This is debug output only. Segments that are empty or read "Not set" are
                    // skipped.
                    for ( int i = 0; i < vaMyGlobals.vaProxy.Command.Segments.Count; i++ ) {
                        if ( vaMyGlobals.vaProxy.Command.Segment(i) != "" && vaMyGlobals.vaProxy.Command.Segment(i) != "Not set" ) {
                            vaMyGlobals.vaProxy.WriteToLog($"    [{i}]: {vaMyGlobals.vaProxy.Command.Segment(i)}", Color.Chocolate);
                        }
                    }
                }
                
                // The context and command name are set even when no command was found. A failed
                // parse therefore still leaves the proxy named after the phrase.
                vaMyGlobals.vaProxy.Context = Context;
                vaMyGlobals.vaProxy.Command.SetName(Sp_Phrase);
                vaMyGlobals.vaProxy.WriteToLog("context: " + Context +" =>  " + Sp_Phrase, "purple");

                return (HaveCmd, Sp_Phrase, Sp_Group, Sp_Command);
            }

        }

        /// <summary>
        /// Resets the proxy first, so segments from an earlier command never remain. For the ICP,
        /// radio and sim groups, cmdPhrase must be a key of the matching session dictionary,
        /// because the Dictionary indexer throws KeyNotFoundException otherwise. The method returns
        /// true for every known group whatever the parse yields, and false only for an unrecognised
        /// cmdType.
        /// </summary>
        public static bool GetSegments(string spPhrase, string cmdType, string cmdPhrase, string searchOrFilter = "") {
            vaMyGlobals.vaProxy.Reset();
            bool HaveCmd = true;
            ParsedResult p;
            switch ( cmdType ) {
                case "IcpComm":
                    var icpComms   = (vaSess)vaMyGlobals.SessionState;
                    var v_IcpComms = (Dictionary<string, commIcp>)icpComms["IcpCommands"];
                    var cIcp       = v_IcpComms[cmdPhrase];
                    // ICP commands are parsed from the whole command object, while radio and sim
                    // commands are parsed by matching their VaPhrase pattern against the spoken
                    // phrase.
                    p = vaPhrases.ParseIcp(cIcp, spPhrase);
                    break;
                case "RadioComm":
                    var radioComms   = (vaSess)vaMyGlobals.SessionState;
                    var v_RadioComms = (Dictionary<string, commRadio>)radioComms["CommCommands"];
                    var c = v_RadioComms[cmdPhrase];
                    p = vaPhrases.Parse(c.VaPhrase, spPhrase);
                    break;
                case "SimComm":
                    var simComms   = (vaSess)vaMyGlobals.SessionState;
                    var v_SimComms = (Dictionary<string, commSim>)simComms["SimCommands"];
                    var cs         = v_SimComms[cmdPhrase];
                    p = vaPhrases.Parse(cs.VaPhrase, spPhrase);
                    break;
                case "FilterPhraseComm":
                    // Filter and search results are built by hand as two segments: the directive
                    // or searchOrFilter value first, then the phrase.
                    p = new ParsedResult();
                    p.Segments.Add(searchOrFilter);
                    p.Segments.Add(spPhrase);
                    break;
                case "SimSearch":
                    p = new ParsedResult();
                    p.Segments.Add(searchOrFilter);
                    p.Segments.Add(spPhrase);
                    break;
                default:
                    p = new ParsedResult();
                    HaveCmd = false;
                    break;
            }
            // Segments are written to indices 0 through n-1 in list order. The debug line for a
            // search result looks like "0:[search document for]   1:[radar]   ".
            if ( p.Segments.Count > 0 ) {
                int i = 0;
                foreach ( string s in p.Segments ) {
                    vaMyGlobals.vaProxy.Command.SetSegment(i, s);
                    i++;
                }
                string fp = string.Join("", p.Segments.Select((s, j) => $"{j}:[{s}]   "));
                vaMyDebug.Print(fp, 2, "purple");
            }

            // Each wildcard part is copied to the proxy only when the parser set it, and the proxy
            // was reset beforehand. Any part left null therefore keeps its state after the reset.
            if ( p.WildcardKey != null ) {
                vaMyGlobals.vaProxy.Command.SetWildCardKey( p.WildcardKey );
                vaMyDebug.Print(p.WildcardKey, 1, "purple");
            }
            if ( p.AfterWildcard != null ) {
                vaMyGlobals.vaProxy.Command.SetAfter(p.AfterWildcard);
                vaMyDebug.Print(p.AfterWildcard, 1, "purple");
            }
            if ( p.BeforeWildcard != null ) {
                vaMyGlobals.vaProxy.Command.SetBefore(p.BeforeWildcard);
                vaMyDebug.Print(p.BeforeWildcard, 1, "purple");
            }
            return HaveCmd;
        }

        /// <summary>
        /// Logs the raw recognition values between yellow rule lines. Keys listed in ignoreKeys and
        /// entries with empty values are skipped, and names are left-aligned to 15 characters.
        /// </summary>
        private static void PrintFvVars(Dictionary<string, string> vars) {
            var ignoreKeys = new List<string>();

            vaMyGlobals.vaProxy.WriteToLog("****************************", "yellow");
            vaMyGlobals.vaProxy.WriteToLog("Raw parsed value", "yellow");

            foreach ( var item in vars.Where(entry => !ignoreKeys.Contains(entry.Key)) ) {
                string varColor = "blue";
                if ( item.Key == "Sp_PhraseToUse" ) {
                    varColor = "purple";
                }

                if ( !string.IsNullOrEmpty(item.Value) ) {
                    vaMyGlobals.vaProxy.WriteToLog(
                        $"{item.Key,-15}: {item.Value}", varColor
                    );
                }
            }
            vaMyGlobals.vaProxy.WriteToLog("****************************", "yellow");
        }

        /// <summary>
        /// Logs context, command and phrase as headers. It then reflects over every public property
        /// of FvSpeechRecognitionResult, skips those in ignoreProps and any whose value is null or
        /// renders as empty, and prints the rest in a 15-character column. Sp_PhraseToUse is
        /// highlighted in purple.
        /// </summary>
        private static void PrintFvVarsRec(FvSpeechRecognitionResult spr){
            var            ignoreProps = new HashSet<string>() {
                "Sp_Match", "Sp_Phrase", 
                "Sp_NumEnd", "Sp_NumInt", "Sp_NumSep",
                "Sp_Group", "Sp_Command", "Sp_Confidence"
            };
            PropertyInfo[] properties  = typeof(FvSpeechRecognitionResult).GetProperties();

            vaMyGlobals.vaProxy.WriteToLog("  Processed value", Color.Cyan);
            vaMyGlobals.vaProxy.WriteToLog($"  Context:  {spr.Sp_Group}", Color.DarkGoldenrod);
            vaMyGlobals.vaProxy.WriteToLog($"  Command:  {spr.Sp_Command}", Color.DarkGoldenrod);
            vaMyGlobals.vaProxy.WriteToLog($"  Phrase:   {spr.Sp_PhraseToUse}", Color.White);

            foreach ( PropertyInfo prop in properties ) {
                if ( ignoreProps.Contains(prop.Name) ) {
                    continue;
                }

                var    value    = prop.GetValue(spr)?.ToString() ?? "";
                string varColor = prop.Name == "Sp_PhraseToUse" ? "purple" : "blue";
                if ( !string.IsNullOrEmpty(value) ) {
                    vaMyGlobals.vaProxy.WriteToLog($"{prop.Name,-15}: {value}", varColor);
                }
            }
        }
    }
}
