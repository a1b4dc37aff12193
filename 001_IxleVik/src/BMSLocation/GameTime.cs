using Microsoft.VisualBasic.CompilerServices;

namespace BMSLocation
{
    // a campaign time as CampLib writes it: "day, hh:mm:ss" (no day is day 1), with ":mmm" after the seconds when withMilliseconds
    public class GameTime
    {
        public int Day = 1;
        public int Hour;
        public int Minute;
        public int Second;
        public int Millisecond;

        public GameTime(string time, bool withMilliseconds)
        {
            string[] dayAndClock = (time ?? "").Split(',');
            string clock = dayAndClock[dayAndClock.Length - 1];
            if (dayAndClock.Length > 1 && Versioned.IsNumeric(dayAndClock[0]))
            {
                Day = Conversions.ToInteger(dayAndClock[0]);
            }

            string[] parts = clock.Split(':');
            int[] values = new int[4];
            for (int i = 0; i < parts.Length && i < values.Length; i++)
            {
                if (Versioned.IsNumeric(parts[i]))
                {
                    values[i] = Conversions.ToInteger(parts[i]);
                }
            }

            Hour = values[0];
            Minute = values[1];
            Second = values[2];
            Millisecond = withMilliseconds ? values[3] : 0;
        }
    }
}
