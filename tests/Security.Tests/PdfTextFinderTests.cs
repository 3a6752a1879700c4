/*
 * Builds small A4 PDFs with iTextSharp and checks PdfTextFinder's search and text measures against
 * them. MakePdf draws each line as one text object whose pieces are separate show operations, and
 * an entry without pieces starts a new page. MakeLetter and the issuing tests' letter are both
 * built on it. The tests check where a found word lies and which pages a given page argument
 * searches. They also check that widths and line heights agree with the embedded times font.
 */
using System.IO;
using iTextSharp.text.pdf;
using PdfSigning;
using Xunit;

namespace Security.Tests
{
    public class PdfTextFinderTests
    {
        /// <summary>A two-page letter in the times font; each string of a line is its own text-show operation.</summary>
        internal static string MakeLetter()
        {
            // Size 12; "ngày" is split over two pieces, and the second page repeats "Số:" with a
            // run of spaces before its number, so searches must join pieces and accept extra
            // spaces.
            return MakePdf(12,
                (60, 800, new[] { "ỦY BAN NHÂN DÂN TỈNH HÀ NAM" }),
                (300, 800, new[] { "CỘNG HÒA XÃ HỘI CHỦ NGHĨA VIỆT NAM" }),
                (60, 760, new[] { "Số:", " 12/QĐ-UBND" }),
                (300, 760, new[] { "Hà Nam, ", "ng", "ày 05 tháng 3 năm 2026" }),
                (60, 700, new[] { "QUYẾT ĐỊNH về việc giao chỉ tiêu" }),
                (0, 0, null),
                (60, 800, new[] { "Nơi nhận:" }),
                (60, 760, new[] { "Số:     34/QĐ-UBND" }),
                (350, 300, new[] { "Nguyễn Văn An" }));
        }

        /// <summary>An A4 file of these lines in the times font, a line without strings starting a new page.</summary>
        internal static string MakePdf(float fontSize, params (float x, float y, string[] pieces)[] lines)
        {
            // GetTempFileName creates an empty file, which FileMode.Create then truncates and
            // reuses; the path is returned to the caller.
            string path = Path.GetTempFileName();
            using (var stream = new FileStream(path, FileMode.Create))
            {
                var document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                // The font is embedded from the resource bytes with Identity-H encoding, so the
                // Vietnamese letters are written as glyph ids of that font.
                BaseFont font = BaseFont.CreateFont("times.ttf", BaseFont.IDENTITY_H, true, true, Resources2.times, null);
                PdfContentByte canvas = writer.DirectContent;
                foreach ((float x, float y, string[] pieces) in lines)
                {
                    // The coordinates of a page-break entry are ignored.
                    if (pieces == null)
                    {
                        document.NewPage();
                        continue;
                    }

                    canvas.BeginText();
                    canvas.SetFontAndSize(font, fontSize);
                    // Sets the baseline start; each ShowText then continues from where the
                    // previous piece ended.
                    canvas.SetTextMatrix(x, y);
                    foreach (string piece in pieces)
                    {
                        canvas.ShowText(piece);
                    }

                    canvas.EndText();
                }

                document.Close();
            }

            return path;
        }

        [Fact]
        public void FindsTheNumberWhereItWasDrawnOnItsPage()
        {
            string letter = MakeLetter();
            // Page 1 only; the last argument is true in every call in these tests.
            var matches = PdfTextFinder.FindText(letter, "Số:", 1, true);

            var match = Assert.Single(matches);
            Assert.Equal(1, match.Page);
            var location = Assert.Single(match.Locations);
            // Within 2 points of the point the line was drawn at, (60, 760).
            Assert.InRange(location.X, 58, 62);
            Assert.InRange(location.Y, 759, 761);
            // The width must lie between the word measured at sizes 12 and 14.
            Assert.InRange(location.Width, PdfTextFinder.GetTextWidth(12, "Số:"), PdfTextFinder.GetTextWidth(14, "Số:"));

            // A word after other text of a line's one text-show operation.
            string date = MakePdf(12, (60, 800, new[] { "QUYẾT ĐỊNH" }), (300, 760, new[] { "Hà Nam, ngày 05 tháng 3 năm 2026" }));
            location = Assert.Single(Assert.Single(PdfTextFinder.FindText(date, "tháng", 1, true)).Locations);
            // The word's left edge must fall between the ends of "Hà Nam, ngày" and "Hà Nam, ngày
            // 05 " measured from x = 300, though the whole line is one show operation.
            Assert.InRange(location.X, 300 + PdfTextFinder.GetTextWidth(12, "Hà Nam, ngày"), 300 + PdfTextFinder.GetTextWidth(12, "Hà Nam, ngày 05 "));
            Assert.InRange(location.Y, 759, 761);
        }

        [Fact]
        public void SearchesEveryPageOrOnlyTheOneAskedFor()
        {
            string letter = MakeLetter();

            // Page 0 searches every page, giving one match per page that holds the text.
            var all = PdfTextFinder.FindText(letter, "Số:", 0, true);
            Assert.Equal(new[] { 1, 2 }, all.ConvertAll(m => m.Page));

            // Found although drawn as "ng" and "ày" in separate operations.
            var date = Assert.Single(PdfTextFinder.FindText(letter, "ngày", 0, true));
            Assert.Equal(1, date.Page);
            Assert.InRange(Assert.Single(date.Locations).Y, 759, 761);
            Assert.Empty(PdfTextFinder.FindText(letter, "ngày", 2, true));
            // A single space in the query matches the run of spaces drawn on page 2.
            Assert.Equal(2, Assert.Single(PdfTextFinder.FindText(letter, "Số: 34", 0, true)).Page);
            Assert.Equal(2, Assert.Single(PdfTextFinder.FindText(letter, "Nguyễn Văn An", 2, true)).Page);
            // Text found on no page gives an empty list.
            Assert.Empty(PdfTextFinder.FindText(letter, "Chủ tịch", 0, true));
        }

        [Fact]
        public void TextSizesFollowTheTimesFont()
        {
            BaseFont times = BaseFont.CreateFont("times.ttf", BaseFont.IDENTITY_H, true, true, Resources2.times, null);

            Assert.True(PdfTextFinder.GetTextWidth(10, "Số: 12/QĐ-UBND") > PdfTextFinder.GetTextWidth(10, "Số:"));
            Assert.Equal(times.GetWidthPoint("Số: 12/QĐ-UBND", 10), PdfTextFinder.GetTextWidth(10, "Số: 12/QĐ-UBND"), 3);
            // Line height is ascent minus descent; the descent is negative, so their magnitudes
            // add.
            Assert.Equal(times.GetAscentPoint("Ngày", 14) - times.GetDescentPoint("Ngày", 14), PdfTextFinder.GetLineHeight(14, "Ngày"), 3);
            Assert.Equal(PdfTextFinder.GetLineHeight(14, "Ngày"), LocatedTextExtractor.GetTextHeight(14, "Ngày"), 3);
        }
    }
}
