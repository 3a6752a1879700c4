/*
 * Shows a modal dialog that signs one PDF with a certificate from the current user's personal
 * store and a signature profile from the crypto configuration. On first display it loads profiles,
 * then certificates; selecting a certificate runs a background validity check whose progress
 * reports set certificateValid and enable or disable signing. The sign button checks its
 * preconditions and starts a second background worker, which draws the signature appearance
 * centered on the given point and writes the signed file to a temporary path. Both workers attach
 * their handlers before each run and detach them on completion, so one run never fires handlers
 * twice.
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
using Org.BouncyCastle.X509;
using VELTARA.Config;
using VELTARACrypto;
using ObsaNor.Crypto;

namespace PdfSigning
{
	internal class SignatureForm : Form
	{
		/// <summary>
		/// Validates the selected certificate off the UI thread; its result is delivered only
		/// through ReportProgress at 100, never through e.Result.
		/// </summary>
		private BackgroundWorker certCheckWorker = new BackgroundWorker();

		private CryptoConfig cryptoConfig;

		/// <summary>
		/// Set only by the certificate check's progress handler; SignButton_Click refuses to sign
		/// while it is false.
		/// </summary>
		private bool certificateValid;

		private CertInfo selectedCert;

		/// <summary>
		/// Temporary image files created during signing; they are deleted when the form closes, not
		/// after each signing.
		/// </summary>
		private List<string> tempFiles;

		/// <summary>
		/// Center point of the signature box on the page; SignPdf subtracts half the profile's
		/// width and height to get the box corner.
		/// </summary>
		private int signatureCenterX;

		private int signatureCenterY;

		private int rotation;

		private string pdfPath;

		private string outputPath;

		private string statusMessage;

		/// <summary>
		/// Captured from the profile combo box in SignButton_Click, because SignPdf reads it on the
		/// worker thread rather than the control.
		/// </summary>
		private SignatureProfile signatureProfile;

		private IContainer components;

		private GroupBox certificateGroupBox;

		private ComboBox certificateComboBox;

		private Button signButton;

		private Button cancelButton;

		private PictureBox certStatusPictureBox;

		private PictureBox signatureImagePictureBox;

		private GroupBox previewGroupBox;

		private Label signatureTextLabel;

		private ToolTip toolTip;

		private Panel signaturePanel;

		private ComboBox profileComboBox;

		private Button configButton;

		private Panel headerPanel;

		private Label titleLabel;

		private Panel previewPanel;

		private GroupBox profileGroupBox;

		private StatusStrip statusStrip;

		private ToolStripStatusLabel statusLabel;

		/// <summary>
		/// Runs SignPdf; a null e.Result on completion means success and closes the dialog with OK.
		/// </summary>
		private BackgroundWorker signWorker = new BackgroundWorker();

		private PictureBox logoPictureBox;

		private Label expiryWarningLabel;

		/// <summary>
		/// One-based page passed straight to PdfSigner.Sign; defaults to the first page.
		/// </summary>
		private int pageNumber = 1;

		/// <summary>
		/// Stores the placement arguments for later signing; no certificate or profile work happens
		/// here, it waits for the Shown event.
		/// </summary>
		public SignatureForm(string pdfPath, int pageNumber = 1, int signatureCenterX = 0, int signatureCenterY = 0, int rotation = 0)
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.InitializeComponent();
			this.certCheckWorker.WorkerReportsProgress = true;
			this.certCheckWorker.WorkerSupportsCancellation = true;
			this.signWorker.WorkerReportsProgress = true;
			this.signWorker.WorkerSupportsCancellation = true;
			this.pdfPath = pdfPath;
			this.toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(14201));
			this.toolTip.ToolTipIcon = ToolTipIcon.Warning;
			this.tempFiles = new List<string>();
			this.cryptoConfig = new CryptoConfig();
			this.pageNumber = pageNumber;
			this.signatureCenterX = signatureCenterX;
			this.signatureCenterY = signatureCenterY;
			this.rotation = rotation;
			this.Text = SignHelper.AppTitle;
		}

		/// <summary>
		/// Path of the PDF to sign; SignWorker_DoWork reads it when signing starts, so changes
		/// after that have no effect on the running job.
		/// </summary>
		public string PdfPath
		{
			get
			{
				return this.pdfPath;
			}
			set
			{
				this.pdfPath = value;
			}
		}

		/// <summary>
		/// After a successful signing this holds a temporary file path with the signed PDF; after a
		/// failure it is reset to an empty string and the partial file is deleted.
		/// </summary>
		public string OutputPath
		{
			get
			{
				return this.outputPath;
			}
			set
			{
				this.outputPath = value;
			}
		}

		/// <summary>
		/// Message for the caller after the dialog closes, set on cancel, on an invalid
		/// certificate, or on a signing error.
		/// </summary>
		public string StatusMessage
		{
			get
			{
				return this.statusMessage;
			}
			set
			{
				this.statusMessage = value;
			}
		}

		/// <summary>
		/// Cancellation is checked only once at entry; after that the check runs to completion.
		/// </summary>
		private void CertCheckWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			if (this.certCheckWorker.CancellationPending)
			{
				e.Cancel = true;
				this.certCheckWorker.ReportProgress(0, StringTable.ReadString(11495));
				return;
			}
			try
			{
				// A null selection is turned into an exception so it reaches the progress handler
				// as a failure like any other.
				if (this.selectedCert == null)
				{
					throw new Exception(StringTable.ReadString(11560));
				}
				// The Windows certificate's raw DER bytes are re-parsed into a BouncyCastle
				// certificate for the checker; online, OCSP and extra CRL settings come from the
				// current configuration.
				X509CertificateParser x509CertificateParser = new X509CertificateParser();
				CertChecker certChecker = new CertChecker(x509CertificateParser.ReadCertificate(this.selectedCert.X509.RawData), DateTime.Now, true, true);
				certChecker.OnlineCheckingAllowed = this.cryptoConfig.AllowedOnlineCheckingCert;
				certChecker.OCSPCheckingAllowed = this.cryptoConfig.AllowedOCSPForCheckingSigningCert;
				certChecker.CrlURLs = this.cryptoConfig.AdditionalCrls;
				// Outcomes map onto three progress payloads: null (case 0 and unlisted values), a
				// message string (Ok), or an exception (every other listed status), which the
				// progress handler reads as success, success with text, or failure.
				switch ((CertChecker.Status)certChecker.Verify())
				{
				case 0:
				default:
					this.certCheckWorker.ReportProgress(100);
					break;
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
					this.certCheckWorker.ReportProgress(100, StringTable.ReadString(12334));
					break;
				}
			}
			catch (Exception ex)
			{
				// Any exception, including the thrown status messages, is reported as the payload
				// instead of escaping, so RunWorkerCompleted never sees an error.
				this.certCheckWorker.ReportProgress(100, ex);
			}
		}

		private void CertCheckWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Only the final report at 100 matters; the label is cleared first so a warning from a
			// previous certificate does not linger.
			if (e.ProgressPercentage == 100)
			{
				this.expiryWarningLabel.Text = "";
				this.expiryWarningLabel.BackColor = Color.White;
				if (e.UserState == null)
				{
					this.toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(12421));
					this.toolTip.ToolTipIcon = ToolTipIcon.Info;
					this.signButton.Enabled = true;
					this.statusLabel.Text = StringTable.ReadString(12462);
					this.certStatusPictureBox.Image = Resources2.Ok16;
					this.signButton.Enabled = true;
					this.certificateValid = true;
					// Warns when the certificate expires within 60 days: with NotAfter 45 days
					// ahead, 45 <= 60 so the date is shown on a yellow background; at 90 days no
					// warning appears.
					if ((this.selectedCert.X509.NotAfter - DateTime.Now).TotalDays <= 60.0)
					{
						this.expiryWarningLabel.Text = string.Format(StringTable.ReadString(12467), this.selectedCert.X509.NotAfter.ToString(StringTable.ReadString(12590)));
						this.expiryWarningLabel.BackColor = Color.Yellow;
					}
					return;
				}
				// A string payload is treated as success and shown as the status text, but skips
				// the expiry warning.
				string message = e.UserState as string;
				if (message != null)
				{
					this.toolTip.SetToolTip(this.certStatusPictureBox, message);
					this.toolTip.ToolTipIcon = ToolTipIcon.Info;
					this.signButton.Enabled = true;
					this.statusLabel.Text = message;
					this.certStatusPictureBox.Image = Resources2.Ok16;
					this.signButton.Enabled = true;
					this.certificateValid = true;
					return;
				}
				// An exception payload disables signing and shows its message with the alert icon.
				Exception ex = e.UserState as Exception;
				if (ex != null)
				{
					this.toolTip.SetToolTip(this.certStatusPictureBox, ex.Message);
					this.toolTip.ToolTipIcon = ToolTipIcon.Warning;
					this.signButton.Enabled = false;
					this.statusLabel.Text = StringTable.ReadString(12611) + ex.Message;
					this.certStatusPictureBox.Image = Resources2.alert2;
					this.certificateValid = false;
				}
			}
		}

		/// <summary>
		/// Detaching the handlers here pairs with StartCertificateCheck attaching them, keeping
		/// exactly one subscription per run.
		/// </summary>
		private void CertCheckWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.certificateComboBox.Enabled = true;
			this.certCheckWorker.DoWork -= this.CertCheckWorker_DoWork;
			this.certCheckWorker.ProgressChanged -= this.CertCheckWorker_ProgressChanged;
			this.certCheckWorker.RunWorkerCompleted -= this.CertCheckWorker_RunWorkerCompleted;
			// With exactly one certificate and one profile there is nothing to choose, so signing
			// starts at once; SignButton_Click still rejects the call if the check failed.
			if (this.certificateComboBox.Items.Count == 1 && this.profileComboBox.Items.Count == 1)
			{
				this.SignButton_Click(null, null);
			}
		}

		/// <summary>
		/// Returns silently if a check is already running, so a quick second selection is not
		/// checked until the user selects again.
		/// </summary>
		private void StartCertificateCheck()
		{
			if (this.certCheckWorker.IsBusy)
			{
				return;
			}
			Application.DoEvents();
			this.certCheckWorker.DoWork += this.CertCheckWorker_DoWork;
			this.certCheckWorker.ProgressChanged += this.CertCheckWorker_ProgressChanged;
			this.certCheckWorker.RunWorkerCompleted += this.CertCheckWorker_RunWorkerCompleted;
			this.certCheckWorker.RunWorkerAsync();
			this.certStatusPictureBox.Image = Resources2.loading2;
			this.signButton.Enabled = false;
			this.certificateComboBox.Enabled = false;
		}

		/// <summary>
		/// Rebuilds the certificate list from the current user's personal store, keeping only
		/// certificates whose key usage includes non-repudiation; a certificate that fails to load
		/// is logged and skipped without stopping the loop.
		/// </summary>
		private void LoadCertificates()
		{
			this.certificateComboBox.Items.Clear();
			X509Store x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			// OpenExistingOnly makes Open throw if the store does not exist, instead of creating
			// it.
			x509Store.Open(OpenFlags.OpenExistingOnly);
			foreach (X509Certificate2 x509Certificate in x509Store.Certificates)
			{
				try
				{
					CertInfo certInfo = new CertInfo(x509Certificate);
					if ((certInfo.KeyUsages & X509KeyUsageFlags.NonRepudiation) != X509KeyUsageFlags.None)
					{
						int index = this.certificateComboBox.Items.Add(certInfo);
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
		/// Reloads profiles from the current configuration, keeping only those whose ProfileType
		/// equals PROFILE_TYPE_CA_NHAN.
		/// </summary>
		private void LoadProfiles()
		{
			this.profileComboBox.Items.Clear();
			using (List<SignatureProfile>.Enumerator enumerator = this.cryptoConfig.PdfSignerProfiles.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SignatureProfile profile = enumerator.Current;
					if (profile.ProfileType == SignatureProfile.PROFILE_TYPE_CA_NHAN)
					{
						int index = this.profileComboBox.Items.Add(profile);
					}
				}
			}
		}

		/// <summary>
		/// Updates the preview panel to match the profile: the layout mode picks text, image, or
		/// both side by side, then the text and image are filled in separately; a null profile
		/// throws here and callers catch it.
		/// </summary>
		private void ShowSignaturePreview(CertInfo certInfo, SignatureProfile profile)
		{
			if (profile.Mode == LayoutMode.OnlyText)
			{
				this.signatureTextLabel.Visible = true;
				this.signatureTextLabel.Dock = DockStyle.Fill;
				this.signatureImagePictureBox.Visible = false;
			}
			else if (profile.Mode == LayoutMode.OnlyImage)
			{
				this.signatureTextLabel.Visible = false;
				this.signatureImagePictureBox.Visible = true;
				this.signatureImagePictureBox.Dock = DockStyle.Fill;
			}
			else if (profile.Mode == LayoutMode.LeftImage)
			{
				this.signatureTextLabel.Visible = true;
				this.signatureTextLabel.Dock = DockStyle.None;
				// For LeftImage the 252-pixel-wide panel is split by hand: the image takes x 1 to
				// 118 and the text starts at x 120 with width 130.
				this.signatureTextLabel.Location = new Point(120, 3);
				this.signatureTextLabel.Size = new Size(130, 98);
				this.signatureImagePictureBox.Visible = true;
				this.signatureImagePictureBox.Dock = DockStyle.None;
				this.signatureImagePictureBox.Location = new Point(1, 2);
				this.signatureImagePictureBox.Size = new Size(118, 100);
			}
			if (profile.Mode != LayoutMode.OnlyImage)
			{
				float fontSize = 5f;
				byte[] times = Resources2.times;
				string signerName;
				string email;
				string organization;
				// Without a certificate, placeholder text is shown so the layout can still be
				// previewed.
				if (certInfo != null)
				{
					signerName = certInfo.CommonName;
					email = certInfo.Email;
					organization = certInfo.O;
				}
				else
				{
					signerName = StringTable.ReadString(5790);
					email = StringTable.ReadString(5882);
					organization = StringTable.ReadString(5986);
				}
				StringBuilder stringBuilder = new StringBuilder();
				int profileType = profile.ProfileType;
				// The two document-number and date profile types show a single fixed line in a
				// 14-pixel font instead of signer details.
				if (profileType == SignatureProfile.PROFILE_TYPE_SO_CV_DI)
				{
					stringBuilder.Append(StringTable.ReadString(19244));
					fontSize = 14f;
					this.signatureTextLabel.Font = new Font(StringTable.ReadString(5704), fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
				}
				else if (profileType == SignatureProfile.PROFILE_TYPE_NGAY_CV_DI)
				{
					stringBuilder.Append(DateTime.Now.ToString(StringTable.ReadString(19267)));
					fontSize = 14f;
					this.signatureTextLabel.Font = new Font(StringTable.ReadString(5704), fontSize, FontStyle.Italic, GraphicsUnit.Pixel);
				}
				else
				{
					// With ShowLabel each line gets a caption before its value; email is added
					// only when the certificate has one, while organization is added even if
					// empty.
					if (profile.ShowLabel)
					{
						stringBuilder.Append(StringTable.ReadString(21026) + signerName);
						if (profile.ShowEmail && !string.IsNullOrEmpty(email))
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(StringTable.ReadString(19307));
							stringBuilder.Append(email);
						}
						if (profile.ShowOrg)
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(StringTable.ReadString(19288));
							stringBuilder.Append(organization);
						}
						if (profile.ShowDate)
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(StringTable.ReadString(6033));
							stringBuilder.Append(DateTime.Now.ToString(StringTable.ReadString(19322), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
						}
					}
					else
					{
						stringBuilder.Append(signerName);
						if (profile.ShowEmail && !string.IsNullOrEmpty(email))
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(email);
						}
						if (profile.ShowOrg)
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(organization);
						}
						if (profile.ShowDate)
						{
							stringBuilder.Append(Environment.NewLine);
							stringBuilder.Append(DateTime.Now.ToString(StringTable.ReadString(19376), CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
						}
					}
					// Signer text is drawn at 9 pixels (8 + 1), smaller than the 14 pixels used
					// for the single-line types.
					fontSize = 8f;
					this.signatureTextLabel.Font = new Font(StringTable.ReadString(5704), fontSize + 1f, FontStyle.Regular, GraphicsUnit.Pixel);
					this.signatureTextLabel.TextAlign = ContentAlignment.TopLeft;
				}
				this.signatureTextLabel.Text = stringBuilder.ToString();
			}
			if (profile.Mode != LayoutMode.OnlyText)
			{
				// A stored Base64 image replaces the current one; if it cannot be decoded the
				// built-in default image is shown instead.
				if (!string.IsNullOrEmpty(profile.Image))
				{
					try
					{
						// The old image is disposed before it is replaced so each preview change
						// does not leak a GDI bitmap.
						this.signatureImagePictureBox.Image.Dispose();
						this.signatureImagePictureBox.Image = CryptoConfig.Base64ToBitmap(profile.Image);
						return;
					}
					catch
					{
						this.signatureImagePictureBox.Image = Resources2.quoc_huy_vietnam;
						return;
					}
				}
				try
				{
					this.signatureImagePictureBox.Image.Dispose();
					this.signatureImagePictureBox.Image = Resources2.quoc_huy_vietnam;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Changing certificate starts a new validity check and refreshes the preview; the preview
		/// call is wrapped because the profile may be null when no profile is selected.
		/// </summary>
		private void CertificateComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.certificateComboBox.SelectedItem == null)
			{
				return;
			}
			this.selectedCert = (this.certificateComboBox.SelectedItem as CertInfo);
			this.certStatusPictureBox.Image = Resources2.loading2;
			this.StartCertificateCheck();
			try
			{
				SignatureProfile profile = this.profileComboBox.SelectedItem as SignatureProfile;
				this.ShowSignaturePreview(this.selectedCert, profile);
			}
			catch
			{
			}
		}

		private void CertificateComboBox_TextChanged(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(this.certificateComboBox.Text))
			{
				this.selectedCert = null;
				this.certStatusPictureBox.Image = Resources2.alert2;
				this.toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(12644));
				this.toolTip.ToolTipIcon = ToolTipIcon.Warning;
				this.statusLabel.Text = StringTable.ReadString(12644);
			}
		}

		/// <summary>
		/// Preview refresh only; profile changes never re-run the certificate check.
		/// </summary>
		private void ProfileComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.profileComboBox.SelectedItem == null)
			{
				return;
			}
			SignatureProfile profile = this.profileComboBox.SelectedItem as SignatureProfile;
			if (profile == null)
			{
				return;
			}
			this.ShowSignaturePreview(this.selectedCert, profile);
		}

		/// <summary>
		/// Profiles load before certificates because selecting a certificate reads the selected
		/// profile for its preview; selecting index 0 fires the SelectedIndexChanged handlers that
		/// start the check.
		/// </summary>
		private void SignatureForm_Shown(object sender, EventArgs e)
		{
			Application.DoEvents();
			this.LoadProfiles();
			if (this.profileComboBox.Items.Count > 0)
			{
				this.profileComboBox.SelectedIndex = 0;
			}
			Application.DoEvents();
			this.LoadCertificates();
			if (this.certificateComboBox.Items.Count > 0)
			{
				this.certificateComboBox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Handlers are attached per run and detached in SignWorker_RunWorkerCompleted; the
		/// controls are locked so certificate or profile cannot change mid-signing.
		/// </summary>
		private void StartSigning()
		{
			if (this.signWorker.IsBusy)
			{
				return;
			}
			Application.DoEvents();
			this.signWorker.DoWork += this.SignWorker_DoWork;
			this.signWorker.ProgressChanged += this.SignWorker_ProgressChanged;
			this.signWorker.RunWorkerCompleted += this.SignWorker_RunWorkerCompleted;
			this.signWorker.RunWorkerAsync();
			this.signButton.Enabled = false;
			this.certificateComboBox.Enabled = false;
			this.profileComboBox.Enabled = false;
			this.statusLabel.Text = StringTable.ReadString(12699);
			base.Cursor = Cursors.WaitCursor;
		}

		private void SignWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			base.Cursor = Cursors.Default;
			this.signButton.Enabled = true;
			this.certificateComboBox.Enabled = true;
			this.profileComboBox.Enabled = true;
			this.signWorker.DoWork -= this.SignWorker_DoWork;
			this.signWorker.ProgressChanged -= this.SignWorker_ProgressChanged;
			this.signWorker.RunWorkerCompleted -= this.SignWorker_RunWorkerCompleted;
			// A non-null result holds the exception from DoWork; the form then stays open and the
			// controls re-enabled so the user can retry.
			if (e.Result == null)
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		private void SignWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// On failure the partial output file is deleted and OutputPath cleared, so a caller
			// never sees a path to an incomplete PDF.
			Exception ex = e.UserState as Exception;
			if (ex != null)
			{
				this.statusMessage = string.Format(StringTable.ReadString(12796), ex.Message);
				this.statusLabel.Text = this.statusMessage;
				SignHelper.LogError(ex, true);
				if (File.Exists(this.outputPath))
				{
					File.Delete(this.outputPath);
				}
				this.outputPath = "";
				return;
			}
			if (e.UserState != null)
			{
				this.statusLabel.Text = (string)e.UserState;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// The output goes to a new temporary file; errors are both stored in e.Result for
		/// completion and reported as progress for display.
		/// </summary>
		private void SignWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				this.signWorker.ReportProgress(10, StringTable.ReadString(12813));
				string inputPath = this.pdfPath;
				this.outputPath = Path.GetTempFileName();
				this.SignPdf(inputPath, this.outputPath);
				this.signWorker.ReportProgress(100);
			}
			catch (Exception exception)
			{
				e.Result = exception;
				this.signWorker.ReportProgress(100, exception);
			}
		}

		/// <summary>
		/// Writes a signed copy of inputPath to destinationPath using the selected certificate and
		/// the captured profile, and wraps any failure in one exception that keeps the original as
		/// inner exception.
		/// </summary>
		private void SignPdf(string inputPath, string destinationPath)
		{
			Bitmap bitmap = null;
			try
			{
				// The profile image is decoded and saved to disk before the layout mode is
				// checked, so a profile whose image cannot be decoded fails signing even in
				// text-only mode.
				string tempFileName = Path.GetTempFileName();
				this.tempFiles.Add(tempFileName);
				Bitmap image = null;
				try
				{
					image = CryptoConfig.Base64ToBitmap(this.signatureProfile.Image);
					image.Save(tempFileName);
				}
				catch
				{
					throw new Exception(StringTable.ReadString(21657));
				}
				finally
				{
					if (image != null)
					{
						image.Dispose();
					}
				}
				// The bitmap is reloaded from the saved file; Image.FromFile keeps the file open
				// until the finally block disposes it.
				bitmap = (Bitmap)Image.FromFile(tempFileName);
				PdfSigner pdfSigner = new PdfSigner(inputPath, destinationPath, this.selectedCert.X509);
				pdfSigner.Reason = string.Format(StringTable.ReadString(12914), this.selectedCert.ToString());
				pdfSigner.Location = this.selectedCert.Location;
				pdfSigner.Contact = SignHelper.ProductFullName;
				pdfSigner.SignatureDescription = PdfSigner.GetDefaultDescription(this.selectedCert.X509, this.signatureProfile.ShowLabel, this.signatureProfile.ShowEmail, this.signatureProfile.ShowOrg, this.signatureProfile.ShowDate);
				// OnlyText renders only the description, OnlyImage only the graphic, and any other
				// mode both graphic and description.
				int mode = this.signatureProfile.Mode;
				if (mode != LayoutMode.OnlyText)
				{
					if (mode != LayoutMode.OnlyImage)
					{
						pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.GRAPHIC_AND_DESCRIPTION;
						pdfSigner.SignatureImage = CryptoConfig.BitmapToImage(bitmap);
					}
					else
					{
						pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.GRAPHIC;
						pdfSigner.SignatureImage = CryptoConfig.BitmapToImage(bitmap);
					}
				}
				else
				{
					pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.DESCRIPTION;
				}
				pdfSigner.RSAPSSMode = this.cryptoConfig.IsPSS;
				if (this.cryptoConfig.UsedCAdES)
				{
					pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
				}
				else
				{
					pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
				}
				// Converts the stored center to the box corner: center (300, 400) with a 200 x 80
				// profile gives x = 300 - 100 = 200 and y = 400 - 40 = 360.
				int signatureX = this.signatureCenterX - this.signatureProfile.SignatureWidth / 2;
				int signatureY = this.signatureCenterY - this.signatureProfile.SignatureHeight / 2;
				iText.Signatures.ITSAClient timestampServerClient = null;
				if (this.cryptoConfig.UsedTsa)
				{
					// A timestamp client is built only when TSA use is enabled, with no
					// credentials and a 4096-byte token size estimate; otherwise null is passed
					// and the signature has no timestamp.
					timestampServerClient = new iText.Signatures.TSAClientBouncyCastle(this.cryptoConfig.TsaAddress, null, null, 4096, StringTable.ReadString(12967));
				}
				pdfSigner.Sign(this.pageNumber, signatureX, signatureY, this.signatureProfile.SignatureWidth, this.signatureProfile.SignatureHeight, timestampServerClient, null);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(StringTable.ReadString(12980), ex.Message), ex);
			}
			finally
			{
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
		}

		/// <summary>
		/// Guards run in order and stop at the first failure, each writing its own status text; the
		/// profile is captured before the certificate checks, so it is stored even when signing is
		/// then refused.
		/// </summary>
		private void SignButton_Click(object sender, EventArgs e)
		{
			Application.DoEvents();
			this.statusMessage = "";
			if (this.certCheckWorker.IsBusy)
			{
				this.statusLabel.Text = StringTable.ReadString(13144);
				return;
			}
			if (this.signWorker.IsBusy)
			{
				this.statusLabel.Text = StringTable.ReadString(13249);
				return;
			}
			if (this.profileComboBox.Items.Count <= 0)
			{
				this.statusLabel.Text = StringTable.ReadString(22167);
				return;
			}
			if (this.profileComboBox.SelectedItem == null)
			{
				this.statusLabel.Text = StringTable.ReadString(22319);
				return;
			}
			this.signatureProfile = (this.profileComboBox.SelectedItem as SignatureProfile);
			if (this.certificateComboBox.Items.Count <= 0)
			{
				this.statusLabel.Text = StringTable.ReadString(13342);
				return;
			}
			if (this.certificateComboBox.SelectedItem == null)
			{
				this.statusLabel.Text = StringTable.ReadString(13411);
				return;
			}
			// Signing is refused while the last check failed; this also covers a check that is
			// still pending, since signButton stays disabled and certCheckWorker is busy.
			if (!this.certificateValid)
			{
				this.statusMessage = StringTable.ReadString(13516);
				this.statusLabel.Text = StringTable.ReadString(13587);
				return;
			}
			this.StartSigning();
		}

		/// <summary>
		/// Keeps any earlier message such as a signing error, and only fills in a default cancel
		/// message when none exists.
		/// </summary>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(this.statusMessage))
			{
				this.statusMessage = StringTable.ReadString(13660);
			}
			base.Close();
		}

		/// <summary>
		/// Releases the preview image and removes the temporary image files; the forced collections
		/// free bitmaps still holding files, and any error is swallowed so closing always proceeds.
		/// </summary>
		private void SignatureForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				this.signatureImagePictureBox.Image.Dispose();
				foreach (string path in this.tempFiles)
				{
					File.Delete(path);
				}
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reloads the store each time the list opens, so certificates added while the dialog is
		/// open become visible.
		/// </summary>
		private void CertificateComboBox_DropDown(object sender, EventArgs e)
		{
			this.LoadCertificates();
		}

		/// <summary>
		/// After the settings dialog closes the configuration is re-read from scratch and the
		/// profile list rebuilt, so both signing options and certificate-check settings use the new
		/// values.
		/// </summary>
		private void ConfigButton_Click(object sender, EventArgs e)
		{
			FormConfig formConfig = new FormConfig();
			formConfig.ShowDialog(this);
			formConfig.Dispose();
			this.cryptoConfig = new CryptoConfig();
			this.LoadProfiles();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and positions all controls and wires the event handlers; the certificate list is
		/// a fixed drop-down, and the form is a fixed-size, centered dialog with Enter mapped to
		/// the sign button and Escape to cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SignatureForm));
			this.certificateGroupBox = new GroupBox();
			this.expiryWarningLabel = new Label();
			this.certStatusPictureBox = new PictureBox();
			this.certificateComboBox = new ComboBox();
			this.previewGroupBox = new GroupBox();
			this.previewPanel = new Panel();
			this.signaturePanel = new Panel();
			this.signatureImagePictureBox = new PictureBox();
			this.signatureTextLabel = new Label();
			this.profileComboBox = new ComboBox();
			this.signButton = new Button();
			this.cancelButton = new Button();
			this.toolTip = new ToolTip(this.components);
			this.configButton = new Button();
			this.headerPanel = new Panel();
			this.logoPictureBox = new PictureBox();
			this.titleLabel = new Label();
			this.profileGroupBox = new GroupBox();
			this.statusStrip = new StatusStrip();
			this.statusLabel = new ToolStripStatusLabel();
			this.certificateGroupBox.SuspendLayout();
			((ISupportInitialize)this.certStatusPictureBox).BeginInit();
			this.previewGroupBox.SuspendLayout();
			this.previewPanel.SuspendLayout();
			this.signaturePanel.SuspendLayout();
			((ISupportInitialize)this.signatureImagePictureBox).BeginInit();
			this.headerPanel.SuspendLayout();
			((ISupportInitialize)this.logoPictureBox).BeginInit();
			this.profileGroupBox.SuspendLayout();
			this.statusStrip.SuspendLayout();
			base.SuspendLayout();
			this.certificateGroupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.certificateGroupBox.Controls.Add(this.expiryWarningLabel);
			this.certificateGroupBox.Controls.Add(this.certStatusPictureBox);
			this.certificateGroupBox.Controls.Add(this.certificateComboBox);
			this.certificateGroupBox.Font = new Font(StringTable.ReadString(2213), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.certificateGroupBox.Location = new Point(12, 280);
			this.certificateGroupBox.Name = StringTable.ReadString(2654);
			this.certificateGroupBox.Size = new Size(536, 65);
			this.certificateGroupBox.TabIndex = 0;
			this.certificateGroupBox.TabStop = false;
			this.certificateGroupBox.Text = StringTable.ReadString(13711);
			this.expiryWarningLabel.AutoSize = true;
			this.expiryWarningLabel.Location = new Point(14, 48);
			this.expiryWarningLabel.Name = StringTable.ReadString(14098);
			this.expiryWarningLabel.Size = new Size(0, 13);
			this.expiryWarningLabel.TabIndex = 3;
			this.certStatusPictureBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.certStatusPictureBox.Image = Resources2.alert2;
			this.certStatusPictureBox.Location = new Point(496, 18);
			this.certStatusPictureBox.Name = StringTable.ReadString(13780);
			this.certStatusPictureBox.Size = new Size(24, 24);
			this.certStatusPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.certStatusPictureBox.TabIndex = 2;
			this.certStatusPictureBox.TabStop = false;
			this.toolTip.SetToolTip(this.certStatusPictureBox, StringTable.ReadString(13805));
			this.certificateComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.certificateComboBox.BackColor = SystemColors.Control;
			this.certificateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.certificateComboBox.FormattingEnabled = true;
			this.certificateComboBox.Location = new Point(17, 21);
			this.certificateComboBox.Name = StringTable.ReadString(13854);
			this.certificateComboBox.Size = new Size(464, 21);
			this.certificateComboBox.TabIndex = 0;
			this.certificateComboBox.DropDown += this.CertificateComboBox_DropDown;
			this.certificateComboBox.SelectedIndexChanged += this.CertificateComboBox_SelectedIndexChanged;
			this.previewGroupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.previewGroupBox.Controls.Add(this.previewPanel);
			this.previewGroupBox.Font = new Font(StringTable.ReadString(2213), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.previewGroupBox.Location = new Point(17, 58);
			this.previewGroupBox.Name = StringTable.ReadString(16650);
			this.previewGroupBox.Size = new Size(503, 152);
			this.previewGroupBox.TabIndex = 4;
			this.previewGroupBox.TabStop = false;
			this.previewGroupBox.Text = StringTable.ReadString(9087);
			this.previewPanel.BackColor = Color.White;
			this.previewPanel.Controls.Add(this.signaturePanel);
			this.previewPanel.Location = new Point(43, 23);
			this.previewPanel.Name = StringTable.ReadString(16706);
			this.previewPanel.Size = new Size(427, 116);
			this.previewPanel.TabIndex = 6;
			this.signaturePanel.BackColor = SystemColors.ControlLightLight;
			this.signaturePanel.BorderStyle = BorderStyle.FixedSingle;
			this.signaturePanel.Controls.Add(this.signatureImagePictureBox);
			this.signaturePanel.Controls.Add(this.signatureTextLabel);
			this.signaturePanel.Location = new Point(90, 5);
			this.signaturePanel.Name = StringTable.ReadString(1986);
			this.signaturePanel.Size = new Size(252, 106);
			this.signaturePanel.TabIndex = 4;
			this.signatureImagePictureBox.Cursor = Cursors.Hand;
			this.signatureImagePictureBox.Image = Resources2.quoc_huy_vietnam;
			this.signatureImagePictureBox.Location = new Point(1, 2);
			this.signatureImagePictureBox.Name = StringTable.ReadString(19836);
			this.signatureImagePictureBox.Size = new Size(118, 100);
			this.signatureImagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.signatureImagePictureBox.TabIndex = 2;
			this.signatureImagePictureBox.TabStop = false;
			this.signatureTextLabel.Font = new Font(StringTable.ReadString(16719), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.signatureTextLabel.Location = new Point(120, 3);
			this.signatureTextLabel.Name = StringTable.ReadString(9331);
			this.signatureTextLabel.Size = new Size(130, 98);
			this.signatureTextLabel.TabIndex = 3;
			this.signatureTextLabel.Text = StringTable.ReadString(19859);
			this.signatureTextLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.profileComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.profileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.profileComboBox.Font = new Font(StringTable.ReadString(5704), 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.profileComboBox.FormattingEnabled = true;
			this.profileComboBox.Location = new Point(17, 25);
			this.profileComboBox.Name = StringTable.ReadString(20125);
			this.profileComboBox.Size = new Size(503, 27);
			this.profileComboBox.TabIndex = 5;
			this.profileComboBox.SelectedIndexChanged += this.ProfileComboBox_SelectedIndexChanged;
			this.signButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.signButton.Font = new Font(StringTable.ReadString(2213), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 163);
			this.signButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.signButton.Location = new Point(214, 358);
			this.signButton.Name = StringTable.ReadString(13883);
			this.signButton.Size = new Size(129, 37);
			this.signButton.TabIndex = 1;
			this.signButton.Text = StringTable.ReadString(13898);
			this.signButton.UseVisualStyleBackColor = true;
			this.signButton.Click += this.SignButton_Click;
			this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Font = new Font(StringTable.ReadString(2213), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cancelButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.cancelButton.Location = new Point(466, 363);
			this.cancelButton.Name = StringTable.ReadString(13909);
			this.cancelButton.Size = new Size(82, 27);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = StringTable.ReadString(7573);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += this.CancelButton_Click;
			this.toolTip.ToolTipIcon = ToolTipIcon.Info;
			this.configButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.configButton.Font = new Font(StringTable.ReadString(2213), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.configButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.configButton.Location = new Point(12, 363);
			this.configButton.Name = StringTable.ReadString(2717);
			this.configButton.Size = new Size(75, 27);
			this.configButton.TabIndex = 1;
			this.configButton.Text = StringTable.ReadString(2736);
			this.configButton.UseVisualStyleBackColor = true;
			this.configButton.Click += this.ConfigButton_Click;
			this.headerPanel.BackColor = SystemColors.ButtonHighlight;
			this.headerPanel.Controls.Add(this.logoPictureBox);
			this.headerPanel.Controls.Add(this.titleLabel);
			this.headerPanel.Dock = DockStyle.Top;
			this.headerPanel.ForeColor = SystemColors.ControlLightLight;
			this.headerPanel.Location = new Point(0, 0);
			this.headerPanel.Name = StringTable.ReadString(13926);
			this.headerPanel.Size = new Size(568, 55);
			this.headerPanel.TabIndex = 5;
			this.logoPictureBox.Image = Resources2.Veltara;
			this.logoPictureBox.Location = new Point(462, 2);
			this.logoPictureBox.Name = StringTable.ReadString(1999);
			this.logoPictureBox.Size = new Size(102, 52);
			this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.logoPictureBox.TabIndex = 3;
			this.logoPictureBox.TabStop = false;
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new Font(StringTable.ReadString(2213), 12f, FontStyle.Bold, GraphicsUnit.Point, 163);
			this.titleLabel.ForeColor = Color.MidnightBlue;
			this.titleLabel.Location = new Point(12, 16);
			this.titleLabel.Name = StringTable.ReadString(10612);
			this.titleLabel.Size = new Size(220, 20);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = StringTable.ReadString(22079);
			this.profileGroupBox.Controls.Add(this.profileComboBox);
			this.profileGroupBox.Controls.Add(this.previewGroupBox);
			this.profileGroupBox.Location = new Point(12, 64);
			this.profileGroupBox.Name = StringTable.ReadString(11013);
			this.profileGroupBox.Size = new Size(536, 210);
			this.profileGroupBox.TabIndex = 7;
			this.profileGroupBox.TabStop = false;
			this.profileGroupBox.Text = StringTable.ReadString(20193);
			this.statusStrip.Items.AddRange(new ToolStripItem[]
			{
				this.statusLabel
			});
			this.statusStrip.Location = new Point(0, 410);
			this.statusStrip.Name = StringTable.ReadString(2022);
			this.statusStrip.Size = new Size(568, 22);
			this.statusStrip.TabIndex = 8;
			this.statusStrip.Text = StringTable.ReadString(2022);
			this.statusLabel.Name = StringTable.ReadString(14062);
			this.statusLabel.Size = new Size(54, 17);
			this.statusLabel.Text = StringTable.ReadString(14081);
			base.AcceptButton = this.signButton;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ButtonHighlight;
			base.CancelButton = this.cancelButton;
			base.ClientSize = new Size(568, 432);
			base.Controls.Add(this.statusStrip);
			base.Controls.Add(this.profileGroupBox);
			base.Controls.Add(this.headerPanel);
			base.Controls.Add(this.cancelButton);
			base.Controls.Add(this.configButton);
			base.Controls.Add(this.signButton);
			base.Controls.Add(this.certificateGroupBox);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Icon = (Icon)componentResourceManager.GetObject(StringTable.ReadString(2839));
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.MinimumSize = new Size(386, 460);
			base.Name = StringTable.ReadString(22471);
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = StringTable.ReadString(14146);
			base.FormClosing += this.SignatureForm_FormClosing;
			base.Shown += this.SignatureForm_Shown;
			this.certificateGroupBox.ResumeLayout(false);
			this.certificateGroupBox.PerformLayout();
			((ISupportInitialize)this.certStatusPictureBox).EndInit();
			this.previewGroupBox.ResumeLayout(false);
			this.previewPanel.ResumeLayout(false);
			this.signaturePanel.ResumeLayout(false);
			((ISupportInitialize)this.signatureImagePictureBox).EndInit();
			this.headerPanel.ResumeLayout(false);
			this.headerPanel.PerformLayout();
			((ISupportInitialize)this.logoPictureBox).EndInit();
			this.profileGroupBox.ResumeLayout(false);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
