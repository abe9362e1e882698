/*
 * A 48-pixel strip in the system info colour. It has a bold caption docked at the top and a
 * message label filling the rest. Caption and Message pass text straight to the two labels.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// The warning a connector module shows over its page (DCWarningSetupEnum): a caption in bold
    /// and a message under it.
    /// </summary>
    public class WarningControl : UserControl
    {
        private readonly Label lblCaption = new Label();
        private readonly Label lblMessage = new Label();

        public WarningControl()
        {
            BackColor = SystemColors.Info;
            // Padding 4+4 plus the 18-pixel caption leaves 22 pixels for the message.
            Height = 48;
            Padding = new Padding(6, 4, 6, 4);
            lblCaption.Name = "lblCaption";
            lblCaption.Dock = DockStyle.Top;
            lblCaption.Height = 18;
            // The bold font is derived from the control's font at construction.
            lblCaption.Font = new Font(Font, FontStyle.Bold);
            lblMessage.Name = "lblMessage";
            lblMessage.Dock = DockStyle.Fill;
            // The message is added first. Docking lays out the last-added control first, so the
            // caption takes the top 18 pixels and the message fills what remains.
            Controls.Add(lblMessage);
            Controls.Add(lblCaption);
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public string Message
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }
    }
}
