/*
 * Exports one search-engine feed for each domain of a setting item. For each domain it points the
 * shared core at the right language, currency, VAT country, target country and SEO domain, then
 * builds an intermediate XML export. If an earlier export has an equal context, it reuses that
 * file instead. It then runs an XSLT transform into a temporary file, swaps the domain
 * placeholder, moves the result to the final output and splits it when needed. The current and
 * previous status objects record each domain and phase, so finished phases can be skipped;
 * cancellation is checked between phases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using System.Windows.Forms;
using System.Web;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using Quaretix.InShop.Misc.General;
using System.Text;
using System.Xml.XPath;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.DataExchange.SearchEngines {
	public partial class SearchEngineSettings {

		/// <summary>
		/// Returns Success when at least one domain gets past language, currency and root-level
		/// setup, and Skipped otherwise. Any exception is stored instead of thrown.
		/// </summary>
		internal EnumFinishState ExportXmlForEngine(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, SettingItem aItem, DateTime Created, FileLog fileLog, SearchEngineExportStatus currentStatus, SearchEngineExportStatus prevStatus, bool fullExport, bool onlySmallChange, IAbortableAction actionRegistration) {
			EnumFinishState result = default(EnumFinishState);
			try {
				core.XmlFeedMode = aItem.FeedMode;
				DateTime fileLogStarted = DateTime.Now;

				// When the output already exists, the whole feed is skipped before any domain
				// work, and the status is not marked finished.
				if (aItem.SkipOutputFileIfExists) {
					if (File.Exists(aItem.OutputFile)) {
						currentStatus.Result = EnumFinishState.Skipped;
						return EnumFinishState.Skipped;
					}
				}

				List<string> domains = getDomains(core, aItem);
				bool allDomainSkipped = true;
				
				foreach (string aDomain in domains) {
					// The abort check runs at the start of each domain, so a domain already in
					// progress runs to its next explicit check.
					if (actionRegistration != null && actionRegistration.IsAbortRequested()) {
						currentStatus.Result = EnumFinishState.Cancelled;
						if (fileLog != null) fileLog.Write(string.Format("XML Feed: \"{0}\" ABORT", aItem.Name));
						return EnumFinishState.Cancelled;
					}
					bool domainAlreadyExported = false;
					ExportStatusForDomain domainStatus = currentStatus.StartForDomain(aDomain);
					ExportStatusForDomain prevDomainStatus = null;
					if (prevStatus != null) {
						prevDomainStatus = prevStatus.FindDomainStatus(aDomain);
						// A domain counts as already exported only if its previous run both
						// finished and succeeded; this later decides whether a missing temp file
						// forces a new transform.
						if (prevDomainStatus != null) domainAlreadyExported = (prevDomainStatus.IsFinished && prevDomainStatus.Result == EnumFinishState.Success);
					}

					// Each domain works on a clone, so its domain, language and level changes
					// never leak into aItem. Having more than one domain forces multi-domain mode.
					SettingItem setItem = aItem.Clone();
					setItem.MultiDomain = setItem.MultiDomain || domains.Count > 1;
					if (!setItem.MultiDomain) setItem.Domain = aDomain;

					if (fileLog != null) fileLog.Write(string.Format("XML Feed: \"{0}\" START for domain: {1}", aItem.Name, aDomain));

					Boolean retVal = setupLanguage(setItem, core, aDomain);
					if (!retVal) {
						if (fileLog != null) fileLog.Write(string.Format("XML Feed: \"{0}\" SKIPPED for domain: {1}, language: {2}", aItem.Name, aDomain, setItem.LangCode));
						domainStatus.SetFinished(EnumFinishState.Skipped);
						continue;
					}

					retVal = setupCurrency(setItem, core, aDomain);
					if (!retVal) {
						domainStatus.SetFinished(EnumFinishState.Skipped);
						if (fileLog != null) fileLog.Write(string.Format("XML Feed: \"{0}\" SKIPPED for domain: {1}, currency: {2}", aItem.Name, aDomain, setItem.CurrencyCode));
						continue;
					} 

					int itemsCount;
					string xmlFileName;
					// The core's current default and target countries are captured before being
					// overridden, and are handed to ExportDataToXml. A country lookup that returns
					// null or throws leaves the current value in place.
					Country previousDefaultCountry = core.DefaultCountry;
					if (!string.IsNullOrEmpty(setItem.VATCountryCode)) {
						try {
							Country newDefaultCountry = core.GetCountry(setItem.VATCountryCode);
							if (newDefaultCountry != null) {
								core.DefaultCountry = newDefaultCountry;
							}
						} catch (Exception) {
						}
					}
					Country previousTargetCountry = core.PriceModule.TargetCountry;
					if (!string.IsNullOrEmpty(setItem.TargetCountryCode)) {
						try {
							Country newTargetCountry = core.GetCountry(setItem.TargetCountryCode);
							if (newTargetCountry != null) {
								core.PriceModule.TargetCountry = newTargetCountry;
							}
						} catch (Exception) {
						}
					}

					core.DomainForSEO = aDomain;

					// In multi-domain mode the SEO domain is the placeholder "$DOMAIN_NAME", and
					// the real domain is written into the transformed file later.
					if (setItem.MultiDomain) core.DomainForSEO = "$DOMAIN_NAME";
					string aDomainForLinks = aDomain;
					// An empty domain falls back to getCurrentDomain for building links.
					if (string.IsNullOrEmpty(aDomainForLinks)) aDomainForLinks = getCurrentDomain();

					// using non www version of domain so using SEO URLs works

					if (!string.IsNullOrEmpty(aDomainForLinks)) {
						string aTargetDomainForSeoUrl = core.FriendlyUrlManager.GetTargetDomain("http://" + aDomainForLinks);
						if (!string.IsNullOrEmpty(aTargetDomainForSeoUrl) && aTargetDomainForSeoUrl != null) aDomainForLinks = aTargetDomainForSeoUrl;
					}

					// check if domain is forced to SSL
					if (core.FriendlyUrlManager.IsRequiredHTTPS(aDomainForLinks))
						core.SchemeForSeo = "https";
					else
						core.SchemeForSeo = "http";

					Level aRootLevel = null;
					// If root-level setup fails, the domain is skipped without clearing
					// allDomainSkipped.
					if (!setupRootLevel(setItem, core, aDomain, out aRootLevel)) {
						domainStatus.SetFinished(EnumFinishState.Skipped);
						continue;
					}

					// set feed mode true for export-core
					core.XmlFeedMode = true;
					core.NoWatermarking = setItem.NoWatermarking;

					// The context is created only after all core settings for this domain are
					// applied. IsEqualContext compares it with earlier exports, so domains with
					// matching settings can share one data file.
					BaseExportContext newExportContext = BaseExportContext.Create(core);

					// root level
					if (aRootLevel == null) {
						// Without a configured level the export starts from the core root level,
						// and the clone records that level's UniqueID.
						aRootLevel = core.GetLevelRoot();
						setItem.LevelTextID = aRootLevel.UniqueID;
					}
					// domain is not real domain at the moment, just a substitution
					// file must be transformed with replacing domain name string with the real domain
					allDomainSkipped = false;
					SettingItem settingItemWithSameContext = null;
					// _exportedFiles is a field, so a match can come from any export added to it
					// earlier, not just from this loop.
					ExportedFile locatedExportedFile = _exportedFiles.Find((ExportedFile exportedFile) => exportedFile.IsEqualContext(setItem, newExportContext));
					if (locatedExportedFile != null) {
						settingItemWithSameContext = locatedExportedFile.SettingItem;
					}
					ExportStatusForPhase phaseStatus = domainStatus.StartPhase(ExportPhase.ExportData);
					EnumFinishState phaseResult = default(EnumFinishState);

					if (settingItemWithSameContext == null) {
						// The data file uses the SEO domain (which is the placeholder in
						// multi-domain mode) and falls back to the link domain when that is empty.
						string newRealDomain = core.DomainForSEO;
						if (string.IsNullOrEmpty(newRealDomain)) newRealDomain = aDomainForLinks;
						if (!setItem.MultiDomain) setItem.Domain = newRealDomain;
						bool skipExportData = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.ExportData);
						// The previous run's permission to skip data export is withdrawn if the
						// export template changed after that run started.
						if (skipExportData && prevDomainStatus != null && setItem.LastExportTemplateChange > prevDomainStatus.DateStarted) skipExportData = false;
						ExportedFile newExportedFile = ExportDataToXml(core, friendlyFilterTranslator, newRealDomain, Created, fileLog, setItem, previousDefaultCountry, previousTargetCountry, aRootLevel, newExportContext, skipExportData, fullExport, onlySmallChange, actionRegistration);
						if (newExportedFile.DifExport) {
							phaseStatus.DifExport = true;
							phaseStatus.SetData("DifExportedCount", newExportedFile.DifItemsCount);
							currentStatus.DifExport = true;
							domainStatus.DifExport = true;
						}
						if (!BusinessCore.IsXmlExportCancelling() || actionRegistration != null && actionRegistration.IsAbortRequested()) {
							if (skipExportData) {
								phaseResult = EnumFinishState.Skipped;
								// A skipped export takes its item count from the previous run's
								// ExportedCount; -1 means it was never stored, and the count from
								// ExportDataToXml is kept.
								int newExportedFileItemCount = prevDomainStatus.GetIntDataForPhase(ExportPhase.ExportData, "ExportedCount", -1);
								if (newExportedFileItemCount != -1) {
									newExportedFile.ItemsCount = newExportedFileItemCount;
								}
							} else phaseResult = EnumFinishState.Success;
							_exportedFiles.Add(newExportedFile);
						} else {
							phaseStatus.Result = EnumFinishState.Cancelled;
							phaseStatus.Message = "Manual abort requested";
							return EnumFinishState.Cancelled;
						}
						itemsCount = newExportedFile.ItemsCount;
						// file name of exported xml
						xmlFileName = newExportedFile.XmlFileName;
					} else { // 1. (same source) export is skipped, other domains use that source
						// The data export is skipped, and the matched file's name and item count
						// are used for this domain.
						phaseResult = EnumFinishState.Skipped;
						itemsCount = -1;
						if (locatedExportedFile != null) {
							xmlFileName = locatedExportedFile.XmlFileName;
							itemsCount = locatedExportedFile.ItemsCount;
						} else {
							xmlFileName = settingItemWithSameContext.GetTempFile();
							if (_itemsCountsInFiles.ContainsKey(xmlFileName)) itemsCount = _itemsCountsInFiles[xmlFileName];
						}
						if (fileLog != null) fileLog.Write(string.Format("..XML Feed: \"{0}\" Already EXPORTED with domain: {1}, lang: {2}, currency: {3}, to file: {4}", setItem.Name, aDomainForLinks, setItem.LangCode, setItem.CurrencyCode, xmlFileName));
					}
					// ExportedCount is stored so that a later run which skips this phase can
					// recover the item count.
					phaseStatus.SetData("ExportedCount", itemsCount);
					phaseStatus.SetFinished(phaseResult);

					// A cancellation seen after data export is also set globally through
					// SetXmlExportCancelled, and the domain is marked cancelled.
					if (BusinessCore.IsXmlExportCancelling() || actionRegistration != null && actionRegistration.IsAbortRequested()) {
						BusinessCore.SetXmlExportCancelled();
						domainStatus.Result = EnumFinishState.Cancelled;
						domainStatus.Message = "Manual abort requested";
						return EnumFinishState.Cancelled;
					}

					if (!string.IsNullOrEmpty(setItem.DepartmentTextID)) {
						if (fileLog != null) fileLog.Write("..filtering xml by DepartmentTextID=" + setItem.DepartmentTextID);
						// Filtering returns a file name that replaces xmlFileName as the transform
						// input.
						xmlFileName = FilterXmlFileByDepartment(xmlFileName, setItem.DepartmentTextID);
						if (BusinessCore.IsXmlExportCancelling() || actionRegistration != null && actionRegistration.IsAbortRequested()) {
							BusinessCore.SetXmlExportCancelled();
							domainStatus.Result = EnumFinishState.Cancelled;
							domainStatus.Message = "Manual abort requested";
							return EnumFinishState.Cancelled;
						}
					}

					phaseStatus = domainStatus.StartPhase(ExportPhase.Transform);
					// Skipping the transform is allowed by the previous status. It is overridden
					// below when the template file changed after the previous domain run started.
					// It is also overridden when the domain had not succeeded before and no temp
					// file exists to reuse.
					bool skipTransform = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.Transform);
					XslCompiledTransform transformer = new XslCompiledTransform();
					XmlWriterSettings writerSettings = new XmlWriterSettings();
					writerSettings.Encoding = Encoding.UTF8;
					writerSettings.OmitXmlDeclaration = false;
					var ext = Path.GetExtension(setItem.OutputFile);
					// CSV and TXT outputs use ConformanceLevel.Auto and no XML declaration, so the
					// template can emit non-document text. All other outputs are indented with two
					// spaces.
					if (ext.ToLower() == "csv" || ext.ToLower() == ".csv" || ext.ToLower() == ".txt" || ext.ToLower() == "txt") {
						writerSettings.ConformanceLevel = ConformanceLevel.Auto;
						writerSettings.OmitXmlDeclaration = true;
					} else {
						writerSettings.Indent = true;
						writerSettings.IndentChars = "  ";
					}

					var transformSettings = new XsltSettings();
					transformSettings.EnableScript = true;
					transformSettings.EnableDocumentFunction = true;

					if (skipTransform && prevDomainStatus != null) {
						DateTime templateChanged = File.GetLastWriteTime(setItem.TransformTemplate);
						if (templateChanged > prevDomainStatus.DateStarted) {
							skipTransform = false;
							if (fileLog != null) fileLog.Write("..CANNOT SKIP TRANSFORMation, XSLTemplate was changed");
						}
					}
					transformer.Load(setItem.TransformTemplate, transformSettings, null);

					XsltArgumentList argsList = new XsltArgumentList();
					if (!string.IsNullOrEmpty(setItem.XsltParams)) {
						// XsltParams is a semicolon-separated list. Each entry must split into at
						// least a name and a value, and is added with an empty namespace URI.
						string[] xsltParams = setItem.XsltParams.Split(new char[] { ';' });
						foreach (string xsltParam in xsltParams) {
							string[] keyValue = StaticFunctions.SplitNameValue(xsltParam);
							string key = keyValue[0];
							string value = keyValue[1];
							argsList.AddParam(key, string.Empty, value);
						}
					}
					// DOMAIN_NAME is added after the user parameters. XsltArgumentList.AddParam
					// throws on a repeated name, so XsltParams must not define it as well.
					argsList.AddParam("DOMAIN_NAME", string.Empty, aDomainForLinks);

					// File lists that earlier domains or items registered through
					// AddToSplittedFilesForOutput are passed to the template.
					if (_splittedFilesForOutput.Count > 0) addParamsWithSplittedFiles(argsList, _splittedFilesForOutput);

					Object custFuncObj = GetXsltArgsObject(setItem, core);

					// The transform writes beside the output, for example "feed.xml" becomes
					// "feed.xml.tmp".
					string tempFile = setItem.OutputFile + ".tmp";

					if (skipTransform && !domainAlreadyExported && !File.Exists(tempFile)) skipTransform = false;

					// Custom functions exposed by GetXsltArgsObject are reachable from the
					// template under the urn:custFuncts namespace.
					if (custFuncObj != null) argsList.AddExtensionObject("urn:custFuncts", custFuncObj);
					try {
						if (!skipTransform) {
							using (XmlWriter writer = XmlWriter.Create(tempFile, writerSettings)) {
								if (fileLog != null) fileLog.Write(string.Format("..TRANSFORMing {0} to {1} with template: {2}", xmlFileName, tempFile, setItem.TransformTemplate));
								transformer.Transform(xmlFileName, argsList, writer);
							}
						} else {
							if (fileLog != null) fileLog.Write(string.Format("..SKIPPING TRANSFORMing {0} to {1} with template: {2}", xmlFileName, tempFile, setItem.TransformTemplate));
						}
					} catch (XmlException) {
						bool removed = removeDisabledCharsInFile(xmlFileName);
						if (removed) {
							if (fileLog != null) fileLog.Write(string.Format("..removed disabled chars, again transforming {0} to {1}", xmlFileName, tempFile));
							using (XmlWriter writer = XmlWriter.Create(tempFile, writerSettings)) {
								transformer.Transform(xmlFileName, argsList, writer);
							}
						} else {
							throw;
						}
					}
					if (!skipTransform) phaseStatus.SetFinished();
					else phaseStatus.SetFinished(EnumFinishState.Skipped);

					// When the transform was skipped and no temp file exists, this domain produces
					// no output file but is still marked finished.
					if (File.Exists(tempFile)) {
						List<string> filesToDelete = new List<string>();

						// Replacement is needed only when the data file was exported with the
						// placeholder domain, either just now or in the reused export.
						if (newExportContext.Domain == "$DOMAIN_NAME" || (locatedExportedFile != null && locatedExportedFile.Domain == "$DOMAIN_NAME")) {
							phaseStatus = domainStatus.StartPhase(ExportPhase.ReplaceDomain);
							bool skipDomainReplacing = CanSkipFeedExportPhase(prevDomainStatus, ExportPhase.ReplaceDomain);
							if (!skipDomainReplacing) {
								if (fileLog != null) fileLog.Write("..replacing $DOMAIN_NAME with " + aDomainForLinks + " in file " + tempFile);
								// ReplaceDomainNameInFile returns the path of the rewritten file.
								// The old temp file is therefore queued for deletion after the
								// move.
								if (filesToDelete.IndexOf(tempFile) == -1) filesToDelete.Add(tempFile);
								bool HTTPSneeded = core.FriendlyUrlManager != null && core.FriendlyUrlManager.IsRequiredHTTPS(aDomainForLinks);
								tempFile = ReplaceDomainNameInFile(tempFile, aDomainForLinks, aDomain, HTTPSneeded);
								if (fileLog != null) fileLog.Write("..Finished replacing $DOMAIN_NAME with " + aDomainForLinks + " to the file: " + tempFile);
								phaseStatus.SetFinished();
							} else {
								if (fileLog != null) fileLog.Write("..SKIPPED replacing $DOMAIN_NAME to the file: " + tempFile);
								phaseStatus.SetFinished(EnumFinishState.Skipped);
							}
						}
						String finalOutput = setItem.OutputFile;
						// With several domains each gets its own file, for example OutputFile
						// "feed.xml" and domain "d1" give "feed.xml_d1.xml".
						if (domains.Count > 1) finalOutput = finalOutput + "_" + aDomain + ".xml";

						// An existing target is deleted first because File.Move does not
						// overwrite.
						if (tempFile != finalOutput) {
							if (File.Exists(finalOutput)) {
								File.Delete(finalOutput);
							}
							File.Move(tempFile, finalOutput);
						}
						if (isNeedToSplit(setItem, itemsCount, finalOutput)) {
							phaseStatus = domainStatus.StartPhase(ExportPhase.SplitFile);
							if (fileLog != null) fileLog.Write(string.Format("XML Feed: {0} SPLITTING file: {4} (domain: {1}, lang: {2}, currency: {3})", setItem.Name, aDomainForLinks, setItem.LangCode, setItem.CurrencyCode, finalOutput));
							// Files split from this output on an earlier run are collected first.
							// Any that the new split does not produce again are deleted
							// afterwards, so stale parts do not stay beside the new ones.
							List<string> prevSplittedFiles = GetPrevSplittedFiles(finalOutput, aDomain);

							List<string> outputFiles = SplitXmlFile(finalOutput, aDomain, setItem.LimitMaxSize, setItem.LimitMaxItemsCount, setItem.ResultRecordXPath);
							List<string> unusedPrevFiles = prevSplittedFiles.Where((string prevFile) => outputFiles.IndexOf(prevFile) == -1).ToList();
							filesToDelete.AddRange(unusedPrevFiles);
							if (fileLog != null) fileLog.Write(string.Format("XML Feed: {0} SPLITTED (domain: {1}, lang: {2}, currency: {3}), full file: {4} splitted to {5} files ", setItem.Name, aDomainForLinks, setItem.LangCode, setItem.CurrencyCode, finalOutput, outputFiles.Count));
							AddToSplittedFilesForOutput(aDomain, setItem, outputFiles);
							phaseStatus.Result = EnumFinishState.Success;
							phaseStatus.SetFinished();
						} else if (finalOutput != setItem.OutputFile) {
							AddToSplittedFilesForOutput(aDomain, setItem, finalOutput);
						}

						// Deletion happens only after the move and split, so the intermediate
						// files stay available until the final output exists.
						foreach (string fileToDelete in filesToDelete) {
							if (File.Exists(fileToDelete)) File.Delete(fileToDelete);
						}

					}
					domainStatus.SetFinished();
					allDomainSkipped = false;
				}
				// The feed status gets a single overall result: Success if any domain reached
				// export, Skipped otherwise.
				if (!allDomainSkipped) result = EnumFinishState.Success; else result = EnumFinishState.Skipped;
				currentStatus.SetFinished(result);
			} catch (Exception ex) {
				// The exception is kept in _LastException with the template path attached. The
				// returned result is then the default value, unless the failure happened in the
				// final status update.
				_LastException = ex;
				if (ex.Data != null) ex.Data["XsltTemplate"] = aItem.TransformTemplate;
			}
			return result;
		}
	}
}
