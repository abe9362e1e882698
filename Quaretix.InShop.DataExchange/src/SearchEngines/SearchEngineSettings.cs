/*
 * Decides whether the search-engine XML feed must be rebuilt, writes the SHOP and SETTINGS header
 * blocks of that feed, and records when generation ran. The change check reads a stored procedure
 * first. It then compares a running "last change" time against currencies, languages, discounts,
 * countries, the active profile and several settings objects, and stops at the first source that
 * is newer. Each check returns a flag, the winning time and a reason text. The sync and async
 * versions mirror each other, except that the async check also forces a rebuild when the last full
 * export, recorded by WriteFullXmlExportToSVR under "FULLSEARCHENGINES", is more than two days
 * old.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Web.Configuration;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
  public partial class SearchEngineSettings {
    /// <summary>
    /// Root directory of the per-domain output: the output directory itself when it ends in
    /// "robots", otherwise the part of it up to and including "\robots", or null when that segment
    /// is not found past the start.
    /// </summary>
    private string _domainsDir = null;

    /// <summary>
    /// sub directory robots used for search enigne script spliter
    /// </summary>
    private bool _isSubdirUsed = false;
    /// <summary>
    /// Null until XmlCachingEnabled first reads the app setting; after that it holds the cached
    /// answer for the life of this instance.
    /// </summary>
    private bool? _xmlCachingEnabled = null;

    private string _outputdir, _ConfigDir, _userConfigDir, _BuiltConfigFile, _UserConfigFile;
    /// <summary>
    /// Both start at DateTime.MinValue, which getConfigLastModification returns unchanged if
    /// nothing sets them.
    /// </summary>
    private DateTime _configTime = DateTime.MinValue, _mainConfigTime = DateTime.MinValue;

    /// <summary>
    /// Text explaining which config part produced _configTime; getConfigLastModification hands it
    /// out as its reason.
    /// </summary>
    private string _configPartLastChanged = string.Empty;

    private Exception _LastException = null;

    /// <summary>
    /// Exposed as-is through Items, so callers and ItemExists work on this same list instance.
    /// </summary>
    private List<SettingItem> _Items = new List<SettingItem>();
    private bool _isTest = false, _configLoaded = false;
    private bool _Inherit = true;

    private Dictionary<string, int> _itemsCountsInFiles = new Dictionary<string, int>();

    private Dictionary<string, List<FileListForDomain>> _splittedFilesForOutput = new Dictionary<string, List<FileListForDomain>>();
    private List<ExportedFile> _exportedFiles = new List<ExportedFile>();
    private List<Currency> _changedCurrencies = null;
    
    /// <summary>
    /// Derives the directory layout from the two paths. Only the sub-directory case creates the
    /// output directory. Example: "C:\web\robots\shop1" does not end in "robots", so the
    /// sub-directory is used; "\robots" is found at index 6, and taking 6 + 7 characters gives
    /// "C:\web\robots" as the domains directory. The config file is always "ses.xml" in the config
    /// directory, with a user copy at "user\ses.xml".
    /// </summary>
    public SearchEngineSettings(string ConfigDir, string OutputDir)
    {
      _ConfigDir = ConfigDir;
      _outputdir = OutputDir;
      // The test is case-insensitive and accepts a trailing backslash, so "...\Robots\" also
      // counts as the robots root itself.
      if (!(_outputdir.ToLower().EndsWith("robots") || _outputdir.ToLower().EndsWith(@"robots\")))
      {
        _isSubdirUsed = true;
        if(!Directory.Exists(_outputdir)) Directory.CreateDirectory(_outputdir);
        // The 7 added below is the length of "\robots", so the substring keeps that segment. A
        // match at index 0 is ignored and leaves _domainsDir null.
        int indexOf = _outputdir.ToLower().IndexOf(@"\robots");
        if (indexOf > 0) _domainsDir = _outputdir.Substring(0, indexOf + 7);
      } else {
        _domainsDir = _outputdir;
      }
      _BuiltConfigFile = Path.Combine(ConfigDir, "ses.xml");
      _userConfigDir = Path.Combine(ConfigDir, "user");
      _UserConfigFile = Path.Combine(_userConfigDir, "ses.xml");
    }

    /// <summary>
    /// The first read takes the "XmlExport.Caching.Enabled" app setting and treats a missing or
    /// unconvertible value as false. Later reads reuse the cached value, so a change to the setting
    /// is not seen by an existing instance.
    /// </summary>
    public bool XmlCachingEnabled {
      get
      {
        if (!_xmlCachingEnabled.HasValue) _xmlCachingEnabled = readXmlCachingEnabled();
        return _xmlCachingEnabled.Value;
      }
    }

  public bool UserConfigExists()
    {
      return File.Exists(_UserConfigFile);
    }

    public string OutputDir { get { return _outputdir; } }
    public string ConfigDir { get { return _ConfigDir; } }

    public string UserConfigDir { get { return _userConfigDir; } }
    public string BuiltConfigFile { get { return _BuiltConfigFile; } }
    public string UserConfigFile { get { return _UserConfigFile; } }

    /// <summary>
    /// Calls EnsureReadConfig first and then returns _configTime, giving _configPartLastChanged
    /// through reason.
    /// </summary>
    public DateTime getConfigLastModification(BusinessCore core, ILogger logger, out string reason)
    {
      EnsureReadConfig(core, logger);      
      reason = _configPartLastChanged;
      return _configTime;
    }

    public List<SettingItem> Items { get { return _Items; } }
    
    /// <summary>
    /// Convenience wrapper that drops the reason text from IsChangeXmlDataEx.
    /// </summary>
    private bool IsChangeXmlData(BusinessCore core, out DateTime lastChange)
    {
      string reason;
      return IsChangeXmlDataEx(core, out lastChange, out reason);
    }

    /// <summary>
    /// Walks the change sources in a fixed order and keeps the first newer one. Example: the
    /// procedure returns false with 08:00, no currency is newer, and a language changed at 11:00;
    /// the result is then true, lastChange is 11:00 and the reason names the language, while
    /// discounts and the later sources are never queried. When nothing is newer, false comes back
    /// with the procedure's time, or with DateTime.Now if no time was found at all.
    /// </summary>
    public bool IsChangeXmlDataEx(BusinessCore core, out DateTime lastChange, out string reason)
    {      
      reason = string.Empty;
      bool result = false;      
      lastChange = DateTime.MinValue;

      // Column 0 is the changed flag and column 1 the time of that change. Either may be NULL, and
      // each then keeps its default of false or DateTime.MinValue.
      using (var reader = core.DBEngineMod.ExecuteReader(System.Data.CommandType.StoredProcedure, "sp_Robots_IsChangeXmlData"))
      {
        if (reader.Read())
        {
          if (!reader.IsDBNull(0))
          {
            result = reader.GetBoolean(0);
          }
          if (!reader.IsDBNull(1))
          {
            lastChange = reader.GetDateTime(1);
         }
        }
      }

      // The reason text is set only when the procedure flagged a change; the currency step below
      // can still move lastChange forward without replacing this text.
      if (result)  reason = "products or levels changed";

      // zmena cen (currency) - predpokladam, ze je VZDY rizena pres produkty
      DateTime lastCurrencyChange = getLastCurrencyChange(core);
      // The currency check runs even when a change is already found. It is the only step that can
      // push lastChange later after result is true.
      if (lastCurrencyChange > lastChange)
      {
        if (!result) reason = "some currency changed " + lastCurrencyChange.ToString();
        result = true;
        lastChange = lastCurrencyChange;
      }

      // zmena prekladu a jazyku
      if(!result)
      {
        // From here on, each source is consulted only while result is still false, and its time
        // must be newer than the running lastChange to win.
        DateTime lastLangChange = getLastLanguageChange(core);
        if (lastLangChange > lastChange)
        {
          reason = "some lang changed " + lastLangChange.ToString();
          lastChange  =lastLangChange;
          result = true;
        }
      }

      // zmena slev
      if (!result)
      {
        DateTime lastDiscountChange = getLastDiscountChange(core);
        if (lastDiscountChange > lastChange)
        {
          reason = "some discount changed " + lastDiscountChange.ToString();
          lastChange = lastDiscountChange;
          result = true;
        }
      }

      // zmena zeme
      if (!result)
      {
        DateTime lastCountryChange = getLastCountryChange(core);
        if (lastCountryChange > lastChange)
        {
          reason = "some country changed " + lastCountryChange.ToString();
          lastChange = lastCountryChange;
          result = true;
        }
      }

      // zmena profilu
      if (!result)
      {
        // A null active profile is skipped, so it can never trigger a rebuild.
        ISObjectBase profile = core.ActiveProfile;
        if (profile != null && profile.LastModification > lastChange)
        {
          reason = "profile changed " + profile.LastModification.ToString();
          lastChange = profile.LastModification;
          result = true;          
        }
      }

      // zmena nastaveni SEO!
      // zmena cen!
      if (!result)
      {        
        // These four settings sources form one else-if chain: only the first one newer than
        // lastChange is taken, even if a later one is newer still.
        DateTime seoSettingChange = getSeoLastModification(core);
        if (seoSettingChange > lastChange)
        {
          reason = "SEO setting changed " + seoSettingChange.ToString();
          lastChange = seoSettingChange;
          result = true;          
        }

        else if (core.PriceModule.PriceSettingLastModification > lastChange)
        {
            lastChange = core.PriceModule.PriceSettingLastModification;
            reason = "PriceModule setting changed " + lastChange.ToString();
            result = true;       
        }
        else if (core.XmlFeedSettings.LastModification > lastChange)
        {
            lastChange = core.XmlFeedSettings.LastModification;
            reason = "XmlFeed setting changed " + lastChange.ToString();
            result = true;         
        }
        else if (core.DeliveryTimeSettings.LastModification > lastChange)
        {
            lastChange = core.DeliveryTimeSettings.LastModification;
            reason = "delivery time settings changed " + lastChange.ToString();
            result = true;
                     
        }
      }

      // zmena akcnich slev 
      if (!result)
      {
        // Passes true, so discounts tied to products are included, and takes the returned time
        // unchanged as the new lastChange.
        var isDiscountValidityChange = getIsActionDiscountValidityChanged(core, lastChange, true);
        if (isDiscountValidityChange.Result)
        {
          result = true;
          lastChange = isDiscountValidityChange.Date;
          reason = "some action discount validity changed at " + lastChange.ToString();
        }
      }
      // A caller never receives DateTime.MinValue; "no known change time" becomes the current
      // local time.
      if (lastChange == DateTime.MinValue) lastChange = DateTime.Now;

      return result;
    }

    /// <summary>
    /// Same cascade as IsChangeXmlDataEx, returning flag, time and reason in one ResultWithDate.
    /// When onlySmallChange is false, it also triggers a rebuild when the last full export is older
    /// than two days. The currency, language, discount and country helpers it calls are
    /// synchronous.
    /// </summary>
    private async Task<ResultWithDate> IsChangeXmlDataAsync(BusinessCore core, bool onlySmallChange)
    {
      bool result = false;
      DateTime lastChange = DateTime.MinValue;

      string reason = string.Empty;

      using (var reader = await core.DBEngineMod.ExecuteReaderAsync(System.Data.CommandType.StoredProcedure, "sp_Robots_IsChangeXmlData"))
      {
        if (await reader.ReadAsync())
        {
          if (!(await reader.IsDBNullAsync(0)))
          {
            result = await reader.GetFieldValueAsync<bool>(0);
          }
          if (!(await reader.IsDBNullAsync(1)))
          {
            lastChange = await reader.GetFieldValueAsync<DateTime>(1);
          }
        }
      }
      // Read before the cascade. When no full export has been stored, the default
      // DateTime.MinValue makes the two-day rule below depend only on lastChange.
      DateTime lastFullExportDate = await core.readSVRGarbageDateAsync("FULLSEARCHENGINES", DateTime.MinValue);

      if (result) reason = "products or levels changed";

      // zmena cen (currency) - predpokladam, ze je VZDY rizena pres produkty
      DateTime lastCurrencyChange = getLastCurrencyChange(core);
      if (lastCurrencyChange > lastChange)
      {
        if (!result) reason = "some currency changed " + lastCurrencyChange.ToString();
        result = true;
        lastChange = lastCurrencyChange;
      }

      // zmena prekladu a jazyku
      if (!result)
      {
        DateTime lastLangChange = getLastLanguageChange(core);
        if (lastLangChange > lastChange)
        {
          reason = "some lang changed " + lastLangChange.ToString();
          lastChange = lastLangChange;
          result = true;
        }
      }

      // zmena slev
      if (!result)
      {
        DateTime lastDiscountChange = getLastDiscountChange(core);
        if (lastDiscountChange > lastChange)
        {
          reason = "some discount changed " + lastDiscountChange.ToString();
          lastChange = lastDiscountChange;
          result = true;
        }
      }

      // zmena zeme
      if (!result)
      {
        DateTime lastCountryChange = getLastCountryChange(core);
        if (lastCountryChange > lastChange)
        {
          reason = "some country changed " + lastCountryChange.ToString();
          lastChange = lastCountryChange;
          result = true;
        }
      }

      // zmena profilu
      if (!result)
      {
        ISObjectBase profile = core.ActiveProfile;
        if (profile != null && profile.LastModification > lastChange)
        {
          reason = "profile changed " + profile.LastModification.ToString();
          lastChange = profile.LastModification;
          result = true;
        }
      }

      // zmena nastaveni SEO!
      // zmena cen!
      if (!result)
      {
        DateTime seoSettingChange = getSeoLastModification(core);
        if (seoSettingChange > lastChange)
        {
          reason = "SEO setting changed " + seoSettingChange.ToString();
          lastChange = seoSettingChange;
          result = true;
        }
        else if (core.PriceModule.PriceSettingLastModification > lastChange)
        {
          lastChange = core.PriceModule.PriceSettingLastModification;
          reason = "PriceModule setting changed " + lastChange.ToString();
          result = true;
        }
        else if (core.XmlFeedSettings.LastModification > lastChange)
        {
          lastChange = core.XmlFeedSettings.LastModification;
          reason = "XmlFeed setting changed " + lastChange.ToString();
          result = true;
        }
        else if (core.DeliveryTimeSettings.LastModification > lastChange)
        {
          lastChange = core.DeliveryTimeSettings.LastModification;
          reason = "delivery time settings changed " + lastChange.ToString();
          result = true;
        }
      }

      // zmena akcnich slev 
      if (!result)
      {
        var isDiscountValidityChange = await getIsActionDiscountValidityChangedAsync(core, lastChange, true);
        if (isDiscountValidityChange.Result)
        {
          result = true;
          lastChange = isDiscountValidityChange.Date;
          reason = "some action discount validity changed at " + lastChange.ToString();
        }
      }

      // Applies only when no other source fired. Example: last full export 5 days ago and
      // lastChange 3 days ago; lastChange is later than the export and the export is older than
      // now minus 2 days, so the result becomes true. When lastChange is DateTime.MinValue, this
      // rule never fires.
      if(!result && !onlySmallChange && lastChange > lastFullExportDate && lastFullExportDate < DateTime.Now.AddDays(-2))
      {
        result = true;
        reason = "full xml feed exported more than 2 days ago";
      }

      // Same substitution as in the sync version, done after the two-day rule so that rule
      // compares against the real, possibly minimal, lastChange.
      if (lastChange == DateTime.MinValue) lastChange = DateTime.Now;
      return new ResultWithDate(result, lastChange, reason);
    }

    /// <summary>
    /// Async twin of getIsActionDiscountValidityChanged: same query and same result mapping.
    /// </summary>
    private async Task<ResultWithDate> getIsActionDiscountValidityChangedAsync(BusinessCore core, DateTime lastChange, bool withProductActionDiscount)
    {
      // Returns the latest time at which a non-deleted discount's validity ended or began since
      // lastChange. Example: lastChange 08:00 and now 12:00; a discount that ran from before 08:00
      // to 09:00 contributes 09:00, and one starting at 10:00 with no end contributes 10:00. The
      // maximum, 10:00, is returned.
      string cmd = "Select max(case when IsNull(datValidSince, '2000-01-01') < @datLastChange and datValidThru > @datLastChange and datValidThru < GetDate() then datValidThru else datValidSince end) as datLastChange \n from Discount INNER JOIN ISObject ON Discount.intIDISobject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  \n";
      if (!withProductActionDiscount) cmd += "  LEFT JOIN ProductInDiscount ON Discount.intIDDiscount = ProductInDiscount.intIDDiscount \n";
      // The first branch covers a validity that ended between lastChange and now; a null start is
      // replaced by the fixed date in the query. The second covers a validity that began in that
      // window and is still running, where a null end is treated as tomorrow and so still valid.
      cmd += " WHERE  \n  ( \n     ( IsNull(datValidSince, '2000-01-01') < @datLastChange and datValidThru > @datLastChange and datValidThru < GetDate()) --platnost slevy skoncila \n    OR (datValidSince > @datLastChange and datValidSince< GetDate() and IsNull(datValidThru, DateAdd(day, 1, GetDate())) > GetDate()) --platnost slevy zacala \n   ) \n";
      if (!withProductActionDiscount) cmd += " AND ProductInDiscount.intIDDiscount is null ";
      object o = await core.DBEngineMod.ExecuteScalarAsync(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@datLastChange", lastChange));
      ResultWithDate result;

      // MAX over no rows yields NULL, which maps to false with DateTime.MinValue. Any row means a
      // change, with its time converted and DateTime.MinValue used if the conversion fails.
      if (o != null && o != System.DBNull.Value)
      {
        result = new ResultWithDate(true, StaticFunctions.ConvertToDateTime(o, DateTime.MinValue), null);
      }
      else result = new ResultWithDate(false, DateTime.MinValue, null);
      return result;
    }

    /// <summary>
    /// Builds a query over discounts whose validity crossed lastChange or now. With
    /// withProductActionDiscount false, a left join keeps only discounts that have no
    /// ProductInDiscount rows.
    /// </summary>
    private ResultWithDate getIsActionDiscountValidityChanged(BusinessCore core, DateTime lastChange, bool withProductActionDiscount)
    {
      string cmd = "Select max(case when IsNull(datValidSince, '2000-01-01') < @datLastChange and datValidThru > @datLastChange and datValidThru < GetDate() then datValidThru else datValidSince end) as datLastChange \n from Discount INNER JOIN ISObject ON Discount.intIDISobject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  \n";
      if (!withProductActionDiscount) cmd += "  LEFT JOIN ProductInDiscount ON Discount.intIDDiscount = ProductInDiscount.intIDDiscount \n";
      cmd += " WHERE  \n  ( \n     ( IsNull(datValidSince, '2000-01-01') < @datLastChange and datValidThru > @datLastChange and datValidThru < GetDate()) --platnost slevy skoncila \n    OR (datValidSince > @datLastChange and datValidSince< GetDate() and IsNull(datValidThru, DateAdd(day, 1, GetDate())) > GetDate()) --platnost slevy zacala \n   ) \n";
      if (!withProductActionDiscount) cmd += " AND ProductInDiscount.intIDDiscount is null ";
      object o = core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@datLastChange", lastChange));
      ResultWithDate result;

      if (o != null && o != System.DBNull.Value)
      {
        result = new ResultWithDate(true, StaticFunctions.ConvertToDateTime(o, DateTime.MinValue), null);
      }
      else result = new ResultWithDate(false, DateTime.MinValue, null);
      return result;
    }

    /// <summary>
    /// Takes the newest change time, or the creation time when no change time is stored, across all
    /// non-deleted discounts. It reports a change only when that time is strictly later than
    /// lastChange. With withProductActionDiscount false, discounts linked to products are left out.
    /// </summary>
    private async Task<ResultWithDate> getIsAnyDiscountChangedAsync(BusinessCore core, System.DateTime lastChange, bool withProductActionDiscount)
    {
      string cmd = "Select max(IsNull(ISObject.datChangedOn, ISObject.datCreatedOn)) as datLastChange \n from Discount INNER JOIN ISObject ON Discount.intIDISobject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  \n";
      if (!withProductActionDiscount) cmd += "  LEFT JOIN ProductInDiscount ON Discount.intIDDiscount = ProductInDiscount.intIDDiscount \n";
      if (!withProductActionDiscount) cmd += " WHERE ProductInDiscount.intIDDiscount is null ";
      object o = await core.DBEngineMod.ExecuteScalarAsync(System.Data.CommandType.Text, cmd, new System.Data.SqlClient.SqlParameter("@datLastChange", lastChange));
      ResultWithDate result;

      if (o != null && o != System.DBNull.Value)
      {
        DateTime dValue = StaticFunctions.ConvertToDateTime(o, DateTime.MinValue);
        // The found time is returned even when it is not newer, so callers get the actual latest
        // discount time either way.
        result = new ResultWithDate(dValue > lastChange, dValue, null);
      }
      else result = new ResultWithDate(false, DateTime.MinValue, null);
      return result;
    }

    /// <summary>
    /// Linear scan for the latest LastModification; an empty collection yields DateTime.MinValue,
    /// which never beats lastChange in the cascade.
    /// </summary>
    private DateTime getLastCurrencyChange(BusinessCore core)
    {
      DateTime result = DateTime.MinValue;
      CurrencyCollection curs = core.GetCurrencies();
      for (int i = 0; i < curs.Count; i++)
      {
        Currency curr = curs[i];
        if (curr.LastModification > result) result = curr.LastModification;
      }
      return result;
    }

    private DateTime getLastLanguageChange(BusinessCore core)
    {
      DateTime result = DateTime.MinValue;

      LanguageCollection langs = core.GetLanguages();
      for (int i = 0; i < langs.Count; i++)
      {
        Language lng = langs[i];
        if (lng.LastModification > result) result = lng.LastModification;
      }
      return result;
    }

    /// <summary>
    /// Asks the "AllDiscounts" collection for one item ordered by "LastChanged" and reads that
    /// item's time; with no discounts the result is DateTime.MinValue.
    /// </summary>
    private DateTime getLastDiscountChange(BusinessCore core)
    {
      DateTime result = DateTime.MinValue;

      DiscountCollection discounts = new DiscountCollection(core, "AllDiscounts");
      discounts.MaxCount = 1;
      discounts.setOrdering("LastChanged", true);
      if (discounts.Count > 0)
      {
        result = discounts[0].ISObject.ChangedOn;
        // A discount that was never changed carries DateTime.MinValue as ChangedOn, so its
        // creation time is used instead.
        if (result == DateTime.MinValue) result = discounts[0].ISObject.CreatedOn;
      }

      return result;
    }

    /// <summary>
    /// Same max-of-LastModification scan as the currency and language helpers, applied to
    /// countries.
    /// </summary>
    private DateTime getLastCountryChange(BusinessCore core)
    {
      DateTime result = DateTime.MinValue;

      CountryCollection countries = core.GetCountries();
      for (int i = 0; i < countries.Count; i++)
      {
        Country ctry = countries[i];
        if (ctry.LastModification > result) result = ctry.LastModification;
      }

      return result;
    }

    /// <summary>
    /// Max of LastModification over the delivery methods returned by GetDeliveryMethods(false), or
    /// DateTime.MinValue when there are none.
    /// </summary>
    private DateTime getLastDeliveryChange(BusinessCore core)
    {
      DateTime result = DateTime.MinValue;
      DeliveryMethodCollection delivMethods = core.GetDeliveryMethods(false);
      for (int i = 0; i < delivMethods.Count; i++)
      {
        DeliveryMethod dm = delivMethods[i];
        if (dm.LastModification > result) result = dm.LastModification;
      }

      return result;
    }

    /// <summary>
    /// Missing or non-boolean values fall back to false.
    /// </summary>
    private bool readXmlCachingEnabled()
    {
      object cachVal = WebConfigurationManager.AppSettings["XmlExport.Caching.Enabled"];
      return StaticFunctions.ConvertToBool(cachVal, false);
    }
    /// <summary>
    /// Appends a SHOP element with ID, GENERATED, LANGUAGE, CURRENCY and CURRENCY_MARK to the
    /// document element, which must already exist in data. The ID is taken as given, with no
    /// protocol added.
    /// </summary>
    private void GenerateShopData(XmlDocument data, BusinessCore core, DateTime Created, string Domain)
    {
      XmlNode nd, root = data.CreateElement("SHOP");

      nd = data.CreateElement("ID");
      // An empty or null domain falls back to the core's TargetWebAppDomain; GenerateShopDataEx
      // falls back to WebAppDomain instead.
      if (string.IsNullOrEmpty(Domain))
        nd.InnerText = core.TargetWebAppDomain;
      else
        nd.InnerText = Domain;

      root.AppendChild(nd);

      nd = data.CreateElement("GENERATED");
      // The "u" format writes a sortable date without converting to UTC, for example "2000-01-31
      // 14:05:00Z", so the local time is converted first.
      nd.InnerText = Created.ToUniversalTime().ToString("u");
      root.AppendChild(nd);

      nd = data.CreateElement("LANGUAGE");
      nd.InnerText = core.ActiveLanguage.UniqueID;
      root.AppendChild(nd);

      nd = data.CreateElement("CURRENCY");
      nd.InnerText = core.PriceModule.ActiveCurrency.UniqueID;
      root.AppendChild(nd);

      nd = data.CreateElement("CURRENCY_MARK");
      nd.InnerText = core.PriceModule.ActiveCurrency.Symbol;
      root.AppendChild(nd);

      // Nothing is added to the document until every child is built, so a failure part way leaves
      // the document unchanged.
      data.DocumentElement.AppendChild(root);
    }

    /// <summary>
    /// Writes the SETTINGS block: the item's null-price flag plus the pay-click values and the
    /// parameter and delivery switches for the two feed targets from core.XmlFeedSettings. Booleans
    /// are written through ToString, so they appear as "True" or "False".
    /// </summary>
    private void GenerateSettingsTag(XmlTextWriter writer, SettingItem item, BusinessCore core)
    {
      writer.WriteStartElement("SETTINGS");

      writer.WriteElementString("SHOWWITHNULLPRICE", item.ShowWithNullPrice.ToString());
      writer.WriteElementString("ZBOZICZPAYCLICKVALUE", core.XmlFeedSettings.ZboziczPayClickValue);
      writer.WriteElementString("HEUREKACZPAYCLICKVALUE", core.XmlFeedSettings.HeurekaczPayClickValue);

      writer.WriteElementString("HEUREKACZPARAMETERSENABLED", core.XmlFeedSettings.HeurekaczParametersEnabled.ToString());
      writer.WriteElementString("ZBOZICZPARAMETERSENABLED", core.XmlFeedSettings.ZboziczParametersEnabled.ToString());
      writer.WriteElementString("ZBOZICZDELIVERIESENABLED", core.XmlFeedSettings.ZboziczDeliveriesEnabled.ToString());
      // The enabled flag is always written, but the mapping block follows only when deliveries are
      // on, so a reader must check the flag before expecting the mappings.
      if (core.XmlFeedSettings.ZboziczDeliveriesEnabled)
      {
        WriteDeliveryMappings(writer, "ZBOZICZDELIVERIESMAPPING", core.XmlFeedSettings.ZboziczDeliveryMapping);
      }
      writer.WriteElementString("HEUREKACZDELIVERIESENABLED", core.XmlFeedSettings.HeurekaczDeliveriesEnabled.ToString());
      if (core.XmlFeedSettings.HeurekaczDeliveriesEnabled)
      {
        WriteDeliveryMappings(writer, "HEUREKACZDELIVERIESMAPPING", core.XmlFeedSettings.HeurekaczDeliveryMapping);
      }

      writer.WriteEndElement();
      // Raw line breaks are written between elements to keep the output one element per line; they
      // do not change the XML content model.
      writer.WriteRaw("\r\n");
    }

    /// <summary>
    /// Async twin of GenerateSettingsTag, producing the same elements in the same order. Like every
    /// async XmlWriter call, it needs a writer created with XmlWriterSettings.Async set to true, or
    /// the writes throw InvalidOperationException.
    /// </summary>
    private async Task GenerateSettingsTagAsync(XmlWriter writer, SettingItem item, BusinessCore core)
    {
      await writer.WriteStartElementAsync(null, "SETTINGS", null);

      await writer.WriteElementStringAsync(null, "SHOWWITHNULLPRICE", null, item.ShowWithNullPrice.ToString());
      await writer.WriteElementStringAsync(null, "ZBOZICZPAYCLICKVALUE", null, core.XmlFeedSettings.ZboziczPayClickValue);
      await writer.WriteElementStringAsync(null, "HEUREKACZPAYCLICKVALUE", null, core.XmlFeedSettings.HeurekaczPayClickValue);

      await writer.WriteElementStringAsync(null, "HEUREKACZPARAMETERSENABLED", null, core.XmlFeedSettings.HeurekaczParametersEnabled.ToString());
      await writer.WriteElementStringAsync(null, "ZBOZICZPARAMETERSENABLED", null, core.XmlFeedSettings.ZboziczParametersEnabled.ToString());
      await writer.WriteElementStringAsync(null, "ZBOZICZDELIVERIESENABLED", null, core.XmlFeedSettings.ZboziczDeliveriesEnabled.ToString());
      if (core.XmlFeedSettings.ZboziczDeliveriesEnabled)
      {
        await WriteDeliveryMappingsAsync(writer, "ZBOZICZDELIVERIESMAPPING", core.XmlFeedSettings.ZboziczDeliveryMapping);
      }
      await writer.WriteElementStringAsync(null, "HEUREKACZDELIVERIESENABLED", null, core.XmlFeedSettings.HeurekaczDeliveriesEnabled.ToString());
      if (core.XmlFeedSettings.HeurekaczDeliveriesEnabled)
      {
        await WriteDeliveryMappingsAsync(writer, "HEUREKACZDELIVERIESMAPPING", core.XmlFeedSettings.HeurekaczDeliveryMapping);
      }

      await writer.WriteEndElementAsync();
      await writer.WriteRawAsync("\r\n");
    }

    /// <summary>
    /// Writes one MAPPING element, holding INSHOPID and EXTERNALID, per entry, in list order. An
    /// empty list still writes the wrapper element, and a null list throws when enumerated.
    /// </summary>
    private static void WriteDeliveryMappings(XmlTextWriter writer, string elementName, List<XmlFeedSettings.DeliveryMapping> mappings)
    {
      writer.WriteRaw("\r\n");
      writer.WriteStartElement(elementName);
      writer.WriteRaw("\r\n");
      foreach (XmlFeedSettings.DeliveryMapping map in mappings)
      {
        writer.WriteStartElement("MAPPING");
        writer.WriteElementString("INSHOPID", map.InshopID);
        writer.WriteElementString("EXTERNALID", map.ExternalID);
        writer.WriteEndElement();
        writer.WriteRaw("\r\n");
      }
      writer.WriteEndElement();
      writer.WriteRaw("\r\n");
    }

    /// <summary>
    /// Async twin of WriteDeliveryMappings with the same layout and line breaks; it has the same
    /// Async-writer precondition and the same null-list behaviour.
    /// </summary>
    private static async Task WriteDeliveryMappingsAsync(XmlWriter writer, string elementName, List<XmlFeedSettings.DeliveryMapping> mappings)
    {
      await writer.WriteRawAsync("\r\n");
      await writer.WriteStartElementAsync(null, elementName, null);
      await writer.WriteRawAsync("\r\n");
      foreach (XmlFeedSettings.DeliveryMapping mapping in mappings)
      {
        await writer.WriteStartElementAsync(null, "MAPPING", null);
        await writer.WriteElementStringAsync(null, "INSHOPID", null, mapping.InshopID);
        await writer.WriteElementStringAsync(null, "EXTERNALID", null, mapping.ExternalID);
        await writer.WriteEndElementAsync();
        await writer.WriteRawAsync("\r\n");
      }
      await writer.WriteEndElementAsync();
      await writer.WriteRawAsync("\r\n");
    }
    /// <summary>
    /// Streaming version of GenerateShopData that writes straight to the writer. Unlike that
    /// method, it falls back to WebAppDomain and makes sure a supplied domain carries a protocol.
    /// </summary>
    private void GenerateShopDataEx(XmlTextWriter writer, BusinessCore core, DateTime Created, string Domain)
    {
      writer.WriteRaw("\r\n");
      writer.WriteStartElement("SHOP");
      if (string.IsNullOrEmpty(Domain))
        writer.WriteElementString("ID", core.WebAppDomain);
      else
      {
        // Only the exact lower-case prefixes are recognised. Any other domain becomes
        // GetProtocol's value, then "//", then the domain.
        if (!Domain.StartsWith("http://") && !Domain.StartsWith("https://"))
        {
          string proto = GetProtocol(Domain, core);
          Domain = proto + "//" + Domain;
        }
        writer.WriteElementString("ID", Domain);
      }

      // GENERATED is written in the same universal "u" format as in GenerateShopData, so both
      // paths give comparable timestamps.
      writer.WriteElementString("GENERATED", Created.ToUniversalTime().ToString("u"));
      writer.WriteElementString("LANGUAGE", core.ActiveLanguage.UniqueID);
      writer.WriteElementString("CURRENCY", core.PriceModule.ActiveCurrency.UniqueID);
      writer.WriteElementString("CURRENCY_MARK", core.PriceModule.ActiveCurrency.Symbol);
      
      writer.WriteEndElement();
      writer.WriteRaw("\r\n");
    }

    private async Task GenerateShopDataExAsync(XmlWriter writer, BusinessCore core, DateTime Created, string Domain)
    {
      await writer.WriteRawAsync("\r\n");
      await writer.WriteStartElementAsync(null, "SHOP", null);
      if (string.IsNullOrEmpty(Domain))
        await writer.WriteElementStringAsync(null, "ID", null, core.WebAppDomain);
      else
      {
        if (!Domain.StartsWith("http://") && !Domain.StartsWith("https://"))
        {
          string proto = GetProtocol(Domain, core);
          Domain = proto + "//" + Domain;
        }
        await writer.WriteElementStringAsync(null, "ID", null, Domain);
      }

      await writer.WriteElementStringAsync(null, "GENERATED", null, Created.ToUniversalTime().ToString("u"));
      await writer.WriteElementStringAsync(null, "LANGUAGE", null, core.ActiveLanguage.UniqueID);
      await writer.WriteElementStringAsync(null, "CURRENCY", null, core.PriceModule.ActiveCurrency.UniqueID);
      await writer.WriteElementStringAsync(null, "CURRENCY_MARK", null, core.PriceModule.ActiveCurrency.Symbol);

      await writer.WriteEndElementAsync();
      await writer.WriteRawAsync("\r\n");
    }

  private void WriteChangeXmlData(BusinessCore core, DateTime dtm) {
    
      SqlParameter[] prm = new SqlParameter[1];

      prm[0] = new SqlParameter("@date", dtm);

      core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "sp_Robots_WriteLastGenerateXmlData", prm);

    }

    private async Task WriteChangeXmlDataAsync(BusinessCore core, DateTime dtm) {
    
      SqlParameter[] prm = new SqlParameter[1];

      prm[0] = new SqlParameter("@date", dtm);

     await  core.DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.StoredProcedure, "sp_Robots_WriteLastGenerateXmlData", prm);

    }

    /// <summary>
    /// Records dtm as the last full export under "FULLSEARCHENGINES", the key the async change
    /// check reads for its two-day rule, and stores how long the export took under a second key.
    /// </summary>
    private void WriteFullXmlExportToSVR(BusinessCore core, DateTime dtm)
    {
      core.writeSVRGarbage("FULLSEARCHENGINES", dtm);
      // The duration is measured from dtm to now, so dtm must be the export's start time. Example:
      // start at 10:00 and a call at 10:25 give 25 minutes.
      TimeSpan duration = DateTime.Now - dtm;
      core.writeSVRGarbage("FULLSEARCHENGINES.Duration", duration);
    }
    private async Task WriteFullXmlExportToSVRAsync(BusinessCore core, DateTime dtm)
    {
      await core.writeSVRGarbageAsync("FULLSEARCHENGINES", dtm);
      TimeSpan duration = DateTime.Now - dtm;
      await core.writeSVRGarbageAsync("FULLSEARCHENGINES.Duration", duration);      
    }
    /// <summary>
    /// Linear search of Items by name only; other fields of the item are not compared.
    /// </summary>
    private bool ItemExists(SettingItem item)
    {

      foreach (SettingItem itm in Items)
      {
        // The ignore-case overload of string.Compare uses the current culture, so names differing
        // only in letter case count as the same item.
        if (string.Compare(itm.Name, item.Name, true) == 0) return true;
      }
      return false;
    }

    /// <summary>
    /// Shortcut that calls the two-argument overload with false.
    /// </summary>
    public EnumFinishState ExportXml(BusinessCore core) { return ExportXml(core, false); }

  }
}
