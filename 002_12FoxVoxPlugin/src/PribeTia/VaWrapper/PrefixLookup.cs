/*
 * Maps string keys to values in a dictionary and also indexes every key in a character trie.
 * Callers can look up exact keys, find stored keys that begin or end an input, or enumerate
 * entries under a prefix. Add fills both structures together; the trie stores only key strings, so
 * values are always read back from the dictionary.
 */
using System;
using System.Collections.Generic;

namespace PribeTia.VaWrapper
{
    public class PrefixLookup<T>
    {
        private class TrieNode
        {
            public Dictionary<char, TrieNode> Children;
            public List<string> KeysEndingHere;

            public TrieNode()
            {
                Children = new Dictionary<char, TrieNode>();
                KeysEndingHere = new List<string>();
            }
        }

        private readonly TrieNode _root = new TrieNode();
        private readonly Dictionary<string, T> _data = new Dictionary<string, T>();

        public void Add(string key, T value)
        {
            _data[key] = value;
            var node = _root;
            foreach (var c in key)
            {
                if (!node.Children.TryGetValue(c, out var next))
                {
                    next = new TrieNode();
                    node.Children[c] = next;
                }

                node = next;
            }

            // Re-adding an existing key only replaces its value above; this check keeps the trie
            // from listing the key twice at its end node.
            if (!node.KeysEndingHere.Contains(key))
                node.KeysEndingHere.Add(key);
        }

        public bool TryGetValue(string key, out T value)
        {
            return _data.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns stored keys that are prefixes of the input, shortest first. It walks the input
        /// down the trie, comparing characters ordinally, and stops at the first character with no
        /// child. With keys "set" and "setwing", input "setwingman" yields both.
        /// </summary>
        public List<string> GetKeysWithPrefixOf(string input)
        {
            var matches = new List<string>();
            var node = _root;

            foreach (var c in input)
            {
                if (!node.Children.TryGetValue(c, out var next))
                    break;

                node = next;
                if (node.KeysEndingHere.Count > 0)
                    matches.AddRange(node.KeysEndingHere);
            }

            return matches;
        }

        /// <summary>
        /// Unlike the trie lookups, this scans every key and compares case-insensitively.
        /// </summary>
        public List<string> GetKeysWithSuffixOf(string input)
        {
            var results = new List<string>();
            foreach (var key in _data.Keys)
            {
                if (input.EndsWith(key, StringComparison.OrdinalIgnoreCase))
                {
                    results.Add(key);
                }
            }

            return results;
        }
        
        private void CollectKeys(TrieNode node, List<string> result)
        {
            result.AddRange(node.KeysEndingHere);
            foreach (var child in node.Children)
            {
                CollectKeys(child.Value, result);
            }
        }

        /// <summary>
        /// Nothing runs until the result is enumerated. An unknown prefix yields nothing; otherwise
        /// every key in the subtree is paired with its value, depth first.
        /// </summary>
        public IEnumerable<KeyValuePair<string, T>> GetValuesWithPrefix(string prefix)
        {
            var node = _root;
            foreach (var c in prefix)
            {
                if (!node.Children.TryGetValue(c, out node))
                    yield break;
            }

            var keys = new List<string>();
            CollectKeys(node, keys);
            foreach (string key in keys)
            {
                yield return new KeyValuePair<string, T>(key, _data[key]);
            }
        }
    }
}
