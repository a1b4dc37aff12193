// Stand-in for the Visual Basic runtime's string functions (Microsoft.VisualBasic.Strings), the members this program calls.
using System;

namespace Microsoft.VisualBasic
{
    public enum CompareMethod { Binary = 0, Text = 1 }

    public static partial class Constants
    {
        public const string vbCrLf = "\r\n";
        public const string vbTab = "\t";
    }

    public static partial class Conversion { }

    public static partial class Strings
    {
        // 1-based, as VB's Mid
        public static string Mid(string str, int start)
        {
            if (start < 1) throw new ArgumentException("Argument 'Start' must be greater than zero.");
            if (str == null || start > str.Length) return "";
            return str.Substring(start - 1);
        }

        public static string Mid(string str, int start, int length)
        {
            if (length < 0) throw new ArgumentException("Argument 'Length' must be greater or equal to zero.");
            string rest = Mid(str, start);
            return length >= rest.Length ? rest : rest.Substring(0, length);
        }

        public static string Left(string str, int length)
        {
            if (length < 0) throw new ArgumentException("Argument 'Length' must be greater or equal to zero.");
            if (str == null) return "";
            return length >= str.Length ? str : str.Substring(0, length);
        }

        public static string Right(string str, int length)
        {
            if (length < 0) throw new ArgumentException("Argument 'Length' must be greater or equal to zero.");
            if (str == null) return "";
            return length >= str.Length ? str : str.Substring(str.Length - length);
        }

        public static string Trim(string str) => str == null ? "" : str.Trim(' ');

        public static string LCase(string value) => value?.ToLower();

        public static int InStr(string string1, string string2, CompareMethod compare = CompareMethod.Binary) =>
            InStr(1, string1, string2, compare);

        /// <summary>
        /// The compare argument is ignored here and the search is always ordinal, so
        /// CompareMethod.Text stays case-sensitive; in Visual Basic it makes the search ignore
        /// case.
        /// </summary>
        public static int InStr(int start, string string1, string string2, CompareMethod compare = CompareMethod.Binary)
        {
            if (start < 1) throw new ArgumentException("Argument 'Start' must be greater than zero.");
            if (string.IsNullOrEmpty(string1) || start > string1.Length) return 0;
            if (string.IsNullOrEmpty(string2)) return start;
            return string1.IndexOf(string2, start - 1, StringComparison.Ordinal) + 1;
        }

        /// <summary>
        /// The compare argument is ignored here and matching is always ordinal, whereas Visual
        /// Basic honours CompareMethod.Text.
        /// </summary>
        public static string Replace(string expression, string find, string replacement, int start = 1, int count = -1, CompareMethod compare = CompareMethod.Binary)
        {
            if (expression == null) return null;
            string text = Mid(expression, start);
            if (string.IsNullOrEmpty(find) || count == 0) return text;

            var result = new System.Text.StringBuilder();
            int at = 0, done = 0, found;
            while ((count < 0 || done < count) && (found = text.IndexOf(find, at, StringComparison.Ordinal)) >= 0)
            {
                result.Append(text, at, found - at).Append(replacement);
                at = found + find.Length;
                done++;
            }
            return result.Append(text.Substring(at)).ToString();
        }

        /// <summary>
        /// The compare argument is ignored here and delimiters always match ordinally, whereas
        /// Visual Basic honours CompareMethod.Text.
        /// </summary>
        public static string[] Split(string expression, string delimiter = " ", int limit = -1, CompareMethod compare = CompareMethod.Binary)
        {
            if (string.IsNullOrEmpty(expression)) return new[] { "" };
            if (string.IsNullOrEmpty(delimiter) || limit == 1) return new[] { expression };

            var parts = new System.Collections.Generic.List<string>();
            int at = 0, found;
            while ((limit < 0 || parts.Count < limit - 1) && (found = expression.IndexOf(delimiter, at, StringComparison.Ordinal)) >= 0)
            {
                parts.Add(expression.Substring(at, found - at));
                at = found + delimiter.Length;
            }
            parts.Add(expression.Substring(at));
            return parts.ToArray();
        }

        // .NET format strings, as VB's Format uses them for numbers
        public static string Format(object expression, string style = "")
        {
            if (expression == null) return "";
            if (string.IsNullOrEmpty(style) || !(expression is IFormattable formattable)) return expression.ToString();
            return formattable.ToString(style, null);
        }
    }

    public static partial class Information
    {
        public static bool IsNumeric(object expression) => CompilerServices.Versioned.IsNumeric(expression);

        public static bool IsNothing(object expression) => expression == null;

        public static int UBound(Array array, int rank = 1)
        {
            if (array == null) throw new ArgumentNullException(nameof(array));
            return array.GetUpperBound(rank - 1);
        }

        public static int LBound(Array array, int rank = 1)
        {
            if (array == null) throw new ArgumentNullException(nameof(array));
            return array.GetLowerBound(rank - 1);
        }
    }
}
