/*
 * Shows one PDF in an annotation viewer, lets the user draw boxes that are each signed by
 * CertificateSignForm into a new temporary PDF, lets them step back through those versions, and
 * saves the latest one to a path they choose. _currentFiles is the shared version history: the
 * original path comes first and each successful signature appends its output, so the viewer,
 * AddComment, undo and save all work on the last entry. Nothing is opened in the constructor; the
 * Shown handler opens the file once the window is visible. Every step overwrites _result, which
 * the caller reads through SignResult after the form closes, and the closing handler deletes the
 * temporary outputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;

using VELTARA.PdfViewer;
using VELTARA.Config;
using VELTARACrypto;
using ObsaNor;
using ObsaNor.Services;
using PdfSigning;

namespace ObsaNor.Crypto
{
    public class FormComment : Form
    {
        private const string SignCaption = "KÝ SỐ";
        private const string DoneCaption = "HOÀN THÀNH";

        /// <summary>
        /// Holds every temporary output ever added; undo deletes files without removing them from
        /// this list, so the cleanup must tolerate missing files.
        /// </summary>
        BackgroundWorker _bgWorker = new BackgroundWorker();
        System.Collections.Generic.List<string> _tempFiles = new List<string>();
        /// <summary>
        /// Ordered version history: index 0 is the opened file and the last entry is what the
        /// viewer shows and what the next signature or save uses.
        /// </summary>
        List<string> _currentFiles = new List<string>();
        /// <summary>
        /// InitializeComponent runs first, so the viewer settings below override the designer
        /// values, for example turning AllowedOnlineChecking from false to true.
        /// </summary>
        public FormComment(string fileName)
        {
            InitializeComponent();
            AppBootstrap.CheckEvalutedAndKillAllProcess();
            Tag = Strings.ResStrings.FrmCmntTitle;

            btnSave.Text = Strings.ResStrings.SaveText;
            btnSave.Enabled = false;
            _config = new CryptoConfig();

            _pdfViewer.AllowedOnlineChecking = true;
            _pdfViewer.AdditionalCRLs = _config.AdditionalCrls;
            _pdfViewer.AllowedOCSPChecking = _config.AllowedOCSPForCheckingSigningCert;
            _bgWorker.WorkerReportsProgress = true;
            _bgWorker.WorkerSupportsCancellation = true;
            _fileName = fileName;


            // Runs on every FileLoaded event, so each reopen after a signature or undo also zooms
            // in one step.
            _pdfViewer.FileLoaded += (s, e) =>
            {
                _pdfViewer.ZoomIn();
            };

            // The viewer reports the rectangle the user placed and its page and rotation; these
            // are passed unchanged to AddComment.
            _pdfViewer.SignatureAdded += new AddSignatureEventHandler((s, e) =>
            {
                AddComment(e.PageIndex, e.Llx, e.Lly, e.Width, e.Height, e.Rotation);
            });
        }

        CryptoConfig _config;
        string _fileName;
        string _fileNameOnly;

        /// <summary>
        /// Null until a step records an outcome; each later step replaces it, so only the last
        /// outcome reaches the caller.
        /// </summary>
        ObsaNor.Services.FileSignResult _result;
        public ObsaNor.Services.FileSignResult SignResult { get { return _result; } }

        /// <summary>
        /// The path is recorded in _currentFiles before validation, so index 0 exists even when
        /// opening fails. A non-PDF file or a viewer error lands in the inner catch with status 21.
        /// Status 20 is only reached if that catch block itself throws. Both paths close the form,
        /// and the closing handler keeps these statuses because they are not 0.
        /// </summary>
        private void InternalOpenFile()
        {
            try
            {
                try
                {
                    _currentFiles.Add(_fileName);
                    _fileNameOnly = System.IO.Path.GetFileName(_fileName);
                    this.Text = string.Format(Strings.ResStrings.FrmCmntOpenfile, SignHelper.AppTitle, _fileNameOnly);
                    if (!VELTARACrypto.PdfSigner.IsPDF(_fileName))
                    {
                        throw new Exception(Strings.ResStrings.OnlyPdfSupport);
                    }

                    _pdfViewer.OpenFile(_fileName, false);
                }
                catch (System.Exception exc)
                {
                    _result = new Services.FileSignResult
                    {
                        FileName = _fileName,
                        FileServer = "",
                        Message = ErrorMessage.UnableToOpenFile,
                        Status = 21
                    };

                    System.Windows.Forms.MessageBox.Show(ErrorMessage.UnableToOpenFile, SignHelper.AppTitle, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Question);
                    SignHelper.LogError(new Exception(ErrorMessage.UnableToOpenFile, exc), true);
                    this.Close();
                    return;
                }
            }
            catch (System.Exception ex)
            {
                _result = new Services.FileSignResult
                {
                    FileName = _fileName,
                    FileServer = "",
                    Message = ErrorMessage.UnableToOpenFile,
                    Status = 20
                };

                System.Windows.Forms.MessageBox.Show(ErrorMessage.UnableToOpenFile, SignHelper.AppTitle, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Question);
                SignHelper.LogError(new Exception(ErrorMessage.UnableToOpenFile, ex), true);
                this.Close();
            }

        }

        /// <summary>
        /// Signs the latest version, not the original, so signatures accumulate. For example, with
        /// [orig, t1, t2] the dialog is given t2, and on success the list becomes [orig, t1, t2,
        /// t3].
        /// </summary>
        private void AddComment(int pageNum, int x, int y, int width, int height, int rotation)
        {
            CertificateSignForm f = new CertificateSignForm(_currentFiles[_currentFiles.Count - 1], pageNum, x, y, width, height, rotation);
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                // Reloading resets the view, so the page that was just signed is shown again.
                _pdfViewer.OpenFile(f.TempOutputPath, false);
                _pdfViewer.GotoPage(pageNum);

                _currentFiles.Add(f.TempOutputPath);
                _tempFiles.Add(f.TempOutputPath);
                // Status 0 with an empty FileServer means signed but not yet saved; the closing
                // handler relies on this combination.
                _result = new Services.FileSignResult
                {
                    FileName = _fileName,
                    FileServer = "",
                    Message = "",
                    Status = 0
                };
                btnSave.Enabled = true;
            }
            else
            {

                // On cancel or error, the history and the save button stay as they were and only
                // the result records 501 with the dialog's message.
                _result = new Services.FileSignResult
                {
                    FileName = _fileName,
                    FileServer = "",
                    Message = f.ErrorMessage,
                    Status = 501
                };
            }
            f.Dispose();
        }


        private void FormComment_Shown(object sender, EventArgs e)
        {
            InternalOpenFile();
        }

        /// <summary>
        /// Existence is checked because undo may already have deleted some of these files.
        /// </summary>
        private void RemoveTempfiles()
        {
            foreach (string file in _tempFiles)
            {
                if (System.IO.File.Exists(file))
                    System.IO.File.Delete(file);
            }
        }

        private void FormComment_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // && binds tighter than ||, so this covers a null result or a signed-but-unsaved
                // result (status 0, empty FileServer), both of which become status 14. A saved
                // result has FileServer set and is kept, as are error statuses such as 21, 501 and
                // 503.
                if (_result == null || _result.Status == 0 && string.IsNullOrEmpty(_result.FileServer))
                    _result = new Services.FileSignResult
                    {
                        FileName = _fileName,
                        FileServer = "",
                        Message = "Bạn vừa hủy ký thành công tập tin. Toàn bộ thay đổi của bạn sẽ không được lưu.",
                        Status = 14
                    };
                RemoveTempfiles();

                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (System.Exception ex)
            {
                SignHelper.LogError(new Exception("Uncatchable at closing frmcomment", ex), true);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does nothing until at least one signature exists. It copies the last version over the
        /// chosen path, overwriting any file there, and then sets DialogResult to close the modal
        /// form with FileServer holding the saved path.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (_currentFiles.Count > 1)
            {
                lblStatus.Text = Strings.ResStrings.PromptSaveFile;
                btnSave.Enabled = false;

                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Strings.ResStrings.PdfFileFilter;
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(_fileName);
                // The suggested name is built from the original's name without its extension,
                // placed in the original's folder.
                dialog.FileName = string.Format(Strings.ResStrings.SampleSaveFile, System.IO.Path.GetFileNameWithoutExtension(_fileName));

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string savePath = dialog.FileName;

                    try
                    {
                        System.IO.File.Copy(_currentFiles[_currentFiles.Count - 1], savePath, true);

                        _result = new Services.FileSignResult
                        {
                            FileName = _fileName,
                            FileServer = savePath,
                            Message = Strings.ResStrings.DoneSave,
                            Status = 0
                        };

                        this.DialogResult = DialogResult.OK;
                    }
                    catch (System.Exception ex)
                    {
                        // On a failed copy the form stays open with status 503, and the button is
                        // re-enabled so the user can try another path.
                        MessageBox.Show(Strings.ResStrings.CannotSave + ex.Message, SignHelper.AppTitle, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        _result = new Services.FileSignResult
                        {
                            FileName = _fileName,
                            FileServer = "",
                            Message = string.Format("Lỗi không lưu được tập tin {0} => {1}", savePath, ex.Message),
                            Status = 503
                        };


                        btnSave.Enabled = true;
                        return;
                    }
                }
                // Also reached when the user cancels the dialog, which restores the button without
                // changing _result.
                btnSave.Enabled = true;
                dialog.Dispose();
            }

        }

        /// <summary>
        /// Undoes the latest signature by showing the previous version, deleting the newest file
        /// and popping it. The count &gt; 1 guard means the original is never deleted. For example,
        /// [orig, t1] becomes [orig] with the original shown and save disabled.
        /// </summary>
        private void btnRemoveComments_Click(object sender, EventArgs e)
        {
            if (_currentFiles.Count > 1)
            {
                _pdfViewer.OpenFile(_currentFiles[_currentFiles.Count - 2], false);

                string file = _currentFiles[_currentFiles.Count - 1];
                if (System.IO.File.Exists(file))
                    System.IO.File.Delete(file);

                _currentFiles.RemoveAt(_currentFiles.Count - 1);
            }

            if (_currentFiles.Count > 1)
                btnSave.Enabled = true;
            else
                btnSave.Enabled = false;

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStripProgressBar progressBar;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRemoveComments;
        private System.Windows.Forms.Button btnSave;
        private VELTARA.PdfViewer.PdfViewer4Cmnt _pdfViewer;

        /// <summary>
        /// Releases designer components before the base form's own disposal.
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
        /// The viewer fills the client area above a 48-pixel button panel and the status strip,
        /// both docked at the bottom; save starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormComment));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnRemoveComments = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this._pdfViewer = new VELTARA.PdfViewer.PdfViewer4Cmnt();
            this.statusStrip.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressBar,
            this.lblStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 529);
            this.statusStrip.Name = StringTable.ReadString(2022);
            this.statusStrip.Size = new System.Drawing.Size(908, 22);
            this.statusStrip.TabIndex = 0;
            this.statusStrip.Text = StringTable.ReadString(2022);
            // 
            // progressBar
            // 
            this.progressBar.Name = StringTable.ReadString(15431);
            this.progressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // lblStatus
            // 
            this.lblStatus.Name = StringTable.ReadString(15474);
            this.lblStatus.Size = new System.Drawing.Size(16, 17);
            this.lblStatus.Text = StringTable.ReadString(15491);
            // 
            // panelButtons
            // 
            this.panelButtons.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelButtons.Controls.Add(this.btnClose);
            this.panelButtons.Controls.Add(this.btnRemoveComments);
            this.panelButtons.Controls.Add(this.btnSave);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 481);
            this.panelButtons.Name = StringTable.ReadString(15498);
            this.panelButtons.Size = new System.Drawing.Size(908, 48);
            this.panelButtons.TabIndex = 4;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnClose.Location = new System.Drawing.Point(543, 7);
            this.btnClose.Name = StringTable.ReadString(13909);
            this.btnClose.Size = new System.Drawing.Size(102, 32);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = StringTable.ReadString(7573);
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnRemoveComments
            // 
            this.btnRemoveComments.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRemoveComments.Location = new System.Drawing.Point(259, 7);
            this.btnRemoveComments.Name = StringTable.ReadString(15523);
            this.btnRemoveComments.Size = new System.Drawing.Size(100, 32);
            this.btnRemoveComments.TabIndex = 5;
            this.btnRemoveComments.Text = StringTable.ReadString(15538);
            this.btnRemoveComments.UseVisualStyleBackColor = true;
            this.btnRemoveComments.Click += new System.EventHandler(this.btnRemoveComments_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSave.Enabled = false;
            this.btnSave.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(384, 7);
            this.btnSave.Name = StringTable.ReadString(13883);
            this.btnSave.Size = new System.Drawing.Size(134, 32);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = StringTable.ReadString(15553);
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // _pdfViewer
            // 
            this._pdfViewer.AdditionalCerts = null;
            this._pdfViewer.AdditionalCRLs = null;
            this._pdfViewer.AllowedOnlineChecking = false;
            this._pdfViewer.BackColor = System.Drawing.SystemColors.Control;
            this._pdfViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pdfViewer.Location = new System.Drawing.Point(0, 0);
            this._pdfViewer.MaxZoomFactor = 6F;
            this._pdfViewer.MinimumSize = new System.Drawing.Size(675, 315);
            this._pdfViewer.MinZoomFactor = 0.15F;
            this._pdfViewer.Name = StringTable.ReadString(15574);
            this._pdfViewer.PageMargin = new System.Windows.Forms.Padding(0, 2, 4, 2);
            this._pdfViewer.Rotation = VELTARA.PdfViewer.ImageRotation.None;
            this._pdfViewer.Size = new System.Drawing.Size(908, 481);
            this._pdfViewer.TabIndex = 5;
            this._pdfViewer.ZoomStep = 0.25F;
            // 
            // FormComment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(908, 551);
            this.Controls.Add(this._pdfViewer);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ReadString(2839))));
            this.Name = StringTable.ReadString(15595);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ReadString(15618);
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormComment_FormClosing);
            this.Shown += new System.EventHandler(this.FormComment_Shown);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
