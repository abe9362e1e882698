/*
 * A dialog listing messages, one per row, under an info label, with an OK button that closes it
 * with DialogResult.OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// The errors met while the accounting program's agendas were read (SetErrors), one a line.
    /// </summary>
    public class AgendErrorsForm : Form
    {
        private Label lblInfo;
        private ListBox lbErrors;
        private Button btnOK;

        public AgendErrorsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces any earlier list; a null list throws.
        /// </summary>
        public void SetErrors(List<string> errors)
        {
            lbErrors.Items.Clear();
            foreach (string error in errors)
                lbErrors.Items.Add(error);
        }

        private void InitializeComponent()
        {
            lblInfo = new Label();
            lbErrors = new ListBox();
            btnOK = new Button();
            SuspendLayout();

            lblInfo.Name = "lblInfo";
            lblInfo.Text = "Při načítání agend nastaly následující chyby:";
            lblInfo.Dock = DockStyle.Top;
            lblInfo.Height = 24;

            lbErrors.Name = "lbErrors";
            lbErrors.Dock = DockStyle.Fill;
            lbErrors.HorizontalScrollbar = true;

            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Dock = DockStyle.Bottom;

            Name = "AgendErrorsForm";
            Text = "Chyby agend";
            ClientSize = new Size(480, 280);
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOK;
            Controls.Add(lbErrors);
            Controls.Add(btnOK);
            Controls.Add(lblInfo);
            ResumeLayout(false);
        }
    }
}
