/*
 * Builds a fixed-size modal dialog for a single text entry: a header panel on top, a labeled edit
 * with its caption above it, and OK and Cancel buttons. Those buttons close the form with their
 * DialogResult and also answer Enter and Escape. The form sets no texts on the panel or the edit.
 * Callers reach these controls through the read-only properties to set texts and read the entry.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
    /// <summary>
    /// Dialog asking for one text: a header bar (ThinPanel), the edit with its caption
    /// (LabeledEdit) and the OK and Cancel buttons.
    /// </summary>
    public class InputQueryForm : Form
    {
        private readonly AVThinPanel thinPanel = new AVThinPanel();
        private readonly AVLabeledEdit labeledEdit = new AVLabeledEdit();
        private readonly Button buttonOK = new Button();
        private readonly Button buttonCancel = new Button();

        public InputQueryForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 150);

            thinPanel.Dock = DockStyle.Top;
            thinPanel.Height = 28;
            thinPanel.TextMargin = new Padding(6, 0, 0, 0);

            labeledEdit.LabelPosition = LabelPosition.Top;
            labeledEdit.LabelSpacing = 3;
            // Placed below the 28-pixel header, with the label 3 pixels above the edit.
            labeledEdit.Location = new Point(12, 70);
            labeledEdit.Width = 376;
            labeledEdit.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Text = "OK";
            buttonOK.Location = new Point(232, 112);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Text = "Cancel";
            buttonCancel.Location = new Point(313, 112);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            Controls.Add(labeledEdit);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Controls.Add(thinPanel);
        }

        /// <summary>
        /// The properties return the form's own control instances, not copies, for the form's whole
        /// lifetime.
        /// </summary>
        public AVThinPanel ThinPanel
        {
            get { return thinPanel; }
        }

        public AVLabeledEdit LabeledEdit
        {
            get { return labeledEdit; }
        }

        public Button ButtonOK
        {
            get { return buttonOK; }
        }

        public Button ButtonCancel
        {
            get { return buttonCancel; }
        }
    }
}
