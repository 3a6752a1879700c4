/*
 * Lets the user pick a signature profile and a personal certificate, checks the certificate in the
 * background, previews the visible signature, and then signs a PDF into a temporary file. On
 * Shown, profiles are loaded and the first one is selected, then certificates are loaded;
 * selecting a certificate starts the check worker, whose progress handler sets _certValid and
 * enables signing. Signing starts from the sign button, or on its own when the check finishes with
 * exactly one certificate and one profile, and runs SignPdf on a second worker. Callers read
 * TempOutputPath and StatusMessage once the form returns, and success sets DialogResult to OK.
 * Each worker attaches its handlers when it starts and detaches them when it completes.
 */
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using VELTARA.Config;
using VELTARACrypto;
using ObsaNor.Crypto;

namespace PdfSigning
{
    internal class PdfSignForm : Form
    {


        /// <summary>
        /// Settings read by the check and by signing; ButtonConfig_Click replaces it with a new
        /// instance after the settings dialog closes.
        /// </summary>
        private VELTARA.Config.CryptoConfig _config;

        /// <summary>
        /// Set only by the check worker's progress handler, and ButtonSign_Click refuses to sign
        /// while it is false, so signing needs a finished check that did not report an exception.
        /// </summary>
        private bool _certValid;

        /// <summary>
        /// The certificate chosen in comboCertificates, read on worker threads by the check and by
        /// SignPdf; it is null until the first selection.
        /// </summary>
        private CertInfo _selectedCert;

        /// <summary>
        /// Temporary image files made by SignPdf, deleted when the form closes.
        /// </summary>
        private List<string> _tempFiles;

        /// <summary>
        /// Requested centre of the signature box; when both this and _posY are 0, SignPdf places
        /// the box from the profile instead.
        /// </summary>
        private int _posX;

        private int _posY;

        private int _rotation;

        private string _inputPath;

        /// <summary>
        /// Signed output file, made by SignWorker_DoWork and reset to an empty string if signing
        /// reports an exception.
        /// </summary>
        private string _tempOutputPath;

        /// <summary>
        /// Message returned to the caller through StatusMessage; ButtonSign_Click resets it, and
        /// failures or cancelling fill it.
        /// </summary>
        private string _statusMessage;

        private BackgroundWorker _certCheckWorker = new BackgroundWorker();

        private BackgroundWorker _signWorker = new BackgroundWorker();

        /// <summary>
        /// Page to sign; SignPdf overwrites it with the profile's page when no position was given.
        /// </summary>
        private int _pageNumber = 1;

        /// <summary>
        /// Profile captured by ButtonSign_Click on the UI thread and then read by SignPdf on the
        /// worker thread.
        /// </summary>
        private SignatureProfile _profile;

        private IContainer components;

        private GroupBox groupCertificate;

        private ComboBox comboCertificates;

        private Button buttonSign;

        private Button buttonCancel;

        private PictureBox pictureCertStatus;

        private PictureBox pictureSignatureImage;

        private GroupBox groupPreview;

        private Label labelSignatureText;

        private ToolTip toolTip;

        private Panel panelSignature;

        private ComboBox comboProfiles;

        private Button buttonConfig;

        private Panel panelHeader;

        private Label labelTitle;

        private Panel panelPreview;

        private GroupBox groupProfile;

        private StatusStrip statusStrip;

        private ToolStripStatusLabel statusLabel;

        private PictureBox pictureLogo;

        private Label labelExpiryWarning;
        /// <summary>
        /// The page defaults to 1, and the default x = 0, y = 0 makes SignPdf use the profile's
        /// page and corner.
        /// </summary>
        public PdfSignForm(string inputPath, int page = 1, int x = 0, int y = 0, int rotation = 0)
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, value: true);
            InitializeComponent();
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, and both workers report their results only through progress.
            _certCheckWorker.WorkerReportsProgress = true;
            _certCheckWorker.WorkerSupportsCancellation = true;
            _signWorker.WorkerReportsProgress = true;
            _signWorker.WorkerSupportsCancellation = true;
            this._inputPath = inputPath;
            toolTip.SetToolTip(this.pictureCertStatus, StringTable.ReadString(14201));
            toolTip.ToolTipIcon = ToolTipIcon.Warning;
            _tempFiles = new List<string>();
            _config = new VELTARA.Config.CryptoConfig();
            _pageNumber = page;
            _posX = x;
            _posY = y;
            _rotation = rotation;
            base.Text = SignHelper.AppTitle;
        }
        private void CertCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_certCheckWorker.CancellationPending)
            {
                e.Cancel = true;
                _certCheckWorker.ReportProgress(0, StringTable.ReadString(11495));
                return;
            }
            try
            {
                if (_selectedCert == null)
                {
                    throw new Exception(StringTable.ReadString(11560));
                }
                // The .NET certificate is parsed again from its raw DER bytes into a BouncyCastle
                // certificate for the checker. The object initializer runs after the constructor,
                // so the online, OCSP and CRL settings from _config replace the true values passed
                // in.
                int status = new VELTARACrypto.CertChecker(new X509CertificateParser().ReadCertificate(_selectedCert.X509.RawData), DateTime.Now, onlineCheckingAllowed: true, checkOCSP: true)
                {
                    OnlineCheckingAllowed = _config.AllowedOnlineCheckingCert,
                    OCSPCheckingAllowed = _config.AllowedOCSPForCheckingSigningCert,
                    CrlURLs = _config.AdditionalCrls
                }.Verify();
                // Each failure status throws with its own message, which the catch below turns
                // into an Exception progress state; Ok reports a message string, and any unlisted
                // value reports a null state.
                switch ((CertChecker.Status)status)
                {
                    case CertChecker.Status.CertificateUnValid:
                        {
                            throw new Exception(StringTable.ReadString(11623));
                        }
                    case CertChecker.Status.ChainBuildingError:
                        {
                            throw new Exception(StringTable.ReadString(11676));
                        }
                    case CertChecker.Status.InvalidInput:
                        {
                            throw new Exception(StringTable.ReadString(11739));
                        }
                    case CertChecker.Status.InvalidSignatureByCA:
                        {
                            throw new Exception(StringTable.ReadString(11798));
                        }
                    case CertChecker.Status.NoOCSPURL:
                        {
                            throw new Exception(StringTable.ReadString(11875));
                        }
                    case CertChecker.Status.NoRevocationURL:
                        {
                            throw new Exception(StringTable.ReadString(11934));
                        }
                    case CertChecker.Status.OtherError:
                        {
                            throw new Exception(StringTable.ReadString(12001));
                        }
                    case CertChecker.Status.Revoked:
                        {
                            throw new Exception(StringTable.ReadString(12076));
                        }
                    case CertChecker.Status.UnableToCheckRevocation:
                        {
                            throw new Exception(StringTable.ReadString(12210));
                        }
                    case CertChecker.Status.Valid:
                        {
                            throw new Exception(StringTable.ReadString(12281));
                        }
                    case CertChecker.Status.Ok:
                        _certCheckWorker.ReportProgress(100, StringTable.ReadString(12334));
                        break;
                    default:
                        _certCheckWorker.ReportProgress(100);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Every outcome is reported at 100 percent, because the progress handler ignores
                // all other percentages.
                _certCheckWorker.ReportProgress(100, ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. A null state means the default branch of the check; a string
        /// means Ok; an Exception means failure, which disables signing and clears _certValid.
        /// </summary>
        private void CertCheckWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                // The expiry warning is cleared first, so a warning from an earlier certificate
                // does not stay shown.
                labelExpiryWarning.Text = "";
                labelExpiryWarning.BackColor = Color.White;
                if (e.UserState == null)
                {
                    toolTip.SetToolTip(this.pictureCertStatus, StringTable.ReadString(12421));
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    buttonSign.Enabled = true;
                    statusLabel.Text = StringTable.ReadString(12462);
                    pictureCertStatus.Image = Resources2.Ok16;
                    buttonSign.Enabled = true;
                    _certValid = true;
                    // The warning appears when 60 days or fewer remain. For example, NotAfter 45
                    // days away gives 45 ≤ 60 and a yellow label, while 61 days away shows
                    // nothing.
                    if ((_selectedCert.X509.NotAfter - DateTime.Now).TotalDays <= 60.0)
                    {
                        labelExpiryWarning.Text = string.Format(StringTable.ReadString(12467), _selectedCert.X509.NotAfter.ToString(StringTable.ReadString(12590)));
                        labelExpiryWarning.BackColor = Color.Yellow;
                    }
                    return;
                }
                if (e.UserState is string message)
                {
                    toolTip.SetToolTip(this.pictureCertStatus, message);
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    buttonSign.Enabled = true;
                    statusLabel.Text = message;
                    pictureCertStatus.Image = Resources2.Ok16;
                    buttonSign.Enabled = true;
                    _certValid = true;
                }
                else if (e.UserState is Exception ex)
                {
                    toolTip.SetToolTip(this.pictureCertStatus, ex.Message);
                    toolTip.ToolTipIcon = ToolTipIcon.Warning;
                    buttonSign.Enabled = false;
                    statusLabel.Text = StringTable.ReadString(12611) + ex.Message;
                    pictureCertStatus.Image = Resources2.alert2;
                    _certValid = false;
                }
            }
        }

        private void CertCheckWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            comboCertificates.Enabled = true;
            // Detaching here means the next StartCertCheck attaches exactly one set of handlers;
            // without it, each new check would run the handlers once more for every earlier run.
            _certCheckWorker.DoWork -= CertCheckWorker_DoWork;
            _certCheckWorker.ProgressChanged -= CertCheckWorker_ProgressChanged;
            _certCheckWorker.RunWorkerCompleted -= CertCheckWorker_RunWorkerCompleted;
            // With one certificate and one profile there is nothing to choose, so signing starts
            // at once through the same checks as a button click.
            if (comboCertificates.Items.Count == 1 && comboProfiles.Items.Count == 1)
            {
                ButtonSign_Click(null, null);
            }
        }

        private void StartCertCheck()
        {
            // A check that is already running is not restarted, so picking a new certificate while
            // it is busy does not check that certificate.
            if (!_certCheckWorker.IsBusy)
            {
                // Pumps pending messages so the form repaints before the worker and the status
                // icon change.
                Application.DoEvents();
                _certCheckWorker.DoWork += CertCheckWorker_DoWork;
                _certCheckWorker.ProgressChanged += CertCheckWorker_ProgressChanged;
                _certCheckWorker.RunWorkerCompleted += CertCheckWorker_RunWorkerCompleted;
                _certCheckWorker.RunWorkerAsync();
                pictureCertStatus.Image = Resources2.loading2;
                buttonSign.Enabled = false;
                comboCertificates.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the list from the current user's personal store, so clearing the items also
        /// drops the current selection. Only certificates whose key usage includes NonRepudiation
        /// are listed. A certificate that throws while its CertInfo is built is logged and skipped,
        /// so one bad entry does not stop the rest.
        /// </summary>
        private void LoadCertificates()
        {
            comboCertificates.Items.Clear();
            X509Store x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly makes Open throw when the store is missing, instead of creating it.
            x509Store.Open(OpenFlags.OpenExistingOnly);
            foreach (X509Certificate2 item in x509Store.Certificates)
            {
                try
                {
                    CertInfo certInfo = new CertInfo(item);
                    if ((certInfo.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                    {
                        comboCertificates.Items.Add(certInfo);
                    }
                }
                catch (Exception ex)
                {
                    SignHelper.LogError(ex, true);
                }
            }
            x509Store.Close();
        }

        /// <summary>
        /// Lists only the profiles whose ProfileType equals PROFILE_TYPE_TO_CHUC; the others in
        /// _config stay out of the combo box.
        /// </summary>
        private void LoadProfiles()
        {
            comboProfiles.Items.Clear();
            using (List<SignatureProfile>.Enumerator enumerator = _config.PdfSignerProfiles.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SignatureProfile current = enumerator.Current;
                    if (current.ProfileType == SignatureProfile.PROFILE_TYPE_TO_CHUC)
                    {
                        int index = comboProfiles.Items.Add(current);
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the preview panel for the profile's layout and fills its text and image. A null
        /// cert shows placeholder text, and a null profile throws on the first line, which the
        /// certificate handler catches. A layout mode other than the three listed keeps the current
        /// arrangement of the controls.
        /// </summary>
        private void UpdatePreview(CertInfo cert, SignatureProfile profile)
        {
            if (profile.Mode == LayoutMode.OnlyText)
            {
                labelSignatureText.Visible = true;
                labelSignatureText.Dock = DockStyle.Fill;
                pictureSignatureImage.Visible = false;
            }
            else if (profile.Mode == LayoutMode.OnlyImage)
            {
                labelSignatureText.Visible = false;
                pictureSignatureImage.Visible = true;
                pictureSignatureImage.Dock = DockStyle.Fill;
            }
            else if (profile.Mode == LayoutMode.LeftImage)
            {
                labelSignatureText.Visible = true;
                labelSignatureText.Dock = DockStyle.None;
                // These bounds split the 252 × 106 signature panel: image at x 1 to 119, text from
                // x 120, matching the designer layout.
                labelSignatureText.Location = new Point(120, 3);
                labelSignatureText.Size = new Size(130, 98);
                pictureSignatureImage.Visible = true;
                pictureSignatureImage.Dock = DockStyle.None;
                pictureSignatureImage.Location = new Point(1, 2);
                pictureSignatureImage.Size = new Size(118, 100);
            }
            if (profile.Mode != LayoutMode.OnlyImage)
            {
                float fontSize = 5f;
                byte[] setFont = Resources2.times;
                string email;
                string organization;
                // A null cert happens when profiles are selected before any certificate, as in
                // Form_Shown, so the preview uses placeholder email and organisation strings.
                if (cert == null)
                {
                    email = StringTable.ReadString(5882);
                    organization = StringTable.ReadString(5986);
                }
                else
                {
                    string commonName = cert.CommonName;
                    email = cert.Email;
                    organization = cert.O;
                }
                StringBuilder stringBuilder = new StringBuilder();
                switch (profile.ProfileType)
                {
                    // Both special profile types show a single line at a 14 pixel font instead of
                    // the certificate fields.
                    case SignatureProfile.PROFILE_TYPE_SO_CV_DI:
                        stringBuilder.Append(StringTable.ReadString(19244));
                        fontSize = 14f;
                        labelSignatureText.Font = new Font(StringTable.ReadString(5704), fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                        break;
                    case SignatureProfile.PROFILE_TYPE_NGAY_CV_DI:
                        _ = stringBuilder.Append(DateTime.Now.ToString(StringTable.ReadString(19267)));
                        fontSize = 14f;
                        labelSignatureText.Font = new Font(StringTable.ReadString(5704), fontSize, FontStyle.Italic, GraphicsUnit.Pixel);
                        break;
                    default:
                        // Each field starts with a newline, so the text begins with an empty line.
                        // With ShowLabel every line also gets a label prefix. An empty email is
                        // skipped in both branches.
                        if (profile.ShowLabel)
                        {
                            if (profile.ShowOrg)
                            {
                                stringBuilder.Append(Environment.NewLine);
                                stringBuilder.Append(StringTable.ReadString(19288));
                                _ = stringBuilder.Append(organization);
                            }
                            if (profile.ShowEmail && !string.IsNullOrEmpty(email))
                            {
                                _ = stringBuilder.Append(Environment.NewLine);
                                _ = stringBuilder.Append(StringTable.ReadString(19307));
                                _ = stringBuilder.Append(email);
                            }
                            if (profile.ShowDate)
                            {
                                _ = stringBuilder.Append(Environment.NewLine);
                                _ = stringBuilder.Append(StringTable.ReadString(6033));
                                _ = stringBuilder.Append(DateTime.Now.ToString(StringTable.ReadString(19322), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
                            }
                        }
                        else
                        {
                            if (profile.ShowOrg)
                            {
                                stringBuilder.Append(Environment.NewLine);
                                _ = stringBuilder.Append(organization);
                            }
                            if (profile.ShowEmail && !string.IsNullOrEmpty(email))
                            {
                                stringBuilder.Append(Environment.NewLine);
                                _ = stringBuilder.Append(email);
                            }
                            if (profile.ShowDate)
                            {
                                stringBuilder.Append(Environment.NewLine);
                                _ = stringBuilder.Append(DateTime.Now.ToString(StringTable.ReadString(19376), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
                            }
                        }
                        fontSize = 8f;
                        // The size is in pixels: 8 + 1 gives a 9 pixel font.
                        labelSignatureText.Font = new Font(StringTable.ReadString(5704), fontSize + 1f, FontStyle.Regular, GraphicsUnit.Pixel);
                        labelSignatureText.TextAlign = ContentAlignment.TopLeft;
                        break;
                }
                labelSignatureText.Text = stringBuilder.ToString();
            }
            if (profile.Mode != LayoutMode.OnlyText)
            {
                if (!string.IsNullOrEmpty(profile.Image))
                {
                    try
                    {
                        // The previous image is disposed before it is replaced. If decoding the
                        // profile image throws, the catch falls back to the built-in resource
                        // image.
                        pictureSignatureImage.Image.Dispose();
                        pictureSignatureImage.Image = VELTARA.Config.CryptoConfig.Base64ToBitmap(profile.Image);
                    }
                    catch
                    {
                        pictureSignatureImage.Image = Resources2.quoc_huy_vietnam;
                    }
                }
                else
                {
                    try
                    {
                        pictureSignatureImage.Image.Dispose();
                        pictureSignatureImage.Image = Resources2.quoc_huy_vietnam;
                    }
                    catch
                    {
                    }
                }
            }
        }
        private void ComboCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboCertificates.SelectedItem == null)
            {
                return;
            }
            // The cast gives null for any item that is not a CertInfo, which the check worker then
            // reports as an exception.
            _selectedCert = (comboCertificates.SelectedItem as CertInfo);
            pictureCertStatus.Image = Resources2.loading2;
            StartCertCheck();
            // Preview errors are swallowed, for example a null profile before any profile is
            // selected, so the certificate check still runs.
            try
            {
                UpdatePreview(_selectedCert, comboProfiles.SelectedItem as SignatureProfile);
            }
            catch
            {
            }
        }

        private void ComboCertificates_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(comboCertificates.Text))
            {
                _selectedCert = null;
                pictureCertStatus.Image = Resources2.alert2;
                toolTip.SetToolTip(this.pictureCertStatus, StringTable.ReadString(12644));
                toolTip.ToolTipIcon = ToolTipIcon.Warning;
                statusLabel.Text = StringTable.ReadString(12644);
            }
        }
        private void ComboProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Passes the current _selectedCert, which may still be null, so placeholders appear
            // until a certificate is chosen.
            if (comboProfiles.SelectedItem != null && comboProfiles.SelectedItem is SignatureProfile)
            {
                UpdatePreview(_selectedCert, comboProfiles.SelectedItem as SignatureProfile);
            }
        }
        /// <summary>
        /// Profiles are loaded before certificates, so the certificate selection below previews
        /// with a selected profile. TopMost is set and then cleared to bring the form to the front
        /// without keeping it above other windows.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            base.TopMost = true;
            Application.DoEvents();
            LoadProfiles();
            if (comboProfiles.Items.Count > 0)
            {
                comboProfiles.SelectedIndex = 0;
            }
            Application.DoEvents();
            LoadCertificates();
            if (comboCertificates.Items.Count > 0)
            {
                comboCertificates.SelectedIndex = 0;
            }
            bool focused = this.Focus();
            base.TopMost = false;
        }
        private void StartSigning()
        {
            // Same handler pattern as StartCertCheck. The sign button and both combo boxes stay
            // disabled until SignWorker_RunWorkerCompleted runs.
            if (!_signWorker.IsBusy)
            {
                Application.DoEvents();
                _signWorker.DoWork += SignWorker_DoWork;
                _signWorker.ProgressChanged += SignWorker_ProgressChanged;
                _signWorker.RunWorkerCompleted += SignWorker_RunWorkerCompleted;
                _signWorker.RunWorkerAsync();
                buttonSign.Enabled = false;
                comboCertificates.Enabled = false;
                comboProfiles.Enabled = false;
                statusLabel.Text = StringTable.ReadString(12699);
                base.Cursor = Cursors.WaitCursor;
            }
        }

        private void SignWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            base.Cursor = Cursors.Default;
            buttonSign.Enabled = true;
            comboCertificates.Enabled = true;
            comboProfiles.Enabled = true;
            _signWorker.DoWork -= SignWorker_DoWork;
            _signWorker.ProgressChanged -= SignWorker_ProgressChanged;
            _signWorker.RunWorkerCompleted -= SignWorker_RunWorkerCompleted;
            // SignWorker_DoWork leaves Result null only on success. Setting DialogResult closes a
            // form shown with ShowDialog, while a failure keeps it open with the error in the
            // status bar.
            if (e.Result == null)
            {
                base.DialogResult = DialogResult.OK;
            }
        }

        private void SignWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // On failure the partial output file is deleted and _tempOutputPath is set to empty,
            // so the caller never sees a half-written file.
            if (e.UserState is Exception ex)
            {
                _statusMessage = string.Format(StringTable.ReadString(12796), ex.Message);
                statusLabel.Text = _statusMessage;
                SignHelper.LogError(ex, true);
                if (File.Exists(_tempOutputPath))
                {
                    File.Delete(_tempOutputPath);
                }
                _tempOutputPath = "";
                return;
            }
            if (e.UserState != null)
            {
                statusLabel.Text = (string)e.UserState;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file, which SignPdf then writes as the signed PDF.
        /// Any exception is stored in Result, which marks failure for RunWorkerCompleted, and is
        /// also reported as progress for the UI.
        /// </summary>
        private void SignWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _signWorker.ReportProgress(10, StringTable.ReadString(12813));
                string inputFile = _inputPath;
                _tempOutputPath = Path.GetTempFileName();
                SignPdf(inputFile, _tempOutputPath);
                _signWorker.ReportProgress(100);
            }
            catch (Exception result)
            {
                e.Result = result;
                _signWorker.ReportProgress(100, result);
            }
        }

        /// <summary>
        /// Builds a signer from the profile and _config and signs inputFile into outputFile. Any
        /// failure is rethrown wrapped in a message, with the original kept as the inner exception.
        /// The profile image is decoded for every layout mode, because this step runs before the
        /// mode is checked.
        /// </summary>
        private void SignPdf(string inputFile, string outputFile)
        {
            Bitmap bitmap = null;
            try
            {
                // The decoded image is saved to a temporary file and loaded back with
                // Image.FromFile. That keeps the file locked until the bitmap is disposed in the
                // finally block, and the path is listed in _tempFiles for deletion on close.
                string imagePath = Path.GetTempFileName();
                _tempFiles.Add(imagePath);
                Bitmap decodedImage = null;
                try
                {
                    decodedImage = VELTARA.Config.CryptoConfig.Base64ToBitmap(_profile.Image);
                    decodedImage.Save(imagePath);
                }
                catch
                {
                    throw new Exception(StringTable.ReadString(21657));
                }
                finally
                {
                    decodedImage?.Dispose();
                }
                bitmap = (Bitmap)Image.FromFile(imagePath);
                VELTARACrypto.PdfSigner pdfSigner = new VELTARACrypto.PdfSigner(inputFile, outputFile, _selectedCert.X509);
                pdfSigner.Reason = string.Format(StringTable.ReadString(12914), _selectedCert.ToString());
                pdfSigner.Location = _selectedCert.Location;
                pdfSigner.Contact = SignHelper.ProductFullName;
                // The text in the PDF appearance comes from the certificate and the same Show
                // flags the preview uses. It is not taken from the preview label.
                pdfSigner.SignatureDescription = VELTARACrypto.PdfSigner.GetDefaultDescription(_selectedCert.X509, _profile.ShowLabel, _profile.ShowEmail, _profile.ShowOrg, _profile.ShowDate);
                switch (_profile.Mode)
                {
                    case LayoutMode.OnlyText:
                        pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                        break;
                    case LayoutMode.OnlyImage:
                        pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.GRAPHIC;
                        pdfSigner.SignatureImage = VELTARA.Config.CryptoConfig.BitmapToImage(bitmap);
                        break;
                    default:
                        pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.GRAPHIC_AND_DESCRIPTION;
                        pdfSigner.SignatureImage = VELTARA.Config.CryptoConfig.BitmapToImage(bitmap);
                        break;
                }
                pdfSigner.DescriptionFontSize = _profile.FontSize;
                pdfSigner.RSAPSSMode = _config.IsPSS;
                if (_config.UsedCAdES)
                {
                    pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
                }
                else
                {
                    pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
                }
                iText.Signatures.TSAClientBouncyCastle tsaClient = null;
                if (_config.UsedTsa)
                {
                    // The TSA client uses the configured address with no username or password, and
                    // 4096 as the estimated size of the timestamp token.
                    tsaClient = new iText.Signatures.TSAClientBouncyCastle(_config.TsaAddress, null, null, 4096, StringTable.ReadString(12967));
                }
                // The box is centred on the requested point. For example, _posX 300 and
                // SignatureWidth 200 give x = 200, and _posY 400 and SignatureHeight 80 give y =
                // 360.
                int x = _posX - _profile.SignatureWidth / 2;
                int y = _posY - _profile.SignatureHeight / 2;
                if (_posX == 0 && _posY == 0)
                {
                    // Given no point: the profile's page (0 the last) and corner (0 bottom right, 1 bottom left, 2 top right, 3 top left), inside the page.
                    _pageNumber = _profile.Page == 0 ? pdfSigner.GetNumberOfPages() : _profile.Page;
                    iText.Kernel.Geom.Rectangle pageSize = pdfSigner.GetPageSize(_pageNumber);
                    // Example on a 595 × 842 page with a 200 × 80 box: DefaultPosition 0 gives x =
                    // 595 − 200 − 10 = 385 and y = 15. DefaultPosition 3 gives x = 10 and y = 842
                    // − 80 − 15 = 747.
                    x = _profile.DefaultPosition % 2 == 0 ? (int)pageSize.GetWidth() - _profile.SignatureWidth - 10 : 10;
                    y = _profile.DefaultPosition < 2 ? 15 : (int)pageSize.GetHeight() - _profile.SignatureHeight - 15;
                }
                pdfSigner.Sign(_pageNumber, x, y, _profile.SignatureWidth, _profile.SignatureHeight, tsaClient, null);
            }
            catch (Exception innerException)
            {
                throw new Exception(string.Format(StringTable.ReadString(12980), innerException.Message), innerException);
            }
            finally
            {
                bitmap?.Dispose();
            }
        }
        /// <summary>
        /// Checks run in order: a check or a signing still running, a missing profile, then a
        /// missing or invalid certificate; only when all pass does signing start. The profile is
        /// captured before the certificate checks, so the worker reads the profile selected at this
        /// moment.
        /// </summary>
        private void ButtonSign_Click(object sender, EventArgs e)
        {
            Application.DoEvents();
            _statusMessage = "";
            if (_certCheckWorker.IsBusy)
            {
                statusLabel.Text = StringTable.ReadString(13144);
                return;
            }
            if (_signWorker.IsBusy)
            {
                statusLabel.Text = StringTable.ReadString(13249);
                return;
            }
            if (comboProfiles.Items.Count <= 0)
            {
                statusLabel.Text = StringTable.ReadString(22167);
                return;
            }
            if (comboProfiles.SelectedItem == null)
            {
                statusLabel.Text = StringTable.ReadString(22319);
                return;
            }
            _profile = (comboProfiles.SelectedItem as SignatureProfile);
            if (comboCertificates.Items.Count <= 0)
            {
                statusLabel.Text = StringTable.ReadString(13342);
            }
            else if (comboCertificates.SelectedItem == null)
            {
                statusLabel.Text = StringTable.ReadString(13411);
            }
            else if (!_certValid)
            {
                // _statusMessage is set here so a caller reading StatusMessage after the form
                // closes learns why it did not sign.
                _statusMessage = StringTable.ReadString(13516);
                statusLabel.Text = StringTable.ReadString(13587);
            }
            else
            {
                StartSigning();
            }
        }
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // A default cancel message is set only if nothing was recorded, so an earlier reason
            // such as an invalid certificate is kept.
            if (string.IsNullOrEmpty(_statusMessage))
            {
                _statusMessage = StringTable.ReadString(13660);
            }
            Close();
        }

        /// <summary>
        /// Disposes the preview image and deletes the temporary image files. A single try covers
        /// the whole loop, so the first delete that throws ends the cleanup silently.
        /// </summary>
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                pictureSignatureImage.Image.Dispose();
                foreach (string item in _tempFiles)
                {
                    File.Delete(item);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reloads the store each time the list opens, so certificates added while the form is open
        /// appear.
        /// </summary>
        private void ComboCertificates_DropDown(object sender, EventArgs e)
        {
            LoadCertificates();
        }

        /// <summary>
        /// The profiles are reloaded from a new CryptoConfig whatever the settings dialog returns.
        /// Because the list is cleared, no profile is selected until the user picks one.
        /// </summary>
        private void ButtonConfig_Click(object sender, EventArgs e)
        {
            ObsaNor.Crypto.FormConfig formConfig = new ObsaNor.Crypto.FormConfig();
            DialogResult dialogResult = formConfig.ShowDialog(this);
            formConfig.Dispose();
            _config = new VELTARA.Config.CryptoConfig();
            LoadProfiles();
        }
        public string InputPath
        {
            get
            {
                return _inputPath;
            }
            set
            {
                _inputPath = value;
            }
        }

        /// <summary>
        /// Location of the signed PDF after success; it is empty after a failure that was reported.
        /// </summary>
        public string TempOutputPath
        {
            get
            {
                return _tempOutputPath;
            }
            set
            {
                _tempOutputPath = value;
            }
        }
        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                _statusMessage = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires every event handler used here, including Shown and
        /// FormClosing. The sign button is the AcceptButton, so Enter runs ButtonSign_Click, and
        /// the cancel button returns DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfSignForm));
            groupCertificate = new System.Windows.Forms.GroupBox();
            labelExpiryWarning = new System.Windows.Forms.Label();
            pictureCertStatus = new System.Windows.Forms.PictureBox();
            comboCertificates = new System.Windows.Forms.ComboBox();
            groupPreview = new System.Windows.Forms.GroupBox();
            panelPreview = new System.Windows.Forms.Panel();
            panelSignature = new System.Windows.Forms.Panel();
            pictureSignatureImage = new System.Windows.Forms.PictureBox();
            labelSignatureText = new System.Windows.Forms.Label();
            comboProfiles = new System.Windows.Forms.ComboBox();
            buttonSign = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            toolTip = new System.Windows.Forms.ToolTip(components);
            buttonConfig = new System.Windows.Forms.Button();
            panelHeader = new System.Windows.Forms.Panel();
            pictureLogo = new System.Windows.Forms.PictureBox();
            labelTitle = new System.Windows.Forms.Label();
            groupProfile = new System.Windows.Forms.GroupBox();
            statusStrip = new System.Windows.Forms.StatusStrip();
            statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            groupCertificate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureCertStatus)).BeginInit();
            groupPreview.SuspendLayout();
            panelPreview.SuspendLayout();
            panelSignature.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureSignatureImage)).BeginInit();
            panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureLogo)).BeginInit();
            groupProfile.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // groupCertificate
            groupCertificate.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            groupCertificate.Controls.Add(labelExpiryWarning);
            groupCertificate.Controls.Add(pictureCertStatus);
            groupCertificate.Controls.Add(comboCertificates);
            groupCertificate.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupCertificate.Location = new System.Drawing.Point(12, 280);
            groupCertificate.Name = StringTable.ReadString(2654);
            groupCertificate.Size = new System.Drawing.Size(536, 65);
            groupCertificate.TabIndex = 0;
            groupCertificate.TabStop = false;
            groupCertificate.Text = StringTable.ReadString(13711);
            // labelExpiryWarning
            labelExpiryWarning.AutoSize = true;
            labelExpiryWarning.Location = new System.Drawing.Point(14, 47);
            labelExpiryWarning.Name = StringTable.ReadString(14098);
            labelExpiryWarning.Size = new System.Drawing.Size(0, 13);
            labelExpiryWarning.TabIndex = 3;
            // pictureCertStatus
            pictureCertStatus.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            pictureCertStatus.Image = Resources2.alert2;
            pictureCertStatus.Location = new System.Drawing.Point(496, 18);
            pictureCertStatus.Name = StringTable.ReadString(13780);
            pictureCertStatus.Size = new System.Drawing.Size(24, 24);
            pictureCertStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureCertStatus.TabIndex = 2;
            pictureCertStatus.TabStop = false;
            toolTip.SetToolTip(pictureCertStatus, StringTable.ReadString(13805));
            // comboCertificates
            comboCertificates.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            comboCertificates.BackColor = System.Drawing.SystemColors.Control;
            comboCertificates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboCertificates.FormattingEnabled = true;
            comboCertificates.Location = new System.Drawing.Point(17, 21);
            comboCertificates.Name = StringTable.ReadString(13854);
            comboCertificates.Size = new System.Drawing.Size(464, 21);
            comboCertificates.TabIndex = 0;
            comboCertificates.DropDown += ComboCertificates_DropDown;
            comboCertificates.SelectedIndexChanged += ComboCertificates_SelectedIndexChanged;
            // groupPreview
            groupPreview.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            groupPreview.Controls.Add(panelPreview);
            groupPreview.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupPreview.Location = new System.Drawing.Point(17, 58);
            groupPreview.Name = StringTable.ReadString(16650);
            groupPreview.Size = new System.Drawing.Size(503, 152);
            groupPreview.TabIndex = 4;
            groupPreview.TabStop = false;
            groupPreview.Text = StringTable.ReadString(9087);
            // panelPreview
            panelPreview.BackColor = System.Drawing.Color.White;
            panelPreview.Controls.Add(panelSignature);
            panelPreview.Location = new System.Drawing.Point(43, 23);
            panelPreview.Name = StringTable.ReadString(16706);
            panelPreview.Size = new System.Drawing.Size(427, 116);
            panelPreview.TabIndex = 6;
            // panelSignature
            panelSignature.BackColor = System.Drawing.SystemColors.ControlLightLight;
            panelSignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelSignature.Controls.Add(pictureSignatureImage);
            panelSignature.Controls.Add(labelSignatureText);
            panelSignature.Location = new System.Drawing.Point(90, 5);
            panelSignature.Name = StringTable.ReadString(1986);
            panelSignature.Size = new System.Drawing.Size(252, 106);
            panelSignature.TabIndex = 4;
            // pictureSignatureImage
            pictureSignatureImage.Cursor = System.Windows.Forms.Cursors.Hand;
            pictureSignatureImage.Image = Resources2.quoc_huy_vietnam;
            pictureSignatureImage.Location = new System.Drawing.Point(1, 2);
            pictureSignatureImage.Name = StringTable.ReadString(19836);
            pictureSignatureImage.Size = new System.Drawing.Size(118, 100);
            pictureSignatureImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureSignatureImage.TabIndex = 2;
            pictureSignatureImage.TabStop = false;
            // labelSignatureText
            labelSignatureText.Font = new System.Drawing.Font(StringTable.ReadString(16719), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelSignatureText.Location = new System.Drawing.Point(120, 3);
            labelSignatureText.Name = StringTable.ReadString(9331);
            labelSignatureText.Size = new System.Drawing.Size(130, 98);
            labelSignatureText.TabIndex = 3;
            labelSignatureText.Text = StringTable.ReadString(19859);
            labelSignatureText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // comboProfiles
            comboProfiles.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            comboProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboProfiles.Font = new System.Drawing.Font(StringTable.ReadString(5704), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            comboProfiles.FormattingEnabled = true;
            comboProfiles.Location = new System.Drawing.Point(17, 25);
            comboProfiles.Name = StringTable.ReadString(20125);
            comboProfiles.Size = new System.Drawing.Size(503, 27);
            comboProfiles.TabIndex = 5;
            comboProfiles.SelectedIndexChanged += ComboProfiles_SelectedIndexChanged;
            // buttonSign
            buttonSign.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            buttonSign.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            buttonSign.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonSign.Location = new System.Drawing.Point(214, 358);
            buttonSign.Name = StringTable.ReadString(13883);
            buttonSign.Size = new System.Drawing.Size(129, 37);
            buttonSign.TabIndex = 1;
            buttonSign.Text = StringTable.ReadString(13898);
            buttonSign.UseVisualStyleBackColor = true;
            buttonSign.Click += ButtonSign_Click;
            // buttonCancel
            buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonCancel.Location = new System.Drawing.Point(466, 363);
            buttonCancel.Name = StringTable.ReadString(13909);
            buttonCancel.Size = new System.Drawing.Size(82, 27);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = StringTable.ReadString(7573);
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += ButtonCancel_Click;
            // toolTip
            toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // buttonConfig
            buttonConfig.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            buttonConfig.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            buttonConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonConfig.Location = new System.Drawing.Point(12, 363);
            buttonConfig.Name = StringTable.ReadString(2717);
            buttonConfig.Size = new System.Drawing.Size(75, 27);
            buttonConfig.TabIndex = 1;
            buttonConfig.Text = StringTable.ReadString(2736);
            buttonConfig.UseVisualStyleBackColor = true;
            buttonConfig.Click += ButtonConfig_Click;
            // panelHeader
            panelHeader.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            panelHeader.Controls.Add(pictureLogo);
            panelHeader.Controls.Add(labelTitle);
            panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeader.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            panelHeader.Location = new System.Drawing.Point(0, 0);
            panelHeader.Name = StringTable.ReadString(13926);
            panelHeader.Size = new System.Drawing.Size(568, 55);
            panelHeader.TabIndex = 5;
            // pictureLogo
            pictureLogo.Image = Resources2.Veltara;
            pictureLogo.Location = new System.Drawing.Point(462, 2);
            pictureLogo.Name = StringTable.ReadString(1999);
            pictureLogo.Size = new System.Drawing.Size(102, 52);
            pictureLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureLogo.TabIndex = 3;
            pictureLogo.TabStop = false;
            // labelTitle
            labelTitle.AutoSize = true;
            labelTitle.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            labelTitle.ForeColor = System.Drawing.Color.MidnightBlue;
            labelTitle.Location = new System.Drawing.Point(12, 16);
            labelTitle.Name = StringTable.ReadString(10612);
            labelTitle.Size = new System.Drawing.Size(333, 20);
            labelTitle.TabIndex = 0;
            labelTitle.Text = StringTable.ReadString(22508);
            // groupProfile
            groupProfile.Controls.Add(comboProfiles);
            groupProfile.Controls.Add(groupPreview);
            groupProfile.Location = new System.Drawing.Point(12, 64);
            groupProfile.Name = StringTable.ReadString(11013);
            groupProfile.Size = new System.Drawing.Size(536, 210);
            groupProfile.TabIndex = 7;
            groupProfile.TabStop = false;
            groupProfile.Text = StringTable.ReadString(20193);
            // statusStrip
            statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            statusLabel});
            statusStrip.Location = new System.Drawing.Point(0, 410);
            statusStrip.Name = StringTable.ReadString(2022);
            statusStrip.Size = new System.Drawing.Size(568, 22);
            statusStrip.TabIndex = 8;
            statusStrip.Text = StringTable.ReadString(2022);
            // statusLabel
            statusLabel.Name = StringTable.ReadString(14062);
            statusLabel.Size = new System.Drawing.Size(54, 17);
            statusLabel.Text = StringTable.ReadString(14081);
            // PdfSignForm
            AcceptButton = buttonSign;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.ButtonHighlight;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(568, 432);
            Controls.Add(statusStrip);
            Controls.Add(groupProfile);
            Controls.Add(panelHeader);
            Controls.Add(buttonCancel);
            Controls.Add(buttonConfig);
            Controls.Add(buttonSign);
            Controls.Add(groupCertificate);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ReadString(2839))));
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(386, 460);
            Name = StringTable.ReadString(22571);
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = StringTable.ReadString(14146);
            this.FormClosing += Form_FormClosing;
            this.Shown += Form_Shown;
            groupCertificate.ResumeLayout(false);
            groupCertificate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureCertStatus)).EndInit();
            groupPreview.ResumeLayout(false);
            panelPreview.ResumeLayout(false);
            panelSignature.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureSignatureImage)).EndInit();
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureLogo)).EndInit();
            groupProfile.ResumeLayout(false);
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
