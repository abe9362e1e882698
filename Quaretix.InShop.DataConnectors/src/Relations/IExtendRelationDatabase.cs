using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Relations
{
    /// <summary>
    /// Represents database with relation data as an extension interface of 
    /// the IRelationDatabase interface.
    /// </summary>
    public interface IExtendRelationDatabase : IRelationDatabase
    {
        /// <summary>
        /// Searches a relation database and tests whether the specified external identifier were updated.
        /// </summary>
        /// <param name="externalID">
        ///   Specifies an external identifier for a record.
        /// </param>
        /// <param name="table">Specifies the table name to search in.</param>
        /// <returns>
        /// true  - if the record identified by an external identifier from the database contains a
        ///         not-empty value in the DAT_POSL_ZMENY field
        /// false - if the record identified by an external identifier from the database contains an
        ///         empty value in the DAT_POSL_ZMENY field
        /// </returns>
        bool UpdatedByExternalID(string externalID, string table);

        /// <summary>
        /// Searches a relation database and tests whether the specified database identifier were updated.
        /// </summary>
        /// <param name="inShopID">
        ///   Specifies a database identifier for a record.
        /// </param>
        /// <param name="table">Specifies the table name to search in.</param>
        /// <returns>
        /// true  - if the record identified by the database identifier from the database contains a
        ///         not-empty value in the DAT_POSL_ZMENY field
        /// false - if the record identified by the database identifier from the database contains an
        ///         empty value in the DAT_POSL_ZMENY field
        /// </returns>
        bool UpdatedByInShopID(string inShopID, string table);

        /// <summary>
        /// Returns the table names.
        /// </summary>
        List<string> GetTableNames();
    }
}
