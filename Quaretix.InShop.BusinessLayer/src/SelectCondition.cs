/*
 * Stores one leaf of a saved condition tree: a constraint name, its possible values as text, a
 * search operator kept as an int, and a dynamic flag, all held in a SelectConditionAttributes bag.
 * Each condition points to its owning SelectConditionNode through the IDSelectConditionNode
 * foreign key. RuleBindOperator.LoadConditions turns these records into RuleCondition leaves.
 */
using System;
using System.Data;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer
{
	#region SelectConditionAttributes Class Begin
	/// <summary>
	/// Field bag behind SelectCondition. SelectConditionID is its primary key, and int.MinValue
	/// marks a key or foreign key that is not set.
	/// </summary>
	public class SelectConditionAttributes: Quaretix.InShop.MicroCore.BaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return SelectConditionID;
		}

		public override void SetPrimaryKey(int Value)
		{
			SelectConditionID = Value;
		}
	
		public int		SelectConditionID = int.MinValue;	//PK
		public Guid		guid = Guid.Empty;
		public string	PossibleValues = String.Empty;
		/// <summary>
		/// Holds an EnumCompareOperator value as an int and defaults to EQUAL.
		/// </summary>
		public int		SearchOperator = (int)DynSql.EnumCompareOperator.EQUAL;
		public string	Constraint = String.Empty;
		public bool		IsDynamicCondition = false;
		
		//FK
		public int IDSelectConditionNode = int.MinValue;
	}
	#endregion SelectConditionAttributes Class End

	#region SelectCondition Class Begin

	public class SelectCondition: BaseBusinessObject	// Business Class
	{
		#region Class constructors

		public SelectCondition(BusinessCore	inBusinessCore, int PrimaryKey) : base (inBusinessCore, PrimaryKey)
		{
		}

		/// <summary>
		/// Builds a condition without a BusinessCore and with a fresh guid. ValueAsParameter is
		/// false.
		/// </summary>
		public SelectCondition(string strConstraint, string strPossibleValues, int intSearchOperator)
			: this(strConstraint, strPossibleValues, intSearchOperator, false)
		{
		}
		public SelectCondition(string strConstraint, string strPossibleValues, int intSearchOperator,bool asParameter)
		{
			this.Constraint = strConstraint;
			this.PossibleValues = strPossibleValues;
			this.SearchOperator = intSearchOperator;
            ValueAsParameter = asParameter;
			_Attributes.guid = Guid.NewGuid();

		}

        public SelectCondition(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
        {
        }

		public SelectCondition(BusinessCore inBusinessCore):base(inBusinessCore)
		{
			_Attributes.guid = Guid.NewGuid();
		}

		/// <summary>
		/// Ties the condition to the given node and copies the node's key into the foreign key, so
		/// parentNode must not be null.
		/// </summary>
		public SelectCondition(BusinessCore inBusinessCore, SelectConditionNode parentNode)
			: base(inBusinessCore)
		{
			_SelectConditionNode = parentNode;
			this._Attributes.IDSelectConditionNode = parentNode.IDSelectConditionNode;
			_Attributes.guid = Guid.NewGuid();
		}

		public SelectCondition(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		#endregion Class constructors

		#region Attributes Bag handling

		protected override BaseAttributes Attributes{get{return this._Attributes;}}
		#endregion Attributes Bag handling

		#region Attributes handling

		/// <summary>
		/// Read-only here. The key is set through the bag's SetPrimaryKey.
		/// </summary>
		public int SelectConditionID
		{
			get
			{
				this.CheckAttributes("SelectConditionID");
				return _Attributes.SelectConditionID;
			}
		}


		public string PossibleValues
		{
			get
			{
				this.CheckAttributes("PossibleValues");
				return _Attributes.PossibleValues;
			}
			set
			{
				// Each setter stores the value returned by SetAttrribute back into the bag field.
				_Attributes.PossibleValues = SetAttrribute(ref _Attributes.PossibleValues, value);
			}
		}
	
		public int SearchOperator
		{
			get
			{
				this.CheckAttributes("SearchOperator");
				return _Attributes.SearchOperator;
			}
			set
			{
				_Attributes.SearchOperator = SetAttrribute(ref _Attributes.SearchOperator, value);
			}
		}

		public string Constraint
		{
			get
			{
				this.CheckAttributes("Constraint");
				return _Attributes.Constraint;
			}
			set
			{
				_Attributes.Constraint = SetAttrribute(ref _Attributes.Constraint, value);
			}
		}

		public bool IsDynamicCondition
		{
			get
			{
				this.CheckAttributes("IsDynamicCondition");
				return _Attributes.IsDynamicCondition;
			}
			set
			{
				_Attributes.IsDynamicCondition = SetAttrribute(ref _Attributes.IsDynamicCondition, value);
			}
		}

		public Guid guid
		{
			get
			{
				this.CheckAttributes("guid");
				return _Attributes.guid;
			}
		}
		#endregion Attributes handling

		#region FK handling
		public int IDSelectConditionNode
		{
			get
			{
				this.CheckAttributes("IDSelectConditonNode");
				return _Attributes.IDSelectConditionNode;
			}
			set
			{
				_Attributes.IDSelectConditionNode = SetAttrribute(ref _Attributes.IDSelectConditionNode, value);
			}
		}
		
		/// <summary>
		/// Parent node resolved from IDSelectConditionNode and cached. The setter also rewrites the
		/// foreign key to the new node's key, or to int.MinValue when the value is null.
		/// </summary>
		public SelectConditionNode SelectConditionNode
		{
			get
			{
				return _SelectConditionNode = (SelectConditionNode)this.GetPropertyValue("SelectConditionNode", _SelectConditionNode, IDSelectConditionNode);
			}
			set
			{
				this._SelectConditionNode = (SelectConditionNode)SetProperty(_SelectConditionNode, value, ref _Attributes.IDSelectConditionNode, value != null ? value.IDSelectConditionNode : int.MinValue);
			}
		}
		SelectConditionNode _SelectConditionNode;
        
		#endregion FK handling

        /// <summary>
        /// Plain property kept outside the attribute bag.
        /// </summary>
        public bool ValueAsParameter { get; set; }

        SelectConditionAttributes _Attributes = new SelectConditionAttributes();
	}
	#endregion SelectCondition Class End
}
