/*
 * Event handlers for the BaseCodebook user control, which shows a collection of business items in
 * a grid with a filter toolbar, an optional detail area and print and export menus. Toolbar
 * buttons, grid keys and menu items all lead into shared operations such as AddItem, EditItem,
 * DeleteItem, DoPrepareData and DoGridSelectionChanged. Grid cells get their values on request
 * from DataCollection through CellValueNeeded, optionally through a per-cell string cache.
 * Selection changes and double clicks are deferred through timers, and F6 and Ctrl+F are caught in
 * ProcessKeyPreview before child controls react. Many handlers log exceptions through
 * ProtocolSender; some rethrow after logging and a few swallow them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.PanelUserFilters;
using Quaretix.InShop.Designer.Printing;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Utilities;
using Quaretix.InShop.Modules;
using Quaretix.InShop.UserFilters;
using Filter = Quaretix.InShop.UserFilters.Filter;
using SelectCondition = Quaretix.InShop.UserFilters.SelectCondition;
using EnumSearchOperator = Quaretix.InShop.UserFilters.EnumSearchOperator;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class BaseCodebook : UserControl
    {

        #region "Event handlers"
        /// <summary>
        /// Starts a mass replace with the rewrite flag (third argument true). The start cell is the
        /// DataGridViewCell stored in the context menu's Tag. When the Tag is null, the first
        /// selected row is used and the column stays 0. Nothing happens in read-only mode. The Tag
        /// must hold a DataGridViewCell; any other object fails the cast, and the catch logs the
        /// error.
        /// </summary>
        private void btnFillColumnWithRewrite_Click(object Sender, EventArgs e)
        {
            try
            {
                if (ReadOnly)
                    return;

                int rowIndex = 0;
                int columnIndex = 0;

                if (ContextMenuStrip.Tag != null)
                {
                    rowIndex = ((DataGridViewCell)ContextMenuStrip.Tag).RowIndex;
                    columnIndex = ((DataGridViewCell)ContextMenuStrip.Tag).ColumnIndex;
                }
                else
                {
                    rowIndex = GetFirstRowInSelected();
                }
                SimpleMassReplace(rowIndex, columnIndex, true);

            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }

        }
        /// <summary>
        /// After the splitter moves, adds up the heights of the detail panel, the background panel
        /// and the splitter. If the sum is taller than the control, the detail panel shrinks by the
        /// overflow. Example: Height 500, detail 200, background 310 and splitter 5 give 515, an
        /// overflow of 15, so the detail height is set to 185. The layout is saved in every case.
        /// </summary>
        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            try
            {
                int resizeSpaceHeight = getTopMinHeight() + 10; /* Méně než 10 je od okraje! */
                int newDetailH = Height - resizeSpaceHeight - splitter1.Height;
                int gpDetailH = gpDetail.Height;
                int gpBackH = gpBackground.Height;
                int totalHeight = gpDetailH + gpBackH + splitter1.Height;
                int bestH = totalHeight - Height;
                if (bestH > 0)
                {
                    setDetailHeight(gpDetail.Height - bestH);
                }
                SaveSettings();

            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Keeps at least 20 pixels of the control above the background panel. Example: with Height
        /// 300 and a background of 290 only 10 remain, so the background becomes 280. A zero height
        /// is skipped; without that check the background would be set to -20.
        /// </summary>
        private void BaseCodebook_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Height != 0)
                {
                    //při změně velikosti horní panely zmenši / porovnej s pevnou velikostí dolní částí
                    if (this.Height - gpBackground.Height < 20)
                        gpBackground.Height = this.Height - 20;
                }

            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Being public and virtual, a derived class can replace the add action. If AddItem throws
        /// EAccountHasNotRight, the Add button is disabled and the user gets the missing-rights
        /// message. Other exceptions are only logged.
        /// </summary>
        public virtual void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                AddItem();

            }
            catch (EAccountHasNotRight)
            {
                btnAdd.Enabled = false;
                ShowMessageEAccountHasNotRight();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Editing is refused with an information dialog when more than 10 rows are selected; 10 or
        /// fewer go to EditItem. In read-only mode it still proceeds when SupportsReadOnlyEdit
        /// returns true. Only EAccountHasNotRight is caught here: it disables the Edit button, is
        /// logged and is shown to the user. Any other exception leaves this handler.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (ReadOnly && !SupportsReadOnlyEdit())
                    return;

                if (DataGrid.SelectedRows.Count > 10)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString((int)Misc.Utilities.EGlobalCaptions.Ats_Caption), infrastructure.LanguageManager.GetString((int)Misc.Utilities.EGlobalMessages.Gc_EditItemMessage), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    EditItem();
                }
            }
            catch (EAccountHasNotRight ein)
            {
                btnEdit.Enabled = false;
                ProtocolSender.Instance.LogException(ein, Infrastructure);
                ShowMessageEAccountHasNotRight();
            }

        }
        /// <summary>
        /// Also reached from the Delete key in dgGrid_KeyDown. There the Delete button's enabled
        /// state is checked first; this click handler does not check it.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteItem();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Asks another module, addressed by the fixed GUID, to run its EditGridLayout method on
        /// this grid. It passes the control's runtime type name, so each derived codebook can have
        /// its own layout. Nothing happens when the infrastructure has no inter-module invoker.
        /// </summary>
        private void ftcFilter_OnGridEditClicked(object sender, EventArgs e)
        {
            try
            {
                if (this.infrastructure.InterModuleMethodInvoker != null)
                    this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("D40896FB-AA00-49a7-8EC1-ECAE60CABE7B"), "EditGridLayout", new Object[] { this.dgGrid, GetType().Name });
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Clean-up for an edit form of this codebook when it closes. It clears the client
        /// control's ActualItem, removes the form from openedForms, then disposes every child
        /// control and the form itself. The sender must be a MasterEditForm whose client control,
        /// if present, implements IMasterEditControl; otherwise a cast throws, and that exception
        /// is rethrown after logging.
        /// </summary>
        private void MasterEditFormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                MasterEditForm frm = (MasterEditForm)sender;
                if (frm.ClientUserControl != null)
                    ((IMasterEditControl)frm.ClientUserControl).ActualItem = null;

                if (openedForms.IndexOf(frm) > -1)
                    openedForms.Remove(frm);

                // Layout is suspended so the form does not lay itself out again while its controls
                // are being disposed.
                frm.SuspendLayout();
                DisposeAllControls(frm);
                frm.Dispose();
                frm = null;
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }
        /// <summary>
        /// Gives the grid's bitmap painting the control's image list and a fixed offset of 4 pixels
        /// right and 2 pixels down. An override can change the images or their place. Exceptions
        /// are swallowed.
        /// </summary>
        protected virtual void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                e.ImageList = ilImages;
                e.ImageXPos = 4;
                e.ImageYPos = 2;
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Entry point for cell values. A value is produced only when the collection has items, the
        /// grid definition is loaded and the row index lies inside the collection. Without the
        /// cache, every request goes to CellValueNeeded. With useGridCache, a stored string is
        /// returned when present; otherwise the value is computed and its ToString is stored.
        /// CheckBoxCellValue runs last on both paths. All exceptions are swallowed.
        /// </summary>
        private void DoCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // The last condition means RowIndex is at most Count - 1. Example: with 5 items,
                // rows 0 to 4 get values and row 5 gets none.
                if (DataCollection != null && DataCollection.Count > 0 && DataGrid.GridDefinition.Loaded && !(e.RowIndex > DataCollection.Count - 1))
                {
                    if (!useGridCache)
                    {
                        CellValueNeeded(sender, e);
                    }
                    else
                    {
                        // A cache hit needs the row array to exist, to be long enough for the
                        // column, and to hold a non-null entry. A null entry counts as not cached,
                        // so a null value is computed again on every request.
                        if (gridCache != null && gridCache.Length > e.RowIndex && gridCache[e.RowIndex] != null && gridCache[e.RowIndex].Length > e.ColumnIndex && gridCache[e.RowIndex][e.ColumnIndex] != null)
                        {
                            e.Value = gridCache[e.RowIndex][e.ColumnIndex];
                        }
                        else
                        {
                            CellValueNeeded(sender, e);

                            if (gridCache != null)
                            {
                                // When the grid has more rows than the cache, a new jagged array
                                // sized to the grid's current row count replaces it, and every row
                                // cached so far is dropped.
                                if (gridCache.Length <= e.RowIndex) 
                                    gridCache = new string[DataGrid.Rows.Count][];
                                // Each row's column array is created only when needed and sized to
                                // the grid's column count at that moment.
                                if (gridCache[e.RowIndex] == null || gridCache[e.RowIndex].Length == 0)
                                    gridCache[e.RowIndex] = new string[DataGrid.Columns.Count];
                                // Only non-null values are stored, and always as strings. A cached
                                // bool therefore comes back as "True" or "False", and
                                // CheckBoxCellValue turns it back into a bool.
                                if (e.Value != null)
                                    gridCache[e.RowIndex][e.ColumnIndex] = e.Value.ToString();
                            }
                        }
                    }
                    CheckBoxCellValue(e);
                }

            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// A bool property's column is a check box column (AVDataGrid); a list that gives the cell a
        /// text (yes/no) or a cached text gets the item's bool there instead.
        /// </summary>
        private void CheckBoxCellValue(DataGridViewCellValueEventArgs e)
        {
            if (e.Value is bool || !(dgGrid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn))
                return;
            bool cached;
            // Example: a cached "True" in a check box column becomes true here. Text that TryParse
            // rejects falls through and is read again from the item.
            if (e.Value is string && bool.TryParse((string)e.Value, out cached))
            {
                e.Value = cached;
                return;
            }
            // Fallback to the item's property. A missing item or a value that is not a bool gives
            // null, so the check box shows no value.
            IInShopItem item = GetItemFromCollection(e.RowIndex);
            object o = item == null ? null : item.GetValue(dgGrid.GridDefinition.Columns[e.ColumnIndex].PropertyFullName);
            e.Value = o is bool ? o : null;
        }

        /// <summary>
        /// Runs the deferred selection work. The timer is switched off first, so one burst of
        /// selection changes leads to one update of the toolbar and one call to
        /// DoGridSelectionChanged. dgGrid_SelectionChanged also calls this directly when the detail
        /// area is hidden.
        /// </summary>
        private void timSelectionChanged_Tick(object sender, EventArgs e)
        {
            try
            {
                timSelectionChanged.Enabled = false;

                UpdateToolbar();
                DoGridSelectionChanged();

            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }

        }

        /// <summary>
        /// A double click only starts timDoubleClickEvent. ProcessMouseDownClick then runs from the
        /// timer's Tick, after this mouse handler has returned.
        /// </summary>
        private void dgGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                timDoubleClickEvent.Enabled = true;
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }
        /// <summary>
        /// Not cached, needery values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                // Leaves e.Value unset for an empty collection or for a row past the collection's
                // end. DoCellValueNeeded checks the same limits before calling here.
                if (dataCollection.Count == 0 || e.RowIndex > dataCollection.Count - 1)
                    return;

                if (DataGrid.GridDefinition.Columns.Count == 0)
                    return;

                // A column named RowNo shows a 1-based row number instead of item data: grid row 0
                // shows 1 and row 9 shows 10.
                if (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name == "RowNo")
                {
                    e.Value = e.RowIndex + 1;
                    return;
                }

                IInShopItem item = GetItemFromCollection(e.RowIndex);
                if (item != null)
                {
                    GridColumn column = dgGrid.GridDefinition.Columns[e.ColumnIndex];
                    // The column's PropertyFullName is the path that the item's GetValue reads. A
                    // null result leaves the cell unset.
                    Object o = item.GetValue(column.PropertyFullName);

                    if (o != null)
                    {
                        /* Pokud je editační pole checkbox.... Bool se editovat nebude a čte se jako text */
                        if (o is bool)
                        {
                            // A bool in a plain column is shown as the localized Yes or No text. A
                            // check box column gets the bool itself.
                            DataGridViewColumn dgColumn = dgGrid.Columns[e.ColumnIndex];
                            if (!(dgColumn is DataGridViewCheckBoxColumn))
                            {
                                if (o != null)
                                    e.Value = ((bool) o) ? infrastructure.LanguageManager.GetString((int) ELanguageItems.Yes) : infrastructure.LanguageManager.GetString((int) ELanguageItems.No);
                                else
                                    e.Value = null;
                            }
                            else
                                e.Value = (bool) o;
                        }
                        else
                        {
                            // Int32.MinValue (for int, or a double that converts to it) and
                            // DateTime.MinValue are shown as an empty string; anything else is
                            // shown through ToString. Example: a double of -2147483648.0 gives an
                            // empty cell. A double outside the int range makes Convert.ToInt32
                            // throw; the catch below logs it and the cell gets no value.
                            if (o is double && Convert.ToInt32((double)o) == Int32.MinValue)
                                e.Value = String.Empty;
                            else if (o is DateTime && (DateTime) o == DateTime.MinValue)
                                e.Value = String.Empty;
                            else if (o is int && (int)o == Int32.MinValue)
                                e.Value = string.Empty;
                            else
                                e.Value = o.ToString();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors here go to ProtocolSender's Logger method, not to LogException as in the
                // other handlers.
                ProtocolSender.Instance.Logger(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Mass replace and the two fill-column menu items are enabled only when more than one row
        /// is selected and the codebook is not read-only. While the detail area is shown, switching
        /// the timer off and on restarts its countdown, so the selection work runs once the
        /// interval passes with no further change. Otherwise the work runs at once.
        /// </summary>
        private void dgGrid_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                ftcFilter.MassReplaceEnabled = dgGrid.SelectedRows.Count > 1 && !ReadOnly;
                if (tsmiFillColumnWithRewriteM != null)
                    tsmiFillColumnWithRewriteM.Enabled = ftcFilter.MassReplaceEnabled && !ReadOnly;
                if (tsmiFillColumnM != null)
                    tsmiFillColumnM.Enabled = ftcFilter.MassReplaceEnabled && !ReadOnly;

                if (ShowDetailClientArea)
                {
                    timSelectionChanged.Enabled = false; /* Reset timeru */
                    timSelectionChanged.Enabled = true;
                }
                else
                {
                    timSelectionChanged_Tick(sender, e);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Also reached from F5 in dgGrid_KeyDown, but only while ftcFilter reports refresh as
        /// enabled.
        /// </summary>
        private void ftcFilter_OnGridRefreshClicked(object sender, EventArgs e)
        {
            try
            {
                RefreshAllData();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Previews window messages before child controls handle them. For every message except the
        /// three excluded codes, it builds KeyEventArgs and passes codes 256 and 260 to
        /// TrappedKeyDown. If TrappedKeyDown sets SuppressKeyPress, queued messages with the three
        /// excluded codes are removed. If it sets Handled, true is returned and the message goes no
        /// further; otherwise the base preview runs.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            KeyEventArgs e = null;
            if (m.Msg != 258 && m.Msg != 262 && m.Msg != 646)
            {
                // The key comes from WParam and is OR-ed with Control.ModifierKeys, so e.Control
                // shows whether Ctrl is held as the message arrives.
                e = new KeyEventArgs((Keys)((int)(long)m.WParam | (int)Control.ModifierKeys));
                switch (m.Msg)
                {
                    case 256:
                    case 260:
                        this.TrappedKeyDown(e);
                        break;
                }

                if (e.SuppressKeyPress)
                {
                    RemovePendingMessages(258, 258);
                    RemovePendingMessages(262, 262);
                    RemovePendingMessages(646, 646);
                }
                if (e.Handled)
                    return e.Handled;
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Repeats PeekMessage for this control's window handle and the given message range until
        /// it returns false. It is skipped once the control has been disposed.
        /// </summary>
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            if (!this.IsDisposed)
            {
                MSG m = new MSG();
                while (PeekMessage(ref m, new HandleRef(this, this.Handle), msgMin, msgMax, 1)) { }
            }
        }

        /// <summary>
        /// F6 without Ctrl shows or hides the detail area and saves the setting, but only when
        /// _canShowDetailClientArea allows it. Ctrl+F moves focus to the filter's search box. Both
        /// mark the key as handled and suppressed, so ProcessKeyPreview stops the message and
        /// removes the queued messages that follow it.
        /// </summary>
        private void TrappedKeyDown(KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.F6) && !e.Control && this._canShowDetailClientArea)
            {
                this.ShowDetailClientArea = !this.ShowDetailClientArea;

                this.SaveSettings();

                e.Handled = true;
                e.SuppressKeyPress = true;
            }

            if ((e.KeyCode == Keys.F) && e.Control)
            {
                this.ftcFilter.FocusSearch();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
        /// <summary>
        /// Grid shortcuts: Enter edits, Delete deletes and Insert adds, each only while its toolbar
        /// button is enabled. F5 refreshes when refresh is enabled, and F3 runs the filter search.
        /// Escape during a search asks whether to clear runSearch. Escape or Cancel during a mass
        /// action asks whether to set _IsMassActionStopping. These are independent ifs, so Escape
        /// during both a search and a mass action shows both questions.
        /// </summary>
        private void dgGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                //klavesové zkratky pro volání příkazů
                if (e.KeyCode == Keys.Return)
                    if (btnEdit.Enabled)
                    {
                        EditItem();
                        e.SuppressKeyPress = false;
                        e.Handled = true;
                    }

                if (e.KeyCode == Keys.Delete && btnDelete.Enabled)
                {
                    DeleteItem();
                    e.SuppressKeyPress = false;
                    e.Handled = true;
                }

                if (e.KeyCode == Keys.Insert && btnAdd.Enabled)
                {
                    AddItem();
                    e.SuppressKeyPress = false;
                    e.Handled = true;
                }
                if (e.KeyCode == Keys.F5 && ftcFilter.RefreshEnabled)
                {
                    ftcFilter_OnGridRefreshClicked(sender, EventArgs.Empty);
                    e.SuppressKeyPress = false;
                    e.Handled = true;
                }

                if (e.KeyCode == Keys.F3)
                {
                    ftcFilter.DoSearch();
                    e.SuppressKeyPress = false;
                    e.Handled = true;
                }
                if (e.KeyCode == Keys.Escape && _searching)
                {
                    string msg = infrastructure.LanguageManager.GetString("Normal", "BaseCodebook.QueryCancelSearch");
                    string title = infrastructure.LanguageManager.GetString("Normal", "BaseCodebook.captionSearch");
                    if (MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        runSearch = false;
                    }
                    e.Handled = true;
                }

                if ((e.KeyCode == Keys.Escape || e.KeyCode == Keys.Cancel) && _IsMassActionRunning)
                {
                    string title = infrastructure.LanguageManager.GetString("Normal", "BaseCodebook.captionMassAction");
                    string msg = infrastructure.LanguageManager.GetString("Normal", "BaseCodebook.QueryCancelMassAction");
                    if (MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _IsMassActionStopping = true;
                    }
                    e.Handled = true;
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// The same stop request as Escape in the grid, but without asking. It has no effect while
        /// no mass action is running.
        /// </summary>
        protected void CancelMassAction()
        {
            if (IsMassActionRunning)
                _IsMassActionStopping = true;
        }
        /// <summary>
        /// One-shot: the timer is switched off before ProcessMouseDownClick, so each double click
        /// is handled once. Exceptions are logged and rethrown.
        /// </summary>
        private void timDoubleClickEvent_Tick(object sender, EventArgs e)
        {
            try
            {
                timDoubleClickEvent.Enabled = false;
                ProcessMouseDownClick();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }
        /// <summary>
        /// A change of sort column reloads the data through DoPrepareData(true). Moving records up
        /// or down is allowed only when the new constraint name is ordering, compared after
        /// ToLower, so "Ordering" also qualifies. A null ConstraintName throws, and the error is
        /// logged.
        /// </summary>
        private void dgGrid_OnSortedColumnChanged(object sender, SortedColumnChangedEventArgs e)
        {
            try
            {
                DoPrepareData(true);
                MenuMoveUpDownRecordEnabled = e.ConstraintName.ToLower() == "ordering";
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        /// <summary>
        /// Edits the selected saved filter. Only when EditFilter returns true does it update the
        /// filter's name in the toolbar (or reset all names when the index is -1), select the
        /// filter again, reload the data and rerun the selection handling. The wait cursor is
        /// always reset in finally.
        /// </summary>
        private void ftcFilter_OnEditFilterClicked(object sender, EventArgs e)
        {
            try
            {
                int selectedFilter = ftcFilter.SelectedFilter;
                Filter filter = filters[selectedFilter];
                if (FilterEditHelper.EditFilter(infrastructure, ModuleID, filter))
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // Refresh filter names
                    if (selectedFilter != -1)
                        ftcFilter.SetFilterName(ftcFilter.SelectedFilter, filter.Name);
                    else
                        SetFilterNames();

                    if (ftcFilter.SelectedFilter != selectedFilter)
                        ftcFilter.SelectedFilter = selectedFilter;

                    DoPrepareData(true);
                    DoGridSelectionChanged();
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Edits the selected fast filter, unless none is selected or it is built in. When
        /// EditFilter returns true, the fast filter takes the edited filter's name, the fast filter
        /// list is redrawn and the data is reloaded.
        /// </summary>
        private void ftcFilter_OnFastFilterEditClicked(object sender, EventArgs e)
        {
            try
            {
                FastFilter fast = ftcFilter.SelectedFastFilter;

                if (fast != null && !fast.BuiltIn)
                {
                    Filter filter = fast.Filter;
                    if (FilterEditHelper.EditFilter(infrastructure, ModuleID, filter))
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // Refresh filter names
                        fast.Name = filter.Name;
                        ftcFilter.UpdateFastFilters();
                        DoPrepareData(true);
                        DoGridSelectionChanged();
                    }
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Creates a filter at the index FilterManager chooses for a new one; a null result changes
        /// nothing. A normal filter is added to filters, the names are refreshed and it is
        /// selected. The data reloads only if the filter button was already active or enabling was
        /// requested, and the button is then switched on. A fast filter is wrapped in a FastFilter
        /// and added to FastFilters; it becomes active only when enabling was requested.
        /// </summary>
        private void ftcFilter_OnNewFilterClicked(object sender, EventArgs e)
        {
            try
            {
                if (filters == null)
                    filters = new List<Filter>();
                int index = FilterManager.GetIndexOfNewFilter(filters, infrastructure);
                bool newCreatedFilterEnabled;
                Filter filter = FilterEditHelper.CreateFilter(infrastructure, ModuleID, index, true, out newCreatedFilterEnabled);

                if (filter != null)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    if (!filter.IsFast)
                    {
                        filters.Add(filter);
                        SetFilterNames();

                        // The new filter is last in the list: with 3 filters before, it is
                        // selected at index 3.
                        ftcFilter.SelectedFilter = filters.Count - 1;

                        // Zmena zapnuti filtru
                        if (ftcFilter.ActivateFilterButtonState | newCreatedFilterEnabled)
                        {
                            ftcFilter.ActivateFilterButtonState = true;
                            DoPrepareData(true);
                            DoGridSelectionChanged();
                        }
                    }
                    else
                    {
                        if (FastFilters == null)
                            FastFilters = new List<FastFilter>();
                        FastFilter fr = new FastFilter(filter, filter.Name);
                        FastFilters.Add(fr);
                        ftcFilter.UpdateFastFilters();
                        if (newCreatedFilterEnabled)
                        {
                            ftcFilter.ActiveFastFilter = fr;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Asks for confirmation, showing the filter name with &lt; and &gt; escaped because the
        /// dialog renders HTML. After a Yes, the shared FilterManager from the infrastructure's
        /// object table deletes the filter and the filter list is loaded again.
        /// </summary>
        private void ftcFilter_OnFilterDelete(object sender, EventArgs e)
        {
            try
            {
                Filter filter = filters[ftcFilter.SelectedFilter];
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(ELGC.Gc_QueryFilterCaption),
                                            string.Format(infrastructure.LanguageManager.GetString(ELGC.Gc_QueryFilterDelete),
                                            filter.Name.Replace("<", "&lt;").Replace(">", "&gt;")),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) != DialogResult.Yes)
                    return;

                Cursor.Current = Cursors.WaitCursor;

                FilterManager fm = (FilterManager)infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
                fm.DeleteFilter(filter);
                LoadFilters();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns false here, so InvokeExport passes no list of keys. An override returning true
        /// lets export use the selected rows.
        /// </summary>
        protected virtual bool getSupportExportSelected()
        {
            return false;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            InvokeExport(this.ExportFileName);
        }

        /// <summary>
        /// Exports with an empty output format string.
        /// </summary>
        protected void InvokeExport(string exportFileName)
        {
            InvokeExport(exportFileName, "");
        }

        /// <summary>
        /// Hands the export to another module (fixed GUID, method ExportData). It passes the file
        /// name, the module ID as text, a list of primary keys and the output format. The list is
        /// built only when selected export is supported and some rows are selected; otherwise null
        /// goes in its place. Rows whose item is null are skipped, so the list can be shorter than
        /// the selection.
        /// </summary>
        protected void InvokeExport(string exportFileName, string outputFormat)
        {
            try
            {
                List<int> listRow = null;
                bool supportExportSelected = getSupportExportSelected();
                if (supportExportSelected && DataGrid.SelectedRows != null && DataGrid.SelectedRows.Count > 0)
                {
                    listRow = new List<int>();
                    foreach (DataGridViewRow Row in DataGrid.SelectedRows)
                    {
                        // A grid row's Index is used directly as a position in dataCollection. The
                        // item must be a BaseBusinessObject to provide PrimaryKey.
                        var item = (BaseBusinessObject)dataCollection[Row.Index];
                        if (item != null)
                            listRow.Add(item.PrimaryKey);
                    }
                    this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ExportData", new Object[] { exportFileName, this.ModuleID.ToString(), listRow, outputFormat });
                }
                else
                    this.infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"), "ExportData", new Object[] { exportFileName, this.ModuleID.ToString(), null, outputFormat });
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        /// <summary>
        /// Lets the user pick a template file, starting in the templates folder for the selected
        /// language under the Languages path. The file is added to the print menu, and its path is
        /// appended to the semicolon-separated list in SQLConfig. That list sits under this type's
        /// section and a key built from machine and user name. Example: stored "x" plus chosen "y"
        /// gives "x;y". Errors are rethrown.
        /// </summary>
        private void AddOwnPrintButtonTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.InitialDirectory = Path.Combine(Path.Combine(infrastructure.DesignerPaths.Languages, "templates"),
                    infrastructure.LanguageManager.SelectedLanguage.LanguageCode);

                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    AddItemToPrintMenu(fileDialog.FileName);

                    string ownPrintingTemplates = infrastructure.SQLConfig.ReadString(string.Format(
                          CONFIG_SECTION_NAME, this.GetType().Name), string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER,
                                System.Environment.MachineName, System.Environment.UserName));
                    if (string.IsNullOrEmpty(ownPrintingTemplates))
                    {
                        ownPrintingTemplates = fileDialog.FileName;
                    }
                    else
                    {
                        ownPrintingTemplates = ownPrintingTemplates + ";" + fileDialog.FileName;
                    }

                    infrastructure.SQLConfig.WriteValue(string.Format(CONFIG_SECTION_NAME, this.GetType().Name),
                        string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER,
                        System.Environment.MachineName, System.Environment.UserName), ownPrintingTemplates);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Prints with a user template from the menu; the item's AccessibleDescription becomes the
        /// template name. The settings dialog returns None to cancel, All for the whole collection,
        /// or any other value for the selected rows. Each object passes through
        /// PrepareObjectForPrint before PrintingHelper prints the batch.
        /// </summary>
        private void printWithTemplateFromMenu_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem button = sender as ToolStripMenuItem;
                PrinterTemplate templ = new PrinterTemplate();
                templ.Name = button.AccessibleDescription;
                Hashtable printSettings = new Hashtable();
                EPrintCollectionType result = PrinterSettingsHelper.Show(infrastructure, templ,
                                                        printSettings, ((IPrint)this).GetPrintSettingsControl(templ));
                if (result == EPrintCollectionType.None)
                    return;

                BasicCollection data = infrastructure.BusinessCore.GetEmptyCollection(((IPrint)this).PrintCollectionType);
                if (result == EPrintCollectionType.All)
                {
                    for (int i = 0; i < dataCollection.Count; i++)
                        data.Add(PrepareObjectForPrint((BaseBusinessObject)dataCollection[i]));
                }
                else
                {
                    // Rows are collected in grid order, not in the order they were selected.
                    for (int i = 0; i < dgGrid.Rows.Count; i++)
                    {
                        if (dgGrid.Rows[i].Selected)
                            data.Add(PrepareObjectForPrint((BaseBusinessObject)dataCollection[dgGrid.Rows[i].Index]));
                    }
                }

                PrintingHelper printing = new PrintingHelper(infrastructure);
                printing.Print(data, templ.Name, templ.TemplateHeader, templ.TemplateFooter, printSettings);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Removes a user template. The clicked item leaves the remove menu, the print item with
        /// the same AccessibleName leaves the print menu, and that item's AccessibleDescription is
        /// removed from the stored list. Example: "x;y;z" without y becomes "x;z". Every entry
        /// equal to it is removed.
        /// </summary>
        private void removeTemplateFromMenu_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem button = sender as ToolStripMenuItem;
                // Placeholder for the matching print item. If nothing matches, its AccessibleName
                // and AccessibleDescription stay unset, so neither the menu nor the stored list is
                // changed.
                ToolStripMenuItem buttonPrint = new ToolStripMenuItem();
           
                // Remove from 'removing menu'
                removeTemplateButton.DropDownItems.Remove(button);

                // Remove from 'print menu'
                foreach (ToolStripItem tsi in printButton.DropDownItems)
                {
                    if (tsi is ToolStripMenuItem)
                    {
                        if (tsi.AccessibleName == button.AccessibleName)
                        {
                            buttonPrint = (ToolStripMenuItem)tsi;
                            break;
                        }
                    }
                }
                if (buttonPrint.AccessibleName != null)
                {
                    printButton.DropDownItems.Remove(buttonPrint);
                }

                // Remove from ConfigDB
                if (!string.IsNullOrEmpty(buttonPrint.AccessibleDescription))
                {
                    string ownPrintingTemplates = infrastructure.SQLConfig.ReadString(string.Format(
                                                        CONFIG_SECTION_NAME, this.GetType().Name),
                                                        string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER,
                                                        System.Environment.MachineName, System.Environment.UserName));
                    // The stored list is split on ';' and joined again without the removed entry;
                    // an empty result is written back as an empty string.
                    string[] ownTemplatesArray = ownPrintingTemplates.Split(';');
                    ownPrintingTemplates = string.Empty;
                    foreach (string item in ownTemplatesArray)
                    {
                        if (item != buttonPrint.AccessibleDescription)
                        {
                            if (string.IsNullOrEmpty(ownPrintingTemplates))
                                ownPrintingTemplates = item;
                            else
                                ownPrintingTemplates = ownPrintingTemplates + ";" + item;
                        }
                    }

                    infrastructure.SQLConfig.WriteValue(string.Format(CONFIG_SECTION_NAME, this.GetType().Name),
                            string.Format(CONFIG_PRINT_TEMPLATE_COMPUTER_USER,
                            System.Environment.MachineName, System.Environment.UserName), ownPrintingTemplates);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
                throw;
            }
        }

        /// <summary>
        /// Returns the object unchanged. An override can change or replace each object before it
        /// goes into the print collection.
        /// </summary>
        protected virtual BaseBusinessObject PrepareObjectForPrint(BaseBusinessObject obj)
        {
            return obj;
        }

        /// <summary>
        /// The same print flow as printWithTemplateFromMenu_Click, but the PrinterTemplate comes
        /// from the clicked item's Tag, and errors are only logged, not rethrown.
        /// </summary>
        private void printButton_Click(object sender, EventArgs e)
        {
            try
            {
                PrinterTemplate templ = (PrinterTemplate)((ToolStripMenuItem)sender).Tag;
                Hashtable printSettings = new Hashtable();
                EPrintCollectionType result = PrinterSettingsHelper.Show(infrastructure, templ, printSettings, ((IPrint)this).GetPrintSettingsControl(templ));
                if (result == EPrintCollectionType.None)
                    return;

                BasicCollection data = infrastructure.BusinessCore.GetEmptyCollection(((IPrint)this).PrintCollectionType);
                if (result == EPrintCollectionType.All)
                {
                    for (int i = 0; i < dataCollection.Count; i++)
                        data.Add(PrepareObjectForPrint((BaseBusinessObject)dataCollection[i]));
                }
                else
                {
                    for (int i = 0; i < dgGrid.Rows.Count; i++)
                    {
                        if (dgGrid.Rows[i].Selected)
                            data.Add(PrepareObjectForPrint((BaseBusinessObject)dataCollection[dgGrid.Rows[i].Index]));
                    }
                }

                PrintingHelper printing = new PrintingHelper(infrastructure);
                printing.Print(data, templ.Name, templ.TemplateHeader, templ.TemplateFooter, printSettings);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }

        
        /// <summary>
        /// Prints once with a template file chosen in a file dialog, using the file path as the
        /// template name. Unlike AddOwnPrintButtonTemplate_Click, it neither adds the file to the
        /// menu nor stores it in SQLConfig.
        /// </summary>
        private void printButtonByOwnTemplate_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.InitialDirectory = Path.Combine(Path.Combine(infrastructure.DesignerPaths.Languages, "templates"),
                    infrastructure.LanguageManager.SelectedLanguage.LanguageCode);

                if (fileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    PrinterTemplate templ = new PrinterTemplate();
                    templ.Name = fileDialog.FileName;
                    Hashtable printSettings = new Hashtable();
                    EPrintCollectionType result = PrinterSettingsHelper.Show(infrastructure, templ, printSettings, ((IPrint)this).GetPrintSettingsControl(templ));
                    if (result == EPrintCollectionType.None)
                        return;

                    BasicCollection data = infrastructure.BusinessCore.GetEmptyCollection(((IPrint)this).PrintCollectionType);
                    if (result == EPrintCollectionType.All)
                    {
                        for (int i = 0; i < dataCollection.Count; i++)
                            data.Add(PrepareObjectForPrint((BaseBusinessObject)dataCollection[i]));
                    }
                    else
                    {
                        for (int i = 0; i < dgGrid.Rows.Count; i++)
                        {
                            if (dgGrid.Rows[i].Selected)
                                data.Add(PrepareObjectForPrint((BaseBusinessObject)dataCollection[dgGrid.Rows[i].Index]));
                        }
                    }

                    PrintingHelper printing = new PrintingHelper(infrastructure);
                    printing.Print(data, templ.Name, templ.TemplateHeader, templ.TemplateFooter, printSettings);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, Infrastructure);
            }
        }
        #endregion

    }
}
