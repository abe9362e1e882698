using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// The list of the orders, newest first, with the date bar (the orders created in its days), the
    /// state filter (all, the unfinished ones, or one state, the own states included) and the fast
    /// filters (the order's number, its customer). Another module opens it with temporary filters
    /// (MethodInvoker.DoAction): a day or a period, the unfinished states, a search by number or by
    /// customer; the list's own filters come back when they end. Each order's state shows in the
    /// colour the settings gave it; an order opens in OrdersCodebookEdit.
    /// </summary>
    public class OrdersCodebook : BaseCodebook
    {
        /// <summary>The states of an order not executed yet (neither executed, delivered or returned, nor cancelled or unexecutable).</summary>
        private static readonly EnumOrderState[] UnfinishedStates = { EnumOrderState.ISSUED, EnumOrderState.ACCEPTED,
            EnumOrderState.PROCESSING, EnumOrderState.PARTIALLY_EXECUTED, EnumOrderState.WAITFORCUSTOMERREACT };

        /// <summary>A choice of the state filter: its text and states (null: all).</summary>
        private class StateItem
        {
            public string Text;
            public short[] States;

            public override string ToString()
            {
                return Text;
            }
        }

        private readonly ToolStripComboBox cbOrderStates = new ToolStripComboBox();
        private OrderStateMappings _stateMappings;
        private bool _showingStates;
        private bool _tempBackedUp;
        private Period _backupPeriod;
        private int _backupStateIndex;

        public OrdersCodebook()
        {
            GridID = 700100;
            FilterToolbarControl.DateToolbarVisible = true;
            cbOrderStates.Name = "cbOrderStates";
            cbOrderStates.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOrderStates.Width = 180;
            cbOrderStates.SelectedIndexChanged += delegate
            {
                if (_showingStates)
                    return;
                DoPrepareData(true);
                DoGridSelectionChanged();
            };
            FilterToolbarControl.ToolBar.Items.Add(cbOrderStates);
        }

        public override void PrepareGUI()
        {
            base.PrepareGUI();
            HeaderText = getText("Header", "Objednávky");
            LoadOrderStates();
        }

        public override void PrepareData()
        {
            base.PrepareData();
            if (IsDataLock())
                return;
            OrderCollection orders = new OrderCollection(Infrastructure.BusinessCore, "Orders");
            Ordering ordering = new Ordering(Infrastructure.BusinessCore.Config.GetConstraint(DateConstraintName));
            ordering.IsDesc = true;
            orders.DynamicSql.Ordering.Add(ordering);
            DataCollection = new SortedCollection(orders);
        }

        /// <summary>The state filter: the orders of its states.</summary>
        protected override bool ApplyOtherFilters()
        {
            StateItem item = cbOrderStates.SelectedItem as StateItem;
            if (item == null || item.States == null)
                return false;
            bool[] states = new bool[item.States.Max() + 1];
            foreach (short state in item.States)
                states[state] = true;
            ((OrderCollection)DataCollection.BasicCollection).OrderStates = states;
            return true;
        }

        /// <summary>
        /// Offers the states in the state filter again (the own states as the settings have them
        /// now); the chosen choice stays when it is still offered.
        /// </summary>
        public void LoadOrderStates()
        {
            _stateMappings = new OrderStateMappings(Infrastructure.BusinessCore);
            _stateMappings.Load(true);
            string selected = cbOrderStates.SelectedItem == null ? null : cbOrderStates.SelectedItem.ToString();
            List<short> unfinished = new List<short>();
            List<StateItem> items = new List<StateItem>();
            foreach (EnumOrderState state in Enum.GetValues(typeof(EnumOrderState)))
            {
                items.Add(new StateItem { Text = stateName((short)state), States = new[] { (short)state } });
                if (Array.IndexOf(UnfinishedStates, state) >= 0)
                    unfinished.Add((short)state);
            }
            foreach (OrderStateMapping mapping in _stateMappings)
            {
                items.Add(new StateItem { Text = stateName(mapping.State), States = new[] { mapping.State } });
                if (Array.IndexOf(UnfinishedStates, (EnumOrderState)mapping.InnerState) >= 0)
                    unfinished.Add(mapping.State);
            }
            items.Insert(0, new StateItem { Text = getText("AllUnfinishedStates", "Nevyřízené"), States = unfinished.ToArray() });
            items.Insert(0, new StateItem { Text = getText("AllStates", "Všechny stavy") });
            _showingStates = true;
            try
            {
                cbOrderStates.Items.Clear();
                cbOrderStates.Items.AddRange(items.ToArray());
                cbOrderStates.SelectedIndex = Math.Max(0, items.FindIndex(i => i.Text == selected));
            }
            finally
            {
                _showingStates = false;
            }
            if (DataGrid != null)
                DataGrid.Invalidate();
        }

        /// <summary>The state's name: the own name the settings gave it, else the business layer's.</summary>
        private string stateName(short state)
        {
            string name = _stateMappings.GetStateName(state);
            if (string.IsNullOrEmpty(name))
                name = Infrastructure.BusinessCore.getOrderStateName(state);
            return string.IsNullOrEmpty(name) ? ((EnumOrderState)state).ToString() : name;
        }

        private void selectState(int index)
        {
            _showingStates = true;
            try
            {
                cbOrderStates.SelectedIndex = Math.Min(index, cbOrderStates.Items.Count - 1);
            }
            finally
            {
                _showingStates = false;
            }
        }

        #region temporary filters

        /// <summary>
        /// Besides the base's filters the date bar ("date") and the state filter ("orderstates")
        /// are turned off unless named in except; they are kept to come back when the temporary
        /// filters end.
        /// </summary>
        protected override void DoDeactivateMainFilters(string[] except, bool backupMainFilters)
        {
            if (backupMainFilters && !_tempBackedUp)
            {
                _backupPeriod = FilterToolbarControl.SelectedPeriod;
                _backupStateIndex = cbOrderStates.SelectedIndex;
                _tempBackedUp = true;
            }
            base.DoDeactivateMainFilters(except, backupMainFilters);
            if (!isInArray(except, "date"))
                FilterToolbarControl.SelectedPeriod = null;
            if (!isInArray(except, "orderstates"))
                selectState(0);
            DataRequested();
        }

        protected override void DoDeactivateTempFilters(bool restore)
        {
            if (_tempBackedUp && restore)
            {
                FilterToolbarControl.SelectedPeriod = _backupPeriod;
                selectState(_backupStateIndex);
            }
            _tempBackedUp = false;
            base.DoDeactivateTempFilters(restore);
        }

        /// <summary>
        /// The date bar shows the period: "today", "yesterday", "last7days" (from a week ago),
        /// "last3months" (from three months ago); another name shows all days.
        /// </summary>
        public void SetTempDateFilter(string period)
        {
            DateTime today = DateTime.Today;
            switch (period.ToLower())
            {
                case "today":
                    FilterToolbarControl.SelectedPeriod = new Period(today, today);
                    break;
                case "yesterday":
                    FilterToolbarControl.SelectedPeriod = new Period(today.AddDays(-1), today.AddDays(-1));
                    break;
                case "last7days":
                    FilterToolbarControl.SelectedPeriod = new Period(today.AddDays(-7), today);
                    break;
                case "last3months":
                    FilterToolbarControl.SelectedPeriod = new Period(today.AddMonths(-3), today);
                    break;
                default:
                    FilterToolbarControl.SelectedPeriod = null;
                    break;
            }
            DataRequested();
            TempFilterChanged();
        }

        /// <summary>
        /// The state filter shows "allunfinished" (the unfinished states), else all states.
        /// </summary>
        public void SetTempStateFilter(string states)
        {
            selectState(states.ToLower() == "allunfinished" ? 1 : 0);
            DataRequested();
            TempFilterChanged();
        }

        /// <summary>
        /// Searches all days with the fast filter of the constraint ("DocumentNumber" the number,
        /// "OrderCustomer" the customer) for the text.
        /// </summary>
        public void SetTempSearch(string constraintName, string text)
        {
            FilterToolbarControl.SelectedPeriod = null;
            FilterToolbarControl.ActiveFastFilter = FilterToolbarControl.FastFilters == null ? null
                : FilterToolbarControl.FastFilters.Find(f => f.Filter != null && f.Filter.ContainsConstraint(constraintName));
            FilterToolbarControl.FastFilterValue = text;
            DataRequested();
            TempFilterChanged();
        }

        #endregion

        internal void ShowExchangeRunning()
        {
            ShowStatus(getText("ExchangeRunning", "Probíhá výměna objednávek s obchodem"));
        }

        public override bool SupportAdd()
        {
            return false;
        }

        public override bool SupportDelete()
        {
            return false;
        }

        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            MasterEditForm opened = GetOpenedMasterForm(DataCollection[index].PrimaryKey);
            if (opened != null)
            {
                opened.Activate();
                return null;
            }
            MasterEditForm form = new MasterEditForm(GetType().Name, Infrastructure, Invoker, editorMode);
            form.Codebook = this;
            form.DataCollection = DataCollection;
            form.Index = index;
            form.ClientUserControl = new OrdersCodebookEdit();
            return form;
        }

        /// <summary>
        /// The state column shows the state's name, the customer column the names and firm of the
        /// invoice address, else of the ordering account's contact address.
        /// </summary>
        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            base.CellValueNeeded(sender, e);
            Order order = (Order)GetItemFromCollection(e.RowIndex);
            if (DataGrid.Columns[e.ColumnIndex].Name == "state")
                e.Value = stateName(order.OrderState);
            else if (DataGrid.Columns[e.ColumnIndex].Name == "customer")
            {
                Address address = order.InvoiceAddress ?? (order.OrderingAccount == null || order.OrderingAccount.Subject == null ? null : order.OrderingAccount.Subject.ContactAddress);
                e.Value = address == null ? null : string.Join(", ", new[] { (address.FirstName + " " + address.Surname).Trim(), address.FirmName }.Where(s => !string.IsNullOrEmpty(s)));
            }
        }

        /// <summary>The state column in the state's colour.</summary>
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            base.PaintCellBitmap(sender, e);
            DataGridViewCellPaintingEventArgs cell = e.GridViewCellPaintingEventArgs;
            if (DataGrid.Columns[cell.ColumnIndex].Name != "state" || DataCollection == null || cell.RowIndex >= DataCollection.Count)
                return;
            Color? color = stateColor(((Order)GetItemFromCollection(cell.RowIndex)).OrderState);
            if (color.HasValue)
                cell.CellStyle.BackColor = color.Value;
        }

        /// <summary>
        /// The colour the settings gave the state (019 keeps it as "OrderStateColors",
        /// "ColorName_{state}"); null: none.
        /// </summary>
        private Color? stateColor(short state)
        {
            string name = Infrastructure.FormPlacementManager.loadProperty(null, "OrderStateColors", "ColorName_" + state) as string;
            return string.IsNullOrEmpty(name) ? (Color?)null : ColorTranslator.FromHtml(name);
        }
    }
}
