/*
 * Builds a business core that wires a database engine, log, cache and configuration to a
 * micro-core module, then serves as the entry point for login and logout, rights checks and the
 * loading of accounts, countries, currencies, payments, languages, levels and settings. In server
 * mode outside exchange, many lookups go through per-type fast searchers kept on the instance,
 * while other modes build entities straight from the database. Settings objects are loaded lazily,
 * first from the shared cache and then from the database, and are kept on the instance. Cache
 * removals can be deferred: StartCacheRemovalRegistration opens a register, the Register methods
 * fill it, and DoDelayedCacheRemoving flushes it on a background task. Rights checks turn
 * micro-core result codes into exceptions through GetExceptionByResult.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.TempProductReservations;

namespace Quaretix.InShop.BusinessLayer {
    public partial class BusinessCore {
        #region kostruktory
        /// <summary>
        /// Stores the injected collaborators before ConnectMicroCore runs, because that method
        /// passes these same fields on to the micro-core. When a cache is given, its current clear
        /// counter is captured so IsCacheClearedRecently can later tell whether the cache was
        /// cleared after this core was built.
        /// </summary>
        public BusinessCore(DBEngine inDBEngine, LogObject inLogModule, CacheManager inCache, Hashtable configTable, BusinessLayerConfig configObject) {
            _LogModule = inLogModule;
            _DBEngine = inDBEngine;
            _Cache = inCache;
            _ConfigTable = configTable;
            _Config = configObject;
            _MicroCore = ConnectMicroCore();
            if (_Cache != null) _startingCacheClearCounter = _Cache.CacheStateAndStatistics.ClearCacheCounter.Long;
        }

        /// <summary>
        /// Builds a second core on a new DB engine from the same connection string, sharing log,
        /// cache and config table but not this core's engine object. It reconnects to the same
        /// session ID, which throws ESessionDeactivated if that session is no longer active, and
        /// then copies the exchange, import and mode flags so the copy behaves like this core.
        /// </summary>
        public BusinessCore Clone() {
            var dbEngine = new DBEngine(DBEngineMod.ConnectionString);
            var bc=  new BusinessCore(dbEngine, LogModule, Cache, ConfigTable);
            bc.PersonalDataKeyPassword = this.PersonalDataKeyPassword;
            bc.ConnectSession(UserSession.IDSession);
            // If the reconnected session has no nest loaded, one is rebuilt from this core's nest
            // ID; this reads this core's UserSession.UserNest, so that must be non-null here.
            if (bc.UserSession.UserNest == null) bc.UserSession.UserNest = new Nest(bc, UserSession.UserNest.IDNest);
            bc.ExchangeID = this.ExchangeID;
            bc.ExchangeForDataPart = this.ExchangeForDataPart;
            bc.ExchangeAllMode = this.ExchangeAllMode;
            bc.ExportMode = this.ExportMode;
            bc.EditingMode = this.EditingMode;
            bc.ForExchange = this.ForExchange;
            bc.ServerMode = this.ServerMode;
            bc.ImportFromES = this.ImportFromES;
            bc.ImportFromServer = this.ImportFromServer;
            bc.IsAllImportMode = this.IsAllImportMode;
            // The private import start date is copied directly, next to the public import flags.
            bc._dateImportStart = this._dateImportStart;
            bc.IsImport = this.IsImport;

            return bc;
        }
        #endregion
        #region tools+site - proces na pozadi
        /// <summary>
        /// Vraci true, pokud v Core doslo k vyprazdneni cache
        /// </summary>
        public bool IsCacheClearedRecently {
            // Compares the live clear counter with the value taken in the constructor; for
            // example, a start value of 3 and a current value of 4 gives true. _Cache is read
            // without a null check, so this needs a core built with a cache.
            get {
                return _Cache.CacheStateAndStatistics.ClearCacheCounter.Long > _startingCacheClearCounter;
            }
        }

        /// <summary>
        /// Metoda StartCacheRemovalRegistration zaregistruje, ze se dalsi entity, zpracovane v coru, maji odstranit z cache pozdeji.
        /// </summary>
        public void StartCacheRemovalRegistration() {
            // Deferral opens only in server mode outside exchange and editing, when it is enabled
            // and not already open. A second call while a register is open leaves it untouched, so
            // types gathered so far are kept. The list keeps registration order and the dictionary
            // gives a fast duplicate check.
            if (ServerMode && !ForExchange && !EditingMode && IsDelayedCacheRemovingEnabled && !IsCacheRemovingDelayed) {
                _typesForCacheRemoving = new List<string>();
                _typesForCacheRemovingTable = new Dictionary<string, bool>();
                _isCacheRemovingDelayed = true;
            }
        }
        /// <summary>
        /// Vraci true, pokud je odstranovani z cache odlozeno
        /// </summary>
        public bool IsCacheRemovingDelayed {
            get {
                return _isCacheRemovingDelayed;
            }
        }

        /// <summary>
        /// Switch read by StartCacheRemovalRegistration; turning it off does not close a register
        /// that is already open.
        /// </summary>
        public bool IsDelayedCacheRemovingEnabled {
            get {
                return _isDelayedCacheRemovingEnabled;
            }
            set {
                _isDelayedCacheRemovingEnabled = value;
            }
        }
        /// <summary>
        /// Metoda ukonci proces odlozeneho odstranovani zaznamu z cache.
        /// </summary>
        public void DoDelayedCacheRemoving() {
            // The list is copied to an array before the task starts, so the background removal
            // works on a snapshot that is not affected by the fields being cleared just below.
            if (_isCacheRemovingDelayed && _typesForCacheRemoving!=null && _typesForCacheRemoving.Count>0) {
                string[] typesToRemove = _typesForCacheRemoving.ToArray();
                // Removal runs on the thread pool and this method does not wait for it; failures
                // inside it are only logged by RemoveFromCacheAllByTypes.
                Task.Run(() => RemoveFromCacheAllByTypes(Cache, typesToRemove));
            }
            // The register is closed whether or not anything was flushed, so later
            // RegisterTypesForCacheRemoving calls are dropped until StartCacheRemovalRegistration
            // runs again.
            _typesForCacheRemoving = null;
            _typesForCacheRemovingTable = null;
            _isCacheRemovingDelayed = false;
        }

        /// <summary>
        /// staticka metoda odstrani vsechny polozky z cache, jejichz type je v poli a pod objektovymi typy. Tato metoda je threadsafe, nepracuje s promennymi instance
        /// </summary>
        internal static void RemoveFromCacheAllByTypes(CacheManager cacheManager, string[] cacheTypes) {
            // A null cache, a null array or an empty array makes this a no-op. Any exception from
            // the removal is written to the cache's file log, together with the joined type list,
            // and then swallowed, so it never reaches the caller or the background task.
            if (cacheManager != null && cacheTypes != null && cacheTypes.Length != 0) {
                try {
                    cacheManager.RemoveAllByObjectTypes(cacheTypes);
                } catch (Exception ex) {
                    cacheManager.WriteMessageToFileLog(string.Format("Error removing by types: {0}", String.Join(",", cacheTypes)));
                    cacheManager.WriteMessageToFileLog(ex.ToString());
                }
            }
        }
        /// <summary>
        /// metoda pro registraci typu do registru pro odstranovani z cache.
        /// </summary>
        internal void RegisterTypeForCacheRemoving(Type type) {
            // Builds two cache type keys from the type's full name, one ending in "__" and one in
            // "_&_". For a type whose ToString gives A.B this yields "$$__A.B__" and "$$__A.B_&_",
            // and both are registered so that both key forms are removed later.
            List<string> types = new List<string>();
            string item =string.Format("$$__{0}__", type.ToString());
            types.Add(item);
            item = string.Format("$$__{0}_&_", type.ToString());
            types.Add(item);
            RegisterTypesForCacheRemoving(types.ToArray());
        }
        /// <summary>
        /// Pridani typu do poli a tabulky vsech registrovanych
        /// </summary>
        internal void RegisterTypesForCacheRemoving(string[] cacheTypes) {
            // Types are recorded only while a register is open, meaning the list is non-null;
            // otherwise they are dropped. The table check keeps each key once, so registering the
            // same type twice adds nothing.
            if (this._typesForCacheRemoving!=null) {
                foreach (var ct in cacheTypes) {
                    if (!this._typesForCacheRemovingTable.ContainsKey(ct)) {
                        this._typesForCacheRemoving.Add(ct);
                        this._typesForCacheRemovingTable.Add(ct, true);
                    }
                }
            }
        }
        #endregion
        #region modul PriceModule
        /// <summary>
        /// Created on first access with this core as owner and kept until ReleasePriceModule clears
        /// it; PriceModuleCreated lets callers test for it without forcing creation.
        /// </summary>
        public PriceModule PriceModule {
            get {
                   if (_PriceModule == null) _PriceModule = new PriceModule(this);
                    return _PriceModule;
            }
        }

        public bool PriceModuleCreated {
            get {
                return _PriceModule != null;
            }
        }

        public Country DefaultCountry {
            get {
                return _DefaultCountry;
            }
            // Changing the country asks an already created price module to refresh its VAT
            // country; if no module exists yet, nothing is refreshed here.
            set {
                _DefaultCountry = value;
                if (_PriceModule != null) _PriceModule.RefreshVatCountry(true);
            }
        }

        /// <summary>
        /// Dropping the reference makes the next PriceModule access build a new module.
        /// </summary>
        public void ReleasePriceModule() {
            _PriceModule = null;
        }
        #endregion

        #region ConfigTable
        public Hashtable ConfigTable {
            get {
                return _ConfigTable;
            }
        }
        #endregion
        #region XmlFeedSettings
        /// <summary>
        /// Built once per core on first access and not stored in the shared cache, unlike the
        /// delivery and order settings below.
        /// </summary>
        public XmlFeedSettings XmlFeedSettings {
            get {
                if (_XmlFeedSettings == null) {
                    _XmlFeedSettings = new XmlFeedSettings(this);
                }
                return _XmlFeedSettings;
            }
        }
        #endregion
        #region XmlFeedMode
        public bool XmlFeedMode {
            get {
                return _XmlFeedMode;
        }
            set {
                _XmlFeedMode = value;
            }
        }
        #endregion
        #region podpora nastaveni session - Login + LogOut
        /// <summary>
        /// One session per core: a second login without LogOut throws EUserAlreadyLogin with the
        /// user name in the message. If the Session constructor throws, _Session stays null and
        /// another login can be tried.
        /// </summary>
        public Session Login(string inpUserName, string inpPassword) {
            if (_Session == null) {
                _Session = new Session(inpUserName, inpPassword, this);
                return _Session;
            }
            else throw new EUserAlreadyLogin("userName=" + inpUserName);
        }
        /// <summary>
        /// prihlasi do session daneho uzivatele
        /// </summary>
        public Session Login(Account account ) {
            // Same single-session rule as the name and password overload; account.Username is read
            // only for the exception message.
            if (_Session == null) {
                _Session = new Session(account, this);
                return _Session;
            }
            else throw new EUserAlreadyLogin("userName=" + account.Username);
        }
#endregion      
        #region podpora prepinani nastaveni
        public bool ImportFromServer {
            get {
                return _ImportFromServer;
            }
            set {
                _ImportFromServer = value;
            }
        }

        public bool ImportFromES{ get; set; }

        public bool GenerateAutoFriendlyNameDisabled {
            get {
                return _GenerateAutoFriendlyNameDisabled;
            }
            set {
                _GenerateAutoFriendlyNameDisabled = value;
            }
        }

        public DateTime DateLastOrdersDownloaded {
            get {
                return _DateLastOrdersDownloaded;
            }
            set {
                _DateLastOrdersDownloaded = value;
            }
        }

        /// <summary>
        /// Stamps the session with the local logout time, deactivates it and saves it before
        /// releasing it, so a later ConnectSession that reads it back as inactive throws
        /// ESessionDeactivated. Calling this without a session throws EUserNotLogin.
        /// </summary>
        public void LogOut() {
            if (_Session != null) {
                _Session.LoggedOut = DateTime.Now;
                _Session.Active = false;
                _Session.Save();
                _Session = null;
            } else throw new EUserNotLogin();
        }
        /// <summary>
        /// Passes no inner exception, which only makes a difference for ACCOUNT_INVALID_PASSWORD.
        /// </summary>
        public Exception GetExceptionByResult(RESULT_STATE result) {
            return GetExceptionByResult(result,null);
        }

        /// <summary>
        /// Maps a micro-core result code to an exception for the caller to throw; it does not throw
        /// by itself. The codes for user object not found, inactive user, missing function class
        /// and inactive group all share EdbItmNotExists, so a catch of that type handles all of
        /// them. Unlisted codes, including OK, give a plain Exception.
        /// </summary>
        public Exception GetExceptionByResult(RESULT_STATE result, Exception InnerException) {
            Exception genException=null;
            switch (result) {
                case RESULT_STATE.SQL_ERROR:
                    // For SQL errors, the micro-core's last exception is reused as it is when it
                    // already is an ESQLError; otherwise it becomes the inner exception of a new
                    // one.
                    if (_MicroCore.LastException is ESQLError) {
                        genException = _MicroCore.LastException;
                    } else {
                        genException=new ESQLError(null, _MicroCore.LastException);
                    }
                    break;
                case RESULT_STATE.ACCOUNT_NOT_FOUND:
                    genException=new EAccountNotFound();
                    break;
                case RESULT_STATE.ACCOUNT_INVALID_PASSWORD:
                    // Only this case uses the inner exception supplied by the caller.
                    genException=new EInvalidPassword(InnerException);
                    break;
                case RESULT_STATE.ACCOUNT_DISABLED:
                    genException=new EDisabledAccount();
                    break;
                case RESULT_STATE.ACCOUNT_HAS_NOT_RIGHT:
                    genException=new EAccountHasNotRight();
                    break;
                case RESULT_STATE.ACCOUNT_ALREADY_EXISTS:
                    genException=new EAccountAlreadyExists();
                    break;
                case RESULT_STATE.OBJECT_ALREADY_EXISTS:
                    genException=new EObjectAlreadyExists();
                    break;
                case RESULT_STATE.USR_OBJECT_NOT_FOUND:
                    genException=new EdbItmNotExists();
                    break;
                case RESULT_STATE.OBJECT_OLD_VERSION:
                    genException=new EObjectOldVersion();
                    break;
                case RESULT_STATE.DUPLICATED_DEFINED_UID:
                    // Duplicate external IDs also carry the micro-core's last exception as the
                    // inner exception.
                    genException=new EDuplicatedExternalID(null, _MicroCore.LastException);
                    break;
                case RESULT_STATE.USER_INACTIVE:
                    genException=new EdbItmNotExists();
                    break;
                case RESULT_STATE.FUNCTION_CLASS_NOT_FOUND:
                    genException=new EdbItmNotExists();
                    break;
                case RESULT_STATE.GROUP_INACTIVE:
                    genException=new EdbItmNotExists();
                    break;
                case RESULT_STATE.TEMPLATE_USAGE_TYPE_NOT_FOUND:
                    genException = new ETemplateUsageTypeNotFound();
                    break;
                default:
                    genException= new Exception();
                    break;
            }
            return genException;
        }

        #endregion
        #region podpora prepnuti priznaku pro ISObject

        public void MarkDeletedISObjectAsChanged(string uid, ISObjectTypeEnum isObjectType, Nest changedByNest) {
            // Touches only rows already flagged deleted that match both the external ID and the
            // object type, setting the changing nest and the database server's current time.
            string cmdText = "update ISObject Set intChangedByNest=@intChangedByNest, datChangedOn=GetDate() where strExternalID=@strExternalID and bitIsDeleted=1 and intIDISObjectType=@intISObjectType";
            
            DBEngineMod.ExecuteNonQuery("MarkDeletedISObjectAsChanged",
                CommandType.Text, 
                cmdText, 
                new SqlParameter("intChangedByNest", changedByNest.IDNest ),
                new SqlParameter("strExternalID", uid ),
                new SqlParameter("intISObjectType", (int)isObjectType ));
        }

        #endregion
        #region podpora Account
        public Account GetAccount(int inpAccountID) {
            return new Account(this, inpAccountID);
        }

        public Account GetCustomer(string UniqueID) {
            // Looks up an account by the given unique ID and turns the not-found exception into
            // null; GetPrototypAccount relies on that null to decide whether to create one.
            try {
                return new Account(this, UniqueID, 1, true);
            } catch (EdbItmNotExists) {
                return null;
            }
        }
        #endregion
        #region ICountry

        public Country GetCountry(int inpCountryID) {
            // In server mode outside exchange, or in XML feed mode, the country comes from the
            // fast searcher built over all countries; otherwise a new Country is loaded from the
            // database on each call.
            if (_ServerMode && (!_ForExchange || XmlFeedMode)) {
                var searcher = this.GetFastSearcher<Country>();
                return searcher.FindByPrimaryKey(inpCountryID);
            } else {
                return new Country(this, inpCountryID);
            }
        }

        public Country GetCountryByExternalID(string CountryID) {
            try {
                // Scoped to the current session's nest, so a session must be logged in or
                // connected; a missing country yields null.
                return new Country(this, CountryID,UserSession.UserNest.IDNest,true);
            } catch (EdbItmNotExists) {
                return null;
            }
        }
        #endregion
        #region podpora Account
        public Account CreateAccount() {
            return new Account(this);
        }
        #endregion
        #region podpora Firem
        public Firm CreateFirm() {
            // Checks the current account against function 14 before handing out a new, unsaved
            // firm. A missing right throws EAccountHasNotRight, and a failed micro-core check
            // throws the mapped exception instead.
            if (UserHasRightToFunctionExecute(14)) {
                return new Firm(this);
            } else {
                throw new EAccountHasNotRight();
            }
        }
        #endregion
        #region podpora entity Subject
        public Subject CreateSubject() {
            // Same pattern as CreateFirm, using function 10.
            if (UserHasRightToFunctionExecute(10)) {
                return new Subject(this);
            } else {
                throw new EAccountHasNotRight();
            }
        }
        #endregion
        #region podpora Role
        public Role GetRole(EnumRole IDRole) {
            // Only the customer role is memoized on the instance; other roles are loaded again on
            // every call. The first customer load fills custRole, and later calls return that same
            // object.
            if (IDRole == EnumRole.CUSTOMER && custRole != null) return custRole;
            else {
                Role retRec = new Role(this, IDRole);
                if (IDRole == EnumRole.CUSTOMER) custRole = retRec;
                return retRec;
            }
        }
        #endregion
        #region podpora ReadOrdernumberClass
        public void ReadOrdernumberClass() {
            // Loads the ORDERSETTINGS global section and replaces the order number constructor
            // with one built from it on every call.
            GlobalSettSection tmpSection=new GlobalSettSection(this, "ORDERSETTINGS");
            _OrderNumber=new OrderNumberConstructor(tmpSection);
        }
        #endregion
        #region podpora Firem
        public Firm GetFirm(int IDFirm) {
            Firm retRec = new Firm(this, IDFirm);
            // The firm is loaded first because the check needs its ISObject ID; this is an
            // object-level check with function 15, unlike the function-level check in CreateFirm.
            if(CheckRights(15, retRec.IDISObject)) {
                return retRec;
            } else {
                throw new EAccountHasNotRight();
            }
        }
        #endregion
        #region podpora Account
        public Account GetAnonymousAccount(){
            // Loads the account whose user name is the ANONYMOUS_USER constant; GetPrototypAccount
            // returns it when no prototype criteria are given.
            return new Account(this, ANONYMOUS_USER);
        }

        /// <summary>
        /// returns Account for given exact username 
        /// </summary>
        public Account GetAccount(string UserName){
            // Not-found exceptions are not caught here, unlike GetCustomer.
            return new Account(this,UserName);
        }

        /// <summary>
        /// returns first account for given altuserName (eq. FaceBook name, Google id and altusername)
        /// </summary>
        public Account GetAccountByAltUserName(string AltUserName){
            return new Account(this, AltUserName,true);
        }

        /// <summary>
        /// A group ID of zero or below means no group, so the list stays empty; creation of a
        /// missing prototype is enabled through the next overload.
        /// </summary>
        public Account GetPrototypAccount(int IDAccountGroup, double personalDiscount, int IDPriceList) {
            List<AccountGroup> AccountGroups = new List<AccountGroup>();

            if (IDAccountGroup > 0) {
                AccountGroup accGroup = GetAccountGroup(IDAccountGroup);
                AccountGroups.Add(accGroup);
            }

            return GetPrototypAccount(AccountGroups,personalDiscount,IDPriceList);
        }

        public Account GetPrototypAccount(List<AccountGroup> AccountGroups, double personalDiscount, int IDPriceList) {
            return GetPrototypAccount(AccountGroups, personalDiscount, IDPriceList,true);
        }

        /// <summary>
        /// metoda pokusi se najit prototypovy ucet pres interni pole a nastaveni personal discount
        /// v pripade nenalezeni je v metode pokus o vytvoreni
        /// </summary>
        public Account GetPrototypAccount(List<AccountGroup> AccountGroups, double personalDiscount, int IDPriceList, bool createIfNotExists) {
            // With no groups, no positive discount and no positive price list, the anonymous
            // account stands in for a prototype and nothing is created.
            if ((AccountGroups==null || AccountGroups.Count == 0) && personalDiscount <= 0 && IDPriceList<=0) {
                return GetAnonymousAccount();
            } else {
                if (AccountGroups == null) AccountGroups = new List<AccountGroup>();

                #region sestaveni zakladni jmeno
                // The name encodes the inputs, so the same combination always maps to the same
                // account. Groups 3 and 7 with price list 5 give "PROTOTYP__3_7_PL5". Group order
                // matters, so the same groups in another order give a different name.
                string Username = "PROTOTYP_";
                foreach (var accGroup in AccountGroups) {
                    Username += "_" + accGroup.IDAccountGroup;
                }

                if (IDPriceList >0 ) {
                    Username += "_PL" + IDPriceList.ToString();
                }


                if (personalDiscount > 0) {
                    // The "#0.#" format keeps at most one decimal and uses the current culture's
                    // separator; a discount of 12.34 is written as 12.3, so discounts that differ
                    // only after the first decimal share one account.
                    Username += "_D" + personalDiscount.ToString("#0.#");
                }
                #endregion
                // Looks the prototype up by its generated name used as unique ID; a miss gives
                // null.
                Account retAccount = GetCustomer(Username);

                // Both operands of the non-short-circuit & are evaluated, but creation happens
                // only when nothing was found and creation is allowed; with createIfNotExists
                // false, a missing prototype returns null.
                if (retAccount == null & createIfNotExists) {
                    retAccount = CreateAccount();
                    // The new account is made built-in, disabled and excluded from exchange, with
                    // its own name as external ID and password, so a later call finds it again by
                    // that name.
                    retAccount.IDRole = 1;
                    retAccount.Username = Username;
                    retAccount.ISObject.ExternalID = Username;
                    retAccount.ISObject.AssignAsBultIn();
                    retAccount.Password = Username;
                    retAccount.ISObject.ExchangeDisabled = true;
                    retAccount.Disabled=true;
                    retAccount.Note = "prototypovy ucet, neni urcen k nakupovani";
                    retAccount.InternalNote = "prototypovy ucet, neni urcen k nakupovani";
                    //nedam mu uzivatelsky kontakt, mel by nahodit uzivatel systemu obchodu

                    //pridam skupiny
                    foreach (var accGroup in AccountGroups) retAccount.AddAccountGroup(accGroup);
                    //nastavim personal discount
                    if(personalDiscount>0) retAccount.PersonalDiscount = personalDiscount;
                    //nastavim PreSelect cenika
                    if (IDPriceList>0) retAccount.PreSelectPriceList = GetPriceList(IDPriceList);

                    //ulozim a vratim
                    retAccount.Save();
                }
                // Returns the found account, the newly saved one, or null when creation was not
                // allowed.
                return retAccount;
            }
        }

        public Account GetAccount(string ProviderName, Account.EnumProviderID ProviderID) {
            // Provider NONE falls back to the plain user name lookup, which lets not-found
            // exceptions through; for any other provider both not-found exception types are
            // swallowed and null is returned.
            if (ProviderID == Account.EnumProviderID.NONE) return GetAccount(ProviderName);
            else {
                Account retAccount = null;
                try {
                    retAccount = new Account(this, ProviderName, (short)ProviderID);
                } catch (EdbItmNotExists) {

                } catch (EAccountNotFound) {

                }
                return retAccount;
            }
        }

        private void CheckRightsToGetFunction(int IDISobject, int FunctionRead, int FunctionUpdate, bool ForUpdate) {
            int FuncNum = FunctionRead;
            if (ForUpdate) {
                FuncNum = FunctionUpdate;
            }
        }
        #endregion
        #region podpora entity Subject
        public Subject GetSubject(int IDSubject) {
            // Loads the subject first because the object-level check with function 16 needs its
            // ISObject ID.
            Subject retSubject = new Subject(this, IDSubject);
            if (CheckRights(16, retSubject.IDISObject)) {
                return retSubject;
            } else {
                throw new EAccountHasNotRight();
            }
        }
        #endregion

        #region metody ke skupine Nest
        private MicroCoreModule ConnectMicroCore() {
            // Must run after the constructor has assigned the DB engine, log, cache and config
            // table, because it passes these fields to the micro-core.
            return new MicroCoreModule(_DBEngine, _LogModule, _Cache, _ConfigTable);
        }

        /// <summary>
        /// vrati nest s danym identifier. pokud neexistuje null.
        /// </summary>
        public Nest GetNest(string NestIdentity) {
            // A nest that does not exist yields null instead of an exception.
            try {
                return new Nest(this, NestIdentity);
            } catch (EdbItmNotExists) {
                return null;
            }
        }
        /// <summary>
        /// vytvori zaznam Nest v databazi s danym identifikatorem
        /// </summary>
        public Nest CreateNest(string NestIdentity) {
            // Saves at once, so the nest exists in the database when it is returned.
            Nest retNest = new Nest(this);
            retNest.TextID = NestIdentity;
            retNest.Save();
            return retNest;
        }
        #endregion
        #region metody ke skupine Session
        public Session ConnectSession(int SessionID) {
            // Non-forced connect: throws ESessionAlreadyConnected if this core already holds a
            // session.
            return ConnectSession(SessionID, false);
        }
        public Session ConnectSession(int SessionID, bool force) {
            // With force, the session is loaded and replaces the current one only if it is active;
            // an inactive session throws ESessionDeactivated and leaves the current session
            // unchanged.
            if (_Session == null || force) {
                Session retSession = new Session(this, SessionID);
                if (retSession.Active)
                    _Session = retSession;
                else
                    throw new ESessionDeactivated();
                return retSession;
            }
            else throw new ESessionAlreadyConnected();
        }

        #endregion
        #region overeni opravneni

        /// <summary>
        /// overi zda ma uzivatel opravneni na nekterou z danych funkci - spusti se vyjimka v pripade, ze funkce neexistuje
        /// </summary>
        /// <param name="functionNames">funkce</param>
        /// <returns>vraci true, pokud ma uzivatel opravneni alespon na jednu z funkci.</returns>
        public bool UserHasRightToAnyOfFunctionsExecute(string[] functionNames) {
            // Checks names in order and stops at the first one granted, so an unknown name after a
            // granted one is never reached, while an unknown name before any grant throws
            // EInvalidFunctionName. An empty array returns false.
            foreach (var funcName in functionNames) {
                bool hasRight = UserHasRightToFunctionExecute(UserSession.UserAccount, funcName);
                if (hasRight) return true;
            }
            return false;
        }
        /// <summary>
        /// overi zda ma uzivatel opravneni na danou funkci - spusti se vyjimka v pripade, ze funkce neexistuje
        /// </summary>
        /// <param name="functionName">funkce</param>
        /// <returns>vraci true, pokud ma uzivatel opravneni na funkci.</returns>
        public bool UserHasRightToFunctionExecute(string functionName){
            // Checks the account of the current session, so a session must be connected.
            return UserHasRightToFunctionExecute(UserSession.UserAccount,functionName);
        }
        /// <summary>
        /// overi zda ma uzivatel opravneni na danou funkci - spusti se vyjimka v pripade, ze funkce neexistuje
        /// </summary>
        /// <param name="functionName">funkce</param>
        /// <returns>vraci true, pokud ma uzivatel opravneni na funkci.</returns>
        public bool UserHasRightToFunctionExecute(Account account, string functionName){
            bool retValue = false;
            // The name is resolved to a function class first, and an unknown name throws instead
            // of returning false. A non-OK micro-core result is converted and thrown, so false
            // always means the check ran and the right is absent.
            FunctionClass functionClass=GetFunction(functionName);
            if (functionClass==null){
                throw new EInvalidFunctionName(functionName);
            }

            RESULT_STATE ret = _MicroCore.Users.Rights.RightsChecking.CheckRightsFunctionExecute(account.IDAccount, functionClass.IDFunctionClass, ref retValue);
            if (ret != RESULT_STATE.OK) throw GetExceptionByResult(ret);
            return retValue;
        }
        /// <summary>
        /// overi zda ma uzivatel opravneni na danou funkci
        /// </summary>
        /// <param name="Function">cislo funkce</param>
        /// <returns>vraci true, pokud ma uzivatel opravneni na funkci.</returns>
        public bool UserHasRightToFunctionExecute(int Function) {
            bool retValue = false;
            // Numeric overload: no name lookup; it checks the session's account ID directly
            // against the function number.
            RESULT_STATE ret=_MicroCore.Users.Rights.RightsChecking.CheckRightsFunctionExecute(UserSession.IDAccount, Function, ref retValue);
            if (ret != RESULT_STATE.OK) throw GetExceptionByResult(ret);
            return retValue;
        }
        internal bool CheckRights(int Function, int IDISObject) {
            bool retValue = false;
            // Object-level variant: asks whether the current account may run the function on the
            // given ISObject, throwing the mapped exception on a non-OK result.
            RESULT_STATE ret=_MicroCore.Users.Rights.RightsChecking.CheckRightsFunctionExecuteToISObject(UserSession.IDAccount, Function, IDISObject, ref retValue);
            if (ret != RESULT_STATE.OK) throw GetExceptionByResult(ret);
            return retValue;
        }
        #endregion

        #region podpora FunctionClass
        public FunctionClass CreateFunctionClass() {
            FunctionClass retFunc = null;
            retFunc = new FunctionClass(this);
            return retFunc;
        }
        public FunctionClassCollection GetFunctions() {
            FunctionClassCollection retFuncs = null;
            // Returns the collection named "functions" with no filter applied here.
            retFuncs = new FunctionClassCollection(this, "functions");
            return retFuncs;
        }
        #endregion

        #region ILanguage
        public LanguageCollection  GetLanguages(){
            LanguageCollection retRecs=null;
            // The language fast searcher in GetFastSearcher is built from this "EnabledLanguages"
            // collection.
            retRecs=new LanguageCollection(this,"EnabledLanguages");
            return retRecs;
        }
        #endregion

        #region ISObject
        public ISObjectBase GetObjectByType(ISObjectTypeEnum type, int ID) {
            // Only accounts, subjects and roles are supported, and for roles the ID is cast to
            // EnumRole. Subject lookups carry the object-level rights check of GetSubject; account
            // lookups do not. Any other type throws.
            switch (type) {
                case ISObjectTypeEnum.ACCOUNT:
                    return GetAccount(ID);
                case ISObjectTypeEnum.SUBJECT:
                    return GetSubject(ID);
                case ISObjectTypeEnum.ROLE:
                    return GetRole((EnumRole)ID);
            }
            throw new Exception("Object Type not supported");
        }
        #endregion

        #region ICountry

        public CountryCollection GetEnabledCountries() {
            // Adds a filter on the configured IsDisabled constraint with "not equal 1" and limits
            // texts to the current language, so any value other than 1 passes.
            CountryCollection retRecs = new CountryCollection(this, "EnabledCountries");
            WhereFilterValue filter = retRecs.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint("IsDisabled"));
            filter.CompareOperator = EnumCompareOperator.NOT_EQUAL;
            filter.Value = 1;
            retRecs.DynamicSql.ForCurrentLang = true;
            return retRecs;
        }
        public CountryCollection GetCountries(){
            CountryCollection retRecs=null;
            retRecs=new CountryCollection(this,"Countries");
            return retRecs;
        }
        public Country CreateCountry() {
            return new Country(this);
        }
        #endregion

        #region ICurrency
        public CurrencyCollection GetCurrencies() {
            CurrencyCollection retRecs = null;
            // No filter is added here; exchange and export modes are switched off on its dynamic
            // SQL. The currency fast searcher is built from this collection.
            retRecs = new CurrencyCollection(this, "EnabledCurrencies");
            retRecs.DynamicSql.ForExchange = false;
            retRecs.DynamicSql.ExportMode = EnumExportMode.NONE;
            return retRecs;
        }
        public Currency CreateCurrency() {
            return new Currency(this);            
        }
        public Currency GetCurrency(int IDCurrency) {
            // Uses the fast searcher in server mode outside exchange or in XML feed mode; on the
            // database path any exception from loading, not only not-found, becomes null.
            if (_ServerMode && (!_ForExchange || XmlFeedMode)) {
                var searcher = this.GetFastSearcher<Currency>();
                return searcher.FindByPrimaryKey(IDCurrency);
            } else {
                try {
                    return new Currency(this, IDCurrency);
                } catch {
                    return null;
                }
            }

        }

        #endregion

        #region IPayment
        public PaymentMethod CreatePaymentMethod() {
            return new PaymentMethod(this);
        }
        public PaymentMethod GetPaymentMethod(int IDPayment) {
            // Unlike GetCountry and GetCurrency, XML feed mode does not enable the fast searcher
            // here, and on the database path not-found exceptions reach the caller.
            if (_ServerMode && !_ForExchange) {
                var searcher = this.GetFastSearcher<PaymentMethod>();
                return searcher.FindByPrimaryKey(IDPayment);
            } else {
                return new PaymentMethod(this, IDPayment);
            }
        }

        public PaymentMethod GetPaymentMethod(string UniqueID) {
            // Same mode rule as the ID overload, but on the database path a not-found lookup
            // returns null.
            if (_ServerMode && !_ForExchange) {
                var searcher = this.GetFastSearcher<PaymentMethod>();
                return searcher.FindByExternalID(UniqueID);
            } else {
                try {
                    return new PaymentMethod(this, UniqueID, 1, true);
                } catch (EdbItmNotExists) {
                    return null;
                }
            }
        }

        public PaymentMethodCollection GetPayments(bool OnlyEnabled){
            var prototyp=new PaymentMethodCollection(this, "Payments");
            // With OnlyEnabled, a filter PaymentMethodEnabled equal to 1 is put on the view filter
            // and the resulting view is returned; otherwise the unfiltered collection is returned.
            // The fast searcher uses the unfiltered form, so disabled methods can still be found
            // by ID.
            if (OnlyEnabled) {
                ConstraintDef cd=prototyp.BusinessCore.Config.GetConstraint("PaymentMethodEnabled");
                WhereFilterValue valueFiler=prototyp.ViewFilter.FilterRoot.AddFilterValue(cd);
                valueFiler.CompareOperator = EnumCompareOperator.EQUAL;
                valueFiler.Value = 1;
                return (PaymentMethodCollection)prototyp.GetView();
            } else
                return prototyp;
        }
        #endregion

        #region ISStoreroom

        public StoreroomCollection GetStorages() {
            StoreroomCollection retRecs = new StoreroomCollection(this, "Storerooms");

            return retRecs;
        }
        #endregion

        #region DeliverySettings
        public DeliverySetting DeliverySettings{
            get{
                // Lookup order: instance field, then the shared cache entry "DeliverySettings",
                // then a fresh load that is also stored in the cache for other cores using it. The
                // as cast turns an entry of another type into null, which causes a reload.
                if (_DeliverySettings == null && Cache != null) _DeliverySettings = Cache.Get("DeliverySettings", "") as DeliverySetting;
                if (_DeliverySettings == null) {
                    _DeliverySettings = new DeliverySetting(this, false);
                    if (Cache != null) Cache.Add("DeliverySettings", "",_DeliverySettings,0,0,0,0,0,1,12);
                }
                return _DeliverySettings;
            }
        }

        #endregion
        #region TempProductReservationsSettings
        public TempProductReservationsSettings TempProductReservationsSettings {
            get {
                if (_TempProductReservationsSettings == null) {
                    if (Cache != null) {
                        object cacheObject = Cache.Get("TempProductReservationsSettings", "");
                        // Same order as DeliverySettings: instance field, shared cache entry with
                        // an explicit type check, then a fresh load that is put into the cache.
                        if (cacheObject != null && cacheObject is TempProductReservationsSettings) {
                            _TempProductReservationsSettings = cacheObject as TempProductReservationsSettings;
                        }
                    }
                    if (_TempProductReservationsSettings == null) {
                        _TempProductReservationsSettings = new TempProductReservationsSettings(this,true);
                        if (Cache != null) Cache.Add("TempProductReservationsSettings", "", _TempProductReservationsSettings, 0, 0, 0, 0, 0, 1, 12);
                    }
                }
                return _TempProductReservationsSettings;
            }
        }
        #endregion
        #region DeliveryTimeSettings
        public DeliveryTimeSetting DeliveryTimeSettings{
            get{
                if (_DeliveryTimeSettings == null) {
                    if (Cache != null) {
                        // An entry of another type is ignored, so the settings are loaded from the
                        // database and added to the cache.
                        object cacheObject = Cache.Get("DeliveryTimeSettings", "");
                        if (cacheObject != null && cacheObject is DeliveryTimeSetting) _DeliveryTimeSettings = cacheObject as DeliveryTimeSetting;
                    }
                    if (_DeliveryTimeSettings == null) {
                        _DeliveryTimeSettings = new DeliveryTimeSetting(this, true);
                        if (Cache != null) Cache.Add("DeliveryTimeSettings", "", _DeliveryTimeSettings,0,0,0,0,0, 1, 12);
                    }
                }
                return _DeliveryTimeSettings;
            }
        }
        #endregion
        #region OrderSettings
        public OrderSetting OrderSettings {
            get {
                if (_OrderSettings == null) {
                    if (Cache != null) {
                        // Same cache-first pattern; a fresh OrderSetting is stored in the cache so
                        // later cores can reuse it.
                        object cacheObject = Cache.Get("OrderSettings", "");
                        if (cacheObject != null && cacheObject is OrderSetting) _OrderSettings = cacheObject as OrderSetting;
                    }
                    if (_OrderSettings == null) {
                        _OrderSettings = new OrderSetting(this);
                        if (Cache != null) Cache.Add("OrderSettings", "", _OrderSettings,0,0,0,0,0, 1, 12);
                    }
                }
                return _OrderSettings;
            }
        }
        #endregion
        #region AutoGrouping
        /// <summary>
        /// vrati, zda je povoleno automaticke grupovani produktu.
        /// </summary>
        public bool AutoGroupingEnabled {
            get {
                // Computed once and memoized in the nullable field. It is set to false before
                // reading, so a missing section, a missing Options subsection or a non-bool value
                // all settle as false and are not read again.
                if (_autoGroupingEnabled.HasValue) return _autoGroupingEnabled.Value;
                else {
                    _autoGroupingEnabled = false;
                    if (AutoGroupingSection == null) {
                        return false;
                    } else {
                        string optionsXML_Specif = "Options";
                        GlobalSettSubSection subSect = AutoGroupingSection.FindSubSection(optionsXML_Specif);
                        if (subSect == null) return false;
                        // Only a boxed bool changes the result; any other value or null leaves the
                        // false already stored.
                        object option = subSect.GetSettValue("Enabled", false);
                        if (option != null) {
                            if (option is bool) _autoGroupingEnabled = (bool)option;
                        }
                        return _autoGroupingEnabled.Value;
                    }
                }
            }
        }

        /// <summary>
        /// private pristup k nastaveni autorgrouipng sekce v databazi
        /// </summary>
        private GlobalSettSection AutoGroupingSection {
            get {
                // A separate loaded flag is kept so that a null result, meaning no Autogrouping
                // section, is also remembered and not fetched again.
                if (!_autoGroupingSectionLoaded) {
                    _autoGroupingSection = GetGlobalSettSection("Autogrouping");
                    _autoGroupingSectionLoaded = true;
                }
                return _autoGroupingSection;
            }
        }

        #endregion
        #region ILanguage
        public Language CreateNewLanguage() {
            return new Language(this);
        }

        /// <summary>
        /// Drops the searcher for T so the next GetFastSearcher&lt;T&gt; builds it again from its
        /// source collection; a missing dictionary or entry is ignored.
        /// </summary>
        private void RemoveFastSearcher<T>() where T : ISObjectBase{
            if (_fastSearchers != null) {
                if (_fastSearchers.ContainsKey(typeof(T))) {
                    _fastSearchers.Remove(typeof(T));
                }
            }
        }

        private FastSearcheableCollection<T> GetFastSearcher<T>() where T : ISObjectBase ,new() {
            // Keeps one searcher per entity type for the life of this core, so entities changed
            // after it was built are not seen until RemoveFastSearcher is called. The dictionary
            // is created on first use.
            if (_fastSearchers == null) _fastSearchers = new Dictionary<Type, object>();
            object searcherObject;
            if (_fastSearchers.TryGetValue(typeof(T), out searcherObject)) {
                if (searcherObject !=null && searcherObject is FastSearcheableCollection<T>) {
                    return (FastSearcheableCollection<T>)searcherObject;
                }
            }
            BasicCollection col = null;
            // The source collection is chosen by the lower-cased simple type name, and a type
            // outside this list throws NotImplementedException. Payments, delivery methods and
            // properties are taken unfiltered, through the false argument.
            switch (typeof(T).Name.ToLower()) {
                case "language":
                    col = GetLanguages();
                    break;
                case "pricelist":
                    col = GetPriceLists();
                    break;
                case "currency":
                    col = GetCurrencies();
                    break;
                case "country":
                    col = GetCountries();
                    break;
                case "paymentmethod":
                    col = GetPayments(false);
                    break;
                case "deliverymethod":
                    col = GetDeliveryMethods(false);
                    break;
                case "property":
                    col = GetProperties(false);
                    break;
                case "manufacturer":
                    col = GetManufacturers();
                    break;
                case "storeroom":
                    col = GetStorerooms();
                    break;
                case "level":
                    col = new AllLevelCollection(this, "AllLevelsCollection");
                    break;
                case "genericgroup":
                    col = GetGenericGroups(null);
                    break;
                default:
                    throw new NotImplementedException();
            }

            FastSearcheableCollection<T> fast = new FastSearcheableCollection<T>(this, col);

            // Registered under typeof(T), so the next call for the same type returns this same
            // instance.
            _fastSearchers.Add(typeof(T), fast);
            return fast;
        }
        public Language GetLanguage(int IDLanguage) {
            // Fast searcher only in server mode outside exchange; XML feed mode does not enable it
            // here.
            if (_ServerMode && !_ForExchange) {
                var searcher = this.GetFastSearcher<Language>();
                return searcher.FindByPrimaryKey(IDLanguage);
            } else {
                return new Language(this, IDLanguage);
            }
        }
        public GenericGroup GetGenericGroup(long IDGroup, bool useCacheEnabled) {
            // useCacheEnabled forces the fast searcher even outside server mode; the | evaluates
            // both operands but acts as a plain or here.
            if ((_ServerMode && !_ForExchange)|useCacheEnabled) {
                var searcher = this.GetFastSearcher<GenericGroup>();
                return searcher.FindByPrimaryKey(IDGroup);
            } else {
                return new GenericGroup(this, IDGroup);
            }
        }

        public Language GetLanguage(string LanguageCode) {
            // The language code is searched as external ID; on the database path a not-found
            // lookup reaches the caller.
            if (_ServerMode && !_ForExchange) {
                var searcher = this.GetFastSearcher<Language>();
                return searcher.FindByExternalID(LanguageCode);
            } else {
                return new Language(this, LanguageCode, 1, true);
            }
        }
        #endregion
        #region ICurrency
        public Currency GetCurrency(string CurrencyCode) {
            // The currency code is searched as external ID; on the database path only a not-found
            // exception becomes null.
            if (_ServerMode && !_ForExchange) {
                var searcher = this.GetFastSearcher<Currency>();
                return searcher.FindByExternalID(CurrencyCode);
            } else {
                try {
                    return new Currency(this, CurrencyCode, 1, true);
                } catch(EdbItmNotExists) {
                    return null;
                }
            }
        }

       #endregion

        #region ILevel
        /// <summary>
        /// Vrati level s danym ID
        /// </summary>
        /// <param name="IDLevel">ID levelu v DB</param>
        /// <param name="WithActiveLanguageTexts">Priznak zda nacist texty v aktivnim jazyce</param>
        public Level GetLevel(int IDLevel, bool WithActiveLanguageTexts) {
            try {
                Level level = null;
                Tuple<int, int> key = null;
                // In server mode outside exchange, or in XML feed mode, levels are memoized per
                // core, keyed by level ID and language ID, with 0 when active-language texts are
                // not requested. For example, level 12 with active language 2 uses key (12, 2),
                // and without texts (12, 0).
                if (ServerMode && (!ForExchange || XmlFeedMode)) {
                    int actLangId = WithActiveLanguageTexts ? ActiveLanguage.IDLanguage : 0;
                    key = new Tuple<int, int>(IDLevel, actLangId);
                    // On the first call the dictionary is created and the lookup is skipped, since
                    // it would be empty anyway.
                    if (_LevelCache == null) _LevelCache = new Dictionary<Tuple<int, int>, Level>();
                    else if (_LevelCache.TryGetValue(key, out level)) {
                        return level;
                    }
                }
                if (WithActiveLanguageTexts) {
                    level = new Level(this, IDLevel, ActiveLanguage);
                } else
                    level = new Level(this, IDLevel);
                if (key != null) {
                    bool cachingEnabled = true;
                    // Levels whose parent collection asked only for short data are not cached, so
                    // a later caller never gets a partly loaded level from the cache.
                    if (level.ParentCollection !=null && level.ParentCollection.OnlyShortDataRequired) cachingEnabled = false;
                    if (cachingEnabled) {
                        // Once the cache holds more than 2000 entries it is emptied completely
                        // before adding, which bounds memory without tracking which levels are
                        // used.
                        if (_LevelCache.Count > 2000) _LevelCache.Clear();
                        _LevelCache.Add(key, level);
                    }
                }
                return level;
            } catch (EdbItmNotExists) {
                // A level that does not exist yields null, and nothing is cached for it.
                return null;
            }
        }
        #endregion                
    }
}
