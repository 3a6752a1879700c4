/*
 * Lets the user pick a personal certificate and a signature appearance profile, checks the
 * certificate on one background worker, then signs a PDF into a temporary file on a second worker.
 * When the form is shown, profiles and certificates are loaded and the first of each is selected.
 * Choosing a certificate starts the check, whose progress reports drive the status icon, tooltip,
 * expiry notice and the certValid flag that gates signing. Each worker's handlers are attached
 * just before it runs and detached in its completion handler. DialogResult becomes OK only when
 * signing ends without an exception, and TempPath and StatusMessage expose the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using System.IO;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto;
using VELTARACrypto;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;

namespace PdfSigning
{
    /// <summary>
    /// Modal dialog whose results are its DialogResult, TempPath and StatusMessage; all control
    /// updates happen on the UI thread through progress and completion handlers.
    /// </summary>
    class CertificateSigningForm : Form
    {

        #region Private Field


        /// <summary>
        /// Supplies checking options, the signature standard, PSS mode, timestamp settings and the
        /// profile list; ConfigButtonClick replaces it after the settings dialog closes.
        /// </summary>
        VELTARA.Config.CryptoConfig cryptoConfig;

        /// <summary>
        /// Runs CheckCertDoWork; its handlers are attached in StartCertCheck and removed in
        /// CheckCertCompleted, so each run has exactly one set attached.
        /// </summary>
        BackgroundWorker certCheckWorker = new BackgroundWorker();

        /// <summary>
        /// Set to true only when a check reports success and to false when it reports an exception;
        /// SignButtonClick refuses to sign while it is false.
        /// </summary>
        bool certValid;

        /// <summary>
        /// Runs SignDoWork; handlers are attached in StartSigning and removed in SignCompleted.
        /// </summary>
        BackgroundWorker signWorker = new BackgroundWorker();

        /// <summary>
        /// Follows the certificate combo selection and is read by both the check and SignPdf;
        /// CheckCertDoWork treats null as a failure.
        /// </summary>
        CertInfo selectedCert;

        /// <summary>
        /// Every path in this list is deleted when the form closes.
        /// </summary>
        List<string> tempFiles;

        /// <summary>
        /// One-based page number given to the signer; defaults to 1.
        /// </summary>
        int pageNumber = 1;

        /// <summary>
        /// Horizontal position requested by the caller; SignPdf subtracts 16 before placing the
        /// signature box.
        /// </summary>
        int positionX;

        /// <summary>
        /// Vertical position requested by the caller; SignPdf subtracts 8 before placing the
        /// signature box.
        /// </summary>
        int positionY;

        int signatureOption;

        /// <summary>
        /// Text drawn in the signature and measured to size its box; signing is refused while it is
        /// null or empty.
        /// </summary>
        string signatureText;

        string inputPath;

        /// <summary>
        /// Output file of the latest signing attempt; SignProgressChanged deletes the file and
        /// clears this path when that attempt fails.
        /// </summary>
        string tempPath;

        /// <summary>
        /// Cleared at each sign click, then filled with an error, a refusal reason or the close
        /// message so it can be read after the dialog ends.
        /// </summary>
        string statusMessage;

        /// <summary>
        /// Captured from the profile combo at each sign click; SignPdf reads its font size from
        /// here.
        /// </summary>
        ObsaNor.Crypto.SignatureProfile signatureProfile;

        
        #endregion


        /// <summary>
        /// Only stores the caller's values and sets up the workers; lists are filled later in
        /// FormShown, once the window is on screen.
        /// </summary>
        public CertificateSigningForm(string inputPath, string signatureText, int page = 1, int x = 0, int y = 0, int option = 0)
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            
            // Both workers report their outcome through ReportProgress, so progress reporting must
            // be enabled or those calls would throw.
            certCheckWorker.WorkerReportsProgress = true;
            certCheckWorker.WorkerSupportsCancellation = true;


            signWorker.WorkerReportsProgress = true;
            signWorker.WorkerSupportsCancellation = true;

            this.inputPath = inputPath;

            // The icon starts out with a warning tooltip that stays until a check reports success.
            toolTip.SetToolTip(certStatusPictureBox, StringTable.ReadString(14201));
            toolTip.ToolTipIcon = ToolTipIcon.Warning;


            tempFiles = new List<string>();

            // A fresh configuration object per form; the same one serves every check and signing
            // until the settings dialog replaces it.
            cryptoConfig = new VELTARA.Config.CryptoConfig();
            pageNumber = page;
            positionX = x;
            positionY = y;
            signatureOption = option;
            this.signatureText = signatureText;

            Text = SignHelper.AppTitle;
        }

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

        /// <summary>
        /// Path of the signed output, or empty after a failed attempt.
        /// </summary>
        public string TempPath
        {
            get
            {
                return tempPath;
            }
            set
            {
                tempPath = value;
            }
        }

        public string StatusMessage
        {
            get
            {
                return statusMessage;
            }
            set
            {
                statusMessage = value;
            }
        }


        public string SignatureText
        {
            get { return signatureText; }
        }













        #region "Check cert"







        /// <summary>
        /// Runs on the worker thread and touches no controls; every outcome reaches
        /// CheckCertProgressChanged as the state of a 100% report, with null or a string meaning
        /// success and an Exception meaning failure. A cancelled run reports at 0%, which the
        /// handler ignores.
        /// </summary>
        void CheckCertDoWork(object sender, DoWorkEventArgs e)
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
                    // A missing selection is turned into an exception so it is reported through
                    // the same failure path as a bad certificate.
                    throw new Exception(StringTable.ReadString(11560));
                }
                



                /**
                 * Process check
                 */
                CertChecker certChecker = new CertChecker(new X509CertificateParser().ReadCertificate(selectedCert.X509.RawData), DateTime.Now,
                    true, true)
                {
                    OnlineCheckingAllowed = cryptoConfig.AllowedOnlineCheckingCert,
                    OCSPCheckingAllowed = cryptoConfig.AllowedOCSPForCheckingSigningCert,
                    CrlURLs = cryptoConfig.AdditionalCrls
                };
                // The certificate is re-parsed from its raw bytes into a BouncyCastle certificate
                // for the checker. Every listed status except Ok becomes an exception, which the
                // catch below sends on as a failure.
                CertChecker.Status status = (CertChecker.Status)certChecker.Verify();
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
                        // Ok is reported with a message string, which the handler treats as
                        // success and shows as the status text.
                        certCheckWorker.ReportProgress(100, StringTable.ReadString(12334));
                        return;
                }

                // A status not listed above falls through to a 100% report with no state, which
                // the handler also treats as success.
                certCheckWorker.ReportProgress(100);
            }
            catch (Exception ex)
            {
                // Catches both the status exceptions thrown above and any error raised by parsing
                // or verification.
                certCheckWorker.ReportProgress(100, ex);
            }

        }

        /// <summary>
        /// Runs on the UI thread; only 100% reports are acted on, and the state type decides
        /// between success and failure.
        /// </summary>
        void CheckCertProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                // Clears the expiry notice so a warning from an earlier certificate does not
                // remain.
                expiryLabel.Text = "";
                expiryLabel.BackColor = Color.White;
                if (e.UserState == null)
                {

                    toolTip.SetToolTip(certStatusPictureBox, StringTable.ReadString(12421));
                    toolTip.ToolTipIcon = ToolTipIcon.Info;


                    signButton.Enabled = true;
                    statusLabel.Text = StringTable.ReadString(12462);
                    certStatusPictureBox.Image = Resources2.Ok16;
                    signButton.Enabled = true;
                    certValid = true;

                    // Warns when 60 days or fewer remain; for example, a NotAfter 45 days from now
                    // gives 45, which is at most 60, so a yellow notice shows the expiry date.
                    // Only the null-state success path makes this check.
                    if (((selectedCert.X509.NotAfter - DateTime.Now).TotalDays) <= 60)
                    {
                        expiryLabel.Text = string.Format(StringTable.ReadString(12467),
                               selectedCert.X509.NotAfter.ToString(StringTable.ReadString(12590)));
                        expiryLabel.BackColor = System.Drawing.Color.Yellow;
                    }

                    return;
                }


                // Success reported with text, used when the checker returns Ok; the text becomes
                // both the tooltip and the status.
                if (e.UserState is string)
                {
                    toolTip.SetToolTip(certStatusPictureBox, (string)e.UserState);
                    toolTip.ToolTipIcon = ToolTipIcon.Info;


                    signButton.Enabled = true;
                    statusLabel.Text = (string)e.UserState;
                    certStatusPictureBox.Image = Resources2.Ok16;
                    signButton.Enabled = true;
                    certValid = true;
                    return;
                }

                // Failure leaves signing disabled and shows the exception message next to the
                // alert icon.
                if (e.UserState is Exception)
                {
                    Exception error = e.UserState as Exception;
                    toolTip.SetToolTip(certStatusPictureBox, error.Message);
                    toolTip.ToolTipIcon = ToolTipIcon.Warning;


                    signButton.Enabled = false;
                    statusLabel.Text = StringTable.ReadString(12611) + error.Message;
                    certStatusPictureBox.Image = Resources2.alert2;


                    certValid = false;
                }
            }
        }

        /// <summary>
        /// Detaching here keeps the next StartCertCheck from adding a second copy of each handler.
        /// </summary>
        void CheckCertCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            certComboBox.Enabled = true;
            certCheckWorker.DoWork -= CheckCertDoWork;
            certCheckWorker.ProgressChanged -= CheckCertProgressChanged;
            certCheckWorker.RunWorkerCompleted -= CheckCertCompleted;


            // With exactly one certificate and one profile, signing starts without a click;
            // SignButtonClick still refuses when certValid is false.
            if (certComboBox.Items.Count == 1 && profileComboBox.Items.Count == 1)
            {
                SignButtonClick(null, null);
            }
        }

       

        /// <summary>
        /// Returns early while a check is running; the certificate combo stays disabled until
        /// CheckCertCompleted, so no new selection arrives meanwhile.
        /// </summary>
        void StartCertCheck()
        {
            if (certCheckWorker.IsBusy) return;
            // Pumps pending window messages before the worker starts.
            Application.DoEvents();
            certCheckWorker.DoWork += CheckCertDoWork;
            certCheckWorker.ProgressChanged += CheckCertProgressChanged;
            certCheckWorker.RunWorkerCompleted += CheckCertCompleted;
            certCheckWorker.RunWorkerAsync();
            certStatusPictureBox.Image = Resources2.loading2;
            // Signing stays disabled until a success report re-enables it.
            signButton.Enabled = false;
            certComboBox.Enabled = false;
        }
        #endregion


        #region "ComboSign"









        /// <summary>
        /// Rebuilds the list from the current user's personal store, keeping only certificates
        /// whose key usage includes non-repudiation; clearing first means repeated calls do not add
        /// duplicates. A certificate that makes CertInfo throw is logged and skipped, so one bad
        /// entry does not stop the rest.
        /// </summary>
        void LoadCertificates()
        {
            certComboBox.Items.Clear();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

            // OpenExistingOnly makes Open throw when the store does not exist, instead of creating
            // it.
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 certificate = enumerator.Current;
                try
                {
                    CertInfo certInfo = new CertInfo(certificate);
                    if ((certInfo.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                    {




                        int index = certComboBox.Items.Add(certInfo);
                    }
                }
                catch (Exception ec)
                {
                    SignHelper.LogError(ec, true);
                }
            }
            store.Close();

        }

        #region "Visual"
        /// <summary>
        /// Keeps only profiles of type 1, so every profile chosen from the combo takes the case 1
        /// branch of UpdatePreview.
        /// </summary>
        void LoadProfiles()
        {
            profileComboBox.Items.Clear();

            foreach (var profile in cryptoConfig.PdfSignerProfiles)
            {
                if (profile.ProfileType == 1)
                {
                    int index = profileComboBox.Items.Add(profile);
                }
            }
        }



        /// <summary>
        /// Mode 0 shows only text filling the panel, mode 1 only the image, and mode 2 puts a 118
        /// by 100 image at the left and a 130 by 98 text area to its right inside the 252 by 106
        /// preview panel.
        /// </summary>
        void UpdatePreview(CertInfo certInfo, ObsaNor.Crypto.SignatureProfile profile)
        {
            if (profile.Mode == 0)
            {
                signatureTextLabel.Visible = true;
                signatureTextLabel.Dock = DockStyle.Fill;
                signatureImagePictureBox.Visible = false;
            }
            else if (profile.Mode == 1)
            {
                signatureTextLabel.Visible = false;
                signatureImagePictureBox.Visible = true;
                signatureImagePictureBox.Dock = DockStyle.Fill;
            }
            else if (profile.Mode == 2)
            {
                signatureTextLabel.Visible = true;
                signatureTextLabel.Dock = DockStyle.None;
                signatureTextLabel.Location = new Point(120, 3);
                signatureTextLabel.Size = new Size(130, 98);
                signatureImagePictureBox.Visible = true;
                signatureImagePictureBox.Dock = DockStyle.None;
                signatureImagePictureBox.Location = new Point(1, 2);
                signatureImagePictureBox.Size = new Size(118, 100);
            }


            // Text is built for every mode except image-only.
            if (profile.Mode != 1)
            {
                float fontSize = 5.0F;
                byte[] fontData = Resources2.times;
                string accountName, email, accountOrg;

                // Without a certificate, placeholder strings stand in for the organisation and
                // email.
                if (certInfo == null)
                {
                    email = StringTable.ReadString(5882);
                    accountOrg = StringTable.ReadString(5986);
                }
                else
                {
                    accountName = certInfo.CommonName;
                    email = certInfo.Email;
                    accountOrg = certInfo.O;
                }

                StringBuilder s = new StringBuilder();
                // Type 1 shows a fixed string and type 2 the current time, both at 14 pixels;
                // other types build lines from the profile's show flags.
                switch (profile.ProfileType)
                {
                    case 1:
                        s.Append(StringTable.ReadString(19244));
                        fontSize = 14;
                        signatureTextLabel.Font = new System.Drawing.Font(StringTable.ReadString(5704), fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                        break;
                    case 2:
                        s.Append(DateTime.Now.ToString(StringTable.ReadString(19267)));
                        fontSize = 14;
                        signatureTextLabel.Font = new System.Drawing.Font(StringTable.ReadString(5704), fontSize, FontStyle.Italic, GraphicsUnit.Pixel);
                        break;
                    default:
                        // With labels, each shown field gets a label prefix. Every item is
                        // preceded by a line break, including the first, and the email line is
                        // skipped when the certificate has none.
                        if (profile.ShowLabel)
                        {
                            if (profile.ShowOrg)
                            {
                                s.Append(Environment.NewLine);
                                s.Append(StringTable.ReadString(19288));
                                s.Append(accountOrg);
                            }
                            if (profile.ShowEmail)
                            {
                                if (!string.IsNullOrEmpty(email))
                                {
                                    s.Append(Environment.NewLine);
                                    s.Append(StringTable.ReadString(19307));
                                    s.Append(email);
                                }
                            }
                            if (profile.ShowDate)
                            {
                                s.Append(Environment.NewLine);
                                s.Append(StringTable.ReadString(6033));
                                s.Append(DateTime.Now.ToString(StringTable.ReadString(19322), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
                            }
                        }
                        else
                        {
                            if (profile.ShowOrg)
                            {
                                s.Append(Environment.NewLine);
                                s.Append(accountOrg);
                            }
                            if (profile.ShowEmail)
                            {
                                if (!string.IsNullOrEmpty(email))
                                {
                                    s.Append(Environment.NewLine);
                                    s.Append(email);
                                }
                            }
                            if (profile.ShowDate)
                            {
                                s.Append(Environment.NewLine);
                                s.Append(DateTime.Now.ToString(StringTable.ReadString(19376), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
                            }
                        }
                        fontSize = 8;
                        // The label font is 9 pixels, one more than fontSize.
                        signatureTextLabel.Font = new System.Drawing.Font(StringTable.ReadString(5704), fontSize + 1, FontStyle.Regular, GraphicsUnit.Pixel);
                        signatureTextLabel.TextAlign = ContentAlignment.TopLeft;
                        break;
                }

                signatureTextLabel.Text = s.ToString();
            }


            // Every mode except text-only shows an image: the profile's Base64 image, or the
            // built-in resource when the profile has none or decoding throws.
            if (profile.Mode != 0)
            {
                if (!String.IsNullOrEmpty(profile.Image))
                {
                    try
                    {
                        // The previous image is disposed before being replaced so its resources
                        // are released.
                        signatureImagePictureBox.Image.Dispose();
                        signatureImagePictureBox.Image = VELTARA.Config.CryptoConfig.Base64ToBitmap(profile.Image);
                    }
                    catch
                    {
                        signatureImagePictureBox.Image = Resources2.quoc_huy_vietnam;
                    }
                }
                else
                {
                    try
                    {
                        signatureImagePictureBox.Image.Dispose();
                        signatureImagePictureBox.Image = Resources2.quoc_huy_vietnam;
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// A null selection is ignored; otherwise the new certificate is stored, checked in the
        /// background and shown in the preview.
        /// </summary>
        void CertComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {

            if (certComboBox.SelectedItem == null)
            {
                return;
            }

            selectedCert = certComboBox.SelectedItem as CertInfo;


            certStatusPictureBox.Image = Resources2.loading2;

            StartCertCheck();

            

            // UpdatePreview reads profile.Mode, so with no profile selected it throws; the empty
            // catch keeps that from stopping the selection.
            try
            {

                ObsaNor.Crypto.SignatureProfile selectedProfile = profileComboBox.SelectedItem as ObsaNor.Crypto.SignatureProfile;
                UpdatePreview(selectedCert, selectedProfile);
            }
            catch
            {
            }
        }

        
        void CertComboBoxTextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty( certComboBox.Text))
            {
                selectedCert = null;
                certStatusPictureBox.Image = Resources2.alert2;
                toolTip.SetToolTip(certStatusPictureBox, StringTable.ReadString(12644));
                toolTip.ToolTipIcon = ToolTipIcon.Warning;
                statusLabel.Text =  StringTable.ReadString(12644);
            }
        }

        /// <summary>
        /// Redraws the preview for the new profile with the current certificate, or with
        /// placeholders when none is selected.
        /// </summary>
        void ProfileComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (profileComboBox.SelectedItem != null)
            {
                if (profileComboBox.SelectedItem is ObsaNor.Crypto.SignatureProfile)
                {
                    var profile = profileComboBox.SelectedItem as ObsaNor.Crypto.SignatureProfile;
                    UpdatePreview(selectedCert, profile);
                }
            }
        }


        /// <summary>
        /// Profiles are loaded and selected before certificates, because selecting the first
        /// certificate refreshes the preview with the selected profile.
        /// </summary>
        void FormShown(object sender, EventArgs e)
        {


            Application.DoEvents();
            //---load combo

            // load profile
            LoadProfiles();
            if (profileComboBox.Items.Count > 0) profileComboBox.SelectedIndex = 0;
           
            Application.DoEvents();
            //load cert
            LoadCertificates();
            if (certComboBox.Items.Count > 0) certComboBox.SelectedIndex = 0;
        }
    

        #endregion
        #region "Sign"
        /// <summary>
        /// Controls stay disabled and the wait cursor shows until SignCompleted restores them.
        /// </summary>
        void StartSigning()
        {

            if (signWorker.IsBusy) return;

            Application.DoEvents();
            signWorker.DoWork += SignDoWork;
            signWorker.ProgressChanged += SignProgressChanged;
            signWorker.RunWorkerCompleted += SignCompleted;
            signWorker.RunWorkerAsync();


            signButton.Enabled = false;
            certComboBox.Enabled = false;
            profileComboBox.Enabled = false;
            statusLabel.Text = StringTable.ReadString(12699);

            Cursor = Cursors.WaitCursor;

        }
        /// <summary>
        /// SignDoWork sets e.Result only on failure, so a null result closes the dialog with OK;
        /// after a failure the form stays open with the error in the status bar.
        /// </summary>
        void SignCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;

            signButton.Enabled = true;
            certComboBox.Enabled = true;
            profileComboBox.Enabled = true;
            signWorker.DoWork -= SignDoWork;
            signWorker.ProgressChanged -= SignProgressChanged;
            signWorker.RunWorkerCompleted -= SignCompleted;

            if (e.Result == null)
            {
                DialogResult = DialogResult.OK;
            }
        }
        /// <summary>
        /// On an exception, the message goes to the status bar and StatusMessage, the error is
        /// logged, and the partial output file is deleted and its path cleared. Text states update
        /// the status bar; a bare 100% report changes nothing.
        /// </summary>
        void SignProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState is Exception)
            {
                Exception error = e.UserState as Exception;
                statusMessage = string.Format(StringTable.ReadString(12796), error.Message);
                statusLabel.Text = statusMessage ;
                SignHelper.LogError(error, true);
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                tempPath = "";

            }
            else if (e.UserState != null)
            {
                statusLabel.Text = (string)e.UserState;
                Application.DoEvents();
            }
        }
        /// <summary>
        /// GetTempFileName creates an empty file on disk, and the signer writes its output to that
        /// path.
        /// </summary>
        void SignDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                
                signWorker.ReportProgress(10, StringTable.ReadString(19423));
                tempPath = Path.GetTempFileName();
                SignPdf(inputPath, tempPath, signatureText);
                signWorker.ReportProgress(100);
            }
            catch (Exception ex)
            {
                // Storing the exception as the result is what keeps SignCompleted from setting
                // DialogResult to OK.
                e.Result = ex;
                signWorker.ReportProgress(100, ex);
            }
        }

        /// <summary>
        /// Configures the signer from cryptoConfig, the captured profile and the selected
        /// certificate, then signs one box on pageNumber.
        /// </summary>
        void SignPdf(string sourcePath, string destinationPath, string description)
        {
            try
            {
                

                PdfSigner signer = new PdfSigner(sourcePath, destinationPath, selectedCert.X509);

                // The configuration chooses between CAdES and plain CMS signature containers.
                if (cryptoConfig.UsedCAdES)
                {
                    signer.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
                }
                else
                {
                    signer.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
                }
                signer.SignatureDescription = signatureText;
                signer.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                signer.DescriptionFontSize = signatureProfile.FontSize;
                signer.DescriptionStyleItalic = false;
                signer.Reason = String.Format(StringTable.ReadString(12914), selectedCert);
                signer.Location = selectedCert.Location;
                signer.Contact = SignHelper.ProductFullName;
                signer.RSAPSSMode = cryptoConfig.IsPSS;

                // For example, positionX 100 and positionY 200 place the box origin at (84, 192).
                int x = ( positionX-16);
                int y = ( positionY - 8);
                // Text is measured at the profile's font size but never below 14; a profile size
                // of 10 is measured as 14. The box is the text width plus 5 by the line height
                // plus 5.
                int textWidth = (int)PdfTextFinder.GetTextWidth(Math.Max(14, signatureProfile.FontSize), signatureText);
                int lineHeight = (int)PdfTextFinder.GetLineHeight(Math.Max(14, signatureProfile.FontSize), signatureText);
                iText.Signatures.TSAClientBouncyCastle tsaclient = null;
                if (cryptoConfig.UsedTsa)
                {
                    // Created only when timestamping is configured, with no user name or password
                    // and 4096 as the estimated token size; otherwise null is passed to Sign.
                    tsaclient = new iText.Signatures.TSAClientBouncyCastle( cryptoConfig.TsaAddress, null, null, 4096, StringTable.ReadString(12967));

                }
                signer.Sign(pageNumber, x, y, (textWidth + 5), (lineHeight + 5), tsaclient, null);


            }
            catch (Exception exc)
            {
                // The original exception is kept as the inner exception while its message is
                // embedded in the new one.
                throw new Exception( string.Format(StringTable.ReadString(19492), exc.Message),  exc);
            }
        }



        /// <summary>
        /// Checks run in order and the first failure only sets the status text: both workers idle,
        /// signature text present, a profile listed and selected, a certificate listed and
        /// selected, and a successful check. The profile is captured before the certificate checks.
        /// </summary>
        void SignButtonClick(object sender, EventArgs e)
        {
 
                Application.DoEvents();
                statusMessage = "";
                if (certCheckWorker.IsBusy)
                {
                    statusLabel.Text = StringTable.ReadString(13144);
                    return;
                }
                if (signWorker.IsBusy)
                {
                    statusLabel.Text = StringTable.ReadString(13249);
                    return;
                }
                if (string.IsNullOrEmpty(signatureText))
                {
                    statusLabel.Text = StringTable.ReadString(19569);
                    return;
                }
                if (profileComboBox.Items.Count <= 0)
                {
                    statusLabel.Text = StringTable.ReadString(18203);
                    return;
                }

                if (profileComboBox.SelectedItem == null)
                {
                    statusLabel.Text = StringTable.ReadString(19678);
                    return;
                }

                signatureProfile = profileComboBox.SelectedItem as ObsaNor.Crypto.SignatureProfile;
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

                // A failed or unfinished check also sets StatusMessage, so the refusal is visible
                // after the dialog ends.
                if (!certValid)
                {
                    statusMessage = StringTable.ReadString(13516);
                    statusLabel.Text = StringTable.ReadString(13587);                    
                    return;
                }

                StartSigning();


        }

        /// <summary>
        /// A default message is set only when none exists, so an earlier error message survives
        /// closing.
        /// </summary>
        void CloseButtonClick(object sender, EventArgs e)
        {    
                if(String.IsNullOrEmpty(statusMessage))
                {
                    statusMessage = StringTable.ReadString(13660);
                }
                Close();
        }

        #endregion
        
        /// <summary>
        /// Releases the preview image and deletes the listed temporary files. A single try covers
        /// all of this, so the first exception ends the cleanup without notice.
        /// </summary>
        void SigningFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                signatureImagePictureBox.Image.Dispose();
                foreach (string tempFile in tempFiles)
                {
                    File.Delete(tempFile);
                }
            }
            catch (Exception)
            {                
            }
        }

        #region reload certs

        /// <summary>
        /// The list is rebuilt each time it opens, so certificates installed while the form is open
        /// appear.
        /// </summary>
        void CertComboBoxDropDown(object sender, EventArgs e)
        {
            LoadCertificates();
        }


        /// <summary>
        /// After the settings dialog closes, the configuration is recreated to pick up any new
        /// settings, and the profile list is rebuilt from it; the certificate list is left as it
        /// was.
        /// </summary>
        void ConfigButtonClick(object sender, EventArgs e)
        {

            ObsaNor.Crypto.FormConfig configForm = new ObsaNor.Crypto.FormConfig();
            DialogResult dialogResult = configForm.ShowDialog(this);
            configForm.Dispose();
            cryptoConfig = new VELTARA.Config.CryptoConfig();
            LoadProfiles();

        }
        #endregion

        #region form auto

        System.ComponentModel.IContainer components;
        System.Windows.Forms.GroupBox certGroupBox;
        System.Windows.Forms.ComboBox certComboBox;
        System.Windows.Forms.Button signButton;
        System.Windows.Forms.Button closeButton;
        System.Windows.Forms.PictureBox certStatusPictureBox;
        System.Windows.Forms.PictureBox signatureImagePictureBox;
        System.Windows.Forms.GroupBox previewGroupBox;
        System.Windows.Forms.Label signatureTextLabel;
        System.Windows.Forms.ToolTip toolTip;
        System.Windows.Forms.Panel previewPanel;
        System.Windows.Forms.ComboBox profileComboBox;
        System.Windows.Forms.Button configButton;
        System.Windows.Forms.Panel headerPanel;
        System.Windows.Forms.Label titleLabel;
        System.Windows.Forms.Panel previewBackPanel;
        System.Windows.Forms.GroupBox profileGroupBox;
        System.Windows.Forms.StatusStrip statusStrip;
        System.Windows.Forms.ToolStripStatusLabel statusLabel;
        System.Windows.Forms.PictureBox logoPictureBox;
        System.Windows.Forms.Label expiryLabel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the tooltip when the form is disposed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers used above: the certificate combo's DropDown
        /// and SelectedIndexChanged, the profile combo change, the three buttons, FormClosing and
        /// Shown. Sign and close are the accept and cancel buttons, so Enter runs the same checks
        /// as a sign click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateSigningForm));
            this.certGroupBox = new System.Windows.Forms.GroupBox();
            this.certStatusPictureBox = new System.Windows.Forms.PictureBox();
            this.certComboBox = new System.Windows.Forms.ComboBox();
            this.previewGroupBox = new System.Windows.Forms.GroupBox();
            this.previewBackPanel = new System.Windows.Forms.Panel();
            this.previewPanel = new System.Windows.Forms.Panel();
            this.signatureImagePictureBox = new System.Windows.Forms.PictureBox();
            this.signatureTextLabel = new System.Windows.Forms.Label();
            this.profileComboBox = new System.Windows.Forms.ComboBox();
            this.signButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.configButton = new System.Windows.Forms.Button();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.profileGroupBox = new System.Windows.Forms.GroupBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.expiryLabel = new System.Windows.Forms.Label();
            this.certGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.certStatusPictureBox)).BeginInit();
            this.previewGroupBox.SuspendLayout();
            this.previewBackPanel.SuspendLayout();
            this.previewPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.signatureImagePictureBox)).BeginInit();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.profileGroupBox.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // certGroupBox
            // 
            this.certGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.certGroupBox.Controls.Add(this.expiryLabel);
            this.certGroupBox.Controls.Add(this.certStatusPictureBox);
            this.certGroupBox.Controls.Add(this.certComboBox);
            this.certGroupBox.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.certGroupBox.Location = new System.Drawing.Point(12, 280);
            this.certGroupBox.Name = StringTable.ReadString(2654);
            this.certGroupBox.Size = new System.Drawing.Size(536, 65);
            this.certGroupBox.TabIndex = 0;
            this.certGroupBox.TabStop = false;
            this.certGroupBox.Text = StringTable.ReadString(13711);
            // 
            // certStatusPictureBox
            // 
            this.certStatusPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.certStatusPictureBox.Image = Resources2.alert2;
            this.certStatusPictureBox.Location = new System.Drawing.Point(496, 17);
            this.certStatusPictureBox.Name = StringTable.ReadString(13780);
            this.certStatusPictureBox.Size = new System.Drawing.Size(24, 24);
            this.certStatusPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.certStatusPictureBox.TabIndex = 2;
            this.certStatusPictureBox.TabStop = false;
            this.toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(13805));
            // 
            // certComboBox
            // 
            this.certComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.certComboBox.BackColor = System.Drawing.SystemColors.Control;
            this.certComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.certComboBox.FormattingEnabled = true;
            this.certComboBox.Location = new System.Drawing.Point(17, 20);
            this.certComboBox.Name = StringTable.ReadString(13854);
            this.certComboBox.Size = new System.Drawing.Size(464, 21);
            this.certComboBox.TabIndex = 0;
            this.certComboBox.DropDown += new System.EventHandler(this.CertComboBoxDropDown);
            this.certComboBox.SelectedIndexChanged += new System.EventHandler(this.CertComboBoxSelectedIndexChanged);
            // 
            // previewGroupBox
            // 
            this.previewGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.previewGroupBox.Controls.Add(this.previewBackPanel);
            this.previewGroupBox.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.previewGroupBox.Location = new System.Drawing.Point(17, 58);
            this.previewGroupBox.Name = StringTable.ReadString(16650);
            this.previewGroupBox.Size = new System.Drawing.Size(503, 152);
            this.previewGroupBox.TabIndex = 4;
            this.previewGroupBox.TabStop = false;
            this.previewGroupBox.Text = StringTable.ReadString(9087);
            // 
            // previewBackPanel
            // 
            this.previewBackPanel.BackColor = System.Drawing.Color.White;
            this.previewBackPanel.Controls.Add(this.previewPanel);
            this.previewBackPanel.Location = new System.Drawing.Point(43, 23);
            this.previewBackPanel.Name = StringTable.ReadString(16706);
            this.previewBackPanel.Size = new System.Drawing.Size(427, 116);
            this.previewBackPanel.TabIndex = 6;
            // 
            // previewPanel
            // 
            this.previewPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewPanel.Controls.Add(this.signatureImagePictureBox);
            this.previewPanel.Controls.Add(this.signatureTextLabel);
            this.previewPanel.Location = new System.Drawing.Point(90, 5);
            this.previewPanel.Name = StringTable.ReadString(1986);
            this.previewPanel.Size = new System.Drawing.Size(252, 106);
            this.previewPanel.TabIndex = 4;
            // 
            // signatureImagePictureBox
            // 
            this.signatureImagePictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.signatureImagePictureBox.Image = Resources2.quoc_huy_vietnam;
            this.signatureImagePictureBox.Location = new System.Drawing.Point(1, 2);
            this.signatureImagePictureBox.Name = StringTable.ReadString(19836);
            this.signatureImagePictureBox.Size = new System.Drawing.Size(118, 100);
            this.signatureImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.signatureImagePictureBox.TabIndex = 2;
            this.signatureImagePictureBox.TabStop = false;
            // 
            // signatureTextLabel
            // 
            this.signatureTextLabel.Font = new System.Drawing.Font(StringTable.ReadString(16719), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.signatureTextLabel.Location = new System.Drawing.Point(120, 3);
            this.signatureTextLabel.Name = StringTable.ReadString(9331);
            this.signatureTextLabel.Size = new System.Drawing.Size(130, 98);
            this.signatureTextLabel.TabIndex = 3;
            this.signatureTextLabel.Text = StringTable.ReadString(19859);
            this.signatureTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // profileComboBox
            // 
            this.profileComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.profileComboBox.Font = new System.Drawing.Font(StringTable.ReadString(5704), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.profileComboBox.FormattingEnabled = true;
            this.profileComboBox.Location = new System.Drawing.Point(17, 25);
            this.profileComboBox.Name = StringTable.ReadString(20125);
            this.profileComboBox.Size = new System.Drawing.Size(503, 27);
            this.profileComboBox.TabIndex = 5;
            this.profileComboBox.SelectedIndexChanged += new System.EventHandler(this.ProfileComboBoxSelectedIndexChanged);
            // 
            // signButton
            // 
            this.signButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.signButton.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.signButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.signButton.Location = new System.Drawing.Point(214, 358);
            this.signButton.Name = StringTable.ReadString(13883);
            this.signButton.Size = new System.Drawing.Size(129, 37);
            this.signButton.TabIndex = 1;
            this.signButton.Text = StringTable.ReadString(13898);
            this.signButton.UseVisualStyleBackColor = true;
            this.signButton.Click += new System.EventHandler(this.SignButtonClick);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.closeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.closeButton.Location = new System.Drawing.Point(466, 363);
            this.closeButton.Name = StringTable.ReadString(13909);
            this.closeButton.Size = new System.Drawing.Size(82, 27);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = StringTable.ReadString(7573);
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.CloseButtonClick);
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
            this.configButton.Location = new System.Drawing.Point(12, 363);
            this.configButton.Name = StringTable.ReadString(2717);
            this.configButton.Size = new System.Drawing.Size(75, 27);
            this.configButton.TabIndex = 1;
            this.configButton.Text = StringTable.ReadString(2736);
            this.configButton.UseVisualStyleBackColor = true;
            this.configButton.Click += new System.EventHandler(this.ConfigButtonClick);
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.headerPanel.Controls.Add(this.logoPictureBox);
            this.headerPanel.Controls.Add(this.titleLabel);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = StringTable.ReadString(13926);
            this.headerPanel.Size = new System.Drawing.Size(568, 55);
            this.headerPanel.TabIndex = 5;
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = Resources2.Veltara;
            this.logoPictureBox.Location = new System.Drawing.Point(462, 2);
            this.logoPictureBox.Name = StringTable.ReadString(1999);
            this.logoPictureBox.Size = new System.Drawing.Size(102, 52);
            this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.logoPictureBox.TabIndex = 3;
            this.logoPictureBox.TabStop = false;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.titleLabel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.titleLabel.Location = new System.Drawing.Point(12, 16);
            this.titleLabel.Name = StringTable.ReadString(10612);
            this.titleLabel.Size = new System.Drawing.Size(185, 20);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = StringTable.ReadString(20160);
            // 
            // profileGroupBox
            // 
            this.profileGroupBox.Controls.Add(this.profileComboBox);
            this.profileGroupBox.Controls.Add(this.previewGroupBox);
            this.profileGroupBox.Location = new System.Drawing.Point(12, 64);
            this.profileGroupBox.Name = StringTable.ReadString(11013);
            this.profileGroupBox.Size = new System.Drawing.Size(536, 210);
            this.profileGroupBox.TabIndex = 7;
            this.profileGroupBox.TabStop = false;
            this.profileGroupBox.Text = StringTable.ReadString(20193);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 410);
            this.statusStrip.Name = StringTable.ReadString(2022);
            this.statusStrip.Size = new System.Drawing.Size(568, 22);
            this.statusStrip.TabIndex = 8;
            this.statusStrip.Text = StringTable.ReadString(2022);
            // 
            // statusLabel
            // 
            this.statusLabel.Name = StringTable.ReadString(14062);
            this.statusLabel.Size = new System.Drawing.Size(54, 17);
            this.statusLabel.Text = StringTable.ReadString(14081);
            // 
            // expiryLabel
            // 
            this.expiryLabel.AutoSize = true;
            this.expiryLabel.Location = new System.Drawing.Point(14, 47);
            this.expiryLabel.Name = StringTable.ReadString(14098);
            this.expiryLabel.Size = new System.Drawing.Size(0, 13);
            this.expiryLabel.TabIndex = 3;
            // 
            // CertificateSigningForm
            // 
            this.AcceptButton = this.signButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(568, 432);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.profileGroupBox);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.configButton);
            this.Controls.Add(this.signButton);
            this.Controls.Add(this.certGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ReadString(2839))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 460);
            this.Name = StringTable.ReadString(20230);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ReadString(14146);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SigningFormClosing);
            this.Shown += new System.EventHandler(this.FormShown);
            this.certGroupBox.ResumeLayout(false);
            this.certGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.certStatusPictureBox)).EndInit();
            this.previewGroupBox.ResumeLayout(false);
            this.previewBackPanel.ResumeLayout(false);
            this.previewPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.signatureImagePictureBox)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.profileGroupBox.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
