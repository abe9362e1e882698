/*
 * Event handlers of a product editor control that copy values from form controls into the product
 * being edited (ActualItemObject) and then call DataChanged to mark the edit. Most handlers first
 * check that a product is loaded and that the shared eventsDisabled flag is off, so control
 * changes made while the flag is set are not written back. Exceptions are logged through
 * ProtocolSender and not rethrown. Several handlers also reshape the form: product type and kind
 * show or hide the components and licence-codes tabs, flags raise save-rule warnings and keep the
 * two free-shipping flags consistent, and category tree checks add or remove the product's
 * category links. Keywords are held as list box items and written back as one comma-joined string
 * on the language attributes selected in tbLangAttrs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules
{
	public partial class ProductsCodebookEdit : System.Windows.Forms.UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// Copies the piece-amount editor into PieceAmount and marks the product changed. The same
        /// guard, copy and notify steps repeat in the value handlers below: nothing is written when
        /// no product is loaded or while eventsDisabled is set.
        /// </summary>
        private void leUnitAmount_OnValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.PieceAmount = leUnitAmount.Value;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// The price-amount editor feeds the AmountUnit property.
        /// </summary>
        private void lePriceAmount_OnValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.AmountUnit = lePriceAmount.Value;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        private void cbType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Button visibility is computed before the eventsDisabled check, so it also
                // follows a product loaded into the form programmatically. The casts assume the
                // combo box items are in the same order as the EnumProductType values.
                btnConfigure.Visible = ActualItemObject != null && ((EnumProductType)cbType.SelectedIndex == EnumProductType.Set || (EnumProductType)cbType.SelectedIndex == EnumProductType.Composition);

                if (ActualItemObject != null && !eventsDisabled)
                {
                    // A new type is stored only if CheckAssembliesForProductTypeAssembly accepts
                    // it; otherwise the combo box is set back to the stored type, which re-enters
                    // this handler with that type.
                    if (CheckAssembliesForProductTypeAssembly((EnumProductType)cbType.SelectedIndex))
                    {
                        ActualItemObject.Type = (short)cbType.SelectedIndex;
                        DataChanged();
                    }
                    else
                    {
                        cbType.SelectedIndex = (int)ActualItemObject.Type;
                    }

                    // Components and standard products have no components, so their tab is
                    // removed; other types get the tab back at its fixed position.
                    if (ActualItemObject.Type == (int)EnumProductType.ASSEMBLYCOMPONENT || ActualItemObject.Type == (int)EnumProductType.STANDARDPRODUCT)
                    {
                        // The IndexOf guards make repeated calls harmless: the tab is removed only
                        // when present and inserted only when absent, so it never appears twice.
                        if (tcMain.TabPages.IndexOf(this.tpComponents) >= 0)
                            tcMain.TabPages.Remove(this.tpComponents);
                    }
                    else
                    {
                        if (tcMain.TabPages.IndexOf(this.tpComponents) == -1)
                            tcMain.TabPages.Insert(TAB_COMPONENTS, this.tpComponents);
                    }
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        private void cbKind_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // With no product the handler returns before the tab logic as well, so the
                // licence-codes tab is left as it was.
                if (ActualItemObject == null)
                    return;

                if (!eventsDisabled)
                {
                    // As with the type combo box, the selected index is cast directly to the
                    // stored kind value.
                    ActualItemObject.Kind = (short)cbKind.SelectedIndex;
                    DataChanged();
                }

                // The licence-codes tab appears only for electronic goods. The tab is adjusted even
                // while events are disabled, so it follows the loaded product.
                if (ActualItemObject.Kind == (int)EnumProductKind.ELECTRONICGOODS)
                {
                    if (tcMain.TabPages.IndexOf(this.tpLicenceCodes) == -1)
                        tcMain.TabPages.Add(this.tpLicenceCodes);
                }
                else
                {
                    if (tcMain.TabPages.IndexOf(this.tpLicenceCodes) != -1)
                        tcMain.TabPages.Remove(this.tpLicenceCodes);
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Stores the date picker value as the product's AddedOn date.
        /// </summary>
        private void dtAddedOn_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.AddedOn = dtAddedOn.Value;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Copies the stock editor into AmountInStore.
        /// </summary>
        private void leItemsInStore_OnValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.AmountInStore = leItemsInStore.Value;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Copies the mass editor into Weight; the package mass handler below writes PackingWeight
        /// the same way.
        /// </summary>
        private void leMass_OnValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.Weight = leMass.Value;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        private void lePackageMass_OnValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.PackingWeight = lePackageMass.Value;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Stores pieces per package; cbWholePackage_CheckedChanged reads this value when it
        /// converts the unit amount.
        /// </summary>
        private void leItemsInPackage_OnValueChanged(object sender, System.EventArgs e)
        {
            if (ActualItemObject != null && !eventsDisabled)
            {
                ActualItemObject.PiecesInPackage = leItemsInPackage.Value;
                DataChanged();
            }
        }

        /// <summary>
        /// Copies the one-package checkbox into AlwaysSeparatePack.
        /// </summary>
        private void cbOnePackage_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.AlwaysSeparatePack = cbOnePackage.Checked;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Switches whole-package selling and converts the unit amount between pieces and packages,
        /// rounding up. Example with 12 pieces per package: checking turns 30 into Math.Ceiling(30
        /// / 12) = 3, and unchecking turns 3 into 3 * 12 = 36, so converting there and back can
        /// raise the amount.
        /// </summary>
        private void cbWholePackage_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject != null && !eventsDisabled)
                {
                    ActualItemObject.OnlySellWholePackages = cbWholePackage.Checked;

                    UpdateMeasureUnit();

                    // Conversion needs both the stored package size and the stored piece amount to
                    // be positive; the value converted is the one in the editor. The inner
                    // PiecesInPackage checks repeat this outer condition.
                    if (ActualItemObject.PiecesInPackage > 0 && ActualItemObject.PieceAmount > 0)
                    {
                        if (ActualItemObject.OnlySellWholePackages)
                        {
                            if (ActualItemObject.PiecesInPackage > 0)
                                leUnitAmount.Value = Math.Ceiling(leUnitAmount.Value / ActualItemObject.PiecesInPackage);
                        }
                        else
                        {
                            if (ActualItemObject.PiecesInPackage > 0)
                                leUnitAmount.Value = Math.Ceiling(leUnitAmount.Value * ActualItemObject.PiecesInPackage);
                        }
                    }

                    DataChanged();
                }

                // Runs even while events are disabled: the package-size field turns light salmon
                // when whole-package selling is on but the field is empty, as a visual cue that
                // the package size is missing.
                this.leItemsInPackage.BackColor = (cbWholePackage.Checked && String.IsNullOrEmpty(leItemsInPackage.Text)) ? Color.LightSalmon : Color.White;
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Writes AllInOnePack and marks the product changed when events are enabled.
        /// </summary>
        private void cbAllInOnePack_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!eventsDisabled)
                {
                    ActualItemObject.AllInOnePack = cbAllInOnePack.Checked;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Copies the partial-packing checkbox into SupportPartialPacking and marks the product
        /// changed.
        /// </summary>
        private void cbSupportPartialPacking_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                ActualItemObject.SupportPartialPacking = cbSupportPartialPacking.Checked;
                DataChanged();
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Looks for a product save rule whose TargetProperty equals the flag's enum name, ignoring
        /// case; for example flag Hidden matches a rule targeting "hidden". Returns false with
        /// saveRule null when there are no product rules or none matches. The rule list is fetched
        /// from the business core on every call.
        /// </summary>
        private bool IsFlagAffectedBySaveRules(ProductFlag flag, out SaveRule saveRule)
        {
            SaveRulesList list = InstanceInfo.Infrastructure.BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
            saveRule = null;
            if (list.Count > 0)
            {
                // Find takes the first rule that matches; a null result means none did, which the
                // return value reports.
                saveRule = list.Find(item => String.Compare(item.TargetProperty, flag.ToString(), true) == 0);
                return saveRule != null;
            }
            else
                return false;
        }

        /// <summary>
        /// Picks a warning text by the kind of the matching rule, tested in this order: a
        /// SwitchCaseSaveRule gets the multiple-rules message, then a rule with a parent level
        /// names the category path, then a rule with a parent property names that property, and any
        /// other rule gets the plain message. Because of that order, a SwitchCaseSaveRule is
        /// reported as multiple rules even when it also has a parent level.
        /// </summary>
        private void showWarningAffectedBySaveRulesIfNeeded(ProductFlag flag)
        {
            SaveRule affectingSaveRule;
            if (IsFlagAffectedBySaveRules(flag, out affectingSaveRule))
            {
                string flagName = getFlagName(flag);
                string warningMessage;
                if (affectingSaveRule is SwitchCaseSaveRule)
                {
                    warningMessage = String.Format(getText("warningFlagIsAffectedByMultipleSaveRules"), flagName);
                }
                else if (affectingSaveRule.ParentLevel != null)
                    warningMessage = String.Format(getText("warningFlagIsAffectedBySaveRuleOnCategory"), flagName, affectingSaveRule.ParentLevel.LevelPathWithoutRoot);
                else if (affectingSaveRule.ParentProperty != null)
                {
                    warningMessage = String.Format(getText("warningFlagIsAffectedBySaveRuleOnProperty"), flagName, affectingSaveRule.ParentProperty.Name);
                }
                else
                    warningMessage = String.Format(getText("warningFlagIsAffectedBySaveRule"), flagName);

                // The warning is added as a temporary light warning tagged "saverule" with a
                // 15-second time span.
                warningPanel1.AddTempLightWarning(warningMessage, null, null, "saverule", new TimeSpan(0, 0, 15));
            }
        }

        /// <summary>
        /// ItemCheck fires before the list changes its check state, so the handler reads the new
        /// state from e.NewValue. In read-only mode, setting NewValue back to CurrentValue cancels
        /// the toggle.
        /// </summary>
        private void lbFlags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (_readOnly)
                {
                    e.NewValue = e.CurrentValue;
                    return;
                }
                // The list items are ProductFlag values, so the item at e.Index is cast straight
                // to the flag.
                ProductFlag flag = (ProductFlag)lbFlags.Items[e.Index];

                // The save-rule warning is shown before the change is applied, whichever way the
                // box is toggled.
                showWarningAffectedBySaveRulesIfNeeded(flag);

                // Each case writes the product property of the same name (XmlForbidden maps to
                // XMLForbidden). A flag without a case is neither written nor reported through
                // DataChanged.
                switch (flag)
                {
                    case ProductFlag.Action:
                        ActualItemObject.Action = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Hidden:
                        ActualItemObject.Hidden = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.New:
                        ActualItemObject.New = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.NotInStore:
                        ActualItemObject.NotInStore = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Preparing:
                        ActualItemObject.Preparing = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.PriceHidden:
                        ActualItemObject.PriceHidden = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sale:
                        ActualItemObject.Sale = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.SaleForbidden:
                        ActualItemObject.SaleForbidden = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign1:
                        ActualItemObject.Sign1 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign2:
                        ActualItemObject.Sign2 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign3:
                        ActualItemObject.Sign3 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign4:
                        ActualItemObject.Sign4 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign5:
                        ActualItemObject.Sign5 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign6:
                        ActualItemObject.Sign6 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign7:
                        ActualItemObject.Sign7 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign8:
                        ActualItemObject.Sign8 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign9:
                        ActualItemObject.Sign9 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Sign10:
                        ActualItemObject.Sign10 = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.Tip:
                        ActualItemObject.Tip = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    // FreeShippingForOrder depends on FreeShipping: clearing FreeShipping also
                    // clears FreeShippingForOrder in the list.
                    case ProductFlag.FreeShipping:
                        ActualItemObject.FreeShipping = e.NewValue == CheckState.Checked;
                        if (!ActualItemObject.FreeShipping)
                            SetFlagInList(ProductFlag.FreeShippingForOrder, false);

                        DataChanged();
                        break;

                    // The reverse link: setting FreeShippingForOrder also sets FreeShipping in the
                    // list.
                    case ProductFlag.FreeShippingForOrder:
                        ActualItemObject.FreeShippingForOrder = e.NewValue == CheckState.Checked;

                        if (ActualItemObject.FreeShippingForOrder)
                            SetFlagInList(ProductFlag.FreeShipping, true);

                        DataChanged();
                        break;

                    case ProductFlag.Forbidden:
                        ActualItemObject.Forbidden = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                    case ProductFlag.XmlForbidden:
                        ActualItemObject.XMLForbidden = e.NewValue == CheckState.Checked;
                        DataChanged();
                        break;

                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// On leaving the name field, trims the text and stores it on the language attributes for
        /// the language selected in tbLangAttrs. The read-only check comes before the trim, so a
        /// read-only view leaves the text as it is.
        /// </summary>
        private void leProductName_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;

                leProductName.Text = leProductName.Text.Trim();

                if (ActualItemObject == null)
                    return;

                // Looks up the product's name attributes for the selected language tab.
                ProductBaseLangAttrs attrs = (ProductBaseLangAttrs) tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());

                // When they are missing, attributes are added for the infrastructure's active
                // language, the language tabs are refreshed and the lookup is run again. If the
                // selected language is not the active one, attrs can still be null and the else
                // branch below is used.
                if (attrs == null && ActualItemObject != null) // pokud nebyl jazyk nastaven, protoze na produktu je defaultni, ktery nebyl zvolen
                {
                    ActualItemObject.AddNewProductAttrs(InstanceInfo.Infrastructure.ActiveLanguage);
                    tbLangAttrs.RefreshLanguages(ActualItemObject.ProductBase.ProductBaseLangAttrs);
                    attrs = (ProductBaseLangAttrs) tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                }

                if (attrs != null)
                {
                    // DataChanged is raised only when the name really differs, so leaving the
                    // field unchanged does not mark the product modified.
                    if (attrs.Name != leProductName.Text)
                    {
                        attrs.Name = leProductName.Text;
                        // The product's own Name is also updated, but only when it is non-null and
                        // the product's selected language attributes are for the language being
                        // edited, so editing another language does not replace it.
                        if (ActualItemObject.Name != null && ActualItemObject.ProductBase.SelectedProductLangAttrs.IDLanguage == tbLangAttrs.GetSelectedLanguageID())
                            ActualItemObject.Name = leProductName.Text;
                        DataChanged();
                    }
                }
                else
                {
                    // Without language attributes, the trimmed text goes straight to the product's
                    // Name, provided Name is already set.
                    if (ActualItemObject.Name != null)
                    {
                        ActualItemObject.Name = leProductName.Text;
                        DataChanged();
                    }
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Trims the catalogue number and stores it only when it differs, so leaving an unchanged
        /// field does not mark the product modified.
        /// </summary>
        private void leCatalogueNumber_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (ActualItemObject == null)
                    return;

                if (this.ReadOnly)
                    return;

                leCatalogueNumber.Text = leCatalogueNumber.Text.Trim();

                if (ActualItemObject.CatalogueNumber != leCatalogueNumber.Text)
                {
                    ActualItemObject.CatalogueNumber = leCatalogueNumber.Text;
                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Opens the VAT rate codebook for selection and applies the result only when exactly one
        /// object comes back; zero or several leave the product unchanged. The text box shows the
        /// rate's Description.
        /// </summary>
        private void btnSelectVATRate_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;

                List<BaseBusinessObject> objs = CodebookHelper.ShowCodebookForSelection(false, new VATRatesCodebook(), infrastructure);

                if (objs.Count == 1)
                {
                    ActualItemObject.VATRate = (VATRate) objs[0];
                    leVATRate.Text = ActualItemObject.VATRate.Description;

                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Same selection pattern for the manufacturer; the text box shows the manufacturer's Name.
        /// </summary>
        private void btnSelectManufacturer_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;

                List<BaseBusinessObject> objs = CodebookHelper.ShowCodebookForSelection(false, new ManufacturersCodebook(), infrastructure);

                if (objs.Count == 1)
                {
                    ActualItemObject.Manufacturer = (Manufacturer) objs[0];
                    leManufacturer.Text = ActualItemObject.Manufacturer.Name;

                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Same selection pattern for the supplier; the text box shows the supplier's Name.
        /// </summary>
        private void btnSelectSupplier_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;

                List<BaseBusinessObject> objs = CodebookHelper.ShowCodebookForSelection(false, new SuppliersCodebook(), infrastructure);

                if (objs.Count == 1)
                {
                    ActualItemObject.Supplier = (Supplier) objs[0];
                    leSupplier.Text = ActualItemObject.Supplier.Name;

                    DataChanged();
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }


        /// <summary>
        /// Mirrors the product's category links into the tree: each linked level's node is checked,
        /// the main category in bold and underlined, the others in bold, and EnsureVisible expands
        /// their parents. Levels with no node in the tree are skipped.
        /// </summary>
        private void ShowProductCategories()
        {
            // Setting node.Checked raises AfterCheck; with this flag set,
            // categoryTreeView_AfterCheck returns at once, so the sync does not add or remove
            // category links or call DataChanged.
            disableCategoryCheckEvent = true;
            categoryTreeView.BeginUpdate();
            try
            {
                categoryTreeView.ClearCheckBoxes();
                TreeNode node = null;
                for (int i = 0; i < ActualItemObject.Inlevels.Count; i++)
                {
                    Inlevels inlevel = ActualItemObject.Inlevels[i];

                    node = categoryTreeView.GetLevelNode(inlevel.Level.IDLevel);

                    if (node != null)
                    {
                        node.Checked = true;
                        if (inlevel.IsMain)
                            node.NodeFont = new Font(node.NodeFont, FontStyle.Bold | FontStyle.Underline);
                        else
                            node.NodeFont = new Font(node.NodeFont, FontStyle.Bold);
                        node.EnsureVisible();
                    }
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
            finally
            {
                categoryTreeView.EndUpdate();
            }
            disableCategoryCheckEvent = false;
        }

        /// <summary>
        /// Result of CheckDisabledCategories: two flags that start false.
        /// </summary>
        class DisabledCategoryCheckResult
        {
            public DisabledCategoryCheckResult()
            {
                this.IsInHiddenCategory = this.IsInSaleForbiddenCategory = false;
            }

            public bool IsInSaleForbiddenCategory { get; set; }

            public bool IsInHiddenCategory { get; set; }
        }

        /// <summary>
        /// Scans every category link of the product. It counts as in a sale-forbidden category when
        /// either the link or its level is marked so, and likewise for hidden. A flag is only ever
        /// set to true, so with no links both stay false.
        /// </summary>
        private DisabledCategoryCheckResult CheckDisabledCategories()
        {
            DisabledCategoryCheckResult result = new DisabledCategoryCheckResult();

            for (int i = 0; i < ActualItemObject.Inlevels.Count; i++)
            {
                Inlevels inlevel = ActualItemObject.Inlevels[i];

                if (inlevel.SaleForbidden || inlevel.Level.IsSaleForbidden)
                {
                    result.IsInSaleForbiddenCategory = true;
                }
                if (inlevel.Hidden || inlevel.Level.IsHidden())
                {
                    result.IsInHiddenCategory = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Cancelling the check in read-only mode keeps the tree matching the product's stored
        /// categories.
        /// </summary>
        private void categoryTreeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (ReadOnly)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Adds a category link when a node is checked and removes it when unchecked. It does
        /// nothing while ShowProductCategories is syncing or in read-only mode. The wait cursor is
        /// restored in finally, even after an exception.
        /// </summary>
        private void categoryTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (disableCategoryCheckEvent || _readOnly)
                return;

            Cursor.Current = Cursors.WaitCursor;
            try
            {

                if (e.Node.Checked)
                {
                    Level level = categoryTreeView.GetLevel(e.Node);

                    if (level != null)
                        ActualItemObject.AddNewLevel(level);
                }
                else // odeber
                {
                    Level level = categoryTreeView.GetLevel(e.Node);

                    if (level != null)
                    {
                        // The link to remove is found by IDLevel; the loop stops at the first
                        // match.
                        int index = -1;

                        for (int i = 0; i < ActualItemObject.Inlevels.Count; i++)
                            if (ActualItemObject.Inlevels[i].Level.IDLevel == level.IDLevel)
                            {
                                index = i;
                                break;
                            }

                        ActualItemObject.Inlevels.Remove(index);
                    }

                    // The unchecked node goes back to a regular font, dropping the bold or
                    // underline set by ShowProductCategories.
                    e.Node.NodeFont = new Font(e.Node.NodeFont, FontStyle.Regular);
                }
                // The disabled-category warning is checked only when events are enabled, while
                // DataChanged runs either way.
                if (!eventsDisabled)
                    showDisabledCategoryWarningIfNecessary();

                DataChanged();
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// On closing, removeInsertedFiles is called when the product's total save state is
        /// anything other than ssDataReallyNotModified; the tree's node states are saved in every
        /// case.
        /// </summary>
        public void MasterFormClosing()
        {
            if (ActualItemObject.GetTotalSaveState() != EnumSaveState.ssDataReallyNotModified)
            {
                removeInsertedFiles();
            }

            categoryTreeView.DoSaveNodeStates();
        }

        /// <summary>
        /// If the description tab is open and one of the two description editors has focus, its
        /// Leave handler is run directly, so the edit in that editor is processed before the form
        /// closes.
        /// </summary>
        void IMasterEditControl.BeforeMasterFormClosing()
        {
            if (tcMain.SelectedTab == tpDescription)
            {
                if (this.ActiveControl == weDescription)
                    tbDescription_Leave(weDescription, System.EventArgs.Empty);
                if (this.ActiveControl == weEnhancedDescription)
                    tbEnhancedDescription_Leave(weEnhancedDescription, System.EventArgs.Empty);
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                UpdateKeywordButtons();
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Adding needs a selected language (ID -1 means none); editing and deleting need a
        /// selected keyword. The Count &gt; 0 test adds nothing, since a selected index is only
        /// possible in a non-empty list.
        /// </summary>
        private void UpdateKeywordButtons()
        {
            btnAddKeyWord.Enabled = !(tbLangAttrs.GetSelectedLanguageID() == -1);
            btnUpdateKeyWord.Enabled = lbKeyWords.Items.Count > 0 && !(lbKeyWords.SelectedIndex < 0);
            btnDeleteKeyWord.Enabled = lbKeyWords.Items.Count > 0 && !(lbKeyWords.SelectedIndex < 0);
        }

        /// <summary>
        /// Joins the keywords with commas and no spaces, for example "red" and "blue" give
        /// "red,blue"; an empty list gives an empty string.
        /// </summary>
        private string GetKeywords()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < lbKeyWords.Items.Count; i++)
            {
                sb.Append(lbKeyWords.Items[i]);
                if (i < lbKeyWords.Items.Count - 1)
                    sb.Append(",");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prompts for keywords, splits the input at commas dropping empty entries, and trims each
        /// one. A keyword already in the list under any letter case is only selected; a new one is
        /// added and selected. Example: with "red" listed, input "Red, shoes" selects "red" and
        /// adds "shoes".
        /// </summary>
        private void btnAddKeyWord_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;

                string keyWords = String.Empty;
                // Clearing the selection first means the keywords touched by this input end up
                // selected; a new keyword also clears the earlier ones through ClearSelected.
                lbKeyWords.SelectedItems.Clear();

                if (InputQuery.Show(infrastructure.LanguageManager.GetString((498)), null, infrastructure.LanguageManager.GetString(2368), infrastructure.LanguageManager.GetString(500), String.Empty, infrastructure, out keyWords))
                {
                    bool bFoundKeyWord = false;
                    string[] keywordsToAdd = keyWords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string keyword in keywordsToAdd)
                    {
                        string newKeyWord = keyword.Trim();
                        bFoundKeyWord = false;

                        for (int i = 0; i < lbKeyWords.Items.Count; i++)
                            if (((string)lbKeyWords.Items[i]).ToLower().CompareTo(newKeyWord.ToLower()) == 0)
                            {
                                bFoundKeyWord = true;
                                lbKeyWords.SelectedIndex = i;
                                break;
                            }

                        if (!bFoundKeyWord)
                        {
                            lbKeyWords.Items.Add(newKeyWord);
                            // IndexOf compares case-sensitively and returns the first equal item,
                            // which is the one just added because case-insensitive duplicates were
                            // skipped.
                            if (lbKeyWords.Items.IndexOf(newKeyWord) > -1)
                            {
                                lbKeyWords.ClearSelected();
                                lbKeyWords.SelectedIndex = lbKeyWords.Items.IndexOf(newKeyWord);
                            }
                        }
                    }
                    // The whole list is written back as the Keywords string of the selected
                    // language. DataChanged runs whenever the dialog is confirmed, even if every
                    // keyword was already listed.
                    ProductBaseLangAttrs attrs = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                    if (attrs != null)
                    {
                        attrs.Keywords = GetKeywords();
                    }
                    DataChanged();
                }

                UpdateKeywordButtons();
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }

        /// <summary>
        /// Replaces the selected keyword with the edited text, which may hold several
        /// comma-separated keywords. Each one first removes any case-insensitive duplicate and is
        /// then inserted at the old position.
        /// </summary>
        private void btnUpdateKeyWord_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ReadOnly)
                    return;

                if (lbKeyWords.SelectedIndex != -1)
                {
                    string selectedItem = (string)lbKeyWords.SelectedItem;

                    if (InputQuery.Show(infrastructure.LanguageManager.GetString((501)), null, infrastructure.LanguageManager.GetString((502)), infrastructure.LanguageManager.GetString((500)), selectedItem, infrastructure, out selectedItem))
                    {
                        int index = lbKeyWords.SelectedIndex;
                        lbKeyWords.Items.RemoveAt(lbKeyWords.SelectedIndex);

                        string[] keywordsToAdd = selectedItem.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                        foreach (string keyword in keywordsToAdd)
                        {
                            string newKeyWord = keyword.Trim();

                            // Walking backwards keeps indexes valid while removing. When a removed
                            // item lies before the insert position, index moves down by one: with
                            // [x, y, z] and z (index 2) edited to "x", z is removed, x at 0 is
                            // removed and index drops to 1, giving [y, x].
                            for (int i = lbKeyWords.Items.Count - 1; i >= 0; i--)
                            {
                                if (((string)lbKeyWords.Items[i]).ToLower().CompareTo(newKeyWord.ToLower()) == 0)
                                {
                                    lbKeyWords.Items.RemoveAt(i);
                                    if (i < index)
                                        index--;
                                }
                            }
                            // Every keyword is inserted at the same index, so several keywords end
                            // up in reverse order: "a, b" edited at index 2 leaves b at 2 and a at
                            // 3.
                            lbKeyWords.Items.Insert(index, newKeyWord);
                        }

                        lbKeyWords.SelectedItems.Clear();
                        // Math.Min clamps the selection when nothing was inserted and index equals
                        // the item count, for example when the input was only commas; for an empty
                        // list this gives -1, leaving nothing selected.
                        lbKeyWords.SelectedIndex = Math.Min(index, lbKeyWords.Items.Count - 1);

                        // As when adding, the rebuilt list is stored as the Keywords string of the
                        // selected language before DataChanged.
                        ProductBaseLangAttrs attrs = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
                        if (attrs != null)
                        {
                            attrs.Keywords = GetKeywords();
                        }
                        DataChanged();
                    }
                }
            }
            catch (Exception ZE)
            {
                ProtocolSender.Instance.LogException(ZE, infrastructure);
            }
        }
    }
}
