/*
 * Represents a product rule as a tree of conditions and either tests it against a business object
 * or turns it into a SQL WHERE fragment. RuleBindOperator nodes join their Children with AND, OR
 * or OR_NOT, and RuleCondition leaves each hold one property, a compare operator and a value. A
 * tree is built from stored SelectConditionNode and SelectCondition records through
 * LoadConditions, or one leaf at a time from text through RuleCondition.FromLine. Matching, SQL
 * output and the dependency checks recurse through Children in list order, and RuleConditions
 * caches the dependency results the first time they are read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Xml.Serialization;
using System.Linq;
namespace Quaretix.InShop.BusinessLayer {
	/// <summary>
	/// Root of a condition tree. It inherits AND as its default bind operator, and the three
	/// nullable fields below cache its dependency flags.
	/// </summary>
	internal class RuleConditions : RuleBindOperator {
		/// <summary>
		/// Null means "not computed yet". A flag is filled on the first read of its property and
		/// then kept, so conditions added to Children after that read do not change it.
		/// </summary>
		private bool? _DependsOnInlevels;
		private bool?_DependsOnLangAttrs;
		private bool?_DependsOnParams;

		/// <summary>
		/// True when any condition in the tree filters by category, as decided by
		/// RuleCondition.getDependsOnInlevels.
		/// </summary>
		public bool DependsOnInlevels {
			get {
				if (_DependsOnInlevels == null)
					_DependsOnInlevels =getDependsOnInlevels();
				return _DependsOnInlevels.Value;
			}
		}
		/// <summary>
		/// True when any condition uses a name, description, enhanced name or TEXT-prefixed
		/// property.
		/// </summary>
		public bool DependsOnLangAttrs {
			get {
				if (_DependsOnLangAttrs==null)
					_DependsOnLangAttrs= getDependsOnLangAttrs();
				return _DependsOnLangAttrs.Value;
			}
		}
		/// <summary>
		/// True when any condition is HASPARAM, PARAM-… or HASPARAMWITHVALUE-….
		/// </summary>
		public bool DependsOnParams {
			get {
				if (_DependsOnParams == null)
					_DependsOnParams = getDependsOnParams();
				return _DependsOnParams.Value;
			}
		}

		internal void Add(RuleConditionItem condition) {
			this.Children.Add(condition );
		}
		/// <summary>
		/// For an empty root, IsMatch returns true under AND and getSQLConditions returns an empty
		/// string.
		/// </summary>
		internal bool IsEmpty() {
			return this.Children.Count == 0 ;
		}
	}
	/// <summary>
	/// Common base of leaves and group nodes, so matching, SQL generation and the dependency checks
	/// can recurse the same way through both.
	/// </summary>
	internal abstract class RuleConditionItem {
		internal abstract bool getDependsOnInlevels();
		internal abstract bool getDependsOnLangAttrs();
		internal abstract bool getDependsOnParams();
		public abstract bool IsMatch(BaseBusinessObject target );
		/// <summary>
		/// Reports whether this item or any item below it uses one of the given property names.
		/// </summary>
		internal abstract bool DependsOnAny(List<string> properties);
	}

	/// <summary>
	/// Group node whose Children are combined with BindOperator.
	/// </summary>
	internal class RuleBindOperator : RuleConditionItem {
		public BusinessLayer.DynSql.EnumBindOperator BindOperator = DynSql.EnumBindOperator.AND;
		public List<RuleConditionItem> Children = new List<RuleConditionItem>();

		/// <summary>
		/// Builds readable text. For example, the leaves "Name EQUAL x" and "Price LARGE 5" under
		/// AND give "(Name EQUAL x AND Price LARGE 5)". A single child is not wrapped in
		/// parentheses.
		/// </summary>
		public override string ToString()
		{
			string result = string.Empty;
			foreach (var item in Children)
			{
				if (!string.IsNullOrEmpty(result))
					result += " " + this.BindOperator.ToString() + " ";
				result += item.ToString();
			}
			if (Children.Count > 1)
				result = "(" + result + ")";
			return result;
		}
		/// <summary>
		/// AND and OR stop at the first child that decides the result. With no children, AND gives
		/// true and OR gives false.
		/// </summary>
		public override bool IsMatch(BaseBusinessObject target)
		{
			if (BindOperator == DynSql.EnumBindOperator.AND)
			{
				foreach (var item in Children)
				{
					if (!item.IsMatch(target))
						return false;
				}
				return true;
			}
			else if (BindOperator == DynSql.EnumBindOperator.OR)
			{
				foreach (var item in Children)
				{
					if (item.IsMatch(target))
						return true;
				}
				return false;
			}
			else if (BindOperator == DynSql.EnumBindOperator.OR_NOT)
			{
				// OR_NOT tests every child and returns true when at least one of them fails, which
				// is the negation of AND. With no children it returns false.
				bool result = true;
				foreach (var item in Children)
				{
					if (!item.IsMatch(target)) result = false;
				}
				return !result;
			}
			else
				throw new NotImplementedException("Unsupported bind operator");
		}
		/// <summary>
		/// Searches depth-first, in child order, for the first category condition (INCATEGORY,
		/// ISINCATEGORY or their WITHBRANCHES forms) and returns its ConstraintValue. A nested
		/// node's result is used only when it is non-empty. Returns null when no such condition
		/// exists.
		/// </summary>
		internal string getMainLevelUID()
		{
			foreach (var item in Children)
			{
				if (item is RuleCondition)
				{
					RuleCondition condition = item as RuleCondition;
					switch (condition.Property.ToUpper())
					{
						case "INCATEGORYWITHBRANCHES":
						case "ISINCATEGORYWITHBRANCHES":
						case "INCATEGORY":
						case "ISINCATEGORY":
							return condition.ConstraintValue;
					}
				}
				else if (item is RuleBindOperator)
				{
					RuleBindOperator condition = item as RuleBindOperator;
					string res = condition.getMainLevelUID();
					if (!string.IsNullOrEmpty(res))
						return res;
				}
			}
			return null;
		}
		/// <summary>
		/// Joins each child's SQL with the operator's enum name as text, so two leaves A and B
		/// under OR give "(A OR B)". Parentheses are added only when there is more than one child
		/// and the result is non-empty.
		/// </summary>
		public virtual string getSQLConditions(BusinessCore core)
		{
			string result = string.Empty;
			foreach (var item in Children)
			{
				string itemResult = string.Empty;
				if (!string.IsNullOrEmpty(result))
					result += " " + this.BindOperator.ToString() + " ";

				if (item is RuleCondition)
				{
					RuleCondition condition = item as RuleCondition;
					itemResult = condition.ToSQL(core);
				}
				else if (item is RuleBindOperator)
				{
					RuleBindOperator condition = item as RuleBindOperator;
					itemResult = condition.getSQLConditions(core);
				}
				result += itemResult;
			}
			if (!string.IsNullOrEmpty(result) && Children.Count > 1)
				result = "(" + result + ")";
			return result;
		}
		/// <summary>
		/// This check and the two that follow return true as soon as one child reports the
		/// dependency. An empty node returns false.
		/// </summary>
		internal override bool getDependsOnInlevels()
		{
			foreach (var item in Children)
			{
				if (item.getDependsOnInlevels())
					return true;
			}
			return false;
		}
		internal override bool getDependsOnLangAttrs()
		{
			foreach (var item in Children)
			{
				if (item.getDependsOnLangAttrs())
					return true;
			}
			return false;
		}
		internal override bool getDependsOnParams()
		{
			foreach (var item in Children)
			{
				if (item.getDependsOnParams())
					return true;
			}
			return false;
		}
		internal override bool DependsOnAny(List<string> properties)
		{
			foreach (var item in Children)
			{
				if (item.DependsOnAny(properties))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Mirrors a stored node tree. Child nodes come first: each becomes a RuleBindOperator that
		/// takes the node's Operator cast to EnumBindOperator and is loaded recursively. The node's
		/// SelectConditions then become leaves, so within one level the nested groups come before
		/// the leaves in Children.
		/// </summary>
		internal void LoadConditions(SelectConditionNode conditions) {
			foreach (SelectConditionNode item in conditions.SelectConditionNodes)
			{
				RuleBindOperator bo = new RuleBindOperator();
				bo.BindOperator = (EnumBindOperator)item.Operator;
				Children.Add(bo);
				bo.LoadConditions(item);
			}
			foreach (SelectCondition item in conditions.SelectConditions)
			{
				RuleCondition condition = new RuleCondition();
				condition.Constraint = item.Constraint;
				// Constraint serves as the property name, and PossibleValues fills both Value and
				// ConstraintValue. ToString, which reads Value, and ToSQL, which mostly reads
				// ConstraintValue, therefore see the same text.
				condition.Property  = item.Constraint;
				condition.Value = item.PossibleValues;
				condition.ConstraintValue = item.PossibleValues;
                // SearchOperator is stored as an int and is cast to the compare operator enum
                // here.
                condition.Operator = (EnumCompareOperator)item.SearchOperator;
				Children.Add(condition);
			}
		}
		/// <summary>
		/// Searches depth-first for the first leaf that depends on parameters. Returns null if
		/// there is none.
		/// </summary>
		internal RuleCondition GetParamCondition() {
			foreach (var item in Children)
			{
				if (item is RuleCondition)
				{
					RuleCondition condition = item as RuleCondition;
					if (condition.getDependsOnParams()) return condition;
				}
				else if (item is RuleBindOperator)
				{
					RuleBindOperator condition = item as RuleBindOperator;
					RuleCondition res=	condition.GetParamCondition();
					if (res != null) return res;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Leaf condition that compares one property with a value using Operator.
	/// </summary>
	internal class RuleCondition : RuleConditionItem, IConstraintWithValue  {
		public string Constraint { get; set; }

        
        
        
        /// <summary>
        /// ConstraintValue is what the PARAM-, HASPARAMWITHVALUE- and plain-column SQL branches
        /// compare against. The category and HASPARAM branches read Value instead.
        /// </summary>
        public string ConstraintValue { get; set; }
		public string Property { get; set; }
        
        
        
        
		public Object Value { get; set; }
		public EnumCompareOperator Operator { get; set; }

		/// <summary>
		/// A null Value prints as empty, giving for example "Price LARGE ".
		/// </summary>
		public override string ToString()
		{
			string succndsOp = string.Empty;
			if (Value != null)
				succndsOp = Value.ToString();
			return this.Property + " " + Operator.ToString()+" " + succndsOp;
		}
		/// <summary>
		/// Splits text at the first '&lt;', '&gt;', '!' or '='. For example, "Price&gt;=10" finds
		/// '&gt;' at 5, so Property is "Price", op is "&gt;=", Value is "10" and Operator is
		/// LARGE_EQUAL. No trimming is done, and ConstraintValue is not set here. Returns null when
		/// the text has no operator character.
		/// </summary>
		internal static RuleCondition FromLine(string chunk) {
			int pos = chunk.IndexOfAny (new char[] { '<', '>', '!', '=' });
			if (pos != -1) {
				RuleCondition result = new RuleCondition();
				result.Property = chunk.Substring(0, pos);
				// Reads the character after the first operator character. A chunk that ends with
				// an operator character, such as "Price=", gets an empty value.
				char ch = pos + 1 < chunk.Length ? chunk[pos + 1] : '\0';
				string op = chunk[pos].ToString();
				// A second operator character is taken only if it is one of the same four
				// characters. For example, "A<>B" gives "<>", which maps to NOT_EQUAL.
				if (ch == '=' || ch == '!' || ch == '<' || ch == '>'){
					op += ch.ToString();
					pos++;
				}
				
				// After absorbing a second character, pos points at the last operator character,
				// so the value starts right after it.
				result.Value = chunk.Substring(pos+1);
				result.SetOperator(op);
				return result;
			}
			else
				return null;
		}

		/// <summary>
		/// Any combination not listed, such as "=&gt;" or a lone "!", falls through to EQUAL.
		/// </summary>
		public void SetOperator(string strOperator)
		{
			switch (strOperator)
			{
				case "=":
				case "==":
					this.Operator = DynSql.EnumCompareOperator.EQUAL;
					break;
				case "!=":
				case "<>":
					this.Operator = DynSql.EnumCompareOperator.NOT_EQUAL;
					break;
				case "<":
					this.Operator = DynSql.EnumCompareOperator.LESS;
					break;
				case "<=":
					this.Operator = DynSql.EnumCompareOperator.LESS_EQUAL;
					break;
				case ">":
					this.Operator = DynSql.EnumCompareOperator.LARGE;
					break;
				case ">=":
					this.Operator = DynSql.EnumCompareOperator.LARGE_EQUAL;
					break;
				default:
					Operator = DynSql.EnumCompareOperator.EQUAL;
					break;
			}
		}

		/// <summary>
		/// Category properties, matched without regard to case.
		/// </summary>
		internal override bool getDependsOnInlevels()
		{
			switch (this.Property.ToUpper())
			{
				case "INCATEGORYWITHBRANCHES":
				case "ISINCATEGORYWITHBRANCHES":
				case "INCATEGORY":
				case "ISINCATEGORY":
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// These language-dependent properties also choose the "str" column prefix and the varchar
		/// value type in ToSQL.
		/// </summary>
		internal override bool getDependsOnLangAttrs()
		{
			switch (this.Property.ToUpper())
			{
				case "NAME":
				case "DESCRIPTION":
				case "ENHANCEDNAME":
					return true;
				default:
					if (this.Property.ToUpper().StartsWith("TEXT")) return true;
					break;
			}
			return false;
		}
		/// <summary>
		/// The prefix checks ignore case, so "Param-Color" counts as a parameter condition.
		/// </summary>
		internal override bool getDependsOnParams()
		{
			if (this.Property.ToUpper() == "HASPARAM" || this.Property.ToUpper().StartsWith("PARAM-") || 
				this.Property.ToUpper().StartsWith("HASPARAMWITHVALUE-"))
				return true;
			else
				return false;
		}
		/// <summary>
		/// Evaluating a leaf is left to the target object itself.
		/// </summary>
		public override bool IsMatch(BaseBusinessObject target)
		{
			return target.MatchesCondition(this);
		}
		/// <summary>
		/// Chooses one of three SQL shapes, in this priority: category, then parameter, then a
		/// plain Product column. Only the last shape uses Operator; the first two always compare
		/// with "=".
		/// </summary>
		internal string ToSQL(BusinessCore core)
		{
			string result = string.Empty;
			if (getDependsOnInlevels())
			{
				string strUID= WhereFilterValue.ToSqlValue(Value, "varchar", false);
				result = @"LevelISO.strExternalID=" + strUID ;
				// Only the exact INCATEGORY form adds the bitInherited=0 filter. ISINCATEGORY and
				// the WITHBRANCHES forms do not.
				if (this.Property.ToUpper() == "INCATEGORY")
					result += " AND Inlevels.bitInherited=0 ";
			}
			else if (getDependsOnParams())
			{
				// For HASPARAM, Value is the parameter id, and the SQL only tests that the
				// parameter is present.
				string strParamUID = Value as string;
				string strValue = null;
				if (this.Property.ToUpper().StartsWith("PARAM-"))
				{
					// The prefix is cut off by its length from the original text ("PARAM-" is 6
					// characters, "HASPARAMWITHVALUE-" is 18). For example, "Param-Color" gives
					// "Color" with its casing kept.
					strParamUID = this.Property.Substring(6);
					strValue = this.ConstraintValue ;
				}
				else if (this.Property.ToUpper().StartsWith("HASPARAMWITHVALUE-"))
				{
					strParamUID = this.Property.Substring(18);
					strValue = this.ConstraintValue;
				}
				string strParamUIDSQL = WhereFilterValue.ToSqlValue(strParamUID, "varchar", false);
				result = @"PropertyISO.strExternalID=" + strParamUIDSQL;
				if (this.Property.ToUpper() != "HASPARAM")
				{
					//handle property select now
					Property prop = core.GetProperty (strParamUID);
					switch ((EnumPropertyType) prop.Type)
					{
						case EnumPropertyType.LOGICAL:
							result += " AND IsNull(ProductPropertyRefinement.bitDefaultBool, Property.bitDefaultBool)=" + WhereFilterValue.ToSqlValue(this.ConstraintValue, "bit", false);
							break;
						case EnumPropertyType.NUMERIC:
							result += " AND IsNull(ProductPropertyRefinement.numDefaultNumber, Property.numDefaultNumber)=" + WhereFilterValue.ToSqlValue(this.ConstraintValue, "float", false);
							break;
						case EnumPropertyType.STRING:
						case EnumPropertyType.VALUELIST:
							result += " AND PropertyTextValueLangAttrs.strValue=" + WhereFilterValue.ToSqlValue(this.ConstraintValue, "varchar", false);
							break;
						default:
							break;
					}
				}
			}
			else
			{
				// For example, Property "Name" with EQUAL gives "Product.strName = " followed by
				// the value formatted as varchar. "FreeShipping" gives the CASE expression with no
				// "Product." prefix and a bit-typed value.
				string fieldtype = getFieldType(this.Property);
				string op = getSQLOperator();
				string fieldName = getFieldName(this.Property);
				result = (fieldName.StartsWith("CASE ") ? string.Empty : @"Product.") + fieldName + " " + op + " " + WhereFilterValue.ToSqlValue(this.ConstraintValue, fieldtype, false);
			}
			return result;
		}
		/// <summary>
		/// Unknown operators map to "=", the same fallback SetOperator uses.
		/// </summary>
		private string getSQLOperator()
		{
			switch (this.Operator )
			{
				case DynSql.EnumCompareOperator.LARGE:
					return ">";
				case DynSql.EnumCompareOperator.LARGE_EQUAL:
					return ">=";
				case DynSql.EnumCompareOperator.EQUAL:
					return "=";
				case DynSql.EnumCompareOperator.NOT_EQUAL:
					return "!=";
				case DynSql.EnumCompareOperator.LESS:
					return "<";
				case DynSql.EnumCompareOperator.LESS_EQUAL:
					return "<=";
				default:
					return "=";
			}
		}
		/// <summary>
		/// Language properties use varchar, properties starting with NUM use float, and all others
		/// use bit.
		/// </summary>
		private string getFieldType(string propertyName)
		{
			if (getDependsOnLangAttrs())
				return "varchar";
			else
				if (propertyName.ToUpper().StartsWith("NUM"))
					return "float";
				else
					return "bit";
		}
		/// <summary>
		/// The column prefix follows the same split as getFieldType, and the name passes through
		/// toSafeIdentifier. For example, "NumPrice" becomes "numNumPrice" and "Text-1" becomes
		/// "strText1".
		/// </summary>
		private string getFieldName(string propertyName)
		{
			if (propertyName.ToUpper() == "FREESHIPPING")
				return "CASE WHEN IsNull(intDBFreeShipping,0)>0 THEN 1 ELSE 0 END";
			else if (propertyName.ToUpper() == "FREESHIPPINGFORORDER")
				return "CASE WHEN intDBFreeShipping=2 THEN 1 ELSE 0 END";
			else
				if (getDependsOnLangAttrs())
				return "str" + toSafeIdentifier(propertyName);
			else
				if (propertyName.ToUpper().StartsWith("NUM"))
				return "num" + toSafeIdentifier(propertyName);
			else
				return "bit" + toSafeIdentifier(propertyName);
		}
		/// <summary>
		/// Keeps only letters, digits and underscores, so "a b;c" becomes "abc". Input with none of
		/// these characters gives an empty string.
		/// </summary>
		private static string toSafeIdentifier(string name)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in name)
			{
				if (char.IsLetterOrDigit(ch) || ch == '_')
					sb.Append(ch);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Exact property name match against the list, ignoring case.
		/// </summary>
		internal override bool DependsOnAny(List<string> properties)
		{
			return properties.Find(item => String.Compare(item, this.Property, true) ==0 )!=null;
		}
	}

}
