/*
 * Tests date formatting and Unix timestamp conversion in both directions. The expected values are
 * computed from the UTC epoch and converted to local time, so the tests hold in any time zone.
 */
using System;
using Melvoza.Library.Time;
using Xunit;

namespace Melvoza.Library.Tests
{
    /// <summary>
    /// TimeUtil: date formatting and Unix timestamps.
    /// </summary>
    public class TimeUtilTests
    {
        [Fact]
        public void GetTimeFormatsDatesAfter1900()
        {
            var dt = new DateTime(2024, 3, 5, 14, 7, 9);

            Assert.Equal("2024-03-05", TimeUtil.GetTime(dt, false));
            Assert.Equal("2024-03-05 14:07:09", TimeUtil.GetTime(dt, true));
            // The date 1900-01-01 itself gives an empty string, so only later dates are formatted.
            Assert.Equal("", TimeUtil.GetTime(new DateTime(1900, 1, 1), true));
            Assert.Equal("", TimeUtil.GetTime(DateTime.MinValue, false));
        }

        [Fact]
        public void TimestampsConvertBothWays()
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // FromTimestamp is expected to return local time, not UTC.
            DateTime expected = epoch.AddSeconds(1700000000).ToLocalTime();
            DateTime summer = epoch.AddSeconds(1690000000);

            Assert.Equal(expected, TimeUtil.FromTimestamp("1700000000"));
            Assert.Equal(expected, TimeUtil.FromTimestamp(1700000000L));
            // Milliseconds are kept as a fraction, so 500 ms adds .5.
            Assert.Equal(1700000000.5, TimeUtil.ToTimestamp(expected.AddMilliseconds(500)));
            Assert.Equal(summer.ToLocalTime(), TimeUtil.FromTimestamp(1690000000L));
            // The same instant in local time and in UTC must give the same timestamp, checked at a
            // second instant whose offset may differ.
            Assert.Equal(1690000000, TimeUtil.ToTimestamp(summer.ToLocalTime()));
            Assert.Equal(1690000000, TimeUtil.ToTimestamp(summer));
            // A non-numeric string throws FormatException instead of returning a default.
            Assert.Throws<FormatException>(() => TimeUtil.FromTimestamp("abc"));
        }
    }
}
