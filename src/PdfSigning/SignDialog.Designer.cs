using System.Windows.Forms;

namespace PdfSigning
{
    partial class SignDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignDialog));
            this.grbCertificates = new System.Windows.Forms.GroupBox();
            this.pctBoxStatus = new System.Windows.Forms.PictureBox();
            this.cboCert = new System.Windows.Forms.ComboBox();
            this.grbPreview = new System.Windows.Forms.GroupBox();
            this.pnlImageLabelFrm = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pctBox = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.btnSign = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnConfig = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.txtNote = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rdbThisYear = new System.Windows.Forms.RadioButton();
            this.rdbThisMonth = new System.Windows.Forms.RadioButton();
            this.rdbNow = new System.Windows.Forms.RadioButton();
            this.lbMsgCert = new System.Windows.Forms.Label();
            this.grbCertificates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxStatus)).BeginInit();
            this.grbPreview.SuspendLayout();
            this.pnlImageLabelFrm.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctBox)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbCertificates
            // 
            this.grbCertificates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grbCertificates.Controls.Add(this.lbMsgCert);
            this.grbCertificates.Controls.Add(this.pctBoxStatus);
            this.grbCertificates.Controls.Add(this.cboCert);
            this.grbCertificates.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbCertificates.Location = new System.Drawing.Point(12, 331);
            this.grbCertificates.Name = StringTable.ReadString(2654);
            this.grbCertificates.Size = new System.Drawing.Size(536, 65);
            this.grbCertificates.TabIndex = 0;
            this.grbCertificates.TabStop = false;
            this.grbCertificates.Text = StringTable.ReadString(20649);
            // 
            // pctBoxStatus
            // 
            this.pctBoxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pctBoxStatus.Image = Resources2.alert2;
            this.pctBoxStatus.Location = new System.Drawing.Point(496, 16);
            this.pctBoxStatus.Name = StringTable.ReadString(13780);
            this.pctBoxStatus.Size = new System.Drawing.Size(24, 24);
            this.pctBoxStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pctBoxStatus.TabIndex = 2;
            this.pctBoxStatus.TabStop = false;
            this.toolTip1.SetToolTip(this.pctBoxStatus, StringTable.ReadString(13805));
            // 
            // cboCert
            // 
            this.cboCert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboCert.BackColor = System.Drawing.SystemColors.Control;
            this.cboCert.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCert.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboCert.FormattingEnabled = true;
            this.cboCert.Location = new System.Drawing.Point(17, 19);
            this.cboCert.Name = StringTable.ReadString(13854);
            this.cboCert.Size = new System.Drawing.Size(464, 21);
            this.cboCert.TabIndex = 0;
            this.cboCert.DropDown += new System.EventHandler(this.cboCert_DropDown);
            this.cboCert.SelectedIndexChanged += new System.EventHandler(this.cboCert_SelectedIndexChanged);
            this.cboCert.TextChanged += new System.EventHandler(this.cboCert_TextChanged);
            // 
            // grbPreview
            // 
            this.grbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grbPreview.Controls.Add(this.pnlImageLabelFrm);
            this.grbPreview.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbPreview.Location = new System.Drawing.Point(17, 58);
            this.grbPreview.Name = StringTable.ReadString(16650);
            this.grbPreview.Size = new System.Drawing.Size(503, 152);
            this.grbPreview.TabIndex = 4;
            this.grbPreview.TabStop = false;
            this.grbPreview.Text = StringTable.ReadString(9087);
            // 
            // pnlImageLabelFrm
            // 
            this.pnlImageLabelFrm.BackColor = System.Drawing.Color.White;
            this.pnlImageLabelFrm.Controls.Add(this.panel3);
            this.pnlImageLabelFrm.Location = new System.Drawing.Point(43, 23);
            this.pnlImageLabelFrm.Name = StringTable.ReadString(16706);
            this.pnlImageLabelFrm.Size = new System.Drawing.Size(427, 116);
            this.pnlImageLabelFrm.TabIndex = 6;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.pctBox);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Location = new System.Drawing.Point(90, 5);
            this.panel3.Name = StringTable.ReadString(1986);
            this.panel3.Size = new System.Drawing.Size(252, 106);
            this.panel3.TabIndex = 4;
            // 
            // pctBox
            // 
            this.pctBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pctBox.Image = Resources2.quoc_huy_vietnam;
            this.pctBox.Location = new System.Drawing.Point(1, 2);
            this.pctBox.Name = StringTable.ReadString(19836);
            this.pctBox.Size = new System.Drawing.Size(118, 100);
            this.pctBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pctBox.TabIndex = 2;
            this.pctBox.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font(StringTable.ReadString(16719), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(120, 3);
            this.label1.Name = StringTable.ReadString(9331);
            this.label1.Size = new System.Drawing.Size(130, 98);
            this.label1.TabIndex = 3;
            this.label1.Text = StringTable.ReadString(19859);
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboMode
            // 
            this.cboMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.Font = new System.Drawing.Font(StringTable.ReadString(5704), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboMode.FormattingEnabled = true;
            this.cboMode.Location = new System.Drawing.Point(17, 25);
            this.cboMode.Name = StringTable.ReadString(20125);
            this.cboMode.Size = new System.Drawing.Size(503, 27);
            this.cboMode.TabIndex = 5;
            this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
            // 
            // btnSign
            // 
            this.btnSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSign.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.btnSign.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSign.Location = new System.Drawing.Point(214, 407);
            this.btnSign.Name = StringTable.ReadString(13883);
            this.btnSign.Size = new System.Drawing.Size(129, 37);
            this.btnSign.TabIndex = 1;
            this.btnSign.Text = StringTable.ReadString(13898);
            this.btnSign.UseVisualStyleBackColor = true;
            this.btnSign.Click += new System.EventHandler(this.btnSign_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(466, 412);
            this.btnCancel.Name = StringTable.ReadString(13909);
            this.btnCancel.Size = new System.Drawing.Size(82, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = StringTable.ReadString(7573);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // btnConfig
            // 
            this.btnConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnConfig.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnConfig.Location = new System.Drawing.Point(12, 412);
            this.btnConfig.Name = StringTable.ReadString(2717);
            this.btnConfig.Size = new System.Drawing.Size(75, 27);
            this.btnConfig.TabIndex = 1;
            this.btnConfig.Text = StringTable.ReadString(2736);
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.panel2.Controls.Add(this.pictureBox4);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = StringTable.ReadString(13926);
            this.panel2.Size = new System.Drawing.Size(568, 55);
            this.panel2.TabIndex = 5;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = Resources2.Veltara;
            this.pictureBox4.Location = new System.Drawing.Point(462, 2);
            this.pictureBox4.Name = StringTable.ReadString(1999);
            this.pictureBox4.Size = new System.Drawing.Size(102, 52);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox4.TabIndex = 3;
            this.pictureBox4.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(163)));
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label2.Location = new System.Drawing.Point(12, 16);
            this.label2.Name = StringTable.ReadString(10612);
            this.label2.Size = new System.Drawing.Size(342, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = StringTable.ReadString(20718);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cboMode);
            this.groupBox1.Controls.Add(this.grbPreview);
            this.groupBox1.Location = new System.Drawing.Point(12, 115);
            this.groupBox1.Name = StringTable.ReadString(11013);
            this.groupBox1.Size = new System.Drawing.Size(536, 210);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = StringTable.ReadString(20783);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtNote});
            this.statusStrip1.Location = new System.Drawing.Point(0, 459);
            this.statusStrip1.Name = StringTable.ReadString(2022);
            this.statusStrip1.Size = new System.Drawing.Size(568, 22);
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = StringTable.ReadString(2022);
            // 
            // txtNote
            // 
            this.txtNote.Name = StringTable.ReadString(14062);
            this.txtNote.Size = new System.Drawing.Size(54, 17);
            this.txtNote.Text = StringTable.ReadString(14081);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rdbThisYear);
            this.groupBox2.Controls.Add(this.rdbThisMonth);
            this.groupBox2.Controls.Add(this.rdbNow);
            this.groupBox2.Location = new System.Drawing.Point(12, 61);
            this.groupBox2.Name = StringTable.ReadString(11149);
            this.groupBox2.Size = new System.Drawing.Size(536, 48);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = StringTable.ReadString(20820);
            // 
            // rdbThisYear
            // 
            this.rdbThisYear.AutoSize = true;
            this.rdbThisYear.Location = new System.Drawing.Point(380, 19);
            this.rdbThisYear.Name = StringTable.ReadString(20863);
            this.rdbThisYear.Size = new System.Drawing.Size(75, 17);
            this.rdbThisYear.TabIndex = 0;
            this.rdbThisYear.TabStop = true;
            this.rdbThisYear.Text = StringTable.ReadString(20886);
            this.rdbThisYear.UseVisualStyleBackColor = true;
            // 
            // rdbThisMonth
            // 
            this.rdbThisMonth.AutoSize = true;
            this.rdbThisMonth.Location = new System.Drawing.Point(224, 19);
            this.rdbThisMonth.Name = StringTable.ReadString(20903);
            this.rdbThisMonth.Size = new System.Drawing.Size(82, 17);
            this.rdbThisMonth.TabIndex = 0;
            this.rdbThisMonth.TabStop = true;
            this.rdbThisMonth.Text = StringTable.ReadString(20928);
            this.rdbThisMonth.UseVisualStyleBackColor = true;
            // 
            // rdbNow
            // 
            this.rdbNow.AutoSize = true;
            this.rdbNow.Location = new System.Drawing.Point(72, 19);
            this.rdbNow.Name = StringTable.ReadString(20949);
            this.rdbNow.Size = new System.Drawing.Size(78, 17);
            this.rdbNow.TabIndex = 0;
            this.rdbNow.TabStop = true;
            this.rdbNow.Text = StringTable.ReadString(20972);
            this.rdbNow.UseVisualStyleBackColor = true;
            // 
            // lbMsgCert
            // 
            this.lbMsgCert.AutoSize = true;
            this.lbMsgCert.Location = new System.Drawing.Point(14, 48);
            this.lbMsgCert.Name = StringTable.ReadString(14098);
            this.lbMsgCert.Size = new System.Drawing.Size(0, 13);
            this.lbMsgCert.TabIndex = 3;
            // 
            // SignDialog
            // 
            this.AcceptButton = this.btnSign;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(568, 481);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConfig);
            this.Controls.Add(this.btnSign);
            this.Controls.Add(this.grbCertificates);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ReadString(2839))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 460);
            this.Name = StringTable.ReadString(20991);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ReadString(14146);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Sign_FormClosing);
            this.Shown += new System.EventHandler(this.Sign_Shown);
            this.grbCertificates.ResumeLayout(false);
            this.grbCertificates.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctBoxStatus)).EndInit();
            this.grbPreview.ResumeLayout(false);
            this.pnlImageLabelFrm.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctBox)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GroupBox grbCertificates;
        private ComboBox cboCert;
        private Button btnSign;
        private Button btnCancel;
        private PictureBox pctBoxStatus;
        private GroupBox grbPreview;
        private PictureBox pctBox;
        private ComboBox cboMode;
        private ToolTip toolTip1;
        private Button btnConfig;
        private Panel pnlImageLabelFrm;
        private Panel panel2;
        private Panel panel3;
        private Label label1;
        private Label label2;
        private GroupBox groupBox1;
        private PictureBox pictureBox4;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel txtNote;
        private GroupBox groupBox2;
        private RadioButton rdbNow;
        private RadioButton rdbThisMonth;
        private RadioButton rdbThisYear;
        private Label lbMsgCert;
    }
}
