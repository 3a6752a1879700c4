/*
 * Drives the general signing windows through their private handlers against a TestPki and checks
 * the PDFs they write with the pdfsig tool and BouncyCastle. Settings writes the CAdES, PSS,
 * time-stamp, OCSP and extra-CRL keys of the shared crypto config, and Dispose calls it to turn
 * them all off again; the issuing tests reuse it. Pump drains a window's background workers and
 * messages. Choose uses Pump to wait for a certificate to appear in a list and for the check its
 * selection starts. The tests cover a failed then repeated signing in two formats, a time-stamped
 * CAdES PSS signature, and certificates the check refuses.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using PdfSigning;
using VELTARA.Config;
using VELTARACrypto;
using Xunit;
using static Security.Tests.TestSupport;

namespace Security.Tests
{
    public class SigningTests : IDisposable
    {
        /// <summary>
        /// Created per test instance and disposed after each test.
        /// </summary>
        private readonly TestPki _pki = new TestPki();

        public void Dispose()
        {
            Settings(false, false, null, false);
            _pki.Dispose();
        }

        internal static void Settings(bool cades, bool pss, string tsa, bool ocsp)
        {
            // Booleans are stored as their ToString text.
            CryptoConfig.SetConfigByKey(ConfigKey.UseCades, cades.ToString());
            CryptoConfig.SetConfigByKey(ConfigKey.IsPSS, pss.ToString());
            // Time-stamping is on only when an address is given; without one the address is stored
            // as an empty string.
            CryptoConfig.SetConfigByKey(ConfigKey.UseTsa, (tsa != null).ToString());
            CryptoConfig.SetConfigByKey(ConfigKey.TsaAddress, tsa ?? "");
            CryptoConfig.SetConfigByKey(ConfigKey.AllowedOCSPForCheckingSigningCert, ocsp.ToString());
            // Cleared on every call, whatever the arguments.
            CryptoConfig.SetConfigByKey(ConfigKey.AdditionalCrls, "");
        }

        /// <summary>Lets the window's background workers finish and their reports and completions reach it, as its message loop would.</summary>
        internal static void Pump(Form form)
        {
            // Collects the form type's own private instance fields of type BackgroundWorker;
            // GetFields with these flags does not return private fields declared on base types.
            var workers = form.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(BackgroundWorker)).Select(f => (BackgroundWorker)f.GetValue(form)).ToList();
            var clock = Stopwatch.StartNew();
            // Ends after five passes in a row with no worker busy, about 100 ms of quiet at 20 ms
            // a pass, or after 60 seconds; any busy worker resets the count to 0.
            for (int idle = 0; idle < 5 && clock.Elapsed < TimeSpan.FromSeconds(60); idle = workers.Any(w => w.IsBusy) ? 0 : idle + 1)
            {
                // Delivers queued window messages, through which the workers' progress and
                // completion events reach this thread.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Chooses the certificate in the window's list, which starts its check, and waits for the check.</summary>
        internal static void Choose(Form form, string comboBox, System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            var certificates = Field<ComboBox>(form, comboBox);
            var clock = Stopwatch.StartNew();
            CertInfo item;
            // Polls until an item's thumbprint matches or 30 seconds pass; item stays null if none
            // appears.
            while ((item = certificates.Items.Cast<CertInfo>().FirstOrDefault(c => c.X509.Thumbprint == cert.Thumbprint)) == null && clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                Pump(form);
            }

            // Lets work started while the list was filled end before the selection changes.
            Pump(form);
            // Selecting starts the window's certificate check, which the next Pump waits for.
            certificates.SelectedItem = item;
            Pump(form);
        }

        internal static string Pdfsig(string file)
        {
            var start = new ProcessStartInfo("pdfsig", "\"" + file + "\"") { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                // All output is read before WaitForExit, since a child blocked on a full output
                // pipe would never exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void PdfSignForm2SignsInTheTopRightOfPageOneAndKeepsEarlierSignaturesValid()
        {
            // The first signing fails (the time-stamp service can't be reached); once the setting is off it is signed again.
            Settings(false, false, "http://127.0.0.1:1/tsa", false);
            var signer = _pki.AddSigner("CN=Nguyễn Văn An, O=Công ty Thử nghiệm, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            string input = PdfTextFinderTests.MakeLetter();
            // Both outputs are temp files created empty; the second signing reads the first one's
            // output.
            string once = Path.GetTempFileName(), twice = Path.GetTempFileName();
            // Signs the letter into once, then once into twice, so twice carries two signatures.
            foreach ((string from, string to) in new[] { (input, once), (once, twice) })
            {
                using (var form = new PdfSignForm2(from))
                {
                    Call(form, "LoadFile");
                    Choose(form, "certComboBox", signer);
                    Assert.True(Field<Button>(form, "signButton").Enabled);
                    Field<TextBox>(form, "outputPathTextBox").Text = to;
                    // Only the first pass goes through the failing click and the config window.
                    if (from == input)
                    {
                        Call(form, "SignButton_Click", null, EventArgs.Empty);
                        // The failure is reported as status 14.
                        Assert.Equal(14, form.SignResult.Status);
                        // Time-stamping is switched off, then the config window is opened and
                        // closed at once through WhenShown.
                        Settings(false, false, null, false);
                        ViewerTests.WhenShown<ObsaNor.Crypto.FormConfig>(config => { config.Close(); return true; });
                        Call(form, "ConfigButton_Click", null, EventArgs.Empty);
                    }
                    else
                    {
                        // The second pass picks PAdES-B; the report below must then hold both
                        // subfilters.
                        Field<RadioButton>(form, "padesBRadioButton").Checked = true;
                    }

                    Call(form, "SignButton_Click", null, EventArgs.Empty);
                    Assert.True(form.SignResult.Status == 0, form.SignResult.Message);
                    // The result names the output path the form wrote to.
                    Assert.Equal(to, form.SignResult.FileServer);
                }
            }

            string report = Pdfsig(twice);
            // Splitting on the phrase gives 3 parts when it occurs twice, once per signature.
            Assert.True(report.Split(new[] { "Signature is Valid." }, StringSplitOptions.None).Length == 3, report);
            Assert.Contains("adbe.pkcs7.detached", report);
            Assert.Contains("ETSI.CAdES.detached", report);
            var reader = new PdfReader(twice);
            var fields = reader.AcroFields;
            foreach (string name in fields.GetSignatureNames())
            {
                float[] position = fields.GetFieldPositions(name);
                Assert.Equal(1, (int)position[0]);
                // Page 1 is A4, 595 by 842 points: a left edge past 297.5 and a top edge above 782
                // put the box in the top right.
                Assert.True(position[1] > 595 / 2f && position[4] > 842 - 60, "the signature sits in the top right");
                // Each signature's Reason text carries the signer's name.
                Assert.Contains("Nguyễn Văn An", fields.GetSignatureDictionary(name).GetAsString(PdfName.Reason).ToUnicodeString());
            }

            reader.Close();
        }

        [Fact]
        public void PdfSignForm3SignsTheTaxCodeAsCadesWithPssAndATimeStamp()
        {
            // CAdES on, PSS on, time-stamps from the test server's tsa path, OCSP checking on.
            Settings(true, true, _pki.Server.BaseUrl + "tsa", true);
            var signer = _pki.AddSigner("CN=Trần Thị Bình, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            string output = Path.GetTempFileName();
            // The second argument is a tax code, which the Reason must carry.
            using (var form = new PdfSignForm3(PdfTextFinderTests.MakeLetter(), "0101234567"))
            {
                Call(form, "LoadSigningForm");
                Choose(form, "cb_cert", signer);
                Field<TextBox>(form, "txtOutputFilePath").Text = output;
                Call(form, "cmdSignDoc_Click", null, EventArgs.Empty);
                Assert.True(form.SignResult.Status == 0, form.SignResult.Message);
            }

            Assert.Contains("Signature is Valid.", Pdfsig(output));
            var reader = new PdfReader(output);
            PdfDictionary dictionary = reader.AcroFields.GetSignatureDictionary(reader.AcroFields.GetSignatureNames()[0]);
            // The text of a PDF name keeps its leading slash.
            Assert.Equal("/ETSI.CAdES.detached", dictionary.GetAsName(PdfName.Subfilter).ToString());
            Assert.Contains("0101234567", dictionary.GetAsString(PdfName.Reason).ToUnicodeString());
            // The raw bytes of the Contents string are parsed as the CMS signature.
            var cms = new CmsSignedData(dictionary.GetAsString(PdfName.Contents).GetOriginalBytes());
            reader.Close();

            SignerInformation signerInfo = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
            Assert.Equal(PkcsObjectIdentifiers.IdRsassaPss.Id, signerInfo.EncryptionAlgOid);
            Assert.NotNull(signerInfo.SignedAttributes[PkcsObjectIdentifiers.IdAASigningCertificateV2]);
            // The time-stamp token is the first value of the unsigned signature time-stamp
            // attribute, parsed as its own CMS signed data.
            var token = new TimeStampToken(new CmsSignedData(signerInfo.UnsignedAttributes[PkcsObjectIdentifiers.IdAASignatureTimeStampToken]
                .AttrValues[0].GetEncoded()));
            // Throws unless the token verifies against the test server's TSA certificate.
            token.Validate(_pki.Server.TsaCertificate);
            // The token's message imprint must be the SHA-256 of this signer's signature value,
            // tying the stamp to this signature.
            Assert.Equal(DigestUtilities.CalculateDigest("SHA256", signerInfo.GetSignature()), token.TimeStampInfo.GetMessageImprintDigest());
        }

        [Fact]
        public void ExpiredRevokedAndUntrustedCertificatesAreRefusedWithTheirMessage()
        {
            // Valid for two years, ended a day ago.
            var expired = _pki.AddSigner("CN=Hết Hạn, C=VN", DateTime.UtcNow.AddYears(-2), DateTime.UtcNow.AddDays(-1));
            var revoked = _pki.AddSigner("CN=Thu Hồi, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
            // Marked revoked on the test server; both the OCSP-off and the OCSP-on runs must
            // refuse it.
            _pki.Revoke(revoked);
            // A second CA that is not put into the Root store, so its signer chains to nothing
            // trusted.
            using (var untrustedPki = new TestPki(trusted: false))
            {
                var untrusted = untrustedPki.AddSigner("CN=Không Tin Cậy, C=VN", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(1));
                // Each case gives the certificate, the OCSP setting and the table message expected
                // at the end of the status line.
                foreach ((var cert, bool ocsp, int message) in new[] { (expired, false, 11623), (revoked, false, 12076), (revoked, true, 12076), (untrusted, false, 11676) })
                {
                    Settings(false, false, null, ocsp);
                    using (var form = new PdfSignForm2(PdfTextFinderTests.MakeLetter()))
                    {
                        Call(form, "LoadFile");
                        Choose(form, "certComboBox", cert);
                        // A refused certificate leaves the sign button disabled.
                        Assert.False(Field<Button>(form, "signButton").Enabled);
                        Assert.EndsWith(StringTable.ReadString(message), Field<ToolStripStatusLabel>(form, "statusLabel").Text);
                        Call(form, "ExitButton_Click", null, EventArgs.Empty);
                        // Exiting without a signature gives status 14, as the failed signing does
                        // above.
                        Assert.Equal(14, form.SignResult.Status);
                    }
                }
            }
        }
    }
}
