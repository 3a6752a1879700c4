/*
 * A Windows Forms dialog that signs one PDF with a certificate from the current user's personal
 * store and copies the signed result to a chosen output path. When the form is shown,
 * LoadSigningForm checks that the input is a PDF, proposes an output path beside it and fills the
 * certificate list. Selecting a certificate starts a background check, and its progress reports
 * enable or disable signing. The sign button signs the newest file in tempFiles into a new temp
 * file, with a visible description box near the top-right of page 1, then copies that file to the
 * output path. signResult carries the outcome back to the caller, and closing the form deletes the
 * temp files it created.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VELTARA.Config;
using ObsaNor.Services;
using VELTARACrypto;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using iText.Kernel.Geom;
using iText.Signatures;
using Org.BouncyCastle.X509;

namespace PdfSigning
{
    internal class PdfSignForm3 : Form
    {
        const string dateFormat = "yyyy-MM-ddTHH:mm:sszzz";
        VELTARA.Config.CryptoConfig cryptoConfig;
        /// <summary>
        /// bgCheckingCert runs certificate verification off the UI thread. Its three handlers are
        /// attached in RunCheckCertSignature and detached when the run completes, so each run has
        /// exactly one set attached.
        /// </summary>
        BackgroundWorker bgCheckingCert = new BackgroundWorker(), bgSigning = new BackgroundWorker();
        int bgSignProgress = 50;
        /// <summary>
        /// Set to true only by a successful check report and to false by a failing one; it starts
        /// false, so signing is refused until a check has passed.
        /// </summary>
        bool enableSignClick;
        /// <summary>
        /// Set from the combo selection and cleared when the combo text becomes empty;
        /// cmdCheckCert_DoWork reads it on the worker thread.
        /// </summary>
        CertInfo selectedCert;
        string taxCode;
        /// <summary>
        /// Stays null until a path below sets it. Status values set here: 0 after a successful
        /// copy, 14 when the form is left without a result, 19, 20 and 21 on the early failures,
        /// and 503 when signing or copying fails.
        /// </summary>
        FileSignResult signResult;
        /// <summary>
        /// The original input path, reported as FileName in every result regardless of how many
        /// temp levels were produced.
        /// </summary>
        string fileToSign;
        /// <summary>
        /// File name to be signed
        /// </summary>
        string fileName;
        /// <summary>
        /// The array of temp files, every time A signature is added, the file will increased 1 level
        /// </summary>
        List<string> tempFiles = new List<string>();
        /// <summary>
        /// All temp files by the application
        /// </summary>
        List<string> createdTempFiles = new List<string>();
        /// <summary>
        /// Only prepares the UI and the workers; no file work happens until the Shown event calls
        /// LoadSigningForm.
        /// </summary>
        public PdfSignForm3(string file, string _taxcode = "")
        {
            // The style is set before InitializeComponent, so it is already in effect when the
            // controls are created.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            cryptoConfig = new VELTARA.Config.CryptoConfig();
            AppBootstrap.Initialize();
            bgCheckingCert.WorkerReportsProgress = true;
            bgCheckingCert.WorkerSupportsCancellation = true;
            bgSigning.WorkerReportsProgress = true;
            bgSigning.WorkerSupportsCancellation = true;

            taxCode = _taxcode;
            fileToSign = file;
            // Assigning the reason text raises TextChanged when the text differs, which refreshes
            // the signature preview label.
            txtContentReason.Text = _taxcode;
            toolTip.SetToolTip(txtFilePath, file);
            toolTip.ToolTipIcon = ToolTipIcon.Info;
            txtFilePath.Text = file;
            // ToolTipIcon belongs to the whole ToolTip component, not to one control, so this
            // later Warning assignment replaces the Info set just above.
            toolTip.SetToolTip(pcSigningCertStatus, StringTable.ReadString(14201));
            toolTip.ToolTipIcon = ToolTipIcon.Warning;
        }

        /// <summary>
        /// Null until a result has been set; the caller reads it after the dialog closes.
        /// </summary>
        public FileSignResult SignResult { get { return signResult; } }

        /// <summary>
        /// The inner catch handles every failure while loading, so the outer catch only runs if
        /// that handler itself throws, for example while showing the box or logging. The two paths
        /// differ only in their messages and in Status 21 versus 20.
        /// </summary>
        void LoadSigningForm()
        {
            try
            {
                try
                {
                    // The original becomes entry 0 of the chain. Signing always reads the last
                    // entry, so the first signature reads the original.
                    tempFiles.Add(fileToSign);            // Add the file to the temp files list
                    fileName = System.IO.Path.GetFileName(fileToSign);
                    this.Text = String.Format(StringTable.ReadString(14254), SignHelper.AppTitle, fileName);
                    if (VELTARACrypto.PdfSigner.IsPDF(fileToSign) == false)
                        throw new Exception(StringTable.ReadString(14307));

                    // Output directory the same as the input file
                    txtOutputFilePath.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileToSign), string.Format(StringTable.ReadString(15179), System.IO.Path.GetFileNameWithoutExtension(fileToSign)));
                    LoadInstalledCertificate();
                    // Setting index 0 raises SelectedIndexChanged, which starts the certificate
                    // check without user action; an empty list leaves no selection and starts no
                    // check.
                    if (cb_cert.Items.Count == 0)
                        cb_cert.SelectedIndex = -1;
                    else
                        cb_cert.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    signResult = new FileSignResult()
                    {
                        FileName = fileToSign,
                        FileServer = "",
                        Message = StringTable.ReadString(14364),
                        Status = 21
                    };
                    DialogResult result = MessageBox.Show(StringTable.ReadString(14364), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    SignHelper.LogError(new Exception(StringTable.ReadString(14498), ex), true);
                    // Closing here ends the dialog. FormClosing keeps the Status 21 result because
                    // signResult is no longer null.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                signResult = new FileSignResult()
                {
                    FileName = fileToSign,
                    FileServer = "",
                    Message = StringTable.ReadString(14648),
                    Status = 20
                };
                MessageBox.Show(StringTable.ReadString(14648), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                SignHelper.LogError(new Exception(StringTable.ReadString(14782), ex), true);
                this.Close();
            }
        }

        /// <summary>
        /// Runs on the worker thread and touches no controls. Every outcome goes through
        /// ReportProgress, which the BackgroundWorker delivers on the UI thread: progress 100 with
        /// a null state, a string, or an Exception.
        /// </summary>
        void cmdCheckCert_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cancellation is checked only once, before any work starts. The progress-0 report is
            // ignored by cmdCheckCert_ProgressChanged.
            if (bgCheckingCert.CancellationPending)
            {
                e.Cancel = true;
                bgCheckingCert.ReportProgress(0, StringTable.ReadString(11495));
                return;
            }
            try
            {
                if (selectedCert == null)
                    throw new Exception(StringTable.ReadString(11560));
                // Converts the .NET certificate into a BouncyCastle certificate by parsing its raw
                // DER bytes, then checks it as of the current time.
                CertChecker certChecker = new CertChecker(new X509CertificateParser().ReadCertificate(selectedCert.X509.RawData), DateTime.Now, true, true);
                // The settings are read from cryptoConfig on every run, so a configuration
                // reloaded by cmdConfigCer_Click applies to the next check.
                certChecker.OnlineCheckingAllowed = cryptoConfig.AllowedOnlineCheckingCert;
                certChecker.OCSPCheckingAllowed = cryptoConfig.AllowedOCSPForCheckingSigningCert;
                certChecker.CrlURLs = cryptoConfig.AdditionalCrls;
                CertChecker.Status status = (CertChecker.Status)certChecker.Verify();
                // Every listed status except Ok is turned into an exception. Its message becomes
                // the warning text in cmdCheckCert_ProgressChanged and disables signing.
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
                        bgCheckingCert.ReportProgress(100, StringTable.ReadString(12334));
                        break;
                    default:
                        // An unlisted status reports a null state, which takes the UI branch that
                        // also checks the expiry date.
                        bgCheckingCert.ReportProgress(100);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from parsing or from Verify, is passed as the
                // report state, so the UI shows it and the worker completes normally.
                bgCheckingCert.ReportProgress(100, ex);
            }
        }

        /// <summary>
        /// Only reports at 100 change the UI; the cancellation report at 0 falls through.
        /// </summary>
        void cmdCheckCert_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                // Clears any earlier expiry warning before the new result is applied.
                lblInfoCertStatus.Text = "";
                lblInfoCertStatus.BackColor = System.Drawing.Color.White;
                if (e.UserState == null)
                {
                    toolTip.SetToolTip(pcSigningCertStatus, StringTable.ReadString(12421));
                    toolStrip1.Text = StringTable.ReadString(15709);
                    toolTip.ToolTipIcon = ToolTipIcon.Info;
                    cmdSignDoc.Enabled = true;
                    pcSigningCertStatus.Image = Resources2.Ok16;
                    cmdSignDoc.Enabled = true;
                    enableSignClick = true;
                    // Shows the expiry warning when 60 days or fewer remain. For example, NotAfter
                    // 30 days ahead gives 30, which is at most 60, so the label turns yellow. An
                    // already expired date gives a negative value and also matches.
                    if ((selectedCert.X509.NotAfter - DateTime.Now).TotalDays <= 60)
                    {
                        lblInfoCertStatus.Text = string.Format(StringTable.ReadString(12467), selectedCert.X509.NotAfter.ToString(StringTable.ReadString(12590)));
                        lblInfoCertStatus.BackColor = System.Drawing.Color.Yellow;
                    }
                }
                else
                {
                    // A string state comes from the Ok status. It enables signing like the null
                    // state, but without the expiry check.
                    if (e.UserState is string)
                    {
                        toolTip.SetToolTip(pcSigningCertStatus, (string)e.UserState);
                        toolTip.ToolTipIcon = ToolTipIcon.Info;
                        cmdSignDoc.Enabled = true;
                        toolStrip1.Text = (string)e.UserState;
                        pcSigningCertStatus.Image = Resources2.Ok16;
                        cmdSignDoc.Enabled = true;
                        enableSignClick = true;
                    }
                    else if (e.UserState is Exception)
                    {
                        Exception ex = (e.UserState as Exception);
                        toolTip.SetToolTip(pcSigningCertStatus, ex.Message);
                        toolTip.ToolTipIcon = ToolTipIcon.Warning;
                        cmdSignDoc.Enabled = false;
                        toolStrip1.Text = StringTable.ReadString(12611) + ex.Message;
                        pcSigningCertStatus.Image = Resources2.alert2;
                        enableSignClick = false;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribing here matters because RunCheckCertSignature subscribes again on each run;
        /// without it, a second run would execute DoWork and each report handler twice.
        /// </summary>
        void cmdCheckCert_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            cb_cert.Enabled = true;
            bgCheckingCert.DoWork -= this.cmdCheckCert_DoWork;
            bgCheckingCert.ProgressChanged -= this.cmdCheckCert_ProgressChanged;
            bgCheckingCert.RunWorkerCompleted -= this.cmdCheckCert_RunWorkerCompleted;
        }

        /// <summary>
        /// Returns while a check is running, so at most one check runs at a time. The combo is
        /// disabled below so the selection cannot change mid-check.
        /// </summary>
        void RunCheckCertSignature()
        {
            if (bgCheckingCert.IsBusy)
                return;
            Application.DoEvents();
            bgCheckingCert.DoWork += this.cmdCheckCert_DoWork;
            bgCheckingCert.ProgressChanged += this.cmdCheckCert_ProgressChanged;
            bgCheckingCert.RunWorkerCompleted += this.cmdCheckCert_RunWorkerCompleted;
            // RunWorkerAsync returns at once, so the loading image and the disabled controls are
            // set before any report arrives.
            bgCheckingCert.RunWorkerAsync();
            pcSigningCertStatus.Image = Resources2.loading2;
            cmdSignDoc.Enabled = false;
            cb_cert.Enabled = false;
        }

        #region Helper methods
        /// <summary>
        /// Liet ke cac chung thu dang co
        /// </summary>
        void LoadInstalledCertificate()
        {
            // Rebuilds the list from the CurrentUser My store, keeping only certificates with the
            // NonRepudiation key usage. A certificate whose CertInfo construction throws is logged
            // and skipped. It runs on load and every time the combo drops down.
            cb_cert.Items.Clear();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            foreach (X509Certificate2 x509 in store.Certificates)
            {
                try
                {
                    CertInfo certInfo = new CertInfo(x509);
                    // A bitwise test on the usage flags: a certificate that has DigitalSignature
                    // but not NonRepudiation is left out.
                    if ((certInfo.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                        cb_cert.Items.Add(certInfo);
                }
                catch (Exception ex)
                {
                    SignHelper.LogError(ex, true);
                }
            }
            store.Close();
        }
        /// <summary>
        /// Hien thong tin ve thoi gian trong hien thong tin ky so
        /// </summary>
        void lblSignDateValue_Paint()
        {
            // Uses the current time on each call, so the preview shows when the reason text last
            // changed, not the time of signing.
            lblSignDateValue.Text = String.Format(StringTable.ReadString(17304), txtContentReason.Text, DateTime.Now.ToString(StringTable.ReadString(15951)));
        }
        #endregion Helper methods
        #region Event handlers
        /// <summary>
        /// Loading runs after the window is visible, so its message boxes and Close act on a shown
        /// dialog.
        /// </summary>
        void CertForm_Shown(object sender, EventArgs e)
        {
            LoadSigningForm();
        }

        /// <summary>
        /// A null selection, such as after the list is cleared, starts no check.
        /// </summary>
        void cb_cert_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cb_cert.SelectedItem == null)
                return;

            selectedCert = (cb_cert.SelectedItem as CertInfo);
            pcSigningCertStatus.Image = Resources2.loading2;
            RunCheckCertSignature();
        }

        void cb_cert_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cb_cert.Text))
            {
                selectedCert = null;
                pcSigningCertStatus.Image = Resources2.alert2;
                toolTip.SetToolTip(pcSigningCertStatus, StringTable.ReadString(14201));
                toolTip.ToolTipIcon = ToolTipIcon.Warning;
                toolStrip1.Text = StringTable.ReadString(14201);
            }
        }

        /// <summary>
        /// The guards run in order: busy workers, an empty list, no selection, a failed check, an
        /// empty output path and an empty reason. Each one stops with a status message before any
        /// temp file is created.
        /// </summary>
        void cmdSignDoc_Click(object sender, EventArgs e)                                   //Nut xac nhan ky
        {
            #region Kiem tra doi tuong can ky ton tai hay khong?
            if (bgCheckingCert.IsBusy)
            {
                toolStrip1.Text = StringTable.ReadString(15996);
                return;
            }
            else if (bgSigning.IsBusy)
            {
                toolStrip1.Text = StringTable.ReadString(16051);
                return;
            }
            if (cb_cert.Items.Count <= 0)
            {
                toolStrip1.Text = StringTable.ReadString(13342);
                return;
            }

            if (cb_cert.SelectedItem == null)
            {
                toolStrip1.Text = StringTable.ReadString(13411);
                return;
            }
            // Records a Status 19 result but keeps the form open, so the user can pick another
            // certificate.
            if (enableSignClick == false)
            {
                signResult = new FileSignResult()
                {
                    FileName = fileToSign,
                    FileServer = "",
                    Message = StringTable.ReadString(13516),
                    Status = 19
                };
                toolStrip1.Text = StringTable.ReadString(13587);
                return;
            }
            // Trim makes a path of only spaces count as empty.
            if (String.IsNullOrEmpty(txtOutputFilePath.Text.Trim()))
            {
                DialogResult result = MessageBox.Show(StringTable.ReadString(16090), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                toolStrip1.Text = StringTable.ReadString(16209);
                return;
            }
            if (String.IsNullOrEmpty(txtContentReason.Text.Trim()))
            {
                DialogResult result = MessageBox.Show(StringTable.ReadString(17355), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                toolStrip1.Text = StringTable.ReadString(17460);
                return;
            }
            #endregion Kiem tra doi tuong can ky ton tai hay khong?

            // Only a later successful certificate report sets Enabled back to true.
            cmdSignDoc.Enabled = false;
            // Each attempt reads the newest file in the chain and writes a new temp file. On
            // success the chain grows by one level, so a second signature would build on the
            // first.
            string inputFile = tempFiles[tempFiles.Count - 1];     // Last file to sign
            string outputFile = System.IO.Path.GetTempFileName();  // New file
            tempFiles.Add(outputFile);                             // Add to temp files
            // createdTempFiles lists what FormClosing deletes; the original input is never added
            // to it.
            createdTempFiles.Add(outputFile);                      // Add temp file to list for deleting at the end
            string spareTempFile = System.IO.Path.GetTempFileName();
            createdTempFiles.Add(spareTempFile);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                toolStrip1.Text = StringTable.ReadString(16280);
                if (enableSignClick == false)
                {
                    throw new Exception(StringTable.ReadString(16325));
                }
                // The box width is measured at size 10 from whichever line has more characters.
                // For example, a 30-character time line against a 25-character number line is
                // measured from the time line. The height is two line heights of the time line.
                string numberLine = StringTable.ReadString(17517) + txtContentReason.Text.Trim();
                string timeLine = StringTable.ReadString(6033) + DateTime.Now.ToString(StringTable.ReadString(15951));
                float width = 0;
                float height = 0;
                if (timeLine.Length > numberLine.Length)
                {
                    width = PdfTextFinder.GetTextWidth(10, timeLine);
                }
                else
                {
                    width = PdfTextFinder.GetTextWidth(10, numberLine);
                }
                height = PdfTextFinder.GetLineHeight(10, timeLine) * 2;
                VELTARACrypto.PdfSigner signer = new VELTARACrypto.PdfSigner(inputFile, outputFile, selectedCert.X509);
                // Page 1's size is used for placement because the signature is always placed on
                // page 1.
                Rectangle pageSize = signer.GetPageSize(1);
                signer.Reason = String.Format(StringTable.ReadString(17526), txtContentReason.Text.Trim(), selectedCert.CommonName);
                signer.Location = selectedCert.Location;
                signer.Contact = SignHelper.ProductFullName;
                signer.RenderingMode = PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                signer.SignatureDescription = String.Format(StringTable.ReadString(17589), numberLine, timeLine);
                signer.DescriptionFontSize = 10;
                signer.RSAPSSMode = cryptoConfig.IsPSS;
                iText.Signatures.TSAClientBouncyCastle TSAClient = null;

                // Without a TSA setting the client stays null, so no timestamp token is requested.
                // 4096 is the estimated token size passed to the iText client.
                if (cryptoConfig.UsedTsa)
                {
                    TSAClient = new iText.Signatures.TSAClientBouncyCastle(cryptoConfig.TsaAddress, null, null, 4096, StringTable.ReadString(12967));
                }
                // Chooses between the CAdES and the plain CMS signature container according to the
                // configuration.
                if (cryptoConfig.UsedCAdES)
                {
                    signer.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
                }
                else
                {
                    signer.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
                }
                // Places the box's lower-left corner in PDF page units measured from the bottom.
                // For example, on a 595×842 page with width 150 and height 24, x = 435 and y =
                // 803. The box is 160×34, so its right edge reaches 595 and its top is 837. The
                // int casts drop fractions.
                float xPoint = 0; float yPoint = 0;
                xPoint = pageSize.GetWidth() - width - 10;
                yPoint = pageSize.GetHeight() - height - 15;
                signer.Sign(1, (int)xPoint, (int)yPoint, (int)width + 10, (int)height + 10, TSAClient, null);
                // A copy failure is handled apart from signing failures. The signed temp file
                // stays in the chain, and the result reports Status 503 with the output path in
                // its message.
                try
                {
                    // The true argument overwrites an existing output file.
                    System.IO.File.Copy(tempFiles[tempFiles.Count - 1], txtOutputFilePath.Text, true);
                    signResult = new FileSignResult()
                    {
                        FileName = fileToSign,
                        FileServer = txtOutputFilePath.Text,
                        Message = StringTable.ReadString(15208),
                        Status = 0
                    };
                    toolStrip1.Text = StringTable.ReadString(15208);
                    // Setting DialogResult on a modal form closes it.
                    this.DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    DialogResult result = MessageBox.Show(StringTable.ReadString(15243) + ex.Message, SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    signResult = new FileSignResult()
                    {
                        FileName = fileToSign,
                        FileServer = "",
                        Message = String.Format(StringTable.ReadString(15308), txtOutputFilePath.Text, ex.Message),
                        Status = 503
                    };
                }
            }
            catch (Exception ex)
            {
                // Removing the failed output from the chain means the next attempt reads the same
                // input again. The file stays in createdTempFiles and is still deleted on close.
                tempFiles.Remove(outputFile);
                signResult = new FileSignResult()
                {
                    FileName = fileToSign,
                    FileServer = "",
                    Message = String.Format(StringTable.ReadString(16534), ex.Message),
                    Status = 503
                };
                toolStrip1.Text = String.Format(StringTable.ReadString(16534), ex.Message);
                SignHelper.LogError(ex, true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// The button also carries DialogResult.Cancel, so the form closes either way; this method
        /// only fills in a Status 14 result when none exists.
        /// </summary>
        void cmdOut_Click(object sender, EventArgs e)
        {
            if (signResult == null)
            {
                signResult = new FileSignResult()
                {
                    FileName = fileToSign,
                    FileServer = "",
                    Message = StringTable.ReadString(13660),
                    Status = 14
                };
            }
            this.Close();
        }

        /// <summary>
        /// Any exception ends the method quietly. A failed delete therefore stops the loop, and
        /// later temp files in the list are not deleted.
        /// </summary>
        void CertForm_Closing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (signResult == null)
                {
                    signResult = new FileSignResult()
                    {
                        FileName = fileToSign,
                        FileServer = "",
                        Message = StringTable.ReadString(13660),
                        Status = 14
                    };
                }
                foreach (string s in createdTempFiles)
                {
                    System.IO.File.Delete(s);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wired to the combo's DropDown event, so the list is rebuilt each time it opens.
        /// </summary>
        void cmdReloadCert_Click(object sender, EventArgs e)
        {
            LoadInstalledCertificate();
        }

        /// <summary>
        /// Reloads cryptoConfig after the dialog closes so later checks and signing use the new
        /// settings. It does not rerun the check on the current certificate.
        /// </summary>
        void cmdConfigCer_Click(object sender, EventArgs e)
        {
            ObsaNor.Crypto.FormConfig formConfig = new ObsaNor.Crypto.FormConfig();
            DialogResult result = formConfig.ShowDialog();
            formConfig.Dispose();
            cryptoConfig = new CryptoConfig();

        }

        /// <summary>
        /// Wired to txtContentReason.TextChanged, so each edit of the reason refreshes the preview.
        /// </summary>
        void lblSignDateValue_Paint(object sender, EventArgs e)
        {
            lblSignDateValue_Paint();
        }

        /// <summary>
        /// Offers the same directory and default name that LoadSigningForm proposes. A cancelled
        /// dialog leaves the current path unchanged.
        /// </summary>
        void txtOutDir_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = StringTable.ReadString(15124);
            saveFileDialog.InitialDirectory =  System.IO.Path.GetDirectoryName(fileToSign);
            saveFileDialog.FileName = string.Format(StringTable.ReadString(15179), System.IO.Path.GetFileNameWithoutExtension(fileToSign));
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtOutputFilePath.Text = saveFileDialog.FileName;
            }
        }

        #endregion Event handlers

        #region Designer
        System.ComponentModel.IContainer components;
        System.Windows.Forms.GroupBox grpCertificate;
        System.Windows.Forms.ComboBox cb_cert;
        System.Windows.Forms.Button cmdSignDoc;
        System.Windows.Forms.Button cmdOut;
        System.Windows.Forms.PictureBox pcSigningCertStatus;
        System.Windows.Forms.GroupBox grpSignPreview;
        System.Windows.Forms.Label lblSignDateValue;
        System.Windows.Forms.ToolTip toolTip;
        System.Windows.Forms.Panel pnlSignature;
        System.Windows.Forms.Button cmdConfigCer;
        System.Windows.Forms.Panel pnlHeader;
        System.Windows.Forms.Label lblTitle;
        System.Windows.Forms.Panel pnlSignPreview;
        System.Windows.Forms.TextBox txtFilePath;
        System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// The status label that receives every progress and error message shown by the handlers.
        /// </summary>
        System.Windows.Forms.ToolStripStatusLabel toolStrip1;
        System.Windows.Forms.GroupBox grpReason;
        System.Windows.Forms.TextBox txtContentReason;
        System.Windows.Forms.GroupBox grpOutputFile;
        System.Windows.Forms.Button cmdOutDir;
        System.Windows.Forms.TextBox txtOutputFilePath;
        System.Windows.Forms.Label lblInfoCertStatus;

        /// <summary>
        /// Releases the components container, which owns the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Beyond layout, this wires the events: the combo's DropDown reloads certificates, the
        /// reason text refreshes the preview, and Shown and FormClosing load and clean up. Enter
        /// triggers cmdSignDoc through AcceptButton, and Escape triggers cmdOut through
        /// CancelButton.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfSignForm3));
            this.grpCertificate = new System.Windows.Forms.GroupBox();
            this.pcSigningCertStatus = new System.Windows.Forms.PictureBox();
            this.cb_cert = new System.Windows.Forms.ComboBox();
            this.grpSignPreview = new System.Windows.Forms.GroupBox();
            this.pnlSignPreview = new System.Windows.Forms.Panel();
            this.pnlSignature = new System.Windows.Forms.Panel();
            this.lblSignDateValue = new System.Windows.Forms.Label();
            this.cmdSignDoc = new System.Windows.Forms.Button();
            this.cmdOut = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmdConfigCer = new System.Windows.Forms.Button();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.txtFilePath = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStrip1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.grpReason = new System.Windows.Forms.GroupBox();
            this.txtContentReason = new System.Windows.Forms.TextBox();
            this.grpOutputFile = new System.Windows.Forms.GroupBox();
            this.cmdOutDir = new System.Windows.Forms.Button();
            this.txtOutputFilePath = new System.Windows.Forms.TextBox();
            this.lblInfoCertStatus = new System.Windows.Forms.Label();
            this.grpCertificate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcSigningCertStatus)).BeginInit();
            this.grpSignPreview.SuspendLayout();
            this.pnlSignPreview.SuspendLayout();
            this.pnlSignature.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.grpReason.SuspendLayout();
            this.grpOutputFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCertificate
            // 
            this.grpCertificate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grpCertificate.Controls.Add(this.lblInfoCertStatus);
            this.grpCertificate.Controls.Add(this.pcSigningCertStatus);
            this.grpCertificate.Controls.Add(this.cb_cert);
            this.grpCertificate.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpCertificate.Location = new System.Drawing.Point(12, 240);
            this.grpCertificate.Name = StringTable.ReadString(2654);
            this.grpCertificate.Size = new System.Drawing.Size(539, 65);
            this.grpCertificate.TabIndex = 0;
            this.grpCertificate.TabStop = false;
            this.grpCertificate.Text = StringTable.ReadString(17604);
            // 
            // pcSigningCertStatus
            // 
            this.pcSigningCertStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pcSigningCertStatus.Image = Resources2.alert2;
            this.pcSigningCertStatus.Location = new System.Drawing.Point(503, 14);
            this.pcSigningCertStatus.Name = StringTable.ReadString(13780);
            this.pcSigningCertStatus.Size = new System.Drawing.Size(24, 24);
            this.pcSigningCertStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcSigningCertStatus.TabIndex = 2;
            this.pcSigningCertStatus.TabStop = false;
            this.toolTip.SetToolTip(this.pcSigningCertStatus, StringTable.ReadString(13805));
            // 
            // cb_cert
            // 
            this.cb_cert.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cb_cert.BackColor = System.Drawing.SystemColors.Control;
            this.cb_cert.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_cert.FormattingEnabled = true;
            this.cb_cert.Location = new System.Drawing.Point(11, 19);
            this.cb_cert.Name = StringTable.ReadString(13854);
            this.cb_cert.Size = new System.Drawing.Size(486, 21);
            this.cb_cert.TabIndex = 0;
            this.cb_cert.DropDown += new System.EventHandler(this.cmdReloadCert_Click);
            this.cb_cert.SelectedIndexChanged += new System.EventHandler(this.cb_cert_SelectedIndexChanged);
            this.cb_cert.TextChanged += new System.EventHandler(this.cb_cert_TextChanged);
            // 
            // grpSignPreview
            // 
            this.grpSignPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grpSignPreview.Controls.Add(this.pnlSignPreview);
            this.grpSignPreview.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpSignPreview.Location = new System.Drawing.Point(12, 126);
            this.grpSignPreview.Name = StringTable.ReadString(16650);
            this.grpSignPreview.Size = new System.Drawing.Size(539, 108);
            this.grpSignPreview.TabIndex = 4;
            this.grpSignPreview.TabStop = false;
            this.grpSignPreview.Text = StringTable.ReadString(17663);
            // 
            // pnlSignPreview
            // 
            this.pnlSignPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlSignPreview.BackColor = System.Drawing.Color.White;
            this.pnlSignPreview.Controls.Add(this.pnlSignature);
            this.pnlSignPreview.Location = new System.Drawing.Point(11, 14);
            this.pnlSignPreview.Name = StringTable.ReadString(16706);
            this.pnlSignPreview.Size = new System.Drawing.Size(517, 88);
            this.pnlSignPreview.TabIndex = 6;
            // 
            // pnlSignature
            // 
            this.pnlSignature.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlSignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSignature.Controls.Add(this.lblSignDateValue);
            this.pnlSignature.Location = new System.Drawing.Point(132, 13);
            this.pnlSignature.Name = StringTable.ReadString(1986);
            this.pnlSignature.Size = new System.Drawing.Size(266, 62);
            this.pnlSignature.TabIndex = 4;
            // 
            // lblSignDateValue
            // 
            this.lblSignDateValue.Font = new System.Drawing.Font(StringTable.ReadString(16719), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSignDateValue.Location = new System.Drawing.Point(3, 2);
            this.lblSignDateValue.Name = StringTable.ReadString(9331);
            this.lblSignDateValue.Size = new System.Drawing.Size(256, 54);
            this.lblSignDateValue.TabIndex = 3;
            this.lblSignDateValue.Text = StringTable.ReadString(17720);
            this.lblSignDateValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdSignDoc
            // 
            this.cmdSignDoc.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdSignDoc.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.cmdSignDoc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdSignDoc.Location = new System.Drawing.Point(216, 420);
            this.cmdSignDoc.Name = StringTable.ReadString(13883);
            this.cmdSignDoc.Size = new System.Drawing.Size(129, 34);
            this.cmdSignDoc.TabIndex = 1;
            this.cmdSignDoc.Text = StringTable.ReadString(13898);
            this.cmdSignDoc.UseVisualStyleBackColor = true;
            this.cmdSignDoc.Click += new System.EventHandler(this.cmdSignDoc_Click);
            // 
            // cmdOut
            // 
            this.cmdOut.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdOut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdOut.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdOut.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdOut.Location = new System.Drawing.Point(455, 420);
            this.cmdOut.Name = StringTable.ReadString(13909);
            this.cmdOut.Size = new System.Drawing.Size(96, 34);
            this.cmdOut.TabIndex = 1;
            this.cmdOut.Text = StringTable.ReadString(7573);
            this.cmdOut.UseVisualStyleBackColor = true;
            this.cmdOut.Click += new System.EventHandler(this.cmdOut_Click);
            // 
            // toolTip
            // 
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // cmdConfigCer
            // 
            this.cmdConfigCer.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmdConfigCer.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdConfigCer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdConfigCer.Location = new System.Drawing.Point(12, 420);
            this.cmdConfigCer.Name = StringTable.ReadString(2717);
            this.cmdConfigCer.Size = new System.Drawing.Size(88, 34);
            this.cmdConfigCer.TabIndex = 1;
            this.cmdConfigCer.Text = StringTable.ReadString(2736);
            this.cmdConfigCer.UseVisualStyleBackColor = true;
            this.cmdConfigCer.Click += new System.EventHandler(this.cmdConfigCer_Click);
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pnlHeader.Controls.Add(this.txtFilePath);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = StringTable.ReadString(13926);
            this.pnlHeader.Size = new System.Drawing.Size(570, 55);
            this.pnlHeader.TabIndex = 5;
            // 
            // txtFilePath
            // 
            this.txtFilePath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtFilePath.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.txtFilePath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFilePath.Location = new System.Drawing.Point(16, 35);
            this.txtFilePath.Name = StringTable.ReadString(16906);
            this.txtFilePath.ReadOnly = true;
            this.txtFilePath.Size = new System.Drawing.Size(549, 13);
            this.txtFilePath.TabIndex = 2;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblTitle.Location = new System.Drawing.Point(12, 8);
            this.lblTitle.Name = StringTable.ReadString(10612);
            this.lblTitle.Size = new System.Drawing.Size(318, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = StringTable.ReadString(17847);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStrip1 });
            this.statusStrip1.Location = new System.Drawing.Point(0, 486);
            this.statusStrip1.Name = StringTable.ReadString(2022);
            this.statusStrip1.Size = new System.Drawing.Size(570, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = StringTable.ReadString(2022);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Name = StringTable.ReadString(15474);
            this.toolStrip1.Size = new System.Drawing.Size(16, 17);
            this.toolStrip1.Text = StringTable.ReadString(15491);
            // 
            // grpReason
            // 
            this.grpReason.Controls.Add(this.txtContentReason);
            this.grpReason.Location = new System.Drawing.Point(12, 61);
            this.grpReason.Name = StringTable.ReadString(11013);
            this.grpReason.Size = new System.Drawing.Size(539, 59);
            this.grpReason.TabIndex = 7;
            this.grpReason.TabStop = false;
            this.grpReason.Text = StringTable.ReadString(17910);
            // 
            // txtContentReason
            // 
            this.txtContentReason.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtContentReason.Location = new System.Drawing.Point(11, 19);
            this.txtContentReason.Name = StringTable.ReadString(17947);
            this.txtContentReason.Size = new System.Drawing.Size(516, 26);
            this.txtContentReason.TabIndex = 0;
            this.txtContentReason.Text = StringTable.ReadString(17970);
            this.txtContentReason.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtContentReason.TextChanged += new System.EventHandler(this.lblSignDateValue_Paint);
            // 
            // grpOutputFile
            // 
            this.grpOutputFile.Controls.Add(this.cmdOutDir);
            this.grpOutputFile.Controls.Add(this.txtOutputFilePath);
            this.grpOutputFile.Location = new System.Drawing.Point(12, 311);
            this.grpOutputFile.Name = StringTable.ReadString(11149);
            this.grpOutputFile.Size = new System.Drawing.Size(539, 71);
            this.grpOutputFile.TabIndex = 8;
            this.grpOutputFile.TabStop = false;
            this.grpOutputFile.Text = StringTable.ReadString(17112);
            // 
            // cmdOutDir
            // 
            this.cmdOutDir.Location = new System.Drawing.Point(458, 30);
            this.cmdOutDir.Name = StringTable.ReadString(17175);
            this.cmdOutDir.Size = new System.Drawing.Size(69, 23);
            this.cmdOutDir.TabIndex = 1;
            this.cmdOutDir.Text = StringTable.ReadString(17196);
            this.cmdOutDir.UseVisualStyleBackColor = true;
            this.cmdOutDir.Click += new System.EventHandler(this.txtOutDir_Click);
            // 
            // txtOutputFilePath
            // 
            this.txtOutputFilePath.Location = new System.Drawing.Point(11, 32);
            this.txtOutputFilePath.Name = StringTable.ReadString(17211);
            this.txtOutputFilePath.Size = new System.Drawing.Size(440, 20);
            this.txtOutputFilePath.TabIndex = 0;
            // 
            // lblInfoCertStatus
            // 
            this.lblInfoCertStatus.AutoSize = true;
            this.lblInfoCertStatus.Location = new System.Drawing.Point(8, 48);
            this.lblInfoCertStatus.Name = StringTable.ReadString(14098);
            this.lblInfoCertStatus.Size = new System.Drawing.Size(0, 13);
            this.lblInfoCertStatus.TabIndex = 3;
            // 
            // PdfSignForm3
            // 
            this.AcceptButton = this.cmdSignDoc;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.cmdOut;
            this.ClientSize = new System.Drawing.Size(570, 508);
            this.Controls.Add(this.grpOutputFile);
            this.Controls.Add(this.grpReason);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.grpSignPreview);
            this.Controls.Add(this.cmdOut);
            this.Controls.Add(this.cmdConfigCer);
            this.Controls.Add(this.cmdSignDoc);
            this.Controls.Add(this.grpCertificate);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ReadString(2839))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 460);
            this.Name = StringTable.ReadString(18007);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ReadString(17255);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CertForm_Closing);
            this.Shown += new System.EventHandler(this.CertForm_Shown);
            this.grpCertificate.ResumeLayout(false);
            this.grpCertificate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcSigningCertStatus)).EndInit();
            this.grpSignPreview.ResumeLayout(false);
            this.pnlSignPreview.ResumeLayout(false);
            this.pnlSignature.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.grpReason.ResumeLayout(false);
            this.grpReason.PerformLayout();
            this.grpOutputFile.ResumeLayout(false);
            this.grpOutputFile.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Designer

    }
}
