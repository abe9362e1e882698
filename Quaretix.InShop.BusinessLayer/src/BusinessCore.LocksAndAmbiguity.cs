/*
 * Holds the process-wide price-calculation lock counters and XML-export cancel flags, session mode
 * properties, and helpers that describe the session to the database. Locking price precalculation
 * also raises the price-calculation counter, so a matching unlock lowers both. GetDBSessionContext
 * builds a semicolon-separated context string from the login, the log source (worked out by
 * detectLogSourceType unless set explicitly), the PC name and the user. The nested TextTable
 * subclasses map order, delivery and payment state keys to Czech or English text, parsed lazily on
 * first lookup. ProductPictureAmbiguityInfo decides whether a picture file name is shared by
 * another undeleted product, using a per-file table, a one- and two-character prefix table, or a
 * direct query.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;

using System.Text;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.General;


using System.Linq;

using System.Drawing.Imaging;
using Quaretix.InShop.Misc.Cache;


using System.Threading.Tasks;
using System.Data.Common;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.LockTypes;

namespace Quaretix.InShop.BusinessLayer
{
    public  partial class BusinessCore 
    {
        /// <summary>
        /// These three caches are static, so every BusinessCore instance in the process shares
        /// them. ConcurrentDictionary lets concurrent callers read and add Type entries without an
        /// outside lock.
        /// </summary>
        private static ConcurrentDictionary<Type, bool> _productCollections = new ConcurrentDictionary<Type, bool>();
        private static ConcurrentDictionary<Type, bool> _productBaseCollections = new ConcurrentDictionary<Type, bool>();
        private static ConcurrentDictionary<Type, bool> _ISObjectCollections = new ConcurrentDictionary<Type, bool>();

        private static int _FirstDefaultLanguageID = -1;

        /// <summary>
        /// Static, so a single RunLock object is shared by all BusinessCore instances.
        /// </summary>
        private static RunLock _orderingQByPriceLock = new RunLock();

        /// <summary>
        /// Fetched lazily with GetNest("SERVER") and cached in _ServerNest. If GetNest returns
        /// null, the next read fetches again, because the cache test is a null check.
        /// </summary>
        public Nest ServerNest {
            get {
                if (_ServerNest == null) {
                    _ServerNest = GetNest("SERVER");
                }
                return _ServerNest;
            }
        }

        /// <summary>
        /// Empties both precomputed final price tables in one batch. The OBJECT_ID guard lets the
        /// batch run on a database where either table does not exist; TRUNCATE removes every row
        /// rather than filtering.
        /// </summary>
        public void InvalidateAllFinalProductPrices() {
            var cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL truncate table dbo.FinalProductPrices; \n" +
                "IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL truncate table dbo.FinalProductPartPrices; \n";
            DBEngineMod.ExecuteNonQuery(CommandType.Text, cmd);
        }
        /// <summary>
        /// Async counterpart that sends the same two-statement batch.
        /// </summary>
        public async Task InvalidateAllFinalProductPricesAsync() {
            var cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL truncate table dbo.FinalProductPrices; \n" +
                "IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL truncate table dbo.FinalProductPartPrices; \n";
            await DBEngineMod.ExecuteNonQueryAsync(CommandType.Text, cmd);
        }

        public bool UploadToServer {
            get;
            set;
        }

        public bool IsImport { get; set; }

        public DateTime PreviewModeUpdatedTime { get; set; }

        /// <summary>
        /// Returns null outside server mode, so callers must handle null. In server mode the
        /// dictionary is built once from the semicolon-separated app setting and then cached. Keys
        /// compare case-insensitively under the current culture.
        /// </summary>
        public Dictionary<string, bool> AllowedQueries {
            get {
                if (ServerMode) {
                    if (_AllowedQueries != null)
                        return _AllowedQueries;

                    _AllowedQueries = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);

                    var val = System.Web.Configuration.WebConfigurationManager.AppSettings["BusinessConfig.AllowedQueries"];
                    if (!string.IsNullOrEmpty(val)) {
                        // Split keeps empty pieces, so "a;b;" adds "a", "b" and an empty-string
                        // key. A name listed twice, even in different case, makes Add throw
                        // ArgumentException.
                        var strs = val.Split(';');
                        foreach (string s in strs) {
                            _AllowedQueries.Add(s, true);
                        }
                    }

                    return _AllowedQueries;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Static counters and flags, so every BusinessCore instance in the process sees the same
        /// lock and cancel state.
        /// </summary>
        private static LockLong _PricePrecalculationLock = new LockLong(0);
        private static LockBool _PricePrecalculationWaiting = new LockBool(false);
        private static LockLong _PriceCalculationLock = new LockLong(0);
        private static LockBool _XmlExportCancelRequest = new LockBool(false);
        private static LockBool _XmlExportCancelled = new LockBool(false);
        


        /// <summary>
        /// Reports locked whenever the counter is non-zero, so nested locks need the same number of
        /// unlocks before this turns false.
        /// </summary>
        public static bool IsPricePrecalculationLocked { get { return !BusinessCore._PricePrecalculationLock.IsZero(); } }
        public static bool IsPriceCalculationLocked { get { return !BusinessCore._PriceCalculationLock.IsZero(); } }
        /// <summary>
        /// Raises both counters. While precalculation is locked, IsPriceCalculationLocked is
        /// therefore also true.
        /// </summary>
        public void LockPricePrecalculation() {
            BusinessCore._PricePrecalculationLock.Inc();
            LockPriceCalculation();
        }

        /// <summary>
        /// Each counter is decremented only if it is non-zero, so extra unlock calls do not push it
        /// below zero. Example: two LockPricePrecalculation calls leave both counters at 2; one
        /// unlock leaves both at 1, and a second unlock leaves both at 0.
        /// </summary>
        public void UnlockPricePrecalculation() {
            if (!BusinessCore._PricePrecalculationLock.IsZero())
                BusinessCore._PricePrecalculationLock.Dec();
            UnlockPriceCalculation();
        }

        /// <summary>
        /// Raises only the calculation counter; the precalculation counter is untouched.
        /// </summary>
        public void LockPriceCalculation() {
            BusinessCore._PriceCalculationLock.Inc();
        }

        public void UnlockPriceCalculation() {
            if (!BusinessCore._PriceCalculationLock.IsZero())
                BusinessCore._PriceCalculationLock.Dec();
        }
        /// <summary>
        /// Pairs a built-in order state with a short state code and a custom display name.
        /// </summary>
        private class CustomOrderState {
            public EnumOrderState builtInState { get; set; }
            public short state { get; set; }
            public String CustomName { get; set; }
        }



        /// <summary>
        /// Plain field holder that identifies a changed object by external ID, version, object type
        /// and primary key. IsConfirmed starts false and DataPart starts at 0.
        /// </summary>
        public class ChangeObjectInfo
        {
            public string ExternalID;
            public int VersionID;
            public int ISObjectType;
            public int PrimaryKey;
            public bool IsConfirmed = false;
            public Int16 DataPart = 0;
        }

        /// <summary>
        /// Builds a manually filled collection in fixed order: three price lists looked up by
        /// external ID, then the four import end price lists A to D.
        /// </summary>
        internal PriceListCollection GetPriceListsForXML() {
            PriceListCollection plColl = new PriceListCollection(this,"PriceListsForXML");
            plColl.ManuallyFilled = true;

            PriceList plDefaultEndCustomer = this.GetPriceListByExternalID("PRICELIST_ENDCUSTOMER");
            plColl.Add(plDefaultEndCustomer);

            PriceList plDefaultBuying = this.GetPriceListByExternalID("PRICELIST_DEFAULTBUYING");
            plColl.Add(plDefaultBuying);

            PriceList plNone = this.GetPriceListByExternalID("PRICELIST_DEFAULTREC");
            plColl.Add(plNone);
            plColl.Add(ImportEndPriceListA);
            plColl.Add(ImportEndPriceListB);
            plColl.Add(ImportEndPriceListC);
            plColl.Add(ImportEndPriceListD);
            return plColl;
        }

        /// <summary>
        /// Cancellation uses two separate flags. CancelXmlExport sets the request,
        /// SetXmlExportCancelled records that cancellation took place, and ResetXmlExportCancelling
        /// clears both. These two getters read the request and the acknowledgment independently.
        /// </summary>
        public static bool IsXmlExportCancelling() {
            return _XmlExportCancelRequest.Bool;
        }
        public static bool IsXmlExportCancelled() {
            return _XmlExportCancelled.Bool;
        }
        public static void CancelXmlExport() {
            _XmlExportCancelRequest.Change(true);
        }
        /// <summary>
        /// Clears the request and the acknowledgment together, so a later export does not see a
        /// stale cancel from an earlier run.
        /// </summary>
        public static void ResetXmlExportCancelling() {
            _XmlExportCancelRequest.Change(false);
            _XmlExportCancelled.Change(false);
        }

        public static void SetXmlExportCancelled() {
            _XmlExportCancelled.Change(true);
        }



        /// <summary>
        /// If this property is true, images used in Product detail will not be watermarked.
        /// </summary>
        public bool NoWatermarking {
            get;
            set;
        }
        /// <summary>
        /// An explicitly set value wins. Otherwise the source is recomputed by detectLogSourceType
        /// on every read, not cached, so it follows the current mode flags.
        /// </summary>
        public EnumLogSourceType LogSourceType {
            get {
                if (_logSourceType.HasValue)
                    return _logSourceType.Value;
                else
                   return detectLogSourceType();
            }
            set {
                _logSourceType = value;
            }
        }

        /// <summary>
        /// Parts are appended in the order account (only when logged in), source, user, exchange
        /// marker, PC. Example: logged in as account 42 with source value 3, user U, PC P and not
        /// exchanging gives "acc:42;source:3;user:U;pc:P".
        /// </summary>
        public string GetDBSessionContext()
        {
            var sb = new System.Text.StringBuilder();

            if (this.IsLoggedIn)
            {
                sb.Append("acc:" + this.UserSession.IDAccount.ToString());
                sb.Append(';');
            }
            sb.Append("source:" + ((int)this.LogSourceType).ToString());
            sb.Append(';');
            // An explicit PC name or user set on this instance takes priority; a null or empty
            // value falls back to what LogHolder reports for the machine.
            var pcName = this.LogSourcePCName;
            if (String.IsNullOrEmpty(pcName))
                pcName = LogHolder.GetComputerName();

            var userName = this.LogSourcePCUser;
            if (String.IsNullOrEmpty(userName))
                userName = LogHolder.GetUserName();

            sb.Append("user:" + userName);
            sb.Append(';');

            if (this.ForExchange)
            {
                sb.Append("exch:1");
            }

            sb.Append("pc:" + pcName);
           
            return sb.ToString();
        }
        
        public BaseBusinessObject MainSavingObject { get; internal set; }


        public bool IsAllImportMode { get; set; }

        public string LogSourcePCName { get; set; }
        public string LogSourcePCUser { get; set; }

        public bool? AllProductTextsFromDefaultLangWhenEmpty {
            get;
            set;
        }


        #region LogSourceType detection
        /// <summary>
        /// Checks run in priority order: installer or built-import mode first, then exchange, then
        /// (server side only) editing mode, and otherwise a plain user. Example: in server mode
        /// with ForExchange and ImportFromES both true and no installer flags, the result is
        /// SERVER_ES. On the manager side ImportFromServer is checked before ImportFromES, so when
        /// both are true the result is MANAGER_DOWNLOADFROMSERVER.
        /// </summary>
        private EnumLogSourceType detectLogSourceType() {

            if (this.ServerMode) {
                if (this.BuiltImportMode || this.InstallerMode)
                    return EnumLogSourceType.SERVER_INSTALLER;

                if (this.ForExchange) {
                    if (ImportFromES) return EnumLogSourceType.SERVER_ES;
                    return EnumLogSourceType.SERVER_UPLOADFROMMANAGER;
                }

                if (this.EditingMode)
                    return EnumLogSourceType.SERVER_WEBADMIN;

                return EnumLogSourceType.SERVER_USER;
            }
            else {
                if (this.BuiltImportMode || this.InstallerMode) {
                    return EnumLogSourceType.MANAGER_INSTALLER;
                }
                if (this.ForExchange) {
                    if (ImportFromServer) return EnumLogSourceType.MANAGER_DOWNLOADFROMSERVER;
                    if (ImportFromES) return EnumLogSourceType.MANAGER_ES;
                    return EnumLogSourceType.MANAGER_IMPORT;
                }

                return EnumLogSourceType.MANAGER_USER;
            }
        }
        #endregion
        /// <summary>
        /// Drops the cached save rules for one object type. It does nothing when the cache has not
        /// been created or holds no entry for that type.
        /// </summary>
        internal void RefreshSaveRules(ISObjectTypeEnum isObjectType) {
            if (_saveRules != null) {
                if (_saveRules.ContainsKey(isObjectType))
                    _saveRules.Remove(isObjectType);
            }
        }

        public bool UseClientIDForImportTables { get; set; }  

        /// <summary>
        /// For server export incl. anonymized users - server export logon
        /// </summary>
        public bool ExportIncludingAnonymizedAccounts { get; set; }  = false;

        public bool IsAsyncAction { get; set; } = false;

        public ImportOptions ImportOptions { get; set; }
        public bool InstallerMode { get; set; }
        public ISObjectBase MainImportedObject { get; internal set; }

        /// <summary>
        /// Prefixes "dbo." before calling OBJECT_ID, so pass a bare table name. The name is sent as
        /// a parameter rather than concatenated into the SQL. A null or unconvertible scalar
        /// becomes 0 through ConvertToInt, which yields false.
        /// </summary>
        public bool ExistsTable(string tableName) {
            var cmd = "select case when OBJECT_ID(@tableName) IS NOT NULL THEN 1 ELSE 0 END";
            object oRes = DBEngineMod.ExecuteScalar(CommandType.Text, cmd, new SqlParameter("@tableName", "dbo." + tableName));
            int res = StaticFunctions.ConvertToInt(oRes, 0);
            return res == 1;
        }

        #region Ambiguity table

        private static object _reservedTableLocker = new object();
        private static RunLock _reservedTableLoadLocker = new RunLock();

        /// <summary>
        /// Czech texts for the state keys. The constructor is protected, so instances come from
        /// GetInstance or subclasses.
        /// </summary>
        public class CZTextTable : TextTable
        {
            private static TextTable _instance;

            public static readonly string[] strings = {

                "[OrderState.ACCEPTED]=Přijata obchodníkem",
                "[OrderState.CANCELLED]=Stornována",
                "[OrderState.FINISHED]=Expedována",
                "[OrderState.ISSUED]=Zadaná",
                "[OrderState.PARTIALLY_EXECUTED]=Částečně vyřízena",
                "[OrderState.PROCESSING]=Vyřizuje se",
                "[OrderState.SHIPPED]=Na cestě",
                "[OrderState.UNEXECUTABLE]=Nelze vyřídit",
                "[OrderState.REACTION]=Čeká se na reakci",
                "[OrderState.SUCCESSFULLY_DELIVERED]=Úspěšně doručeno",
                "[OrderState.UNDELIVERED]=Nedoručitelné",
                "[OrderState.RETURNED_TRIALPERIOD]=Vráceno ve zkušební době",
                "[OrderState.RETURNED_COMPLAINT]=Vráceno po reklamaci",

                "[DeliveryState.WAITINGFOREXPEDITION]=Čeká na expedici",
                "[DeliveryState.ONTHEROAD]=Na cestě",
                "[DeliveryState.EXPEDITED]=Expedováno",
                "[DeliveryState.DELIVERED]=Doručeno",
                "[DeliveryState.NOTDEFINED]=Neurčeno",

                "[PaymentState.ISSUED]=Zadána",
                "[PaymentState.NOTISSUEDYET]=Dosud nezadána",
                "[PaymentState.ACCEPTED]=Přijata",
                "[PaymentState.FINISHED]=Přijata, peníze na účtu",
                "[PaymentState.REFUSED]=Odmítnuta",
                "[PaymentState.REQUEST_ACCEPTED]=Požadavek na platbu přijat",
                "[PaymentState.CANCELLED]=Zrušena zákazníkem",
                "[PaymentState.REVOKED]=Zrušena obchodníkem",
                "[PaymentState.RETURNED]=Vráceno zpět zákazníkovi"

            };

            /// <summary>
            /// Supplies the raw "[key]=value" lines that TextTable.InitTable parses.
            /// </summary>
            protected override string[] Strings {
                get {
                    return strings;
                }
            }

            protected CZTextTable() : base() { }

            /// <summary>
            /// Created on the first call and reused afterwards. _instance is declared separately in
            /// each subclass, so the Czech and English tables each keep their own instance.
            /// </summary>
            public static TextTable GetInstance() {
                if (_instance == null)
                    _instance = new CZTextTable();
                return _instance;
            }

        }

        /// <summary>
        /// English texts under the same keys as CZTextTable, so one key works against either
        /// language table.
        /// </summary>
        public class ENTextTable : TextTable
        {
            private static TextTable _instance;

            public static readonly string[] strings = {
                "[OrderState.ACCEPTED]=Accepted",
                "[OrderState.CANCELLED]=Cancelled",
                "[OrderState.FINISHED]=Executed",
                "[OrderState.ISSUED]=Issued",
                "[OrderState.PARTIALLY_EXECUTED]=Partially executed",
                "[OrderState.PROCESSING]=Processing",
                "[OrderState.SHIPPED]=Shipped",
                "[OrderState.UNEXECUTABLE]=Cannot be executed",
                "[OrderState.REACTION]=Waiting for reaction",
                "[OrderState.SUCCESSFULLY_DELIVERED]=Successfully delivered",
                "[OrderState.UNDELIVERED]=Cannot be delivered",
                "[OrderState.RETURNED_TRIALPERIOD]=Returned in trial period",
                "[OrderState.RETURNED_COMPLAINT]=Returned in guaranty period",

                "[DeliveryState.WAITINGFOREXPEDITION]=Waiting for expedition",
                "[DeliveryState.ONTHEROAD]=On the road",
                "[DeliveryState.EXPEDITED]=Expedited",
                "[DeliveryState.DELIVERED]=Delivered",
                "[DeliveryState.NOTDEFINED]=Not defined",

                "[PaymentState.ISSUED]=Issued",
                "[PaymentState.NOTISSUEDYET]=Not issued, yet",
                "[PaymentState.ACCEPTED]=Accepted",
                "[PaymentState.FINISHED]=Accepted, money in the bank",
                "[PaymentState.REFUSED]=Refused",
                "[PaymentState.REQUEST_ACCEPTED]=Request for payment was accepted",
                "[PaymentState.CANCELLED]=Cancelled by customer",
                "[PaymentState.REVOKED]=Cancelled by merchant",
                "[PaymentState.RETURNED]=Returned back to customer"
                };

            protected override string[] Strings {
                get {
                    return strings;
                }
            }

            protected ENTextTable() : base() { }

            /// <summary>
            /// Same lazy single-instance pattern as CZTextTable.GetInstance, with a separate static
            /// field.
            /// </summary>
            public static TextTable GetInstance() {
                if (_instance == null)
                    _instance = new ENTextTable();
                return _instance;
            }

        }
        #endregion

        /// <summary>
        /// Base class for the language tables. A subclass supplies Strings, and the lookup
        /// dictionary is built from them on the first GetText call.
        /// </summary>
        public abstract class TextTable
        {
            private Dictionary<String, String> table;

            /// <summary>
            /// The key is upper-cased with the current culture before lookup, which makes lookups
            /// case-insensitive against the upper-cased stored keys. An unknown key returns null,
            /// and a null key throws. Example: GetText("OrderState.Shipped") on the English table
            /// returns "Shipped".
            /// </summary>
            public String GetText(String key) {
                if (table == null)
                    InitTable();

                if (table.ContainsKey(key.ToUpper()))
                    return table[key.ToUpper()];

                return null;

            }

            private void InitTable() {
                table = new Dictionary<String, String>();

                foreach (String line in Strings) {
                    // Splitting on "]=" turns "[OrderState.SHIPPED]=Shipped" into
                    // "[OrderState.SHIPPED" and "Shipped". Lines that do not yield exactly two
                    // pieces are skipped.
                    String[] arr = line.Split(new String[] { ("]=") }, StringSplitOptions.None);
                    if (arr.Length == 2) {
                        String key = arr[0].ToUpper();
                        // Strips the leading '[' so the stored key is "ORDERSTATE.SHIPPED". When a
                        // key appears twice, the first line wins and later ones are ignored.
                        if (key.Length > 1 && key[0] == '[')
                            key = key.Substring(1);

                        String value = arr[1];
                        if (!table.ContainsKey(key))
                            table.Add(key, value);
                    }
                }
            }

            /// <summary>
            /// The default is an empty array. A subclass that does not override this gets an empty
            /// table, and GetText returns null for every key.
            /// </summary>
            protected virtual String[] Strings {
                get {
                    return new String[0];
                }
            }

            protected TextTable() { }

        }

        /// <summary>
        /// Answers, for one picture column, whether a file name is also used by another product
        /// whose ISObject is not deleted. The lookup data is loaded once per instance on the first
        /// query.
        /// </summary>
        private class ProductPictureAmbiguityInfo {
            private DBEngine _dbEngine = null;
            private String _pictField = null;
            private bool _loaded = false;
            private bool _error = false;
            private bool _allFilesLoaded = false;
            /// <summary>
            /// Stays -1 until the count query returns. A value of 0 means no shared names exist.
            /// </summary>
            private int _allDuplicityCount = -1;
            /// <summary>
            /// Holds either full lower-cased file names with their product counts, or lower-cased
            /// one- and two-character prefixes of shared names, depending on which load path ran.
            /// </summary>
            private Dictionary<string, int> _table = new Dictionary<string, int>();


            /// <summary>
            /// Maps the picture type to a column name that is later substituted into the SQL by
            /// text replacement of "strPicture". Only these four types are accepted; any other
            /// value, such as AUTOPICTURE, throws ArgumentOutOfRangeException.
            /// </summary>
            public ProductPictureAmbiguityInfo(DBEngine dbEngine, EnumProductPicture pictureType) {
                _dbEngine = dbEngine;
                switch (pictureType) {
                    case BusinessCore.EnumProductPicture.PICTURE:
                        _pictField = "strPicture";
                        break;
                    case BusinessCore.EnumProductPicture.PICTUREID:
                        _pictField = "strIDPicture";
                        break;
                    case BusinessCore.EnumProductPicture.THUMBNAIL:
                        _pictField = "strThumbnail";
                        break;
                    case BusinessCore.EnumProductPicture.THUMBNAILID:
                        _pictField = "strIDThumbnail";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("pictureType");
                }
            }

            /// <summary>
            /// Runs the synchronous loader; the result is recorded in _loaded, _error and _table.
            /// </summary>
            public void Load() {
                LoadSync();
            }

            private async Task LoadAsync() {
                try {
                    string cmd =
@"select COUNT(DISTINCT T1.strPicture) from Product as T1 
     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL ";
                    object oDuplicityCount = await _dbEngine.ExecuteScalarAsync(CommandType.Text, cmd.Replace("strPicture", _pictField));
                    if (oDuplicityCount != null) {
                        _allDuplicityCount = Convert.ToInt32(oDuplicityCount);
                        if (_allDuplicityCount == 0) {
                            _loaded = true;
                            return;
                        }
                        else if (_allDuplicityCount < 500) {
                            cmd =
            @"Select Lower(T1.strPicture), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct != T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL 
GROUP BY Lower(T1.strPicture) ";
                            using (DbDataReader reader = await _dbEngine.ExecuteReaderWithTimeoutAsync(CommandType.Text, cmd.Replace("strPicture", _pictField), 10)) {
                                while (await reader.ReadAsync()) {
                                    string picture = reader.GetString(0);
                                    int used = reader.GetInt32(1);

                                    _table.Add(picture.ToLower(), used);
                                }
                            }
                            _loaded = true;
                            _allFilesLoaded = true;
                            return;
                        }
                    }
                    cmd =
    @"Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL 
GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  
Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1
GROUP BY Lower(Left(T1.strPicture,2)) ";
                    using (DbDataReader reader  = await _dbEngine.ExecuteReaderWithTimeoutAsync(CommandType.Text, cmd.Replace("strPicture", _pictField), 10)) {
                        while (await reader.ReadAsync()) {
                            string prefix = reader.GetString(0);
                            int used = reader.GetInt32(1);

                            _table.Add(prefix.ToLower(), used);
                        }
                    }
                    _loaded = true;
                }
                catch (Exception ) {
                    _error = true;
                }
            }

            private void LoadSync() {
                try {
                    string cmd =
@"select COUNT(DISTINCT T1.strPicture) from Product as T1 
     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL ";
                    // Counts distinct file names shared by at least two undeleted products. The T1
                    // < T2 join pairs each two products once.
                    object oDuplicityCount = _dbEngine.ExecuteScalar(CommandType.Text, cmd.Replace("strPicture", _pictField));
                    if (oDuplicityCount != null) {
                        _allDuplicityCount = Convert.ToInt32(oDuplicityCount);
                        // With no shared names nothing can be ambiguous, so the table stays empty
                        // and IsAmbiguous returns false without further queries.
                        if (_allDuplicityCount == 0) {
                            _loaded = true;
                            return;
                        }
                        else if (_allDuplicityCount < 500) {
                            cmd =
            @"Select Lower(T1.strPicture), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct != T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL 
GROUP BY Lower(T1.strPicture) ";
                            using (DbDataReader reader = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text, cmd.Replace("strPicture", _pictField), 10)) {
                                while (reader.Read()) {
                                    string picture = reader.GetString(0);
                                    int used = reader.GetInt32(1);

                                    _table.Add(picture.ToLower(), used);
                                }
                            }
                            _loaded = true;
                            _allFilesLoaded = true;
                            return;
                        }
                    }
                    // For 500 or more shared names, only the first one and first two lower-cased
                    // characters of shared names are loaded. Example: a shared name "ab.jpg" adds
                    // keys "a" and "ab". The second half of the UNION requires a length over 1, so
                    // one-character names add only a one-character key.
                    cmd =
    @"Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL 
GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  
Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDProduct) 
FROM Product as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 
  INNER JOIN Product as T2 ON T1.strPicture = T2.strPicture and T1.intIDProduct < T2.intIDProduct  
     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 
 WHERE  T1.strPicture IS NOT NULL and LEN(T1.strPicture)>1
GROUP BY Lower(Left(T1.strPicture,2)) ";
                    // The 10 passed here is the reader timeout given to ExecuteReaderWithTimeout.
                    using (DbDataReader reader = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text, cmd.Replace("strPicture", _pictField), 10)) {
                        while (reader.Read()) {
                            string prefix = reader.GetString(0);
                            int used = reader.GetInt32(1);

                            _table.Add(prefix.ToLower(), used);
                        }
                    }
                    _loaded = true;
                }
                catch (Exception) {
                    // Any failure sets _error, which makes IsAmbiguous skip the table and query
                    // the database directly for each file.
                    _error = true;
                }
            }

            /// <summary>
            /// Null input throws at ToLower. In prefix mode an empty name throws at fileName[0].
            /// </summary>
            public bool IsAmbiguous(string fileName, int IDProduct) {
                fileName = fileName.ToLower();
                //bacha pokud nejsou Ambiguous() cesta s nactenim tabulky je vzdycky pomalejsi nez s kazdym volanim samostatne
                if (!_loaded && !_error)
                    Load();

                // Full-file mode decrements the stored count on each call and answers false when
                // it reaches zero. Example: with x.jpg used by 3 products, the first two calls
                // return true and the third returns false, so the answer depends on how many times
                // the same name has been asked. IDProduct is not used in this mode.
                if (!_error) {
                    if (_allDuplicityCount == 0)
                        return false;
                    else if (_allFilesLoaded) {

                        bool exists = _table.ContainsKey(fileName);
                        if (exists) {
                            int remainigCount = _table[fileName];
                            remainigCount--;
                            _table[fileName] = remainigCount;
                            if (remainigCount == 0) exists = false;

                        }
                        return exists;

                    }
                    else {
                        // Prefix mode queries the database only when the first character, and for
                        // longer names the first two characters, appear among the shared prefixes.
                        // Otherwise it returns false without a query.
                        if (_table.ContainsKey(fileName[0]+"")) {
                            if (fileName.Length == 1 || _table.ContainsKey(fileName.Substring(0, 2))) {
                                return getExistsPictureInAnotherProduct(fileName, IDProduct);
                            }
                        }
                        return false;
                    }
                }
                else {
                    return getExistsPictureInAnotherProduct(fileName, IDProduct);
                }
            }

            /// <summary>
            /// Vrací true pokud je soubor použit i v jiném produktu
            /// </summary>
            private bool getExistsPictureInAnotherProduct(string fileName, int IDProduct) {
                // Delegates to the synchronous database check.
                return getExistsPictureInAnotherProductSync(fileName, IDProduct);
            }

            private async Task<bool> getExistsPictureInAnotherProductAsync(string fileName, int IDProduct) {
                string cmd =
                    "select CASE WHEN EXISTS (Select * from Product INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 \n" +
                    " WHERE Product.strPicture = @strPicture  and Product.intIDProduct != @intIDProduct) THEN 1 ELSE 0 END";

                object oRes = await _dbEngine.ExecuteScalarAsync(CommandType.Text, cmd.Replace("strPicture", _pictField), new SqlParameter("@" + _pictField, fileName),new SqlParameter("@intIDProduct",IDProduct));
                if (oRes != null) {
                    int res = Convert.ToInt32(oRes);
                    return (res == 1);
                }
                else
                    return false;
            }

            private bool getExistsPictureInAnotherProductSync(string fileName, int IDProduct) {
                string cmd =
                    "select CASE WHEN EXISTS (Select * from Product INNER JOIN ISObject ON Product.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 \n" +
                    " WHERE Product.strPicture = @strPicture  and Product.intIDProduct != @intIDProduct) THEN 1 ELSE 0 END";

                object oRes=  _dbEngine.ExecuteScalar(CommandType.Text, cmd.Replace("strPicture", _pictField), new SqlParameter("@" + _pictField, fileName), new SqlParameter("@intIDProduct", IDProduct));
                if (oRes!= null){
                    int res = Convert.ToInt32(oRes);
                    return (res==1);
                }
                else
                    return false;
            }
        }
        public partial class LevelPictureAmbiguityInfo {
            private DBEngine _dbEngine = null;
            private string _pictField = null;
            private bool _loaded = false;
            private bool _error = false;
            private bool _allFilesLoaded = false;
            private int _allDuplicityCount = -1;
            /// <summary>
            /// Keys compare case-insensitively under the current culture, so lower-casing before
            /// lookup is not needed here.
            /// </summary>
            private Dictionary<string, int> _table = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            /// <summary>
            /// Set from the FileRemover.CheckEachFile app setting; stays false when the setting is
            /// missing or empty.
            /// </summary>
            private bool _checkEachFile = false;

            public LevelPictureAmbiguityInfo(DBEngine dbEngine,  EnumProductPicture pictureType) {
                _dbEngine = dbEngine;
                _pictField = getPictField(pictureType);

                // Accepts "1" or "true" in any letter case as on; any other non-empty value turns
                // the option off.
                if (System.Web.Configuration.WebConfigurationManager.AppSettings["FileRemover.CheckEachFile"] != null) {
                    string val = System.Web.Configuration.WebConfigurationManager.AppSettings["FileRemover.CheckEachFile"];
                    if (!string.IsNullOrEmpty(val))
                        _checkEachFile = val == "1" || val.ToLower() == "true";
                }
            }

            /// <summary>
            /// Maps the picture type to its column name. It accepts six types, including the auto
            /// picture and auto thumbnail columns that ProductPictureAmbiguityInfo rejects; any
            /// other value throws ArgumentOutOfRangeException.
            /// </summary>
            private static String getPictField(EnumProductPicture pictureType) {
                String result = String.Empty;
                switch (pictureType) {
                    case BusinessCore.EnumProductPicture.AUTOPICTURE:
                        result = "strAutoPicture";
                        break;
                    case BusinessCore.EnumProductPicture.PICTURE:
                        result = "strPicture";
                        break;
                    case BusinessCore.EnumProductPicture.PICTUREID:
                        result = "strIDPicture";
                        break;
                    case BusinessCore.EnumProductPicture.THUMBNAIL:
                        result = "strThumbnail";
                        break;
                    case BusinessCore.EnumProductPicture.AUTOTHUMBNAIL:
                        result = "strAutoThumbnail";
                        break;
                    case BusinessCore.EnumProductPicture.THUMBNAILID:
                        result = "strIDThumbnail";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("pictureType");
                }
                return result;
            }
        }

        #region Segmentation
        /// <summary>
        /// Static, so a single RunLock object is shared by all BusinessCore instances.
        /// </summary>
        private static RunLock _segmentationLock = new RunLock(); 
       
        #endregion
    }

}
