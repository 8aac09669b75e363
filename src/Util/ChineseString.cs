/*
 * Measures and cuts strings by width: characters in the range U+4E00 to U+9FA5 count as 2, and
 * every other character counts as 1. Length adds up these widths. SubString applies the same
 * widths to a character budget, starting at a character index.
 */
using System.Text;

namespace Melvoza.Library.Util
{
    /// <summary>
    /// 中文字符串辅助类
    /// </summary>
    public static class ChineseString
    {
        /// <summary>
        /// 是否为中国字
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsChinese(char c)
        {
            // Characters outside this range, such as CJK punctuation and full-width forms, count
            // as width 1.
            return c >= 0x4E00 && c <= 0x9FA5;
        }
        /// <summary>
        /// 返回字符串长度,中文为2个字节
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int Length(string str)
        {
            int len = 0;
            foreach (char s in str.ToCharArray())
            {
                if (IsChinese(s))
                {
                    len += 2;
                }
                else
                {
                    len += 1;
                }
            }

            return len;
        }
        /// <summary>
        /// 截断字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string SubString(string str, int startIndex, int length)
        {
            StringBuilder strb = new StringBuilder();
            int len = 0;
            // startIndex counts characters, not width; String.Substring throws if it is beyond the
            // string's length.
            foreach (char s in str.Substring(startIndex).ToCharArray())
            {
                if (IsChinese(s))
                {
                    len += 2;
                }
                else
                {
                    len += 1;
                }
                // A character that would exceed the budget is dropped whole, and the loop stops.
                // For example, "ab中文c" with length 5 gives widths 1, 2, 4, 6; the loop stops at 6
                // and returns "ab中".
                if (len > length)
                {
                    break;
                }
                else
                {
                    strb.Append(s);
                }
            }

            return strb.ToString();
        }
    }
}
