/*
 * Loads an object's row data by primary key, by foreign-key values or by unique id, trying the
 * cache first and reading through the module on a miss. The short overloads only fill in defaults,
 * such as the "query" procedure name or cache on, and pass them to a few full loaders that all
 * follow one shape. That shape is: get a container from AssignDataToMicroCore, look it up in the
 * cache, and on a miss resolve the procedure and open the personal data key when encryption is on
 * and the data is protected. It then reads, and closes the key in a finally block. A successful
 * read sets _ObjectData, _Prefix and _lPrefix, copies values into the object with
 * AssignDataFromObjectData, and only then saves the data to the cache. A result other than
 * result_ok becomes an exception from the business core, gets the inputs added to its Data
 * dictionary, and is thrown.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BaseBusinessObject : Quaretix.InShop.Modules.IInShopItem
    {
        #region Load Data

        /// <summary>
        /// Entry point for int keys with all defaults: the cache is used and the procedure is the
        /// one named after EnumProcedureTypes.query.
        /// </summary>
        protected void LoadByPrimaryKey (int PrimaryKey)
        {
            LoadByPrimaryKey (PrimaryKey, true);
        }

        /// <summary>
        /// Enum ToString yields the member name, so this passes the string "query" as the procedure
        /// name to the full loader.
        /// </summary>
        protected void LoadByPrimaryKey (int PrimaryKey, bool useCache)
        {
            LoadByPrimaryKey (PrimaryKey, (Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString (), useCache);
        }

        /// <summary>
        /// Async counterpart of the int default load, with the cache on and the "query" procedure.
        /// </summary>
        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (int PrimaryKey)
        {
            await LoadByPrimaryKeyAsync (PrimaryKey, true);
        }

        /// <summary>
        /// Unlike the synchronous long overload, this does not consult Attributes.IsLongPrimaryKey
        /// and always takes the long-key path.
        /// </summary>
        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (long PrimaryKey)
        {
            await LoadByPrimaryKeyAsync (PrimaryKey, true);
        }

        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (int PrimaryKey, bool useCache)
        {
            await LoadByPrimaryKeyAsync (PrimaryKey, (Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString (), useCache);
        }

        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (long PrimaryKey, bool useCache)
        {
            await LoadByPrimaryKeyAsync (PrimaryKey, (Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString (), useCache);
        }

        /// <summary>
        /// Named procedure with the cache kept on.
        /// </summary>
        protected void LoadByPrimaryKey (int PrimaryKey, string ProcedureName)
        {
            LoadByPrimaryKey (PrimaryKey, ProcedureName, true);
        }

        /// <summary>
        /// Chooses the int or long loader from Attributes.IsLongPrimaryKey, not from the
        /// IsLongPrimaryKey property, which reads the loaded _ObjectData and is false before any
        /// load. Attributes must be non-null here, and the base getter returns null, so a subclass
        /// that calls this must override it.
        /// </summary>
        protected void LoadByPrimaryKey (long PrimaryKey)
        {
            // For int-keyed types the (int) cast keeps only the low 32 bits in an unchecked
            // context, for example 4294967301 becomes 5, so callers must pass keys within int
            // range.
            if ( !Attributes.IsLongPrimaryKey )
                LoadByPrimaryKey ((int)PrimaryKey, true);
            else
                LoadByPrimaryKey (PrimaryKey, true);
        }

        /// <summary>
        /// Long key with an explicit cache choice and the "query" procedure.
        /// </summary>
        protected void LoadByPrimaryKey (long PrimaryKey, bool useCache)
        {
            LoadByPrimaryKey (PrimaryKey, (Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString (), useCache);
        }

        protected void LoadByPrimaryKey (long PrimaryKey, string ProcedureName)
        {
            LoadByPrimaryKey (PrimaryKey, ProcedureName, true);
        }

        /// <summary>
        /// Full synchronous loader for int keys. With useCache false the cache is skipped for the
        /// lookup, but the fresh result is still saved to it afterwards. On a hit the method only
        /// rebinds the cached data and opens no key.
        /// </summary>
        protected void LoadByPrimaryKey (int PrimaryKey, string ProcedureName, bool useCache)
        {
            RESULT_STATE mResult;
            // This container is passed by ref to the module read, which can fill or replace it. On
            // a cache hit only its Data is set, from the cache.
            BaseData objBaseData = AssignDataToMicroCore ();

            // The branch below is chosen only by Data being null, so clearing it when the cache is
            // off forces the database read.
            if ( useCache ) objBaseData.Data = LoadDataFromCache (PrimaryKey);
            else objBaseData.Data = null;

            if ( objBaseData.Data == null ) // NOT LOADED FROM CACHE or DO NOT USE CACHE
            {
                BaseModule objModule = Get_Module ();
                // SqlName is what the module executes and can differ from ProcedureName. That is
                // why the error data holds both names when they differ.
                SimpleProcedure objSimpleProcedure = GetProcedure (ProcedureName);

                string procPrimaryKeyLabel = GetPrimaryKeyLabel ();

                // The key and certificate names are fixed strings shared by all loaders here, and
                // CloseKey must get the same name that OpenKey got.
                bool procKeyOpened = false;
                string procKeyName = "PersonalDataKey";
                string procCertName = "PersonalDataCert";

                // Encryption applies when either the object config or the procedure asks for it,
                // and protection also covers IsDataProtection on its own. Example: both encryption
                // flags false and IsDataProtection true gives procUsesDataEncryption false and
                // procIsProtected true, so the key is opened while the read receives false for
                // encryption.
                bool procUsesDataEncryption = _Config.UsesDataEncryption || objSimpleProcedure.UsesDataEncryption;
                bool procIsProtected = procUsesDataEncryption || _Config.IsDataProtection;
                // The key is opened only when the business core has encryption switched on.
                // Otherwise nothing is opened and the finally block closes nothing.
                if ( _BusinessCore.IsDataEncrypted && procIsProtected )
                {
                    _BusinessCore.OpenKey (procKeyName, procCertName, _BusinessCore.PersonalDataKeyPassword);
                    // This flag lets the finally block close the key only when it was opened here,
                    // including when the read or a later step throws.
                    procKeyOpened = true;
                }

                try
                {
                    // objBaseData goes by ref, so after this call it holds whatever container the
                    // module left in it. The encryption switches and the key name opened above go
                    // along with the request.
                    mResult = objModule.ReadObjectRequest (
                        PrimaryKey,
                        ref objBaseData,
                        objSimpleProcedure.SqlName,
                        procPrimaryKeyLabel,
                        procUsesDataEncryption,
                        _BusinessCore.IsDataEncrypted,
                        procKeyName
                        );

                    // No instance field has been assigned before this check, so a failed read
                    // leaves _ObjectData, _Prefix and _lPrefix as they were.
                    if ( mResult != RESULT_STATE.result_ok )
                    {
                        Exception locException = _BusinessCore.GetExceptionByResult (mResult, objModule.LastException);
                        // Exception.Data.Add throws on a duplicate key, so each entry name is
                        // added once, and the SqlName entry appears only when it differs from the
                        // requested name.
                        locException.Data.Add ("PrimaryKey", PrimaryKey);
                        locException.Data.Add ("ProcedureName", ProcedureName);
                        if ( objSimpleProcedure.SqlName != ProcedureName ) locException.Data.Add ("procedure.SqlName", objSimpleProcedure.SqlName);
                        locException.Data.Add ("PrimaryKeyLabel", procPrimaryKeyLabel);
                        locException.Data.Add ("result", mResult.ToString ());
                        locException.Data.Add ("this-Type", this.GetType ().Name);
                        throw locException;
                    }

                    // Tables comes from the procedure's mapping, and it is set before
                    // AssignDataFromObjectData runs on the data.
                    objBaseData.Data.Tables = objSimpleProcedure.MappedTables;

                    // From here the instance holds the new data. IsLoadedFromCache,
                    // LoadedFromDBTime, PrimaryKey and LongPrimaryKey all read it.
                    _ObjectData = objBaseData.Data;

                    // Both prefix fields are recomputed on every successful path, cache hit or
                    // read, so they match the current _ObjectData.
                    _Prefix = GetDataPrefix ( objBaseData );
                    _lPrefix = _Prefix.ToLower ();
                    // QueryConfigName records which SQL procedure produced the data. Only the
                    // non-language loaders set it, and only on a read.
                    objBaseData.Data.QueryConfigName = objSimpleProcedure.SqlName;
                    AssignDataFromObjectData (objBaseData.Data);

                    // Caching comes last, so if an earlier step throws, nothing from this read
                    // reaches the cache.
                    SaveDataToCache (_ObjectData);
                }
                finally
                {
                    // Runs on success and on any exception from the read, the error handling or
                    // the assignment steps, so a key opened by this call is closed before it
                    // returns or throws.
                    if ( procKeyOpened == true ) _BusinessCore.CloseKey (procKeyName);
                }
            }
            else
            {
                // On a cache hit the cached data is rebound as it is. Tables, QueryConfigName and
                // IsLoadedFromCache are not set here, and the data is not saved to the cache
                // again.
                _ObjectData = objBaseData.Data;

                _Prefix = GetDataPrefix ( objBaseData );
                _lPrefix = _Prefix.ToLower ();
                AssignDataFromObjectData (objBaseData.Data);
            }
        }

        /// <summary>
        /// Same flow as the synchronous int loader, except that the module returns a new result
        /// object instead of filling a ref container. The container from AssignDataToMicroCore
        /// therefore serves only the cache lookup.
        /// </summary>
        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (int PrimaryKey, string ProcedureName, bool useCache)
        {
            BaseData locData = AssignDataToMicroCore ();

            if ( useCache ) locData.Data = LoadDataFromCache (PrimaryKey);
            else locData.Data = null;

            // A null here means either a cache miss or useCache false. In both cases the database
            // is read, and the result is cached afterwards.
            if ( locData.Data == null ) // NOT LOADED FROM CACHE or DO NOT USE CACHE
            {
                BaseModule module = Get_Module ();
                SimpleProcedure procedure = GetProcedure (ProcedureName);

                string PrimaryKeyLabel = GetPrimaryKeyLabel ();

                bool keyOpened = false;
                string keyName = "PersonalDataKey";
                string certName = "PersonalDataCert";

                bool isEncrypted = _Config.UsesDataEncryption || procedure.UsesDataEncryption;
                bool isProtected = isEncrypted || _Config.IsDataProtection;
                // A key opened here stays open across the await below and is closed in finally
                // once the read finishes or fails.
                if ( _BusinessCore.IsDataEncrypted && isProtected )
                {
                    _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                    keyOpened = true;
                }

                try
                {
                    BaseModule.ResultStateWithBaseData result = await module.ReadObjectRequestAsync (
                        PrimaryKey, procedure.SqlName, PrimaryKeyLabel, isEncrypted, _BusinessCore.IsDataEncrypted, keyName);

                    // The same enriched exception is built as in the synchronous loader, before
                    // any instance field changes.
                    if ( result.State != RESULT_STATE.result_ok )
                    {
                        Exception NewException = _BusinessCore.GetExceptionByResult (result.State, module.LastException);
                        NewException.Data.Add ("PrimaryKey", PrimaryKey);
                        NewException.Data.Add ("ProcedureName", ProcedureName);
                        if ( procedure.SqlName != ProcedureName ) NewException.Data.Add ("procedure.SqlName", procedure.SqlName);
                        NewException.Data.Add ("PrimaryKeyLabel", PrimaryKeyLabel);
                        NewException.Data.Add ("result", result.ToString ());
                        NewException.Data.Add ("this-Type", this.GetType ().Name);
                        throw NewException;
                    }

                    // The module's BaseData replaces the local container, and every later step
                    // works on that returned object.
                    locData = result.Data;
                    locData.Data.Tables = procedure.MappedTables;

                    _ObjectData = locData.Data;

                    _Prefix = GetDataPrefix ( locData );
                    _lPrefix = _Prefix.ToLower ();
                    locData.Data.QueryConfigName = procedure.SqlName;
                    AssignDataFromObjectData (locData.Data);

                    // As in the synchronous path, the result is cached even when useCache was
                    // false.
                    SaveDataToCache (_ObjectData);
                }
                finally
                {
                    if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
                }
            }
            else
            {
                // A cache hit needs no module, procedure or key, so no await happens on this
                // branch.
                _ObjectData = locData.Data;

                _Prefix = GetDataPrefix ( locData );
                _lPrefix = _Prefix.ToLower ();
                AssignDataFromObjectData (locData.Data);
            }


        }

        /// <summary>
        /// Long-key version of the int async loader. Cache use, key handling, error data and
        /// caching are the same; only the key type passed to the cache and the module differs.
        /// </summary>
        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (long PrimaryKey, string ProcedureName, bool useCache)
        {
            BaseData locData = AssignDataToMicroCore ();

            if ( useCache ) locData.Data = LoadDataFromCache (PrimaryKey);
            else locData.Data = null;

            if ( locData.Data == null ) // NOT LOADED FROM CACHE or DO NOT USE CACHE
            {
                BaseModule module = Get_Module ();
                SimpleProcedure procedure = GetProcedure (ProcedureName);

                string PrimaryKeyLabel = GetPrimaryKeyLabel ();

                bool keyOpened = false;
                string keyName = "PersonalDataKey";
                string certName = "PersonalDataCert";

                bool isEncrypted = _Config.UsesDataEncryption || procedure.UsesDataEncryption;
                bool isProtected = isEncrypted || _Config.IsDataProtection;
                // The key is opened only when encryption is on in the business core and the object
                // or procedure asks for protection.
                if ( _BusinessCore.IsDataEncrypted && isProtected )
                {
                    _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                    keyOpened = true;
                }

                try
                {
                    // The key opened above stays open for the whole await.
                    BaseModule.ResultStateWithBaseData result = await module.ReadObjectRequestAsync (
                        PrimaryKey, procedure.SqlName, PrimaryKeyLabel, isEncrypted, _BusinessCore.IsDataEncrypted, keyName);

                    if ( result.State != RESULT_STATE.result_ok )
                    {
                        Exception NewException = _BusinessCore.GetExceptionByResult (result.State, module.LastException);
                        NewException.Data.Add ("PrimaryKey", PrimaryKey);
                        NewException.Data.Add ("ProcedureName", ProcedureName);
                        if ( procedure.SqlName != ProcedureName ) NewException.Data.Add ("procedure.SqlName", procedure.SqlName);
                        NewException.Data.Add ("PrimaryKeyLabel", PrimaryKeyLabel);
                        NewException.Data.Add ("result", result.ToString ());
                        NewException.Data.Add ("this-Type", this.GetType ().Name);
                        throw NewException;
                    }

                    // The returned container replaces the one used for the cache lookup.
                    locData = result.Data;
                    locData.Data.Tables = procedure.MappedTables;

                    _ObjectData = locData.Data;

                    _Prefix = GetDataPrefix ( locData );
                    _lPrefix = _Prefix.ToLower ();
                    locData.Data.QueryConfigName = procedure.SqlName;
                    AssignDataFromObjectData (locData.Data);

                    // Runs after AssignDataFromObjectData, so a failure while assigning caches
                    // nothing.
                    SaveDataToCache (_ObjectData);
                }
                finally
                {
                    if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
                }
            }
            else
            {
                _ObjectData = locData.Data;

                _Prefix = GetDataPrefix ( locData );
                _lPrefix = _Prefix.ToLower ();
                AssignDataFromObjectData (locData.Data);
            }
        }

        /// <summary>
        /// Synchronous long-key loader. LoadByPrimaryKey(long) calls it when Attributes reports
        /// long keys, and the other long overloads call it directly. It follows the int loader step
        /// for step.
        /// </summary>
        protected void LoadByPrimaryKey (long PrimaryKey, string ProcedureName, bool useCache)
        {
            RESULT_STATE mResult;
            BaseData objBaseData = AssignDataToMicroCore ();

            // A cache miss and a disabled cache both leave Data null, which sends control to the
            // read below.
            if ( useCache ) objBaseData.Data = LoadDataFromCache (PrimaryKey);
            else objBaseData.Data = null;

            if ( objBaseData.Data == null ) // NOT LOADED FROM CACHE or DO NOT USE CACHE
            {
                BaseModule objModule = Get_Module ();
                SimpleProcedure objSimpleProcedure = GetProcedure (ProcedureName);

                string procPrimaryKeyLabel = GetPrimaryKeyLabel ();

                bool procKeyOpened = false;
                string procKeyName = "PersonalDataKey";
                string procCertName = "PersonalDataCert";

                bool procUsesDataEncryption = _Config.UsesDataEncryption || objSimpleProcedure.UsesDataEncryption;
                bool procIsProtected = procUsesDataEncryption || _Config.IsDataProtection;
                // Opening the key depends on both the business core switch and the protection
                // flags; neither one alone is enough.
                if ( _BusinessCore.IsDataEncrypted && procIsProtected )
                {
                    _BusinessCore.OpenKey (procKeyName, procCertName, _BusinessCore.PersonalDataKeyPassword);
                    procKeyOpened = true;
                }

                try
                {
                    // objBaseData is passed by ref so the module can fill the container that the
                    // following steps read.
                    mResult = objModule.ReadObjectRequest (
                        PrimaryKey,
                        ref objBaseData,
                        objSimpleProcedure.SqlName,
                        procPrimaryKeyLabel,
                        procUsesDataEncryption,
                        _BusinessCore.IsDataEncrypted,
                        procKeyName
                        );

                    // Throwing here skips every assignment and the cache save, and the finally
                    // block still closes the key.
                    if ( mResult != RESULT_STATE.result_ok )
                    {
                        Exception locException = _BusinessCore.GetExceptionByResult (mResult, objModule.LastException);
                        locException.Data.Add ("PrimaryKey", PrimaryKey);
                        locException.Data.Add ("ProcedureName", ProcedureName);
                        if ( objSimpleProcedure.SqlName != ProcedureName ) locException.Data.Add ("procedure.SqlName", objSimpleProcedure.SqlName);
                        locException.Data.Add ("PrimaryKeyLabel", procPrimaryKeyLabel);
                        locException.Data.Add ("result", mResult.ToString ());
                        locException.Data.Add ("this-Type", this.GetType ().Name);
                        throw locException;
                    }

                    // Tables must be set from the procedure mapping before the data is assigned to
                    // the object.
                    objBaseData.Data.Tables = objSimpleProcedure.MappedTables;

                    _ObjectData = objBaseData.Data;

                    _Prefix = GetDataPrefix ( objBaseData );
                    _lPrefix = _Prefix.ToLower ();
                    objBaseData.Data.QueryConfigName = objSimpleProcedure.SqlName;
                    AssignDataFromObjectData (objBaseData.Data);

                    // The freshly read data is cached even if the caller disabled cache lookup.
                    SaveDataToCache (_ObjectData);
                }
                finally
                {
                    if ( procKeyOpened == true ) _BusinessCore.CloseKey (procKeyName);
                }
            }
            else
            {
                // On a cache hit the cached data is rebound without QueryConfigName or
                // IsLoadedFromCache being touched.
                _ObjectData = objBaseData.Data;

                _Prefix = GetDataPrefix ( objBaseData );
                _lPrefix = _Prefix.ToLower ();
                AssignDataFromObjectData (objBaseData.Data);
            }
        }

        /// <summary>
        /// Language-aware load. If no procedure is configured under ProcedureName, the method
        /// returns without loading or throwing, and the current data is left unchanged. The cache
        /// is always consulted, a hit flags the data as loaded from cache, and on a miss inLanguage
        /// must be non-null because its PrimaryKey is read for the request.
        /// </summary>
        protected void LoadByPrimaryKey (int PrimaryKey, string ProcedureName, Language inLanguage)
        {
            SimpleProcedure Procedure = GetProcedure (ProcedureName);

            if ( Procedure != null )
            {
                RESULT_STATE mResult;
                BaseData objBaseData = AssignDataToMicroCore ();

                // The cache lookup receives only the primary key; inLanguage is not passed to it.
                objBaseData.Data = LoadDataFromCache (PrimaryKey);

                if ( objBaseData.Data == null ) // NOT LOADED FROM CACHE
                {
                    BaseModule objModule = Get_Module ();

                    if ( Procedure == null ) Procedure = GetProcedure ((Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString ());

                    string procPrimaryKeyLabel = GetPrimaryKeyLabel ();

                    bool procKeyOpened = false;
                    string procKeyName = "PersonalDataKey";
                    string procCertName = "PersonalDataCert";

                    bool procUsesDataEncryption = _Config.UsesDataEncryption || Procedure.UsesDataEncryption;
                    bool procIsProtected = procUsesDataEncryption || _Config.IsDataProtection;
                    // Same rule as the other loaders: the key is opened only when the core
                    // encrypts and the data is protected.
                    if ( _BusinessCore.IsDataEncrypted && procIsProtected )
                    {
                        _BusinessCore.OpenKey (procKeyName, procCertName, _BusinessCore.PersonalDataKeyPassword);
                        procKeyOpened = true;
                    }

                    try
                    {
                        // The request carries the requested language's key and the business core's
                        // default language ID alongside the object key.
                        mResult = objModule.ReadObjectRequestWithLang (
                            PrimaryKey,
                            ref objBaseData,
                            Procedure.SqlName,
                            procPrimaryKeyLabel,
                            inLanguage.PrimaryKey,
                            _BusinessCore.GetDefaultLanguageID (),
                            procUsesDataEncryption,
                            _BusinessCore.IsDataEncrypted,
                            procKeyName
                            );

                        // Unlike the plain loaders, the error data here adds the language id and
                        // leaves out this-Type.
                        if ( mResult != RESULT_STATE.result_ok )
                        {
                            Exception locException = _BusinessCore.GetExceptionByResult (mResult, objModule.LastException);
                            locException.Data.Add ("PrimaryKey", PrimaryKey);
                            locException.Data.Add ("ProcedureName", ProcedureName);
                            if ( inLanguage != null ) locException.Data.Add ("inLanguage.IDLanguage", inLanguage.IDLanguage);
                            if ( Procedure.SqlName != ProcedureName ) locException.Data.Add ("procedure.SqlName", Procedure.SqlName);
                            locException.Data.Add ("PrimaryKeyLabel", procPrimaryKeyLabel);
                            locException.Data.Add ("result", mResult.ToString ());
                            throw locException;
                        }

                        // Tables is set from the procedure mapping; QueryConfigName is not set on
                        // the language path.
                        objBaseData.Data.Tables = Procedure.MappedTables;

                        _ObjectData = objBaseData.Data;

                        _Prefix = GetDataPrefix ( objBaseData );
                        _lPrefix = _Prefix.ToLower ();
                        AssignDataFromObjectData (objBaseData.Data);

                        // Cached only after the object is fully assigned.
                        SaveDataToCache (_ObjectData);
                    }
                    finally
                    {
                        if ( procKeyOpened == true ) _BusinessCore.CloseKey (procKeyName);
                    }
                }
                else
                {
                    _ObjectData = objBaseData.Data;

                    _Prefix = GetDataPrefix ( objBaseData );
                    _lPrefix = _Prefix.ToLower ();
                    // Set before AssignDataFromObjectData, so that step already sees the data
                    // flagged as coming from the cache.
                    _ObjectData.IsLoadedFromCache = true;
                    AssignDataFromObjectData (objBaseData.Data);
                }
            }
        }

        /// <summary>
        /// Async version of the int language loader. An unknown ProcedureName completes the task
        /// without loading anything.
        /// </summary>
        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (int PrimaryKey, string ProcedureName, Language inLanguage)
        {
            SimpleProcedure Procedure = GetProcedure (ProcedureName);

            if ( Procedure != null )
            {
                BaseData locData = AssignDataToMicroCore ();

                // There is no useCache flag on the language loaders, so the cache is always tried
                // first.
                locData.Data = LoadDataFromCache (PrimaryKey);

                if ( locData.Data == null ) // NOT LOADED FROM CACHE
                {
                    BaseModule module = Get_Module ();

                    if ( Procedure == null ) Procedure = GetProcedure ((Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString ());

                    string PrimaryKeyLabel = GetPrimaryKeyLabel ();

                    bool keyOpened = false;
                    string keyName = "PersonalDataKey";
                    string certName = "PersonalDataCert";

                    bool isEncrypted = _Config.UsesDataEncryption || Procedure.UsesDataEncryption;
                    bool isProtected = isEncrypted || _Config.IsDataProtection;
                    if ( _BusinessCore.IsDataEncrypted && isProtected )
                    {
                        _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }

                    try
                    {
                        // The key opened above stays open across this await, until the finally
                        // block.
                        BaseModule.ResultStateWithBaseData result = await module.ReadObjectRequestWithLangAsync (
                            PrimaryKey,
                            Procedure.SqlName,
                            PrimaryKeyLabel,
                            inLanguage.PrimaryKey,
                            _BusinessCore.GetDefaultLanguageID (),
                            isEncrypted,
                            _BusinessCore.IsDataEncrypted,
                            keyName);

                        if ( result.State != RESULT_STATE.result_ok )
                        {
                            Exception NewException = _BusinessCore.GetExceptionByResult (result.State, module.LastException);
                            NewException.Data.Add ("PrimaryKey", PrimaryKey);
                            NewException.Data.Add ("ProcedureName", ProcedureName);
                            if ( inLanguage != null ) NewException.Data.Add ("inLanguage.IDLanguage", inLanguage.IDLanguage);
                            if ( Procedure.SqlName != ProcedureName ) NewException.Data.Add ("procedure.SqlName", Procedure.SqlName);
                            NewException.Data.Add ("PrimaryKeyLabel", PrimaryKeyLabel);
                            NewException.Data.Add ("result", result.ToString ());
                            throw NewException;
                        }

                        // The module's returned container replaces the local one before its tables
                        // are mapped.
                        locData = result.Data;

                        locData.Data.Tables = Procedure.MappedTables;

                        _ObjectData = locData.Data;

                        _Prefix = GetDataPrefix ( locData );
                        _lPrefix = _Prefix.ToLower ();
                        AssignDataFromObjectData (locData.Data);

                        SaveDataToCache (_ObjectData);
                    }
                    finally
                    {
                        if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
                    }
                }
                else
                {
                    _ObjectData = locData.Data;

                    _Prefix = GetDataPrefix ( locData );
                    _lPrefix = _Prefix.ToLower ();
                    // A cache hit is marked before the values are assigned, as in the synchronous
                    // language loader.
                    _ObjectData.IsLoadedFromCache = true;
                    AssignDataFromObjectData (locData.Data);
                }
            }
        }

        /// <summary>
        /// Long-key version of the async language loader, with the same cache, key and error
        /// handling. Returns without loading when the procedure is unknown.
        /// </summary>
        protected async System.Threading.Tasks.Task LoadByPrimaryKeyAsync (long PrimaryKey, string ProcedureName, Language inLanguage)
        {
            SimpleProcedure Procedure = GetProcedure (ProcedureName);

            if ( Procedure != null )
            {
                BaseData locData = AssignDataToMicroCore ();

                locData.Data = LoadDataFromCache (PrimaryKey);

                if ( locData.Data == null ) // NOT LOADED FROM CACHE
                {
                    BaseModule module = Get_Module ();

                    if ( Procedure == null ) Procedure = GetProcedure ((Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString ());

                    string PrimaryKeyLabel = GetPrimaryKeyLabel ();

                    bool keyOpened = false;
                    string keyName = "PersonalDataKey";
                    string certName = "PersonalDataCert";

                    bool isEncrypted = _Config.UsesDataEncryption || Procedure.UsesDataEncryption;
                    bool isProtected = isEncrypted || _Config.IsDataProtection;
                    if ( _BusinessCore.IsDataEncrypted && isProtected )
                    {
                        _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }

                    try
                    {
                        // The long key, the language key and the default language ID are all
                        // passed in a single request.
                        BaseModule.ResultStateWithBaseData result = await module.ReadObjectRequestWithLangAsync (
                            PrimaryKey,
                            Procedure.SqlName,
                            PrimaryKeyLabel,
                            inLanguage.PrimaryKey,
                            _BusinessCore.GetDefaultLanguageID (),
                            isEncrypted,
                            _BusinessCore.IsDataEncrypted,
                            keyName);

                        if ( result.State != RESULT_STATE.result_ok )
                        {
                            Exception NewException = _BusinessCore.GetExceptionByResult (result.State, module.LastException);
                            NewException.Data.Add ("PrimaryKey", PrimaryKey);
                            NewException.Data.Add ("ProcedureName", ProcedureName);
                            if ( inLanguage != null ) NewException.Data.Add ("inLanguage.IDLanguage", inLanguage.IDLanguage);
                            if ( Procedure.SqlName != ProcedureName ) NewException.Data.Add ("procedure.SqlName", Procedure.SqlName);
                            NewException.Data.Add ("PrimaryKeyLabel", PrimaryKeyLabel);
                            NewException.Data.Add ("result", result.ToString ());
                            throw NewException;
                        }

                        // From here on only the returned container is used.
                        locData = result.Data;

                        locData.Data.Tables = Procedure.MappedTables;

                        _ObjectData = locData.Data;

                        _Prefix = GetDataPrefix ( locData );
                        _lPrefix = _Prefix.ToLower ();
                        AssignDataFromObjectData (locData.Data);

                        SaveDataToCache (_ObjectData);
                    }
                    finally
                    {
                        if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
                    }
                }
                else
                {
                    _ObjectData = locData.Data;

                    _Prefix = GetDataPrefix ( locData );
                    _lPrefix = _Prefix.ToLower ();
                    // The cached data is flagged before it is assigned to the object.
                    _ObjectData.IsLoadedFromCache = true;
                    AssignDataFromObjectData (locData.Data);
                }
            }
        }

        /// <summary>
        /// Synchronous long-key language loader. It loads nothing when ProcedureName is not
        /// configured, and inLanguage must be non-null on a cache miss.
        /// </summary>
        protected void LoadByPrimaryKey (long PrimaryKey, string ProcedureName, Language inLanguage)
        {
            SimpleProcedure Procedure = GetProcedure (ProcedureName);

            if ( Procedure != null )
            {
                RESULT_STATE mResult;
                BaseData objBaseData = AssignDataToMicroCore ();

                objBaseData.Data = LoadDataFromCache (PrimaryKey);

                if ( objBaseData.Data == null ) // NOT LOADED FROM CACHE
                {
                    BaseModule objModule = Get_Module ();

                    if ( Procedure == null ) Procedure = GetProcedure ((Quaretix.InShop.MicroCore.EnumProcedureTypes.query).ToString ());

                    string procPrimaryKeyLabel = GetPrimaryKeyLabel ();

                    bool procKeyOpened = false;
                    string procKeyName = "PersonalDataKey";
                    string procCertName = "PersonalDataCert";

                    bool procUsesDataEncryption = _Config.UsesDataEncryption || Procedure.UsesDataEncryption;
                    bool procIsProtected = procUsesDataEncryption || _Config.IsDataProtection;
                    if ( _BusinessCore.IsDataEncrypted && procIsProtected )
                    {
                        _BusinessCore.OpenKey (procKeyName, procCertName, _BusinessCore.PersonalDataKeyPassword);
                        procKeyOpened = true;
                    }

                    try
                    {
                        // The read fills objBaseData through ref and gets both language ids.
                        mResult = objModule.ReadObjectRequestWithLang (
                            PrimaryKey,
                            ref objBaseData,
                            Procedure.SqlName,
                            procPrimaryKeyLabel,
                            inLanguage.PrimaryKey,
                            _BusinessCore.GetDefaultLanguageID (),
                            procUsesDataEncryption,
                            _BusinessCore.IsDataEncrypted,
                            procKeyName
                            );

                        if ( mResult != RESULT_STATE.result_ok )
                        {
                            Exception locException = _BusinessCore.GetExceptionByResult (mResult, objModule.LastException);
                            locException.Data.Add ("PrimaryKey", PrimaryKey);
                            locException.Data.Add ("ProcedureName", ProcedureName);
                            if ( inLanguage != null ) locException.Data.Add ("inLanguage.IDLanguage", inLanguage.IDLanguage);
                            if ( Procedure.SqlName != ProcedureName ) locException.Data.Add ("procedure.SqlName", Procedure.SqlName);
                            locException.Data.Add ("PrimaryKeyLabel", procPrimaryKeyLabel);
                            locException.Data.Add ("result", mResult.ToString ());
                            throw locException;
                        }

                        objBaseData.Data.Tables = Procedure.MappedTables;

                        _ObjectData = objBaseData.Data;

                        _Prefix = GetDataPrefix ( objBaseData );
                        _lPrefix = _Prefix.ToLower ();
                        AssignDataFromObjectData (objBaseData.Data);

                        SaveDataToCache (_ObjectData);
                    }
                    finally
                    {
                        if ( procKeyOpened == true ) _BusinessCore.CloseKey (procKeyName);
                    }
                }
                else
                {
                    _ObjectData = objBaseData.Data;

                    _Prefix = GetDataPrefix ( objBaseData );
                    _lPrefix = _Prefix.ToLower ();
                    // The cache-hit flag is set before AssignDataFromObjectData runs.
                    _ObjectData.IsLoadedFromCache = true;
                    AssignDataFromObjectData (objBaseData.Data);
                }
            }
        }

        /// <summary>
        /// False before any load. After a load it reflects the flag on the current _ObjectData,
        /// which the language loaders set to true on a cache hit.
        /// </summary>
        public bool IsLoadedFromCache
        {
            get
            {
                if ( _ObjectData != null )
                    return _ObjectData.IsLoadedFromCache;
                else
                    return false;
            }
        }

        /// <summary>
        /// DateTime.MinValue marks "nothing loaded"; otherwise the time carried by the current data
        /// is returned.
        /// </summary>
        public DateTime LoadedFromDBTime
        {
            get
            {
                if ( _ObjectData != null )
                    return _ObjectData.LoadedFromDBTime;
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Resolves the foreign-key values to a cached primary key first, and reads by foreign keys
        /// only when that lookup gives a negative value other than -1. Traced: a lookup result of
        /// 17 loads via LoadByPrimaryKey(17), -1 throws result_no_data without a read, and -2 falls
        /// through to the read_by_keys procedure.
        /// </summary>
        protected void LoadByForeignKeys (string[] ForeignKeys, object[] ForeignKeyValues)
        {
            // Fetched here if missing because the encryption flags below read _Config.
            if ( _Config == null ) _Config = GetConfig ();

            RESULT_STATE mResult;
            BaseData objBaseData = AssignDataToMicroCore ();

            // -1 is both the starting value and the no-data marker. The key not used by the chosen
            // branch stays -1, which the combined check below relies on.
            int Pkey = -1;
            long lPkey = -1;

            // IsLongPrimaryKey reads the current _ObjectData, so on an object with no loaded data
            // it is false and the int lookup is used.
            if ( IsLongPrimaryKey )
            {
                lPkey = LoadLongPrimaryKeyForForeginKeysToCache (ForeignKeys, ForeignKeyValues);
                // A lookup result of -1 is treated as known no data and throws before any database
                // access.
                if ( lPkey == -1 )
                {
                    System.Exception locException = _BusinessCore.GetExceptionByResult (RESULT_STATE.result_no_data, null);
                    locException.Data.Add ("LongPrimaryKey", lPkey);
                    locException.Data.Add ("ForeignKeys", ForeignKeys);
                    throw locException;
                }
            }
            else
            {
                Pkey = LoadPrimaryKeyForForeginKeysToCache (ForeignKeys, ForeignKeyValues);
                if ( Pkey == -1 )
                {
                    System.Exception locException = _BusinessCore.GetExceptionByResult ( RESULT_STATE.result_no_data, null );
                    locException.Data.Add ( "PrimaryKey", Pkey );
                    locException.Data.Add ( "ForeignKeys", ForeignKeys );
                    throw locException;
                }
            }

            // The unused key stays -1 and a -1 lookup has already thrown, so this is true only
            // when the lookup returned some other negative value.
            if ( Pkey < 0 && lPkey < 0 )
            {
                BaseModule objModule = Get_Module ();
                // The read_by_keys procedure is resolved by enum name. No primary key label is
                // used on this path.
                SimpleProcedure objSimpleProcedure = GetProcedure ((Quaretix.InShop.MicroCore.EnumProcedureTypes.read_by_keys).ToString ());
                
                bool keyOpened = false;
                string keyName = "PersonalDataKey";
                string certName = "PersonalDataCert";

                bool procUsesDataEncryption = _Config.UsesDataEncryption || objSimpleProcedure.UsesDataEncryption;
                bool procIsProtected = procUsesDataEncryption || _Config.IsDataProtection;

                if ( _BusinessCore.IsDataEncrypted && procIsProtected )
                {
                    _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                    keyOpened = true;
                }

                try
                {
                    mResult = objModule.ReadObjectRequest (
                        ForeignKeys,
                        ForeignKeyValues,
                        ref objBaseData,
                        objSimpleProcedure.SqlName,
                        procUsesDataEncryption,
                        _BusinessCore.IsDataEncrypted,
                        keyName
                        );

                    if ( mResult != RESULT_STATE.result_ok )
                    {
                        if ( mResult == RESULT_STATE.result_no_data )
                        {
                            // A no-data result stores -1L for these foreign-key values, the value
                            // that the lookup check above turns into a result_no_data exception.
                            SavePrimaryKeyForForeginKeysToCache (ForeignKeys, ForeignKeyValues, -1L);
                        }

                        Exception locException = _BusinessCore.GetExceptionByResult (mResult, objModule.LastException);
                        locException.Data.Add ("procedure.SqlName", objSimpleProcedure.SqlName);
                        locException.Data.Add ("PrimaryKey", Pkey);
                        locException.Data.Add ("ForeignKeys", ForeignKeys);
                        locException.Data.Add ("result", mResult.ToString ());
                        throw locException;
                    }

                    // Tables is mapped before assignment, as in the primary key loaders.
                    objBaseData.Data.Tables = objSimpleProcedure.MappedTables;

                    _ObjectData = objBaseData.Data;

                    _Prefix = GetDataPrefix ( objBaseData );
                    _lPrefix = _Prefix.ToLower ();
                    AssignDataFromObjectData (objBaseData.Data);
                    // This path assigns _ObjectData and the fields, then sets the primary key
                    // before caching.
                    SetPrimaryKey (objBaseData.Data);
                    SaveDataToCache (_ObjectData);
                    // Stores the mapping from foreign keys to primary key after SetPrimaryKey has
                    // run, so the key is already set on this object when it is stored.
                    SavePrimaryKeyForForeginKeysToCache (ForeignKeys, ForeignKeyValues);
                }
                finally
                {
                    if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
                }
            }
            else
            {
                // Known keys go through the cache-enabled primary key loaders. The long overload
                // decides again between int and long from Attributes.
                if ( IsLongPrimaryKey )
                    LoadByPrimaryKey (lPkey);
                else
                    LoadByPrimaryKey (Pkey);
            }
        }

        /// <summary>
        /// Loads by unique id. The cache lookup uses the primary key that an earlier load cached for
        /// the id, not the current PrimaryKey.
        /// </summary>
        protected void LoadByGuid (Guid uid)
        {
            // If no read_by_guid procedure is configured, nothing is loaded, yet _SaveState is
            // still set to UNREAD at the end.
            SimpleProcedure Procedure = GetProcedure ((Quaretix.InShop.MicroCore.EnumProcedureTypes.read_by_guid).ToString ());
            if ( Procedure != null )
            {
                RESULT_STATE mResult;
                BaseData objBaseData = AssignDataToMicroCore ();

                // The guid is treated as a single foreign key: its column name and value map to a
                // cached long key, and that key selects the cached data.
                objBaseData.Data = LoadDataFromCache (LoadLongPrimaryKeyForForeginKeysToCache (new string[] { GetGuidColumnName () }, new object[] { uid }));

                if ( objBaseData.Data == null ) // NOT LOADED FROM CACHE
                {
                    BaseModule objModule = Get_Module ();

                    // One parameter normally, or three with IsDataProtection. _Config must already
                    // be set because this method does not fetch it. Example: IsDataProtection true
                    // and IsDataEncrypted false gives the guid, bitEncryptData false and
                    // strKeyName set to the personal data key name.
                    SqlParameter[] crParams = new SqlParameter[1];

                    if ( _Config.IsDataProtection )
                        crParams = new SqlParameter[3];

                    string GuidColumn = GetGuidColumnName ();

                    crParams[0] = new SqlParameter (GuidColumn, uid);

                    if ( _Config.IsDataProtection )
                    {
                        crParams[1] = new SqlParameter ( "bitEncryptData", _BusinessCore.IsDataEncrypted );
                        crParams[2] = new SqlParameter ( "strKeyName", "PersonalDataKey" );
                    }

                    bool keyOpened = false;
                    string keyName = "PersonalDataKey";
                    string certName = "PersonalDataCert";

                    // Here opening the key depends only on IsDataProtection and the core switch.
                    // UsesDataEncryption on the config or the procedure is not checked, unlike in
                    // the other loaders.
                    if ( _BusinessCore.IsDataEncrypted && _Config.IsDataProtection )
                    {
                        _BusinessCore.OpenKey (keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                        keyOpened = true;
                    }

                    try
                    {
                        // The read is driven entirely by the parameter array above rather than by
                        // a key and label.
                        mResult = objModule.ReadObjectByParams (ref objBaseData, Procedure.SqlName, crParams);

                        // The error data records the guid as a string, together with the SQL name
                        // and the guid column used.
                        if ( mResult != RESULT_STATE.result_ok )
                        {
                            Exception locException = _BusinessCore.GetExceptionByResult (mResult, objModule.LastException);
                            locException.Data.Add ("uid", uid.ToString ());
                            locException.Data.Add ("ProcedureName", Procedure.SqlName);
                            locException.Data.Add ("GuidColumn", GuidColumn);
                            locException.Data.Add ("result", mResult.ToString ());
                            throw locException;
                        }

                        objBaseData.Data.Tables = Procedure.MappedTables;

                        _ObjectData = objBaseData.Data;

                        _Prefix = GetDataPrefix ( objBaseData );
                        _lPrefix = _Prefix.ToLower ();
                        AssignDataFromObjectData ( objBaseData.Data );

                        SaveDataToCache (_ObjectData);
                        // Stores the guid-to-key mapping with the same column name and value that
                        // the cache lookup above uses.
                        SavePrimaryKeyForForeginKeysToCache (new string[] { GuidColumn }, new object[] { uid });
                    }
                    finally
                    {
                        if ( keyOpened == true ) _BusinessCore.CloseKey (keyName);
                    }
                }
                else
                {
                    // A cache hit rebinds the data without setting IsLoadedFromCache.
                    _ObjectData = objBaseData.Data;

                    _Prefix = GetDataPrefix ( objBaseData );
                    _lPrefix = _Prefix.ToLower ();
                    AssignDataFromObjectData (objBaseData.Data);
                }
            }

            // Reached after a hit, after a miss and when no procedure exists. An exception from
            // the read skips it.
            _SaveState = EnumSaveState.UNREAD;
        }

        #endregion

    }

}
