/*
 * Acts as the in-process proxy handed to the shared plugin code. It carries a Context string, one
 * Command and one Profile, typed variable stores, listening state and an apps folder read from the
 * Windows registry. WriteToLog sends each line to the console and, when FVMessage is set, to the
 * host. The plugin sets FVMessage before Initialize so the registry results reach the host log,
 * and it calls Reset before every dispatch; the variable stores are static, so Reset does not
 * touch them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FoxVox.Plugins;

namespace PribeTia
{
    public class vaProxy
    {
        /// <summary>
        /// Cleared by Reset. The plugin sets it to "InitDynamic" for dynamic initialization, and
        /// its error messages include it to show where a failure happened.
        /// </summary>
        public string Context;

        public bool IsRelease = false;

        public bool IsListening;

        /// <summary>
        /// These stores are static, so every vaProxy instance shares one set of variables, which
        /// last for the process and survive Reset. Each store starts with a single "name" entry.
        /// </summary>
        private static Dictionary<string, bool> _vaProxyBooleanDict =
            new Dictionary<string, bool> { { "name", false } };

        private static Dictionary<string, string> _vaProxyStringDict =
            new Dictionary<string, string> { { "name", "value" } };

        private static Dictionary<string, int> _vaProxyIntDict =
            new Dictionary<string, int> { { "name", 0 } };

        private static Dictionary<string, decimal> _vaProxyDecDict =
            new Dictionary<string, decimal> { { "name", 0 } };

        // =====================
        // Sim Setup Apps Dir
        // ===================== 
        public string AppsDir;

        /// <summary>
        /// Raised only by RaiseLogEntryAddedEvent; WriteToLog does not raise it.
        /// </summary>
        public event Action<DateTime, string, string> LogEntryAdded;
        public System.Version VAVersion = new Version("1.10.2.0");
        public bool IsTrial = false;
        public bool PluginsEnabled = true;
        public State State = new State();
        public double UIScale = 1.0;
        public Dictionary<string, object> SessionState = new Dictionary<string, object>();
        public Command Command = new Command();
        public Profile Profile = new Profile();
        /// <summary>
        /// The host message callback. Both WriteToLog overloads skip it while it is null, so early
        /// lines go to the console only.
        /// </summary>
        public Action<string, Color?> FVMessage;

        public vaProxy()
        {
        }

        public void Initialize()
        {
            string regKeyPath = @"SOFTWARE\DraroNo\DraroNo FV BMS F16";
            string regValueName = "AppsDir";

            try
            {
                WriteToLog("vaProxy initialization started", "pink");

                // Open HKCU\Software\...
                var baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(
                    Microsoft.Win32.RegistryHive.CurrentUser,
                    Microsoft.Win32.RegistryView.Registry64
                );

                // The 64-bit view is requested explicitly, so a 32-bit process still reads the key
                // from the 64-bit part of the hive.
                using (var key = baseKey.OpenSubKey(regKeyPath))
                {
                    if (key != null)
                    {
                        // read the AppsDir value
                        var regAppsDir = key.GetValue(regValueName) as string;

                        // A registry value V gives AppsDir V\DraroNo\FoxVox. A missing key, a
                        // missing value, a non-string value or an empty string all take the
                        // fallback.
                        if (!string.IsNullOrEmpty(regAppsDir))
                        {
                            // join with "DraroNo\FoxVox"
                            this.AppsDir = Path.Combine(regAppsDir, "DraroNo", "FoxVox");
                            WriteToLog("Setting Apps Dir " + this.AppsDir, "blue");

                            DraroNoBMS_VaPlugin.setup.DraroNoLogger.Log($"Setting Apps Dir {AppsDir}");
                        }
                        else
                        {
                            FallbackAppsDir(regKeyPath, regValueName);
                        }
                    }
                    else
                    {
                        FallbackAppsDir(regKeyPath, regValueName);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any registry error, AppsDir keeps whatever it held before, which is null on a
                // fresh instance, and the red log line shows that value.
                DraroNoBMS_VaPlugin.setup.DraroNoLogger.Log("Failed vaProxy Init");
                DraroNoBMS_VaPlugin.setup.DraroNoLogger.LogException(ex, "vaProxy");
                // handle errors if reading registry fails
                WriteToLog($"Error reading registry value: {ex.Message}. Using default AppsDir: {AppsDir}", "red");
            }
        }

        /// <summary>
        /// Builds AppsDir under the user's Saved Games folder, found through USERPROFILE, and beeps
        /// after logging.
        /// </summary>
        private void FallbackAppsDir(string keyPath, string valName)
        {
            WriteToLog($"Cannot read {valName} from {keyPath}", "red");

            // fallback logic
            // e.g. "%USERPROFILE%\Saved Games"
            string profileDir = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Saved Games");
            this.AppsDir = Path.Combine(profileDir, "DraroNo", "FoxVox");

            DraroNoBMS_VaPlugin.setup.DraroNoLogger.Log($"Cannot read {valName} from {keyPath}");
            WriteToLog($"Cannot read {valName} from {keyPath}. Setting to {AppsDir}", "orange");
            Console.Beep();
        }

        /// <summary>
        /// Clears only Context and the Command fields; the static variable stores, AppsDir and
        /// listening state keep their values.
        /// </summary>
        public void Reset()
        {
            ResetContext();
            Command.Reset();
        }

        /// <summary>
        /// Lets outside code notify LogEntryAdded subscribers; nothing happens when there are none.
        /// </summary>
        public void RaiseLogEntryAddedEvent(DateTime date, string message, string iconColor)
        {
            LogEntryAdded?.Invoke(date, message, iconColor);
        }

        public string PluginPath()
        {
            return $@"{AppsDir}\JanJan FV BMS F16\PribeTia.dll";
        }

        public void InitvaProxy()
        {
            var channels = new Dictionary<string, string>();
        }

        //
        // Summary:
        //     Writes a line of text to the console and the FoxVox log
        //    
        // Parameters:
        //   message:
        //     The line of text that should be written to the log
        //
        //   color:
        //     blank transparent yellow gray red blue green orange purple white yellowgreen default
        public void WriteToLog(string message, string color)
        {
            // Gray stays the console color when the name does not parse.
            var consoleColor = ConsoleColor.Gray; // Default color
            string consoleColorName = color;

            // If pink isn't found in the Enum, you can map it to a valid color
            if (color == "pink")
            {
                // These remaps compare exactly, so only the lowercase spellings pink and orange
                // get them. For example, "Pink" fails to parse and the console falls back to Gray.
                consoleColorName = "Magenta"; // Map pink to Magenta
            }

            // If orange isn't found in the Enum, you can map it to a valid color
            if (color == "orange")
            {
                consoleColorName = "Yellow"; // Map orange to Yellow
            }

            // Parsing ignores case, so "blue" gives ConsoleColor.Blue. A name that ConsoleColor
            // lacks, such as blank, prints a "no such color" line and keeps Gray.
            try
            {
                // Parse the color string to ConsoleColor Enum
                consoleColor = (ConsoleColor)Enum.Parse(typeof(ConsoleColor), consoleColorName, true);
            }
            catch (Exception)
            {
                Console.WriteLine($"{consoleColorName}, no such color");
            }

            // Map the color to Color class for FoxVox
            Color foxVoxColor;
            // The host color is chosen from the original name, lowercased. So orange shows as
            // Color.Orange for the host but yellow on the console, and blank is transparent for
            // the host but gray on the console.
            switch (color.ToLowerInvariant())
            {
                case "red":
                    foxVoxColor = Color.Red;
                    break;
                case "blue":
                    foxVoxColor = Color.Blue;
                    break;
                case "green":
                    foxVoxColor = Color.Green;
                    break;
                case "yellow":
                    foxVoxColor = Color.Yellow;
                    break;
                case "orange":
                    foxVoxColor = Color.Orange;
                    break;
                case "purple":
                    foxVoxColor = Color.Purple;
                    break;
                case "blank":
                    foxVoxColor = Color.Transparent;
                    break;
                case "black":
                    foxVoxColor = Color.Black;
                    break;
                case "gray":
                    foxVoxColor = Color.Gray;
                    break;
                case "pink":
                    foxVoxColor = Color.Magenta;
                    break; // Map pink to Magenta
                // Any other name, including white, gives White for the host.
                default:
                    foxVoxColor = Color.White;
                    break; // White is not an option in ConsoleColor
            }

            // Set the console color
            Console.ForegroundColor = consoleColor;

            // Log the message to the console
            Console.WriteLine("JJ:" + message);

            // Log the message to FoxVox
            FVMessage?.Invoke("JJ:" + message, foxVoxColor);
        }

        /// <summary>
        /// Unlike the string overload, this writes the message without the JJ: prefix and passes
        /// the Color straight to the host.
        /// </summary>
        public void WriteToLog(string message, Color color)
        {
            ConsoleColor consoleColor;
            try
            {
                // Color.Name is matched to ConsoleColor ignoring case. Color.DarkBlue gives
                // DarkBlue and Color.Cyan gives Cyan, while names that ConsoleColor lacks, such as
                // Orange, fall back to Gray.
                consoleColor = (ConsoleColor)Enum.Parse(typeof(ConsoleColor), color.Name, true);
            }
            catch
            {
                consoleColor = ConsoleColor.Gray;
            }
            Console.ForegroundColor = consoleColor;
            Console.WriteLine(message);
            FVMessage?.Invoke(message, color);
        }


        public void SetContext(string value)
        {
            Context = value;
        }

        public void ResetContext()
        {
            Context = string.Empty;
        }

        /// <summary>
        /// Unknown names give null here, while GetInt and GetDecimal give 0, so those two cannot
        /// tell an unset variable from a stored zero.
        /// </summary>
        public string GetText(string varName)
        {
            if (_vaProxyStringDict.TryGetValue(varName, out var val))
            {
                return val;
            }

            return null;
        }

        public void SetText(string varName, string value)
        {
            // The setters add or overwrite entries; no method removes a variable.
            _vaProxyStringDict[varName] = value;
        }

        public int GetInt(string varName)
        {
            if (_vaProxyIntDict.TryGetValue(varName, out var val))
            {
                return val;
            }
            else
            {
                return 0;
            }
        }

        public void SetInt(string varName, int value)
        {
            _vaProxyIntDict[varName] = value;
        }

        public decimal GetDecimal(string varName)
        {
            if (_vaProxyDecDict.TryGetValue(varName, out var val))
            {
                return val;
            }
            else
            {
                return 0;
            }
        }

        public bool GetListeningEnabled()
        {
            return IsListening;
        }

        public void SetListeningEnabled(bool isOn)
        {
            IsListening = isOn ? true : false;
        }

        public void SetDecimal(string varName, decimal value)
        {
            _vaProxyDecDict[varName] = value;
        }

        /// <summary>
        /// Returns null for an unset name, so callers can tell it apart from a stored false.
        /// </summary>
        public bool? GetBoolean(string varName)
        {
            if (_vaProxyBooleanDict.TryGetValue(varName, out var val))
            {
                return val;
            }

            return null;
        }

        public void SetBoolean(string varName, bool value)
        {
            _vaProxyBooleanDict[varName] = value;
        }
    }
}
