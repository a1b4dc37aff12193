/*
 * Holds text segments and the parts around a wildcard key; Segments starts empty and the strings
 * start null.
 */
using System.Collections.Generic;

namespace PribeTia.VaWrapper
{
    public class ParsedResult
    {
        public List<string> Segments { get; set; } = new List<string>();
        public string WildcardKey { get; set; } = null;
        public string BeforeWildcard { get; set; } = null;
        public string AfterWildcard { get; set; } = null;
    }

}
