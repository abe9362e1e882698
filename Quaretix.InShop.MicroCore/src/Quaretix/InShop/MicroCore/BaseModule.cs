/*
 * Every public entry point feeds a private Core method that builds SqlParameters and then calls
 * one of two runners: Query for results read from a reader and NonQuery for row counts. Both
 * runners filter parameters through PrepareParameters and pick the synchronous or the asynchronous
 * DBEngine call. Both also turn any exception into SQL_ERROR through Failed, so callers test a
 * RESULT_STATE instead of catching. Failures and missing rows leave an exception in LastException.
 * Collection reads fill a DataList at absolute item indexes, so pages read in any order land in
 * their own slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Reads and writes business objects through the DBEngine. A procedure name given by the
	/// business config is SQL text when it contains white space, else a stored procedure.
	/// Parameters are '@' + column name; SQL text gets only the parameters it mentions. A read
	/// row becomes an ObjectData (values as read, columns mapped by lower-case name).
	/// Each operation is written once over a "sync" flag: with true nothing is awaited that is
	/// not already complete, so the synchronous twin never blocks on a pending task.
	/// </summary>
	public class BaseModule
	{
		/// <summary>
		/// Supplies the DBEngine, the business config, column mappings and error logging; failures
		/// are also recorded on it.
		/// </summary>
		private MicroCoreModule _MicroCore;

		public BaseModule(MicroCoreModule inMicroCoreModule)
		{
			_MicroCore = inMicroCoreModule;
		}

		/// <summary>
		/// The failure behind the last result other than OK.
		/// </summary>
		public Exception LastException { get; protected set; }

		#region Results of the async requests

		/// <summary>
		/// Result holders for the async reads, since async methods cannot have out or ref
		/// parameters.
		/// </summary>
		public class ResultStateWithBaseData
		{
			public RESULT_STATE State;
			public BaseData Data;
		}

		public class ResultStateWithDataList
		{
			public RESULT_STATE State;
			public DataList List;
		}

		public class ResultStateQuery
		{
			public RESULT_STATE State;
			public string Query;
		}

		/// <summary>
		/// The count result: List has one slot per counted item, and SelectedValues holds the count
		/// query's columns after the first.
		/// </summary>
		public class ResultStateCount
		{
			public RESULT_STATE State;
			public int Count;
			public DataList List;
			public object[] SelectedValues;
		}

		public class ResultStateWithTable
		{
			public RESULT_STATE State;
			public Hashtable Table;
		}

		public class ResultStateWithDict
		{
			public RESULT_STATE ResultState;
			public StringDictionary Dict;
		}

		#endregion

		#region Object reads

		public RESULT_STATE ReadObjectRequest(int PrimaryKey, ref BaseData Data, string ProcedureName, string PrimaryKeyLabel, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			// With sync true the task is already complete, so GetResult only unwraps it. Data is
			// filled in place, and the ref is never reassigned.
			return ReadObjectCore(true, Data, ProcedureName, KeyParameters(PrimaryKey, PrimaryKeyLabel, UsesDataEncryption, IsDataEncrypted, KeyName)).GetAwaiter().GetResult();
		}

		public RESULT_STATE ReadObjectRequest(long PrimaryKey, ref BaseData Data, string ProcedureName, string PrimaryKeyLabel, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return ReadObjectCore(true, Data, ProcedureName, KeyParameters(PrimaryKey, PrimaryKeyLabel, UsesDataEncryption, IsDataEncrypted, KeyName)).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Reads one object in a language (GetObjectData of language dependent objects).
		/// </summary>
		public RESULT_STATE ReadObjectRequest(int PrimaryKey, ref BaseData Data, string ProcedureName, string PrimaryKeyLabel, int LanguageID)
		{
			// The language is added after the key and encryption parameters. SetLanguage runs only
			// on OK, so a missing row leaves Data's row data unset.
			List<SqlParameter> parameters = KeyParameters(PrimaryKey, PrimaryKeyLabel, false, false, null);
			parameters.Add(Param("intIDLanguage", LanguageID));
			RESULT_STATE result = ReadObjectCore(true, Data, ProcedureName, parameters).GetAwaiter().GetResult();
			if (result == RESULT_STATE.OK) SetLanguage(Data, LanguageID);
			return result;
		}

		public async Task<ResultStateWithBaseData> ReadObjectRequestAsync(int PrimaryKey, string ProcedureName, string PrimaryKeyLabel, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			// A fresh BaseData for each call; on failure it comes back without row data.
			BaseData data = new BaseData();
			RESULT_STATE result = await ReadObjectCore(false, data, ProcedureName, KeyParameters(PrimaryKey, PrimaryKeyLabel, UsesDataEncryption, IsDataEncrypted, KeyName)).ConfigureAwait(false);
			return new ResultStateWithBaseData { State = result, Data = data };
		}

		public async Task<ResultStateWithBaseData> ReadObjectRequestAsync(long PrimaryKey, string ProcedureName, string PrimaryKeyLabel, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			BaseData data = new BaseData();
			RESULT_STATE result = await ReadObjectCore(false, data, ProcedureName, KeyParameters(PrimaryKey, PrimaryKeyLabel, UsesDataEncryption, IsDataEncrypted, KeyName)).ConfigureAwait(false);
			return new ResultStateWithBaseData { State = result, Data = data };
		}

		/// <summary>
		/// Reads one object in a language, passing the default language too, so the procedure can
		/// fall back to it.
		/// </summary>
		public RESULT_STATE ReadObjectRequestWithLang(int PrimaryKey, ref BaseData Data, string ProcedureName, string PrimaryKeyLabel, int LanguageID, int DefaultLanguageID, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return ReadWithLangCore(true, Data, PrimaryKey, ProcedureName, PrimaryKeyLabel, LanguageID, DefaultLanguageID, UsesDataEncryption, IsDataEncrypted, KeyName).GetAwaiter().GetResult();
		}

		public async Task<ResultStateWithBaseData> ReadObjectRequestWithLangAsync(int PrimaryKey, string ProcedureName, string PrimaryKeyLabel, int LanguageID, int DefaultLanguageID, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			BaseData data = new BaseData();
			RESULT_STATE result = await ReadWithLangCore(false, data, PrimaryKey, ProcedureName, PrimaryKeyLabel, LanguageID, DefaultLanguageID, UsesDataEncryption, IsDataEncrypted, KeyName).ConfigureAwait(false);
			return new ResultStateWithBaseData { State = result, Data = data };
		}

		public RESULT_STATE ReadObjectRequestWithLang(long PrimaryKey, ref BaseData Data, string ProcedureName, string PrimaryKeyLabel, int LanguageID, int DefaultLanguageID, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return ReadWithLangCore(true, Data, PrimaryKey, ProcedureName, PrimaryKeyLabel, LanguageID, DefaultLanguageID, UsesDataEncryption, IsDataEncrypted, KeyName).GetAwaiter().GetResult();
		}

		public async Task<ResultStateWithBaseData> ReadObjectRequestWithLangAsync(long PrimaryKey, string ProcedureName, string PrimaryKeyLabel, int LanguageID, int DefaultLanguageID, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			BaseData data = new BaseData();
			RESULT_STATE result = await ReadWithLangCore(false, data, PrimaryKey, ProcedureName, PrimaryKeyLabel, LanguageID, DefaultLanguageID, UsesDataEncryption, IsDataEncrypted, KeyName).ConfigureAwait(false);
			return new ResultStateWithBaseData { State = result, Data = data };
		}

		private async Task<RESULT_STATE> ReadWithLangCore(bool sync, BaseData data, object primaryKey, string procedureName, string primaryKeyLabel, int languageID, int defaultLanguageID, bool usesDataEncryption, bool isDataEncrypted, string keyName)
		{
			// Both language IDs go to the procedure; SQL text gets only the ones it names.
			List<SqlParameter> parameters = KeyParameters(primaryKey, primaryKeyLabel, usesDataEncryption, isDataEncrypted, keyName);
			parameters.Add(Param("intIDLanguage", languageID));
			parameters.Add(Param("intIDDefaultLanguage", defaultLanguageID));
			RESULT_STATE result = await ReadObjectCore(sync, data, procedureName, parameters).ConfigureAwait(false);
			if (result == RESULT_STATE.OK) SetLanguage(data, languageID);
			return result;
		}

		/// <summary>
		/// Reads one object by its foreign keys (read_by_keys): each name is a column.
		/// </summary>
		public RESULT_STATE ReadObjectRequest(string[] ForeignKeys, object[] ForeignKeyValues, ref BaseData Data, string ProcedureName, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			// Keys and values pair by index. If ForeignKeyValues is shorter, an
			// IndexOutOfRangeException is thrown here, before any query runs and outside the
			// SQL_ERROR handling.
			for (int i = 0; i < ForeignKeys.Length; i++)
				parameters.Add(Param(ForeignKeys[i], ForeignKeyValues[i]));
			AddEncryption(parameters, UsesDataEncryption, IsDataEncrypted, KeyName);
			return ReadObjectCore(true, Data, ProcedureName, parameters).GetAwaiter().GetResult();
		}

		public RESULT_STATE ReadObjectByParams(ref BaseData Data, string ProcedureName, params SqlParameter[] Parameters)
		{
			return ReadObjectCore(true, Data, ProcedureName, Parameters).GetAwaiter().GetResult();
		}

		/// <summary>
		/// The external keys of one object (GET_EXT_IDENTITY), read with @intID.
		/// </summary>
		public RESULT_STATE GetExternalIDs(ref BaseData Data, string ProcedureName, int PrimaryKey)
		{
			// The key is always passed as @intID, whatever the object's key label is.
			return ReadObjectCore(true, Data, ProcedureName, new SqlParameter[] { Param("intID", PrimaryKey) }).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Reads the first row into data.Data; no row gives notFound.
		/// </summary>
		private Task<RESULT_STATE> ReadObjectCore(bool sync, BaseData data, string procedureName, IEnumerable<SqlParameter> parameters, RESULT_STATE notFound = RESULT_STATE.USR_OBJECT_NOT_FOUND)
		{
			// Only the first row is read, and further rows are ignored; the procedure name serves
			// as the mapping key ReadRow passes to GetColumnMapping.
			return Query(sync, GetCommandType(procedureName), procedureName, parameters, reader =>
			{
				// NotFound records EdbItmNotExists in LastException and returns notFound, which is
				// USR_OBJECT_NOT_FOUND unless a caller such as ReadInto passes another state.
				if (!reader.Read()) return NotFound(procedureName, notFound);
				data.Data = ReadRow(reader, procedureName);
				return RESULT_STATE.OK;
			});
		}

		private static void SetLanguage(BaseData data, int languageID)
		{
			data.IDLanguage = languageID;
			// The container and its row data both carry the language; callers reach this only
			// after OK, when data.Data has been set.
			data.Data.IDLanguage = languageID;
		}

		private List<SqlParameter> KeyParameters(object primaryKey, string primaryKeyLabel, bool usesDataEncryption, bool isDataEncrypted, string keyName)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			// The key comes first; its label is the column name, and Param adds the '@'.
			parameters.Add(Param(primaryKeyLabel, primaryKey));
			AddEncryption(parameters, usesDataEncryption, isDataEncrypted, keyName);
			return parameters;
		}

		#endregion

		#region Object writes

		/// <summary>
		/// Inserts the object; the first value the statement returns is its new key.
		/// </summary>
		public RESULT_STATE CreateObjectRequest(BaseData Data, List<MappedColumn> Columns, string ProcedureName, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return CreateCore(true, Data, Columns, ProcedureName, UsesDataEncryption, IsDataEncrypted, KeyName).GetAwaiter().GetResult();
		}

		public Task<RESULT_STATE> CreateObjectRequestAsync(BaseData Data, List<MappedColumn> Columns, string ProcedureName, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return CreateCore(false, Data, Columns, ProcedureName, UsesDataEncryption, IsDataEncrypted, KeyName);
		}

		private Task<RESULT_STATE> CreateCore(bool sync, BaseData data, List<MappedColumn> columns, string procedureName, bool usesDataEncryption, bool isDataEncrypted, string keyName)
		{
			// Parameters are built from the attribute fields the columns map, and an unset
			// int.MinValue key becomes NULL through ToDbValue.
			List<SqlParameter> parameters = ColumnParameters(data.Attributes, columns);
			AddEncryption(parameters, usesDataEncryption, isDataEncrypted, keyName);
			return Query(sync, GetCommandType(procedureName), procedureName, parameters, reader =>
			{
				// If the statement returns no row, no column or NULL, the key stays as it was and
				// the result is still ALLRIGHT.
				if (reader.Read() && reader.FieldCount > 0 && !reader.IsDBNull(0))
				{
					object key = reader.GetValue(0);
					// The value is converted to match the key's width, e.g. a returned decimal 42
					// becomes 42 as a long or an int.
					if (data.Attributes.IsLongPrimaryKey) data.Attributes.SetPrimaryKey(Convert.ToInt64(key));
					else data.Attributes.SetPrimaryKey(Convert.ToInt32(key));
				}
				// Creates report ALLRIGHT, while reads report OK.
				return RESULT_STATE.ALLRIGHT;
			});
		}

		public RESULT_STATE UpdateObjectRequest(BaseData Data, List<MappedColumn> Columns, string ProcedureName, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return UpdateCore(true, Data, Columns, ProcedureName, UsesDataEncryption, IsDataEncrypted, KeyName).GetAwaiter().GetResult();
		}

		public Task<RESULT_STATE> UpdateObjectRequestAsync(BaseData Data, List<MappedColumn> Columns, string ProcedureName, bool UsesDataEncryption, bool IsDataEncrypted, string KeyName)
		{
			return UpdateCore(false, Data, Columns, ProcedureName, UsesDataEncryption, IsDataEncrypted, KeyName);
		}

		/// <summary>
		/// SQL text that changes no row means the object is gone; a stored procedure may not report
		/// its row count, so its count is not judged.
		/// </summary>
		private Task<RESULT_STATE> UpdateCore(bool sync, BaseData data, List<MappedColumn> columns, string procedureName, bool usesDataEncryption, bool isDataEncrypted, string keyName)
		{
			List<SqlParameter> parameters = ColumnParameters(data.Attributes, columns);
			AddEncryption(parameters, usesDataEncryption, isDataEncrypted, keyName);
			CommandType type = GetCommandType(procedureName);
			// For SQL text, 0 affected rows gives USR_OBJECT_NOT_FOUND, e.g. an UPDATE whose WHERE
			// matches a row that was already deleted.
			return NonQuery(sync, type, procedureName, parameters, rows =>
				rows == 0 && type == CommandType.Text ? NotFound(procedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND) : RESULT_STATE.ALLRIGHT);
		}

		public RESULT_STATE DeleteObjectRequest(int PrimaryKey, bool ForceDelete, string ProcedureName, string PrimaryKeyLabel)
		{
			return DeleteCore(true, PrimaryKey, ForceDelete, ProcedureName, PrimaryKeyLabel).GetAwaiter().GetResult();
		}

		public RESULT_STATE DeleteObjectRequest(long PrimaryKey, bool ForceDelete, string ProcedureName, string PrimaryKeyLabel)
		{
			return DeleteCore(true, PrimaryKey, ForceDelete, ProcedureName, PrimaryKeyLabel).GetAwaiter().GetResult();
		}

		public Task<RESULT_STATE> DeleteObjectRequestAsync(long PrimaryKey, bool ForceDelete, string ProcedureName, string PrimaryKeyLabel)
		{
			return DeleteCore(false, PrimaryKey, ForceDelete, ProcedureName, PrimaryKeyLabel);
		}

		private Task<RESULT_STATE> DeleteCore(bool sync, object primaryKey, bool forceDelete, string procedureName, string primaryKeyLabel)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			parameters.Add(Param(primaryKeyLabel, primaryKey));
			// bitForceDelete is always passed; PrepareParameters drops it for SQL text that does
			// not name it.
			parameters.Add(Param("bitForceDelete", forceDelete));
			// The row count is ignored, so a delete that removes nothing still gives OK.
			return NonQuery(sync, GetCommandType(procedureName), procedureName, parameters, rows => RESULT_STATE.OK);
		}

		public RESULT_STATE ExecuteRequest(string ProcedureName, SqlParameter[] Parameters)
		{
			// Null entries in Parameters are allowed, because PrepareParameters skips them.
			return NonQuery(true, GetCommandType(ProcedureName), ProcedureName, Parameters, rows => RESULT_STATE.OK).GetAwaiter().GetResult();
		}

		#endregion

		#region Collections and queries

		/// <summary>
		/// Counts a collection. With the count method disabled every row (up to maxCount) is read
		/// and counted. Otherwise the first minCountForCountMethod rows are read; fewer rows than
		/// that are the whole collection, else the count query gives the size. The count query
		/// also gives the aggregates of the selected fields when the procedure asks for them.
		/// The list has one slot per item (null where not read yet), as the collection sizes
		/// itself by it. Short data is read with the full select list (DynSql has no other form).
		/// </summary>
		public RESULT_STATE ReadCollectionCount(SqlProcedure Procedure, bool OnlyShortData, out DataList List, out int Count, int MaxCount, int MinCountForCountMethod, bool CountMethodDisabled, out object[] SelectedValues)
		{
			ResultStateCount result = ReadCountCore(true, Procedure, OnlyShortData, MaxCount, MinCountForCountMethod, CountMethodDisabled).GetAwaiter().GetResult();
			List = result.List;
			Count = result.Count;
			SelectedValues = result.SelectedValues;
			return result.State;
		}

		public Task<ResultStateCount> ReadCollectionCountAsync(SqlProcedure Procedure, bool OnlyShortData, DataList List, int Count, int MaxCount, int MinCountForCountMethod, bool CountMethodDisabled)
		{
			return ReadCountCore(false, Procedure, OnlyShortData, MaxCount, MinCountForCountMethod, CountMethodDisabled);
		}

		/// <summary>
		/// Returns as soon as a step fails, with the state set; on success the list is padded with
		/// null slots up to Count.
		/// </summary>
		private async Task<ResultStateCount> ReadCountCore(bool sync, SqlProcedure procedure, bool onlyShortData, int maxCount, int minCountForCountMethod, bool countMethodDisabled)
		{
			// The list carries the procedure's language when one is set.
			ResultStateCount result = new ResultStateCount { List = NewList(procedure), State = RESULT_STATE.OK };
			bool needCount = true;
			string usedQuery = string.Empty;
			// The prefetch step runs when counting is disabled or a minimum prefetch is set;
			// otherwise only the count query runs.
			if (countMethodDisabled || minCountForCountMethod > 0)
			{
				// E.g. minCount 50 and maxCount 20 give fetch 20. With counting disabled and
				// maxCount 0, fetch is 0 and the whole query is read.
				int fetch = countMethodDisabled ? maxCount : minCountForCountMethod;
				if (maxCount > 0 && maxCount < fetch) fetch = maxCount;
				// Using fetch as the page size with page 1 reads the first fetch rows, and fetch 0
				// turns paging off.
				result.State = await ReadRowsCore(sync, procedure, EnumProcedureType.Common, fetch, fetch > 0 ? 1 : 0, fetch, result.List).ConfigureAwait(false);
				if (result.State != RESULT_STATE.OK) return result;
				usedQuery = result.List.UsedQuery;
				result.Count = result.List.Count;
				// Worked case with minCount 50 and maxCount 0. If 30 rows are read, 30 < 50, so
				// needCount is false, ReadAll is true and Count is 30. If 50 rows are read, the
				// collection may be larger, so the count query runs. Reaching maxCount also skips
				// counting.
				needCount = !countMethodDisabled && result.Count >= fetch && !(maxCount > 0 && result.Count >= maxCount);
				result.List.ReadAll = !needCount;
			}
			// The count query also runs when aggregates are asked for, even if the prefetch
			// already settled the count.
			if (needCount || procedure.SelectedFieldsForCount)
			{
				object[] values = null;
				string countQuery = null;
				EnumProcedureType usedType;
				// The count SQL is captured through the used callback before it runs, for the
				// UsedQuery report.
				result.State = await Query(sync, procedure, (out CommandType type, out SqlParameter[] parameters) => procedure.ToSql(EnumProcedureType.Count, out type, out parameters, out usedType),
					reader =>
					{
						// Only the first row is used: column 0 is the count and the rest are the
						// selected-field aggregates.
						if (reader.Read())
						{
							values = new object[reader.FieldCount];
							reader.GetValues(values);
						}
						return RESULT_STATE.OK;
					}, sql => countQuery = sql).ConfigureAwait(false);
				if (result.State != RESULT_STATE.OK) return result;
				// When both queries ran, both are reported, separated by a newline.
				usedQuery = string.IsNullOrEmpty(usedQuery) ? countQuery : usedQuery + "\n" + countQuery;
				if (needCount)
				{
					// No row or a NULL count gives 0, and a count of 120 with maxCount 100 is
					// capped at 100.
					result.Count = values == null || values[0] == DBNull.Value ? 0 : Convert.ToInt32(values[0]);
					if (maxCount > 0 && result.Count > maxCount) result.Count = maxCount;
				}
				if (procedure.SelectedFieldsForCount && values != null)
				{
					// Column 0 is the count, so the aggregates are copied from index 1; a
					// single-column result gives an empty array.
					result.SelectedValues = new object[values.Length - 1];
					Array.Copy(values, 1, result.SelectedValues, 0, result.SelectedValues.Length);
				}
			}
			while (result.List.Count < result.Count) result.List.Add(null);
			// Overwrites the prefetch SQL that ReadRowsCore stored with the combined text. The
			// padding above leaves null slots for unread items, e.g. 50 rows read of a count of
			// 120 leaves 70 nulls.
			result.List.UsedQuery = usedQuery;
			return result;
		}

		/// <summary>
		/// Reads one page of a collection into the list at the page's item indexes (pages count
		/// from 1); page size or page 0 reads the whole collection, up to maxCount.
		/// </summary>
		public RESULT_STATE ReadCollectionDataRequest(SqlProcedure Procedure, bool OnlyShortData, DataList List, int PageSize, int PageIndex, int MaxCount, ref string UsedQuery)
		{
			ResultStateQuery result = ReadPageCore(true, Procedure, OnlyShortData, List, PageSize, PageIndex, MaxCount, false).GetAwaiter().GetResult();
			UsedQuery = result.Query;
			return result.State;
		}

		public RESULT_STATE ReadCollectionDataRequest(SqlProcedure Procedure, DataList List, int PageSize, int PageIndex, int MaxCount, ref string UsedQuery)
		{
			return ReadCollectionDataRequest(Procedure, false, List, PageSize, PageIndex, MaxCount, ref UsedQuery);
		}

		/// <summary>
		/// readAll reads the whole collection whatever the page.
		/// </summary>
		public Task<ResultStateQuery> ReadCollectionDataRequestAsync(SqlProcedure Procedure, bool OnlyShortData, DataList List, int PageSize, int PageIndex, int MaxCount, bool readAll)
		{
			return ReadPageCore(false, Procedure, OnlyShortData, List, PageSize, PageIndex, MaxCount, readAll);
		}

		public Task<ResultStateQuery> ReadCollectionDataRequestAsync(SqlProcedure Procedure, DataList List, int PageSize, int PageIndex, int MaxCount)
		{
			return ReadPageCore(false, Procedure, false, List, PageSize, PageIndex, MaxCount, false);
		}

		private async Task<ResultStateQuery> ReadPageCore(bool sync, SqlProcedure procedure, bool onlyShortData, DataList list, int pageSize, int pageIndex, int maxCount, bool readAll)
		{
			RESULT_STATE state;
			// Paged read, e.g. pageSize 20, pageIndex 3 and maxCount 50 give limit min(20, 50 -
			// 40) = 10. pageIndex 4 gives -10 and returns OK without a query.
			if (!readAll && pageSize > 0 && pageIndex > 0)
			{
				int limit = pageSize;
				if (maxCount > 0) limit = Math.Min(pageSize, maxCount - (pageIndex - 1) * pageSize);
				// Nothing ran, so the list's earlier UsedQuery is returned.
				if (limit <= 0) return new ResultStateQuery { State = RESULT_STATE.OK, Query = list.UsedQuery };
				// The page's rows go to indexes (pageIndex - 1) * pageSize onward, and earlier
				// slots are kept.
				state = await ReadRowsCore(sync, procedure, EnumProcedureType.Common, pageSize, pageIndex, limit, list).ConfigureAwait(false);
			}
			else
			{
				// A whole read clears the list first, dropping stale items and any count padding;
				// maxCount > 0 becomes page 1 of maxCount rows.
				list.Clear();
				list.ReadAll = true;
				state = await ReadRowsCore(sync, procedure, EnumProcedureType.Common, maxCount, maxCount > 0 ? 1 : 0, maxCount, list).ConfigureAwait(false);
			}
			return new ResultStateQuery { State = state, Query = list.UsedQuery };
		}

		/// <summary>
		/// Runs a named query (SqlReadQueryConfig) and puts all its rows into the list.
		/// </summary>
		public RESULT_STATE ExecuteQuery(SqlProcedure Procedure, ref DataList List)
		{
			return ExecuteQuery(Procedure, EnumProcedureType.Common, ref List);
		}

		public RESULT_STATE ExecuteQuery(SqlProcedure Procedure, EnumProcedureType ProcedureType, ref DataList List)
		{
			// A null list is replaced with a new one, which is handed back through the ref.
			if (List == null) List = new DataList();
			return ExecuteQueryCore(true, Procedure, ProcedureType, List).GetAwaiter().GetResult();
		}

		public async Task<ResultStateWithDataList> ExecuteQueryAsync(SqlProcedure Procedure, DataList List)
		{
			if (List == null) List = new DataList();
			RESULT_STATE state = await ExecuteQueryCore(false, Procedure, EnumProcedureType.Common, List).ConfigureAwait(false);
			return new ResultStateWithDataList { State = state, List = List };
		}

		private Task<RESULT_STATE> ExecuteQueryCore(bool sync, SqlProcedure procedure, EnumProcedureType type, DataList list)
		{
			// Always clears the list and reads every row, without paging.
			list.Clear();
			list.ReadAll = true;
			return ReadRowsCore(sync, procedure, type, 0, 0, 0, list);
		}

		private static DataList NewList(SqlProcedure procedure)
		{
			DataList list = new DataList();
			// A language ID of 0 or below leaves the list's default.
			if (procedure.CurrentLanguageID > 0) list.IDLanguage = procedure.CurrentLanguageID;
			return list;
		}

		/// <summary>
		/// Reads one page (pages count from 1; page size or page 0: the whole query of the given
		/// type) into the list at the rows' item indexes, at most limit rows (0: no limit).
		/// </summary>
		private Task<RESULT_STATE> ReadRowsCore(bool sync, SqlProcedure procedure, EnumProcedureType type, int pageSize, int pageIndex, int limit, DataList list)
		{
			// The time is taken before the query and becomes the list's load time.
			DateTime start = DateTime.Now;
			bool paged = pageSize > 0 && pageIndex > 0;
			// The absolute index of the first row, e.g. page 3 of 20 starts at 40.
			int offset = paged ? (pageIndex - 1) * pageSize : 0;
			// Set by the used callback to the SQL text before the reader exists, so ReadRow maps
			// columns by the exact SQL that ran.
			string mappingKey = null;
			EnumProcedureType usedType;
			SqlSource source;
			// Paged reads get their SQL from ToPageSql; other reads get it from ToSql of the
			// requested type.
			if (paged) source = (out CommandType commandType, out SqlParameter[] parameters) => procedure.ToPageSql(pageSize, pageIndex, out commandType, out parameters);
			else source = (out CommandType commandType, out SqlParameter[] parameters) => procedure.ToSql(type, out commandType, out parameters, out usedType);
			return Query(sync, procedure, source, reader =>
			{
				int index = offset;
				// Stops after limit rows counted from offset, or when the rows run out; limit 0
				// reads all.
				while ((limit <= 0 || index < offset + limit) && reader.Read())
				{
					BaseData item = new BaseData();
					item.Data = ReadRow(reader, mappingKey);
					item.Data.Tables = procedure.Tables;
					if (procedure.QueryConfig != null) item.Data.QueryConfigName = procedure.QueryConfig.Name;
					// Each row overwrites the list's mapping, so the last row's mapping stays on
					// the list.
					list.ColumnMapping = item.Data.ColumnMapping;
					while (list.Count <= index) list.Add(null);
					// Padding with nulls lets page 3 land at index 40 even when pages 1 and 2 were
					// never read.
					list[index] = item;
					index++;
				}
				// Set even when no rows come back.
				list.DataLoadedFromDBTime = start;
				return RESULT_STATE.OK;
			}, sql =>
			{
				mappingKey = sql;
				list.UsedQuery = sql;
			});
		}

		#endregion

		#region Identifier tables

		/// <summary>
		/// READIDS: external ID (any case) -> ID of every object of a type.
		/// </summary>
		public RESULT_STATE LoadIDs(string ProcedureName, out Hashtable Result)
		{
			// Passes an empty parameter array, because this load has no filter.
			ResultStateWithTable result = LoadIDsCore(true, ProcedureName, new SqlParameter[0]).GetAwaiter().GetResult();
			Result = result.Table;
			return result.State;
		}

		public Task<ResultStateWithTable> LoadIDsAsync(string ProcedureName)
		{
			return LoadIDsCore(false, ProcedureName, new SqlParameter[0]);
		}

		public RESULT_STATE LoadISObjectIDs(string ProcedureName, int ISObjectType, out Hashtable Result)
		{
			// The same load as LoadIDs, limited to one ISObject type through @intIDISObjectType.
			ResultStateWithTable result = LoadIDsCore(true, ProcedureName, new SqlParameter[] { Param("intIDISObjectType", ISObjectType) }).GetAwaiter().GetResult();
			Result = result.Table;
			return result.State;
		}

		public Task<ResultStateWithTable> LoadISObjectIDsAsync(string ProcedureName, int ISObjectType)
		{
			return LoadIDsCore(false, ProcedureName, new SqlParameter[] { Param("intIDISObjectType", ISObjectType) });
		}

		private async Task<ResultStateWithTable> LoadIDsCore(bool sync, string procedureName, SqlParameter[] parameters)
		{
			// Keys ignore case, so "ABC" and "abc" find the same ID, and a later row with an equal
			// key overwrites the earlier one.
			Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
			RESULT_STATE state = await Query(sync, GetCommandType(procedureName), procedureName, parameters, reader =>
			{
				while (reader.Read())
				{
					// Column 0 is the ID and column 1 the external ID; rows with either one NULL
					// are skipped.
					if (!reader.IsDBNull(0) && !reader.IsDBNull(1))
						table[Convert.ToString(reader.GetValue(1))] = Convert.ToInt32(reader.GetValue(0));
				}
				return RESULT_STATE.OK;
			}).ConfigureAwait(false);
			return new ResultStateWithTable { State = state, Table = table };
		}

		/// <summary>
		/// LOADEXTERNALIDS: ID -> external ID of every object of a type.
		/// </summary>
		public RESULT_STATE LoadExternalIDs(string ProcedureName, ref Hashtable Result)
		{
			ResultStateWithTable result = LoadExternalIDsCore(true, ProcedureName).GetAwaiter().GetResult();
			// Result is replaced only on OK, so a failed load keeps the caller's table.
			if (result.State == RESULT_STATE.OK) Result = result.Table;
			return result.State;
		}

		public Task<ResultStateWithTable> LoadExternalIDsAsync(string ProcedureName)
		{
			return LoadExternalIDsCore(false, ProcedureName);
		}

		private async Task<ResultStateWithTable> LoadExternalIDsCore(bool sync, string procedureName)
		{
			// Keyed by the int ID, the reverse of LoadIDs.
			Hashtable table = new Hashtable();
			RESULT_STATE state = await Query(sync, GetCommandType(procedureName), procedureName, null, reader =>
			{
				while (reader.Read())
				{
					if (!reader.IsDBNull(0) && !reader.IsDBNull(1))
						table[Convert.ToInt32(reader.GetValue(0))] = Convert.ToString(reader.GetValue(1));
				}
				return RESULT_STATE.OK;
			}).ConfigureAwait(false);
			return new ResultStateWithTable { State = state, Table = table };
		}

		/// <summary>
		/// READEXTIDBYPROP: value of a property (in its XmlFormatter form) -> external ID. The
		/// procedure returns strExternalID and the column; a "prefix.column" name is found as
		/// prefix_column or column.
		/// </summary>
		public RESULT_STATE LoadExtIDByProp(string ColumnName, string ProcedureName, int LanguageID, ref StringDictionary Result)
		{
			ResultStateWithDict result = LoadExtIDByPropCore(true, ColumnName, ProcedureName, LanguageID).GetAwaiter().GetResult();
			if (result.ResultState == RESULT_STATE.OK) Result = result.Dict;
			return result.ResultState;
		}

		public Task<ResultStateWithDict> LoadExtIDByPropAsync(string ColumnName, string ProcedureName, int LanguageID)
		{
			return LoadExtIDByPropCore(false, ColumnName, ProcedureName, LanguageID);
		}

		private Task<ResultStateWithDict> LoadExtIDByPropCore(bool sync, string columnName, string procedureName, int languageID)
		{
			// The language goes as @intIDLanguage; SQL text that does not mention it gets no
			// parameter.
			return LoadDictCore(sync, procedureName, new SqlParameter[] { Param("intIDLanguage", languageID) }, columnName);
		}

		/// <summary>
		/// Without a READEXTIDBYPROP procedure: the column of the object's table, joined to its
		/// ISObject row for the external ID.
		/// </summary>
		public RESULT_STATE LoadExtIDByPropDefault(string ColumnName, string TableName, ref StringDictionary Result)
		{
			ResultStateWithDict result = LoadExtIDByPropDefaultCore(true, ColumnName, TableName).GetAwaiter().GetResult();
			if (result.ResultState == RESULT_STATE.OK) Result = result.Dict;
			return result.ResultState;
		}

		public Task<ResultStateWithDict> LoadExtIDByPropDefaultAsync(string ColumnName, string TableName)
		{
			return LoadExtIDByPropDefaultCore(false, ColumnName, TableName);
		}

		private Task<ResultStateWithDict> LoadExtIDByPropDefaultCore(bool sync, string columnName, string tableName)
		{
			// The text contains spaces, so GetCommandType runs it as SQL text.
			string sql = "SELECT t." + columnName + ", i.strExternalID FROM " + tableName + " t INNER JOIN ISObject i ON i.intIDISObject = t.intIDISObject";
			return LoadDictCore(sync, sql, null, columnName);
		}

		private async Task<ResultStateWithDict> LoadDictCore(bool sync, string procedureName, SqlParameter[] parameters, string columnName)
		{
			StringDictionary dict = new StringDictionary();
			RESULT_STATE state = await Query(sync, GetCommandType(procedureName), procedureName, parameters, reader =>
			{
				// The columns are located before any row is read; a missing one throws, and Query
				// turns that into SQL_ERROR.
				int valueIndex = FindColumn(reader, columnName);
				int extIndex = FindColumn(reader, "strExternalID");
				if (valueIndex < 0 || extIndex < 0)
					throw new EAttributesMissing("Columns " + columnName + ", strExternalID missing in result of " + procedureName);
				while (reader.Read())
				{
					// Rows without an external ID are skipped. Keys are the value's XmlFormatter
					// text, StringDictionary keys ignore case, and an equal key overwrites the
					// earlier external ID.
					if (!reader.IsDBNull(extIndex))
						dict[XmlFormatter.Format(reader.GetValue(valueIndex))] = Convert.ToString(reader.GetValue(extIndex));
				}
				return RESULT_STATE.OK;
			}).ConfigureAwait(false);
			return new ResultStateWithDict { ResultState = state, Dict = dict };
		}

		private static int FindColumn(DbDataReader reader, string columnName)
		{
			// Three tries in order, e.g. "Shop.Name" tries Shop.Name, then Shop_Name, then Name; a
			// name without a dot tries itself three times.
			string[] names = new string[] { columnName, columnName.Replace('.', '_'), columnName.Substring(columnName.LastIndexOf('.') + 1) };
			foreach (string name in names)
			{
				for (int i = 0; i < reader.FieldCount; i++)
				{
					if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase)) return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// PROCEDURE_BY_ANOTHER_KEYS: the IDs of the objects the external IDs name, one per column
		/// of the first returned row.
		/// </summary>
		public RESULT_STATE LoadPrimaryIDsFromExtID(string[] ColumnNames, string[] ExternalIDs, string ProcedureName, out int[] Result)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			// Column names and external IDs pair by index.
			for (int i = 0; i < ColumnNames.Length; i++)
				parameters.Add(Param(ColumnNames[i], ExternalIDs[i]));
			int[] ids = new int[0];
			RESULT_STATE state = Query(true, GetCommandType(ProcedureName), ProcedureName, parameters, reader =>
			{
				if (!reader.Read()) return NotFound(ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND);
				ids = new int[reader.FieldCount];
				for (int i = 0; i < ids.Length; i++)
					ids[i] = reader.IsDBNull(i) ? int.MinValue : Convert.ToInt32(reader.GetValue(i));
				return RESULT_STATE.OK;
			}).GetAwaiter().GetResult();
			Result = ids;
			return state;
		}

		#endregion

		#region Helpers for the modules

		/// <summary>
		/// Reads the first row of a procedure into data.Data.
		/// </summary>
		protected RESULT_STATE ReadInto(BaseData data, string procedureName, RESULT_STATE notFound, params SqlParameter[] parameters)
		{
			// notFound lets the calling module choose the state returned for a missing row.
			return ReadObjectCore(true, data, procedureName, parameters, notFound).GetAwaiter().GetResult();
		}

		/// <summary>
		/// The first column of the first row, or null when there is no row.
		/// </summary>
		protected RESULT_STATE ReadFirstValue(string procedureName, out object value, params SqlParameter[] parameters)
		{
			object first = null;
			RESULT_STATE state = Query(true, GetCommandType(procedureName), procedureName, parameters, reader =>
			{
				// No row leaves value null with OK, while a database NULL comes back as
				// DBNull.Value.
				if (reader.Read() && reader.FieldCount > 0) first = reader.GetValue(0);
				return RESULT_STATE.OK;
			}).GetAwaiter().GetResult();
			value = first;
			return state;
		}

		/// <summary>
		/// The procedure a business object's config names for a type no caller passes in.
		/// </summary>
		protected string GetConfigProcedure(string objectName, string procedureType)
		{
			// The object name is looked up in upper case; a missing object or procedure type
			// throws EProcedureMissing instead of returning a state.
			BusinessObjectConfig config = _MicroCore.Config.BusinessObjects[objectName.ToUpper()] as BusinessObjectConfig;
			SimpleProcedure procedure = config == null ? null : config.FindProcedureByType(procedureType);
			if (procedure == null)
				throw new EProcedureMissing("Procedure for " + procedureType + " missing in config " + objectName);
			return procedure.SqlName;
		}

		protected static SqlParameter Param(string name, object value)
		{
			// The '@' is added only once, so "intID" and "@intID" both give @intID.
			return new SqlParameter(name.StartsWith("@") ? name : "@" + name, ToDbValue(value));
		}

		protected static void AddEncryption(List<SqlParameter> parameters, bool usesDataEncryption, bool isDataEncrypted, string keyName)
		{
			// The two encryption parameters are added only when the object uses encryption; a null
			// keyName becomes DBNull through ToDbValue.
			if (usesDataEncryption)
			{
				parameters.Add(Param("bitEncryptData", isDataEncrypted));
				parameters.Add(Param("strKeyName", keyName));
			}
		}

		/// <summary>
		/// The markers the attributes use for "no value" are written as NULL.
		/// </summary>
		private static object ToDbValue(object value)
		{
			// int.MinValue, long.MinValue, DBEngine's null date and DateTime.MinValue all become
			// NULL. A Binary is sent as a byte array, and an enum as a value of its underlying
			// type, e.g. a byte-based enum as a byte.
			if (value == null) return DBNull.Value;
			if (value is int && (int)value == int.MinValue) return DBNull.Value;
			if (value is long && (long)value == long.MinValue) return DBNull.Value;
			if (value is DateTime && ((DateTime)value == DBEngine.DATETIME_NULL_VALUE || (DateTime)value == DateTime.MinValue)) return DBNull.Value;
			if (value is System.Data.Linq.Binary) return ((System.Data.Linq.Binary)value).ToArray();
			if (value is Enum) return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
			return value;
		}

		/// <summary>
		/// One parameter per mapped column, from the attribute field the column maps.
		/// </summary>
		protected static List<SqlParameter> ColumnParameters(BaseAttributes attributes, List<MappedColumn> columns)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			Type type = attributes.GetType();
			foreach (MappedColumn column in columns)
			{
				if (string.IsNullOrEmpty(column.Property)) continue;
				// Field names match without regard to case; a column without a property or without
				// a matching public field gets no parameter.
				FieldInfo field = type.GetField(column.Property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (field != null) parameters.Add(Param(column.Name, field.GetValue(attributes)));
			}
			return parameters;
		}

		private ObjectData ReadRow(DbDataReader reader, string mappingKey)
		{
			ObjectData row = new ObjectData(reader.FieldCount);
			// The mapping is resolved from the key and the reader's columns.
			row.ColumnMapping = _MicroCore.GetColumnMapping(mappingKey, reader);
			for (int i = 0; i < reader.FieldCount; i++)
				row.Add(reader.GetValue(i));
			row.LoadedFromDBTime = DateTime.Now;
			return row;
		}

		private static CommandType GetCommandType(string procedureName)
		{
			// Any space, tab or line break marks SQL text, e.g. "SELECT * FROM Tag"; a bare name
			// runs as a stored procedure.
			return procedureName.IndexOfAny(new char[] { ' ', '\t', '\r', '\n' }) >= 0 ? CommandType.Text : CommandType.StoredProcedure;
		}

		/// <summary>
		/// SQL text gets only the parameters it mentions (@name not followed by a name character).
		/// </summary>
		private static SqlParameter[] PrepareParameters(CommandType type, string sql, IEnumerable<SqlParameter> parameters)
		{
			List<SqlParameter> result = new List<SqlParameter>();
			if (parameters == null) return result.ToArray();
			foreach (SqlParameter parameter in parameters)
			{
				// Null entries are dropped, and stored procedures get every remaining parameter.
				if (parameter == null) continue;
				if (type == CommandType.Text)
				{
					string name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
					// The check uses the '@' form of the name even when the parameter was named
					// without it.
					if (!Mentions(sql, name)) continue;
				}
				result.Add(parameter);
			}
			return result.ToArray();
		}

		private static bool Mentions(string sql, string name)
		{
			int position = 0;
			while ((position = sql.IndexOf(name, position, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				position += name.Length;
				// A match counts only when it is followed by the end of the text or a character
				// that cannot be part of a name. E.g. @intID matches in "= @intID)" but not inside
				// "@intIDLanguage", where the search continues past that occurrence.
				if (position >= sql.Length || !(char.IsLetterOrDigit(sql[position]) || sql[position] == '_')) return true;
			}
			return false;
		}

		private delegate string SqlSource(out CommandType type, out SqlParameter[] parameters);

		/// <summary>
		/// Runs the SQL a DynSql procedure gives; used learns the SQL before it runs.
		/// </summary>
		private Task<RESULT_STATE> Query(bool sync, SqlProcedure procedure, SqlSource source, Func<DbDataReader, RESULT_STATE> read, Action<string> used)
		{
			CommandType commandType;
			SqlParameter[] parameters;
			string sql;
			try
			{
				// Building the SQL can fail; no SQL exists yet, so the failure is reported under
				// the query config's name.
				sql = source(out commandType, out parameters);
			}
			catch (Exception ex)
			{
				return Task.FromResult(Failed(ex, procedure.QueryConfig != null ? procedure.QueryConfig.Name : null));
			}
			// Called before the SQL runs, so callers have the SQL even when execution fails.
			if (used != null) used(sql);
			return Query(sync, commandType, sql, parameters, read);
		}

		private async Task<RESULT_STATE> Query(bool sync, CommandType type, string sql, IEnumerable<SqlParameter> parameters, Func<DbDataReader, RESULT_STATE> read)
		{
			try
			{
				SqlParameter[] prepared = PrepareParameters(type, sql, parameters);
				// With sync true the synchronous DBEngine call runs and nothing is awaited, so the
				// returned task is already complete.
				DbDataReader reader = sync ? _MicroCore.DBEngine.ExecuteReader(type, sql, prepared)
					: await _MicroCore.DBEngine.ExecuteReaderAsync(type, sql, prepared).ConfigureAwait(false);
				// The reader is disposed when read returns or throws; exceptions from read, such
				// as EAttributesMissing, reach the catch below.
				using (reader)
				{
					return read(reader);
				}
			}
			catch (Exception ex)
			{
				// Every failure ends here as SQL_ERROR, whether it comes from the engine or from
				// the read callback.
				return Failed(ex, sql);
			}
		}

		private async Task<RESULT_STATE> NonQuery(bool sync, CommandType type, string sql, IEnumerable<SqlParameter> parameters, Func<int, RESULT_STATE> done)
		{
			try
			{
				SqlParameter[] prepared = PrepareParameters(type, sql, parameters);
				int rows = sync ? _MicroCore.DBEngine.ExecuteNonQuery(type, sql, prepared)
					: await _MicroCore.DBEngine.ExecuteNonQueryAsync(type, sql, prepared).ConfigureAwait(false);
				// done turns the affected row count into a state.
				return done(rows);
			}
			catch (Exception ex)
			{
				return Failed(ex, sql);
			}
		}

		/// <summary>
		/// Records a failure for this module and the micro-core, logs it and gives SQL_ERROR.
		/// </summary>
		protected RESULT_STATE Failed(Exception ex, string procedureName)
		{
			// The original exception is kept as the inner exception, and the procedure name or SQL
			// text is attached.
			EMicroSqlError error = new EMicroSqlError(ex.Message, ex);
			error.ProcedureName = procedureName;
			LastException = error;
			_MicroCore.LastException = error;
			_MicroCore.LastError = ex.Message;
			// Logged with this object's runtime class name and the procedure.
			_MicroCore.WriteError(error, 1, GetType().Name, procedureName);
			return RESULT_STATE.SQL_ERROR;
		}

		private RESULT_STATE NotFound(string procedureName, RESULT_STATE state)
		{
			// Records EdbItmNotExists without throwing and returns the caller's state unchanged.
			LastException = new EdbItmNotExists("No row returned by " + procedureName);
			return state;
		}

		#endregion
	}
}
