using System;

namespace Melvoza.Library.Time
{
    /// <summary>
    /// 日期时间处理类
    /// </summary>
    public static class TimeUtil
    {
        /// <summary>
        /// 某日的格式
        /// </summary>
        private static readonly string DATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// 某个时间的格式
        /// </summary>
        private static readonly string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 得到时间
        /// </summary>
        /// <param name="dt">日期时间</param>
        /// <param name="showTime">是否显示时间，否则只显示年月日</param>
        /// <returns></returns>
        public static string GetTime(DateTime dt, bool showTime)
        {
            string format = showTime ? TIME_FORMAT : DATE_FORMAT;

            // A date on or before 1900-01-01, including DateTime.MinValue, gives an empty string.
            if (dt > new DateTime(1900, 1, 1))
            {
                return dt.ToString(format);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 将Unix时间戳转换为Datetime类型时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime FromTimestamp(string timestamp)
        {
            // The epoch is taken in UTC and the result turned into local time with the offset of
            // its own date, so daylight saving time is kept.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Appending seven zeros turns seconds into 100-nanosecond ticks, e.g. "1" becomes
            // 10000000 ticks, which is one second; a non-numeric string makes long.Parse throw.
            long lTime = long.Parse(timestamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return start.Add(toNow).ToLocalTime();
        }
        /// <summary>
        /// 将Unix时间戳转换为Datetime类型时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static DateTime FromTimestamp(long timestamp)
        {
            return FromTimestamp(timestamp.ToString());
        }
        /// <summary>
        /// 将Datetime类型时间转换为Unix时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static double ToTimestamp(DateTime time)
        {
            // A local or unspecified time is turned into UTC with the offset of its own date and
            // counted from the same UTC epoch as FromTimestamp; a fractional seconds part is kept.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (time.ToUniversalTime() - start).TotalSeconds;
        }
    }
}
