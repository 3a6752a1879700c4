/*
 * Edits two kinds of settings: global signing options (time-stamping, revocation checking, CAdES
 * or PAdES, PSS) and signature appearance profiles. The global options are staged in _hashConfig
 * and written through CryptoConfig.SetConfigByKey when Apply is pressed. The profiles live in a
 * CryptoConfig instance whose PdfSignerProfiles list is mirrored, in the same order, in
 * cboSigConfiglist, followed by one trailing entry that sends Apply down the create-new path.
 * Loading runs from the Shown handler: SetupFormDefaultConfiguration fills every control first and
 * only then sets _hasCompletedFormInitializing, so the change events raised while filling are not
 * staged. Afterwards, handlers call OnConfigChanged or enable Apply directly.
 * LoadSigAppearanceConfig and refreshText redraw the preview panel whenever the mode, the text
 * options or the date format change.
 */
using iText.Kernel.Font;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VELTARA.Config;
using System.Text;
using PdfSigning;

namespace ObsaNor.Crypto
{
    /// <summary>
    /// Configuration form for signing options and signature profiles
    /// </summary>
    public partial class FormConfig : Form
    {
        /// <summary>
        /// Changed config key value pairs waiting to be applied.
        /// </summary>
        private Dictionary<ConfigKey, object> _hashConfig;

        /// <summary>
        /// Whether the form has finished loading its configuration; changes are only tracked afterwards.
        /// </summary>
        private bool _hasCompletedFormInitializing;

        /// <summary>
        /// Whether the form was opened to show the signature appearances.
        /// </summary>
        private bool _showSigAppearances;

        /// <summary>
        /// Replaced on every LoadSigConfigProfiles call. Its PdfSignerProfiles indices match
        /// cboSigConfiglist indices, which the delete, apply and selection paths rely on when they
        /// index the list with SelectedIndex.
        /// </summary>
        private CryptoConfig _cryptoConfig;

        /// <summary>
        /// Form Initialize
        /// </summary>
        public FormConfig()
        {
            // InitializeComponent creates the controls and sets the designer title, so assigning
            // Text afterwards replaces that title with the shared application title.
            InitializeComponent();
            this.Text = SignHelper.AppTitle;
            // The flag stays false until FormConfig_Shown has loaded the settings. OnConfigChanged
            // returns before touching _hashConfig while it is false, which matters because the
            // dictionary is not created until SetupFormDefaultConfiguration runs.
            _hasCompletedFormInitializing = false;
        }

        /// <summary>
        /// Form Initialize
        /// </summary>
        /// <param name="shownSigAppearances">Whether the signature appearances are to be shown</param>
        public FormConfig(bool shownSigAppearances)
        {
            InitializeComponent();
            this.Text = SignHelper.AppTitle;
            _hasCompletedFormInitializing = false;
            _showSigAppearances = shownSigAppearances;
        }

        /// <summary>
        /// This method is where user configuration are initialized.
        /// </summary>
        private void SetupFormDefaultConfiguration()
        {
            // Clears the flag first so that filling the controls below, which raises
            // CheckedChanged and TextChanged, does not stage the loaded values as user edits.
            _hasCompletedFormInitializing = false;
            // A fresh dictionary discards any edits staged before a reload, and Apply and Delete
            // start disabled to match.
            _hashConfig = new Dictionary<ConfigKey, object>();
            btnApply.Enabled = false;
            btnDelete.Enabled = false;

            tabControl.SelectedIndex = 0;

            object value = null;

            value = CryptoConfig.GetConfigByKey(ConfigKey.UseTsa);
            // A missing key reads as false. Convert.ToBoolean accepts both a bool and the
            // "True"/"False" text that btnApply_Click writes through ToString.
            this.chkUseTsa.Checked = value == null ? false : Convert.ToBoolean(value);
            // The Tag keeps the loaded address, so chkUseTsa_CheckedChanged can put it back after
            // the box is unchecked and checked again.
            this.txtTsaAddress.Text = (string) CryptoConfig.GetConfigByKey(ConfigKey.TsaAddress);
            this.txtTsaAddress.Tag = this.txtTsaAddress.Text;
            // The address group is usable only while time-stamping is on.
            this.grpTsa.Enabled = this.chkUseTsa.Checked;

            // Online checking is forced on and the checkbox is locked, so no stored value for
            // AllowedOnlineCheckingCert is read here.
            chkAllowedOnlineCheckingCert.Checked = true;
            chkAllowedOnlineCheckingCert.Enabled = false;
            value = CryptoConfig.GetConfigByKey(ConfigKey.AllowedOCSPForCheckingSigningCert);
            // The OCSP flag follows the same null-means-false rule as UseTsa.
            this.chkAllowedOCSPForCheckingSigningCert.Checked = value == null ? false : Convert.ToBoolean(value);

            // The stored CRL list is a single string split on '|' with empty pieces dropped, so
            // "a||b|" gives the two list entries a and b.
            var addtionalCrls = (string) CryptoConfig.GetConfigByKey(ConfigKey.AdditionalCrls);
            this.lstCertificateSaveLocations.Items.Clear();
            if (false == string.IsNullOrEmpty(addtionalCrls))
            {
                foreach (string url in addtionalCrls.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries))
                    this.lstCertificateSaveLocations.Items.Add(url);
            }

            // The CRL group is enabled here because the online-checking box was just forced on.
            groupBox5.Enabled = chkAllowedOnlineCheckingCert.Checked;

            value = CryptoConfig.GetConfigByKey(ConfigKey.UseCades);
            // Both radios are set explicitly so exactly one is checked. A missing or false
            // UseCades value selects PAdES.
            this.rdbCAdES.Checked = value == null ? false : Convert.ToBoolean(value);
            if (this.rdbCAdES.Checked)
                this.rdbPAdES.Checked = false;

            else
                this.rdbPAdES.Checked = true;

            // A missing IsPSS value reads as false.
            value = CryptoConfig.GetConfigByKey(ConfigKey.IsPSS);
            this.chkIsPSS.Checked = value == null ? false : Convert.ToBoolean(value);

            //Ensure that the user working path is created
            try
            {
                // Any failure to create the working folder is swallowed, so the form still loads
                // without it.
                if (!Directory.Exists(CryptoConfig.WORKING_PATH))
                {
                    var result = Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
                }
            }
            catch
            {
            }

            // If the profiles fail to load, a message is shown and the form stays open with
            // whatever entries were added before the exception.
            try
            {
                LoadSigConfigProfiles();
            }
            catch (Exception)
            {
                var result = MessageBox.Show(StringTable.ReadString(4988), SignHelper.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Question);
            }

            // From here on, control changes are treated as user edits and staged.
            _hasCompletedFormInitializing = true;
        }

        /// <summary>
        /// Builds a new CryptoConfig so the profiles are re-read, then lists them in order and
        /// appends one text item. Index i below Count-1 therefore maps to PdfSignerProfiles[i], and
        /// the last index is the new-profile entry.
        /// </summary>
        private void LoadSigConfigProfiles()
        {
            cboSigConfiglist.Items.Clear();
            _cryptoConfig = new CryptoConfig();
            foreach (SignatureProfile pdfSignerProfile in _cryptoConfig.PdfSignerProfiles)
            {
                // The combo box shows each profile through its ToString, because no DisplayMember
                // is set.
                int no = cboSigConfiglist.Items.Add(pdfSignerProfile);
            }

            // The trailing item is plain text rather than a SignatureProfile, which is how
            // cboSigConfiglist_SelectedIndexChanged tells it apart from a profile.
            int no2 = cboSigConfiglist.Items.Add(StringTable.ReadString(5065));
        }

        /// <summary>
        /// Keeps only the latest value per key. For example, toggling UseTsa on and then off leaves
        /// a single staged false. Nothing is persisted until btnApply_Click flushes the dictionary.
        /// Calls made during loading are ignored.
        /// </summary>
        private void OnConfigChanged(ConfigKey key, object value)
        {
            if (!_hasCompletedFormInitializing) return;

            if (!_hashConfig.ContainsKey(key))
            {
                _hashConfig.Add(key, value);
            }
            else
            {
                _hashConfig[key] = value;
            }

            btnApply.Enabled = true;
        }

        /// <summary>
        /// Stages the flag and switches the address group on or off to match.
        /// </summary>
        private void chkUseTsa_CheckedChanged(object sender, EventArgs e)
        {
            OnConfigChanged(ConfigKey.UseTsa, chkUseTsa.Checked);
            grpTsa.Enabled = chkUseTsa.Checked;
            if (chkUseTsa.Checked)
            {
                // On re-enabling, restores the last address kept in the Tag, or the default string
                // if there is none. Setting Text raises txtTsaAddress_TextChanged, which stages
                // TsaAddress as well.
                this.txtTsaAddress.Text = this.txtTsaAddress.Tag == null
                    ? StringTable.ReadString(5094)
                    : (string) txtTsaAddress.Tag;
            }
        }

        private void txtTsaAddress_TextChanged(object sender, EventArgs e)
        {
            // The trimmed text is staged, while the Tag keeps the untrimmed text for restoring
            // later.
            OnConfigChanged(ConfigKey.TsaAddress, txtTsaAddress.Text.Trim());
            txtTsaAddress.Tag = txtTsaAddress.Text;
        }

        /// <summary>
        /// Only rdbCAdES has this handler. Checking PAdES unchecks CAdES in the same group, which
        /// raises this handler and stages false.
        /// </summary>
        private void chkUseCAdES_CheckedChanged(object sender, EventArgs e)
        {
            OnConfigChanged(ConfigKey.UseCades, rdbCAdES.Checked);
        }

        private void rdbIsPSS_CheckedChanged(object sender, EventArgs e)
        {
            OnConfigChanged(ConfigKey.IsPSS, chkIsPSS.Checked);
        }

        /// <summary>
        /// Checks the chosen file in order: file size first, then pixel dimensions, then loads it
        /// for display. Any exception, including a failed decode, ends in the error message at the
        /// catch.
        /// </summary>
        private void browseImageSignature_Click(object sender, EventArgs e)
        {
            OpenFileDialog op = new OpenFileDialog();
            op.Multiselect = false;
            op.Filter = StringTable.ReadString(5135);
            if (op.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(op.FileName);
                    // The size is in megabytes, rounded to two places. 318,767 bytes is about
                    // 0.304 and rounds to 0.30, so it is accepted. 320,000 bytes is about 0.305
                    // and rounds to 0.31, so it is rejected.
                    decimal sizeFile = decimal.Round(((decimal) fileInfo.Length / 1024 / 1024), 2,
                        MidpointRounding.AwayFromZero);
                    if (sizeFile.CompareTo(0.3m) > 0)
                    {
                        var result = MessageBox.Show(StringTable.ReadString(5269), StringTable.ReadString(5340),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // The first load only reads the dimensions and is disposed at once. A side
                    // longer than 512 pixels rejects the file, so a 600×300 image is refused.
                    using (Image img = Image.FromFile(op.FileName))
                    {
                        if (img.Width > 512 || img.Height > 512)
                        {
                            var result0 = MessageBox.Show(StringTable.ReadString(5381), StringTable.ReadString(5340),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }

                    // A second load supplies the image kept for display. The cast throws for an
                    // image that is not a Bitmap, and the catch reports that.
                    Bitmap newImage = (Bitmap) Image.FromFile(op.FileName);
                    pbxPreviewImage.Image.Dispose();
                    pbxPreviewImage.Image = newImage;
                    pbxPreviewImage.Refresh();
                    // Apply is enabled directly rather than through OnConfigChanged, because the
                    // image belongs to the profile and is read back from the picture box when
                    // Apply runs.
                    btnApply.Enabled = true;
                }
                catch (Exception)
                {
                    var resultE = MessageBox.Show(StringTable.ReadString(5456), StringTable.ReadString(5340),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The trailing new-profile item cannot be deleted. With no selection, a message is shown.
        /// Otherwise, after confirmation, the profile at the selected index is removed and saved.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (cboSigConfiglist.SelectedIndex == cboSigConfiglist.Items.Count - 1)
                return;
            if (cboSigConfiglist.SelectedIndex == -1)
            {
                var result = MessageBox.Show(StringTable.ReadString(5621), StringTable.ReadString(5592),
                    MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
            else
            {
                if (MessageBox.Show(string.Format(StringTable.ReadString(5531), txtName.Text),
                    StringTable.ReadString(5592),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    _cryptoConfig.PdfSignerProfiles.RemoveAt(cboSigConfiglist.SelectedIndex);
                    // Keeps the default pointing at the same profile after the removal. With
                    // default 3, deleting 1 gives 2, deleting 3 gives -1, and deleting 4 leaves 3.
                    if (_cryptoConfig.DefaultProfileId >= cboSigConfiglist.SelectedIndex)
                        _cryptoConfig.DefaultProfileId = _cryptoConfig.DefaultProfileId == cboSigConfiglist.SelectedIndex ? -1 : _cryptoConfig.DefaultProfileId - 1;
                    _cryptoConfig.SaveProfiles();
                    // Reloading rebuilds the combo box from the shortened list, so combo indices
                    // line up with profile indices again.
                    LoadSigConfigProfiles();
                    ResetSignatureProfileForm();
                    cboSigConfiglist.Text = "";
                    // Leaves nothing selected. btnApply_Click then returns after flushing staged
                    // keys until a profile or the trailing item is chosen.
                    cboSigConfiglist.SelectedIndex = -1;
                    cboSigConfiglist.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns the profile editor to its default values. Many of these assignments raise
        /// handlers, which refresh the preview and enable Apply.
        /// </summary>
        private void ResetSignatureProfileForm()
        {
            chkSetDefaultConfig.Checked = false;
            // Index -1 means no date format. Apply refuses to save until one is chosen.
            cbxTextDateFormat.SelectedIndex = -1;
            txtName.Text = "";
            // The current image is disposed before the default resource image replaces it.
            if (pbxPreviewImage.Image != null)
            {
                pbxPreviewImage.Image.Dispose();
            }

            pbxPreviewImage.Image = Resources2.quoc_huy_vietnam;
            rdbShowImageText.Checked = true;
            chkTextShowEmail.Checked = true;
            chkTextShowTime.Checked = true;
            chkTextShowOrganization.Checked = true;
            chkTextShowLabel.Checked = true;
            txtPage.Text = StringTable.ReadString(5658);
            txtWidth.Text = StringTable.ReadString(5661);
            txtHeight.Text = StringTable.ReadString(5668);
            cbxSig.SelectedIndex = 0;
            cboDefaultPosition.SelectedIndex = 0;
            txtFontSize.Text = StringTable.ReadString(5673);
            txtSignerName.Text = "";
            txtAdditionalInfo.Text = "";
        }

        /// <summary>
        /// The profileType argument is cbxTextDateFormat.SelectedIndex. The two special profile
        /// types show a fixed text or today's day number, sized with the iText font. Any other
        /// value, including -1, builds the multi-line sample text and sizes it with TextRenderer.
        /// </summary>
        private void refreshText(int profileType = 0)
        {
            float defaultSize = 5;
            float textWidth = 1;
            // The font is created from embedded resource bytes on every call and is used here only
            // to measure text widths.
            PdfFont bf = PdfFontFactory.CreateFont(Resources2.times, StringTable.ReadString(5676),
                PdfFontFactory.EmbeddingStrategy.FORCE_EMBEDDED);
            StringBuilder previewText = new StringBuilder();


            switch (profileType)
            {
                case SignatureProfile.PROFILE_TYPE_SO_CV_DI:
                    previewText.Append(StringTable.ReadString(5697));
                    textWidth = 1;
                    defaultSize = 4;

                    // Grows the size from 5 in steps of 1 until the measured width reaches the
                    // label width minus 20, or the size reaches 30. The label then gets one size
                    // smaller. With a 130-pixel label, the target is 110; if the width first
                    // reaches 110 at size 12, the font is set to 11 pixels.
                    while (textWidth < lbPreviewText.Width - 20 && defaultSize < 30)
                    {
                        defaultSize += 1f;
                        textWidth = bf.GetWidth(previewText.ToString(), defaultSize);
                    }

                    lbPreviewText.Font = new Font(StringTable.ReadString(5704), defaultSize - 1f, FontStyle.Regular,
                        GraphicsUnit.Pixel);
                    lbPreviewText.Text = previewText.ToString();
                    return;
                case SignatureProfile.PROFILE_TYPE_NGAY_CV_DI:
                    previewText.Append(DateTime.Now.Day.ToString());
                    textWidth = 1;
                    defaultSize = 4;

                    // Same growth as above, with a margin of 5 instead of 20 and an italic font.
                    while (textWidth < lbPreviewText.Width - 5 && defaultSize < 30)
                    {
                        defaultSize += 1f;
                        textWidth = bf.GetWidth(previewText.ToString(), defaultSize);
                    }

                    lbPreviewText.Font = new Font(StringTable.ReadString(5704), defaultSize - 1f, FontStyle.Italic,
                        GraphicsUnit.Pixel);
                    lbPreviewText.Text = previewText.ToString();
                    return;
            }

            // The label checkbox chooses between a labelled and an unlabelled variant for every
            // line. Each later line is added only when its checkbox is on and is preceded by a
            // newline.
            if (chkTextShowLabel.Checked)
                previewText.Append(StringTable.ReadString(5735));
            else
                previewText.Append(StringTable.ReadString(5790));

            if (chkTextShowEmail.Checked)
            {
                previewText.Append(Environment.NewLine);
                if (chkTextShowLabel.Checked)
                    previewText.Append(StringTable.ReadString(5829));
                else
                    previewText.Append(StringTable.ReadString(5882));
            }

            if (chkTextShowOrganization.Checked)
            {
                previewText.Append(Environment.NewLine);
                if (chkTextShowLabel.Checked)
                    previewText.Append(StringTable.ReadString(5921));
                else
                    previewText.Append(StringTable.ReadString(5986));
            }

            if (chkTextShowTime.Checked)
            {
                previewText.Append(Environment.NewLine);

                // The time line formats the current date and time with the format string from the
                // table. The label text is prefixed only when labels are shown.
                if (chkTextShowLabel.Checked)
                    previewText.Append(StringTable.ReadString(6033) +
                                      DateTime.Now.ToString(StringTable.ReadString(6062)));
                else
                    previewText.Append(DateTime.Now.ToString(StringTable.ReadString(6062)));
            }

            // Measures the text in bold at the current size, wrapped within half the label width.
            // The loop breaks at the first size whose height exceeds the label height, or once the
            // size passes 30. If 14 fits but 15 does not, the loop stops at 15 and the label is
            // given 16.
            while (true)
            {
                using (var font = new Font(StringTable.ReadString(5704), defaultSize, FontStyle.Bold, GraphicsUnit.Pixel))
                if (TextRenderer.MeasureText(previewText.ToString(),
                    font,
                    new Size(lbPreviewText.Width / 2, lbPreviewText.Height - 10),
                    TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak).Height > lbPreviewText.Height ||
                    defaultSize > 30)
                    break;

                defaultSize += 1f;
            }

            lbPreviewText.Font = new Font(StringTable.ReadString(5704), defaultSize + 1f, FontStyle.Regular,
                GraphicsUnit.Pixel);

            lbPreviewText.Text = previewText.ToString();
        }

        /// <summary>
        /// Lays out the preview panel for the chosen mode. Image-and-text puts the picture and the
        /// label side by side at the designer positions. Image-only fills the panel with the
        /// picture and locks the text options. Text-only fills it with the label.
        /// </summary>
        private void LoadSigAppearanceConfig()
        {
            if (rdbShowImageText.Checked)
            {
                chkTextShowEmail.Enabled = true;
                chkTextShowOrganization.Enabled = true;
                chkTextShowTime.Enabled = true;
                chkTextShowLabel.Enabled = true;
                // Dock is cleared before Location and Size are set, because a docked control
                // ignores those bounds.
                pbxPreviewImage.Dock = DockStyle.None;
                pbxPreviewImage.Location = new Point(1, 2);
                pbxPreviewImage.Size = new System.Drawing.Size(118, 100);
                pbxPreviewImage.Visible = true;
                lbPreviewText.Dock = DockStyle.None;
                lbPreviewText.Location = new Point(120, 3);
                lbPreviewText.Size = new Size(130, 98);
                lbPreviewText.Visible = true;
                // The preview text is regenerated only in the modes that show it.
                refreshText(cbxTextDateFormat.SelectedIndex);
            }
            else if (rdbShowImage.Checked)
            {
                chkTextShowEmail.Enabled = false;
                chkTextShowOrganization.Enabled = false;
                chkTextShowTime.Enabled = false;
                chkTextShowLabel.Enabled = false;
                pbxPreviewImage.Dock = DockStyle.Fill;
                pbxPreviewImage.Visible = true;
                lbPreviewText.Visible = false;
            }
            else if (rdbShowText.Checked)
            {
                chkTextShowEmail.Enabled = true;
                chkTextShowOrganization.Enabled = true;
                chkTextShowTime.Enabled = true;
                chkTextShowLabel.Enabled = true;
                pbxPreviewImage.Visible = false;
                lbPreviewText.Visible = true;
                lbPreviewText.Dock = DockStyle.Fill;
                refreshText(cbxTextDateFormat.SelectedIndex);
            }

            // Apply is enabled only when a profile or the trailing item is selected, so there is
            // something to save.
            if (cboSigConfiglist.SelectedIndex != -1)
                btnApply.Enabled = true;
        }

        /// <summary>
        /// DoEvents lets pending window messages, such as the first paint, run before the settings
        /// are read and the controls filled.
        /// </summary>
        private void FormConfig_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            SetupFormDefaultConfiguration();
        }

        /// <summary>
        /// First writes every staged global key and clears them, whichever tab is active. The
        /// profile editor is saved only when the signatures tab is active; it updates the selected
        /// profile or appends a new one when the trailing item is selected.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                // Apply is disabled up front. A validation failure below returns with it still
                // disabled until another edit enables it again.
                btnApply.Enabled = false;
                foreach (KeyValuePair<ConfigKey, object> pair in _hashConfig)
                {
                    // Each value is stored as text. Bools become "True"/"False", which
                    // SetupFormDefaultConfiguration reads back through Convert.ToBoolean.
                    CryptoConfig.SetConfigByKey(pair.Key, pair.Value.ToString());
                }

                // The dictionary is cleared only after every write succeeds. If a write throws,
                // the catch logs it and the entries stay staged for the next Apply.
                _hashConfig.Clear();
                // The tab is matched by the same name string the designer assigned to
                // tabSignatures.
                if (tabControl.SelectedTab.Name != StringTable.ReadString(6109))
                {
                    return;
                }
                else
                {
                    if (cboSigConfiglist.SelectedItem == null) return;
                    // Existing-profile branch. The checks run in order: date format chosen,
                    // non-blank name, then an image unless the mode is text only.
                    if (cboSigConfiglist.SelectedIndex != cboSigConfiglist.Items.Count - 1 &&
                        cboSigConfiglist.SelectedIndex != -1)
                    {
                        if (cbxTextDateFormat.SelectedIndex == -1)
                        {
                            var result = MessageBox.Show(StringTable.ReadString(6130), StringTable.ReadString(6175),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Question);
                            return;
                        }

                        if (string.IsNullOrEmpty(txtName.Text.Trim()))

                        {
                            MessageBox.Show(StringTable.ReadString(6212), StringTable.ReadString(6263),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Question);
                            return;
                        }

                        if (rdbShowText.Checked == false && pbxPreviewImage.Image == null)
                        {
                            var result = MessageBox.Show(StringTable.ReadString(6300),
                                StringTable.ReadString(6263),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Question);
                            return;
                        }

                        // The index is saved because LoadSigConfigProfiles clears the combo box
                        // and its selection.
                        int currentIndex = cboSigConfiglist.SelectedIndex;

                        // A temporary file holds the encoded image; the finally block deletes it
                        // whether or not the update succeeds.
                        string outputBitmapFile = System.IO.Path.GetTempFileName();
                        try
                        {
                            string imageSigBase64 = "";

                            if (rdbShowText.Checked == false)
                            {
                                if (pbxPreviewImage.Image != null)
                                {
                                    // The displayed image is written to the temporary file and
                                    // read back as a new Bitmap, and that Bitmap is what gets
                                    // encoded to base64.
                                    pbxPreviewImage.Image.Save(outputBitmapFile);
                                    using (System.Drawing.Bitmap imageSig =
                                        new System.Drawing.Bitmap(outputBitmapFile))
                                    {
                                        imageSigBase64 = CryptoConfig.BitmapToBase64(imageSig);
                                    }
                                }
                            }

                            // The list entry is edited in place rather than replaced, then saved
                            // through SaveProfiles.
                            SignatureProfile pdfSignerProfileOld = _cryptoConfig.PdfSignerProfiles[currentIndex];

                            pdfSignerProfileOld.Name = txtName.Text;

                            if (rdbShowImageText.Checked == true)
                            {
                                // Mode 2 is image and text, 1 is image only and 0 is text only,
                                // matching the mapping in cboSigConfiglist_SelectedIndexChanged.
                                // Text-only mode leaves the stored Image string unchanged.
                                pdfSignerProfileOld.Mode = 2;
                                pdfSignerProfileOld.Image = imageSigBase64;
                            }

                            else if (rdbShowImage.Checked == true)
                            {
                                pdfSignerProfileOld.Mode = 1;
                                pdfSignerProfileOld.Image = imageSigBase64;
                            }

                            else if (rdbShowText.Checked == true)
                            {
                                pdfSignerProfileOld.Mode = 0;
                            }

                            // ProfileType stores the date format index, the same value refreshText
                            // switches on.
                            pdfSignerProfileOld.ProfileType = cbxTextDateFormat.SelectedIndex;
                            pdfSignerProfileOld.ShowDate = chkTextShowTime.Checked;
                            pdfSignerProfileOld.ShowLabel = chkTextShowLabel.Checked;
                            pdfSignerProfileOld.ShowEmail = chkTextShowEmail.Checked;
                            pdfSignerProfileOld.ShowOrg = chkTextShowOrganization.Checked;

                            // Maps the page choice: index 0 stores page 1, index 1 stores 0, and
                            // index 2 parses txtPage, so "5" stores 5. The selection handler
                            // reverses this mapping.
                            int page = 0;
                            if (cbxSig.SelectedIndex == 0)
                                page = 1;
                            else if (cbxSig.SelectedIndex == 1)
                                page = 0;
                            else
                                page = Int32.Parse(txtPage.Text);
                            pdfSignerProfileOld.Page = page;

                            // Int32.Parse throws on empty or non-numeric text. That jumps to the
                            // outer catch before SaveProfiles runs.
                            pdfSignerProfileOld.SignatureWidth = Int32.Parse(txtWidth.Text);
                            pdfSignerProfileOld.SignatureHeight = Int32.Parse(txtHeight.Text);
                            pdfSignerProfileOld.FontSize = Int32.Parse(txtFontSize.Text);
                            // No selection (-1) is stored as position 0.
                            pdfSignerProfileOld.DefaultPosition = cboDefaultPosition.SelectedIndex <= 0
                                ? 0
                                : cboDefaultPosition.SelectedIndex;
                            pdfSignerProfileOld.SignerName = txtSignerName.Text;
                            pdfSignerProfileOld.AdditionalInfo = txtAdditionalInfo.Text;
                            // Checked makes this profile the default. Unchecked clears the default
                            // only if it pointed at this profile; any other default is left alone.
                            if (chkSetDefaultConfig.Checked)
                            {
                                _cryptoConfig.DefaultProfileId = currentIndex;
                            }
                            else if (_cryptoConfig.DefaultProfileId == currentIndex)
                            {
                                _cryptoConfig.DefaultProfileId = -1;
                            }

                            _cryptoConfig.SaveProfiles();

                            LoadSigConfigProfiles();
                            // Reselecting raises SelectedIndexChanged, which refills the editor
                            // from the saved profile.
                            cboSigConfiglist.SelectedIndex = currentIndex;
                        }
                        finally
                        {
                            File.Delete(outputBitmapFile);
                        }
                    }
                    else //Nếu là tạo mẫu mới
                    {
                        if (cbxTextDateFormat.SelectedIndex == -1)
                        {
                            var result = MessageBox.Show(StringTable.ReadString(6130), StringTable.ReadString(6175),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Question);
                            return;
                        }

                        if (string.IsNullOrEmpty(txtName.Text.Trim()))

                        {
                            MessageBox.Show(StringTable.ReadString(6212), StringTable.ReadString(6175),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Question);
                            return;
                        }

                        if (rdbShowText.Checked == false)
                        {
                            if (pbxPreviewImage.Image == null)
                            {
                                MessageBox.Show(StringTable.ReadString(6383), StringTable.ReadString(6175),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Question);
                                return;
                            }
                        }

                        // New profiles are built from the same editor fields as the update branch.
                        SignatureProfile pdfSignerProfile = new SignatureProfile();
                        pdfSignerProfile.Name = txtName.Text;
                        pdfSignerProfile.ProfileType = cbxTextDateFormat.SelectedIndex;

                        if (rdbShowImageText.Checked == true)
                        {
                            pdfSignerProfile.Mode = 2;
                            // Here the displayed image is cast straight to Bitmap, without the
                            // temporary-file round trip used for existing profiles.
                            pdfSignerProfile.Image =
                                CryptoConfig.BitmapToBase64((Bitmap) pbxPreviewImage.Image);
                        }

                        else if (rdbShowImage.Checked == true)
                        {
                            pdfSignerProfile.Mode = 1;
                            pdfSignerProfile.Image =
                                CryptoConfig.BitmapToBase64((Bitmap) pbxPreviewImage.Image);
                        }

                        else if (rdbShowText.Checked == true)
                        {
                            pdfSignerProfile.Mode = 0;
                        }

                        pdfSignerProfile.ShowDate = chkTextShowTime.Checked;
                        pdfSignerProfile.ShowLabel = chkTextShowLabel.Checked;
                        pdfSignerProfile.ShowEmail = chkTextShowEmail.Checked;
                        pdfSignerProfile.ShowOrg = chkTextShowOrganization.Checked;

                        int page = 0;
                        if (cbxSig.SelectedIndex == 0)
                            page = 1;
                        else if (cbxSig.SelectedIndex == 1)
                            page = 0;
                        else
                            page = Int32.Parse(txtPage.Text);

                        pdfSignerProfile.Page = page;

                        pdfSignerProfile.SignatureWidth = Int32.Parse(txtWidth.Text);
                        pdfSignerProfile.SignatureHeight = Int32.Parse(txtHeight.Text);
                        pdfSignerProfile.DefaultPosition = cboDefaultPosition.SelectedIndex <= 0
                            ? 0
                            : cboDefaultPosition.SelectedIndex;
                        pdfSignerProfile.FontSize = Int32.Parse(txtFontSize.Text);
                        pdfSignerProfile.SignerName = txtSignerName.Text;
                        pdfSignerProfile.AdditionalInfo = txtAdditionalInfo.Text;
                        // Appending gives the new profile index Count-1. After the reload it
                        // occupies that combo index, with the trailing item one place later: with
                        // three profiles, the new one is at index 3 and the trailing item at 4.
                        _cryptoConfig.PdfSignerProfiles.Add(pdfSignerProfile);
                        if (chkSetDefaultConfig.Checked)
                        {
                            _cryptoConfig.DefaultProfileId = _cryptoConfig.PdfSignerProfiles.Count - 1;
                        }

                        _cryptoConfig.SaveProfiles();
                        LoadSigConfigProfiles();
                        // Selecting the new profile fills the editor from what was just saved.
                        cboSigConfiglist.SelectedIndex = _cryptoConfig.PdfSignerProfiles.Count - 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the parse errors above, is logged and reported. Apply
                // stays disabled.
                SignHelper.LogError(ex, true);
                DialogResult resultEr = MessageBox.Show(StringTable.ReadString(6452), StringTable.ReadString(6513),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Question);
            }
        }

        /// <summary>
        /// Closes without applying, so anything staged in _hashConfig or edited in the profile
        /// editor is not saved.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// FilterIndex is 1-based: 1 saves PNG, 2 BMP and 3 JPEG. Any other index saves without an
        /// explicit format. Failures are shown with the exception message.
        /// </summary>
        private void btnSaveFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog op = new SaveFileDialog();
            op.Filter = StringTable.ReadString(6548);
            if (op.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if (op.FilterIndex == 1)
                    {
                        pbxPreviewImage.Image.Save(op.FileName, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else if (op.FilterIndex == 2)
                    {
                        pbxPreviewImage.Image.Save(op.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                    else if (op.FilterIndex == 3)
                    {
                        pbxPreviewImage.Image.Save(op.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    else
                    {
                        pbxPreviewImage.Image.Save(op.FileName);
                    }

                    var result = MessageBox.Show(StringTable.ReadString(6734), StringTable.ReadString(6791),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                catch (Exception ec)
                {
                    MessageBox.Show(StringTable.ReadString(6820) + ec.Message, StringTable.ReadString(6791),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
        }

        private void btnTotalDefaultImg_Click(object sender, EventArgs e)
        {
            // Reuses the browse handler. Its sender and event arguments are not read there.
            browseImageSignature_Click(this, null);
        }

        /// <summary>
        /// Wired to the picture box's first context-menu item. It disposes the current image and
        /// puts the default resource image back, then enables Apply.
        /// </summary>
        private void btnRestoreImage_Click(object sender, EventArgs e)
        {
            try
            {
                if (pbxPreviewImage.Image != null)
                {
                    pbxPreviewImage.Image.Dispose();
                }

                pbxPreviewImage.Image = Resources2.quoc_huy_vietnam;
                pbxPreviewImage.Refresh();
                btnApply.Enabled = true;
            }
            catch (Exception)
            {
                var resultE = MessageBox.Show(StringTable.ReadString(5456), StringTable.ReadString(5340),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Wired in the designer to rdbShowText. Switching radios raises CheckedChanged on both the
        /// old and the new one, and each handler acts only when its own radio is checked, so the
        /// layout runs once per switch.
        /// </summary>
        private void rdbShowImage_TextChanged(object sender, EventArgs e)
        {
            if (rdbShowText.Checked)
            {
                LoadSigAppearanceConfig();
            }
        }

        /// <summary>
        /// Wired to rdbShowImageText and acts only when that radio is checked.
        /// </summary>
        private void rdbShowText_TextChanged(object sender, EventArgs e)
        {
            if (rdbShowImageText.Checked)
            {
                LoadSigAppearanceConfig();
            }
        }

        /// <summary>
        /// Wired to rdbShowImage and acts only when that radio is checked.
        /// </summary>
        private void rdbShowText_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbShowImage.Checked)
            {
                LoadSigAppearanceConfig();
            }
        }

        private void lnkAddCertificateSaveLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            InputDialog dlg = new InputDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string url = dlg.EnteredText;
                Uri uri;
                // Accepts only absolute URIs whose scheme is exactly http. Relative text and other
                // schemes, https included, get the warning.
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttp)
                {
                    var result = MessageBox.Show(StringTable.ReadString(6869), StringTable.ReadString(6952),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Question);
                }
                else
                {
                    // An exact duplicate string is ignored without staging anything.
                    if (lstCertificateSaveLocations.Items.Contains(url)) return;
                    int no = lstCertificateSaveLocations.Items.Add(url);
                    string additionalCrls = "";
                    // Rebuilds the whole stored value from the list, with each entry followed by
                    // the separator from the table, so the last entry also ends with a separator.
                    for (int i = 0; i < lstCertificateSaveLocations.Items.Count; i++)
                    {
                        additionalCrls += lstCertificateSaveLocations.Items[i]?.ToString() + StringTable.ReadString(6997);
                    }

                    OnConfigChanged(ConfigKey.AdditionalCrls, additionalCrls);
                }
            }
        }

        private void lnkRemoveCertificateSaveLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Requires a selected entry and a confirmation before removing it.
            if (lstCertificateSaveLocations.SelectedIndex == -1) return;
            if (MessageBox.Show(StringTable.ReadString(7000) +
                                lstCertificateSaveLocations.SelectedItem.ToString(), StringTable.ReadString(7113),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
            lstCertificateSaveLocations.Items.RemoveAt(lstCertificateSaveLocations.SelectedIndex);
            string additionalCrls = "";
            // Re-stages the full remaining list. An emptied list stages an empty string.
            for (int i = 0; i < lstCertificateSaveLocations.Items.Count; i++)
            {
                additionalCrls += lstCertificateSaveLocations.Items[i]?.ToString() + StringTable.ReadString(6997);
            }

            OnConfigChanged(ConfigKey.AdditionalCrls, additionalCrls);
        }

        /// <summary>
        /// With no selection the editor is reset. A SignatureProfile fills every editor control.
        /// The trailing text item resets the editor and disables Delete.
        /// </summary>
        private void cboSigConfiglist_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboSigConfiglist.SelectedIndex == -1)
            {
                ResetSignatureProfileForm();
                return;
            }

            if (cboSigConfiglist.SelectedItem is SignatureProfile)
            {
                SignatureProfile pdfSignerProfile = cboSigConfiglist.SelectedItem as SignatureProfile;
                this.txtName.Text = pdfSignerProfile.Name;
                // ProfileType is used directly as the combo index, so a value outside the item
                // range makes the assignment throw.
                this.cbxTextDateFormat.SelectedIndex = pdfSignerProfile.ProfileType;
                // A Mode other than 0, 1 or 2 leaves the radios as they were.
                if (pdfSignerProfile.Mode == 0)
                {
                    this.rdbShowText.Checked = true;
                }
                else if (pdfSignerProfile.Mode == 1)
                {
                    this.rdbShowImage.Checked = true;
                }
                else if (pdfSignerProfile.Mode == 2)
                {
                    this.rdbShowImageText.Checked = true;
                }

                this.chkTextShowEmail.Checked = pdfSignerProfile.ShowEmail;
                this.chkTextShowOrganization.Checked = pdfSignerProfile.ShowOrg;
                this.chkTextShowTime.Checked = pdfSignerProfile.ShowDate;
                this.chkTextShowLabel.Checked = pdfSignerProfile.ShowLabel;
                // A null Image keeps the current picture. Otherwise the decoded bitmap is assigned
                // first and the old one disposed afterwards, so the picture box never holds a
                // disposed image.
                if (pdfSignerProfile.Image != null)
                {
                    System.Drawing.Image previous = this.pbxPreviewImage.Image;
                    this.pbxPreviewImage.Image =
                        CryptoConfig.Base64ToBitmap(pdfSignerProfile.Image);
                    previous?.Dispose();
                }
                // Setting cbxSig raises cboSigType_SelectedIndexChanged, which enables txtPage
                // only for index 2.
                if (pdfSignerProfile.Page == 0)
                    this.cbxSig.SelectedIndex = 1;
                else if (pdfSignerProfile.Page == 1)
                    this.cbxSig.SelectedIndex = 0;
                else
                {
                    this.cbxSig.SelectedIndex = 2;
                    this.txtPage.Enabled = true;
                    this.txtPage.Text = pdfSignerProfile.Page.ToString();
                    this.txtPage.Tag = pdfSignerProfile.Page.ToString();
                }

                // DefaultPosition is used directly as an index into the four position entries.
                this.cboDefaultPosition.SelectedIndex = pdfSignerProfile.DefaultPosition;

                // The Tags record the loaded values so the Leave handlers can restore them after
                // an invalid entry.
                this.txtWidth.Text = pdfSignerProfile.SignatureWidth.ToString();
                this.txtWidth.Tag = pdfSignerProfile.SignatureWidth.ToString();
                this.txtHeight.Text = pdfSignerProfile.SignatureHeight.ToString();
                this.txtHeight.Tag = pdfSignerProfile.SignatureHeight.ToString();
                this.txtFontSize.Text = pdfSignerProfile.FontSize.ToString();
                this.txtFontSize.Tag = pdfSignerProfile.FontSize.ToString();

                this.txtSignerName.Text = pdfSignerProfile.SignerName;
                this.txtAdditionalInfo.Text = pdfSignerProfile.AdditionalInfo;
                // The default checkbox reflects whether this index is the stored default profile.
                this.chkSetDefaultConfig.Checked = _cryptoConfig.DefaultProfileId == cboSigConfiglist.SelectedIndex;
                btnDelete.Enabled = true;
            }
            else
            {
                ResetSignatureProfileForm();
                btnDelete.Enabled = false;
            }
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            // Compares against the combo box's displayed text, so Apply is enabled only once the
            // name differs from the selected entry.
            if (cboSigConfiglist.Text != txtName.Text)
            {
                btnApply.Enabled = true;
            }
        }

        private void btnDelete_Click_1(object sender, EventArgs e)
        {
            btnDelete_Click(this, null);
        }

        private void txtNumeric_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!Char.IsNumber(e.KeyChar))
            {
                if (!Char.IsControl(e.KeyChar))
                {
                    e.Handled = true;
                }
            }

            if (!btnApply.Enabled)
            {
                btnApply.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the pattern from the table on every call and returns whether it matches anywhere
        /// in the input. Whether the whole string must match depends on the pattern's own anchors.
        /// </summary>
        private bool IsAlphaNumeric(string strToCheck)
        {
            System.Text.RegularExpressions.Regex rg =
                new System.Text.RegularExpressions.Regex(StringTable.ReadString(7176));
            return rg.IsMatch(strToCheck);
        }

        /// <summary>
        /// Wired to the width, height and font-size boxes. It cancels any key that is neither a
        /// Unicode number nor a control character such as backspace. Pasted text is not filtered.
        /// Apply is enabled on every key press, even a cancelled one.
        /// </summary>
        private void txtNumeric_KeyPress_1(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!Char.IsNumber(e.KeyChar))
            {
                if (!Char.IsControl(e.KeyChar))
                {
                    e.Handled = true;
                }
            }

            if (!btnApply.Enabled)
            {
                btnApply.Enabled = true;
            }
        }

        private void txtPage_Leave(object sender, EventArgs e)
        {
            // Empty text, or text equal to the table entry, shows a warning and restores the last
            // accepted value from the Tag, or the default when none is stored.
            if (string.IsNullOrEmpty(txtPage.Text) || txtPage.Text == StringTable.ReadString(5673))
            {
                var result = MessageBox.Show(StringTable.ReadString(7203), StringTable.ReadString(7262),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (txtPage.Tag == null)
                {
                    txtPage.Text = StringTable.ReadString(5658);
                }
                else
                {
                    txtPage.Text = (string) txtPage.Tag;
                }

                return;
            }

            // Records the value as the last accepted one for the next restore.
            txtPage.Tag = txtPage.Text;
        }

        private void cboSigType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the third choice lets the user type a page number. Any choice enables Apply.
            if (cbxSig.SelectedIndex == 2)
            {
                txtPage.Enabled = true;
            }
            else
            {
                txtPage.Enabled = false;
            }

            btnApply.Enabled = true;
        }

        private void comboBox2_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (!btnApply.Enabled)
            {
                btnApply.Enabled = true;
            }
        }

        private void txtWidth_Leave(object sender, EventArgs e)
        {
            // Same rule as txtPage_Leave. Without a Tag, the box falls back to the table default.
            if (string.IsNullOrEmpty(txtWidth.Text) || txtWidth.Text == StringTable.ReadString(5673))
            {
                var result = MessageBox.Show(StringTable.ReadString(7313), StringTable.ReadString(7388),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (txtWidth.Tag == null)
                {
                    txtWidth.Text = StringTable.ReadString(5673);
                }
                else
                {
                    txtWidth.Text = (string) txtWidth.Tag;
                }

                return;
            }

            txtWidth.Tag = txtWidth.Text;
        }

        private void txtHeight_Leave(object sender, EventArgs e)
        {
            // Same rule as the width box, with its own warning text.
            if (string.IsNullOrEmpty(txtHeight.Text) || txtHeight.Text == StringTable.ReadString(5673))
            {
                var result = MessageBox.Show(StringTable.ReadString(7427), StringTable.ReadString(7388),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (txtHeight.Tag == null)
                {
                    txtHeight.Text = StringTable.ReadString(5673);
                }
                else
                {
                    txtHeight.Text = (string) txtHeight.Tag;
                }

                return;
            }

            txtHeight.Tag = txtHeight.Text;
        }

        private void txtFontSize_Leave(object sender, EventArgs e)
        {
            // Only empty text is rejected here. The fallback is the Tag, or the table default when
            // no Tag is set.
            if (string.IsNullOrEmpty(txtFontSize.Text))
            {
                var result = MessageBox.Show(StringTable.ReadString(7500), StringTable.ReadString(7388),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                if (txtFontSize.Tag == null)
                {
                    txtFontSize.Text = StringTable.ReadString(5673);
                }
                else
                {
                    txtFontSize.Text = (string) txtFontSize.Tag;
                }

                return;
            }

            txtFontSize.Tag = txtFontSize.Text;
        }

        private void tabControl1_SelectedIndexChanged_1(object sender, EventArgs e)
        {
        }

        private void chkTextShowOrganization_CheckedChanged(object sender, EventArgs e)
        {
            // Each text option redraws the preview for the current date format and enables Apply.
            // These also fire when the editor is reset or filled from a profile.
            refreshText(cbxTextDateFormat.SelectedIndex);
            btnApply.Enabled = true;
        }

        private void chkTextShowEmail_CheckedChanged(object sender, EventArgs e)
        {
            refreshText(cbxTextDateFormat.SelectedIndex);
            btnApply.Enabled = true;
        }

        private void chkTextShowLabel_CheckedChanged(object sender, EventArgs e)
        {
            refreshText(cbxTextDateFormat.SelectedIndex);
            btnApply.Enabled = true;
        }

        private void chkTextShowTime_CheckedChanged(object sender, EventArgs e)
        {
            refreshText(cbxTextDateFormat.SelectedIndex);
            btnApply.Enabled = true;
        }

        private void cbxTextDateFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Redraws the preview but does not enable Apply on its own.
            refreshText(cbxTextDateFormat.SelectedIndex);
        }

        private void chkSetDefaultConfig_CheckedChanged(object sender, EventArgs e)
        {
            btnApply.Enabled = true;
        }

        private void chkAllowedOnlineCheckingCert_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox is locked in SetupFormDefaultConfiguration. When this handler fires, it
            // stages the value and enables the CRL group to match.
            OnConfigChanged(ConfigKey.AllowedOnlineCheckingCert, this.chkAllowedOnlineCheckingCert.Checked);
            groupBox5.Enabled = chkAllowedOnlineCheckingCert.Checked;
        }

        private void chkAllowedOCSPForCheckingSigningCert_CheckedChanged(object sender, EventArgs e)
        {
            // Stages the OCSP flag for the next Apply.
            OnConfigChanged(ConfigKey.AllowedOCSPForCheckingSigningCert,
                chkAllowedOCSPForCheckingSigningCert.Checked);
        }
    }

}
