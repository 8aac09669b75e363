/*
 * Tests width-aware Chinese string handling and the StringUtil text helpers through inputs paired
 * with expected outputs. These include missing markers, null, and empty input.
 */
using System.IO;
using Melvoza.Library.Util;
using Xunit;

namespace Melvoza.Library.Tests
{
    /// <summary>
    /// ChineseString and StringUtil.
    /// </summary>
    public class StringTests
    {
        [Fact]
        public void ChineseCharactersCountTwice()
        {
            Assert.True(ChineseString.IsChinese('中'));
            Assert.False(ChineseString.IsChinese('a'));
            // A full-width comma does not count as Chinese.
            Assert.False(ChineseString.IsChinese('，'));
            // The widths are a=1, 中=2 and b=1, giving 4.
            Assert.Equal(4, ChineseString.Length("a中b"));
            // A width of 2 fits 'a' (1). 中 would make 3, so it is dropped rather than split.
            Assert.Equal("a", ChineseString.SubString("a中b", 0, 2));
            Assert.Equal("a中", ChineseString.SubString("a中b", 0, 3));
            // The start index 1 selects 'b'. Then 1 + 2 for 中 fills the width of 3.
            Assert.Equal("b中", ChineseString.SubString("ab中c", 1, 3));
        }

        [Fact]
        public void MidStrAndFromStrTakeTextAfterTheMarkers()
        {
            Assert.Equal("hi", StringUtil.MidStr("<b>hi</b>", "<b>", "</b>"));
            // A missing start marker, a missing end marker, or null input all give an empty
            // string.
            Assert.Equal("", StringUtil.MidStr("<b>hi</b>", "<i>", "</b>"));
            Assert.Equal("", StringUtil.MidStr("<b>hi</b>", "<b>", "</i>"));
            Assert.Equal("", StringUtil.MidStr(null, "<b>", "</b>"));
            Assert.Equal("value", StringUtil.FromStr("key=value", "="));
            Assert.Equal("", StringUtil.FromStr("key=value", ":"));
            Assert.Equal("", StringUtil.FromStr(null, "="));
        }

        [Fact]
        public void HtmlToTxtRemovesTagsBreaksAndEntities()
        {
            // Tags, CR/LF, the spaces between tags, and named and numeric entities are all
            // removed.
            Assert.Equal("HelloWorld", StringUtil.HtmlToTxt("<p>Hello</p>\r\n   <b>World</b>&amp;&nbsp;&#8226;"));
        }

        [Fact]
        public void ToGB2312DecodesUnicodeEscapes()
        {
            // Hex digits are matched in either case.
            Assert.Equal("a中文中b", StringUtil.ToGB2312("a\\u4e2D\\u6587\\u4E2Db"));
        }

        [Fact]
        public void InvalidFileAndPathCharsAreRemoved()
        {
            string invalidName = new string(Path.GetInvalidFileNameChars());
            string invalidPath = new string(Path.GetInvalidPathChars());

            Assert.Equal("ab", StringUtil.RemoveFileNameInvalidChars("a" + invalidName + "b"));
            Assert.Equal("ab", StringUtil.RemovePathInvalidChars("a" + invalidPath + "b"));
            // Null passes through as null, and empty input stays empty.
            Assert.Null(StringUtil.RemoveFileNameInvalidChars(null));
            Assert.Equal("", StringUtil.RemovePathInvalidChars(""));
        }
    }
}
