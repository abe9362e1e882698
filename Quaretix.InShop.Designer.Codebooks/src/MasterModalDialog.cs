using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The window a list is shown in to pick items from (CodebookHelper.ShowCodebookForSelection)
    /// or just to look at (ShowCodebook): the list fills the window above OK and Cancel; a double
    /// click in the list picks (the list ends the dialog with OK).
    /// </summary>
    public class MasterModalDialog : Form
    {
        private readonly Panel pnlClient = new Panel();
        private readonly Panel pnlButtons = new Panel();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public MasterModalDialog()
        {
            Name = "MasterModalDialog";
            ClientSize = new Size(800, 560);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Storno";
            btnCancel.DialogResult = DialogResult.Cancel;
            foreach (Button button in new[] { btnOK, btnCancel })
            {
                button.Size = new Size(80, 24);
                button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                pnlButtons.Controls.Add(button);
            }
            btnCancel.Location = new Point(pnlButtons.Width - 88, 6);
            btnOK.Location = new Point(pnlButtons.Width - 174, 6);
            pnlClient.Dock = DockStyle.Fill;
            Controls.Add(pnlClient);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ThemeColorManager.ThemeForm(this);
        }

        /// <summary>Where the list is put.</summary>
        public Panel ClientArea
        {
            get { return pnlClient; }
        }

        /// <summary>Only a Close button (the list is shown, nothing is picked).</summary>
        public bool ViewOnly
        {
            get { return !btnOK.Visible; }
            set
            {
                btnOK.Visible = !value;
                AcceptButton = value ? null : btnOK;
            }
        }

        public BaseCodebook Codebook { get; set; }
    }
}
