/*
 * Dialog that collects a reason and a remark for a report sent by hand. OK and Storno close it
 * through their DialogResult values. After OK, Reason and Remark return what the user entered, and
 * Reason returns UNDEFINED when nothing was picked.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// Asks for the reason of a report sent by hand (a new report or, ForCancel, a cancel) and a
    /// remark on it.
    /// </summary>
    public class FormQueryForReason : Form
    {
        private Label lblReason;
        private ComboBox cbReason;
        private Label lblRemark;
        private TextBox tbRemark;
        private Button btnOK;
        private Button btnCancel;

        public FormQueryForReason()
        {
            InitializeComponent();

            // the reasons as FormEditTransfer offers them
            foreach (EnumEetTransferReason value in Enum.GetValues(typeof(EnumEetTransferReason)))
            {
                // UNDEFINED stays out of the list because Reason uses it to mean that nothing is
                // selected, so an item with that value could not be told apart from no choice.
                if (value != EnumEetTransferReason.UNDEFINED)
                    cbReason.Items.Add(value);
            }

            // Without Infrastructure the form keeps the Czech texts that InitializeComponent sets.
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// The report asked for is a cancel (the window's title says so).
        /// </summary>
        public bool ForCancel
        {
            // The setter only writes Text. It runs after the constructor has localized the form,
            // so this literal title replaces whatever title LocalizeControl set.
            set { this.Text = value ? "Storno hlášení EET" : "Hlášení EET"; }
        }

        /// <summary>
        /// The reason chosen; UNDEFINED when none is.
        /// </summary>
        public EnumEetTransferReason Reason
        {
            // DropDownList style allows only listed items, so SelectedItem is either null or one
            // of the boxed enum values added in the constructor.
            get { return cbReason.SelectedItem != null ? (EnumEetTransferReason)cbReason.SelectedItem : EnumEetTransferReason.UNDEFINED; }
        }

        public string Remark
        {
            get { return tbRemark.Text; }
        }

        /// <summary>
        /// Shows a reason by its text ("TransferReason." and its name, as the lists do), else by
        /// its name.
        /// </summary>
        private void cbReason_Format(object sender, ListControlConvertEventArgs e)
        {
            // Items that are not the enum, or a form with no Infrastructure, keep the default
            // text, which is the value's ToString.
            if (e.Value is EnumEetTransferReason && InstanceInfo.Infrastructure != null)
            {
                string name = e.Value.ToString();
                string text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, "TransferReason." + name);
                // A missing translation falls back to the member name, so a member named A with no
                // "TransferReason.A" text is shown as "A".
                e.Value = string.IsNullOrEmpty(text) ? name : text;
            }
        }

        private void InitializeComponent()
        {
            this.lblReason = new Label();
            this.cbReason = new ComboBox();
            this.lblRemark = new Label();
            this.tbRemark = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblReason
            //
            this.lblReason.AutoSize = true;
            this.lblReason.Location = new System.Drawing.Point(12, 15);
            this.lblReason.Name = "lblReason";
            this.lblReason.Text = "Důvod:";
            //
            // cbReason
            //
            this.cbReason.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbReason.FormattingEnabled = true;
            this.cbReason.Location = new System.Drawing.Point(90, 12);
            this.cbReason.Name = "cbReason";
            this.cbReason.Size = new System.Drawing.Size(280, 21);
            this.cbReason.TabIndex = 0;
            this.cbReason.Format += new ListControlConvertEventHandler(this.cbReason_Format);
            //
            // lblRemark
            //
            this.lblRemark.AutoSize = true;
            this.lblRemark.Location = new System.Drawing.Point(12, 45);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Text = "Poznámka:";
            //
            // tbRemark
            //
            this.tbRemark.Location = new System.Drawing.Point(90, 42);
            this.tbRemark.Multiline = true;
            this.tbRemark.Name = "tbRemark";
            this.tbRemark.Size = new System.Drawing.Size(280, 60);
            this.tbRemark.TabIndex = 1;
            //
            // btnOK
            //
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(214, 115);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "Odeslat";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(295, 115);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Storno";
            //
            // FormQueryForReason
            //
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 150);
            this.Controls.Add(this.lblReason);
            this.Controls.Add(this.cbReason);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.tbRemark);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormQueryForReason";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Hlášení EET";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
