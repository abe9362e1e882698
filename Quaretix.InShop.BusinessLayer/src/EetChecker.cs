/*
 * Builds diagnostic snapshots of EET sending for a shop. PerformQueueCheck reads the provider's
 * activation and test mode first, then counts pending rows in EETTransferRecord, finds the last
 * send and try times in EETTransferRecordLog, and reads run markers stored under "EET."-prefixed
 * keys in svr_garbage. PerformConfigCheck checks the module and event-processor registration, the
 * newest order and event dates, and whether scheduled tasks or system checks exist, together with
 * their last runs. Most lookups only consider rows created in the last 14 days. A date that is not
 * found comes back as DateTime.MinValue, and an unknown queue count comes back as -1.
 */
using System;
using System.Linq;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data.SqlClient;
using System.Data.Common;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Result of PerformQueueCheck; any date still equal to DateTime.MinValue means no matching row
	/// or marker was found.
	/// </summary>
	public class EetQueueCheckResult : EetCheckResult
	{
		///<summary>Informace o aktualni fronte</summary>
		public EetQueueInfo QueueInfo;
		///<summary>Posledni pokus o přímý odesla záznamu</summary>
		public DateTime LastDirectTry;
		///<summary>Posledni uspesne odeslaný záznam napřímo</summary>
		public DateTime LastDirectSuccessSend;

		///<summary>Posledni nepodarilo se odeslat</summary>
		public EetTransferRecord LastFailedItem;
		///<summary>Posledni nepodarilo se odeslat</summary>
		public int FailedItemsCount;

		///<summary>Posledni uspesne odeslaný záznam</summary>
		public DateTime LastSuccessSend;

	}

	/// <summary>
	/// Result of PerformConfigCheck; each planned-task flag is filled by the same lookup that
	/// supplies its last run date and error text.
	/// </summary>
	public class EetCheckConfigResult : EetCheckResult
	{
		/// <summary>
		/// True when a row named "EETModule" exists in SMA_InshopModule.
		/// </summary>
		public bool ModuleRegistered;
		/// <summary>
		/// True when that module has an event processor bound to an interface whose class name ends
		/// with "IOrdersEventProcessor3".
		/// </summary>
		public bool EventsProcessorRegistered;
		//pokud byl nejakou dobu provozovan nas modul a posleze bylo zrusene priapojeni na eventy, je tohle dobry ukazat duvod k podezreni
		public DateTime LastSubmitOrderEventDate;
		/// <summary>
		/// Creation date of the newest order, to compare against the last submit-order event date.
		/// </summary>
		public DateTime LastOrderDate;
		/// <summary>
		/// Refers to the planned task "eet-sendpostponed", which must be enabled with timing type
		/// 0.
		/// </summary>
		public bool QueuePlannedTaskExists;
		public DateTime LastQueuePlannedTaskRun;
		public string LastQueuePlannedTaskRunError;

		/// <summary>
		/// Found through the task itself, its "systemcheck-" variant, or the "performsystemchecks"
		/// task plus an enabled system check, tried in that order.
		/// </summary>
		public bool CheckQueuePlannedTaskExists;
		public DateTime LastCheckQueuePlannedTaskRun;
		public string LastCheckQueuePlannedTaskRunError;

		public bool InstallCheckPlannedTaskExists;
		/// <summary>
		/// Comes from the planned task run log, or from the system check log start date when the
		/// fallback matched.
		/// </summary>
		public DateTime LastInstallCheckPlannedTaskRun;
		public DateTime LastInstallCheckDate;
	}
	public class EetCheckerOptions
	{
		/// <summary>
		/// Look-back window in hours for failed records; the fixed 14-day floor also applies, so
		/// values above 336 change nothing.
		/// </summary>
		public int PeriodErrorItemsHours = 48;
	}

	/// <summary>
	/// Kontoler funkčnosti pro EET
	/// </summary>
	public class EetChecker
	{
		/// <summary>
		/// Supplies the database engine, the filter constraints and the order collection for every
		/// query here.
		/// </summary>
		BusinessCore _core;

		public EetChecker(BusinessCore core)
		{
			_core = core;
		}

		public EetQueueCheckResult PerformQueueCheck(EetCheckerOptions options)
		{
			// A null options argument means the defaults are used (48 hours).
			if (options == null) options = new EetCheckerOptions();
			EetQueueCheckResult res = new EetQueueCheckResult();
			res.InstallDate = getInstallDate();
			bool testMode;
			DateTime certDate;
			// Runs first because its testMode decides which rows every later query counts.
			res.IsActive = getIsEETActivated(out testMode, out certDate);
			res.CertificateValidTo = certDate;
			res.IsEETInTestMode = testMode;
			DateTime duMaxOld;
			int errorsCount;
			int insertedCount;
			int creationFailedCount;
			int timeoutsCount;
			int callFailedCount;

			EetQueueInfo queue=new EetQueueInfo();
			res.QueueInfo = queue;
			// Returns -1 with all counts at -1 when the query yields no row.
			queue.QueueLen = getCurrentEETQueueLen(testMode, out duMaxOld, out errorsCount, out insertedCount, out creationFailedCount, out timeoutsCount, out callFailedCount);
			queue.ErrorsCount = errorsCount;
			// Counts state 1 rows that are older than 30 seconds, with the repeat flag set, as
			// stuck inserts; for example 2 stuck inserts and 1 creation failure give 3.
			queue.CreationErrorsCount = creationFailedCount + insertedCount; //problemem je chyba uložení do fronty nebo zaseknotý insert záznamu
			queue.MaxOldQueuedItem = duMaxOld;
			queue.LastQueuedItemSuccessSend = getLastPostponedSuccessTime(testMode); //posledni odeslani z fronty
			queue.LastQueueSendTry = getLastPostponedTryTime(testMode); //posledni pokus o odesilani z fronty
			queue.LastQueueSuccessSend = getLastPostponedSuccessCallTime();
			queue.LastQueueTryResult = getLastPostponedCallResult();

			//Posledni selhavajici
			if (queue.QueueLen > 0 && queue.ErrorsCount > 0)
				queue.LastQueuedErrorItem = getLastPostponedErrorRecord(testMode);

			//kontrola selhavajicich záznamů podle zadaneho odkazu
			res.FailedItemsCount = getFailedItemsCount(testMode, options.PeriodErrorItemsHours);
			// Each helper builds its own collection, so the failed-record query runs once for the
			// count and again for the newest item.
			if(res.FailedItemsCount>0)
				res.LastFailedItem = getLastFailedTransferRecord(testMode, options.PeriodErrorItemsHours);

			//Posledni uspesne napřímo poslaný záznam
			res.LastDirectSuccessSend = getLastDirectSuccessTime(testMode);
			res.LastDirectTry = getLastDirectTryTime(testMode);
			res.LastSuccessSend = getLastSuccessTime(testMode);
			return res;
		}

		public EetCheckConfigResult PerformConfigCheck()
		{
			EetCheckConfigResult res = new EetCheckConfigResult();
			res.ModuleRegistered =  getIsModuleRegistered("EETModule");
			// Besides the module row, the processor must be joined through action processor, event
			// processor and event interface tables.
			res.EventsProcessorRegistered = getIsEventProcessorRegistered("EETModule", "IOrdersEventProcessor3");
			//pokud byl nejakou dobu provozovan nas modul a posleze bylo zrusene priapojeni na eventy, je tohle dobry ukazat duvod k podezreni
			res.LastSubmitOrderEventDate= getLastSubmitOrderEventDate();
			res.LastOrderDate = getLastOrderDate(); 

			bool testMode;
			DateTime certDate;
			res.IsActive = getIsEETActivated(out testMode, out certDate);
			res.IsEETInTestMode = testMode;
			res.CertificateValidTo = certDate;
			DateTime lastRun;
			string lastRunError;
			// lastRun and lastRunError are shared by all three task checks and overwritten by each
			// call, so they must be copied right after each one.
			res.QueuePlannedTaskExists= getIsQueuePlannedTask(out lastRun, out lastRunError);
			res.LastQueuePlannedTaskRun = lastRun;
			res.LastQueuePlannedTaskRunError = lastRunError;

			res.CheckQueuePlannedTaskExists = getIsCheckQueueExecutionPlannedTask(out lastRun, out lastRunError);
			res.LastCheckQueuePlannedTaskRun = lastRun;
			res.LastCheckQueuePlannedTaskRunError = lastRunError;

			// Only the run date is copied for the install check; its error text is dropped.
			res.InstallCheckPlannedTaskExists = getIsInstallCheckPlannedTask(out lastRun, out lastRunError);
			res.LastInstallCheckPlannedTaskRun = lastRun;

			return res;
		}


		private int getFailedItemsCount(bool isTest, int hours)
		{
			// Reading Count runs the full filtered query, not a single-row query.
			EetTransferRecordLogCollection coll = getFailedTransferRecordLogItems(isTest, hours);
			return coll.Count;
		}
		/// <summary>
		/// Ziskava posledni zaznam, ktery se nepodarilo odeslat ani ve fronte
		/// </summary>
		/// <param name="hours"></param>
		/// <returns></returns>
		private EetTransferRecord getLastFailedTransferRecord(bool isTest, int hours)
		{
			// With newest-first ordering, setting MaxCount before the first read of Count limits
			// the fetch to the newest failed row.
			EetTransferRecordLogCollection coll = getFailedTransferRecordLogItems(isTest, hours);
			coll.MaxCount = 1;
			if (coll.Count > 0)
			{
				return coll[0].EETTransferRecord;
			}
			return null;
		}

		/// <summary>
		/// Returns an unexecuted collection named "LastFailedTransferLogs" with the failure filters
		/// and newest-first order on DateCreated; callers trigger the query by reading Count or the
		/// indexer.
		/// </summary>
		private EetTransferRecordLogCollection getFailedTransferRecordLogItems(bool isTest, int hours)
		{
			EetTransferRecordLogCollection coll = new EetTransferRecordLogCollection(_core, "LastFailedTransferLogs");
			applyFailedFilters(isTest, hours, coll);
			Ordering o = new Ordering(_core.Config.GetConstraint("DateCreated"));
			o.IsDesc = true;
			coll.DynamicSql.Ordering.Add(o);
			return coll;
		}

		private void applyFailedFilters(bool isTest, int hours, BasicCollection records)
		{
			// All conditions hang under one AND node, and the OR subgroup added below is one more
			// member of it.
			FilterBindOperator bindOp = records.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.AND);
			WhereFilterValue f = bindOp.AddFilterValue(_core.Config.GetConstraint("DateCreated"));
			f.CompareOperator = EnumCompareOperator.BIGGER;
			// Fixed floor: nothing older than 14 days is ever counted.
			f.Value = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			f = bindOp.AddFilterValue(_core.Config.GetConstraint("DateCreated"));
			f.CompareOperator = EnumCompareOperator.BIGGER;
			// With hours = 48 the effective bound is now minus 48 hours; with hours = 500 the
			// 14-day floor is the tighter one.
			f.Value = DateTime.Now.AddHours(-hours);

			// In test mode no IsTest condition is added, so test and live records both count.
			if (!isTest)
			{
				f = bindOp.AddFilterValue(_core.Config.GetConstraint("IsTest"));
				f.CompareOperator = EnumCompareOperator.EQUAL;
				if (isTest)
					f.Value = 1;
				else
					f.Value = 0;
			}


			// State above -200 and equal to -100 or -1 counts as failed. The OR group
			// holds the two exact states and sits beside the range test.
			f = bindOp.AddFilterValue(_core.Config.GetConstraint("State"));
			f.CompareOperator = EnumCompareOperator.BIGGER;
			f.Value = (short)-200; //nevezmu stornovane

			FilterBindOperator bindOp2 = bindOp.AddFilterOperator(EnumBindOperator.OR);
			f = bindOp2.AddFilterValue(_core.Config.GetConstraint("State"));
			f.CompareOperator = EnumCompareOperator.EQUAL;
			f.Value = (short)-100;

			f = bindOp2.AddFilterValue(_core.Config.GetConstraint("State"));
			f.CompareOperator = EnumCompareOperator.EQUAL;
			f.Value = (short)-1;

		}

		//ziskava posledni selhavajici postponovaný/frontovany záznam
		private EetTransferRecord getLastPostponedErrorRecord(bool isTest)
		{
			// Collection named "ErrorTransferRecordLog": postponed records from the last 14 days
			// whose state lies between -200 and 0, exclusive.
			EetTransferRecordLogCollection coll = new EetTransferRecordLogCollection(_core, "ErrorTransferRecordLog");
			
			FilterBindOperator bindOp = coll.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.AND);
			WhereFilterValue f = bindOp.AddFilterValue(_core.Config.GetConstraint("DateCreated"));
			f.CompareOperator = EnumCompareOperator.BIGGER;
			f.Value = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi

			if (!isTest)
			{
				f = bindOp.AddFilterValue(_core.Config.GetConstraint("IsTest"));
				f.CompareOperator = EnumCompareOperator.EQUAL;
				if (isTest)
					f.Value = 1;
				else
					f.Value = 0;
			}


			// Only records that went through the queue are considered.
			f = bindOp.AddFilterValue(_core.Config.GetConstraint("IsPostponed"));
			f.CompareOperator = EnumCompareOperator.EQUAL;
			f.Value = 1;

			f = bindOp.AddFilterValue(_core.Config.GetConstraint("State"));
			f.CompareOperator = EnumCompareOperator.BIGGER;
			f.Value = (short)-200;  //nevezmu stornovane
			
			// Under AND, a record must be postponed, above -200 and below 0, so only error
			// states are taken.
			f = bindOp.AddFilterValue(_core.Config.GetConstraint("State"));
			f.CompareOperator = EnumCompareOperator.LESS;
			f.Value = (short)0; 

			Ordering o = new Ordering(_core.Config.GetConstraint("DateCreated"));
			o.IsDesc = true;
			coll.DynamicSql.Ordering.Add(o);
			// Together with descending DateCreated, this returns at most the newest matching
			// record.
			coll.MaxCount = 1;

			// The query executes lazily on Count, so failures surface here; the used SQL is
			// attached under "UsedQuery" and the original exception is rethrown with its stack.
			try
			{
				if (coll.Count > 0)
				{
					return coll[0].EETTransferRecord;
				}
				return null;
			}
			catch (Exception ex)
			{
				if(coll!=null)
					ex.Data.Add("UsedQuery",coll.UsedQuery);
				throw;
			}
		}

		private int getCurrentEETQueueLen(bool isTest, out DateTime maxOld, out int errorsCount, out int insertedCount, out int creationFailedCount, out int timeoutsCount, out int callFailedCount)
		{
			// Outputs start as -1 or MinValue, so a missing row or NULL column reads as unknown.
			errorsCount = -1;
			insertedCount = -1;
			creationFailedCount = -1;
			timeoutsCount = -1;
			callFailedCount = -1;
			maxOld = DateTime.MinValue;

			//fronta , pokud je zapnuta tak pouze pocet
			DateTime button = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			// Excludes cancelled (-200) and sent (100) rows; states -100, 1 and -1 count only with
			// bitRepeat set, and states 1 and 2 count only after 30 seconds. Example: old rows in
			// states -2, -10 and 1 with repeat give count 3, errors 1, timeouts 1, inserted 1,
			// callsFailed 1.
			string sql=@"Select count(*), Min( datCreatedOn) as d1, 
    count( case when intState <0 and intState != -200 and intState != -10 then 1 else null end) as errorsCount, --mezi chyby nezapocitavam timeouty
    count( case when intState = 1 then 1 else null end) as insertedCount,
    count( case when intState = -1 then 1 else null end) as creationFailedCount,
    count( case when intState = -10 then 1 else null end) as timeoutsCount, --timeouty
    count( case when intState = -2 then 1 else null end) as callsFailedCount -- chyby pri volani
from dbo.EETTransferRecord 
where datCreatedOn > @DateCreated 
	and (@bitIsTest = 1 or bitIsTest != 1 ) -- v testovacim rezimu zahrnuji i testovaci
	and intState != -200  --neni zruseno
	--and intState != -100  -- neni systemem odmitnuto (musim je zahrnout, jinak se nedozvim o  uviznutych hlasenich)
	and intState != 100   -- neni odeslano
    and (bitIsTest=0 or numPaidAmount != 0) -- nenulove (muj test spravnosti)
    and (bitRepeat=1 or (intState != -100 and intState != 1 and intState != -1)) --nezahrnovat selhavajici, pokud nemaji nastaven priznak, ze se maji opakovat
	and (intState<>1 or datCreatedOn<DateAdd(second, -30, GetDate() ) ) -- neni nove vytvoreno
	and (intState<>2 or datCreatedOn<DateAdd(second, -30, GetDate() ) ) --neni prave odesilano";

			try
			{
				// The aggregate without GROUP BY always yields one row, so the -1 fallback below
				// applies only if nothing is read.
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getCurrentEETQueueLen", System.Data.CommandType.Text, sql,
					new SqlParameter("@DateCreated", button), new SqlParameter("@bitIsTest", isTest)))
				{
					if (rs.Read())
					{
						int len = rs.GetInt32(0);
						// Min is NULL when no row matches, which leaves maxOld at MinValue.
						if (!rs.IsDBNull(1))
						{
							DateTime md = rs.GetDateTime(1);
							maxOld = md;
						}
						if (!rs.IsDBNull(2)) errorsCount = rs.GetInt32(2);
						if (!rs.IsDBNull(3)) insertedCount = rs.GetInt32(3);
						if (!rs.IsDBNull(4)) creationFailedCount = rs.GetInt32(4);
						if (!rs.IsDBNull(5)) timeoutsCount = rs.GetInt32(5);
						if (!rs.IsDBNull(6)) callFailedCount = rs.GetInt32(6);
						return len;
					}
				}
			}
			catch (Exception ex)
			{
				// Wraps any failure with the function name in the message and keeps the original
				// as inner exception.
				throw new Exception("Chyba ve funkci getCurrentEETQueueLen: " + ex.Message, ex);
			}
			maxOld = DateTime.MinValue;
			return -1;

		}

		/// <summary>
		/// Latest send time of a queued record in state 100 within 14 days; unlike the queue count,
		/// the test flag must match exactly.
		/// </summary>
		private DateTime getLastPostponedSuccessTime(bool isTest)
		{
			DateTime button = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			string sql=@"Select Max(datSendOn)
from dbo.EETTransferRecordLog 
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 1
	and intState = 100   -- je odeslano
";

			try
			{
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getLastPostponedSuccessTime", System.Data.CommandType.Text, sql,
					new SqlParameter("@DateCreated", button), new SqlParameter("@bitIsTest", isTest)))
				{
					if (rs.Read())
					{
						if(!rs.IsDBNull(0))
						{
							return rs.GetDateTime(0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastPostponedSuccessTime: " + ex.Message, ex);
			}

			return DateTime.MinValue;

		}
		/// <summary>
		/// Returns the later of the newest queued log row and the stored "POSTPONED.LASTSTART"
		/// marker, e.g. log 10:00 and marker 10:05 give 10:05; with no log rows the marker alone is
		/// returned.
		/// </summary>
		private DateTime getLastPostponedTryTime(bool isTest)
		{
			DateTime button = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			string sql=@"Select Max(datCreatedOn)
from dbo.EETTransferRecordLog
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 1
";

			try
			{
				// The marker is read inside the try, so its failures are wrapped too.
				DateTime garbageDate = getSVRGarbageDate("POSTPONED.LASTSTART");
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getLastPostponedTryTime", System.Data.CommandType.Text, sql,
					new SqlParameter("@DateCreated", button), new SqlParameter("@bitIsTest", isTest)))
				{
					if (rs.Read())
					{
						if (!rs.IsDBNull(0))
						{
							DateTime dt = rs.GetDateTime(0);
							if (dt > garbageDate) return dt;
							return garbageDate;
						}
						return garbageDate;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastPostponedTryTime: " + ex.Message, ex);
			}

			return DateTime.MinValue;
		}

		private DateTime getLastPostponedSuccessCallTime()
		{
			try
			{
				// Raw marker value, DateTime.MinValue when missing or unparsable.
				return getSVRGarbageDate("POSTPONED.LASTSUCCESSTIME");
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastPostponedSuccessCallTime: " + ex.Message, ex);
			}
		}

		private bool getLastPostponedCallResult()
		{
			//meni se, pokud existuje novejsi starttime -> pak je stav nevzoreny
			//nove uspesne datum
			//nastava, pokud novejsi neuspech
			try
			{
				DateTime pdt = getSVRGarbageDate("POSTPONED.LASTSTART");
				DateTime rdt = getSVRGarbageDate("POSTPONED.LASTRESULTTIME");
				string res = getSVRGarbageValue("POSTPONED.LASTRESULT");
				// Example: start 10:05 with SUCCESS at 10:04 gives false, because a newer run has
				// started without a result yet.
				if (res == "SUCCESS" && rdt > DateTime.MinValue && rdt >= pdt)
				{
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastPostponedCallResult: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Same query as the queued success time but without the postponed condition, so direct and
		/// queued sends both count.
		/// </summary>
		private DateTime getLastSuccessTime(bool isTest)
		{
			DateTime button = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			string sql=@"Select Max(datSendOn)
from dbo.EETTransferRecordLog 
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    --and bitIsPostponed = 0
	and intState = 100   -- je odeslano
";

			try
			{
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getLastSuccessTime", System.Data.CommandType.Text, sql,
					new SqlParameter("@DateCreated", button), new SqlParameter("@bitIsTest", isTest)))
				{
					if (rs.Read())
					{
						if(!rs.IsDBNull(0))
						{
							return rs.GetDateTime(0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastDirectSuccessTime: " + ex.Message, ex);
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Newest send time of a directly sent record (bitIsPostponed = 0) in state 100.
		/// </summary>
		private DateTime getLastDirectSuccessTime(bool isTest)
		{
			DateTime button = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			string sql=@"Select Max(datSendOn)
from dbo.EETTransferRecordLog 
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 0
	and intState = 100   -- je odeslano
";

			try
			{
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getLastDirectSuccessTime", System.Data.CommandType.Text, sql,
					new SqlParameter("@DateCreated", button), new SqlParameter("@bitIsTest", isTest)))
				{
					if (rs.Read())
					{
						if(!rs.IsDBNull(0))
						{
							return rs.GetDateTime(0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastDirectSuccessTime: " + ex.Message, ex);
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Newest creation time of a direct log row in the last 14 days, MinValue when none.
		/// </summary>
		private DateTime getLastDirectTryTime(bool isTest)
		{
			DateTime button = DateTime.Now.AddDays(-14.0); //po mesici smazu, tak abych nepreplnil databazi
			string sql=@"Select Max(datCreatedOn)
from dbo.EETTransferRecordLog
where datCreatedOn > @DateCreated 
	and bitIsTest = @bitIsTest 
    and bitIsPostponed = 0
";

			try
			{
				// No stored queue start time is compared here, so only direct log rows set this time.
				DateTime garbageDate = DateTime.MinValue;
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getLastDirectTryTime", System.Data.CommandType.Text, sql,
					new SqlParameter("@DateCreated", button), new SqlParameter("@bitIsTest", isTest)))
				{
					if (rs.Read())
					{
						if (!rs.IsDBNull(0))
						{
							DateTime dt = rs.GetDateTime(0);
							if (dt > garbageDate) return dt;
							return garbageDate;
						}
						return garbageDate;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba ve funkci getLastPostponedTryTime: " + ex.Message, ex);
			}

			return DateTime.MinValue;
		}

		private DateTime getInstallDate()
		{
			// Reads the stored key "EET.INSTALLED".
			return getSVRGarbageDate("INSTALLED");
		}

		/// <summary>
		/// Tabulak SVR_garbage slouzi v Shope k ulozeni libovolnych nastaveni, pokud to neni primo nastaveni konfigurace atp.
		/// Jeji struktura je pouze klic, hodnota, takze hodnoty toho typu je nutne retezce konvertovat na prislusbe datove typy.
		/// Odkladane hodnoty, maji vzdy nazev zacinajici EET a pak nazev konkretni metody.
		/// Toto je metoda pro rychle dotazovani tabulky. 
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private string getSVRGarbageValue(string key)
		{
			// The "EET." prefix is added here, so callers pass keys like "INSTALLED" and the
			// lookup uses "EET.INSTALLED"; a missing row, NULL or empty text all give null.
			string sql="select strValue from svr_garbage where strKey=@key";
			object res = _core.DBEngineMod.ExecuteScalar("getSVRGarbageValue", System.Data.CommandType.Text, sql, new SqlParameter("@key", "EET." + key));
			if (res != null && res != DBNull.Value && !String.IsNullOrEmpty(res.ToString()))
			{
				return res.ToString();
			}
			return null;
		}

		/// <summary>
		/// Tabulak SVR_garbage slouzi v Shope k ulozeni libovolnych nastaveni, pokud to neni primo nastaveni konfigurace atp.
		/// Jeji struktura je pouze klic, hodnota, takze hodnoty toho typu je nutne retezce konvertovat na prislusbe datove typy.
		/// Odkladane hodnoty, maji vzdy nazev zacinajici EET a pak nazev konkretni metody.
		/// Toto je metoda pro konverzi na datum
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private DateTime getSVRGarbageDate(string key)
		{
			string res = getSVRGarbageValue(key);
			if (!String.IsNullOrEmpty(res))
			{
				DateTime dt;
				// TryParse uses the current culture; missing or unparsable text gives
				// DateTime.MinValue.
				if (DateTime.TryParse(res, out dt))
					return dt;
			}
			return DateTime.MinValue;
		}

		private bool getIsModuleRegistered(string moduleName)
		{
			// Exact name match; the first row read is enough to return true.
			string sql = "Select intModuleID from SMA_InshopModule where strModuleName=@strModuleName";
			using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("getIsModuleRegistered", System.Data.CommandType.Text, sql, new SqlParameter("@strModuleName", moduleName)))
			{
				if (rs.Read())
				{
					object id = rs.GetInt32(0);
					if (id != null)
						return true;
				}
			}
			return false;
		}

		private bool getIsEventProcessorRegistered(string moduleName, string eventInterfaceName)
		{
			// LIKE '%'+name matches any class name ending in the given interface name, such as a
			// namespaced full name.
			string sql = @"select M.intModuleID 
from SMA_InshopModule as M
INNER JOIN SMA_InShopModuleActionProcessor as AP ON M.intModuleID = AP.intModuleID
INNER JOIN SMA_InshopModuleEventProcessor as EP ON EP.intIDActionProcessor = AP.intActionProcessorID
INNER JOIN SMA_InShopModuleEventInterface as EI ON EI.intEventsInterfaceID = EP.intIDEventInterface
where M.strModuleName = @strModuleName and EI.strClassName like '%'+@strEventInterfaceName";
			using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("getIsEventProcessorRegistered", System.Data.CommandType.Text, sql, new SqlParameter("@strModuleName", moduleName), new SqlParameter("@strEventInterfaceName", eventInterfaceName)))
			{
				if (rs.Read())
				{
					object id = rs.GetInt32(0);
					if (id != null)
						return true;
				}
			}
			return false;
		}

		private DateTime getLastSubmitOrderEventDate()
		{
			// Reads the stored key "EET.LASTBEFORESUBMITORDEREVENT".
			return getSVRGarbageDate("LASTBEFORESUBMITORDEREVENT");
		}

		private DateTime getLastOrderDate()
		{
			OrderCollection orders = _core.GetOrders();
			Ordering o = new Ordering(_core.Config.GetConstraint("DateCreated"));
			o.IsDesc = true;
			orders.DynamicSql.Ordering.Add(o);
			// Newest-first ordering with MaxCount 1 fetches only the latest order; no orders give
			// MinValue.
			orders.MaxCount = 1;
			if (orders.Count > 0)
				return orders[0].CreatedOn;
			return DateTime.MinValue;
		}

		private bool getIsEETActivated(out bool testMode, out DateTime certificateValidTo)
		{
			// Uses the provider registered as "EET-CZ"; its IsTest value drives the row filters of
			// the whole check.
			EetProvider prov= new EetProvider(_core, "EET-CZ");
			testMode = prov.IsTest;
			certificateValidTo = DateTime.MinValue;
			string s = prov.GetAttr("CertificateValidTo");
			if (!String.IsNullOrEmpty(s))
			{
				// On a failed parse, TryParse sets the value to DateTime.MinValue, so a bad
				// attribute reads as no certificate date.
				DateTime.TryParse(s, out certificateValidTo);
			}
			return prov.Active;
		}

		/// <summary>
		/// Overí, zda je v planovaci definovana uloha s identfikatorem "eet-sendpostponed". Soucasne vraci cas jejiho posledniho behu.
		/// </summary>
		/// <param name="lastRun"></param>
		/// <param name="lastRunError"></param>
		/// <returns></returns>
		private bool getIsQueuePlannedTask(out DateTime lastRun, out string lastRunError)
		{
			string taskIdent = "eet-sendpostponed";
			return getIsPlannedTask(taskIdent, out lastRun, out lastRunError);
		}

		/// <summary>
		/// Falls back from the task "eet-checkinstall", to "systemcheck-eet-checkinstall", to the
		/// "performsystemchecks" task combined with an enabled system check; each step overwrites
		/// the out values.
		/// </summary>
		private bool getIsInstallCheckPlannedTask(out DateTime lastRun, out string lastRunError)
		{
			string taskIdent = "eet-checkinstall";
			//ziskava se v SMADE v poslednim insatlu CoreTube3 ze starych dat
			bool res = getIsPlannedTask(taskIdent, out lastRun, out lastRunError);
			if (res) return true;
			//v buducich verzich je odebrano a musim to cist ze systemchecku
			taskIdent = "systemcheck-eet-checkinstall";
			res = getIsPlannedTask(taskIdent, out lastRun, out lastRunError);
			if (res) return true;

			//pokud je definovana souhrnna uloha, tak se ouloha provede i tak
			res = getIsPlannedTask("performsystemchecks", out lastRun, out lastRunError);
			if(res)
			{
				int resultCode;
				// If the summary task exists but the check is missing or disabled, the result is
				// false and lastRun is reset to MinValue.
				res = getIsSystemCheck("eet-checkinstall", out lastRun, out lastRunError, out resultCode);
			}
			return res;
		}

		/// <summary>
		/// Same three-step fallback as the install check, for the queue-execution check.
		/// </summary>
		private bool getIsCheckQueueExecutionPlannedTask(out DateTime lastRun, out string lastRunError)
		{
			string taskIdent = "eet-checkqueueexecution";
			//ziskava se v SMADE v poslednim insatlu CoreTube3 ze starych dat
			bool res = getIsPlannedTask(taskIdent, out lastRun, out lastRunError);
			if (res) return true;
			//v buducich verzich je odebrano a musim to cist ze systemchecku
			taskIdent = "systemcheck-eet-checkqueueexecution";
			res = getIsPlannedTask(taskIdent, out lastRun, out lastRunError);
			if (res) return true;

			//pokud je definovana souhrnna uloha, tak se ouloha provede i tak
			res = getIsPlannedTask("performsystemchecks", out lastRun, out lastRunError);
			if (res)
			{
				int resultCode;
				res = getIsSystemCheck("eet-checkqueueexecution", out lastRun, out lastRunError, out resultCode);
			}
			return res;
		}

		/// <summary>
		/// A task counts only when its timing is enabled and of type 0; lastRun stays MinValue when
		/// none matches.
		/// </summary>
		private bool getIsPlannedTask(string taskIdent, out DateTime lastRun, out string lastRunError)
		{
			lastRunError = null;

			string sql = @"select ST.intIDScheduledTask 
from SCHED_ScheduledTask as ST
   INNER JOIN SCHED_TaskBase as TB ON TB.intIDTaskBase = ST.intIDTaskBase
   INNER JOIN SCHED_TaskTiming as Timing ON Timing.intIDTaskTiming = ST.intIDTaskTiming
WHERE TB.strTaskIdent = @strTaskIdent
    AND Timing.bitEnabled=1  --uloha je povolena
    AND Timing.intTimingType=0";
			lastRun = DateTime.MinValue;
			using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getIsPlannedTask", System.Data.CommandType.Text, sql, new SqlParameter("@strTaskIdent", taskIdent)))
			{
				if (rs.Read())
				{
					
					object id = rs.GetInt32(0);
					// Once a task is found, lastRunError becomes an empty string instead of null
					// if no run error is stored.
					lastRun = getPlannedTaskLastRunTime(taskIdent, out lastRunError);
					if (id != null)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks for an enabled SystemCheck row; when found, reads its newest log entry for the run
		/// date, error and result code.
		/// </summary>
		private bool getIsSystemCheck(string checkIdent, out DateTime lastRun, out string lastRunError, out int runResult)
		{
			lastRunError = null;
			runResult = 0;

			string sql = @"select intIDSystemCheck
from dbo.SystemCheck
WHERE strCheckIdent = @strCheckIdent
    AND SystemCheck.bitEnabled=1  --kontrola je povolena
    ";
			lastRun = DateTime.MinValue;
			using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck=getIsSystemCheck", System.Data.CommandType.Text, sql, new SqlParameter("@strCheckIdent", checkIdent)))
			{
				if (rs.Read())
				{

					object id = rs.GetInt32(0);
					lastRun = getSystemCheckLastRunTime(checkIdent, out lastRunError, out runResult);
					if (id != null)
						return true;
				}
			}
			return false;
		}

		private DateTime getPlannedTaskLastRunTime(string taskIdent, out string error)
		{
			DateTime dt = DateTime.MinValue;
			error = string.Empty;
			try
			{
				// The newest run is chosen by the highest run id, not by date, and the timing or
				// enabled state is not filtered here.
				string sql = @"select TOP 1 * 
from SCHED_ScheduledTask as ST
   INNER JOIN SCHED_TaskBase as TB ON TB.intIDTaskBase = ST.intIDTaskBase
   INNER JOIN SCHED_ScheduledTaskRun as TaskRun ON TaskRun.intIDScheduledTask = St.intIDScheduledTask
WHERE TB.strTaskIdent = @strTaskIdent
ORDER BY TaskRun.intIDScheduledTaskRun DESC";
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getPlannedTaskLastRunTime", System.Data.CommandType.Text, sql, new SqlParameter("@strTaskIdent", taskIdent)))
				{
					if (rs.Read())
					{
						// Columns are read by name from SELECT *, so datRun and strLastErrorDesc
						// must exist in the joined tables.
						object o = rs["datRun"];
						if (o != null && o != DBNull.Value)
							dt = Convert.ToDateTime(o);

						o = rs["strLastErrorDesc"];
						if (o != null && o != DBNull.Value)
							error = o.ToString();
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			return dt;
		}

		private DateTime getSystemCheckLastRunTime(string checkIdent, out string error, out int result)
		{
			error = string.Empty;
			result = 0;
			// The newest log entry is chosen by the highest log id; its start date, error text and
			// result code are returned.
			string sql = @"select TOP 1 CheckRun.* 
from dbo.SystemCheck
   INNER JOIN SystemCheckLog as CheckRun ON CheckRun.intIDSystemCheck = SystemCheck.intIDSystemCheck
WHERE SystemCheck.strCheckIdent = @strCheckIdent
ORDER BY CheckRun.intIDSystemCheckLog DESC";
			DateTime dt=DateTime.MinValue;
			try
			{
				using (DbDataReader rs = _core.DBEngineMod.ExecuteReaderTypedParams("EETCheck-getSystemCheckLastRunTime", System.Data.CommandType.Text, sql, new SqlParameter("@strCheckIdent", checkIdent)))
				{
					if (rs.Read())
					{
						object o = rs["datStartDate"];
						if (o != null && o != DBNull.Value)
							dt = Convert.ToDateTime(o);

						o = rs["strError"];
						if (o != null && o != DBNull.Value)
							error = o.ToString();

						o = rs["intResult"];
						if (o != null && o != DBNull.Value)
							result = Convert.ToInt32(o);
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
			return dt;
		}
	}
}
