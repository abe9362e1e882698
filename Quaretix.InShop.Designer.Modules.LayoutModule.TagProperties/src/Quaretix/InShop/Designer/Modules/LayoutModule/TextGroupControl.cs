using System;
using System.Windows.Forms;
using Layout = Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    /// <summary>
    /// Edits the user texts of a text group, one row per text. A changed text is set at once and,
    /// with SaveImmediatelly, saved; otherwise the owner calls Save. DataChangedEvent tells the
    /// owner of each change. With AutoUpdate, setting TextGroupID loads that group's texts.
    /// </summary>
    public partial class TextGroupControl : UserControl
    {
        public delegate void DataChangedEventHandler(object sender, EventArgs e);

        public event DataChangedEventHandler DataChangedEvent;

        private string _textGroupID;
        private Layout.TextGroup _textGroup;
        private bool _loading = false;

        public TextGroupControl()
        {
            InitializeComponent();
        }

        public bool AutoUpdate { get; set; }

        public bool SaveImmediatelly { get; set; }

        public bool ReadOnly
        {
            get { return colText.ReadOnly; }
            set { colText.ReadOnly = value; }
        }

        public string TextGroupID
        {
            get { return _textGroupID; }
            set
            {
                _textGroupID = value;
                if (AutoUpdate && !string.IsNullOrEmpty(value))
                    LoadTexts();
            }
        }

        /// <summary>
        /// The group whose texts are shown.
        /// </summary>
        public Layout.TextGroup TextGroup
        {
            get { return _textGroup; }
            set
            {
                _textGroup = value;
                ShowTexts();
            }
        }

        /// <summary>
        /// Loads the texts of the group TextGroupID (through the layout forms' infrastructure).
        /// </summary>
        public void LoadTexts()
        {
            DesignerInfrastructure infrastructure = TagProperties.InstanceInfo.Infrastructure;
            Layout.LayoutModule layout = new Layout.LayoutModule(infrastructure.DbEngine, infrastructure.LogObject, infrastructure.CacheManager, infrastructure.BusinessCore);
            TextGroup = layout.GetTextGroup(TextGroupID);
        }

        /// <summary>
        /// Saves the group's texts.
        /// </summary>
        public void Save()
        {
            if (_textGroup == null)
                return;
            foreach (Layout.UserText text in _textGroup.Texts)
                text.Save();
        }

        private void ShowTexts()
        {
            _loading = true;
            try
            {
                dgTexts.Rows.Clear();
                if (_textGroup == null)
                    return;
                foreach (Layout.UserText text in _textGroup.Texts)
                {
                    int index = dgTexts.Rows.Add(text.UserTextIdentifier, text.Text);
                    dgTexts.Rows[index].Tag = text;
                }
            }
            finally
            {
                _loading = false;
            }
        }

        private void dgTexts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_loading || e.RowIndex < 0 || e.ColumnIndex != colText.Index)
                return;
            Layout.UserText text = (Layout.UserText)dgTexts.Rows[e.RowIndex].Tag;
            text.Text = Convert.ToString(dgTexts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            if (SaveImmediatelly)
                text.Save();
            if (DataChangedEvent != null)
                DataChangedEvent(this, EventArgs.Empty);
        }
    }
}
