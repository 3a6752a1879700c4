// Stand-in for iText 7's iText.Kernel.Pdf reading classes: a PDF opened with PdfPig for its pages and text.
using System;
using iText.IO.Source;

namespace iText.Kernel.Pdf
{
    public class ReaderProperties
    {
    }

    public class PdfReader : IDisposable
    {
        internal readonly byte[] Bytes;

        /// <summary>
        /// Ignores the properties, which iText applies (a password, for one).
        /// </summary>
        public PdfReader(IRandomAccessSource source, ReaderProperties properties)
        {
            Bytes = ((FileSource)source).Bytes;
        }

        /// <summary>
        /// Does nothing here; iText's PdfReader closes its source.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PdfDocument
    {
        private readonly UglyToad.PdfPig.PdfDocument document;

        public PdfDocument(PdfReader reader)
        {
            document = UglyToad.PdfPig.PdfDocument.Open(reader.Bytes);
        }

        public int GetNumberOfPages()
        {
            return document.NumberOfPages;
        }

        public PdfPage GetPage(int pageNum)
        {
            return new PdfPage(document.GetPage(pageNum));
        }

        public void Close()
        {
            document.Dispose();
        }
    }

    public class PdfPage
    {
        internal readonly UglyToad.PdfPig.Content.Page Page;

        internal PdfPage(UglyToad.PdfPig.Content.Page page)
        {
            Page = page;
        }
    }
}
