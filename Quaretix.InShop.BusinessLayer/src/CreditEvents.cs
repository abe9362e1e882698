/*
 * Base for business objects that carry a SettingHolder of named merchant, basic and forced
 * attributes, linked through IDSettingHolder in the object's attributes. A new object creates its
 * holder eagerly; a loaded one resolves it lazily from IDSettingHolder, and every attribute getter
 * and setter delegates to it. On save the holder is written first and its ID copied into this
 * object's attributes before the base save. Any change inside the holder marks the owner as
 * updated.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer {
  internal abstract class BusinessObjectWithSettingAttributes : Quaretix.InShop.MicroCore.BaseAttributes {
    /// <summary>
    /// Int32.MinValue means no holder has been linked yet.
    /// </summary>
    public Int32 IDSettingHolder = Int32.MinValue;

    protected BusinessObjectWithSettingAttributes()
      : base() {
    }
  }

  public abstract class BusinessObjectWithSetting : BaseBusinessObject {
    internal BusinessObjectWithSettingAttributes _Attributes;
    protected SettingHolder _SettingHolder;

    /// <summary>
    /// A new object is marked INSERTED and gets a fresh holder immediately.
    /// </summary>
    public BusinessObjectWithSetting(BusinessCore inBusinessCore)
      : base() {
      _BusinessCore = inBusinessCore;
      _SaveState = EnumSaveState.INSERTED;
      _SettingHolder = new SettingHolder(_BusinessCore); 
    }

    /// <summary>
    /// Loaded objects don't create a holder here; the SettingHolder getter resolves it from
    /// IDSettingHolder on first use.
    /// </summary>
    public BusinessObjectWithSetting(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property) {
    }
    
    public BusinessObjectWithSetting(BusinessCore inBusinessCore, Int32 primaryKey)
      : base(inBusinessCore, primaryKey) {
    }

    public BusinessObjectWithSetting(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects) { 
        // Only objects the base left in INSERTED state get a new holder; the others resolve theirs
        // lazily.
        if (_SaveState == EnumSaveState.INSERTED)
          _SettingHolder = new SettingHolder(_BusinessCore);
    }
    
    public BusinessObjectWithSetting(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects) {
        if (_SaveState == EnumSaveState.INSERTED)
          _SettingHolder = new SettingHolder(_BusinessCore);
    }

    protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes {
      get {
        return _Attributes;
      }
    }

    protected override Quaretix.InShop.MicroCore.BaseModule Get_Module() {
      return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
    }

    /// <summary>
    /// The holder is saved before base.SaveAttrs so its IDSettingHolder can be copied into this
    /// object's attributes first. The copy happens for inserted objects and whenever the stored ID
    /// is still Int32.MinValue, as after an XML load. Without a holder, only the base save runs.
    /// </summary>
    protected override void SaveAttrs(bool CheckVersion) {
      if (_SettingHolder != null) {
        _SettingHolder.Save(CheckVersion);
        if (_SaveState == EnumSaveState.INSERTED || _Attributes.IDSettingHolder == Int32.MinValue) // po vlozeni je treba nastavit, index do tabulky - hlavne pokud se jedna o objekt loadnuty pres xml
          _Attributes.IDSettingHolder = _SettingHolder.IDSettingHolder;
      }

      base.SaveAttrs(CheckVersion);
    }

    protected override EnumSaveState GetPropertiesState() {
      EnumSaveState state = base.GetPropertiesState();

      // A holder whose state isn't UNCHANGED forces UPDATED, even when the owner's own properties
      // are unchanged.
      state = (WriteSinglePropertyToSaveInfos(_SettingHolder, "SettingHolder") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);

      return state;
    }


    #region Public methods and properties
    public Int32 IDSettingHolder {
      get {
        CheckAttributes("IDSettingHolder");
        return _Attributes.IDSettingHolder;
      }
      set {
        SetAttrribute( ref _Attributes.IDSettingHolder ,  value  );
      }
    }

    public SettingHolder SettingHolder {
      get {
        // If the lookup by IDSettingHolder gives null, an unsaved holder is created, so this
        // getter doesn't return null.
        _SettingHolder = (SettingHolder)GetPropertyValue("SettingHolder", _SettingHolder, IDSettingHolder);

        if (_SettingHolder == null)
          _SettingHolder = new SettingHolder(_BusinessCore);

        return _SettingHolder;
      }
    }


    public Dictionary<string, string> AllAttrs {
      get {
        return SettingHolder.AllAttrs;
      }
    }

    /// <summary>
    /// The three collections map to the MERCHANT, BASIC and FORCED levels given by their
    /// DefaultPropertyValue attributes.
    /// </summary>
    [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
    [DefaultPropertyValue("SettingLevel", EnumSettingLevel.MERCHANT)]
    public SettingMerchantAttrsCollection MerchantAttrs {
      get {
        return SettingHolder.MerchantAttrs;
      }
      set {
        SettingHolder.MerchantAttrs = value;
      }
    }

    [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
    [DefaultPropertyValue("SettingLevel", EnumSettingLevel.BASIC)]
    public SettingBasicAttrsCollection BasicAttrs {
      get {
        return SettingHolder.BasicAttrs;
      }
      set {
        SettingHolder.BasicAttrs = value;
      }
    }

    [ExchangeAttrs(true, "SettingHolder", "SettingHolder")]
    [DefaultPropertyValue("SettingLevel", EnumSettingLevel.FORCED)]
    public SettingForcedAttrsCollection ForcedAttrs {
      get {
        return SettingHolder.ForcedAttrs;
      }
      set {
        SettingHolder.ForcedAttrs = value;
      }
    }


    public string[] GetAttrArray(string name) {
      return SettingHolder.GetAttrArray(name);
    }

    public string GetAttr(string name) {
      // A missing attribute defaults to an empty string.
      return GetAttr(name, string.Empty);
    }

    public string GetAttr(string name, string defValue) {
      return SettingHolder.GetAttr(name, defValue);
    }

    public bool GetBoolAttr(string name, bool defValue) {
      return SettingHolder.GetBoolAttr(name, defValue);
    }

    public decimal GetDecimalAttr(string name, decimal defValue) {
      return SettingHolder.GetDecimalAttr(name, defValue);
    }

    public double GetDoubleAttr(string name, double defValue) {
      return SettingHolder.GetDoubleAttr(name, defValue);
    }

    public void SetMerchantAttr(string name, string value) {
      SettingHolder.SetMerchantAttr(name, value);
    }

    public void SetForcedAttr(string name, string value) {
      SettingHolder.SetForcedAttr(name, value);
    }
    #endregion


    /// <summary>
    /// Registers the holder alongside the base's inner objects.
    /// </summary>
    protected override void RegisterInnerObjects() {
      base.RegisterInnerObjects();
      RegisterInnerObject(_SettingHolder);
    }
  }
}
