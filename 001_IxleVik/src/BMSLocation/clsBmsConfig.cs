using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BMSLocation
{
    // where the table readers take the objectives' data from; 0 makes them read the theater's ObjectiveRelatedData files first
    public enum ObjectiveDataReadModeEnum
    {
        TDFS_INSTALLATION = 0,
        DATABASE_FILES = 1
    }

    // reads the "set key value" lines of Falcon BMS.cfg and Falcon BMS User.cfg; as in BMS, the last line of a key wins
    public class clsBmsConfig
    {
        private readonly clsStringHelper SH = new clsStringHelper();

        public bool ReadBmsCfgBool(string cfgFile, string key)
        {
            bool found = false;
            return ReadBmsCfgBool(cfgFile, key, ref found);
        }

        // BMS writes 1 and 0; a value that is no number counts as absent
        public bool ReadBmsCfgBool(string cfgFile, string key, ref bool found)
        {
            string value = ReadBmsCfgString(cfgFile, key, ref found);
            found = found && Versioned.IsNumeric(value);
            return found && Conversions.ToDouble(value) != 0;
        }

        public int ReadBmsCfgInteger(string cfgFile, string key, ref bool found)
        {
            string value = ReadBmsCfgString(cfgFile, key, ref found);
            found = found && Versioned.IsNumeric(value);
            return found ? Conversions.ToInteger(value) : 0;
        }

        public string ReadBmsCfgString(string cfgFile, string key)
        {
            bool found = false;
            return ReadBmsCfgString(cfgFile, key, ref found);
        }

        // the value without its quotes; "" and found = false when the file or the key is absent
        public string ReadBmsCfgString(string cfgFile, string key, ref bool found)
        {
            found = false;
            string value = "";
            if (!File.Exists(cfgFile))
            {
                return value;
            }

            foreach (string entireLine in File.ReadAllLines(cfgFile))
            {
                string line = Strings.Trim(entireLine.Replace('\t', ' '));
                if (SH.IsComment(line) || Operators.CompareString(Strings.LCase(Strings.Mid(line, 1, 4)), "set ", false) != 0)
                {
                    continue;
                }

                line = Strings.Trim(Strings.Mid(line, 5));
                int space = SH.FirstSpace(line);
                if (space == line.Length || Operators.CompareString(Strings.LCase(Strings.Mid(line, 1, space - 1)), Strings.LCase(key), false) != 0)
                {
                    continue;
                }

                string rest = Strings.Trim(Strings.Mid(line, space + 1));
                if (rest.StartsWith("\""))
                {
                    int close = rest.IndexOf('"', 1);
                    value = close == -1 ? rest.Substring(1) : rest.Substring(1, close - 1);
                }
                else
                {
                    space = SH.FirstSpace(rest);
                    value = space == rest.Length ? rest : Strings.Mid(rest, 1, space - 1);
                }

                found = true;
            }

            return value;
        }
    }
}
