/*
 * Connects the voice host to the shared plugin code. RegisterFV keeps the host callbacks, builds
 * one vaProxy published through Globals.vaProxy, and runs its setup steps in a fixed order before
 * command generation. Each recognized result then reaches ProcessSpeech or ProcessOutput, which
 * reset the proxy and pass the dictionary to VA_Invoke1 for parsing and dispatch. Host
 * cancellation reaches CancelOp through the token registered at startup.
 */
using FoxVox.Plugins;
using PribeTia.setup;
using PribeTia.VaWrapper;
using DraroNoBMS_VaPlugin.setup;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Threading;

namespace PribeTia
{
    public class DraroNoFvPlugin : IVoicePlugin
    {
        private Action<IDictionary<string, string>> UpdateVoiceCmds;
        private Action<string, string> CmdInvoke;
        private Action<string, string, bool> SetVar;
        private Func<string, bool> AwaitResponse;
        private Action<int> ActionInvokeBase;
        private CancellationToken CancellationToken;
        private bool VoiceCommandsReady = false;
        private vaProxy vaProxy;
        private Action<string> fvMsg;


        /// <summary>
        /// The host's action callback takes an int, so the enum value is passed as its underlying
        /// number.
        /// </summary>
        void ActionInvoke(ActionType action)
        {
            ActionInvokeBase.Invoke((int)action);
        }

        public void LogMessage(string message)
        {
            {
                DraroNoLogger.Log(message);
            }
        }

        public bool EnableEvaluation => false;
        public bool UseStrictSpeech => true;

        public void RegisterFV(
            Action<string, Color?> msgInvoke,
            Action<IDictionary<string, string>> updateVoiceCmds,
            Action<string, string> cmdInvoke,
            Action<string, string, bool> setVar,
            Func<string, bool> awaitResponse,
            Action<int> actionInvoke,
            Dictionary<string, string> info,
            CancellationToken cancellationToken
        )
        {
            try
            {
                CancellationToken = cancellationToken;
                // CancelOp runs when the host cancels this token; registering it first means a
                // cancellation during the rest of setup is still reported.
                CancellationToken.Register(CancelOp, null);

                UpdateVoiceCmds = updateVoiceCmds;
                CmdInvoke = cmdInvoke;
                SetVar = setVar;
                AwaitResponse = awaitResponse;
                ActionInvokeBase = actionInvoke;


                // The proxy's log writers forward through msgInvoke, and Globals.vaProxy holds
                // this same instance. InitDynamic, for example, sets Context through
                // Globals.vaProxy and then passes vaProxy, which is one object.
                vaProxy = new vaProxy { FVMessage = msgInvoke };
                Globals.vaProxy = vaProxy;
                SetDefaultVars();
                vaProxy.Initialize();

                DraroNoLogger.CreateLogEntryFile(false);
                ActionInvoke(ActionType.StartLogMessage);

                Globals.CancellationToken = cancellationToken;

                // Using Linq, to run a method on each KeyValue
                info?.ToList().ForEach(x => vaProxy.WriteToLog($"  {x.Key}: {x.Value}", "pink"));

                DraroNoBMS_VaPlugin.VoiceAttackPlugin.VA_Init1(vaProxy);


                // Standard foreach for side effects
                if (info != null)
                {
                    foreach (var kv in info)
                    {
                        DraroNoLogger.Log($"INFO KV: '{kv.Key}' = '{kv.Value}'");
                    }
                }
                else
                {
                    DraroNoLogger.Log("INFO dict is null");
                }

                Config.SetAllVars();

                // Applied again after Config.SetAllVars, so these Globals hold the values assigned
                // here whatever the steps above put in them.
                SetDefaultVars();
                ProcessInfo(info);
                Config.InitProfile();

                CommandGenFvToVa.GenCommandsForVa();

                VoiceCommandsReady = true;

                // A cancellation that arrives during setup skips the host command reset, the
                // completion message, InitDynamic and the radio updater, although the commands
                // were already generated.
                if (cancellationToken.IsCancellationRequested)
                    return;

                ActionInvoke(ActionType.ResetVoiceCommands);

                vaProxy.FVMessage("FV plugin registration complete", Color.Cyan);
                InitDynamic();
                // The radio command updater is set up only when the FvUseCallSign setting is true,
                // and it receives the host's update callback.
                if (ConfigFile.IsTrue("FvUseCallSign"))
                {
                    CmdUpdater.InitRadioCommandUpdater(UpdateVoiceCmds);
                }

            }
            catch (Exception e)
            {
                // Any failure in setup is logged and swallowed, so the host sees registration
                // return normally and the remaining steps in the try block are skipped.
                DraroNoLogger.Log("Failed loading FV");
                DraroNoLogger.LogException(e, "RegisterFV");
            }
        }

        public void ProcessOutput(Dictionary<string, string> results)
        {
            // Reset clears the proxy's Context and Command before each result, so nothing from the
            // previous utterance reaches the dispatch; both entry points take this same path.
            vaProxy.Reset();
            VA_Invoke1(results);
        }

        public void ProcessSpeech(Dictionary<string, string> results)
        {
            vaProxy.Reset();
            VA_Invoke1(results);
        }

        public void SetDefaultVars()
        {
            Globals.RequiredProfileVersion = setup.FvGlobals.RequiredProfileVersion;
            Globals.PluginName = "DraroNo FV BMS F16";
            Globals.LicenseRegKey = "DraroNo FV BMS F16";
            Globals.PluginVersion = AsmVersion.GetVersionLong();
            Globals.isFoxVox = true;
            Globals.BmsVersion = "4.38";
        }

        /// <summary>
        /// Reads the profile version from the host info values into the decimal variable
        /// &gt;DraroNoBmsProfileVersion. That variable starts at 0, so a missing or unreadable
        /// entry leaves it at 0.
        /// </summary>
        void ProcessInfo(Dictionary<string, string> info)
        {
            vaProxy.SetDecimal(">DraroNoBmsProfileVersion", 0m);

            bool profileVersionProcessed = false;

            foreach (var kv in info ?? new Dictionary<string, string>())
            {
                // Regex to find lines starting with "ProfileVersion" and capture the number after it
                if (kv.Value.StartsWith("ProfileVersion", StringComparison.OrdinalIgnoreCase))
                {
                    // The pattern needs whitespace, then digits, a dot and digits. "ProfileVersion
                    // 2.15" stores 2.15, while "ProfileVersion 3" does not match and gives the
                    // warning. With several entries, the last one that parses wins.
                    var match = Regex.Match(kv.Value, @"ProfileVersion\s+(\d+\.\d+)", RegexOptions.IgnoreCase);

                    if (match.Success)
                    {
                        string versionStr = match.Groups[1].Value;

                        // InvariantCulture keeps the dot as the decimal separator whatever the
                        // thread culture is.
                        if (decimal.TryParse(versionStr, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal profileVersion))
                        {
                            vaProxy.SetDecimal(">DraroNoBmsProfileVersion", profileVersion);
                            profileVersionProcessed = true;
                            continue;
                        }
                    }

                    vaProxy.WriteToLog("Warning: Could not parse profile version.", "orange");
                    Console.Beep();

                    // Still mark profile as processed (even if the version wasn't valid)
                    profileVersionProcessed = true;
                }
            }

            // Reached only when no value started with ProfileVersion; an unparsable value has
            // already produced a warning instead.
            if (!profileVersionProcessed)
            {
                vaProxy.WriteToLog("Info: 'ProfileVersion' entry not found in dictionary. Defaulting to 0.", "blue");
            }
        }

        public void InitDynamic()
        {
            // The shared entry point receives only the proxy, and this call sets Context to
            // "InitDynamic" on it first.
            Globals.vaProxy.Context = "InitDynamic";
            DraroNoBMS_VaPlugin.VoiceAttackPlugin.VA_Invoke1(vaProxy);
        }

        public void ShowConfig()
        {
            DraroNoBMS_VaPlugin.Forms.WPF.Helper.SendConfigurationForm.Create();
        }

        public Dictionary<string, string> GetVoiceCommands()
        {
            // Returns null, not an empty dictionary, until Globals.IsPluginLoaded is set.
            if (!Globals.IsPluginLoaded)
            {
                return null;
            }

            return FvDict.GenerateFoxVoxDictionary(false, "all");
        }

        /// <summary>
        /// Runs on the thread that cancels the token, and uses ActionInvokeBase and vaProxy, which
        /// RegisterFV assigns.
        /// </summary>
        void CancelOp(object state) //this method will be invoked when FoxVox cancels the operation of this plugin
        {
            ActionInvoke(ActionType.CancelCommands);
            vaProxy.FVMessage("DraroNo Plugin operation terminated", Color.White);
        }

        public void VA_Invoke1(Dictionary<string, string> results)
        {
            // Null and empty result dictionaries are ignored without any logging.
            if (!(results?.Any() ?? false)) return;

            // Fixes the calling thread's culture to en-US for the parsing and formatting done
            // during dispatch; the setting stays on that thread afterwards.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

            try
            {
                // The parser is tried with true first and, only if that result is not valid, with
                // false. The first valid result is logged and the proxy is dispatched. When
                // neither is valid, the method returns without any message.
                var (isValid, resultKey, evalType, state) = CommandGenFvToVa.CommandsParserForVa(results, true);

                if (isValid)
                {
                    Globals.vaProxy.WriteToLog($" Sending {evalType}:{state} => {resultKey}", Color.DarkBlue);
                    DraroNoBMS_VaPlugin.VoiceAttackPlugin.VA_Invoke1(vaProxy);
                    return;
                }

                (isValid, resultKey, evalType, state) = CommandGenFvToVa.CommandsParserForVa(results, false);

                if (isValid)
                {
                    Globals.vaProxy.WriteToLog($" Sending {evalType}:{state} => {resultKey}", Color.DarkBlue);
                    DraroNoBMS_VaPlugin.VoiceAttackPlugin.VA_Invoke1(vaProxy);
                    return;
                }
            }
            catch (KeyNotFoundException ex)
            {
                // Missing keys and out-of-range indexes are reported together with the proxy's
                // Context to show which step failed; any other exception also goes to the error
                // log.
                vaProxy.WriteToLog($"Missing dictionary key:\r\n{ex.Message}\r\n{vaProxy.Context}", "red");
                Console.Beep();
            }
            catch (IndexOutOfRangeException ex)
            {
                vaProxy.WriteToLog($"Index is out of range:\r\n{ex.Message}\r\n{vaProxy.Context}", "red");
                Console.Beep();
            }
            catch (Exception e)
            {
                DraroNoLogger.LogError(e);
                vaProxy.WriteToLog(e.Message, "red");
                Console.Beep();
            }
        }


    }
}
