/*
 * Records a code issued for an ordered product line, either linked to a stored CodeInProduct or
 * holding free code text, together with whether and when it was sent. OrderedProductCodeAttributes
 * holds the persisted values under a 64-bit primary key. The two internal constructors look up an
 * existing record by foreign keys or build an unsaved one. Payment and free status are read from
 * the order reached through the ordered product. Saving also saves a linked CodeInProduct that has
 * been loaded or set.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {
  [Serializable]
  public class OrderedProductCodeAttributes : Quaretix.InShop.MicroCore.BaseAttributes {
    /// <summary>
    /// Tells the base layer to use the Int64 key through GetLongPrimaryKey and SetPrimaryKey.
    /// </summary>
    public override bool IsLongPrimaryKey
    {
      get { return true; }
    }

    /// <summary>
    /// Int32.MinValue marks an unset ID, including in the Int64 fields; the constructors test
    /// against this value.
    /// </summary>
    public Int64 IDOrderedProductCode = Int32.MinValue;
    public Int32 IDOrderedProduct = Int32.MinValue;
    public Int64 IDCodeInProduct = Int32.MinValue;
    public string Code = string.Empty;
    public bool WasSent = false;
    public DateTime SentOn = DBEngine.DATETIME_NULL_VALUE;

    public override Int64 GetLongPrimaryKey() {return IDOrderedProductCode;}
    public override void SetPrimaryKey(long Value) {IDOrderedProductCode= Value;}
  }

  public class OrderedProductCode : BaseBusinessObject {
    private OrderedProduct _OrderedProduct;
    private CodeInProduct _CodeInProduct;
    
    #region Vlastnosti
    [ExchangeAttrs(true)]
    public string Code {get{CheckAttributes("Code"); return _Attributes.Code;}}
    public Int64 IDOrderedProductCode { get { return _Attributes.IDOrderedProductCode; } }
    public Int32 IDOrderedProduct { get { CheckAttributes("IDOrderedProduct"); return _Attributes.IDOrderedProduct; } set { _Attributes.IDOrderedProduct = SetAttrribute(ref _Attributes.IDOrderedProduct, value); } }
    public Int64 IDCodeInProduct {get{ CheckAttributes("IDCodeInProduct");return _Attributes.IDCodeInProduct;}}
    public bool WasSent{get{CheckAttributes("WasSent");return _Attributes.WasSent;}set{_Attributes.WasSent=SetAttrribute(ref _Attributes.WasSent,value);}}
    public DateTime SentOn{get{CheckAttributes("SentOn");return _Attributes.SentOn;}set{_Attributes.SentOn=SetAttrribute(ref _Attributes.SentOn,value);}}

    public OrderedProduct OrderedProduct { get { return _OrderedProduct = (OrderedProduct)GetPropertyValue("OrderedProduct", _OrderedProduct, IDOrderedProduct); } 
      set { _OrderedProduct = (OrderedProduct)SetProperty(_OrderedProduct, value, ref _Attributes.IDOrderedProduct, value != null ? value.IDOrderedProduct : Int32.MinValue); } }
    public CodeInProduct CodeInProduct {get{return _CodeInProduct=(CodeInProduct)GetPropertyValue("CodeInProduct", _CodeInProduct, IDCodeInProduct);}
      // Private, so the link can be assigned only from inside this class; null stores the unset
      // marker Int32.MinValue.
      private set{_CodeInProduct=(CodeInProduct)SetProperty(_CodeInProduct,value,ref _Attributes.IDCodeInProduct,value != null ? value.IDCodeInProduct : Int32.MinValue);}}
    #endregion

    /// <summary>
    /// Backing values for all persisted properties, exposed to the base class through the
    /// Attributes override.
    /// </summary>
    OrderedProductCodeAttributes _Attributes = new OrderedProductCodeAttributes();

    #region Konstruktor
    public OrderedProductCode(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
    public OrderedProductCode(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    public OrderedProductCode(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

    public OrderedProductCode(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

    static string _primaryKeyLabelLower;

    /// <summary>
    /// Finds an existing code for the ordered item by its ID and the linked code. A new record is
    /// created only when CreateNewIfNotExists is set, and only for an ordered item and code that
    /// both have IDs.
    /// </summary>
    internal OrderedProductCode(BusinessCore inBusinessCore, OrderedProduct inOrderedProduct, CodeInProduct inCodeInProduct,bool CreateNewIfNotExists)
      : base(inBusinessCore) {

      if (inOrderedProduct == null || inCodeInProduct == null)
        throw new ENullObject();
      // A lookup by intIDOrderedProduct and intIDCodeInProduct runs only when both objects already
      // have IDs, because only then can a stored row exist.
      if (inOrderedProduct.IDOrderedProduct != Int32.MinValue && inCodeInProduct.IDCodeInProduct != Int32.MinValue) {
        string[] c = new string[] { "intIDOrderedProduct", "intIDCodeInProduct" };
        object[] v = new object[] { inOrderedProduct.IDOrderedProduct, inCodeInProduct.IDCodeInProduct };
        try { LoadByForeignKeys(c, v); }
        catch (EdbItmNotExists) { if (CreateNewIfNotExists) CreateNew(inOrderedProduct, inCodeInProduct); }
      }
      else if (CreateNewIfNotExists) CreateNew(inOrderedProduct, inCodeInProduct);
      else throw new EObjectNotInserted();
    }


    /// <summary>
    /// Same lookup-or-create flow as above, but it matches on the ordered line's ID and the code
    /// text, and a new record carries the text instead of a CodeInProduct link.
    /// </summary>
    internal OrderedProductCode(BusinessCore inBusinessCore, OrderedProduct inOrderedProduct, string aCode, bool CreateNewIfNotExists)
      : base(inBusinessCore) {

      if (inOrderedProduct == null || string.IsNullOrEmpty(aCode))
        throw new ENullObject();
      if (inOrderedProduct.IDOrderedProduct != Int32.MinValue && !string.IsNullOrEmpty(aCode)) {
        string[] c = new string[] { "intIDOrderedProduct", "strCode" };
        object[] v = new object[] { inOrderedProduct.IDOrderedProduct, aCode };
        try { LoadByForeignKeys(c, v); }
        catch (EdbItmNotExists) { if (CreateNewIfNotExists) CreateNew(inOrderedProduct, aCode); }
      }
      else if (CreateNewIfNotExists) CreateNew(inOrderedProduct, aCode);
      else throw new EObjectNotInserted();
    }


    /// <summary>
    /// Links both objects and copies their IDs; Code keeps its default empty value.
    /// </summary>
    private void CreateNew(OrderedProduct inOrderedProduct, CodeInProduct codeInProduct) {
      _OrderedProduct = inOrderedProduct;
      _CodeInProduct = codeInProduct;
      _Attributes.IDOrderedProduct = _OrderedProduct.IDOrderedProduct;
      _Attributes.IDCodeInProduct = _CodeInProduct.IDCodeInProduct;
      _SaveState = EnumSaveState.INSERTED;
    }

    /// <summary>
    /// Clears any CodeInProduct link, so IDCodeInProduct keeps its unset value and SaveAttrs saves
    /// no linked code.
    /// </summary>
    private void CreateNew(OrderedProduct inOrderedProduct, string aCode) {
      _OrderedProduct = inOrderedProduct;
      _CodeInProduct = null;
      _Attributes.IDOrderedProduct = _OrderedProduct.IDOrderedProduct;
      _Attributes.Code = aCode;
      _SaveState = EnumSaveState.INSERTED;
    }

    #endregion

    #region Ulozeni objektu
    protected override BaseAttributes Attributes { get { return _Attributes; } }
    #endregion


    public Order Order {
      get {
        return this.OrderedProduct.Order;
      }
    }

    /// <summary>
    /// Counts as paid only when the order's selected payment method is in the ACCEPTED, FINISHED or
    /// REQUEST_ACCEPTED state; with no order or no selected method, the result is false.
    /// </summary>
    public bool IsPaid {
      get {
        return (this.Order != null && this.Order.SelectedPaymentMethod != null) ?
          (this.Order.SelectedPaymentMethod.PaymentState == (int)EnumPaymentState.ACCEPTED || this.Order.SelectedPaymentMethod.PaymentState == (int)EnumPaymentState.FINISHED
          || this.Order.SelectedPaymentMethod.PaymentState == (int)EnumPaymentState.REQUEST_ACCEPTED)
          : false;
      }
    }

    /// <summary>
    /// Counts as free only when the customer price is exactly 0 and the order has no non-electronic
    /// goods; for example, a zero-price order that contains one physical item is not free.
    /// </summary>
    public bool IsFree {
      get {
        if (this.Order == null) return false;
        return this.Order.CustomerPrice == 0 && !this.Order.HasNonElectronicGoods;
      }
    }

    protected override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
      return this._BusinessCore.MicroCore.Catalogue.Prices.PriceList;
    }

    /// <summary>
    /// The code's own attributes are saved first, then the linked CodeInProduct with the same
    /// CheckVersion flag. The link is saved only if the field was set, either by CreateNew or by
    /// reading the CodeInProduct property.
    /// </summary>
    protected override void SaveAttrs(bool CheckVersion) {
      base.SaveAttrs(CheckVersion);
      if (_CodeInProduct != null) _CodeInProduct.Save(CheckVersion);
    }

    /// <summary>
    /// Caches the label in a static field shared by all instances; an empty value is fetched again
    /// from the base class.
    /// </summary>
    protected override string GetPrimaryKeyLabelLower() {
      if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
      return _primaryKeyLabelLower;
    }
  }
}
