// Stand-in for iText 7's text extraction (iText.Kernel.Pdf.Canvas.Parser): PdfPig reads the letters of a page;
// each text-show operation becomes one RENDER_TEXT event, in content-stream order, in PDF user space.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using UglyToad.PdfPig.Content;

namespace iText.Kernel.Pdf.Canvas.Parser
{
    public enum EventType
    {
        RENDER_TEXT
    }

    public static class PdfTextExtractor
    {
        public static string GetTextFromPage(PdfPage page, LocationTextExtractionStrategy strategy)
        {
            IReadOnlyList<Letter> letters = page.Page.Letters;
            var spaceWidths = new Dictionary<string, float>();
            for (int start = 0, end; start < letters.Count; start = end)
            {
                for (end = start + 1; end < letters.Count && letters[end].TextSequence == letters[start].TextSequence; end++)
                {
                }

                string font = letters[start].FontName;
                if (!spaceWidths.TryGetValue(font, out float spaceWidth))
                {
                    // The width of a space in this font; where the page shows none, half the font's average width, as iText does.
                    var ofFont = letters.Where(l => l.FontName == font && l.PointSize > 0).ToList();
                    var spaces = ofFont.Where(l => l.Value == " ").ToList();
                    spaceWidth = spaces.Count > 0
                        ? (float)(spaces[0].Width / spaces[0].PointSize)
                        : (float)ofFont.Average(l => l.Width / l.PointSize) / 2;
                    spaceWidths[font] = spaceWidth;
                }

                var piece = letters.Skip(start).Take(end - start).ToList();
                strategy.EventOccurred(new TextRenderInfo(piece, spaceWidth * (float)piece[0].PointSize), EventType.RENDER_TEXT);
            }

            return strategy.GetResultantText();
        }
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Data
{
    public interface IEventData
    {
    }

    public class TextRenderInfo : IEventData
    {
        private readonly IList<Letter> letters;
        private readonly float singleSpaceWidth;

        internal TextRenderInfo(IList<Letter> letters, float singleSpaceWidth)
        {
            this.letters = letters;
            this.singleSpaceWidth = singleSpaceWidth;
        }

        public string GetText()
        {
            var text = new StringBuilder();
            foreach (Letter letter in letters)
            {
                text.Append(letter.Value);
            }

            return text.ToString();
        }

        public LineSegment GetBaseline()
        {
            return Line(letters[0].StartBaseLine, letters[letters.Count - 1].EndBaseLine);
        }

        public LineSegment GetAscentLine()
        {
            return Line(letters[0].GlyphRectangleLoose.TopLeft, letters[letters.Count - 1].GlyphRectangleLoose.TopRight);
        }

        public LineSegment GetDescentLine()
        {
            return Line(letters[0].GlyphRectangleLoose.BottomLeft, letters[letters.Count - 1].GlyphRectangleLoose.BottomRight);
        }

        public float GetSingleSpaceWidth()
        {
            return singleSpaceWidth;
        }

        private static LineSegment Line(UglyToad.PdfPig.Core.PdfPoint start, UglyToad.PdfPig.Core.PdfPoint end)
        {
            return new LineSegment(new Vector((float)start.X, (float)start.Y, 1), new Vector((float)end.X, (float)end.Y, 1));
        }
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Listener
{
    public class LocationTextExtractionStrategy
    {
        private readonly StringBuilder text = new StringBuilder();

        public LocationTextExtractionStrategy SetUseActualText(bool useActualText)
        {
            // Ignores the flag; iText's strategy, when it is set, uses a marked-content ActualText
            // in place of the glyphs.
            return this;
        }

        public virtual void EventOccurred(IEventData data, EventType type)
        {
            // Appends each piece's text as it arrives, with no spaces or line breaks between
            // pieces; iText's LocationTextExtractionStrategy instead orders the chunks by position
            // and inserts spaces and newlines in GetResultantText.
            text.Append(((TextRenderInfo)data).GetText());
        }

        public virtual string GetResultantText()
        {
            return text.ToString();
        }
    }
}
