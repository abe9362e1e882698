/*
 * Event handlers and display helpers for an edit control that binds one delivery method
 * (ActualItemObject) to its widgets: allowed payment methods, packing and postage interval grids,
 * lump prices, language texts, customer types, merchant attributes, delivery type and currencies.
 * Most handlers follow one pattern: write the widget value into ActualItemObject, set dataChanged,
 * and call masterEditForm.DataChanged() only when IsEventsLocked() is false. The interval grids
 * hold no data of their own; their CellValueNeeded handlers read row i straight from the matching
 * interval list, so any change to a list is followed by a recalculation, a reshow or an
 * Invalidate. Almost every handler catches its exceptions and passes them to ProtocolSender
 * together with infrastructure instead of letting them reach the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules;
namespace Quaretix.InShop.Designer.Codebooks {
    /// <summary>
    /// Summary description for DeliveryMethodsCodebookEdit.
    /// </summary>
    public partial class DeliveryMethodsCodebookEdit : System.Windows.Forms.UserControl, Quaretix.InShop.Designer.Modules.IMasterEditControl {


        /// <summary>
        /// Rebuilds the payment method list from every payment the business core returns
        /// (GetPayments(false)), checking each one the delivery method already contains and
        /// highlighting, by its list index, each one whose usage is disabled.
        /// </summary>
        private void ShowDeliveryCombos()
        {
            // Highlights are stored as item indexes, so they are cleared before the items are
            // rebuilt; otherwise old indexes would mark whatever items take their places.
            cbDeliveryCombos.HighlightedItems.Clear();
            cbDeliveryCombos.BeginUpdate();
            try
            {
                cbDeliveryCombos.Items.Clear();
                PaymentMethodCollection paymentMethodCol = infrastructure.BusinessCore.GetPayments(false);
                foreach (PaymentMethod item in paymentMethodCol)
                {
                    int index = cbDeliveryCombos.Items.Add(item, ContainsPaymentMethod(item));
                    if (!item.UsageEnabled)
                        cbDeliveryCombos.HighlightedItems.Add(index);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                // Runs in finally so the list resumes drawing even when loading the payments
                // throws.
                cbDeliveryCombos.EndUpdate();
            }
        }

        /// <summary>
        /// Chooses the display text in order of preference: Name, then TextID when Name is empty,
        /// then UniqueID when both are empty. For example, an item with no Name and TextID "A" is
        /// shown as "A".
        /// </summary>
        private void cbDeliveryCombos_Format(object sender, ListControlConvertEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty((e.ListItem as PaymentMethod).Name))
                    if (string.IsNullOrEmpty((e.ListItem as PaymentMethod).TextID))
                        e.Value = (e.ListItem as PaymentMethod).UniqueID;
                    else
                        e.Value = (e.ListItem as PaymentMethod).TextID;
                else
                    e.Value = (e.ListItem as PaymentMethod).Name;
            }
            catch
            {
                e.Value = (e.ListItem as PaymentMethod).ISObject.TextID;
            }
        }

        /// <summary>
        /// Uses NewValue, the state the item is changing to, to decide whether the payment method
        /// is added to or removed from the delivery method.
        /// </summary>
        private void cbDeliveryCombos_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (e.NewValue == CheckState.Checked)
                {
                    ActualItemObject.AddPaymentMethod(cbDeliveryCombos.Items[e.Index] as PaymentMethod);
                }
                else
                {
                    ActualItemObject.RemovePaymentMethod(cbDeliveryCombos.Items[e.Index] as PaymentMethod);
                }
                dataChanged = true;
                // dataChanged is set either way; only the notification to the master form is held
                // back while events are locked.
                if (!IsEventsLocked())
                    masterEditForm.DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// The three customer-type checkboxes follow the enable checkbox at all times, including
        /// while events are locked, so the widgets stay consistent during loading.
        /// </summary>
        private void cbDisable_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                chbDealer.Enabled = cbEnableUse.Checked;
                chbEndCustomer.Enabled = cbEnableUse.Checked;
                chbFirm.Enabled = cbEnableUse.Checked;

                // The model is only written while events are unlocked, so setting the checkbox
                // while the item is being shown does not mark it as changed.
                if (!IsEventsLocked())
                {
                    ActualItemObject.UsageEnabled = cbEnableUse.Checked;
                    dataChanged = true;
                    masterEditForm.DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Trims the description box and stores the text in the language attributes of the language
        /// tab that is currently selected; when no attributes exist for that language the text
        /// stays only in the box.
        /// </summary>
        private void tbDescription_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (actualItem == null)
                    return;
                tbDescription.Text = tbDescription.Text.Trim();
                LanguageAttrs langAttrs = tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID()) as LanguageAttrs;
                if (langAttrs != null)
                    langAttrs.Description = tbDescription.Text;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }

        /// <summary>
        /// The stored PostageIntervalsBy value is used directly as the combo index, so the item
        /// order in the combo must match that numbering.
        /// </summary>
        private void ShowPostageIntervalsBy()
        {
            try
            {
                cbPostageIntervalsType.SelectedIndex = ActualItemObject.PostageIntervalsBy;

                ShowPostageIntervals();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }


        /// <summary>
        /// Same index mapping as for postage, here between PackingIntervalsBy and the packing
        /// combo, followed by a reshow of the packing grid.
        /// </summary>
        private void ShowPackingIntervalsBy()
        {
            try
            {
                cbPackageIntervalsBy.SelectedIndex = ActualItemObject.PackingIntervalsBy;

                ShowPackingIntervals();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Opens the VAT rate codebook for a single pick; anything other than exactly one selected
        /// object leaves the current rate unchanged. The chosen description is written to both VAT
        /// text boxes.
        /// </summary>
        private void SelectPackageVATRatesButtonClick(object sender, EventArgs e)
        {
            try
            {
                List<BaseBusinessObject> selectedObject = CodebookHelper.ShowCodebookForSelection(
                    false, new VATRatesCodebook(), infrastructure, null);
                if (selectedObject.Count == 1)
                {
                    ActualItemObject.PackingVATRate = (VATRate)selectedObject[0];
                    tbVATRate.Text = tbVATRate2.Text = ActualItemObject.PackingVATRate.Description;
                    dataChanged = true;
                    if (!IsEventsLocked())
                        masterEditForm.DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }


        /// <summary>
        /// Marks the cell being edited with the info colours; CellEndEdit puts back the normal
        /// control colours.
        /// </summary>
        private void dgPackingIntervals_CellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = false;
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.InfoText;
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.Info;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgPackingIntervals_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            try
            {
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.Window;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Accepts an empty entry or text that parses as a double after RemoveAlphabetFromString;
        /// anything else sets ParsingApplied to false and the model is not touched.
        /// </summary>
        private void dgPackingIntervals_CellParsing(object sender, System.Windows.Forms.DataGridViewCellParsingEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    double value = 0.0;
                    // Empty input has its own meaning: on the price columns it clears the price,
                    // on the maximum column it changes nothing.
                    bool isEmpty = (e.Value.ToString().Trim() == string.Empty);
                    if (isEmpty || double.TryParse(RemoveAlphabetFromString(e.Value.ToString()), out value))
                    {
                        // The grid is virtual, so the row index is the index of the interval in
                        // PackingIntervals.
                        PackingInterval inter = ActualItemObject.PackingIntervals[e.RowIndex];
                        switch (e.ColumnIndex)
                        {
                            // Column 1 is the interval maximum. With more than one interval the
                            // list is recalculated after a new maximum, because neighbouring
                            // bounds depend on it.
                            case 1: if (!isEmpty)
                                {
                                    inter.Maximum = value;
                                    if (ActualItemObject.PackingIntervals.Count > 1)
                                        CalculatePackingIntervals();
                                } break;
                            // An empty price is stored as Int32.MinValue, the value the display
                            // code shows greyed and the edit code shows as an empty string.
                            case 2: if (isEmpty) value = Int32.MinValue; inter.LumpPrice = value; break;
                            case 3: if (isEmpty) value = Int32.MinValue; inter.LumpPriceWithVAT = value; break;
                            default: break;
                        }
                        e.ParsingApplied = true;
                        dataChanged = true;
                        if (!IsEventsLocked())
                            masterEditForm.DataChanged();
                    }
                    else
                        e.ParsingApplied = false;
                    // Repaints the grid so recalculated bounds in other rows are shown as well.
                    dgPackingIntervals.Invalidate();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Supplies each cell of the virtual packing grid: column 0 (the default case) is the
        /// minimum weight, 1 the maximum, 2 and 3 the lump price without and with VAT, and 4 an
        /// image that shows whether any single price is set.
        /// </summary>
        private void dgPackingIntervals_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            try
            {
                PackingInterval pack = ActualItemObject.PackingIntervals[e.RowIndex];
                bool inEdit = dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode;
                switch (e.ColumnIndex)
                {
                    default:
                        e.Value = FormatPackingWeight(pack.Minimum);
                        break;
                    case 1:
                        // While a cell is being edited it gets the raw number, with no unit or
                        // currency, so the text the user edits can be parsed back by CellParsing.
                        if (!inEdit)
                        {
                            // A maximum of Double.MaxValue means the interval has no upper bound;
                            // it is shown as a localized text in menu colours instead of a number.
                            if (pack.Maximum == Double.MaxValue)
                            {
                                e.Value = infrastructure.LanguageManager.GetString(623);
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.MenuText;
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.MenuBar;
                            }
                            else
                            {
                                e.Value = FormatPackingWeight(pack.Maximum);
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.Window;
                            }
                        }
                        else
                            e.Value = pack.Maximum.ToString();
                        break;
                    case 2:
                        if (!inEdit)
                        {
                            e.Value = FormatPrice(pack.LumpPrice, PackingCurrencySymbol);
                            // Int32.MinValue marks an unset price; the formatted value is shown in
                            // grey text so it stands apart from real prices.
                            if (pack.LumpPrice == Int32.MinValue)
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.GrayText;
                            else
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                        else
                        {
                            // In edit mode an unset price becomes an empty string, which
                            // CellParsing turns back into Int32.MinValue.
                            e.Value = pack.LumpPrice == Int32.MinValue ? String.Empty : pack.LumpPrice.ToString();
                        }
                        break;
                    case 3:
                        if (!inEdit)
                        {
                            e.Value = FormatPrice(pack.LumpPriceWithVAT, PackingCurrencySymbol);
                            if (pack.LumpPriceWithVAT == Int32.MinValue)
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.GrayText;
                            else
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                        else
                        {
                            e.Value = pack.LumpPriceWithVAT == Int32.MinValue ? String.Empty : pack.LumpPriceWithVAT.ToString();
                        }
                        break;
                    case 4:
                        // Image 0 is shown when at least one of the four single package or unit
                        // prices differs from Int32.MinValue, image 1 when all four are unset.
                        if (pack.SinglePackagePrice != Int32.MinValue ||
                            pack.SinglePackagePriceWithVAT != Int32.MinValue ||
                            pack.SingleUnitPrice != Int32.MinValue ||
                            pack.SingleUnitPriceWithVAT != Int32.MinValue)
                            e.Value = ilImages.Images[0];
                        else
                            e.Value = ilImages.Images[1];
                        break;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// The last interval cannot be removed, so the remove button is enabled only when the first
        /// selected cell lies in a row before the last one. For example, with three intervals only
        /// rows 0 and 1 enable it.
        /// </summary>
        private void dgPackingIntervals_SelectionChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (actualItem == null)
                    return;
                if (dgPackingIntervals.SelectedCells.Count > 0)
                {
                    int index = dgPackingIntervals.SelectedCells[0].RowIndex;
                    btnRemovePackingInterval.Enabled = (index < ActualItemObject.PackingIntervals.Count - 1);
                }
                else
                {
                    btnRemovePackingInterval.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Turns packing pricing into a single lump price: when more than one interval exists the
        /// list is cleared, then either a new interval from 0 to Double.MaxValue is created (none
        /// left) or the only existing one is reused.
        /// </summary>
        private void ceLumpPrice_Leave(object sender, EventArgs e)
        {
            try
            {
                if (actualItem == null)
                    return;
                PackingInterval inter = null;

                if (ActualItemObject.PackingIntervals.Count > 1)
                    ActualItemObject.PackingIntervals.ClearItems();

                if (ActualItemObject.PackingIntervals.Count == 0)
                    inter = ActualItemObject.AddNewPackingInterval(0, Double.MaxValue);
                else if (ActualItemObject.PackingIntervals.Count == 1)
                    inter = ActualItemObject.PackingIntervals[0];

                // The lump prices are written both to the single interval and to the delivery
                // method itself, and both are flagged to always use the lump price.
                inter.AlwaysUseLumpPrice = true;
                inter.LumpPrice = ceLumpPrice.Value;
                inter.LumpPriceWithVAT = ceLumpPriceWithVAT.Value;
                ActualItemObject.PackingLumpPrice = ceLumpPrice.Value;
                ActualItemObject.PackingLumpPriceWithVAT = ceLumpPriceWithVAT.Value;
                ActualItemObject.AlwaysUsePackingLumpPrice = true;
                dataChanged = true;
                if (!IsEventsLocked())
                    masterEditForm.DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Saves the chosen interval basis as a short and rebuilds the packing grid for it.
        /// </summary>
        private void cbPackageIntervalsBy_SelectedIndexChanged(object sender,
            System.EventArgs e)
        {
            try
            {
                ActualItemObject.PackingIntervalsBy = (short)cbPackageIntervalsBy.SelectedIndex;

                ShowPackingIntervals();

                dataChanged = true;
                if (!IsEventsLocked())
                    masterEditForm.DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Index 0 selects lump pricing and shows only the lump tab; any other index shows the
        /// interval tab. Pages are removed first and added only when absent, so neither page
        /// appears twice.
        /// </summary>
        private void cbPackingPriceType_SelectedIndexChanged(object sender,
            System.EventArgs e)
        {
            try
            {
                if (cbPackingPriceType.SelectedIndex == 0)
                {
                    tcPacking.TabPages.Remove(tpPackingInterval);
                    if (tcPacking.TabPages.IndexOf(tpPackingLump) == -1)
                        tcPacking.TabPages.Add(tpPackingLump);

                    ActualItemObject.AlwaysUsePackingLumpPrice = true;
                }
                else
                {
                    tcPacking.TabPages.Remove(tpPackingLump);
                    // The interval settings are loaded before the interval tab is added back, so
                    // the tab shows current values once visible.
                    ShowPackingIntervalsBy();

                    if (tcPacking.TabPages.IndexOf(tpPackingInterval) == -1)
                        tcPacking.TabPages.Add(tpPackingInterval);
                    ActualItemObject.AlwaysUsePackingLumpPrice = false;
                }

                // Selects the first page so that, after pages have been removed and added, the
                // visible page is the one just put in place.
                tcPacking.SelectedIndex = 0;
                dataChanged = true;
                if (!IsEventsLocked())
                    masterEditForm.DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Inserts a new interval just before the last one. Its minimum is the maximum of the
        /// second-to-last interval, or 0 when there is at most one interval, and its maximum is one
        /// more.
        /// </summary>
        private void btnAddPackingInterval_Click(object sender, EventArgs e)
        {
            try
            {
                double value = 0;
                // Example: with intervals 0–5 and 5–unbounded the count is 2, so value is the
                // maximum of index 0, which is 5; the new interval 5–6 goes in at index 1, ahead
                // of the unbounded one.
                if (ActualItemObject.PackingIntervals.Count > 1)
                    value = ActualItemObject.PackingIntervals[ActualItemObject.PackingIntervals.Count - 2].Maximum;

                PackingInterval inter = ActualItemObject.CreateNewPackingInterval();
                inter.Minimum = value;
                inter.Maximum = value + 1;
                // Both lump prices start unset (Int32.MinValue), so the new row shows greyed
                // prices until the user enters them.
                inter.LumpPrice = Int32.MinValue;
                inter.LumpPriceWithVAT = Int32.MinValue;

                ActualItemObject.PackingIntervals.Insert(inter, ActualItemObject.PackingIntervals.Count - 1);
                // Recalculates the bounds after the insert so the list stays continuous, then
                // reshows the grid.
                CalculatePackingIntervals();
                ShowPackingIntervals();
                dataChanged = true;
                if (!IsEventsLocked())
                    masterEditForm.DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Uses the row of the first selected cell; the last row is protected by the same rule as
        /// the remove button's enabled state.
        /// </summary>
        private void btnRemovePackingInterval_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgPackingIntervals.SelectedCells.Count > 0)
                {
                    int index = dgPackingIntervals.SelectedCells[0].RowIndex;
                    if (index < ActualItemObject.PackingIntervals.Count - 1)
                    {
                        ActualItemObject.PackingIntervals.RemoveAt(index);
                        CalculatePackingIntervals();
                        ShowPackingIntervals();
                        dgPackingIntervals.Invalidate();
                    }
                    // The change flag is raised even when the selected row was the last one and
                    // nothing was removed.
                    dataChanged = true;
                    if (!IsEventsLocked())
                        masterEditForm.DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Edits the four single package and unit prices of the interval in the row of the first
        /// selected cell through a modal dialog; nothing is written back unless the dialog closes
        /// with OK.
        /// </summary>
        private void btnSetPackingPrice_Click(object sender, EventArgs e)
        {
            try
            {
                using (SinglePackingPriceForm form = new SinglePackingPriceForm())
                {
                    PackingInterval interval = ActualItemObject.PackingIntervals[dgPackingIntervals.SelectedCells[0].RowIndex];

                    form.Infrastructure = infrastructure;
                    form.SinglePackingPrice.Value = interval.SinglePackagePrice;
                    // UpdateValue is called after each Value assignment so each dialog field shows
                    // the value it was just given.
                    form.SinglePackingPrice.UpdateValue();
                    form.SinglePackingPriceVAT.Value = interval.SinglePackagePriceWithVAT;
                    form.SinglePackingPriceVAT.UpdateValue();
                    form.SingleUnitPrice.Value = interval.SingleUnitPrice;
                    form.SingleUnitPrice.UpdateValue();
                    form.SingleUnitPriceVAT.Value = interval.SingleUnitPriceWithVAT;
                    form.SingleUnitPriceVAT.UpdateValue();
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        interval.SinglePackagePrice = form.SinglePackingPrice.Value;
                        interval.SinglePackagePriceWithVAT = form.SinglePackingPriceVAT.Value;
                        interval.SingleUnitPrice = form.SingleUnitPrice.Value;
                        interval.SingleUnitPriceWithVAT = form.SingleUnitPriceVAT.Value;
                        // Repaints so column 4's image reflects whether any single price is now
                        // set.
                        dgPackingIntervals.Invalidate();
                        dataChanged = true;
                        if (!IsEventsLocked())
                            masterEditForm.DataChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Counterpart of the packing grid for postage intervals: same column layout and
        /// Int32.MinValue and Double.MaxValue conventions, with weights formatted by FormatWeight
        /// and prices in the postage currency.
        /// </summary>
        private void dgPostageIntervals_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            try
            {
                PostageInterval post = ActualItemObject.PostageIntervals[e.RowIndex];
                bool inEdit = dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode;
                switch (e.ColumnIndex)
                {
                    default:
                        e.Value = FormatWeight(post.Minimum);
                        break;
                    case 1:
                        if (!inEdit)
                        {
                            if (post.Maximum == Double.MaxValue)
                            {
                                e.Value = infrastructure.LanguageManager.GetString(623);
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.MenuText;
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.MenuBar;
                            }
                            else
                            {
                                e.Value = FormatWeight(post.Maximum);
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.Window;
                            }
                        }
                        else
                            e.Value = post.Maximum.ToString();
                        break;
                    case 2:
                        if (!inEdit)
                        {
                            e.Value = FormatPrice(post.DefaultPrice, PostageCurrencySymbol);
                            if (post.DefaultPrice == Int32.MinValue)
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.GrayText;
                            else
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                        else
                        {
                            e.Value = post.DefaultPrice == Int32.MinValue ? String.Empty : post.DefaultPrice.ToString();
                        }
                        break;
                    case 3:
                        if (!inEdit)
                        {
                            e.Value = FormatPrice(post.DefaultPriceWithVAT, PostageCurrencySymbol);
                            if (post.DefaultPriceWithVAT == Int32.MinValue)
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.GrayText;
                            else
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                        else
                        {
                            e.Value = post.DefaultPriceWithVAT == Int32.MinValue ? String.Empty : post.DefaultPriceWithVAT.ToString();
                        }
                        break;
                    case 4:
                        // Image 0 marks a postage interval that has nested weight intervals, image
                        // 1 one that has none.
                        if (post.WeightIntervals.Count > 0)
                            e.Value = ilImages.Images[0];
                        else
                            e.Value = ilImages.Images[1];
                        break;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Only signals a change; the lump price with VAT is copied into the model in
        /// ceLumpPrice_Leave, not here.
        /// </summary>
        private void ceLumpPriceWithVAT_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Only signals a change; the value is copied into the model when the lump price box loses
        /// focus.
        /// </summary>
        private void ceLumpPrice_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Only signals a change; this handler does not copy the postage lump price into the model.
        /// </summary>
        private void cePostageLumpPrice_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Only signals a change; this handler does not copy the postage lump price with VAT into
        /// the model.
        /// </summary>
        private void cePostageLumpPriceVAT_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Copies the maximum weight into the model on each text change while events are unlocked
        /// and an item is loaded, then notifies both the master form and the control's own
        /// DataChanged.
        /// </summary>
        private void leMaxWeight_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!IsEventsLocked())
                {
                    if (ActualItemObject != null)
                    {
                        ActualItemObject.MaxWeight = leMaxWeight.Value;
                        dataChanged = true;
                        masterEditForm.DataChanged();
                        DataChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Adds attributes for a new language to the delivery method, refreshes the language tabs
        /// from the updated list, selects the new language, reloads the GUI from the model and puts
        /// focus on the name box for entry.
        /// </summary>
        private void AddLangAttrs(Language lang)
        {
            try
            {
                ((DeliveryMethod)actualItem).AddLanguageAttrs(lang);
                tbLangAttrs.RefreshLanguages(((DeliveryMethod)actualItem).LanguageAttrs);
                tbLangAttrs.SelectLanguage(lang.IDLanguage);
                UpdateGUIData();
                leName.Focus();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Copies the default language texts into the selected language; when that language already
        /// has texts the user must confirm, and answering No leaves them unchanged.
        /// </summary>
        private void tbLangAttrs_OnCopyDefaultLangAttrs(object sender, System.EventArgs e)
        {
            try
            {
                if (tbLangAttrs.GetSelectedLanguage() != null)
                {
                    if (ActualItem.ExistLangTexts(tbLangAttrs.GetSelectedLanguage()))
                    {
                        if (StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0),
                            Infrastructure.LanguageManager.GetString(2610), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                            return;
                    }

                    ActualItem.CopyLangTexts(tbLangAttrs.GetSelectedLanguage());
                    UpdateGUIData();
                    DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnEndCustomer_Click(object sender, EventArgs e)
        {

        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Shared by the three customer-type checkboxes; it keeps ActualItemObject.AccountType as a
        /// bit set with one bit per checkbox.
        /// </summary>
        private void chbEndCustomer_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsEventsLocked() && ActualItemObject != null)
                {
                    //kontrola, kterova je pouze jeden checkbox zaskrtnuty, tak nesmi dojit k odskrknuti
                    if (chbEndCustomer.Checked == false & chbDealer.Checked == false & chbFirm.Checked == false)
                    {
                        // Unchecking the last checked box is rejected with a message and the
                        // sender is checked again before anything is written.
                        StandardHTMLDialog.Show(this.ParentForm.Text,
                            infrastructure.LanguageManager.GetString(3131),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Stop);
                        (sender as CheckBox).Checked = true;
                        return;
                    }

                    // This handler is shared by the three customer-type checkboxes, and the sender
                    // chooses which EnumAccountType bit to change.
                    short value = 0;
                    if (sender == chbEndCustomer)
                        value = (short)EnumAccountType.ENDCUSTOMER;
                    else if (sender == chbFirm)
                        value = (short)EnumAccountType.COMPANY;
                    else if (sender == chbDealer)
                        value = (short)EnumAccountType.DEALER;

                    // Sets the bit only when the box is checked and the bit is not yet present.
                    if ((sender as CheckBox).Checked &&
                        (ActualItemObject.AccountType & value) != value)
                    {
                        ActualItemObject.AccountType = (short)(ActualItemObject.AccountType | value);
                    }

                    // Subtraction clears the bit only because it runs just when the bit is
                    // present; for example, with the ENDCUSTOMER and DEALER bits set, unchecking
                    // the dealer box subtracts exactly the DEALER bit.
                    if (!(sender as CheckBox).Checked &&
                        (ActualItemObject.AccountType & value) == value)
                    {
                        ActualItemObject.AccountType -= value;
                    }

                    DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Same model update as the text-changed handler for maximum weight; in addition, a missing
        /// item is logged as an event instead of being silently skipped.
        /// </summary>
        private void leMaxWeight_OnValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsEventsLocked())
                {
                    if (ActualItemObject != null)
                    {
                        ActualItemObject.MaxWeight = leMaxWeight.Value;
                        dataChanged = true;
                        masterEditForm.DataChanged();
                        DataChanged();
                    }
                    else
                    {
                        ProtocolSender.Instance.LogEvent("DeliveryMethodsCodebookEdit > leMaxWeight_OnValueChanged(object sender, EventArgs e) > ActualItemObject was NULL!",infrastructure);
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// The top attribute panel is shown only while the attribute info panel is hidden.
        /// </summary>
        private void infoPanel1_VisibleChanged(object sender, EventArgs e)
        {
            pnlAttrsTop.Visible = !infoAttrs.Visible;
        }


        /// <summary>
        /// Only column 1, the value column, is written back; the attribute object comes from the
        /// row's Tag, and rows without one are skipped but still signal a change.
        /// </summary>
        private void dgAttrs_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                DataGridViewRow row = dgAttrs.Rows[e.RowIndex];

                var deliveryMethodMerchantAttrs = row.Tag as DeliveryMethodMerchantAttrs;
                if (deliveryMethodMerchantAttrs != null)
                    deliveryMethodMerchantAttrs.Value = e.Value as string;

                DataChanged();
            }
        }

        /// <summary>
        /// Virtual grid for merchant attributes: each row's Tag carries its attribute object,
        /// column 0 shows the localized attribute name and column 1 its value; rows without a tag
        /// show nothing.
        /// </summary>
        private void dgAttrs_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            DataGridViewRow row = dgAttrs.Rows[e.RowIndex];
            var deliveryMethodMerchantAttrs = row.Tag as DeliveryMethodMerchantAttrs;
            if (deliveryMethodMerchantAttrs == null)
                return;

            if (e.ColumnIndex == 0)
            {
                e.Value = getLocalizedAttrName(deliveryMethodMerchantAttrs.Name);
            }
            else if (e.ColumnIndex == 1)
            {
                e.Value = deliveryMethodMerchantAttrs.Value;
            }
        }

        /// <summary>
        /// Stores the selected delivery type as a short, falling back to EnumDeliveryType.Mailing
        /// when nothing is selected.
        /// </summary>
        private void cbDeliveryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsEventsLocked())
                {
                    if (cbDeliveryType.SelectedItem != null)
                        ActualItemObject.DeliveryType = Convert.ToInt16(cbDeliveryType.SelectedItem);
                    else
                        ActualItemObject.DeliveryType = (short)EnumDeliveryType.Mailing;

                    dataChanged = true;
                    masterEditForm.DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Looks up the text for "EnumDeliveryType." plus the member name; when found, the item
        /// shows its numeric value, a dash and that text, otherwise the value is left as the combo
        /// provides it. For example, a member with value 3 and text T is shown as "3 - T".
        /// </summary>
        private void cbDeliveryType_Format(object sender, ListControlConvertEventArgs e)
        {
            string itemName = "EnumDeliveryType." + ((EnumDeliveryType)e.Value).ToString();
            string txt = getText(itemName);
            if (!string.IsNullOrEmpty(txt))
            {
                short? dtId = Convert.ToInt16(e.Value);
                e.Value = dtId.ToString() + " - " + txt;
            }
        }

        /// <summary>
        /// Shows the text looked up for "EnumUsageWithProductKinds." plus the item's own string.
        /// </summary>
        private void cbUsageWithProductKinds_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = getText("EnumUsageWithProductKinds." + e.Value.ToString());
        }

        private void cbUsageWithProductKinds_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsEventsLocked())
            {
                // MyEnum.AsEnum falls back to AllKinds when the selected item gives no usable
                // value.
                ActualItemObject.UsageWithProductKinds = (short)MyEnum.AsEnum<EnumUsageWithProductKinds>(cbUsageWithProductKinds.SelectedItem, EnumUsageWithProductKinds.AllKinds);
                dataChanged = true;
                masterEditForm.DataChanged();
            }
            // Runs whether or not events are locked, so the special-settings label is also correct
            // right after an item is loaded.
            lblSpecialSettingForProductKinds.Visible = ActualItemObject.UsageWithProductKinds == (short)EnumUsageWithProductKinds.SpecialValues;
        }

        /// <summary>
        /// Same single-pick pattern as the VAT rate: the currency is set, and its name shown, only
        /// when exactly one currency was selected.
        /// </summary>
        private void btnSelectPostageCurrency_Click(object sender,
            EventArgs e)
        {
            try
            {
                List<BaseBusinessObject> selectedObject = CodebookHelper.ShowCodebookForSelection(
                    false, new CurrenciesCodebook(), infrastructure, null);
                if (selectedObject.Count == 1)
                {
                    ActualItemObject.PostageCurrency = (Currency)selectedObject[0];
                    tbPostageCurrency.Text = ActualItemObject.PostageCurrency.Name;
                    dataChanged = true;
                    if (!IsEventsLocked())
                        masterEditForm.DataChanged();
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
    }
}
