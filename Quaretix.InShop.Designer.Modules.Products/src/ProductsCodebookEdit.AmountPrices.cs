/*
 * Edits a product's quantity-tier prices in a grid and handles the form's price fields,
 * description images, external category pickers, discount fields, VAT and assembly options. Each
 * grid row keeps its Price object in the Tag of cell 0. CellBeginEdit swaps the formatted text for
 * the raw number, CellEndEdit restyles the row through formatAmountPriceRow, and RowLeave reruns
 * the checks in ValidateMinPriceRow. Both of those compare a tier with the product's final prices
 * and with the earlier tier that getPrevAmountPrice finds. The price field handlers write to the
 * product, redraw all price lists for the chosen currency and mark the editor dirty, unless
 * eventsDisabled, the direct-price lock or ReadOnly holds them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Modules;
using static Quaretix.InShop.BusinessLayer.URLReference;

namespace Quaretix.InShop.Designer.Modules {
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener {

        /// <summary>
        /// Checks one grid row and colors its cells. It returns false when no product is loaded or
        /// the minimum amount is not above zero. The pink marks on the price cells do not change
        /// the result.
        /// </summary>
        private bool ValidateMinPriceRow(int iRow) {
            if (ActualItemObject == null) return false;
            Color rowBgFillColor = Color.Empty;
            bool isRowValid = true;
            // Rows alternate between the theme's odd and even colors by index, so row 3 takes the
            // odd color and row 4 the even one. This color is restored to the amount cell once its
            // value is valid again.
            if ((iRow % 2) != 0) {
                rowBgFillColor = ThemeColorManager.GetColorElementData(ColorElement.OddGridRows).FirstColor;
            }
            else {
                rowBgFillColor = ThemeColorManager.GetColorElementData(ColorElement.EvenGridRows).FirstColor;
            }

            // Cell 0 of every row carries its Price object in Tag. A row without one is left as it
            // is.
            Price price = dgAmountPrices.Rows[iRow].Cells[0].Tag as Price;
            if (price == null) return isRowValid;
            // A zero or negative minimum amount marks cell 1 in salmon and makes the whole row
            // invalid.
            if (price.MinAmount <= 0) {
                //must be greater than 0
                dgAmountPrices.Rows[iRow].Cells[1].Style.BackColor = Color.LightSalmon;
                isRowValid = false;
            } else {
                dgAmountPrices.Rows[iRow].Cells[1].Style.BackColor = rowBgFillColor;
            }

            // int.MinValue means "not set" for every price field here. The final-price check runs
            // only when at least one of the product's end prices is set.
            bool areProductEndPricesSet = ActualItemObject.EndPriceValue != int.MinValue ||
                ActualItemObject.EndPriceValueWithVat != int.MinValue;

            if (areProductEndPricesSet) {
                double finalPrice = double.MaxValue;
                double finalPriceWithVat = double.MaxValue;

                finalPrice = (double)getFinalPrice(false);
                finalPriceWithVat = (double)getFinalPrice(true);

                // The unset check comes first, so an empty tier value is never compared. A tier
                // priced above the product's final price, such as 120 against 100, is marked in
                // pink.
                if (price.Value != int.MinValue && price.Value > finalPrice) {
                    dgAmountPrices.Rows[iRow].Cells[2].Style.BackColor = Color.LightPink;
                }

                if (price.ValueWithVat != int.MinValue && price.ValueWithVat > finalPriceWithVat) {
                    dgAmountPrices.Rows[iRow].Cells[3].Style.BackColor = Color.LightPink;
                }
            }

            // The row is also compared with the tier that getPrevAmountPrice returns. A value
            // above that tier's value is marked pink. An unset value here is int.MinValue, so it
            // is never greater and never gets marked.
            Price nearPrice = getPrevAmountPrice(price);
            if (nearPrice != null) {
                if (nearPrice.Value != int.MinValue &&
                    price.Value > nearPrice.Value) {
                    dgAmountPrices.Rows[iRow].Cells[2].Style.BackColor = Color.LightPink;
                }

                if (nearPrice.ValueWithVat != int.MinValue &&
                   price.ValueWithVat > nearPrice.ValueWithVat) {
                    dgAmountPrices.Rows[iRow].Cells[3].Style.BackColor = Color.LightPink;
                }
            }

            return isRowValid;
        }

        /// <summary>
        /// Goes through the prices read back from the grid and returns the last one, in that order,
        /// whose minimum amount is between 0 and aPrice's minimum amount, leaving out aPrice
        /// itself. It returns null if none qualifies.
        /// </summary>
        private Price getPrevAmountPrice(Price aPrice) {
            // minAmount stays 0.0, so the lower bound only drops negative amounts. With tiers 5,
            // 10 and 20 in that order and aPrice at 20, the loop picks 5 and then 10, and returns
            // 10.
            double minAmount = 0.0;

            PriceCollection prices = GetAmountPricesByGrid();
            Price nearPrice = null;

            for (int idx = 0; idx < prices.Count; idx++) {
                Price prc = prices[idx];

                // Another price with the same minimum amount as aPrice also passes the <= test and
                // can be returned.
                if (((double)prc.MinAmount >= minAmount) && (prc.MinAmount <= aPrice.MinAmount) && (prc != aPrice)) {
                    nearPrice = prc;
                }
            }

            return nearPrice;
        }

        private void dgAmountPrices_RowLeave(object sender, DataGridViewCellEventArgs e) {
            if (ActualItemObject == null) return;
            ValidateMinPriceRow(e.RowIndex);
        }

        /// <summary>
        /// Before editing starts, the formatted or placeholder text in the cell is replaced with
        /// the raw number, so the editor opens on a plain value. Unset values open as 0.0.
        /// </summary>
        private void dgAmountPrices_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {
            try {
                // In ReadOnly mode every edit is cancelled before any cell style or value is
                // touched.
                if (ReadOnly) {
                    e.Cancel = true;
                    return;
                }

                e.Cancel = false;

                // Info colors show which cell is being edited. formatAmountPriceRow replaces them
                // when the edit ends.
                dgAmountPrices.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.SystemColors.InfoText;
                dgAmountPrices.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = System.Drawing.SystemColors.Info;

                Price price = dgAmountPrices.Rows[e.RowIndex].Cells[0].Tag as Price;
                // A row with no Price in its Tag gets an empty text to edit.
                if (price == null) dgAmountPrices.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Empty;


                else {
                    // Column 1 holds the minimum amount and column 2 the price. Any other column,
                    // normally 3, is treated as the price with VAT.
                    if (e.ColumnIndex == 1) dgAmountPrices.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = (price.MinAmount <= 0) ? 0.0 : price.MinAmount;
                    else if (e.ColumnIndex == 2) dgAmountPrices.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = (price.Value == int.MinValue) ? 0.0 : price.Value;
                    else dgAmountPrices.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = (price.ValueWithVat == int.MinValue) ? 0.0 : price.ValueWithVat;
                }
                // The editor is marked changed as soon as an edit starts, even if the value then
                // stays the same.
                DataChanged();
            }
            catch (Exception ex) {
                // Failures are logged and not rethrown, so a bad row does not stop the grid.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgAmountPrices_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            formatAmountPriceRow(e.RowIndex);
        }
        /// <summary>
        /// Rebuilds the look of one row after an edit. It repaints all four cells with the row
        /// color, then for a row holding a Price it writes formatted values or placeholders and
        /// applies the same pink checks as ValidateMinPriceRow.
        /// </summary>
        private void formatAmountPriceRow(int iRow) {
            int rowIdx = iRow;
            Color rowBgFillColor = Color.Empty;
            // All four backgrounds are reset first, so salmon or pink marks left from an earlier
            // state are removed before the checks run again.
            if ((rowIdx % 2) != 0) {
                dgAmountPrices.Rows[rowIdx].Cells[0].Style.BackColor = dgAmountPrices.Rows[rowIdx].Cells[1].Style.BackColor = dgAmountPrices.Rows[rowIdx].Cells[2].Style.BackColor = dgAmountPrices.Rows[rowIdx].Cells[3].Style.BackColor =
                    ThemeColorManager.GetColorElementData(ColorElement.OddGridRows).FirstColor;
                rowBgFillColor = dgAmountPrices.Rows[rowIdx].Cells[0].Style.BackColor;
            }
            else {
                dgAmountPrices.Rows[rowIdx].Cells[0].Style.BackColor = dgAmountPrices.Rows[rowIdx].Cells[1].Style.BackColor = dgAmountPrices.Rows[rowIdx].Cells[2].Style.BackColor = dgAmountPrices.Rows[rowIdx].Cells[3].Style.BackColor =
                    ThemeColorManager.GetColorElementData(ColorElement.EvenGridRows).FirstColor;
                rowBgFillColor = dgAmountPrices.Rows[rowIdx].Cells[0].Style.BackColor;
            }

            Price price = dgAmountPrices.Rows[iRow].Cells[0].Tag as Price;
            if (price != null) {
                // A minimum amount not above zero shows a localized placeholder in gray on salmon
                // in place of the number.
                if (price.MinAmount <= 0) {
                    dgAmountPrices.Rows[iRow].Cells[1].Value = getText("EmptyPriceMinAmount");
                    dgAmountPrices.Rows[iRow].Cells[1].Style.ForeColor = System.Drawing.SystemColors.GrayText; //disabled relative
                    dgAmountPrices.Rows[iRow].Cells[1].Style.BackColor = System.Drawing.Color.LightSalmon;
                }
                else {
                    //remove style customization
                    dgAmountPrices.Rows[iRow].Cells[1].Style.ForeColor = System.Drawing.SystemColors.ControlText; //control text
                    dgAmountPrices.Rows[iRow].Cells[1].Style.BackColor = rowBgFillColor;
                }

                // A set value is shown through its currency's price format.
                if (price.Value != int.MinValue) {
                    dgAmountPrices.Rows[iRow].Cells[2].Value = price.Currency.FormatPrice(price.Value);
                    dgAmountPrices.Rows[iRow].Cells[2].Style.ForeColor = System.Drawing.SystemColors.ControlText; //control text
                }
                else {
                    // When only the VAT price is set, the net cell shows language string 2225 in
                    // gray, following the existing comment about a calculated price.
                    if (price.ValueWithVat != int.MinValue) { //user attempts to leave price empty, but price with vat is defined -> display calculated price
                        dgAmountPrices.Rows[iRow].Cells[2].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2225);
                        dgAmountPrices.Rows[iRow].Cells[2].Style.ForeColor = System.Drawing.SystemColors.GrayText;
                    }
                }

                if (price.ValueWithVat != int.MinValue) {
                    dgAmountPrices.Rows[iRow].Cells[3].Value = price.Currency.FormatPrice(price.ValueWithVat);
                    dgAmountPrices.Rows[iRow].Cells[3].Style.ForeColor = System.Drawing.SystemColors.ControlText; //control text
                }
                else {
                    // Only one of the two prices set: the empty VAT cell gets language string
                    // 2225.
                    if (price.Value != int.MinValue) {
                        dgAmountPrices.Rows[iRow].Cells[3].Value = InstanceInfo.Infrastructure.LanguageManager.GetString(2225);
					}
                    else {
                        // Both prices unset: both cells turn salmon and show the empty-price
                        // placeholder.
                        dgAmountPrices.Rows[iRow].Cells[2].Style.BackColor = Color.LightSalmon;
                        dgAmountPrices.Rows[iRow].Cells[3].Style.BackColor = Color.LightSalmon;
                        dgAmountPrices.Rows[iRow].Cells[2].Value = getText("AmountPriceGrid.priceIsEmpty");
                        dgAmountPrices.Rows[iRow].Cells[3].Value = getText("AmountPriceGrid.priceIsEmpty");
                    }

                }
                // Cell 0 shows image 8 of imageList.
                dgAmountPrices.Rows[rowIdx].Cells[0].Value = imageList.Images[8];
                // Cells 0 and 1 use the row background as their selection color, so selecting the
                // row leaves those cells looking the same.
                dgAmountPrices.Rows[rowIdx].Cells[0].Style.SelectionBackColor =
                    dgAmountPrices.Rows[rowIdx].Cells[1].Style.SelectionBackColor =
                    dgAmountPrices.Rows[rowIdx].Cells[0].Style.BackColor;
                dgAmountPrices.Rows[rowIdx].Cells[1].Style.SelectionForeColor = System.Drawing.SystemColors.ControlText;
                dgAmountPrices.Rows[rowIdx].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dgAmountPrices.Rows[rowIdx].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgAmountPrices.Rows[rowIdx].Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgAmountPrices.Rows[rowIdx].Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleRight;

                // The double.MaxValue defaults are only replaced when an end price is set, and the
                // comparisons run only inside that branch.
                bool areProductEndPricesSet = ActualItemObject.EndPriceValue != int.MinValue ||
                    ActualItemObject.EndPriceValueWithVat != int.MinValue;

                double productFullPriceCompare = double.MaxValue;
                double productWithVatFullPriceCompare = double.MaxValue;

                if (areProductEndPricesSet) {
                    productFullPriceCompare = (double)getFinalPrice(false);
                    productWithVatFullPriceCompare = (double)getFinalPrice(true);

                    if (price.Value != int.MinValue && price.Value > productFullPriceCompare) {
                        dgAmountPrices.Rows[iRow].Cells[2].Style.BackColor = Color.LightPink;
                    }

                    if (price.ValueWithVat != int.MinValue && price.ValueWithVat > productWithVatFullPriceCompare) {
                        dgAmountPrices.Rows[iRow].Cells[3].Style.BackColor = Color.LightPink;
                    }
                }

                //porovnavat s predchozi cenou
                Price nearPrice = getPrevAmountPrice(price);
                // As in ValidateMinPriceRow, a tier priced above the earlier tier, such as 90
                // after 80, is marked pink. Unset values are int.MinValue, so they never trigger
                // the mark.
                if (nearPrice != null) {
                    if (nearPrice.Value != int.MinValue &&
                        price.Value > nearPrice.Value) {
                        dgAmountPrices.Rows[iRow].Cells[2].Style.BackColor = Color.LightPink;
                    }

                    if (nearPrice.ValueWithVat != int.MinValue &&
                       price.ValueWithVat > nearPrice.ValueWithVat) {
                        dgAmountPrices.Rows[iRow].Cells[3].Style.BackColor = Color.LightPink;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the end price to the product only when events are on, the direct-price lock is
        /// free, the form is editable and a product is loaded. PriceValueUpdated runs in every
        /// case, including while the handler is suppressed.
        /// </summary>
        private void ceEndPrice_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled && !directPriceFieldsDisabled() && !ReadOnly && ActualItemObject != null) {
                SetEndPriceValue(false, ceEndPrice.Value);
                // The lists are redrawn after the value is stored so they are computed from the
                // new end price.
                RefreshAllPrices();
                DataChanged();
            }
            PriceValueUpdated(sender as CurrencyEdit);
        }

        /// <summary>
        /// The lock is a counter, so nested lock and unlock calls pair up. After two locks and one
        /// unlock the fields are still disabled.
        /// </summary>
        private void lockDirectPriceFields() {
            _directPriceFieldsLock++;
        }
        private void unlockDirectPriceFields() {
            // The counter never goes below zero, so an extra unlock does nothing.
            if (_directPriceFieldsLock > 0)
                _directPriceFieldsLock--;
        }
        private bool directPriceFieldsDisabled() {
            return _directPriceFieldsLock > 0;
        }

        private void RefreshAllPrices() {
            // cbCurrencies.Tag holds currency ids in the same order as the combo items.
            // SelectedIndex indexes that list directly, so a currency must be selected.
            int currencyId = (cbCurrencies.Tag as List<int>)[cbCurrencies.SelectedIndex];
            ShowAllPriceLists(currencyId);
            updatePriceRestrictionWarning(false);
        }

        /// <summary>
        /// Follows the same rules as ceEndPrice_OnValueChanged, for the end price with VAT.
        /// </summary>
        private void ceEndPriceWithVat_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled && !directPriceFieldsDisabled() && ActualItemObject != null && !ReadOnly) {
                SetEndPriceValue(true, ceEndPriceWithVat.Value);
                RefreshAllPrices();
                DataChanged();
            }
            PriceValueUpdated(sender as CurrencyEdit);
        }

        /// <summary>
        /// Follows the same pattern for the recommended price: a guarded write, then the redraw,
        /// then the change mark.
        /// </summary>
        private void ceRecPrice_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled && !directPriceFieldsDisabled() && ActualItemObject != null && !ReadOnly) {
                SetRecommendedPriceValue(false, ceRecPrice.Value);
                RefreshAllPrices();
                DataChanged();
            }
            PriceValueUpdated(sender as CurrencyEdit);
        }

        /// <summary>
        /// This guard and the buying-price guards below do not test ActualItemObject.
        /// </summary>
        private void ceRecPriceWithVat_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled && !directPriceFieldsDisabled() && !ReadOnly) {
                SetRecommendedPriceValue(true, ceRecPriceWithVat.Value);
                RefreshAllPrices();
                DataChanged();
            }
            PriceValueUpdated(sender as CurrencyEdit);
        }

        private void ceBuyingPrice_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled && !directPriceFieldsDisabled() && !ReadOnly) {
                SetBuyingPriceValue(false, ceBuyingPrice.Value);
                RefreshAllPrices();
                DataChanged();
            }
            PriceValueUpdated(sender as CurrencyEdit);
        }

        private void ceBuyingPriceWithVat_OnValueChanged(object sender, EventArgs e) {
            if (!eventsDisabled && !directPriceFieldsDisabled() && !ReadOnly) {
                SetBuyingPriceValue(true, ceBuyingPriceWithVat.Value);
                RefreshAllPrices();
                DataChanged();
            }
            PriceValueUpdated(sender as CurrencyEdit);
        }

        private void dgAmountPrices_SelectionChanged(object sender, EventArgs e) {
            UpdateAmountPricesButtons();
        }

        /// <summary>
        /// Deleting needs at least one row, a current row and an editable form.
        /// </summary>
        private void UpdateAmountPricesButtons() {
            btnDeleteAmountPrice.Enabled = dgAmountPrices.Rows.Count > 0 && dgAmountPrices.CurrentRow != null && !ReadOnly;
        }

        private void cbCurrencies_Click(object sender, EventArgs e) {

        }

        private void ceEndPrice_TextChanged(object sender, EventArgs e) {

        }

        private void ceRecPrice_TextChanged(object sender, EventArgs e) {

        }

        private void warningPanel1_OnActionButtonClick(object sender, WarningButtonEventArgs e) {
            // Only the "ReviewAmountPrices" key has an action. Other keys are ignored.
            switch (e.Key) {
                case "ReviewAmountPrices":
                    switchToAmountPrices();
                    break;
            }
        }

        /// <summary>
        /// Zajisti prepnuti na odpovidajici panel pro zaznamy pridrzenych cen
        /// </summary>
        private void switchToAmountPrices() {
            // The outer tab is selected before the inner one so the tier grid is on screen. Focus
            // is moved only when the grid can take it.
            tcMain.SelectedTab = tpPrices;
            tcPriceLists.SelectedTab = tpAmountPrices;
            if (dgAmountPrices.CanFocus) {
                dgAmountPrices.Focus();
            }
        }

        /// <summary>
        /// Takes a one-time snapshot of the description files for all languages. Later calls do
        /// nothing while the snapshot exists.
        /// </summary>
        private void EnsurePrevDescriptionImages() {
            if (_prevDescriptionImages == null) {
                HtmlImageHelper imgHelper = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage());
                EnsurePrevDescriptionImages(imgHelper);
            }
        }
        private void EnsurePrevDescriptionImages(HtmlImageHelper imgHelper) {
            // Both snapshots are filled together. Only the first is tested, so they are expected
            // to stay null or set as a pair.
            if (_prevDescriptionImages == null) {
                _prevDescriptionImages = imgHelper.getDescriptionFiles(EnumUrlReferenceType.DESCRIPTIONFILES, tbLangAttrs.Languages);
                _prevEnhDescriptionImages = imgHelper.getDescriptionFiles(EnumUrlReferenceType.ENHDESCRIPTIONFILES, tbLangAttrs.Languages);
            }
        }


        /// <summary>
        /// The enhanced-description editor maps to the enhanced file type. Every other editor maps
        /// to the plain description type.
        /// </summary>
        private string getXhtmlBody(WYSIWYGEditor editor) {
            EnumUrlReferenceType refType = EnumUrlReferenceType.DESCRIPTIONFILES;
            if (editor == weEnhancedDescription) refType = EnumUrlReferenceType.ENHDESCRIPTIONFILES;
            return getXhtmlBody(editor, refType);
        }

        private string getXhtmlBody(WYSIWYGEditor editor, EnumUrlReferenceType refType) {
            string xhtmlCode = editor.XhtmlBodyCode;
            // When image insertion is on, the helper parses the body and saves its images. The ids
            // of new files are gathered in _insertedFiles through the ref argument.
            if (editor.InsertImageEnabled) {
                HtmlImageHelper imgHelper = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage());

                return imgHelper.ParseAndSaveImages(refType, xhtmlCode, true, ref _insertedFiles, false);
            }
            else
                return xhtmlCode;
        }

        /// <summary>
        /// Hands both snapshots to the helper by ref, together with all languages, to remove images
        /// that are no longer used.
        /// </summary>
        private void removeUnusedDescriptionImages() {
            HtmlImageHelper imgHelper = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage());
            imgHelper.RemoveUnusedDescriptionImages(ref _prevDescriptionImages, ref _prevEnhDescriptionImages, tbLangAttrs.Languages);
        }


        /// <summary>
        /// Deletes each recorded file at once and then clears the list, so a second call deletes
        /// nothing. A null list is skipped.
        /// </summary>
        private void removeInsertedFiles() {
            if (_insertedFiles != null) {
                foreach (Guid fileId in _insertedFiles) {
                    sqlFileSystem.DeleteFileImmediately(fileId);
                }
                //Pokud je editor dirty a ted jen probiha ulozeni, tak je vse OK a vlozene soubory jsou i referencovane
                //pokud editor neni dirty, je pouze resetovan a vlozene soubory se ted zrusi, jsou o reference ochuzeny
                _insertedFiles.Clear();
            }
        }


        private void dtAddedOn_DropDown(object sender, EventArgs e) {

        }

        private void dtNextSupply_DropDown(object sender, EventArgs e) {

        }

        #region UNIFIED EXTERNAL CATEGORY LOGIC

        /// <summary>
        /// The tree view's Tag holds the text box it fills, so picking a node writes its path
        /// straight into that box.
        /// </summary>
        private void tvExternal_OnSelected(object sender, EventArgs e) {
            ExternalCategorizationTreeView tv = sender as ExternalCategorizationTreeView;
            TextBox tb = tv.Tag as TextBox;
            tb.Text = tv.SelectedPath;
        }

        private void tvExternal_OnCloseClicked(object sender, EventArgs e) {
            if (_popup != null) _popup.Hide();
        }

        /// <summary>
        /// A cancelled popup puts the text saved before opening back into its box. Afterwards the
        /// popup and the backup are cleared in every case.
        /// </summary>
        private void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            PKPopup popup = sender as PKPopup;
            if (popup != null) {
                if (popup.Cancelled) {
                    ExternalCategorizationTreeView tv = popup.Content as ExternalCategorizationTreeView;
                    TextBox tb = tv.Tag as TextBox;
                    tb.Text = _backupExternalPath;
                }
            }
            _popup = null;
            _backupExternalPath = null;
        }


        /// <summary>
        /// Builds a category tree for the clicked button, links it to the matching text box and
        /// shows it in a resizable popup under that box.
        /// </summary>
        private void btnSelectGoogleCategory_Click(object sender, EventArgs e) {
            if (ReadOnly) return;

            ExternalCategorizationTreeView tv = new ExternalCategorizationTreeView();

            TextBox tb = getExternalCategoryTextBox(sender);
            tv.Tag = tb;

            // The service string comes from the clicked button. Any button not listed keeps the
            // default string set here.
            string srv = "Googlecz";
            if (sender == btnSelectGoogleSKCategory)
                srv = "GoogleSK";
            else if (sender == btnSelectHeurekaCategory)
                srv = "Heurekacz";
            if (sender == btnSelectHeurekaSKCategory)
                srv = "Heureka_sk";
            else if (sender == btnSelectZboziCZCategory)
                srv = "Zbozicz";
            else if (sender == btnSelectSizeID)
                srv = "SizeID";

            tv.ServiceName = srv;

            // The current text is saved before the popup opens so that popup_Closed can restore it
            // on cancel.
            _backupExternalPath = tb.Text;
            tv.SelectedPath = tb.Text;
            tv.OnClose += tvExternal_OnCloseClicked;
            tv.Width = tb.Width;

            PKPopup popup = new PKPopup(tv);
            popup.Resizable = true;
            popup.Closed += popup_Closed;

            tv.OnSelected += tvExternal_OnSelected;
            popup.Show(tb);
            _popup = popup;
        }

        /// <summary>
        /// Maps each picker button to its text box. Any other sender falls back to
        /// tbGoogleCategory.
        /// </summary>
        private TextBox getExternalCategoryTextBox(object button) {
            if (button == btnSelectGoogleSKCategory) return tbGoogleSKCategory;
            else if (button == btnSelectHeurekaCategory) return tbHeurekaCategory;
            else if (button == btnSelectHeurekaSKCategory) return tbHeurekaSKCategory;
            else if (button == btnSelectZboziCZCategory) return tbZboziCZCategory;
            else if (button == btnSelectSizeID) return tbSizeID;
            else return tbGoogleCategory;
        }

        /// <summary>
        /// Text set while eventsDisabled is on, or in ReadOnly mode, is not written to the product.
        /// Otherwise the text is stored and then passed to TextBoxTextChanged.
        /// </summary>
        private void tbGoogleCategory_TextChanged(object sender, EventArgs e) {
            if (ReadOnly || eventsDisabled) return;
            ActualItemObject.ExternalCategoryForGoogleCZ = tbGoogleCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbGoogleSKCategory_TextChanged(object sender, EventArgs e) {
            if (ReadOnly || eventsDisabled) return;
            ActualItemObject.ExternalCategoryForGoogleSK = tbGoogleSKCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbHeurekaCategory_TextChanged(object sender, EventArgs e) {
            if (ReadOnly || eventsDisabled) return;
            ActualItemObject.ExternalCategoryForHeurekaCZ = tbHeurekaCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbHeurekaSKCategory_TextChanged(object sender, EventArgs e) {
            if (ReadOnly || eventsDisabled) return;
            ActualItemObject.ExternalCategoryForHeurekaSK = tbHeurekaSKCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbZboziCZCategory_TextChanged(object sender, EventArgs e) {
            if (ReadOnly || eventsDisabled) return;
            ActualItemObject.ExternalCategoryForZboziCZ = tbZboziCZCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        #endregion External category logic

        #region DISCOUNT PRICES EVENT HANDLERS

        /// <summary>
        /// Leaving the final-value field while it is unset refills it through ShowDiscountPrice.
        /// </summary>
        private void ceFinallyValue_Leave(object sender, EventArgs e) {
            if (ReadOnly) return;
            if (ceFinallyValue.Value == int.MinValue) ShowDiscountPrice();
        }

        /// <summary>
        /// An unset discount becomes 0.0 when the field loses focus, so the field does not stay
        /// empty.
        /// </summary>
        private void ceActionDiscount_Leave(object sender, EventArgs e) {
            if (ReadOnly) return;
            if (ceActionDiscount.Value == int.MinValue) {
                ceActionDiscount.Value = 0.0;
            }
        }

        private void ceDiscountValue_Leave(object sender, EventArgs e) {
            if (ReadOnly) return;
            if (ceDiscountValue.Value == int.MinValue) {
                ceDiscountValue.Value = 0.0;
            }
        }

        #endregion

        private void imageListBox_OnThumbnailGenerated(object sender, EventArgs e) {
            DataChanged();
        }

        //OWN FIELDS INTERNAL LOGIC
        #region Own fields

        private void btnEditOwnFieldNames_Click(object sender, EventArgs e) {
            // Calls a method of another module by module and method name, passing the key of the
            // field set to customize.
            Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("AboutBox", "ShowCustomizeForm", new object[] { "OwnFields-nproductsigns" });

        }
        #endregion //of Own fields

        /// <summary>
        /// Writes the trimmed old URL into the attributes of the selected language. DataChanged
        /// runs only when the text really differs, so retyping the same text does not mark the
        /// editor dirty.
        /// </summary>
        private void tbOldUrl_TextChanged(object sender, EventArgs e) {
            try {
                if (ReadOnly) return;
                if (ActualItemObject != null && !eventsDisabled) {
                    string tbOldUrlText = tbOldUrl.Text.Trim();
                    // A null result for the selected language leaves the product untouched.
                    ProductBaseLangAttrs lang = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                    if (lang != null) {
                        if (lang.OldUrl != tbOldUrlText) {
                            lang.OldUrl = tbOldUrlText;
                            if (!eventsDisabled) DataChanged();
                        }
                    }
                }
            }
            catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        internal void OwnFieldsRenamed() {
            fillLBFlags(); //repopulate flags - update its captions (these may be affected, if language changes)
            showFlags(); //and re-display flags states (this fuction updates the captions states)
            if (ownfields != null) ownfields.UpdateLabels(); //update IDOC fields;
        }

        /// <summary>
        /// Double-clicking each of these fields works like its select button.
        /// </summary>
        private void leManufacturer_DoubleClick(object sender, EventArgs e) {
            btnSelectManufacturer_Click(this, e);
        }

        private void leSupplier_DoubleClick(object sender, EventArgs e) {
            btnSelectSupplier_Click(sender, e);
        }

        private void leVATRate_DoubleClick(object sender, EventArgs e) {
            btnSelectVATRate_Click(sender, e);
        }

        private void cbVATChargeMode_SelectedIndexChanged(object sender, EventArgs e) {
            if (ReadOnly) return;
            if (ActualItemObject != null && !eventsDisabled) {
                // The item position is stored as the value, so the combo items must stay in the
                // order of the stored codes.
                ActualItemObject.VATChargeMode = (short)cbVATChargeMode.SelectedIndex;
                DataChanged();
            }
        }

        private void cbInternationalSale_SelectedIndexChanged(object sender, EventArgs e) {
            if (ReadOnly) return;
            if (ActualItemObject != null && !eventsDisabled) {
                ActualItemObject.InternationalSale = (short)cbInternationalSale.SelectedIndex;
                DataChanged();
            }
        }

        #region DB ASSEBM.PROD

        /// <summary>
        /// disableAssemblyEvents suppresses the write while the controls are being filled. The
        /// option is stored on the component selected in lbProducts, and nothing happens if no
        /// component matches.
        /// </summary>
        private void chkUseComponentVATOnAssembly_CheckedChanged(object sender, EventArgs e) {
            try {
                if (ReadOnly) return;
                if (!disableAssemblyEvents) {
                    ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
                    if (comp != null) {
                        comp.UseComponentVATOnAssembly = chkUseComponentVATOnAssembly.Checked;
                        DataChanged();
                    }
                }
            }
            catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }

        /// <summary>
        /// Same rules as the VAT option above, for the forced-service flag.
        /// </summary>
        private void chkForceAssemblyAsService_CheckedChanged(object sender, EventArgs e) {
            try {
                if (ReadOnly) return;
                if (!disableAssemblyEvents) {
                    ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
                    if (comp != null) {
                        comp.ForceAssemblyAsService = chkForceAssemblyAsService.Checked;
                        DataChanged();
                    }
                }
            }
            catch (Exception ex) {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }
        #endregion //DCOM Assembly support - assembly.prod

        private void vazbyKVýrobkuToolStripMenuItem_Click(object sender, EventArgs e) {
            setCouplingDirection(EnumCouplingDirection.CURRENTISMAIN);
        }

        private void tsRelationDirectionSlave_Click(object sender, EventArgs e) {
            setCouplingDirection(EnumCouplingDirection.CURRENTISSLAVE);
        }

        /// <summary>
        /// Like the other category text boxes, this one checks eventsDisabled, so filling the box
        /// in code does not write to the product or report a change.
        /// </summary>
        private void tbSizeID_TextChanged(object sender, EventArgs e) {
            if (ReadOnly || eventsDisabled || ActualItemObject == null) return;
            ActualItemObject.ExternalSizeID = tbSizeID.Text;
            TextBoxTextChanged(sender, e);
        }

        /// <summary>
        /// Uses the selected node, or the node stored in the menu's Tag. The menu is cancelled when
        /// there is no node at all.
        /// </summary>
        private void ctxTreeMenuItem1_Opening(object sender, CancelEventArgs e) {
            TreeNode nd = categoryTreeView.SelectedNode; //tree view isn't supporting multiselect
            if (nd == null)
                nd = ctxTreeMenu.Tag as TreeNode; //context menu might not link to the slected node if invoked by right click .....
            if (nd == null) {
                e.Cancel = true;
                return;
            }

            // The node's level is looked up among the product's own category links. The menu opens
            // only if the product belongs to that category, and the check mark shows whether it is
            // the main one.
            AVCategoryTreeView.LevelTag levelTag = nd.Tag as AVCategoryTreeView.LevelTag;
            Inlevels inlevel = ActualItemObject.Inlevels.FindByIDLevel(levelTag.Level.IDLevel);
            if (inlevel == null) {
                e.Cancel = true;
            }
            else
                tsSetAsMainCategory.Checked = inlevel.IsMain;
        }

    }
}
