/*
 * Lets the user pick a signing certificate from the current user's personal store, verifies it on
 * a background worker, and signs a PDF into a temporary file on a second worker. Showing the form
 * loads the certificates and selects the first one, which starts verification. The verification
 * result sets isCertValid and enables the sign button. The sign button reads the description text,
 * checks that neither worker is busy and that the certificate passed, then runs the signing
 * worker. On success the form closes with DialogResult.OK and the caller reads TempOutputPath; on
 * failure ErrorMessage holds the formatted error and the temporary file is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using VELTARACrypto;
using VELTARA.Config;
using iText.Signatures;
using iText.Kernel.Colors;

namespace PdfSigning
{
       internal class CertificateSignForm : Form
       {
              #region Private field

              /// <summary>
              /// Runs certificate verification. Its handlers are attached in
              /// runBackGroundCertVerify and detached when the run completes, so each run has
              /// exactly one set of subscriptions.
              /// </summary>
              private BackgroundWorker backgroundWorkerInit = new BackgroundWorker();
              /// <summary>
              /// Runs the signing step. Its handlers are attached and detached per run in the same
              /// way as the verification worker.
              /// </summary>
              private BackgroundWorker backgroundWork = new BackgroundWorker();
              /// <summary>
              /// Supplies the online-check, OCSP, CRL, PSS and timestamp settings. It is replaced
              /// by a new instance after the configuration dialog closes.
              /// </summary>
              private CryptoConfig cryptoConfig;

              /// <summary>
              /// These defaults are overwritten by the constructor arguments; they are passed
              /// unchanged to PdfSigner.Sign as page, position and size.
              /// </summary>
              private int signPage = 1;
              private int signatureWidth = 150;
              private int signatureHeight = 50;

              /// <summary>
              /// Gate for signing. It is set to true only when verification reports success, and
              /// set to false when verification reports an exception.
              /// </summary>
              private bool isCertValid = false;

              /// <summary>
              /// The certificate currently selected in the combo box. It is written on the UI
              /// thread by the combo handlers and read by both workers.
              /// </summary>
              private CertInfo certInfo = null;
              /// <summary>
              /// Each path in this list is deleted when the form closes.
              /// </summary>
              private List<string> listTempFile;

              private int positionX;
              private int positionY = 0;
              private int signatureOption = 0;

              private string inputPath;
              private string tempOutputPath;
              private string errorMessage;
              private string signReason;

              #endregion Private field

              #region Public property

              public string InputPath
              {
                     get
                     {
                            return inputPath;
                     }
                     set
                     {
                            inputPath = value;
                     }
              }

              public string TempOutputPath
              {
                     get
                     {
                            return tempOutputPath;
                     }

                     set
                     {
                            tempOutputPath = value;
                     }
              }

              public string ErrorMessage
              {
                     get
                     {
                            return errorMessage;
                     }

                     set
                     {
                            errorMessage = value;
                     }
              }

              public string SignReason
              {
                     get
                     {
                            return signReason;
                     }
              }

              #endregion Public property

              #region Constructor

              /// <summary>
              /// Stores the signing layout for later use by SignPdfLocal. InitializeComponent must
              /// run first because it creates toolTip1 and the other controls used below.
              /// signatureOption is only stored here.
              /// </summary>
              public CertificateSignForm(string inputPath, int signPage = 1, int positionX = 0, int positionY = 0, int signatureWidth = 150, int signatureHeight = 50, int signatureOption = 0)
              {
                     SetStyle(ControlStyles.SupportsTransparentBackColor, true);

                     InitializeComponent();

                     // BackgroundWorker
                     backgroundWorkerInit.WorkerReportsProgress = true;
                     // Verification checks CancellationPending once, before it starts, so this
                     // flag only matters if cancellation is requested before DoWork begins.
                     backgroundWorkerInit.WorkerSupportsCancellation = true;

                     backgroundWork.WorkerReportsProgress = true;
                     backgroundWork.WorkerSupportsCancellation = true;

                     this.inputPath = inputPath;
                     toolTip1.SetToolTip(pbStatus, StringTable.ReadString(14201));
                     toolTip1.ToolTipIcon = ToolTipIcon.Warning;

                     listTempFile = new List<string>();
                     cryptoConfig = new CryptoConfig();

                     this.signPage = signPage;
                     this.positionX = positionX;
                     this.positionY = positionY;
                     this.signatureWidth = signatureWidth;
                     this.signatureHeight = signatureHeight;
                     this.signatureOption = signatureOption;

                     // Set after InitializeComponent, so it replaces the title the designer code
                     // assigned.
                     this.Text = SignHelper.AppTitle;
              }

              #endregion Constructor

              #region Event Handle Check Cert

              /// <summary>
              /// Runs on the worker thread and must not touch controls. Each outcome is sent
              /// through ReportProgress at 100 percent, and ProgressChanged_backgroundCertVerify
              /// interprets the payload: null, a string, or an Exception.
              /// </summary>
              private void bw_backgroundCertVerify(object sender, DoWorkEventArgs e)
              {
                     if (backgroundWorkerInit.CancellationPending)
                     {
                            e.Cancel = true;
                            backgroundWorkerInit.ReportProgress(0, StringTable.ReadString(11495));
                            return;
                     }
                     try
                     {
                            // certInfo becomes null when the combo text is cleared. This turns
                            // that case into a reported failure instead of a null dereference
                            // below.
                            if (certInfo == null)
                                   throw new Exception(StringTable.ReadString(11560));

                            // The .NET certificate's raw DER bytes are re-parsed into a
                            // BouncyCastle certificate for CertChecker, which checks it at the
                            // current time under the online, OCSP and CRL settings from
                            // cryptoConfig.
                            int status = new CertChecker(new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certInfo.X509.RawData), DateTime.Now, true, true)
                            {
                                   OnlineCheckingAllowed = cryptoConfig.AllowedOnlineCheckingCert,
                                   OCSPCheckingAllowed = cryptoConfig.AllowedOCSPForCheckingSigningCert,
                                   CrlURLs = cryptoConfig.AdditionalCrls
                            }.Verify();
                            // Each listed status except Ok is thrown as an exception with its own
                            // message. The catch block below then reports it, and the UI marks the
                            // certificate invalid.
                            switch ((CertChecker.Status)status)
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
                                          // Reports a string payload, which the progress handler
                                          // treats as success and shows as the status text.
                                          backgroundWorkerInit.ReportProgress(100, StringTable.ReadString(12334));
                                          break;
                                   default:
                                          // Reports a null payload. Only this path reaches the
                                          // success branch that also checks for an upcoming
                                          // expiry.
                                          backgroundWorkerInit.ReportProgress(100);
                                          break;
                            }
                     }
                     catch (Exception ex)
                     {
                            // Any failure, including the status exceptions above, reaches the UI
                            // as an Exception payload, which sets isCertValid to false.
                            backgroundWorkerInit.ReportProgress(100, ex);
                     }
              }

              /// <summary>
              /// Runs on the UI thread and ignores any progress value other than 100. It clears the
              /// yellow expiry banner first, so a banner from an earlier certificate does not
              /// persist.
              /// </summary>
              private void ProgressChanged_backgroundCertVerify(object sender, ProgressChangedEventArgs e)
              {
                     if (e.ProgressPercentage == 100)
                     {
                            lblMsgToast.Text = "";
                            lblMsgToast.BackColor = System.Drawing.Color.White;
                            if (e.UserState == null)
                            {
                                   toolTip1.SetToolTip(pbStatus, StringTable.ReadString(12421));
                                   toolTip1.ToolTipIcon = ToolTipIcon.Info;
                                   btnCheckMany.Enabled = true;

                                   toolStripStatusLabel1.Text = StringTable.ReadString(12462);
                                   pbStatus.Image = Resources2.Ok16;
                                   btnCheckMany.Enabled = true;
                                   isCertValid = true;
                                   //check expired
                                   if ((certInfo.X509.NotAfter - System.DateTime.Now).TotalDays <= 60.0)
                                   {
                                          string text = StringTable.ReadString(12467);
                                          lblMsgToast.Text = string.Format(text, certInfo.X509.NotAfter.ToString(StringTable.ReadString(12590)));
                                          lblMsgToast.BackColor = System.Drawing.Color.Yellow;
                                   }
                            }
                            else
                            {
                                   if (e.UserState is string)
                                   {
                                          toolTip1.SetToolTip(pbStatus, (string)e.UserState);
                                          toolTip1.ToolTipIcon = ToolTipIcon.Info;
                                          btnCheckMany.Enabled = true;

                                          toolStripStatusLabel1.Text = (string)e.UserState;
                                          pbStatus.Image = Resources2.Ok16;
                                          btnCheckMany.Enabled = true;
                                          isCertValid = true;
                                   }
                                   else if (e.UserState is Exception)
                                   {
                                          Exception ex = e.UserState as Exception;
                                          toolTip1.SetToolTip(pbStatus, ex.Message);
                                          toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                                          btnCheckMany.Enabled = false;
                                          toolStripStatusLabel1.Text = StringTable.ReadString(12611) + ex.Message;
                                          pbStatus.Image = Resources2.alert2;
                                          isCertValid = false;
                                   }
                            }
                     }
              }

              /// <summary>
              /// Re-enables the combo box and removes this run's handlers so the next run can
              /// attach them again.
              /// </summary>
              private void RunWorkerCompleted_backgroundCertVerify(object sender, RunWorkerCompletedEventArgs e)
              {
                     // Enable button
                     cbCertificate.Enabled = true;

                     backgroundWorkerInit.DoWork -= bw_backgroundCertVerify;
                     backgroundWorkerInit.ProgressChanged -= ProgressChanged_backgroundCertVerify;
                     backgroundWorkerInit.RunWorkerCompleted -= RunWorkerCompleted_backgroundCertVerify;

                     // With exactly one candidate certificate, signing is attempted at once. The
                     // click handler still runs its own checks, so an empty description or a
                     // failed verification only produces a status message.
                     if (cbCertificate.Items.Count == 1)
                     {
                            btnCheckMany_Click(null, null);
                     }
              }

              /// <summary>
              /// If verification is already running, a new request is dropped, not queued.
              /// </summary>
              private void runBackGroundCertVerify()
              {
                     if (backgroundWorkerInit.IsBusy)
                            return;

                     System.Windows.Forms.Application.DoEvents();

                     // Handlers must be attached before RunWorkerAsync, or the first progress and
                     // completion events would be missed.
                     backgroundWorkerInit.DoWork += bw_backgroundCertVerify;
                     backgroundWorkerInit.ProgressChanged += ProgressChanged_backgroundCertVerify;
                     backgroundWorkerInit.RunWorkerCompleted += RunWorkerCompleted_backgroundCertVerify;
                     backgroundWorkerInit.RunWorkerAsync();

                     pbStatus.Image = Resources2.loading2;
                     // The sign button stays disabled until a successful verification result
                     // enables it. The combo is re-enabled on completion.
                     btnCheckMany.Enabled = false;
                     cbCertificate.Enabled = false;
              }

              #endregion Event Handle Check Cert

              /// <summary>
              /// Rebuilds the combo box from the CurrentUser personal store. Only certificates
              /// whose key usage includes NonRepudiation are listed, so the list can be empty.
              /// </summary>
              private void loadCertificateForComboBox()
              {
                     cbCertificate.Items.Clear();
                     X509Store certstore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                     certstore.Open(OpenFlags.OpenExistingOnly);

                     X509Certificate2Enumerator enumerator = certstore.Certificates.GetEnumerator();
                     while (enumerator.MoveNext())
                     {
                            X509Certificate2 cert = enumerator.Current;
                            try
                            {
                                   // A certificate that CertInfo cannot read is logged and
                                   // skipped, so one bad entry does not stop the rest from
                                   // loading.
                                   CertInfo certInfo = new CertInfo(cert);
                                   if ((certInfo.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                                   {
                                          int i = cbCertificate.Items.Add(certInfo);
                                   }
                            }
                            catch (Exception ex)
                            {
                                   SignHelper.LogError(ex, true);
                            }
                     }
                     certstore.Close();
              }

              /// <summary>
              /// A new selection replaces certInfo and starts verification. isCertValid keeps its
              /// previous value until that run reports.
              /// </summary>
              private void combo_SelectedIndexChanged(object sender, EventArgs e)
              {
                     if (cbCertificate.SelectedItem == null)
                            return;
                     certInfo = cbCertificate.SelectedItem as CertInfo;
                     pbStatus.Image = Resources2.loading2;

                     // Check cert
                     runBackGroundCertVerify();
              }

              /// <summary>
              /// The combo box uses DropDownList style, so its text is empty only when nothing is
              /// selected. In that case the selection is cleared and a warning is shown.
              /// </summary>
              private void combo_TextChanged(object sender, EventArgs e)
              {
                     if (string.IsNullOrEmpty(cbCertificate.Text))
                     {
                            certInfo = null;
                            pbStatus.Image = Resources2.alert2;
                            toolTip1.SetToolTip(pbStatus, StringTable.ReadString(12644));
                            toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                            toolStripStatusLabel1.Text = StringTable.ReadString(12644);
                     }
              }

              /// <summary>
              /// Loading happens on Shown, not in the constructor, so the form is visible while the
              /// store is read. Selecting index 0 raises SelectedIndexChanged, which starts
              /// verification.
              /// </summary>
              private void Form_Shown(object sender, EventArgs e)
              {
                     System.Windows.Forms.Application.DoEvents();
                     loadCertificateForComboBox();
                     if (cbCertificate.Items.Count > 0)
                     {
                            cbCertificate.SelectedIndex = 0;
                     }
              }

              #region Event Handler for backgroundworker upload

              /// <summary>
              /// Starts signing only if no signing run is in progress, and disables the sign button
              /// and combo box until RunWorkerCompleted_backgroundWork re-enables them.
              /// </summary>
              private void runBackGround()
              {
                     if (backgroundWork.IsBusy)
                            return;

                     System.Windows.Forms.Application.DoEvents();

                     backgroundWork.DoWork += bw_backgroundWork;
                     backgroundWork.ProgressChanged += ProgressChanged_backgroundWork;
                     backgroundWork.RunWorkerCompleted += RunWorkerCompleted_backgroundWork;
                     backgroundWork.RunWorkerAsync();

                     btnCheckMany.Enabled = false;
                     cbCertificate.Enabled = false;

                     toolStripStatusLabel1.Text = StringTable.ReadString(12699);
                     this.Cursor = Cursors.WaitCursor;
              }

              /// <summary>
              /// e.Result is null only when bw_backgroundWork finished without an exception. In
              /// that case setting DialogResult closes the modal form with OK. On failure the form
              /// stays open so the user can retry or cancel.
              /// </summary>
              private void RunWorkerCompleted_backgroundWork(object sender, RunWorkerCompletedEventArgs e)
              {
                     this.Cursor = Cursors.Default;

                     btnCheckMany.Enabled = true;
                     cbCertificate.Enabled = true;

                     backgroundWork.DoWork -= bw_backgroundWork;
                     backgroundWork.ProgressChanged -= ProgressChanged_backgroundWork;
                     backgroundWork.RunWorkerCompleted -= RunWorkerCompleted_backgroundWork;

                     if (e.Result == null)//result completed
                     {
                            DialogResult = DialogResult.OK;
                     }
              }

              /// <summary>
              /// Runs on the UI thread. An Exception payload records the formatted error in
              /// errorMessage, logs it, removes the partly written temporary file, and clears
              /// tempOutputPath, so a caller never receives a path to a failed output.
              /// </summary>
              private void ProgressChanged_backgroundWork(object sender, ProgressChangedEventArgs e)
              {
                     if (e.UserState is Exception)
                     {
                            Exception ex = e.UserState as Exception;
                            errorMessage = string.Format(StringTable.ReadString(12796), ex.Message);
                            toolStripStatusLabel1.Text = errorMessage;

                            SignHelper.LogError(ex, true);
                            if (File.Exists(tempOutputPath))
                                   File.Delete(tempOutputPath);

                            tempOutputPath = "";
                     }
                     else if (e.UserState != null)
                     {
                            // String payloads are progress text. The final success report carries
                            // no payload and falls through both branches.
                            toolStripStatusLabel1.Text = (string)e.UserState;
                            Application.DoEvents();
                     }
              }

              /// <summary>
              /// On success tempOutputPath names the signed file. On failure the exception goes
              /// both to e.Result, for the completion handler, and to ReportProgress, for cleanup
              /// and the message.
              /// </summary>
              private void bw_backgroundWork(object sender, DoWorkEventArgs e)
              {
                     try
                     {
                            backgroundWork.ReportProgress(10, StringTable.ReadString(12813));

                            // GetTempFileName creates an empty file and returns its path;
                            // SignPdfLocal writes the signed PDF there.
                            tempOutputPath = Path.GetTempFileName();
                            // Sign Local
                            SignPdfLocal(inputPath, tempOutputPath);
                            backgroundWork.ReportProgress(100);
                     }
                     catch (Exception ex)
                     {
                            e.Result = ex;
                            backgroundWork.ReportProgress(100, ex);
                     }
              }

              #endregion Event Handler for backgroundworker upload

              #region Logic Sign Pdf Local

              /// <summary>
              /// Configures the signer from the selected certificate and current settings, then
              /// signs in one call. Any failure is rethrown with a formatted message and the
              /// original as InnerException, which bw_backgroundWork reports.
              /// </summary>
              private void SignPdfLocal(string sourcePath, string destinationPath)
              {
                     try
                     {
                            VELTARACrypto.PdfSigner pdfSigner = new VELTARACrypto.PdfSigner(sourcePath, destinationPath, certInfo.X509);
                            pdfSigner.Reason = string.Format(StringTable.ReadString(12914), certInfo.ToString());
                            pdfSigner.Location = certInfo.Location;
                            pdfSigner.Contact = SignHelper.ProductFullName;

                            // In DESCRIPTION mode the visible stamp shows signReason, the user's
                            // trimmed description text, in 14-point blue.
                            pdfSigner.RenderingMode = PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                            pdfSigner.SignatureDescription = signReason;
                            pdfSigner.DescriptionFontSize = 14;
                            pdfSigner.TextColor = ColorConstants.BLUE;

                            pdfSigner.RSAPSSMode = cryptoConfig.IsPSS;

                            // A timestamp client is built only when the configuration enables it.
                            // Otherwise null is passed and the signature carries no timestamp. The
                            // 4096 is the estimated size of the timestamp token reserved in the
                            // signature, and the two nulls supply no user name or password.
                            TSAClientBouncyCastle tsaClient = null;
                            if (cryptoConfig.UsedTsa)
                            {
                                   tsaClient = new TSAClientBouncyCastle(cryptoConfig.TsaAddress, null, null, 4096, StringTable.ReadString(12967));
                            }

                            pdfSigner.Sign(signPage, positionX, positionY, signatureWidth, signatureHeight, tsaClient, null);
                     }
                     catch (Exception ex)
                     {
                            throw new Exception(string.Format(StringTable.ReadString(12980), ex.Message), ex);
                     }
              }

              #endregion Logic Sign Pdf Local

              #region Other Event Handle Function

              /// <summary>
              /// Also called with null arguments from the verification completion handler. The
              /// checks run in order and each stops at the first problem with a status message.
              /// signReason is captured before the busy checks, so it is updated even when signing
              /// does not start.
              /// </summary>
              private void btnCheckMany_Click(object sender, EventArgs e)
              {
                     Application.DoEvents();
                     errorMessage = "";

                     if (string.IsNullOrEmpty(txtDescription.Text.Trim()))
                     {
                            toolStripStatusLabel1.Text = StringTable.ReadString(13089);
                            return;
                     }

                     signReason = txtDescription.Text.Trim();

                     if (backgroundWorkerInit.IsBusy)
                     {
                            toolStripStatusLabel1.Text = StringTable.ReadString(13144);
                            return;
                     }
                     if (backgroundWork.IsBusy)
                     {
                            toolStripStatusLabel1.Text = StringTable.ReadString(13249);
                            return;
                     }

                     if (cbCertificate.Items.Count <= 0)
                     {
                            toolStripStatusLabel1.Text = StringTable.ReadString(13342);
                            return;
                     }

                     if (cbCertificate.SelectedItem == null)
                     {
                            toolStripStatusLabel1.Text = StringTable.ReadString(13411);
                            return;
                     }

                     // The button can be enabled while verification failed only through the direct
                     // call above, so this check is the last barrier before signing with an
                     // unverified certificate.
                     if (!isCertValid)
                     {
                            errorMessage = StringTable.ReadString(13516);
                            toolStripStatusLabel1.Text = StringTable.ReadString(13587);
                            return;
                     }

                     // Do sign
                     runBackGround();
              }

              /// <summary>
              /// Keeps an error already recorded by a failed signing run and sets a default message
              /// only when none exists, so the caller can always tell a cancelled dialog from a
              /// successful one.
              /// </summary>
              private void btnCancel_Click(object sender, EventArgs e)
              {
                     if (string.IsNullOrEmpty(errorMessage))
                            errorMessage = StringTable.ReadString(13660);

                     this.Close();
              }

              /// <summary>
              /// Any exception from File.Delete is swallowed, so cleanup can never block the form
              /// from closing. Because the try surrounds the whole loop, the first failing delete
              /// stops the remaining deletions.
              /// </summary>
              private void FormUpLoad_Closing(object sender, FormClosingEventArgs e)
              {
                     try
                     {
                            foreach (string file in listTempFile)
                                   File.Delete(file);
                     }
                     catch (Exception)
                     {
                     }
              }

              /// <summary>
              /// Each time the list opens, it is rebuilt from the certificate store, so
              /// certificates added while the form is open appear.
              /// </summary>
              private void cbCertificate_DropDown(object sender, EventArgs e)
              {
                     loadCertificateForComboBox();
              }

              /// <summary>
              /// Whatever the dialog returns, a new CryptoConfig replaces the old one, so later
              /// verification and signing runs use it. The current certificate is not verified
              /// again until the selection changes.
              /// </summary>
              private void btnConfigAllowCheck_Click(object sender, EventArgs e)
              {
                     ObsaNor.Crypto.FormConfig form = new ObsaNor.Crypto.FormConfig();
                     DialogResult dialog = form.ShowDialog(this);
                     cryptoConfig = new CryptoConfig();
              }

              #endregion Other Event Handle Function

              #region Designer

              protected override void Dispose(bool disposing)
              {
                     if (disposing && (components != null))
                     {
                            components.Dispose();
                     }
                     base.Dispose(disposing);
              }

              /// <summary>
              /// Creates and lays out the controls and attaches every UI event handler the form
              /// uses, including Shown and FormClosing. btnCancel is also the form's CancelButton
              /// with DialogResult.Cancel, so Escape triggers the same click handler.
              /// </summary>
              private void InitializeComponent()
              {
                     this.components = new System.ComponentModel.Container();
                     System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateSignForm));
                     this.groupBoxCertificate = new GroupBox();
                     this.pbStatus = new PictureBox();
                     this.cbCertificate = new ComboBox();
                     this.btnCheckMany = new Button();
                     this.btnCancel = new Button();
                     this.toolTip1 = new ToolTip(this.components);
                     this.btnConfig = new Button();
                     this.panelHeader = new Panel();
                     this.pictureBoxLogo = new PictureBox();
                     this.lblTitle = new Label();
                     this.groupBoxDescription = new GroupBox();
                     this.txtDescription = new TextBox();
                     this.statusStrip1 = new StatusStrip();
                     this.toolStripStatusLabel1 = new ToolStripStatusLabel();
                     this.lblMsgToast = new Label();
                     this.groupBoxCertificate.SuspendLayout();
                     ((ISupportInitialize)this.pbStatus).BeginInit();
                     this.panelHeader.SuspendLayout();
                     ((ISupportInitialize)this.pictureBoxLogo).BeginInit();
                     this.groupBoxDescription.SuspendLayout();
                     this.statusStrip1.SuspendLayout();
                     this.SuspendLayout();
                     // 
                     // groupBoxCertificate
                     // 
                     this.groupBoxCertificate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                     this.groupBoxCertificate.Controls.Add(this.lblMsgToast);
                     this.groupBoxCertificate.Controls.Add(this.pbStatus);
                     this.groupBoxCertificate.Controls.Add(this.cbCertificate);
                     this.groupBoxCertificate.Font = new Font(StringTable.ReadString(2213), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
                     this.groupBoxCertificate.Location = new Point(12, 212);
                     this.groupBoxCertificate.Name = StringTable.ReadString(2654);
                     this.groupBoxCertificate.Size = new Size(536, 65);
                     this.groupBoxCertificate.TabIndex = 0;
                     this.groupBoxCertificate.TabStop = false;
                     this.groupBoxCertificate.Text = StringTable.ReadString(13711);
                     // 
                     // pbStatus
                     // 
                     this.pbStatus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                     this.pbStatus.Image = Resources2.alert2;
                     this.pbStatus.Location = new Point(496, 19);
                     this.pbStatus.Name = StringTable.ReadString(13780);
                     this.pbStatus.Size = new Size(24, 24);
                     this.pbStatus.SizeMode = PictureBoxSizeMode.Zoom;
                     this.pbStatus.TabIndex = 2;
                     this.pbStatus.TabStop = false;
                     this.toolTip1.SetToolTip(this.pbStatus, StringTable.ReadString(13805));
                     // 
                     // cbCertificate
                     // 
                     this.cbCertificate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                     this.cbCertificate.BackColor = SystemColors.Control;
                     this.cbCertificate.DropDownStyle = ComboBoxStyle.DropDownList;
                     this.cbCertificate.FormattingEnabled = true;
                     this.cbCertificate.Location = new Point(17, 22);
                     this.cbCertificate.Name = StringTable.ReadString(13854);
                     this.cbCertificate.Size = new Size(464, 21);
                     this.cbCertificate.TabIndex = 0;
                     this.cbCertificate.DropDown += new EventHandler(this.cbCertificate_DropDown);
                     this.cbCertificate.SelectedIndexChanged += new EventHandler(this.combo_SelectedIndexChanged);
                     this.cbCertificate.TextChanged += new EventHandler(this.combo_TextChanged);
                     // 
                     // btnCheckMany
                     // 
                     this.btnCheckMany.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                     this.btnCheckMany.Font = new Font(StringTable.ReadString(2213), 9.75F, FontStyle.Bold, GraphicsUnit.Point, 163);
                     this.btnCheckMany.ImageAlign = ContentAlignment.MiddleLeft;
                     this.btnCheckMany.Location = new Point(214, 298);
                     this.btnCheckMany.Name = StringTable.ReadString(13883);
                     this.btnCheckMany.Size = new Size(129, 37);
                     this.btnCheckMany.TabIndex = 1;
                     this.btnCheckMany.Text = StringTable.ReadString(13898);
                     this.btnCheckMany.UseVisualStyleBackColor = true;
                     this.btnCheckMany.Click += new EventHandler(this.btnCheckMany_Click);
                     // 
                     // btnCancel
                     // 
                     this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                     this.btnCancel.DialogResult = DialogResult.Cancel;
                     this.btnCancel.Font = new Font(StringTable.ReadString(2213), 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
                     this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
                     this.btnCancel.Location = new Point(466, 303);
                     this.btnCancel.Name = StringTable.ReadString(13909);
                     this.btnCancel.Size = new Size(82, 27);
                     this.btnCancel.TabIndex = 1;
                     this.btnCancel.Text = StringTable.ReadString(7573);
                     this.btnCancel.UseVisualStyleBackColor = true;
                     this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
                     // 
                     // toolTip1
                     // 
                     this.toolTip1.ToolTipIcon = ToolTipIcon.Info;
                     // 
                     // btnConfig
                     // 
                     this.btnConfig.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                     this.btnConfig.Font = new Font(StringTable.ReadString(2213), 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
                     this.btnConfig.ImageAlign = ContentAlignment.MiddleLeft;
                     this.btnConfig.Location = new Point(12, 303);
                     this.btnConfig.Name = StringTable.ReadString(2717);
                     this.btnConfig.Size = new Size(75, 27);
                     this.btnConfig.TabIndex = 1;
                     this.btnConfig.Text = StringTable.ReadString(2736);
                     this.btnConfig.UseVisualStyleBackColor = true;
                     this.btnConfig.Click += new EventHandler(this.btnConfigAllowCheck_Click);
                     // 
                     // panelHeader
                     // 
                     this.panelHeader.BackColor = SystemColors.ButtonHighlight;
                     this.panelHeader.Controls.Add(this.pictureBoxLogo);
                     this.panelHeader.Controls.Add(this.lblTitle);
                     this.panelHeader.Dock = DockStyle.Top;
                     this.panelHeader.ForeColor = SystemColors.ControlLightLight;
                     this.panelHeader.Location = new Point(0, 0);
                     this.panelHeader.Name = StringTable.ReadString(13926);
                     this.panelHeader.Size = new Size(568, 55);
                     this.panelHeader.TabIndex = 5;
                     // 
                     // pictureBoxLogo
                     // 
                     this.pictureBoxLogo.Image = Resources2.Veltara;
                     this.pictureBoxLogo.Location = new Point(462, 2);
                     this.pictureBoxLogo.Name = StringTable.ReadString(1999);
                     this.pictureBoxLogo.Size = new Size(102, 52);
                     this.pictureBoxLogo.SizeMode = PictureBoxSizeMode.Zoom;
                     this.pictureBoxLogo.TabIndex = 3;
                     this.pictureBoxLogo.TabStop = false;
                     // 
                     // lblTitle
                     // 
                     this.lblTitle.AutoSize = true;
                     this.lblTitle.Font = new Font(StringTable.ReadString(2213), 12F, FontStyle.Bold, GraphicsUnit.Point, 163);
                     this.lblTitle.ForeColor = System.Drawing.Color.MidnightBlue;
                     this.lblTitle.Location = new Point(12, 16);
                     this.lblTitle.Name = StringTable.ReadString(10612);
                     this.lblTitle.Size = new Size(245, 20);
                     this.lblTitle.TabIndex = 0;
                     this.lblTitle.Text = StringTable.ReadString(13947);
                     // 
                     // groupBoxDescription
                     // 
                     this.groupBoxDescription.Controls.Add(this.txtDescription);
                     this.groupBoxDescription.Location = new Point(12, 64);
                     this.groupBoxDescription.Name = StringTable.ReadString(11013);
                     this.groupBoxDescription.Size = new Size(536, 142);
                     this.groupBoxDescription.TabIndex = 7;
                     this.groupBoxDescription.TabStop = false;
                     this.groupBoxDescription.Text = StringTable.ReadString(13994);
                     // 
                     // txtDescription
                     // 
                     this.txtDescription.Font = new Font(StringTable.ReadString(5704), 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
                     this.txtDescription.Location = new Point(17, 31);
                     this.txtDescription.Multiline = true;
                     this.txtDescription.Name = StringTable.ReadString(14041);
                     this.txtDescription.Size = new Size(503, 84);
                     this.txtDescription.TabIndex = 0;
                     this.txtDescription.TextAlign = HorizontalAlignment.Center;
                     // 
                     // statusStrip1
                     // 
                     this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
                     this.statusStrip1.Location = new Point(0, 350);
                     this.statusStrip1.Name = StringTable.ReadString(2022);
                     this.statusStrip1.Size = new Size(568, 22);
                     this.statusStrip1.TabIndex = 8;
                     this.statusStrip1.Text = StringTable.ReadString(2022);
                     // 
                     // toolStripStatusLabel1
                     // 
                     this.toolStripStatusLabel1.Name = StringTable.ReadString(14062);
                     this.toolStripStatusLabel1.Size = new Size(54, 17);
                     this.toolStripStatusLabel1.Text = StringTable.ReadString(14081);
                     // 
                     // lblMsgToast
                     // 
                     this.lblMsgToast.AutoSize = true;
                     this.lblMsgToast.Location = new Point(14, 48);
                     this.lblMsgToast.Name = StringTable.ReadString(14098);
                     this.lblMsgToast.Size = new Size(0, 13);
                     this.lblMsgToast.TabIndex = 3;
                     // 
                     // CertificateSignForm
                     // 
                     this.AutoScaleDimensions = new SizeF(6F, 13F);
                     this.AutoScaleMode = AutoScaleMode.Font;
                     this.BackColor = SystemColors.ButtonHighlight;
                     this.CancelButton = this.btnCancel;
                     this.ClientSize = new Size(568, 372);
                     this.Controls.Add(this.statusStrip1);
                     this.Controls.Add(this.groupBoxDescription);
                     this.Controls.Add(this.panelHeader);
                     this.Controls.Add(this.btnCancel);
                     this.Controls.Add(this.btnConfig);
                     this.Controls.Add(this.btnCheckMany);
                     this.Controls.Add(this.groupBoxCertificate);
                     this.FormBorderStyle = FormBorderStyle.FixedDialog;
                     this.Icon = (Icon)resources.GetObject(StringTable.ReadString(2839));
                     this.MaximizeBox = false;
                     this.MinimizeBox = false;
                     this.MinimumSize = new Size(386, 300);
                     this.Name = StringTable.ReadString(14117);
                     this.ShowInTaskbar = false;
                     this.StartPosition = FormStartPosition.CenterScreen;
                     this.Text = StringTable.ReadString(14146);
                     this.FormClosing += new FormClosingEventHandler(this.FormUpLoad_Closing);
                     this.Shown += new EventHandler(this.Form_Shown);
                     this.groupBoxCertificate.ResumeLayout(false);
                     this.groupBoxCertificate.PerformLayout();
                     ((ISupportInitialize)this.pbStatus).EndInit();
                     this.panelHeader.ResumeLayout(false);
                     this.panelHeader.PerformLayout();
                     ((ISupportInitialize)this.pictureBoxLogo).EndInit();
                     this.groupBoxDescription.ResumeLayout(false);
                     this.groupBoxDescription.PerformLayout();
                     this.statusStrip1.ResumeLayout(false);
                     this.statusStrip1.PerformLayout();
                     this.ResumeLayout(false);
                     this.PerformLayout();
              }

              /// <summary>
              /// Controls created in InitializeComponent; toolTip1 is owned by components, which
              /// Dispose releases.
              /// </summary>
              private IContainer components;
              private GroupBox groupBoxCertificate;
              private ComboBox cbCertificate;
              private Button btnCheckMany;
              private Button btnCancel;
              private PictureBox pbStatus;
              private ToolTip toolTip1;
              private Button btnConfig;
              private Panel panelHeader;
              private Label lblTitle;
              private GroupBox groupBoxDescription;
              private StatusStrip statusStrip1;
              private ToolStripStatusLabel toolStripStatusLabel1;
              private PictureBox pictureBoxLogo;
              private TextBox txtDescription;
              private Label lblMsgToast;

              #endregion Designer
       }
}
