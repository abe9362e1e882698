/*
 * Holds a customer's chosen value for one property of an ordered item, with every stored field
 * kept in one DecidedProductPropertyAttributes instance that the base class reaches through the
 * Attributes override. Getters call CheckAttributes with the property's name before reading, and
 * setters pass the field by ref to SetAttrribute and store what it returns. Value and
 * ValueForMerch use Type to pick which stored field to return. Related objects are fetched through
 * GetPropertyValue with their stored ID and kept in private fields. Their setters go through
 * SetProperty, which writes the related ID, or Int32.MinValue for null, into the attributes.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Orders.OrderProducts;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer {

  /// <summary>
  /// A customer's chosen value of one property on an ordered item. The value lives in the field
  /// that matches Type.
  /// </summary>
  public class DecidedProductProperty : ISObjectBase {
    #region Vlastnosti
    /// <summary>
    /// The primary key is read without calling CheckAttributes, unlike the other getters.
    /// </summary>
    public int IDDecidedProductProperty { get { return _Attributes.IDDecidedProductProperty; } }
    public System.DateTime ChosenDateValue { get { CheckAttributes("ChosenDateValue"); return _Attributes.ChosenDateValue; } set { _Attributes.ChosenDateValue = SetAttrribute(ref _Attributes.ChosenDateValue, value); } }
    public double ChosenFloatValue { get { CheckAttributes("ChosenFloatValue"); return _Attributes.ChosenFloatValue; } set { _Attributes.ChosenFloatValue = SetAttrribute(ref _Attributes.ChosenFloatValue, value); } }
    public bool ChosenBoolValue { get { CheckAttributes("ChosenBoolValue"); return _Attributes.ChosenBoolValue; } set { _Attributes.ChosenBoolValue = SetAttrribute(ref _Attributes.ChosenBoolValue, value); } }
    /// <summary>
    /// Charge and ChargeWithVAT are stored separately; neither is computed from the other here.
    /// </summary>
    public double Charge { get { CheckAttributes("Charge"); return _Attributes.Charge; } set { _Attributes.Charge = SetAttrribute(ref _Attributes.Charge, value); } }
    public double ChargeWithVAT { get { CheckAttributes("ChargeWithVAT"); return _Attributes.ChargeWithVat; } set { _Attributes.ChargeWithVat = SetAttrribute(ref _Attributes.ChargeWithVat, value); } }
    /// <summary>
    /// Stored as a short and compared with EnumPropertyType values cast to short, so an unlisted
    /// number falls to the default branch of Value and ValueForMerch.
    /// </summary>
    public short Type { get { CheckAttributes("Type"); return _Attributes.Type; } set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value); } }
    /// <summary>
    /// The customer and merchant strings are kept apart: Value returns the customer one for Text
    /// and List, ValueForMerch the merchant one.
    /// </summary>
    public string ChosenStringValueForCust { get { CheckAttributes("ChosenStringValueForCust"); return _Attributes.ChosenStringValueForCust; } set { _Attributes.ChosenStringValueForCust = SetAttrribute(ref _Attributes.ChosenStringValueForCust, value); } }
    public string ChosenStringValueForMerch { get { CheckAttributes("ChosenStringValueForMerch"); return _Attributes.ChosenStringValueForMerch; } set { _Attributes.ChosenStringValueForMerch = SetAttrribute(ref _Attributes.ChosenStringValueForMerch, value); } }
    public string PropertyNameForMerch { get { CheckAttributes("PropertyNameForMerch"); return _Attributes.PropertyNameForMerch; } set { _Attributes.PropertyNameForMerch = SetAttrribute(ref _Attributes.PropertyNameForMerch, value); } }
    public string PropertyNameForCust { get { CheckAttributes("PropertyNameForCust"); return _Attributes.PropertyNameForCust; } set { _Attributes.PropertyNameForCust = SetAttrribute(ref _Attributes.PropertyNameForCust, value); } }

    /// <summary>
    /// These IDs have no setters. IDProperty and IDOrderedProductBase change only when the Property
    /// or OrderedProductBase setters write into _Attributes by ref.
    /// </summary>
    public int IDChosenTextValue { get { CheckAttributes("IDChosenTextValue"); return _Attributes.IDChosenTextValue; } }
    public int IDOrderedProductBase { get { CheckAttributes("IDOrderedProductBase"); return _Attributes.IDOrderedProductBase; } }
    public int IDProperty { get {CheckAttributes("IDProperty"); return _Attributes.IDProperty;} }

    /// <summary>
    /// Vraci hodnotu pro merchanta - pokud je textova, pak vraci hodnotu z _ChosenStringValueForMerch
    /// </summary>
    public object ValueForMerch { get {
      // Int properties are held in ChosenFloatValue, so the returned object is a double. Unknown
      // types give an empty string.
      switch (this.Type) {
        // DateTime and DateAndTime share ChosenDateValue, so only Type tells them apart. For
        // example, Type Int with ChosenFloatValue 3 returns a boxed double 3.0.
        case (short)EnumPropertyType.DateTime: return this.ChosenDateValue;
        case (short)EnumPropertyType.DateAndTime: return this.ChosenDateValue;
        case (short)EnumPropertyType.Bool: return this.ChosenBoolValue;
        case (short)EnumPropertyType.Float: return this.ChosenFloatValue;
        case (short)EnumPropertyType.Int: return this.ChosenFloatValue;
        case (short)EnumPropertyType.Text: return this.ChosenStringValueForMerch;
        case (short)EnumPropertyType.List: return this.ChosenStringValueForMerch;
        default: return string.Empty;
      }
    } }
    /// <summary>
    /// Vraci aktualni hodnotu atributu (takovou, jakou pouziva uzivatel).
    /// Pokud je text z pevneho seznamu, pokud je to text a je vyplnen jen toto, pak je toto hodnota _ChosenStringValueForCust
    /// </summary>
    public object Value { get {
      // Same mapping as ValueForMerch, except that Text and List return the customer-facing
      // string.
      switch (this.Type) {
        case (short)EnumPropertyType.DateTime: return this.ChosenDateValue;
        case (short)EnumPropertyType.DateAndTime: return this.ChosenDateValue;
        case (short)EnumPropertyType.Bool: return this.ChosenBoolValue;
        case (short)EnumPropertyType.Float: return this.ChosenFloatValue;
        case (short)EnumPropertyType.Int: return this.ChosenFloatValue;
        case (short)EnumPropertyType.Text: return this.ChosenStringValueForCust;
        case (short)EnumPropertyType.List: return this.ChosenStringValueForCust;
        default: return string.Empty;
      }
    }}

    #region ----Udaje z jinych tabulek----
    /// <summary>
    /// The getter stores the result of GetPropertyValue back into _Property on every read. The
    /// setter sends value.IDProperty, or Int32.MinValue for null, to be written into
    /// _Attributes.IDProperty.
    /// </summary>
    public Property Property { get { return _Property = (Property)GetPropertyValue("Property", _Property, IDProperty); } set { _Property = (Property)SetProperty(_Property, value, ref _Attributes.IDProperty, value != null ? value.IDProperty : Int32.MinValue); } }
    public OrderedProductBase OrderedProductBase { get { return _OrderedProductBase = (OrderedProductBase)GetPropertyValue("OrderedProductBase", _OrderedProductBase, IDOrderedProductBase); } 
      // The internal setter limits relinking to the item's own assembly; the constructor below
      // relies on it.
      internal set { _OrderedProductBase = (OrderedProductBase)SetProperty(_OrderedProductBase, value, ref _Attributes.IDOrderedProductBase, value != null ? value.IDOrderedProductBase : Int32.MinValue); } }
    /// <summary>
    /// ChosenTextValue has no setter, so it is reached only through the stored IDChosenTextValue.
    /// </summary>
    public PropertyTextValue ChosenTextValue { get { return _ChosenTextValue = (PropertyTextValue)GetPropertyValue("ChosenTextValue", _ChosenTextValue, IDChosenTextValue); } }
    #endregion

    #endregion

    #region Konstruktory
    public DecidedProductProperty(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
    public DecidedProductProperty(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.DECIDEDPRODUCTPROPERTY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing){ }
    public DecidedProductProperty(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    /// <summary>
    /// Passes only the core and the DECIDEDPRODUCTPROPERTY type constant; the constructor below
    /// chains to it.
    /// </summary>
    internal DecidedProductProperty(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.DECIDEDPRODUCTPROPERTY, inBusinessCore) { }

    /// <summary>
    /// Links the new property to its ordered item, so the item's ID is stored in _Attributes.
    /// </summary>
    internal DecidedProductProperty(BusinessCore inBusinessCore, OrderedProductBase productBase) : this(inBusinessCore) {
      // Assigns through the property, not the field, so SetProperty also records the item's ID.
      // Setting _OrderedProductBase directly would leave IDOrderedProductBase at Int32.MinValue.
      OrderedProductBase = productBase;
    }
    #endregion

    #region Ulozeni objektu
    /// <summary>
    /// Field initializers run before the base constructor, so Attributes already returns this
    /// instance while the base class is being built.
    /// </summary>
    Quaretix.InShop.MicroCore.Orders.OrderProducts.DecidedProductPropertyAttributes _Attributes = new Quaretix.InShop.MicroCore.Orders.OrderProducts.DecidedProductPropertyAttributes();

    protected override BaseAttributes Attributes { get { return _Attributes; } }

    #endregion

    /// <summary>
    /// These start null and are filled by the getters above.
    /// </summary>
    Property _Property = null;
    OrderedProductBase _OrderedProductBase = null;
    PropertyTextValue _ChosenTextValue = null;


    /// <summary>
    /// Only delegates to the base save, so the linked Property and OrderedProductBase are not saved
    /// from here.
    /// </summary>
    protected override void SaveAttrs(bool CheckVersion) {
      base.SaveAttrs(CheckVersion);
    }

  }
}
