/*
 * Saves a product asynchronously in a fixed order. It applies server-side save rules, records the
 * state the save started from, reconciles storeroom amounts during imports, and saves the product
 * base. It then saves the base attributes and every child collection that has been loaded. Last
 * come the follow-up steps: reservation recalculation, deleting stored final prices, and
 * refreshing precalculated level counts and min/max prices. The state captured at the start
 * (wasInState) and the category usage snapshots drive those follow-up steps, because saving the
 * children changes their states. Static helpers build level lists with parents, clear cache
 * entries, check catalogue number duplicity through a configured query, and delete stored final
 * prices for the product and for assemblies that contain it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class Product : Quaretix.InShop.BusinessLayer.ISObjectBaseWithSetting, Quaretix.InShop.BusinessLayer.ISaveAsyncBusinessObject
	{
		/// <summary>
		/// Order matters here: the product base is saved before the base attributes so its ID can
		/// be copied into IDProductBase, and the child collections are saved only after
		/// base.SaveAttrsAsync has run.
		/// </summary>
		protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
		{
			// Save rules run only in server mode and only when not disabled; the disable flag is
			// cleared right after, so disabling lasts for a single save.
			if (!SaveRulesDisabled && this._BusinessCore.ServerMode)
			{
				var saveRules = this._BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
                if (saveRules != null)
                    await saveRules.ApplyOnAsync(this);
			}
			this.SaveRulesDisabled = false;
			// Captured before anything is saved; later decisions compare against this value rather
			// than the live state, which changes as children are saved.
			var wasInState = this.GetTotalSaveState();
			// Kept in a field so other members can see the state this save started from.
			this._saveStateBeforeSave = wasInState;
			bool isPropsInLevelsChange = false;
			Dictionary<TwoInt, bool> prevPropertiesListInCategories = null;
			Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories = null;
			if (this._BusinessCore.UpdatePrecalculatedProductCounts)
			{
				// True when any of the four collections is UPDATED, the hidden or forbidden flag
				// changed, or the product is inserted, deleted or force-deleted. Example: only
				// prices changed and the state is UPDATED, so every clause inside holds, the
				// negation gives false, and no snapshot is taken.
				isPropsInLevelsChange = !(
					(this._ProductPropertyRefinements == null || this._ProductPropertyRefinements.GetTotalSaveState() != EnumSaveState.UPDATED) &&
					(this._ProductParameters == null || this._ProductParameters.GetTotalSaveState() != EnumSaveState.UPDATED) &&
					(this._SelectableProps == null || this._SelectableProps.GetTotalSaveState() != EnumSaveState.UPDATED) &&
					(this._Inlevels == null || this._Inlevels.GetTotalSaveState() != EnumSaveState.UPDATED) &&
					!(this._IsHiddenChanged || this._IsForbiddenChanged || (wasInState == EnumSaveState.INSERTED || wasInState == EnumSaveState.DELETED))
					) || (wasInState == EnumSaveState.FORCEDELETED);
				if (isPropsInLevelsChange)
				{
					// A newly inserted product had no previous usage, so the previous dictionaries
					// are left empty.
					if (wasInState != EnumSaveState.INSERTED)
					{
						// Taken now, before the child collections are saved below, so the count
						// update at the end can compare old usage with new.
						prevPropertiesListInCategories = this.getUsedPropertiesListInCategories();
						prevPropertyTextValueListInCategories = this.getUsedPropertyTextValueListInCategories();
					}
					else
					{
						prevPropertiesListInCategories = new Dictionary<TwoInt, bool>();
						prevPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
					}
				}
			}
			// Read before the product base is saved further down; the value is reused at the end
			// to mark files as changed.
			bool catalogueNumberChanged = this.ProductBase.CatalogueNumberChanged;
			// Runs when an amount is known (changed, or set on insert), storeroom rows are not
			// loaded but a target storeroom is given, and this is a client-side exchange that is
			// not an import from the server.
			if ((this._prevAmountInStore.HasValue || (wasInState == EnumSaveState.INSERTED && AmountInStore != Quaretix.InShop.DatabaseLayer.DBEngine.IntNull))
				&& (this._ProductInStorerooms == null && (_Storeroom != null || AmountForStoreroom != null))
				&& (this._BusinessCore.ForExchange && !this._BusinessCore.ServerMode) && !this._BusinessCore.ImportFromServer)
			{
				if (this._BusinessCore.SpecialProductImport != null && this._BusinessCore.SpecialProductImport.JoinDifferentStorerooms)
				{
					// The flag is raised only for this block; finally clears it even if a step
					// throws.
					this.ProductInStoreroomsFromAllItemsDisabled = true;
                    try
                    {
                        // In a full import of an existing product, old storeroom items are reset
                        // against the import start before the new amount is added.
                        if (_BusinessCore.IsAllImportMode && !(wasInState == EnumSaveState.INSERTED))
                            await this.ProductInStorerooms.ResetOldItemsAsync(_BusinessCore.DateImportStart);
                        // An explicit AmountForStoreroom takes precedence over _Storeroom; an
                        // IntNull amount is stored as 0.
                        var forStoreroom = AmountForStoreroom != null ? AmountForStoreroom : _Storeroom;
                        var prodInStoreroom = await this.AddNewStoreroomAsync(forStoreroom);
                        if (AmountInStore != Quaretix.InShop.DatabaseLayer.DBEngine.IntNull)
                            prodInStoreroom.Amount = AmountInStore;
                        else
                            prodInStoreroom.Amount = 0;
                        // IDES2 is copied only when the storeroom came from _Storeroom, and falls
                        // back to UniqueID when IDES2 is empty.
                        if (AmountForStoreroom == null)
                        {
                            if (!string.IsNullOrEmpty(this.IDES2))
                                prodInStoreroom.IDES2 = this.IDES2;
                            else
                                prodInStoreroom.IDES2 = this.UniqueID;
                        }
                        // The product total becomes the sum over all storerooms; a null sum leaves
                        // the current amount unchanged.
                        var sumAmountInStore = await this.ProductInStorerooms.GetSumAmountAsync();
                        if (sumAmountInStore.HasValue)
                            this._Attributes.AmountInStore = sumAmountInStore.Value;
                    }
                    finally
                    {
                        this.ProductInStoreroomsFromAllItemsDisabled = false;
                    }
				}
			}
			// Only reached when the amount really differs from the one loaded.
			if (this._prevAmountInStore.HasValue && this._prevAmountInStore.Value != this._Attributes.AmountInStore)
			{
				if (this._BusinessCore.ForExchange && this._BusinessCore.ServerMode)
				{
					// Validity dates not later than this fixed minimum are treated as not set.
					DateTime minDateValue = new DateTime(2000, 1, 1);
					// A newer validity date accepts the new amount; existing products are flagged
					// for reservation recalculation.
					if (this._prevAmountInStoreValidOn.HasValue && this._prevAmountInStoreValidOn.Value > minDateValue && this.AmountInStoreValidOn > this._prevAmountInStoreValidOn.Value)
					{
						if (this.SaveState != EnumSaveState.INSERTED)
						{
							this.SetRecalculateReservationsNeeded();
						}
					}
					else
					{
						// With the check enabled, an incoming amount with an older validity date
						// is rejected. Example: stored 5 and incoming 3 with an earlier date, so
						// AmountInStore goes back to 5 and the older date is replaced by the
						// stored one.
						if (_prevAmountInStore.HasValue && _prevAmountInStore.Value != Quaretix.InShop.DatabaseLayer.DBEngine.IntNull && this.SaveState != EnumSaveState.INSERTED && _BusinessCore.CheckAmountInStoreValidOnEnabled)
						{
							if (this._prevAmountInStoreValidOn.HasValue && this._prevAmountInStoreValidOn.Value > minDateValue && this._prevAmountInStoreValidOn > this.AmountInStoreValidOn && this._prevAmountInStore.HasValue && this._prevAmountInStore > Quaretix.InShop.DatabaseLayer.DBEngine.IntNull)
							{
								if (LogAmountInStoreEnabled)
									_BusinessCore.WriteMessage(String.Format("SaveAttrs - returning prevAmountInStore for IDProduct={0}, AmountInStoreValidOn IS OLDER then prevAmountInStoreValidOn. AmountInStore={1}, AmountInStoreValidOn={2}, prevAmountInStoreValidOn={3}", IDProduct, AmountInStore, AmountInStoreValidOn, this._prevAmountInStoreValidOn.Value), 0, LogRequestType.InfoMsg);
								this.AmountInStore = this._prevAmountInStore.Value;
                                if (this._prevAmountInStoreValidOn.HasValue)
								    this.AmountInStoreValidOn = this._prevAmountInStoreValidOn.Value;
							}
						}
					}
				}
			}
			CheckBuiltinFixedAndOptionalComponentGroups();
			if (this._ProductBase != null)
			{
				// Duplicity is checked for new products and changed catalogue numbers; the check
				// throws when its query does not return OK.
				if (this.IsInserted || catalogueNumberChanged)
                    await this.CheckCatalogueNumberDuplicityAsync();
				// Image links in descriptions follow the catalogue number when it differs from the
				// previous one.
				if (!string.IsNullOrEmpty(this.ProductBase.PrevCatalogueNumber) && this.ProductBase.PrevCatalogueNumber != CatalogueNumber)
					UpdateImageLinksInDescriptions();
				await this.ProductBase.SaveAsync(CheckVersion);
				// The base ID is taken after the base save, so a newly inserted base has its key
				// by this point.
				this._Attributes.IDProductBase = SetAttrribute(ref _Attributes.IDProductBase, this.ProductBase.IDProductBase);
			}
			// Cleanup runs when any previous picture or thumbnail reference is set.
			if (!(String.IsNullOrEmpty(this.PrevPicture) && String.IsNullOrEmpty(this.PrevThumbnail) && String.IsNullOrEmpty(PrevIDPicture)) ||
				!String.IsNullOrEmpty(this.PrevIDThumbnail))
			{
				this.removeUnusedPictures();
			}
			await base.SaveAttrsAsync(CheckVersion);
             
			// A discount value of 0 or IntNull means removal. An already stored discount is
			// dropped from the product's list, marked deleted and saved. A discount still in
			// INSERTED state was never written, so it is only detached and cleared.
			if (this._ActionDiscount != null)
			{
				if (this._ActionDiscount.Value == 0 || this._ActionDiscount.Value == DBEngine.IntNull)
				{
					if (this._ActionDiscount.SaveState != EnumSaveState.INSERTED)
					{
						if (this._ProductInDiscounts != null)
						{
							int index = this._ProductInDiscounts.FindDiscount(this._ActionDiscount);
							if (index > -1)
								this._ProductInDiscounts.Remove(index);
						}
						this._ActionDiscount.SignedAsDeleted(true);
						this._ActionDiscount.Save(CheckVersion);
					}
					else
					{
						int index = this._ProductInDiscounts.FindDiscount(this._ActionDiscount);
						if (index > -1)
							this._ProductInDiscounts.Remove(index);
						this._ActionDiscount.RemoveFromCustomer();
						this._ActionDiscount = null;
					}
				}
				else
					this._ActionDiscount.Save();
			}
			// In a special level import, a product whose level path was not assigned gets an empty
			// path.
			if (this._BusinessCore.SpecialProductImport != null && this._BusinessCore.SpecialProductImport.IsSpecialInlevelsImport && !this.LevelPathAssigned)
			{
				this.LevelPath = string.Empty;
			}
			if (this._inCategoriesForLevelPath != null)
			{
				this.updateInlevelsByInCategoriesForLevelPath();
			}
			// Stays null unless level tracking or count updates are on and the product changed;
			// the count step below reloads it when needed.
			List<Level> currentInlevels = null;
			if (this._Inlevels != null)
			{
				// The root level is added before the level collection is saved, so it is saved
				// along with it.
				if (root != null)
					this.AddNewLevel(root);
				await this._Inlevels.SaveCollectionAsync(CheckVersion);
				if ((this._BusinessCore.TrackAffectedLevels || this._BusinessCore.UpdatePrecalculatedProductCounts) && wasInState != EnumSaveState.UNCHANGED)
				{
					currentInlevels = this.getLevelList(this._Inlevels);
					if (this._BusinessCore.TrackAffectedLevels)
					{
						// Both the previous and the current levels are reported, so levels the
						// product left also count as affected.
						this._BusinessCore.AddAffectedLevels(this._prevInlevels);
						this._BusinessCore.AddAffectedLevels(currentInlevels);
					}
				}
			}
			else
			{
				if ((this._BusinessCore.TrackAffectedLevels || this._BusinessCore.UpdatePrecalculatedProductCounts) && wasInState != EnumSaveState.UNCHANGED)
				{
					// When no level collection is loaded, a fresh one is created only to read the
					// current levels.
					var inlevels = new InlevelsCollectionForProduct(this._BusinessCore, "InLevelsForProduct", this);
					currentInlevels = this.getLevelList(inlevels);
					if (this._BusinessCore.TrackAffectedLevels)
						this._BusinessCore.AddAffectedLevels(currentInlevels);
				}
			}
			if (this._ProductPropertyRefinements != null)
			{
				await this._ProductPropertyRefinements.SaveCollectionAsync(CheckVersion);
			}
			if (this._SelectableProps != null)
			{
				await this._SelectableProps.SaveCollectionAsync(CheckVersion);
			}
			if (this._ProductParameters != null)
			{
				await this._ProductParameters.SaveCollectionAsync(CheckVersion);
			}
			// These relation collections are saved synchronously.
			if (this._ComponentOfProducts != null)
				this._ComponentOfProducts.SaveCollection(CheckVersion);
			if (this._ComponentGroupForProducts != null)
				this._ComponentGroupForProducts.SaveCollection(CheckVersion);
			// When the coupled products collection is loaded, it is saved in place of the ten
			// separate relation collections.
			if (this._CoupledProducts == null)
			{
				if (this._BandedProducts != null)
					this._BandedProducts.SaveCollection(CheckVersion);
				if (this._BandedToProducts != null)
					this._BandedToProducts.SaveCollection(CheckVersion);
				if (this._RecommendedProducts != null)
					this._RecommendedProducts.SaveCollection(CheckVersion);
				if (this._RecommendedToProducts != null)
					this._RecommendedToProducts.SaveCollection(CheckVersion);
				if (this._SpeciallyRecommendedProducts != null)
					this._SpeciallyRecommendedProducts.SaveCollection(CheckVersion);
				if (this._SpeciallyRecommendedToProducts != null)
					this._SpeciallyRecommendedToProducts.SaveCollection(CheckVersion);
				if (this._GroupedProducts != null)
					this._GroupedProducts.SaveCollection(CheckVersion);
				if (this._GroupedWithProducts != null)
					this._GroupedWithProducts.SaveCollection(CheckVersion);
				if (this._AlternateProducts != null)
					this._AlternateProducts.SaveCollection(CheckVersion);
				if (this._AlternateToProducts != null)
					this._AlternateToProducts.SaveCollection(CheckVersion);
			}
			else
				this._CoupledProducts.SaveCollection(CheckVersion);
			if (this._ProductInDiscounts != null)
				this._ProductInDiscounts.SaveCollection(CheckVersion);

			// PreserveEndPrices adjusts the prices before empty ones are removed; they are then
			// saved through the partial data path under the product prices part.
			if (this._Prices != null)
			{
				if (this._BusinessCore.SpecialProductImport != null && this._BusinessCore.SpecialProductImport.PreserveEndPrices)
				{
					this.importPreserveEndPrices(this._Prices);
				}
				this._Prices.RemoveEmptyPrices();
				await PartDataCollectionSaveAsync(CheckVersion, this._Prices, Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "Prices");
			}
			if (this._AllPrices != null)
			{
				if (this._BusinessCore.SpecialProductImport != null && this._BusinessCore.SpecialProductImport.PreserveEndPrices)
				{
					this.importPreserveEndPrices(this._AllPrices);
				}
				await PartDataCollectionSaveAsync(CheckVersion, this._AllPrices, Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "AllPrices");
			}
			if (this._importedAmountPrices != null)
			{
				// Imported amount prices are merged into the product before the amount price
				// collections are saved.
				this._importedAmountPrices.UpdateCollection(this);
			}
			if (this._AmountEndPrices != null)
			{
				await this.PartDataCollectionSaveAsync(CheckVersion, this._AmountEndPrices, Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "AmountEndPrices");
			}
			if (this._AllAmountPrices != null)
			{
				await this.PartDataCollectionSaveAsync(CheckVersion, this._AllAmountPrices, Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "AllAmountPrices");
			}
			if (this._CoupledProducts != null)
				await this._CoupledProducts.SaveCollectionAsync(CheckVersion);
			if (this._CodeInProductColl != null)
				await this._CodeInProductColl.SaveCollectionAsync(CheckVersion);
			if (this._ExternalCategories != null)
				await this._ExternalCategories.SaveCollectionAsync(CheckVersion);
			// Storeroom rows are saved before reservations are recalculated, so the recalculation
			// sees the new amounts.
			if ((this._ProductInStorerooms != null))
			{
				await this.PartDataCollectionSaveAsync(CheckVersion, this._ProductInStorerooms, Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "ProductInStorerooms");
			}
			if (this._needRecalculateReservations)
			{
				await this.RecalculateReservedAmountAsync();
			}
			// Whether stored final prices are deleted is decided from the state captured at the
			// start; see IsFinalPricesInvalidationRequired.
			if (_BusinessCore.ServerMode && this.IsFinalPricesInvalidationRequired(wasInState))
			{
                await this.InvalidateFinalProductPricesAsync();
			}
			// Inherited levels are updated first, then sign tables, price ordering, counts and
			// min/max prices, all using the same current level list.
			if (this._BusinessCore.UpdatePrecalculatedProductCounts)
			{
				if (currentInlevels == null)
				{
					currentInlevels = this.getLevelList(this.Inlevels);
				}
                await UpdateInheritedInlevelsAsync(wasInState, currentInlevels);
                await this.UpdateSignTablesForProductAsync();
                await _BusinessCore.GenerateOrderingQByPriceForProductAsync(this);
                await this.UpdatePrecalculatedProductCountsAsync(wasInState, isPropsInLevelsChange, prevPropertiesListInCategories, prevPropertyTextValueListInCategories, currentInlevels);
				await this.UpdatePrecalculatedMinMaxPriceInLevelsAsync(currentInlevels);
			}
			if (catalogueNumberChanged)
			{
				if (!this._BusinessCore.ServerMode)
				{
					this.MarkFilesAsChanged();
				}
			}
			// Change flags are cleared last so the next save does not see them again.
			this._IsForbiddenChanged = false;
			this._IsHiddenChanged = false;
			this._IsManufacturerChanged = false;
		}
		/// <summary>
		/// Returns true on the first loaded price-related collection whose total state is UPDATED;
		/// unloaded (null) collections are skipped.
		/// </summary>
		private bool isChangedPricesRelatedCollection()
		{
			List<BasicCollection> list = new List<BasicCollection>();
			list.Add(this._Prices);
			list.Add(this._AllPrices);
			list.Add(this._AmountEndPrices);
			list.Add(this._ProductInDiscounts);
			foreach (BasicCollection item in list)
			{
				if (item != null)
				{
					if (item.GetTotalSaveState() == EnumSaveState.UPDATED)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns false outside server mode and for inserts. A changed product returns true unless
		/// this exchange carries only storeroom data. An unchanged product returns true when
		/// partial product data is updated but not saved, when the exchange carries prices, or when
		/// a price-related collection changed.
		/// </summary>
		private bool IsFinalPricesInvalidationRequired(EnumSaveState wasInState)
		{
			if (this._BusinessCore.ServerMode && wasInState != EnumSaveState.INSERTED)
			{
				if (wasInState != EnumSaveState.UNCHANGED)
				{
					// pri aktualizace produktu je nutne zajistit invalidaci cen
					if (this._BusinessCore.ForExchange && this._BusinessCore.ExchangeForDataPart == (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS)
					{
						return false;
					}
					else
						return true;
				}
				else
				{
					if (IsAnyPartialDataUpdatedAndNotSaved(Modules.PartialDataExchange.PartIDEnum.PRODUCT))
					{
						return true;
					}
					else if (this._BusinessCore.ForExchange && (this._BusinessCore.ExchangeForDataPart == (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES || isChangedPricesRelatedCollection()))
						return true;
					else
						return false;
				}
			}
			else
				return false;
		}
		#region RemoveDataFromCache
		/// <summary>
		/// The key base is the upper-cased full type name between "$$__" and "_&amp;_"; the product
		/// ID as text selects the entry, e.g. 42 becomes "42".
		/// </summary>
		public new static void RemoveDataFromCache(CacheManager cacheManager, int IDProduct)
		{
			string baseName = typeof(Product).ToString().ToUpper();
			baseName = String.Format("$$__{0}_&_", baseName);
			cacheManager.Remove(baseName, IDProduct.ToString(), 0, 0, 0, 0, 0);
		}
        /// <summary>
        /// Prices are cleared from the main cache and also from the second cache when one exists.
        /// </summary>
        private void ClearCachedPrices()
		{
			SelectedProduct.ClearCachedPrices(_BusinessCore.Cache, IDProduct);
			if (_BusinessCore.AnotherCache != null)
			{
				SelectedProduct.ClearCachedPrices(_BusinessCore.AnotherCache, IDProduct);
			}
		}
		/// <summary>
		/// Each group of collection types is removed under its own owner ID: product collections by
		/// IDProduct, base collections by IDProductBase, object collections by IDISObject; empty
		/// groups are skipped.
		/// </summary>
		public static void ClearCachedCollections(CacheManager cacheManager, int IDProduct, int IDProductBase, int IDISObject)
		{
			List<Type> colTypes = GetCollectionTypesForProduct();
			string strIDOwner = IDProduct.ToString();
			if (colTypes != null && colTypes.Count > 0)
			{
				cacheManager.RemoveAllByObjectTypesAndOwnerID(colTypes.ToArray(), strIDOwner);
			}
			colTypes = GetCollectionTypesForProductBase();
			if (colTypes != null && colTypes.Count > 0)
			{
				strIDOwner = IDProductBase.ToString();
				cacheManager.RemoveAllByObjectTypesAndOwnerID(colTypes.ToArray(), strIDOwner);
			}
			colTypes = GetCollectionTypesForISObject();
			if (colTypes != null && colTypes.Count > 0)
			{
				strIDOwner = IDISObject.ToString();
				cacheManager.RemoveAllByObjectTypesAndOwnerID(colTypes.ToArray(), strIDOwner);
			}
		}
		/// <summary>
		/// Each helper wraps the core's type list in a new list.
		/// </summary>
		private static List<Type> GetCollectionTypesForProduct()
		{
			return new List<Type>(BusinessCore.GetProductCollections());
		}
		private static List<Type> GetCollectionTypesForProductBase()
		{
			return new List<Type>(BusinessCore.GetProductBaseCollections());
		}
		private static List<Type> GetCollectionTypesForISObject()
		{
			return new List<Type>(BusinessCore.GetISObjectCollections());
		}
		/// <summary>
		/// Synchronous twin of the async version below: drafts are skipped, and both current and
		/// previous levels with their parents are refreshed.
		/// </summary>
		private void UpdatePrecalculatedMinMaxPriceInLevels(List<Level> currentInlevels)
		{
			if (!ISObject.IsDraft)
			{
				List<Level> allAffectedLevels = GetUniqueLevelsListWithParents(currentInlevels, this._prevInlevels);
				List<int> idlist = getIDList(allAffectedLevels);
				this.updateMinMaxPricesInLevels(idlist);
			}
		}
		private async Task UpdatePrecalculatedMinMaxPriceInLevelsAsync(List<Level> currentInlevels)
		{
			if (!ISObject.IsDraft)
			{
				List<Level> allAffectedLevels = GetUniqueLevelsListWithParents(currentInlevels, this._prevInlevels);
				List<int> idlist = getIDList(allAffectedLevels);
				await this.updateMinMaxPricesInLevelsAsync(idlist);
			}
		}
		/// <summary>
		/// Merges two level lists without duplicate IDs, in first-seen order, list1 before list2. A
		/// level's parents are added only when its direct parent is not yet known. Example: level 7
		/// with parents 3 and 1 adds 7, 3 and 1; a following level 8 under 3 adds only 8.
		/// </summary>
		private static List<Level> GetUniqueLevelsListWithParents(List<Level> list1, List<Level> list2)
		{
			Dictionary<int, bool> infos = new Dictionary<int, bool>();
			List<Level> result = new List<Level>();
			if (list1 != null)
			{
				for (int n = 0; n < list1.Count; n++)
				{
					Level lvl = list1[n];
					int idlvl = lvl.IDLevel;
					if (!infos.ContainsKey(idlvl))
					{
						result.Add(lvl);
						infos.Add(idlvl, true);
						int idparentlvl = lvl.IDParentLevel;
						if (!infos.ContainsKey(idparentlvl))
						{
							for (int i = 0; i < lvl.ParentLevels.Count; i++)
							{
								idlvl = lvl.ParentLevels[i].IDLevel;
								if (!infos.ContainsKey(idlvl))
								{
									result.Add(lvl.ParentLevels[i]);
									infos.Add(idlvl, true);
								}
							}
						}
					}
				}
            }
			if (list2 != null)
			{
				for (int n = 0; n < list2.Count; n++)
				{
					Level lvl = list2[n];
					int idlvl = lvl.IDLevel;
					if (!infos.ContainsKey(idlvl))
					{
						result.Add(lvl);
						infos.Add(idlvl, true);
						int idparentlvl = lvl.IDParentLevel;
						if (!infos.ContainsKey(idparentlvl))
						{
							for (int i = 0; i < lvl.ParentLevels.Count; i++)
							{
								idlvl = lvl.ParentLevels[i].IDLevel;
								if (!infos.ContainsKey(idlvl))
								{
									result.Add(lvl.ParentLevels[i]);
									infos.Add(idlvl, true);
								}
							}
						}
					}
				}
            }
			return result;
		}
		/// <summary>
		/// Collects the primary key of each item; a List&lt;Level&gt; can be passed because
		/// IEnumerable is covariant.
		/// </summary>
		private static List<int> getIDList(IEnumerable<BaseBusinessObject> items)
		{
			List<int> result = new List<int>();
			foreach (BaseBusinessObject item in items)
			{
				result.Add(item.PrimaryKey);
			}
			return result;
		}
		/// <summary>
		/// vrací seznam ID rodičovských i core odkazů rodičů
		/// </summary>
		public List<int> GetIDListOfLevelsWithParents()
		{
			// Uses only the current levels; previous levels are not included.
			List<Level> levellist = getLevelList(Inlevels);
			List<Level> allLevels = Product.GetUniqueLevelsListWithParents(levellist, null);
			return getIDList(allLevels);
		}
		/// <summary>
		/// The IDs go as one comma-joined parameter, e.g. [4, 9, 12] gives "4,9,12". The procedure
		/// runs only if it exists, and errors are logged instead of thrown, so the save still
		/// completes.
		/// </summary>
		private void updateMinMaxPricesInLevels(List<int> idLevels) 
		{
			try
			{
				if (ISObject.IsDraft)
					return;
				string strIDs = String.Join(",", idLevels);
				SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@IDLevels", strIDs) };
				string cmd = "IF OBJECT_ID('sp_UpdateMinMaxPriceInLevel_ForLevels') IS NOT NULL exec dbo.sp_UpdateMinMaxPriceInLevel_ForLevels @IDLevels=@IDLevels";
				this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, cmd, parameters);
			}
			catch (Exception ex)
			{
				_BusinessCore.LogToDB(ex.Message, ex.ToString());
			}
		}
		/// <summary>
		/// Async twin of updateMinMaxPricesInLevels, with the same joining, existence check and
		/// logging.
		/// </summary>
		private async Task updateMinMaxPricesInLevelsAsync(List<int> idLevels)
		{
			try
			{
				if (ISObject.IsDraft)
					return;
				string strIDs = String.Join(",", idLevels);
				SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@IDLevels", strIDs) };
				string cmd = "IF OBJECT_ID('sp_UpdateMinMaxPriceInLevel_ForLevels') IS NOT NULL exec dbo.sp_UpdateMinMaxPriceInLevel_ForLevels @IDLevels=@IDLevels";
				await this._BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.Text, cmd, parameters);
			}
			catch (Exception ex)
			{
				await _BusinessCore.LogToDBAsync(ex.Message, ex.ToString());
			}
		}
		/// <summary>
		/// A result other than OK becomes an exception carrying the query name and the four filter
		/// values in its Data.
		/// </summary>
		private void CheckCatalogueNumberDuplicity()
		{
			Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure qbe = getProcedureForCatalogueDuplicityCheck();
			DataList model = new DataList();
			var baseMod = this._BusinessCore.MicroCore.Bases.BaseModule;
			RESULT_STATE res = baseMod.ExecuteQuery(qbe, ref model);
			if (res != RESULT_STATE.OK)
			{
				Exception NewException = _BusinessCore.GetExceptionByResult(res, baseMod.LastException);
				NewException.Data.Add("DynamicSql-Name", qbe.QueryConfig.Name);
				NewException.Data.Add("@IDProduct", IDProduct);
				NewException.Data.Add("@IsDraft", ISObject.IsDraft);
				NewException.Data.Add("@IDOriginalProduct", ISObject.IDRefObject);
				throw NewException;
			}
		}
		/// <summary>
		/// Async twin; the state and list are read from the returned result object instead of a ref
		/// parameter.
		/// </summary>
		private async Task CheckCatalogueNumberDuplicityAsync()
        {
			Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure qbe = getProcedureForCatalogueDuplicityCheck();
			DataList model = new DataList();
			var baseMod = this._BusinessCore.MicroCore.Bases.BaseModule;
            var res = await baseMod.ExecuteQueryAsync(qbe, model);
			var result = res.State;
			model = res.List;
			if (result != RESULT_STATE.OK)
			{
				Exception NewException = _BusinessCore.GetExceptionByResult(result, baseMod.LastException);
				NewException.Data.Add("DynamicSql-Name", qbe.QueryConfig.Name);
				NewException.Data.Add("@IDProduct", IDProduct);
				NewException.Data.Add("@IsDraft", ISObject.IsDraft);
				NewException.Data.Add("@IDOriginalProduct", ISObject.IDRefObject);
				throw NewException;
			}
        }
        /// <summary>
        /// Builds the configured query with four equality filters joined by AND: catalogue number,
        /// product ID, draft flag and original product ID.
        /// </summary>
        private Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure getProcedureForCatalogueDuplicityCheck()
        {
			BusinessConfig.SqlReadQueryConfig cfg = _BusinessCore.Config.GetSqlQuery("CheckCatalogueNumberDuplicity");
			var result = new DynSql.SqlProcedure(new DynSql.FilterRoot(), new DynSql.FilterRoot(), null, new DynSql.OrderingSet(), cfg, new MappedTableList(), _BusinessCore.UserSession.IDAccount);
			result.FilterRoot.EnumOperator = DynSql.EnumBindOperator.AND;
			result.SelectedFields = new DynSql.SelectedFields();
			DynSql.WhereFilterValue wfv = result.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductCatalogueNumber"));
			wfv.CompareOperator = DynSql.EnumCompareOperator.Equal;
			wfv.Value = CatalogueNumber;
			wfv = result.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
			wfv.CompareOperator = DynSql.EnumCompareOperator.Equal;
			wfv.Value = IDProduct;
			wfv = result.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IsDraft"));
			wfv.CompareOperator = DynSql.EnumCompareOperator.Equal;
			wfv.Value = ISObject.IsDraft;
			wfv = result.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDOriginalProduct"));
			wfv.CompareOperator = DynSql.EnumCompareOperator.Equal;
			wfv.Value = ISObject.IDRefObject;
			return result;
        }
		public bool IsFinalProductPricesInDBEnabled { get { return PriceModule.IsFinalProductPricesInDBEnabled; } }
		private void InvalidateFinalProductPrices()
		{
			Product.InvalidateFinalProductPrices(_BusinessCore.DBEngineMod, IDProduct);
			Product.InvalidateFinalPricesOfAssemblies(_BusinessCore.DBEngineMod, IDProduct);
		}
		/// <summary>
		/// Deletes the product's rows from both final price tables, each only if that table exists;
		/// IDs of 0 or less, or a disabled feature, do nothing.
		/// </summary>
		public static void InvalidateFinalProductPrices(DBEngine dbEngine, int IDProduct)
		{
			if (IDProduct > 0 && PriceModule.IsFinalProductPricesInDBEnabled)
			{
				string cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL Delete from dbo.FinalProductPrices where intIDProduct=@intIDProduct; \nIF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL Delete from dbo.FinalProductPartPrices where intIDProduct=@intIDProduct; \n";
				dbEngine.ExecuteNonQuery(CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
			}
		}
		/// <summary>
		/// Deletes stored final prices of every assembly that lists this product as a component,
		/// found through ComponentOfProduct.
		/// </summary>
		public static void InvalidateFinalPricesOfAssemblies(DBEngine dbEngine, int IDProduct)
		{
			if (IDProduct > 0 && PriceModule.IsFinalProductPricesInDBEnabled)
			{
				string cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL Delete dbo.FinalProductPrices \nFROM dbo.ComponentOfProduct  \n" +
					"   INNER JOIN FinalProductPrices ON ComponentOfProduct.intIDProductAssembly = FinalProductPrices.intIDProduct \n" +
					"where ComponentOfProduct.intIDProduct=@intIDProduct; \n";
				dbEngine.ExecuteNonQuery(CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
			}
		}
		/// <summary>
		/// Like the sync version, this one clears the product's own prices and those of
		/// assemblies.
		/// </summary>
		private async Task InvalidateFinalProductPricesAsync()
		{
			await Product.InvalidateFinalProductPricesAsync(_BusinessCore.DBEngineMod, IDProduct);
			Product.InvalidateFinalPricesOfAssemblies(_BusinessCore.DBEngineMod, IDProduct);
		}
		/// <summary>
		/// Async twin of the static InvalidateFinalProductPrices, with the same guards and
		/// statements.
		/// </summary>
		public static async Task InvalidateFinalProductPricesAsync(DBEngine dbEngine, int IDProduct)
		{
			if (IDProduct > 0 && PriceModule.IsFinalProductPricesInDBEnabled)
			{
				string cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL Delete from dbo.FinalProductPrices where intIDProduct=@intIDProduct; \nIF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL Delete from dbo.FinalProductPartPrices where intIDProduct=@intIDProduct; \n";
				await dbEngine.ExecuteNonQueryAsync(CommandType.Text, cmd, new SqlParameter("@intIDProduct", IDProduct));
			}
		}
	}
    #endregion
}
