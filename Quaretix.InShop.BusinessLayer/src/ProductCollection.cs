/*
 * Defines product collections that narrow their result set by adding, updating or removing
 * conditions in filter trees. Most filter properties on ProductCollection write each condition
 * twice, once into ViewFilter.FilterRoot and once into DynamicSql.FilterRoot, so that both trees
 * carry the same conditions. Subclasses either only forward constructors or add price lookups and
 * cache clearing. Related business objects (amount price lists, assemblies) keep their column
 * values in attribute objects and resolve linked Product or PriceList objects from stored IDs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

using Quaretix.InShop.MicroCore;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer {
  /// <summary>
  /// Base product collection whose public properties act as filter switches: setting one edits the
  /// shared filter trees inherited from BasicCollection, and the stored backing field only echoes
  /// the last value set.
  /// </summary>
  public class ProductCollection: BasicCollection {
    public ProductCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name) {
    }


    public ProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name,Owner) {
    }

    public ProductCollection(BasicCollection ParentCollection) : base(ParentCollection) { }
    

    SubQueryPageCollection queryCollectionLang = null;

    /// <summary>
    /// The ud-prefixed members are aliases with the same underlying values, so udName and name, for
    /// example, select the same case in setUnpreparedFilter.
    /// </summary>
    public enum EnumUnpreparedType : int {
      all,
      name,
      description,
      picture,
      price,
      udAll = all, udName = name, udDescription = description, udPicture = picture, udPrice = price
    }

    /// <summary>
    /// int.MinValue marks that no query language has been chosen.
    /// </summary>
    private int _IDQueryLanguage = int.MinValue;
    private int? _MaxUsedPriceListsCount;

    public int IDQueryLanguage {
      get {
        return _IDQueryLanguage;
      }
      set {
        _IDQueryLanguage = value;
      }
    }
    
    /// <summary>
    /// Created on first access and reused afterwards; the subcollection is linked to this
    /// collection through the "IDProduct" column.
    /// </summary>
    public SubQueryPageCollection QueryCollectionLang {
      get {
        if(queryCollectionLang == null)
          queryCollectionLang = new SubQueryPageCollection(this, typeof(ProductBaseLangAttrsCollectionForProduct), "IDProduct");
        return queryCollectionLang;
      }
    }

    Int32 ProductLangID = Int32.MinValue;
    SubQueryPageCollection _ProductLangAttrs = null;
    
    public SubQueryPageCollection GetProductLangs(int IDProduct) {
      
      if (_ProductLangAttrs != null && ProductLangID == IDProduct) {
        return _ProductLangAttrs;
      }
      // Builds a new subcollection over ProductBaseLangAttrsCollection and restricts its own
      // DynamicSql to rows whose IDProduct equals the argument, so each call for another product
      // gets its own filter.
      _ProductLangAttrs = new SubQueryPageCollection(this, typeof(ProductBaseLangAttrsCollection), "IDProduct");
      WhereFilterValue fv = _ProductLangAttrs.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProduct"));
      fv.Value = IDProduct;
      fv.CompareOperator = EnumCompareOperator.eq;
      return _ProductLangAttrs;
    }

    /// <summary>
    /// Each call returns a new subcollection joined on "idproduct"; callers that need the same
    /// instance twice must keep it themselves.
    /// </summary>
    public SubQueryPageCollection GetProperties() {
      return new SubQueryPageCollection(this, typeof(ProductPropertyRefinementCollection), "idproduct");
    }

    public SubQueryPageCollection GetComponents() {
      return new SubQueryPageCollection(this, typeof(SelectedComponentCollection), "idproduct");
    }

    void ReadProductProperties(int PageID) {
      
    }

    Quaretix.InShop.BusinessLayer.DynSql.DynSql GetDynamicSql(Type CollectionType, string Name, int[] PrimaryKeys) {
      // Builds the SQL generator from the collection type's short name, the session account,
      // Int32.MinValue for the fourth argument and the active language ID, falling back to 0 when
      // no language is active.
      return new Quaretix.InShop.BusinessLayer.DynSql.DynSql(_BusinessCore.Config,
            CollectionType.Name,
            this._BusinessCore.UserSession.IDAccount,
            System.Int32.MinValue,
            this._BusinessCore.ActiveLanguage == null ? 0 : this._BusinessCore.ActiveLanguage.IDLanguage);
    }


    String _StartsWith = String.Empty;

    /// <summary>
    /// A non-empty value becomes a prefix match: "ab" is stored as the LIKE value "ab%". An
    /// existing LIKE condition on ProductName is reused rather than duplicated, and null or empty
    /// removes it from both trees.
    /// </summary>
    public string StartsWith {
      get {
        return _StartsWith;
      }
      set {
        WhereFilterValue fv;
        // Both checks are needed because null and String.Empty are each treated as "no filter".
        if (value != String.Empty && value != null) {
          if ((fv = ViewFilter.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.like)) == null)
            fv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductName"));
          fv.CompareOperator = EnumCompareOperator.like;
          fv.Value = value + "%";
          if ((fv = DynamicSql.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.like)) == null)
            fv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductName"));
          fv.CompareOperator = EnumCompareOperator.like;
          fv.Value = value + "%";
        }
        else {
          if ((fv = ViewFilter.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.like)) != null)
            ViewFilter.FilterRoot.RemoveFilterValue(fv);
          if ((fv = DynamicSql.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.like)) != null)
            DynamicSql.FilterRoot.RemoveFilterValue(fv);
        }
        _StartsWith = value;
      }
    }

    String _CatNumStartsWith = String.Empty;

    /// <summary>
    /// Works like StartsWith but on ProductCatalogueNumber, so both prefix filters can be active
    /// together in the same trees.
    /// </summary>
    public string CatalogueNumberStartsWith {
      get {
        return _CatNumStartsWith;
      }
      set {
        WhereFilterValue fv;
        if (value != String.Empty && value != null) {
          if ((fv = ViewFilter.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.like)) == null)
            fv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductCatalogueNumber"));
          fv.CompareOperator = EnumCompareOperator.like;
          fv.Value = value + "%";
          if ((fv = DynamicSql.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.like)) == null)
            fv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductCatalogueNumber"));
          fv.CompareOperator = EnumCompareOperator.like;
          fv.Value = value + "%";
        }
        else {
          if ((fv = ViewFilter.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.like)) != null)
            ViewFilter.FilterRoot.RemoveFilterValue(fv);
          if ((fv = DynamicSql.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.like)) != null)
            DynamicSql.FilterRoot.RemoveFilterValue(fv);
        }
        _CatNumStartsWith = value;
      }
    }

    private bool _ShowUnSorted = false;

    /// <summary>
    /// True adds an IS NULL condition on the "UnSorted" constraint to both trees; the empty string
    /// is stored only because the condition needs no comparison value. False removes that condition
    /// if present.
    /// </summary>
    public bool ShowUnSorted {
      get {
        return _ShowUnSorted;
      }
      set {
        WhereFilterValue fv;
        if (value) {
          if ((fv = ViewFilter.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.isnull)) == null)
            fv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("UnSorted"));
          fv.CompareOperator = EnumCompareOperator.isnull;
          fv.Value = string.Empty;
          if ((fv = DynamicSql.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.isnull)) == null)
            fv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("UnSorted"));
          fv.CompareOperator = EnumCompareOperator.isnull;
          fv.Value = string.Empty;
        }
        else {
          if ((fv = ViewFilter.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.isnull)) != null)
            ViewFilter.FilterRoot.RemoveFilterValue(fv);
          if ((fv = DynamicSql.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.isnull)) != null)
            DynamicSql.FilterRoot.RemoveFilterValue(fv);
        }
        _ShowUnSorted = value;
      }
    }

    private bool _ShowChangedAndNotSent = false;

    /// <summary>
    /// Delegates to the inherited setOrFilterCondition with the two constraint names, passing true
    /// as the value when switched on and null when switched off.
    /// </summary>
    public bool ShowChangedAndNotSent {
      get {
        return _ShowChangedAndNotSent;
      }
      set {
        if (value)
          setOrFilterCondition("IsChangedAndNotSend", "IsPartiallyChangedAndNotSend", true);
        else
          setOrFilterCondition("IsChangedAndNotSend", "IsPartiallyChangedAndNotSend", null);
        _ShowChangedAndNotSent = value;
      }
    }

    /// <summary>
    /// A value applies "UsedPriceListsCount &lt;= value", so 0 keeps products used in no price
    /// list; null removes the condition through removeFilterCondition.
    /// </summary>
    public int? MaxUsedPriceListsCount {
      get {
        return _MaxUsedPriceListsCount;
      }
      set {
        _MaxUsedPriceListsCount = value;
        if (_MaxUsedPriceListsCount.HasValue) {
          setFilterCondition("UsedPriceListsCount", _MaxUsedPriceListsCount.Value, EnumCompareOperator.le);
        } else removeFilterCondition("UsedPriceListsCount");
      }
    }

    /// <summary>
    /// Read only when UnpreparedOnly is set, so it must be assigned before UnpreparedOnly; changing
    /// it afterwards does not rebuild the filter until UnpreparedOnly is set again.
    /// </summary>
    public EnumUnpreparedType UnpreparedType { get; set; }

    bool _UnpreparedOnly = false;

    /// <summary>
    /// Each set first finds and removes the OR group that holds the unprepared conditions in both
    /// trees, then, only when true, creates a fresh OR group in each and fills it according to
    /// UnpreparedType. Setting true twice therefore replaces the group instead of stacking a second
    /// one.
    /// </summary>
    public bool UnpreparedOnly {
      get {
        return _UnpreparedOnly;
      }
      set {
        string[] constraints = "IsNameMissing;IsDescriptionMissing;IsPictureMissing;IsPriceMissing;UsedPriceListsCount".Split(';');
        // The group is located through any of the listed constraints applied with "=", which is
        // how setUnpreparedFilter adds them.
        FilterBindOperator bindInConfig = findBindForConstraints(DynamicSql.FilterRoot, constraints);
        FilterBindOperator bindInView = findBindForConstraints(ViewFilter.FilterRoot, constraints);
        if (bindInConfig != null) {
          DynamicSql.FilterRoot.RemoveFilterOperator(bindInConfig);
          bindInConfig = null;
        }
        if (bindInView != null) {
          ViewFilter.FilterRoot.RemoveFilterOperator(bindInView);
          bindInView = null;
        }


        if (value) {
          if (bindInConfig == null) {
            bindInConfig = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
          }

          if (bindInView == null) {
            bindInView = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
          }

          setUnpreparedFilter(bindInConfig, UnpreparedType);
          setUnpreparedFilter(bindInView, UnpreparedType);

        }
        _UnpreparedOnly = value;
      }
    }

    /// <summary>
    /// Adds "constraint = 1" for the chosen missing-data flag to the given group; for example price
    /// adds only IsPriceMissing = 1. The all case and any unlisted value recurse four times into
    /// the same OR group, so a product matches when any one of name, description, picture or price
    /// is missing.
    /// </summary>
    void setUnpreparedFilter(FilterBindOperator root, EnumUnpreparedType type) {
      BusinessConfig.ConstraintDef cnsDef;
      WhereFilterValue fv;

      switch (type) {
        case EnumUnpreparedType.name:
          cnsDef = _BusinessCore.Config.GetConstraint("IsNameMissing");
          fv = root.AddFilterValue(cnsDef);
          fv.CompareOperator = EnumCompareOperator.eq;
          fv.Value = 1;
          break;
        case EnumUnpreparedType.description:
          cnsDef = _BusinessCore.Config.GetConstraint("IsDescriptionMissing");
          fv = root.AddFilterValue(cnsDef);
          fv.CompareOperator = EnumCompareOperator.eq;
          fv.Value = 1;
          break;
        case EnumUnpreparedType.picture:
          cnsDef = _BusinessCore.Config.GetConstraint("IsPictureMissing");
          fv = root.AddFilterValue(cnsDef);
          fv.CompareOperator = EnumCompareOperator.eq;
          fv.Value = 1;
          break;
        case EnumUnpreparedType.price:
          cnsDef = _BusinessCore.Config.GetConstraint("IsPriceMissing");
          fv = root.AddFilterValue(cnsDef);
          fv.CompareOperator = EnumCompareOperator.eq;
          fv.Value = 1;
          break;
        case EnumUnpreparedType.all:
        default:
          setUnpreparedFilter(root, EnumUnpreparedType.name);
          setUnpreparedFilter(root, EnumUnpreparedType.description);
          setUnpreparedFilter(root, EnumUnpreparedType.picture);
          setUnpreparedFilter(root, EnumUnpreparedType.price);
          break;
      }
    }

    /// <summary>
    /// Returns the group holding the first constraint found applied with "=", checked in array
    /// order, or null when none of them is applied.
    /// </summary>
    FilterBindOperator findBindForConstraints(FilterRoot filterRoot, string[] constraints) {
      WhereFilterValue wFilterValue;
      foreach (string s in constraints) {
        if ((wFilterValue = filterRoot.IsAppliedConstr(s, EnumCompareOperator.eq)) != null)
          return wFilterValue.Parent;
      }
      return null;
    }

    public String FlagsFilter {
      get {
        return _flagsFilter;
      }
      set {
        setFlagsFilter(value);
      }
    }

    string _flagsFilter = string.Empty;
    FilterBindOperator _flagsBind = null;
    FilterBindOperator _flagsViewBind = null;

    /// <summary>
    /// Rebuilds the flag filter from scratch: the previous OR groups are removed from both trees,
    /// then the comma-separated input is lowercased and split without trimming, so "Sale,Hidden"
    /// matches sale and hidden but " hidden" with a leading space matches nothing.
    /// </summary>
    void setFlagsFilter(string flags) {
      string[] flgs = null;
      if (_flagsBind != null)
        DynamicSql.FilterRoot.RemoveFilterOperator(_flagsBind);
      if (_flagsViewBind != null)
        ViewFilter.FilterRoot.RemoveFilterOperator(_flagsViewBind);
      if (!string.IsNullOrEmpty(flags))
        flgs = flags.ToLower().Split(',');
      else flgs = new string[0];
      // Only these seventeen names are recognised; anything else in the input is ignored.
      string[] cnstrs = "action;tip;sale;isnew;preparing;hidden;pricehidden;sign1;sign2;sign3;sign4;sign5;sign6;sign7;sign8;sign9;sign10".Split(';');
      FilterBindOperator bind = null;
      FilterBindOperator viewBind = null;
      for (int i = 0; i < cnstrs.Length; i++) {
        string prop = cnstrs[i];
        bool flagExists = Array.IndexOf(flgs, prop) >= 0 ;

        // A name is looked up as a constraint directly and then with a "Product" prefix; for
        // "sale" that is "sale" and then "Productsale". Names with neither constraint are skipped.
        BusinessConfig.ConstraintDef cnsDef = _BusinessCore.Config.GetConstraint(prop);
        
        if (cnsDef == null)
          cnsDef = _BusinessCore.Config.GetConstraint("Product" + prop);
        if (cnsDef != null) {
          BusinessConfig.WhereConstraint wCons = new WhereConstraint();
          wCons.Constraint = cnsDef.Name;
          wCons.Operator = "=";
          // The OR groups are created lazily on the first flag present, so a product matches when
          // any requested flag equals 1. FindExactWhereValue guards against adding the same
          // condition twice.
          if (flagExists) {
            if (bind == null)
              bind = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
            if (viewBind == null)
              viewBind = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);

            WhereFilterValue fValue = bind.FindExactWhereValue(wCons, 1);
            if (fValue == null) {
              fValue = bind.AddFilterValue(cnsDef);
              fValue.Value = 1;
              fValue.CompareOperator = EnumCompareOperator.eq;
            }

            fValue = viewBind.FindExactWhereValue(wCons, 1);
            if (fValue == null) {
              fValue = viewBind.AddFilterValue(cnsDef);
              fValue.Value = 1;
              fValue.CompareOperator = EnumCompareOperator.eq;
            }
          }
          else {
            // Only groups created earlier in this same call can be non-null here, since the old
            // groups were removed at the start.
            if (bind != null) {
              WhereFilterValue wValue = bind.FindExactWhereValue(wCons, 1);
              if(wValue != null)
              bind.RemoveFilterValue(wValue);
            }
            if (viewBind != null) {
              WhereFilterValue wValue = viewBind.FindExactWhereValue(wCons, 1);
              if(wValue != null)
              viewBind.RemoveFilterValue(wValue);
            }
          }

        }
      }
      // The new groups are kept so the next call can remove them before building the replacements.
      _flagsBind = bind;
      _flagsViewBind = viewBind;
    }

    
    /// <summary>
    /// The loaded object is cast to Product, so an object of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public async Task<Product> GetProductAsync(int i) {
      return (Product) await GetObjectAsync(i);
    }
  }

  /// <summary>
  /// Adds no members; all three constructors forward unchanged to ProductCollection.
  /// </summary>
  public class SearchProductCollection : ProductCollection {


    public SearchProductCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore,Name) {
    }

    public SearchProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
      : base(inpBussinessCore, Name, Owner) {
    }

    public SearchProductCollection(BasicCollection ParentCollection)
      : base(ParentCollection) { }
     

  }


  public class ProductCollectionInLevel : ProductCollection {

    public ProductCollectionInLevel(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore,Name, Owner) {

    }

    public ProductCollectionInLevel(BasicCollection ParentCollection) : base(ParentCollection) { }

    private PriceCollection _EndPrices = null;
    int IDCurrencyForEndPrice = Int32.MinValue;

    /// <summary>
    /// Builds a ProductPricesForLevel collection owned by this collection's parent object when none
    /// exists yet or the currency differs from IDCurrencyForEndPrice, and filters it to
    /// IDSelectedCurrency equal to the argument. The OnlyEndPrices constraint is added with no
    /// operator or value set here.
    /// </summary>
    public PriceCollection GetEndPrices(int IDCurrency) {
      if (_EndPrices == null || IDCurrency != IDCurrencyForEndPrice) {
        _EndPrices = new ProductPricesForLevel(_BusinessCore, "ProductPricesForLevel", this.ParentObject);
        WhereFilterValue fv = _EndPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDSelectedCurrency"));
        fv.CompareOperator = EnumCompareOperator.eq;
        fv.Value = IDCurrency;
        fv = _EndPrices.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("OnlyEndPrices"));
      }
      return _EndPrices;
    }

    public override void Refresh() {
      
      // Cache entries for these five related types are dropped before base.Refresh runs, so that
      // is done before the collection reloads; removal is keyed by each type's full name.
      BasicCollection.RemoveFromCacheBySubitemType(typeof(VATRate).ToString(), _BusinessCore);
      BasicCollection.RemoveFromCacheBySubitemType(typeof(CountryVATRate).ToString(), _BusinessCore);
      BasicCollection.RemoveFromCacheBySubitemType(typeof(Price).ToString(), _BusinessCore);
      BasicCollection.RemoveFromCacheBySubitemType(typeof(Inlevels).ToString(), _BusinessCore);
      BasicCollection.RemoveFromCacheBySubitemType(typeof(ProductBaseLangAttrs).ToString(), _BusinessCore);
      
      base.Refresh();

    }

  }

  /// <summary>
  /// Adds no members; both constructors forward unchanged to ProductCollection.
  /// </summary>
  public class DeletedProductCollection : ProductCollection {

    public DeletedProductCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore,Name) {

    }

    public DeletedProductCollection(BasicCollection ParentCollection)
      : base(ParentCollection) { }
  }

  /// <summary>
  /// Adds no members; both constructors forward unchanged to ProductCollection.
  /// </summary>
  public class BestSellingProductCollection : ProductCollection {

    public BestSellingProductCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore,Name) {

    }

    public BestSellingProductCollection(BasicCollection ParentCollection)
      : base(ParentCollection) { }
  }

  /// <summary>
  /// IDRow serves as the primary key through GetPrimaryKey and SetPrimaryKey; the Int32.MinValue
  /// defaults mark fields not yet filled, including MinimumAmount, whose double holds that integer
  /// value.
  /// </summary>
  public class ProductAmountPriceListAttributes : BaseAttributes {
    public override int GetPrimaryKey() {
      return this.IDRow;
    }

    public override void SetPrimaryKey(int Value) {
      this.IDRow = Value;
    }

    public int IDRow = Int32.MinValue;
    public string Description = String.Empty;
    public double MinimumAmount = Int32.MinValue;
    public int IDProduct = Int32.MinValue;
    public int IDPriceList = Int32.MinValue;

    public ProductAmountPriceListAttributes() {
      
    }
  }

  /// <summary>
  /// Each property except IDRow calls CheckAttributes with its own name before reading, and setters
  /// go through SetAttrribute, which returns the value stored back into the attribute field.
  /// </summary>
  public class ProductAmountPriceList : BaseBusinessObject {
    ProductAmountPriceListAttributes _Attributes = new ProductAmountPriceListAttributes();

    public int IDRow {
      get {
        return this._Attributes.IDRow;
      }
    }

    


    public string Description {
      get {
        CheckAttributes("Description");
        return this._Attributes.Description;
      }
      set {
        this._Attributes.Description = SetAttrribute(ref this._Attributes.Description, value);
      }
    }

    public double MinimumAmount {
      get {
        CheckAttributes("MinimumAmount");
        return this._Attributes.MinimumAmount;
      }
      set {
        this._Attributes.MinimumAmount = SetAttrribute(ref this._Attributes.MinimumAmount, value);
      }
    }

    public int IDProduct {
      get {
        CheckAttributes("IDProduct");
        return this._Attributes.IDProduct;
      }
    }

    public int IDPriceList {
      get {
        CheckAttributes("IDPriceList");
        return this._Attributes.IDPriceList;
      }
    }

    Product _Product = null;

    public Product Product {
      get {
        // Resolves the linked product from IDProduct, passing the cached instance in and keeping
        // whatever comes back.
        return this._Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
      }
      set {
        // Assigning also writes the product's ID into the attributes through the ref argument, or
        // Int32.MinValue when the value is null.
        this._Product = (Product)SetProperty(this._Product, value, ref this._Attributes.IDProduct, value==null?Int32.MinValue:value.IDProduct);
      }
    }

    PriceList _PriceList;

    public PriceList PriceList {
      get {
        return this._PriceList = (PriceList)GetPropertyValue("PriceList", _PriceList, IDPriceList);
      }
      set {
        // Same pattern as Product: the price list's IDPriceList, or Int32.MinValue for null, is
        // written into the attributes.
        this._PriceList = (PriceList)SetProperty(this._PriceList, value, ref this._Attributes.IDPriceList, value==null?Int32.MinValue:value.IDPriceList);
      }
    }

    public ProductAmountPriceList(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore,PrimaryKey) {

    }

    public ProductAmountPriceList(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property) {

    }

    public ProductAmountPriceList(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) {

    }

    
  }

  public class ProductAmountPriceListCollection : BasicCollection {

    public ProductAmountPriceListCollection() {

    }
  }

  /// <summary>
  /// Keeps its column values in a ProductAssemblyAttributes object from MicroCore; IDRow is read
  /// without a CheckAttributes call.
  /// </summary>
  public class ProductAssembly : BaseBusinessObject {

    Quaretix.InShop.MicroCore.Catalogue.Products.ProductAssemblyAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Products.ProductAssemblyAttributes();

    public int IDRow { get { return this._Attributes.IDRow; } }

    public bool CanChooseFromAllParts { get { CheckAttributes("CanChooseFromAllParts"); return _Attributes.CanChooseFromAllParts; } set { _Attributes.CanChooseFromAllParts = SetAttrribute(ref _Attributes.CanChooseFromAllParts,value); } }

    public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }

    Product _Product;

    public Product Product {
      get {
        return this._Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
      }
      // Only code in the same assembly may relink the product; the ID written for null is
      // int.MinValue.
      internal set {
        this._Product = (Product)SetProperty(this._Product, value, ref this._Attributes.IDProduct, value == null ? int.MinValue : value.IDProduct);
      }
    }
  }

  /// <summary>
  /// Kolekce s assemblies pro konkretní produkt
  /// </summary>
  public class ProductAssemblyCollection : ProductCollection {

    /// <summary>
    /// The constructor that takes an owner is protected, so only subclasses can create an assembly
    /// collection bound to an owning object.
    /// </summary>
    public ProductAssemblyCollection(BusinessCore core, string name) : base(core, name) { }

    public ProductAssemblyCollection(BasicCollection parentCollection) : base(parentCollection) { }

    protected ProductAssemblyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }


  }

  /// <summary>
  /// Exposes the owner constructor publicly but narrows the owner to a Product, which is passed up
  /// as the owning BaseBusinessObject.
  /// </summary>
  public class ProductAssemblyCollectionForProductAsComponent : ProductAssemblyCollection {
 

    public ProductAssemblyCollectionForProductAsComponent(BusinessCore core, string name) : base(core, name) { }

    public ProductAssemblyCollectionForProductAsComponent(BasicCollection parentCollection) : base(parentCollection) { }

    public ProductAssemblyCollectionForProductAsComponent(BusinessCore inpBussinessCore, string inpName, Product Owner) : base(inpBussinessCore, inpName, Owner) { }


  }
}
