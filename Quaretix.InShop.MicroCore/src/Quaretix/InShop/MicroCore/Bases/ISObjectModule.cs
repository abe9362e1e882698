using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.MicroCore.Bases
{
	public class ISObjectModule : BaseModule
	{
		public ISObjectModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Writes an ISObject row (its UPDATE procedure) and returns the version the row got. The
		/// procedure returns the new intVersionID; no row means the stored version differs (or the
		/// row is gone) and forceChange was not given.
		/// </summary>
		public RESULT_STATE UpdateISObjectRequest(BaseData Data, List<MappedColumn> Columns, string ProcedureName, bool ForceChange, bool IncludeNonExisting, string KeyName, out int NewVersionID)
		{
			NewVersionID = int.MinValue;
			List<SqlParameter> parameters = ColumnParameters(Data.Attributes, Columns);
			parameters.Add(Param("bitForceChange", ForceChange));
			parameters.Add(Param("bitIncludeNonExisting", IncludeNonExisting));
			if (!string.IsNullOrEmpty(KeyName)) parameters.Add(Param("strKeyName", KeyName));
			object version;
			RESULT_STATE result = ReadFirstValue(ProcedureName, out version, parameters.ToArray());
			if (result != RESULT_STATE.OK) return result;
			if (version == null || version == DBNull.Value)
			{
				LastException = new Exception("No row updated by " + ProcedureName);
				return RESULT_STATE.OBJECT_OLD_VERSION;
			}
			NewVersionID = Convert.ToInt32(version);
			return RESULT_STATE.OK;
		}
	}
}
