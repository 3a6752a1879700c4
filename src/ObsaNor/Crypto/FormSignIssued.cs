/*
 * Loads one PDF into a signing viewer and lets the user add a signature, a number stamp or a date
 * stamp, each step writing a new temporary PDF. Every successful step opens its output in the
 * viewer, appends it to AllFile and AllFileSigned, stores a pending result with Status 0 and
 * switches btnSign into finish mode. The undo button pops the newest version again. In finish mode
 * btnSign copies the newest version to a path from a save dialog and records that path in
 * FileServer. On closing, a missing or still unsaved result becomes a cancel result, temporary
 * outputs are deleted, and callers read SignResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PdfSigning;
using VELTARA.Config;
using VELTARA.PdfViewer;
using ObsaNor.Services;

namespace ObsaNor.Crypto
{
    public class FormSignIssued: Form
    {
        #region Constants
        private const string START_BUTTON_TEXT = "KÝ SỐ";
        private const string FINISH_BUTTON_TEXT = "HOÀN THÀNH";
        #endregion

        #region Private members

        /// <summary>
        /// Trạng thái các thuộc tính vùng ký
        /// </summary>
        private CryptoConfig m_CONFIG;
        /// <summary>
        /// Số văn bản
        /// </summary>
        private string m_NUMBER;
        /// <summary>
        /// Ngày văn bản
        /// </summary>
        private string m_DATETIME;
        /// <summary>
        /// Đường dẫn file pdf cần ký
        /// </summary>
        private string pdfFilePath;
        /// <summary>
        /// File name part of pdfFilePath, shown in the window title by loadFile.
        /// </summary>
        private string m_fileName;
        /// <summary>
        /// Thông tin kết quả ký
        /// </summary>
        private FileSignResult m_signResult;
        /// <summary>
        /// Vùng ký
        /// </summary>
        private SignatureProfile signerArea;
        /// <summary>
        /// Taken from the profile with ProfileType 2 in OpenButton_Click and required there
        /// whenever any lock option is checked; signerArea comes from ProfileType 1 in the same
        /// loop.
        /// </summary>
        private SignatureProfile qrcodeArea;
        #endregion

        #region Designer members

        private System.ComponentModel.IContainer components;

        private StatusStrip statusStrip1;
        private ToolStripStatusLabel tslStatus;
        private Panel pnlPDF;
        private PdfViewerSigner pdfViewerSigner1;
        private GroupBox grb_issued_date_signer;
        private DateTimePicker dtp_issued_date_signer;
        private GroupBox grb_issued_number_signer;
        private TextBox txtIssuedNumber;
        private Panel pnlLeft;
        private GroupBox grpSignerOptions;
        private CheckBox chk_enable_qr_code;
        private CheckBox ckbLock_certificate;
        private CheckBox ckbLock_position;
        private CheckBox ckbLock_content;
        private CheckBox ckbChk_info_oth;
        private Button previewSignedButton;
        private Button btnSign;
        private Button cancelButton;
        private Label lblhearer;
        private BackgroundWorker bgOpenfile = new BackgroundWorker();
        /// <summary>
        /// Stack of PDF versions: loadFile puts the source at index 0, each successful step appends
        /// its output, and undo removes the last entry. The last element is what the next step
        /// signs and what finish mode saves.
        /// </summary>
        private List<string> AllFile = new List<string>();
        /// <summary>
        /// Holds only step outputs, never the source, so deleteTempFile cannot remove the caller's
        /// file. Undo does not remove entries here, which is why deleteTempFile checks File.Exists
        /// before deleting.
        /// </summary>
        private List<string> AllFileSigned = new List<string>();
        #endregion

        #region Constructor

        /// <summary>
        /// docNum and issuedDate are optional. An empty or unparsable issuedDate falls back to the
        /// current time; for example "abc" fails TryParse, so m_DATETIME becomes now formatted with
        /// DATE_TIME_FORMAT. The PDF is not opened here but in the Shown handler.
        /// </summary>
        public FormSignIssued(string fileName, string docNum = "", string issuedDate = "")
        {
            InitializeComponent();
            AppBootstrap.LocalizationControl();
            this.Tag = "Ký PDF";
            btnSign.Text = "Ký PDF";
            m_CONFIG = new CryptoConfig();

            // These viewer settings must come after InitializeComponent, which sets
            // AllowedOnlineChecking to false and AdditionalCRLs to null.
            pdfViewerSigner1.AllowedOnlineChecking = true;
            //Tập tin phụ thêm vào khi kiểm tra CRLs
            pdfViewerSigner1.AdditionalCRLs = m_CONFIG.AdditionalCrls;

            //Cho phép kiểm tra bằng OCSP khi đủ điều kiện hay không
            pdfViewerSigner1.AllowedOCSPChecking = m_CONFIG.AllowedOCSPForCheckingSigningCert;

            bgOpenfile.WorkerReportsProgress = true;
            bgOpenfile.WorkerSupportsCancellation = true;

            pdfFilePath = fileName;
            m_NUMBER = docNum;
            txtIssuedNumber.Text = docNum;
            if(string.IsNullOrEmpty(issuedDate))
            {
                m_DATETIME = DateTime.Now.ToString(CryptoConfig.DATE_TIME_FORMAT);
                dtp_issued_date_signer.Value = DateTime.Now;
            }
            else
            {
                DateTime date = DateTime.MinValue;
                if(DateTime.TryParse(issuedDate, out date))
                {
                    // A parsed date keeps the caller's string exactly as given rather than
                    // reformatting it with DATE_TIME_FORMAT.
                    m_DATETIME = issuedDate;
                    dtp_issued_date_signer.Value = date;
                }
                else
                {
                    m_DATETIME = DateTime.Now.ToString(CryptoConfig.DATE_TIME_FORMAT);
                    dtp_issued_date_signer.Value = DateTime.Now;
                }
                
            }
            // The viewer reports clicked positions through these events, and each handler passes
            // the page index, lower-left coordinates and rotation to the matching Add method.
            pdfViewerSigner1.FileLoaded += pdfViewerSigner1_FileLoaded;
            pdfViewerSigner1.SignatureAdded += pdfViewerSigner1_SignauAdded;
            pdfViewerSigner1.DateAdded += pdfViewerSigner1_DateAdded;
            pdfViewerSigner1.NumberAdded += pdfViewerSigner1_NumberAdded;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Trả về kết quả ký PDF
        /// </summary>
        public FileSignResult SignResult
        {
            // Stays null until a step, a load failure or closing sets it. FormClosing replaces a
            // null value, so once the form has closed it holds a result.
            get { return m_signResult; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Đặt ảnh chữ ký nếu có cấu hình
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pdfViewerSigner1_FileLoaded(object sender, EventArgs e)
        {
            // Uses the first configured profile with ProfileType 4 and stops there. Any exception
            // while decoding the Base64 image or setting it is swallowed, so the viewer still
            // zooms in.
            try
            { 
                foreach (SignatureProfile profile in m_CONFIG.PdfSignerProfiles)
                {
                    if (profile.ProfileType == 4)
                    {
                        System.Drawing.Image signatureImage = CryptoConfig.Base64ToBitmap(profile.Image);
                        pdfViewerSigner1.SetSignatureImage(signatureImage, profile.SignatureHeight, profile.SignatureHeight);
                        break; 
                    }
                }
            }
            catch { };
            pdfViewerSigner1.ZoomIn();
        }

        private void pdfViewerSigner1_SignauAdded(object sender, AddSignatureEventArgs e)
        {
            AddSignature(e.PageIndex, e.Llx, e.Lly, e.Rotation);
        }

        private void pdfViewerSigner1_NumberAdded(object sender, AddSignatureEventArgs e)
        {
            AddNumber(e.PageIndex, e.Llx, e.Lly, e.Rotation);
        }

        private void pdfViewerSigner1_DateAdded(object sender, AddSignatureEventArgs e)
        {
            AddDate(e.PageIndex, e.Llx, e.Lly, e.Rotation);
        }

        /// <summary>
        /// Runs from the Shown handler. The inner catch handles open and format failures with
        /// Status 21; the outer catch records Status 20 with texts from StringTable. Both catches
        /// show a message, log, and close the form.
        /// </summary>
        private void loadFile()
        {
            try
            {
                try
                {
                    // Added before validation, so AllFile[0] is the source path even when opening
                    // fails.
                    AllFile.Add(pdfFilePath);
                    m_fileName = Path.GetFileName(pdfFilePath);
                    this.Text = String.Format("{0} - [{1}]", SignHelper.AppTitle, m_fileName);
                    // A non-PDF throws here so that it takes the same Status 21 path as a failed
                    // open.
                    if (!VELTARACrypto.PdfSigner.IsPDF(pdfFilePath))
                        throw new Exception("Định đạng tập tin không phải là PDF (.pdf).");

                    pdfViewerSigner1.OpenFile(pdfFilePath, true, true, true);
                }
                catch (Exception exOpen)
                {
                    m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = "Không tải được tập tin PDF", Status = 21 };
                    DialogResult openMessage = MessageBox.Show("Không tải được tập tin PDF", SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    SignHelper.LogError(new Exception("Không tải được tập tin PDF", exOpen), true);
                    // FormClosing keeps this Status 21 result, because it replaces only null
                    // results or Status 0 results with an empty FileServer.
                    this.Close();
                    return;
                }
            }
            catch (Exception exLoad)
            {
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = StringTable.ReadString(14648), Status = 20 };
                DialogResult loadMessage = MessageBox.Show(StringTable.ReadString(14648), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                SignHelper.LogError(new Exception(StringTable.ReadString(14782), exLoad), true);
                this.Close();
            }
            return;
        }

        /// <summary>
        /// Thêm chữ ký vào vị trí đã chọn trên trang
        /// </summary>
        private void AddSignature(int pageIndex, int llx, int lly, int rotation)
        {
            // Signs the newest version, not the source, so steps build on each other. On cancel or
            // failure AllFile is unchanged and the viewer keeps showing the previous version.
            PdfSignForm addStampForm = new PdfSignForm(AllFile[AllFile.Count - 1], pageIndex, llx, lly, rotation);
            if (addStampForm.ShowDialog(this) == DialogResult.OK)
            {
                pdfViewerSigner1.OpenFile(addStampForm.TempOutputPath, true, true, true);
                pdfViewerSigner1.GotoPage(pageIndex);
                AllFile.Add(addStampForm.TempOutputPath);
                AllFileSigned.Add(addStampForm.TempOutputPath);
                // Uses the number and date captured in the constructor, not the current text box
                // and picker values used by OpenButton_Click.
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = "", Status = 0, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
                // This text is what OpenButton_Click checks, so from now on btnSign saves instead
                // of opening the signature dialog.
                btnSign.Text = "HOÀN THÀNH";
            }
            else
            {
                // Nếu lỗi ký thì lưu thông báo lỗi
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = addStampForm.StatusMessage, Status = 501, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
            }
            // Disposed only after TempOutputPath has been read and the file opened.
            addStampForm.Dispose();
        }
        
        private void AddNumber(int pageIndex, int llx, int lly, int rotation)
        {
            // Stamps the trimmed number currently in the text box onto the newest version; success
            // and failure are handled as in AddSignature.
            CertificateSigningForm addStampForm = new CertificateSigningForm(AllFile[AllFile.Count - 1], txtIssuedNumber.Text.Trim(), pageIndex, llx, lly, rotation);
            if (addStampForm.ShowDialog(this) == DialogResult.OK)
            {
                pdfViewerSigner1.OpenFile(addStampForm.TempPath, true, true, true);
                pdfViewerSigner1.GotoPage(pageIndex);
                AllFile.Add(addStampForm.TempPath);
                AllFileSigned.Add(addStampForm.TempPath);
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = "", Status = 0, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
                btnSign.Text = "HOÀN THÀNH";
            }
            else
            {
                // Nếu lỗi ký thì lưu thông báo lỗi
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = addStampForm.StatusMessage, Status = 501, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
            }
            addStampForm.Dispose();
        }
        private void AddDate(int pageIndex, int llx, int lly, int rotation)
        {
            // Stamps the date currently in the picker onto the newest version; success and failure
            // are handled as in AddSignature.
            SignDialog addStampForm = new SignDialog(AllFile[AllFile.Count - 1], dtp_issued_date_signer.Value, pageIndex, llx, lly, rotation);
            if (addStampForm.ShowDialog(this) == DialogResult.OK)
            {
                pdfViewerSigner1.OpenFile(addStampForm.TempPath, true, true, true);
                pdfViewerSigner1.GotoPage(pageIndex);
                AllFile.Add(addStampForm.TempPath);
                AllFileSigned.Add(addStampForm.TempPath);
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = "", Status = 0, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
                btnSign.Text = "HOÀN THÀNH";
            }
            else
            {
                // Nếu lỗi ký thì lưu thông báo lỗi
                m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = addStampForm.StatusMessage, Status = 501, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
            }
            addStampForm.Dispose();
        }

        /// <summary>
        /// Loading waits until the form is shown, so the error message boxes and Close in loadFile
        /// act on a visible form.
        /// </summary>
        private void FormSignIssued_Shown(object sender, EventArgs e)
        {
            loadFile();
        }

        /// <summary>
        /// Xóa các file phát sinh trong quá trình ký số
        /// </summary>
        private void deleteTempFile()
        {
            // Deletes only step outputs; entries already removed by undo are skipped because the
            // file no longer exists.
            foreach (string signFile in AllFileSigned)
            {
                if (File.Exists(signFile))
                {
                    File.Delete(signFile);
                }
            }
        }

        /// <summary>
        /// Event khi đóng Form:
        /// - Ghi nhận kết quả hủy bỏ nếu chưa có kết quả hoặc đã ký mà chưa lưu
        /// - Xóa các tập tin tạm phát sinh khi ký
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormSigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                #region Check kết quả

                // && binds tighter than ||, so a cancel result (Status 14) replaces a null result
                // or a Status 0 result that was never saved. A saved result has FileServer set and
                // is kept, as are the failure statuses 20, 21, 501 and 503.
                if (m_signResult == null || m_signResult.Status == 0 && string.IsNullOrEmpty(m_signResult.FileServer))
                {
                    m_signResult = new FileSignResult()
                    {
                        FileName = pdfFilePath,
                        FileServer = "",
                        Message = "Người sử dụng hủy bỏ",
                        Status = 14 ,
                        DocumentNumber = m_NUMBER,
                        DocumentDate = m_DATETIME 
                    };
                }

                #endregion

                // Xóa các file tạm đã phát sinh khi ký
                deleteTempFile();

                // Hủy bỏ bộ nhớ động
                GC.Collect();
                // Waiting for finalizers between the two collections lets objects freed by
                // finalizers be reclaimed by the second pass.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Errors are logged only. e.Cancel is not set, so the form still closes.
                SignHelper.LogError(new Exception("Người sử dụng hủy bỏ", ex), true);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Close goes through FormClosing, which records a cancel unless the result was saved
            // or failed.
            Close();
        }
        /// <summary>
        /// The mode depends on btnSign.Text. "Ký PDF" opens the signature dialog; any other text,
        /// set after a successful step, runs the save path.
        /// </summary>
        private void OpenButton_Click(object sender, EventArgs e)
        {
            // Nếu không ký thì mở hộp thoại
            if (btnSign.Text == "Ký PDF")
            {
                SignatureDialog addSignatureForm;
                // There is no break, so the last profile of each type wins. signerArea and
                // qrcodeArea also keep values from earlier clicks.
                foreach (ObsaNor.Crypto.SignatureProfile profile in m_CONFIG.PdfSignerProfiles)
                    if (profile.ProfileType == 1)
                        signerArea = profile;
                    else if (profile.ProfileType == 2)
                        qrcodeArea = profile;

                // The extra-info option needs a non-blank issued number and a configured signer
                // area. Otherwise the click stops after a message.
                if (ckbChk_info_oth.Checked)
                {
                    if (String.IsNullOrEmpty(txtIssuedNumber.Text.Trim()))
                    {
                        DialogResult validMessage = MessageBox.Show("Nhập số văn bản để thiết lập cho vùng ký QRCode thay thế vùng ký. Hoặc bỏ check vùng ký QRCode để tiếp tục.", SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                        return;
                    }

                    if (signerArea == null)
                    {
                        MessageBox.Show("Chưa có cấu hình vùng ký!", SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                        return;
                    }
                }

                // Nếu có chọn vùng ký khoá nội dung, khoá đơn vị hoặc khoá người ký
                // thì cần có vùng thông tin ký khoá phụ thêm
                // Nếu không tìm thấy thì báo lỗi
                if (ckbLock_content.Checked || ckbLock_position.Checked || ckbLock_certificate.Checked)
                {
                    // Any of the three lock options needs a ProfileType 2 profile in the
                    // configuration.
                    if (qrcodeArea == null)
                    {
                        MessageBox.Show("Thêm vùng ký khóa thông tin người ký, thông tin đơn vị và nội dung; Nhưng chưa có cấu hình vùng ký khóa thông tin Người ký!", SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                        return;
                    }
                }
                
                // Disabled while the modal dialog runs and re-enabled after it closes, whatever
                // the outcome.
                btnSign.Enabled = false;  // Disable button sign to block number of click
                // Passes the newest version, the current number and date, and every option
                // checkbox to the signature dialog.
                addSignatureForm = new SignatureDialog(AllFile[AllFile.Count - 1], txtIssuedNumber.Text.Trim(), dtp_issued_date_signer.Value, ckbChk_info_oth.Checked, ckbLock_content.Checked, ckbLock_position.Checked, ckbLock_certificate.Checked, chk_enable_qr_code.Checked);
                if (addSignatureForm.ShowDialog(this) == DialogResult.OK)
                {
                    pdfViewerSigner1.OpenFile(addSignatureForm.TempOutputPath, true, true, true);
                    //Thêm vào mảng
                    AllFile.Add(addSignatureForm.TempOutputPath);
                    AllFileSigned.Add(addSignatureForm.TempOutputPath);
                    // Unlike the Add methods, the result takes the current text box number and the
                    // picker date formatted with DATE_TIME_FORMAT.
                    m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = "", Status = 0, DocumentNumber = txtIssuedNumber.Text.Trim(), DocumentDate = dtp_issued_date_signer.Value.ToString(CryptoConfig.DATE_TIME_FORMAT) };
                    btnSign.Text = "HOÀN THÀNH";
                }
                else
                {
                    // On cancel or failure the dialog's LastError is kept with Status 501 and
                    // AllFile is unchanged.
                    m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = addSignatureForm.LastError, Status = 501, DocumentNumber = m_NUMBER, DocumentDate = m_DATETIME };
                }
                addSignatureForm.Dispose();
                btnSign.Enabled = true; // Enable button ký
            }
            else // Đóng form
            {
                // Save path, reached only after at least one successful step has changed the
                // button text.
                tslStatus.Text = "Giữ hoặc lưu lại ?";
                btnSign.Enabled = false;

                {
                    SaveFileDialog saveDlg = new SaveFileDialog();
                    saveDlg.Filter = "PDF files (*.pdf)|*.pdf";
                    saveDlg.InitialDirectory = Path.GetDirectoryName(pdfFilePath);
                    // Suggests the source folder and name with "_Signed" added, so "report.pdf"
                    // becomes "report_Signed.pdf".
                    saveDlg.FileName = String.Format("{0}_Signed.pdf", Path.GetFileNameWithoutExtension(pdfFilePath));
                    if (saveDlg.ShowDialog() == DialogResult.OK)
                    {
                        string savePath = saveDlg.FileName;
                        try
                        {
                            // Copies the newest version, overwriting an existing file at savePath.
                            // Temporary outputs are left for FormClosing to delete.
                            File.Copy(AllFile[AllFile.Count - 1], savePath, true);
                            m_signResult = new FileSignResult()
                            {
                                FileName = pdfFilePath,
                                FileServer = savePath,
                                Message = "Đã lưu",
                                Status = 0,
                                DocumentNumber = txtIssuedNumber.Text.Trim(),
                                DocumentDate = dtp_issued_date_signer.Value.ToString(CryptoConfig.DATE_TIME_FORMAT)
                            };
                            // Setting DialogResult closes a modal form. FormClosing then keeps
                            // this result because FileServer is no longer empty.
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                        catch (Exception ex)
                        {

                            DialogResult saveMessage = MessageBox.Show("Không thể lưu được tập tin" + ex.Message, SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // Status 503 is not Status 0, so FormClosing keeps it. The button is
                            // re-enabled so the user can try another path.
                            m_signResult = new FileSignResult() { FileName = pdfFilePath, FileServer = "", Message = String.Format("Tập tin {0} đã có trên hệ thống<br> {1}", savePath, ex.Message), Status = 503 };
                            btnSign.Enabled = true;
                        }
                    }
                    else
                    {
                        // Cancelling the save dialog leaves the pending Status 0 result, which
                        // becomes a cancel if the form is then closed.
                        btnSign.Enabled = true;
                    }
                    saveDlg.Dispose();
                }
            }
        }

        private void previewSignedButton_Click(object sender, EventArgs e)
        {
           // Undo needs at least two versions, so the source at index 0 is never reopened by this
           // path or deleted. For example, with Count 3 it opens AllFile[1], deletes AllFile[2]
           // and leaves Count 2.
           if(AllFile.Count > 1)
            {

                pdfViewerSigner1.OpenFile(AllFile[AllFile.Count - 2], true, true, true);
                string fileRemove = AllFile[AllFile.Count - 1];
                if (File.Exists(fileRemove))
                {
                    File.Delete(fileRemove);
                }
                AllFile.RemoveAt(AllFile.Count - 1);
            }

            // Button mode follows stack depth: back to only the source means the next click opens
            // the signature dialog again.
            if (AllFile.Count > 1)
            {
                btnSign.Text = "HOÀN THÀNH";
            }
            else
            {
                btnSign.Text = "Ký PDF";
            }
        }
        #endregion

        #region Designer handle events

        /// <summary>
        /// Clean up any resources being used.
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
        /// Builds and lays out the controls and must run before the constructor touches them. It
        /// checks QR code, lock content and extra info by default, and wires Click, FormClosing and
        /// Shown handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSignIssued));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tslStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.previewSignedButton = new System.Windows.Forms.Button();
            this.btnSign = new System.Windows.Forms.Button();
            this.grpSignerOptions = new System.Windows.Forms.GroupBox();
            this.chk_enable_qr_code = new System.Windows.Forms.CheckBox();
            this.ckbLock_certificate = new System.Windows.Forms.CheckBox();
            this.ckbLock_position = new System.Windows.Forms.CheckBox();
            this.ckbLock_content = new System.Windows.Forms.CheckBox();
            this.ckbChk_info_oth = new System.Windows.Forms.CheckBox();
            this.grb_issued_date_signer = new System.Windows.Forms.GroupBox();
            this.dtp_issued_date_signer = new System.Windows.Forms.DateTimePicker();
            this.grb_issued_number_signer = new System.Windows.Forms.GroupBox();
            this.txtIssuedNumber = new System.Windows.Forms.TextBox();
            this.pnlPDF = new System.Windows.Forms.Panel();
            this.lblhearer = new System.Windows.Forms.Label();
            this.pdfViewerSigner1 = new VELTARA.PdfViewer.PdfViewerSigner();
            this.statusStrip1.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.grpSignerOptions.SuspendLayout();
            this.grb_issued_date_signer.SuspendLayout();
            this.grb_issued_number_signer.SuspendLayout();
            this.pnlPDF.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 493);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(985, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tslStatus
            // 
            this.tslStatus.Name = "tslStatus";
            this.tslStatus.Size = new System.Drawing.Size(16, 17);
            this.tslStatus.Text = StringTable.ReadString(15491);
            // 
            // pnlLeft
            // 
            this.pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLeft.Controls.Add(this.cancelButton);
            this.pnlLeft.Controls.Add(this.previewSignedButton);
            this.pnlLeft.Controls.Add(this.btnSign);
            this.pnlLeft.Controls.Add(this.grpSignerOptions);
            this.pnlLeft.Controls.Add(this.grb_issued_date_signer);
            this.pnlLeft.Controls.Add(this.grb_issued_number_signer);
            this.pnlLeft.Controls.Add(this.pnlPDF);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlLeft.Location = new System.Drawing.Point(740, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(245, 493);
            this.pnlLeft.TabIndex = 2;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cancelButton.Location = new System.Drawing.Point(57, 453);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(134, 32);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Hủy";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // previewSignedButton
            // 
            this.previewSignedButton.Location = new System.Drawing.Point(57, 396);
            this.previewSignedButton.Name = "previewSignedButton";
            this.previewSignedButton.Size = new System.Drawing.Size(134, 32);
            this.previewSignedButton.TabIndex = 5;
            this.previewSignedButton.Text = "Quay lại văn bản trước";
            this.previewSignedButton.UseVisualStyleBackColor = true;
            this.previewSignedButton.Click += new System.EventHandler(this.previewSignedButton_Click);
            // 
            // btnSign
            // 
            this.btnSign.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSign.Location = new System.Drawing.Point(57, 335);
            this.btnSign.Name = "btnSign";
            this.btnSign.Size = new System.Drawing.Size(134, 42);
            this.btnSign.TabIndex = 4;
            this.btnSign.Text = "Ký PDF";
            this.btnSign.UseVisualStyleBackColor = true;
            this.btnSign.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // grpSignerOptions
            // 
            this.grpSignerOptions.Controls.Add(this.chk_enable_qr_code);
            this.grpSignerOptions.Controls.Add(this.ckbLock_certificate);
            this.grpSignerOptions.Controls.Add(this.ckbLock_position);
            this.grpSignerOptions.Controls.Add(this.ckbLock_content);
            this.grpSignerOptions.Controls.Add(this.ckbChk_info_oth);
            this.grpSignerOptions.Location = new System.Drawing.Point(6, 166);
            this.grpSignerOptions.Name = "grpSignerOptions";
            this.grpSignerOptions.Size = new System.Drawing.Size(227, 152);
            this.grpSignerOptions.TabIndex = 3;
            this.grpSignerOptions.TabStop = false;
            this.grpSignerOptions.Text = "Các tùy chọn ký số";
            // 
            // chk_enable_qr_code
            // 
            this.chk_enable_qr_code.AutoSize = true;
            this.chk_enable_qr_code.Checked = true;
            this.chk_enable_qr_code.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chk_enable_qr_code.Location = new System.Drawing.Point(10, 125);
            this.chk_enable_qr_code.Name = "chk_enable_qr_code";
            this.chk_enable_qr_code.Size = new System.Drawing.Size(91, 17);
            this.chk_enable_qr_code.TabIndex = 4;
            this.chk_enable_qr_code.Text = "Sử dụng QRCode";
            this.chk_enable_qr_code.UseVisualStyleBackColor = true;
            // 
            // ckbLock_certificate
            // 
            this.ckbLock_certificate.AutoSize = true;
            this.ckbLock_certificate.Location = new System.Drawing.Point(10, 101);
            this.ckbLock_certificate.Name = "ckbLock_certificate";
            this.ckbLock_certificate.Size = new System.Drawing.Size(175, 17);
            this.ckbLock_certificate.TabIndex = 3;
            this.ckbLock_certificate.Text = "Ký thêm khóa thông tin người ký";
            this.ckbLock_certificate.UseVisualStyleBackColor = true;
            // 
            // ckbLock_position
            // 
            this.ckbLock_position.AutoSize = true;
            this.ckbLock_position.Location = new System.Drawing.Point(10, 77);
            this.ckbLock_position.Name = "ckbLock_position";
            this.ckbLock_position.Size = new System.Drawing.Size(182, 17);
            this.ckbLock_position.TabIndex = 2;
            this.ckbLock_position.Text = "Ký thêm khóa thông tin đơn vị";
            this.ckbLock_position.UseVisualStyleBackColor = true;
            // 
            // ckbLock_content
            // 
            this.ckbLock_content.AutoSize = true;
            this.ckbLock_content.Checked = true;
            this.ckbLock_content.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbLock_content.Location = new System.Drawing.Point(10, 53);
            this.ckbLock_content.Name = "ckbLock_content";
            this.ckbLock_content.Size = new System.Drawing.Size(178, 17);
            this.ckbLock_content.TabIndex = 1;
            this.ckbLock_content.Text = "Ký thêm khóa nội dung";
            this.ckbLock_content.UseVisualStyleBackColor = true;
            // 
            // ckbChk_info_oth
            // 
            this.ckbChk_info_oth.AutoSize = true;
            this.ckbChk_info_oth.Checked = true;
            this.ckbChk_info_oth.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbChk_info_oth.Location = new System.Drawing.Point(10, 29);
            this.ckbChk_info_oth.Name = "ckbChk_info_oth";
            this.ckbChk_info_oth.Size = new System.Drawing.Size(115, 17);
            this.ckbChk_info_oth.TabIndex = 0;
            this.ckbChk_info_oth.Text = "Thêm các thông tin khác";
            this.ckbChk_info_oth.UseVisualStyleBackColor = true;
            // 
            // grb_issued_date_signer
            // 
            this.grb_issued_date_signer.Controls.Add(this.dtp_issued_date_signer);
            this.grb_issued_date_signer.Location = new System.Drawing.Point(6, 104);
            this.grb_issued_date_signer.Name = "grb_issued_date_signer";
            this.grb_issued_date_signer.Size = new System.Drawing.Size(227, 56);
            this.grb_issued_date_signer.TabIndex = 2;
            this.grb_issued_date_signer.TabStop = false;
            this.grb_issued_date_signer.Text = "Ngày ban hành";            
            // 
            // dtp_issued_date_signer
            // 
            this.dtp_issued_date_signer.CustomFormat = "dd/MM/yyyy";
            this.dtp_issued_date_signer.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtp_issued_date_signer.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtp_issued_date_signer.Location = new System.Drawing.Point(6, 19);
            this.dtp_issued_date_signer.Name = "dtp_issued_date_signer";
            this.dtp_issued_date_signer.Size = new System.Drawing.Size(215, 22);
            this.dtp_issued_date_signer.TabIndex = 0;
            // 
            // grb_issued_number_signer
            // 
            this.grb_issued_number_signer.Controls.Add(this.txtIssuedNumber);
            this.grb_issued_number_signer.Location = new System.Drawing.Point(6, 46);
            this.grb_issued_number_signer.Name = "grb_issued_number_signer";
            this.grb_issued_number_signer.Size = new System.Drawing.Size(227, 52);
            this.grb_issued_number_signer.TabIndex = 1;
            this.grb_issued_number_signer.TabStop = false;
            this.grb_issued_number_signer.Text = "Số ban hành";            
            // 
            // txtIssuedNumber
            // 
            this.txtIssuedNumber.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtIssuedNumber.Location = new System.Drawing.Point(6, 19);
            this.txtIssuedNumber.Name = "txtIssuedNumber";
            this.txtIssuedNumber.Size = new System.Drawing.Size(215, 22);
            this.txtIssuedNumber.TabIndex = 0;
            // 
            // pnlPDF
            // 
            this.pnlPDF.BackColor = System.Drawing.Color.LightYellow;
            this.pnlPDF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPDF.Controls.Add(this.lblhearer);
            this.pnlPDF.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPDF.Location = new System.Drawing.Point(0, 0);
            this.pnlPDF.Name = "pnlPDF";
            this.pnlPDF.Size = new System.Drawing.Size(243, 38);
            this.pnlPDF.TabIndex = 0;
            // 
            // label1
            // 
            this.lblhearer.AutoSize = true;
            this.lblhearer.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblhearer.Location = new System.Drawing.Point(57, 10);
            this.lblhearer.Name = "label1";
            this.lblhearer.Size = new System.Drawing.Size(133, 16);
            this.lblhearer.TabIndex = 0;
            this.lblhearer.Text = "NỘI DUNG TÌM KIẾM";
            // 
            // pdfViewerSigner1
            // 
            this.pdfViewerSigner1.AdditionalCerts = null;
            this.pdfViewerSigner1.AdditionalCRLs = null;
            this.pdfViewerSigner1.AllowedOnlineChecking = false;
            this.pdfViewerSigner1.BackColor = System.Drawing.SystemColors.Control;
            this.pdfViewerSigner1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pdfViewerSigner1.Location = new System.Drawing.Point(0, 0);
            this.pdfViewerSigner1.MaxZoomFactor = 6F;
            this.pdfViewerSigner1.MinimumSize = new System.Drawing.Size(675, 315);
            this.pdfViewerSigner1.MinZoomFactor = 0.15F;
            this.pdfViewerSigner1.Name = "pdfViewerSigner1";
            this.pdfViewerSigner1.PageMargin = new System.Windows.Forms.Padding(0, 2, 4, 2);
            this.pdfViewerSigner1.Rotation = VELTARA.PdfViewer.ImageRotation.Rotate0;
            this.pdfViewerSigner1.Size = new System.Drawing.Size(740, 493);
            this.pdfViewerSigner1.TabIndex = 3;
            this.pdfViewerSigner1.ZoomStep = 0.25F;
            // 
            // FormSignIssued
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(985, 515);
            this.Controls.Add(this.pdfViewerSigner1);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSignIssued";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Trình tiện ích ký số văn bản";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSigner_FormClosing);
            this.Shown += new System.EventHandler(this.FormSignIssued_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.pnlLeft.ResumeLayout(false);
            this.grpSignerOptions.ResumeLayout(false);
            this.grpSignerOptions.PerformLayout();
            this.grb_issued_date_signer.ResumeLayout(false);
            this.grb_issued_number_signer.ResumeLayout(false);
            this.grb_issued_number_signer.PerformLayout();
            this.pnlPDF.ResumeLayout(false);
            this.pnlPDF.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
