using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public partial class SendProtocolForm : Form
    {
        public SendProtocolForm()
        {
            InitializeComponent();
            
            UpdateGui();
        }

        public string Email
        {
            get { return lEmail.Text.Trim(); }
        }

        public string Subject
        {
            get { return lSubject.Text.Trim(); }
        }

        public string Note
        {
            get { return lNote.Text.Trim(); }
        }

        private void UpdateGui()
        {
            avThinPanel1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2398);
            lNote.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(2393);
            lSubject.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(2394);
            lEmail.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(2395);

            // The subject starts with a default text, so the blank-subject check fails only if the
            // user clears it.
            lSubject.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2396);
            btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2397);
            btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(13);

            ThemeColorManager.ThemeForm(this);
        }
                
        private void avThinPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }

        private bool MailValidation(string mail)
        {
            string sPattern = @"\S+@\S+\.\S+";

            if (System.Text.RegularExpressions.Regex.IsMatch(mail, sPattern))
                return true;

            return false;
        }

        private void SendProtocolForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only OK is checked, so any other dialog result closes the form without validation.
            if (DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // The trimmed address is written back so that the field shows exactly the text
                // that was checked.
                lEmail.Text = lEmail.Text.Trim();

                e.Cancel = !MailValidation(lEmail.Text);
                // The subject is checked only after the address passes, and both failures show the
                // same message.
                if (!e.Cancel)
                    e.Cancel = lSubject.Text.Trim() == string.Empty;

                if (e.Cancel)
                {
                    lError.Visible = true;
                    lError.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2399);
                }
            }
        }

        private void lError_Click(object sender, EventArgs e)
        {

        }
    }
}
