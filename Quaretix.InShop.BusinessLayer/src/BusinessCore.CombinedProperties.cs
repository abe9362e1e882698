/*
 * Runs a phased, resumable precalculation of combined-property data and records its progress as
 * string key/value pairs in the SVR_Garbage table. Each phase call first checks the stored
 * last-started and last-finished phase names, then runs numbered steps, each calling two stored
 * procedures, until a step limit, a time budget, an abort request or an error stops it. The same
 * table is reached through typed write overloads that turn values into strings and typed readers
 * that parse them back with a default. The rest of the class part caches property text-value
 * tables, finds accounts by company ID or email, and switches languages on, off or to default in
 * the active profile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Utils;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Data.Common;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    ///Přístupový bod do business vrstvy.
    ///Abstrahuje a zjednodušuje veškeré přístupy do databáze v components a ostatních konzumentech busines logiky.
    ///</summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// Resets the finished flag to "0" and blanks the last-finished phase, so no later phase is
        /// reported as already finished. Then it runs the INIT phase, which executes only step 0;
        /// the maxSteps argument of 0 does not matter in that branch. If the feature key is off, it
        /// returns Result false with status UNKNOWN and writes nothing.
        /// </summary>
        public BusinessCore.CombinedPropertiesRecalculationResult InitPrecalculateCombinedProperties()
        {
            bool hasEnabled = getIsCombinedPropertyKeyEnabled();
            if (!hasEnabled)
            {
                return new CombinedPropertiesRecalculationResult() { Result = false, Status = CombinedPropertiesRecalculationStatusEnum.UNKNOWN };
            }
            writeSVRGarbage("COMBINEDPROPERTIES.FINISHED", false);
            writeSVRGarbage("COMBINEDPROPERTIES.LASTFINISHED.PHASE", "");
            return PrecalculateCombinedProperties(0, 60, CombinedPropertiesRecalculationPhaseEnum.INIT);
        }

        /// <summary>
        /// Async counterpart of InitPrecalculateCombinedProperties with the same resets and the
        /// same INIT call. The logger and abort handle are passed through to the phase runner.
        /// </summary>
        public async Task<BusinessCore.CombinedPropertiesRecalculationResult> InitPrecalculateCombinedPropertiesAsync(ILogger logger, IAbortableAction abortableAction)
        {
            bool hasEnabled = getIsCombinedPropertyKeyEnabled();
            if (!hasEnabled)
            {
                return new CombinedPropertiesRecalculationResult() { Result = false, Status = CombinedPropertiesRecalculationStatusEnum.UNKNOWN };
            }
            await writeSVRGarbageAsync("COMBINEDPROPERTIES.FINISHED", false);
            await writeSVRGarbageAsync("COMBINEDPROPERTIES.LASTFINISHED.PHASE", "");
            return await PrecalculateCombinedPropertiesAsync(0, 60, CombinedPropertiesRecalculationPhaseEnum.INIT, logger, abortableAction);
        }

        /// <summary>
        /// Turns a stored phase name back into the enum and falls back to defValue when the value
        /// is null or fails to parse. Upper-casing first makes a stored "second" match SECOND. A
        /// blank value, such as the one written by the init methods, fails the parse and yields
        /// defValue.
        /// </summary>
        private CombinedPropertiesRecalculationPhaseEnum strToRecalculationPhase(string value, CombinedPropertiesRecalculationPhaseEnum defValue)
        {
            CombinedPropertiesRecalculationPhaseEnum phase = CombinedPropertiesRecalculationPhaseEnum.NONE;
            if (value == null) return defValue;
            if (Enum.TryParse<CombinedPropertiesRecalculationPhaseEnum>(value.ToUpper(), out phase))
            {
                return phase;
            }
            return defValue;
        }

        /// <summary>
        /// Vykonani/prekocovani iteraci propcnt
        /// </summary>
        /// <param name="maxSteps"></param>
        public CombinedPropertiesRecalculationResult PrecalculateCombinedProperties(int maxSteps, int maxSeconds, CombinedPropertiesRecalculationPhaseEnum phase)
        {
            // Guards run in this order for any phase other than INIT: a phase equal to the last
            // finished one returns ALREADYFINISHED with Result true; a phase equal to the last
            // started one returns DISABLEDREPEAT; a phase earlier in enum order than the last
            // started one returns DISABLEDSTART. INIT skips all three and can always be rerun.
            CombinedPropertiesRecalculationResult result = new CombinedPropertiesRecalculationResult();
            string strLastFinishedPhase = readSVRGarbage("COMBINEDPROPERTIES.LASTFINISHED.PHASE");
            CombinedPropertiesRecalculationPhaseEnum lastFinishedPhase = strToRecalculationPhase(strLastFinishedPhase, CombinedPropertiesRecalculationPhaseEnum.NONE);
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT)
            {
                if (phase == lastFinishedPhase)
                {
                    result.Result = true;
                    result.Status = CombinedPropertiesRecalculationStatusEnum.ALREADYFINISHED;
                    return result;
                }
            }
            string strLastStartedPhase = readSVRGarbage("COMBINEDPROPERTIES.LASTSTARTED.PHASE");
            CombinedPropertiesRecalculationPhaseEnum lastStartedPhase = strToRecalculationPhase(strLastStartedPhase, CombinedPropertiesRecalculationPhaseEnum.NONE);
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT && phase == lastStartedPhase)
            {
                result.Result = false;
                result.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDREPEAT;
                return result;
            }
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT && phase < lastStartedPhase)
            {
                result.Result = false;
                result.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDSTART;
                return result;
            }
            // LAST may start only while SECOND is the last started phase and is not also the last
            // finished one. Any other stored state returns DISABLEDSTART.
            if (phase == CombinedPropertiesRecalculationPhaseEnum.LAST)
            {
                if (lastFinishedPhase == CombinedPropertiesRecalculationPhaseEnum.SECOND || lastStartedPhase != CombinedPropertiesRecalculationPhaseEnum.SECOND)
                {
                    result.Result = false;
                    result.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDSTART;
                    return result;
                }
            }
            DateTime parentStart = DateTime.Now;
            // Steps resume after the stored last step, and a missing key gives -1. For example, -1
            // makes the first step 0, and with maxSteps 5 the loop then runs steps 0 through 5,
            // six in all.
            int lastFinishedStep = readSVRGarbageInt("COMBINEDPROPERTIES.LASTSTEP", -1);
            try
            {
                // The phase is marked as started before any work runs. If a step then throws, the
                // stored last-started phase stays set to this phase while last-finished does not,
                // so a second call for the same phase returns DISABLEDREPEAT.
                writeSVRGarbage("COMBINEDPROPERTIES.LASTSTARTED.PHASE", phase.ToString());
                if (phase == CombinedPropertiesRecalculationPhaseEnum.INIT)
                {
                    result.LastStartedStep = 0;
                    PrecalculateCombinedProperties(0);
                    result.Result = true;
                    result.Status = CombinedPropertiesRecalculationStatusEnum.SUCCESS;
                    result.CalculatedSteps = 1;
                    result.LastFinishedStep = 0;
                }
                else
                {
                    bool canContinue = true;
                    DateTime startTime = DateTime.Now;
                    int nextStep = lastFinishedStep + 1;
                    result.Result = true;
                    // If nextStep already exceeds maxSteps, no step runs and Result stays true.
                    // The phase is still recorded as finished below, but SUCCESS is set only when
                    // LastFinishedStep equals maxSteps.
                    while (canContinue && nextStep <= maxSteps)
                    {
                        result.LastStartedStep = nextStep;
                        PrecalculateCombinedProperties(nextStep);
                        result.LastFinishedStep = nextStep;
                        result.CalculatedSteps++;
                        TimeSpan duration = DateTime.Now - startTime;
                        // The time budget is checked only after a step completes, so a long step
                        // can overrun it, and the check is skipped after the final step. For
                        // example, with maxSteps 10 and maxSeconds 60, step 3 ending at 61 seconds
                        // gives TIMEOUT with LastFinishedStep 3, while step 10 ending late still
                        // counts as SUCCESS.
                        if (duration.TotalSeconds >= maxSeconds && result.LastFinishedStep < maxSteps)
                        {
                            result.Status = CombinedPropertiesRecalculationStatusEnum.TIMEOUT;
                            result.Result = false;
                            canContinue = false;
                        }
                        nextStep++;
                    }
                    // The global finished flag becomes "1" only when the phase actually reaches
                    // maxSteps without a timeout.
                    if (result.Result && result.LastFinishedStep == maxSteps)
                    {
                        writeSVRGarbage("COMBINEDPROPERTIES.FINISHED", true);
                        result.Status = CombinedPropertiesRecalculationStatusEnum.SUCCESS;
                    }
                }
                // Only a run with Result still true records the phase as last finished, so a
                // timed-out phase can be resumed. Duration and status are written per phase name
                // in every outcome that reaches this point, TIMEOUT included.
                if (result.Result) writeSVRGarbage("COMBINEDPROPERTIES.LASTFINISHED.PHASE", phase.ToString());
                TimeSpan durationP = DateTime.Now - parentStart;
                writeSVRGarbage("COMBINEDPROPERTIES.PHASE_" + phase.ToString() + ".DURATION", durationP);
                writeSVRGarbage("COMBINEDPROPERTIES.PHASE_" + phase.ToString() + ".STATUS", result.Status.ToString());
            }
            catch (Exception ex)
            {
                // On any exception, the phase duration and status keys above are not written. The
                // exception text is logged against the current account and the caller gets Result
                // false with status ERROR.
                result.Result = false;
                result.Status = CombinedPropertiesRecalculationStatusEnum.ERROR;
                LogError(ex.ToString(), (int)LogItemNames.UTASK, -1, UserSession.IDAccount, "PrecalculateCombinedProperties");
            }
            return result;
        }

        public async Task<CombinedPropertiesRecalculationResult> PrecalculateCombinedPropertiesAsync(int maxSteps, int maxSeconds, CombinedPropertiesRecalculationPhaseEnum phase, ILogger logger, IAbortableAction abortableAction)
        {
            // Same guard order and state keys as the synchronous phase runner. The async form adds
            // an abort check before each step and writes the exception to the supplied logger as
            // well as to the error log.
            CombinedPropertiesRecalculationResult result = new CombinedPropertiesRecalculationResult();
            string strLastFinishedPhase = await this.readSVRGarbageAsync("COMBINEDPROPERTIES.LASTFINISHED.PHASE");
            CombinedPropertiesRecalculationPhaseEnum lastFinishedPhase = strToRecalculationPhase(strLastFinishedPhase, CombinedPropertiesRecalculationPhaseEnum.NONE);
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT)
            {
                if (phase == lastFinishedPhase)
                {
                    result.Result = true;
                    result.Status = CombinedPropertiesRecalculationStatusEnum.ALREADYFINISHED;
                    return result;
                }
            }
            string strLastStartedPhase = await this.readSVRGarbageAsync("COMBINEDPROPERTIES.LASTSTARTED.PHASE");
            CombinedPropertiesRecalculationPhaseEnum lastStartedPhase = strToRecalculationPhase(strLastStartedPhase, CombinedPropertiesRecalculationPhaseEnum.NONE);
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT && phase == lastStartedPhase)
            {
                result.Result = false;
                result.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDREPEAT;
                return result;
            }
            if (phase != CombinedPropertiesRecalculationPhaseEnum.INIT && phase < lastStartedPhase)
            {
                result.Result = false;
                result.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDSTART;
                return result;
            }
            if (phase == CombinedPropertiesRecalculationPhaseEnum.LAST)
            {
                if (lastFinishedPhase == CombinedPropertiesRecalculationPhaseEnum.SECOND || lastStartedPhase != CombinedPropertiesRecalculationPhaseEnum.SECOND)
                {
                    result.Result = false;
                    result.Status = CombinedPropertiesRecalculationStatusEnum.DISABLEDSTART;
                    return result;
                }
            }
            DateTime start = DateTime.Now;
            int lastFinishedStep = await this.readSVRGarbageIntAsync("COMBINEDPROPERTIES.LASTSTEP", -1);
            try
            {
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.LASTSTARTED.PHASE", phase.ToString());
                if (phase == CombinedPropertiesRecalculationPhaseEnum.INIT)
                {
                    result.LastStartedStep = 0;
                    await this.PrecalculateCombinedPropertiesAsync(0);
                    result.Result = true;
                    result.Status = CombinedPropertiesRecalculationStatusEnum.SUCCESS;
                    result.CalculatedSteps = 1;
                    result.LastFinishedStep = 0;
                }
                else
                {
                    bool canContinue = true;
                    DateTime startTime = DateTime.Now;
                    int nextStep = lastFinishedStep + 1;
                    result.Result = true;
                    while (canContinue && nextStep <= maxSteps)
                    {
                        // The abort check runs before each step, so a step that has started always
                        // completes. Returning here skips the last-finished, duration and status
                        // writes, so the phase stays recorded as started but not finished.
                        if (abortableAction != null && abortableAction.IsAbortRequested())
                        {
                            result.Result = false;
                            result.Status = CombinedPropertiesRecalculationStatusEnum.ABORT;
                            return result;
                        }
                        result.LastStartedStep = nextStep;
                        // Shows progress through the abort handle as text such as "SECOND Phase,
                        // Step: 3".
                        abortableAction?.StartPhase($"{phase.ToString()} Phase, Step: {nextStep.ToString()}");
                        await this.PrecalculateCombinedPropertiesAsync(nextStep);
                        result.LastFinishedStep = nextStep;
                        result.CalculatedSteps++;
                        TimeSpan duration = DateTime.Now - startTime;
                        if (duration.TotalSeconds >= maxSeconds && result.LastFinishedStep < maxSteps)
                        {
                            result.Status = CombinedPropertiesRecalculationStatusEnum.TIMEOUT;
                            result.Result = false;
                            canContinue = false;
                        }
                        nextStep++;
                    }
                    if (result.Result && result.LastFinishedStep == maxSteps)
                    {
                        await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.FINISHED", true);
                        result.Status = CombinedPropertiesRecalculationStatusEnum.SUCCESS;
                    }
                }
                if (result.Result) await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.LASTFINISHED.PHASE", phase.ToString());
                TimeSpan durationP = DateTime.Now - start;
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.PHASE_" + phase.ToString() + ".DURATION", durationP);
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.PHASE_" + phase.ToString() + ".STATUS", result.Status.ToString());
            }
            catch (Exception ex)
            {
                result.Result = false;
                result.Status = CombinedPropertiesRecalculationStatusEnum.ERROR;
                // The logger is called before LogError, so the exception reaches the logger even
                // if LogError fails.
                logger.Write("PrecalculateCombinedPropertiesAsync", ex);
                LogError(ex.ToString(), (int)LogItemNames.UTASK, -1, UserSession.IDAccount, "PrecalculateCombinedPropertiesAsync");
            }
            return result;
        }

        private void PrecalculateCombinedProperties(int step)
        {
            // Both the shared last-step keys and the per-step keys are given a start timestamp,
            // and their FINISHED value is blanked first. A step that fails therefore leaves a
            // STARTED time with an empty FINISHED value.
            writeSVRGarbage("COMBINEDPROPERTIES.LASTSTEP.STARTED", DateTime.Now);
            writeSVRGarbage("COMBINEDPROPERTIES.LASTSTEP.FINISHED", string.Empty);
            writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".STARTED", DateTime.Now);
            writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".FINISHED", string.Empty);
            DateTime start = DateTime.Now;
            string cmd = "sp_UpdateProductInLevelForCombinedProperties_step";
            try
            {
                // The two stored procedures run in this fixed order for the same step number. The
                // first one's time is stored as DURATION.1, the second one's as DURATION.2, and
                // both together as DURATION.
                _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, cmd, new SqlParameter("@step", step));
                TimeSpan duration = DateTime.Now - start;
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION.1", duration);
                DateTime start1 = DateTime.Now;
                cmd = "sp_UpdateProductCountsForCombinedProperties2_step";
                _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, cmd, new SqlParameter("@step", step));
                duration = DateTime.Now - start1;
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION.2", duration);
                duration = DateTime.Now - start;
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION", duration);
                writeSVRGarbage("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".FINISHED", DateTime.Now);
                // Removes the cached MAXCOMBINEDPROPERTIES count after each successful step so
                // that later reads do not use a count computed before the recalculation.
                _Cache.Remove("MAXCOMBINEDPROPERTIES", "COUNT", 0, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                // Adds the name of the procedure that was running (either one, depending on how
                // far the step got) and the step number to the exception's Data, then rethrows
                // with the original stack trace for the phase runner's error log.
                ex.Data["LastCommand"] = cmd;
                ex.Data["Step"] = step;
                throw;
            }
        }

        private async Task PrecalculateCombinedPropertiesAsync(int step)
        {
            // Async twin of the synchronous step method, with the same keys, procedure order and
            // exception annotation.
            await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.LASTSTEP.STARTED", DateTime.Now);
            await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.LASTSTEP.FINISHED", string.Empty);
            await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".STARTED", DateTime.Now);
            await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".FINISHED", string.Empty);
            DateTime start = DateTime.Now;
            string cmd = "sp_UpdateProductInLevelForCombinedProperties_step";
            try
            {
                await _DBEngine.ExecuteNonQueryAsync(CommandType.StoredProcedure, cmd, new SqlParameter("@step", step));
                TimeSpan duration = DateTime.Now - start;
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION.1", duration);
                DateTime start1 = DateTime.Now;
                cmd = "sp_UpdateProductCountsForCombinedProperties2_step";
                await _DBEngine.ExecuteNonQueryAsync(CommandType.StoredProcedure, cmd, new SqlParameter("@step", step));
                duration = DateTime.Now - start1;
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION.2", duration);
                duration = DateTime.Now - start;
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".DURATION", duration);
                await this.writeSVRGarbageAsync("COMBINEDPROPERTIES.STEP_" + step.ToString() + ".FINISHED", DateTime.Now);
                _Cache.Remove("MAXCOMBINEDPROPERTIES", "COUNT", 0, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                ex.Data["LastCommand"] = cmd;
                ex.Data["Step"] = step;
                throw;
            }
        }

        public void writeSVRGarbage(string key, DateTime value)
        {
            // Writes the value in the round-trip "o" format, which readSVRGarbageDate tries first
            // when parsing.
            writeSVRGarbage(key, value.ToString("o"));
        }

        /// <summary>
        /// Write svr garbage asynchronous.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public async Task writeSVRGarbageAsync(string key, DateTime value)
        {
            await this.writeSVRGarbageAsync(key, value.ToString("o"));
        }

        public void writeSVRGarbage(string key, TimeSpan value)
        {
            // The "c" format gives invariant text such as "00:01:05.5000000" for 65.5 seconds,
            // which readSVRGarbageTime parses exactly.
            writeSVRGarbage(key, value.ToString("c"));
        }

        public async Task writeSVRGarbageAsync(string key, TimeSpan value)
        {
            await this.writeSVRGarbageAsync(key, value.ToString("c"));
        }

        public void writeSVRGarbage(string key, int value)
        {
            writeSVRGarbage(key, value.ToString());
        }

        public async Task writeSVRGarbageAsync(string key, int value)
        {
            await this.writeSVRGarbageAsync(key, value.ToString());
        }

        /// <summary>
        /// Booleans are stored as "1" or "0". readSVRGarbageBool accepts these as well as "true"
        /// and "false".
        /// </summary>
        public void writeSVRGarbage(string key, bool value)
        {
            if (value)
                writeSVRGarbage(key, 1);
            else
                writeSVRGarbage(key, 0);
        }

        public async Task writeSVRGarbageAsync(string key, bool value)
        {
            if (value)
                await this.writeSVRGarbageAsync(key, 1);
            else
                await this.writeSVRGarbageAsync(key, 0);
        }

        public string readSVRGarbage(string key)
        {
            // This instance read goes through DBEngineMod, while the async read and all writes in
            // this class part use _DBEngine.
            return readSVRGarbage(DBEngineMod, key);
        }

        public static string readSVRGarbage(DBEngine dbEngine, string key)
        {
            // Only the first returned row is read. A missing key returns null, and the typed
            // readers turn null into their default.
            string sql = "Select strValue from SVR_Garbage where strKey = @strKey";
            using (DbDataReader rdr = dbEngine.ExecuteReader(CommandType.Text, sql, new SqlParameter("@strKey", key)))
            {
                if (rdr.Read())
                {
                    return rdr.GetString(0);
                }
            }
            return null;
        }

        public async Task<string> readSVRGarbageAsync(string key)
        {
            return await readSVRGarbageAsync(this._DBEngine, key);
        }

        public static async Task<string> readSVRGarbageAsync(DBEngine dbEngine, string key)
        {
            string cmd = "Select strValue from SVR_Garbage where strKey = @strKey";
            using (DbDataReader reader = await dbEngine.ExecuteReaderAsync(CommandType.Text, cmd, new SqlParameter("@strKey", key)))
            {
                if (await reader.ReadAsync())
                {
                    return reader.GetString(0);
                }
            }
            return null;
        }

        public DateTime readSVRGarbageDate(string key, DateTime defValue)
        {
            return readSVRGarbageDate(this.DBEngineMod, key, defValue);
        }

        /// <summary>
        /// Empty or missing values give defValue. Text in the "o" format parses with its DateTime
        /// kind kept, and any other text falls back to Convert.ToDateTime with the current culture,
        /// which throws if it cannot parse the value.
        /// </summary>
        public static DateTime readSVRGarbageDate(DBEngine dbEngine, string key, DateTime defValue)
        {
            string sValue = readSVRGarbage(dbEngine, key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
            {
                DateTime dateValue;
                if (DateTime.TryParseExact(sValue, "o", null, System.Globalization.DateTimeStyles.RoundtripKind, out dateValue))
                    return dateValue;
                else
                    return Convert.ToDateTime(sValue);
            }
        }

        public TimeSpan readSVRGarbageTime(string key, TimeSpan defValue)
        {
            return readSVRGarbageTime(this.DBEngineMod, key, defValue);
        }

        /// <summary>
        /// Empty or missing values give defValue. Text in the exact "c" format parses first, and
        /// anything else goes to TimeSpan.Parse, which throws on text it cannot read.
        /// </summary>
        public static TimeSpan readSVRGarbageTime(DBEngine dbEngine, string key, TimeSpan defValue)
        {
            string sValue = readSVRGarbage(dbEngine, key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
            {
                TimeSpan value;
                if (TimeSpan.TryParseExact(sValue, "c", null, System.Globalization.TimeSpanStyles.None, out value))
                    return value;
                else
                    return TimeSpan.Parse(sValue);
            }
        }

        public async Task<DateTime> readSVRGarbageDateAsync(string key, DateTime defValue)
        {
            return await readSVRGarbageDateAsync(this._DBEngine, key, defValue);
        }

        /// <summary>
        /// Same parsing order as the synchronous date reader: exact "o" first, then
        /// Convert.ToDateTime, which can throw.
        /// </summary>
        public static async Task<DateTime> readSVRGarbageDateAsync(DBEngine dbEngine, string key, DateTime defValue)
        {
            string sValue = await readSVRGarbageAsync(dbEngine, key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;

            DateTime dateValue;
            if (DateTime.TryParseExact(sValue, "o", null, System.Globalization.DateTimeStyles.RoundtripKind, out dateValue))
                return dateValue;

            return Convert.ToDateTime(sValue);
        }

        public async Task<TimeSpan> readSVRGarbageTimeAsync(string key, TimeSpan defValue)
        {
            return await readSVRGarbageTimeAsync(this._DBEngine, key, defValue);
        }

        /// <summary>
        /// Unlike the synchronous time reader, this version catches a failed TimeSpan.Parse and
        /// returns defValue instead of throwing.
        /// </summary>
        public static async Task<TimeSpan> readSVRGarbageTimeAsync(DBEngine dbEngine, string key, TimeSpan defValue)
        {
            string sValue = await readSVRGarbageAsync(dbEngine, key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;

            TimeSpan dateValue;
            if (TimeSpan.TryParseExact(sValue, "c", null, System.Globalization.TimeSpanStyles.None, out dateValue))
                return dateValue;

            try
            {
                return TimeSpan.Parse(sValue);
            }
            catch (Exception)
            {
                return defValue;
            }
        }

        /// <summary>
        /// Empty or missing values give defValue. Non-numeric text makes Convert.ToInt32 throw a
        /// FormatException.
        /// </summary>
        public int readSVRGarbageInt(string key, int defValue)
        {
            string sValue = this.readSVRGarbage(key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
                return Convert.ToInt32(sValue);
        }

        public async Task<int> readSVRGarbageIntAsync(string key, int defValue)
        {
            string sValue = await this.readSVRGarbageAsync(key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
                return Convert.ToInt32(sValue);
        }

        /// <summary>
        /// Strips spaces and turns commas into dots before parsing with the invariant culture. For
        /// example, "1 234,5" becomes "1234.5" and returns 1234.5.
        /// </summary>
        public double readSVRGarbageDouble(string key, double defValue)
        {
            string sValue = this.readSVRGarbage(key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
            {
                sValue = sValue.Replace(" ", "").Replace(",", ".");
                return Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public async Task<double> readSVRGarbageDoubleAsync(string key, double defValue)
        {
            string sValue = await this.readSVRGarbageAsync(key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
            {
                sValue = sValue.Replace(" ", "").Replace(",", ".");
                return Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// "1" or any casing of "true" gives true, and "0" or any casing of "false" gives false.
        /// Other text, such as "yes", gives defValue just as an empty value does.
        /// </summary>
        public bool readSVRGarbageBool(string key, bool defValue)
        {
            string sValue = this.readSVRGarbage(key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
            {
                if (sValue == "1" || sValue.ToLower() == "true")
                    return true;
                if (sValue == "0" || sValue.ToLower() == "false")
                    return false;
                return defValue;
            }
        }

        public async Task<bool> readSVRGarbageBoolAsync(string key, bool defValue)
        {
            string sValue = await this.readSVRGarbageAsync(key);
            if (string.IsNullOrEmpty(sValue))
                return defValue;
            else
            {
                if (sValue == "1" || sValue.ToLower() == "true")
                    return true;
                if (sValue == "0" || sValue.ToLower() == "false")
                    return false;
                return defValue;
            }
        }

        public void writeSVRGarbage(string key, string value)
        {
            // Every typed write overload ends here. The key and the string value are passed to the
            // SVR_Insert_Garbage stored procedure.
            _DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, "SVR_Insert_Garbage", new SqlParameter("@strKey", key), new SqlParameter("@strValue", value));
        }

        /// <summary>
        /// Write svr garbage asynchronous.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public async Task writeSVRGarbageAsync(string key, string value)
        {
            // Async form of the string write, which every async overload ends in.
            await this._DBEngine.ExecuteNonQueryAsync(CommandType.StoredProcedure, "SVR_Insert_Garbage", new SqlParameter("@strKey", key), new SqlParameter("@strValue", value));
        }

        /// <summary>
        /// Pokud je property management select (PropertyTextValue), pak je
        /// možné pro danou property vrátit table textových hodnot. (tabulku
        /// lze použít pro rychlé nalezení konkrétní hodnoty bez nutnosti
        /// procházení načtené hlavní collection)
        /// </summary>
        /// <param name="IDProperty">IDProperty</param>
        /// <returns>Table textových (PropertyTextValue) hodnot, nebo NULL pokud daná property není management select</returns>
        internal Dictionary<string, int> GetPropertyTextValuesTable(int IDProperty)
        {
            // The per-property table cache is created on first use. Once a property's table is
            // stored, later calls return that same dictionary object without reloading the
            // property.
            if (_propertyTextValuesTables == null)
                _propertyTextValuesTables = new Dictionary<int, Dictionary<string, int>>();
            if (_propertyTextValuesTables.ContainsKey(IDProperty))
                return _propertyTextValuesTables[IDProperty];
            Property property = GetProperty(IDProperty);
            // table textovych hodnot materninske vlastnosti lze cachovat jen v pripade ze vlastnost je management select
            if (property.Type == (int)EnumPropertyType.VALUELIST)
            {
                Dictionary<string, int> _myTable = loadPropertyTextTableByValue(property);
                _propertyTextValuesTables.Add(IDProperty, _myTable);
                return _myTable;
            }
            return null;
        }

        /// <summary>
        /// Maps each text value to its index in PropertyTextValues. The lookup ignores case under
        /// the current culture, and duplicates keep their first index. For example, "Red", "red",
        /// "Blue" give {"Red":0, "Blue":2}.
        /// </summary>
        private Dictionary<string, int> loadPropertyTextTableByValue(Property property)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            for (int ptvInd = 0; ptvInd < property.PropertyTextValues.Count; ptvInd++)
            {
                PropertyTextValue ptv = property.PropertyTextValues[ptvInd];
                if (!table.ContainsKey(ptv.Value))
                    table.Add(ptv.Value, ptvInd);
            }
            return table;
        }

        /// <summary>
        /// Set to true in web-shop preview when testing web-shop. It ensures that localized strings will raise exceptions if some string
        /// is not found in the webshop. It should never be set to true in public web-shop.
        /// </summary>
        public bool PreviewMode { get; set; }

        /// <summary>
        /// Returns true only when segmentation exists, is active and the new product ID is above
        /// its MaxID. For example, with MaxID 1000, product 1001 gives true and product 1000 gives
        /// false.
        /// </summary>
        public bool SegmentationRebuildNeeded(int NewIDProduct)
        {
            if (ProductSegmentation != null && ProductSegmentation.IsSegmented && ProductSegmentation.MaxID < NewIDProduct)
                return true;
            return false;
        }

        /// <summary>
        /// Returns PropertyTextValue by UID. PropertyTextValue is unquely identified pair defined by IDProperty and Value.
        /// PropertyTextValue is looked up using combination of cache and databse search.
        /// </summary>
        /// <param name="UID">
        /// Standardly builded UID (property UID + "!T" + Value.ToLower()
        /// </param>
        /// <returns>
        /// PropertyTextValue. Can be null if object is not found.
        /// </returns>
        public PropertyTextValue GetPropertyTextValue(string UID)
        {
            // Only the EdbItmNotExists exception is turned into a null result. Any other exception
            // from loading the value goes on to the caller.
            PropertyTextValue tmpPtxValue = null;
            try
            {
                tmpPtxValue = new PropertyTextValue(this, UID, 1, true);
            }
            catch (EdbItmNotExists)
            {
                tmpPtxValue = null;
            }
            return tmpPtxValue;
        }

        /// <summary>
        /// Returns the first account found using IDCompany.
        /// </summary>
        /// <param name="companyId">
        /// IDCompany of the account.
        /// </param>
        /// <returns>
        /// The first account with IDCompany equal to companyId or null if no such account exists.
        /// </returns>
        public Account GetFirstAccountByCompanyID(string companyId)
        {
            // Disabled accounts are excluded, and the company ID may match any of the three
            // company columns. No ordering is set, so index 0 is whichever row the collection
            // returns first.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithCompanyID");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Returns the latest account found using IDCompany.
        /// </summary>
        /// <param name="companyId">
        /// IDCompany of the account.
        /// </param>
        /// <returns>
        /// The latest account with IDCompany equal to companyId or null if no such account exists.
        /// </returns>
        public Account GetLastAccountWithCompanyID(string companyId)
        {
            // Same filters as GetFirstAccountByCompanyID, plus ordering by AccountID with the flag
            // true. The account returned is the first one in that ordering.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithCompanyID");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            accounts.setOrdering("AccountID", true);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Returns the first account found using Email.
        /// </summary>
        /// <param name="email">
        /// Email of the account.
        /// </param>
        /// <returns>
        /// The first account with Email equal to email or null if no such account exists.
        /// </returns>
        public Account GetFirstAccountByEmail(string email)
        {
            // Disabled accounts are excluded, and the email may match either the contact or the
            // invoice email. No ordering is set.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithEmail");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Returns the latest account found using Email.
        /// </summary>
        /// <param name="email">
        /// Email of the account.
        /// </param>
        /// <returns>
        /// The latest with Email equal to email or null if no such account exists.
        /// </returns>
        public Account GetLastAccountWithEmail(string email)
        {
            // Same filters as GetFirstAccountByEmail, ordered by AccountID with the flag true, and
            // the first row is returned.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithEmail");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            accounts.setOrdering("AccountID", true);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Returns the latest account found using IDCompany AND Email.
        /// </summary>
        /// <param name="companyId">
        /// IDCompany.
        /// </param>
        /// <param name="email">
        /// Email.
        /// </param>
        /// <returns>
        /// The latest account found using IDCompany AND Email or null if no such account exists.
        /// </returns>
        public Account GetLastAccountWithCompanyIDAndEmail(string companyId, string email)
        {
            // Applies both the company-ID OR condition and the email OR condition, plus the
            // disabled filter and the AccountID ordering. Index 0 of the result is returned.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithCompanyIdAndEmail");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            accounts.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            accounts.setOrdering("AccountID", true);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Returns true if given language is enabled in the active profile.
        /// </summary>
        /// <param name="language">
        /// Language to be checked for in active profile.
        /// </param>
        internal bool IsLanguageEnabledInActiveProfile(Language language)
        {
            // A linear scan of the enabled languages, matched by IDLanguage rather than by object
            // reference.
            Language[] enabledLanguages = GetEnabledLangs();
            foreach (Language enabledLanguage in enabledLanguages)
            {
                if (enabledLanguage.IDLanguage == language.IDLanguage)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified language is enabled.
        /// </summary>
        /// <param name="language">
        /// Language to be enabled/disabled.
        /// </param>
        /// <param name="isEnabled">
        /// Specifies whether the specified language will be enabled or disabled.
        /// </param>
        internal void SetIsLanguageEnabledInActiveProfile(Language language, bool isEnabled)
        {
            BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            bool languageFound = false;
            bool changed = false;
            // The loop does not stop at the first match. When disabling, every profile entry for
            // the language is marked as deleted; when enabling, a match only sets the found flag.
            for (int index = 0; index < profileLanguages.Count; index++)
            {
                Language profileLanguage = (profileLanguages[index] as BaseBusinessObject).GetValue("Language") as Language;
                if (language.IDLanguage == profileLanguage.IDLanguage)
                {
                    if (!isEnabled)
                    {
                        BaseBusinessObject profileLanguageDeleted = profileLanguages[index] as BaseBusinessObject;
                        profileLanguageDeleted.SignedAsDeleted(true);
                        changed = true;
                    }
                    else
                        languageFound = true;
                }
            }
            if (isEnabled && !languageFound)
            {
                // The language is added through a method called AddLanguage, found at run time on
                // the active profile's actual type. The call fails if that type has no such public
                // method.
                MethodInfo method = ActiveProfile.GetType().GetMethod("AddLanguage");
                object[] parameters = new object[] { language };
                method.Invoke(ActiveProfile, parameters);
                changed = true;
            }
            // The profile is saved only when something changed. Disabling a language that is not
            // in the profile therefore saves nothing.
            if (changed)
                ActiveProfile.Save();
        }

        /// <summary>
        /// Returns true if the profile language is used as default for the WebShop.
        /// </summary>
        /// <param name="language">
        /// Language to be checked.
        /// </param>
        internal bool IsLanguageDefaultInActiveProfile(Language language)
        {
            BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            if (profileLanguages != null)
            {
                for (int index = 0; index < profileLanguages.Count; index++)
                {
                    BaseBusinessObject item = profileLanguages[index] as BaseBusinessObject;
                    // Reads IDLanguage and IsDefault by name with direct casts. The first matching
                    // entry decides the result, and a missing collection or no match gives false.
                    int idLanguage = (int)item.GetValue("IDLanguage");
                    if (idLanguage == language.IDLanguage)
                    {
                        return (bool)item.GetValue("IsDefault");
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the language as the default language or not for the webshop.
        /// </summary>
        /// <param name="language">
        /// Language to be processed.
        /// </param>
        /// <param name="isDefault">
        /// Language will be set as default language if set to true or cleared from default language state (becoming non-default language) if false.
        /// </param>
        internal void SetIsLanguageDefaultInActiveProfile(Language language, bool isDefault)
        {
            bool oldState = IsLanguageDefaultInActiveProfile(language);
            // Nothing happens when the requested state already holds. Otherwise the profile is
            // saved even if the language collection is null.
            if (oldState != isDefault)
            {
                BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
                if (profileLanguages != null)
                {
                    for (int index = 0; index < profileLanguages.Count; index++)
                    {
                        BaseBusinessObject item = profileLanguages[index] as BaseBusinessObject;
                        int idLanguage = (int)item.GetValue("IDLanguage");
                        if (idLanguage == language.IDLanguage)
                        {
                            item.SetValue("IsDefault", isDefault);
                        }
                        // Setting a default also clears the flag on every other entry, so at most
                        // one entry stays default. Clearing touches only the matching entry, which
                        // can leave no default at all. If the language is not in the profile,
                        // setting it as default still clears all the others.
                        if (isDefault && idLanguage != language.IDLanguage)
                            // set all other to non-default
                            item.SetValue("IsDefault", false);
                    }
                }
                ActiveProfile.Save();
            }
        }

        /// <summary>
        /// Returns True if access rights check should be performed, false otherwise. The default is true. When false, unauthorized changes
        /// are allowed in business objects with states. Business objects do not notice that they have been changed in a way that should be prohibited!
        /// </summary>
        public bool CheckConflictingUpdates { get; set; }
    }
}
