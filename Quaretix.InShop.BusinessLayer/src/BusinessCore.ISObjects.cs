/*
 * Resolves shop-wide defaults and builds business objects and collections for BusinessCore. The
 * default language ID comes from the cache, then the [Language] table, then the active profile's
 * LAY_ProfileLanguage row, and finally falls back to 1. The first ID resolved is kept in
 * _FirstDefaultLanguageID so that later values which differ can be logged. Generic objects and
 * collections are built by reflection: a type's config name picks an entry in
 * Config.BusinessObjects or Config.Collections, whose Assembly and ItemType name the class that
 * Activator.CreateInstance builds with this core as the first argument. External-ID lookup tables
 * and exchange-mode collections are kept in the shared CollectionStore hashtable until
 * ClearCollectionStore empties it, and several methods have async twins that follow the same
 * steps.
 */
#pragma warning disable CS1591
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;


using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Modules;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Exceptions;





namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for BusinessLayer.
	/// </summary>	
	public partial class BusinessCore
	{
        /// <summary>
        /// Loads the default language once and then returns the stored _DefaultLanguage on every
        /// later call. The first load filters the Language collection on the IsDefault constraint
        /// equal to 1. If no row matches, it falls back to GetLanguage("CS"). The same load also
        /// seeds or checks _FirstDefaultLanguageID, which GetDefaultLanguageID shares.
        /// </summary>
        public Language GetDefaultLanguage()
        {
            if (_DefaultLanguage == null)
            {
                LanguageCollection coll = new LanguageCollection(this, "DefaultLangs");
                // Adds a condition to the collection's dynamic SQL root filter, using the
                // configured IsDefault constraint; the value and operator are set on the returned
                // filter entry just after.
                var x = coll.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint("IsDefault"));
                x.Value = 1;
                x.CompareOperator = EnumCompareOperator.EQUAL;

                // Only the first matching row is used, even if several languages are flagged as
                // default.
                if (coll.Count > 0) // nemusi exitovat
                    _DefaultLanguage = coll[0];
                else
                    _DefaultLanguage = this.GetLanguage("CS");

                // inicializace prvniho defaultniho jazyka, tento jazyk se bude pouzivat pro vypis i kdyby pak doslo jen z omylu ke zmene jazyka ci zmene profilu defaultni jazyk
                if (_FirstDefaultLanguageID == -1)
                {
                    // A value of -1 means the first default has not been recorded yet. Once it is
                    // set, neither this method nor GetDefaultLanguageID replaces it; they only
                    // compare against it.
                    _FirstDefaultLanguageID = _DefaultLanguage.IDLanguage;

                    if (DebugLangAttrsEnabled)
                    {
                        WriteMessage("FirstDefaultLanguageID loaded: " + _FirstDefaultLanguageID.ToString(), 4, LogRequestType.INFORMATION);
                    }

                }
                else if (_FirstDefaultLanguageID != _DefaultLanguage.IDLanguage)
                {
                    // A mismatch only produces a log entry, and only when DebugLangAttrsEnabled is
                    // on. The language that was just loaded is still the one stored and returned.
                    if (DebugLangAttrsEnabled)
                    {
                        string info = "WARNING GetDefaultLanguage: " + _DefaultLanguage.IDLanguage.ToString() + " differs from FirstDefaultLanguageID: " + _FirstDefaultLanguageID.ToString();
                        WriteMessage(info, 4, LogRequestType.WARNING);
                    }
                }


                
            }

            return _DefaultLanguage;
        }


        /// <summary>
        /// Holds the memoized result that GetDefaultLanguageID uses when the cache is disabled. Any
        /// value of 0 or less counts as unresolved, so setting a positive value here makes that
        /// path return it without querying the database.
        /// </summary>
        public int DefaultLangIDForCacheDisabled { 
            get => this._DefaultLangIDForCacheDisabled;
            set => this._DefaultLangIDForCacheDisabled = value; 
        }
        
        /// <summary>
        /// Takes one of two paths depending on Cache.Enabled. With the cache off, the result is
        /// memoized in _DefaultLangIDForCacheDisabled after the first lookup. With the cache on,
        /// the "DefaultLanguageID" entry is read on every call. For example, if no [Language] row
        /// is flagged default and the active profile's default row gives 3, the result is 3; if
        /// neither source yields an int, the result is 1.
        /// </summary>
        public int GetDefaultLanguageID()
		{
			// Note: returns 1 if no default is defined
        
		    object id = null;	

            if (!Cache.Enabled)
            {
                if (_DefaultLangIDForCacheDisabled > 0)
                    return _DefaultLangIDForCacheDisabled;

                // The helper replaces the passed id with its own query result. The `is int` test
                // below treats a null or a non-int scalar as "not found" and moves on to the
                // profile source.
                id = GetDefaultLangFromDB(id);

                if (id != null && id is int)
                    _DefaultLangIDForCacheDisabled = (int)id;
                else
                {   
                    // The profile query runs only when an active profile exists. Otherwise the
                    // helper hands back the non-int value it received, the test fails, and the
                    // memo becomes 1.
                    id = GetDefaultLangForProfileFromDB(id); 
                    if (id != null && id is int)
                        _DefaultLangIDForCacheDisabled = (int)id;
                    else
                    _DefaultLangIDForCacheDisabled = 1;
                }

                return _DefaultLangIDForCacheDisabled;
            }
            else
            {

                // Stays -1 unless an int is about to be returned. Because the returns sit inside
                // the try, the finally block records or compares the first default ID after the
                // value is chosen but before the caller receives it.
                int intfordebug = -1;
                try
                {
                    // Uses the same key pair and zero arguments that the two DB helpers pass to
                    // Cache.Add, so a hit skips the database. The helpers set entries to expire
                    // one day after they are added.
                    id = Cache.Get("DefaultLanguageID", "DefaultLanguageID", 0, 0, 0, 0, 0);
                    if (id == null)
                    {
                        // On a cache miss, the [Language] table is queried, and the helper caches
                        // any non-null result.
                        id = GetDefaultLangFromDB(id);
                    }


                    // A cached or queried value that is not an int falls through to the profile
                    // lookup rather than being returned.
                    if (id != null && id is int)
                    {
                        intfordebug = (int)id;
                        return (int)id;
                    }

                    id = GetDefaultLangForProfileFromDB(id);
                    if (id != null && id is int)
                    {
                        intfordebug = (int)id;
                        return (int)id;
                    }
                }
                finally
                {
                    // Skipped when neither source produced an int, so the hard fallback of 1 is
                    // never recorded as the first default.
                    if (intfordebug != -1)
                    {
                        // inicializace prvniho defaultniho jazyka, tento jazyk se bude pouzivat pro vypis i kdyby pak doslo jen z omylu ke zmene jazyka ci zmene profilu defaultni jazyk
                        if (_FirstDefaultLanguageID == -1)
                        {
                            _FirstDefaultLanguageID = intfordebug;

                            if (DebugLangAttrsEnabled)
                            {
                                WriteMessage("FirstDefaultLanguageID loaded: " + _FirstDefaultLanguageID.ToString() + " in GetDefaultLangID()", 4, LogRequestType.INFORMATION);
                            }

                        }
                        else if (_FirstDefaultLanguageID != intfordebug)
                        {
                            if (DebugLangAttrsEnabled)
                            {
                                string info = "WARNING GetDefaultLanguageID(): " + intfordebug.ToString() + " differs from FirstDefaultLanguageID: " + _FirstDefaultLanguageID.ToString();
                                WriteMessage(info, 4, LogRequestType.WARNING);
                            }
                        }

                    }
                }

                // This point is reached only when neither the cache, [Language], nor the profile
                // gave an int.
                if (DebugLangAttrsEnabled)
                {
                    WriteMessage("WARNING GetDefaultLanguageID returns hard 1, FirstDefaultLanguageID: " + _FirstDefaultLanguageID.ToString(), 4, LogRequestType.WARNING);
                }

                return 1;
            }
        }

        /// <summary>
        /// Reads the language that the active profile flags as default, treating a NULL
        /// bitIsDefault as 0; the profile's primary key is formatted into the SQL text. Without an
        /// active profile, the argument comes back unchanged. A non-null result is cached under the
        /// same key as the [Language] default, so later cache reads cannot tell which source filled
        /// it.
        /// </summary>
        private object GetDefaultLangForProfileFromDB(object langid)
        {
            if (this._ActiveProfile != null)
            {
                string sqlX = String.Format("SELECT intIDLanguage FROM [LAY_ProfileLanguage] WHERE intIDprofile={0} and isNull(bitIsDefault,0)=1", this._ActiveProfile.PrimaryKey);
                langid = DBEngineMod.ExecuteScalar("GetDefaultLangForProfileFromDB", CommandType.Text, sqlX);

                if (langid != null)
                    Cache.Add("DefaultLanguageID", "DefaultLanguageID", langid, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));
            }

            return langid;
        }

        /// <summary>
        /// Ignores the incoming value and returns whatever DBEngineMod.ExecuteScalar gives for rows
        /// of [Language] flagged default (NULL counts as 0). Non-null results are cached for one
        /// day under the key that GetDefaultLanguageID reads.
        /// </summary>
        private object GetDefaultLangFromDB(object langid)
        {
            string sql = "SELECT intIDLanguage FROM [Language] WHERE isNull(bitIsDefault,0)=1";
            langid = DBEngineMod.ExecuteScalar("GetDefaultLangFromDB", CommandType.Text, sql);

            if (langid != null)
                Cache.Add("DefaultLanguageID", "DefaultLanguageID", langid, 0, 0, 0, 0, 0, 1, DateTime.Now.AddDays(1));

            return langid;
        }

        /// <summary>
        /// Returns all Properties in InShop application.
        /// </summary>
        /// <returns>PropertyCollection object or nothing.</returns>
        public PropertyCollection GetProperties(bool WithLangAttrs)
		{
            // Builds the collection and returns it without touching its contents. With
            // WithLangAttrs set, its dynamic SQL is switched to ForCurrentLang.
            PropertyCollection coll = new PropertyCollection(this, "Properties");            
            if (WithLangAttrs)
                coll.DynamicSql.ForCurrentLang = true;

            return coll;
		}

		/// <summary>
		/// Creates a new property.
		/// </summary>
		/// <returns>Property object</returns>
		public Property CreateProperty()
		{
			return new Property(this);		
		}

		/// <summary>
		/// Returns a particular Property by its ID.
		/// If not in server mode or is exchange, operates as a simple user request.
		/// </summary>
		/// <param name="IDProperty">ID of the Property</param>
		/// <returns>Property object or nothing.</returns>
		public Property GetProperty(int IDProperty)
		{
			// The fast searcher is consulted only in server mode, and only when not exchanging or
			// when in XmlFeedMode. On a miss, or outside those modes, the Property constructor
			// loads by ID. Exceptions from that constructor are not caught here, unlike in the
			// string overload.
			Property prop=null;

			if (_ServerMode && (!_ForExchange || XmlFeedMode))
			{
				FastSearcheableCollection<Property> fs=GetFastSearcher<Property>();
				prop=fs.FindByPrimaryKey(IDProperty);
			} 
						
			if (prop==null)
				prop=new Property(this,IDProperty);

			return prop;
		}

        public async Task<Property> GetPropertyAsync(int IDProperty)
        {
            // Uses the same mode test as the synchronous overload. The fallback goes through
            // Property.GetByPrimaryKeyAsync instead of the constructor.
            Property prop = null;

            if (_ServerMode && (!_ForExchange || XmlFeedMode))
            {
                FastSearcheableCollection<Property> fs = GetFastSearcher<Property>();
                prop = await fs.FindByPrimaryKeyAsync(IDProperty);
            }
            
            if (prop == null)
                prop = await Property.GetByPrimaryKeyAsync(this, IDProperty);

            return prop;
        }

        /// <summary>
        /// Returns a particular property by its unique ID.
        /// </summary>
        /// <param name="UniqueID">Unique ID of the Property</param>
        /// <returns>Property object or nothing.</returns>
        public Property GetProperty(string UniqueID)
		{
			// The mode test here has no XmlFeedMode clause, so in exchange mode the lookup always
			// goes to the constructor. That constructor is called with the unique ID and the
			// arguments 1 and true, and its EdbItmNotExists is turned into a null result.
			Property prop=null;

			if (_ServerMode && !_ForExchange)
			{
				FastSearcheableCollection<Property> fs=GetFastSearcher<Property>();
				prop=fs.FindByExternalID(UniqueID);
			} 
			
			if (prop==null)
			{
				try
				{
					prop=new Property(this,UniqueID,1,true);
				}
				catch (EdbItmNotExists)
				{
					prop=null;
				}
			}

			return prop;
		}
		
		
		
		/// <summary>
		/// ReturnsPropertyGroupCollection object.
		/// </summary>
		/// <returns>PropertyGroupCollection object.</returns>
		public PropertyGroupCollection GetPropertyGroups(bool WithLangAttrs)
		{
			// Works like GetProperties: the collection is named "PropertyGroups" and is switched
			// to current-language attributes on request.
			PropertyGroupCollection coll=new PropertyGroupCollection(this, "PropertyGroups");
            if (WithLangAttrs)
                coll.DynamicSql.ForCurrentLang = true;

			return coll;
		}


		/// <summary>
		/// Creates a new property group.
		/// </summary>
		/// <returns>PropertyGroup object.</returns>
		public PropertyGroup CreatePropertyGroup()
		{
			return new PropertyGroup(this);		
		}

		/// <summary>
		/// Returns PropertyGroup object by it's ID.
		/// </summary>
		/// <param name="IDPropertyGroup"></param>
		/// <returns>PropertyGroup object.</returns>
		public PropertyGroup GetPropertyGroup(int IDPropertyGroup)
		{
			// No searcher or cache is used; any failure from the constructor reaches the caller.
			return new PropertyGroup(this,IDPropertyGroup);
		}

		/// <summary>
		/// Returns generic business object by ISObject type and its primary key.
		/// </summary>
		/// <param name="Type">ISObject type</param>
		/// <param name="PrimaryKey">ID of the object</param>
		/// <returns>Business object</returns>
		public BaseBusinessObject GetISObjectByType(int Type, int PrimaryKey)
		{
			// Resolves the type ID to an ISObjectType and uses its uppercased ConfigName to find
			// the business object config. That config's assembly is loaded, ItemType is
			// instantiated with (this, PrimaryKey), and the result is returned. Only an
			// EdbItmNotExists caught here becomes null; reflection or config errors propagate.
			try
			{
				ISObjectType isObj=new ISObjectType(this, Type);

				string afterdotbig = isObj.ConfigName.ToUpper();

				BusinessObjectConfig objCfg=(BusinessObjectConfig)Config.BusinessObjects[afterdotbig.ToUpper()];
				Assembly typeAssembly=Assembly.Load(objCfg.Assembly);

				Type type=typeAssembly.GetType(objCfg.ItemType);
				object[] param = {this, PrimaryKey};

				return (BaseBusinessObject)Activator.CreateInstance(type, param);
			}
			catch(EdbItmNotExists)
			{
				return null;
			}		
		}
		
		/// <summary>
		/// Creates a new business object of the ISObject type with the given external ID (without any overwriting of any stuff etc.).
		/// </summary>
		/// <param name="Type">ISObject type</param>
		/// <param name="ExternalID">External ID of an item</param>
		/// <returns>Business object</returns>
		public ISObjectBase CreateISObjectByExternalID(ISObjectType Type, string ExternalID)
		{
			// Uses the single-argument (this) constructor, so the object is new rather than
			// loaded. Only its ISObject.ExternalID is set, and nothing is saved here.
			string afterdot = Type.ConfigName.ToUpper();

			BusinessObjectConfig objCfg=(BusinessObjectConfig)Config.BusinessObjects[ afterdot.ToUpper()];
			Assembly typeAssembly=Assembly.Load(objCfg.Assembly);

			Type type=typeAssembly.GetType(objCfg.ItemType);
			
			object[] param={this};
			ISObjectBase obj=(ISObjectBase)Activator.CreateInstance(type,param);

			obj.ISObject.ExternalID=ExternalID;			
		
			return obj;		
		}


        /// <summary>
        /// Return generic business object by ISObject type and its external ID.
        /// </summary>
        public ISObjectBase GetISObjectByExternalID(Type type, string ExternalID, bool InvokeErrorOnMissing)
        {
            // Keys the config by the CLR type's Name in upper case instead of an ISObjectType's
            // ConfigName, and applies no ImportOptions translation. The constructor receives
            // (this, ExternalID, user nest ID, flag), and the external ID is written back only
            // when the object reports EnumSaveState.INSERTED.
            string Name = type.Name.ToUpper();

            BusinessObjectConfig objCfg = (BusinessObjectConfig)Config.BusinessObjects[Name];
            Assembly typeAssembly = Assembly.Load(objCfg.Assembly);

            Type itemType = typeAssembly.GetType(objCfg.ItemType);

            if (itemType == null)
                throw new ETypeByConfigNotFoundInAssembly("Business Config Error: Item Type " + objCfg.ItemType + " not found for business object {" + Name + "} in Assembly " + typeAssembly.FullName);
            object[] param = { this, ExternalID, UserSession.UserNest.IDNest, InvokeErrorOnMissing };
            ISObjectBase obj = (ISObjectBase)Activator.CreateInstance(itemType, param);
            
            if (obj.SaveState == EnumSaveState.INSERTED)
                obj.ISObject.ExternalID = ExternalID;
            
            return obj;
        }

        /// <summary>
        /// Return generic business object by ISObject type and its external ID. If no object is found new one is returned (without any overwriting).
        /// </summary>
        /// <param name="Type">ISObject type</param>
        /// <param name="ExternalID">External ID of an item</param>
        /// <returns>Business object</returns>
        public ISObjectBase GetISObjectByExternalID(ISObjectType Type, string ExternalID)
		{
			// Passes false for InvokeErrorOnMissing.
			return GetISObjectByExternalID(Type,ExternalID,false);
		}

        public async Task<ISObjectBase> GetISObjectByExternalIDAsync(ISObjectType Type, string ExternalID)
        {
            return await GetISObjectByExternalIDAsync(Type, ExternalID, false);
        }

        /// <summary>
        /// Only PRODUCT has an async path, through GetProductByUIDAsync. When errors are not
        /// requested and nothing is found, a new Product carrying the external ID is returned.
        /// Every other type runs the synchronous overload; this method itself does not call
        /// ImportOptions.
        /// </summary>
        public async Task<ISObjectBase> GetISObjectByExternalIDAsync(ISObjectType Type, string ExternalID, bool InvokeErrorOnMissing)
        {
            if ((ISObjectTypeEnum)Type.IDISObjectType == ISObjectTypeEnum.PRODUCT)
            {
                ISObjectBase obj = await GetProductByUIDAsync(ExternalID, InvokeErrorOnMissing);

                if (!InvokeErrorOnMissing && obj == null)
                {
                    obj = new Product(this);
                    obj.ISObject.ExternalID = ExternalID;
                }

                return obj;
            }

            return GetISObjectByExternalID(Type, ExternalID, InvokeErrorOnMissing);

        }


		/// <summary>
		/// Return BO by ISObject type and its external ID.
		/// If import options are set, the external ID is translated to the internal UID. If InvokeErrorOnMissing is true and no object found exception is raised.
		/// </summary>
		/// <param name="Type">ISObject type</param>
		/// <param name="ExternalID">External ID of an item</param>
		/// <returns>Business object</returns>
		public ISObjectBase GetISObjectByExternalID(ISObjectType Type, string ExternalID, bool InvokeErrorOnMissing)
		{
            // When ImportOptions is set, the incoming ID is translated with GetInshopUID, and a
            // null or empty mapping throws UnmappedExternalID before any object is built. From
            // then on the translated value is used both as the constructor argument and as the
            // ExternalID stored on INSERTED objects.
            string externalID = ExternalID;

            if (this.ImportOptions != null)
            {
                externalID = this.ImportOptions.GetInshopUID((ISObjectTypeEnum)Type.IDISObjectType, ExternalID);

                if (string.IsNullOrEmpty(externalID))
                    throw new UnmappedExternalID((ISObjectTypeEnum)Type.IDISObjectType, ExternalID);
            }

            // The rest of the method matches the Type-based overload, except that the config key
            // comes from ConfigName.
            string Name = Type.ConfigName.ToUpper();			

			BusinessObjectConfig objCfg=(BusinessObjectConfig)Config.BusinessObjects[Name];
			Assembly typeAssembly=Assembly.Load(objCfg.Assembly);

			Type itemType=typeAssembly.GetType(objCfg.ItemType);

			if (itemType==null)
				throw new ETypeByConfigNotFoundInAssembly("Business Config Error: Item Type "+objCfg.ItemType+" not found for business object {"+Name+"} in Assembly "+typeAssembly.FullName);

			object[] param={this,externalID,UserSession.UserNest.IDNest,InvokeErrorOnMissing};
			ISObjectBase obj=(ISObjectBase)Activator.CreateInstance(itemType,param);
			
            if (obj.SaveState == EnumSaveState.INSERTED)
                obj.ISObject.ExternalID = externalID;

			return obj;		
		}
		
		/// <summary>
		/// Returns collection of business objects by ISObject type.
		/// </summary>
		/// <param name="Type">ISObject type identifier</param>
		/// <returns>Business objects</returns>
		public ISObjectCollection GetISObjectsByISObjectType(ISObjectType Type)
		{
			// Wraps the type in ISObjectCollectionForISObjectType.
			return new ISObjectCollectionForISObjectType(this,Type);
		}
		
		/// <summary>
		/// Gets/sets server mode
		/// </summary>
		public bool ServerMode
		{
			set
			{
				_ServerMode=value;
			}
			get
			{
				return _ServerMode;
			}
		}

        public bool EditingMode { get; set; }


		/// <summary>
		/// Gets/sets condensed master exchange mode
		/// </summary>
		public EnumMasterMode MasterExchangeMode
		{
			set
			{
				_MasterExchangeMode=value;
			}
			get
			{
				return _MasterExchangeMode;
			}
		}


		/// <summary>
		/// Tests if the master exchange is of this mode
		/// </summary>
		/// <param name="mode">Mode to test</param>
		/// <returns>true if it is in this mode, false otherwise</returns>
		public bool IsMasterExchangeMode(EnumMasterMode mode)
		{
			// Tests a bit flag set: every bit of mode must be present in the current mode. For
			// example, a current mode combining A and B passes for A alone. The > 0 guard makes
			// the test false whenever the current mode is 0 or negative, even for mode 0, which
			// would otherwise match trivially.
			return (_MasterExchangeMode>0 && (_MasterExchangeMode & mode)==mode);
		}

		/// <summary>
		/// Returns a particular PaymentMethod by its Name.
		/// </summary>
		/// <param name="Name">Name of the Payment Method</param>
		/// <returns>Payment Method object or nothing.</returns>
		public PaymentMethod GetPaymentMethodByName(string Name)
		{
			PaymentMethod pm;

			try
			{
				// Looks the name up within the current user's nest, passing true as the last
				// constructor argument; a missing row gives null.
				pm=new PaymentMethod(this,Name,UserSession.UserNest.IDNest,true);
			}
			catch(EdbItmNotExists)
			{
				pm=null;
			}
			return pm;
		}

		/// <summary>
		/// Returns ISObjectType object using ISObject type id. Caching is used.
		/// </summary>
		/// <param name="Type">ISObject type</param>
		/// <returns>Business object</returns>
		public ISObjectType GetISObjectType(int Type)
		{
			// Caches per BusinessCore instance in _isObjectTypeTable. Any exception returns null
			// and caches nothing, so a failing type ID is queried again on each call.
			if (_isObjectTypeTable.ContainsKey(Type))
				return _isObjectTypeTable[Type];
			else
			{
				try
				{
					ISObjectType otype=new ISObjectType(this,Type);
					_isObjectTypeTable.Add(Type,otype);
					return otype;

				}
				catch(System.Exception)
				{
					// nooo no data found
					return null;
				}
			}
		}

		/// <summary>
		/// Creates an empty collection of business objects. For use in bindings
		/// </summary>
		/// <param name="cfg">Exchange config</param>
		/// <returns>Collection</returns>
		public ISObjectCollection GetBindCollection(ExchConfig cfg)
		{
			// ManuallyFilled is set before loading; the summary of
			// GetEmptyCollectionByISObjectType says this flag leaves filtering uninitialized.
			// LoadCollection then fills the collection from the exchange config with false,
			// whereas GetBindCollectionWithAllISObjects passes true.
			ISObjectCollection coll=new ISObjectCollection(this);
			coll.ManuallyFilled=true;
			coll.LoadCollection(cfg,false);
			return coll;
		}

        public async Task<ISObjectCollection> GetBindCollectionAsync(ExchConfig cfg)
        {
            ISObjectCollection coll = new ISObjectCollection(this);
            coll.ManuallyFilled = true;
            await coll.LoadCollectionAsync(cfg, false);
            return coll;
        }

        public ISObjectCollection GetBindCollectionWithAllISObjects(ExchConfig cfg, int isobjecttype, IEnumerable<IConstraintWithValue> constraints)
        {
            // Builds the collection for the type ID and appends each constraint as a filter value
            // on the root, using its operator and value; a null constraints argument adds none.
            // This synchronous version constructs ISObjectType directly, so a bad ID throws here.
            ISObjectType isotype = new ISObjectType(this, isobjecttype);
            ISObjectCollection coll = GetISObjectsByISObjectType(isotype);

            if (constraints != null)
            {
                foreach (var cnt in constraints)
                {
                    var cond = coll.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint(cnt.Constraint));
                    cond.CompareOperator = cnt.Operator;
                    cond.Value = cnt.ConstraintValue;
                }
            }
            
            coll.LoadCollection(cfg, true);
            return coll;
        }

        public async Task<ISObjectCollection> GetBindCollectionWithAllISObjectsAsync(ExchConfig cfg, int isobjecttype, IEnumerable<IConstraintWithValue> constraints)
        {
            // The async version goes through GetISObjectType, which caches the type and returns
            // null when the type cannot be built.
            ISObjectType isotype = GetISObjectType(isobjecttype);
            ISObjectCollection coll = GetISObjectsByISObjectType(isotype);

            if (constraints != null)
            {
                foreach (var cnt in constraints)
                {
                    var cond = coll.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint(cnt.Constraint));
                    cond.CompareOperator = cnt.Operator;
                    cond.Value = cnt.ConstraintValue;
                }
            }

            await coll.LoadCollectionAsync(cfg, true);
            return coll;
        }


		/// <summary>
		/// Returns generic empty collection of business objects by ISObject type.
		/// </summary>
		/// <param name="Type">ISObject type</param>
		/// <returns>Empty business collection</returns>
		public BasicCollection GetCollectionByISObjectType(int Type)
		{
			// Looks up the collection config through ConfigCollection and Config.Collections. The
			// collection is constructed with (this, uppercased collection name) and ManuallyFilled
			// is left untouched. Any exception at all becomes null.
			try
			{
				ISObjectType isObj=new ISObjectType(this,Type);
				string afterdot=isObj.ConfigCollection.ToUpper();
				BusinessCollectionConfig colCfg=(BusinessCollectionConfig)Config.Collections[afterdot.ToUpper()];
				Assembly typeAssembly=Assembly.Load(colCfg.Assembly);

				Type type=typeAssembly.GetType(colCfg.ItemType);
				object[] param={this,afterdot};
				return (BasicCollection)Activator.CreateInstance(type,param);
			}
			catch(System.Exception)
			{
				return null;
			}		
		}

		/// <summary>
		/// Export mode.
		/// </summary>
		public EnumExportMode ExportMode
		{
			get{return _ExportMode;}
			set{_ExportMode=value;}
		}

		
		/// <summary>
		/// True to load collections for language which is defined as the default language.
		/// </summary>
		public bool ForCurrentLanguageDefault
		{
			get{return _ForCurrentLanguageDefault;}
			set{_ForCurrentLanguageDefault = value;}
		}

		/// <summary>
		/// Returns an empty collection of business objects by ISObject type.
		/// The flag ManuallyFilled is true after creation so no filtering is initialized.
		/// </summary>
		/// <param name="Type">ISObject type</param>
		/// <returns>Empty business collection</returns>
		public BasicCollection GetEmptyCollectionByISObjectType(int Type)
		{
			// Same resolution as GetCollectionByISObjectType, but the new collection is marked
			// ManuallyFilled before it is returned; any exception gives null.
			try
			{
				ISObjectType isObj=new ISObjectType(this,Type);
				string afterdot=isObj.ConfigCollection.ToUpper();
				BusinessCollectionConfig colCfg=(BusinessCollectionConfig)Config.Collections[afterdot.ToUpper()];
				Assembly typeAssembly=Assembly.Load(colCfg.Assembly);

				Type type=typeAssembly.GetType(colCfg.ItemType);
				object[] param={this,afterdot};
                BasicCollection emptyColl = (BasicCollection)Activator.CreateInstance(type, param);
                emptyColl.ManuallyFilled = true;
				return emptyColl;
			}
			catch(System.Exception)
			{
				return null;
			}		
		}


		/// <summary>
		/// Returns an empty collection of business objects by ISObject type.
		/// The flag ManuallyFilled is true after creation so no filtering is initialized.
		/// </summary>
		/// <param name="CollType">Type of the collection</param>
		/// <returns>Empty business collection</returns>
		public BasicCollection GetEmptyCollection(System.Type CollType)
		{
			try
			{
				// The collection name passed is CollType.Name exactly as written, not upper-cased
				// as in the ISObjectType-based variants.
				object[] param={this,CollType.Name};
				BasicCollection emptyColl=(BasicCollection)Activator.CreateInstance(CollType, param);
				emptyColl.ManuallyFilled=true;
				return emptyColl;
			}
			catch(System.Exception)
			{
				return null;
			}		
		}

		public ComponentGroup GetComponentGroup(int IDComponentGroup)
		{
			// A missing group gives null; other exceptions propagate.
			ComponentGroup cm=null;
			try
			{     
				cm=new ComponentGroup(this,IDComponentGroup);
				return cm;
			}
			catch(EdbItmNotExists)
			{			
			}
			return null;
		}
		
		public ComponentGroup CreateComponentGroup()
		{
			ComponentGroup cm=null;   
			cm=new ComponentGroup(this);
			return cm;
		}

		public ComponentGroupCollection GetComponentGroups()
		{					  				 			 
			return new ComponentGroupCollection(this,"ComponentGroups");			
		}


    public ISObjectType GetISObjectTypeByConfigName(string Name)
    {
        try
        {
            // A missing config name is rethrown as EInvalidISObjectType, with the original
            // exception kept as the inner one.
            return new ISObjectType(this, Name);
        }
        catch (EdbItmNotExists ex)
        {
            throw new EInvalidISObjectType(Name, ex);
        }
    }
		 
    public OrderPaymentMethod GetOrderPaymentMethodByVarSymbol(string VarSymbol, int IDPaymentMethod)
    {
        OrderPaymentMethod oPayment = null;
        try
        {
            // Loads by variable symbol within the payment method; a missing row gives null.
            oPayment = new OrderPaymentMethod(this, VarSymbol, IDPaymentMethod);
        }
        catch (EdbItmNotExists)
        {
        }
        return oPayment;
    }

    public OrderPaymentMethod GetOrderPaymentMethodByTransactionId(string transactionId, string VarSymbol, int IDPaymentMethod)
    {
        OrderPaymentMethod oPayment = null;
        try
        {
            // Loads by transaction ID, variable symbol and payment method; a missing row gives
            // null.
            oPayment = new OrderPaymentMethod(this, transactionId, VarSymbol, IDPaymentMethod);
        }
        catch (EdbItmNotExists)
        {
        }
        return oPayment;
    }

    public bool ExchangeAllMode
    {
        get { return _ExchangeAllMode; }
        set { _ExchangeAllMode = value; }
    }

    public OrderNumberConstructor OrderNumber
    {
        get
        {
            // Filled lazily by ReadOrdernumberClass. If that call leaves _OrderNumber null, null
            // is returned and the read is tried again on the next access.
            if (_OrderNumber == null)
                ReadOrdernumberClass();

            return _OrderNumber;
        }
    }

		
		/// <summary>
		/// Creates at most one exchange collection per type while the store lives. The key is the
		/// type's full name in lower case, the collection is built with (this, short name), and
		/// ForExchange is set on its SQL. The same CollectionStore also holds the external-ID
		/// tables.
		/// </summary>
		internal BasicCollection GetCollectionInAllExchangeMode(System.Type CollType)
		{
			BasicCollection emptyColl=null;
			// jiz vytvoreno
			if (this.CollectionStore != null && CollectionStore.ContainsKey(CollType.ToString().ToLower()))
			{
				emptyColl=CollectionStore[CollType.ToString().ToLower()] as BasicCollection;
			}
			else
			{
				object[] param={this,CollType.Name.ToString()};
				emptyColl=Activator.CreateInstance(CollType, param ) as BasicCollection;
				emptyColl.DynamicSql.ForExchange=true;

				if (CollectionStore==null)
					CollectionStore=new Hashtable();

				CollectionStore.Add(CollType.ToString().ToLower(),emptyColl);
			}
			
			return emptyColl;
		}
		
		
		/// <summary>
		/// Gets the languages enabled for the active profile.
		/// </summary>
		public Language[] GetEnabledLangs()
		{
			// Returns an empty array when there is no active profile. Otherwise each
			// ProfileLanguages item contributes its "Language" value, cast with `as`, so an
			// element can be null if that value is not a Language.
			List<Language> langArr = new List<Language>();
			if (this.ActiveProfile != null)
			{
				BasicCollection coll = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
				for (int i = 0; i < coll.Count; i++)
				{
					langArr.Add((((coll[i] as BaseBusinessObject).GetValue("Language")) as Language));
				}
			}
			return langArr.ToArray();
		} 
		
		/// <summary>
		/// Drops both the cached exchange collections and the ID tables, so the next lookup reloads
		/// them from the database.
		/// </summary>
		public void ClearCollectionStore()
		{
			if (CollectionStore!=null)
				CollectionStore.Clear();	
		}

		/// <summary>
		/// Loads all IDs of business objects and their external IDs.
		/// </summary>
		/// <param name="config">Configured type of the object</param>
		/// <returns>Hashtable with keys ID of object and values as External IDs. All identifiers are lowercased.</returns>
		private Hashtable GetIDsForExternalIDEx(string config)
		{	
			// The config is looked up by upper-cased name and must define a READIDS procedure. Its
			// SQL name goes to BaseModule.LoadIDs, and any result other than OK becomes an
			// exception from GetExceptionByResult, tagged with the config and procedure names in
			// Data.
			BusinessObjectConfig coll=(BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
			if(coll==null)
				throw new EConfigMissing(string.Format("Business Object config missing: {0}.",config));

			SimpleProcedure proc=coll.FindProcedureByType(EnumProcedureTypes.READIDS.ToString());
			if (proc==null)
			{
				throw new EProcedureMissing(string.Format("Business Object config error: Procedure READIDS missing for object {0}.",config));
			}
				
			string proc1=proc.SqlName;

			Hashtable data;
			RESULT_STATE state=_MicroCore.Bases.BaseModule.LoadIDs(proc1,out data);			
		
			if(state!=RESULT_STATE.OK)
			{								
				Exception  MicroEx=GetExceptionByResult(state, _MicroCore.Bases.BaseModule.LastException);
				MicroEx.Data.Add("config",config);
				MicroEx.Data.Add("proc",proc1);
				throw MicroEx;
			}
			
			return data;
		}

        /// <summary>
        /// Same steps as the synchronous version. LoadIDsAsync returns the table and the state
        /// together because an async method cannot use an out parameter.
        /// </summary>
        private async Task<Hashtable> GetIDsForExternalIDExAsync(string config)
        {
            BusinessObjectConfig coll = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            if (coll == null)
                throw new EConfigMissing(string.Format("Business Object config missing: {0}.", config));

            SimpleProcedure proc = coll.FindProcedureByType(EnumProcedureTypes.READIDS.ToString());
            if (proc == null)
            {
                throw new EProcedureMissing(string.Format("Business Object config error: Procedure READIDS missing for object {0}.", config));
            }

            string proc1 = proc.SqlName;
            var res = await _MicroCore.Bases.BaseModule.LoadIDsAsync(proc1);
            Hashtable data = res.Table;
            RESULT_STATE state = res.State;

            if (state != RESULT_STATE.OK)
            {
                Exception MicroEx = GetExceptionByResult(state, _MicroCore.Bases.BaseModule.LastException);
                MicroEx.Data.Add("config", config);
                MicroEx.Data.Add("proc", proc1);
                throw MicroEx;
            }

            return data;
        }

        /// <summary>
        /// Always reads the READIDS procedure from the "ISObject" config and passes the type's
        /// integer value to LoadISObjectIDs. On failure, the ISObjectType is added to the exception
        /// Data as well.
        /// </summary>
        private Hashtable GetISObjectIDsForExternalIDEx(ISObjectTypeEnum ISObjectType)
        {
            string config = "ISObject";

            BusinessObjectConfig coll = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            if (coll == null)
                throw new EConfigMissing(string.Format("Business Object config missing: {0}.", config));

            SimpleProcedure proc = coll.FindProcedureByType(EnumProcedureTypes.READIDS.ToString());
            if (proc == null)
            {
                throw new EProcedureMissing(string.Format("Business Object config error: Procedure READIDS missing for object {0}.", config));
            }

            string proc1 = proc.SqlName;

            Hashtable data;
            RESULT_STATE state = _MicroCore.Bases.BaseModule.LoadISObjectIDs(proc1, (int)ISObjectType, out data);

            if (state != RESULT_STATE.OK)
            {
                Exception MicroEx = GetExceptionByResult(state, _MicroCore.Bases.BaseModule.LastException);
                MicroEx.Data.Add("config", config);
                MicroEx.Data.Add("ISObjectType", ISObjectType);
                MicroEx.Data.Add("proc", proc1);
                throw MicroEx;
            }

            return data;
        }

        private async Task<Hashtable> GetISObjectIDsForExternalIDExAsync(ISObjectTypeEnum ISObjectType)
        {
            string config = "ISObject";

            BusinessObjectConfig coll = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            if (coll == null)
                throw new EConfigMissing(string.Format("Business Object config missing: {0}.", config));

            SimpleProcedure proc = coll.FindProcedureByType(EnumProcedureTypes.READIDS.ToString());
            if (proc == null)
            {
                throw new EProcedureMissing(string.Format("Business Object config error: Procedure READIDS missing for object {0}.", config));
            }

            string proc1 = proc.SqlName;

            // Same as the synchronous version, except that state and table arrive in one
            // ResultStateWithTable.
            BaseModule.ResultStateWithTable resWithTable = await _MicroCore.Bases.BaseModule.LoadISObjectIDsAsync(proc1, (int)ISObjectType);
            Hashtable data = resWithTable.Table;
            RESULT_STATE state = resWithTable.State;

            if (state != RESULT_STATE.OK)
            {
                Exception MicroEx = GetExceptionByResult(state, _MicroCore.Bases.BaseModule.LastException);
                MicroEx.Data.Add("config", config);
                MicroEx.Data.Add("ISObjectType", ISObjectType);
                MicroEx.Data.Add("proc", proc1);
                throw MicroEx;
            }

            return data;
        }
		
		/// <summary>
		/// Returns IDs for external IDs in the CollectionStore Hashtable using memory
		/// </summary>
		/// <param name="objectypeconfig">The object type and the COLLECTION to store.</param>
		/// <returns>Hashtable of IDs</returns>
		public Hashtable GetIDsForExternalID(string objectypeconfig)
		{
			// Memoizes the ID table under the lower-cased config name, so "Product" and "PRODUCT"
			// share one entry. A table stays cached until ClearCollectionStore, and load failures
			// add nothing to the store.
			if (CollectionStore==null)
				CollectionStore=new Hashtable();

			if (CollectionStore.ContainsKey(objectypeconfig.ToLower()))
			{
				return (Hashtable)CollectionStore[objectypeconfig.ToLower()];
			}
			else
			{
				Hashtable data=GetIDsForExternalIDEx(objectypeconfig);
				CollectionStore.Add(objectypeconfig.ToLower(),data);
				return data;
			}
		}

        public async Task<Hashtable> GetIDsForExternalIDAsync(string objectypeconfig)
        {
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            // Another call for the same name can run while this one is awaiting the load; the Add
            // below throws if that call stored the key first.
            if (CollectionStore.ContainsKey(objectypeconfig.ToLower()))
            {
                return (Hashtable)CollectionStore[objectypeconfig.ToLower()];
            }
            else
            {
                Hashtable data = await GetIDsForExternalIDExAsync(objectypeconfig); 
                CollectionStore.Add(objectypeconfig.ToLower(), data);
                return data;
            }
        }

        public Hashtable GetISObjectIDsForExternalID(ISObjectTypeEnum ISObjectType)
        {
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            // Keys are prefixed to keep them apart from config-name keys; for example,
            // ISObjectTypeEnum.PRODUCT is stored as "isobject|PRODUCT".
            string collIdent = "isobject|" + ISObjectType.ToString();

            if (CollectionStore.ContainsKey(collIdent))
            {
                return (Hashtable)CollectionStore[collIdent];
            }
            else
            {
                Hashtable data = GetISObjectIDsForExternalIDEx(ISObjectType);
                CollectionStore.Add(collIdent, data);
                return data;
            }
        }

        public async Task<Hashtable> GetISObjectIDsForExternalIDAsync(ISObjectTypeEnum ISObjectType)
        {
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            string collIdent = "isobject|" + ISObjectType.ToString();

            // Uses the same key format and caching as the synchronous version; the Add below
            // throws if the key was stored while the load was awaited.
            if (CollectionStore.ContainsKey(collIdent))
            {
                return (Hashtable)CollectionStore[collIdent];
            }
            else
            {
                Hashtable data = await GetISObjectIDsForExternalIDExAsync(ISObjectType);
                CollectionStore.Add(collIdent, data);
                return data;
            }
        }

        public ISObjectTypeCollection GetISObjectTypeCollection()
        {
            // Builds a new ISObjectTypeCollection named "ISObjectTypes" on each call.
            return new ISObjectTypeCollection(this, "ISObjectTypes");
        }

    }
}
