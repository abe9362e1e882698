using System;
using Quaretix.InShop.BusinessLayer;
using System.Data;
using Quaretix.InShop.DBEngine;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.LayoutModule
{
  /// <summary>
  /// The values are stored as plain ints in SearchOperator, and 0 is ISEQUAL, so the order of these
  /// members must not change and new members belong at the end.
  /// </summary>
  public enum EnumSearchOperator
  {
    ISEQUAL, //operátor je '='
    LESS, //operátor je '<'
    LESSEQUAL, //operátor je '<='
    LIKE, //operátor je LIKE
    HIGHER, //operátor je '>'
    HIGHEREQUAL, //operátor je '>='
    NONEQUAL, //operátor je '<>'
    FREETEXT, //operátor je FreeText
    CONTAINS, //operátor je Contains
    ISNULL, //operátor je IS NULL
    ISNOTNULL, //operátor je IS NOT NULL
    /// <summary>
    /// Two bounds in one value separated by a comma, for example "10,20" gives a range from 10 to
    /// 20.
    /// </summary>
    BETWEEN, //operátor je between value1 and value2, hodnoty jsou oddělené čárkou
    /// <summary>
    /// Unlike NOTDEFINEDWITHVALUE, this condition is left out of the SQL when no value is given.
    /// </summary>
    NOTDEFINED, //condition nebude použito v sestavení podmínky pro SQL - když není informace z URL - dosavadní chování
    EXISTS, //operátor je Exists
    BITWISEANDEQUAL, // operator je &, hodnota je <>0
    /// <summary>
    /// An empty string counts as a value here, so the condition is still generated.
    /// </summary>
    NOTDEFINEDWITHVALUE, // podminka se generuje i v pripade, ze nebyla zadana hodnota. Rika se ji predavanim prazdneho retezce. 
    /// <summary>
    /// The bounds come from PossibleValues, for example "5,50" keeps rows whose column value lies
    /// between 5 and 50.
    /// </summary>
    INRANGE, // podminka ve tvaru value between possiblevalues[0] and possiblevalues[1]. Do URl se napise <column>=akce='INRANGE' a <column>=<minValue>,<maxValue>
  }
  
  /// <summary>
  /// Predstavuje pole ObjectData, ktere je trideno pro potrebu DynamicSql podminek
  /// </summary>
  /// <history>
  /// 16.6.2010 created
  /// </history>
  public class SelectConditionAttributes : BaseAttributes
    {
        /// <summary>
        /// The primary key is the SelectConditionID field, so the base class loads and saves by it.
        /// </summary>
        public override int GetPrimaryKey()
    {
      return SelectConditionID;
    }

    public override void SetPrimaryKey(int Value)
    {
      SelectConditionID = Value;
    }
    /// <summary>
    /// Identification of condition columns definition
    /// </summary>
    public int SelectConditionID = int.MinValue;
    /// <summary>
    /// Possible values of the constraint - delimited by character ;
    /// </summary>
    public String PossibleValues = String.Empty;
    /// <summary>
    /// Operation of comparison - EnumSearchOperator
    /// </summary>
    public int SearchOperator = 0;
    /// <summary>
    /// Constraint - column is parametrized by URL
    /// </summary>
    public String Constraint = String.Empty;
    /// <summary>
    /// dynamic condition == condition is auto generated on client with javascript, value of attributes OperatorList and ColumnList is added to condition in InValues
    /// </summary>
    public bool IsDynamicCondition = false;
    /// <summary>
    /// ID of SelectConditionNode for dynamic condition.
    /// </summary>
    public int IDSelectConditionNode = int.MinValue;


  }

  /// <summary>
  /// Predstavuje pole ObjectData, ktere je trideno pro potrebu DynamicSql podminek
  /// </summary>
  /// <history>
  /// 16.6.2010 created
  /// </history>
  public class SelectCondition : BaseBusinessObject
  {
    #region Attributes
    /// <summary>
    /// Caches the parent node that is resolved from IDSelectConditionNode.
    /// </summary>
    private SelectConditionNode _SelectConditionNode;

    private SelectConditionAttributes _Attributes = new SelectConditionAttributes();
    /// <summary>
    /// Attributy Selectu
    /// </summary>
    override protected BaseAttributes Attributes
    {
      get { return _Attributes; }
    }

    #endregion
    #region Constructors
    /// <summary>
    /// Vytvoří objekt zadaný na základě primárního klíče
    /// </summary>
    public SelectCondition(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
    {
    }
    /// <summary>
    /// Create volanym non-default
    /// </summary>
    public SelectCondition(string strConstraint, string strPossibleValues, int intSearchOperator) :
      this(strConstraint, strPossibleValues, intSearchOperator, false)
    {
    }
    /// <summary>
    /// Create volanym non-default
    /// </summary>
    public SelectCondition(string strConstraint, string strPossibleValues, int intSearchOperator, bool asParameter)
    {
      // No BusinessCore is given here, so the object is built only in memory from these values.
      Constraint = strConstraint;
      PossibleValues = strPossibleValues;
      SearchOperator = intSearchOperator;
      // ValueAsParameter is an auto-property outside _Attributes, so it is not one of the
      // attribute fields that SetAttrribute tracks.
      ValueAsParameter = asParameter;
    }
    public SelectCondition(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
    { 
    }
    public SelectCondition(BusinessCore inBusinessCore) : base(inBusinessCore) { }
    #endregion
    /// <summary>
    /// Identification of condition columns definition
    /// </summary>
    public int SelectConditionID
    {
      get
      {
        // Every getter calls CheckAttributes with its field name before reading, so the base class
        // can make sure the attributes are available.
        CheckAttributes("SelectConditionID");
        return _Attributes.SelectConditionID;
      }
    }
    /// <summary>
    /// Possible values of the constraint - delimited by character ;
    /// </summary>
    public String PossibleValues
    {
      get
      {
        CheckAttributes("PossibleValues");
        return _Attributes.PossibleValues;
      }
      set
      {
        // SetAttrribute gets the field by ref and its result is written back, so every setter goes
        // through the base class.
        _Attributes.PossibleValues = SetAttrribute(ref _Attributes.PossibleValues, value);
      }
    }
    /// <summary>
    /// Operation of comparison - EnumSearchOperator
    /// </summary>
    public int SearchOperator
    {
      get
      {
        CheckAttributes("SearchOperator");
        return _Attributes.SearchOperator;
      }
      set
      {
        _Attributes.SearchOperator = SetAttrribute(ref _Attributes.SearchOperator, value);
      }
    }
    /// <summary>
    /// Constraint - column is parametrized by URL
    /// </summary>
    public String Constraint
    {
      get
      {
        CheckAttributes("Constraint");
        return _Attributes.Constraint;
      }
      set
      {
        _Attributes.Constraint = SetAttrribute(ref _Attributes.Constraint, value);
      }
    }
    /// <summary>
    /// dynamic condition == condition is auto generated on client with javascript, value of attributes OperatorList and ColumnList is added to condition in InValues
    /// </summary>
    public bool IsDynamicCondition
    {
      get
      {
        CheckAttributes("IsDynamicCondition");
        return _Attributes.IsDynamicCondition;
      }
      set
      {
        _Attributes.IsDynamicCondition = SetAttrribute(ref _Attributes.IsDynamicCondition, value);
      }
    }

    /// <summary>
    /// Identifikace SelectConditionNode pro dynamicke SelectConditions
    /// </summary>
    public int IDSelectConditionNode
    {
      get
      {
        CheckAttributes("IDSelectConditonNode");
        return _Attributes.IDSelectConditionNode;
      }
      set
      {
        _Attributes.IDSelectConditionNode = SetAttrribute(ref _Attributes.IDSelectConditionNode, value);
      }
    }

    /// <summary>
    /// Rodic. Vidlicka, kterou musi funkce zpracovat <m><condition>xxx|xxx</condition><condition1>a=b</condition1><condition2>and</condition2></m>
    /// </summary>
    public SelectConditionNode SelectConditionNode
    {
      get
      {
        // The node is loaded through the stored ID and kept in the field, so later reads reuse the
        // same object.
        return _SelectConditionNode = (SelectConditionNode)GetPropertyValue("SelectConditionNode", _SelectConditionNode, IDSelectConditionNode);
      }
      set
      {
        // Assigning a node also copies its ID into the foreign key, and assigning null resets that
        // key to int.MinValue.
        _SelectConditionNode = (SelectConditionNode)SetProperty(_SelectConditionNode, value, ref _Attributes.IDSelectConditionNode, (value != null ? value.IDSelectConditionNode : int.MinValue));
      }
    }

    /// <summary>
    /// Defaults to false, and the four-argument constructor sets it when it is called with true.
    /// </summary>
    public bool ValueAsParameter { get; set; } = false;

  }

  /// <summary>
  /// Predstavuje pole ObjectData, ktere je trideno pro potrebu DynamicSql podminek
  /// </summary>
  /// <history>
  /// 16.6.2010 created
  /// </history>
  public class SelectConditionNodeAttributes : BaseAttributes
  {
    /// <summary>
    /// The node ID is the primary key used by the base class.
    /// </summary>
    override public int GetPrimaryKey()
    {
      return IDSelectConditionNode;
    }
    public override void SetPrimaryKey(int Value)
    {
      IDSelectConditionNode = Value;
    }
    public int IDSelectConditionNode = int.MinValue;
    /// <summary>
    /// Operator And/Or
    /// </summary>
    public Int16 Operator = 0;

    /// <summary>
    /// int.MinValue means the node has no parent, which makes it a root of the condition tree.
    /// </summary>
    public int IDSelectConditionNodeParent = int.MinValue;
  }

  /// <summary>
  /// Predstavuje pole ObjectData, ktere je trideno pro potrebu DynamicSql podminek
  /// </summary>
  /// <history>
  /// 16.6.2010 created
  /// </history>
  public class SelectConditionNode : BaseBusinessObject
  {
    #region Attributes
    private SelectConditionNode _SelectConditionNodeParent;
    private SelectConditionNodeCollection _SelectConditionNodes;
    private Filter _Filter;
    private SelectConditionCollection _SelectConditions;

    private SelectConditionNodeAttributes _Attributes = new SelectConditionNodeAttributes();
    /// <summary>
    /// Attributy Selectu
    /// </summary>
    override protected BaseAttributes Attributes
    {
      get { return _Attributes; }
    }

    #endregion
    #region Constructors
    /// <summary>
    /// Vytvoří objekt zadaný na základě primárního klíče
    /// </summary>
    public SelectConditionNode(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
    {
    }

    /// <summary>
    /// Create calledy by non-default constructor.
    /// </summary>
    /// <param name="BindOperator">Operator to bind to child conditions</param>
    public SelectConditionNode(EnumBindOperator BindOperator)
    {
      // The attributes are created before Operator is set, because the setter writes into them.
      _Attributes = new SelectConditionNodeAttributes();
      // The cast to Int16 matches the type of the stored Operator field.
      Operator = (Int16)BindOperator;
    }
    public SelectConditionNode(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
    {
      
    }
    public SelectConditionNode(BusinessCore inBusinessCore) : base(inBusinessCore) { }
    #endregion
    /// <summary>
    /// Identification of condition node
    /// </summary>
    public int IDSelectConditionNode
    {
      get
      {
        CheckAttributes("IDSelectConditionNode");
        return _Attributes.IDSelectConditionNode;
      }
      set { _Attributes.IDSelectConditionNode = SetAttrribute(ref _Attributes.IDSelectConditionNode, value); }
    }

    /// <summary>
    /// AND / OR operator.
    /// </summary>
    public Int16 Operator
    {
      get
      {
        CheckAttributes("Operator");
        return _Attributes.Operator;
      }
      set { _Attributes.Operator = SetAttrribute(ref _Attributes.Operator, value); }
    }
    
    public int IDSelectConditionNodeParent
    {
      get
      {
        CheckAttributes("IDSelectConditionNodeParent");
        return _Attributes.IDSelectConditionNodeParent;
      }
      set { _Attributes.IDSelectConditionNodeParent = SetAttrribute(ref _Attributes.IDSelectConditionNodeParent, value); }
    }

    /// <summary>
    /// Rodic. Vidlicka, kterou musi funkce zpracovat <m><condition>xxx|xxx</condition><condition1>a=b</condition1><condition2>and</condition2></m>
    /// </summary>
    public SelectConditionNode SelectConditionNodeParent
    {
      get
      {
        return _SelectConditionNodeParent = (SelectConditionNode)GetPropertyValue("SelectConditionNode", _SelectConditionNodeParent, IDSelectConditionNodeParent);
      }
      set
      {
        // Assigning a parent copies its node ID into IDSelectConditionNodeParent, and assigning
        // null clears that ID to int.MinValue.
        _SelectConditionNodeParent = (SelectConditionNode)SetProperty(_SelectConditionNodeParent, value, ref _Attributes.IDSelectConditionNodeParent, (value != null ? value.IDSelectConditionNode : int.MinValue));
      }
    }

    /// <summary>
    /// Child Select conditions - <m>condition1 and ( condition2 or condition3 )</m> = 2 objects, first with one child (SelectConditionNode(and(<a=b>)), first child of second node (SelectConditionNode(or(<b=c><c=d>))
    /// </summary>
    public SelectConditionNodeCollection SelectConditionNodes
    {
      get { return _SelectConditionNodes; }
    }

    public SelectConditionCollection SelectConditions
    {
      get { return _SelectConditions; }
    }
  }

  /// <summary>
  /// Binds the child node collection to its owning node through the Owner argument.
  /// </summary>
  public class SelectConditionNodeForParentCollection : SelectConditionNodeCollection
  {
    public SelectConditionNodeForParentCollection(BusinessCore inpBussinessCore, String inpName, SelectConditionNode Owner) : base(inpBussinessCore, inpName, Owner) { }
  }

  /// <summary>
  /// Binds the condition collection to its owning node through the Owner argument.
  /// </summary>
  public class SelectConditionForParentCollection : SelectConditionCollection
  {
    public SelectConditionForParentCollection(BusinessCore inpBussinessCore, String inpName, SelectConditionNode Owner) : base(inpBussinessCore, inpName, Owner) { }
  }

}
