/*
 * Runs a codebook control that lists business objects in a grid and edits them in master edit
 * forms. DoPrepareData loads data: it guards against re-entry and repeats PrepareData while newer
 * requests arrive. RefreshGrid and RefreshAllData reload the collection, reset the grid's row
 * count and cache, and tell each form in openedForms whether the item count changed. Forms opened
 * in Edit mode are kept in openedForms; the grid follows their record index, they are told of
 * language and currency changes, and FinalizeCodebook disposes them. Status text and record counts
 * go to another module through InterModuleMethodInvoker, and FilterManager supplies the filter
 * data turned into user, fast and period filters and WhereFilterValue lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.UserFilters;
using Filter = Quaretix.InShop.UserFilters.Filter;
using SelectCondition = Quaretix.InShop.UserFilters.SelectCondition;
using EnumSearchOperator = Quaretix.InShop.UserFilters.EnumSearchOperator;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Drawing.Imaging;


namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class BaseCodebook : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Deletes through the overload that takes a localized prompt, then keeps the selection
        /// near the deleted row. Example: with 6 rows and row 5 selected, 5 rows remain after the
        /// delete, 5 is not less than 5, so the last row (index 4) is selected and scrolled into
        /// view. Modules listed in DependentModules then get LazyRefresh, and any exception is
        /// logged, not rethrown.
        /// </summary>
        public virtual void DeleteItem()
        {
            try
            {
                if (ReadOnly) return;
                // Stays 0 when nothing was selected, so the first row is chosen again after the
                // delete.
                int indexToSelect = 0;
                if (dgGrid != null && dgGrid.SelectedRows != null && dgGrid.SelectedRows.Count > 0)
                {
                    indexToSelect = dgGrid.SelectedRows[0].Index;
                }
                DeleteItem(infrastructure.LanguageManager.GetString(71));
                if (dgGrid != null && dgGrid.SelectedRows != null && dgGrid.SelectedRows.Count > 0)
                {
                    // Selection is moved only if the grid changed it during the delete; if the
                    // same index is still selected, nothing changes.
                    if (indexToSelect != dgGrid.SelectedRows[0].Index)
                    {
                        dgGrid.SelectedRows[0].Selected = false;
                        if (dgGrid.Rows.Count > indexToSelect)
                        {
                            dgGrid.Rows[indexToSelect].Selected = true;
                            dgGrid.FirstDisplayedScrollingRowIndex = indexToSelect;
                        }
                        else if (dgGrid.Rows.Count != 0)
                        {
                            dgGrid.Rows[dgGrid.Rows.Count - 1].Selected = true;
                            dgGrid.FirstDisplayedScrollingRowIndex = dgGrid.Rows.Count - 1;
                        }
                    }
                }
                else
                {
                    if (dgGrid.Rows.Count > indexToSelect)
                    {
                        dgGrid.Rows[indexToSelect].Selected = true;
                        dgGrid.FirstDisplayedScrollingRowIndex = indexToSelect;
                    }
                    else if (dgGrid.Rows.Count != 0)
                    {
                        dgGrid.Rows[dgGrid.Rows.Count - 1].Selected = true;
                        dgGrid.FirstDisplayedScrollingRowIndex = dgGrid.Rows.Count - 1;
                    }
                }
                // Each dependent module gets its LazyRefresh method invoked with no wait on its
                // result, since the deleted record may appear in their data.
                if (DependentModules != null)
                {
                    foreach (Guid id in DependentModules)
                        infrastructure.ModuleManager.InvokeModuleMethod(id, false, "LazyRefresh");
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// Builds the name used for this grid's stored settings. BaseClassTypeAttribute is read
        /// only from the runtime type, not inherited, and if it names a type, that type's name is
        /// used instead of the class's own. Example: FooCodebook without the attribute yields
        /// "CODEBOOK_GRID_FooCodebook".
        /// </summary>
        protected virtual string GetDataGridName()
        {
            object[] attributes = GetType().GetCustomAttributes(typeof(BaseClassTypeAttribute), false);
            Type baseClassType = null;
            if (attributes.Length > 0) baseClassType = ((BaseClassTypeAttribute)attributes[0]).BaseClassType;
            if (baseClassType == null) return "CODEBOOK_GRID_" + GetType().Name;
            else return "CODEBOOK_GRID_" + baseClassType.Name;
        }

        /// <summary>
        /// Refreshes texts, adds the show/hide detail panel menu item once, prepares the filter
        /// toolbar and, for read-only access, shows a strong warning that lasts 60 seconds.
        /// </summary>
        public virtual void PrepareGUI()
        {
            UpdateTexts();
            if (_canShowDetailClientArea)
            {
                // The null check keeps repeated PrepareGUI calls from adding the same menu item
                // and click handler twice.
                if (tsmiShowHideDetailPanel == null)
                {
                    tsmiShowHideDetailPanel = new ToolStripMenuItem(infrastructure.LanguageManager.GetString(this, "MenuShowHideDetailPanel"));
                    tsmiShowHideDetailPanel.Click += new EventHandler(tsMenuShowHideDetailPanel_Click);
                    MenuItemInfo mi = new MenuItemInfo(ModuleID, 123456L, 2147483646L, 100000, tsmiShowHideDetailPanel);
                    mi.Visibility = MenuItemVisibility.Always;
                    infrastructure.ModuleManager.AddMenuItem(mi);
                }
            }
            FilterToolbarControl.PrepareGUI();
            if (ReadOnlyAccess)
                warningPanel.AddTempStrongWarning(getText("warningReadOnlyAccess"), null, null, null, new TimeSpan(0, 0, 60));
        }

        /// <summary>
        /// nastav _currentPage na 1
        /// </summary>
        protected void ResetPage()
        {
            if (IsPagingActive)
                _CurrentPage = 1;
        }

        /// <summary>
        /// Entry point for loading data: marks data as requested, optionally goes back to page 1,
        /// and stops if the data is locked. The wait cursor and _preparingData flag are always
        /// reset in the finally block, including on the early return when there is no
        /// infrastructure.
        /// </summary>
        protected void DoPrepareData(bool resetPage)
        {
            DataRequested();
            if (resetPage) ResetPage();
            if (IsDataLock()) return;
            // A load asked for while one runs (input let in by the DoEvents here or in the grid's
            // events while it takes the rows) runs when that one ends: the newer request wins.
            if (_preparingData)
            {
                _prepareDataAgain = true;
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            _preparingData = true;
            try
            {
                if (infrastructure != null) infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "UpdateStatusLabelInfo", infrastructure.LanguageManager.GetString(728));
                else return;

                // Lets the status text paint before the load; this is also where other input can
                // run and call back in.
                Application.DoEvents();
                do
                {
                    // The flag is cleared before each pass, so another pass runs only for requests
                    // that arrive during that PrepareData call.
                    _prepareDataAgain = false;
                    PrepareData();
                }
                while (_prepareDataAgain);
                // Up/down moving is enabled only when the grid is sorted and the sorted column is
                // named "ordering" in any letter case, because only then does row order match the
                // stored order.
                if (MenuMoveUpDownRecordVisible && DataGrid.SortedColumn != -1)
                {
                    MenuMoveUpDownRecordEnabled = dgGrid.Columns[DataGrid.SortedColumn].Name.ToLower() == "ordering";
                }
                // Passing true makes each open edit form reload its collection view rather than
                // only its current item.
                DataCollectionChanged(true);
                DataPrepared();
            }
            finally
            {
                _preparingData = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Base loading step called by DoPrepareData in a loop: it remembers the primary keys of
        /// the selected rows and signals completion, unless the data is locked.
        /// </summary>
        public virtual void PrepareData()
        {
            DataRequested();
            if (IsDataLock()) return;
            _selectedPrimaryKeys = getSelectedPrimaryKeys();
            DataPrepared();

        }

        /// <summary>
        /// Loads only when a load was requested earlier or no collection exists yet; otherwise it
        /// keeps the current data.
        /// </summary>
        public virtual void EnsureData()
        {
            if (_dataRequested || dataCollection == null)
                PrepareData();
        }

        /// <summary>
        /// Returns no form by default.
        /// </summary>
        public virtual MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            return null;
        }

        /// <summary>
        /// Wires a new edit form to this codebook. The client control is cast to
        /// IMasterEditControl, so a control without that interface throws; the exception is logged
        /// and rethrown. Only forms in Edit mode are added to openedForms (once each, checked with
        /// IndexOf) and get the data sync handler, so RefreshGrid and the language and currency
        /// handlers reach only those forms.
        /// </summary>
        public virtual void PrepareMasterEditForm(MasterEditForm frm)
        {
            try
            {
                frm.FormClosed += new FormClosedEventHandler(MasterEditFormClosed);
                frm.ObjectUpdatedEvent += new ObjectUpdatedDelegate(MasterEditForm_ObjectUpdatedEvent);
                if (!string.IsNullOrEmpty(((IMasterEditControl)frm.ClientUserControl).CurrentWindowText))
                {
                    frm.Text = ((IMasterEditControl)frm.ClientUserControl).CurrentWindowText;
                }
                if (frm.EditorMode == EditorModes.Edit)
                {
                    if (openedForms.IndexOf(frm) == -1) openedForms.Add(frm);
                    frm.OnDataSync += new EventHandler<DataSyncEventArgs>(MasterEditForm_OnDataSync);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc);
                throw;
            }
        }

        /// <summary>
        /// Handles a sync request from an edit form. An empty SyncType is filled from
        /// syncStructure, then the "Exchange" module's RunExchangeFromAgend is invoked with
        /// downloadChangesFinished as the callback for when the transfer ends.
        /// </summary>
        private void MasterEditForm_OnDataSync(object sender, DataSyncEventArgs args)
        {
            if (string.IsNullOrEmpty(args.SyncType))
                args.SyncType = syncStructure.SyncType;
            EventHandler<TransferEventArgs> eh = new EventHandler<TransferEventArgs>(downloadChangesFinished);
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgend",
                args.SyncType, args.All, args.ExchangeMethod, eh, true, false);
        }

        /// <summary>
        /// The grid is refreshed for every transfer outcome, but the check for records edited on
        /// the server runs only when the status is Finished.
        /// </summary>
        private void downloadChangesFinished(object sender, TransferEventArgs args)
        {
            RefreshGrid();
            if (args.Status == TransferStatus.Finished)
                checkAgendEditedOnServerEx();
        }

        /// <summary>
        /// Disposes the control tree depth-first, so children are disposed before their parent.
        /// TabPages and direct children of a SplitContainer are not disposed themselves, though
        /// their own children are. Errors thrown by Dispose are ignored so one failing control does
        /// not stop the rest.
        /// </summary>
        private void DisposeAllControls(Control parentControl)
        {
            Control.ControlCollection controls = parentControl.Controls;
            foreach (Control c in controls)
            {
                if (c.IsDisposed) continue;
                c.SuspendLayout();
                DisposeAllControls(c);
                if (!(c is TabPage) && !(parentControl is SplitContainer))
                {
                    if (!c.IsDisposed && !c.Disposing)
                    {
                        try
                        {
                            c.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                
            }
        }


        /// <summary>
        /// Moves the grid selection to the record an edit form has moved to. Nothing happens if the
        /// grid is empty, the index is out of range or already selected, or the form shows a
        /// different collection.
        /// </summary>
        public virtual void EditedIndexChanged(SortedCollection dataCollection, int newIndex)
        {
            try
            {
                if (dgGrid.Rows.Count == 0 || newIndex >= dgGrid.Rows.Count || newIndex < 0 || dgGrid.Rows[newIndex].Selected) return;
                // CompareTo on the collection decides whether the edit form shares this grid's
                // data; only then do indexes refer to the same rows.
                if (this.dataCollection != null && this.dataCollection.CompareTo(dataCollection))
                {
                    if (newIndex > this.dataCollection.Count - 1) return;
                    dgGrid.ClearSelection();
                    if (dgGrid.RowCount >= newIndex)
                    {
                        dgGrid.FirstDisplayedScrollingRowIndex = newIndex;
                        dgGrid.Rows[newIndex].Selected = true;
                    }
                    UpdateToolbar();
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>
        /// Drops one row from the grid cache and repaints it; it does nothing when caching is off
        /// or the index is outside the cache.
        /// </summary>
        public void RemoveItemFromGridCache(int rowIndex)
        {
            if (!useGridCache) return;
            if (rowIndex >= gridCache.Length || rowIndex < 0) return;
            gridCache[rowIndex] = null;
            dgGrid.InvalidateRow(rowIndex);
        }

        /// <summary>
        /// Both captions use the same localized string by number and are empty before
        /// infrastructure is set.
        /// </summary>
        public virtual string ModalWindowCaption
        {
            get
            {
                if (infrastructure != null) return infrastructure.LanguageManager.GetString(259);
                else return string.Empty;
            }
        }

        public virtual string WindowCaption
        {
            get
            {
                if (infrastructure != null) return infrastructure.LanguageManager.GetString(259);
                else return string.Empty;
            }
        }

        /// <summary>
        /// In a modal selection dialog, a click confirms the choice by setting DialogResult to OK,
        /// which closes the dialog; otherwise it opens the editor only when the Edit button is
        /// enabled.
        /// </summary>
        private void ProcessMouseDownClick()
        {
            try
            {
                if (masterModalDialog == null)
                {
                    if (btnEdit.Enabled) EditItem();
                }
                else masterModalDialog.DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Returns no types by default, so RefreshAllData then clears only the caches for the
        /// collection's own type.
        /// </summary>
        protected virtual Type[] getAllDataTypes()
        {
            return null;
        }

        /// <summary>
        /// Clears cached data, then reloads the grid. Cache keys have the form "$$__name__": for a
        /// collection type named "Foo.Bar", the keys "$$__foo.bar__" and "$$__FOO.BAR__" are both
        /// removed, plus the lower-case key of the config's SubItem.
        /// </summary>
        public virtual void RefreshAllData()
        {
            Type[] types = getAllDataTypes();
            if (dataCollection != null)
            {
                if (dataCollection.BasicCollection != null)
                {
                    // v constraintoch moze byt napr. tabulka pustena s velkymi pismenmi, tak sa to musi akcepotvat
                    string objectTypeStr = dataCollection.BasicCollection.GetType().ToString();
                    infrastructure.CacheManager.RemoveAllByObjectType(string.Format("$$__{0}__", objectTypeStr.ToLower()));
                    infrastructure.CacheManager.RemoveAllByObjectType(string.Format("$$__{0}__", objectTypeStr.ToUpper()));
                    string subitem = dataCollection.BasicCollection.GetConfig().SubItem;
                    infrastructure.CacheManager.RemoveAllByObjectType(string.Format("$$__{0}__", subitem.ToLower()));
                }
            }
            if (types != null)
            {
                infrastructure.CacheManager.RemoveAllByObjectTypes(types);
                BasicCollection.RemoveFromCacheBySubitemTypes(types, infrastructure.BusinessCore);
            }
            RefreshGrid();
        }

        /// <summary>
        /// Reloads the collection, sets the grid's row count to match, clears the row cache and
        /// repaints. The old count chooses how edit forms are told: for example 10 items before and
        /// 9 after calls DataCollectionChanged on each form, while 10 and 10 only refreshes each
        /// form's current item.
        /// </summary>
        public virtual void RefreshGrid()
        {
            if (dataCollection != null)
            {
                int oldCount = dataCollection.Count;
                dataCollection.Refresh();
                dgGrid.RowCount = dataCollection.Count;
                clearGridCache();
                dgGrid.Refresh();
                UpdateToolbar();
                DoGridSelectionChanged();
                if (oldCount != dataCollection.Count)
                    DataCollectionChanged(true);
                else
                    DataCollectionChanged(false);
            }
        }

        /// <summary>
        /// Runs on every form in openedForms, which holds only forms opened in Edit mode.
        /// </summary>
        private void DataCollectionChanged(bool countChanged)
        {
            foreach (MasterEditForm frm in openedForms)
            {
                if (countChanged)
                    frm.DataCollectionChanged();
                else
                    frm.RefreshActualItem();
            }
        }

        public void FocusGrid()
        {
            // Selects the first row when rows exist but none is selected, so the grid never gets
            // focus with nothing chosen.
            if (dgGrid.RowCount > 0 && dgGrid.SelectedRows.Count == 0) dgGrid.Rows[0].Selected = true;
            dgGrid.Focus();
        }

        public MasterModalDialog MasterModalDialog
        {
            get
            {
                return masterModalDialog;
            }
            set
            {
                masterModalDialog = value;
            }
        }

        /// <summary>
        /// Runs after a selection change: updates the up/down menu, shows a temporary status, lets
        /// it paint through DoEvents, then calls the GridSelectionChanged hook. Exceptions are
        /// logged only; the finally block also runs on the early return when infrastructure is
        /// missing.
        /// </summary>
        protected void DoGridSelectionChanged()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (infrastructure == null) return;
                updateMenuMoveUpDownEnabled();
                ShowTempStatus(infrastructure.LanguageManager.GetString(728));
                Application.DoEvents();
                GridSelectionChanged();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, this.Infrastructure);
            }
            finally
            {
                RestoreStatus();
                if (infrastructure != null && infrastructure.InterModuleMethodInvoker != null && DataCollection != null && DataGrid != null && DataGrid.SelectedRows != null)
                {
                    // With a single page only the full count and selected count are sent; with
                    // several pages the loaded count is sent too, e.g. 100 loaded of 2500 with 1
                    // selected.
                    if (DataCollection.PageCount == 1)
                        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowRecordsCount", DataCollection.FullCount, DataGrid.SelectedRows.Count);
                    else
                        infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowRecordsCount", DataCollection.Count, DataCollection.FullCount, DataGrid.SelectedRows.Count);
                }
                // RestoreStatus has just cleared the temporary text, so a running search shows its
                // status again.
                if (_searching)
                    ShowTempStatus(getText("StatusSearchInProgress"));
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// These status helpers are no-ops until infrastructure and its module invoker exist.
        /// </summary>
        public void ShowStatus(string text)
        {
            if (infrastructure != null && infrastructure.InterModuleMethodInvoker != null)
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "UpdateStatusLabelInfo", text);
        }

        public void RestoreStatus()
        {
            if (infrastructure != null && infrastructure.InterModuleMethodInvoker != null)
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "RestoreStatus");
        }

        //based on status module to be multi-language compliant!
        public void ShowTempStatus(string text)
        {
            if (infrastructure != null && infrastructure.InterModuleMethodInvoker != null)
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowTempStatus", text);
        }

        private void ShowTempStatus(string text, int timeout)
        {
            if (infrastructure != null && infrastructure.InterModuleMethodInvoker != null)
                infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowTempStatus", text, timeout);
        }

        public virtual void GridSelectionChanged()
        {
        }

        /// <summary>
        /// invokuje sa v momente ked sa zmeni datovy objekt (poloÏka sortovacky)
        /// </summary>
        public virtual void DataObjectChanged()
        {
        }

        /// <summary>
        /// Returns null instead of throwing when the collection is missing or in error, the index
        /// is outside 0 to Count-1, or reading the item raises EInvalidItemInCollection.
        /// </summary>
        public virtual Quaretix.InShop.Modules.IInShopItem GetItemFromCollection(int index)
        {
            try
            {
                if (dataCollection != null && !dataCollection.IsError && index >= 0 && index <= dataCollection.Count - 1)
                    return (Quaretix.InShop.Modules.IInShopItem)dataCollection[index];
                else return null;
            }
            catch (Quaretix.InShop.Misc.Exceptions.EInvalidItemInCollection)
            {
                return null;
            }
        }

        /// <summary>
        /// Searches forms opened in Edit mode for one whose current item has the given primary key;
        /// it returns the first match or null, with no matching across collections.
        /// </summary>
        public MasterEditForm GetOpenedMasterForm(int primaryKeyID)
        {
            MasterEditForm result = null;
            foreach (MasterEditForm frm in openedForms)
                if (frm.EditorMode == Quaretix.InShop.Designer.Modules.EditorModes.Edit && ((BaseBusinessObject)frm.DataCollection[frm.Index]).PrimaryKey == primaryKeyID)
                {
                    result = frm;
                    break;
                }
            return result;
        }

        //inicializacia codebooku; spola sa v konstruktore controlu, kedy uz sa vie, kto je parentModule
        //spolieha sa na InfrastructureModule, kedy cize zavola t.j. po InfrastructureModule.Load
        public virtual void InitializeCodebook()
        {
            // Returns at once when settings are already loaded, so settings and print templates
            // are loaded only once per SettingsLoaded state.
            if (SettingsLoaded)
                return;

            LoadSettings();
            LoadPrintTemplates();
        }

        /// <summary>
        /// Saves settings, then disposes every tracked edit form and empties the list.
        /// </summary>
        public virtual void FinalizeCodebook()
        {
            SaveSettings();

            if (openedForms.Count > 0)
            {
                // Going from the last index down keeps each index valid even if disposing a form
                // removes it from openedForms.
                for (int i = openedForms.Count - 1; i >= 0; i--)
                {
                    MasterEditForm frm = openedForms[i];
                    frm.Dispose();
                    frm = null;
                }
                openedForms.Clear();
            }
        }

        /// <summary>
        /// Open edit forms are told first, then the grid reloads so its cells use the new language;
        /// the currency handler below does the same.
        /// </summary>
        public virtual void ActiveLanguageChanged(Language language)
        {
            foreach (MasterEditForm frm in openedForms)
                ((IMasterEditControl)frm.ClientUserControl).ActiveLanguageChanged();
            RefreshGrid();
        }

        public virtual void DefaultCurrencyChanged(Currency currency)
        {
            foreach (MasterEditForm frm in openedForms)
                ((IMasterEditControl)frm.ClientUserControl).DefaultCurrencyChanged();
            RefreshGrid();
        }

        public virtual void OnItemDeleted()
        {
        }

        /// <summary>
        /// Uses the first selected row, so with several rows selected only one object is returned.
        /// </summary>
        public virtual object GetSelectedObject()
        {
            if (dgGrid.SelectedRows.Count == 0)
                return null;
            else
                return GetItemFromCollection(dgGrid.SelectedRows[0].Index);
        }

        /// <summary>
        /// Nacita zoznam dostupnych filtrov z ulozeniska a naplni nimi combo
        /// </summary>
        private void LoadFilters()
        {
            // Without a module id or infrastructure no filters are loaded, and filters is set to
            // null.
            if (moduleID == Guid.Empty || infrastructure == null)
            {
                filters = null;
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // One FilterManager is shared through the infrastructure's object table: it is
                // created and stored only the first time, and later codebooks reuse it.
                FilterManager filterManager = (FilterManager)infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
                if (filterManager == null)
                {
                    filterManager = new FilterManager(infrastructure);
                    infrastructure.SetObjectToHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager, filterManager);
                }
                List<Filter> pomFilters = new List<Filter>();
                pomFilters = filterManager.GetFilters(moduleID);
                // Each listed filter is fetched again by ID through GetFilter; an empty list
                // leaves filters null, which SetFilterNames turns into no names in the combo.
                if (pomFilters.Count > 0)
                {
                    filters = new List<Filter>();
                    foreach (Filter filter in pomFilters)
                        filters.Add(filterManager.GetFilter(filter.ID));
                }
                else
                    filters = null;

                //naplnenie ftcFilter.Filters menami filtrov
                SetFilterNames();

                List<Filter> fastFilters = filterManager.GetFastFilters(moduleID);// filter as name alebo filter as constraint
                List<FastFilter> ffs = new List<FastFilter>();
                string fastFilterPrefix = getTextKeyPrefix();
                foreach (Filter filter in fastFilters)
                {
                    // Fast filter captions are looked up under
                    // "<ClassName>.FastFilter.<FilterName>" and fall back to the filter's own name
                    // when no text is found.
                    string caption = Infrastructure.LanguageManager.GetString("Normal", fastFilterPrefix + "FastFilter." + filter.Name);
                    if (string.IsNullOrEmpty(caption)) caption = filter.Name;
                    FastFilter ff = new FastFilter(filterManager.GetFilter(filter.ID), caption);
                    ffs.Add(ff);
                }
                FastFilters = ffs;

                // User filters are disabled only when there are neither saved filters nor
                // constraints for the module.
                if (filters == null)
                {
                    List<Quaretix.InShop.UserFilters.Constraint> constraints = filterManager.GetConstraints(moduleID);
                    if (constraints.Count == 0)
                    {
                        //bez constraintov sa nepocuva search text-box, s constraintmy naopak ano, co umoznuje hladat podla roznych "viditelnych" columns
                        FilterToolbarControl.UserFiltersDisabled = true;
                    }
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Looks up a text in the context of this control and falls back to the key itself, so a
        /// missing translation still shows something.
        /// </summary>
        protected string getText(string key)
        {
            return getText(key, key);
        }

        protected string getText(string key, string defValue)
        {
            if (Infrastructure != null && Infrastructure.LanguageManager != null)
            {
                string s = Infrastructure.LanguageManager.GetString(this, "Normal", key);
                if (string.IsNullOrEmpty(s)) return defValue;
                return s;
            }
            else
                return defValue;
        }

        /// <summary>
        /// Looks up a text without the control's context; unlike getText, it falls back to an empty
        /// string.
        /// </summary>
        protected string getTextAbs(string key)
        {
            return getTextAbs(key, string.Empty);
        }

        protected string getTextAbs(string key, string defValue)
        {
            if (Infrastructure != null && Infrastructure.LanguageManager != null)
            {
                string s = Infrastructure.LanguageManager.GetString("Normal", key);
                if (string.IsNullOrEmpty(s)) return defValue;
                return s;
            }
            else
                return defValue;
        }

        /// <summary>
        /// Names the date constraint used by period filters; derived codebooks override it to
        /// filter on another date.
        /// </summary>
        protected virtual string DateConstraintName
        {
            get { return "DateCreated"; }
        }

        /// <summary>
        /// Turns a period into one AND level of two conditions on DateConstraintName: value &gt;=
        /// period.from and value &lt;= period.to, so both ends are included. A null period gives a
        /// null filter.
        /// </summary>
        private Filter createFilterForPeriod(Period period)
        {
            if (period == null) return null;
            Filter filter = new Filter();
            filter.AccountID = 0;

            FilterLevel level = new FilterLevel();
            level.LogicalOperator = EnumLogicalOperator.AND;

            SelectCondition condition = new SelectCondition();
            condition.Constraint = new Quaretix.InShop.UserFilters.Constraint();
            condition.Constraint.ConstraintName = DateConstraintName;
            condition.Constraint.DataType = typeof(System.DateTime);
            condition.SearchOperator = EnumSearchOperator.MoreEqual;
            condition.Value = period.from;

            level.SelectConditions.Add(condition);

            condition = new SelectCondition();
            condition.Constraint = new Quaretix.InShop.UserFilters.Constraint();
            condition.Constraint.ConstraintName = DateConstraintName;
            condition.Constraint.DataType = typeof(System.DateTime);
            condition.SearchOperator = EnumSearchOperator.LessEqual;
            condition.Value = period.to;
            level.SelectConditions.Add(condition);

            filter.Levels.Add(level);
            return filter;
        }

        /// <summary>
        /// Returns the runtime class name plus a dot, e.g. "FooCodebook.", used to prefix text
        /// keys.
        /// </summary>
        private string getTextKeyPrefix()
        {
            string result = this.GetType().Name;
            result += ".";
            return result;
        }

        /// <summary>
        /// Copies filter names into the filter combo in list order; null filters clear the combo's
        /// list.
        /// </summary>
        private void SetFilterNames()
        {
            if (filters == null)
                ftcFilter.Filters = null;
            else
            {
                List<string> filterNames = new List<string>();
                foreach (Filter filter in filters)
                    filterNames.Add(filter.Name);
                ftcFilter.Filters = filterNames;
            }
        }

        /// <summary>
        /// Maps filter logic operators to bind operators: AND and AND_NOT give And, OR and OR_NOT
        /// give Or, and any other value gives And.
        /// </summary>
        private EnumBindOperator GetEnumBindOperator(EnumLogicalOperator logicalOperator)
        {
            switch (logicalOperator)
            {
                case EnumLogicalOperator.AND: { return EnumBindOperator.And; }
                case EnumLogicalOperator.AND_NOT: { return EnumBindOperator.And; }
                case EnumLogicalOperator.OR: { return EnumBindOperator.Or; }
                case EnumLogicalOperator.OR_NOT: { return EnumBindOperator.Or; }
                default: { return EnumBindOperator.And; }
            }
        }

        /// <summary>
        /// Case-insensitive variants other than IEqual map to their plain operators; Contains and
        /// StartsWith compare with the pattern ApplyConditionToFilterValue makes (LIKE). Unknown
        /// operators map to Equal.
        /// </summary>
        private EnumCompareOperator GetEnumCompareOperator(EnumSearchOperator searchOperator)
        {
            switch (searchOperator)
            {
                case EnumSearchOperator.IEqual: { return EnumCompareOperator.IEqual; }
                case EnumSearchOperator.LessEqual: { return EnumCompareOperator.LessEqual; }
                case EnumSearchOperator.NotEqual: { return EnumCompareOperator.NotEqual; }
                case EnumSearchOperator.Less: { return EnumCompareOperator.Less; }
                case EnumSearchOperator.MoreEqual: { return EnumCompareOperator.MoreEqual; }
                case EnumSearchOperator.More: { return EnumCompareOperator.More; }
                case EnumSearchOperator.INotEqual: { return EnumCompareOperator.NotEqual; }
                case EnumSearchOperator.Equal: { return EnumCompareOperator.Equal; }
                case EnumSearchOperator.ILessEqual: { return EnumCompareOperator.LessEqual; }
                case EnumSearchOperator.IMoreEqual: { return EnumCompareOperator.MoreEqual; }
                case EnumSearchOperator.HasMask: { return EnumCompareOperator.Has; }
                case EnumSearchOperator.Contains: { return EnumCompareOperator.Like; }
                case EnumSearchOperator.StartsWith: { return EnumCompareOperator.Like; }
                default: { return EnumCompareOperator.Equal; }
            }
        }

        /// <summary>
        /// Processes the filter's levels into the collection once, then a second time with the last
        /// argument true only when the filter is a parameter search.
        /// </summary>
        protected void ApplyFilterToCollection(Quaretix.InShop.UserFilters.Filter filter, BasicCollection collection)
        {
            ProcessLevelToCollection(filter.Levels, collection, null, false);
            if (filter.IsParamSearch())
                ProcessLevelToCollection(filter.Levels, collection, null, true);
        }

        /// <summary>
        /// Builds one WhereFilterValue per condition, in the same order; an empty list gives an
        /// empty result.
        /// </summary>
        private List<WhereFilterValue> ConditionsToFilters(List<SelectCondition> conditions)
        {
            List<WhereFilterValue> filters = new List<WhereFilterValue>();
            foreach (SelectCondition condition in conditions)
            {
                WhereFilterValue filter = ConditionToFilter(condition);
                filters.Add(filter);
            }
            return filters;
        }

        private WhereFilterValue ConditionToFilter(SelectCondition condition)
        {
            // The constraint definition is looked up by name in the business config, so the
            // condition's constraint name must exist there before ApplyConditionToFilterValue
            // fills in operator and value.
            ConstraintDef c = infrastructure.BusinessCore.Config.GetConstraint(condition.Constraint.ConstraintName);
            WhereFilterValue filter = new WhereFilterValue(c, null);
            ApplyConditionToFilterValue(condition, filter);
            return filter;
        }
    }
}
