/*
 * Builds, on each call, the SQL text and parameter list of one read query from a configured
 * template, three filter trees, an ordering and the selected fields, in four forms: all rows, a
 * row count, one aggregate row, and a page through OFFSET .. FETCH. Build is the single path: it
 * checks the template, names the selected fields' aliases, collects the WHERE parts (template
 * condition, owner, key list, then each filter tree through GroupSql and ValueSql), forms the
 * ORDER BY, picks the statement shape and last adds the ID and extra parameters. Values always
 * enter as numbered parameters of one list shared by the whole build. ToHash reuses Build, so a
 * cache key follows the same text and values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A query template with the conditions, ordering and selected fields to apply. The SQL is built on each
    /// call from their current state, with every value as a parameter:
    /// SELECT &lt;columns of the tables as prefix_column, selected fields as sf_name&gt; FROM &lt;from&gt;
    /// WHERE &lt;template's condition&gt; AND &lt;owner&gt; AND &lt;key list&gt; AND &lt;filters&gt; ORDER BY ..:
    /// ANSI SQL that runs on SQL Server (2012+) and PostgreSQL.
    /// </summary>
    public class SqlProcedure
    {
        /// <summary>
        /// Kept in the same order as the values array in Build; a name is sent only when the built
        /// SQL mentions it.
        /// </summary>
        private static readonly string[] IdParameters = { "IDOwner", "IDAccount", "IDLanguage", "IDDefaultLanguage", "IDCurrency", "IDPriceContext", "IDVatCountry", "IDTargetCountry", "LevelsCount" };

        /// <summary>
        /// Always present after the constructor; its conditions join the main filter's with AND.
        /// </summary>
        private FilterRoot _ParamsFilterRoot;
        /// <summary>
        /// May stay null; Build then skips it.
        /// </summary>
        private FilterRoot _InnerFilterRoot;
        private OrderingSet _Ordering;

        /// <summary>
        /// A null filter, ordering or table list becomes an empty one so Build can walk it; the
        /// inner filter and the query config are kept as given.
        /// </summary>
        public SqlProcedure(FilterRoot filterRoot, FilterRoot paramsFilterRoot, FilterRoot innerFilterRoot, OrderingSet ordering, SqlReadQueryConfig queryConfig, MappedTableList tables, int idAccount)
        {
            FilterRoot = filterRoot ?? new FilterRoot();
            _ParamsFilterRoot = paramsFilterRoot ?? new FilterRoot();
            _InnerFilterRoot = innerFilterRoot;
            _Ordering = ordering ?? new OrderingSet();
            QueryConfig = queryConfig;
            Tables = tables ?? new MappedTableList();
            IDAccount = idAccount;
            SelectedFields = new SelectedFields();
            // The context IDs start at int.MinValue and LevelsCount at 0; Build sends whichever of
            // them the SQL names, set or not.
            OwnerID = int.MinValue;
            CurrentLanguageID = DefaultLanguageID = CurrencyID = PriceContextID = VatCountryID = TargetCountryID = int.MinValue;
        }

        public SqlReadQueryConfig QueryConfig { get; private set; }

        public MappedTableList Tables { get; private set; }

        public FilterRoot FilterRoot { get; private set; }

        public SelectedFields SelectedFields { get; set; }

        public int IDAccount { get; private set; }

        public int OwnerID { get; set; }

        public int CurrentLanguageID { get; set; }

        public int DefaultLanguageID { get; set; }

        public int CurrencyID { get; set; }

        public int PriceContextID { get; set; }

        public int VatCountryID { get; set; }

        public int TargetCountryID { get; set; }

        public int LevelsCount { get; set; }

        public bool IsPreviewMode { get; set; }

        public DateTime PreviewModeUpdatedTime { get; set; }

        public bool ParamsSearchInAllGroup { get; set; }

        /// <summary>
        /// The count query also gives the selected fields' values.
        /// </summary>
        public bool SelectedFieldsForCount { get; set; }

        public FulltextOptions FulltextOptions { get; set; }

        /// <summary>
        /// Extra parameters the query template uses.
        /// </summary>
        public List<SqlParameter> SqlParameters { get; set; }

        /// <summary>
        /// Keys matched against the query's "in" column (DynSql.InArgs).
        /// </summary>
        public Array InArgs { get; set; }

        /// <summary>
        /// Keys matched against the query's "in" column, for a query read for a page of items.
        /// </summary>
        public Array InOperatorList { get; set; }

        /// <summary>
        /// 1-based positions of the rows to take (a random subset); null takes all.
        /// </summary>
        public int[] RndIndexs { get; set; }

        public bool UsesDataEncryption
        {
            get { return QueryConfig.UsesDataEncryption; }
        }

        /// <summary>
        /// The SQL of the given form with its parameters: Common (every row; a collection's query
        /// always ends in its ORDER BY, so that OFFSET .. FETCH can follow), Count (the row count, then the selected fields'
        /// MAX when SelectedFieldsForCount), Aggregate (one row of the select list, unordered),
        /// CommonSecondStage (as Common).
        /// </summary>
        public string ToSql(EnumProcedureType procedureType, out CommandType commandType, out SqlParameter[] parameters, out EnumProcedureType usedType)
        {
            List<SqlParameter> list = new List<SqlParameter>();
            // Both flags true, so ordering and random rows are applied; commandType is always Text
            // and usedType always the requested form.
            string sql = Build(procedureType, true, true, list);
            commandType = CommandType.Text;
            parameters = list.ToArray();
            usedType = procedureType;
            return sql;
        }

        /// <summary>
        /// One page of the rows (Common with OFFSET .. FETCH): pageIndex from 1; pageSize or pageIndex below 1
        /// gives all rows.
        /// </summary>
        public string ToPageSql(int pageSize, int pageIndex, out CommandType commandType, out SqlParameter[] parameters)
        {
            EnumProcedureType usedType;
            string sql = ToSql(EnumProcedureType.Common, out commandType, out parameters, out usedType);
            // Example: pageSize 20, pageIndex 3 gives @offset_ 40 and @fetch_ 20, rows 41 to 60.
            // The clause needs the ORDER BY that Build adds whenever ordering, the key or any
            // mapped table gives one.
            if (pageSize > 0 && pageIndex > 0)
            {
                List<SqlParameter> list = new List<SqlParameter>(parameters);
                // These names differ from Build's @p0, @p1 .. names, so no parameter is replaced.
                list.Add(new SqlParameter("@offset_", (pageIndex - 1) * pageSize));
                list.Add(new SqlParameter("@fetch_", pageSize));
                parameters = list.ToArray();
                sql += " OFFSET @offset_ ROWS FETCH NEXT @fetch_ ROWS ONLY";
            }
            return sql;
        }

        /// <summary>
        /// Identifies the query with its current values (a cache key).
        /// </summary>
        public string ToHash()
        {
            return ToHash(0, true, true);
        }

        public string ToHash(int maxCount)
        {
            return ToHash(maxCount, true, true);
        }

        /// <summary>
        /// Identifies the query with its current values, the row limit and the preview time; the random rows
        /// and the ordering count only when asked for.
        /// </summary>
        public string ToHash(int maxCount, bool withRndIndexes, bool withOrdering)
        {
            List<SqlParameter> list = new List<SqlParameter>();
            // The template name is part of the key as well as the built text.
            StringBuilder sb = new StringBuilder(QueryConfig.Name).Append('|').Append(Build(EnumProcedureType.Common, withOrdering, withRndIndexes, list));
            // Values are written with the invariant culture so the key does not change with the
            // thread's culture.
            foreach (SqlParameter p in list)
                sb.Append('|').Append(p.ParameterName).Append('=').Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            // The row limit and the preview time's ticks both change the key, so a new preview
            // update gives a new cache entry.
            sb.Append('|').Append(maxCount).Append('|').Append(PreviewModeUpdatedTime.Ticks);
            // The hash shortens the key to 32 hex digits once the dashes are removed.
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()))).Replace("-", string.Empty);
        }

        /// <summary>
        /// Gives each selected field its column alias, "sf_" and the constraint's name.
        /// </summary>
        public void AssignSqlDefinitionsToSelectedFields()
        {
            // Example: a constraint named "Color" gets the alias sf_color. Build calls this first,
            // so aliases follow any change to the list.
            foreach (SelectedField field in SelectedFields)
                field.SqlFieldName = "sf_" + field.ConstraintDef.Name.ToLower();
        }

        private string Build(EnumProcedureType procedureType, bool withOrdering, bool withRndIndexes, List<SqlParameter> parameters)
        {
            if (string.IsNullOrEmpty(QueryConfig.From))
                throw new EConfigMissing("Business config: query " + QueryConfig.Name + " has no FROM");
            AssignSqlDefinitionsToSelectedFields();

            List<string> where = new List<string>();
            // Parentheses keep an OR inside the template's condition from binding with the parts
            // ANDed after it.
            if (!string.IsNullOrEmpty(QueryConfig.Where))
                where.Add("(" + QueryConfig.Where + ")");
            // The text names @IDOwner, so OwnerID is sent at the end of Build.
            if (!string.IsNullOrEmpty(QueryConfig.Owner))
                where.Add(QueryConfig.Owner + " = @IDOwner");
            // InOperatorList wins when both are set; an empty array gives 1=0, so no rows.
            Array keys = InOperatorList ?? InArgs;
            if (keys != null)
                where.Add(InList(GetInColumn(), keys, false, parameters));
            // A tree with no condition yields null and is left out; all parts are joined by AND.
            foreach (FilterRoot root in new FilterRoot[] { FilterRoot, _ParamsFilterRoot, _InnerFilterRoot })
            {
                string condition = root == null ? null : GroupSql(root, parameters);
                if (condition != null)
                    where.Add(condition);
            }
            string from = " FROM " + QueryConfig.From + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : string.Empty);

            // A full order (the item's key closes it) lets OFFSET .. FETCH and row numbers page reliably.
            List<string> order = new List<string>();
            // The explicit ordering replaces the template's ORDER BY; with withOrdering false both
            // are skipped, but the key below is still added.
            if (withOrdering)
            {
                foreach (Ordering ordering in _Ordering)
                    order.Add(GetExpression(ordering.Constraint) + (ordering.IsDesc ? " DESC" : string.Empty));
                if (order.Count == 0 && !string.IsNullOrEmpty(QueryConfig.OrderBy))
                    order.Add(QueryConfig.OrderBy);
            }
            string key = GetKeyColumn();
            // Contains is an exact text match, so the key is added only when no entry spells it
            // the same way.
            if (key != null && !order.Contains(key))
                order.Add(key);
            // SQL Server needs an ORDER BY for ROW_NUMBER and OFFSET; (SELECT NULL) meets that
            // without a real order.
            if (order.Count == 0 && Tables.Count > 0)
                order.Add("(SELECT NULL)");

            string sql;
            string select = GetSelectList();
            // Rows are numbered in the full order and only those listed are kept; Aggregate
            // ignores the list. Example: RndIndexs {2, 5} keeps rows 2 and 5, returned in that
            // order.
            if (withRndIndexes && RndIndexs != null && procedureType != EnumProcedureType.Aggregate)
            {
                if (order.Count == 0)
                    order.Add("(SELECT NULL)");
                sql = "SELECT * FROM (SELECT " + select + ", ROW_NUMBER() OVER (ORDER BY " + string.Join(", ", order) + ") AS rownum_" + from + ") rnd_ WHERE "
                    + InList("rownum_", RndIndexs, false, parameters);
                // Count gives the number of kept rows.
                if (procedureType == EnumProcedureType.Count)
                    sql = "SELECT COUNT(*) FROM (" + sql + ") cnt_";
                else
                    sql += " ORDER BY rownum_";
            }
            else if (procedureType == EnumProcedureType.Count)
            {
                // A select list starting with DISTINCT is counted as a subquery, since COUNT(*)
                // over the bare FROM would count duplicates.
                if (select.TrimStart().StartsWith("DISTINCT", StringComparison.OrdinalIgnoreCase))
                    sql = "SELECT COUNT(*) FROM (SELECT " + select + from + ") cnt_";
                else
                {
                    sql = "SELECT COUNT(*)";
                    // Each selected field adds a MAX column after the count.
                    if (SelectedFieldsForCount)
                    {
                        foreach (SelectedField field in SelectedFields)
                            sql += ", MAX(" + GetExpression(field.ConstraintDef) + ")";
                    }
                    sql += from;
                }
            }
            else if (procedureType == EnumProcedureType.Aggregate)
                sql = "SELECT " + select + from;
            else
                sql = "SELECT " + select + from + (order.Count > 0 ? " ORDER BY " + string.Join(", ", order) : string.Empty);

            // Same order as IdParameters.
            int[] values = { OwnerID, IDAccount, CurrentLanguageID, DefaultLanguageID, CurrencyID, PriceContextID, VatCountryID, TargetCountryID, LevelsCount };
            for (int i = 0; i < IdParameters.Length; i++)
            {
                // The word boundary keeps @IDLanguage from matching inside a longer name such as
                // @IDLanguageX; case is ignored.
                if (Regex.IsMatch(sql, "@" + IdParameters[i] + "\\b", RegexOptions.IgnoreCase))
                    parameters.Add(new SqlParameter("@" + IdParameters[i], values[i]));
            }
            if (SqlParameters != null)
            {
                // New SqlParameter objects are made on each call, with null sent as DBNull.Value,
                // so the same configured list serves every build.
                foreach (SqlParameter p in SqlParameters)
                    parameters.Add(new SqlParameter(p.ParameterName, p.Value ?? DBNull.Value));
            }
            return sql;
        }

        /// <summary>
        /// The select list: the template's, else every column of the mapped tables aliased "prefix_column";
        /// then the selected fields.
        /// </summary>
        private string GetSelectList()
        {
            List<string> columns = new List<string>();
            // A template select list is used as written; mapped columns are listed only without
            // one.
            if (!string.IsNullOrEmpty(QueryConfig.Select))
                columns.Add(QueryConfig.Select);
            else
            {
                foreach (MappedTable table in Tables)
                {
                    if (table.ObjectConfig == null)
                        continue;
                    foreach (MappedColumn column in table.ObjectConfig.MappedColumns)
                    {
                        // With an empty prefix the column keeps its bare name; otherwise "p.Name
                        // AS p_Name" for prefix "p".
                        if (table.Prefix == string.Empty)
                            columns.Add(column.Name);
                        else
                            columns.Add(table.Prefix + "." + column.Name + " AS " + table.Prefix + "_" + column.Name);
                    }
                }
                // No table with a config leaves "*".
                if (columns.Count == 0)
                    columns.Add("*");
            }
            // Selected fields are added even after a template select list.
            foreach (SelectedField field in SelectedFields)
                columns.Add(GetExpression(field.ConstraintDef) + " AS " + field.SqlFieldName);
            return string.Join(", ", columns);
        }

        private MappedColumn GetKey(out MappedTable table)
        {
            foreach (MappedTable t in Tables)
            {
                // The key is the identity column of the first table mapped to the item itself
                // ("this" or empty LProperty).
                if ((t.LProperty == "this" || t.LProperty == string.Empty) && t.ObjectConfig != null && t.ObjectConfig.GetIdentity() != null)
                {
                    table = t;
                    return t.ObjectConfig.GetIdentity();
                }
            }
            table = null;
            return null;
        }

        private string GetKeyColumn()
        {
            MappedTable table;
            MappedColumn key = GetKey(out table);
            // Example: prefix "p" and key "ID" give "p.ID".
            return key == null ? null : (table.Prefix == string.Empty ? key.Name : table.Prefix + "." + key.Name);
        }

        private string GetInColumn()
        {
            // A configured in column overrides the key; with neither the query cannot take a key
            // list.
            string column = QueryConfig.InColumn ?? GetKeyColumn();
            if (column == null)
                throw new EConfigMissing("Business config: query " + QueryConfig.Name + " gives no column (in) for a key list");
            return column;
        }

        private string GetExpression(ConstraintDef constraint)
        {
            // The constraint is resolved through the query config, and its Sql is the column
            // expression; an empty Sql throws.
            ConstraintDef own = QueryConfig.Resolve(constraint);
            if (string.IsNullOrEmpty(own.Sql))
                throw new EConfigMissing("Business config: constraint " + constraint.Name + " has no SQL in query " + QueryConfig.Name);
            return own.Sql;
        }

        private static string AddParameter(List<SqlParameter> parameters, object value)
        {
            // Names come from the list's current count: @p0, @p1 .., so they stay unique across
            // one build as long as every parameter goes through this list.
            string name = "@p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
            parameters.Add(new SqlParameter(name, value ?? DBNull.Value));
            return name;
        }

        private static string InList(string expression, IEnumerable values, bool not, List<SqlParameter> parameters)
        {
            List<string> names = new List<string>();
            // Enum values go in as their underlying number.
            foreach (object value in values)
                names.Add(AddParameter(parameters, value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value));
            // An empty list gives 1=0 for IN (no rows) and 1=1 for NOT IN (every row).
            if (names.Count == 0)
                return not ? "1=1" : "1=0";
            return expression + (not ? " NOT IN (" : " IN (") + string.Join(", ", names) + ")";
        }

        /// <summary>
        /// A group's condition; null when it holds none.
        /// </summary>
        private string GroupSql(FilterBindOperator group, List<SqlParameter> parameters)
        {
            List<string> conditions = new List<string>();
            foreach (IFilter item in group.ChildItems)
            {
                // Sub-groups recurse; an empty one returns null and drops out, so a tree of empty
                // groups adds nothing.
                string condition = item is WhereFilterValue ? ValueSql((WhereFilterValue)item, parameters) : GroupSql((FilterBindOperator)item, parameters);
                if (condition != null)
                    conditions.Add(condition);
            }
            if (conditions.Count == 0)
                return null;
            // Or joins by OR, OrNot negates the AND of its items, and None, And and OrGroup join
            // by AND.
            if (group.EnumOperator == EnumBindOperator.Or)
                return "(" + string.Join(" OR ", conditions) + ")";
            if (group.EnumOperator == EnumBindOperator.OrNot)
                return "NOT (" + string.Join(" AND ", conditions) + ")";
            return "(" + string.Join(" AND ", conditions) + ")";
        }

        private string ValueSql(WhereFilterValue filterValue, List<SqlParameter> parameters)
        {
            ConstraintDef constraint = QueryConfig.Resolve(filterValue.ConstraintConfig);
            EnumCompareOperator op = filterValue.CompareOperator;
            object value = filterValue.Value;
            // The constraint's own template: {op} becomes the SQL operator and each "@value" the
            // same single new parameter, e.g. @p3; a null value is sent as DBNull here, with no IS
            // NULL.
            if (!string.IsNullOrEmpty(constraint.Where))
                return "(" + constraint.Where.Replace("{op}", WhereFilterValue.GetSqlOperator(op)).Replace("@value", AddParameter(parameters, value)) + ")";
            string expression = GetExpression(constraint);
            // NotNull and NotEqual give IS NOT NULL, every other operator IS NULL; e.g. Greater
            // with a null value gives IS NULL.
            if (value == null || value == DBNull.Value || op == EnumCompareOperator.IsNull || op == EnumCompareOperator.NotNull)
                return expression + (op == EnumCompareOperator.NotNull || op == EnumCompareOperator.NotEqual ? " IS NOT NULL" : " IS NULL");
            // Strings and byte arrays count as single values; another collection gives NOT IN for
            // NotEqual and IN for every other operator.
            if (value is IEnumerable && !(value is string) && !(value is byte[]))
                return InList(expression, (IEnumerable)value, op == EnumCompareOperator.NotEqual, parameters);
            value = ToColumnType(value, expression);
            string name = AddParameter(parameters, value);
            // True when the value and the constraint share a set bit.
            if (op == EnumCompareOperator.BitAnd)
                return "(" + expression + " & " + name + ") <> 0";
            // NULL is tested apart, since "<>" is not true when the column is NULL.
            if (op == EnumCompareOperator.NotEqualOrNull)
                return "(" + expression + " <> " + name + " OR " + expression + " IS NULL)";
            // InOr with a single value is plain equality.
            return expression + " " + (op == EnumCompareOperator.InOr ? "=" : WhereFilterValue.GetSqlOperator(op)) + " " + name;
        }

        /// <summary>
        /// An enum as its number; for a plain column named bit... or int... (the column prefixes), the value as
        /// a bool or a number, since the code filters bit columns with 1 and 0.
        /// </summary>
        private static object ToColumnType(object value, string expression)
        {
            if (value is Enum)
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            // Matches the whole expression: an optional "alias.", then bit or int, an uppercase
            // letter and word characters; case-sensitive. "p.bitVisible" and "intCount" match,
            // "IsBitSet(x)" does not.
            Match column = Regex.Match(expression, @"^\s*(?:\w+\.)?(bit|int)[A-Z]\w*\s*$");
            if (!column.Success)
                return value;
            // A non-bool value for a bit column goes through StaticFunctions.ConvertToBool, with
            // false as its second argument.
            if (column.Groups[1].Value == "bit" && !(value is bool))
                return StaticFunctions.ConvertToBool(value, false);
            // A bool for an int column becomes 1 or 0.
            if (column.Groups[1].Value == "int" && value is bool)
                return (bool)value ? 1 : 0;
            return value;
        }
    }
}
