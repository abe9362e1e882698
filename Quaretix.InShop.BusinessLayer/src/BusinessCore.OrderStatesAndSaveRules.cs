/*
 * Extends the shared BusinessCore with settings, lazily built caches and lookups: SEO URL values
 * mirrored into the URL path object, order, delivery and payment state names taken from custom
 * mappings, language text tables or Czech fallbacks, save rules per object type, the
 * reserved-stock table, product segmentation and encryption status flags. Most values are computed
 * on first read and kept in private fields, and ResetOrderStateMappings, RefreshIsDataEncrypted
 * and the Rebuild and Refresh methods discard or replace them. Settings come from the application
 * settings read through WebConfigurationManager. The reserved-stock table and the segmentation
 * each have their own lock; a reserved-stock load that cannot get its lock retries later, while a
 * segmentation build gives up.
 */
namespace Quaretix.InShop.BusinessLayer;
    using System;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;
    using MBLogging = Quaretix.InShop.Misc.Logging;
    using General = Quaretix.InShop.Misc.General;

public partial class BusinessCore
{
    public string DomainForSEO
    {
        get
        {
            return (_DomainForSEO);
        }
        // The value is kept in the private field and also pushed into the URL path object, so the
        // URL builder always uses the same SEO domain as this property.
        set
        {
            _DomainForSEO = value;
            this._UrlPath.DomainForSeo = value;
        }
    }

    public string SchemeForSeo
    {
        get
        {
            return _UrlPath.SchemeForSeo;
        }
        // Unlike DomainForSEO, there is no backing field here; the scheme lives only in the URL
        // path object.
        set
        {
            _UrlPath.SchemeForSeo = value;
        }
    }

    public Quaretix.InShop.Modules.UrlPath2 UrlPath
    {
        get
        {
            return _UrlPath;
        }
    }

    public bool EventListenerEnabled
    {
        get
        {
            return (_EventListener != null);
        }
        // Setting true creates a listener bound to this core only when none exists, so an existing
        // listener and its state survive repeated true assignments. Setting false drops the
        // reference, and the next true builds a new one.
        set
        {
            if (value)
            {
                if (_EventListener == null) _EventListener = new Quaretix.InShop.BusinessLayer.EventListener.EventListener(this);
            }
            else _EventListener = null;
        }
    }

    public Quaretix.InShop.BusinessLayer.EventListener.EventListener EventListener
    {
        get
        {
            return (_EventListener);
        }
    }

    public Level LevelRootForSEO { get; set; }

    /// <summary>
    /// Reads one stored file blob by GUID, level and sublevel and returns it as a byte array, or
    /// null when the GUID is empty, does not parse or no row matches. The GUID is parsed first, so
    /// only its parsed form is formatted into the SQL text.
    /// </summary>
    public byte[] GetSQLData(string guid, int Level, int SubLevel)
    {
        if (String.IsNullOrEmpty(guid)) return (null);
        Guid parsedGuid;
        if (!Guid.TryParse(guid, out parsedGuid)) return (null);
        string sSQL = String.Format(
            "SELECT blobData, intSize FROM [DSG_SQLFS_File] WHERE guidID='{0}' AND intLevelID={1} AND intSubLevelID={2}",
            parsedGuid, Level, SubLevel);
        byte[] data = null;
        using (System.Data.Common.DbDataReader rdr =
               _DBEngine.ExecuteReader("GetSQLFileData", System.Data.CommandType.Text, sSQL, System.Data.CommandBehavior.SingleRow))
        {
            if (rdr.Read())
            {
                int iSize = rdr.GetInt32(1);
                // The chunk size follows the stored size but is clamped to the range 256 to
                // 1048576 bytes: an intSize of 100 gives 256, 4000 gives 4000 and 5,000,000 gives
                // 1,048,576.
                int chunkSize = Math.Max(256, Math.Min(iSize, 1048576));
                int BufferSize = chunkSize;
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(BufferSize))
                {
                    byte[] buffer = new byte[BufferSize];
                    long bytes = 0;
                    long offset = 0;
                    // GetBytes returns how many bytes it copied from the given offset, so the loop
                    // advances the offset by that count and stops when a read returns 0 at the end
                    // of the blob.
                    while ((bytes = rdr.GetBytes(0, offset, buffer, 0, BufferSize)) > 0)
                    {
                        memoryStream.Write(buffer, 0, (int)bytes);
                        offset += bytes;
                    }
                    // ToArray copies only the bytes written, so the result length is the real blob
                    // length and not the stream's capacity.
                    data = memoryStream.ToArray();
                }
            }
        }
        return (data);
    }

    public AccountCollection GetCustomers()
    {
        // The view is limited to accounts with the customer role before it is returned.
        AccountCollection view = new AccountCollection(this, "customers");
        view.IDRole = EnumRole.CUSTOMER;
        return view;
    }

    /// <summary>
    /// Write-once value: until it is set, each read returns the current time, so two reads can
    /// differ. The first assignment fixes it and later assignments are ignored.
    /// </summary>
    public DateTime DateImportStart
    {
        get
        {
            if (_dateImportStart.HasValue)
                return (_dateImportStart.Value);
            else
                return DateTime.Now;
        }
        set
        {
            if (!_dateImportStart.HasValue)
                _dateImportStart = value;
        }
    }

    public DebugLogger Logger { get; set; }

    public void WriteLog(string message)
    {
        this.WriteLog(message, null);
    }

    /// <summary>
    /// When a Logger is attached only the message goes to it and the description is dropped;
    /// without a Logger, both are written to the database log.
    /// </summary>
    public void WriteLog(string message, string description)
    {
        if (Logger != null)
            Logger.Write(message);
        else
        {
            this.LogToDB(message, description);
        }
    }

    public bool CanUseManufacturerCache { get; set; }

    public bool ISObjectCachingEnabled { get; set; }

    public Type[] CacheableISObjects { get; set; }

    /// <summary>
    /// Built and loaded on first access with Load(false), then cached until ResetOrderStateMappings
    /// clears the field.
    /// </summary>
    public OrderStateMappings OrderStateMappings
    {
        get
        {
            if (_orderStateMappings == null)
            {
                _orderStateMappings = new OrderStateMappings(this);
                _orderStateMappings.Load(false);
            }
            return _orderStateMappings;
        }
    }

    /// <summary>
    /// Builds the state list once and caches it in _customOrderStates; ResetOrderStateMappings does
    /// not clear this cache. Every built-in enum value is added first with its numeric code, then
    /// one entry for each mapping from the cached OrderStateMappings property. Each mapping entry
    /// keeps the built-in state it maps to and its own code.
    /// </summary>
    private BusinessCore.CustomOrderState[] GetOrderStates()
    {
        if (_customOrderStates != null) return _customOrderStates;

        List<BusinessCore.CustomOrderState> lst = new List<BusinessCore.CustomOrderState>();
        OrderStateMappings lstMappings = new OrderStateMappings(this);
        foreach (EnumOrderState value in Enum.GetValues(typeof(EnumOrderState)))
        {
            CustomOrderState itm = new CustomOrderState();
            itm.builtInState = value;
            itm.state = (short)value;
            itm.CustomName = lstMappings.GetStateName(itm.state);
            lst.Add(itm);
        }

        // Names for the built-in entries above are looked up on lstMappings before this Load(true)
        // call, and names for the mapped entries below are looked up after it.
        lstMappings.Load(true);
        // The count and items come from the OrderStateMappings property (loaded with false), while
        // lstMappings only supplies the names.
        for (int n = 0; n < OrderStateMappings.Count; n++)
        {
            OrderStateMapping m = OrderStateMappings[n];
            CustomOrderState itm = new CustomOrderState();
            itm.builtInState = (EnumOrderState)m.InnerState;
            itm.state = m.State;
            itm.CustomName = lstMappings.GetStateName(itm.state);
            lst.Add(itm);
        }


        _customOrderStates = lst.ToArray();
        return _customOrderStates;
    }

    /// <summary>
    /// Linear search that returns the first entry with the code. Built-in states are listed first,
    /// so if a mapping reuses a built-in code, the built-in entry wins. Returns null for an unknown
    /// code.
    /// </summary>
    private BusinessCore.CustomOrderState getCustomOrderState(short state)
    {
        CustomOrderState[] states = this.GetOrderStates();
        foreach (CustomOrderState st in states)
        {
            if (st.state == state) return st;
        }
        return null;
    }

    public SaveRulesList GetSaveRules(ISObjectTypeEnum objectType)
    {
        return (GetSaveRules(objectType, false, DateTime.MinValue, false));
    }

    /// <summary>
    /// The full sorted list for an object type is built once and cached in _saveRules; the filters
    /// below work on copies, so the cached list keeps all of its rules. When no filter applies, the
    /// cached list itself is returned and callers share that instance.
    /// </summary>
    public SaveRulesList GetSaveRules(ISObjectTypeEnum objectType, bool includeRemoving, DateTime changedSince, bool withDependingRules)
    {
        if (_saveRules == null) _saveRules = new Dictionary<ISObjectTypeEnum, SaveRulesList>();

        SaveRulesList res = null;
        if (!_saveRules.TryGetValue(objectType, out res))
        {
            bool hasInactive = false;
            res = new SaveRulesList();

            List<String> optionStrings = new List<string>();
            foreach (String key in System.Web.Configuration.WebConfigurationManager.AppSettings.Keys)
            {
                // Only the key is upper-cased, so for PRODUCT a key such as "Product.SaveRule1"
                // becomes "PRODUCT.SAVERULE1" and matches the prefix "PRODUCT.SAVERULE".
                if (key.ToUpper().StartsWith(objectType.ToString() + ".SAVERULE"))
                {
                    string value = System.Web.Configuration.WebConfigurationManager.AppSettings[key];
                    optionStrings.Add(value);
                }
            }
            if (optionStrings.Count > 0)
            {
                res.Load(optionStrings);
            }


            // Only products also get rules from the database collection; other object types use
            // only the configured strings.
            if (objectType == ISObjectTypeEnum.PRODUCT)
            {
                
                ProductSaveRuleCollection rules = new ProductSaveRuleCollection(this, "AllProductSaveRules");
                for (int n = 0; n < rules.Count; n++)
                {
                    ProductSaveRule prodSaveRule = rules[n];
                    // Rules that are neither active nor used are skipped completely. Active rules
                    // are added as they are. Inactive rules that are still used are added with the
                    // removing flag.
                    if (prodSaveRule.Active || prodSaveRule.IsUsed)
                    {
                        SaveRule saveRule = prodSaveRule.ToSaveRule();

                        if (!prodSaveRule.Active && prodSaveRule.IsUsed)
                        {
                            saveRule.Removing = true;
                            // The result is always negative for a non-negative priority: priority
                            // 0 gives -1 and priority 5 gives -6. Higher original priorities
                            // therefore sort earlier among these rules.
                            saveRule.Priority = -1 - prodSaveRule.Priority;
                            //инвертируем, чтобы при сортировке inactive в списке оказались до дефолтных правил
                            hasInactive = true;
                        }

                        res.Add(saveRule);
                    }
                }
                res.HasInactive = hasInactive;
            }

            // Sorts ascending by Priority, so rules with lower numbers, including the negated
            // removing rules, come first.
            res.Sort(new Comparison<SaveRule>((SaveRule item1, SaveRule item2) => item1.Priority.CompareTo(item2.Priority)));
            _saveRules.Add(objectType, res);
        }
        bool isTrimmed = false;


        SaveRulesList lst = null;
        // Removing rules are dropped only from a copy, and only when the cached list contains
        // some. Scanning backwards keeps the remaining indexes valid while RemoveAt shifts later
        // items.
        if (!includeRemoving && res.HasInactive)
        {
            lst = new SaveRulesList();
            lst.AddRange(res);
            for (int n = lst.Count - 1; n >= 0; n--)
            {
                if (lst[n].Removing)
                {
                    lst.RemoveAt(n);
                    isTrimmed = true;
                }
            }
        }

        // A rule whose MaxChangeDate is before changedSince is dropped, unless it comes from a
        // product save rule that is not in use; those are kept regardless of date.
        // DateTime.MinValue turns this filter off.
        if (changedSince > DateTime.MinValue)
        {
            if (lst == null)
            {
                lst = new SaveRulesList();
                lst.AddRange(res);
            }
            for (int n = lst.Count - 1; n >= 0; n--)
            {
                if (lst[n].MaxChangeDate < changedSince)
                {
                    if ((lst[n].ProductSaveRule == null) || (lst[n].ProductSaveRule.IsUsed))
                    {
                        lst.RemoveAt(n);
                        isTrimmed = true;
                    }
                }
            }
        }

        if (lst != null)
        {
            // Dependency expansion runs only when a filter actually removed something and the
            // caller asked for depending rules.
            if (isTrimmed && withDependingRules)
            {
                int minPriority = lst.GetMinPriority();
                //ищем правила, которые зависят от текущих и не распознаны в коде и запускаем их 
                for (int k = 0; k < 10; k++)
                {
                    List<String> dependencies = lst.GetAllTargetProperties();
                    List<SaveRule> lstAdded = new List<SaveRule>();

                    foreach (SaveRule itm in res)
                    {
                        if ((lst.IndexOf(itm) == -1) && (itm.MaxPriority > minPriority) && ((itm.DependsOnAny(dependencies)) || (dependencies.IndexOf(itm.TargetProperty) != -1)))
                        {
                            lst.SimpleAdd(itm);
                            lstAdded.Add(itm);
                        }
                    }
                    if (lstAdded.Count == 0)
                    {
                        break;
                    }
                }
            }
            res = lst;
        }

        return res;
    }

    /// <summary>
    /// Picks the text table from the active language code: "EN" in any case gives the English
    /// table, while any other code, or no active language (treated as "CS"), gives the Czech table.
    /// </summary>
    private BusinessCore.TextTable getTextTable()
    {
        string langCode = "CS";
        if (this.ActiveLanguage != null)
            langCode = this.ActiveLanguage.Code;

        switch (langCode.ToUpper())
        {
            case "EN":
                return ENTextTable.GetInstance();
            default:
                return CZTextTable.GetInstance();
        }
    }

    private string getText(string key)
    {
        TextTable tbl = getTextTable();
        return (tbl.GetText(key));
    }

    private string getDefaultOrderStateName(EnumOrderState orderState)
    {
        // The key is built from the enum member name, e.g. "OrderState.NEW"; a code with no enum
        // member formats as its number, such as "OrderState.105".
        string key = "OrderState." + orderState.ToString();
        string value = getText(key);
        return (value);
    }

    internal string getDeliveryStateName(EnumDeliveryState state)
    {
        string key = "DeliveryState." + state.ToString();
        string res = getText(key);
        // When the text table has no text for the key, a hard-coded Czech name is used, and any
        // value not listed gets the generic unknown text.
        if (String.IsNullOrEmpty(res))
        {
            switch (state)
            {
                case EnumDeliveryState.WAITINGFOREXPEDITION:
                    return "Čeká na expedici";
                case EnumDeliveryState.ONTHEROAD:
                    return "Na cestě";
                case EnumDeliveryState.EXPEDITED:
                    return "Expedováno";
                case EnumDeliveryState.DELIVERED:
                    return "Doručeno";
                case EnumDeliveryState.NoTDEFINED:
                    return "Neurčeno";
                default:
                    return "Neznámý";
            }
        }
        return (res);
    }

    internal string getPaymentStateName(EnumPaymentState state)
    {
        string key = "PaymentState." + state.ToString();
        string res = getText(key);
        // Same fallback as for delivery states: an empty text-table result switches to built-in
        // Czech names.
        if (String.IsNullOrEmpty(res))
        {
            switch (state)
            {
                case EnumPaymentState.ISSUED:
                    return "Zadána";
                case EnumPaymentState.NOTISSUEDYET:
                    return "Dosud nezadána";
                case EnumPaymentState.ACCEPTED:
                    return "Přijata";
                case EnumPaymentState.FINISHED:
                    return "Přijata, peníze na účtu";
                case EnumPaymentState.REFUSED:
                    return "Odmítnuta";
                case EnumPaymentState.REQUEST_ACCEPTED:
                    return "Požadavek na platbu přijat";
                case EnumPaymentState.CANCELLED:
                    return "Zrušena zákazníkem";
                case EnumPaymentState.REVOKED:
                    return "Zrušena obchodníkem";
                case EnumPaymentState.RETURNED:
                    return "Vrácena zákazníkovi";
                default:
                    return "Neznámý";
            }
        }
        return (res);
    }

    /// <summary>
    /// A non-empty custom name from the state list wins; otherwise the default text for the
    /// built-in enum value is used. An unknown code with no custom entry still goes to the default
    /// lookup with its numeric name.
    /// </summary>
    public string getOrderStateName(short state)
    {
        CustomOrderState custState = this.getCustomOrderState(state);
        string res = string.Empty;
        if (custState != null)
            res = custState.CustomName;

        if (string.IsNullOrEmpty(res))
            res = this.getDefaultOrderStateName((EnumOrderState)state);

        return (res);
    }

    public void ResetOrderStateMappings()
    {
        // Only the mappings object is discarded and rebuilt on next access; the cached custom
        // state list and its names are kept.
        _orderStateMappings = null;
    }

    /// <summary>
    /// On first access the field is null, so an empty dictionary is installed and a load is started
    /// before the field is read again under the lock. The load replaces the field, so callers can
    /// get a different instance from one read to the next, and a reference held by a caller is not
    /// updated.
    /// </summary>
    public ConcurrentDictionary<int, double> StoreReservedAmountTable
    {
        get
        {
            ConcurrentDictionary<int, double> res = null;
            lock (_reservedTableLocker)
            {
                res = _StoreReservedAmountTable;
            }
            if (res == null)//первый доступ
            {
                lock (_reservedTableLocker)
                {
                    _StoreReservedAmountTable = new ConcurrentDictionary<int, double>();
                }
                this.LoadStoreReservedAmountTable();
            }
            lock (_reservedTableLocker)
            {
                return (_StoreReservedAmountTable);
            }
        }
    }

    public void RefreshStoreReservedAmountTable()
    {
        this.LoadStoreReservedAmountTable();
    }

    public async Task RefreshStoreReservedAmountTableAsync()
    {
        await this.LoadStoreReservedAmountTableAsync();
    }

    /// <summary>
    /// Self-contained variant used for delayed retries: it opens its own database engine and log
    /// object from the connection string and always disposes the engine, so the retry never depends
    /// on the caller's engine.
    /// </summary>
    public static void LoadStoreReservedAmountTable(string connectionString, int IDAccount)
    {
        DatabaseLayer.DBEngine dbEngine = new DatabaseLayer.DBEngine(connectionString);
        dbEngine.CreationReason = "LoadStoreReservedAmountTable";
        MBLogging.LogObject logMod = new MBLogging.LogObject();
        logMod.ConnectionString = connectionString;
        // A minimal priority of 0 makes this log object accept messages of every priority.
        logMod.MinimalMessagePriority = 0;
        try
        {
            LoadStoreReservedAmountTableEx(dbEngine, logMod, IDAccount);
        }
        finally
        {
            dbEngine.Dispose();
        }
    }

    public static async Task LoadStoreReservedAmountTableAsync(string connectionString, int IDAccount)
    {
        DatabaseLayer.DBEngine dbEngine = new DatabaseLayer.DBEngine(connectionString);
        dbEngine.CreationReason = "LoadStoreReservedAmountTableAsync";
        MBLogging.LogObject logMod = new MBLogging.LogObject();
        logMod.ConnectionString = connectionString;
        logMod.MinimalMessagePriority = 0;
        try
        {
            await LoadStoreReservedAmountTableExAsync(dbEngine, logMod, IDAccount);
        }
        finally
        {
            dbEngine.Dispose();
        }
    }

    /// <summary>
    /// Uses this core's engine, log module and the session account for logging.
    /// </summary>
    internal void LoadStoreReservedAmountTable()
    {
        LoadStoreReservedAmountTableEx(this._DBEngine, this.LogModule, this.UserSession.IDAccount);
    }

    internal async Task LoadStoreReservedAmountTableAsync()
    {
        // This calls the synchronous loader, so the returned task is already complete when this
        // method returns.
        LoadStoreReservedAmountTableEx(this._DBEngine, this.LogModule, this.UserSession.IDAccount);
    }

    /// <summary>
    /// Takes the load lock, builds a new empty dictionary and swaps it into
    /// _StoreReservedAmountTable under the table lock. Errors are logged, and the finally block
    /// releases the load lock, logs calls that take over 50 ms and then writes the collected status
    /// message.
    /// </summary>
    internal static void LoadStoreReservedAmountTableEx(DatabaseLayer.DBEngine dbEngine, MBLogging.LogObject logMod, int IDAccount)
    {
        DateTime started = System.DateTime.Now;
        string msg = string.Empty;

        WriteInfo("LoadStoreReservedAmountTable", IDAccount, logMod);
        // When the load lock is busy, a retry is scheduled 1000 ms later through the static
        // overload, which captures only the connection string and account. That retry can schedule
        // another one in the same way, so retries repeat every second until the lock is obtained.
        // This return comes before the try block, so the finally that releases the lock does not
        // run for a lock that was never taken.
        if (!_reservedTableLoadLocker.TryLock(10))
        {
            msg = "LoadStoreReservedAmountTable: exiting, cannot obtain lock on _reservedTableLoadLocker, next try after 1 s";
            WriteInfo(msg, IDAccount, logMod);
            int delay = 1000;
            string connectionString = dbEngine.ConnectionString;
            Task.Delay(delay).ContinueWith(task => LoadStoreReservedAmountTable(connectionString, IDAccount));
            return;
        }
        try
        {
            msg = "LoadStoreReservedAmountTable: lock for loading obtained";
            ConcurrentDictionary<int, double> tbl = new ConcurrentDictionary<int, double>();
            // Monitor.TryEnter waits at most 20 ms. If it fails, the old table stays in place; the
            // return still passes through the finally, which releases the load lock and logs the
            // message.
            if (!Monitor.TryEnter(_reservedTableLocker, 20))
            {
                msg += ", cannot obtain lock on _reservedTableLocker for replace table";
                return;
            }
            try
            {
                _StoreReservedAmountTable = tbl;
                msg += ", table replaced with new empty";
            }
            finally
            {
                Monitor.Exit(_reservedTableLocker);
            }
        }
        catch (System.Exception e)
        {
            WriteError(e.Message, e.ToString(), IDAccount, logMod);
        }
        finally
        {
            _reservedTableLoadLocker.Unlock();
            TimeSpan duration = DateTime.Now - started;
            if (duration.TotalMilliseconds > 50)
                WriteInfo("Long call LoadStoreReservedAmountTable, duration: " + duration.TotalMilliseconds.ToString("f1") + " ms", IDAccount, logMod);

            WriteInfo(msg, IDAccount, logMod);
        }
    }

    /// <summary>
    /// Same flow as LoadStoreReservedAmountTableEx, with the lock wait and the first log write
    /// awaited; the error and final log writes stay synchronous.
    /// </summary>
    internal static async Task LoadStoreReservedAmountTableExAsync(DatabaseLayer.DBEngine dbEngine, MBLogging.LogObject logMod, int IDAccount)
    {
        DateTime started = System.DateTime.Now;
        string msg = string.Empty;

        await WriteInfoAsync("LoadStoreReservedAmountTableAsync", IDAccount, logMod);
        if (!await _reservedTableLoadLocker.TryLockAsync(10))
        {
            msg = "LoadStoreReservedAmountTable: exiting, cannot obtain lock on _reservedTableLoadLocker, next try after 1 s";
            await WriteInfoAsync(msg, IDAccount, logMod);
            int delay = 1000;
            string connectionString = dbEngine.ConnectionString;
            // The continuation is an async lambda, so ContinueWith returns a task that completes
            // when the retry has started, not when it has finished; nothing awaits it.
            Task.Delay(delay).ContinueWith(async task => await LoadStoreReservedAmountTableAsync(connectionString, IDAccount));
            return;
        }
        try
        {
            msg = "LoadStoreReservedAmountTable: lock for loading obtained";
            ConcurrentDictionary<int, double> tbl = new ConcurrentDictionary<int, double>();
            if (!Monitor.TryEnter(_reservedTableLocker, 20))
            {
                msg += ", cannot obtain lock on _reservedTableLocker for replace table";
                return;
            }
            try
            {
                _StoreReservedAmountTable = tbl;
                msg += ", table replaced with new empty";
            }
            finally
            {
                Monitor.Exit(_reservedTableLocker);
            }
        }
        catch (System.Exception e)
        {
            WriteError(e.Message, e.ToString(), IDAccount, logMod);
        }


        finally
        {
            _reservedTableLoadLocker.Unlock();
            TimeSpan duration = DateTime.Now - started;
            if (duration.TotalMilliseconds > 50)
                WriteInfo("Long call LoadStoreReservedAmountTable, duration: " + duration.TotalMilliseconds.ToString("f1") + " ms", IDAccount, logMod);

            WriteInfo(msg, IDAccount, logMod);
        }
    }


    public bool ProductSegmentationDisabled { get { return _ProductSegmentationDisabled; } set { _ProductSegmentationDisabled = value; } }

    /// <summary>
    /// Returns -1 when segmentation is switched off, cannot be obtained, is not segmented, or has
    /// no segment for the product.
    /// </summary>
    public int GetProductSegmentID(int IDProduct)
    {
        int segmentID = -1;
        if ((this.ProductSegmentationDisabled == false) && (this.ProductSegmentation != null) && (this.ProductSegmentation.IsSegmented))
        {
            SegmentInfo seg = this.ProductSegmentation.GetSegment(IDProduct);
            if (seg != null) return (seg.SegmentID);
        }

        return (segmentID);
    }

    public void AddProductToSegmentation(Product product, bool forceGrouped, bool forceGroupedWith)
    {
        // Clearing the flag lets the ProductSegmentation getter try to take the lock and build the
        // segmentation again instead of returning null at once.
        _SegmentationLockFailed = false;
        var segmentation = this.ProductSegmentation;
        if (segmentation != null) segmentation.AddProduct(product, this, forceGrouped, forceGroupedWith);
    }

    /// <summary>
    /// Builds the segmentation lazily under _segmentationLock. On success the cached grouping flag
    /// is reset so IsGrouping is computed again from the new segments, and builds over 10 ms are
    /// written to the debug log.
    /// </summary>
    internal ProductSegmentation ProductSegmentation
    {
        get
        {
            if (_ProductSegmentation != null)
            {
                return (_ProductSegmentation);
            }
            else
            {
                // A single failed TryLock makes this getter return null until
                // RebuildProductSegmentation sets the field or AddProductToSegmentation clears the
                // flag. Callers must handle null.
                if (_SegmentationLockFailed) return null;
                // The TryLock call here takes no wait argument, unlike the Rebuild methods, which
                // pass 200.
                if (!_segmentationLock.TryLock())
                {
                    _SegmentationLockFailed = true;
                    return null;
                }

                try
                {
                    System.Diagnostics.Stopwatch stpw = System.Diagnostics.Stopwatch.StartNew();
                    _ProductSegmentation = new Quaretix.InShop.BusinessLayer.ProductSegmentation(this);
                    _IsGrouping = null;
                    _SegmentationLockFailed = false;
                    if (stpw.ElapsedMilliseconds > 10)
                        this.DebugToDB("Load Product segmentation: " + stpw.ElapsedMilliseconds + " ms");
                }
                finally
                {
                    _segmentationLock.Unlock();
                }
                return (_ProductSegmentation);
            }
        }
    }

    /// <summary>
    /// Returns without doing anything if the segmentation lock cannot be taken. Otherwise it
    /// refills the stored segments, builds a new segmentation, replaces the cached one and resets
    /// the grouping flag. Because the field is then non-null, the getter returns it even if an
    /// earlier lock failure set _SegmentationLockFailed.
    /// </summary>
    public void RebuildProductSegmentation()
    {
        if (!_segmentationLock.TryLock(200)) return;
        try
        {
            ProductSegmentation.FillSegments(this);
            ProductSegmentation newSegmentation = new Quaretix.InShop.BusinessLayer.ProductSegmentation(this);
            _ProductSegmentation = newSegmentation;
            _IsGrouping = null;
        }
        finally
        {
            _segmentationLock.Unlock();
        }
    }

    /// <summary>
    /// Async form of RebuildProductSegmentation with the same lock, skip-on-failure and replacement
    /// order; the new instance comes from the async factory.
    /// </summary>
    public async Task RebuildProductSegmentationAsync()
    {
        if (!await _segmentationLock.TryLockAsync(200)) return;
        try
        {
            await ProductSegmentation.FillSegmentsAsync(this);
            ProductSegmentation newSegmentation = await Quaretix.InShop.BusinessLayer.ProductSegmentation.GetProductSegmentationAsync(this);
            _ProductSegmentation = newSegmentation;
            _IsGrouping = null;
        }
        finally
        {
            _segmentationLock.Unlock();
        }
    }

    internal XmlFeedSettings.EnumLevelSelectionMethod getDefaultFeedLevelSelectionMethod()
    {
        XmlFeedSettings.EnumLevelSelectionMethod method = Quaretix.InShop.BusinessLayer.XmlFeedSettings.EnumLevelSelectionMethod.FIRST;
        string val = System.Web.Configuration.WebConfigurationManager.AppSettings["XmlFeed.LevelSelectionMethod"];
        if (!String.IsNullOrEmpty(val))
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings. Any value it
            // rejects, or a missing setting, gives FIRST.
            if (Enum.TryParse(val, out method)) return method;
        }
        return (Quaretix.InShop.BusinessLayer.XmlFeedSettings.EnumLevelSelectionMethod.FIRST);
    }


    /// <summary>
    /// Accepts "1" or "true" in any case as true and "0" or "false" in any case as false; any other
    /// value, such as "yes", or a missing key returns defValue.
    /// </summary>
    public bool getWebConfigValue(string name, bool defValue)
    {
        object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
        if (val != null)
        {
            if ((val.ToString() == "1") || (val.ToString().ToLower() == "true")) return (true);
            if ((val.ToString() == "0") || (val.ToString().ToLower() == "false")) return (false);
        }
        return (defValue);
    }

    public int getWebConfigValue(string name, int defValue)
    {
        // A missing or empty setting returns defValue without conversion; other text goes through
        // ConvertToInt with defValue as its fallback.
        string val = getWebConfigValue(name, string.Empty);
        if (string.IsNullOrEmpty(val)) return (defValue);
        else return (General.StaticFunctions.ConvertToInt(val, defValue));
    }

    public string getWebConfigValue(string name, string defValue)
    {
        // Only a missing key falls back; an empty string in the settings is returned as it is.
        object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
        if (val != null)
        {
            return (val.ToString());
        }
        else
            return (defValue);
    }

    /// <summary>
    /// Always false outside server mode. Otherwise the answer is computed once and kept until a
    /// segmentation build or rebuild resets _IsGrouping.
    /// </summary>
    public bool IsGrouping
    {
        get
        {
            if (!_ServerMode) return (false);
            if (_IsGrouping.HasValue)
            {
                return (_IsGrouping.Value);
            }
            else
            {
                _IsGrouping = getIsAnyGrouping();
                return _IsGrouping.Value;
            }
        }
    }

    /// <summary>
    /// Checks the shared cache first and uses its value only if it is a bool. Otherwise it scans
    /// the segments and stops at the first one whose auto-grouped bind usage is above zero. The
    /// result, including false when segmentation is missing or unsegmented, is stored back in the
    /// cache.
    /// </summary>
    private bool getIsAnyGrouping()
    {
        if (Cache != null)
        {
            object val = Cache.Get("IsAnyGrouping", string.Empty, 0, 0, 0, 0, 0);
            if ((val != null) && (val is bool)) return ((bool)val);
        }

        bool isAny = false;
        if ((this.ProductSegmentation != null) && (this.ProductSegmentation.IsSegmented))
        {
            foreach (SegmentInfo seg in this.ProductSegmentation.Segments)
            {
                int groupedUsage = 0;
                if (seg.BindUsage.ContainsKey(ProductBindCollection.EnumProductBindType.AutoGroupedProduct))
                    groupedUsage = seg.BindUsage[ProductBindCollection.EnumProductBindType.AutoGroupedProduct];
                if (groupedUsage > 0)
                {
                    isAny = true;
                    break;
                }
            }
        }
        if (Cache != null) Cache.Add("IsAnyGrouping", string.Empty, isAny, 0, 0, 0, 0, 0, 1, 12);
        return isAny;
    }

    public bool WasError
    {
        get
        {
            return _wasError;
        }
    }

    /// <summary>
    /// The flag stays set after the first error, and the exception is written to the debug log only
    /// when a log module is present.
    /// </summary>
    internal void SetLastError(Exception ex)
    {
        _wasError = true;
        if (this.LogModule != null) this.DebugToDB(ex.Message, ex.ToString());
    }

    internal FunctionClassCollection AllFunctions
    {
        get
        {
            if (_AllFunctions == null) _AllFunctions = GetFunctions();
            return _AllFunctions;
        }
    }

    public FunctionClass GetFunction(string functionName)
    {
        return this.AllFunctions[functionName];
    }

    /// <summary>
    /// Searches only the enabled countries, comparing TextCode without regard to case, and returns
    /// the first match or null.
    /// </summary>
    public Country GetCountry(string countryCode)
    {
        CountryCollection countries = this.GetEnabledCountries();
        for (int n = 0; n < countries.Count; n++)
        {
            Country c = countries[n];
            if (string.Compare(c.TextCode, countryCode, true) == 0) return c;
        }
        return null;
    }

    public bool VATEURulesDisabled
    {
        get
        {
            return (_VATEURulesDisabled);
        }
        // The value is also pushed into the price module when that module already exists.
        set
        {
            _VATEURulesDisabled = value;
            if (_PriceModule != null) _PriceModule.VATEURulesDisabled = value;
        }
    }

    /// <summary>
    /// Filters orders for an exact document-number match and returns the last row of the result
    /// when several match, or null when none do.
    /// </summary>
    public Order GetOrderByDocumentNumber(string docNumber)
    {
        OrderCollection view = this.GetOrders();
        Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue fltVal = view.ViewFilter.FilterRoot.AddFilterValue(Config.GetConstraint("OrderDocumentNumber"));
        fltVal.Value = docNumber;

        fltVal.CompareOperator = DynSql.EnumCompareOperator.Equal;
        OrderCollection col = view.GetView() as OrderCollection;
        if (col.Count > 0)
            return (col[col.Count - 1]);
        return null;
    }

    /// <summary>
    /// Read from the "Debug.LangAttrs" setting once and cached; only "1" or "true" in any case
    /// turns it on.
    /// </summary>
    public bool DebugLangAttrsEnabled
    {
        get
        {
            if (!_debugLangAttrsEnabled.HasValue)
            {
                _debugLangAttrsEnabled = getDebugLangAttrsEnabled();
            }
            return _debugLangAttrsEnabled.Value;
        }
    }

    private bool getDebugLangAttrsEnabled()
    {
        string val = System.Web.Configuration.WebConfigurationManager.AppSettings["Debug.LangAttrs"];
        if (!string.IsNullOrEmpty(val))
        {
            if ((val == "1") || (val.ToLower() == "true")) return (true);
        }
        return (false);
    }

    /// <summary>
    /// Same value as SubtractReservedFromAmountInStore, so setting that property changes this one
    /// as well.
    /// </summary>
    public bool CheckAmountInStoreValidOnEnabled
    {
        get
        {
            return (SubtractReservedFromAmountInStore);
        }
    }

    /// <summary>
    /// The first read loads "AmountInStore.SubtractReserved" with false as default; an assignment
    /// replaces the cached value and stops further reads of the setting.
    /// </summary>
    public bool SubtractReservedFromAmountInStore
    {
        get
        {
            if (!_SubtractReservedFromAmountInStore.HasValue)
            {
                _SubtractReservedFromAmountInStore = getSubtractReservedFromAmountInStore();
            }
            return _SubtractReservedFromAmountInStore.Value;
        }
        set
        {
            _SubtractReservedFromAmountInStore = value;
        }
    }

    public static bool getSubtractReservedFromAmountInStore()
    {
        return getBoolWebConfigSetting("AmountInStore.SubtractReserved", false);
    }

    public static bool getBoolWebConfigSetting(string name, bool defValue)
    {
        bool res = defValue;
        if (System.Web.Configuration.WebConfigurationManager.AppSettings != null)
        {
            var usedValue = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (usedValue != null)
                res = General.StaticFunctions.ConvertToBool(usedValue, defValue);
        }

        return (res);
    }

    /// <summary>
    /// A null default stays null only when the key is missing; when the key exists, null is treated
    /// as false for the conversion, so the result always has a value.
    /// </summary>
    public static bool? getBoolWebConfigSetting(string name, bool? defValue)
    {
        bool? res = defValue;
        if (System.Web.Configuration.WebConfigurationManager.AppSettings != null)
        {
            var usedValue = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (usedValue != null)
            {
                bool def = false;
                if (defValue.HasValue) def = defValue.Value;
                res = General.StaticFunctions.ConvertToBool(usedValue, def);
            }
        }

        return (res);
    }

    /// <summary>
    /// When defValue is null, int.MinValue is passed as the conversion fallback, and any
    /// int.MinValue result is turned into null. A setting that holds int.MinValue itself therefore
    /// also yields null.
    /// </summary>
    public static int? getIntWebConfigSetting(string name, int? defValue)
    {
        int? res = defValue;
        if (System.Web.Configuration.WebConfigurationManager.AppSettings != null)
        {
            object usedValue = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (usedValue != null)
            {
                int def = int.MinValue;
                if (defValue.HasValue) def = defValue.Value;
                res = General.StaticFunctions.ConvertToInt(usedValue, def);
                if (res == int.MinValue) res = null;
            }
        }

        return (res);
    }

    /// <summary>
    /// Read from the database once and cached until RefreshIsDataEncrypted clears it.
    /// </summary>
    public bool IsDataEncrypted
    {
        get
        {
            if (_IsDataEncrypted.HasValue) return _IsDataEncrypted.Value;
            else
            {
                _IsDataEncrypted = getIsDataEncrypted();
                return _IsDataEncrypted.Value;
            }
        }
    }

    /// <summary>
    /// Call required in case of change in EncryptionStatus table
    /// </summary>
    public void RefreshIsDataEncrypted()
    {
        _IsDataEncrypted = null;
        _IsDataEncryptionRequired = null;
    }

    /// <summary>
    /// Cached in the same way as IsDataEncrypted and cleared by the same refresh call.
    /// </summary>
    public bool IsDataEncryptionRequired
    {
        get
        {
            if (_IsDataEncryptionRequired.HasValue) return _IsDataEncryptionRequired.Value;
            else
            {
                _IsDataEncryptionRequired = getIsDataEncryptionRequired();
                return _IsDataEncryptionRequired.Value;
            }
        }
    }


    /// <summary>
    /// Not cached: each read runs the stored procedure again.
    /// </summary>
    public bool IsKeysGenerated
    {
        get
        {
            return CheckDBKeysGenerated();
        }
    }

    /// <summary>
    /// Calls the three-argument overload with a fixed key name and the configured personal data key
    /// password.
    /// </summary>
    public void GenerateDBPersonalDataKeys()
    {
        GenerateDBPersonalDataKeys("PERSONAL_DATA_KEY_PLACEHOLDER", this.PersonalDataKeyPassword, "");
    }

    private bool getIsDataEncrypted()
    {
        object val = DBEngineMod.ExecuteScalar("sp_read_IsDataEncrypted");
        return Convert.ToBoolean(val);
    }

    private bool getIsDataEncryptionRequired()
    {
        object val = DBEngineMod.ExecuteScalar("sp_read_IsDataEncryptionRequired");
        return Convert.ToBoolean(val);
    }

    /// <summary>
    /// Reads the status row with intID 1; a missing row or a database NULL gives false.
    /// </summary>
    public bool GetIsDataEncryptionFinished()
    {
        object val = DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, "select bitEncryptionFinished from dbo.EncryptionStatus where intID=1");
        if ((val != null) && (val != DBNull.Value))
        {
            return Convert.ToBoolean(val);
        }
        return false;
    }

    /// <summary>
    /// Same row and rules as GetIsDataEncryptionFinished, for the password-hash flag.
    /// </summary>
    public bool GetPasswordHashesDownloaded()
    {
        object val = DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, "select bitPasswordHashesDownloaded from dbo.EncryptionStatus where intID=1");
        if ((val != null) && (val != DBNull.Value))
        {
            return Convert.ToBoolean(val);
        }
        return false;
    }

    private bool CheckDBKeysGenerated()
    {
        object val = DBEngineMod.ExecuteScalar("sp_read_IsEncryptionKeysGenerated");
        return Convert.ToBoolean(val);
    }


}
