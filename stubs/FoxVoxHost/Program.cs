// Stand-in for FoxVox, the voice app that hosts the plugin; FoxVox can't be had here.
// It does FoxVox's part: loads the plugin DLL, finds its IVoicePlugin, registers it with callbacks that print,
// prints the voice commands, then takes each typed line as recognised speech and hands it to ProcessSpeech.
// "!context NAME" sends a Context to ProcessOutput, "!config" opens the plugin's configuration, "!log TEXT" logs.
// End of input cancels the plugin's token.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FoxVox.Plugins;

namespace FoxVoxHost
{
    public static class Program
    {
        static readonly object ConsoleLock = new object();
        static TextWriter Out = Console.Out;
        static Dictionary<string, string> VoiceCommands = new Dictionary<string, string>();

        static void Print(string text)
        {
            lock (ConsoleLock) { Out.WriteLine(text); Out.Flush(); }
        }

        public static int Main(string[] args)
        {
            Console.SetOut(Console.Error);      // what the plugin writes to the console goes to stderr; FoxVox's window is stdout
            string dll = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PribeTia.dll");
            var pluginType = Assembly.LoadFrom(dll).GetTypes()
                .FirstOrDefault(t => typeof(IVoicePlugin).IsAssignableFrom(t) && !t.IsAbstract);
            if (pluginType == null)
            {
                Print($"FoxVox: no voice plugin in {dll}");
                return 1;
            }
            var plugin = (IVoicePlugin)Activator.CreateInstance(pluginType);
            Print($"FoxVox: loaded {pluginType.FullName} from {dll}");

            var cancel = new CancellationTokenSource();
            var info = new Dictionary<string, string> { { "Profile", "ProfileVersion 1.0" }, { "Host", "FoxVox stand-in" } };
            plugin.RegisterFV(
                (msg, color) => Print($"[{color?.Name ?? "Default"}] {msg}"),
                UpdateVoiceCommands,
                (cmd, arg) => Print($"FoxVox: command {cmd} {arg}"),
                (name, value, isStatic) => Print($"FoxVox: variable {name} = {value}"),
                question => { Print($"FoxVox: response awaited: {question}"); return true; },
                action => Action(plugin, (ActionType)action),
                info,
                cancel.Token);

            Print($"FoxVox: {VoiceCommands.Count} voice commands");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "") continue;
                if (line.StartsWith("!")) { HostCommand(plugin, line.Substring(1)); continue; }

                var match = VoiceCommands.Where(c => ToRegex(c.Key).IsMatch(line)).OrderByDescending(c => c.Key.Length).FirstOrDefault();
                if (match.Key == null)
                {
                    Print($"FoxVox: not recognised: {line}");
                    continue;
                }
                var parts = match.Value.Split(new[] { '|' }, 2);
                var words = line.Split(' ');
                var number = Regex.Match(line, @"\d+");
                Print($"FoxVox: recognised '{line}' as {match.Key} ({match.Value})");
                plugin.ProcessSpeech(new Dictionary<string, string>
                {
                    { "Sp_Phrase", line }, { "Sp_Match", line.ToLowerInvariant() },
                    { "Sp_Group", parts[0] }, { "Sp_Command", parts.Length > 1 ? parts[1] : "" },
                    { "Sp_First", words.First() }, { "Sp_Last", words.Last() },
                    { "Sp_HasNum", number.Success.ToString() }, { "Sp_Num", number.Success ? number.Value : "0" },
                    { "Sp_Confidence", "0.95" }
                });
            }

            cancel.Cancel();
            Thread.Sleep(200);
            Print("FoxVox: closed");
            return 0;
        }

        static void Action(IVoicePlugin plugin, ActionType action)
        {
            Print($"FoxVox: action {action}");
            if (action != ActionType.ResetVoiceCommands) return;

            VoiceCommands = plugin.GetVoiceCommands() ?? new Dictionary<string, string>();
            foreach (var command in VoiceCommands.OrderBy(c => c.Value))
                Print($"  {command.Key}  =>  {command.Value}");
        }

        static void HostCommand(IVoicePlugin plugin, string command)
        {
            var parts = command.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "context":
                    plugin.ProcessOutput(new Dictionary<string, string> { { "Context", arg } });
                    break;
                case "config":
                    plugin.GetType().GetMethod("ShowConfig")?.Invoke(plugin, null);
                    break;
                case "log":
                    plugin.LogMessage(arg);
                    break;
                default:
                    Print($"FoxVox: unknown host command {command}");
                    break;
            }
        }

        static void UpdateVoiceCommands(IDictionary<string, string> commands)
        {
            var groups = commands.Values.Select(v => v.Split('|')[0]).Distinct().ToList();
            VoiceCommands = VoiceCommands.Where(c => !groups.Contains(c.Value.Split('|')[0]))
                .Concat(commands).GroupBy(c => c.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            Print($"FoxVox: voice commands updated, {commands.Count} entries");
            foreach (var command in commands)
                Print($"  {command.Key}  =>  {command.Value}");
        }

        // a FoxVox phrase as a pattern: #[..] a number (then |a,b word choices), * any words
        static Regex ToRegex(string phrase)
        {
            var pattern = new StringBuilder("^");
            foreach (var token in phrase.Split(' '))
            {
                if (pattern.Length > 1) pattern.Append(@"\s+");
                if (token == "*")
                    pattern.Append(".+");
                else if (token.StartsWith("#"))
                {
                    pattern.Append(@"\d+(\s*(\.|point)\s*\d+)?");
                    var choices = token.Split(new[] { "]|" }, 2, StringSplitOptions.None);
                    if (choices.Length > 1)
                        pattern.Append(@"\s*(" + string.Join("|", choices[1].Split(',').Select(Regex.Escape)) + ")");
                }
                else
                    pattern.Append(Regex.Escape(token));
            }
            return new Regex(pattern + "$", RegexOptions.IgnoreCase);
        }
    }
}
