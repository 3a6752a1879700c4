/*
 * Binds the PDFium functions used to open a PDF from memory, render its pages and form fields into
 * bitmaps, and map pixels to page points and back. FPDF_InitLibrary must run before any other
 * call, and Initialize runs it once per process. Pages are loaded from an open document and closed
 * before it; with a form-fill environment, FORM_OnAfterLoadPage and FORM_OnBeforeClosePage bracket
 * each page's life.
 */
using System;
using System.Runtime.InteropServices;

namespace VELTARA.PdfViewer
{
    /// <summary>
    /// The calls of PDFium (libpdfium, from the bblanchon.PDFium packages) that render pages and map their coordinates.
    /// </summary>
    internal static class Pdfium
    {
        private const string Library = "pdfium";
        /// <summary>
        /// Bits for the flags argument of FPDF_RenderPageBitmap and FPDF_FFLDraw, combined with |:
        /// 0x01 also draws annotations, 0x02 renders text tuned for LCD screens.
        /// </summary>
        public const int FPDF_ANNOT = 0x01;
        public const int FPDF_LCD_TEXT = 0x02;

        private static bool _initialized;

        public static void Initialize()
        {
            // Later calls return at once, so callers may call Initialize freely; FPDF_InitLibrary
            // runs only on the first.
            if (!_initialized)
            {
                FPDF_InitLibrary();
                _initialized = true;
            }
        }

        [DllImport(Library)]
        private static extern void FPDF_InitLibrary();

        /// <summary>
        /// PDFium reads the buffer in place, so data must stay allocated and unmoved until
        /// FPDF_CloseDocument; a null result means the document could not be opened.
        /// </summary>
        [DllImport(Library)]
        public static extern IntPtr FPDF_LoadMemDocument(IntPtr data, int size, string password);

        [DllImport(Library)]
        public static extern void FPDF_CloseDocument(IntPtr document);

        [DllImport(Library)]
        public static extern int FPDF_GetPageCount(IntPtr document);

        [DllImport(Library)]
        public static extern IntPtr FPDF_LoadPage(IntPtr document, int pageIndex);

        [DllImport(Library)]
        public static extern void FPDF_ClosePage(IntPtr page);

        [DllImport(Library)]
        public static extern float FPDF_GetPageWidthF(IntPtr page);

        [DllImport(Library)]
        public static extern float FPDF_GetPageHeightF(IntPtr page);

        /// <summary>
        /// 0 to 3 for 0, 90, 180 and 270 degrees clockwise, the same code the rotate arguments
        /// below take.
        /// </summary>
        [DllImport(Library)]
        public static extern int FPDFPage_GetRotation(IntPtr page);

        [DllImport(Library)]
        public static extern IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr firstScan, int stride);

        [DllImport(Library)]
        public static extern void FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, uint color);

        [DllImport(Library)]
        public static extern void FPDFBitmap_Destroy(IntPtr bitmap);

        [DllImport(Library)]
        public static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, int flags);

        /// <summary>Form fields (signature widgets among them) are drawn by a form-fill environment of the document.</summary>
        [DllImport(Library)]
        public static extern IntPtr FPDFDOC_InitFormFillEnvironment(IntPtr document, IntPtr formInfo);

        [DllImport(Library)]
        public static extern void FPDFDOC_ExitFormFillEnvironment(IntPtr form);

        [DllImport(Library)]
        public static extern void FORM_OnAfterLoadPage(IntPtr page, IntPtr form);

        [DllImport(Library)]
        public static extern void FORM_OnBeforeClosePage(IntPtr page, IntPtr form);

        [DllImport(Library)]
        public static extern void FPDF_FFLDraw(IntPtr form, IntPtr bitmap, IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate, int flags);

        /// <summary>
        /// Pass the same start, size and rotate as the render call, so that a pixel maps to the
        /// point actually drawn there.
        /// </summary>
        [DllImport(Library)]
        public static extern bool FPDF_DeviceToPage(IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate,
            int deviceX, int deviceY, out double pageX, out double pageY);

        [DllImport(Library)]
        public static extern bool FPDF_PageToDevice(IntPtr page, int startX, int startY, int sizeX, int sizeY, int rotate,
            double pageX, double pageY, out int deviceX, out int deviceY);
    }
}
