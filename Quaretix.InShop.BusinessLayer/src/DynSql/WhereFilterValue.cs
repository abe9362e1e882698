/*
 * WhereFilterValue represents one comparison in the filter tree and renders it as SQL text. The
 * CompareOperator and Value setters notify the FilterBindOperator in Parent, but only when the
 * value really changes. ToText joins the constraint name, the operator from GetSqlOperator and the
 * value written by ToSqlValue. Both static helpers can also be used on their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A condition: a constraint compared with a value. A change of either tells the filter tree.
    /// </summary>
    public class WhereFilterValue : IFilter
    {
        /// <summary>
        /// A new condition compares with =.
        /// </summary>
        private EnumCompareOperator _CompareOperator = EnumCompareOperator.Equal;
        private object _Value;

        public WhereFilterValue(ConstraintDef constraint)
        {
            ConstraintConfig = constraint;
        }

        /// <summary>
        /// A condition that holds only together with the other conditions given (null: none).
        /// </summary>
        public WhereFilterValue(ConstraintDef constraint, List<WhereFilterValue> anotherConditions)
            : this(constraint)
        {
            AnotherConditions = anotherConditions;
        }

        /// <summary>
        /// Null unless it was given to the second constructor.
        /// </summary>
        public List<WhereFilterValue> AnotherConditions { get; private set; }

        public ConstraintDef ConstraintConfig { get; private set; }

        /// <summary>
        /// Set by the owning filter node. While it is null, changes are stored without any notice.
        /// </summary>
        public FilterBindOperator Parent { get; set; }

        public EnumCompareOperator CompareOperator
        {
            get { return _CompareOperator; }
            set
            {
                if (_CompareOperator != value)
                {
                    _CompareOperator = value;
                    if (Parent != null)
                        Parent.OnChanged();
                }
            }
        }

        public object Value
        {
            get { return _Value; }
            set
            {
                // object.Equals compares boxed values by value and handles null, so setting 5 over
                // 5 raises nothing.
                if (!Equals(_Value, value))
                {
                    _Value = value;
                    if (Parent != null)
                        Parent.OnChanged();
                }
            }
        }

        /// <summary>
        /// Parent and AnotherConditions are not carried over. The fields are set directly, so no
        /// notice is sent.
        /// </summary>
        public WhereFilterValue Copy()
        {
            WhereFilterValue copy = new WhereFilterValue(ConstraintConfig);
            copy._CompareOperator = _CompareOperator;
            copy._Value = _Value;
            return copy;
        }

        public string ToText()
        {
            string value;
            // A string is enumerable but stays one literal. Any other collection becomes a list;
            // values 1 and 2 give ('1','2'), because every item is written as varchar.
            if (_Value is IEnumerable && !(_Value is string))
            {
                List<string> values = new List<string>();
                foreach (object item in (IEnumerable)_Value)
                    values.Add(ToSqlValue(item, "varchar", false));
                value = "(" + string.Join(",", values) + ")";
            }
            else
                value = ToSqlValue(_Value, "varchar", false);
            // For a constraint named Title, the operator Equal and the value "abc", the text is
            // Title = 'abc'.
            return ConstraintConfig.Name + " " + GetSqlOperator(_CompareOperator) + " " + value;
        }

        /// <summary>
        /// SQL form of the operator: "=", "&lt;&gt;", "LIKE", "IS NULL" ...
        /// </summary>
        public static string GetSqlOperator(EnumCompareOperator op)
        {
            // Anything not listed, Equal included, gives =. NotEqualOrNull shares <> with
            // NotEqual, and its or-null part does not appear in the operator text.
            switch (op)
            {
                case EnumCompareOperator.NotEqual:
                case EnumCompareOperator.NotEqualOrNull:
                    return "<>";
                case EnumCompareOperator.Greater:
                    return ">";
                case EnumCompareOperator.GreaterOrEqual:
                    return ">=";
                case EnumCompareOperator.Less:
                    return "<";
                case EnumCompareOperator.LessOrEqual:
                    return "<=";
                case EnumCompareOperator.Like:
                    return "LIKE";
                case EnumCompareOperator.NotLike:
                    return "NOT LIKE";
                case EnumCompareOperator.IsNull:
                    return "IS NULL";
                case EnumCompareOperator.NotNull:
                    return "IS NOT NULL";
                case EnumCompareOperator.BitAnd:
                    return "&";
                case EnumCompareOperator.InOr:
                    return "IN";
            }
            return "=";
        }

        /// <summary>
        /// The value as an SQL literal of the given SQL type (varchar, bit, int, float, datetime ...), for SQL
        /// text the code writes itself: NULL, a number, or a quoted string with its quotes doubled (N'..' when
        /// unicode). Bits are written '1'/'0', which both SQL Server and PostgreSQL take for a bit or boolean.
        /// </summary>
        public static string ToSqlValue(object value, string sqlType, bool unicode)
        {
            // Null and DBNull both give NULL, whatever the type.
            if (value == null || value == DBNull.Value)
                return "NULL";
            // An enum becomes its underlying integer, so a varchar literal holds the number, not
            // the name.
            if (value is Enum)
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            // Type names are compared ignoring case, and a null type counts as text.
            string type = (sqlType ?? string.Empty).ToLower();
            switch (type)
            {
                case "bit":
                case "bool":
                case "boolean":
                    // The value goes through StaticFunctions.ConvertToBool, with false as the
                    // second argument.
                    bool b = StaticFunctions.ConvertToBool(value, false);
                    return b ? "'1'" : "'0'";
                case "int":
                case "bigint":
                case "smallint":
                case "tinyint":
                case "float":
                case "real":
                case "decimal":
                case "numeric":
                case "money":
                    // A bool is written as 1 or 0 before the decimal conversion is tried.
                    if (value is bool)
                        return (bool)value ? "1" : "0";
                    // The value passes through decimal with the invariant culture, so 1.5 is
                    // written 1.5 in every locale. Text that is not a number throws
                    // FormatException, and a double beyond decimal's range throws
                    // OverflowException.
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            string text;
            // Dates are written as yyyy-MM-ddTHH:mm:ss.fff, keeping milliseconds and ignoring the
            // current culture.
            if (value is DateTime)
                text = ((DateTime)value).ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture);
            else
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            // Doubling the quotes keeps the value inside one literal: it's becomes 'it''s', or
            // N'it''s' when unicode is set.
            return (unicode ? "N'" : "'") + text.Replace("'", "''") + "'";
        }
    }
}
