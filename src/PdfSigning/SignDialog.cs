/*
 * Shows a modal dialog for signing one PDF: it lists signing certificates from the current user's
 * store, checks the selected one on a background worker, previews the signature appearance for the
 * chosen profile and then signs on a second worker. The shown handler fills the profile list first
 * and then the certificates. Selecting a certificate both starts verification and redraws the
 * preview. Verification reports its outcome only through progress, and that report sets hasCert,
 * which btnSign_Click requires before signing. Signing writes to a new temporary file whose path
 * the caller reads back through TempPath, together with StatusMessage and the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

using iText.Signatures;
using Org.BouncyCastle.X509;

using VELTARA.Config;
using VELTARACrypto;

using ObsaNor.Crypto;

namespace PdfSigning
{
    internal partial class SignDialog : Form
    {
        //Properties
        private CryptoConfig cfg;
        /// <summary>
        /// Runs certificate checking off the UI thread. Its handlers are attached in VerifyCert and
        /// detached when the run completes, so each run has exactly one set.
        /// </summary>
        private BackgroundWorker wkrVerify = new BackgroundWorker();
        /// <summary>
        /// Runs the signing step off the UI thread. Handlers are attached in DoSign and detached in
        /// SignWorker_RunWorkerCompleted, the same pattern as wkrVerify.
        /// </summary>
        private BackgroundWorker wkrSign = new BackgroundWorker();

        /// <summary>
        /// Set only by myVerify_ProgressChanged: true after a successful check, false after a
        /// failed one. btnSign_Click refuses to sign while it is false.
        /// </summary>
        private bool hasCert = false;
        /// <summary>
        /// The certificate currently picked in cboCert. It is null until a selection is made and is
        /// reset to null when the combo text becomes empty.
        /// </summary>
        private CertInfo cert = null;
        private List<string> lItemDel;
        /// <summary>
        /// One-based page number passed straight to the signer. It defaults to 1 when the caller
        /// gives no page.
        /// </summary>
        private int sigPage = 1;
        /// <summary>
        /// Left anchor coordinate from the caller. Sign shifts it left by 16 before placing the
        /// signature box.
        /// </summary>
        private int lLx;
        /// <summary>
        /// Anchor coordinate from the caller. Sign shifts it down by 8 to get the box's y.
        /// </summary>
        private int lRy;
        private int pnW;

        /// <summary>
        /// Reference date supplied by the caller. btnSign_Click derives the signature text from its
        /// day, month or year, and SignDate returns it unchanged.
        /// </summary>
        private DateTime dateF;
        private string fileIn;
        /// <summary>
        /// Path of the signed output. It is created in SignWorker_DoWork and emptied again if
        /// signing reports an exception, so after a failed run the caller sees an empty TempPath.
        /// </summary>
        private string tmpFileOut;

        /// <summary>
        /// Message for the caller. It is cleared at the start of btnSign_Click, set on a failed or
        /// refused sign, and given a default text on cancel if still empty.
        /// </summary>
        private string errMsg;

        /// <summary>
        /// Profile captured from cboMode by btnSign_Click. Sign reads its FontSize, so it must be
        /// set before the sign worker starts.
        /// </summary>
        private SignatureProfile sp;

        /// <summary>
        /// File to sign. It is read on the worker thread when signing starts.
        /// </summary>
        public string PdfPath
        {
            get { return fileIn; }
            set { fileIn = value; }
        }

        /// <summary>
        /// Output file written by the signer. The caller should read it only after the dialog
        /// returns OK.
        /// </summary>
        public string TempPath
        {
            get { return tmpFileOut; }
            set { tmpFileOut = value; }
        }

        public string StatusMessage
        {
            get { return errMsg; }
            set { errMsg = value; }
        }

        /// <summary>
        /// Read-only; the value is fixed by the constructor.
        /// </summary>
        public DateTime SignDate
        {
            get { return dateF; }
        }

        /// <summary>
        /// Khởi tạo 
        /// </summary>
        /// <param name="fileIn">Tên file cần ký</param>
        /// <param name="dt">Thời điểm ký</param>
        /// <param name="pn">Số trang sẽ ký</param>
        /// <param name="lx">Điểm neo trái</param>
        /// <param name="ry">Điểm neo phải</param>
        /// <param name="pageW">Chiều rộng trang</param>
        public SignDialog(string fileIn, DateTime dt, int pn = 1, int lx = 0, int ry = 0, int pageW = 0)
        {
            // Allows transparent back colors on this form's controls; it is set before the
            // designer controls are created.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            wkrVerify.WorkerReportsProgress = true;
            wkrVerify.WorkerSupportsCancellation = true;

            wkrSign.WorkerReportsProgress = true;
            wkrSign.WorkerSupportsCancellation = true;

            this.fileIn = fileIn;

            // Until a certificate is checked, the status icon carries a warning tooltip, replacing
            // the one set in the designer.
            toolTip1.SetToolTip(pctBoxStatus, StringTable.ReadString(14201));
            toolTip1.ToolTipIcon = ToolTipIcon.Warning;

            lItemDel = new List<string>();

            // Loads configuration once here. btnConfig_Click builds a new instance after the
            // settings form closes.
            cfg = new CryptoConfig();

            sigPage = pn;
            lLx = lx;
            lRy = ry;
            pnW = pageW;
            dateF = dt;

            this.Text = SignHelper.AppTitle;
        }

        /// <summary>
        /// Builds a checker for the selected certificate at the current time and turns every non-Ok
        /// status into an exception. The exception is reported as progress 100 rather than thrown,
        /// so the worker itself always completes without an error and the UI learns the outcome
        /// only from the progress payload.
        /// </summary>
        private void myVerify_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cancellation is checked only once, before any work starts; a cancel request later in
            // the run has no effect.
            if (wkrVerify.CancellationPending == true)
            {
                e.Cancel = true;
                wkrVerify.ReportProgress(0, StringTable.ReadString(11495));
                return;
            }

            try
            {
                // Guards against a run started with no selection. The resulting exception follows
                // the same failure path as a bad status.
                if (null == cert)
                {
                    throw new Exception(StringTable.ReadString(11560));
                }

                // Re-parses the certificate's raw DER bytes into a BouncyCastle certificate, which
                // the checker takes. Online, OCSP and extra CRL settings come from the current
                // configuration.
                CertChecker certChecker = new CertChecker(new X509CertificateParser().ReadCertificate(cert.X509.RawData),
                        DateTime.Now,
                        true,
                        true)
                {
                    OnlineCheckingAllowed = cfg.AllowedOnlineCheckingCert,
                    OCSPCheckingAllowed = cfg.AllowedOCSPForCheckingSigningCert,
                    CrlURLs = cfg.AdditionalCrls
                };


                int result = certChecker.Verify();
                switch ((CertChecker.Status)result)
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
                    // Only Ok passes. It sends a string payload, which the progress handler treats
                    // as success and shows as the status text.
                    case CertChecker.Status.Ok:
                        wkrVerify.ReportProgress(100, StringTable.ReadString(12334));
                        break;
                    default:
                        // An unlisted status reports no payload, which the progress handler also
                        // treats as success.
                        wkrVerify.ReportProgress(100);
                        break;
                }


            }
            catch (System.Exception ex)
            {
                wkrVerify.ReportProgress(100, ex);
            }
        }

        /// <summary>
        /// Interprets verification results on the UI thread, where only progress 100 matters. A
        /// null or string payload enables signing and sets hasCert, while an Exception payload
        /// disables the sign button and shows the message.
        /// </summary>
        private void myVerify_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                // Clears any earlier expiry warning before the new result is shown.
                lbMsgCert.Text = null;
                lbMsgCert.BackColor = Color.White;
                if (e.UserState == null)
                {
                    //Valid
                    toolTip1.SetToolTip(pctBoxStatus, StringTable.ReadString(12421));
                    toolTip1.ToolTipIcon = ToolTipIcon.Info;
                    btnSign.Enabled = true;
                    txtNote.Text = StringTable.ReadString(12462);
                    pctBoxStatus.Image = Resources2.Ok16;
                    btnSign.Enabled = true;
                    hasCert = true;
                    // Warns when the certificate expires within 60 days. For example, a NotAfter
                    // 45 days away gives 45 ≤ 60, so a yellow notice with the expiry date appears;
                    // at 90 days nothing is shown.
                    if ((cert.X509.NotAfter - DateTime.Now).TotalDays <= 60)
                    {
                        lbMsgCert.Text = String.Format(StringTable.ReadString(12467), cert.X509.NotAfter.ToString(StringTable.ReadString(12590)));
                        lbMsgCert.BackColor = Color.Yellow;
                    }
                    return;
                }
                else if (e.UserState is String)
                {
                    //Valid
                    toolTip1.SetToolTip(pctBoxStatus, (String)e.UserState);
                    toolTip1.ToolTipIcon = ToolTipIcon.Info;
                    btnSign.Enabled = true;
                    txtNote.Text = (string)e.UserState;
                    pctBoxStatus.Image = Resources2.Ok16;
                    btnSign.Enabled = true;
                    hasCert = true;
                    return;
                }
                else if (e.UserState is Exception)
                {
                    Exception ex = e.UserState as Exception;
                    toolTip1.SetToolTip(pctBoxStatus, ex.Message);
                    toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                    btnSign.Enabled = false;
                    txtNote.Text = StringTable.ReadString(12611) + ex.Message;
                    pctBoxStatus.Image = Resources2.alert2;
                    hasCert = false;
                }
            }
        }

        /// <summary>
        /// Re-enables certificate choice and unhooks this run's handlers so the next VerifyCert can
        /// attach them again.
        /// </summary>
        private void myVerify_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            cboCert.Enabled = true;
            //re-checking cer completed: remove handlers
            wkrVerify.DoWork -= new DoWorkEventHandler(myVerify_DoWork);
            wkrVerify.ProgressChanged -= new ProgressChangedEventHandler(myVerify_ProgressChanged);
            wkrVerify.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(myVerify_RunWorkerCompleted);

            // With exactly one certificate and one profile there is nothing to choose, so signing
            // starts automatically. It goes through the normal btnSign_Click checks, including
            // hasCert.
            if (cboCert.Items.Count == 1)
            {
                if (cboMode.Items.Count == 1)
                {
                    btnSign_Click(null, null);
                }

            }
        }

        /// <summary>
        /// Starts a check of the current certificate unless one is already running. In that case
        /// the call is ignored and the newer selection is not checked.
        /// </summary>
        private void VerifyCert()
        {
            if (wkrVerify.IsBusy)
            {
                return;
            }

            // Lets pending UI messages run before the worker starts.
            Application.DoEvents();

            wkrVerify.DoWork += new DoWorkEventHandler(myVerify_DoWork);
            wkrVerify.ProgressChanged += new ProgressChangedEventHandler(myVerify_ProgressChanged);
            wkrVerify.RunWorkerCompleted += new RunWorkerCompletedEventHandler(myVerify_RunWorkerCompleted);
            wkrVerify.RunWorkerAsync();

            pctBoxStatus.Image = Resources2.loading2;

            // The sign button stays disabled until the progress handler reports a result. The
            // certificate combo stays disabled until completion, so the selection cannot change
            // mid-check.
            btnSign.Enabled = false;
            cboCert.Enabled = false;

        }

        /// <summary>
        /// Rebuilds cboCert from the current user's personal store. Only certificates whose key
        /// usage includes NonRepudiation are listed.
        /// </summary>
        private void LoadCerts()
        {
            cboCert.Items.Clear();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly means the store is not created if it is absent.
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 cert = enumerator.Current;
                try
                {
                    CertInfo info = new CertInfo(cert);
                    if ((info.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                    {

                        cboCert.Items.Add(info);
                    }
                }
                catch (System.Exception ex)
                {
                    SignHelper.LogError(ex, true);

                }
            }
            store.Close();
        }

        /// <summary>
        /// Rebuilds cboMode from the configured profiles, keeping only one profile type.
        /// ShowPreview has a dedicated branch for that type.
        /// </summary>
        private void LoadModeInfos()
        {
            cboMode.Items.Clear();

            foreach (var spitem in cfg.PdfSignerProfiles)
            {
                if (spitem.ProfileType == SignatureProfile.PROFILE_TYPE_NGAY_CV_DI)
                {
                    cboMode.Items.Add(spitem);
                }
            }
        }

        /// <summary>
        /// Lays out the preview panel for the profile's layout mode and fills the label text and
        /// image. With no certificate, placeholder organisation and email strings are used so the
        /// preview still shows.
        /// </summary>
        private void ShowPreview(CertInfo cert, SignatureProfile si)
        {
            if (si.Mode == LayoutMode.OnlyText)
            {
                label1.Visible = true;
                label1.Dock = DockStyle.Fill;

                pctBox.Visible = false;
            }
            else if (si.Mode == LayoutMode.OnlyImage)
            {
                label1.Visible = false;

                pctBox.Visible = true;
                pctBox.Dock = DockStyle.Fill;
            }
            else if (si.Mode == LayoutMode.LeftImage)
            {
                // Restores the positions and sizes the designer gives label1 and pctBox, undoing
                // any Fill docking left by an earlier mode.
                label1.Visible = true;
                label1.Dock = DockStyle.None;
                label1.Location = new Point(120, 3);
                label1.Size = new Size(130, 98);


                pctBox.Visible = true;
                pctBox.Dock = DockStyle.None;
                pctBox.Location = new Point(1, 2);
                pctBox.Size = new Size(118, 100);

            }

            if (si.Mode != LayoutMode.OnlyImage)
            {
                // Font sizes below are in pixels, not points, because of GraphicsUnit.Pixel.
                float psize = 5;

                string email;
                string org;
                if (cert == null)
                {
                    email = StringTable.ReadString(5882);
                    org = StringTable.ReadString(5986);
                }
                else
                {
                    email = cert.Email;
                    org = cert.O;
                }
                StringBuilder sb = new StringBuilder();

                switch (si.ProfileType)
                {
                    case SignatureProfile.PROFILE_TYPE_SO_CV_DI:
                        sb.Append(StringTable.ReadString(19244));
                        psize = 14;
                        label1.Font = new Font(StringTable.ReadString(5704), psize, FontStyle.Regular, GraphicsUnit.Pixel);
                        break;
                    case SignatureProfile.PROFILE_TYPE_NGAY_CV_DI:
                        sb.Append(DateTime.Now.ToString(StringTable.ReadString(19267)));
                        psize = 14;
                        label1.Font = new Font(StringTable.ReadString(5704), psize, FontStyle.Italic, GraphicsUnit.Pixel);
                        break;
                    default:
                        // Each enabled field starts with a line break, so the text begins with an
                        // empty line. The email line is added only when the email is not empty.
                        // With ShowLabel each value gets a caption prefix; without it only the
                        // values are shown.
                        if (si.ShowLabel)
                        {
                            if (si.ShowOrg)
                            {
                                sb.Append(Environment.NewLine);
                                sb.Append(StringTable.ReadString(19288));
                                sb.Append(org);
                            }
                            if (si.ShowEmail)
                            {
                                if (!String.IsNullOrEmpty(email))
                                {
                                    sb.Append(Environment.NewLine);
                                    sb.Append(StringTable.ReadString(19307));
                                    sb.Append(email);
                                }
                            }
                            if (si.ShowDate)
                            {
                                sb.Append(Environment.NewLine);
                                sb.Append(StringTable.ReadString(6033));
                                sb.Append(DateTime.Now.ToString(StringTable.ReadString(19322), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
                            }
                        }
                        else
                        {
                            if (si.ShowOrg)
                            {
                                sb.Append(Environment.NewLine);
                                sb.Append(org);
                            }
                            if (si.ShowEmail)
                            {
                                if (!String.IsNullOrEmpty(email))
                                {
                                    sb.Append(Environment.NewLine);
                                    sb.Append(email);
                                }
                            }
                            if (si.ShowDate)
                            {
                                sb.Append(Environment.NewLine);
                                sb.Append(DateTime.Now.ToString(StringTable.ReadString(19376), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
                            }
                        }

                        // The generic layout uses 9 px text (8 + 1), top-left aligned.
                        psize = 8;
                        label1.Font = new Font(StringTable.ReadString(5704), psize + 1, FontStyle.Regular, GraphicsUnit.Pixel);
                        label1.TextAlign = ContentAlignment.TopLeft;
                        break;
                }
                label1.Text = sb.ToString();
            }

            if (si.Mode != LayoutMode.OnlyText)
            {
                // A profile image is decoded from Base64. If decoding fails, the built-in default
                // image is shown instead.
                if (!String.IsNullOrEmpty(si.Image))
                {
                    try
                    {
                        pctBox.Image.Dispose();
                        pctBox.Image = CryptoConfig.Base64ToBitmap(si.Image);
                    }
                    catch { pctBox.Image = Resources2.quoc_huy_vietnam; }
                }
                else
                {
                    try
                    {
                        pctBox.Image.Dispose();
                        pctBox.Image = Resources2.quoc_huy_vietnam;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// On a new selection this starts verification and refreshes the preview. If no profile is
        /// selected, ShowPreview throws on the null profile and the catch discards the error,
        /// leaving the preview unchanged.
        /// </summary>
        private void cboCert_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboCert.SelectedItem == null)
                return;

            cert = cboCert.SelectedItem as CertInfo;

            pctBoxStatus.Image = Resources2.loading2;

            VerifyCert();

            try
            {
                SignatureProfile si = cboMode.SelectedItem as SignatureProfile;

                ShowPreview(cert, si);
            }
            catch { }
        }

        private void cboCert_TextChanged(object sender, EventArgs e)
        {
            // An empty combo text clears the chosen certificate and shows a warning icon and
            // status text.
            if (String.IsNullOrEmpty(cboCert.Text))
            {
                cert = null;
                pctBoxStatus.Image = Resources2.alert2;
                toolTip1.SetToolTip(pctBoxStatus, StringTable.ReadString(12644));
                toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                txtNote.Text = StringTable.ReadString(12644);
            }
        }

        private void cboCert_DropDown(object sender, EventArgs e)
        {
            // Reloads the store each time the list opens, so certificates added while the dialog
            // is open appear.
            LoadCerts();
        }

        private void cboMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboMode.SelectedItem != null)
            {
                if (cboMode.SelectedItem is SignatureProfile)
                {
                    SignatureProfile si = cboMode.SelectedItem as SignatureProfile;
                    ShowPreview(cert, si);
                }
            }
        }

        /// <summary>
        /// Fills the profiles before the certificates because selecting a certificate previews
        /// using cboMode.SelectedItem. Each list selects its first entry when it has one, which
        /// fires the selection handlers.
        /// </summary>
        private void Sign_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            LoadModeInfos();

            if (cboMode.Items.Count > 0)
            {
                cboMode.SelectedIndex = 0;
            }

            Application.DoEvents();
            LoadCerts();

            if (cboCert.Items.Count > 0)
            {
                cboCert.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Starts signing with the given description unless a sign run is already active. The
        /// certificate, profile and sign controls are locked, and a wait cursor is shown until
        /// SignWorker_RunWorkerCompleted restores them.
        /// </summary>
        private void DoSign(string signDes) 
        {
            if (wkrSign.IsBusy)
            {
                return;
            }
            Application.DoEvents();

            wkrSign.DoWork += new DoWorkEventHandler(SignWorker_DoWork);
            wkrSign.ProgressChanged += new ProgressChangedEventHandler(SignWorker_ProgressChanged);
            wkrSign.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SignWorker_RunWorkerCompleted);

            wkrSign.RunWorkerAsync(signDes);
            btnSign.Enabled = false;
            cboCert.Enabled = false;
            cboMode.Enabled = false;
            txtNote.Text = StringTable.ReadString(12699);

            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Unlocks the controls and unhooks the handlers. The dialog closes with OK only when
        /// DoWork left no exception in Result; on failure it stays open with the error in txtNote.
        /// </summary>
        private void SignWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Cursor = Cursors.Default;
            btnSign.Enabled = true;
            cboCert.Enabled = true;
            cboMode.Enabled = true;

            wkrSign.DoWork -= new DoWorkEventHandler(SignWorker_DoWork);
            wkrSign.ProgressChanged -= new ProgressChangedEventHandler(SignWorker_ProgressChanged);
            wkrSign.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(SignWorker_RunWorkerCompleted);
            if (e.Result == null) //if not ex 
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// An Exception payload records errMsg, logs the error, deletes the partial output and
        /// empties tmpFileOut. A string payload just updates the status text. The null payload sent
        /// on success changes nothing.
        /// </summary>
        private void SignWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState is Exception)
            {
                Exception ex = e.UserState as Exception;

                errMsg = String.Format(StringTable.ReadString(12796), ex.Message);
                txtNote.Text = errMsg;

                SignHelper.LogError(ex, true);
                //delete error file
                if (File.Exists(tmpFileOut))
                    File.Delete(tmpFileOut);

                tmpFileOut = "";
            }
            else if (e.UserState != null)
            {
                txtNote.Text = (string)e.UserState;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Creates a fresh temporary file for the output and signs into it. On failure the
        /// exception is stored in Result for the completion handler and sent as progress for the
        /// UI.
        /// </summary>
        private void SignWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fIn = fileIn;
                tmpFileOut = Path.GetTempFileName();
                Sign(fIn, tmpFileOut, (string)e.Argument);
                wkrSign.ReportProgress(100);
            }
            catch (System.Exception ex)
            {
                e.Result = ex;
                wkrSign.ReportProgress(100, ex);
            }

        }

        /// <summary>
        /// Configures the signer from the selected certificate, configuration and profile, then
        /// signs one visible box on sigPage. Any failure is rethrown with a formatted message and
        /// the original as the inner exception.
        /// </summary>
        private void Sign(string fIn, string fOut, string signDes)
        {
            try
            {
                VELTARACrypto.PdfSigner signer = new VELTARACrypto.PdfSigner(fIn, fOut, cert.X509);
                // The configuration decides whether the signature is CAdES or plain CMS.
                if (cfg.UsedCAdES)
                    signer.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
                else
                    signer.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;

                signer.SignatureDescription = signDes;
                signer.RenderingMode = PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                signer.DescriptionFontSize = sp.FontSize;
                signer.DescriptionStyleItalic = true;
                signer.Reason = String.Format(StringTable.ReadString(12914), cert.ToString());
                signer.Location = cert.Location;
                signer.Contact = SignHelper.ProductFullName;

                // Offsets the caller's anchor. For example, lLx = 100 and lRy = 50 give a box
                // origin of (84, 42).
                int x = lLx - 16;
                int y = lRy - 8;
                signer.RSAPSSMode = cfg.IsPSS;

                ITSAClient tsaClient = null;
                // A timestamp client is built only when enabled, with no credentials and a
                // 4096-byte token size estimate. Otherwise null is passed and no timestamp is
                // requested.
                if (cfg.UsedTsa)
                {
                    tsaClient = new TSAClientBouncyCastle(cfg.TsaAddress,
                        null,
                        null,
                        4096,
                        StringTable.ReadString(12967));
                }
                // Measures the description at no less than 14: a profile FontSize of 10 is
                // measured as 14, while 18 stays 18. The box then adds 10 to the width and 5 to
                // the height as padding.
                int width = (int)PdfTextFinder.GetTextWidth(Math.Max(14f, sp.FontSize), signDes);
                int height = (int)PdfTextFinder.GetLineHeight(Math.Max(14f, sp.FontSize), signDes);
                signer.Sign(sigPage,
                    x,
                    y,
                    width + 10,
                    height + 5,
                    tsaClient,
                    null);
            }
            catch (System.Exception ex)
            {
                throw new Exception(String.Format(StringTable.ReadString(20269), ex.Message), ex);
            }
        }

        /// <summary>
        /// Checks preconditions in a fixed order, reporting the first failure in txtNote: no
        /// running check or sign, a profile chosen, a certificate chosen and verified, and a date
        /// option picked. It then signs with text derived from dateF. It is also called with null
        /// arguments from myVerify_RunWorkerCompleted.
        /// </summary>
        private void btnSign_Click(object sender, EventArgs e)
        {
            Application.DoEvents();

            errMsg = "";
            if (wkrVerify.IsBusy)
            {
                txtNote.Text = StringTable.ReadString(13144);
                return;
            }
            else if (wkrSign.IsBusy)
            {
                txtNote.Text = StringTable.ReadString(13249);
                return;
            }
            else if (cboMode.Items.Count <= 0)
            {
                txtNote.Text = StringTable.ReadString(18361);
                return;
            }
            else if (cboMode.SelectedItem == null)
            {
                txtNote.Text = StringTable.ReadString(20350);
                return;
            }
            else
            {
                // Captures the profile here so Sign can read it later on the worker thread.
                sp = cboMode.SelectedItem as SignatureProfile;
            }

            if (cboCert.Items.Count <= 0)
            {
                txtNote.Text = StringTable.ReadString(13342);
                return;
            }
            else if (cboCert.SelectedItem == null)
            {
                txtNote.Text = StringTable.ReadString(13411);
                return;
            }

            // Refuses to sign until verification succeeded, and also sets errMsg so the caller can
            // see why.
            if (!hasCert)
            {
                errMsg = StringTable.ReadString(13516);

                txtNote.Text = StringTable.ReadString(13587);
                return;
            }

            // The description is only one part of dateF, picked by the radio buttons. The year
            // uses its plain number, and the day and month use a configured format.
            string signDes = "";
            if (rdbNow.Checked)
            {
                signDes = dateF.Day.ToString(StringTable.ReadString(20512));
            }
            else if (rdbThisMonth.Checked)
            {
                signDes = dateF.Month.ToString(StringTable.ReadString(20512));
            }
            else if (rdbThisYear.Checked)
            {
                signDes = dateF.Year.ToString();
            }
            else
            {
                txtNote.Text = StringTable.ReadString(20517);
                return;
            }

            DoSign(signDes);
        }

        /// <summary>
        /// Makes sure a cancelled dialog leaves a non-empty StatusMessage. The Cancel dialog result
        /// itself comes from the button's designer setting.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(errMsg))
            {
                errMsg = StringTable.ReadString(13660);
            }
            Close();
        }

        /// <summary>
        /// Shows the settings form modally, then reloads configuration and the profile list so
        /// changes take effect in this dialog.
        /// </summary>
        private void btnConfig_Click(object sender, EventArgs e)
        {
            FormConfig frmConfig = new FormConfig();
            frmConfig.ShowDialog(this);
            frmConfig.Dispose();
            cfg = new CryptoConfig();
            LoadModeInfos();
        }

        /// <summary>
        /// Releases the preview image and deletes any files queued in lItemDel. Every error is
        /// swallowed so closing is never blocked.
        /// </summary>
        private void Sign_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                pctBox.Image.Dispose();
                foreach (string file in lItemDel)
                {
                    File.Delete(file);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
