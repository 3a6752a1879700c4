/*
 * Signs a PDF with a certificate from the current user's personal store, chaining up to five
 * signing passes through temporary files. When the dialog is shown it loads layout profiles and
 * certificates. Choosing a certificate starts a background validity check, and its progress
 * reports enable or disable signing while the preview is redrawn from the chosen profile. Signing
 * runs on a second BackgroundWorker that hands each pass to the UI thread with Invoke, in this
 * order: document number, day, month, year, then the main signature, each pass reading the
 * previous pass's output. A clean finish sets DialogResult.OK and leaves the result path in
 * TempOutputPath, and intermediate files are deleted on closing.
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
	internal class SignatureDialog : Form
	{
		/// <summary>
		/// Checks the selected certificate off the UI thread. Its handlers are attached in
		/// _CheckCert and detached on completion, so each run has exactly one set.
		/// </summary>
		private readonly BackgroundWorker backgroundWorkerCheckCert = new BackgroundWorker();

		/// <summary>
		/// Runs the signing chain. Its handlers are attached per run in _StartSign and removed in
		/// its completed handler.
		/// </summary>
		private readonly BackgroundWorker backgroundWorkerSign = new BackgroundWorker();

		/// <summary>
		/// Holds the revocation, TSA, CAdES/CMS and PSS settings plus the layout profiles. It is
		/// replaced with a fresh instance after the settings dialog closes.
		/// </summary>
		private CryptoConfig _config;

		/// <summary>
		/// True only after the latest certificate check succeeded; btSign_Click refuses to sign
		/// while it is false.
		/// </summary>
		private bool _hasInitedCerts;

		/// <summary>
		/// Certificate currently chosen in cbCerts, or null once the combo text is emptied.
		/// </summary>
		private CertInfo _info;

		/// <summary>
		/// Intermediate PDFs and image files to delete when the form closes. The final output is
		/// never added here.
		/// </summary>
		private readonly List<string> _tmpFiles;

		/// <summary>
		/// Selects which passes the signing chain performs. The constructor sets these switches and
		/// nothing changes them later.
		/// </summary>
		private bool signNumber = true;

		private bool signDay = true;

		private bool signMonth;

		private bool signYear;

		private bool signDocument = true;

		/// <summary>
		/// Path of the unsigned input PDF, which is the first pass's source.
		/// </summary>
		private string filin;

		/// <summary>
		/// Text drawn by the number pass; it must be non-empty when signNumber is set.
		/// </summary>
		private string documentNumber;

		/// <summary>
		/// Date split into day, month and year for the date passes. DateTime.MinValue is rejected
		/// when any of those passes is on.
		/// </summary>
		private DateTime m_date;

		/// <summary>
		/// Output of the most recent pass. After a full run it is the final signed PDF, and it is
		/// emptied when a pass fails.
		/// </summary>
		private string outFile;

		private string resultMsg;

		/// <summary>
		/// Layout chosen in cbTypeSignature, captured when Sign is clicked and used by the main
		/// signature pass.
		/// </summary>
		private SignatureProfile signProfile;

		/// <summary>
		/// Profile for the number pass, found among the configured profiles by type; null if none
		/// exists.
		/// </summary>
		private SignatureProfile numberProfile;

		/// <summary>
		/// Profile for the day, month and year passes; null if none exists.
		/// </summary>
		private SignatureProfile dateProfile;

		private IContainer components;

		private GroupBox groupBox1;

		private ComboBox cbCerts;

		private Button btSign;

		private Button btCancel;

		/// <summary>
		/// Status icon for the certificate check; its tooltip carries the check's message.
		/// </summary>
		private PictureBox picAlert;

		/// <summary>
		/// Preview image of the signature layout. Its bitmap is disposed and replaced as profiles
		/// change.
		/// </summary>
		private PictureBox pvH_layout;

		private GroupBox groupBoxChuKyVisiable;

		private Label labelLayout;

		private ToolTip toolTip;

		private Panel panelTrongKhungChon;

		private ComboBox cbTypeSignature;

		private Button btViewCert;

		private Panel panelTong;

		private Label lbCertSignEsial;

		private Panel panelContainer;

		private GroupBox groupBoxKetqua;

		private StatusStrip statusStrip1;

		private ToolStripStatusLabel toolStripStatusLabel1;

		private PictureBox pictureBoxLogoSmallMen;

		/// <summary>
		/// Shows an expiry warning when the chosen certificate has 60 days or less left.
		/// </summary>
		private Label labelHSD;

		/// <summary>
		/// The number and date passes default to number and day only; the main signature defaults
		/// to on.
		/// </summary>
		public SignatureDialog(string fileIn, string documentNumber, DateTime reportDate,
			bool signNumber = true, bool signDay = true, bool signMonth = false, bool signYear = false,
			bool signDocument = true)
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			InitializeComponent();
			// ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
			// true, and both workers report progress.
			backgroundWorkerCheckCert.WorkerReportsProgress = true;
			backgroundWorkerCheckCert.WorkerSupportsCancellation = true;
			backgroundWorkerSign.WorkerReportsProgress = true;
			backgroundWorkerSign.WorkerSupportsCancellation = true;
			filin = fileIn;
			toolTip.SetToolTip(picAlert, StringTable.ReadString(14201));
			toolTip.ToolTipIcon = ToolTipIcon.Warning;

			_tmpFiles = new List<string>();
			// Reads the current settings once; btParams_Click replaces this instance.
			_config = new CryptoConfig();

			this.signNumber = signNumber;
			this.signDay = signDay;
			this.signMonth = signMonth;
			this.signYear = signYear;
			this.signDocument = signDocument;
			this.documentNumber = documentNumber;
			m_date = reportDate;
			Text = SignHelper.AppTitle;
		}

		public string SourceFile
		{
			get { return filin; }
			set { filin = value; }
		}

		/// <summary>
		/// Path of the final signed PDF after a successful run; it is empty after a failed pass.
		/// </summary>
		public string TempOutputPath
		{
			get { return outFile; }
			set { outFile = value; }
		}

		/// <summary>
		/// Failure or cancel text for the caller.
		/// </summary>
		public string LastError
		{
			get { return resultMsg; }
			set { resultMsg = value; }
		}

		public string DocumentNumber
		{
			get { return documentNumber; }
		}

		public DateTime SignDate
		{
			get { return m_date; }
		}

		/// <summary>
		/// Ends in one progress report at 100. A null state or a string means success, and an
		/// Exception means failure. Every status other than Ok and unknown values is turned into an
		/// exception with its own message, so the catch is the only failure path.
		/// </summary>
		private void backgroundWorkerCheckCert_DoWork(object sender, DoWorkEventArgs e)
		{
			// Cancellation is only checked before the check starts. The report at 0 is ignored by
			// the progress handler.
			if (backgroundWorkerCheckCert.CancellationPending)
			{
				e.Cancel = true;
				backgroundWorkerCheckCert.ReportProgress(0, StringTable.ReadString(11495));
				return;
			}
			try
			{
				if (_info == null)
				{
					throw new Exception(StringTable.ReadString(11560));
				}
				// Re-parses the DER bytes into a BouncyCastle certificate and checks it as of now.
				// Online, OCSP and extra CRL sources come from the settings.
				var certChecker = new CertChecker(
					new X509CertificateParser().ReadCertificate(_info.X509.RawData), DateTime.Now, true, true)
				{
					OnlineCheckingAllowed = _config.AllowedOnlineCheckingCert,
					OCSPCheckingAllowed = _config.AllowedOCSPForCheckingSigningCert,
					CrlURLs = _config.AdditionalCrls
				};


				var errorCode = certChecker.Verify();
				switch ((CertChecker.Status)errorCode)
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
					// Ok is the only status that reports a string, which the progress handler
					// treats as success and shows.
					case CertChecker.Status.Ok:
						backgroundWorkerCheckCert.ReportProgress(100, StringTable.ReadString(12334));
						return;
					// Unknown status values report no state, which the handler also treats as
					// success.
					default:
						backgroundWorkerCheckCert.ReportProgress(100);
						return;
				}
			}
			catch (Exception ex)
			{
				// Failures pass the exception object rather than its message, so the handler can
				// tell them apart from success text.
				backgroundWorkerCheckCert.ReportProgress(100, ex);
			}
		}

		/// <summary>
		/// Runs on the UI thread and acts only on the final report at 100.
		/// </summary>
		private void backgroundWorkerCheckCert_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (e.ProgressPercentage == 100)
			{
				labelHSD.Text = "";
				labelHSD.BackColor = Color.White;

				// Success with no message enables signing and sets _hasInitedCerts, then checks
				// how close expiry is.
				if (e.UserState == null)
				{
					toolTip.SetToolTip(picAlert, StringTable.ReadString(12421));
					toolTip.ToolTipIcon = ToolTipIcon.Info;
					btSign.Enabled = true;
					toolStripStatusLabel1.Text = StringTable.ReadString(12462);
					picAlert.Image = Resources2.Ok16;
					btSign.Enabled = true;
					_hasInitedCerts = true;
					// TotalDays is fractional: with 60.5 days left no warning shows, while with 45
					// days left the expiry date appears on a yellow label.
					if ((_info.X509.NotAfter - DateTime.Now).TotalDays <= 60)
					{
						labelHSD.Text = string.Format(StringTable.ReadString(12467), _info.X509.NotAfter.ToString("dd/MM/yyyy"));
						labelHSD.BackColor = Color.Yellow;
						return;
					}
				}
				else
				{
					// A string state is success as well, with the message shown in the tooltip and
					// status bar. The expiry warning is not checked on this path.
					if (e.UserState is string)
					{
						toolTip.SetToolTip(picAlert, (string) e.UserState);
						toolTip.ToolTipIcon = ToolTipIcon.Info;
						btSign.Enabled = true;
						toolStripStatusLabel1.Text = (string) e.UserState;
						picAlert.Image = Resources2.Ok16;
						btSign.Enabled = true;
						_hasInitedCerts = true;
						return;
					}
					// Failure disables Sign and clears _hasInitedCerts, so an earlier success
					// cannot carry over to this certificate.
					if (e.UserState is Exception)
					{
						var exception = e.UserState as Exception;
						toolTip.SetToolTip(picAlert, exception.Message);
						toolTip.ToolTipIcon = ToolTipIcon.Warning;
						btSign.Enabled = false;
						toolStripStatusLabel1.Text = StringTable.ReadString(12611) + exception.Message;
						picAlert.Image = Resources2.alert2;
						_hasInitedCerts = false;
					}
				}
			}
		}

		/// <summary>
		/// Detaching the handlers lets the next _CheckCert attach them again without doubling them.
		/// When the lists hold exactly one certificate and one profile, signing starts without a
		/// click. btSign_Click still applies all its checks, including _hasInitedCerts.
		/// </summary>
		private void backgroundWorkerCheckCert_RunWorkerCompleted(object sender,
			RunWorkerCompletedEventArgs e)
		{
			cbCerts.Enabled = true;
			backgroundWorkerCheckCert.DoWork -= backgroundWorkerCheckCert_DoWork;
			backgroundWorkerCheckCert.ProgressChanged -= backgroundWorkerCheckCert_ProgressChanged;
			backgroundWorkerCheckCert.RunWorkerCompleted -= backgroundWorkerCheckCert_RunWorkerCompleted;
			if (cbCerts.Items.Count == 1 && cbTypeSignature.Items.Count == 1)
			{
				btSign_Click(null, null);
			}
		}

		/// <summary>
		/// Returns at once while a check is running, so a selection made during a check does not
		/// start a second one. Sign and the certificate list stay disabled until the check
		/// completes.
		/// </summary>
		private void _CheckCert()
		{
			if (backgroundWorkerCheckCert.IsBusy)
			{
				return;
			}
			// Processes pending window messages before the worker starts.
			Application.DoEvents();

			backgroundWorkerCheckCert.DoWork += backgroundWorkerCheckCert_DoWork;
			backgroundWorkerCheckCert.ProgressChanged += backgroundWorkerCheckCert_ProgressChanged;
			backgroundWorkerCheckCert.RunWorkerCompleted += backgroundWorkerCheckCert_RunWorkerCompleted;
			backgroundWorkerCheckCert.RunWorkerAsync();
			picAlert.Image = Resources2.loading2;
			btSign.Enabled = false;
			cbCerts.Enabled = false;
		}

		/// <summary>
		/// Lists only certificates whose key usage includes NonRepudiation. Certificates CertInfo
		/// cannot read are logged and skipped. OpenExistingOnly means the store is not created if
		/// it is absent.
		/// </summary>
		private void _LoadCerts()
		{
			// This runs again on each drop-down, so the list reflects the store's current
			// contents.
			cbCerts.Items.Clear();
			var x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			x509Store.Open(OpenFlags.OpenExistingOnly);
			var certificateEnumerator = x509Store.Certificates.GetEnumerator();
			while (certificateEnumerator.MoveNext())
			{
				var cert = certificateEnumerator.Current;
				try
				{
					var info = new CertInfo(cert);
					if ((info.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
					{
						cbCerts.Items.Add(info);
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
		/// Offers only profiles of the PROFILE_TYPE_TO_CHUC type. Number and date profiles are kept
		/// out of this list and are picked up by _LoadStampProfiles.
		/// </summary>
		private void _LoadPDFTypeSignature()
		{
			cbTypeSignature.Items.Clear();
			foreach (var signProfile in _config.PdfSignerProfiles)
			{
				if (signProfile.ProfileType == SignatureProfile.PROFILE_TYPE_TO_CHUC)
				{
					cbTypeSignature.Items.Add(signProfile);
				}
			}
		}


		/// <summary>
		/// Redraws the preview from a profile. A null cert shows placeholder texts, so the preview
		/// works before any certificate is chosen. Modes other than the three handled keep the
		/// previous arrangement.
		/// </summary>
		private void DisplayOnLayout(CertInfo cert, SignatureProfile signpf)
		{
			if (signpf.Mode == LayoutMode.OnlyText)
			{
				labelLayout.Visible = true; labelLayout.Dock = DockStyle.Fill;
				pvH_layout.Visible = false;
			}
			else
				if (signpf.Mode == LayoutMode.OnlyImage)
				{
					labelLayout.Visible = false;
					pvH_layout.Visible = true;
					pvH_layout.Dock = DockStyle.Fill;
				}
				else
					if (signpf.Mode == LayoutMode.LeftImage)
					{
						labelLayout.Visible = true;
						labelLayout.Dock = DockStyle.None;
						// Matches the designer layout: the image sits on the left, 118 wide, and
						// the text starts at x 120 in the 252-wide panel.
						labelLayout.Location = new Point(120, 3);
						labelLayout.Size = new Size(130, 98);
						pvH_layout.Visible = true;
						pvH_layout.Dock = DockStyle.None;
						pvH_layout.Location = new Point(1, 2);
						pvH_layout.Size = new Size(118, 100);
					}
			if (signpf.Mode != LayoutMode.OnlyImage)
			{
				// Font sizes here are in pixels.
				var fontSize = 5f;
				string org, email;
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

				var description = new StringBuilder();
				// Number and date profile types get fixed text at 14 px. Every other type builds
				// one line per enabled field, each preceded by a newline, at 9 px (fontSize 8 plus
				// 1).
				switch (signpf.ProfileType)
				{
					case SignatureProfile.PROFILE_TYPE_SO_CV_DI:
						description.Append(StringTable.ReadString(19244));
						fontSize = 14f;
						labelLayout.Font = new Font("Times New Roman", fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
						break;
					case SignatureProfile.PROFILE_TYPE_NGAY_CV_DI:
						description.Append(DateTime.Now.ToString(StringTable.ReadString(19267)));
						fontSize = 14f;
						labelLayout.Font = new Font("Times New Roman", fontSize, FontStyle.Italic, GraphicsUnit.Pixel);
						break;
					default:
						if (signpf.ShowLabel)
						{
							if (signpf.ShowOrg)
							{
								description.Append(Environment.NewLine);
								description.Append(StringTable.ReadString(19288));
								description.Append(org);
							}
							// Email is skipped when it is empty, even if the profile asks for it.
							if (signpf.ShowEmail && !string.IsNullOrEmpty(email))
							{
								description.Append(Environment.NewLine);
								description.Append(StringTable.ReadString(19307));
								description.Append(email);
							}

							if (signpf.ShowDate)
							{
								description.Append(Environment.NewLine);
								description.Append(StringTable.ReadString(6033));
								// The date text uses a culture named in the string table with a
								// fixed day/month/year pattern.
								description.Append(DateTime.Now.ToString("dd/MM/yyyy",
									CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
							}
						}
						else
						{
							if (signpf.ShowOrg)
							{
								description.Append(Environment.NewLine);
								description.Append(org);
							}
							if (signpf.ShowEmail && !string.IsNullOrEmpty(email))
							{
								description.Append(Environment.NewLine);
								description.Append(email);
							}
							if (signpf.ShowDate)
							{
								description.Append(Environment.NewLine);
								description.Append(DateTime.Now.ToString("dd/MM/yyyy",
									CultureInfo.CreateSpecificCulture(StringTable.ReadString(19365))));
							}
						}
						fontSize = 8f;
						labelLayout.Font = new Font("Times New Roman", fontSize + 1, FontStyle.Regular, GraphicsUnit.Pixel);
						labelLayout.TextAlign = ContentAlignment.TopLeft;
						break;
				}
				labelLayout.Text = description.ToString();
			}
			if (signpf.Mode != LayoutMode.OnlyText)
			{
				// A profile image that cannot be decoded falls back to the built-in image. The old
				// bitmap is disposed before the new one is set.
				if (!string.IsNullOrEmpty(signpf.Image))
				{
					try
					{
						pvH_layout.Image.Dispose();
						pvH_layout.Image = CryptoConfig.Base64ToBitmap(signpf.Image);
					}
					catch
					{
						pvH_layout.Image = Resources2.quoc_huy_vietnam;
					}
				}
				else
				{
					try
					{
						pvH_layout.Image.Dispose();
						pvH_layout.Image = Resources2.quoc_huy_vietnam;
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Selecting a certificate starts its validity check and refreshes the preview. The catch
		/// swallows preview errors, such as the NullReferenceException raised when no profile is
		/// selected yet.
		/// </summary>
		private void cbCerts_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbCerts.SelectedItem == null)
			{
				return;
			}
			_info = cbCerts.SelectedItem as CertInfo;
			picAlert.Image = Resources2.loading2;
			_CheckCert();
			try
			{
				var profile = cbTypeSignature.SelectedItem as SignatureProfile;
				DisplayOnLayout(_info, profile);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only an empty text counts. Clearing the selection drops _info and shows the
		/// no-certificate warning in both tooltip and status bar.
		/// </summary>
		private void cbCerts_TextChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(cbCerts.Text))
			{
				return;
			}
			_info = null;
			picAlert.Image = Resources2.alert2;
			toolTip.SetToolTip(picAlert, StringTable.ReadString(12644));
			toolTip.ToolTipIcon = ToolTipIcon.Warning;

			toolStripStatusLabel1.Text = StringTable.ReadString(12644);
		}

		/// <summary>
		/// Redraws the preview for the newly chosen layout with the current certificate, which may
		/// still be null.
		/// </summary>
		private void cbTypeSignature_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbTypeSignature.SelectedItem != null)
			{
				if (cbTypeSignature.SelectedItem is SignatureProfile)
				{
					var signProfile = cbTypeSignature.SelectedItem as SignatureProfile;
					DisplayOnLayout(_info, signProfile);
				}
			}
		}

		/// <summary>
		/// Profiles are loaded before certificates, so selecting the first certificate can draw its
		/// preview with a layout.
		/// </summary>
		private void SignatureDialog_Shown(object sender, EventArgs e)
		{
			TopMost = true;
			Application.DoEvents();
			_LoadPDFTypeSignature();
			if (cbTypeSignature.Items.Count > 0)
			{
				cbTypeSignature.SelectedIndex = 0;
			}
			_LoadCerts();
			if (cbCerts.Items.Count > 0)
			{
				cbCerts.SelectedIndex = 0;
			}
			_LoadStampProfiles();
			TopMost = false;
		}

		/// <summary>
		/// If several profiles share a type, the last one in the configuration wins.
		/// </summary>
		private void _LoadStampProfiles()
		{
			foreach (var signpf in _config.PdfSignerProfiles)
			{
				if (signpf.ProfileType == SignatureProfile.PROFILE_TYPE_SO_CV_DI)
				{
					numberProfile = signpf;
				}
				else if (signpf.ProfileType == SignatureProfile.PROFILE_TYPE_NGAY_CV_DI)
				{
					dateProfile = signpf;
				}
			}
		}

		/// <summary>
		/// Returns at once while a run is in progress. Controls stay disabled and the wait cursor
		/// shows until the completed handler restores them.
		/// </summary>
		private void _StartSign()
		{
			if (backgroundWorkerSign.IsBusy)
			{
				return;
			}
			Application.DoEvents();
			backgroundWorkerSign.DoWork += backgroundWorkerSign_DoWork;
			backgroundWorkerSign.ProgressChanged += backgroundWorkerSign_ProgressChanged;
			backgroundWorkerSign.RunWorkerCompleted += backgroundWorkerSign_RunWorkerCompleted;
			backgroundWorkerSign.RunWorkerAsync();
			btSign.Enabled = false;
			cbCerts.Enabled = false;
			cbTypeSignature.Enabled = false;
			toolStripStatusLabel1.Text = StringTable.ReadString(12699);
			Cursor = Cursors.WaitCursor;
		}

		/// <summary>
		/// DoWork leaves e.Result null only when every pass succeeded. Setting DialogResult.OK then
		/// closes a dialog shown with ShowDialog. After a failure the dialog stays open for another
		/// attempt.
		/// </summary>
		private void backgroundWorkerSign_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Cursor = Cursors.Default;
			btSign.Enabled = true;
			cbCerts.Enabled = true;
			cbTypeSignature.Enabled = true;
			backgroundWorkerSign.DoWork -= backgroundWorkerSign_DoWork;
			backgroundWorkerSign.ProgressChanged -= backgroundWorkerSign_ProgressChanged;
			backgroundWorkerSign.RunWorkerCompleted -= backgroundWorkerSign_RunWorkerCompleted;
			if (e.Result == null)
			{
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// An Exception state stores the formatted message in resultMsg, logs it and deletes the
		/// partial output, so TempOutputPath ends empty. Other non-null reports are step messages
		/// for the status bar. The final report at 100 carries no state and changes nothing.
		/// </summary>
		private void backgroundWorkerSign_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (e.UserState is Exception)
			{
				var exception = e.UserState as Exception;
				resultMsg = string.Format(StringTable.ReadString(12796), exception.Message);
				toolStripStatusLabel1.Text = resultMsg;
				SignHelper.LogError(exception, true);
				if (File.Exists(outFile))
				{
					File.Delete(outFile);
				}
				outFile = "";
				return;
			}
			if (e.UserState != null)
			{
				toolStripStatusLabel1.Text = (string) e.UserState;
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Passes run in a fixed order, each reading the previous output and writing a new temp
		/// file, with that previous output queued for deletion. For example, with only number and
		/// main signature on, the number pass writes T1, the main pass reads T1 (queued) and writes
		/// T2, and outFile ends as T2. Progress goes 10, 20, then 100. If the number pass is off,
		/// the first pass that runs reads the original file.
		/// </summary>
		private void backgroundWorkerSign_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				var sourcePath = filin;
				outFile = "";
				var progress = 0;
				if (signNumber)
				{
					progress += 10;
					backgroundWorkerSign.ReportProgress(progress, StringTable.ReadString(19423));
					// GetTempFileName creates the file at once, so every pass gets its own path.
					outFile = Path.GetTempFileName();
					// The signing passes run on the UI thread through Invoke. Invoke blocks this
					// worker until the pass finishes and rethrows its exception here, so passes
					// never overlap.
					Invoke((MethodInvoker) (() => _SignNumber(sourcePath, outFile, documentNumber)));
				}
				if (signDay)
				{
					progress += 10;
					backgroundWorkerSign.ReportProgress(progress, StringTable.ReadString(22602));
					var dayInput = sourcePath;
					// outFile is non-empty only when an earlier pass ran. In that case its output
					// becomes this pass's input and turns into a temporary file.
					if (!string.IsNullOrEmpty(outFile))
					{
						dayInput = outFile;
						_tmpFiles.Add(dayInput);
					}
					outFile = Path.GetTempFileName();
					Invoke((MethodInvoker) (() => _SignDay(dayInput, outFile)));
				}
				if (signMonth)
				{
					progress += 10;
					backgroundWorkerSign.ReportProgress(progress, StringTable.ReadString(22695));
					var monthInput = sourcePath;
					if (!string.IsNullOrEmpty(outFile))
					{
						monthInput = outFile;
						_tmpFiles.Add(monthInput);
					}
					outFile = Path.GetTempFileName();
					Invoke((MethodInvoker) (() => _SignMonth(monthInput, outFile)));
				}
				if (signYear)
				{
					progress += 10;
					backgroundWorkerSign.ReportProgress(progress, StringTable.ReadString(22790));
					var yearInput = sourcePath;
					if (!string.IsNullOrEmpty(outFile))
					{
						yearInput = outFile;
						_tmpFiles.Add(yearInput);
					}
					outFile = Path.GetTempFileName();
					Invoke((MethodInvoker) (() => _SignYear(yearInput, outFile)));
				}
				if (signDocument)
				{
					progress += 10;
					backgroundWorkerSign.ReportProgress(progress, StringTable.ReadString(12813));
					var sealInput = sourcePath;
					if (!string.IsNullOrEmpty(outFile))
					{
						sealInput = outFile;
						_tmpFiles.Add(sealInput);
					}
					outFile = Path.GetTempFileName();
					Invoke((MethodInvoker) (() => _SignDocument(sealInput, outFile)));
				}
				backgroundWorkerSign.ReportProgress(100);
			}
			catch (Exception ex)
			{
				// Mono's Invoke wraps what the call throws, which .NET's throws as it is: the message is the call's.
				ex = (ex as System.Reflection.TargetInvocationException)?.InnerException ?? ex;
				// Setting Result marks the run as failed for the completed handler. The report
				// carries the exception so the progress handler records and logs it.
				e.Result = ex;
				backgroundWorkerSign.ReportProgress(100, ex);
			}
		}

		/// <summary>
		/// Places the number just right of the first occurrence of an anchor text found by
		/// PdfTextFinder; finding no occurrence is an error. Every failure is rethrown wrapped with
		/// a pass-specific message.
		/// </summary>
		private void _SignNumber(string fileInput, string outPut, string description)
		{
			try
			{
				var matches = PdfTextFinder.FindText(fileInput, StringTable.ReadString(17517), 0, true);
				if (matches.Count == 0)
				{
					throw new Exception(StringTable.ReadString(22881));
				}
				var match = matches[0];
				var pdfSigner = new PdfSigner(fileInput, outPut, _info.X509)
				{
					SignatureDescription = description,
					Reason = string.Format(StringTable.ReadString(12914), _info.ToString()),
					Location = _info.Location,
					Contact = SignHelper.ProductFullName
				};
				// Text-only appearance: the description is the number itself.
				pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.DESCRIPTION;
				pdfSigner.DescriptionFontSize = numberProfile.FontSize;
				pdfSigner.RSAPSSMode = _config.IsPSS;
				iText.Signatures.TSAClientBouncyCastle tsaClient = null;
				// A TSA client is built only when enabled; otherwise it stays null and no
				// timestamp is requested.
				if (_config.UsedTsa)
				{
					tsaClient = new iText.Signatures.TSAClientBouncyCastle(
						_config.TsaAddress, null,
						null, 4096,
						"");
				}
				if (_config.UsedCAdES)
				{
					pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
				}
				else
				{
					pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
				}
				// A profile FontSize of 0 means 13 for measuring and an offset of 2. Otherwise the
				// offset is ceil(26 / FontSize), so 13 gives 2 and 10 gives 3. With the anchor at
				// X 300, width 40, Y 500 and offset 2, the box starts at (342, 497) and is the
				// text size plus 10 by 7.
				var fontSize = numberProfile.FontSize == 0 ? 13 : numberProfile.FontSize;
				var width = (int) PdfTextFinder.GetTextWidth((float) fontSize, description);
				// The measured line height loses half a unit before truncation, so 15.4 becomes
				// 14.
				var height = (int) (PdfTextFinder.GetLineHeight((float) fontSize, description) - 0.5f);
				var offset = numberProfile.FontSize == 0 ? 2 : (int) Math.Ceiling(26f / numberProfile.FontSize);
				var location = match.Locations[0];
				pdfSigner.Sign(match.Page, (int) (location.X + location.Width + 2f), (int) location.Y - offset - 1,
					width + 10, height + 7, tsaClient, null);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(StringTable.ReadString(19492), ex.Message), ex);
			}
		}

		private void _SignDay(string fileInput, string outPut)
		{
			try
			{
				// The day number is formatted with a format string from the string table; the
				// month uses the same one.
				var text = m_date.Day.ToString(StringTable.ReadString(20512));
				_SignDatePart(fileInput, outPut, StringTable.ReadString(23021), text);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(StringTable.ReadString(20269), ex.Message), ex);
			}
		}

		private void _SignMonth(string fileInput, string outPut)
		{
			try
			{
				var text = m_date.Month.ToString(StringTable.ReadString(20512));
				_SignDatePart(fileInput, outPut, StringTable.ReadString(23032), text);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(StringTable.ReadString(23045), ex.Message), ex);
			}
		}

		private void _SignYear(string fileInput, string outPut)
		{
			try
			{
				// The year is written in full with default formatting.
				var text = m_date.Year.ToString();
				_SignDatePart(fileInput, outPut, StringTable.ReadString(23148), text);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(StringTable.ReadString(23157), ex.Message), ex);
			}
		}

		/// <summary>
		/// Places the main signature relative to the signer name from the profile and, when it is
		/// found, a marker text. The marker is "[ky_truoc]" unless the profile supplies its own
		/// text in AdditionalInfo. An empty signer name, no occurrence of it, or no usable page is
		/// an error.
		/// </summary>
		private void _SignDocument(string fileInput, string outPut)
		{
			var markerMissing = 0;
			var signPage = 1;
			int X, Y;
			X = Y = 0;
			if (string.IsNullOrEmpty(signProfile.SignerName))
			{
				throw new ArgumentException(StringTable.ReadString(21271));
			}
			var nameMatches =
				PdfTextFinder.FindText(fileInput, signProfile.SignerName, 0, true);
			if (nameMatches.Count == 0)
			{
				throw new Exception(StringTable.ReadString(21396));
			}

			List<PdfTextFinder.PageMatch> markerMatches = null;
			if (string.IsNullOrEmpty(signProfile.AdditionalInfo))
			{
				markerMatches = PdfTextFinder.FindText(fileInput, "[ky_truoc]", 0, true);
			}
			else
			{
				markerMatches = PdfTextFinder.FindText(fileInput, signProfile.AdditionalInfo, 0, true);
			}
			if (markerMatches.Count == 0)
			{
				markerMissing = 1;
			}
			var positionFound = false;
			// Name matches are scanned from the last backwards. With a marker, only matches on the
			// page of the marker's first match count. Within one match, the last location with X
			// of at least 200 and Y smaller than the marker's wins; if none qualifies, the match's
			// first location is used. Without a marker, the last location of the last match is
			// taken.
			for (var i = nameMatches.Count - 1; i >= 0; i--)
			{
				var nameMatch = nameMatches[i];
				if (markerMissing == 0 && nameMatch.Page != markerMatches[0].Page)
				{
					continue;
				}
				var location = nameMatch.Locations[0];
				for (var j = nameMatch.Locations.Count - 1; j >= 0; j--)
				{
					var candidate = nameMatch.Locations[j];
					if (markerMissing == 0)
					{
						if (candidate.X < 200f)
						{
							continue;
						}
						if (!(candidate.Y < markerMatches[0].Locations[0].Y))
						{
							continue;
						}
						location = candidate;
						break;
					} else
					{
						location = candidate;
						break;
					}
				}
				signPage = nameMatch.Page;
				// The box is centred on the name's X, shifted 20 further left, and offset two text
				// heights plus 10 in Y. A name at (320, 150) with height 12 and a signature width
				// of 200 gives X 200 and Y 184.
				X = (int) (location.X - signProfile.SignatureWidth/2) - 20;
				Y = (int) (location.Y + 2f*location.Height) + 10;
				positionFound = true;
				break;
			}
			if (!positionFound)
			{
				throw new Exception(StringTable.ReadString(21530));
			}
			Bitmap signatureImage = null;
			try
			{
				// The image goes through a temp file read back with Image.FromFile, which keeps
				// that file locked until signatureImage is disposed in the finally block. The file
				// is deleted on closing.
				var imageFile = Path.GetTempFileName();
				_tmpFiles.Add(imageFile);
				Bitmap profileImage = null;
				try
				{
					// A missing or undecodable profile image falls back to the built-in image.
					profileImage = CryptoConfig.Base64ToBitmap(signProfile.Image);
				}
				catch
				{
					profileImage = Resources2.quoc_huy_vietnam;
				}
				profileImage.Save(imageFile);
				profileImage.Dispose();
				signatureImage = (Bitmap) Image.FromFile(imageFile);
				var pdfSigner = new PdfSigner(fileInput, outPut, _info.X509)
				{
					Reason = string.Format(StringTable.ReadString(12914), _info.ToString()),
					Location = _info.Location,
					Contact = SignHelper.ProductFullName
				};

				var signatureDescription = PdfSigner.GetDefaultDescription(_info.X509, signProfile.ShowLabel,
					signProfile.ShowEmail, signProfile.ShowOrg, signProfile.ShowDate);

				pdfSigner.SignatureDescription = signatureDescription;
				// OnlyText draws just the description, OnlyImage just the image, and any other
				// mode draws both.
				switch (signProfile.Mode)
				{
					case LayoutMode.OnlyText:
						pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.DESCRIPTION;
						break;
					case LayoutMode.OnlyImage:
						pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.GRAPHIC;
						pdfSigner.SignatureImage = CryptoConfig.BitmapToImage(signatureImage);
						break;
					default:
						pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.GRAPHIC_AND_DESCRIPTION;
						pdfSigner.SignatureImage = CryptoConfig.BitmapToImage(signatureImage);
						break;
				}
				pdfSigner.RSAPSSMode = _config.IsPSS;
				pdfSigner.DescriptionFontSize = signProfile.FontSize;
				iText.Signatures.TSAClientBouncyCastle tsaClient = null;
				if (_config.UsedTsa)
				{
					tsaClient = new iText.Signatures.TSAClientBouncyCastle(
						_config.TsaAddress, null,
						null, 4096,
						"");
				}

				if (_config.UsedCAdES)
				{
					pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
				}
				else
				{
					pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
				}

				pdfSigner.Sign(
					signPage, X, Y, signProfile.SignatureWidth,
					signProfile.SignatureHeight, tsaClient, null);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(StringTable.ReadString(12980), ex.Message), ex);
			}
			finally
			{
				if (signatureImage != null)
				{
					signatureImage.Dispose();
				}
			}
		}

		/// <summary>
		/// Shared by the day, month and year passes. It signs once, right of the first anchor
		/// occurrence at X 250 or more, scanning matches in order and skipping occurrences further
		/// left. Finding no anchor and finding no qualifying occurrence raise different errors.
		/// Placement uses the number pass's offset rule, with italic text and a box 6 rather than 7
		/// taller than the text.
		/// </summary>
		private void _SignDatePart(string fileInput, string outPut, string anchorText, string value)
		{
			var matches = PdfTextFinder.FindText(fileInput, anchorText, 0, true);
			if (matches.Count == 0)
			{
				throw new Exception(StringTable.ReadString(23402));
			}
			var signed = false;
			foreach (var match in matches)
			{
				foreach (var location in match.Locations)
				{
					if (location.X < 250f)
					{
						continue;
					}
					signed = true;
					var pdfSigner = new PdfSigner(fileInput, outPut, _info.X509)
					{
						SignatureDescription = value,
						Reason = string.Format(StringTable.ReadString(12914), _info.ToString()),
						Location = _info.Location,
						Contact = SignHelper.ProductFullName
					};
					pdfSigner.RenderingMode = iText.Signatures.PdfSignatureAppearance.RenderingMode.DESCRIPTION;
					pdfSigner.DescriptionFontSize = dateProfile.FontSize;
					pdfSigner.DescriptionStyleItalic = true;
					pdfSigner.RSAPSSMode = _config.IsPSS;
					iText.Signatures.TSAClientBouncyCastle tsaClient = null;
					if (_config.UsedTsa)
					{
						tsaClient = new iText.Signatures.TSAClientBouncyCastle(
							_config.TsaAddress, null,
							null, 4096,
							"");
					}
					if (_config.UsedCAdES)
					{
						pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CADES;
					}
					else
					{
						pdfSigner.Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
					}
					var fontSize = dateProfile.FontSize == 0 ? 13 : dateProfile.FontSize;
					var width = (int) PdfTextFinder.GetTextWidth(fontSize, value);
					var height = (int) PdfTextFinder.GetLineHeight(fontSize, value);
					var offset = dateProfile.FontSize == 0 ? 2 : (int) Math.Ceiling(26f / dateProfile.FontSize);
					pdfSigner.Sign(match.Page, (int) (location.X + location.Width + 2f), (int) location.Y - offset - 1,
						width + 10, height + 6, tsaClient, null);
					// One signature per pass: this break and the check below leave both loops.
					break;
				}
				if (signed)
				{
					break;
				}
			}
			if (!signed)
			{
				throw new Exception(StringTable.ReadString(23550));
			}
		}

		/// <summary>
		/// Validates in a fixed order and reports the first problem in the status bar, signing
		/// nothing. The order is: no check or run busy, number text and profile, date and date
		/// profile, layout profile, certificate, then a successful check. Only the last failure
		/// also sets resultMsg. Automatic signing calls this with null arguments.
		/// </summary>
		private void btSign_Click(object sender, EventArgs e)
		{
			Application.DoEvents();
			resultMsg = "";
			if (backgroundWorkerCheckCert.IsBusy)
			{
				toolStripStatusLabel1.Text = StringTable.ReadString(13144);
				return;
			}
			if (backgroundWorkerSign.IsBusy)
			{
				toolStripStatusLabel1.Text = StringTable.ReadString(13249);
				return;
			}
			if (signNumber)
			{
				if (string.IsNullOrEmpty(documentNumber))
				{
					toolStripStatusLabel1.Text = StringTable.ReadString(19569);
					return;
				}
				if (numberProfile == null)
				{
					toolStripStatusLabel1.Text = StringTable.ReadString(18203);
					return;
				}
			}
			if (signDay || signMonth || signYear)
			{
				if (m_date == DateTime.MinValue)
				{
					toolStripStatusLabel1.Text = StringTable.ReadString(23686);
					return;
				}
				if (dateProfile == null)
				{
					toolStripStatusLabel1.Text = StringTable.ReadString(18361);
					return;
				}
			}
			if (cbTypeSignature.Items.Count <= 0)
			{
				toolStripStatusLabel1.Text = StringTable.ReadString(22167);
				return;
			}
			if (cbTypeSignature.SelectedItem == null)
			{
				toolStripStatusLabel1.Text = StringTable.ReadString(22319);
				return;
			}
			signProfile = cbTypeSignature.SelectedItem as SignatureProfile;
			if (cbCerts.Items.Count <= 0)
			{
				toolStripStatusLabel1.Text = StringTable.ReadString(13342);
				return;
			}
			if (cbCerts.SelectedItem == null)
			{
				toolStripStatusLabel1.Text = StringTable.ReadString(13411);
				return;
			}
			if (!_hasInitedCerts)
			{
				resultMsg = StringTable.ReadString(13516);
				toolStripStatusLabel1.Text = StringTable.ReadString(13587);
				return;
			}
			_StartSign();
		}

		/// <summary>
		/// Sets a cancel message only when no earlier error text exists, so an error is kept.
		/// btCancel also carries DialogResult.Cancel.
		/// </summary>
		private void btCancel_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(resultMsg))
			{
				resultMsg = StringTable.ReadString(13660);
			}
			Close();
		}

		/// <summary>
		/// Frees the preview bitmap and deletes queued intermediate files. Any error is swallowed
		/// so closing goes on, but deletion stops at the first file that fails. The final output is
		/// not in the list and survives.
		/// </summary>
		private void SignatureDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				pvH_layout.Image.Dispose();
				foreach (var text in _tmpFiles)
				{
					File.Delete(text);
				}
			}
			catch (Exception)
			{
			}
		}

		private void cbCerts_DropDown(object sender, EventArgs e)
		{
			_LoadCerts();
		}


		/// <summary>
		/// Opens the settings dialog modally, then reloads the settings and the layout list so
		/// changed profiles appear. btViewCert's Click is wired here.
		/// </summary>
		private void btParams_Click(object sender, EventArgs e)
		{
			var formConfig = new FormConfig();
			formConfig.ShowDialog(this);
			formConfig.Dispose();

			_config = new CryptoConfig();
			_LoadPDFTypeSignature();
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes designer-owned components such as the tooltip.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls while layout is suspended and hooks the combo, button
		/// and form events: Shown loads the lists and FormClosing cleans up. It also makes Sign the
		/// Enter button and Cancel the Escape button.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			var componentResourceManager = new ComponentResourceManager(typeof (SignatureDialog));
			groupBox1 = new GroupBox();
			picAlert = new PictureBox();
			cbCerts = new ComboBox();
			groupBoxChuKyVisiable = new GroupBox();
			panelContainer = new Panel();
			panelTrongKhungChon = new Panel();
			pvH_layout = new PictureBox();
			labelLayout = new Label();
			cbTypeSignature = new ComboBox();
			btSign = new Button();
			btCancel = new Button();
			toolTip = new ToolTip(components);
			btViewCert = new Button();
			panelTong = new Panel();
			pictureBoxLogoSmallMen = new PictureBox();
			lbCertSignEsial = new Label();
			groupBoxKetqua = new GroupBox();
			statusStrip1 = new StatusStrip();
			toolStripStatusLabel1 = new ToolStripStatusLabel();
			labelHSD = new Label();
			groupBox1.SuspendLayout();
			((ISupportInitialize) picAlert).BeginInit();
			groupBoxChuKyVisiable.SuspendLayout();
			panelContainer.SuspendLayout();
			panelTrongKhungChon.SuspendLayout();
			((ISupportInitialize) pvH_layout).BeginInit();
			panelTong.SuspendLayout();
			((ISupportInitialize) pictureBoxLogoSmallMen).BeginInit();
			groupBoxKetqua.SuspendLayout();
			statusStrip1.SuspendLayout();
			SuspendLayout();
			groupBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			groupBox1.Controls.Add(labelHSD);
			groupBox1.Controls.Add(picAlert);
			groupBox1.Controls.Add(cbCerts);
			groupBox1.Font = new Font("Times New Roman", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			groupBox1.Location = new Point(12, 280);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(536, 65);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			groupBox1.Text = "Chứng thư số";
			picAlert.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			picAlert.Image = Resources2.alert2;
			picAlert.Location = new Point(496, 17);
			picAlert.Name = "picAlert";
			picAlert.Size = new Size(24, 24);
			picAlert.SizeMode = PictureBoxSizeMode.Zoom;
			picAlert.TabIndex = 2;
			picAlert.TabStop = false;
			toolTip.SetToolTip(picAlert, StringTable.ReadString(13805));
			cbCerts.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			cbCerts.BackColor = SystemColors.Control;
			cbCerts.DropDownStyle = ComboBoxStyle.DropDownList;
			cbCerts.FormattingEnabled = true;
			cbCerts.Location = new Point(17, 20);
			cbCerts.Name = "cbCerts";
			cbCerts.Size = new Size(464, 21);
			cbCerts.TabIndex = 0;
			cbCerts.DropDown += cbCerts_DropDown;
			cbCerts.SelectedIndexChanged += cbCerts_SelectedIndexChanged;
			cbCerts.TextChanged += cbCerts_TextChanged;
			groupBoxChuKyVisiable.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			groupBoxChuKyVisiable.Controls.Add(panelContainer);
			groupBoxChuKyVisiable.Font = new Font("Times New Roman", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			groupBoxChuKyVisiable.Location = new Point(17, 58);
			groupBoxChuKyVisiable.Name = "groupBoxChuKyVisiable";
			groupBoxChuKyVisiable.Size = new Size(503, 152);
			groupBoxChuKyVisiable.TabIndex = 4;
			groupBoxChuKyVisiable.TabStop = false;
			groupBoxChuKyVisiable.Text = "Chữ ký hiển thị trong văn bản";
			panelContainer.BackColor = Color.White;
			panelContainer.Controls.Add(panelTrongKhungChon);
			panelContainer.Location = new Point(43, 23);
			panelContainer.Name = "panelContainer";
			panelContainer.Size = new Size(427, 116);
			panelContainer.TabIndex = 6;
			panelTrongKhungChon.BackColor = SystemColors.ControlLightLight;
			panelTrongKhungChon.BorderStyle = BorderStyle.FixedSingle;
			panelTrongKhungChon.Controls.Add(pvH_layout);
			panelTrongKhungChon.Controls.Add(labelLayout);
			panelTrongKhungChon.Location = new Point(90, 5);
			panelTrongKhungChon.Name = "panelTrongKhungChon";
			panelTrongKhungChon.Size = new Size(252, 106);
			panelTrongKhungChon.TabIndex = 4;
			pvH_layout.Cursor = Cursors.Hand;
			pvH_layout.Image = Resources2.quoc_huy_vietnam;
			pvH_layout.Location = new Point(1, 2);
			pvH_layout.Name = "pvH_layout";
			pvH_layout.Size = new Size(118, 100);
			pvH_layout.SizeMode = PictureBoxSizeMode.Zoom;
			pvH_layout.TabIndex = 2;
			pvH_layout.TabStop = false;
			labelLayout.Font = new Font("Times New Roman", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			labelLayout.Location = new Point(120, 3);
			labelLayout.Name = "labelLayout";
			labelLayout.Size = new Size(130, 98);
			labelLayout.TabIndex = 3;
			labelLayout.Text = "Cruyzen Merkuleaf";
			labelLayout.TextAlign = ContentAlignment.MiddleLeft;
			cbTypeSignature.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			cbTypeSignature.DropDownStyle = ComboBoxStyle.DropDownList;
			cbTypeSignature.Font = new Font("Times New Roman", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			cbTypeSignature.FormattingEnabled = true;
			cbTypeSignature.Location = new Point(17, 25);
			cbTypeSignature.Name = "cbTypeSignature";
			cbTypeSignature.Size = new Size(503, 27);
			cbTypeSignature.TabIndex = 5;
			cbTypeSignature.SelectedIndexChanged += cbTypeSignature_SelectedIndexChanged;
			btSign.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			btSign.Font = new Font("Times New Roman", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 163);
			btSign.ImageAlign = ContentAlignment.MiddleLeft;
			btSign.Location = new Point(214, 357);
			btSign.Name = "btSign";
			btSign.Size = new Size(129, 37);
			btSign.TabIndex = 1;
			btSign.Text = "KÝ";
			btSign.UseVisualStyleBackColor = true;
			btSign.Click += btSign_Click;
			btCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.Font = new Font("Times New Roman", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btCancel.ImageAlign = ContentAlignment.MiddleLeft;
			btCancel.Location = new Point(466, 362);
			btCancel.Name = "btCancel";
			btCancel.Size = new Size(82, 27);
			btCancel.TabIndex = 1;
			btCancel.Text = "Đóng";
			btCancel.UseVisualStyleBackColor = true;
			btCancel.Click += btCancel_Click;
			toolTip.ToolTipIcon = ToolTipIcon.Info;
			btViewCert.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			btViewCert.Font = new Font("Times New Roman", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btViewCert.ImageAlign = ContentAlignment.MiddleLeft;
			btViewCert.Location = new Point(12, 362);
			btViewCert.Name = "btViewCert";
			btViewCert.Size = new Size(75, 27);
			btViewCert.TabIndex = 1;
			btViewCert.Text = "Xem HSCT";
			btViewCert.UseVisualStyleBackColor = true;
			btViewCert.Click += btParams_Click;
			panelTong.BackColor = SystemColors.ButtonHighlight;
			panelTong.Controls.Add(pictureBoxLogoSmallMen);
			panelTong.Controls.Add(lbCertSignEsial);
			panelTong.Dock = DockStyle.Top;
			panelTong.ForeColor = SystemColors.ControlLightLight;
			panelTong.Location = new Point(0, 0);
			panelTong.Name = "panelTong";
			panelTong.Size = new Size(568, 55);
			panelTong.TabIndex = 5;
			pictureBoxLogoSmallMen.Image = Resources2.Veltara;
			pictureBoxLogoSmallMen.Location = new Point(462, 2);
			pictureBoxLogoSmallMen.Name = "pictureBoxLogoSmallMen";
			pictureBoxLogoSmallMen.Size = new Size(102, 52);
			pictureBoxLogoSmallMen.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBoxLogoSmallMen.TabIndex = 3;
			pictureBoxLogoSmallMen.TabStop = false;
			lbCertSignEsial.AutoSize = true;
			lbCertSignEsial.Font = new Font("Times New Roman", 12f, FontStyle.Bold, GraphicsUnit.Point, 163);
			lbCertSignEsial.ForeColor = Color.MidnightBlue;
			lbCertSignEsial.Location = new Point(12, 16);
			lbCertSignEsial.Name = StringTable.ReadString(10612);
			lbCertSignEsial.Size = new Size(220, 20);
			lbCertSignEsial.TabIndex = 0;
			lbCertSignEsial.Text = StringTable.ReadString(22079);
			groupBoxKetqua.Controls.Add(cbTypeSignature);
			groupBoxKetqua.Controls.Add(groupBoxChuKyVisiable);
			groupBoxKetqua.Location = new Point(12, 64);
			groupBoxKetqua.Name = StringTable.ReadString(11013);
			groupBoxKetqua.Size = new Size(536, 210);
			groupBoxKetqua.TabIndex = 7;
			groupBoxKetqua.TabStop = false;
			groupBoxKetqua.Text = StringTable.ReadString(20193);
			statusStrip1.Items.AddRange(new ToolStripItem[] {toolStripStatusLabel1});
			statusStrip1.Location = new Point(0, 426);
			statusStrip1.Name = StringTable.ReadString(2022);
			statusStrip1.Size = new Size(568, 22);
			statusStrip1.TabIndex = 8;
			statusStrip1.Text = StringTable.ReadString(2022);
			toolStripStatusLabel1.Name = StringTable.ReadString(14062);
			toolStripStatusLabel1.Size = new Size(54, 17);
			toolStripStatusLabel1.Text = StringTable.ReadString(14081);
			labelHSD.AutoSize = true;
			labelHSD.Location = new Point(14, 47);
			labelHSD.Name = "labelHSD";
			labelHSD.Size = new Size(0, 13);
			labelHSD.TabIndex = 3;
			AcceptButton = btSign;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.ButtonHighlight;
			CancelButton = btCancel;
			ClientSize = new Size(568, 448);
			Controls.Add(statusStrip1);
			Controls.Add(groupBoxKetqua);
			Controls.Add(panelTong);
			Controls.Add(btCancel);
			Controls.Add(btViewCert);
			Controls.Add(btSign);
			Controls.Add(groupBox1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon) componentResourceManager.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(386, 460);
			Name = "FormSignPdfByProfile";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = StringTable.ReadString(14146);
			FormClosing += SignatureDialog_FormClosing;
			Shown += SignatureDialog_Shown;
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			((ISupportInitialize) picAlert).EndInit();
			groupBoxChuKyVisiable.ResumeLayout(false);
			panelContainer.ResumeLayout(false);
			panelTrongKhungChon.ResumeLayout(false);
			((ISupportInitialize) pvH_layout).EndInit();
			panelTong.ResumeLayout(false);
			panelTong.PerformLayout();
			((ISupportInitialize) pictureBoxLogoSmallMen).EndInit();
			groupBoxKetqua.ResumeLayout(false);
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
