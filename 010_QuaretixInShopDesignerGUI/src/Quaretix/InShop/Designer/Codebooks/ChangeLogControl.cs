using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// A change log (Log) as a list: when, who, what changed (previous and new value; the
    /// language where LanguageVisible), with the details of the selected change below
    /// (DetailsPanelVisible).
    /// </summary>
    public class ChangeLogControl : UserControl
    {
        private readonly DataGridView dgLog = new DataGridView();
        private readonly TextBox tbDetails = new TextBox();
        private readonly DataGridViewTextBoxColumn colChangedOn = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colAccount = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colMessage = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colLanguage = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colPrevValue = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn colNewValue = new DataGridViewTextBoxColumn();
        private List<IChangeLogItem> _log;

        public ChangeLogControl()
        {
            colChangedOn.Name = "colChangedOn";
            colChangedOn.HeaderText = "Změněno";
            colAccount.Name = "colAccount";
            colAccount.HeaderText = "Uživatel";
            colMessage.Name = "colMessage";
            colMessage.HeaderText = "Změna";
            colLanguage.Name = "colLanguage";
            colLanguage.HeaderText = "Jazyk";
            colPrevValue.Name = "colPrevValue";
            colPrevValue.HeaderText = "Původní hodnota";
            colNewValue.Name = "colNewValue";
            colNewValue.HeaderText = "Nová hodnota";
            dgLog.Name = "dgLog";
            dgLog.Dock = DockStyle.Fill;
            dgLog.ReadOnly = true;
            dgLog.AllowUserToAddRows = false;
            dgLog.RowHeadersVisible = false;
            dgLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgLog.Columns.AddRange(new DataGridViewColumn[] { colChangedOn, colAccount, colMessage, colLanguage, colPrevValue, colNewValue });
            dgLog.SelectionChanged += dgLog_SelectionChanged;
            tbDetails.Name = "tbDetails";
            tbDetails.Dock = DockStyle.Bottom;
            tbDetails.Multiline = true;
            tbDetails.ReadOnly = true;
            tbDetails.Height = 60;
            Controls.Add(dgLog);
            Controls.Add(tbDetails);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        public bool ButtonEnabled { get; set; }

        public bool DetailsPanelVisible
        {
            get { return tbDetails.Visible; }
            set { tbDetails.Visible = value; }
        }

        public bool LanguageVisible
        {
            get { return colLanguage.Visible; }
            set { colLanguage.Visible = value; }
        }

        public bool PrevValueVisible
        {
            get { return colPrevValue.Visible; }
            set { colPrevValue.Visible = value; }
        }

        public bool NewValueVisible
        {
            get { return colNewValue.Visible; }
            set { colNewValue.Visible = value; }
        }

        public List<IChangeLogItem> Log
        {
            get { return _log; }
            set
            {
                _log = value;
                dgLog.Rows.Clear();
                if (value == null) return;
                foreach (IChangeLogItem item in value)
                {
                    int index = dgLog.Rows.Add(item.ChangedOn, item.AccountName, item.Message, item.Lang, item.PrevValue, item.NewValue);
                    dgLog.Rows[index].Tag = item;
                }
            }
        }

        private void dgLog_SelectionChanged(object sender, System.EventArgs e)
        {
            IChangeLogItem item = dgLog.CurrentRow == null ? null : dgLog.CurrentRow.Tag as IChangeLogItem;
            tbDetails.Text = item != null && item.HasDetails ? item.Details : string.Empty;
        }
    }
}
