/*
 * Checks each entry of Restrictions.Table against the current state of the shop database and
 * collects the outcome of every known key. CheckRestrictions picks a RestrictionValidityInfo
 * subclass for each key. That subclass does all its work in its constructor: it queries through
 * DBEngine, sets CurrentValue, then sets State through a CountComparer or BoolComparer, or sets
 * Error when an exception is thrown. The list-based infos are the exception: they stay UNKNOWN
 * until the caller assigns CurrentList, UsedTemplateSet or ViolatingTemplates. RestrictionValue
 * supplies the limit each info compares against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using System.Text.RegularExpressions;
using System.CodeDom;
using System.Data.Common;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.Global
{
    /// <summary>
    /// Holds only static entry points and nested result types, so callers get a fresh
    /// RestrictionsInfo per call and nothing is shared between calls.
    /// </summary>
    public static class RestrictionChecker
    {
        /// <summary>
        /// CheckRestrictions treats only VALID and UNKNOWN as acceptable, so both INVALID and Error
        /// end up in InvalidRestrictions.
        /// </summary>
        public enum RestrictionValidityState{
            UNKNOWN,
            VALID,
            INVALID,
            Error
            
        }

        /// <summary>
        /// Získá seznam HTML hlášek (Warning), pokud restrikce platí/neplatí. Pouze pro zobrazování.
        /// </summary>
        public static RestrictionsInfo CheckRestrictions(BusinessCore core, DBEngine dbEngine) { return CheckRestrictions(core, dbEngine, true, null); }

        /// <summary>
        /// Získá seznam HTML hlášek (Warning), pokud restrikce platí/neplatí. Pouze pro zobrazování.
        /// </summary>
        public static RestrictionsInfo CheckRestrictions(BusinessCore core, DBEngine dbEngine, string connectorName) { return CheckRestrictions(core, dbEngine, true, connectorName); }
        /// <summary>
        /// Získá seznam HTML hlášek (Warning), pokud restrikce platí/neplatí. Pouze pro zobrazování.
        /// </summary>
        public static RestrictionsInfo CheckRestrictions(BusinessCore core, DBEngine dbEngine, bool Client, string connectorName)
        {
            // Filled by the loop below: AllRestrictions gets every recognised key and
            // InvalidRestrictions gets the subset whose State is neither VALID nor UNKNOWN.
            RestrictionsInfo result = new RestrictionsInfo();
            //workaround nepodporované konstrukce switch(typeof(generic<string>)) je string.toLowr().
            RestrictionValidityInfo rInfo = null;
            // Each key is evaluated once and immediately, so each iteration can run one or more
            // database queries.
            foreach (string key in Restrictions.Table.Keys){
                // Matching is on the lower-cased key, so "Product_Count" and "product_count" pick
                // the same branch.
                switch (key.ToLower()){
                    case "accountgroup_count": 
                        // Counts non-deleted AccountGroup rows, leaving out those whose intType is
                        // 3.
                        rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "AccountGroup", true, dbEngine, "intType != 3");
                        break;
                    // The Availability branches read one property of a named tag and compare it as
                    // a boolean against the enabled value.
                    case "googleanalytics_enabled":
                        rInfo = new AvailabilityRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine, "GoogleAnalytics", "Enabled");
                        break;
                    case "heureka_enabled":
                        rInfo = new AvailabilityRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine, "Heureka", "Enabled");
                        break;
                    case "inputcondition_count":
                        // When Client is true, this key is reported as UNKNOWN without counting;
                        // otherwise it counts every LAY_InputCondition row.
                        if (Client)
                            rInfo = new UnknwnRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine);
                        else
                            rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "LAY_InputCondition", false, dbEngine);
                        break;
                    case "language_count":
                        // Counts every LAY_ProfileLanguage row with no filter and no deleted
                        // check.
                        rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "LAY_ProfileLanguage", false, dbEngine);
                        break;
                    case "paymentmethod_select":
                        // Compares the payment methods enabled in the database with the
                        // comma-separated list in the restriction value.
                        rInfo = new PaymentRestrictionValidityInfo(core, key, Restrictions.Table[key], dbEngine);
                        break;
                    case "pricelist_count":
                        // Counts non-deleted price lists except the one whose external ID is
                        // PRICELIST_DEFAULTACTION.
                        rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "Pricelist", true, dbEngine, "strExternalID != 'PRICELIST_DEFAULTACTION'");
                        break;
                    case "usedpricelist_count":
                        // Judged by the largest number of price slots on any single product, not
                        // by the number of price lists in the table.
                        rInfo = new UsedPriceListCountValidityInfo(key, Restrictions.Table[key], dbEngine);
                        break;
                    case "currency_count":
                        // Judged by the largest number of currencies attached to one profile
                        // language.
                        rInfo = new CurrencyCountValidityInfo(key, Restrictions.Table[key], dbEngine);
                        break;
                    case "product_count":
                        // A NULL bitForbidden counts as not forbidden, so such products are
                        // included.
                        rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "Product", true, dbEngine, "IsNull(bitForbidden,0)=0");
                        break;
                    case "rss_enabled":
                        rInfo = new AvailabilityRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine, "RSS", "RSS_Enabled");
                        break;
                    case "skinconditions_count":
                        rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "LAY_SkinUsageCondition", false, dbEngine);
                        break;
                    case "smssender_enabled":
                        rInfo = new AvailabilityRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine, "SMSSender", "Enabled");
                        break;
                    case "visualsearch_enabled":
                        rInfo = new AvailabilityRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine, "OpenSearch", "OpenSearch_Enabled");
                        break;
                    case "volumediscount_count":
                        // Only discounts whose DiscountType is 5 are counted.
                        rInfo = new CountRestrictionValidityInfo(key, Restrictions.Table[key], "Discount", true, dbEngine, "DiscountType=5");
                        break;
                    case "webadminorders_enabled":
                        // Always UNKNOWN, so this key appears in AllRestrictions but never in
                        // InvalidRestrictions.
                        rInfo = new UnknwnRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine);
                        break;
                    case "currentmanager_count":
                        // Always UNKNOWN, like webadminorders_enabled.
                        rInfo = new UnknwnRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine);
                        break;
                    case "uncustomizabletemplateset_select":
                        // No database check happens here; the info stays UNKNOWN until the caller
                        // sets UsedTemplateSet or ViolatingTemplates.
                        rInfo = new UncustomizableTemplatesetRestrictionValidityInfo(key, Restrictions.Table[key]);
                        break;
                    case "moneysx_enabled":
                        // connectorName may be null; the ES info then derives the name from
                        // "MoneySx".
                        rInfo = new ESRestrictionValidityInfo(key, Restrictions.Table[key], dbEngine, connectorName, "MoneySx");
                        break;
                    default: 
                        // Resetting to null here keeps the previous key's info from being added a
                        // second time for an unrecognised key.
                        rInfo = null;
                        break;
                }

                // Unrecognised keys leave rInfo null and are silently skipped, so they appear in
                // neither list.
                if (rInfo != null){
                    result.AllRestrictions.Add(rInfo);
                    // An info whose constructor caught an exception has State Error and is
                    // therefore listed as invalid.
                    if (rInfo.State != RestrictionValidityState.VALID && rInfo.State!= RestrictionValidityState.UNKNOWN)
                        result.InvalidRestrictions.Add(rInfo);
                }
            }

            // Order in both lists follows the enumeration order of Restrictions.Table.Keys.
            return result;
        }

        #region Common restriction info

        /// <summary>
        /// Object with: Restriction key, load setting, eg), compared to). Method GetViolationRemark returns remark, if restriction theshold violates.
        /// </summary>
        public abstract class RestrictionValidityInfo
        {
            /// <summary>
            /// Copies the limit, version, BuyEnabled and Rank from value; value must not be null
            /// because its members are read directly.
            /// </summary>
            internal RestrictionValidityInfo(string key, RestrictionValue value)
            {
                this.Key = key;
                this.EnabledValue = value.Value;
                this.EnabledVersion = value.Version;
                this.BuyEnabled = value.BuyEnabled;
                this.Rank = value.Rank;
            }

            /// <summary>
            /// klíè Restrikce
            /// </summary>
            public string Key { get; private set; }

            /// <summary>
            /// aktuální stav, s kterým je restrikce porovnávána
            /// </summary>
            public object CurrentValue { get; protected set; }

            /// <summary>
            /// naètená hodnota Restrikce
            /// </summary>
            public Object EnabledValue { get; private set; }

            /// <summary>
            /// naètená verze Restrikce
            /// </summary>
            public string EnabledVersion { get; private set; }


            /// <summary>
            /// Pøidali sme premennu pre typ overovanej restrictions.
            /// Slo by to vycitat aj z EnabledValue.GetType().
            /// Ale Objekt moze mat hodnotu NULL, preto treba mat specifikovany typ pomocou C# klucoveho slova typeof.
            /// </summary>
            public Type ValueType { get; set; }

            /// <summary>
            /// stav shody restrikce - valid/invalid
            /// </summary>
            public RestrictionValidityState State { get; protected set; }
            /// <summary>
            /// pokud state == Error, zde je vyjimka
            /// </summary>
            public Exception Error { get; set; }

            /// <summary>
            /// Copied from RestrictionValue and exposed to callers; no check in this class reads
            /// it.
            /// </summary>
            public bool BuyEnabled { get; set; }

            /// <summary>
            /// Copied as-is from RestrictionValue and may be null.
            /// </summary>
            public int? Rank { get; set; }

            /// <summary>
            /// Metoda vrací text pro prodejce/zákazníka pokud je porušena restrikce.
            /// </summary>
            /// <returns></returns>
            public virtual string GetViolationRemark()
            {
                // Overridden by the list info (joined names) and the used-price-list info
                // (violating product count); the other infos return empty text.
                return string.Empty;
            }

            /// <summary>
            /// Decouples how a current value is judged from how it is loaded, so
            /// AvailabilityRestrictionValidityInfo can accept any implementation.
            /// </summary>
            internal interface IValueComparer{
                /**
                 * CurrentValue gets compared with EnabledValue and implementor returns RestrictionValidityState (valid if enables > = current)
                 * 
                 */ 
                RestrictionValidityState CompareValue(object CurrentValue, object EnabledValue);
            }

            /// <summary>
            /// Comparator, where CurrentValue must exist <EnabledValue values. 
            /// Call ToString() on values
            /// </summary>
            internal class CountComparer : IValueComparer
            {

                /// <summary>
                /// A non-int current value counts as 0 and a non-int limit as int.MaxValue, so a
                /// missing limit never fails. For example, limit 5 with current 7 gives INVALID,
                /// while a null limit with current 7 gives VALID.
                /// </summary>
                public RestrictionValidityState CompareValue(object CurrentValue, object EnabledValue)
                {
                    RestrictionValidityState result = RestrictionValidityState.INVALID ;

                    // The defaults give the null/missing semantics: nothing counted and no limit.
                    // A long or decimal is not "is int", so it also falls back to these defaults.
                    int intCurrentValue = 0, intRestrictionValue = int.MaxValue;

                    if (CurrentValue is int) intCurrentValue = (int)CurrentValue;

                    if (EnabledValue is int) intRestrictionValue = (int)EnabledValue;

                    if (intRestrictionValue >= intCurrentValue)
                        result = RestrictionValidityState.VALID;

                    return result;
                }
            }

            internal class BoolComparer : IValueComparer
            {

                /// <summary>
                /// The only INVALID outcome is a limit of false while the feature is on. A non-bool
                /// limit counts as true (allowed), and a non-bool current value counts as false
                /// (off). For example, limit false with current "yes" as a string gives VALID.
                /// </summary>
                public RestrictionValidityState CompareValue(object CurrentValue, object EnabledValue)
                {
                    RestrictionValidityState result = RestrictionValidityState.INVALID ;

                    Boolean boolCurrentValue = false, boolRestrictionValue = true;

                    if (CurrentValue is Boolean) boolCurrentValue = (bool)CurrentValue;

                    if (EnabledValue is Boolean) boolRestrictionValue = (bool)EnabledValue;

                    // Truth table: limit true gives VALID; limit false with current false gives
                    // VALID; limit false with current true gives INVALID.
                    if (boolRestrictionValue || !boolCurrentValue)
                        result = RestrictionValidityState.VALID;

                    return result;
                }
            }
        }

        #endregion //Common restriction info

        #region Concrete restrictions

        /// <summary>
        /// Reads one property value of a named Tag for profile 1, converts it to its declared type
        /// and compares it as a boolean against the limit.
        /// </summary>
        internal class AvailabilityRestrictionValidityInfo : RestrictionValidityInfo
        {

            public AvailabilityRestrictionValidityInfo(string key, RestrictionValue value, DBEngine dbEngine, string Tag, string TagProperty)
                : this(key, value, dbEngine, Tag, TagProperty, null)
            {
            }

            public AvailabilityRestrictionValidityInfo(string key, RestrictionValue value, DBEngine dbEngine, string Tag, string TagProperty, IValueComparer valueComparer)
                : base(key, value)
            {
                try
                {
                    this.ValueType = typeof(bool);
                    // Null means use the standard boolean rule; the only call site in this file
                    // always passes null through the shorter constructor.
                    if (valueComparer == null)
                        valueComparer = new BoolComparer();
                    
                    // The left join lets strDefaultValue stand in when profile 1 has no stored
                    // value; the inner join on Tag limits the row to the named tag.
                    string sql = @"select isNull(TagPropertiesValues.strValue,TagProperties.strDefaultValue),TagProperties.strType from TagProperties  left join TagPropertiesValues on [TagPropertiesValues].intIDTagProperties = TagProperties.intIDTagProperties and TagPropertiesValues.intIDProfile = 1 inner join Tag on Tag.intIDTag = TagProperties.intIDTag WHERE Tag.strName = '{0}' and TagProperties.strName='{1}'";
                    // Apostrophes are doubled before the names are placed inside the quoted SQL
                    // literals.
                    sql = string.Format(sql, Tag.Replace("'", "''"), TagProperty.Replace("'", "''"));
                    using (DbDataReader sdr = dbEngine.ExecuteReader("AvailabilityRestrictionValidityInfo", CommandType.Text, sql))
                    {
                        // Only the first row is used if several match.
                        if (sdr.Read())
                        {
                            string value_t = sdr.IsDBNull(0) ? string.Empty : sdr.GetString(0);
                            string type_t = sdr.IsDBNull(1) ? string.Empty : sdr.GetString(1);
                            // With throwOnError false an unknown type name returns null instead of
                            // throwing, so the value is then parsed as a string.
                            Type type = Type.GetType(type_t, false);
                            if (type == null)
                                type = typeof(string);
                            // An empty or NULL value means "off". When the property type is
                            // string, the parsed value is a string, which BoolComparer also treats
                            // as off.
                            if (string.IsNullOrEmpty(value_t))
                                this.CurrentValue = false;
                            else
                                this.CurrentValue = XmlFormatter.Parse(value_t, type);
                            this.State = valueComparer.CompareValue(this.CurrentValue, this.EnabledValue);
                        }
                        else
                        {
                            // A missing tag or property is treated as off, so the result is VALID
                            // whatever the limit is.
                            this.CurrentValue = false;//x from input is missing in DB
                            this.State = valueComparer.CompareValue(this.CurrentValue, this.EnabledValue);
                        }
                    }
                }
                catch (Exception Ex)
                {
                    // Any failure, in the query or in parsing, is kept in Error instead of
                    // propagating out of CheckRestrictions.
                    this.State = RestrictionValidityState.Error;
                    this.Error = Ex;
                }
            }
        }

        /// <summary>
        /// Treats an external connector as in use when its last recorded import is less than seven
        /// days old, then compares that against the boolean limit.
        /// </summary>
        internal class ESRestrictionValidityInfo : RestrictionValidityInfo
        {
            public ESRestrictionValidityInfo(string key, RestrictionValue value, DBEngine dbEngine, string connectorName, string ESName)
                : base(key, value)
            {
                try
                {
                    // Set first because State is only assigned again in the recent-transfer
                    // branch. A null dbEngine or an older transfer therefore leaves UNKNOWN, not
                    // INVALID.
                    this.State = RestrictionValidityState.UNKNOWN;
                    this.ValueType = typeof(bool);
                    var comp = new BoolComparer();


                    // A connector name that does not contain ESName is replaced by the default
                    // name. For example, null with ESName "MoneySx" becomes "MoneySxConnector".
                    if (connectorName == null || connectorName.IndexOf(ESName) == -1)
                    {
                        connectorName = ESName + "Connector";
                    }

                    if (dbEngine != null)
                    {
                        // MinValue stands for "never ran": the day difference from now is then far
                        // above seven, so the connector counts as inactive.
                        DateTime lastTransfer = DateTime.MinValue;

                        var sql = "SELECT strValue From [SVR_GARBAGE] WHERE strKEY = @strKey";
                        // Looks up the key "LAST_TRANSFER_<connector>_ImportCatalogue" in
                        // SVR_GARBAGE, for example LAST_TRANSFER_MoneySxConnector_ImportCatalogue.
                        var lastTransferValue = dbEngine.ExecuteScalar(connectorName + ".getLastTransfer", CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@strKey", "LAST_TRANSFER_" + connectorName + "_ImportCatalogue") });
                        // When there is no catalogue-import entry, the product-import entry for
                        // the same connector is used instead.
                        if (lastTransferValue == null)
                        {
                            lastTransferValue = dbEngine.ExecuteScalar(connectorName + ".getLastTransfer", CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@strKey", "LAST_TRANSFER_" + connectorName + "_ImportProduct") });
                        }
                        if (lastTransferValue != null)
                        {
                            var strValue = lastTransferValue.ToString();
                            try
                            {
                                // Tries the fixed ISO-like format first; a null provider means the
                                // current culture's formatting rules apply.
                                lastTransfer = DateTime.ParseExact(strValue, "yyyy-MM-ddTHH:mm:ss", null);
                            } catch(Exception) {
                                try{
                                    // General parsing is the second attempt; if it also fails,
                                    // lastTransfer stays MinValue and the connector counts as
                                    // inactive.
                                    lastTransfer = Convert.ToDateTime(strValue);
                                } catch (Exception){
                                }
                            }
                        }

                        // za CurrentValue budem považovat False, pokud se ESínek již týden nespouštěl
                        if ((DateTime.Now - lastTransfer).Days < 7)
                        {
                            // A recent transfer makes the feature count as on, so a limit of false
                            // gives INVALID and any other limit gives VALID.
                            this.CurrentValue = true;
                            this.State = comp.CompareValue(this.CurrentValue, this.EnabledValue);
                        }
                    }
                }
                catch (Exception Ex)
                {
                    this.State = RestrictionValidityState.Error;
                    this.Error = Ex;
                }
            }
        }

        /// <summary>
        /// Placeholder info for keys that are not checked: it records the limit's type and reports
        /// UNKNOWN without touching dbEngine.
        /// </summary>
        internal class UnknwnRestrictionValidityInfo : RestrictionValidityInfo
        {
            public UnknwnRestrictionValidityInfo(string key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                // ValueType follows the runtime type of the limit, or string when the limit is
                // null.
                if (value.Value != null)
                    this.ValueType = value.Value.GetType();
                else
                    this.ValueType = typeof(string);

                this.CurrentValue = null;
                this.State = RestrictionValidityState.UNKNOWN;
            }
        }

        /// <summary>
        /// Holds an allowed list or an allowed count taken from the limit. State is worked out only
        /// when the caller assigns CurrentList; until then it is UNKNOWN.
        /// </summary>
        public class ListRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Allowed names. This is null when the limit is an int or null, and then only
            /// allowedCount constrains the list.
            /// </summary>
            protected string[] allowedList = null;
            protected int allowedCount = 0;

            public ListRestrictionValidityInfo(string key, RestrictionValue value)
                : base(key, value)
            {
                if (value.Value != null)
                {
                    this.ValueType = value.Value.GetType();
                    // An int limit gives a pure count. A string is split on ';', so "A;B;C" gives
                    // three allowed names and allowedCount 3. A string[] is used as given.
                    if (ValueType == typeof(int))
                        allowedCount = Convert.ToInt32(value.Value);
                    else {
                        if (value.Value is string)
                            allowedList = value.Value.ToString().Split(';');
                        else if (value.Value is string[])
                            allowedList = value.Value as string[];

                        if (allowedList != null)
                            allowedCount = allowedList.Length;
                        else
                            allowedCount = 0;
                    }
                }
                else this.ValueType = typeof(string[]);
                this.CurrentValue = null;
                this.State = RestrictionValidityState.UNKNOWN;
            }

            /// <summary>
            /// Count-only form: any list of at most maxCount entries is valid, and ValueType is
            /// forced to int whatever the limit holds.
            /// </summary>
            public ListRestrictionValidityInfo(string key, RestrictionValue value, int maxCount) : base(key, value){
                this.CurrentValue = null;
                this.allowedCount = maxCount;
                this.ValueType = typeof(int);
                this.State = RestrictionValidityState.UNKNOWN;
            }

            protected string[] _currentList = null;

            /// <summary>
            /// Setting this stores the list, sets CurrentValue to its length (0 for null) and
            /// re-validates. State is therefore always in step with the last list assigned.
            /// </summary>
            public string[] CurrentList
            {
                get { return _currentList; }
                set
                {
                    _currentList = value;
                    CurrentValue = 0;
                    if (_currentList != null)
                        CurrentValue = _currentList.Length;
                    this.validate();
                }
            }

            /// <summary>
            /// Virtual so subclasses can decide whether the list rule applies at all; the
            /// template-set info skips it for unrestricted sets.
            /// </summary>
            protected virtual void validate(){
                if (isValidList(_currentList))
                    State = RestrictionValidityState.VALID;
                else State = RestrictionValidityState.INVALID;
            }

            /// <summary>
            /// Rules in order: a null list is valid. With no allowance, only an empty list is
            /// valid. With a count and no names, a list is valid when its length is at most the
            /// count, so count 3 with four entries is invalid. With names, every entry must be one
            /// of them.
            /// </summary>
            protected bool isValidList(string[] list)
            {
                if (allowedCount == 0 && (list == null || list.Length == 0))
                    return true;//pokud není zadán povolený seznam, nemùže být nic na vstupu
                else if (list == null)
                    return true;
                else if (allowedCount > 0)
                {
                    if (allowedList == null)
                    {
                        return list.Length <= allowedCount;
                    }
                    else //mam hodnoty v poli: každý øádek by mìl být v tomto poli
                    {
                        foreach (string s in list)
                        {
                            // Array.IndexOf uses ordinary string equality, so names must match
                            // exactly, including case.
                            int i = Array.IndexOf(allowedList, s);
                            if (i == -1)
                                return false;
                        }
                        return true;
                    }
                }
                else return (bool)(list.Length == 0);
            }

            /// <summary>
            /// Lists the current entries separated by ", ", for example "A, B"; empty text when no
            /// list was set.
            /// </summary>
            public override string GetViolationRemark()
            {
                if (CurrentList == null)
                    return string.Empty;
                else
                    return string.Join(", ", CurrentList);
            }
        }

        /// <summary>
        /// Adds a gate on top of the list rule: the current list is judged only when the template
        /// set in use is one of the restricted sets.
        /// </summary>
        public class UncustomizableTemplatesetRestrictionValidityInfo : ListRestrictionValidityInfo
        {
            private string _usedTemplateSet;
            private string[] _restrictedTemplateSets;
            private string[] _violatingTemplates;

            /// <summary>
            /// The base constructor has already parsed the limit for the list rule; this second
            /// parse splits on comma, semicolon or space and drops empty parts, so "A, B" gives A
            /// and B.
            /// </summary>
            public UncustomizableTemplatesetRestrictionValidityInfo(string key, RestrictionValue value) : base(key, value)
            {
                // loads sets that are restricted. If no sets are specified, set is not treated as restriction.
                if (value.Value != null)
                {
                    if (value.Value is string[])
                        _restrictedTemplateSets = value.Value as string[];
                    else if (value.Value is string)
                    {
                        _restrictedTemplateSets = value.Value.ToString().Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }

            /// <summary>
            /// Sets name of template set used.
            /// </summary>
            public string UsedTemplateSet { get { return _usedTemplateSet; } set { _usedTemplateSet = value; this.validate(); } }

            /// <summary>
            /// Assigning CurrentList already runs the overridden validate; the explicit call
            /// repeats it with the same outcome.
            /// </summary>
            public string[] ViolatingTemplates { 
                get { return _violatingTemplates; }set
                { 
                    _violatingTemplates = value;
                    this.CurrentList = _violatingTemplates;
                    this.validate();
                } 
            }

            /// <summary>
            /// False when no restricted sets were configured. Otherwise the used set is upper-cased
            /// and looked up exactly, so "basic" matches a stored "BASIC" but not "Basic".
            /// UsedTemplateSet therefore has to be assigned before ViolatingTemplates when
            /// restricted sets exist.
            /// </summary>
            public bool IsRestriction
            {
                get{
                    if (_restrictedTemplateSets == null) return false;
                    else{
                        int i = Array.IndexOf(_restrictedTemplateSets, _usedTemplateSet.ToUpper());//0 or more results == restricted

                        return (i != -1);                        
                    }
                }
            }

            /// <summary>
            /// An unrestricted template set is always VALID, whatever violating templates were
            /// reported.
            /// </summary>
            protected override void validate()
            {
                if (this.IsRestriction)
                   base.validate();
                else State = RestrictionValidityState.VALID;

            }
        }

        /// <summary>
        /// Compares the built-in payment methods that are enabled in the database with the limit,
        /// which is a comma-separated list of allowed IDs or the word "all".
        /// </summary>
        internal class PaymentRestrictionValidityInfo : RestrictionValidityInfo
        {
            public PaymentRestrictionValidityInfo(BusinessCore core, string key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                try
                {
                    this.ValueType = typeof(string);
                    string strValuesList = string.Empty;
                    List<string> enabledList = new List<string>();
                    if (value.Value != null)
                    {
                        strValuesList = value.Value.ToString();
                        // Splits on commas, drops empty parts and lower-cases each ID so the
                        // comparison with the lower-cased database IDs ignores case.
                        string[] splitted = strValuesList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string spl in splitted)
                        {
                            enabledList.Add(spl.ToLower());
                        }
                    }

                    // Only built-in, non-deleted methods whose usage flag is on are checked;
                    // methods that are switched off cannot break the restriction.
                    string sql = "Select strExternalID From [PaymentMethod] INNER JOIN [ISObject] on [ISObject].[intIDISObject] = [PaymentMethod].[intIDISObject] WHERE IsNull([ISObject].bitBuiltIn,0)=1 AND [ISObject].[bitISDeleted]=0 AND isNull([PaymentMethod].bitUsageEnabled,0)=1";
                    List<string> realList = new List<string>();
                    using (DbDataReader sdr = dbEngine.ExecuteReader("PaymentRestrictionValidityInfo", CommandType.Text, sql))
                    {
                        while (sdr.Read())
                        {
                            realList.Add(sdr.GetString(0).ToLower());
                        }
                    }

                    // Recorded as comma-joined lower-case IDs for display, for example
                    // "cash,card".
                    CurrentValue = string.Join(",", realList.ToArray());

                    bool isInvalid = false;
                    // "all" in any case turns the check off and gives VALID; a null limit becomes
                    // empty text, which allows nothing.
                    if (strValuesList.ToLower() != "all")
                    {
                        foreach (string rm in realList)
                        {
                            if (enabledList.IndexOf(rm) < 0)
                            {
                                //nenalezena metoda v seznamu povolenich. 
                                bool isReallyInvalid = true;
                                // A method missing from the list is still accepted when its root
                                // method's UniqueID is listed, or when it has no root and is not
                                // built in.
                                var realMethod = core.GetPaymentMethod(rm);
                                var rootMethod = realMethod.GetRootMethod();
                                if (rootMethod != null)
                                {
                                    if (enabledList.IndexOf(rootMethod.UniqueID) > -1)
                                        isReallyInvalid = false;
                                }
                                else
                                {   //root method
                                    if (!realMethod.ISObject.BuiltIn)
                                        isReallyInvalid = false;
                                }

                                // The first method that stays disallowed ends the scan and makes
                                // the whole restriction INVALID.
                                if (isReallyInvalid)
                                {
                                    isInvalid = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (isInvalid)
                        this.State = RestrictionValidityState.INVALID;
                    else
                        this.State = RestrictionValidityState.VALID;

                }
                catch (Exception Ex)
                {
                    this.State = RestrictionValidityState.Error;
                    this.Error = Ex;
                }
            }
        }

        /// <summary>
        /// Counts rows of one table, optionally filtered, and compares the count against the
        /// numeric limit.
        /// </summary>
        internal class CountRestrictionValidityInfo : RestrictionValidityInfo
        {
            /// <summary>
            /// Passes an empty filter, so every row is counted, or every non-deleted row for
            /// ISObject-based tables.
            /// </summary>
            public CountRestrictionValidityInfo(string key, RestrictionValue value, string Table, bool IsISObjectBase, DBEngine dbEngine) : this(key, value, Table, IsISObjectBase, dbEngine, string.Empty)
            {
            }

            public CountRestrictionValidityInfo(string key, RestrictionValue value, string Table, bool IsISObjectBase, DBEngine dbEngine, string WhereCondition)
                : base(key, value)
            {
                try
                {
                    this.ValueType = typeof(int);
                    string sql;
                    object res;
                    // ISObject-based tables are joined to ISObject so that rows marked deleted are
                    // not counted.
                    if (IsISObjectBase)
                    {
                        string WhereCondition2 = WhereCondition;
                        // The filter is appended after the deleted check in brackets, for example
                        // "DiscountType=5" becomes " AND (DiscountType=5)". WhereCondition must
                        // not be null because it is trimmed.
                        if (!string.IsNullOrEmpty(WhereCondition.Trim()))
                            WhereCondition2 = " AND (" + WhereCondition + ")";
                        sql = string.Format("SELECT COUNT(*) FROM [{0}] INNER JOIN ISObject ON [ISObject].intIDISObject = [{0}].[intIDISObject] WHERE [ISObject].bitIsDeleted = 0 {1}", Table, WhereCondition2);
                        res = dbEngine.ExecuteScalar("CountRestrictionValidityInfo", CommandType.Text, sql);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(WhereCondition.Trim()))
                            WhereCondition = " WHERE " + WhereCondition;
                        sql = string.Format("SELECT COUNT(*) FROM [{0}] {1}", Table, WhereCondition);
                        res = dbEngine.ExecuteScalar("CountRestrictionValidityInfo", CommandType.Text, sql);
                    }

                    // A null scalar leaves CurrentValue unset, which CountComparer reads as a
                    // count of 0.
                    if (res != null)
                        this.CurrentValue = Convert.ToInt32(res);

                    var comp = new CountComparer();
                    this.State = comp.CompareValue(this.CurrentValue, this.EnabledValue);
                }
                catch (Exception Ex)
                {
                    this.State = RestrictionValidityState.Error;
                    this.Error = Ex;
                }
            }
        }

        /// <summary>
        /// Finds the largest number of currencies assigned to any single profile language and
        /// compares it against the limit.
        /// </summary>
        internal class CurrencyCountValidityInfo : RestrictionValidityInfo
        {
            public CurrencyCountValidityInfo(string key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                try
                {
                    this.ValueType = typeof(int);
                    // Counts currencies per language that appears in Lay_ProfileLanguage, then
                    // takes the maximum. For example, languages with 2 and 3 currencies give 3.
                    string sql = "SELECT MAX(c) FROM (SELECT count(*) as C " +
                        " FROM CurrenciesForLanguage" +
                        " INNER JOIN Lay_ProfileLanguage ON Lay_ProfileLanguage.intIDLanguage = CurrenciesForLanguage.intIDLanguage group by CurrenciesForLanguage.intIDLanguage) as s";
                    object res = dbEngine.ExecuteScalar("CurrencyCountValidityInfo", CommandType.Text, sql);
                    // With no matching languages MAX returns NULL; CurrentValue then stays unset,
                    // counts as 0, and the result is VALID.
                    if (res != null && res != DBNull.Value)
                        this.CurrentValue = Convert.ToInt32(res);

                    var comp = new CountComparer();
                    this.State = comp.CompareValue(this.CurrentValue, this.EnabledValue);
                }
                catch (Exception Ex)
                {
                    this.State = RestrictionValidityState.Error;
                    this.Error = Ex;
                }
            }
        }

        /// <summary>
        /// Base for checks that report how many products break the rule; GetViolationRemark in the
        /// subclass shows this number.
        /// </summary>
        public class ProductRestrictionValidityInfo : RestrictionValidityInfo
        {
            public int ViolatedProductCount { get; protected set; }

            public ProductRestrictionValidityInfo(string key, RestrictionValue value)
                : base(key, value)
            {
                
            }
        }

        /// <summary>
        /// Limits how many price slots a single product may use. A slot is a price list for base
        /// prices (minimum amount 0) or a distinct minimum amount for quantity prices.
        /// </summary>
        internal class UsedPriceListCountValidityInfo : ProductRestrictionValidityInfo
        {
            private DBEngine _dbEngine;

            public UsedPriceListCountValidityInfo(string key, RestrictionValue value, DBEngine dbEngine)
                : base(key, value)
            {
                // Stored before the helper queries run, because each of them executes through this
                // field.
                _dbEngine = dbEngine;
                try
                {
                    this.ValueType = typeof(int);
                    // Returns -1, with Error set, when the query fails.
                    this.CurrentValue = getUsedPriceListsAndAmountPrices();
                    CountComparer ccmp = new CountComparer();
                    // The comparer only decides whether products are counted at all. The final
                    // State depends only on whether at least one product exceeds the limit.
                    RestrictionValidityState stav = ccmp.CompareValue(CurrentValue, EnabledValue);

                    if (stav == RestrictionValidityState.INVALID)
                        this.ViolatedProductCount = getProductCountWithMorePriceLists(this.EnabledValue);
                    else
                        this.ViolatedProductCount = 0;

                    // A count of -1, from a failed query or a non-int limit, is not above zero, so
                    // State becomes VALID while Error may still hold the exception.
                    if (ViolatedProductCount > 0)
                        State = RestrictionValidityState.INVALID;
                    else
                        State = RestrictionValidityState.VALID;
                }
                catch (Exception Ex)
                {
                    this.State = RestrictionValidityState.Error;
                    this.Error = Ex;
                }
            }
             
            /// <summary>
            /// Returns the largest number of distinct price lists holding a price for one
            /// non-deleted product, or 0 when there are no prices; -1 with Error set on failure.
            /// </summary>
            public int getUsedPriceLists()
            {
                string sql = @"select IsNull(max(PriceListCount), 0) 
from(
Select count(DISTINCT Price.intIDPriceList) as PriceListCount
from Price WITH (NOLOCK)  
	INNER JOIN Product WITH (NOLOCK) ON Product.intIDProduct = Price.intIDProduct 
	INNER JOIN ISObject WITH (NOLOCK)  ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0
where Price.numValue is not null or Price.numValueWithVat is not null
group by Price.intIDProduct	
) as T
";

                try
                {
                    int Res = (int)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo", CommandType.Text, sql);

                    return Res;
                }
                catch (Exception Ex)
                {
                    this.Error = Ex;
                    return -1;
                }
            }
            /// <summary>
            /// Like getUsedPriceLists, but quantity prices count once per distinct minimum amount.
            /// For example, rows (list 1, amount 0), (list 2, amount 0), (list 1, amount 50) and
            /// (list 1, amount 100) give keys 1, 2, 50 and 100, so 4 slots.
            /// </summary>
            public int getUsedPriceListsAndAmountPrices()
            {
                string sql = @"select IsNull(max(PriceListCount), 0) 
from(
Select count(DISTINCT case when Price.numMinAmount=0 then Price.intIDPriceList else Price.numMinAmount end) as PriceListCount
from Price WITH (NOLOCK)  
	INNER JOIN Product WITH (NOLOCK) ON Product.intIDProduct = Price.intIDProduct 
	INNER JOIN ISObject WITH (NOLOCK)  ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0
where Price.numValue is not null or Price.numValueWithVat is not null
group by Price.intIDProduct	
) as T
";

                try
                {
                    // The scalar must be an int for the cast; any other outcome throws and is
                    // turned into -1.
                    int Res = (int)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo", CommandType.Text, sql);

                    return Res;
                }
                catch (Exception Ex)
                {
                    this.Error = Ex;
                    return -1;
                }
            }

            /// <summary>
            /// Counts distinct positive minimum amounts across all prices of non-deleted products,
            /// or -1 with Error set on failure.
            /// </summary>
            public int getAmountPrices()
            {
                string sql = "Select count(DISTINCT Price.numMinAmount) from Price WITH (NOLOCK)  INNER JOIN Product WITH (NOLOCK) ON Product.intIDProduct = Price.intIDProduct INNER JOIN ISObject WITH (NOLOCK)  ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0 WHERE Price.numMinAmount > 0";
                try
                {
                    int Res = (int)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo.getAmountPrices", CommandType.Text, sql);

                    return Res;
                }
                catch (Exception Ex)
                {
                    this.Error = Ex;
                    return -1;
                }
            }

            /// <summary>
            /// Counts products whose slot count, computed as in getUsedPriceListsAndAmountPrices,
            /// is above the limit. This query reads Price without the ISObject join used by the
            /// other queries.
            /// </summary>
            private int getProductCountWithMorePriceLists(object objAllowedPriceListsCount)
            {
                // A limit that is not an int yields -1 without querying.
                if (objAllowedPriceListsCount != null && objAllowedPriceListsCount is int)
                {
                    int intAllowedPriceListsCount = (int)objAllowedPriceListsCount;
                    string sql = "select count(*) from ( \n" +
                        "   select Price.intIDProduct, count(Distinct case when numMinAmount=0 then Price.intIDPriceList else Price.numMinAmount end) as UsedPriceLists \n" +
                        "   from Price WITH (NOLOCK) \n" +
                        "   WHERE Price.numValue is not null or Price.numValueWithVat is not null \n" +
                        "   Group by Price.intIDProduct \n" +
                        "    HAVING Count(Distinct case when numMinAmount=0 then Price.intIDPriceList else Price.numMinAmount end) > @intAllowedPriceListCount \n" +
                        "      ) as T ";
                    
                    try
                    {
                        // The limit is passed as a parameter instead of being formatted into the
                        // SQL text.
                        var paramIPL = new SqlParameter("@intAllowedPriceListCount", intAllowedPriceListsCount);
                        int Res = (int)_dbEngine.ExecuteScalar("UsedPriceListCountValidityInfo.getProductCountWithMorePriceLists", CommandType.Text, sql, new SqlParameter[] { paramIPL });

                        return Res;
                    }
                    catch (Exception Ex)
                    {
                        this.Error = Ex;
                        return -1;
                    }
                }
                else
                    return -1;

            }

            /// <summary>
            /// Shows the number of violating products as text, for example "12"; "0" when nothing
            /// was counted and "-1" when counting failed.
            /// </summary>
            public override string GetViolationRemark()
            {
                return this.ViolatedProductCount.ToString();
            }
        }

        #endregion //Concrete restrictions
    }

    /// <summary>
    /// Carries a restriction as plain strings (key, value, type name and version) plus the
    /// BuyEnabled flag and optional Rank; no conversion to RestrictionValue happens in this file.
    /// </summary>
    public class RestrictionProxy
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string ValueType { get; set; }
        public string Version { get; set; }
        public bool BuyEnabled { get; set; }

        public int? Rank { get; set; }
    }

    /// <summary>
    /// The limit record the checker reads. The runtime type of Value (int, bool, string or
    /// string[]) decides how each info interprets it.
    /// </summary>
    public class RestrictionValue
    {
        public Object Value { get; set; }
        public string Version { get; set; }
        public bool BuyEnabled { get; set; }

        public int? Rank { get; set; }

        /// <summary>
        /// Pøidali sme predmennu pre typ overovanej restrictions.
        /// Slo by to vycitat aj z Value.GetType().
        /// Ale Objekt moze mat hodnotu NULL, preto treba mat specifikovany typ pomocou C# klucoveho slova typeof.
        /// </summary>
        public string ValueType { get; set; }
    }
}
