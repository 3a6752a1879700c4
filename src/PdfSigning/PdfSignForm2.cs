/*
 * Signs one PDF with a certificate from the current user's personal store and copies the signed
 * file to a path the user chooses. Once the form is shown, LoadFile checks the input, proposes an
 * output path and fills the certificate list. Picking a certificate starts a background check, and
 * its result turns signing on or off. SignButton_Click signs the newest entry of fileVersions into
 * a temporary file, then copies that file to the output path. Each outcome is stored as a
 * FileSignResult that callers read through SignResult, and temporary files are deleted when the
 * form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using iText.Signatures;
using Org.BouncyCastle.X509;
using VELTARA.Config;
using VELTARACrypto;
using ObsaNor.Crypto;
using ObsaNor.Services;

namespace PdfSigning
{
    internal class PdfSignForm2 : Form
    {
        private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";

        private CryptoConfig cryptoConfig;

        /// <summary>
        /// Only CertCheckWorker_ProgressChanged sets this. It starts false, so SignButton_Click
        /// refuses to sign until a check has succeeded.
        /// </summary>
        private bool certificateValid = false;

        /// <summary>
        /// The combo item currently chosen. It is set before each check starts because
        /// CertCheckWorker_DoWork reads it on the worker thread, and it becomes null when the combo
        /// text becomes empty.
        /// </summary>
        private CertInfo selectedCert;

        /// <summary>
        /// Each attempt overwrites this. ExitButton_Click and PdfSignForm2_FormClosing fill it with
        /// status 14 if it is still null, so a caller reading SignResult after the form has closed
        /// gets a value.
        /// </summary>
        private FileSignResult signResult;

        private string inputFilePath;

        private string inputFileName;

        private IContainer components;

        private GroupBox certGroupBox;

        private ComboBox certComboBox;

        private Button signButton;

        private Button exitButton;

        private PictureBox certStatusPictureBox;

        private GroupBox appearanceGroupBox;

        private Label previewLabel;

        private ToolTip toolTip;

        private Panel previewInnerPanel;

        private Button configButton;

        private Panel headerPanel;

        private Label titleLabel;

        private Panel previewPanel;

        private TextBox filePathTextBox;

        private StatusStrip statusStrip;

        private ToolStripStatusLabel statusLabel;

        private GroupBox standardGroupBox;

        private RadioButton padesLtRadioButton;

        private RadioButton padesBRadioButton;

        private RadioButton cmsRadioButton;

        private GroupBox outputGroupBox;

        private Button browseButton;

        private TextBox outputPathTextBox;

        private Label expiryWarningLabel;

        private BackgroundWorker certCheckWorker = new BackgroundWorker();

        private BackgroundWorker signWorker = new BackgroundWorker();

        private int marginSize = 50;

        /// <summary>
        /// The chain of file versions, with the input path first. A signing attempt appends its
        /// temp output and removes it again on failure, so the last entry is the newest signed file
        /// and the source for the next signature. For example, after loading it holds [input], and
        /// after one success it holds [input, tmpA], so a later attempt signs tmpA.
        /// </summary>
        private List<string> fileVersions = new List<string>();

        /// <summary>
        /// Every temp path created by SignButton_Click, whether or not signing succeeded.
        /// PdfSignForm2_FormClosing deletes them.
        /// </summary>
        private List<string> tempFiles = new List<string>();

        /// <summary>
        /// Sets up the configuration and the two workers. The file itself is neither checked nor
        /// loaded here; LoadFile runs from the Shown handler.
        /// </summary>
        public PdfSignForm2(string filePath)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, value: true);
            InitializeComponent();
            cryptoConfig = new CryptoConfig();
            AppBootstrap.Initialize();
            certCheckWorker.WorkerReportsProgress = true;
            certCheckWorker.WorkerSupportsCancellation = true;
            signWorker.WorkerReportsProgress = true;
            signWorker.WorkerSupportsCancellation = true;
            inputFilePath = filePath;
            toolTip.SetToolTip(filePathTextBox, filePath);
            // A ToolTip has one ToolTipIcon for all of its controls, so the Warning assignment
            // below replaces this Info icon.
            toolTip.ToolTipIcon = ToolTipIcon.Info;
            filePathTextBox.Text = filePath;
            toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(14201));
            toolTip.ToolTipIcon = ToolTipIcon.Warning;
        }

        /// <summary>
        /// Null until some outcome has been recorded. After the form closes it is always set.
        /// </summary>
        public FileSignResult SignResult
        {
            get
            {
                return signResult;
            }
        }

        /// <summary>
        /// The inner catch handles any failure in the PDF test, the output path proposal or loading
        /// certificates, and records status 21. The outer catch only sees exceptions thrown inside
        /// that handler, such as from the message box or the logging, and records status 20. Both
        /// paths close the form.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                try
                {
                    // The input becomes the first version, which is the source for the first
                    // signature.
                    fileVersions.Add(inputFilePath);
                    inputFileName = Path.GetFileName(inputFilePath);
                    base.Text = string.Format(StringTable.ReadString(14254), SignHelper.AppTitle, inputFileName);
                    // A non-PDF input is sent to the inner catch, which reports status 21 and
                    // closes the form.
                    if (!VELTARACrypto.PdfSigner.IsPDF(inputFilePath))
                    {
                        throw new Exception(StringTable.ReadString(14307));
                    }
                    // The default output goes in the input's folder, named by a table format
                    // applied to the base name without its extension. BrowseButton_Click proposes
                    // the same name.
                    outputPathTextBox.Text = Path.Combine(Path.GetDirectoryName(inputFilePath), string.Format(StringTable.ReadString(15179), Path.GetFileNameWithoutExtension(inputFilePath)));
                    LoadCertificates();
                    // Selecting index 0 raises SelectedIndexChanged, which starts the certificate
                    // check. With no certificates nothing is selected, and certificateValid stays
                    // false.
                    certComboBox.SelectedIndex = ((certComboBox.Items.Count == 0) ? (-1) : 0);
                }
                catch (Exception ex)
                {
                    signResult = new FileSignResult
                    {
                        FileName = inputFilePath,
                        FileServer = "",
                        Message = StringTable.ReadString(14364),
                        Status = 21
                    };
                    DialogResult dialogResult = MessageBox.Show(StringTable.ReadString(14364), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    SignHelper.LogError(new Exception(StringTable.ReadString(14498), ex), true);
                    Close();
                }
            }
            catch (Exception ex)
            {
                signResult = new FileSignResult
                {
                    FileName = inputFilePath,
                    FileServer = "",
                    Message = StringTable.ReadString(14648),
                    Status = 20
                };
                MessageBox.Show(StringTable.ReadString(14648), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                SignHelper.LogError(new Exception(StringTable.ReadString(14782), ex), true);
                Close();
            }
        }

        /// <summary>
        /// Runs on a pool thread and never lets an exception escape. Each result goes to
        /// ProgressChanged as a 100% report whose state is null, a string or an Exception. A
        /// cancellation seen at the start sends a 0% report, which ProgressChanged ignores.
        /// </summary>
        private void CertCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (certCheckWorker.CancellationPending)
            {
                e.Cancel = true;
                certCheckWorker.ReportProgress(0, StringTable.ReadString(11495));
                return;
            }
            try
            {
                if (selectedCert == null)
                {
                    throw new Exception(StringTable.ReadString(11560));
                }
                X509CertificateParser x509CertificateParser = new X509CertificateParser();
                // The certificate's raw DER bytes are re-parsed into a BouncyCastle certificate
                // and checked against the current time.
                CertChecker certChecker = new CertChecker(x509CertificateParser.ReadCertificate(selectedCert.X509.RawData), DateTime.Now, true, true);
                // Online, OCSP and extra CRL settings come from cryptoConfig. ConfigButton_Click
                // rebuilds it, so checks started afterwards use the new instance.
                certChecker.OnlineCheckingAllowed = cryptoConfig.AllowedOnlineCheckingCert;
                certChecker.OCSPCheckingAllowed = cryptoConfig.AllowedOCSPForCheckingSigningCert;
                certChecker.CrlURLs = cryptoConfig.AdditionalCrls;
                CertChecker.Status status = (CertChecker.Status)certChecker.Verify();
                // Every listed status except Ok becomes an exception whose message comes from the
                // table. Ok reports a message string, and an unlisted value reports a null state.
                switch (status)
                {
                    case CertChecker.Status.CertificateUnValid:
                        throw new Exception(StringTable.ReadString(11623));
                    case CertChecker.Status.ChainBuildingError:
                        throw new Exception(StringTable.ReadString(11676));
                    case CertChecker.Status.InvalidInput:
                        throw new Exception(StringTable.ReadString(11739));
                    case CertChecker.Status.InvalidSignatureByCA:
                        throw new Exception(StringTable.ReadString(11798));
                    case CertChecker.Status.NoOCSPURL:
                        throw new Exception(StringTable.ReadString(11875));
                    case CertChecker.Status.NoRevocationURL:
                        throw new Exception(StringTable.ReadString(11934));
                    case CertChecker.Status.OtherError:
                        throw new Exception(StringTable.ReadString(12001));
                    case CertChecker.Status.Revoked:
                        throw new Exception(StringTable.ReadString(12076));
                    case CertChecker.Status.UnableToCheckRevocation:
                        throw new Exception(StringTable.ReadString(12210));
                    case CertChecker.Status.Valid:
                        throw new Exception(StringTable.ReadString(12281));
                    case CertChecker.Status.Ok:
                        certCheckWorker.ReportProgress(100, StringTable.ReadString(12334));
                        break;
                    default:
                        certCheckWorker.ReportProgress(100);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Thrown statuses and parse errors are passed on as progress state, not rethrown,
                // so the completed handler never sees an error.
                certCheckWorker.ReportProgress(100, ex);
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread, so controls can be touched here. Only
        /// 100% reports act. A null state means success with an expiry check, a string means
        /// success with that text, and an Exception disables signing and shows its message.
        /// </summary>
        private void CertCheckWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                expiryWarningLabel.Text = "";
                expiryWarningLabel.BackColor = Color.White;
                if (e.UserState == null)
                {
                    toolTip.SetToolTip(certStatusPictureBox, StringTable.ReadString(12421));
                    statusLabel.Text = StringTable.ReadString(15709);
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    signButton.Enabled = true;
                    certStatusPictureBox.Image = Resources2.Ok16;
                    signButton.Enabled = true;
                    certificateValid = true;
                    // If NotAfter is 45 days away, 45 <= 60 and the yellow warning appears. At 61
                    // days the label stays empty, since it was cleared above.
                    if ((selectedCert.X509.NotAfter - DateTime.Now).TotalDays <= 60.0)
                    {
                        expiryWarningLabel.Text = string.Format(StringTable.ReadString(12467), selectedCert.X509.NotAfter.ToString(StringTable.ReadString(12590)));
                        expiryWarningLabel.BackColor = Color.Yellow;
                    }
                }
                else if (e.UserState is string)
                {
                    toolTip.SetToolTip(certStatusPictureBox, (string)e.UserState);
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    signButton.Enabled = true;
                    statusLabel.Text = (string)e.UserState;
                    certStatusPictureBox.Image = Resources2.Ok16;
                    signButton.Enabled = true;
                    certificateValid = true;
                }
                else if (e.UserState is Exception)
                {
                    Exception ex = e.UserState as Exception;
                    toolTip.SetToolTip(certStatusPictureBox, ex.Message);
                    toolTip.ToolTipIcon = ToolTipIcon.Warning;
                    signButton.Enabled = false;
                    statusLabel.Text = StringTable.ReadString(12611) + ex.Message;
                    certStatusPictureBox.Image = Resources2.alert2;
                    certificateValid = false;
                }
            }
        }

        /// <summary>
        /// The handlers are detached so that the next StartCertCheck can attach them again without
        /// stacking duplicates. Each check then runs each handler exactly once.
        /// </summary>
        private void CertCheckWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            certComboBox.Enabled = true;
            certCheckWorker.DoWork -= CertCheckWorker_DoWork;
            certCheckWorker.ProgressChanged -= CertCheckWorker_ProgressChanged;
            certCheckWorker.RunWorkerCompleted -= CertCheckWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// A request made while a check is running is dropped. The combo is disabled until the
        /// check completes, so the user cannot change the selection during a check.
        /// </summary>
        private void StartCertCheck()
        {
            if (!certCheckWorker.IsBusy)
            {
                Application.DoEvents();
                certCheckWorker.DoWork += CertCheckWorker_DoWork;
                certCheckWorker.ProgressChanged += CertCheckWorker_ProgressChanged;
                certCheckWorker.RunWorkerCompleted += CertCheckWorker_RunWorkerCompleted;
                certCheckWorker.RunWorkerAsync();
                this.certStatusPictureBox.Image = Resources2.loading2;
                this.signButton.Enabled = false;
                certComboBox.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the list from the CurrentUser personal store and keeps only certificates with
        /// the non-repudiation key usage. A certificate that CertInfo cannot wrap is logged and
        /// skipped. The list is rebuilt on load and each time the drop-down opens, so it follows
        /// changes to the store.
        /// </summary>
        private void LoadCertificates()
        {
            certComboBox.Items.Clear();
            X509Store x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly does not create the store. If opening fails during LoadFile, its
            // catch handles the error.
            x509Store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Enumerator enumerator = x509Store.Certificates.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 certificate = enumerator.Current;
                try
                {
                    CertInfo certInfo = new CertInfo(certificate);
                    // Flags DigitalSignature|NonRepudiation give a non-zero AND, so the
                    // certificate is listed. DigitalSignature alone gives None, so it is skipped.
                    if ((certInfo.KeyUsages & X509KeyUsageFlags.NonRepudiation) != X509KeyUsageFlags.None)
                    {
                        certComboBox.Items.Add(certInfo);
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
        /// Builds the preview text from the chosen standard, the signer's common name (or a
        /// placeholder when nothing is selected) and the current time. PAdES-B is checked first,
        /// then PAdES-LT, then CMS as the default. SignButton_Click repeats this choice, so the two
        /// must change together.
        /// </summary>
        private void UpdatePreview()
        {
            string standardName = StringTable.ReadString(15782);
            if (padesBRadioButton.Checked)
            {
                standardName = StringTable.ReadString(15793);
            }
            else if (padesLtRadioButton.Checked)
            {
                standardName = StringTable.ReadString(15808);
            }
            string signerName = StringTable.ReadString(15827);
            if (selectedCert != null)
            {
                signerName = selectedCert.CommonName;
            }
            previewLabel.Text = string.Format(StringTable.ReadString(15896), standardName, signerName, DateTime.Now.ToString(StringTable.ReadString(15951)));
        }

        /// <summary>
        /// A null selection is ignored. selectedCert is assigned before StartCertCheck because the
        /// worker reads it.
        /// </summary>
        private void CertComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (certComboBox.SelectedItem != null)
            {
                selectedCert = certComboBox.SelectedItem as CertInfo;
                this.certStatusPictureBox.Image = Resources2.loading2;
                StartCertCheck();
                UpdatePreview();
            }
        }

        /// <summary>
        /// Because the combo is a DropDownList, its text is empty only when nothing is selected.
        /// This resets selectedCert and shows the warning icon and text.
        /// </summary>
        private void CertComboBox_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(certComboBox.Text))
            {
                selectedCert = null;
                this.certStatusPictureBox.Image = Resources2.alert2;
                toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(14201));
                toolTip.ToolTipIcon = ToolTipIcon.Warning;
                statusLabel.Text = StringTable.ReadString(14201);
            }
        }

        /// <summary>
        /// LoadFile runs only once the form is visible, so its message boxes and Close calls act on
        /// a shown window.
        /// </summary>
        private void PdfSignForm2_Shown(object sender, EventArgs e)
        {
            LoadFile();
        }

        /// <summary>
        /// The guards run in a fixed order. Each early return only sets status text, except for an
        /// invalid certificate, which also records status 19.
        /// </summary>
        private void SignButton_Click(object sender, EventArgs e)
        {
            if (certCheckWorker.IsBusy)
            {
                statusLabel.Text = StringTable.ReadString(15996);
                return;
            }
            if (signWorker.IsBusy)
            {
                statusLabel.Text = StringTable.ReadString(16051);
                return;
            }
            if (certComboBox.Items.Count <= 0)
            {
                statusLabel.Text = StringTable.ReadString(13342);
                return;
            }
            if (certComboBox.SelectedItem == null)
            {
                statusLabel.Text = StringTable.ReadString(13411);
                return;
            }
            if (!certificateValid)
            {
                signResult = new FileSignResult
                {
                    FileName = inputFilePath,
                    FileServer = "",
                    Message = StringTable.ReadString(13516),
                    Status = 19
                };
                statusLabel.Text = StringTable.ReadString(13587);
                return;
            }
            if (string.IsNullOrEmpty(outputPathTextBox.Text.Trim()))
            {
                DialogResult dialogResult = MessageBox.Show(StringTable.ReadString(16090), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                statusLabel.Text = StringTable.ReadString(16209);
                return;
            }
            signButton.Enabled = false;
            // The newest version is the source, so each attempt signs the previous output.
            string sourcePath = fileVersions[fileVersions.Count - 1];
            // GetTempFileName creates an empty file on disk. Both temp paths are listed for
            // deletion at close, and only the first is also added as the new version and used as
            // the signer's output.
            string tempFileName = Path.GetTempFileName();
            fileVersions.Add(tempFileName);
            tempFiles.Add(tempFileName);
            string tempFileName2 = Path.GetTempFileName();
            tempFiles.Add(tempFileName2);
            try
            {
                base.Cursor = Cursors.WaitCursor;
                statusLabel.Text = StringTable.ReadString(16280);
                if (!certificateValid)
                {
                    throw new Exception(StringTable.ReadString(16325));
                }
                string standardName = StringTable.ReadString(15782);
                if (padesBRadioButton.Checked)
                {
                    standardName = StringTable.ReadString(15793);
                }
                else if (padesLtRadioButton.Checked)
                {
                    standardName = StringTable.ReadString(15808);
                }
                string commonName = selectedCert.CommonName;
                string signingTime = StringTable.ReadString(6033) + DateTime.Now.ToString(StringTable.ReadString(15951));
                string description = string.Format(StringTable.ReadString(16396), standardName, commonName, signingTime);
                float textWidth = 0f;
                float textHeight = 0f;
                // Text is measured at 10 pt to match DescriptionFontSize below. The width is for
                // the whole description on one line, and the height is for one line of text.
                textWidth = PdfTextFinder.GetTextWidth(10f, description);
                textHeight = PdfTextFinder.GetLineHeight(10f, signingTime);
                VELTARACrypto.PdfSigner pdfSigner = new VELTARACrypto.PdfSigner(sourcePath, tempFileName, selectedCert.X509);
                iText.Kernel.Geom.Rectangle pageSize = pdfSigner.GetPageSize(1);
                pdfSigner.Reason = string.Format(StringTable.ReadString(16423), selectedCert.CommonName);
                pdfSigner.Location = selectedCert.Location;
                pdfSigner.Contact = SignHelper.ProductFullName;
                pdfSigner.RenderingMode = PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                // On a 595 pt wide page the limit is 396.7. A description measuring 420 pt
                // switches to the alternate format, which is re-measured from standard and signer
                // name only, with the height doubled.
                if (textWidth > pageSize.GetWidth() * 2f / 3f)
                {
                    pdfSigner.SignatureDescription = string.Format(StringTable.ReadString(16492), standardName, commonName, signingTime);
                    textWidth = PdfTextFinder.GetTextWidth(10f, string.Format(StringTable.ReadString(16519), standardName, commonName));
                    textHeight *= 2f;
                }
                else
                {
                    pdfSigner.SignatureDescription = description;
                }
                pdfSigner.DescriptionFontSize = 10;
                pdfSigner.RSAPSSMode = cryptoConfig.IsPSS;
                TSAClientBouncyCastle tsaClient = null;
                if (cryptoConfig.UsedTsa)
                {
                    // The timestamp client uses the configured address with no user name or
                    // password, a 4096-byte token size estimate and a digest algorithm name read
                    // from the table.
                    tsaClient = new TSAClientBouncyCastle(cryptoConfig.TsaAddress, null, null, 4096, StringTable.ReadString(12967));
                }
                // CAdES is used when the configuration forces it or when either PAdES option is
                // checked. CMS is used only when the CMS option is checked and the configuration
                // does not force CAdES.
                if (cryptoConfig.UsedCAdES || !cmsRadioButton.Checked)
                {
                    pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
                }
                else
                {
                    pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
                }
                float signatureX = 0f;
                float signatureY = 0f;
                // PDF coordinates start at the bottom-left corner. On a 595x842 page with text
                // 300x12, x = 285 and y = 815, and the box is 310x22. Its right edge lands exactly
                // on 595, and its top edge lands at 837, 5 pt below the top of the page. Values
                // are truncated to int.
                signatureX = pageSize.GetWidth() - textWidth - 10f;
                signatureY = pageSize.GetHeight() - textHeight - 15f;
                pdfSigner.Sign(1, (int)signatureX, (int)signatureY, (int)textWidth + 10, (int)textHeight + 10, tsaClient, null);
                try
                {
                    // Copies the newest version to the chosen path, overwriting any file there. If
                    // the copy fails, the inner catch records status 503.
                    File.Copy(fileVersions[fileVersions.Count - 1], outputPathTextBox.Text, overwrite: true);
                    signResult = new FileSignResult
                    {
                        FileName = inputFilePath,
                        FileServer = outputPathTextBox.Text,
                        Message = StringTable.ReadString(15208),
                        Status = 0
                    };
                    statusLabel.Text = StringTable.ReadString(15208);
                    // When the form is shown with ShowDialog, setting DialogResult closes it. The
                    // Sign button stays disabled after a success.
                    base.DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    // The failed temp file is removed from fileVersions, so a retry signs the
                    // previous version again. It stays in tempFiles so it is still deleted at
                    // close.
                    fileVersions.Remove(tempFileName);
                    signButton.Enabled = true;
                    DialogResult dialogResult = MessageBox.Show(StringTable.ReadString(15243) + ex.Message, SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    signResult = new FileSignResult
                    {
                        FileName = inputFilePath,
                        FileServer = "",
                        Message = string.Format(StringTable.ReadString(15308), outputPathTextBox.Text, ex.Message),
                        Status = 503
                    };
                }
            }
            catch (Exception ex)
            {
                // Any failure before or during signing lands here, records status 14 with the
                // message, and re-enables the Sign button for a retry.
                fileVersions.Remove(tempFileName);
                signButton.Enabled = true;
                signResult = new FileSignResult
                {
                    FileName = inputFilePath,
                    FileServer = "",
                    Message = string.Format(StringTable.ReadString(16534), ex.Message),
                    Status = 14
                };
                statusLabel.Text = string.Format(StringTable.ReadString(16534), ex.Message);
                SignHelper.LogError(ex, true);
            }
            finally
            {
                base.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Records status 14 if no outcome exists yet. A failed signature also uses status 14, so
        /// only Message tells the two apart.
        /// </summary>
        private void ExitButton_Click(object sender, EventArgs e)
        {
            if (signResult == null)
            {
                signResult = new FileSignResult
                {
                    FileName = inputFilePath,
                    FileServer = "",
                    Message = StringTable.ReadString(13660),
                    Status = 14
                };
            }
            Close();
        }

        /// <summary>
        /// Supplies the same default result as ExitButton_Click, then deletes the temp files. A
        /// delete that throws ends the loop, and the exception is swallowed, so closing goes on.
        /// </summary>
        private void PdfSignForm2_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (signResult == null)
                {
                    signResult = new FileSignResult
                    {
                        FileName = inputFilePath,
                        FileServer = "",
                        Message = StringTable.ReadString(13660),
                        Status = 14
                    };
                }
                foreach (string item in tempFiles)
                {
                    File.Delete(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads the list each time it opens, so certificates added to the store while the form
        /// is open appear.
        /// </summary>
        private void CertComboBox_DropDown(object sender, EventArgs e)
        {
            LoadCertificates();
        }

        /// <summary>
        /// The settings dialog's result is ignored. cryptoConfig is replaced afterwards, and checks
        /// and signatures started later read the new instance.
        /// </summary>
        private void ConfigButton_Click(object sender, EventArgs e)
        {
            FormConfig formConfig = new FormConfig();
            DialogResult dialogResult = formConfig.ShowDialog();
            formConfig.Dispose();
            cryptoConfig = new CryptoConfig();
        }

        private void RefreshPreview(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        /// <summary>
        /// CheckedChanged fires on both the radio being cleared and the one being set. The Checked
        /// test makes each switch refresh the preview once.
        /// </summary>
        private void CmsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (cmsRadioButton.Checked)
            {
                UpdatePreview();
            }
        }

        private void PadesBRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (padesBRadioButton.Checked)
            {
                UpdatePreview();
            }
        }

        private void PadesLtRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (padesLtRadioButton.Checked)
            {
                UpdatePreview();
            }
        }

        /// <summary>
        /// Offers the same default name in the input's folder. The output path changes only when
        /// the user confirms with OK.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = StringTable.ReadString(15124);
            saveFileDialog.InitialDirectory = Path.GetDirectoryName(inputFilePath);
            saveFileDialog.FileName = string.Format(StringTable.ReadString(15179), Path.GetFileNameWithoutExtension(inputFilePath));
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                outputPathTextBox.Text = saveFileDialog.FileName;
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
        /// Designer layout. CMS starts checked, so it is the default standard. Enter triggers Sign
        /// and Escape triggers Exit. The certificate combo is a DropDownList, so its text cannot be
        /// typed.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfSignForm2));
            this.certGroupBox = new System.Windows.Forms.GroupBox();
            this.certStatusPictureBox = new System.Windows.Forms.PictureBox();
            this.certComboBox = new System.Windows.Forms.ComboBox();
            this.appearanceGroupBox = new System.Windows.Forms.GroupBox();
            this.previewPanel = new System.Windows.Forms.Panel();
            this.previewInnerPanel = new System.Windows.Forms.Panel();
            this.previewLabel = new System.Windows.Forms.Label();
            this.signButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.configButton = new System.Windows.Forms.Button();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.filePathTextBox = new System.Windows.Forms.TextBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.standardGroupBox = new System.Windows.Forms.GroupBox();
            this.padesLtRadioButton = new System.Windows.Forms.RadioButton();
            this.padesBRadioButton = new System.Windows.Forms.RadioButton();
            this.cmsRadioButton = new System.Windows.Forms.RadioButton();
            this.outputGroupBox = new System.Windows.Forms.GroupBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.outputPathTextBox = new System.Windows.Forms.TextBox();
            this.expiryWarningLabel = new System.Windows.Forms.Label();
            this.certGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.certStatusPictureBox)).BeginInit();
            this.appearanceGroupBox.SuspendLayout();
            this.previewPanel.SuspendLayout();
            this.previewInnerPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.standardGroupBox.SuspendLayout();
            this.outputGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // certGroupBox
            // 
            this.certGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.certGroupBox.Controls.Add(this.expiryWarningLabel);
            this.certGroupBox.Controls.Add(this.certStatusPictureBox);
            this.certGroupBox.Controls.Add(this.certComboBox);
            this.certGroupBox.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.certGroupBox.Location = new System.Drawing.Point(12, 61);
            this.certGroupBox.Name = StringTable.ReadString(2654);
            this.certGroupBox.Size = new System.Drawing.Size(539, 65);
            this.certGroupBox.TabIndex = 0;
            this.certGroupBox.TabStop = false;
            this.certGroupBox.Text = StringTable.ReadString(16591);
            // 
            // certStatusPictureBox
            // 
            this.certStatusPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.certStatusPictureBox.Image = Resources2.alert2;
            this.certStatusPictureBox.Location = new System.Drawing.Point(503, 15);
            this.certStatusPictureBox.Name = StringTable.ReadString(13780);
            this.certStatusPictureBox.Size = new System.Drawing.Size(24, 24);
            this.certStatusPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.certStatusPictureBox.TabIndex = 2;
            this.certStatusPictureBox.TabStop = false;
            this.toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(13805));
            // 
            // certComboBox
            // 
            this.certComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.certComboBox.BackColor = System.Drawing.SystemColors.Control;
            this.certComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.certComboBox.FormattingEnabled = true;
            this.certComboBox.Location = new System.Drawing.Point(11, 20);
            this.certComboBox.Name = StringTable.ReadString(13854);
            this.certComboBox.Size = new System.Drawing.Size(486, 21);
            this.certComboBox.TabIndex = 0;
            this.certComboBox.DropDown += this.CertComboBox_DropDown;
            this.certComboBox.SelectedIndexChanged += this.CertComboBox_SelectedIndexChanged;
            this.certComboBox.TextChanged += this.CertComboBox_TextChanged;
            // 
            // appearanceGroupBox
            // 
            this.appearanceGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.appearanceGroupBox.Controls.Add(this.previewPanel);
            this.appearanceGroupBox.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appearanceGroupBox.Location = new System.Drawing.Point(12, 206);
            this.appearanceGroupBox.Name = StringTable.ReadString(16650);
            this.appearanceGroupBox.Size = new System.Drawing.Size(539, 108);
            this.appearanceGroupBox.TabIndex = 4;
            this.appearanceGroupBox.TabStop = false;
            this.appearanceGroupBox.Text = StringTable.ReadString(16669);
            // 
            // previewPanel
            //
            this.previewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.previewPanel.BackColor = System.Drawing.Color.White;
            this.previewPanel.Controls.Add(this.previewInnerPanel);
            this.previewPanel.Location = new System.Drawing.Point(11, 14);
            this.previewPanel.Name = StringTable.ReadString(16706);
            this.previewPanel.Size = new System.Drawing.Size(517, 88);
            this.previewPanel.TabIndex = 6;
            // 
            // previewInnerPanel
            //
            this.previewInnerPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.previewInnerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewInnerPanel.Controls.Add(this.previewLabel);
            this.previewInnerPanel.Location = new System.Drawing.Point(3, 13);
            this.previewInnerPanel.Name = StringTable.ReadString(1986);
            this.previewInnerPanel.Size = new System.Drawing.Size(511, 62);
            this.previewInnerPanel.TabIndex = 4;
            // 
            // previewLabel
            // 
            this.previewLabel.Font = new System.Drawing.Font(StringTable.ReadString(16719), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.previewLabel.Location = new System.Drawing.Point(3, 2);
            this.previewLabel.Name = StringTable.ReadString(9331);
            this.previewLabel.Size = new System.Drawing.Size(503, 54);
            this.previewLabel.TabIndex = 3;
            this.previewLabel.Text = StringTable.ReadString(16732);
            // 
            // signButton
            // 
            this.signButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.signButton.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.signButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.signButton.Location = new System.Drawing.Point(216, 441);
            this.signButton.Name = StringTable.ReadString(13883);
            this.signButton.Size = new System.Drawing.Size(129, 34);
            this.signButton.TabIndex = 1;
            this.signButton.Text = StringTable.ReadString(13898);
            this.signButton.UseVisualStyleBackColor = true;
            this.signButton.Click += this.SignButton_Click;
            // 
            // exitButton
            // 
            this.exitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.exitButton.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exitButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.exitButton.Location = new System.Drawing.Point(455, 441);
            this.exitButton.Name = StringTable.ReadString(13909);
            this.exitButton.Size = new System.Drawing.Size(96, 34);
            this.exitButton.TabIndex = 1;
            this.exitButton.Text = StringTable.ReadString(7573);
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += this.ExitButton_Click;
            // 
            // toolTip
            // 
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // configButton
            //
            this.configButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.configButton.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.configButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.configButton.Location = new System.Drawing.Point(12, 441);
            this.configButton.Name = StringTable.ReadString(2717);
            this.configButton.Size = new System.Drawing.Size(88, 34);
            this.configButton.TabIndex = 1;
            this.configButton.Text = StringTable.ReadString(2736);
            this.configButton.UseVisualStyleBackColor = true;
            this.configButton.Click += this.ConfigButton_Click;
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.headerPanel.Controls.Add(this.filePathTextBox);
            this.headerPanel.Controls.Add(this.titleLabel);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = StringTable.ReadString(13926);
            this.headerPanel.Size = new System.Drawing.Size(570, 55);
            this.headerPanel.TabIndex = 5;
            // 
            // filePathTextBox
            //
            this.filePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.filePathTextBox.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.filePathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.filePathTextBox.Location = new System.Drawing.Point(16, 35);
            this.filePathTextBox.Name = StringTable.ReadString(16906);
            this.filePathTextBox.ReadOnly = true;
            this.filePathTextBox.Size = new System.Drawing.Size(549, 13);
            this.filePathTextBox.TabIndex = 2;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.titleLabel.Location = new System.Drawing.Point(12, 8);
            this.titleLabel.Name = StringTable.ReadString(10612);
            this.titleLabel.Size = new System.Drawing.Size(463, 20);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = StringTable.ReadString(16929);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.statusLabel });
            this.statusStrip.Location = new System.Drawing.Point(0, 507);
            this.statusStrip.Name = StringTable.ReadString(2022);
            this.statusStrip.Size = new System.Drawing.Size(570, 22);
            this.statusStrip.TabIndex = 6;
            this.statusStrip.Text = StringTable.ReadString(2022);
            // 
            // statusLabel
            // 
            this.statusLabel.Name = StringTable.ReadString(15474);
            this.statusLabel.Size = new System.Drawing.Size(16, 17);
            this.statusLabel.Text = StringTable.ReadString(15491);
            // 
            // standardGroupBox
            // 
            this.standardGroupBox.Controls.Add(this.padesLtRadioButton);
            this.standardGroupBox.Controls.Add(this.padesBRadioButton);
            this.standardGroupBox.Controls.Add(this.cmsRadioButton);
            this.standardGroupBox.Location = new System.Drawing.Point(12, 134);
            this.standardGroupBox.Name = StringTable.ReadString(11013);
            this.standardGroupBox.Size = new System.Drawing.Size(539, 59);
            this.standardGroupBox.TabIndex = 7;
            this.standardGroupBox.TabStop = false;
            this.standardGroupBox.Text = StringTable.ReadString(17018);
            // 
            // padesLtRadioButton
            // 
            this.padesLtRadioButton.AutoSize = true;
            this.padesLtRadioButton.Location = new System.Drawing.Point(413, 29);
            this.padesLtRadioButton.Name = StringTable.ReadString(17061);
            this.padesLtRadioButton.Size = new System.Drawing.Size(83, 17);
            this.padesLtRadioButton.TabIndex = 0;
            this.padesLtRadioButton.Text = StringTable.ReadString(15808);
            this.padesLtRadioButton.UseVisualStyleBackColor = true;
            this.padesLtRadioButton.CheckedChanged += this.PadesLtRadioButton_CheckedChanged;
            // 
            // padesBRadioButton
            // 
            this.padesBRadioButton.AutoSize = true;
            this.padesBRadioButton.Location = new System.Drawing.Point(213, 28);
            this.padesBRadioButton.Name = StringTable.ReadString(17082);
            this.padesBRadioButton.Size = new System.Drawing.Size(71, 17);
            this.padesBRadioButton.TabIndex = 0;
            this.padesBRadioButton.Text = StringTable.ReadString(15793);
            this.padesBRadioButton.UseVisualStyleBackColor = true;
            this.padesBRadioButton.CheckedChanged += this.PadesBRadioButton_CheckedChanged;
            // 
            // cmsRadioButton
            // 
            this.cmsRadioButton.AutoSize = true;
            this.cmsRadioButton.Checked = true;
            this.cmsRadioButton.Location = new System.Drawing.Point(27, 29);
            this.cmsRadioButton.Name = StringTable.ReadString(17099);
            this.cmsRadioButton.Size = new System.Drawing.Size(57, 17);
            this.cmsRadioButton.TabIndex = 0;
            this.cmsRadioButton.TabStop = true;
            this.cmsRadioButton.Text = StringTable.ReadString(15782);
            this.cmsRadioButton.UseVisualStyleBackColor = true;
            this.cmsRadioButton.CheckedChanged += this.CmsRadioButton_CheckedChanged;
            // 
            // outputGroupBox
            // 
            this.outputGroupBox.Controls.Add(this.browseButton);
            this.outputGroupBox.Controls.Add(this.outputPathTextBox);
            this.outputGroupBox.Location = new System.Drawing.Point(12, 327);
            this.outputGroupBox.Name = StringTable.ReadString(11149);
            this.outputGroupBox.Size = new System.Drawing.Size(539, 71);
            this.outputGroupBox.TabIndex = 9;
            this.outputGroupBox.TabStop = false;
            this.outputGroupBox.Text = StringTable.ReadString(17112);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(458, 30);
            this.browseButton.Name = StringTable.ReadString(17175);
            this.browseButton.Size = new System.Drawing.Size(69, 23);
            this.browseButton.TabIndex = 1;
            this.browseButton.Text = StringTable.ReadString(17196);
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += this.BrowseButton_Click;
            // 
            // outputPathTextBox
            // 
            this.outputPathTextBox.Location = new System.Drawing.Point(11, 32);
            this.outputPathTextBox.Name = StringTable.ReadString(17211);
            this.outputPathTextBox.Size = new System.Drawing.Size(440, 20);
            this.outputPathTextBox.TabIndex = 0;
            // 
            // expiryWarningLabel
            // 
            this.expiryWarningLabel.AutoSize = true;
            this.expiryWarningLabel.Location = new System.Drawing.Point(8, 48);
            this.expiryWarningLabel.Name = StringTable.ReadString(14098);
            this.expiryWarningLabel.Size = new System.Drawing.Size(0, 13);
            this.expiryWarningLabel.TabIndex = 3;
            // 
            // PdfSignForm2
            // 
            this.AcceptButton = this.signButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.exitButton;
            this.ClientSize = new System.Drawing.Size(570, 529);
            this.Controls.Add(this.outputGroupBox);
            this.Controls.Add(this.standardGroupBox);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.certGroupBox);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.appearanceGroupBox);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.configButton);
            this.Controls.Add(this.signButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ReadString(2839))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 460);
            this.Name = StringTable.ReadString(17230);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ReadString(17255);
            this.FormClosing += this.PdfSignForm2_FormClosing;
            this.Shown += this.PdfSignForm2_Shown;
            this.certGroupBox.ResumeLayout(false);
            this.certGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.certStatusPictureBox)).EndInit();
            this.appearanceGroupBox.ResumeLayout(false);
            this.previewPanel.ResumeLayout(false);
            this.previewInnerPanel.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.standardGroupBox.ResumeLayout(false);
            this.standardGroupBox.PerformLayout();
            this.outputGroupBox.ResumeLayout(false);
            this.outputGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
