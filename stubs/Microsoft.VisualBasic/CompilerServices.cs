// Stand-in for the Visual Basic runtime's compiler services (conversions, comparisons, late binding), the members this program calls.
using System;
using System.Globalization;
using System.Reflection;

namespace Microsoft.VisualBasic.CompilerServices
{
    public static partial class Versioned
    {
        public static bool IsNumeric(object expression)
        {
            if (expression is char[] chars) expression = new string(chars);
            if (expression is string || expression is char)
                return Conversions.TryParseDouble(expression.ToString(), out _);
            if (!(expression is IConvertible convertible)) return false;
            switch (convertible.GetTypeCode())
            {
                case TypeCode.Boolean: case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }

    public static partial class Operators
    {
        // -1, 0 or 1; Nothing is the empty string; a text compare ignores case
        public static int CompareString(string left, string right, bool textCompare)
        {
            left = left ?? "";
            right = right ?? "";
            int result = textCompare
                ? CultureInfo.CurrentCulture.CompareInfo.Compare(left, right, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth)
                : string.CompareOrdinal(left, right);
            return Math.Sign(result);
        }

        public static object AddObject(object left, object right)
        {
            if (left is string && right is string) return (string)left + (string)right;
            if (left == null) return right ?? 0;
            if (right == null) return left;
            if (IsIntegral(left) && IsIntegral(right))
            {
                // Here a Long sum that overflows throws OverflowException, while the VB runtime
                // widens it to Decimal. Byte and Short sums also come back as Integer here, not in
                // their own type as in VB.
                long sum = checked(Convert.ToInt64(left) + Convert.ToInt64(right));
                return sum >= int.MinValue && sum <= int.MaxValue && !(left is long) && !(right is long) ? (object)(int)sum : sum;
            }
            return Conversions.ToDouble(left) + Conversions.ToDouble(right);
        }

        private static bool IsIntegral(object value) =>
            value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint || value is long;
    }

    public static partial class ProjectData
    {
        [ThreadStatic] private static Exception projectError;

        /// <summary>
        /// This stub only keeps the exception, while the VB runtime's SetProjectError also fills
        /// the Err object from it.
        /// </summary>
        public static void SetProjectError(Exception ex) { projectError = ex; }
        public static void ClearProjectError() { projectError = null; }
    }

    public static partial class Conversions
    {
        private const NumberStyles Number = NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol;

        /// <summary>
        /// This stub parses strings only as culture decimal numbers. The VB runtime also accepts
        /// hex and octal forms such as "&amp;H1F", which this stub rejects, so IsNumeric and the
        /// string conversions give different results for them.
        /// </summary>
        internal static bool TryParseDouble(string value, out double result)
        {
            result = 0;
            if (value == null) return false;
            value = value.Trim();
            return double.TryParse(value, Number, CultureInfo.CurrentCulture, out result);
        }

        private static double ParseDouble(string value)
        {
            if (value == null) return 0;
            if (!TryParseDouble(value, out double result))
                throw new InvalidCastException($"Conversion from string \"{value}\" to type 'Double' is not valid.");
            return result;
        }

        // a number of any type, or a string parsed as VB parses it; True is -1
        private static double ToNumber(object value)
        {
            switch (value)
            {
                case null: return 0;
                case string s: return ParseDouble(s);
                case bool b: return b ? -1 : 0;
                case char _: throw new InvalidCastException("Conversion from type 'Char' to a number is not valid.");
                case IConvertible c: return c.ToDouble(CultureInfo.CurrentCulture);
                default: throw new InvalidCastException($"Conversion from type '{value.GetType().Name}' to a number is not valid.");
            }
        }

        private static double Rounded(object value) => Math.Round(ToNumber(value), MidpointRounding.ToEven);

        public static int ToInteger(string value) => checked((int)Rounded(value));
        public static int ToInteger(object value) => checked((int)Rounded(value));
        public static short ToShort(string value) => checked((short)Rounded(value));
        public static short ToShort(object value) => checked((short)Rounded(value));
        public static byte ToByte(string value) => checked((byte)Rounded(value));
        public static byte ToByte(object value) => checked((byte)Rounded(value));
        public static uint ToUInteger(string value) => checked((uint)Rounded(value));
        public static uint ToUInteger(object value) => checked((uint)Rounded(value));
        public static double ToDouble(string value) => ParseDouble(value);
        public static double ToDouble(object value) => ToNumber(value);
        public static float ToSingle(string value) => (float)ParseDouble(value);
        public static float ToSingle(object value) => (float)ToNumber(value);

        public static bool ToBoolean(string value)
        {
            if (value == null) return false;
            if (bool.TryParse(value.Trim(), out bool b)) return b;
            return ParseDouble(value) != 0;
        }

        public static bool ToBoolean(object value) => value is bool b ? b : value is string s ? ToBoolean(s) : ToNumber(value) != 0;

        public static char ToChar(string value) => string.IsNullOrEmpty(value) ? '\0' : value[0];
        public static char ToChar(object value) => value == null ? '\0' : value is char c ? c : value is string s ? ToChar(s) :
            throw new InvalidCastException($"Conversion from type '{value.GetType().Name}' to type 'Char' is not valid.");

        public static char[] ToCharArrayRankOne(string value) => value == null ? new char[0] : value.ToCharArray();
        public static char[] ToCharArrayRankOne(object value) => value is char[] chars ? chars : ToCharArrayRankOne((string)value);

        public static string ToString(bool value) => value ? "True" : "False";
        public static string ToString(byte value) => value.ToString();
        public static string ToString(char value) => value.ToString();
        public static string ToString(short value) => value.ToString();
        public static string ToString(ushort value) => value.ToString();
        public static string ToString(int value) => value.ToString();
        public static string ToString(uint value) => value.ToString();
        public static string ToString(long value) => value.ToString();
        public static string ToString(ulong value) => value.ToString();
        public static string ToString(float value) => value.ToString(CultureInfo.CurrentCulture);
        public static string ToString(double value) => value.ToString("G", CultureInfo.CurrentCulture);
        public static string ToString(decimal value) => value.ToString("G", CultureInfo.CurrentCulture);

        public static string ToString(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return s;
                case bool b: return ToString(b);
                case char[] chars: return new string(chars);
                case float f: return ToString(f);
                case double d: return ToString(d);
                case IConvertible c: return c.ToString(CultureInfo.CurrentCulture);
                default: throw new InvalidCastException($"Conversion from type '{value.GetType().Name}' to type 'String' is not valid.");
            }
        }
    }

    // late binding by name: the fields of an object
    public static partial class NewLateBinding
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

        /// <summary>
        /// This stub binds fields only and ignores the arguments, argument names, type arguments
        /// and copyBack. The VB runtime also binds properties and methods and passes the arguments
        /// to them.
        /// </summary>
        public static object LateGet(object instance, Type type, string memberName, object[] arguments, string[] argumentNames, Type[] typeArguments, bool[] copyBack)
        {
            type = type ?? instance.GetType();
            var field = type.GetField(memberName, Members);
            if (field == null) throw new MissingMemberException(type.Name, memberName);
            return field.GetValue(instance);
        }

        /// <summary>
        /// This stub takes the last argument as the value and sets a field only. The VB runtime
        /// also sets properties, using the other arguments as indexes.
        /// </summary>
        public static void LateSet(object instance, Type type, string memberName, object[] arguments, string[] argumentNames, Type[] typeArguments)
        {
            type = type ?? instance.GetType();
            object value = arguments[arguments.Length - 1];
            var field = type.GetField(memberName, Members);
            if (field == null) throw new MissingMemberException(type.Name, memberName);
            field.SetValue(instance, Converted(value, field.FieldType));
        }

        private static object Converted(object value, Type to) =>
            value == null || to.IsInstanceOfType(value) || !(value is IConvertible) ? value : Convert.ChangeType(value, to, CultureInfo.CurrentCulture);
    }
}
