/*
 * Fills the product editor's controls from the Product held in actualItem. It loads mainly the tab
 * page that is currently selected, so each page does its loading work when it is shown.
 * UpdateGUIData is the central path. It resolves which language to show, sets the controls that
 * apply to every tab, then dispatches on the selected page's Name to helpers such as showFlags,
 * ShowSEOData, preparePricesTab and the URL-reference builders. Warnings go to one panel, keyed by
 * tags such as "url", "disabledcategory" and "usedpricelist", so each check clears only its own
 * messages. Filling controls can fire change handlers, so the dataChanged flag read before the
 * fill is written back afterwards. ActualItem and ActualItemObject both read and write the same
 * actualItem field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.Windows.Forms;

using Quaretix;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Designer;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// A forLangID of -1 means "use the language selected in tbLangAttrs"; any other value is
        /// looked up through BusinessCore. Exceptions raised while filling are logged rather than
        /// rethrown, and the finally block always writes the end debug line and restores the
        /// default cursor, even when an error interrupts the fill.
        /// </summary>
        private void UpdateGUIData(int forLangID)
        {
            // Without an item there is nothing to show. The IsDisposed check stops a late call
            // from touching controls of an editor that has already been torn down.
            if (actualItem == null)
                return;
            if (IsDisposed)
                return;
            WriteDebug("ProductsCodebookEdit.UpdateGUIData start");
            
            #region 0. načtu UrlReferences
            // When a product is added from a template, the URL reference controls are built and
            // their files read here, whatever tab is selected. The urlControl null test makes
            // creation happen once; later calls only refresh the control.
            if (MasterEditForm.AddingByTemplate)
            {
                if (urlControl == null)
                {
                    // Any existing OtherUrlReferences controls are removed before new ones are
                    // created, so the old and new instances do not sit side by side on the tab
                    // pages.
                    removeUrlReferencesControls();
                    createUrlReferencesControls();
                    //prvotní kontrola url a zobrazení prípadných varování
                    checkUrlReferencesSpecialChars();
                    //načtení URLREFS ze souborového systému
                    urlControl.ReadAllFiles();
                    protectedUrlControl.ReadAllFiles();
                }

                urlControl.Refresh();
            }
            #endregion

            #region 1. disablobání tabulek u insertu
            // A product that is being inserted has no price history yet, so that page is taken out
            // of the price tab control; nothing in this method puts it back.
            if (actualItem.IsInserted)
            {
                tcPriceLists.TabPages.Remove(tpPriceHistory);
            }
            #endregion

            #region 2. otázka cirilice
            Quaretix.InShop.BusinessLayer.Language lang = null;
            // For -1, the ID and the Language object are both taken from tbLangAttrs, so they
            // describe the same selection. GetSelectedLanguageID can itself return -1 when no
            // language is selected, and the code below handles that.
            if (forLangID == -1)
            {
                forLangID = tbLangAttrs.GetSelectedLanguageID();
                lang = tbLangAttrs.GetSelectedLanguage();
            }
            else
            {
                lang = infrastructure.BusinessCore.GetLanguage(forLangID);
            }
            #endregion

            //přečíst aktuální flag zda jsou změny
            bool OldChanged = dataChanged;
            // VAT charge mode is editable only when the shop is a tax payer and the editor is not
            // read-only. The label explaining this restriction is shown only to non-payers.
            lblVATChargeModeOnlyForTaxPayers.Visible = !(Infrastructure.BusinessCore.PriceModule.IAmTaxPayer);
            cbVATChargeMode.Enabled = Infrastructure.BusinessCore.PriceModule.IAmTaxPayer && !ReadOnly;
            lblVATChargeMode.Enabled = Infrastructure.BusinessCore.PriceModule.IAmTaxPayer;


            Cursor.Current = Cursors.WaitCursor;
            try
            {
                try
                {
                    #region jazykové atributy
                    // Refreshes the language tabs from the product's language attributes before
                    // any language ID is read from them, so the selection reflects this product.
                    if (ActualItemObject.ProductBase.ProductBaseLangAttrs != null)
                    {
                        tbLangAttrs.RefreshLanguages(ActualItemObject.ProductBase.ProductBaseLangAttrs);
                    }
                    // Still -1 here means no language was selected. AddLangAttrs is called with
                    // the active language, and the ID is read again so the tab cases below work
                    // with whichever language is selected after that call.
                    if (forLangID == -1)
                    {
                        AddLangAttrs(infrastructure.BusinessCore.ActiveLanguage);
                        forLangID = tbLangAttrs.GetSelectedLanguageID();
                    }

                    else
                    {
                        leProductName.Enabled = true;
                        ProductBaseLangAttrs bla = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, forLangID);

                        // Besides a found attribute, this requires the name box to be neither
                        // disposed nor disposing, so a fill racing with teardown does not write
                        // into a dead control.
                        if (bla != null && !leProductName.IsDisposed && !leProductName.Disposing)
                        {
                            leProductName.Text = bla.Name;
                            leProductName.Enabled = true;
                        }
                    }
                    #endregion

                    #region skrývání/zobrazení komponent
                    // Components and standard products never show the components tab; any other
                    // type re-inserts it at TAB_COMPONENTS, so the index must stay valid for the
                    // tabs still present.
                    if (ActualItemObject.Type == (int)EnumProductType.ASSEMBLYCOMPONENT || ActualItemObject.Type == (int)EnumProductType.STANDARDPRODUCT)
                    {
                        // The IndexOf test guards the removal, so the page is removed only when it
                        // is actually present.
                        if (tcMain.TabPages.IndexOf(tpComponents) >= 0)
                            tcMain.TabPages.Remove(tpComponents);
                    }
                    else
                    {
                        // The page is inserted only when absent, so repeated calls never add it
                        // twice.
                        if (tcMain.TabPages.IndexOf(tpComponents) == -1)
                        {
                            tcMain.TabPages.Insert(TAB_COMPONENTS, tpComponents);
                        }
                    }
                    #endregion


                    TabPage actPage = tcMain.SelectedTab;

                    // Dispatch uses the tab pages' Name strings. Renaming a page in the designer
                    // makes its case stop matching, and that page then loads nothing here without
                    // any error.
                    switch (actPage.Name)
                    {
                        
                        #region info

                        case "tpInfo":
                            #region jazykové atributy
                            if (ActualItemObject.ProductBase.ProductBaseLangAttrs != null)
                                tbLangAttrs.RefreshLanguages(ActualItemObject.ProductBase.ProductBaseLangAttrs);

                            // With no language selected, the product name is cleared and locked,
                            // because there is no language record to edit.
                            if (forLangID == -1)
                            {
                                leProductName.Text = string.Empty;
                                leProductName.Enabled = false;
                            }
                            else
                            {
                                leProductName.Enabled = true;
                                ProductBaseLangAttrs bla = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(
                                    ActualItemObject.ProductBase.ProductBaseLangAttrs, forLangID);
                                if (bla != null)
                                {
                                    leProductName.Text = bla.Name;
                                    leProductName.Enabled = true;
                                }
                            }
                            #endregion


                            #region info -> vstupy - vyplnění
                            leCatalogueNumber.Text = ActualItemObject.CatalogueNumber;
                            // A missing manufacturer or supplier is shown as empty text rather
                            // than failing on a null reference.
                            leManufacturer.Text = ActualItemObject.Manufacturer != null ? ActualItemObject.Manufacturer.Name : string.Empty;
                            leSupplier.Text = ActualItemObject.Supplier != null ? ActualItemObject.Supplier.Name : string.Empty;
                            leMernaJednotka.Text = ActualItemObject.MeasurementUnit;
                            UpdateMeasureUnit();
                            leContentAmount.Value = ActualItemObject.ContentAmount;
                            // The content unit is picked by name, and the use-content combo is
                            // filled for that unit. This happens before showUseContentUnit, which
                            // selects an item in cbUseContentUnit.
                            cbContentAmountInUnit.SelectedItem = getContentAmountUnitByName(ActualItemObject.ContentAmountInUnit);
                            fillComboUseContentUnit(cbContentAmountInUnit.SelectedItem);
                            if (cbContentAmountInUnit.SelectedItem != null)
                            {
                                // The amount box shows the unit as its suffix; for example, a
                                // selected unit "ml" gives the format "{0} ml".
                                leContentAmount.SelectedCurrency = cbContentAmountInUnit.SelectedItem.ToString();
                                leContentAmount.CurrencyFormat = "{0} " + leContentAmount.SelectedCurrency;
                            }
                            showUseContentUnit();
                            lePriceAmount.Value = ActualItemObject.AmountUnit;
                            leUnitAmount.Value = ActualItemObject.PieceAmount;
                            // SelectedIndex is set straight from Type, so the combo's item order
                            // must match EnumProductType values. The main grouping entry is
                            // appended only for such products, and the count check stops it from
                            // being added again on later calls.
                            if (ActualItemObject.Type == (int)EnumProductType.MAINGROUPINGPRODUCT && cbType.Items.Count < 5)
                                cbType.Items.Add("Hlavní výrobek skupiny");
                            cbType.SelectedIndex = ActualItemObject.Type;
                            // The type of a main grouping product is locked. This method never
                            // re-enables cbType, so the lock stays for later products shown in the
                            // same editor.
                            if (ActualItemObject.Type == (int)EnumProductType.MAINGROUPINGPRODUCT)
                                cbType.Enabled = false;
                            cbKind.SelectedIndex = ActualItemObject.Kind;
                            leWarranty.Value = ActualItemObject.Guarantee;
                            // An AddedOn of DateTime.MinValue, or one before 1990, counts as unset
                            // and shows the picker's MinDate. For example, 1985-03-01 is replaced
                            // by MinDate.
                            if (ActualItemObject.AddedOn != DateTime.MinValue && ActualItemObject.AddedOn.Year >= 1990)
                                dtAddedOn.Value = ActualItemObject.AddedOn;
                            else
                                dtAddedOn.Value = dtAddedOn.MinDate;

                            leDeliveryTime.Value = ActualItemObject.DeliveryTime;
                            leVATRate.Text = ActualItemObject.VATRate == null ? string.Empty : ActualItemObject.VATRate.Description;
                            leItemsInStore.Value = ActualItemObject.AmountInStore;
                            if (ActualItemObject.NextSupply != DateTime.MinValue)
                                dtNextSupply.Value = ActualItemObject.NextSupply;
                            else
                                dtNextSupply.Value = DateTime.MinValue;
                            leMass.Value = ActualItemObject.Weight;
                            lePackageMass.Value = ActualItemObject.PackingWeight;
                            leLength.Value = ActualItemObject.Length;
                            leWidth.Value = ActualItemObject.Width;
                            leHeight.Value = ActualItemObject.Height;
                            lePackingLength.Value = ActualItemObject.PackingLength;
                            lePackingWidth.Value = ActualItemObject.PackingWidth;
                            lePackingHeight.Value = ActualItemObject.PackingHeight;
                            chkOversized.Checked = ActualItemObject.Oversized;
                            chkFragile.Checked = ActualItemObject.Fragile;
                            chkKeepUpside.Checked = ActualItemObject.KeepUpside;
                            leItemsInPackage.Value = ActualItemObject.PiecesInPackage;
                            cbOnePackage.Checked = ActualItemObject.AlwaysSeparatePack;
                            cbWholePackage.Checked = ActualItemObject.OnlySellWholePackages;
                            cbAllInOnePack.Checked = ActualItemObject.AllInOnePack;
                            cbSupportPartialPacking.Checked = ActualItemObject.SupportPartialPacking;
                            avleEAN.Text = ActualItemObject.EAN;
                            avleISBN.Text = ActualItemObject.ProductNo;
                            leComment.Text = ActualItemObject.Comment;
                            // Checks the flag list entries from the product's boolean properties.
                            showFlags();

                            // Adds or clears the warning about the product's categories each time
                            // the info tab is filled.
                            showDisabledCategoryWarningIfNecessary();
                            #endregion
                            break;
                        case "tpCategories":
                            #region categories
                            // The category tree is reloaded for the selected language on every
                            // visit, so category names follow the language tabs.
                            categoryTreeView.LoadTree(tbLangAttrs.GetSelectedLanguage());
                            ShowProductCategories();
                            #endregion
                            break;
                        #endregion
                        case "tpPrices":
                            #region prices
                            // The price list menu is rebuilt before the prices are shown, so it
                            // matches the buying and recommended price settings in force at that
                            // moment.
                            preparePricesTab();
                            ShowPrices();
                            // a price history on show is asked for again: the product may be another one
                            if (tcPriceLists.SelectedTab == tpPriceHistory)
                                StartInvokeGetPriceHistory();
                            #endregion
                            break;
                        #region description
                        case "tpDescription":
                            #region jazykové atributy
                            if (ActualItemObject.ProductBase.ProductBaseLangAttrs != null)
                                tbLangAttrs.RefreshLanguages(ActualItemObject.ProductBase.ProductBaseLangAttrs);
                            #endregion
                            // The two WYSIWYG editors are created lazily on the first visit to
                            // this tab. Both are tested through weDescription, so they are always
                            // created and initialised together.
                            if (weDescription == null)
                            {
                                CreateWysiwygEditors();
                                InitDescriptionEditor();
                                InitEnhancedDescriptionEditor();
                            }
                            // With no language selected, both editors and the keyword list are
                            // emptied and disabled. UpdateKeywordButtons runs after the list is
                            // disabled so the buttons follow its state.
                            if (forLangID == -1)
                            {
                                weDescription.XhtmlBodyCode = string.Empty;
                                weEnhancedDescription.XhtmlBodyCode = string.Empty;
                                weDescription.Enabled = false;
                                weEnhancedDescription.Enabled = false;
                                lbKeyWords.Enabled = false;
                                UpdateKeywordButtons();
                                lbKeyWords.Items.Clear();
                            }
                            else
                            {
                                ProductBaseLangAttrs bla = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(
                                ActualItemObject.ProductBase.ProductBaseLangAttrs, forLangID);
                                if (bla != null)
                                {
                                    // Records which language's descriptions are now loaded in the
                                    // editors.
                                    _descriptionsShownForLang = forLangID;

                                    // The product's images are written to the designer's temp
                                    // folder. Each editor gets its picture list and that folder as
                                    // root before its body code is assigned.
                                    HtmlImageHelper helper = new HtmlImageHelper(ActualItemObject,
                                        infrastructure,
                                        lang);
                                    EnsurePrevDescriptionImages(helper);
                                    string tempDir = infrastructure.DesignerPaths.Temp;
                                    helper.SaveImagesToDir(tempDir);
                                    weDescription.LocalImages = helper.GetDescriptionPictures();
                                    weDescription.LocalImagesRoot = tempDir;
                                    weEnhancedDescription.LocalImages = helper.GetEnhancedDescriptionPictures();
                                    weEnhancedDescription.LocalImagesRoot = tempDir;

                                    weDescription.XhtmlBodyCode = bla.Description;
                                    weEnhancedDescription.XhtmlBodyCode = bla.EnhancedDescription;
                                    weDescription.Enabled = !ReadOnly;
                                    weEnhancedDescription.Enabled = !ReadOnly;

                                    // BeginUpdate and EndUpdate suppress repaints while the list
                                    // is refilled. EndUpdate sits in finally so the list repaints
                                    // even if splitting the keywords throws.
                                    lbKeyWords.BeginUpdate();
                                    try
                                    {
                                        lbKeyWords.Items.Clear();
                                        // Keywords are stored as one comma-separated string. Empty
                                        // entries are dropped but spaces are kept; for example
                                        // "a,,b," gives "a" and "b", and "a, b" gives "a" and "
                                        // b".
                                        lbKeyWords.Items.AddRange(bla.Keywords.Split(
                                            new char[] { ',' },
                                            StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    finally
                                    {
                                        lbKeyWords.EndUpdate();
                                    }
                                    lbKeyWords.Enabled = !ReadOnly;
                                    UpdateKeywordButtons();
                                }
                            }
                            break;
                        #endregion
                        #region relations
                        case "tpRelations":
                            {
                            ShowProductRelations();
                            }
                            break;
                        #endregion
                        #region pictures
                        case "tpPictures":
                            // Product files are loaded from the SQL file system at Level1, keyed
                            // by IDProduct, only on the first visit. Later visits just refill the
                            // list box from what was loaded.
                            if (!PictureRead)
                            {
                                sqlFileSystem.LoadFilesFromLevel(SQLLevels.Level1, ActualItemObject.IDProduct);
                                PictureRead = true;
                            }
                            ShowImagesInListBox();
                            break;
                        #endregion
                        #region properties
                        case "tpProperties":
                            // A rowIndex of -1 and a propertyID of 0 mean no active parameter.
                            int rowIndex = -1;
                            int propertyID = 0;

                            // určím položku, která je aktivní
                            if (dgParameters.SelectedCells.Count > 0)
                            {
                                rowIndex = dgParameters.SelectedCells[0].RowIndex;

                                // A selected row at or beyond the parameter count, for example the
                                // grid's new-row line, is treated as no selection.
                                if (rowIndex >= ActualItemObject.ProductParameters.Count)
                                    rowIndex = -1;


                                // nastavím tento parametr a zároveň se zvýrazní odpovídající parametrická položka
                                if (rowIndex != -1)
                                {
                                    // The property ID comes from the item selected in
                                    // lbParameters, not from the grid row. It stays 0 when that
                                    // list has no ProductPropertyRefinement selected.
                                    ProductPropertyRefinement ppr = lbParameters.SelectedItem as ProductPropertyRefinement;

                                    if (ppr != null)
                                        propertyID = ppr.IDProperty;
                                }
                            }

                            ShowProductParameters(propertyID);
                            ShowProductSelectableParameters();
                            break;
                        #endregion
                        #region sale + discounts
                        case "tpDiscounts":
                            {
                                ShowProductActionDiscount();
                                chbDiscountsDisabled.Checked = ActualItemObject.DiscountsDisabled;
                                ShowDiscountToRecommendedPrice();
                                ShowMinimalMarginToBuyingPrice();
                                ShowMarginToBuyingPrice();
                                // The extra-pay control is ensured before its ActualProduct is
                                // assigned, so the assignment has a control to go to.
                                ensureProdExtraPay();
                                prodExtraPay.ActualProduct = ActualItemObject;
                            }
                            break;
                        #endregion
                        #region productComponents
                        case "tpComponents":
                            // Shows the product's assemblies, passing an empty int array.
                            ShowProductAssemblies(new int[0]);
                            break;
                        #endregion
                        #region SEO zálozka
                        case "tabSEO":
                            ShowSEOData();
                            break;
                        #endregion
                        case "tbOwnFields":
                            #region own attributes
                            // Own fields receive the whole item, then the language attributes for
                            // forLangID. When forLangID is still -1, the lookup uses -1 as it
                            // stands.
                            ownfields.LoadData(actualItem as Quaretix.InShop.BusinessLayer.ISObjectBase);
                            ProductBaseLangAttrs langAttrs = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(
                                ActualItemObject.ProductBase.ProductBaseLangAttrs, forLangID);

                            ownfields.RefreshLangData(langAttrs);
                            #endregion
                            break;
                        case "tpOtherRefers":
                            #region URLREFS
                            // Creates the URL reference controls only if they do not exist yet.
                            // Unlike the template branch above, this path does not call
                            // ReadAllFiles.
                            if (urlControl == null)
                            {
                                removeUrlReferencesControls();
                                createUrlReferencesControls();
                                //prvotní kontrola url a zobrazení prípadných varování
                                checkUrlReferencesSpecialChars();
                            }


                            urlControl.Refresh();

                            #endregion
                            break;
                        case "tpInternationalSale":
                            // Enum values are used directly as combo indexes, so the combo items
                            // must stay in the same order as the InternationalSale and
                            // VATChargeMode values.
                            cbInternationalSale.SelectedIndex = (int)ActualItemObject.InternationalSale;
                            cbVATChargeMode.SelectedIndex = (int)ActualItemObject.VATChargeMode;
                            break;
                        case "tpExternalCategorization":
                            {
                                tbGoogleCategory.Text = ActualItemObject.ExternalCategoryForGoogleCZ;
                                tbHeurekaCategory.Text = ActualItemObject.ExternalCategoryForHeurekaCZ;
                                tbGoogleSKCategory.Text = ActualItemObject.ExternalCategoryForGoogleSK;
                                tbHeurekaSKCategory.Text = ActualItemObject.ExternalCategoryForHeurekaSK;
                                tbZboziCZCategory.Text = ActualItemObject.ExternalCategoryForZboziCZ;
                                tbSizeID.Text = ActualItemObject.ExternalSizeID;
                            }
                            break;
                        case "tpLicenceCodes":
                            {
                                // The delivery mode is kept as a boolean attribute defaulting to
                                // false, that is, the code goes in the mail body. The two toggles
                                // are always set to opposite states.
                                bool sendAsPdf = ActualItemObject.GetBoolAttr("LicenceCodes.SendAsPdf", false);

                                tsSendCodeInBody.Checked = !sendAsPdf;
                                tsSendCodeAsPDFAttachment.Checked = sendAsPdf;

                                InvokeQueryLicenceCodes();
                            }
                            break;
                    }

                    //nastavíme zpět flag na původní hodnotu
                    dataChanged = OldChanged;
                }
                catch (Exception E1)
                {
                    // Any error from the fill is logged with the infrastructure and not shown
                    // further, so the editor stays open with partly filled controls.
                    ProtocolSender.Instance.LogException(E1, infrastructure);
                }
            }
            finally
            {
                WriteDebug("ProductsCodebookEdit.UpdateGUIData end");
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// With no content unit selected, or with a use-content unit that MeasurementUnitConverter
        /// maps to null, the first entry of cbUseContentUnit is selected.
        /// </summary>
        private void showUseContentUnit()
        {
            if (cbContentAmountInUnit.SelectedItem != null)
            {
                double value = ActualItemObject.UseContentUnitsCount;
                // A count of zero or below is shown as 1; for example, 0 becomes 1 and -2 becomes
                // 1.
                if (value<=0)
                    value = 1;
                ContentUnitWithAmount suggestedUnit = new ContentUnitWithAmount
                {
                    Unit = MeasurementUnitConverter.ToUnit(ActualItemObject.UseContentUnit),
                    Amount = value
                };
                if (suggestedUnit.Unit != null)
                    cbUseContentUnit.SelectedItem = suggestedUnit;
                else
                    cbUseContentUnit.SelectedIndex = 0;
            }
            else
                cbUseContentUnit.SelectedIndex = 0;
        }

        /// <summary>
        /// A hidden category takes priority over a sale-forbidden one, and both use the
        /// "disabledcategory" key. If neither applies, only warnings under that key are cleared.
        /// </summary>
        private void showDisabledCategoryWarningIfNecessary()
        {
            DisabledCategoryCheckResult checkRes = CheckDisabledCategories();
            if (checkRes.IsInHiddenCategory)
                warningPanel1.AddWarning(getText("warningProductInHiddenCategory"), null, null, "disabledcategory");
            else if (checkRes.IsInSaleForbiddenCategory)
                warningPanel1.AddWarning(getText("warningProductInSaleForbiddenCategory"), null, null, "disabledcategory");
            else
                warningPanel1.ClearAll("disabledcategory");
        }

        //nastaví checked flag ve vysouvacím seznamu flagů
        private void showFlags()
        {
            // The rule warning button appears only when the product save rules exist, are not
            // empty and contain flags.
            SaveRulesList flags = InstanceInfo.Infrastructure.BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
            btnRuleOnSignsWarning.Visible = flags != null && flags.Count > 0 && flags.ContainsFlags();

            // Each property is written to its matching item. Flags that are missing from lbFlags
            // are skipped inside SetFlagInList.
            SetFlagInList(ProductFlag.Action, ActualItemObject.Action);
            SetFlagInList(ProductFlag.Hidden, ActualItemObject.Hidden);
            SetFlagInList(ProductFlag.New, ActualItemObject.New);
            SetFlagInList(ProductFlag.NotInStore, ActualItemObject.NotInStore);
            SetFlagInList(ProductFlag.Preparing, ActualItemObject.Preparing);
            SetFlagInList(ProductFlag.PriceHidden, ActualItemObject.PriceHidden);
            SetFlagInList(ProductFlag.Sale, ActualItemObject.Sale);
            SetFlagInList(ProductFlag.SaleForbidden, ActualItemObject.SaleForbidden);
            SetFlagInList(ProductFlag.Sign1, ActualItemObject.Sign1);
            SetFlagInList(ProductFlag.Sign2, ActualItemObject.Sign2);
            SetFlagInList(ProductFlag.Sign3, ActualItemObject.Sign3);
            SetFlagInList(ProductFlag.Sign4, ActualItemObject.Sign4);
            SetFlagInList(ProductFlag.Sign5, ActualItemObject.Sign5);
            SetFlagInList(ProductFlag.Sign6, ActualItemObject.Sign6);
            SetFlagInList(ProductFlag.Sign7, ActualItemObject.Sign7);
            SetFlagInList(ProductFlag.Sign8, ActualItemObject.Sign8);
            SetFlagInList(ProductFlag.Sign9, ActualItemObject.Sign9);
            SetFlagInList(ProductFlag.Sign10, ActualItemObject.Sign10);
            SetFlagInList(ProductFlag.Tip, ActualItemObject.Tip);
            SetFlagInList(ProductFlag.FreeShipping, ActualItemObject.FreeShipping);
            SetFlagInList(ProductFlag.FreeShippingForOrder, ActualItemObject.FreeShippingForOrder);
            SetFlagInList(ProductFlag.Forbidden, ActualItemObject.Forbidden);
            SetFlagInList(ProductFlag.XmlForbidden, ActualItemObject.XMLForbidden);
        }

        /// <summary>
        /// Disposes the OtherUrlReferences controls found on the file tab pages and clears both
        /// fields. createUrlReferencesControls and the UpdateGUIData paths use the null fields as
        /// the sign to rebuild.
        /// </summary>
        private void removeUrlReferencesControls()
        {
            foreach (var tb in tpPublicFiles.Controls)
            {
                if (tb is OtherUrlReferences)
                {
                    tpOtherRefers.Controls.Remove((Control)tb);
                    ((Control)tb).Dispose();
                }
            }
            urlControl = null;

            foreach (var tb in tpProtectedFiles.Controls)
            {
                if (tb is OtherUrlReferences)
                {
                    tpOtherRefers.Controls.Remove((Control)tb);
                    ((Control)tb).Dispose();
                }
            }
            protectedUrlControl = null;
        }

        /// <summary>
        /// Builds two reference editors for the same product: one on the public files page, and one
        /// with OnlyProtected set on the protected files page. Both carry the editor's ReadOnly
        /// state and share one change handler.
        /// </summary>
        private void createUrlReferencesControls()
        {
            urlControl = new Quaretix.InShop.Designer.UrlReferences.OtherUrlReferences(infrastructure, ActualItemObject);
            urlControl.ReadOnly = ReadOnly;
            tpPublicFiles.Controls.Add(urlControl);
            urlControl.Dock = DockStyle.Fill;
            urlControl.BringToFront();
            tpPublicFiles.Refresh();
            urlControl.UpdateData();
            // The handler is attached after UpdateData, so a DataChanged raised during the initial
            // fill does not reach the editor.
            urlControl.DataChanged += new EventHandler(urlControl_DataChanged);


            protectedUrlControl = new Quaretix.InShop.Designer.UrlReferences.OtherUrlReferences(infrastructure, ActualItemObject);
            protectedUrlControl.ReadOnly = ReadOnly;
            protectedUrlControl.OnlyProtected = true;
            tpProtectedFiles.Controls.Add(protectedUrlControl);
            protectedUrlControl.Dock = DockStyle.Fill;
            tpProtectedFiles.Refresh();
            protectedUrlControl.UpdateData();
            protectedUrlControl.DataChanged += new EventHandler(urlControl_DataChanged);
        }

        /// <summary>
        /// Writes nothing when Infrastructure is null.
        /// </summary>
        void WriteDebug(string msg)
        {
            if (Infrastructure != null)
            {
                Infrastructure.WriteDebug(msg);
            }
        }

        /// <summary>
        /// The menu is cleared and rebuilt on each call. The end price item is always present; the
        /// buying and recommended items are added only when the price module uses those prices.
        /// </summary>
        private void preparePricesTab()
        {
            stripSelectPriceList.DropDownItems.Clear();
            stripSelectPriceList.DropDownItems.Add(stripEndPrice);
            if (infrastructure.BusinessCore.PriceModule.UsingBuyingPrice)
                stripSelectPriceList.DropDownItems.Add(stripBuying);
            if (infrastructure.BusinessCore.PriceModule.UsingRecommendedPrice)
                stripSelectPriceList.DropDownItems.Add(stripRecPrice);
        }

        /// <summary>
        /// A change in either URL control marks the editor as changed, then checks again for
        /// forbidden characters.
        /// </summary>
        private void urlControl_DataChanged(object Sender, EventArgs e)
        {
            this.DataChanged();
            checkUrlReferencesSpecialChars();
        }
        

        /// <summary>
        /// Scans the FileList of every public reference, then every protected one. The first entry
        /// containing any listed character, for example "a:b" with ':', shows a strong warning and
        /// returns early. Only when no entry matches is the "url" warning cleared.
        /// </summary>
        private void checkUrlReferencesSpecialChars()
        {
            for (int i = 0; i < ActualItemObject.OtherUrlReferences.Count; i++)
            {
                URLReference urlRef = ActualItemObject.OtherUrlReferences[i];
                if (urlRef.FileList.IndexOfAny(new char[] { '\\', '/', '?', '&', '@', '#', '|', '"', '%', '*', '+', ':' }) != -1)
                {
                    showUrlWarning(getText("urlreferences.warning.SpecialChars"));
                    return;
                }
            }
            for (int i = 0; i < ActualItemObject.ProtectedUrlReferences.Count; i++)
            {
                URLReference protectedUrlRef = ActualItemObject.ProtectedUrlReferences[i];
                if (protectedUrlRef.FileList.IndexOfAny(new char[] { '\\', '/', '?', '&', '@', '#', '|', '"', '%', '*', '+', ':' }) != -1)
                {
                    showUrlWarning(getText("urlreferences.warning.SpecialChars"));
                    return;
                }
            }
            hideUrlWarning();
        }

        private void showUrlWarning(string msg)
        {
            warningPanel1.AddStrongWarning(msg, null, null, "url");
        }

        private void hideUrlWarning()
        {
            warningPanel1.ClearAll("url");
        }

        private void hideDescriptionWarning()
        {
            warningPanel1.ClearAll("description");
        }

        /// <summary>
        /// Prefixes the key with "ProductsCodebookEdit." and lets the language manager pick the
        /// text form for the given count.
        /// </summary>
        private string getCountString(string key, int count)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetCountString("ProductsCodebookEdit." + key, count);
        }

        /// <summary>
        /// The count-dependent text is then formatted with the allowed count as {0} and the licence
        /// as {1}, and shown under the "usedpricelist" key.
        /// </summary>
        private void showUsedPriceListsRestrictionWarning(int maxAllowedCount)
        {
            String msg = getCountString("Restriction.UsedPriceList.Warning", maxAllowedCount);
            msg = string.Format(msg, maxAllowedCount, MSRestrictions.Instance.Licence);
            warningPanel1.AddStrongWarning(msg, null, null, "usedpricelist");
        }

        private void hideUsedPriceListsRestrictionWarning()
        {
            warningPanel1.ClearAll("usedpricelist");
        }

        /// <summary>
        /// Change events are locked while the SEO controls are filled, so loading does not count as
        /// an edit. The unlock sits in finally, and any error is logged.
        /// </summary>
        private void ShowSEOData()
        {
            lockEvents();
            try
            {
                if (ActualItemObject.ProductBase.ProductBaseLangAttrs != null)
                    tbLangAttrs.RefreshLanguages(ActualItemObject.ProductBase.ProductBaseLangAttrs);

                // With no language selected, every SEO field is emptied and the editable boxes are
                // disabled.
                if (tbLangAttrs.GetSelectedLanguageID() == -1)
                {
                    avleEnhancedProductName.Text = string.Empty;
                    leProductName.Text = string.Empty;
                    tbFriendlyName.Text = string.Empty;
                    tbTitle.Text = string.Empty;
                    tbOldUrl.Text = string.Empty;
                    tbFriendlyName.Enabled = false;
                    tbTitle.Enabled = false;
                    tbOldUrl.Enabled = false;
                    tbPageDescription.Text = string.Empty;
                    chbFriendlyNameEnabled.Checked = false;
                    chbTitleEnabled.Checked = false;
                    lbKeyWords.Enabled = false;
                    UpdateKeywordButtons();
                    lbKeyWords.Items.Clear();
                }
                else
                {
                    ProductBaseLangAttrs bla = (ProductBaseLangAttrs)
                        tbLangAttrs.GetLanguageAttribute(
                            ActualItemObject.ProductBase.ProductBaseLangAttrs,
                            tbLangAttrs.GetSelectedLanguageID());

                    avleEnhancedProductName.Text = bla.EnhancedName;
                    leProductName.Text = bla.Name;
                    tbFriendlyName.Text = bla.FriendlyName;
                    tbTitle.Text = bla.Title;
                    tbOldUrl.Text = bla.OldUrl;
                    tbPageDescription.Text = bla.PageDescription;
                    // Each enable checkbox is ticked only when its value is not empty, and the
                    // matching box follows it; for example, an empty Title leaves tbTitle
                    // unchecked and disabled.
                    chbFriendlyNameEnabled.Checked = bla.FriendlyName != string.Empty;
                    chbTitleEnabled.Checked = bla.Title != string.Empty;
                    tbTitle.Enabled = chbTitleEnabled.Checked;
                    tbOldUrl.Enabled = true;
                    tbFriendlyName.Enabled = chbFriendlyNameEnabled.Checked;

                    lbKeyWords.BeginUpdate();
                    try
                    {
                        lbKeyWords.Items.Clear();
                        lbKeyWords.Items.AddRange(bla.Keywords.Split(
                            new char[] { ',' },
                            StringSplitOptions.RemoveEmptyEntries));
                    }
                    finally
                    {
                        lbKeyWords.EndUpdate();
                    }
                    lbKeyWords.Enabled = !ReadOnly;
                    UpdateKeywordButtons();

                }

            }
            catch (Exception E1)
            {
                ProtocolSender.Instance.LogException(E1, infrastructure);
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// A flag missing from the list gives -1 from IndexOf and is ignored.
        /// </summary>
        private void SetFlagInList(ProductFlag flag, bool value)
        {
            int idx = lbFlags.Items.IndexOf(flag);
            if (idx >= 0)
                lbFlags.SetItemChecked(idx, value);
        }

        public bool IsURL(string text)
        {
            return text.ToLower().StartsWith("http:");
        }


        #region IAcceptIntegratedModuleEditor Members
        /// <summary>
        /// ActualItem and ActualItemObject share actualItem. ActualItemObject returns null when the
        /// item is not a Product.
        /// </summary>
        public BaseBusinessObject ActualItem { get { return actualItem; } set { actualItem = value; } }
        /// <summary>
        /// aktuální objekt, se kterým se zrovna pracuje
        /// </summary>
        public Product ActualItemObject
        {
            get { return actualItem as Product; }
            set
            {
                actualItem = value;
            }
        }

        /// <summary>
        /// Readable from outside, but settable only inside this class.
        /// </summary>
        public BaseBusinessObject CreatedItem
        {
            get;
            private set;
        }
        #endregion
    }
}
