/*
 * Maps object IDs to product counts. ProductCountForObject exposes a row's ID and ProductCount.
 * When the collection is built from a product search collection, it copies the parent's filters,
 * arguments, language and owner into its own query, so the counts follow the same search.
 * GetCountForObject builds a dictionary from the loaded rows on its first call and answers later
 * lookups from it, returning 0 for IDs without a row. The manufacturer subclass only turns on
 * combined property keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer {
  public class ProductCountForObjectAttributes : Quaretix.InShop.MicroCore.BaseAttributes {
    public override int GetPrimaryKey() {
      return ID;
    }
    public override void SetPrimaryKey(int Value) {
      ID = Value;
    }

    public int ID = Int32.MinValue;
    public int ProductCount = Int32.MinValue;

    public ProductCountForObjectAttributes() {
    }
  }

  public class ProductCountForObject : BaseBusinessObject {
    protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes {
      get {
        return _Attributes;
      }
    }

    ProductCountForObjectAttributes _Attributes = new ProductCountForObjectAttributes();

    [ExchangeAttrs(true)]
    public int ID {
      get {
        return _Attributes.ID;
      }
    }

    public int ProductCount {
      get {
        CheckAttributes("ProductCount");
        return _Attributes.ProductCount;
      }
      set {
        _Attributes.ProductCount = SetAttrribute<int>(ref _Attributes.ProductCount, value);
      }
    }

    public ProductCountForObject(BusinessCore inBusinessCore, int PrimaryKey)
      : base(inBusinessCore, PrimaryKey) {
    }
    public ProductCountForObject(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property) {
    }

  }

  public abstract class ProductCountForObjectCollection : BasicCollection {
    Dictionary<int, int> _table;

    public ProductCountForObjectCollection(BusinessCore businessCore, string Name) : base(businessCore, Name) { }
    public ProductCountForObjectCollection(BasicCollection parentCollection) : base(parentCollection) { }
    /// <summary>
    /// Uses copies of the parent's filter roots, so this query can differ without altering the
    /// parent's view filter; the inner root may be null. Field selection and ordering start empty.
    /// </summary>
    public ProductCountForObjectCollection(SearchSelectedProductCollection parentCollection)
      : base(parentCollection.BusinessCore, "ProductCountsForObjectCollection") {

      FilterRoot filterRoot = parentCollection.ViewFilter.FilterRoot.Copy();
      FilterRoot innerFilterRoot = parentCollection.ViewFilter.InnerFilterRoot != null ? parentCollection.ViewFilter.InnerFilterRoot.Copy() : null;
      FilterRoot paramFilterRoot = parentCollection.ViewFilter.ParamFilterRoot.Copy();
      SelectedFields selectedFields = new SelectedFields();
      OrderingSet orderingSet = new OrderingSet();

      _DynamicSql = new Quaretix.InShop.BusinessLayer.DynSql.DynSql(this._BusinessCore.Config, _Config.Name,
        _BusinessCore.UserSession.IDAccount, 0,
        _BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage,
        filterRoot,
        paramFilterRoot,
        innerFilterRoot,
        orderingSet,
        selectedFields);

      _DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
      _DynamicSql.ForCurrentLang = parentCollection.ViewFilter.ForCurrentLang;
      DynamicSql.ForExchange = _BusinessCore.ForExchange;
      DynamicSql.ServerMode = _BusinessCore.ServerMode;
      DynamicSql.ExchangeID = _BusinessCore.ExchangeID;
      DynamicSql.ExportMode = _BusinessCore.ExportMode;
      DynamicSql.ClientID = _BusinessCore.ClientID;
      DynamicSql.InArgs = parentCollection.DynamicSql.InArgs;
      this.ParamsSearchInAllGroup = parentCollection.ParamsSearchInAllGroup;
      DynamicSql.OnChangedAttrs += new Quaretix.InShop.BusinessLayer.DynSql.DynSql.ChangeAttrs(ChangeConditions);

      // Without a parent object, IDOwner keeps its default.
      if (parentCollection.ParentObject != null)
        DynamicSql.IDOwner = parentCollection.ParentObject.PrimaryKey;

      _Filter = new Filter(orderingSet.Copy(),
        filterRoot.Copy(),
        paramFilterRoot.Copy(),
        selectedFields.Copy());

      _Filter.ForCurrentLang = _DynamicSql.ForCurrentLang;

      _ParentCollection = parentCollection;


    }

    /// <summary>
    /// The table is filled once, from the rows present at the first call, so rows loaded afterwards
    /// are not seen by later lookups.
    /// </summary>
    public int GetCountForObject(int PrimaryKey) {
      if (_table == null)
        fillTable();
      if (_table.ContainsKey(PrimaryKey)) {
        return _table[PrimaryKey];
      } else {
        return 0;
      }

    }

    void fillTable() {
      // A duplicate ID raises ArgumentException, which is swallowed, so the first row's count for
      // that ID wins.
      _table = new Dictionary<int, int>(this.Count);
      for (int i = 0; i < Count; i++) {
        var item = this[i];
        ProductCountForObject data = item as ProductCountForObject;
        try {
          _table.Add(data.ID, data.ProductCount);
        } catch (ArgumentException) {
          //continue
        }
      }
    }

  }

  public class ProductCountForManufacturerCollection : ProductCountForObjectCollection {
    public ProductCountForManufacturerCollection(BusinessCore businessCore, string Name) : base(businessCore, Name) { }
    public ProductCountForManufacturerCollection(BasicCollection parentCollection) : base(parentCollection) { }
    public ProductCountForManufacturerCollection(SearchSelectedProductCollection parentCollection) : base(parentCollection) { }
    protected override bool IsCombinedPropertyKeySupported() {
      return true;
    }
  }
}
