// Stand-in for BMS Manual Finder, the maker's separate program that finds a term in the Falcon BMS manuals, which can't be
// had here. It searches nothing: it writes the terms it was started with, one line each, to the log file beside it.
using System;
using System.IO;
using System.Reflection;

namespace BMSManualFinder
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string log = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".log");
            File.AppendAllLines(log, args);
            Console.WriteLine($"BMS Manual Finder stand-in: asked for {string.Join(", ", args)}");
        }
    }
}
