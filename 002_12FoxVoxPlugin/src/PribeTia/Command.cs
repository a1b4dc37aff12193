/*
 * Holds the text parts of one recognized command: a name, a wildcard key, before and after strings
 * and ten numbered segments. vaProxy owns one instance, and its Reset clears this instance before
 * each dispatch, so values never carry over from the previous utterance.
 */
using System.Collections.Generic;

namespace PribeTia
{
    public class Command
    {
        private string _name;
        private string _wildCardKey;
        private string _before;
        private string _after;
        /// <summary>
        /// There are always ten slots, indexes 0 to 9, because nothing adds or removes entries.
        /// SetSegment and Segment therefore throw ArgumentOutOfRangeException outside that range.
        /// readonly fixes only the list reference, so callers can still change entries.
        /// </summary>
        public readonly List<string> Segments = new List<string>
        {
            "Not set",
            "Not set",
            "Not set",
            "Not set",
            "Not set",
            "Not set",
            "Not set",
            "Not set",
            "Not set",
            "Not set"
        };

        public void Reset()
        {
            // The string fields are null until they are first set or reset; after Reset they are
            // empty strings.
            _name = string.Empty;
            _wildCardKey = string.Empty;
            _before = string.Empty;
            _after = string.Empty;
            for (var i = 0; i < Segments.Count; i++)
            {
                Segments[i] = "Not set";
            }
        }

        public void SetName(string name)
        {
            _name = name;
        }

        public string GetName(string name)
        {
            return _name;
        }

        public void SetWildCardKey(string key)
        {
            _wildCardKey = key;
        }

        public void SetBefore(string key)
        {
            _before = key;
        }

        public void SetAfter(string key)
        {
            _after = key;
        }

        public void SetSegment(int segment, string value)
        {
            Segments[segment] = value;
        }

        public string Segment(int segment)
        {
            return Segments[segment];
        }

        public string Name()
        {
            return _name;
        }

        public string WildcardKey()
        {
            return _wildCardKey;
        }

        public string Before()
        {
            return _before;
        }

        public string After()
        {
            return _after;
        }


    }
}
