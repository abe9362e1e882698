/*
 * Holds one change-log entry and fills it from the current row of a data reader, either
 * synchronously through Load or asynchronously through LoadAsync. Both loaders read twelve columns
 * by position, 0 to 11, so the feeding query must return them in this order and with these types:
 * a 64-bit row ID, the change time, an int change type, nest and account IDs, message, details,
 * updated properties, a 16-bit source type, PC name, PC user and the exchange flag. Both loaders
 * reset Lang to null and leave PrevValue, NewValue and AccountName untouched.
 */
using Quaretix.InShop.Misc.General;
using System;
using System.Text;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Data.Common;

namespace Quaretix.InShop.BusinessLayer
{
    public class ISObjectChangeLogItem : IChangeLogItem
    {
        public long IDRow { get; set; }
        public DateTime ChangedOn { get; set; }
        public EnumLogSourceType SourceType { get; set; }
        public ChangeTypeEnum ChangeType { get; set; }
        public int IDNest { get; set; }
        public int IDAccount { get; set; }
        public string Lang { get; set; }
        public string AccountName { get; set; }
        public string PCUser { get; set; }
        public string PCName { get; set; }
        public string Message { get; set; }
        public bool InExchange { get; set; }
        public string PrevValue { get; set; }
        public string NewValue { get; set; }
        public string Details { get; set; }
        public string UpdatedProperties { get; set; }
        /// <summary>
        /// True when Details holds text; both loaders fill Details from column 6.
        /// </summary>
        public bool HasDetails {
            get {
                return !string.IsNullOrEmpty(Details); ;
            }
        }


        public ISObjectChangeLogItem() {
        }

        public async Task LoadAsync(DbDataReader reader) {
            IDRow = await reader.GetFieldValueAsync<long>(0);

            ChangedOn = await reader.GetFieldValueAsync<DateTime>(1);
            ChangeType = StaticFunctions.ConvertTo<ChangeTypeEnum>(await reader.GetFieldValueAsync<int>(2));
            IDNest = await reader.GetFieldValueAsync<int>(3);
            IDAccount = await reader.GetFieldValueAsync<int>(4);
            Lang = null;
            // The string columns are read with typed getters, so a database NULL in any of them
            // throws instead of giving null.
            Message = await reader.GetFieldValueAsync<string>(5);
            Details = await reader.GetFieldValueAsync<string>(6);
            UpdatedProperties = await reader.GetFieldValueAsync<string>(7);
            // The source type is stored as a 16-bit value, while the change type is read as a
            // 32-bit int.
            SourceType = StaticFunctions.ConvertTo<EnumLogSourceType>(await reader.GetFieldValueAsync<short>(8));
            PCName = await reader.GetFieldValueAsync<string>(9);
            PCUser = await reader.GetFieldValueAsync<string>(10);
            InExchange = await reader.GetFieldValueAsync<bool>(11);
        }

        public void Load(DbDataReader reader)
        {
            // Must match LoadAsync column for column; a change to the query's column order needs
            // both loaders updated.
            IDRow = reader.GetInt64(0);
            
            ChangedOn = reader.GetDateTime(1);
            ChangeType = StaticFunctions.ConvertTo<ChangeTypeEnum>(reader.GetInt32(2));
            IDNest = reader.GetInt32(3);
            IDAccount = reader.GetInt32(4);
            Lang = null;
            Message = reader.GetString(5);
            Details = reader.GetString(6);
            UpdatedProperties = reader.GetString(7);
            SourceType = StaticFunctions.ConvertTo<EnumLogSourceType>(reader.GetInt16(8));
            PCName = reader.GetString(9);
            PCUser = reader.GetString(10);
            InExchange = reader.GetBoolean(11);
        }
    }
}
