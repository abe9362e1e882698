/*
 * Edits a product's content amount, its content unit and its components, and shows tooltips for
 * the component groups. The content-unit combo and the leContentAmount editor both write
 * ActualItemObject.ContentAmountInUnit. When the measured quantity behind the unit changes, the
 * use-content-unit combo is refilled. The content handlers return early while eventsDisabled is
 * set or no item is loaded, and finish by calling DataChanged. Products picked from a codebook go
 * into the selected component group and are listed in lbProducts. Products already in the group
 * are reported in an HTML dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>
        /// Stores the selected unit's text and sets the amount editor to show it after the number,
        /// for example "{0} kg". cbUseContentUnit is refilled only when ToQuantity gives different
        /// results for the old and new unit, so the current use-unit choice is kept when ToQuantity
        /// matches.
        /// </summary>
        private void cbContentAmountInUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            if (ActualItemObject == null) return;

            if (cbContentAmountInUnit.SelectedItem != null)
			{
				var lastQuantity = MeasurementUnitConverter.ToQuantity(ActualItemObject.ContentAmountInUnit);
                ActualItemObject.ContentAmountInUnit = cbContentAmountInUnit.SelectedItem.ToString();
                var newQuantity = MeasurementUnitConverter.ToQuantity(ActualItemObject.ContentAmountInUnit);

                leContentAmount.CurrencyFormat = "{0} " + cbContentAmountInUnit.SelectedItem.ToString();
                if (lastQuantity != newQuantity)
                {
                    fillComboUseContentUnit(ActualItemObject.ContentAmountInUnit);
                }
               	DataChanged();
            }
        }

        private void cbUseContentUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            if (ActualItemObject == null) return;

            // Index 0 counts as no choice. An empty string together with Int32.MinValue marks that
            // no use unit is set.
            if (cbUseContentUnit.SelectedIndex > 0)
			{
                ContentUnitWithAmount contentUnitWithCount = cbUseContentUnit.SelectedItem as ContentUnitWithAmount;

                if (contentUnitWithCount != null)
                {
                    ActualItemObject.UseContentUnit = contentUnitWithCount.Unit.ToString();
                    ActualItemObject.UseContentUnitsCount = contentUnitWithCount.Amount;
                }
                else
                {
					// nemelo by se stat ale ochranu to nezhorsi
                    ActualItemObject.UseContentUnit = string.Empty;
                    ActualItemObject.UseContentUnitsCount = Int32.MinValue;
                }
			}
			else{
                ActualItemObject.UseContentUnit = string.Empty;
                ActualItemObject.UseContentUnitsCount = Int32.MinValue;
			}
            DataChanged();
		}

        /// <summary>
        /// Affects only the displayed text. Each measurement-unit enum value gets a category label
        /// in front of its name, and any other value is shown unchanged.
        /// </summary>
        private void cbContentAmountInUnit_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is MeasurementUnitConverter.WeightUnitEnum) { e.Value = "Hmotnost - " + e.Value.ToString(); }
            else if (e.Value is MeasurementUnitConverter.VolumeLTUnitEnum) { e.Value = "Tekutý - " + e.Value.ToString(); }
            else if (e.Value is MeasurementUnitConverter.VolumeM3UnitEnum) { e.Value = "Objem - " + e.Value.ToString(); }
            else if (e.Value is MeasurementUnitConverter.AreaUnitEnum) { e.Value = "Plocha - " + e.Value.ToString(); }
            else if (e.Value is MeasurementUnitConverter.LengthUnitEnum) { e.Value = "Délka - " + e.Value.ToString(); }
        }

        /// <summary>
        /// Keeps the hosting popup from closing while the unit list is open. The DropDownClosed
        /// handler enables closing again.
        /// </summary>
        private void cbContentAmountInUnit_DropDown(object sender, EventArgs e)
        {
            _popup?.DisableClose();
        }

        private void cbContentAmountInUnit_DropDownClosed(object sender, EventArgs e)
        {
            _popup?.EnableClose();
        }

        private void btnCloseContent_Click(object sender, EventArgs e)
        {
            // Closing is enabled first, in case an open dropdown left it disabled, so that Close
            // can take effect.
            _popup?.EnableClose();
            _popup?.Close();
        }

        private void leContentAmount_OnSelectedCurrencyChanged(object sender, EventArgs e)
        {
            if (ActualItemObject == null) return;
            if (eventsDisabled) return;

            // Nothing happens if the unit text is unchanged, so picking the same unit again does
            // not reset the use unit.
            if (ActualItemObject.ContentAmountInUnit != leContentAmount.SelectedCurrency)
            {
                var lastQuantity = MeasurementUnitConverter.ToQuantity(ActualItemObject.ContentAmountInUnit);
                ActualItemObject.ContentAmountInUnit = leContentAmount.SelectedCurrency;
                // Keeps the unit combo matched to the editor. Events are not locked here, so a
                // change of index can also run the combo's own SelectedIndexChanged handler.
                cbContentAmountInUnit.SelectedItem = getContentAmountUnitByName(ActualItemObject.ContentAmountInUnit);
				var newQuantity = MeasurementUnitConverter.ToQuantity(ActualItemObject.ContentAmountInUnit);

                // The use unit is reset when either unit's quantity cannot be determined (null) or
                // when the two differ. Going from one unrecognised unit to another therefore still
                // resets it.
                if ((lastQuantity == null || newQuantity == null) || lastQuantity != newQuantity)
                {
                    ActualItemObject.UseContentUnit = string.Empty;
					ActualItemObject.UseContentUnitsCount = Int32.MinValue;
                    fillComboUseContentUnit(cbContentAmountInUnit.SelectedItem);
                }
                DataChanged();
			}
		}

		private void leContentAmount_OnValueChanged(object sender, EventArgs e)
		{
			if (ActualItemObject == null) return;
			if (eventsDisabled) return;

			ActualItemObject.ContentAmount = leContentAmount.Value;
            DataChanged();
		}

        private void btnAddComponent_Click(object sender, EventArgs e)
        {
			// Opens the product codebook with multi-selection enabled. Every returned item is cast
			// to Product further down.
			List<BaseBusinessObject> selectedItems = CodebookHelper.ShowCodebookForSelection(
												true,
												new ProductsCodebookForSelection(), 
												Infrastructure,
												Infrastructure.InterModuleMethodInvoker,
												new CodebookParameter[]{});
			if (ActualItemObject == null || SelectedComponentGroup == null) return;

            if (selectedItems.Count > 0)
            {
                List<Product> products = selectedItems.Cast<Product>().ToList();

                List<Product> alreadyAdded = new List<Product>();

                foreach (Product product in products)
                {
                    // A false result means the product was not inserted into the group. Such
                    // products are collected for the report shown at the end.
                    if (!AddAndShowComponent(product, SelectedComponentGroup))
                    {
                        alreadyAdded.Add(product);
                    }
                }

                ShowProductInfo();
                lbAssemblies.Invalidate();

                // Adding to a default-optional group makes the product composed. cbType is updated
                // inside lockEvents/unlockEvents so its change handler does not react to this
                // programmatic change.
                if (SelectedComponentGroup.IsDefaultOptional)
                {
                    ActualItemObject.ProductType = EnumProductType.ptComposed;
					lockEvents();
					try
					{
						cbType.SelectedIndex = (int)ActualItemObject.Type;
					}
					finally
					{
						unlockEvents();
					}
                }

                if (alreadyAdded.Count > 0)
                {
                    // At most 25 products are listed. With 30 duplicates, 25 lines are shown,
                    // followed by "(+5 dalších)".
                    const int maxCount = 25;
                    var items = alreadyAdded.ConvertAll(item => string.Format("{0}&nbsp;&nbsp;<b>{1}</b>", item.CatalogueNumber, item.Name));
                    if (items.Count > maxCount) items = items.Take(maxCount).ToList();

                    string caption = getText("captionSomeComponentsAlreadyExists");
                    // The dialog renders HTML, so &nbsp; is used for indentation and <b> for the
                    // name.
                    string message = getText("msgSomeComponentsAlreadyExists") 
                                        + "\r\n\r\n&nbsp;&nbsp;" 
                                        + string.Join("\r\n&nbsp;&nbsp;", items);
                    if(alreadyAdded.Count > items.Count) message += string.Format("\r\n&nbsp;&nbsp;... (+{0} dalších)", alreadyAdded.Count - items.Count);

					Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(
						caption,
						message, 
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
        }

		/// <summary>
		/// Gets or creates the product's entry for the group and adds the product to it. The result
		/// is true only when IsInserted reports a new component. Fixed groups mark the component as
		/// default and count it in the weight; optional groups count it in the weight and show it
		/// in the component list.
		/// </summary>
		private bool AddAndShowComponent(Product product, ComponentGroup group)
		{
			if (ActualItemObject == null) return false;

			ComponentGroupForProduct cgp = ActualItemObject.AddComponentGroup(group);

			ComponentForProductCompGroup cfp = cgp.AddNewComponent(product);

			if (cfp.IsInserted)
			{
				if (group.IsDefaultFixed)
				{
					cfp.IsDefault = true;
					cfp.ComponentOfProduct.IncludeInWeightCalculation = true;
				}
				else if (group.IsDefaultOptional)
				{
					cfp.ComponentOfProduct.IncludeInWeightCalculation = true;
					cfp.ComponentOfProduct.ShowInComponentList = true;
				}

				// Adds the component to lbProducts checked and selects it.
				int index = lbProducts.Items.Add(cfp, true);
				lbProducts.SelectedIndex = index;

                int horizontalScroll = 0;

                // lbProducts.Tag holds the widest catalogue-number width measured so far, in
                // pixels. It is only ever raised, never lowered.
                if (lbProducts.Tag != null) horizontalScroll = (int) lbProducts.Tag;

                using (Graphics g = Graphics.FromHwnd(lbProducts.Handle))
                {
                    int scrollWidth = (int)g.MeasureString(cfp.Product.CatalogueNumber, lbProducts.Font).Width;
                    if (scrollWidth > horizontalScroll)
                    {
                        horizontalScroll = scrollWidth;
                        lbProducts.Tag = scrollWidth;
                    }
                }

                return true;
			}
			else
			{
				return false;
			}

		}

        private void pbSearchComponent_Click(object sender, EventArgs e)
        {
            // The search icon runs the search immediately instead of waiting for searchTimer.
            searchTimer_Tick(this, e);
        }

        private void btnConfigure_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from switching to the components tab is ignored.
                tcMain.SelectTab(tpComponents);
            }
            catch (Exception ex) { }
        }

        private void lbAssemblies_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedComponentGroup != null)
            {
                CodebookHelper.ShowEditFormForOneItem(SelectedComponentGroup, typeof(ComponentGroupsCodebookEdit), "Skupina komponent", Infrastructure);
            }
        }

        private void lbAssemblies_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is rebuilt only when the hovered item changes. Leaving the items sets
            // the index back to -1 and removes the tooltip.
            int idx = lbAssemblies.IndexFromPoint(e.Location);
            if (idx >= 0)
            {
                if (idx != _lastLBAssembliesIndex)
                {
                    _lastLBAssembliesIndex = idx;

                    string text = lbAssemblies.Items[idx].ToString();
                    ComponentGroup cg = lbAssemblies.Items[idx] as ComponentGroup;
                    // Shows the group's description, a blank line and then the fixed hint. Trim
                    // removes the surrounding whitespace, such as leading spaces in the hint, when
                    // the description is empty.
                    string tip = cg.Description;
                    if (!string.IsNullOrEmpty(tip)) tip += "\r\n\r\n";
                    tip += getText("lbAssemblies.tooltip");

                    mkToolTip1.SetToolTip(lbAssemblies, tip.Trim());
                }
            }
            else
            {
                _lastLBAssembliesIndex = -1;
                mkToolTip1.SetToolTip(lbAssemblies, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's components container only on explicit disposal, before the
            // base control disposes itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
