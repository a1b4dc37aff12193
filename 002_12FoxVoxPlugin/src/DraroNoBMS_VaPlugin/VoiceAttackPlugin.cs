/*
 * Loads spoken commands from commands.txt when the plugin starts, then runs each recognised
 * command according to its context. VA_Init1 turns the file into dictionaries keyed by every
 * expanded spoken phrase. It stores them, the airbase list and the phrase filters in
 * Globals.SessionState, then sets Globals.IsPluginLoaded. VA_Invoke1 reads those same session
 * entries back, so VA_Init1 must run first. Most contexts end in SendKeys. The two search phrases
 * instead collect terms in a static list and start the manual finder program with them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DraroNoBMS_VaPlugin.commands.radio;
using DraroNoBMS_VaPlugin.commands.sim;
using DraroNoBMS_VaPlugin.setup;
using PribeTia.setup;

namespace DraroNoBMS_VaPlugin
{
    public static class VoiceAttackPlugin
    {
        /// <summary>
        /// The path is an expression-bodied property, so it is recomputed from Resource.PluginDir
        /// on every access.
        /// </summary>
        public static string CommandsFile => Path.Combine(Resource.PluginDir, "commands.txt");

        // Loads the command tables of commands.txt into the session, and the airbases of the campaign save the settings name.
        // Lines: "IcpComm|prefix|number phrases, separated by ,|keys", "RadioComm|phrase|agent|keys", "SimComm|phrase|keys", "PhraseFilter|word";
        // the word airportList in a radio phrase stands for each airbase.
        public static void VA_Init1(PribeTia.vaProxy vaProxy)
        {
            // Airbases are read before any command line, because each RadioComm phrase containing
            // airportList is built from this list.
            List<string> airbases = ReadAirbases(vaProxy);
            Globals.SessionState["allAirportsList"] = airbases;
            var icpCommands = new Dictionary<string, IcpCmd>();
            var commCommands = new Dictionary<string, RadioCommand>();
            var simCommands = new Dictionary<string, SimCmd>();
            var phraseFilters = new List<string>();

            foreach (var line in File.ReadAllLines(CommandsFile))
            {
                // StartsWith runs on the untrimmed line, so a # after leading spaces does not mark
                // a comment.
                if (line.Trim() == "" || line.StartsWith("#")) continue;
                // Fields are split on | and trimmed. A line with fewer fields than its group reads
                // throws an IndexOutOfRangeException out of VA_Init1, and no session table is then
                // stored.
                var f = line.Split('|').Select(s => s.Trim()).ToArray();

                switch (f[0])
                {
                    case "IcpComm":
                        // VaPhrase pairs the prefix with the first number phrase only. For
                        // example, prefix "freq" with "one, two" gives "freq one".
                        var posts = f[2].Split(',').Select(s => s.Trim()).ToList();
                        // The key is the prefix because VA_Invoke1 looks ICP commands up by their
                        // first segment alone. A repeated prefix replaces the earlier entry.
                        icpCommands[f[1]] = new IcpCmd { VaPrefix = f[1], PrePhrase = f[1], PostPhrases = posts, VaPhrase = f[1] + " " + posts[0], Keys = f[3] };
                        break;
                    case "RadioComm":
                        var radio = new RadioCommand { VaPhrase = f[1], Agent = f[2], Keys = f[3] };
                        if (f[1].Contains("airportList"))
                        {
                            // With no airbases, the whole airport command is skipped and never
                            // reaches CommCommands.
                            if (airbases.Count == 0) break;
                            // parts[0] is the text before the first airportList and parts[1] the
                            // text after it.
                            var parts = f[1].Split(new[] { "airportList" }, StringSplitOptions.None);
                            radio.PrePhrase = parts[0].Trim();
                            radio.MidPhrase = "airportList";
                            radio.PostPhrase = parts[1].Trim();
                            // For example, "taxi to airportList now" with airbases a and b gives
                            // "taxi to [a;b] now". Trim drops the trailing space when PostPhrase
                            // is empty.
                            radio.VaPhrase = $"{radio.PrePhrase} [{string.Join(";", airbases)}] {radio.PostPhrase}".Trim();
                        }
                        // Each expansion maps to the same RadioCommand, so VA_Invoke1 finds it by
                        // the exact words spoken. A later line producing the same phrase
                        // overwrites it.
                        foreach (var phrase in VoiceAttackPhraseExpander.ExpandCompressedPhrase(radio.VaPhrase))
                            commCommands[phrase] = radio;
                        break;
                    case "SimComm":
                        var sim = new SimCmd { VaPhrase = f[1], Keys = f[2] };
                        foreach (var phrase in VoiceAttackPhraseExpander.ExpandCompressedPhrase(f[1]))
                            simCommands[phrase] = sim;
                        break;
                    case "PhraseFilter":
                        phraseFilters.Add(f[1]);
                        break;
                    default:
                        // An unknown group stops the whole load before any table is stored in the
                        // session.
                        throw new InvalidDataException($"Unknown command group in {CommandsFile}: {line}");
                }
            }

            // VA_Invoke1 casts these entries back to exactly these dictionary types.
            Globals.SessionState["IcpCommands"] = icpCommands;
            Globals.SessionState["CommCommands"] = commCommands;
            Globals.SessionState["SimCommands"] = simCommands;
            Globals.SessionState["PhraseFilters"] = phraseFilters;

            vaProxy.WriteToLog($"Loaded {icpCommands.Count} ICP, {commCommands.Count} radio, {simCommands.Count} sim commands and {phraseFilters.Count} phrase filters", "green");
            DraroNoLogger.Log($"Commands loaded from {CommandsFile}");
            Globals.IsPluginLoaded = true;
        }

        // the airbases of the campaign save named by the setting FvCampaignSave, in lower case, as the campaign reader names them
        private static List<string> ReadAirbases(PribeTia.vaProxy vaProxy)
        {
            var airbases = new List<string>();
            // A missing or empty setting returns an empty list, so VA_Init1 skips every
            // airportList line.
            if (!ConfigFile.ReadAll().TryGetValue("FvCampaignSave", out string save) || save == "")
            {
                vaProxy.WriteToLog("No campaign save named (FvCampaignSave): no airbase commands", "orange");
                return airbases;
            }

            try
            {
                // The second dot-separated part of the version is parsed as the campaign version;
                // for example, "1.2.3" gives 2. A version without a numeric second part throws
                // into the catch below.
                var camp = new IxleVik.SolbeRio.MyCamp(save, int.Parse(Globals.BmsVersion.Split('.')[1]));
                airbases = camp.GetAirbases().Select(a => camp.GetAirbaseName(a).Trim().ToLowerInvariant()).ToList();
            }
            catch (Exception e)
            {
                // Any failure is logged and the method goes on with the empty list.
                DraroNoLogger.LogException(e, "ReadAirbases");
            }

            // Empty names and duplicates are removed, so each spoken airbase appears once in the
            // choice list.
            airbases = airbases.Where(a => a != "").Distinct().ToList();
            vaProxy.WriteToLog(airbases.Count == 0
                ? $"No airbases read from the campaign save {save}: no airbase commands"
                : $"{airbases.Count} airbases read from {save}", airbases.Count == 0 ? "orange" : "green");
            return airbases;
        }

        // BMS Manual Finder, the program that finds a term in the Falcon BMS manuals, beside the Files folder of its smartTerms.csv
        public static string ManualFinder =>
            Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE") ?? "", "Saved Games", "DraroNo\\BMSManualFinder\\BMSManualFinder.exe");

        // the terms added by "add search term", for the next search
        private static readonly List<string> SearchTerms = new List<string>();

        /// <summary>
        /// The entry at index n is the key name sent for digit n.
        /// </summary>
        private static readonly string[] IcpDigits =
            { "SimICPZERO", "SimICPTILS", "SimICPALOW", "SimICPTHREE", "SimICPStpt", "SimICPCrus", "SimICPSIX", "SimICPMark", "SimICPEIGHT", "SimICPNINE" };

        // Carries out a command: vaProxy.Context is its group, the command's segments the words the parser took from the phrase.
        public static void VA_Invoke1(PribeTia.vaProxy vaProxy)
        {
            // Empty segments and "Not set" are dropped, so the joined phrase matches the keys
            // built in VA_Init1.
            var segments = vaProxy.Command.Segments.Where(s => s != "" && s != "Not set").ToList();
            string phrase = string.Join(" ", segments);

            switch (vaProxy.Context)
            {
                case "InitDynamic":
                    vaProxy.WriteToLog($"{Globals.PluginName} {Globals.PluginVersion} ready for Falcon BMS {Globals.BmsVersion}", "green");
                    break;
                case "IcpComm":
                    // An unknown prefix throws a KeyNotFoundException.
                    var icp = ((Dictionary<string, IcpCmd>)Globals.SessionState["IcpCommands"])[segments[0]];
                    // Digits are the digit characters of all later segments, with everything else
                    // ignored. For example, segments "1" and "2 5" give 1, 2 and 5, which become
                    // three IcpDigits names.
                    var digits = string.Concat(segments.Skip(1)).Where(char.IsDigit).Select(d => IcpDigits[d - '0']).ToList();
                    if (digits.Count == 0)
                    {
                        vaProxy.WriteToLog($"No number given for {icp.VaPhrase}", "red");
                        PluginSounds.PlayUiSound(PluginSounds.UiSound.Error);
                        break;
                    }
                    // The {digits} token is replaced by the digit key names, so they are sent in
                    // spoken order.
                    SendKeys(icp.Keys.Replace("{digits}", string.Join(" ", digits)));
                    break;
                case "RadioComm":
                    SendKeys(((Dictionary<string, RadioCommand>)Globals.SessionState["CommCommands"])[phrase].Keys);
                    break;
                // Both guarded cases must stay above the plain SimComm case, which matches every
                // SimComm.
                case "SimComm" when segments[0] == "add search term":
                    // Terms build up in the static list until the next search uses and clears
                    // them.
                    SearchTerms.Add(segments[1]);
                    vaProxy.WriteToLog($"Search term added: {segments[1]}", "green");
                    break;
                case "SimComm" when segments[0] == "search document for":
                    if (!File.Exists(ManualFinder))
                    {
                        DraroNoLogger.Log($"BMS Manual Finder not found: {ManualFinder}");
                        PluginSounds.PlayUiSound(PluginSounds.UiSound.Error);
                        break;
                    }
                    // The spoken term comes first, followed by the added terms, each quoted as its
                    // own argument.
                    var terms = new[] { segments[1] }.Concat(SearchTerms).ToList();
                    // Only the Process object is disposed; the started program keeps running.
                    Process.Start(new ProcessStartInfo(ManualFinder, string.Join(" ", terms.Select(t => $"\"{t}\"")))
                        { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(ManualFinder) })?.Dispose();
                    vaProxy.WriteToLog($"Searching the BMS documents for: {string.Join(", ", terms)}", "green");
                    // The list is cleared only after a search starts, so if the finder is missing
                    // the terms stay for the next try.
                    SearchTerms.Clear();
                    break;
                case "SimComm":
                    SendKeys(((Dictionary<string, SimCmd>)Globals.SessionState["SimCommands"])[phrase].Keys);
                    break;
                case "FilterPhraseComm":
                    // The first segment and every "and" are dropped. Each remaining word must
                    // match a whole word of a listed phrase.
                    var words = segments.Skip(1).Where(s => s != "and").ToList();
                    vaProxy.WriteToLog("Commands with " + string.Join(" and ", words) + ":", "blue");
                    // Phrase filter commands are excluded. With no words left, every other phrase
                    // is listed.
                    foreach (var spoken in FvDict.GenerateFoxVoxDictionary(false, "all").Keys
                                 .Where(k => !k.StartsWith("phrase filter") && words.All(w => k.Split(' ').Contains(w))))
                        vaProxy.WriteToLog("  " + spoken, "blue");
                    break;
                default:
                    vaProxy.WriteToLog($"Unknown context {vaProxy.Context}", "red");
                    PluginSounds.PlayUiSound(PluginSounds.UiSound.CommandFault);
                    break;
            }
        }

        private static void SendKeys(string keys)
        {
            // RemoveEmptyEntries keeps repeated spaces from sending empty key names.
            foreach (var key in keys.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                sharedMem.FalconKeys.Send(key);
        }
    }
}
