// Stand-in for iText 7's iText.Kernel.Font (PdfFont, PdfFontFactory): a font made from TrueType bytes,
// measured by iTextSharp.LGPLv2.Core's BaseFont.
namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal readonly iTextSharp.text.pdf.BaseFont BaseFont;

        internal PdfFont(iTextSharp.text.pdf.BaseFont baseFont)
        {
            BaseFont = baseFont;
        }

        public float GetWidth(string text, float fontSize)
        {
            return BaseFont.GetWidthPoint(text, fontSize);
        }

        public float GetAscent(string text, float fontSize)
        {
            return BaseFont.GetAscentPoint(text, fontSize);
        }

        public float GetDescent(string text, float fontSize)
        {
            return BaseFont.GetDescentPoint(text, fontSize);
        }
    }

    public static class PdfFontFactory
    {
        public enum EmbeddingStrategy
        {
            FORCE_EMBEDDED
        }

        /// <summary>An empty encoding means Identity-H, so that any Unicode text (Vietnamese) is measured.</summary>
        public static PdfFont CreateFont(byte[] fontProgram, string encoding, EmbeddingStrategy embeddingStrategy)
        {
            var bf = iTextSharp.text.pdf.BaseFont.CreateFont("font.ttf",
                string.IsNullOrEmpty(encoding) ? iTextSharp.text.pdf.BaseFont.IDENTITY_H : encoding,
                embeddingStrategy == EmbeddingStrategy.FORCE_EMBEDDED, true, fontProgram, null);
            return new PdfFont(bf);
        }
    }
}
