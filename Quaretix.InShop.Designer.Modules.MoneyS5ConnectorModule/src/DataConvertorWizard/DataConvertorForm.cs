/*
 * A dialog asks whether the old connection was used, then either runs the convertor's pairing or
 * only marks the conversion done, and shows the outcome in a label. Both paths end in ShowResult:
 * the no-path calls it directly, while Convert reports through the ConvertCompleted event, which
 * may be raised off the UI thread. On success the Import and Export buttons appear; either one
 * stores the choice in OpenWizard and closes the form, so the caller reads OpenWizard after the
 * dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;

namespace Quaretix.InShop.Designer.Modules.MoneyS5ConnectorModule.DataConvertorWizard
{
    /// <summary>
    /// The pairing of the data of the old connection with the accounting program (the connector's
    /// convertor): the user says whether the old connection was used; yes runs the convertor (it
    /// pairs the records and marks the conversion done), no only marks it done. After it the
    /// user may go on to an import or an export (OpenWizard).
    /// </summary>
    public class DataConvertorForm : Form
    {
        private readonly DataConnectorConvertor convertor;
        private RichTextBox richTextBox1;
        private RadioButton rdbYesConvert;
        private RadioButton rdbNoConvert;
        private Label lblResult;
        private Button btnNext;
        private Button btnImport;
        private Button btnExport;
        private Button btnCancel;

        public DataConvertorForm(DataConnectorConvertor convertor)
        {
            this.convertor = convertor;
            InitializeComponent();
            // Subscribed after InitializeComponent so the handler always finds the label and
            // buttons created.
            convertor.ConvertCompleted += convertor_ConvertCompleted;
        }

        /// <summary>
        /// The wizard the user chose to open after the conversion (null: none).
        /// </summary>
        public WizardMode? OpenWizard { get; private set; }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Locks the choice so Next cannot start a second run; nothing re-enables these, so
            // after a failure only closing remains.
            btnNext.Enabled = rdbYesConvert.Enabled = rdbNoConvert.Enabled = false;
            try
            {
                if (rdbYesConvert.Checked)
                {
                    lblResult.Text = "Provádí se porovnávání dat";
                    // The result arrives only through ConvertCompleted; an exception thrown
                    // synchronously lands in the catch below.
                    convertor.Convert();
                }
                else
                {
                    convertor.MarkAsConvert();
                    // This path raises no ConvertCompleted, so success is reported here directly.
                    ShowResult(new ExecuteCompletedEventArgs { IsSuccess = true });
                }
            }
            catch (Exception ex)
            {
                ShowResult(new ExecuteCompletedEventArgs(ex));
            }
        }

        private void convertor_ConvertCompleted(object sender, ExecuteCompletedEventArgs e)
        {
            // BeginInvoke posts ShowResult to the UI thread without blocking the convertor's
            // thread.
            if (InvokeRequired)
                BeginInvoke(new Action(() => ShowResult(e)));
            else
                ShowResult(e);
        }

        private void ShowResult(ExecuteCompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                lblResult.Text = "Proces byl úspěšně dokončen, nyní již můžete provádět importy / exporty s ekonomickým systémem.";
                btnImport.Visible = btnExport.Visible = true;
            }
            else
                lblResult.Text = "Převod dat selhal. " + (e.Exception != null ? e.Exception.Message : String.Empty);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            // OpenWizard stays null when the form is closed with Konec instead.
            OpenWizard = WizardMode.Import;
            Close();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            OpenWizard = WizardMode.Export;
            Close();
        }

        private void InitializeComponent()
        {
            richTextBox1 = new RichTextBox();
            rdbYesConvert = new RadioButton();
            rdbNoConvert = new RadioButton();
            lblResult = new Label();
            btnNext = new Button();
            btnImport = new Button();
            btnExport = new Button();
            btnCancel = new Button();
            SuspendLayout();

            richTextBox1.Name = "richTextBox1";
            richTextBox1.ReadOnly = true;
            richTextBox1.Text = "Chystáte se provést datovou výměnu s ekonomickým systémem pomocí nového Xml propojení. V rámci zachování zpětné kompatibility se starým propojením je nutné provést převod dat. Jedná se pouze o převod interních identifikátorů, jejichž změna se navenek nijak nepromítne. Pokud jste si jisti, že jste nikdy staré propojení nepoužívali, můžete tuto akci přeskočit.";
            richTextBox1.SetBounds(12, 12, 456, 90);

            rdbYesConvert.Name = "rdbYesConvert";
            rdbYesConvert.Text = "Ano, používal jsem staré propojení a chci tedy data převést";
            rdbYesConvert.Checked = true;
            rdbYesConvert.SetBounds(12, 108, 456, 22);

            rdbNoConvert.Name = "rdbNoConvert";
            rdbNoConvert.Text = "Ne, nepoužíval jsem staré propojení a nepotřebuji tedy data převést";
            rdbNoConvert.SetBounds(12, 132, 456, 22);

            lblResult.Name = "lblResult";
            lblResult.SetBounds(12, 160, 456, 40);

            btnImport.Name = "btnImport";
            btnImport.Text = "Import";
            btnImport.Visible = false;
            btnImport.SetBounds(12, 210, 75, 24);
            btnImport.Click += btnImport_Click;

            btnExport.Name = "btnExport";
            btnExport.Text = "Export";
            btnExport.Visible = false;
            btnExport.SetBounds(93, 210, 75, 24);
            btnExport.Click += btnExport_Click;

            btnNext.Name = "btnNext";
            btnNext.Text = "Další >";
            btnNext.SetBounds(312, 210, 75, 24);
            btnNext.Click += btnNext_Click;

            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Konec";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(393, 210, 75, 24);

            Name = "DataConvertorForm";
            Text = "Propojení dat s ekonomickým systémem";
            ClientSize = new Size(480, 246);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { richTextBox1, rdbYesConvert, rdbNoConvert, lblResult, btnImport, btnExport, btnNext, btnCancel });
            ResumeLayout(false);
        }
    }
}
