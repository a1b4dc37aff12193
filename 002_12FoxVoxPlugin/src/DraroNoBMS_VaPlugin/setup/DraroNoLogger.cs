/*
 * Writes timestamped lines to a log file under the host's AppsDir. Log queues each line in a list
 * shared under one lock, and appends the whole list only once the AppsDir is set and its folder
 * exists, so lines that waited come out in order. CreateLogEntryFile creates the folder, empties
 * the file unless appending, then logs a start line.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DraroNoBMS_VaPlugin.setup
{
    // The plugin's log: DraroNoFV.log in the plugin's AppsDir. Entries made before the AppsDir is known wait for CreateLogEntryFile.
    public static class DraroNoLogger
    {
        private static readonly List<string> Pending = new List<string>();
        private static readonly object Lock = new object();

        public static string LogFile =>
            string.IsNullOrEmpty(Globals.vaProxy?.AppsDir) ? null : Path.Combine(Globals.vaProxy.AppsDir, "DraroNoFV.log");

        public static void CreateLogEntryFile(bool append)
        {
            lock (Lock)
            {
                if (LogFile == null) return;
                Directory.CreateDirectory(Globals.vaProxy.AppsDir);
                if (!append) File.WriteAllText(LogFile, "");
            }
            Log($"{Globals.PluginName} {Globals.PluginVersion} log started");
        }

        public static void Log(string message)
        {
            lock (Lock)
            {
                Pending.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}");
                // Without a host AppsDir or its folder, the entry stays in Pending, and the next
                // Log that finds both writes it together with the rest.
                if (LogFile == null || !Directory.Exists(Globals.vaProxy.AppsDir)) return;
                File.AppendAllLines(LogFile, Pending);
                Pending.Clear();
            }
        }

        public static void LogException(Exception e, string where)
        {
            Log($"Exception in {where}: {e}");
        }

        public static void LogError(Exception e)
        {
            Log($"Error: {e}");
        }
    }
}
