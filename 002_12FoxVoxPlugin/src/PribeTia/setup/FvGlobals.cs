/*
 * Holds the plugin-side lookup state: the required profile version (1.0), the phrase filters whose
 * keys FvDict turns into voice phrases, and one prefix lookup per command kind: ICP, radio and
 * sim.
 */
using System.Collections.Generic;
using DraroNoBMS_VaPlugin.commands.radio;
using DraroNoBMS_VaPlugin.commands.sim;
using PribeTia.VaWrapper;

namespace PribeTia.setup
{
    public static class FvGlobals
    {
        public static decimal RequiredProfileVersion = 1.0m;

        public static Dictionary<string, string> PhraseFilters = new Dictionary<string, string>();
        public static PrefixLookup<IcpCmd> IcpPrefixLookup = new PrefixLookup<IcpCmd>();
        public static PrefixLookup<RadioCommand> RadioPrefixLookup = new PrefixLookup<RadioCommand>();
        public static PrefixLookup<SimCmd> SimPrefixLookup = new PrefixLookup<SimCmd>();
    }
}
