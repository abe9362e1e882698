/*
 * Validates and saves the product being edited, manages its per-language attributes, and handles
 * several field events of the product editor. UpdateObject runs the checks in a fixed order:
 * read-only state, the licence limit on used price lists, the save prompt, package count, VAT
 * rate, name and catalogue number, assemblies and amount prices. Only after those does it write
 * the editor contents into the product, save the product and then its files and URLs. The language
 * handlers copy control values into the selected language attribute before switching or adding a
 * language. Most handlers report edits through DataChanged, which sets the shared dataChanged flag
 * and notifies the master edit form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.ImageSelector;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;



namespace Quaretix.InShop.Designer.Modules
{
	public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
	{

		/// <summary>
		/// Checks the licence limit on price lists in use. The count is the distinct price lists
		/// that have a price plus the number of amount end prices. For example, prices in lists 1,
		/// 1 and 2 plus two amount end prices give 2 + 2 = 4, which fails against a limit of 3.
		/// maxAllowedCount stays -1 in demo mode, when no limit is defined, or if loading fails
		/// before the limit is read.
		/// </summary>
		private bool CheckUsedPriceListsRestriction(bool showMessage, out int maxAllowedCount)
		{
			maxAllowedCount = -1;
			bool result = true;
			try
			{
				MSRestrictions.Instance.TryLoadData();
				if (MSRestrictions.Instance.IsDemo)
				{
					return true;
				}

				Constants.EnumLicence enumLicence;
				int? mayBeMaxAllowedCount = MSRestrictions.Instance.GetIntRestrictionValue("usedpricelist_count", out enumLicence);
				// No restriction value means no limit, so the check passes.
				if (!mayBeMaxAllowedCount.HasValue)
					return true;
				int maxAllowedCount2 = mayBeMaxAllowedCount.Value;
				maxAllowedCount = maxAllowedCount2;

				int usedPriceListsCount = getUsedPriceListCount() + this.ActualItemObject.AmountEndPrices.Count;

				// A limit of zero or less is not enforced.
				if (maxAllowedCount2 > 0 && usedPriceListsCount > maxAllowedCount2)
				{
					result = false;
					if (showMessage)
					{
						StandardHTMLDialog.Show(LanguageManager.GetString(Constants.InfrastructureString.Warning),
							string.Format(getText("Restriction.UsedPriceList"), LanguageManager.GetString(Constants.InfrastructureString.PriceListTitle), usedPriceListsCount, maxAllowedCount2, MSRestrictions.Instance.Licence, enumLicence),
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}

			}
			catch (Exception ex)
			{
				// An exception is logged and the result stays true, so the save is not blocked.
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}


			return result;
		}

		/// <summary>
		/// Counts distinct IDPriceList values among prices whose net or VAT value is above
		/// NoDataInt. Prices for lists 3, 3 and 5 with values, plus an empty price for list 7, give
		/// 2.
		/// </summary>
		private int getUsedPriceListCount()
		{
			Dictionary<int, bool> usedPriceLists = new Dictionary<int, bool>();//we could use: new List<int>(); for indexOf, but to be clear for future updates and ordering - Dictionary
			for (int i = 0; i < this.ActualItemObject.Prices.Count; i++)
			{
				BusinessLayer.Price p = this.ActualItemObject.Prices[i];
				if (!usedPriceLists.ContainsKey(p.IDPriceList) && (p.Value > InfrastructureConstants.NoDataInt || p.ValueWithVat > InfrastructureConstants.NoDataInt))
					usedPriceLists.Add(p.IDPriceList, true);
			}
			return usedPriceLists.Count;
		}

		/// <summary>
		/// Updates current object. If some data-validate error occurs, show message and return false
		/// </summary>
		/// <returns></returns>
		public bool UpdateObject(bool showMessage, bool checkVersion)
		{
			if (ReadOnly) return false;

			int maxAllowedCount;
			if (!CheckUsedPriceListsRestriction(true, out maxAllowedCount))
				return false;

			// Moving focus away raises Leave on the control being edited, such as
			// leMernaJednotka_Leave, so its pending value is written to the product before
			// validation.
			if (masterEditForm.AcceptButton != null)
				(masterEditForm.AcceptButton as Button).Focus();

			if (showMessage && dataChanged)
			{
				if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.WarningDataChanged),
					infrastructure.LanguageManager.GetString(Constants.InfrastructureString.QuestionSaveChanges),
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.No)
				{
					// Declining to save returns true without writing anything, so the caller
					// treats it as success.
					return true;
				}
			}

			if (cbWholePackage.Checked && string.IsNullOrEmpty(leItemsInPackage.Text))
			{
				StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
					infrastructure.LanguageManager.GetString(Constants.InfrastructureString.WithPackageCountNotEmpty),
					MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
				leItemsInPackage.Focus();
				return false;
			}
			else if (this.ActualItemObject.VATRate == null)
			{
				StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
					infrastructure.LanguageManager.GetString(Constants.InfrastructureString.VAT_CannotBeEmptyWarning),
					MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
				btnSelectVATRate.Focus();
				return false;
			}
			else
			{
				// Empty language attributes are dropped before validation and saving.
				RemoveEmptyLangAttrs();

				if (!CheckNameAndCatalogueNumberBeforeUpdate())
				{
					return false;
				}
				// An action discount that is missing or zero unticks the checkbox instead of
				// failing validation.
				if (cbUseActionDiscount.Checked && (this.ActualItemObject.ActionDiscount == null || this.ActualItemObject.ActionDiscount.Value == 0))
				{
					cbUseActionDiscount.Checked = false;
				}
				if (!CheckAssemblies()) return false;
				if (!CheckAmountPrices(showMessage: true)) return false;

				// Description editor contents are copied into the product only when changed, and
				// raiseEvent: false keeps this copy from being reported as a new edit.
				if (this.weDescription != null && this.weDescription.IsCodeChanged)
					UpdateDescriptionByEditor(raiseEvent: false);
				if (this.weEnhancedDescription != null && this.weEnhancedDescription.IsCodeChanged)
					UpdateEnhancedDescriptionByEditor(raiseEvent: false);

				if (this.prodExtraPay != null)
					prodExtraPay.UpdateObject();


				try
				{
					// The discount and margin objects are saved before the product itself.
					if (this.ActualItemObject.ActionDiscount != null) this.ActualItemObject.ActionDiscount.Save();
					if (this.ActualItemObject.MarginToBuyingPrice != null) this.ActualItemObject.MarginToBuyingPrice.Save();
					if (this.ActualItemObject.DiscountToRecommendedPrice != null) this.ActualItemObject.DiscountToRecommendedPrice.Save();
					if (this.ActualItemObject.MinimalMarginToBuyingPrice != null) this.ActualItemObject.MinimalMarginToBuyingPrice.Save();

					ownfields.UpdateObject(actualItem as ISObjectBase);

					// Captured before Save so it reflects whether the product was new before this
					// write.
					bool added = actualItem.GetTotalSaveState() == EnumSaveState.New;
					try
					{
						actualItem.Save(checkVersion);
						SaveLastChangedProduct(actualItem as Product, added);
					}
					catch (ESQLError sqlError)
					{
						// A duplicate catalogue number is detected by a token in the SQL error
						// message or its inner exception. It is shown to the user with focus on
						// the catalogue number field. Any other SQL error is rethrown to the outer
						// handlers.
						if (sqlError.Message.Contains("DUPLICATECATALOGUENUMBER") || (sqlError.InnerException != null && sqlError.InnerException.Message.Contains("DUPLICATECATALOGUENUMBER")))
						{
							StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(Constants.InfrastructureString.DuplicateCatalogueNumberTitle),
								InstanceInfo.Infrastructure.LanguageManager.GetString(Constants.InfrastructureString.DuplicateCatalogueNumber),
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							leCatalogueNumber.Focus();
							return false;
						}
						throw;
					}
					// A new product has its IDProduct only after Save, so files attached during
					// adding are given that ID before the file changes are applied.
					if (editorMode == EditorModes.Add)
					{
						foreach (SQLFile file in this.sqlFileSystem.Files)
							file.SubLevelID = this.ActualItemObject.IDProduct;
					}

					sqlFileSystem.ApplyChanges(this.ActualItemObject.IDProduct, this.ActualItemObject.IDISObject);

					if (this.urlControl != null)
						this.urlControl.Save(this.ActualItemObject.IDProduct, this.ActualItemObject.IDISObject);
					if (this.protectedUrlControl != null)
						this.protectedUrlControl.Save(this.ActualItemObject.IDProduct, this.ActualItemObject.IDISObject);
					if (this._insertedFiles != null)
					{
						// Inserted files get the product's IDISObject as owner only in Add mode,
						// and the list is cleared in either mode.
						if (this.editorMode == EditorModes.Add)
						{
							this.sqlFileSystem.UpdateIDOwner(this._insertedFiles, this.ActualItemObject.IDISObject);
						}
						this._insertedFiles.Clear();
					}


					removeUnusedDescriptionImages();

					// Cleared only after everything above succeeded, so a failed save keeps the
					// editor marked as changed.
					dataChanged = false;

					return true;
				}
				catch (EObjectOldVersion)
				{
					// Another user changed the record. Yes repeats the whole update, including all
					// validations, with checkVersion false so the version check is skipped. No
					// reloads the item and reports failure.
					if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.WarningModifiedByOthers),
						infrastructure.LanguageManager.GetString(Constants.InfrastructureString.QueryModifyAgain),
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						return UpdateObject(showMessage, false);
					}
					else
					{
						masterEditForm.RefreshActualItem();
						return false;
					}
				}
				catch (Exception ex)
				{
					ProtocolSender.Instance.LogException(ex, infrastructure);
					return false;
				}
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries that are still to be visited.
		/// </summary>
		private void RemoveEmptyLangAttrs()
		{
			for (int i = this.ActualItemObject.ProductBase.ProductBaseLangAttrs.Count - 1; i >= 0; i--)
			{
				ProductBaseLangAttrs attr = this.ActualItemObject.ProductBase.ProductBaseLangAttrs[i];
				if (attr.GetIsEmpty())
				{
					this.ActualItemObject.ProductBase.ProductBaseLangAttrs.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Stores the product ID under the Catalogue section as the last added or last edited
		/// product, depending on whether the save created it.
		/// </summary>
		private void SaveLastChangedProduct(Product product, bool added)
		{
			if (added)
				InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, "Catalogue", "LastAddedProduct", product.IDProduct);
			else
				InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, "Catalogue", "LastEditedProduct", product.IDProduct);
		}

		/// <summary>
		/// Trimmed text is tested, so whitespace alone counts as empty. When both the catalogue
		/// number and the name are empty, one dialog combines both messages and focus goes to the
		/// name. Each failure switches to the tpInfo tab before focusing the field.
		/// </summary>
		private bool CheckNameAndCatalogueNumberBeforeUpdate()
		{
			try
			{
				//kontrola nazvu a katalogoveho cisla
				if (string.IsNullOrEmpty(this.leCatalogueNumber.Text.Trim()) && string.IsNullOrEmpty(this.leProductName.Text.Trim()))
				{
					StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
						infrastructure.LanguageManager.GetString(Constants.InfrastructureString.EmptyCatalogueNumber) + "<br><br>" + string.Format(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.EmptyProductName2), InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageName),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					tcMain.SelectTab("tpInfo");
					this.leProductName.Focus();
					return false;
				}
				else if (string.IsNullOrEmpty(this.leCatalogueNumber.Text.Trim()))
				{
					StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
						infrastructure.LanguageManager.GetString(Constants.InfrastructureString.EmptyCatalogueNumber),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					tcMain.SelectTab("tpInfo");
					this.leCatalogueNumber.Focus();
					return false;
				}
				else if (string.IsNullOrEmpty(this.leProductName.Text.Trim()))
				{
					bool cont = false;
					if (false && !infrastructure.ActiveLanguage.IsDefault) // kdyz je aktivni jazyk jiny nez vychozi
					{
						// jmeno produktu je ve vychozim jazyku povinne, ale v ostatnich jazycich je nemusi byt. 
						// Pokud neni, produkt se automaticky udela neaktivnim.
						tcMain.SelectTab("tpInfo");
						DialogResult result = StandardHTMLDialog.Show(getText("captionMissingName"), string.Format(getText("queryContinueOnMissingName"), infrastructure.ActiveLanguage.Name),
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						cont = (result == DialogResult.Yes);
					}
					else
					{
						cont = false;
						StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
							string.Format(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.EmptyProductName2), infrastructure.ActiveLanguage.Name),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					if (!cont)
					{
						tcMain.SelectTab("tpInfo");
						this.leProductName.Focus();
						return false;
					}
					return true;
				}
				else
					return true;
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
				return false;
			}
		}

		/// <summary>
		/// Deletes languages from LanguageAttributes which is not in application any more
		/// </summary>
		private void DeleteDeletedLanguages()
		{
			// Removes language attributes whose IDLanguage is no longer in the application's
			// language list, walking backwards from the last entry.
			LanguageCollection languages = infrastructure.BusinessCore.GetLanguages();

			for (int i = this.ActualItemObject.ProductBase.ProductBaseLangAttrs.Count - 1; i > 0; i--)
			{
				bool found = false;
				for (int j = 0; j < languages.Count; j++)
					if (languages[j].IDLanguage == this.ActualItemObject.ProductBase.ProductBaseLangAttrs[i].IDLanguage)
					{
						found = true;
						break;
					}

				if (!found)
					this.ActualItemObject.ProductBase.ProductBaseLangAttrs.Remove(i);
			}
		}

		/// <summary>
		/// Exposes the dataChanged flag that DataChanged sets and a successful UpdateObject clears.
		/// </summary>
		public bool IsDataChanged { get { return dataChanged; } }

		public UserControl ClientUserControl
		{
			get { return this; }
		}

		public EditorModes EditorMode
		{
			get { return editorMode; }
			set { editorMode = value; }
		}

		public IMasterEditForm MasterEditForm
		{
			get { return masterEditForm; }
			set { masterEditForm = value; }
		}

		/// <summary>
		/// Builds a new product with prefilled values. It is attached to sourceLevel when one is
		/// set and gets the preset delivery time when that setting is on. The product is also kept
		/// in CreatedItem.
		/// </summary>
		public BaseBusinessObject CreateNewItem()
		{
			Product product = infrastructure.BusinessCore.CreateNewProduct();
			product.PrefillValues();
			if (sourceLevel != null)
				product.AddNewLevel(sourceLevel);
			if (infrastructure.BusinessCore.DeliveryTimeSettings.UsePresetDelivery)
				product.DeliveryTime = infrastructure.BusinessCore.DeliveryTimeSettings.PresetDeliveryTime;

			this.CreatedItem = product;
			return product;
		}

		public void FocusDefaultControl()
		{
			leProductName.Focus();
		}

		/// <summary>
		/// Returns false without touching the collection.
		/// </summary>
		public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
		{
			return false;
		}

		/// <summary>
		/// Reloading controls for another language can fire change handlers, so dataChanged is
		/// saved and restored. Switching languages alone then does not mark the product as edited.
		/// </summary>
		private void tbLangAttrs_OnLanguageChanged(object sender, EventArgs e)
		{
			try
			{
				bool tempDataChanged = this.dataChanged;
				if (ownfields != null)
					ownfields.UpdateLangAttrs();

				UpdateGUIData();

				this.dataChanged = tempDataChanged;
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		private void OwnFields_DataChanged(object sender, EventArgs e)
		{
			DataChanged();
		}

		/// <summary>
		/// Copies own-field values into the attribute of the language selected in tbLangAttrs and
		/// marks the data changed.
		/// </summary>
		private void OwnFields_OnLangAttrsChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.ActualItemObject == null)
					return;
				ProductBaseLangAttrs attr = (ProductBaseLangAttrs) tbLangAttrs.GetLanguageAttribute(this.ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID());
				ownfields.UpdateLanguageAttributeValues(attr);
				DataChanged();
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Before a language is picked, the current name, descriptions and keywords are copied from
		/// the controls into the selected language attribute. Edits are then kept when the view
		/// switches. DataChanged is raised only for values that differ.
		/// </summary>
		private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;

				if (this.ActualItemObject == null)
					return;
				int origLangID = tbLangAttrs.GetSelectedLanguageID();
				ProductBaseLangAttrs origLangAttr = (ProductBaseLangAttrs) tbLangAttrs.GetLanguageAttribute(this.ActualItemObject.ProductBase.ProductBaseLangAttrs, origLangID);

				if (origLangAttr != null)
				{
					if (origLangAttr.Name != leProductName.Text)
					{
						origLangAttr.Name = leProductName.Text;
						DataChanged();
					}
					// The description editors do not exist yet, so they are created and
					// initialised instead of being read.
					if (this.weDescription == null)
					{
						CreateWysiwygEditors();
						InitDescriptionEditor();
						InitEnhancedDescriptionEditor();
					}
					else
					{
						string description = getXhtmlBody(this.weDescription);
						if (origLangAttr.Description != description)
						{
							origLangAttr.Description = description;
							DataChanged();
						}

						string enhancedDescription = getXhtmlBody(this.weEnhancedDescription);
						if (origLangAttr.EnhancedDescription != enhancedDescription)
						{
							origLangAttr.EnhancedDescription = enhancedDescription;
							DataChanged();
						}
					}
					if (origLangAttr.Keywords != GetKeywords())
					{
						origLangAttr.Keywords = GetKeywords();
						DataChanged();
					}
				}

				// The languages codebook is shown for selection. Only the first selected item is
				// used, and an empty selection ends the handler after stale languages are removed.
				List<BaseBusinessObject> sel = CodebookHelper.ShowCodebookForSelection(false, new LanguagesCodebook(), infrastructure, this.invoker);
				
		
				DeleteDeletedLanguages();	// mohou se udelat zmeny v jazycich, takze je nesmime nechat 
											// promitnout do LanguageAttributes
				if (sel.Count == 0)
					return;

				int langID = ((Language) sel[0]).IDLanguage; //Language has been already checked to be not empty so no InvalidCastException were thrown

				// A new attribute is added only for a language the product lacks. An existing
				// language is just selected and shown.
				if (!tbLangAttrs.LanguageExists(langID))
				{
					this.ActualItemObject.AddNewProductAttrs((Language) sel[0]);	//Language has been already checked to be not empty so no InvalidCastException were thrown
					tbLangAttrs.RefreshLanguages(this.ActualItemObject.ProductBase.ProductBaseLangAttrs);
				}
				tbLangAttrs.SelectLanguage(langID);
				UpdateGUIData(langID);

				if (leProductName.CanFocus)
					leProductName.Focus();
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Adds an attribute for the given language, refreshes and selects it in tbLangAttrs, then
		/// reloads the controls. Nothing happens when no product is loaded.
		/// </summary>
		private void AddLangAttrs(Language lang)
		{
			if (this.ActualItemObject != null)
			{
				this.ActualItemObject.AddNewProductAttrs(lang);
				tbLangAttrs.RefreshLanguages(this.ActualItemObject.ProductBase.ProductBaseLangAttrs);
				tbLangAttrs.SelectLanguage(lang.IDLanguage);
				UpdateGUIData();
				leProductName.Focus();
			}
		}

		/// <summary>
		/// Deletes the selected language attribute after confirmation, then selects the first
		/// remaining language. An ID of -1 means no language is selected.
		/// </summary>
		private void tbLangAttrs_OnDeleteLanguageClicked(object sender, EventArgs e)
		{
			try
			{
				if (this.ActualItemObject != null)
				{
					if (tbLangAttrs.GetSelectedLanguageID() == -1)	// prazdny jazyk!
						return;
					if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.ConfirmDelete),
						string.Format(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.QueryDeleteLanguageAttribute),
						((ProductBaseLangAttrs) tbLangAttrs.GetLanguageAttribute(this.ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID())).Language.Name),
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.Yes)
					{
						// Description images are prepared for the selected language before its
						// attributes are deleted through the helper.
						HtmlImageHelper helper = new HtmlImageHelper(this.ActualItemObject, this.infrastructure, tbLangAttrs.GetSelectedLanguage());
						EnsurePrevDescriptionImages(helper);

						helper.DeleteLangAttrs(tbLangAttrs.GetSelectedLanguageID());

						// The attribute is removed at the combo box's selected index, so that
						// index must match the position in ProductBaseLangAttrs.
						int origLangAttrIndex = tbLangAttrs.ComboBoxSelectedIndex;
						this.ActualItemObject.ProductBase.ProductBaseLangAttrs.RemoveAt(origLangAttrIndex);
						tbLangAttrs.RefreshLanguages(this.ActualItemObject.ProductBase.ProductBaseLangAttrs);
						tbLangAttrs.SelectLanguage(this.ActualItemObject.ProductBase.ProductBaseLangAttrs[0].IDLanguage);
						UpdateGUIData();
						leProductName.Focus();
					}
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Supplies the display text for each ProductFlag item in the flags list through
		/// getFlagName.
		/// </summary>
		private void lbFlags_Format(object sender, ListControlConvertEventArgs e)
		{
			try
			{
				ProductFlag flag = (ProductFlag) e.ListItem;
				e.Value = this.getFlagName(flag);
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Returns a localized name for a flag. A flag not listed in the switch keeps its enum name
		/// as text.
		/// </summary>
		private string getFlagName(ProductFlag flag)
		{
			string result = flag.ToString();

			switch (flag)
			{
				case ProductFlag.Action:		result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.StateAction);		break;
				case ProductFlag.Hidden:		result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.StateHidden);		break;
				case ProductFlag.New:			result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.StateNew);			break;
				case ProductFlag.NotInStore:	result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.StateNotInStore);	break;
				case ProductFlag.Preparing:		result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Preparing);		break;
				case ProductFlag.PriceHidden:	result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.HiddenPrice);		break;
				case ProductFlag.Sale:			result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.GenericSale);		break;
				case ProductFlag.SaleForbidden: result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.ForbidToSale);	break;
				case ProductFlag.Sign1:
				case ProductFlag.Sign2:
				case ProductFlag.Sign3:
				case ProductFlag.Sign4:
				case ProductFlag.Sign5:
				case ProductFlag.Sign6:
				case ProductFlag.Sign7:
				case ProductFlag.Sign8:
				case ProductFlag.Sign9:
				case ProductFlag.Sign10:
					{
						// Substring(4) drops the first four characters of the enum name, so Sign7
						// gives "7". A non-empty OWNFIELD config value under "nproductsigns_7" is
						// used with the formatted suffix appended. Otherwise the localized custom
						// flag name is used, with "#1" turned into a placeholder and formatted
						// with "7".
						string name = flag.ToString();
						string tSuffix = name.Substring(4);
						string suffix = string.Format(getText("ownsignsuffix"), tSuffix);
						result = string.Empty;
						if (infrastructure.SQLConfig.ValueExists("OWNFIELD", "nproductsigns_" + tSuffix))
						{
							result = infrastructure.SQLConfig.ReadString("OWNFIELD", "nproductsigns_" + tSuffix);
							if (!string.IsNullOrEmpty(result))
								result += suffix;
						}

						if (string.IsNullOrEmpty(result))
						{
							name = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.CustomFlagName).Replace("#1", "#{0}");	//replace #1 with #{0} and convert to int below argument
							result = string.Format(name, tSuffix);
						}
					}
					break;
				case ProductFlag.Tip: result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.TipName); break;
				case ProductFlag.FreeShipping: result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.FeatureFreeShipping); break;
				case ProductFlag.FreeShippingForOrder: result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.FeatureFreeShippingForOrder); break;
				case ProductFlag.Forbidden: result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.FeatureForbidden); break;
				case ProductFlag.XmlForbidden: result = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.FeatureXmlForbidden); break;
			}

			return result;
		}

		/// <summary>
		/// On leaving the unit field, the trimmed text is compared before assignment so DataChanged
		/// fires only on a real change. A new non-empty unit is added to the dropdown. The amount
		/// formats are then refreshed and the unit list is saved.
		/// </summary>
		private void leMernaJednotka_Leave(object sender, EventArgs e)
		{
			try
			{
				if (ReadOnly) return;

				if (this.ActualItemObject != null && !eventsDisabled)
				{
					leMernaJednotka.Text = leMernaJednotka.Text.Trim();
					bool change = this.ActualItemObject.MeasurementUnit != leMernaJednotka.Text;
					this.ActualItemObject.MeasurementUnit = leMernaJednotka.Text;
					if (this.ActualItemObject.MeasurementUnit != String.Empty)
						if (leMernaJednotka.Items.IndexOf(this.ActualItemObject.MeasurementUnit) == -1)
							leMernaJednotka.Items.Add(this.ActualItemObject.MeasurementUnit);
					if (change) DataChanged();
					UpdateMeasureUnit();
					SaveMeasurementUnits();
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		#region IChangesListener Members
		/// <summary>
		/// Ignored while events are disabled, in read-only mode, or without a master form.
		/// Otherwise the flag is set and the form is notified.
		/// </summary>
		public void DataChanged()
		{
			if (!eventsDisabled && !_readOnly)
			{
				if (masterEditForm != null)
				{
					dataChanged = true;
					masterEditForm.DataChanged();
				}
			}
		}

		#endregion

		/// <summary>
		/// Quantity fields show the value followed by the product's unit, or the localized pieces
		/// word when no unit is set. For example, unit "kg" gives the format "{0} kg". With
		/// OnlySellWholePackages, the unit amount field shows packages instead.
		/// </summary>
		private void UpdateMeasureUnit()
		{
			lePriceAmount.CurrencyFormat =
				leUnitAmount.CurrencyFormat =
				leItemsInStore.CurrencyFormat =
				leItemsInPackage.CurrencyFormat = "{0} " +
				(string.IsNullOrEmpty(this.ActualItemObject.MeasurementUnit) ? InstanceInfo.Infrastructure.LanguageManager.GetString(Constants.InfrastructureString.PiecesLower) : this.ActualItemObject.MeasurementUnit);

			leItemsInPackage.CurrencyFormat = lePriceAmount.CurrencyFormat;

			if (this.ActualItemObject.OnlySellWholePackages)
			{
				leUnitAmount.CurrencyFormat = "{0} " + infrastructure.LanguageManager.GetString(Constants.InfrastructureString.PackagesLower);
			}

		}

		/// <summary>
		/// Chooses the display format by value: 1 gives OneYear, values above 1 and below 5, such
		/// as 3 or 1.5, give LessFiveYears, and anything else gives ManyYears. NoDataInt leaves the
		/// format unchanged. The value is written to Guarantee only when a product is loaded and
		/// events are enabled.
		/// </summary>
		private void leWarranty_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				double val = ((LabeledCurrencyEdit) sender).Value;
				if (val != InfrastructureConstants.NoDataInt)
				{
					if (val == 1)
						((LabeledCurrencyEdit) sender).CurrencyFormat = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.OneYear);
					else if (val > 1 && val < 5)
						((LabeledCurrencyEdit) sender).CurrencyFormat = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.LessFiveYears);
					else
						((LabeledCurrencyEdit) sender).CurrencyFormat = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.ManyYears);
				}

				if (this.ActualItemObject != null && !eventsDisabled)
				{
					this.ActualItemObject.Guarantee = leWarranty.Value;
					DataChanged();
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Uses the same thresholds as the warranty field with the country strings. The value is
		/// stored in DeliveryTime under the same conditions.
		/// </summary>
		private void leDeliveryTime_OnValueChanged(object sender, EventArgs e)
		{
			try
			{
				double val = ((LabeledCurrencyEdit) sender).Value;
				if (val != InfrastructureConstants.NoDataInt)
				{
					if (val == 1)
						((LabeledCurrencyEdit) sender).CurrencyFormat = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.OneCountry);
					else if (val > 1 && val < 5)
						((LabeledCurrencyEdit) sender).CurrencyFormat = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.LessFiveCountries);
					else
						((LabeledCurrencyEdit) sender).CurrencyFormat = infrastructure.LanguageManager.GetString(Constants.InfrastructureString.ManyCountries);
				}

				if (this.ActualItemObject != null && !eventsDisabled)
				{
					this.ActualItemObject.DeliveryTime = leDeliveryTime.Value;
					DataChanged();
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

		/// <summary>
		/// Keeps the parameters container at half the client area's width.
		/// </summary>
		private void pnl1ClientArea_Resize(object sender, EventArgs e)
		{
			try
			{
				pnlParamsContainer.Width = pnl1ClientArea.Width / 2;
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex, infrastructure);
			}
		}

	}
}
