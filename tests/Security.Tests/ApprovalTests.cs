/*
 * Tests the signing dialogs end to end against a test PKI. For each test the constructor makes a
 * signing certificate and saves two signature profiles: a personal one at index 0 (Mode 2, with an
 * image and label, 180 by 60) and an organisation one at index 1 (Mode 0, with the date, 200 by
 * 80). Each test then drives a dialog through its private handlers, called by name as a user's
 * clicks would run them. Sign shows the dialog, chooses the certificate and presses sign.
 * Signature then reopens the signed PDF to read where the first signature sits and what its
 * appearance streams draw.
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
    public class ApprovalTests : IDisposable
    {
        private readonly TestPki _pki = new TestPki();
        private readonly X509Certificate2 _signer;

        public ApprovalTests()
        {
            SigningTests.Settings(false, false, null, false);
            _signer = _pki.AddSigner("CN=Hoàng Văn Em, O=Sở Tư pháp, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
            // The profile file is deleted first so that the two profiles saved below are the ones
            // read back, the personal one at index 0 and the organisation one at index 1.
            File.Delete(CryptoConfig.SIGNATURE_PROFILE_PATH);
            var config = new CryptoConfig();
            config.PdfSignerProfiles.Add(new SignatureProfile
            {
                Name = "Cá nhân", ProfileType = SignatureProfile.PROFILE_TYPE_CA_NHAN, Mode = 2, ShowLabel = true, ShowOrg = true,
                SignatureWidth = 180, SignatureHeight = 60, Image = CryptoConfig.BitmapToBase64(Resources2.quoc_huy_vietnam)
            });
            config.PdfSignerProfiles.Add(new SignatureProfile
            {
                Name = "Tổ chức", ProfileType = SignatureProfile.PROFILE_TYPE_TO_CHUC, Mode = 0, ShowDate = true,
                SignatureWidth = 200, SignatureHeight = 80, FontSize = 9
            });
            config.SaveProfiles();
        }

        public void Dispose()
        {
            _pki.Dispose();
        }

        /// <summary>Opens the dialog as its window shows it, chooses the certificate and signs, as the user would.</summary>
        internal static void Sign(Form dialog, string shown, string certificates, string signButton, X509Certificate2 signer)
        {
            // Reading Handle makes WinForms create the window, as showing it would, before the
            // shown handler is called.
            Assert.NotEqual(IntPtr.Zero, dialog.Handle);
            Call(dialog, shown, null, EventArgs.Empty);
            SigningTests.Choose(dialog, certificates, signer);
            // Choosing the certificate may already close the dialog with OK. The sign button is
            // pressed only if it hasn't, and Pump is then called on the dialog before the result
            // is read.
            if (dialog.DialogResult != DialogResult.OK)
            {
                Call(dialog, signButton, null, EventArgs.Empty);
                SigningTests.Pump(dialog);
            }

            // On failure, the text of the status strip's first item becomes the assert message.
            Assert.True(dialog.DialogResult == DialogResult.OK, dialog.Controls.OfType<StatusStrip>().Single().Items[0].Text);
        }

        /// <summary>The first signature's place, whether an appearance shows an image, and how many appearances show text.</summary>
        internal static (float[] place, bool image, int texts) Signature(string file)
        {
            var reader = new PdfReader(file);
            try
            {
                // GetFieldPositions gives the page, then left, bottom, right and top, which is the
                // order of the expected arrays below.
                float[] place = reader.AcroFields.GetFieldPositions(reader.AcroFields.GetSignatureNames().First());
                // Each indirect object from 1 up is read and only streams are kept. Image and Form
                // XObjects are told apart by Subtype, and a form counts as text only if its
                // content holds the Tj operator.
                var forms = Enumerable.Range(1, reader.XrefSize - 1).Select(i => reader.GetPdfObject(i)).OfType<PrStream>().ToList();
                return (place,
                    forms.Any(o => PdfName.Image.Equals(o.GetAsName(PdfName.Subtype))),
                    forms.Count(o => PdfName.Form.Equals(o.GetAsName(PdfName.Subtype)) && System.Text.Encoding.ASCII.GetString(PdfReader.GetStreamBytes(o)).Contains("Tj")));
            }
            finally
            {
                reader.Close();
            }
        }

        [Fact]
        public void SignatureFormCentresThePersonalSignatureOnThePointWithImageAndText()
        {
            using (var form = new SignatureForm(PdfTextFinderTests.MakeLetter(), 2, 300, 400))
            {
                Sign(form, "SignatureForm_Shown", "certificateComboBox", "SignButton_Click", _signer);
                var (place, image, text) = Signature(form.OutputPath);
                // The personal box is 180 by 60, centred on (300, 400) on page 2: 300 − 90 = 210,
                // 400 − 30 = 370, 300 + 90 = 390 and 400 + 30 = 430.
                Assert.Equal(new[] { 2f, 210, 370, 390, 430 }, place);
                Assert.True(image);
                Assert.Equal(1, text);
            }
        }

        [Fact]
        public void PdfSignFormCentresTheOrganisationSignatureOnThePointAsText()
        {
            using (var form = new PdfSignForm(PdfTextFinderTests.MakeLetter(), 1, 300, 400))
            {
                Sign(form, "Form_Shown", "comboCertificates", "ButtonSign_Click", _signer);
                var (place, image, text) = Signature(form.TempOutputPath);
                // The organisation box is 200 by 80 on page 1: 300 ± 100 gives 200 and 400, and
                // 400 ± 40 gives 360 and 440.
                Assert.Equal(new[] { 1f, 200, 360, 400, 440 }, place);
                Assert.False(image);
                Assert.Equal(1, text);
            }
        }

        [Fact]
        public void TheSignButtonSignsInsideThePageInTheProfilesCornerOfItsPage()
        {
            // Each case rewrites the organisation profile's Page and DefaultPosition and saves
            // them before the form is opened. Both expected boxes are 200 by 80, that profile's
            // size.
            foreach (var (page, corner, place) in new[] { (1, 0, new[] { 1f, 385, 15, 585, 95 }), (0, 3, new[] { 2f, 10, 747, 210, 827 }) })
            {
                var config = new CryptoConfig();
                config.PdfSignerProfiles[1].Page = page;
                config.PdfSignerProfiles[1].DefaultPosition = corner;
                config.SaveProfiles();
                using (var form = new FormSignApproved(PdfTextFinderTests.MakeLetter()))
                {
                    Call(form, "FormSignApproved_Shown", null, EventArgs.Empty);
                    // This is set up before the click that opens the dialog, so that the dialog is
                    // signed with the test certificate.
                    ViewerTests.SignWhenShown<PdfSignForm>("comboCertificates", "ButtonSign_Click", _signer);
                    Call(form, "_btnSign_Click", null, EventArgs.Empty);
                    // The signed file is the last entry of the form's private _documents list.
                    Assert.Equal(place, Signature(Field<System.Collections.Generic.List<string>>(form, "_documents").Last()).place);

                    // Closed with its signing unsaved, the window says nothing was saved.
                    Call(form, "FormSignApproved_FormClosing", null, null);
                    Assert.Equal(14, form.SignResult.Status);
                }
            }
        }

        [Fact]
        public void AStoredImageThatCantBeDecodedShowsThePlaceholderInThePreview()
        {
            using (var form = new SignatureForm(PdfTextFinderTests.MakeLetter()))
            {
                // Mode 1 with an image string that isn't a decodable bitmap. The placeholder is
                // recognised by having the same size as the emblem resource.
                Call(form, "ShowSignaturePreview", new VELTARACrypto.CertInfo(_signer), new SignatureProfile { Mode = 1, Image = "AAAA" });
                Assert.Equal(Resources2.quoc_huy_vietnam.Size, Field<PictureBox>(form, "signatureImagePictureBox").Image.Size);
            }
        }

        [Fact]
        public void WithoutThePersonalProfileSignatureFormSaysSoAndSignsNothing()
        {
            // Deleting the file the constructor wrote leaves no personal profile to sign with.
            File.Delete(CryptoConfig.SIGNATURE_PROFILE_PATH);
            using (var form = new SignatureForm(PdfTextFinderTests.MakeLetter(), 1, 300, 400))
            {
                Call(form, "SignatureForm_Shown", null, EventArgs.Empty);
                SigningTests.Choose(form, "certificateComboBox", _signer);
                Call(form, "SignButton_Click", null, EventArgs.Empty);
                // The expected text is read from the string table by its id, so the test follows
                // the table rather than a literal.
                Assert.Equal(StringTable.ReadString(22167), Field<ToolStripStatusLabel>(form, "statusLabel").Text);
                Assert.Null(form.OutputPath);
            }
        }
    }
}
