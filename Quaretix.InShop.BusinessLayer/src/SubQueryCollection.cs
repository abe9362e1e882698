using System;
using System.Collections;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;

using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;

using System.Threading.Tasks;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Zapouzdruje tridu DataList tak, aby zpristupnila dva dalsi seznamy:
    ///  - seznam spojeni jak je definovano v props4objs.xml
    ///  - DynSql definici pro dany objekt
    /// 
    ///  Vseobecna metoda pracujici s db a DynSql definici (pokud je dostupna)
    /// 
    ///  Trida vyuziva trid BusinessCore (umoznujici pracovat s db) a DynSql (umoznujici vytvoreni sql vyrazu)
    /// </summary>
    ////
    ////	Vysvetleni:
    ////	- v samotne tride jsou tri dulezite objekty:
    ////		- _ObjectDataList:			v DataList je ulozen seznam polozek z DB, navic je v nem
    ////										jeste zaznamenano jake sloupce byly nacteny. Tim je umozneno se v seznamu
    ////										pohybovat bez toho aniz se musi znova pristupovat k DB.
    ////		- _BusinessCore:			zde je referencovana programova trida vyssi urovne pro dany objekt, tato instance
    ////										umoznuje mit jednotnou funkci pro dany objekt
    ////		- DynamicSql:				toto je instance tridy DynSql, ktera (je-li dostupna) predstavuje obdobu funkce selectu
    /// 
    /// <remarks>
    /// Je nutne si dat pozor na pouziti ParentCollection, to je odkaz na objekt ktery v sobe definuje dany objekt jako subQueryProperties, tak jak je definovano v propertices*.xml
    /// </remarks>
    ///  
    public class SubQueryCollection
    {
        /// <summary>
        /// Priznak, zda byla kolekce jiz nactena
        /// </summary>
        protected bool _IsRead = false;
        /// <summary>
        /// Referencovany objekty ke kterym je vztazena dana subQuery property jako rodic
        /// </summary>
        protected BasicCollection _ParentCollection;
        /// <summary>
        /// Protoze se da predpokadat ze pro danou instanci je pouzita trida na nejvyssi urovni pouzita jedina, ziskava se BusinessCore
        /// automaticky z tridy BasicCollectionu, a predava jako uproenym objektum
        /// </summary>
        protected BusinessCore _BusinessCore;
        /// <summary>
        /// Nazev prvku celleku, takovy pod kterym se bude na tento zaznamp odvolavat objekt cele definice
        /// </summary>
        /// 
        protected string _Name;
        /// <summary>
        /// Nazev prvku celleku, takovy pod kterym se bude na tento zaznamp odvolavat objekt cele definice
        /// </summary>
        /// <value>string nazev prvku celleku</value>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Trida predstavujici dynamickou definici dotazu
        /// </summary>
        /// <value>Trida predstavujici dynamickou definice SQL dotazu</value>
        public DynSql.DynSql DynamicSql
        {
            get
            {
                return _DynamicSql;
            }
        }
        /// <summary>
        /// Objekt/Kolekce vyjadrujici vlastnika subQuery property
        /// </summary>
        /// <value>Objekt vyjadrujici vlastnika subquery property</value>
        public BasicCollection ParentCollection
        {
            get { return _ParentCollection; }
        }
        /// <summary>
        /// Property vracejici objekt BusinessCore pro danou instanci
        /// </summary>
        /// <value>Objekt BusinessCore, ze ktereho ma byt pouzivano komunikace s DB</value>
        public BusinessCore BusinessCore
        {
            get { return _BusinessCore; }
        }
        /// <summary>
        /// Indexer umoznujici primo pristup na prvek baseData na danem indexu, pokud neni kolekce nactena, automaticky se nacita
        /// </summary>
        /// <param name="index">Index odkazujici na prvek, ptocoze jak je definovano v dokumentaci k DataList, ktera
        ///  je zde zapouzdrena jedna se o pole baseDat.</param>
        /// <value>
        /// Prvek BaseData, na danem indexu v ramci kolekce
        /// </value>
        /// <returns>Objekt BaseData odpovidajici zadamu indexu</returns>
        public BaseData this[int index]
        {
            get
            {
                // Reads on first access, and index range is checked by DataList.
                if( _IsRead == false ) ReadItems();
                return _ObjectDataList[index];
            }
        }
        /// <summary>
        /// Uvadi, zda byla kolekce nactena
        /// </summary>
        public bool IsRead
        {
            get { return _IsRead; }
        }
        /// <summary>
        /// Rozhrani umoznujici zjistit pocet prvku podrizene kolekce, 
        /// optimalizovane navic tak, ze v pripade ze kolekce predtim jeste nebyla nactena ze zdroje dat, automaticky ji nacte
        /// </summary>
        /// <value>int pocet prvku (int v .NET to je Integer ve VB)</value>
        public int Count
        {
            get
            {
                if ( _IsRead == false ) ReadItems();
                return _ObjectDataList.Count;
            }
        }
        /// <summary>
        /// Rozhrani umoznujici zjistit pocet prvku podrizene kolekce, 
        /// optimalizovane navic tak, ze v pripade ze kolekce predtim jeste nebyla nactena ze zdroje dat, automaticky ji nacte
        /// </summary>
        /// <value>int pocet prvku (int v .NET to je Integer ve VB)</value>
        public async Task<int> GetCountAsync()
        {
            // Awaits the load instead of blocking, then counts the same list as Count.
            if (_IsRead == false)
                await ReadItemsAsync();
            return _ObjectDataList.Count;
        }
        /// <summary>
        /// Cas expirace pro cache. Pokud byla data v cache nactena z DB pred timto okamzikem
        /// a jsou v cache dele nez MinCacheLifeTime, nactou se znovu z DB
        /// </summary>
        /// <value>Expirace objektu v cache</value>
        public DateTime CacheExpirationTime
        {
            set { _cacheExpirationTime = value; }
            get { return _cacheExpirationTime; }
        }

        ///<summary>
        /// Minimalni dovoleny cas, po ktery zustava objekt v cache, pokud je v tomto okamziku ziskavan, nene se -
        /// pouzivat se data znova z cache, ale znopvu se nactou z Db. Pouziti je na miste, pokud se dany objekt meni 
        /// ve vrstvach pod aplikaci, a je nutne data vzdy automaticky znovu nacitat, ackoli se vyladuji z cache 
        /// automaticky
        ///</summary>
        ///<value>cas, na ktery zustane objekt v cache</value>
        public TimeSpan MinCacheLifeTime
        {
            set { _minCacheLifeTime = value; }
            get { return _minCacheLifeTime; }
        }

        ///<summary>
        /// Vraci, jak dlouho trvalo nacteni objektu, pokud data nactena nebyla, je to nulovy cas.
        ///</summary>
        ///<value>
        ///Naposledy zmereny cas, jak dlouho trvalo nacteni dat nebo nulovy cas, pokud nebyla data nacitana.
        ///</value>
        public TimeSpan OpeningTime
        {
            get { return _OpeningTime; }
        }
        /// <summary>
        /// Umoznuje sdeleni v ramci cacheovani, ze si objekt neprejete cacheovat. Pokud je false-nepouzije
        /// se nikdy cache, u true je pouzivana dle prednastaveni v cache manageru.
        /// Z pohledu SubQuery properties (nebo node v XML pojmenovani) je cache povolena. 
        /// </summary>
        /// <value>Bool pouziti cache, true pokud ma objekt byt pouzivan true false v opacnem  pripade</value>
        public bool CacheEnabled
        {
            get { return _cacheEnabled; }
            set { _cacheEnabled = value; }
        }
        /// <summary> 
        /// Metoda je volana pri potrebe nacteni polozek kolekce ze zdroje dat (db, cache)
        /// </summary>
        protected virtual void ReadItems()
        {
            Guid mGuid, maGuid;
            BaseModule module;
            if (DynamicSql.SqlProcedure != null)
            {
                // Copied on every read, so the current preview mode of BusinessCore applies to
                // each load.
                DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
                // mGuid times the whole read including the cache check. maGuid times only the DB
                // part. Each is passed by ref when the measurement starts and passed again to end
                // it.
                mGuid = Guid.NewGuid();
                if (_BusinessCore.LogDurationEnabled())
                {
                    if (_ParentCollection.ParentObject == null)
                        _BusinessCore.LogFunctionDuration("ReadItems_SubQueryColl", "Type: " + DynamicSql.CollConfig.Name, ref mGuid);
                    else
                        _BusinessCore.LogFunctionDuration("ReadItems_SubQueryColl", "Type: " + DynamicSql.CollConfig.Name + " for parenta " + _ParentCollection.ParentObject.PrimaryKey.ToString(), ref mGuid);
                }
                string query = null;

                // vyhledavani v cache
                if (CacheEnabled == false || ReadItemsFromCache() == false)
                {
                    // pokud jsem jej nenasel, nactu data z DB
                    maGuid = Guid.NewGuid();
                    if (_BusinessCore.LogDurationEnabled())
                    {
                        if (_ParentCollection.ParentObject == null)
                            _BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + _ParentCollection.GetType().ToString(), ref maGuid);
                        else
                            _BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + _ParentCollection.GetType().ToString() + " for parenta " + _ParentCollection.ParentObject.PrimaryKey.ToString(), ref maGuid);
                    }
                    // zacatek otevirani
                    module = ParentCollection.Get_Module();

                    // start is taken before the key is opened, so OpeningTime includes opening the
                    // key and the read, but not the cache lookup or constraint mapping.
                    // DataLoadedFromDBTime gets this moment before the query, and the cache expiry
                    // checks compare against it.
                    DateTime start = DateTime.Now;

                    String keyName = "PersonalDataKey";
                    String certName = "PersonalDataCert";
                    bool keyOpened = false;

                    if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption)
                    {
                        _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }
                    RESULT_STATE result;
                    try
                    {
                        // The key was opened before the try, so if OpenKey throws, keyOpened stays
                        // false and no CloseKey is attempted. Once it is open, the finally closes
                        // it on success and on the thrown result error.
                        result = module.ReadCollectionDataRequest(DynamicSql.SqlProcedure, _ObjectDataList, 0, 0, 0, ref query);
                        _ObjectDataList.UsedQuery = query;
                        UsedQuery = query;
                        // na zaver nastaveni flagu, od ted jsme jiz nacetli
                        _IsRead = result == RESULT_STATE.ALL_OK;
                        // zkontroluji vysledek, pokud doslo k chybe, je vytvorena a promitnuta chyba do aplikace
                        if (result != RESULT_STATE.ALL_OK)
                        {
                            // The query text is attached to the exception and stored as the last
                            // error before it is thrown.
                            Exception ex = _BusinessCore.GetExceptionByResult(result);
                            ex.Data.Add("UsedQuery", UsedQuery);
                            _BusinessCore.SetLastError(ex);
                            throw ex;
                        }

                    }
                    finally
                    {
                        if (keyOpened)
                            _BusinessCore.CloseKey(keyName);
                    }

                    // Set only after a successful read, because an error result throws before this
                    // point.
                    _ObjectDataList.DataLoadedFromDBTime = start;
                    _OpeningTime = DateTime.Now - start;
                    // konec otevirani

                    int cachePriority;
                    // je-li objekt nacian dynamickym poctem znacene indexy
                    cachePriority = 3;
                    // The default priority is 3. Rows loaded with RndIndexs on this query or on
                    // the parent's get 4, which the SaveCollectionToCache scale treats as the
                    // first to be dropped.
                    if (_DynamicSql.RndIndexs != null || (ParentCollection != null && ParentCollection.DynamicSql.RndIndexs != null))
                        cachePriority = 4;
                    FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    // Rows read in EditingMode are never stored, so edits do not get into the
                    // shared cache.
                    if (CacheEnabled == true && !_BusinessCore.EditingMode)
                        SaveCollectionToCache(cachePriority);
                    _BusinessCore.LogFunctionDuration(maGuid); // konec mereni cteni z databaze
                    _BusinessCore.LogFunctionDuration(mGuid); // konec mereni vcetne overeni zda byl nacten z cache
                }
                else
                {
                    FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    _IsRead = true;

                }
            }
            else
                throw new EProcedureNotSelected(String.Format("Procedure for collection {0} not found for conditions: {1}", this.ToString(), this.ToText()));
        }

        protected virtual async Task ReadItemsAsync()
        {
            if (DynamicSql.SqlProcedure != null)
            {
                DynamicSql.SqlProcedure.IsPreviewMode = _BusinessCore.PreviewMode;
                Guid mGuid = Guid.NewGuid();
                if (_BusinessCore.LogDurationEnabled())
                {
                    if (_ParentCollection.ParentObject == null)
                        _BusinessCore.LogFunctionDuration("ReadItems_SubQueryColl", "Type: " + DynamicSql.CollConfig.Name, ref mGuid);
                    else
                        _BusinessCore.LogFunctionDuration("ReadItems_SubQueryColl", "Type: " + DynamicSql.CollConfig.Name + " for parenta " + _ParentCollection.ParentObject.PrimaryKey.ToString(), ref mGuid);
                }

                // vyhledavani v cache
                if (CacheEnabled == false || ReadItemsFromCache() == false)
                {
                    // pokud jsem jej nenasel, nactu data z DB
                    Guid maGuid = Guid.NewGuid();
                    if (_BusinessCore.LogDurationEnabled())
                    {
                        if (_ParentCollection.ParentObject == null)
                            _BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + _ParentCollection.GetType().ToString(), ref maGuid);
                        else
                            _BusinessCore.LogFunctionDuration("ReadItems_FromDB", "Type: " + _ParentCollection.GetType().ToString() + " for parenta " + _ParentCollection.ParentObject.PrimaryKey.ToString(), ref maGuid);
                    }
                    // zacatek otevirani
                    BaseModule module = ParentCollection.Get_Module();

                    DateTime start = DateTime.Now;

                    String keyName = "PersonalDataKey";
                    String certName = "PersonalDataCert";
                    bool keyOpened = false;

                    if (_BusinessCore.IsDataEncrypted && DynamicSql.SqlProcedure.UsesDataEncryption)
                    {
                        _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }
                    RESULT_STATE result;
                    try
                    {
                        // Same steps as ReadItems, but the query text comes back in the result
                        // object instead of through a ref parameter.
                        BaseModule.ResultStateQuery res = await module.ReadCollectionDataRequestAsync(DynamicSql.SqlProcedure, _ObjectDataList, 0, 0, 0);
                        result = res.State;
                        _ObjectDataList.UsedQuery = res.Query;
                        UsedQuery = res.Query;
                        // na zaver nastaveni flagu, od ted jsme jiz nacetli
                        _IsRead = result == RESULT_STATE.ALL_OK;
                        // zkontroluji vysledek, pokud doslo k chybe, je vytvorena a promitnuta chyba do aplikace
                        if (result != RESULT_STATE.ALL_OK)
                        {
                            Exception ex = _BusinessCore.GetExceptionByResult(result);
                            ex.Data.Add("UsedQuery", UsedQuery);
                            _BusinessCore.SetLastError(ex);
                            throw ex;
                        }

                    }
                    finally
                    {
                        if (keyOpened)
                            _BusinessCore.CloseKey(keyName);
                    }

                    _ObjectDataList.DataLoadedFromDBTime = start;
                    _OpeningTime = DateTime.Now - start;
                    // konec otevirani

                    int cachePriority;
                    // je-li objekt nacian dynamickym poctem znacene indexy
                    cachePriority = 3;
                    if (_DynamicSql.RndIndexs != null || (ParentCollection != null && ParentCollection.DynamicSql.RndIndexs != null))
                        cachePriority = 4;
                    FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    if (CacheEnabled == true && !_BusinessCore.EditingMode)
                        SaveCollectionToCache(cachePriority);
                    _BusinessCore.LogFunctionDuration(maGuid); // konec mereni cteni z databaze
                    _BusinessCore.LogFunctionDuration(mGuid); // konec mereni vcetne overeni zda byl nacten z cache
                }
                else
                {
                    // A cache hit still needs the constraint columns mapped, because the cached
                    // list's mapping may not contain them.
                    FillConstraintToMappedColumns(DynamicSql.SqlProcedure.SelectedFields, _ObjectDataList.ColumnMapping);
                    _IsRead = true;

                }
            }
            else
                throw new EProcedureNotSelected(String.Format("Procedure for collection {0} not found for conditions: {1}", this.ToString(), this.ToText()));
        }
        /// <summary>
        /// Vrací informaci v textu o kolekci, která sjednocuje 
        /// všechny filtry a nastavení
        /// </summary>
        /// <returns>
        /// string obsahující informaci o daném objektu.
        /// </returns>
        internal string ToText()
        {
            // The format is "account;filters;ordering;fields", with an empty segment where
            // ordering or fields are null. It is used in the message when no procedure is found.
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            ret.Append(_BusinessCore.UserSession.IDAccount.ToString());
            ret.Append(";");
            ret.Append(DynamicSql.FilterRoot.ToText());
            ret.Append(";");
            if (DynamicSql.Ordering != null)
                ret.Append(DynamicSql.Ordering.ToText());
            ret.Append(";");
            if (DynamicSql.SelectedFields != null)
                ret.Append(DynamicSql.SelectedFields.ToText());
            return ret.ToString();
        }
        /// <summary>
        /// Najde, vrati hodnotu pro dany index/identitu primo z nactenych zaznamu, tato funkce je jinou variantou sice pomalejci
        /// ale pohodolnejsi. To jest ze se neresi primo indexy dat, pokud dany objekt nebyl nacten
        /// je nacten.
        /// </summary>
        ///<param name="Identity">Hodnota Identity, podle ktere se ma hledat prislusny objekt</param>
        ///<returns>Obsah bunky, tedy Object(ktery lze primo typecastnout na dany predpoklad-hodnotu) pokud objekt nebyl nalezen vraci null</returns> 
        public Object FindValueByID(int Identity)
        {
            if (_IsRead == false)
                ReadItems();
            // zajistime sestaveni indexu
            if (_Indexes == null)
            {
                // indexes are not built yet
                MappedColumn identityColumn = ParentCollection.GetSubItemConfig().GetIdentity();

                _Indexes = new System.Collections.Hashtable();
                BaseData bd;
                int Id;
                for (int i = 0; i < Count; i++)
                {
                    bd = this._ObjectDataList[i];
                    Id = System.Convert.ToInt32(((ArrayList)bd.Data)[this._ObjectDataList.ColumnMapping[identityColumn.LName]]);
                    _Indexes.Add(Id, bd);
                }
            }
            // index built
            // now the access part
            if (_ObjectDataList.ColumnMapping.ContainsKey(this.Name.ToUpper()))
            {
                // The lookup key is Name in upper case. The constraint constructor sets Name to
                // "CONSTRAINT_" plus the upper-cased constraint name, which is the same key
                // FillConstraintToMappedColumns adds.
                int Column = _ObjectDataList.ColumnMapping[this.Name.ToUpper()];
                // in the case of the subquery there should be the identity HERE
                if (_Indexes.ContainsKey(Identity))
                    return ((ArrayList)((BaseData)_Indexes[Identity]).Data)[Column];
                return null;
            }
            else
                throw new EConstraintMissing("CONSTRAINT_" + this.Name.ToUpper());
        }
        /// <summary>
        /// Najde hodnoty pro danou identitu primo z nactenych zaznamu a vlozi vsechny nalezene
        /// zaznamy do predaneho datalistu
        /// </summary>
        ///<param name="Identity">Hodnota Identity, podle ktere se ma hledat prislusny objekt</param>
        ///<param name="inDataList">Odkaz na datalist, ktery ma byt naplnen nalezenymi polozkami, pokud nebylo nic
        /// nalezeno, zustane bez polozek</param>
        public virtual void FindValuesByID(int Identity, DataList inDataList)
        {
            if (_IsRead == false)
                ReadItems();
            findValues(Identity, inDataList);
        }

        public virtual async Task FindValuesByIDAsync(int Identity, DataList inDataList)
        {
            if (_IsRead == false)
                await ReadItemsAsync();
            findValues(Identity, inDataList);
        }

        private void findValues(int Identity, DataList inDataList)
        {
            //assing column mapping,
            inDataList.ColumnMapping = _ObjectDataList.ColumnMapping;
            inDataList.ReadAll = true;

            MappedColumn Identity1 = ParentCollection.GetSubItemConfig().GetIdentity();


            BaseData bd;
            int Id;
            // A linear scan with no index. Every row whose id equals Identity is appended, so
            // inDataList can get several rows or none. Count does not reread here, because the
            // callers have already loaded the items.
            for (int i = 0; i < Count; i++)
            {
                bd = this._ObjectDataList[i];
                Id = System.Convert.ToInt32(((ArrayList)bd.Data)[this._ObjectDataList.ColumnMapping[Identity1.Name.ToLower()]]);
                if (Identity.CompareTo(Id) == 0)
                {
                    inDataList.Add(bd);
                }
            }
        }

        /// <summary>
        /// Zajisti nutne prirazeni mezi nactenym constraintem a sloupcem v mapovani, aby byl constraint prehledne dostupny v kontejneru
        /// </summary>
        /// <param name="Fields">SelectedFields, which must have its SqlFieldName (alokated in SqlProcedure)</param>
        /// <param name="columnMapping">Mapovani sloupcu</param>
        private void FillConstraintToMappedColumns(SelectedFields Fields, Dictionary<string, int> columnMapping)
        {
            for (int i = 0; i < Fields.Count; i++)
            {
                foreach (string field in columnMapping.Keys)
                {
                    // SQL names are assigned lazily, only when a field lacks one. This happens
                    // inside the inner loop, so with an empty mapping it is never triggered.
                    if (Fields[i].SqlFieldName == null)
                        _DynamicSql.SqlProcedure.AssignSqlDefinitionsToSelectedFields();

                    // The match is case-insensitive and the first match wins. For example, a
                    // selected field with SqlFieldName "f_total" and constraint "Total", against
                    // mapping key "F_TOTAL" at index 3, adds "CONSTRAINT_TOTAL" = 3. An existing
                    // entry is overwritten, so calling this again after a cache hit is harmless.
                    if (Fields[i].SqlFieldName.ToLower().CompareTo(field.ToString().ToLower()) == 0)
                    {
                        string constraintName = "CONSTRAINT_" + Fields[i].ConstraintDef.Name.ToUpper();
                        if (!columnMapping.ContainsKey(constraintName))
                            columnMapping.Add(constraintName, columnMapping[field]);
                        else
                            columnMapping[constraintName] = columnMapping[field];
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Metoda zjisti od BusinessCore jestli stav aplikace umoznuje uklada data v cache - pokud ano vraci true. 
        /// Druhym flagem je predani objektu hostitele, pokud objekt neznaci ze pouziva cache, nepouziv ani host. - v takovem pripadu je pruchod desitkami
        /// funkci setren.
        /// </summary>
        private bool CanBeCached()
        {
            // An XML feed outside editing mode is never cached. Without a parent, caching is
            // allowed. Otherwise the parent decides.
            if (_BusinessCore.XmlFeedMode && _BusinessCore.EditingMode == false)
                return false;
            if (ParentCollection == null)
                return true;
            else
                return ParentCollection.CanBeCached(false);
        }
        /// <summary>
        /// Ulozi instanci objektu do cache tak, jak je predepsano v configuraci, predpokladem je ze cache pouziva
        /// a ze se zmeny objektu ukladaji pres cache managementi a managementi eventu
        /// </summary>
        /// <param name="Priority">Cislo priority ulozeni pro tento objekt (0-dulezite - 4-zahozovat hned)</param>
        public void SaveCollectionToCache(int Priority)
        {
            if (DynamicSql.SqlProcedure != null)
            {
                if (CanBeCached())
                {
                    // The key parts must match those built in ReadItemsFromCache, or a stored list
                    // is never found again.
                    string primaryKey = _DynamicSql.SqlProcedure.ToHash();
                    string objectType = GetCacheObjectType();
                    // pokud je potreba specifikovat vlastnika zaznamu, je specifikovan
                    string ownerID = GetOwnerIDForCache();
                    // Language 0 means a language-independent entry, matching the lookup in
                    // ReadItemsFromCache.
                    int langID = 0;
                    if (DynamicSql.ForCurrentLang)
                        langID = _BusinessCore.ActiveLanguage.IDLanguage;
                    List<CacheSubset> subsetsForObject = GetCacheSubsets();
                    _BusinessCore.Cache.Add(objectType, primaryKey, ownerID, _ObjectDataList, _BusinessCore.UserSession.IDAccount,
                                        langID, 0, 0, 0, Priority, 24, CacheType.CACHE_TYPE_OBJECT, subsetsForObject );
                }
            }
        }
        internal virtual List<CacheSubset> GetCacheSubsets()
        {
            // Without a parent, no subsets are passed to the cache.
            if ( this.ParentCollection != null )
            {
                return this.ParentCollection.GetCacheSubsets( );
            }
            return null;
        }
        /// <summary>
        /// Vraci identifikaci vlastnika pro ulozeni do cache, prebira ji z nadrazene kolekce, pokud existuje
        /// </summary>
        protected virtual string GetOwnerIDForCache()
        {
            // Without a parent, the owner part of the cache key is the empty string.
            if (ParentCollection != null)
                return ParentCollection.GetOwnerIDForCache();
            return string.Empty;
        }
        /// <summary>
        /// Metoda prepsana v pripade zdedenych objektu, vraci typ objektu z tridy, pokud jej doda. Implicitni
        /// je $$__"jmeno tridy"__ - je pouzivano pres cache managera pro identifikaci objektu
        /// </summary>
        protected virtual string GetCacheObjectType()
        {
            // The full type name is lowercased. For example, this class gives
            // "$$__quaretix.inshop.businesslayer.subquerycollection__", so each derived class gets
            // its own cache type unless it overrides this.
            return string.Format("$$__{0}__", GetType().ToString().ToLower());
        }
        /// <summary>
        /// Metoda slouzi pro nacteni DataListu s objektama ze systemoveho cache (podrizene kolekce)
        /// v pripade selhani vraci false - je slouzi k rozhodnuti zda se budou hledat z DB Objekty
        /// </summary>
        protected bool ReadItemsFromCache()
        {
            bool load = false;
            if (CanBeCached())
            {
                if (DynamicSql.SqlProcedure != null)
                {
                    string key = _DynamicSql.SqlProcedure.ToHash();
                    string type = GetCacheObjectType();
                    string OwnerID = GetOwnerIDForCache();
                    int LangID = 0;
                    if (DynamicSql.ForCurrentLang)
                    {
                        LangID = DynamicSql.CurrentLangID;
                    }
                    // The cache entry is keyed by object type, procedure hash, owner, user account
                    // and language. Language is 0 unless the query is for the current language, so
                    // the same query in different languages gets separate entries.
                    object found = _BusinessCore.Cache.Get(type, key, OwnerID, _BusinessCore.UserSession.IDAccount, LangID, 0, 0, 0, typeof(DataList));
                    if (found != null && found is DataList)
                    {
                        // _ObjectDataList is replaced by the cached list before the expiry checks
                        // run, so it still holds the cached rows when load turns false and
                        // ReadItems goes on to the DB read.
                        _ObjectDataList = (DataList)found;
                        load = true;
                        if (load)
                        {
                            if (CacheExpirationTime > DateTime.MinValue)
                            {
                                // Data is reloaded only when both limits are passed:
                                // CacheExpirationTime is later than the moment the cached rows
                                // were read from the DB, and they have been held longer than
                                // MinCacheLifeTime. For example, with expiration 10:00, rows read
                                // at 9:50, MinCacheLifeTime 5 minutes and now 10:02, they have
                                // been held 12 minutes, so load becomes false and the DB is read.
                                // Rows read at 10:01 are kept whatever their age.
                                if (CacheExpirationTime > _ObjectDataList.DataLoadedFromDBTime)
                                {
                                    TimeSpan inCacheTime = DateTime.Now - _ObjectDataList.DataLoadedFromDBTime;
                                    if (inCacheTime > MinCacheLifeTime)
                                        load = false;
                                }
                            }
                        }
                    }
                }
                return load;
            }
            return false;
        }
        /// <summary>
        /// Vymaze polozku z pameti 
        /// </summary>
        public virtual void ClearItemFromMemory(int index)
        {
        }
        public string UsedQuery { get; set; }
        /// <summary>
        /// Pomocny objekt DataList, je uchovavan a nese v sobe data pro danony objekt, je treba si dat pozor ze se s tim pracuje zvlast, nenacitat
        /// v kodu z db pokud neni treba rucne. automaticky se tim zabyva BasicCollection Tridy
        /// </summary>
        protected DataList _ObjectDataList = new DataList();
        protected DynSql.DynSql _DynamicSql = null;
        protected DateTime _cacheExpirationTime = DateTime.MinValue;
        protected TimeSpan _minCacheLifeTime = new TimeSpan(0);
        protected TimeSpan _OpeningTime = TimeSpan.Zero;
        private bool _cacheEnabled = true;
        private System.Collections.Hashtable _Indexes = null;
        private bool _clearingParentCollection = false;
        /// <summary>
        /// Konstruktor subquery property je potreba volat z trid, kde je subquery property jako takova definovana.
        /// </summary>
        /// <param name="inParentCollection">Kolekce v ramci ktere byl objekt nacten</param>
        /// <param name="Constraint">Odkaz na Constraint, ktery ma byt zjisten nebo null pokud by to mel byt default</param>
        public SubQueryCollection(BasicCollection inParentCollection, ConstraintDef Constraint)
        {
            _ParentCollection = inParentCollection;
            _BusinessCore = ParentCollection.BusinessCore;
            // setting dynamic SQl query representation
            FilterRoot filterRoot = ParentCollection.DynamicSql.FilterRoot;
            SelectedFields sel = new SelectedFields();
            if (Constraint != null)
            {
                _Name = "CONSTRAINT_" + Constraint.Name.ToUpper();
                sel.Add(Constraint);
            }
            OrderingSet orderSet = ParentCollection.DynamicSql.Ordering;

            // Language 0 is used when there is no active language.
            _DynamicSql = new DynSql.DynSql(_BusinessCore.Config, ParentCollection.GetConfig().Name,
                _BusinessCore.UserSession.IDAccount, ParentCollection.DynamicSql.IDOwner,
                _BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage,
                filterRoot, orderSet, sel);
            // sets default language for current user
            _DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
            // sets number of levels to ask upon DB
            _DynamicSql.LevelsCount = ParentCollection.DynamicSql.LevelsCount;

            // event handler for changes is supported
            _DynamicSql.OnChangedAttrs += new DynSql.DynSql.ChangeAttrs(ChangedConditions);
        }
        /// <summary>
        /// constructor used for Hi level Collections - which can be used in SubQueryProperties
        /// </summary>
        /// <param name="inParentCollection">Kolekce v ramci ktere byl objekt nacten</param>
        public SubQueryCollection(BasicCollection inParentCollection)
        {
            // _DynamicSql stays null here. ReadItems, ToText and the cache methods dereference
            // DynamicSql, so it must be set before any of them run.
            _ParentCollection = inParentCollection;
            _BusinessCore = ParentCollection.BusinessCore;
        }

        /// <summary>
        /// Obsluha onchanged - pokud je hlaseno, je kolekce vycistena a pri dalsim pristupu znovu nactena
        /// </summary>
        /// <param name="args">EventArgs - </param>
        protected void ChangedConditions(EventArgs args)
        {
            Clear();
        }
        /// <summary>
        /// Vycisti nactena data, pri dalsim pristupu je kolekce znova nactena
        /// </summary>
        public void Clear()
        {
            _IsRead = false;
            // A new list is created rather than emptying the old one, so anything still holding
            // the old DataList keeps its rows.
            _ObjectDataList = new DataList();
            _Indexes = null;
            
            if( !_clearingParentCollection )
            {
                _clearingParentCollection = true;
                try
                {
                }
                finally
                {
                    _clearingParentCollection = false;
                }
            }
        }  
    }
}//namespace

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Exception slouzici k indikaci ze v tabulce ci textu nejaka hodnota chybi
    /// </summary>
    public class IDColumnMissing : System.Exception
    {
        public IDColumnMissing(string msg) : base(msg)
        {
        }
    }
}
