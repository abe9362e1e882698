/*
 * A fixed dialog with a bold caption, read-only text, a checkbox and OK. However it is closed,
 * InfoForm_FormClosed runs, and it changes the connector's settings only when the checkbox is
 * ticked.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange.DataConnectors;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Tells about the XML connection with the accounting program when its module opens (while the
    /// connector's setting ShowInfoForm is on); "don't show next time" turns the setting off.
    /// </summary>
    public class InfoForm : Form
    {
        /// <summary>
        /// Kept from construction only so that ConnectorSettings can be reached when the form
        /// closes.
        /// </summary>
        private readonly DataConnectorManager connectorManager;
        private Label lblInfo;
        private RichTextBox rtbInfo;
        private CheckBox chbNextDontShow;
        private Button btnOK;

        public InfoForm(DataConnectorManager connectorManager)
        {
            this.connectorManager = connectorManager;
            InitializeComponent();
        }

        private void InfoForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            DataConnectorSettings settings = connectorManager.ConnectorSettings;
            // If the box is not ticked, the setting stays as it is. If there is no settings
            // object, nothing is saved. Otherwise ShowInfoForm is switched off and saved at once.
            if (chbNextDontShow.Checked && settings != null)
            {
                settings.ShowInfoForm = false;
                settings.Save();
            }
        }

        private void InitializeComponent()
        {
            lblInfo = new Label();
            rtbInfo = new RichTextBox();
            chbNextDontShow = new CheckBox();
            btnOK = new Button();
            SuspendLayout();

            lblInfo.Name = "lblInfo";
            lblInfo.Text = "Propojení s ekonomickým systémem pomocí XML";
            lblInfo.Font = new Font(Font, FontStyle.Bold);
            lblInfo.SetBounds(12, 12, 456, 20);

            rtbInfo.Name = "rtbInfo";
            rtbInfo.ReadOnly = true;
            rtbInfo.Text = "Propojení s ekonomickým systémem využívá přenos informací na bázi XML. Nedoporučujeme současně využívat původní a nové propojení. Více informací najdete v nápovědě.";
            rtbInfo.SetBounds(12, 36, 456, 120);

            chbNextDontShow.Name = "chbNextDontShow";
            chbNextDontShow.Text = "Příště nezobrazovat";
            chbNextDontShow.SetBounds(12, 166, 250, 22);

            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(393, 164, 75, 24);

            Name = "InfoForm";
            Text = "Propojení";
            ClientSize = new Size(480, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOK;
            FormClosed += InfoForm_FormClosed;
            Controls.AddRange(new Control[] { lblInfo, rtbInfo, chbNextDontShow, btnOK });
            ResumeLayout(false);
        }
    }
}
