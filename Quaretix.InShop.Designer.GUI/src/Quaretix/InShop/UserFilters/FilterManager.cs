/*
 * Reads and writes the user filters of module lists through the infrastructure's DbEngine, using
 * parameterised SQL. ReadFilters lists the module's filters that the current account may see,
 * which are its own plus those with account 0, and fills only the id, name and owner. GetFilter
 * loads one filter whole: it builds the level tree and attaches the conditions, resolving each one
 * against the constraints from GetConstraints. SaveFilter inserts or updates the filter row; for
 * an existing filter it first deletes every level and condition, then SaveLevel writes the tree
 * again recursively. Each save therefore gives the levels new ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// The user filters of the modules' lists, kept in the tables DSG_Filters (a filter of a module
    /// for an account, 0 = everybody's), DSG_Filters_Levels (its levels, a level under another by
    /// its parent), DSG_Filters_Conditions (a level's conditions) and DSG_Filters_Constraints
    /// (what a module's filters may test). One manager serves the Designer (kept in the
    /// infrastructure's table of objects).
    /// </summary>
    public class FilterManager
    {
        /// <summary>
        /// Supplies the database engine and the user session; every query goes through it.
        /// </summary>
        private readonly DesignerInfrastructure infrastructure;

        /// <summary>
        /// Runs no query; the infrastructure's DbEngine must be ready before any read or write.
        /// </summary>
        public FilterManager(DesignerInfrastructure infrastructure)
        {
            this.infrastructure = infrastructure;
        }

        /// <summary>
        /// The current account id, 0 when no session is open. Account 0 is also the owner of shared
        /// filters, so without a session reads return only shared filters and new filters are saved
        /// as shared.
        /// </summary>
        private int AccountID
        {
            get
            {
                if (infrastructure.BusinessCore.UserSession == null)
                    return 0;
                return infrastructure.BusinessCore.UserSession.IDAccount;
            }
        }

        /// <summary>
        /// The module's filters the user sees (own and everybody's), by name; only their ids and
        /// names are read (GetFilter reads a whole one).
        /// </summary>
        public List<Filter> GetFilters(Guid moduleID)
        {
            return ReadFilters(moduleID, false);
        }

        /// <summary>
        /// The same listing as GetFilters, but for rows with the fast flag set; a filter has one
        /// flag value, so the two lists never overlap.
        /// </summary>
        public List<Filter> GetFastFilters(Guid moduleID)
        {
            return ReadFilters(moduleID, true);
        }

        /// <summary>
        /// The module's filters the user sees, fast ones included (GetFilters, then GetFastFilters).
        /// </summary>
        public List<Filter> GetAllFilters(Guid moduleID)
        {
            // GetFilters builds a fresh list, so appending to it touches nothing shared. The
            // result is the non-fast filters sorted by name, followed by the fast ones sorted by
            // name, not one merged order.
            List<Filter> result = GetFilters(moduleID);
            result.AddRange(GetFastFilters(moduleID));
            return result;
        }

        /// <summary>
        /// One query per module and fast flag, admitting rows owned by 0 or by AccountID. Ordering
        /// by name, then by id, keeps filters with equal names in a stable order. Levels and
        /// conditions stay empty.
        /// </summary>
        private List<Filter> ReadFilters(Guid moduleID, bool fast)
        {
            List<Filter> result = new List<Filter>();
            using (DbDataReader dr = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT intIDFilter, strName, intIDAccount FROM DSG_Filters WHERE guidModuleID = @moduleID AND bitIsFast = @fast AND (intIDAccount = 0 OR intIDAccount = @account) ORDER BY strName, intIDFilter",
                new SqlParameter("@moduleID", moduleID), new SqlParameter("@fast", fast), new SqlParameter("@account", AccountID)))
            {
                while (dr.Read())
                {
                    Filter filter = new Filter();
                    filter.ID = Convert.ToInt32(dr[0]);
                    // A null name becomes an empty string, so callers can sort or show names
                    // without null checks.
                    filter.Name = dr.IsDBNull(1) ? string.Empty : dr.GetString(1);
                    filter.AccountID = Convert.ToInt32(dr[2]);
                    // ModuleID and IsFast come from the query's own arguments, which every
                    // returned row matches, not from the row.
                    filter.ModuleID = moduleID;
                    filter.IsFast = fast;
                    result.Add(filter);
                }
            }
            return result;
        }

        /// <summary>
        /// The filter with its levels and conditions; null when there is none of that id.
        /// </summary>
        public Filter GetFilter(int id)
        {
            Filter filter = null;
            using (DbDataReader dr = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT strName, intIDAccount, guidModuleID, bitIsFast FROM DSG_Filters WHERE intIDFilter = @id", new SqlParameter("@id", id)))
            {
                // Only the first matching row is used.
                if (dr.Read())
                {
                    filter = new Filter();
                    filter.ID = id;
                    filter.Name = dr.IsDBNull(0) ? string.Empty : dr.GetString(0);
                    filter.AccountID = Convert.ToInt32(dr[1]);
                    filter.ModuleID = (Guid)dr[2];
                    // Unlike ReadFilters, the fast flag is read from the row, because the caller
                    // gives only the id.
                    filter.IsFast = Convert.ToBoolean(dr[3]);
                }
            }
            // With no row the method ends here, before any level query runs.
            if (filter == null)
                return null;

            // Indexes the constraints by id so each condition row can find its own; only
            // constraints of the filter's own module are available.
            Dictionary<int, Constraint> constraints = new Dictionary<int, Constraint>();
            foreach (Constraint constraint in GetConstraints(filter.ModuleID))
                constraints[constraint.ID] = constraint;

            // levels first (a parent before its children: by id), then their conditions
            Dictionary<int, FilterLevel> levels = new Dictionary<int, FilterLevel>();
            // Rows come in ascending id order. A level whose parent is null, or not yet read, is
            // added at the top of the filter. Example: rows (5, null), (6, 5), (7, 5), (8, null)
            // give top levels 5 and 8, with 6 and 7 under 5.
            using (DbDataReader dr = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT intIDFilterLevel, intIDParentLevel, intLogicalOperator FROM DSG_Filters_Levels WHERE intIDFilter = @id ORDER BY intIDFilterLevel", new SqlParameter("@id", id)))
            {
                while (dr.Read())
                {
                    FilterLevel level = new FilterLevel();
                    level.LogicalOperator = (EnumLogicalOperator)Convert.ToInt32(dr[2]);
                    levels[Convert.ToInt32(dr[0])] = level;
                    FilterLevel parent;
                    if (!dr.IsDBNull(1) && levels.TryGetValue(Convert.ToInt32(dr[1]), out parent))
                        parent.ChildLevels.Add(level);
                    else
                        filter.Levels.Add(level);
                }
            }
            // The join limits the conditions to this filter's levels. Ordering by condition id
            // keeps, within each level, the order in which SaveLevel inserted them.
            using (DbDataReader dr = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT c.intIDFilterLevel, c.intIDFilterConstraint, c.intSearchOperator, c.strValue, c.strPropertyUID FROM DSG_Filters_Conditions c JOIN DSG_Filters_Levels l ON l.intIDFilterLevel = c.intIDFilterLevel WHERE l.intIDFilter = @id ORDER BY c.intIDFilterCondition",
                new SqlParameter("@id", id)))
            {
                while (dr.Read())
                {
                    FilterLevel level;
                    Constraint constraint;
                    // A condition is skipped when its level is not among those read or its
                    // constraint is not among the module's constraints; the loaded filter then has
                    // fewer conditions than are stored.
                    if (!levels.TryGetValue(Convert.ToInt32(dr[0]), out level) || !constraints.TryGetValue(Convert.ToInt32(dr[1]), out constraint))
                        continue;
                    SelectCondition condition = new SelectCondition();
                    condition.Constraint = constraint;
                    condition.SearchOperator = (EnumSearchOperator)Convert.ToInt32(dr[2]);
                    // For LastDays and LastMonths the value is a count, parsed as a double
                    // whatever the constraint's type; otherwise the text is parsed as the
                    // constraint's DataType. Example: a date constraint with LastDays and the text
                    // "30" gives 30.0.
                    condition.Value = dr.IsDBNull(3) ? null : ParseValue(dr.GetString(3), condition.SearchOperator == EnumSearchOperator.LastDays || condition.SearchOperator == EnumSearchOperator.LastMonths ? typeof(double) : constraint.DataType);
                    condition.PropertyUID = dr.IsDBNull(4) ? null : dr.GetString(4);
                    level.SelectConditions.Add(condition);
                }
            }
            return filter;
        }

        /// <summary>
        /// What the module's filters may test.
        /// </summary>
        public List<Constraint> GetConstraints(Guid moduleID)
        {
            List<Constraint> result = new List<Constraint>();
            using (DbDataReader dr = infrastructure.DbEngine.ExecuteReader(CommandType.Text,
                "SELECT intIDFilterConstraint, strConstraintName, strDataType, strCaption, bitParamSearch FROM DSG_Filters_Constraints WHERE guidModuleID = @moduleID ORDER BY intIDFilterConstraint",
                new SqlParameter("@moduleID", moduleID)))
            {
                while (dr.Read())
                {
                    Constraint constraint = new Constraint();
                    constraint.ID = Convert.ToInt32(dr[0]);
                    constraint.ConstraintName = dr.GetString(1);
                    // Type.GetType is called without throwing. A null column, or a name that does
                    // not resolve, makes the constraint a string, so ParseValue leaves its values
                    // as text.
                    constraint.DataType = (dr.IsDBNull(2) ? null : Type.GetType(dr.GetString(2), false)) ?? typeof(string);
                    constraint.Caption = dr.IsDBNull(3) ? null : dr.GetString(3);
                    // A null flag counts as false.
                    constraint.ParamSearch = !dr.IsDBNull(4) && Convert.ToBoolean(dr[4]);
                    result.Add(constraint);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the filter (a new one gets its id; the levels and conditions of an old one are
        /// written again). The user's own unless it is everybody's already.
        /// </summary>
        public void SaveFilter(Filter filter)
        {
            // An id of zero or below marks a filter not yet saved.
            if (filter.ID <= 0)
            {
                infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text,
                    "INSERT INTO DSG_Filters (guidModuleID, intIDAccount, strName, bitIsFast) VALUES (@moduleID, @account, @name, @fast)",
                    new SqlParameter("@moduleID", filter.ModuleID), new SqlParameter("@account", AccountID),
                    new SqlParameter("@name", filter.Name ?? string.Empty), new SqlParameter("@fast", filter.IsFast));
                // The new id is read back right after the insert, as the largest filter id of this
                // module and account.
                filter.ID = Convert.ToInt32(infrastructure.DbEngine.ExecuteScalar(CommandType.Text,
                    "SELECT MAX(intIDFilter) FROM DSG_Filters WHERE guidModuleID = @moduleID AND intIDAccount = @account",
                    new SqlParameter("@moduleID", filter.ModuleID), new SqlParameter("@account", AccountID)));
                // The saved filter belongs to the current account, whatever AccountID the object
                // carried before.
                filter.AccountID = AccountID;
            }
            else
            {
                infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "UPDATE DSG_Filters SET strName = @name, bitIsFast = @fast WHERE intIDFilter = @id",
                    new SqlParameter("@name", filter.Name ?? string.Empty), new SqlParameter("@fast", filter.IsFast), new SqlParameter("@id", filter.ID));
                // The old levels and conditions are removed before the tree is written again, so a
                // save replaces them fully.
                DeleteLevels(filter.ID);
            }
            // Top levels are written with no parent; SaveLevel recurses into the children.
            foreach (FilterLevel level in filter.Levels)
                SaveLevel(filter.ID, null, level);
        }

        /// <summary>
        /// Inserts the level and reads its id back as the largest level id of the filter. It then
        /// writes the level's conditions under that id and recurses into the children with that id
        /// as their parent. Going depth-first writes each parent before its children.
        /// </summary>
        private void SaveLevel(int filterID, int? parentID, FilterLevel level)
        {
            infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text,
                "INSERT INTO DSG_Filters_Levels (intIDFilter, intIDParentLevel, intLogicalOperator) VALUES (@filter, @parent, @op)",
                new SqlParameter("@filter", filterID), new SqlParameter("@parent", parentID.HasValue ? (object)parentID.Value : DBNull.Value) { DbType = DbType.Int32 },
                new SqlParameter("@op", (int)level.LogicalOperator));
            int levelID = Convert.ToInt32(infrastructure.DbEngine.ExecuteScalar(CommandType.Text,
                "SELECT MAX(intIDFilterLevel) FROM DSG_Filters_Levels WHERE intIDFilter = @filter", new SqlParameter("@filter", filterID)));
            foreach (SelectCondition condition in level.SelectConditions)
                infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text,
                    "INSERT INTO DSG_Filters_Conditions (intIDFilterLevel, intIDFilterConstraint, intSearchOperator, strValue, strPropertyUID) VALUES (@level, @constraint, @op, @value, @property)",
                    new SqlParameter("@level", levelID), new SqlParameter("@constraint", condition.Constraint.ID),
                    new SqlParameter("@op", (int)condition.SearchOperator),
                    new SqlParameter("@value", condition.Value == null ? (object)DBNull.Value : Convert.ToString(condition.Value, CultureInfo.InvariantCulture)) { DbType = DbType.String },
                    new SqlParameter("@property", (object)condition.PropertyUID ?? DBNull.Value) { DbType = DbType.String });
            foreach (FilterLevel child in level.ChildLevels)
                SaveLevel(filterID, levelID, child);
        }

        /// <summary>
        /// Conditions are deleted first because the subquery finds them through the level rows;
        /// once the levels were gone it would match nothing.
        /// </summary>
        private void DeleteLevels(int filterID)
        {
            infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text,
                "DELETE FROM DSG_Filters_Conditions WHERE intIDFilterLevel IN (SELECT intIDFilterLevel FROM DSG_Filters_Levels WHERE intIDFilter = @id)", new SqlParameter("@id", filterID));
            infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DSG_Filters_Levels WHERE intIDFilter = @id", new SqlParameter("@id", filterID));
        }

        public void DeleteFilter(Filter filter)
        {
            // Levels and conditions are removed before the filter row itself.
            DeleteLevels(filter.ID);
            infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, "DELETE FROM DSG_Filters WHERE intIDFilter = @id", new SqlParameter("@id", filter.ID));
        }

        /// <summary>
        /// The number of a new filter's default name: one more than the filters there are.
        /// </summary>
        public static int GetIndexOfNewFilter(List<Filter> filters, DesignerInfrastructure infrastructure)
        {
            // Example: three filters give 4; an empty list or null gives 1.
            return (filters == null ? 0 : filters.Count) + 1;
        }

        /// <summary>
        /// Converts stored text into the given type with the invariant culture; strings and a null
        /// type pass through unchanged. Enums are stored as integers, so "2" becomes the member
        /// with value 2. Only a FormatException is caught, and it returns the text as it is, so a
        /// condition's Value can be a string even for a typed constraint.
        /// </summary>
        private static object ParseValue(string text, Type type)
        {
            if (type == null || type == typeof(string))
                return text;
            try
            {
                if (type.IsEnum)
                    return Enum.ToObject(type, Convert.ToInt32(text, CultureInfo.InvariantCulture));
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
