/*
 * Shows and edits a product's prices and related products in three grids, and parses what the user
 * types into them. dgPriceLists has one row per price list for the selected currency, with a net
 * column and a with-VAT column. Its Tag holds a List<int> that maps each grid row to a price list
 * ID. cbCurrencies.Tag maps the combo's selected index to a currency ID in the same way. The
 * onlyRefreshPrice field controls whether that row order is rebuilt or reused. In prices,
 * int.MinValue marks a value that is not set, and the display and parsing code both keep that
 * convention. Price edits flow from CellBeginEdit, which loads the raw number, to CellParsing,
 * which cleans and parses the text and writes it to a Price, to CellEndEdit, which hands the cell
 * to a timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI;


namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        #region private

        /// <summary>
        /// Builds the row order first and then fills the cells. The product's buying, end and
        /// recommended price lists come first. If none of them is set, the profile's default price
        /// list comes first instead. Next come price lists that have a price with a value in this
        /// currency, and then all the rest. Example: price lists 1,2,3,4, buying list 3, and a
        /// price set only on list 2 give the order 3,2,1,4.
        /// </summary>
        private void ShowAllPriceLists(int currencyID)
        {
            // Y holds the price list ID of the selected row, not its row index. editCell is used
            // only to decide whether UpdateRecalcPrices runs at the end.
            Point editCell;
            if (dgPriceLists.SelectedCells.Count > 0)
                editCell = new Point(dgPriceLists.SelectedCells[0].ColumnIndex, (dgPriceLists.Tag as List<Int32>)[dgPriceLists.SelectedCells[0].RowIndex]);
            else
                editCell = new Point(-1, -1);
            if (dgPriceLists.Tag == null)
                dgPriceLists.Tag = new List<Int32>();
            List<Int32> idPriceListList = dgPriceLists.Tag as List<Int32>;
            // The order is rebuilt only while onlyRefreshPrice is false. Setting it to true below
            // makes later calls reuse the same row order and only rewrite the cell contents.
            if (!onlyRefreshPrice)
            {
                idPriceListList.Clear();
                PriceListCollection pls = infrastructure.BusinessCore.GetPriceLists();
                // The IndexOf checks below keep IDs from repeating, and the final loop appends
                // every ID in pls. The list therefore ends with one entry per price list, matching
                // this row count when the IDs are distinct.
                dgPriceLists.RowCount = pls.Count;

                if (ActualItemObject.BuyingPriceList != null)
                {
                    if (idPriceListList.IndexOf(ActualItemObject.BuyingPriceList.IDPriceList) == -1)
                    {
                        idPriceListList.Add(ActualItemObject.BuyingPriceList.IDPriceList);
                    }
                    stripBuying.Checked = true;
                }
                if (ActualItemObject.EndPriceList != null)
                {
                    if (idPriceListList.IndexOf(ActualItemObject.EndPriceList.IDPriceList) == -1)
                        idPriceListList.Add(ActualItemObject.EndPriceList.IDPriceList);
                    stripEndPrice.Checked = true;
                }
                if (ActualItemObject.RecommendedPriceList != null)
                {
                    if (idPriceListList.IndexOf(ActualItemObject.RecommendedPriceList.IDPriceList) == -1)
                        idPriceListList.Add(ActualItemObject.RecommendedPriceList.IDPriceList);
                    stripRecPrice.Checked = true;
                }
                // The default price list ID comes from the active profile and is cast to int. It
                // takes a leading row only when the product has none of the three role price
                // lists.
                if ( (ActualItemObject.RecommendedPriceList == null) && (ActualItemObject.EndPriceList == null) && (ActualItemObject.BuyingPriceList == null))
                    if (idPriceListList.IndexOf((int)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID")) == -1)
                        idPriceListList.Add((int)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID"));
                for (int i = 0; i < pls.Count; i++)
                {
                    // Only the first Price matching this price list and currency is examined. The
                    // loop breaks on that match even if the price has no value.
                    for (int j = 0; j < ActualItemObject.Prices.Count; j++)
                    {
                        Price price = ActualItemObject.Prices[j];

                        if (price.IDPriceList == pls[i].IDPriceList && price.IDCurrency == currencyID)
                        {
                            // A price list counts as priced when either its net or its with-VAT
                            // value differs from the int.MinValue "not set" marker.
                            if (price.Value != int.MinValue || price.ValueWithVat != int.MinValue)
                            {
                                if (idPriceListList.IndexOf(pls[i].IDPriceList) == -1)
                                    idPriceListList.Add(pls[i].IDPriceList);
                            }

                            break;
                        }
                    }
                }
                for (int i = 0; i < pls.Count; i++)
                    if (idPriceListList.IndexOf(pls[i].IDPriceList) == -1)
                        idPriceListList.Add(pls[i].IDPriceList);
                onlyRefreshPrice = true;
            }

            // sb collects the role labels shown after the price list name. It is cleared for each
            // row.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < idPriceListList.Count; i++)
            {
                sb.Length = 0;
                PriceList pl = GetPriceListFromGridIndex(i);
                if ((pl != null) && (pl.ISObject != null))
                    dgPriceLists.Rows[i].Cells[1].Value = pl.ISObject.TextID;

                // Both price cells start with language string 73 in gray text. The second loop
                // overwrites them where a price exists.
                dgPriceLists.Rows[i].Cells[3].Value = dgPriceLists.Rows[i].Cells[2].Value = infrastructure.LanguageManager.GetString(73);

                dgPriceLists.Rows[i].Cells[1].Style.ForeColor = SystemColors.ControlText;
                dgPriceLists.Rows[i].Cells[2].Style.ForeColor = SystemColors.GrayText;
                dgPriceLists.Rows[i].Cells[3].Style.ForeColor = SystemColors.GrayText;
                // Odd and even rows alternate between two theme colors. The role checks below can
                // override these colors.
                if (i % 2 != 0)
                    dgPriceLists.Rows[i].Cells[0].Style.BackColor = dgPriceLists.Rows[i].Cells[1].Style.BackColor = dgPriceLists.Rows[i].Cells[2].Style.BackColor = dgPriceLists.Rows[i].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.MainListRow2).FirstColor;
                else
                    dgPriceLists.Rows[i].Cells[0].Style.BackColor = dgPriceLists.Rows[i].Cells[1].Style.BackColor = dgPriceLists.Rows[i].Cells[2].Style.BackColor = dgPriceLists.Rows[i].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.MainListRow1).FirstColor;
                dgPriceLists.Rows[i].Cells[0].Value = imageList.Images[9];
                // The role checks run in order: buying, end, recommended. A later match overrides
                // the color and icon of an earlier one, but sb keeps every matching label. A list
                // that is both the buying and the end list shows the end-price color and icon,
                // with labels 758 and 759 joined by a comma.
                if (ActualItemObject.BuyingPriceList != null)
                    if (ActualItemObject.BuyingPriceList.IDPriceList == pl.IDPriceList)
                    {
                        dgPriceLists.Rows[i].Cells[0].Style.BackColor = dgPriceLists.Rows[i].Cells[1].Style.BackColor = dgPriceLists.Rows[i].Cells[2].Style.BackColor = dgPriceLists.Rows[i].Cells[3].Style.BackColor = Color.FromArgb(255, 235, 235);
                        dgPriceLists.Rows[i].Cells[0].Value = imageList.Images[1];
                        if (sb.Length > 0) sb.Append(", ");
                        sb.Append(infrastructure.LanguageManager.GetString(758));
                    }


                if (ActualItemObject.EndPriceList != null)
                    if (ActualItemObject.EndPriceList.IDPriceList == pl.IDPriceList)
                    {
                        dgPriceLists.Rows[i].Cells[0].Style.BackColor = dgPriceLists.Rows[i].Cells[1].Style.BackColor = dgPriceLists.Rows[i].Cells[2].Style.BackColor = dgPriceLists.Rows[i].Cells[3].Style.BackColor = Color.FromArgb(255, 255, 235);
                        dgPriceLists.Rows[i].Cells[0].Value = imageList.Images[8];
                        if (sb.Length > 0) sb.Append(", ");
                        sb.Append(infrastructure.LanguageManager.GetString(759));
                    }

                if (ActualItemObject.RecommendedPriceList != null)
                    if ((ActualItemObject.RecommendedPriceList.IDPriceList == pl.IDPriceList))
                    {
                        dgPriceLists.Rows[i].Cells[0].Style.BackColor = dgPriceLists.Rows[i].Cells[1].Style.BackColor = dgPriceLists.Rows[i].Cells[2].Style.BackColor = dgPriceLists.Rows[i].Cells[3].Style.BackColor = Color.FromArgb(235, 255, 235);
                        dgPriceLists.Rows[i].Cells[0].Value = imageList.Images[13];
                        if (sb.Length > 0) sb.Append(", ");
                        sb.Append(infrastructure.LanguageManager.GetString(760));
                    }

                // This mirrors the ordering step. The default price list is marked only when the
                // product has no buying, end or recommended price list.
                if ((ActualItemObject.RecommendedPriceList == null) && (ActualItemObject.EndPriceList == null) && (ActualItemObject.BuyingPriceList == null))
                    if ((int)Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultPriceListID") == pl.IDPriceList)
                    {
                        dgPriceLists.Rows[i].Cells[0].Style.BackColor = dgPriceLists.Rows[i].Cells[1].Style.BackColor = dgPriceLists.Rows[i].Cells[2].Style.BackColor = dgPriceLists.Rows[i].Cells[3].Style.BackColor = Color.FromArgb(255, 255, 243);
                        dgPriceLists.Rows[i].Cells[0].Value = imageList.Images[13];
                        if (sb.Length > 0) sb.Append(", ");
                        sb.Append(infrastructure.LanguageManager.GetString(2224));
                    }
                // The caption becomes the price list's TextID, five spaces, and the role labels in
                // parentheses.
                if (sb.Length > 0) dgPriceLists.Rows[i].Cells[1].Value = pl.ISObject.TextID + "     (" + sb.ToString() + ")";

                // The selection colors copy the row's background so the role coloring stays
                // visible on the selected row.
                dgPriceLists.Rows[i].Cells[1].Style.SelectionBackColor = dgPriceLists.Rows[i].Cells[0].Style.SelectionBackColor = dgPriceLists.Rows[i].Cells[0].Style.BackColor;
                dgPriceLists.Rows[i].Cells[1].Style.SelectionForeColor = SystemColors.ControlText;

                dgPriceLists.Rows[i].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dgPriceLists.Rows[i].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgPriceLists.Rows[i].Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgPriceLists.Rows[i].Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            }
            // This second pass writes the values. Cell 2 holds the net price and cell 3 the price
            // with VAT. When only one of the two is set, the other column shows language string
            // 2225 instead of the placeholder. When neither is set, the gray placeholder from the
            // first pass stays.
            for (int i = 0; i < idPriceListList.Count; i++)
            {
                Price p = GetPrice(i);
                if (p != null)
                {
                    if (p.Value != int.MinValue)
                    {
                        dgPriceLists.Rows[i].Cells[2].Value = p.Currency.FormatPrice(p.Value);
                        dgPriceLists.Rows[i].Cells[2].Style.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        if (p.ValueWithVat != int.MinValue)
                        {
                            dgPriceLists.Rows[i].Cells[2].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2225);
                        }

                    }

                    if (p.ValueWithVat != int.MinValue)
                    {
                        dgPriceLists.Rows[i].Cells[3].Value = p.Currency.FormatPrice(p.ValueWithVat);
                        dgPriceLists.Rows[i].Cells[3].Style.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        if (p.Value != int.MinValue)
                        {
                            dgPriceLists.Rows[i].Cells[3].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2225);
                        }

                    }
                }
            }
            // UpdateRecalcPrices runs only if a cell was selected when this method was entered.
            if (editCell.X > -1 && editCell.Y > -1)
            {
                UpdateRecalcPrices();
            }
        }

        /// <summary>
        /// Rebuilds dgAmountPrices from the quantity prices of the product's end-price list in the
        /// given currency, in ascending MinAmount order. Each row's cell 0 Tag holds its Price,
        /// which CellParsing reads to write edits back.
        /// </summary>
        private void ShowAmountPrices(int currencyID)
        {
            int idPriceList = ActualItemObject.GetPriceListWithEndPrices();

            dgAmountPrices.Rows.Clear();
            PriceCollection newPrices = GetAmountPrices(currencyID, idPriceList);
            for (int i = 0; i < newPrices.Count; i++)
            {
                int index = dgAmountPrices.Rows.Add();
                dgAmountPrices.Rows[index].Cells[0].Tag = newPrices[i];

                // The cells are typed as double so the grid treats MinAmount, net and with-VAT
                // values as numbers.
                dgAmountPrices.Rows[index].Cells[1].ValueType = typeof(double);
                dgAmountPrices.Rows[index].Cells[1].Value = newPrices[i].MinAmount;

                dgAmountPrices.Rows[index].Cells[2].ValueType = typeof(double);
                dgAmountPrices.Rows[index].Cells[2].Value = newPrices[i].Value;

                dgAmountPrices.Rows[index].Cells[3].ValueType = typeof(double);
                dgAmountPrices.Rows[index].Cells[3].Value = newPrices[i].ValueWithVat;

                formatAmountPriceRow(index);

            }
            // The buttons are refreshed and CheckAmountPrices runs only after all rows exist.
            UpdateAmountPricesButtons();
            CheckAmountPrices(false);
        }

        /// <summary>
        /// SortCollection returns positions into AmountEndPrices ordered by MinAmount, and the loop
        /// visits prices in that order. Example: MinAmounts 10,1,5 at positions 0,1,2 give
        /// positions [1,2,0], so the prices come out as 1,5,10. Only prices for the given price
        /// list and currency are kept.
        /// </summary>
        private PriceCollection GetAmountPrices(int currencyID, int idPriceList)
        {
            PriceCollection prices = new PriceCollection(Infrastructure.BusinessCore, "AmountPrices", ActualItemObject);
            prices.ManuallyFilled = true;

            List<Int32> sorted = BasicCollectionSorter.SortCollection(ActualItemObject.AmountEndPrices, "MinAmount", SortMode.Up);

            for (int i = 0; i < ActualItemObject.AmountEndPrices.Count; i++)
            {
                Price p = ActualItemObject.AmountEndPrices[sorted[i]];
                if (p.IDPriceList == idPriceList && p.IDCurrency == currencyID)
                {
                    prices.Add(p);
                }
            }
            return prices;
        }

        #endregion

        #region integration

        /// <summary>
        /// Cancels editing when the control is read-only. Otherwise it highlights the cell in the
        /// info colors and replaces the formatted text with the raw number, so the user edits a
        /// plain value. A missing value (int.MinValue) becomes 0, and a row without a price starts
        /// empty. Column 2 loads the net value and any other column loads the value with VAT.
        /// </summary>
        private void dgPriceLists_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                if (ReadOnly)
                {
                    e.Cancel = true;
                    return;
                }
                e.Cancel = false;

                dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.InfoText;
                dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Info;

                Price p = GetPrice(e.RowIndex);
                if (p == null)
                    dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;
                else
                    if (e.ColumnIndex == 2)
                        dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = p.Value == int.MinValue ? 0.0F : p.Value;
                    else
                        dgPriceLists.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = p.ValueWithVat == int.MinValue ? 0.0F : p.ValueWithVat;

                // DataChanged is called as soon as an edit starts, before any value is committed.
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }
        /// <summary>
        /// Stores the edited cell as a Point (column, row) in the timer's Tag and starts the timer.
        /// This defers the follow-up work to the timer tick instead of doing it inside the end-edit
        /// event.
        /// </summary>
        void dgPriceLists_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                timeFocusSender.Tag = new Point(e.ColumnIndex, e.RowIndex);
                timeFocusSender.Enabled = true;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }

        /// <summary>
        /// Normalizes both '.' and ',' to the current culture's decimal separator. It then
        /// keeps only digits and that separator. For example, "1.234,5 EUR" with separator ','
        /// becomes "1,234,5".
        /// </summary>
        private string RemoveAlphabetFromString(string value)
        {
            string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // After both separators are unified, one doubled separator pair is collapsed. With
            // separator '.', "12..5" becomes "12.5".
            value = value.Trim().Replace(".", decimalSeparator).Replace(",", decimalSeparator).Replace(decimalSeparator + decimalSeparator, decimalSeparator);
            string alphabet = "0123456789" + decimalSeparator;
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i <= value.Length - 1; i++)
                if (!(alphabet.IndexOf(value[i]) < 0)) sb.Append(value[i]);

            return sb.ToString();
        }

        /// <summary>
        /// Returns the first Price in Prices for the given price list and the currency selected in
        /// cbCurrencies. When none exists, it adds a new one through AddNewPrice, so the caller
        /// always receives a Price to write into.
        /// </summary>
        private Price CreateOrGetPrice(int gridRowIndex, int idPriceList)
        {
            int currencyID = (cbCurrencies.Tag as List<Int32>)[cbCurrencies.SelectedIndex];

            Price price = null;
            for (int i = 0; i < ActualItemObject.Prices.Count; i++)
                if (ActualItemObject.Prices[i].IDPriceList == idPriceList && ActualItemObject.Prices[i].IDCurrency == currencyID)
                {
                    price = ActualItemObject.Prices[i];
                    break;
                }

            if (price == null)
                price = ActualItemObject.AddNewPrice(infrastructure.BusinessCore.GetCurrency(currencyID), infrastructure.BusinessCore.GetPriceList(idPriceList));
            return price;
        }

        /// <summary>
        /// Maps the row to a price list ID through dgPriceLists.Tag and takes the currency from
        /// cbCurrencies. It returns the first matching price with MinAmount &lt;= 0, which is the
        /// base price rather than a quantity price. It returns null for a row beyond the ID list or
        /// when no such price exists.
        /// </summary>
        private Price GetPrice(int gridRowIndex)
        {
            if (gridRowIndex >= ((List<Int32>)dgPriceLists.Tag).Count)
                return null;

            int idPriceList = (dgPriceLists.Tag as List<Int32>)[gridRowIndex];
            int currencyID = (cbCurrencies.Tag as List<Int32>)[cbCurrencies.SelectedIndex];

            Price price = null;
            for (int i = 0; i < ActualItemObject.Prices.Count; i++)
                if (ActualItemObject.Prices[i].IDPriceList == idPriceList && ActualItemObject.Prices[i].IDCurrency == currencyID && ActualItemObject.Prices[i].MinAmount <= 0)
                {
                    price = ActualItemObject.Prices[i];
                    break;
                }


            return price;
        }

        /// <summary>
        /// Works like the one-argument overload, but the currency ID is passed in. gridRowIndex
        /// must be a valid index into the dgPriceLists.Tag list.
        /// </summary>
        private Price GetPrice(int gridRowIndex, int currencyID)
        {
            int idPriceList = (dgPriceLists.Tag as List<Int32>)[gridRowIndex];

            Price price = null;
            for (int i = 0; i < ActualItemObject.Prices.Count; i++)
                if (ActualItemObject.Prices[i].IDPriceList == idPriceList && ActualItemObject.Prices[i].IDCurrency == currencyID && ActualItemObject.Prices[i].MinAmount <= 0)
                {
                    price = ActualItemObject.Prices[i];
                    break;
                }


            return price;
        }

        /// <summary>
        /// Shared by both grids, which are told apart by sender. The method cleans the typed text,
        /// parses it, and writes the number into MinAmount, the net value or the value with VAT of
        /// the row's Price.
        /// </summary>
        private void dgPriceLists_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {


            try
            {
                if (e != null)
                {
                    // The finally block pairs this lock with unlockDirectPriceFields, even when
                    // parsing or writing the price throws.
                    lockDirectPriceFields();
                    try
                    {
                        double val = 0;
                        string s = string.Empty;
                        bool isEmpty = false;
                        // RemoveAlphabet keeps only digits, commas and periods. Parsing then tries
                        // the text as it is, then with periods changed to commas, then with commas
                        // changed to periods, and stops at the first success.
                        s = RemoveAlphabet(e.Value.ToString().Trim());
                        isEmpty = s == string.Empty;
                        if (!double.TryParse(s, out val))
                            if (!double.TryParse(s.Replace('.', ','), out val))
                                double.TryParse(s.Replace(',', '.'), out val);
                        // Input is accepted when it is empty or parsed to a non-zero value.
                        // Otherwise it is parsed once more after RemoveAlphabetFromString, which
                        // also replaces val. Typing "0" reaches that second parse and is accepted
                        // as 0. Only when that parse also fails is ParsingApplied set to false.
                        if (!(isEmpty == false && val == 0) || double.TryParse(RemoveAlphabetFromString(s), out val))
                        {
                            Price p = null;
                            // An amount-grid row already carries its Price in its Tag. A
                            // price-list row resolves its Price through CreateOrGetPrice, which
                            // creates one if needed.
                            if (sender == dgAmountPrices)
                            {
                                p = dgAmountPrices.Rows[e.RowIndex].Cells[0].Tag as Price;
                            }
                            else
                            {
                                int idPriceList = (dgPriceLists.Tag as List<Int32>)[e.RowIndex];
                                p = CreateOrGetPrice(e.RowIndex, idPriceList);
                            }

                            switch (e.ColumnIndex)
                            {
                                // Column 1 is the minimum amount. When it changes on a price whose
                                // save state is not Inserted, the old entry is removed from
                                // AmountEndPrices. A new amount price copying the net and with-VAT
                                // values takes its place, and the amount-grid row's Tag is pointed
                                // at it.
                                case 1:
                                    double oldValue = p.MinAmount;

                                    if (isEmpty == true)
                                        val = 2;

                                    if (oldValue != val && p.GetTotalSaveState() != EnumSaveState.Inserted)
                                    {
                                        Price oldPrice = p;
                                        int currencyId = (cbCurrencies.Tag as List<Int32>)[cbCurrencies.SelectedIndex];

                                        int index = ActualItemObject.AmountEndPrices.IndexOf(p.IDPrice);
                                        ActualItemObject.AmountEndPrices.Remove(index);
                                        Currency currency = infrastructure.BusinessCore.GetCurrency(currencyId);
                                        p = ActualItemObject.AddNewAmountPrice(currency, ActualItemObject.GetPriceListWithEndPricesEx(), -1);
                                        p.MinAmount = 0;
                                        p.Value = oldPrice.Value;
                                        p.ValueWithVat = oldPrice.ValueWithVat;

                                        if (sender == dgAmountPrices)
                                            dgAmountPrices.Rows[e.RowIndex].Cells[0].Tag = p;
                                    }
                                    p.MinAmount = val;
                                    break;
                                // Clearing a price cell stores int.MinValue, the same "not set"
                                // marker the display code checks for.
                                case 2:
                                    if (isEmpty == true)
                                        val = int.MinValue;
                                    p.Value = val;
                                    break;
                                case 3:
                                    if (isEmpty == true)
                                        val = int.MinValue;
                                    p.ValueWithVat = val;
                                    break;
                            }
                            // Marks the value as handled by this event and flags the editor as
                            // changed.
                            e.ParsingApplied = true;
                            DataChanged();
                        }
                        else
                            e.ParsingApplied = false;
                    }
                    finally
                    {
                        unlockDirectPriceFields();
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Keeps digits and both '.' and ','. For example, "1 234,5 x" becomes "1234,5". Separator
        /// handling is left to the parse attempts in CellParsing.
        /// </summary>
        private string RemoveAlphabet(string value)
        {
            const string alphabet = "0123456789" + "," + ".";
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < value.Length; i++)
                if (!(alphabet.IndexOf(value[i]) < 0)) sb.Append(value[i]);

            return sb.ToString();
        }


        /// <summary>
        /// Redisplays prices for the newly selected currency. Price history is requested only for a
        /// product that has already been inserted.
        /// </summary>
        void cbCurrencies_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                ShowPrices();
                if(actualItem != null && !actualItem.IsInserted)
                StartInvokeGetPriceHistory();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Maps the relation tab type to the business-layer coupling enum. Any unmatched type maps
        /// to RECOMMENDED.
        /// </summary>
        private static Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance TranslateToEnum(ProductsRelationsType relType)
        {
            switch (relType)
            {
                case ProductsRelationsType.AlternativeProducts:
                    return Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance.ALTERNATIVE;
                case ProductsRelationsType.BandedProducts:
                    return Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance.BANDED;
                case ProductsRelationsType.GroupedProducts:
                    return Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance.GROUPED;
                case ProductsRelationsType.RecommendedProducts:
                    return Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance.RECOMMENDED;
                case ProductsRelationsType.SpeciallyRecommendedProducts:
                    return Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED;
                default:
                    return Quaretix.InShop.BusinessLayer.CoupledProduct.EnumCoupledSignficance.RECOMMENDED;
            }
        }

        /// <summary>
        /// Returns early while the control or its grids are disposing, when dgRelations has fewer
        /// than two columns, or when no product is loaded. Otherwise it fills dgRelations with the
        /// collection for the current relation type and coupling direction. The caption text key is
        /// built from both values, such as "lblRelations.GroupedProducts.CURRENTISMAIN".
        /// </summary>
        private void ShowProductRelations()
        {
            try
            {
                if (this.Disposing || tcRelationTypes.Disposing || dgRelations.Disposing || dgRelations.Columns.Count < 2)
                    return;
                if (actualItem == null)
                    return;
                BasicCollection relations;
                ProductsRelationsType relType = getCurrentRelationsType();
                relations = getCurrentRelatedCollection(_couplingDirection);
                dgRelations.Tag = relations;
                lblRelationsCaption.Text = getText("lblRelations." + relType.ToString() + "." + _couplingDirection.ToString());

                // With no collection, the grid shows a single empty row.
                if (relations == null)
                {
                    dgRelations.RowCount = 0;
                    addEmptyRelationRow();
                    return;
                }

                // One row beyond the relation count is reserved as the trailing row that is
                // cleared at the end.
                dgRelations.RowCount = relations.Count + 1;
                // The sorted positions are stored in relations.Tag, so row i shows
                // relations[Tag[i]] in ascending Ordering.
                relations.Tag = BasicCollectionSorter.SortCollection(relations, "Ordering", SortMode.Up);
                for (int i = 0; i < relations.Count; i++)
                {
                    Product p = null;
                    int relIndex = (relations.Tag as List<Int32>)[i];
                    CoupledProduct c = relations[relIndex] as CoupledProduct;
                    // The direction decides which side of the coupling is shown. With
                    // CURRENTISMAIN it shows the banded product, otherwise the main product.
                    if (_couplingDirection == EnumCouplingDirection.CURRENTISMAIN)
                        p = c.BandedProduct;
                    else
                        p = c.Product;

                    if (p != null)
                    {
                        string description = string.Empty;
                        // A failure to read the localized name is logged, and the row is still
                        // filled.
                        try
                        {
                            description = p.ProductBase.GetLangAttrs(GetSelectedLanguageID()).Name;
                        }
                        catch (Exception ex)
                        {
                            ProtocolSender.Instance.LogException(ex, infrastructure);
                        }
                        // The row Tag keeps the CoupledProduct, so a row maps back to its coupling
                        // without consulting the sort order.
                        dgRelations.Rows[i].Tag = c;

                        dgRelations.Rows[i].Cells[1].Value = p;
                        dgRelations.Rows[i].Cells[2].Value = p;
                        dgRelations.Rows[i].Cells[3].Value = (p.Manufacturer != null) ? p.Manufacturer.Name : string.Empty;
                        dgRelations.Rows[i].Cells[0].Value = imageList.Images[8];

                        dgRelations.Rows[i].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        dgRelations.Rows[i].Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        dgRelations.Rows[i].Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        dgRelations.Rows[i].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                        if (i % 2 != 0)
                            dgRelations.Rows[i].Cells[0].Style.BackColor = dgRelations.Rows[i].Cells[1].Style.BackColor = dgRelations.Rows[i].Cells[2].Style.BackColor = dgRelations.Rows[i].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.MainListRow2).FirstColor;
                        else
                            dgRelations.Rows[i].Cells[0].Style.BackColor = dgRelations.Rows[i].Cells[1].Style.BackColor = dgRelations.Rows[i].Cells[2].Style.BackColor = dgRelations.Rows[i].Cells[3].Style.BackColor = ThemeColorManager.GetColorElementData(ColorElement.MainListRow1).FirstColor;

                        for (int j = 0; j < dgRelations.Columns.Count; j++)
                        {
                            dgRelations.Rows[i].Cells[j].Style.ForeColor = SystemColors.ControlText;

                        }
                    }
                }
                // w is the index of the extra trailing row reserved above.
                int w = dgRelations.Rows.Count - 1;

                clearRelationsGridRow(w);
                UpdateRelationButtons();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
        #endregion
    }
}
