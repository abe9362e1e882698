/*
 * Keeps pairs of in-shop ID and external ID for each relation table in the SQL table
 * DataConnectorRelationDatabase, scoped to the connector name given to the constructor. Lookups
 * ask the in-memory RecordsCache first and fall back to parameterized queries run through
 * DBEngine, caching the rows read by in-shop ID or external ID. Insert first deletes any row that
 * shares either ID with the new pair, so each ID has at most one partner per table for this
 * connector. Deletes evict the cache entry before running their SQL. The cache holds at most 100
 * pairs in insertion order, drops the oldest when full, and is never refreshed from the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
    /// <summary>
    /// Class that ensure communication with a 
    /// connector attention Name of connector is in record
    /// </summary>
    public class DataConnectorRelationDatabase : IExtendRelationDatabase
    {
        private DBEngine dbEngine;
        private string connectorName;

        #region Consts

        public const string MoneyConnectorID = "MoneyConnector";

        public const string MoneyS5ConnectorID = "MoneyS5Connector";

        public const string MoneySxConnectorID = "MoneySxConnector";

        public const string PohodaConnectorID = "PohodaConnector";

        public const string UniversalXMLConnectorID = "UniversalXML";

        public const string ExternalShopConnectorID = "EShopConnector";
        #endregion

        /// <summary>
        /// Class that ensustere communication with connector
        /// </summary>
        /// <param name="dbEngine">database engine</param>
        /// <param name="connectorName">connector name</param>
        public DataConnectorRelationDatabase(DBEngine dbEngine, string connectorName)
        {
            // Every query below adds @ConnectorName from this field, so two instances built with
            // different names never see each other's rows.
            this.dbEngine = dbEngine;
            this.connectorName = connectorName;
            LastUsedRecords = new RecordsCache();

            //prepare database for operation in this class     
           dbEngine.ExecuteReader(CommandType.Text, "if not exists (SELECT * FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[DataConnectorRelationDatabase]') AND name = N'Updated') ALTER TABLE dbo.DataConnectorRelationDatabase ADD Updated datetime NULL");
        }

        #region cache

        /// <summary>
        /// Cache entry. It is built from the record's InShopID, ExternalID and Updated, so it is a
        /// separate object from the Record that was passed in. Changing Updated on that original
        /// Record does not change the entry.
        /// </summary>
        private class TableRecord : Record
        {
            public string table;
            public TableRecord(Record record, string table) : base(record.InShopID, record.ExternalID, record.Updated)
            {
                this.table = table;
            }
        }

        /// <summary>
        /// The list order is the insertion order and is used for eviction. The two dictionaries
        /// index the same entries by a key of table, "$$" and ID. For example, table "Products"
        /// with ID "42" gives "Products$$42".
        /// </summary>
        private class RecordsCache : List<TableRecord>
        {
            private int maxCount = 100;
            private int _hitCount = 0;
            private int _searchedCount = 0;

            /// <summary>
            /// Created on the first Add. Until then both getters return null without touching them.
            /// </summary>
            Dictionary<String, TableRecord> _tableByInshopID;
            Dictionary<String, TableRecord> _tableByExternalID;

            public int SearchedCount {
                get { return _searchedCount; }
            }

            public int HitCount {
                get { return _hitCount; }
            }

            /// <summary>
            /// Counts every lookup, hit or miss, so SearchedCount also grows through get, Remove
            /// and RemoveByInShopID.
            /// </summary>
            public TableRecord getByInshopId(String InShopID, String table) {
                _searchedCount++;
                if (_tableByInshopID != null) {
                    if (_tableByInshopID.ContainsKey(table+"$$"+InShopID)) {
                        _hitCount++;
                        return _tableByInshopID[table + "$$" + InShopID];
                    }
                }
                return null;
            }

            public TableRecord getByExternalId(String ExternalID, String table)
            {
                _searchedCount++;
                if (_tableByExternalID != null)
                {
                    if (_tableByExternalID.ContainsKey(table + "$$" + ExternalID))
                    {
                        _hitCount++;
                        return _tableByExternalID[table + "$$" + ExternalID];
                    }
                }

                return null;
            }

            /// <summary>
            /// Hides List.Add so every insertion goes through the keyed Add and both indexes stay
            /// in step with the list.
            /// </summary>
            private new void Add(TableRecord item) {
                Add(item, item.table);
            }

            /// <summary>
            /// Hides List.Clear so that both indexes are emptied together with the list. It clears
            /// every table at once.
            /// </summary>
            public new void Clear() {
                if (_tableByExternalID != null)
                    _tableByExternalID.Clear();
                if (_tableByInshopID != null)
                    _tableByInshopID.Clear();
                base.Clear();
            }

            /// <summary>
            /// When the cache is full, the oldest entry, at index 0, is picked before the new one
            /// is added and is removed afterwards. With 100 entries the list briefly reaches 101
            /// and then goes back to 100.
            /// </summary>
            public new void Add(Record record, String table) {
                TableRecord tabRec = null;
                if (this.Count >= maxCount)
                    tabRec = this[0];
                TableRecord rec = new TableRecord(record, table);

                if (_tableByInshopID == null)
                    _tableByInshopID = new Dictionary<String, TableRecord>();
                if (_tableByExternalID == null)
                    _tableByExternalID = new Dictionary<String, TableRecord>();

                // A pair whose table and in-shop ID are already cached is ignored, even if its
                // external ID differs, and nothing is evicted.
                if (_tableByInshopID.ContainsKey(table + "$$" + record.InShopID))
                    return;
              
                base.Add(rec);
                try {
                    // The external-ID key is added first. If it already exists, Add throws and the
                    // catch swallows it. The in-shop key is then not indexed, although the entry
                    // stays in the list.
                    _tableByExternalID.Add(table + "$$" + record.ExternalID, rec);
                    _tableByInshopID.Add(table + "$$" + record.InShopID, rec);
                } catch (Exception) {
                    //raritni se duplicit hodnoty
                }

                if (tabRec != null) {
                    _tableByExternalID.Remove(tabRec.table + "$$" + tabRec.ExternalID);
                    _tableByInshopID.Remove(tabRec.table + "$$" + tabRec.InShopID);
                    this.RemoveAt(0);
                }
            }

            /// <summary>
            /// Returns an entry only when both IDs match. A cached in-shop ID that is paired with a
            /// different external ID counts as a miss, but it still counts as a hit in HitCount.
            /// </summary>
            public TableRecord get(String inShopID, String externalID, String table) {
                TableRecord rec = getByInshopId(inShopID,table);
                if (rec != null && rec.ExternalID == externalID)
                    return rec;
                return null;
            }

            public void Remove(String inShopID, String externalID, String table)
            {
                TableRecord rec = get(inShopID, externalID, table);
                if (rec != null) {
                    this._tableByInshopID.Remove(table + "$$" + inShopID);
                    this._tableByExternalID.Remove(table + "$$" + externalID);
                    // With a single argument this resolves to List.Remove, a linear scan over at
                    // most 100 entries.
                    this.Remove(rec);
                }
            }

            public void RemoveByInShopID(String inshopID, String table)
            {
                TableRecord rec = getByInshopId(inshopID, table);
                if (rec != null)
                {
                    this._tableByInshopID.Remove(table + "$$" + inshopID);
                    this._tableByExternalID.Remove(table + "$$" + rec.ExternalID);
                    this.Remove(rec);
                }
            }

            public void RemoveByExternalID(String externalID, String table)
            {
                TableRecord rec = getByExternalId(externalID, table);
                if (rec != null)
                {
                    this._tableByExternalID.Remove(table + "$$" + externalID);
                    this._tableByInshopID.Remove(table + "$$" + rec.InShopID);
                    this.Remove(rec);
                }
            }
        }
        #endregion


        /// <summary>
        /// Cache last used records
        /// </summary>
        private RecordsCache LastUsedRecords;

        /// <summary>
        /// How many items is in LastUsedRecords
        /// </summary>
        public int SearchedCount
        {
            // This is the number of cache lookups made, not the number of cached items.
            get { return this.LastUsedRecords.SearchedCount; }
        }

        /// <summary>
        /// How many items in LastUsedRecords found somewhere
        /// </summary>
        public int HitCacheCount
        {
            get { return this.LastUsedRecords.HitCount; }
        }

        /// <summary>
        /// Ratio of searched vs hit
        /// </summary>
        public double HitCacheRatio
        {
            get
            {
                // Example: 3 hits out of 4 lookups give 0.75. Before any lookup the ratio is 0,
                // which avoids dividing by zero.
                if (SearchedCount > 0)
                    return (double)HitCacheCount / (double)SearchedCount;
                else
                    return 0;
            }
        }

        public Record GetRecordByInShopID(string inShopID, string table)
        {
            Record result = null;
            DbDataReader reader = null;

            // The cached TableRecord is returned as a Record. Only the first, uncached call
            // returns the object built from the reader.
            result = LastUsedRecords.getByInshopId(inShopID, table);
            if (result != null)
                return result;
            try
            {

                reader = dbEngine.ExecuteReader(CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, null, table));

                // If several rows match, each one is offered to the cache and the last row read is
                // returned. With no rows the result stays null.
                while (reader.Read())
                {
                    result = new Record(reader.GetString(0), reader.GetString(1));

                    if (!reader.IsDBNull(2))
                        result.Updated = reader.GetDateTime(2);

                    LastUsedRecords.Add(result, table);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
            return result;
        }

        public Record GetRecordByExternalID(string externalID, string table)
        {
            Record result = LastUsedRecords.getByExternalId(externalID, table);
            if (result != null)
                return result;

            DbDataReader reader = null;
            try
            {
                // Unlike the in-shop lookup, this query reads with nolock.
                reader = dbEngine.ExecuteReader(CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase with (nolock) WHERE RelationTable = @RelationTable AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", GetSqlParameters(null, externalID, table));

                while (reader.Read())
                {
                    // A row whose read or caching throws is skipped. In that case the result keeps
                    // the previous row's value, or null.
                    try
                    {
                        result = new Record(reader.GetString(0), reader.GetString(1));

                        if (!reader.IsDBNull(2))
                            result.Updated = reader.GetDateTime(2);

                        LastUsedRecords.Add(result, table);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
            return result;

        }

        public bool Exists(string inShopID, string externalID, string table)
        {
            // Goes through GetRecord, so it needs both IDs to match in the same row.
            Record result = GetRecord(inShopID, externalID, table);
            return (result != null);
        }

        public bool ExistsByExternalID(string externalID, string table)
        {
            Record result = GetRecordByExternalID(externalID, table);
            return (result != null);
        }

        public bool ExistsByInShopID(string inShopID, string table)
        {
            Record result = GetRecordByInShopID(inShopID, table);
            return (result != null);
        }

        public Record Insert(string inShopID, string externalID, string table)
        {
            // An existing pair is returned unchanged, keeping its Updated value, and nothing is
            // written.
            Record result = GetRecord(inShopID, externalID, table);
            if (result == null)
            {
                result = new Record(inShopID, externalID);

                // These deletes clear any old partner of either ID from both the table and the
                // cache before the insert.
                DeleteByInShopID(inShopID, table);
                DeleteByExternalID(externalID, table);

                // Updated is not set here, so a new pair reads as not updated until
                // UpdateLastTransferTime runs for it.
                dbEngine.ExecuteNonQuery(CommandType.Text, "INSERT INTO DataConnectorRelationDatabase(RelationTable,ExternalID,InShopID,ConnectorName) VALUES (@RelationTable,@ExternalID,@InShopID,@ConnectorName)", GetSqlParameters(inShopID, externalID, table));

                LastUsedRecords.Add(result, table);
            }

            return result;
        }

        public void Delete(string inShopID, string externalID, string table)
        {
            // The cache is cleared before the SQL runs. If ExecuteNonQuery throws, the row remains
            // in the table but is no longer cached.
            LastUsedRecords.Remove(inShopID, externalID, table);

            dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ExternalID = @ExternalID AND InShopID = @InShopID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, externalID, table));
        }

        public void DeleteByInShopID(string inShopID, string table)
        {
            LastUsedRecords.RemoveByInShopID(inShopID, table);

            dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, null, table));
        }

        public void DeleteByExternalID(string externalID, string table)
        {
            LastUsedRecords.RemoveByExternalID(externalID, table);

            dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", GetSqlParameters(null, externalID, table));
        }

        /// <summary>
        /// Reads the table directly. It neither consults nor fills the cache, so its Record objects
        /// are separate from cached ones.
        /// </summary>
        public IEnumerable<Record> GetRecordsFromTable(string table)
        {
            List<Record> result = new List<Record>();
            DbDataReader reader = null;
            try
            {

                reader = dbEngine.ExecuteReader(CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ConnectorName = @ConnectorName", GetSqlParameters(null, null, table));

                while (reader.Read())
                {
                    Record record = new Record(reader.GetString(0), reader.GetString(1));

                    if (!reader.IsDBNull(2))
                        record.Updated = reader.GetDateTime(2);

                    result.Add(record);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }

        public void ClearTable(string table)
        {
            // Empties the cache for every table, not only the table being cleared. Later lookups
            // for other tables therefore go to the database.
            LastUsedRecords.Clear();

            dbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ConnectorName = @ConnectorName", GetSqlParameters(null, null, table));
        }

        public void UpdateLastTransferTime(string inShopID, string externalID, string table, DateTime dateTime)
        {
            // Copies the shared parameters so @DateTime can be added. A cached Record for the pair
            // gets the new Updated value too.
            List<SqlParameter> parameters = new List<SqlParameter>(GetSqlParameters(inShopID, externalID, table));

            parameters.Add(new SqlParameter("@DateTime", dateTime));

            dbEngine.ExecuteNonQuery(CommandType.Text, "UPDATE [DataConnectorRelationDatabase] SET [Updated] = @DateTime WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", parameters.ToArray());

            // The cache is updated only after ExecuteNonQuery returns. If the update throws, the
            // cached value stays as it was.
            TableRecord cached = LastUsedRecords.get(inShopID, externalID, table);
            if (cached != null)
                cached.Updated = dateTime;
        }

        public Record GetRecord(string inShopID, string externalID, string table)
        {
            // A match in the cache needs the same pair. A database row found here is returned but
            // never added to the cache.
            Record result = LastUsedRecords.get(inShopID, externalID, table);
            if (result != null)
                return result;

            DbDataReader reader = null;
            try
            {
                reader = dbEngine.ExecuteReader(CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, externalID, table));

                // The WHERE clause fixes both IDs, so every matching row carries the same pair.
                // The result is null when no row matches.
                while (reader.Read())
                {
                    result = new Record(reader.GetString(0), reader.GetString(1));

                    if (!reader.IsDBNull(2))
                        result.Updated = reader.GetDateTime(2);
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
            return result;

        }

        /// <summary>
        /// Always supplies all four parameters. Queries that do not filter by an ID get null for it
        /// and never reference that parameter.
        /// </summary>
        private SqlParameter[] GetSqlParameters(string inShopID, string externalID, string table)
        {
            List<SqlParameter> result = new List<SqlParameter>();

            result.Add(new SqlParameter("@ConnectorName", connectorName));
            result.Add(new SqlParameter("@InShopID", inShopID));
            result.Add(new SqlParameter("@ExternalID", externalID));
            result.Add(new SqlParameter("@RelationTable", table));

            return result.ToArray();
        }

        public object GetDBEngine()
        {
            return dbEngine;
        }

        /// <summary>
        /// True only when a pair exists for the external ID and its Updated has a value. A pair
        /// from Insert stays false until UpdateLastTransferTime sets a time on the cached entry or
        /// on the row.
        /// </summary>
        public bool UpdatedByExternalID(string externalID, string table)
        {
            Record record = GetRecordByExternalID(externalID, table);
            if (record != null)
                if (record.Updated.HasValue)
                    return true;
            return false;
        }

        public bool UpdatedByInShopID(string inShopID, string table)
        {
            // Uses the cache first, so a pair that is still cached gives its cached Updated rather
            // than the column's current value.
            Record record = GetRecordByInShopID(inShopID, table);
            if (record != null)
                if (record.Updated.HasValue)
                    return true;
            return false;
        }

        public List<string> GetTableNames()
        {
            List<string> result = new List<string>();

            DbDataReader reader = null;
            try
            {
                // Only @ConnectorName is used in this query. The empty strings fill the other
                // parameters, which the SQL never reads.
                reader = dbEngine.ExecuteReader(CommandType.Text, "SELECT DISTINCT RelationTable FROM DataConnectorRelationDatabase WHERE ConnectorName = @ConnectorName", GetSqlParameters("","",""));

                // Names come back once each because of DISTINCT. The list is empty when this
                // connector has no rows.
                while (reader.Read())
                {
                    result.Add(reader.GetString(0));
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }

            return result;
        }
    }
}
