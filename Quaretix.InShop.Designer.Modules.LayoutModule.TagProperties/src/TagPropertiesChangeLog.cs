/*
 * Turns the current row of a DbDataReader into one IChangeLogItem. The constructor reads the row's
 * columns. The change type, source type, account and language are set only when their column holds
 * a value, and otherwise they keep their defaults. Account and language IDs are resolved through
 * the BusinessCore. Message builds a fixed sentence from the previous and new values, and the item
 * reports no details.
 */
using System;
using System.Data.Common;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    internal class TagPropertiesChangeLog : IChangeLogItem
    {
        public TagPropertiesChangeLog(BusinessCore core, DbDataReader reader)
        {
            IDRow = Convert.ToInt64(reader["intIDRow"]);
            ChangedOn = Convert.ToDateTime(reader["datChangedOn"]);
            object value = reader["intChangeType"];
            // A null or DBNull change type leaves ChangeType at its enum default. The same rule
            // applies to SourceType below.
            if (value != null && value != DBNull.Value)
                ChangeType = Misc.General.StaticFunctions.ConvertTo<ChangeTypeEnum>(value);

            value = reader["intSourceType"];
            if (value != null && value != DBNull.Value)
                SourceType = Misc.General.StaticFunctions.ConvertTo<EnumLogSourceType>(value);

            // The as-cast gives null for DBNull, so missing text columns become null strings.
            PCUser = reader["strPCUser"] as string;
            PCName = reader["strPCName"] as string;
            // false is passed as the fallback value for the exchange flag.
            InExchange = Misc.General.StaticFunctions.ConvertToBool(reader["bitInExchange"], false);
            PrevValue = reader["strPrevValue"] as string;
            NewValue = reader["strNewValue"] as string;
            
            value = reader["intIDAccount"];
            if (value != null && value != DBNull.Value)
            {
                int accountID = Convert.ToInt32(value);
                ByAccount = core.GetAccount(accountID);
            }

            value = reader["intIDLanguage"];
            if (value != null && value != DBNull.Value)
            {
                int langID = Convert.ToInt32(value);
                Language lang = core.GetLanguage(langID);
                // Only the language name is stored, not the Language object.
                Lang = lang.Name;
            }
        }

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

        public string Message
        {
            get
            {
                // A null value formats as empty text, so PrevValue "a" and NewValue null give
                // "Hodnota změněna z 'a' na ''".
                return string.Format("Hodnota změněna z '{0}' na '{1}'", PrevValue, NewValue);
            }
        }

        public string AccountName
        {
            get
            {
                // This is null when the row had no account ID.
                if (ByAccount != null) return ByAccount.Username;
                else return null;
            }
        }

        /// <summary>
        /// Always false, and Details always returns an empty string to match it.
        /// </summary>
        public bool HasDetails
        {
            get { return false; }
        }

        public string Details { get { return string.Empty; } }
    }
}
