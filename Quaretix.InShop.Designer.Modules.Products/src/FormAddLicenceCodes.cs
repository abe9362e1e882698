using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Asks for licence codes to add to a product: one code a line (empty lines are left out).
    /// </summary>
    public class FormAddLicenceCodes : Form
    {
        private readonly TextBox tbCodes = new TextBox();

        public FormAddLicenceCodes()
        {
            Text = InstanceInfo.Infrastructure != null ? InstanceInfo.Infrastructure.LanguageManager.GetString("FormAddLicenceCodes.Text") : string.Empty;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 300);
            tbCodes.Multiline = true;
            tbCodes.ScrollBars = ScrollBars.Vertical;
            tbCodes.AcceptsReturn = true;
            tbCodes.Dock = DockStyle.Fill;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            Button btnCancel = new Button { Text = "Storno", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(tbCodes);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// The codes entered.
        /// </summary>
        public string[] Codes
        {
            get
            {
                List<string> codes = new List<string>();
                foreach (string line in tbCodes.Lines)
                {
                    if (line.Trim().Length > 0)
                        codes.Add(line.Trim());
                }
                return codes.ToArray();
            }
        }
    }
}
