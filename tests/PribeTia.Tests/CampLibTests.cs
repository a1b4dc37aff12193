/*
 * Tests CampLib's conversions between Falcon codes and display text, and its time, distance and
 * bearing helpers. Most checks are round trips: a value is turned into text and back, and it must
 * come back unchanged. Other checks pin the fallbacks CampLib uses for unknown input and the exact
 * text of its output formats.
 */
using System.Linq;
using BMSUtils;
using Xunit;

namespace PribeTia.Tests
{
    public class CampLibTests
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so each test gets its own CampLib and no
        /// state carries from one test to another.
        /// </summary>
        private readonly CampLib lib = new CampLib();

        [Fact]
        public void Domain_class_and_type_names_convert_both_ways()
        {
            for (byte domain = 1; domain <= 7; domain++)
                Assert.Equal(domain, lib.DomainToInteger(lib.DomainToString(domain)));
            for (byte eClass = 0; eClass <= 13; eClass++)
                Assert.Equal(eClass, lib.ClassToInteger(lib.ClassToString(eClass)));
            // Unknown input has fixed fallbacks: domain 9 gives "Unknown" and class name "Tree"
            // gives -1.
            Assert.Equal(("Unknown", -1), (lib.DomainToString(9), lib.ClassToInteger("Tree")));

            int named = 0;
            for (byte domain = 1; domain <= 7; domain++)
                for (byte eClass = 0; eClass <= 13; eClass++)
                    for (byte type = 1; type <= 40; type++)
                    {
                        string name = lib.TypeToString(domain, eClass, type);
                        // A type name with no letter at all, such as a number given back as text,
                        // is skipped, because only real names have to convert back.
                        if (!name.Any(char.IsLetter))
                            continue;
                        named++;
                        Assert.True(type == lib.TypeToInteger(domain, eClass, name), $"{domain}/{eClass}/{type} {name}");
                    }
            // Of the 7 x 14 x 40 = 3920 combinations checked, more than 50 must have names, so an
            // almost empty type table fails here.
            Assert.True(named > 50);
            // Sub-types also fall back to their number as text: 1/8/3/4 is "GUN", while 1/8/3/7
            // gives "7".
            Assert.Equal(("GUN", "7"), (lib.SubTypeToString(1, 8, 3, 4), lib.SubTypeToString(1, 8, 3, 7)));

            Assert.Equal(("Wheeled", "IncendairyDam"), (lib.MoveTypeToString(2), lib.DamageDataTypeToString(4)));
            Assert.Equal(("CritTaxiPt", "99"), (lib.PointTypesToString(19), lib.PointTypesToString(99)));
            Assert.Equal(("SAMListType", "TrackListType"), (lib.PointListTypesToString(4), lib.PointListTypesToString(17)));

            // FixName cuts the text at the first NUL or line break and trims spaces; a string of
            // only spaces gives "".
            Assert.Equal(("Kunsan", "Osan AB", ""), (lib.FixName("Kunsan\0junk"), lib.FixName("  Osan AB \r\nx"), lib.FixName("   ")));
            // 11 and 113 take "th" while 21 and 102 take "st" and "nd", so the teens are judged by
            // their last two digits and not by the last digit alone.
            Assert.Equal(new[] { "st", "nd", "rd", "th", "th", "st", "nd", "th" }, new[] { 1, 2, 3, 4, 11, 21, 102, 113 }.Select(lib.GetNumExt));
        }

        [Fact]
        public void Actions_formations_and_orders_convert_both_ways()
        {
            // The loop starts at -1, so -1 must round-trip too, even though -1 is also what an
            // unknown action name gives.
            for (int action = -1; action <= 26; action++)
                Assert.Equal(action, lib.ActionInteger(lib.ActionString(action)));
            // WpActionString returns an object that is cast to string; numbers in 0..50 whose text
            // is empty are gaps and are left out.
            foreach (int action in Enumerable.Range(0, 51).Where(a => (string)lib.WpActionString(a) != ""))
                Assert.Equal(action, lib.WpActionInteger((string)lib.WpActionString(action)));
            for (int formation = -1; formation <= 14; formation++)
                Assert.Equal(formation, lib.FormationInteger(lib.FormationString(formation)));
            // GroundFormationInteger returns a string, so the result is compared with
            // formation.ToString(); numbers 2 and above 6 are not checked.
            foreach (int formation in new[] { 0, 1, 3, 4, 5, 6 })
                Assert.Equal(formation.ToString(), lib.GroundFormationInteger(lib.GroundFormationString(formation)));
            for (int order = 0; order <= 12; order++)
                Assert.Equal(order, lib.OrdersInteger(lib.OrdersString(order)));
            Assert.Equal((-1, -1, "-1"), (lib.ActionInteger("Loiter about"), lib.WpActionInteger("DANCE"), lib.GroundFormationInteger("BLOB")));
        }

        [Fact]
        public void Campaign_times_convert_both_ways()
        {
            // 86400000 ms is one day and days count from 1, so this value, 117015250 ms, reads as
            // day 2.
            const uint time = 86400000 + 8 * 3600000 + 30 * 60000 + 15000 + 250;    // day 2, 08:30:15.250
            Assert.Equal("2, 08:30:15", lib.GetTimeDay(time));
            Assert.Equal("2, 08:30", lib.GetTimeDayNoSec(time));
            Assert.Equal("2, 08:30:15:250", lib.GetTimeDayMilSec(time));
            Assert.Equal(("08:30:15", "30:15"), (lib.GetTime(time), lib.GetTimeNoHour(time)));
            Assert.Equal(new[] { "2", "08", "30", "15", "250" }, new[] { lib.GetDay(time), lib.GetHour(time), lib.GetMin(time), lib.GetSec(time), lib.GetMilSec(time) });

            // Text without milliseconds converts back to time - 250. Text without a day counts as
            // day 1: "08:00:05" gives 28805000.
            Assert.Equal(time - 250, lib.TimeToInteger("2, 08:30:15"));
            Assert.Equal(8 * 3600000u + 5000, lib.TimeToInteger("08:00:05"));
            // Text that does not parse gives 0, or the second argument when one is passed.
            Assert.Equal((0u, 1234u), (lib.TimeToInteger("noon"), lib.TimeToInteger("noon", 1234)));
            Assert.Equal(time - 250, lib.TimesToInteger("2", "08", "30", "15"));
            Assert.Equal(time, lib.TimesToInteger("2", "08", "30", "15", "250"));
        }

        [Fact]
        public void Exact_times_keep_their_whole_minutes_and_seconds()
        {
            // Zero minutes, seconds and milliseconds keep their padding, as "00" and "000".
            const uint time = 86400000 + 13 * 3600000 + 47 * 60000;    // day 2, 13:47:00
            Assert.Equal(new[] { "2, 13:47:00", "47", "00", "000" }, new[] { lib.GetTimeDay(time), lib.GetMin(time), lib.GetSec(time), lib.GetMilSec(time) });
            Assert.Equal(new[] { "1, 00:00:13", "1, 00:00:13:000", "00:00:13", "00:13", "13", "000" },
                new[] { lib.GetTimeDay(13000), lib.GetTimeDayMilSec(13000), lib.GetTime(13000), lib.GetTimeNoHour(13000), lib.GetSec(13000), lib.GetMilSec(13000) });
        }

        [Fact]
        public void Mission_names_convert_both_ways_before_and_since_4_35()
        {
            // Since 4.35 (arguments 35, 20088) missions 0..50 round-trip; before it (34, 0) only
            // 0..41 do. Mission 41 has a different name in each table.
            for (int mission = 0; mission <= 50; mission++)
                Assert.Equal(mission, lib.AmisInteger(lib.AmisString(mission, 35, 20088), 35, 20088));
            for (int mission = 0; mission <= 41; mission++)
                Assert.Equal(mission, lib.AmisInteger(lib.AmisString(mission, 34, 0), 34, 0));
            Assert.Equal(("AMIS_OTHER", "AMIS_RELOCATE"), (lib.AmisString(41, 34, 0), lib.AmisString(41, 35, 20088)));
            // Names are matched without regard to case: "amis_cas" gives 22.
            Assert.Equal((22, 50), (lib.AmisInteger("amis_cas", 35, 20088), lib.AmisInteger("AMIS_OTHER", 35, 20088)));
        }

        [Fact]
        public void Distances_and_bearings_between_points()
        {
            // (1,1) to (4,5) gives dx 3 and dy 4, so the distance is 5.
            Assert.Equal(5.0, lib.GridDistance(1, 1, 4, 5));
            Assert.Equal(5f, lib.GetDistFeet(-1f, 2f, 2f, -2f));
            Assert.Equal(10.0, lib.GetDistFeet(0f, 0f, 0f, 10f * lib.NM_TO_FT) * lib.FT_TO_NM, 0.01);
            // A bearing along +x gives 360, not 0, and along +y gives 90, so x points north and y
            // points east.
            Assert.Equal(new[] { 360f, 90f, 180f, 270f, 45f }, new[]
            {
                (float)lib.GetBearingFeet(0f, 0f, 10f, 0f), (float)lib.GetBearingFeet(0f, 0f, 0f, 10f), (float)lib.GetBearingFeet(0f, 0f, -10f, 0f),
                (float)lib.GetBearingFeet(0f, 0f, 0f, -10f), (float)lib.GetBearingFeet(0f, 0f, 10f, 10f),
            });
        }
    }
}
