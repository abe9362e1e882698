/*
 * Builds a search-engine feed file for one setting item, once for each domain that getDomains
 * returns. For each domain it clones the item and sets up the shared BusinessCore: language,
 * currency, VAT and target country, SEO domain and scheme, and root level. It then runs phases,
 * each recorded in that domain's status: data export to an intermediate XML file, optional
 * filtering by department, XSLT transformation to OutputFile plus ".tmp", optional $DOMAIN_NAME
 * replacement, a move to the final name, and optional splitting. A phase can be skipped when the
 * previous status allows it and the export template or XSLT file is not newer. Data files are
 * reused through _exportedFiles when a context is equal, and abort requests are checked between
 * phases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Profiling;
using System.Xml.XPath;
using Quaretix.InShop.Misc.FileLog;
using System.Data.SqlClient;
using System.Xml.Xsl;
using System.Linq;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
	public partial class SearchEngineSettings
	{
		/// <summary>
		/// Returns SKIPPED when an existing output file may be kept, or when no domain gets past
		/// setup. Returns ABORT on a cancel request and SUCCESS once any domain reaches the export.
		/// If an exception is caught, the result is UNDEFINED.
		/// </summary>
		internal EnumFinishState ExportXmlForEngine(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, SettingItem aItem, DateTime Created, FileLog fileLog, SearchEngineExportStatus currentStatus, SearchEngineExportStatus prevStatus, bool fullExport, bool onlySmallChange, IAbortableAction actionRegistration)
		{
			using (Profiler.Profile(this))
			{
				// retval is assigned only after the domain loop, so an exception thrown anywhere
				// inside the loop leaves it UNDEFINED for the return at the end.
				EnumFinishState retval = EnumFinishState.UNDEFINED;
				try
				{
					// The item's feed mode applies during domain lookup and setup; once a domain
					// is ready to export, XmlFeedMode is forced to true further down.
					core.XmlFeedMode = aItem.FeedMode;

					DateTime startTime = DateTime.Now;

                    // This check runs before any domain work, so an existing output file ends the
                    // whole item with no per-domain status entries.
                    if (aItem.SkipOutputFileIfExists)
                    {
                        if (File.Exists(aItem.OutputFile))
                        {
                            currentStatus.Result = EnumFinishState.SKIPPED;
                            return EnumFinishState.SKIPPED;
                        }
                    }

                    List<string> domains = getDomains(core, aItem);

					/// Zda je šablona nastavena tak, že vyuzadje neexportovat
					bool designNotToExport = true;



					/////////////////////////////
					/// Loop pres dome
					/////////////////////////////
					foreach (string domain in domains)
					{
                        // Abort is polled once per domain here and again after each heavy phase,
                        // so domains already finished keep their recorded results.
                        if (actionRegistration != null && actionRegistration.IsAbortRequested())
                        {
                            currentStatus.Result = EnumFinishState.ABORT;
                            if (fileLog != null) fileLog.Write(string.Format("XML Feed: \"{0}\" ABORT", aItem.Name));
                            return EnumFinishState.ABORT;
                        }


                        // This flag is true only when the previous run has a status for this
                        // domain that finished with SUCCESS. It later decides whether a missing
                        // .tmp file forces a new transformation.
                        bool previouslyExported = false;
						ExportStatusForDomain exportStatus = currentStatus.StartForDomain(domain);
						ExportStatusForDomain previouslyExportedStatus = null;
						if (prevStatus != null)
						{
							previouslyExportedStatus = prevStatus.FindDomainStatus(domain);
							if (previouslyExportedStatus != null)
							{
								previouslyExported = (previouslyExportedStatus.IsFinished && 
									previouslyExportedStatus.Result == EnumFinishState.SUCCESS);
							}
						}

						/// Clone item zajisti to, ze pri MultiDomains pro ostatni domeny nevzniknou zmeny
						/// v item, protoze domena stejne nebere z ConnectionString, ale je parametr
						SettingItem item = aItem.Clone();

						/// XML Feed se hledi na XML: <xmlFeed multiDomain...
						item.MultiDomain |= (domains.Count > 1);
						/// Pokud je defacto jen jedna domena (Export pres XMLFeed s definici Website Pouze jedna)
						/// tak se do item nastavi ty hodnoty, nebot je trisfazove exporotvani, pro MultiDomains se nastavi XMLFEED MultiDomain = 1
						/// pro ostatni je tag ConnectionString naplnen pro danou domenu
						if (!item.MultiDomain)
							item.Domain = domain;

						if (fileLog != null) fileLog.Write(string.Format("XML Feed: \"{0}\" START for domain: {1}", aItem.Name, domain));

						/// Setup Language
						if (!setupLanguage(item, core, domain))
						{
							// When language or currency cannot be set up, the domain is marked
							// SKIPPED and the loop continues. designNotToExport stays true unless
							// a later domain gets further.
							if (fileLog != null)
								fileLog.Write(string.Format("XML Feed: \"{0}\" SKIPPED for domain: {1}, language: {2}", aItem.Name, domain, item.LangCode));
							exportStatus.SetFinished(EnumFinishState.SKIPPED);
							continue;
						}
						/// Setup Currency
						if (!setupCurrency(item, core, domain))
						{
							exportStatus.SetFinished(EnumFinishState.SKIPPED);
							if (fileLog != null)
								fileLog.Write(string.Format("XML Feed: \"{0}\" SKIPPED for domain: {1}, currency: {2}", aItem.Name, domain, item.CurrencyCode));
							continue;
						}

						/// Podpora VAT i pro feedy
						Country oldDefaultCountry = core.DefaultCountry;
						// If the VAT country code is unknown or the lookup throws, the core keeps
						// its current default country. The saved oldDefaultCountry is passed to
						// ExportDataToXml either way.
						if (!string.IsNullOrEmpty(item.VATCountryCode))
						{
							try
							{
								Country countryVAT = core.GetCountry(item.VATCountryCode);
								if (countryVAT != null)
								{
									core.DefaultCountry = countryVAT;
								}
							}
							catch (Exception)
							{

							}
						}

						// Same handling as the VAT country. The previous target country is kept
						// for ExportDataToXml, and a failed lookup leaves the price module
						// unchanged.
						Country oldTargetCountry = core.PriceModule.TargetCountry;
						if (!string.IsNullOrEmpty(item.TargetCountryCode))
						{
							try
							{
								Country countryTarget = core.GetCountry(item.TargetCountryCode);
								if (countryTarget != null)
								{
									core.PriceModule.TargetCountry = countryTarget;
								}
							}
							catch (Exception)
							{

							}
						}

						/// Nastavovani aktualni domeny pro friendly URL
						core.DomainForSEO = domain;
						// In multi-domain mode, generated links carry the "$DOMAIN_NAME"
						// placeholder, which is replaced per domain after the transformation.
						// domainForSeoParams keeps a real host name for the XSLT parameter and for
						// that replacement. An empty domain falls back to getCurrentDomain().
						if (item.MultiDomain) core.DomainForSEO = "$DOMAIN_NAME";
						string domainForSeoParams = domain;
						if (string.IsNullOrEmpty(domainForSeoParams))
							domainForSeoParams = getCurrentDomain();

						// zde se provedou prepocty domena na ACTIVE_DOMAIN_SSL jakmile dame Page.CurrentDomain !!!
						if (!string.IsNullOrEmpty(domainForSeoParams))
						{
							// The host is resolved through the friendly URL manager, and the
							// result replaces domainForSeoParams only when it is non-empty.
							string tmpDomain = core.FriendlyUrlManager.GetTargetDomain("http://" + domainForSeoParams);
							if (!string.IsNullOrEmpty(tmpDomain) && tmpDomain != null) domainForSeoParams = tmpDomain;
						}

						// The scheme is chosen from the resolved host, not the raw domain, so
						// links follow the target domain's HTTPS requirement.
						if (core.FriendlyUrlManager.IsRequiredHTTPS(domainForSeoParams))
							core.SchemeForSeo = "https";
						else
							core.SchemeForSeo = "http";

						/// Setup RootLevel
						Level rootLevel;
						// A failed root-level setup skips the domain. A successful setup that
						// yields null falls back to the core root, and that root's UniqueID is
						// stored in the cloned item.
						if (!setupRootLevel(item, core, domain, out rootLevel))
						{
							exportStatus.SetFinished(EnumFinishState.SKIPPED);
							continue;
						}

						core.XmlFeedMode = true;
						core.NoWatermarking = item.NoWatermarking;

						// The context is created only after the core has been configured for this
						// domain. IsEqualContext compares it against entries in _exportedFiles to
						// find data already exported in this run.
						BaseExportContext currentContext = BaseExportContext.Create(core);

						if (rootLevel == null)
						{
							rootLevel = core.GetLevelRoot();
							item.LevelTextID = rootLevel.UniqueID;
						}

						// Reaching this point means at least one domain proceeds to export, so the
						// method can no longer return SKIPPED at the end.
						designNotToExport = false;

						string xmlTmpFileName;
						int itemsCount;

						SettingItem previouslyExportedSettingsItem = null;
						// A match means an earlier item or domain in this run produced data for an
						// equal context. That XML file is reused instead of exporting again, and
						// the export phase is recorded as SKIPPED.
						ExportedFile previouslyExportedFile = _exportedFiles.Find(exportedFile => exportedFile.IsEqualContext(item, currentContext));
						if (previouslyExportedFile != null)
							previouslyExportedSettingsItem = previouslyExportedFile.SettingItem;

						///////////////////////////////////////////////////////////////
						/// EXPORT JADRA - GENEROVANI XML DAT JEDNÉ DOMÉNY - EXPORT PHASE
						///////////////////////////////////////////////////////////////
						ExportStatusForPhase exportPhaseStatus = exportStatus.StartPhase(ExportPhase.ExportData);
						EnumFinishState phaseResultStatus = EnumFinishState.UNDEFINED;

						if (previouslyExportedSettingsItem == null)
						{
							// This is "$DOMAIN_NAME" in multi-domain mode, otherwise the domain.
							// If it is empty, the resolved SEO host is used; a single-domain item
							// gets it as its Domain.
							string domainForSEO = core.DomainForSEO;
							if (string.IsNullOrEmpty(domainForSEO)) domainForSEO = domainForSeoParams;

							if (!item.MultiDomain) item.Domain = domainForSEO;

							// The previous status may allow skipping the data export, but a change
							// to the item's export template after the previous run started always
							// forces a new export.
							bool canSkipExportPhase = CanSkipFeedExportPhase(previouslyExportedStatus, ExportPhase.ExportData);
							if (canSkipExportPhase && previouslyExportedStatus != null
								&& item.LastExportTemplateChange > previouslyExportedStatus.DateStarted)
								canSkipExportPhase = false;

							SearchEngineSettings.ExportedFile exportedFile = ExportDataToXml(core, friendlyFilterTranslator, domainForSEO,
								Created, fileLog, item, oldDefaultCountry, oldTargetCountry, rootLevel, currentContext,
								canSkipExportPhase,
								fullExport,
								onlySmallChange,
								actionRegistration
							);
							// A differential export is flagged on the phase, the domain and the
							// overall status, and the phase keeps the number of changed items.
							if (exportedFile.DifExport)
							{
								exportPhaseStatus.DifExport = true;
								exportPhaseStatus.SetData("DifExportedCount", exportedFile.DifItemsCount);

								currentStatus.DifExport = true;
								exportStatus.DifExport = true;
							}
							if (!BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
							{
								// When the export was skipped, the item count comes from the
								// previous run's "ExportedCount" data. A stored value of -1,
								// meaning absent, leaves the exporter's own count in place.
								if (canSkipExportPhase)
								{
									phaseResultStatus = EnumFinishState.SKIPPED;
									int exportedContextCount = previouslyExportedStatus.GetIntDataForPhase(ExportPhase.ExportData, "ExportedCount", -1);
									if (exportedContextCount != -1)
									{
										exportedFile.ItemsCount = exportedContextCount;
									}
								}
								else
									phaseResultStatus = EnumFinishState.SUCCESS;

								// Registering the file lets later domains or items with an equal
								// context take the reuse branch below.
								_exportedFiles.Add(exportedFile);
							}
							else
							{
								// This return leaves the domain status unfinished; only the phase
								// carries the abort result.
								exportPhaseStatus.Result = EnumFinishState.ABORT;
								exportPhaseStatus.Message = "Manual abort requested";
								
								return EnumFinishState.ABORT;
							}

							/// Kvuli transformacim
							itemsCount = exportedFile.ItemsCount;
							xmlTmpFileName = exportedFile.XmlFileName;
						}
						else
						{
							phaseResultStatus = EnumFinishState.SKIPPED;
							// -1 marks an unknown item count. The count is read from the reused
							// file, or from _itemsCountsInFiles keyed by the temp file name.
							itemsCount = -1;
							if (previouslyExportedFile != null)
							{
								xmlTmpFileName = previouslyExportedFile.XmlFileName;
								itemsCount = previouslyExportedFile.ItemsCount;
							}
							else
							{
								xmlTmpFileName = previouslyExportedSettingsItem.GetTempFile();
								if (_itemsCountsInFiles.ContainsKey(xmlTmpFileName))
									itemsCount = _itemsCountsInFiles[xmlTmpFileName];
							}

							if (fileLog != null)
								fileLog.Write(string.Format("..XML Feed: \"{0}\" Already EXPORTED with domain: {1}, lang: {2}, currency: {3}, to file: {4}",
									item.Name, domainForSeoParams, item.LangCode, item.CurrencyCode, xmlTmpFileName));
						}

						// Storing the count lets a later run restore it when it skips this phase.
						exportPhaseStatus.SetData("ExportedCount", itemsCount);
						exportPhaseStatus.SetFinished(phaseResultStatus);

						// An abort seen after the export phase is also turned into the global
						// cancelled state before returning.
						if (BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
						{
							BusinessCore.SetXmlExportCancelled();
							exportStatus.Result = EnumFinishState.ABORT;
							exportStatus.Message = "Manual abort requested";

							return EnumFinishState.ABORT;
						}

						// v pripade, ze je nastaveny jako departmentTextID, zpracuje se potomstvo
						if (!string.IsNullOrEmpty(item.DepartmentTextID))
						{
							if (fileLog != null)
								fileLog.Write(string.Format("..filtering xml by DepartmentTextID={0}",
									item.DepartmentTextID));

							// The filter returns the path of a new file, which replaces the data
							// file as the transformation input.
							xmlTmpFileName = FilterXmlFileByDepartment(xmlTmpFileName, item.DepartmentTextID);
							if (BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
							{
								BusinessCore.SetXmlExportCancelled();
								exportStatus.Result = EnumFinishState.ABORT;
								exportStatus.Message = "Manual abort requested";

								return EnumFinishState.ABORT;
							}
						}
						
						/////////////////
						/// TRANSFORM phase
						/////////////////
						exportPhaseStatus = exportStatus.StartPhase(ExportPhase.Transform);
						// The previous status gives the first skip decision. A newer XSLT file or
						// a missing .tmp output can still force the transformation below.
						bool canSkipTransformationPhase = CanSkipFeedExportPhase(previouslyExportedStatus, ExportPhase.Transform);

						/// Transformace
						XslCompiledTransform myXslTransform = new XslCompiledTransform();
						   
						XmlWriterSettings settingsWriter = new XmlWriterSettings();
						settingsWriter.Encoding = Encoding.UTF8;
						settingsWriter.OmitXmlDeclaration = false;

						string extension = Path.GetExtension(item.OutputFile);
						// Path.GetExtension includes the dot, and the comparisons are lowercase,
						// so for example "FEED.CSV" matches. Text outputs use Auto conformance
						// without an XML declaration, so the template can write plain text; other
						// outputs are indented with two spaces.
						if (extension.ToLower() == "csv" ||
							extension.ToLower() == ".csv" ||
							extension.ToLower() == ".txt" ||
							extension.ToLower() == "txt")
						{
							settingsWriter.ConformanceLevel = ConformanceLevel.Auto;
							settingsWriter.OmitXmlDeclaration = true;
						}
						else
						{
							settingsWriter.Indent = true;
							settingsWriter.IndentChars = "  ";
						}

						// Both script blocks and the document() function are enabled for the
						// loaded template.
						XsltSettings settings = new XsltSettings();
						settings.EnableScript = true;
						settings.EnableDocumentFunction = true;

						if (canSkipTransformationPhase && previouslyExportedStatus != null)
						{
							// For example, a template last written after the previous run's
							// DateStarted cannot reuse the previous output, so the transformation
							// runs again.
							DateTime xslTemplateTime = File.GetLastWriteTime(item.TransformTemplate);
							if (xslTemplateTime > previouslyExportedStatus.DateStarted)
							{
								canSkipTransformationPhase = false;
								if (fileLog != null) fileLog.Write("..CANNOT SKIP TRANSFORMation, XSLTemplate was changed");
							}
						}
						// The template is loaded even when the transformation will be skipped.
						myXslTransform.Load(item.TransformTemplate, settings, null);

						XsltArgumentList xsltLst = new XsltArgumentList();
						if (!string.IsNullOrEmpty(item.XsltParams))
						{
							// Parameters are separated by ';', and each piece is split by
							// StaticFunctions.SplitNameValue. Its first element is the name and
							// its second the value, both added with an empty namespace URI.
							string[] sep = item.XsltParams.Split(new char[] { ';' });
							foreach (string param in sep)
							{
								string[] nameValue = StaticFunctions.SplitNameValue(param);
								string nameParam = nameValue[0];
								string value = nameValue[1];
								xsltLst.AddParam(nameParam, string.Empty, value);
							}
						}

						// DOMAIN_NAME is always the resolved real host, even when links in the
						// data hold the placeholder. Split parts recorded earlier in this run are
						// also passed as parameters.
						xsltLst.AddParam("DOMAIN_NAME", string.Empty, domainForSeoParams);
						if (_splittedFilesForOutput.Count > 0)
							addParamsWithSplittedFiles(xsltLst, _splittedFilesForOutput);

						// The extension object is made available to the template under the
						// namespace urn:custFuncts, but only when GetXsltArgsObject returns one.
						object xArgs = GetXsltArgsObject(item, core);

						/// VYSTUP - same prefix as core file file => .tmp
						string xsltOutputTmpFile = item.OutputFile + ".tmp";

						/// Pokud to neni pripad, kdy uz soubor existoval a chceme vytvorit spliceny, pokud toto neplati,
						/// pak transformace muze byt prepsana pro ruzne domeny, jinak se transformace veakze proved
						if (canSkipTransformationPhase && !previouslyExported && !File.Exists(xsltOutputTmpFile))
							canSkipTransformationPhase = false;

						if (xArgs != null)
							xsltLst.AddExtensionObject("urn:custFuncts", xArgs);
						try
						{
							// The result goes to a .tmp file beside the output, so the final file
							// is replaced only by the move further down.
							if (!canSkipTransformationPhase)
							{
								using (XmlWriter xwr = XmlWriter.Create(xsltOutputTmpFile, settingsWriter))
								{
									if (fileLog != null) fileLog.Write(string.Format("..TRANSFORMing {0} to {1} with template: {2}",
										xmlTmpFileName, xsltOutputTmpFile, item.TransformTemplate));
									myXslTransform.Transform(xmlTmpFileName, xsltLst, xwr);
								}
							}
							else
							{
								if (fileLog != null) fileLog.Write(string.Format("..SKIPPING TRANSFORMing {0} to {1} with template: {2}",
									xmlTmpFileName, xsltOutputTmpFile, item.TransformTemplate));
							}
						}
						catch (XmlException xmlEx)
						{
							// On an XmlException the transformation is retried once, only if
							// removing disabled characters changed the data file; otherwise the
							// error is rethrown and the export fails.
							if (removeDisabledCharsInFile(xmlTmpFileName))
							{
								if (fileLog != null) fileLog.Write(string.Format("..removed disabled chars, again transforming {0} to {1}",
									xmlTmpFileName, xsltOutputTmpFile));
								using (XmlWriter xwr = XmlWriter.Create(xsltOutputTmpFile, settingsWriter))
								{
									myXslTransform.Transform(xmlTmpFileName, xsltLst, xwr);
								}
							}
							else
								throw;
						}

						// The phase result follows the final skip decision, including the veto
						// from a newer template or a missing .tmp file.
						if (!canSkipTransformationPhase)
							exportPhaseStatus.SetFinished();
						else
							exportPhaseStatus.SetFinished(EnumFinishState.SKIPPED);
						
						/// Procesovani transformace
						if (File.Exists(xsltOutputTmpFile))
						{
							// Intermediate files and outdated split parts are collected here and
							// deleted only after the final file is in place.
							List<string> filesToRemove = new List<string>();

							// fileForSplit follows the current file name through the replace, move
							// and split steps.
							string fileForSplit = xsltOutputTmpFile;
							/// Dealing with domain value $DOMAIN_NAME
							if (currentContext.Domain == "$DOMAIN_NAME" ||
								(previouslyExportedFile != null && previouslyExportedFile.Domain == "$DOMAIN_NAME"))
							{
								// Replacement runs when either this export or the reused one used
								// the placeholder. It is skipped only if the transformation was
								// skipped too and the previous status allows skipping this phase.
								exportPhaseStatus = exportStatus.StartPhase(ExportPhase.ReplaceDomain);
								bool canSkipReplaceDomainPhase = canSkipTransformationPhase && CanSkipFeedExportPhase(previouslyExportedStatus, ExportPhase.ReplaceDomain);

								if (!canSkipReplaceDomainPhase)
								{
									if (fileLog != null) fileLog.Write("..replacing $DOMAIN_NAME with " + domainForSeoParams + " in file " + fileForSplit);

									if (filesToRemove.IndexOf(fileForSplit) == -1)
										filesToRemove.Add(xsltOutputTmpFile);

									// DOMAIN_NAME State
									bool needToHTTPS = (core.FriendlyUrlManager != null && core.FriendlyUrlManager.IsRequiredHTTPS(domainForSeoParams));
									// The replacement writes a new file and returns its path. The
									// .tmp file it read from was queued for deletion just above.
									fileForSplit = ReplaceDomainNameInFile(fileForSplit, domainForSeoParams, domain, needToHTTPS);

									if (fileLog != null)
										fileLog.Write("..Finished replacing $DOMAIN_NAME with " + domainForSeoParams + " to the file: " + fileForSplit);
									exportPhaseStatus.SetFinished();
								}
								else
								{
									if (fileLog != null) fileLog.Write("..SKIPPED replacing $DOMAIN_NAME to the file: " + fileForSplit);
									exportPhaseStatus.SetFinished(EnumFinishState.SKIPPED);
								}
							}

							/// Puvodni nazev souboru bez Multi domain, to bude generovano v ExportSettings
							string outputFileOrigin = item.OutputFile;
							// With several domains, each domain gets its own file; for example
							// OutputFile "out/feed.xml" and domain "a.b" give
							// "out/feed.xml_a.b.xml".
							if (domains.Count > 1) outputFileOrigin += "_" + domain + ".xml";

							// An existing file at the target name is deleted first so the move can
							// take its place.
							if (fileForSplit != outputFileOrigin)
							{
								// Transformace na tmp destination file
								if (File.Exists(outputFileOrigin))
								{
									File.Delete(outputFileOrigin);
								}
								File.Move(fileForSplit, outputFileOrigin);
							}

							/// Splitting file in feedMode when required
							if (isNeedToSplit(item, itemsCount, outputFileOrigin))
							{
								exportPhaseStatus = exportStatus.StartPhase(ExportPhase.SplitFile);

								if (fileLog != null)
									fileLog.Write(String.Format("XML Feed: {0} SPLITTING file: {4} (domain: {1}, lang: {2}, currency: {3})",
										item.Name, domainForSeoParams, item.LangCode, item.CurrencyCode, outputFileOrigin));

								// Parts from the previous split are compared with the new parts,
								// so only parts that are no longer produced get deleted.
								List<string> prevSplittedFiles = GetPrevSplittedFiles(outputFileOrigin, domain);
								List<string> outputFiles = SplitXmlFile(outputFileOrigin, domain, item.LimitMaxSize,
									item.LimitMaxItemsCount, item.ResultRecordXPath);
								// Old parts that are not among the new parts are removed; for
								// example old parts a, b, c and new parts a, b leave only c for
								// deletion.
								List<string> exceededPrevSplittedFiles = prevSplittedFiles.Where(prevFile => outputFiles.IndexOf(prevFile) == -1).ToList();

								filesToRemove.AddRange(exceededPrevSplittedFiles);

								if (fileLog != null)
									fileLog.Write(string.Format("XML Feed: {0} SPLITTED (domain: {1}, lang: {2}, currency: {3}), full file: {4} splitted to {5} files ",
										item.Name, domainForSeoParams, item.LangCode, item.CurrencyCode, outputFileOrigin, outputFiles.Count));

								// The new parts are registered through
								// AddToSplittedFilesForOutput, together with the domain and item.
								AddToSplittedFilesForOutput(domain, item, outputFiles);

								exportPhaseStatus.Result = EnumFinishState.SUCCESS;
								exportPhaseStatus.SetFinished();
							}
							else if (outputFileOrigin != item.OutputFile)
							{
								// A per-domain file that was not split is registered the same way,
								// so multi-domain output files are recorded even without
								// splitting.
								AddToSplittedFilesForOutput(domain, item, outputFileOrigin);
							}

							// Delete all file for removal
							foreach (string file in filesToRemove)
							{
								// Each path is checked before deletion because a queued file may
								// already be gone after the move or split.
								if (File.Exists(file))
									File.Delete(file);
							}
						}
						exportStatus.SetFinished();

						designNotToExport = false;
					}

					// SKIPPED results only when every domain was skipped during setup; otherwise
					// the item counts as SUCCESS.
					if (!designNotToExport) retval = EnumFinishState.SUCCESS;
					else retval = EnumFinishState.SKIPPED;

					currentStatus.SetFinished(retval);
				}
				catch (Exception exl)
				{
					// The exception is not rethrown. It is kept in _LastException with the
					// template path added to its Data, and the method returns UNDEFINED without
					// finishing currentStatus.
					_LastException = exl;
					if (exl.Data != null)
						exl.Data["XsltTemplate"] = aItem.TransformTemplate;
				}

				return retval;
			}
		}
    }
}
