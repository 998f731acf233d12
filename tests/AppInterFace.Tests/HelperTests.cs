/*
 * Calls JString helpers directly with fixed inputs. They build JSON answers, compute a count and
 * unit between two dates in the modes nl, yz, tz and day, and read birth dates from ID numbers.
 */
using System;
using eroStandComm;
using JGeneral;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppInterFace.Tests
{
    /// <summary>
    /// The JGeneral rules the jobs rest on
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void CallBackCode_EmptyOneOrListFragment_IsValidJson()
        {
            // PatienCrmExsit / IfsInfoLoad with nothing found, one object, XsescInterFace's trimmed list
            JObject empty = JObject.Parse(JString.CallBackCode(StatusCode._400, "未找到\"x\"", "data", ""));
            Assert.Equal("400", (string)empty["statusCode"]);
            Assert.Equal("未找到\"x\"", (string)empty["message"]);
            Assert.Empty((JObject)empty["data"]);
            // A single object fragment becomes the data object. Two comma-joined objects come back
            // as an array of two.
            Assert.Equal("1", (string)JObject.Parse(JString.CallBackCode(StatusCode._200, "", "data", "{\"ycfid\":\"1\"}"))["data"]["ycfid"]);
            Assert.Equal(2, ((JArray)JObject.Parse(JString.CallBackCode(StatusCode._200, "", "data", "{\"a\":1},{\"a\":2}"))["data"]).Count);
        }

        [Fact]
        public void GetYzNlYl_ModesAcrossMonthAndYear()
        {
            // In nl mode the unit grows with the span: 21 days stays in days and 1 month 21 days
            // reports 1 month. n is 0 for both and holds the count only for years.
            Assert.Equal("21|0|天", Yz("nl", "2023-12-20", "2024-01-10"));
            Assert.Equal("1|0|月", Yz("nl", "2023-11-20", "2024-01-10"));
            // 1990-01-11 to 2024-01-10 is one day short of 34 years, so it gives 33. On the
            // birthday itself, even at 08:00, it gives 34.
            Assert.Equal("33|33|岁", Yz("nl", "1990-01-11", "2024-01-10"));
            Assert.Equal("34|34|岁", Yz("nl", "1990-01-10", "2024-01-10 08:00"));
            // 2023-12-25 .. 2024-03-05 (leap February) is 71 days
            Assert.Equal("10+1|10|周", Yz("yz", "2023-12-25", "2024-03-05"));
            Assert.Equal("10|10|周", Yz("tz", "2023-12-25", "2024-03-05"));
            // day mode counts calendar dates, not 24-hour spans. From 23:00 on 12-30 to 01:00 on
            // 01-02 is 26 hours, yet it gives 3.
            Assert.Equal("3|3|天", Yz("day", "2023-12-30 23:00", "2024-01-02 01:00"));
            Assert.Equal("|0|", Yz("day", "2024-01-02", "2023-12-30"));
        }

        /// <summary>
        /// Joins the three out values as text|n|unit so one comparison checks all of them.
        /// </summary>
        private static string Yz(string mode, string from, string to)
        {
            string text;
            int n;
            string unit;
            JString.GetYzNlYl(mode, DateTime.Parse(from), DateTime.Parse(to), out text, out n, out unit);
            return text + "|" + n + "|" + unit;
        }

        [Fact]
        public void IdCardtoDate_18And15Digits()
        {
            // An 18-digit number holds yyyymmdd at digits 7 to 14, and 2000-02-29 is accepted
            // because 2000 is a leap year. A 15-digit number holds yymmdd there; 900101 becomes
            // 1990-01-01. February 30 gives the null-date sentinel instead of throwing.
            Assert.Equal(new DateTime(2000, 2, 29), JString.IdCardtoDate("11010120000229123X"));
            Assert.Equal(new DateTime(1990, 1, 1), JString.IdCardtoDate("110101900101123"));
            Assert.Equal(DefaultValue.DefaultValueForNullDate, JString.IdCardtoDate("110101199002301234"));
        }
    }
}
