using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Zaklada kolekci business objektu.
    /// </summary>
    /// <remarks>
    /// This remark explains how this class is supposed to be used.
    /// </remarks>
    /// <seealso class="BaseBusinessObject" />
    /// <seealso class="BasicCollection" />
    /// <seealso cref="System.Collections.CollectionBase" />
    public partial class BasicCollection : Modules.InShopCollection, Modules.IInShopCollection
    {
        /// <summary>
        /// Cte data pro selekci
        /// </summary>
        /// <param name="ItemIndex">index do polozky v poli</param>
        /// <param name="inPageSize">Pocet objektu na 1 stranku</param>
        /// <param name="langid">jazyk</param>
        /// <param name="identity">nez rozlisuje pohledy</param>
        /// <param name="objectType">typ objektu</param>
        /// <param name="ownerID">vlastnik</param>
        /// <returns>true.. pokud byla data nactena z cache</returns>
        private bool ReadAttributesListFromCache(int ItemIndex, int inPageSize, int langid, string identity,
            string objectType, string ownerID)
        {
            // Builds the cache maker from the object type, view identity, owner, the session's
            // account and the language; without one there is nothing to read, so the method
            // reports false and the caller has to load from the database.
            CacheDataMaker dm = GetDataListCacheMaker(objectType, identity, ownerID, _BusinessCore.UserSession.IDAccount,
                langid, 0, 0, 0);
            if (dm == null) return false;

            bool Retuned = false;
            // The suffix is added only after the cache maker has been built, so the maker is
            // looked up under the plain type name and the suffixed name is not used further in
            // this method.
            objectType = objectType + "-attrs";
            object o = null;
            int IndexPage = 0;
            // A page size of zero asks for the whole cached list; any positive size asks only for
            // the slice that starts at the first index of the page holding ItemIndex.
            if (inPageSize == 0)
            {
                o = dm.GetTypeData(typeof(Quaretix.InShop.MicroCore.ObjectAttributesList));
            }
            else
            {
                // Example: with a page size of 15 and an ItemIndex of 16, GetPageIndex gives page
                // 2 and the first index on that page is 15.
                IndexPage = GetFirstIndexOnPage(GetPageIndex(ItemIndex));
                o = dm.GetIndexData(GetFirstIndexOnPage(GetPageIndex(ItemIndex)), inPageSize,
                    typeof(Quaretix.InShop.MicroCore.ObjectAttributesList));
            }

            // Anything that is missing or of another type counts as a cache miss, and the method
            // returns false.
            if (o != null && o is Quaretix.InShop.MicroCore.ObjectAttributesList)
            {
                ObjectAttributesList oal = (ObjectAttributesList)o;
                // The cached list's ReadAll flag is copied onto the data list, so the collection
                // knows whether the cache held every item.
                ReadAll = oal.ReadAll;

                int CountOnPage = oal.Count;

                // The collection is sized to the cached count and every slot is set to null before
                // the page is filled; slots outside the page stay null and are loaded later.
                ReDimCollection(oal.Count);


                // The loop stops at the end of the page or at the end of the cached list,
                // whichever comes first. Example: first index 15, page size 15 and 20 cached items
                // give indexes 15 to 19.
                if (inPageSize > 0)
                    CountOnPage = Math.Min(IndexPage + inPageSize, oal.Count);

                // The result starts as true, and a single null entry on the page turns it back to
                // false, so the caller reloads the page. The items that were found are still
                // stored.
                Retuned = true;
                // nastaveni na true;
                for (int i = IndexPage; i < CountOnPage; i++)
                {
                    ObjectAttributes oa = oal[i];
                    if (oa != null)
                        List[i] = GetSubObject(oal[i]);
                    else
                        Retuned = false;
                }
            }
            return Retuned;
        }

        private void ChangeOrderingCollection(object sender, EventArgs Args)
        {
            // count is taken but never used. Clear alone empties the collection.
            int count = Count;
            Clear();
        }

        private void ChangeConstraintConditions(object sender, EventArgs Args)
        {
            // The old count is kept so the collection can be set back to the same size, with every
            // slot empty, and the items are then read again under the new conditions.
            int count = Count;
            List.Clear();
            ReDimCollection(count);
        }

        /// <summary>
        /// inicializuje se pole o velikost "c"
        /// </summary>
        /// <remarks>
        /// inicializuje se pole o velikost "c"
        /// </remarks>
        /// <param name="c">velikost</param>
        protected void ReDimCollection(int c)
        {
            // The lock is taken on List, so other code that locks on List cannot run while the
            // array is being resized.
            lock (List)
            {
                if (List.Count > 0)
                    List.Clear();

                // The new array holds c nulls. Each null marks an item that has not been loaded
                // yet, and GetObject fills it on first access.
                BaseBusinessObject[] arr = new BaseBusinessObject[c];
                InnerList.Clear();
                // A size of zero or less leaves the inner list empty. A negative size never gets
                // this far, because creating the array with it throws first.
                if (c > 0)
                    InnerList.AddRange(arr);
                isCleared = false;
                // The cached primary-key page and the record of items released from memory are
                // thrown away, because they belong to the old layout of the collection.
                _primaryKeys = null;
                _arrayItemClearedFromMemory = null;
            }
        }

        /// <summary>
        /// pokud je kolekce celá naplněna vrátí true jinak false
        /// </summary>
        /// <returns></returns>
        private bool CheckReadAll()
        {
            // The collection counts as fully read only when no slot is null. An empty collection
            // counts as fully read.
            bool bReadAll = true;
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i] == null)
                {
                    bReadAll = false;
                    break;
                }
            }
            return bReadAll;
        }

        /// <summary>
        /// vrati konfiguraci objektu, ktere jsou polozkami teto kolekce
        /// </summary>
        /// <remarks>
        /// Documentation for this method.
        /// </remarks>
        /// <returns>A BusinessObjectConfig object.</returns>
        public BusinessObjectConfig GetSubItemConfig()
        {
            // The collection's configuration is loaded the first time it is needed and kept for
            // later calls.
            if (_Config == null)
                _Config = GetConfig();

            string subItem = _Config.SubItem;
            if (_Config.SubItem != String.Empty)
            {
                try
                {
                    // The type name is first looked up in the assembly of the concrete collection,
                    // and only then in the assembly named in the configuration.
                    Type subItemType = GetType().Assembly.GetType(subItem);
                    if (subItemType == null)
                    {
                        // pokud nejsme v Entity assembly nacteme pri selhani Entity assembly
                        Assembly asSubColl =
                            Assembly.Load(_Config.Assembly);
                        if (asSubColl != null)
                            subItemType = asSubColl.GetType(subItem);
                    }

                    // Business object configs are keyed by the upper-case short type name. If the
                    // type was not found, subItemType is null, the access throws, and the catch
                    // turns that into ESubItemTypeUnKnown.
                    return (BusinessObjectConfig)_BusinessCore.Config.BusinessObjects[subItemType.Name.ToUpper()];
                }
                catch (Exception e)
                {
                    // Every failure is logged and then thrown again as ESubItemTypeUnKnown, with
                    // the original exception kept as the inner exception.
                    _BusinessCore.MicroCore.WriteError(e, 1);
                    throw new ESubItemTypeUnKnown(subItem, e);
                }
            }
            else
                throw new ESubItemTypeUnKnown(subItem, new Exception("Config.SubItem is empty!"));

        }


        /// <summary>
        /// Do not use it to get config for collection. Use this function only when 
        /// specific collection for types does not exist! E.g for example type: List_Of_Int
        /// can be used form this collection in another type: List_Of_List_of_Int
        /// </summary>
        /// <remarks>
        /// Documentation for this static method.
        /// </remarks>
        /// <returns>A BusinessObjectConfig object.</returns>
        public static BusinessObjectConfig GetSubItemConfig(BusinessCore core, Type collectionType)
        {
            // This static form takes the collection config from the given type rather than from an
            // instance. The first assembly searched is the one that holds this class.
            BusinessCollectionConfig c = GetConfig(core, collectionType);
            string subItem = c.SubItem;
            if (c.SubItem != String.Empty)
            {
                try
                {
                    Assembly asCur = Assembly.GetExecutingAssembly();
                    Type subItemType = asCur.GetType(subItem);
                    if (subItemType == null)
                    {
                        // pokud nejsme v Entity assembly nacteme pri selhani Entity assembly
                        Assembly asSubColl = Assembly.Load(c.Assembly);
                        if (asSubColl != null)
                            subItemType = asSubColl.GetType(subItem);
                    }

                    // A type that cannot be resolved leaves subItemType null, and reading its Name
                    // throws inside the try, which is then reported as ESubItemTypeUnKnown.
                    return (BusinessObjectConfig)core.Config.BusinessObjects[subItemType.Name.ToUpper()];
                }
                catch (Exception e)
                {
                    core.MicroCore.WriteError(e, 1);
                    throw new ESubItemTypeUnKnown(subItem, e);
                }
            }
            else
                throw new ESubItemTypeUnKnown(subItem, new Exception("Config.SubItem is empty!"));
        }

        /// <summary>
        /// return type associated with multiple objects or collection type
        /// </summary>
        /// <remarks>
        /// Documentation for this static method.
        /// </remarks>
        /// <returns>A new System.Type object.</returns>
        public static Type GetSubItemType(BusinessCore core, Type collectionType)
        {
            BusinessCollectionConfig c = GetConfig(core, collectionType);
            // A collection with no config throws EConfigMissing here, before SubItem is read.
            if (c == null)
            {
                throw new EConfigMissing(String.Format("Konfigurace kolekce {0} nenalezena!", collectionType.Name));
            }
            string subItem = c.SubItem;
            if (c.SubItem != String.Empty)
            {
                try
                {
                    Assembly asCur = Assembly.GetExecutingAssembly();
                    Type subItemType = asCur.GetType(subItem);
                    if (subItemType == null)
                    {
                        // pokud nejsme v Entity assembly nacteme pri selhani Entity assembly
                        Assembly asSubColl = Assembly.Load(c.Assembly);
                        if (asSubColl != null)
                            subItemType = asSubColl.GetType(subItem);
                    }

                    // The result can be null when neither assembly contains the type; no exception
                    // is thrown in that case.
                    return subItemType;
                }
                catch (Exception e)
                {
                    core.MicroCore.WriteError(e, 1);
                    throw new ESubItemTypeUnKnown(subItem, e);
                }
            }
            else
                throw new ESubItemTypeUnKnown(subItem, new Exception("Config.SubItem is empty!"));
        }


        /// <summary>
        /// vrati parmetery pro konstruktor pro items dela kolekce
        /// </summary>        
        protected virtual object[] GetConstructorParams(Type objectType, BaseData data)
        {
            bool UseParent = false;
            object[] args = null;
            // The four-argument constructor that takes a parent is used only when the item type
            // declares one whose parameter types match exactly, including the runtime types of the
            // core, the data and the parent.
            if (_ParentObject != null)
            {
                // musi byt presne obdoba konstruktoru v businesobject
                // public BaseBusinessObject(BusinessCore businessCore, BaseData data, string usedInCollection, BaseBusinessObject parentObject)
                Type[] ctypes = new Type[] { _BusinessCore.GetType(), data.Data.GetType(), typeof(string), _ParentObject.GetType() };
                ConstructorInfo tci = objectType.GetConstructor(ctypes);
                if (tci != null)
                    UseParent = true;
            }
            if (UseParent)
                args = new object[] { _BusinessCore, data.Data, "this", _ParentObject };
            else
                args = new object[] { _BusinessCore, data.Data, "this" };

            return args;
        }

        /// <summary>
        /// vrati parmetery pro konstruktor pro items dela kolekce
        /// </summary>        
        protected virtual object[] GetConstructorParams(Type objectType, ObjectAttributes attrs)
        {
            bool UseParent = false;
            object[] args = null;
            if (_ParentObject != null)
            {
                // musi byt presne obdoba konstruktoru v businesobject
                // public BaseBusinessObject(BusinessCore businessCore, BaseData data, string usedInCollection, BaseBusinessObject parentObject)
                Type[] ctypes = new Type[] { _BusinessCore.GetType(), typeof(Quaretix.InShop.MicroCore.ObjectAttributes), _ParentObject.GetType() };
                ConstructorInfo tci = objectType.GetConstructor(ctypes);
                if (tci != null)
                    UseParent = true;
            }
            if (UseParent)
            { args = new object[] { _BusinessCore, attrs, _ParentObject }; }
            else
            { args = new object[] { _BusinessCore, attrs }; }

            return args;
        }


        /// <summary>
        /// vrati objekt na zaklade dat
        /// </summary>
        /// <remarks>
        /// Documentation for this virtual method.
        /// </remarks>
        /// <returns>A BaseBusinessObject object.</returns>
        protected virtual BaseBusinessObject GetSubObject(BaseData data)
        {
            // Unlike GetSubItemConfig, this reads _Config directly, so it must already have been
            // set before the method is called.
            string subItem = _Config.SubItem;
            if (_Config.SubItem != String.Empty)
            {
                try
                {
                    Assembly asCur = this.GetType().Assembly;
                    Type subItemType = asCur.GetType(subItem);

                    // A type missing from the collection's assembly is looked up next in the
                    // sub-item config's assembly, or in the business core's assembly when there is
                    // no sub-item config.
                    if (subItemType == null)
                    {
                        // pokud nejsme v Entity nacteme
                        BusinessObjectConfig boc = _Config.SubItemConfig;
                        if (boc != null)
                        {
                            Assembly asSubColl = Assembly.Load(boc.Assembly);
                            subItemType = asSubColl.GetType(subItem);
                        }
                        else
                        {
                            Assembly asBussiness = _BusinessCore.GetType().Assembly;
                            subItemType = asBussiness.GetType(subItem);
                        }
                    }

                    BaseBusinessObject bbo = null;
                    // These known item types are built with direct constructor calls. Every other
                    // type is built through reflection, using the parameters from
                    // GetConstructorParams.
                    if (subItemType == typeof(Level))
                    {
                        bbo = new Level(_BusinessCore, data.Data, "this");
                    }
                    else if (subItemType == typeof(SelectedProduct))
                    {
                        bbo = new SelectedProduct(_BusinessCore, data.Data, "this");
                    }
                    else if (subItemType == typeof(Product))
                    {
                        bbo = new Product(_BusinessCore, data.Data, "this");
                    }
                    else if (subItemType == typeof(CoupledProduct))
                    {
                        bbo = new CoupledProduct(_BusinessCore, data.Data, "this");
                    }
                    else
                    {
                        // zjistuji parametry konstruktoru

                        object[] args = GetConstructorParams(subItemType, data);
                        bbo = (BaseBusinessObject)Activator.CreateInstance(subItemType, args);
                    }

                    // Each item is linked back to this collection before its sub-query values are
                    // attached.
                    bbo.ParentCollection = this;
                    object sqVal = null;
                    // kolekce s relaci N:M, ktera dovoli rozsirit i kolekci
                    if (_SubQueries != null)
                    {
                        for (int i = 0; i < _SubQueries.Count; i++)
                        {
                            try
                            {
                                // If a sub-query lookup fails, the error is logged at level 3 and
                                // null is stored, so one bad lookup does not stop the item from
                                // being built.
                                sqVal = _SubQueries[i].FindValueByID(bbo.PrimaryKey);
                            }
                            catch (Exception e)
                            {
                                sqVal = null;
                                _BusinessCore.MicroCore.WriteError(e, 3);
                            }
                            //zde je treba vytvorit parametr nejen s hodnotou ale i jmenem atributu tak jak je v data 
                            bbo.AddConstrValue(_SubQueries[i].Name.ToUpper(), sqVal);
                        }
                    }
                    return bbo;
                }
                catch (Exception e)
                {
                    _BusinessCore.MicroCore.WriteError(e, 1, GetType().Name);
                    throw new ESubItemTypeUnKnown(subItem, e);
                }

            }
            else
                throw new ESubItemTypeUnKnown(subItem, new Exception("_Config.SubItem == String.Empty"));
        }

        /// <summary>
        /// vrati objekt na zaklade dat
        /// </summary>
        /// <remarks>Returns object with the specified MicroCore data.</remarks>
        /// <param name="attrs">
        /// Object stored in a database table with other objects of the same type.
        /// 
        /// If attrs parameter is null, then null is returned.
        /// </param>
        /// <returns>A BaseBusinessObject object or null.</returns>
        protected virtual BaseBusinessObject GetSubObject(ObjectAttributes attrs)
        {
            // A null attribute set gives back null rather than throwing, so a cached page can keep
            // an empty slot.
            if (attrs == null)
                return null;

            string subItem = _Config.SubItem;
            if (_Config.SubItem != String.Empty)
            {
                try
                {
                    Assembly asCur = this.GetType().Assembly;
                    Type subItemType = asCur.GetType(subItem);

                    if (subItemType == null)
                    {
                        // pokud nejsme v Entity nacteme
                        BusinessObjectConfig boc = _Config.SubItemConfig;
                        if (boc != null)
                        {
                            Assembly asSubColl = Assembly.Load(boc.Assembly);
                            subItemType = asSubColl.GetType(subItem);
                        }
                        else
                        {
                            Assembly asBussiness = _BusinessCore.GetType().Assembly;
                            subItemType = asBussiness.GetType(subItem);
                        }
                    }

                    BaseBusinessObject bbo = null;
                    if (subItemType == typeof(Level))
                    {
                        bbo = new Level(_BusinessCore, attrs);
                    }
                    else if (subItemType == typeof(SelectedProduct))
                    {
                        bbo = new SelectedProduct(_BusinessCore, attrs);
                    }
                    else if (subItemType == typeof(Product))
                    {
                        bbo = new Product(_BusinessCore, attrs);
                    }
                    else if (subItemType == typeof(CoupledProduct))
                    {
                        bbo = new CoupledProduct(_BusinessCore, attrs);
                    }
                    else if (subItemType == typeof(Inlevels))
                    {
                        bbo = new Inlevels(_BusinessCore, attrs);
                    }
                    else
                    {
                        object[] args = GetConstructorParams(subItemType, attrs);
                        bbo = (BaseBusinessObject)Activator.CreateInstance(subItemType, args);
                    }

                    bbo.ParentCollection = this;
                    object sqVal = null;
                    // kolekce s relaci N:M, ktera dovoli rozsirit i kolekci
                    if (_SubQueries != null)
                    {
                        for (int i = 0; i < _SubQueries.Count; i++)
                        {
                            try
                            {
                                sqVal = _SubQueries[i].FindValueByID(bbo.PrimaryKey);
                            }
                            catch (Exception e)
                            {
                                sqVal = null;
                                _BusinessCore.MicroCore.WriteError(e, 3);
                            }
                            //zde je treba vytvorit parametr nejen s hodnotou ale i jmenem atributu tak jak je v data 
                            bbo.AddConstrValue(_SubQueries[i].Name.ToUpper(), sqVal);
                        }
                    }
                    return bbo;
                }
                catch (Exception e)
                {
                    _BusinessCore.MicroCore.WriteError(e, 1);
                    throw new ESubItemTypeUnKnown(subItem, e);
                }

            }
            else
                throw new ESubItemTypeUnKnown(subItem, new Exception("_Config.SubItem == String.Empty"));
        }

        /// <summary>
        /// promaze kolekci a nakrmi novrz data
        /// </summary>
        public virtual void Refresh()
        {
            // A sub-selection is built again from its source collection: the source is refreshed,
            // and then only the items that match _keys are copied across.
            if (_selectedFromColl != null)
            {
                Clear();
                _selectedFromColl.Refresh();
                for (int i = 0; i < _selectedFromColl.Count; i++)
                {
                    BaseBusinessObject bo = _selectedFromColl[i] as BaseBusinessObject;
                    // The as-cast gives null for an item that is not a BaseBusinessObject, and
                    // calling MatchesKeys on that null throws.
                    if (bo.MatchesKeys(_keys))
                    {
                        AddEx(bo);
                    }
                }
            }
            else
            {
                Clear();
                // Both the cached view and the loaded items are cleared, then the collection is
                // sized to a fresh count with every slot empty. The items themselves load lazily.
                ClearCollectionFromCache();
                int Count = ReadCountItems();
                ReDimCollection(Count);
            }
        }


        /// <summary>
        /// promaze kolekci a nakrmi novrz data s pomoci async metode 
        /// </summary>
        /// <returns></returns>
        public virtual async Task RefreshAsync()
        {
            if (_selectedFromColl != null)
            {
                Clear();
                // The count is read after the source has been refreshed, so the loop covers the
                // refreshed source.
                await _selectedFromColl.RefreshAsync();
                int cnt = await _selectedFromColl.GetCountAsync();
                for (int i = 0; i < cnt; i++)
                {
                    BaseBusinessObject bo = _selectedFromColl[i] as BaseBusinessObject;
                    if (bo.MatchesKeys(_keys))
                    {
                        AddEx(bo);
                    }
                }
            }
            else
            {
                Clear();
                ClearCollectionFromCache();
                int Count = await ReadCountItemsAsync();
                ReDimCollection(Count);
            }
        }

        public virtual void Refresh2()
        {
            if (_selectedFromColl != null)
            {
                Clear();
                _selectedFromColl.Refresh();
                for (int i = 0; i < _selectedFromColl.Count; i++)
                {
                    BaseBusinessObject bo = _selectedFromColl[i] as BaseBusinessObject;
                    if (bo.MatchesKeys(_keys))
                    {
                        AddEx(bo);
                    }
                }
            }
            else
            {
                Clear();
                ClearCollectionFromCache();
                // Unlike Refresh, this does not read a new count or resize the collection; it only
                // clears the items and the cache.
                int Count = this.Count;
            }
        }
        /// <summary>
        /// zjisti index do stranky kolekce
        /// </summary>
        /// <param name="ItemIndex">index v globalni kolekci</param>
        /// <returns>Returns the number of the page of result data of a collection.</returns>
        public int GetPageIndex(int ItemIndex)
        {
            // Pages are numbered from 1 and ItemIndex from 0. A page size of zero or less gives
            // page 0. Example: index 14 with a page size of 15 gives ceil(15/15) = 1, and index 15
            // gives ceil(16/15) = 2.
            int Page = 0;
            if (_PageSize > 0)
            {
                double res = System.Math.Ceiling(((double)(ItemIndex + 1)) / (double)_PageSize);
                Page = Convert.ToInt32(res);
            }
            return Page;
        }
        #region <<< indikateory pristupu k prvni polozce na strance a preskakovani pri nastavovani nove vlastnosti >>>>
        /// <summary>
        /// Indikuje, ze poradovy index objektu je stejny jako je na nezavisle strance (t.j. pohled
        /// je na 2 strance pri velikosti stranky 15 a je na ni prvnich 15 objektu a cte se index 16 (n) <br/>)
        /// </summary>
        /// <remarks>
        /// Documentation for this method.
        /// </remarks>
        /// <param name="index">Ordinal number of an object in result data.</param>
        /// <returns>A bool value.</returns>
        public bool IsFirstIndexOnPage(int index)
        {
            int Page = GetPageIndex(index);
            // Example: with a page size of 15, index 15 is on page 2, whose first index is 15, so
            // the result is true.
            if (GetFirstIndexOnPage(Page) == index)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vraci index do kolekce posledni polozky na strance,<br/>
        /// na ktere lezi polozka s danym indexem.
        /// </summary>
        /// <param name="index">pocitano logoicky od 1</param>
        /// <returns>An int number.</returns>
        public int LastIndexOnPage(int index)
        {
            int Page = GetPageIndex(index);
            return GetLastIndexOnPage(Page);
        }

        internal int GetFirstIndexOnPage(int Page)
        {
            // Example: page 2 with a page size of 15 starts at index 15. Page 0, which comes from
            // a page size of zero, gives 0.
            return _PageSize * (Page - 1);
        }

        internal int GetLastIndexOnPage(int Page)
        {
            // The last index is capped at Count - 1 so the final page does not run past the end of
            // the collection. Example: page 2, a page size of 15 and 20 items give 19 rather than
            // 29.
            int rt = _PageSize * Page - 1;

            if (rt > (Count - 1))
                rt = Count - 1;

            return rt;
        }
        #endregion



        /// <summary>
        /// Returns Id array of primary keys for a chousen page.
        /// </summary>
        /// <remarks>
        /// Documentation for this public method.
        /// </remarks>
        /// <returns>An int[] object.</returns>
        public int[] GetPrimaryKeys(int PageIndex)
        {
            // Cache item is cahnged on the current page, so it must be regenerated.
            if (_primaryKeys != null && PageIndex == _primaryKeysForPage)
                return _primaryKeys;

            int[] pk;
            Dictionary<int, bool> ht = new Dictionary<int, bool>();

            if (_PageSize > 0)
            {
                int firstIndex = GetFirstIndexOnPage(PageIndex);

                // length is computed but never used; the array size below repeats the same
                // calculation.
                int length = (GetLastIndexOnPage(PageIndex) - firstIndex) + 1;

                pk = new int[GetLastIndexOnPage(PageIndex) - firstIndex + 1];
                for (int i = 0; i < pk.Length; i++)
                {
                    // Positions past the end of the data list get key 0 and are not loaded.
                    if (_ObjectDataList != null && (firstIndex + i) >= _ObjectDataList.Count)
                    {
                        pk[i] = 0;
                    }
                    else
                    {
                        BaseBusinessObject bo = (BaseBusinessObject)this[firstIndex + i];
                        if (bo != null)
                        {
                            // A key that has already appeared on the page is written as 0, so each
                            // key appears only once and the positions still line up with the item
                            // indexes.
                            if (!ht.ContainsKey(bo.PrimaryKey))
                            {
                                pk[i] = bo.PrimaryKey;
                                ht.Add(bo.PrimaryKey, true);
                            }
                            else
                            {
                                pk[i] = 0;
                            }
                        }
                        else
                            pk[i] = 0;
                    }
                }
            }
            else
            {
                pk = new int[Count];
                int firstIndex = 0;

                // Slots at or before LastReleasedIndex are skipped and keep the value 0.
                if (firstIndex <= LastReleasedIndex) firstIndex = LastReleasedIndex + 1;
                for (int i = firstIndex; i < pk.Length; i++)
                {
                    int ID = ((BaseBusinessObject)this[i]).PrimaryKey;
                    if (!ht.ContainsKey(ID))
                    {
                        pk[i] = ID;
                        ht.Add(ID, true);
                    }
                    else
                        pk[i] = 0;
                }
            }
            _primaryKeys = pk;
            _primaryKeysForPage = PageIndex;
            return pk;
        }

        /// <summary>
        /// Returns Id array of primary keys for a chousen page.
        /// </summary>
        /// <remarks>
        /// Documentation for this public method.
        /// </remarks>
        /// <returns>An int[] object.</returns>
        public int[] GetKeys(int PageIndex, string Prop)
        {
            int[] pk;
            Dictionary<int, bool> ht;

            if (_PageSize > 0)
            {
                int min = GetFirstIndexOnPage(PageIndex);
                // Indexes at or before LastReleasedIndex are skipped. This makes the array
                // shorter, so pk[i] lines up with the item at min + i, not with its offset on the
                // page.
                if (min <= LastReleasedIndex)
                    min = LastReleasedIndex + 1;

                int max = GetLastIndexOnPage(PageIndex);

                ht = new Dictionary<int, bool>(max - min + 1);
                pk = new int[max - min + 1];

                for (int i = 0; i < pk.Length; i++)
                {
                    BaseBusinessObject bo = (BaseBusinessObject)this[min + i];
                    if (bo != null)
                    {
                        // The property value is cast straight to int, so the property must hold an
                        // int. A value of 0 is indistinguishable from the 0 written for a
                        // duplicate or a missing item.
                        int key = ((int)bo.GetValue(Prop));

                        if (!ht.ContainsKey(key))
                        {
                            pk[i] = key;
                            ht.Add(pk[i], true);
                        }

                        else
                            pk[i] = 0;
                    }
                    else
                        pk[i] = 0;
                }
            }
            else
            {
                // vetsinou ale neni podrtzeno protze se pocet nastavi na kolik stranek je ulozen ve filtru                
                pk = new int[Count];
                ht = new Dictionary<int, bool>(Count);

                for (int i = 0; i < pk.Length; i++)
                {
                    int key = (int)((BaseBusinessObject)this[i]).GetValue(Prop);

                    if (!ht.ContainsKey(key))
                    {
                        pk[i] = key;
                        ht.Add(pk[i], true);
                    }
                    else
                        pk[i] = 0;
                }
            }
            return pk;
        }


        /// <summary>
        /// Fetches an array of constraint values from every object contained within page.
        /// Implered constraints of an object are not returned.
        /// </summary>
        /// <remarks>
        /// Documentation for this method.
        /// </remarks>
        /// <returns>An [Object[] object.</returns>
        public object[] GetConstraintValues(int PageIndex, string constraintName)
        {
            object[] rval;

            if (_PageSize > 0)
            {
                rval = new object[GetLastIndexOnPage(PageIndex) - GetFirstIndexOnPage(PageIndex) + 1];
                for (int i = 0; i < rval.Length; i++)
                {
                    // Every item on the page is loaded and cast. Any slot that still resolves to
                    // null throws here.
                    rval[i] = ((BaseBusinessObject)this[GetFirstIndexOnPage(PageIndex) + i]).GetConstraintValue(constraintName);
                }
            }
            else
            {
                // vetsinou ale neni podrtzeno protze se pocet nastavi na kolik stranek je ulozen ve filtru
                rval = new object[Count];
                for (int i = 0; i < rval.Length; i++)
                {
                    rval[i] = ((BaseBusinessObject)this[i]).GetConstraintValue(constraintName);
                }
            }
            return rval;
        }



        #region "<<< udalostni handlery >>>"

        /// <summary>
        /// událost dojde v okamžiku přidání položky do kolekce
        /// OnDemandStorage.ItemAdded
        /// </summary>        
        public event EventHandler<ItemEventArgs> ItemAdded;



        /// <summary>
        /// událost dojde v okamžiku odebrání položky do kolekce
        /// OnDemandStorage.ItemRemoved
        /// </summary>        
        public event EventHandler<ItemEventArgs> ItemRemoved;


        /// <summary>
        /// proslek pred cteni dat a uvolneni objektu pri selektu
        /// </summary>        
        public event ReadCountInit OnReadCountInit;


        /// <summary>
        /// proslek po cteni dat a uvolneni objektu pri selektu 
        /// </summary>
        public event ReadCountFinish OnReadCountFinish;


        /// <summary>
        /// proslek pred cteni dat a uvolenni objektu pri fillCollection
        /// </summary>
        public event ReadItemsInit OnReadItemsInit;


        /// <summary>
        /// proslek pred cteni dat a uvolenni objektu pri fillCollection
        /// </summary>
        public event ReadItemsFinish OnReadItemsFinish;


        /// <summary>
        /// proslek po cteni dat a uvolneni objektu pri fillCollection
        /// </summary>
        public event AssignItems OnAssignItems;

        /// <summary>
        /// uz jsou nactene data je mozne je zpacovat
        /// </summary>
        protected virtual void ProcedureSelecting()
        {
        }


        /// <summary>
        /// uz jsou nactene data je mozne je zpacovat
        /// </summary>
        /// <param name="proc"></param>
        protected virtual void ProcedureSelected(Quaretix.InShop.BusinessLayer.DynSql.SqlProcedure proc)
        {
        }


        /// <summary>
        /// Change filter conditions and release all handled objects
        /// </summary>
        /// <remarks>
        /// This remark explains how this method is supposed to be used.
        /// </remarks>
        /// <param name="args">
        /// The event params for methods which needs to trigger event.
        /// </param>		
        protected void ChangeConditions(EventArgs args)
        {
            // The event arguments are ignored; changing conditions only clears the collection.
            Clear();
        }
        #endregion <<< udalostni handlery >>>

        #region "<<< metody pro udrzeni pohledu v cache >>>"
        /// <summary>
        /// indexed by entityName-entityName[condition...]
        /// </summary>
        /// <remarks>
        /// Documentation for this property.
        /// </remarks>
        protected List<BasicCollection> CacheViewColls
        {
            get
            {
                // The list is created on first access and is never null after that.
                if (_CacheViewColls == null)
                    _CacheViewColls = new List<BasicCollection>();

                return _CacheViewColls;

            }
        }

        /// <summary>
        /// Returns a collection with the same filter as is this collection.
        /// After destruction of the result collection object all handled values by the result collection are released.
        /// </summary>
        /// <remarks>Creates new collection specified by the type of the implementing collection based on the filter of implementing collection.</remarks>
        /// <seealso cref="GetViewForCurrentLangauage"/>
        /// <returns>A BasicCollection object.</returns>
        public BasicCollection GetView()
        {
            BasicCollection coll = null;
            Type T = this.GetType();
            object[] args = new object[] { this };

            try
            {
                // Every concrete collection must have a public constructor that takes a single
                // source collection. If it does not, the failure is logged with the caller's stack
                // and thrown again unchanged.
                coll = (BasicCollection)Activator.CreateInstance(T, args);
            }
            catch (Exception exc)
            {
                string nStack = StaticFunctions.StackSnapshot(2);

                string error = String.Format("Can not create instance for type {0} called by: {1}." + Environment.NewLine + "Stack trace:" + Environment.NewLine + "{2}", T.FullName, nStack, exc.StackTrace);
                _BusinessCore.WriteMessage(error, 3, LogRequestType.Event);

                throw;
            }
            return coll;
        }

        /// <summary>
        /// vrátí pohled na data, se stejným filtrem, jako je aktuální pohled,
        /// ale jen s daty pro aktuální jazyk. Po zrušení objektu coll jsou zrušeny i všechny objekty do této doby načtené
        /// </summary>
        /// <remarks>
        /// Documentation for this method.
        /// </remarks>
        /// <returns>A BasicCollection object.</returns>
        public BasicCollection GetViewForCurrentLangauage()
        {
            // This sets the flag on this collection's own filter before the view is copied, so the
            // flag stays set on this collection afterwards.
            _Filter.ForCurrentLang = true;
            return this.GetView();
        }

        /// <summary>
        /// return collection from cache, or null;
        /// </summary>
        /// <remarks>
        /// Documentation for this private method.
        /// </remarks>
        /// <returns>A BasicCollection object.</returns>
        private BasicCollection GetViewFromCollCache()
        {
            foreach (BasicCollection coll in CacheViewColls)
            {
                // A cached view matches only when the text of the filter, the ordering, the
                // parameter filter and the selected fields all match exactly.
                if (ViewFilter.FilterRoot.ToText().CompareTo(coll.DynamicSql.FilterRoot.ToText()) == 0 &&
                    ViewFilter.Ordering.ToText().CompareTo(coll.DynamicSql.Ordering.ToText()) == 0 &&
                    ViewFilter.ParamFilterRoot.ToText().CompareTo(coll.DynamicSql.ParamsFilterRoot.ToText()) == 0 &&
                    ViewFilter.SelectedFields.ToText().CompareTo(coll.DynamicSql.SelectedFields.ToText()) == 0)
                    return coll;
            }
            return null;
        }
        #endregion "<<<< metody pro udrzeni pohledu v cache >>>"

        /// <summary>
        /// N:M relation
        /// </summary>
        /// <remarks>
        /// Documentation for this property.
        /// </remarks>
        protected List<SubQueryCollection> SubQueries
        {
            get
            {
                if (_SubQueries == null)
                    _SubQueries = new List<SubQueryCollection>();

                return _SubQueries;
            }
        }

        /// <summary>
        /// Add new subquery to collection that defines n:m relation
        /// </summary>
        /// <remarks>
        /// Documentation for this method.
        /// </remarks>
        public void AddNewSubQuery(ConstraintDef Constraint)
        {
            SubQueries.Add(new SubQueryCollection(this, Constraint));
        }


        #region "<<<< ukladdni >>>>>"
        /// <summary>
        /// ulozi kolekci do databaze
        /// </summary>
        public void SaveCollection()
        {
            SaveCollection(false);
        }


        /// <summary>Saves objects contained in the collection.</summary>
        public virtual void SaveCollection(bool CheckVersion)
        {
            try
            {
                // _isSaving is reset in the finally block even if validation or a save throws.
                _isSaving = true;

                // pro ulozeni kolekce se musi nastavit InitFormUpdate = true, pokud se zmenil nejaky item
                if (IsInitializeForUpdate || ManuallyFilled)
                {
                    ICollectionValidator validator = _BusinessCore.GetCollectionValidator(this);
                    if (validator == null)
                    {
                    }
                    else
                    {
                        // The validator runs before any removal or save, so an exception from it
                        // stops the whole save with nothing written.
                        validator.Validate(this);
                    }

                    //<<<<< nejprve promaze vsechny objekty, idealni by bylo to asi v transakci >>>>
                    BaseBusinessObject removedItem = null;
                    if (_RemovedItems != null)
                    {
                        for (int i = 0; i < _RemovedItems.Count; i++)
                        {
                            // Removed items whose PrimaryKey is Int32.MinValue are not saved; all
                            // other removed items are saved, which writes their deletion.
                            if (((BaseBusinessObject)_RemovedItems[i]).PrimaryKey != Int32.MinValue)
                                ((BaseBusinessObject)_RemovedItems[i]).Save();
                        }

                        // The first removed item is kept so its cached collection can be cleared
                        // after the removed list itself has been dropped.
                        if (_RemovedItems.Count > 0)
                            removedItem = (BaseBusinessObject)_RemovedItems[0];

                        // The removed list is cleared even if no item was written, so a second
                        // save does not repeat the deletions.
                        _RemovedItems = null;
                    }

                    SaveCollectionItems(CheckVersion);

                    if (!_removingFromCacheDisabled && _BusinessCore.Cache != null && _BusinessCore.Cache.Enabled)
                    {
                        // When nothing was removed, the first item in the collection stands in for
                        // clearing the cached collection. An empty collection clears nothing.
                        if (removedItem == null && Count > 0)
                            removedItem = (BaseBusinessObject)this[0];

                        if (removedItem != null)
                            removedItem.RemoveCollectionFromCache();
                    }
                }

            }
            finally
            {
                _isSaving = false;
            }

            // This runs only when the save succeeded; after an exception the flag that disables
            // cache removal stays set.
            _removingFromCacheDisabled = false;

        }



        /// <summary>
        /// Saves objects contained in the collection.
        /// </summary>
        /// <param name="CheckVersion">
        /// Cheack ovelapping saves to the same object by mean of comparison of HeaderSaveVersion property.
        /// </param>
        /// <returns>A new System.Threading.Tasks.Task object.</returns>
        public virtual async Task SaveCollectionAsync(bool CheckVersion)
        {
            try
            {
                _isSaving = true;

                // pro ulozeni kolekce se musi nastavit InitFormUpdate = true, pokud se zmenil nejaky item
                if (IsInitializeForUpdate || ManuallyFilled)
                {
                    ICollectionValidator validator = _BusinessCore.GetCollectionValidator(this);
                    validator?.Validate(this);

                    //<<<<< nejprve promaze vsechny objekty, idealni by bylo to asi v transakci >>>>
                    BaseBusinessObject removedItem = null;
                    if (_RemovedItems != null)
                    {
                        for (int i = 0; i < _RemovedItems.Count; i++)
                        {
                            if (((BaseBusinessObject)_RemovedItems[i]).PrimaryKey != Int32.MinValue)
                                await ((BaseBusinessObject)_RemovedItems[i]).SaveAsync();
                        }

                        if (_RemovedItems.Count > 0)
                            removedItem = (BaseBusinessObject)_RemovedItems[0];

                        _RemovedItems = null;
                    }

                    await SaveCollectionItemsAsync(CheckVersion);

                    // Unlike the synchronous version, this does not check whether the cache exists
                    // or is enabled before removing the collection from it.
                    if (!_removingFromCacheDisabled)
                    {
                        if (removedItem == null && Count > 0)
                            removedItem = (BaseBusinessObject)this[0];

                        if (removedItem != null)
                            removedItem.RemoveCollectionFromCache();
                    }
                }

            }
            finally
            {
                _isSaving = false;
            }

            _removingFromCacheDisabled = false;

        }

        /// <summary>
        /// Iterates all objects which are owned by collection and saves them.
        /// </summary>
        protected virtual void SaveCollectionItems(bool CheckVersion)
        {
            for (int i = 0; i < Count; i++)
            {
                // The check on List skips slots that were never loaded, so items that were never
                // read are never loaded just to be saved.
                if (List[i] != null && List[i] is BaseBusinessObject)
                {
                    BaseBusinessObject bo5 = (BaseBusinessObject)this[i];
                    EnumSaveState totSaveState = bo5.GetTotalSaveState();

                    // kvuli optimalizaci, resime jen zmenene polozka uvnitr objektu
                    // pripadne nastavi override metodou totalSaveState
                    if (totSaveState != EnumSaveState.UNCHANGED || bo5.IsSaveUnchagedNeeded())
                        bo5.Save(CheckVersion);
                }
            }
        }

        /// <summary>
        /// Prochazi objekty kolekce a uklada je
        /// </summary>
        /// <returns>A new System.Threading.Tasks.Task object.</returns>
        protected virtual async Task SaveCollectionItemsAsync(bool CheckVersion)
        {
            // The count is read once before the loop, so items added while it runs are not saved.
            int cnt = await GetCountAsync();

            for (int i = 0; i < cnt; i++)
            {
                if (List[i] != null && List[i] is BaseBusinessObject)
                {
                    BaseBusinessObject bo5 = (BaseBusinessObject)this[i];
                    EnumSaveState totSaveState = bo5.GetTotalSaveState();

                    // kvuli optimalizaci, resime jen zmenene polozka uvnitr objektu
                    // pripadne nastavi override metodou totalSaveState
                    if (totSaveState != EnumSaveState.UNCHANGED || bo5.IsSaveUnchagedNeeded())
                        await bo5.SaveAsync(CheckVersion);
                }
            }
        }





        #endregion <<<< ukladani >>>>>

        #region <<<<< metody pro porovnani a kopirovani kolekci >>>>>

        /// <summary>
        /// Returns a text containing text of filters for the current view.
        /// </summary>
        /// <remarks>
        /// Documentation for this internal method.
        /// </remarks>
        /// <returns>A string object.</returns>
        internal string ToText()
        {
            StringBuilder sb = new StringBuilder();
            // The levels count is appended twice. This key and ToHash differ, since ToHash leaves
            // the levels count out.
            sb.Append(_BusinessCore.UserSession.IDAccount.ToString());
            sb.Append(";");
            sb.Append(DynamicSql.LevelsCount);
            sb.Append(";");
            if (ParentObject != null)
                sb.Append(ParentObject.PrimaryKey.ToString());
            sb.Append(";");
            sb.Append(DynamicSql.LevelsCount);
            sb.Append(";");
            sb.Append(DynamicSql.FilterRoot.ToText());
            sb.Append(";");
            if (DynamicSql.Ordering != null)
                sb.Append(DynamicSql.Ordering.ToText());
            sb.Append(";");
            if (DynamicSql.SelectedFields != null)
                sb.Append(DynamicSql.SelectedFields.ToText());

            return sb.ToString();
        }
        /// <summary>
        /// vraz hash kolekce
        /// </summary>
        /// <returns></returns>
        internal string ToHash()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_BusinessCore.UserSession.IDAccount.ToString());
            sb.Append(";");
            if (ParentObject != null)
                sb.Append(ParentObject.PrimaryKey.ToString());
            sb.Append(";");
            sb.Append(DynamicSql.FilterRoot.ToText());
            sb.Append(";");
            if (DynamicSql.Ordering != null)
                sb.Append(DynamicSql.Ordering.ToText());
            sb.Append(";");
            if (DynamicSql.SelectedFields != null)
                sb.Append(DynamicSql.SelectedFields.ToText());

            // The text is encoded as UTF-16 (UnicodeEncoding) and hashed with MD5, which gives a
            // 24-character Base64 string. Equal filters, parent and account always give the same
            // string.
            var coder = new UnicodeEncoding();
            var hashAlgorithm = new MD5CryptoServiceProvider();
            byte[] data = coder.GetBytes(sb.ToString());
            byte[] hash = hashAlgorithm.ComputeHash(data);
            return Convert.ToBase64String(hash);
        }


        /// <summary>
        /// porovna zda je kstring revize instance kolekce shodny, je-li pouzito CopyTo
        /// </summary>
        /// <param name="Coll">porovnavana kolekce</param>
        /// <returns></returns>
        public bool CompareTo(BasicCollection Coll)
        {
            // Two collections compare as equal when they have the same account, parent key,
            // filter, ordering and selected fields, even if their items differ.
            if (Coll == this)
                return true;
            else
                return ToHash() == Coll.ToHash();
        }


        #endregion "<<<<< kopirovani kolekci >>>>>"

        #region "<<<< metody pro ziskani dat i ve tvaru stromu >>>>>><<<<<<<<<"
        /// <summary>
        /// nacte data i jako strom polozek
        /// </summary>
        /// <param name="TreeLevelsCount"></param>
        /// <returns></returns>
        public Tree GetTree(int TreeLevelsCount)
        {
            return GetTree(TreeLevelsCount, 0);
        }

        /// <summary>
        /// nacte data i jako strom polozek
        /// </summary>
        /// <param name="TreeLevelsCount"></param>
        /// <param name="MaxCount"></param>
        /// <returns></returns>
        public Tree GetTree(int TreeLevelsCount, int MaxCount)
        {

            BasicCollection coll = GetView();
            // The level depth and the limit are set on the copied view. Clear then empties this
            // collection, while the copy is sized to its own count.
            coll.DynamicSql.LevelsCount = TreeLevelsCount;
            if (MaxCount > 0)
                coll.MaxCount = MaxCount;
            Clear();
            int c = coll.ReadCountItems();
            coll.ReDimCollection(c);
            return new Tree(coll);
        }
        #endregion "<<<< metody pro ziskani dat i ve tvaru stromu >>>>"

        #region "<<<<< overridec metody kolekce >>>>>"

        /// <summary>
        /// presune polozku na danem indexu do pole smazanych polozek pro nasledne ulozeni
        /// </summary>
        /// <param name="index">index polozky</param>
        public virtual void RemoveAt(int index)
        {
            Remove(index);
        }

        public virtual void Remove(BaseBusinessObject item)
        {
            int index = IndexOf(item);

            if (index != -1)
                Remove(index);
        }

        /// <summary>
        /// presune polozku na danem indexu do pole smazanych polozek pro nasledne ulozeni
        /// </summary>
        /// <param name="index">index polozky</param>
        public virtual void Remove(int index)
        {
            BaseBusinessObject item = (BaseBusinessObject)this[index];
            // Items that already exist are marked as deleted and kept in the removed list so the
            // delete is written on save. A new, unsaved item is just dropped and is never written.
            if (item.SaveState != EnumSaveState.INSERTED)
            {
                item.SignedAsDeleted(false);
                if (_RemovedItems == null)
                    _RemovedItems = new ArrayList();

                _RemovedItems.Add(item);
            }
            else
            {
                item.IsDeleted = true; // pokud je objekt ulozen jako novy nema se uz ukladat.
            }

            // The matching data entry is removed too, so the data list stays lined up with the
            // items.
            List.RemoveAt(index);
            if (_ObjectDataList != null)
                if (_ObjectDataList.Count > index)
                    _ObjectDataList.RemoveAt(index);

            // The item is also removed from the source collection, which records it there as
            // removed as well.
            if (_selectedFromColl != null)
                _selectedFromColl.Remove(item);

            if (_subSelections != null)
            {
                foreach (BasicCollection coll in _subSelections)
                {
                    int ii = coll.IndexOf(item);
                    if (ii != -1)
                        coll.RemoveItem(ii);
                }
            }

            ItemRemoved?.Invoke(this, new ItemEventArgs { Item = item });
            return;
        }

        /// <summary>
        /// odebere polozku na danem indexu z kolekce
        /// </summary>
        /// <param name="index">index polozky</param>
        public virtual void RemoveItem(int index)
        {
            // Unlike Remove, this does not record the item for deletion or raise ItemRemoved.
            List.RemoveAt(index);
            if (_ObjectDataList != null)
                if (_ObjectDataList.Count > index)
                    _ObjectDataList.RemoveAt(index);
        }
        #endregion "<<<<< overridec metody kolekce >>>>>"

        #region "<<<<< operace nad polozkami kolekce >>>>>"
        /// <summary>
        /// doplni objekt v kolekci daty z databaze na indexu "index"
        /// </summary>
        /// <param name="index">index do kolekce</param>
        public void RefreshCollectionItem(int index)
        {
            // Slots that are out of range or not yet loaded are skipped.
            if (this.List != null && index < this.List.Count && index >= 0 && List[index] != null)
            {
                Type t = List[index].GetType();
                // The item type must have a constructor that takes the core and a primary key.
                object[] args = new object[] { _BusinessCore, ((BaseBusinessObject)List[index]).PrimaryKey };
                BaseBusinessObject bo = (BaseBusinessObject)Activator.CreateInstance(t, args);
                List[index] = bo;
                bo.Refresh();
                bo.ParentCollection = this;
                // The link to the collection is set after Refresh, so Refresh runs while the new
                // object is not yet attached to this collection.
                bo.CollectionIndex = index;
            }
        }
        #endregion "<<<<< operace nad polozkami kolekce >>>>>"

        /// <summary>
        /// Returns business object of the collection.
        /// </summary>
        /// <remarks>
        /// This remark explains how this method is supposed to be used.
        /// </remarks>
        /// <param name="PrimaryKey">
        /// The primary key identifies object within all objects of this type.
        /// </param>
        /// <returns>A BaseBusinessObject object or null.</returns>
        public BaseBusinessObject GetObjectByID(int PrimaryKey)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Every item is loaded in turn, so a search over a large collection loads every
                // page until a match is found.
                if (((BaseBusinessObject)this[i]).PrimaryKey == PrimaryKey)
                    return (BaseBusinessObject)this[i];
            }
            return null;
        }

        /// <summary>
        /// Returns an item from collection based on unique index.
        /// </summary>
        public override object this[int index]
        {
            get
            {
                // Reading by index goes through GetObject, which loads the item for a null slot.
                return GetObject(index);
            }
        }


        protected bool ReadAll
        {
            get
            {
                // _ObjectDataList must not be null here; this property does not check it.
                return _ObjectDataList.ReadAll;
            }
            set
            {
                _ObjectDataList.ReadAll = value;
            }
        }
    }
}
