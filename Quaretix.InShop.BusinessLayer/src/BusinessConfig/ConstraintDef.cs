namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A named condition, ordering or selected value of the dynamic SQL.
    /// </summary>
    public class ConstraintDef
    {
        public ConstraintDef(string name, string sql, string where)
        {
            Name = name;
            Sql = sql;
            Where = where;
        }

        public string Name { get; private set; }

        /// <summary>
        /// SQL expression compared with the value ("c.strTextCode"), ordered by or selected.
        /// </summary>
        public string Sql { get; private set; }

        /// <summary>
        /// Whole condition instead of a comparison: "@value" stands for the value's parameter, "{op}" for the
        /// SQL operator.
        /// </summary>
        public string Where { get; private set; }

        /// <summary>
        /// True when the constraint gives SQL of its own.
        /// </summary>
        public bool HasSql
        {
            get { return !string.IsNullOrEmpty(Sql) || !string.IsNullOrEmpty(Where); }
        }
    }
}
