/*
 * Fills the read-only product detail panel from a Product: text fields, labels, flags, keywords,
 * prices, categories, relations, images and properties. ShowProductInfo is the entry point; it
 * stores the product in the shared product field and then calls the Show* helpers, which read that
 * field rather than a parameter. ShowPrices reads the currency list that ShowCurrencies stores in
 * cbCurrencies.Tag, so the currency combo box must be filled and have a selection before prices
 * are shown. Throughout, Int32.MinValue is treated as "no value": the label gets a placeholder
 * string and gray text instead of a formatted number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.Properties;
using Quaretix.InShop.Modules;
using System.Drawing;
using static Quaretix.InShop.Designer.Modules.ProductsCodebookEdit;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductFullDetail : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Refreshes every display control for the given product, or does nothing when the product
        /// is null or is already shown and unchanged.
        /// </summary>
        public void ShowProductInfo(Product product)
        {
            // Skips the refresh when the same object is passed again and its ChangedOn is not
            // later than the time of the last display; for example, shown at 10:00 and changed at
            // 09:58, it returns at once, but changed at 10:05 it redraws.
            if ((product == null) || ((product == this.oldProduct) && (product.ChangedOn <= this.dateShowing)))
                return;

            WriteDebug("ShowProductInfo start");
            // The display time is recorded before any filling, so a change stamped during the
            // refresh still counts as newer on the next call.
            this.dateShowing = DateTime.Now;
            this.product = product;
            this.oldProduct = product;

            Byte state = 0; //0 - ok, 1 - nezadano pro default lang, 2 - chybi defaultni jazykovy atributy
            String auctionStatus;
            // Text fields come from the attributes of the selected language when they exist;
            // otherwise the code falls back to the default language's entry in ProductLangAttrs.
            if (product.ProductBase.SelectedProductLangAttrs != null)
            {
                this.tbProductName.Text = product.ProductBase.SelectedProductLangAttrs.Name;
                this.tbDescription.Text = product.ProductBase.SelectedProductLangAttrs.Description;
                this.tbEnhancedDescription.Text = product.ProductBase.SelectedProductLangAttrs.EnhancedDescription;
                ShowKeywords(product.ProductBase.SelectedProductLangAttrs.Keywords);
            }
            else
            {
                // Starts at 2 (no usable attributes) and drops to 1 only if an entry for the
                // default language is found; 0 is kept only on the selected-language path above.
                state = 2;
                for (Int32 i = 0; i <= product.ProductLangAttrs.Count - 1; i++)
                    if (product.ProductLangAttrs[i].IDLanguage == infrastructure.DefaultLanguage.IDLanguage)
                    {
                        this.tbProductName.Text = product.ProductLangAttrs[i].Name;
                        this.tbDescription.Text = product.ProductLangAttrs[i].Description;
                        this.tbEnhancedDescription.Text = product.ProductLangAttrs[i].EnhancedDescription;
                        ShowKeywords(product.ProductLangAttrs[i].Keywords);
                        state = 1;
                        break;
                    }
                // With no attributes in any usable language, the name box gets a placeholder
                // string and the other text boxes are emptied, keywords included, since
                // ShowKeywords is not called on this path.
                if (state == 2)
                {
                    this.tbProductName.Text = infrastructure.LanguageManager.GetString(711);
                    this.tbDescription.Text = String.Empty;
                    this.tbEnhancedDescription.Text = String.Empty;
                    this.tbKeywords.Text = String.Empty;
                }
            }

            // An empty or null auction status hides the auction icon and clears its label; any
            // other text is shown with the icon.
            auctionStatus = GetAuctionStatus();
            if (String.IsNullOrEmpty(auctionStatus))
            {
                this.lAukroState.Text = String.Empty;
                this.pbAukro.Visible = false;
            }
            else
            {
                this.lAukroState.Text = auctionStatus;
                this.pbAukro.Visible = true;
            }

            // The value of state set above picks the colored icon only for state 0; both fallback
            // states get the gray icon, and the name is grayed the same way below.
            this.pbImage.Image = (state == 0 ? Resources.cube_brown_32 : Resources.cube_bw_32);
            // The descriptions panel is hidden only when both description boxes ended up empty,
            // which also covers the state 2 placeholder path.
            this.pnlDescriptions.Visible = (this.tbDescription.Text != String.Empty || this.tbEnhancedDescription.Text != String.Empty);
            this.tbCatalogueNumber.Text = product.CatalogueNumber;

            this.tbProductName.ForeColor = (state == 0 ? SystemColors.ControlText : SystemColors.GrayText);

            // Missing manufacturer or supplier shows the shared placeholder string 73 in gray; the
            // measurement unit uses an empty string, not null, as its missing marker.
            this.leManufacturer.Text = (product.Manufacturer != null) ? product.Manufacturer.Name : infrastructure.LanguageManager.GetString(73);
            this.leManufacturer.ForeColor = (product.Manufacturer == null) ? SystemColors.GrayText : SystemColors.ControlText;
            this.leSupplier.Text = (product.Supplier != null) ? product.Supplier.Name : infrastructure.LanguageManager.GetString(73);
            this.leSupplier.ForeColor = (product.Supplier == null) ? SystemColors.GrayText : SystemColors.ControlText;
            this.leMernaJednotka.Text = (product.MeasurementUnit != String.Empty) ? product.MeasurementUnit : infrastructure.LanguageManager.GetString(73);
            this.leMernaJednotka.ForeColor = (product.MeasurementUnit == String.Empty) ? SystemColors.GrayText : SystemColors.ControlText;

            // FormatNumber receives the raw amount with the unit; the gray color is chosen
            // separately by the Int32.MinValue check, so both must agree on what "unset" means.
            this.lePriceAmount.Text = infrastructure.LanguageManager.FormatNumber(product.AmountUnit, product.MeasurementUnit);
            this.lePriceAmount.ForeColor = (product.AmountUnit == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;
            this.leUnitAmount.Text = infrastructure.LanguageManager.FormatNumber(product.PieceAmount, product.MeasurementUnit);
            this.leUnitAmount.ForeColor = (product.PieceAmount == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;
            this.leChanedOn.Text = product.ChangedOn.ToString();

            // Type and kind are stored as bytes and compared against the enum values cast to Byte;
            // a value outside the listed cases leaves the label text from the previous product
            // unchanged.
            switch (product.Type)
            {
                case (Byte)ProductType.Good: this.leType.Text = infrastructure.LanguageManager.GetString(683); break;
                case (Byte)ProductType.Service: this.leType.Text = infrastructure.LanguageManager.GetString(684); break;
                case (Byte)ProductType.Alternative: this.leType.Text = infrastructure.LanguageManager.GetString(685); break;
                case (Byte)ProductType.Combination: this.leType.Text = infrastructure.LanguageManager.GetString(686); break;
            }
            switch (product.Kind)
            {
                case (Byte)ProductKind.IS: this.leKind.Text = infrastructure.LanguageManager.GetString(687); break;
                case (Byte)ProductKind.Own: this.leKind.Text = infrastructure.LanguageManager.GetString(688); break;
                case (Byte)ProductKind.XMLImported: this.leKind.Text = infrastructure.LanguageManager.GetString(689); break;
                case (Byte)ProductKind.CSVImported: this.leKind.Text = infrastructure.LanguageManager.GetString(4365); break;
                case (Byte)ProductKind.MOEXML: this.leKind.Text = infrastructure.LanguageManager.GetString(4366); break;
                case (Byte)ProductKind.EpubexportExport: this.leKind.Text = infrastructure.LanguageManager.GetString(4367); break;
            }
            // Warranty and delivery time are formatted through FormatCountString with their own
            // template strings only when set; Int32.MinValue gives the placeholder and gray text.
            this.leWarranty.Text = (product.Guarantee == Int32.MinValue) ? infrastructure.LanguageManager.GetString(73) : infrastructure.LanguageManager.FormatCountString(infrastructure.LanguageManager.GetString(712), product.Guarantee);
            this.leWarranty.ForeColor = (product.Guarantee == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;
            this.leAddedOn.Text = product.AddedOn.ToLongDateString();
            this.leDeliveryTime.Text = (product.DeliveryTime == Int32.MinValue) ? infrastructure.LanguageManager.GetString(73) : infrastructure.LanguageManager.FormatCountString(infrastructure.LanguageManager.GetString(713), product.DeliveryTime);
            this.leDeliveryTime.ForeColor = (product.DeliveryTime == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;
            // A null VAT rate leaves the label empty rather than showing the placeholder used by
            // the other fields.
            this.leVATRate.Text = (product.VATRate != null) ? product.VATRate.Description : String.Empty;
            // Stock uses template 715 with the amount formatted as "#,##0.##" and the unit; for
            // example 1234 becomes "1,234" under a culture that groups with commas.
            if (product.AmountInStore == Int32.MinValue)
                this.leItemsInStore.Text = infrastructure.LanguageManager.GetString(73);
            else
                this.leItemsInStore.Text = String.Format(infrastructure.LanguageManager.GetString(715), product.AmountInStore.ToString("#,##0.##"), product.MeasurementUnit);
            this.leItemsInStore.ForeColor = (product.AmountInStore == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;

            WriteDebug("ShowFlags");
            // ShowFlags and every later Show* helper read the product field, so they must run
            // after the field is assigned at the top of this method.
            ShowFlags();
            WriteDebug("ShowMass");

            // Weights are formatted with up to four decimals and the unit text from string 627.
            this.leMass.Text = infrastructure.LanguageManager.FormatNumber(product.Weight, infrastructure.LanguageManager.GetString(627), 4);
            this.leMass.ForeColor = (product.Weight == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;
            this.lePackageMass.Text = infrastructure.LanguageManager.FormatNumber(product.PackingWeight, infrastructure.LanguageManager.GetString(627), 4);
            this.lePackageMass.ForeColor = (product.PackingWeight == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;

            // The four packing options each show one of two fixed strings, 721 when the flag is
            // true and 722 when false.
            this.leOnePackage.Text = (product.AlwaysSeparatePack) ? infrastructure.LanguageManager.GetString(721) : infrastructure.LanguageManager.GetString(722);
            this.leWholePackage.Text = (product.OnlySellWholePackages) ? infrastructure.LanguageManager.GetString(721) : infrastructure.LanguageManager.GetString(722);
            this.leAllInOnePack.Text = (product.AllInOnePack) ? infrastructure.LanguageManager.GetString(721) : infrastructure.LanguageManager.GetString(722);
            this.leSupportPartialPacking.Text = (product.SupportPartialPacking) ? infrastructure.LanguageManager.GetString(721) : infrastructure.LanguageManager.GetString(722);
            this.leItemsInPackage.Text = infrastructure.LanguageManager.FormatNumber(product.PiecesInPackage, product.MeasurementUnit);
            this.leItemsInPackage.ForeColor = (product.PiecesInPackage == Int32.MinValue) ? SystemColors.GrayText : SystemColors.ControlText;

            WriteDebug("ShowPrices");
            // ShowPrices depends on cbCurrencies already having a selected item; the helpers after
            // it each fill their own control independently.
            ShowPrices();
            WriteDebug("ShowCategories");
            ShowCategories();
            WriteDebug("ShowProductRelations");
            ShowProductRelations();
            WriteDebug("ShowImagesinListBox");
            ShowImagesInListBox();
            WriteDebug("ShowProperties");
            ShowProperties();

            WriteDebug("ShowProductInfo End");
        }

        /// <summary>
        /// Fills the property grid with one row per named product parameter, ordered by
        /// ProductParameterComparer, and updates the group caption with the count of rows actually
        /// shown.
        /// </summary>
        private void ShowProperties()
        {
            try {
                if (product == null)
                    return;

                dgvProperties.Rows.Clear();

                // A list of indexes is sorted instead of the parameter collection, so
                // product.ProductParameters keeps its own order while rows follow the comparer's
                // order.
                List<Int32> sortedIndexes = new List<int>();
                ProductParameterComparer comparer = new ProductParameterComparer();
                comparer.ActualProduct = product;
                Int32 i;
                Int32 iRow;
                Int32 nProperties;

                for (i = 0; i <= product.ProductParameters.Count - 1; i++)
                    sortedIndexes.Add(i);

                sortedIndexes.Sort(comparer);


                // Visibility follows the total number of parameters, not the number of rows added,
                // so a grid whose parameters all lack a name is visible but empty.
                dgvProperties.Visible = product.ProductParameters.Count > 0;

                nProperties = 0;
                for (i = 0; i < product.ProductParameters.Count; i++)
                {
                    // Parameters without a property or with an empty property name are skipped and
                    // not counted in nProperties.
                    if (product.ProductParameters[sortedIndexes[i]].Property != null && !String.IsNullOrEmpty(product.ProductParameters[sortedIndexes[i]].Property.Name))
                    {
                        nProperties++;
                        iRow = dgvProperties.Rows.Add();

                        ProductPropertyRefinement ppr = product.ProductParameters[sortedIndexes[i]];
                        dgvProperties[0, iRow].Value = ppr.Property.Name;
                        // Logical properties show a localized Yes or No by casting DefaultValue to
                        // Boolean; interval types show "from—to" built from the matching date or
                        // number pair; any other type shows DefaultValue as is.
                        if (ppr.Property.Type == (int)Property.EnumType.PTLOGIC)
                        {
                            if ((Boolean)ppr.DefaultValue)
                                dgvProperties[1, iRow].Value = infrastructure.LanguageManager.GetString("Yes");
                            else
                                dgvProperties[1, iRow].Value = infrastructure.LanguageManager.GetString("No");
                        }
                        else if (ppr.Property.Type == (int)Property.EnumType.PTINTERVALDATETIME)
                        {
                            dgvProperties[1, iRow].Value = ppr.DateFrom + "—" + ppr.DateTo;
                        }
                        else if (ppr.Property.Type == (int)Property.EnumType.PTINTERVALNUMERIC)
                        {
                            dgvProperties[1, iRow].Value = ppr.NumberFrom + "—" + ppr.NumberTo;
                        }
                        else
                            dgvProperties[1, iRow].Value = product.ProductParameters[sortedIndexes[i]].DefaultValue;
                    }
                }

                // The caption uses the "gpProperties.Count" format with the number of rows shown,
                // or string 703 when none were added.
                if (nProperties > 0)
                    this.gpProperties.Text = String.Format(getText("gpProperties.Count"), nProperties);
                else
                    gpProperties.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(703);

            } catch (Exception ex) {
                // Any exception while filling is logged and swallowed, so the grid may be left
                // with only the rows added before the failure.
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        /// <summary>
        /// Fills dgPriceLists with one row per price: first it sets the collection's IDCurrency
        /// from the ID list in cbCurrencies.Tag at the selected index, then builds a display order
        /// of price-list IDs and writes each row in that order.
        /// </summary>
        private void ShowPrices()
        {
            if (product == null)
                return;

            ((product.Prices as ProductPriceCollection).IDCurrency) = (cbCurrencies.Tag as List<Int32>)[cbCurrencies.SelectedIndex];
            // One grid row per price entry; the row contents are written below by matching IDs,
            // not by collection position.
            ProductPriceCollection prices = ((ProductPriceCollection)product.Prices);
            dgPriceLists.RowCount = prices.Count;
            if (dgPriceLists.Tag == null)
                dgPriceLists.Tag = new List<Int32>();

            // The ID list kept in dgPriceLists.Tag is reused between calls and cleared here; after
            // the loops below, entry i holds the price-list ID shown in row i.
            List<Int32> usedPL = ((List<Int32>)dgPriceLists.Tag);
            usedPL.Clear();

            //nejdrive hlavni seznamy
            if (product.BuyingPriceList != null)
                usedPL.Add(product.BuyingPriceList.IDPriceList);
            // Ordering: buying, end and recommended lists first (without duplicates), then lists
            // with a set value, then the rest. Example: prices for lists 5, 7 and 9, buying and
            // end both 9, no recommended, only list 5 priced gives the order 9, 5, 7.
            if (product.EndPriceList != null && usedPL.IndexOf(product.EndPriceList.IDPriceList) == -1)
                usedPL.Add(product.EndPriceList.IDPriceList);
            if (product.RecommendedPriceList != null && usedPL.IndexOf(product.RecommendedPriceList.IDPriceList) == -1)
                usedPL.Add(product.RecommendedPriceList.IDPriceList);

            //pak ostatni, ktere jsou nastaveny
            for (Int32 i = 0; i <= prices.Count - 1; i++)
                if (prices[i].Value != Int32.MinValue || prices[i].ValueWithVat != Int32.MinValue)
                    if (usedPL.IndexOf(prices[i].IDPriceList) == -1)
                        usedPL.Add(prices[i].IDPriceList);

            //pak vsechny ostatni
            for (Int32 i = 0; i <= prices.Count - 1; i++)
                if (usedPL.IndexOf(prices[i].IDPriceList) == -1)
                    usedPL.Add(prices[i].IDPriceList);

            //pak vyplnim ciselnik seznama cenovych nabidek daty

            for (Int32 i = 0; i <= prices.Count - 1; i++)
            {
                // For row i the matching price is found by scanning the collection for the ID
                // usedPL[i]; the break at the end stops after the first match.
                Int32 usedIndex = -1;
                for (Int32 j = 0; j <= prices.Count - 1; j++)
                    if (prices[j].IDPriceList == usedPL[i])
                    {
                        usedIndex = j;

                        //doplnim jazykove zavisla data
                        dgPriceLists.Rows[i].Cells[0].Value = prices[usedIndex].PriceList.ISObject.TextID;
                        // Net and gross prices are formatted by the price's currency when set;
                        // Int32.MinValue shows placeholder 73 and is grayed just below.
                        dgPriceLists.Rows[i].Cells[1].Value = ((prices[usedIndex].Value != Int32.MinValue) ? prices[usedIndex].Currency.FormatPrice(prices[usedIndex].Value) : infrastructure.LanguageManager.GetString(73));
                        dgPriceLists.Rows[i].Cells[2].Value = ((prices[usedIndex].ValueWithVat != Int32.MinValue) ? prices[usedIndex].Currency.FormatPrice(prices[usedIndex].ValueWithVat) : infrastructure.LanguageManager.GetString(73));
                        // Column 3 starts with the default image 3; the role checks below replace
                        // it with images 4, 5 or 6 for buying, end or recommended lists.
                        dgPriceLists.Rows[i].Cells[3].Value = ilImages.Images[3];
                        dgPriceLists.Rows[i].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        dgPriceLists.Rows[i].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgPriceLists.Rows[i].Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                        dgPriceLists.Rows[i].Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        dgPriceLists.Rows[i].Cells[0].Style.ForeColor = SystemColors.ControlText;
                        if (prices[usedIndex].Value == Int32.MinValue)
                            dgPriceLists.Rows[i].Cells[1].Style.ForeColor = SystemColors.GrayText;
                        else
                            dgPriceLists.Rows[i].Cells[1].Style.ForeColor = SystemColors.ControlText;
                        if (prices[usedIndex].ValueWithVat == Int32.MinValue)
                            dgPriceLists.Rows[i].Cells[2].Style.ForeColor = SystemColors.GrayText;
                        else
                            dgPriceLists.Rows[i].Cells[2].Style.ForeColor = SystemColors.ControlText;

                        //provedu odliseni pozadi podle typu seznamu
                        if (i % 2 != 0)
                            dgPriceLists.Rows[i].Cells[3].Style.BackColor =
                            dgPriceLists.Rows[i].Cells[2].Style.BackColor =
                            dgPriceLists.Rows[i].Cells[1].Style.BackColor =
                            dgPriceLists.Rows[i].Cells[0].Style.BackColor =
                            ThemeColorManager.GetColorElementData(ColorElement.GridAlternating).FirstColor;
                        else
                            dgPriceLists.Rows[i].Cells[3].Style.BackColor =
                            dgPriceLists.Rows[i].Cells[2].Style.BackColor =
                            dgPriceLists.Rows[i].Cells[1].Style.BackColor =
                            dgPriceLists.Rows[i].Cells[0].Style.BackColor =
                            ThemeColorManager.GetColorElementData(ColorElement.GridCell).FirstColor;
                        // Each role the list plays overrides the striped background with its own
                        // tint and icon and appends its label; when one list has several roles the
                        // last match sets the color and icon, while the labels all accumulate.
                        StringBuilder priceListTypes = new StringBuilder();
                        if (product.BuyingPriceList != null)
                            if (prices[usedIndex].IDPriceList == product.BuyingPriceList.IDPriceList)
                            {
                                dgPriceLists.Rows[i].Cells[3].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[2].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[1].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[0].Style.BackColor =
                                Color.FromArgb(255, 235, 235);
                                dgPriceLists.Rows[i].Cells[3].Value = ilImages.Images[4];
                                if (priceListTypes.Length > 0) priceListTypes.Append(", ");
                                priceListTypes.Append(infrastructure.LanguageManager.GetString(758));
                            }
                        if (product.EndPriceList != null)
                            if (prices[usedIndex].IDPriceList == product.EndPriceList.IDPriceList)
                            {
                                dgPriceLists.Rows[i].Cells[3].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[2].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[1].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[0].Style.BackColor =
                                Color.FromArgb(255, 255, 235);
                                dgPriceLists.Rows[i].Cells[3].Value = ilImages.Images[5];
                                if (priceListTypes.Length > 0) priceListTypes.Append(", ");
                                priceListTypes.Append(infrastructure.LanguageManager.GetString(759));
                            }
                        if (product.RecommendedPriceList != null)
                            if (prices[usedIndex].IDPriceList == product.RecommendedPriceList.IDPriceList)
                            {
                                dgPriceLists.Rows[i].Cells[3].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[2].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[1].Style.BackColor =
                                dgPriceLists.Rows[i].Cells[0].Style.BackColor =
                                Color.FromArgb(235, 255, 235);
                                dgPriceLists.Rows[i].Cells[3].Value = ilImages.Images[6];
                                if (priceListTypes.Length > 0) priceListTypes.Append(", ");
                                priceListTypes.Append(infrastructure.LanguageManager.GetString(760));
                            }
                        // When roles were found the first cell becomes the list's TextID followed
                        // by the comma-separated role labels in parentheses.
                        if (priceListTypes.Length > 0)
                            dgPriceLists.Rows[i].Cells[0].Value = prices[usedIndex].PriceList.ISObject.TextID + "     (" + priceListTypes.ToString() + ")";
                        priceListTypes = null;

                        // Selection colors are copied from the normal colors so a selected row
                        // keeps its tint and gray text instead of the grid's default selection
                        // look.
                        for (Int32 column = 0; column <= dgPriceLists.Columns.Count - 1; column++)
                        {
                            dgPriceLists.Rows[i].Cells[column].Style.SelectionBackColor = dgPriceLists.Rows[i].Cells[column].Style.BackColor;
                            dgPriceLists.Rows[i].Cells[column].Style.SelectionForeColor = dgPriceLists.Rows[i].Cells[column].Style.ForeColor;
                        }

                        break;
                    }
            }

        }



        /// <summary>
        /// Fills cbCurrencies with currency names and keeps a parallel list of currency IDs in its
        /// Tag, then selects the active currency.
        /// </summary>
        private void ShowCurrencies()
        {
            // Falls back to the first item when the active currency is not in the list.
            Int32 activePriceIndex = 0;

            cbCurrencies.BeginUpdate();
            try
            {
                cbCurrencies.Items.Clear();
                // Items and the Tag list are appended in the same loop, so item index i always
                // matches Tag entry i; ShowPrices relies on this pairing.
                cbCurrencies.Tag = new List<Int32>();

                CurrencyCollection currencies = infrastructure.BusinessCore.GetCurrencies();

                String lName;
                for (Int32 i = 0; i <= currencies.Count - 1; i++)
                {
                    lName = String.Empty;
                    // The name comes from the selected-language attributes, else from the
                    // default-language attributes, else from the currency's TextID when the
                    // default-language search found nothing.
                    if (currencies[i].SelectedLangAttrs != null)
                        lName = currencies[i].SelectedLangAttrs.Name;
                    else
                    {
                        for (Int32 j = 0; j <= currencies[i].LanguageDependant.LanguageAttrs.Count - 1; j++)
                            if (((LanguageAttrs)currencies[i].LanguageDependant.LanguageAttrs[j]).IDLanguage == infrastructure.DefaultLanguage.IDLanguage)
                            {
                                lName = ((LanguageAttrs)currencies[i].LanguageDependant.LanguageAttrs[j]).Name;
                                break;
                            }
                        if (lName == String.Empty)
                            lName = currencies[i].ISObject.TextID;
                    }
                    cbCurrencies.Items.Add(lName);
                    // The active currency is read from the price module on each iteration and
                    // compared by ID to pick the initial selection.
                    if (currencies[i].IDCurrency == InstanceInfo.Infrastructure.BusinessCore.PriceModule.ActiveCurrency.IDCurrency)
                        activePriceIndex = i;
                    (cbCurrencies.Tag as List<Int32>).Add(currencies[i].IDCurrency);
                }
            }
            finally
            {
                // EndUpdate runs in finally so the combo box resumes drawing even if loading the
                // currencies throws.
                cbCurrencies.EndUpdate();
            }
            // The selection is set only after EndUpdate and only when at least one currency was
            // added, since setting SelectedIndex on an empty list is not valid.
            if (cbCurrencies.Items.Count > 0) cbCurrencies.SelectedIndex = activePriceIndex;
        }

        /// <summary>
        /// Adds own product flag to list.
        /// </summary>
        /// <param name="flags">Listo of flags; located in GUI.</param>
        /// <param name="produt">BusinessLayer's object of product.</param>
        /// <param name="flag">BusinessLayer's flag.</param>
        private void AddOwnProductFlag(List<String> flags, Product produt, ProductFlag flag)
        {
            // Only Flag11 to Flag20 are handled; any other flag adds nothing.
            switch (flag)
            {
                case ProductFlag.Flag11:
                case ProductFlag.Flag12:
                case ProductFlag.Flag13:
                case ProductFlag.Flag14:
                case ProductFlag.Flag15:
                case ProductFlag.Flag16:
                case ProductFlag.Flag17:
                case ProductFlag.Flag18:
                case ProductFlag.Flag19:
                case ProductFlag.Flag20:
                    {
                        // The flag value is read by using the enum member's name as the property
                        // name and converted to Boolean; a false value adds nothing to the list.
                        String flag_name = flag.ToString();
                        Object flag_value = product.GetValue(flag_name);
                        Boolean n_value = Convert.ToBoolean(flag_value);

                        if (n_value)
                        {
                            // Substring(4) drops the first four characters of the enum name, so
                            // "Flag11" gives "11", used both in the default label and in the
                            // config key.
                            String n_name = flag_name.Substring(4);
                            // The "#1" marker in template 734 is turned into "#{0}" and filled
                            // with the number; a value stored under section OWNFIELD and key
                            // "nproductsigns_" plus the number replaces this default label.
                            String string_value = String.Format(infrastructure.LanguageManager.GetString(734).Replace("#1", "#{0}"), n_name);

                            String used_value = string_value;
                            if (infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductsigns_" + n_name))
                                used_value = infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductsigns_" + n_name);

                            flags.Add(used_value);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Displays flags of actual product.
        /// </summary>
        private void ShowFlags()
        {
            if (product == null)
                return;

            // Collects the label of each flag set on the product, sorts the labels and joins them
            // into tbFlags.
            List<String> flags = new List<String>();

            if (product.Action) flags.Add(infrastructure.LanguageManager.GetString(670));
            if (product.Hidden) flags.Add(infrastructure.LanguageManager.GetString(672));
            if (product.New) flags.Add(infrastructure.LanguageManager.GetString(671));
            if (product.NotInStore) flags.Add(infrastructure.LanguageManager.GetString(673));
            if (product.Preparing) flags.Add(infrastructure.LanguageManager.GetString(674));
            if (product.PriceHidden) flags.Add(infrastructure.LanguageManager.GetString(675));
            if (product.Sale) flags.Add(infrastructure.LanguageManager.GetString(676));
            if (product.SaleForbidden) flags.Add(infrastructure.LanguageManager.GetString(677));
            // These four flags look up their label by a "FlagName." key through getText, with a
            // LanguageManager string passed as the second argument.
            if (product.Forbidden) flags.Add(getText("FlagName." + ProductFlag.Forbidden, infrastructure.LanguageManager.GetString(3897)));
            if (product.XMLForbidden) flags.Add(getText("FlagName." + ProductFlag.XmlForbidden, infrastructure.LanguageManager.GetString(3898)));
            if (product.Tip) flags.Add(infrastructure.LanguageManager.GetString(930));
            if (product.FreeShipping) flags.Add(getText("FlagName." + ProductFlag.FreeShipping, infrastructure.LanguageManager.GetString(3761)));
            if (product.FreeShippingForOrder) flags.Add(getText("FlagName." + ProductFlag.FreeShippingForOrder, infrastructure.LanguageManager.GetString(3896)));

            // The numbered flags are added after the built-in ones, but the sort below mixes both
            // groups into one alphabetical list.
            AddOwnProductFlag(flags, product, ProductFlag.Flag11);
            AddOwnProductFlag(flags, product, ProductFlag.Flag12);
            AddOwnProductFlag(flags, product, ProductFlag.Flag13);
            AddOwnProductFlag(flags, product, ProductFlag.Flag14);
            AddOwnProductFlag(flags, product, ProductFlag.Flag15);
            AddOwnProductFlag(flags, product, ProductFlag.Flag16);
            AddOwnProductFlag(flags, product, ProductFlag.Flag17);
            AddOwnProductFlag(flags, product, ProductFlag.Flag18);
            AddOwnProductFlag(flags, product, ProductFlag.Flag19);
            AddOwnProductFlag(flags, product, ProductFlag.Flag20);

            // Labels are sorted with the default string comparer, so the display order does not
            // follow the order of the checks above.
            flags.Sort();

            StringBuilder sb = new StringBuilder();
            for (Int32 i = 0; i <= flags.Count - 1; i++)
            {
                sb.Append(flags[i]);
                if (i != flags.Count - 1) sb.Append(", ");
            }

            // With no flags the box shows placeholder string 733 in gray.
            if (sb.Length == 0)
            {
                tbFlags.Text = infrastructure.LanguageManager.GetString(733);
                tbFlags.ForeColor = SystemColors.GrayText;
            }
            else
            {
                tbFlags.Text = sb.ToString();
                tbFlags.ForeColor = SystemColors.ControlText;
            }

            // More than six labels turn on a vertical scrollbar; the group caption shows the
            // count, or string 702 when there are none.
            if (flags.Count > 6) tbFlags.ScrollBars = ScrollBars.Vertical; else tbFlags.ScrollBars = ScrollBars.None;
            if (flags.Count > 0)
                this.gpFlags.Text = String.Format(getText("gpFlags.Count"), flags.Count);
            else
                this.gpFlags.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(702);

        }

        private void ShowKeywords(String rawKeywords)
        {
            // Keywords are split on commas and only empty pieces are dropped; pieces are not
            // trimmed, so "red, blue" yields "red" and " blue".
            List<String> values = new List<String>(rawKeywords.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            // Sorting then joining with ", " normalizes the list; for example "red,,blue" becomes
            // "blue, red".
            values.Sort();

            StringBuilder sb = new StringBuilder();
            for (Int32 i = 0; i <= values.Count - 1; i++)
            {
                sb.Append(values[i]);
                if (i != values.Count - 1) sb.Append(", ");
            }

            // With no keywords the box shows placeholder string 732 in gray.
            if (sb.Length == 0)
            {
                this.tbKeywords.Text = infrastructure.LanguageManager.GetString(732);
                this.tbKeywords.ForeColor = SystemColors.GrayText;
            }
            else
            {
                this.tbKeywords.Text = sb.ToString();
                this.tbKeywords.ForeColor = SystemColors.ControlText;
            }
            // The group caption shows the keyword count through the "gpKeywords.Count" format, or
            // string 710 when there are no keywords.
            if (values.Count > 0)
                this.gpKeywords.Text = String.Format(getText("gpKeywords.Count"), values.Count);
            else
                this.gpKeywords.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(710);
        }
    }
}
