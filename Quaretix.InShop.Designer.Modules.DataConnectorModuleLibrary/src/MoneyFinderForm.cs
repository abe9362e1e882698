/*
 * A dialog that holds one file path in a text box. Every text change, whether typed or set from
 * the browse dialog, re-checks that the file exists and enables OK only then. The caller sets
 * MoneyAppPath and IsAutoFinderMode before showing the dialog, and reads MoneyAppPath after an OK
 * result.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Asks for the location of the accounting program (MonS3.exe): MoneyAppPath, chosen by the
    /// user; OK only for a file that exists. IsAutoFinderMode: opened because the program was not
    /// found in its standard location, which the form says.
    /// </summary>
    public class MoneyFinderForm : Form
    {
        private RichTextBox rtbInfo;
        private Label lblInfo;
        private TextBox tbxMoneyAppPath;
        private Button btnBrowse;
        private Button btnOK;
        private Button btnCancel;

        public MoneyFinderForm()
        {
            InitializeComponent();
        }

        public bool IsAutoFinderMode
        {
            // Control.Visible reads false while the form itself is not shown. The getter reports
            // the value set only while the dialog is open.
            get { return rtbInfo.Visible; }
            set { rtbInfo.Visible = value; }
        }

        public string MoneyAppPath
        {
            get { return tbxMoneyAppPath.Text; }
            // A null value is stored as empty text. Setting the text fires TextChanged, which
            // updates OK.
            set { tbxMoneyAppPath.Text = value ?? String.Empty; }
        }

        private void tbxMoneyAppPath_TextChanged(object sender, EventArgs e)
        {
            // An empty or missing path disables OK. Any existing file passes, not only the
            // expected file name.
            btnOK.Enabled = File.Exists(tbxMoneyAppPath.Text);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Two filter choices: the exact executable name, or any .exe file.
                dialog.Filter = "Money S3 (MonS3.exe)|MonS3.exe|*.exe|*.exe";
                // The dialog starts at the path already entered.
                dialog.FileName = MoneyAppPath;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    MoneyAppPath = dialog.FileName;
            }
        }

        private void InitializeComponent()
        {
            rtbInfo = new RichTextBox();
            lblInfo = new Label();
            tbxMoneyAppPath = new TextBox();
            btnBrowse = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            rtbInfo.Name = "rtbInfo";
            rtbInfo.ReadOnly = true;
            rtbInfo.Text = "Nepodařilo se automaticky nalézt instalaci Money S3. Zadejte prosím cestu k instalaci Money S3 ručně.";
            rtbInfo.SetBounds(12, 12, 456, 60);
            rtbInfo.Visible = false;

            lblInfo.Name = "lblInfo";
            lblInfo.Text = "Umístění instalace Money S3";
            lblInfo.SetBounds(12, 80, 456, 18);

            tbxMoneyAppPath.Name = "tbxMoneyAppPath";
            tbxMoneyAppPath.SetBounds(12, 100, 420, 22);
            tbxMoneyAppPath.TextChanged += tbxMoneyAppPath_TextChanged;

            btnBrowse.Name = "btnBrowse";
            btnBrowse.Text = "...";
            btnBrowse.SetBounds(438, 99, 30, 24);
            btnBrowse.Click += btnBrowse_Click;

            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.Enabled = false;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(312, 136, 75, 24);

            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Storno";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(393, 136, 75, 24);

            Name = "MoneyFinderForm";
            Text = "Umístění instalace Money S3";
            ClientSize = new Size(480, 172);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { rtbInfo, lblInfo, tbxMoneyAppPath, btnBrowse, btnOK, btnCancel });
            ResumeLayout(false);
        }
    }
}
