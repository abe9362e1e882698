/*
 * Writes search-engine XML feed files for one settings item and domain, and resolves the language,
 * currency and category each domain should start with. ExportDataToXml and ExportDataToXmlAsync
 * pick a collection and export-template section from the item type. For product feeds they may
 * write only the records changed since the last recorded export into a ".dif" file, then merge it
 * into the existing full feed through XmlFileUpdater, removing products deleted or forbidden since
 * that date. During writing they replace core.Cache and record each written file's count in
 * _itemsCountsInFiles. Afterwards they restore the caller-supplied default and target countries on
 * core.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.Profiling;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
using DataExchangeConfig = Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using DynSql = Quaretix.InShop.BusinessLayer.DynSql;


namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// Settings for searchengines export web module
    /// </summary>
    public partial class SearchEngineSettings
    {
        /// <summary>
        /// Splits PreferredLanguages on ';' into name-value entries of a domain pattern and a
        /// language text id. It returns the UniqueID of the first entry whose domain matches and
        /// whose language exists and is enabled in the active profile. A matching entry with a
        /// missing or disabled language does not stop the loop. So if the first match is disabled
        /// and a later one is enabled, the later one wins. Returns an empty string when the setting
        /// is empty or nothing qualifies.
        /// </summary>
        private string getPreferredLangCodeByDomain(SettingItem settingItem, string domain, BusinessCore core)
        {
            if (!string.IsNullOrEmpty(settingItem.PreferredLanguages))
            {
                var preferredLanguagesItems = settingItem.PreferredLanguages.Split(';');
                foreach (var item in preferredLanguagesItems)
                {
                    var nameValue = StaticFunctions.SplitNameValue(item);
                    var domainName = nameValue[0];
                    var langtextid = nameValue[1];
                    if (StaticFunctions.MatchDomain(domain, domainName, true))
                    {
                        Language lang = core.GetLanguageByExtID(langtextid);
						if (lang != null && IsLanguageEnabled(core, lang.IDLanguage))
                            return lang.UniqueID;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Works like getPreferredLangCodeByDomain but reads PreferredCurrencies and resolves each
        /// entry with GetCurrency by text id. A currency qualifies only when IsCurrencyEnabled
        /// accepts it. Returns an empty string when nothing qualifies.
        /// </summary>
        private string getPreferredCurrencyCodeByDomain(SettingItem settingItem, string domain, BusinessCore core)
        {
            if (!string.IsNullOrEmpty(settingItem.PreferredCurrencies))
            {
                var preferredCurrenciesItems = settingItem.PreferredCurrencies.Split(';');
                foreach (var item in preferredCurrenciesItems)
                {
                    var nameValue = StaticFunctions.SplitNameValue(item);
                    var domainName = nameValue[0];
                    var currencytextid = nameValue[1];
                    if (StaticFunctions.MatchDomain(domain, domainName))
                    {
                        Currency curr = core.GetCurrency(currencytextid);
                        if (curr != null && IsCurrencyEnabled(core, curr.IDCurrency))
                            return curr.UniqueID;
                    }
                }
            }
            return string.Empty;
        }

        private static bool IsLanguageEnabled(BusinessCore core, int IDLanguage)
        {
            // When the active profile is not an IProfile, every language counts as disabled, so no
            // preferred language can be returned.
            IProfile prof = core.ActiveProfile as IProfile;
            if (prof == null) return false;
            return prof.IsLanguageEnabled(IDLanguage);
        }

        /// <summary>
        /// A currency counts as enabled only if the currently active language lists it among its
        /// enabled currencies. The answer therefore depends on which language is active on core at
        /// the time of the call.
        /// </summary>
        private static bool IsCurrencyEnabled(BusinessCore core, int IDCurrency)
        {
            return core.ActiveLanguage.EnabledCurrencies.FindByCurrency(IDCurrency) != null;
        }

        /// <summary>
        /// Startup conditions are looked up by the lower-cased domain, so their keys must be stored
        /// in lower case to be found. A positive "langid" takes precedence, and "langtextid" is
        /// consulted only when langid is missing or not positive. Unlike the preferred-language
        /// lookup, this returns null rather than an empty string when no language is resolved.
        /// </summary>
        private string getEntryLangCodeByDomain(string domain, BusinessCore core)
        {
            if (StartupConditionsForDomains != null && StartupConditionsForDomains.ContainsKey(domain.ToLower()))
            {
                Language lang = null;
                InShopModuleParametersTable dt = StartupConditionsForDomains[domain.ToLower()];

                int langId = (int)dt.GetValue("langid", typeof(int), 0);
                if (langId > 0)
                    lang = core.GetLanguage(langId);
                else
                {
                    string langTextId = (string)dt.GetValue("langtextid", typeof(string), string.Empty);
                    if (!string.IsNullOrEmpty(langTextId))
                        lang = core.GetLanguageByExtID(langTextId);
                }

                if (lang != null) return lang.UniqueID;
            }

            return null;
        }

        private string getFilterByCategoryUIDByDomain(string domain, BusinessCore core)
        {
            if (StartupConditionsForDomains != null && StartupConditionsForDomains.ContainsKey(domain.ToLower()))
            {
                Level lvl = null;
                InShopModuleParametersTable dt = StartupConditionsForDomains[domain.ToLower()];

                string entryCategoryTextId = (string)dt.GetValue("LevelTextID", typeof(string), string.Empty);
                if (!string.IsNullOrEmpty(entryCategoryTextId))
                {
                    // The web.config value (false if absent) is only the fallback. A
                    // "FilterByCategory" value in the domain's startup conditions overrides it.
                    // Example: config true and no FilterByCategory entry returns LevelTextID,
                    // while FilterByCategory false returns an empty string.
                    bool useDefaultLevel = core.getWebConfigValue("Catalogue.UseDefaultLevelForDomainAsFilter", false);

                    useDefaultLevel = (bool)dt.GetValue("FilterByCategory", typeof(bool), useDefaultLevel);
                    if (useDefaultLevel)
                        return entryCategoryTextId;
                }                
            }

            return string.Empty;
        }

        /// <summary>
        /// Mirrors getEntryLangCodeByDomain. A positive "currid" wins, otherwise the "currency"
        /// code is used. Returns null when neither resolves to a currency.
        /// </summary>
        private string getEntryCurrencyCodeByDomain(string domain, BusinessCore core)
        {
            if (StartupConditionsForDomains != null && StartupConditionsForDomains.ContainsKey(domain.ToLower()))
            {
                Currency curr = null;
                InShopModuleParametersTable dt = StartupConditionsForDomains[domain.ToLower()];

                int currId = (int)dt.GetValue("currid", typeof(int), 0);
                if (currId > 0)
                    curr = core.GetCurrency(currId);
                else
                {
                    string currency = (string)dt.GetValue("currency", typeof(string), string.Empty);
                    if (!string.IsNullOrEmpty(currency))
                        curr = core.GetCurrency(currency);
                }

                if (curr != null) return curr.UniqueID;
            }

            return null;
        }
        private string GetProtocol(string domain, BusinessCore core)
        {
            // Falls back to plain "http:" when there is no friendly URL manager or it does not
            // require HTTPS for this domain.
            string retVal = "http:";

            if (core.FriendlyUrlManager != null)
            {
                if (core.FriendlyUrlManager.IsRequiredHTTPS(domain))
                retVal = "https:";
            }

            return retVal;
        }
        
        private ExportedFile ExportDataToXml(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, string domainName,
            DateTime Created, ILogger fileLog, SettingItem item, Country oldDefCountry, Country oldTargetCountry, Level root,
            BaseExportContext currentContext, bool skip, bool fullExport, bool onlySmallChange, 
            IAbortableAction actionRegistration)
        {
            // XmlFileName keeps the path of the full feed. itemTempFile may later gain a ".dif"
            // suffix, so the two paths differ for a diff export and the full file stays untouched
            // until the merge.
            ExportedFile currentlyExportedFile = new ExportedFile(item, currentContext);

            string tempFileName = currentlyExportedFile.GetFileNameWithContext(core);
            string itemTempFile = item.GetTempFile(tempFileName);
            currentlyExportedFile.XmlFileName = itemTempFile;
            
            bool isDiffExport = false;
            // When skip is set, only a log line is written and the ExportedFile is returned with
            // its file name but no counts.
            if (!skip)
            {
                // The stored "SEARCHENGINES" date, or DateTime.MinValue if none, is both the
                // cutoff for changed products and the cutoff for deleted products in the later
                // merge.
                DateTime lastExportDate = core.readSVRGarbageDate("SEARCHENGINES", DateTime.MinValue);
                if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" EXPORTING data with domain: {1}, lang: {2}, currency: {3}, to file: {4}",
                    item.Name, domainName, item.LangCode, item.CurrencyCode, itemTempFile));

                IInShopCollection pc = null;
                DataExchangeConfig.ExchConfig cfg = null;

                bool canUseDiff = false;
                bool isProductExport = false;
                // Type matching ignores case, and every unrecognised type falls into the default
                // branch and is exported as a product feed.
                switch (item.Type.ToLower())
                {
                    case "level":
                        pc = GetLevelCollection(core, root, item.SkipRoot, item.SkipDepartment, item.SkipCategorization);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "LEVEL");
                        break;
                    case "levelwithfilters":
                        pc = GetLevelWithFiltersCollection(core, friendlyFilterTranslator, root, item.SkipRoot, item.SkipDepartment, item.SkipCategorization);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "LEVEL");
                        break;
                    case "feedproduct":
                        pc = GetFeedProductCollection(core, root, item);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "FEEDPRODUCT");
                        break;
                    case "sqlviewdata":
                        pc = GetSqlViewData(core, item);
                        // For SQL view data the template section is the upper-cased view name, so
                        // the template must contain a section under that name.
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, item.SqlViewName.ToUpper());
                        break;
                    default:
                        isProductExport = true;
                        // A diff is considered only for non-full exports that already have a
                        // previous full feed file to merge into.
                        if (!fullExport)
                            canUseDiff = File.Exists(currentlyExportedFile.XmlFileName);
                        break;
                }
                if (isProductExport)
                {
                    if (canUseDiff)
                    {
                        BasicCollection fullpc = GetProductCollection(core, root, item);
                        pc = GetProductCollection(core, root, item, lastExportDate);
                        int maxChangedCountAllowed = core.getWebConfigValue("XmlFeeds.DiffExport.MaxChangedCountAllowed", 5000);

                        // Integer halving applies here. With 9000 products and 4600 changed, 4600
                        // < 4500 fails and everything is exported. With 300 changed (and a limit
                        // of 5000) only the changes are written.
                        canUseDiff = pc.Count < fullpc.Count / 2 && pc.Count < maxChangedCountAllowed;
                        if (!canUseDiff)
                        {
                            // With onlySmallChange set, a large catalogue (above the configured
                            // limit) is skipped entirely and no file is written. A small catalogue
                            // still falls through to a full export.
                            if (onlySmallChange && fullpc.Count > maxChangedCountAllowed)
                            {
                                if (fileLog != null) fileLog.Write(String.Format("..only small changes enabled, skipping, changedCount: {0}, fullCount: {1} ",
                                    pc.Count, fullpc.Count));
                                return currentlyExportedFile;
                            }
                            pc = fullpc;
                            if (fileLog != null) fileLog.Write(String.Format("..exporting all records, changedCount: {0}, fullCount: {1} ",
                                pc.Count, fullpc.Count));
                        }
                        else
                        {
                            if (fileLog != null) fileLog.Write(String.Format("..exporting only changed records, changedCount: {0}, fullCount: {1} ",
                                pc.Count, fullpc.Count));
                            itemTempFile += ".dif";
                            isDiffExport = true;
                        }
                    }
                    else if (onlySmallChange)
                    {
                        pc = GetProductCollection(core, root, item);

                        // This branch compares the full catalogue with a fixed 5000, not with the
                        // configured limit used above.
                        if (pc.Count > 5000)
                        {
                            if (fileLog != null) fileLog.Write(String.Format("..only small changes enabled, skipping, fullCount: {0} ",
                                pc.Count));
                            return currentlyExportedFile;
                        }
                    }
                    // pc is still null here only when neither the diff branch nor the
                    // onlySmallChange branch ran.
                    if (pc == null) pc = GetProductCollection(core, root, item);
                    cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "PRODUCTFORSEARCH");
                }

                // In test mode, or while the profiler is active, a BasicCollection is capped at
                // 100 records. Other collection types are not capped.
                bool isTest = _isTest;
                if (Profiler.IsActive) isTest = true;
                if (isTest)
                    if (pc is BasicCollection)
                        ((BasicCollection)pc).MaxCount = 100;

                int exportedCount = 0;
                // The writer is created outside the try block, so a failure while opening the file
                // skips the finally cleanup, including the country restore.
                XmlTextWriter writer = new XmlTextWriter(itemTempFile, System.Text.Encoding.UTF8);

                try
                {
                    writer.WriteStartDocument();
                    writer.WriteRaw("\r\n");
                    writer.WriteStartElement("DATA");

                    GenerateShopDataEx(writer, core, Created, domainName);
                    if (item.WriteSettings)
                        GenerateSettingsTag(writer, item, core);

                    // An enabled cache is swapped for export, either for a fresh manager or for a
                    // disabled empty one. The finally block re-enables whichever instance is on
                    // core at that point.
                    if (core.Cache.Enabled)
                    {
                        if (XmlCachingEnabled)
                        {
                            core.Cache = createCacheManager();
                        }
                        else
                        {
                            core.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
                            core.Cache.Enabled = false;
                        }
                    }

                    if (fileLog != null)
                    {
                        fileLog.Write("..Starting XML export to " + itemTempFile + ", collection: " + pc.GetType().Name + ", count: " + pc.Count.ToString());
                    }

                    // Only these three collection types write records. Any other collection leaves
                    // DATA without records and exportedCount at 0.
                    if (pc is BasicCollection)
                    {
                        ((BasicCollection)pc).ToXmlEx(writer, cfg.RootItem, fileLog);
                        exportedCount = ((BasicCollection)pc).Count;
                    }
                    else if (pc is SqlViewCollection)
                    {
                        ((SqlViewCollection)pc).ToXmlEx(writer, cfg.RootItem);
                        exportedCount = ((SqlViewCollection)pc).Count;
                    }
                    else if (pc is LevelWithFiltersCollection)
                    {
                        ((LevelWithFiltersCollection)pc).ToXmlEx(writer, cfg.RootItem, fileLog);
                        exportedCount = ((LevelWithFiltersCollection)pc).Count;
                    }
                    // Counts are keyed by the path actually written, so a ".dif" file gets its own
                    // entry, and re-exporting the same path overwrites the earlier count.
                    if (_itemsCountsInFiles.ContainsKey(itemTempFile))
                        _itemsCountsInFiles[itemTempFile] = exportedCount;
                    else
                        _itemsCountsInFiles.Add(itemTempFile, exportedCount);

                    // WriteEndDocument also closes the still-open DATA element.
                    writer.WriteEndDocument();
                }
                finally
                {
                    // Runs even when writing throws. The container is cleared, the file closed,
                    // the cache re-enabled, and the countries passed in by the caller restored
                    // whether or not this method changed them.
                    core.ClearContainer();
                    writer.Close();

                    core.Cache.Enabled = true;

                    core.DefaultCountry = oldDefCountry;
                    core.PriceModule.TargetCountry = oldTargetCountry;
                }
                // DifItemsCount keeps the number of changed records. ItemsCount then takes the
                // merged full file's record count returned by UpdateXmlProductFile.
                if (isDiffExport)
                {
                    currentlyExportedFile.DifItemsCount = exportedCount;

                    if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" DIF EXPORT \"{1}\", exported \"{2}\" records", item.Name, itemTempFile, exportedCount));

                    exportedCount = UpdateXmlProductFile(core, item, currentlyExportedFile.XmlFileName, itemTempFile, lastExportDate, fileLog);
                    currentlyExportedFile.DifExport = true;
                }

                currentlyExportedFile.ItemsCount = exportedCount;
            }
            else
            {
                if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" SKIPPING EXPORT data with domain: {1}, lang: {2}, currency: {3}",
                    item.Name, domainName, item.LangCode, item.CurrencyCode));
            }
            return currentlyExportedFile;
        }

        /// <summary>
        /// Asynchronous counterpart of ExportDataToXml with the same flow. In addition it disables
        /// the diff when the export template changed after the last export, and records why no diff
        /// was made. It marks skipped big changes, uses the configured limit in both
        /// onlySmallChange checks, reports phases to abortableAction, and measures export and merge
        /// durations. abortableAction is dereferenced without a null check, so it must be non-null
        /// whenever the export is not skipped.
        /// </summary>
        private async Task<ExportedFile> ExportDataToXmlAsync(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, string domainName,
            DateTime Created, ILogger fileLog, SettingItem item, Country oldDefCountry, Country oldTargetCountry, Level root,
            BaseExportContext currentContext, bool skip, bool fullExport, bool onlySmallChange,
            IAbortableAction abortableAction)
        {
            ExportedFile currentlyExportedFile = new ExportedFile(item, currentContext);

            string tempFileName = currentlyExportedFile.GetFileNameWithContext(core);
            string itemTempFile = item.GetTempFile(tempFileName);
            currentlyExportedFile.XmlFileName = itemTempFile;

            bool isDiffExport = false;
            string noDiffReason = string.Empty;
            if (!skip)
            {
                DateTime lastExportDate = await core.readSVRGarbageDateAsync("SEARCHENGINES", DateTime.MinValue);
                if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" EXPORTING data with domain: {1}, lang: {2}, currency: {3}, to file: {4}",
                    item.Name, domainName, item.LangCode, item.CurrencyCode, itemTempFile));

                IInShopCollection pc = null;
                DataExchangeConfig.ExchConfig cfg = null;

                bool canUseDiff = false;
                bool isProductExport = false;
                switch (item.Type.ToLower())
                {
                    case "level":
                        pc = GetLevelCollection(core, root, item.SkipRoot, item.SkipDepartment, item.SkipCategorization);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "LEVEL");
                        break;
                    case "levelwithfilters":
                        pc = GetLevelWithFiltersCollection(core, friendlyFilterTranslator, root, item.SkipRoot, item.SkipDepartment, item.SkipCategorization);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "LEVEL");
                        break;
                    case "feedproduct":
                        pc = GetFeedProductCollection(core, root, item);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "FEEDPRODUCT");
                        break;
                    case "sqlviewdata":
                        pc = GetSqlViewData(core, item);
                        cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, item.SqlViewName.ToUpper());
                        break;
                    default:
                        isProductExport = true;
                        if (!fullExport)
                            canUseDiff = File.Exists(currentlyExportedFile.XmlFileName);
                        break;
                }
                if (isProductExport)
                {
                    if (canUseDiff)
                    {
                        // A template edited after the last export would leave the existing feed
                        // rendered with the old template, so the whole feed is rewritten instead
                        // of merged.
                        if (item.LastExportTemplateChange > lastExportDate)
                        {
                            canUseDiff = false;
                            noDiffReason = "export template changed";
                            if (fileLog != null) fileLog.Write(String.Format("..diff export disabled, export template '{0}' changed at {1} since last export: {2}",
                                Path.GetFileName(item.ExportTemplate), item.LastExportTemplateChange, lastExportDate));
                        }
                        else if (fileLog != null) fileLog.Write(String.Format("..diff export possible, export template '{0}' was not changed (last at {1}) since last export: {2}",
                                Path.GetFileName(item.ExportTemplate), item.LastExportTemplateChange, lastExportDate));
                    }
                    int maxChangedCountAllowed = core.getWebConfigValue("XmlFeeds.DiffExport.MaxChangedCountAllowed", 5000);
                    bool logQueryEnabled = core.getWebConfigValue("XmlFeeds.LogQuery", false);

                    if (canUseDiff)
                    {
                        BasicCollection fullpc = GetProductCollection(core, root, item);
                        pc = GetProductCollection(core, root, item, lastExportDate);
                        BasicCollection coll = pc as BasicCollection;

                        // Counts are fetched asynchronously before they are compared. The later
                        // log lines still read pc.Count.
                        int pcCount = await coll.GetCountAsync();
                        // With XmlFeeds.LogQuery on, UsedQuery is logged once before and once
                        // after loading the first changed record, so the query text at both points
                        // ends up in the log.
                        if (logQueryEnabled)
                        {
                            if (fileLog != null)
                            {
                                fileLog.Write(String.Format("..SQL query: {0}", coll.UsedQuery));
                                if (pc.Count > 0)
                                {
                                    await coll.GetObjectAsync(0);
                                    fileLog.Write("----------");
                                    fileLog.Write(String.Format("..SQL query: {0}", coll.UsedQuery));
                                }
                            }
                        }
                        int fullpcCount = await fullpc.GetCountAsync();

                        // Same rule as the synchronous version: changed count below half the full
                        // count (integer division) and below the configured limit.
                        canUseDiff = pcCount < fullpcCount / 2 && pcCount < maxChangedCountAllowed;
                        if (!canUseDiff)
                        {
                            noDiffReason = "too big catalog change";
                            if (onlySmallChange && fullpcCount > maxChangedCountAllowed)
                            {
                                if (fileLog != null) fileLog.Write(String.Format("..only small changes export enabled, skipping big export, changedCount: {0}, fullCount: {1} ",
                                    pcCount, fullpcCount));
                                // SkippedBigChange tells the caller that no file was written
                                // because the change was too large.
                                currentlyExportedFile.SkippedBigChange = true;
                                return currentlyExportedFile;
                            }
                            pc = fullpc;
                            if (fileLog != null) fileLog.Write(String.Format("..exporting all records, changedCount: {0}, fullCount: {1}, maxChangedCountAllowed: {2}",
                                pc.Count, fullpcCount, maxChangedCountAllowed));
                        }
                        else
                        {
                            if (fileLog != null) fileLog.Write(String.Format("..exporting only changed records, changedCount: {0}, fullCount: {1} ",
                                pcCount, fullpcCount));
                            itemTempFile += ".dif";
                            isDiffExport = true;
                        }
                    }
                    else if (onlySmallChange)
                    {
                        pc = GetProductCollection(core, root, item);
                        BasicCollection coll = pc as BasicCollection;

                        int pcCount = await coll.GetCountAsync();
                        // Unlike the synchronous version, the full catalogue is compared with the
                        // configured limit rather than a fixed 5000.
                        if (pcCount > maxChangedCountAllowed)
                        {
                            if (fileLog != null) fileLog.Write(String.Format("..only small changes export enabled, skipping big export, changedCount: {0}, maxChangedCountAllowed: {1}",
                                pcCount, maxChangedCountAllowed));
                            currentlyExportedFile.SkippedBigChange = true;
                            return currentlyExportedFile;
                        }
                    }
                    if (pc == null) pc = GetProductCollection(core, root, item);
                    cfg = new DataExchangeConfig.ExchConfig(item.ExportTemplate, "PRODUCTFORSEARCH");
                }

                bool isTest = _isTest;
                if (Profiler.IsActive) isTest = true;
                if (isTest)
                    if (pc is BasicCollection)
                        ((BasicCollection)pc).MaxCount = 100;

                int exportedCount = 0;
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Encoding = System.Text.Encoding.UTF8;
                // Async must be enabled because only the Async writer methods are called; an
                // XmlWriter created without it rejects them.
                xmlSettings.Async = true;

                // The clock starts before the file is opened, and ExportDuration is stored in the
                // finally block, so it is set even when writing fails.
                DateTime startTime = DateTime.Now;
                XmlWriter writer = XmlWriter.Create(itemTempFile, xmlSettings);
                try
                {
                    await writer.WriteStartDocumentAsync();
                    await writer.WriteRawAsync("\r\n");
                    await writer.WriteStartElementAsync(null, "DATA", null);

                    await GenerateShopDataExAsync(writer, core, Created, domainName);
                    if (item.WriteSettings)
                    {
                        await GenerateSettingsTagAsync(writer, item, core);
                    }

                    if (core.Cache.Enabled)
                    {
                        if (XmlCachingEnabled)
                        {
                            core.Cache = createCacheManager();
                        }
                        else
                        {
                            core.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
                            core.Cache.Enabled = false;
                        }
                    }

                    if (fileLog != null)
                    {
                        fileLog.Write("..Starting XML export to " + itemTempFile + ", collection: " + pc.GetType().Name + ", count: " + pc.Count.ToString());
                    }

                    // The phase text uses only the file name rather than the full path.
                    abortableAction.StartPhase(String.Format("XML Feed \"{0}\": EXPORTING data with domain: {1}, lang: {2}, currency: {3}, to file: {4}",
                        item.Name, domainName, item.LangCode, item.CurrencyCode, Path.GetFileName(itemTempFile)));
                    if (pc is BasicCollection)
                    {
                        await ((BasicCollection)pc).ToXmlExAsync(writer, cfg.RootItem, fileLog, abortableAction);
                        exportedCount = ((BasicCollection)pc).Count;
                    }
                    else if (pc is SqlViewCollection)
                    {
                        await ((SqlViewCollection)pc).ToXmlExAsync(writer, cfg.RootItem);
                        exportedCount = ((SqlViewCollection)pc).Count;
                    }
                    else if (pc is LevelWithFiltersCollection)
                    {
                        await ((LevelWithFiltersCollection)pc).ToXmlExAsync(writer, cfg.RootItem, fileLog, abortableAction);
                        exportedCount = ((LevelWithFiltersCollection)pc).Count;
                    }
                    if (_itemsCountsInFiles.ContainsKey(itemTempFile))
                        _itemsCountsInFiles[itemTempFile] = exportedCount;
                    else
                        _itemsCountsInFiles.Add(itemTempFile, exportedCount);

                    await writer.WriteEndDocumentAsync();
                }
                finally
                {
                    core.ClearContainer();
                    writer.Close();

                    core.Cache.Enabled = true;

                    core.DefaultCountry = oldDefCountry;
                    core.PriceModule.TargetCountry = oldTargetCountry;

                    currentlyExportedFile.ExportDuration = DateTime.Now - startTime;
                }
                // ItemsCount becomes the merged file's record count and RemovedCount the number of
                // products dropped by the merge. UpdateDuration covers only the merge step.
                if (isDiffExport)
                {
                    currentlyExportedFile.DifItemsCount = exportedCount;

                    if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" DIF EXPORT \"{1}\", exported \"{2}\" records", item.Name, itemTempFile, exportedCount));

                    DateTime updateStartTime = DateTime.Now;
                    UpdateXmlFileResult updateResult = await UpdateXmlProductFileAsync(core, item, currentlyExportedFile.XmlFileName, itemTempFile, lastExportDate, fileLog, abortableAction);
                    exportedCount = updateResult.OutputRecordsCount;
                    currentlyExportedFile.RemovedCount = updateResult.DeletedCount;
                    currentlyExportedFile.UpdateDuration = DateTime.Now - updateStartTime;
                    currentlyExportedFile.DifExport = true;
                }
                else
                    currentlyExportedFile.NoDiffReason = noDiffReason;

                currentlyExportedFile.ItemsCount = exportedCount;
            }
            else
            {
                if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" SKIPPING EXPORT data with domain: {1}, lang: {2}, currency: {3}",
                    item.Name, domainName, item.LangCode, item.CurrencyCode));
            }
            return currentlyExportedFile;
        }

        /// <summary>
        /// Gathers product IDs to remove since the given date and passes them to XmlFileUpdater.
        /// The updater applies the update file to the full feed, matching records under
        /// /DATA/SELECTEDPRODUCT by their IDPRODUCT value. Returns the updater's output record
        /// count, which replaces the diff count as the file's item count.
        /// </summary>
        private int UpdateXmlProductFile(BusinessCore core, SettingItem item, string fullXmlFile, string updateXmlFile, DateTime since, ILogger fileLog)
        {
            if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" UPDATING \"{1}\" by DIF file \"{2}\"", item.Name, fullXmlFile, updateXmlFile));
            Dictionary<string, bool> deletedProducts = GetDeletedProductsTable(core, since);
            XmlFileUpdater updater = new XmlFileUpdater(fullXmlFile, updateXmlFile, "/DATA/SELECTEDPRODUCT", "IDPRODUCT");
            updater.DeletedIDs = deletedProducts;
            updater.Update();
            return updater.OutputRecordCount;
        }

        /// <summary>
        /// Same merge as UpdateXmlProductFile, reported as a separate abortable phase. Besides the
        /// output count it returns the removed, updated and added counts taken from the updater.
        /// </summary>
        private async Task<UpdateXmlFileResult> UpdateXmlProductFileAsync(BusinessCore core, SettingItem item, string fullXmlFile, string updateXmlFile,
            DateTime since, ILogger fileLog, IAbortableAction abortableAction)
        {
            if (fileLog != null) fileLog.Write(String.Format("..XML Feed: \"{0}\" UPDATING \"{1}\" by DIF file \"{2}\"", item.Name, fullXmlFile, updateXmlFile));
            abortableAction.StartPhase(String.Format("XML Feed \"{0}\": UPDATING \"{1}\" by DIF file \"{2}\"", item.Name, Path.GetFileName(fullXmlFile), Path.GetFileName(updateXmlFile)));
            Dictionary<string, bool> deletedProducts = await GetDeletedProductsTableAsync(core, since);
            XmlFileUpdater updater = new XmlFileUpdater(fullXmlFile, updateXmlFile, "/DATA/SELECTEDPRODUCT", "IDPRODUCT");
            updater.DeletedIDs = deletedProducts;
            await updater.UpdateAsync();
            UpdateXmlFileResult result = new UpdateXmlFileResult();
            result.OutputRecordsCount = updater.OutputRecordCount;
            result.DeletedCount = updater.RemovedCount;
            result.UpdatedCount = updater.UpdatedCount;
            result.AddedCount = updater.AddedCount;
            return result;
        }

        /// <summary>
        /// Builds the set of product ID strings to drop from the full feed. These are the non-draft
        /// deleted products, and the non-draft products filtered on Forbidden or XmlForbidden set
        /// to true, changed on or after since. The dictionary is used as a set, and each value is
        /// always true.
        /// </summary>
        private Dictionary<string, bool> GetDeletedProductsTable(BusinessCore core, DateTime since)
        {
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            DeletedProductCollection coll = new DeletedProductCollection(core, "DeletedProducts");
            coll.setBoolFilterConditionNullable("IsDraft", false);
            coll.setFilterCondition("ObjectChanged", since, DynSql.EnumCompareOperator.GreaterThanOrEqual);
            for (int i = 0; i < coll.Count; i++)
            {
                Product item = coll[i] as Product;
                // Dictionary.Add throws if the deleted collection yields the same ID twice. The
                // second loop checks ContainsKey, so a product both deleted and forbidden is added
                // only once.
                dictionary.Add(item.IDProduct.ToString(), true);
            }
            ProductCollection pc = new ProductCollection(core, "ForbiddenProducts");
            pc.setBoolFilterConditionNullable("IsDraft", false);
        pc.setOrFilterCondition("Forbidden", "XmlForbidden", true);
            pc.setFilterCondition("ObjectChanged", since, DynSql.EnumCompareOperator.GreaterThanOrEqual);
            for (int i = 0; i < pc.Count; i++)
            {
                Product item = pc[i] as Product;
                if (!dictionary.ContainsKey(item.IDProduct.ToString()))
                    dictionary.Add(item.IDProduct.ToString(), true);
            }
            return dictionary;
        }
    }
}
