/*
 * Acts as the business core's factory and lookup front end for codebook entities such as levels,
 * discounts, delivery methods, packing boxes, products, price lists, storerooms, manufacturers,
 * VAT rates, account groups and orders. Each entity and collection is built bound to this core,
 * and list filters are added through the collection's DynamicSql or ViewFilter using constraint
 * definitions taken from Config. In server mode outside exchange, single-item lookups for delivery
 * methods, price lists, storerooms and manufacturers go to an in-memory fast searcher instead of
 * building the entity. Several results are kept on the instance until cleared: the root level, the
 * manufacturer collection, discount collections by type and the main storeroom ID. It also wraps
 * the object container with get/hit counters and offers logging helpers that fill in log file,
 * request type and account.
 */
using System;
using System.Collections;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer
{

public partial class BusinessCore
{
    /// <summary>
    /// Registers session context only when ExistsTable reports the stored-procedure name. Computer
    /// and user names fall back to LogHolder values when the instance's log-source values are null
    /// or empty. The account ID stays 0 when nobody is logged in.
    /// </summary>
    public void RegisterDBSessionContext()
    {
        const string spRegisterDBSessionContext = "spRegisterDBSessionContext";
        string context = GetDBSessionContext();

        if (ExistsTable(spRegisterDBSessionContext))
        {
            string pcName = this.LogSourcePCName;
            if (string.IsNullOrEmpty(pcName))
                pcName = LogHolder.GetComputerName();
            string userName = this.LogSourcePCUser;
            if (string.IsNullOrEmpty(userName))
                userName = LogHolder.GetUserName();

            int accountID = 0;
            if (IsLoggedIn)
                accountID = this.UserSession.IDAccount;

            DBEngineMod.RegisterDBSessionContext(accountID, (short)LogSourceType, ForExchange, pcName, userName, context);
        }
    }

    #region level handling functions

    /// <summary>
    /// Any exception from the Level constructor is swallowed, so a missing or failing lookup
    /// returns null.
    /// </summary>
    public Level GetLevelByExternalID(string UniqueID)
    {
        Level Res = null;
        try
        {
            Res = new Level(this, UniqueID, 1, true);
        }
        catch
        {
        }

        return Res;
    }

    /// <summary>
    /// Looks the level up by external ID in the fast searcher after setting UseAlways on it. Any
    /// exception gives null instead of propagating.
    /// </summary>
    public Level GetLevelByExternalIDFast(string UniqueID)
    {
        Level res = null;
        try
        {
            FastSearcheableCollection<Level> levelSearcher = GetFastSearcher<Level>();
            levelSearcher.UseAlways = true;
            res = levelSearcher.FindByExternalID(UniqueID);
        }
        catch
        {
        }
        return res;
    }


    #endregion

    #region discounts support

    /// <summary>
    /// Drops whatever ordering the collection started with and sorts only by the DiscountMinPrice
    /// constraint, so volume discounts come out in order of that column.
    /// </summary>
    public DiscountCollection GetVolumeDiscounts()
    {
        DiscountCollection Res = new DiscountCollection(this, "VolumeDiscounts");
        Res.DiscountType = EnumDiscountType.VOLUME;
        Res.DynamicSql.Ordering.Clear();
        Res.DynamicSql.Ordering.Add(new Ordering(Config.GetConstraint("DiscountMinPrice")));
        return Res;
    }

    /// <summary>
    /// Returns an unsaved discount with type code 5, marked as relative rather than absolute.
    /// </summary>
    public Discount CreateVolumeDiscount()
    {
        Discount md = new Discount(this);
        md.DiscountType = 5;
        md.IsAbsolute = false;
        return md;
    }

    /// <summary>
    /// vraci kolekci extra ploacek. Extra peace je dle typu zpusoby placeni.<br />
    /// (dane typy extra ploatek - EnumDiscountType.BACSDISCOUNT, EnumDiscountType.COLLECTDISCOUNT, EnumDiscountType.CODDISCOUNT, EnumDiscountType.CREDITCARDDISCOUNT)
    /// </summary>
    /// <param name="DiscountType">typ dane slevy</param>
    /// <returns></returns>
    public DiscountCollection GetExtraPayDiscounts(EnumDiscountType DiscountType)
    {
        // The per-type dictionary is created lazily on first use. Repeated calls with the same
        // type return the same collection instance, so changes made to it by one caller are seen
        // by the next. Its ordering is cleared and not replaced, unlike GetVolumeDiscounts.
        if (_discountsByType == null)
            _discountsByType = new Dictionary<EnumDiscountType, DiscountCollection>();

        if (_discountsByType.ContainsKey(DiscountType))
            return _discountsByType[DiscountType];

        var dc = new DiscountCollection(this, "ExtraPayDiscounts");
        dc.DiscountType = DiscountType;
        dc.DynamicSql.Ordering.Clear();

        _discountsByType.Add(DiscountType, dc);

        return dc;
    }

    /// <summary>
    /// vraci slevu dle ID
    /// </summary>
    /// <param name="IDDiscount">sjednoznacnujici cislo slevy</param>
    /// <returns>slevu</returns>
    public Discount GetDiscount(int IDDiscount)
    {
        // Builds the discount straight from its primary key; any lookup failure comes from the
        // Discount constructor and is not caught here.
        return new Discount(this, IDDiscount);
    }


    /// <summary>
    /// vraci vsechny slevy nezavisle na typu
    /// </summary>
    /// <returns></returns>
    public DiscountCollection GetDiscounts()
    {
        return new DiscountCollection(this, "Discounts");
    }

    #endregion

    #region config support

    /// <summary>
    /// Resets _Config first, so a failed load leaves no stale configuration. With caching enabled
    /// it first tries the cache entry for BsConfig, accepting it only if it really is a
    /// BusinessLayerConfig. On a miss it loads from ConfigDir and stores the result in the cache.
    /// </summary>
    private void ReadConfig(string ConfigDir, bool IsEnabledCache)
    {
        _Config = null;
        if (IsEnabledCache)
        {
            object obj = _Cache.Get(CacheObjectTypes.BsConfig, "", 0, 0, 0, 0, 0);
            if ((obj != null) && (obj is BusinessLayerConfig))
            {
                _Config = (BusinessLayerConfig)obj;
            }
        }
        if (_Config == null)
        {
            _Config = new BusinessLayerConfig(ConfigDir);
            if (IsEnabledCache)
                _Cache.Add(CacheObjectTypes.BsConfig, string.Empty, _Config, 0, 0, 0, 0, 0, 1, 1000);
        }
    }

    public void RefreshConfiguration()
    {
        // Passing false skips the cache for both the read and the write, so a fresh configuration
        // is loaded from the stored ConfigPath, but any cached copy is not replaced.
        ReadConfig((string)_ConfigTable["ConfigPath"], false);
    }

    public void ReleaseLevelRoot()
    {
        // nastavenim na null uvolnime level. Prinutime tim uzivatele, aby level na novo ziskal
        this._LevelRoot = null;
    }

    /// <summary>
    /// vraci korenovou uroven
    /// </summary>
    /// <returns></returns>
    public Level GetLevelRoot()
    {
        // Builds the root level lazily and keeps it in _LevelRoot. The constructor flag is true
        // only when an active language is set. If the constructor throws, _LevelRoot stays null
        // and the next call tries again.
        if (_LevelRoot == null)
        {
            if (ActiveLanguage != null)
            {
                _LevelRoot = new Level(this, true);
            }
            else
                _LevelRoot = new Level(this, false);
        }
        return _LevelRoot;
    }

    
    #endregion

    #region account management

    public AccountCollection GetAccountCollection()
    {
        return new AccountCollection(this, "Accounts");
    }

    public AccountCollection GetAccountCollection(EnumRole role)
    {
        // The role becomes an equality filter on the RoleID constraint, compared as a short.
        AccountCollection accColl = new AccountCollection(this, "Accounts");

        WhereFilterValue r = accColl.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint("RoleID"));
        r.Value = (short)role;
        r.CompareOperator = EnumCompareOperator.coOpEqual;
        return accColl;
    }

    #endregion

    #region global settings support

    public GlobalSettValue GetGlobalSettingValue(string Section, string SubSection, string Key)
    {
        return new GlobalSettValue(this, Section, SubSection, Key);
    }

    /// <summary>
    /// Falls back to defValue in order: missing setting, then null value. A stored bool is returned
    /// as is; anything else goes through Convert.ToBoolean. For example, the string "true" gives
    /// true and the integer 0 gives false, while the string "yes" throws FormatException and yields
    /// defValue.
    /// </summary>
    public bool GetBoolGlobalSettingValue(string section, string subsection, string key, bool defValue)
    {
        GlobalSettValue gsv = GetGlobalSettingValue(section, subsection, key);
        if (gsv == null)
            return defValue;

        object val = gsv.GetSettValue();
        if (val == null)
            return defValue;

        if (val is bool)
            return (bool)val;

        try
        {
            return Convert.ToBoolean(val);
        }
        catch (Exception)
        {
            return defValue;
        }
    }

    public GlobalSettSection CreateGlobalSettSection()
    {
        return new GlobalSettSection(this);
    }

    /// <summary>
    /// Vraci sekci podle sve identifikace
    /// </summary>
    /// <param name="Section"></param>
    /// <returns></returns>
    public GlobalSettSection GetGlobalSettSection(string Section)
    {
        // Only EdbItmNotExists is turned into null; any other exception from the constructor
        // propagates.
        try
        {
            return new GlobalSettSection(this, Section);
        }
        catch (EdbItmNotExists)
        {
            return null;
        }
    }

    public GlobalSettSubSection GetGlobalSettSubSection(string Section, string SubSection)
    {
        return new GlobalSettSubSection(this, Section, SubSection);
    }

    #endregion

    #region delivery methods support
    public DeliveryMethod CreateDeliveryMethod()
    {
        return new DeliveryMethod(this);
    }
    public DeliveryMethod GetDeliveryMethod(int PrimaryKey)
    {
        // In server mode outside exchange the result comes from the fast searcher by primary key;
        // otherwise the entity is built from the key.
        if (_ServerMode && !_ForExchange)
        {
            // get from fast searcher
            FastSearcheableCollection<DeliveryMethod> searcher = GetFastSearcher<DeliveryMethod>();
            return searcher.FindByPrimaryKey(PrimaryKey);
        }

        return new DeliveryMethod(this, PrimaryKey);
    }
    public DeliveryMethod GetDeliveryMethod(string ExternalID)
    {
        // Looks up by external ID; unlike the server-mode path for primary keys, this never uses
        // the fast searcher.
        return new DeliveryMethod(this, ExternalID, 0, true);
    }
    public DeliveryMethodCollection GetDeliveryMethods(bool OnlyEnabled)
    {
        DeliveryMethodCollection dmc = new DeliveryMethodCollection(this, "DeliveryMethods");
        // With OnlyEnabled the filter is placed on ViewFilter, not DynamicSql, and the filtered
        // view is returned instead of the base collection.
        if (OnlyEnabled)
        {
            ConstraintDef constrDef = dmc.BusinessCore.Config.GetConstraint("DeliveryMethodEnabled");
            WhereFilterValue aCondBinary = dmc.ViewFilter.FilterRoot.AddFilterValue(constrDef);
            aCondBinary.CompareOperator = EnumCompareOperator.coOpEqual;
            aCondBinary.Value = 1;
            return (DeliveryMethodCollection)dmc.GetView();
        }

        return dmc;
    }

    #endregion

    #region packing boxes support

    /// <summary>
    /// With OnlyEnabled the IsEnabled = 1 view filter is applied first. The view's items are then
    /// copied into a manually filled collection, keeping only those whose IsEnabled() is true.
    /// Without the flag the unfiltered collection is returned.
    /// </summary>
    public PackingBoxCollection GetPackingBoxes(bool OnlyEnabled)
    {
        var dmc = new PackingBoxCollection(this, "PackingBoxes");
        if (OnlyEnabled)
        {
            ConstraintDef constrDef = dmc.BusinessCore.Config.GetConstraint("IsEnabled");
            WhereFilterValue aCondBinary = dmc.ViewFilter.FilterRoot.AddFilterValue(constrDef);
            aCondBinary.CompareOperator = EnumCompareOperator.coOpEqual;
            aCondBinary.Value = 1;
            var viewData = (PackingBoxCollection)dmc.GetView();

            PackingBoxCollection enabledBoxes = new PackingBoxCollection(this, "EnabledPackingBoxes");
            // ManuallyFilled is set before boxes are added, so the collection holds only what this
            // loop puts in.
            enabledBoxes.ManuallyFilled = true;

            for (int i = 0; i < viewData.Count; i++)
            {
                var box = viewData[i];

                if(box.IsEnabled())
                    enabledBoxes.Add(box); 
            }




            return enabledBoxes;
        }

        return dmc;
    }

    #endregion

    #region product support
    /// <summary>
    /// Returns null only for EdbItmNotExists; other exceptions from the Product constructor
    /// propagate. The flag decides whether texts for ActiveLanguage are loaded.
    /// </summary>
    public Product GetProduct(int IDProduct, bool WithActiveLanguageTexts)
    {
        Product currentProduct = null;
        if (WithActiveLanguageTexts)
        {
            try
            {
                currentProduct = new Product(this, IDProduct, this.ActiveLanguage);
            }
            catch (EdbItmNotExists)
            {

            }
        }
        else
        {
            try
            {
                currentProduct = new Product(this, IDProduct);
            }
            catch (EdbItmNotExists)
            {

            }
        }
        return currentProduct;
    }

	/// <summary>
	/// Async counterpart of GetProduct(int, bool) with the same null-on-missing rule, using
	/// Product.GetByPrimaryKeyAsync.
	/// </summary>
	public async Task<Product> GetProductAsync(int IDProduct, bool WithActiveLanguageTexts)
	{
		Product currentProduct = null;
		if (WithActiveLanguageTexts)
		{
			try
			{
				currentProduct = await Product.GetByPrimaryKeyAsync(this, IDProduct, this.ActiveLanguage);
			}
			catch (EdbItmNotExists)
			{

			}
		}
		else
		{
			try
			{
				currentProduct = await Product.GetByPrimaryKeyAsync(this, IDProduct);
			}
			catch (EdbItmNotExists)
			{

			}
		}
		return currentProduct;
	}

    /// <summary>
    /// Looks up the product by catalogue number with the draft flag false; GetDraftProduct below
    /// passes true. Missing items give null.
    /// </summary>
    public Product GetProduct(string CatalogueNumber)
    {
        Product currentProduct = null;
        try
        {
            currentProduct = new Product(this, CatalogueNumber, false);
        }
        catch (EdbItmNotExists)
        {

        }
        return currentProduct;
    }

    public Product GetDraftProduct(string CatalogueNumber)
    {
        Product currentProduct = null;
        try
        {
            currentProduct = new Product(this, CatalogueNumber, true);
        }
        catch (EdbItmNotExists)
        {

        }
        return currentProduct;
    }

    /// <summary>
    /// The UID is resolved within the current user's nest, so UserSession and its UserNest must be
    /// set.
    /// </summary>
    public Product GetProductByUID(string UID)
    {
        Product currentProduct = null;
        try
        {
            currentProduct = new Product(this, UID, this.UserSession.UserNest.IDNest, true);
        }
        catch (EdbItmNotExists)
        {

        }
        return currentProduct;
    }
    public async Task<Product> GetProductByUIDAsync(string UID)
    {
        // Passes true for InvokeErrorOnMissing; the resulting EdbItmNotExists is caught by the
        // overload, so the caller still gets null.
        return await GetProductByUIDAsync(UID, true);
    }
    /// <summary>
    /// Missing products give null whatever InvokeErrorOnMissing is, because EdbItmNotExists is
    /// caught here. UserSession.UserNest must be set.
    /// </summary>
    public async Task<Product> GetProductByUIDAsync(string UID, bool InvokeErrorOnMissing)
    {
        Product currentProduct = null;
        try
        {
            currentProduct = await Product.GetByExternalIDAsync(this, UID, this.UserSession.UserNest.IDNest, InvokeErrorOnMissing);
        }
        catch (EdbItmNotExists)
        {

        }
        return currentProduct;
    }

    #endregion

    #region container support

    internal void AddObjectToContainer(string key, string SubKey, Type DataType, Object Data)
    {
        this.Container.AddObject(key, SubKey, DataType, Data);
    }

    /// <summary>
    /// Zeroes both counters so a new hit ratio can be measured from this point.
    /// </summary>
    public void ResetContainerCounter()
    {
        this.ContainerGetCount = 0;
        this.ContainerHitCount = 0;
    }

    /// <summary>
    /// Every call counts as a get, and only non-null results count as hits. For example, 10 calls
    /// with 8 found items leave GetCount 10 and HitCount 8, a hit ratio of 80%.
    /// </summary>
    internal Object GetObjectFromContainer(string key, string SubKey, Type DataType)
    {
        this.ContainerGetCount += 1;
        Object Res = Container.GetObject(key, SubKey, DataType);
        if (Res != null)
            this.ContainerHitCount += 1;
        return Res;
    }

    /// <summary>
    /// Sets the static container dependency based on entity type and dependency behavior
    /// </summary>
    /// <param name="type"></param>
    /// <param name="dependency"></param>
    internal void RegisterProductDependentCollection(Type type, EnumProductDependency dependency)
    {
        // Records the type in one of three static concurrent dictionaries used as sets, so the
        // registration is shared by all core instances. TryAdd ignores a type that is already
        // registered, and dependency values other than the three handled ones register nothing.
        switch (dependency)
        {
            case EnumProductDependency.PRODUCT:
                _productCollections.TryAdd(type, true);
                break;
            case EnumProductDependency.PRODUCTBASE:
                _productBaseCollections.TryAdd(type, true);
                break;
            case EnumProductDependency.ISOBJECT:
                _ISObjectCollections.TryAdd(type, true);
                break;
        }
    }

    /// <summary>
    /// Returns the registered types as the dictionary's key collection rather than a separate list.
    /// </summary>
    internal static ICollection<Type> GetProductCollections()
    {
        return _productCollections.Keys;
    }

    internal static ICollection<Type> GetProductBaseCollections()
    {
        return _productBaseCollections.Keys;
    }

    internal static ICollection<Type> GetISObjectCollections()
    {
        return _ISObjectCollections.Keys;
    }

    internal void RemoveObjectFromContainer(string key, string SubKey, Type DataType)
    {
        this.Container.Remove(key, SubKey, DataType);
    }
    /// <summary>
    /// Clears the container and then resets the counters, so the hit statistics match the now empty
    /// container.
    /// </summary>
    public void ClearContainer()
    {
        this.Container.Clear();
        this.ResetContainerCounter();
    }
    #endregion

    #region application support
    /// <summary>
    /// Returns false without a session. Otherwise it returns true only when the password validates
    /// and the account is not disabled. Any exception, such as an unknown user name, is logged as a
    /// production message of priority 3 and gives false.
    /// </summary>
    public bool IsValidAccount(string UserName, string Password)
    {
        bool res = false;
        if (UserSession != null)
        {

            try
            {
                Account acc = new Account(this, UserName);
                if (acc != null)
                {
                    if (acc.ValidatePassword(Password))
                        res = !acc.Disabled;
                }
            }
            catch (Exception)
            {
                this.WriteMessage("Neplatný pokus o přihlášení uživatele " + UserName, 3, LogRequestType.ltProduction);
            }
        }
        return res;
    }

    /// <summary>
    /// Looks up the account by its alternative user name (the true constructor flag). RealUserName
    /// stays empty unless the password validates, in which case it receives the account's real
    /// Username even when the account is disabled and the result is false.
    /// </summary>
    public bool IsValidAltAccount(string AltUserName, string Password, out string RealUserName)
    {
        bool res = false;
        RealUserName = string.Empty;
        if (UserSession != null)
        {

            try
            {
                Account acc = new Account(this, AltUserName, true);
                if (acc != null)
                {
                    if (acc.ValidatePassword(Password))
                    {
                        res = !acc.Disabled;
                        RealUserName = acc.Username;
                    }
                }
            }
            catch (Exception)
            {
                this.WriteMessage("Neplatný pokus o přihlášení uživatele " + AltUserName, 3, LogRequestType.ltProduction);
            }
        }
        return res;
    }

    /// <summary>
    /// Same checks as the two-argument overload, plus the account's IDRole must equal the requested
    /// role. For example, a valid, enabled account with a different role returns false.
    /// </summary>
    public bool IsValidAccount(string UserName, string Password, EnumRole role)
    {
        bool res = false;
        if (UserSession != null)
        {

            try
            {
                Account acc = new Account(this, UserName);
                if (acc != null)
                {
                    if (acc.ValidatePassword(Password))
                        res = !acc.Disabled;
                    if (res)
                    {
                        res = acc.IDRole == (int)role;
                    }
                }
            }
            catch (Exception)
            {
                this.WriteMessage("Neplatný pokus o přihlášení uživatele " + UserName, 3, LogRequestType.ltProduction);
            }
        }
        return res;
    }
    #endregion

    #region logging support

    /// <summary>
    /// Uses UserSession.IDAccount, so this instance overload needs a session. The static overloads
    /// below take the account ID and log module explicitly.
    /// </summary>
    public void WriteMessage(string Message, int Priority, LogRequestType RequestType)
    {
        MessageLogRequest request = new MessageLogRequest(Priority, UserSession.IDAccount, Message);
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = RequestType;
        LogModule.WriteMessage(request);
    }

    public async Task WriteMessageAsync(string Message, int Priority, LogRequestType RequestType)
    {
        var LogRequest = new MessageLogRequest(Priority, UserSession.IDAccount, Message);
        LogRequest.LogFileID = LogFileIdentifier.BusinessLayer;
        LogRequest.RequestType = RequestType;
        await LogModule.WriteMessageAsync(LogRequest);
    }

    /// <summary>
    /// Writes a debug-type message with priority 0 to the business layer log through the supplied
    /// log module.
    /// </summary>
    public static void WriteInfo(string Message, int IDAccount, LogObject logModule)
    {
        MessageLogRequest request = new MessageLogRequest(0, IDAccount, Message);
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = LogRequestType.ltDebug;
        logModule.WriteMessage(request);
    }
    public static async Task WriteInfoAsync(string Message, int IDAccount, LogObject logModule)
    {
        var LogRequest = new MessageLogRequest(0, IDAccount, Message);
        LogRequest.LogFileID = LogFileIdentifier.BusinessLayer;
        LogRequest.RequestType = LogRequestType.ltDebug;
        await logModule.WriteMessageAsync(LogRequest);
    }

    public static void WriteMessage(string Message, int Priority, int IDAccount, LogRequestType RequestType, LogObject logModule)
    {
        MessageLogRequest request = new MessageLogRequest(Priority, IDAccount, Message);
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = RequestType;
        logModule.WriteMessage(request);
    }

    /// <summary>
    /// Errors are written with priority 1, request type ltError and the details text attached.
    /// </summary>
    public static void WriteError(string Message, string Details, int IDAccount, LogObject logModule)
    {
        MessageLogRequest request = new MessageLogRequest(1, IDAccount, Message, Details);
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = LogRequestType.ltError;
        logModule.WriteMessage(request);
    }
    public static void WriteMessage(string Message, string Details, int Priority, int IDAccount, LogRequestType RequestType, LogObject logModule)
    {
        MessageLogRequest request = new MessageLogRequest(Priority, IDAccount, Message, Details);
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = RequestType;
        logModule.WriteMessage(request);
    }

    /// <summary>
    /// Writes a debug-type message with priority 4 and a description through this core's log
    /// module; it needs UserSession to be set.
    /// </summary>
    public void LogToDB(string Message, string Description)
    {
        MessageLogRequest request = new MessageLogRequest(4, UserSession.IDAccount, Message, Description);
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = LogRequestType.ltDebug;
        this.LogModule.WriteMessage(request);
    }

    public async Task LogToDBAsync(string Message, string Description)
    {
        var LogRequest = new MessageLogRequest(4, UserSession.IDAccount, Message, Description);
        LogRequest.LogFileID = LogFileIdentifier.BusinessLayer;
        LogRequest.RequestType = LogRequestType.ltDebug;
        await this.LogModule.WriteMessageAsync(LogRequest);
    }

    /// <summary>
    /// Writes only when the log module's MinimalMessagePriority is at least 6, and skips null or
    /// empty messages. The entry goes to the Debug log file with priority 6 and the current local
    /// time. Any failure while writing is swallowed, so debug logging never breaks the caller.
    /// </summary>
    public void DebugToDB(string message, string description)
    {
        if (LogModule.MinimalMessagePriority >= 6)
        {
            if (string.IsNullOrEmpty(message))
                return;

            try
            {
                MessageLogRequest request = new MessageLogRequest(LogFileIdentifier.Debug, 6, message, description, DateTime.Now, LogRequestType.ltDebug);
                this.LogModule.WriteMessage(request);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// StackFrame(1, true) describes the method that called this overload, including file and line
    /// when symbols are available. The format puts file first, for example "Orders.cs (42) -
    /// SaveOrder", and Convert.ToString turns a null file name into an empty string.
    /// </summary>
    public void DebugToDB(string description)
    {
        if (LogModule.MinimalMessagePriority >= 6)
        {
            try
            {
                StackFrame stackTrace = new StackFrame(1, true);

                var methodBase = stackTrace.GetMethod();
                string methodName = methodBase != null ? methodBase.Name : "";

                var fileName = stackTrace.GetFileName();
                if (fileName != null)
                    fileName = Path.GetFileName(fileName);

                int lineNumber = stackTrace.GetFileLineNumber();

                string message = string.Format("{1} ({2}) - {0}", methodName, Convert.ToString(fileName), Convert.ToString(lineNumber));

                DebugToDB(message, description);
            }
            catch
            {
            }
        }
    }

    public void DebugToDB()
    {
        DebugToDB(string.Empty);
    }

    #endregion

    #region pricelist support

    public PriceList CreateNewPriceList()
    {
        return new PriceList(this);
    }
    public PriceListCollection GetPriceLists()
    {
        return new PriceListCollection(this, "PriceLists");
    }
    /// <summary>
    /// Same split as GetDeliveryMethod: fast searcher in server mode outside exchange, otherwise
    /// the price list is built from the key.
    /// </summary>
    public PriceList GetPriceList(int PrimaryKey)
    {
        if (_ServerMode && !_ForExchange)
        {
            // get from fast searcher
            FastSearcheableCollection<PriceList> searcher = GetFastSearcher<PriceList>();
            return searcher.FindByPrimaryKey(PrimaryKey);
        }

        return new PriceList(this, PrimaryKey);
    }
    /// <summary>
    /// On the fast-searcher path the searcher's result is returned as is; on the other path a
    /// missing price list in the current user's nest gives null.
    /// </summary>
    public PriceList GetPriceListByExternalID(string PriceListID)
    {
        if (_ServerMode && !_ForExchange)
        {
            FastSearcheableCollection<PriceList> searcher = GetFastSearcher<PriceList>();
            return searcher.FindByExternalID(PriceListID);
        }
        else
        {
            try
            {
                return new PriceList(this, PriceListID, UserSession.UserNest.IDNest, true);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }
    }
    #endregion

    #region StoreRoom Support

    public StoreroomCollection GetSorerooms()
    {
        return new StoreroomCollection(this, "StoreroomList");
    }

    #endregion

    #region Supplier support

    public Supplier CreateSupplier()
    {
        Supplier supplier = null;
        supplier = new Supplier(this);
        return supplier;
    }
    public Supplier GetSupplier(int PrimaryKey)
    {
        Supplier supplier = null;
        supplier = new Supplier(this, PrimaryKey);
        return supplier;
    }

    public SupplierCollection GetSuppliers()
    {
        SupplierCollection suppliers = null;
        suppliers = new SupplierCollection(this, "Suppliers");
        return suppliers;
    }
    #endregion

    #region Storerooms support

    public Storeroom CreateStoreroom()
    {
        Storeroom storeroom = null;
        storeroom = new Storeroom(this);
        return storeroom;
    }

    public Storeroom GetStoreroom(int PrimaryKey)
    {
        Storeroom storeroom = null;

        // In server mode outside exchange the fast searcher's result is returned directly, without
        // building a Storeroom.
        if (_ServerMode && !_ForExchange)
        {
            FastSearcheableCollection<Storeroom> searcher = GetFastSearcher<Storeroom>();
            return searcher.FindByPrimaryKey(PrimaryKey);
        }

        storeroom = new Storeroom(this, PrimaryKey);
        return storeroom;
    }
    /// <summary>
    /// Outside the fast-searcher path the ID is resolved in the current user's nest, and a missing
    /// storeroom gives null.
    /// </summary>
    public Storeroom GetStoreroom(string UniqueID)
    {
        Storeroom storeroom = null;

        if (_ServerMode && !_ForExchange)
        {
            FastSearcheableCollection<Storeroom> searcher = GetFastSearcher<Storeroom>();
            return searcher.FindByExternalID(UniqueID);
        }
		else
		{
			try
			{
				storeroom = new Storeroom(this, UniqueID, UserSession.UserNest.IDNest, true);
			}
			catch (EdbItmNotExists)
			{
				storeroom = null;
			}

			return storeroom;
		}
	}

    /// <summary>
    /// Without the fast searcher it loads the whole Storerooms collection and searches it by code,
    /// so each call reads all storerooms.
    /// </summary>
    public Storeroom GetStoreroomByCode(string code)
    {
        Storeroom storeroom = null;

        if (_ServerMode && !_ForExchange)
        {
            var searcher = GetFastSearcher<Storeroom>();
            return searcher.FindByCode(code);
        }

        try
        {
            var allStorerooms = GetStorerooms();
            storeroom = allStorerooms.FindByCode<Storeroom>(code);
        }
        catch (EdbItmNotExists)
        {
            storeroom = null;
        }

        return storeroom;
    }

    /// <summary>
    /// _IDMainStoreroom works as a cache: a positive value is the known main storeroom, -1 means a
    /// scan found none, and 0 means not yet known. A remembered ID whose lookup throws
    /// EdbItmNotExists is reset to 0 and a new scan is made.
    /// </summary>
    public Storeroom GetMainStoreroom()
    {
        if (_IDMainStoreroom > 0)
        {
            try
            {
                return GetStoreroom(_IDMainStoreroom);
            }
            catch (EdbItmNotExists)
            {
                _IDMainStoreroom = 0;
            }
        }
        else if (_IDMainStoreroom == -1)
            return null;

        // ForExchange is switched off for the scan, and the finally block restores the previous
        // value even if loading storerooms throws.
        bool oldFE = ForExchange;
        ForExchange = false;
        try
        {
            Storeroom res = null;
            StoreroomCollection sc = GetStorerooms();
            // The first storeroom with IsMain set wins; if none has it, -1 is stored so later
            // calls return null without scanning again.
            for (int i = 0; i < sc.Count; i++)
            {
                Storeroom currStore = sc[i];
                if (currStore.IsMain)
                {
                    res = currStore;
                    break;
                }
            }
            if (res != null)
            {
                _IDMainStoreroom = res.IDStoreroom;
            }
            else
                _IDMainStoreroom = -1;
            return res;
        }
        finally
        {
            ForExchange = oldFE;
        }

    }

    public StoreroomCollection GetStorerooms()
    {
        StoreroomCollection res = null;
        res = new StoreroomCollection(this, "Storerooms");

        return res;
    }
    #endregion

    #region GenericGroup support

    /// <summary>
    /// A null type means no filter, so all generic groups are returned. Otherwise the type is
    /// filtered as a short on GenericGroupType.
    /// </summary>
    public GenericGroupCollection GetGenericGroups(EnumGenericGroupType? type)
    {
        GenericGroupCollection res = null;
        res = new GenericGroupCollection(this, "AllGenericGroups");
        if (type != null)
            res.setFilterCondition("GenericGroupType", (short)type);

        return res;
    }
    #endregion

    #region Manufactures support

    public Manufacturer CreateManufacturer()
    {
        Manufacturer manufacturer = null;
        manufacturer = new Manufacturer(this);
        return manufacturer;
    }
    /// <summary>
    /// Unlike the other lookups, a null from the fast searcher falls back to building the
    /// manufacturer from its key.
    /// </summary>
    public Manufacturer GetManufacturer(int PrimaryKey)
    {
        Manufacturer manufacturer = null;
        if (_ServerMode && !_ForExchange)
        {
            FastSearcheableCollection<Manufacturer> searcher = GetFastSearcher<Manufacturer>();
            manufacturer = searcher.FindByPrimaryKey(PrimaryKey);
        }
        if (manufacturer == null)
            manufacturer = new Manufacturer(this, PrimaryKey);

        return manufacturer;
    }

    /// <summary>
    /// A missing manufacturer gives null; other exceptions from the constructor propagate.
    /// </summary>
    public Manufacturer GetManufacturer(string manufacturerUniqueID)
    {
        Manufacturer manufacturer = null;
        try
        {
            manufacturer = new Manufacturer(this, manufacturerUniqueID, 1, true);
        }
        catch (EdbItmNotExists)
        {
            manufacturer = null;
        }

        return manufacturer;
    }

    /// <summary>
    /// The collection is built once and kept in mc, so later calls return the same instance until
    /// ClearManufacturerCache runs.
    /// </summary>
    public ManufacturerCollection GetManufacturers()
    {
        ManufacturerCollection res = null;
        if (mc == null)
        {
            res = new ManufacturerCollection(this, "Manufacturers");
            mc = res;
        }
        else
            res = mc;

        return res;
    }

    /// <summary>
    /// Drops both the cached collection and the fast searcher for manufacturers, so the next
    /// lookups load fresh data.
    /// </summary>
    public void ClearManufacturerCache()
    {
        mc = null;
        RemoveFastSearcher<Manufacturer>();
    }
    #endregion

    #region VatRate support
    public VATRate CreateVatRate()
    {
        return new VATRate(this);
    }
    public VATRate GetVatRate(int PrimaryKey)
    {
        return new VATRate(this, PrimaryKey);
    }
    /// <summary>
    /// Resolved within the current user's nest; a missing rate gives null.
    /// </summary>
    public VATRate GetVatRate(string UniqueID)
    {
        try
        {
            return new VATRate(this, UniqueID, UserSession.UserNest.IDNest, true);
        }
        catch (EdbItmNotExists)
        {
            return null;
        }
    }
    public VATRateCollection GetVatRates()
    {
        VATRateCollection res = new VATRateCollection(this, "VatRates");

        return res;
    }
    #endregion

    #region AccounGroup support

    public AccountGroup CreateAccountGroup(AccountGroup.EnumAccountGroupType AccountGroupType)
    {
        AccountGroup group = new AccountGroup(this);
        // The enum value is stored as a short in the group's Type.
        group.Type = (short)AccountGroupType;
        return group;
    }

    public AccountGroup GetAccountGroup(int PrimaryKey)
    {
        return new AccountGroup(this, PrimaryKey);
    }

    /// <summary>
    /// Any exception, not just a missing item, gives null.
    /// </summary>
    public AccountGroup GetAccountGroup(string externalid)
    {
        AccountGroup accgr = null;
        try
        {
            accgr = new AccountGroup(this, externalid, 2, true);
        }
        catch (Exception)
        {
            return null;
        }

        return accgr;
    }

    public AccountGroupCollection GetAccountGroups()
    {
        AccountGroupCollection res = new AccountGroupCollection(this, "GetAccountGroups");

        return res;
    }

    /// <summary>
    /// Adds an equality filter on the AccountGroupType constraint, with the group type stored as a
    /// short.
    /// </summary>
    public AccountGroupCollection GetAccountGroups(AccountGroup.EnumAccountGroupType GroupType)
    {
        AccountGroupCollection res = new AccountGroupCollection(this, "GetAccountGroups");
        WhereFilterValue aCondBinary = res.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint("AccountGroupType"));
        aCondBinary.Value = (short)GroupType;
        aCondBinary.CompareOperator = EnumCompareOperator.coOpEqual;

        return res;
    }

    #endregion

    #region Discount object support

    public Discount CreateDiscount()
    {
        return new Discount(this);
    }

    #endregion

    #region SelectedProductByCart support
    public SelectedProduct GetSelectedProduct(int IDProduct)
    {
        return new SelectedProduct(this, IDProduct);
    }
    public SelectedProduct GetSelectedProduct(Product product)
    {
        return new SelectedProduct(this, product);
    }

    #endregion

    #region Level support

    /// <summary>
    /// hotovy konstruktor tridy
    /// </summary>
    /// <returns>objekt tridy level</returns>
    public Level CreateRootLevel()
    {
        // Creates a new root only when none exists. An EdbItmNotExists from GetLevelRoot counts as
        // no root, and an existing root leads to EdbExists. The returned level is not stored in
        // _LevelRoot here.
        Level res = null;

        Level existingRoot = null;
        try
        {
            existingRoot = GetLevelRoot();
        }
        catch (EdbItmNotExists)
        {
        }

        if (existingRoot == null)
        {
            res = new Level(this, (short)4);

            return res;
        }

        throw new EdbExists();
    }
    #endregion

    #region CountryVATRate support

    public CountryVATRate GetEmptyCountryVatRate(Country inCountry)
    {
        return new CountryVATRate(this, inCountry);
    }
    #endregion

    #region fancy stuff

    /// <summary>
    /// Duration logging is off without a log module and always off in exchange mode; otherwise the
    /// module decides for priority 7.
    /// </summary>
    internal bool LogDurationEnabled()
    {
        if ((this.LogModule == null) || (this._ForExchange))
            return false;

        return (this.LogModule.CanLogActions(7, false));
    }

    /// <summary>
    /// Starts a timed action at priority 7 named "Function: " plus the name and returns its ID
    /// through mGuid. It does not check LogDurationEnabled itself, so callers are expected to check
    /// it before calling.
    /// </summary>
    internal void LogFunctionDuration(String Name, String Description, ref Guid mGuid)
    {
        ActionLogRequest request = new ActionLogRequest(7, "Function: " + Name);
        request.Description = Description;
        request.LogFileID = LogFileIdentifier.BusinessLayer;
        request.RequestType = LogRequestType.ltDebug;
        request.UserID = this.UserSession.IDAccount;
        mGuid = this.LogModule.StartAction(request);
    }

    /// <summary>
    /// Finishes the action started with the same Guid, but only while duration logging is still
    /// enabled.
    /// </summary>
    internal void LogFunctionDuration(Guid mGuid)
    {
        if (LogDurationEnabled())
            this.LogModule.FinishAction(mGuid);
    }
    #endregion

    #region Address support

    /// <summary>
    /// Prefills the new address before returning it, so callers get default values instead of an
    /// empty object.
    /// </summary>
    public Address CreateAddress()
    {
        Address address = new Address(this);
        address.PrefillValues();
        return address;
    }

    #endregion

    #region Order support

    public OrderCollection GetOrders()
    {
        return new OrderCollection(this, "Orders");
    }

    /// <summary>
    /// The comparison is strictly greater than. For example, FromNumber 100 returns orders with
    /// IDOrder 101 and up.
    /// </summary>
    public OrderCollection GetOrders(int FromNumber)
    {
        OrderCollection res = new OrderCollection(this, "Orders");
        WhereFilterValue aCondBinary = res.DynamicSql.FilterRoot.AddFilterValue(Config.GetConstraint("IDOrder"));
        aCondBinary.CompareOperator = EnumCompareOperator.coOpGreaterThan;
        aCondBinary.Value = FromNumber;
        return res;
    }

    public Order GetOrder(int IDOrder)
    {
        return new Order(this, IDOrder);
    }

    /// <summary>
    /// Resolves the order by UID in the current user's nest; no exception is caught, so a missing
    /// order propagates to the caller.
    /// </summary>
    public Order GetOrder(string UID)
    {
        return new Order(this, UID, this.UserSession.UserNest.IDNest, true);
    }

    public Order CreateNewOrder()
    {
        return new Order(this);
    }

    #endregion

    #region Product support

    public Product CreateNewProduct()
    {
        Product res = null;
        res = new Product(this);
        return res;
    }

    #endregion

    internal int FirstDefaultLanguageID
    {
        get { return _FirstDefaultLanguageID; }
    }
}


}
