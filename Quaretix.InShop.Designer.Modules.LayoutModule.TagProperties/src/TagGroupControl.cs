using System;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Layout = Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// Edits the tags of one tag group: the group's tags on the left (or, with HideTags, only the
    /// selected one), the selected tag's properties with their values on the right. A changed value
    /// is set at once and, with AutoSave, the group is saved; OnValueChanged tells the owner.
    /// The switch bar (TagSwitch) holds buttons that select a tag (btnTagSelect_Click, the tag's
    /// name in the button's Tag).
    /// </summary>
    public partial class TagGroupControl : UserControl
    {
        private bool _loading = false;
        private bool _readOnly = false;

        public event EventHandler OnValueChanged;

        public TagGroupControl()
        {
            InitializeComponent();
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// Shows the description of the property being edited, or FixedInfoText when that is set.
        /// </summary>
        public InfoPanel InfoPanel { get; set; }

        public string FixedInfoText { get; set; }

        /// <summary>
        /// The group is saved after each changed value; without it the owner calls Save.
        /// </summary>
        public bool AutoSave { get; set; } = true;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                colValue.ReadOnly = value;
            }
        }

        /// <summary>
        /// The name of the group LoadTags loads; without it LoadTags shows the group set in
        /// TagGroups.
        /// </summary>
        public string TagGroupID { get; set; }

        public Layout.TagGroups TagGroups { get; set; }

        public ToolStrip TagSwitch
        {
            get { return tsTagSwitch; }
        }

        /// <summary>
        /// Loads the group named TagGroupID (null when there is none) and lists its tags; the first
        /// one is shown.
        /// </summary>
        public void LoadTags()
        {
            if (!string.IsNullOrEmpty(TagGroupID))
            {
                Layout.LayoutModule layout = new Layout.LayoutModule(Infrastructure.DbEngine, Infrastructure.LogObject, Infrastructure.CacheManager, Infrastructure.BusinessCore);
                TagGroups = layout.GetTagGroups().FindTagGroup(TagGroupID);
            }

            lstTags.Items.Clear();
            dgProperties.Rows.Clear();
            if (TagGroups == null)
                return;
            for (int i = 0; i < TagGroups.Tags.Count; i++)
                lstTags.Items.Add(TagGroups.Tags[i]);
            if (lstTags.Items.Count > 0)
                lstTags.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the tag of that name (any case); a name the group lacks leaves the selection as it
        /// is. The switch bar's button of the tag is checked.
        /// </summary>
        public void SelectTag(string tag)
        {
            for (int i = 0; i < lstTags.Items.Count; i++)
            {
                if (string.Equals(((Layout.Tag)lstTags.Items[i]).Name, tag, StringComparison.OrdinalIgnoreCase))
                {
                    lstTags.SelectedIndex = i;
                    break;
                }
            }
            foreach (ToolStripItem item in tsTagSwitch.Items)
            {
                ToolStripButton button = item as ToolStripButton;
                if (button != null)
                    button.Checked = string.Equals(button.Tag as string, tag, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Hides the list of tags: only the selected tag's properties stay.
        /// </summary>
        public void HideTags()
        {
            lstTags.Visible = false;
            splitter1.Visible = false;
        }

        public void btnTagSelect_Click(object sender, EventArgs e)
        {
            SelectTag(((ToolStripItem)sender).Tag as string);
        }

        /// <summary>
        /// Saves the group with its changed values.
        /// </summary>
        public void Save()
        {
            if (TagGroups != null)
                TagGroups.Save();
        }

        private void lstTags_Format(object sender, ListControlConvertEventArgs e)
        {
            Layout.Tag tag = e.ListItem as Layout.Tag;
            if (tag != null)
                e.Value = string.IsNullOrEmpty(tag.Description) ? tag.Name : tag.Description;
        }

        private void lstTags_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowTag(lstTags.SelectedItem as Layout.Tag);
        }

        /// <summary>
        /// One row per property of the tag: its name and its value (a check box for a boolean).
        /// </summary>
        private void ShowTag(Layout.Tag tag)
        {
            _loading = true;
            try
            {
                dgProperties.Rows.Clear();
                if (tag == null)
                    return;
                for (int i = 0; i < tag.TagProperties.Count; i++)
                {
                    Layout.TagProperties property = tag.TagProperties[i];
                    object value = property.GetTagPropertyValue();
                    int index = dgProperties.Rows.Add();
                    DataGridViewRow row = dgProperties.Rows[index];
                    row.Tag = property;
                    row.Cells[colName.Index].Value = string.IsNullOrEmpty(property.Description) ? property.Name : property.Description;
                    if (value is bool)
                        row.Cells[colValue.Index] = new DataGridViewCheckBoxCell();
                    row.Cells[colValue.Index].Value = value is bool ? value : Convert.ToString(value, CultureInfo.CurrentCulture);
                }
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// The cell's value as a value of the property's type.
        /// </summary>
        private static object ToPropertyValue(Layout.TagProperties property, object cellValue)
        {
            Type type = Type.GetType(property.strType, false, true) ?? typeof(string);
            if (cellValue == null)
                cellValue = string.Empty;
            return Convert.ChangeType(cellValue, type, CultureInfo.CurrentCulture);
        }

        private void dgProperties_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (_loading || e.ColumnIndex != colValue.Index || !dgProperties.IsCurrentCellDirty)
                return;
            try
            {
                ToPropertyValue((Layout.TagProperties)dgProperties.Rows[e.RowIndex].Tag, e.FormattedValue);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                e.Cancel = true;
            }
        }

        private void dgProperties_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // a check box's value is taken when it is clicked, not when the cell is left
            if (dgProperties.CurrentCell is DataGridViewCheckBoxCell && dgProperties.IsCurrentCellDirty)
                dgProperties.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgProperties_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_loading || e.RowIndex < 0 || e.ColumnIndex != colValue.Index)
                return;
            Layout.TagProperties property = (Layout.TagProperties)dgProperties.Rows[e.RowIndex].Tag;
            TagGroups.PrepareForUpdate();
            property.SetTagPropertyValue(ToPropertyValue(property, dgProperties.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
            if (AutoSave)
                Save();
            if (OnValueChanged != null)
                OnValueChanged(this, EventArgs.Empty);
        }

        private void dgProperties_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (_loading || InfoPanel == null || e.RowIndex < 0)
                return;
            Layout.TagProperties property = (Layout.TagProperties)dgProperties.Rows[e.RowIndex].Tag;
            InfoPanel.Text = FixedInfoText ?? property.Description;
        }
    }
}
