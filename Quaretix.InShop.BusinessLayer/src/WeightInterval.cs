/*
 * Models one weight band of a postage interval: its bounds, its default prices with and without
 * VAT, and a lazily created collection of per-country price overrides. AddPriceToCountry keeps at
 * most one override per country, matched with Country.Compare, and CloneItem goes through it so
 * that a copy ends up with the same countries. Both country price getters go through
 * AssignPricesForCountry, which caches one country's pair of prices in fields that the two getters
 * share. SaveAttrs writes the overrides only once they have been loaded, and GetPropertiesState
 * reports UPDATED when they have changed.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using System.Reflection;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
  public class WeightInterval : BaseBusinessObject
  {
    PostageInterval _PostageInterval = null;
    WeightIntervalPriceToCountryCollection _WeightIntervalPriceToCountries = null;
    WeightIntervalAttributes _Attributes = new WeightIntervalAttributes();

    /// <summary>
    /// Country ID whose prices sit in the two lump fields. int.MinValue means nothing is cached
    /// yet, and both price fields also start at int.MinValue.
    /// </summary>
    int _IDSelectedCountry = int.MinValue;
    Double _LumpPriceForCountry = int.MinValue, _LumpPriceForCountryWithVAT = int.MinValue;

    public WeightInterval(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
    public WeightInterval(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) :base(inBusinessCore, Data, Property) { }
    internal WeightInterval(BusinessCore inBusinessCore) : base(inBusinessCore) { }
    public WeightInterval(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }
    public WeightInterval(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

    public int IDWeightInterval
    {
      get { return _Attributes.IDWeightInterval; }
    }

    [ExchangeAttrs(true)]
    public Double Minimum
    {
      get { CheckAttributes("Minimum"); return _Attributes.Minimum; }
      set { _Attributes.Minimum = SetAttrribute(ref _Attributes.Minimum, value, "Minimum"); }
    }

    [ExchangeAttrs(true)]
    public Double Maximum
    {
      get { CheckAttributes("Maximum"); return _Attributes.Maximum; }
      set { _Attributes.Maximum = SetAttrribute(ref _Attributes.Maximum, value, "Maximum"); }
    }

    [ExchangeAttrs(true)]
    public Double DefaultPriceWithVAT
    {
      get { CheckAttributes("DefaultPriceWithVat"); return _Attributes.DefaultPriceWithVAT; }
      set { _Attributes.DefaultPriceWithVAT = SetAttrribute(ref _Attributes.DefaultPriceWithVAT, value, "DefaultPriceWithVAT"); }
    }

    [ExchangeAttrs(true)]
    public Double DefaultPrice
    {
      get { CheckAttributes("DefaultPrice"); return _Attributes.DefaultPrice; }
      set { _Attributes.DefaultPrice = SetAttrribute(ref _Attributes.DefaultPrice, value, "DefaultPrice"); }
    }

    public int IDPostageInterval
    {
      get { CheckAttributes("IDPostageInterval"); return _Attributes.IDPostageInterval; }
    }

    public PostageInterval PostageInterval
    {
      get { return _PostageInterval = (PostageInterval)GetPropertyValue("PostageInterval", _PostageInterval, IDPostageInterval); }
      set { _PostageInterval = (PostageInterval)SetProperty(_PostageInterval, value, ref _Attributes.IDPostageInterval, value != null ? value.IDPostageInterval : int.MinValue); }
    }

    [ExchangeAttrs(true, "WeightInterval")]
    public WeightIntervalPriceToCountryCollection WeightIntervalPriceToCountries
    {
      get { 
        // The collection is created on first access only, so SaveAttrs and GetPropertiesState see
        // a null field until some code reads this property.
        if(_WeightIntervalPriceToCountries == null) _WeightIntervalPriceToCountries = new WeightIntervalPriceToCountryCollection(_BusinessCore, "WeightIntervalPriceToCountries", this);
        return _WeightIntervalPriceToCountries;
      }
    }

    /// <summary>
    /// Returns the existing override whose Country compares equal to inCountry, so this method
    /// never adds a second entry for a country. Otherwise it builds one with CreateNewIfNotExists
    /// set, which loads the stored row for this interval and country or starts a new one, and
    /// appends it.
    /// </summary>
    public WeightIntervalPriceToCountry AddPriceToCountry(Country inCountry) {
      WeightIntervalPriceToCountry Result;
      for(int i=0; i<WeightIntervalPriceToCountries.Count; i++) {
        if(inCountry.Compare(WeightIntervalPriceToCountries[i].Country)) return WeightIntervalPriceToCountries[i];
      }
      Result = new WeightIntervalPriceToCountry(_BusinessCore, this, inCountry, true);
      WeightIntervalPriceToCountries.Add(Result);
      return Result;
    }

    /// <summary>
    /// Removes only the first matching entry. It throws EdbItmNotExists when no entry matches, so
    /// callers removing a country without an override must expect the exception.
    /// </summary>
    public void RemovePriceToCountry(Country inCountry) {
      for(int i=0; i<WeightIntervalPriceToCountries.Count; i++) {
        if(inCountry.Compare(WeightIntervalPriceToCountries[i].Country)) {
          WeightIntervalPriceToCountries.Remove(i); return;
        }
      }
      throw new EdbItmNotExists();
    }

    /// <summary>
    /// The interval's own attributes are saved before the overrides. A collection that was never
    /// loaded is skipped, because nothing could have reached it through this object.
    /// </summary>
    protected override void SaveAttrs(bool CheckVersion)
    {
      base.SaveAttrs(CheckVersion);
      if (_WeightIntervalPriceToCountries != null) _WeightIntervalPriceToCountries.SaveCollection(CheckVersion);
    }

    protected override EnumSaveState GetPropertiesState()
    {
      EnumSaveState Result = base.GetPropertiesState();
      // A changed override collection forces UPDATED even when the interval's own attributes are
      // unchanged. Otherwise the base state is kept.
      Result = WriteCollectionToSaveInfos(_WeightIntervalPriceToCountries, "WeightIntervalPriceToCountries") == EnumSaveState.UNCHANGED ? Result : EnumSaveState.UPDATED;
      return Result;
    }

    protected override BaseAttributes Attributes
    {
      get { return _Attributes; }
    }

    /// <summary>
    /// Scans the overrides in order and takes the first one with this IDCountry. With no match it
    /// falls back to DefaultPrice and DefaultPriceWithVAT. Either way the ID is recorded, e.g. with
    /// overrides for countries 3 and 8, asking for 5 caches the default prices under 5.
    /// </summary>
    private void AssignPricesForCountry(int IDCountry)
    {
      bool found = false;
      for (int i = 0; i < WeightIntervalPriceToCountries.Count; i++)
      {
        if (WeightIntervalPriceToCountries[i].IDCountry == IDCountry)
        {
          _IDSelectedCountry = IDCountry;
          _LumpPriceForCountry = WeightIntervalPriceToCountries[i].Price;
          _LumpPriceForCountryWithVAT = WeightIntervalPriceToCountries[i].PriceWithVAT;
          found = true;
          break;
        }
      }
      if (!found)
      {
        _IDSelectedCountry = IDCountry;
        _LumpPriceForCountry = DefaultPrice;
        _LumpPriceForCountryWithVAT = DefaultPriceWithVAT;
      }
    }

    /// <summary>
    /// Serves the cached price when IDCountry equals the last assigned country, and reassigns first
    /// otherwise. A call with int.MinValue before any other lookup matches the initial marker and
    /// returns the initial int.MinValue.
    /// </summary>
    public Double GetPriceForCountry(int IDCountry)
    {
      if (_IDSelectedCountry == IDCountry)
      {
        return _LumpPriceForCountry;
      }
      else
      {
        AssignPricesForCountry(IDCountry);
        return _LumpPriceForCountry;
      }
    }

    /// <summary>
    /// Shares its cache with GetPriceForCountry, so asking both for the same country scans the
    /// overrides only once.
    /// </summary>
    public Double GetPriceWithVatForCountry(int IDCountry)
    {
      if (_IDSelectedCountry == IDCountry)
      {
        return _LumpPriceForCountryWithVAT;
      }
      else
      {
        AssignPricesForCountry(IDCountry);
        return _LumpPriceForCountryWithVAT;
      }
    }

    public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
    {
      base.CloneItem(target, omitFields);

      // Overrides are copied only when target is a WeightInterval. Any other target is returned
      // after base.CloneItem alone.
      WeightInterval inObject = target as WeightInterval;
      if (inObject == null) return target;
      for (int i = 0; i < WeightIntervalPriceToCountries.Count; i++)
      {
        // Reading the field directly works here because the loop condition has already created it
        // through the property.
        WeightIntervalPriceToCountry a = this._WeightIntervalPriceToCountries[i];
        // AddPriceToCountry reuses an entry the target already has for this country, so cloning
        // into a populated target doesn't duplicate it. a.CloneItem then copies onto that entry.
        WeightIntervalPriceToCountry o = inObject.AddPriceToCountry(a.Country);
        a.CloneItem(o);
      }

      return target;
    }
  }
}
