/*
 * Shows EET transfer records in a read-only grid, either for one order (FORORDER, the default) or
 * for all orders (ALL). PrepareData gets a collection from GetRecords, wraps it for sorting and
 * builds the columns once. For each cell, CellValueNeeded turns the raw value into display text,
 * and PaintCellBitmap draws a state icon in the first column using images that PrepareGUI loads.
 * GridSelectionChanged passes the selected record to an optional detail control, and the IPrint
 * members offer three print templates over the same record collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.EETSettings.Properties;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Modules;

#pragma warning disable 1591
namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    public class EetTransfersCodebook : BaseCodebook, IPrint
    {
        public enum CodebookTypeEnum
        {
            FORORDER
            ,ALL
        }

        #region Properties
        private Order _Order;

        public Order Order
        {
            get
            {
                return _Order;
            }
            set
            {
                _Order = value;
                // Reloads at once, so assigning an order refreshes the grid; a null order in
                // FORORDER mode leaves DataCollection null.
                this.DoPrepareData(true);
            }
        }

        /// <summary>
        /// Only stores the flag; adding, editing and deleting stay off regardless, because the
        /// Support methods return false.
        /// </summary>
        public override bool ReadOnlyAccess
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
            }
        }
        #endregion

        #region local members

        private CodebookTypeEnum _TransfersType = CodebookTypeEnum.FORORDER;
        protected TransferDetailControl _detailControl = null;
        private ImageList imageList = null;
        private bool _readOnly = false;

        #endregion

        public EetTransfersCodebook()
        {
            this.syncStructure.SyncEnabled = false;

            this.ToolStrip.Visible = false;
            this.ContextMenu = null;

            imageList = new ImageList();
            // The constructor hides the toolbar, drops the context menu and starts read-only;
            // subclasses can show the toolbar again.
            ReadOnly = true;
        }

        public CodebookTypeEnum TransfersType
        {
            get
            {
                return _TransfersType;
            }
            set
            {
                _TransfersType = value;
                // Each assignment also sets the header from a localized key, with built-in text
                // used when the key has no translation.
                if (value == CodebookTypeEnum.ALL)
                    this.HeaderText = getText("Header.All", "Seznam EET účtenek");
                else
                    this.HeaderText = getText("Header.ForOrder", "EET účtenky");
            }
        }

        /// <summary>
        /// Returns null in FORORDER mode when no order is set. In ALL mode it loads every record,
        /// ordered descending by the config constraint named by DateConstraintName, so the newest
        /// transfers come first.
        /// </summary>
        private EetTransferRecordCollection GetRecords()
        {
            EetTransferRecordCollection collection = null;

            if (_TransfersType == CodebookTypeEnum.FORORDER)
            {
                if (_Order != null)
                {
                    collection = new EetTransferRecordCollectionForOrder(InstanceInfo.Infrastructure.BusinessCore, "OrderTransferRecords", this._Order);
                }
                else
                    return null;
            }
            else
            {
                collection = new EetTransferRecordCollection(InstanceInfo.Infrastructure.BusinessCore, "AllTransferRecords");
                Quaretix.InShop.BusinessLayer.DynSql.Ordering ordering = new Quaretix.InShop.BusinessLayer.DynSql.Ordering(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint(DateConstraintName));
                ordering.IsDesc = true;
                collection.DynamicSql.Ordering.Add(ordering);
            }

            return collection;
        }

        protected override string DateConstraintName
        {
            get { return "TransferDate"; }
        }

        public override void PrepareData()
        {
            EetTransferRecordCollection collection = GetRecords();

            if (collection != null)
            {
                this.DataCollection = new Quaretix.InShop.Designer.Modules.SortedCollection(collection);
                // Columns are built only while the grid has at most one column, so later reloads
                // keep the existing layout and headers.
                if (this.DataGrid.Columns.Count <= 1)
                {
                    this.DataGrid.LoadStructureFromGridDefinition(collection);
                    InstanceInfo.Infrastructure.GlobalUtils.SetGridColumnHeaders(InstanceInfo.Infrastructure.LanguageManager, InstanceInfo.Infrastructure.BusinessCore, this.DataGrid, this.GetType().Name);
                }
            }
            else
                DataCollection = null;
        }

        /// <summary>
        /// Together with SupportEdit and SupportDelete, this makes the grid view-only.
        /// </summary>
        public override bool SupportAdd()
        {
            return false;
        }

        public override bool SupportEdit()
        {
            return false;
        }

        public override bool SupportDelete()
        {
            return false;
        }

        /// <summary>
        /// First the raw property value is normalised: null or DateTime.MinValue becomes "—",
        /// booleans become localized Yes/No, and int or double values equal to int.MinValue become
        /// empty. Next, some columns, chosen by name, get localized or cleaned text. Finally the
        /// first displayed column is padded so that its text clears the status icon.
        /// </summary>
        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);
            IInShopItem item;
            // The row's record is kept because the statedesc case below reads another property
            // from it.
            item = this.GetItemFromCollection(e.RowIndex);

            object data = item.GetValue(this.DataGrid.GridDefinition.Columns[e.ColumnIndex].PropertyFullName);
            if (data == null)
                e.Value = "—";
            else
                if (data is DateTime)
                {
                    DateTime d = (DateTime)data;
                    if (d == DateTime.MinValue)
                        e.Value = "—";
                    else
                        e.Value = d;
                }
                else
                    if (data is Boolean)
                    {
                        Boolean b = (Boolean)data;
                        if (b) e.Value = base.Infrastructure.LanguageManager.GetString("Yes");
                        else e.Value = base.Infrastructure.LanguageManager.GetString("No");
                    }
                    else
                        if (data is double)
                        {
                            // defaulní hodnota vlastnosti u které se nenastavilo nic
                            double d = (double)data;
                            // A double is compared with int.MinValue, -2147483648, which is
                            // treated as an unset value and shown empty.
                            if (d == int.MinValue)
                                e.Value = "";
                            else
                                e.Value = data;
                        }
                        else
                            if (data is int)
                            {
                                int i = (int)data;
                                if (i == int.MinValue)
                                    e.Value = "";
                                else
                                    e.Value = data;
                            }
                            else
                                e.Value = data;

            string stringValue;
            string localizedString;
            // Lower-casing makes the column-name match ignore case.
            switch (DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.ToLower())
            {
                case "state":
                    {
                        stringValue = e.Value.ToString();
                        // Looks up "TransferState." plus the raw value; if no translation exists,
                        // the raw value itself is shown.
                        localizedString = getText("TransferState." + stringValue, stringValue); ;
                        e.Value = localizedString;
                        break;
                    }
                case "statedesc":
                    {
                        // Reads the record's State property, not this column's own value, and uses
                        // it in a TransferStateDesc key.
                        stringValue = item.GetValue("State").ToString();
                        localizedString = getText("TransferStateDesc." + stringValue, stringValue); ;
                        e.Value = localizedString;
                        break;
                    }
                case "transfertype":
                    if (e.Value != null)
                    {
                        stringValue = e.Value.ToString();
                        localizedString = getText("TransferType." + stringValue, stringValue); ;
                        e.Value = localizedString;
                    }
                    break;
                case "reason":
                    if (e.Value != null)
                    {
                        stringValue = e.Value.ToString();
                        // A short that matches an EnumEetTransferReason member is replaced by that
                        // member's name, so the key becomes TransferReason.<name>. Values not in
                        // the enum keep their digits.
                        if (e.Value is System.Int16)
                        {
                            if (Enum.IsDefined(typeof(EnumEetTransferReason), (int)(short)e.Value))
                            {
                                stringValue = ((EnumEetTransferReason)(int)(short)e.Value).ToString();
                            }
                        }
                        localizedString = getText("TransferReason." + stringValue, stringValue); ;
                        e.Value = localizedString;
                    }
                    break;
                case "remark":
                    if (e.Value != null)
                    {
                        stringValue = e.Value.ToString();
                        // Drops one leading comma and then trims, so ", note " becomes "note".
                        if (stringValue.StartsWith(",")) stringValue = stringValue.Substring(1);
                        stringValue = stringValue.Trim();
                        e.Value = stringValue;
                    }
                    break;
            }

            // Seven spaces of padding leave room for the icon that PaintCellBitmap draws at x = 2
            // in this column.
            if (DataGrid.GridDefinition.Columns[e.ColumnIndex].DisplayIndex == 0)
                e.Value = "       " + e.Value;
        }

        public override void GridSelectionChanged()
        {
            base.GridSelectionChanged();

            // Only subclasses that create a detail control get this behaviour. The first selected
            // row is shown, and an empty selection passes null to clear the pane.
            if (this._detailControl != null)
            {
                if (this.DataGrid.SelectedRows.Count > 0)
                {
                    _detailControl.Show((EetTransferRecord)this.GetItemFromCollection(this.DataGrid.SelectedRows[0].Index));
                }
                else
                    _detailControl.Show(null);
            }
        }

        public override void PrepareGUI()
        {
            base.PrepareGUI();

            // ikonky
            if (imageList == null)
                imageList = new ImageList();
            else
                imageList.Images.Clear();

            // The order of these adds sets the indices that getStatusImageIndex returns (blue 0
            // through dark red 14), so reordering them changes which icon each state shows.
            imageList.Images.Add(Resources.status_blue);
            imageList.Images.Add(Resources.status_dark_blue);
            imageList.Images.Add(Resources.status_gray);
            imageList.Images.Add(Resources.status_green);
            imageList.Images.Add(Resources.status_orange);
            imageList.Images.Add(Resources.status_pink);
            imageList.Images.Add(Resources.status_red);
            imageList.Images.Add(Resources.status_violet);
            imageList.Images.Add(Resources.status_yellow);
            imageList.Images.Add(Resources.status_light_green);
            imageList.Images.Add(Resources.status_green_hand);
            imageList.Images.Add(Resources.status_green_warning);
            imageList.Images.Add(Resources.status_green_red1);
            imageList.Images.Add(Resources.status_green_red3);
            imageList.Images.Add(Resources.status_dark_red);

            if (this.RecordMenu != null)
                this.RecordMenu.Visible = false;
        }

        #region Context menu

        private void printMenuItem_Click(object sender, EventArgs e)
        {
        }

        protected override void UpdateContextMenu()
        {
        }

        #endregion

        /// <summary>
        /// Indices point into the images added in PrepareGUI, so INSERTED gets yellow (8), WAITING
        /// blue (0), RESULT_MISMATCH dark blue (1), CANCELLED gray (2) and UNKNOWN dark red (14).
        /// </summary>
        private int getStatusImageIndex(EetTransferRecordState state, bool isPostponed)
        {
            // CALL_FAILED and CALL_TIMEOUT share red (6); CREATION_FAILED, REQUEST_DENIED and any
            // unlisted state share violet (7). A sent record that was postponed shows light green instead
            // of green.
            return state == EetTransferRecordState.INSERTED ? 8 :
                   state == EetTransferRecordState.UNKNOWN ? 14 :
                   state == EetTransferRecordState.SUCCESS ? (isPostponed ? 9 : 3) :
                   state == EetTransferRecordState.WAITING ? 0 :
                   state == EetTransferRecordState.CREATION_FAILED ? 7 :
                   state == EetTransferRecordState.CALL_TIMEOUT ? 6 :
                   state == EetTransferRecordState.CALL_FAILED ? 6 :
                   state == EetTransferRecordState.RESULT_MISMATCH ? 1 :
                   state == EetTransferRecordState.REQUEST_DENIED ? 7 :
                   state == EetTransferRecordState.CANCELLED ? 2 :
                   7;
        }
        
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            base.PaintCellBitmap(sender, e);

            var colName = DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name;
            int iIndex = DataGrid.GridDefinition.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].DisplayIndex;
            // The icon is drawn when the column is displayed first or is the first column by
            // index. Rows with no record are skipped.
            if ((iIndex == 0) || (e.GridViewCellPaintingEventArgs.ColumnIndex == 0))
            {
                var item = (EetTransferRecord)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex);
                if (item == null)
                    return;

                e.ImageList = imageList;
                // The icon is placed at offset (2, 3) inside the cell and chosen from the record's
                // state and postponed flag.
                e.ImageIndex = getStatusImageIndex(item.State, item.IsPostponed);
                e.ImageXPos = 2;
                e.ImageYPos = 3;
            }
        }


        #region IPrint Members

        public bool SupportPrinting
        {
            get { return true; }
        }

        public System.Collections.Generic.List<PrinterTemplate> GetPrintTemplates()
        {
            System.Collections.Generic.List<PrinterTemplate> templates = new System.Collections.Generic.List<PrinterTemplate>();
            // Each template has a fixed name and captions taken from the language manager by
            // numeric string IDs; all three share the last two texts.
            templates.Add(new PrinterTemplate("EetTransfersForCustomer", InstanceInfo.Infrastructure.LanguageManager.GetString(4747), null, InstanceInfo.Infrastructure.LanguageManager.GetString(4746), InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));
            templates.Add(new PrinterTemplate("EetTransfersSimple", InstanceInfo.Infrastructure.LanguageManager.GetString(4744), null, InstanceInfo.Infrastructure.LanguageManager.GetString(4746), InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));
            templates.Add(new PrinterTemplate("EetTransfersDetail", InstanceInfo.Infrastructure.LanguageManager.GetString(4745), null, InstanceInfo.Infrastructure.LanguageManager.GetString(4746), InstanceInfo.Infrastructure.LanguageManager.GetString(1780)));
            return templates;
        }

        public Type PrintCollectionType
        {
            // Printing works over the same record collection type that the grid loads.
            get { return typeof(EetTransferRecordCollection); }
        }


        public UserControl GetPrintSettingsControl(PrinterTemplate selectedTemplate)
        {
            // Returning null means the templates have no extra settings panel.
            return null;
        }

        #endregion
        
    }
}
