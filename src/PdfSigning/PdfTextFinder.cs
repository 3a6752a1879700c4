/*
 * Finds where a string appears in a PDF file and reports, for each page, the rectangles it
 * occupies; it also measures text height and width with a given font or a default font. FindText
 * opens the file and runs a LocatedTextExtractor over one page or over every page. It keeps only
 * pages whose extractor collected at least one location. Each kept page becomes a PageMatch that
 * holds its page number and a list of TextBounds. The measuring helpers do not depend on the
 * search.
 */
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using System.Collections.Generic;
using iText.IO.Source;
using iText.Kernel.Font;


namespace PdfSigning
{
    class PdfTextFinder
    {
        /// <summary>
        /// Holds one rectangle as position and size floats, in the units the extractor supplies.
        /// </summary>
        public class TextBounds
        {
            private float x;


            private float y;


            private float width;


            private float height;
            public TextBounds(
                float x,
                float y,
                float width,
                float height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            public float X
            {
                get
                {
                    return x;
                }

                set
                {
                    x = value;
                }
            }

            public float Y
            {
                get
                {
                    return y;
                }

                set
                {
                    y = value;
                }
            }

            public float Width
            {
                get
                {
                    return width;
                }

                set
                {
                    width = value;
                }
            }

            public float Height
            {
                get
                {
                    return height;
                }

                set
                {
                    height = value;
                }
            }
        }

        public class PageMatch
        {
            private int page;
            private List<TextBounds> locations;


            /// <summary>
            /// Locations starts as an empty list rather than null, so FindText can test Count &gt;
            /// 0 directly to decide whether to keep the page.
            /// </summary>
            public PageMatch(int page)
            {
                Page = page;
                Locations = new List<TextBounds>();
            }

            public int Page
            {
                get
                {
                    return page;
                }

                set
                {
                    page = value;
                }
            }

            public List<TextBounds> Locations
            {
                get
                {
                    return locations;
                }

                set
                {
                    locations = value;
                }
            }
        }


        /// <summary>
        /// A page value of 0 searches every page; any other value is taken as a 1-based page number
        /// and passed straight to GetPage. searchAllMatches is passed on to the extractor
        /// unchanged. If nothing matches, the returned list is empty, not null.
        /// </summary>
        public static List<PageMatch> FindText(
            string filePath,
            string text,
            int page = 0,
            bool searchAllMatches = true)


        {
            List<PageMatch> results = new List<PageMatch>();
            // The using block disposes the reader even if extraction throws, while document.Close
            // below runs only when extraction finishes normally.
            using (PdfReader reader = new PdfReader(new RandomAccessSourceFactory().CreateBestSource(filePath), new ReaderProperties()))
            {
                PdfDocument document = new PdfDocument(reader);


                if (page != 0)
                {
                    var extractor = new LocatedTextExtractor(page, text, searchAllMatches);
                    // GetTextFromPage feeds the page content through the extractor; the returned
                    // text is not used, and the outcome is read from extractor.Result.
                    string pageContent = PdfTextExtractor.GetTextFromPage(document.GetPage(page), extractor);

                    if (extractor.Result.Locations.Count > 0)
                    {
                        results.Add(extractor.Result);
                    }

                }
                else
                {
                    // Pages run from 1 through GetNumberOfPages inclusive. A new extractor per
                    // page keeps each page's number and locations separate.
                    for (int pageNumber = 1; pageNumber <= document.GetNumberOfPages(); pageNumber++)
                    {
                        var extractor = new LocatedTextExtractor(pageNumber, text, searchAllMatches);

                        string pageContent = PdfTextExtractor.GetTextFromPage(document.GetPage(pageNumber), extractor);
                        if (extractor.Result.Locations.Count > 0)
                        {
                            results.Add(extractor.Result);
                        }
                    }
                }


                document.Close();
            }

            return results;


        }


        /// <summary>
        /// The height is ascent minus descent, and descent is normally negative below the baseline.
        /// For example, an ascent of 7.5 and a descent of -2.5 give 10.
        /// </summary>
        internal static float GetLineHeight(PdfFont font, float fontSize, string text)
        {
            float ascent = font.GetAscent(text, fontSize);
            float descent = font.GetDescent(text, fontSize);
            return ascent - descent;
        }
        /// <summary>
        /// Works the same as the overload above, but builds a new default font on every call.
        /// </summary>
        internal static float GetLineHeight(float fontSize, string text)
        {
            PdfFont font = CreateDefaultFont();
            float ascent = font.GetAscent(text, fontSize);
            float descent = font.GetDescent(text, fontSize);

            return ascent - descent;
        }
        internal static float GetTextWidth(PdfFont font, float fontSize, string text)
        {
            return font.GetWidth(text, fontSize);
        }

        /// <summary>
        /// Each call creates a new font object from the embedded resource, with embedding forced
        /// into the output.
        /// </summary>
        internal static PdfFont CreateDefaultFont()
        {
            return PdfFontFactory.CreateFont(Resources2.times, StringTable.ReadString(0x1614), PdfFontFactory.EmbeddingStrategy.FORCE_EMBEDDED);
        }
        /// <summary>
        /// Builds a new default font on every call, so callers measuring many strings may prefer
        /// the overload that takes a font.
        /// </summary>
        internal static float GetTextWidth(float fontSize, string text)
        {
            PdfFont font = CreateDefaultFont();
            return font.GetWidth(text, fontSize);
        }
    }
}
