using System.Collections.Generic;

namespace DraroNoBMS_VaPlugin.commands.sim
{
    // An ICP (up-front controls) command: a spoken prefix, then one of its number phrases, e.g. "set steerpoint" "[1..99]".
    public class IcpCmd
    {
        public string VaPrefix;
        public string PrePhrase;
        public List<string> PostPhrases = new List<string>();
        public string VaPhrase;
        public string Keys;
    }
}
