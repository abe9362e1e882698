/*
 * Defines the collections that load product property refinements and the business object that ties
 * a refinement to a property text value. When the business core is in exchange mode, the exchange
 * collections and the main collection each add an AutoCreated = 0 constraint to both their SQL
 * filter and their view filter. The subclasses narrow that further by a Selectable condition.
 * ProductPropertyRefinementCollection keeps its Selectable state as a constraint in those same two
 * filters and builds manually filled subsets from its loaded items.
 * ProductPropertyTextValueRefinement is either loaded by its two foreign keys or built in memory
 * as INSERTED, and it can cache its primary key under that key pair.
 */
namespace Quaretix.InShop.BusinessLayer
{
  using System;
  using System.Data;
  using System.Threading.Tasks;
  using System.Collections.Generic;
  using System.Collections.Concurrent;
  using Quaretix.InShop.Misc.Exceptions;
  using Quaretix.InShop.BusinessLayer.DynSql;

  using MicroCore = Quaretix.InShop.MicroCore;

  /// <summary>
  /// Exchange-mode collection of product property refinements, also used as the shared source that
  /// ProductPropertyRefinementCollection.ReadFromAllItems copies items from.
  /// </summary>
  public class ProductPropertyRefinementCollectionForExchange : BasicCollection
  {
    public ProductPropertyRefinementCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

    public ProductPropertyRefinementCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName) { }

    public ProductPropertyRefinementCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection) { }

    /// <summary>
    /// Runs the base conditions first, then adds the AutoCreated filter only when the business core
    /// is in exchange mode, so outside exchange mode this class loads the same rows as its base.
    /// </summary>
    protected override void AddBasicConditions()
    {
      base.AddBasicConditions();
      if (_BusinessCore.ForExchange)
      {
        AddFilterForAutoCreated();
      }
    }

    /// <summary>
    /// Adds the AutoCreated = 0 constraint twice, once to the dynamic SQL and once to the view
    /// filter, so the loaded rows and the filtered view agree and auto-created refinements are left
    /// out of both.
    /// </summary>
    private void AddFilterForAutoCreated()
    {
      WhereFilterValue filterValue = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AutoCreated"));
      filterValue.CompareOperator = EnumCompareOperator.Equal;
      filterValue.Value = 0;

      filterValue = this.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AutoCreated"));
      filterValue.CompareOperator = EnumCompareOperator.Equal;
      filterValue.Value = 0;
    }

    /// <summary>
    /// Hides the base indexer so callers get typed items; the cast throws if GetObject returns an
    /// object of another type.
    /// </summary>
    public new ProductPropertyRefinement this[int index]
    {
      get
      {
        return (ProductPropertyRefinement)GetObject(index);
      }
    }
  }

  /// <summary>
  /// Exchange collection restricted to non-selectable refinements; ReadFromAllItems uses it when
  /// selectable is false.
  /// </summary>
  public class ProductParameterCollectionForExchange : ProductPropertyRefinementCollectionForExchange
  {
    public ProductParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

    public ProductParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName) { }

    public ProductParameterCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection) { }

    protected override void AddBasicConditions()
    {
      base.AddBasicConditions();
      // Adds the Selectable condition with false after the base conditions, so the AutoCreated
      // filter is kept as well in exchange mode.
      setBoolFilterConditionNullable("Selectable", false);
    }
  }

  /// <summary>
  /// Exchange collection restricted to selectable refinements; ReadFromAllItems uses it when
  /// selectable is true.
  /// </summary>
  public class ProductSelectableParameterCollectionForExchange : ProductPropertyRefinementCollectionForExchange
  {
    public ProductSelectableParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

    public ProductSelectableParameterCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName) { }

    public ProductSelectableParameterCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection) { }

    protected override void AddBasicConditions()
    {
      base.AddBasicConditions();
      setBoolFilterConditionNullable("Selectable", true);
    }
  }

  /// <summary>
  /// Product-bound collection of refinements whose Selectable state is stored as a constraint in
  /// its SQL and view filters and whose subsets are built as new, manually filled collections.
  /// </summary>
  public class ProductPropertyRefinementCollection : ProductBindCollection
  {
    public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

    public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

    public ProductPropertyRefinementCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

    public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }

    /// <summary>
    /// Created on first request by GetProductPropertyTextValueRefinements and reused on every later
    /// call.
    /// </summary>
    private SubQueryPageCollection _subQueryPropertyTextValueRefinement;
    /// <summary>
    /// Holds the value last passed to the Selectable setter, or the value given to a subset built
    /// by GetSelectableProps or GetParameters; the Get methods check this field, not the filter.
    /// </summary>
    private bool? _Selectable;

    /// <summary>
    /// Same AutoCreated = 0 rule as the exchange collection: added to both filters only when the
    /// business core is in exchange mode.
    /// </summary>
    protected override void AddBasicConditions()
    {
      base.AddBasicConditions();
      if (_BusinessCore.ForExchange)
      {
        AddFilterForAutoCreated();
      }
    }

    private void AddFilterForAutoCreated()
    {
      WhereFilterValue filterValue = _DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AutoCreated"));
      filterValue.CompareOperator = EnumCompareOperator.Equal;
      filterValue.Value = 0;

      filterValue = this.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AutoCreated"));
      filterValue.CompareOperator = EnumCompareOperator.Equal;
      filterValue.Value = 0;
    }

    /// <summary>
    /// Sets collection items (ProductPropertyRefinement) from AllItems collection
    /// - selectable property is not considered
    /// </summary>
    internal void ReadFromAllItems()
    {
      //selectable property is not considered
      ReadFromAllItems(null);
    }

    /// <summary>
    /// Sets collection items (ProductPropertyRefinement) from AllItems collection
    /// </summary>
    internal void ReadFromAllItems(bool? selectable)
    {
      // Does nothing unless exchange-all mode is on, which leaves the collection to load through
      // its own query.
      if (_BusinessCore.ExchangeAllMode)
      {
        // Chooses the shared source by the argument: null uses the plain exchange collection, true
        // uses the selectable one and false uses the parameter one.
        System.Type collType = typeof(ProductPropertyRefinementCollectionForExchange);
        if (selectable.HasValue)
        {
          if (selectable.Value) collType = typeof(ProductSelectableParameterCollectionForExchange);
          else collType = typeof(ProductParameterCollectionForExchange);
        }

        ProductPropertyRefinementCollectionForExchange ppliAll = _BusinessCore.GetCollectionInAllExchangeMode(collType) as ProductPropertyRefinementCollectionForExchange;

        // Turns on current-language loading for the shared collection before its Count and items
        // are read below.
        if (!ppliAll.DynamicSql.ForCurrentLang) ppliAll.DynamicSql.ForCurrentLang = true;

        this.ManuallyFilled = true;
        bool found = false;
        List<int> itemsToClear = new List<int>();

        // The scan relies on the shared items being in ascending IDProduct order. Example with
        // parent key 7 and IDProducts 3, 7, 7, 9: index 0 is smaller and skipped, indexes 1 and 2
        // are added and recorded, index 3 is a non-match after matches, so 2 and then 1 are
        // cleared and the loop stops.
        for (int i = 0; i < ppliAll.Count; i++)
        {
          if (ppliAll[i].IDProduct == this.ParentObject.PrimaryKey)
          {
            found = true;
            itemsToClear.Add(i);
            this.Add(ppliAll[i]);
          }
          else
          {
            // Clearing happens only when a non-matching item follows the matches; if the matches
            // run to the end of the list, the loop ends and nothing is cleared.
            if (found)
            {
              //clear all items readed
              for (int j = itemsToClear.Count - 1; j >= 0; j--)
              {
                // Walks the recorded indexes from last to first, so if clearing removes the item
                // from the list, the lower indexes still point at the right items.
                ppliAll.ClearItemFromMemoryAndList(itemsToClear[j]);
              }
              
              break;
            }
            else
            {
              // No match has been seen yet and the IDs have already passed the parent key, so
              // there are no matches for this product in the sorted list.
              if (ppliAll[i].IDProduct > this.ParentObject.PrimaryKey)
              {
                break;
              }
            }
          }
        }
      }
    }

    public new ProductPropertyRefinement this[int index]
    {
      get
      {
        return (ProductPropertyRefinement)GetObject(index);
      }
    }

    /// <summary>
    /// Linear scan that returns the first item with the given IDProperty, or null when none matches
    /// or the collection is empty.
    /// </summary>
    public ProductPropertyRefinement FindByProperty(int IDProperty)
    {
      ProductPropertyRefinement ret = null;

      for (int i = 0; i < Count; i++)
      {
        if (this[i].IDProperty == IDProperty) return this[i];
      }
      return ret;
    }
    
    /// <summary>
    /// Reads the Selectable state from the SQL filter only. It returns true if an Equal constraint
    /// is present, false if only an IsNull constraint is present, and null if neither is present.
    /// </summary>
    private bool? isSetSelectableFilter()
    {
      WhereFilterValue filterValue = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.Equal);
      bool isNullable = false;
      if (filterValue == null)
      {
        filterValue = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.IsNull);
        isNullable = true;
      }
      if (filterValue != null)
      {
        if (isNullable) return false;
        else return true;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// The getter reflects whatever constraint the filter holds, so it can differ from the cached
    /// _Selectable field.
    /// </summary>
    public bool? Selectable
    {
      get
      {
        return isSetSelectableFilter();
      }
      set
      {
        WhereFilterValue filterValue;

        // Null clears the state: every Equal or IsNull Selectable constraint is removed from both
        // the SQL filter and the view filter.
        if (!value.HasValue)
        {
          if ((filterValue = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.Equal)) != null)
          {
            this.DynamicSql.FilterRoot.RemoveFilterValue(filterValue);
          }
          if ((filterValue = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.IsNull)) != null)
          {
            this.DynamicSql.FilterRoot.RemoveFilterValue(filterValue);
          }
          if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.Equal)) != null)
          {
            this.ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
          }
          if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.IsNull)) != null)
          {
            this.ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
          }
        }
        else
        {
          // An existing IsNull or Equal constraint is switched to the requested operator in place
          // instead of a second one being added, on the SQL filter and on the view filter.
          if ((filterValue = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.IsNull)) != null)
          {
            // True maps to Equal and false maps to IsNull, so isSetSelectableFilter reads the same
            // value back.
            if (value.Value) filterValue.CompareOperator = EnumCompareOperator.Equal;
            else filterValue.CompareOperator = EnumCompareOperator.IsNull;

            // The view filter is updated only inside this branch, and only if it already holds a
            // constraint with the operator matched here.
            if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.IsNull)) != null)
            {
              if (value.Value) filterValue.CompareOperator = EnumCompareOperator.Equal;
              else filterValue.CompareOperator = EnumCompareOperator.IsNull;
            }
          }
          else
          {
            if ((filterValue = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.Equal)) != null)
            {
              if (value.Value) filterValue.CompareOperator = EnumCompareOperator.Equal;
              else filterValue.CompareOperator = EnumCompareOperator.IsNull;

              if ((filterValue = this.ViewFilter.FilterRoot.IsAppliedConstr("Selectable", EnumCompareOperator.Equal)) != null)
              {
                if (value.Value) filterValue.CompareOperator = EnumCompareOperator.Equal;
                else filterValue.CompareOperator = EnumCompareOperator.IsNull;
              }
            }
            else
            {
              // No Selectable constraint exists yet, so a new one is added with Value 1. For
              // example, setting false on a fresh collection adds IsNull with Value 1 to both
              // filters, and the getter then returns false.
              filterValue = this.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Selectable"));
              if (filterValue != null)
              {
                if (value.Value) filterValue.CompareOperator = EnumCompareOperator.Equal;
                else filterValue.CompareOperator = EnumCompareOperator.IsNull;

                filterValue.Value = 1;
              }

              filterValue = this.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Selectable"));
              if (filterValue != null)
              {
                if (value.Value) filterValue.CompareOperator = EnumCompareOperator.Equal;
                else filterValue.CompareOperator = EnumCompareOperator.IsNull;

                filterValue.Value = 1;
              }
            }
          }
        }
        // Stored after the filters are changed, including null, so GetSelectableProps and
        // GetParameters see the latest setting.
        _Selectable = value;
      }
    }

    protected override bool getSegmentationPossible()
    {
      return true;
    }

    /// <summary>
    /// Maps the filter state to a bind type: true gives SelectableProperties, false gives
    /// Parameters, and no constraint gives ProductPropertyRefinement.
    /// </summary>
    public override ProductBindCollection.EnumProductBindType? getProductBindType()
    {
      bool? selFilter = isSetSelectableFilter();

      if (selFilter.HasValue)
      {
        if (selFilter.Value) return ProductBindCollection.EnumProductBindType.SelectableProperties;
        else return ProductBindCollection.EnumProductBindType.Parameters;
      }
      else
      {
        return ProductBindCollection.EnumProductBindType.ProductPropertyRefinement;
      }
    }

    /// <summary>
    /// Finds a product property refinement by property name
    /// </summary>
    /// <param name="propertyName">Property name to find</param>
    /// <returns>Product property refinement or null if not found</returns>
    public ProductPropertyRefinement FindByPropertyName(string propertyName)
    {
      // Compares case-insensitively by lower-casing both sides, so propertyName must not be null,
      // and an item whose PropertyName is null throws when it is reached.
      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        if (ppr.PropertyName.ToLower() == propertyName.ToLower())
        {
          return ppr;
        }
      }

      return null;
    }

    /// <summary>
    /// Finds a product property refinement by property unique ID
    /// </summary>
    /// <param name="uid">Property unique ID to find</param>
    /// <returns>Product property refinement or null if not found</returns>
    public ProductPropertyRefinement FindByPropertyUniqueID(string uid)
    {
      // Same case-insensitive first-match scan, keyed on the UniqueID of each item's Property; uid
      // must not be null.
      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        if (ppr.Property.UniqueID.ToLower() == uid.ToLower())
        {
          return ppr;
        }
      }

      return null;
    }

    /// <summary>
    /// Only items whose Kind is greater than 0 are compared, so a kind of 0 or below never matches
    /// and the method returns null.
    /// </summary>
    public ProductPropertyRefinement FindFirstByPropertyKind(short kind)
    {
      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        if (ppr.Property.Kind > 0)
        {
          if (ppr.Property.Kind == kind)
          {
            return ppr;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Builds a new, manually filled collection with the same parent, when there is one, holding
    /// every item whose positive Kind appears in kinds. kinds must not be null, or Array.IndexOf
    /// throws.
    /// </summary>
    public ProductPropertyRefinementCollection SelectByPropertyKinds(short[] kinds)
    {
      ProductPropertyRefinementCollection ret = null;

      if (this.ParentObject != null) ret = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinementCollectionByKinds", this.ParentObject);
      else ret = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinementCollectionByKinds");

      ret.ManuallyFilled = true;

      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        if (ppr.Property.Kind > 0)
        {
          int index = Array.IndexOf<short>(kinds, ppr.Property.Kind);
          if (index != -1)
          {
            ret.Add(ppr);
          }
        }
      }

      return ret;
    }


    /// <summary>
    /// Returns only selectable properties
    /// - breaks filter!
    /// </summary>
    public ProductPropertyRefinementCollection GetSelectableProps()
    {
      // A collection already marked as selectable is returned as it is, and one marked as
      // parameters throws. Only an unmarked collection is split.
      if (_Selectable.HasValue && _Selectable.Value) return this;
      else if (_Selectable.HasValue && !_Selectable.Value)
      {
        throw new InvalidOperationException("Cannot return selectable properties from parameters collection");
      }

      //breaks filter!!
      ProductPropertyRefinementCollection ret = new ProductPropertyRefinementCollection(_BusinessCore, "SelectableProps", _ParentObject);
      // The subset is marked as selectable, so calling GetSelectableProps on it returns that same
      // instance.
      ret.ManuallyFilled = true;
      ret._Selectable = true;

      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        if (ppr.Selectable) ret.Add(ppr);
      }

      return ret;
    }

    /// <summary>
    /// Returns only selectable properties
    /// - breaks filter!
    /// </summary>
    public async Task<ProductPropertyRefinementCollection> GetSelectablePropsAsync()
    {
      if (_Selectable.HasValue && _Selectable.Value) return this;
      else if (_Selectable.HasValue && !_Selectable.Value)
      {
        throw new InvalidOperationException("Cannot return selectable properties from parameters collection");
      }

      //breaks filter!!
      ProductPropertyRefinementCollection ret = new ProductPropertyRefinementCollection(_BusinessCore, "SelectableProps", _ParentObject);
      ret.ManuallyFilled = true;
      ret._Selectable = true;

      // Reads the count and items through the async loaders instead of Count and the indexer;
      // otherwise it works like GetSelectableProps.
      int cnt = await GetCountAsync();
      for (int i = 0; i < cnt; i++)
      {
        ProductPropertyRefinement ppr = (ProductPropertyRefinement)await GetObjectAsync(i);
        if (ppr.Selectable) ret.Add(ppr);
      }

      return ret;
    }

    /// <summary>
    /// Returns only not selectable properties
    /// - breaks filter!
    /// </summary>
    public ProductPropertyRefinementCollection GetParameters()
    {
      // Mirror of GetSelectableProps. A parameters collection is returned as it is, a selectable
      // one throws, and an unmarked one is split into a new subset marked false.
      if (_Selectable.HasValue && !_Selectable.Value) return this;
      else if (_Selectable.HasValue && _Selectable.Value)
      {
        throw new InvalidOperationException("Cannot return parameters from selectable properties collection");
      }

      //breaks filter!!
      ProductPropertyRefinementCollection ret = new ProductPropertyRefinementCollection(_BusinessCore, "SelectableProps", _ParentObject);
      ret.ManuallyFilled = true;
      ret._Selectable = false;

      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        if (!ppr.Selectable) ret.Add(ppr);
      }

      return ret;
    }

    /// <summary>
    /// Returns only not selectable properties
    /// - breaks filter!
    /// </summary>
    public async Task<ProductPropertyRefinementCollection> GetParametersAsync()
    {
      if (_Selectable.HasValue && !_Selectable.Value) return this;
      else if (_Selectable.HasValue && _Selectable.Value)
      {
        throw new InvalidOperationException("Cannot return parameters from selectable properties collection");
      }

      //breaks filter!!
      ProductPropertyRefinementCollection ret = new ProductPropertyRefinementCollection(_BusinessCore, "SelectableProps", _ParentObject);
      ret.ManuallyFilled = true;
      ret._Selectable = false;

      // Async counterpart of GetParameters, reading the count and items through GetCountAsync and
      // GetObjectAsync.
      int cnt = await GetCountAsync();
      for (int i = 0; i < cnt; i++)
      {
        ProductPropertyRefinement ppr = (ProductPropertyRefinement)await GetObjectAsync(i);
        if (!ppr.Selectable) ret.Add(ppr);
      }

      return ret;
    }

    /// <summary>
    /// Selects all Property refinements with Property priority greater or equal passed paramteter (implemented for View variables)
    /// </summary>
    internal ProductPropertyRefinementCollection SelectMinPriority(int minPriority)
    {
      // Unlike SelectByPropertyKinds, the result is created without a parent object.
      ProductPropertyRefinementCollection ret = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinementCollectionWithMinPriority");
      ret.ManuallyFilled = true;

      for (int i = 0; i < this.Count; i++)
      {
        ProductPropertyRefinement ppr = this[i];
        // The comparison is inclusive: with minPriority 5, priorities 5 and 7 are kept and 4 is
        // dropped.
        if (ppr.Property.Priority >= minPriority)
        {
          ret.Add(ppr);
        }
      }

      return ret;
    }

    internal SubQueryPageCollection GetProductPropertyTextValueRefinements()
    {
      if (_subQueryPropertyTextValueRefinement == null)
      {
        // The sub-query links text value refinements to this collection through the
        // IDProductPropertyRefinement column.
        _subQueryPropertyTextValueRefinement = new SubQueryPageCollection(this, typeof(ProductPropertyTextValueRefinementCollection), "IDProductPropertyRefinement");
      }

      return _subQueryPropertyTextValueRefinement;
    }
  }

  /// <summary>
  /// Property collection for group variables that adds only constructors to PropertyCollection.
  /// </summary>
  public class GroupVariablePropertyCollection : PropertyCollection
  {
    public GroupVariablePropertyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

    public GroupVariablePropertyCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
  }
  public partial class ProductPropertyTextValueRefinement : BaseBusinessObject
  {
    //fields
    private PropertyTextValue _PropertyTextValue;
    /// <summary>
    /// Cached related refinement, set by CreateNew or resolved lazily by the
    /// ProductPropertyRefinement property and cleared by Refresh on an INSERTED object.
    /// </summary>
    private ProductPropertyRefinement _ProductPropertyRefinement;
    /// <summary>
    /// Holds the persisted values; the property getters and setters read and write this instance
    /// directly.
    /// </summary>
    private MicroCore.Catalogue.Products.ProductPropertyTextValueRefinementAttributes _Attributes = new MicroCore.Catalogue.Products.ProductPropertyTextValueRefinementAttributes();

    public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

    /// <summary>
    /// Loads the existing row that matches the pair of foreign keys, passed by argument name.
    /// </summary>
    public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, int IDProductPropertyRefinement, int IDPropertyTextValue)
      : base(inBusinessCore)
    {
      string[] argumentNames = { "intIDProductPropertyRefinement", "intIDPropertyTextValue" };
      object[] arguments = { IDProductPropertyRefinement, IDPropertyTextValue };
      LoadByForeignKeys(argumentNames, arguments);
    }

    public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

    public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore) : base(inBusinessCore) { }

    internal ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, ProductPropertyRefinement inProductPropertyRefinement, PropertyTextValue inPropertyTextValue, bool CreateNewIfNotExists)
      : base(inBusinessCore)
    {
      // Both related objects are required; if either is missing, ENullObject is thrown before
      // anything is loaded.
      if (inProductPropertyRefinement == null || inPropertyTextValue == null) throw new ENullObject();

      // The code treats int.MinValue as "no key yet". It tries a database load only when both
      // sides have keys; otherwise it can only create the object in memory.
      if (inProductPropertyRefinement.PrimaryKey != int.MinValue &&
          inPropertyTextValue.PrimaryKey != int.MinValue)
      {
        string[] argumentNames = { "intIDProductPropertyRefinement", "intIDPropertyTextValue" };
        object[] arguments = { inProductPropertyRefinement.PrimaryKey, inPropertyTextValue.PrimaryKey };

        try
        {
          LoadByForeignKeys(argumentNames, arguments);
        }
        catch (EdbItmNotExists ex)
        {
          // A missing row becomes a new in-memory object when creation is allowed; otherwise the
          // not-exists exception is rethrown.
          if (CreateNewIfNotExists) CreateNew(inProductPropertyRefinement, inPropertyTextValue);
          else throw ex;
        }
      }
      else if (CreateNewIfNotExists) CreateNew(inProductPropertyRefinement, inPropertyTextValue);
      else throw new EObjectNotInserted();
    }

    public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

    public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

    /// <summary>
    /// Sets the related objects and both foreign keys, then marks the object INSERTED. Nothing is
    /// written to the database here.
    /// </summary>
    private void CreateNew(ProductPropertyRefinement inProductPropertyRefinement, PropertyTextValue inPropertyTextValue)
    {
      _PropertyTextValue = inPropertyTextValue;
      _ProductPropertyRefinement = inProductPropertyRefinement;

      _Attributes.IDPropertyTextValue = inPropertyTextValue.PrimaryKey;
      _Attributes.IDProductPropertyRefinement = inProductPropertyRefinement.PrimaryKey;

      _SaveState = EnumSaveState.INSERTED;
    }

    protected void SavePrimaryKeyForBindsToCache(int IDProductPropertyRefinement, int IDPropertyTextValue)
    {
      // The cache region is the upper-cased runtime type name wrapped in a fixed pattern, and the
      // key joins the two IDs with an underscore, such as "12_34". Save and load build both the
      // same way.
      string strType = this.GetType().ToString().ToUpper();
      strType = string.Format("$$__{0}_ByBinds_&_", strType);

      // Stores this object's primary key for the pair; the entry expires 20 minutes after it is
      // added.
      _BusinessCore.Cache.Add(strType, IDProductPropertyRefinement.ToString() + "_" + IDPropertyTextValue.ToString(), this.Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
    }

    protected int LoadPrimaryKeyForBindsFromCache(int IDProductPropertyRefinement, int IDPropertyTextValue)
    {
      string strType = this.GetType().ToString().ToUpper();
      strType = string.Format("$$__{0}_ByBinds_&_", strType);

      object objectFromCache = _BusinessCore.Cache.Get(strType, IDProductPropertyRefinement.ToString() + "_" + IDPropertyTextValue.ToString(), 0, 0, 0, 0, 0);
      // Returns int.MinValue when nothing is cached for the pair or when the cached value is not
      // an int.
      if (objectFromCache != null && objectFromCache is int) return (int)objectFromCache;
      else return int.MinValue;
    }

    protected override MicroCore.BaseAttributes Attributes
    {
      get
      {
        return this._Attributes;
      }
    }

    //properties
    public int IDRow
    {
      get
      {
        return this._Attributes.IDRow;
      }
    }

    /// <summary>
    /// Each exchangeable attribute checks the attributes through CheckAttributes before reading and
    /// writes through SetAttrribute, which returns the value that is stored.
    /// </summary>
    [ExchangeAttrs(true)]
    public double ExtraCharge
    {
      get
      {
        CheckAttributes("ExtraCharge");
        return this._Attributes.ExtraCharge;
      }
      set
      {
        this._Attributes.ExtraCharge = SetAttrribute(ref this._Attributes.ExtraCharge, value, "ExtraCharge");
      }
    }

    [ExchangeAttrs(true)]
    public bool IsDefault
    {
      get
      {
        CheckAttributes("IsDefault");
        return this._Attributes.IsDefault;
      }
      set
      {
        this._Attributes.IsDefault = SetAttrribute(ref this._Attributes.IsDefault, value, "IsDefault");
      }
    }

    [ExchangeAttrs(true)]
    public string Picture
    {
      get
      {
        CheckAttributes("Picture");
        return this._Attributes.Picture;
      }
      set
      {
        this._Attributes.Picture = SetAttrribute(ref this._Attributes.Picture, value, "Picture");
      }
    }

    /// <summary>
    /// Read-only here. It changes through the ProductPropertyRefinement setter or through
    /// CreateNew.
    /// </summary>
    public int IDProductPropertyRefinement
    {
      get
      {
        CheckAttributes("IDProductPropertyRefinement");
        return this._Attributes.IDProductPropertyRefinement;
      }
    }

    public int IDPropertyTextValue
    {
      get
      {
        CheckAttributes("IDPropertyTextValue");
        return this._Attributes.IDPropertyTextValue;
      }
    }

    [ExchangeAttrs(true)]
    public PropertyTextValue PropertyTextValue
    {
      get
      {
        // Returns the cached text value or resolves it from IDPropertyTextValue, and stores the
        // result back into the field.
        return _PropertyTextValue = (PropertyTextValue)GetPropertyValue("PropertyTextValue", _PropertyTextValue, IDPropertyTextValue);
      }
      internal set
      {
        // A null value passes int.MinValue as the new foreign key, which is the same "no key"
        // value the constructors test for.
        _PropertyTextValue = (PropertyTextValue)SetProperty(_PropertyTextValue, value, ref this._Attributes.IDPropertyTextValue, value != null ? value.IDPropertyTextValue : int.MinValue);
      }
    }
    public ProductPropertyRefinement ProductPropertyRefinement
    {
      get
      {
        return _ProductPropertyRefinement = (ProductPropertyRefinement)GetPropertyValue("ProductPropertyRefinement", _ProductPropertyRefinement, IDProductPropertyRefinement);
      }
      internal set
      {
        // Same pattern as PropertyTextValue: null passes int.MinValue as the new
        // IDProductPropertyRefinement.
        _ProductPropertyRefinement = (ProductPropertyRefinement)SetProperty(_ProductPropertyRefinement, value, ref this._Attributes.IDProductPropertyRefinement, value != null ? value.IDProductPropertyRefinement : int.MinValue);
      }
    }

    protected override MicroCore.BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Catalogue.Products.ProductPropertyRefinement;
    }

    protected override void SaveAttrs(bool CheckVersion)
    {
      base.SaveAttrs(CheckVersion);
    }

    /// <summary>
    /// An INSERTED object has no stored row to reload, so it only drops the cached related objects,
    /// which are resolved again by key on their next access; other states reload through the base
    /// class.
    /// </summary>
    public override void Refresh()
    {
      if (this._SaveState == EnumSaveState.INSERTED)
      {
        this._ProductPropertyRefinement = null;
        this._Property = null;
        this._PropertyTextValue = null;
      }
      else base.Refresh();
    }

    public override async Task RefreshAsync()
    {
      if (this._SaveState == EnumSaveState.INSERTED)
      {
        this._ProductPropertyRefinement = null;
        this._Property = null;
        this._PropertyTextValue = null;
      }
      else await base.RefreshAsync();
    }

    /// <summary>
    /// Static, so one dictionary is shared by every instance of this type and returned to the base
    /// class by getWriteInPropertyTable.
    /// </summary>
    private static ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new ConcurrentDictionary<string, bool>();
    protected override ConcurrentDictionary<string, bool> getWriteInPropertyTable()
    {
      return _canWriteInPropertyTable;
    }

    private static string _primaryKeyLabelLower = null;

    /// <summary>
    /// Computes the lower-cased primary key label once and reuses it for every instance; if the
    /// base returns null or empty, it is computed again on the next call.
    /// </summary>
    protected override string GetPrimaryKeyLabelLower()
    {
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
      else
      {
        _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
        return _primaryKeyLabelLower;
      }
    }
  }
}
