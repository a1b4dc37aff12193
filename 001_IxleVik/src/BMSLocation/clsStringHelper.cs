using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BMSLocation
{
    // the line rules of Falcon's text files
    public class clsStringHelper
    {
        // 1-based position of the first space; the line's length when it has none, -1 for an empty line
        public int FirstSpace(string Line)
        {
            if (Operators.CompareString(Line, "", false) == 0)
            {
                return -1;
            }

            int index = 1;
            while (index != Line.Length && Operators.CompareString(Conversions.ToString(Conversions.ToChar(Strings.Mid(Line, index, 1))), " ", false) != 0)
            {
                index = checked(index + 1);
            }

            return index;
        }

        // a line starting with // or \\ is a comment
        public bool IsComment(string Line)
        {
            string start = Strings.Mid(Line, 1, 2);
            return Operators.CompareString(start, "//", false) == 0 || Operators.CompareString(start, "\\\\", false) == 0;
        }
    }
}
