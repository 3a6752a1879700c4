/*
 * Loads a PDF into pinned memory for PDFium, records each page's size, and lays the pages out top
 * to bottom at the current zoom and view rotation. Pages are rendered lazily during painting into
 * bitmaps cached per page, and every layout change drops that cache. Mouse presses, drags and
 * right-clicks build a client-space selection; AddMenu maps it to PDF user space through PDFium
 * and raises the event of the chosen menu item. Signature checking runs on the thread pool, and a
 * generation counter discards results that arrive after another file was opened. Subclasses change
 * which menu items appear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using PdfSigning;
using VELTARACrypto;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace VELTARA.PdfViewer
{
    public delegate void AddSignatureEventHandler(object sender, AddSignatureEventArgs e);

    /// <summary>
    /// Where the user asked to add something: page counted from 1, the point or the lower-left corner of the drawn
    /// rectangle in the page's PDF user space (points), the rectangle's size (0 for a point) and the page's rotation.
    /// </summary>
    public class AddSignatureEventArgs : EventArgs
    {
        /// <summary>
        /// Only stores its values. The page is 1-based, and coordinates are whole points, truncated
        /// toward zero by the callers.
        /// </summary>
        public AddSignatureEventArgs(int pageIndex, int llx, int lly, int width, int height, int rotation)
        {
            PageIndex = pageIndex;
            Llx = llx;
            Lly = lly;
            Width = width;
            Height = height;
            Rotation = rotation;
        }

        public int PageIndex { get; }

        public int Llx { get; }

        public int Lly { get; }

        public int Width { get; }

        public int Height { get; }

        public int Rotation { get; }
    }

    /// <summary>
    /// Shows the pages of a PDF file (rendered by PDFium) one under the other, checks the signatures already in it,
    /// and lets the user point at a place, or drag a rectangle, and choose from a menu what to add there.
    /// </summary>
    public class PdfViewer : Panel
    {
        /// <summary>
        /// Kept for as long as the document is open, because PDFium reads the file from this buffer
        /// and not from a copy.
        /// </summary>
        private byte[] _data;
        /// <summary>
        /// Pins _data so that the address given to FPDF_LoadMemDocument stays valid. It is freed
        /// only after the document is closed.
        /// </summary>
        private GCHandle _pin;
        /// <summary>
        /// PDFium document handle; IntPtr.Zero means no file is open.
        /// </summary>
        private IntPtr _document;
        private IntPtr _formInfo;
        /// <summary>
        /// Form-fill environment used when rendering form fields. _formInfo is the unmanaged block
        /// it was created from, and the two are freed together.
        /// </summary>
        private IntPtr _form;
        /// <summary>
        /// Page sizes in points, indexed from 0. Its count is PageCount, so clearing it makes the
        /// viewer show nothing.
        /// </summary>
        private readonly List<SizeF> _pageSizes = new List<SizeF>();
        /// <summary>
        /// Rendered page bitmaps keyed by 0-based page index, each valid only at the size it was
        /// drawn at.
        /// </summary>
        private readonly Dictionary<int, Bitmap> _pages = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Replaced as a whole list, never changed in place, so the background check's result is
        /// swapped in with one assignment on the UI thread.
        /// </summary>
        private List<SignatureState> _signatures = new List<SignatureState>();
        /// <summary>
        /// Increased by each OpenFile; a finished check applies its results only if this still
        /// equals the value it started with.
        /// </summary>
        private int _checkGeneration;
        private Image _signatureImage;
        private Size _signatureSize;
        /// <summary>
        /// Last pointer position in client coordinates, or null after the pointer leaves. The
        /// signature preview is drawn centred on it.
        /// </summary>
        private Point? _hover;
        /// <summary>
        /// Where the left button went down; non-null only while that button is held.
        /// </summary>
        private Point? _dragStart;
        /// <summary>
        /// Dragged rectangle in client coordinates; Rectangle.Empty means there is no selection.
        /// </summary>
        private Rectangle _selection;

        public PdfViewer()
        {
            // Double buffering keeps pages and overlays from flickering, because every mouse move
            // repaints.
            DoubleBuffered = true;
            AutoScroll = true;
            ZoomFactor = 1;
            ZoomStep = 0.25f;
            MinZoomFactor = 0.15f;
            MaxZoomFactor = 6;
            PageMargin = new Padding(4);
        }

        /// <summary>
        /// Raised at the end of OpenFile after layout, even while the signature check is still
        /// running.
        /// </summary>
        public event EventHandler FileLoaded;

        /// <summary>
        /// The menu offers an item for this event only while it has a subscriber.
        /// </summary>
        public event AddSignatureEventHandler SignatureAdded;

        public event AddSignatureEventHandler CommentAdded;

        /// <summary>
        /// This value and the next three are read once per OpenFile call, and only when that call
        /// checks signatures.
        /// </summary>
        public bool AllowedOnlineChecking { get; set; }

        public bool AllowedOCSPChecking { get; set; }

        public string[] AdditionalCRLs { get; set; }

        /// <summary>Certificates, besides those of the stores, that a signer's chain may go through.</summary>
        public X509Certificate[] AdditionalCerts { get; set; }

        /// <summary>
        /// Changed only by SetZoom, which clamps it, and reset to 1 by OpenFile.
        /// </summary>
        public float ZoomFactor { get; private set; }

        public float ZoomStep { get; set; }

        public float MinZoomFactor { get; set; }

        public float MaxZoomFactor { get; set; }

        public Padding PageMargin { get; set; }

        public ImageRotation Rotation { get; set; }

        internal int PageCount
        {
            get { return _pageSizes.Count; }
        }

        internal IList<SignatureState> Signatures
        {
            get { return _signatures; }
        }

        /// <summary>Pixels on screen for one point of the page.</summary>
        private float Scale
        {
            // Example: at zoom 1 a point is 96/72 ≈ 1.333 pixels, so a 595-point page width
            // becomes 793 pixels.
            get { return ZoomFactor * 96f / 72f; }
        }

        private int Rotate
        {
            // Turns the enum into the quarter-turn count that PDFium takes. None and Rotate0 both
            // give 0, Rotate90 gives 1, Rotate180 gives 2 and Rotate270 gives 3.
            get { return Rotation == ImageRotation.None ? 0 : (int)Rotation - 1; }
        }

        /// <summary>Opens the file; with <paramref name="checkSignatures"/> the signatures already in it are checked and their state shown.</summary>
        public void OpenFile(string fileName, bool checkSignatures)
        {
            // The file is read before the current document is closed, so a failed read leaves the
            // shown file in place.
            byte[] data = File.ReadAllBytes(fileName);
            CloseDocument();
            Pdfium.Initialize();
            _data = data;
            // Pinned so that the garbage collector cannot move the array while PDFium holds its
            // address.
            _pin = GCHandle.Alloc(_data, GCHandleType.Pinned);
            _document = Pdfium.FPDF_LoadMemDocument(_pin.AddrOfPinnedObject(), _data.Length, null);
            if (_document == IntPtr.Zero)
            {
                // Releases the pin and clears state before throwing, so the viewer is left empty
                // and consistent.
                CloseDocument();
                throw new IOException("PDFium không mở được tập tin " + fileName);
            }

            // 1024 zeroed bytes stand for PDFium's form-fill information structure. Its first int,
            // the version field, is set to 1, and the zeroes leave every callback unset.
            _formInfo = Marshal.AllocHGlobal(1024);
            Marshal.Copy(new byte[1024], 0, _formInfo, 1024);
            Marshal.WriteInt32(_formInfo, 1);
            _form = Pdfium.FPDFDOC_InitFormFillEnvironment(_document, _formInfo);
            // Sizes are read once here, so layout and hit-testing never need to load pages just to
            // measure them.
            for (int i = 0; i < Pdfium.FPDF_GetPageCount(_document); i++)
            {
                IntPtr page = Pdfium.FPDF_LoadPage(_document, i);
                _pageSizes.Add(new SizeF(Pdfium.FPDF_GetPageWidthF(page), Pdfium.FPDF_GetPageHeightF(page)));
                Pdfium.FPDF_ClosePage(page);
            }

            // Each file opens at zoom 1, whatever zoom the previous one had.
            ZoomFactor = 1;
            // Drops the previous file's marks at once; the new ones appear only when the check
            // finishes.
            _signatures = new List<SignatureState>();
            int generation = ++_checkGeneration;
            if (checkSignatures)
            {
                // Settings are copied on the calling thread, so changing the properties later does
                // not affect this check.
                var settings = (AllowedOnlineChecking, AllowedOCSPChecking, AdditionalCRLs, AdditionalCerts);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        // Uses the local data array and copied settings only; CheckSignatures
                        // touches no field of the viewer.
                        List<SignatureState> states = CheckSignatures(data, settings.AllowedOnlineChecking, settings.AllowedOCSPChecking,
                            settings.AdditionalCRLs, settings.AdditionalCerts);
                        // Results are applied on the UI thread, because _signatures is read by
                        // OnPaint.
                        BeginInvoke((Action)(() =>
                        {
                            // Results of a check for an earlier file are discarded after a newer
                            // OpenFile has bumped the counter.
                            if (generation == _checkGeneration)
                            {
                                _signatures = states;
                                Invalidate();
                            }
                        }));
                    }
                    catch (Exception)
                    {
                    }
                });
            }

            // Sets the scroll area for the new pages and clears bitmaps left from the previous
            // file.
            UpdateLayout();
            FileLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void GotoPage(int page)
        {
            if (page >= 1 && page <= PageCount)
            {
                // PageBounds includes the current scroll offset, and the getter returns negative
                // offsets while the setter takes positive ones. Subtracting AutoScrollPosition.Y
                // therefore gives the page's absolute top, and the top margin stays visible above
                // it. The horizontal position is kept.
                AutoScrollPosition = new Point(-AutoScrollPosition.X, PageBounds(page - 1).Top - AutoScrollPosition.Y - PageMargin.Top);
            }
        }

        public void ZoomIn()
        {
            // SetZoom clamps the result, so repeated calls stop at MaxZoomFactor.
            SetZoom(ZoomFactor + ZoomStep);
        }

        internal void SetZoom(float zoom)
        {
            // Example: with the defaults, SetZoom(7) gives 6 and SetZoom(0.1) gives 0.15. The
            // scroll position is not adjusted for the new size.
            ZoomFactor = Math.Max(MinZoomFactor, Math.Min(MaxZoomFactor, zoom));
            UpdateLayout();
        }

        /// <summary>Shows the image at that size (points), centred on the pointer, where a signature would go.</summary>
        public void SetSignatureImage(Image image, int width, int height)
        {
            // Width and height are in points and are multiplied by Scale when painted, so the
            // preview follows the zoom. A null image turns the preview off.
            _signatureImage = image;
            _signatureSize = new Size(width, height);
        }

        /// <summary>The page under a point of the control, and that point in the page's PDF user space.</summary>
        internal bool ClientToPdf(Point point, out int page, out PointF pdf)
        {
            // Returns the first page whose screen rectangle contains the point. When none does, it
            // returns false, page ends equal to PageCount and pdf stays empty.
            pdf = PointF.Empty;
            for (page = 0; page < PageCount; page++)
            {
                Rectangle bounds = PageBounds(page);
                if (bounds.Contains(point))
                {
                    IntPtr handle = Pdfium.FPDF_LoadPage(_document, page);
                    // The same rectangle and rotation that PageImage renders with are used here,
                    // so the point maps to what the user sees. The result is in PDF user space,
                    // where y grows upward.
                    Pdfium.FPDF_DeviceToPage(handle, bounds.X, bounds.Y, bounds.Width, bounds.Height, Rotate, point.X, point.Y,
                        out double x, out double y);
                    Pdfium.FPDF_ClosePage(handle);
                    pdf = new PointF((float)x, (float)y);
                    return true;
                }
            }

            return false;
        }

        /// <summary>The kinds of things the user may add, each with the event it raises; only those someone listens to.</summary>
        protected virtual IEnumerable<KeyValuePair<string, AddSignatureEventHandler>> AddKinds()
        {
            // The handlers are read when the menu is built, so subscribing later only affects
            // menus built afterwards.
            if (SignatureAdded != null)
            {
                yield return new KeyValuePair<string, AddSignatureEventHandler>("Ký số tại đây", SignatureAdded);
            }

            if (CommentAdded != null)
            {
                yield return new KeyValuePair<string, AddSignatureEventHandler>("Thêm ý kiến tại đây", CommentAdded);
            }
        }

        /// <summary>Whether a right-click on a point, without a dragged rectangle, offers adding there.</summary>
        protected virtual bool AddsAtPoint
        {
            get { return true; }
        }

        /// <summary>The menu of what may be added at the point, or in the rectangle the user dragged.</summary>
        internal ContextMenuStrip AddMenu(Point point)
        {
            // The && binds before the ||. The result is null either when no rectangle was dragged
            // and point adding is off, or when the clicked point (or the rectangle's top-left
            // corner) lies on no page.
            if (_selection.IsEmpty && !AddsAtPoint || !ClientToPdf(_selection.IsEmpty ? point : _selection.Location, out int page, out PointF corner))
            {
                return null;
            }

            // Without a rectangle, the event describes a point: the width and height are 0 and the
            // location is the clicked position.
            var args = new AddSignatureEventArgs(page + 1, (int)corner.X, (int)corner.Y, 0, 0, PageRotation(page));
            // Right and Bottom are exclusive, so the last pixel inside the rectangle is mapped. If
            // that pixel lies on no page, the event keeps the point form from the line above.
            if (!_selection.IsEmpty && ClientToPdf(new Point(_selection.Right - 1, _selection.Bottom - 1), out int _, out PointF other))
            {
                // Min and Abs are needed because PDF y grows upward and the view may be rotated.
                // Example: top-left maps to (100, 700) and bottom-right to (250, 640), giving Llx
                // 100, Lly 640, width 150 and height 60.
                args = new AddSignatureEventArgs(page + 1, (int)Math.Min(corner.X, other.X), (int)Math.Min(corner.Y, other.Y),
                    (int)Math.Abs(other.X - corner.X), (int)Math.Abs(other.Y - corner.Y), PageRotation(page));
            }

            var menu = new ContextMenuStrip();
            foreach (KeyValuePair<string, AddSignatureEventHandler> kind in AddKinds())
            {
                // Each item's lambda captures its own loop variable and the shared args, so
                // choosing an item raises that kind's event with this location.
                menu.Items.Add(kind.Key, null, (s, e) => kind.Value(this, args));
            }

            // The selection is cleared whenever the menu closes, whether or not an item was
            // chosen.
            menu.Closed += (s, e) =>
            {
                _selection = Rectangle.Empty;
                Invalidate();
            };
            return menu;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus lets the control receive the mouse wheel events that OnMouseWheel uses
            // for Ctrl zooming.
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                // Only the left button starts a drag; a right press leaves the selection as it is.
                _dragStart = e.Location;
                _selection = Rectangle.Empty;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart.HasValue)
            {
                Point start = _dragStart.Value;
                // The rectangle is normalised, so dragging up or to the left still gives a
                // positive width and height.
                _selection = Rectangle.FromLTRB(Math.Min(start.X, e.X), Math.Min(start.Y, e.Y), Math.Max(start.X, e.X), Math.Max(start.Y, e.Y));
            }

            _hover = e.Location;
            // Every move repaints, either to redraw the selection or to move the preview.
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A drag counts only if both sides exceed 4 pixels, so a slightly shaky click is still
            // treated as a click.
            bool dragged = _dragStart.HasValue && _selection.Width > 4 && _selection.Height > 4;
            _dragStart = null;
            if (!dragged)
            {
                _selection = Rectangle.Empty;
            }

            // A menu appears after a real left drag, or after any right click. A right click
            // without a selection offers the clicked point.
            if (dragged || e.Button == MouseButtons.Right)
            {
                AddMenu(e.Location)?.Show(this, e.Location);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Hides the signature preview while the pointer is outside the control.
            _hover = null;
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) != 0)
            {
                // Each wheel event changes the zoom by one step in the wheel's direction, however
                // large Delta is. The base handler is skipped, so the view does not also scroll.
                SetZoom(ZoomFactor + Math.Sign(e.Delta) * ZoomStep);
                return;
            }

            base.OnMouseWheel(e);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Page centring depends on ClientSize.Width, so a resize needs a repaint. The cached
            // bitmaps stay, because page sizes do not change.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int page = 0; page < PageCount; page++)
            {
                Rectangle bounds = PageBounds(page);
                // Pages outside the area being painted are skipped, so only visible pages are
                // rendered and cached.
                if (!bounds.IntersectsWith(e.ClipRectangle))
                {
                    continue;
                }

                e.Graphics.DrawImage(PageImage(page, bounds.Size), bounds);
                e.Graphics.DrawRectangle(Pens.Gray, bounds);
                // SignatureState.Page counts from 1, and the loop's page index counts from 0.
                foreach (SignatureState signature in _signatures.Where(s => s.Page == page + 1))
                {
                    DrawSignatureState(e.Graphics, page, bounds, signature);
                }
            }

            // A selection, while one exists, hides the signature preview.
            if (!_selection.IsEmpty)
            {
                using (var pen = new Pen(Color.Blue) { DashStyle = DashStyle.Dash })
                {
                    e.Graphics.DrawRectangle(pen, _selection);
                }
            }
            else if (_signatureImage != null && _hover.HasValue && !_dragStart.HasValue)
            {
                // Example: a 150×60-point image at zoom 1 is drawn 200×80 pixels, with its centre
                // at the pointer.
                var size = new Size((int)(_signatureSize.Width * Scale), (int)(_signatureSize.Height * Scale));
                e.Graphics.DrawImage(_signatureImage, new Rectangle(_hover.Value.X - size.Width / 2, _hover.Value.Y - size.Height / 2, size.Width, size.Height));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Frees the PDFium handles and the pin; the base class then disposes the control
                // itself.
                CloseDocument();
            }

            base.Dispose(disposing);
        }

        private void DrawSignatureState(Graphics graphics, int page, Rectangle bounds, SignatureState signature)
        {
            IntPtr handle = Pdfium.FPDF_LoadPage(_document, page);
            // Bounds holds the PDF lower-left corner in Left/Top and the upper-right corner in
            // Right/Bottom. Both corners are mapped, and min/max then give the screen rectangle
            // whatever the rotation.
            Pdfium.FPDF_PageToDevice(handle, bounds.X, bounds.Y, bounds.Width, bounds.Height, Rotate,
                signature.Bounds.Left, signature.Bounds.Top, out int x1, out int y1);
            Pdfium.FPDF_PageToDevice(handle, bounds.X, bounds.Y, bounds.Width, bounds.Height, Rotate,
                signature.Bounds.Right, signature.Bounds.Bottom, out int x2, out int y2);
            Pdfium.FPDF_ClosePage(handle);
            Rectangle place = Rectangle.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
            // Green marks a valid signature, and red marks an invalid one or one that could not be
            // checked.
            Color color = signature.Valid ? Color.Green : Color.Red;
            using (var pen = new Pen(color, 2))
            using (var brush = new SolidBrush(Color.FromArgb(220, color)))
            {
                graphics.DrawRectangle(pen, place);
                SizeF textSize = graphics.MeasureString(signature.Message, Font);
                // The label sits just above the box and is as wide as its text, drawn white on a
                // mostly opaque fill of the same colour.
                var label = new RectangleF(place.Left, place.Top - textSize.Height - 1, textSize.Width, textSize.Height);
                graphics.FillRectangle(brush, label);
                graphics.DrawString(signature.Message, Font, Brushes.White, label.Location);
            }
        }

        /// <summary>The page's place in the control: pages one under the other, centred, at the zoom factor.</summary>
        private Rectangle PageBounds(int page)
        {
            // The content width is the widest page after view rotation plus the side margins; it
            // matches the scroll width set in UpdateLayout.
            int width = PageMargin.Horizontal + (int)(_pageSizes.Max(s => Turned(s).Width) * Scale);
            int top = AutoScrollPosition.Y;
            for (int i = 0; i < page; i++)
            {
                // Each earlier page adds its scaled height plus top and bottom margins, mirroring
                // the height sum in UpdateLayout.
                top += PageMargin.Vertical + (int)(Turned(_pageSizes[i]).Height * Scale);
            }

            SizeF size = Turned(_pageSizes[page]);
            // Centres the page across whichever is wider, the content or the client area. Example:
            // client 1000, content 801 and page 793 give left = scroll + 4 + (1000 − 8 − 793) / 2
            // = scroll + 103.
            int left = AutoScrollPosition.X + PageMargin.Left + (Math.Max(width, ClientSize.Width) - PageMargin.Horizontal - (int)(size.Width * Scale)) / 2;
            return new Rectangle(left, top + PageMargin.Top, (int)(size.Width * Scale), (int)(size.Height * Scale));
        }

        private SizeF Turned(SizeF size)
        {
            // A quarter or three-quarter view turn swaps width and height.
            return Rotate % 2 == 1 ? new SizeF(size.Height, size.Width) : size;
        }

        private int PageRotation(int page)
        {
            IntPtr handle = Pdfium.FPDF_LoadPage(_document, page);
            // PDFium gives the page's own rotation in quarter turns, so 1 becomes 90 degrees.
            int rotation = Pdfium.FPDFPage_GetRotation(handle) * 90;
            Pdfium.FPDF_ClosePage(handle);
            return rotation;
        }

        private Bitmap PageImage(int page, Size size)
        {
            // A cached bitmap is reused only at the exact pixel size; otherwise it is disposed and
            // the page is drawn again.
            if (_pages.TryGetValue(page, out Bitmap image) && image.Size == size)
            {
                return image;
            }

            image?.Dispose();
            image = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            // The bitmap's memory is locked so that PDFium renders straight into it. Format 4 is
            // PDFium's BGRA, which has the same byte layout as Format32bppArgb.
            BitmapData bits = image.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            IntPtr bitmap = Pdfium.FPDFBitmap_CreateEx(size.Width, size.Height, 4, bits.Scan0, bits.Stride);
            // Opaque white first, so areas the page leaves unpainted show as paper rather than as
            // transparency.
            Pdfium.FPDFBitmap_FillRect(bitmap, 0, 0, size.Width, size.Height, 0xFFFFFFFF);
            IntPtr handle = Pdfium.FPDF_LoadPage(_document, page);
            // Form fields are loaded for the page before rendering, and FPDF_FFLDraw then paints
            // their appearances over the page content.
            Pdfium.FORM_OnAfterLoadPage(handle, _form);
            Pdfium.FPDF_RenderPageBitmap(bitmap, handle, 0, 0, size.Width, size.Height, Rotate, Pdfium.FPDF_ANNOT | Pdfium.FPDF_LCD_TEXT);
            Pdfium.FPDF_FFLDraw(_form, bitmap, handle, 0, 0, size.Width, size.Height, Rotate, Pdfium.FPDF_ANNOT | Pdfium.FPDF_LCD_TEXT);
            Pdfium.FORM_OnBeforeClosePage(handle, _form);
            Pdfium.FPDF_ClosePage(handle);
            // The PDFium bitmap wraps the locked memory, so it is destroyed before UnlockBits
            // releases that memory.
            Pdfium.FPDFBitmap_Destroy(bitmap);
            image.UnlockBits(bits);
            _pages[page] = image;
            return image;
        }

        private void UpdateLayout()
        {
            // Every cached bitmap is disposed, because a change of zoom, rotation or file changes
            // all page sizes.
            foreach (Bitmap page in _pages.Values)
            {
                page.Dispose();
            }

            _pages.Clear();
            // The scroll area holds every page with its margins; with no pages it is empty and
            // nothing scrolls.
            AutoScrollMinSize = PageCount == 0
                ? Size.Empty
                : new Size(PageMargin.Horizontal + (int)(_pageSizes.Max(s => Turned(s).Width) * Scale),
                    _pageSizes.Sum(s => PageMargin.Vertical + (int)(Turned(s).Height * Scale)));
            Invalidate();
        }

        private void CloseDocument()
        {
            if (_form != IntPtr.Zero)
            {
                // The form environment is ended before the document is closed, and the information
                // block it was made from is freed only afterwards.
                Pdfium.FPDFDOC_ExitFormFillEnvironment(_form);
                Marshal.FreeHGlobal(_formInfo);
                _form = IntPtr.Zero;
            }

            if (_document != IntPtr.Zero)
            {
                Pdfium.FPDF_CloseDocument(_document);
                _document = IntPtr.Zero;
            }

            // Unpinned only after FPDF_CloseDocument, so PDFium never reads a buffer that can
            // move.
            if (_pin.IsAllocated)
            {
                _pin.Free();
            }

            // Clearing the sizes makes PageCount 0, and UpdateLayout then drops the bitmaps and
            // the scroll area.
            _pageSizes.Clear();
            _selection = Rectangle.Empty;
            UpdateLayout();
        }

        /// <summary>
        /// Checks every signature of the file: the signed bytes against its CMS, that nothing but signatures was added
        /// after it, and the signer's certificate at the signing time with CertChecker.
        /// </summary>
        internal static List<SignatureState> CheckSignatures(byte[] file, bool onlineChecking, bool ocspChecking, string[] crls, X509Certificate[] certs)
        {
            // Static and free of viewer state, so it can run on a pool thread while the UI keeps
            // working.
            var states = new List<SignatureState>();
            var reader = new PdfReader(file);
            try
            {
                AcroFields fields = reader.AcroFields;
                // Only later signatures may follow a signature: content appended after the last one changes what each signed.
                bool lastSigned = fields.GetSignatureNames().Any(fields.SignatureCoversWholeDocument);
                foreach (string name in fields.GetSignatureNames())
                {
                    // The first value is the page and the next four are llx, lly, urx and ury of
                    // the field's first widget.
                    float[] position = fields.GetFieldPositions(name);
                    var state = new SignatureState
                    {
                        Page = (int)position[0],
                        Bounds = RectangleF.FromLTRB(position[1], position[2], position[3], position[4])
                    };
                    PdfDictionary dictionary = fields.GetSignatureDictionary(name);
                    try
                    {
                        PdfArray range = dictionary.GetAsArray(PdfName.Byterange);
                        var signed = new MemoryStream();
                        // ByteRange holds pairs of offset and length. Example: [0 1000 9000 500]
                        // joins bytes 0–999 and 9000–9499, leaving out the gap that holds the
                        // signature itself.
                        for (int i = 0; i + 1 < range.Size; i += 2)
                        {
                            signed.Write(file, range.GetAsNumber(i).IntValue, range.GetAsNumber(i + 1).IntValue);
                        }

                        // Contents holds the DER-encoded CMS ContentInfo. Reading one ASN.1 object
                        // ignores any padding that follows it.
                        var content = ContentInfo.GetInstance(new Asn1InputStream(dictionary.GetAsString(PdfName.Contents).GetOriginalBytes()).ReadObject());
                        // The CMS is detached, so the signed bytes are supplied separately for
                        // verification.
                        var cms = new CmsSignedData(new CmsProcessableByteArray(signed.ToArray()), content);
                        // Only the first signer is checked, against the first embedded certificate
                        // that matches its signer ID.
                        SignerInformation signer = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().First();
                        X509Certificate cert = cms.GetCertificates().EnumerateMatches(signer.SignerID).First();
                        // Both a failed cryptographic check and later changes to the file throw,
                        // so that the catch below writes the message.
                        if (!signer.Verify(cert) || !lastSigned)
                        {
                            throw new CmsException("signature");
                        }

                        PdfString date = dictionary.GetAsString(PdfName.M);
                        // Uses the /M date when present; otherwise the certificate is checked as
                        // of now.
                        DateTime signingTime = date == null ? DateTime.Now : PdfDate.Decode(date.ToString());
                        int status = new CertChecker(cert, signingTime, onlineChecking, ocspChecking)
                        {
                            CrlURLs = crls,
                            AdditionalCerts = certs
                        }.Verify();
                        // Both 0 and Status.Ok count as valid; any other status is turned into
                        // text by StatusMessage.
                        state.Valid = status == 0 || status == (int)CertChecker.Status.Ok;
                        state.Message = state.Valid ? "Chữ ký hợp lệ" : "Chữ ký không hợp lệ: " + StatusMessage(status);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in this block, including a missing ByteRange or an empty
                        // signer list, leaves Valid false and gives the same message.
                        SignHelper.LogError(ex, true);
                        state.Message = "Chữ ký không hợp lệ: văn bản đã bị thay đổi sau khi ký";
                    }

                    states.Add(state);
                }
            }
            finally
            {
                // The reader is closed even when an exception thrown outside the per-signature try
                // leaves this method.
                reader.Close();
            }

            return states;
        }

        private static string StatusMessage(int status)
        {
            // Parallel to slots: the status at each index is shown with the string-table id at the
            // same index, so both arrays must keep the same length and order.
            CertChecker.Status[] statuses =
            {
                CertChecker.Status.CertificateUnValid, CertChecker.Status.ChainBuildingError, CertChecker.Status.InvalidInput,
                CertChecker.Status.InvalidSignatureByCA, CertChecker.Status.NoOCSPURL, CertChecker.Status.NoRevocationURL,
                CertChecker.Status.OtherError, CertChecker.Status.Revoked, CertChecker.Status.UnableToCheckRevocation, CertChecker.Status.Valid
            };
            int[] slots = { 11623, 11676, 11739, 11798, 11875, 11934, 12001, 12076, 12210, 12281 };
            int index = Array.IndexOf(statuses, (CertChecker.Status)status);
            // A status not in the list is shown as its number.
            return index < 0 ? status.ToString() : StringTable.ReadString(slots[index]);
        }

        /// <summary>
        /// Page counts from 1, and Bounds is in PDF points as described at DrawSignatureState.
        /// Valid is false until a check sets it.
        /// </summary>
        internal class SignatureState
        {
            public int Page { get; set; }

            public RectangleF Bounds { get; set; }

            public bool Valid { get; set; }

            public string Message { get; set; }
        }
    }

    /// <summary>The viewer of the comment window.</summary>
    public class PdfViewer4Cmnt : PdfViewer
    {
        /// <summary>A comment is written in the rectangle the user dragged, so a point alone offers nothing.</summary>
        protected override bool AddsAtPoint
        {
            // With this false, a right click without a dragged rectangle gives no menu, and
            // comments are offered only after a drag.
            get { return false; }
        }
    }

    /// <summary>The viewer of the issuing window, where the issue date and the document number may be added too.</summary>
    public class PdfViewerSigner : PdfViewer
    {
        /// <summary>
        /// Set on every call of the four-argument OpenFile. A call to the base OpenFile keeps the
        /// values from the previous call.
        /// </summary>
        private bool _placeDate;
        private bool _placeNumber;

        public event AddSignatureEventHandler DateAdded;

        public event AddSignatureEventHandler NumberAdded;

        /// <summary>Opens the file; <paramref name="placeDate"/> and <paramref name="placeNumber"/> offer adding the issue date and the document number.</summary>
        public void OpenFile(string fileName, bool checkSignatures, bool placeDate, bool placeNumber)
        {
            // The flags are set before the base OpenFile runs, so they already hold when
            // FileLoaded handlers run.
            _placeDate = placeDate;
            _placeNumber = placeNumber;
            OpenFile(fileName, checkSignatures);
        }

        /// <summary>
        /// The base kinds come first. The date and number items each need both their flag and a
        /// subscriber to their event.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, AddSignatureEventHandler>> AddKinds()
        {
            foreach (KeyValuePair<string, AddSignatureEventHandler> kind in base.AddKinds())
            {
                yield return kind;
            }

            if (_placeDate && DateAdded != null)
            {
                yield return new KeyValuePair<string, AddSignatureEventHandler>("Ký ngày ban hành tại đây", DateAdded);
            }

            if (_placeNumber && NumberAdded != null)
            {
                yield return new KeyValuePair<string, AddSignatureEventHandler>("Đóng số văn bản tại đây", NumberAdded);
            }
        }
    }
}
