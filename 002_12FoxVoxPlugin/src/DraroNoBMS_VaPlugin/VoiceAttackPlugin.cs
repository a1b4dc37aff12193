using System;
using System.Collections.Generic;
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
        public static string CommandsFile => Path.Combine(Resource.PluginDir, "commands.txt");

        // Loads the command tables of commands.txt into the session.
        // Lines: "IcpComm|prefix|number phrases, separated by ,|keys", "RadioComm|phrase|agent|keys", "SimComm|phrase|keys", "PhraseFilter|word".
        public static void VA_Init1(PribeTia.vaProxy vaProxy)
        {
            var icpCommands = new Dictionary<string, IcpCmd>();
            var commCommands = new Dictionary<string, RadioCommand>();
            var simCommands = new Dictionary<string, SimCmd>();
            var phraseFilters = new List<string>();

            foreach (var line in File.ReadAllLines(CommandsFile))
            {
                if (line.Trim() == "" || line.StartsWith("#")) continue;
                var f = line.Split('|').Select(s => s.Trim()).ToArray();

                switch (f[0])
                {
                    case "IcpComm":
                        var posts = f[2].Split(',').Select(s => s.Trim()).ToList();
                        icpCommands[f[1]] = new IcpCmd { VaPrefix = f[1], PrePhrase = f[1], PostPhrases = posts, VaPhrase = f[1] + " " + posts[0], Keys = f[3] };
                        break;
                    case "RadioComm":
                        var radio = new RadioCommand { VaPhrase = f[1], Agent = f[2], Keys = f[3] };
                        foreach (var phrase in VoiceAttackPhraseExpander.ExpandCompressedPhrase(f[1]))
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
                        throw new InvalidDataException($"Unknown command group in {CommandsFile}: {line}");
                }
            }

            Globals.SessionState["IcpCommands"] = icpCommands;
            Globals.SessionState["CommCommands"] = commCommands;
            Globals.SessionState["SimCommands"] = simCommands;
            Globals.SessionState["PhraseFilters"] = phraseFilters;

            vaProxy.WriteToLog($"Loaded {icpCommands.Count} ICP, {commCommands.Count} radio, {simCommands.Count} sim commands and {phraseFilters.Count} phrase filters", "green");
            DraroNoLogger.Log($"Commands loaded from {CommandsFile}");
            Globals.IsPluginLoaded = true;
        }

        public static void VA_Invoke1(PribeTia.vaProxy vaProxy)
        {
            DraroNoLogger.Log($"VA_Invoke1 {vaProxy.Context}: carrying out commands is not done yet");
        }
    }
}
