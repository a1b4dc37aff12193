using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DraroNoBMS_VaPlugin.setup
{
    public static class Resource
    {
        public static string PluginDir => Path.GetDirectoryName(typeof(Resource).Assembly.Location);

        // the words and terms of a file, separated by lines or commas, lower case; none when the file is missing
        public static List<string> ReadWordsFromFile(string path)
        {
            if (!File.Exists(path)) return new List<string>();

            return File.ReadAllLines(path)
                .SelectMany(line => line.Split(','))
                .Select(word => word.Trim().ToLowerInvariant())
                .Where(word => word != "")
                .Distinct()
                .ToList();
        }
    }
}
