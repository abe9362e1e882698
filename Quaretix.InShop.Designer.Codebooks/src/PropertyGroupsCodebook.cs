/*
 * Lists property groups in a grid and opens edit forms for them, one form per selected row, or an
 * empty form for adding a new group. PrepareData loads the groups into DataCollection,
 * CellValueNeeded supplies the text of each cell, and PaintCellBitmap then styles it from the
 * langtype that CellValueNeeded left behind. GetMasterEditFormForEdit builds the forms.
 * SetPositionOfMasterEditForm restores their last position and size from SQLConfig, and the event
 * handlers save changes back under keys built from the machine name and the user name. All forms
 * of this codebook share those keys, so the last form moved or resized decides where the next one
 * opens.
 */
namespace Quaretix.InShop.Designer.Codebooks
{
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.Designer.Codebooks.Properties;
    using Quaretix.InShop.Designer.Modules;
    using Quaretix.InShop.Designer.GUI.Components;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;

    public class PropertyGroupsCodebook : BaseCodebook
    {
        /// <summary>
        /// Each key is filled with the machine name and then the user name, for example
        /// "Left_PC1_user1" on machine PC1 for user user1.
        /// </summary>
        private const string LEFT_COMPUTER_USER_KEY = "Left_{0}_{1}";
        private const string TOP_COMPUTER_USER_KEY = "Top_{0}_{1}";
        private const string WIDTH_COMPUTER_USER_KEY = "Width_{0}_{1}";
        private const string HEIGHT_COMPUTER_USER_KEY = "Height_{0}_{1}";

        public override string ModalWindowCaption { get { if (this.Infrastructure != null) return this.Infrastructure.LanguageManager.GetString(784); else return string.Empty; } }        
        private Type CLIENT_USER_CONTROL_TYPE = typeof(PropertyGroupsCodebookEdit);
        /// <summary>
        /// Set by CellValueNeeded for the name column: 0 when the group's Name was shown, 1 when
        /// the TextID fallback was shown. PaintCellBitmap reads it, so it reflects the most recent
        /// name lookup rather than the row being painted.
        /// </summary>
        int langtype = 0;
        /// <summary>
        /// Cleared while AddItem prepares and shows a new form, so the LocationChanged and
        /// SizeChanged events raised during that setup do not overwrite the stored position and
        /// size.
        /// </summary>
        bool eventsEnabled = true;

        public PropertyGroupsCodebook()
        {
            HelpTopic = @"katalog\def_vlastnosti.html";
        }

        /// <summary>
        /// In edit mode an existing form for the same primary key is restored from minimized and
        /// brought to front, and null is returned. Callers treat null as nothing further to show,
        /// which keeps one edit form per record. In append mode the index is ignored, and AddItem
        /// passes 0.
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            if (editorMode == EditorModes.emEdit)
            {
                MasterEditForm opened = GetOpenedMasterForm(DataCollection[index].PrimaryKey);
                if (opened != null)
                {
                    if (opened.WindowState == FormWindowState.Minimized)
                        opened.WindowState = FormWindowState.Normal;

                    opened.Activate();
                    return null;
                }
            }

            MasterEditForm masterForm = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            masterForm.Codebook = this;
            masterForm.DataCollection = DataCollection;
            if (editorMode != EditorModes.emAppend)
                masterForm.Index = index; // nastavim index ukazujici na zaznam, ktery chceme editovat
            
            // A new editor control instance of PropertyGroupsCodebookEdit is created for every
            // form, so no control is shared between forms.
            masterForm.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);
            return masterForm;
        }
        
        public override void PrepareGUI()
        {
            // The user can edit if either of the two rights separated by the bar is granted.
            // ReadOnly is set before the base call, so it is already in place while the base class
            // prepares the GUI.
            this.ReadOnly = !Infrastructure.IsAccessGranted(@"MANAGER.SETTING.CHANGE|MANAGER.CATALOGUE.CHANGE");
            base.PrepareGUI();
            this.HeaderText = Infrastructure.LanguageManager.GetString(783);
	        this.InfoPanelPosition = InfoPanelPositionEnum.RIGHT;                        
            // The image added here is the one PaintCellBitmap shows in the first column through
            // image index 0.
            ImageList.Images.Add(Resources.kostka);
        }

        public override void PrepareData()
        {
            // Replaces the whole collection on each call, so any indices taken from the old
            // collection are no longer valid afterwards.
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetPropertyGroups(true));
        }
                
        public override void AddItem()
        {
            try
            {
                eventsEnabled = false;
                MasterEditForm masterForm = GetMasterEditFormForEdit(EditorModes.emAppend, 0);
                if (masterForm == null)
                    return;
                                
                PrepareMasterEditForm(masterForm);
                SetPositionOfMasterEditForm(ref masterForm);
                masterForm.Show(this.ParentForm);
                eventsEnabled = true;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// Row indices are copied into a list before any form is opened, and each one is then
        /// handed to ProcessEditOneItem. With three rows selected, three forms open, and rows that
        /// already have an open form are only activated.
        /// </summary>
        public override void EditItem()
        {
            try
            {
                List<int> idx = new List<int>();
                foreach (DataGridViewRow dr in ((DataGridView)DataGrid).SelectedRows)
                    idx.Add(dr.Index);
                
                for (int i=0; i<idx.Count;i++)
                    ProcessEditOneItem(idx[i], i * 20, i * 20);                
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        private void ProcessEditOneItem(int index, int xoffset, int yoffset)
        {            
            try
            {
                MasterEditForm masterForm = GetMasterEditFormForEdit(EditorModes.emEdit, index);
                if (masterForm == null)
                    return;

                PrepareMasterEditForm(masterForm);
                SetPositionOfMasterEditForm(ref masterForm);                
                // Makes the form a top-level window before it is shown with the parent form as its
                // owner.
                masterForm.TopLevel = true;
                masterForm.Show(this.ParentForm);
            }
            catch (Exception ex)
            {
                // Adds the arguments to the logged exception so the failing row can be identified.
                ProtocolSender.Instance.LogException(ex, Infrastructure, "index: " + index.ToString() + ", xoffset: " + xoffset + ", yoffset:" + yoffset.ToString());
            }
        }

        /// <summary>
        /// A stored location is used only when both the left and the top values exist, and
        /// otherwise the form is centred on its parent. Size is restored independently, when both
        /// the width and the height exist. The section name is the base class's CONFIG_SECTION_NAME
        /// formatted with this type's name.
        /// </summary>
        private void SetPositionOfMasterEditForm(ref MasterEditForm frm)
        {
            try
            {
                string section = string.Format(CONFIG_SECTION_NAME, this.GetType().Name);
                string left_key = string.Format(LEFT_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                string top_key = string.Format(TOP_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                if(Infrastructure.SQLConfig.ValueExists(section, left_key) && Infrastructure.SQLConfig.ValueExists(section, top_key))
                {
                    int left = Infrastructure.SQLConfig.ReadInteger(section, left_key);
                    int top = Infrastructure.SQLConfig.ReadInteger(section, top_key);

                    frm.StartPosition = FormStartPosition.Manual;
                    frm.Location = new Point(left, top);                    
                }
                else
                {
                    frm.StartPosition = FormStartPosition.CenterParent;      
                }

                string width_key = string.Format(WIDTH_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                string height_key = string.Format(HEIGHT_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                if (Infrastructure.SQLConfig.ValueExists(section, width_key) && Infrastructure.SQLConfig.ValueExists(section, height_key))
                {
                    int width = Infrastructure.SQLConfig.ReadInteger(section, width_key);
                    int height = Infrastructure.SQLConfig.ReadInteger(section, height_key);
                    frm.Size = new Size(width, height);
                }

                // The handlers are attached only after Location and Size have been assigned, so
                // those assignments do not write the same values back.
                frm.SizeChanged += new EventHandler(frm_SizeChanged);
                frm.LocationChanged += new EventHandler(frm_LocationChanged);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                base.PaintCellBitmap(sender, e);

                // The image is placed only in cells whose column definition has index 0, the same
                // column that CellValueNeeded pads with spaces.
                if (DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Index == 0)
                    e.ImageIndex = 0;
                // Grey text marks a name that fell back to the TextID.
                if (langtype != 0)
                {
                    e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = Color.FromArgb(90, 90, 90);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // Requests for rows beyond the end of DataCollection leave e.Value unset.
                if (e.RowIndex > DataCollection.Count - 1)
                    return;

                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "name")
                {
                    try
                    {
                        // An empty or null Name, or any exception while reading it, makes the cell
                        // show ISObject.TextID instead.
                        if (!string.IsNullOrEmpty(((PropertyGroup)GetItemFromCollection(e.RowIndex)).Name))
                        {
                            e.Value = ((PropertyGroup)GetItemFromCollection(e.RowIndex)).Name;
                            langtype = 0;
                        }
                        else
                        {
                            e.Value = ((PropertyGroup)GetItemFromCollection(e.RowIndex)).ISObject.TextID;
                            langtype = 1;
                        }
                    }
                    catch
                    {
                        e.Value = ((PropertyGroup)GetItemFromCollection(e.RowIndex)).ISObject.TextID;
                        langtype = 1;
                    }
                }
                else if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "description")
                    try
                    {
                        // When SelectedLangAttrs is null, or reading the description throws, the
                        // cell shows an empty string.
                        if (((PropertyGroup)GetItemFromCollection(e.RowIndex)).SelectedLangAttrs != null)
                            e.Value = ((PropertyGroup)GetItemFromCollection(e.RowIndex)).Description;
                        else
                            e.Value = string.Empty;
                    }
                    catch
                    {
                        e.Value = string.Empty;
                    }

                // Seven leading spaces are added to the first column's value, which is the column
                // where PaintCellBitmap sets image index 0.
                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Index == 0)
                    e.Value = "       " + e.Value;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        #region Events
        void frm_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                // Minimized windows are skipped so that the coordinates of a minimized window are
                // never stored. Each move writes both values and applies them at once.
                if (eventsEnabled && ((Form)sender).WindowState != FormWindowState.Minimized)
                {
                    string section = string.Format(CONFIG_SECTION_NAME, this.GetType().Name);
                    string left_key = string.Format(LEFT_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                    string top_key = string.Format(TOP_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                    Infrastructure.SQLConfig.WriteValue(section, left_key, ((Form)sender).Left);
                    Infrastructure.SQLConfig.WriteValue(section, top_key, ((Form)sender).Top);
                    Infrastructure.SQLConfig.ApplyChanges();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        void frm_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Same rule as for location: the size is saved on every change unless the form is
                // minimized or AddItem has the events switched off.
                if (eventsEnabled && ((Form)sender).WindowState != FormWindowState.Minimized)
                {
                    string section = string.Format(CONFIG_SECTION_NAME, this.GetType().Name);
                    string width_key = string.Format(WIDTH_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                    string height_key = string.Format(HEIGHT_COMPUTER_USER_KEY, System.Environment.MachineName, System.Environment.UserName);
                    Infrastructure.SQLConfig.WriteValue(section, width_key, ((Form)sender).Width);
                    Infrastructure.SQLConfig.WriteValue(section, height_key, ((Form)sender).Height);
                    Infrastructure.SQLConfig.ApplyChanges();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }
        #endregion
    }
}
