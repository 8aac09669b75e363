/*
 * Runs each library helper once and prints its result, starting with a small parallel job. Five
 * squaring work items go to a two-worker MultiThreads pool. Main blocks on a ManualResetEvent
 * until OnCompleted fires, then prints the array. The time, ChineseString and StringUtil calls
 * after that are independent one-liners.
 */
using System;
using System.Threading;
using Melvoza.Library.Threading;
using Melvoza.Library.Time;
using Melvoza.Library.Util;

namespace Melvoza.Library.Example
{
    /// <summary>
    /// Uses each class of the library once and prints what it gives.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var squares = new int[5];
            var threads = new MultiThreads(2);
            var completed = new ManualResetEvent(false);
            // The handler is attached before Start, so a completion raised right away is not
            // missed.
            threads.OnCompleted += (sender, e) => completed.Set();
            for (int i = 0; i < squares.Length; i++)
            {
                // The index travels as the state argument because a for-loop variable is shared
                // across iterations, so a lambda capturing i could read a later value. Each item
                // writes only its own slot.
                threads.QueueWorkItem(state => squares[(int)state] = (int)state * (int)state, i);
            }
            threads.Start();
            // This wait has no timeout, so Main hangs if OnCompleted is never raised.
            completed.WaitOne();
            Console.WriteLine("MultiThreads squares: " + string.Join(", ", squares));

            Console.WriteLine("GetTime: " + TimeUtil.GetTime(new DateTime(2024, 3, 5, 14, 7, 9), true));
            Console.WriteLine("FromTimestamp(86400): " + TimeUtil.FromTimestamp(86400).ToString("yyyy-MM-dd HH:mm:ss"));
            // Per the timestamp tests, fractions survive the round trip, so this prints 86400.25.
            Console.WriteLine("ToTimestamp: " + TimeUtil.ToTimestamp(TimeUtil.FromTimestamp("86400").AddSeconds(0.25)));

            // Per the string tests, a Chinese character counts as 2 and others as 1, so this is
            // 2+2+3 = 7.
            Console.WriteLine("Length(\"中文abc\"): " + ChineseString.Length("中文abc"));
            // The arguments are a start index and a width. 中 fills 2; adding 文 would reach 4 > 3,
            // so the result is "中", with no half character.
            Console.WriteLine("SubString(\"中文abc\", 0, 3): " + ChineseString.SubString("中文abc", 0, 3));

            Console.WriteLine("MidStr: " + StringUtil.MidStr("<title>Melvoza</title>", "<title>", "</title>"));
            Console.WriteLine("FromStr: " + StringUtil.FromStr("name=value", "="));
            Console.WriteLine("HtmlToTxt: " + StringUtil.HtmlToTxt("<p>Hello, <b>world</b>&nbsp;</p>"));
            Console.WriteLine("ToGB2312: " + StringUtil.ToGB2312("\\u4e2d\\u6587 text"));
            // Both '/' and '\0' are invalid in file names, so this is expected to print "abc.txt".
            Console.WriteLine("RemoveFileNameInvalidChars: " + StringUtil.RemoveFileNameInvalidChars("a/b\0c.txt"));
            // A path keeps its '/' separators, and only the '\0' is dropped.
            Console.WriteLine("RemovePathInvalidChars: " + StringUtil.RemovePathInvalidChars("/tmp/a\0b.txt"));
        }
    }
}
