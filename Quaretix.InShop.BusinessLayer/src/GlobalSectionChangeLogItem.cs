/*
 * Builds one change-log entry for a global setting value from the current row of a data reader.
 * The constructor copies each column into a property and turns the account id into an account
 * through the core. Message is rebuilt from the key and the two values each time it is read.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class GlobalSectionChangeLogItem : IChangeLogItem
	{
		/// <summary>
		/// The reader must already sit on a row that has every column named below.
		/// </summary>
		public GlobalSectionChangeLogItem(BusinessCore core, DbDataReader reader)
		{
			SectionCode = reader["strSectionCode"] as string;
			SubSectionCode = reader["strSubSectionCode"] as string;
			KeyName = reader["strKeyName"] as string;
			// These two columns get no DBNull check, so a null in the database makes Convert
			// throw.
			IDRow = Convert.ToInt64(reader["intIDRow"]);
			ChangedOn = Convert.ToDateTime(reader["datChangedOn"]);

			// When the column is null, ChangeType keeps its default enum value, and SourceType
			// does the same below.
			var changeTypeValue = reader["intChangeType"];
			if (changeTypeValue != null && changeTypeValue != DBNull.Value)
				ChangeType = StaticFunctions.ConvertTo<ChangeTypeEnum>(changeTypeValue);

			var sourceTypeValue = reader["intSourceType"];
			if (sourceTypeValue != null && sourceTypeValue != DBNull.Value)
				SourceType = StaticFunctions.ConvertTo<EnumLogSourceType>(sourceTypeValue);

			PCUser = reader["strPCUser"] as string;
			PCName = reader["strPCName"] as string;
			InExchange = StaticFunctions.ConvertToBool(reader["bitInExchange"], false);

			PrevValue = reader["strPrevValue"] as string;
			NewValue = reader["strNewValue"] as string;

			// An account is looked up only when an id is present; otherwise ByAccount stays null
			// and AccountName returns null.
			var intIDAccount = reader["intIDAccount"];
			if (intIDAccount != null && intIDAccount != DBNull.Value)
			{
				var accountId = Convert.ToInt32(intIDAccount);
				ByAccount = core.GetAccount(accountId);
			}
		}

		public string SectionCode { get; set; }
		public string SubSectionCode { get; set; }
		public string KeyName { get; set; }
		public long IDRow { get; set; }
		public DateTime ChangedOn { get; set; }
		public ChangeTypeEnum ChangeType { get; set; }
		public EnumLogSourceType SourceType { get; set; }
		public string Lang { get; set; }
		public Account ByAccount { get; set; }
		public string PCUser { get; set; }
		public string PCName { get; set; }
		public bool InExchange { get; set; }

		public string PrevValue { get; set; }
		public string NewValue { get; set; }
		/// <summary>
		/// With KeyName "Color", PrevValue "red" and NewValue "blue", the text quotes 'Color',
		/// 'red' and 'blue'.
		/// </summary>
		public string Message => $"Hodnota '{KeyName}' změněna z '{PrevValue}' na '{NewValue}'";

		public string AccountName => ByAccount?.Username;

		public bool HasDetails => false;

		public string Details => string.Empty;
	}
}
