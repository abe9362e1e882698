using System;
using System.Collections.Generic;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A query template: select list, FROM clause (with joins), base condition and default order. The dynamic
    /// SQL adds its conditions, ordering and paging. Texts may use the parameters @IDOwner, @IDAccount,
    /// @IDLanguage, @IDDefaultLanguage, @IDCurrency, @IDPriceContext, @IDVatCountry and @IDTargetCountry.
    /// </summary>
    public class SqlReadQueryConfig
    {
        private Dictionary<string, ConstraintDef> _Constraints = new Dictionary<string, ConstraintDef>(StringComparer.OrdinalIgnoreCase);
        private List<string> _Required = new List<string>();
        private List<PatchingSelectedTable> _SelectedTables = new List<PatchingSelectedTable>();

        protected SqlReadQueryConfig(string name)
        {
            Name = name;
        }

        public SqlReadQueryConfig(XmlElement element)
        {
            Name = element.GetAttribute("name");
            Select = ConfigXml.Text(element, "select");
            From = ConfigXml.Text(element, "from");
            Where = ConfigXml.Text(element, "where");
            OrderBy = ConfigXml.Text(element, "orderBy");
            Owner = ConfigXml.Text(element, "owner");
            InColumn = ConfigXml.Text(element, "in");
            Disabled = ConfigXml.Bool(element, "disabled", false);
            PriceContextNeeded = ConfigXml.Bool(element, "priceContext", false);
            UsesDataEncryption = ConfigXml.Bool(element, "encrypted", false);
            foreach (XmlElement t in element.GetElementsByTagName("Table"))
            {
                PatchingSelectedTable table = new PatchingSelectedTable(ConfigXml.Text(t, "property", "this"), t.GetAttribute("prefix"), t.GetAttribute("object"));
                table.PatchProperty = ConfigXml.Text(t, "patchProperty", "this");
                table.PatchPropertyType = ConfigXml.Text(t, "patchType");
                _SelectedTables.Add(table);
            }
            foreach (XmlElement c in element.GetElementsByTagName("Constraint"))
            {
                string name = c.GetAttribute("name");
                _Constraints[name] = new ConstraintDef(name, ConfigXml.Text(c, "sql"), ConfigXml.Text(c, "where"));
                if (ConfigXml.Bool(c, "required", false))
                    _Required.Add(name);
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Select list; when empty the columns of the mapped tables are selected.
        /// </summary>
        public string Select { get; set; }

        public string From { get; set; }

        public string Where { get; set; }

        public string OrderBy { get; set; }

        /// <summary>
        /// Column compared with the owner's key (@IDOwner).
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Column the key lists (DynSql.InArgs, SqlProcedure.InOperatorList) are matched against.
        /// </summary>
        public string InColumn { get; set; }

        public bool Disabled { get; set; }

        public bool PriceContextNeeded { get; set; }

        public bool UsesDataEncryption { get; set; }

        /// <summary>
        /// The tables of the query's rows (&lt;Table property=".." prefix=".." object=".." patchProperty=".." patchType=".."/&gt;).
        /// </summary>
        public List<PatchingSelectedTable> SelectedTables
        {
            get { return _SelectedTables; }
        }

        /// <summary>
        /// Constraints the query defines for itself (their SQL replaces the global one).
        /// </summary>
        public Dictionary<string, ConstraintDef> Constraints
        {
            get { return _Constraints; }
        }

        /// <summary>
        /// Constraints that must be applied for the query to be chosen.
        /// </summary>
        public List<string> Required
        {
            get { return _Required; }
        }

        /// <summary>
        /// The query can apply the constraint: it defines it, or the constraint has SQL of its own.
        /// </summary>
        public bool Supports(ConstraintDef constraint)
        {
            return _Constraints.ContainsKey(constraint.Name) || constraint.HasSql;
        }

        /// <summary>
        /// The query's own definition of the constraint, else the constraint itself.
        /// </summary>
        public ConstraintDef Resolve(ConstraintDef constraint)
        {
            ConstraintDef own;
            if (_Constraints.TryGetValue(constraint.Name, out own) && own.HasSql)
                return own;
            return constraint;
        }
    }
}
