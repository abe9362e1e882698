/*
 * Holds one country-specific price pair for a weight interval: an attribute record keyed by IDRow
 * with the prices and the IDs of its interval and country, and a business object exposing them.
 * The internal constructor used by WeightInterval.AddPriceToCountry either loads the row for an
 * interval and country pair or, when allowed, starts a new one in memory through CreateNew. The
 * related WeightInterval and Country objects are fetched from their stored IDs on first access and
 * kept in fields.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
  public class WeightIntervalPriceToCountryAttributes : Quaretix.InShop.MicroCore.BaseAttributes
  {
    /// <summary>
    /// int.MinValue is the unset value for every field, and the constructor below treats an owner's
    /// PrimaryKey of int.MinValue as not yet stored.
    /// </summary>
    public int IDRow = int.MinValue;
    public Double Price = int.MinValue;
    public Double PriceWithVAT = int.MinValue;
    public int IDWeightInterval = int.MinValue;
    public int IDCountry = int.MinValue;

    public WeightIntervalPriceToCountryAttributes() : base() { }
    public override int GetPrimaryKey() { return IDRow; }
    public override void SetPrimaryKey(int Value) { IDRow = Value; }
  }

  public class WeightIntervalPriceToCountry : BaseBusinessObject
  {
    WeightIntervalPriceToCountryAttributes _Attributes = new WeightIntervalPriceToCountryAttributes();
    WeightInterval _WeightInterval = null;
    Country _Country = null;

    public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

    /// <summary>
    /// Loads an existing row by the two stored columns intIDPostageInterval and intIDCountry, given
    /// in that order.
    /// </summary>
    public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, int IDPostageInterval, int IDCountry) : base(inBusinessCore) {
      string[] UKFields = new string[] {"intIDPostageInterval", "intIDCountry"};
      Object[] Values = new Object[]{IDPostageInterval, IDCountry};
      LoadByForeignKeys(UKFields, Values);
    }
    public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
    
	  internal WeightIntervalPriceToCountry(BusinessCore inBusinessCore) : base(inBusinessCore) { }
    public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
    
    /// <summary>
    /// A null interval or country throws ENullObject. When both owners have keys, it loads by
    /// intIDWeightInterval and intIDCountry; a missing row becomes a new object if
    /// CreateNewIfNotExists is set, and otherwise the EdbItmNotExists is rethrown. When either
    /// owner has no key, no lookup is tried: a new object is started, or EObjectNotInserted is
    /// thrown.
    /// </summary>
    internal WeightIntervalPriceToCountry(BusinessCore inBusinessCore, WeightInterval inWeightInterval, Country inCountry, bool CreateNewIfNotExists) : base(inBusinessCore)
    {
      if (inWeightInterval == null || inCountry == null) throw new ENullObject();
      if (inWeightInterval.PrimaryKey != int.MinValue && inCountry.PrimaryKey != int.MinValue)
      {
        String[] UKFields = new String[] { "intIDWeightInterval", "intIDCountry" };
        Object[] Values = new Object[] { inWeightInterval.PrimaryKey, inCountry.PrimaryKey };
        try { LoadByForeignKeys(UKFields, Values); }
        catch (EdbItmNotExists Exc) { if (CreateNewIfNotExists) CreateNew(inWeightInterval, inCountry); else throw Exc; }
      }
      else { if (CreateNewIfNotExists) CreateNew(inWeightInterval, inCountry); else throw new EObjectNotInserted(); }
    }
    
    public WeightIntervalPriceToCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
    /// <summary>
    /// Links both owners and copies their keys, which are int.MinValue for an owner not stored yet,
    /// then marks the object INSERTED. The prices stay at int.MinValue until they are set.
    /// </summary>
    private void CreateNew(WeightInterval inWeightInterval, Country inCountry)
    {
      _Country = inCountry;
      _WeightInterval = inWeightInterval;
      _Attributes.IDCountry = inCountry.PrimaryKey;
      _Attributes.IDWeightInterval = inWeightInterval.PrimaryKey;
      _SaveState = EnumSaveState.INSERTED;
    }

    public int IDRow
    {
      get { return _Attributes.IDRow; }
    }

    [ExchangeAttrs(true)]
    public Double Price
    {
      get { CheckAttributes("Price"); return _Attributes.Price; }
      set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value, "Price"); }
    }

    [ExchangeAttrs(true)]
    public Double PriceWithVAT
    {
      get { CheckAttributes("PriceWithVAT"); return _Attributes.PriceWithVAT; }
      set { _Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value, "PriceWithVAT"); }
    }

    public int IDWeightInterval
    {
      get { CheckAttributes("IDWeightInterval"); return _Attributes.IDWeightInterval; }
    }

    public int IDCountry
    {
      get { CheckAttributes("IDCountry"); return _Attributes.IDCountry; }
    }

    public WeightInterval WeightInterval
    {
      // Loaded from IDWeightInterval on demand and kept in the field. The setter is internal, so
      // only this assembly can relink the entry.
      get { return _WeightInterval = (WeightInterval)GetPropertyValue("WeightInterval", _WeightInterval, IDWeightInterval); }
      internal set { _WeightInterval = (WeightInterval)SetProperty(_WeightInterval, value, ref _Attributes.IDWeightInterval, value != null ? value.IDWeightInterval : int.MinValue); }
    }

    [ExchangeAttrs(true)]
    public Country Country
    {
      get { return _Country = (Country)GetPropertyValue("Country", _Country, IDCountry); }
      internal set { _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue); }
    }

    protected override BaseAttributes Attributes
    {
      get { return _Attributes; }
    }

  }
}
