/*
 * Exports one search-engine feed setting item to its output file once for each relevant domain.
 * The shared BusinessCore is configured per domain (language, currency, VAT and target country,
 * SEO domain and scheme, root level). The item's data is then exported to an intermediate XML
 * file, or a file already exported for an equal context is reused. That file is optionally
 * filtered by department, transformed with the item's XSLT template into OutputFile + ".tmp", has
 * the "$DOMAIN_NAME" placeholder replaced, is moved to a per-domain file and is split when needed.
 * Phase statuses from the previous run (prevStatus) decide which phases can be skipped. The fields
 * _exportedFiles, _splittedFilesForOutput and _itemsCountsInFiles carry exported files, split
 * lists and counts from one domain or item to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Xsl;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /*!
      \ingroup Nastaveni
      \brief třída obsahující nastavení a přepínače jednotlivých formátů exportu
  */
    public partial class SearchEngineSettings
    {
      /// <summary>
      /// Returns a FeedExportResult holding one DomainFeedExportResult for each domain that gets
      /// past setup, and records progress in currentStatus as it goes. Exceptions thrown inside the
      /// main try are not rethrown; they end in FS_FAILURE with a message naming lastPhase, and the
      /// loop over the remaining domains stops.
      /// </summary>
      internal async Task<FeedExportResult> ExportXmlForEngineAsync(
        BusinessCore core,
        IFriendlyFilterTranslator friendlyFilterTranslator,
        SettingItem aItem,
        DateTime Created,
        Misc.Logging.ILogger fileLog,
        SearchEngineExportStatus currentStatus,
        SearchEngineExportStatus prevStatus,
        bool fullExport,
        bool onlySmallChange,
        IAbortableAction actionRegistration
        )
      {
        FeedExportResult mainExportResult = new FeedExportResult();
        mainExportResult.ObjectType = aItem.Type;
        mainExportResult.ItemName = aItem.Name;
        // Only the name part is kept, so "C:\feeds\shop.xml" is reported as "shop.xml".
        mainExportResult.FileName = Path.GetFileName(aItem.OutputFile);

        EnumFinishState result = EnumFinishState.fsNone;
        DomainFeedExportResult domainExportResult = null;

        // lastPhase is updated before each step that can throw, so the catch block can report for
        // example "... in phase splitting output file".
        string lastPhase = string.Empty;
        DateTime startTime = DateTime.Now;

        try
        {
          core.XmlFeedMode = aItem.FeedMode; //remove illegal characters from xml names (might not begin with number etc.)

          // With SkipOutputFileIfExists set and the output already on disk, no domain is processed
          // at all. This early return, like the later ones, bypasses the final Result and
          // FullDuration assignments at the end of the method.
          if (aItem.SkipOutputFileIfExists)
          {
            if (File.Exists(aItem.OutputFile))
            {
              currentStatus.Result = EnumFinishState.FS_SKIPPED;
              mainExportResult.Result = EnumFinishState.FS_SKIPPED;
              return mainExportResult;
            }
          }

          List<string> domains = await getDomainsAsync(core, aItem, fileLog);
          if (fileLog!=null) fileLog.Write($"XML Feed: \"{aItem.Name}\" relevant domains: {String.Join(", ", domains)}");

          bool allSkipped = true;
          bool isFirstDomain = true;
          foreach (string domain in domains)
          {
            // Reset on every pass so the catch block marks only the domain currently in progress,
            // not one that finished earlier.
            domainExportResult = null;
            bool domainWasFinished = false;
            lastPhase = "setup for domain " + domain;

            ExportStatusForDomain domainStatus = await currentStatus.StartForDomainAsync(domain);
            ExportStatusForDomain prevDomainStatus = null;
            if (prevStatus != null)
            {
              // domainWasFinished is true only when the previous run finished this domain with
              // FS_ALLOK. It later decides whether a missing .tmp file forces the transformation
              // to run.
              prevDomainStatus = prevStatus.FindDomainStatus(domain);
              if (prevDomainStatus != null)
                domainWasFinished = prevDomainStatus.IsFinished && prevDomainStatus.Result == EnumFinishState.FS_ALLOK;
            }


            // Each domain works on a clone of aItem, and the setup calls below write resolved
            // values (Domain, LangCode, CurrencyCode, LevelTextID) into this clone.
            SettingItem item = (SettingItem)aItem.Clone();
            // More than one domain forces multi-domain mode. A single-domain item is bound to the
            // concrete domain instead.
            item.MultiDomain = item.MultiDomain || domains.Count > 1;
            if (!item.MultiDomain) item.Domain = domain;
            if (fileLog!=null) fileLog.Write($"XML Feed: \"{aItem.Name}\" START for domain: {domain}");

            // Language must be set up before currency, because setupCurrency starts from
            // core.ActiveLanguage.Currency. A skipped domain leaves allSkipped unchanged and gets
            // no DomainFeedExportResult.
            if (!setupLanguage(item, core, domain))
            {
              if (fileLog != null) fileLog.Write($"XML Feed: \"{aItem.Name}\" SKIPPED for domain: {domain}, language: {item.LangCode}");
              await domainStatus.SetFinishedAsync(EnumFinishState.FS_SKIPPED);
              continue;
            }

            if (!setupCurrency(item, core, domain))
            {
              await domainStatus.SetFinishedAsync(EnumFinishState.FS_SKIPPED);
              if (fileLog != null) fileLog.Write($"XML Feed: \"{aItem.Name}\" SKIPPED for domain: {domain}, currency: {item.CurrencyCode}");
              continue;
            }

            // The previous default country is kept and passed on to ExportDataToXmlAsync. A failed
            // or null lookup leaves core.DefaultCountry unchanged.
            Country oldDefCountry = core.DefaultCountry;
            if (!string.IsNullOrEmpty(item.VATCountryCode))
            {
              try
              {
                Country vatCountry = core.GetCountry(item.VATCountryCode);
                if (vatCountry != null)
                {
                  core.DefaultCountry = vatCountry;
                }
              }
              catch (Exception ex)
              {

              }
            }
            // Same pattern for the price module's target country: the old value is passed to the
            // data export, and an unknown code keeps the current target.
            Country oldTargetCountry = core.PriceModule.TargetCountry;
            if (!string.IsNullOrEmpty(item.TargetCountryCode))
            {
              try
              {
                Country targetCountry = core.GetCountry(item.TargetCountryCode);
                if (targetCountry != null)
                {
                  core.PriceModule.TargetCountry = targetCountry;
                }
              }
              catch (Exception ex)
              {

              }
            }

            //Hack - focl řešení, kdy musíme docilit, aby tato specielní fce byla jen pro daný engine
            core.DomainForSEO = domain;
            // In multi-domain mode links are generated with the "$DOMAIN_NAME" placeholder, and
            // the placeholder is replaced with the real domain after the transformation.
            if (item.MultiDomain) core.DomainForSEO = "$DOMAIN_NAME";
            string domainName = domain;
            core.SchemeForSeo = "http";
            if (!string.IsNullOrEmpty(domainName))
            {
              // If the friendly URL manager redirects the domain elsewhere, the redirect target is
              // used as domainName for the XSLT parameter, the HTTPS check and the replacement.
              // The domain itself still names the per-domain files.
              string redirectToDomain = core.FriendlyUrlManager.GetTargetDomain("http://" + domainName);
              if (!string.IsNullOrEmpty(redirectToDomain) && redirectToDomain != null)
                domainName = redirectToDomain;
              if (core.FriendlyUrlManager.IsRequiredHTTPS(domainName))
                core.SchemeForSeo = "https";
            }
            Level root;
            // False only when the configured level is missing and SkipOnLevelMissing is set. A
            // true result with a null root means the whole category tree is exported.
            if (!setupRootLevel(item, core, domain, out root))
            {
              await domainStatus.SetFinishedAsync(EnumFinishState.FS_SKIPPED);
              continue;
            }

            // Overrides the item's FeedMode set at the start of the method; from here on the core
            // always runs in XML feed mode.
            core.XmlFeedMode = true;//remove illegal characters from xml names (might not begin with number etc.)
            core.NoWatermarking = item.NoWatermarking;
            BaseExportContext currentContext = BaseExportContext.Create(core);

            // Falls back to the tree root and stores its UniqueID in the item, so the context
            // comparison and the export both see a concrete level.
            if (root == null)
            {
              root = core.GetLevelRoot();
              item.LevelTextID = root.UniqueID;
            }

            // Reached only after language, currency and root level all succeeded, so one processed
            // domain is enough to make the overall result FS_ALLOK.
            allSkipped = false;

            SettingItem gItem = null;
            // Looks for an intermediate XML already exported by an earlier domain or item whose
            // IsEqualContext accepts this item and context. A hit avoids a second data export.
            ExportedFile alreadyExportedFile = _exportedFiles.Find((exportedFile) => exportedFile.IsEqualContext(
              item, currentContext
              ));
            if (alreadyExportedFile != null) gItem = alreadyExportedFile.SettingItem;

            //next phase
            ExportStatusForPhase phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.ExportData);
            domainExportResult = new DomainFeedExportResult();
            mainExportResult.DomainReports.Add(domainExportResult);
            domainExportResult.DomainName = domain;
            domainExportResult.Result = EnumFinishState.fsNone;
            domainExportResult.Lang = currentContext.LangCode;
            domainExportResult.Currency = currentContext.CurrencyCode;

            // -1 marks an unknown item count until an export or a reused file supplies one. This
            // value is passed to the split decision.
            int itemsCountInFile = -1;
            string tempFile = null;


            if (gItem == null)
            {
              string domainForExport = core.DomainForSEO;
              if (string.IsNullOrEmpty(domainForExport)) domainForExport = domainName;
              if (!item.MultiDomain) item.Domain = domainForExport;

              //next phase
              bool skipExportData = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.ExportData);
              if (skipExportData && prevDomainStatus != null)
              {
                if (item.LastExportTemplateChange > prevDomainStatus.DateStarted)
                  skipExportData = false;
              }
              if (!skipExportData) domainExportResult.Phases.Add(FeedExportPhaseEnum.XML_EXPORT);

              lastPhase = "export data for domain " + domain;
              // Receives the previous default and target countries, which were saved before this
              // domain overrode them on the core.
              ExportedFile exportedFile = await ExportDataToXmlAsync(
                core, friendlyFilterTranslator, domainForExport, Created, fileLog, item, oldDefCountry, oldTargetCountry, root, currentContext, skipExportData, fullExport, onlySmallChange, actionRegistration
                );

              domainExportResult.Result = EnumFinishState.FS_ALLOK;
              domainExportResult.ExportDuration = exportedFile.ExportDuration;
              domainExportResult.UpdateDuration = exportedFile.UpdateDuration;
              domainExportResult.RemovedCount = exportedFile.RemovedCount;
              domainExportResult.IsSkippedBigChange = exportedFile.SkippedBigChange;
              domainExportResult.IsDiff = exportedFile.DifExport;
              domainExportResult.NoDiffReason = exportedFile.NoDiffReason;
              // For a differential export the reported count is the number of changed items;
              // FullCount always holds the full item count.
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
              // A skipped big change ends the whole export at once, with the remaining domains
              // unprocessed, and returns FS_SKIPPED.
              if (exportedFile.SkippedBigChange)
              {
                currentStatus.SkippedBigChange = true;
                domainStatus.SkippedBigChange = true;
                mainExportResult.Result = EnumFinishState.FS_SKIPPED;
                return mainExportResult;
              }

              if (!BusinessCore.IsXmlExportCancelling() 
                || (actionRegistration != null && actionRegistration.IsAbortRequested()))
              {
                if (skipExportData)
                {
                  mainExportResult.Result = EnumFinishState.FS_SKIPPED;
                  // A skipped data phase takes its count from the "ExportedCount" that the
                  // previous run stored for this phase. The default -1 means nothing was stored,
                  // and then the file's own ItemsCount is kept.
                  int exportedCount = prevDomainStatus
                    .GetIntDataForPhase(ExportPhase.ExportData, "ExportedCount", -1);
                  if (exportedCount != -1)
                  {
                    exportedFile.ItemsCount = exportedCount;
                  }
                }
                else
                  mainExportResult.Result = EnumFinishState.FS_ALLOK;
                // Registering the file lets later domains or items with an equal context reuse it
                // instead of exporting again.
                _exportedFiles.Add(exportedFile);
              }
              else
              {
                phaseStatus.Result = EnumFinishState.FS_FAILURE;
                mainExportResult.Result = EnumFinishState.FS_FAILURE;
                return mainExportResult;
              }

              // From here the reuse path and the fresh-export path continue the same way with
              // tempFile and itemsCountInFile.
              itemsCountInFile = exportedFile.ItemsCount;
              tempFile = exportedFile.XmlFileName;
            }
            else
            {
              // The reused path records no XML_EXPORT phase and marks the domain report as reused.
              domainExportResult.Result = EnumFinishState.FS_ALLOK;
              domainExportResult.IsReused = true;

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



              if (fileLog!=null) fileLog.Write(String.Format("..XML Feed: \"{0}\" Already EXPORTED with domain: {1}, lang: {2}, currency: {3}, to file: {4}",
                item.Name, domainName, item.LangCode, item.CurrencyCode, tempFile));
            }
            // Stored so that a later run that skips this phase can read the count back.
            phaseStatus.SetData("ExportedCount", itemsCountInFile);
            await phaseStatus.SetFinishedAsync(mainExportResult.Result);

            // Checked after each expensive step. The global cancelled flag is set so other exports
            // notice it, and the method returns without running the remaining domains.
            if (BusinessCore.IsXmlExportCancelling() 
              ||  (actionRegistration != null && actionRegistration.IsAbortRequested()))
            {
              BusinessCore.SetXmlExportCancelled();
              domainStatus.Result = EnumFinishState.FS_FAILURE;
              mainExportResult.Result = EnumFinishState.FS_FAILURE;
              domainStatus.Message = "Manual abort requested";
              return mainExportResult;
            }


            // When a department is set, the intermediate XML is narrowed to it first. tempFile
            // then points to the filtered file returned by FilterXmlFileByDepartmentAsync.
            if (!string.IsNullOrEmpty(item.DepartmentTextID))
            {
              //jeste je treba prefiltrovat podle departmentu
              if (fileLog!=null) fileLog.Write("..filtering xml by DepartmentTextID=" + item.DepartmentTextID);
              actionRegistration.StartPhase($"XML Feed \"{item.Name}\": FILTERING by department {item.DepartmentTextID}, lang: {item.LangCode}, currency: {item.CurrencyCode}");
              domainExportResult.Phases.Add(FeedExportPhaseEnum.FILTERING);
              DateTime filterStartTime = DateTime.Now;
              lastPhase = "filtering by department for domain " + domain;
              tempFile = await FilterXmlFileByDepartmentAsync(tempFile, item.DepartmentTextID);
              domainExportResult.FilterDuration = DateTime.Now - filterStartTime;

              if (BusinessCore.IsXmlExportCancelling()
                || (actionRegistration != null && actionRegistration.IsAbortRequested()))
              {
                BusinessCore.SetXmlExportCancelled();
                domainStatus.Result = EnumFinishState.FS_FAILURE;
                mainExportResult.Result = EnumFinishState.FS_FAILURE;
                return mainExportResult;
              }
            }


            phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.Transform);
            // The transformation may be skipped only when the previous run finished it with
            // FS_ALLOK and neither the item's LastTemplateChange nor the template file's write
            // time is later than that run's start.
            bool skipTransformation = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.Transform);
            if (skipTransformation && prevDomainStatus != null)
            {
              if (item.LastTemplateChange > prevDomainStatus.DateStarted)
                skipTransformation = false;
            }

            //esxtract part
            XslCompiledTransform xsl = new XslCompiledTransform();
            XmlWriterSettings OutputSettings = new XmlWriterSettings();
            OutputSettings.Encoding = Encoding.UTF8;
            OutputSettings.OmitXmlDeclaration = false;
            string ext = Path.GetExtension(item.OutputFile);
            // Path.GetExtension includes the dot, so ".csv" and ".txt" outputs are written as
            // fragments, with no XML declaration and no indentation. Every other extension gets an
            // indented XML document.
            if (ext.ToLower() == "csv" || ext.ToLower() == ".csv" || ext.ToLower() == ".txt" || ext.ToLower() == "txt")
            {
              OutputSettings.ConformanceLevel = ConformanceLevel.Auto;
              OutputSettings.OmitXmlDeclaration = true;
            }
            else
            {
              OutputSettings.Indent = true;
              OutputSettings.IndentChars = "  ";
            }
            XsltSettings xsltSettings = new XsltSettings();
            // Scripts and document() are enabled because templates may embed script code or read
            // other files.
            xsltSettings.EnableScript = true;
            xsltSettings.EnableDocumentFunction = true;
            if (skipTransformation && prevDomainStatus != null)
            {
              //kdyby šablona byla nová, nemůžem přeskakovat
              DateTime templateTime = File.GetLastWriteTime(item.TransformTemplate);
              if (templateTime > prevDomainStatus.DateStarted)
              {
                skipTransformation = false;
                if (fileLog!=null) fileLog.Write("..CANNOT SKIP TRANSFORMation, XSLTemplate was changed");
              }
            }
            lastPhase = "xsl transformation with template " + Path.GetFileName(item.TransformTemplate) + " for domain " + domain;
            // The template is loaded even when the transformation is skipped, so an unreadable
            // template still fails the domain.
            xsl.Load(item.TransformTemplate, xsltSettings, null);

            XsltArgumentList xslArgs = new XsltArgumentList();

            //priplaceni param do hr.xml
            if (!string.IsNullOrEmpty(item.XsltParams))
            {
                // XsltParams is a ';'-separated list. SplitNameValue turns each entry into a name
                // at index 0 and a value at index 1, added in the empty namespace.
                string[] xsltParams = item.XsltParams.Split(';');

                foreach(string param in xsltParams)
                {
                    string[] nv = Misc.General.StaticFunctions.SplitNameValue(param);
                    string paramName = nv[0];
                    string paramValue = nv[1];

                    xslArgs.AddParam(paramName, string.Empty, paramValue);
                }
            }
            
            //priplaceni Domain Name Parametru
            xslArgs.AddParam("DOMAIN_NAME", string.Empty, domainName);
            
            //pokud mam seznam splitted souboru, tak je priradim jako XSLT parametry
            if (_splittedFilesForOutput.Count > 0)
              addParamsWithSplittedFiles(xslArgs, _splittedFilesForOutput);

            // An extension object, when present, is exposed under "urn:custFuncts" so template
            // code can call its methods.
            object xsltObject = GetXsltArgsObject(item, core);
            string tmpOutputFile = item.OutputFile + ".tmp";
            // Even a skippable transformation must run when the previous run did not finish this
            // domain successfully and no .tmp output remains to reuse.
            if (skipTransformation)
            {
              //kvuli refreshum je problem, ze priste nefunguje skipTransformation, protoze jsme zadali fullExport, takze jedno z kritickych mist je, ze priste nemame tempFile
              if (!domainWasFinished && !File.Exists(tmpOutputFile)) skipTransformation = false;
            }
            if (xsltObject != null) xslArgs.AddExtensionObject("urn:custFuncts", xsltObject);

            try
            {
              if (!skipTransformation)
              {
                domainExportResult.Phases.Add(FeedExportPhaseEnum.TRANSFORMATION);
                // Output goes to OutputFile + ".tmp" and is moved to its final name only after the
                // later steps succeed.
                using (XmlWriter myWriter = XmlWriter.Create(tmpOutputFile, OutputSettings))
                {
                  if (fileLog!=null) fileLog.Write(String.Format("..TRANSFORMing {0} to {1} with template: {2}", tempFile, tmpOutputFile, item.TransformTemplate));
                  actionRegistration.StartPhase($"XML Feed \"{item.Name}\": TRANSFORM with template {Path.GetFileName(item.TransformTemplate)}, lang: {item.LangCode}, currency: {item.CurrencyCode}");
                  xsl.Transform(tempFile, xslArgs, myWriter);
                }
              }
              else
              {
                if (fileLog != null) fileLog.Write(String.Format("..SKIPPING TRANSFORMing {0} to {1} with template: {2}", tempFile, tmpOutputFile, item.TransformTemplate));
              }
            }
            catch (XmlException ex1)
            {
              // On malformed XML the disabled characters are removed from the source and the
              // transform runs once more. If nothing was removed, the error is rethrown and the
              // export fails.
              if (await removeDisabledCharsInFileAsync(tempFile))
              {
                if (fileLog!=null) fileLog.Write(String.Format("..removed disabled chars, again transforming {0} to {1}", tempFile, tmpOutputFile));
                using (XmlWriter myWriter = XmlWriter.Create(tmpOutputFile, OutputSettings))
                {
                  xsl.Transform(tempFile, xslArgs, myWriter);
                }
              }
              else
                throw;
            }
            // Measured from the phase start, so the duration also covers template loading and
            // argument setup.
            domainExportResult.TransformDuration = DateTime.Now - phaseStatus.DateStarted;
            if (!skipTransformation)
              await phaseStatus.SetFinishedAsync();
            else
              await phaseStatus.SetFinishedAsync(EnumFinishState.FS_SKIPPED);
            //transform part

            if (File.Exists(tmpOutputFile))
            {
              //replacing domain name
              List<string> cleanUpFiles = new List<string>();

              //rename output acording domain
              if (currentContext.Domain == "$DOMAIN_NAME" || (alreadyExportedFile != null && alreadyExportedFile.Domain == "$DOMAIN_NAME"))
              {
                //replacing domain name

                domainExportResult.Phases.Add(FeedExportPhaseEnum.DOMAIN_REPLACING);

                //next phase
                phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.ReplaceDomain);
                // Replacement is skipped when the previous run finished it with FS_ALLOK. In that
                // case tmpOutputFile keeps its path.
                bool skipReplacing = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.ReplaceDomain);

                if (!skipReplacing)
                {
                  //toto zatim bere ohledem jen na search values, neuvažuje den$DOMAIN_NAME v dalších tagech
                  lastPhase = "replacing domain name with domain " + domainName;
                  if (fileLog!=null) fileLog.Write("..replacing $DOMAIN_NAME with " + domainName + " in file " + tmpOutputFile);
                  actionRegistration.StartPhase($"XML Feed \"{item.Name}\": REPLACE $DOMAIN_NAME with {domainName}, lang: {item.LangCode}, currency: {item.CurrencyCode}");
                  // ReplaceDomainNameInFileAsync returns a new path, so the original .tmp file is
                  // queued for deletion at the end of this domain.
                  if (cleanUpFiles.IndexOf(tmpOutputFile) == -1) cleanUpFiles.Add(tmpOutputFile);
                  bool isSecure = core.FriendlyUrlManager != null && core.FriendlyUrlManager.IsRequiredHTTPS(domainName);
                  tmpOutputFile = await ReplaceDomainNameInFileAsync(tmpOutputFile, domainName, domain, isSecure);
                  if (fileLog!=null) fileLog.Write("..Finished replacing $DOMAIN_NAME with " + domainName + " to the file: " + tmpOutputFile);
                  await phaseStatus.SetFinishedAsync();
                }
                else
                {
                  if (fileLog != null) fileLog.Write("..SKIPPED replacing $DOMAIN_NAME to the file: " + tmpOutputFile);
                  await phaseStatus.SetFinishedAsync(EnumFinishState.FS_SKIPPED);
                }
                // Measured from the replace phase start whether or not the replacement ran.
                domainExportResult.DomainReplaceDuration = DateTime.Now - phaseStatus.DateStarted;
              }

              //rename eventually
              string targetFileForDomain = item.OutputFile;
              // Per-domain file name: OutputFile "feed.xml" with domain "shop.cz" becomes
              // "feed.xml_shop.cz.xml".
              targetFileForDomain = targetFileForDomain + "_" + domain + ".xml";
              if (tmpOutputFile != targetFileForDomain)
              {
                // File.Move fails if the destination exists, so an old per-domain file is deleted
                // first.
                if (File.Exists(targetFileForDomain))
                {
                  File.Delete(targetFileForDomain);

                }
                File.Move(tmpOutputFile, targetFileForDomain);

                //test jestli mam soubor, domain nezanarazuj, protoze ma byt nezavisly na domene
                 if (isFirstDomain)
                {
                  // Only the first domain that reaches this point also fills the plain OutputFile,
                  // so the file name stays independent of the domain.
                  lastPhase = "copying to domain-invariant output file";
                  if (File.Exists(item.OutputFile)) File.Delete(item.OutputFile);
                  File.Copy(targetFileForDomain, item.OutputFile);
                }


              }

              // The split decision also receives the item count, which can still be -1 when it is
              // unknown.
              if (isNeedToSplit(item, itemsCountInFile, targetFileForDomain))
              {
                lastPhase = "splitting output file";
                domainExportResult.Phases.Add(FeedExportPhaseEnum.SPLITTING_OUTPUT);

                //next phase
                phaseStatus = await domainStatus.StartPhaseAsync(ExportPhase.SplitFile);
                if (fileLog!=null) fileLog.Write(String.Format("XML Feed: {0} SPLITTING file: {4} (domain: {1}, lang: {2}, currency: {3})",
                  item.Name, domainName, item.LangCode, item.CurrencyCode, targetFileForDomain));
                actionRegistration.StartPhase($"XML Feed \"{item.Name}\": SPLIT file: {Path.GetFileName(targetFileForDomain)} (domain: {domainName}, lang: {item.LangCode}, currency: {item.CurrencyCode})");

                //priprava na mazani soubor pro starsi domainu, ktere uz se nevyskytujou
                List<string> prevSplittedFiles = GetPrevSplittedFiles(targetFileForDomain, domain);
                // Splits by the item's size and item-count limits using ResultRecordXPath. Split
                // files left from earlier runs that are not among the new outputs are deleted in
                // the cleanup below.
                List<string> outputFiles = await SplitXmlFileAsync(targetFileForDomain, domain,
                  item.LimitMaxSize, item.LimitMaxItemsCount, item.ResultRecordXPath);

                //udrzime jen ke budouci smazani
                List<string> outdatedSplittedFiles = prevSplittedFiles
                .Where((prevFiles) => !outputFiles.Contains(prevFiles))
                .ToList();
                cleanUpFiles.AddRange(outdatedSplittedFiles);
                if (fileLog!=null) fileLog.Write(String.Format("XML Feed: {0} SPLITTED (domain: {1}, lang: {2}, currency: {3}), full file: {4} splitted to {5} files ",
                  item.Name, domainName, item.LangCode, item.CurrencyCode, targetFileForDomain, outputFiles.Count));

                // Split file lists are kept per OutputFile and domain, and are passed as XSLT
                // parameters when later templates are transformed.
                AddToSplittedFilesForOutput(domain, item, outputFiles);

                domainExportResult.SplittingDuration = DateTime.Now - phaseStatus.DateStarted;
                phaseStatus.Result = EnumFinishState.FS_ALLOK;
                await phaseStatus.SetFinishedAsync();
              }
              else
              {
                // An unsplit per-domain file is registered as a one-file list, so templates that
                // read the lists see it too.
                if (targetFileForDomain != item.OutputFile)
                {
                  AddToSplittedFilesForOutput(domain, item, targetFileForDomain);
                }
              }

              //cleanup
              foreach (string fileToDelete in cleanUpFiles)
              {
                if (File.Exists(fileToDelete))
                  File.Delete(fileToDelete);
              }
            }

            // Reached for every domain that got past setup, even when no .tmp output existed to
            // move.
            await domainStatus.SetFinishedAsync();
            //statistic
            if (domainExportResult != null) domainExportResult.FullDuration = DateTime.Now - domainStatus.DateStarted;

            allSkipped = false;
            // Clearing isFirstDomain ensures that only one domain writes the domain-invariant
            // OutputFile.
            isFirstDomain = false;

            //cleanup
            prevDomainStatus = null;
            root = null;
            gItem = null;
          }
          // FS_SKIPPED only when no domain got past setup, including an empty domain list.
          if (!allSkipped) result = EnumFinishState.FS_ALLOK;
          else result = EnumFinishState.FS_SKIPPED;
          await currentStatus.SetFinishedAsync(result);
        }
        catch (Exception ex)
        {
          // The exception is kept in _LastException, and the template path is attached to its Data
          // for whoever inspects it.
          _LastException = ex;
          if (ex.Data != null) ex.Data["XsltTemplate"] = aItem.TransformTemplate;
          if (domainExportResult != null)
          {
            domainExportResult.Result = EnumFinishState.FS_FAILURE;
            domainExportResult.Message = ex.Message + " in phase " + lastPhase;
          }
          result = EnumFinishState.FS_FAILURE;
          mainExportResult.Message = ex.Message + " in phase " + lastPhase;
          currentStatus.Message = mainExportResult.Message;
        }
        // Overwrites any per-domain value written into mainExportResult.Result during the loop
        // with the overall outcome.
        mainExportResult.Result = result;
        mainExportResult.FullDuration = DateTime.Now - startTime;
        return mainExportResult;
      }

      /// <summary>
      /// Wraps a single output file in a list for the list overload.
      /// </summary>
      private void AddToSplittedFilesForOutput(string domain, SettingItem item, string outputFile)
      {
        List<string> files = new List<string>();
        files.Add(outputFile);
        AddToSplittedFilesForOutput(domain, item, files);
      }
      /// <summary>
      /// Lists are keyed by the item's OutputFile, so several domains of one item accumulate under
      /// one key, one FileListForDomain each. Adding the same domain twice creates a second entry.
      /// </summary>
      private void AddToSplittedFilesForOutput(string domain, SettingItem item, List<string> outputFiles)
      {
        List<FileListForDomain> lst;
        if (_splittedFilesForOutput.ContainsKey(item.OutputFile))
        {
          lst = _splittedFilesForOutput[item.OutputFile];
        }
        else
        {
          lst = new List<FileListForDomain>();
          _splittedFilesForOutput.Add(item.OutputFile, lst);
        }
        lst.Add(new FileListForDomain(domain, outputFiles));
      }


      /// <summary>
      /// True only when the previous run has a status for this phase that is finished with
      /// FS_ALLOK. A null previous status or a missing phase always means the phase must run.
      /// </summary>
      private bool CanSkipFeedExportPhase(
        ExportStatusForDomain prevDomainStatus, ExportPhase phase)
      {
        if (prevDomainStatus != null)
        {
          ExportStatusForPhase phaseStatus = prevDomainStatus.FindStatusForPhase(phase);
          if (phaseStatus != null)
          {
            if (phaseStatus.IsFinished && phaseStatus.Result == EnumFinishState.FS_ALLOK)
              return true;
          }
        }
        return false;
      }

      /// <summary>
      /// "bydomain" replaces LevelTextID with the category found for the domain. If none is found
      /// the method returns true with a null root, so the whole catalog is exported. A level that
      /// is missing or throws on lookup returns false only with SkipOnLevelMissing; otherwise root
      /// stays null.
      /// </summary>
      private bool setupRootLevel(SettingItem item, BusinessCore core, string domain, out Level root)
      {
        root = null;

        if (!string.IsNullOrEmpty(item.LevelTextID))
        {
          //kdyz mam nastaveno abych si hledal kategroii podle DOMAIN
          if (item.LevelTextID.ToLower() == "bydomain")
          {
            item.LevelTextID = getFilterByCategoryUIDByDomain(domain, core);
            if (string.IsNullOrEmpty(item.LevelTextID))
              return true;//pokud nemam priscipadnou kategorii, tak ji nechame celou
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
      /// Lists files in the output's folder that match the split mask for this domain, which are
      /// the split results of earlier runs.
      /// </summary>
      private List<string> GetPrevSplittedFiles(string fileName, string domain)
      {
        string folder = Path.GetDirectoryName(fileName);
        string mask = GetFileMaskForSplit(fileName, domain);

        string[] prevSplittedFiles = Directory.GetFiles(folder, mask);
        return new List<string>(prevSplittedFiles);
      }


      /// <summary>
      /// With "bydomain", the entry currency for the domain is tried first, then the
      /// preferred-currency list, which defaults to the core's XML feed setting. Resolved codes
      /// that are unknown or disabled return false only with SkipOnCurencyMissing.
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

        //setup currency
        core.PriceModule.ActiveCurrency = core.ActiveLanguage.Currency;
        // An empty code keeps the active language's currency set just before this block.
        if (!string.IsNullOrEmpty(currencyCode))
        {
          try
          {
            core.PriceModule.ActiveCurrency = core.GetCurrency(currencyCode);
            if (!(core.PriceModule.ActiveCurrency != null && IsCurrencyEnabled(core, core.PriceModule.ActiveCurrency.IDCurrency)))
            {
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
        // Covers a null language currency or a null lookup when skipping is off, so ActiveCurrency
        // is never null before UniqueID is read below.
        if (core.PriceModule.ActiveCurrency == null)
          core.PriceModule.ActiveCurrency = core.PriceModule.DefaultCurrency;

        // The resolved code replaces "bydomain" or an empty code in the item, so logs, reports and
        // context comparison see the real currency.
        item.CurrencyCode = core.PriceModule.ActiveCurrency.UniqueID;
        return true;
      }

      /// <summary>
      /// Unlike currency, the preferred-language list is defaulted from the core's feed settings
      /// whatever LangCode holds. On a skip, LangCode is set to the attempted code so the caller's
      /// log can show it.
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

        //setup language
        if (!string.IsNullOrEmpty(langCode))
        {
          try
          {
            // A lookup that throws is handled like a missing or disabled language.
            core.ActiveLanguage = core.GetLanguageByExtID(langCode);
            if (!(core.ActiveLanguage != null && IsLanguageEnabled(core, core.ActiveLanguage.IDLanguage)))
            {
              if (item.SkipOnLanguageMissing)
              {
                item.LangCode = langCode;
                return false;
              }
            }
          }
          catch
          {
            if (item.SkipOnLanguageMissing)
            {
              item.LangCode = langCode;
              return false;
            }
          }
        }
        else
          core.ActiveLanguage = (core.ActiveProfile as LayoutModule.Profile).DefaultLanguage;
        // Fallback order: the active profile's default language, then the core's global default
        // language.
        if (core.ActiveLanguage == null)
        {
          core.ActiveLanguage = (core.ActiveProfile as LayoutModule.Profile).DefaultLanguage;
          if (core.ActiveLanguage == null)
            core.ActiveLanguage = core.GetDefaultLanguage();
        }

        // Writes the resolved language back into the item, for the same reason as the currency
        // code.
        item.LangCode = core.ActiveLanguage.UniqueID;
        return true;
      }


      /// <summary>
      /// PreferredLanguages is a ';'-separated list of domain-mask and language pairs. The first
      /// entry whose mask matches the domain and whose language exists and is enabled wins. If no
      /// entry qualifies, an empty string is returned and setupLanguage falls back to the profile
      /// default.
      /// </summary>
      private string getPreferredLangCodeByDomain(
        SettingItem settingItem, string domain, BusinessCore core)
      {
        if (!string.IsNullOrEmpty(settingItem.PreferredLanguages))
        {
          string[] langList = settingItem.PreferredLanguages.Split(';');
          foreach (string domainLang in langList)
          {
            //Format oddělovače může být stejný jako u standardního datového exportu kvůli kompatibilitě (tabulky)
            string[] nv = Misc.General.StaticFunctions.SplitNameValue(domainLang);
            string domainMask = nv[0];
            string langExtID = nv[1];
            if (Misc.General.StaticFunctions.MatchDomain(domain, domainMask, true))
            {
              Language language = core.GetLanguageByExtID(langExtID);
              if (language != null && IsLanguageEnabled(core, language.IDLanguage))
                return language.UniqueID;
            }
          }
        }
        return string.Empty;
      }
    }
}
