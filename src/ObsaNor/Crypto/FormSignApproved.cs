/*
 * Shows a PDF in a viewer window, lets the user apply signatures, visible signature stamps and
 * comments, and saves the newest signed copy under a name the user picks. Each dialog that
 * succeeds writes a new file. That file is pushed onto _documents and opened in the viewer, so
 * later steps work on the newest version, while Restore steps back one version. The text of the
 * sign button also acts as the mode: with the sign text it opens the signing dialog, and with any
 * other text it saves. Every action records a FileSignResult, and on closing the temporary files
 * are deleted and any result that was not saved becomes a user-closed result.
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
using VELTARACrypto;
using ObsaNor.Services;

namespace ObsaNor.Crypto
{
    public class FormSignApproved : Form
    {
        private const int StatusSuccess = 0;
        private const int StatusUserClosed = 14;
        private const int StatusOpenError = 20;
        private const int StatusNotPdf = 21;
        /// <summary>
        /// Used when a signing, stamp or comment dialog returns anything other than OK; the
        /// dialog's own message is kept in the result.
        /// </summary>
        private const int StatusUserDeclined = 501;
        private const int StatusSaveFailed = 503;

        private CryptoConfig _cryptoConfig;
        private string _fileToSign;
        private string _fileName;
        /// <summary>
        /// Null until the first action; FormClosing assigns a result when it is still null, so
        /// callers reading SignResult after the form closes get a value.
        /// </summary>
        private FileSignResult _signResult;
        private IContainer components;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusLabel;
        private Panel _panelButtons;
        private Button _btnRestore;
        private Button _btnSign;
        private Button _btnClose;
        private PdfViewer pdfViewer;
        private BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// Stack of document versions: index 0 is the file passed to the constructor and the last
        /// entry is what the viewer shows and what the next sign or save step reads.
        /// </summary>
        private List<string> _documents = new List<string>();
        /// <summary>
        /// Only files produced by the dialogs are listed here, never the original, so
        /// DeleteTempFile cannot remove the user's input file.
        /// </summary>
        private List<string> _tempPdfFiles = new List<string>();

        public FormSignApproved(string fileName)
        {
            // Must run first so that pdfViewer and _btnSign exist before the lines below set them;
            // the viewer settings from CryptoConfig replace the defaults set inside
            // InitializeComponent.
            InitializeComponent();
            AppBootstrap.SetDefaultResource();
            Tag = StringTable.ReadString(15631);
            // Replaces the designer caption with the text that _btnSign_Click and
            // _btnRestore_Click compare against to select sign mode.
            _btnSign.Text = StringTable.ReadString(18040);
            _cryptoConfig = new CryptoConfig();
            pdfViewer.AllowedOnlineChecking = _cryptoConfig.AllowedOnlineCheckingCert;
            pdfViewer.AdditionalCRLs = _cryptoConfig.AdditionalCrls;
            pdfViewer.AllowedOCSPChecking = _cryptoConfig.AllowedOCSPForCheckingSigningCert;
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _fileToSign = fileName;

            pdfViewer.FileLoaded += pdfViewer_FileLoaded;
            pdfViewer.SignatureAdded += pdfViewer_SignatureAdded;
            pdfViewer.CommentAdded += pdfViewer_CommentAdded;
        }

        public FileSignResult SignResult
        {
            get { return _signResult; }
        }

        /// <summary>
        /// Runs each time the viewer raises FileLoaded, so the stamp image is set again after every
        /// reopen.
        /// </summary>
        private void pdfViewer_FileLoaded(object sender, EventArgs e)
        {
            try
            {
                // Only the first profile with ProfileType 3 supplies the image. If none matches,
                // or decoding throws, no image is set and the exception is swallowed, but ZoomIn
                // still runs.
                foreach (SignatureProfile profile in _cryptoConfig.PdfSignerProfiles)
                {
                    if (profile.ProfileType == 3)
                    {
                        var img = CryptoConfig.Base64ToBitmap(profile.Image);
                        pdfViewer.SetSignatureImage(img, profile.SignatureWidth, profile.SignatureHeight);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }

            pdfViewer.ZoomIn();
        }

        private void pdfViewer_SignatureAdded(object sender, AddSignatureEventArgs e)
        {
            AddVisibleSignature(e.PageIndex, e.Llx, e.Lly, e.Rotation);
        }

        private void pdfViewer_CommentAdded(object sender, AddSignatureEventArgs e)
        {
            // Works on the newest version. As with AddVisibleSignature, an OK result opens the
            // dialog's output, pushes it onto both lists and switches the button to save mode.
            CertificateSignForm form = new CertificateSignForm(_documents[_documents.Count - 1], e.PageIndex, e.Llx, e.Lly, e.Width, e.Height, e.Rotation);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                pdfViewer.OpenFile(form.TempOutputPath, true);
                pdfViewer.GotoPage(e.PageIndex);
                _documents.Add(form.TempOutputPath);
                _tempPdfFiles.Add(form.TempOutputPath);

                _signResult = new FileSignResult
                {
                    FileName = _fileToSign,
                    FileServer = "",
                    Message = "",
                    Status = StatusSuccess
                };

                _btnSign.Text = StringTable.ReadString(15688);
            }
            else
            {
                _signResult = new FileSignResult
                {
                    FileName = _fileToSign,
                    FileServer = "",
                    Message = form.ErrorMessage,
                    Status = StatusUserDeclined
                };
            }
            form.Dispose();
        }

        /// <summary>
        /// Called from the Shown handler, so the file is opened after the window is visible and
        /// Close can end the form at once. The original path is added to _documents before the PDF
        /// check, so it stays at index 0 even if loading fails.
        /// </summary>
        private void OpenPdfFileToView()
        {
            try
            {
                try
                {
                    _documents.Add(_fileToSign);
                    _fileName = Path.GetFileName(_fileToSign);
                    Text = string.Format(StringTable.ReadString(14254), SignHelper.AppTitle, _fileName);
                    if (!PdfSigner.IsPDF(_fileToSign))
                    {
                        throw new Exception(StringTable.ReadString(14307));
                    }
                    pdfViewer.OpenFile(_fileToSign, true);
                }
                catch (Exception exception)
                {
                    _signResult = new FileSignResult
                    {
                        FileName = _fileToSign,
                        FileServer = "",
                        Message = StringTable.ReadString(14364),
                        Status = StatusNotPdf
                    };
                    MessageBox.Show(StringTable.ReadString(14364), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                    SignHelper.LogError(new Exception(StringTable.ReadString(14498), exception), true);
                    Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                _signResult = new FileSignResult
                {
                    FileName = _fileToSign,
                    FileServer = "",
                    Message = StringTable.ReadString(14648),
                    Status = StatusOpenError
                };
                var result = MessageBox.Show(StringTable.ReadString(14648), SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
                SignHelper.LogError(new Exception(StringTable.ReadString(14782), ex), true);
                Close();
            }
        }

        /// <summary>
        /// Passes the newest version to the dialog. On OK its output becomes the current version,
        /// and the viewer returns to the page the signature was placed on.
        /// </summary>
        private void AddVisibleSignature(int page, int left, int bottom, int rotation)
        {
            SignatureForm form = new SignatureForm(_documents[_documents.Count - 1], page, left, bottom, rotation);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                pdfViewer.OpenFile(form.OutputPath, true);
                pdfViewer.GotoPage(page);
                _documents.Add(form.OutputPath);
                _tempPdfFiles.Add(form.OutputPath);
                _signResult = new FileSignResult
                {
                    FileName = _fileToSign,
                    FileServer = "",
                    Message = "",
                    Status = StatusSuccess
                };

                _btnSign.Text = StringTable.ReadString(15688);
            }
            else
            {
                _signResult = new FileSignResult
                {
                    FileName = _fileToSign,
                    FileServer = "",
                    Message = form.StatusMessage,
                    Status = StatusUserDeclined
                };
            }
            form.Dispose();
        }

        private void FormSignApproved_Shown(object sender, EventArgs e)
        {
            OpenPdfFileToView();
        }

        /// <summary>
        /// Uses File.Exists, so entries already deleted by Restore are skipped rather than making
        /// File.Delete fail.
        /// </summary>
        private void DeleteTempFile()
        {
            foreach (string file in _tempPdfFiles)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        private void FormSignApproved_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // A success without a FileServer path means something was signed but never saved,
                // so that result is replaced by StatusUserClosed just like the no-result case;
                // declined or save-failed results are kept.
                if (_signResult == null || _signResult.Status == StatusSuccess && string.IsNullOrEmpty(_signResult.FileServer))
                {
                    _signResult = new FileSignResult
                    {
                        FileName = _fileToSign,
                        FileServer = "",
                        Message = StringTable.ReadString(13660),
                        Status = StatusUserClosed
                    };
                }

                // Temporary versions are deleted only after the result is settled. Any exception
                // here is logged and the form still closes, because e.Cancel is never set.
                DeleteTempFile();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                SignHelper.LogError(new Exception(StringTable.ReadString(14932), ex), true);
            }
        }

        private void _btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void _btnSign_Click(object sender, EventArgs e)
        {
            // The button text chooses the mode. The sign text, set in the constructor or by
            // Restore when only the original remains, opens the signing dialog. Any other text
            // saves.
            if (_btnSign.Text == StringTable.ReadString(18040))
            {
                // Disabled while the modal dialog runs and re-enabled on both outcomes before
                // returning.
                _btnSign.Enabled = false;
                PdfSignForm form = new PdfSignForm(_documents[_documents.Count - 1]);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    pdfViewer.OpenFile(form.TempOutputPath, true);
                    _documents.Add(form.TempOutputPath);
                    _tempPdfFiles.Add(form.TempOutputPath);

                    _signResult = new FileSignResult
                    {
                        FileName = _fileToSign,
                        FileServer = "",
                        Message = "",
                        Status = StatusSuccess
                    };
                    _btnSign.Text = StringTable.ReadString(15688);
                }
                else
                {
                    _signResult = new FileSignResult
                    {
                        FileName = _fileToSign,
                        FileServer = "",
                        Message = form.StatusMessage,
                        Status = StatusUserDeclined
                    };
                }

                form.Dispose();
                _btnSign.Enabled = true;
                return;
            }

            //Save file
            statusLabel.Text = StringTable.ReadString(15029);
            _btnSign.Enabled = false;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = StringTable.ReadString(15124);
            saveFileDialog1.InitialDirectory = Path.GetDirectoryName(_fileToSign);

            // The suggested name is built from the original file's base name, and the folder
            // defaults to the original's folder.
            saveFileDialog1.FileName = string.Format(StringTable.ReadString(15179), Path.GetFileNameWithoutExtension(_fileToSign));
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string destinationPdfFileName = saveFileDialog1.FileName;

                try
                {
                    // Copies the newest version, overwriting any existing target. Storing the
                    // destination in FileServer is what lets FormClosing keep this success.
                    // Setting DialogResult closes the form when it was shown with ShowDialog.
                    File.Copy(_documents[_documents.Count - 1], destinationPdfFileName, true);
                    _signResult = new FileSignResult
                    {
                        FileName = _fileToSign,
                        FileServer = destinationPdfFileName,
                        Message = StringTable.ReadString(15208),
                        Status = StatusSuccess
                    };

                    DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    var result = MessageBox.Show(StringTable.ReadString(15243) + ex.Message, SignHelper.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    _signResult = new FileSignResult
                    {
                        FileName = _fileToSign,
                        FileServer = "",
                        Message = string.Format(StringTable.ReadString(15308), destinationPdfFileName, ex.Message),
                        Status = StatusSaveFailed
                    };
                }
            }
            saveFileDialog1.Dispose();
            _btnSign.Enabled = true;
        }

        /// <summary>
        /// Example with versions [original, a, b]: the viewer opens a, b is deleted from disk and
        /// popped, two entries remain, so the button stays in save mode. A second click leaves only
        /// the original and restores the sign text. With one entry, nothing is opened or deleted.
        /// </summary>
        private void _btnRestore_Click(object sender, EventArgs e)
        {
            if (_documents.Count > 1)
            {
                pdfViewer.OpenFile(_documents[_documents.Count - 2], true);
                string rfile = _documents[_documents.Count - 1];
                if (File.Exists(rfile))
                {
                    File.Delete(rfile);
                }
                _documents.RemoveAt(_documents.Count - 1);
            }
            if (_documents.Count > 1)
            {
                _btnSign.Text = StringTable.ReadString(15688);
            }
            else
            {
                _btnSign.Text = StringTable.ReadString(18040);
            }
        }

        /// <summary>
        /// Frees the designer components container before the base Form disposes the child
        /// controls.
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
        /// Designer layout. Control names, captions, the font family and the icon resource key come
        /// from StringTable rather than literals. The pdfViewer defaults set here are later
        /// overridden by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSignApproved));
            statusStrip1 = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            _panelButtons = new Panel();
            _btnClose = new Button();
            _btnRestore = new Button();
            _btnSign = new Button();
            pdfViewer = new PdfViewer();
            statusStrip1.SuspendLayout();
            _panelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { statusLabel });
            statusStrip1.Location = new Point(0, 529);
            statusStrip1.Name = StringTable.ReadString(2022);
            statusStrip1.Size = new Size(908, 22);
            statusStrip1.TabIndex = 0;
            statusStrip1.Text = StringTable.ReadString(2022);
            // 
            // statusLabel
            // 
            statusLabel.Name = StringTable.ReadString(15474);
            statusLabel.Size = new Size(16, 17);
            statusLabel.Text = StringTable.ReadString(15491);
            // 
            // _panelButtons
            // 
            _panelButtons.BorderStyle = BorderStyle.FixedSingle;
            _panelButtons.Controls.Add(_btnClose);
            _panelButtons.Controls.Add(_btnRestore);
            _panelButtons.Controls.Add(_btnSign);
            _panelButtons.Dock = DockStyle.Bottom;
            _panelButtons.Location = new Point(0, 481);
            _panelButtons.Name = StringTable.ReadString(15498);
            _panelButtons.Size = new Size(908, 48);
            _panelButtons.TabIndex = 2;
            // 
            // _btnClose
            // 
            _btnClose.Anchor = AnchorStyles.Bottom;
            _btnClose.Location = new Point(543, 7);
            _btnClose.Name = StringTable.ReadString(13909);
            _btnClose.Size = new Size(102, 32);
            _btnClose.TabIndex = 5;
            _btnClose.Text = StringTable.ReadString(7573);
            _btnClose.UseVisualStyleBackColor = true;
            _btnClose.Click += _btnClose_Click;
            // 
            // _btnRestore
            // 
            _btnRestore.Anchor = AnchorStyles.Bottom;
            _btnRestore.Location = new Point(259, 7);
            _btnRestore.Name = StringTable.ReadString(15523);
            _btnRestore.Size = new Size(100, 32);
            _btnRestore.TabIndex = 5;
            _btnRestore.Text = StringTable.ReadString(15538);
            _btnRestore.UseVisualStyleBackColor = true;
            _btnRestore.Click += _btnRestore_Click;
            // 
            // _btnSign
            // 
            _btnSign.Anchor = AnchorStyles.Bottom;
            _btnSign.Font = new Font(StringTable.ReadString(2213), 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            _btnSign.Location = new Point(384, 7);
            _btnSign.Name = StringTable.ReadString(13883);
            _btnSign.Size = new Size(134, 32);
            _btnSign.TabIndex = 4;
            _btnSign.Text = StringTable.ReadString(13898);
            _btnSign.UseVisualStyleBackColor = true;
            _btnSign.Click += _btnSign_Click;
            // 
            // pdfViewer
            // 
            pdfViewer.AdditionalCerts = null;
            pdfViewer.AdditionalCRLs = null;
            pdfViewer.AllowedOnlineChecking = false;
            pdfViewer.BackColor = SystemColors.Control;
            pdfViewer.Dock = DockStyle.Fill;
            pdfViewer.Location = new Point(0, 0);
            pdfViewer.MaxZoomFactor = 6F;
            pdfViewer.MinimumSize = new Size(675, 315);
            pdfViewer.MinZoomFactor = 0.15F;
            pdfViewer.Name = StringTable.ReadString(15574);
            pdfViewer.PageMargin = new Padding(0, 2, 4, 2);
            pdfViewer.Rotation = default(ImageRotation);
            pdfViewer.Size = new Size(908, 481);
            pdfViewer.TabIndex = 3;
            pdfViewer.ZoomStep = 0.25F;
            // 
            // FormSignApproved
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(908, 551);
            Controls.Add(pdfViewer);
            Controls.Add(_panelButtons);
            Controls.Add(statusStrip1);
            Icon = (Icon)resources.GetObject(StringTable.ReadString(2839));
            Name = StringTable.ReadString(18051);
            StartPosition = FormStartPosition.CenterScreen;
            Text = StringTable.ReadString(15618);
            WindowState = FormWindowState.Maximized;
            FormClosing += FormSignApproved_FormClosing;
            Shown += FormSignApproved_Shown;
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            _panelButtons.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
