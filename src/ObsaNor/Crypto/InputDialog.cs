/*
 * A fixed-size modal dialog with one text box and two buttons whose DialogResult values close it.
 * Enter and Esc act as the buttons, and the caller reads EnteredText after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObsaNor.Crypto
{
    /// <summary>
    /// A small modal form that asks for one line of text.
    /// </summary>
    public class InputDialog : Form
    {
        private TextBox txtInput;
        private Button btnOK;
        private Button btnCancel;

        public InputDialog()
        {
            InitializeComponent();
        }

        public string EnteredText
        {
            // Leading and trailing white space is removed on every read, so text of only spaces
            // comes back as an empty string.
            get { return txtInput.Text.Trim(); }
        }

        private void InitializeComponent()
        {
            this.txtInput = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.txtInput.Location = new Point(12, 12);
            this.txtInput.Size = new Size(360, 20);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(216, 44);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "Đồng ý";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 44);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Hủy bỏ";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 79);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Nhập địa chỉ";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
