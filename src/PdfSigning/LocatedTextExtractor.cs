/*
 * Finds a search string in the text of one PDF page and records approximate rectangles for each
 * hit while rebuilding the page's text. As iText's parser replays the page, EventOccurred turns
 * each text-render event into a TextChunk holding its baseline, space width and ascent and descent
 * lines. GetResultantText then walks those chunks in arrival order, joins them into lines and,
 * after each chunk, checks whether the line so far contains the search text. Each hit becomes a
 * TextBounds in the PageMatch exposed by Result, placed using text widths measured in an embedded
 * default font.
 */
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;
using System;
using System.Collections.Generic;
using System.Text;

namespace PdfSigning
{
    internal class LocatedTextExtractor : LocationTextExtractionStrategy
    {
        private int pageNumber;
        private string searchText;
        /// <summary>
        /// Created once in the constructor and never reset, so every call to GetResultantText adds
        /// more locations to the same PageMatch, and a second call repeats them.
        /// </summary>
        private PdfTextFinder.PageMatch result;

        private float matchHeight;
        /// <summary>
        /// Overwritten with the width of the full search text each time a match is recorded.
        /// </summary>
        private float matchWidth;

        /// <summary>
        /// When false, GetResultantText stops walking chunks at the first chunk whose line contains
        /// a match.
        /// </summary>
        private bool searchAllMatches = true;

        /// <summary>
        /// Filled by EventOccurred in the order the parser emits text, and read in that same order
        /// by GetResultantText.
        /// </summary>
        private readonly IList<TextChunk> chunks = new List<TextChunk>();

        public LocatedTextExtractor(int pageNumber, 
            string searchText, bool searchAllMatches = true)
        {
            this.pageNumber = pageNumber;
            this.searchText = searchText;
            this.result = new PdfTextFinder.PageMatch(pageNumber);
            this.searchAllMatches = searchAllMatches;

            // Makes iText report the ActualText of marked content, when present, instead of the
            // glyphs' own text.
            this.SetUseActualText(true);
        }

        public PdfTextFinder.PageMatch Result { get {  return this.result; } }
        public IList<TextChunk> Chunks { get {  return this.chunks; } }
        /// <summary>
        /// Returns the largest start index i such that text from i onward, once the table string is
        /// removed, still contains searchText, which gives the last occurrence. For text "abcab"
        /// and search "ab", the loop starts at i = 3, the tail "ab" matches, and 3 is returned.
        /// </summary>
        private int FindMatchIndex(string text, string searchText)
        {
            string compactText =
                        text.Replace(StringTable.ReadString(23861), string.Empty);
            // The quick check on the whole text avoids the backward scan when there is no match at
            // all.
            if (!ContainsSearchText(compactText, searchText))
            {
                return -1;
            }

            for (var i = text.Length - searchText.Length; i >= 0; i--)
            {
                var compactTail =
                                text.Substring(i).Replace(StringTable.ReadString(23861), string.Empty);
                if (ContainsSearchText(compactTail, searchText))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes the table string from text and compares the FormKD-normalised forms, so
        /// compatibility characters such as ligatures match their plain spelling.
        /// </summary>
        private bool ContainsSearchText(string text, string searchText)
        {
            var compactText = 
                text.Replace(StringTable.ReadString(23861), string.Empty);
            var normalizedSearch = searchText.Normalize(NormalizationForm.FormKD);
            if (compactText.Normalize(NormalizationForm.FormKD).Contains(normalizedSearch) == false)
                return false;

            return true;
        }

        private bool StartsWithSpace(string text)
        {
            return text.Length == 0 || text[0] != ' ' ? false : true;
        }

        private bool EndsWithSpace(string text)
        {
            return text.Length == 0
                        || text[text.Length - 1] != ' ' ? false : true;
        }

        /// <summary>
        /// Chunks with a space width below 0.1 never count as a boundary. Otherwise a gap above
        /// half a space width, or an overlap larger than one space width, counts. With SpaceWidth
        /// 2, a gap of 1.5 is a boundary and a gap of 0.5 is not.
        /// </summary>
        private bool IsChunkAtWordBoundary(TextChunk chunk, 
            TextChunk previousChunk)
        {
            if (chunk.SpaceWidth < 0.1f)
            {
                return false;
            }

            var gap = chunk.GetGapTo(previousChunk);
            if (gap < -chunk.SpaceWidth
                                || gap > chunk.SpaceWidth / 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the page text with '\n' between lines and searches each line as it grows.
        /// previousPos and markLine stop the same hit from being recorded again as more chunks
        /// extend the line: a new location is added only on a line with no recorded hit yet, or
        /// when the match index changes.
        /// </summary>
        public override string GetResultantText()
        {
            var sbr = new StringBuilder();

            TextChunk preLocation = null;

            string currentText = null;
            var curLine = 0;
            var markLine = 0;
            var indexInLine = -1;
            var previousPos = -1;

            // The search text has the table string removed here once, because FindMatchIndex
            // receives it already compacted.
            var strSearch = searchText.Replace(StringTable.ReadString(23861), string.Empty);

            foreach (var currentLocation in chunks)
            {
                if (preLocation == null)
                {
                    sbr.Append(currentLocation.Text);
                    currentText = currentLocation.Text;
                    curLine++;
                }
                else
                {
                    // A new line starts a fresh currentText, so matches never span two lines.
                    if (!currentLocation.IsOnSameLine(preLocation))
                    {
                        sbr.Append('\n');
                        sbr.Append(currentLocation.Text);
                        currentText = currentLocation.Text;

                        curLine++;
                        previousPos = -1;
                        indexInLine = FindMatchIndex(currentText, strSearch);
                        if (indexInLine != -1)
                        {
                            var currentLineString = currentText.Substring(indexInLine);

                            // The chunk's height from ascent to descent is passed to GetTextWidth
                            // as a font size to estimate widths.
                            var textHeight = currentLocation.AscentLine.GetEndPoint().Get(Vector.I2)
                                - currentLocation.DescentLine.GetEndPoint().Get(Vector.I2);
                            float adjust = GetTextWidth(textHeight, currentLineString);
                            matchWidth = GetTextWidth(textHeight, searchText);

                            // The left edge is the chunk's end X minus the width of the line from
                            // the match start to its end. The Y value is the baseline at the
                            // chunk's end.
                            result.Locations.Add(new PdfTextFinder.TextBounds(
                                currentLocation.EndPoint.Get(Vector.I1) - adjust,
                                currentLocation.EndPoint.Get(Vector.I2),
                                matchWidth,
                                matchHeight));
                            markLine = curLine;
                            previousPos = indexInLine;
                            if (searchAllMatches == false)
                                break;
                        }
                        preLocation = currentLocation;
                        continue;
                    }

                    var gap = currentLocation.GetGapTo(preLocation);

                    // A space width of zero is replaced by 0.232 for the overlap test below.
                    var spaceWidth = currentLocation.SpaceWidth == 0.0f ? 0.232f : currentLocation.SpaceWidth;
                    // A backward jump larger than one space width inserts a separator without
                    // checking the surrounding text.
                    if (gap < -spaceWidth)
                    {
                        sbr.Append(' ');
                        currentText += StringTable.ReadString(23861);
                    }
                    else if (IsChunkAtWordBoundary(currentLocation, preLocation))
                    {
                        // A space is added only when neither side already has one, so the rebuilt
                        // text never gets doubled spaces.
                        if ((!StartsWithSpace(currentLocation.Text)) &&
                            (!EndsWithSpace(preLocation.Text)))
                        {
                            sbr.Append(' ');
                            currentText += StringTable.ReadString(23861);
                        }
                    }

                    sbr.Append(currentLocation.Text);
                    currentText += currentLocation.Text;

                    indexInLine = FindMatchIndex(currentText, strSearch);
                    if (indexInLine != -1)
                    {
                        if (curLine != markLine)
                        {
                            var currentLineString = currentText.Substring(0, indexInLine);
                            currentLineString = currentText.Substring(indexInLine);

                            var textHeight = currentLocation.AscentLine.GetEndPoint().Get(Vector.I2)
                                - currentLocation.DescentLine.GetEndPoint().Get(Vector.I2);
                            float adjust = GetTextWidth(textHeight, currentLineString);
                            matchWidth = GetTextWidth(textHeight, searchText);

                            result.Locations.Add(new PdfTextFinder.TextBounds(
                                currentLocation.EndPoint.Get(Vector.I1) - adjust,
                                currentLocation.EndPoint.Get(Vector.I2),
                                matchWidth,
                                matchHeight));
                            markLine = curLine;
                        }
                        else if (indexInLine != previousPos)
                        {
                            var textHeight = currentLocation.AscentLine.GetEndPoint().Get(Vector.I2)
                                        - currentLocation.DescentLine.GetEndPoint().Get(Vector.I2);
                            var currentLineString = currentText.Substring(indexInLine);
                            float adjust = GetTextWidth(textHeight, currentLineString);
                            matchWidth = GetTextWidth(textHeight, searchText);
                            result.Locations.Add(new PdfTextFinder.TextBounds(
                                currentLocation.EndPoint.Get(Vector.I1) - adjust,
                                currentLocation.EndPoint.Get(Vector.I2),
                                matchWidth,
                                matchHeight));
                            markLine = curLine;
                        }
                        previousPos = indexInLine;
                        if (searchAllMatches == false)
                            break;
                    }
                }
                preLocation = currentLocation;
            }
            return  sbr.ToString();
        }

        /// <summary>
        /// Only RENDER_TEXT events are kept. Each one becomes a chunk along its baseline, with the
        /// font's single-space width and its ascent and descent lines.
        /// </summary>
        public override void EventOccurred(IEventData data, EventType type)
        {
            if (!type.Equals(EventType.RENDER_TEXT))
                return;

            var renderInfo = (TextRenderInfo)data;
            var baseline = renderInfo.GetBaseline();
            var documentLocationForBaseline = new TextChunk(
               renderInfo.GetText(),
               baseline.GetStartPoint(),
               baseline.GetEndPoint(),
               renderInfo.GetSingleSpaceWidth(), renderInfo.GetAscentLine(), renderInfo.GetDescentLine());

            chunks.Add(documentLocationForBaseline);
        }

        /// <summary>
        /// Loads the font from the embedded Resources2.times bytes using the encoding string from
        /// the string table, forcing embedding.
        /// </summary>
        internal static PdfFont CreateDefaultFont()
        {
            return PdfFontFactory.CreateFont(
                    Resources2.times,
                    StringTable.ReadString(5676), PdfFontFactory.EmbeddingStrategy.FORCE_EMBEDDED);
        }

        internal static float GetTextHeight(PdfFont font, float fontSize, string text)
        {
            var ascent = font.GetAscent(text, fontSize);
            var descent = font.GetDescent(text, fontSize);
            return ascent - descent;
        }
        /// <summary>
        /// Creates a new default font on every call, as the GetTextWidth overload without a font
        /// also does.
        /// </summary>
        internal static float GetTextHeight(float fontSize, string text)
        {
            var tnr = CreateDefaultFont();
            var ascent = tnr.GetAscent(text, fontSize);
            var descent = tnr.GetDescent(text, fontSize);
            return ascent - descent;
        }

        internal static float GetTextWidth(PdfFont font, float fontSize, string text)
        {
            return font.GetWidth(text, fontSize);
        }
        internal static float GetTextWidth(float fontSize, string text)
        {
            var tnr = CreateDefaultFont();
            return tnr.GetWidth(text, fontSize);
        }

        /// <summary>
        /// Stores one run of text with its position reduced to numbers along and across its
        /// direction, so that line tests and ordering are simple comparisons.
        /// </summary>
        internal class TextChunk : IComparable, ICloneable
        {
            private string text;
            private Vector startLocation;
            private Vector endLocation;
            private Vector direction;

            private int orientationMagnitude;
            private int distPerpendicular;
            private float distParallelStart;
            private float distParallelEnd;

            private float charSpaceWidth;

            public LineSegment AscentLine;
            public LineSegment DescentLine;

            public TextChunk(string text, Vector startLocation, Vector endLocation, float charSpaceWidth, LineSegment ascentLine, LineSegment descentLine)
            {
                this.text = text;
                this.startLocation = startLocation;
                this.endLocation = endLocation;
                this.charSpaceWidth = charSpaceWidth;
                AscentLine = ascentLine;
                DescentLine = descentLine;

                direction = this.endLocation.Subtract(this.startLocation).Normalize();
                // Stores the baseline angle in thousandths of a radian, truncated: 0 for
                // left-to-right text and 1570 for text running straight up.
                orientationMagnitude = (int)(Math.Atan2(direction.Get(Vector.I2), direction.Get(Vector.I1)) * 1000);
                var orientationVector = new Vector(0, 0, 1);

                // Stores the signed distance from the baseline to the origin, truncated to an
                // integer. For a horizontal chunk starting at y = 700.6, with the usual third
                // component of 1, the cross product's Z component is -700.6, giving -700.
                distPerpendicular = (int)this.startLocation.Subtract(orientationVector).Cross(direction).Get(Vector.I3);
                distParallelStart = direction.Dot(this.startLocation);
                distParallelEnd = direction.Dot(this.endLocation);
            }

            public object Clone()
            {
                // The clone is given the same Vector and LineSegment objects as the original.
                return new TextChunk(text, startLocation, endLocation, charSpaceWidth, this.AscentLine, DescentLine);
            }
            public string Text { get { return text; } set { text = value; } }
            public float SpaceWidth { get { return charSpaceWidth; } set { charSpaceWidth = value; } }
            public Vector StartPoint { get { return startLocation; } set { startLocation = value; } }
            public Vector EndPoint { get { return endLocation; } set { endLocation = value; } }

            /// <summary>
            /// An exact match of start Y counts as the same line even if the orientations differ.
            /// Otherwise both the angle and the truncated perpendicular distance must be equal.
            /// </summary>
            public bool IsOnSameLine(TextChunk other)
            {
                if (startLocation.Get(Vector.I2) == other.startLocation.Get(Vector.I2)) return true;
                if (orientationMagnitude != other.orientationMagnitude) return false;
                if (distPerpendicular != other.distPerpendicular) return false;
                return true;
            }

            /// <summary>
            /// Measures the distance along the line from the other chunk's end to this chunk's
            /// start. If the previous chunk ends at x = 100 and this one starts at 103, the gap is
            /// 3. Overlapping chunks give a negative gap.
            /// </summary>
            public float GetGapTo(TextChunk other)
            {
                return distParallelStart - other.distParallelEnd;
            }

            /// <summary>
            /// Orders chunks by angle, then by perpendicular distance, then by start position.
            /// Distinct chunks never compare equal, and null or any object that is not a TextChunk
            /// throws ArgumentException.
            /// </summary>
            public int CompareTo(Object obj)
            {
                if (obj == null)
                {
                    throw new ArgumentException(StringTable.ReadString(25067));
                }

                var other = obj as TextChunk;
                if (other != null)
                {
                    if (ReferenceEquals(this, other)) return 0;

                    var comparison = orientationMagnitude - other.orientationMagnitude;
                    if (comparison != 0) return comparison;

                    comparison = distPerpendicular - other.distPerpendicular;
                    if (comparison != 0) return comparison;

                    comparison = distParallelStart < other.distParallelStart ? -1 : 1;
                    return comparison;
                }
                throw new ArgumentException(StringTable.ReadString(25067));
            }
        }
    }
}
