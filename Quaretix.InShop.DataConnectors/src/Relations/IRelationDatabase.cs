using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Relations
{
    /// <summary>
    /// Represents relation database object with common methods used for relating
    /// data between the InShop database and other databases.
    /// </summary>
    public interface IRelationDatabase
    {
        /// <summary>
        /// Gets a database record specified by its database identifier.
        /// </summary>
        /// <param name="inShopID"> A database identifier of a record. </param>
        /// <param name="table"> Table name to search in. </param>
        /// <returns> A record specified by a database identifier. </returns>
        Record GetRecordByInShopID(string inShopID, string table);

        /// <summary>
        /// Looks up the mapping record by the identifier used in the other system.
        /// </summary>
        Record GetRecordByExternalID(string externalID, string table);

        /// <summary>
        /// Checks for a mapping that links both identifiers in the given table.
        /// </summary>
        bool Exists(string inShopID, string externalID, string table);

        bool ExistsByExternalID(string externalID, string table);

        bool ExistsByInShopID(string inShopID, string table);

        /// <summary>
        /// Creates a mapping between a shop identifier and an external identifier.
        /// </summary>
        Record Insert(string inShopID, string externalID, string table);

        /// <summary>
        /// Removes the mapping matching both identifiers.
        /// </summary>
        void Delete(string inShopID, string externalID, string table);

        void DeleteByInShopID(string inShopID, string table);

        void DeleteByExternalID(string externalID, string table);

        IEnumerable<Record> GetRecordsFromTable(string table);

        /// <summary>
        /// Removes every mapping in the table.
        /// </summary>
        void ClearTable(string table);

        /// <summary>
        /// Records when the mapped pair was last transferred.
        /// </summary>
        void UpdateLastTransferTime(string inShopID, string externalID, string table, DateTime dateTime);

        /// <summary>
        /// Returns the underlying engine as object, so callers cast it to the concrete type.
        /// </summary>
        object GetDBEngine();
    }
}
