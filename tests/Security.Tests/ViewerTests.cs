using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using ObsaNor.Crypto;
using PdfSigning;
using VELTARA.Config;
using VELTARA.PdfViewer;
using Xunit;
using static Security.Tests.TestSupport;

namespace Security.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, so every test gets
    /// its own PKI.
    /// </summary>
    public class ViewerTests : IDisposable
    {
        /// <summary>
        /// The program is expected next to the assembly that holds FormComment, and the tests run
        /// it under mono.
        /// </summary>
        private static readonly string ProgramPath = Path.Combine(Path.GetDirectoryName(typeof(FormComment).Assembly.Location), "Security.exe");
        private readonly TestPki _pki = new TestPki();

        public void Dispose()
        {
            _pki.Dispose();
        }

        /// <summary>
        /// Steps through the first window of that type to open, a step each tick of its message loop, until a step
        /// says it is done; so the window's own events and workers go on between the steps, and none is taken while
        /// the window's own code is in a DoEvents call, where a user's click would not land either.
        /// </summary>
        internal static void WhenShown<T>(Func<T, bool> step) where T : Form
        {
            // This WinForms timer ticks on the UI thread, so every step runs inside the same
            // message loop as the window.
            var timer = new Timer { Interval = 200 };
            var clock = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                // Stack frames run from innermost to outermost, so finding DoEvents before RunLoop
                // means this tick came from inside a DoEvents call.
                string inner = new StackTrace().GetFrames().Select(f => f.GetMethod()?.Name).FirstOrDefault(n => n == "DoEvents" || n == "RunLoop");
                if (inner == "DoEvents")
                {
                    return;
                }

                // Only the first visible window of the type is taken, so nothing else of that type
                // should be showing.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null && step(form))
                {
                    timer.Stop();
                }
                else if (clock.Elapsed > TimeSpan.FromSeconds(90))
                {
                    timer.Stop();
                    form?.Close();
                }
            };
            timer.Start();
        }

        /// <summary>Closes the next window that shows, as a user cancelling a file dialog would.</summary>
        internal static void CancelWhenShown()
        {
            // Every window is a Form, so this closes whichever visible window comes first.
            WhenShown<Form>(dialog => { dialog.Close(); return true; });
        }

        /// <summary>Once the dialog of that type opens, chooses the signer's certificate, fills what else it needs and clicks its sign button.</summary>
        internal static void SignWhenShown<T>(string certificates, string signButton, System.Security.Cryptography.X509Certificates.X509Certificate2 signer, Action<T> fill = null) where T : Form
        {
            WhenShown<T>(dialog =>
            {
                var box = Field<ComboBox>(dialog, certificates);
                object mine = box.Items.Cast<VELTARACrypto.CertInfo>().FirstOrDefault(c => c.X509.Thumbprint == signer.Thumbprint);
                // The list may still be filling or disabled, so the step is tried again on a later
                // tick.
                if (mine == null || !box.Enabled)
                {
                    return false;
                }

                // The step returns after selecting, so the selection's own handlers run before the
                // sign button is clicked.
                if (box.SelectedItem != mine)
                {
                    box.SelectedItem = mine;
                    return false;
                }

                fill?.Invoke(dialog);
                Call(dialog, signButton, null, EventArgs.Empty);
                return true;
            });
        }

        [Fact]
        public void ACommentDrawnInFormCommentIsSignedInThatRectangleAndCanBeRemoved()
        {
            SigningTests.Settings(false, false, null, false);
            var signer = _pki.AddSigner("CN=Lê Văn Cường, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            using (var form = new FormComment(PdfTextFinderTests.MakeLetter()))
            {
                Call(form, "InternalOpenFile");
                var viewer = Field<PdfViewer4Cmnt>(form, "_pdfViewer");
                // GetField does not return private fields of a base class through the derived
                // type, so the event's delegate is read from PdfViewer.
                var commentAdded = (AddSignatureEventHandler)typeof(PdfViewer).GetField("SignatureAdded", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewer);
                // This has to be set up before the event is raised, because the event opens the
                // dialog and waits for it.
                SignWhenShown<CertificateSignForm>("cbCertificate", "btnCheckMany_Click", signer, dialog => Field<TextBox>(dialog, "txtDescription").Text = "Đồng ý ban hành");
                commentAdded(viewer, new AddSignatureEventArgs(1, 120, 300, 200, 40, 0));

                List<string> files = Field<List<string>>(form, "_currentFiles");
                Assert.Equal(2, files.Count);
                Assert.Equal(2, viewer.PageCount);
                var reader = new PdfReader(files[1]);
                float[] position = reader.AcroFields.GetFieldPositions(reader.AcroFields.GetSignatureNames().Single());
                reader.Close();
                // Arguments 120, 300, 200, 40 give the rectangle 120, 300 to 320, 340: x plus
                // width and y plus height.
                Assert.Equal(new[] { 1f, 120, 300, 320, 340 }, position);
                Assert.Contains("Signature is Valid.", SigningTests.Pdfsig(files[1]));

                // The save dialog cancelled leaves saving open; the window closed unsaved says nothing was saved.
                CancelWhenShown();
                Call(form, "btnSave_Click", null, EventArgs.Empty);
                Assert.True(Field<Button>(form, "btnSave").Enabled);
                Call(form, "btnRemoveComments_Click", null, EventArgs.Empty);
                Assert.Single(files);
                Assert.False(Field<Button>(form, "btnSave").Enabled);
                Call(form, "FormComment_FormClosing", null, null);
                Assert.Equal(14, form.SignResult.Status);
            }

            using (var form = new FormComment(PdfTextFinderTests.MakeLetter()))
            {
                Call(form, "FormComment_FormClosing", null, null);
                Assert.Equal(14, form.SignResult.Status);
            }
        }

        [Fact]
        public void TheCommentViewerOffersAddingOnlyInADraggedRectangleTheApprovalViewerAlsoAtAPoint()
        {
            var point = new Point(100, 100);
            using (var comment = new FormComment(PdfTextFinderTests.MakeLetter()))
            using (var approved = new FormSignApproved(PdfTextFinderTests.MakeLetter()))
            {
                Call(comment, "InternalOpenFile");
                var viewer = Field<PdfViewer4Cmnt>(comment, "_pdfViewer");
                Assert.Null(viewer.AddMenu(point));
                Call(viewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 60, 60, 0));
                Call(viewer, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 160, 120, 0));
                Assert.Equal("Ký số tại đây", viewer.AddMenu(point).Items.Cast<ToolStripItem>().Single().Text);

                Call(approved, "FormSignApproved_Shown", null, EventArgs.Empty);
                Assert.Equal(2, Field<PdfViewer>(approved, "pdfViewer").AddMenu(point).Items.Count);
            }
        }

        [Fact]
        public void APointOnScreenMapsToThePagesUserSpaceAtEveryZoom()
        {
            using (var viewer = new PdfViewer { Size = new Size(300, 300) })
            {
                viewer.OpenFile(PdfTextFinderTests.MakeLetter(), false);
                foreach (float zoom in new[] { 1f, 2f })
                {
                    viewer.SetZoom(zoom);
                    // The screen uses 96 pixels per 72 points, so at zoom 2 there are about 2.667
                    // pixels per point and 40 pixels is 15 points.
                    float pixelsPerPoint = zoom * 96 / 72;
                    Assert.True(viewer.ClientToPdf(new Point(viewer.PageMargin.Left + 40, viewer.PageMargin.Top + 60), out int page, out PointF pdf));
                    Assert.Equal(0, page);
                    Assert.InRange(pdf.X, 40 / pixelsPerPoint - 0.5, 40 / pixelsPerPoint + 0.5);
                    // PDF y counts up from the bottom of an 842-point page, so 60 pixels at zoom 1
                    // (45 points) gives 797.
                    Assert.InRange(pdf.Y, 842 - 60 / pixelsPerPoint - 0.5, 842 - 60 / pixelsPerPoint + 0.5);
                }
            }
        }

        [Fact]
        public void SignaturesAlreadyInTheFileAreCheckedAndATamperedOneIsInvalid()
        {
            var signer = _pki.AddSigner("CN=Phạm Thị Dung, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            string Sign(string input)
            {
                string signed = Path.GetTempFileName();
                new VELTARACrypto.PdfSigner(input, signed, signer) { SignatureDescription = "Phạm Thị Dung" }
                    .Sign(1, 300, 100, 150, 50, null, null);
                return signed;
            }

            string beforeRevocation = Sign(PdfTextFinderTests.MakeLetter());
            string twice = Sign(beforeRevocation);
            // The pauses keep the revocation time apart from both signing times, so one signature
            // comes before it and the other after.
            System.Threading.Thread.Sleep(1500);
            _pki.Revoke(signer);
            System.Threading.Thread.Sleep(1500);
            string afterRevocation = Sign(PdfTextFinderTests.MakeLetter());

            byte[] file = File.ReadAllBytes(beforeRevocation);
            var state = PdfViewer.CheckSignatures(file, true, true, null, null).Single();
            Assert.True(state.Valid, state.Message);
            Assert.Equal(1, state.Page);
            // Sign(1, 300, 100, 150, 50) gives left 300, bottom 100, right 450 and top 150.
            Assert.Equal(RectangleF.FromLTRB(300, 100, 450, 150), state.Bounds);

            // The signed byte range starts at the beginning of the file, so changing this early
            // byte breaks the digest.
            file[7] ^= 1;
            state = PdfViewer.CheckSignatures(file, true, true, null, null).Single();
            Assert.False(state.Valid);

            // A later signature keeps the earlier one valid; content appended after the last signature does not.
            Assert.All(PdfViewer.CheckSignatures(File.ReadAllBytes(twice), true, true, null, null), s => Assert.True(s.Valid, s.Message));
            string appended = Path.GetTempFileName();
            using (var stream = new FileStream(appended, FileMode.Create))
            {
                // Append mode keeps the signed revision intact, so the drawing added after it is
                // new content after the last signature.
                var stamper = new PdfStamper(new PdfReader(twice), stream, '\0', true);
                stamper.GetOverContent(1).Rectangle(10, 10, 50, 50);
                stamper.Close();
            }

            Assert.All(PdfViewer.CheckSignatures(File.ReadAllBytes(appended), true, true, null, null), s => Assert.False(s.Valid));

            // A signature field without a place on its page: its check fails in the background and the window stays open.
            string placeless = Path.GetTempFileName();
            using (var stream = new FileStream(placeless, FileMode.Create))
            {
                var reader = new PdfReader(PdfTextFinderTests.MakeLetter());
                var stamper = new PdfStamper(reader, stream);
                var value = new PdfDictionary(PdfName.Sig);
                value.Put(PdfName.Contents, new PdfString(new byte[] { 0 }));
                // The contents and byte range are placeholders, and the field has no rectangle on
                // its page.
                value.Put(PdfName.Byterange, new PdfArray(new[] { 0, 1, 2, 3 }));
                var field = new PdfDictionary(PdfName.Annot);
                field.Put(PdfName.Subtype, PdfName.Widget);
                field.Put(PdfName.Ft, PdfName.Sig);
                field.Put(PdfName.T, new PdfString("Sig"));
                field.Put(PdfName.V, value);
                PdfIndirectReference reference = stamper.Writer.AddToBody(field).IndirectReference;
                reader.GetPageN(1).Put(PdfName.Annots, new PdfArray(reference));
                var form = new PdfDictionary();
                form.Put(PdfName.Fields, new PdfArray(reference));
                reader.Catalog.Put(PdfName.Acroform, form);
                stamper.Close();
            }

            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + ProgramPath + "\" FormSignApproved \"" + placeless + "\"") { UseShellExecute = false }))
            {
                // If the program is still running after 15 seconds, the window stayed open, so the
                // process is killed here.
                Assert.False(program.WaitForExit(15000));
                program.Kill();
            }

            state = PdfViewer.CheckSignatures(File.ReadAllBytes(afterRevocation), true, false, null, null).Single();
            Assert.Equal("Chữ ký không hợp lệ: " + StringTable.ReadString(12076), state.Message);
        }

        [Fact]
        public void TheEvaluationPeriodEndsTheProgramAfterThirtyDays()
        {
            object FirstUse(object value = null)
            {
                // Mono writes a registry key to disk when it is closed, so each change gets a key of its own.
                using (var root = new XRegistry("SOFTWARE\\VELTARA"))
                {
                    object before = root.Read("FirstUse");
                    if (value != null)
                    {
                        root.Write("FirstUse", value);
                    }

                    return before;
                }
            }

            // When nothing is stored, today's date is written back at the end.
            object firstUse = FirstUse() ?? DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            try
            {
                // Past the period, in the future, and there but not the stored date: each ends the program at once.
                foreach (object start in new object[] { DateTime.Now.AddDays(-31).ToString("o", CultureInfo.InvariantCulture), DateTime.Now.AddDays(5).ToString("o", CultureInfo.InvariantCulture), 20260305 })
                {
                    FirstUse(start);
                    var run = new ProcessStartInfo("mono", "\"" + ProgramPath + "\" FormComment \"" + PdfTextFinderTests.MakeLetter() + "\"")
                    {
                        RedirectStandardOutput = true,
                        UseShellExecute = false
                    };
                    using (Process program = Process.Start(run))
                    {
                        // Each run has to end on its own with a nonzero code and print nothing.
                        Assert.True(program.WaitForExit(60000));
                        Assert.NotEqual(0, program.ExitCode);
                        Assert.Equal("", program.StandardOutput.ReadToEnd());
                    }
                }
            }
            finally
            {
                // The stored value is put back even when an assertion fails.
                FirstUse(firstUse);
            }
        }
    }
}
