using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Edits a copy of an order state: its own name (empty: the default name), whether the
    /// customer gets a mail on it, its texts in the shop and in the mail, and for a new state
    /// (Mode Create) the built-in state it stands for. StateInfo gives the copy, with the values
    /// of the form after OK (the texts are written into the state's user texts then).
    /// </summary>
    public partial class FormEditOrderState : Form
    {
        private OrderStateInfo _stateInfo;

        public FormEditOrderState()
        {
            InitializeComponent();
            foreach (EnumOrderState state in Enum.GetValues(typeof(EnumOrderState)))
                cbBuiltInState.Items.Add(state);
            Mode = EditorModes.Edit;
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        public Quaretix.InShop.LayoutModule.LayoutModule LayoutModule { get; set; }

        public EditorModes Mode
        {
            get { return cbBuiltInState.Enabled ? EditorModes.Create : EditorModes.Edit; }
            set { cbBuiltInState.Enabled = value == EditorModes.Create; }
        }

        public OrderStateInfo StateInfo
        {
            get { return _stateInfo; }
            set
            {
                _stateInfo = new OrderStateInfo();
                value.CopyTo(_stateInfo);
                lblDefaultName.Text = _stateInfo.DefaultName;
                tbName.Text = _stateInfo.CustomName;
                cbBuiltInState.SelectedItem = _stateInfo.builtInState;
                chkSendMail.Checked = _stateInfo.SendMailInfo;
                tbTextInShop.Text = _stateInfo.TextInShop == null ? string.Empty : _stateInfo.TextInShop.Text;
                tbTextInMail.Text = _stateInfo.TextInMail == null ? string.Empty : _stateInfo.TextInMail.Text;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _stateInfo.CustomName = tbName.Text.Trim();
            if (cbBuiltInState.SelectedItem is EnumOrderState)
                _stateInfo.builtInState = (EnumOrderState)cbBuiltInState.SelectedItem;
            _stateInfo.SendMailInfo = chkSendMail.Checked;
            if (_stateInfo.TextInShop != null) _stateInfo.TextInShop.Text = tbTextInShop.Text;
            if (_stateInfo.TextInMail != null) _stateInfo.TextInMail.Text = tbTextInMail.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
