/*
 * Builds the FoxVox phrase table from the command tables in Globals.SessionState and the filter
 * names in FvGlobals. Group "all" adds ICP, radio, sim and phrase-filter entries, while
 * "RadioComm" adds only radio ones, and any other group gives an empty table. CmdParams supplies
 * each command's phrase variants, and a later entry with the same phrase overwrites an earlier
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using DraroNoBMS_VaPlugin.commands.radio;
using DraroNoBMS_VaPlugin.commands.sim;
using DraroNoBMS_VaPlugin.setup;

namespace PribeTia.setup
{
    // The FoxVox voice commands: spoken phrase => "group|command", the Sp_Group and Sp_Command FoxVox hands back to ProcessSpeech.
    // Numbers are FoxVox number phrases (#[0-999]), * a free phrase.
    public static class FvDict
    {
        private static readonly string[] SearchPrefixes = { "search document for", "add search term" };

        public static Dictionary<string, string> GenerateFoxVoxDictionary(bool useCallSigns, string group)
        {
            var dict = new Dictionary<string, string>();

            if (group == "all")
            {
                foreach (var icp in (Dictionary<string, IcpCmd>)Globals.SessionState["IcpCommands"])
                {
                    var p = new CmdParams(icp.Key, icp.Value.VaPhrase, icp.Value.PrePhrase, "none", "", icp.Value.PostPhrases, true, "IcpComm");
                    // Every expanded prefix is paired with every number phrase. A null
                    // NumberPhrase counts as one empty phrase, so the bare prefix is still added,
                    // and Trim removes the trailing space.
                    foreach (var pre in p.VaExpandedPre)
                        foreach (var number in p.NumberPhrase ?? new List<string> { "" })
                            dict[(pre + " " + number).Trim()] = "IcpComm|" + icp.Key;
                }
            }

            if (group == "all" || group == "RadioComm")
            {
                // Distinct makes one pass per command object, even when several keys point to the
                // same object.
                foreach (var radio in ((Dictionary<string, RadioCommand>)Globals.SessionState["CommCommands"]).Values.Distinct())
                {
                    var p = new CmdParams(radio.VaPhrase, radio.VaPhrase, radio.PrePhrase, radio.MidPhrase, radio.PostPhrase, cmdGroup: "RadioComm");
                    string callSign = useCallSigns ? AgentCallSign(radio.Agent) : "";
                    // If MidPhrase is "none", the expanded prefixes are used as they are.
                    // Otherwise each comma-separated MidPhrase item goes between every prefix and
                    // every post phrase, with an empty string used for an empty list. For example,
                    // prefixes {"a"}, MidPhrase "x,y" and no post phrases give "a x" and "a y".
                    var phrases = p.MidPhrase == "none" ? p.VaExpandedPre
                        : from pre in p.VaExpandedPre.DefaultIfEmpty("")
                          from airbase in p.MidPhrase.Split(',')
                          from post in p.VaExpandedPost.DefaultIfEmpty("")
                          select $"{pre} {airbase} {post}".Trim();
                    foreach (var pre in phrases)
                        dict[(callSign + " " + pre).Trim()] = "RadioComm|" + radio.VaPhrase;
                }
            }

            if (group == "all")
            {
                foreach (var sim in ((Dictionary<string, SimCmd>)Globals.SessionState["SimCommands"]).Values.Distinct())
                {
                    var p = new CmdParams(sim.VaPhrase, sim.VaPhrase, cmdGroup: "SimComm");
                    // A sim phrase that starts with either search prefix gets group SimSearch
                    // instead of SimComm.
                    string simGroup = SearchPrefixes.Any(s => sim.VaPhrase.StartsWith(s)) ? "SimSearch" : "SimComm";
                    foreach (var pre in p.VaExpandedPre)
                        dict[pre] = simGroup + "|" + sim.VaPhrase;
                }
            }

            if (group == "all")
            {
                foreach (var filter in FvGlobals.PhraseFilters.Keys)
                    dict["phrase filter by " + filter] = "FilterPhraseComm|" + filter;
            }

            return dict;
        }

        // the radio commands, with the callsigns of the agents as Falcon BMS names them now
        public static IDictionary<string, string> UpdateFoxVoxRadioCommandsDictionary()
        {
            return GenerateFoxVoxDictionary(true, "RadioComm");
        }

        /// <summary>
        /// Gives "callsign number", for example "arco 1", from the readings in Globals.CallSigns
        /// for tanker and awacs agents. Any other agent, or an empty callsign, gives an empty
        /// prefix, which the caller's Trim removes.
        /// </summary>
        private static string AgentCallSign(string agent)
        {
            var cs = Globals.CallSigns;
            if (agent == "tanker" && !string.IsNullOrEmpty(cs.TankerCallsign)) return $"{cs.TankerCallsign} {cs.TankerNumber}";
            if (agent == "awacs" && !string.IsNullOrEmpty(cs.AwacsCallsign)) return $"{cs.AwacsCallsign} {cs.AwacsNumber}";
            return "";
        }
    }
}
