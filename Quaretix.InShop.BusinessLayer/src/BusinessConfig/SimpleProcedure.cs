namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// What a business object runs for one procedure type: a stored procedure name, or SQL text when
    /// SqlName contains a space.
    /// </summary>
    public class SimpleProcedure
    {
        /// <summary>
        /// Procedure type: an EnumProcedureTypes name (query, CreateObject ...) or a named one (UserName ...).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Optional qualifier within the type, e.g. the blob field for GET_BLOB and SET.
        /// </summary>
        public string Ident { get; set; }

        public string SqlName { get; set; }

        public MappedTableList MappedTables { get; set; } = new MappedTableList();

        public bool UsesDataEncryption { get; set; }
    }
}
