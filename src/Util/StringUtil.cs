using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Melvoza.Library.Util
{
    /// <summary>
    /// 字符串操作类
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// 提取出字符串中start和end之间的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static string MidStr(string str, string start, string end)
        {
            // Any exception, including a null argument, yields an empty string.
            try
            {
                int n = str.IndexOf(start, 0);
                if (n < 0)
                {
                    return "";
                }
                n += start.Length;//加上需要取出的起始字符串长度
                // The search for end begins just after the start marker. For example,
                // MidStr("a[xy]b", "[", "]") gives n = 2 and m = 4, so the result is "xy".
                int m = str.IndexOf(end, n);
                // This also catches m = -1 when end is missing; if end directly follows start, m
                // equals n and the result is empty.
                if (m < n)
                {
                    return "";//如果没有后面的字符串，返回空
                }
                return str.Substring(n, m - n);//substring从0开始
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 提取出字符串中start开始的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static string FromStr(string str, string start)
        {
            try
            {
                int n = str.IndexOf(start, 0);
                if (n < 0)
                {
                    return "";
                }
                n += start.Length;//加上需要取出的起始字符串长度
                int m = str.Length;
                // Returns everything after the first occurrence of start, or an empty string if
                // start ends the string; a null argument also yields an empty string through the
                // catch.
                return str.Substring(n, m - n);//substring从0开始
            }
            catch
            {
                return "";
            }
        }
        /// <summary>  
        /// 除去HTML标签（针对新浪滚动新闻处理）
        /// </summary> 
        /// <param name="html"></param>
        /// <returns></returns>
        public static string HtmlToTxt(string html)
        {
            //删除标签及转义字符
            string[] aryReg ={
                              @"<[^>]*?>",
                              @"([\r\n])[\s]+",
                              @"&(quot|#34);",
                              @"&(amp|#38);",
                              @"&(lt|#60);",
                              @"&(gt|#62);",
                              @"&(nbsp|#160);",
                              @"&(iexcl|#161);",
                              @"&(cent|#162);",
                              @"&(pound|#163);",
                              @"&(copy|#169);",
                              @"&#(\d+);",
                              @"-->",
                              @"<!--.*\n"
                          };
            // The patterns run in order, each on the previous output; entities such as &amp; are
            // removed rather than decoded, and tags go first.
            Regex objReg = null;
            string strOutput = html;
            // A new Regex is built for each pattern on every call. The second pattern removes a
            // line break together with the whitespace that follows it, and "&#(\d+);" removes any
            // numeric entity.
            for (int i = 0; i < aryReg.Length; i++)
            {
                objReg = new Regex(aryReg[i], RegexOptions.IgnoreCase);
                strOutput = objReg.Replace(strOutput, string.Empty);
            }
            // This removes stray angle brackets that no tag pattern matched, such as those from an
            // unclosed tag.
            strOutput = strOutput.Replace("<", "");
            strOutput = strOutput.Replace(">", "");
            // Only CR LF pairs are removed here; a lone line feed that is followed by
            // non-whitespace stays.
            strOutput = strOutput.Replace("\r\n", "");
            return strOutput;
        }
        /// <summary>
        /// 将带有Unicode编码的字符串转换为GB2312中文汉字字符串
        /// </summary>
        /// <param name="str">原始带有Unicode编码的字符串</param>
        /// <returns>转换后的中文字符串</returns>
        public static string ToGB2312(string str)
        {
            // ##[1]声明变量
            string strGBK = null;
            // Matches a backslash, "u" and four hex digits, which are captured as a high pair and
            // a low pair.
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("\\\\u([0-9a-fA-F]{2})([0-9a-fA-F]{2})", (RegexOptions.Compiled | RegexOptions.IgnoreCase));
            byte[] buffer = new byte[2];  //用于存储单个字节的数据

            foreach (Match match in rex.Matches(str))
            {
                string highHex = match.Groups[1].Value;
                string lowHex = match.Groups[2].Value;

                //低字节
                int lowByte = int.Parse(lowHex, System.Globalization.NumberStyles.HexNumber);
                //高字节
                int highByte = int.Parse(highHex, System.Globalization.NumberStyles.HexNumber);

                //将高低字节存储到缓存中
                buffer[0] = (byte)(lowByte);
                buffer[1] = (byte)(highByte);

                //##[2]使用System.Text.Encoding.Unicode对象的GetString方法将缓存的字节数据转换成字符串
                strGBK = Encoding.Unicode.GetString(buffer);

                // Replace swaps every occurrence of this escape text at once, so a repeated match
                // later finds nothing left to replace.
                str = str.Replace(match.Value, strGBK);

            }

            //返回转换后的字符串
            return str;
        }
        /// <summary>
        /// 去除文件名中无效字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string RemoveFileNameInvalidChars(string fileName)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            //构造无效字符 
            string regexStr = new string(System.IO.Path.GetInvalidFileNameChars());

            //构造正则表达式 
            regexStr = string.Format("[{0}]", Regex.Escape(regexStr));

            // Each character in the platform's invalid file name list is removed wherever it
            // appears.
            return System.Text.RegularExpressions.Regex.Replace(fileName,
               regexStr, "");
        }
        /// <summary>
        /// 去除路径中无效字符
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string RemovePathInvalidChars(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }
            //构造无效字符 
            string regexStr = new string(System.IO.Path.GetInvalidPathChars());

            //构造正则表达式 
            regexStr = string.Format("[{0}]", Regex.Escape(regexStr));

            // Works the same way as RemoveFileNameInvalidChars, but uses the platform's invalid
            // path character list, which allows separators such as slashes.
            return System.Text.RegularExpressions.Regex.Replace(filePath,
               regexStr, "");
        }
    }
}
