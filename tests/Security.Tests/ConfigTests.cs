/*
 * Checks configuration round trips. The string table file is compared against
 * StringTable.ReadString and the bundled resources are checked. FormConfig settings and signature
 * profiles are written through the form's private handlers and read back by a new CryptoConfig or
 * FormConfig. Each round trip opens a form, calls SetupFormDefaultConfiguration, sets controls by
 * field name, then calls btnApply_Click. The profile test also deletes a profile through
 * btnDelete_Click and checks that the default index follows the profile it pointed at.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ObsaNor.Crypto;
using PdfSigning;
using VELTARA.Config;
using Xunit;
using static Security.Tests.TestSupport;

namespace Security.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void StringTableReadsEveryTextOfTheTableFileAndTheResourcesByTheirNames()
        {
            foreach (string line in File.ReadAllLines(RepositoryPath("src/PdfSigning/StringTable.txt")))
            {
                // Each line is an id, a tab, then the text with backslash escapes.
                int tab = line.IndexOf('\t');
                // The sequences \n, \r, \t and \\ become their characters, and any other backslash
                // pair is kept as written: \x stays \x.
                string text = Regex.Replace(line.Substring(tab + 1), @"\\(.)", m =>
                    m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "t" ? "\t" :
                    m.Groups[1].Value == "\\" ? "\\" : m.Value);
                Assert.Equal(text, StringTable.ReadString(int.Parse(line.Substring(0, tab))));
            }

            Assert.Equal(16, Resources2.Ok16.Width);
            Assert.NotNull(Resources2.alert2);
            Assert.NotNull(Resources2.loading2);
            Assert.NotNull(Resources2.quoc_huy_vietnam);
            Assert.NotNull(Resources2.Veltara);
            Assert.NotNull(Resources2.ic_config);
            // The font resource must be byte for byte the TrueType file in the repository.
            Assert.Equal(File.ReadAllBytes(RepositoryPath("src/BelnoRel/Resources/times.ttf")), Resources2.times);
        }

        [Fact]
        public void SettingsAppliedInFormConfigComeBackThroughCryptoConfig()
        {
            using (var form = new FormConfig())
            {
                // Called first so that the controls hold the stored settings before the test
                // changes some of them.
                Call(form, "SetupFormDefaultConfiguration");
                Field<CheckBox>(form, "chkUseTsa").Checked = true;
                Field<TextBox>(form, "txtTsaAddress").Text = "http://127.0.0.1:8780/tsa";
                Field<RadioButton>(form, "rdbCAdES").Checked = true;
                Field<CheckBox>(form, "chkIsPSS").Checked = true;
                Call(form, "btnApply_Click", null, EventArgs.Empty);
            }

            var config = new CryptoConfig();
            Assert.True(config.UsedTsa);
            Assert.Equal("http://127.0.0.1:8780/tsa", config.TsaAddress);
            Assert.True(config.UsedCAdES);
            Assert.True(config.IsPSS);

            // A second form shows the saved values come back into the controls. It then clears
            // each one, to prove that false is saved as well as true.
            using (var form = new FormConfig())
            {
                Call(form, "SetupFormDefaultConfiguration");
                Assert.True(Field<CheckBox>(form, "chkUseTsa").Checked);
                Assert.True(Field<RadioButton>(form, "rdbCAdES").Checked);
                Field<CheckBox>(form, "chkUseTsa").Checked = false;
                Field<RadioButton>(form, "rdbPAdES").Checked = true;
                Field<CheckBox>(form, "chkIsPSS").Checked = false;
                Call(form, "btnApply_Click", null, EventArgs.Empty);
            }

            config = new CryptoConfig();
            Assert.False(config.UsedTsa);
            Assert.False(config.UsedCAdES);
            Assert.False(config.IsPSS);
        }

        [Fact]
        public void ProfileCreatedAndEditedInFormConfigIsSavedWithTheDefault()
        {
            Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
            // With no profile file, Single below proves that only the profile made here was saved.
            File.Delete(CryptoConfig.SIGNATURE_PROFILE_PATH);
            using (var form = new FormConfig())
            {
                Call(form, "SetupFormDefaultConfiguration");
                Field<TabControl>(form, "tabControl").SelectedTab = Field<TabPage>(form, "tabSignatures");
                var profiles = Field<ComboBox>(form, "cboSigConfiglist");
                profiles.SelectedIndex = profiles.Items.Count - 1;
                // The index chosen in cbxTextDateFormat is what comes back as the profile's
                // ProfileType.
                Field<ComboBox>(form, "cbxTextDateFormat").SelectedIndex = SignatureProfile.PROFILE_TYPE_TO_CHUC;
                Field<TextBox>(form, "txtName").Text = "Tổ chức";
                Field<RadioButton>(form, "rdbShowImageText").Checked = true;
                Field<TextBox>(form, "txtWidth").Text = "180";
                Field<TextBox>(form, "txtHeight").Text = "70";
                Field<CheckBox>(form, "chkSetDefaultConfig").Checked = true;
                Call(form, "btnApply_Click", null, EventArgs.Empty);
            }

            var config = new CryptoConfig();
            SignatureProfile saved = config.PdfSignerProfiles.Single();
            Assert.Equal("Tổ chức", saved.Name);
            Assert.Equal(SignatureProfile.PROFILE_TYPE_TO_CHUC, saved.ProfileType);
            // rdbShowImageText is saved as Mode 2, and with no image picked an image 100 pixels
            // wide is stored.
            Assert.Equal(2, saved.Mode);
            Assert.Equal(100, CryptoConfig.Base64ToBitmap(saved.Image).Width);
            Assert.Equal(180, saved.SignatureWidth);
            Assert.Equal(70, saved.SignatureHeight);
            // A checked chkSetDefaultConfig makes this profile, at index 0, the default. Once it
            // is cleared, DefaultProfileId reads -1.
            Assert.Equal(0, config.DefaultProfileId);

            using (var form = new FormConfig())
            {
                Call(form, "SetupFormDefaultConfiguration");
                Field<TabControl>(form, "tabControl").SelectedTab = Field<TabPage>(form, "tabSignatures");
                Field<ComboBox>(form, "cboSigConfiglist").SelectedIndex = 0;
                Assert.Equal("180", Field<TextBox>(form, "txtWidth").Text);
                Assert.True(Field<CheckBox>(form, "chkSetDefaultConfig").Checked);
                Field<RadioButton>(form, "rdbShowText").Checked = true;
                Field<TextBox>(form, "txtWidth").Text = "200";
                Field<CheckBox>(form, "chkSetDefaultConfig").Checked = false;
                Call(form, "btnApply_Click", null, EventArgs.Empty);
            }

            config = new CryptoConfig();
            // rdbShowText is saved as Mode 0.
            Assert.Equal(0, config.PdfSignerProfiles.Single().Mode);
            Assert.Equal(200, config.PdfSignerProfiles.Single().SignatureWidth);
            Assert.Equal(-1, config.DefaultProfileId);

            // Deleting a profile before the default one leaves the default on the same profile.
            config.PdfSignerProfiles.Insert(0, new SignatureProfile { Name = "Cá nhân", ProfileType = SignatureProfile.PROFILE_TYPE_CA_NHAN });
            // After the insert the organisation profile sits at index 1 and DefaultProfileId 1
            // points at it. Deleting index 0 must move the default to 0.
            config.SaveProfiles();
            config.DefaultProfileId = 1;
            using (var form = new FormConfig())
            {
                Call(form, "SetupFormDefaultConfiguration");
                Field<TabControl>(form, "tabControl").SelectedTab = Field<TabPage>(form, "tabSignatures");
                Field<ComboBox>(form, "cboSigConfiglist").SelectedIndex = 0;
                // The confirmation form that the delete opens is answered with OK before the
                // click, so the deletion goes ahead.
                ViewerTests.WhenShown<Form>(question => { question.DialogResult = DialogResult.OK; return true; });
                Call(form, "btnDelete_Click", null, EventArgs.Empty);
            }

            config = new CryptoConfig();
            Assert.Equal("Tổ chức", config.PdfSignerProfiles.Single().Name);
            Assert.Equal(0, config.DefaultProfileId);
        }
    }
}
