using PdfSigning;

namespace ObsaNor.Crypto
{
    public partial class FormConfig
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ContextMenuStrip ctMenuImageSignature;
        private System.Windows.Forms.ToolStripMenuItem viewImageSignature;
        private System.Windows.Forms.ToolStripMenuItem browseImageSignature;
        private System.Windows.Forms.ToolStripMenuItem saveImageSignature;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabConfig;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ListBox lstCertificateSaveLocations;
        private System.Windows.Forms.LinkLabel lnkRemoveCertificateSaveLocation;
        private System.Windows.Forms.LinkLabel lnkAddCertificateSaveLocation;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox chkAllowedOCSPForCheckingSigningCert;
        private System.Windows.Forms.GroupBox grpTsa;
        private System.Windows.Forms.TextBox txtTsaAddress;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox chkAllowedOnlineCheckingCert;
        private System.Windows.Forms.CheckBox chkUseTsa;
        private System.Windows.Forms.TabPage tabSignatures;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox grpPreviewText;
        private System.Windows.Forms.ComboBox cbxTextDateFormat;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.GroupBox grpSigShowing;
        private System.Windows.Forms.CheckBox chkTextShowTime;
        private System.Windows.Forms.CheckBox chkTextShowOrganization;
        private System.Windows.Forms.CheckBox chkTextShowEmail;
        private System.Windows.Forms.CheckBox chkTextShowLabel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lbPreviewText;
        private System.Windows.Forms.PictureBox pbxPreviewImage;
        private System.Windows.Forms.RadioButton rdbShowText;
        private System.Windows.Forms.RadioButton rdbShowImage;
        private System.Windows.Forms.RadioButton rdbShowImageText;
        private System.Windows.Forms.CheckBox chkSetDefaultConfig;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox cboDefaultPosition;
        private System.Windows.Forms.TextBox txtFontSize;
        private System.Windows.Forms.ComboBox cbxSig;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtHeight;
        private System.Windows.Forms.TextBox txtWidth;
        private System.Windows.Forms.TextBox txtPage;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.ComboBox cboSigConfiglist;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tabProviders;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton rdbPAdES;
        private System.Windows.Forms.RadioButton rdbCAdES;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.RichTextBox rtbInfo;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox chkIsPSS;
        private System.Windows.Forms.TextBox txtAdditionalInfo;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtSignerName;
        private System.Windows.Forms.Label label13;

        #region Windows Form Designer generated code

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(FormConfig));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabConfig = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.lstCertificateSaveLocations = new System.Windows.Forms.ListBox();
            this.lnkRemoveCertificateSaveLocation = new System.Windows.Forms.LinkLabel();
            this.lnkAddCertificateSaveLocation = new System.Windows.Forms.LinkLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.chkAllowedOCSPForCheckingSigningCert = new System.Windows.Forms.CheckBox();
            this.grpTsa = new System.Windows.Forms.GroupBox();
            this.txtTsaAddress = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkAllowedOnlineCheckingCert = new System.Windows.Forms.CheckBox();
            this.chkUseTsa = new System.Windows.Forms.CheckBox();
            this.tabSignatures = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grpPreviewText = new System.Windows.Forms.GroupBox();
            this.cbxTextDateFormat = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.grpSigShowing = new System.Windows.Forms.GroupBox();
            this.chkTextShowTime = new System.Windows.Forms.CheckBox();
            this.chkTextShowOrganization = new System.Windows.Forms.CheckBox();
            this.chkTextShowEmail = new System.Windows.Forms.CheckBox();
            this.chkTextShowLabel = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbPreviewText = new System.Windows.Forms.Label();
            this.pbxPreviewImage = new System.Windows.Forms.PictureBox();
            this.ctMenuImageSignature = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewImageSignature = new System.Windows.Forms.ToolStripMenuItem();
            this.browseImageSignature = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageSignature = new System.Windows.Forms.ToolStripMenuItem();
            this.rdbShowText = new System.Windows.Forms.RadioButton();
            this.rdbShowImage = new System.Windows.Forms.RadioButton();
            this.rdbShowImageText = new System.Windows.Forms.RadioButton();
            this.chkSetDefaultConfig = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cboDefaultPosition = new System.Windows.Forms.ComboBox();
            this.txtFontSize = new System.Windows.Forms.TextBox();
            this.cbxSig = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.txtWidth = new System.Windows.Forms.TextBox();
            this.txtPage = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.cboSigConfiglist = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tabProviders = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chkIsPSS = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.rdbPAdES = new System.Windows.Forms.RadioButton();
            this.rdbCAdES = new System.Windows.Forms.RadioButton();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.rtbInfo = new System.Windows.Forms.RichTextBox();
            this.txtAdditionalInfo = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtSignerName = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBox1)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabConfig.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.grpTsa.SuspendLayout();
            this.tabSignatures.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpPreviewText.SuspendLayout();
            this.grpSigShowing.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pbxPreviewImage)).BeginInit();
            this.ctMenuImageSignature.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabProviders.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Controls.Add(this.tabControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = StringTable.ReadString(1986);
            this.panel1.Size = new System.Drawing.Size(625, 550);
            this.panel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resources2.ic_config;
            this.pictureBox1.Location = new System.Drawing.Point(8, 5);
            this.pictureBox1.Name = StringTable.ReadString(1999);
            this.pictureBox1.Size = new System.Drawing.Size(36, 37);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (163)));
            this.label10.Location = new System.Drawing.Point(52, 15);
            this.label10.Name = StringTable.ReadString(7539);
            this.label10.Size = new System.Drawing.Size(175, 20);
            this.label10.TabIndex = 5;
            this.label10.Text = StringTable.ReadString(6513);
            // 
            // btnOK
            // 
            this.btnOK.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom |
                                                       System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnOK.Location = new System.Drawing.Point(534, 508);
            this.btnOK.Name = StringTable.ReadString(7554);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = StringTable.ReadString(7573);
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom |
                                                       System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Enabled = false;
            this.btnApply.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnApply.Location = new System.Drawing.Point(387, 508);
            this.btnApply.Name = StringTable.ReadString(7582);
            this.btnApply.Size = new System.Drawing.Size(95, 23);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = StringTable.ReadString(7597);
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top |
                                                         System.Windows.Forms.AnchorStyles.Bottom)
                                                        | System.Windows.Forms.AnchorStyles.Left)
                                                       | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabConfig);
            this.tabControl.Controls.Add(this.tabSignatures);
            this.tabControl.Controls.Add(this.tabProviders);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.tabControl.Location = new System.Drawing.Point(4, 48);
            this.tabControl.Name = StringTable.ReadString(7604);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(616, 448);
            this.tabControl.TabIndex = 2;
            this.tabControl.SelectedIndexChanged +=
                new System.EventHandler(this.tabControl1_SelectedIndexChanged_1);
            // 
            // tabConfig
            // 
            this.tabConfig.Controls.Add(this.groupBox5);
            this.tabConfig.Controls.Add(this.grpTsa);
            this.tabConfig.Controls.Add(this.chkAllowedOnlineCheckingCert);
            this.tabConfig.Controls.Add(this.chkUseTsa);
            this.tabConfig.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.tabConfig.Location = new System.Drawing.Point(4, 22);
            this.tabConfig.Name = StringTable.ReadString(7627);
            this.tabConfig.Padding = new System.Windows.Forms.Padding(3);
            this.tabConfig.Size = new System.Drawing.Size(608, 422);
            this.tabConfig.TabIndex = 1;
            this.tabConfig.Text = StringTable.ReadString(7664);
            this.tabConfig.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor =
                ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top |
                                                         System.Windows.Forms.AnchorStyles.Left)
                                                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.lstCertificateSaveLocations);
            this.groupBox5.Controls.Add(this.lnkRemoveCertificateSaveLocation);
            this.groupBox5.Controls.Add(this.lnkAddCertificateSaveLocation);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.chkAllowedOCSPForCheckingSigningCert);
            this.groupBox5.Location = new System.Drawing.Point(27, 142);
            this.groupBox5.Name = StringTable.ReadString(7701);
            this.groupBox5.Size = new System.Drawing.Size(569, 203);
            this.groupBox5.TabIndex = 4;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = StringTable.ReadString(7742);
            // 
            // lstCertificateSaveLocations
            // 
            this.lstCertificateSaveLocations.Anchor =
                ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top |
                                                         System.Windows.Forms.AnchorStyles.Left)
                                                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstCertificateSaveLocations.FormattingEnabled = true;
            this.lstCertificateSaveLocations.Location = new System.Drawing.Point(18, 76);
            this.lstCertificateSaveLocations.Name = StringTable.ReadString(7823);
            this.lstCertificateSaveLocations.ScrollAlwaysVisible = true;
            this.lstCertificateSaveLocations.Size = new System.Drawing.Size(534, 108);
            this.lstCertificateSaveLocations.TabIndex = 4;
            // 
            // lnkRemoveCertificateSaveLocation
            // 
            this.lnkRemoveCertificateSaveLocation.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top |
                                                       System.Windows.Forms.AnchorStyles.Right)));
            this.lnkRemoveCertificateSaveLocation.AutoSize = true;
            this.lnkRemoveCertificateSaveLocation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkRemoveCertificateSaveLocation.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lnkRemoveCertificateSaveLocation.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkRemoveCertificateSaveLocation.Location = new System.Drawing.Point(523, 58);
            this.lnkRemoveCertificateSaveLocation.Name = StringTable.ReadString(7858);
            this.lnkRemoveCertificateSaveLocation.Size = new System.Drawing.Size(29, 15);
            this.lnkRemoveCertificateSaveLocation.TabIndex = 3;
            this.lnkRemoveCertificateSaveLocation.TabStop = true;
            this.lnkRemoveCertificateSaveLocation.Text = StringTable.ReadString(7885);
            this.lnkRemoveCertificateSaveLocation.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemoveCertificateSaveLocation_LinkClicked);
            // 
            // lnkAddCertificateSaveLocation
            // 
            this.lnkAddCertificateSaveLocation.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top |
                                                       System.Windows.Forms.AnchorStyles.Right)));
            this.lnkAddCertificateSaveLocation.AutoSize = true;
            this.lnkAddCertificateSaveLocation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkAddCertificateSaveLocation.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lnkAddCertificateSaveLocation.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkAddCertificateSaveLocation.Location = new System.Drawing.Point(466, 58);
            this.lnkAddCertificateSaveLocation.Name = StringTable.ReadString(7892);
            this.lnkAddCertificateSaveLocation.Size = new System.Drawing.Size(39, 15);
            this.lnkAddCertificateSaveLocation.TabIndex = 3;
            this.lnkAddCertificateSaveLocation.TabStop = true;
            this.lnkAddCertificateSaveLocation.Text = StringTable.ReadString(7919);
            this.lnkAddCertificateSaveLocation.LinkClicked +=
                new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddCertificateSaveLocation_LinkClicked);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 60);
            this.label6.Name = StringTable.ReadString(7928);
            this.label6.Size = new System.Drawing.Size(248, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = StringTable.ReadString(7941);
            // 
            // chkAllowedOCSPForCheckingSigningCert
            // 
            this.chkAllowedOCSPForCheckingSigningCert.AutoSize = true;
            this.chkAllowedOCSPForCheckingSigningCert.Location = new System.Drawing.Point(18, 29);
            this.chkAllowedOCSPForCheckingSigningCert.Name = StringTable.ReadString(8038);
            this.chkAllowedOCSPForCheckingSigningCert.Size = new System.Drawing.Size(273, 17);
            this.chkAllowedOCSPForCheckingSigningCert.TabIndex = 0;
            this.chkAllowedOCSPForCheckingSigningCert.Text = StringTable.ReadString(8095);
            this.chkAllowedOCSPForCheckingSigningCert.UseVisualStyleBackColor = true;
            this.chkAllowedOCSPForCheckingSigningCert.CheckedChanged +=
                new System.EventHandler(this.chkAllowedOCSPForCheckingSigningCert_CheckedChanged);
            // 
            // grpTsa
            // 
            this.grpTsa.Anchor =
                ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top |
                                                         System.Windows.Forms.AnchorStyles.Left)
                                                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpTsa.Controls.Add(this.txtTsaAddress);
            this.grpTsa.Controls.Add(this.label5);
            this.grpTsa.Location = new System.Drawing.Point(27, 46);
            this.grpTsa.Name = StringTable.ReadString(8192);
            this.grpTsa.Size = new System.Drawing.Size(552, 59);
            this.grpTsa.TabIndex = 3;
            this.grpTsa.TabStop = false;
            this.grpTsa.Text = StringTable.ReadString(8203);
            // 
            // txtTsaAddress
            // 
            this.txtTsaAddress.Anchor =
                ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top |
                                                         System.Windows.Forms.AnchorStyles.Left)
                                                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTsaAddress.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.txtTsaAddress.Location = new System.Drawing.Point(66, 22);
            this.txtTsaAddress.Name = StringTable.ReadString(8282);
            this.txtTsaAddress.Size = new System.Drawing.Size(465, 21);
            this.txtTsaAddress.TabIndex = 2;
            this.txtTsaAddress.Text = StringTable.ReadString(5094);
            this.txtTsaAddress.TextChanged += new System.EventHandler(this.txtTsaAddress_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 27);
            this.label5.Name = StringTable.ReadString(8309);
            this.label5.Size = new System.Drawing.Size(43, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = StringTable.ReadString(8322);
            // 
            // chkAllowedOnlineCheckingCert
            // 
            this.chkAllowedOnlineCheckingCert.AutoSize = true;
            this.chkAllowedOnlineCheckingCert.Checked = true;
            this.chkAllowedOnlineCheckingCert.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAllowedOnlineCheckingCert.Location = new System.Drawing.Point(27, 119);
            this.chkAllowedOnlineCheckingCert.Name = StringTable.ReadString(8339);
            this.chkAllowedOnlineCheckingCert.Size = new System.Drawing.Size(259, 17);
            this.chkAllowedOnlineCheckingCert.TabIndex = 0;
            this.chkAllowedOnlineCheckingCert.Text = StringTable.ReadString(8392);
            this.chkAllowedOnlineCheckingCert.UseVisualStyleBackColor = true;
            this.chkAllowedOnlineCheckingCert.CheckedChanged +=
                new System.EventHandler(this.chkAllowedOnlineCheckingCert_CheckedChanged);
            // 
            // chkUseTsa
            // 
            this.chkUseTsa.AutoSize = true;
            this.chkUseTsa.Checked = true;
            this.chkUseTsa.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseTsa.Location = new System.Drawing.Point(27, 23);
            this.chkUseTsa.Name = StringTable.ReadString(8489);
            this.chkUseTsa.Size = new System.Drawing.Size(219, 17);
            this.chkUseTsa.TabIndex = 0;
            this.chkUseTsa.Text = StringTable.ReadString(8508);
            this.chkUseTsa.UseVisualStyleBackColor = true;
            this.chkUseTsa.CheckedChanged += new System.EventHandler(this.chkUseTsa_CheckedChanged);
            // 
            // tabSignatures
            // 
            this.tabSignatures.Controls.Add(this.groupBox1);
            this.tabSignatures.Controls.Add(this.cboSigConfiglist);
            this.tabSignatures.Controls.Add(this.label8);
            this.tabSignatures.Location = new System.Drawing.Point(4, 22);
            this.tabSignatures.Name = StringTable.ReadString(6109);
            this.tabSignatures.Size = new System.Drawing.Size(608, 422);
            this.tabSignatures.TabIndex = 3;
            this.tabSignatures.Text = StringTable.ReadString(8587);
            this.tabSignatures.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor =
                ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top |
                                                          System.Windows.Forms.AnchorStyles.Bottom)
                                                         | System.Windows.Forms.AnchorStyles.Left)
                                                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.grpPreviewText);
            this.groupBox1.Controls.Add(this.cbxTextDateFormat);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.btnDelete);
            this.groupBox1.Controls.Add(this.grpSigShowing);
            this.groupBox1.Controls.Add(this.chkSetDefaultConfig);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.txtName);
            this.groupBox1.Location = new System.Drawing.Point(3, 40);
            this.groupBox1.Name = StringTable.ReadString(8636);
            this.groupBox1.Size = new System.Drawing.Size(599, 378);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // grpPreviewText
            // 
            this.grpPreviewText.Controls.Add(this.txtAdditionalInfo);
            this.grpPreviewText.Controls.Add(this.label15);
            this.grpPreviewText.Controls.Add(this.txtSignerName);
            this.grpPreviewText.Controls.Add(this.label13);
            this.grpPreviewText.Location = new System.Drawing.Point(16, 286);
            this.grpPreviewText.Name = StringTable.ReadString(2654);
            this.grpPreviewText.Size = new System.Drawing.Size(550, 53);
            this.grpPreviewText.TabIndex = 11;
            this.grpPreviewText.TabStop = false;
            this.grpPreviewText.Text = StringTable.ReadString(8669);
            // 
            // cbxTextDateFormat
            // 
            this.cbxTextDateFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTextDateFormat.FormattingEnabled = true;
            this.cbxTextDateFormat.Items.AddRange(new object[]
            {
                StringTable.ReadString(8726),
                StringTable.ReadString(8771),
                StringTable.ReadString(8808),
                StringTable.ReadString(8849),
                StringTable.ReadString(8886)
            });
            this.cbxTextDateFormat.Location = new System.Drawing.Point(348, 19);
            this.cbxTextDateFormat.Name = StringTable.ReadString(8923);
            this.cbxTextDateFormat.Size = new System.Drawing.Size(218, 21);
            this.cbxTextDateFormat.TabIndex = 10;
            this.cbxTextDateFormat.SelectedIndexChanged +=
                new System.EventHandler(this.cbxTextDateFormat_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(277, 25);
            this.label17.Name = StringTable.ReadString(8944);
            this.label17.Size = new System.Drawing.Size(65, 13);
            this.label17.TabIndex = 4;
            this.label17.Text = StringTable.ReadString(8959);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(15, 22);
            this.label19.Name = StringTable.ReadString(8984);
            this.label19.Size = new System.Drawing.Size(52, 13);
            this.label19.TabIndex = 4;
            this.label19.Text = StringTable.ReadString(8997);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(484, 349);
            this.btnDelete.Name = StringTable.ReadString(9014);
            this.btnDelete.Size = new System.Drawing.Size(82, 23);
            this.btnDelete.TabIndex = 8;
            this.btnDelete.Text = StringTable.ReadString(9041);
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click_1);
            // 
            // grpSigShowing
            // 
            this.grpSigShowing.Controls.Add(this.chkTextShowTime);
            this.grpSigShowing.Controls.Add(this.chkTextShowOrganization);
            this.grpSigShowing.Controls.Add(this.chkTextShowEmail);
            this.grpSigShowing.Controls.Add(this.chkTextShowLabel);
            this.grpSigShowing.Controls.Add(this.panel2);
            this.grpSigShowing.Controls.Add(this.rdbShowText);
            this.grpSigShowing.Controls.Add(this.rdbShowImage);
            this.grpSigShowing.Controls.Add(this.rdbShowImageText);
            this.grpSigShowing.Location = new System.Drawing.Point(18, 46);
            this.grpSigShowing.Name = StringTable.ReadString(9056);
            this.grpSigShowing.Size = new System.Drawing.Size(549, 151);
            this.grpSigShowing.TabIndex = 0;
            this.grpSigShowing.TabStop = false;
            this.grpSigShowing.Text = StringTable.ReadString(9087);
            // 
            // chkTextShowTime
            // 
            this.chkTextShowTime.AutoSize = true;
            this.chkTextShowTime.Checked = true;
            this.chkTextShowTime.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTextShowTime.Location = new System.Drawing.Point(347, 126);
            this.chkTextShowTime.Name = StringTable.ReadString(9118);
            this.chkTextShowTime.Size = new System.Drawing.Size(84, 17);
            this.chkTextShowTime.TabIndex = 2;
            this.chkTextShowTime.Text = StringTable.ReadString(9141);
            this.chkTextShowTime.UseVisualStyleBackColor = true;
            this.chkTextShowTime.CheckedChanged += new System.EventHandler(this.chkTextShowTime_CheckedChanged);
            // 
            // chkTextShowOrganization
            // 
            this.chkTextShowOrganization.AutoSize = true;
            this.chkTextShowOrganization.Checked = true;
            this.chkTextShowOrganization.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTextShowOrganization.Location = new System.Drawing.Point(251, 127);
            this.chkTextShowOrganization.Name = StringTable.ReadString(9166);
            this.chkTextShowOrganization.Size = new System.Drawing.Size(66, 17);
            this.chkTextShowOrganization.TabIndex = 2;
            this.chkTextShowOrganization.Text = StringTable.ReadString(9187);
            this.chkTextShowOrganization.UseVisualStyleBackColor = true;
            this.chkTextShowOrganization.CheckedChanged +=
                new System.EventHandler(this.chkTextShowOrganization_CheckedChanged);
            // 
            // chkTextShowEmail
            // 
            this.chkTextShowEmail.AutoSize = true;
            this.chkTextShowEmail.Checked = true;
            this.chkTextShowEmail.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTextShowEmail.Location = new System.Drawing.Point(153, 127);
            this.chkTextShowEmail.Name = StringTable.ReadString(9202);
            this.chkTextShowEmail.Size = new System.Drawing.Size(51, 17);
            this.chkTextShowEmail.TabIndex = 2;
            this.chkTextShowEmail.Text = StringTable.ReadString(9227);
            this.chkTextShowEmail.UseVisualStyleBackColor = true;
            this.chkTextShowEmail.CheckedChanged += new System.EventHandler(this.chkTextShowEmail_CheckedChanged);
            // 
            // chkTextShowLabel
            // 
            this.chkTextShowLabel.AutoSize = true;
            this.chkTextShowLabel.Checked = true;
            this.chkTextShowLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTextShowLabel.Location = new System.Drawing.Point(14, 127);
            this.chkTextShowLabel.Name = StringTable.ReadString(9238);
            this.chkTextShowLabel.Size = new System.Drawing.Size(96, 17);
            this.chkTextShowLabel.TabIndex = 2;
            this.chkTextShowLabel.Text = StringTable.ReadString(9269);
            this.chkTextShowLabel.UseVisualStyleBackColor = true;
            this.chkTextShowLabel.CheckedChanged += new System.EventHandler(this.chkTextShowLabel_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lbPreviewText);
            this.panel2.Controls.Add(this.pbxPreviewImage);
            this.panel2.Location = new System.Drawing.Point(284, 14);
            this.panel2.Name = StringTable.ReadString(9298);
            this.panel2.Size = new System.Drawing.Size(254, 106);
            this.panel2.TabIndex = 1;
            // 
            // lbPreviewText
            // 
            this.lbPreviewText.Font = new System.Drawing.Font(StringTable.ReadString(2213), 8.25F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.lbPreviewText.Location = new System.Drawing.Point(120, 3);
            this.lbPreviewText.Name = StringTable.ReadString(9331);
            this.lbPreviewText.Size = new System.Drawing.Size(130, 98);
            this.lbPreviewText.TabIndex = 18;
            this.lbPreviewText.Text = StringTable.ReadString(9364);
            this.lbPreviewText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbxPreviewImage
            // 
            this.pbxPreviewImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbxPreviewImage.ContextMenuStrip = this.ctMenuImageSignature;
            this.pbxPreviewImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbxPreviewImage.Image = Resources2.quoc_huy_vietnam;
            this.pbxPreviewImage.Location = new System.Drawing.Point(1, 2);
            this.pbxPreviewImage.Name = StringTable.ReadString(9632);
            this.pbxPreviewImage.Size = new System.Drawing.Size(118, 100);
            this.pbxPreviewImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbxPreviewImage.TabIndex = 17;
            this.pbxPreviewImage.TabStop = false;
            // 
            // ctMenuImageSignature
            // 
            this.ctMenuImageSignature.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.viewImageSignature,
                this.browseImageSignature,
                this.saveImageSignature
            });
            this.ctMenuImageSignature.Name = StringTable.ReadString(9667);
            this.ctMenuImageSignature.Size = new System.Drawing.Size(180, 70);
            // 
            // viewImageSignature
            // 
            this.viewImageSignature.Name = StringTable.ReadString(9702);
            this.viewImageSignature.Size = new System.Drawing.Size(179, 22);
            this.viewImageSignature.Text = StringTable.ReadString(9763);
            this.viewImageSignature.Click += new System.EventHandler(this.btnRestoreImage_Click);
            // 
            // browseImageSignature
            // 
            this.browseImageSignature.Name = StringTable.ReadString(9798);
            this.browseImageSignature.Size = new System.Drawing.Size(179, 22);
            this.browseImageSignature.Text = StringTable.ReadString(9855);
            this.browseImageSignature.Click += new System.EventHandler(this.browseImageSignature_Click);
            // 
            // saveImageSignature
            // 
            this.saveImageSignature.Name = StringTable.ReadString(9882);
            this.saveImageSignature.Size = new System.Drawing.Size(179, 22);
            this.saveImageSignature.Text = StringTable.ReadString(9935);
            this.saveImageSignature.Click += new System.EventHandler(this.btnSaveFile_Click);
            // 
            // rdbShowText
            // 
            this.rdbShowText.AutoSize = true;
            this.rdbShowText.Location = new System.Drawing.Point(15, 89);
            this.rdbShowText.Name = StringTable.ReadString(9950);
            this.rdbShowText.Size = new System.Drawing.Size(70, 17);
            this.rdbShowText.TabIndex = 0;
            this.rdbShowText.Text = StringTable.ReadString(9987);
            this.rdbShowText.UseVisualStyleBackColor = true;
            this.rdbShowText.CheckedChanged += new System.EventHandler(this.rdbShowImage_TextChanged);
            this.rdbShowText.TextChanged += new System.EventHandler(this.rdbShowImage_TextChanged);
            // 
            // rdbShowImage
            // 
            this.rdbShowImage.AutoSize = true;
            this.rdbShowImage.Location = new System.Drawing.Point(15, 55);
            this.rdbShowImage.Name = StringTable.ReadString(10006);
            this.rdbShowImage.Size = new System.Drawing.Size(68, 17);
            this.rdbShowImage.TabIndex = 0;
            this.rdbShowImage.Text = StringTable.ReadString(10033);
            this.rdbShowImage.UseVisualStyleBackColor = true;
            this.rdbShowImage.CheckedChanged += new System.EventHandler(this.rdbShowText_CheckedChanged);
            this.rdbShowImage.TextChanged += new System.EventHandler(this.rdbShowText_CheckedChanged);
            // 
            // rdbShowImageText
            // 
            this.rdbShowImageText.AutoSize = true;
            this.rdbShowImageText.Checked = true;
            this.rdbShowImageText.Location = new System.Drawing.Point(15, 21);
            this.rdbShowImageText.Name = StringTable.ReadString(10050);
            this.rdbShowImageText.Size = new System.Drawing.Size(121, 17);
            this.rdbShowImageText.TabIndex = 0;
            this.rdbShowImageText.TabStop = true;
            this.rdbShowImageText.Text = StringTable.ReadString(10085);
            this.rdbShowImageText.UseVisualStyleBackColor = true;
            this.rdbShowImageText.CheckedChanged += new System.EventHandler(this.rdbShowText_TextChanged);
            this.rdbShowImageText.TextChanged += new System.EventHandler(this.rdbShowText_TextChanged);
            // 
            // chkSetDefaultConfig
            // 
            this.chkSetDefaultConfig.AutoSize = true;
            this.chkSetDefaultConfig.Location = new System.Drawing.Point(16, 355);
            this.chkSetDefaultConfig.Name = StringTable.ReadString(10128);
            this.chkSetDefaultConfig.Size = new System.Drawing.Size(129, 17);
            this.chkSetDefaultConfig.TabIndex = 7;
            this.chkSetDefaultConfig.Text = StringTable.ReadString(10173);
            this.chkSetDefaultConfig.UseVisualStyleBackColor = true;
            this.chkSetDefaultConfig.CheckedChanged +=
                new System.EventHandler(this.chkSetDefaultConfig_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cboDefaultPosition);
            this.groupBox3.Controls.Add(this.txtFontSize);
            this.groupBox3.Controls.Add(this.cbxSig);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.txtHeight);
            this.groupBox3.Controls.Add(this.txtWidth);
            this.groupBox3.Controls.Add(this.txtPage);
            this.groupBox3.Location = new System.Drawing.Point(18, 203);
            this.groupBox3.Name = StringTable.ReadString(10212);
            this.groupBox3.Size = new System.Drawing.Size(549, 77);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = StringTable.ReadString(10245);
            // 
            // cboDefaultPosition
            // 
            this.cboDefaultPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDefaultPosition.FormattingEnabled = true;
            this.cboDefaultPosition.Items.AddRange(new object[]
            {
                StringTable.ReadString(10320),
                StringTable.ReadString(10355),
                StringTable.ReadString(10390),
                StringTable.ReadString(10425)
            });
            this.cboDefaultPosition.Location = new System.Drawing.Point(228, 19);
            this.cboDefaultPosition.Name = StringTable.ReadString(10460);
            this.cboDefaultPosition.Size = new System.Drawing.Size(180, 21);
            this.cboDefaultPosition.TabIndex = 10;
            // 
            // txtFontSize
            // 
            this.txtFontSize.Location = new System.Drawing.Point(489, 22);
            this.txtFontSize.Name = StringTable.ReadString(10491);
            this.txtFontSize.Size = new System.Drawing.Size(49, 20);
            this.txtFontSize.TabIndex = 6;
            this.txtFontSize.Text = StringTable.ReadString(5673);
            this.txtFontSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtFontSize.KeyPress +=
                new System.Windows.Forms.KeyPressEventHandler(this.txtNumeric_KeyPress_1);
            this.txtFontSize.Leave += new System.EventHandler(this.txtFontSize_Leave);
            // 
            // cbxSig
            // 
            this.cbxSig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSig.FormattingEnabled = true;
            this.cbxSig.Items.AddRange(new object[]
            {
                StringTable.ReadString(10514),
                StringTable.ReadString(10533),
                StringTable.ReadString(10554)
            });
            this.cbxSig.Location = new System.Drawing.Point(15, 19);
            this.cbxSig.Name = StringTable.ReadString(10581);
            this.cbxSig.Size = new System.Drawing.Size(132, 21);
            this.cbxSig.TabIndex = 9;
            this.cbxSig.SelectedIndexChanged += new System.EventHandler(this.cboSigType_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(299, 51);
            this.label9.Name = StringTable.ReadString(10612);
            this.label9.Size = new System.Drawing.Size(45, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = StringTable.ReadString(10625);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(174, 51);
            this.label2.Name = StringTable.ReadString(10640);
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = StringTable.ReadString(10655);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(439, 25);
            this.label3.Name = StringTable.ReadString(10672);
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = StringTable.ReadString(10685);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(190, 22);
            this.label16.Name = StringTable.ReadString(10700);
            this.label16.Size = new System.Drawing.Size(32, 13);
            this.label16.TabIndex = 0;
            this.label16.Text = StringTable.ReadString(10715);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 50);
            this.label7.Name = StringTable.ReadString(10730);
            this.label7.Size = new System.Drawing.Size(63, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = StringTable.ReadString(10743);
            // 
            // txtHeight
            // 
            this.txtHeight.Location = new System.Drawing.Point(350, 48);
            this.txtHeight.Name = StringTable.ReadString(10766);
            this.txtHeight.Size = new System.Drawing.Size(58, 20);
            this.txtHeight.TabIndex = 6;
            this.txtHeight.Text = StringTable.ReadString(5668);
            this.txtHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtHeight.KeyPress +=
                new System.Windows.Forms.KeyPressEventHandler(this.txtNumeric_KeyPress_1);
            this.txtHeight.Leave += new System.EventHandler(this.txtHeight_Leave);
            // 
            // txtWidth
            // 
            this.txtWidth.Location = new System.Drawing.Point(228, 48);
            this.txtWidth.Name = StringTable.ReadString(10791);
            this.txtWidth.Size = new System.Drawing.Size(58, 20);
            this.txtWidth.TabIndex = 6;
            this.txtWidth.Text = StringTable.ReadString(5661);
            this.txtWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtWidth.KeyPress +=
                new System.Windows.Forms.KeyPressEventHandler(this.txtNumeric_KeyPress_1);
            this.txtWidth.Leave += new System.EventHandler(this.txtWidth_Leave);
            // 
            // txtPage
            // 
            this.txtPage.Enabled = false;
            this.txtPage.Location = new System.Drawing.Point(81, 47);
            this.txtPage.Name = StringTable.ReadString(10814);
            this.txtPage.Size = new System.Drawing.Size(66, 20);
            this.txtPage.TabIndex = 6;
            this.txtPage.Text = StringTable.ReadString(5658);
            this.txtPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtPage.Leave += new System.EventHandler(this.txtPage_Leave);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(73, 19);
            this.txtName.Name = StringTable.ReadString(10835);
            this.txtName.Size = new System.Drawing.Size(179, 20);
            this.txtName.TabIndex = 6;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // cboSigConfiglist
            // 
            this.cboSigConfiglist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSigConfiglist.FormattingEnabled = true;
            this.cboSigConfiglist.Location = new System.Drawing.Point(198, 15);
            this.cboSigConfiglist.Name = StringTable.ReadString(10876);
            this.cboSigConfiglist.Size = new System.Drawing.Size(371, 21);
            this.cboSigConfiglist.TabIndex = 3;
            this.cboSigConfiglist.SelectedIndexChanged += new System.EventHandler(this.cboSigConfiglist_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font(StringTable.ReadString(2213), 12F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.label8.Location = new System.Drawing.Point(5, 13);
            this.label8.Name = StringTable.ReadString(10911);
            this.label8.Size = new System.Drawing.Size(187, 20);
            this.label8.TabIndex = 2;
            this.label8.Text = StringTable.ReadString(10924);
            // 
            // tabProviders
            // 
            this.tabProviders.Controls.Add(this.groupBox4);
            this.tabProviders.Controls.Add(this.groupBox6);
            this.tabProviders.Location = new System.Drawing.Point(4, 22);
            this.tabProviders.Name = StringTable.ReadString(10963);
            this.tabProviders.Padding = new System.Windows.Forms.Padding(3);
            this.tabProviders.Size = new System.Drawing.Size(608, 422);
            this.tabProviders.TabIndex = 4;
            this.tabProviders.Text = StringTable.ReadString(10994);
            this.tabProviders.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.chkIsPSS);
            this.groupBox4.Location = new System.Drawing.Point(19, 173);
            this.groupBox4.Name = StringTable.ReadString(11013);
            this.groupBox4.Size = new System.Drawing.Size(566, 107);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = StringTable.ReadString(11032);
            // 
            // chkIsPSS
            // 
            this.chkIsPSS.AutoSize = true;
            this.chkIsPSS.Font = new System.Drawing.Font(StringTable.ReadString(2213), 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (204)));
            this.chkIsPSS.Location = new System.Drawing.Point(29, 40);
            this.chkIsPSS.Name = StringTable.ReadString(11067);
            this.chkIsPSS.Size = new System.Drawing.Size(246, 20);
            this.chkIsPSS.TabIndex = 0;
            this.chkIsPSS.Text = StringTable.ReadString(11084);
            this.chkIsPSS.UseVisualStyleBackColor = true;
            this.chkIsPSS.CheckedChanged += new System.EventHandler(this.rdbIsPSS_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.rdbPAdES);
            this.groupBox6.Controls.Add(this.rdbCAdES);
            this.groupBox6.Location = new System.Drawing.Point(19, 28);
            this.groupBox6.Name = StringTable.ReadString(11149);
            this.groupBox6.Size = new System.Drawing.Size(566, 107);
            this.groupBox6.TabIndex = 3;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = StringTable.ReadString(11168);
            // 
            // rdbPAdES
            // 
            this.rdbPAdES.AutoSize = true;
            this.rdbPAdES.Location = new System.Drawing.Point(29, 31);
            this.rdbPAdES.Name = StringTable.ReadString(11221);
            this.rdbPAdES.Size = new System.Drawing.Size(48, 17);
            this.rdbPAdES.TabIndex = 1;
            this.rdbPAdES.Text = StringTable.ReadString(11234);
            this.rdbPAdES.UseVisualStyleBackColor = true;
            // 
            // rdbCAdES
            // 
            this.rdbCAdES.AutoSize = true;
            this.rdbCAdES.Checked = true;
            this.rdbCAdES.Location = new System.Drawing.Point(29, 74);
            this.rdbCAdES.Name = StringTable.ReadString(11241);
            this.rdbCAdES.Size = new System.Drawing.Size(61, 17);
            this.rdbCAdES.TabIndex = 0;
            this.rdbCAdES.TabStop = true;
            this.rdbCAdES.Text = StringTable.ReadString(11258);
            this.rdbCAdES.UseVisualStyleBackColor = true;
            this.rdbCAdES.CheckedChanged += new System.EventHandler(this.chkUseCAdES_CheckedChanged);
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.rtbInfo);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = StringTable.ReadString(11269);
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(608, 422);
            this.tabAdvanced.TabIndex = 5;
            this.tabAdvanced.Text = StringTable.ReadString(9987);
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // rtbInfo
            // 
            this.rtbInfo.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.rtbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbInfo.Location = new System.Drawing.Point(18, 21);
            this.rtbInfo.Name = StringTable.ReadString(2692);
            this.rtbInfo.ReadOnly = true;
            this.rtbInfo.Size = new System.Drawing.Size(573, 387);
            this.rtbInfo.TabIndex = 0;
            this.rtbInfo.Text = resources.GetString(StringTable.ReadString(11286));
            // 
            // txtAdditionalInfo
            // 
            this.txtAdditionalInfo.Location = new System.Drawing.Point(391, 21);
            this.txtAdditionalInfo.Name = StringTable.ReadString(11321);
            this.txtAdditionalInfo.Size = new System.Drawing.Size(142, 20);
            this.txtAdditionalInfo.TabIndex = 6;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(290, 25);
            this.label15.Name = StringTable.ReadString(11336);
            this.label15.Size = new System.Drawing.Size(96, 13);
            this.label15.TabIndex = 5;
            this.label15.Text = StringTable.ReadString(11349);
            // 
            // txtSignerName
            // 
            this.txtSignerName.Location = new System.Drawing.Point(118, 21);
            this.txtSignerName.Name = StringTable.ReadString(11386);
            this.txtSignerName.Size = new System.Drawing.Size(163, 20);
            this.txtSignerName.TabIndex = 3;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 24);
            this.label13.Name = StringTable.ReadString(11413);
            this.label13.Size = new System.Drawing.Size(100, 13);
            this.label13.TabIndex = 4;
            this.label13.Text = StringTable.ReadString(11426);
            // 
            // FormConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(625, 550);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject(StringTable.ReadString(2839))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(641, 589);
            this.Name = StringTable.ReadString(11465);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ReadString(11486);
            this.Shown += new System.EventHandler(this.FormConfig_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBox1)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabConfig.ResumeLayout(false);
            this.tabConfig.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.grpTsa.ResumeLayout(false);
            this.grpTsa.PerformLayout();
            this.tabSignatures.ResumeLayout(false);
            this.tabSignatures.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.grpPreviewText.ResumeLayout(false);
            this.grpPreviewText.PerformLayout();
            this.grpSigShowing.ResumeLayout(false);
            this.grpSigShowing.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (this.pbxPreviewImage)).EndInit();
            this.ctMenuImageSignature.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabProviders.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.tabAdvanced.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
