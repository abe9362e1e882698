/*
 * Keeps the database's per-category usage counters for a product's properties, property text
 * values and manufacturer in step with the product, works out which of the product's collections
 * changed when it is saved, and exposes its per-language texts. Usage rows are read by stored
 * procedures into dictionaries keyed by (level, property) or (level, property, text value). The
 * two diff methods compare a previous and a new dictionary of that kind, and the update methods
 * send each resulting delta as one stored-procedure call, switching to the _Preview procedure when
 * ISObject.IsDraft is set. GetPropertiesState and GetDataPropertiesState both run the base check
 * first and then fold in the state of the product's child collections. Text properties read the
 * selected language's attributes, fall back to the default language, and on write create
 * attributes for the active language first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Data.Common;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Produkty
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        private void updateManufacturerUsedInLevel(int idManufacturer, int idLevel, int EnabledChange, int VisibleChange, int AlwaysVisibleChange)
        {
            // The procedure binds these parameters by name, so their place in the array does not
            // have to follow the method's argument order (idManufacturer comes first in the
            // signature, but @intIDLevel is first here).
            SqlParameter[] parameters = new SqlParameter[5];
            parameters[0] = new SqlParameter("@intIDLevel", idLevel);
            parameters[1] = new SqlParameter("@intIDManufacturer", idManufacturer);
            parameters[2] = new SqlParameter("@difValue1", EnabledChange);
            parameters[3] = new SqlParameter("@difValue2", VisibleChange);
            parameters[4] = new SqlParameter("@difValue3", AlwaysVisibleChange);

            // A draft object writes to the _Preview procedure instead of the regular one, keeping
            // its counter changes separate; the same switch appears in every update method here.
            string cmd = "sp_UpdateManufacturerUsedInLevel_Modify";
            if (ISObject.IsDraft) cmd = "sp_UpdateManufacturerUsedInLevel_Modify_Preview";

            // Runs synchronously; any database error passes straight up to the caller, because
            // nothing here catches it.
            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, cmd, parameters);
        }
        /// <summary>
        /// Asynchronous twin of updateManufacturerUsedInLevel with the same parameters and the same
        /// draft switch; the two must be changed together so sync and async saves stay alike.
        /// </summary>
        private async Task updateManufacturerUsedInLevelAsync(int idManufacturer, int idLevel, int EnabledChange, int VisibleChange, int AlwaysVisibleChange)
        {
            SqlParameter[] parameters = new SqlParameter[5];
            parameters[0] = new SqlParameter("@intIDLevel", idLevel);
            parameters[1] = new SqlParameter("@intIDManufacturer", idManufacturer);
            parameters[2] = new SqlParameter("@difValue1", EnabledChange);
            parameters[3] = new SqlParameter("@difValue2", VisibleChange);
            parameters[4] = new SqlParameter("@difValue3", AlwaysVisibleChange);
            
            string cmd = "sp_UpdateManufacturerUsedInLevel_Modify";
            if (ISObject.IsDraft) cmd = "sp_UpdateManufacturerUsedInLevel_Modify_Preview";

            // The returned task finishes when the procedure has run, and awaiting it surfaces any
            // database error.
            await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, cmd, parameters);
        }

        /// <summary>
        /// compare two dictionaries. each dictionary keys contains IDLevels (collection of categories) and IDProperty
        /// returns dictionary. keys contains IDLevels (collection of categories) and IDProperty too. value contains +1 or -1 (dependent if new key exists or if key is removed)
        /// </summary>
        /// <param name="prevList"></param>
        /// <param name="newList"></param>
        /// <returns></returns>
        private Dictionary<TwoInt, int> getDifPropertiesListInCategories(Dictionary<TwoInt, bool> prevList, Dictionary<TwoInt, bool> newList)
        {
            // Only keys present in exactly one of the two dictionaries appear in the result; the
            // bool values are never read, so the dictionaries act as sets.
            Dictionary<TwoInt, int> getOut = new Dictionary<TwoInt, int>();

            // For example, prev {(5,7),(5,8)} and new {(5,7),(6,7)} give {(5,8): -1} from this
            // loop and {(6,7): +1} from the next; (5,7) is in both and is left out.
            foreach (TwoInt key in prevList.Keys)
            {
                if (!newList.ContainsKey(key))
                {
                    getOut.Add(key, -1); // previous list contains key, but current list does not
                }
            }
            // No key can come up in both loops, because each loop takes only the keys missing from
            // the other dictionary, so Add never meets a duplicate here.
            foreach (TwoInt key in newList.Keys)
            {
                if (!prevList.ContainsKey(key))
                    getOut.Add(key, 1); // current list contains key, but previous list not
            }

            return getOut;
        }
        /// <summary>
        /// compare two dictionaries. each dictionary keys contains IDLevels (collection of categories), IDProperty and IDPropertyTextValue
        /// returns dictionary. keys contains IDLevels (collection of categories), IDProperty and IDPropertyTextValue too. value contains list of +1, -1 or 0
        /// list contains three items: 1st for added/removed values of IDProperty, 2nd for added/removed value pairs (IDProperty, IDPropertyTextValue) and 3rd for added/removed value triplets (IDLevels, IDProperty, IDPropertyTextValue)
        /// </summary>
        /// <param name="prevList"></param>
        /// <param name="newList"></param>
        /// <returns></returns>
        private Dictionary<ThreeInt, ThreeInt> getDifPropertyTextValueListInCategories(Dictionary<ThreeInt, ThreeInt> prevList, Dictionary<ThreeInt, ThreeInt> newList)
        {
            // Unlike the two-key diff, keys present in both dictionaries can also appear in the
            // result, when their values differ.
            Dictionary<ThreeInt, ThreeInt> getOut = new Dictionary<ThreeInt, ThreeInt>();

            foreach (ThreeInt key in prevList.Keys)
            {
                if (!newList.ContainsKey(key))
                {
                    // A removed key carries the Invert() result of its previous value, so the
                    // caller gets a counter change with the opposite sign of what was counted
                    // before.
                    ThreeInt value = prevList[key];
                    getOut.Add(key, value.Invert()); //opačný znak pro prev (-1 nebo 0)
                }
            }
            // An added key carries its new value unchanged, so the procedure receives the new
            // counts as positive changes.
            foreach (ThreeInt key in newList.Keys)
            {
                if (!prevList.ContainsKey(key))
                {
                    ThreeInt value = newList[key];
                    getOut.Add(key, value); // current list contains key, but previous list not
                }
                else
                {
                    // For a key present in both dictionaries, the change sent is
                    // newVal.Subtract(prevVal).
                    ThreeInt prevVal = prevList[key];
                    ThreeInt newVal = newList[key];

                    ThreeInt compareVal = newVal.Subtract(prevVal);

                    // A key whose Subtract result IsZero() is dropped, so an empty result means no
                    // stored procedure runs in updatePropertyTextValuesUsedInLevels.
                    if (!compareVal.IsZero())
                        getOut.Add(key, compareVal);
                }
            }

            return getOut;
        }


        /// <summary>
        /// Builds the (level, property) set for this product from the procedure's first two
        /// columns, read as non-null ints; IDProduct is the only input.
        /// </summary>
        private Dictionary<TwoInt, bool> getUsedPropertiesListInCategories()
        {
            // A repeated (level, property) row from the procedure would make Add throw
            // ArgumentException, so this relies on the procedure returning each pair only once.
            Dictionary<TwoInt, bool> list = new Dictionary<TwoInt, bool>();

            //v getUsedProperties pomoci par (IDLevel, IDProperty) v dictionary TwoInt
            string cmd = "sp_GetPropertiesUsedInLevels_ForProduct";
            using (DbDataReader rd = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, cmd, new SqlParameter("@intIDProduct", IDProduct)))
            {
                // No rows give an empty dictionary, which the diff then treats as "nothing was
                // used before" or "nothing is used now".
                while (rd.Read())
                {
                    int idLevel = rd.GetInt32(0);
                    int idProperty = rd.GetInt32(1);

                    // The level goes first and the property second; updatePropertiesUsedInLevels
                    // passes Item1 and Item2 on in that same order.
                    TwoInt ti = new TwoInt(idLevel, idProperty);
                    list.Add(ti, true);
                }
            }

            return list;
        }

        /// <summary>
        /// Asynchronous twin of getUsedPropertiesListInCategories: it runs the same procedure,
        /// reads the same two columns and applies the same uniqueness rule.
        /// </summary>
        private async Task<Dictionary<TwoInt, bool>> getUsedPropertiesListInCategoriesAsync()
        {
            Dictionary<TwoInt, bool> table = new Dictionary<TwoInt, bool>();

            //v getUsedProperties pomoci par (IDLevel, IDProperty) v dictionary TwoInt
            string cmd = "sp_GetPropertiesUsedInLevels_ForProduct";
            using (DbDataReader reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync(CommandType.StoredProcedure, cmd, new SqlParameter("@intIDProduct", IDProduct)))
            {
                // ReadAsync and GetFieldValueAsync keep the thread free while rows arrive;
                // GetFieldValueAsync<int> fails on a NULL column just as GetInt32 does.
                while (await reader.ReadAsync())
                {
                    int idLevel = await reader.GetFieldValueAsync<int>(0);
                    int idProperty = await reader.GetFieldValueAsync<int>(1);

                    TwoInt item = new TwoInt(idLevel, idProperty);
                    table.Add(item, true);
                }
            }

            return table;

        }
        /// <summary>
        /// Reads six int columns per row: the first three form the key (level, property, text
        /// value), the last three form the value that getDifPropertyTextValueListInCategories
        /// compares.
        /// </summary>
        private Dictionary<ThreeInt, ThreeInt> getUsedPropertyTextValueListInCategories()
        {
            Dictionary<ThreeInt, ThreeInt> list = new Dictionary<ThreeInt, ThreeInt>();

            string cmd = "sp_GetPropertyTextValuesUsedInLevels_ForProduct";
            using (DbDataReader rd = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, cmd, new SqlParameter("@intIDProduct", IDProduct)))
            {
                while (rd.Read())
                {
                    int idLevel = rd.GetInt32(0);
                    int idProperty = rd.GetInt32(1);
                    int idPropertyTextValue = rd.GetInt32(2);

                    // These three numbers become the value, in the same order as @difValue1..3 in
                    // updatePropertyTextValueUsedInLevel; a different column order here would send
                    // the counts to the wrong parameters.
                    int valueLevel = rd.GetInt32(3);
                    int valueProp = rd.GetInt32(4);
                    int valuePropTextVal = rd.GetInt32(5);

                    ThreeInt key = new ThreeInt(idLevel, idProperty, idPropertyTextValue);
                    ThreeInt value = new ThreeInt(valueLevel, valueProp, valuePropTextVal);

                    // A repeated key triplet would make Add throw, so each (level, property, text
                    // value) must come back from the procedure only once.
                    list.Add(key, value);
                }
            }

            return list;
        }

        /// <summary>
        /// Asynchronous twin of getUsedPropertyTextValueListInCategories with the same six columns,
        /// in the same order and under the same uniqueness rule.
        /// </summary>
        private async Task<Dictionary<ThreeInt, ThreeInt>> getUsedPropertyTextValueListInCategoriesAsync()
        {

            Dictionary<ThreeInt, ThreeInt> table = new Dictionary<ThreeInt, ThreeInt>();

            string cmd = "sp_GetPropertyTextValuesUsedInLevels_ForProduct";
            using (DbDataReader reader = await _BusinessCore.DBEngineMod.ExecuteReaderAsync(CommandType.StoredProcedure, cmd, new SqlParameter("@intIDProduct", IDProduct)))
            {
                while (await reader.ReadAsync())
                {
                    int idLevel = await reader.GetFieldValueAsync<int>(0);
                    int idProperty = await reader.GetFieldValueAsync<int>(1);
                    int idPropertyTextValue = await reader.GetFieldValueAsync<int>(2);
                    
                    int valueLevel = await reader.GetFieldValueAsync<int>(3);
                    int valueProp = await reader.GetFieldValueAsync<int>(4);
                    int valuePropTextVal = await reader.GetFieldValueAsync<int>(5);

                    ThreeInt item = new ThreeInt(idLevel, idProperty, idPropertyTextValue);
                    ThreeInt val = new ThreeInt(valueLevel, valueProp, valuePropTextVal);

                    table.Add(item, val);
                }
            }

            return table;

        }
        /// <summary>
        /// Makes one database call per entry, in the dictionary's enumeration order; an empty
        /// dictionary makes no call at all.
        /// </summary>
        private void updatePropertiesUsedInLevels(Dictionary<TwoInt, int> difList)
        {
            foreach (TwoInt ti in difList.Keys)
            {
                int difValue = difList[ti];
                // Item1 is passed as the level and Item2 as the property, matching how the readers
                // above build the keys.
                updatePropertyUsedInLevel(ti.Item1, ti.Item2, difValue); 
            }
        }
        /// <summary>
        /// The await inside the loop runs the calls one after another, never side by side, so they
        /// keep the same order as the synchronous version.
        /// </summary>
        private async Task updatePropertiesUsedInLevelsAsync(Dictionary<TwoInt, int> difList)
        {
            foreach (TwoInt key in difList.Keys)
            {
                int difVal = difList[key];
                await updatePropertyUsedInLevelAsync(key.Item1, key.Item2, difVal);
            }
        }
        /// <summary>
        /// The sign of difValue carries the direction of the change: the two-key diff yields +1 for
        /// a newly used pair and -1 for a dropped one.
        /// </summary>
        private void updatePropertyUsedInLevel(int IDLevel, int IDProperty, int difValue)
        {
            SqlParameter[] parameters = new SqlParameter[3];
            parameters[0] = new SqlParameter("@intIDLevel", IDLevel);
            parameters[1] = new SqlParameter("@intIDProperty", IDProperty);
            parameters[2] = new SqlParameter("@difValue", difValue);

            string cmd = "sp_UpdatePropertyUsedInLevel_Modify";
            if (ISObject.IsDraft) cmd = "sp_UpdatePropertyUsedInLevel_Modify_Preview";

            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, cmd, parameters);
        }
        /// <summary>
        /// Asynchronous twin of updatePropertyUsedInLevel with the same parameters and the same
        /// draft switch.
        /// </summary>
        private async Task updatePropertyUsedInLevelAsync(int IDLevel, int IDProperty, int difValue)
        {
            SqlParameter[] parameters = new SqlParameter[3];
            parameters[0] = new SqlParameter("@intIDLevel", IDLevel);
            parameters[1] = new SqlParameter("@intIDProperty", IDProperty);
            parameters[2] = new SqlParameter("@difValue", difValue);

            string cmd = "sp_UpdatePropertyUsedInLevel_Modify";
            if (ISObject.IsDraft) cmd = "sp_UpdatePropertyUsedInLevel_Modify_Preview";

            await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, cmd, parameters);
        }
        /// <summary>
        /// Spreads each key's three parts and each value's three parts into one six-argument
        /// procedure call per entry.
        /// </summary>
        private void updatePropertyTextValuesUsedInLevels(Dictionary<ThreeInt, ThreeInt> difList)
        {

            foreach (ThreeInt key in difList.Keys)
            {
                ThreeInt value = difList[key];
                // Key items become the level, property and text value IDs, and value items become
                // the three change values, kept in the order the reader built them.
                updatePropertyTextValueUsedInLevel(key.Item1, key.Item2, key.Item3, value.Item1, value.Item2, value.Item3);
            }
        }
        /// <summary>
        /// Sequential asynchronous twin; each call is awaited before the next entry starts.
        /// </summary>
        private async Task updatePropertyTextValuesUsedInLevelsAsync(Dictionary<ThreeInt, ThreeInt> difList)
        {
            foreach (ThreeInt key in difList.Keys)
            {
                ThreeInt difVal = difList[key];
                await updatePropertyTextValueUsedInLevelAsync(key.Item1, key.Item2, key.Item3,
                    difVal.Item1, difVal.Item2, difVal.Item3);
            }
        }
        /// <summary>
        /// Like updatePropertyUsedInLevel, but for a (level, property, text value) triplet, with
        /// three separate change values.
        /// </summary>
        private void updatePropertyTextValueUsedInLevel(int IDLevel, int IDProperty, int IDPropertyTextValue, int v1, int v2, int v3)
        {
            SqlParameter[] parameters = new SqlParameter[6];
            parameters[0] = new SqlParameter("@intIDLevel", IDLevel);
            parameters[1] = new SqlParameter("@intIDProperty", IDProperty);
            parameters[2] = new SqlParameter("@intIDPropertyTextValue", IDPropertyTextValue);
            parameters[3] = new SqlParameter("@difValue1", v1);
            parameters[4] = new SqlParameter("@difValue2", v2);
            parameters[5] = new SqlParameter("@difValue3", v3);

            string cmd = "sp_UpdatePropertyTextValueUsedInLevel_Modify";
            if (ISObject.IsDraft) cmd = "sp_UpdatePropertyTextValueUsedInLevel_Modify_Preview";

            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, cmd, parameters);
        }
        /// <summary>
        /// Asynchronous twin of updatePropertyTextValueUsedInLevel; parameter names and the
        /// procedure choice must stay the same as in the synchronous one.
        /// </summary>
        private async Task updatePropertyTextValueUsedInLevelAsync(int IDLevel, int IDProperty, int IDPropertyTextValue, int v1, int v2, int v3)
        {
            SqlParameter[] parameters = new SqlParameter[6];
            parameters[0] = new SqlParameter("@intIDLevel", IDLevel);
            parameters[1] = new SqlParameter("@intIDProperty", IDProperty);
            parameters[2] = new SqlParameter("@intIDPropertyTextValue", IDPropertyTextValue);
            parameters[3] = new SqlParameter("@difValue1", v1);
            parameters[4] = new SqlParameter("@difValue2", v2);
            parameters[5] = new SqlParameter("@difValue3", v3);

            string cmd = "sp_UpdatePropertyTextValueUsedInLevel_Modify";
            if (ISObject.IsDraft) cmd = "sp_UpdatePropertyTextValueUsedInLevel_Modify_Preview";

            await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, cmd, parameters);
        }

        /// <summary>
        /// Brings Inlevels into line with the levels in _inCategoriesForLevelPath: every level in
        /// the path is added, and existing entries not in the path are removed, except the entry
        /// for the root level.
        /// </summary>
        private void updateInlevelsByInCategoriesForLevelPath()
        {
            // A null list means no path was assigned, so Inlevels is left exactly as it is; an
            // empty list is different and removes every entry other than the root entry.
            if (_inCategoriesForLevelPath == null) return;

            Level root = _BusinessCore.GetLevelRoot();
            // With no root level, -1 stands in as the root ID, so the root-protecting loop below
            // matches nothing and every entry outside the path can be removed.
            int idRootLevel = -1;
            if (root != null) idRootLevel = root.IDLevel;

            BaseBusinessObjectList toRemove = this.Inlevels.GetItems();
            for (int i = 0; i < _inCategoriesForLevelPath.Count; i++)
            {
                Level level = _inCategoriesForLevelPath[i];
                Inlevels inlevel = AddNewLevel(level);
                // An entry that AddNewLevel returns in a state other than INSERTED is treated as
                // already present and kept, so it is taken off the removal list. For example, with
                // Inlevels {root, A, B} and path [A, C], A is kept, C is added, and B is the only
                // entry removed.
                if (inlevel.SaveState != EnumSaveState.INSERTED) toRemove.Remove(inlevel);
            }
            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // checked yet.
            for (int i = toRemove.Count - 1; i >= 0; i--)
            {
                if (((Inlevels)toRemove[i]).IDLevel == idRootLevel) toRemove.RemoveAt(i);
            }
            // Everything still on the list is removed from Inlevels in one call, after all
            // additions have been made.
            this.Inlevels.Remove(toRemove);
        }

        /// <summary>
        /// Undoes the force-delete on prices in the end-customer price list, so an import that
        /// force-deletes prices keeps this product's end prices.
        /// </summary>
        private void importPreserveEndPrices(PriceCollection prices)
        {
            // A newly inserted product, or one being deleted or force-deleted, is skipped, so its
            // prices are left as they are.
            if (SaveState == EnumSaveState.INSERTED) return;
            if (SaveState == EnumSaveState.DELETED || SaveState == EnumSaveState.FORCEDELETED) return;

            // The literal ID is used unless an EndPriceList with a non-empty UniqueID is set; that
            // UniqueID then decides which prices are kept.
            string endPriceListID = "PRICELIST_ENDCUSTOMER";
            if (EndPriceList != null && !string.IsNullOrEmpty(EndPriceList.UniqueID))
                endPriceListID = EndPriceList.UniqueID;

            foreach (Price price in prices)
            {
                // Only FORCEDELETED prices that have a price list are checked; prices in any other
                // state, and prices with no list, are never touched.
                if (price.SaveState == EnumSaveState.FORCEDELETED && price.PriceList != null && price.PriceList.UniqueID == endPriceListID)
                    price.ResetDeleted();
            }
        }

        /// <summary>
        /// Starts from the base object's state and changes it to UPDATED when any tracked child
        /// part reports a change; if nothing changed, the incoming state is returned as it came,
        /// INSERTED included.
        /// </summary>
        private EnumSaveState GetProductPropertiesState(EnumSaveState isoSaveState)
        {
            EnumSaveState state = isoSaveState;

            // Each Write... call runs whether or not state is already UPDATED, because it also
            // records that part in the save infos; joining these checks with short-circuit logic
            // or returning early would leave later parts out of the save.
            if (WriteSinglePropertyToSaveInfos(_ProductBase, "ProductBase") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_Inlevels, "InLevels") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_ProductPropertyRefinements, "ProductPropertyRefinements") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_SelectableProps, "SelectableProps") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_ProductParameters, "ProductParameters") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_ComponentGroupForProducts, "ComponentGroupForProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_BandedProducts, "BandedProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_BandedToProducts, "BandedToProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_RecommendedProducts, "RecommendedProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_RecommendedToProducts, "RecommendedToProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_SpeciallyRecommendedProducts, "SpeciallyRecommendedProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_SpeciallyRecommendedToProducts, "SpeciallyRecommendedToProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_GroupedProducts, "GroupedProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_GroupedWithProducts, "GroupedWithProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_AlternateProducts, "AlternateProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_AlternateToProducts, "AlternateToProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_CoupledProducts, "CoupledProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_CodeInProductColl, "CodeInProductColl") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_ComponentOfProducts, "ComponentOfProducts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_ExternalCategories, "ExternalCategories") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfos(_ProductInDiscounts, "ProductInDiscounts") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            // Price collections are written through the partial variant, which also gets the
            // PRODUCTPRICES part ID; all four price collections use that one part ID.
            if (WriteCollectionToSaveInfosPartial(_Prices, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "Prices") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfosPartial(_AllPrices, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "AllPrices") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfosPartial(_AmountEndPrices, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "AmountEndPrices") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;
            if (WriteCollectionToSaveInfosPartial(_AllAmountPrices, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTPRICES, "AllAmountPrices") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;

            // An action discount counts only when its own state is UPDATED; an inserted or deleted
            // discount does not change the result here.
            if (_ActionDiscount != null && _ActionDiscount.SaveState == EnumSaveState.UPDATED) state = EnumSaveState.UPDATED;
            // Imported amount prices change an UNCHANGED state to UPDATED, so a save still happens
            // when imported prices are the only change.
            if (state == EnumSaveState.UNCHANGED && _importedAmountPrices != null) state = EnumSaveState.UPDATED;

            // Storerooms are written after the imported-prices check, under their own part ID, and
            // this call also runs on every pass.
            if (WriteCollectionToSaveInfosPartial(_ProductInStorerooms, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "ProductInStorerooms") != EnumSaveState.UNCHANGED) state = EnumSaveState.UPDATED;

            return state;
        }

        /// <summary>
        /// Adds the product's child parts to the base class's property state check.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState state = base.GetPropertiesState();
            state = GetProductPropertiesState(state);
            return state;
        }

        /// <summary>
        /// Runs the same product part check after the base data-state check, so both state paths
        /// cover the same child collections.
        /// </summary>
        protected override EnumSaveState GetDataPropertiesState()
        {
            EnumSaveState state = base.GetDataPropertiesState();
            state = GetProductPropertiesState(state);
            return state;
        }

        public string Name
        {
            get
            {
                // Reads the selected language first, then the default language; null comes back
                // only when neither set of attributes exists.
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.Name;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Name;
                return null;
            }
            set
            {
                // The setter only writes the selected language and never touches the default one,
                // creating attributes for the active language if none are selected; this relies on
                // AddNewProductAttrs leaving SelectedProductLangAttrs set.
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Name = value;
            }
        }

        public string NameInDefLang
        {
            get
            {
                // Unlike Name, this never looks at the selected language, so it can return null
                // even when Name has a value.
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Name;
                return null;
            }
        }

        /// <summary>
        /// Every Lang... getter returns the same shared accessor after retargeting it. For example,
        /// after n = LangName and then t = LangTitle, n and t are one object and both now point at
        /// title, so read or write through a reference before calling another Lang... getter.
        /// </summary>
        public LangAttrAccessor LangName
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.name);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangTitle
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.title);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangDescription
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.description);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangEnhancedDescription
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.enhanceddescription);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangPageDescription
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.pagedescription);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangKeywords
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.keywords);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangEnhancedName
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.enhancedname);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangFriendlyName
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.friendlyname);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangOldUrl
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.oldurl);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText1
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text1);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText2
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text2);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText3
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text3);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText4
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text4);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText5
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text5);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText6
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text6);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText7
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text7);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText8
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text8);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText9
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text9);
                return _langAttrAccessor;
            }
        }

        public LangAttrAccessor LangText10
        {
            get
            {
                EnsureLangAttrAccessor(EnumProductLangAttr.text10);
                return _langAttrAccessor;
            }
        }

        /// <summary>
        /// Creates the shared accessor on first use and then only changes its LangAttr; the current
        /// target is always whichever Lang... getter ran last.
        /// </summary>
        private void EnsureLangAttrAccessor(EnumProductLangAttr langAttr)
        {
            if (_langAttrAccessor == null) _langAttrAccessor = new LangAttrAccessor(_BusinessCore, this);
            _langAttrAccessor.LangAttr = langAttr;
        }

        /// <summary>
        /// EnhancedName and the text properties below follow the same pattern as Name: read from
        /// the selected language with the default as fallback, and write to the selected language,
        /// creating it for the active language if needed.
        /// </summary>
        public string EnhancedName
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.EnhancedName;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.EnhancedName;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.EnhancedName = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.FriendlyName;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.FriendlyName;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.FriendlyName = value;
            }
        }

        /// <summary>
        /// OldUrl follows the same fallback, so reading it without selected-language attributes
        /// returns the default language's URL, not null.
        /// </summary>
        public string OldUrl
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.OldUrl;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.OldUrl;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.OldUrl = value;
            }
        }

        public string PageDescription
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.PageDescription;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.PageDescription;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.PageDescription = value;
            }
        }

        public string Title
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.Title;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Title;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Title = value;
            }
        }

        public string Keywords
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.Keywords;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Keywords;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Keywords = value;
            }
        }

        public string Description
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.Description;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Description;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Description = value;
            }
        }

        public string EnhancedDescription
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.EnhancedDescription;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.EnhancedDescription;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.EnhancedDescription = value;
            }
        }

        /// <summary>
        /// Text1 follows the same read fallback and write rule as Name; after a set, later reads
        /// return the selected language's value.
        /// </summary>
        public string Text1
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.Text1;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Text1;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text1 = value;
            }
        }

        /// <summary>
        /// Text2 uses the same pattern as Text1; setting it with no selected attributes first
        /// creates attributes for the active language.
        /// </summary>
        public string Text2
        {
            get
            {
                if (this.ProductBase.SelectedProductLangAttrs != null) return this.ProductBase.SelectedProductLangAttrs.Text2;
                if (this.ProductBase.DefaultProductLangAttrs != null) return this.ProductBase.DefaultProductLangAttrs.Text2;
                return null;
            }
            set
            {
                if (this.ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                this.ProductBase.SelectedProductLangAttrs.Text2 = value;
            }
        }
    }
}
