/*
 * Checks that the issuing windows stamp a letter's number and date parts into its blank slots and
 * sign it above the signer's name. The constructor switches the shared signing settings to plain
 * signatures. It then saves three signature profiles (number, date, organization) before any
 * window is opened. Each test builds a fresh letter with MakeOfficialLetter and drives a window
 * through its private handlers. It then measures the written signature fields against the points
 * Anchor finds beside the letter's words. Each test instance has its own TestPki with one valid
 * signer, removed again in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using ObsaNor.Crypto;
using PdfSigning;
using VELTARA.Config;
using Xunit;
using static Security.Tests.TestSupport;

namespace Security.Tests
{
    public class IssuingTests : IDisposable
    {
        /// <summary>
        /// Passed as the issue date to every dialog; its day of month is why the day stamp's width
        /// is checked against "05".
        /// </summary>
        private static readonly DateTime IssuedDate = new DateTime(2026, 3, 5);
        /// <summary>
        /// Created per test instance, so each test's CA, signer and loopback services are new, and
        /// Dispose removes them.
        /// </summary>
        private readonly TestPki _pki = new TestPki();
        private readonly X509Certificate2 _signer;

        public IssuingTests()
        {
            // Turns CAdES, PSS, time-stamping and OCSP off and clears extra CRLs, so these tests
            // make plain signatures whatever an earlier test left in the shared config.
            SigningTests.Settings(false, false, null, false);
            // Valid from a day back to a year ahead, so the window's certificate check accepts it.
            _signer = _pki.AddSigner("CN=Trịnh Văn Phúc, O=UBND tỉnh Hà Nam, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            // The directory must exist first: File.Delete throws when the directory is missing,
            // though not when only the file is.
            Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
            File.Delete(CryptoConfig.SIGNATURE_PROFILE_PATH);
            var config = new CryptoConfig();
            config.PdfSignerProfiles.Add(new SignatureProfile { Name = "Số CV đi", ProfileType = SignatureProfile.PROFILE_TYPE_SO_CV_DI, FontSize = 13 });
            config.PdfSignerProfiles.Add(new SignatureProfile { Name = "Ngày CV đi", ProfileType = SignatureProfile.PROFILE_TYPE_NGAY_CV_DI });
            // The organization profile fixes a 180 by 60 box and the signer's name, which the test
            // later locates on the page to check that this signature sits above it.
            config.PdfSignerProfiles.Add(new SignatureProfile
            {
                Name = "Tổ chức", ProfileType = SignatureProfile.PROFILE_TYPE_TO_CHUC, Mode = 0, ShowLabel = true,
                SignatureWidth = 180, SignatureHeight = 60, SignerName = "Trịnh Văn Phúc"
            });
            // Persists the three profiles before any window is created in a test.
            config.SaveProfiles();
        }

        public void Dispose()
        {
            // Takes the CA, the signer and its key out of the user stores and stops the loopback
            // services.
            _pki.Dispose();
        }

        /// <summary>A decision laid out as an official letter: number and date left blank, the signer's name under the title.</summary>
        internal static string MakeOfficialLetter()
        {
            // Drawn at size 13; the date line's words and the blank runs after them are separate
            // pieces, so each word has empty room to its right for a stamp.
            return PdfTextFinderTests.MakePdf(13,
                (60, 800, new[] { "ỦY BAN NHÂN DÂN" }),
                (320, 800, new[] { "CỘNG HÒA XÃ HỘI CHỦ NGHĨA VIỆT NAM" }),
                (70, 770, new[] { "Số:" }),
                (320, 770, new[] { "Hà Nam, ", "ngày", "        ", "tháng", "        ", "năm", "            " }),
                (230, 720, new[] { "QUYẾT ĐỊNH" }),
                (60, 690, new[] { "Về việc ban hành quy chế làm việc của Ủy ban nhân dân tỉnh." }),
                (380, 600, new[] { "CHỦ TỊCH" }),
                (370, 520, new[] { "Trịnh Văn Phúc" }));
        }

        /// <summary>
        /// Gives the point just right of the word's last occurrence on page 1: x is its left edge
        /// plus its width, y its baseline. Single throws unless the search returns exactly one page
        /// match.
        /// </summary>
        private static float[] Anchor(string file, string text)
        {
            var location = PdfTextFinder.FindText(file, text, 1, true).Single().Locations.Last();
            return new[] { location.X + location.Width, location.Y };
        }

        [Fact]
        public void SignatureDialogStampsNumberDayMonthYearAfterTheirWordsAndSignsAboveTheName()
        {
            string letter = MakeOfficialLetter();
            using (var dialog = new SignatureDialog(letter, "12/QĐ-UBND", IssuedDate, true, true, true, true, true))
            {
                ApprovalTests.Sign(dialog, "SignatureDialog_Shown", "cbCerts", "btSign_Click", _signer);
                var reader = new PdfReader(dialog.TempOutputPath);
                AcroFields fields = reader.AcroFields;
                // Each field's positions come as page, left, bottom, right, top, in the order the
                // PDF lists its signatures.
                var places = fields.GetSignatureNames().Select(n => fields.GetFieldPositions(n)).ToList();
                reader.Close();
                // Four stamps (number, day, month, year) plus the organization's signature.
                Assert.Equal(5, places.Count);
                Assert.Contains("Signature is Valid.", SigningTests.Pdfsig(dialog.TempOutputPath));
                Assert.Equal(5, ApprovalTests.Signature(dialog.TempOutputPath).texts);

                // Zip stops after the four words, pairing them with the first four fields; the
                // fifth, the organization's, is checked against the name below.
                foreach ((string anchor, float[] place) in new[] { "Số:", "ngày", "tháng", "năm" }.Zip(places, (a, p) => (a, p)))
                {
                    float[] after = Anchor(letter, anchor);
                    // Left edge within 8 points right of the word's end; a word ending at x = 100
                    // allows 100 to 108.
                    Assert.InRange(place[1], after[0], after[0] + 8);
                    // Bottom edge at most 8 points below the word's baseline.
                    Assert.InRange(place[2], after[1] - 8, after[1]);
                }

                // The date profile's size 0 is measured at the number's default size, 13.
                Assert.Equal((int)PdfTextFinder.GetTextWidth(13, "05") + 10, places[1][3] - places[1][1]);
                // The name's baseline; the organization box's bottom must lie within 15 points
                // above it, so the signature stands over the name rather than on it.
                float[] name = Anchor(letter, "Trịnh Văn Phúc");
                Assert.InRange(places[4][2], name[1], name[1] + 15);
            }
        }

        [Fact]
        public void FormSignIssuedSignsAndItsResultCarriesTheNumberAndTheIssueDate()
        {
            using (var form = new FormSignIssued(MakeOfficialLetter(), "12/QĐ-UBND"))
            {
                // The handler is run directly because the form is never shown.
                Call(form, "FormSignIssued_Shown", null, EventArgs.Empty);
                // A time of day is set so the result below shows the picker's full value in
                // year-month-day and 24-hour form, not only its date.
                Field<DateTimePicker>(form, "dtp_issued_date_signer").Value = new DateTime(2026, 3, 5, 4, 5, 48);
                // Queues the certificate choice and sign click for the SignatureDialog that the
                // next open click brings up.
                ViewerTests.SignWhenShown<SignatureDialog>("cbCerts", "btSign_Click", _signer);
                Call(form, "OpenButton_Click", null, EventArgs.Empty);
                // Status 0 is success; the result's message is printed if it fails.
                Assert.True(form.SignResult.Status == 0, form.SignResult.Message);
                Assert.Equal("12/QĐ-UBND", form.SignResult.DocumentNumber);
                Assert.Equal("2026-03-05 04:05:48", form.SignResult.DocumentDate);

                // "HOÀN THÀNH" with its save dialog cancelled can be clicked again; closed unsaved, nothing was saved.
                ViewerTests.CancelWhenShown();
                Call(form, "OpenButton_Click", null, EventArgs.Empty);
                Assert.True(Field<Button>(form, "btnSign").Enabled);
                Call(form, "FormSigner_FormClosing", null, null);
                Assert.Equal(14, form.SignResult.Status);
            }

            // An issue date that is not a date is taken as today's, as no date is.
            using (var form = new FormSignIssued(MakeOfficialLetter(), "12/QĐ-UBND", "ngày mai"))
            {
                // Compared by date only, since the picker's time of day varies.
                Assert.Equal(DateTime.Today, Field<DateTimePicker>(form, "dtp_issued_date_signer").Value.Date);
            }
        }

        [Fact]
        public void SignatureDialogWithoutTheNumberOrTheSignersNameSaysSoAndSignsNothing()
        {
            // An empty document number, so the number stamp has nothing to write.
            using (var dialog = new SignatureDialog(MakeOfficialLetter(), "", IssuedDate, true, false, false, false, true))
            {
                Call(dialog, "SignatureDialog_Shown", null, EventArgs.Empty);
                SigningTests.Choose(dialog, "cbCerts", _signer);
                Call(dialog, "btSign_Click", null, EventArgs.Empty);
                // The status line must equal the table's message exactly, and no output path is
                // set.
                Assert.Equal(StringTable.ReadString(19569), Field<ToolStripStatusLabel>(dialog, "toolStripStatusLabel1").Text);
                Assert.Null(dialog.TempOutputPath);
            }

            // The profile's signer name does not occur in MakeLetter's text, so the signature has
            // no name to sit above.
            using (var dialog = new SignatureDialog(PdfTextFinderTests.MakeLetter(), "12/QĐ-UBND", IssuedDate, false, false, false, false, true))
            {
                // Reading Handle forces the form's native window to be created before the sign
                // click and Pump below.
                Assert.NotEqual(IntPtr.Zero, dialog.Handle);
                Call(dialog, "SignatureDialog_Shown", null, EventArgs.Empty);
                SigningTests.Choose(dialog, "cbCerts", _signer);
                Call(dialog, "btSign_Click", null, EventArgs.Empty);
                // Lets the background signing finish and report before the status is read.
                SigningTests.Pump(dialog);
                // Matched at the end only, because the status line may carry other text before the
                // message.
                Assert.EndsWith(StringTable.ReadString(21396), Field<ToolStripStatusLabel>(dialog, "toolStripStatusLabel1").Text);
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
                // An empty path here, unlike the null left in the missing-number case above.
                Assert.Empty(dialog.TempOutputPath);
            }
        }

        [Fact]
        public void SignDialogSignsTheChosenPartOfTheDateAtThePoint()
        {
            // One run per radio button: the day choice stamps "05", the year choice the four-digit
            // year.
            foreach ((string part, string text) in new[] { ("rdbNow", "05"), ("rdbThisYear", "2026") })
            {
                // Page 1, point (300, 400).
                using (var dialog = new SignDialog(MakeOfficialLetter(), IssuedDate, 1, 300, 400))
                {
                    Field<RadioButton>(dialog, part).Checked = true;
                    ApprovalTests.Sign(dialog, "Sign_Shown", "cboCert", "btnSign_Click", _signer);
                    float[] place = ApprovalTests.Signature(dialog.TempPath).place;
                    // Page, left and bottom of the box: 300 − 16 = 284 and 400 − 8 = 392, so the
                    // point is 16 points inside its left edge and 8 above its bottom.
                    Assert.Equal(new[] { 1f, 284, 392 }, place.Take(3));
                    // The width is the text measured at size 14, truncated to whole points, plus
                    // 10; a text 12.6 wide gives 22.
                    Assert.Equal((int)PdfTextFinder.GetTextWidth(14, text) + 10, place[3] - place[1]);
                    Assert.Equal(1, ApprovalTests.Signature(dialog.TempPath).texts);
                }
            }
        }

        [Fact]
        public void CertificateSigningFormSignsTheNumberAtThePoint()
        {
            using (var dialog = new CertificateSigningForm(MakeOfficialLetter(), "12/QĐ-UBND", 1, 300, 400))
            {
                ApprovalTests.Sign(dialog, "FormShown", "certComboBox", "SignButtonClick", _signer);
                var (place, _, texts) = ApprovalTests.Signature(dialog.TempPath);
                // Same corner as SignDialog's, but the right edge is 284 plus the number's size-14
                // width plus 5, a smaller margin than SignDialog's 10.
                Assert.Equal(new[] { 1f, 284, 392, 284 + (int)PdfTextFinder.GetTextWidth(14, "12/QĐ-UBND") + 5 }, place.Take(4));
                Assert.Equal(1, texts);
            }
        }
    }
}
