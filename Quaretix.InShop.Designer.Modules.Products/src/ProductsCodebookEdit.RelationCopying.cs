using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.WaitForm;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>Class ProductsCodebookEdit.</summary>
	public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        /// <summary>Handles the Click event of the tsbBindCopyItem control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void tsbBindCopyItem_Click(object sender, EventArgs e)
        {
			try
            {
				// The transaction opened here is committed only inside BindItems. The Abort,
				// Cancel and No branches, and the validation failure under Yes, roll it back, as
				// do the catch blocks.
				infrastructure.BusinessCore.DBEngineMod.BeginTransaction();
				if (actualItem.GetTotalSaveState() == EnumSaveState.NotSaved)
                {
					DialogResult result = StandardHTMLDialog.Show(
							infrastructure.LanguageManager.GetString(3380),
							infrastructure.LanguageManager.GetString(3693),
							MessageBoxButtons.YesNoCancel,
							MessageBoxIcon.Question);
					switch (result)
                    {
						case DialogResult.Abort:
						case DialogResult.Cancel:
							infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
							break;
						case DialogResult.No:
							infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
							StandardHTMLDialog.Show(
								infrastructure.LanguageManager.GetString(3380),
								infrastructure.LanguageManager.GetString(3694) + "<br>" + "<br>" + infrastructure.LanguageManager.GetString(3695),
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
							break;
						case DialogResult.Yes:
							if (CheckNameAndCatalogueNumber())
                            {
								// The product must be saved before binding, because each related
								// product stores a link to it.
								actualItem.Save(true);
								BindItems();
							}
							else
								infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
							break;
					} //switch
				}
                else
                {
					BindItems();
				}
			} //try
			catch(ESQLError ex)
            {
				infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
                // The duplicate catalogue number error can arrive directly or wrapped one level
                // deep, so both messages are checked.
                if (ex.Message == "DUPLICATECATALOGUENUMBER" || (ex.InnerException != null && ex.InnerException.Message == "DUPLICATECATALOGUENUMBER"))
                {
					StandardHTMLDialog.Show(
						infrastructure.LanguageManager.GetString(3473), 
                        infrastructure.LanguageManager.GetString(0), 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Error);
				}
				else
                {
					// Any ESQLError other than a duplicate catalogue number is logged and shown
					// to the user.
					ProtocolSender.Instance.LogException(ex, infrastructure, "Nebylo zachyceno jako DUPLICATECATALOGUENUMBER.");
					StandardHTMLDialog.Show(
						infrastructure.LanguageManager.GetString(3473),
						ex.Message,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			} //catch(ESQLError ex)
			catch(EPrimaryObjectsNotSaved ex)
            {
				infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
				ProtocolSender.Instance.LogException(ex, infrastructure);
				StandardHTMLDialog.Show(
					infrastructure.LanguageManager.GetString(3473),
					ex.Message,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			} //catch(EPrimaryObjectsNotSaved ex)
			catch(Exception ex)
            {
				infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
				ProtocolSender.Instance.LogException(ex, infrastructure);
				StandardHTMLDialog.Show(
                    infrastructure.LanguageManager.GetString(3473),
					ex.Message,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			} //catch(Exception ex)
		} //method tsbBindCopyItem_Click

        /// <summary>Checks the name and catalogue number.</summary>
        /// <returns><c>true</c> if both are filled in, <c>false</c> otherwise.</returns>
		private bool CheckNameAndCatalogueNumber()
        {
			try
            {
				// Both fields empty is checked first so that a single warning can report both
				// missing values.
				if (String.IsNullOrEmpty(leCatalogueNumber.Text.Trim()) && String.IsNullOrEmpty(leProductName.Text.Trim()))
                {
					StandardHTMLDialog.Show(
						infrastructure.LanguageManager.GetString(267),
						infrastructure.LanguageManager.GetString(2054) + "<br>" + "<br>" + System.String.Format(infrastructure.LanguageManager.GetString(747), InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageName) + "<br><br>" + infrastructure.LanguageManager.GetString(3694),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					tcMain.SelectTab("tpInfo");
					leProductName.Focus();
					return false;
				}
				else if (String.IsNullOrEmpty(leCatalogueNumber.Text.Trim()))
                {
					StandardHTMLDialog.Show(
						infrastructure.LanguageManager.GetString(267),
						infrastructure.LanguageManager.GetString(2054) + "<br>" + "<br>" + infrastructure.LanguageManager.GetString(3694),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					tcMain.SelectTab("tpInfo");
					leCatalogueNumber.Focus();
					return false;
				}
                else if (String.IsNullOrEmpty(leProductName.Text.Trim()))
                {
					StandardHTMLDialog.Show(
						infrastructure.LanguageManager.GetString(267),
						System.String.Format(infrastructure.LanguageManager.GetString(747),InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageName) + "<br>" + "<br>" + infrastructure.LanguageManager.GetString(3694),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					tcMain.SelectTab("tpInfo");
					leProductName.Focus();
					return false;
				} //if
				return true;
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
				return false;
			} //catch(Exception ex)
		} //method CheckNameAndCatalogueNumber

        /// <summary>Binds the items.</summary>
		private void BindItems()
        {
			BasicCollection collection = (BasicCollection)dgRelations.Tag;
			if (dgRelations.SelectedRows.Count > 0)
            {
				WaitFormHelper waitFormHelper = new WaitFormHelper(Infrastructure, false);
				waitFormHelper.SetInfoLabel(Infrastructure.LanguageManager.GetString(2767));
				waitFormHelper.SetProgressBarMaxValue(dgRelations.SelectedRows.Count);
				waitFormHelper.Show();
                for (int i = 0; i < dgRelations.SelectedRows.Count; i++)
                {
                    // The grid row index maps through the List<int> kept in collection.Tag to the
                    // position in the collection, so the grid order may differ from the collection
                    // order.
                    var coupledProd = (CoupledProduct)collection[(collection.Tag as List<int>)[dgRelations.SelectedRows[i].Index]];
					coupledProd.BandedProduct.AddNewCoupledProduct(this.ActualItemObject, getCurrentSignificance());
					coupledProd.BandedProduct.Save();
					// The progress value is i, so the bar stops one step short of its maximum.
					waitFormHelper.SetProgressBarValue(i);
				} //for
				waitFormHelper.Hide();
				waitFormHelper.Dispose();
			} //if
			// Commit runs even when no rows are selected, which closes the transaction begun by
			// the caller.
			infrastructure.BusinessCore.DBEngineMod.CommitTransaction();
			StandardHTMLDialog.Show(
				infrastructure.LanguageManager.GetString(3380),
				infrastructure.LanguageManager.GetString(2768),
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		} //method BindItems

        /// <summary>Handles the Click event of the tsbBindCopyTable control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void tsbBindCopyTable_Click(object sender, EventArgs e)
        {
			try
            {
				if (actualItem.GetTotalSaveState() == EnumSaveState.NotSaved)
                {
					DialogResult result = StandardHTMLDialog.Show(
						infrastructure.LanguageManager.GetString(3380),
						infrastructure.LanguageManager.GetString(3693),
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question);
					switch (result)
                    {
						case DialogResult.Abort:
							break;
						case DialogResult.Cancel:
							break;
						case DialogResult.No:
							StandardHTMLDialog.Show(
								infrastructure.LanguageManager.GetString(3380),
							    infrastructure.LanguageManager.GetString(3694) + "<br>" + "<br>" + infrastructure.LanguageManager.GetString(3695),
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
							break;
						case DialogResult.Yes:
							if (CheckNameAndCatalogueNumber())
                            {
								actualItem.Save(true);
								BindAllItems();
							} //if
							break;
					} //switch(dialogResult)
				}
                else
                {
					BindAllItems();
				} //else
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method tsbBindCopyTable_Click

        /// <summary>Binds all items.</summary>
		private void BindAllItems()
        {
			BasicCollection collection = (BasicCollection)dgRelations.Tag;

			WaitFormHelper waitFormHelper = new WaitFormHelper(Infrastructure, false);
			waitFormHelper.SetInfoLabel(Infrastructure.LanguageManager.GetString(2767));
			// The progress maximum is the number of grid rows, while the loop runs over the
			// collection count.
			waitFormHelper.SetProgressBarMaxValue(dgRelations.Rows.Count);
			waitFormHelper.Show();

			infrastructure.BusinessCore.DBEngineMod.BeginTransaction();
			try
            {
				// Every related product is linked to the current product and to every other item
				// in the collection, which makes the set fully interlinked: n items give n*(n-1)
				// cross links, plus n links to this product.
				for (int i = 0; i < collection.Count; i++)
                {
					CoupledProduct relation = collection[i] as CoupledProduct;
					relation.BandedProduct.AddNewCoupledProduct(ActualItemObject, getCurrentSignificance());
					for (int j = 0; j < collection.Count; j++)
						if (i != j)
							relation.BandedProduct.AddNewCoupledProduct((collection[j] as CoupledProduct).BandedProduct, getCurrentSignificance());
					relation.BandedProduct.Save();
					waitFormHelper.SetProgressBarValue(i);
				} //for
				waitFormHelper.Hide();
				waitFormHelper.Dispose();
				infrastructure.BusinessCore.DBEngineMod.CommitTransaction();
				StandardHTMLDialog.Show(
					infrastructure.LanguageManager.GetString(3493),
					infrastructure.LanguageManager.GetString(2768),
					MessageBoxButtons.OK);
			} //try
			catch(Exception ex)
            {
				if (waitFormHelper != null)
					waitFormHelper.Dispose();
				infrastructure.BusinessCore.DBEngineMod.RollbackTransaction();
				if (actualItem != null && actualItem is Product)
                {
					string exMessage = string.Empty;
					Product prod = actualItem as Product;
					exMessage = "product.IDProduct: " + prod.IDProduct;
                    ProtocolSender.Instance.LogException(ex, infrastructure, exMessage);
				}
                else
                {
					ProtocolSender.Instance.LogException(ex, infrastructure);
				} //else
				StandardHTMLDialog.Show(
					infrastructure.LanguageManager.GetString(3493),
					ex.Message,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			} //catch(Exception ex)
			finally
            {
				// Dispose can run here a second time after the try or catch has already disposed
				// the helper, so Dispose must tolerate repeated calls.
				if (waitFormHelper != null)
					waitFormHelper.Dispose();
			} //finally
		} //method BindAllItems

        /// <summary>Handles the TextChanged event of the RequiredText control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void RequiredTextChanged(object sender, EventArgs e)
        {
			try
            {
				if (sender is AVLabeledEdit)
                {
					AVLabeledEdit tb = sender as AVLabeledEdit;
					if (String.IsNullOrEmpty(tb.Text.Trim()))
                    {
						// Required text fields turn salmon when they are blank or contain only
						// whitespace.
						tb.BackColor = Color.LightSalmon;
					}
                    else
                    {
						tb.BackColor = Color.White;
					} //else
				} //if
				TextBoxTextChanged(sender, e);
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method RequiredTextChanged

        /// <summary>Handles the OnValueChanged event of the ceDiscountValue control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void ceDiscountValue_OnValueChanged(object sender, EventArgs e)
        {
			try
            {
				if (!eventsDisabled)
                {
					// Locking events stops the Value assignments below from re-entering this
					// handler and the final-price handler. unlockEvents sits in finally so that an
					// exception cannot leave the editor locked.
					lockEvents();
					try
                    {
						double endPrice = 0;
						//výstup bez ceny
						if (ActualItemObject.EndPriceValue == Int32.MinValue && ActualItemObject.EndPriceValueWithVat == Int32.MinValue)
                        {
							actionDiscount.Value = 0;
							
                            // A focused, still-empty discount field is left untouched so that
                            // typing into it is not overwritten.
                            if (ceDiscountValue.Value != int.MinValue || !ceDiscountValue.Focused) 
                                ceDiscountValue.Value = 0;

                            if (!ceFinallyValue.Focused) 
                                ceFinallyValue.Value = 0;
						}
                        else //výstup s cenou
                        {
							if (ActualItemObject.EndPriceValue != Int32.MinValue) 
                                endPrice = ActualItemObject.EndPriceValue;
							else
								endPrice = (ActualItemObject.EndPriceValueWithVat / (100 + ActualItemObject.VatRateValue)) * 100;
						}

						double discount = 0;
						if (ceDiscountValue.Value != Int32.MinValue)
							discount = Math.Min(ceDiscountValue.Value, endPrice);

						if (!ceFinallyValue.Focused) ceFinallyValue.Value = endPrice - discount;
						if (!ceActionDiscount.Focused) {
							// Percentage = amount / net price * 100: 25 off 200 gives 12.5. A zero
							// price gives 0 instead of dividing by zero.
							ceActionDiscount.Value = endPrice == 0 ? 0 : (discount / endPrice) * 100;
							actionDiscount.Value = ceActionDiscount.Value;
						}

						ShowDiscountPrice();
					} 
                    finally
                    {
						unlockEvents();
					}
					// DataChanged runs after unlocking, so it fires only once for the whole
					// recalculation.
					DataChanged();
				} //if !eventsDisabled
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method ceDiscountValue_OnValueChanged

		/// <summary>Vrací koncovou cenu pro produkt.</summary>
		/// <param name="withVat">if set to <c>true</c> [with vat].</param>
		/// <returns>System.Nullable&lt;System.Double&gt;.</returns>
		private double? getFinalPrice(bool withVat)
        {
			double endPrice = 0;
			//výstup bez ceny
			if (ActualItemObject.EndPriceValue == Int32.MinValue && ActualItemObject.EndPriceValueWithVat == Int32.MinValue)
				return null;
            //výstup s cenou
            if (withVat)
            {
				if (ActualItemObject.EndPriceValueWithVat != Int32.MinValue)
					endPrice = ActualItemObject.EndPriceValueWithVat;
				else
					endPrice = ActualItemObject.EndPriceValue * (100 + ActualItemObject.VatRateValue) / 100;
			}
            else
            {
				if (ActualItemObject.EndPriceValue != Int32.MinValue)
					endPrice = ActualItemObject.EndPriceValue;
				else
					endPrice = (ActualItemObject.EndPriceValueWithVat / (100 + ActualItemObject.VatRateValue)) * 100;
			} //else

			if (ActualItemObject.ActionDiscountValue == int.MinValue)
				return endPrice;

			// The percentage action discount is applied last: 121 with a 10 % discount gives 121 *
			// 90 / 100 = 108.9. Int32.MinValue marks an unset discount, and the undiscounted price
			// is returned.
			return endPrice * (100 - ActualItemObject.ActionDiscountValue) / 100;
		} //method getFinalPrice

        /// <summary>Handles the OnValueChanged event of the ceFinallyValue control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void ceFinallyValue_OnValueChanged(object sender, EventArgs e)
        {
			try
            {
				// actionDiscount is checked because this handler can fire before that object
				// exists.
				if (!eventsDisabled && actionDiscount != null)
                {
					double endPrice = 0;
					lockEvents();
					try
                    {
						//výstup bez ceny
						if (ActualItemObject.EndPriceValue == Int32.MinValue && ActualItemObject.EndPriceValueWithVat == Int32.MinValue)
                        {
							actionDiscount.Value = 0;
							if (ceDiscountValue.Value != Int32.MinValue || !ceDiscountValue.Focused) ceDiscountValue.Value = 0;
							ceFinallyValue.Value = 0;
						}
                        else //výstup s cenou
                        {
							if (ActualItemObject.EndPriceValue != Int32.MinValue)
								endPrice = ActualItemObject.EndPriceValue;
							else
								endPrice = (ActualItemObject.EndPriceValueWithVat / (100 + ActualItemObject.VatRateValue)) * 100;
						}

						// Int32.MinValue means the final-price field is empty; the discount is
						// then left as it is.
						if (ceFinallyValue.Value > Int32.MinValue)
                        {
							double tmpValue = 0;
							if (endPrice != 0)
								tmpValue = ceFinallyValue.Value > endPrice ? ceFinallyValue.Value / endPrice * 100 : (endPrice - ceFinallyValue.Value) / endPrice * 100;
							tmpValue = tmpValue > 100 ? (tmpValue - 100) * -1 : tmpValue;
							// The percentage is capped at 100, but it has no lower bound, so a
							// surcharge stays negative.
							actionDiscount.Value = Math.Min(tmpValue, 100);
							
                            if (!ceDiscountValue.Focused) 
                                ceDiscountValue.Value = endPrice * ((tmpValue) / 100);
							
                            ShowProductActionDiscount();
							ShowDiscountPrice();
						}
					} 
                    finally
                    {
						unlockEvents();
					}
					DataChanged();
				} //if !eventsDisabled
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method ceFinallyValue_OnValueChanged

        /// <summary>Handles the KeyUp event of the lbKeyWords control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
		private void lbKeyWords_KeyUp(object sender, KeyEventArgs e)
        {
			try
            {
				if (e.KeyCode == Keys.Delete)
                {
					btnDeleteKeyWord_Click(sender, new EventArgs());
				}
				if (e.Control == true && e.KeyCode == Keys.U)
                {
					btnUpdateKeyWord_Click(sender, new EventArgs());
				}
				if (e.KeyCode == Keys.Add)
                {
					btnAddKeyWord_Click(sender, new EventArgs());
				}
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method lbKeyWords_KeyUp

        /// <summary>Handles the Click event of the btnRefresh control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void btnRefresh_Click(object sender, EventArgs e)
        {
			try
            {
				ShowProductParameters();
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method btnRefresh_Click

        /// <summary>Handles the MouseHover event of the ProductsCodebookEdit control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void ProductsCodebookEdit_MouseHover(object sender, EventArgs e)
        {
		} //method ProductsCodebookEdit_MouseHover

        /// <summary>Handles the TextChanged event of the avleEAN control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void avleEAN_TextChanged(object sender, EventArgs e)
        {
			try
            {
				if (!String.IsNullOrEmpty(avleEAN.Text))
                {
					// Any non-empty text starts out marked as invalid and turns green only when it
					// is exactly thirteen digits with a matching check digit.
					avleEAN.BackColor = Color.LightSalmon;
					if (avleEAN.Text.Length == 13)
                    {
						long tmp = 0;
						// Int64.TryParse also accepts a leading sign or surrounding spaces, so the
						// per-character TryParse below skips such characters instead of failing.
						if (Int64.TryParse(avleEAN.Text, out tmp))
                        {
							int prvniDvacitka = 0;
							int druhaDvacitka = 0;
							int predchozi = 0;
							// Only the first twelve digits are summed; the thirteenth is the check
							// digit being verified. The inner bound test is always true inside
							// this loop.
							for (int i = 0; i < avleEAN.Text.Length - 1; i++)
                            {
								if (i != avleEAN.Text.Length - 1)
									if (Int32.TryParse(avleEAN.Text[i].ToString(), out predchozi))
										if (i % 2 == 0)
											prvniDvacitka += predchozi;
										else
											druhaDvacitka += predchozi;
							} //for
							// Standard EAN-13 check digit: digits at even 0-based positions weigh
							// 1 and odd positions weigh 3, and the check digit is whatever brings
							// the weighted sum up to a multiple of ten. For example, weighted sum
							// 89 gives (10 - 9) % 10 = 1, and a sum of 90 gives 0 rather than 10
							// because of the outer % 10.
							var poslednicislo = (10 - (prvniDvacitka + (druhaDvacitka * 3)) % 10) % 10;
							if (poslednicislo.ToString() == avleEAN.Text[avleEAN.Text.Length - 1].ToString())
								avleEAN.BackColor = Color.LightGreen;
						} //if
					} //if
				}
                else
                {
					avleEAN.BackColor = Color.White;
				} //else
				DataChanged();
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			} //catch(Exception ex)
		} //method avleEAN_TextChanged

        /// <summary>Handles the Leave event of the avleEAN control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void avleEAN_Leave(object sender, EventArgs e)
        {
			try{
				if (ActualItemObject == null)
					return;

				// The trimmed text is written back to the field, so the value stored on the
				// product never has surrounding spaces.
				avleEAN.Text = avleEAN.Text.Trim();
				if (ActualItemObject.EAN != avleEAN.Text)
                {
					ActualItemObject.EAN = avleEAN.Text;
					DataChanged();
				} //if
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			} //catch(Exception ex)
		} //method avleEAN_Leave

        /// <summary>Handles the Leave event of the avleISBN control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void avleISBN_Leave(object sender, EventArgs e)
        {
			try
            {
				if (ActualItemObject == null)
					return;
				avleISBN.Text = avleISBN.Text.Trim();
				if (ActualItemObject.ProductNo != avleISBN.Text)
                {
					ActualItemObject.ProductNo = avleISBN.Text;
					DataChanged();
				} //if
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			} //catch(Exception ex)
		} //method avleISBN_Leave

        /// <summary>Handles the Leave event of the leComment control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void leComment_Leave(object sender, EventArgs e)
        {
			try
            {
				if (ActualItemObject == null)
					return;
				leComment.Text = leComment.Text.Trim();
				if (ActualItemObject.Comment != leComment.Text)
                {
					ActualItemObject.Comment = leComment.Text;
					DataChanged();
				} //if
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
			} //catch(Exception ex)
		} //method leComment_Leave

        /// <summary>Handles the Leave event of the avleShortProductName control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void avleShortProductName_Leave(object sender, EventArgs e)
        {
			try
            {
				if (ActualItemObject == null)
					return;
				avleEnhancedProductName.Text = avleEnhancedProductName.Text.Trim();
				// Enhanced names are stored per language; a missing attribute for the selected
				// language means the edit is dropped.
				var actualAttr = (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
				if (actualAttr != null)
                {
					if (actualAttr.EnhancedName != avleEnhancedProductName.Text)
                    {
						actualAttr.EnhancedName = avleEnhancedProductName.Text;
						if (!eventsDisabled) DataChanged();
					} //if
				} //if
			} //try
			catch(Exception ex)
            {
				ProtocolSender.Instance.LogException(ex, infrastructure);
			} //catch(Exception ex)
		} //method avleShortProductName_Leave

        /// <summary>Handles the CodeChanged event of the weEnhancedDescription control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void weEnhancedDescription_CodeChanged(object sender, EventArgs e)
        {
			if (weDescription != null && sender == weDescription)
				tbDescription_Leave(sender, e);
			else if (weEnhancedDescription != null && sender == weEnhancedDescription)
				tbEnhancedDescription_Leave(sender, e);
			DataChanged();
		} //method weEnhancedDescription_CodeChanged

        /// <summary>Handles the Click event of the btnSetupDeliveryTime control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void btnSetupDeliveryTime_Click(object sender, EventArgs e)
        {
	        // Without the permission, the dialog never opens, so the read-only and OK checks
	        // further down always see true.
	        if (!_settingChangeGranted)
				return;
			DeliveryTimeSettingForm deliveryDialog = new DeliveryTimeSettingForm();
			deliveryDialog.ReadOnly = !_settingChangeGranted;
			// The dialog edits a clone; the shared settings are overwritten only on OK.
			deliveryDialog.Setting = Infrastructure.BusinessCore.DeliveryTimeSettings.Clone();
			if (deliveryDialog.ShowDialog() == DialogResult.OK && _settingChangeGranted) {
				deliveryDialog.Setting.CopyTo(Infrastructure.BusinessCore.DeliveryTimeSettings);
			}
		} //method btnSetupDeliveryTime_Click

        /// <summary>Handles the ValueChanged event of the dtNextSupply control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void dtNextSupply_ValueChanged(object sender, EventArgs e)
        {
			if (!eventsDisabled && ActualItemObject != null)
            {
				ActualItemObject.NextSupply = dtNextSupply.Value;
				DataChanged();
			} //if
		} //method dtNextSupply_ValueChanged

        /// <summary>Handles the EditingControlShowing event of the dgRelations control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DataGridViewEditingControlShowingEventArgs" /> instance containing the event data.</param>
		private void dgRelations_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
			if (dgRelations.CurrentCell.ColumnIndex == 1)
            {
				DataGridViewTextBoxEditingControl textBox = e.Control as DataGridViewTextBoxEditingControl;
			} //if
		} //method dgRelations_EditingControlShowing

        /// <summary>Handles the Leave event of the tb control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void tb_Leave(object sender, EventArgs e)
        {
			PKSuggestTextBox tb = sender as PKSuggestTextBox;
			DataGridViewCell cell = tb.Tag as DataGridViewCell;

			if(tb.SelectedObject != null)
            {
				//Relace suggest do hodnoty v bunce
				cell.Value = tb.Text;

				//Přidání nové relace
				var relations = (BasicCollection)dgRelations.Tag;
				int maxOrder = GetMaxRelationOrdering();
               var significance = getCurrentSignificance();

                try{
                    var newItem = ActualItemObject.AddNewCoupledProduct(tb.SelectedObject as Product, significance);
                    // The new relation's order is placed one after the current maximum. Any
                    // failure while adding the relation is swallowed and the editor is simply
                    // hidden.
                    newItem.Ordering = (short) (maxOrder + 1);
				}
				catch {}
			} //if

			tb.Hide();
		} //method tb_Leave

        /// <summary>Handles the OnNeedUpdateList event of the tb control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void tb_OnNeedUpdateList(object sender, EventArgs e)
        {
		} //method tb_OnNeedUpdateList

        /// <summary>Handles the ObjectListNeeded event of the colSuggestName control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SuggestListNeededEventArgs" /> instance containing the event data.</param>
		private void colSuggestName_ObjectListNeeded(object sender, SuggestListNeededEventArgs e)
        {
			string updateText = e.Text;
			DataGridViewSuggestColumn suggestColumn = null;
			if (sender is DataGridViewSuggestCell)
            {
				var cell = sender as DataGridViewSuggestCell;
				suggestColumn = dgRelations.Columns[cell.ColumnIndex] as DataGridViewSuggestColumn;
			}
            else if (sender is DataGridViewSuggestColumn)
            {
				suggestColumn = sender as DataGridViewSuggestColumn;
			}

			if (suggestColumn != null)
            {
				var showProperty = suggestColumn.ShowProperty;				
				e.SuggestList = getProductCollection(showProperty, updateText);
			} //if
		} //method colSuggestName_ObjectListNeeded

        /// <summary>Gets the product collection.</summary>
        /// <param name="startsWithName">Name of the starts with.</param>
        /// <param name="startsWith">The starts with.</param>
        /// <returns>IList.</returns>
		private IList getProductCollection(string startsWithName, string startsWith)
        {
			ProductCollection products = new ProductCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProducts");
			// "Name" filters by name prefix, and any other property filters by catalogue number
			// prefix. The same name also picks the ordering constraint "Product" + property.
			if (startsWithName.ToLower() == "name")
				products.StartsWith = startsWith;
			else
				products.CatalogueNumberStartsWith = startsWith;
			products.MaxCount = 100;
			products.ViewFilter.Ordering.Add(new Ordering(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("Product" + startsWithName)));
			ProductCollection prodView = products.GetView() as ProductCollection;

			var suggestList = new List<Product>();
			for (int i = 0; i < prodView.Count; i++)
            {
				Product prod = prodView[i] as Product;
				// The current product is excluded, so it cannot be suggested as related to itself.
				if (prod != null && prod.IDProduct != ActualItemObject.IDProduct)
					suggestList.Add(prod);
			} //for
			return suggestList;
		} //method getProductCollection

        /// <summary>Handles the KeyUp event of the dgRelationsEditBox control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
		private void dgRelationsEditBox_KeyUp(object sender, KeyEventArgs e)
        {
			TextBox tb = sender as TextBox;
			var updateText = tb.Text;

			ProductCollection prodCol = new ProductCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProducts");
			prodCol.StartsWith = updateText;
			prodCol.MaxCount = 100;
			string[] suggestList = getPropertyArray(prodCol, "Name", false);
		} //method dgRelationsEditBox_KeyUp

        /// <summary>Handles the TextChanged event of the dgRelationsEditBox control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		private void dgRelationsEditBox_TextChanged(object sender, EventArgs e)
        {
			TextBox tb = sender as TextBox;
			var updateText = tb.Text;

			ProductCollection prodCol = new ProductCollection(InstanceInfo.Infrastructure.BusinessCore, "AllProducts");
			prodCol.StartsWith = updateText;
			prodCol.MaxCount = 100;
			string[] suggestList = getPropertyArray(prodCol, "Name", false);
		} //methoed dgRelationsEditBox_TextChanged

        /// <summary>Gets the property array.</summary>
        /// <param name="products">The products.</param>
        /// <param name="property">The property.</param>
        /// <param name="includeEmpty">if set to <c>true</c> [include empty].</param>
        /// <returns>System.String[].</returns>
		private string[] getPropertyArray(ProductCollection products, string property, bool includeEmpty)
        {
			List<string> tmp = new List<string>();
			for (int i = 0; i < products.Count; i++)
            {
				Product product = (Product)products[i];
				object value = product.GetValue(property);
				if (value != null)
                {
					string nameText = value.ToString();
					// A non-short-circuit OR is used here; since both operands are plain values,
					// the result is the same as ||.
					if (!String.IsNullOrEmpty(nameText) | includeEmpty)
						tmp.Add(nameText);
				}
                else
                {
					if (includeEmpty)
						tmp.Add(String.Empty);
				} //else
			} //for
			return tmp.ToArray();
		} //method getPropertyArray
	}
}
