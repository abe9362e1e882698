/*
 * Saves, deletes and loads a product and checks the save-rule conditions that apply to it.
 * SaveAttrs is the central path: it applies server save rules and snapshots category and property
 * usage when precalculated counts are kept. It then reconciles imported stock amounts, saves
 * ProductBase, then its own attributes through the base class, then each child collection that is
 * loaded. Last, it updates derived data such as reservations, final prices and precalculated
 * counts. The delete paths follow the same pattern: they capture previous levels and property
 * usage, report affected levels and recount with an empty current level list. Child collections
 * are saved or kept in cache only when their backing field is non-null, that is, when they were
 * loaded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Xml;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Trida pro produkt
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        #region Overrides

        /// <summary>
        /// The special import's supplier is assigned before the base XML load runs, and only when
        /// the import has a supplier and WriteSupplier is set.
        /// </summary>
        public override void LoadFromXml(XmlElement element, Boolean IsBind, ExchConfigItem exchConfigItem)
        {
            if (_BusinessCore.SpecialProductImport?.Supplier != null && _BusinessCore.SpecialProductImport.WriteSupplier)
                Supplier = _BusinessCore.SpecialProductImport.Supplier;

            base.LoadFromXml(element, IsBind, exchConfigItem);
        }

        public override void Save(Boolean CheckVersion)
        {
            // When a special import is bound to one supplier, a product of any other supplier is
            // skipped silently: nothing is saved and no exception is thrown. For example, with
            // import supplier 5 and product IDSupplier 7 the method returns at once.
            if (_BusinessCore.SpecialProductImport?.Supplier != null && _BusinessCore.SpecialProductImport.Supplier.IDSupplier != IDSupplier)
            {
                return;
            }

            base.Save(CheckVersion);
        }

        protected override void Delete(Boolean ForceDelete)
        {
            // The levels and property usage are captured before base.Delete, while the product
            // still reflects its state before deletion. _prevInlevels is filled only when null, so
            // a snapshot taken earlier, before edits to the levels, is kept.
            EnumSaveState wasInState = GetTotalSaveState();
            if (_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts)
            {
                if (_prevInlevels == null)
                    _prevInlevels = getLevelList(Inlevels);
            }

            Dictionary<TwoInt, bool> prevPropertiesListInCategories = null;
            Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories = null;

            // The property usage snapshots are taken only when precalculated counts are
            // maintained; otherwise both stay null.
            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                prevPropertiesListInCategories = getUsedPropertiesListInCategories();
                prevPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
            }

            base.Delete(ForceDelete);

            if (_BusinessCore.TrackAffectedLevels)
            {
                // Only the previous levels are reported, because a deleted product belongs to no
                // level afterwards.
                _BusinessCore.AddAffectedLevels(_prevInlevels);
            }

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                // An empty current level list tells the count update that the product has left
                // every category it was in before.
                var currentInlevels = new List<Level>();

                // True is passed as needPrepareUsedPropertiesData, so the previous property
                // snapshots are always compared on delete.
                UpdatePrecalculatedProductCounts(EnumSaveState.DELETED, true, prevPropertiesListInCategories,
                    prevPropertyTextValueListInCategories, currentInlevels);
            }
        }

        /// <summary>
        /// Async counterpart of Delete with the same order of steps: snapshot first, then base
        /// deletion, then affected levels and counts.
        /// </summary>
        protected override async Task DeleteAsync(Boolean ForceDelete)
        {
            EnumSaveState wasInState = GetTotalSaveState();
            if (_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts)
            {
                if (_prevInlevels == null)
                    _prevInlevels = getLevelList(Inlevels);
            }

            Dictionary<TwoInt, bool> prevPropertiesListInCategories = null;
            Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories = null;

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                // The snapshots are awaited one after the other, before the base deletion starts.
                prevPropertiesListInCategories = await getUsedPropertiesListInCategoriesAsync();
                prevPropertyTextValueListInCategories = await getUsedPropertyTextValueListInCategoriesAsync();
            }

            await base.DeleteAsync(ForceDelete);

            if (_BusinessCore.TrackAffectedLevels)
            {
                _BusinessCore.AddAffectedLevels(_prevInlevels);
            }

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                var currentInlevels = new List<Level>();

                await UpdatePrecalculatedProductCountsAsync(EnumSaveState.DELETED, true, prevPropertiesListInCategories,
                    prevPropertyTextValueListInCategories, currentInlevels);
            }
        }

        /// <summary>
        /// Does the delete bookkeeping without deleting anything. It reads the current Inlevels and
        /// property usage, so it has to be called while that data still describes the product
        /// before its removal.
        /// </summary>
        public void UpdatePrecalculatedProductCountsForDelete()
        {
            EnumSaveState wasInState = GetTotalSaveState();
            if (_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts)
            {
                if (_prevInlevels == null)
                    _prevInlevels = getLevelList(Inlevels);
            }

            Dictionary<TwoInt, bool> prevPropertiesListInCategories = null;
            Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories = null;

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                prevPropertiesListInCategories = getUsedPropertiesListInCategories();
                prevPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
            }

            if (_BusinessCore.TrackAffectedLevels)
            {
                _BusinessCore.AddAffectedLevels(_prevInlevels);
            }

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                // As in Delete, an empty current level list means the product is counted as
                // removed from all previous levels.
                var currentInlevels = new List<Level>();

                UpdatePrecalculatedProductCounts(EnumSaveState.DELETED, true, prevPropertiesListInCategories,
                    prevPropertyTextValueListInCategories, currentInlevels);
            }
        }

        /// <summary>
        /// ProductBase is reached through its property and gets false, so it is always handled with
        /// its internals, whatever onlyInternals says. Each collection field is touched only when
        /// loaded.
        /// </summary>
        public override void DisableRemovingFromCache(bool onlyInternals)
        {
            base.DisableRemovingFromCache(onlyInternals);

            ProductBase.DisableRemovingFromCache(false);
            if (_Inlevels != null)
                _Inlevels.DisableRemovingFromCache();
            if (_ProductPropertyRefinements != null)
                _ProductPropertyRefinements.DisableRemovingFromCache();
            if (_ProductInStorerooms != null)
                _ProductInStorerooms.DisableRemovingFromCache();
            if (_ProductParameters != null)
                _ProductParameters.DisableRemovingFromCache();
            if (_CoupledProducts != null)
                _CoupledProducts.DisableRemovingFromCache();
            if (_CodeInProductColl != null)
                _CodeInProductColl.DisableRemovingFromCache();
            if (_ComponentGroupForProducts != null)
                _ComponentGroupForProducts.DisableRemovingFromCache();
            if (_ComponentOfProducts != null)
                _ComponentOfProducts.DisableRemovingFromCache();

            if (_AllPrices != null)
                _AllPrices.DisableRemovingFromCache();
            if (_SpeciallyRecommendedProducts != null)
                _SpeciallyRecommendedProducts.DisableRemovingFromCache();
            if (_RecommendedProducts != null)
                _RecommendedProducts.DisableRemovingFromCache();

            if (_SelectableProps != null)
                _SelectableProps.DisableRemovingFromCache();

            if (_ExternalCategories != null)
                _ExternalCategories.DisableRemovingFromCache();

            if (_Prices != null)
                _Prices.DisableRemovingFromCache();

            if (_AmountEndPrices != null)
                _AmountEndPrices.DisableRemovingFromCache();
        }

        protected override void RemoveDraftObjectInner()
        {
            // Comment-type products skip the base draft removal.
            if (Type != (short)EnumProductType.COMMENT)
                base.RemoveDraftObjectInner();
        }

        protected override Boolean UpdateRequired()
        {
            // A change in stock-amount validity alone is enough to require an update, even when
            // the base finds no other change.
            Boolean bRetval = base.UpdateRequired();

            bRetval = bRetval || _AmountInStoreValidityUpdated;

            return bRetval;
        }

        /// <summary>
        /// Property names are matched case-insensitively through ToUpper. In exchange mode, a
        /// category or parameter condition is evaluated only when the matching collection was
        /// loaded. Otherwise the flags stay false and the condition falls through to the later
        /// checks and then to the base class.
        /// </summary>
        internal override bool MatchesCondition(RuleCondition condition)
        {
            if (condition.Property != null)
            {
                bool inCategoryWithBranches = false;
                bool inCategory = false;
                bool hasParam = false;
                switch (condition.Property.ToUpper())
                {
                    case "INCATEGORYWITHBRANCHES":
                    case "ISINCATEGORYWITHBRANCHES":
                        if (_Inlevels != null || !_BusinessCore.ForExchange)
                        {
                            inCategoryWithBranches = true;
                            inCategory = true;
                        }
                        break;
                    case "INCATEGORY":
                    case "ISINCATEGORY":
                        if (_Inlevels != null || !_BusinessCore.ForExchange)
                        {
                            inCategory = true;
                        }
                        break;
                    case "HASPARAM":
                        if (_ProductPropertyRefinements != null || !_BusinessCore.ForExchange)
                        {
                            hasParam = true;
                        }
                        break;
                }

                if (inCategory)
                {
                    // The condition value is taken as a level external ID. When no such level
                    // exists, the category test returns false.
                    Level level = _BusinessCore.GetLevelByExternalIDFast(condition.Value as string);
                    if (level != null)
                    {
                        Dictionary<int, bool> allChildLevels = null;
                        // AllChildLevelsTable is keyed by level ID, so a product matches when it
                        // sits in the level itself or in any of its descendants.
                        if (inCategoryWithBranches)
                            allChildLevels = level.AllChildLevelsTable;
                        // The Inlevels property is used here, not the field, so outside exchange
                        // mode the memberships are read even when the field was not loaded yet.
                        for (int i = 0; i < Inlevels.Count; i++)
                        {
                            Inlevels inlevel = Inlevels[i];

                            if (inlevel.IDLevel == level.IDLevel)
                                return true;
                            if (inCategoryWithBranches && allChildLevels.ContainsKey(inlevel.IDLevel))
                                return true;
                        }
                    }
                    return false;
                }

                if (hasParam)
                {
                    // HASPARAM only tests that a refinement with the given property unique ID
                    // exists; its value is ignored.
                    ProductPropertyRefinement param = ProductPropertyRefinements.FindByPropertyUniqueID(condition.Value as string);
                    return param != null;
                }

                // The prefix test uses the upper-cased name, but the ID is cut from the unchanged
                // name, so its case is kept. "HASPARAMWITHVALUE-" has 18 characters, so
                // "HasParamWithValue-COLOR" yields "COLOR".
                if (condition.Property.ToUpper().StartsWith("HASPARAMWITHVALUE-"))
                {
                    var paramID = condition.Property.Substring(18);
                    ProductPropertyRefinement param = ProductPropertyRefinements.FindByPropertyUniqueID(paramID);
                    if (param == null)
                        return false;

                    // For boolean properties, the condition counts as true when ConvertToBool
                    // gives true or when the text is "ano" or "yes" in any case. It is then
                    // compared with the stored default value.
                    if (param.Property.Type == (int)EnumPropertyType.BOOLEAN)
                    {
                        var pVal = Convert.ToBoolean(param.DefaultValue);
                        var cVal = StaticFunctions.ConvertToBool(condition.Value, true) || condition.Value?.ToString().ToLower() == "ano" || condition.Value?.ToString().ToLower() == "yes";
                        return pVal == cVal;
                    }

                    if (param.Property.Type == (int)EnumPropertyType.DOUBLE)
                    {
                        // Double values are compared for exact equality after conversion.
                        var pVal = Convert.ToDouble(param.DefaultValue);
                        var cVal = Convert.ToDouble(condition.Value);
                        return pVal == cVal;
                    }

                    // convert to string ...
                    string paramValue = string.Empty;
                    // A null default value is compared as an empty string. A condition value that
                    // is not a string also becomes empty, and the comparison ignores case.
                    if (param.DefaultValue != null)
                        paramValue = param.DefaultValue.ToString();
                    var condValue = condition.Value as string ?? string.Empty;
                    return string.Compare(paramValue, condValue, true) == 0;
                }
            }

            return base.MatchesCondition(condition);
        }

        /// <summary>
        /// One-shot switch: SaveAttrs skips the rules once and then sets this back to false, so it
        /// has to be set again before each save that should skip them.
        /// </summary>
        public bool SaveRulesDisabled { get; set; }

        /// <summary>
        /// In exchange mode a rule is applied only when the data it depends on was loaded, so it
        /// never acts on a partially loaded product. For example, a rule depending on both inlevels
        /// and params, with only inlevels loaded, returns false.
        /// </summary>
        internal override bool CanApplyRule(SaveRule rule)
        {
            if (!_BusinessCore.ForExchange)
                return true;
            else if (rule.DependsOnInlevels && rule.DependsOnParams)
            {
                return _Inlevels != null && _ProductPropertyRefinements != null;
            }
            else if (rule.DependsOnInlevels)
            {
                return _Inlevels != null;
            }
            else if (rule.DependsOnParams)
            {
                return _ProductPropertyRefinements != null;
            }
            else
                return true;
        }

        protected override void SaveAttrs(Boolean CheckVersion)
        {
            // Save rules run first and only in server mode, so any changes they make are part of
            // this save.
            if (!SaveRulesDisabled && _BusinessCore.ServerMode)
            {
                SaveRulesList rules = _BusinessCore.GetSaveRules(ISObjectTypeEnum.PRODUCT);
                rules?.ApplyOn(this);
            }
            SaveRulesDisabled = false;
            EnumSaveState wasInState = GetTotalSaveState();
            EnumSaveState dataSaveState = GetDataSaveState();

            // The total state before saving is kept in _saveStateBeforeSave, because the save
            // itself changes the state.
            _saveStateBeforeSave = wasInState;

            bool productDelete = wasInState == EnumSaveState.DELETED || wasInState == EnumSaveState.FORCEDELETED;

            bool needPrepareUsedPropertiesData = false;
            Dictionary<TwoInt, bool> prevPropertiesListInCategories = null;
            Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories = null;

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                // The snapshot is needed unless nothing count-relevant changed. It is needed when
                // a loaded refinement, parameter, selectable-property or inlevels collection is
                // UPDATED, when the hidden or forbidden flag changed, when the product is inserted
                // or deleted, and always on force delete. For example, an existing product whose
                // only change is its name gives false, and the snapshot is skipped.
                needPrepareUsedPropertiesData =
                    !((_ProductPropertyRefinements == null || _ProductPropertyRefinements.GetTotalSaveState() != EnumSaveState.UPDATED)
                    && (_ProductParameters == null || _ProductParameters.GetTotalSaveState() != EnumSaveState.UPDATED)
                    && (_SelectableProps == null || _SelectableProps.GetTotalSaveState() != EnumSaveState.UPDATED)
                    && (_Inlevels == null || _Inlevels.GetTotalSaveState() != EnumSaveState.UPDATED)
                    && !_IsHiddenChanged && !_IsForbiddenChanged
                    && wasInState != EnumSaveState.INSERTED && wasInState != EnumSaveState.DELETED)
                    || wasInState == EnumSaveState.FORCEDELETED;

                if (needPrepareUsedPropertiesData)
                {
                    // An inserted product had no previous usage, so empty dictionaries stand for
                    // its state before the save.
                    if(wasInState != EnumSaveState.INSERTED)
                    {
                        prevPropertiesListInCategories = getUsedPropertiesListInCategories();
                        prevPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
                    }
                    else
                    {
                        prevPropertiesListInCategories = new Dictionary<TwoInt, bool>();
                        prevPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
                    }
                }
            }

            // Read before ProductBase.Save further down, and used later for both the duplicity
            // check and the file marking.
            bool catalogueNumberChanged = this.ProductBase.CatalogueNumberChanged;

            // Applies only to client-side exchange imports, meaning ForExchange without ServerMode
            // and not ImportFromServer. It also needs an unloaded storeroom collection, a target
            // storeroom, and either a previous amount or a set amount on insert.
            if ((_prevAmountInStore.HasValue || (wasInState == EnumSaveState.INSERTED && AmountInStore != int.MinValue))
                    && _ProductInStorerooms == null
                    && (_Storeroom != null || AmountForStoreroom != null)
                    && (_BusinessCore.ForExchange && !_BusinessCore.ServerMode)
                    && !_BusinessCore.ImportFromServer)
            {
                // nebyly nacteny prodductInStorerooms a muze se jednat o import
                if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.JoinDifferentStorerooms)
                {
                    // This flag stays set while the storeroom item is built and is cleared in
                    // finally, even if an exception is thrown.
                    ProductInStoreroomsFromAllItemsDisabled = true;
                    try
                    {
                        if (_BusinessCore.IsAllImportMode)
                        {
                            // In full import mode, an existing product loads its storeroom items
                            // and resets the old ones against the import start date before the new
                            // amount is added.
                            if (wasInState != EnumSaveState.INSERTED)
                            {
                                // nactu kvuli nastaveni resetu
                                ProductInStorerooms.ResetOldItems(_BusinessCore.DateImportStart);
                            }
                        }

                        // AmountForStoreroom takes precedence over _Storeroom.
                        var storeroom = AmountForStoreroom ?? _Storeroom;
                        ProductInStoreroom productInStoreroom = AddNewStoreroom(storeroom);
                        // int.MinValue marks an unset amount and is stored as 0.
                        if (AmountInStore != int.MinValue)
                            productInStoreroom.Amount = AmountInStore;
                        else
                            productInStoreroom.Amount = 0;

                        if (AmountForStoreroom == null)
                        {
                            // IDES2 is copied only when falling back to _Storeroom; without an
                            // IDES2 the product UniqueID is used.
                            if (!string.IsNullOrEmpty(this.IDES2))
                                productInStoreroom.IDES2 = this.IDES2;
                            else
                                productInStoreroom.IDES2 = this.UniqueID;
                        }

                        // The product total becomes the sum over its storerooms and is written to
                        // _Attributes directly, so the AmountInStore setter is bypassed. When the
                        // sum is null, the old value stays.
                        var amount = ProductInStorerooms.GetSumAmount();
                        if (amount != null)
                            _Attributes.AmountInStore = amount.Value;

                    }
                    finally
                    {
                        ProductInStoreroomsFromAllItemsDisabled = false;
                    }
                }
            }


            // Server-side exchange: when the incoming amount differs from the previous one, the
            // validity dates decide which value wins.
            if (_prevAmountInStore.HasValue && _prevAmountInStore.Value != _Attributes.AmountInStore)
            {
                if(_BusinessCore.ForExchange && _BusinessCore.ServerMode)
                {
                    // Validity dates on or before 1 January 2000 are treated as unset, and no
                    // comparison is made with them.
                    DateTime MinValueForAmountInStoreValidOn = new DateTime(2000, 1, 1);
                    // Newer incoming data is accepted. For an existing product, reserved amounts
                    // are then flagged for recalculation after the collections are saved.
                    if (_prevAmountInStoreValidOn.HasValue 
                        && _prevAmountInStoreValidOn.Value > MinValueForAmountInStoreValidOn
                        && AmountInStoreValidOn > _prevAmountInStoreValidOn.Value)
                    {
                        // predpokladam, ze novejsi informace ma pravdu...

                        if (SaveState != EnumSaveState.INSERTED)
                        {
                            SetRecalculateReservationsNeeded();
                        }

                    }
                    else
                    {
                        if (_prevAmountInStore.HasValue && 
                            _prevAmountInStore.Value != int.MinValue && 
                            SaveState != EnumSaveState.INSERTED && _BusinessCore.CheckAmountInStoreValidOnEnabled)
                        {
                            // When the check is enabled and the stored validity is later than the
                            // incoming one, the older import is undone. For example, with a stored
                            // date of 10:00 and an incoming date of 09:00, the previous amount and
                            // date are restored.
                            if (_prevAmountInStoreValidOn.HasValue 
                                && _prevAmountInStoreValidOn.Value > MinValueForAmountInStoreValidOn 
                                && _prevAmountInStoreValidOn.Value > AmountInStoreValidOn
                                && _prevAmountInStore.HasValue && _prevAmountInStore.Value > int.MinValue)
                            {
                                if (LogAmountInStoreEnabled)
                                    _BusinessCore.WriteMessage("SaveAttrs - returning prevAmountInStore for IDProduct=" +
                                        IDProduct.ToString() +
                                        ", AmountInStoreValidOn IS OLDER then prevAmountInStoreValidOn. AmountInStore=" + AmountInStore.ToString() +
                                        ", AmountInStoreValidOn=" + AmountInStoreValidOn.ToString() +
                                        ", prevAmountInStoreValidOn=" + _prevAmountInStoreValidOn.Value.ToString(),
                                        0, LogRequestType.InformationShort);

                                AmountInStore = _prevAmountInStore.Value;
                                if (_prevAmountInStoreValidOn.HasValue)
                                    AmountInStoreValidOn = _prevAmountInStoreValidOn.Value;
                            }
                        }
                    }
                }
            }

            // Runs before ProductBase.Save because it may change ProductBase.TypeEnum.
            CheckBuiltinFixedAndOptionalComponentGroups();

            if (_ProductBase != null)
            {
                // The catalogue number is checked for duplicates only on insert or when it
                // changed.
                if (IsInserted || catalogueNumberChanged)
                {
                    CheckCatalogueNumberDuplicity();
                }

                // A renamed catalogue number has its image links in the descriptions updated
                // before the base is saved.
                if (!string.IsNullOrEmpty(this.ProductBase.PrevCatalogueNumber) &&
                    this.ProductBase.PrevCatalogueNumber != this.CatalogueNumber)
                {
                    // prejmenovani katalogoveho cisla ... 
                    UpdateImageLinksInDescriptions();
                }

                // ProductBase is saved before the product's own attributes, so that the
                // IDProductBase it has after saving, including a new one on insert, can be copied
                // into this product.
                ProductBase.Save(CheckVersion);

                _Attributes.IDProductBase = SetAttrribute(ref _Attributes.IDProductBase, ProductBase.IDProductBase);
            }

            // Any recorded previous picture or thumbnail triggers removal of the pictures no
            // longer used.
            if (!string.IsNullOrEmpty(PrevPicture)
                || !string.IsNullOrEmpty(PrevThumbnail)
                || !string.IsNullOrEmpty(PrevIDPicture)
                || !string.IsNullOrEmpty(PrevIDThumbnail))
            {
                removeUnusedPictures();
            }

            // Decided from the data save state captured before base.SaveAttrs; the invalidation
            // itself runs after all collections are saved.
            bool finalPricesMustBeInvalidated = IsFinalPricesInvalidationRequired(dataSaveState);

            // uložení
            base.SaveAttrs(CheckVersion);

            if (_ActionDiscount != null)
            {
                // An action discount of 0 or int.MinValue means none. An existing discount record
                // is removed from the product's discounts and saved as deleted. One inserted only
                // in memory is detached and dropped without a database write.
                if (_ActionDiscount.Value == 0 || _ActionDiscount.Value == int.MinValue)
                {
                    if (_ActionDiscount.SaveState != EnumSaveState.INSERTED)
                    {
                        if (_ProductInDiscounts != null)
                        {
                            int index = _ProductInDiscounts.FindDiscount(_ActionDiscount);
                            if (index > -1)
                                _ProductInDiscounts.Remove(index);
                        }
                        _ActionDiscount.SignedAsDeleted(true);
                        _ActionDiscount.Save(CheckVersion);
                    }
                    else
                    {
                        int index = _ProductInDiscounts.FindDiscount(_ActionDiscount);
                        if (index > -1)
                            _ProductInDiscounts.Remove(index);
                        _ActionDiscount.RemoveFromCustomer();
                        _ActionDiscount = null;
                    }
                }
                else
                    _ActionDiscount.Save();
            }

            // In a special inlevels import, LevelPath is cleared when no level path was assigned
            // to this product.
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.IsSpecialInlevelsImport && !LevelPathAssigned)
                LevelPath = string.Empty;

            if (_inCategoriesForLevelPath != null)
            {
                // Categories given for the level path are turned into inlevels before the inlevels
                // are saved.
                updateInlevelsByInCategoriesForLevelPath();
            }

            List<Level> currentInlevels = null;

            if (_Inlevels != null)
            {
                // root is added as a level before the collection is saved, so it is stored along
                // with the rest.
                if (root != null)
                    AddNewLevel(root);

                _Inlevels.SaveCollection(CheckVersion);

                // Unchanged products skip level tracking. Both the old and the new levels are
                // reported, so categories that lose the product and those that gain it are both
                // marked affected.
                if ((_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts) && wasInState != EnumSaveState.UNCHANGED)
                {
                    currentInlevels = getLevelList(_Inlevels);

                    if (_BusinessCore.TrackAffectedLevels)
                    {
                        _BusinessCore.AddAffectedLevels(_prevInlevels);
                        _BusinessCore.AddAffectedLevels(currentInlevels);
                    }
                }
            }
            else
            {
                if ((_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts) && wasInState != EnumSaveState.UNCHANGED)
                {
                    // When inlevels were not loaded, a fresh collection for this product supplies
                    // the current levels.
                    InlevelsCollection inlevels = new InlevelsCollectionForProduct(_BusinessCore, "InLevelsForProduct", this);
                    currentInlevels = getLevelList(inlevels);
                    if (_BusinessCore.TrackAffectedLevels)
                        _BusinessCore.AddAffectedLevels(currentInlevels);
                }
            }

            if (_ProductPropertyRefinements != null)
            {
                _ProductPropertyRefinements.SaveCollection(CheckVersion);
            }

            if (_SelectableProps != null)
            {
                _SelectableProps.SaveCollection(CheckVersion);
            }

            if (_ProductParameters != null)
            {
                _ProductParameters.SaveCollection(CheckVersion);
            }

            bool assemblyContentChanged = false;
            bool assemblyDefComponentChanged = false;
            if (_ComponentOfProducts != null)
            {
                // Assembly changes are detected only for existing products, not ones inserted now
                // or in this import, and only in server mode. The check runs before the collection
                // is saved.
                if (dataSaveState != EnumSaveState.INSERTED && !IsInsertedInThisImport && _BusinessCore.ServerMode)
                {
                    if (_ComponentOfProducts.GetTotalSaveState() == EnumSaveState.UPDATED)
                    {
                        assemblyContentChanged = true;
                        assemblyDefComponentChanged = HasChangedDefaultComponents();
                    }
                }

                _ComponentOfProducts.SaveCollection(CheckVersion);
            }

            if (_ComponentGroupForProducts != null)
            {
                // The component-group check is skipped when the components already showed a change
                // of default components.
                if (!assemblyDefComponentChanged && dataSaveState != EnumSaveState.INSERTED &&
                    !IsInsertedInThisImport && _BusinessCore.ServerMode)
                {
                    if (_ComponentGroupForProducts.GetTotalSaveState() == EnumSaveState.UPDATED)
                    {
                        assemblyContentChanged = true;
                        assemblyDefComponentChanged = HasChangedDefaultComponents();
                    }
                }

                _ComponentGroupForProducts.SaveCollection(CheckVersion);
            }

            // A loaded _CoupledProducts is saved in place of the separate relation collections;
            // those are saved only when it is null.
            if (_CoupledProducts == null)
            {
                if (_BandedProducts != null)
                    _BandedProducts.SaveCollection(CheckVersion);
                if (_BandedToProducts != null)
                    _BandedToProducts.SaveCollection(CheckVersion);
                if (_RecommendedProducts != null)
                    _RecommendedProducts.SaveCollection(CheckVersion);
                if (_RecommendedToProducts != null)
                    _RecommendedToProducts.SaveCollection(CheckVersion);
                if (_SpeciallyRecommendedProducts != null)
                    _SpeciallyRecommendedProducts.SaveCollection(CheckVersion);
                if (_SpeciallyRecommendedToProducts != null)
                    _SpeciallyRecommendedToProducts.SaveCollection(CheckVersion);
                if (_GroupedProducts != null)
                    _GroupedProducts.SaveCollection(CheckVersion);
                if (_GroupedWithProducts != null)
                    _GroupedWithProducts.SaveCollection(CheckVersion);
                if (_AlternateProducts != null)
                    _AlternateProducts.SaveCollection(CheckVersion);
                if (_AlternateToProducts != null)
                    _AlternateToProducts.SaveCollection(CheckVersion);
            }
            else
                _CoupledProducts.SaveCollection(CheckVersion);

            if (_ProductInDiscounts != null)
                _ProductInDiscounts.SaveCollection(CheckVersion);


            if (_Prices != null)
            {
                // End prices are kept when the special import asks for it. Empty prices are then
                // removed before saving.
                if (_BusinessCore.SpecialProductImport?.PreserveEndPrices == true)
                {
                    importPreserveEndPrices(_Prices);
                }

                _Prices.RemoveEmptyPrices();
                PartDataCollectionSave(CheckVersion, _Prices, PriceCollection.PartItemType, "Prices");
            }

            if (_AllPrices != null)
            {
                if (_BusinessCore.SpecialProductImport?.PreserveEndPrices == true)
                {
                    importPreserveEndPrices(_AllPrices);
                }

                PartDataCollectionSave(CheckVersion, _AllPrices, PriceCollection.PartItemType, "AllPrices");
            }

            if (_importedAmountPrices != null)
            {
                // Imported amount prices are merged into the product before the amount price
                // collections are saved.
                _importedAmountPrices.UpdateCollection(this);
            }

            if (_AmountEndPrices != null)
            {
                PartDataCollectionSave(CheckVersion, _AmountEndPrices, PriceCollection.PartItemType, "AmountEndPrices");
            }

            if (_AllAmountPrices != null)
            {
                PartDataCollectionSave(CheckVersion, _AllAmountPrices, PriceCollection.PartItemType, "AllAmountPrices");
            }

            if (_CodeInProductColl != null)
                _CodeInProductColl.SaveCollection(CheckVersion);

            if (_ExternalCategories != null)
                _ExternalCategories.SaveCollection(CheckVersion);

            if (_ProductInStorerooms != null)
            {
                PartDataCollectionSave(CheckVersion, _ProductInStorerooms, ProductInStoreroomCollection.PartItemType,
                    "ProductInStorerooms");
            }

            // The assembly content change is written only after all component collections are
            // saved.
            if (assemblyDefComponentChanged && _BusinessCore.ServerMode)
            {
                WriteAssemblyContentChange();
            }

            // Set earlier, for example when a newer stock amount was accepted above.
            if (_needRecalculateReservations)
            {
                RecalculateReservedAmount();
            }

            // Final prices are invalidated for price-relevant data changes, or in server mode when
            // the assembly content changed.
            if (finalPricesMustBeInvalidated || (_BusinessCore.ServerMode && assemblyContentChanged))
            {
                this.InvalidateFinalProductPrices();
            }

            if (_BusinessCore.UpdatePrecalculatedProductCounts)
            {
                // currentInlevels is still null when the product was unchanged, when the inlevels
                // tracking did not run, or when it was not loaded, so it is read here.
                if (currentInlevels == null)
                {
                    currentInlevels = getLevelList(Inlevels);
                }

                // Order: inherited inlevels, sign tables, price ordering, property counts against
                // the earlier snapshots, then min/max prices per level.
                UpdateInheritedInlevels(wasInState, currentInlevels);

                UpdateSignTablesForProduct();
                _BusinessCore.GenerateOrderingQByPriceForProduct(this);

                UpdatePrecalculatedProductCounts(wasInState, needPrepareUsedPropertiesData,
                    prevPropertiesListInCategories, prevPropertyTextValueListInCategories, currentInlevels);

                UpdatePrecalculatedMinMaxPriceInLevels(currentInlevels);
            }

            if (catalogueNumberChanged)
            {
                // Client mode marks the product's files as changed when the catalogue number
                // changed.
                if (!_BusinessCore.ServerMode)
                {
                    MarkFilesAsChanged();
                }
            };

            // The change flags are reset so that the next save does not see them again.
            _IsForbiddenChanged = false;
            _IsHiddenChanged = false;
            _IsManufacturerChanged = false;
        }

        private void CheckBuiltinFixedAndOptionalComponentGroups()
        {
            // Skipped during imports from the server or ES and during uploads.
            if (_BusinessCore.ImportFromServer || _BusinessCore.UploadToServer || _BusinessCore.ImportFromES)
                return;
            // Derives the product type from the builtin groups. Optional components make it a
            // configurable assembly, and fixed components turn a standard product into an
            // assembly. An assembly left with empty builtin groups has them removed and its type
            // downgraded.
            if (_ComponentGroupForProducts != null)
            {
                bool existsOptional = false;
                bool existsFixed = false;
                if (OptionalComponentsGroup != null)
                {
                    if (OptionalComponentsGroup.ComponentForProductCompGroups.Count > 0)
                        existsOptional = true;
                }
                if (FixedComponentsGroup != null)
                {
                    if (FixedComponentsGroup.ComponentForProductCompGroups.Count > 0)
                        existsFixed = true;
                }

                if (existsOptional)
                    this.ProductBase.TypeEnum = EnumProductType.CONFIGURABLEASSEMBLY;
                else if (existsFixed && this.ProductBase.TypeEnum == EnumProductType.STANDARDPRODUCT)
                {
                    this.ProductBase.TypeEnum = EnumProductType.ASSEMBLY;
                }
                else
                {
                    if (this.ProductBase.TypeEnum == EnumProductType.ASSEMBLY || this.ProductBase.TypeEnum == EnumProductType.CONFIGURABLEASSEMBLY)
                    {
                        // bylo iniciováno jako sada ...
                        if (OptionalComponentsGroup != null && !existsOptional)
                            ComponentGroupForProducts.Remove(OptionalComponentsGroup);

                        if (FixedComponentsGroup != null && !existsFixed)
                            ComponentGroupForProducts.Remove(FixedComponentsGroup);

                        // For example, a CONFIGURABLEASSEMBLY with an empty optional group and a
                        // fixed group of two components loses the optional group. One group is
                        // left and fixed components exist, so it becomes ASSEMBLY.
                        if (ComponentGroupForProducts.Count == 0)
                            this.ProductBase.TypeEnum = EnumProductType.STANDARDPRODUCT;
                        else if (ComponentGroupForProducts.Count == 1 & existsFixed)
                            this.ProductBase.TypeEnum = EnumProductType.ASSEMBLY;
                    }
                }
            }

        }

        /// <summary>
        /// Runs the stored procedure for this product and reads the first column of the first row
        /// as the code ID. No row, or a null value, throws ELicenceCodeNotAvailable.
        /// </summary>
        public CodeInProduct GetNextFreeCodeAndReserve()
        {
            long? codeID = null;
            using (System.Data.Common.DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(System.Data.CommandType.StoredProcedure, "sp_getnext_CodeInProduct",
                new SqlParameter[] { new SqlParameter("@intIDProduct", IDProduct) }))
            {
                if (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        codeID = dr.GetInt64(0);

                        var obj = new CodeInProduct(_BusinessCore, (long)codeID);
                        return obj;
                    }
                }
                dr.Close();
            }

            throw new ELicenceCodeNotAvailable();
        }

        #endregion

        #region New

        /// <summary>
        /// Registers the product base, manufacturer, action discount and the child collections with
        /// the base class after its own registration.
        /// </summary>
        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();

            RegisterInnerObject(_ProductBase);
            RegisterInnerObject(_Manufacturer);
            RegisterInnerObject(_ActionDiscount);
            RegisterInnerCollection(_Prices);
            RegisterInnerCollection(_AllPrices);
            RegisterInnerCollection(_Inlevels);
            RegisterInnerCollection(_ProductPropertyRefinements);
            RegisterInnerCollection(_SelectableProps);
            RegisterInnerCollection(_ProductParameters);
            RegisterInnerCollection(_ComponentOfProducts);
            RegisterInnerCollection(_ComponentGroupForProducts);
            RegisterInnerCollection(_CoupledProducts);
            RegisterInnerCollection(_CodeInProductColl);
            RegisterInnerCollection(_AmountEndPrices);
            RegisterInnerCollection(_AllAmountPrices);
            RegisterInnerCollection(_ExternalCategories);
            RegisterInnerCollection(_ProductInStorerooms);
        }
        #endregion

        /// <summary>
        /// Returns the shared _canWriteInPropertyTable dictionary itself.
        /// </summary>
        protected override ConcurrentDictionary<string, bool> getWriteInPropertyTable()
        {
            return _canWriteInPropertyTable;
        }
    }
}
