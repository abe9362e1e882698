/*
 * Holds one code that belongs to a product, with flags and timestamps for when it was added,
 * disabled, reserved and used. Every getter except the ID calls CheckAttributes before reading
 * _Attributes, and every setter goes through the base SetAttrribute. The related Product and
 * OrderedProduct are resolved on first access from their stored IDs and cached in fields;
 * assigning them rewrites the stored ID. The internal constructor either loads the code by product
 * ID and code text or builds an unsaved record marked INSERTED.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
  public class CodeInProduct : BaseBusinessObject {
    /// <summary>
    /// Cached Product, filled from IDProduct by the Product getter and reused on later reads.
    /// </summary>
    private Product _Product;
    private OrderedProduct _OrderedProduct;
    #region Vlastnosti
    public Int64 IDCodeInProduct { get { return _Attributes.IDCodeInProduct; } }
    public string Code { get { CheckAttributes("Code"); return _Attributes.Code; } }
    public Int32 IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }
    public Int32 IDOrderedProduct { get { CheckAttributes("IDOrderedProduct"); return _Attributes.IDOrderedProduct; }
      set { _Attributes.IDOrderedProduct = SetAttrribute(ref _Attributes.IDOrderedProduct, value); } }
    public bool IsDisabled { get { CheckAttributes("IsDisabled"); return _Attributes.IsDisabled;}
      set { _Attributes.IsDisabled = SetAttrribute(ref _Attributes.IsDisabled, value);} }
    public DateTime DisabledOn { get{CheckAttributes("DisabledOn"); return _Attributes.DisabledOn;}
      set { _Attributes.DisabledOn = SetAttrribute(ref _Attributes.DisabledOn, value);}}
    public bool IsReserved { get{CheckAttributes("IsReserved"); return _Attributes.IsReserved;}
      set { _Attributes.IsReserved = SetAttrribute(ref _Attributes.IsReserved, value);}}
    public DateTime ReservedOn { get { CheckAttributes("ReservedOn"); return _Attributes.ReservedOn;}
      set { _Attributes.ReservedOn = SetAttrribute(ref _Attributes.ReservedOn, value);}}
    public bool IsUsed { get {CheckAttributes("IsUsed"); return _Attributes.IsUsed;}
      set { _Attributes.IsUsed = SetAttrribute(ref _Attributes.IsUsed, value);} }
    public DateTime UsedOn { get {CheckAttributes("UsedOn"); return _Attributes.UsedOn;}
      set { _Attributes.UsedOn = SetAttrribute(ref _Attributes.UsedOn, value); }}
    public DateTime AddedOn { get { CheckAttributes("AddedOn"); return _Attributes.AddedOn; } 
      set { _Attributes.AddedOn = SetAttrribute(ref _Attributes.AddedOn, value);} }

    // --- udaje z jinych tabulek ----
    public Product Product { get { return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);} 
      // Assigning null stores Int32.MinValue, the value this code uses for an unset ID.
      internal set { _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, (value != null) ? value.IDProduct : Int32.MinValue); } }
    public OrderedProduct OrderedProduct { get { return _OrderedProduct = (OrderedProduct)GetPropertyValue("OrderedProduct", _OrderedProduct,IDOrderedProduct); }
      internal set { _OrderedProduct = (OrderedProduct)SetProperty(_OrderedProduct, value, ref _Attributes.IDOrderedProduct, (value != null) ? value.IDOrderedProduct : Int32.MinValue); } }
    #endregion
    /// <summary>
    /// Backing values for all persisted properties; the Attributes override hands this same
    /// instance to the base class.
    /// </summary>
    CodeInProductAttributes _Attributes = new CodeInProductAttributes();
    #region Konstruktor
    public CodeInProduct(BusinessCore inBusinessCore, Int64 PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
    public CodeInProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
    public CodeInProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    public CodeInProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
    /// <summary>
    /// Static, so one cached label is shared by every CodeInProduct instance.
    /// </summary>
    static string _primaryKeyLabelLower;
    internal CodeInProduct(BusinessCore inBusinessCore, Product inProduct, string code, bool CreateNewIfNotExists)
      : base(inBusinessCore) {
      // A null product or an empty code is rejected before any database lookup.
      if (inProduct == null || string.IsNullOrEmpty(code)) throw new Misc.Exceptions.ENullObject();
      // Only a product that already has an ID can own a stored code, so only then is the pair
      // intIDProduct/strCode looked up; a product still at Int32.MinValue goes straight to
      // creation or to EObjectNotInserted.
      if (inProduct.IDProduct != Int32.MinValue) {
        string[] c = new string[] { "intIDProduct", "strCode" };
        object[] v = new object[] { inProduct.IDProduct, code };
        // When no row matches, a new record is built if creation is allowed; otherwise the
        // not-found exception is rethrown to the caller.
        try { LoadByForeignKeys(c, v); }
        catch (EdbItmNotExists) { if (CreateNewIfNotExists) CreateNew(inProduct, code); else throw; }
      }
      else if (CreateNewIfNotExists) CreateNew(inProduct, code);
      else throw new EObjectNotInserted();
    }
    /// <summary>
    /// Builds an unsaved code in memory; IDProduct is copied from the product, so it stays
    /// Int32.MinValue while the product itself has no ID.
    /// </summary>
    private void CreateNew(Product inProduct,string code) {
      _Product = inProduct;
      _Attributes.IDProduct = _Product.IDProduct;
      _Attributes.Code = code;
      // Local time, which SelectAddedAfter in the collection later compares against.
      _Attributes.AddedOn = DateTime.Now;
      
      _SaveState = EnumSaveState.INSERTED;
    }
    #endregion
    #region Ulozeni objektu
    protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes { get { return _Attributes; } }
    #endregion

    protected override string GetPrimaryKeyLabelLower() {
      // An empty cached label counts as not cached, so the base value is fetched again in that
      // case.
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
      return _primaryKeyLabelLower;
    }
  }
}
