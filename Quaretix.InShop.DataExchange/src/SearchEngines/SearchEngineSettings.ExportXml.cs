/*
 * Generates the XML search-engine feeds for the configured setting items, with synchronous and
 * asynchronous entry points that follow the same path. Each run first checks whether the catalogue
 * changed, unless it is forced. It then takes a run lock chosen by the filter, reads the user
 * config and, when inheriting, the built config, and switches the session to the anonymous
 * account. Next it loads the previous status file to decide whether an unfinished run can be
 * resumed, and decides between a full and a differential export. It exports each matching item in
 * turn, records the change and full-export times, and rotates the status files in OutputDir. The
 * remaining helpers read modification dates from the database and settings for the full-export
 * decision, and expose the last exception.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;

using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.LockTypes;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Profiling;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public partial class SearchEngineSettings
    {
        /// <summary>
        /// Shortcut overload with no translator, filter, log, small-change mode or abort
        /// registration. The empty filter means every item is exported and, on success, the change
        /// time is recorded.
        /// </summary>
        public EnumFinishState ExportXml(BusinessCore core, bool Force)
        {
            return ExportXml(core, null, Force, null, null, false, null);
        }

        /// <summary>
        /// Loads the configuration at most once per instance, using _configLoaded as the guard. A
        /// failed read throws ESearchEngineConfigError naming the file and leaves _configLoaded
        /// false, so the next call tries again. The ExportXml overloads call ReadConfig directly on
        /// every run instead of going through this guard.
        /// </summary>
        private void EnsureReadConfig(BusinessCore core, ILogger fileLog)
        { 
            if (_configLoaded)
                return;

            if (!ReadConfig(core, UserConfigFile, true, fileLog))
                throw new ESearchEngineConfigError(UserConfigFile);

            // The built config is read only when Inherit is set, and always after the user config,
            // with false as the third argument instead of true.
            if (Inherit)
                if (!ReadConfig(core, BuiltConfigFile, false, fileLog))
                    throw new ESearchEngineConfigError(BuiltConfigFile);

            _configLoaded = true;
        }

        /// <summary>
        /// Returns SKIPPED when nothing changed and Force is off, and CANCELLED when the chosen
        /// lock is already held. It returns ABORT when a config read fails, an engine fails or
        /// cancellation is seen between engines, and SUCCESS once the loop completes.
        /// </summary>
        public EnumFinishState ExportXml(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, bool Force, string Filter, Quaretix.InShop.Misc.FileLog.FileLog fileLog, bool onlySmallChange, IAbortableAction actionRegistration)
        {
            EnumFinishState result = EnumFinishState.UNDEFINED;

            // When Force is true the change check is short-circuited, so lastChangeDate stays at
            // the current time.
            DateTime lastChangeDate = DateTime.Now;
            if (Force || IsChangeXmlData(core, out lastChangeDate))
            {
                // A filter of "feedproduct" in any letter case gets its own availability lock, so
                // it can run alongside the main export. Any other filter, and the empty filter,
                // shares the main lock.
                RunLock locker = getRunLock(Filter);
                if (!locker.TryLock())
                {
                    if (fileLog != null) fileLog.Write("..Cannot start XML feed generation, another one is already running.");
                    return EnumFinishState.CANCELLED;
                }
                try
                {
                    // Clears any cancel request left from a previous run, so it cannot stop this
                    // run at the first engine.
                    BusinessCore.ResetXmlExportCancelling();

                    // Returning here still passes through the outer finally, so the lock is
                    // released. No status file has been opened or rotated yet.
                    if (!ReadConfig(core, UserConfigFile, true, fileLog)) return EnumFinishState.ABORT;
                    if (Inherit)
                        if (!ReadConfig(core, BuiltConfigFile, false, fileLog)) return EnumFinishState.ABORT;
                    // A config change newer than the catalogue change counts as the change date.
                    // An unfinished run that started before the config changed is therefore not
                    // resumed.
                    if (_mainConfigTime > lastChangeDate) lastChangeDate = _mainConfigTime;
                
                    // The feeds are built under the anonymous account. The session keeps that
                    // account after the method returns.
                    if (!core.UserSession.UserAccount.IsAnonymous)
                    {
                        core.UserSession.UserAccount = core.GetAnonymousAccount();
                    }

                    // The filter is concatenated into the status file names, so it must not be
                    // null. An empty filter selects all items and gives the plain names
                    // "_currentStatus.xml" and "_lastStatus.xml".
                    if (Filter == null) Filter = string.Empty;
                    DateTime firstStartTime = DateTime.Now, startTime = DateTime.Now;// last feed start time
                    // Each filter keeps its own status pair; for example, the filter "feedproduct"
                    // uses "_currentStatusfeedproduct.xml" and "_lastStatusfeedproduct.xml".
                    string currentStatusFile = Path.Combine(OutputDir, "_currentStatus" + Filter + ".xml");
                    string lastStatusFile = Path.Combine(OutputDir, "_lastStatus" + Filter + ".xml");
                    bool canContinue = false;

                    // A _currentStatus file that still exists means an earlier run never reached
                    // the rotation in the finally block. That file is read as the previous status
                    // instead of _lastStatus.
                    if (File.Exists(currentStatusFile)) lastStatusFile = currentStatusFile;

                    // lastStatus holds the previous run's progress read from disk. allStatus
                    // records this run's progress into currentStatusFile.
                    SearchEnginesExportStatus lastStatus = new SearchEnginesExportStatus(lastStatusFile, true);
                    SearchEnginesExportStatus allStatus = new SearchEnginesExportStatus(currentStatusFile, false);

                    // A resume needs four conditions: the run is not forced, the previous status
                    // loaded, it is unfinished, and it started after the last change. Example: a
                    // run started at 10:00 is unfinished and the catalogue last changed at 09:30,
                    // so the run resumes and firstStartTime becomes 10:00, the time later recorded
                    // as the change mark.
                    if (!Force && lastStatus.IsLoaded && !lastStatus.IsFinished && (lastStatus.DateStarted > lastChangeDate))
                    {
                        canContinue = true;
                        firstStartTime = lastStatus.DateStarted;
                        allStatus.Mode = EnumFeedExportMode.CONTINUE;
                        if (fileLog != null)
                        {
                            fileLog.Write(string.Format("..CONTINUING prev XML FEED export from {0}, last catalog change {1}",
                                lastStatus.DateStarted, lastChangeDate) );
                        }
                    }
                    bool tryFullExport;
                    string reason;
                    // The full-export decision uses onlySmallChange before it is possibly cleared
                    // below. In small-change mode the age rules are therefore skipped.
                    tryFullExport = checkFullExportNeeded(core, Force, lastChangeDate, onlySmallChange, out reason);
                    if (onlySmallChange)
                    {
                        // If the last full export took under 5 minutes, small-change mode is
                        // dropped, since a normal run is cheap. The 12-hour fallback keeps
                        // small-change mode when no duration is stored.
                        TimeSpan lastFullDuration = core.readSVRGarbageTime("FULLSEARCHENGINES.Duration", new TimeSpan(0, 12, 0, 0));
                        if (lastFullDuration.TotalMinutes < 5)
                            onlySmallChange = false;
                    }
                    // Without a resume, every engine receives a null previous item status and
                    // starts from scratch.
                    if (!canContinue) lastStatus = null;
                    try
                    {
                        foreach (SettingItem item in Items)
                        {

                            // The test is whether item.Type is a substring of Filter. A filter can
                            // therefore name several types in one string, and an empty filter
                            // selects every item.
                            if (string.IsNullOrEmpty(Filter) || Filter.Contains(item.Type))
                            {
                                SearchEngineExportStatus itemStatus = allStatus.StartNew(item.Name);
                                SearchEngineExportStatus lastItemStatus = null;
                                if (lastStatus != null) lastItemStatus = lastStatus.FindItemStatus(item.Name);

                                // Each engine gets the current time as its own start time, its
                                // previous status when resuming, and the run-wide full-export
                                // decision.
                                EnumFinishState finishResult = ExportXmlForEngine(core, friendlyFilterTranslator, item, DateTime.Now, fileLog, itemStatus, lastItemStatus, tryFullExport, onlySmallChange, actionRegistration);
                                // An engine's differential export marks the whole run as
                                // differential only when no full export was planned. While
                                // allStatus.DifExport stays false, the full-export time is written
                                // after the loop.
                                if (itemStatus.DifExport && !tryFullExport) allStatus.DifExport = true;
                                // Any result other than SUCCESS or SKIPPED stops the run with
                                // ABORT. The finally block below then saves the status as
                                // unfinished and rotates it to _lastStatus, so the next unforced
                                // run can resume from it.
                                if (finishResult != EnumFinishState.SUCCESS
                                    && finishResult != EnumFinishState.SKIPPED)
                                {
                                    result = EnumFinishState.ABORT;
                                    itemStatus.Result = result;
                                    return result;
                                }
                                else
                                {
                                    itemStatus.SetFinished();
                                    // Cancellation is checked only between engines, after the
                                    // current item is marked finished. A resumed run can therefore
                                    // skip the completed items.
                                    if (BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
                                    {
                                        BusinessCore.SetXmlExportCancelled();
                                        result = EnumFinishState.ABORT;
                                        return result;
                                    }
                                }
                            }
                            // While the profiler is active, the loop stops after 10 minutes of run
                            // time. The code after the loop still treats the run as SUCCESS and
                            // records the change time.
                            TimeSpan duration = DateTime.Now - startTime;
                            if (Profiler.IsActive)
                                if (duration.TotalMinutes > 10)
                                {
                                    //start endless loop elimination
                                    break;
                                };
                        }
                        // Change and full-export times are recorded only for unfiltered runs, and
                        // they use firstStartTime. A resumed run therefore records the start of
                        // the first attempt, so catalogue changes made during the whole export
                        // trigger the next run.
                        if (string.IsNullOrEmpty(Filter))
                        {
                            WriteChangeXmlData(core, firstStartTime);
                            if (!allStatus.DifExport)
                                WriteFullXmlExportToSVR(core, firstStartTime);
                        }
                        result = EnumFinishState.SUCCESS;
                    }
                    finally
                    {
                        // This block also runs on ABORT and on exceptions. After an exception the
                        // result is still UNDEFINED, and the status is saved without being marked
                        // finished.
                        allStatus.Result = result;
                        if (result == EnumFinishState.SUCCESS)
                        {
                            allStatus.SetFinished();
                        }
                        allStatus.Save();
                        // When resuming, lastStatusFile points to the _currentStatus file itself,
                        // so it is pointed back at the _lastStatus name before the rotation below.
                        if (lastStatusFile == currentStatusFile) lastStatusFile = Path.Combine(OutputDir, "_lastStatus" + Filter + ".xml");
                        // Rotation keeps one older generation. The old "~" backup is deleted,
                        // _lastStatus becomes the new backup, and the current status is renamed to
                        // _lastStatus. This leaves no _currentStatus file behind for the next run.
                        if (File.Exists(lastStatusFile))
                        {
                            string lastBackup = lastStatusFile + "~";
                            if (File.Exists(lastBackup))
                                File.Delete(lastBackup);
                            File.Move(lastStatusFile, lastBackup);
                        }
                        File.Move(currentStatusFile, lastStatusFile);
                    }
                }
                finally
                {
                    // Runs on every path that took the lock, including the config-read aborts.
                    locker.Unlock();
                }
            }
            else
            {
                if (fileLog != null) fileLog.Write("..exiting XML feed generation, no change in catalogue");
                result = EnumFinishState.SKIPPED;
            }
            return result;
        }

        /// <summary>
        /// Maps a filter to its run lock. Only "feedproduct", in any letter case, selects the
        /// availability lock; null, empty and every other filter select the main lock.
        /// </summary>
        static RunLock getRunLock(string filter)
        {
            if (string.IsNullOrEmpty(filter)) return _mainLock;
            else if (filter.ToLower() == "feedproduct") return _availabilityLock;
            else return _mainLock;
        }

        /// <summary>
        /// Exposes the main lock so other code can check or take it to keep out of unfiltered
        /// exports.
        /// </summary>
        public static RunLock MainLock
        {
            get { return _mainLock; }
        }

        /// <summary>
        /// Follows the same steps as the synchronous ExportXml but collects the outcome in a
        /// FeedsExportResult: each feed's result, the export reason, whether the export is full,
        /// and the unskipped domains. It also tracks engines that skipped a big change, and in test
        /// mode it does not write the change time.
        /// </summary>
        public async Task<FeedsExportResult> ExportXmlAsync(BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, bool Force, string Filter, ILogger fileLog, bool onlySmallChange, IAbortableAction actionRegistration)
        {
            FeedsExportResult allExportsResult = new FeedsExportResult();
            EnumFinishState result = EnumFinishState.UNDEFINED;

            DateTime lastChangeDate = DateTime.Now;
            string changeReason = string.Empty;
            // The change check runs even when forced. lastChangeDate therefore holds the real
            // change date, and its message becomes the logged reason.
            ResultWithDate lastChange = await IsChangeXmlDataAsync(core, onlySmallChange);
            changeReason = lastChange.Message;
            lastChangeDate = lastChange.Date;
            bool canExport = Force || lastChange.Result;
            if (canExport)
            {
                RunLock locker = getRunLock(Filter);
                if (!locker.TryLock())
                {
                    if (fileLog != null) fileLog.Write("..Cannot start XML feed generation, another one is already running.");
                    result = EnumFinishState.CANCELLED;
                    allExportsResult.Result = result;
                    return allExportsResult;
                }
                try
                {
                    // A forced run is reported as "enforced", but the log line below still prints
                    // the change reason.
                    allExportsResult.ExportReason = Force ? "enforced" : changeReason;
                    if (fileLog != null)
                        fileLog.Write("..Starting XML feed generation, because " + changeReason);

                    BusinessCore.ResetXmlExportCancelling();

                    // Config failures set a readable message on the result. The outer finally
                    // still releases the lock and fills Domains.
                    if (!ReadConfig(core, UserConfigFile, true, fileLog))
                    {
                        allExportsResult.Result = EnumFinishState.ABORT;
                        allExportsResult.Message = "Cannot load user config file";
                        return allExportsResult;
                    }
                    if (Inherit && !ReadConfig(core, BuiltConfigFile, false, fileLog))
                    {
                        allExportsResult.Result = EnumFinishState.ABORT;
                        allExportsResult.Message = "Cannot load built-in config file";
                        return allExportsResult;
                    }
                    // A config change newer than the catalogue change blocks resuming a run that
                    // started before the config change.
                    if (_mainConfigTime > lastChangeDate) lastChangeDate = _mainConfigTime;

                    if (!core.UserSession.UserAccount.IsAnonymous)
                    {
                        core.UserSession.UserAccount = core.GetAnonymousAccount();
                    }

                    if (Filter == null) Filter = string.Empty;
                    DateTime firstStartTime = DateTime.Now, startTime = DateTime.Now;
                    string currentStatusFile = Path.Combine(OutputDir, "_currentStatus" + Filter + ".xml");
                    string lastStatusFile = Path.Combine(OutputDir, "_lastStatus" + Filter + ".xml");
                    bool canContinue = false;

                    if (File.Exists(currentStatusFile)) lastStatusFile = currentStatusFile;

                    SearchEnginesExportStatus lastStatus = new SearchEnginesExportStatus(lastStatusFile, true);
                    SearchEnginesExportStatus allStatus = new SearchEnginesExportStatus(currentStatusFile, false);

                    // Same resume rule as the synchronous path. The unfinished previous run must
                    // have started after the last catalogue or config change.
                    if (!Force && lastStatus.IsLoaded && !lastStatus.IsFinished && (lastStatus.DateStarted > lastChangeDate))
                    {
                        canContinue = true;
                        firstStartTime = lastStatus.DateStarted;
                        allStatus.Mode = EnumFeedExportMode.CONTINUE;
                        if (fileLog != null)
                        {
                            fileLog.Write(string.Format("..CONTINUING prev XML FEED export from {0}, last catalog change {1}",
                                lastStatus.DateStarted, lastChangeDate));
                        }
                    }

                    bool isSkippedBigChange = false;
                    // The last argument enables the 48-hour and night-time age rules, unless
                    // small-change mode is on.
                    ResultWithReason needFullExport = await checkFullExportNeededAsync(core, Force, lastChangeDate, onlySmallChange, true);
                    if (needFullExport.Result && fileLog != null)
                        fileLog.Write("..Full export needed, reason: " + needFullExport.Reason);
                    if (onlySmallChange)
                    {
                        // A missing duration falls back to 12 hours, which keeps small-change
                        // mode. A last full export under 5 minutes turns small-change mode off.
                        TimeSpan lastFullDuration = await core.readSVRGarbageTimeAsync("FULLSEARCHENGINES.Duration", new TimeSpan(12, 0, 0));
                        if (lastFullDuration.TotalMinutes < 5)
                            onlySmallChange = false;
                    }
                    // The full-export reason and flag are reported even when the run later aborts.
                    allExportsResult.FullExportReason = needFullExport.Reason;
                    allExportsResult.IsFull = needFullExport.Result;
                    if (!canContinue) lastStatus = null;
                    try
                    {
                        foreach (SettingItem item in Items)
                        {
                            if (string.IsNullOrEmpty(Filter) || Filter.Contains(item.Type))
                            {
                                // Opens this item's entry in the current status before the engine
                                // runs. An abort mid-engine therefore leaves an unfinished entry
                                // for the next resume.
                                SearchEngineExportStatus itemStatus = await allStatus.StartNewAsync(item.Name);
                                SearchEngineExportStatus lastItemStatus = null;
                                if (lastStatus != null) lastItemStatus = lastStatus.FindItemStatus(item.Name);

                                FeedExportResult feedResult = await ExportXmlForEngineAsync(core, friendlyFilterTranslator, item, DateTime.Now, fileLog, itemStatus, lastItemStatus, needFullExport.Result, onlySmallChange, actionRegistration);
                                // Every engine result, including the one that causes an abort, is
                                // added to the collected results.
                                allExportsResult.Add(feedResult);
                                EnumFinishState finishResult = feedResult.Result;
                                if (itemStatus.DifExport && !needFullExport.Result) allStatus.DifExport = true;
                                // In small-change mode an engine can skip a big change. The change
                                // time is then not recorded, so the next run still sees the
                                // catalogue as changed and handles it.
                                if (onlySmallChange && itemStatus.SkippedBigChange) isSkippedBigChange = true;
                                if (finishResult != EnumFinishState.SUCCESS
                                    && finishResult != EnumFinishState.SKIPPED)
                                {
                                    result = EnumFinishState.ABORT;
                                    itemStatus.Result = result;
                                    allExportsResult.Result = result;
                                    return allExportsResult;
                                }

                                // The item is marked finished before the cancellation check, so a
                                // cancelled run keeps its completed items for the next resume.
                                await itemStatus.SetFinishedAsync();
                                if (BusinessCore.IsXmlExportCancelling() || (actionRegistration != null && actionRegistration.IsAbortRequested()))
                                {
                                    BusinessCore.SetXmlExportCancelled();
                                    result = EnumFinishState.ABORT;
                                    allExportsResult.Result = result;
                                    return allExportsResult;
                                }
                            }
                            TimeSpan duration = DateTime.Now - startTime;
                            // While profiling, the loop stops after 10 minutes, and the run is
                            // still reported as SUCCESS.
                            if (Profiler.IsActive && duration.TotalMinutes > 10)
                            {
                                //start endless loop elimination
                                break;
                            }
                        }
                        // The change time is recorded only for unfiltered runs where no engine
                        // skipped a big change. Filtered runs and runs that deferred a big change
                        // leave it untouched.
                        if (string.IsNullOrEmpty(Filter) && !isSkippedBigChange)
                        {
                            if (fileLog != null) fileLog.Write("..marking last xml feed generate time: " + firstStartTime);
                            // In test mode the change time is not written, but the full-export
                            // time still is when no engine exported differentially.
                            if (!_isTest)
                                await WriteChangeXmlDataAsync(core, firstStartTime);
                            if (!allStatus.DifExport)
                                await WriteFullXmlExportToSVRAsync(core, firstStartTime);
                        }
                        else
                        {
                            if (fileLog != null) fileLog.Write("..NOT marking last xml feed generate time");
                        }
                        result = EnumFinishState.SUCCESS;
                    }
                    finally
                    {
                        // Runs on success, abort and exceptions alike. Only SUCCESS marks the
                        // status finished, so every other outcome leaves a resumable _lastStatus.
                        allStatus.Result = result;
                        if (result == EnumFinishState.SUCCESS)
                            await allStatus.SetFinishedAsync();
                        await allStatus.SaveAsync();
                        // The same rotation as the synchronous path. After a resume, the target is
                        // pointed back at the _lastStatus name so the current file does not
                        // overwrite itself.
                        if (lastStatusFile == currentStatusFile) lastStatusFile = Path.Combine(OutputDir, "_lastStatus" + Filter + ".xml");
                        if (File.Exists(lastStatusFile))
                        {
                            string lastBackup = lastStatusFile + "~";
                            if (File.Exists(lastBackup))
                                File.Delete(lastBackup);
                            File.Move(lastStatusFile, lastBackup);
                        }
                        File.Move(currentStatusFile, lastStatusFile);
                    }
                }
                finally
                {
                    locker.Unlock();
                    // Domains is filled after the lock is released, on every path that took the
                    // lock.
                    allExportsResult.Domains = allExportsResult.getUnskippedDomains();
                }
            }
            else
            {
                if (fileLog != null) fileLog.Write("..exiting XML feed generation, no change in catalogue");
                allExportsResult.Message = "No change in catalogue";
                result = EnumFinishState.SKIPPED;
            }
            // Reached on the success path and on the no-change path; the latter sets SKIPPED with
            // the "No change in catalogue" message.
            allExportsResult.Result = result;
            return allExportsResult;
        }

        /// <summary>
        /// The synchronous form of checkFullExportNeededAsync, with the age rules applied.
        /// </summary>
        bool checkFullExportNeeded(BusinessCore core, bool Force, DateTime lastChangeDate, bool smallChangeOnly, out string reason)
        {
            // Runs the async check on a thread-pool thread and blocks until it completes, with the
            // age rules always enabled.
            ResultWithReason result = Task.Run(() => checkFullExportNeededAsync(core, Force, lastChangeDate, smallChangeOnly, true)).GetAwaiter().GetResult();
            reason = result.Reason;
            return result.Result;
        }

        /// <summary>
        /// Returns true with a reason when a full export is needed. Force wins at once with the
        /// reason "forced". Otherwise the checks run in order against the stored time of the last
        /// full export: config time, age, Category and TaxClass objects, SEO, feed, price and
        /// delivery-time settings, then delivery methods, languages, countries, the active profile
        /// and discounts. Except for the two age rules, each later check runs only when no earlier
        /// check has matched, so the reason names the first trigger found.
        /// </summary>
        async Task<ResultWithReason> checkFullExportNeededAsync(BusinessCore core, bool Force, DateTime lastChangeDate, bool smallChangeOnly, bool checkElapsedTime)
        {
            bool needFullExport = Force;
            string fullExportReason = string.Empty;
            if (!needFullExport)
            {
                DateTime lastFullExport = await core.readSVRGarbageDateAsync("FULLSEARCHENGINES", lastChangeDate);
                // A config change newer than the last full export forces a full export and reports
                // which config part changed last.
                if (_mainConfigTime > lastFullExport)
                {
                    needFullExport = true;
                    fullExportReason = "config changed: " + _configPartLastChanged;
                }
                else
                {
                    TimeSpan elapsed = DateTime.Now - lastFullExport;
                    // Age rules apply only outside small-change mode and when the caller enables
                    // them.
                    if (!smallChangeOnly && checkElapsedTime)
                    {
                        if (elapsed.TotalHours > 48)
                        {
                            needFullExport = true;
                            fullExportReason = "more than 48 hours since last full export: " + lastFullExport.ToString();
                        }
                        // Both age rules can match. The later night-time reason then overwrites
                        // the 48-hour one; for example, 50 hours elapsed at 03:30 reports the
                        // night-time message.
                        int hour = DateTime.Now.Hour;
                        // Night means hours 3 to 5 on the local clock, 03:00 through 05:59. At 13
                        // hours elapsed, 04:30 triggers a full export and 06:10 does not.
                        if (elapsed.TotalHours > 12 && hour > 2 && hour < 6)
                        {
                            needFullExport = true;
                            fullExportReason = "more than 12 hours and is night time, last full export: " + lastFullExport.ToString();
                        }
                    }
                    if (!needFullExport)
                    {
                        // Takes the newest change among the Category and TaxClass objects, and
                        // reports which of the two types it was.
                        LastModifiedISObjectType lastObjectsModification = await getLastISObjectModificationAsync(core,
                            new ISObjectTypeEnum[] { ISObjectTypeEnum.Category, ISObjectTypeEnum.TaxClass });
                        if (lastObjectsModification.LastModified > lastFullExport)
                        {
                            needFullExport = true;
                            fullExportReason = "some of " + lastObjectsModification.ISObjectType.ToString() + " modified at " + lastObjectsModification.LastModified.ToString() + " since last full export: " + lastFullExport.ToString();
                        }
                        else
                        {
                            // From here, an else-if chain checks SEO, then feed settings, price
                            // settings and delivery-time settings. Only the first setting found
                            // newer than the last full export is reported.
                            DateTime seoLastModification = getSeoLastModification(core);
                            if (seoLastModification > lastFullExport)
                            {
                                needFullExport = true;
                                fullExportReason = "SEO settings modified at " + seoLastModification.ToString() + " since last full export: " + lastFullExport.ToString();
                            }
                            else if (core.XmlFeedSettings.LastModification > lastFullExport)
                            {
                                needFullExport = true;
                                fullExportReason = "settings for xml feeds modified at " + core.XmlFeedSettings.LastModification.ToString()
                                    + " since last full export: " + lastFullExport.ToString();
                            }
                            else if (core.PriceModule.PriceSettingLastModification > lastFullExport)
                            {
                                needFullExport = true;
                                fullExportReason = "price module settings modified at " + core.PriceModule.PriceSettingLastModification.ToString()
                                    + " since last full export: " + lastFullExport.ToString();
                            }
                            else if (core.DeliveryTimeSettings.LastModification > lastFullExport)
                            {
                                needFullExport = true;
                                fullExportReason = "delivery time settings modified at " + core.DeliveryTimeSettings.LastModification.ToString()
                                    + " since last full export: " + lastFullExport.ToString();
                            }
                            else
                            {
                                // Delivery methods matter only when the feeds export deliveries.
                                // With deliveries disabled, their changes never force a full
                                // export.
                                bool deliveriesEnabled = core.XmlFeedSettings.DeliveriesEnabled;
                                if (deliveriesEnabled)
                                {
                                    DateTime deliveryModification = getLastDeliveryChange(core);
                                    if (deliveryModification > lastFullExport)
                                    {
                                        needFullExport = true;
                                        fullExportReason = "some delivery method modified since last full export: " + lastFullExport.ToString();
                                    }
                                }

                                if (!needFullExport)
                                {
                                    DateTime lastLangChange = getLastLanguageChange(core);
                                    if (lastLangChange > lastFullExport)
                                    {
                                        needFullExport = true;
                                        fullExportReason = "some language modified since last full export: " + lastFullExport.ToString();
                                    }
                                }

                                if (!needFullExport)
                                {
                                    DateTime lastCountryChange = getLastCountryChange(core);
                                    if (lastCountryChange > lastFullExport)
                                    {
                                        needFullExport = true;
                                        fullExportReason = "some country modified since last full export: " + lastFullExport.ToString();
                                    }
                                }

                                if (!needFullExport)
                                {
                                    // A missing active profile never forces a full export.
                                    var profile = core.ActiveProfile;
                                    if (profile != null && profile.LastModification > lastFullExport)
                                    {
                                        needFullExport = true;
                                        fullExportReason = "profile modified since last full export: " + lastFullExport.ToString();
                                    }
                                }

                                if (!needFullExport)
                                {
                                    ResultWithDate otherDiscountChange = await getIsAnyDiscountChangedAsync(core, lastFullExport, false /*assigned discount change are handled with product changes, directly in XML file*/);
                                    if (otherDiscountChange.Result)
                                    {
                                        needFullExport = true;
                                        fullExportReason = "some discount (unassigned to product) changed: " + otherDiscountChange.Date.ToString();
                                    }
                                }
                                if (!needFullExport)
                                {
                                    ResultWithDate discountValidityChange = await getIsActionDiscountValidityChangedAsync(core, lastFullExport, false /*assigned discount change are handled with product changes, directly in XML file*/);
                                    if (discountValidityChange.Result)
                                    {
                                        needFullExport = true;
                                        fullExportReason = "some action discount validity changed: " + discountValidityChange.Date.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else fullExportReason = "forced";

            // The reason stays empty when no check matched.
            ResultWithReason result = new ResultWithReason();
            result.Result = needFullExport;
            result.Reason = fullExportReason;
            return result;
        }

        /// <summary>
        /// Returns the newest datChangedOn for a single object type id. DateTime.MinValue is
        /// returned when the query yields null or DBNull, for example when the table holds no rows
        /// of that type.
        /// </summary>
        DateTime getLastCategoryModification(BusinessCore core)
        {
            DateTime result = DateTime.MinValue;
            string sqt = "Select max( datChangedOn) from ISObject where intIDISObjectType=12";
            var odr = core.DBEngineMod.ExecuteScalar(CommandType.Text, sqt);
            if (odr!=null && odr != DBNull.Value)
            {
                result = odr.ConvertToDateTime(result);
            }
            return result;
        }

        /// <summary>
        /// Builds a comma-separated IN list from the enum values, then reads the single newest row.
        /// When no row matches, or a column is DBNull, the corresponding field of the result keeps
        /// its initial value.
        /// </summary>
        async Task<LastModifiedISObjectType> getLastISObjectModificationAsync(BusinessCore core, IEnumerable<ISObjectTypeEnum> isObjectTypes)
        {
            LastModifiedISObjectType result = new LastModifiedISObjectType();
            string typeIDs = string.Empty;
            foreach (var itype in isObjectTypes)
            {
                if (!string.IsNullOrEmpty(typeIDs))
                    typeIDs += ", ";
                typeIDs += ((int)itype).ToString();
            }
            // Ordering by datChangedOn descending with TOP 1 returns the type of the newest object
            // together with its date, which a plain max() cannot do.
            string cmd = "Select TOP 1 datChangedOn, intIDISObjectType from ISObject where intIDISObjectType in ("+typeIDs+") order by  datChangedOn DESC";
            using (DbDataReader odr = await core.DBEngineMod.ExecuteReaderAsync(CommandType.Text, cmd))
            {
                if (odr.Read())
                {
                    if (!await odr.IsDBNullAsync(0))
                    {
                        DateTime dt= await odr.GetFieldValueAsync<DateTime>(0);
                        result.LastModified = dt;
                    }
                    if (!await odr.IsDBNullAsync(1))
                    {
                        int it = await odr.GetFieldValueAsync<int>(1);
                        result.ISObjectType = (ISObjectTypeEnum)it;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Synchronous variant that returns only the newest date across the given types, with
        /// DateTime.MinValue when the query yields null or DBNull.
        /// </summary>
        DateTime getLastISObjectModification(BusinessCore core, IEnumerable<ISObjectTypeEnum> isObjectTypes)
        {
            DateTime result = DateTime.MinValue;
            string typeIDs = string.Empty;
            foreach (var itype in isObjectTypes)
            {
                if (!string.IsNullOrEmpty(typeIDs))
                    typeIDs += ", ";
                typeIDs +=  ((int)itype).ToString();
            }
            string sqt = "Select max( datChangedOn) from ISObject where intIDISObjectType in (" + typeIDs + ")";
            var odr = core.DBEngineMod.ExecuteScalar(CommandType.Text, sqt);
            if (odr != null && odr != DBNull.Value)
            {
                result = odr.ConvertToDateTime(result);
            }
            return result;
        }

        /// <summary>
        /// Returns the later of two times: the SEO global settings section's modification and the
        /// FRIENDLY_URL tag group's modification. When neither exists, the result is
        /// DateTime.MinValue, so SEO never forces a full export.
        /// </summary>
        DateTime getSeoLastModification(BusinessCore core)
        {
            DateTime result = DateTime.MinValue;
            GlobalSettSection gss = core.GetGlobalSettSection("SEOSETTINGS");
            if (gss != null)
                result = ((ISObjectBase)gss).LastModification;
            ISObjectType iotTagGroup = new ISObjectType(core, "TAGGROUPS");
            ISObjectBase tagGroup = core.GetISObjectByExternalID(iotTagGroup, "FRIENDLY_URL");
            if (tagGroup != null && tagGroup.LastModification > result)
                result = tagGroup.LastModification;
            return result;
        }



        public Exception LastException
        {
            get { return _LastException; }
        }

        /// <summary>
        /// Empty when no exception was stored. Otherwise the message and stack trace, separated by
        /// a CRLF line break.
        /// </summary>
        public string LastExceptionMessage
        {
            get
            {
                return (_LastException == null ? string.Empty : _LastException.Message + "\r\n" + _LastException.StackTrace);
            }
        }




    }
}
