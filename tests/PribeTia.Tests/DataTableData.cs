/*
 * Builds test inputs for the table readers: a throwaway folder, packed little-endian records,
 * fixed-size char fields, XML tables and LZSS-packed data, plus a recursive comparer for the
 * records the readers return. TableDir makes its folder when constructed and deletes the whole
 * tree on Dispose, so a test owns it for the span of a using. Bin and Chars give byte arrays that
 * tests join into Falcon files. Lzss's output is fed to the decompressor to check that it expands
 * back to the input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace PribeTia.Tests
{
    // a lower-case temp folder "<root>/data/"; files the code names with backslashes land in <root> too
    public sealed class TableDir : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named folder under the temp path, so tests that run side by side never
        /// share files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "tables" + Guid.NewGuid().ToString("N"));

        public TableDir()
        {
            // CreateDirectory also makes any missing parents, so this creates root as well.
            Directory.CreateDirectory(Dir);
        }

        public string Dir => root + "/data/";

        public void Dispose()
        {
            // The recursive delete also removes files that tests wrote beside Dir in root.
            Directory.Delete(root, true);
        }
    }

    public static class DataTableData
    {
        // the values in Falcon's little-endian layout, one after the other (byte[] as they are)
        public static byte[] Bin(params object[] values)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            foreach (object v in values)
            {
                // Each value is written by its runtime type, so callers choose field widths by
                // casting. A bare int literal is 4 bytes and (short)2 is 2 bytes. A byte[] goes
                // out raw with no length prefix, and a short[] goes out item by item, so 64 ids
                // take 128 bytes. Any other type throws with its type name.
                switch (v)
                {
                    case byte b: w.Write(b); break;
                    case short s: w.Write(s); break;
                    case int i: w.Write(i); break;
                    case uint u: w.Write(u); break;
                    case long l: w.Write(l); break;
                    case ulong ul: w.Write(ul); break;
                    case float f: w.Write(f); break;
                    case byte[] raw: w.Write(raw); break;
                    case short[] shorts: foreach (short s in shorts) w.Write(s); break;
                    default: throw new ArgumentException(v.GetType().Name);
                }
            }
            return stream.ToArray();
        }

        // a fixed-size char field
        public static byte[] Chars(string text, int size)
        {
            // The field is zero-filled, so shorter text is padded with NULs: Chars("AIM-9L", 8)
            // gives six letters and two zero bytes. Text longer than size makes GetBytes throw.
            var field = new byte[size];
            Encoding.ASCII.GetBytes(text, 0, text.Length, field, 0);
            return field;
        }

        // an XML table as Falcon's editors write it: one element a line
        public static void Xml(string path, string root, string record, params string[] records)
        {
            var text = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<" + root + ">\n");
            for (int i = 0; i < records.Length; i++)
                text.Append("  <" + record + " Num=\"" + i + "\">\n    " + records[i].Replace("><", ">\n    <") + "\n  </" + record + ">\n");
            File.WriteAllText(path, text.Append("</" + root + ">\n").ToString());
        }

        // two records field by field: arrays item by item, floats within tol (relative above 1), char arrays and strings as text
        public static void Same(object expected, object actual, double tol, string at = "record")
        {
            // Text is checked before Array, so a char[] and a string compare as text. Trailing
            // NULs and spaces are trimmed first, so a padded field still equals the shorter
            // string.
            if (expected is char[] || expected is string || actual is char[] || actual is string)
            {
                Assert.True(Text(expected) == Text(actual), at + ": '" + Text(expected) + "' != '" + Text(actual) + "'");
            }
            else if (expected is Array e)
            {
                var a = actual as Array;
                // An actual value that is not an array, or has another length, fails here with its
                // path rather than throwing later in GetValue.
                Assert.True(a != null && a.Length == e.Length, at + ": length");
                for (int i = 0; i < e.Length; i++)
                    Same(e.GetValue(i), a.GetValue(i), tol, at + "[" + i + "]");
            }
            else if (expected is float || expected is double)
            {
                double x = Convert.ToDouble(expected), y = Convert.ToDouble(actual);
                // The tolerance is absolute up to 1 and relative above it. For x = 60762.11 and
                // tol 1e-4, a gap of up to about 6.08 passes.
                Assert.True(Math.Abs(x - y) <= tol * Math.Max(1, Math.Abs(x)), at + ": " + x + " != " + y);
            }
            else if (expected == null || expected.GetType().IsPrimitive)
            {
                // Equals compares the boxed values together with their types, so a short 1 against
                // an int 1 fails.
                Assert.True(Equals(expected, actual), at + ": " + expected + " != " + actual);
            }
            else
            {
                // Only public fields are walked, and the path grows with each step, for example
                // record[0].Lethality[1].
                foreach (var field in expected.GetType().GetFields())
                    Same(field.GetValue(expected), field.GetValue(actual), tol, at + "." + field.Name);
            }
        }

        /// <summary>
        /// Null becomes "", so a missing string equals an empty or all-NUL field.
        /// </summary>
        private static string Text(object value) => ((value is char[] c ? new string(c) : (string)value) ?? "").TrimEnd('\0', ' ');

        // Falcon's LZSS: a flags byte before each 8 items (bit set = literal byte); a match is 2 bytes,
        // (length - 2) << 4 | position >> 8 and position & 0xFF, the position in a 4096-byte window that starts at 1
        public static byte[] Lzss(byte[] data)
        {
            var packed = new List<byte>();
            int flagsAt = 0, item = 8;
            for (int at = 0; at < data.Length;)
            {
                if (item == 8)
                {
                    // Space for the next flags byte is reserved before every 8 items; bits are set
                    // in it later, one per literal.
                    flagsAt = packed.Count;
                    packed.Add(0);
                    item = 0;
                }
                int best = 0, bestFrom = 0;
                // Looking back at most 4000 bytes keeps a match inside the 4096-byte window. A
                // match may overlap the bytes it produces: "abab" can copy from two bytes back.
                for (int from = Math.Max(0, at - 4000); from < at; from++)
                {
                    int length = 0;
                    // The length stops at 17, which is the 4-bit field's maximum of 15 plus 2.
                    while (length < 17 && at + length < data.Length && data[from + length] == data[at + length])
                        length++;
                    if (length > best)
                    {
                        best = length;
                        bestFrom = from;
                    }
                }
                if (best >= 2)
                {
                    // A match of 4 bytes that starts at index 0 gives 0x20 and 0x01, the same
                    // bytes as the hand-packed input in Lzss_data_is_expanded.
                    int position = (bestFrom + 1) & 4095;
                    packed.Add((byte)((best - 2) << 4 | position >> 8));
                    packed.Add((byte)position);
                }
                else
                {
                    // A one-byte match would cost two bytes, so the byte goes out as a literal and
                    // its flag bit is set.
                    packed[flagsAt] |= (byte)(1 << item);
                    packed.Add(data[at]);
                    best = 1;
                }
                at += best;
                item++;
            }
            return packed.ToArray();
        }
    }
}
