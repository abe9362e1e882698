using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BaseBusinessObject : Modules.IInShopItem
    {
        public const int LOG_PRIORITY_OF_TAG = 10;

        public const int OBJECTPRIORITY = 3;
        public const int OBJECTCACHEDURATION = 20;

        protected BusinessCore _BusinessCore = null;
        private Dictionary<string, object> _constraintValues = null;
        private object _Tag = null;

        public Guid InstanceID
        {
            get
            {
                return _InstanceID;
            }
        }

        public bool IsInValidISObjectBase(Type typeObject, Int32 ID)
        {
            BusinessObjectConfig config = GetConfig(typeObject);
            string identName = config.GetIdentity().Name;
            string query = string.Format("SELECT {1} FROM {0} inner join ISObject on ISObject.intIDISObject = [{0}].[intIDISobject] and bitIsDeleted=0 WHERE [{0}].[{1}]={2}", config.SqlTable, identName, ID);
            object result = this._BusinessCore.DBEngineMod.ExecuteScalar("IsInValidISObjectBase", System.Data.CommandType.Text, query);
            return result == null || result == DBNull.Value;
        }

        public virtual bool IsInValidObject()
        {
            return false;
        }

        public virtual bool ReCheckItemValidity()
        {
            return false;
        }

        internal virtual bool CanApplyRule(SaveRule saveRule)
        {
            return true;
        }

        protected virtual bool GetLogChangesEnabled(string propName)
        {
            return GetLogChangesEnabled(propName, false);
        }

        protected virtual bool GetLogChangesEnabled(string propName, bool inUnchangedState)
        {
            return ((_SaveState == EnumSaveState.UPDATED || (inUnchangedState && _SaveState == EnumSaveState.UNCHANGED)) && !string.IsNullOrEmpty(propName) && IsLogChangesEnabled);
        }

        /// <summary>
        /// Lze v kterékoliv kolekci v objektu zapnout propisování do logu?
        /// </summary>
        public bool IsLogChangesEnabled
        {
            get
            {
                //test zda není uvnitř logování povoleno
                if (LogChangesEnabled) return true;
                else
                {
                    //tady jdu po parent collection nahoren
                    if (ParentCollection != null && ParentCollection.ParentObject != null)
                    {
                        //pokud je parentObject v logu povolen, pak i jeho kolekce
                        if (ParentCollection.ParentObject.IsLogChangesEnabled) return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Jde logování povolit pro tuto objekt v kolekci?
        /// </summary>
        public bool LogChangesEnabled
        {
            get => _logChangesEnabled;
        }

        /// <summary>
        /// Nastaví logování logChangesEnabled pro objekt
        /// </summary>
        public virtual void SetLogChangesEnabled()
        {
            _logChangesEnabled = true;
        }

        /// <summary>
        /// Vypne trvale zruseni nacachovaneho objektu - to co jsou detailni objekty do kolekci se NESMI dat!
        /// </summary>
        public virtual void DisableRemovingFromCache(bool onlyInternals)
        {
            if (!onlyInternals) _removeFromCacheDisabled = true;
        }

        /// <summary>
        /// Stav objektu aby se vedelo pri zapisu zda se ma/nema INSERTNOUT/UPDATEOUT
        /// </summary>
        internal virtual EnumSaveState SaveState
        {
            get
            {
                return this._SaveState;
            }
        }

        /// <summary>
        /// Určuje zda jde o nový záznam před insertem, pokud je true pak objekt je uložen pomoci INSERTu a je zas false, když je záznam uložen nebo byl přečten z DB
        /// </summary>
        public bool IsInserted
        {
            get
            {
                return (_SaveState == EnumSaveState.INSERTED);
            }
        }

        public bool IsUpdated
        {
            get
            {
                return (_SaveState == EnumSaveState.UPDATED);
            }
        }

        internal EnumSaveState LastSaveState
        {
            get
            {
                return _LastSaveState;
            }
        }

        /// <summary>
        /// Index Záznamu v kolekci.
        /// </summary>
        public Int32 CollectionIndex
        {
            get
            {
                return this._CollectionIndex;
            }
            set
            {
                this._CollectionIndex = value;
            }
        }

        /// <summary>
        /// jaka je kolekce objektu
        /// </summary>
        public BasicCollection ParentCollection
        {
            get
            {
                return _ParentCollection;
            }
            set
            {
                _ParentCollection = value;
            }
        }

        public bool HasConstraint(string constraintName)
        {
            if (_ObjectData != null)
            {
                if (_ObjectData.HasConstraints == false) return false;
                else
                {
                    return _ObjectData.ColumnMapping.ContainsKey("CONSTRAINT_" + constraintName.ToUpper());
                }
            }
            else if (_constraintValues != null)
            {
                return _constraintValues.ContainsKey(constraintName.ToLower());
            }
            else return false;
        }

        public object GetConstraintValue(ConstraintDef constr)
        {
            if (_ObjectData != null)
            {
                Int32 i;
                if (_ObjectData.ColumnMapping.TryGetValue("CONSTRAINT_" + constr.Name.ToUpper(), out i))
                    return _ObjectData[i];
                else
                    return null;
            }
            else
            if (_constraintValues != null)
            {
                object o;
                if (_constraintValues.TryGetValue(constr.Name.ToLower(), out o))
                    return o;
                else
                    return null;
            }
            else throw new EFieldValueUnknown("RecordSet not found!");
        }

        public object GetConstraintValue(string constr)
        {
            ConstraintDef c = this._BusinessCore.Config.GetConstraint(constr);
            if (c == null) throw new EConstraintMissing("Chybí constraint " + constr);
            return GetConstraintValue(c);
        }

        public object GetColumnValue(string column)
        {
            if (_ObjectData != null)
            {
                Int32 i;
                if (_ObjectData.ColumnMapping.TryGetValue(column.ToLower(), out i))
                    return _ObjectData[i];
                else
                    return null;
            }
            else return null;
        }

        #region save

        #region interní metody

        /// <summary>
        /// Public save - volá se explicitně vyvolání
        /// </summary>
        public void Save()
        {
            Save(false);
        }

        ///<summary>
        ///Vyvolá proces ukládání
        ///</summary>
        public async Task SaveAsync()
        {
            await SaveAsync(false);
        }

        ///<summary>
        ///Vyvolá proces ukládání
        ///</summary>
        public virtual void Save(Boolean CheckVersion)
        {
            // A re-entrant call while this object is already saving returns at once, so cycles
            // between nested records do not save the same record twice.
            if (_saving) return;
            //pokud neni spustena transakce, tak ji spustime
            bool transactionStarted = this.StartTransaction();
            _saving = true;
            try
            {
                try
                {
                    // The state before the first save attempt is kept once, so a rollback can put
                    // this object and its inner records back to it; CleanInnerObjectsList resets
                    // it to null.
                    if (_origSaveState == null)
                        _origSaveState = _SaveState;
                    // Inner objects are registered before any write, so a failure anywhere can
                    // restore their save states too.
                    RegisterInnerObjects();
                    Trigger_BeforeSave(CheckVersion);
                    // Deleted records skip BeforeSaveAttrs and SaveAttrs; the flag passed to
                    // Delete tells a forced delete apart from a plain one.
                    if (_SaveState == EnumSaveState.FORCEDELETED || _SaveState == EnumSaveState.DELETED)
                        this.Delete(_SaveState == EnumSaveState.FORCEDELETED);//pokud je zaznam smazany, tak jej jen mavymazem
                    else
                    {
                        this.BeforeSaveAttrs();
                        this.SaveAttrs(CheckVersion);
                    }

                    Trigger_AfterSave(CheckVersion);
                    // Commit happens only in the object that opened the transaction, after all
                    // nested records have been written inside it.
                    if (transactionStarted)
                    {
                        //dalsi part.. dokoncime teprve ulozeni uplne vsech zaznamu, pustime pripadne delete cache
                        this._BusinessCore.DBEngineMod.CommitTransaction();

                        // Cache entries registered during the transaction are removed only after
                        // commit, so a rolled-back save leaves the cache untouched.
                        if (_BusinessCore.IsCacheRemovingDelayed)
                        {
                            _BusinessCore.DoDelayedCacheRemoving();
                        }

                        //tady prohlasim ze objekty co se zapisou v ramci jedne transakce - budou hned po potvrzeni transakce oznaceny za kontrolovane
                        //to jest aby se nevolal dalsi zapis a nepsalo se to dvakrat
                        if (_BusinessCore.ChangeObjects != null)
                        {
                            // Walks backwards from the newest change entry and stops at the first
                            // one already confirmed; entries older than that were confirmed by an
                            // earlier transaction. Example: with 5 entries where index 2 is
                            // confirmed, only 4 and 3 are marked.
                            for (int i = _BusinessCore.ChangeObjects.Count - 1; i > -1; i--)
                            {
                                if (_BusinessCore.ChangeObjects[i].IsConfirmed) break;
                                _BusinessCore.ChangeObjects[i].IsConfirmed = true;
                            }
                        }
                    }

                    if (OnSave != null)
                        OnSave(this.PrimaryKey);
                }
                catch (Exception E)
                {
                    // Save states are restored before rollback so records that were marked
                    // UNCHANGED during the failed write are written again on the next attempt.
                    RestoreSaveState();
                    CleanInnerObjectsList();

                    // Rollback is issued even by a nested save that did not start the transaction,
                    // so one failing nested record discards the whole transaction.
                    _BusinessCore.DBEngineMod.RollbackTransaction();
                    // The base exception is logged; the original exception is rethrown with its
                    // stack intact.
                    _BusinessCore.MicroCore.WriteError(E.GetBaseException(), 1);
                    throw;
                }
            }
            finally
            {
               // Only the object that opened the transaction clears the inner-object lists and
               // releases MainSavingObject, so nested saves do not wipe lists the outer save still
               // needs.
               if (transactionStarted)
               {
                  CleanInnerObjectsList();
                  if (_BusinessCore.MainSavingObject == this)
                    _BusinessCore.MainSavingObject = null;
               }
               // Reset in finally so a failed save does not leave the object refusing every later
               // save.
               _saving = false;      
            }
        }

        /// <summary>
        /// Zaregistruje vnořený objekt jehož ukládání musí být dokončeno než pustíme repete commit v parentovi - viz trans logika
        /// </summary>
        protected virtual void RegisterInnerObject(BaseBusinessObject innerObject)
        {
            if (innerObject == null) return;
            // Duplicates are ignored, so registering the same object twice restores or cleans it
            // once.
            if (_innerObjects.IndexOf(innerObject) == -1)
                _innerObjects.Add(innerObject);
        }

        /// <summary>
        /// Zaregistruje vnořený kololekci objektů jejichž ukládání objektu musí být dokončeno než pustíme repete commit v parentovi - viz trans logika
        /// </summary>
        protected virtual void RegisterInnerCollection(BasicCollection coll)
        {
            if (coll == null) return;
            if (_innerCollections.IndexOf(coll) == -1)
                _innerCollections.Add(coll);
        }

        /// <summary>
        /// Zaregistruje všechny vnorené objekty, jejichž ukládání musí být dokončeno než pustíme repete commit v parentovi - viz trans logika
        /// </summary>
        protected virtual void RegisterInnerObjects()
        {
            //virtualni metoda, v potomku se naplni prvky _innerObjects a _innerCollections 
            _innerObjects.Clear();
            _innerCollections.Clear();
        }

        /// <summary>
        /// Obnoví vnitřní objekty na stav před save operacemi - takže nastaví SaveState na UNCHANGED resp. pokud byl objekt vložen tak na INSERTED
        /// </summary>
        protected virtual void RestoreSaveStateInInnerObjects()
        {
            //projdi objekty v innerObjects - pokud maji ulozeny validitni nasatveni mohou se vratit zpet
            if (_innerObjects.Count > 0)
            {
                foreach (BaseBusinessObject o in _innerObjects)
                {
                    if (o != null) o.RestoreSaveState();
                }
            }
            //projdi objekty v innerCollections - pokud je ulozen validitni nastaveni mohou se vratit zpet
            if (_innerCollections.Count > 0)
            {
                foreach (BasicCollection c in _innerCollections)
                {
                    if (c != null)
                        c.RestoreSaveStates((_SaveState == EnumSaveState.INSERTED && c.ParentObject == this));
                }
            }

        }

        /// <summary>
        /// Obnoví save state na stav před save operací
        /// </summary>        
        internal virtual void RestoreSaveState()
        {
            // Without a stored original state (no save in progress) nothing is restored.
            if (_origSaveState != null)
            {
                // Guards against endless recursion when inner objects point back to this one.
                if (_restoringSaveState) return;
                _restoringSaveState = true;
                try
                {
                    _SaveState = (EnumSaveState)_origSaveState;
                    RestoreSaveStateInInnerObjects();
                }
                finally
                {
                    _restoringSaveState = false;
                }
            }
        }

        ///<summary>
        /// Vyčistí seznam vnyřních objektů
        ///</summary> 
        internal virtual void CleanInnerObjectsList()
        {
            foreach (BaseBusinessObject o in _innerObjects)
            {
                // Clears the kept original state of each inner object and recurses, so the next
                // save records a fresh original state throughout the tree.
                o._origSaveState = null;
                o.CleanInnerObjectsList();
            }

            foreach (BasicCollection c in _innerCollections)
            {
                c.CleanInnerObjectsList();
            }

            _innerObjects.Clear();
            _innerCollections.Clear();
            _origSaveState = null;
        }

        /// <summary>
        /// Called before the save process
        /// </summary>
        /// <remarks>Overload this methode to process some additional code before object saving</remarks>
        protected virtual void Trigger_BeforeSave(Boolean CheckVersion)
        {
        }

        /// <summary>
        /// Called after the save process
        /// </summary>
        /// <remarks>Overload this methode to process some additional code after object saving</remarks>
        protected virtual void Trigger_AfterSave(Boolean CheckVersion)
        {
        }

        protected virtual async Task Trigger_BeforeSaveAsync(Boolean CheckVersion)
        {

        }

        /// <summary>
        /// Called after the save process
        /// </summary>
        /// <remarks>Overload this methode to process some additional code after object saving</remarks>
        protected virtual async Task Trigger_AfterSaveAsync(Boolean CheckVersion)
        {
        }

        protected bool StartTransaction()
        {
            bool result = false;
            // Marks this object as the main saving object and starts cache-removal registration
            // only when no transaction is open yet; the return value tells the caller whether it
            // owns the transaction.
            if (!_BusinessCore.DBEngineMod.IsTransactionActive)
            {
                //označ hlavní objekt pokud neni transakce
                _BusinessCore.MainSavingObject = this;
                _BusinessCore.DBEngineMod.BeginTransaction();
                result = true;
                _BusinessCore.StartCacheRemovalRegistration();                
            }
            return result;
        }

        /// <summary>
        /// Určuje zda se provede update v případě že atribue objektu nemá stav EnumSaveState.Updated
        /// </summary>
        /// <returns>True když je Update vynutěn</returns>
        /// <remarks>stav atributu bývá vypočítáván a to např. v Participant.Update protože jde o atribut vypočítány na základě stavu Inner ParticipantProgress</remarks>
        protected virtual Boolean UpdateRequired()
        {
            return false;
        }

        #endregion


        #region save attrs

        /// <summary>
        /// Called before first save queue containing InsertAttrs Method or UpdateAttrs Method
        /// </summary>
        /// <remarks>Overload this methode to process some additional code before attrs saving.</remarks>
        protected virtual void BeforeSaveAttrs()
        {
        }

        /// <summary>
        /// Called before first save queue containing InsertAttrs Method or UpdateAttrs Method
        /// </summary>
        /// <remarks>Overload this methode to process some additional code before attrs saving.</remarks>
        protected virtual async Task BeforeSaveAttrsAsync()
        {

        }

        /// <summary>
        /// volá se before a after save metody pokuď je to aktuální a připraquje se to do save queue statiku BusinessCore.
        /// </summary>
        /// <param name="CheckVersion"></param>
        protected virtual void SaveAttrs(Boolean CheckVersion)
        {
            _BusinessCore.WriteTracer("SaveAttrs", this.GetType().Name, string.Empty);
            try
            {
                // The max-count (licence) validator of the type may be null; it is told of every
                // insert, update and delete when one exists.
                IMaxCountValidator maxCountChecker = _BusinessCore.GetMaxCountValidator(this);
                // The state is recorded before Insert or Update switch it to UNCHANGED, so later
                // code can still see what the last save did.
                _LastSaveState = SaveState;
                
                switch (SaveState)
                {
                    case EnumSaveState.INSERTED:
                        CheckPrimaryKeyObjects();
                        // Licence limit: counted (and rejected over the limit) before the row is written.
                        if (maxCountChecker != null)
                            maxCountChecker.IncAddedCount(this);
                        Insert();
                        break;

                    case EnumSaveState.UPDATED:
                        CheckPrimaryKeyObjects();
                        if (maxCountChecker != null)
                            maxCountChecker.OnEdited(this);
                        Update();
                        break;

                    case EnumSaveState.DELETED:
                        Delete(false);
                        if (maxCountChecker != null)
                            maxCountChecker.IncDeletedCount(this);
                        break;

                    case EnumSaveState.FORCEDELETED:
                        Delete(true);
                        if (maxCountChecker != null)
                            maxCountChecker.IncDeletedCount(this);
                        break;

                    // UNCHANGED and UNREAD records are written only when an override forces it
                    // through UpdateRequired, and their cache entry is removed either way.
                    default:
                        if (UpdateRequired())
                        {
                            CheckPrimaryKeyObjects();
                            Update();
                        }
                        RemoveFromCache();
                        break;
                }

            }
            finally
            {
                _BusinessCore.FinishTracer();
            }
        }

        /// <summary>
        /// volá se before a after save metody pokuď je to aktuální a připraquje se to do save queue statiku BusinessCore.
        /// </summary>
        /// <param name="CheckVersion"></param>
        protected virtual async Task SaveAttrsAsync(Boolean CheckVersion)
        {
            // Types that do not implement ISaveAsyncBusinessObject fall back to the synchronous
            // path, so the async overload still works for every object.
            if (!(this is ISaveAsyncBusinessObject))
            {
                SaveAttrs(CheckVersion);
                return;
            }

            _BusinessCore.WriteTracer("SaveAttrs", this.GetType().Name, string.Empty);
            try
            {
                IMaxCountValidator maxCountChecker = _BusinessCore.GetMaxCountValidator(this);
                _LastSaveState = SaveState;
                
                switch (SaveState)
                {
                    case EnumSaveState.INSERTED:
                        CheckPrimaryKeyObjects();
                        maxCountChecker?.IncAddedCount(this);
                        await InsertAsync();
                        break;

                    case EnumSaveState.UPDATED:
                        CheckPrimaryKeyObjects();
                        maxCountChecker?.OnEdited(this);
                        await UpdateAsync();
                        break;

                    case EnumSaveState.DELETED:
                        await DeleteAsync(false);
                        maxCountChecker?.IncDeletedCount(this);
                        break;

                    case EnumSaveState.FORCEDELETED:
                        await DeleteAsync(true);
                        maxCountChecker?.IncDeletedCount(this);
                        break;

                    default:
                        if (UpdateRequired())
                        {
                            CheckPrimaryKeyObjects();
                            await UpdateAsync();
                        }
                        RemoveFromCache();
                        break;
                }

            }
            finally
            {
                _BusinessCore.FinishTracer();
            }
            
        }

        #endregion

        #region Persistance methods

        protected string GetProcedureName(string ProcedureType)
        {
            // Config is loaded lazily and cached in _Config; a missing config or procedure throws
            // rather than returning null.
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                SimpleProcedure sp = _Config.FindProcedureByType(ProcedureType);
                if (sp != null)
                    return sp.SqlName;
                else throw new Quaretix.InShop.Misc.Exceptions.EProcedureMissing("Procedure for " + ProcedureType + " missing in config " + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + GetType().Name);
        }

        protected virtual SimpleProcedure GetProcedure(string ProcedureType)
        {
            return GetProcedure(ProcedureType, null);
        }

        protected virtual SimpleProcedure GetProcedure(string ProcedureType, string ident)
        {
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                SimpleProcedure sp;
                if (!string.IsNullOrEmpty(ident))
                    sp = _Config.FindProcedureByType(ProcedureType, ident);
                else
                    sp = _Config.FindProcedureByType(ProcedureType);
                if (sp != null)
                    return sp;
                else throw new Quaretix.InShop.Misc.Exceptions.EProcedureMissing("Procedure for " + ProcedureType + " missing in config " + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + GetType().Name);
        }

        /// <summary>
        /// Vrací název identifikačního sloupce
        /// </summary>
        protected string GetPrimaryKeyLabel()
        {
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                // GetUniqueIDLabel below returns the same identity name as this method.
                string s = _Config.GetIdentityName();
                if (s != null && (s != String.Empty))
                    return s;
                else throw new EConfigMissing("Missing definition of PrimaryKey" + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + GetType().Name);
        }

        /// <summary>
        /// * Vrací název unikátniho identifkátoru
        /// </summary>
        protected string GetUniqueIDLabel()
        {
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                string s = _Config.GetIdentityName();
                if (s != null && (s != String.Empty))
                    return s;
                else throw new EConfigMissing("Missing definition of PrimaryKey" + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + GetType().Name);
        }

        /// <summary>
        /// Vrací název identifikačního sloupce malými písmeny
        /// </summary>
        protected virtual string GetPrimaryKeyLabelLower()
        {
            if (_Config == null) _Config = this.GetConfig();
            if (_Config != null)
            {
                string s = _Config.GetIdentityNameLower();
                if (s != null && (s != String.Empty))
                    return s;
                else throw new EConfigMissing("Missing definition of PrimaryKey" + _Config.Name);
            }
            throw new EConfigMissing("Config missing for  " + GetType().Name);
        }

        /// <summary>
        /// Vrací název identifikačního sloupce
        /// </summary>
        internal static string GetPrimaryKeyLabel(System.Type bussObject, BusinessCore core)
        {
            string res = null;
            BusinessObjectConfig conf = GetConfig(bussObject, core);
            if (conf != null)
                res = conf.GetIdentityName();
            return res;
        }

        public static bool BusinessObjectIsNotNull(ObjectData data, System.Type bussObject, BusinessCore core, string Property)
        {
            bool res = false;
            // A null prefix means the property was not found in the data, and the result is false.
            string prefix = FindPrefix(data, Property);
            if (prefix != null)
            {
                string label = GetPrimaryKeyLabel(bussObject, core);
                string key = string.Empty;
                key += prefix;
                // An empty prefix adds no underscore. Example: prefix "Cust" and label "intID"
                // give the key "cust_intid"; an empty prefix gives "intid".
                if (key != string.Empty) key += "_";
                key += label;
                Int32 index;
                if (data.ColumnMapping.TryGetValue(key.ToLower(), out index))
                    if (index >= 0)
                    {
                        object o = data[index];
                        // Only an int above zero counts as a present key; a long, DBNull or zero
                        // all give false.
                        if (o != null && o is int)
                            res = ((int)o > 0);
                    }
            }
            return res;
        }

        /// <summary>
        /// Nahráná primární klíč z parametru.
        /// </summary>
        /// <param name="data">Recordset, z kterého se má číst.</param>
        public void SetPrimaryKey(ObjectData data)
        {
            _ObjectData = data;
            string label = GetPrimaryKeyLabelLower();
            string key = string.Empty;
            // The check uses _Prefix, but _lPrefix is what is appended, so the lookup key is lower
            // case like the column mapping.
            if (!string.IsNullOrEmpty(_Prefix))
            {
                key += _lPrefix;
                key += "_";
            }
            key += label;
            Int32 index = 0;
            try
            {

                // The indexer throws on a missing key; that lands in the general catch and is
                // rethrown as EAttributesMissing.
                index = data.ColumnMapping[key];
                object o = data[index];
                if (!(o is int) && (o == DBNull.Value))
                    throw new EPrimaryKeyIsNull();
                Int32 res = -1;
                Int64 res_long = -1;
                if (o is int)
                    res = (int)o;
                else if (o is long)
                {
                    res_long = (long)o;
                    // A long key is kept whole in res_long and passed to SetPrimaryKey as a long;
                    // the narrowed int is not used in that case.
                    res = (int)res_long;
                }
                else
                    res = Convert.ToInt32(o);
                if (res_long > -1)
                    Attributes.SetPrimaryKey(res_long);
                else
                    Attributes.SetPrimaryKey(res);
                // Loading a key puts the record in UNREAD: it exists in the database but its
                // columns are not read yet.
                _SaveState = EnumSaveState.UNREAD;
                _ErrorOnDataLoaded = false;
            }
            catch (EPrimaryKeyIsNull E)
            {
                
                throw E;
                
            }
            catch (Exception E)
            {
                string tables = string.Empty;
                if (_ObjectData != null && _ObjectData.Tables != null)
                    tables = data.TablesToStr();

                string contextInfo = string.Format("prefix:{0}; label:{1};tables:{2}", _Prefix, label, tables);

                _BusinessCore.MicroCore.WriteError(E, 1, this.GetType().ToString(), contextInfo);
                //nastal problem.... nelze znacit chabici atributy.
                Exception K = new EAttributesMissing("Missing PrimaryKey in RecordSet", E);
                K.Data.Add("index", index);
                if (data[index] != null)
                    K.Data.Add("data[index]", data[index].ToString());
                throw K;
            }
        }

        /// <summary>
        /// Vkládá aktuální objekt do databáze
        /// </summary>
        protected virtual void Insert()
        {
            BaseData data = AssignDataToMicroCore();
            BaseModule module = Get_Module();
            List<MappedColumn> columns = CreateInsertMappedList();
            String procedure = GetProcedureName(Quaretix.InShop.MicroCore.EnumProcedureTypes.CreateObject.ToString());

            bool keyOpened = false;
            // The key and certificate names are fixed; the key is opened only when the database is
            // encrypted and this type's config asks for data protection.
            const string keyName = "PersonalDataKey";
            const string certName = "PersonalDataCert";

            //pokud je databaze sifrovana a je to potreba otevru klic
            if ((this._BusinessCore.IsDataEncrypted) && (this._Config.IsDataProtection))
            {
                this._BusinessCore.OpenKey(keyName, certName, this._BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }

            try
            {
                var E = module.CreateObjectRequest(data, columns, procedure, this._Config.UsesDataEncryption, this._BusinessCore.IsDataEncrypted, keyName);
                if (E != RESULT_STATE.ALLRIGHT)
                {
                    Exception ex = _BusinessCore.GetExceptionByResult(E, module.LastException);
                    ex.Data.Add("procedure", procedure);
                    ex.Data.Add("result", E.ToString());
                    throw ex;
                }
            }
            finally
            {
                // The key is closed in finally so it never stays open after a failed request.
                if (keyOpened) this._BusinessCore.CloseKey(keyName);
            }

            // The state changes to UNCHANGED only after the procedure reports success; a failure
            // leaves INSERTED so a restored save can retry.
            _SaveState = EnumSaveState.UNCHANGED;
            //zruší informace o chybě načítání
            if (IsRemoveFromCacheOnInsertNeeded())
                RemoveFromCache();
        }

        /// <summary>
        /// Vkládá aktuální objekt do databáze
        /// </summary>
        protected virtual async Task InsertAsync()
        {
            BaseData baseData = AssignDataToMicroCore();
            BaseModule module = Get_Module();
            List<MappedColumn> columns = CreateInsertMappedList();
            String procedure = GetProcedureName(EnumProcedureTypes.CreateObject.ToString());

            bool keyOpened = false;
            const string keyName = "PersonalDataKey";
            const string certName = "PersonalDataCert";

            //pokud je databaze sifrovana a je to potreba otevru klic
            if ((_BusinessCore.IsDataEncrypted) && (_Config.IsDataProtection))
            {
                _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }

            try
            {
                var E = await module.CreateObjectRequestAsync(baseData, columns, procedure, _Config.UsesDataEncryption, _BusinessCore.IsDataEncrypted, keyName);
                if (E != RESULT_STATE.ALLRIGHT)
                {
                    Exception ex = _BusinessCore.GetExceptionByResult(E, module.LastException);
                    ex.Data.Add("procedure", procedure);
                    ex.Data.Add("result", E.ToString());
                    throw ex;
                }
            }
            finally
            {
                if (keyOpened) _BusinessCore.CloseKey(keyName);
            }

            _SaveState = EnumSaveState.UNCHANGED;
            //zruší informace o chybě načítání
            if (IsRemoveFromCacheOnInsertNeeded())
                RemoveFromCache();
        }

        protected virtual bool IsRemoveFromCacheOnInsertNeeded()
        {
            return true;
        }

        /// <summary>
        /// Updatuje aktuální objekt do databáze
        /// </summary>
        protected virtual void Update()
        {
            BaseData data = AssignDataToMicroCore();
            BaseModule module = Get_Module();
            List<MappedColumn> columns = CreateUpdateMappedList();
            String procedure = GetProcedureName(EnumProcedureTypes.UpdateObject.ToString());

            bool keyOpened = false;
            const string keyName = "PersonalDataKey";
            const string certName = "PersonalDataCert";

            //pokud je databaze sifrovana a je to potreba otevru klic
            if ((_BusinessCore.IsDataEncrypted) && (_Config.IsDataProtection))
            {
                _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }

            try
            {
                var E = module.UpdateObjectRequest(data, columns, procedure, _Config.UsesDataEncryption, _BusinessCore.IsDataEncrypted, keyName);
                if (E != RESULT_STATE.ALLRIGHT)
                {
                    Exception ex = _BusinessCore.GetExceptionByResult(E, module.LastException);
                    ex.Data.Add("procedure", procedure);
                    ex.Data.Add("result", E.ToString());
                    ex.Data.Add("IsDataEncrypted", _BusinessCore.IsDataEncrypted.ToString());
                    throw ex;
                }
            }
            finally
            {
                if (keyOpened)
                {
                    _BusinessCore.CloseKey(keyName);
                }
            }

            // As with insert, the state moves to UNCHANGED only after success; update always
            // removes the cache entry, while insert asks IsRemoveFromCacheOnInsertNeeded.
            _SaveState = EnumSaveState.UNCHANGED;
            //zruší informace o chybě načítání
            RemoveFromCache();
        }

        /// <summary>
        /// Updatuje aktuální objekt do databáze
        /// </summary>
        protected virtual async Task UpdateAsync()
        {
            BaseData baseData = AssignDataToMicroCore();
            BaseModule module = Get_Module();
            List<MappedColumn> columns = CreateUpdateMappedList();
            String procedure = GetProcedureName(EnumProcedureTypes.UpdateObject.ToString());

            bool keyOpened = false;
            const string keyName = "PersonalDataKey";
            const string certName = "PersonalDataCert";

            //pokud je databaze sifrovana a je to potreba otevru klic
            if ((_BusinessCore.IsDataEncrypted) && (_Config.IsDataProtection))
            {
                _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }

            try
            {
                var E = await module.UpdateObjectRequestAsync(baseData, columns, procedure, _Config.UsesDataEncryption, _BusinessCore.IsDataEncrypted, keyName);
                if (E != RESULT_STATE.ALLRIGHT)
                {
                    Exception ex = _BusinessCore.GetExceptionByResult(E, module.LastException);
                    ex.Data.Add("procedure", procedure);
                    ex.Data.Add("result", E.ToString());
                    ex.Data.Add("IsDataEncrypted", _BusinessCore.IsDataEncrypted.ToString());
                    throw ex;
                }
            }
            finally
            {
                if (keyOpened)
                {
                    _BusinessCore.CloseKey(keyName);
                }
            }

            _SaveState = EnumSaveState.UNCHANGED;
            //zruší informace o chybě načítání
            RemoveFromCache();
        }

        /// <summary>
        /// Creates validate mapped list on insert object.
        /// </summary>
        protected virtual List<MappedColumn> CreateInsertMappedList()
        {
            List<MappedColumn> L = new List<MappedColumn>();
            BusinessObjectConfig config = this.GetConfig();
            if (config != null)
            {
                //Create mapped list.
                for (int i = 0; i < config.MappedColumns.Count; i++)
                {
                    // Identity columns are left out of insert because the database generates them.
                    if ((!config.MappedColumns[i].IsIdentity) && (config.MappedColumns[i].InsertEnabled))
                        L.Add(config.MappedColumns[i]);
                }
                return L;
            }
            else throw new EConfigMissing("Missing config for " + GetType().Name);
        }

        internal ISObject CreateISObject(string Property, out bool IsNull)
        {
            ISObject res = null;
            IsNull = false;
            string key = "strExternalID";
            // A bare "ISObject" property is used as is; any other name gets ".ISObject" appended,
            // and an empty name becomes "ISObject".
            if (Property != "ISObject")
            {
                if (!string.IsNullOrEmpty(Property)) Property += ".";
                Property += "ISObject";
            }
            if (_ObjectData != null)
            {
                MappedTable tab = _ObjectData.FindTable(Property);
                if (tab != null)
                {
                    // Example: table prefix "Ord" gives the column key "ord_strexternalid"; an
                    // empty prefix gives "strexternalid".
                    key = tab.Prefix == string.Empty ? key.ToLower() : (tab.Prefix + "_" + key).ToLower();
                    Int32 isoColumnIndex;
                    if (_ObjectData.ColumnMapping.TryGetValue(key, out isoColumnIndex))
                    {
                        // A DBNull external ID sets IsNull and returns null; a missing table or
                        // column returns null with IsNull false.
                        if (_ObjectData[isoColumnIndex] == System.DBNull.Value) IsNull = true;
                        else res = new ISObject(_BusinessCore, _ObjectData, tab.Property);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Vrací MappedTable, která odpovídá zadané property
        /// </summary>
        /// <param name="Property"></param>
        /// <returns></returns>
        internal MappedTable FindISObjectMappedTable(string Property)
        {
            if (Property != "ISObject")
            {
                if (!string.IsNullOrEmpty(Property)) Property += ".";
                Property += "ISObject";
            }
            return _ObjectData.FindTable(Property);
        }

        /// <summary>
        /// Může vrátit null - pokud externalId je null tak "vrací" IsNull =true
        /// </summary>
        internal ISObject CreateISObject(MappedTable table, int externalIDColIndex, out bool IsNull)
        {
            ISObject res = null;
            IsNull = false;
            if (_ObjectData != null)
            {
                if (table != null)
                {
                    if (externalIDColIndex != -1)
                    {
                        object o = _ObjectData[externalIDColIndex];
                        if (o == DBNull.Value)
                            IsNull = true;
                        else res = new ISObject(_BusinessCore, _ObjectData, table.Property);
                    }
                }
            }
            return res;
        }

        internal string ReadIExternalIDFromRecordSet(string Property)
        {
            string key = "strExternalID";

            if (Property != "ISObject")
            {
                bool isISObject = false;
                // A property whose own name starts with "isobject" and whose type is ISObject is
                // already the table path, so no extra "ISObject" suffix is added.
                if (!string.IsNullOrEmpty(Property) && Property.ToLower().StartsWith("isobject"))
                {
                    PropertyInfo P = GetType().GetProperty(Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                    if (P != null)
                    {
                        //pokud se jedná o ISObject umisteny v jineho businessObjectu nelze rozlisit prefix, ale lze to rozpoznat podle typu. Pak se ale již nepřidavá dodatečný prefix "ISObject"
                        isISObject = P.PropertyType == typeof(Quaretix.InShop.BusinessLayer.ISObject);
                    }
                }
                if (!isISObject)
                {
                    if (!string.IsNullOrEmpty(Property)) Property += ".";
                    Property += "ISObject";
                }
            }
            if (_ObjectData != null)
            {
                MappedTable tab = _ObjectData.FindTable(Property);
                if (tab != null)
                {
                    key = tab.Prefix == string.Empty ? key.ToLower() : (tab.Prefix + "_" + key).ToLower();
                    Int32 isoColumnIndex;
                    if (_ObjectData.ColumnMapping.TryGetValue(key, out isoColumnIndex))
                    {
                        // The cast throws if the column holds DBNull.
                        return (string)_ObjectData[isoColumnIndex];
                    }
                }
            }
            return null;
        }

        internal string ReadStringFromRecordSet(int colIndex)
        {
            // Out-of-range indexes and missing data give null instead of throwing.
            if (_ObjectData != null && colIndex >= 0 && colIndex < _ObjectData.Count)
            {
                return (string)_ObjectData[colIndex];
            }
            return null;
        }

        /// <summary>
        /// Zjistí index sloupce obsahujícího externalID u properties typu ISObject
        /// </summary>
        internal int getExternalIDColIndexInRecordSet(string Property)
        {
            string key = "strExternalID";

            if (Property != "ISObject")
            {
                //rozpoznej skutecny nazev tabulky (zda nejde o nazev property ze businessObjektu)
                bool isISObject = false;
                if (!string.IsNullOrEmpty(Property) && Property.ToLower().StartsWith("isobject"))
                {
                    System.Reflection.PropertyInfo P = GetType().GetProperty(Property, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (P != null)
                    {
                        //pokud se jedná o ISObject umisteny v jineho businessObjectu nelze rozlisit prefix, ale lze to rozpoznat podle typu. Pak se ale již nepřidavá dodatečný prefix "ISObject"
                        isISObject = (P.PropertyType == typeof(Quaretix.InShop.BusinessLayer.ISObject));
                    }
                }
                if (!isISObject)
                {
                    if (!string.IsNullOrEmpty(Property)) Property += ".";
                    Property += "ISObject";
                }
            }

            if (_ObjectData != null)
            {
                MappedTable tab = _ObjectData.FindTable(Property);
                if (tab != null)
                {
                    key = tab.Prefix == string.Empty ? key.ToLower() : (tab.Prefix + "_" + key).ToLower();
                    Int32 isoColumnIndex;
                    if (_ObjectData.ColumnMapping.TryGetValue(key, out isoColumnIndex))
                    {
                        return isoColumnIndex;
                    }
                }
            }
            // -1 means no external ID column was found; CreateISObject treats it as no object.
            return -1;
        }

        /// <summary>
        /// Creates validate mapped list on update object.
        /// </summary>
        protected virtual List<MappedColumn> CreateUpdateMappedList()
        {
            List<MappedColumn> L = new List<MappedColumn>();
            BusinessObjectConfig config = this.GetConfig();
            if (config != null)
            {
                //Create mapped list.
                for (int i = 0; i < config.MappedColumns.Count; i++)
                {
                    // The identity column is always included in update so the procedure can find
                    // the row.
                    if ((config.MappedColumns[i].UpdateEnabled) || (config.MappedColumns[i].IsIdentity))
                        L.Add(config.MappedColumns[i]);
                }
                return L;
            }
            else throw new EConfigMissing("Missing config for " + GetType().Name);
        }

        #endregion

        #endregion

        public bool IsDeleted
        {
            get
            {
                return _IsDeleted;
            }
            set
            {
                _IsDeleted = value;
            }
        }

    }
}
