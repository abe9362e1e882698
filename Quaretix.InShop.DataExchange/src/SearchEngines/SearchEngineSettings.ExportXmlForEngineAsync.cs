/*
 * Exports one configured search-engine feed item for each relevant domain. For every domain it
 * sets up the shared BusinessCore: language, currency, VAT and target country, SEO domain and
 * scheme, and root level. It then exports or reuses the raw XML data, can filter it by department,
 * and runs an XSLT transformation into a temporary file. Next it replaces a placeholder domain,
 * moves the result to a per-domain file and splits it when needed. Per-domain and per-phase status
 * objects record progress, and the previous run's status lets phases that succeeded before be
 * skipped. Instance collections keep exported data files and split file lists across calls so
 * later items can reuse them.
 */
using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using System.IO;
using System.Collections.Generic;
using System.Xml.Xsl;
using Quaretix.InShop.DataTransfer;
using System.Text;
using Quaretix.InShop.Misc.General;
using System.Web;
using System.Linq;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Profiling;
using System.Threading.Tasks;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public partial class SearchEngineSettings
    {
        /// <summary>
        /// Returns a FeedExportResult for the whole item, with one DomainFeedExportResult for each
        /// domain that got past setup. Along the way it changes state on core (XmlFeedMode,
        /// NoWatermarking, ActiveLanguage, PriceModule currency and target country, DefaultCountry,
        /// DomainForSEO, SchemeForSeo) and does not restore it itself. The previous countries are
        /// only handed to ExportDataToXmlAsync. currentStatus is filled in as phases run.
        /// prevStatus may be null, and then no phase can be skipped.
        /// </summary>
        internal async Task<FeedExportResult> ExportXmlForEngineAsync(
            BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, SettingItem aItem, DateTime Created, ILogger fileLog, SearchEngineExportStatus currentStatus,
            SearchEngineExportStatus prevStatus, bool fullExport, bool onlySmallChange, Quaretix.InShop.BusinessLayer.IAbortableAction actionRegistration)
        {
            // The profiling scope wraps the whole export, so early returns from inside the loop
            // are measured as well.
            using (Profiler.Profile(this, "ExportXmlForEngine", null))
            {
                FeedExportResult mainExportResult = new FeedExportResult();
                mainExportResult.ObjectType = aItem.Type;
                mainExportResult.ItemName = aItem.Name;
                // Only the file name part of OutputFile is reported, for example "feed.xml" from a
                // full path.
                mainExportResult.FileName = Path.GetFileName(aItem.OutputFile);
                // Set only at the end of the try block or in the catch block. Early returns inside
                // the loop write mainExportResult.Result directly and bypass this variable.
                EnumFinishState result = EnumFinishState.UNDEFINED;
                DomainFeedExportResult domainExportResult = null;
                // Updated before each step that may throw, so the catch block can append "in phase
                // ..." to the error message and show where the export stopped.
                string lastPhase = string.Empty;
                DateTime startTime = DateTime.Now;
                try
                {
                    core.XmlFeedMode = aItem.FeedMode;
                    // With SkipOutputFileIfExists and an existing output file, nothing is exported
                    // and SKIPPED comes back at once. currentStatus gets its Result, but no domain
                    // status is started.
                    if (aItem.SkipOutputFileIfExists)
                    {
                        if (File.Exists(aItem.OutputFile))
                        {
                            currentStatus.Result = EnumFinishState.SKIPPED;
                            mainExportResult.Result = EnumFinishState.SKIPPED;
                            return mainExportResult;
                        }
                    }
                    // With an empty domain list the loop never runs, allSkipped stays true, and
                    // the item finishes as SKIPPED.
                    List<string> domains = await getDomainsAsync(core, aItem, fileLog);
                    if (fileLog != null)
                        fileLog.Write(string.Format("XML Feed: \"{0}\" relevant domains: {1}", aItem.Name, string.Join(", ", domains)));
                    // allSkipped turns false once any domain passes language, currency and
                    // root-level setup. isFirstDomain decides which domain's result is also copied
                    // to the domain-invariant OutputFile.
                    bool allSkipped = true, isFirstDomain = true;
                    foreach (string domain in domains)
                    {
                        BaseExportContext currentContext;
                        // Reset for each domain so that a failure during setup is not written into
                        // the previous domain's report by the catch block.
                        domainExportResult = null;
                        bool domainWasFinished = false;
                        lastPhase = "setup for domain " + domain;
                        //aktuálny status exportu jednej domény exportovaného feedu
                        ExportStatusForDomain domainStatus = await currentStatus.StartForDomainAsync(domain);
                        ExportStatusForDomain prevDomainStatus = null;
                        if (prevStatus != null)
                        {
                            //previous status dáta o predhádzajúom statuse téhože feedu
                            prevDomainStatus = prevStatus.FindDomainStatus(domain);
                            if (prevDomainStatus != null)
                                domainWasFinished = prevDomainStatus.IsFinished && prevDomainStatus.Result == EnumFinishState.SUCCESS;
                        }

                        // All per-domain changes (Domain, LangCode, CurrencyCode, LevelTextID,
                        // PreferredLanguages) are made on this clone, not on aItem. This keeps one
                        // domain's resolved values out of the next domain's setup.
                        SettingItem item = aItem.Clone();
                        // More than one domain forces multi-domain mode. For example, with 3
                        // domains item.Domain is left unset and DomainForSEO becomes the
                        // "$DOMAIN_NAME" placeholder, which is replaced per domain after
                        // transformation.
                        item.MultiDomain = item.MultiDomain || domains.Count > 1;
                        if (!item.MultiDomain)
                            item.Domain = domain;

                        if (fileLog != null)
                        {
                            fileLog.Write(string.Format("XML Feed: \"{0}\" START for domain: {1}", aItem.Name, domain));
                        }

                        // Language is set up before currency because setupCurrency starts from
                        // core.ActiveLanguage.Currency. The currency result therefore depends on
                        // the language chosen here.
                        if (!setupLanguage(item, core, domain))
                        {
                            if (fileLog != null)
                            {
                                fileLog.Write(string.Format("XML Feed: \"{0}\" SKIPPED for domain: {1}, language: {2}", aItem.Name, domain, item.LangCode));
                            }
                            // A domain whose language cannot be used is marked SKIPPED and the
                            // loop moves on. allSkipped stays as it was.
                            await domainStatus.SetFinishedAsync(EnumFinishState.SKIPPED);
                            continue;
                        }
                        if (!setupCurrency(item, core, domain))
                        {
                            await domainStatus.SetFinishedAsync(EnumFinishState.SKIPPED);
                            if (fileLog != null)
                            {
                                fileLog.Write(string.Format("XML Feed: \"{0}\" SKIPPED for domain: {1}, currency: {2}", aItem.Name, domain, item.CurrencyCode));
                            }
                            continue;
                        }

                        //nacitanie povodnej default krajiny, ktora by sa mohla menit kvoli VATCountryCode
                        Country oldDefCountry = core.DefaultCountry;
                        // A VAT country code switches core.DefaultCountry so that prices with VAT
                        // are computed for that country. If the lookup returns null or throws,
                        // DefaultCountry stays unchanged. The previous value is kept in
                        // oldDefCountry and passed to ExportDataToXmlAsync.
                        if (!string.IsNullOrEmpty(item.VATCountryCode))
                        {
                            try
                            {
                                Country vatCountry = core.GetCountry(item.VATCountryCode);
                                if (vatCountry != null)
                                {
                                    //nastavenie defaultnej krajiny tak, aby sa pocitala spravne cena s vat
                                    core.DefaultCountry = vatCountry;
                                }
                            }
                            catch (Exception ex) { }
                        }

                        // Same pattern for PriceModule.TargetCountry. A missing or failing lookup
                        // leaves the current target country in place, and the old value goes to
                        // ExportDataToXmlAsync.
                        Country oldTargetCountry = core.PriceModule.TargetCountry;
                        if (!string.IsNullOrEmpty(item.TargetCountryCode))
                        {
                            try
                            {
                                Country targetCountry = core.GetCountry(item.TargetCountryCode);
                                if (targetCountry != null)
                                {
                                    //nastavenie TARGETNEJ krajiny tak, aby sa pocitala spravne cena s vat
                                    core.PriceModule.TargetCountry = targetCountry;
                                }
                            }
                            catch (Exception ex) { }
                        }
                        // In single-domain mode SEO URLs use the real domain. In multi-domain mode
                        // they use the "$DOMAIN_NAME" placeholder, and the DOMAIN_REPLACING phase
                        // later swaps it in the transformed file.
                        core.DomainForSEO = domain;
                        if (item.MultiDomain)
                            core.DomainForSEO = "$DOMAIN_NAME";

                        //nastavime domainu pre tvorbu url adries
                        string domainName = domain;
                        // The scheme is reset to http for every domain and becomes https only when
                        // the domain, after any redirect, requires HTTPS.
                        core.SchemeForSeo = "http";

                        if (!string.IsNullOrEmpty(domainName))
                        {
                            //presmerovanie aj pri feedoch
                            string redirectToDomain = core.FriendlyUrlManager.GetTargetDomain("http://" + domainName);
                            // When FriendlyUrlManager redirects the domain, domainName holds the
                            // redirect target. For example, if domain A redirects to B, links, the
                            // DOMAIN_NAME XSLT parameter and the HTTPS check use B, while statuses
                            // and output file names still use A.
                            if (!string.IsNullOrEmpty(redirectToDomain) && redirectToDomain != null)
                            {
                                //pamatam si ciel presmerovania (redirectu)
                                domainName = redirectToDomain;
                            }

                            if (core.FriendlyUrlManager.IsRequiredHTTPS(domainName))
                                core.SchemeForSeo = "https";
                        }

                        Level root;
                        // setupRootLevel returns false only when the configured level is missing
                        // and the item asks to skip in that case. The domain is then marked
                        // SKIPPED.
                        if (!setupRootLevel(item, core, domain, out root))
                        {
                            await domainStatus.SetFinishedAsync(EnumFinishState.SKIPPED);
                            continue;
                        }

                        // Forced to true here for the rest of the domain's processing, whatever
                        // item.FeedMode set at the start.
                        core.XmlFeedMode = true;
                        core.NoWatermarking = item.NoWatermarking;

                        // Created only after core is configured for this domain. Its LangCode,
                        // CurrencyCode and Domain are reported and compared further down.
                        currentContext = BaseExportContext.Create(core);

                        //PLATN od12.9.2016 root => je povinny
                        //pripadne nastavime stromovu strukturu
                        if (root == null)
                        {
                            // Without a configured root the whole level tree is used, and
                            // LevelTextID records the root's UniqueID so that the item describes
                            // the level actually exported.
                            root = core.GetLevelRoot();
                            item.LevelTextID = root.UniqueID;
                        }

                        // Reaching this line means the domain passed every setup check, so the
                        // item as a whole will not finish as SKIPPED.
                        allSkipped = false;
                        SettingItem gItem = null;
                        // Looks for a data file exported earlier in this instance whose item and
                        // context match. For example, two feed items with the same language,
                        // currency, domain and root share one raw XML export and differ only in
                        // their transformation.
                        ExportedFile alreadyExportedFile = _exportedFiles.Find((ExportedFile exportedFile) =>
                        {
                            return exportedFile.IsEqualContext(item, currentContext);
                        });
                        if (alreadyExportedFile != null)
                            gItem = alreadyExportedFile.SettingItem;

                        // The ExportData phase is started even when the data file is reused, so
                        // ExportedCount is stored for this domain either way.
                        ExportStatusForPhase phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.ExportData);
                        domainExportResult = new DomainFeedExportResult();
                        mainExportResult.DomainReports.Add(domainExportResult);
                        domainExportResult.DomainName = domain;
                        domainExportResult.Result = EnumFinishState.UNDEFINED;
                        domainExportResult.Lang = currentContext.LangCode;
                        domainExportResult.Currency = currentContext.CurrencyCode;

                        int itemsCountInFile;
                        string tempFile;
                        if (gItem == null)
                        {
                            // DomainForSEO is set for every domain above. The fallback to
                            // domainName applies only when that value is empty.
                            string domainForExport = core.DomainForSEO;
                            if (string.IsNullOrEmpty(domainForExport))
                                domainForExport = domainName;
                            if (!item.MultiDomain)
                                item.Domain = domainForExport;
                            // Data export is skipped only when the previous run finished this
                            // phase with SUCCESS and the export template has not changed since
                            // that run started.
                            bool skipExportData = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.ExportData);
                            if (skipExportData)
                            {
                                if (prevDomainStatus != null && item.LastExportTemplateChange > prevDomainStatus.DateStarted)
                                    skipExportData = false;
                            }
                            // XML_EXPORT is listed in the report only when data is actually
                            // exported, not when the previous file is reused.
                            if (!skipExportData)
                                domainExportResult.Phases.Add(FeedExportPhaseEnum.XML_EXPORT);
                            lastPhase = "export data for domain " + domain;
                            // skipExportData is passed on, so ExportDataToXmlAsync decides how to
                            // reuse the earlier data. The returned ExportedFile carries the
                            // counts, durations and the diff and big-change flags read below.
                            ExportedFile exportedFile = await ExportDataToXmlAsync(core, friendlyFilterTranslator, domainForExport, Created, fileLog, item,
                                oldDefCountry, oldTargetCountry, root, currentContext, skipExportData, fullExport, onlySmallChange, actionRegistration);
                            domainExportResult.Result = EnumFinishState.SUCCESS;
                            domainExportResult.ExportDuration = exportedFile.ExportDuration;
                            domainExportResult.UpdateDuration = exportedFile.UpdateDuration;
                            domainExportResult.RemovedCount = exportedFile.RemovedCount;
                            domainExportResult.IsSkippedBigChange = exportedFile.SkippedBigChange;
                            domainExportResult.IsDiff = exportedFile.DifExport;
                            domainExportResult.NoDiffReason = exportedFile.NoDiffReason;
                            // For a diff export, ExportedCount holds only the changed items, while
                            // FullCount always holds the total. For example, 40 changed out of
                            // 1000 gives ExportedCount 40 and FullCount 1000.
                            if (exportedFile.DifExport)
                            {
                                domainExportResult.ExportedCount = exportedFile.DifItemsCount;
                                domainExportResult.Phases.Add(FeedExportPhaseEnum.XML_UPDATE);
                            }
                            else
                                domainExportResult.ExportedCount = exportedFile.ItemsCount;
                            domainExportResult.FullCount = exportedFile.ItemsCount;

                            if (exportedFile.DifExport)
                            {
                                phaseStatus.DifExport = true;
                                phaseStatus.SetData("DifExportedCount", exportedFile.DifItemsCount);
                                currentStatus.DifExport = true;
                                domainStatus.DifExport = true;
                            }

                            // A skipped big change ends the whole item at once with SKIPPED. The
                            // remaining domains are not processed, and the domain and phase
                            // statuses are not finished here.
                            if (exportedFile.SkippedBigChange)
                            {
                                currentStatus.SkippedBigChange = true;
                                domainStatus.SkippedBigChange = true;
                                mainExportResult.Result = EnumFinishState.SKIPPED;
                                return mainExportResult;
                            }
                            // Only the first branch adds the exported file to _exportedFiles for
                            // reuse. The else branch marks the phase and item ABORT and returns
                            // before that.
                            if (!BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
                            {
                                if (skipExportData)
                                {
                                    mainExportResult.Result = EnumFinishState.SKIPPED;
                                    // When the data phase was skipped, the item count comes from
                                    // the previous run's stored ExportedCount. -1 means no value
                                    // was stored, and the file's own count is kept.
                                    int exportedCount = prevDomainStatus.GetIntDataForPhase(ExportPhase.ExportData, "ExportedCount", -1);
                                    if (exportedCount != -1)
                                    {
                                        exportedFile.ItemsCount = exportedCount;
                                    }
                                }
                                else
                                    mainExportResult.Result = EnumFinishState.SUCCESS;
                                _exportedFiles.Add(exportedFile);
                            }
                            else
                            {
                                phaseStatus.Result = EnumFinishState.ABORT;
                                mainExportResult.Result = EnumFinishState.ABORT;
                                return mainExportResult;
                            }

                            // The item count and raw XML path feed the split decision and the
                            // transformation below.
                            itemsCountInFile = exportedFile.ItemsCount;
                            tempFile = exportedFile.XmlFileName;
                        }
                        else
                        {
                            domainExportResult.Result = EnumFinishState.SUCCESS;
                            domainExportResult.IsReused = true;
                            // -1 stands for an unknown item count. It is replaced from the reused
                            // file or from _itemsCountsInFiles when a value is known.
                            itemsCountInFile = -1;
                            if (alreadyExportedFile != null)
                            {
                                tempFile = alreadyExportedFile.XmlFileName;
                                itemsCountInFile = alreadyExportedFile.ItemsCount;
                            }
                            else
                            {
                                tempFile = gItem.GetTempFile();
                                if (_itemsCountsInFiles.ContainsKey(tempFile))
                                    itemsCountInFile = _itemsCountsInFiles[tempFile];
                            }
                            if (fileLog != null)
                            {
                                fileLog.Write(string.Format("..XML Feed: \"{0}\" Already EXPORTED with domain: {1}, lang: {2}, currency: {3}, to file: {4}", item.Name, domainName, item.LangCode, item.CurrencyCode, tempFile));
                            }
                        }
                        // Stored so that a later run skipping the data phase can read the count
                        // back through GetIntDataForPhase.
                        phaseStatus.SetData("ExportedCount", itemsCountInFile);
                        // The phase is finished with the item-level result computed so far, not
                        // with the domain's own result.
                        await phaseStatus.SetFinishedAsync(mainExportResult.Result);

                        // Checked after the data phase. SetXmlExportCancelled records the
                        // cancellation globally before this item returns ABORT.
                        if (BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
                        {
                            BusinessCore.SetXmlExportCancelled();
                            domainStatus.Result = EnumFinishState.ABORT;
                            mainExportResult.Result = EnumFinishState.ABORT;
                            domainStatus.Message = "Manual abort requested";
                            return mainExportResult;
                        }

                        //FILTROVANIE
                        //--------------------------------------------

                        if (!string.IsNullOrEmpty(item.DepartmentTextID))
                        {
                            if (fileLog != null)
                            {
                                fileLog.Write("..filtering xml by DepartmentTextID=" + item.DepartmentTextID);
                            }
                            actionRegistration.StartPhase(string.Format("XML Feed \"{0}\": FILTERING by department {1}, lang: {2}, currency: {3}", item.Name, item.DepartmentTextID, item.LangCode, item.CurrencyCode));
                            domainExportResult.Phases.Add(FeedExportPhaseEnum.FILTERING);
                            DateTime filterStartTime = DateTime.Now;

                            lastPhase = "filtering by department for domain " + domain;
                            // tempFile is replaced by the returned path, so the transformation
                            // below reads the department-filtered data, not the full export.
                            tempFile = await FilterXmlFileByDepartmentAsync(tempFile, item.DepartmentTextID);
                            domainExportResult.FilterDuration = DateTime.Now - filterStartTime;

                            // Cancellation is checked again after filtering, since filtering a
                            // large file takes time.
                            if (BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
                            {
                                BusinessCore.SetXmlExportCancelled();
                                domainStatus.Result = EnumFinishState.ABORT;
                                mainExportResult.Result = EnumFinishState.ABORT;
                                return mainExportResult;
                            }
                        }

                        //TRANSFORMACIA
                        //--------------------------------------------
                        phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.Transform);
                        // Transformation may be skipped only when the previous run finished this
                        // phase with SUCCESS. Further checks below compare LastTemplateChange, the
                        // template file's write time and whether earlier output exists.
                        bool skipTransformation = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.Transform);
                        if (skipTransformation)
                        {
                            if (prevDomainStatus != null && item.LastTemplateChange > prevDomainStatus.DateStarted)
                                skipTransformation = false;
                        }

                        XslCompiledTransform xsl = new XslCompiledTransform();

                        XmlWriterSettings OutputSettings = new XmlWriterSettings();
                        OutputSettings.Encoding = System.Text.Encoding.UTF8;
                        OutputSettings.OmitXmlDeclaration = false;

                        string ext = Path.GetExtension(item.OutputFile);
                        // Path.GetExtension includes the dot, so ".csv" and ".txt" match. Text
                        // outputs get Auto conformance and no XML declaration so the template can
                        // write plain lines. Every other output is indented with two spaces.
                        if (ext.ToLower() == "csv" || ext.ToLower() == ".csv" || ext.ToLower() == ".txt" || ext.ToLower() == "txt")
                        {
                            OutputSettings.ConformanceLevel = System.Xml.ConformanceLevel.Auto;
                            OutputSettings.OmitXmlDeclaration = true;
                        }
                        else
                        {
                            OutputSettings.Indent = true;
                            OutputSettings.IndentChars = "  ";//zobraz ako v inshope  
                        }

                        XsltSettings xsltSettings = new XsltSettings();
                        // Templates may use embedded scripts and the document() function.
                        xsltSettings.EnableScript = true;
                        xsltSettings.EnableDocumentFunction = true;

                        if (skipTransformation)
                        {
                            if (prevDomainStatus != null)
                            {
                                // If the template file was written after the previous run started,
                                // the earlier output is out of date and the transformation must
                                // run.
                                DateTime templateTime = File.GetLastWriteTime(item.TransformTemplate);
                                if (templateTime > prevDomainStatus.DateStarted)
                                {
                                    skipTransformation = false;
                                    if (fileLog != null)
                                    {
                                        fileLog.Write("..CANNOT SKIP TRANSFORMation, XSLTemplate was changed");
                                    }
                                }
                            }
                        }

                        //Load the XSLT Transform file/template 				
                        lastPhase = "xsl transformation with template " + Path.GetFileName(item.TransformTemplate) + " for domain " + domain;
                        // The template is loaded even when the transformation will be skipped. A
                        // template that fails to load still throws and aborts the item.
                        xsl.Load(item.TransformTemplate, xsltSettings, null);

                        //create the XSLT Aruments 
                        XsltArgumentList xslArgs = new XsltArgumentList();

                        if (!string.IsNullOrEmpty(item.XsltParams))
                        {
                            // XsltParams holds semicolon-separated entries. Each entry is split by
                            // StaticFunctions.SplitNameValue, and its first two parts become a
                            // parameter name and value with an empty namespace.
                            string[] xsltParams = item.XsltParams.Split(';');
                            foreach (string param in xsltParams)
                            {
                                string[] nv = StaticFunctions.SplitNameValue(param);
                                string paramName = nv[0];
                                string paramValue = nv[1];
                                xslArgs.AddParam(paramName, string.Empty, paramValue);
                            }
                        }
                        // DOMAIN_NAME gets the redirect target when there is one, not the
                        // configured domain.
                        xslArgs.AddParam("DOMAIN_NAME", string.Empty, domainName);
                        // Split file lists recorded by earlier items or domains in this instance
                        // are passed to the template as parameters.
                        if (_splittedFilesForOutput.Count > 0)
                            addParamsWithSplittedFiles(xslArgs, _splittedFilesForOutput);

                        // When GetXsltArgsObject returns an object, templates can call its methods
                        // under the urn:custFuncts namespace.
                        object xsltObject = GetXsltArgsObject(item, core);
                        // The transformation writes next to the final output with ".tmp" appended,
                        // for example "feed.xml" becomes "feed.xml.tmp". The file is moved into
                        // place only after later steps.
                        string tmpOutputFile = item.OutputFile + ".tmp";//nebude uplne kompletny

                        if (skipTransformation)
                        {
                            // A skip stands only if the previous run finished this domain
                            // successfully or a leftover .tmp output still exists. Otherwise there
                            // would be nothing to move into place.
                            if (!domainWasFinished && !File.Exists(tmpOutputFile))
                            {
                                //povodne nepreskocime
                                skipTransformation = false;
                            }
                        }

                        if (xsltObject != null)
                            xslArgs.AddExtensionObject("urn:custFuncts", xsltObject);

                        //vystup do docasneho suboru
                        try
                        {
                            if (!skipTransformation)
                            {
                                domainExportResult.Phases.Add(FeedExportPhaseEnum.TRANSFORMATION);
                                using (XmlWriter myWriter = XmlWriter.Create(tmpOutputFile, OutputSettings))
                                {
                                    if (fileLog != null)
                                    {
                                        fileLog.Write(string.Format("..TRANSFORMing {0} to {1} with template: {2}", tempFile, tmpOutputFile, item.TransformTemplate));
                                    }
                                    actionRegistration.StartPhase(string.Format("XML Feed \"{0}\": TRANSFORM with template {1}, lang: {2}, currency: {3}", item.Name, Path.GetFileName(item.TransformTemplate), item.LangCode, item.CurrencyCode));
                                    // Reads the raw or filtered XML from tempFile and writes
                                    // through the writer, so the encoding and indentation settings
                                    // above apply.
                                    xsl.Transform(tempFile, xslArgs, myWriter);
                                }
                            }
                            else
                            {
                                if (fileLog != null)
                                {
                                    fileLog.Write(string.Format("..SKIPPING TRANSFORMing {0} to {1} with template: {2}", tempFile, tmpOutputFile, item.TransformTemplate));
                                }
                            }
                        }
                        catch (System.Xml.XmlException xe)
                        {
                            //Odstrani nepovolene znaky   
                            if (await removeDisabledCharsInFileAsync(tempFile))
                            {
                                //skusa znovu  
                                if (fileLog != null)
                                {
                                    fileLog.Write(string.Format("..removed disabled chars, again transforming {0} to {1}", tempFile, tmpOutputFile));
                                }
                                // A second attempt after removeDisabledCharsInFileAsync has
                                // cleaned tempFile, using the same template and arguments. Another
                                // XmlException here is not caught locally and reaches the outer
                                // catch, which aborts the item.
                                using (XmlWriter myWriter = XmlWriter.Create(tmpOutputFile, OutputSettings))
                                {
                                    xsl.Transform(tempFile, xslArgs, myWriter);
                                }
                            }
                            else
                                throw;
                        }


                        // Measured from the phase start, so template loading and parameter setup
                        // count as transformation time too.
                        domainExportResult.TransformDuration = DateTime.Now - phaseStatus.DateStarted;
                        if (!skipTransformation)
                            await phaseStatus.SetFinishedAsync();
                        else
                            await phaseStatus.SetFinishedAsync(EnumFinishState.SKIPPED);

                        // Files collected here are deleted at the end of this domain: the output
                        // from before domain replacement and split parts that are no longer
                        // produced.
                        List<string> cleanUpFiles = new List<string>();
                        if (File.Exists(tmpOutputFile))
                        {

                            // Replacement is needed when this domain's context, or the reused data
                            // file, was built with the "$DOMAIN_NAME" placeholder.
                            if (currentContext.Domain == "$DOMAIN_NAME" || (alreadyExportedFile != null && alreadyExportedFile.Domain == "$DOMAIN_NAME"))
                            {
                                domainExportResult.Phases.Add(FeedExportPhaseEnum.DOMAIN_REPLACING);
                                phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.ReplaceDomain);
                                // Replacing is skipped only when the transformation was also
                                // skipped and the previous run finished this phase with SUCCESS.
                                // New transformation output always gets the placeholder replaced.
                                bool skipReplacing = skipTransformation && CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.ReplaceDomain);
                                if (!skipReplacing)
                                {
                                    lastPhase = "replacing domain name with domain " + domainName;
                                    if (fileLog != null)
                                    {
                                        fileLog.Write("..replacing $DOMAIN_NAME with " + domainName + " in file " + tmpOutputFile);
                                    }
                                    actionRegistration.StartPhase(string.Format("XML Feed \"{0}\": REPLACE $DOMAIN_NAME with {1}, lang: {2}, currency: {3}", item.Name, domainName, item.LangCode, item.CurrencyCode));

                                    // The pre-replacement file is queued for deletion, and
                                    // tmpOutputFile then points to the path returned by
                                    // ReplaceDomainNameInFileAsync.
                                    if (cleanUpFiles.IndexOf(tmpOutputFile) == -1)
                                        cleanUpFiles.Add(tmpOutputFile);

                                    // Checked against the redirect target, so links use https
                                    // exactly when that domain requires it.
                                    bool isSecure = core.FriendlyUrlManager != null && core.FriendlyUrlManager.IsRequiredHTTPS(domainName);
                                    tmpOutputFile = await ReplaceDomainNameInFileAsync(tmpOutputFile, domainName, domain, isSecure);
                                    if (fileLog != null)
                                    {
                                        fileLog.Write("..Finished replacing $DOMAIN_NAME with " + domainName + " to the file: " + tmpOutputFile);
                                    }
                                    await phaseStatus.SetFinishedAsync();
                                }
                                else
                                {
                                    if (fileLog != null)
                                    {
                                        fileLog.Write("..SKIPPED replacing $DOMAIN_NAME to the file: " + tmpOutputFile);
                                    }
                                    await phaseStatus.SetFinishedAsync(EnumFinishState.SKIPPED);
                                }
                                domainExportResult.DomainReplaceDuration = DateTime.Now - phaseStatus.DateStarted;
                            }

                            string targetFileForDomain = item.OutputFile;

                            // The per-domain file name is OutputFile plus "_", the domain and
                            // ".xml". For example, OutputFile "feed.xml" and domain "shop" give
                            // "feed.xml_shop.xml".
                            targetFileForDomain = targetFileForDomain + "_" + domain + ".xml";
                            if (tmpOutputFile != targetFileForDomain)
                            {
                                // Any existing target is deleted first because File.Move throws
                                // when the destination already exists.
                                if (File.Exists(targetFileForDomain))
                                {
                                    File.Delete(targetFileForDomain);
                                }
                                File.Move(tmpOutputFile, targetFileForDomain);
                                // Only the first processed domain is also copied to OutputFile
                                // itself. Later domains exist only in their per-domain files.
                                if (isFirstDomain)
                                {
                                    lastPhase = "copying to domain-invariant output file";
                                    if (File.Exists(item.OutputFile))
                                        File.Delete(item.OutputFile);
                                    File.Copy(targetFileForDomain, item.OutputFile);
                                }
                            }

                            //NEW: Ak je potrebne tak sa rozdrobi
                            //a + test na RowLimit
                            //-------------------------------------

                            if (isNeedToSplit(item, itemsCountInFile, targetFileForDomain))
                            {
                                // isNeedToSplit decides from the item limits, the known item count
                                // (-1 if unknown) and the file itself. Splitting runs on the
                                // per-domain file.
                                lastPhase = "splitting output file";
                                domainExportResult.Phases.Add(FeedExportPhaseEnum.SPLITTING_OUTPUT);
                                phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.SplitFile);
                                if (fileLog != null)
                                {
                                    fileLog.Write(string.Format("XML Feed: {0} SPLITTING file: {4} (domain: {1}, lang: {2}, currency: {3})", item.Name, domainName, item.LangCode, item.CurrencyCode, targetFileForDomain));
                                }
                                actionRegistration.StartPhase(string.Format("XML Feed \"{0}\": SPLIT file: {4} (domain: {1}, lang: {2}, currency: {3})", item.Name, domainName, item.LangCode, item.CurrencyCode, Path.GetFileName(targetFileForDomain)));
                                // Earlier split parts matching the file mask are collected before
                                // splitting so that leftovers from a bigger previous run can be
                                // removed.
                                List<string> prevSplittedFiles = GetPrevSplittedFiles(targetFileForDomain, domain);
                                List<string> outputFiles = await SplitXmlFileAsync(targetFileForDomain, domain, item.LimitMaxSize, item.LimitMaxItemsCount, item.ResultRecordXPath);
                                // Only previous files that are not in the new output are queued
                                // for deletion.
                                List<string> outdatedSplittedFiles = prevSplittedFiles.Where(f => !outputFiles.Any(f2=> StaticFunctions.AreEqual(f, f2))).ToList();
                                // Outdated parts join cleanUpFiles and are deleted at the end of
                                // this domain.
                                cleanUpFiles.AddRange(outdatedSplittedFiles);

                                
                                if (fileLog != null)
                                {
                                    fileLog.Write(string.Format("XML Feed: {0} SPLITTED (domain: {1}, lang: {2}, currency: {3}), full file: {4} splitted to {5} files ", item.Name, domainName, item.LangCode, item.CurrencyCode, targetFileForDomain, outputFiles.Count));
                                }
                                // Parts are recorded under item.OutputFile, and later
                                // transformations in this instance receive them as XSLT
                                // parameters.
                                AddToSplittedFilesForOutput(domain, item, outputFiles);

                                domainExportResult.SplittingDuration = DateTime.Now - phaseStatus.DateStarted;
                                phaseStatus.Result = EnumFinishState.SUCCESS;
                                await phaseStatus.SetFinishedAsync();
                            }
                            else if (targetFileForDomain != item.OutputFile)
                                AddToSplittedFilesForOutput(domain, item, targetFileForDomain);

                            // Deletion checks for existence first, since a queued file may already
                            // have been moved away.
                            foreach (string fileToDelete in cleanUpFiles)
                            {
                                if (File.Exists(fileToDelete))
                                    File.Delete(fileToDelete);
                            }
                        }
                        // Reached only when the domain was neither skipped nor ended by an early
                        // return.
                        await domainStatus.SetFinishedAsync();
                        if (domainExportResult != null)
                            domainExportResult.FullDuration = DateTime.Now - domainStatus.DateStarted;
                        allSkipped = false;
                        isFirstDomain = false;
                        // Cleared before the next domain so no value carries over from this one.
                        prevDomainStatus = null;
                        root = null;
                        gItem = null;
                    }

                    // SUCCESS if at least one domain got past setup, otherwise SKIPPED.
                    if (!allSkipped)
                        result = EnumFinishState.SUCCESS;
                    else
                        result = EnumFinishState.SKIPPED;
                    await currentStatus.SetFinishedAsync(result);
                }
                catch (Exception ex)
                {
                    // The exception is kept on the instance and the template path is attached to
                    // its Data, so callers can see which template was in use.
                    _LastException = ex;
                    if (ex.Data != null)
                        ex.Data[@"XsltTemplate"] = aItem.TransformTemplate;
                    if (domainExportResult != null)
                    {
                        domainExportResult.Result = EnumFinishState.ABORT;
                        // The failure is charged to the domain in progress only if its report was
                        // already created, which is why domainExportResult is reset at the start
                        // of each domain.
                        domainExportResult.Message = ex.Message + " in phase " + lastPhase;
                    }
                    result = EnumFinishState.ABORT;
                    mainExportResult.Message = ex.Message + " in phase " + lastPhase;
                    currentStatus.Message = mainExportResult.Message;
                }
                // Overwrites any result set earlier in the loop with the final or ABORT value.
                // Early returns never reach this line, so their duration stays unset.
                mainExportResult.Result = result;
                mainExportResult.FullDuration = DateTime.Now - startTime;
                return mainExportResult;
            }
        }

        /// <summary>
        /// Wraps a single unsplit per-domain file in a one-element list so it is recorded like
        /// split output.
        /// </summary>
        private void AddToSplittedFilesForOutput(string domain, SettingItem item, string outputFile)
        {
            List<string> outputFiles = new List<string>();
            outputFiles.Add(outputFile);
            AddToSplittedFilesForOutput(domain, item, outputFiles);
        }
        /// <summary>
        /// Entries are keyed by item.OutputFile. Each call appends one FileListForDomain, so a
        /// multi-domain item collects one entry per domain, and calling twice for the same domain
        /// adds two entries.
        /// </summary>
        private void AddToSplittedFilesForOutput(string domain, SettingItem item, List<string> outputFiles)
        {
            List<FileListForDomain> splittedList;
            if (_splittedFilesForOutput.ContainsKey(item.OutputFile))
            {
                splittedList = _splittedFilesForOutput[item.OutputFile];
            }
            else
            {
                splittedList = new List<FileListForDomain>();
                _splittedFilesForOutput.Add(item.OutputFile, splittedList);
            }
            splittedList.Add(new FileListForDomain(domain, outputFiles));
        }

        /// <summary>
        /// True only when the previous domain status has this phase, marked finished with SUCCESS.
        /// A null status, a missing phase or any other result gives false.
        /// </summary>
        private bool CanSkipFeedExportPhase(ExportStatusForDomain prevDomainStatus, ExportPhase phase)
        {
            if (prevDomainStatus != null)
            {
                ExportStatusForPhase prevPhaseStatus = prevDomainStatus.FindStatusForPhase(phase);
                if (prevPhaseStatus != null)
                {
                    if (prevPhaseStatus.IsFinished && prevPhaseStatus.Result == EnumFinishState.SUCCESS)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// "bydomain" is resolved through getFilterByCategoryUIDByDomain and written back into
        /// LevelTextID. An empty resolution returns true with root null, and the caller then uses
        /// the tree root. False is returned only when the level is missing or its lookup throws and
        /// SkipOnLevelMissing is set. Otherwise a missing level also ends as true with root null.
        /// </summary>
        private bool setupRootLevel(SettingItem item, BusinessCore core, string domain, out Level root)
        {
            root = null;
            if (!string.IsNullOrEmpty(item.LevelTextID))
            {
                if (item.LevelTextID.ToLower() == "bydomain")
                {
                    item.LevelTextID = getFilterByCategoryUIDByDomain(domain, core);
                    if (string.IsNullOrEmpty(item.LevelTextID))
                        return true;
                }
                try
                {
                    root = core.GetLevelByExternalID(item.LevelTextID);
                    if (root == null && item.SkipOnLevelMissing)
                        return false;
                }
                catch (Exception ex)
                {
                    if (item.SkipOnLevelMissing)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Directory.GetFiles returns full paths of the files in the target file's folder that
        /// match GetFileMaskForSplit, so they compare against the new split output by full path.
        /// </summary>
        private List<string> GetPrevSplittedFiles(string fileName, string domain)
        {
            string folder = Path.GetDirectoryName(fileName);
            string fileMask = GetFileMaskForSplit(fileName, domain);
            string[] files = Directory.GetFiles(folder, fileMask);
            return new List<string>(files);
        }

        /// <summary>
        /// "bydomain" tries the domain's entry currency first, then the preferred currencies, which
        /// default from the global feed settings. False is returned only when a resolved code gives
        /// no usable enabled currency and SkipOnCurencyMissing is set.
        /// </summary>
        private bool setupCurrency(SettingItem item, BusinessCore core, string domain)
        {
            string currencyCode = item.CurrencyCode;
            if (!string.IsNullOrEmpty(currencyCode) && currencyCode.ToLower() == "bydomain")
            {
                if (string.IsNullOrEmpty(item.PreferredCurrencies))
                    item.PreferredCurrencies = core.XmlFeedSettings.PreferredCurrenciesByDomain;
                currencyCode = getEntryCurrencyCodeByDomain(domain, core);
                if (string.IsNullOrEmpty(currencyCode) && !string.IsNullOrEmpty(item.PreferredCurrencies))
                {
                    currencyCode = getPreferredCurrencyCodeByDomain(item, domain, core);
                }
            }
            //reset
            core.PriceModule.ActiveCurrency = core.ActiveLanguage.Currency;
            // Before this the active currency is reset to the active language's currency, so an
            // empty code keeps the language's currency and no previous domain's choice leaks in.
            if (!string.IsNullOrEmpty(currencyCode))
            {
                try
                {
                    core.PriceModule.ActiveCurrency = core.GetCurrency(currencyCode);
                    //nastavenie aj DefaultCurrency nijak nepomohlo (mozno preto ze z toho je pocitane defaultCurrency pre jazyk a toto je asi prepisane)
                    if (!(core.PriceModule.ActiveCurrency != null && IsCurrencyEnabled(core, core.PriceModule.ActiveCurrency.IDCurrency)))
                    {
                        // A currency that is missing or disabled with SkipOnCurencyMissing unset
                        // is not skipped. A null currency then falls back to the default currency
                        // below.
                        if (item.SkipOnCurencyMissing)
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    if (item.SkipOnCurencyMissing)
                        return false;
                }
            }
            // The fallback order is the resolved currency, then the language's currency from the
            // reset, then PriceModule.DefaultCurrency.
            if (core.PriceModule.ActiveCurrency == null)
                core.PriceModule.ActiveCurrency = core.PriceModule.DefaultCurrency;
            // The resolved code is written back, so logs and later context comparisons show the
            // currency actually used instead of "bydomain".
            item.CurrencyCode = core.PriceModule.ActiveCurrency.UniqueID;
            return true;
        }

        /// <summary>
        /// Preferred languages default from the global feed settings even when LangCode is not
        /// "bydomain". "bydomain" tries the domain's entry language first, then the preferred list.
        /// </summary>
        private bool setupLanguage(SettingItem item, BusinessCore core, string domain)
        {
            string langCode = item.LangCode;
            if (string.IsNullOrEmpty(item.PreferredLanguages))
                item.PreferredLanguages = core.XmlFeedSettings.PreferredLanguagesByDomain;
            if (!string.IsNullOrEmpty(langCode) && langCode.ToLower() == "bydomain")
            {
                langCode = getEntryLangCodeByDomain(domain, core);
                if (string.IsNullOrEmpty(langCode) && !string.IsNullOrEmpty(item.PreferredLanguages))
                {
                    langCode = getPreferredLangCodeByDomain(item, domain, core);
                }
            }
            if (!string.IsNullOrEmpty(langCode))
            {
                try
                {
                    core.ActiveLanguage = core.GetLanguageByExtID(langCode);
                    if (!(core.ActiveLanguage != null && IsLanguageEnabled(core, core.ActiveLanguage.IDLanguage)))
                    {
                        //prepise povodny, ktory bol im mozno nedostupny
                        item.LangCode = langCode;
                        // The resolved code is written back before the skip so the SKIPPED log
                        // line shows the language actually tried. Without SkipOnLanguageMissing, a
                        // language that is disabled but found stays active.
                        if (item.SkipOnLanguageMissing)
                            return false;
                    }
                }
                catch
                {
                    // A lookup that throws skips the domain only with SkipOnLanguageMissing.
                    // Otherwise ActiveLanguage keeps whatever value it had, and the fallback below
                    // applies if that is null.
                    if (item.SkipOnLanguageMissing)
                    {
                        item.LangCode = langCode;
                        return false;
                    }
                }
            }
            else
            {
                // With no language code at all, the active profile's default language is used.
                IProfile profile = core.ActiveProfile as IProfile;
                Language defaultLang = profile.DefaultLanguage;
                core.ActiveLanguage = defaultLang;
            }
            // The fallback order is the resolved language, then the profile default, then
            // core.GetDefaultLanguage().
            if (core.ActiveLanguage == null)
            {
                IProfile profile = core.ActiveProfile as IProfile;
                Language defaultLang = profile.DefaultLanguage;
                core.ActiveLanguage = defaultLang;
                if (core.ActiveLanguage == null)
                    core.ActiveLanguage = core.GetDefaultLanguage();
            }
            // The resolved language's UniqueID replaces "bydomain" or the configured code for logs
            // and context comparisons.
            item.LangCode = core.ActiveLanguage.UniqueID;
            return true;
        }
    }
}
