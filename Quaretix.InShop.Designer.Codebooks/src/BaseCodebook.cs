/*
 * A WinForms codebook control that shows business objects in a grid. It builds localized captions
 * and context-menu items, saves and restores layout values for each machine and user through
 * SQLConfig, and opens MasterEditForm instances to add, copy or edit items. It also deletes the
 * selected items and selects rows by primary key. UpdateTexts is the entry point for captions: it
 * calls UpdateGuiSync, then UpdateContextMenu, then CreatePrintButtons. The first two are guarded
 * by flags (UpdateGuiSyncMark, ContextMenuUpdated), so their items are added only once per
 * instance. ReadOnly decides which edit actions are visible or enabled.
 */
#region using
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.Services;
using System.Xml.Serialization;
using System.Xml.XPath;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.Codebooks.Properties;
using System.Drawing.Text;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.Runtime.CompilerServices;
#endregion


namespace Quaretix.InShop.Designer.Codebooks
{
       #region BaseCodebook code
           public partial class BaseCodebook : UserControl
        {
            /// <summary>
            /// Appends items to gridMenu only on the first successful call, guarded by
            /// ContextMenuUpdated. Each item reads ReadOnly when it is created, so a later change
            /// to ReadOnly does not reach these items through this method. Exceptions are logged
            /// through ProtocolSender and not rethrown.
            /// </summary>
            protected virtual void UpdateContextMenu()
            {
                try
                {
                    if (!ContextMenuUpdated)
                    {
                        // The Edit entry reuses the toolbar button's image and Click handler. Its
                        // bold font sets it apart from the other entries.
                        ToolStripMenuItem tsmi = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.Edit) + "...");
                        tsmi.Image = btnEdit.Image;
                        tsmi.ImageScaling = ToolStripItemImageScaling.None;
                        tsmiEdit = tsmi; // assigned to field in order that it can be updated in SetTollbar()
                        tsmi.Font = new Font(tsmi.Font, FontStyle.Bold);
                        tsmi.Click += new EventHandler(btnEdit_Click);
                        tsmi.Visible = !ReadOnly;
                        tsmi.Enabled = !ReadOnly;
                        gridMenu.Items.Add(tsmi);
                        gridMenu.Items.Add(new ToolStripSeparator());

                        // The edit-cell entry uses the same MarkItemAsChanged handler that
                        // UpdateGuiSync attaches to the tsRecord drop-down.
                        tsmi = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.BaseCodebook_ContextMenuEditCell));
                        tsmi.Click += MarkItemAsChanged;
                        tsmi.Image = Resources.ico_selected;
                        tsmi.ImageScaling = ToolStripItemImageScaling.None;
                        tsmi.Visible = !ReadOnly;
                        tsmi.Enabled = !ReadOnly;
                        gridMenu.Items.Add(tsmi);

                        // The fill-column item is kept in a field, and its Tag holds the same
                        // localized caption as its Text.
                        tsmiFillColumn = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.BaseCodebook_ContextMenuFillColumn));
                        tsmiFillColumn.Tag = infrastructure.LanguageManager.GetString(StringId.BaseCodebook_ContextMenuFillColumn);
                        tsmiFillColumn.Click += new EventHandler(btnFillColumn_Click);
                        tsmiFillColumn.Visible = !ReadOnly;
                        tsmiFillColumn.Enabled = !ReadOnly;
                        gridMenu.Items.Add(tsmiFillColumn);

                        // Name is set with nameof, so this item can be found by name in
                        // gridMenu.Items. Unlike the items above, only Visible follows ReadOnly
                        // here, not Enabled.
                        tsmiFillColumnWithRewrite = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.BaseCodebook_FillColumnWithRewrite));
                        tsmiFillColumnWithRewrite.Name = nameof(tsmiFillColumnWithRewrite);
                        tsmiFillColumnWithRewrite.Tag = infrastructure.LanguageManager.GetString(StringId.BaseCodebook_FillColumnWithRewrite);
                        tsmiFillColumnWithRewrite.Click += new EventHandler(btnFillColumnWithRewrite_Click);
                        tsmiFillColumnWithRewrite.Visible = !ReadOnly;
                        gridMenu.Items.Add(tsmiFillColumnWithRewrite);

                        // The delete entry is named "btnDeleteItems" and kept in tsmiDelete. Like
                        // the add entry, only its visibility depends on ReadOnly.
                        tsmi = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.Codebook_Toolbar_Delete));
                        tsmi.Name = "btnDeleteItems";
                        tsmi.Image = btnDelete.Image;
                        tsmi.ImageScaling = ToolStripItemImageScaling.None;
                        tsmiDelete = tsmi; // assigned to field in order that it can be updated in SetTollbar()
                        tsmi.Click += new EventHandler(btnDelete_Click);
                        tsmi.Visible = !ReadOnly;
                        gridMenu.Items.Add(tsmi);

                        // Export from order only to XML file...
                        if (String.IsNullOrEmpty(_exportFileName) || _exportFileName.ToUpper() != "ORDER")
                        {
                            // This block runs only when _exportFileName is empty or does not equal
                            // "ORDER" after ToUpper. For example, "order" or "Order" skip the
                            // Insert and print entries, and an empty name includes them.
                            gridMenu.Items.Add(new ToolStripSeparator());
                            tsmi = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.InsertItem));
                            tsmi.Image = btnAdd.Image;
                            tsmi.ImageScaling = ToolStripItemImageScaling.None;
                            tsmiAdd = tsmi; // assigned to field in order that it can be updated in SetTollbar()
                            tsmi.Click += new EventHandler(btnAdd_Click);
                            tsmi.Visible = !ReadOnly;
                            gridMenu.Items.Add(tsmi);

                            // Print ***********************************
                            if (printStrip != null)
                            {
                                // printStrip must already exist when the menu is first built,
                                // because later calls skip this whole block. In UpdateTexts this
                                // method runs before CreatePrintButtons.
                                gridMenu.Items.Add(new ToolStripSeparator());
                              gridMenu.Items.Add(printStrip);
                            }
                        }
                    }

                    // The flag is set only after the whole build completes without an exception.
                    ContextMenuUpdated = true;
                }
                catch (Exception exc)
                {
                    ProtocolSender.Instance.LogException(exc, Infrastructure);
                }
            }

        #region update GUI
        /// <summary>
        /// Aktualizuje textove retezce v ovladacich prvcich
        /// </summary>
        private void UpdateTexts()
        {
            if (infrastructure == null) return; // kvuli OnDesignMode

            // LocalizeControl runs first. The explicit assignments below then override the export,
            // import and record captions.
            infrastructure.LanguageManager.LocalizeControl(this);
            // The chained assignment gives the export button the same string as both text and
            // tooltip.
            btnExport.Text = btnExport.ToolTipText = infrastructure.LanguageManager.GetString(StringId.BaseCodebook_Export);
            btnImport.ToolTipText = infrastructure.LanguageManager.GetString(StringId.Import_copyOrLinkOrCreate);
            tsRecord.Text = infrastructure.LanguageManager.GetString(StringId.Record);
            // Order of work: sync captions first, then the context menu (built once), then the
            // print buttons.
            UpdateGuiSync();

            // Kontextove menu
            UpdateContextMenu();

            // Tisk
            CreatePrintButtons();

            // In modal mode the strings are looked up by runtime type name. For a derived type
            // named X, the keys are "X.Modal.InfoText" and "X.Modal.HeaderSubtitle". Only the
            // subtitle falls back to the "BaseCodebook.Modal.HeaderSubtitle" key when the lookup
            // returns empty.
            if (ShowAsModal)
            {
                InfoText = infrastructure.LanguageManager.GetString(this.GetType().Name + ".Modal.InfoText");
                HeaderSubtitle = infrastructure.LanguageManager.GetString(this.GetType().Name + ".Modal.HeaderSubtitle");
                if (string.IsNullOrEmpty(HeaderSubtitle))
                    HeaderSubtitle = infrastructure.LanguageManager.GetString("BaseCodebook.Modal.HeaderSubtitle");
            }

        }

        /// <summary>
        /// Maps syncStructure.SyncType, compared in lower case, to the string id of the agenda
        /// name. For example, "Orders" gives StringId.OrdersCodebook. A null or unknown type
        /// returns -1, and UpdateGuiSync passes that value straight to GetString.
        /// </summary>
        private int GetAgendLabel()
        {
            if (syncStructure.SyncType == null)
                return -1;

            switch (syncStructure.SyncType.ToLower())
            {
                case "catalogue":
                    return StringId.ProductsCodebook;

                case "orders":
                    return StringId.OrdersCodebook;

                case "customers":
                    return StringId.CustomersCodebook;

                case "settings":
                    return StringId.SettingCodebook;

                case "layout":
                    return StringId.LayoutModuleIndex;
            }
            return -1;
        }

        /// <summary>
        /// Same keys as GetAgendLabel, but returns the "_All" string ids. UpdateGuiSync uses them
        /// for the download-all and send-all captions.
        /// </summary>
        private int GetAgendLabelAll()
        {
            if (syncStructure.SyncType == null)
                return -1;

            switch (syncStructure.SyncType.ToLower())
            {
                case "catalogue":
                    return StringId.ProductsCodebook_All;

                case "orders":
                    return StringId.OrdersCodebook_All;

                case "customers":
                    return StringId.CustomersCodebook_All;

                case "settings":
                    return StringId.SettingCodebook_All;

                case "layout":
                    return StringId.LayoutModuleIndex_All;
            }
            return -1;
        }

        /// <summary>
        /// Return label of synchronization item.
        /// </summary>
        public string SynchronizationText
        {
            get { return tsSyncDropDown.Text; }
            // The setter writes the value to both Text and ToolTipText. This overwrites the
            // separate tooltip wording that UpdateGuiSync assigned.
            set
            {
                tsSyncDropDown.Text = value;
                tsSyncDropDown.ToolTipText = value;
            }
        }
        /// <summary>
        /// Return label of download all item.
        /// </summary>
        public string DownloadAllText
        {
            get { return tsDownloadAll.Text; }
            // Same pattern: the setter writes one value to both caption and tooltip.
            set
            {
                tsDownloadAll.Text = value;
                tsDownloadAll.ToolTipText = value;
            }
        }
        /// <summary>
        /// Return label of download changed item.
        /// </summary>
        public string DownloadChangedText
        {
            get { return tsDownloadChanges.Text; }
            // Same pattern for the download-changes item.
            set
            {
                tsDownloadChanges.Text = value;
                tsDownloadChanges.ToolTipText = value;
            }
        }

        /// <summary>
        /// Upraví synchronizaèní tlaèítko
        /// </summary>
        public void UpdateGuiSync()
        {
            // The body runs once per instance, guarded by UpdateGuiSyncMark. Later calls,
            // including those from UpdateTexts, leave these captions unchanged.
            if (!UpdateGuiSyncMark)
            {

                // The sync drop-down is hidden when the control sits on a modal form. This is
                // checked only on the first call.
                if (ParentForm != null && ParentForm.Modal)
                    tsSyncDropDown.Visible = false;
                // Adds the mark-as-changed entry to the tsRecord drop-down. The once-only guard
                // keeps it from being added twice.
                ToolStripMenuItem tsmi = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(StringId.BaseCodebook_ContextMenuEditCell));
                tsmi.Click += MarkItemAsChanged;
                tsRecord.DropDownItems.Add(tsmi);

                // Each caption fills a localized template with an agenda name. For SyncType
                // "orders", the OrdersCodebook text goes into the synchronization template.
                // Download-all and send-all use the "_All" names; the other captions use the plain
                // names.
                tsSyncDropDown.Text = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_With), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsSyncDropDown.ToolTipText = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_Tooltip_With), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsDownloadAll.Text = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_DownloadAll), infrastructure.LanguageManager.GetString(GetAgendLabelAll()));
                tsDownloadAll.ToolTipText = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_DownloadAll), infrastructure.LanguageManager.GetString(GetAgendLabelAll()));
                tsDownloadChanges.Text = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_DownloadChanged), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsDownloadChanges.ToolTipText = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_DownloadChanged), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsSync.Text = tsSync.ToolTipText = String.Format(infrastructure.LanguageManager.GetString(1219), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                tsSendAll.Text = tsSendAll.ToolTipText = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_SendChangedAll), infrastructure.LanguageManager.GetString(GetAgendLabelAll()));
                tsSendChanges.Text = tsSendChanges.ToolTipText = String.Format(infrastructure.LanguageManager.GetString(StringId.Gui_Synchronization_SendChanged), infrastructure.LanguageManager.GetString(GetAgendLabel()));
                if (!SyncHandled)
                {
                    SyncHandled = true;
                }

                UpdateGuiSyncMark = true;
            }
        }

        #endregion
        #region Settings
        /// <summary>
        /// Returns early when there is no infrastructure or while LoadSettings is restoring values,
        /// so a save during restore writes nothing. Keys combine machine name and user name, so
        /// each computer and user gets separate values. Visibility is written only if the detail
        /// area can be shown, and height only while it is shown. Placement is then saved under
        /// GetSettingContext.
        /// </summary>
        public virtual void SaveSettings()
        {
            if (infrastructure == null || _loading)
                return;

            // CONFIG_SECTION_NAME is a format string that receives the runtime type name, so each
            // derived codebook gets its own section.
            string section = String.Format(CONFIG_SECTION_NAME, GetType().Name);

            if (_canShowDetailClientArea)
            {
                infrastructure.SQLConfig.WriteValue(section, String.Format(CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER, Environment.MachineName, Environment.UserName), ShowDetailClientArea);

            }

            if (ShowDetailClientArea)
                infrastructure.SQLConfig.WriteValue(section, String.Format(CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER, Environment.MachineName, Environment.UserName), gpDetail.Height);

            string context = GetSettingContext();
            infrastructure.FormPlacementManager.SaveProperties(this, context);
        }

        /// <summary>
        /// Builds the placement context from ModuleID, adding ".Modal" for modal use. For example,
        /// module 12 shown modally gives "12.Modal", so modal and docked layouts are stored apart.
        /// </summary>
        protected virtual string GetSettingContext()
        {
            string context = ModuleID.ToString();
            if (ShowAsModal)
                context += ".Modal";
            return context;
        }

        /// <summary>
        /// Locks the data and sets _loading for the whole restore. The finally block clears the
        /// flag and unlocks even when loading throws. _settingsLoaded is set only when every step
        /// finishes.
        /// </summary>
        protected virtual void LoadSettings()
        {
            WriteDebug("BaseCodebook.LoadSettings start");
            LockData();
            _loading = true;
            try
            {
                string context = GetSettingContext();
                // Restores only the properties listed in PropertiesForSaving, under the same
                // context that SaveSettings writes.
                infrastructure.FormPlacementManager.LoadProperties(this, context, PropertiesForSaving.ToArray());

                string section = String.Format(CONFIG_SECTION_NAME, GetType().Name);

                bool show;
                // The stored visibility is read whenever it exists, but it is applied only when
                // _canShowDetailClientArea is true.
                if (infrastructure.SQLConfig.ValueExists(section, String.Format(CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER, Environment.MachineName, Environment.UserName)))
                {
                    show = infrastructure.SQLConfig.ReadBoolean(section, String.Format(CONFIG_DETAIL_AREA_VISIBLE_COMPUTER_USER, Environment.MachineName, Environment.UserName));
                    if (_canShowDetailClientArea)
                        ShowDetailClientArea = show;
                }

                // With no stored height, the detail panel gets half the space below the header.
                // For example, Height 600 and tpHeader 40 give 280.
                if (infrastructure.SQLConfig.ValueExists(section, String.Format(CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER, Environment.MachineName, Environment.UserName)))
                {
                    int height = infrastructure.SQLConfig.ReadInteger(section, String.Format(CONFIG_DETAIL_AREA_HEIGHT_COMPUTER_USER, Environment.MachineName, Environment.UserName));

                    int minDeatilHeight = gpDetail.Height;
                    // The stored height is raised to at least 25 before setDetailHeight checks it.
                    // A stored 10 becomes 25; a stored 300 stays 300.
                    minDeatilHeight = Math.Max(25, height);

                    setDetailHeight(minDeatilHeight);
                }
                else
                    gpDetail.Height = (this.Height - tpHeader.Height) / 2;
                // Set only on success, because an exception skips this line but still reaches the
                // finally block.
                _settingsLoaded = true;
            }
            finally
            {
                WriteDebug("BaseCodebook.LoadSettings End");

                _loading = false;
                UnlockData();
            }
        }
        /// <summary>
        /// The maximum detail height is Height minus getTopMinHeight minus the splitter. A positive
        /// height is accepted if it fits, or if there is no parent form yet. Otherwise half the
        /// maximum is used: Height 600, top 120 and splitter 4 give a maximum of 476, so a request
        /// for 500 becomes 238. The result is then checked for overflow.
        /// </summary>
        private void setDetailHeight(int height)
        {
            int minTopHeight = getTopMinHeight();
            int maxDetailHeight = Height - minTopHeight - splitter1.Height;
            if ((ParentForm == null || height <= maxDetailHeight) && height > 0)
                gpDetail.Height = height;
            else
                gpDetail.Height = maxDetailHeight / 2;

            adjustOversizedDetailPanel();
        }

        /// <summary>
        /// Checks if the detail panel replacement will fit to the grid size and form height.
        /// </summary>
        private void adjustOversizedDetailPanel()
        {
            // Nothing is adjusted until the control is hosted on a form.
            if (ParentForm == null)
                return;

            // If a visible detail panel plus background plus splitter exceeds Height, the detail
            // shrinks by the overflow. For example, 400 + 250 + 4 against 600 overflows by 54, so
            // the detail becomes 346. A result of zero or less leaves the height unchanged.
            if (gpDetail.Visible && gpDetail.Height + gpBackground.Height + splitter1.Height > Height)
            {
                int newDetailHeight = gpDetail.Height;

                // tests the sum of panels (of the intended detail heigth), forcing to change the deatil panel height when it doesnt fit
                newDetailHeight -= gpDetail.Height + gpBackground.Height + splitter1.Height - Height;
                if (newDetailHeight > 0)
                    gpDetail.Height = newDetailHeight;
            }
        }
        /// <summary>
        /// Returns minimum height that can be used for top part of codebook module (panel with header, grid, etc. The part above detail)
        /// </summary>
        private int getTopMinHeight()
        {
            int top;
            // The top part's minimum is panel1.Top plus DataGrid.Top plus 20 pixels.
            top = panel1.Top + DataGrid.Top + 20;
            return top;
        }
        #endregion



        /// <summary>
        /// AddText, EditText and DeleteText read and write the captions of the toolbar buttons
        /// directly.
        /// </summary>
        protected String AddText
        {
            get { return btnAdd.Text; }
            set { btnAdd.Text = value; }
        }

        protected String EditText
        {
            get { return btnEdit.Text; }
            set { btnEdit.Text = value; }
        }

        protected String DeleteText
        {
            get { return btnDelete.Text; }
            set { btnDelete.Text = value; }
        }

        public String InfoTextName { get; set; }


        /// <summary>
        /// Turning modal on clears the export and import file names and hides the sync, record,
        /// import and export items. Turning it off restores none of these. The flag also changes
        /// GetSettingContext and the string lookups in UpdateTexts.
        /// </summary>
        public bool ShowAsModal
        {
            get { return _ShowAsModal; }
            set
            {
                _ShowAsModal = value;
                if (_ShowAsModal)
                {
                    ExportFileName = string.Empty;
                    importFileName = string.Empty;

                    tsSyncDropDown.Visible = false;
                    tsRecord.Visible = false;
                    btnImport.Visible = false;
                    btnExport.Visible = false;
                }

            }
        }


        #region Messages functions

        /// <summary>
        /// Builds a 32x32, 32-bit ImageList holding Resources.zamek for the dialog. The list is
        /// disposed in finally even if the dialog throws. The delete button is disabled afterwards.
        /// </summary>
        protected void ShowMessageEAccountHasNotRight()
        {
            var imgs = new ImageList();
            try
            {
                imgs.ImageSize = new Size(32, 32);
                imgs.ColorDepth = ColorDepth.Depth32Bit;
                imgs.Images.Add(Resources.zamek);
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(StringId.EAccountHasNotRightCaption),
                             infrastructure.LanguageManager.GetString(StringId.EAccountHasNotRight), MessageBoxButtons.OK, imgs, infrastructure.LanguageManager);
            }
            finally
            {
                imgs.Dispose();
            }
            btnDelete.Enabled = false;
        }

        /// <summary>
        /// Same dialog setup as the access-rights message, with different strings. This one leaves
        /// the delete button as it is.
        /// </summary>
        protected void ShowMessageEDeleteBuiltIn()
        {
            var imgs = new ImageList();
            try
            {
                imgs.ImageSize = new Size(32, 32);
                imgs.ColorDepth = ColorDepth.Depth32Bit;
                imgs.Images.Add(Resources.zamek);
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(StringId.EDeleteBuiltInCaption),
                                infrastructure.LanguageManager.GetString(StringId.EDeleteBuiltIn), MessageBoxButtons.OK, imgs, infrastructure.LanguageManager);
            }
            finally
            {
                imgs.Dispose();
            }

        }

        #endregion Messages functions

        #region Data Loading
        /// <summary>
        /// Loads first charcters for first character filtrering
        /// </summary>
        public virtual void LoadFirstChars() { }

        /// <summary>
        /// Applies selected first character to first character filtring
        /// </summary>
        public virtual void ApplyFirstCharSelection() { }
        #endregion



        /// <summary>
        /// Empty virtual hook; derived codebooks can override it to react to a first-character
        /// change.
        /// </summary>
        public virtual void OnFirstCharChanged()
        {
        }

        /// <summary>
        /// Empty virtual hook that receives the collection; nothing is changed in this base.
        /// </summary>
        public virtual void SetCollectionParameters(SortedCollection collection)
        {
        }

        #region ADD-EDIT-IMPORT-DELETE functions

        /// <summary>
        /// Without a collection, all three actions are disabled. Otherwise Add follows SupportAdd,
        /// while Edit and Delete also need a non-empty collection and at least one selected row.
        /// Visibility follows ReadOnly alone; Edit stays visible when read-only edit is supported.
        /// The final enabled states are then pushed to the module manager's toolbar commands.
        /// </summary>
        private void UpdateToolbar()
        {
            if (dataCollection == null)
            {
                btnAdd.Enabled = false; // Add is not supported from base codebook
                btnDelete.Enabled = false;
                btnEdit.Enabled = false;
            }
            else
            {
                btnAdd.Enabled = SupportAdd();
                btnEdit.Enabled = (dataCollection.Count > 0 && dgGrid.SelectedRows.Count > 0) && SupportEdit();
                btnDelete.Enabled = (dataCollection.Count > 0 && dgGrid.SelectedRows.Count > 0) && SupportDelete();
                UpdatePagingToolStrip();
            }

            btnAdd.Visible = !ReadOnly;
            btnEdit.Visible = !ReadOnly || SupportsReadOnlyEdit();
            btnDelete.Visible = !ReadOnly;

            if (infrastructure != null)
            {
                infrastructure.ModuleManager.SetToolBarItemState((int)ToolbarButtonCommand.ITEM_ADD, btnAdd.Enabled);
                infrastructure.ModuleManager.SetToolBarItemState((int)ToolbarButtonCommand.ITEM_EDIT, btnEdit.Enabled);
                infrastructure.ModuleManager.SetToolBarItemState((int)ToolbarButtonCommand.ITEM_DELETE, btnDelete.Enabled);
            }
        }

        /// <summary>
        /// Does nothing when Infrastructure is null, so it can be called before the control is
        /// wired up.
        /// </summary>
        protected void WriteDebug(string msg)
        {
            if (Infrastructure != null)
                Infrastructure.WriteDebug(msg);
        }

        /// <summary>
        /// Opens a non-modal insert form (index 0) and returns at once. It returns without showing
        /// anything when read-only or when no form is provided.
        /// </summary>
        public virtual void AddItem()
        {
            if (ReadOnly)
                return;

            WriteDebug("Basiccodebook.AddItem start");

            MasterEditForm frm = this.GetMasterEditFormForEdit(EditorModes.Insert, 0);
            if (frm == null)
                return;

            WriteDebug("Basiccodebook.AddItem calling PrepareMasterEditForm");
            PrepareMasterEditForm(frm);

            WriteDebug("Basiccodebook.AddItem calling frm.Show");
            frm.Show(ParentForm);
        }

        /// <summary>
        /// Return created BaseBusinessObject object from modal MasterEditForm (AutoclosedMasterEditForm)
        /// </summary>
        /// <returns></returns>
        public virtual BaseBusinessObject AddItemModal()
        {
            // Modal version of AddItem: blocks in ShowDialog and returns the hosted control's
            // CreatedItem only when the result is OK. It returns null when read-only, when no form
            // is available, or when the dialog is cancelled.
            if (ReadOnly)
                return null;

            WriteDebug("Basiccodebook.AddItem start");

            MasterEditForm frm = this.GetMasterEditFormForEdit(EditorModes.Insert, 0);
            if (frm == null)
                return null;

            WriteDebug("Basiccodebook.AddItem calling PrepareMasterEditForm");
            PrepareMasterEditForm(frm);
            
            WriteDebug("Basiccodebook.AddItem calling frm.Show");
            if (frm.ShowDialog(ParentForm) == DialogResult.OK)
            {
                return (frm.ClientUserControl as IMasterEditControl).CreatedItem;
            }
            return null;
        }

        /// <summary>
        /// Empty hook that AddCopyItem calls after the copy has been placed on the form.
        /// </summary>
        protected virtual void CloneFiles(BaseBusinessObject originalProduct, BaseBusinessObject DuplicitProduct, MasterEditForm form)
        {
        }
        /// <summary>
        /// Unlike AddItem, there is no ReadOnly check here. The order is: clear picture
        /// ambiguities, prepare the form, assign the copy, signal IndexChanged, clone files, signal
        /// DataChanged, then show.
        /// </summary>
        public virtual void AddCopyItem(BaseBusinessObject copyItem, BaseBusinessObject originalItem)
        {
            MasterEditForm frm = this.GetMasterEditFormForEdit(EditorModes.Insert, 0);
            if (frm == null)
                return;

            infrastructure.BusinessCore.ClearProductPictureAmbiguities();
            PrepareMasterEditForm(frm);
            // EditorMode is set again after PrepareMasterEditForm, so the form is in Insert mode
            // whatever the preparation set.
            frm.EditorMode = EditorModes.Insert;
            frm.AddingByTemplate = true;

            // Copy all fields
            (frm.ClientUserControl as IMasterEditControl).ActualItem = copyItem;
            // Notify page that an index is changed
            (frm.ClientUserControl as IMasterEditControl).IndexChanged();
            CloneFiles(originalItem, copyItem, frm);

            // Notfify page that a code has changed
            (frm.ClientUserControl as IMasterEditControl).DataChanged();

            frm.Show(ParentForm);
        }

        /// <summary>
        /// Copies the selected row indexes into a list before any form opens, then opens one edit
        /// form per index. The offsets 0, 20, 40… go only into log messages; each form's position
        /// comes from LoadLastPositionOf. Exceptions caught here are logged and rethrown.
        /// </summary>
        public virtual void EditItem()
        {
            if (ReadOnly && !SupportsReadOnlyEdit())
                return;

            List<int> indexes = new List<int>();

            try
            {
                foreach (DataGridViewRow row in DataGrid.SelectedRows)
                    indexes.Add(row.Index);

                for (int i = 0; i < indexes.Count; i++)
                    this.ProcessEditOneItem(indexes[i], i * 20, i * 20);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Open edit form with given data row index
        /// </summary>
        /// <param name="index"></param>
        public MasterEditForm ProcessEditOneItem(int index)
        {
            // Returns the opened form. It returns null when no form is provided or when any step
            // throws; that exception is not logged.
            try
            {
                MasterEditForm frm = this.GetMasterEditFormForEdit(EditorModes.Edit, index);
                if (frm == null)
                    return null;

                PrepareMasterEditForm(frm);

                // The form is made top-level and normal-sized before the saved position is applied
                // and it is shown.
                frm.TopLevel = true;
                frm.WindowState = FormWindowState.Normal;
                LoadLastPositionOf(frm);
                frm.Show(ParentForm);
                return frm;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Same steps as the public overload, but it returns nothing and logs failures with the
        /// index and offsets.
        /// </summary>
        private void ProcessEditOneItem(int index, int xoffset, int yoffset)
        {
            try
            {
                MasterEditForm frm = this.GetMasterEditFormForEdit(EditorModes.Edit, index);
                if (frm == null)
                    return;

                PrepareMasterEditForm(frm);

                frm.TopLevel = true;

                frm.WindowState = FormWindowState.Normal;
                LoadLastPositionOf(frm);
                frm.Show(ParentForm);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure,
                     "index: " + index + ", xoffset: " + xoffset + ", yoffset:" + yoffset);
            }
        }

        /// <summary>
        /// Loads the data first, then scans the collection for a matching PrimaryKey. Grid row i is
        /// taken to match collection item i. A match is selected, scrolled into view and made
        /// current at the first visible column. A null collection, a key of zero or less, or no
        /// match returns false.
        /// </summary>
        public bool SelectItem(int primaryKey)
        {
            EnsureData();

            if (DataCollection != null && primaryKey > 0)
            {
                for (int i = 0; i < DataCollection.Count; i++)
                {
                    if (i < DataCollection.Count)
                    {
                        BaseBusinessObject pobj = DataCollection[i] as BaseBusinessObject;
                        if (pobj != null && pobj.PrimaryKey == primaryKey)
                        {
                            // Only the first entry in SelectedRows is deselected, so with several
                            // rows selected the others stay selected.
                            if (DataGrid.SelectedRows.Count > 0)
                                DataGrid.SelectedRows[0].Selected = false;

                            DataGrid.Rows[i].Selected = true;
                            DataGrid.FirstDisplayedScrollingRowIndex = i;
                            DataGrid.CurrentCell = DataGrid[GetFirstVisibleColumn(), i];
                            return true;
                        }
                    }
                }

            }
            return false;

        }

        /// <summary>
        /// Records and clears the current selection, then selects every row whose key is in
        /// primaryKeys; duplicate keys collapse in the Hashtable. Only the first match is scrolled
        /// to and made current, and errors from that step are ignored. If nothing matches, the
        /// earlier rows are reselected where their index is still within the row count. An empty
        /// list changes nothing.
        /// </summary>
        protected void SelectItems(List<int> primaryKeys)
        {
            if (DataCollection != null && primaryKeys.Count > 0)
            {
                List<int> selectedItems = new List<int>();
                if (DataGrid.SelectedRows.Count > 0)
                {
                    // The loop runs backwards because each deselected row leaves SelectedRows, so
                    // higher positions would otherwise shift.
                    for (int i = DataGrid.SelectedRows.Count - 1; i >= 0; i--)
                    {
                        selectedItems.Add(DataGrid.SelectedRows[i].Index);
                        DataGrid.SelectedRows[i].Selected = false;
                    }
                }
                Hashtable objList = new Hashtable();
                for (int i = 0; i < primaryKeys.Count; i++)
                {
                    if (!objList.ContainsKey(primaryKeys[i]))
                        objList.Add(primaryKeys[i], true);
                }
                bool focused = true;
                for (int i = 0; i < DataCollection.Count; i++)
                {
                    if (i < DataCollection.Count)
                    {
                        int key = (DataCollection[i] as BaseBusinessObject).PrimaryKey;
                        if (objList.ContainsKey(key))
                        {
                            DataGrid.Rows[i].Selected = true;
                            if (focused)
                            {
                                try
                                {
                                    DataGrid.FirstDisplayedScrollingRowIndex = i;
                                    DataGrid.CurrentCell = DataGrid[GetFirstVisibleColumn(), i];
                                }
                                catch (System.Exception)
                                { }
                            }

                            focused = false;
                            continue;
                        }
                    }
                }

                // This fallback keeps the grid from ending up with no selection when none of the
                // keys were found.
                if (DataGrid.SelectedRows.Count == 0)
                    for (int i = 0; i < selectedItems.Count; i++)
                    {
                        if (selectedItems[i] < DataGrid.Rows.Count)
                            DataGrid.Rows[selectedItems[i]].Selected = true;
                    }


            }
        }

        /// <summary>
        /// Opens the edit form for the first selected row, then switches to the requested tab after
        /// Show. With no selection, SelectedRows[0] throws; the exception is logged and no form
        /// opens.
        /// </summary>
        public virtual void EditItemProperties(DesignerGlobalConstants.Constants.EnumEditItemProperty editItemProperty)
        {
            try
            {
                MasterEditForm frm = this.GetMasterEditFormForEdit(EditorModes.Edit, DataGrid.SelectedRows[0].Index);
                if (frm == null)
                    return;

                PrepareMasterEditForm(frm);

                frm.TopLevel = true;
                frm.WindowState = FormWindowState.Normal;
                LoadLastPositionOf(frm);
                frm.Show(ParentForm);

                frm.SwitchTab(editItemProperty);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// Reads the stored left and top as Int64 values from this type's section, using keys for
        /// this machine and user, and casts them to int. Each coordinate is applied only if stored.
        /// Errors are logged, and the form keeps its default position.
        /// </summary>
        private void LoadLastPositionOf(MasterEditForm frm)
        {
            try
            {
                if (infrastructure.SQLConfig.ValueExists(String.Format(CONFIG_SECTION_NAME, GetType().Name), String.Format(PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName)))
                {
                    long left = infrastructure.SQLConfig.ReadInt64(String.Format(CONFIG_SECTION_NAME, GetType().Name), String.Format(PRODUCTSCODEBOOKEDIT_LEFT_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName));
                    frm.Left = (int)left;
                }

                if (infrastructure.SQLConfig.ValueExists(String.Format(CONFIG_SECTION_NAME, GetType().Name), String.Format(PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName)))
                {
                    long top = infrastructure.SQLConfig.ReadInt64(String.Format(CONFIG_SECTION_NAME, GetType().Name), String.Format(PRODUCTSCODEBOOKEDIT_TOP_COMPUTER_USER_KEY, Environment.MachineName, Environment.UserName));
                    frm.Top = (int)top;
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        #endregion add-edit-delete functions


        #region Access Rights methods

        /// <summary>
        /// Setting true hides import, sync and send, and disables drag-and-drop and mass replace.
        /// Setting false restores none of these. The toolbar and context menu are not refreshed
        /// here.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
                if (_ReadOnly)
                {
                    btnImport.Visible = false;
                    tsSync.Visible = false;
                    tsSendAll.Visible = false;
                    tsSendChanges.Visible = false;
                    DragAndDropEnabled = false;
                    FilterToolbarControl.MassReplaceEnabled = false;
                }
            }
        }

        /// <summary>
        /// Plain alias, so overrides of ReadOnly apply to both names.
        /// </summary>
        public virtual bool ReadOnlyAccess
        {
            get
            {
                return ReadOnly;
            }
            set
            {
                ReadOnly = value;
            }
        }


        /// <summary>
        /// Return true if and only if: 
        /// - the codebook supports edit in ReadOnly mode
        /// - editing form supports edit in ReadOnly mode
        /// </summary>
        /// <returns></returns>
        public virtual bool SupportsReadOnlyEdit()
        {
            // Base codebooks never allow editing in read-only mode. This value feeds SupportEdit,
            // UpdateToolbar and EditItem.
            return false;
        }

        public virtual bool SupportAdd()
        {
            // The default support checks depend only on ReadOnly. UpdateToolbar adds the selection
            // and collection checks.
            return !ReadOnly;
        }

        public virtual bool SupportEdit()
        {
            return !ReadOnly || SupportsReadOnlyEdit();
        }

        public virtual bool SupportDelete()
        {
            return !ReadOnly;
        }

        /// <summary>
        /// Empty hook that DeleteItem calls for each approved object before marking it deleted.
        /// </summary>
        public virtual void DeletingItem(BaseBusinessObject obj)
        { }

        /// <summary>
        /// A built-in object shows a message and returns true, so the save loop goes on. A missing
        /// right disables delete, shows a message and returns false, which stops the remaining
        /// saves. Any other exception is rethrown to DeleteItem.
        /// </summary>
        protected virtual bool CatchDeleteException(BaseBusinessObject bo, Exception e)
        {
            if (e is EDeleteBuiltInObject)
            {
                this.ShowMessageEDeleteBuiltIn();
                return true;
            }
            else if (e is EAccountHasNotRight)
            {
                btnDelete.Enabled = false;
                ShowMessageEAccountHasNotRight();
                return false;
            }
            else throw e;
        }

        /// <summary>
        /// Returns without deleting when read-only or when the user does not answer Yes. The first
        /// pass marks each approved selected object as deleted and force-closes its open edit form.
        /// The second pass calls Save(false) on every object in the collection, not only the
        /// selected ones. The grid is then reloaded and refreshed.
        /// </summary>
        public virtual void DeleteItem(string message)
        {
            if (ReadOnly)
                return;

            if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(StringId.Delete), message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) != DialogResult.Yes)
                return;

            Cursor.Current = Cursors.WaitCursor;

            Quaretix.InShop.Designer.WaitForm.WaitFormHelper wf = new Quaretix.InShop.Designer.WaitForm.WaitFormHelper(infrastructure, false);
            try
            {
                wf.SetInfoLabel(infrastructure.LanguageManager.GetString(StringId.DeletingItems));
                // The bar's maximum is the number of selected rows. With 3 rows it steps to 1, 2
                // and 3, counting vetoed rows too.
                wf.SetProgressBarMaxValue(dgGrid.SelectedRows.Count);
                wf.Show();

                for (int i = 0; i < dgGrid.SelectedRows.Count; i++)
                {
                    BaseBusinessObject bo = (BaseBusinessObject)dataCollection[dgGrid.SelectedRows[i].Index];
                    if (CanDeleteItem(bo))
                    {
                        DeletingItem(bo);       // do something by itself before deleting
                        bo.SignedAsDeleted(false);
                        MasterEditForm editForm = GetOpenedMasterForm(bo.PrimaryKey);
                        if (editForm != null)
                            editForm.ForceClose();
                    }

                    wf.SetProgressBarValue(i + 1);

                }
                for (int i = 0; i < dataCollection.Count; i++)
                {
                    try
                    {
                        (dataCollection[i] as BaseBusinessObject).Save(false);
                    }
                    catch (Exception exc)
                    {
                        // A false result ends the save loop, leaving the later objects unsaved.
                        if (!CatchDeleteException(dataCollection[i] as BaseBusinessObject, exc))
                        {
                            break;
                        }
                    }
                }
                wf.SetInfoLabel(infrastructure.LanguageManager.GetString(StringId.DeletingCompleted));
                // The data is reloaded only after all saves, so the grid reflects the removals
                // before the selection handler runs.
                DoPrepareData(false);
                dgGrid.Refresh();
                DoGridSelectionChanged();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                wf.Dispose();
            }

            // Outside the try, so this is skipped when an exception leaves the method; the cursor
            // and wait form are still restored.
            OnItemDeleted();
        }

        public virtual bool CanDeleteItem(BaseBusinessObject obj)
        {

            // Default allows every object. Overrides can veto single objects, which then skip the
            // hook, the marking and the form close.
            return true;
        }
    #endregion access rights methods

        #endregion BaseCodebook code
    }
}
