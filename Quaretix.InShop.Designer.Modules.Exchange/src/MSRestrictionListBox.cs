/*
 * Fills a resizable tool window with one line per restriction the check reports as invalid; the
 * constructor runs the check once, and OK closes the dialog.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Lists the licence restrictions the shop's data break (the exchange does not start): each
    /// one's remark, or its key with the current and the allowed value.
    /// </summary>
    public class MSRestrictionListBox : Form
    {
        private ListBox lbRestrictions;
        private Button btnClose;

        public MSRestrictionListBox(DesignerInfrastructure infrastructure)
        {
            // This must run first: it creates lbRestrictions, which the loop below fills.
            InitializeComponent();
            RestrictionsInfo info = RestrictionChecker.CheckRestrictions(infrastructure.BusinessCore, infrastructure.DbEngine);
            foreach (RestrictionChecker.RestrictionValidityInfo restriction in info.InvalidRestrictions)
            {
                string remark = restriction.GetViolationRemark();
                // A null or empty remark falls back to "Key: current / enabled", e.g. "Users: 7 /
                // 5".
                lbRestrictions.Items.Add(string.IsNullOrEmpty(remark)
                    ? string.Format("{0}: {1} / {2}", restriction.Key, restriction.CurrentValue, restriction.EnabledValue) : remark);
            }
        }

        private void InitializeComponent()
        {
            this.lbRestrictions = new ListBox();
            this.btnClose = new Button();
            this.SuspendLayout();
            this.lbRestrictions.Dock = DockStyle.Fill;
            this.lbRestrictions.Name = "lbRestrictions";
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Dock = DockStyle.Bottom;
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "OK";
            this.AcceptButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(420, 240);
            this.Controls.Add(this.lbRestrictions);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "MSRestrictionListBox";
            this.ResumeLayout(false);
        }
    }
}
