using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrintFormat;
using Xunit;

namespace PelvaVia.Catering.Tests.PrintFormats
{
    /// <summary>
    /// The layout rules of a print template, through the calls the print service makes: load the
    /// XML, FillTemInfo, ProducePrintStringToList. A column's MaxSize is its percent of the
    /// 40-byte row; Chinese-font text is made full width, so every character takes two bytes.
    /// </summary>
    public class PrintFormatTests
    {
        private static string Col(int maxSize, string align = "ALIGN_LEFT", string sizeOver = "SIZEOVER_FULL_ROW", string var = "name")
        {
            return "<Col><ColType>Col_Type_Variant</ColType><SizeOver>" + sizeOver + "</SizeOver><Align>" + align +
                   "</Align><MaxSize>" + maxSize + "</MaxSize><Text>" + var + "</Text><Font><isDefault>1</isDefault></Font></Col>";
        }

        /// <summary>The printed text of a one-row template: what follows the last control byte, up to the row's CR LF.</summary>
        private static string Print(string cols, string name, string other = "")
        {
            string xml = "<Rows><Row><RowType>Row_Type_Const</RowType><Ingore>False</Ingore><HideEmptyVar>False</HideEmptyVar><Cols>" + cols + "</Cols></Row></Rows>";
            CommPrintInfo cpi = new CommPrintInfo(xml, false, "bill.xml");
            Assert.True(cpi.FillTemInfo(new Dictionary<string, string> { { "name", name }, { "other", other } }));
            string text = Encoding.Default.GetString(cpi.ProducePrintStringToList("1", 0, 0).SelectMany(b => b).ToArray());
            Assert.EndsWith("\r\n", text);
            int start = text.LastIndexOfAny(new[] { '\u0000', '\u0001', '\u0026' }) + 1;
            return text.Substring(start, text.Length - 2 - start);
        }

        [Fact]
        public void ColumnIsPaddedToItsShareOfTheRow()
        {
            Assert.Equal("ａｂ" + new string(' ', 16), Print(Col(50), "ab"));
            Assert.Equal("红烧肉" + new string(' ', 4), Print(Col(25), "红烧肉"));
        }

        [Fact]
        public void RightAndMiddleAlignmentPadBeforeTheText()
        {
            Assert.Equal(new string(' ', 6) + "ａｂ", Print(Col(25, "ALIGN_RIGHT"), "ab"));
            Assert.Equal("   ａｂ   ", Print(Col(25, "ALIGN_MIDDLE"), "ab"));
        }

        [Fact]
        public void CutStringsWrapsLongTextOntoLinesOfTheColumnWidth()
        {
            Assert.Equal("ａｂｃｄｅ\r\nｆｇｈｉｊ\r\nｋｌ      ", Print(Col(25, sizeOver: "SIZEOVER_CUT_STRING_S"), "abcdefghijkl"));
        }

        [Fact]
        public void DiscardKeepsOnlyWhatFitsTheColumn()
        {
            Assert.Equal("ａｂｃｄｅ", Print(Col(25, sizeOver: "SIZEOVER_DISCARD_S"), "abcdefghijkl"));
        }

        [Fact]
        public void ColumnsPastTheFullRowAreDropped()
        {
            string printed = Print(Col(60) + Col(50, var: "other"), "ab", "cd");
            Assert.StartsWith("ａｂ", printed);
            Assert.DoesNotContain("ｃｄ", printed);
        }
    }
}
